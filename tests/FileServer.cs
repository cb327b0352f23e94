using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace Program.Tests
{
    /// <summary>
    /// A folder served over HTTP on 127.0.0.1: a file's bytes, or 404. A path holding "stall" is
    /// answered only once the test calls Open. It stops when disposed, or by itself after a minute.
    /// </summary>
    internal sealed class FileServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _folder;
        public readonly string url;
        private readonly TaskCompletionSource<bool> _gate = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        /// <summary>Each request's path and query, in the order they came.</summary>
        public readonly ConcurrentQueue<string> requests = new ConcurrentQueue<string>();

        public FileServer(string folder)
        {
            _folder = folder;
            url = "http://127.0.0.1:" + NetState.ClosedPort() + "/";
            _listener.Prefixes.Add(url);
            _listener.Start();
            Task.Run(Serve);
            Task.Delay(60000).ContinueWith(t => Dispose());
        }

        /// <summary>Puts a file where the server serves it.</summary>
        public void Put(string path, byte[] bytes)
        {
            path = Path.Combine(_folder, path);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
        }

        private async Task Serve()
        {
            while (true)
            {
                try
                {
                    _ = Answer(await _listener.GetContextAsync());
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        private async Task Answer(HttpListenerContext context)
        {
            requests.Enqueue(context.Request.Url.PathAndQuery);
            string path = Path.Combine(_folder, context.Request.Url.AbsolutePath.TrimStart('/'));
            if (path.Contains("stall"))
            {
                await _gate.Task;
            }
            try
            {
                if (File.Exists(path))
                {
                    byte[] bytes = File.ReadAllBytes(path);
                    context.Response.ContentLength64 = bytes.Length;
                    await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Answers the requests held and those to come.</summary>
        public void Open()
        {
            _gate.TrySetResult(true);
        }

        public void Dispose()
        {
            Open();
            _listener.Close();
        }
    }
}
