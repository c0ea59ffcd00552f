using FastReport.Utils;

namespace FastReport.Cloud.StorageClient.Dropbox
{
    /// <summary>
    /// Where the Dropbox client sends its requests. An empty address takes the one set in the
    /// configuration file (Dropbox item, ServiceUrl), else the Dropbox service.
    /// </summary>
    public class DropboxStorageConfig
    {
        public const string DefaultServiceUrl = "https://api.dropbox.com";

        public string ServiceUrl { get; private set; }

        public DropboxStorageConfig(string serviceUrl)
        {
            if (string.IsNullOrEmpty(serviceUrl))
                serviceUrl = Config.Root.FindItem("Dropbox").GetProp("ServiceUrl");
            if (string.IsNullOrEmpty(serviceUrl))
                serviceUrl = DefaultServiceUrl;
            ServiceUrl = serviceUrl.TrimEnd('/');
        }
    }
}
