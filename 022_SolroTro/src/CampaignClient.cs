/*
 * Posts the user's email and token as JSON to the campaign-details portal endpoint and
 * deserializes the reply into a CampaignDetailsForTeamResponse. It does this in an async form and
 * a blocking form that follow the same steps. Each call creates and disposes its own HttpClient,
 * with the timeout taken from the constructor. Both return null when either argument is null, when
 * the status is not a success, or when any exception is thrown.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using SolroTro.src.Models;
using Newtonsoft.Json;
using System.Text;

namespace SolroTro.src
{
    public class CampaignClient
    {
        private readonly string _apiUrl = TgfUrls.Ups("https://www.project-planner.example/ups/api/");
        /// <summary>
        /// Timeout in seconds; zero or less leaves HttpClient's default timeout in place.
        /// </summary>
        private int _timeOutInSeconds = 0;

        public CampaignClient(
            string? apiUrl = null,
            int timeOutInSeconds = 5)
        {
            if (apiUrl != null)
            {
                _apiUrl = apiUrl;
                // Ordinal check that appends a trailing slash, so "…/api" becomes "…/api/" and
                // relative paths combine under it.
                if (!_apiUrl.EndsWith("/", StringComparison.Ordinal))
                {
                    _apiUrl += "/";
                }
            }

            _timeOutInSeconds = timeOutInSeconds;
        }

        public async Task<CampaignDetailsForTeamResponse?> GetCampaignBannerInfoAsync(string email, string token)
        {
            try
            {
                using var httpClient = new HttpClient();
                if (_timeOutInSeconds > 0)
                    httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);

                // A null email or token skips the request and falls through to the null return.
                if (email != null && token != null)
                {
                    var requestBody = new { Email = email, Token = token };
                    var json = JsonConvert.SerializeObject(requestBody);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");
                    var response = await httpClient.PostAsync(TgfUrls.Portal.GetCampaignDetailsForTeam, content);

                    if (response.IsSuccessStatusCode)
                    {
                        string responseString = response.Content.ReadAsStringAsync().Result;
                        var campaignDetails = JsonConvert.DeserializeObject<CampaignDetailsForTeamResponse>(responseString);
                        return campaignDetails;
                    }
                        
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public CampaignDetailsForTeamResponse? GetCampaignBannerInfo(string email, string token)
        {
            try
            {
                using var httpClient = new HttpClient();
                if (_timeOutInSeconds > 0)
                    httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);

                if (email != null && token != null)
                {
                    var requestBody = new { Email = email, Token = token };
                    var json = JsonConvert.SerializeObject(requestBody);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");
                    // Blocking on Result wraps a request failure or timeout in an
                    // AggregateException, which the catch below also turns into null.
                    var response = httpClient.PostAsync(TgfUrls.Portal.GetCampaignDetailsForTeam, content).Result;

                    if (response.IsSuccessStatusCode)
                    {
                        string responseString = response.Content.ReadAsStringAsync().Result;
                        var campaignDetails = JsonConvert.DeserializeObject<CampaignDetailsForTeamResponse>(responseString);
                        return campaignDetails;
                    }

                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
