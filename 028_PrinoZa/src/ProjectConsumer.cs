/*
 * Reads and writes projects on a Project Server or Project Online site through its REST and CSOM
 * endpoints, and shows each project to the cloud-consumer base as a single non-folder item.
 * Listing and metadata turn a project's OData entry into a CloudItem whose Id is the project's
 * REST URI, and ProjectConvertFileId turns that Id back into a Guid. Reading fills an MPP file
 * from server data and returns it as a memory stream. Saving deletes any project with the same
 * Guid, then rebuilds it from the uploaded MPP through a fixed order of create, property, REST and
 * CSOM steps. The private project and file fields carry state from one step to the next, so
 * GetCloudItem and the batch helpers depend on an earlier step having set project.
 */
using ValdeTra.Mpp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace PrinoZa
{
    public partial class ProjectConsumer : SharepointConsumer
    {
        public Lang lang;
        /// <summary>
        /// Template passed to CreateMPP when ReadProject builds a new MPP file to fill.
        /// </summary>
        public MPPFile global;
        public EnterpriseCustomFields ecf;
        public bool waitPublish;
        /// <summary>
        /// When true, ReadProject deletes the project after reading it, without waiting for the
        /// deletion job.
        /// </summary>
        public bool deleteAfterRead;

        /// <summary>
        /// The project that the current operation acts on. RenameItem, ReadProject and SaveProject
        /// replace it, and GetCloudItem and RestRequestPostBatch read it.
        /// </summary>
        private PublishedProject project;
        private ProjectCustomFields customFields;
        /// <summary>
        /// MPP document that ReadProject builds or SaveProject opens from the uploaded stream.
        /// </summary>
        private MPPFile file;

        public override string PickerName
        {
            get { if (Version == Versions.Online) return "Project Online"; return "Project Server"; }
        }

        public ProjectConsumer(Lang _lang)
        {
            name = "ProjectOnline";
            lang = _lang;
        }
        public ProjectConsumer()
        {
            name = "ProjectOnline";
        }
        /// <summary>
        /// Unlike the other constructors, this one builds a new config and token and binds them to
        /// the given site and cookie, so the instance can send requests right away.
        /// </summary>
        public ProjectConsumer(Uri uri, string cookie)
        {
            name = "ProjectOnline";
            config = new OAuthServiceConfig();
            SetAuthorizeUri(uri.ToString());
            token = new OAuthToken();
            SetCredentials(cookie, uri);
        }

        /// <summary>
        /// folderId and fileExtensions are ignored. Each project from GetProjects(true) becomes one
        /// item, and its Id is the entry's metadata URI, which RestRequest accepts as a full
        /// address when GetFileMetadata later queries it.
        /// </summary>
        public override List<CloudItem> ListFilesInFolder(string folderId, IEnumerable<string> fileExtensions)
        {
            var items = new List<CloudItem>();
            var jarr = GetProjects(true);
            foreach (JObject project in jarr)
            {
                items.Add(new CloudItem
                {
                    cloudConsumer = name,
                    isFolder = false,
                    Name = project["Name"].ToString(),
                    Id = project["__metadata"]["uri"].ToString()
                });
            }
            return items;
        }

        public override Stream GetDocument(string fileId)
        {
            var pid = ProjectConvertFileId(fileId);
            // An empty Guid from the conversion makes CheckStatus throw "File was deleted or
            // moved." before any data is read.
            CheckStatus(pid, true);
            return ReadProject(pid);
        }

        public override bool RenameItem(CloudItem item, string newName)
        {
            try
            {
                var pid = ProjectConvertFileId(item.Id);
                // The cleaned name is used both in the payload and in the final comparison, so a
                // rename to "A:B.mpp" succeeds when the server reports "AB".
                var name = CorrectName(newName);
                // The name is inserted without JSON escaping. CorrectName has already removed
                // double quotes and backslashes, so the string stays valid JSON.
                var payload = "{\"__metadata\": {\"type\":\"PS.PublishedProject\"}, \"Name\":\"" + name + "\"}";
                // ProjectCheckOut and ProjectCheckIn take no id, so the project field is pointed
                // at the target before they run.
                project = new PublishedProject(pid, name);
                ProjectCheckOut(true);
                // The PATCH edits the Draft between check-out and check-in. RestRequest adds
                // IF-MATCH * to every PATCH.
                RestRequest("ProjectServer/Projects('" + pid.ToString() + "')/Draft", "PATCH", payload, true);
                ProjectCheckIn(true);
                // Success means reading the entry back and finding the new name. Any exception,
                // including the one GetFileMetadata throws, gives false.
                var itm = GetFileMetadata(item.Id);
                return itm != null && itm.Name == name;
            }
            catch (Exception) { return false; }
        }

        public override bool DeleteFile(CloudItem item)
        {
            try
            {
                var pid = ProjectConvertFileId(item.Id);
                // Uses the waiting form of ProjectDelete, so the result comes from the status
                // check made after the deletion job ends.
                return ProjectDelete(pid);
            }
            catch (Exception) { return false; }
        }

        public override CloudItem SaveOverwriteDocument(Stream content, string fileId, string contentType = null)
        {
            var pid = ProjectConvertFileId(fileId);
            var name = ProjectNameByGuid(pid); //keep name
            // Overwriting is refused while the project is checked out. SaveProject then deletes it
            // and recreates it under the same Guid and name.
            CheckStatus(pid, false);
            SaveProject(content, name, pid);
            return GetCloudItem();
        }

        public override CloudItem SaveCreateDocument(Stream content, string name, string contentType = null, string folderId = null)
        {
            name = CorrectName(name);
            // If a project with the cleaned name exists, it is checked and replaced like an
            // overwrite. If none exists, an empty Guid passes CheckStatus and SaveProject skips
            // the delete.
            var guid = ProjectGuidByName(name);
            CheckStatus(guid, false);
            SaveProject(content, name, guid);
            // GetCloudItem reads the project field that SaveProject just set.
            return GetCloudItem();
        }

        /// <summary>
        /// Read mode only requires a non-empty id. Write mode allows an empty id, meaning a new
        /// project, and otherwise requires ProjectCheckStatus to report IsCheckedOut as "False".
        /// </summary>
        private void CheckStatus(Guid pid, bool read)
        {
            if (read) { if (pid == Guid.Empty) { throw new Exception("File was deleted or moved."); } }
            else if (pid != Guid.Empty && (!ProjectCheckStatus(pid, true, "IsCheckedOut", "False")))
            { throw new Exception("Project already checked out."); }
        }

        /// <summary>
        /// Characters dropped from project names. They include the double quote and backslash that
        /// the rename payload depends on being absent.
        /// </summary>
        private static string invalid = "\"#%&*:<=>?/\r\n\t\\{|}~";

        /// <summary>
        /// Replace removes every ".mpp" anywhere in the name and is case-sensitive. "Plan.mpp"
        /// becomes "Plan", and "A:B.MPP" becomes "AB.MPP". A name made only of removed characters
        /// becomes empty.
        /// </summary>
        private string CorrectName(string name)
        {
            string n = string.Empty;
            name = name.Replace(".mpp", "");
            foreach (char c in name)
            {
                if (!invalid.Contains(c.ToString()))
                { n += c.ToString(); }
            }
            return n;
        }

        /// <summary>
        /// fileId is the full OData URI of the project. The entry sits under "d" in the verbose
        /// JSON.
        /// </summary>
        public override CloudItem GetFileMetadata(string fileId)
        {
            try
            {
                var repsonse = RestRequest(fileId, "GET");
                var jobj = JObject.Parse(repsonse)["d"] as JObject;
                return new CloudItem
                {
                    cloudConsumer = name,
                    isFolder = false,
                    Name = jobj["Name"].ToString(),
                    Id = jobj["__metadata"]["uri"].ToString()
                }; ;
            }
            catch { throw new Exception("File was deleted or moved."); }
        }

        /// <summary>
        /// Builds the project's REST URI from authorizeUri and project.Id without asking the
        /// server, so project must already be set.
        /// </summary>
        private CloudItem GetCloudItem()
        {
            return new CloudItem
            {
                cloudConsumer = name,
                isFolder = false,
                Name = project.Name,
                Id = config.authorizeUri + "/_api/ProjectServer/Projects('" + project.Id.ToString() + "')"
            };
        }

        /// <summary>
        /// Posts a ready-made CSOM request body to client.svc/ProcessQuery with a fresh request
        /// digest. An empty req returns "" without any network call, and any failure also returns
        /// "".
        /// </summary>
        private string CSOMRequest(string req)
        {
            if (string.IsNullOrEmpty(req)) return string.Empty;

            string response = string.Empty;
            try
            {
                string uri = config.authorizeUri + "/_vti_bin/client.svc/ProcessQuery";
                var request = (HttpWebRequest)WebRequest.Create(uri);
                request.Method = "POST";
                request.Headers["X-RequestDigest"] = GetRequestDigestToken();
                AuthenticateRequest(ref request);
                request.ContentType = "application/json;odata=verbose";
                request.Accept = "application/json;odata=verbose";
                byte[] postBytes = Encoding.UTF8.GetBytes(req);
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(postBytes, 0, postBytes.Length);
                }
                var webResponse = request.GetResponse() as HttpWebResponse;
                response =  new StreamReader(request.GetResponse().GetResponseStream()).ReadToEnd();
                request.Abort();
            }
            catch { }
            return response;
        }

        /// <summary>
        /// A query that starts with authorizeUri is used as the full address. Otherwise it is
        /// appended to "/_api/", so "ProjectServer/Projects('…')/deleteObject" becomes authorizeUri
        /// + "/_api/ProjectServer/Projects('…')/deleteObject".
        /// </summary>
        private string RestRequest(string query, string type, string body = "", bool verbose = true)
        {
            string response = string.Empty;
            try
            {
                string uri = query.ToLowerInvariant().StartsWith(config.authorizeUri) ?
                    query : config.authorizeUri + "/_api/" + query;
                Uri url = new Uri(config.authorizeUri);
                var request = (HttpWebRequest)WebRequest.Create(uri);
                request.Method = type;
                request.Headers["X-RequestDigest"] = GetRequestDigestToken();
                AuthenticateRequest(ref request);
                request.SetHeader("Host", url.Host);
                if (type == "PATCH")
                {
                    // IF-MATCH * makes the server apply the PATCH whatever the item's current ETag
                    // is.
                    request.Headers["IF-MATCH"] = "*";
                }
                // verbose sets odata=verbose on both ContentType and Accept. Otherwise only
                // ContentType is set, to plain JSON.
                if (verbose)
                {
                    request.ContentType = "application/json;odata=verbose";
                    request.Accept = "application/json;odata=verbose";
                }
                else
                {
                    request.ContentType = "application/json";
                }
                // A POST always gets a request body, even an empty one, and other methods get one
                // only when body is non-empty.
                if (type == "POST" || body != string.Empty)
                {
                    var postBytes = Encoding.UTF8.GetBytes(body);
                    using (var stream = request.GetRequestStream())
                    {
                        stream.Write(postBytes, 0, postBytes.Length);
                    }
                }
                var webResponse = request.GetResponse() as HttpWebResponse;
                response =  new StreamReader(request.GetResponse().GetResponseStream()).ReadToEnd();
                request.Abort();
            }
            catch (WebException e) when (type == "GET" && (e.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
            {
                // Only a GET of an item that is not there gives "", which ProjectCheckStatus reads
                // as a missing project; any other failure reaches the caller.
            }
            return response;
        }

        /// <summary>
        /// Sends one $batch holding a single changeset with every item whose Skip() is false. Each
        /// part uses the item's Method and Endpoint, has item.ToString() as its body, and uses a
        /// verbose content type only for new items.
        /// </summary>
        private bool RestRequestPostBatch(List<ClientObject> items, string query)
        {
            bool ret = false;
            try
            {
                var guids = Guid.NewGuid().ToString();
                var guidcs = Guid.NewGuid().ToString();

                var boundaryBatch = "batch_" + guids;
                var boundaryChange = "changeset_" + guidcs;

                Uri url = new Uri(config.authorizeUri);
                string uri = config.authorizeUri + "/_api/$batch";

                var request = (HttpWebRequest)WebRequest.Create(uri);
                AuthenticateRequest(ref request);
                request.Method = "POST";
                request.SetHeader("Host", url.Host);
                request.ContentType = "multipart/mixed; boundary=" + boundaryBatch;
                request.Headers["X-RequestDigest"] = GetRequestDigestToken();

                StringBuilder sb = new StringBuilder();
                sb.Append("--" + boundaryBatch + "\r\n" +
                        "Content-Type: multipart/mixed; boundary=\"" + boundaryChange + "\"\r\n" +
                        "Content-Transfer-Encoding: binary\r\n\r\n");
                // Part addresses are built from project.Endpoint rather than authorizeUri, so the
                // project field must be set before this call.
                string baseUri = project.Endpoint + "/_api/" + query;
                foreach (var item in items)
                {
                    if (!item.Skip())
                    {
                        sb.Append("--" + boundaryChange);
                        sb.Append("\r\n");
                        sb.Append("Content-Type: application/http");
                        sb.Append("\r\n");
                        sb.Append("Content-Transfer-Encoding: binary");
                        sb.Append("\r\n");
                        sb.Append("\r\n");
                        sb.Append(item.Method + " " + baseUri + item.Endpoint + " HTTP/1.1");
                        sb.Append("\r\n");
                        sb.Append("Content-Type: application/json" + (item.IsNew ? ";odata=verbose" : ""));
                        sb.Append("\r\n");
                        sb.Append("\r\n");
                        sb.Append(item.ToString());
                        sb.Append("\r\n");
                        sb.Append("\r\n");
                    }
                }
                // The changeset is closed before the outer batch, matching the nesting of the
                // multipart parts.
                sb.Append("--" + boundaryChange + "--\r\n");
                sb.Append("\r\n--" + boundaryBatch + "--\r\n");
                var postBytes = Encoding.UTF8.GetBytes(sb.ToString());
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(postBytes, 0, postBytes.Length);
                }
                var webResponse = request.GetResponse() as HttpWebResponse;
                var respStr = new StreamReader(request.GetResponse().GetResponseStream()).ReadToEnd();
                // Returns true when the response text contains "200 OK" anywhere. Any exception
                // returns false.
                ret = respStr.Contains("200 OK");
                request.Abort();                
            }
            catch { }
            return ret;
        }

        /// <summary>
        /// Splits the items into chunks of at most 900 and sends each chunk as its own batch, so
        /// 2000 items go out as 900, 900 and 200. Results are appended in order, and a chunk whose
        /// request throws adds no lines.
        /// </summary>
        private string[] RestRequestGetBatch(List<ClientObject> items)
        {
            List<string> result = new List<string>();
            int bsize = 900;
            IEnumerable<ClientObject> list = items.AsEnumerable();
            while (list.Any())
            {
                var q = list.Take(bsize);
                list = list.Skip(bsize);
                RestRequestGetBatch(q, result);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Each item becomes a body-less POST to its __deferred.uri inside one changeset.
        /// </summary>
        private void RestRequestGetBatch(IEnumerable<ClientObject> items, List<string> ret)
        {
            try
            {
                var guids = Guid.NewGuid().ToString();
                var guidcs = Guid.NewGuid().ToString();

                var boundaryBatch = "batch_" + guids;
                var boundaryChange = "changeset_" + guidcs;

                Uri url = new Uri(config.authorizeUri);

                string uri = config.authorizeUri + "/_api/$batch";

                var request = (HttpWebRequest)WebRequest.Create(uri);
                AuthenticateRequest(ref request);
                request.Method = "POST";
                request.SetHeader("Host", url.Host);
                request.Accept = "application/json;odata=verbose";
                request.ContentType = "multipart/mixed; boundary=" + boundaryBatch;
                request.Headers["X-RequestDigest"] = GetRequestDigestToken();

                StringBuilder sb = new StringBuilder();
                sb.Append("--" + boundaryBatch + "\r\n" +
                        "Content-Type: multipart/mixed; boundary=\"" + boundaryChange + "\"\r\n" +
                        "Content-Transfer-Encoding: binary\r\n\r\n");
                foreach (var item in items)
                {
                    sb.Append("--" + boundaryChange);
                    sb.Append("\r\n");
                    sb.Append("Content-Type: application/http");
                    sb.Append("\r\n");
                    sb.Append("Content-Transfer-Encoding: binary");
                    sb.Append("\r\n");
                    sb.Append("\r\n");
                    sb.Append("POST " + item.__deferred.uri + " HTTP/1.1");
                    sb.Append("\r\n");
                    sb.Append("Content-Type: application/json;odata=verbose");
                    sb.Append("\r\n");
                    sb.Append("Accept: application/json;odata=verbose");
                    sb.Append("\r\n");
                    sb.Append("\r\n");
                }
                sb.Append("--" + boundaryChange + "--\r\n");
                sb.Append("\r\n--" + boundaryBatch + "--\r\n");
                var postBytes = Encoding.UTF8.GetBytes(sb.ToString());
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(postBytes, 0, postBytes.Length);
                }
                var webResponse = request.GetResponse() as HttpWebResponse;
                var streamRead = new StreamReader(request.GetResponse().GetResponseStream());
                // Only lines starting with "{" are kept as part bodies. Boundary, status and
                // header lines are dropped.
                while (!streamRead.EndOfStream)
                {
                    var tmp = streamRead.ReadLine();
                    if (tmp.StartsWith("{"))
                    { ret.Add(tmp); }
                }
                
                request.Abort();
            }
            catch { }            
        }

        /// <summary>
        /// Points the project field at pid, builds an empty MPP from global, and runs
        /// ProjectGetDataRest and then ProjectGetData before saving the file into the stream.
        /// </summary>
        private Stream ReadProject(Guid pid)
        {
            MemoryStream ms = new MemoryStream();
            project = new PublishedProject(pid);
            file = CreateMPP(global);
            ProjectGetDataRest();
            ProjectGetData(project, file);
            file.SaveMPP(ms);
            // Uses the non-waiting delete, which skips the job wait and always returns false, so
            // its result is ignored here.
            if (deleteAfterRead) ProjectDelete(pid, false);
            return ms;
        }

        private void SaveProject(Stream content, string name, Guid pid)
        {
            // The old project must be deleted first because it is recreated with the same Guid. A
            // failed delete stops the save before anything is written.
            if (pid != Guid.Empty && !ProjectDelete(pid))
            { throw new Exception("Save error"); }
            project = new PublishedProject(pid, name);
            file = OpenMPP(content);
            // ProjectSetData fills project from the file before ProjectCreate, and the later REST
            // and CSOM steps run in this order against the same project field.
            ProjectSetData(project, file);
            ProjectCreate();
            ProjectUpdatePropertiesCSOM();
            ProjectSetDataRest();
            ProjectSetCustomFieldsCSOM();
        }

        private void ProjectSetCustomFieldsCSOM()
        {
            // Only non-Online servers get the CSOM custom-field step. It first waits until the
            // project is no longer checked out, and the CSOM response is not inspected.
            if (Version != Versions.Online)
            {
                ProjectWaitPublish();
                var request = new CSOM(project.Draft);
                var str = request.GetRequest();
                var response = CSOMRequest(str);
            }
        }

        /// <summary>
        /// Blocks until ProjectWaitJob finds IsCheckedOut equal to "False" for project.Id.
        /// </summary>
        private void ProjectWaitPublish()
        {
            ProjectWaitJob(project.Id, true, "IsCheckedOut", "False");
        }

        /// <summary>
        /// With wait false this always returns false. With wait true it waits for the deletion job,
        /// pauses five seconds, and returns what ProjectCheckStatus reports for the id.
        /// </summary>
        private bool ProjectDelete(Guid id, bool wait = true)
        {
            bool ret = false;
            var response = RestRequest("ProjectServer/Projects('" + id.ToString() + "')/deleteObject", "POST");
            if (wait)
            {
                WaitJob(response);
                System.Threading.Tasks.Task.Delay(5000).Wait();
                ret = ProjectCheckStatus(id, false, "", "");
            }
            return ret;
        }

        /// <summary>
        /// Parses the queue job from the response that started it, then re-reads the job from its
        /// own metadata URI. The loop ends only when PercentComplete reaches 100.
        /// </summary>
        private QueueJob WaitJob(string json)
        {
            QueueJob jbResult = new QueueJob(json);
            while (jbResult.PercentComplete < 100)
            {
                json = RestRequest(jbResult.__metadata.uri, "GET");
                jbResult.UpdateJob(json);
            }
            return jbResult;
        }
    }
}
