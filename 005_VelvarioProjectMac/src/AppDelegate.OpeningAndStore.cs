using System;
using System.IO;
using AppKit;
using Foundation;
using PrinoZa;
using StoreKit;
using Velvario.ProjectMac.CustomViews.BottomPopupAd;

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
				new SignedOutGoogleDriveConsumer(),
				new SignedOutDropboxConsumer(),
				new SignedOutBoxConsumer(),
				new SignedOutOneDriveConsumer(),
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
		/// window, and opens it; the new document runs the import. Without an editor subscription
		/// the file is refused before it opens, as the new document would refuse it, so the open
		/// project is not asked to close for it.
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
				if (result != (nint)(int)NSModalResponse.OK || openPanel.Url == null)
					return;
				if (SubscriptionMode == SubscriptionMode.Editor || SubscriptionMode == SubscriptionMode.EnterpriseEditor)
					OpenLocalDocument(openPanel.Url);
				else
				{
					new NSAlert { MessageText = "You need a Standard Editor subscription in order to open Excel or CSV files." }.RunModal();
					document?.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.importExcel);
				}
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

		const string USER_SAVED_IN_DRIVE365_KEY = "Onboarding_UserSavedInDrive365";
		const string USER_SHARED_PROJECT_KEY = "Onboarding_UserSharedProject";
		const string SKIP_NEXT_AUTOMATIC_RATE_PROMPT_KEY = "SkipNextAutomaticRatePrompt";

		/// <summary>
		/// Set when the campaign bar is shown; registering the showing clears it, so one showing is
		/// counted once.
		/// </summary>
		public static bool ShouldRegisterCampaignBarShown = true;

		public static bool IsOnboardingExperienceOn => AppConfigManager.Instance.AppConfig.EnableOnboardingExperience;

		public static bool IsBottomRightAdVisible => BottomPopupAdManager.Instance.IsAdVisible;

		public static bool ShouldShowCopilotStatusReportHooks => IsOnboardingExperienceOn && !IsErixHidden;

		public static bool UserSavedInDrive365
		{
			get => NSUserDefaults.StandardUserDefaults.BoolForKey(USER_SAVED_IN_DRIVE365_KEY);
			set => NSUserDefaults.StandardUserDefaults.SetBool(value, USER_SAVED_IN_DRIVE365_KEY);
		}

		public static bool UserSharedProject
		{
			get => NSUserDefaults.StandardUserDefaults.BoolForKey(USER_SHARED_PROJECT_KEY);
			set => NSUserDefaults.StandardUserDefaults.SetBool(value, USER_SHARED_PROJECT_KEY);
		}

		/// <summary>
		/// True once the App Store has answered with the products this app sells.
		/// </summary>
		public static bool DidReceiveStoreProducts => mppPlusProduct != null || editorProduct != null || businessProduct != null;

		/// <summary>
		/// Run after a store purchase or restore has been registered.
		/// </summary>
		public Action PurchaseRestoreCompleted { get; set; }

		/// <summary>
		/// Keeps the products the App Store sends and registers each purchase or restore it reports.
		/// </summary>
		void ObserveInAppPurchases()
		{
			NSNotificationCenter.DefaultCenter.AddObserver(InAppPurchaseManager.InAppPurchaseManagerProductsFetchedNotification, notification =>
			{
				var products = notification.UserInfo;
				if (products == null)
					return;
				mppPlusProduct = products[mppPlusId] as SKProduct ?? mppPlusProduct;
				editorProduct = products[editorId] as SKProduct ?? editorProduct;
				businessProduct = products[businessId] as SKProduct ?? businessProduct;
			});
			NSNotificationCenter.DefaultCenter.AddObserver(InAppPurchaseManager.InAppPurchaseManagerPurchaseSucceededNotification, notification =>
				RegisterStoreTransaction(notification.UserInfo?["transaction"] as SKPaymentTransaction));
			NSNotificationCenter.DefaultCenter.AddObserver(InAppPurchaseManager.InAppPurchaseManagerRestorationSucceededNotification, notification =>
				RegisterStoreTransaction(null));
		}

		void RegisterStoreTransaction(SKPaymentTransaction transaction)
		{
			if (!RegisterPurchasedMppPlus(transaction))
				return;
			DisplayMessageAfterBuy();
			PurchaseRestoreCompleted?.Invoke();
		}

		/// <summary>
		/// The automatic rating prompt of the next launch is left out, e.g. right after a purchase.
		/// </summary>
		public static void SkipNextAutomaticRatePrompt()
		{
			NSUserDefaults.StandardUserDefaults.SetBool(true, SKIP_NEXT_AUTOMATIC_RATE_PROMPT_KEY);
		}

		static bool TakeSkipNextAutomaticRatePrompt()
		{
			var skip = NSUserDefaults.StandardUserDefaults.BoolForKey(SKIP_NEXT_AUTOMATIC_RATE_PROMPT_KEY);
			if (skip)
				NSUserDefaults.StandardUserDefaults.SetBool(false, SKIP_NEXT_AUTOMATIC_RATE_PROMPT_KEY);
			return skip;
		}

		/// <summary>
		/// Leaves only the Edit and Help menus usable, while a store dialog holds the application.
		/// </summary>
		public void DisableAllMenusExceptEditAndHelp()
		{
			for (var i = 0; i < mainMenu.Count; i++)
			{
				var item = mainMenu.ItemAt(i);
				item.Enabled = item.Submenu == editMenu || item.Submenu == helpMenu;
			}
		}

		public static void EnableAllMenus()
		{
			Instance?.EnableAllMenuItems();
		}

		/// <summary>
		/// Hands the calendar events (an .ics stream) to the system calendar application.
		/// </summary>
		public static void OpenCalendar(Stream calendarStream)
		{
			if (calendarStream == null)
				return;
			var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ics");
			using (var file = File.Create(path))
			{
				if (calendarStream.CanSeek)
					calendarStream.Seek(0, SeekOrigin.Begin);
				calendarStream.CopyTo(file);
			}
			NSWorkspace.SharedWorkspace.OpenFile(path);
		}

		/// <summary>
		/// Returns the Drive365 file with the given id, its content in stream; with no id the user
		/// picks a project in the Drive365 explorer. Null when not signed in, cancelled or not found.
		/// </summary>
		public CloudItem OpenDrive365(string fileId)
		{
			if (!AuthenticateDrive365())
				return null;
			var cloud = clouds["drive365"];
			try
			{
				var item = string.IsNullOrEmpty(fileId) ? null : new CloudItem { Id = fileId };
				if (item == null)
				{
					using (var browser = new ProjectsExplorerDialog(MyDocument.CurrentDocument, CloudUtils.CloudStorage.Drive365, cloud, CloudUtils.FileExtensions.JustMpp))
					{
						browser.showDialog();
						item = browser.SelectedFile;
					}
				}
				if (item == null)
					return null;
				var data = cloud.GetDocument(item);
				data.cloudItem.stream = data.fileStream;
				return data.cloudItem;
			}
			catch (Exception)
			{
				new NSAlert { MessageText = lang.ValueForKey("kFileWasMovedOrDeleted") }.RunModal();
				return null;
			}
		}

		/// <summary>
		/// Lets the user pick a project on this computer and returns it with its content read into
		/// stream; null when cancelled.
		/// </summary>
		public CloudItem OpenFromComputerStream()
		{
			var openPanel = NSOpenPanel.OpenPanel;
			openPanel.CanChooseFiles = true;
			openPanel.CanChooseDirectories = false;
			openPanel.AllowsMultipleSelection = false;
			openPanel.AllowedFileTypes = new[] { "mpp" };
			if (openPanel.RunModal() != (nint)(int)NSModalResponse.OK || openPanel.Url == null)
				return null;
			var path = openPanel.Url.Path;
			return new CloudItem { Name = Path.GetFileName(path), FullPath = path, stream = new MemoryStream(File.ReadAllBytes(path)) };
		}

		/// <summary>
		/// Remembers the SharePoint server of the consumer; an empty server forgets it, so the
		/// address is asked for again.
		/// </summary>
		public static void SetSharepointConsumerServer(string server, CloudStorageConsumer consumer)
		{
			if (string.IsNullOrEmpty(server))
				NSUserDefaults.StandardUserDefaults.RemoveObject("sharepointServer");
			else
				NSUserDefaults.StandardUserDefaults["sharepointServer"] = new NSString(server);
			if (consumer != null)
				consumer.config.authorizeUri = string.IsNullOrEmpty(server) ? null : server;
		}

		/// <summary>
		/// Opens a known cloud file (a recent, template or shared one) in a new document, after the
		/// sign-in its cloud asks for; a shared file the account may not open says so.
		/// </summary>
		public void OpenFromCloud(CloudItem item, bool fromShare = false)
		{
			var cloud = clouds[item.cloudConsumer.ToLowerInvariant()];
			if (!cloud.TokenIsOk())
			{
				var oAuthWindow = new OAuthWindow(cloud);
				oAuthWindow.showDialog();
				if (!oAuthWindow.authenticated)
					return;
			}
			try
			{
				var data = cloud.GetDocument(item);
				var location = data.cloudItem ?? item;
				location.cloudConsumer = location.cloudConsumer ?? item.cloudConsumer;
				var document = new MyDocument();
				document.MakeWindowControllers();
				NSDocumentController.SharedDocumentController.AddDocument(document);
				document.fileLocation = location;
				OpenFromLocationCloudConsumer = location.cloudConsumer;
				var type = (location.Name ?? "").EndsWith(".xml", StringComparison.OrdinalIgnoreCase) ? "public.xml" : "mpp";
				if (document.ReadFromData(NSData.FromStream(data.fileStream), type, out NSError error))
					document.WindowControllers[0].ShowWindow(this);
				else
					NSDocumentController.SharedDocumentController.RemoveDocument(document);
			}
			catch (Exception ex)
			{
				if (fromShare && cloud is Drive365Consumer drive365 && (ex.InnerException?.Message.Contains("File share not permitted!") ?? false))
					new NSAlert { MessageText = string.Format(lang.ValueForKey("kShare_AccessDenied"), drive365.Credentials?.Email) }.RunModal();
				else
					ErrorHandler.ShowError("AppDelegate", "OpenFromCloud", ex);
			}
		}
	}
}
