/*
 * Tokens from a code exchange; ExpirationTime is a local clock time, not seconds.
 */
using System;

namespace PrinoZa.Utils.Authorization
{
    public class AuthorizationTokensModel
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string IdToken { get; set; }
        public DateTime ExpirationTime { get; set; }
    }
}
