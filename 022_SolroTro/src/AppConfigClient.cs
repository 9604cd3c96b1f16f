/*
 * Fetches the app configuration for a platform from the endpoint's base address through one
 * long-lived HttpClient. The platform goes in the query string and the JSON reply becomes an
 * AppConfigModel. An empty endpoint, a failing status, a timeout or a parse error is swallowed and
 * ends in null. Dispose releases the HttpClient.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using SolroTro.src.Models.AppConfig;

namespace SolroTro.src
{
    public sealed class AppConfigClient: IDisposable
    {
        private readonly HttpClient _httpClient;
        public const string GetAppConfigApiEndpoint = "AppConfig/GetAppConfig";

        public AppConfigClient(TimeSpan? timeout = null)
        {
            // The timeout defaults to 30 seconds when none is given.
            _httpClient = new HttpClient
            {
                BaseAddress = new Uri(TgfUrls.UpsApiEndpoint),
                Timeout = timeout ?? TimeSpan.FromSeconds(30)
            };
        }

        public async Task<AppConfigModel?> GetAppConfigAsync(string platform)
        {
            try
            {
                if (string.IsNullOrEmpty(TgfUrls.UpsApiEndpoint))
                    throw new NullReferenceException(nameof(TgfUrls.UpsApiEndpoint));

                // ParseQueryString(string.Empty) gives an empty, writable collection whose
                // ToString URL-encodes values, e.g. "Platform=HppSite".
                NameValueCollection queryParams = HttpUtility.ParseQueryString(string.Empty);
                queryParams["Platform"] = platform;
                var uriBuilder = new UriBuilder(Path.Combine(TgfUrls.UpsApiEndpoint, GetAppConfigApiEndpoint))
                {
                    Query = queryParams.ToString()
                };
                using var response = await _httpClient.GetAsync(uriBuilder.ToString());

                // A non-success status throws here and reaches the empty catch, so it also returns
                // null.
                response.EnsureSuccessStatusCode();
                var responseContent = await response.Content.ReadAsStringAsync();
                var appConfigModel = JsonConvert.DeserializeObject<AppConfigModel>(responseContent);
                return appConfigModel;
            }
            catch (Exception)
            {
            }
            return null;
        }

        public void Dispose()
        {
            _httpClient?.Dispose();
        }
    }
}
