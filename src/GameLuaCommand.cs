/*
 * Exposes GameCommandBase's error-code check and protected RegisterHandler under public names,
 * with every registration argument required.
 */
using GameFrameWork;
using UnityEngine;

public class GameLuaCommand : GameCommandBase
{
    public GameLuaCommand(int moduldId)
        : base(moduldId)
    {
    }

    /// <summary>
    /// Passes no custom module id, so the base check receives 0 for it.
    /// </summary>
    public bool FlyErrorCode(int result,bool flyTxt = true)
    {
        return base.FlyErrorCode(result, flyTxt);
    }

    public bool FlyErrorCodeByCustomMid(int result, bool flyTxt = true,int customMouduleId = 0)
    {
        return base.FlyErrorCode(result, flyTxt, customMouduleId);
    }

    public void LuaRegisterHandler(int cmd, AppFrame.SendHandler receiveHandler, string logTxt, AppFrame.SendHandler sendHandler)
    {
        RegisterHandler(cmd, receiveHandler, logTxt, sendHandler);
    }
}
