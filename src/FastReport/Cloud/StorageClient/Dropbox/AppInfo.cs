namespace FastReport.Cloud.StorageClient.Dropbox
{
    /// <summary>The application's key and secret, as registered with Dropbox.</summary>
    public class AppInfo
    {
        public string Key { get; set; }

        public string Secret { get; set; }

        public AppInfo(string key, string secret)
        {
            Key = key;
            Secret = secret;
        }
    }
}
