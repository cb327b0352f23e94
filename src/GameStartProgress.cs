using UnityEngine;
using System.Collections;
using GameFrameWork;
using System.Security.Cryptography;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
public class GameStartProgress : Windows {
    public UILabel versionTxt;
	public UILabel loaingMoveTip;
	public XUILocalize loaingTip;
    UILabel _loaingTipTxt;

    public UIProgressBar progress;
    public UISprite fixBtn;
    float _targetProgress = 0f;
    float _preReadyProgress = 0f;
    float _curProgress = 0f;

    EventData _dataHandler;
    EventData _progressHandler;
    EventData _disableHandler;
    EventData _showTipsHandler;
    EventData _setProgressBarHandler;
    EventData _setTipsBarHandler;

    MediaPlayerCtrl _mpc;
    UITexture _videoImage;
    RenderTexture _myTexture;
    UIPlayTween _playTween;

    public int maxScreenSize = 1400;
    public bool isResizeFullScreen = true;
    public string initTips = "LoadingTip1";

    protected override void Awake()
    {
        base.Awake();
        _isInitShow = true;
        InitProgressEnd();
        progressBar.SetActive(true);
        tipsBar.SetActive(false);
        if (PlatformManager.instance.loginType == 1)
        {
            progressBar.SetActive(false);
            tipsBar.SetActive(false);
        }
    }

    void OnVideoError(MediaPlayerCtrl.MEDIAPLAYER_ERROR errorCode, MediaPlayerCtrl.MEDIAPLAYER_ERROR errorCodeExtra)
    {
        OnVideoEnd();
    }

    void OnVideoEnd()
    {
        _playTween.Play(true);
        vp_Timer.In(0.5f, RemoveVideo);
    }

    void RemoveVideo()
    {
        if (_videoImage != null)
        {
            _videoImage.mainTexture = null;
            _videoImage = null;
        }
        if (_myTexture != null)
        {
            _myTexture.Release();
            GameObject.Destroy(_myTexture);
            _myTexture = null;
        }
        if (_mpc != null)
        {
            _mpc.OnEnd = null;
            GameObject.Destroy(_mpc.gameObject);
            _mpc = null;
        }

        InitProgressEnd();
    }

    protected override void Start()
    {
        base.Start();
        GameManager.instance.HideRestartObject();
        PlatformManager.instance.curMaxScreenSize = maxScreenSize;

        //适配iPadmini 竖屏 上下黑边问题
        if (isResizeFullScreen)
        {
            var ui_root = CameraManager.instance.ui_root;
            float reSize = 1.0f * Screen.height / Screen.width;
            float curSize = 1.0f * ui_root.manualHeight / ui_root.manualWidth;
            if (reSize > curSize)
            {
                Transform bg = transform.Find("Bg");
                float reScale = reSize / curSize;
                bg.localScale = new Vector3(reScale, reScale, reScale);
            }
        }

        //遮罩界面上 版本显示。
        string versionDate = "Version " + GameVersion.instance.curVersionTime;
        Hashtable myVersion = PlatformManager.instance.GetAndroidVersionCode ();
        string versionStr = "GoogleVersion:" + myVersion ["version"] +"."+ myVersion ["versionCode"];
        versionDate = versionDate + "\n" + versionStr;
        versionTxt.text = versionDate;

        _loaingTipTxt = loaingTip.GetComponent<UILabel>();

        _dataHandler = EventManager.instance.AddHandler("UPDATE_GAME_START_PROGRESS_TIPS", OnUpdateTips);
        _progressHandler = EventManager.instance.AddHandler("UPDATE_GAME_START_PROGRESS", OnUpdateProgress);
        _disableHandler = EventManager.instance.AddHandler("DISABLE_GAME_START_PROGRESS", OnDiableProgress);
        _showTipsHandler = EventManager.instance.AddHandler("START_GAME_START_PROGRESS_TIPS", OnStartShowTips);
        _setProgressBarHandler = EventManager.instance.AddHandler("GAME_START_SET_PROGRESS_SHOW", SetProgressBarShow);
        _setTipsBarHandler = EventManager.instance.AddHandler("GAME_START_SET_TIPS_SHOW", SetTipsBarShow);

        UIEventListener.Get(fixBtn.gameObject).onClick = FixGameClick;

        if (_mpc == null)
        {
            InitProgressEnd();
        }

    }

    private void InitProgressEnd()
    {
        EventManager.instance.SendEvent("INIT_GAME_START_PROGRESS", null);
    }

    void FixGameClick(GameObject obj)
    {
        string Text = XLocalizationManager.instance.GetResourcesLanguage("loading9");
        string Title = XLocalizationManager.instance.GetResourcesLanguage("loading5");

        GameAlert.CallAlertWindowTwo(Text, Title, DoFix, null);
    }

    void DoFix(object param)
    {
        string Text = XLocalizationManager.instance.GetResourcesLanguage("loading11");
        string Title = XLocalizationManager.instance.GetResourcesLanguage("loading5");

        FixGame();
        FixComplete(null);
    }

    void FixComplete(object param)
    {
        GameManager.instance.DllUpdateRestartGame();
    }

    public void FixGame()
    {
        GameManager.instance.BtnFixGame();
    }

    public override void Dispose()
    {
        base.Dispose();
        EventManager.instance.DelHandler("UPDATE_GAME_START_PROGRESS_TIPS", _dataHandler);
        EventManager.instance.DelHandler("UPDATE_GAME_START_PROGRESS", _progressHandler);
        EventManager.instance.DelHandler("DISABLE_GAME_START_PROGRESS", _disableHandler);
        EventManager.instance.DelHandler("START_GAME_START_PROGRESS_TIPS", _showTipsHandler);
        EventManager.instance.DelHandler("GAME_START_SET_PROGRESS_SHOW", _setProgressBarHandler);
        EventManager.instance.DelHandler("GAME_START_SET_TIPS_SHOW", _setTipsBarHandler);

        if (_vpTimeHandler != null)
        {
            _vpTimeHandler.Cancel();
        }
    }

    #region vp_timer
    vp_Timer.Handle _vpTimeHandler = null;
    #endregion

    public override void Remove(object closeParam = null)
    {
		base.Remove (closeParam);
        if (_vpTimeHandler != null)
        {
            _vpTimeHandler.Cancel();
        }
    }
    #region stript

    //进度条组件。
    public GameObject progressBar;
    //Tips条组件。
    public GameObject tipsBar;
    public XUILocalize tipBarLabel;

    void SetProgressBarShow(object pSelf, string type, params object[] parms)
    {
        int showOrHide = Convert.ToInt32(parms [0]);
        if (showOrHide == 1) {
            progressBar.SetActive (true);
        } else {
            progressBar.SetActive (false);
        }
    }

    void SetTipsBarShow(object pSelf, string type, params object[] parms)
    {
        int showOrHide = Convert.ToInt32(parms [0]);
        if (showOrHide == 1) {
            tipsBar.SetActive (true);
            if (_vpTimeHandler != null) {
                _vpTimeHandler.Cancel ();
            } else {
                _vpTimeHandler = new vp_Timer.Handle ();
            }
            vp_Timer.In (0.0f, ChangeTips, -1, 2.0f, _vpTimeHandler);
        } else {
            tipsBar.SetActive (false);
        }
    }

    void ChangeTips()
    {
        int ranNum = UnityEngine.Random.Range (1, 4);
        string key = "Login_tips_" + ranNum;
        tipBarLabel.ChangeKeyAndReplace(key);
    }

    #endregion

    void OnStartShowTips(object pSelf, string type, params object[] parms)
    {
        loaingTip.gameObject.SetActive(true);
        if (!string.IsNullOrEmpty(initTips))
        {
            loaingTip.Text("Login.txt", initTips);
        }
    }

    void OnDiableProgress(object pSelf, string type, params object[] parms)
    {
        this.enabled = false;
    }

    void OnUpdateProgress(object pSelf, string type, params object[] parms)
    {
        int progressType = Convert.ToInt32(parms[0]);
        float progressNum = Convert.ToSingle(parms[1]);
        float maxProgressPercent = Convert.ToSingle(parms[2]);
        bool isPreReady = (bool)parms[3];
        SetProgress(progressType, progressNum, maxProgressPercent, isPreReady);
    }

    void OnUpdateTips(object pSelf, string type, params object[] parms)
    {
        string str = (string)parms[0];
        loaingTip.enabled = false;
        _loaingTipTxt.text = str;
    }

    void Update()
    {
#if UNITY_IOS
        if (LuaManager.isInitLua) {

            float initPro = 0.01f + ((float)LuaManager.initLuaProgress/100) * 0.99f;
            SetProgress (1, initPro, 0.1f, false);
        }
#else
        if (LuaManager.isInitLua)
        {
            float initPro = (float)LuaManager.initLuaProgress / 100 * 0.5f + 0.5f;
            SetProgress(1, initPro, 0.1f, false);
        }
#endif

        if (_curProgress + 0.03f < _targetProgress)
        {
            _curProgress += 0.03f;
        }
        else if (_preReadyProgress > _targetProgress)
        {
            if (_curProgress + 0.0003f < _preReadyProgress)
            {
                _curProgress += 0.0003f;
            }
            else
            {
                _curProgress = _preReadyProgress;
            }
        }
        else
        {
            _curProgress = _targetProgress;
        }
        progress.value = _curProgress;
        loaingMoveTip.text = (int)(_curProgress * 100) + "%";
        bool isShowThumd = progress.value >= 0.02 && progress.value <= 0.98;
		progress.thumb.gameObject.SetActive (isShowThumd);

        if(_curProgress == _targetProgress && _targetProgress >= 1) { 
            GameGlobalData.instance.callLuaFun("LoginData", "SetLoginState", 1);
        }
    }

    Dictionary<int, float> _typeProgressPercent = new Dictionary<int, float>();

    void SetProgress(int progressType, float progressNum, float maxProgressPercent, bool isPreReady)
    {
        float tmp = 0;
        if (progressType < 4)
        {
            if (!_typeProgressPercent.ContainsKey(progressType)) {
                _typeProgressPercent.Add (progressType, maxProgressPercent);
            }
            for (int i = 1; i <= progressType; i ++)
            {
                if (i < progressType)
                {
                    tmp += _typeProgressPercent[i];
                }
                else
                {
                    tmp += progressNum * maxProgressPercent;
                }
            }
        }
        else
        {
            tmp = progressNum;
        }

        if (tmp > 1)
        {
            tmp = 1;
        }

        if (isPreReady)
        {
            if (progressType >= 4)
            {
                _curProgress = 0;
                _targetProgress = 0;
                _preReadyProgress = 0;
            }
            if (tmp > _preReadyProgress)
            {
                _preReadyProgress = tmp;
            }
        }
        else if (tmp > _targetProgress)
        {
            _targetProgress = tmp;
        }
    }

    static bool _isInitShow = false;
}
