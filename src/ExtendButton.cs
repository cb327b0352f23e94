using System;
using UnityEngine;

/// <summary>
/// A button of the game's UI: onPublicPressEvent is the one handler the game sets for every
/// button's press and release; a restart clears it.
/// </summary>
public class ExtendButton : MonoBehaviour
{
    public static Action<GameObject, bool> onPublicPressEvent;
}
