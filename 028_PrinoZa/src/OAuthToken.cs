/*
 * Holds an access token, a refresh token and an expiration time.
 */
using System;

namespace PrinoZa
{
    public class OAuthToken
    {
        public string access_token;
        public string refresh_token;
        public DateTime expiration_time;
    }
}
