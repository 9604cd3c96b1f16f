using System;
using System.ComponentModel;
using System.ServiceModel;
using System.Threading;

namespace PrinoZa.Drive365ServiceReference
{
    [System.Diagnostics.DebuggerStepThroughAttribute]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ProjectsManagementServiceSoapClient : ClientBase<ProjectsManagementServiceSoap>, ProjectsManagementServiceSoap
    {
        private BeginOperationDelegate onBeginGetRootFolderIdDelegate;
        private EndOperationDelegate onEndGetRootFolderIdDelegate;
        private SendOrPostCallback onGetRootFolderIdCompletedDelegate;
        private BeginOperationDelegate onBeginGetFolderIdByNameDelegate;
        private EndOperationDelegate onEndGetFolderIdByNameDelegate;
        private SendOrPostCallback onGetFolderIdByNameCompletedDelegate;
        private BeginOperationDelegate onBeginListFilesInPersonalFolderDelegate;
        private EndOperationDelegate onEndListFilesInPersonalFolderDelegate;
        private SendOrPostCallback onListFilesInPersonalFolderCompletedDelegate;
        private BeginOperationDelegate onBeginGetDocumentDelegate;
        private EndOperationDelegate onEndGetDocumentDelegate;
        private SendOrPostCallback onGetDocumentCompletedDelegate;
        private BeginOperationDelegate onBeginGetFileMetadataAsCloudItemDelegate;
        private EndOperationDelegate onEndGetFileMetadataAsCloudItemDelegate;
        private SendOrPostCallback onGetFileMetadataAsCloudItemCompletedDelegate;
        private BeginOperationDelegate onBeginSaveOverwriteDocumentDelegate;
        private EndOperationDelegate onEndSaveOverwriteDocumentDelegate;
        private SendOrPostCallback onSaveOverwriteDocumentCompletedDelegate;
        private BeginOperationDelegate onBeginSaveCreateDocumentDelegate;
        private EndOperationDelegate onEndSaveCreateDocumentDelegate;
        private SendOrPostCallback onSaveCreateDocumentCompletedDelegate;
        private BeginOperationDelegate onBeginSaveCreateDocumentOrgDelegate;
        private EndOperationDelegate onEndSaveCreateDocumentOrgDelegate;
        private SendOrPostCallback onSaveCreateDocumentOrgCompletedDelegate;
        private BeginOperationDelegate onBeginDeleteFileDelegate;
        private EndOperationDelegate onEndDeleteFileDelegate;
        private SendOrPostCallback onDeleteFileCompletedDelegate;
        private BeginOperationDelegate onBeginBulkDeleteFoldersByIDsDelegate;
        private EndOperationDelegate onEndBulkDeleteFoldersByIDsDelegate;
        private SendOrPostCallback onBulkDeleteFoldersByIDsCompletedDelegate;
        private BeginOperationDelegate onBeginCreateOrganizationFolderDelegate;
        private EndOperationDelegate onEndCreateOrganizationFolderDelegate;
        private SendOrPostCallback onCreateOrganizationFolderCompletedDelegate;
        private BeginOperationDelegate onBeginListFilesInOrganizationFolderDelegate;
        private EndOperationDelegate onEndListFilesInOrganizationFolderDelegate;
        private SendOrPostCallback onListFilesInOrganizationFolderCompletedDelegate;
        private BeginOperationDelegate onBeginRenameProjectDelegate;
        private EndOperationDelegate onEndRenameProjectDelegate;
        private SendOrPostCallback onRenameProjectCompletedDelegate;
        private BeginOperationDelegate onBeginRenameIndividualFolderToDelegate;
        private EndOperationDelegate onEndRenameIndividualFolderToDelegate;
        private SendOrPostCallback onRenameIndividualFolderToCompletedDelegate;
        private BeginOperationDelegate onBeginOpenDelegate;
        private EndOperationDelegate onEndOpenDelegate;
        private SendOrPostCallback onOpenCompletedDelegate;
        private BeginOperationDelegate onBeginCloseDelegate;
        private EndOperationDelegate onEndCloseDelegate;
        private SendOrPostCallback onCloseCompletedDelegate;

        public ProjectsManagementServiceSoapClient() :
            base(GetDefaultBinding(), GetDefaultEndpointAddress())
        {
        }

        public ProjectsManagementServiceSoapClient(EndpointConfiguration endpointConfiguration) :
            base(GetBindingForEndpoint(endpointConfiguration), GetEndpointAddress(endpointConfiguration))
        {
        }

        public ProjectsManagementServiceSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) :
            base(GetBindingForEndpoint(endpointConfiguration), new EndpointAddress(remoteAddress))
        {
        }

        public ProjectsManagementServiceSoapClient(EndpointConfiguration endpointConfiguration, EndpointAddress remoteAddress) :
            base(GetBindingForEndpoint(endpointConfiguration), remoteAddress)
        {
        }

        public ProjectsManagementServiceSoapClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) :
            base(binding, remoteAddress)
        {
        }

        public System.Net.CookieContainer CookieContainer
        {
            get
            {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if (httpCookieContainerManager != null)
                {
                    return httpCookieContainerManager.CookieContainer;
                }
                return null;
            }
            set
            {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if (httpCookieContainerManager != null)
                {
                    httpCookieContainerManager.CookieContainer = value;
                    return;
                }
                throw new InvalidOperationException("Unable to set the CookieContainer. Please make sure the binding contains an HttpCookieContainerBindingElement.");
            }
        }

        public event EventHandler<GetRootFolderIdCompletedEventArgs> GetRootFolderIdCompleted;
        public event EventHandler<GetFolderIdByNameCompletedEventArgs> GetFolderIdByNameCompleted;
        public event EventHandler<ListFilesInPersonalFolderCompletedEventArgs> ListFilesInPersonalFolderCompleted;
        public event EventHandler<GetDocumentCompletedEventArgs> GetDocumentCompleted;
        public event EventHandler<GetFileMetadataAsCloudItemCompletedEventArgs> GetFileMetadataAsCloudItemCompleted;
        public event EventHandler<SaveOverwriteDocumentCompletedEventArgs> SaveOverwriteDocumentCompleted;
        public event EventHandler<SaveCreateDocumentCompletedEventArgs> SaveCreateDocumentCompleted;
        public event EventHandler<SaveCreateDocumentOrgCompletedEventArgs> SaveCreateDocumentOrgCompleted;
        public event EventHandler<DeleteFileCompletedEventArgs> DeleteFileCompleted;
        public event EventHandler<BulkDeleteFoldersByIDsCompletedEventArgs> BulkDeleteFoldersByIDsCompleted;
        public event EventHandler<CreateOrganizationFolderCompletedEventArgs> CreateOrganizationFolderCompleted;
        public event EventHandler<ListFilesInOrganizationFolderCompletedEventArgs> ListFilesInOrganizationFolderCompleted;
        public event EventHandler<RenameProjectCompletedEventArgs> RenameProjectCompleted;
        public event EventHandler<RenameIndividualFolderToCompletedEventArgs> RenameIndividualFolderToCompleted;
        public event EventHandler<AsyncCompletedEventArgs> OpenCompleted;
        public event EventHandler<AsyncCompletedEventArgs> CloseCompleted;

        // GetRootFolderId

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult ProjectsManagementServiceSoap.BeginGetRootFolderId(string email, string token, bool useBetaVersion, AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetRootFolderId(email, token, useBetaVersion, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        string ProjectsManagementServiceSoap.EndGetRootFolderId(IAsyncResult result)
        {
            return base.Channel.EndGetRootFolderId(result);
        }

        private IAsyncResult OnBeginGetRootFolderId(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string email = (string)inValues[0];
            string token = (string)inValues[1];
            bool useBetaVersion = (bool)inValues[2];
            return ((ProjectsManagementServiceSoap)this).BeginGetRootFolderId(email, token, useBetaVersion, callback, asyncState);
        }

        private object[] OnEndGetRootFolderId(IAsyncResult result)
        {
            string retVal = ((ProjectsManagementServiceSoap)this).EndGetRootFolderId(result);
            return new object[] { retVal };
        }

        private void OnGetRootFolderIdCompleted(object state)
        {
            if (this.GetRootFolderIdCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                this.GetRootFolderIdCompleted(this, new GetRootFolderIdCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void GetRootFolderIdAsync(string email, string token, bool useBetaVersion)
        {
            this.GetRootFolderIdAsync(email, token, useBetaVersion, null);
        }

        public void GetRootFolderIdAsync(string email, string token, bool useBetaVersion, object userState)
        {
            if (this.onBeginGetRootFolderIdDelegate == null)
            {
                this.onBeginGetRootFolderIdDelegate = new BeginOperationDelegate(this.OnBeginGetRootFolderId);
            }
            if (this.onEndGetRootFolderIdDelegate == null)
            {
                this.onEndGetRootFolderIdDelegate = new EndOperationDelegate(this.OnEndGetRootFolderId);
            }
            if (this.onGetRootFolderIdCompletedDelegate == null)
            {
                this.onGetRootFolderIdCompletedDelegate = new SendOrPostCallback(this.OnGetRootFolderIdCompleted);
            }
            base.InvokeAsync(this.onBeginGetRootFolderIdDelegate, new object[] { email, token, useBetaVersion }, this.onEndGetRootFolderIdDelegate, this.onGetRootFolderIdCompletedDelegate, userState);
        }

        // GetFolderIdByName

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult ProjectsManagementServiceSoap.BeginGetFolderIdByName(string email, string token, bool useBetaVersion, string name, AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetFolderIdByName(email, token, useBetaVersion, name, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        string ProjectsManagementServiceSoap.EndGetFolderIdByName(IAsyncResult result)
        {
            return base.Channel.EndGetFolderIdByName(result);
        }

        private IAsyncResult OnBeginGetFolderIdByName(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string email = (string)inValues[0];
            string token = (string)inValues[1];
            bool useBetaVersion = (bool)inValues[2];
            string name = (string)inValues[3];
            return ((ProjectsManagementServiceSoap)this).BeginGetFolderIdByName(email, token, useBetaVersion, name, callback, asyncState);
        }

        private object[] OnEndGetFolderIdByName(IAsyncResult result)
        {
            string retVal = ((ProjectsManagementServiceSoap)this).EndGetFolderIdByName(result);
            return new object[] { retVal };
        }

        private void OnGetFolderIdByNameCompleted(object state)
        {
            if (this.GetFolderIdByNameCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                this.GetFolderIdByNameCompleted(this, new GetFolderIdByNameCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void GetFolderIdByNameAsync(string email, string token, bool useBetaVersion, string name)
        {
            this.GetFolderIdByNameAsync(email, token, useBetaVersion, name, null);
        }

        public void GetFolderIdByNameAsync(string email, string token, bool useBetaVersion, string name, object userState)
        {
            if (this.onBeginGetFolderIdByNameDelegate == null)
            {
                this.onBeginGetFolderIdByNameDelegate = new BeginOperationDelegate(this.OnBeginGetFolderIdByName);
            }
            if (this.onEndGetFolderIdByNameDelegate == null)
            {
                this.onEndGetFolderIdByNameDelegate = new EndOperationDelegate(this.OnEndGetFolderIdByName);
            }
            if (this.onGetFolderIdByNameCompletedDelegate == null)
            {
                this.onGetFolderIdByNameCompletedDelegate = new SendOrPostCallback(this.OnGetFolderIdByNameCompleted);
            }
            base.InvokeAsync(this.onBeginGetFolderIdByNameDelegate, new object[] { email, token, useBetaVersion, name }, this.onEndGetFolderIdByNameDelegate, this.onGetFolderIdByNameCompletedDelegate, userState);
        }

        // ListFilesInPersonalFolder

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult ProjectsManagementServiceSoap.BeginListFilesInPersonalFolder(string email, string token, bool useBetaVersion, AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginListFilesInPersonalFolder(email, token, useBetaVersion, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        CloudItem[] ProjectsManagementServiceSoap.EndListFilesInPersonalFolder(out decimal folderSizeMb, IAsyncResult result)
        {
            return base.Channel.EndListFilesInPersonalFolder(out folderSizeMb, result);
        }

        private IAsyncResult OnBeginListFilesInPersonalFolder(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string email = (string)inValues[0];
            string token = (string)inValues[1];
            bool useBetaVersion = (bool)inValues[2];
            return ((ProjectsManagementServiceSoap)this).BeginListFilesInPersonalFolder(email, token, useBetaVersion, callback, asyncState);
        }

        private object[] OnEndListFilesInPersonalFolder(IAsyncResult result)
        {
            decimal folderSizeMb = this.GetDefaultValueForInitialization<decimal>();
            CloudItem[] retVal = ((ProjectsManagementServiceSoap)this).EndListFilesInPersonalFolder(out folderSizeMb, result);
            return new object[] { folderSizeMb, retVal };
        }

        private void OnListFilesInPersonalFolderCompleted(object state)
        {
            if (this.ListFilesInPersonalFolderCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                this.ListFilesInPersonalFolderCompleted(this, new ListFilesInPersonalFolderCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void ListFilesInPersonalFolderAsync(string email, string token, bool useBetaVersion)
        {
            this.ListFilesInPersonalFolderAsync(email, token, useBetaVersion, null);
        }

        public void ListFilesInPersonalFolderAsync(string email, string token, bool useBetaVersion, object userState)
        {
            if (this.onBeginListFilesInPersonalFolderDelegate == null)
            {
                this.onBeginListFilesInPersonalFolderDelegate = new BeginOperationDelegate(this.OnBeginListFilesInPersonalFolder);
            }
            if (this.onEndListFilesInPersonalFolderDelegate == null)
            {
                this.onEndListFilesInPersonalFolderDelegate = new EndOperationDelegate(this.OnEndListFilesInPersonalFolder);
            }
            if (this.onListFilesInPersonalFolderCompletedDelegate == null)
            {
                this.onListFilesInPersonalFolderCompletedDelegate = new SendOrPostCallback(this.OnListFilesInPersonalFolderCompleted);
            }
            base.InvokeAsync(this.onBeginListFilesInPersonalFolderDelegate, new object[] { email, token, useBetaVersion }, this.onEndListFilesInPersonalFolderDelegate, this.onListFilesInPersonalFolderCompletedDelegate, userState);
        }

        // GetDocument

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult ProjectsManagementServiceSoap.BeginGetDocument(string email, string token, bool useBetaVersion, string fileId, AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetDocument(email, token, useBetaVersion, fileId, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        CloudFileData ProjectsManagementServiceSoap.EndGetDocument(IAsyncResult result)
        {
            return base.Channel.EndGetDocument(result);
        }

        private IAsyncResult OnBeginGetDocument(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string email = (string)inValues[0];
            string token = (string)inValues[1];
            bool useBetaVersion = (bool)inValues[2];
            string fileId = (string)inValues[3];
            return ((ProjectsManagementServiceSoap)this).BeginGetDocument(email, token, useBetaVersion, fileId, callback, asyncState);
        }

        private object[] OnEndGetDocument(IAsyncResult result)
        {
            CloudFileData retVal = ((ProjectsManagementServiceSoap)this).EndGetDocument(result);
            return new object[] { retVal };
        }

        private void OnGetDocumentCompleted(object state)
        {
            if (this.GetDocumentCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                this.GetDocumentCompleted(this, new GetDocumentCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void GetDocumentAsync(string email, string token, bool useBetaVersion, string fileId)
        {
            this.GetDocumentAsync(email, token, useBetaVersion, fileId, null);
        }

        public void GetDocumentAsync(string email, string token, bool useBetaVersion, string fileId, object userState)
        {
            if (this.onBeginGetDocumentDelegate == null)
            {
                this.onBeginGetDocumentDelegate = new BeginOperationDelegate(this.OnBeginGetDocument);
            }
            if (this.onEndGetDocumentDelegate == null)
            {
                this.onEndGetDocumentDelegate = new EndOperationDelegate(this.OnEndGetDocument);
            }
            if (this.onGetDocumentCompletedDelegate == null)
            {
                this.onGetDocumentCompletedDelegate = new SendOrPostCallback(this.OnGetDocumentCompleted);
            }
            base.InvokeAsync(this.onBeginGetDocumentDelegate, new object[] { email, token, useBetaVersion, fileId }, this.onEndGetDocumentDelegate, this.onGetDocumentCompletedDelegate, userState);
        }

        // GetFileMetadataAsCloudItem

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult ProjectsManagementServiceSoap.BeginGetFileMetadataAsCloudItem(string email, string token, bool useBetaVersion, string fileId, AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetFileMetadataAsCloudItem(email, token, useBetaVersion, fileId, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        CloudItem ProjectsManagementServiceSoap.EndGetFileMetadataAsCloudItem(IAsyncResult result)
        {
            return base.Channel.EndGetFileMetadataAsCloudItem(result);
        }

        private IAsyncResult OnBeginGetFileMetadataAsCloudItem(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string email = (string)inValues[0];
            string token = (string)inValues[1];
            bool useBetaVersion = (bool)inValues[2];
            string fileId = (string)inValues[3];
            return ((ProjectsManagementServiceSoap)this).BeginGetFileMetadataAsCloudItem(email, token, useBetaVersion, fileId, callback, asyncState);
        }

        private object[] OnEndGetFileMetadataAsCloudItem(IAsyncResult result)
        {
            CloudItem retVal = ((ProjectsManagementServiceSoap)this).EndGetFileMetadataAsCloudItem(result);
            return new object[] { retVal };
        }

        private void OnGetFileMetadataAsCloudItemCompleted(object state)
        {
            if (this.GetFileMetadataAsCloudItemCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                this.GetFileMetadataAsCloudItemCompleted(this, new GetFileMetadataAsCloudItemCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void GetFileMetadataAsCloudItemAsync(string email, string token, bool useBetaVersion, string fileId)
        {
            this.GetFileMetadataAsCloudItemAsync(email, token, useBetaVersion, fileId, null);
        }

        public void GetFileMetadataAsCloudItemAsync(string email, string token, bool useBetaVersion, string fileId, object userState)
        {
            if (this.onBeginGetFileMetadataAsCloudItemDelegate == null)
            {
                this.onBeginGetFileMetadataAsCloudItemDelegate = new BeginOperationDelegate(this.OnBeginGetFileMetadataAsCloudItem);
            }
            if (this.onEndGetFileMetadataAsCloudItemDelegate == null)
            {
                this.onEndGetFileMetadataAsCloudItemDelegate = new EndOperationDelegate(this.OnEndGetFileMetadataAsCloudItem);
            }
            if (this.onGetFileMetadataAsCloudItemCompletedDelegate == null)
            {
                this.onGetFileMetadataAsCloudItemCompletedDelegate = new SendOrPostCallback(this.OnGetFileMetadataAsCloudItemCompleted);
            }
            base.InvokeAsync(this.onBeginGetFileMetadataAsCloudItemDelegate, new object[] { email, token, useBetaVersion, fileId }, this.onEndGetFileMetadataAsCloudItemDelegate, this.onGetFileMetadataAsCloudItemCompletedDelegate, userState);
        }

        // SaveOverwriteDocument

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult ProjectsManagementServiceSoap.BeginSaveOverwriteDocument(SaveOverwriteDocumentRequest request, AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginSaveOverwriteDocument(request, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        private IAsyncResult BeginSaveOverwriteDocument(string email, string token, bool useBetaVersion, byte[] content, string fileId, string contentType, AsyncCallback callback, object asyncState)
        {
            SaveOverwriteDocumentRequest inValue = new SaveOverwriteDocumentRequest();
            inValue.email = email;
            inValue.token = token;
            inValue.useBetaVersion = useBetaVersion;
            inValue.content = content;
            inValue.fileId = fileId;
            inValue.contentType = contentType;
            return ((ProjectsManagementServiceSoap)this).BeginSaveOverwriteDocument(inValue, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        SaveOverwriteDocumentResponse ProjectsManagementServiceSoap.EndSaveOverwriteDocument(IAsyncResult result)
        {
            return base.Channel.EndSaveOverwriteDocument(result);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        private CloudItem EndSaveOverwriteDocument(IAsyncResult result)
        {
            SaveOverwriteDocumentResponse retVal = ((ProjectsManagementServiceSoap)this).EndSaveOverwriteDocument(result);
            return retVal.SaveOverwriteDocumentResult;
        }

        private IAsyncResult OnBeginSaveOverwriteDocument(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string email = (string)inValues[0];
            string token = (string)inValues[1];
            bool useBetaVersion = (bool)inValues[2];
            byte[] content = (byte[])inValues[3];
            string fileId = (string)inValues[4];
            string contentType = (string)inValues[5];
            return this.BeginSaveOverwriteDocument(email, token, useBetaVersion, content, fileId, contentType, callback, asyncState);
        }

        private object[] OnEndSaveOverwriteDocument(IAsyncResult result)
        {
            CloudItem retVal = this.EndSaveOverwriteDocument(result);
            return new object[] { retVal };
        }

        private void OnSaveOverwriteDocumentCompleted(object state)
        {
            if (this.SaveOverwriteDocumentCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                this.SaveOverwriteDocumentCompleted(this, new SaveOverwriteDocumentCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void SaveOverwriteDocumentAsync(string email, string token, bool useBetaVersion, byte[] content, string fileId, string contentType)
        {
            this.SaveOverwriteDocumentAsync(email, token, useBetaVersion, content, fileId, contentType, null);
        }

        public void SaveOverwriteDocumentAsync(string email, string token, bool useBetaVersion, byte[] content, string fileId, string contentType, object userState)
        {
            if (this.onBeginSaveOverwriteDocumentDelegate == null)
            {
                this.onBeginSaveOverwriteDocumentDelegate = new BeginOperationDelegate(this.OnBeginSaveOverwriteDocument);
            }
            if (this.onEndSaveOverwriteDocumentDelegate == null)
            {
                this.onEndSaveOverwriteDocumentDelegate = new EndOperationDelegate(this.OnEndSaveOverwriteDocument);
            }
            if (this.onSaveOverwriteDocumentCompletedDelegate == null)
            {
                this.onSaveOverwriteDocumentCompletedDelegate = new SendOrPostCallback(this.OnSaveOverwriteDocumentCompleted);
            }
            base.InvokeAsync(this.onBeginSaveOverwriteDocumentDelegate, new object[] { email, token, useBetaVersion, content, fileId, contentType }, this.onEndSaveOverwriteDocumentDelegate, this.onSaveOverwriteDocumentCompletedDelegate, userState);
        }

        // SaveCreateDocument

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult ProjectsManagementServiceSoap.BeginSaveCreateDocument(SaveCreateDocumentRequest request, AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginSaveCreateDocument(request, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        private IAsyncResult BeginSaveCreateDocument(string email, string token, bool useBetaVersion, byte[] content, string fileName, string contentType, string folderId, AsyncCallback callback, object asyncState)
        {
            SaveCreateDocumentRequest inValue = new SaveCreateDocumentRequest();
            inValue.email = email;
            inValue.token = token;
            inValue.useBetaVersion = useBetaVersion;
            inValue.content = content;
            inValue.fileName = fileName;
            inValue.contentType = contentType;
            inValue.folderId = folderId;
            return ((ProjectsManagementServiceSoap)this).BeginSaveCreateDocument(inValue, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        SaveCreateDocumentResponse ProjectsManagementServiceSoap.EndSaveCreateDocument(IAsyncResult result)
        {
            return base.Channel.EndSaveCreateDocument(result);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        private CloudItem EndSaveCreateDocument(IAsyncResult result)
        {
            SaveCreateDocumentResponse retVal = ((ProjectsManagementServiceSoap)this).EndSaveCreateDocument(result);
            return retVal.SaveCreateDocumentResult;
        }

        private IAsyncResult OnBeginSaveCreateDocument(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string email = (string)inValues[0];
            string token = (string)inValues[1];
            bool useBetaVersion = (bool)inValues[2];
            byte[] content = (byte[])inValues[3];
            string fileName = (string)inValues[4];
            string contentType = (string)inValues[5];
            string folderId = (string)inValues[6];
            return this.BeginSaveCreateDocument(email, token, useBetaVersion, content, fileName, contentType, folderId, callback, asyncState);
        }

        private object[] OnEndSaveCreateDocument(IAsyncResult result)
        {
            CloudItem retVal = this.EndSaveCreateDocument(result);
            return new object[] { retVal };
        }

        private void OnSaveCreateDocumentCompleted(object state)
        {
            if (this.SaveCreateDocumentCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                this.SaveCreateDocumentCompleted(this, new SaveCreateDocumentCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void SaveCreateDocumentAsync(string email, string token, bool useBetaVersion, byte[] content, string fileName, string contentType, string folderId)
        {
            this.SaveCreateDocumentAsync(email, token, useBetaVersion, content, fileName, contentType, folderId, null);
        }

        public void SaveCreateDocumentAsync(string email, string token, bool useBetaVersion, byte[] content, string fileName, string contentType, string folderId, object userState)
        {
            if (this.onBeginSaveCreateDocumentDelegate == null)
            {
                this.onBeginSaveCreateDocumentDelegate = new BeginOperationDelegate(this.OnBeginSaveCreateDocument);
            }
            if (this.onEndSaveCreateDocumentDelegate == null)
            {
                this.onEndSaveCreateDocumentDelegate = new EndOperationDelegate(this.OnEndSaveCreateDocument);
            }
            if (this.onSaveCreateDocumentCompletedDelegate == null)
            {
                this.onSaveCreateDocumentCompletedDelegate = new SendOrPostCallback(this.OnSaveCreateDocumentCompleted);
            }
            base.InvokeAsync(this.onBeginSaveCreateDocumentDelegate, new object[] { email, token, useBetaVersion, content, fileName, contentType, folderId }, this.onEndSaveCreateDocumentDelegate, this.onSaveCreateDocumentCompletedDelegate, userState);
        }

        // SaveCreateDocumentOrg

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult ProjectsManagementServiceSoap.BeginSaveCreateDocumentOrg(SaveCreateDocumentOrgRequest request, AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginSaveCreateDocumentOrg(request, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        private IAsyncResult BeginSaveCreateDocumentOrg(string email, string token, bool useBetaVersion, byte[] content, string fileName, string contentType, string folderId, AsyncCallback callback, object asyncState)
        {
            SaveCreateDocumentOrgRequest inValue = new SaveCreateDocumentOrgRequest();
            inValue.email = email;
            inValue.token = token;
            inValue.useBetaVersion = useBetaVersion;
            inValue.content = content;
            inValue.fileName = fileName;
            inValue.contentType = contentType;
            inValue.folderId = folderId;
            return ((ProjectsManagementServiceSoap)this).BeginSaveCreateDocumentOrg(inValue, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        SaveCreateDocumentOrgResponse ProjectsManagementServiceSoap.EndSaveCreateDocumentOrg(IAsyncResult result)
        {
            return base.Channel.EndSaveCreateDocumentOrg(result);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        private CloudItem EndSaveCreateDocumentOrg(IAsyncResult result)
        {
            SaveCreateDocumentOrgResponse retVal = ((ProjectsManagementServiceSoap)this).EndSaveCreateDocumentOrg(result);
            return retVal.SaveCreateDocumentOrgResult;
        }

        private IAsyncResult OnBeginSaveCreateDocumentOrg(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string email = (string)inValues[0];
            string token = (string)inValues[1];
            bool useBetaVersion = (bool)inValues[2];
            byte[] content = (byte[])inValues[3];
            string fileName = (string)inValues[4];
            string contentType = (string)inValues[5];
            string folderId = (string)inValues[6];
            return this.BeginSaveCreateDocumentOrg(email, token, useBetaVersion, content, fileName, contentType, folderId, callback, asyncState);
        }

        private object[] OnEndSaveCreateDocumentOrg(IAsyncResult result)
        {
            CloudItem retVal = this.EndSaveCreateDocumentOrg(result);
            return new object[] { retVal };
        }

        private void OnSaveCreateDocumentOrgCompleted(object state)
        {
            if (this.SaveCreateDocumentOrgCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                this.SaveCreateDocumentOrgCompleted(this, new SaveCreateDocumentOrgCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void SaveCreateDocumentOrgAsync(string email, string token, bool useBetaVersion, byte[] content, string fileName, string contentType, string folderId)
        {
            this.SaveCreateDocumentOrgAsync(email, token, useBetaVersion, content, fileName, contentType, folderId, null);
        }

        public void SaveCreateDocumentOrgAsync(string email, string token, bool useBetaVersion, byte[] content, string fileName, string contentType, string folderId, object userState)
        {
            if (this.onBeginSaveCreateDocumentOrgDelegate == null)
            {
                this.onBeginSaveCreateDocumentOrgDelegate = new BeginOperationDelegate(this.OnBeginSaveCreateDocumentOrg);
            }
            if (this.onEndSaveCreateDocumentOrgDelegate == null)
            {
                this.onEndSaveCreateDocumentOrgDelegate = new EndOperationDelegate(this.OnEndSaveCreateDocumentOrg);
            }
            if (this.onSaveCreateDocumentOrgCompletedDelegate == null)
            {
                this.onSaveCreateDocumentOrgCompletedDelegate = new SendOrPostCallback(this.OnSaveCreateDocumentOrgCompleted);
            }
            base.InvokeAsync(this.onBeginSaveCreateDocumentOrgDelegate, new object[] { email, token, useBetaVersion, content, fileName, contentType, folderId }, this.onEndSaveCreateDocumentOrgDelegate, this.onSaveCreateDocumentOrgCompletedDelegate, userState);
        }

        // DeleteFile

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult ProjectsManagementServiceSoap.BeginDeleteFile(string email, string token, bool useBetaVersion, string fileId, AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginDeleteFile(email, token, useBetaVersion, fileId, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        bool ProjectsManagementServiceSoap.EndDeleteFile(IAsyncResult result)
        {
            return base.Channel.EndDeleteFile(result);
        }

        private IAsyncResult OnBeginDeleteFile(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string email = (string)inValues[0];
            string token = (string)inValues[1];
            bool useBetaVersion = (bool)inValues[2];
            string fileId = (string)inValues[3];
            return ((ProjectsManagementServiceSoap)this).BeginDeleteFile(email, token, useBetaVersion, fileId, callback, asyncState);
        }

        private object[] OnEndDeleteFile(IAsyncResult result)
        {
            bool retVal = ((ProjectsManagementServiceSoap)this).EndDeleteFile(result);
            return new object[] { retVal };
        }

        private void OnDeleteFileCompleted(object state)
        {
            if (this.DeleteFileCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                this.DeleteFileCompleted(this, new DeleteFileCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void DeleteFileAsync(string email, string token, bool useBetaVersion, string fileId)
        {
            this.DeleteFileAsync(email, token, useBetaVersion, fileId, null);
        }

        public void DeleteFileAsync(string email, string token, bool useBetaVersion, string fileId, object userState)
        {
            if (this.onBeginDeleteFileDelegate == null)
            {
                this.onBeginDeleteFileDelegate = new BeginOperationDelegate(this.OnBeginDeleteFile);
            }
            if (this.onEndDeleteFileDelegate == null)
            {
                this.onEndDeleteFileDelegate = new EndOperationDelegate(this.OnEndDeleteFile);
            }
            if (this.onDeleteFileCompletedDelegate == null)
            {
                this.onDeleteFileCompletedDelegate = new SendOrPostCallback(this.OnDeleteFileCompleted);
            }
            base.InvokeAsync(this.onBeginDeleteFileDelegate, new object[] { email, token, useBetaVersion, fileId }, this.onEndDeleteFileDelegate, this.onDeleteFileCompletedDelegate, userState);
        }

        // BulkDeleteFoldersByIDs

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult ProjectsManagementServiceSoap.BeginBulkDeleteFoldersByIDs(bool useBetaVersion, string[] folderIDs, AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginBulkDeleteFoldersByIDs(useBetaVersion, folderIDs, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        bool ProjectsManagementServiceSoap.EndBulkDeleteFoldersByIDs(IAsyncResult result)
        {
            return base.Channel.EndBulkDeleteFoldersByIDs(result);
        }

        private IAsyncResult OnBeginBulkDeleteFoldersByIDs(object[] inValues, AsyncCallback callback, object asyncState)
        {
            bool useBetaVersion = (bool)inValues[0];
            string[] folderIDs = (string[])inValues[1];
            return ((ProjectsManagementServiceSoap)this).BeginBulkDeleteFoldersByIDs(useBetaVersion, folderIDs, callback, asyncState);
        }

        private object[] OnEndBulkDeleteFoldersByIDs(IAsyncResult result)
        {
            bool retVal = ((ProjectsManagementServiceSoap)this).EndBulkDeleteFoldersByIDs(result);
            return new object[] { retVal };
        }

        private void OnBulkDeleteFoldersByIDsCompleted(object state)
        {
            if (this.BulkDeleteFoldersByIDsCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                this.BulkDeleteFoldersByIDsCompleted(this, new BulkDeleteFoldersByIDsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void BulkDeleteFoldersByIDsAsync(bool useBetaVersion, string[] folderIDs)
        {
            this.BulkDeleteFoldersByIDsAsync(useBetaVersion, folderIDs, null);
        }

        public void BulkDeleteFoldersByIDsAsync(bool useBetaVersion, string[] folderIDs, object userState)
        {
            if (this.onBeginBulkDeleteFoldersByIDsDelegate == null)
            {
                this.onBeginBulkDeleteFoldersByIDsDelegate = new BeginOperationDelegate(this.OnBeginBulkDeleteFoldersByIDs);
            }
            if (this.onEndBulkDeleteFoldersByIDsDelegate == null)
            {
                this.onEndBulkDeleteFoldersByIDsDelegate = new EndOperationDelegate(this.OnEndBulkDeleteFoldersByIDs);
            }
            if (this.onBulkDeleteFoldersByIDsCompletedDelegate == null)
            {
                this.onBulkDeleteFoldersByIDsCompletedDelegate = new SendOrPostCallback(this.OnBulkDeleteFoldersByIDsCompleted);
            }
            base.InvokeAsync(this.onBeginBulkDeleteFoldersByIDsDelegate, new object[] { useBetaVersion, folderIDs }, this.onEndBulkDeleteFoldersByIDsDelegate, this.onBulkDeleteFoldersByIDsCompletedDelegate, userState);
        }

        // CreateOrganizationFolder

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult ProjectsManagementServiceSoap.BeginCreateOrganizationFolder(string email, string token, string organizationId, bool useBetaVersion, AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginCreateOrganizationFolder(email, token, organizationId, useBetaVersion, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        string ProjectsManagementServiceSoap.EndCreateOrganizationFolder(IAsyncResult result)
        {
            return base.Channel.EndCreateOrganizationFolder(result);
        }

        private IAsyncResult OnBeginCreateOrganizationFolder(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string email = (string)inValues[0];
            string token = (string)inValues[1];
            string organizationId = (string)inValues[2];
            bool useBetaVersion = (bool)inValues[3];
            return ((ProjectsManagementServiceSoap)this).BeginCreateOrganizationFolder(email, token, organizationId, useBetaVersion, callback, asyncState);
        }

        private object[] OnEndCreateOrganizationFolder(IAsyncResult result)
        {
            string retVal = ((ProjectsManagementServiceSoap)this).EndCreateOrganizationFolder(result);
            return new object[] { retVal };
        }

        private void OnCreateOrganizationFolderCompleted(object state)
        {
            if (this.CreateOrganizationFolderCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                this.CreateOrganizationFolderCompleted(this, new CreateOrganizationFolderCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void CreateOrganizationFolderAsync(string email, string token, string organizationId, bool useBetaVersion)
        {
            this.CreateOrganizationFolderAsync(email, token, organizationId, useBetaVersion, null);
        }

        public void CreateOrganizationFolderAsync(string email, string token, string organizationId, bool useBetaVersion, object userState)
        {
            if (this.onBeginCreateOrganizationFolderDelegate == null)
            {
                this.onBeginCreateOrganizationFolderDelegate = new BeginOperationDelegate(this.OnBeginCreateOrganizationFolder);
            }
            if (this.onEndCreateOrganizationFolderDelegate == null)
            {
                this.onEndCreateOrganizationFolderDelegate = new EndOperationDelegate(this.OnEndCreateOrganizationFolder);
            }
            if (this.onCreateOrganizationFolderCompletedDelegate == null)
            {
                this.onCreateOrganizationFolderCompletedDelegate = new SendOrPostCallback(this.OnCreateOrganizationFolderCompleted);
            }
            base.InvokeAsync(this.onBeginCreateOrganizationFolderDelegate, new object[] { email, token, organizationId, useBetaVersion }, this.onEndCreateOrganizationFolderDelegate, this.onCreateOrganizationFolderCompletedDelegate, userState);
        }

        // ListFilesInOrganizationFolder

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult ProjectsManagementServiceSoap.BeginListFilesInOrganizationFolder(string email, string token, bool useBetaVersion, string folderId, AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginListFilesInOrganizationFolder(email, token, useBetaVersion, folderId, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        CloudItem[] ProjectsManagementServiceSoap.EndListFilesInOrganizationFolder(IAsyncResult result)
        {
            return base.Channel.EndListFilesInOrganizationFolder(result);
        }

        private IAsyncResult OnBeginListFilesInOrganizationFolder(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string email = (string)inValues[0];
            string token = (string)inValues[1];
            bool useBetaVersion = (bool)inValues[2];
            string folderId = (string)inValues[3];
            return ((ProjectsManagementServiceSoap)this).BeginListFilesInOrganizationFolder(email, token, useBetaVersion, folderId, callback, asyncState);
        }

        private object[] OnEndListFilesInOrganizationFolder(IAsyncResult result)
        {
            CloudItem[] retVal = ((ProjectsManagementServiceSoap)this).EndListFilesInOrganizationFolder(result);
            return new object[] { retVal };
        }

        private void OnListFilesInOrganizationFolderCompleted(object state)
        {
            if (this.ListFilesInOrganizationFolderCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                this.ListFilesInOrganizationFolderCompleted(this, new ListFilesInOrganizationFolderCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void ListFilesInOrganizationFolderAsync(string email, string token, bool useBetaVersion, string folderId)
        {
            this.ListFilesInOrganizationFolderAsync(email, token, useBetaVersion, folderId, null);
        }

        public void ListFilesInOrganizationFolderAsync(string email, string token, bool useBetaVersion, string folderId, object userState)
        {
            if (this.onBeginListFilesInOrganizationFolderDelegate == null)
            {
                this.onBeginListFilesInOrganizationFolderDelegate = new BeginOperationDelegate(this.OnBeginListFilesInOrganizationFolder);
            }
            if (this.onEndListFilesInOrganizationFolderDelegate == null)
            {
                this.onEndListFilesInOrganizationFolderDelegate = new EndOperationDelegate(this.OnEndListFilesInOrganizationFolder);
            }
            if (this.onListFilesInOrganizationFolderCompletedDelegate == null)
            {
                this.onListFilesInOrganizationFolderCompletedDelegate = new SendOrPostCallback(this.OnListFilesInOrganizationFolderCompleted);
            }
            base.InvokeAsync(this.onBeginListFilesInOrganizationFolderDelegate, new object[] { email, token, useBetaVersion, folderId }, this.onEndListFilesInOrganizationFolderDelegate, this.onListFilesInOrganizationFolderCompletedDelegate, userState);
        }

        // RenameProject

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult ProjectsManagementServiceSoap.BeginRenameProject(string email, string token, bool useBetaVersion, string fileId, string newName, AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginRenameProject(email, token, useBetaVersion, fileId, newName, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        bool ProjectsManagementServiceSoap.EndRenameProject(IAsyncResult result)
        {
            return base.Channel.EndRenameProject(result);
        }

        private IAsyncResult OnBeginRenameProject(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string email = (string)inValues[0];
            string token = (string)inValues[1];
            bool useBetaVersion = (bool)inValues[2];
            string fileId = (string)inValues[3];
            string newName = (string)inValues[4];
            return ((ProjectsManagementServiceSoap)this).BeginRenameProject(email, token, useBetaVersion, fileId, newName, callback, asyncState);
        }

        private object[] OnEndRenameProject(IAsyncResult result)
        {
            bool retVal = ((ProjectsManagementServiceSoap)this).EndRenameProject(result);
            return new object[] { retVal };
        }

        private void OnRenameProjectCompleted(object state)
        {
            if (this.RenameProjectCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                this.RenameProjectCompleted(this, new RenameProjectCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void RenameProjectAsync(string email, string token, bool useBetaVersion, string fileId, string newName)
        {
            this.RenameProjectAsync(email, token, useBetaVersion, fileId, newName, null);
        }

        public void RenameProjectAsync(string email, string token, bool useBetaVersion, string fileId, string newName, object userState)
        {
            if (this.onBeginRenameProjectDelegate == null)
            {
                this.onBeginRenameProjectDelegate = new BeginOperationDelegate(this.OnBeginRenameProject);
            }
            if (this.onEndRenameProjectDelegate == null)
            {
                this.onEndRenameProjectDelegate = new EndOperationDelegate(this.OnEndRenameProject);
            }
            if (this.onRenameProjectCompletedDelegate == null)
            {
                this.onRenameProjectCompletedDelegate = new SendOrPostCallback(this.OnRenameProjectCompleted);
            }
            base.InvokeAsync(this.onBeginRenameProjectDelegate, new object[] { email, token, useBetaVersion, fileId, newName }, this.onEndRenameProjectDelegate, this.onRenameProjectCompletedDelegate, userState);
        }

        // RenameIndividualFolderTo

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult ProjectsManagementServiceSoap.BeginRenameIndividualFolderTo(string email, string token, bool useBetaVersion, string folderId, string newName, AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginRenameIndividualFolderTo(email, token, useBetaVersion, folderId, newName, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        bool ProjectsManagementServiceSoap.EndRenameIndividualFolderTo(IAsyncResult result)
        {
            return base.Channel.EndRenameIndividualFolderTo(result);
        }

        private IAsyncResult OnBeginRenameIndividualFolderTo(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string email = (string)inValues[0];
            string token = (string)inValues[1];
            bool useBetaVersion = (bool)inValues[2];
            string folderId = (string)inValues[3];
            string newName = (string)inValues[4];
            return ((ProjectsManagementServiceSoap)this).BeginRenameIndividualFolderTo(email, token, useBetaVersion, folderId, newName, callback, asyncState);
        }

        private object[] OnEndRenameIndividualFolderTo(IAsyncResult result)
        {
            bool retVal = ((ProjectsManagementServiceSoap)this).EndRenameIndividualFolderTo(result);
            return new object[] { retVal };
        }

        private void OnRenameIndividualFolderToCompleted(object state)
        {
            if (this.RenameIndividualFolderToCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                this.RenameIndividualFolderToCompleted(this, new RenameIndividualFolderToCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void RenameIndividualFolderToAsync(string email, string token, bool useBetaVersion, string folderId, string newName)
        {
            this.RenameIndividualFolderToAsync(email, token, useBetaVersion, folderId, newName, null);
        }

        public void RenameIndividualFolderToAsync(string email, string token, bool useBetaVersion, string folderId, string newName, object userState)
        {
            if (this.onBeginRenameIndividualFolderToDelegate == null)
            {
                this.onBeginRenameIndividualFolderToDelegate = new BeginOperationDelegate(this.OnBeginRenameIndividualFolderTo);
            }
            if (this.onEndRenameIndividualFolderToDelegate == null)
            {
                this.onEndRenameIndividualFolderToDelegate = new EndOperationDelegate(this.OnEndRenameIndividualFolderTo);
            }
            if (this.onRenameIndividualFolderToCompletedDelegate == null)
            {
                this.onRenameIndividualFolderToCompletedDelegate = new SendOrPostCallback(this.OnRenameIndividualFolderToCompleted);
            }
            base.InvokeAsync(this.onBeginRenameIndividualFolderToDelegate, new object[] { email, token, useBetaVersion, folderId, newName }, this.onEndRenameIndividualFolderToDelegate, this.onRenameIndividualFolderToCompletedDelegate, userState);
        }

        // Open / Close

        private IAsyncResult OnBeginOpen(object[] inValues, AsyncCallback callback, object asyncState)
        {
            return ((ICommunicationObject)this).BeginOpen(callback, asyncState);
        }

        private object[] OnEndOpen(IAsyncResult result)
        {
            ((ICommunicationObject)this).EndOpen(result);
            return null;
        }

        private void OnOpenCompleted(object state)
        {
            if (this.OpenCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                this.OpenCompleted(this, new AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }

        public void OpenAsync()
        {
            this.OpenAsync(null);
        }

        public void OpenAsync(object userState)
        {
            if (this.onBeginOpenDelegate == null)
            {
                this.onBeginOpenDelegate = new BeginOperationDelegate(this.OnBeginOpen);
            }
            if (this.onEndOpenDelegate == null)
            {
                this.onEndOpenDelegate = new EndOperationDelegate(this.OnEndOpen);
            }
            if (this.onOpenCompletedDelegate == null)
            {
                this.onOpenCompletedDelegate = new SendOrPostCallback(this.OnOpenCompleted);
            }
            base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
        }

        private IAsyncResult OnBeginClose(object[] inValues, AsyncCallback callback, object asyncState)
        {
            return ((ICommunicationObject)this).BeginClose(callback, asyncState);
        }

        private object[] OnEndClose(IAsyncResult result)
        {
            ((ICommunicationObject)this).EndClose(result);
            return null;
        }

        private void OnCloseCompleted(object state)
        {
            if (this.CloseCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                this.CloseCompleted(this, new AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }

        public void CloseAsync()
        {
            this.CloseAsync(null);
        }

        public void CloseAsync(object userState)
        {
            if (this.onBeginCloseDelegate == null)
            {
                this.onBeginCloseDelegate = new BeginOperationDelegate(this.OnBeginClose);
            }
            if (this.onEndCloseDelegate == null)
            {
                this.onEndCloseDelegate = new EndOperationDelegate(this.OnEndClose);
            }
            if (this.onCloseCompletedDelegate == null)
            {
                this.onCloseCompletedDelegate = new SendOrPostCallback(this.OnCloseCompleted);
            }
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }

        protected override ProjectsManagementServiceSoap CreateChannel()
        {
            return new ProjectsManagementServiceSoapClientChannel(this);
        }

        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            if (endpointConfiguration == EndpointConfiguration.ProjectsManagementServiceSoap)
            {
                BasicHttpBinding result = new BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.MaxReceivedMessageSize = int.MaxValue;
                result.Security.Mode = GetEndpointAddress(endpointConfiguration).Uri.Scheme == "https" ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None;
                return result;
            }
            throw new InvalidOperationException(string.Format("Could not find endpoint with name '{0}'.", endpointConfiguration));
        }

        private static EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration)
        {
            if (endpointConfiguration == EndpointConfiguration.ProjectsManagementServiceSoap)
            {
                return new EndpointAddress((Drive365Consumer.Setting ?? "https://www.service.example/drive365beta/") + "ProjectsManagementService.asmx");
            }
            throw new InvalidOperationException(string.Format("Could not find endpoint with name '{0}'.", endpointConfiguration));
        }

        private static System.ServiceModel.Channels.Binding GetDefaultBinding()
        {
            return GetBindingForEndpoint(EndpointConfiguration.ProjectsManagementServiceSoap);
        }

        private static EndpointAddress GetDefaultEndpointAddress()
        {
            return GetEndpointAddress(EndpointConfiguration.ProjectsManagementServiceSoap);
        }

        private class ProjectsManagementServiceSoapClientChannel : ChannelBase<ProjectsManagementServiceSoap>, ProjectsManagementServiceSoap
        {
            public ProjectsManagementServiceSoapClientChannel(ClientBase<ProjectsManagementServiceSoap> client) :
                base(client)
            {
            }

            public IAsyncResult BeginGetRootFolderId(string email, string token, bool useBetaVersion, AsyncCallback callback, object asyncState)
            {
                object[] args = new object[3];
                args[0] = email;
                args[1] = token;
                args[2] = useBetaVersion;
                IAsyncResult asyncResult = base.BeginInvoke("GetRootFolderId", args, callback, asyncState);
                return asyncResult;
            }

            public string EndGetRootFolderId(IAsyncResult result)
            {
                object[] args = new object[0];
                string retVal = (string)base.EndInvoke("GetRootFolderId", args, result);
                return retVal;
            }

            public IAsyncResult BeginGetFolderIdByName(string email, string token, bool useBetaVersion, string name, AsyncCallback callback, object asyncState)
            {
                object[] args = new object[4];
                args[0] = email;
                args[1] = token;
                args[2] = useBetaVersion;
                args[3] = name;
                IAsyncResult asyncResult = base.BeginInvoke("GetFolderIdByName", args, callback, asyncState);
                return asyncResult;
            }

            public string EndGetFolderIdByName(IAsyncResult result)
            {
                object[] args = new object[0];
                string retVal = (string)base.EndInvoke("GetFolderIdByName", args, result);
                return retVal;
            }

            public IAsyncResult BeginListFilesInPersonalFolder(string email, string token, bool useBetaVersion, AsyncCallback callback, object asyncState)
            {
                object[] args = new object[3];
                args[0] = email;
                args[1] = token;
                args[2] = useBetaVersion;
                IAsyncResult asyncResult = base.BeginInvoke("ListFilesInPersonalFolder", args, callback, asyncState);
                return asyncResult;
            }

            public CloudItem[] EndListFilesInPersonalFolder(out decimal folderSizeMb, IAsyncResult result)
            {
                object[] args = new object[1];
                CloudItem[] retVal = (CloudItem[])base.EndInvoke("ListFilesInPersonalFolder", args, result);
                folderSizeMb = (decimal)args[0];
                return retVal;
            }

            public IAsyncResult BeginGetDocument(string email, string token, bool useBetaVersion, string fileId, AsyncCallback callback, object asyncState)
            {
                object[] args = new object[4];
                args[0] = email;
                args[1] = token;
                args[2] = useBetaVersion;
                args[3] = fileId;
                IAsyncResult asyncResult = base.BeginInvoke("GetDocument", args, callback, asyncState);
                return asyncResult;
            }

            public CloudFileData EndGetDocument(IAsyncResult result)
            {
                object[] args = new object[0];
                CloudFileData retVal = (CloudFileData)base.EndInvoke("GetDocument", args, result);
                return retVal;
            }

            public IAsyncResult BeginGetFileMetadataAsCloudItem(string email, string token, bool useBetaVersion, string fileId, AsyncCallback callback, object asyncState)
            {
                object[] args = new object[4];
                args[0] = email;
                args[1] = token;
                args[2] = useBetaVersion;
                args[3] = fileId;
                IAsyncResult asyncResult = base.BeginInvoke("GetFileMetadataAsCloudItem", args, callback, asyncState);
                return asyncResult;
            }

            public CloudItem EndGetFileMetadataAsCloudItem(IAsyncResult result)
            {
                object[] args = new object[0];
                CloudItem retVal = (CloudItem)base.EndInvoke("GetFileMetadataAsCloudItem", args, result);
                return retVal;
            }

            public IAsyncResult BeginSaveOverwriteDocument(SaveOverwriteDocumentRequest request, AsyncCallback callback, object asyncState)
            {
                object[] args = new object[1];
                args[0] = request;
                IAsyncResult asyncResult = base.BeginInvoke("SaveOverwriteDocument", args, callback, asyncState);
                return asyncResult;
            }

            public SaveOverwriteDocumentResponse EndSaveOverwriteDocument(IAsyncResult result)
            {
                object[] args = new object[0];
                SaveOverwriteDocumentResponse retVal = (SaveOverwriteDocumentResponse)base.EndInvoke("SaveOverwriteDocument", args, result);
                return retVal;
            }

            public IAsyncResult BeginSaveCreateDocument(SaveCreateDocumentRequest request, AsyncCallback callback, object asyncState)
            {
                object[] args = new object[1];
                args[0] = request;
                IAsyncResult asyncResult = base.BeginInvoke("SaveCreateDocument", args, callback, asyncState);
                return asyncResult;
            }

            public SaveCreateDocumentResponse EndSaveCreateDocument(IAsyncResult result)
            {
                object[] args = new object[0];
                SaveCreateDocumentResponse retVal = (SaveCreateDocumentResponse)base.EndInvoke("SaveCreateDocument", args, result);
                return retVal;
            }

            public IAsyncResult BeginSaveCreateDocumentOrg(SaveCreateDocumentOrgRequest request, AsyncCallback callback, object asyncState)
            {
                object[] args = new object[1];
                args[0] = request;
                IAsyncResult asyncResult = base.BeginInvoke("SaveCreateDocumentOrg", args, callback, asyncState);
                return asyncResult;
            }

            public SaveCreateDocumentOrgResponse EndSaveCreateDocumentOrg(IAsyncResult result)
            {
                object[] args = new object[0];
                SaveCreateDocumentOrgResponse retVal = (SaveCreateDocumentOrgResponse)base.EndInvoke("SaveCreateDocumentOrg", args, result);
                return retVal;
            }

            public IAsyncResult BeginDeleteFile(string email, string token, bool useBetaVersion, string fileId, AsyncCallback callback, object asyncState)
            {
                object[] args = new object[4];
                args[0] = email;
                args[1] = token;
                args[2] = useBetaVersion;
                args[3] = fileId;
                IAsyncResult asyncResult = base.BeginInvoke("DeleteFile", args, callback, asyncState);
                return asyncResult;
            }

            public bool EndDeleteFile(IAsyncResult result)
            {
                object[] args = new object[0];
                bool retVal = (bool)base.EndInvoke("DeleteFile", args, result);
                return retVal;
            }

            public IAsyncResult BeginBulkDeleteFoldersByIDs(bool useBetaVersion, string[] folderIDs, AsyncCallback callback, object asyncState)
            {
                object[] args = new object[2];
                args[0] = useBetaVersion;
                args[1] = folderIDs;
                IAsyncResult asyncResult = base.BeginInvoke("BulkDeleteFoldersByIDs", args, callback, asyncState);
                return asyncResult;
            }

            public bool EndBulkDeleteFoldersByIDs(IAsyncResult result)
            {
                object[] args = new object[0];
                bool retVal = (bool)base.EndInvoke("BulkDeleteFoldersByIDs", args, result);
                return retVal;
            }

            public IAsyncResult BeginCreateOrganizationFolder(string email, string token, string organizationId, bool useBetaVersion, AsyncCallback callback, object asyncState)
            {
                object[] args = new object[4];
                args[0] = email;
                args[1] = token;
                args[2] = organizationId;
                args[3] = useBetaVersion;
                IAsyncResult asyncResult = base.BeginInvoke("CreateOrganizationFolder", args, callback, asyncState);
                return asyncResult;
            }

            public string EndCreateOrganizationFolder(IAsyncResult result)
            {
                object[] args = new object[0];
                string retVal = (string)base.EndInvoke("CreateOrganizationFolder", args, result);
                return retVal;
            }

            public IAsyncResult BeginListFilesInOrganizationFolder(string email, string token, bool useBetaVersion, string folderId, AsyncCallback callback, object asyncState)
            {
                object[] args = new object[4];
                args[0] = email;
                args[1] = token;
                args[2] = useBetaVersion;
                args[3] = folderId;
                IAsyncResult asyncResult = base.BeginInvoke("ListFilesInOrganizationFolder", args, callback, asyncState);
                return asyncResult;
            }

            public CloudItem[] EndListFilesInOrganizationFolder(IAsyncResult result)
            {
                object[] args = new object[0];
                CloudItem[] retVal = (CloudItem[])base.EndInvoke("ListFilesInOrganizationFolder", args, result);
                return retVal;
            }

            public IAsyncResult BeginRenameProject(string email, string token, bool useBetaVersion, string fileId, string newName, AsyncCallback callback, object asyncState)
            {
                object[] args = new object[5];
                args[0] = email;
                args[1] = token;
                args[2] = useBetaVersion;
                args[3] = fileId;
                args[4] = newName;
                IAsyncResult asyncResult = base.BeginInvoke("RenameProject", args, callback, asyncState);
                return asyncResult;
            }

            public bool EndRenameProject(IAsyncResult result)
            {
                object[] args = new object[0];
                bool retVal = (bool)base.EndInvoke("RenameProject", args, result);
                return retVal;
            }

            public IAsyncResult BeginRenameIndividualFolderTo(string email, string token, bool useBetaVersion, string folderId, string newName, AsyncCallback callback, object asyncState)
            {
                object[] args = new object[5];
                args[0] = email;
                args[1] = token;
                args[2] = useBetaVersion;
                args[3] = folderId;
                args[4] = newName;
                IAsyncResult asyncResult = base.BeginInvoke("RenameIndividualFolderTo", args, callback, asyncState);
                return asyncResult;
            }

            public bool EndRenameIndividualFolderTo(IAsyncResult result)
            {
                object[] args = new object[0];
                bool retVal = (bool)base.EndInvoke("RenameIndividualFolderTo", args, result);
                return retVal;
            }
        }

        public enum EndpointConfiguration
        {
            ProjectsManagementServiceSoap = 0,
        }
    }
}
