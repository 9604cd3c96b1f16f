/*
 * Runs the "save as" flows that send the open project to cloud stores and to remembered local or
 * cloud folders. SaveAsToCloud is the entry point. It checks license, dashboard state, login,
 * rights, connectivity and save warnings, then either runs a sign-in step that calls it again with
 * userWasForcedToLogin set, or hands off to OpenFilePickerForSaveAs or the SharePoint task-list
 * dialog. The picker path writes the project, or takes a dashboard XML stream, into a MemoryStream
 * and uploads it by create or overwrite. On success it sets fileLocation, clears FileUrl and
 * ChangesWereMade, and records a recent folder. Recent-folder shortcuts save directly and fall
 * back to the interactive flow on failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreGraphics;
using Foundation;
using AppKit;
using System.Net;
using System.Web;
using System.Collections.Concurrent;

using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;

using System.Threading.Tasks.Dataflow;
using Velvario.ProjectMac.Dialogs.GoogleDrivePicker;
using Velvario.ProjectMac.Dialogs;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;
using SolroTro;
using CollaborationService.Shared;
using Velvario.ProjectMac.VelvarioTracking;
using Velvario.KeyValueStore;
using Velvario.EnhancedCalendarView;
using Velvario.EnhancedCalendar.SharedModels;
using CylaNex;

namespace Velvario.ProjectMac
{
	public partial class MyDocument : NSDocument, IRefreshableUPS
	{
		/// <summary>
		/// Matches by substring, so a path containing either folder segment anywhere counts; a null
		/// fileLocation or FullPath gives false.
		/// </summary>
		private bool IsLocalTemplateOrSample() {
			return fileLocation != null && fileLocation.FullPath != null &&
			(fileLocation.FullPath.Contains("/InitResources/") || fileLocation.FullPath.Contains("/Templates/"));
		}
		/// <summary>
		/// Online templates are recognised only by this URL prefix on the stored path.
		/// </summary>
		private bool IsOnlineTemplate() {
			return fileLocation != null && fileLocation.FullPath != null &&
			fileLocation.FullPath.StartsWith("https://www.vendor-site.example/onlinetemplatesservice/Content/OnlineTemplates");
		}
		private bool IsNewFromExistingProject() {
			// The path here is a marker value compared exactly, not a real file location.
			return fileLocation != null && fileLocation.FullPath != null && fileLocation.FullPath == "new_from_existing_project";
		}
		private bool ShouldShowSaveThisProjectDialog() {
			// The prompt needs both a document with no real saved location (default, or one of the
			// three origins above) and HPP, non-Enterprise mode with Drive365 enabled; only then
			// does login state decide, and every other case returns false.
			if (mppFile.IsDefault || IsLocalTemplateOrSample() || IsOnlineTemplate() || IsNewFromExistingProject()) {
				if (AppDelegate.HPPMode && !AppDelegate.Enterprise && AppConfig.Drive365Enabled) {
					return UPSHelper.Instance.IsLoggedIn();
				}
			}
			return false;
		}
		/// <summary>
		/// Unlike ShouldShowSaveThisProjectDialog, this ignores IsDefault, app mode and login.
		/// </summary>
		public bool ShouldShowSaveProjectBeforeAutoClosing() {
			return IsLocalTemplateOrSample() || IsOnlineTemplate() || IsNewFromExistingProject();
		}

		/// <summary>
		/// Saves straight into a remembered cloud folder without a picker. A non-null existingItem
		/// is overwritten by its Id; otherwise a new document is created under the folder path. Any
		/// exception closes the caller's dialog if one is given and restarts the cloud save-as flow
		/// at the same folder, so a failure ends in the interactive path.
		/// </summary>
		private void SaveFileInCloudRecentFolder(RecentFolderItem recentFolderItem, string fileName,
			PrinoZa.CloudItem existingItem, Action closeDialogAction = null)
		{
			MemoryStream memoryContentStream = new MemoryStream();
			PrinoZa.CloudStorageConsumer cloud = null;
			try {
				// Cloud keys are lower-case; a missing name throws and is handled by the catch
				// like any other save failure.
				cloud = AppDelegate.clouds[recentFolderItem.CloudName.ToLower()];
				// Password-protected projects are refused for this consumer before anything is
				// written or uploaded.
				if (cloud is PrinoZa.ProjectConsumer &&
					!string.IsNullOrEmpty(mppFile.PasswordProtection)) {
					new NSAlert { MessageText = GetRibbonText("kSaveMppPasswordOnProjectOnline_Warn"), AlertStyle = NSAlertStyle.Critical }.RunModal();
					return;
				}
				// The name is set before Save so the written bytes carry the chosen file name.
				mppFile.SetProjectName(fileName, !mppFile.projectTaskNameChanged);
				mppFile.Save(memoryContentStream, "MPP");
				// Save leaves the position at the end of the stream; rewinding makes the upload
				// read from the first byte.
				memoryContentStream.Position = 0;
                if (existingItem != null) {
                    fileLocation = cloud.SaveOverwriteDocument(memoryContentStream, existingItem.Id);
                }
                else {
                    var item = cloud.SaveCreateDocument(memoryContentStream, fileName, null, recentFolderItem.FolderPath);
                    // A null result from a new upload is treated as a timeout, which leaves the
                    // document marked for Save As.
                    if (item == null) {
                        HandleNewProjectSaveOnCloudTimedOut(cloud.name);
                        return;
                    }
                    fileLocation = item; 
                }

                // These steps run only after the upload returned, so a failed save keeps the old
                // location and the dirty flag.
                FileUrl = null;
                ChangesWereMade = false;
                mppFile.IsFromHPP = true;
                mppFile.UserActivityHistory.AddSaveActivity("mpp", recentFolderItem.CloudName.ToLower());
                CreateCloudRecentFolder(recentFolderItem.FolderName, recentFolderItem.FolderPath,
                    recentFolderItem.IsDefaultLocation);
			}
			catch (Exception ex) {
				ValdeTra.src.support.Tracking.Tracking.TrackError(ex);
				//Our Dropbox app may not have write permissions to this particular folder
				//(a limitation of dropbox: https://www.dropbox.com/developers/blog/main/limiting-our-api-to-small-and-standard-apps).
				//Should show standard "save as..." dialog
				if (closeDialogAction != null)
					closeDialogAction();
				SaveAsToCloud(recentFolderItem.CloudName.ToLower(), false, false, null, recentFolderItem.FolderPath);
			}
			finally {
				// The finally also runs on the early returns above, so SaveSubprojectsInfo runs
				// even when nothing was uploaded.
				memoryContentStream?.Dispose();
				SaveSubprojectsInfo();
			}
		}

		/// <summary>
		/// Writes into a remembered local folder by resolving its stored security-scoped bookmark,
		/// which restores sandbox access to that folder. With an empty url it delegates to
		/// SaveAsInRecentFolder with no folder; with no bookmark it delegates with the folder path.
		/// Write errors and stale bookmarks call useNormalSaveFlow when given.
		/// </summary>
		private void SaveFileInLocalRecentFolder(RecentFolderItem recentFolderItem, string url, string fileName, Action useNormalSaveFlow = null)
		{
			if (!string.IsNullOrEmpty(url))
			{
				if (recentFolderItem.BookmarkData != null)
				{
					NSError err;
					bool stale;
					// The bookmark is stored as base64 text; WithSecurityScope is needed for
					// StartAccessingSecurityScopedResource to work on the result.
					NSUrl newUrl = NSUrl.FromBookmarkData(new NSData(recentFolderItem.BookmarkData, NSDataBase64DecodingOptions.IgnoreUnknownCharacters), NSUrlBookmarkResolutionOptions.WithSecurityScope,
					                                      null, out stale, out err);
					// Appends the escaped name to the folder URL text; for example, a folder URL
					// ending in /Projects/ plus "My Plan.mpp" gives .../Projects/My%20Plan.mpp.
					NSUrl invalidUrl = new NSUrl(newUrl + Uri.EscapeDataString(fileName));
					if (!stale)
					{
						try
						{
							// Access is opened only around the write, on the folder URL rather
							// than the file URL.
							newUrl.StartAccessingSecurityScopedResource();
							WriteToUrl(invalidUrl, "MPP", out err);
							newUrl.StopAccessingSecurityScopedResource();
							// WriteToUrl reports failure through err rather than by throwing, so
							// the error is logged, shown, then the fallback runs.
							if (err != null)
							{
								ValdeTra.src.support.Tracking.Tracking.TrackError(new Exception(err.DebugDescription));
								new NSAlert { MessageText = err.DebugDescription }.RunModal();
								if (useNormalSaveFlow != null)
									useNormalSaveFlow();
							}
                            else
                            {
                                // The flag is lowered only around the FileUrl assignment and set
                                // true afterwards, whatever it was before.
                                _shouldAddRecentFolder = false;
                                FileUrl = invalidUrl;
                                _shouldAddRecentFolder = true;
                                ChangesWereMade = false;
                                mppFile.IsFromHPP = true;
                                mppFile.UserActivityHistory.AddSaveActivity("mpp",
                                    "Local Device");
                            }
						}
						catch (Exception ex)
						{
							ValdeTra.src.support.Tracking.Tracking.TrackError(ex);
							if (useNormalSaveFlow != null)
								useNormalSaveFlow();
						}
					}
					else
					{ // Bookmark is outdated for some reason - probably, the folder was moved. Save user's attempt to open on error log, then save through the normal flow
						// No write is attempted with a stale bookmark.
						ValdeTra.src.support.Tracking.Tracking.TrackError(new Exception("Bookmark is stale for URL: " + newUrl));
						if (useNormalSaveFlow != null)
							useNormalSaveFlow();
						return;
					}
				}
				else
					SaveAsInRecentFolder(recentFolderItem.FolderPath, fileName);
			}
			else
				SaveAsInRecentFolder(null, fileName);
		}
		
		/// <summary>
		/// Brings up the backstage on its Save As page. The window's content view is swapped, and
		/// the old one kept in previousContentView, only when the backstage is not already showing,
		/// so repeated calls just reselect the page.
		/// </summary>
		public void ShowBackstageSaveAsTab()
		{
			if (CurrentScreen is INewScreen)
				(CurrentScreen as INewScreen).EnableEvents();
			if (WindowForSheet.ContentView != backStageController.View)
			{
				//Save current content view
				previousContentView = WindowForSheet.ContentView;

				// Swap out content views
				WindowForSheet.ContentView = backStageController.View;

				backStageController.View.BecomeVisible();
			}
			
			backStageController.View.SelectBackstagePage(BackStagePage.Save_As);
		
		}

		//Allows to move locally stored sample to a local or cloud location
		public void OpenFilePickerForSaveAs(PrinoZa.CloudStorageConsumer cloud, string cloudName,
			bool dashboardMode = false, System.IO.MemoryStream dashboardStream = null, string fileNameFromSaveFor = null, string openingFolder = null)
		{
			// Google Drive gets its native picker; every other cloud uses ProjectsExplorerDialog
			// in save mode. In both, cancel returns, and sign-out unlinks the cloud's documents
			// and restarts SaveAsToCloud. The caller's dashboardStream is owned and disposed here.
			var cloudNameType = PrinoZa.CloudUtils.GetCloudStorageTypeFromCloudName(cloudName);
			if (cloudNameType == PrinoZa.CloudUtils.CloudStorage.GoogleDrive)
			{
				using (var gDrivePicker = new GoogleDrivePickerNativeDialog(cloud))
				{
					gDrivePicker.ShowDialog();
					// Neither flag set means the picker was cancelled.
					if (!gDrivePicker.ShouldTryToSave && !gDrivePicker.SignedOut)
						return;    //User pressed cancel

					if (gDrivePicker.SignedOut)
					{
						MacUtils.UnlinkDocumentsForCloud(cloudName);
						SaveAsToCloud(cloudName);
						return;
					}   
					else
					{   //Trying to save
						MemoryStream memoryContentStream = null;
						try
						{
							// The token is refreshed before each upload on this path.
							AppDelegate.SetGoogleDriveToken(cloud);
							// saving mpp file to memory
							if (!dashboardMode)
							{
								memoryContentStream = new MemoryStream();
								mppFile.UserActivityHistory.AddSaveActivity("mpp", cloud.name);
								mppFile.SetProjectName(gDrivePicker.ChosenFileName, !mppFile.projectTaskNameChanged);
								mppFile.Save(memoryContentStream, "MPP");
							}
							else
							{
								// In dashboard mode the caller's stream already holds the XML
								// export and is disposed in the finally below.
								memoryContentStream = dashboardStream;
							}
							memoryContentStream.Position = 0;

							// A null MIME type is passed for project files; dashboards are sent as
							// XML.
							string mimeType;
							if (dashboardMode)
								mimeType = "application/xml";
							else
								mimeType = null;

							// This picker only creates new documents in the chosen folder; there
							// is no overwrite branch here.
							var item = cloud.SaveCreateDocument(memoryContentStream, gDrivePicker.ChosenFileName, mimeType, gDrivePicker.ChosenFolderId);
							if (item == null)
							{
								HandleNewProjectSaveOnCloudTimedOut(cloudName);
								return;
							}
							fileLocation = item;
							CreateCloudRecentFolder(gDrivePicker.ChosenFolderName, gDrivePicker.ChosenFolderId, false);
							FileUrl = null;
							ChangesWereMade = false;
							mppFile.IsFromHPP = true;
						    SaveSubprojectsInfo();
                        }
						catch (Exception ex)
						{
							var error = ex.Message;
							// HTTP 403 from any cloud, or 409 from Dropbox, shows a localized
							// "forbidden" message and is not tracked; other errors are tracked
							// with the cloud name, or "Not Set" when it is empty.
							if (ex is WebException && (((ex as WebException).Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Forbidden
							    || (cloud is PrinoZa.DropboxConsumer && ((ex as WebException).Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Conflict)))
								error = AppDelegate.lang.ValueForKey("kFile_SaveForbidden");
							else {
							        ValdeTra.src.support.Tracking.Tracking.TrackError(ex, new Dictionary<string, string> { { "CloudName", !string.IsNullOrEmpty(cloudName) ? cloudName : "Not Set" } });
							}
							// An MPXException message is used as a localization key, and its text
							// replaces any message chosen above.
							if (ex is ValdeTra.Mpp.MPXException)
							    error = AppDelegate.lang.ValueForKey(ex.Message);
							ErrorHandler.ShowMessage(error);
						}
						finally {
							memoryContentStream?.Dispose();
						}
					}
				}
			}
			else
			{ //All other clouds
				var openDialog =
					new ProjectsExplorerDialog(this, cloudNameType, cloud, saveMode: true,
						dashboardConfigMode: dashboardMode);
				try {
					// OpeningFolderId picks the folder the dialog starts in, and PreferredName
					// pre-fills the file name.
					openDialog.OpeningFolderId = openingFolder; 
					if (fileNameFromSaveFor != null)
						openDialog.PreferredName = fileNameFromSaveFor;
					openDialog.showDialog();
				    if (!openDialog.shouldTryToSave && !openDialog.signedOut)
						return; //User cancelled.
					//Recent folders will be added after the file was saved

					if (openDialog.signedOut)
					{
						MacUtils.UnlinkDocumentsForCloud(cloudName);
						SaveAsToCloud(cloudName);
					}
					else
					{ //Trying to save
						MemoryStream memoryContentStream = null;
						// Cleared only in the catch, so the early returns inside the try still
						// count as not failed in the finally.
						bool willRescheduleFailedSave = true;
						var appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;
						try
						{
							// The project's ECF is copied onto the consumer before the upload.
							if (cloud is PrinoZa.ProjectConsumer)
							{
								if(!string.IsNullOrEmpty(mppFile.PasswordProtection))
								{
									new NSAlert { MessageText = GetRibbonText("kSaveMppPasswordOnProjectOnline_Warn"), AlertStyle = NSAlertStyle.Critical }.RunModal();
									return;
								}
								(cloud as PrinoZa.ProjectConsumer).ecf = mppFile.ECF;
							}

							if((cloud is PrinoZa.GoogleDriveConsumer))
								if(!cloud.TokenIsOk())
				  	            	AppDelegate.SetGoogleDriveToken(cloud);
							if (dashboardMode)
							{
								memoryContentStream = dashboardStream;
							}
							else
							{
								memoryContentStream = new MemoryStream();
								mppFile.UserActivityHistory.AddSaveActivity("mpp", cloud.name);
								mppFile.SetProjectName(openDialog.SaveFileName, !mppFile.projectTaskNameChanged);
								mppFile.Save(memoryContentStream, "MPP");
							}
							memoryContentStream.Position = 0;
							string mimeType;
							if (dashboardMode)
								mimeType = "application/xml";
							else
								mimeType = null;

							// A selected existing file means overwrite by its Id; otherwise a new
							// document is created under SaveFolderId.
							if (openDialog.SelectedFile != null)
							{
								// For Drive365 in HPP mode, an overwrite first checks whether
								// another user holds the file; if one does, that user is shown and
								// the save is abandoned.
								if (cloud.name == "Drive365" && AppDelegate.HPPMode)
								{
									appDelegate.Drive365OnlineUsersClientInstance.Credentials = (cloud as PrinoZa.Drive365Consumer).Credentials;
									if (!appDelegate.Drive365OnlineUsersClientInstance.CanConnect(openDialog.SelectedFile.Id))
									{
										var user = appDelegate.Drive365OnlineUsersClientInstance.GetConnectedUser(openDialog.SelectedFile.Id);
										(NSApplication.SharedApplication.Delegate as AppDelegate).ShowProjectOpenedInExclusiveModeDialog(user);
										return;
									}
								}
								
								fileLocation = cloud.SaveOverwriteDocument(memoryContentStream, openDialog.SelectedFile.Id);
							}
							else
							{
								var item = cloud.SaveCreateDocument(memoryContentStream, openDialog.SaveFileName,
																	mimeType, openDialog.SaveFolderId);
								if (item == null) {
									HandleNewProjectSaveOnCloudTimedOut(cloudName);
									return;
								}
								fileLocation = item;
							}

							CreateCloudRecentFolder(openDialog.FolderName, openDialog.SaveFolderId, false);
							FileUrl = null;
							ChangesWereMade = false;
							mppFile.IsFromHPP = true;
						    SaveSubprojectsInfo();
                        }
						catch (Exception ex)
						{
							willRescheduleFailedSave = false;
							var error = ex.Message;
							if (ex is WebException && (((ex as WebException).Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Forbidden
								|| (cloud is PrinoZa.DropboxConsumer && ((ex as WebException).Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Conflict)))
								error = openDialog.SelectedFile != null ? AppDelegate.lang.ValueForKey("kProjectsExplorer_OverwriteForbidden") : AppDelegate.lang.ValueForKey("kFile_SaveForbidden");
							else
                            {
                                ValdeTra.src.support.Tracking.Tracking.TrackError(ex, new Dictionary<string, string>{{ "CloudName" , !string.IsNullOrEmpty(cloudName) ? cloudName : "Not Set" }});
				  			}
							if (ex is ValdeTra.Mpp.MPXException)
								error = AppDelegate.lang.ValueForKey(ex.Message);
							ErrorHandler.ShowMessage(error);
						}
						finally
						{
							memoryContentStream?.Dispose();
							// Runs only for newly created files: any reservation on the new
							// fileLocation's Id is released first, using a case-insensitive name
							// check. If no exception occurred and the app is in HPP mode,
							// connecting requests are then sent for that Id, but only when the
							// consumer is exactly "Drive365".
							if (openDialog.SelectedFile == null)
							{ //Release lock if somebody has previously reserved the opening of this project on Drive365.
								if (fileLocation?.cloudConsumer?.ToLower() == "drive365")
								{
									if (fileLocation?.Id != null)
										appDelegate.Drive365OnlineUsersClientInstance.StopSendingRequests(new HashSet<string> { fileLocation.Id });
								}
								//Connect to the project if document was saved successfully
								if (willRescheduleFailedSave)
								{
									if (fileLocation?.cloudConsumer == "Drive365" && AppDelegate.HPPMode)
									{
										appDelegate.Drive365OnlineUsersClientInstance.SendConnectingRequests(fileLocation.Id);
										AppDelegate.ExclusiveModeConnectionWasSent = true;
									}
								}
							}
						}
					}
				}finally
				{
					// The dialog is disposed on every exit, including cancel and early returns.
					if (openDialog != null) openDialog.Dispose();
				}
				
				// Early returns inside the try skip this, so the backstage closes only after a
				// save attempt, an error or a sign-out.
				if(WindowForSheet.ContentView==backStageController.View)
				   CloseBackStage();
			}
			
		}

		/// <summary>
		/// Called when a new cloud upload returns no item. fileLocation is replaced with a "url"
		/// item that keeps the old Name, so fileLocation must be non-null on entry. ChangesWereMade
		/// is set true so the document stays dirty, and the next save goes through the Save As
		/// dialog.
		/// </summary>
		private void HandleNewProjectSaveOnCloudTimedOut(string cloudName) {
			FileUrl = null;  //Do not think we need this
			fileLocation = new PrinoZa.CloudItem() {
				cloudConsumer = "url",
				FullPath = "force_save_as.dat", //We force the app to use SaveAs dialog with this name, the dialog will overwrite it
				Name = fileLocation.Name
			};
			ChangesWereMade = true;
			Tracking.WriteLocalLogLine($"Tried to save new file on cloud [{cloudName}].");
			ValdeTra.src.support.Tracking.Tracking.TrackError(new ProjectSaveOnCloudFailedException(), new Dictionary<string, string>{{ "CloudName" , !string.IsNullOrEmpty(cloudName) ? cloudName : "Empty" }});
			ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kProjectSaveTimedOutMsg"));
		}

		/// <summary>
		/// Only the first button proceeds. All spaces are removed from the typed name, so "Q3 Plan"
		/// becomes "Q3Plan".
		/// </summary>
		private void ShowSharepointTaskListSaveAsDialog(PrinoZa.SharepointConsumer consumer) {
			var alert = new NSAlert();

			alert.MessageText = AppDelegate.lang.HPVDictionary["kSharePointTaskList_SaveAsDesc"].ToString();
			alert.AddButton(GetRibbonText("kOK"));
			alert.AddButton(GetRibbonText("kCancel"));

			// The text field is as wide as the alert's content area and 24 points high.
			alert.AccessoryView = new NSTextField(new CGRect(0, 0, alert.Window.ContentView.Bounds.Width, 24));
			if (alert.RunModal() == (int)NSAlertButtonReturn.First) {
				var fileName = ((alert.AccessoryView as NSTextField).StringValue).Replace(" ", "");
				SaveToSharepointTaskList(fileName, consumer);
			}
		}

		/// <summary>
		/// Saves the project's tasks as a new task list on the consumer's site; the document then
		/// stays joined to that list, as one opened from it is.
		/// </summary>
		private void SaveToSharepointTaskList(string fileName, PrinoZa.SharepointConsumer consumer) {
			try {
				consumer.SaveTaskList(new ValdeTra.schedule.SharePointTaskList(mppFile) { Title = fileName });
				// The consumer is stored only after SaveTaskList returns without throwing, so a
				// failure keeps the previous one.
				SharePointConsumer = consumer;
				mppFile.UserActivityHistory.AddSaveActivity("tasklist", consumer.name);
			}
			catch (Exception ex) {
				ValdeTra.src.support.Tracking.Tracking.TrackError(ex);
				ErrorHandler.ShowMessage(ex.Message);
			}
		}

		/// <summary>
		/// Asks for the SharePoint site URL, pre-filled from urlString or else from the
		/// "sharepointServer" user default. A URL that cannot be built shows an error and asks
		/// again with the typed text kept. A valid one is stored on the consumer and in the user
		/// defaults, and then SaveAsToCloud restarts. Cancel does nothing.
		/// </summary>
		public void ShowSharePointUrlAlert(SharepointLocationChooser locationChooser, PrinoZa.CloudStorageConsumer cloud, string cloudName, string urlString = null) {
			bool taskList = locationChooser.Type == SharePointLocationType.TaskList;
			var alert = new NSAlert();
			alert.MessageText = taskList ? AppDelegate.lang.HPVDictionary["kSharePointTaskList_Url"].ToString() : AppDelegate.lang.HPVDictionary["kSharePoint_Url"] + ":";
			alert.AddButton(GetRibbonText("kOK"));
			alert.AddButton(GetRibbonText("kCancel"));

			alert.AccessoryView = new NSTextField(new CGRect(0, 0, alert.Window.ContentView.Bounds.Width, 40));
			(alert.AccessoryView as NSTextField).LineBreakMode = NSLineBreakMode.CharWrapping;

			if (urlString != null) {
				(alert.AccessoryView as NSTextField).StringValue = urlString;
			}
			else if (NSUserDefaults.StandardUserDefaults["sharepointServer"] != null)
				(alert.AccessoryView as NSTextField).StringValue = (NSUserDefaults.StandardUserDefaults["sharepointServer"] as NSString).ToString();
			if (alert.RunModal() == (int)NSAlertButtonReturn.First) {
				var urlString0 = ((alert.AccessoryView as NSTextField).StringValue);
				if (!urlString0.StartsWith("http"))
					urlString0 = "http://" + urlString0;
				NSUrl url = null;
				try {
					url = new NSUrl(urlString0);
				}
				catch (Exception ex) {
				}
				// A constructor failure is swallowed, leaving url null, which leads to the
				// re-prompt.
				if (url == null) {
					ErrorHandler.ShowMessage($"The url entered \"{urlString0}\" is invalid");
					ShowSharePointUrlAlert(locationChooser, cloud, cloudName, urlString0);
				}
				else {
					cloud.config.authorizeUri = urlString0;
					NSUserDefaults.StandardUserDefaults["sharepointServer"] = new NSString(cloud.config.authorizeUri);

					(cloud as PrinoZa.SharepointConsumer).IsTaskList = locationChooser.Type == SharePointLocationType.TaskList;
					// Restarts without userWasForcedToLogin, so a token check decides the next
					// step.
					SaveAsToCloud(cloudName);
				}
			}
		}

		/// <summary>
		/// Entry point for saving to a named cloud. Checks run in order: read-only license (an
		/// upgrade prompt that retries with the same arguments), dashboard state, Drive365 login,
		/// rights, connectivity, then save warnings. A valid token opens the save UI; otherwise one
		/// sign-in step runs, and on success calls this method again with userWasForcedToLogin
		/// true.
		/// </summary>
		public void SaveAsToCloud(string cloudName, bool userWasForcedToLogin = false, bool dashboardMode = false, string filename = null, string openingFolder = null)
		{
			if (AppDelegate.LicenseMode == LicenseModeEnum.READONLY) {
				ShowEditorRequiredOrWhyUpgradeForSaveAs(false, () => SaveAsToCloud(cloudName, userWasForcedToLogin, dashboardMode, filename, openingFolder), cloudName);
				return;
			}
			// A dashboard file can be saved here only when dashboardMode is requested.
			if (mppFile.IsDashboardFile && !dashboardMode)
			{
				ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kDashboard_CannotSave"));
				return;
			}
			if (cloudName.ToLowerInvariant() == "drive365" && UPSHelper.Instance.IsLoggedIn() == false && !AppDelegate.Enterprise) {
				 AppDelegate.Instance.ShowGetStartedOrSignUpInStoreDialog(HTrack.Events.HPM_WhyUpgrade_SaveAsDrive365_Backstage);
				// Login is checked again because the dialog may have signed the user in.
				if (UPSHelper.Instance.IsLoggedIn() == false)
					return;
			}
			// Without save rights nothing happens and no message is shown.
			if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.save))
			{
			if (!MacUtils.isInternetAvailable())
			{
				new NSAlert { MessageText = "You need internet connection for this option" }.RunModal();
				return;
			}
	          // Exceptions are swallowed; a message appears only when connectivity was lost.
	          try {
		          if (!ShowSaveWarnings())
			           return;

		          PrinoZa.CloudStorageConsumer cloud = AppDelegate.clouds[cloudName.ToLower()];
		          // Sets the process-wide TLS setting, not just this consumer's.
		          if (cloud is PrinoZa.BoxConsumer) ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
		          if (cloud.TokenIsOk())
		          {
				     if (cloud is PrinoZa.Drive365Consumer && cloud is PrinoZa.Drive365Consumer)
					 {
						 // The consumer's subscription response is cached after a fresh login or
						 // when none is cached yet.
						 if (userWasForcedToLogin || UPSHelper.Instance.SubscriptionResponse == null)
					       UPSHelper.Instance.SubscriptionResponse = (cloud as PrinoZa.Drive365Consumer).SubscriptionResponse;
					 }

					 if (cloud is PrinoZa.SharepointConsumer && !(cloud is PrinoZa.ProjectConsumer)) {
						// On a first pass the user picks list or library. After a forced login,
						// the IsTaskList value set before login is reused instead of asking again.
						if (!userWasForcedToLogin) {
							var sharepointLocationStage = new SharepointLocationChooser();
							sharepointLocationStage.showDialog();
							if (sharepointLocationStage.LocationWasChosen) {
								if (sharepointLocationStage.Type == SharePointLocationType.TaskList) {
									(cloud as PrinoZa.SharepointConsumer).IsTaskList = true;
									ShowSharepointTaskListSaveAsDialog(cloud as PrinoZa.SharepointConsumer);
								}
								else {
									(cloud as PrinoZa.SharepointConsumer).IsTaskList = false;
									OpenFilePickerForSaveAs(cloud, cloudName, false, null, null, openingFolder: openingFolder);
								}
							}
						}
						else {
							if ((cloud as PrinoZa.SharepointConsumer).IsTaskList)
								ShowSharepointTaskListSaveAsDialog(cloud as PrinoZa.SharepointConsumer);
							else
								OpenFilePickerForSaveAs(cloud, cloudName, false, null, null, openingFolder: openingFolder);
						}
					    
					 }
					 else
					 {
						// A dashboard is uploaded as the XML its export writes.
						MemoryStream dashboardStream = null;
						// The stream exists only in dashboard mode, and OpenFilePickerForSaveAs
						// disposes it.
						if (dashboardMode) mppFile.ExportDashboardToXML(dashboardStream = new MemoryStream());
						OpenFilePickerForSaveAs(cloud, cloudName, dashboardMode, dashboardStream, filename, openingFolder);
					 }
			        }
			        else
			        {
                     // A Drive365 consumer holding a subscription response with a failing token is
                     // signed out and a message shown; flow then continues to the sign-in branches
                     // below.
                     if (cloud is PrinoZa.Drive365Consumer)
				     {
					   PrinoZa.Drive365Consumer cons = cloud as PrinoZa.Drive365Consumer;
					   if (cons.SubscriptionResponse != null)
					   {
						   cons.SignOut();
						   ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kDrive365_NeedBusinessSubscription"));
					   }
				    }
				    if (cloud is PrinoZa.ProjectConsumer && cloud.config.authorizeUri == null) {
						userWasForcedToLogin = true;
						var projectOnlineUrlInput = new ProjectOnlineLogon();
					    projectOnlineUrlInput.OkButtonWasPressed += (url) =>
					    {
							var consumer = cloud as PrinoZa.SharepointConsumer;
							consumer.SetAuthorizeUri(url);
							if (consumer.Version == PrinoZa.SharepointConsumer.Versions.Unknown) {
								cloud.config.authorizeUri = null;
								ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kProjectOnline_NotSupported"));
							}
							else
								SaveAsToCloud(cloudName, userWasForcedToLogin);
					    };
						projectOnlineUrlInput.showDialog();
						return;
				    }

				    // Returns whether or not a location was chosen; the URL alert restarts the
				    // save itself.
				    if (cloud is PrinoZa.SharepointConsumer && cloud.config.authorizeUri == null) {
						userWasForcedToLogin = true;
						var sharepointLocationStage = new SharepointLocationChooser();
						sharepointLocationStage.showDialog();
						if (sharepointLocationStage.LocationWasChosen) {
							ShowSharePointUrlAlert(sharepointLocationStage, cloud, cloudName, urlString: null);
						}
						return;
				    }
				    if (cloud is PrinoZa.ProjectConsumer && (cloud as PrinoZa.ProjectConsumer).Version != PrinoZa.SharepointConsumer.Versions.Version2016) {

						var win = new WindowsCredentials();
				        win.showDialog();
						// The retry happens only after OK with both fields non-empty.
						if (win.DialogResult == WindowsCredentials.DialogResults.OK && !string.IsNullOrEmpty(win.Username) &&
							!string.IsNullOrEmpty(win.Password))
						{
							((cloud as PrinoZa.ProjectConsumer)).SetCredentials(win.Username, win.Password);
							SaveAsToCloud(cloudName, true);
						}
					}
				    else {
						// The OAuth window is shown asynchronously on the main thread. The retry
						// keeps openingFolder but drops dashboardMode and filename.
						BeginInvokeOnMainThread(() =>
						{
							var oauthWindow = new OAuthWindow(cloud);
							oauthWindow.showDialog();
							if (oauthWindow.authenticated)
								SaveAsToCloud(cloudName, true, openingFolder: openingFolder);
						});
					}
				   }
	          }
	          catch (Exception ex) {
		          if (!MacUtils.isInternetAvailable())
			          new NSAlert { MessageText = "Your internet connection was interrupted." }.RunModal();
	          }
			}
		}
	}
}
