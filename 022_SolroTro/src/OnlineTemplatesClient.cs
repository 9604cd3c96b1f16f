/*
 * Async client for an online templates search plus a plain image download. Search builds a GET
 * query from a SearchRequestModel and returns the parsed result list or null, using the instance's
 * base URL and timeout. DownloadImage fetches an absolute URL into memory and uses neither
 * setting. The base URL comes from an environment variable, then a fixed default, and a
 * constructor argument overrides both.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using SolroTro.Models.OnlineTemplates;

namespace SolroTro
{
    public class OnlineTemplatesClient
    {
        /// <summary>
        /// Static, so all instances share the same list of seven topic strings.
        /// </summary>
        public static List<string> SuggestionList = new List<string>()
        {
            "Construction",
            "Manufacturing",
            "Software",
            "Academia",
            "Marketing",
            "Event Planning",
            "PM Offices"
        };

        const string GetSubscriptionDetailsPath = "Search/";
        readonly int _timeOutInSeconds;

        /// <summary>
        /// The environment value is used as given, without the trailing-slash check applied to a
        /// constructor argument, so it has to end in a slash for Search's path join.
        /// </summary>
        readonly string _apiUrl = Environment.GetEnvironmentVariable("VELVARIO_ONLINE_TEMPLATES_URL") ?? "https://www.planservice.example/onlinetemplatesservice/api/";

        public OnlineTemplatesClient(string apiUrl = null, int timeOutInSeconds = 0)
        {
            if (apiUrl != null)
            {
                _apiUrl = apiUrl;
                if (!_apiUrl.EndsWith("/"))
                {
                    _apiUrl += "/";
                }
            }
            _timeOutInSeconds = timeOutInSeconds;
        }

        public async Task<List<SearchResponseModel>> Search(SearchRequestModel request)
        {
            using (var httpClient = new HttpClient())
            {
                if (_timeOutInSeconds > 0)
                {
                    httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                }
                var url = _apiUrl + GetSubscriptionDetailsPath;
                // Query and Priority are interpolated without encoding. A Query of Software yields
                // Search/?query=Software&priority= followed by Priority's text.
                var r = await httpClient.GetAsync($"{url}?query={request.Query}&priority={request.Priority}");

                if (r.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<SearchResponseModel>>(await r.Content.ReadAsStringAsync());
                }
                else
                {
                    switch (r.StatusCode)
                    {
                        case System.Net.HttpStatusCode.BadRequest: // Bad request.
                            break;
                    }
                    return null;
                }
            }
        }

        public async Task<MemoryStream> DownloadImage(string url)
        {
            using (var httpClient = new HttpClient())
            {
                // No timeout is set here, so HttpClient's 100-second default holds whatever the
                // constructor received.
                var r = await httpClient.GetAsync(url);
                // Only status 200 counts; other 2xx codes such as 204 fall through to null.
                if (r != null && r.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    MemoryStream memoryStream = new MemoryStream();
                    using (Stream stream = await r.Content.ReadAsStreamAsync())
                    {
                        await stream.CopyToAsync(memoryStream);
                    }
                    // CopyToAsync leaves the stream positioned at its end, so a reader must seek
                    // to 0 first. The caller owns the stream and must dispose it.
                    return memoryStream;
                }
            }
            return null;
        }
    }
}
