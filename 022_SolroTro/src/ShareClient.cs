/*
 * Talks to a sharing service: each call opens its own HttpClient, posts a JSON request to the base
 * URL plus a fixed path, and blocks until the reply arrives. The boolean endpoints expect the body
 * to be a bare JSON true or false, while GetSharedFileInfo maps its reply into SharedFileInfoModel
 * through Convert. A non-success status, or an exception thrown while posting or parsing, comes
 * back as false or null, so a refusal and a network error look the same to the caller. The only
 * state is the base URL and timeout fixed at construction.
 */
using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using SolroTro.src.Models.Share;
using SolroTro.Models;

namespace SolroTro.src
{
    public class ShareClient
    {
        /// <summary>
        /// Relative paths appended directly to _apiUrl, which the constructor keeps ending in '/'
        /// when it replaces the default.
        /// </summary>
        private const string SharePath = "Share/SendEmail";
        private const string IsFileSharedWithPath = "Share/IsFileSharedWith";
        private const string GetSharedFileInfoPath = "Share/GetSharedFileInfo";
        /// <summary>
        /// Never posted to here; GetOpenShareUrlPath hands it out for the caller to join with a
        /// base.
        /// </summary>
        private const string OpenSharePath = "Share/OpenShare";
        private const string ShareViewPath = "Share/ShareView";

        private readonly string _apiUrl = TgfUrls.Ups("https://www.service-host.example/ups/api/");
        /// <summary>
        /// Zero or negative leaves each HttpClient at its default of 100 seconds.
        /// </summary>
        private int _timeOutInSeconds; 

        public ShareClient(string apiUrl = null, int timeOutInSeconds = 0)
        {
            if (apiUrl != null)
            {
                this._apiUrl = apiUrl;
                if (!_apiUrl.EndsWith("/", StringComparison.Ordinal))
                {
                    _apiUrl += "/";
                }
            }

            this._timeOutInSeconds = timeOutInSeconds;
        }

        /// <summary>
        /// Posts the caller's request unchanged. GetAwaiter().GetResult() rethrows the original
        /// exception rather than an AggregateException, though the catch below turns either into
        /// false.
        /// </summary>
        public bool Share(SolroTro.Models.Share.ShareRequest request)
        {
            using (var client = new HttpClient())
            {
                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                if (_timeOutInSeconds > 0)
                {
                    client.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                }

                try
                {
                    var response = client.PostAsync(_apiUrl + SharePath, content).GetAwaiter().GetResult();
                    if (response.IsSuccessStatusCode)
                    {
                        // A body that is not a JSON boolean throws inside the try and also yields
                        // false.
                        var result = JsonConvert.DeserializeObject<bool>(response.Content.ReadAsStringAsync().Result);
                        return result;
                    }
                }
                catch (Exception)
                {
                    return false;
                }

                return false;
            }
        }

        /// <summary>
        /// Sends one view of a cloud project to the given addresses; false when the call fails.
        /// </summary>
        public bool ShareView(string email, string token, string toEmails, string message, string viewType, string viewName, string fileId, string projectName, string appCode)
        {
            using (var client = new HttpClient())
            {
                // Flattens the arguments into one request; toEmails is sent as a single string,
                // exactly as given.
                var request = new SolroTro.Models.Share.ShareViewRequest
                {
                    Email = email,
                    Token = token,
                    ToEmails = toEmails,
                    Message = message,
                    ViewType = viewType,
                    ViewName = viewName,
                    FileId = fileId,
                    ProjectName = projectName,
                    AppCode = appCode
                };

                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                if (_timeOutInSeconds > 0)
                {
                    client.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                }

                try
                {
                    var response = client.PostAsync(_apiUrl + ShareViewPath, content).Result;
                    if (response.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<bool>(response.Content.ReadAsStringAsync().Result);
                    }
                }
                catch (Exception)
                {
                }

                return false;
            }
        }

        /// <summary>
        /// Asks whether fileId is shared with toEmail. False also covers every failure, so it does
        /// not prove the file is unshared.
        /// </summary>
        public bool IsFileSharedWith(string email, string token, string fileId, string toEmail)
        {
            using (var client = new HttpClient())
            {
                var request = new IsFileSharedWithRequest()
                {
                    Email = email,
                    Token = token,
                    FileId = fileId,
                    ToEmail = toEmail
                };

                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                if (_timeOutInSeconds > 0)
                {
                    client.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                }

                try
                {
                    var response = client.PostAsync(_apiUrl + IsFileSharedWithPath, content).Result;
                    if (response.IsSuccessStatusCode)
                    {
                        var result = JsonConvert.DeserializeObject<bool>(response.Content.ReadAsStringAsync().Result);
                        return result;
                    }
                }
                catch (Exception)
                {
                    return false;
                }

                return false;
            }
        }


        public Models.Share.SharedFileInfoModel GetSharedFileInfo(string externalId, string email, string token)
        {
            using (var client = new HttpClient())
            {
                // Looks the share up by externalId with the caller's credentials.
                var request = new GetSharedFileInfoRequest
                {
                    ExternalId = externalId,
                    Email = email,
                    Token = token

                };

                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                if (_timeOutInSeconds > 0)
                {
                    client.Timeout = new TimeSpan(0, 0, _timeOutInSeconds);
                }
                
                try
                {
                    var response = client.PostAsync(_apiUrl + GetSharedFileInfoPath, content).Result;
                    if (response.IsSuccessStatusCode)
                    {
                        string Serialized = response.Content.ReadAsStringAsync().Result;
                        var result =
                            JsonConvert.DeserializeObject<GetSharedFileInfoResponse>(Serialized);
                        // A body of JSON null deserializes to null, so Convert throws
                        // NullReferenceException, and the catch turns that into a null result.
                        return Convert(result);
                    }
                }
                catch (Exception)
                {
                    return null;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the relative path only; the caller must join it with a base URL itself.
        /// </summary>
        public string GetOpenShareUrlPath()
        {
            return OpenSharePath;
        }

        /// <summary>
        /// Copies the recipient, sender and Drive365FileId into the model handed to callers;
        /// response must not be null.
        /// </summary>
        private SolroTro.src.Models.Share.SharedFileInfoModel Convert(GetSharedFileInfoResponse response)
        {
            var result = new SolroTro.src.Models.Share.SharedFileInfoModel
            {
                ToEmail = response.ToEmail,
                FromEmail = response.FromEmail,
                Drive365FileId = response.Drive365FileId
            };
           
            return result;
        }

    }
}
