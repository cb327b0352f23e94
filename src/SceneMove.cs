using UnityEngine;

/// <summary>
/// Moves the city's camera by touch. While two fingers touch the screen the gesture zooms the
/// camera, and the buildings ignore it.
/// </summary>
public class SceneMove : MonoBehaviour
{
    public static bool isTouchTwo;
}
