/*
 * Shows, hides, enables and disables the application's menu items for trial, remote-control and
 * subscription modes, and opens project files from cloud storage into new documents. OpenFromCloud
 * checks login and connectivity, then looks up the cloud consumer by lowercased name. With a valid
 * token it shows a file browser and loads the chosen file into a new MyDocument; otherwise it runs
 * a logon, credentials or OAuth flow that calls OpenFromCloud again on success.
 * ShowSharePointUrlAlert collects a SharePoint address, stores it in user defaults and on the
 * consumer, then reopens through OpenFromCloud. _shouldResetSubscriptionResponse is set after a
 * Drive365 OAuth success and is consumed on the next pass with a valid token.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using AppKit;
using CoreGraphics;
using Foundation;
using PrinoZa;
using AlveTra;
using ValdeTra.Mpp;
using Velvario.CommonAppLogic.Useful;
using Velvario.ProjectMac.VelvarioTracking;
using Velvario.ProjectMac.Dialogs;
using Velvario.ProjectMac.Dialogs.Dashboard;
using Velvario.ProjectMac.Dialogs.GoogleDrivePicker;

namespace Velvario.ProjectMac
{
	public partial class AppDelegate : NSApplicationDelegate
	{
		#region MenuItemsActions

		/// <summary>
		/// Disables every top-level item of mainMenu, then re-enables the items at index 0 and 3;
		/// the loop must run first, or it would disable those two again.
		/// </summary>
		public void DisableMenuItemsForTrialDialog()
		{
			for (var i = 0; i < mainMenu.Count; i++)
			{
				mainMenu.ItemAt(i).Enabled = false;
			}
			var menuItemFile = mainMenu.ItemAt(0);
			var menuItemAccount = mainMenu.ItemAt(3);
			menuItemFile.Enabled = true;
			menuItemAccount.Enabled = true;
		}


		/// <summary>
		/// Sets only Enabled on each top-level item, so items hidden by the methods below stay
		/// hidden.
		/// </summary>
		public void EnableAllMenuItems()
		{
			for (var i = 0; i < mainMenu.Count; i++)
			{
				mainMenu.ItemAt(i).Enabled = true;
			}
		}
		/// <summary>
		/// shouldHide hides most items, and several are also hidden whenever HPPMode is false. For
		/// example, shouldHide false with HPPMode false leaves newMenuItem and
		/// shareWithTeamMenuItem hidden but shows shareLinkMenuItem.
		/// </summary>
		public void SetStateForMenuItems(bool shouldHide)
		{
			optionsMenuItem.Hidden = shouldHide;
			projectInfoMenuItem.Hidden = shouldHide;
			newMenuItem.Hidden = shouldHide || !HPPMode;

			saveMenuItem.Hidden = shouldHide || !HPPMode;
			saveAsToMenuItem.Hidden = shouldHide || !HPPMode;

			shareLinkMenuItem.Hidden = HPPMode;
			emailLinkMenuItem.Hidden = HPPMode;
			sendAsAttachmentMenuItem.Hidden = HPPMode;
			shareWithTeamMenuItem.Hidden = !HPPMode;

			saveToRecentMenuItem.Hidden = shouldHide || !HPPMode;
			exportToMenuItem.Hidden = shouldHide;

			pageSetupMenuItem.Hidden = shouldHide;
			printMenuItem.Hidden = shouldHide;
			infoMenuItem.Hidden = shouldHide;
			accountMenuItem.Hidden = shouldHide || InStore;

			//Hiding file options when painted from remote control
            optionsFileMenuItem.Hidden = shouldHide;

			//Hiding Drive365 open and save in Enterprise mode
			if (Enterprise)
			{
				// These two are only ever hidden here, never shown again, so with Enterprise false
				// they keep whatever Hidden state they already had.
				openFromDrive365MenuItem.Hidden = true;
				saveDrive365MenuItem.Hidden = true;
			}
			openUnsavedProjectMenuItem.Hidden = shouldHide || !HPPMode;
			assignResourcesMenuItem.Hidden = shouldHide || !HPPMode;

			//Hide Edit, View in RTC
			var menuItemEdit = mainMenu.ItemAt(6);
			// Edit and View are fetched by position (6 and 1), so reordering the main menu changes
			// which items this hides.
			var menuItemView = mainMenu.ItemAt(1);
			menuItemEdit.Hidden = shouldHide;
			menuItemView.Hidden = shouldHide;

			registerMenuItem.Hidden = shouldHide;

			// Enabled only when a file is loaded and it is a dashboard; a null mFile leaves the
			// item disabled.
			exportToDashboardMenuItem.Enabled = Global.app.mFile != null ? Global.app.mFile.IsDashboardFile : false;
			userActivityMenuItem.Enabled = HPPMode;
		}

		/// <summary>
		/// Same index-1 item that SetStateForMenuItems hides, so whichever of the two runs last
		/// decides its state.
		/// </summary>
		public void HideSwitchViewMenu(bool isRtcMode)
		{
			var menuItemView = mainMenu.ItemAt(1);
			menuItemView.Hidden = isRtcMode;
		}

		/// <summary>
		/// Uses shouldHide alone, with no HPPMode check. A later SetStateForMenuItems call
		/// re-applies its own rules to the items both methods touch (new, save, save as, save to
		/// recent, assign resources).
		/// </summary>
		public void SetStateAccordingToSubscriptionMode(bool shouldHide)
		{
			newMenuItem.Hidden = shouldHide;

			saveMenuItem.Hidden = shouldHide;
			saveAsToMenuItem.Hidden = shouldHide;
			saveToRecentMenuItem.Hidden = shouldHide;

			undoMenuItem.Hidden = shouldHide;
			redoMenuItem.Hidden = shouldHide;
			cutMenuItem.Hidden = shouldHide;
			pasteMenuItem.Hidden = shouldHide;
			insertMenuItem.Hidden = shouldHide;
			deleteMenuItem.Hidden = shouldHide;
			selectAllMenuItem.Hidden = shouldHide;
			replaceMenuItem.Hidden = shouldHide;
			fillMenuItem.Hidden = shouldHide;
			fillDownMenuItem.Hidden = shouldHide;
			fillUpMenuItem.Hidden = shouldHide;
			outdentMenuItem.Hidden = shouldHide;
			indentMenuItem.Hidden = shouldHide;
			assignResourcesMenuItem.Hidden = shouldHide;
			linkTasksMenuItem.Hidden = shouldHide;
			unlinkTaskMenuItem.Hidden = shouldHide;
			riskReportMenuItem.Hidden = shouldHide;
		}
		#endregion
		#region FileDialogOpened
		public void Quit() {
			PerformActionOnMenuItem(quitMenuItem);
		}
		#endregion

		/// <summary>
		/// The null-conditional makes this do nothing when there is no current document.
		/// </summary>
		public void SaveAsToCloud(string cloud, string openingFolder = null)
		{
			MyDocument.CurrentDocument?.SaveAsToCloud(cloud, openingFolder: openingFolder);
		}

		/// <summary>
		/// Dereferences CurrentDocument directly, so a current document must exist before this is
		/// called.
		/// </summary>
		public void SaveAsToICloudDrive()
		{
			MyDocument.CurrentDocument.SaveAsToICloudDrive();
		}

		public void ShowSharePointUrlAlert(SharepointLocationChooser locationChooser, CloudStorageConsumer cloud, string cloudName, string urlString = null)
		{
			bool isTaskListLocation = locationChooser.Type == SharePointLocationType.TaskList;
			var alert = new NSAlert();
			// The task-list prompt uses its dictionary text as is, while the site prompt has ":"
			// appended.
			alert.MessageText = isTaskListLocation ? lang.HPVDictionary["kSharePointTaskList_Url"].ToString() : lang.HPVDictionary["kSharePoint_Url"] + ":";
			alert.AddButton(MyDocument.GetRibbonText("kOK"));
			alert.AddButton(MyDocument.GetRibbonText("kCancel"));
			// The text field spans the alert's content width and is 40 points high; character
			// wrapping lets long URLs show in full.
			var accessoryView = new NSTextField(new CGRect(0, 0, alert.Window.ContentView.Bounds.Width, 40));
			alert.AccessoryView = accessoryView;
			(alert.AccessoryView as NSTextField).LineBreakMode = NSLineBreakMode.CharWrapping;
			if (urlString != null)
				(alert.AccessoryView as NSTextField).StringValue = urlString;
			else
			{
				if (NSUserDefaults.StandardUserDefaults["sharepointServer"] != null)
					(alert.AccessoryView as NSTextField).StringValue = ((NSUserDefaults.StandardUserDefaults["sharepointServer"] as NSString).ToString());
				if (isTaskListLocation)
				{
					(alert.AccessoryView as NSTextField).StringValue = "https://";
				}
			}

			// Only the first button (OK) continues; Cancel ends the method with no changes.
			if (alert.RunModal() == (int)NSAlertButtonReturn.First)
			{

				var oURLString = (alert.AccessoryView as NSTextField).StringValue;
				if (!oURLString.StartsWith("http"))
				{
					oURLString = "http://" + oURLString;
				}
				NSUrl url = null;
				// An exception from the NSUrl constructor is swallowed and leaves url null, which
				// the next check treats as invalid input.
				try
				{
					url = new NSUrl(oURLString);
				}
				catch (Exception e)
				{ }

				if (url == null)
				{
					ErrorHandler.ShowMessage("The url entered \"" + oURLString + "\" is invalid", NSAlertStyle.Informational);
					// Re-shows the prompt recursively with the rejected text so the user can
					// correct it; each retry adds a stack frame.
					ShowSharePointUrlAlert(locationChooser, cloud, cloudName, oURLString);
					return;
				}
				else
				{

					if (!isTaskListLocation && oURLString != "" && oURLString != "https://")
						NSUserDefaults.StandardUserDefaults["sharepointServer"] = new NSString(oURLString.TrimEnd('/', ' '));
				}

				// Direct cast: the consumer passed in must be a SharepointConsumer, or this throws
				// InvalidCastException.
				var cloudConsumer = (SharepointConsumer)cloud;
				if (isTaskListLocation)
				{					
					// For a task list, the authorize URI is derived from the trimmed list URL, and
					// the remembered server becomes that derived URI when one is produced.
					var taskListUrl = oURLString.TrimEnd('/', ' ');
					cloudConsumer.SetConfigAuthorizeUriFromTaskListUrl(taskListUrl);
					cloudConsumer.TaskListUrl = taskListUrl;
					if (cloudConsumer.config.authorizeUri != null)
					{
						NSUserDefaults.StandardUserDefaults["sharepointServer"] = new NSString(cloudConsumer.config.authorizeUri);
					}
				}
				else
				{
					cloudConsumer.TaskListUrl = null;
					// The site branch clears any earlier task-list URL and uses the untrimmed URL
					// as authorizeUri; only the stored default is trimmed.
					cloud.config.authorizeUri = oURLString;
				}
				// Must be set before OpenFromCloud, which sends IsTaskList consumers without a
				// loaded TaskList to OpenFromSharepointTaskList.
				cloudConsumer.IsTaskList = isTaskListLocation;
				OpenFromCloud(cloudName);
			}
		}

		public void OpenFromCloud(string cloudName)
		{
			OpenFromCloud(cloudName, null);
		}

		public void OpenFromCloud(string cloudName, string openingFolderId)
		{
			// Drive365 needs a signed-in user outside Enterprise mode. Login is checked again
			// after the sign-up dialog, and the method returns if the user is still signed out.
			if (cloudName.ToLowerInvariant() == "drive365")
			{
				if (!UPSHelper.Instance.IsLoggedIn() && !Enterprise)
				{
					ShowGetStartedOrSignUpInStoreDialog(HTrack.Events.HPM_WhyUpgrade_OpenDrive365);
					if (!UPSHelper.Instance.IsLoggedIn())
						return;
				}
			}

			if (!MacUtils.isInternetAvailable(false))
			{
				var alert = new NSAlert() { MessageText = "You need internet connection for this option" };
				alert.RunModal();
				return;
			}

			// The lookup runs before the try block, so an unknown cloud name throws
			// KeyNotFoundException to the caller instead of reaching the error handling below.
			CloudStorageConsumer cloud = clouds[cloudName.ToLowerInvariant()];
			// Assigning SecurityProtocol replaces the process-wide setting, so it also affects
			// every later connection, not just Box.
			if ((cloud as BoxConsumer) != null)
			{
				// must set this to allow usage of TLS1.2
				ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
			}
			try
			{
				if (cloud.TokenIsOk())
				{
					var drive365csloud = cloud as Drive365Consumer;
					if (drive365csloud != null)
					{
						// Copies the Drive365 subscription response when none is cached or after
						// an OAuth sign-in set the flag, then clears the flag so later opens keep
						// the cached value.
						if (_shouldResetSubscriptionResponse || UPSHelper.Instance.SubscriptionResponse == null)
						{
							UPSHelper.Instance.SubscriptionResponse = drive365csloud.SubscriptionResponse;
							_shouldResetSubscriptionResponse = false;
						}
					}

					var csloud = cloud as SharepointConsumer;
                    if (csloud != null)
                    {
                        var sharePoint = csloud;
                        // Task-list mode without a loaded list goes to its own flow and skips the
                        // file browser.
                        if (sharePoint.IsTaskList && sharePoint.TaskList == null)
                        {
                            OpenFromSharepointTaskList(sharePoint);
                            return;
                        }
                    }
					// Set only by the Drive365 collaboration prompt below; it stays false in the
					// Google Drive branch.
					bool enterInTaskUpdate = false;
					var cloudStorageType = CloudUtils.GetCloudStorageTypeFromCloudName(cloudName);
					if ((cloud as GoogleDriveConsumer) != null)
					{
						using (var browser = new GoogleDrivePickerDialog(cloud as GoogleDriveConsumer))
						{
							bool enterInExlusiveModeWithReadOnly = false;
							browser.ShowDialog();
							// After sign-out the linked documents are unlinked and OpenFromCloud
							// restarts, which tests TokenIsOk again.
							if (browser.SignedOut)
							{
								MacUtils.UnlinkDocumentsForCloud(cloudName);
								OpenFromCloud(cloudName);
							}
							else if (browser.SelectedFile != null)
							{
								// The document is registered with the controller before loading so
								// a failed read can remove it again.
								var document = new MyDocument();
								document.MakeWindowControllers();
								NSError error = null;

								NSDocumentController.SharedDocumentController.AddDocument(document);
								document.fileLocation = browser.SelectedFile;
								// Type comes from the extension, ignoring case: "Plan.Xlsx" or
								// ".csv" gives "cloud.excel", ".XML" gives "public.xml", and
								// anything else falls back to "mpp".
								string type = "mpp";
								if (document.fileLocation.Name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
								{
									type = "public.xml";
								}
								else if (document.fileLocation.Name.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase) || document.fileLocation.Name.EndsWith(".csv", StringComparison.OrdinalIgnoreCase) || document.fileLocation.Name.EndsWith(".xls", StringComparison.OrdinalIgnoreCase))
								{
									type = "cloud.excel";
								}
								var r = cloud.GetDocument(browser.SelectedFile);
								// The raw stream and file name are kept on the document as well as
								// being read into NSData for ReadFromData.
								document.CloudExcelFileStream = r.fileStream;
								document.CloudExcelFileName = r.cloudItem.Name;
								OpenFromLocationCloudConsumer = browser.SelectedFile.cloudConsumer;
								if (document.ReadFromData(NSData.FromStream(r.fileStream), type, out error))
								{
									document.IsDrive365FileInReadOnlyModeBecauseOfExclusive = enterInExlusiveModeWithReadOnly;
									document.WindowControllers[0].ShowWindow(this);
									document.CorruptedMpp = true;
									// In this branch enterInTaskUpdate and the exclusive flag are
									// always false, so the request depends only on HPPMode and a
									// non-read-only license.
									if (!enterInTaskUpdate && HPPMode && false == UPSHelper.Instance.IsReadOnly() && !enterInExlusiveModeWithReadOnly)
									{
										Drive365OnlineUsersClientInstance.SendConnectingRequests(browser.SelectedFile.Id);
										ExclusiveModeConnectionWasSent = true;
									}

									if (enterInTaskUpdate)
									{
										document.SwitchToTaskUpdate();
									}
								}
								else
								{
									NSDocumentController.SharedDocumentController.RemoveDocument(document);
								}
							}
						}
					}
					else
					{
						// Every consumer other than Google Drive uses the projects explorer, which
						// opens at openingFolderId when one is given.
						using (var browser = new ProjectsExplorerDialog(MyDocument.CurrentDocument, cloudStorageType, cloud))
						{
							bool enterInExlusiveModeWithReadOnly = false;
							browser.OpeningFolderId = openingFolderId;
							browser.showDialog();
							if (browser.signedOut)
							{
								MacUtils.UnlinkDocumentsForCloud(cloudName);
								OpenFromCloud(cloudName);
							}
							else if (browser.SelectedFile != null)
							{
								if (cloud is Drive365Consumer)
								{
									UPSHelper.Instance.RefreshTeamMembers();
									if (HPPMode)
									{
										Drive365OnlineUsersClientInstance.Credentials = ((Drive365Consumer)cloud).Credentials;
										// A read-only license counts as able to connect without
										// asking the online-users client.
										bool canConnect = UPSHelper.Instance.IsReadOnly() || Drive365OnlineUsersClientInstance.CanConnect(
											browser.SelectedFile.Id);
										// The non-short-circuit & always calls
										// IsDrive365FileAlreadyOpened. The conflict handling runs
										// when connecting is refused or the file is already open.
										if (!(canConnect & false == IsDrive365FileAlreadyOpened(browser.SelectedFile)))
										{
											string connectedUser = Drive365OnlineUsersClientInstance.GetConnectedUser(
												 browser.SelectedFile.Id);
											// A file held by the task-update account returns early
											// for a read-only license; otherwise the user may opt
											// into task update.
											if (connectedUser == "taskupdate@collaboration.example")
											{
												if (LicenseMode == LicenseModeEnum.READONLY)
												{
													//load it in read only

													Instance.ShowReadOnlyCollaborationDialog();
													return;
												}
												var alert = new NSAlert();
												alert.MessageText = CylaNex.Global.lang.ValueForKey("kCollaborate_ProjectIsBeingModifiedByOtherMembers");
												// Both buttons stop the modal loop that RunModal
												// runs. Only the OK handler sets
												// enterInTaskUpdate, and that flag is checked after
												// the alert returns.
												alert.AddButton("OK").Activated += (sender, e) =>
												{
													enterInTaskUpdate = true;
													NSApplication.SharedApplication.StopModal();
												};
												alert.AddButton("Cancel").Activated += (sender, e) =>
												{
													NSApplication.SharedApplication.StopModal();
												};
												alert.RunModal();

												if (false == enterInTaskUpdate)
													return;

											}
											else if (false == ShowProjectOpenedInExclusiveModeWithReadOnlyDialog(connectedUser))
											{
												return;
											}
											else
											{
												enterInExlusiveModeWithReadOnly = true;
											}
										}
									}
								}
								var document = new MyDocument();
								document.MakeWindowControllers();
								NSError error = null;

								NSDocumentController.SharedDocumentController.AddDocument(document);
								document.fileLocation = browser.SelectedFile;
								if (cloud is ProjectConsumer)
								{
									// Project consumers pass their ecf value to the document
									// before loading.
									document._ecf = ((ProjectConsumer)cloud).ecf;
								}
								string type = "mpp";
								if (document.fileLocation.Name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
								{
									type = "public.xml";
								}
								else if (document.fileLocation.Name.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase) || document.fileLocation.Name.EndsWith(".csv", StringComparison.OrdinalIgnoreCase) || document.fileLocation.Name.EndsWith(".xls", StringComparison.OrdinalIgnoreCase))
								{
									type = "cloud.excel";
								}
								// The file is fetched before the dashboard check, so both paths
								// share the same stream.
								var r = cloud.GetDocument(browser.SelectedFile);
								// XML files from Drive365 load as dashboards and skip
								// ReadFromData. This branch removes the document when
								// FileOpenDashboard returns false.
								if ((cloud is Drive365Consumer) && document.fileLocation.Name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
								{
									if (FileOpenDashboard(browser.SelectedFile.Name, document, r.fileStream))
										document.WindowControllers[0].ShowWindow(this);
									else
										NSDocumentController.SharedDocumentController.RemoveDocument(document);
								}
								else
								{
								    document.CloudExcelFileStream = r.fileStream;
								    document.CloudExcelFileName = r.cloudItem.Name;
								    OpenFromLocationCloudConsumer = browser.SelectedFile.cloudConsumer;
								    if (document.ReadFromData(NSData.FromStream(r.fileStream), type, out error))
								    {
								        document.IsDrive365FileInReadOnlyModeBecauseOfExclusive = enterInExlusiveModeWithReadOnly;
								        document.WindowControllers[0].ShowWindow(this);
								        document.CorruptedMpp = true;
								        // No connecting request is sent in task update or
								        // exclusive read-only mode, so it is only sent when the
								        // user holds an editable session.
								        if (!enterInTaskUpdate && HPPMode && false == UPSHelper.Instance.IsReadOnly() && !enterInExlusiveModeWithReadOnly)
								        {
								            Drive365OnlineUsersClientInstance.SendConnectingRequests(browser.SelectedFile.Id);
								            ExclusiveModeConnectionWasSent = true;
								        }

								        if (enterInTaskUpdate)
								        {
								            document.SwitchToTaskUpdate();
								        }
								    }
								    else
								    {
								        NSDocumentController.SharedDocumentController.RemoveDocument(document);
								    }
								}
							}
						}
					}
				}
				else
				{
					// Token not valid: a Drive365 account with a subscription response but no
					// started trial gets the trial dialog, with the event chosen by whether
					// backstage is open.
					if (cloud is Drive365Consumer)
					{
						var driveithStorageConsumer = cloud as Drive365Consumer;
						if (driveithStorageConsumer.SubscriptionResponse != null)
						{
							if (UPSHelper.Instance.IsTrialNotStarted())
							{
							    var hTrackEvent = HTrack.Events.HPM_WhyUpgrade_OpenDrive365;
							    if (BackstageOpen)
							    {
							        hTrackEvent = HTrack.Events.HPM_WhyUpgrade_OpenDrive365_Backstage;
							    }
								ShowOptionsForStartTrialDialog(hTrackEvent);
								return;
							}

							// Signs out and reports the subscription requirement, then continues
							// to the authorization checks below.
							driveithStorageConsumer.SignOut();
							ErrorHandler.ShowMessage(lang.ValueForKey("kDrive365_NeedBusinessSubscription"), NSAlertStyle.Informational);
						}
					}
					// The ProjectConsumer test comes first, so a consumer matching both this and
					// the SharePoint test gets the Project Online logon.
					if ((cloud as ProjectConsumer) != null && cloud.config.authorizeUri == null)
					{
						var logon = new ProjectOnlineLogon();
						logon.OkButtonWasPressed += (url) =>
							{
								var projectCloud = (SharepointConsumer)(ProjectConsumer)cloud;
								projectCloud.SetAuthorizeUri(url);
								if (projectCloud.Version == SharepointConsumer.Versions.PU)
								{
									// An unsupported PU version clears the URI again, so the next
									// attempt shows this logon once more.
									cloud.config.authorizeUri = null;
									ErrorHandler.ShowMessage(lang.ValueForKey("kProjectOnline_NotSupported"), NSAlertStyle.Informational);
								}
								else
									OpenFromCloud(cloudName);
							};
						logon.showDialog();
					}
					else if ((cloud as SharepointConsumer) != null && cloud.config.authorizeUri == null)
					{
						var locationChooser = new SharepointLocationChooser();
						locationChooser.showDialog();
						if (locationChooser.LocationWasChosen)
						{
							ShowSharePointUrlAlert(locationChooser, cloud, cloudName);
						}
					}
					else if ((cloud as ProjectConsumer) != null && ((ProjectConsumer)cloud).Version != SharepointConsumer.Versions.PEU)
					{
						var windowsCredentials = new WindowsCredentials();
						windowsCredentials.showDialog();
						if (windowsCredentials.DialogResult == WindowsCredentials.DialogResults.OK && !string.IsNullOrEmpty(windowsCredentials.Username) && !string.IsNullOrEmpty(windowsCredentials.Password))
						{
							(((ProjectConsumer)cloud) as SharepointConsumer).SetCredentials(windowsCredentials.Username, windowsCredentials.Password, "");
							OpenFromCloud(cloudName);
						}
					}
					else
					{
						// OAuth runs on the main thread; a Drive365 success sets the flag so the
						// next pass refreshes the cached subscription response.
						BeginInvokeOnMainThread(() =>
						{
							var oAuthAlert = new OAuthWindow(cloud);
							oAuthAlert.showDialog();
							if (oAuthAlert.authenticated)
							{
								if (cloud is Drive365Consumer)
								{
									_shouldResetSubscriptionResponse = true;
								}
								OpenFromCloud(cloudName);
							}
						});
					}
				}
			}
			catch (Exception ex)
			{
				// The connection alert is followed by the Drive365 or generic error alert below,
				// so a dropped connection can show two alerts.
				if (!MacUtils.isInternetAvailable(false))
				{
					var alert = new NSAlert() { MessageText = "Your internet connection was interrupted." };
					alert.RunModal();
				}

				var drive365Consumer = cloud as Drive365Consumer;
				if (drive365Consumer != null)
				{
					// A null inner exception makes both flags false, and the empty message then
					// falls through to the moved-or-deleted text; only "File share not permitted!"
					// alone gives the access-denied text with the account email.
					bool isInnerError = ex.InnerException?.Message.Contains("File share not permitted!") ?? false;
					bool fileSharePermit = ex.InnerException?.Message.Contains("File was deleted or moved.") ?? false;
					var message = string.Empty;
					if (isInnerError)
					{
						message = string.Format(lang.ValueForKey("kShare_AccessDenied"), drive365Consumer.Credentials.Email);
					}
					if ( fileSharePermit || message == string.Empty)
					{
						message = lang.ValueForKey("kFileWasMovedOrDeleted");
					}
					var alert = new NSAlert() { MessageText = message };
					alert.RunModal();
				}
				else
				{
					ErrorHandler.ShowError(MethodBase.GetCurrentMethod().DeclaringType.Name,
						MethodBase.GetCurrentMethod().Name, ex);
				}
			}
		}

		public bool FileOpenDashboard(string fileName, MyDocument document, Stream stream = null)
		{
			// This ".xml" check is case-sensitive, so "Plan.XML" is rejected here even though the
			// caller's check ignores case.
			if (!fileName.EndsWith(".xml"))
			{
				var alert = new NSAlert() { MessageText = MyDocument.GetRibbonText("kDashboard_InvalidDashboard") };
				alert.RunModal();
				return false;
			}
			// A separate MPPFile parses the XML, read from the given stream or, when stream is
			// null, from the file opened by name.
			var dashboardMpp = new MPPFile("dashboard.mpp", 0, lang, GetGlobalMPP());
			try
			{
				bool isOldFile = false;
				if (!dashboardMpp.ImportDashboardFromXML(stream != null ? stream : StreamUtils.GetReadStream(fileName), ref isOldFile))
				{
					var alert1 = new NSAlert() { MessageText = MyDocument.GetRibbonText("kDashboard_InvalidDashboard") };
					alert1.RunModal();
					return false;
				}
				else
				{
					dashboardMpp.IsDashboardFile = true;
					// The document gets a new MPPFile whose date format comes from the
					// "dateFormat" user default, which is 0 when unset.
					document.mppFile = new MPPFile(lang, true, GetGlobalMPP(), false, false);
					document.mppFile.OptionsViewDate = new OptionsViewDate(document.mppFile.Lang)
					{ Default = (int)NSUserDefaults.StandardUserDefaults.IntForKey("dateFormat") };
					Utils.SetFile(document.mppFile, lang);
					// isOldFile, set by the import, tells ConstructDashboard which format was
					// read.
					ConstructDashboard(dashboardMpp, fileName, document, isOldFile);
					return true;
				}
			}
			catch (Exception ex)
			{
				// Any exception during import or construction gives the same invalid-dashboard
				// alert and false, so the caller removes the document.
				var alert = new NSAlert() { MessageText = MyDocument.GetRibbonText("kDashboard_InvalidDashboard") };
				alert.RunModal();
				return false;
			}
		}
	}
}
