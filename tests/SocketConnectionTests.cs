/*
 * Drives SocketConnection against loopback servers and checks frames, replies and events from end
 * to end. NetState starts Lua with the shipped modules plus a March module that sends through
 * AppFrame. It routes every socket and protocol event into one list and pumps DispatchResponse
 * frame by frame until a condition holds. RawServer accepts one client and writes hand-built
 * frames, so tests can split, join, reorder and garble the byte stream, while EchoServer answers
 * requests. Dispose disconnects and resets AppFrame, the command table and logging, because these
 * singletons are shared with later tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using GameFrameWork;
using GameFrameWork.MelneVel;
using GameServer;
using SLua;
using Xunit;

namespace Program.Tests
{
    /// <summary>A server that the test drives by hand: it takes one client and writes what it is given.</summary>
    public sealed class RawServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which is read back through port.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly System.Threading.Tasks.Task<TcpClient> _client;

        public RawServer()
        {
            _listener.Start();
            // The accept starts at once; stream blocks on its result, so it must be read only
            // after the client has connected.
            _client = _listener.AcceptTcpClientAsync();
        }

        public int port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        public NetworkStream stream
        {
            get { return _client.Result.GetStream(); }
        }

        /// <summary>Writes the parts joined, in one write.</summary>
        public void Write(params byte[][] parts)
        {
            MemoryStream joined = new MemoryStream();
            foreach (byte[] part in parts)
            {
                joined.Write(part, 0, part.Length);
            }
            // Joining the parts lets several frames, or a frame and a fragment, go to the socket
            // in one write.
            stream.Write(joined.ToArray());
        }

        public void Dispose()
        {
            _listener.Stop();
            // The client is closed only if one was accepted; tests call Dispose early to close the
            // connection from the server's side.
            if (_client.IsCompletedSuccessfully)
            {
                _client.Result.Close();
            }
        }
    }

    /// <summary>
    /// Starts Lua with the shipped modules and a module that sends as the game's scripts do, and
    /// connects SocketConnection as GameStart does, pumping DispatchResponse.
    /// </summary>
    public abstract class NetState : LuaScripts, IDisposable
    {
        /// <summary>
        /// Collects socket and protocol events in arrival order; tests index into it, so the
        /// CONNECT from Connect sits at 0.
        /// </summary>
        protected readonly List<object> events = new List<object>();

        protected NetState()
        {
            WriteScript("GameModules", File.ReadAllText(Example.FindAssets() + "/StreamingAssets/LuaScript/GameModules.txt"));
            // Register binds a command object for the module and stores the reply and the sent
            // instruction in March globals, which the tests read back through dotted Lua paths.
            Run(@"require 'LuaScript.GameModules'
local AppFrame = Slua.GetClass('GameFrameWork.AppFrame')
local GameLuaCommand = Slua.GetClass('GameLuaCommand')
March = {}
function March.Register(moduleId, cmd)
    March.module = GameLuaCommand(moduleId)
    March.module:LuaRegisterHandler(cmd, function(ins) March.reply = ins end, '行军', function(ins) March.sent = ins end)
end
function March.Send(moduleId, cmd, x)
    AppFrame.instance:SimpleInstrSend(moduleId, cmd, {x = x, name = '北', list = {1, 2}}, 'mine', true, 0)
end
function main() end");
            GameGlobalData.instance.initLuaData();
            SocketConnection.instance.socketEventHandler = evt => events.Add(evt);
            SocketConnection.instance.protocolEventHandler = evt => events.Add(evt);
        }

        /// <summary>A port of 127.0.0.1 that nothing listens on.</summary>
        internal static int ClosedPort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The port is read while bound and then released, so a connect to it is refused unless
            // another socket takes it meanwhile.
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        protected static object Lua(string path)
        {
            return GameGlobalData.instance.getLuaData(path);
        }

        protected static byte[] Frame(int sn, int dest, int cmd, string payload, sbyte state = 0, bool isCompress = false)
        {
            return EchoServer.Frame(sn, dest, cmd, state, Encoding.UTF8.GetBytes(payload), isCompress);
        }

        /// <summary>Calls DispatchResponse once a frame until done holds.</summary>
        protected static void Pump(Func<bool> done)
        {
            RunUntil(done, SocketConnection.instance.DispatchResponse);
        }

        protected SocketEvent NextSocketEvent()
        {
            // The count is taken first, so only an event that arrives after this call is returned.
            int count = events.Count;
            Pump(() => events.Count > count);
            return Assert.IsType<SocketEvent>(events[count]);
        }

        protected void Connect(int port)
        {
            SocketConnection.instance.Connect("127.0.0.1", port);
            Assert.Equal("CONNECT", NextSocketEvent().type);
        }

        /// <summary>Registers a receiver that collects the replies of dest and cmd.</summary>
        protected static List<Instruction> Receive(int dest, int cmd)
        {
            List<Instruction> replies = new List<Instruction>();
            AppFrame.instance.RegisterReceiver(dest, cmd, replies.Add);
            return replies;
        }

        public new void Dispose()
        {
            // The connection is dropped before AppFrame and the command table are reset, and
            // OpenAllLog is turned off because one test turns it on.
            SocketConnection.instance.ClearEvent();
            SocketConnection.instance.Disconnect();
            AppFrame.instance.InitGame();
            GameCommandBase.Destroy();
            LogManager.instance.OpenAllLog = false;
            base.Dispose();
        }
    }

    public class SocketConnectionTests : NetState
    {
        [Fact]
        public void ARefusedPortFailsThreeTimesThenAServerConnects()
        {
            int port = ClosedPort();
            // Three refusals in a row report RE_CONECT_FAIL on the third, and the fourth goes back
            // to CONNECT_FAIL; after that a working server connects.
            foreach (string expected in new[] { "CONNECT_FAIL", "CONNECT_FAIL", "RE_CONECT_FAIL", "CONNECT_FAIL" })
            {
                SocketConnection.instance.Connect("127.0.0.1", port);
                Assert.Equal(expected, NextSocketEvent().type);
            }
            using (EchoServer server = new EchoServer(0))
            {
                Connect(server.port);
                Assert.True(SocketConnection.instance.connected);
            }
        }

        [Fact]
        public void ALuaModuleSendsATableAndItsReplyComesBackWithItsClientData()
        {
            using (EchoServer server = new EchoServer(0))
            {
                Connect(server.port);
                LogManager.instance.OpenAllLog = true;
                GameGlobalData.instance.callLuaFun("March", "Register", 21, 3);
                GameGlobalData.instance.callLuaFun("March", "Send", 21, 3, 5);
                // Lua numbers come back as doubles, so module 21 reads 21.0.
                Assert.Equal(21.0, Lua("March.sent.moduleId"));
                // While the request waits, an entry keyed by module 21 and command 3 is open; the
                // reply removes it.
                Assert.NotNull(Lua("WaitingPanelManager.open.CommandWait_21_3"));

                Pump(() => Lua("March.reply") != null);
                Assert.Null(Lua("WaitingPanelManager.open.CommandWait_21_3"));
                Instruction reply = (Instruction)Lua("March.reply");
                Assert.Equal(3, reply.cmd);
                // clientData stays on the client and is paired with the reply, while serverData is
                // the echoed table, whose Lua list holds 2 at its 1-based index 2.
                Assert.Equal("mine", reply.socketClientVO.clientData);
                Assert.Equal(5.0, Lua("March.reply.serverData.x"));
                Assert.Equal("北", Lua("March.reply.serverData.name"));
                Assert.Equal(2.0, ((LuaTable)Lua("March.reply.serverData.list"))[2]);
            }
        }

        [Fact]
        public void ARequestFrameCarriesItsSnAndCheckCodeAndRepliesFindTheirClientData()
        {
            using (RawServer server = new RawServer())
            {
                Connect(server.port);
                List<Instruction> replies = Receive(4, 9);
                NetworkStream stream = server.stream;
                AppFrame.instance.SimpleInstrSend(4, 9, new Hashtable { { "id", 1 } }, "first", false, 0);
                AppFrame.instance.SimpleInstrSend(4, 9, null, "second", false, 0);

                // Each request frame is an 8-byte head, PACKAGE_HEAD and then the body length,
                // followed by the body.
                byte[] head = new byte[8];
                for (int sn = 1; sn <= 2; sn++)
                {
                    stream.ReadExactly(head);
                    Assert.Equal(EchoServer.PACKAGE_HEAD, ReadInt(head, 0));
                    byte[] body = new byte[ReadInt(head, 4)];
                    stream.ReadExactly(body);
                    // The body opens with a check code, the FNV hash of everything after it, then
                    // sn, dest and cmd as ints at 4, 8 and 12, the payload length at 17 and the
                    // payload from 21; the two requests carry sn 1 and 2, and the null table sends
                    // an empty payload.
                    Assert.Equal(HashAlgorithms.fnvHash(body[4..]), ReadInt(body, 0));
                    Assert.Equal(new[] { sn, 4, 9 }, new[] { ReadInt(body, 4), ReadInt(body, 8), ReadInt(body, 12) });
                    Assert.Equal(sn == 1 ? "{\"id\":1}" : "", Encoding.UTF8.GetString(body, 21, ReadInt(body, 17)));
                }

                // Replies in another order, and one for a request never sent.
                server.Write(Frame(2, 4, 9, "2"), Frame(7, 4, 9, "7"), Frame(1, 4, 9, "1"));
                // Replies are matched to requests by sn, not by order: sn 2 gets "second", sn 1
                // gets "first", and sn 7, never sent, has no client data; numeric payloads come
                // back as ints.
                Pump(() => replies.Count == 3);
                Assert.Equal(new object[] { 2, 7, 1 }, replies.ConvertAll(r => r.serverData));
                Assert.Equal(new object[] { "second", null, "first" }, replies.ConvertAll(r => r.socketClientVO.clientData));
            }
        }

        [Fact]
        public void FramesAreReadWhenSplitJoinedOrAfterNoise()
        {
            using (RawServer server = new RawServer())
            {
                Connect(server.port);
                List<Instruction> replies = Receive(4, 9);

                // 9000 a's in quotes make a 9002-byte payload, which is split here at 3000 bytes.
                string big = "\"" + new string('a', 9000) + "\"";
                byte[] second = Frame(2, 4, 9, "second");
                byte[] third = Frame(3, 4, 9, big);
                // Five junk bytes come before the first frame, and only the first 10 bytes of the
                // second are sent, so one reply can be read now and the rest must wait.
                server.Write(new byte[] { 1, 2, 3, 4, 5 }, Frame(1, 4, 9, "first"), second[..10]);
                Pump(() => replies.Count == 1);
                server.Write(second[10..], third[..3000]);
                Pump(() => replies.Count == 2);
                server.Write(third[3000..]);
                Pump(() => replies.Count == 3);
                // The quoted payload arrives as the same text, quotes included.
                Assert.Equal(new object[] { "first", "second", big }, replies.ConvertAll(r => r.serverData));
            }
        }

        [Fact]
        public void PayloadsArriveAsTheirValues()
        {
            using (RawServer server = new RawServer())
            {
                Connect(server.port);
                List<Instruction> replies = Receive(4, 9);

                // Frame 5 is sent with its compress flag set.
                server.Write(Frame(1, 4, 9, "true"), Frame(2, 4, 9, "3.5"), Frame(3, 4, 9, "42"), Frame(4, 4, 9, "abc"),
                    Frame(5, 4, 9, "{\"result\":-3}", 0, true), Frame(6, 4, 9, ""));
                Pump(() => replies.Count == 6);
                // Payload text becomes a bool, a double, an int or a string; the compressed object
                // becomes a Lua table whose number reads -3.0, and an empty payload gives null.
                Assert.Equal(new object[] { true, 3.5, 42, "abc" }, replies.GetRange(0, 4).ConvertAll(r => r.serverData));
                Assert.Equal(-3.0, Assert.IsType<LuaTable>(replies[4].serverData)["result"]);
                Assert.Null(replies[5].serverData);
            }
        }

        [Fact]
        public void ADecimalPayloadKeepsItsValueWhereTheCultureWritesACommaPoint()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The payload must still read 3.5 although de-DE writes decimals with a comma; the old
            // culture is put back in finally because later tests on this thread share it.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (RawServer server = new RawServer())
                {
                    Connect(server.port);
                    List<Instruction> replies = Receive(4, 9);
                    server.Write(Frame(1, 4, 9, "3.5"));
                    Pump(() => replies.Count == 1);
                    Assert.Equal(3.5, replies[0].serverData);
                }
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AnErrorStateIsAProtocolEventThatKeepsItsResponse()
        {
            using (RawServer server = new RawServer())
            {
                Connect(server.port);
                List<Instruction> replies = Receive(4, 9);

                server.Write(Frame(1, 4, 9, "x", 3), Frame(2, 4, 9, "ok"), Frame(3, 4, 9, "ok"), Frame(4, 5, 6, "down", 5));
                // events[0] is the CONNECT. State 3 on sn 1 becomes a PROTOCOL_STATE_ERROR event
                // instead of a reply, so only sn 2 and 3 reach the receiver, and the state-5 frame
                // for dest 5, cmd 6 gives the third event.
                Pump(() => replies.Count == 2 && events.Count == 3);
                ProtocolEvent denied = Assert.IsType<ProtocolEvent>(events[1]);
                Assert.Equal(ProtocolEvent.PROTOCOL_STATE_ERROR, denied.type);
                Assert.Equal(3, denied.state);
                Assert.Equal(new[] { 1, 4, 9 }, new[] { denied.response.sn, denied.response.dest, denied.response.cmd });
                Assert.Equal(5, Assert.IsType<ProtocolEvent>(events[2]).state);
            }
        }

        [Fact]
        public void ThirtyRepliesAreDispatchedAFrame()
        {
            using (RawServer server = new RawServer())
            {
                Connect(server.port);
                List<Instruction> replies = Receive(4, 9);

                List<byte[]> frames = new List<byte[]>();
                for (int sn = 1; sn <= 31; sn++)
                {
                    frames.Add(Frame(sn, 4, 9, sn.ToString()));
                }
                server.Write(frames.ToArray());
                // The empty action waits for all 31 replies to queue without dispatching any of
                // them.
                RunUntil(() => SocketConnection.instance.GetResponsesCount == 31, () => { });
                SocketConnection.instance.DispatchResponse();
                // One DispatchResponse hands out at most 30 replies; the 31st waits for the next
                // call.
                Assert.Equal(30, replies.Count);
                SocketConnection.instance.DispatchResponse();
                Assert.Equal(31, replies[30].serverData);
            }
        }

        [Fact]
        public void AServerCloseAndADisconnectAreReportedOnce()
        {
            using (RawServer server = new RawServer())
            {
                Connect(server.port);
                List<Instruction> replies = Receive(4, 9);

                // The reply before the close still arrives, then the close.
                server.Write(Frame(1, 4, 9, "last"));
                // The server closes right after writing: the written reply is still dispatched,
                // and the DISCONNECT carries -1002.
                server.Dispose();
                Assert.Equal(SocketEvent.DISCONNECT, NextSocketEvent().type);
                Assert.Equal("last", Assert.Single(replies).serverData);
                Assert.Equal(-1002, ((SocketEvent)events[^1]).errorCodeId);
                Assert.False(SocketConnection.instance.connected);
            }
            using (EchoServer server = new EchoServer(0))
            {
                Connect(server.port);
                List<Instruction> replies = Receive(4, 9);
                AppFrame.instance.SimpleInstrSend(4, 9, null, null, false, 0);
                // The test waits until the echoed reply is queued, then disconnects before it is
                // dispatched.
                RunUntil(() => SocketConnection.instance.GetResponsesCount == 1, () => { });
                // The pending reply is dropped; one DISCONNECT tells of the end.
                SocketConnection.instance.Disconnect(true, true, 7);
                // The repeated call does not replace the first code: the one event carries 7, not
                // 8.
                SocketConnection.instance.Disconnect(true, true, 8);
                int count = events.Count;
                Pump(() => SocketConnection.instance.GetResponsesCount == 0);
                Assert.Empty(replies);
                SocketEvent end = Assert.IsType<SocketEvent>(Assert.Single(events.GetRange(count, events.Count - count)));
                Assert.Equal(7, end.errorCodeId);
            }
        }

        private static int ReadInt(byte[] bytes, int index)
        {
            // Frame ints are big-endian, and NetworkToHostOrder turns them into host order.
            return IPAddress.NetworkToHostOrder(BitConverter.ToInt32(bytes, index));
        }
    }
}
