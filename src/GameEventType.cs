/// <summary>
/// Event names as string constants, each value equal to its field name, so senders and listeners
/// agree on one key. They cover resource download, startup progress, SDK info replies, window
/// lifecycle, keyboard, upload and scene change events.
/// </summary>
public class GameEventType {

    /// <summary>
    /// Matching is by string value, so any code that writes the literal instead of using the field
    /// must spell it exactly as here.
    /// </summary>
    public const string DYNAMIC_RES_DOWN_LOAD_COMPLETE = "DYNAMIC_RES_DOWN_LOAD_COMPLETE";
    public const string DYNAMIC_RES_DOWN_LOAD_PROGRESS = "DYNAMIC_RES_DOWN_LOAD_PROGRESS";
    public const string DYNAMIC_RES_DOWN_LOAD_ERROR = "DYNAMIC_RES_DOWN_LOAD_ERROR";
    public const string GAME_UPDATE_ERROR = "GAME_UPDATE_ERROR";
    public const string GAME_SERVER_TIME_UPDATE = "GAME_SERVER_TIME_UPDATE";
    public const string APPLICATION_QUIT = "APPLICATION_QUIT";
    public const string APPLICATION_RESTART = "APPLICATION_RESTART";
    public const string ON_APPLICATION_PAUSE = "ON_APPLICATION_PAUSE";
    public const string START_GAME_LUA_MAIN = "START_GAME_LUA_MAIN";
    public const string LOGIN_COMPLETE = "LOGIN_COMPLETE";
    public const string LOG_WRITE = "LOG_WRITE";
    /// <summary>
    /// The game start progress group: init, update and disable for the bar, start and update for
    /// the tips, plus two show toggles.
    /// </summary>
    public const string INIT_GAME_START_PROGRESS = "INIT_GAME_START_PROGRESS";
    public const string UPDATE_GAME_START_PROGRESS = "UPDATE_GAME_START_PROGRESS";
    public const string DISABLE_GAME_START_PROGRESS = "DISABLE_GAME_START_PROGRESS";
    public const string UPDATE_GAME_START_PROGRESS_TIPS = "UPDATE_GAME_START_PROGRESS_TIPS";
    public const string START_GAME_START_PROGRESS_TIPS = "START_GAME_START_PROGRESS_TIPS";
    public const string GAME_START_SET_PROGRESS_SHOW = "GAME_START_SET_PROGRESS_SHOW";
    public const string GAME_START_SET_TIPS_SHOW = "GAME_START_SET_TIPS_SHOW";
    public const string CHANGE_LANGUAGE = "CHANGE_LANGUAGE";
    public const string KEYBOARD_STATUS_CHANGE = "KEYBOARD_STATUS_CHANGE";
    /// <summary>
    /// SDK info events come in pairs, each with a matching _ERROR event for the failure path.
    /// </summary>
    public const string SQ_SDK_INFO = "SQ_SDK_INFO";
    public const string SQ_SDK_INFO_ERROR = "SQ_SDK_INFO_ERROR";
    public const string SQSY_IOS_SDK_INFO = "SQSY_IOS_SDK_INFO";
    public const string SQSY_IOS_SDK_INFO_ERROR = "SQSY_IOS_SDK_INFO_ERROR";
    public const string SCREENSHOT_COMPLETE = "SCREENSHOT_COMPLETE";
    public const string WINDOW_LIFE_READY_OPEN = "WINDOW_LIFE_READY_OPEN";//OpenWinPanel 之前的回调
    public const string WINDOW_LOAD = "WINDOW_LOAD";//加载窗口
    /// <summary>
    /// The value is matched as spelled here, COMPLEGE included; another spelling will not match.
    /// </summary>
    public const string WINDOW_LOAD_COMPLEGE = "WINDOW_LOAD_COMPLEGE";//窗口加载完毕
    public const string WINDOW_LOAD_STOP = "WINDOW_LOAD_STOP";//加载中断
    public const string WINDOW_OPEN = "WINDOW_OPEN";//窗口打开
    /// <summary>
    /// As above, LIEF is part of the value.
    /// </summary>
    public const string WINDOW_LIEF_READY_CLOSE = "WINDOW_LIEF_READY_CLOSE";//窗口关闭(开始关闭)
    public const string WINDOW_CLOSE = "WINDOW_CLOSE";//窗口关闭
    public const string WINDOW_SHOW = "WINDOW_SHOW";//窗口显示
    public const string WINDOW_HIDE = "WINDOW_HIDE";//窗口隐藏
    public const string KEYBOARD_CLICK_EMOJI = "KEYBOARD_CLICK_EMOJI";
    public const string KEYBOARD_OPEN_CLOSE = "KEYBOARD_OPEN_CLOSE";
    public const string WRITE_FILE_FROM_STEAMINGASSEET = "WRITE_FILE_FROM_STEAMINGASSEET";
    public const string UPLOAD_INFO = "UPLOAD_INFO";
    public const string UPLOAD_HEAD_PIC = "UPLOAD_HEAD_PIC";
    public const string SCENE_CHANGE_DISPOSE = "SCENE_CHANGE_DISPOSE";
}
