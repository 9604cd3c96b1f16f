/*
 * Synchronous client for the organization member and division endpoints, built like the account
 * client. Each method serializes a request to UTF-8 JSON, posts it to a route under _apiUrl with
 * its own HttpClient and blocks on .Result. The base URL and optional timeout are set in the
 * constructor and only read afterwards. SetDivisions and AddOrganizationMembers return null for
 * non-2xx statuses but let transport and JSON errors throw. GetOrganizationMembers turns every
 * exception into null as well.
 */
using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using SolroTro.Models;

namespace SolroTro
{
    public class MembersClient
    {
        const string GetOrganizationMembersPath = "Members/GetOrganizationMembers";
        const string AddOrganizationMembersPath = "Members/AddOrganizationMembers";
        const string SetDivisionsPath = "Members/SetDivisions";
        int _timeOutInSeconds;

        /// <summary>
        /// Default base URL from src.TgfUrls.Ups. A non-null apiUrl argument replaces it and gets a
        /// trailing slash if it lacks one, e.g. a value ending in /api becomes /api/ before
        /// Members/SetDivisions is appended.
        /// </summary>
        readonly string _apiUrl = src.TgfUrls.Ups("https://www.planservice.example/ups/api/");

        public MembersClient(string apiUrl = null, int timeOutInSeconds = 0)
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
        /// Posts to Members/SetDivisions. Returns the deserialized SetDivisionsResponse on 2xx, and
        /// null on any other status or a JSON null body.
        /// </summary>
        public SetDivisionsResponse SetDivisions(SetDivisionsRequest request)
        {
            using (var httpClient = new HttpClient())
            {
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(request), System.Text.UnicodeEncoding.UTF8, "application/json");
                if (_timeOutInSeconds > 0)
                {
                    // Applied only when positive, since HttpClient's Timeout setter rejects zero
                    // and negative spans. A value of 0 keeps the 100-second default.
                    httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                }

                var r = httpClient.PostAsync(_apiUrl + SetDivisionsPath, stringContent).Result;
                if (r.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<SetDivisionsResponse>(r.Content.ReadAsStringAsync().Result);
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

        public MembersResponse GetOrganizationMembers(MembersRequest request)
        {
            // The try covers the whole call, so a timeout, a refused connection or a malformed
            // reply all return null, the same value as a non-2xx status. Callers can't tell a
            // failed lookup from a rejected one by the result.
            try
            {
                using (var httpClient = new HttpClient())
                {
                    StringContent stringContent = new StringContent(JsonConvert.SerializeObject(request), System.Text.UnicodeEncoding.UTF8, "application/json");
                    if (_timeOutInSeconds > 0)
                    {
                        httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                    }

                    var r = httpClient.PostAsync(_apiUrl + GetOrganizationMembersPath, stringContent).Result;
                    if (r.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<MembersResponse>(r.Content.ReadAsStringAsync().Result);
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
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Sends the same MembersRequest type as GetOrganizationMembers, InsertList included, to
        /// Members/AddOrganizationMembers. There is no try block here, so exceptions reach the
        /// caller.
        /// </summary>
        public MembersResponse AddOrganizationMembers(MembersRequest request)
        {
            using (var httpClient = new HttpClient())
            {
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(request), System.Text.UnicodeEncoding.UTF8, "application/json");
                if (_timeOutInSeconds > 0)
                {
                    httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                }

                var r = httpClient.PostAsync(_apiUrl + AddOrganizationMembersPath, stringContent).Result;
                if (r.IsSuccessStatusCode)
                {
                    // A 2xx reply is read as a MembersResponse, with MessageKey and MessageParam
                    // next to MembersList.
                    return JsonConvert.DeserializeObject<MembersResponse>(r.Content.ReadAsStringAsync().Result);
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
    }
}
