/*
 * Sends telemetry records over HTTP from one background worker thread. Send stamps a shared header
 * with device, version, package and ad identifiers, queues the record, and starts a worker if none
 * is usable. The worker drains the queue one record per pass and posts each record as a form body,
 * with retries. The singleton's constructor also changes the certificate check and connection
 * limit for the whole process. StopThread ends the worker loop through a shared flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using GameFrameWork;
using System.Threading;
using System.Net;
using LuaInterface;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

public class BigDataManager
{
    public static readonly BigDataManager instance = new BigDataManager();
    private Thread _thread;
    private bool _isEnd = true;
    private string _methName = "POST";
    private string _contentType = "application/x-www-form-urlencoded";
    /// <summary>
    /// The queue is a synchronized wrapper because Send enqueues on the caller's thread while the
    /// worker dequeues.
    /// </summary>
    private Queue _sendQueue;
    private string _deviceId = string.Empty;
    private string _appVersionCode = string.Empty;
    private string _gameVersionCode = string.Empty;
    private string _headInfo = string.Empty;
    private string _packageName = string.Empty;
    public string _url = "https://telemetry.example/log/";

    private string _adId = string.Empty;
    public BigDataManager()
    {
        _isEnd = false;
        _sendQueue = Queue.Synchronized(new Queue());
        _deviceId = PlatformManager.instance.getHardWareUniqueCode;
        _appVersionCode = PlatformManager.instance.GetAppPackageVersion();
        // This callback and the connection limit apply to every request in the process, not just
        // to this class.
        ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(BigDataManagerCheckValidationResult);
        ServicePointManager.DefaultConnectionLimit = 20;
        _packageName = PlatformManager.instance.GetAppPackageName();
    }

    private static bool BigDataManagerCheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
    {
        return errors == SslPolicyErrors.None;
    }

    /// <summary>
    /// Clears the worker reference so the next Send starts a new thread. It does not interrupt the
    /// old thread, which keeps looping until _isEnd is set.
    /// </summary>
    private void AbortThread()
    {
        if (_thread == null)
        {
            return;
        }
        try
        {
            _thread = null;
        }
        catch (Exception e)
        {
            
        }
        _thread = null;
    }
    /// <summary>
    /// 发送启动时间
    /// </summary>
    public void SendSetupRegisterData(int progress,string name)
    {
        Hashtable map = new Hashtable();
        map.Add("progress", progress.ToString());
        map.Add("name", name);
        map.Add("type", "16");
        Send(map);
    }

    public void Send(Hashtable map)
    {
        bool reset = false;
        // The version and ad id are fetched lazily. If either was still empty at this point, the
        // header is rebuilt, so an id that stays empty causes a rebuild on every call.
        if (string.IsNullOrEmpty(_gameVersionCode))
        {
            reset = true;
            _gameVersionCode = GameFrameWork.GameVersion.instance.curVersionTime;
        }
        if (string.IsNullOrEmpty(_adId))
        {
            reset = true;
            _adId = PlatformManager.instance.GetAdId();
        }
        if (string.IsNullOrEmpty(_headInfo) || reset)
        {
            Hashtable headMap = new Hashtable();
            headMap.Add("deviceId", _deviceId);
            headMap.Add("appVersion", _appVersionCode);
            headMap.Add("gameVersion", _gameVersionCode);
            headMap.Add("packageName",_packageName);
            headMap.Add("adId", _adId);
            _headInfo = "headInfo=" + LuaManager.ObjectToJsonString(headMap) + "&";
        }

        _sendQueue.Enqueue(map);
        // A worker sleeping between passes reports WaitSleepJoin, which CheckThreadState maps to
        // Running, so that worker is kept.
        if (_thread != null)
        {
            ThreadState state = CheckThreadState(_thread);
            if (!_thread.IsAlive || (state != ThreadState.Running))
            {
                AbortThread();
            }
        }
        if (_thread == null)
        {
            _thread = new Thread(ThreadHandler);
            _thread.Start();
        }
        
    }
    private void ThreadHandler()
    {

        try
        {
            // Each pass sends at most one record, then sleeps 100 ms if more records are waiting
            // or 800 ms if the queue is empty. An exception from one record is swallowed so the
            // loop keeps going.
            while (!_isEnd)
            {
          
                try
                {
                 
                    if (_sendQueue.Count > 0)
                    {
                        Hashtable map = _sendQueue.Dequeue() as Hashtable;
                        CreatePostHttpResponse(_url,map);
                    }
                    
                }
                catch (Exception ex)
                {
                }
                if (_sendQueue.Count <= 0)
                {
                    Thread.Sleep(800);
                }
                else
                {
                    Thread.Sleep(100);
                }
            }
        }
        catch (Exception ex2)
        {
        }
    }
    private void CreatePostHttpResponse(string url, Hashtable parameters)
    {
        HttpWebRequest request = null;
        request = WebRequest.Create(url) as HttpWebRequest;
        request.ProtocolVersion = HttpVersion.Version10;
        request.Method = _methName;
        request.ContentType = _contentType;

        // The type entry becomes the dataType field and is removed so it stays out of the info
        // JSON. The count entry is an internal retry counter and is removed for the same reason.
        string type =parameters["type"] as string;
        parameters.Remove("type");
        int count = 0;
        if (parameters.ContainsKey("count"))
        {
            count = (int)parameters["count"];
            parameters.Remove("count");
            count++;
        }
        string info =LuaManager.ObjectToJsonString(parameters);
        string param = _headInfo + "dataType=" + type + "&info=" + info;

        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(param);
        request.ContentLength = bytes.Length;
        bool error = false;
        try
        {
            System.IO.Stream os = request.GetRequestStream();

            os.Write(bytes, 0, bytes.Length);
            os.Flush();
            os.Close();

            HttpWebResponse response = null;
            try
            {
                response = request.GetResponse() as HttpWebResponse;
                // Only a response whose status is other than OK sets error. An exception here or
                // while writing ends the attempt without a retry.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    error = true;
                }
            }
            catch (Exception errs)
            {
            }
        }
        catch (Exception exs)
        {
            request.Abort();
            request = null;
        }
        if (request != null)
        {
            try
            {
                request.Abort();
            }
            catch (Exception err) { }
        }
        // Retry trace: the first call has no count, so count is 0 and it retries. Later calls read
        // 0, 1 and 2 and add one, so the call with count 3 stops, giving at most four attempts.
        // Type and count are put back because the map was stripped above.
        if (error && count < 3)
        {
            parameters["count"] = count;
            parameters["type"] = type;
            CreatePostHttpResponse(url, parameters);
        }
    }
    public void StopThread()
    {
        // The worker sees this flag only after its current sleep. A later Send still queues
        // records and starts a thread whose loop exits at once, so those records stay queued.
        _isEnd = true;
        try
        {
            AbortThread();
        }
        catch (Exception e)
        {
            
        }
    }
    /// <summary>
    /// 获取线程状态
    /// </summary>
    /// <param name="thread"></param>
    /// <returns></returns>

    private ThreadState CheckThreadState(Thread thread)
    {
        // The state starts as the default value, Running. Flags are tested from Aborted down to
        // SuspendRequested and the first match wins, so Unstarted or WaitSleepJoin alone yields
        // Running.
        ThreadState state = new ThreadState();

        if ((thread.ThreadState & ThreadState.Aborted) == ThreadState.Aborted)
        {
            state = ThreadState.Aborted;
        }
        else if ((thread.ThreadState & ThreadState.AbortRequested) == ThreadState.AbortRequested)
        {
            state = ThreadState.AbortRequested;
        }
        else if ((thread.ThreadState & ThreadState.Stopped) == ThreadState.Stopped)
        {
            state = ThreadState.Stopped;
        }
        else if ((thread.ThreadState & ThreadState.StopRequested) == ThreadState.StopRequested)
        {
            state = ThreadState.StopRequested;
        }
        else if ((thread.ThreadState & ThreadState.Suspended) == ThreadState.Suspended)
        {
            state = ThreadState.Suspended;
        }
        else if ((thread.ThreadState & ThreadState.SuspendRequested) == ThreadState.SuspendRequested)
        {
            state = ThreadState.SuspendRequested;
        }
        return state;
    }
}

/// <summary>
/// String codes for the type entry of a record, which CreatePostHttpResponse sends as the dataType
/// field.
/// </summary>
public class BigDataType
{
    public static string DEVICE_INFO = "1";
    public static string PING_TIME = "81";
    public static string DECOMPRESS_START = "10";
    public static string DECOMPRESS_END = "11";
    public static string SCENE_CHANGE_TIME = "12";
    public static string DECOMPRESS_INFO = "17";
    public static string DYNAMIC_DOWN_ERROR = "18";
}
