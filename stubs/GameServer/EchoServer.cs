// Stand-in for the game's server: a TCP listener on 127.0.0.1 that reads the request frames the
// client writes (marker 0x91201314, body length; body: check code, sn, dest, cmd, one byte, JSON
// length, JSON) and answers each with a reply frame of the same sn, dest and cmd, state 0, that
// carries the request's JSON back. It serves one client at a time, and stops by itself once no
// client has been connected for a minute, or when disposed.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    public class EchoServer : IDisposable
    {
        public const int PACKAGE_HEAD = unchecked((int)0x91201314);
        private const int IDLE_SECONDS = 60;
        private readonly TcpListener _listener;
        private volatile bool _stopped;
        private TcpClient _client;

        /// <summary>Listens on port (0 takes a free one) of 127.0.0.1.</summary>
        public EchoServer(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Thread thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Start();
        }

        public int port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// A reply frame: marker, body length, then the body: check code (0), sn, dest, cmd, the
        /// payload's kind (0, JSON or text), state, the server's times of receipt and of handling
        /// (double ms), whether the payload is zlib-compressed, its length and the payload.
        /// </summary>
        public static byte[] Frame(int sn, int dest, int cmd, sbyte state, byte[] payload, bool isCompress)
        {
            if (isCompress)
            {
                MemoryStream compressed = new MemoryStream();
                using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
                {
                    zlib.Write(payload, 0, payload.Length);
                }
                payload = compressed.ToArray();
            }
            double now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            MemoryStream frame = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(frame);
            int[] head = { PACKAGE_HEAD, 39 + payload.Length, 0, sn, dest, cmd };
            foreach (int value in head)
            {
                writer.Write(IPAddress.HostToNetworkOrder(value));
            }
            writer.Write((byte)0);
            writer.Write(state);
            writer.Write(IPAddress.HostToNetworkOrder(BitConverter.DoubleToInt64Bits(now)));
            writer.Write(IPAddress.HostToNetworkOrder(BitConverter.DoubleToInt64Bits(now)));
            writer.Write(isCompress);
            writer.Write(IPAddress.HostToNetworkOrder(payload.Length));
            writer.Write(payload);
            return frame.ToArray();
        }

        public void Dispose()
        {
            _stopped = true;
            _listener.Stop();
            _client?.Close();
        }

        private void Run()
        {
            Stopwatch idle = Stopwatch.StartNew();
            try
            {
                while (!_stopped && idle.Elapsed.TotalSeconds < IDLE_SECONDS)
                {
                    if (!_listener.Pending())
                    {
                        Thread.Sleep(20);
                        continue;
                    }
                    using (_client = _listener.AcceptTcpClient())
                    {
                        Serve(_client.GetStream());
                    }
                    idle.Restart();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
            Dispose();
        }

        private void Serve(NetworkStream stream)
        {
            byte[] head = new byte[8];
            try
            {
                while (!_stopped && Read(stream, head) && ReadInt(head, 0) == PACKAGE_HEAD)
                {
                    byte[] body = new byte[ReadInt(head, 4)];
                    if (!Read(stream, body))
                    {
                        return;
                    }
                    byte[] json = new byte[ReadInt(body, 17)];
                    Array.Copy(body, 21, json, 0, json.Length);
                    byte[] reply = Frame(ReadInt(body, 4), ReadInt(body, 8), ReadInt(body, 12), 0, json, false);
                    stream.Write(reply, 0, reply.Length);
                }
            }
            catch (IOException)
            {
            }
        }

        private static bool Read(NetworkStream stream, byte[] buffer)
        {
            return stream.ReadAtLeast(buffer, buffer.Length, false) == buffer.Length;
        }

        private static int ReadInt(byte[] bytes, int index)
        {
            return IPAddress.NetworkToHostOrder(BitConverter.ToInt32(bytes, index));
        }
    }
}
