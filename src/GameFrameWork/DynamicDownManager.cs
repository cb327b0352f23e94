/*
 * Downloads dynamic resources on one background thread and reports the results back on the game
 * thread. AddData queues a task and starts the worker if none runs. The worker takes tasks in
 * order, streams each into a file, and moves it to a done queue, whether it succeeded or failed.
 * Update empties that queue and calls the task's callbacks. Each queue is guarded by its own lock,
 * and the low-speed and end flags are volatile so the worker sees their latest values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;

namespace GameFrameWork
{
    /// <summary>
    /// Downloads dynamic resources one after another on a worker thread into the persistent dynamic
    /// folder; Update hands each finished one to its callbacks on the main thread. While other
    /// downloads run (SetLowSpeed(true)) the worker pauses between chunks so that theirs go first.
    /// </summary>
    public class DynamicDownManager
    {
        public static readonly DynamicDownManager instance = new DynamicDownManager();
        /// <summary>The pause between two 16 KB chunks at low speed, in milliseconds.</summary>
        private const int LOW_SPEED_PAUSE = 50;
        private static readonly HttpClient _client = new HttpClient();
        /// <summary>
        /// Tasks waiting for the worker; this queue's lock is also the monitor the worker waits on.
        /// </summary>
        private readonly Queue<DownTask> _waitList = new Queue<DownTask>();
        /// <summary>
        /// Finished tasks, filled by the worker and emptied by Update.
        /// </summary>
        private readonly Queue<DownTask> _doneList = new Queue<DownTask>();
        private Thread _thread;
        private volatile bool _isLowSpeed;
        private volatile bool _isEnd;

        private class DownTask
        {
            public string url;
            public ResVO resVO;
            public Action<ResVO, string> onComplete;
            public Action<ResVO> onProgress;
            public Action<ResVO, RequestErorr> onError;
            public string fileName;
            public string error;
        }

        public void AddData(string url, ResVO resVO, Action<ResVO, string> onComplete, Action<ResVO> onProgress, Action<ResVO, RequestErorr> onError)
        {
            lock (_waitList)
            {
                _waitList.Enqueue(new DownTask { url = url, resVO = resVO, onComplete = onComplete, onProgress = onProgress, onError = onError });
                // Wakes the worker if it is waiting on an empty queue.
                Monitor.Pulse(_waitList);
            }
            // A StopThread call sets _thread to null, so the next AddData starts a new worker and
            // clears the end flag.
            if (_thread == null)
            {
                _isEnd = false;
                _thread = new Thread(ThreadHandler) { IsBackground = true };
                _thread.Start();
            }
        }

        public void SetLowSpeed(bool isLowSpeed)
        {
            _isLowSpeed = isLowSpeed;
        }

        /// <summary>Calls back, on the main thread, for the downloads finished since the last frame.</summary>
        public void Update()
        {
            while (true)
            {
                DownTask task;
                lock (_doneList)
                {
                    if (_doneList.Count == 0)
                    {
                        return;
                    }
                    // Only the dequeue holds the lock. The callbacks run after it is released, so
                    // the worker can keep adding finished tasks.
                    task = _doneList.Dequeue();
                }
                // A null error means success. A failed task gets only onError, and onProgress is
                // never called for it.
                if (task.error == null)
                {
                    task.onProgress(task.resVO);
                    task.onComplete(task.resVO, task.fileName);
                }
                else
                {
                    task.onError(task.resVO, new RequestErorr(task.error, string.Empty));
                }
            }
        }

        /// <summary>Ends the worker after its current download and forgets the waiting ones.</summary>
        public void StopThread()
        {
            lock (_waitList)
            {
                _isEnd = true;
                _waitList.Clear();
                Monitor.Pulse(_waitList);
            }
            _thread = null;
        }

        private void ThreadHandler()
        {
            while (true)
            {
                DownTask task;
                lock (_waitList)
                {
                    // The loop checks the condition again after every wake-up, because a pulse may
                    // come with nothing queued.
                    while (_waitList.Count == 0 && !_isEnd)
                    {
                        Monitor.Wait(_waitList);
                    }
                    // The end check comes before the dequeue, so a stop wins even if tasks arrived
                    // later.
                    if (_isEnd)
                    {
                        return;
                    }
                    task = _waitList.Dequeue();
                }
                DownLoad(task);
                lock (_doneList)
                {
                    _doneList.Enqueue(task);
                }
            }
        }

        private void DownLoad(DownTask task)
        {
            task.fileName = PersistentFileUtil.GetPersistentFilePath(PersistentFileUtil.DYNAMIC_DOWN_PATH + Path.GetFileName(new Uri(task.url).AbsolutePath));
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(task.fileName));
                // ResponseHeadersRead returns once the headers arrive, so the body is streamed in
                // chunks instead of being buffered whole. Result blocks only this worker thread.
                using (HttpResponseMessage response = _client.GetAsync(task.url, HttpCompletionOption.ResponseHeadersRead).Result)
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        // A failed status becomes a message such as "404 Not Found", which Update
                        // passes on to onError.
                        task.error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        return;
                    }
                    using (Stream body = response.Content.ReadAsStream())
                    using (FileStream file = File.Create(task.fileName))
                    {
                        byte[] buffer = new byte[16384];
                        int read;
                        while ((read = body.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            file.Write(buffer, 0, read);
                            // With a 50 ms pause after each read of up to 16384 bytes, the
                            // transfer rate stays below about 327,680 bytes a second.
                            if (_isLowSpeed)
                            {
                                Thread.Sleep(LOW_SPEED_PAUSE);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                task.error = e.Message;
            }
        }
    }
}
