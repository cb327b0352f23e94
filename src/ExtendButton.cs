using System;
using UnityEngine;

/// <summary>
/// A button that reports each press and release to the one handler the game sets for every button;
/// a restart clears the handler.
/// </summary>
public class ExtendButton : MonoBehaviour
{
    public static Action<GameObject, bool> onPublicPressEvent;

    /// <summary>NGUI's message: pressed, then released.</summary>
    void OnPress(bool isPressed)
    {
        if (onPublicPressEvent != null)
        {
            onPublicPressEvent(gameObject, isPressed);
        }
    }
}
