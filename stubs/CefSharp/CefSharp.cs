// Stand-in for the CefSharp browser, whose packages are Windows-only: it renders no page.
// Cef only records that it was initialized, and ChromiumWebBrowser keeps the address it is given and shows it as text.
using System.Windows.Forms;

namespace CefSharp
{
    public enum LogSeverity
    {
        Default = 0,
        Error = 4,
    }

    public class CefSettings
    {
        public LogSeverity LogSeverity { get; set; }
    }

    public static class CefSharpSettings
    {
        public static bool ShutdownOnExit { get; set; } = true;
    }

    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        public static bool Initialize(CefSettings settings)
        {
            IsInitialized = true;
            return true;
        }
    }
}

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Label
    {
        public ChromiumWebBrowser(string address)
        {
            Load(address);
        }

        public string Address { get; private set; }

        public void Load(string url)
        {
            Address = url;
            Text = url;
        }
    }
}
