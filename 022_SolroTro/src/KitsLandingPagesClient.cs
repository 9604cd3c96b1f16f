/*
 * Fetches one kit record for an app code with a blocking GET against a beta or live base address,
 * chosen once in the constructor. A 200 reply's JSON body is read into a KitModel, and any other
 * status gives null.
 */
using System;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;
using SolroTro.Models;

namespace SolroTro
{
    public class KitsLandingPagesClient
    {
        private const string BetaApiUrl = "https://beta.planning-service.example/kitmanagement/api/kits/";
        private const string LiveApiUrl = "https://www.planning-service.example/kitmanagement/api/kits/";
        private int _timeOutInSeconds = 0;
        /// <summary>
        /// Set by the useBeta constructor; the parameterless constructor takes the live host.
        /// </summary>
        readonly string _apiUrl = "";

        public KitsLandingPagesClient(bool useBeta, int timeOutInSeconds = 0)
        {
            if (useBeta)
            {
                _apiUrl = BetaApiUrl;
            }
            else
            {
                _apiUrl = LiveApiUrl;
            }
            _timeOutInSeconds = timeOutInSeconds;
        }

        public KitsLandingPagesClient() : this(false) { }

        public KitModel GetStableKit(string appCode)
        {
            using (var httpClient = new HttpClient())
            {
                // Zero or a negative value keeps HttpClient's default timeout of 100 seconds; a
                // larger value goes through TimeSpan, so 90 becomes one minute thirty.
                if (_timeOutInSeconds > 0)
                    httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);

                // The app code is joined directly after the base address's trailing slash, and
                // .Result blocks until the reply arrives; a timeout or network failure surfaces as
                // an AggregateException, not as null.
                var response = httpClient.GetAsync(_apiUrl + appCode).Result;

                var status = response.StatusCode;
                // Only exactly 200 counts, so other 2xx codes such as 204 reach the null result
                // below.
                if (status.Equals(HttpStatusCode.OK))
                {
                    return JsonConvert.DeserializeObject<KitModel>(response.Content.ReadAsStringAsync().Result);
                }
                status = response.StatusCode;
                switch (status)
                {
                    case HttpStatusCode.NoContent:                        
                        break;                                                
                    case HttpStatusCode.BadRequest:
                        break;
                    default:
                        break;
                }
                return null;
            }
        }
    }
}
