/*
 * Unpacks the bundled asset packages into persistent storage in three stages, driven as a state
 * machine by Update on the main thread. First each package file is copied out of StreamingAssets,
 * then each copy is LZMA-decoded on thread-pool workers, and then the decoded blob is split into
 * individual resource files named by guid. DoDecompress checks the package version record and
 * picks a worker count from free storage and CPU cores, then starts the copies after a short
 * timer. Workers report back only through the synchronized _lzmaQueue and _errorQueue, the shared
 * LzmaProgress objects and the _state field, which Update reads each frame. After the last package
 * is split, Update writes the version files, runs the callback and destroys the component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Linq;

//状态：
//0：开始拷贝StreamingAssets 文件
//1：拷贝StreamingAssets完毕
//2：开始lzma解压
//3：lzma解压完成


//解压流程 ：
//1  将streaming的文件拷贝到持久化  比对大小  copy完毕后 再次比对大小  拷贝成功 则整个拷贝完成  拷贝不成功 再次拷贝循环  多次无效 进入异常处理
//2  lzma的流解压 解压对应的包  完成后 拆分文件 按资源版本风格放置对应文件  比对大小不一致 再次拆分    多次无效  进入异常处理
//3  解压全部完成 写完对应文件的 version 值

namespace GameFrameWork
{
    public class DecompressPackage : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so it points at the most recently awakened component.
        /// </summary>
        public static DecompressPackage instance;

        public static readonly string LZMA_NAME = "ABAsset.pkglzma";
        /// <summary>
        /// Prefix of the intermediate decoded files, named "ABAsset.pkg_&lt;index&gt;". The same
        /// name is also the key used to look up each package's expected decoded length.
        /// </summary>
        public static readonly string PACKAGE_NAME = "ABAsset.pkg";

        //streaming拷贝到持久化
        public static readonly int STATE_COPY_STREAMING_BEGIN = 0;

        /// <summary>
        /// Negative values are error states. Update maps each one to an alert whose button closes
        /// the alert and quits the game.
        /// </summary>
        public static readonly int STATE_COPY_STREAMING_ERROR = -11;

        public static readonly int STATE_NONE = -1;
        public static readonly int STATE_COPY_STREAMING_END = 1;
        public static readonly int STATE_LZMA_BEGIN = 2;
        public static readonly int STATE_LZMA_END = 3;
        public static readonly int STATE_LZMA_ERROR = -21;
        public static readonly int STATE_DECOMPRESS_ERROR = -31;

        /// <summary>
        /// JSON record, under the uncompressed asset folder, of the resources already extracted.
        /// InitPackageVersion reads it and WritePackageVersionTxt rewrites it.
        /// </summary>
        public const string PACKAGE_VERSION = "PackageVersion.txt";

        private Action _callBack;

        /// <summary>
        /// Written on the main thread and also by worker threads when they hit an error. Update
        /// reads it every frame.
        /// </summary>
        private int _state = -1;
        /// <summary>
        /// Counts failed copies across all files together, not per file. It is reset to 0 when the
        /// LZMA stage begins.
        /// </summary>
        private int _tryCount = 0;
        //streaming文件相关
        private List<DecompressPackageBigInfo> _copyList = new List<DecompressPackageBigInfo>();
        /// <summary>
        /// Files whose copy has been started. Entries are not removed when they finish, so every
        /// started file keeps contributing to the summed copy progress.
        /// </summary>
        private List<DecompressPackageBigInfo> _copyNowList = new List<DecompressPackageBigInfo>();

        //开始streaming文件总数
        private int _packageCount = 0;
        /// <summary>
        /// Three attempts per package (e.g. 5 packages give 15). It caps the total copy failures
        /// and also each package's LZMA retries in DecompressLZMAFile.
        /// </summary>
        private int _tryMaxCount = 0;
        //streaming文件拷贝已经完成的
        private int _hasCopyCount = 0;

        //lzma文件相关
        private List<DecompressPackageBigInfo> _lzmaList = new List<DecompressPackageBigInfo>();
        private List<DecompressPackageBigInfo> _lzmaNowList = new List<DecompressPackageBigInfo>();
        /// <summary>
        /// Holds one LzmaProgress per started LZMA job. Update sums them, weighted by
        /// 1/_packageCount, for the stage-7 progress bar.
        /// </summary>
        private ArrayList _lzmaProgressList = ArrayList.Synchronized(new ArrayList());
        /// <summary>
        /// Counts every result that Update has taken from _lzmaQueue. When it reaches
        /// _packageCount, the state moves to STATE_LZMA_END.
        /// </summary>
        private int _hasLzmaCount = 0;
        /// <summary>
        /// Set by DoDecompress from free storage and core count. It is the number of LZMA jobs
        /// started at once.
        /// </summary>
        private int _maxThread = 4;

        /// <summary>
        /// Filled by worker threads with Hashtables holding "state", "info" and "resVOList". Update
        /// drains one entry per frame.
        /// </summary>
        private Queue _lzmaQueue;

        //每个资源的Hash值 用与解压lzma文件和本地比对
        private Dictionary<string, ResVO> _versionDic;

        //文件接收的队列
        private Queue _errorQueue = Queue.Synchronized(new Queue());
        /// <summary>
        /// Extracted-resource records. InitPackageVersion keys them by pathName when loading, and
        /// AddResVO keys new ones by guidName. WritePackageVersionTxt saves the values.
        /// </summary>
        private Dictionary<string, GameVersionABVO> _packageDict = new Dictionary<string, GameVersionABVO>();


        /// <summary>
        /// Start time in ticks, used to report the total duration in seconds once decompression
        /// finishes.
        /// </summary>
        private long _startTime;

        /// <summary>
        /// Set from any thread when an exception's message or stack contains "Disk full". Once
        /// true, it stops LZMA retries and adds an extra line to alerts.
        /// </summary>
        private bool _diskFull = false;

        public bool diskFull
        {
            get
            {
                return _diskFull;
            }
        }

        /// <summary>
        /// Creates the synchronized result queue here, so it exists before any worker thread can
        /// enqueue into it.
        /// </summary>
        void Awake()
        {
            instance = this;
            _lzmaQueue = Queue.Synchronized(new Queue());
            _state = STATE_NONE;
        }

        /// <summary>
        /// Deletes leftover intermediate files ABAsset.pkg_0 through ABAsset.pkg_99; higher indices
        /// are not touched. An exception ends the loop at the first failing delete and is only
        /// logged.
        /// </summary>
        public static void DelAllCopyFile()
        {
            try
            {
                // Fixed upper bound on the package indices that are cleaned up.
                int len = 100;
                for (int i = 0; i < len; i++)
                {
                    string targetFileName = Application.persistentDataPath + "/" + PACKAGE_NAME + "_" + i;
                    if (File.Exists(targetFileName))
                    {
                        File.Delete(targetFileName);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Log("DecompressPackage.DelAllCopyFile" + ex.Message + "," + ex.StackTrace);
            }
        }

        /// <summary>
        /// Entry point. The callback is stored before the guard, so a repeated call while a run is
        /// active only replaces the callback and returns.
        /// </summary>
        public void DoDecompress(Action callBack)
        {
            _callBack = callBack;

            // In resources mode nothing is extracted, and the callback runs at once.
            if (PredefineUtil.IS_RESOURCES)
            {
                AllDoComplete();
                return;
            }
            // Only a component still in STATE_NONE may start a run.
            if (_state != STATE_NONE)
            {
                return;
            }
            //1 判断streaming中的文件需要不需要拷贝
            DecompressPackageFileManager.instance.InitFileInfo();

            _callBack = callBack;
            //获取unconpress下的包版本信息

            bool hasDecompress = GetNeedDecompressPackage(DecompressPackageFileManager.instance.data);
            // Every package key is already recorded in PackageVersion.txt, so there is nothing to
            // extract.
            if (hasDecompress == false)
            {
                AllDoComplete();
                return;
            }

            _copyList = DecompressPackageFileManager.instance.GetPackageStreamingList();

            _packageCount = _copyList.Count;
            // The retry budget scales with the package count: 4 packages allow 12 failed copies in
            // total before the copy stage errors out.
            _tryMaxCount = _packageCount * 3;
            // Removes intermediate files left by an earlier interrupted run before new ones are
            // written.
            DelAllCopyFile();
            if (_versionDic != null)
            {
                _versionDic.Clear();
            }
            _versionDic = GameVersion.instance.GetResourceByVersionTxt();

            _state = STATE_COPY_STREAMING_BEGIN;
            // Byte thresholds of 900, 600 and 250 MiB choose the worker count below.
            long largeSize = 1024L * 1024 * 900;
            long normalSize = 1024L * 1024 * 600;
            long lowSize = 1024L * 1024 * 250;
            long availableSize = 0;

            availableSize = AndroidFrameWorkManager.instance.getSDAvailableSize();

            Debug.Log("可用的内存空间：" + availableSize);

            int cpuCount = SystemInfo.processorCount;
            Hashtable systemInfo = new Hashtable();
            systemInfo.Add("model", SystemInfo.deviceModel);
            systemInfo.Add("deviceName", SystemInfo.deviceName);
            systemInfo.Add("cpu", SystemInfo.processorType);
            systemInfo.Add("cpuCount", cpuCount);
            systemInfo.Add("cpuFrequency", SystemInfo.processorFrequency);
            systemInfo.Add("system", SystemInfo.operatingSystem);
            systemInfo.Add("gpu", SystemInfo.graphicsDeviceVersion);
            // Rounds the reported memory in MB up to a multiple of 512; for example 2900 becomes
            // ceil(5.66) × 512 = 3072.
            float memory = Mathf.Ceil(SystemInfo.systemMemorySize / 512f) * 512;
            systemInfo.Add("memory", memory);
            systemInfo.Add("AvailableSize", availableSize);

            // Adds the low-storage flag only when free space is under 250 MiB.
            if (availableSize < lowSize)
            {
                systemInfo.Add("lowSDCardUse", 0);
            }
            //上传的有硬盘剩余容量 还有外挂的硬盘等
            UpLoadInfo(systemInfo, BigDataType.DEVICE_INFO);

            //空间不够 弹出提示
            if (availableSize < lowSize)
            {
                //小于 250M
                string content = GetLanguageText("loading4");
                content = content.Replace("[&0&]", "250MB");
                string clickParam = "SDCardNotEnough";
                CallAlertWindow(content, null, clickParam);

                Hashtable data = new Hashtable();
                data.Add("unenough", availableSize);
                UpLoadInfo(data, BigDataType.DECOMPRESS_INFO);
                // Returns with _state already at STATE_COPY_STREAMING_BEGIN. No copy is started, a
                // later DoDecompress call is ignored, and the alert button quits the game.
                return;
            }
            else if (availableSize >= lowSize && availableSize < normalSize)
            {
                // Thread table: under 250 MiB aborts, 250–600 MiB gives 1, 600–900 MiB gives 2,
                // and above that min(cores, 4) with a floor of 2. For example, 8 cores give 4 and
                // 1 core gives 2.
                _maxThread = 1;
            }
            else if (availableSize >= normalSize && availableSize < largeSize)
            {
                _maxThread = 2;
            }
            else
            {
                if (cpuCount > 4)
                {
                    _maxThread = 4;
                }
                else
                {
                    _maxThread = cpuCount;
                }
                //至少两个
                if (_maxThread < 2)
                {
                    _maxThread = 2;
                }
            }
            UpLoadInfo("DecompressStart", 0, BigDataType.DECOMPRESS_START);
            // Ticks are 100 ns units; the elapsed value is converted to seconds in the
            // STATE_LZMA_END branch.
            _startTime = DateTime.Now.Ticks;
            // Copying starts after a 0.3 s delay through vp_Timer rather than inside this call.
            vp_Timer.In(0.3f, StartPackage);
        }

        /// <summary>
        /// Starts two copies. Each successful copy handled in Update starts one more through
        /// LoadPackage(), and a retry re-copies the same file, so no more than two copies run at a
        /// time.
        /// </summary>
        void StartPackage()
        {
            //瞬间开启过多线程 会造成游戏卡顿 启动时间变长  每个文件拷贝完成后 再次开启新的拷贝
            LoadPackage(2);
        }

        /// <summary>
        /// Each recognised parameter closes the alert and quits the game. Any other value does
        /// nothing.
        /// </summary>
        void ClickAlertBtn(object param)
        {
            string clickParam = param as string;
            if (clickParam == "SDCardNotEnough")
            {
                WinsManager.instance.CloseWin("UI/Alert/GameAlert.prefab", true);
                //关闭游戏
                GameManager.instance.QuitGame();
            }
            else if (clickParam == "lzma")
            {
                WinsManager.instance.CloseWin("UI/Alert/GameAlert.prefab", true);
                //关闭游戏
                GameManager.instance.QuitGame();
            }
            else if (clickParam == "streaming")
            {
                WinsManager.instance.CloseWin("UI/Alert/GameAlert.prefab", true);
                //关闭游戏
                GameManager.instance.QuitGame();
            }
            else if (clickParam == "decompress")
            {
                WinsManager.instance.CloseWin("UI/Alert/GameAlert.prefab", true);
                //关闭游戏
                GameManager.instance.QuitGame();
            }
        }

        /// <summary>
        /// Falls back to the "loading5" button text. When the disk has been found full, it appends
        /// "loading13" to the message and reports the flag before showing the alert.
        /// </summary>
        void CallAlertWindow(string content, string btnContent = null, string clickParam = null)
        {
            if (btnContent == null)
            {
                btnContent = GetLanguageText("loading5");
            }
            Action<object> action = ClickAlertBtn;
            if (diskFull)
            {
                content = content + GetLanguageText("loading13");
                Hashtable data = new Hashtable();
                data.Add("disFull", true);
                UpLoadInfo(data, BigDataType.DECOMPRESS_INFO);
            }
            GameAlert.CallAlertWindow(content, btnContent, action, clickParam);
        }

        /// <summary>
        /// Runs the callback first, then removes any alert window.
        /// </summary>
        void AllDoComplete()
        {
            if (_callBack != null)
            {
                _callBack();
            }
            GameAlert.DestoryAlertWindow();
        }

        /// <summary>
        /// Maps the device system language to a short code. Chinese is treated as Simplified, and
        /// unmatched languages fall back to "en".
        /// </summary>
        private string GetCurrentLanguage()
        {
            //由于解压在加载之前 无法获取加载语言法获取系统语言
            string curLanguage = string.Empty;
            // curLanguage is always empty at this point, so the system language is always the one
            // read.
            if (String.IsNullOrEmpty(curLanguage))
            {
                curLanguage = Application.systemLanguage.ToString();
                if (curLanguage == SystemLanguage.Chinese.ToString())
                {
                    curLanguage = SystemLanguage.ChineseSimplified.ToString();
                }
            }
            string language = string.Empty;
            switch (curLanguage)
            {
                case "English":
                    language = "en";
                    break;
                case "ChineseSimplified":
                    language = "zh-CN";
                    break;
                case "ChineseTraditional":
                    language = "zh-TW";
                    break;
                case "French":
                    language = "fr";
                    break;
                case "German":
                    language = "de";
                    break;
                case "Russian":
                    language = "ru";
                    break;
                case "Spanish":
                    language = "es";
                    break;
                case "Indonesian":
                    language = "id";
                    break;
                case "Turkish":
                    language = "tr";
                    break;
                case "ไทย":
                    language = "th";
                    break;
                case "Portuguese":
                    language = "pt";
                    break;
                case "한국어":
                    language = "ko";
                    break;
                case "Arabic":
                    language = "ar";
                    break;
                default:
                    language = "en";
                    break;
            }
            return language;
        }

        /// <summary>
        /// Returns the raw bytes of a Resources text asset, or null after logging when the asset is
        /// missing.
        /// </summary>
        byte[] LoadLanguageFunction(string path)
        {
            TextAsset textAsset = Resources.Load<TextAsset>(path);
            if (textAsset == null)
            {
                Debug.Log(path + ",文件不存在 DecompressPackage.LoadFunction");
                return null;
            }

            return textAsset.bytes;
        }

        //加载语言文件
        string GetLanguageText(string key)
        {
            // Text comes from resource-bundled language data, since this stage runs before other
            // assets are available.
            return XLocalizationManager.instance.GetResourcesLanguage(key);
        }

        /// <summary>
        ///  开始解压 第一步 是流文件的拷贝
        /// </summary>
        public void LoadPackage(int threadCount = 1)
        {
            // Each pass takes the head of _copyList. Passes beyond the remaining entries do
            // nothing. The copy result arrives later as JSON on StreamingAssetsCopyUtil.queue,
            // which Update reads.
            while (threadCount > 0)
            {
                threadCount--;
                if (_copyList.Count > 0)
                {
                    DecompressPackageBigInfo data = _copyList[0];
                    _copyList.RemoveAt(0);
                    _copyNowList.Add(data);
                    string fileName = data.fileName;
                    string targetFileName = Application.persistentDataPath + "/" + data.fileName;
                    StreamingAssetsCopyUtil.CopyFile(fileName, targetFileName);
                }
            }
        }

        /// <summary>
        /// Once the shared failure count reaches its budget, it sets the copy error state instead
        /// of copying again; Update then shows the quitting alert.
        /// </summary>
        void ReLoadPackge(string fileName, string targetFileName)
        {
            if (_tryCount >= _tryMaxCount)
            {
                _state = STATE_COPY_STREAMING_ERROR;
                return;
            }
            StreamingAssetsCopyUtil.CopyFile(fileName, targetFileName);
        }

        /// <summary>
        /// Main-thread driver. It forwards worker errors, advances the stage state, and updates the
        /// progress bars each frame.
        /// </summary>
        void Update()
        {
            // Sends at most 10 queued worker errors per frame, joined with newlines into one
            // report.
            if (_errorQueue.Count > 0)
            {
                int count = _errorQueue.Count;
                if (count > 10)
                {
                    count = 10;
                }
                string messages = string.Empty;
                while (count > 0)
                {
                    count--;
                    if (_errorQueue.Count > 0)
                    {
                        messages += (_errorQueue.Dequeue() as string) + "\n";
                    }
                }
                UploadErrorMessageInMainThread(messages);
            }

            if (_state == STATE_COPY_STREAMING_BEGIN)
            {
                //拷贝文件部分 向主线程进行消息交互
                if (StreamingAssetsCopyUtil.queue.Count > 0)
                {
                    // Handles one copy result per frame. The JSON carries fileName, targetFileName
                    // and optional errorMessage and errorStack.
                    string result = StreamingAssetsCopyUtil.queue.Dequeue() as string;
                    Hashtable resultMap = LuaManager.GetJsonData(result) as Hashtable;
                    string targetFileName = resultMap["targetFileName"] as string;
                    string fileName = resultMap["fileName"] as string;
                    string error = resultMap["errorMessage"] as string;

                    if (error == null)
                    {
                        error = string.Empty;
                    }
                    string stack = resultMap["errorStack"] as string;
                    if (stack == null)
                    {
                        stack = string.Empty;
                    }
                    // Disk-full detection relies on the exception text containing "Disk full".
                    if (error.IndexOf("Disk full") >= 0 || stack.IndexOf("Disk full") >= 0)
                    {
                        _diskFull = true;
                    }

                    DecompressPackageBigInfo bigInfo = DecompressPackageFileManager.instance.GetPackageInfo(fileName);
                    long targetLength = 0;
                    try
                    {
                        // If the target cannot be opened, targetLength stays 0, so the size check
                        // below treats the copy as failed.
                        FileStream fs = new FileStream(targetFileName, FileMode.Open);
                        targetLength = fs.Length;
                        fs.Close();
                    }
                    catch (Exception)
                    {
                    }
                    // A copy is accepted only when its size matches the manifest length and both
                    // the error and stack texts are empty.
                    if (targetLength != bigInfo.length || string.IsNullOrEmpty(error) == false || string.IsNullOrEmpty(stack) == false)
                    {
                        // A failed copy uses up one shared try, deletes the partial file and
                        // restarts the same file. Disk-full failures are not reported.
                        _tryCount++;
                        if (File.Exists(targetFileName))
                        {
                            File.Delete(targetFileName);
                        }
                        if(error.IndexOf("Disk full")>=0 || stack.IndexOf("Disk full") >= 0)
                        {
                            //磁盘满了就不写入日志了
                        }
                        else
                        {
                            UpLoadErrorMessage("StreamingCopy 长度 比对不一致 进行尝试 第: " + _tryCount + "次重试 目标的length是：" + targetLength + ",库的length：" + bigInfo.length + "错误信息" + error + ",堆栈 " + stack);
                        }
                        ReLoadPackge(fileName, targetFileName);
                    }
                    else
                    {
                        LogManager.instance.LogNormal("SteamingAsset拷贝成功：" + fileName);
                        _hasCopyCount += 1;

                        //继续下载

                        if (_copyList.Count > 0)
                        {
                            // Starts exactly one new copy to replace the one that just finished.
                            LoadPackage();
                        }
                        //streaming文件拷贝完成 开始lzma解压
                        else if (_hasCopyCount >= _packageCount)
                        {
                            // Marks stage 6 (copy) as complete and opens stage 7 (LZMA) at zero.
                            EventManager.instance.SendEvent("UPDATE_GAME_START_PROGRESS"
                                , null, new object[4] { 6, 1, 1f, false });
                            EventManager.instance.SendEvent("UPDATE_GAME_START_PROGRESS"
                                , null, new object[4] { 7, 0, 1f, true });
                            string showTips = GetLanguageText("loading2");
                            if (_maxThread == 1)
                            {
                                showTips += "," + GetLanguageText("loading12");
                            }
                            EventManager.instance.SendEvent("UPDATE_GAME_START_PROGRESS_TIPS"
                                , null, new object[1] { showTips });
                            // The LZMA stage itself is set up on the next frame, in the
                            // STATE_COPY_STREAMING_END branch.
                            _state = STATE_COPY_STREAMING_END;
                        }
                    }
                }
                else
                {
                    // Sums per-file copy fractions, each weighted 1/_packageCount. For example,
                    // with 4 packages, two files at 0.5 and 0.25 give 0.1875.
                    int len = _copyNowList.Count;
                    float progress = 0;
                    for (int i = 0; i < len; i++)
                    {
                        DecompressPackageBigInfo bigInfo = _copyNowList[i];
                        float copyProgress = StreamingAssetsCopyUtil.GetCopyFileProgress(bigInfo.fileName);
                        progress += copyProgress * (1 / (float)_packageCount);
                    }

                    EventManager.instance.SendEvent("UPDATE_GAME_START_PROGRESS", null, new object[4] { 6, progress, 1f, false });
                    // The tip shows the number of files copied so far.
                    EventManager.instance.SendEvent("UPDATE_GAME_START_PROGRESS_TIPS", null, new object[1] { GetLanguageText("loading1") + _hasCopyCount });
                }
            }
            else if (_state == STATE_COPY_STREAMING_END)
            {
                //汇报 streaming文件拷贝完成
                _state = STATE_LZMA_BEGIN;
                string showTips = GetLanguageText("loading2");
                if (_maxThread == 1)
                {
                    showTips += "," + GetLanguageText("loading12");
                }
                EventManager.instance.SendEvent("UPDATE_GAME_START_PROGRESS_TIPS", null, new object[1] { showTips });
                //开始lzma解压文件
                _tryCount = 0;
                //开辟线程进行 解压操作
                _lzmaProgressList.Clear();
                // The list is fetched again because _copyList was emptied during copying.
                _lzmaList = DecompressPackageFileManager.instance.GetPackageStreamingList();
                int len = this._maxThread;
                // Starts up to _maxThread LZMA jobs, fewer if there are fewer packages.
                while (len > 0)
                {
                    len--;
                    if (_lzmaList.Count > 0)
                    {
                        LzmaPackage();
                    }
                }
            }
            else if (_state == STATE_LZMA_BEGIN)
            {
                if (_lzmaQueue.Count > 0)
                {

                    // Takes one worker result per frame.
                    Hashtable value = _lzmaQueue.Dequeue() as Hashtable;
                    int state = (int)value["state"];
                    DecompressPackageBigInfo info = value["info"] as DecompressPackageBigInfo;
                    // Only a result with a non-negative state adds its resources to _packageDict.
                    if (state >= 0)
                    {
                        List<ResVO> resVOList = value["resVOList"] as List<ResVO>;
                        int len = resVOList.Count;
                        for (int i = 0; i < len; i++)
                        {
                            AddResVO(resVOList[i]);
                        }
                        LogManager.instance.LogNormal("lzma解压成功：" + info.fileName);
                    }
                    else
                    {
                        UpLoadErrorMessage("lzma解压失败！！！：" + info.fileName + ",错误信息：" + state);
                    }
                    // Every result taken from the queue counts toward completion.
                    _hasLzmaCount++;

                    // Starts the next package in place of the finished one, keeping at most
                    // _maxThread jobs running.
                    if (_lzmaList.Count > 0)
                    {
                        LzmaPackage();
                    }
                    else if (_hasLzmaCount >= _packageCount)
                    {
                        _state = STATE_LZMA_END;
                    }
                }
            }
            else if (_state == STATE_LZMA_END)
            {
                // The version record is written before the callback runs, so the callback sees the
                // updated version data.
                EventManager.instance.SendEvent("UPDATE_GAME_START_PROGRESS", null, new object[4] { 7, 0.01f, 1f, true });
                EventManager.instance.SendEvent("UPDATE_GAME_START_PROGRESS_TIPS", null, new object[1] { " " });
                //保存version
                WritePackageVersionTxt();
                AllDoComplete();
                // Converts elapsed ticks to whole seconds: 125,000,000 ticks / 10,000,000 = 12.
                long finishTime = (DateTime.Now.Ticks - _startTime) / 1000 / 1000 / 10;
                UpLoadInfo("DecompressFinish", finishTime, BigDataType.DECOMPRESS_END);
                // Removes only this component, not its GameObject.
                Destroy(this);
            }
            else if (_state == STATE_LZMA_ERROR)
            {
                // The lzma, streaming and decompress alerts all end with the game quitting when
                // their button is pressed.
                string content = GetLanguageText("loading7");
                CallAlertWindow(content, null, "lzma");
            }
            else if (_state == STATE_COPY_STREAMING_ERROR)
            {
                string content = GetLanguageText("loading6");
                CallAlertWindow(content, null, "streaming");
            }
            else if (_state == STATE_DECOMPRESS_ERROR)
            {
                string content = GetLanguageText("loading8");
                CallAlertWindow(content, null, "decompress");
            }
            // Checked after the state branches, so the bar also updates on the frame a result was
            // handled.
            if (_state == STATE_LZMA_BEGIN)
            {
                float progress = 0.01f;
                if (_lzmaProgressList != null)
                {
                    ArrayList list = _lzmaProgressList;
                    int count = list.Count;
                    for (int i = 0; i < count; i++)
                    {
                        LzmaProgress item = list[i] as LzmaProgress;
                        // Base of 0.01 plus each job's weighted fraction. For example, with 2
                        // packages, jobs at 0.7 and 0.35 give 0.01 + 0.35 + 0.175 = 0.535.
                        progress = progress + item.progress * (1.0f / _packageCount);
                    }
                }
                EventManager.instance.SendEvent("UPDATE_GAME_START_PROGRESS", null, new object[4] { 7, progress, 1f, false });
            }
        }
        /// <summary>
        /// Callers check that _lzmaList is non-empty first. Builds the job for the head package and
        /// queues DecompressLZMAFile on the thread pool. The job holds the copied input file, the
        /// intermediate output path, the resource output folder, the recompress info, the shared
        /// version map, a fresh progress object and tryCount 0.
        /// </summary>
        void LzmaPackage()
        {
            DecompressPackageBigInfo data = _lzmaList[0];
            _lzmaList.RemoveAt(0);
            _lzmaNowList.Add(data);
            Hashtable value = new Hashtable();
            string inFile = Application.persistentDataPath + "/" + data.fileName;

            string outPath = Application.persistentDataPath + "/" + PACKAGE_NAME + "_" + data.index;
            value.Add("inFile", inFile);
            value.Add("outPath", outPath);
            value.Add("data", data);

            string outNewFilePath = PersistentFileUtil.GetPersistentFilePath(PathData.URL_UNCOMPRESS_ASSET);
            value.Add("outNewFilePath", outNewFilePath);

            DecompressPackageBigInfo packageInfo = DecompressPackageFileManager.instance.GetPackageRecompressInfos(data.index);
            value.Add("packageInfo", packageInfo);
            value.Add("dic", _versionDic);

            LzmaProgress progress = new LzmaProgress();
            value.Add("progress", progress);
            value.Add("tryCount", 0);
            if (!_lzmaProgressList.Contains(progress))
            {
                _lzmaProgressList.Add(progress);
            }
            Debug.Log("开始解压文件：" + inFile);
            ThreadPool.QueueUserWorkItem(DecompressLZMAFile, value);
        }

        /// <summary>
        /// Runs on a pool thread and decodes the copied package into its intermediate file. If the
        /// decoded length matches the manifest, it deletes the input and splits the result. On a
        /// length mismatch it retries on the same thread; on a split failure or an exhausted budget
        /// it sets an error state.
        /// </summary>
        void DecompressLZMAFile(object obj)
        {
            Hashtable data = obj as Hashtable;
            string inFile = data["inFile"] as string;
            string outPath = data["outPath"] as string;
            DecompressPackageBigInfo info = data["data"] as DecompressPackageBigInfo;
            long targetLength = 0;
            LzmaProgress progress = data["progress"] as LzmaProgress;
            int tryCount = (int)data["tryCount"];
            // Setting state resets the progress fraction, so the decode phase starts at 0.
            progress.state = 0;
            // Expected decoded size, looked up by the intermediate file's name
            // ABAsset.pkg_<index>.
            DecompressPackageBigInfo bigInfo = DecompressPackageFileManager.instance.GetPackageInfo(PACKAGE_NAME + "_" + info.index);
            string errorString = string.Empty;
            try
            {
                // Removes any partial output from an earlier attempt.
                if (File.Exists(outPath))
                {
                    File.Delete(outPath);
                }
                SevenZip.Compression.LZMA.Decoder coder = new SevenZip.Compression.LZMA.Decoder();
                using FileStream input = new FileStream(inFile, FileMode.Open, FileAccess.Read);
                using FileStream output = new FileStream(outPath, FileMode.Create);
                // Read the decoder properties
                byte[] properties = new byte[5];
                // The input starts with a 13-byte header: 5 decoder-property bytes, then 8 bytes
                // of decoded size, then the compressed stream.
                input.Read(properties, 0, 5);

                // Read in the decompress file size.
                byte[] fileLengthBytes = new byte[8];
                input.Read(fileLengthBytes, 0, 8);
                // BitConverter reads the size in the machine's byte order. The decoder is told to
                // produce exactly this many bytes.
                long fileLength = BitConverter.ToInt64(fileLengthBytes, 0);

                progress.info = info;
                // Total input size is the denominator for progress, so SetProgress calls that pass
                // bytes read give a 0–1 fraction.
                progress.totalInSzie = input.Length;

                // Decompress the file.
                coder.SetDecoderProperties(properties);
                coder.Code(input, output, input.Length, fileLength, progress);
                output.Flush();
                // Read before closing, for the comparison with the manifest length below.
                targetLength = output.Length;
                output.Close();
                input.Close();
            }
            catch (Exception error)
            {
                // Disk-full errors are not reported. Other errors are kept, and uploaded only when
                // tryCount is 3, 6 or 9, to limit the number of reports.
                if (error.Message.IndexOf("Disk full") >= 0 || error.StackTrace.IndexOf("Disk full") >= 0)
                {
                    //磁盘满了就不写入日志了
                    _diskFull = true;
                }
                else
                {
                    errorString = "DecompressLZMAFile error : tryCount: " + tryCount + "," + error.Message + "," + error.StackTrace + ",inFile:" + inFile;
                    if (tryCount == 3 || tryCount == 6 || tryCount == 9)
                    {
                        UpLoadErrorMessage(errorString);
                    }
                }
            }
            // 0 means the split was not attempted or succeeded; a negative value means the split
            // failed.
            int oriState = 0;
            // Splitting runs only when the decoded size exactly matches the manifest. The copied
            // input is deleted first.
            if (bigInfo.length == targetLength)
            {
                if (File.Exists(inFile))
                {
                    File.Delete(inFile);
                }
                oriState = DecompressOneFile(data, progress);
            }
            // Either a wrong decoded size or a failed split leads into retry or error handling.
            if (bigInfo.length != targetLength || oriState < 0)
            {
                // Retries only a size mismatch, with budget left and disk space available,
                // sleeping 200 ms and recursing. With 5 packages the budget is 15, so attempts run
                // at tryCount 0 through 16, 17 in all.
                if (tryCount <= _tryMaxCount && oriState >= 0 && _diskFull == false)
                {
                    //重新开始lzma
                    tryCount++;
                    data["tryCount"] = tryCount;
                    Thread.Sleep(200);
                    DecompressLZMAFile(data);
                }
                else
                {
                    // Failures are reported only when the retry budget is used up, not for split
                    // errors or a full disk.
                    if (tryCount > _tryMaxCount)
                    {
                        if (string.IsNullOrEmpty(errorString) == false)
                        {
                            UpLoadErrorMessage(errorString);
                        }
                        if (bigInfo.length != targetLength)
                        {
                            UpLoadErrorMessage(PACKAGE_NAME + "_" + info.index + "解压之后结果错误 长度 比对不一致 进行尝试 第: " + tryCount + "次重试 目标的长度是：" + targetLength + ",库的长度：" + bigInfo.length);
                        }
                        else
                        {
                            UpLoadErrorMessage(PACKAGE_NAME + "_" + info.index + "解压散文件出现错误  进行尝试 第: " + tryCount + "次重试");
                        }
                    }
                    // A split failure and an LZMA failure map to different error states and so to
                    // different alerts.
                    if (oriState < 0)
                    {
                        _state = STATE_DECOMPRESS_ERROR;
                    }
                    else
                    {
                        _state = STATE_LZMA_ERROR;
                    }
                }
            }
        }



        /// <summary>
        /// Splits the intermediate file into individual resource files named by guid under the
        /// output folder. Entries must sit back to back in list order. On success it deletes the
        /// intermediate file, queues the resource list for Update and returns 0. On failure it
        /// returns STATE_DECOMPRESS_ERROR without queuing anything.
        /// </summary>
        int DecompressOneFile(object obj, LzmaProgress lzmaProgress)
        {
            Hashtable data = obj as Hashtable;
            string outPath = data["outPath"] as string;
            string outNewFilePath = data["outNewFilePath"] as string;
            DecompressPackageBigInfo info = data["data"] as DecompressPackageBigInfo;
            DecompressPackageBigInfo packageInfo = data["packageInfo"] as DecompressPackageBigInfo;
            Dictionary<string, ResVO> versionDic = data["dic"] as Dictionary<string, ResVO>;
            // 1 MiB copy buffer.
            int bufferSize = 1048576;
            byte[] buffer = new byte[bufferSize];
            int progressCount = 0;
            List<DecompressPackageFileInfo> fileInfos = DecompressPackageFileManager.instance.GetFileInfoByParentFile(packageInfo.fileName);
            int len = fileInfos.Count;
            FileStream oldFileStream = new FileStream(outPath, FileMode.Open);
            int readByte = 0;
            List<ResVO> resVOList = new List<ResVO>();
            // Switches to the split phase. totalInSzie now holds the entry count, so
            // SetProgress(progressCount, 0) gives the share of entries started. For example, entry
            // 50 of 200 gives 0.25, shown as 0.7 + 0.075 = 0.775.
            lzmaProgress.state = 1;
            lzmaProgress.totalInSzie = len;

            int tempState = 0;
            int createTryCount = 0;
            string createErrorStack = string.Empty;
            for (int i = 0; i < len; i++)
            {
                try
                {
                    // Failed file creations are counted across the whole package. More than 10
                    // abort the split.
                    if (createTryCount > 10)
                    {
                        UpLoadErrorMessage("DecompressOneFile: 创建失败的次数过多 " + createTryCount + ",errorMessage:" + createErrorStack);
                        tempState = STATE_DECOMPRESS_ERROR;
                        break;
                    }
                    DecompressPackageFileInfo fileInfo = fileInfos[i];
                    // A name missing from the version map throws. The catch below records the
                    // error, and the loop continues with the next entry.
                    ResVO resVO = versionDic[fileInfo.fileName];
                    string newFileName = outNewFilePath + "/" + resVO.guidName;
                    if (File.Exists(newFileName))
                    {
                        File.Delete(newFileName);
                    }
                    FileStream newFileStream = null;
                    try
                    {
                        newFileStream = new FileStream(newFileName, FileMode.Create, FileAccess.Write);
                    }
                    catch (Exception createError)
                    {
                        if (createError.Message.IndexOf("Disk full") >= 0 || createError.StackTrace.IndexOf("Disk full") >= 0)
                        {
                            _diskFull = true;
                        }
                        createErrorStack = createErrorStack + ("DecompressOneFile: 创建" + createError.Message + "," + createError.StackTrace + "    ---end");
                        Thread.Sleep(200);
                        createTryCount += 1;
                        // Steps the index back so that continue retries creating the same entry
                        // after the 200 ms pause.
                        i -= 1;
                        continue;
                    }
                    // Closed when this file's pass ends, also on a break or an error.
                    using FileStream createdFileStream = newFileStream;
                    int length = (int)fileInfo.length;
                    readByte = 0;
                    int tempLength = length - readByte;

                    // Checks the layout: with a first entry at startIndex 0 and length 100, the
                    // next entry must start at position 100.
                    if (oldFileStream.Position != fileInfo.startIndex)
                    {
                        UpLoadErrorMessage("fileName:" + fileInfo.fileName + ",读取对应的头信息文件错误,所属的文件：" + outPath);
                        tempState = STATE_DECOMPRESS_ERROR;
                        break;
                    }
                    progressCount++;
                    lzmaProgress.SetProgress(progressCount, 0);
                    // Copies in chunks of at most 1 MiB; a 2.5 MiB entry is read as 1 MiB, 1 MiB,
                    // then 0.5 MiB.
                    while (tempLength > 0)
                    {
                        if (tempLength > bufferSize)
                        {
                            readByte = oldFileStream.Read(buffer, 0, bufferSize);
                        }
                        else
                        {
                            readByte = oldFileStream.Read(buffer, 0, tempLength);
                        }
                        newFileStream.Write(buffer, 0, readByte);
                        tempLength -= readByte;
                        // A zero-byte read means the intermediate file ended before this entry was
                        // complete.
                        if (readByte <= 0)
                        {
                            UpLoadErrorMessage("fileName:" + fileInfo.fileName + ",读取流文件错误,所属的文件：" + outPath);
                            tempState = STATE_DECOMPRESS_ERROR;
                            break;
                        }
                    }
                    newFileStream.Flush();
                    int newFileStreamLength = (int)newFileStream.Length;
                    newFileStream.Close();
                    // The written size must equal the manifest length, or the whole package fails.
                    if (newFileStreamLength != fileInfo.length)
                    {
                        UpLoadErrorMessage("length not Fit: fileName:" + fileInfo.fileName + ",ori length:" + fileInfo.length + ",now length:" + newFileStreamLength + ",所属的文件：" + outPath);
                        tempState = STATE_DECOMPRESS_ERROR;
                        break;
                    }
                    // A resource is listed only after its file was fully written and verified.
                    resVOList.Add(resVO);
                }
                catch (Exception ex)
                {
                    // Unlike the checks above, this catch does not break, so later entries are
                    // still written, but the package result stays failed.
                    if (ex.Message.IndexOf("Disk full") >= 0 || ex.StackTrace.IndexOf("Disk full") >= 0)
                    {
                        _diskFull = true;
                    }
                    UpLoadErrorMessage("DecompressOneFile:" + ex.Message + "," + ex.StackTrace);
                    tempState = STATE_DECOMPRESS_ERROR;
                }
            }
            oldFileStream.Close();
            // The intermediate file is deleted and results are queued only when every entry
            // succeeded.
            if (tempState >= 0)
            {
                if (File.Exists(outPath))
                {
                    File.Delete(outPath);
                }
                Hashtable resultMap = new Hashtable();
                resultMap.Add("info", info);
                resultMap.Add("resVOList", resVOList);
                resultMap.Add("state", 0);
                _lzmaQueue.Enqueue(resultMap);
            }
            return tempState;
        }

        /// <summary>
        /// 获取Md5
        /// </summary>
        /// <param name="path">文件全路径</param>
        public string GetFileMd5(string path)
        {
            // Returns the file's MD5 as uppercase hex (32 characters). On any error it reports the
            // error and returns an empty string.
            StringBuilder sb = new StringBuilder();
            try
            {
                FileStream file = new FileStream(path, FileMode.Open);
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                file.Close();
            }
            catch (Exception ex)
            {
                UpLoadErrorMessage("获取md5文件出现异常： path= " + path + "," + ex.Message + "," + ex.StackTrace);
                return string.Empty;
            }

            return sb.ToString().ToUpper();
        }

        /// <summary>
        /// 获取Md5
        /// </summary>
        /// <param name="fileStream">文件流</param>
        public string GetFileMd5(FileStream fileStream)
        {
            // Hashes from the stream's current position to its end. The caller keeps ownership of
            // the stream, and exceptions reach the caller.
            StringBuilder sb = new StringBuilder();
            //计算指定Stream 对象的哈希值
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(fileStream);
            for (int i = 0; i < retVal.Length; i++)
            {
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString().ToUpper();

        }

        /// <summary>
        /// Sends a single key/value pair tagged with its upload type.
        /// </summary>
        public void UpLoadInfo(string key, long value, string gameInfoUpType)
        {
            Hashtable data = new Hashtable();
            data.Add(key, value);
            data.Add("type", gameInfoUpType);
            BigDataManager.instance.Send(data);
        }

        /// <summary>
        /// Adds the type key to the caller's own map before sending it.
        /// </summary>
        public void UpLoadInfo(Hashtable map, string gameInfoUpType)
        {
            map["type"] = gameInfoUpType;
            BigDataManager.instance.Send(map);
        }

        /// <summary>
        /// Only enqueues the message, so workers can call it. Update later sends queued messages
        /// from the main thread in batches of up to 10.
        /// </summary>
        public void UpLoadErrorMessage(string message)
        {
            _errorQueue.Enqueue(message);
        }

        /// <summary>
        /// Main-thread upload that prefixes the current version time to the message.
        /// </summary>
        private void UploadErrorMessageInMainThread(string message)
        {
            Debug.Log(message);
            string log = "version:" + GameVersion.instance.curVersionTime + ",ERROR:" + message;
            Hashtable data = new Hashtable();
            data.Add("error", log);
            UpLoadInfo(data, BigDataType.DECOMPRESS_INFO);
        }

        /// <summary>
        /// 判断包升级的时候需不需要重新拷贝包文件
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        bool GetNeedDecompressPackage(Hashtable data)
        {
            // An empty or missing package table means there is nothing to extract.
            if (data == null || data.Count <= 0)
            {
                //没有配置文件 证明不需要拷贝包文件
                return false;
            }
            //初始化包版本信息
            InitPackageVersion();

            // Extraction is needed as soon as any key in the table is missing from _packageDict.
            // For example, keys {a, b} with only a recorded give true.
            bool hasDecompress = false;
            var arrayList = new ArrayList(data.Keys);
            int len = arrayList.Count;
            for (int i = 0; i < len; i++)
            {
                string pathName = arrayList[i] as string;
                bool hasKey = _packageDict.ContainsKey(pathName);
                if (hasKey == false)
                {
                    hasDecompress = true;
                    break;
                }
            }

            return hasDecompress;
        }

        /// <summary>
        /// Reloads _packageDict from PackageVersion.txt. The file is read only when it exists
        /// outside resources mode; otherwise the JSON string stays empty. A parse error is logged
        /// and leaves the map empty.
        /// </summary>
        void InitPackageVersion()
        {
            string jsonString = string.Empty;
            bool isExist = PersistentFileUtil.IsExistFile(PathData.URL_UNCOMPRESS_ASSET + "/" + PACKAGE_VERSION);
            if (isExist && PredefineUtil.IS_RESOURCES == false)
            {
                jsonString = PersistentFileUtil.ReadFile(PathData.URL_UNCOMPRESS_ASSET + "/" + PACKAGE_VERSION);
            }
            PackageDecompress vo = null;
            try
            {
                vo = JsonUtility.FromJson<PackageDecompress>(jsonString);
            }
            catch (Exception ex)
            {
                LogManager.instance.LogWarning("InitPackageVersion.JsonUtility() json数据解析错误 请检查 ：" + ex.Message);
                LogManager.instance.LogWarning("InitPackageVersion.JsonUtility() json数据解析错误 请检查 ：" + ex.StackTrace);
                LogManager.instance.WriteLog(true);
            }
            // Cleared before refilling, so entries from earlier runs do not remain.
            _packageDict.Clear();
            if (vo != null)
            {
                List<GameVersionABVO> data = vo.data;
                if (data == null || data.Count <= 0)
                {
                    return;
                }
                int len = data.Count;
                for (int i = 0; i < len; i++)
                {
                    GameVersionABVO item = data[i];

                    if (item != null)
                    {
                        _packageDict[item.pathName] = item;
                    }
                    else
                    {
                        LogManager.instance.LogWarning("InitPackageVersion.ConvertResVO() json数据解析错误 上传有问题的Json字符串：" + JsonUtility.ToJson(vo));
                        LogManager.instance.WriteLog(true);
                        // A single null item discards everything loaded, so every package then
                        // looks unextracted.
                        _packageDict = new Dictionary<string, GameVersionABVO>();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Records one extracted resource keyed by its guidName, replacing any earlier entry. Only
        /// the guid and path name are filled; hash, md5 and size are left blank.
        /// </summary>
        void AddResVO(ResVO resVO)
        {
            GameVersionABVO item = new GameVersionABVO();
            item.guidName = resVO.guidName;
            item.pathName = resVO.name;
            item.abHash = string.Empty;
            item.dynamic = false;
            item.md5 = string.Empty;
            item.size = 0;
            if (_packageDict.ContainsKey(resVO.guidName))
            {
                _packageDict[resVO.guidName] = item;
            }
            else
            {
                _packageDict.Add(resVO.guidName, item);
            }
        }
        /// <summary>
        /// Saves the extraction record, the bundled version time and the bundled version text under
        /// the uncompressed asset folder. It then brings GameVersion and ResUpdate in line with
        /// that text. Empty JSON returns before any file is written.
        /// </summary>
        void WritePackageVersionTxt()
        {
            //同时将PackageVersion.txt写入到persistent文件夹里去
            List<GameVersionABVO> arrayList = _packageDict.Values.ToList();
            PackageDecompress vo = new PackageDecompress(arrayList);
            string jsonString = JsonUtility.ToJson(vo);
            if (string.IsNullOrEmpty(jsonString))
            {
                return;
            }
            PersistentFileUtil.WriteFile(PathData.URL_UNCOMPRESS_ASSET + "/" + PACKAGE_VERSION, jsonString);
            //写入资源文件到 persistent文件夹
            PersistentFileUtil.WriteFile(PathData.URL_UNCOMPRESS_ASSET + "/" + GameVersion.VERSION_TIME_NAME, GameVersion.instance.resVersionTime);

            // Resources.Load takes a path without the file extension, so ".txt" is stripped.
            string path = GameVersion.VERSION_NAME.Replace(".txt", string.Empty);
            TextAsset resFile = Resources.Load(path) as TextAsset;
            string text = resFile.text;
            PersistentFileUtil.WriteFile(PathData.URL_UNCOMPRESS_ASSET + "/" + GameVersion.VERSION_NAME, text);

            // The device version now equals the bundled one, so later update checks start from it.
            GameVersion.instance.curVersionTime = GameVersion.instance.resVersionTime;
            //初始化curVersionData 数据一致
            GameVersion.instance.InitCurVersionVO(text);
            //更新ResUpdate 版本文件
            ResUpdate.instance.Init();
            ResUpdate.instance.InitPersistentVersionData(text);
        }

        /// <summary>
        /// Two-phase progress: LZMA decoding fills 0–70% and splitting fills 70–100%. For example,
        /// halfway through splitting reads 0.7 + 0.5 × 0.3 = 0.85.
        /// </summary>
        public class LzmaProgress : SevenZip.ICodeProgress
        {
            /// <summary>
            /// Denominator for SetProgress: input bytes while decoding, entry count while
            /// splitting.
            /// </summary>
            public long totalInSzie;
            public DecompressPackageBigInfo info;
            //state 0 是解压lzma文件 1 是拆分散文件
            private int _state = 0;
            /// <summary>
            /// Raw fraction of the current phase, before the 70/30 scaling.
            /// </summary>
            public float _progress = 0;
            public float progress
            {
                get
                {
                    if (_state == 0)
                    {
                        return _progress * 0.7f;
                    }
                    return 0.7f + _progress * 0.3f;
                }
            }

            public int state
            {
                get
                {
                    return _state;
                }
                // Changing phase restarts the fraction at 0, so the scaled value never drops below
                // that phase's floor.
                set
                {
                    _state = value;
                    _progress = 0;
                }
            }

            /// <summary>
            /// Callback progress.
            /// </summary>
            /// <param name="inSize">
            /// Input size. -1 if unknown.
            /// </param>
            /// <param name="outSize">
            /// Output size. -1 if unknown.
            /// </param>
            public void SetProgress(long inSize, long outSize)
            {
                // Stores only the input-side ratio; outSize is ignored.
                _progress = inSize / (float)totalInSzie;
            }

            public void DoFinish()
            {
            }
        }
    }
}
