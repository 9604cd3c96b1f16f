/*
 * Client for the subscription endpoints: reading a user's subscription details, recording store
 * purchases, and exchanging a store token and store id. GetSubscriptionInfo, AddStoreSubscription
 * and UpdateStoreSubscription block on .Result like the account client and map non-2xx statuses to
 * null or false. GetMicrosoftStoreTokenFromUps and SetMicrosoftStoreId are async and catch every
 * exception, returning null or nothing. All five share the base URL and timeout fixed in the
 * constructor; only GetSubscriptionInfo can override the timeout per call.
 */
using System;
using System.Text;
using System.Net.Http;
using Newtonsoft.Json;
using SolroTro.Models;
using System.Net;
using SolroTro.src.Models.MicrosoftStore;
using System.Threading.Tasks;
using System.Threading;

namespace SolroTro
{
    public class SubscriptionClient
    {
        const string GetSubscriptionDetailsPath = "Subscription/GetSubscriptionDetailsV2";
        const string AddStoreSubscriptionPath = "Subscription/AddStoreSubscription";
        const string UpdateStoreSubscriptionPath = "Subscription/UpdateStoreSubscription";
        const string GetMicrosoftStoreTokenPath = "Subscription/GetMsToken";
        const string SetMicrosoftStoreIdPath = "Subscription/SetMsId";
        int _timeOutInSeconds;

        /// <summary>
        /// Default from src.TgfUrls.Ups. A non-null constructor argument replaces it and gets a
        /// trailing slash if it lacks one.
        /// </summary>
        readonly string _apiUrl = src.TgfUrls.Ups("https://www.planservice.example/ups/api/");

        public SubscriptionClient(string apiUrl = null, int timeOutInSeconds = 0)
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

        /// <summary>
        /// Returns a SubscriptionResponse on 2xx and null otherwise. The route is
        /// Subscription/GetSubscriptionDetailsV2.
        /// </summary>
        public SubscriptionResponse GetSubscriptionInfo(SubscriptionRequest request, int timeOutInSeconds = 0)
        {
            using (var httpClient = new HttpClient())
            {
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(request), System.Text.UnicodeEncoding.UTF8, "application/json");
                // A positive per-call timeout wins over the instance value. With 10 here and 30 in
                // the constructor the call waits 10 seconds; with 0 here it waits 30; with both 0
                // it keeps HttpClient's 100-second default.
                if (timeOutInSeconds > 0)
                {
                    httpClient.Timeout = new TimeSpan(0, 0, timeOutInSeconds);
                }
                else if (_timeOutInSeconds > 0)
                {
                    httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                }

                var r = httpClient.PostAsync(_apiUrl + GetSubscriptionDetailsPath, stringContent).Result;
                if (r.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<SubscriptionResponse>(r.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    switch (r.StatusCode)
                    {
                        case System.Net.HttpStatusCode.BadRequest: // Bad request.
                            break;
                        case System.Net.HttpStatusCode.Unauthorized:
                            break;
                        case System.Net.HttpStatusCode.PaymentRequired:
                            break;
                        case System.Net.HttpStatusCode.Forbidden:
                            break;
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the server's boolean answer on 2xx and false on any other status, so false
        /// covers both a refusal and an error status.
        /// </summary>
        public bool AddStoreSubscription(AddStoreSubscriptionRequest request)
        {
            using (var httpClient = new HttpClient())
            {
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(request), System.Text.UnicodeEncoding.UTF8, "application/json");
                if (_timeOutInSeconds > 0)
                {
                    httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                }

                var r = httpClient.PostAsync(_apiUrl + AddStoreSubscriptionPath, stringContent).Result;
                if (r.IsSuccessStatusCode)
                {
                    // Convert.ToBoolean parses the raw body by Boolean.Parse rules. true or False,
                    // in any case and with surrounding white space, parse. A quoted "true" or 1
                    // throws FormatException, which reaches the caller.
                    return Convert.ToBoolean(r.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    switch (r.StatusCode)
                    {
                        case System.Net.HttpStatusCode.BadRequest: // Bad request.
                            break;
                        case System.Net.HttpStatusCode.Unauthorized:
                            break;
                        case System.Net.HttpStatusCode.PaymentRequired:
                            break;
                        case System.Net.HttpStatusCode.Forbidden:
                            break;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Same as AddStoreSubscription, against Subscription/UpdateStoreSubscription, including
        /// the Convert.ToBoolean parse of the body.
        /// </summary>
        public bool UpdateStoreSubscription(UpdateStoreSubscriptionRequest request)
        {
            using (var httpClient = new HttpClient())
            {
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(request), System.Text.UnicodeEncoding.UTF8, "application/json");
                if (_timeOutInSeconds > 0)
                {
                    httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                }

                var r = httpClient.PostAsync(_apiUrl + UpdateStoreSubscriptionPath, stringContent).Result;
                if (r.IsSuccessStatusCode)
                {
                    return Convert.ToBoolean(r.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    switch (r.StatusCode)
                    {
                        case System.Net.HttpStatusCode.BadRequest: // Bad request.
                            break;
                        case System.Net.HttpStatusCode.Unauthorized:
                            break;
                        case System.Net.HttpStatusCode.PaymentRequired:
                            break;
                        case System.Net.HttpStatusCode.Forbidden:
                            break;
                    }
                    return false;
                }
            }
        }


        /// <summary>
        /// Any exception, from the network, a timeout or serialization, is caught and returns null,
        /// the same as a non-2xx status. A 2xx with an empty body returns that empty string, not
        /// null.
        /// </summary>
        public async Task<string> GetMicrosoftStoreTokenFromUps(string upsEmail, string upsToken)
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    StringContent stringContent = new StringContent(JsonConvert.SerializeObject(new GetMicrosoftStoreTokenRequest { Email = upsEmail, Token = upsToken }), System.Text.UnicodeEncoding.UTF8, "application/json");
                    if (_timeOutInSeconds > 0)
                    {
                        httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                    }

                    // Awaited rather than blocked on, so exceptions arrive unwrapped and land in
                    // the catch below.
                    var r = await httpClient.PostAsync(_apiUrl + GetMicrosoftStoreTokenPath, stringContent);
                    if (r.IsSuccessStatusCode)
                    {
                        var token = await r.Content.ReadAsStringAsync();
                        if (!string.IsNullOrEmpty(token))
                        {
                            // Removes every double quote, not only the outer pair, so a JSON
                            // string body such as "xyz" comes back as xyz.
                            token = token.Replace("\"", "");
                        }
                        return token;
                    }
                    else
                    {
                        switch (r.StatusCode)
                        {
                            case System.Net.HttpStatusCode.BadRequest: // Bad request.
                                break;
                            case System.Net.HttpStatusCode.Unauthorized:
                                break;
                            case System.Net.HttpStatusCode.PaymentRequired:
                                break;
                            case System.Net.HttpStatusCode.Forbidden:
                                break;
                        }
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// The returned task completes normally in every case. Success, a non-2xx status and a
        /// thrown exception all end the same way, so the caller learns nothing of the outcome.
        /// </summary>
        public async Task SetMicrosoftStoreId(string upsEmail, string upsToken, string microsoftStoreId)
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    StringContent stringContent = new StringContent(JsonConvert.SerializeObject(new SetMicrosoftStoreIdRequest { Email = upsEmail, Token = upsToken, MicrosoftStoreId = microsoftStoreId }), System.Text.UnicodeEncoding.UTF8, "application/json");
                    if (_timeOutInSeconds > 0)
                    {
                        httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                    }

                    var r = await httpClient.PostAsync(_apiUrl + SetMicrosoftStoreIdPath, stringContent);
                    if (r.IsSuccessStatusCode)
                    {
                        // the microsoft store id has been set
                    }
                    else
                    {
                        switch (r.StatusCode)
                        {
                            case System.Net.HttpStatusCode.BadRequest: // Bad request.
                                break;
                            case System.Net.HttpStatusCode.Unauthorized:
                                break;
                            case System.Net.HttpStatusCode.PaymentRequired:
                                break;
                            case System.Net.HttpStatusCode.Forbidden:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
