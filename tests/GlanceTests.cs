/*
 * These tests drive the static Visitor, Agent and PresenceVisitor and the disposable Settings,
 * User, HostSession and GuestSession. They check the events the visitor receives and the state the
 * calls report. Events arrive on the engine's own thread, so VisitorEvents queues them and a test
 * blocks in Next for the code it wants. The Collection attribute puts the class in one collection,
 * so xUnit runs its tests one at a time, since the visitor session state is process-wide.
 */
using System;
using System.Collections.Concurrent;
using Glance;
using Xunit;

namespace Tests
{
    // Collects what reaches Visitor.OnEvent while a test runs.
    public sealed class VisitorEvents : IDisposable
    {
        /// <summary>
        /// A BlockingCollection is used because OnEvent adds from the engine's event thread while
        /// the test thread takes.
        /// </summary>
        private readonly BlockingCollection<Event> m_events = new BlockingCollection<Event>();

        public VisitorEvents()
        {
            Visitor.OnEvent += OnEvent;
        }

        private bool OnEvent(Event e)
        {
            m_events.Add(e);
            return true;
        }

        // Keeps this thread's windows answering the engine while it waits.
        public Event Next(EventCode code)
        {
            // Any event of another code is taken and dropped, so a test need only wait for the
            // codes it checks, in the order they are raised. Each TryTake waits at most 10 ms, so
            // windows get a turn about that often until 10 seconds pass.
            Event e;
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                System.Windows.Forms.Application.DoEvents();
                if (m_events.TryTake(out e, 10) && e.code == code)
                    return e;
            }
            throw new TimeoutException($"no {code}");
        }

        /// <summary>
        /// Unsubscribing ends delivery to this queue, so a later test's collector does not share
        /// events with this one.
        /// </summary>
        public void Dispose()
        {
            Visitor.OnEvent -= OnEvent;
        }
    }

    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which keeps them from sharing the
    /// single visitor session.
    /// </summary>
    [Collection("Glance engine")]
    public class GlanceTests
    {
        /// <summary>
        /// Group 0 must fail with an error event and leave the session disconnected. Group 20113
        /// must give a numeric key equal to the one GetSessionInfo reports, and a visitor-ended
        /// session must give reason "1".
        /// </summary>
        [Fact]
        public void VisitorSession_StartsOnlyWithAGroup_AndEndsByTheVisitor()
        {
            using (var events = new VisitorEvents())
            {
                Visitor.Init(0, "", "", "", "");
                Visitor.StartSession();
                Assert.Equal(EventType.EventError, events.Next(EventCode.VisitorStartSessionFail).type);
                Assert.False(Visitor.GetSessionInfo().isConnected);

                Visitor.Init(20113, "", "", "", "");
                Visitor.StartSession();
                string key = events.Next(EventCode.VisitorSessionStarted).GetValue("sessionkey");
                Assert.True(int.Parse(key) > 0);
                Assert.True(Visitor.GetSessionInfo().isConnected);
                Assert.Equal(key, Visitor.GetSessionInfo().key);

                Visitor.EndSession();
                Assert.Equal("1", events.Next(EventCode.VisitorSessionEnded).GetValue("reason"));
                Assert.False(Visitor.GetSessionInfo().isConnected);
            }
        }

        /// <summary>
        /// EnableRC, Pause and ShowDisplay must show up in GetSessionInfo. Showing the main monitor
        /// must report the primary screen's device name.
        /// </summary>
        [Fact]
        public void VisitorSessionInfo_FollowsRemoteControlPauseAndTheDisplayShown()
        {
            using (var events = new VisitorEvents())
            {
                Visitor.Init(20113, "", "", "", "");
                Visitor.StartSession();
                events.Next(EventCode.VisitorSessionStarted);

                Visitor.EnableRC(true);
                Visitor.Pause(true);
                Visitor.ShowDisplay(new DisplayParams { displayName = "Applications" });
                SessionInfo info = Visitor.GetSessionInfo();
                Assert.True(info.rcEnabled);
                Assert.True(info.isPaused);
                Assert.Equal("Applications", info.displayName);

                Visitor.ShowDisplay(new DisplayParams { displayName = Visitor.GetDisplayName(Visitor.GetMainMonitor()) });
                Assert.Equal(System.Windows.Forms.Screen.PrimaryScreen.DeviceName, Visitor.GetSessionInfo().displayName);
                Assert.Equal(System.Windows.Forms.Screen.AllScreens.Length, Visitor.GetDisplayCount());
                Assert.Equal(DisplayType.Monitor, Visitor.GetDisplayType(0));
                Visitor.EndSession();
                events.Next(EventCode.VisitorSessionEnded);
            }
        }

        /// <summary>
        /// The video request's key must start with the visitor's session key. After FailConnection
        /// the session counts as disconnected, so it is started again; otherwise Agent.EndSession
        /// would find no session to end and raise nothing.
        /// </summary>
        [Fact]
        public void Agent_EventsReachTheVisitor()
        {
            using (var events = new VisitorEvents())
            {
                Visitor.Init(20113, "", "", "", "");
                Visitor.StartSession();
                string key = events.Next(EventCode.VisitorSessionStarted).GetValue("sessionkey");

                Agent.Join();
                events.Next(EventCode.VisitorAgentJoinedEvent);
                Agent.RequestVideo("agent@example.com");
                Event video = events.Next(EventCode.VisitorAgentPasswordNeeded);
                Assert.Equal("agentVideoHD", video.GetValue("sessiontype"));
                Assert.Equal("agent@example.com", video.GetValue("username"));
                Assert.StartsWith(key, video.GetValue("sessionkey"));
                Visitor.LeaveChildSession("agentVideoHD");
                Assert.Equal("agentVideoHD", events.Next(EventCode.EventChildSessionEnded).GetValue("sessiontype"));
                Agent.SwitchAgent();
                events.Next(EventCode.VisitorSwitchAgent);
                Agent.FailConnection("12029");
                Event failure = events.Next(EventCode.VisitorConnectionExceptionEvent);
                Assert.Equal(EventType.EventError, failure.type);
                Assert.Equal("12029", failure.GetValue("error"));

                Visitor.StartSession();
                events.Next(EventCode.VisitorSessionStarted);
                Agent.EndSession();
                Assert.Equal("2", events.Next(EventCode.VisitorSessionEnded).GetValue("reason"));
            }
        }

        /// <summary>
        /// A value set through one Settings must be seen by a new one, so settings live beyond a
        /// single instance.
        /// </summary>
        [Fact]
        public void Settings_AreKept_AndTheDriverInstallsAndUninstalls()
        {
            using (var settings = new Settings())
            {
                Assert.Equal("www.glance.net", settings.Get("GlanceServer"));
                settings.Set("EnableHDAgentVideo", "1");
                Assert.Equal("1", new Settings().Get("EnableHDAgentVideo"));

                settings.Install();
                Assert.Equal(Settings.DriverStatus.DriverInstalledOK, settings.CheckInstall());
                settings.Uninstall();
                Assert.Equal(Settings.DriverStatus.DriverNotInstalled, settings.CheckInstall());
            }
        }

        [Fact]
        public void User_SignsInAndOut()
        {
            using (var user = new User())
            {
                Assert.False(user.Authenticated());
                user.Authenticate();
                Assert.True(user.Authenticated());
                user.Logout();
                Assert.False(user.Authenticated());
            }
        }

        /// <summary>
        /// ShowDisplay becomes possible only after StartShow, and each enable and disable pair
        /// allows only the call that changes state. Ending the host must block its actions but
        /// leave the guest's untouched.
        /// </summary>
        [Fact]
        public void Sessions_OfferOnlyTheActionsThatChangeTheirState_UntilTheyEnd()
        {
            using (var user = new User())
            using (var host = new HostSession(user))
            using (var guest = new GuestSession())
            {
                Assert.True(host.CanInvokeAction(Glance.Action.ActionStartShow));
                Assert.False(host.CanInvokeAction(Glance.Action.ActionShowDisplay));
                host.InvokeAction(Glance.Action.ActionStartShow);
                Assert.False(host.CanInvokeAction(Glance.Action.ActionStartShow));
                Assert.True(host.CanInvokeAction(Glance.Action.ActionShowDisplay));

                Assert.False(guest.CanInvokeAction(Glance.Action.ActionDisableRemoteControl));
                guest.InvokeAction(Glance.Action.ActionEnableRemoteControl);
                Assert.False(guest.CanInvokeAction(Glance.Action.ActionEnableRemoteControl));
                Assert.True(guest.CanInvokeAction(Glance.Action.ActionDisableRemoteControl));
                guest.InvokeAction(Glance.Action.ActionDisableRemoteControl);
                Assert.True(guest.CanInvokeAction(Glance.Action.ActionEnableRemoteControl));

                host.DrawGesture(10, 10, 50, 50, true);
                host.DimViewer(true);
                host.End();
                Assert.False(host.CanInvokeAction(Glance.Action.ActionPause));
                Assert.True(guest.CanInvokeAction(Glance.Action.ActionPause));
            }
        }

        /// <summary>
        /// A visibility signal after Disconnect must come back as an error event, not a signal.
        /// </summary>
        [Fact]
        public void Presence_ConnectsSignalsAndDisconnects()
        {
            using (var events = new VisitorEvents())
            {
                PresenceVisitor.Connect();
                events.Next(EventCode.EventPresenceConnected);
                PresenceVisitor.SignalVisibility(true);
                Assert.Equal("1", events.Next(EventCode.EventPresenceSignal).GetValue("visible"));
                PresenceVisitor.Disconnect();
                events.Next(EventCode.EventPresenceDisconnected);
                PresenceVisitor.SignalVisibility(false);
                Assert.Equal(EventType.EventError, events.Next(EventCode.EventPresenceSendFail).type);
            }
        }
    }
}
