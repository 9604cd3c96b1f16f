/*
 * Sends team-management requests: each method opens a fresh HttpClient, posts the caller's request
 * object as JSON to the base URL plus a fixed path, and blocks on the reply. The methods that add,
 * update, remove or reset a member turn a parseable error body on a non-success status into
 * UpsApiException; otherwise a failed status gives null, false or a plain return. Only GetTeam
 * catches exceptions, so elsewhere timeouts and transport failures escape as AggregateException
 * from Result. GetTeamAsync runs GetTeam on the thread pool, while ResetMemberPasswordAsync awaits
 * the post directly and never throws UpsApiException.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using SolroTro.Models;
using Newtonsoft.Json;
using SolroTro.src.Errors;
using SolroTro.src.Models.Members;

namespace SolroTro.src
{
    public sealed class TeamClient
    {
        /// <summary>
        /// Relative paths appended to m_ApiUrl; CanBeInvitedPath is the one IsUserInAnotherTeam
        /// posts to.
        /// </summary>
        private const string GetTeamMembersInfoPath = "Team/GetTeamMembersInfo";
        private const string AddNewTeamMemberPath = "Team/AddMember";
        private const string RemoveTeamMemberPath = "Team/RemoveTeamMember";
        private const string UpdateTeamMemberPath = "Team/UpdateMember";
        private const string ResetTeamMemberPasswordPath = "Team/ResetTeamMemberPassword";
        private const string CanBeInvitedPath = "Team/IsUserInAnotherTeam";
        private const string SendTeamInvitationPath = "Team/SendTeamInvitation";

        /// <summary>
        /// Default base; the literal given to TgfUrls.Ups ends in '/', and the constructor replaces
        /// it only when apiUrl is non-null.
        /// </summary>
        private readonly string m_ApiUrl = TgfUrls.Ups("https://www.service-host.example/ups/api/");
        /// <summary>
        /// Zero or negative keeps HttpClient's 100-second default for every request.
        /// </summary>
        private int m_TimeOutInSeconds;
        
        public TeamClient(string apiUrl = null, int timeOutInSeconds = 0)
        {
            // Same normalization as ShareClient: null keeps the default, and anything else gets a
            // trailing slash, so an empty string becomes "/".
            if (apiUrl != null)
            {
                this.m_ApiUrl = apiUrl;
                if (!m_ApiUrl.EndsWith("/", StringComparison.Ordinal))
                {
                    m_ApiUrl += "/";
                }
            }

            this.m_TimeOutInSeconds = timeOutInSeconds;
        }

        /// <summary>
        /// Gets team managers and Members.
        /// </summary>
        /// <param name="request">Request.</param>
        public GetTeamMembersInfoResponse GetTeam(GetTeamMembersInfoRequest request)
        {
            // The try covers client creation, the post and parsing, so any exception, timeouts
            // included, becomes null. A non-success status and a body of JSON null also give null,
            // leaving callers one value for every failure.
            try
            {
                using (var client = new HttpClient())
                {
                    var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                    if (m_TimeOutInSeconds > 0)
                    {
                        // new TimeSpan(0, 0, s) reads the value as whole seconds, so 30 gives a
                        // 30-second limit.
                        client.Timeout = new TimeSpan(0, 0, m_TimeOutInSeconds);
                    }

                    // Result blocks the calling thread until the reply arrives or the timeout
                    // elapses.
                    var response = client.PostAsync(m_ApiUrl + GetTeamMembersInfoPath, content).Result;
                    if (response.IsSuccessStatusCode)
                    {
                        var result =
                            JsonConvert.DeserializeObject<GetTeamMembersInfoResponse>(
                                response.Content.ReadAsStringAsync().Result);
                        return result;
                    }
                    else
                    {
                        switch (response.StatusCode)
                        {
                            case HttpStatusCode.BadRequest:
                                break;
                            case HttpStatusCode.Unauthorized:
                                break;
                            case HttpStatusCode.PaymentRequired: // not paid
                                break;
                            case HttpStatusCode.Forbidden:
                                break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Gets team managers and Members.
        /// </summary>
        /// <param name="request">Request.</param>
        public Task<GetTeamMembersInfoResponse> GetTeamAsync(GetTeamMembersInfoRequest request)
        {
            // Runs the blocking GetTeam on a pool thread, which stays occupied for the whole
            // request. Because GetTeam catches exceptions, the task completes with null instead of
            // faulting.
            return Task<GetTeamMembersInfoResponse>.Run(() => { return GetTeam(request); });
        }

        /// <summary>
        ///     Creates a new Team Member (Manager or Member)
        /// </summary>
        /// <param name="request">Request.</param>
        public GetTeamMembersInfoResponse.TeamMemberInfo AddNewTeamMember(AddMemberRequest request)
        {
            // Returns only the MemberInfo from the reply. On a non-success status the error body
            // becomes UpsApiException, and null comes back only when that body cannot be read as
            // UpsApiErrorResponse. Transport failures escape as AggregateException.
            using (var client = new HttpClient())
            {
                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                if (m_TimeOutInSeconds > 0)
                {
                    client.Timeout = new TimeSpan(0, 0, m_TimeOutInSeconds);
                }

                var response = client.PostAsync(m_ApiUrl + AddNewTeamMemberPath, content).Result;
                if (response.IsSuccessStatusCode)
                {
                    var result =
                        JsonConvert.DeserializeObject<AddMemberResponse>(response.Content.ReadAsStringAsync().Result);
                    return result.MemberInfo;
                }
                else
                {
                    // Throwing inside the try lets one block sort both outcomes. When the body
                    // parses, the UpsApiException is rethrown to the caller unchanged. When
                    // parsing or building the exception throws anything else, that is swallowed
                    // and the method falls through to return null.
                    try
                    {
                        throw new UpsApiException(JsonConvert.DeserializeObject<UpsApiErrorResponse>(response.Content.ReadAsStringAsync().Result));
                    }
                    catch (UpsApiException)
                    {
                        throw;
                    }
                    catch (Exception)
                    {
                    }

                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.BadRequest:
                            break;
                        case HttpStatusCode.Unauthorized:
                            break;
                        case HttpStatusCode.PaymentRequired: // not paid
                            break;
                        case HttpStatusCode.Forbidden:
                            break;
                    }
                }

                // Reached only when the error body could not be read as UpsApiErrorResponse.
                return null;
            }
        }

        /// <summary>
        /// Removes a Team Member
        /// </summary>
        /// <param name="request">Request.</param>
        public void RemoveTeamMember(RemoveTeamMemberRequest request)
        {
            // Returns nothing, and the body of a success reply is not read. A non-success status
            // throws UpsApiException when its body parses and otherwise returns quietly.
            using (var client = new HttpClient())
            {
                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                if (m_TimeOutInSeconds > 0)
                {
                    client.Timeout = new TimeSpan(0, 0, m_TimeOutInSeconds);
                }

                var response = client.PostAsync(m_ApiUrl + RemoveTeamMemberPath, content).Result;
                if (!response.IsSuccessStatusCode)
                {
                    // Same throw-and-filter pattern as in AddNewTeamMember.
                    try
                    {
                        throw new UpsApiException(JsonConvert.DeserializeObject<UpsApiErrorResponse>(response.Content.ReadAsStringAsync().Result));
                    }
                    catch (UpsApiException)
                    {
                        throw;
                    }
                    catch (Exception)
                    {
                    }

                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.BadRequest:
                            break;
                        case HttpStatusCode.Unauthorized:
                            break;
                        case HttpStatusCode.PaymentRequired: // not paid
                            break;
                        case HttpStatusCode.Forbidden:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the Team Member information besides email.
        /// </summary>
        /// <param name="request">Request.</param>
        public GetTeamMembersInfoResponse.TeamMemberInfo UpdateTeamMember(UpdateTeamMemberRequest request)
        {
            // Returns the TeamMemberInfo from the reply. Error handling matches AddNewTeamMember:
            // UpsApiException for a parseable error body, null otherwise.
            using (var client = new HttpClient())
            {
                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                if (m_TimeOutInSeconds > 0)
                {
                    client.Timeout = new TimeSpan(0, 0, m_TimeOutInSeconds);
                }

                var response = client.PostAsync(m_ApiUrl + UpdateTeamMemberPath, content).Result;
                if (response.IsSuccessStatusCode)
                {
                    var result =
                        JsonConvert.DeserializeObject<UpdateTeamMemberResponse>(response.Content.ReadAsStringAsync().Result);
                    return result.TeamMemberInfo;
                }
                else
                {
                    try
                    {
                        throw new UpsApiException(JsonConvert.DeserializeObject<UpsApiErrorResponse>(response.Content.ReadAsStringAsync().Result));
                    }
                    catch (UpsApiException)
                    {
                        throw;
                    }
                    catch (Exception)
                    {
                    }

                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.BadRequest:
                            break;
                        case HttpStatusCode.Unauthorized:
                            break;
                        case HttpStatusCode.PaymentRequired: // not paid
                            break;
                        case HttpStatusCode.Forbidden:
                            break;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Resets Team Member password
        /// </summary>
        /// <param name="request">Request.</param>
        public GetTeamMembersInfoResponse.TeamMemberInfo ResetMemberPassword(ResetMemberPasswordRequest request)
        {
            // Returns just the TeamMemberInfo, while ResetMemberPasswordAsync returns the whole
            // reply; error handling matches AddNewTeamMember.
            using (var client = new HttpClient())
            {
                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                if (m_TimeOutInSeconds > 0)
                {
                    client.Timeout = new TimeSpan(0, 0, m_TimeOutInSeconds);
                }

                var response = client.PostAsync(m_ApiUrl + ResetTeamMemberPasswordPath, content).Result;
                if (response.IsSuccessStatusCode)
                {
                    var result =
                        JsonConvert.DeserializeObject<ResetMemberPasswordResponse>(response.Content.ReadAsStringAsync().Result);
                    return result.TeamMemberInfo;
                }
                else
                {
                    try
                    {
                        throw new UpsApiException(JsonConvert.DeserializeObject<UpsApiErrorResponse>(response.Content.ReadAsStringAsync().Result));
                    }
                    catch (UpsApiException)
                    {
                        throw;
                    }
                    catch (Exception)
                    {
                    }

                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.BadRequest:
                            break;
                        case HttpStatusCode.Unauthorized:
                            break;
                        case HttpStatusCode.PaymentRequired: // not paid
                            break;
                        case HttpStatusCode.Forbidden:
                            break;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Resets Team Member password
        /// </summary>
        /// <param name="request">Request.</param>
        public async Task<ResetMemberPasswordResponse> ResetMemberPasswordAsync(ResetMemberPasswordRequest request)
        {
            // Not a wrapper of ResetMemberPassword: it awaits the post itself and returns the
            // whole ResetMemberPasswordResponse. It never throws UpsApiException and gives null
            // for any non-success status. Because of await, transport failures arrive as the
            // original exception rather than an AggregateException.
            using (var client = new HttpClient())
            {
                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                if (m_TimeOutInSeconds > 0)
                {
                    client.Timeout = new TimeSpan(0, 0, m_TimeOutInSeconds);
                }

                var response = await client.PostAsync(m_ApiUrl + ResetTeamMemberPasswordPath, content);
                if (response.IsSuccessStatusCode)
                {
                    var result =
                        JsonConvert.DeserializeObject<ResetMemberPasswordResponse>(response.Content.ReadAsStringAsync().Result);
                    return result;
                }
                else
                {
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.BadRequest:
                            break;
                        case HttpStatusCode.Unauthorized:
                            break;
                        case HttpStatusCode.PaymentRequired: // not paid
                            break;
                        case HttpStatusCode.Forbidden:
                            break;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// The body must be a bare JSON boolean. A non-success status also gives false, so false
        /// alone does not show the user is free to invite; exceptions from the post or parsing are
        /// not caught.
        /// </summary>
        public bool IsUserInAnotherTeam(CanBeInvitedRequest request)
        {
            using (var client = new HttpClient())
            {
                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                if (m_TimeOutInSeconds > 0)
                {
                    client.Timeout = new TimeSpan(0, 0, m_TimeOutInSeconds);
                }

                var response = client.PostAsync(m_ApiUrl + CanBeInvitedPath, content).Result;
                if (response.IsSuccessStatusCode)
                {
                    var result =
                        JsonConvert.DeserializeObject<bool>(response.Content.ReadAsStringAsync().Result);
                    return result;
                }
                else
                {
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.BadRequest:
                            break;
                        case HttpStatusCode.Unauthorized:
                            break;
                        case HttpStatusCode.PaymentRequired: // not paid
                            break;
                        case HttpStatusCode.Forbidden:
                            break;
                    }
                }

                // Also reached for every non-success status.
                return false;
            }
        }

        /// <summary>
        /// Invites the team member.
        /// </summary>
        /// <param name="request">Request.</param>
        public bool SendTeamInvitation(SendTeamInvitationRequest request)
        {
            // True only when a success reply's body is JSON true. A non-success status gives
            // false, and transport failures escape as AggregateException.
            using (var client = new HttpClient())
            {
                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                if (m_TimeOutInSeconds > 0)
                {
                    client.Timeout = new TimeSpan(0, 0, m_TimeOutInSeconds);
                }

                var response = client.PostAsync(m_ApiUrl + SendTeamInvitationPath, content).Result;
                if (response.IsSuccessStatusCode)
                {
                    var result =
                        JsonConvert.DeserializeObject<bool>(response.Content.ReadAsStringAsync().Result);
                    return result;
                }
                else
                {
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.BadRequest:
                            break;
                        case HttpStatusCode.Unauthorized:
                            break;
                        case HttpStatusCode.PaymentRequired: // not paid
                            break;
                        case HttpStatusCode.Forbidden:
                            break;
                    }
                }

                return false;
            }
        }
    }
}
