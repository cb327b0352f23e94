/*
 * Turns on the camera's depth texture when GPU skinning is on, except at memory level 2 or below
 * with login type 0. The OR keeps any depth modes already set.
 */
using UnityEngine;

public class MainCityCameraDepth : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
        bool isOpenGpuSkin = (bool)GameGlobalData.instance.getLuaData("UserDeviceInfo.isGpuSkin");
        double memoryLevel = (double)GameGlobalData.instance.getLuaData("UserDeviceInfo.memoryLevel");
        int loginType = PlatformManager.instance.loginType;
        bool passLogin = memoryLevel <= 2 && loginType == 0;
        if (isOpenGpuSkin && passLogin == false)
        {
            var camera = GetComponent<Camera>();
            if (camera != null)
            {
                camera.depthTextureMode = camera.depthTextureMode | DepthTextureMode.Depth;
            }
        }
	}
}
