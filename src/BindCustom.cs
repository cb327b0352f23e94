using System;

/// <summary>The game's binder list: each generated Lua binding's reg, parents before children, as Lua starts.</summary>
public class BindCustom
{
    public static Action<IntPtr>[] GetBindList()
    {
        return new Action<IntPtr>[]
        {
            Lua_DynamicBone.reg,
            Lua_GameFrameWork_LuaSamePropertyObjectUtil.reg,
            Lua_GameFrameWork_PersistentFileUtil.reg,
            Lua_GameFrameWork_PingManager.reg,
            Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.reg,
            Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingProfile.reg,
            Lua_UnityEngine_WFX_PostProcessing_WFX_VignetteModel.reg,
            Lua_UnityEngine_WFX_PostProcessing_WFX_VignetteModel_Settings.reg,
            Lua_WaterWaveEffect.reg,
        };
    }
}
