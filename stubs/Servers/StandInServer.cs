// Stand-in for the outside servers: an HTTP listener on 127.0.0.1 that hands each request
// to the stand-in registered for its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace StandIns
{
    public static class StandInServer
    {
        private static readonly Dictionary<string, Func<HttpListenerRequest, string, string>> Routes = new Dictionary<string, Func<HttpListenerRequest, string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Registers the handler of one path: it gets the request and its body, and returns the answer.</summary>
        public static void Map(string path, Func<HttpListenerRequest, string, string> handler)
        {
            lock (Routes)
            {
                Routes[path] = handler;
            }
        }

        /// <summary>Starts listening on http://127.0.0.1:port/ in the background.</summary>
        public static HttpListener Start(int port)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    ThreadPool.QueueUserWorkItem(_ => Answer(context));
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext context)
        {
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            Func<HttpListenerRequest, string, string> handler;
            lock (Routes)
            {
                Routes.TryGetValue(context.Request.Url.AbsolutePath, out handler);
            }
            string answer = handler == null ? null : handler(context.Request, body);
            context.Response.StatusCode = answer == null ? 404 : 200;
            context.Response.ContentType = "application/json; charset=utf-8";
            byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "");
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
