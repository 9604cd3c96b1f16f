/*
 * Synchronous client for the account endpoints of a remote service. Each public method sends one
 * request to a route under _apiUrl, using an HttpClient it creates and disposes itself, and blocks
 * on the task with .Result. POST methods serialize their request object to JSON; GetTrialDays
 * sends a GET. Replies become a typed object, a bool or nothing. The base URL and timeout are set
 * at construction and only read afterwards, so calls need no set order. Non-success statuses give
 * null or false, except in GetTrialDays, which throws; transport failures and timeouts surface as
 * exceptions in every method.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;
using SolroTro.Models;
using SolroTro.src.Models;
using UPSWebSite.Api.Models;

namespace SolroTro
{
    /// <summary>
    /// An instance holds only the base URL and the timeout, both assigned in the constructor, so
    /// one instance can serve any number of calls.
    /// </summary>
    public class AccountClient
    {
        const string GetSubscriptionDetailsPath = "Account/StartTrial";
        /// <summary>
        /// Routes are relative and have no leading slash. Each is appended straight to _apiUrl,
        /// which the constructor gives a trailing slash whenever a URL is supplied.
        /// </summary>
        const string SignUpPath = "Account/SignUp";
        const string SignInPath = "Account/SignIn";
        const string CreateAndAssignDrive365OrganizationFolderPath = "Account/CreateAndAssignDrive365OrganizationFolder";
        const string SetMoreDetailsPath = "Account/SetMoreDetails";
        const string StartBusinessTrialFromStandardTrialPath = "Account/StartBusinessTrialFromStandardTrial";
        const string StartBusinessTrialPath = "Account/StartBusinessTrial";
        const string CancelBusinessTrialPath = "Account/CancelBusinessTrial";
        const string StartBusinessTrialWithDaysPath = "Account/StartBusinessTrialWithDays";
        const string GetTrialDaysPath = "Account/GetTrialDays";
        /// <summary>
        /// Number of seconds for HttpClient.Timeout. Zero or a negative value keeps HttpClient's
        /// 100-second default. The parameterless constructor leaves it at 0.
        /// </summary>
        int _timeOutInSeconds;

        /// <summary>
        /// Default base URL, computed by src.TgfUrls.Ups from a fixed address. A non-null apiUrl
        /// passed to the constructor replaces it. The default skips the trailing-slash check.
        /// </summary>
        readonly string _apiUrl = src.TgfUrls.Ups("https://www.planservice.example/ups/api/");

        /// <summary>
        /// new AccountClient() binds here rather than to the all-optional constructor, leaving the
        /// default URL and a timeout of 0.
        /// </summary>
        public AccountClient() { }

        public AccountClient(string apiUrl = null, int timeOutInSeconds = 0)
        {
            // Only null keeps the default. An empty string is not null, so it replaces the URL and
            // becomes a lone slash.
            if (apiUrl != null)
            {
                _apiUrl = apiUrl;
                // Example: a base ending in /ups/api becomes /ups/api/, so SignInPath joins as
                // /ups/api/Account/SignIn instead of /ups/apiAccount/SignIn.
                if (!_apiUrl.EndsWith("/"))
                {
                    _apiUrl += "/";
                }
            }
            _timeOutInSeconds = timeOutInSeconds;
        }

        /// <summary>
        /// Returns the deserialized StartTrialResponse on any 2xx status and null on every other
        /// status. A 2xx whose body is the JSON literal null also yields null, so the result alone
        /// doesn't separate the two cases.
        /// </summary>
        public StartTrialResponse StartTrial(StartTrialRequest request)
        {
            using (var httpClient = new HttpClient())
            {
                // UnicodeEncoding.UTF8 is the inherited static Encoding.UTF8, so the JSON goes out
                // as UTF-8 with the application/json media type. Every method here that sends a
                // body builds it the same way.
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(request), System.Text.UnicodeEncoding.UTF8, "application/json");
                // The guard matters because the Timeout setter throws for zero or negative spans.
                // Example: 30 becomes a 30-second span. Values above 2,147,483 seconds exceed the
                // setter's Int32.MaxValue-millisecond limit and also throw.
                if (_timeOutInSeconds > 0)
                {
                    httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                }

                // .Result blocks the calling thread until the reply arrives. A connection failure
                // or timeout is thrown as an AggregateException rather than turned into null. The
                // route is Account/StartTrial, held in GetSubscriptionDetailsPath.
                var r = httpClient.PostAsync(_apiUrl + GetSubscriptionDetailsPath, stringContent).Result;
                if (r.IsSuccessStatusCode)
                {
                    // The body read blocks as well. A body that is not valid JSON for
                    // StartTrialResponse throws from JsonConvert instead of returning null.
                    return JsonConvert.DeserializeObject<StartTrialResponse>(r.Content.ReadAsStringAsync().Result);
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
                    // Reached for every non-2xx status; the status code itself is not passed back
                    // to the caller.
                    return null;
                }
            }
        }

        /// <summary>
        /// Same request steps as StartTrial, posting to Account/SignUp and returning a
        /// SignUpResponse, or null for a non-2xx status or a JSON null body.
        /// </summary>
        public SignUpResponse SignUp(SignUpRequest request)
        {
            using (var httpClient = new HttpClient())
            {
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(request), System.Text.UnicodeEncoding.UTF8, "application/json");
                if (_timeOutInSeconds > 0)
                {
                    httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                }

                var r = httpClient.PostAsync(_apiUrl + SignUpPath, stringContent).Result;
                if (r.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<SignUpResponse>(r.Content.ReadAsStringAsync().Result);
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
        /// Same steps, posting to Account/SignIn. Null means a non-2xx status or a JSON null body;
        /// network errors and timeouts throw.
        /// </summary>
        public SignInResponse SignIn(SignInRequest request)
        {
            using (var httpClient = new HttpClient())
            {
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(request), System.Text.UnicodeEncoding.UTF8, "application/json");
                if (_timeOutInSeconds > 0)
                {
                    httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                }

                var r = httpClient.PostAsync(_apiUrl + SignInPath, stringContent).Result;
                if (r.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<SignInResponse>(r.Content.ReadAsStringAsync().Result);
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
        /// Same steps against Account/CreateAndAssignDrive365OrganizationFolder. A non-2xx status
        /// gives null rather than a response carrying a Status value, so callers must check for
        /// null before reading Status.
        /// </summary>
        public CreateDrive365FolderResponse CreateAndAssignDrive365OrganizationFolder(CreateDrive365FolderRequest request)
        {
            using (var httpClient = new HttpClient())
            {
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(request), System.Text.UnicodeEncoding.UTF8, "application/json");
                if (_timeOutInSeconds > 0)
                {
                    httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                }

                var r = httpClient.PostAsync(_apiUrl + CreateAndAssignDrive365OrganizationFolderPath, stringContent).Result;
                if (r.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<CreateDrive365FolderResponse>(r.Content.ReadAsStringAsync().Result);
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
        /// Returns nothing. A 2xx body is read and then dropped, and a non-2xx status is not
        /// reported, so only a thrown exception tells the caller something went wrong.
        /// </summary>
        public void SetMoreDetails(SetMoreDetailsRequest request)
        {
            using (var httpClient = new HttpClient())
            {
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(request), System.Text.UnicodeEncoding.UTF8, "application/json");
                if (_timeOutInSeconds > 0)
                {
                    httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                }

                var r = httpClient.PostAsync(_apiUrl + SetMoreDetailsPath, stringContent).Result;
                if (r.IsSuccessStatusCode)
                {
                    var result = r.Content.ReadAsStringAsync().Result;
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

        /// <summary>
        /// Returns true on any 2xx status without reading the body, and false on any other status.
        /// Transport errors and timeouts still throw.
        /// </summary>
        public bool StartBusinessTrialFromStandardTrial(StartBusinessTrialFromStandardTrialRequest request)
        {
            using (var httpClient = new HttpClient())
            {
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(request), System.Text.UnicodeEncoding.UTF8, "application/json");
                if (_timeOutInSeconds > 0)
                {
                    httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                }

                var r = httpClient.PostAsync(_apiUrl + StartBusinessTrialFromStandardTrialPath, stringContent).Result;
                if (r.IsSuccessStatusCode)
                {
                    return true;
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
        /// Same shape as StartBusinessTrialFromStandardTrial, posting a BusinessTrialRequest to
        /// Account/StartBusinessTrial.
        /// </summary>
        public bool StartBusinessTrial(BusinessTrialRequest request)
        {
            using (var httpClient = new HttpClient())
            {
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(request), System.Text.UnicodeEncoding.UTF8, "application/json");
                if (_timeOutInSeconds > 0)
                {
                    httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                }

                var r = httpClient.PostAsync(_apiUrl + StartBusinessTrialPath, stringContent).Result;
                if (r.IsSuccessStatusCode)
                {
                    return true;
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
        /// StartBusinessTrial for a trial of the given length; true means only a 2xx status.
        /// </summary>
        public bool StartBusinessTrialWithDays(BusinessTrialRequest request, int trialDays)
        {
            using (var httpClient = new HttpClient())
            {
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(request), System.Text.UnicodeEncoding.UTF8, "application/json");
                if (_timeOutInSeconds > 0)
                {
                    httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                }

                // trialDays goes into the query string while the request stays in the JSON body.
                // For 14 the route is Account/StartBusinessTrialWithDays?trialDays=14, and a
                // negative value is sent as written, e.g. trialDays=-3.
                var r = httpClient.PostAsync(_apiUrl + StartBusinessTrialWithDaysPath + "?trialDays=" + trialDays, stringContent).Result;
                return r.IsSuccessStatusCode;
            }
        }

        /// <summary>
        /// The length of a new trial in days; a non-success status throws.
        /// </summary>
        public int GetTrialDays()
        {
            // Unlike the other methods this one sends a GET with no body, so no StringContent is
            // built; only the timeout guard is repeated.
            using (var httpClient = new HttpClient())
            {
                if (_timeOutInSeconds > 0)
                {
                    httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                }

                var r = httpClient.GetAsync(_apiUrl + GetTrialDaysPath).Result;
                // Throws HttpRequestException on a non-2xx status instead of returning a sentinel,
                // so any returned value comes from a 2xx body.
                r.EnsureSuccessStatusCode();
                // The body must be a JSON number; 30 deserializes to 30. Text that can't convert
                // to int throws from JsonConvert.
                return JsonConvert.DeserializeObject<int>(r.Content.ReadAsStringAsync().Result);
            }
        }

        /// <summary>
        /// Posts the same BusinessTrialRequest type as StartBusinessTrial, to
        /// Account/CancelBusinessTrial. True means only that the status was 2xx.
        /// </summary>
        public bool CancelBusinessTrial(BusinessTrialRequest request)
        {
            using (var httpClient = new HttpClient())
            {
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(request), System.Text.UnicodeEncoding.UTF8, "application/json");
                if (_timeOutInSeconds > 0)
                {
                    httpClient.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                }

                var r = httpClient.PostAsync(_apiUrl + CancelBusinessTrialPath, stringContent).Result;
                if (r.IsSuccessStatusCode)
                {
                    return true;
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
    }

    /// <summary>
    /// Body for StartTrial. Json.NET writes each property under its own name, so the JSON keys are
    /// Email, Token and Product.
    /// </summary>
    public class StartTrialRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public string Product { get; set; }
    }
}
