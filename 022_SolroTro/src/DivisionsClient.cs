/*
 * Calls a division service by posting JSON. Each operation fills a request object with the email
 * and token returned by the two delegates, the app secret and its own arguments, then serializes
 * it with Json.NET and posts it through one shared HttpClient to the base URI joined with an
 * endpoint path. A success reply is deserialized and its Errors list checked, throwing when the
 * list is non-empty, while a non-success status ends in null, false or a plain return. The
 * asynchronous operations have blocking twins that run them on the thread pool and wait.
 * GetAuthEmail and GetAuthToken must be assigned before any call that builds a request from them.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

using SolroTro.Models;

using DivisionInformation = SolroTro.DivisionInformation;
using SolroTro.src.Models.Divisions;

namespace SolroTro.src
{
    public class DivisionsClient
    {
        /// <summary>
        /// Copied into the AppSecret field of every request built from the auth delegates;
        /// CreateDivisionFolder does not set it.
        /// </summary>
        private const string AppSecret = "YOUR_APP_SECRET";

        /// <summary>
        /// Base for every endpoint. GetUriForEndpoint joins paths by plain string concatenation, so
        /// a base passed to the constructor must end with '/', as the literal given to TgfUrls.Ups
        /// does; the constructor adds none.
        /// </summary>
        private readonly Uri m_ApiUrl = new Uri(TgfUrls.Ups("https://www.service-host.example/ups/api/"));
        /// <summary>
        /// Created once per instance and reused by every call, so all requests from this client
        /// share its timeout and connections.
        /// </summary>
        private HttpClient m_HttpClient;
        /// <summary>
        /// Read only by the constructor, which copies it into the HttpClient before any request is
        /// sent.
        /// </summary>
        private TimeSpan m_Timeout = TimeSpan.FromSeconds(15);

        /// <summary>
        /// Called once per request to fetch the current credentials, so callers can swap accounts
        /// or refresh tokens without building a new client.
        /// </summary>
        public delegate string GetAuthEmailDelegate();
        public delegate string GetAuthTokenDelegate();

        public GetAuthEmailDelegate GetAuthEmail;
        public GetAuthTokenDelegate GetAuthToken;

        /// <summary>
        /// Paths carry a leading slash, which GetUriForEndpoint strips before appending them to the
        /// base.
        /// </summary>
        public static class Endpoints
        {
            public const string CreateDivision = "/Divisions/Create";
            public const string RemoveDivision = "/Divisions/Remove";
            public const string UpdateDivision = "/Divisions/Update";
            public const string GetDivision = "/Divisions/Get";
            public const string GetDivisionsForTeam = "/Divisions/GetDivisionsForTeam";
            public const string SetMembers = "/Divisions/SetMembers";
            public const string CreateDivisionFolder = "/Divisions/CreateDivisionFolder";
        };

        public DivisionsClient(string apiUrl = null)
        {
            m_HttpClient = new HttpClient();

            // Only a positive span replaces HttpClient's default of 100 seconds.
            if (m_Timeout.TotalMilliseconds > 0)
            {
                m_HttpClient.Timeout = m_Timeout;
            }

            // A null or empty argument keeps the default base.
            if (!string.IsNullOrEmpty(apiUrl))
            {
                m_ApiUrl = new Uri(apiUrl);
            }
        }

        private Uri GetUriForEndpoint(string endpoint)
        {
            return new Uri(m_ApiUrl.ToString() + endpoint.TrimStart('/'));
        }

        private void CheckCredentials()
        {
        }

        // ******************** CREATE DIVISION ********************

        public async Task<CreateDivisionResponse> CreateDivisionAsync(string name)
        {
            // Returns the parsed reply on success and throws DivisionApiException carrying the
            // service's error list when that list is non-empty. It returns null for a non-success
            // status. Transport failures and the 15-second timeout surface as exceptions from
            // PostAsync.
            CheckCredentials();

            var request = new CreateDivisionRequest();
            request.Email = GetAuthEmail();
            request.Token = GetAuthToken();
            request.AppSecret = AppSecret;
            request.Name = name;

            var content = new StringContent(JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8, "application/json");
            var response = await m_HttpClient.PostAsync(GetUriForEndpoint(Endpoints.CreateDivision), content);

            if (response.IsSuccessStatusCode)
            {
                string responseContent = response.Content.ReadAsStringAsync().Result;
                var retResponse = JsonConvert.DeserializeObject<CreateDivisionResponse>(responseContent);

                if (retResponse.Errors.Count > 0)
                {
                    throw new DivisionApiException(retResponse.Errors);
                }

                return retResponse;
            }
            else
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.BadRequest:
                        break;
                    case HttpStatusCode.Unauthorized:
                        break;
                    case HttpStatusCode.PaymentRequired:            // not paid
                        break;
                    case HttpStatusCode.Forbidden:
                        break;
                }
            }

            // Reached only when the status was not a success code.
            return null;
        }

        public CreateDivisionResponse CreateDivision(string name)
        {
            // Running the async method on the thread pool keeps its continuations off the caller's
            // synchronization context, so blocking on Result here cannot wait on itself; failures
            // arrive wrapped in AggregateException.
            return Task.Run(async () => { return await this.CreateDivisionAsync(name); }).Result;
        }

        // ******************** REMOVE DIVISION ********************

        public async Task RemoveDivisionAsync(int divisionId, RemoveDivisionRequest.FilesActions filesAction)
        {
            // On success nothing is returned. A reply with errors throws a plain Exception whose
            // message does not include the service's error list, and a non-success status returns
            // quietly. filesAction is passed through unchanged in the request.
            CheckCredentials();

            var request = new RemoveDivisionRequest();
            request.Email = GetAuthEmail();
            request.Token = GetAuthToken();
            request.AppSecret = AppSecret;
            request.DivisionId = divisionId;
            request.FilesAction = filesAction;

            var content = new StringContent(JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8, "application/json");
            var response = await m_HttpClient.PostAsync(GetUriForEndpoint(Endpoints.RemoveDivision), content);

            if (response.IsSuccessStatusCode)
            {
                string responseContent = response.Content.ReadAsStringAsync().Result;
                RemoveDivisionResponse retResponse = JsonConvert.DeserializeObject<RemoveDivisionResponse>(responseContent);
                if (retResponse.Errors.Count > 0)
                {
                    throw new Exception("Error while deleting division!");
                }
            }
            else
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.BadRequest:
                        break;
                    case HttpStatusCode.Unauthorized:
                        break;
                    case HttpStatusCode.PaymentRequired:            // not paid
                        break;
                    case HttpStatusCode.Forbidden:
                        break;
                }
            }
        }

        public void RemoveDivision(int divisionId, RemoveDivisionRequest.FilesActions filesAction)
        {
            // Wait rethrows any failure of RemoveDivisionAsync as an AggregateException.
            Task.Run(async () => { await this.RemoveDivisionAsync(divisionId, filesAction); }).Wait();
        }

        public void UpdateDivision()
        {

        }

        public void AssignMemberToDivision()
        {

        }

        public void UnassignMemberFromDivision(string userEmail, int divisionId)
        {
        }

        public void GetDivision(int divisionId)
        {

        }

        // ******************** GET - DIVISIONS FOR TEAM ********************

        public async Task<DivisionInformation[]> GetDivisionsForTeamAsync()
        {
            // The request carries only the credentials and app secret, with no team id. Returns
            // the Divisions array from a clean reply, throws a message-less Exception when the
            // reply lists errors, and returns null for a non-success status.
            CheckCredentials();

            var request = new BaseDivisionRequest();
            request.Email = GetAuthEmail();
            request.Token = GetAuthToken();
            request.AppSecret = AppSecret;

            var content = new StringContent(JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8, "application/json");
            var response = await m_HttpClient.PostAsync(GetUriForEndpoint(Endpoints.GetDivisionsForTeam), content);

            if (response.IsSuccessStatusCode)
            {
                string responseContent = response.Content.ReadAsStringAsync().Result;
                GetDivisionsForTeamResponse retResponse = JsonConvert.DeserializeObject<GetDivisionsForTeamResponse>(responseContent);

                if (retResponse.Errors.Count > 0)
                {
                    throw new Exception();
                }

                return retResponse.Divisions;
            }
            else
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.BadRequest:
                        break;
                    case HttpStatusCode.Unauthorized:
                        break;
                    case HttpStatusCode.PaymentRequired:            // not paid
                        break;
                    case HttpStatusCode.Forbidden:
                        break;
                }
            }

            return null;
        }

        public DivisionInformation[] GetDivisionsForTeam()
        {
            // Blocking twin of GetDivisionsForTeamAsync, built the same way as CreateDivision.
            return Task.Run(async () => { return await this.GetDivisionsForTeamAsync(); }).Result;
        }

        // ******************** SET MEMBERS ********************

        public bool SetMembers(int divisionId, string[] emails)
        {
            // Synchronous throughout: the division id and the whole emails array go out in one
            // request.
            CheckCredentials();

            var request = new SetMembersRequest();
            request.Email = GetAuthEmail();
            request.Token = GetAuthToken();
            request.AppSecret = AppSecret;
            request.DivisionId = divisionId;
            request.MemberEmails = emails;

            var content = new StringContent(JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8, "application/json");
            // Blocks on the post. Transport failures surface as AggregateException; a non-success
            // status, or a reply carrying service errors, returns false.
            HttpResponseMessage response = m_HttpClient.PostAsync(GetUriForEndpoint(Endpoints.SetMembers), content).Result;

            if (response.IsSuccessStatusCode)
            {
                string responseContent = response.Content.ReadAsStringAsync().Result;
                // True only when a success reply parses and its Errors list is empty.
                return JsonConvert.DeserializeObject<BaseDivisionResponse>(responseContent).Errors.Count == 0;
            }
            else
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.BadRequest:
                        break;
                    case HttpStatusCode.Unauthorized:
                        break;
                    case HttpStatusCode.PaymentRequired:            // not paid
                        break;
                    case HttpStatusCode.Forbidden:
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike the other operations, the credentials come in as arguments rather than from the
        /// delegates, and no app secret is set. Returns the FolderId from a success reply and null
        /// for a non-success status. Transport failures surface as AggregateException from Result.
        /// </summary>
        public string CreateDivisionFolder(string email, string token, int divisionId)
        {
            var request = new CreateDivisionFolderRequest();
            request.Email = email;
            request.Token = token;
            request.DivisionId = divisionId;

            var content = new StringContent(JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage response = m_HttpClient.PostAsync(GetUriForEndpoint(Endpoints.CreateDivisionFolder), content).Result;

            if (response.IsSuccessStatusCode)
            {
                string responseContent = response.Content.ReadAsStringAsync().Result;
                CreateDivisionFolderResponse retResponse = JsonConvert.DeserializeObject<CreateDivisionFolderResponse>(responseContent);

                return retResponse.FolderId;
            }
            else
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.BadRequest:
                        break;
                    case HttpStatusCode.Unauthorized:
                        break;
                    case HttpStatusCode.PaymentRequired:            // not paid
                        break;
                    case HttpStatusCode.Forbidden:
                        break;
                }
            }

            return null;
        }
    }
}
