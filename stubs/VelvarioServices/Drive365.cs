// Stands in for the Drive365 storage service under /drive365/: the SOAP 1.1 calls 028's Drive365 consumer and
// online users client make (ProjectsManagementService.asmx, OnlineUsersService.asmx) and api/GetDocument,
// over the store's files (names and folders in store.json, contents under drive365/). A file is open
// exclusively by one session of one user until its connection expires.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using PrinoZa.Drive365ServiceReference;

namespace VelvarioServices
{
	[ServiceContract(Namespace = "http://tempuri.org/")]
	public class Drive365
	{
		readonly Store store;

		public Drive365(Store store)
		{
			this.store = store;
		}

		public static void Map(WebApplication app, Store store) =>
			app.MapPost("/drive365/api/GetDocument", async (HttpContext context) =>
			{
				var request = JObject.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync());
				lock (store)
				{
					var email = (string)request["Email"];
					if (store.SignedIn(email, (string)request["Token"]) == null)
						return Results.StatusCode(401);
					var id = (string)request["FileId"];
					return Readable(store, email, id) ? Results.Bytes(File.ReadAllBytes(store.ContentPath(id)), "application/octet-stream") : Results.NotFound();
				}
			});

		static bool Readable(Store store, string email, string id) =>
			id != null && store.Files.TryGetValue(id, out var file) && store.FoldersOf(email).Contains(file.Folder);

		public static void Delete(Store store, string id)
		{
			store.Files.Remove(id);
			File.Delete(store.ContentPath(id));
		}

		/// <summary>Runs the call for the signed-in account, under the store's lock, and saves the store.</summary>
		T Signed<T>(string email, string token, Func<T> call)
		{
			lock (store)
			{
				if (store.SignedIn(email, token) == null)
					throw new FaultException("Not signed in");
				var result = call();
				store.Save();
				return result;
			}
		}

		Store.File Existing(string email, string fileId) =>
			Readable(store, email, fileId) ? store.Files[fileId] : throw new FaultException("File not found");

		static CloudItem Item(string id, Store.File file) => new CloudItem
		{
			Name = file.Name, Id = id, UniqueId = id, isFolder = false, fileVersion = file.Version.ToString(),
			lastEdited = file.LastEdited.ToString("o"), LastEditedDate = file.LastEdited
		};

		CloudItem Write(string id, Store.File file, byte[] content)
		{
			File.WriteAllBytes(store.ContentPath(id), content ?? new byte[0]);
			file.Version++;
			file.LastEdited = DateTime.UtcNow;
			return Item(id, file);
		}

		CloudItem[] List(string folder) =>
			store.Files.Where(f => f.Value.Folder == folder).OrderBy(f => f.Value.Name).Select(f => Item(f.Key, f.Value)).ToArray();

		[OperationContract]
		public string GetRootFolderId(string email, string token, bool useBetaVersion) => Signed(email, token, () => Store.PersonalFolder(email));

		[OperationContract]
		public CloudItem[] ListFilesInPersonalFolder(string email, string token, bool useBetaVersion, out decimal folderSizeMb)
		{
			var files = Signed(email, token, () => List(Store.PersonalFolder(email)));
			folderSizeMb = files.Sum(f => (decimal)new FileInfo(store.ContentPath(f.Id)).Length) / (1024 * 1024);
			return files;
		}

		[OperationContract]
		public CloudItem[] ListFilesInOrganizationFolder(string email, string token, bool useBetaVersion, string folderId) =>
			Signed(email, token, () => store.FoldersOf(email).Contains(folderId) ? List(folderId) : throw new FaultException("Folder not found"));

		[OperationContract]
		public CloudFileData GetDocument(string email, string token, bool useBetaVersion, string fileId) =>
			Signed(email, token, () => { Existing(email, fileId); return new CloudFileData { fileByteArray = File.ReadAllBytes(store.ContentPath(fileId)) }; });

		[OperationContract]
		public CloudItem GetFileMetadataAsCloudItem(string email, string token, bool useBetaVersion, string fileId) =>
			Signed(email, token, () => Item(fileId, Existing(email, fileId)));

		[OperationContract]
		public CloudItem SaveOverwriteDocument(string email, string token, bool useBetaVersion, byte[] content, string fileId, string contentType) =>
			Signed(email, token, () => Write(fileId, Existing(email, fileId), content));

		/// <summary>A new file in the folder, the account's team's folder where none is given (its own out of a team).</summary>
		[OperationContract]
		public CloudItem SaveCreateDocumentOrg(string email, string token, bool useBetaVersion, byte[] content, string fileName, string contentType, string folderId) =>
			Signed(email, token, () =>
			{
				var folder = folderId ?? store.FoldersOf(email).ElementAtOrDefault(1) ?? Store.PersonalFolder(email);
				if (!store.FoldersOf(email).Contains(folder))
					throw new FaultException("Folder not found");
				var id = Guid.NewGuid().ToString("N");
				var file = store.Files[id] = new Store.File { Number = ++store.LastNumber, Name = fileName, Folder = folder };
				return Write(id, file, content);
			});

		[OperationContract]
		public bool DeleteFile(string email, string token, bool useBetaVersion, string fileId) =>
			Signed(email, token, () => { Existing(email, fileId); Delete(store, fileId); return true; });

		[OperationContract]
		public bool RenameProject(string email, string token, bool useBetaVersion, string fileId, string newName) =>
			Signed(email, token, () =>
			{
				var file = Existing(email, fileId);
				if (string.IsNullOrWhiteSpace(newName))
					return false;
				file.Name = newName.Trim();
				return true;
			});
	}

	/// <summary>Who holds each file open: one session of one user, until its connection expires.</summary>
	[ServiceContract(Namespace = "http://tempuri.org/")]
	public class OnlineUsers
	{
		/// <summary>The clients renew their connection every 30 seconds.</summary>
		static readonly TimeSpan Expiry = TimeSpan.FromSeconds(90);

		class Connection
		{
			public string Email, Session;
			public DateTime Expires;
		}

		readonly Store store;
		readonly Dictionary<string, Connection> connections = new Dictionary<string, Connection>();

		public OnlineUsers(Store store)
		{
			this.store = store;
		}

		Connection Holder(string mppId) =>
			connections.TryGetValue(mppId ?? "", out var connection) && connection.Expires > DateTime.UtcNow ? connection : null;

		bool Free(string email, string token, string mppId, string guid)
		{
			if (store.SignedIn(email, token) == null)
				throw new FaultException("Not signed in");
			var holder = Holder(mppId);
			return holder == null || holder.Session == guid;
		}

		[OperationContract]
		public string GetConnectedUser(string mppId)
		{
			lock (store)
				return Holder(mppId)?.Email ?? "";
		}

		[OperationContract]
		public bool CanConnect(string email, string token, string mppId, string guid)
		{
			lock (store)
				return Free(email, token, mppId, guid);
		}

		[OperationContract]
		public bool ConnectRequest(string email, string token, string mppId, string guid)
		{
			lock (store)
			{
				if (!Free(email, token, mppId, guid))
					return false;
				connections[mppId] = new Connection { Email = email, Session = guid, Expires = DateTime.UtcNow + Expiry };
				return true;
			}
		}

		[OperationContract]
		public void Disconnect(string email, string token, string mppId, string guid)
		{
			lock (store)
				if (Free(email, token, mppId, guid))
					connections.Remove(mppId ?? "");
		}
	}
}
