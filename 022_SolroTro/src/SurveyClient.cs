/*
 * Fetches the user's survey details by posting email and token as JSON to the portal survey
 * endpoint, over one HttpClient with a 30-second default timeout. The parameterless overload reads
 * the credentials from the provider and delegates to the explicit overload. Request, status and
 * parse failures return null, while missing credentials throw.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SolroTro.src.Models;

namespace SolroTro.src
{
    public sealed class SurveyClient
    {
        private readonly HttpClient _httpClient;
        private AbstractUserInformationProvider? _userInformationProvider = null;

        public SurveyClient(AbstractUserInformationProvider? userInformationProvider = null, TimeSpan? timeout = null)
        {
            _userInformationProvider = userInformationProvider;
            _httpClient = new HttpClient
            {
                Timeout = timeout ?? TimeSpan.FromSeconds(30)
            };
        }

        public Task<GetSurveyDetailsResponse?> GetSurveyDetailsResponseAsync()
        {
            // This method is not async, so the exception is thrown directly to the caller rather
            // than stored in a returned task.
            if (_userInformationProvider == null)
                throw new NullReferenceException(nameof(_userInformationProvider));

            return GetSurveyDetailsResponseAsync(_userInformationProvider.UpsEmail, _userInformationProvider.UpsToken);
        }

        public async Task<GetSurveyDetailsResponse?> GetSurveyDetailsResponseAsync(string email, string token)
        {
            // Checked before the try, so a null or empty credential reaches the caller as
            // ArgumentNullException instead of becoming null.
            if (string.IsNullOrEmpty(email)) throw new ArgumentNullException(nameof(email));
            if (string.IsNullOrEmpty(token)) throw new ArgumentNullException(nameof(token));


            try
            {
                var requestPayload = new GetSurveyDetailsRequest() { Email = email, Token = token};
                var json = JsonConvert.SerializeObject(requestPayload);
                var httpContent = new StringContent(json, Encoding.UTF8, "application/json");
                using var request = await _httpClient.PostAsync(TgfUrls.Portal.GetSurveyDetails, httpContent);

                // A non-success status throws here and lands in the empty catch, so it returns
                // null.
                request.EnsureSuccessStatusCode();

                var responseStr = await request.Content.ReadAsStringAsync();
                var surveyDetails = JsonConvert.DeserializeObject<GetSurveyDetailsResponse>(responseStr);
                return surveyDetails;
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
