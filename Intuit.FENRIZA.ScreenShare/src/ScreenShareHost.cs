/*
 * Hosts a small fixed dialog that drives one Glance visitor session. The constructor registers
 * product settings with Factory, reads the group id from JSON configuration and prepares CefSharp.
 * Callers then run Init to subscribe to Glance events, then one of the two Start overloads to pick
 * the telemetry route and ask Glance for a session. OnVisitorEvent marshals every Glance event
 * onto the UI thread, switching among three overlapping panels (session code, agent joined, end
 * message) and sending a telemetry dictionary at each step. Button handlers toggle remote control,
 * switch between whole-monitor and this-process sharing, and end the session, while FormClosing
 * ends a live session and unsubscribes.
 */
using Intuit.FENRIZA.ScreenShare.Helpers;
using Intuit.FENRIZA.ScreenShare.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using Glance;
using CefSharp.WinForms;
using CefSharp;
using System.Runtime.InteropServices;
using System.Web.Script.Serialization;
using System.IO;
using System.Reflection;
using Action = System.Action;

namespace Intuit.FENRIZA.ScreenShare
{
    /// <summary>
    /// SmartLook main window to start the application
    /// </summary>
    public class ScreenShareHost : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label infoLabel;
        private Button controlButton;
        private Button endSessionButtonAfterJoin;
        private Label sessionKeyLabel;
        private Label agentJoinedLabel;
        private Button endSessionButtonBeforeJoin;
        private Panel SessionKeyPanel;
        private Panel SessionStartPanel;
        private Panel EndSessionPanel;
        private Button EndSessionOkButton;
        private Label EndSessionLabel;
        /// <summary>
        /// Group id handed to Glance.Visitor.Init. GetGroupIdFromConfig first gives it a fixed
        /// value, and Init then replaces it with the parsed configured id, but only when that id
        /// parses as an integer.
        /// </summary>
        private int groupIdInt = 0;
        /// <summary>
        /// Remembers the remote-control state last sent to Glance. controlButton_Click flips it
        /// only after EnableRC succeeds, and the button caption follows it.
        /// </summary>
        private bool controlEnabled = false;
        /// <summary>
        /// Set by FormClosing when it ends a connected session, so the session-ended handler does
        /// not call Close on a form that is already closing.
        /// </summary>
        private bool crossClickedFromTB = false;
        private CheckBox shareDesktop;
        /// <summary>
        /// Created on the first HD agent-video request and reused for later ones. It is set back to
        /// null when the agent switches or VideoViewerClosing runs, so the next request builds a
        /// fresh viewer.
        /// </summary>
        private VideoViewer videoViewer;

        // Products object
        public IClientUtil ClientUtilObj { get; private set; }

        /// <summary>
        /// Product Name
        /// </summary>
        public string Product { get; set; }

        /// <summary>
        /// Callback object to send telemetry from the unmasnaged code of products
        /// </summary>
        public IntPtr TelemetryCallback { get; set; }

        /// <summary>
        /// Stays empty until VisitorSessionStarted supplies the key, so telemetry sent before that
        /// event carries an empty SessionKey.
        /// </summary>
        private String sessionKey = string.Empty;
        /// <summary>
        /// Raw group id read from the configuration JSON. It stays empty when reading fails, and
        /// Init then keeps the fixed groupIdInt.
        /// </summary>
        private String groupId = string.Empty;
        /// <summary>
        /// A fresh value per window instance, stored in the product configuration by
        /// InitializeConfig.
        /// </summary>
        private string guid = "";
        /// <summary>
        /// Default host for agent video URLs. Init overwrites it with Glance's own "GlanceServer"
        /// setting.
        /// </summary>
        private string glanceServer = "www.glance.net";
        /// <summary>
        /// Constructor to initialize the SmartLook main window
        /// </summary>
        /// <param name="productName">Product name from the client</param>
        /// <param name="taxYear">Tax year of the product from the client</param>
        /// <param name="enviromnment">Environment like Staging, E2E, Sandbox and Production</param>
        public ScreenShareHost(string productName, string taxYear, string enviromnment)
        {
            // Every step sits inside one catch that logs the exception, so a step that throws
            // skips all the steps after it.
            try
            {
                InitializeComponent();
                guid = Guid.NewGuid().ToString();
                // Must run before GetGroupIdFromConfig, which fetches the IProductConfig that this
                // call registers with Factory.
                InitializeConfig(productName, taxYear, enviromnment);
                CenterToParent();

                // An empty or unmatched product name keeps the icon assigned by the designer code.
                if (!String.IsNullOrEmpty(productName))
                {
                    switch (productName)
                    {
                        case "QBTOOLSHUB":
                            Icon = Intuit.FENRIZA.ScreenShare.Properties.Resources.QBicon;
                            break;

                        case "Lacerte":
                            Icon = Intuit.FENRIZA.ScreenShare.Properties.Resources.LacerteIcon;
                            break;

                        case "ProSeries":
                            Icon = Intuit.FENRIZA.ScreenShare.Properties.Resources.ProSeriesIcon;
                            break;
                    }
                }

                // sessionKey is still empty at this point, so this blanks the designer placeholder
                // text until VisitorSessionStarted writes the real key.
                sessionKeyLabel.Text = sessionKey;
                this.Text = "SmartLook™";
                // Product must be set before GetGroupIdFromConfig, which calls ToUpper on it.
                Product = productName;
                GetGroupIdFromConfig();

                // Stops CefSharp from shutting itself down on process exit. The IsInitialized
                // check matters because Cef.Initialize may run only once per process, so a second
                // host window in the same process skips it.
                CefSharpSettings.ShutdownOnExit = false;
                if (!Cef.IsInitialized)
                {
                    var settings = new CefSettings();
                    settings.LogSeverity = LogSeverity.Error;
                    Cef.Initialize(settings);
                }
            }
            catch (Exception ex)
            {
                var logger = Factory.GetInstance<ILogger>();
                logger.LogError("Error in the constructor of the ScreenShareHost - {0}", ex.Message);
            }
        }

        /// <summary>
        /// Function to get group configuration from config.json file
        /// </summary>
        public void GetGroupIdFromConfig()
        {
            string configUrl = string.Empty;
            string glanceConfig = string.Empty;

            //Code to fetch and store config settings
            try
            {
                // Returns the configuration object that InitializeConfig registered, with its
                // Environment already filled in.
                var clientConfig = Factory.GetInstance<IProductConfig>();
                // Both branches set the same fixed group id and compare the environment without
                // regard to case. They differ only in the JSON source: this branch reads
                // smartlookconfig.json from the entry executable's folder, while the other
                // downloads from an endpoint picked by environment.
                if (Product.ToUpper() == "QBTOOLSHUB")
                {
                    groupIdInt = 20113;
                    if (clientConfig.Environment.ToUpperInvariant().Equals("PRODUCTION"))
                    {
                        configUrl = "https://selfhelp.example/prod/config.json";
                    }
                    else
                    {
                        configUrl = "https://selfhelp.example/e2e/config.json";
                    }

                    // Uses the entry assembly's location, so the file is looked up beside the host
                    // executable rather than in the current working directory.
                    var directory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                    glanceConfig = File.ReadAllText(directory + "\\smartlookconfig.json");
                }
                else
                {
                    groupIdInt = 20113;
                    if (clientConfig.Environment.ToUpperInvariant().Equals("PRODUCTION"))
                    {
                        configUrl = "https://selfhelp.example/prod/config.json";
                    }
                    else
                    {
                        configUrl = "https://selfhelp.example/e2e/config.json";
                    }
                    // DownloadString blocks the calling thread, here the constructor's, until the
                    // download completes or throws. A failure is logged below and leaves groupId
                    // empty.
                    using (WebClient client = new WebClient())
                    {
                        glanceConfig = client.DownloadString(configUrl);
                    }
                }

                JavaScriptSerializer js = new JavaScriptSerializer();
                // The JSON must be a flat object whose values are all strings. If "glanceGroupId"
                // is missing, the indexer throws KeyNotFoundException, which is logged and leaves
                // groupId empty.
                var responseDictionary = js.Deserialize<Dictionary<string, string>>(glanceConfig);

                groupId = responseDictionary["glanceGroupId"];
            }
            catch (Exception ex)
            {
                var logger = Factory.GetInstance<ILogger>();
                logger.LogError("Error in the getGroupIdFromConfig - {0}", ex.Message);
            }
        }

        /// <summary>
        /// Function to initialize the Glance callbacks and parameters
        /// </summary>
        public void Init()
        {
            try
            {
                // Example: a groupId of "20500" sets groupIdInt to 20500, while "abc" makes
                // int.Parse throw, the inner catch swallows it, and the fixed value from
                // configuration stays.
                if (!string.IsNullOrEmpty(groupId))
                {
                    try
                    {
                        groupIdInt = int.Parse(groupId);
                    }
                    catch { }
                }

                // Subscribes before Glance.Visitor.Init so no early event is missed. FormClosing
                // removes the handler, and each extra Init call adds another subscription.
                Glance.Visitor.OnEvent += OnVisitorEvent;
                Glance.Visitor.Init(groupIdInt, "", "", "", "");
                var settings = new Glance.Settings();
                // Enabled before any session starts so agent HD video requests reach
                // OnVisitorEvent as agentVideoHD child sessions.
                settings.Set("EnableHDAgentVideo", "1");
                // Read after Init so the host comes from Glance's settings; OnVisitorEvent later
                // uses it to build the agent video URL.
                glanceServer = settings.Get("GlanceServer");
            }
            catch (Exception ex)
            {
                var logger = Factory.GetInstance<ILogger>();
                logger.LogError("Error in the Init of Glance - {0}", ex.Message);
            }
        }

        /// <summary>
        /// Registers a creator that returns this one instance, so every later
        /// Factory.GetInstance&lt;IProductConfig&gt; sees the values assigned below, even though
        /// they are set after registration. Factory.Init runs last, once the configuration is
        /// complete, and any exception is discarded.
        /// </summary>
        private void InitializeConfig(string productName, string taxYear, string enviromnment)
        {
            try
            {
                IProductConfig clientConfig = new ProductConfig();
                Factory.SetCreator<IProductConfig>(() => clientConfig);

                clientConfig.Environment = enviromnment;
                clientConfig.ProductName = productName;
                clientConfig.TaxYear = taxYear;
                clientConfig.Guid = guid;

                Factory.Init();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// To start the glance session or visitor
        /// </summary>
        /// <param name="telemetryCallback">Telemetry callback to post telemetry events for products other than Lacerte</param>
        public void Start(IntPtr telemetryCallback)
        {
            // The two Start overloads keep exactly one telemetry route set. This one clears
            // ClientUtilObj and stores the native callback, and the other overload does the
            // reverse.
            try
            {
                //Clearing the ClientUtilObj
                ClientUtilObj = null;
                TelemetryCallback = telemetryCallback;
                // "SessionStartedByVisitor" is sent right after the request, before Glance
                // confirms anything. Success or failure arrives later through OnVisitorEvent.
                StartSession();
                Dictionary<string, string> values = new Dictionary<string, string>
                {
                    { "SessionStartedByVisitor", "true" }
                };
                TelemetryHelper.SendTelemetryHelper(ClientUtilObj, "Diagnostics", "screenshareinfo", values, TelemetryCallback);
            }
            catch (Exception ex)
            {
                var logger = Factory.GetInstance<ILogger>();
                logger.LogError("Error in Start of the ScreenShareHost - {0}", ex.Message);
            }
        }

        /// <summary>
        /// To start the glance session or visitor
        /// </summary>
        /// <param name="clientUtilObj">Products object</param>
        public void Start(IClientUtil clientUtilObj)
        {
            try
            {
                // Stores the product object and zeroes the callback, so telemetry goes through the
                // object only.
                ClientUtilObj = clientUtilObj;
                //Clearing the TelemetryCallback
                TelemetryCallback = IntPtr.Zero;
                StartSession();
                Dictionary<string, string> values = new Dictionary<string, string>
                {
                    { "SessionStartedByVisitor", "true" }
                };
                TelemetryHelper.SendTelemetryHelper(ClientUtilObj, "Diagnostics", "screenshareinfo", values, TelemetryCallback);
            }
            catch (Exception ex)
            {
                var logger = Factory.GetInstance<ILogger>();
                logger.LogError("Error in Start of the ScreenShareHost - {0}", ex.Message);
            }
        }

        /// <summary>
        /// The result of GetSessionInfo is discarded. StartSession only issues the request, and its
        /// outcome comes back as VisitorSessionStarted or VisitorStartSessionFail events.
        /// </summary>
        private void StartSession()
        {
            Glance.Visitor.GetSessionInfo();
            Glance.Visitor.StartSession();
        }

        /// <summary>
        /// Glance may raise events off the UI thread, so all control work goes through Invoke,
        /// which blocks until the delegate finishes. The method returns true on every path,
        /// including after a caught exception.
        /// </summary>
        private bool OnVisitorEvent(Event ge)
        {
            try
            {
                // If the form is already disposed, Invoke throws; the outer catch logs it and
                // skips the error telemetry below.
                this.Invoke(new Action(delegate ()
                {
                    switch (ge.code)
                    {
                        case EventCode.VisitorStartSessionFail:
                            {
                                Dictionary<string, string> values = new Dictionary<string, string>();
                                values.Add("StartSessionFailed", "true");
                                TelemetryHelper.SendTelemetryHelper(ClientUtilObj, "Diagnostics", "screenshareinfo", values, TelemetryCallback);
                                // Switches to the end panel so the user sees the failure and
                                // closes the window with OK.
                                ShowEndMessage("SmartLook could not be started. \n Please try again later.");
                                break;
                            }
                        case EventCode.VisitorSessionStarted:
                            {
                                // Reads the key the customer reads out to the agent; a missing
                                // "sessionkey" property throws into the outer catch.
                                sessionKey = ge.properties["sessionkey"];
                                sessionKeyLabel.Invoke(new Action(() => sessionKeyLabel.Text = sessionKey));
                                // Centers the label in the panel. For example, a 266-pixel panel
                                // and a 102-pixel label give 133 - 51 = 82.
                                sessionKeyLabel.Left = SessionKeyPanel.Width / 2 - sessionKeyLabel.Width / 2;
                                Dictionary<string, string> values = new Dictionary<string, string>();
                                values.Add("SessionConnected", "true");
                                values.Add("SessionKey", sessionKey);
                                TelemetryHelper.SendTelemetryHelper(ClientUtilObj, "Diagnostics", "screenshareinfo", values, TelemetryCallback);
                                break;
                            }
                        case EventCode.VisitorSessionEnded:
                            {
                                {
                                    Dictionary<string, string> values = new Dictionary<string, string>();
                                    values.Add("SessionEnded", "true");
                                    // Reason "1" (visitor) and "2" (agent) close the window unless
                                    // FormClosing already started or the form is disposed. Any
                                    // other reason keeps the window open on the end panel, and the
                                    // raw reason goes to telemetry.
                                    if (ge.properties["reason"].Equals("1"))
                                    {
                                        values.Add("SessionEndReason", "Ended by Visitor");
                                        if (crossClickedFromTB == false && this.IsDisposed == false)
                                        {
                                            this.Close();
                                        }
                                    }
                                    else if (ge.properties["reason"].Equals("2"))
                                    {
                                        values.Add("SessionEndReason", "Ended by Agent");
                                        if (crossClickedFromTB == false && this.IsDisposed == false)
                                        {
                                            this.Close();
                                        }
                                    }
                                    else
                                    {
                                        values.Add("SessionEndReason", ge.properties["reason"]);
                                        ShowEndMessage("Session ended due to some issue.");
                                    }
                                    // Added after the reason so one telemetry record carries both
                                    // the reason and the key.
                                    values.Add("SessionKey", sessionKey);
                                    TelemetryHelper.SendTelemetryHelper(ClientUtilObj, "Diagnostics", "screenshareinfo", values, TelemetryCallback);
                                    break;
                                }
                            }
                        case EventCode.VisitorConnectionExceptionEvent:
                            {
                                string exceptionEvent = "Exception Event";
                                // Codes from 12001 to 12156 get the check-your-connection message,
                                // and any other code or a missing code gets the generic one. A
                                // non-numeric "error" makes int.Parse throw into the outer catch,
                                // so neither message nor telemetry is sent. Example: "12029" shows
                                // the connection message and records "Exception Event 12029".
                                if (ge.properties.ContainsKey("error") == true && int.Parse(ge.properties["error"]) >= 12001 && int.Parse(ge.properties["error"]) <= 12156)
                                {
                                    ShowEndMessage("Sorry! Something went wrong.\nPlease check your internet connection.");
                                }
                                else
                                {
                                    ShowEndMessage("Sorry! Something went wrong.\n Please try again later.");
                                }
                                if (ge.properties.ContainsKey("error"))
                                {
                                    exceptionEvent += " " + ge.properties["error"];
                                }
                                Dictionary<string, string> values = new Dictionary<string, string>
                                {
                                    { "Error", exceptionEvent }
                                };
                                values.Add("SessionKey", sessionKey);
                                TelemetryHelper.SendTelemetryHelper(ClientUtilObj, "Diagnostics", "screenshareinfo", values, TelemetryCallback);
                                break;
                            }
                        // Telemetry for this event is sent every time, but a video viewer is
                        // opened only when the child session type is agentVideoHD.
                        case EventCode.VisitorAgentPasswordNeeded:
                            {
                                Dictionary<string, string> values = new Dictionary<string, string>
                                {
                                    { "VideoStartedByAgent", "true" }
                                };
                                values.Add("SessionKey", sessionKey);
                                TelemetryHelper.SendTelemetryHelper(ClientUtilObj, "Diagnostics", "screenshareinfo", values, TelemetryCallback);
                                if (ge.properties["sessiontype"] == "agentVideoHD")
                                {
                                    string email = ge.properties["username"];
                                    string agentSessionKey = ge.properties["sessionkey"];
                                    if (videoViewer == null)
                                    {
                                        // The viewer receives this host; a later agentVideoHD
                                        // request reuses it and just loads the new URL.
                                        videoViewer = new VideoViewer(this);
                                    }
                                    String url = "https://" + glanceServer + "/?username=" + Uri.EscapeDataString(email) + "&key=" + Uri.EscapeDataString(agentSessionKey);
                                    videoViewer.LoadURL(url);
                                }
                                break;
                            }
                        case EventCode.VisitorSwitchAgent:
                            {
                                // Ends the current viewer and drops the reference so a video
                                // request from the new agent builds a fresh viewer.
                                if (videoViewer != null)
                                {
                                    videoViewer.SessionEnded();
                                    videoViewer = null;
                                }
                                break;
                            }
                        case EventCode.VisitorAgentJoinedEvent:
                            {
                                // For this product, checking the box raises
                                // shareDesktop_CheckedChanged, which switches Glance to the main
                                // monitor. Hiding the box then stops the customer from going back
                                // to app-only sharing.
                                if (Product.ToUpper().Equals("QBTOOLSHUB"))
                                {
                                    shareDesktop.Checked = true;
                                    shareDesktop.Visible = false;
                                }
                                // All three panels sit at the form's origin, so the form takes the
                                // size of whichever panel is shown.
                                this.Size = SessionStartPanel.Size;
                                EndSessionPanel.Visible = false;
                                SessionKeyPanel.Visible = false;
                                SessionStartPanel.Visible = true;
                                Dictionary<string, string> values = new Dictionary<string, string>
                                {
                                    { "SessionJoinedByAgent", "true" }
                                };
                                values.Add("SessionKey", sessionKey);
                                TelemetryHelper.SendTelemetryHelper(ClientUtilObj, "Diagnostics", "screenshareinfo", values, TelemetryCallback);
                                break;
                            }
                        default:
                            break;
                    }
                }));

                // Runs after the synchronous Invoke returns, for any error or fatal event
                // regardless of code. These events therefore get this telemetry in addition to
                // anything their case sent.
                if (ge.type == EventType.EventError || ge.type == EventType.ErrorFatal)
                {
                    Dictionary<string, string> values = new Dictionary<string, string>
                                {
                                    { "Error", ge.message }
                                };
                    values.Add("SessionKey", sessionKey);
                    TelemetryHelper.SendTelemetryHelper(ClientUtilObj, "Diagnostics", "screenshareinfo", values, TelemetryCallback);

                    var logger = Factory.GetInstance<ILogger>();
                    logger.LogError("Glance.Visitor Event: {0}, {1}", ge.code, ge.message);
                }

                return true;
            }
            catch (Exception ex)
            {
                var logger = Factory.GetInstance<ILogger>();
                logger.LogError("Error in the OnVisitorEvent - ge code : {0} and Error: {1}", ge.code.ToString(), ex.Message);
            }
            // Reached only after an exception was logged; true is returned here as well.
            return true;
        }

        /// <summary>
        /// To close the agent video window of SmartLook
        /// </summary>
        public void VideoViewerClosing()
        {
            // Leaves Glance's agentVideoHD child session and forgets the viewer. With no viewer
            // open it does nothing, so a repeated call has no effect.
            if (videoViewer != null)
            {
                Glance.Visitor.LeaveChildSession("agentVideoHD");
                videoViewer = null;
            }
        }

        /// <summary>
        /// Function to display End Session message
        /// </summary>
        /// <param name="message">Message to be displayed to the user</param>
        private void ShowEndMessage(string message)
        {
            try
            {
                // Every step goes through Invoke so the method works from any thread. The label is
                // centered last because its width must be final after the text change. Example: a
                // 335-pixel panel and a 327-pixel label give 167 - 163 = 4.
                this.Invoke(new Action(() => this.Size = EndSessionPanel.Size));
                SessionKeyPanel.Invoke(new Action(() => SessionKeyPanel.Visible = false));
                SessionStartPanel.Invoke(new Action(() => SessionStartPanel.Visible = false));
                EndSessionLabel.Invoke(new Action(() => EndSessionLabel.Text = message));
                EndSessionPanel.Invoke(new Action(() => EndSessionPanel.Visible = true));
                EndSessionLabel.Invoke(new Action(() => EndSessionLabel.Left = EndSessionPanel.Width / 2 - EndSessionLabel.Width / 2));
            }
            catch (Exception ex)
            {
                var logger = Factory.GetInstance<ILogger>();
                logger.LogError("Error in the Show End Session Message method - {0}", ex.Message);
            }
        }

        private void controlButton_Click(object sender, EventArgs e)
        {
            try
            {
                Dictionary<string, string> values = new Dictionary<string, string>
                {
                    { "SessionKey", sessionKey }
                };
                // Sends the new state before the flag flips, so if EnableRC throws, the flag, the
                // caption and the telemetry all stay unchanged.
                Glance.Visitor.EnableRC(!controlEnabled);
                controlEnabled = !controlEnabled;
                if (controlEnabled)
                {
                    values.Add("ControlGivenByVisitor", "true");
                    controlButton.Text = "End Access";
                }
                else
                {
                    values.Add("ControlEndedByVisitor", "true");
                    controlButton.Text = "Allow Access";
                }
                TelemetryHelper.SendTelemetryHelper(ClientUtilObj, "Diagnostics", "screenshareinfo", values, TelemetryCallback);
            }
            catch (Exception ex)
            {
                var logger = Factory.GetInstance<ILogger>();
                logger.LogError("Error in the Control Action Click - {0}", ex.Message);
            }
        }

        /// <summary>
        /// Both end buttons share EndSmartLookSession, one on the joined panel and one on the
        /// session-code panel.
        /// </summary>
        private void endSessionButton_Click(object sender, EventArgs e)
        {
            try
            {
                EndSmartLookSession();
            }
            catch (Exception ex)
            {
                var logger = Factory.GetInstance<ILogger>();
                logger.LogError("Error in the end session Click - {0}", ex.Message);
            }
        }

        private void endSessionButtonBeforeJoin_Click(object sender, EventArgs e)
        {
            try
            {
                EndSmartLookSession();
            }
            catch (Exception ex)
            {
                var logger = Factory.GetInstance<ILogger>();
                logger.LogError("Error in the close button click before screen share start - {0}", ex.Message);
            }
        }

        /// <summary>
        /// Function to end the glance session
        /// </summary>
        public void EndSmartLookSession()
        {
            try
            {
                // With a connected session, the window is not closed here. EndSession leads to a
                // VisitorSessionEnded event, and its reason "1" branch closes the form. Without a
                // connection the form closes directly.
                if (Glance.Visitor.GetSessionInfo().isConnected)
                {
                    Glance.Visitor.EndSession();
                }
                else
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                var logger = Factory.GetInstance<ILogger>();
                logger.LogError("Error in the End Session - {0}", ex.Message);
            }
        }

        private void ScreenShareHost_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Ends a live session when the window is closed by any route, and sets the flag so
                // the session-ended handler skips its own Close.
                if (Glance.Visitor.GetSessionInfo().isConnected)
                {
                    EndSmartLookSession();
                    // For keeping track of the screeshare Form closing status
                    crossClickedFromTB = true;
                }
                // Unsubscribes on every close so Glance events stop reaching a form that is being
                // disposed.
                Glance.Visitor.OnEvent -= OnVisitorEvent;
            }
            catch (Exception ex)
            {
                var logger = Factory.GetInstance<ILogger>();
                logger.LogError("Error in the form closing - {0}", ex.Message);
            }
        }

        private void EndSessionOkButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Shown only on the end panel, when the session is already over, so it just closes
                // the window.
                this.Close();
            }
            catch (Exception ex)
            {
                var logger = Factory.GetInstance<ILogger>();
                logger.LogError("Error in the Ok button click for the end session Click - {0}", ex.Message);
            }
        }

        private void shareDesktop_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                Glance.DisplayParams display = new Glance.DisplayParams();
                // Checked shares the main monitor, resolved through Glance by display name.
                // Unchecked shares only the application named below, using the display name
                // "Applications".
                if (shareDesktop.Checked == true)
                {
                    display.displayName = Glance.Visitor.GetDisplayName(Glance.Visitor.GetMainMonitor());
                    Dictionary<string, string> values = new Dictionary<string, string>
                    {
                        { "ScreenSpaceShare", "Screen Number: " }
                    };
                    values.Add("SessionKey", sessionKey);
                    TelemetryHelper.SendTelemetryHelper(ClientUtilObj, "Diagnostics", "screenshareinfo", values, TelemetryCallback);
                }
                else
                {
                    display.displayName = "Applications";
                    // Uses the current process's executable file name without its folder. For
                    // example, a module path ending in app.exe gives "app.exe".
                    display.application.names = System.IO.Path.GetFileName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
                    Dictionary<string, string> values = new Dictionary<string, string>
                    {
                        { "ScreenSpaceShare", "ScreenAppShare" }
                    };
                    values.Add("SessionKey", sessionKey);
                    TelemetryHelper.SendTelemetryHelper(ClientUtilObj, "Diagnostics", "screenshareinfo", values, TelemetryCallback);
                }
                // Applies the chosen display in one call. The telemetry above has already been
                // sent, even if this call then throws.
                Glance.Visitor.ShowDisplay(display);
            }
            catch (Exception ex)
            {
                var logger = Factory.GetInstance<ILogger>();
                logger.LogError("Error in the entire screeen share checkbox click - {0}", ex.Message);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose; finalizer calls pass
            // false and skip it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.infoLabel = new System.Windows.Forms.Label();
            this.controlButton = new System.Windows.Forms.Button();
            this.endSessionButtonAfterJoin = new System.Windows.Forms.Button();
            this.sessionKeyLabel = new System.Windows.Forms.Label();
            this.agentJoinedLabel = new System.Windows.Forms.Label();
            this.endSessionButtonBeforeJoin = new System.Windows.Forms.Button();
            this.SessionKeyPanel = new System.Windows.Forms.Panel();
            this.SessionStartPanel = new System.Windows.Forms.Panel();
            this.shareDesktop = new System.Windows.Forms.CheckBox();
            this.EndSessionPanel = new System.Windows.Forms.Panel();
            this.EndSessionOkButton = new System.Windows.Forms.Button();
            this.EndSessionLabel = new System.Windows.Forms.Label();
            this.SessionKeyPanel.SuspendLayout();
            this.SessionStartPanel.SuspendLayout();
            this.EndSessionPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // infoLabel
            // 
            this.infoLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.infoLabel.Location = new System.Drawing.Point(61, 26);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(143, 41);
            this.infoLabel.TabIndex = 0;
            this.infoLabel.Text = "Please give the agent this code:";
            this.infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // controlButton
            // 
            this.controlButton.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.controlButton.Location = new System.Drawing.Point(66, 55);
            this.controlButton.Name = "controlButton";
            this.controlButton.Size = new System.Drawing.Size(104, 37);
            this.controlButton.TabIndex = 1;
            this.controlButton.Text = "Allow Access";
            this.controlButton.UseVisualStyleBackColor = true;
            this.controlButton.Click += new System.EventHandler(this.controlButton_Click);
            // 
            // endSessionButtonAfterJoin
            // 
            this.endSessionButtonAfterJoin.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.endSessionButtonAfterJoin.Location = new System.Drawing.Point(185, 55);
            this.endSessionButtonAfterJoin.Name = "endSessionButtonAfterJoin";
            this.endSessionButtonAfterJoin.Size = new System.Drawing.Size(104, 37);
            this.endSessionButtonAfterJoin.TabIndex = 2;
            this.endSessionButtonAfterJoin.Text = "End Session";
            this.endSessionButtonAfterJoin.UseVisualStyleBackColor = true;
            this.endSessionButtonAfterJoin.Click += new System.EventHandler(this.endSessionButton_Click);
            // 
            // sessionKeyLabel
            // 
            this.sessionKeyLabel.BackColor = System.Drawing.Color.DodgerBlue;
            this.sessionKeyLabel.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sessionKeyLabel.ForeColor = System.Drawing.Color.White;
            this.sessionKeyLabel.Location = new System.Drawing.Point(81, 75);
            this.sessionKeyLabel.Name = "sessionKeyLabel";
            this.sessionKeyLabel.Size = new System.Drawing.Size(102, 42);
            this.sessionKeyLabel.TabIndex = 3;
            this.sessionKeyLabel.Text = "12345";
            this.sessionKeyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // agentJoinedLabel
            // 
            this.agentJoinedLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.agentJoinedLabel.Location = new System.Drawing.Point(89, 22);
            this.agentJoinedLabel.Name = "agentJoinedLabel";
            this.agentJoinedLabel.Size = new System.Drawing.Size(177, 18);
            this.agentJoinedLabel.TabIndex = 4;
            this.agentJoinedLabel.Text = "Agent has joined the session";
            // 
            // endSessionButtonBeforeJoin
            // 
            this.endSessionButtonBeforeJoin.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.endSessionButtonBeforeJoin.Location = new System.Drawing.Point(92, 132);
            this.endSessionButtonBeforeJoin.Name = "endSessionButtonBeforeJoin";
            this.endSessionButtonBeforeJoin.Size = new System.Drawing.Size(80, 35);
            this.endSessionButtonBeforeJoin.TabIndex = 5;
            this.endSessionButtonBeforeJoin.Text = "Close";
            this.endSessionButtonBeforeJoin.UseVisualStyleBackColor = true;
            this.endSessionButtonBeforeJoin.Click += new System.EventHandler(this.endSessionButtonBeforeJoin_Click);
            // 
            // SessionKeyPanel
            // 
            this.SessionKeyPanel.AutoSize = true;
            this.SessionKeyPanel.Controls.Add(this.sessionKeyLabel);
            this.SessionKeyPanel.Controls.Add(this.infoLabel);
            this.SessionKeyPanel.Controls.Add(this.endSessionButtonBeforeJoin);
            this.SessionKeyPanel.Location = new System.Drawing.Point(1, 2);
            this.SessionKeyPanel.Name = "SessionKeyPanel";
            this.SessionKeyPanel.Size = new System.Drawing.Size(266, 181);
            this.SessionKeyPanel.TabIndex = 6;
            // 
            // SessionStartPanel
            // 
            this.SessionStartPanel.Controls.Add(this.shareDesktop);
            this.SessionStartPanel.Controls.Add(this.agentJoinedLabel);
            this.SessionStartPanel.Controls.Add(this.controlButton);
            this.SessionStartPanel.Controls.Add(this.endSessionButtonAfterJoin);
            this.SessionStartPanel.Location = new System.Drawing.Point(0, 0);
            this.SessionStartPanel.Name = "SessionStartPanel";
            this.SessionStartPanel.Size = new System.Drawing.Size(355, 183);
            this.SessionStartPanel.TabIndex = 7;
            this.SessionStartPanel.Visible = false;
            // 
            // shareDesktop
            // 
            this.shareDesktop.AutoSize = true;
            this.shareDesktop.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.shareDesktop.Location = new System.Drawing.Point(98, 122);
            this.shareDesktop.Name = "shareDesktop";
            this.shareDesktop.Size = new System.Drawing.Size(169, 20);
            this.shareDesktop.TabIndex = 5;
            this.shareDesktop.Text = "Share your entire screen";
            this.shareDesktop.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.shareDesktop.UseVisualStyleBackColor = true;
            this.shareDesktop.CheckedChanged += new System.EventHandler(this.shareDesktop_CheckedChanged);
            // 
            // EndSessionPanel
            // 
            this.EndSessionPanel.Controls.Add(this.EndSessionOkButton);
            this.EndSessionPanel.Controls.Add(this.EndSessionLabel);
            this.EndSessionPanel.Location = new System.Drawing.Point(0, 0);
            this.EndSessionPanel.Name = "EndSessionPanel";
            this.EndSessionPanel.Size = new System.Drawing.Size(335, 76);
            this.EndSessionPanel.TabIndex = 8;
            this.EndSessionPanel.Visible = false;
            // 
            // EndSessionOkButton
            // 
            this.EndSessionOkButton.Location = new System.Drawing.Point(131, 47);
            this.EndSessionOkButton.Name = "EndSessionOkButton";
            this.EndSessionOkButton.Size = new System.Drawing.Size(75, 23);
            this.EndSessionOkButton.TabIndex = 1;
            this.EndSessionOkButton.Text = "OK";
            this.EndSessionOkButton.UseVisualStyleBackColor = true;
            this.EndSessionOkButton.Click += new System.EventHandler(this.EndSessionOkButton_Click);
            // 
            // EndSessionLabel
            // 
            this.EndSessionLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.EndSessionLabel.Location = new System.Drawing.Point(5, 11);
            this.EndSessionLabel.Name = "EndSessionLabel";
            this.EndSessionLabel.Size = new System.Drawing.Size(327, 33);
            this.EndSessionLabel.TabIndex = 0;
            this.EndSessionLabel.Text = "Session Ended";
            this.EndSessionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ScreenShareHost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(415, 184);
            this.ControlBox = false;
            this.Controls.Add(this.SessionStartPanel);
            this.Controls.Add(this.EndSessionPanel);
            this.Controls.Add(this.SessionKeyPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScreenShareHost";
            this.Text = "SmartLook";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ScreenShareHost_FormClosing);
            this.SessionKeyPanel.ResumeLayout(false);
            this.SessionStartPanel.ResumeLayout(false);
            this.SessionStartPanel.PerformLayout();
            this.EndSessionPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
