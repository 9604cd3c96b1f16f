/*
 * Connects the program to a business OneDrive drive through OAuth 2.0 and its REST file API, using
 * plain HttpWebRequest calls whose JSON replies are parsed with Newtonsoft.
 * RedeemCodeForAccessToken must run first. It turns an authorization code into a discovery token
 * and looks up the user's file service. It then stores the base endpoint, the resource id and a
 * resource-scoped access token, which every later call sends as a Bearer header. Listing,
 * metadata, download, upload, rename, delete and folder creation each build a URL from that
 * endpoint and an item id, and ids given as web URLs are first resolved back to item ids. GetUser
 * caches the user, TokenIsOk clears that cache to force a live check, and GetLogOutEndpoint wipes
 * all of this state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;
using Newtonsoft.Json.Converters;

namespace PrinoZa
{
    /// <summary>
    /// Keeps per-session state in three fields, so one instance serves one signed-in user; name,
    /// config and token are not declared here and come from the base class.
    /// </summary>
    public class OneDriveBusinessForWebConsumer : CloudStorageConsumer
    {
        /// <summary>
        /// Cached result of GetUser; null means not fetched yet, or cleared by TokenIsOk or logout.
        /// </summary>
        private UserData userData = null;
        /// <summary>
        /// Base URL of the user's file service, cut just before "me" so that paths like
        /// "drive/items/..." can be appended; it stays empty until RedeemCodeForAccessToken reaches
        /// discovery, and GetUser treats empty as not signed in.
        /// </summary>
        string _serviceEndpointUri = "";
        /// <summary>
        /// Resource id from discovery, used as the scope of the final token and as the prefix that
        /// marks a web URL GetFileIdFromFullPath can resolve.
        /// </summary>
        string _serviceResourceId = "";

        public OneDriveBusinessForWebConsumer() : base()
        {
            this.name = "OneDrive(business)";
            // Only the endpoints are set here; appKey and appSecret must be filled in before
            // RedeemCodeForAccessToken, which escapes both into its form posts.
            config = new OAuthServiceConfig { authorizeUri = "https://login.microsoftonline.com/common/oauth2/authorize", tokenUri = "https://login.microsoftonline.com/common/oauth2/token" };
            token = new OAuthToken();
        }

        /// <summary>
        /// Signs in in three steps: it trades the code for a token scoped to the discovery
        /// resource, asks discovery for the MyFiles service, then trades the refresh token for an
        /// access token scoped to that service's resource id. Only that last access token is kept;
        /// the earlier tokens are discarded. Every exception is swallowed, so a failure part-way
        /// can leave the endpoint and resource id set with no new access token, and callers only
        /// notice through TokenIsOk or GetUser.
        /// </summary>
        public void RedeemCodeForAccessToken(string accessCode, string redirectUri)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(config.tokenUri);
                webRequest.Method = "POST";
                // Form body for the authorization_code grant; the resource is fixed to discovery
                // because the file service address is not known yet.
                string parameters = "client_id=" + Uri.EscapeDataString(config.appKey) +
                                        "&redirect_uri=" + Uri.EscapeDataString(redirectUri) +
                                        "&client_secret=" + Uri.EscapeDataString(config.appSecret) +
                                        "&code=" + Uri.EscapeDataString(accessCode) +
                                        "&grant_type=authorization_code" +
                                        "&resource=https://api.office.com/discovery/";

                byte[] byteArray = Encoding.UTF8.GetBytes(parameters);

                webRequest.ContentType = "application/x-www-form-urlencoded";

                WebResponse response = null;
                using (Stream postStream = webRequest.GetRequestStream())
                {
                    // Add the post data to the web request
                    postStream.Write(byteArray, 0, byteArray.Length);
                }

                response = webRequest.GetResponse();

                // The reply must hold both access_token and refresh_token, or the indexer yields
                // null and ToString throws into the silent catch.
                JObject jObject = JObject.Parse(new StreamReader(response.GetResponseStream()).ReadToEnd());
                string tempAccess = jObject["access_token"].ToString();
                string tempRefresh = jObject["refresh_token"].ToString();
                webRequest.Abort();

                // Discovery lookup for the MyFiles service, authorized with the discovery-scoped
                // token just received.
                webRequest = (HttpWebRequest)WebRequest.Create("https://api.office.com/discovery/v2.0/me/services('MyFiles@O365_SHAREPOINT@v2.0')");

                webRequest.Headers["Authorization"] = "Bearer " + tempAccess;
                webRequest.Method = "GET";

                response = webRequest.GetResponse();

                jObject = JObject.Parse(new StreamReader(response.GetResponseStream()).ReadToEnd());
                webRequest.Abort();
                _serviceEndpointUri = jObject["serviceEndpointUri"].ToString().Substring(0, jObject["serviceEndpointUri"].ToString().LastIndexOf("me", StringComparison.OrdinalIgnoreCase));
                _serviceResourceId = jObject["serviceResourceId"].ToString();


                // The refresh_token grant lets the same sign-in yield a token valid for the file
                // service resource instead of discovery.
                webRequest = (HttpWebRequest)WebRequest.Create(config.tokenUri);
                webRequest.Method = "POST";
                parameters = "client_id=" + Uri.EscapeDataString(config.appKey) +
                                        "&redirect_uri=" + Uri.EscapeDataString(redirectUri) +
                                        "&client_secret=" + Uri.EscapeDataString(config.appSecret) +
                                        "&refresh_token=" + Uri.EscapeDataString(tempRefresh) +
                                        "&grant_type=refresh_token" +
                                        "&resource=" + Uri.EscapeDataString(_serviceResourceId);
                                        

                byteArray = Encoding.UTF8.GetBytes(parameters);

                webRequest.ContentType = "application/x-www-form-urlencoded";

                using (Stream postStream = webRequest.GetRequestStream())
                {
                    // Add the post data to the web request
                    postStream.Write(byteArray, 0, byteArray.Length);
                }

                response = webRequest.GetResponse();

                jObject = JObject.Parse(new StreamReader(response.GetResponseStream()).ReadToEnd());
                // Only the access token is stored; token.refresh_token keeps whatever value it
                // had.
                this.token.access_token = jObject["access_token"].ToString();
                webRequest.Abort();
            }
            catch
            {
            }
        }

        [Obsolete("It is best advised to retrieve files in a folder based manner, using ListFilesInFolder() in conjunction with GetRootFolderId()")]
        public override List<CloudItem> ListAllFiles(IEnumerable<string> fileExtensions)
        {
            // Always throws, so callers must walk the drive folder by folder.
            throw new NotSupportedException();
        }

        public override List<CloudItem> ListFilesInFolder(string folderId, IEnumerable<string> fileExtensions)
        {
            List<CloudItem> fileNames = new List<CloudItem>();

            // First page URL; later pages use the server-supplied next link exactly as given.
            string nextLink = _serviceEndpointUri + "drive/items/" + folderId + "/children";
            // Position for the next folder, so that folders stay ahead of all files even across
            // pages.
            int folderInsert = 0;
            while (nextLink != null)
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(nextLink);
                webRequest.Headers["Authorization"] = "Bearer " + token.access_token;
                webRequest.Method = "GET";

                WebResponse response = webRequest.GetResponse();
                JObject jObject = JObject.Parse(new StreamReader(response.GetResponseStream()).ReadToEnd());
                foreach (JObject file in jObject["value"])
                {
                    CloudItem tempCI = parseMetadataJObject(file);
                    if (tempCI.isFolder)
                    {
                        fileNames.Insert(folderInsert, tempCI);
                        folderInsert++;
                    }
                    else
                    {
                        // Matching is a plain suffix test, so an extension given without a dot,
                        // such as "docx", also matches a name like "mydocx".
                        foreach (string s in fileExtensions.Select(e => e.ToLower()))
                        {
                            if (tempCI.Name.ToLower().EndsWith(s))
                            {
                                fileNames.Add(tempCI);
                                break;
                            }
                        }
                    }
                }
                webRequest.Abort();
                // A missing @odata.nextLink ends the loop.
                nextLink = jObject["@odata.nextLink"] == null ? null : jObject["@odata.nextLink"].ToString();
            }

            return fileNames;
        }

        /// <summary>
        /// Judges the token by making a real user lookup, not by checking expiry. A null access
        /// token fails at once; otherwise the cached user is cleared so that GetUser must call the
        /// service.
        /// </summary>
        public override bool TokenIsOk()
        {
            if (token.access_token == null)
            {
                return false;
            }
            else
            {
                try
                {
                    //check to see if the token doesn't have to be refreshed by some online call
                    userData = null;
                    // GetUser returns null both when no endpoint was discovered and when its call
                    // fails, and either case gives false here.
                    userData = this.GetUser();
                    if (userData == null)
                    {
                        return false;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Asks the service for drive/root and returns its id. SaveCreateDocument and CreateFolder
        /// call this when no folder id is given, and web errors reach the caller.
        /// </summary>
        public override string getRootFolderId()
        {
            // create web request
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(_serviceEndpointUri + "drive/root");
            webRequest.Headers["Authorization"] = "Bearer " + token.access_token;
            webRequest.Method = "GET";

            // get JSON response
            WebResponse response = webRequest.GetResponse();
            JObject jObject = JObject.Parse(new StreamReader(response.GetResponseStream()).ReadToEnd());
            webRequest.Abort();



            // return ID from drive/root call
            return jObject["id"].ToString();
        }

        /// <summary>
        /// Returns the drive owner's display name and id from me/drive and caches them in userData,
        /// so later calls make no request. It returns null without a request when no endpoint is
        /// set, and null on any failure, including a reply without owner.user.
        /// </summary>
        public override UserData GetUser()
        {
            if (userData != null)
            {
                return userData;
            }
            if (_serviceEndpointUri == "")
            {
                return null;
            }
            try
            {
                // create web request
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(_serviceEndpointUri + "me/drive");
                webRequest.Headers["Authorization"] = "Bearer " + token.access_token;
                webRequest.Method = "GET";

                // get JSON response
                WebResponse response = webRequest.GetResponse();
                JObject jObject = JObject.Parse(new StreamReader(response.GetResponseStream()).ReadToEnd());
                string name = jObject["owner"]["user"]["displayName"].ToString();
                string id = jObject["owner"]["user"]["id"].ToString();
                userData = new UserData { Id = id, Name = name };
                webRequest.Abort();


                return userData;
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Accepts an item id or a full web URL; a URL, recognised only by its "http" prefix, is
        /// resolved to an id before the item request.
        /// </summary>
        public override CloudItem GetFileMetadata(string fileId)
        {
            // if file ID comes in as a URL, we need to isolate the file ID
            if (fileId.StartsWith("http"))
            {
                fileId = GetFileIdFromFullPath(fileId);
            }
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(_serviceEndpointUri + "drive/items/" + fileId);
            webRequest.Headers["Authorization"] = "Bearer " + token.access_token;
            webRequest.Method = "GET";

            // get JSON response
            HttpWebResponse response2 = (HttpWebResponse)webRequest.GetResponse();
            JObject jObject2 = JObject.Parse(new StreamReader(response2.GetResponseStream()).ReadToEnd());

            return parseMetadataJObject(jObject2);
        }

        /// <summary>
        /// Maps one drive item JSON object to a CloudItem. Id and UniqueId both get the item id,
        /// FullPath gets webUrl and fileVersion gets eTag; an item counts as a folder when it has a
        /// "folder" property at all. If id, webUrl, name, eTag or lastModifiedDateTime is missing,
        /// ToString is called on null and throws.
        /// </summary>
        private CloudItem parseMetadataJObject(JObject retVal)
        {
            CloudItem returnItem = new CloudItem
            {
                Id = retVal["id"].ToString(),
                UniqueId = retVal["id"].ToString(),
                FullPath = retVal["webUrl"].ToString(),
                Name = retVal["name"].ToString(),
                isFolder = retVal["folder"] == null ? false : true,
                cloudConsumer = name,
                fileVersion = retVal["eTag"].ToString(),
                lastEdited = retVal["lastModifiedDateTime"].ToString()
            };



            return returnItem;
        }

        /// <summary>
        /// Returns the open response stream of the item's content, which the caller reads and must
        /// close.
        /// </summary>
        public override System.IO.Stream GetDocument(string fileId)
        {
            // if file ID comes in as a URL, we need to isolate the file ID
            if (fileId.StartsWith("http"))
            {
                fileId = GetFileIdFromFullPath(fileId);
            }
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(_serviceEndpointUri + "drive/items/" + fileId + "/content");
            webRequest.Headers["Authorization"] = "Bearer " + token.access_token;
            webRequest.Method = "GET";


            WebResponse response = webRequest.GetResponse();
            return response.GetResponseStream();
        }

        /// <summary>
        /// Resolves a full web URL to an item id. Only URLs that start with the discovered resource
        /// id are handled; all others come back unchanged. It searches the drive for the URL's last
        /// segment and compares each hit's unescaped webUrl with the unescaped input. If the search
        /// finds nothing, it rebuilds a drive-relative path and looks that up instead. The first
        /// search is outside the try, so its errors reach the caller; later failures return the
        /// input unchanged, which callers then use as an id.
        /// </summary>
        private string GetFileIdFromFullPath(string filePath)
        {
            // can't do anything, so return the original value
            if (!filePath.StartsWith(_serviceResourceId))
            {
                return filePath;
            }

            // grab everything after the last "/"
            int lastSlashIndex = filePath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
            // For ".../Documents/a%20b.docx" the segment is "a%20b.docx"; unescaping and then
            // escaping again yields "a%20b.docx" whether the input was escaped once or not at all.
            string fileUrl = filePath.Substring(lastSlashIndex + 1);

            // and then make sure that it's been properly unescaped (messes up sometimes!!)
            fileUrl = Uri.UnescapeDataString(fileUrl);

            // properly re-escape it now, so it can go into the search endpoint
            fileUrl = Uri.EscapeDataString(fileUrl);

            // search the drive for the file name
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(_serviceEndpointUri + "drive/root/view.search?q=" + fileUrl);
            webRequest.Headers["Authorization"] = "Bearer " + token.access_token;
            webRequest.Method = "GET";

            // get JSON response
            HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();
            JObject jObject = JObject.Parse(new StreamReader(response.GetResponseStream()).ReadToEnd());
            webRequest.Abort();

            string retFileID = filePath;
            // compare the web url to what was passed in - if there's a match, return the full id passed back in the query
            try
            {
                // Each hit costs its own request. The loop stops at the first matching webUrl, and
                // with no match retFileID stays the original URL.
                if (jObject["value"].Count() > 0)
                {
                    foreach (JObject retVal in jObject["value"])
                    {
                        string id = retVal["id"].ToString();
                        // Only webUrl is selected, because the id returned by the search is what
                        // this method returns.
                        webRequest = (HttpWebRequest)WebRequest.Create(_serviceEndpointUri + "drive/items/" + id + "?select=webUrl");
                        webRequest.Headers["Authorization"] = "Bearer " + token.access_token;
                        webRequest.Method = "GET";

                        // get JSON response
                        response = (HttpWebResponse)webRequest.GetResponse();
                        JObject jObj2 = JObject.Parse(new StreamReader(response.GetResponseStream()).ReadToEnd());
                        webRequest.Abort();
                        if (Uri.UnescapeDataString(jObj2["webUrl"].ToString()) == Uri.UnescapeDataString(filePath))
                        {
                            retFileID = id;
                            break;
                        }
                    }
                }
                else
                {
                    // the above didn't work, so fall back to manually parsing the full path - this may still not work, as the path may not match (i.e. user path link versus alt user path)
                    string[] strParts = Uri.UnescapeDataString(filePath).Split(new char[] { '/' });
                    int counter = 0;
                    int startPos = 0;
                    foreach (string part in strParts)
                    {
                        if (part.ToLower() == "personal")
                        {
                            startPos = counter + 3;
                            break;
                        }
                        counter++;
                    }
                    string serverPart = "";
                    // build the new path to query on
                    for (int i = startPos; i < strParts.Length; i++)
                    {
                        serverPart += "/" + strParts[i];
                    }
                    // EscapeDataString also escapes the slashes, giving "drive/root:%2Fa%2Fb.docx"
                    // for the example above; a hit returns that item's id directly.
                    webRequest = (HttpWebRequest)WebRequest.Create(_serviceEndpointUri + "drive/root:" + Uri.EscapeDataString(serverPart));
                    webRequest.Headers["Authorization"] = "Bearer " + token.access_token;
                    webRequest.Method = "GET";

                    // get JSON response
                    WebResponse response2 = webRequest.GetResponse();
                    jObject = JObject.Parse(new StreamReader(response2.GetResponseStream()).ReadToEnd());
                    return jObject["id"].ToString();
                }
            }
            catch
            {
                // do nothing - this will be caught certainly from the above
            }
            // Reached after the search branch or after any exception in the try, so it holds the
            // matched id or the original URL.
            return retFileID;
        }

        /// <summary>
        /// Reads the size from the item's metadata and returns 0 when the reply has no size. Unlike
        /// GetFileMetadata it does not resolve URLs, so fileId must already be an item id.
        /// </summary>
        public override int GetFileSize(string fileId)
        {
            // create web request for the item's metadata
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(_serviceEndpointUri + "drive/items/" + fileId);
            webRequest.Headers["Authorization"] = "Bearer " + token.access_token;
            webRequest.Method = "GET";

            // get JSON response
            HttpWebResponse response2 = (HttpWebResponse)webRequest.GetResponse();
            JObject jObject2 = JObject.Parse(new StreamReader(response2.GetResponseStream()).ReadToEnd());
            webRequest.Abort();

            if (jObject2["size"] == null)
            {
                return 0;
            }
            else
            {
                return (int)jObject2["size"];
            }
        }

        public override String GenerateShareUrlParam(CloudItem item)
        {
            // use the item's full path rather than its file ID
            return name + "://" + Uri.EscapeDataString(item.FullPath);
        }

        public override CloudItem GetCloudItemFromParam(String urlParam)
        {
            // A parameter without this consumer's prefix gives null.
            if (!urlParam.StartsWith(name + "://"))
            {
                return null;
            }
            else
            {

                // Drops the name plus "://"; for "OneDrive(business)" that is 18 + 3 = 21
                // characters.
                urlParam = urlParam.Substring(name.Length + 3);

                // The unescaped web URL becomes Id, so GetFileMetadata and GetDocument later see
                // an "http" prefix and resolve it to a real item id.
                return new CloudItem { cloudConsumer = name, Id = Uri.UnescapeDataString(urlParam) };
            }
        }


        /// <summary>
        /// Strips the same prefix length without checking the prefix and without unescaping, so the
        /// result is still the escaped web URL; a parameter shorter than the prefix makes Remove
        /// throw.
        /// </summary>
        public override string GetUniqueIdFromUrlParam(string parameter)
        {
            return parameter.Remove(0, name.Length + 3);
        }


        /// <summary>
        /// Clears the tokens, cached user, endpoint and resource id, so GetUser returns null and
        /// TokenIsOk returns false until the next sign-in; the returned sign-out URL is for the
        /// caller to visit.
        /// </summary>
        public override string GetLogOutEndpoint()
        {
            this.token.access_token = null;
            this.token.refresh_token = null;
            userData = null;
            _serviceEndpointUri = "";
            _serviceResourceId = "";

            return "https://login.microsoftonline.com/logout.srf?wa=wsignoutcleanup1.0";
        }

        // overwrites the content of an existing file
        public override CloudItem SaveOverwriteDocument(System.IO.Stream content, string fileId, string contentType = null)
        {
            // Reset content stream position to beginning
            if (content.CanSeek)
            {
                // A stream that cannot seek is sent from its current position.
                content.Position = 0;
            }


            // create web request for the existing item's content
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(_serviceEndpointUri + "drive/items/" + fileId + "/content");
            webRequest.Headers["Authorization"] = "Bearer " + token.access_token;
            webRequest.Method = "PUT";
            webRequest.Headers["Overwrite"] = "T";

            webRequest.Accept = "*/*";
            webRequest.ContentType = "multipart/form-data; charset=utf-8";
            webRequest.Headers["Accept-Language"] = "en-us";

            WebResponse response;
            // getting the request and response streams
            using (Stream postStream = webRequest.GetRequestStream())
            {
                // Add the post data to the web request
                content.CopyTo(postStream);
            }

            response = webRequest.GetResponse();

            webRequest.Abort();
            // The PUT reply is not read; a second request fetches fresh metadata, so the caller
            // gets the new eTag and modification time.
            return GetFileMetadata(fileId);

        }

        public override CloudItem SaveCreateDocument(System.IO.Stream content, string fileName, string contentType = null, string folderId = null)
        {
            // Reset content stream position to beginning
            if (content.CanSeek)
            {
                content.Position = 0;
            }


            // default to the root folder
            if (folderId == null)
            {
                // Defaulting to the root costs one extra request for its id.
                folderId = getRootFolderId();
            }
            // create web request from the generated URL - used when creating a new cloud item to save to the file system
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(_serviceEndpointUri + "drive/items/" + folderId + ":/" + Uri.EscapeDataString(fileName) + ":/content");
            // The URL addresses the new file by parent id and escaped name in the form
            // "items/{folder}:/{name}:/content", so a single PUT both names and uploads it.
            webRequest.Headers["Authorization"] = "Bearer " + token.access_token;
            webRequest.Method = "PUT";
            webRequest.Headers["Overwrite"] = "T";

            webRequest.Accept = "*/*";
            webRequest.ContentType = "multipart/form-data; charset=utf-8";
            webRequest.Headers["Accept-Language"] = "en-us";

            WebResponse response;
            // getting the request and response streams
            using (Stream postStream = webRequest.GetRequestStream())
            {
                // Add the post data to the web request
                content.CopyTo(postStream);
            }

            response = webRequest.GetResponse();
            // The upload reply supplies the new item's id, which a separate metadata request then
            // uses.
            JObject jObject = JObject.Parse(new StreamReader(response.GetResponseStream()).ReadToEnd());
            webRequest.Abort();

            // return the metadata of the new file
            return GetFileMetadata(jObject["id"].ToString());
        }

        // new function doesn't have permissions functionality
        public override bool RenameItem(CloudItem item, string newName)
        {
            // Renames by PATCHing a JSON body that holds only the new name. It returns true only
            // for status 200; error statuses make GetResponse throw a WebException to the caller.
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(_serviceEndpointUri + "drive/items/" + item.Id);
            webRequest.Headers["Authorization"] = "Bearer " + token.access_token;
            webRequest.Method = "PATCH";
            webRequest.ContentType = "application/json";

            byte[] byteArray = Encoding.UTF8.GetBytes(new JObject { ["name"] = newName }.ToString());
            using (Stream postStream = webRequest.GetRequestStream())
            {
                postStream.Write(byteArray, 0, byteArray.Length);
            }

            HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();
            webRequest.Abort();
            return response.StatusCode == HttpStatusCode.OK;
        }

        public override bool DeleteFile(CloudItem item)
        {
            // True only for 204 No Content; other success codes give false, and error codes throw
            // from GetResponse.
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(_serviceEndpointUri + "drive/items/" + item.Id);
            webRequest.Headers["Authorization"] = "Bearer " + token.access_token;
            webRequest.Method = "DELETE";

            HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();
            webRequest.Abort();
            return response.StatusCode == HttpStatusCode.NoContent;
        }

        /// <summary>
        /// Creates a subfolder under folderId, or under the root when folderId is null, and parses
        /// the item straight from the POST reply with no further lookup.
        /// </summary>
        public override CloudItem CreateFolder(string folderName, string folderId = null)
        {
            if (folderId == null)
            {
                folderId = getRootFolderId();
            }
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(_serviceEndpointUri + "drive/items/" + folderId + "/children");
            webRequest.Headers["Authorization"] = "Bearer " + token.access_token;
            webRequest.Method = "POST";
            webRequest.ContentType = "application/json";

            // The empty "folder" object marks the new child as a folder instead of a file.
            byte[] byteArray = Encoding.UTF8.GetBytes(new JObject { ["name"] = folderName, ["folder"] = new JObject() }.ToString());
            using (Stream postStream = webRequest.GetRequestStream())
            {
                postStream.Write(byteArray, 0, byteArray.Length);
            }

            WebResponse response = webRequest.GetResponse();
            JObject jObject = JObject.Parse(new StreamReader(response.GetResponseStream()).ReadToEnd());
            webRequest.Abort();
            return parseMetadataJObject(jObject);
        }

        public override bool HasPermissionToEditFile(string fileId)
        {
            // Permission checks and collaborator handling are not implemented here; this method
            // and the two below always throw NotSupportedException.
            throw new NotSupportedException();
        }

        // new function doesn't have permissions functionality
        public override List<CloudFileCollaborator> GetFileCollaborators(string fileId)
        {
            throw new NotSupportedException();
        }

        // new function doesn't have permissions functionality
        public override bool GrantCollaboratorAccess(string fileId, List<CloudFileCollaborator> list)
        {
            throw new NotSupportedException();
        }
    }
}
