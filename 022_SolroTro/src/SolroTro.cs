/*
 * POSTs JSON requests to one shared service address and reads the JSON reply into a type the
 * caller chooses, in a blocking form and an awaitable form. The address is a static field, so the
 * constructor's apiUrl and SetBeta change it for every client in the process, and the last write
 * wins. A non-2xx reply gives default(T), while network failures and timeouts throw.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text;
using Newtonsoft.Json;

using SolroTro.Models;
using SolroTro.Models.Share;

namespace SolroTro
{
    public class StartTrialResponse
    {
        public string Message { get; set; }

        public StartTrialStatus Status { get; set; }
    }

    public class UPSClient
    {
        /// <summary>
        /// Set once per process from src.TgfUrls.Ups applied to the live base address.
        /// </summary>
        static private string _apiUrl = src.TgfUrls.Ups("https://www.planning-service.example/ups/api/");
        private int _timeOutInSeconds = 0;

        protected readonly string _appSecret = "YOUR_APP_SECRET";

        /// <summary>
        /// A non-null apiUrl gets a trailing slash if it lacks one, so a base ending in api becomes
        /// api/ before paths are appended to it.
        /// </summary>
        public UPSClient(string apiUrl = null, int timeOutInSeconds = 0)
        {
            if (apiUrl != null)
            {
                _apiUrl = apiUrl;
                if (!_apiUrl.EndsWith("/"))
                    _apiUrl += "/";
            }

            _timeOutInSeconds = timeOutInSeconds;
        }

        public T RequestResponse<T>(object request, string path, int timeOutInSeconds = 0)
        {
            using (var httpClient = new HttpClient())
            {
                // The request is serialized with Newtonsoft's default settings; a null request is
                // sent as the JSON text null.
                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                // A positive per-call timeout takes precedence over the constructor's; if neither
                // is positive, HttpClient keeps its own default.
                if (timeOutInSeconds > 0)
                    httpClient.Timeout = new TimeSpan(0, 0, timeOutInSeconds);
                else if (_timeOutInSeconds > 0)
                    httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);

                // .Result blocks the calling thread, and a failed or timed-out send throws an
                // AggregateException out of this method.
                var response = httpClient.PostAsync(_apiUrl + path, content).Result;

                // IsSuccessStatusCode covers 200 to 299, a wider check than the single 200 used
                // for kits.
                if (response.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);

                switch (response.StatusCode)
                {
                    case HttpStatusCode.BadRequest:
                        {
                            break;
                        }
                    case HttpStatusCode.Unauthorized:
                        {
                            break;
                        }
                    case HttpStatusCode.PaymentRequired:
                        {
                            break;
                        }
                    case HttpStatusCode.Forbidden:
                        {
                            break;
                        }
                }

                return default(T);
            }
        }

        /// <summary>
        /// Follows the same steps as RequestResponse, but awaits the send; the body is still read
        /// with .Result once the headers arrive.
        /// </summary>
        public async Task<T> RequestResponseAsync<T> (object request, string path, int timeOutInSeconds = 0)
        {
            using (var client = new HttpClient())
            {
                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                if (timeOutInSeconds > 0)
                    client.Timeout = new TimeSpan(0, 0, timeOutInSeconds);
                else if(_timeOutInSeconds > 0)
                    client.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);

                var response = await client.PostAsync(_apiUrl + path, content);

                if (response.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);

                switch (response.StatusCode)
                {
                    case HttpStatusCode.BadRequest:
                        {
                            break;
                        }
                    case HttpStatusCode.Unauthorized:
                        {
                            break;
                        }
                    case HttpStatusCode.PaymentRequired:
                        {
                            break;
                        }
                    case HttpStatusCode.Forbidden:
                        {
                            break;
                        }
                }

                return default(T);
            }
        }

        /// <summary>
        /// Overwrites the shared address as given, without the trailing-slash step the constructor
        /// applies, so apiUrl must already end in a slash.
        /// </summary>
        static public void SetBeta(string apiUrl)
        {
            _apiUrl = apiUrl;
        }
    }
}
