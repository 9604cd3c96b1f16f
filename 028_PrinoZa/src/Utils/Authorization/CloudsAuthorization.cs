using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace PrinoZa.Utils.Authorization
{
    public static class CloudsAuthorization
    {
        static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Posts the form body (code, verifier, client and grant) to the token endpoint and reads the
        /// tokens from its JSON answer. Null when the request fails or the answer carries no access
        /// token.
        /// </summary>
        public static async Task<AuthorizationTokensModel> PerformCodeExchange(string body, string tokenEndpoint)
        {
            try
            {
                var content = new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded");
                using (var response = await client.PostAsync(tokenEndpoint, content))
                {
                    if (!response.IsSuccessStatusCode)
                        return null;
                    var json = JObject.Parse(await response.Content.ReadAsStringAsync());
                    var accessToken = (string)json["access_token"];
                    if (string.IsNullOrEmpty(accessToken))
                        return null;
                    return new AuthorizationTokensModel
                    {
                        AccessToken = accessToken,
                        RefreshToken = (string)json["refresh_token"],
                        IdToken = (string)json["id_token"],
                        ExpirationTime = DateTime.Now.AddSeconds((double?)json["expires_in"] ?? 0)
                    };
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
