/*
 * Works with a SharePoint site through its REST api, turning each storage call into a request
 * under the site address held in config.authorizeUri, which must be set first. Each api request
 * passes through AuthenticateRequest, which attaches the FedAuth and rtFa cookies, a cookie
 * container or network credentials, whichever comes first in that order. Each POST also fetches a
 * fresh form digest. Responses are verbose OData JSON with the payload under "d". ParseItem turns
 * file and folder entries into CloudItems whose Id is the server relative url, and later calls
 * address items by that url. SaveTaskList builds a task list and fills it from a
 * SharePointTaskList.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using ValdeTra.schedule;

namespace PrinoZa
{
    /// <summary>
    /// A SharePoint site (config.authorizeUri) over its REST api. Items are named by their server
    /// relative url. Signs in with the FedAuth/rtFa cookies of a web sign-in, a cookie header, or
    /// Windows credentials.
    /// </summary>
    public class SharepointConsumer : CloudStorageConsumer
    {
        /// <summary>
        /// PU has the same value as Unknown, and PEU the same value as Version2016. Each pair
        /// compares equal, so a stored Version cannot tell them apart.
        /// </summary>
        public enum Versions
        {
            Unknown,
            Version2013,
            Version2016,
            Online,
            PU = Unknown,
            PEU = Version2016
        }

        /// <summary>
        /// Stays Unknown until SetAuthorizeUri asks the server.
        /// </summary>
        public Versions Version { get; set; } = Versions.Unknown;
        /// <summary>
        /// When FedAuth is set, it and rtFa take precedence over every other sign-in in
        /// AuthenticateRequest; rtFa on its own is never sent.
        /// </summary>
        public Cookie FedAuth;
        public Cookie rtFa;
        public bool IsTaskList { get; set; }
        public string TaskListUrl { get; set; }
        public SharePointTaskList TaskList { get; set; }

        /// <summary>
        /// Each SetCredentials overload sets one of these two and clears the other, and
        /// GetLogOutEndpoint clears both.
        /// </summary>
        private ICredentials credentials;
        private CookieContainer cookies;

        /// <summary>
        /// config and token are created here so the site address can be stored before any sign-in.
        /// </summary>
        public SharepointConsumer()
        {
            name = "SharePoint";
            config = new OAuthServiceConfig();
            token = new OAuthToken();
        }

        /// <summary>
        /// Sets the site address and asks the server which version it runs.
        /// </summary>
        public void SetAuthorizeUri(string url)
        {
            // Surrounding spaces and trailing slashes are cut because every request appends
            // "/_api/..." to this value.
            config.authorizeUri = url.Trim().TrimEnd('/');
            // Must come after the assignment, because GetServerVersion reads config.authorizeUri.
            Version = GetServerVersion();
        }

        /// <summary>
        /// The site of a task list is the part of its url before "/Lists/".
        /// </summary>
        public void SetConfigAuthorizeUriFromTaskListUrl(string taskListUrl)
        {
            // For "/sites/a/Lists/Tasks/AllItems.aspx" the site is "/sites/a". A url with no
            // "/Lists/", or with it at the very start, gives -1 or 0 and leaves the address null,
            // which TokenIsOk reports as false.
            int index = taskListUrl.IndexOf("/Lists/", StringComparison.OrdinalIgnoreCase);
            config.authorizeUri = index > 0 ? taskListUrl.Substring(0, index) : null;
        }

        public void SetCredentials(string username, string password, string domain = "")
        {
            credentials = new NetworkCredential(username, password, domain);
            // Cleared because AuthenticateRequest prefers the cookie container over credentials.
            cookies = null;
        }

        /// <summary>
        /// Takes the cookies of a signed-in session as a "name=value; name=value" header.
        /// </summary>
        public void SetCredentials(string cookie, Uri uri)
        {
            cookies = new CookieContainer();
            // Parts without "=" are skipped, and each part splits at its first "=", so "a=1;
            // b=x=y" gives a="1" and b="x=y".
            foreach (var part in cookie.Split(';').Select(p => p.Trim()).Where(p => p.Contains("=")))
            {
                int eq = part.IndexOf('=');
                cookies.Add(uri, new Cookie(part.Substring(0, eq), part.Substring(eq + 1)));
            }
            credentials = null;
        }

        protected void AuthenticateRequest(ref HttpWebRequest request)
        {
            // FedAuth and rtFa are copied into a fresh container scoped to the site for each
            // request. The shared container is handed over as it is, so cookies the server sets
            // are kept for later requests. With nothing set, the request goes out with no sign-in.
            if (FedAuth != null)
            {
                var site = new Uri(config.authorizeUri);
                request.CookieContainer = new CookieContainer();
                request.CookieContainer.Add(site, new Cookie(FedAuth.Name, FedAuth.Value));
                if (rtFa != null)
                {
                    request.CookieContainer.Add(site, new Cookie(rtFa.Name, rtFa.Value));
                }
            }
            else if (cookies != null)
            {
                request.CookieContainer = cookies;
            }
            else if (credentials != null)
            {
                request.Credentials = credentials;
            }
        }

        protected string GetRequestDigestToken()
        {
            // SharepointRequest fetches a new digest this way for every POST, so each POST costs
            // two round trips.
            var request = (HttpWebRequest)WebRequest.Create(config.authorizeUri + "/_api/contextinfo");
            request.Method = "POST";
            request.Accept = "application/json;odata=verbose";
            request.ContentLength = 0;
            AuthenticateRequest(ref request);
            using (var response = request.GetResponse())
            {
                var json = JObject.Parse(new StreamReader(response.GetResponseStream()).ReadToEnd());
                return json["d"]["GetContextWebInformation"]["FormDigestValue"].ToString();
            }
        }

        private Versions GetServerVersion()
        {
            // Built outside the try, so a null or malformed site address throws to the caller.
            var uri = new Uri(config.authorizeUri);
            // Hosts ending in ".sharepoint.com" count as Online without any request.
            if (uri.Host.EndsWith(".sharepoint.com", StringComparison.OrdinalIgnoreCase))
            {
                return Versions.Online;
            }
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = "HEAD";
            WebResponse response;
            try
            {
                response = request.GetResponse();
            }
            catch (WebException e)
            {
                // An error status such as 401 still carries a response whose headers can be read.
                // A failure with no response leaves it null, and the method returns Unknown.
                response = e.Response;
            }
            catch (Exception)
            {
                return Versions.Unknown;
            }
            var header = response?.Headers["MicrosoftSharePointTeamServices"];
            response?.Dispose();
            if (header == null)
            {
                return Versions.Unknown;
            }
            // Only the major number counts: a header of "16.0.x" gives "16" and so Version2016,
            // and any other major gives Unknown.
            switch (header.Split('.')[0].Trim())
            {
                case "15":
                    return Versions.Version2013;
                case "16":
                    return Versions.Version2016;
                default:
                    return Versions.Unknown;
            }
        }

        private string SharepointRequest(string query, string method = "GET", Stream body = null, string xHttpMethod = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(config.authorizeUri + "/_api/" + query);
            request.Method = method;
            request.Accept = "application/json;odata=verbose";
            AuthenticateRequest(ref request);
            // A POST carries a request digest and a JSON content type. With xHttpMethod set, it is
            // tunnelled as that verb, and IF-MATCH "*" lets it act whatever the item's current
            // version.
            if (method == "POST")
            {
                request.Headers["X-RequestDigest"] = GetRequestDigestToken();
                request.ContentType = "application/json;odata=verbose";
                if (xHttpMethod != null)
                {
                    request.Headers["X-HTTP-Method"] = xHttpMethod;
                    request.Headers["IF-MATCH"] = "*";
                }
                // The request stream is opened even without a body, so a POST with no body is sent
                // empty.
                using (var stream = request.GetRequestStream())
                {
                    body?.CopyTo(stream);
                }
            }
            // A non-success status makes GetResponse throw a WebException, which RenameItem,
            // DeleteFile and TokenIsOk turn into false.
            using (var response = request.GetResponse())
            {
                return new StreamReader(response.GetResponseStream()).ReadToEnd();
            }
        }

        private static Stream JsonBody(string json)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(json));
        }

        /// <summary>
        /// Single quotes are doubled for the OData string literal that wraps the url, so "it's.mpp"
        /// becomes "it''s.mpp"; then the whole url is escaped for use in the address.
        /// </summary>
        private static string Quote(string serverRelativeUrl)
        {
            return Uri.EscapeDataString(serverRelativeUrl.Replace("'", "''"));
        }

        private CloudItem ParseItem(JToken item, bool isFolder)
        {
            // The full path joins only the scheme, host and port of the site with the server
            // relative url, which already starts with the site path.
            var site = new Uri(config.authorizeUri);
            var path = item["ServerRelativeUrl"].ToString();
            var lastEdited = item["TimeLastModified"]?.ToString();
            // Id is the server relative url, which every other call takes back as fileId or
            // folderId. When UniqueId is missing, it falls back to that url too.
            return new CloudItem
            {
                cloudConsumer = name,
                Name = item["Name"].ToString(),
                Id = path,
                UniqueId = item["UniqueId"]?.ToString() ?? path,
                FullPath = site.GetLeftPart(UriPartial.Authority) + path,
                isFolder = isFolder,
                fileVersion = item["UIVersionLabel"]?.ToString(),
                lastEdited = lastEdited,
                lastEditedDate = CloudUtils.GetLastEditedDate(lastEdited)
            };
        }

        [Obsolete("It is best advised to retrieve files in a folder based manner, using ListFilesInFolder() in conjunction with GetRootFolderId()")]
        public override List<CloudItem> ListAllFiles(IEnumerable<string> fileExtensions)
        {
            throw new NotSupportedException();
        }

        public override List<CloudItem> ListFilesInFolder(string folderId, IEnumerable<string> fileExtensions)
        {
            var items = new List<CloudItem>();
            // A null folderId means the site's root folder, which costs one more request to look
            // up.
            var folder = JObject.Parse(SharepointRequest("web/GetFolderByServerRelativeUrl('" + Quote(folderId ?? getRootFolderId()) + "')?$expand=Folders,Files"))["d"];
            // Every subfolder is kept, whatever the extensions, and subfolders come before files.
            foreach (var subFolder in folder["Folders"]["results"])
            {
                items.Add(ParseItem(subFolder, true));
            }
            foreach (var file in folder["Files"]["results"])
            {
                var item = ParseItem(file, false);
                // The match is a case-insensitive suffix, so ".mpp" accepts "Plan.MPP". An empty
                // extension list drops every file and keeps only the folders.
                if (fileExtensions.Any(e => item.Name.ToLower().EndsWith(e.ToLower())))
                {
                    items.Add(item);
                }
            }
            return items;
        }

        public override bool TokenIsOk()
        {
            if (config.authorizeUri == null)
            {
                return false;
            }
            try
            {
                // Any failure of the current-user request, whether from the network, sign-in or
                // parsing, counts as a bad token.
                return GetUser() != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override string getRootFolderId()
        {
            return JObject.Parse(SharepointRequest("web/RootFolder"))["d"]["ServerRelativeUrl"].ToString();
        }

        public override CloudItem SaveOverwriteDocument(Stream content, string fileId, string contentType = null)
        {
            // Rewound so a stream that was already read is still sent whole; a stream that cannot
            // seek is sent from wherever it stands.
            if (content.CanSeek)
            {
                content.Position = 0;
            }
            // Sent as a POST tunnelled to PUT on the file's $value, which replaces its content;
            // the metadata then needs a second request.
            SharepointRequest("web/GetFileByServerRelativeUrl('" + Quote(fileId) + "')/$value", "POST", content, "PUT");
            return GetFileMetadata(fileId);
        }

        public override CloudItem SaveCreateDocument(Stream content, string fileName, string contentType = null, string folderId = null)
        {
            if (content.CanSeek)
            {
                content.Position = 0;
            }
            // overwrite=true replaces any file of the same name in the folder.
            var response = SharepointRequest("web/GetFolderByServerRelativeUrl('" + Quote(folderId ?? getRootFolderId()) + "')/Files/add(url='" + Quote(fileName) + "',overwrite=true)", "POST", content);
            return ParseItem(JObject.Parse(response)["d"], false);
        }

        public override UserData GetUser()
        {
            var user = JObject.Parse(SharepointRequest("web/CurrentUser"))["d"];
            return new UserData
            {
                Id = user["Id"].ToString(),
                Name = user["Title"].ToString(),
                email = user["Email"].ToString()
            };
        }

        public override CloudItem GetFileMetadata(string fileId)
        {
            return ParseItem(JObject.Parse(SharepointRequest("web/GetFileByServerRelativeUrl('" + Quote(fileId) + "')"))["d"], false);
        }

        public override Stream GetDocument(string fileId)
        {
            // Built directly rather than through SharepointRequest, which would read the whole
            // response as text.
            var request = (HttpWebRequest)WebRequest.Create(config.authorizeUri + "/_api/web/GetFileByServerRelativeUrl('" + Quote(fileId) + "')/$value");
            request.Method = "GET";
            AuthenticateRequest(ref request);
            return request.GetResponseStream();
        }

        public override int GetFileSize(string fileId)
        {
            return (int)JObject.Parse(SharepointRequest("web/GetFileByServerRelativeUrl('" + Quote(fileId) + "')"))["d"]["Length"];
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

        public override string GetLogOutEndpoint()
        {
            // Built before the sign-in state is cleared. The site address and Version are kept, so
            // only a new sign-in is needed afterwards.
            var endpoint = config.authorizeUri + "/_layouts/15/SignOut.aspx";
            FedAuth = null;
            rtFa = null;
            credentials = null;
            cookies = null;
            return endpoint;
        }

        public override bool RenameItem(CloudItem item, string newName)
        {
            // Renaming "/sites/a/Docs/Old.mpp" to "New.mpp" gives "/sites/a/Docs/New.mpp", because
            // the parent path is kept up to its last slash.
            var newUrl = item.Id.Substring(0, item.Id.LastIndexOf('/') + 1) + newName;
            var kind = item.isFolder ? "GetFolderByServerRelativeUrl" : "GetFileByServerRelativeUrl";
            try
            {
                // Files pass flags=1, which SharePoint's MoveOperations defines as overwrite;
                // folders pass no flags. item.Id is not updated, so the caller still holds the old
                // url.
                SharepointRequest("web/" + kind + "('" + Quote(item.Id) + "')/moveto(newurl='" + Quote(newUrl) + "'" + (item.isFolder ? "" : ",flags=1") + ")", "POST");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override bool DeleteFile(CloudItem item)
        {
            // Folders use the folder endpoint and files the file endpoint, both as a POST
            // tunnelled to DELETE; any failure returns false.
            var kind = item.isFolder ? "GetFolderByServerRelativeUrl" : "GetFileByServerRelativeUrl";
            try
            {
                SharepointRequest("web/" + kind + "('" + Quote(item.Id) + "')", "POST", null, "DELETE");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Creates a task list named after the list's title, with the note, task id and work
        /// columns a standard task list lacks, and adds one item per task in task order, so the
        /// item ids follow the task ids that predecessors and parents name.
        /// </summary>
        public void SaveTaskList(SharePointTaskList taskList)
        {
            // The list's Id is needed to address it in the requests below, and its entity type
            // name is needed for the items.
            var list = JObject.Parse(SharepointRequest("web/lists", "POST", JsonBody(new JObject { ["__metadata"] = new JObject { ["type"] = "SP.List" }, ["BaseTemplate"] = 171, ["Title"] = taskList.Title }.ToString())))["d"];
            var listQuery = "web/lists(guid'" + list["Id"] + "')";
            // These are SharePoint field kinds: 3 is a multi-line note, 9 a number and 2
            // single-line text.
            foreach (var field in new[] { ("Notes", 3), ("TaskUID", 9), ("Work", 2) })
            {
                SharepointRequest(listQuery + "/fields", "POST", JsonBody(new JObject { ["__metadata"] = new JObject { ["type"] = "SP.Field" }, ["Title"] = field.Item1, ["FieldTypeKind"] = field.Item2 }.ToString()));
            }
            taskList.HasNotes = taskList.HasTaskUid = taskList.HasWork = taskList.HasParentID = true;
            taskList.AuthorizeUri = config.authorizeUri;
            taskList.Url = config.authorizeUri + "/Lists/" + taskList.Title;
            taskList.ListItemEntityType = list["ListItemEntityTypeFullName"].ToString();
            taskList.SiteUsers = new Dictionary<string, int>();
            foreach (var user in JObject.Parse(SharepointRequest("web/siteusers"))["d"]["results"])
            {
                // Keyed by display name, so when two users share a name only the later id is kept.
                taskList.SiteUsers[user["Title"].ToString()] = (int)user["Id"];
            }
            // A failing item throws out of the loop. The created list keeps the items posted so
            // far, and TaskList and TaskListUrl stay as they were.
            foreach (var item in taskList.GenerateTasksJson())
            {
                SharepointRequest(listQuery + "/items", "POST", JsonBody(item));
            }
            TaskList = taskList;
            TaskListUrl = taskList.Url;
        }

        public override CloudItem CreateFolder(string folderName, string folderId = null)
        {
            // TrimEnd avoids a double slash when the parent url ends in one; "Plans" under
            // "/sites/a/Docs" gives "/sites/a/Docs/Plans".
            var path = (folderId ?? getRootFolderId()).TrimEnd('/') + "/" + folderName;
            var response = SharepointRequest("web/Folders", "POST", JsonBody(new JObject { ["__metadata"] = new JObject { ["type"] = "SP.Folder" }, ["ServerRelativeUrl"] = path }.ToString()));
            return ParseItem(JObject.Parse(response)["d"], true);
        }
    }
}
