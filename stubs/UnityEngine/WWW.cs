// Stand-in for the Unity engine's WWW: a GET over real HTTP through HttpClient (a file:// URL reads
// the file). It is never done in the frame it starts; error is set for a failed connection or a
// status outside 2xx.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient _client = new HttpClient();
        private readonly int _frame = Time.frameCount;
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private readonly Task<byte[]> _task;
        private long _received;
        private long _length;
        private string _error;

        public WWW(string url)
        {
            _task = Task.Run(() => Fetch(url));
        }

        public bool isDone
        {
            get { return _task.IsCompleted && Time.frameCount > _frame; }
        }

        /// <summary>The share of the body received so far, 0 while its length is unknown.</summary>
        public float progress
        {
            get { return isDone ? 1f : _length > 0 ? (float)Interlocked.Read(ref _received) / _length : 0f; }
        }

        /// <summary>The body once done without error, else empty.</summary>
        public byte[] bytes
        {
            get { return isDone ? _task.Result : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public string error
        {
            get { return isDone ? _error : null; }
        }

        /// <summary>Stops a request still running.</summary>
        public void Dispose()
        {
            _cancel.Cancel();
        }

        private async Task<byte[]> Fetch(string url)
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    return await File.ReadAllBytesAsync(uri.LocalPath, _cancel.Token);
                }
                using (HttpResponseMessage response = await _client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, _cancel.Token))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        return new byte[0];
                    }
                    _length = response.Content.Headers.ContentLength ?? 0;
                    using (Stream body = await response.Content.ReadAsStreamAsync(_cancel.Token))
                    using (MemoryStream result = new MemoryStream())
                    {
                        byte[] buffer = new byte[16384];
                        int read;
                        while ((read = await body.ReadAsync(buffer, 0, buffer.Length, _cancel.Token)) > 0)
                        {
                            result.Write(buffer, 0, read);
                            Interlocked.Add(ref _received, read);
                        }
                        return result.ToArray();
                    }
                }
            }
            catch (Exception e)
            {
                _error = e.Message;
                return new byte[0];
            }
        }
    }
}
