using System.Net;

namespace FastReport.Cloud.StorageClient
{
    /// <summary>The kind of proxy server a cloud storage client goes through.</summary>
    public enum ProxyType
    {
        Http
    }

    /// <summary>
    /// The proxy server a cloud storage client sends its requests through; the credentials are used
    /// when a user name is given.
    /// </summary>
    public class CloudProxySettings
    {
        public ProxyType ProxyType { get; private set; }
        public string Server { get; private set; }
        public int Port { get; private set; }
        public string Username { get; private set; }
        public string Password { get; private set; }

        public CloudProxySettings(ProxyType proxyType, string server, int port, string username, string password)
        {
            ProxyType = proxyType;
            Server = server;
            Port = port;
            Username = username;
            Password = password;
        }

        internal IWebProxy CreateProxy()
        {
            WebProxy proxy = Port > 0 ? new WebProxy(Server, Port) : new WebProxy(Server);
            if (!string.IsNullOrEmpty(Username))
                proxy.Credentials = new NetworkCredential(Username, Password);
            return proxy;
        }
    }
}
