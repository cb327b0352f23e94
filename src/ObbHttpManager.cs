using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;

/// <summary>
/// Downloads the expansion (OBB) file that an Android build keeps its resources in, over HTTP on a
/// thread of its own, and holds the figures ObbDownWin shows. Other platforms ship the resources
/// with the app and need none. The end of a download reaches the main thread through StaticUpdate.
/// </summary>
public class ObbHttpManager : ThreadMonoBehavior
{
    public static readonly ObbHttpManager instance = new ObbHttpManager();
    private static readonly HttpClient _client = new HttpClient();
    /// <summary>The share downloaded, from 0 to 1.</summary>
    public float progress;
    /// <summary>The download's speed so far, in kb/s.</summary>
    public int speed;
    /// <summary>The file's size in bytes, 0 until the server has said it.</summary>
    public long size;
    /// <summary>Set when the game quits (StopObb).</summary>
    public bool exitGame;
    public bool loadSuccess;
    public bool loadFail;
    public string errorString = string.Empty;
    private string _url;
    private string _filePath;

    /// <summary>Starts downloading url to filePath; the file appears only once it is whole.</summary>
    public void StartDown(string url, string filePath)
    {
        _url = url;
        _filePath = filePath;
        progress = 0f;
        speed = 0;
        size = 0;
        loadSuccess = loadFail = false;
        StartThread();
    }

    /// <summary>
    /// Whether the start must wait for the OBB to download. Only an Android build keeps its
    /// resources in one; this build ships them with the app, so it never waits.
    /// </summary>
    public bool NeedLoadObb(GameStart gameStart)
    {
        return false;
    }

    /// <summary>No OBB is to be downloaded: any download stops.</summary>
    public void CloseObbDown()
    {
        StopThread();
    }

    public void StopObb()
    {
        exitGame = true;
        StopThread();
    }

    protected override void ThreadHandler()
    {
        string error = null;
        try
        {
            using (HttpResponseMessage response = _client.GetAsync(_url, HttpCompletionOption.ResponseHeadersRead).Result)
            {
                if (!response.IsSuccessStatusCode)
                {
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                else
                {
                    size = response.Content.Headers.ContentLength ?? 0;
                    Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
                    Stopwatch clock = Stopwatch.StartNew();
                    long received = 0;
                    using (Stream body = response.Content.ReadAsStream())
                    using (FileStream file = File.Create(_filePath + ".temp"))
                    {
                        byte[] buffer = new byte[65536];
                        int read;
                        while ((read = body.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            if (isStop)
                            {
                                return;
                            }
                            file.Write(buffer, 0, read);
                            received += read;
                            progress = size > 0 ? (float)received / size : 0f;
                            speed = (int)(received / 1024 / Math.Max(clock.Elapsed.TotalSeconds, 0.001));
                        }
                    }
                    File.Move(_filePath + ".temp", _filePath, true);
                }
            }
        }
        catch (Exception e)
        {
            error = e.Message;
        }
        if (!isStop)
        {
            RunOnMainThread(() => { loadSuccess = error == null; loadFail = error != null; errorString = error ?? string.Empty; });
        }
    }
}
