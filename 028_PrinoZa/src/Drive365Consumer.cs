/*
 * Connects the program to the Drive365 cloud store through the CloudStorageConsumer contract. Most
 * remote operations build a fresh SOAP client, start its async call on a worker task, and block
 * the caller on a ManualResetEvent for up to 30 seconds. The completion handler stores either the
 * result or the caught exception, and the exception is then rethrown on the caller's thread.
 * Subscription details from a separate subscription service are cached in SubscriptionResponse and
 * fetched when that field is null; they decide whether division folders appear under the
 * organization folder. Document download tries an HTTP POST first and falls back to SOAP.
 */
using ValdeTra;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PrinoZa.Drive365ServiceReference;
using SolroTro;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace PrinoZa
{
    public class Drive365Consumer : CloudStorageConsumer
    {
        /// <summary>
        /// Created once per consumer with its base address fixed by the constructor; only
        /// GetDocumentRestApi sends requests through it.
        /// </summary>
        HttpClient httpClient;
        public const string ApiDrive365Beta = "https://www.cloudhub.example/drive365beta/";
        /// <summary>
        /// The Drive365 service's folder (its SOAP services and api/GetDocument), ending in "/": the
        /// VELVARIO_DRIVE365_URL environment variable where it is set, so runs and tests point it
        /// at this machine.
        /// </summary>
        public static readonly string Setting = Environment.GetEnvironmentVariable("VELVARIO_DRIVE365_URL");
        /// <summary>
        /// Uses the environment setting when present, otherwise the fixed live folder; the trailing
        /// "/" lets relative paths such as "api/GetDocument" append to it.
        /// </summary>
        public static readonly string ApiDrive365Live = Setting ?? "https://www.cloudhub.example/drive365service/";
        /// <summary>
        /// Subscription service addresses chosen by RefreshSubscriptionResponse: ApiUpsLocalUrl
        /// when UseLocalBetaService is set, ApiUpsUrl when only UseBetaService is set.
        /// </summary>
        public const string ApiUpsUrl = "https://www.cloudhub.example/upsbeta/api/";
        public const string ApiUpsLocalUrl = "http://localhost/UPS/api/";
        /// <summary>
        /// Cached subscription details, where null means not fetched yet; SignOut clears it and
        /// TokenIsOk refetches it on every call.
        /// </summary>
        public SubscriptionResponse SubscriptionResponse;

        /// <summary>
        /// Email and Token are passed as the first two arguments of every service call; IsLoggedIn
        /// needs both to be non-empty.
        /// </summary>
        public class Drive365Credentials
        {
            public string Email { get; set; }
            public string Token { get; set; }
        }

        /// <summary>
        /// Serialized with Newtonsoft under these property names as the JSON body posted to
        /// api/GetDocument.
        /// </summary>
        public class Drive365GetStreamRequest
        {
            public string Email { get; set; }
            public string Token { get; set; }
            public bool UseBeta { get; set; }
            public string FileId { get; set; }
        }

        /// <summary>
        /// Asking for the local beta also turns on UseBetaService. However, the HTTP base address
        /// follows only the useBetaService argument, so new Drive365Consumer(false, true) sends
        /// beta flags to the services but posts downloads to ApiDrive365Live.
        /// </summary>
        public Drive365Consumer(bool useBetaService = false, bool useLocalBetaService = false)
        {
            this.name = "Drive365";
            this.UseBetaService = useBetaService || useLocalBetaService;
            this.UseLocalBetaService = useLocalBetaService;
            httpClient = new HttpClient();
            if (useBetaService)
            {
                httpClient.BaseAddress = new Uri(ApiDrive365Beta);
            }
            else
            {
                httpClient.BaseAddress = new Uri(ApiDrive365Live);
            }
        }

        public Drive365Credentials Credentials { get; set; }
        public bool UseBetaService { get; }
        public bool UseLocalBetaService { get; }


#region Private methods

        /// <summary>
        /// Maps a service item to the local CloudItem and tags it with this consumer's name. A null
        /// LastEditedDate becomes DateTime.MinValue, so the date is never null. It is used as the
        /// Select projection in the listing methods.
        /// </summary>
        private CloudItem CreateCloudItem(Drive365ServiceReference.CloudItem cloudItem)
		{
			CloudItem r= new CloudItem
			{
				Name = cloudItem.Name,
				Id = cloudItem.Id,
				UniqueId = cloudItem.UniqueId,
				isFolder = cloudItem.isFolder,
				fileVersion = cloudItem.fileVersion,
				lastEdited = cloudItem.lastEdited,
				lastEditedDate = cloudItem.LastEditedDate ?? DateTime.MinValue,
                cloudConsumer = this.name
			};
            return r;
		}

		/// <summary>
		/// Each call gets its own client, with the endpoint taken from the client's default
		/// configuration rather than from ApiDrive365Live.
		/// </summary>
		private Drive365ServiceReference.ProjectsManagementServiceSoapClient CreateClient()
		{
			var result = new Drive365ServiceReference.ProjectsManagementServiceSoapClient();

			if (!UseBetaService)
			{
				// Outside beta the endpoint text has "drive365beta" replaced by "drive365service";
				// an address without that substring stays as it is.
				result.Endpoint.Address = new System.ServiceModel.EndpointAddress(result.Endpoint.Address.ToString().Replace("drive365beta", "drive365service"));
			}

			return result;
		}


        /// <summary>
        /// Only a PMO subscription adds division folders, whatever its status or finish date. With
        /// no subscription loaded, the result is an empty array.
        /// </summary>
        private CloudItem[] GetDivisionFolders()
        {
            if (SubscriptionResponse == null)
            {
                RefreshSubscriptionResponse();
            }
            List<CloudItem> list = new List<CloudItem>();
            if (IsBusinessSubscription(SubscriptionResponse))
            {
                foreach (var item in SubscriptionResponse.Divisions)
                {
                    list.Add(
                        new CloudItem()
                        {
                            Id = item.FolderId ?? String.Format("##DIV##{0}##{1}", item.Id, item.Name),
                            isFolder = true,
                            Name = item.Name,
                            isDivisionFolder = true
                        }
                    );
                }
            }
            return list.ToArray();
        }

		public override List<CloudItem> ListFilesInFolder(string folderId, IEnumerable<string> fileExtensions)
		{
			var list = new List<CloudItem>();
			if(SubscriptionResponse == null)
			{
				RefreshSubscriptionResponse();
			}
			// When the requested folder is the organization folder, the division folders go first
			// in the list, ahead of the server's own listing.
			if (SubscriptionResponse.Drive365OrganizationFolderId == folderId)
			{
                list.AddRange(GetDivisionFolders());
			}
			// Null and synthetic division ids are not real server folders, so only the entries
			// gathered so far are returned, with no remote call.
			if ((folderId == null) || folderId.StartsWith("##DIV##")) 
			{
				return list;
			}
			var client = CreateClient();
			ManualResetEvent evt = new ManualResetEvent(false);
			Exception innerException = null;
			client.ListFilesInOrganizationFolderCompleted += (sender, args) =>
			{
				// Keeps items whose name ends with any requested extension, ignoring case: ".pdf"
				// matches "Plan.PDF". An empty extension list keeps no files.
				TryGetExceptionAndSetResetEvent(() => list.AddRange(args.Result.Where(item => fileExtensions.Any(fileExtension => item.Name.ToLower().EndsWith(fileExtension.ToLower()))).Select(CreateCloudItem)), evt, out innerException);
			};
			// The async call runs on a worker task, and the completion handler above later sets
			// evt.
			Task.Run(() =>
			{
				client.ListFilesInOrganizationFolderAsync(Credentials.Email, Credentials.Token, UseBetaService, folderId);
			});
			// The return value of WaitOne is ignored, so after 30000 ms without completion the
			// method returns whatever the list holds, such as only the division folders.
			evt.WaitOne(30000);
			if (innerException != null)
			{
				throw innerException;
			}
			return list;
		}

        /// <summary>
        /// True when any one of the three subscription kinds is currently valid.
        /// </summary>
        public bool IsSubscriptionValid(SubscriptionResponse subscriptionResponse)
        {
            return IsEditorSubscriptionValid(subscriptionResponse) || IsAdvViewerSubscriptionValid(subscriptionResponse) || IsBusinessSubscriptionValid(subscriptionResponse);
        }

        /// <summary>
        /// Valid only for type "HPU" with status exactly "Active" and a FinishDate not earlier than
        /// local now; a FinishDate equal to now still counts as valid.
        /// </summary>
        public bool IsEditorSubscriptionValid(SubscriptionResponse subscriptionResponse)
        {
            if (subscriptionResponse == null)
            {
                return false;
            }
            if (subscriptionResponse.SubscriptionType != "HPU")
            {
                return false;
            }
            if (subscriptionResponse.SubscriptionStatus != "Active")
            {
                return false;
            }
            if (subscriptionResponse.FinishDate < DateTime.Now)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same checks as IsEditorSubscriptionValid, for the "PVU" type.
        /// </summary>
        public bool IsAdvViewerSubscriptionValid(SubscriptionResponse subscriptionResponse)
        {
            if (subscriptionResponse == null)
            {
                return false;
            }
            if (subscriptionResponse.SubscriptionType != "PVU")
            {
                return false;
            }
            if (subscriptionResponse.SubscriptionStatus != "Active")
            {
                return false;
            }
            if (subscriptionResponse.FinishDate < DateTime.Now)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same checks, for the "PMO" type; this is what IsBusinessOk reports.
        /// </summary>
        public bool IsBusinessSubscriptionValid(SubscriptionResponse subscriptionResponse)
        {
            if (subscriptionResponse == null)
            {
                return false;
            }
            if (subscriptionResponse.SubscriptionType != "PMO")
            {
                return false;
            }
            if (subscriptionResponse.SubscriptionStatus != "Active")
            {
                return false;
            }
            if (subscriptionResponse.FinishDate < DateTime.Now)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks the type only, so an expired or inactive PMO subscription still passes; division
        /// listing and TokenIsOk rely on this.
        /// </summary>
        public bool IsBusinessSubscription(SubscriptionResponse subscriptionResponse)
        {
            if (subscriptionResponse == null)
            {
                return false;
            }
            if (subscriptionResponse.SubscriptionType != "PMO")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Does nothing without credentials and keeps any earlier value. Otherwise it blocks on the
        /// subscription service and overwrites the cache with whatever that service returns.
        /// </summary>
        private void RefreshSubscriptionResponse()
        {
            if (Credentials == null)
            {
                return;
            }
            // Local beta takes priority over beta; with neither set, the client's parameterless
            // constructor picks the address.
            var client = UseLocalBetaService 
                ? new SubscriptionClient(ApiUpsLocalUrl) 
                : UseBetaService 
                    ? new SubscriptionClient(ApiUpsUrl) 
                    : new SubscriptionClient();
            this.SubscriptionResponse = client.GetSubscriptionInfo(new SubscriptionRequest()
            {
                Email = Credentials.Email,
                Token = Credentials.Token
            });
        }

        /// <summary>
        /// Checks only that credentials are present and non-empty; no call is made to verify the
        /// token.
        /// </summary>
        public bool IsLoggedIn()
        {
            if (Credentials == null) { return false; }
            if ((string.IsNullOrEmpty(Credentials.Email)) || (string.IsNullOrEmpty(Credentials.Token)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Always refetches the subscription, so the cache is current afterwards. It returns true
        /// for any PMO subscription, even an expired one.
        /// </summary>
        public override bool TokenIsOk()
        {
            if (!IsLoggedIn())
            {
                return false;
            }
            RefreshSubscriptionResponse();
            return IsBusinessSubscription(SubscriptionResponse);
        }

        /// <summary>
        /// IsBusinessOk, IsViewerOk and IsEditorOk fetch only when nothing is cached, so they keep
        /// using a stale value until SignOut or TokenIsOk replaces it.
        /// </summary>
        public bool IsBusinessOk()
        {
            if (SubscriptionResponse == null)
            {
                RefreshSubscriptionResponse();
            }
            return IsBusinessSubscriptionValid(SubscriptionResponse);
        }

        public bool IsViewerOk()
        {
            if (SubscriptionResponse == null)
            {
                RefreshSubscriptionResponse();
            }
            return IsAdvViewerSubscriptionValid(SubscriptionResponse);
        }

        public bool IsEditorOk()
        {
            if (SubscriptionResponse == null)
            {
                RefreshSubscriptionResponse();
            }
            return IsEditorSubscriptionValid(SubscriptionResponse);
        }

        /// <summary>
        /// Same wait-and-rethrow pattern as the other calls; after a 30 second timeout it returns
        /// null.
        /// </summary>
        public override string getRootFolderId()
        {
            var client = CreateClient();
            string result = null;
            Exception innerException = null;
            ManualResetEvent evt = new ManualResetEvent(false);
            client.GetRootFolderIdCompleted += (sender, args) =>
            {
                TryGetExceptionAndSetResetEvent(() => result = args.Result, evt, out innerException);
            };
            // Credentials must be set, because they are read on the worker task and not checked
            // beforehand.
            Task.Run(() => { client.GetRootFolderIdAsync(Credentials.Email, Credentials.Token, UseBetaService); });
            evt.WaitOne(30000);
            if (innerException != null)
            {
                throw innerException;
            }
            return result;
        }

        /// <summary>
        /// Replaces the content of an existing file. If the wait times out, it returns null without
        /// an exception.
        /// </summary>
        public override CloudItem SaveOverwriteDocument(System.IO.Stream content, string fileId, string contentType = null)
        {
            var client = CreateClient();
            CloudItem result = null;
            ManualResetEvent evt = new ManualResetEvent(false);
            Exception innerException = null;
            client.SaveOverwriteDocumentCompleted += (sender, args) =>
            {
                TryGetExceptionAndSetResetEvent(() => result = CreateCloudItem(args.Result), evt, out innerException);
            };
            // ReadFully runs on the worker task and buffers the whole stream into a byte array
            // before sending; a null contentType is passed through as null.
            Task.Run(() => { client.SaveOverwriteDocumentAsync(Credentials.Email, Credentials.Token, UseBetaService, ReadFully(content), fileId, contentType); });
            evt.WaitOne(30000);
            if (innerException != null)
            {
                throw innerException;
            }
            return result;
        }
        /// <summary>
        /// Copies from the stream's current position to its end; the input is neither rewound nor
        /// disposed, so the caller still owns it.
        /// </summary>
        public static byte[] ReadFully(Stream input)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Creates a new file through the organization variant of the service; a null folderId is
        /// passed on as it stands.
        /// </summary>
        public override CloudItem SaveCreateDocument(Stream content, string fileName, string contentType = null, string folderId = null)
        {
            var client = CreateClient();
            CloudItem result = null;
            ManualResetEvent evt = new ManualResetEvent(false);
            Exception innerException = null;
            client.SaveCreateDocumentOrgCompleted += (sender, args) =>
            {
                TryGetExceptionAndSetResetEvent(() => result = CreateCloudItem(args.Result), evt, out innerException);
            };
            Task.Run(() => { client.SaveCreateDocumentOrgAsync(Credentials.Email, Credentials.Token, UseBetaService, ReadFully(content), fileName, contentType, folderId); });
            evt.WaitOne(30000);
            if (innerException != null)
            {
                throw innerException;
            }
            return result;
        }

        /// <summary>
        /// Built from local credentials with no remote call; only the email is filled in.
        /// </summary>
        public override UserData GetUser()
		{
			return new UserData
			{
				email = Credentials.Email
			};
		}

		public override CloudItem GetFileMetadata(string fileId)
		{
			var client = CreateClient();
			ManualResetEvent evt = new ManualResetEvent(false);
			CloudItem cloudItem = null;
			Exception innerException = null;
			client.GetFileMetadataAsCloudItemCompleted += (sender, args) =>
			{
				TryGetExceptionAndSetResetEvent(() => cloudItem = CreateCloudItem(args.Result), evt, out innerException);
			};
			Task.Run(() =>
			{
				client.GetFileMetadataAsCloudItemAsync(Credentials.Email, Credentials.Token, UseBetaService, fileId);
			});
			evt.WaitOne(30000);
			if (innerException != null)
			{
				throw innerException;
			}
			return cloudItem;
		}

		/// <summary>
		/// Falls back to SOAP only when the REST path throws, for example on a non-success status.
		/// If the REST wait times out it returns null without throwing, so the fallback does not
		/// run.
		/// </summary>
		public override Stream GetDocument(string fileId)
		{
            try
            {
                return GetDocumentRestApi(fileId);
            }
            catch (Exception)
            {
                return GetDocumentSoapApi(fileId);
            }
        }

        private Stream GetDocumentSoapApi(string fileId)
        {
			var client = CreateClient();
			ManualResetEvent evt = new ManualResetEvent(false);
			Stream result = null;
			Exception innerException = null;
			client.GetDocumentCompleted += (sender, args) =>
			{
				TryGetExceptionAndSetResetEvent(() =>
				{
					// The whole file arrives as one byte array and is held in memory behind the
					// returned MemoryStream.
					var array = args.Result.fileByteArray;
					result = new MemoryStream(array);
				}, evt, out innerException);				
			};
			Task.Run(() =>
			{
				client.GetDocumentAsync(Credentials.Email, Credentials.Token, UseBetaService, fileId);
			});
			evt.WaitOne(30000);
			if (innerException != null)
			{
				throw innerException;
			}
			return result;
		}

        /// <summary>
        /// Posts the JSON request on a worker task and waits up to 30 seconds for the response
        /// stream.
        /// </summary>
        private Stream GetDocumentRestApi(string fileId)
        {
            var client = CreateClient();
            ManualResetEvent evt = new ManualResetEvent(false);
            Stream result = null;
            Exception innerException = null;

            Task.Run(() =>
            {
                var req = new Drive365GetStreamRequest
                {
                    Email = Credentials.Email,
                    Token = Credentials.Token,
                    UseBeta = UseBetaService,
                    FileId = fileId
                };
                // The body looks like {"Email":…,"Token":…,"UseBeta":…,"FileId":…}, carrying the
                // same values the SOAP calls send as arguments.
                var content = new StringContent(JsonConvert.SerializeObject(req), Encoding.UTF8, "application/json");
                TryGetExceptionAndSetResetEvent(() =>
                {
                    // The relative path resolves against httpClient.BaseAddress. Blocking on
                    // .Result inside the task means any transport error is caught by
                    // TryGetExceptionAndSetResetEvent and rethrown below.
                    var response = httpClient.PostAsync("api/GetDocument", content).Result;
                    if (!response.IsSuccessStatusCode)
                    {
                        // Turning a failed status into an exception is what makes GetDocument try
                        // the SOAP path.
                        throw new Exception("RestApi failed to get document");
                    }
                    // Returns the live response content stream; the caller disposes it.
                    result = response.Content.ReadAsStreamAsync().Result;
                }, evt, out innerException);
            });
            evt.WaitOne(30000);
            if (innerException != null)
            {
                throw innerException;
            }
            return result;
        }

        /// <summary>
        /// Makes two remote calls in turn, metadata first and then content, so it can block for up
        /// to 30 seconds for each, or longer if the REST download fails and the SOAP fallback runs.
        /// </summary>
        public override CloudFileData GetDocument(CloudItem item)
        {
            return new CloudFileData
            {
                cloudItem = GetFileMetadata(item.Id),
                fileStream = GetDocument(item.Id)
            };
        }

        /// <summary>
        /// Returns the service's boolean, or false when no answer arrives within 30 seconds.
        /// </summary>
        public override bool DeleteFile(CloudItem item)
		{
			var client = CreateClient();
			ManualResetEvent evt = new ManualResetEvent(false);
			var result = false;
			Exception innerException = null;
			client.DeleteFileCompleted += (sender, args) =>
			{
				TryGetExceptionAndSetResetEvent(() => result = args.Result, evt, out innerException);
			};
			Task.Run(() =>
			{
				client.DeleteFileAsync(Credentials.Email, Credentials.Token, UseBetaService, item.Id);
			});
			evt.WaitOne(30000);
			if (innerException != null)
			{
				throw innerException;
			}
			return result;
		}

		/// <summary>
		/// Clears only the local state: IsLoggedIn then reports false and the next subscription
		/// check refetches. The server session is not contacted; GetLogOutEndpoint supplies the
		/// sign-out address for that.
		/// </summary>
		public void SignOut()
		{
			Credentials = null;
            SubscriptionResponse = null;
        }

        public override string GetLogOutEndpoint()
        {
            return "https://www.cloudhub.example/ups/Account/SignOutAccount";
        }

        /// <summary>
        /// Runs the action, captures any exception and always sets the event, so a failing handler
        /// cannot leave the waiter blocked. The exception, null on success, is in result before the
        /// event is set, so the waiter sees it.
        /// </summary>
        private void TryGetExceptionAndSetResetEvent(Action action, ManualResetEvent evt, out Exception result)
		{
			// The out parameter is reset first, so a successful run reports null.
			result = null;
			try
			{
				// A null action still sets the event, so the waiter is released right away.
				if(action != null)
				{
					action();
				}
			}
			catch (Exception ex)
			{
				result = ex;
			}
			finally
			{
				evt.Set();
			}
		}

		/// <summary>
		/// Renames through the service's RenameProject operation using the item's Id; returns false
		/// if the wait times out.
		/// </summary>
		public override bool RenameItem(CloudItem item, string newName)
		{
			var client = CreateClient();
			ManualResetEvent evt = new ManualResetEvent(false);
			var result = false;
			Exception innerException = null;
			client.RenameProjectCompleted += (sender, args) =>
			{
				TryGetExceptionAndSetResetEvent(() => result = args.Result, evt, out innerException);
			};
			Task.Run(() =>
			{
				client.RenameProjectAsync(Credentials.Email, Credentials.Token, UseBetaService, item.Id, newName);
			});
			evt.WaitOne(30000);
			if (innerException != null)
			{
				throw innerException;
			}
			return result;
		}

        [Obsolete("It is best advised to retrieve files in a folder based manner, using ListFilesInFolder() in conjunction with GetRootFolderId()")]
        public override List<CloudItem> ListAllFiles(IEnumerable<string> fileExtensions)
        {
            // Lists only the personal folder, applying the same case-insensitive extension filter
            // as ListFilesInFolder.
            var client = CreateClient();
            var list = new List<CloudItem>();
            ManualResetEvent evt = new ManualResetEvent(false);
            Exception innerException = null;
            client.ListFilesInPersonalFolderCompleted += (sender, args) =>
            {
                TryGetExceptionAndSetResetEvent(() => list.AddRange(args.Result.Where(item => fileExtensions.Any(fileExtension => item.Name.ToLower().EndsWith(fileExtension.ToLower()))).Select(CreateCloudItem)), evt, out innerException);
            };
            Task.Run(() => { client.ListFilesInPersonalFolderAsync(Credentials.Email, Credentials.Token, UseBetaService); });
            evt.WaitOne(30000);
            if (innerException != null)
            {
                throw innerException;
            }
            return list;
        }

        /// <summary>
        /// This member and the four after it are not supported by this store and throw
        /// NotSupportedException on every call.
        /// </summary>
        public override int GetFileSize(string fileId)
        {
            throw new NotSupportedException();
        }

        public override bool HasPermissionToEditFile(string fileId)
        {
            throw new NotSupportedException();
        }

        public override List<CloudFileCollaborator> GetFileCollaborators(string fileId)
        {
            throw new NotSupportedException();
        }

        public override bool GrantCollaboratorAccess(string fileId, List<CloudFileCollaborator> list)
        {
            throw new NotSupportedException();
        }

        public override CloudItem CreateFolder(string folderName, string folderId = null)
        {
            throw new NotSupportedException();
        }

		#endregion
	}
}
