// Stand-in for the cloud logging service that CLSClientLibrary posts its records to.
// It accepts form-encoded POSTs on a port of this machine and appends each accepted record to a log file.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace CloudLoggingService
{
    public class LoggingServer
    {
        private static readonly string[] RequiredFields = { "appname", "appcontext", "message", "messagetype", "token" };
        private readonly HttpListener m_listener = new HttpListener();
        private readonly string m_logPath;
        private readonly string m_header;
        private readonly string m_headerValue;
        private readonly object m_lock = new object();

        public LoggingServer(int port, string logPath, string header = null, string headerValue = null)
        {
            m_logPath = logPath;
            m_header = header;
            m_headerValue = headerValue;
            m_listener.Prefixes.Add($"http://+:{port}/");
        }

        public void Start()
        {
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            m_listener.Close();
        }

        private void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            string failure = Check(context.Request, body);
            if (failure == null)
            {
                lock (m_lock)
                {
                    File.AppendAllText(m_logPath, HttpUtility.UrlDecode(body).Replace("\r", " ").Replace("\n", " ") + Environment.NewLine);
                }
            }
            context.Response.StatusCode = failure == null ? 200 : 400;
            var answer = Encoding.UTF8.GetBytes(failure ?? "Status Tracking Succeeded");
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }

        private string Check(HttpListenerRequest request, string body)
        {
            if (request.HttpMethod != "POST")
                return "Status Tracking Failed: POST expected";
            if (m_header != null && request.Headers[m_header] != m_headerValue)
                return $"Status Tracking Failed: header {m_header} missing or wrong";
            var fields = HttpUtility.ParseQueryString(body);
            foreach (var name in RequiredFields)
            {
                if (string.IsNullOrEmpty((fields[name] ?? string.Empty).Trim('"')))
                    return $"Status Tracking Failed: {name} missing";
            }
            return null;
        }
    }
}
