using System;
using System.IO;
using System.Net;
using System.Text;
using FastReport.Cloud.OAuth;
using FastReport.Export;

namespace FastReport.Cloud.StorageClient.Dropbox
{
    /// <summary>
    /// Saves reports to Dropbox over its HTTP interface with OAuth 1.0 (PLAINTEXT signatures):
    /// a request token, the user's consent at the authorization page, an access token, then file
    /// uploads signed with it.
    /// </summary>
    public class DropboxStorageClient
    {
        private DropboxStorageConfig config;
        private Token requestToken;

        public AppInfo AppInfo { get; set; }

        public Token AccessToken { get; set; }

        public bool IsUserAuthorized { get; set; }

        public CloudProxySettings ProxySettings { get; set; }

        public DropboxStorageClient(AppInfo appInfo, DropboxStorageConfig config)
        {
            AppInfo = appInfo;
            this.config = config;
        }

        /// <summary>Gets a request token and returns the page where the user gives access with it.</summary>
        public string GetAuthorizationUrl()
        {
            requestToken = ParseToken(Send("POST", "/1/oauth/request_token", null, null));
            return config.ServiceUrl + "/1/oauth/authorize?oauth_token=" + Uri.EscapeDataString(requestToken.TokenKey);
        }

        /// <summary>Trades the request token the user gave access to for an access token.</summary>
        public Token GetAccessToken()
        {
            if (requestToken == null)
                throw new InvalidOperationException("No request token: get the authorization URL first.");
            AccessToken = ParseToken(Send("POST", "/1/oauth/access_token", requestToken, null));
            requestToken = null;
            return AccessToken;
        }

        /// <summary>
        /// Uploads the report, run through the export (or as a report file when export is null), as
        /// a file named after the report. The report is prepared first if it has no prepared pages.
        /// </summary>
        public bool SaveReport(Report report, ExportBase export)
        {
            if (AccessToken == null)
                throw new InvalidOperationException("No access token.");
            string name = Path.GetFileNameWithoutExtension(report.FileName);
            if (string.IsNullOrEmpty(name))
                name = "Report";
            byte[] data;
            using (MemoryStream stream = new MemoryStream())
            {
                if (export == null)
                {
                    report.Save(stream);
                    name += ".frx";
                }
                else
                {
                    if (report.PreparedPages.Count == 0)
                        report.Prepare();
                    export.Export(report, stream);
                    name += export.GetFileExtension();
                }
                data = stream.ToArray();
            }
            Send("PUT", "/1/files_put/auto/" + Uri.EscapeDataString(name) + "?overwrite=true", AccessToken, data);
            return true;
        }

        private string Send(string method, string path, Token token, byte[] body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(config.ServiceUrl + path);
            request.Method = method;
            if (ProxySettings != null)
                request.Proxy = ProxySettings.CreateProxy();
            request.Headers[HttpRequestHeader.Authorization] = GetAuthorizationHeader(token);
            if (body == null)
                body = new byte[0];
            request.ContentType = "application/octet-stream";
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }

        private string GetAuthorizationHeader(Token token)
        {
            StringBuilder sb = new StringBuilder("OAuth oauth_version=\"1.0\", oauth_signature_method=\"PLAINTEXT\"");
            sb.Append(", oauth_consumer_key=\"").Append(Uri.EscapeDataString(AppInfo.Key)).Append('"');
            if (token != null)
                sb.Append(", oauth_token=\"").Append(Uri.EscapeDataString(token.TokenKey)).Append('"');
            // PLAINTEXT: the two secrets, each escaped, joined by '&' and escaped once more
            string signature = Uri.EscapeDataString(AppInfo.Secret) + "&" + (token != null ? Uri.EscapeDataString(token.TokenSecret) : "");
            sb.Append(", oauth_signature=\"").Append(Uri.EscapeDataString(signature)).Append('"');
            return sb.ToString();
        }

        /// <summary>Reads a form-encoded answer "oauth_token=..&amp;oauth_token_secret=..".</summary>
        private static Token ParseToken(string answer)
        {
            string key = null;
            string secret = null;
            foreach (string pair in answer.Split('&'))
            {
                int i = pair.IndexOf('=');
                if (i < 0)
                    continue;
                string value = Uri.UnescapeDataString(pair.Substring(i + 1));
                switch (pair.Substring(0, i))
                {
                    case "oauth_token": key = value; break;
                    case "oauth_token_secret": secret = value; break;
                }
            }
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(secret))
                throw new WebException("The answer holds no token: " + answer);
            return new Token(key, secret);
        }
    }
}
