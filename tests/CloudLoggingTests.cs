/*
 * These tests run the cloud logging client library against two local listeners that a class
 * fixture starts, and the fixture sends WebRequest traffic through the plain one by setting the
 * process-wide default proxy. Each test builds a service with
 * CloudLoggerServiceFactory.GetLoggingService from a token, an app name, a context and a
 * configuration path. It then logs a record and checks the returned CLSResponse and the lines the
 * listener wrote. The log files and the proxy are shared by every test in the class, so each test
 * tags its record with a fresh GUID and counts only the lines that contain it. The gateway test
 * swaps the proxy and restores it in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CLSClientLibrary;
using CLSCLientLibrary;
using CLSCLientLibrary.Crypto;
using CLSCLientLibrary.Interface;
using CloudLoggingService;
using Xunit;

namespace Tests
{
    // One stand-in for the plain service and one that expects the API gateway's header; the default proxy points at them.
    public class LoggingServiceFixture : IDisposable
    {
        /// <summary>
        /// The plain listener writes what it receives to this temp file; every test in the class
        /// reads it back, so tests must filter by their own mark and never count whole-file lines.
        /// </summary>
        public readonly string LogPath = Path.GetTempFileName();
        public readonly string GatewayLogPath = Path.GetTempFileName();
        /// <summary>
        /// This port is kept so that the gateway test can point the proxy at it; the plain
        /// listener's port lives only in the default proxy set below.
        /// </summary>
        public readonly int GatewayPort;
        private readonly LoggingServer m_server;
        private readonly LoggingServer m_gateway;

        /// <summary>
        /// Both ports are chosen before either listener starts, and the proxy is set last, so no
        /// request can reach a port that is not listening yet.
        /// </summary>
        public LoggingServiceFixture()
        {
            int port = FreePort();
            GatewayPort = FreePort();
            m_server = new LoggingServer(port, LogPath);
            m_gateway = new LoggingServer(GatewayPort, GatewayLogPath, "Authorization", "Key example-api-key");
            m_server.Start();
            m_gateway.Start();
            // From here on, requests that use WebRequest's default proxy go to the plain listener
            // whatever host the service URL names, so hosts such as
            // tracking.qbdt.cloudlogging-net.example never need to resolve.
            WebRequest.DefaultWebProxy = new WebProxy($"http://127.0.0.1:{port}");
        }

        /// <summary>
        /// Binding to port 0 lets the OS pick a free loopback port; the listener is stopped again
        /// at once so that LoggingServer can bind the same number.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// xUnit calls this once, after the last test of the class that shares the fixture.
        /// </summary>
        public void Dispose()
        {
            m_server.Stop();
            m_gateway.Stop();
        }
    }

    /// <summary>
    /// IClassFixture makes xUnit build one LoggingServiceFixture for the whole class and hand that
    /// same instance to each test's constructor.
    /// </summary>
    public class CloudLoggingTests : IClassFixture<LoggingServiceFixture>
    {
        private const string Token = "example-app-token";
        /// <summary>
        /// This configuration is expected beside the test assembly. The tests rely on it having a
        /// tracking context, a default context and a TokenList that decrypts to Token.
        /// </summary>
        private static readonly string ShippedConfiguration = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CLSConfiguration.xml");
        private readonly LoggingServiceFixture m_fixture;

        public CloudLoggingTests(LoggingServiceFixture fixture)
        {
            m_fixture = fixture;
        }

        /// <summary>
        /// Produces the form that the TokenList and APIKey elements take here, UTF-8 bytes run
        /// through CryptUtil and then Base64, which the last test reverses.
        /// </summary>
        private static string Encrypt(string text)
        {
            return Convert.ToBase64String(new CryptUtil().EncryptData(Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>
        /// Each call writes a new temp file, so tests never share or overwrite one another's
        /// configuration.
        /// </summary>
        private static string WriteConfiguration(string body)
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, $"<Configuration>{body}</Configuration>");
            return path;
        }

        /// <summary>
        /// The header value template is "Key {APIKey}", and the gateway listener expects "Key
        /// example-api-key". A post is accepted only when the library puts the decrypted key in
        /// place of {APIKey}.
        /// </summary>
        private static string GatewayConfiguration(string encryptedKey)
        {
            return WriteConfiguration(
                $"<TokenList>{Encrypt(Token)}</TokenList><Client><Name>example</Name><APIKey>{encryptedKey}</APIKey>" +
                "<RequestHeader>Authorization</RequestHeader><RequestHeaderValue>Key {APIKey}</RequestHeaderValue>" +
                "<APIGatewayUrl>http://gateway.cloudlogging.example/log</APIGatewayUrl></Client>");
        }

        /// <summary>
        /// The whole file is read again on each call, so the result includes every line written up
        /// to that moment.
        /// </summary>
        private static string[] Lines(string path, string mark)
        {
            return File.ReadAllLines(path).Where(line => line.Contains(mark)).ToArray();
        }

        /// <summary>
        /// Traces the three URL sources. The tracking context has its own URL. The unknown context
        /// falls back to the default context's host. A file with only a TokenList falls back to the
        /// built-in servlet URL.
        /// </summary>
        [Fact]
        public void GetLoggingService_PicksTheContextUrl_ElseTheDefaultContext_ElseTheBuiltInUrl()
        {
            var tracking = CloudLoggerServiceFactory.GetLoggingService(Token, "qbdt", "tracking", ShippedConfiguration);
            var unknown = CloudLoggerServiceFactory.GetLoggingService(Token, "qbdt", "unknown", ShippedConfiguration);
            var noContexts = CloudLoggerServiceFactory.GetLoggingService(Token, "qbdt", "tracking", WriteConfiguration($"<TokenList>{Encrypt(Token)}</TokenList>"));

            Assert.Equal("tracking.qbdt.cloudlogging-net.example", tracking.CurrentCloudLoggingServiceUrl.Host);
            Assert.Equal("support.qbdt.cloudlogging.example", unknown.CurrentCloudLoggingServiceUrl.Host);
            Assert.Equal("https://support.qbdt.cloudlogging.example/Supportability/MilestoneLoggerServlet", noContexts.CurrentCloudLoggingServiceUrl.ToString());
            Assert.Equal(ShippedConfiguration, tracking.ConfigurationFilepath);
        }

        /// <summary>
        /// An unknown token must throw InvalidTokenException. A configuration whose default context
        /// points outside the cloudlogging domain must throw CLSClientLibraryException even with a
        /// token that the shipped file accepts.
        /// </summary>
        [Fact]
        public void GetLoggingService_RejectsAnUnknownTokenAndAForeignDomain()
        {
            Assert.Throws<InvalidTokenException>(() => CloudLoggerServiceFactory.GetLoggingService("unknown-token", "qbdt", "tracking", ShippedConfiguration));
            Assert.NotNull(CloudLoggerServiceFactory.GetLoggingService("<TERN_TOKEN>", "qbdt", "tracking", ShippedConfiguration));

            var foreign = WriteConfiguration("<Contexts><Context><Appname>default</Appname><Appcontext>default</Appcontext>" +
                "<LoggingServiceUrl>http://logs.elsewhere.example/log</LoggingServiceUrl></Context></Contexts>");
            Assert.Throws<CLSClientLibraryException>(() => CloudLoggerServiceFactory.GetLoggingService("<TERN_TOKEN>", "qbdt", "tracking", foreign));
        }

        /// <summary>
        /// The three 2000-character values plus the basic fields cannot fit in one post under 4096
        /// bytes, and two values alone already make 4000. So the test expects exactly three marked
        /// lines, one value each, while the returned payload still holds all three parts.
        /// </summary>
        [Fact]
        public void LogSync_SplitsTheRecordIntoPostsUnder4096BytesAndReturnsTheDecodedPayload()
        {
            var mark = Guid.NewGuid().ToString();
            var service = CloudLoggerServiceFactory.GetLoggingService(Token, "qbdt", "tracking", ShippedConfiguration);
            var additional = Enumerable.Range(0, 3).ToDictionary(i => "part" + i, i => new string('x', 2000));

            var response = service.LogSync("sync", mark, MessageType.Info, new Dictionary<string, string> { { "version", "1" } }, additional);

            Assert.Equal(Status.Succeeded, response.CLSStatus);
            Assert.Contains($"message=\"{mark}\"", response.Payload);
            Assert.Contains("part2=\"" + new string('x', 2000) + "\"", response.Payload);
            Assert.Equal(3, Lines(m_fixture.LogPath, mark).Length);
            Assert.All(Lines(m_fixture.LogPath, mark), line => Assert.True(line.Length < 4096));
        }

        /// <summary>
        /// With no additional data, everything fits in one post, so exactly one line carries the
        /// mark.
        /// </summary>
        [Fact]
        public void LogSync_WithNoAdditionalData_PostsTheBasicPayloadOnce()
        {
            var mark = Guid.NewGuid().ToString();
            var service = CloudLoggerServiceFactory.GetLoggingService(Token, "qbdt", "tracking", ShippedConfiguration);

            var response = service.LogSync(mark, MessageType.Warning, new Dictionary<string, string>(), new Dictionary<string, string>());

            Assert.Equal(Status.Succeeded, response.CLSStatus);
            Assert.Single(Lines(m_fixture.LogPath, mark));
        }

        /// <summary>
        /// A 6000-character value cannot fit under 4096, so its line is expected to end in "y..."
        /// after a cut. The second call sends a 5036-character message with a one-character value
        /// and expects the whole message in a single line, so the cut is checked on values only.
        /// </summary>
        [Fact]
        public void LogSync_TruncatesAnOversizedValue()
        {
            var mark = Guid.NewGuid().ToString();
            var service = CloudLoggerServiceFactory.GetLoggingService(Token, "qbdt", "tracking", ShippedConfiguration);

            var response = service.LogSync(mark, MessageType.Info, new Dictionary<string, string>(), new Dictionary<string, string> { { "big", new string('y', 6000) } });

            Assert.Equal(Status.Succeeded, response.CLSStatus);
            var line = Assert.Single(Lines(m_fixture.LogPath, mark));
            Assert.EndsWith("y...\"", line);
            Assert.True(line.Length < 4096);

            var longMessage = mark + new string('m', 5000);
            Assert.Equal(Status.Succeeded, service.LogSync(longMessage, MessageType.Info, new Dictionary<string, string>(), new Dictionary<string, string> { { "big", "y" } }).CLSStatus);
            Assert.Single(Lines(m_fixture.LogPath, longMessage));
        }

        /// <summary>
        /// Under tr-TR, case-insensitive culture comparisons map "i" and "I" differently, so a
        /// culture-sensitive match on the success answer could fail. The culture is restored in
        /// finally because later tests may run on the same thread.
        /// </summary>
        [Fact]
        public void LogSync_UnderATurkishCulture_ReadsTheSuccessAnswer()
        {
            var previous = Thread.CurrentThread.CurrentCulture;
            var service = CloudLoggerServiceFactory.GetLoggingService(Token, "qbdt", "tracking", ShippedConfiguration);
            try
            {
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
                Assert.Equal(Status.Succeeded, service.LogSync(Guid.NewGuid().ToString(), MessageType.Info, new Dictionary<string, string>(), new Dictionary<string, string>()).CLSStatus);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }

        /// <summary>
        /// An empty message is expected to come back Failed from both the sync and the async path.
        /// The wait bounds the test at 30 seconds if the callback never comes.
        /// </summary>
        [Fact]
        public void LogSyncAndLogAsync_ReportFailedWhenThePostIsRefused()
        {
            var service = CloudLoggerServiceFactory.GetLoggingService(Token, "qbdt", "tracking", ShippedConfiguration);
            var responses = new List<CLSResponse>();
            var done = new ManualResetEvent(false);

            responses.Add(service.LogSync("", MessageType.Info, new Dictionary<string, string>(), new Dictionary<string, string>()));
            service.LogAsync("", MessageType.Info, new Dictionary<string, string>(), new Dictionary<string, string>(), r => { responses.Add(r); done.Set(); });

            Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
            Assert.All(responses, r => Assert.Equal(Status.Failed, r.CLSStatus));
        }

        /// <summary>
        /// The callback sets done on its first call. The 500 ms sleep gives a second, late callback
        /// time to land before Assert.Single checks that there was exactly one.
        /// </summary>
        [Fact]
        public void LogAsync_CallsBackOnceAfterTheLastPost()
        {
            var mark = Guid.NewGuid().ToString();
            var service = CloudLoggerServiceFactory.GetLoggingService(Token, "qbdt", "tracking", ShippedConfiguration);
            var additional = Enumerable.Range(0, 3).ToDictionary(i => "part" + i, i => new string('z', 2000));
            var calls = new List<CLSResponse>();
            var done = new ManualResetEvent(false);

            service.LogAsync("async", mark, MessageType.Error, new Dictionary<string, string>(), additional, r => { lock (calls) calls.Add(r); done.Set(); });

            Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
            Thread.Sleep(500);
            var response = Assert.Single(calls);
            Assert.Equal(Status.Succeeded, response.CLSStatus);
            Assert.Equal(3, Lines(m_fixture.LogPath, mark).Length);
            Assert.Contains("part2=\"" + new string('z', 2000) + "\"", response.Payload);
        }

        /// <summary>
        /// Two records are in flight on one service at once. Each response must carry its own mark
        /// and not the other's, so answers from one service must not cross between callbacks.
        /// </summary>
        [Fact]
        public void LogAsync_TwoRecordsOnOneService_EachCallBackGetsItsOwnAnswer()
        {
            var marks = new[] { Guid.NewGuid().ToString(), Guid.NewGuid().ToString() };
            var service = CloudLoggerServiceFactory.GetLoggingService(Token, "qbdt", "tracking", ShippedConfiguration);
            var calls = marks.Select(m => new List<CLSResponse>()).ToArray();
            var done = marks.Select(m => new ManualResetEvent(false)).ToArray();

            for (var i = 0; i < marks.Length; i++)
            {
                // The loop variable is copied so that each callback captures its own index rather
                // than the final value of i.
                var index = i;
                service.LogAsync("async", marks[i], MessageType.Info, new Dictionary<string, string>(), new Dictionary<string, string>(), r => { lock (calls) calls[index].Add(r); done[index].Set(); });
            }

            Assert.All(done, d => Assert.True(d.WaitOne(TimeSpan.FromSeconds(30))));
            Thread.Sleep(500);
            for (var i = 0; i < marks.Length; i++)
            {
                var response = Assert.Single(calls[i]);
                Assert.Equal(Status.Succeeded, response.CLSStatus);
                Assert.Contains(marks[i], response.Payload);
                // 1 - i picks the other mark, which works only because there are exactly two.
                Assert.DoesNotContain(marks[1 - i], response.Payload);
            }
        }

        /// <summary>
        /// Both services are built before the proxy is swapped. Only the posts go to the gateway
        /// listener, and the proxy is restored before any assertion can leave it pointed there.
        /// </summary>
        [Fact]
        public void Gateway_SendsTheConfiguredHeaderWithTheDecryptedKey_AndSendsNothingWhenTheKeyDoesNotDecrypt()
        {
            var mark = Guid.NewGuid().ToString();
            var previousProxy = WebRequest.DefaultWebProxy;
            var good = CloudLoggerServiceFactory.GetLoggingService(Token, "qbdt", "tracking", GatewayConfiguration(Encrypt("example-api-key")));
            // "not-a-key" does not decrypt, so this service is expected to report Failed and send
            // no request.
            var bad = CloudLoggerServiceFactory.GetLoggingService(Token, "qbdt", "tracking", GatewayConfiguration("not-a-key"));
            try
            {
                WebRequest.DefaultWebProxy = new WebProxy($"http://127.0.0.1:{m_fixture.GatewayPort}");
                Assert.Equal("gateway.cloudlogging.example", good.CurrentCloudLoggingServiceUrl.Host);
                Assert.Equal(Status.Succeeded, good.LogSync(mark, MessageType.Info, new Dictionary<string, string>(), new Dictionary<string, string>()).CLSStatus);
                Assert.Equal(Status.Failed, bad.LogSync(mark + "bad", MessageType.Info, new Dictionary<string, string>(), new Dictionary<string, string>()).CLSStatus);
            }
            finally
            {
                WebRequest.DefaultWebProxy = previousProxy;
            }
            // The bad record's mark is mark + "bad", which contains mark, so Single here also
            // proves that the bad service wrote no line at all.
            Assert.Single(Lines(m_fixture.GatewayLogPath, mark));
        }

        /// <summary>
        /// Records formatted info and error messages, but not debug ones, and passes every call on
        /// to Successor.
        /// </summary>
        private class RecordingLogger : ICLSLogger
        {
            public readonly List<string> Messages = new List<string>();
            public ICLSLogger Successor { get; set; }
            /// <summary>
            /// If the library ever made this logger its own successor, forwarding would recurse
            /// forever; the assertion fails the test first.
            /// </summary>
            public void LogMessage(MessageType type, string message, params object[] args) { Messages.Add(string.Format(message, args)); Assert.NotSame(this, Successor); Successor?.LogMessage(type, message, args); }
            public void LogErrorMessage(string message, params object[] args) { Messages.Add(string.Format(message, args)); Successor?.LogErrorMessage(message, args); }
            public void LogDebugMessage(string message, params object[] args) { Successor?.LogDebugMessage(message, args); }
        }

        /// <summary>
        /// A library message must reach both the library's own log file under local application
        /// data and the caller's logger.
        /// </summary>
        [Fact]
        public void LibraryMessages_GoToItsLogFileAndToTheCallersLogger()
        {
            var logger = new RecordingLogger();
            var logFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Intuit", "CLSLibrary", "CLSClientLogger.log");

            CloudLoggerServiceFactory.GetLoggingService(Token, "qbdt", "tracking", ShippedConfiguration, logger);

            Assert.Contains(logger.Messages, m => m.StartsWith("WebRequestor type - CLSClientLibrary.TernWebRequest"));
            Assert.Contains("Message=WebRequestor type - CLSClientLibrary.TernWebRequest", File.ReadAllText(logFile));

            CloudLoggerServiceFactory.GetLoggingService(Token, "qbdt", "tracking", ShippedConfiguration, logger);
            // Two factory calls with the same logger must give exactly two such messages, so the
            // logger is not chained in twice and messages are not doubled.
            Assert.Equal(2, logger.Messages.Count(m => m.StartsWith("WebRequestor type")));
        }

        /// <summary>
        /// Checks an encrypt and decrypt round trip, and that the shipped TokenList decodes to the
        /// Token these tests use.
        /// </summary>
        [Fact]
        public void CryptUtil_DecryptsWhatItEncrypts_AndTheShippedTokenList()
        {
            var crypt = new CryptUtil();
            var tokenList = System.Xml.Linq.XDocument.Load(ShippedConfiguration).Root.Element("TokenList").Value;

            Assert.Equal("secret;other", Encoding.UTF8.GetString(crypt.DecryptData(crypt.EncryptData(Encoding.UTF8.GetBytes("secret;other")))));
            Assert.Equal(Token, Encoding.UTF8.GetString(crypt.DecryptData(Convert.FromBase64String(tokenList))));
        }
    }
}
