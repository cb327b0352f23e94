using UnityEngine;

/// <summary>
/// The UI's camera and root, found under the scene's "UI Root" at start-up; WorldToUI places a point
/// that the main camera sees on the UI.
/// </summary>
public class CameraManager
{
    public static readonly CameraManager instance = new CameraManager();

    public Camera ui_camera;
    public UIRoot ui_root;

    public void init()
    {
        GameObject root = GameObject.Find("UI Root");
        ui_root = root.GetComponent<UIRoot>();
        ui_camera = root.GetComponentInChildren<Camera>();
    }

    /// <summary>The point of the UI where the main camera shows position, at depth z in front of the (orthographic) UI camera.</summary>
    public Vector3 WorldToUI(Vector3 position, float z)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(position);
        Ray ray = ui_camera.ScreenPointToRay(screen);
        return ray.GetPoint(z - ui_camera.nearClipPlane);
    }

    public void Destroy()
    {
        ui_camera = null;
        ui_root = null;
    }
}
