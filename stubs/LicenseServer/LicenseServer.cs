// Stand-in for the SIMO licensing service (not available here). It listens on 127.0.0.1 and answers
// every GET /check/<id> with that id and a refused licence. It always refuses: nothing makes it answer
// a valid licence.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace LicenseServer
{
    /// <summary>
    /// The licensing stand-in, listening on one port of this machine.
    /// </summary>
    public class LicenseServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<string> _requests = new List<string>();

        /// <summary>
        /// The address to set in ALRADOR_LICENSE_URL.
        /// </summary>
        public string Url { get; }

        /// <summary>
        /// The user ids asked for so far, oldest first.
        /// </summary>
        public List<string> Requests
        {
            get { lock (_requests) return new List<string>(_requests); }
        }

        public LicenseServer(int port)
        {
            Url = "http://127.0.0.1:" + port + "/check/";
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            var response = context.Response;
            if (context.Request.HttpMethod == "GET" && path.StartsWith("/check/"))
            {
                string id = Uri.UnescapeDataString(path.Substring("/check/".Length));
                lock (_requests) _requests.Add(id);
                var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { License_id = id, Valid = false, Valid_to = " -- " }));
                response.ContentType = "application/json; charset=utf-8";
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            else
                response.StatusCode = 404;
            response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        /// <summary>
        /// Runs the stand-in until the process is stopped: LicenseServer.exe [port], 8765 by default.
        /// </summary>
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            using (var server = new LicenseServer(port))
            {
                Console.WriteLine("Licence service stand-in (refuses every licence) on " + server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
