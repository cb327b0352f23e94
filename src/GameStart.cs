/*
 * Boots the game from the first scene and then drives the per-frame loop. Awake sets up platform,
 * paths, local data, managers and crash reporting; if an OBB download is needed, both Awake and
 * Start stop early. The rest of startup is an event chain: INIT_GAME_START_PROGRESS loads the
 * asset manifests, decompression follows, and then Lua is initialized. START_GAME_LUA_MAIN then
 * caches the Lua update hooks, sets the language and calls the Lua Start. Each frame, Update feeds
 * time to shaders and Lua, and the length of a pause decides which socket state is reported after
 * resuming.
 */
using UnityEngine;
using System.Collections;
using GameFrameWork;
using SLua;

public class GameStart : MonoBehaviour
{
	/// <summary>
	/// 是否采用世界服务器
	/// </summary>
	[HideInInspector][SerializeField]
	public bool isWorldNetwork = false;
    /// <summary>
    /// 是否为GM开发
    /// </summary>
    [HideInInspector]
    public bool isGmDevelop = false;
    /// <summary>
    /// 是否为开发模式
    /// </summary>
    [HideInInspector]
    public bool isDebugDevelop = true;
	/// <summary>
	/// 是否显示帧率
	/// </summary>
	[HideInInspector]
	public bool isShowLog = true;
	/// <summary>
	/// 是否优先引导
	/// </summary>
	[HideInInspector]
	public bool isGuid = true;
    /// <summary>
    /// 帧率预制
    /// </summary>
    public GameObject fpsCounter;
    /// <summary>
    /// Subscription token kept so that the handler can remove itself after its first call.
    /// </summary>
    private EventData _initGameStartProgressData;
    private EventData _startGameLuaMainData;
    /// <summary>
    /// Property IDs are computed once and shared through this static array; index 0 is the global
    /// _RealTime vector.
    /// </summary>
    private static int[] _shaderPropertyId = null;
    /// <summary>
    /// Realtime recorded at the last pause; 0 until the first pause.
    /// </summary>
    private float _stopTime;
    private bool _isLoadObb;
    private int _lastUpdateTime; 
    /// <summary>
    /// Set on resume and used by the next Update: 0 means nothing pending, 1 decide from the
    /// response count, 2 report request state true, 3 report false.
    /// </summary>
    private int _checkSocketState;


	void Awake()
	{
		isShowLog = false;
		isGuid = true;
		isWorldNetwork = true;
		isDebugDevelop = false;
        PlatformManager.instance.InitPlatformInfo();                        ///获取SDK参数
        StreamingFileUtil.InitStreamPath();                                 ///初始化流文件路径
        PersistentFileUtil.InitPersistentPath();                            ///初始化持久化文件路径
        LocalData.instance().InitData();                                    ///初始化本地数据
        LuaManager.DestoryLua();                                            ///清理Lua垃圾
		ResManager.instance.Init (); 
        if (PersistentFileUtil.IsExistFile(PathData.URL_FIXGAME_FILE))     // the player asked to repair the game
        {
            // The marker is removed before the repair, so one request causes one repair; passing
            // false repairs without scheduling a restart.
            PersistentFileUtil.DeleteFile(PathData.URL_FIXGAME_FILE);
            GameManager.instance.FixGame(false);
        }
        PathData.Init();                                                    ///初始化路径
        AssetManager.gameStartMono = this;
        // Filled only on the first Awake; a later GameStart reuses the same IDs.
        if (GameStart._shaderPropertyId == null)
        {
            GameStart._shaderPropertyId = new int[] {
                Shader.PropertyToID("_RealTime"),
            };
        }
        PoolManager.instance.ClearPool();                                   ///清理资源池
        GameManager.instance.InitRestartObject();                           ///初始化重启游戏对象
		LuaManager.isDebugDevelop = this.isDebugDevelop;
        LuaManager.isShowLog = this.isShowLog;                              ///是否显示Log
        LuaManager.isGuid = this.isGuid;                                    ///是否优先引导
        LuaManager.isWorldNetwork = this.isWorldNetwork;                     ///是否采用世界服务器
        Application.targetFrameRate = 30;                                   ///设置最大的FPS【掉帧一般都是60降到30，所以设定30FPS】
        CameraManager.instance.init();                                      ///初始化摄像机
        ServerTimeManager.instance.InitTime();                              ///初始化时间
        LevelManager.instance.Init();                                       ///初始化场景管理
        Screen.sleepTimeout = SleepTimeout.NeverSleep;                      ///设置屏幕不会休眠
        // Awake has just set isShowLog to false, so this branch always destroys the FPS counter.
        if (!this.isShowLog)
        {
            Destroy(fpsCounter);
        }
        else
        {
            DontDestroyOnLoad(fpsCounter);
        }

        // When an OBB download is needed, Awake returns here. That skips version setup, crash
        // reporting, DontDestroyOnLoad and the INIT_GAME_START_PROGRESS subscription, and Start
        // returns at once as well.
        _isLoadObb = ObbHttpManager.instance.NeedLoadObb(this);

        if (_isLoadObb)///进行Obb拉取，避免出现找不到文件报错
        {
            return;
        }

        ObbHttpManager.instance.CloseObbDown();
        GameVersion.instance.InitGameVersionConfig(false);                   ///初始化游戏资源版本信息
        BuglyAgent.ConfigDebugMode (false);                                 ///Debug模式，默认为false。如果你觉得控制台日志不够用，可以开启Debug模式，日志会更加详细
        BuglyAgent.ConfigAutoQuitApplication (false);                       ///异常退出时候是否退出游戏，默认退出【2.4.3.3 之前SDK 有个bug 设置为false 还是会退出游戏】
        string hardWareUniqueCode = PlatformManager.instance.getHardWareUniqueCode;
        BuglyAgent.ConfigDefault(string.Empty, GameVersion.instance.curVersionTime, hardWareUniqueCode, 0);                             ///设置渠道号，版本，设备唯一识别码
        BuglyAgent.SetAppVersion(GameVersion.instance.curVersionTime);                   ///设置游戏版本
        BuglyAgent.ConfigAutoReportLogLevel(LogSeverity.LogError);          ///自动上报Log等级
        BuglyAgent.InitWithAppId("YOUR_BUGLY_APP_ID");                      ///注册Bugly SDK，才能收集crash信息
        BuglyAgent.EnableExceptionHandler();                                ///开启异常捕捉
        GameObject.DontDestroyOnLoad(this.gameObject);                      ///设置不会被删除
        // A scene object named "UI Root" is expected. GameManager keeps it and this object so that
        // a restart can destroy both.
        GameObject uiRoot = GameObject.Find("UI Root");                     ///设置场景上的UI Root不被删除
        GameObject.DontDestroyOnLoad(uiRoot);                               ///设置不会被删除

        GameManager.instance.gameStart = this.gameObject;                   ///赋值GameStart
        GameManager.instance.uiRoot = uiRoot;                               ///赋值UI Root

        TimeUtil.unscaledTime = Time.unscaledTime;
        TimeUtil.timeScale = Time.timeScale;

        LayerManager.instance.init();								        ///初始化图层

		PlatformManager.instance.Init ();

        if (GameGlobalData.instance.isInitGame == false)
        {
            GameGlobalData.instance.isInitGame = true;
        }

        LuaManager.startupTime = Time.realtimeSinceStartup;

        // OnInitStartGameProgress removes this handler on its first call, so that startup step
        // runs once.
        _initGameStartProgressData = EventManager.instance.AddHandler ("INIT_GAME_START_PROGRESS", OnInitStartGameProgress,null,null);

	}

    

	void Start()
	{
        if (_isLoadObb)
        {
            return;
        }

        GameObject gameStartPrefab = Resources.Load<GameObject>("UI/GameStart/GameStartContent");
        GameObject gameStartWindows = GameObject.Instantiate(gameStartPrefab);

        // Opens the start screen on the MENU layer without passing any data.
        WinsManager.instance.RealyOpenWin(gameStartWindows, "UI/GameStart/GameStartContent.prefab", LayerManager.instance.MENU, null);

        BigDataManager.instance.SendSetupRegisterData(0, "启动初始化");

    }
	
   
    /// <summary>
    /// 初始化开始游戏进度
    /// </summary>
    /// <param name="type"></param>
    /// <param name="parms"></param>
    private void OnInitStartGameProgress(object pSelf, string type, params object[] parms)
    {
        BigDataManager.instance.SendSetupRegisterData(0, "启动初始化");

        // Removing the handler makes this one-shot even if the event is raised again.
        EventManager.instance.DelHandler("INIT_GAME_START_PROGRESS", _initGameStartProgressData);
		// First progress update for the start screen; OnStartGameLuaMain later sends the final
		// values for stages 1 and 2.
		EventManager.instance.SendEvent ("UPDATE_GAME_START_PROGRESS", null, 1, 0.1f, 0.1f, true);
        AssetManager.LoadAllManifest(OnLoadManifest);
    }

    private void OnLoadManifest(AssetBundleManifest am)
    {
        // A new GameObject hosts the decompression. Setting the component's name renames that
        // GameObject, and DecompressPackageCall is passed in as the callback.
        GameObject decompress = new GameObject();
        DecompressPackage dp = decompress.AddComponent<DecompressPackage>();
        dp.name = "DecompressPackage";
        dp.DoDecompress(DecompressPackageCall);
    }

    private void DecompressPackageCall()
    {
        // Records the resource version time only when resources are not loaded from Resources and
        // the app counts as new.
        if (!PredefineUtil.IS_RESOURCES && GameVersion.instance.IsNewApp()){
            PersistentFileUtil.WriteFile(PathData.URL_UNCOMPRESS_ASSET+"/"+GameVersion.VERSION_TIME_NAME, GameVersion.instance.resVersionTime);
        }
        BigDataManager.instance.SendSetupRegisterData(1, "初始化Lua");
        ///初始化Lua
        LuaManager.InitLua(OnInitLua);
    }
    
    private void OnInitLua()
    {
        // Subscribed before the main script starts so that an event raised while it runs is not
        // missed.
        _startGameLuaMainData = EventManager.instance.AddHandler("START_GAME_LUA_MAIN", OnStartGameLuaMain, null, null);
        LuaManager.mainTable = (LuaTable)LuaManager.luaSvr.start("LuaScript/GameLuaMain.lua");
    }

    private void InitLanguage()
    {
        // Order of choice: the saved local language, then the system language, then the platform
        // language when the system reports "Unknown".
        var tempLanguage = (string)LocalData.data["LocalLanguageKey"];      ///玩家本地语言
        if (string.IsNullOrEmpty (tempLanguage)) {
			tempLanguage = Application.systemLanguage.ToString ();
			// For example, a system language of Chinese becomes "ChineseSimplified".
			if (tempLanguage == SystemLanguage.Chinese.ToString ()) {
				tempLanguage = SystemLanguage.ChineseSimplified.ToString ();
			}
		}
        LuaTable tab =null;
        Hashtable hashtable = new Hashtable();
        if (tempLanguage == "Unknown") {
			tempLanguage = PlatformManager.instance.getLanguage ();
		}
		hashtable.Add ("language", tempLanguage);
        tab = (LuaTable)GameGlobalData.instance.callLuaFun("BaseDataManager", "getSingleBaseDataByAttr", "LanguageChange", hashtable, false);
		// If the chosen language has no LanguageChange row, English is tried; if that also fails,
		// a warning is logged and "en" is used directly.
		if (tab == null) {
			tempLanguage = "English";
			hashtable.Clear ();
			hashtable.Add ("language", tempLanguage);
			tab = (LuaTable)GameGlobalData.instance.callLuaFun ("BaseDataManager", "getSingleBaseDataByAttr", "LanguageChange", hashtable, false);
		}
        ///切换本地语言
        if (tab != null)
        {
            // The row's dataName value is passed to the localization manager as the language to
            // switch to.
            XLocalizationManager.instance.ChangeLg(tab["dataName"].ToString());
        }
       
        else {
			LogManager.instance.LogWarning ("languagetable is null == " + tempLanguage);
			LogManager.instance.WriteLog (true);
			XLocalizationManager.instance.ChangeLg ("en");
		}

        EventManager.instance.SendEvent("START_GAME_START_PROGRESS_TIPS");

    }
    
    /// <summary>
    /// 启动Lua的Main函数
    /// </summary>
    /// <param name="type"></param>
    /// <param name="parms"></param>
	private void OnStartGameLuaMain(object pSelf, string type, params object[] parms)
    {
        BigDataManager.instance.SendSetupRegisterData(2, "初始化语言以及其他必要信息");
        EventManager.instance.DelHandler("START_GAME_LUA_MAIN", _startGameLuaMainData);
        // Runs before InitLanguage, which queries base data through Lua.
        GameGlobalData.instance.initLuaData();
        InitLanguage();
        _startGameLuaMainData = null;
        // Caching these hooks enables the Lua call in Update, which is skipped while mainUpdate is
        // null.
        LuaManager.mainUpdate = (LuaFunction)LuaManager.mainTable["Update"];
        LuaManager.mainFixUpdate = (LuaFunction)LuaManager.mainTable["FixedUpdate"];
        LuaManager.addLuaUpdate = (LuaFunction)LuaManager.mainTable["AddUpdateFun"];
        LuaManager.removeLuaUpdate = (LuaFunction)LuaManager.mainTable["RemoveUpdateFun"];
        LuaManager.addLuaFixedUpdate = (LuaFunction)LuaManager.mainTable["AddFixedUpdateFun"];
        LuaManager.removeLuaFixedUpdate = (LuaFunction)LuaManager.mainTable["RemoveFixedUpdateFun"];
        CommandRegister.Register();
        FormulaRule.instance.init((LuaFunction)LuaManager.mainTable["FormulaByString"]);
        // Sets stages 1 and 2 to full progress before handing control to the Lua Start.
        EventManager.instance.SendEvent("UPDATE_GAME_START_PROGRESS", null, 1, 1.0f, 0.1f, false);
        EventManager.instance.SendEvent("UPDATE_GAME_START_PROGRESS", null, 2, 1.0f, 0.4f, false);
        BigDataManager.instance.SendSetupRegisterData(3, "执行Lua业务流程");
        LuaFunction startFuc = (LuaFunction)LuaManager.mainTable["Start"];
        startFuc.call();
    }


    void Update()
    {
        float realTime = Time.unscaledTime;
        // Uses unscaled time, so the shader clock keeps running when timeScale changes. For
        // example, at 10 seconds the vector is (0.5, 10, 20, 30).
        Vector4 shaderTime = new Vector4(realTime / 20, realTime, realTime * 2, realTime * 3);
        Shader.SetGlobalVector(GameStart._shaderPropertyId[0], shaderTime);
        TimeUtil.unscaledTime = Time.unscaledTime;
        TimeUtil.timeScale = Time.timeScale;
        WinsManager.instance.Update ();
		AssetManager.Update ();
        if (LuaManager.mainUpdate != null)
        {
            bool escapeKey = Input.GetKeyUp (KeyCode.Escape);
            // The frame delta is converted to whole milliseconds; 0.0334 seconds becomes 33.
            int deltaTime = (int)(Time.unscaledDeltaTime * 1000f);
            double nowTimeMs = ServerTimeManager.instance.curTime;
            LuaManager.mainUpdate.call (deltaTime, escapeKey, nowTimeMs);
        }
        ThreadMonoBehavior.StaticUpdate();
        GPUSkinningPlayerMono.StaticUpdate();
        WorldMapUpdateManager.Update();

        // A pending state check replaces response dispatch for that frame; afterwards the flag
        // returns to 0 and dispatch resumes on the next frame.
        if (_checkSocketState > 0) {
            bool isRequestState = false;
            if (_checkSocketState == 2) {
                isRequestState = true;
            } else if (_checkSocketState == 3) {
                isRequestState = false;
            } else {
                int count = GameFrameWork.MelneVel.SocketConnection.instance.GetResponsesCount;
                // State 1 reports true only when at least socketResponseCount responses are
                // queued.
                if (count >= LuaManager.socketResponseCount) {
                    isRequestState = true;
                }
            }
            EventManager.instance.SendEvent("ON_APPLICATION_PAUSE",null,false,isRequestState);
            _checkSocketState = 0;
        } else {
            GameFrameWork.MelneVel.SocketConnection.instance.DispatchResponse();
        }
    }

    void LateUpdate()
    {
		UIRect.StaticUpdate();
        WebUIAtlasManager.instance.LoopCheck();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Tells the socket whether the app is in the background.
        GameFrameWork.MelneVel.SocketConnection.instance.backType = pauseStatus;
        if (pauseStatus)
        {
            EventManager.instance.SendEvent("ON_APPLICATION_PAUSE", null, true);
            _stopTime = Time.realtimeSinceStartup;
        }
        else
        {
            float nowTime = Time.realtimeSinceStartup;
            // A _stopTime of 0 means no pause was recorded, so no state check is scheduled.
            if (_stopTime <= 0) {
                _stopTime = nowTime;
            } else {
                float offTime = nowTime - _stopTime;
                // For example, with bgTimeout 60 and maxBgTimeout 300, a 400 second absence gives
                // 2, 120 seconds gives 1 and 10 seconds gives 3.
                if (offTime >= LuaManager.maxBgTimeout) {
                    _checkSocketState = 2;
                } else if (offTime >= LuaManager.bgTimeout) {
                    _checkSocketState = 1;
                } else {
                    _checkSocketState = 3;
                }
            }
            // Resuming also stamps the time, so the next resume without a new pause measures from
            // here.
            _stopTime = nowTime;
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        
    }

    void FixedUpdate()
    {
    }

    void OnDestroy()
    {

        // Unity's null check is false for a destroyed object, so a counter already destroyed in
        // Awake is skipped.
        if (fpsCounter != null)
        {
            Destroy(fpsCounter);
        }

       
        ThreadMonoBehavior.DestroyThread();
        CameraManager.instance.Destroy();
        GameCommandBase.Destroy();
        AppFrame.instance.InitGame();
        GameFrameWork.MelneVel.SocketConnection.instance.ClearEvent();
        GameFrameWork.MelneVel.SocketConnection.instance.Disconnect();
    }

    void OnApplicationQuit()
    {
        BigDataManager.instance.StopThread();
        // RestartGame only shows the overlay and schedules the teardown 0.2 seconds later.
        GameManager.instance.RestartGame();
        GameFrameWork.MelneVel.SocketConnection.instance.ClearEvent();
        GameFrameWork.MelneVel.SocketConnection.instance.Disconnect();
		EventManager.instance.SendEvent("APPLICATION_QUIT");
        ObbHttpManager.instance.StopObb();
		if (LuaManager.OPEN_DYNAMIC_DOWN) {
			DynamicDownManager.instance.StopThread ();
		}
    }
}
