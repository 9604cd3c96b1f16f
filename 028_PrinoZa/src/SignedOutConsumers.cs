// Stands in for the clients of Google Drive, Dropbox, Box and OneDrive (personal), outside services
// whose sign-in is OAuth in a web page, which cannot run here: each consumer has its sign-in pages
// (no application key) and an empty token, nobody is signed in (TokenIsOk answers false, so the
// application asks for the sign-in, which does not complete), and a storage or sign-out call, which
// needs a signed-in account, throws.
using System;
using System.Collections.Generic;
using System.IO;

namespace PrinoZa
{
	/// <summary>
	/// Stands in for a signed-out Google Drive client. The overrides fail in three ways: members
	/// that return data throw InvalidOperationException, yes/no actions answer false, and GetUser
	/// answers null. A caller has to handle all three.
	/// </summary>
	public class SignedOutGoogleDriveConsumer : GoogleDriveConsumer
	{
		/// <summary>
		/// The constructor fills only the two fields the base client reads its OAuth settings and
		/// current token from. Nothing else is prepared, because no request is ever made.
		/// </summary>
		public SignedOutGoogleDriveConsumer()
		{
			// Only the authorize and token addresses are set. Every other config field keeps the
			// default a new OAuthServiceConfig starts with.
			config = new OAuthServiceConfig { authorizeUri = "https://accounts.google.com/o/oauth2/v2/auth", tokenUri = "https://www.googleapis.com/oauth2/v4/token" };
			// No member of this class writes to token after this, so it keeps the values a new
			// OAuthToken starts with.
			token = new OAuthToken();
		}

		/// <summary>
		/// Builds a new exception for each throw, so one failure carries no stack trace from
		/// another. Callers can catch InvalidOperationException to tell a missing sign-in from
		/// other failures.
		/// </summary>
		static Exception NotSignedIn() => new InvalidOperationException("Not signed in to Google Drive");

		/// <summary>
		/// Listing throws rather than returning an empty list, so an empty result never reads as an
		/// empty drive.
		/// </summary>
		public override List<CloudItem> ListAllFiles(IEnumerable<string> fileExtensions) => throw NotSignedIn();
		public override List<CloudItem> ListFilesInFolder(string folderId, IEnumerable<string> fileExtensions) => throw NotSignedIn();
		/// <summary>
		/// Answers false without looking at token, so even a token filled in by the base class
		/// would not count as valid here.
		/// </summary>
		public override bool TokenIsOk() => false;
		public override string getRootFolderId() => throw NotSignedIn();
		public override CloudItem SaveOverwriteDocument(Stream content, string fileId, string contentType = null) => throw NotSignedIn();
		public override CloudItem SaveCreateDocument(Stream content, string fileName, string contentType = null, string folderId = null) => throw NotSignedIn();
		/// <summary>
		/// Answers null rather than throwing, so code that only shows the user's name can test for
		/// null.
		/// </summary>
		public override UserData GetUser() => null;
		public override CloudItem GetFileMetadata(string fileId) => throw NotSignedIn();
		public override Stream GetDocument(string fileId) => throw NotSignedIn();
		public override int GetFileSize(string fileId) => throw NotSignedIn();
		/// <summary>
		/// Reports no edit permission for every file id, including null.
		/// </summary>
		public override bool HasPermissionToEditFile(string fileId) => false;
		public override List<CloudFileCollaborator> GetFileCollaborators(string fileId) => throw NotSignedIn();
		public override bool GrantCollaboratorAccess(string fileId, List<CloudFileCollaborator> list) => false;
		/// <summary>
		/// Signing out also throws, since there is no session to end.
		/// </summary>
		public override string GetLogOutEndpoint() => throw NotSignedIn();
		/// <summary>
		/// Rename and delete answer false rather than throwing, so a caller checking only for
		/// exceptions would miss the failure.
		/// </summary>
		public override bool RenameItem(CloudItem item, string newName) => false;
		public override bool DeleteFile(CloudItem item) => false;
		public override CloudItem CreateFolder(string folderName, string folderId = null) => throw NotSignedIn();
	}

	/// <summary>
	/// Dropbox version, with the same split between members that throw, answer false, or answer
	/// null as the Google Drive class.
	/// </summary>
	public class SignedOutDropboxConsumer : DropboxConsumer
	{
		public SignedOutDropboxConsumer()
		{
			config = new OAuthServiceConfig { authorizeUri = "https://www.dropbox.com/oauth2/authorize", tokenUri = "https://www.dropbox.com/oauth2/token" };
			token = new OAuthToken();
		}

		/// <summary>
		/// Only the service name in the message differs from the other classes.
		/// </summary>
		static Exception NotSignedIn() => new InvalidOperationException("Not signed in to Dropbox");

		public override List<CloudItem> ListAllFiles(IEnumerable<string> fileExtensions) => throw NotSignedIn();
		public override List<CloudItem> ListFilesInFolder(string folderId, IEnumerable<string> fileExtensions) => throw NotSignedIn();
		public override bool TokenIsOk() => false;
		public override string getRootFolderId() => throw NotSignedIn();
		public override CloudItem SaveOverwriteDocument(Stream content, string fileId, string contentType = null) => throw NotSignedIn();
		public override CloudItem SaveCreateDocument(Stream content, string fileName, string contentType = null, string folderId = null) => throw NotSignedIn();
		public override UserData GetUser() => null;
		public override CloudItem GetFileMetadata(string fileId) => throw NotSignedIn();
		public override Stream GetDocument(string fileId) => throw NotSignedIn();
		public override int GetFileSize(string fileId) => throw NotSignedIn();
		public override bool HasPermissionToEditFile(string fileId) => false;
		public override List<CloudFileCollaborator> GetFileCollaborators(string fileId) => throw NotSignedIn();
		public override bool GrantCollaboratorAccess(string fileId, List<CloudFileCollaborator> list) => false;
		public override string GetLogOutEndpoint() => throw NotSignedIn();
		public override bool RenameItem(CloudItem item, string newName) => false;
		public override bool DeleteFile(CloudItem item) => false;
		public override CloudItem CreateFolder(string folderName, string folderId = null) => throw NotSignedIn();
	}

	/// <summary>
	/// Box version, with the same behaviour as the Google Drive and Dropbox classes.
	/// </summary>
	public class SignedOutBoxConsumer : BoxConsumer
	{
		public SignedOutBoxConsumer()
		{
			config = new OAuthServiceConfig { authorizeUri = "https://account.box.com/api/oauth2/authorize", tokenUri = "https://api.box.com/oauth2/token" };
			token = new OAuthToken();
		}

		static Exception NotSignedIn() => new InvalidOperationException("Not signed in to Box");

		public override List<CloudItem> ListAllFiles(IEnumerable<string> fileExtensions) => throw NotSignedIn();
		public override List<CloudItem> ListFilesInFolder(string folderId, IEnumerable<string> fileExtensions) => throw NotSignedIn();
		public override bool TokenIsOk() => false;
		public override string getRootFolderId() => throw NotSignedIn();
		public override CloudItem SaveOverwriteDocument(Stream content, string fileId, string contentType = null) => throw NotSignedIn();
		public override CloudItem SaveCreateDocument(Stream content, string fileName, string contentType = null, string folderId = null) => throw NotSignedIn();
		public override UserData GetUser() => null;
		public override CloudItem GetFileMetadata(string fileId) => throw NotSignedIn();
		public override Stream GetDocument(string fileId) => throw NotSignedIn();
		public override int GetFileSize(string fileId) => throw NotSignedIn();
		public override bool HasPermissionToEditFile(string fileId) => false;
		public override List<CloudFileCollaborator> GetFileCollaborators(string fileId) => throw NotSignedIn();
		public override bool GrantCollaboratorAccess(string fileId, List<CloudFileCollaborator> list) => false;
		public override string GetLogOutEndpoint() => throw NotSignedIn();
		public override bool RenameItem(CloudItem item, string newName) => false;
		public override bool DeleteFile(CloudItem item) => false;
		public override CloudItem CreateFolder(string folderName, string folderId = null) => throw NotSignedIn();
	}

	/// <summary>
	/// OneDrive version. It adds three overrides the base OneDrive client declares: the business
	/// flag, redeeming the code, and the sign-out address without the business reset.
	/// </summary>
	public class SignedOutOneDriveConsumer : OneDriveConsumer
	{
		public SignedOutOneDriveConsumer()
		{
			// As in the other classes, only the authorize and token addresses are set.
			config = new OAuthServiceConfig { authorizeUri = "https://login.live.com/oauth20_authorize.srf", tokenUri = "https://login.live.com/oauth20_token.srf" };
			token = new OAuthToken();
		}

		static Exception NotSignedIn() => new InvalidOperationException("Not signed in to OneDrive");

		public override List<CloudItem> ListAllFiles(IEnumerable<string> fileExtensions) => throw NotSignedIn();
		public override List<CloudItem> ListFilesInFolder(string folderId, IEnumerable<string> fileExtensions) => throw NotSignedIn();
		public override bool TokenIsOk() => false;
		public override string getRootFolderId() => throw NotSignedIn();
		public override CloudItem SaveOverwriteDocument(Stream content, string fileId, string contentType = null) => throw NotSignedIn();
		public override CloudItem SaveCreateDocument(Stream content, string fileName, string contentType = null, string folderId = null) => throw NotSignedIn();
		public override UserData GetUser() => null;
		public override CloudItem GetFileMetadata(string fileId) => throw NotSignedIn();
		public override Stream GetDocument(string fileId) => throw NotSignedIn();
		public override int GetFileSize(string fileId) => throw NotSignedIn();
		public override bool HasPermissionToEditFile(string fileId) => false;
		public override List<CloudFileCollaborator> GetFileCollaborators(string fileId) => throw NotSignedIn();
		public override bool GrantCollaboratorAccess(string fileId, List<CloudFileCollaborator> list) => false;
		public override string GetLogOutEndpoint() => throw NotSignedIn();
		public override bool RenameItem(CloudItem item, string newName) => false;
		public override bool DeleteFile(CloudItem item) => false;
		public override CloudItem CreateFolder(string folderName, string folderId = null) => throw NotSignedIn();
		/// <summary>
		/// Answering false keeps callers that branch on this flag on the personal-account path.
		/// </summary>
		public override bool IsOneDriveBusiness => false;
		/// <summary>
		/// Redeeming a code throws, so the returned code is never turned into a token and token
		/// stays as the constructor left it.
		/// </summary>
		public override void RedeemCodeForAccessToken(string accessCode, string redirectUri) => throw NotSignedIn();
		/// <summary>
		/// Throws like GetLogOutEndpoint, so neither sign-out path yields an address.
		/// </summary>
		public override string GetLogOutEndpointWithoutBusinessReset() => throw NotSignedIn();
	}
}
