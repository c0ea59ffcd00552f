// STUB: stand-in for the Dropbox service (its OAuth 1.0 and file upload HTTP interface), which can't be had here.
// An HttpListener on 127.0.0.1 that knows one application (key and secret) and:
//   POST /1/oauth/request_token  -> a new request token ("oauth_token_secret=..&oauth_token=..")
//   GET  /1/oauth/authorize?oauth_token=T -> marks T as allowed (what the user's consent does at Dropbox)
//   POST /1/oauth/access_token   -> trades an allowed request token for an access token
//   PUT  /1/files_put/auto/NAME  -> stores the body as NAME in its folder
// Every call but authorize must carry an OAuth PLAINTEXT Authorization header with the application's key and
// the right signature (appSecret&tokenSecret); a missing or wrong one gets 401 and nothing is stored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs
{
    public sealed class DropboxStub : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string appKey;
        private readonly string appSecret;
        private readonly Dictionary<string, string> requestTokens = new Dictionary<string, string>();
        private readonly HashSet<string> allowedTokens = new HashSet<string>();
        private readonly Dictionary<string, string> accessTokens = new Dictionary<string, string>();
        private readonly Thread thread;

        /// <summary>The folder the uploaded files are stored in.</summary>
        public string Folder { get; }

        /// <summary>The base address to give the client, e.g. http://127.0.0.1:50123.</summary>
        public string Url { get; }

        public DropboxStub(string folder, string appKey, string appSecret, int port = 0)
        {
            Folder = folder;
            this.appKey = appKey;
            this.appSecret = appSecret;
            Directory.CreateDirectory(folder);
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        private void Serve()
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
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Answer(context, 500, e.Message);
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            byte[] body;
            using (MemoryStream ms = new MemoryStream())
            {
                request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            lock (this)
            {
                if (request.HttpMethod == "GET" && path == "/1/oauth/authorize")
                {
                    string token = request.QueryString["oauth_token"];
                    if (token == null || !requestTokens.ContainsKey(token))
                    {
                        Answer(context, 400, "unknown request token");
                        return;
                    }
                    // The token is allowed at once, with no sign-in or consent page, whereas at
                    // Dropbox the user must sign in and approve the application before the request
                    // token can be traded.
                    allowedTokens.Add(token);
                    Answer(context, 200, "<html><body>Access allowed.</body></html>");
                    return;
                }
                Dictionary<string, string> oauth = ParseAuthorization(request.Headers["Authorization"]);
                string tokenKey;
                oauth.TryGetValue("oauth_token", out tokenKey);
                if (request.HttpMethod == "POST" && path == "/1/oauth/request_token")
                {
                    if (!Signed(oauth, ""))
                    {
                        Answer(context, 401, "bad signature");
                        return;
                    }
                    string key = NewToken();
                    string secret = NewToken();
                    requestTokens[key] = secret;
                    Answer(context, 200, "oauth_token_secret=" + secret + "&oauth_token=" + key);
                    return;
                }
                if (request.HttpMethod == "POST" && path == "/1/oauth/access_token")
                {
                    if (tokenKey == null || !requestTokens.ContainsKey(tokenKey) || !allowedTokens.Contains(tokenKey)
                        || !Signed(oauth, requestTokens[tokenKey]))
                    {
                        Answer(context, 401, "request token not allowed");
                        return;
                    }
                    requestTokens.Remove(tokenKey);
                    allowedTokens.Remove(tokenKey);
                    string key = NewToken();
                    string secret = NewToken();
                    accessTokens[key] = secret;
                    // The uid is always 1 here, whereas Dropbox returns the id of the user who
                    // allowed the application.
                    Answer(context, 200, "oauth_token_secret=" + secret + "&oauth_token=" + key + "&uid=1");
                    return;
                }
                const string uploadPath = "/1/files_put/auto/";
                if ((request.HttpMethod == "PUT" || request.HttpMethod == "POST") && path.StartsWith(uploadPath))
                {
                    if (tokenKey == null || !accessTokens.ContainsKey(tokenKey) || !Signed(oauth, accessTokens[tokenKey]))
                    {
                        Answer(context, 401, "invalid access token");
                        return;
                    }
                    // Only the last segment of the path is kept, so every upload lands directly in
                    // Folder whatever folders its path names, unlike Dropbox, which stores the
                    // file under its full path.
                    string name = Path.GetFileName(Uri.UnescapeDataString(path.Substring(uploadPath.Length)));
                    if (name.Length == 0)
                    {
                        Answer(context, 400, "no file name");
                        return;
                    }
                    File.WriteAllBytes(Path.Combine(Folder, name), body);
                    // The reply carries only path and bytes, far fewer metadata fields than the
                    // JSON Dropbox returns for an upload.
                    Answer(context, 200, "{\"path\": \"/" + name + "\", \"bytes\": " + body.Length + "}");
                    return;
                }
            }
            Answer(context, 404, "not found");
        }

        private bool Signed(Dictionary<string, string> oauth, string tokenSecret)
        {
            string key, signature;
            return oauth.TryGetValue("oauth_consumer_key", out key) && key == appKey
                && oauth.TryGetValue("oauth_signature", out signature)
                && signature == Uri.EscapeDataString(appSecret) + "&" + Uri.EscapeDataString(tokenSecret);
        }

        private static Dictionary<string, string> ParseAuthorization(string header)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (header == null || !header.StartsWith("OAuth "))
                return result;
            foreach (string part in header.Substring(6).Split(','))
            {
                int i = part.IndexOf('=');
                if (i < 0)
                    continue;
                result[part.Substring(0, i).Trim()] = Uri.UnescapeDataString(part.Substring(i + 1).Trim().Trim('"'));
            }
            return result;
        }

        private static string NewToken()
        {
            return Guid.NewGuid().ToString("N");
        }

        private static void Answer(HttpListenerContext context, int status, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.OutputStream.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }

        /// <summary>Runs the stand-in by hand: DropboxStub.exe folder [port] [appKey appSecret]; Enter stops it.</summary>
        public static void Main(string[] args)
        {
            string folder = args.Length > 0 ? args[0] : "dropbox-files";
            int port = args.Length > 1 ? int.Parse(args[1]) : 0;
            string key = args.Length > 3 ? args[2] : "appkey";
            string secret = args.Length > 3 ? args[3] : "appsecret";
            using (DropboxStub stub = new DropboxStub(folder, key, secret, port))
            {
                Console.WriteLine("Dropbox stand-in at " + stub.Url + ", files in " + Path.GetFullPath(folder) + " (app key " + key + "); Enter stops it.");
                Console.ReadLine();
            }
        }
    }
}
