using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Linq;

namespace PrinoZa
{
#pragma warning disable 1591
    /// <summary>
    /// Each storage service implements the abstract members. The name it sets becomes the scheme of
    /// its share-url params.
    /// </summary>
    public abstract class CloudStorageConsumer
    {
        private string _name;
        public OAuthServiceConfig config;
        public OAuthToken token;

        [Obsolete("It is best advised to retrieve files in a folder based manner, using ListFilesInFolder() in conjunction with GetRootFolderId()")]
        public abstract List<CloudItem> ListAllFiles(IEnumerable<String> fileExtensions);
        public abstract List<CloudItem> ListFilesInFolder(String folderId, IEnumerable<String> fileExtensions);
        public abstract bool TokenIsOk();
        public abstract string getRootFolderId();
        public abstract CloudItem SaveOverwriteDocument(System.IO.Stream content, String fileId, String contentType = null);
        public abstract CloudItem SaveCreateDocument(System.IO.Stream content, String fileName, String contentType = null, String folderId = null);
        public abstract UserData GetUser();
        public abstract CloudItem GetFileMetadata(String fileId);
        public abstract System.IO.Stream GetDocument(String fileId);
        public abstract int GetFileSize(string fileId);
        public abstract bool HasPermissionToEditFile(string fileId);
        public abstract List<CloudFileCollaborator> GetFileCollaborators(string fileId);
        public abstract bool GrantCollaboratorAccess(string fileId, List<CloudFileCollaborator> list);
        public abstract string GetLogOutEndpoint();
        public abstract bool RenameItem(CloudItem item, string newName);
        public abstract bool DeleteFile(CloudItem item);
        public abstract CloudItem CreateFolder(string folderName, string folderId = null);

        /// <summary>
        /// Makes two service calls by item.Id, one for content and one for metadata.
        /// </summary>
        public virtual CloudFileData GetDocument(CloudItem item)
        {
            CloudFileData cloudFileData = new CloudFileData()
            {
                fileStream = this.GetDocument(item.Id),
                cloudItem = this.GetFileMetadata(item.Id)
            };

            //Gets around for Google Drive where user may have shared document on google drive that may be OUTSIDE of the Pdrive7 folder
            //When this happens FullPath is returned back as a null value and the proper FullPath is not not conveid through via the description 
            //param. We circumvent this issue by revisiting the call open function, grabbing the new CloudItem, and setting the description 
            //param and passing in the result from the call metadata for call open, back into it. 
            
            if(cloudFileData.cloudItem.FullPath == null) //Lost description param on the get metadata, bring it back ;)
            {
                cloudFileData.cloudItem.FullPath = item.FullPath;
            }

            return cloudFileData;
        }

        public virtual string GenerateShareUrlParam(CloudItem item)
        {
            return this.name + "://" + item.Id;
        }
        public virtual CloudItem GetCloudItemFromParam(string urlParam)
        {
            // Splits at the first "://". A param without it gives -1, and Substring then throws.
            int delim = urlParam.IndexOf("://");
            // The consumer name comes from the param, not from this instance. Id and UniqueId both
            // get the text after the delimiter.
            return new CloudItem()
            {
                cloudConsumer = urlParam.Substring(0, delim),
                UniqueId = urlParam.Substring(delim + 3),
                Id = urlParam.Substring(delim + 3)
            };
        }
        public virtual string GetUniqueIdFromUrlParam(String parameter)
        {
            return parameter.Remove(0, this.name.Length + 3);
        }


        #region GETTER AND SETTERS
        public virtual String name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Reads the backing field, not the virtual name property, so overriding name alone leaves
        /// PickerName unchanged.
        /// </summary>
        public virtual string PickerName
        {
            get
            {
                return _name;
            }
        }

        #endregion
    }


#pragma warning restore 1591
}
