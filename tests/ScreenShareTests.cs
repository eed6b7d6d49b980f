/*
 * End-to-end tests that drive ScreenShareInit the way a host product does, then check the
 * ScreenShareHost window it opens, the engine's session info and the telemetry it reports. Each
 * launch is given a Telemetry sink, and tests poll it with WaitFor, which pumps the WinForms
 * message loop until a condition holds or ten seconds pass. Launch waits for the SessionConnected
 * record and returns the single host window, and LaunchAndJoin also has the Agent join and waits
 * for the joined panel. Dispose closes every open form after each test and, if a session was live,
 * waits for its end event so it cannot reach the next test. One test instead runs a copy of an
 * example host as a separate process and reads its output.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using CefSharp.WinForms;
using Glance;
using Intuit.FENRIZA.ScreenShare;
using Intuit.FENRIZA.ScreenShare.Helpers;
using Intuit.FENRIZA.ScreenShare.Interfaces;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Telemetry sink passed to ScreenShareInit.Launch; it checks that every record arrives under
    /// one scenario and identifier, and keeps the records for the tests to query.
    /// </summary>
    public class Telemetry : IClientUtil
    {
        /// <summary>
        /// A concurrent queue, since reports can come from the engine's own thread while the test
        /// thread polls them.
        /// </summary>
        public readonly ConcurrentQueue<Dictionary<string, string>> Records = new ConcurrentQueue<Dictionary<string, string>>();

        /// <summary>
        /// A record with any other scenario or identifier makes the assertion throw inside the
        /// caller, so it is never stored.
        /// </summary>
        public void SendTelemetry(string scenario, string messageIdentifier, Dictionary<string, string> keysAndValue)
        {
            Assert.Equal("Diagnostics", scenario);
            Assert.Equal("screenshareinfo", messageIdentifier);
            Records.Enqueue(keysAndValue);
        }

        /// <summary>
        /// True once any stored record maps the key to exactly that value; for example
        /// Has("SessionConnected", "true") stays false until such a record has been enqueued.
        /// </summary>
        public bool Has(string key, string value)
        {
            return Records.Any(record => record.ContainsKey(key) && record[key] == value);
        }
    }

    // Drives ScreenShareInit and its window as the host product does, with the engine's Agent playing the agent.
    [Collection("Glance engine")]
    public class ScreenShareTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own ScreenShareInit and
        /// telemetry.
        /// </summary>
        private readonly ScreenShareInit m_init = new ScreenShareInit();
        private readonly Telemetry m_telemetry = new Telemetry();

        // A window closed on a live session ends it, and the engine reports that on its own thread:
        // the report must pass before the next test's window listens, or that window takes it as its own.
        public void Dispose()
        {
            // Listening starts before the forms close, so the end event raised by closing cannot
            // be missed.
            using (var events = new VisitorEvents())
            {
                // Read before closing, because closing the window ends a live session.
                bool connected = Visitor.GetSessionInfo().isConnected;
                // The forms are copied to a list because closing a form removes it from OpenForms
                // during the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    form.Close();
                WaitFor(() => Application.OpenForms.Count == 0);
                // Only a live session produces an end event; waiting for one otherwise would never
                // succeed.
                if (connected)
                    events.Next(EventCode.VisitorSessionEnded);
            }
        }

        /// <summary>
        /// Polls every 10 ms and calls DoEvents between checks so window handlers and posted
        /// callbacks run on this thread; the test fails once ten seconds pass with the condition
        /// still false.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                // Checked only while the condition is false, so a condition already true on the
                // first check never times out.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private ScreenShareHost Launch(string product = "QBTOOLSHUB")
        {
            // SessionConnected is reported asynchronously, so the window is looked up only after
            // that record appears; Single fails if no host window or more than one is open.
            m_init.Launch(m_telemetry, product, "2024", "E2E");
            WaitFor(() => m_telemetry.Has("SessionConnected", "true"));
            return Application.OpenForms.OfType<ScreenShareHost>().Single();
        }

        private ScreenShareHost LaunchAndJoin(string product = "QBTOOLSHUB")
        {
            ScreenShareHost host = Launch(product);
            Agent.Join();
            // SessionStartPanel becomes visible only after the agent has joined.
            WaitFor(() => Find(host, "SessionStartPanel").Visible);
            return host;
        }

        private static Control Find(Form form, string name)
        {
            // Searches nested controls too; Single makes a missing or duplicated name fail the
            // test.
            return form.Controls.Find(name, true).Single();
        }

        private static void WaitClosed(Form form)
        {
            // Disposal is taken as the sign that the window has closed.
            WaitFor(() => form.IsDisposed);
        }

        [Fact]
        public void Launch_ThroughTheProductObject_ShowsTheSessionKey_AndASecondLaunchReusesTheWindow()
        {
            ScreenShareHost host = Launch();

            Assert.True(m_telemetry.Has("SessionStartedByVisitor", "true"));
            Assert.True(m_telemetry.Has("SessionKey", Visitor.GetSessionInfo().key));
            Assert.Equal(Visitor.GetSessionInfo().key, Find(host, "sessionKeyLabel").Text);
            Assert.True(host.Visible);
            // A second launch while the session is live must not open another window; Assert.Same
            // checks it is the same instance.
            m_init.Launch(m_telemetry, "QBTOOLSHUB", "2024", "E2E");
            Assert.Same(host, Application.OpenForms.OfType<ScreenShareHost>().Single());
        }

        [Fact]
        public void Launch_ThroughTheNativeCallback_SendsTheValuesAsJson()
        {
            var records = new ConcurrentQueue<Dictionary<string, string>>();
            // The delegate sits in a static field so it stays reachable while the function pointer
            // made from it is in use; the callback receives JSON, which is turned back into a
            // dictionary here.
            s_nativeCallback = (scenario, identifier, json) => records.Enqueue(new JavaScriptSerializer().Deserialize<Dictionary<string, string>>(json));

            // This overload takes a function pointer, the form a native host passes its callback
            // in.
            m_init.Launch(Marshal.GetFunctionPointerForDelegate(s_nativeCallback), "ProSeries", "2024", "E2E");
            WaitFor(() => records.Any(record => record.ContainsKey("SessionConnected")));

            ScreenShareHost host = Application.OpenForms.OfType<ScreenShareHost>().Single();
            Assert.Contains(records, record => record.ContainsKey("SessionStartedByVisitor"));
            Assert.Equal(Visitor.GetSessionInfo().key, Find(host, "sessionKeyLabel").Text);
        }

        // A native host's callback outlives the window: the session it ends is still reported through it.
        private static TelemetryCallbackDelegate s_nativeCallback;

        [Fact]
        public void AgentJoins_ShowsTheJoinedPanel_AndForToolsHubSharesTheWholeScreenWithTheBoxHidden()
        {
            // With the default product the share box is hidden and the whole primary screen is
            // shared.
            ScreenShareHost host = LaunchAndJoin();

            Assert.False(Find(host, "SessionKeyPanel").Visible);
            Assert.True(m_telemetry.Has("SessionJoinedByAgent", "true"));
            Assert.False(Find(host, "shareDesktop").Visible);
            Assert.Equal(Screen.PrimaryScreen.DeviceName, Visitor.GetSessionInfo().displayName);
        }

        [Fact]
        public void AllowAndEndAccess_TurnRemoteControlOnAndOff()
        {
            ScreenShareHost host = LaunchAndJoin();
            var button = (Button)Find(host, "controlButton");

            // Each click toggles remote control, and the button text and telemetry follow the new
            // state.
            button.PerformClick();
            Assert.True(Visitor.GetSessionInfo().rcEnabled);
            Assert.Equal("End Access", button.Text);
            Assert.True(m_telemetry.Has("ControlGivenByVisitor", "true"));

            button.PerformClick();
            Assert.False(Visitor.GetSessionInfo().rcEnabled);
            Assert.Equal("Allow Access", button.Text);
            Assert.True(m_telemetry.Has("ControlEndedByVisitor", "true"));
        }

        [Fact]
        public void ShareBox_SwitchesBetweenTheEntireScreenAndThisProgram()
        {
            // This product shows the share box, unlike the default one.
            ScreenShareHost host = LaunchAndJoin("Lacerte");
            var box = (CheckBox)Find(host, "shareDesktop");
            Assert.True(box.Visible);

            // Setting Checked runs the box's handler at once, so the display name can be read
            // straight after.
            box.Checked = true;
            Assert.Equal(Screen.PrimaryScreen.DeviceName, Visitor.GetSessionInfo().displayName);
            box.Checked = false;
            // Unchecking shares "Applications" rather than a screen.
            Assert.Equal("Applications", Visitor.GetSessionInfo().displayName);
            Assert.True(m_telemetry.Has("ScreenSpaceShare", "ScreenAppShare"));
        }

        [Fact]
        public void AgentVideo_OpensOneViewer_ClosesOnASwitch_AndClosingItLeavesTheChildSession()
        {
            ScreenShareHost host = Launch();
            string key = Visitor.GetSessionInfo().key;
            // The expected viewer address carries the agent's username URL-encoded (@ as %40) and
            // the session key with "1" appended.
            string url = $"https://www.glance.net/?username=agent%40example.com&key={key}1";

            Agent.RequestVideo("agent@example.com");
            WaitFor(() => Application.OpenForms.OfType<VideoViewer>().Any());
            VideoViewer viewer = Application.OpenForms.OfType<VideoViewer>().Single();
            Assert.Equal(url, viewer.Controls.OfType<ChromiumWebBrowser>().Single().Address);
            // The second request is still reported, making two VideoStartedByAgent records, but
            // must reuse the open viewer.
            Agent.RequestVideo("agent@example.com");
            WaitFor(() => m_telemetry.Records.Count(record => record.ContainsKey("VideoStartedByAgent")) == 2);
            Assert.Same(viewer, Application.OpenForms.OfType<VideoViewer>().Single());

            // Switching agent closes the viewer.
            Agent.SwitchAgent();
            WaitClosed(viewer);

            // Listening starts before the request, so the child-session end raised by closing the
            // viewer is captured.
            using (var events = new VisitorEvents())
            {
                Agent.RequestVideo("agent@example.com");
                WaitFor(() => Application.OpenForms.OfType<VideoViewer>().Any());
                Application.OpenForms.OfType<VideoViewer>().Single().Close();
                Assert.Equal("agentVideoHD", events.Next(EventCode.EventChildSessionEnded).GetValue("sessiontype"));
            }
        }

        [Fact]
        public void End_ByEitherButtonOrTheHost_EndsTheSessionAndClosesTheWindow()
        {
            // First path: ending after the agent has joined.
            ScreenShareHost host = LaunchAndJoin();
            ((Button)Find(host, "endSessionButtonAfterJoin")).PerformClick();
            WaitClosed(host);
            Assert.False(Visitor.GetSessionInfo().isConnected);
            Assert.True(m_telemetry.Has("SessionEndReason", "Ended by Visitor"));

            // Second path: ending before anyone joins.
            host = Launch();
            ((Button)Find(host, "endSessionButtonBeforeJoin")).PerformClick();
            WaitClosed(host);
            Assert.False(Visitor.GetSessionInfo().isConnected);

            host = Launch();
            // Third path: the host ends the session through ScreenShareInit.
            m_init.EndSession();
            WaitClosed(host);
            Assert.False(Visitor.GetSessionInfo().isConnected);
        }

        [Fact]
        public void End_ByTheAgentCloses_AndAnotherReasonShowsTheEndPanelWhoseOkCloses()
        {
            ScreenShareHost host = LaunchAndJoin();
            // Ending with no reason closes the window directly.
            Agent.EndSession();
            WaitClosed(host);
            Assert.True(m_telemetry.Has("SessionEndReason", "Ended by Agent"));

            host = Launch();
            // An unrecognised reason leaves the window open on the end panel, and telemetry
            // carries the reason exactly as given.
            Agent.EndSession("7");
            WaitFor(() => Find(host, "EndSessionPanel").Visible);
            Assert.Equal("Session ended due to some issue.", Find(host, "EndSessionLabel").Text);
            Assert.True(m_telemetry.Has("SessionEndReason", "7"));
            ((Button)Find(host, "EndSessionOkButton")).PerformClick();
            WaitClosed(host);
        }

        [Fact]
        public void ConnectionErrors_ShowTheEndPanel_SendErrorTelemetry_AndReachTheLog()
        {
            ScreenShareHost host = Launch();
            // A connection failure is reported as a generic error plus an exception record
            // carrying the code, and is written to the log file.
            Agent.FailConnection("12029");
            WaitFor(() => m_telemetry.Has("Error", "Connection failed"));

            Assert.True(Find(host, "EndSessionPanel").Visible);
            Assert.Equal("Sorry! Something went wrong.\nPlease check your internet connection.", Find(host, "EndSessionLabel").Text);
            Assert.True(m_telemetry.Has("Error", "Exception Event 12029"));
            Assert.Contains("Glance.Visitor Event: VisitorConnectionExceptionEvent, Connection failed", File.ReadAllText(Logger.LogFilePath));

            // A second failure on the same window replaces the label; this code maps to a
            // different message.
            Agent.FailConnection("500");
            WaitFor(() => m_telemetry.Has("Error", "Exception Event 500"));
            Assert.Equal("Sorry! Something went wrong.\n Please try again later.", Find(host, "EndSessionLabel").Text);
        }

        // The group id is read beside the host's exe, so the example host runs from a folder of its own.
        private static string RunExampleHost(string groupId)
        {
            // A fresh temp folder for each call keeps one run's configuration from reaching
            // another.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // Copies every .dll and .exe from the test output so the host can run from the new
            // folder.
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory).Where(f => f.EndsWith(".dll") || f.EndsWith(".exe")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            File.WriteAllText(Path.Combine(folder, "smartlookconfig.json"), "{\"glanceGroupId\": \"" + groupId + "\"}");

            // Output is redirected so the loop below can read the host's telemetry lines.
            var start = new ProcessStartInfo("mono", "ExampleHost.exe QBTOOLSHUB 2024 E2E") { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true };
            using (Process host = Process.Start(start))
            {
                try
                {
                    string line;
                    // Returns the first line that reports connecting or failing to start, or null
                    // if output ends before either appears.
                    while ((line = host.StandardOutput.ReadLine()) != null)
                    {
                        if (line.Contains("SessionConnected") || line.Contains("StartSessionFailed"))
                            return line;
                    }
                    return null;
                }
                finally
                {
                    // Runs even after a return, so the host process never stays running.
                    host.Kill();
                }
            }
        }

        [Fact]
        public void GroupId_ForToolsHub_ComesFromTheConfigurationWhenNumeric()
        {
            // A numeric id of 0 is used and the session fails to start; a non-numeric value is not
            // used, and the session connects.
            Assert.Contains("StartSessionFailed=true", RunExampleHost("0"));
            Assert.Contains("SessionConnected=true", RunExampleHost("not-a-number"));
        }

        [Fact]
        public void Launch_CompletesForEachProductWithItsIcon()
        {
            foreach (string product in new[] { "QBTOOLSHUB", "Lacerte", "ProSeries" })
            {
                ScreenShareHost host = Launch(product);
                Assert.Equal(16, host.Icon.Width);
                m_init.EndSession();
                WaitClosed(host);
                // Draining the records makes the next iteration wait for its own SessionConnected
                // record instead of matching the previous product's.
                while (m_telemetry.Records.TryDequeue(out _)) { }
            }
        }
    }
}
