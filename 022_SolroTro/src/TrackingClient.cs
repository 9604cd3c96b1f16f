/*
 * Sends JSON POST requests to a tracking service, either to fetch or log an account's tracking id
 * or to record onboarding events. The constructor builds one HttpClient with a base address and
 * timeout, and every call sends a fresh request to a relative path under that base. The
 * email-based calls validate their arguments first and then wrap any later failure in a plain
 * Exception whose message prefixes the inner one. The get and log calls each come as an async
 * method, a blocking Task.Run wrapper, and a Sync variant that blocks on .Result.
 * TrackOnboardingEvent instead pulls account details from delegates the owner assigns, and it
 * never throws.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SolroTro.src.Models.Onboarding;
using SolroTro.src.Models.Tracking;

namespace SolroTro.src
{
    public sealed class TrackingClient
    {
        /// <summary>
        /// Both base addresses end with a slash, so the relative paths below resolve after the api
        /// segment; a base passed without a trailing slash would lose its last path segment on
        /// resolution.
        /// </summary>
        public const string BetaDefaultApiEndpoint = "https://www.planservice.example/upsbeta/api/";
        public const string LiveDefaultApiEndpoint = "https://www.planservice.example/ups/api/";

        /// <summary>
        /// These paths have no leading slash, because a leading slash would resolve from the host
        /// root and drop the base address path.
        /// </summary>
        public const string GetAccountTrackingIdEndpoint = "Tracking/GetAccountTrackingId";
        public const string GetAccountTrackingIdByAccountIdEndpoint = "Tracking/_GetAccountTrackingIdByAccountId";
        public const string LogAccountTrackingIdEndpoint = "Tracking/LogAccountTrackingId";
        public const string TrackOnboardingEventEndpoint = "Tracking/TrackOnboardingEvent";

        private readonly string _endpoint;
        /// <summary>
        /// Created once per instance and shared by every call, so the base address and timeout set
        /// in the constructor apply to all requests.
        /// </summary>
        private readonly HttpClient _httpClient;

        /// <summary>
        /// Read for every onboarding event, so the event goes with the account signed in at that
        /// moment; an event without an account carries the tracking id alone.
        /// </summary>
        public Func<string> GetAuthEmail;
        /// <summary>
        /// Read on each event inside its try block, so an exception thrown by a delegate is
        /// swallowed like a send failure; an unset delegate leaves its payload field null.
        /// </summary>
        public Func<string> GetAuthToken;
        /// <summary>
        /// Nullable so an event can go out with no tracking id at all.
        /// </summary>
        public Func<Guid?> GetTrackingId;
        /// <summary>
        /// Copied into every onboarding event as is, and stays null until set.
        /// </summary>
        public string Platform;

        /// <summary>
        /// A null timeout gives 30 seconds; an endpoint that is not an absolute URI makes the Uri
        /// constructor throw here, before any request is sent.
        /// </summary>
        public TrackingClient(string endpoint = LiveDefaultApiEndpoint, TimeSpan? timeout = null)
        {
            if (string.IsNullOrEmpty(endpoint))
                throw new ArgumentException($"Endpoint cannot be null or empty.", nameof(endpoint));

            _endpoint = endpoint;

            _httpClient = new HttpClient
            {
                BaseAddress = new Uri(_endpoint),
                Timeout = timeout ?? TimeSpan.FromSeconds(30)
            };
        }

        /// <summary>
        /// Validation runs outside the try, so bad arguments reach the caller as ArgumentException.
        /// Everything after it, including cancellation and HTTP errors, is rewrapped as a plain
        /// Exception with the original as its inner exception.
        /// </summary>
        public async Task<Guid> GetAccountTrackingIdAsync(string email, string token, CancellationToken cancellationToken = default)
        {
            EnsureValidParameters(email, token);

            var payload = new GetAccountTrackingIdRequest
            {
                Email = email,
                Token = token
            };

            try
            {
                var payloadStr = JsonConvert.SerializeObject(payload);
                var request = new HttpRequestMessage(HttpMethod.Post, GetAccountTrackingIdEndpoint)
                {
                    Content = new StringContent(payloadStr, Encoding.UTF8, "application/json")
                };

                var response = await _httpClient.SendAsync(request, cancellationToken);
                // A non-2xx status throws HttpRequestException, which the catch below wraps.
                response.EnsureSuccessStatusCode();

                var responseContent = await response.Content.ReadAsStringAsync();
                // A body of null deserializes to null, so the property read throws
                // NullReferenceException, which is wrapped as well; a body that lacks the property
                // returns Guid.Empty.
                var responseObj = JsonConvert.DeserializeObject<GetAccountTrackingIdResponse>(responseContent);

                return responseObj.AccountTrackingId;
            }
            catch (Exception ex)
            {
                throw new Exception($"Error fetching user tracking ID: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Runs the async version on a pool thread and blocks on it, which gives no way to cancel;
        /// GetResult rethrows the wrapped Exception itself rather than an AggregateException.
        /// </summary>
        public Guid GetAccountTrackingId(string email, string token)
        {
            return Task.Run(() => GetAccountTrackingIdAsync(email, token)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Same steps as the async version but blocks on .Result, so a send or read failure arrives
        /// as an AggregateException, which the catch then wraps; the outer message then carries the
        /// aggregate's text instead of the underlying cause.
        /// </summary>
        public Guid GetAccountTrackingIdSync(string email, string token)
        {
            EnsureValidParameters(email, token);

            var payload = new GetAccountTrackingIdRequest
            {
                Email = email,
                Token = token
            };

            try
            {
                var payloadStr = JsonConvert.SerializeObject(payload);
                var request = new HttpRequestMessage(HttpMethod.Post, GetAccountTrackingIdEndpoint)
                {
                    Content = new StringContent(payloadStr, Encoding.UTF8, "application/json")
                };

                var response = _httpClient.SendAsync(request).Result;
                response.EnsureSuccessStatusCode();

                var responseContent = response.Content.ReadAsStringAsync().Result;
                var responseObj = JsonConvert.DeserializeObject<GetAccountTrackingIdResponse>(responseContent);

                return responseObj.AccountTrackingId;
            }
            catch (Exception ex)
            {
                throw new Exception($"Error fetching user tracking ID: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Only the status code is checked, and the response body is not read.
        /// </summary>
        public async Task LogAccountTrackingIdAsync(string email, string token, Guid accountTrackingId, CancellationToken cancellationToken = default)
        {
            EnsureValidParameters(email, token);

            var payload = new LogAccountTrackingIdRequest
            {
                Email = email,
                Token = token,
                TrackingId = accountTrackingId
            };

            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, LogAccountTrackingIdEndpoint)
                {
                    Content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json")
                };

                var response = await _httpClient.SendAsync(request, cancellationToken);
                response.EnsureSuccessStatusCode();
            }
            catch (Exception ex)
            {
                throw new Exception($"Error logging user tracking ID: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Blocking wrapper that runs LogAccountTrackingIdAsync on a pool thread; its exceptions
        /// surface directly, not inside an AggregateException.
        /// </summary>
        public void LogAccountTrackingId(string email, string token, Guid accountTrackingId)
        {
            Task.Run(() => LogAccountTrackingIdAsync(email, token, accountTrackingId)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Blocking twin of the async log call, so a send failure ends up as an AggregateException
        /// inside the wrapping Exception.
        /// </summary>
        public void LogAccountTrackingIdSync(string email, string token, Guid accountTrackingId)
        {
            EnsureValidParameters(email, token);

            var payload = new LogAccountTrackingIdRequest
            {
                Email = email,
                Token = token,
                TrackingId = accountTrackingId
            };

            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, LogAccountTrackingIdEndpoint)
                {
                    Content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json")
                };

                var response = _httpClient.SendAsync(request).Result;
                response.EnsureSuccessStatusCode();
            }
            catch (Exception ex)
            {
                throw new Exception($"Error logging user tracking ID: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// No argument check runs here, so any accountId and token, null included, are posted as
        /// given. A failure is wrapped with the same message the email-based lookup uses, so only
        /// the inner exception tells the two apart.
        /// </summary>
        public async Task<Guid> GetAccountTrackingIdByAccountItAsync(int accountId, string securityToken, CancellationToken cancellationToken = default)
        {
            var payload = new GetAccountTrackingIdByAccountIdRequest
            {
                AccountId = accountId,
                Token = securityToken
            };

            try
            {
                var payloadStr = JsonConvert.SerializeObject(payload);
                var request = new HttpRequestMessage(HttpMethod.Post, GetAccountTrackingIdByAccountIdEndpoint)
                {
                    Content = new StringContent(payloadStr, Encoding.UTF8, "application/json")
                };

                var response = await _httpClient.SendAsync(request, cancellationToken);
                response.EnsureSuccessStatusCode();

                var responseContent = await response.Content.ReadAsStringAsync();
                var responseObj = JsonConvert.DeserializeObject<GetAccountTrackingIdResponse>(responseContent);

                return responseObj.AccountTrackingId;
            }
            catch (Exception ex)
            {
                throw new Exception($"Error fetching user tracking ID: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Posts one onboarding event; the step names the screen, the action (or sub-step) what
        /// the user did there. Failures are swallowed: tracking never stops the caller.
        /// </summary>
        public async Task TrackOnboardingEvent(OnboardingSteps step = OnboardingSteps.Generic, string action = null, Dictionary<string, string> parameters = null, string onboardingSubSteps = null)
        {
            try
            {
                // Step goes out as the enum member name, so OnboardingSteps.Generic becomes
                // "Generic". EventName takes action when it is non-null and otherwise
                // onboardingSubSteps. With action null and sub-step "X" it is "X", and with both
                // set the sub-step is dropped.
                var payload = new TrackOnboardingEventRequest
                {
                    Email = GetAuthEmail?.Invoke(),
                    Token = GetAuthToken?.Invoke(),
                    TrackingId = GetTrackingId?.Invoke(),
                    Step = step.ToString(),
                    EventName = action ?? onboardingSubSteps,
                    Parameters = parameters,
                    Platform = Platform
                };
                var request = new HttpRequestMessage(HttpMethod.Post, TrackOnboardingEventEndpoint)
                {
                    Content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json")
                };
                // No cancellation token is passed and the status is not checked, so a non-success
                // response still completes the task normally.
                await _httpClient.SendAsync(request);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Uses IsNullOrWhiteSpace, so a value of only spaces is rejected as well, though the
        /// message speaks only of null or empty.
        /// </summary>
        private static void EnsureValidParameters(string email, string token)
        {
            if (string.IsNullOrWhiteSpace(email))
                throw new ArgumentException($"Email cannot be null or empty.", nameof(email));

            if (string.IsNullOrWhiteSpace(token))
                throw new ArgumentException($"Token cannot be null or empty.", nameof(token));
        }
    }
}
