// Stand-in support: the HTTP port on 127.0.0.1 that the stand-in firmware and WMS servers listen
// on, in place of their servers on the internet.
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Devices
{
    /// <summary>
    /// Answers each HTTP request on 127.0.0.1 on its own task, printing one line for each.
    /// </summary>
    public abstract class HttpDevice : IDisposable
    {
        private readonly HttpListener _Listener = new HttpListener();
        private readonly string _Name;
        private readonly TextWriter _Log;

        /// <summary>
        /// A server named in its printed lines, on the given port.
        /// </summary>
        protected HttpDevice(string name, int port, TextWriter log)
        {
            _Name = name;
            _Log = TextWriter.Synchronized(log);
            Port = port;
            _Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        /// <summary>
        /// The port listened on.
        /// </summary>
        public int Port { get; }

        /// <summary>
        /// Starts listening and answering.
        /// </summary>
        public void Start()
        {
            _Listener.Start();
            Print("listening on http://127.0.0.1:" + Port + "/");
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops listening, as a server that goes down.
        /// </summary>
        public void Dispose()
        {
            _Listener.Close();
        }

        /// <summary>
        /// Fills the response to one request.
        /// </summary>
        protected abstract void Answer(HttpListenerRequest request, HttpListenerResponse response);

        /// <summary>
        /// Prints one line, headed by the server's name.
        /// </summary>
        protected void Print(string line)
        {
            _Log.WriteLine(_Name + ": " + line);
        }

        /// <summary>
        /// Sends the bytes with the status and content type.
        /// </summary>
        protected static void Reply(HttpListenerResponse response, int status, string contentType, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }

        private void Accept()
        {
            while (_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _Listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                Task.Run(() =>
                {
                    Print(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery);
                    try
                    {
                        Answer(context.Request, context.Response);
                    }
                    catch (Exception e) when (e is HttpListenerException || e is IOException)
                    {
                        Print("answer failed: " + e.Message);
                    }
                    finally
                    {
                        context.Response.Close();
                    }
                });
            }
        }
    }
}
