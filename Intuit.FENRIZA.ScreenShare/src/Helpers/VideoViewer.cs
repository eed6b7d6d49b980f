using CefSharp.WinForms;
using System.Windows.Forms;

namespace Intuit.FENRIZA.ScreenShare.Helpers
{
    /// <summary>
    /// The agent's HD video window.
    /// </summary>
    public class VideoViewer : Form
    {
        private readonly ScreenShareHost host;
        private readonly ChromiumWebBrowser browser;
        private bool sessionEnded = false;

        public VideoViewer(ScreenShareHost host)
        {
            this.host = host;
            browser = new ChromiumWebBrowser(string.Empty) { Dock = DockStyle.Fill };
            Controls.Add(browser);
            Text = "SmartLook™ Agent Video";
            Icon = host.Icon;
            ClientSize = new System.Drawing.Size(640, 480);
            FormClosing += VideoViewer_FormClosing;
        }

        public void LoadURL(string url)
        {
            browser.Load(url);
            Show();
        }

        /// <summary>
        /// Closes the window when the agent's side ends the video.
        /// </summary>
        public void SessionEnded()
        {
            sessionEnded = true;
            Close();
        }

        private void VideoViewer_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closed by the user: the host leaves the video session.
            if (!sessionEnded)
            {
                host.VideoViewerClosing();
            }
        }
    }
}
