/*
 * Checks the game's telemetry sender against a local HttpListener. A report is posted as a
 * headInfo, dataType and info body, replies other than 200 are retried, and StopThread ends
 * posting. A module initializer first points the shared instance at a closed local port, so no
 * test sends anything off the machine.
 */
using System.Collections;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace Program.Tests
{
    public class BigDataManagerTests
    {
        /// <summary>Points the game's telemetry at a closed port of this machine for every test, before any test runs.</summary>
        [ModuleInitializer]
        internal static void KeepTelemetryOnThisMachine()
        {
            // ModuleInitializer runs when the test module loads, before any test in it.
            BigDataManager.instance._url = "http://127.0.0.1:" + NetState.ClosedPort() + "/log/";
        }

        /// <summary>Answers the next post with status and gives its body.</summary>
        private static string Answer(HttpListener listener, HttpStatusCode status)
        {
            // Waits at most five seconds for the next request; the status set here is what the
            // sender judges success by.
            Task<HttpListenerContext> next = listener.GetContextAsync();
            Assert.True(next.Wait(5000));
            string body = new StreamReader(next.Result.Request.InputStream).ReadToEnd();
            next.Result.Response.StatusCode = (int)status;
            next.Result.Response.Close();
            return body;
        }

        [Fact]
        public void AReportIsPostedFromTheWorkerAndRetriedThreeTimes()
        {
            string url = "http://127.0.0.1:" + NetState.ClosedPort() + "/log/";
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(url);
                listener.Start();
                BigDataManager telemetry = new BigDataManager();
                telemetry._url = url;

                // The report arrives from the worker, so Answer blocks until it comes; info is
                // JSON after &info=, and progress arrives as the string 2.
                telemetry.SendSetupRegisterData(2, "语言");
                string body = Answer(listener, HttpStatusCode.OK);
                Assert.StartsWith("headInfo={", body);
                Assert.Contains("\"deviceId\":\"" + PlatformManager.instance.getHardWareUniqueCode + "\"", body);
                Assert.Contains("&dataType=16&info=", body);
                JsonElement info = JsonDocument.Parse(body.Substring(body.IndexOf("&info=") + 6)).RootElement;
                Assert.Equal("2", info.GetProperty("progress").GetString());
                Assert.Equal("语言", info.GetProperty("name").GetString());

                // A reply other than 200 is sent again, three times at most.
                telemetry.Send(new Hashtable { { "type", BigDataType.PING_TIME }, { "ms", 30 } });
                // 202 Accepted counts as a failure, so one send gives four posts: the first and
                // three retries.
                for (int i = 0; i < 4; i++)
                {
                    Assert.Contains("&dataType=81&info={\"ms\":30}", Answer(listener, HttpStatusCode.Accepted));
                }
                // Once stopped, nothing is posted any more.
                telemetry.StopThread();
                telemetry.Send(new Hashtable { { "type", BigDataType.PING_TIME } });
                // 300 ms without a request shows the stopped sender posted nothing.
                Assert.False(listener.GetContextAsync().Wait(300));
            }
        }
    }
}
