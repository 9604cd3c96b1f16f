/*
 * Posts JSON requests about the subprojects of master projects to the account service and reads
 * the JSON replies. All three public calls go through Post, which builds a new HttpClient for each
 * call and swallows every exception. GetSubprojectsInfo and SaveSubscriptionInfo block on its
 * task; ShouldRefreshSubprojects awaits it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SolroTro.src.Models.Subprojects;

namespace SolroTro.src
{
    /// <summary>
    /// Keeps the account service informed of the cloud subprojects of master projects. Every
    /// failure, a non-success status included, gives null (false for a save).
    /// </summary>
    public sealed class MasterSubprojectsClient
    {
        private const string GetSubprojectsInfoPath = "MasterSubprojects/GetSubprojectsInfo";
        private const string SaveSubprojectsInfoPath = "MasterSubprojects/SaveSubprojectsInfo";
        private const string ShouldRefreshSubprojectsPath = "MasterSubprojects/ShouldRefreshSubprojects";

        /// <summary>
        /// This default goes through TgfUrls.Ups, so it moves to VELVARIO_UPS_URL when that is set.
        /// It ignores the beta choice made by TgfUrls.Initialize.
        /// </summary>
        private readonly string m_ApiUrl = TgfUrls.Ups("https://www.service-host.example/ups/api/");
        private int m_TimeOutInSeconds;

        public MasterSubprojectsClient(string apiUrl = null, int timeOutInSeconds = 0)
        {
            if (apiUrl != null)
            {
                this.m_ApiUrl = apiUrl;
                // Paths are appended with plain concatenation, so a base given without a trailing
                // '/' gets one; otherwise '.../api' and the path would run together.
                if (!m_ApiUrl.EndsWith("/", StringComparison.Ordinal))
                {
                    m_ApiUrl += "/";
                }
            }

            this.m_TimeOutInSeconds = timeOutInSeconds;
        }

        public List<SubprojectInfoResponse> GetSubprojectsInfo(GetSubprojectsInfoRequest request)
        {
            return Post<List<SubprojectInfoResponse>>(GetSubprojectsInfoPath, request).Result;
        }

        public bool SaveSubscriptionInfo(SaveSubprojectsInfoRequest request)
        {
            return Post<bool>(SaveSubprojectsInfoPath, request).Result;
        }

        public async Task<List<SubprojectsRefresh>> ShouldRefreshSubprojects(SubprojectRefreshRequest request)
        {
            return await Post<List<SubprojectsRefresh>>(ShouldRefreshSubprojectsPath, request).ConfigureAwait(false);
        }

        private async Task<T> Post<T>(string path, object request)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                    // Zero or a negative value keeps HttpClient's own default timeout.
                    if (m_TimeOutInSeconds > 0)
                    {
                        client.Timeout = new TimeSpan(0, 0, m_TimeOutInSeconds);
                    }

                    // Continuations do not resume on the caller's synchronization context, which
                    // the blocking .Result calls above depend on when the caller has one.
                    var response = await client.PostAsync(m_ApiUrl + path, content).ConfigureAwait(false);
                    if (response.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                    }
                }
            }
            catch (Exception)
            {
            }

            // This is reached on a non-success status or on any thrown exception, a timeout
            // included. It gives null for the list results and false for the save.
            return default(T);
        }
    }
}
