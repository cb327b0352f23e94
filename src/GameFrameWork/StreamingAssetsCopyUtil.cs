/*
 * Copies files out of StreamingAssets on thread-pool threads, so CopyFile returns at once. Each
 * copy's progress is kept per source name under a lock for GetCopyFileProgress. When the copy
 * ends, its result is serialized as JSON onto the synchronized queue, which the main thread
 * drains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace GameFrameWork
{
    /// <summary>
    /// Copies shipped files out of StreamingAssets on pool threads. Each copy, done or failed, queues
    /// one JSON result for the main thread: fileName and targetFileName, and on failure errorMessage
    /// and errorStack.
    /// </summary>
    public class StreamingAssetsCopyUtil
    {
        /// <summary>
        /// The synchronized wrapper lets pool threads enqueue while the main thread dequeues; each
        /// single call is locked.
        /// </summary>
        public static readonly Queue queue = Queue.Synchronized(new Queue());
        private static readonly Dictionary<string, float> _progress = new Dictionary<string, float>();

        public static void CopyFile(string fileName, string targetFileName)
        {
            SetProgress(fileName, 0);
            ThreadPool.QueueUserWorkItem(state => Copy(fileName, targetFileName));
        }

        /// <summary>How much of fileName's copy is done, 0 to 1; 0 before it starts.</summary>
        public static float GetCopyFileProgress(string fileName)
        {
            lock (_progress)
            {
                float progress;
                return _progress.TryGetValue(fileName, out progress) ? progress : 0;
            }
        }

        private static void Copy(string fileName, string targetFileName)
        {
            Hashtable result = new Hashtable();
            result.Add("fileName", fileName);
            result.Add("targetFileName", targetFileName);
            try
            {
                // Both streams are closed by the using blocks before the result is queued, so the
                // target file is complete when its entry appears.
                using (FileStream input = new FileStream(StreamingFileUtil.GetWWWStreamFilePath(fileName), FileMode.Open, FileAccess.Read))
                using (FileStream output = new FileStream(targetFileName, FileMode.Create, FileAccess.Write))
                {
                    byte[] buffer = new byte[1 << 20];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        // output.Length is the bytes written so far: a 3 MB file read in 1 MB
                        // chunks reports about 0.33, 0.67, then 1.
                        SetProgress(fileName, output.Length / (float)input.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure keeps the last progress value.
                result.Add("errorMessage", ex.Message);
                result.Add("errorStack", ex.StackTrace);
            }
            // This runs after success or failure alike, so every copy yields one queued result.
            queue.Enqueue(System.Text.Json.JsonSerializer.Serialize(result));
        }

        private static void SetProgress(string fileName, float progress)
        {
            lock (_progress)
            {
                _progress[fileName] = progress;
            }
        }
    }
}
