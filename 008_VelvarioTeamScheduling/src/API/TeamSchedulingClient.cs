using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Velvario.TeamScheduling.API.Models;
using Newtonsoft.Json;

namespace Velvario.TeamScheduling.API
{
    class TeamSchedulingClient
    {
        // shared http client
        readonly static HttpClient m_HttpClient = new HttpClient();

        // api endpoints
        static readonly string LiveApiEndpoint = SolroTro.src.TgfUrls.Ups("https://service.example/ups/api/TeamScheduling/GetUpdates");
        /// <summary>
        /// Chosen on each request, so changing the beta setting applies to the next poll.
        /// </summary>
        const string BetaApiEndpoint = "https://service.example/upsbeta/api/TeamScheduling/GetUpdates";

        /// <summary>
        /// Returns the correct api endpoint.
        /// </summary>
        /// <returns></returns>
        static string GetApiEndpoint()
        {
            bool useBeta = TeamSchedulingAppInterop.GetUseBetaServices();

            if (useBeta)
                return BetaApiEndpoint;

            return LiveApiEndpoint;
        }

        /// <summary>
        /// Invokes team scheduling api.
        /// </summary>
        public async static Task<UpdateResponse[]> GetTeamSchedulingUpdates(string[] currentProjectIds, DateTime lastUpdate)
        {
            // ack all access from current user
            var email = TeamSchedulingAppInterop.GetUpsEmail();
            var token = TeamSchedulingAppInterop.GetUpsToken();

            // Missing credentials give an empty update list, which SetTeamSchedulingData treats as
            // no change.
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(token))
            {
                // not logged in, don't waste the server's time
                return new UpdateResponse[0];
            }

            // create request body (json)
            var request = new GetUpdatesRequest
            {
                Email = email,
                Token = token,
                LastUpdate = lastUpdate,
                CurrentFileIds = currentProjectIds
            };

            // Newtonsoft serializes DateTime.MinValue too, so a first call sends the minimum date
            // as LastUpdate.
            var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

            // do request
            var postTask = await m_HttpClient.PostAsync(GetApiEndpoint(), content);
            // Throws on a non-success status; the caller swallows the exception and retries on the
            // next poll.
            postTask.EnsureSuccessStatusCode();

            // parse result
            var resultString = await postTask.Content.ReadAsStringAsync();

            // convert to object
            var updates = JsonConvert.DeserializeObject<UpdateResponse[]>(resultString);

            return updates;
        }
    }
}
