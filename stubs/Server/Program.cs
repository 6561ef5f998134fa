// Stand-in server (see stubs/README.md): one process on 127.0.0.1 for the hot-update server, the account API and the game sockets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Server
{
    /// <summary>
    /// HTTP on 127.0.0.1:port: hot_ver.php and GETs go to HotUpdate, other POSTs to AccountApi.
    /// </summary>
    public class HttpServer
    {
        static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        HttpListener listener = new HttpListener();
        public HotUpdate Hot;
        public AccountApi Api = new AccountApi();

        public static string Json(object o)
        {
            return JsonSerializer.Serialize(o, jsonOptions);
        }

        public static HttpServer Start(int port, string folder)
        {
            HttpServer s = new HttpServer();
            string root = string.Format("http://127.0.0.1:{0}/", port);
            s.Hot = new HotUpdate(Path.GetFullPath(folder), root);
            s.listener.Prefixes.Add(root);
            s.listener.Start();
            Task.Run(s.Loop);
            return s;
        }

        public void Stop()
        {
            listener.Close();
        }

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); } catch { return; }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            string path = Uri.UnescapeDataString(req.Url.AbsolutePath), type = "application/json";
            byte[] body = null;
            int code = 200;
            try
            {
                if (path.EndsWith("/hot_ver.php"))
                    body = Encoding.UTF8.GetBytes(Hot.HotVer(req.QueryString["hottype"], req.QueryString["packetid"]));
                else if (req.HttpMethod == "POST")
                    body = Encoding.UTF8.GetBytes(Api.Answer(AccountApi.ParseForm(req.ContentType, new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd())));
                else
                    body = Hot.Get(path, out type);
                if (body == null)
                {
                    code = 404;
                    type = "text/plain";
                    body = Encoding.UTF8.GetBytes("not found");
                }
            }
            catch (Exception e)
            {
                code = 500;
                type = "text/plain";
                body = Encoding.UTF8.GetBytes(e.Message);
            }
            Console.WriteLine("[server] {0} {1} -> {2}", req.HttpMethod, req.Url.PathAndQuery, code);
            try
            {
                ctx.Response.StatusCode = code;
                ctx.Response.ContentType = type;
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
            catch { }
        }
    }

    public static class ServerProgram
    {
        static int Main(string[] args)
        {
            int http = 8090;
            string folder = "served";
            List<int> games = new List<int>();
            for (int i = 0; i < args.Length; i += 2)
            {
                string val = i + 1 < args.Length ? args[i + 1] : null;
                if (val != null && args[i] == "--http") http = int.Parse(val);
                else if (val != null && args[i] == "--serve") folder = val;
                else if (val != null && args[i] == "--game") games.Add(int.Parse(val));
                else
                {
                    Console.Error.WriteLine("usage: Server --http <port> --serve <folder> [--game <port>]...");
                    return 2;
                }
            }
            HttpServer.Start(http, folder);
            foreach (int p in games)
                GameSocketServer.Start(p);
            Console.WriteLine("server ready: http 127.0.0.1:{0} serving {1}, game ports {2}", http, Path.GetFullPath(folder), string.Join(",", games));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
