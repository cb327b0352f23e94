/*
 * Coordinates restarting and repairing the game through one shared instance. RestartGame shows a
 * restart overlay and blocks repeated calls. After 0.2 seconds it tears down events, windows,
 * scenes, assets, timers, pools and the socket, then returns to the login scene. FixGame deletes
 * downloaded and decompressed asset data and can trigger that restart. BtnFixGame instead writes a
 * marker file that GameStart checks at the next launch. InitRestartObject must run first, because
 * it is what finds the overlay objects that the show and hide methods toggle.
 */
using UnityEngine;
using System;
using GameFrameWork;

public class GameManager
{
    /// <summary>
    /// Set by GameStart; destroyed and cleared during restart teardown, as is uiRoot.
    /// </summary>
    public GameObject gameStart;
    public GameObject uiRoot;
    private GameObject _restartObject;
    private GameObject _restartCamera;
	/// <summary>
	/// True from RestartGame until the delayed teardown starts, so further RestartGame calls in
	/// that interval return at once.
	/// </summary>
	private bool _restaring;
	public static readonly GameManager instance = new GameManager();

    public void ShowErrorAndRefresh(string errorTips)
    {
        // The confirm box button restarts the game; the parameter it receives is ignored.
        Action<System.Object> callback = delegate(System.Object parm)
        {
             RestartGame();
        };

        // Cancelling all timers first stops scheduled callbacks from running while the error box
        // is shown.
        vp_Timer.CancelAll();
		WinsManager.instance.CloseWin("UI/Components/WaitingPanel/WaitingPanel.prefab", true);
        GameGlobalData.instance.callLuaFun("ConfirmBoxPanelManager", "OpenNoClose", errorTips, null, callback, true);
    }

	public void InitRestartObject(){
		_restaring = false;
		// The lookup runs only once; later calls just reset the restart flag. It requires a scene
		// object named "ResetGameObject_System" with both named children, otherwise the Find chain
		// throws.
		if (_restartObject == null) {
			GameObject restart = GameObject.Find ("ResetGameObject_System");
			Transform node = restart.transform.Find ("ChildGameObject");
			_restartCamera = restart.transform.Find ("ResetGameObject_System_Camera").gameObject;
			_restartObject = node.gameObject;
			// Keeps the overlay alive across scene loads so it can cover the restart.
			UnityEngine.Object.DontDestroyOnLoad(restart);
		}
	}

    private void ShowRestartObject()
    {
		ReadyRestartGame (true);
		if (_restartObject != null)
		{
			_restartObject.SetActive(true);
		}
    }

	public void HideRestartObject()
	{
		ReadyRestartGame (false);
		if (_restartObject != null)
		{
			_restartObject.SetActive(false);
		}
	}

	private void ReadyRestartGame(bool isShow){
		if (_restartCamera) {
			_restartCamera.SetActive (isShow);
		}
	}

	public void QuitGame()
	{
		Application.Quit();
	}

	public void BtnFixGame(){
		PersistentFileUtil.DeleteFile(PathData.URL_FIXGAME_FILE);
		// Deleting and then writing leaves exactly one marker. GameStart.Awake finds it on the
		// next launch, deletes it and runs FixGame(false).
		PersistentFileUtil.WriteFile (PathData.URL_FIXGAME_FILE,"fixgame");
	}

	public void FixGame(bool restart = true){
		Debug.Log ("执行 FixGame");
        
        // A failure while deleting these paths is only logged, so the rest of the cleanup still
        // runs.
        try
        {
            PersistentFileUtil.DeleteFile(PathData.URL_UNCOMPRESS_ASSET);
            PersistentFileUtil.DeleteFile(PathData.URL_COMPRESS_ASSET);
            PersistentFileUtil.DeleteFile(PathData.URL_CUSTOM_ASSET);
        }
        catch (Exception ex)
        {
            Debug.Log("FixGame:"+ex.Message+","+ex.StackTrace);
        }
        
		PersistentFileUtil.DeleteFile(PathData.URL_UNCOMPRESS_ASSET+"/"+GameVersion.VERSION_NAME);
		PersistentFileUtil.InitDirectory();
		DecompressPackage.DelAllCopyFile ();
		if (restart) {
			instance.RestartGame ();
		}
	}

	public void RestartGame()
	{
		if (_restaring) {
			return;
		}
		_restaring = true;
        instance.ShowRestartObject();
        Debug.Log("重启游戏-----------------------------------------------");
        // Resolves to the parameterless overload below, leaving the overlay visible for 0.2
        // seconds before the teardown.
        vp_Timer.In(0.2f, ReadyRestartGame);
    }

    private void ReadyRestartGame()
    {
		// Cleared first so that a later RestartGame can run again.
		_restaring = false;
        ///清理事件
        EventManager.instance.SendEvent("APPLICATION_RESTART");
        ExtendButton.onPublicPressEvent = null;
        WebUIAtlasManager.instance.DestroyAll();
        WinsManager.instance.KillAllWin();
        LevelManager.instance.Destroy();
        if(gameStart != null){
            GameObject.Destroy(gameStart);
            gameStart = null;
        }
        if(uiRoot != null){
            GameObject.Destroy(uiRoot);
            uiRoot = null;
        }
        vp_Timer.CancelAll();
        vp_Timer.DestroyAll();
		EventManager.instance.Init ();
        PoolManager.instance.ClearPool();
        CommonAssetManager.DestroyAll();
        AssetManager.DestroyAll();
        LevelManager.instance.ResetLoginScene();
        WorldMapBaseQuad.configTable.Clear();
        GameFrameWork.MelneVel.SocketConnection.instance.Disconnect();
		if (LuaManager.OPEN_DYNAMIC_DOWN) {
			DynamicDownManager.instance.StopThread ();
		}
    }

	public void DllUpdateRestartGame ()
	{
		Debug.Log ("C#级别的重启游戏-----------------------------------------------");
		if (AndroidBright.instance.androidCall != null) {
			// Asks the Android side to restart, passing 500; nothing happens when no Android
			// bridge object is set.
			AndroidBright.instance.androidCall.CallStatic ("DoRestart", 500);
		}
	}
    public void ClearAllCache(){
        PersistentFileUtil.DeleteFile(PathData.URL_UNCOMPRESS_ASSET);
    }
}
