namespace PrinoZa
{
    /// <summary>
    /// The endpoints and application keys a consumer signs in with.
    /// </summary>
    public class OAuthServiceConfig
    {
        public string authorizeUri;
        public string tokenUri;
        public string redirectUri;
        public string appKey;
        public string appSecret;
        public string scope;
    }
}
