/*
 * Asks a remote service to generate a project from a title, start date and description, then polls
 * until the result is ready. StartGenerateProjectRequestAsync posts the provider's email and token
 * with those fields and parses the quoted GUID reply as the request id. GenerateProjectAsync then
 * waits CreateProjectPollInterval between status checks. It stops when GetGenerateProjectStatus
 * returns a successful, completed result, when the elapsed time passes CreateProjectTimeout, or
 * when the token is cancelled. One HttpClient is shared by all calls and released by Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SolroTro.src.Models.Onboarding;

namespace SolroTro.src
{
    public sealed class CreateProjectWithErixClient : IDisposable
    {
        private readonly AbstractUserInformationProvider? _userInformationProvider;
        private readonly HttpClient _httpClient;

        public CreateProjectWithErixClient(AbstractUserInformationProvider? userInformationProvider)
        {
            _userInformationProvider = userInformationProvider;
            _httpClient = new HttpClient();

        }

        public async Task<StartGenerateProjectResponse?> StartGenerateProjectRequestAsync(string projectTitle, DateTime projectStartDate, string projectDescription)
        {
            // A missing provider throws before the try, so it reaches the caller instead of
            // becoming null.
            if (_userInformationProvider == null)
                throw new NullReferenceException(nameof(_userInformationProvider));

            try
            {
                var payload = new
                {
                    email = _userInformationProvider.UpsEmail,
                    token = _userInformationProvider.UpsToken,
                    project_title = projectTitle,
                    project_start_date = projectStartDate,
                    project_description = projectDescription
                };
                var payloadJson = JsonConvert.SerializeObject(payload);
                var httpContent = new StringContent(payloadJson, System.Text.Encoding.UTF8, "application/json");
                using var response = await _httpClient.PostAsync(TgfUrls.ErixGenerateProjectApi.StartGenerateProjectRequestEndpoint, httpContent);

                response.EnsureSuccessStatusCode();

                // The body is a JSON string, so its surrounding quotes are trimmed first; a body
                // that is not a GUID makes Parse throw, and the catch below turns that into null.
                var responseStr = (await response.Content.ReadAsStringAsync()).Trim('"');
                var requestId = Guid.Parse(responseStr);
                return new StartGenerateProjectResponse { RequestId = requestId };
            }
            catch (Exception)
            {
            }
            return null;
        }

        public Task<CreateProjectWithErixResultModel?> GenerateProjectAsync(string title, DateTime startDate, string description)
        {
            // Overload with no cancellation, so only CreateProjectTimeout can end its polling.
            return GenerateProjectAsync(title, startDate, description, CancellationToken.None);
        }

        public async Task<CreateProjectWithErixResultModel?> GenerateProjectAsync(string title, DateTime startDate, string description, CancellationToken cancellationToken)
        {
            var startResult = await StartGenerateProjectRequestAsync(title, startDate, description);
            // StartGenerateProjectRequestAsync returns null on any failure, which is reported to
            // the caller as an exception.
            if (startResult == null)
                throw new InvalidOperationException("The project generation request failed.");
            var requestId = startResult.RequestId;

            // With the defaults of 5 s and 90 s, about 18 polls fit before the check throws; the
            // check runs before each delay, so the last poll can finish slightly after 90 s.
            var stopwatch = Stopwatch.StartNew();
            while (!cancellationToken.IsCancellationRequested)
            {
                if (stopwatch.Elapsed > CreateProjectTimeout)
                {
                    throw new TimeoutException($"Project generation did not complete within {CreateProjectTimeout.TotalSeconds}s.");
                }

                // Passing the token makes the delay throw TaskCanceledException as soon as
                // cancellation is requested during the wait.
                await Task.Delay(CreateProjectPollInterval, cancellationToken);

                var statusResult = await GetGenerateProjectStatus(requestId);
                // Null covers a non-OK status, an unsuccessful result and an unfinished one, and
                // each of these is retried until timeout or cancellation.
                if (statusResult == null)
                    continue;

                return statusResult;
            }

            // The loop exits only when cancellation was requested, so this throws an
            // OperationCanceledException carrying the token.
            cancellationToken.ThrowIfCancellationRequested();
            throw new OperationCanceledException();
        }

        /// <summary>
        /// Appends the request id as a path segment of the result endpoint, and returns the result
        /// only for a 200 status whose body reports both success and completion. It catches
        /// nothing, so network errors propagate out of GenerateProjectAsync.
        /// </summary>
        private async Task<CreateProjectWithErixResultModel?> GetGenerateProjectStatus(Guid requestId)
        {
            var getStatusResponse = await _httpClient.GetAsync(Path.Combine(TgfUrls.ErixGenerateProjectApi.GetGenerateProjectResultApiEndpoint, requestId.ToString()));
            if(getStatusResponse.StatusCode != System.Net.HttpStatusCode.OK)
            {
                return null;
            }
            var statusStr = await getStatusResponse.Content.ReadAsStringAsync();
            var statusObj = JsonConvert.DeserializeObject<CreateProjectWithErixResultModel>(statusStr);
            if (!statusObj.Success)
            {
                return null;
            }

            if (!statusObj.Completed)
            {
                return null;
            }

            return statusObj;
        }

        public void Dispose()
        {
            _httpClient?.Dispose();
        }
        /// <summary>
        /// Mutable public fields that the loop reads on every pass, so a change takes effect on the
        /// next iteration.
        /// </summary>
        public TimeSpan CreateProjectPollInterval = TimeSpan.FromSeconds(5);
        public TimeSpan CreateProjectTimeout = TimeSpan.FromSeconds(90);
    }
}
