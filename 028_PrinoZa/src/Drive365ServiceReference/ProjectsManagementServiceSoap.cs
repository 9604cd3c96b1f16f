using System;
using System.ComponentModel;
using System.ServiceModel;
using System.Xml.Serialization;

namespace PrinoZa.Drive365ServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "http://tempuri.org/", ConfigurationName = "Drive365ServiceReference.ProjectsManagementServiceSoap")]
    public interface ProjectsManagementServiceSoap
    {

        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/GetRootFolderId", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        IAsyncResult BeginGetRootFolderId(string email, string token, bool useBetaVersion, AsyncCallback callback, object asyncState);

        string EndGetRootFolderId(IAsyncResult result);

        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/GetFolderIdByName", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        IAsyncResult BeginGetFolderIdByName(string email, string token, bool useBetaVersion, string name, AsyncCallback callback, object asyncState);

        string EndGetFolderIdByName(IAsyncResult result);

        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/ListFilesInPersonalFolder", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        IAsyncResult BeginListFilesInPersonalFolder(string email, string token, bool useBetaVersion, AsyncCallback callback, object asyncState);

        CloudItem[] EndListFilesInPersonalFolder(out decimal folderSizeMb, IAsyncResult result);

        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/GetDocument", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        IAsyncResult BeginGetDocument(string email, string token, bool useBetaVersion, string fileId, AsyncCallback callback, object asyncState);

        CloudFileData EndGetDocument(IAsyncResult result);

        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/GetFileMetadataAsCloudItem", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        IAsyncResult BeginGetFileMetadataAsCloudItem(string email, string token, bool useBetaVersion, string fileId, AsyncCallback callback, object asyncState);

        CloudItem EndGetFileMetadataAsCloudItem(IAsyncResult result);

        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/SaveOverwriteDocument", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        IAsyncResult BeginSaveOverwriteDocument(SaveOverwriteDocumentRequest request, AsyncCallback callback, object asyncState);

        SaveOverwriteDocumentResponse EndSaveOverwriteDocument(IAsyncResult result);

        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/SaveCreateDocument", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        IAsyncResult BeginSaveCreateDocument(SaveCreateDocumentRequest request, AsyncCallback callback, object asyncState);

        SaveCreateDocumentResponse EndSaveCreateDocument(IAsyncResult result);

        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/SaveCreateDocumentOrg", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        IAsyncResult BeginSaveCreateDocumentOrg(SaveCreateDocumentOrgRequest request, AsyncCallback callback, object asyncState);

        SaveCreateDocumentOrgResponse EndSaveCreateDocumentOrg(IAsyncResult result);

        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/DeleteFile", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        IAsyncResult BeginDeleteFile(string email, string token, bool useBetaVersion, string fileId, AsyncCallback callback, object asyncState);

        bool EndDeleteFile(IAsyncResult result);

        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/BulkDeleteFoldersByIDs", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        IAsyncResult BeginBulkDeleteFoldersByIDs(bool useBetaVersion, string[] folderIDs, AsyncCallback callback, object asyncState);

        bool EndBulkDeleteFoldersByIDs(IAsyncResult result);

        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/CreateOrganizationFolder", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        IAsyncResult BeginCreateOrganizationFolder(string email, string token, string organizationId, bool useBetaVersion, AsyncCallback callback, object asyncState);

        string EndCreateOrganizationFolder(IAsyncResult result);

        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/ListFilesInOrganizationFolder", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        IAsyncResult BeginListFilesInOrganizationFolder(string email, string token, bool useBetaVersion, string folderId, AsyncCallback callback, object asyncState);

        CloudItem[] EndListFilesInOrganizationFolder(IAsyncResult result);

        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/RenameProject", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        IAsyncResult BeginRenameProject(string email, string token, bool useBetaVersion, string fileId, string newName, AsyncCallback callback, object asyncState);

        bool EndRenameProject(IAsyncResult result);

        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/RenameIndividualFolderTo", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        IAsyncResult BeginRenameIndividualFolderTo(string email, string token, bool useBetaVersion, string folderId, string newName, AsyncCallback callback, object asyncState);

        bool EndRenameIndividualFolderTo(IAsyncResult result);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.0.0")]
    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class CloudItem
    {
        [XmlElement(Order = 0)]
        public string Name { get; set; }

        [XmlElement(Order = 1)]
        public string Id { get; set; }

        [XmlElement(Order = 2)]
        public string UniqueId { get; set; }

        [XmlElement(Order = 3)]
        public bool isFolder { get; set; }

        [XmlElement(Order = 4)]
        public string fileVersion { get; set; }

        [XmlElement(Order = 5)]
        public string lastEdited { get; set; }

        [XmlElement(IsNullable = true, Order = 6)]
        public DateTime? LastEditedDate { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.0.0")]
    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class CloudFileData
    {
        [XmlElement(DataType = "base64Binary", Order = 0)]
        public byte[] fileByteArray { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "SaveOverwriteDocument", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class SaveOverwriteDocumentRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public string email;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public string token;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
        public bool useBetaVersion;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 3)]
        [XmlElement(DataType = "base64Binary")]
        public byte[] content;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 4)]
        public string fileId;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 5)]
        public string contentType;

        public SaveOverwriteDocumentRequest()
        {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "SaveOverwriteDocumentResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class SaveOverwriteDocumentResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public CloudItem SaveOverwriteDocumentResult;

        public SaveOverwriteDocumentResponse()
        {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "SaveCreateDocument", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class SaveCreateDocumentRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public string email;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public string token;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
        public bool useBetaVersion;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 3)]
        [XmlElement(DataType = "base64Binary")]
        public byte[] content;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 4)]
        public string fileName;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 5)]
        public string contentType;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 6)]
        public string folderId;

        public SaveCreateDocumentRequest()
        {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "SaveCreateDocumentResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class SaveCreateDocumentResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public CloudItem SaveCreateDocumentResult;

        public SaveCreateDocumentResponse()
        {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "SaveCreateDocumentOrg", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class SaveCreateDocumentOrgRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public string email;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public string token;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
        public bool useBetaVersion;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 3)]
        [XmlElement(DataType = "base64Binary")]
        public byte[] content;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 4)]
        public string fileName;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 5)]
        public string contentType;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 6)]
        public string folderId;

        public SaveCreateDocumentOrgRequest()
        {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "SaveCreateDocumentOrgResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class SaveCreateDocumentOrgResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public CloudItem SaveCreateDocumentOrgResult;

        public SaveCreateDocumentOrgResponse()
        {
        }
    }

    public class GetRootFolderIdCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        public GetRootFolderIdCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public string Result { get { base.RaiseExceptionIfNecessary(); return (string)this.results[0]; } }
    }

    public class GetFolderIdByNameCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        public GetFolderIdByNameCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public string Result { get { base.RaiseExceptionIfNecessary(); return (string)this.results[0]; } }
    }

    public class ListFilesInPersonalFolderCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        public ListFilesInPersonalFolderCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public CloudItem[] Result { get { base.RaiseExceptionIfNecessary(); return (CloudItem[])this.results[1]; } }

        public decimal folderSizeMb { get { base.RaiseExceptionIfNecessary(); return (decimal)this.results[0]; } }
    }

    public class GetDocumentCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        public GetDocumentCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public CloudFileData Result { get { base.RaiseExceptionIfNecessary(); return (CloudFileData)this.results[0]; } }
    }

    public class GetFileMetadataAsCloudItemCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        public GetFileMetadataAsCloudItemCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public CloudItem Result { get { base.RaiseExceptionIfNecessary(); return (CloudItem)this.results[0]; } }
    }

    public class SaveOverwriteDocumentCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        public SaveOverwriteDocumentCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public CloudItem Result { get { base.RaiseExceptionIfNecessary(); return (CloudItem)this.results[0]; } }
    }

    public class SaveCreateDocumentCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        public SaveCreateDocumentCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public CloudItem Result { get { base.RaiseExceptionIfNecessary(); return (CloudItem)this.results[0]; } }
    }

    public class SaveCreateDocumentOrgCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        public SaveCreateDocumentOrgCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public CloudItem Result { get { base.RaiseExceptionIfNecessary(); return (CloudItem)this.results[0]; } }
    }

    public class DeleteFileCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        public DeleteFileCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result { get { base.RaiseExceptionIfNecessary(); return (bool)this.results[0]; } }
    }

    public class BulkDeleteFoldersByIDsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        public BulkDeleteFoldersByIDsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result { get { base.RaiseExceptionIfNecessary(); return (bool)this.results[0]; } }
    }

    public class CreateOrganizationFolderCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        public CreateOrganizationFolderCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public string Result { get { base.RaiseExceptionIfNecessary(); return (string)this.results[0]; } }
    }

    public class ListFilesInOrganizationFolderCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        public ListFilesInOrganizationFolderCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public CloudItem[] Result { get { base.RaiseExceptionIfNecessary(); return (CloudItem[])this.results[0]; } }
    }

    public class RenameProjectCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        public RenameProjectCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result { get { base.RaiseExceptionIfNecessary(); return (bool)this.results[0]; } }
    }

    public class RenameIndividualFolderToCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        public RenameIndividualFolderToCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result { get { base.RaiseExceptionIfNecessary(); return (bool)this.results[0]; } }
    }
}
