using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A component that follows a state controller (UIControllerPiece): it is told when the controller
/// or its selected index changes. The editor records the states the user chose (chosenIndexs)
/// through IsChanged and SaveChange.
/// </summary>
public class UIControllerItem : MonoBehaviour
{
    /// <summary>The name of the controller it follows; null before it follows one.</summary>
    public string controller;
    public List<int> chosenIndexs = new List<int>();

    public virtual void OnSelectedChanged(int last, int value)
    {
    }

    public virtual void OnControllerChanged(UIControllerPiece item)
    {
        controller = item.name;
    }

    /// <summary>Whether the item's current value differs from what the chosen states hold.</summary>
    public virtual bool IsChanged()
    {
        return false;
    }

    /// <summary>Stores the item's current value in the chosen states.</summary>
    public virtual void SaveChange()
    {
    }
}
