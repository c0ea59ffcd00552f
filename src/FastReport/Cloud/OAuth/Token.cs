namespace FastReport.Cloud.OAuth
{
    /// <summary>
    /// An OAuth 1.0 token: the key sent with each request and the secret that signs it.
    /// </summary>
    public class Token
    {
        public string TokenKey { get; private set; }

        public string TokenSecret { get; private set; }

        public Token(string tokenKey, string tokenSecret)
        {
            TokenKey = tokenKey;
            TokenSecret = tokenSecret;
        }
    }
}
