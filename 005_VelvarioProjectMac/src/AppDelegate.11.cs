using System;
using AppKit;
using Foundation;
using PrinoZa;

namespace Velvario.ProjectMac
{
	public partial class AppDelegate
	{
		/// <summary>
		/// Registers the cloud storages this build has a consumer for, under the lower-case name each
		/// consumer gives itself (the key of clouds and of a cloud item's cloudConsumer).
		/// </summary>
		void initClouds()
		{
			var consumers = new CloudStorageConsumer[] {
				new Drive365Consumer(UseBetaServices),
				new OneDriveBusinessForWebConsumer(),
				new SharepointConsumer(),
				new ProjectConsumer(lang),
			};
			foreach (var consumer in consumers)
				clouds[consumer.name.ToLowerInvariant()] = consumer;
		}

		/// <summary>
		/// True once the Drive365 consumer holds a working token; otherwise the sign-in window is shown
		/// and its outcome returned.
		/// </summary>
		public bool AuthenticateDrive365()
		{
			var cloud = clouds["drive365"];
			if (cloud.TokenIsOk())
				return true;
			var oAuthWindow = new OAuthWindow(cloud);
			oAuthWindow.showDialog();
			if (oAuthWindow.authenticated)
				_shouldResetSubscriptionResponse = true;
			return oAuthWindow.authenticated;
		}

		/// <summary>
		/// Lets the user pick an Excel workbook or CSV file, in a sheet on the given document's
		/// window, and opens it; the new document runs the import.
		/// </summary>
		public void OpenExcelCSVFiles(MyDocument document)
		{
			var openPanel = NSOpenPanel.OpenPanel;
			openPanel.CanChooseFiles = true;
			openPanel.CanChooseDirectories = false;
			openPanel.AllowsMultipleSelection = false;
			openPanel.AllowedFileTypes = new[] { "xlsx", "xls", "csv" };
			openPanel.BeginSheet(document?.WindowForSheet, result =>
			{
				if (result == (nint)(int)NSModalResponse.OK && openPanel.Url != null)
					OpenLocalDocument(openPanel.Url);
			});
		}

		/// <summary>
		/// Opens a project from the iCloud Drive folder kept under the user's Library.
		/// </summary>
		public void OpenFromICloudDrive()
		{
			var iCloudDriveUrl = new NSUrl(NSFileManager.DefaultManager.GetUrls(NSSearchPathDirectory.LibraryDirectory, NSSearchPathDomain.User)[0].Path + "/Mobile Documents/com~apple~CloudDocs/", true);
			var openPanel = NSOpenPanel.OpenPanel;
			openPanel.CanChooseFiles = true;
			openPanel.CanChooseDirectories = false;
			openPanel.AllowsMultipleSelection = false;
			openPanel.AllowedFileTypes = new[] { "mpp", "xml" };
			openPanel.DirectoryUrl = iCloudDriveUrl;
			if (openPanel.RunModal() == (nint)(int)NSModalResponse.OK && openPanel.Url != null)
				OpenLocalDocument(openPanel.Url);
		}

		static void OpenLocalDocument(NSUrl url)
		{
			NSError error;
			NSDocumentController.SharedDocumentController.OpenDocument(url, true, out error);
			if (error != null)
				new NSAlert { MessageText = error.LocalizedDescription }.RunModal();
		}
	}
}
