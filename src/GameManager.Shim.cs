using GameFrameWork;
using UnityEngine;

/// <summary>
/// The smallest GameManager, for the download queue's repair of a broken Lua package and the
/// unpacker's quit, until GameManager.cs joins the build (the start issue): delete this file then.
/// Until then the restart is only logged.
/// </summary>
public class GameManager
{
    public static readonly GameManager instance = new GameManager();

    public void QuitGame()
    {
        Application.Quit();
    }

    public void BtnFixGame()
    {
        PersistentFileUtil.DeleteFile(PathData.URL_FIXGAME_FILE);
        PersistentFileUtil.WriteFile(PathData.URL_FIXGAME_FILE, "fixgame");
    }

    public void RestartGame()
    {
        LogManager.instance.LogWarning("重启游戏");
    }

    /// <summary>The restart after an OBB download, which only an Android bridge carries out.</summary>
    public void DllUpdateRestartGame()
    {
        LogManager.instance.LogWarning("C#级别的重启游戏");
    }
}
