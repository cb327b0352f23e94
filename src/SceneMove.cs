using UnityEngine;

/// <summary>
/// The city camera's touch gesture: isTouchTwo is true while two fingers touch the screen (the
/// camera zooms), and the buildings ignore the touch then. Nothing here reads touches, so it stays
/// false.
/// </summary>
public class SceneMove : MonoBehaviour
{
    public static bool isTouchTwo;
}
