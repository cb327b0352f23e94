/*
 * Converts two marker transforms' world positions to UI positions through CameraManager, and the
 * bottom point falls back to HUD_TOP when HUD_BOTTOM is unset.
 */
using UnityEngine;

public class HUDTriger : MonoBehaviour {

	public Transform HUD_TOP; //特效顶部
	public Transform HUD_BOTTOM; //特效底部

	public HUDTriger () { }

    public Vector3 PosTop()
    {
		Vector3 topPosition = HUD_TOP.position;
		return CameraManager.instance.WorldToUI(topPosition,1f);
    }

    public Vector3 PosBottom()
    {
		Vector3 bottomPosition = (HUD_BOTTOM != null ? HUD_BOTTOM : HUD_TOP).position;
        return CameraManager.instance.WorldToUI(bottomPosition,1f);
    }
}
