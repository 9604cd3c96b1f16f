/*
 * Keeps the application's recent-files and recent-folders lists in user defaults and rebuilds the
 * matching menus from them. It also holds the gates that decide whether a paid feature may run,
 * plus the subscription, trial and team dialogs those gates open. Recent files are stored oldest
 * first as strings with three parts joined by " %%% ". Recent folders are stored as JSON strings.
 * Each writer saves the list, synchronizes the defaults and then rebuilds its menu through the
 * shared AppDelegate. Feature gates return false after they have shown a dialog, so callers only
 * need to stop on false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ValdeTra;
using Nevron.Nov;
using Nevron.Nov.Text;
using Nevron.Nov.Host;
using VelvarioMpp = ValdeTra.Mpp;
using System.Security.Cryptography;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using ValdeTra.src.support.Tracking;
using System.Net;
using Newtonsoft.Json.Linq;
using SolroTro.Models;
using SolroTro;
using PrinoZa;
using Velvario.ProjectMac.Dialogs.TGF;
using Velvario.ProjectMac.VelvarioTracking;
using Velvario.ProjectMac.Dialogs;
using Microsoft.AppCenter.Analytics;

namespace Velvario.ProjectMac
{
	public partial class AppDelegate : NSApplicationDelegate
	{
		/// <summary>
		/// Exchanges the consumer's refresh token for a new access token at the public Google OAuth
		/// endpoint. All parameters travel in the query string, so the POST body is empty. The
		/// existing access token is replaced only when the JSON reply contains "access_token".
		/// HttpWebRequest.GetResponse throws a WebException on an HTTP error status, so a failed
		/// refresh surfaces as an exception, not as a silent no-op.
		/// </summary>
		public static void SetGoogleDriveToken(CloudStorageConsumer consumer)
		{
			HttpWebRequest refreshRequest = (HttpWebRequest)WebRequest.Create("https://www.googleapis.com/oauth2/v4/token?client_id=" + consumer.config.appKey + "&client_secret=" +
				consumer.config.appSecret + "&refresh_token=" + consumer.token.refresh_token + "&grant_type=refresh_token");
			refreshRequest.Method = "POST";
			refreshRequest.ContentLength = 0;
			HttpWebResponse refreshResponse = (HttpWebResponse)refreshRequest.GetResponse();
			var reader = new StreamReader(refreshResponse.GetResponseStream());
			var refreshContent = reader.ReadToEnd();
			var refreshContent_JObj = JObject.Parse(refreshContent);
			if (refreshContent_JObj["access_token"] != null)
			{
				consumer.token.access_token = refreshContent_JObj["access_token"].ToString();
			}
		}

		/// <summary>
		/// Builds a separate grid in a white scroll view for printing, copying row height and
		/// spacing and adding solid grid lines. The copy is populated with a header height of 30,
		/// and the frame is sized to the grid plus its header so the whole table fits. The original
		/// grid is then populated again with its own header height. This happens before the empty
		/// check, so it runs even when null is returned for a project with no rows.
		/// </summary>
		public static NSScrollView CopyGridForPrint(GridView grid, MyDocument document)
		{
			GridView newGrid = new GridView();
			newGrid.GridStyleMask = NSTableViewGridStyle.SolidHorizontalLine | NSTableViewGridStyle.SolidVerticalLine;
			newGrid.firstColumnIsFixed = false;
			newGrid.RowHeight = grid.RowHeight;
			newGrid.IntercellSpacing = grid.IntercellSpacing;
			NSScrollView ret = new NSScrollView();
			ret.BackgroundColor = NSColor.White;
			ret.DocumentView = newGrid;
			newGrid.Populate(document.mppFile, newGrid.gridViewModel.GenerateViewModelPackage(document.mppFile) as Velvario.CommonAppLogic.GridViewModelPackage, 30);
			ret.Frame = new CGRect(0,0, newGrid.Frame.Width, (nfloat)(newGrid.Frame.Height + newGrid.HeaderView.Frame.Height));

			grid.Populate(document.mppFile, grid.gridViewModel.GenerateViewModelPackage(document.mppFile) as Velvario.CommonAppLogic.GridViewModelPackage, (int)grid.HeaderView.Frame.Height);

			if (newGrid.RowCount == 0)
				return null;

			return ret;
		}

		/// <summary>
		/// Reads the stored recent files as (key, display name, full path) tuples, oldest first.
		/// The stored entries are never modified here; only the returned list is trimmed.
		/// </summary>
		public static List<Tuple<string, string, string>> getRecentFiles()
		{
			var recentFilesList = new List<Tuple<string, string, string>>();
			var recentFiles = NSUserDefaults.StandardUserDefaults.ArrayForKey("recentFiles");
			if (recentFiles == null)
				return recentFilesList;
			// A stored count of 0 means "use the default of 9" unless the user has changed the
			// setting. In that case 0 is kept and empties the returned list.
			bool useRecentItemListChangedByUser = NSUserDefaults.StandardUserDefaults.BoolForKey("UseRecentlyUsedFileListChangedByUser");
			int recentFileListCount;
			try {
				recentFileListCount = (int)NSUserDefaults.StandardUserDefaults.IntForKey("RecentlyFileNumber");
			} catch {
				recentFileListCount = 9;
			}
			if (!useRecentItemListChangedByUser && recentFileListCount == 0)
				recentFileListCount = 9;
			foreach (var file in recentFiles)
			{
				var split = file.ToString().Split(new[] { " %%% " }, StringSplitOptions.None);
				recentFilesList.Add(new Tuple<string, string, string>(split[0], split[1], split[2]));
			}
			// Trimming removes from the front, so the oldest entries go first. For example, 9
			// stored entries with a limit of 5 keep the last 5.
			while (recentFilesList.Count > recentFileListCount)
				recentFilesList.RemoveAt(0);
			return recentFilesList;
		}

		/// <summary>
		/// Saves an empty recent-files array and rebuilds the recent-files menu from it. The menu
		/// is then cleared directly as well, so it ends up empty either way.
		/// </summary>
		public void DeleteRecentFolders()
		{
			var defaults = NSUserDefaults.StandardUserDefaults;
			defaults.SetValueForKey(new NSMutableArray(), new NSString("recentFiles"));
			defaults.Synchronize();
			((AppDelegate)NSApplication.SharedApplication.Delegate).RefreshRecentsMenu();
			this.recentMenu.RemoveAllItems();
		}

		/// <summary>
		/// Local files and "url" items are keyed by their full path. Cloud items are keyed by
		/// "mppFile=" plus the share parameter that the named cloud consumer produces. The clouds
		/// dictionary is indexed by the lower-cased consumer name.
		/// </summary>
		public static void addRecentFile(CloudItem item)
		{
			string file;
			string itemName = item.Name;
			if (item.cloudConsumer == null || item.cloudConsumer == "url")
			{
				file = item.FullPath;
			}
			else
			{
				if (item.cloudConsumer != null && item.cloudConsumer.ToLower().Equals("dropbox"))
					itemName = MyDocument.GetCorrectFileName(itemName);
				file = "mppFile=" + clouds[item.cloudConsumer.ToLowerInvariant()].GenerateShareUrlParam(item);
			}
			// Keys are compared case-insensitively, so reopening a file moves its single entry to
			// the newest end instead of adding a duplicate.
			var recentFilesList = getRecentFiles();
			for (int i = 0; i < recentFilesList.Count; i++)
				if (recentFilesList[i].Item1.ToLower() == file.ToLower())
				{
					recentFilesList.RemoveAt(i);
					break;
				}
			recentFilesList.Add(new Tuple<string, string, string>(file, itemName, item.FullPath));
			// Storage is always capped at 9 entries, whatever the user's display count.
			// getRecentFiles applies the smaller user limit when the list is read.
			while (recentFilesList.Count > 9)
				recentFilesList.RemoveAt(0);
			var recentFiles = new NSMutableArray();
			for (int i = 0; i < recentFilesList.Count; i++)
				recentFiles.Add(new NSString(recentFilesList[i].Item1 + " %%% " + recentFilesList[i].Item2 + " %%% " + recentFilesList[i].Item3));
			var defaults = NSUserDefaults.StandardUserDefaults;
			defaults.SetValueForKey(recentFiles, new NSString("recentFiles"));
			defaults.Synchronize();
			((AppDelegate)NSApplication.SharedApplication.Delegate).RefreshRecentsMenu();
		}

		/// <summary>
		/// Lists the recent files newest first, because storage is oldest first and the list is
		/// reversed. Each item reopens its stored key through OpenFromUrl. The icon is chosen from
		/// the key and path: cloud keys get an icon for the provider, local file URLs get an iCloud
		/// or computer icon, and anything else gets the URL icon.
		/// </summary>
		public void RefreshRecentsMenu()
		{
			recentMenu.RemoveAllItems();
			var recentFiles = getRecentFiles();
			recentFiles.Reverse();
			foreach (var recent in recentFiles)
			{
				var newMenuItem = new NSMenuItem(recent.Item2);
				newMenuItem.Activated += (object sender, EventArgs e) =>
				{
                    OpenFromUrl(recent.Item1);
				};
				string recentUrl = recent.Item1;
				if (recentUrl.ToLowerInvariant().StartsWith("mppfile="))
				{
					recentUrl = recentUrl.Substring("mppfile=".Length);
					var cloudName = recentUrl.ToLowerInvariant().Substring(0, recentUrl.IndexOf("://"));
					if (cloudName.StartsWith("onedrive"))
						cloudName = "onedrive";
					var image = MacUtils.loadImageFromBundle("Images/FilePicker/" + cloudName + ".png");
					newMenuItem.Image = new NSImage(image.CGImage, new CGSize(16, 16));
				}
				else if (recent.Item3.ToLowerInvariant().StartsWith("file://"))
				{
					// A path inside the iCloud Drive container folder is shown with the iCloud
					// icon. Every other local file gets the computer icon.
					if (recent.Item3.Contains("/com~apple~CloudDocs/"))
					{
						NSImage icloud = MacUtils.loadImageFromBundle("Images/iclouddrive.png");
						newMenuItem.Image = new NSImage(icloud.CGImage, new CGSize(16, 16));
					}
					else
					{
						NSImage computer = MacUtils.loadImageFromBundle("Images/Ribbon/Computer.png");
						newMenuItem.Image = new NSImage(computer.CGImage, new CGSize(16, 16));
					}
				}
				else
				{
					NSImage url = MacUtils.loadImageFromBundle("Images/Ribbon/URL.png");
					newMenuItem.Image = new NSImage(url.CGImage, new CGSize(16, 16));
				}
				recentMenu.AddItem(newMenuItem);
			}
		}

		/// <summary>
		/// Lists the recent save folders newest first. An item falls back to its cloud name when
		/// the folder name is empty. Clicking an item first applies the read-only licence and
		/// dashboard checks, then saves either to the cloud folder or into the local folder of the
		/// current document.
		/// </summary>
		public void RefreshRecentFoldersMenu()
		{
			recentFoldersMenu.RemoveAllItems();
			var recentFolders = GetRecentFolders();
			recentFolders.Reverse();
			foreach (var recentFolder in recentFolders)
			{
				var newMenuItem = new NSMenuItem(string.IsNullOrEmpty(recentFolder.FolderName) ? recentFolder.CloudName : recentFolder.FolderName);
				newMenuItem.Activated += (object sender, EventArgs e) =>
				{
					Tracking.Track_ClickFromBackstage(ValdeTra.src.support.Tracking.Tracking.BackstageButtons.SaveAs_Recents);

					if (LicenseMode == LicenseModeEnum.READONLY)
					{
						ShowEditorRequiredOrGetStartedDialog(VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_Recents);
						return;
					}

					MyDocument doc = MyDocument.CurrentDocument;
					if (doc != null && doc.mppFile.IsDashboardFile)
					{
						ErrorHandler.ShowMessage(lang.ValueForKey("kDashboard_CannotSave"), NSAlertStyle.Critical);
						return;
					}

					if (recentFolder.IsFromCloud)
					{
						SaveAsToCloud(recentFolder.CloudName.ToLower(), recentFolder.FolderPath);
					}
					else
					{
						// With no current document, choosing a local folder does nothing.
						doc?.SaveAsInRecentFolder(recentFolder.FolderPath);
					}
				};
				newMenuItem.Image = new NSImage(recentFolder.GetIcon().CGImage, new CGSize(16, 16));
				recentFoldersMenu.AddItem(newMenuItem);
			}

		}

		/// <summary>
		/// Reads the stored recent folders, oldest first, and drops cloud entries that have no
		/// cloud name. The list is trimmed from the front to the user's count, using the same
		/// 0-means-9 rule as recent files.
		/// </summary>
		public static List<RecentFolderItem> GetRecentFolders(bool includeRecentLocation = false)
		{
			var recentFolderList = new List<RecentFolderItem>();
			var recentFolders = NSUserDefaults.StandardUserDefaults.ArrayForKey("recentFolders");
			if (recentFolders == null)
				return recentFolderList;
			bool useRecentItemListChangedByUser =
				NSUserDefaults.StandardUserDefaults.BoolForKey("UseRecentlyUsedFolderListChangedByUser");
			int recentFolderListCount;
			try
			{
				recentFolderListCount = (int)NSUserDefaults.StandardUserDefaults.IntForKey("RecentlyFolderNumber");
			}
			catch
			{
				recentFolderListCount = 9;
			}
			if (!useRecentItemListChangedByUser && recentFolderListCount == 0)
				recentFolderListCount = 9;
			foreach (var folder in recentFolders)
			{
				RecentFolderItem recentFolderItem = RecentFolderItem.GetFolderItemFromJson(folder.ToString());
				if (!recentFolderItem.IsFromCloud || !string.IsNullOrEmpty(recentFolderItem.CloudName))
				{
					recentFolderList.Add(recentFolderItem);
				}
			}

			if (!includeRecentLocation)
			{
				while (recentFolderList.Count > recentFolderListCount)
					recentFolderList.RemoveAt(0);
			}
			else
			{
				// With includeRecentLocation set, the first folder marked as the default location
				// is remembered before trimming. It is re-appended if trimming removed it. For
				// example, with a limit of 9 and 11 entries where the default is first, two
				// entries are removed and the default comes back at the end, giving 10 entries.
				RecentFolderItem defaultFolder = null;

				foreach(var folder in recentFolderList.ToList())
				{
					if (folder.IsDefaultLocation)
					{
						defaultFolder = folder;
						break;
					}
				}

				while (recentFolderList.Count > recentFolderListCount)
				{
					recentFolderList.RemoveAt(0);
				}

				if (defaultFolder != null && recentFolderList.IndexOf(defaultFolder) == -1)
					recentFolderList.Add(defaultFolder);
			}

			return recentFolderList;
		}

		/// <summary>
		/// Moves the folder to the newest end of the list and saves it, capped at 9 entries. Cloud
		/// items without a cloud name are ignored. The list is loaded with the default location
		/// kept, so a save does not lose it through trimming.
		/// </summary>
		public static void AddRecentFolder(RecentFolderItem item)
		{
			if (item.IsFromCloud && string.IsNullOrEmpty(item.CloudName))
			{
				return;
			}

			var recentFoldersList = GetRecentFolders(true);

			RecentFolderItem oldItem = null;
			for (int i = 0; i < recentFoldersList.Count; i++)
				if (AreRecentFoldersTheSame(item, recentFoldersList[i]))
				{
					oldItem = recentFoldersList[i];
					recentFoldersList.RemoveAt(i);
					break;
				}

			// A re-added folder inherits the default-location flag from the entry it replaces.
			if (oldItem != null && oldItem.IsDefaultLocation)
				item.IsDefaultLocation = true;

			recentFoldersList.Add(item);

			// When the oldest entry is the default location, the second oldest is removed instead,
			// so the default survives the cap.
			while (recentFoldersList.Count > 9)
			{
				// remove second item if first is default location
				if (recentFoldersList[0].IsDefaultLocation)
				{
					recentFoldersList.RemoveAt(1);
				}
				else
				{
					recentFoldersList.RemoveAt(0);
				}
			}

			var recentFolders = new NSMutableArray();
			for (int i = 0; i < recentFoldersList.Count; i++)
				recentFolders.Add(new NSString(recentFoldersList[i].GetJson()));

			var defaults = NSUserDefaults.StandardUserDefaults;
			defaults.SetValueForKey(recentFolders, new NSString("recentFolders"));
			defaults.Synchronize();

			((AppDelegate)NSApplication.SharedApplication.Delegate).RefreshRecentFoldersMenu();
		}

		/// <summary>
		/// Compares folders case-insensitively. Two cloud folders must match on both cloud name and
		/// path, two local folders on path only. A cloud folder never matches a local one.
		/// </summary>
		private static bool AreRecentFoldersTheSame(RecentFolderItem item1, RecentFolderItem item2)
		{
			if (item1.IsFromCloud && item2.IsFromCloud)
			{
				return item1.CloudName.ToLower() == item2.CloudName.ToLower()
					&& item1.FolderPath.ToLower() == item2.FolderPath.ToLower();
			}
			else if (!item1.IsFromCloud && !item2.IsFromCloud)
			{
				return item1.FolderPath.ToLower() == item2.FolderPath.ToLower();
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Removes every cloud folder whose cloud name is "drive365" in any letter case and saves
		/// the rest. The list comes from GetRecentFolders without the default-location option, so
		/// what is saved back is also trimmed to the user's count.
		/// </summary>
		public static void RemoveDrive365RecentFolders()
		{
			var recentFoldersList = GetRecentFolders();
			recentFoldersList.RemoveAll((folder) => folder.IsFromCloud && folder.CloudName.ToLower() == "drive365");

			var recentFolders = new NSMutableArray();
			for (int i = 0; i < recentFoldersList.Count; i++)
				recentFolders.Add(new NSString(recentFoldersList[i].GetJson()));

			var defaults = NSUserDefaults.StandardUserDefaults;
			defaults.SetValueForKey(recentFolders, new NSString("recentFolders"));
			defaults.Synchronize();
			((AppDelegate)NSApplication.SharedApplication.Delegate).RefreshRecentFoldersMenu();
		}

		/// <summary>
		/// Swaps in the new item for the first stored folder whose path matches case-insensitively;
		/// the cloud name is not compared. The list is saved and the menu rebuilt even when nothing
		/// matched.
		/// </summary>
		public static void ReplaceRecentFolder(RecentFolderItem item)
		{
			var recentFoldersList = GetRecentFolders();
			for (int i = 0; i < recentFoldersList.Count; i++)
				if (recentFoldersList[i].FolderPath.ToLower() == item.FolderPath.ToLower())
				{
					recentFoldersList[i] = item;
					break;
				}

			var recentFolders = new NSMutableArray();
			for (int i = 0; i < recentFoldersList.Count; i++)
				recentFolders.Add(new NSString(recentFoldersList[i].GetJson()));

			var defaults = NSUserDefaults.StandardUserDefaults;
			defaults.SetValueForKey(recentFolders, new NSString("recentFolders"));
			defaults.Synchronize();

			((AppDelegate)NSApplication.SharedApplication.Delegate).RefreshRecentFoldersMenu();
		}

		/// <summary>
		/// Checks run in order: enterprise always passes, then the document's rights for visual
		/// reports, then login and trial start, then the business plan. The last two show a dialog
		/// before returning false.
		/// </summary>
		public static bool CanUseVisualReportFeature(MyDocument document)
		{
			if (Enterprise)
				return true;

			bool rightOk = document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.visualReports);
			if (!rightOk)
				return false;

			if (!UPSHelper.Instance.IsLoggedIn() || UPSHelper.Instance.IsTrialNotStarted())
			{
				Instance.ShowGetStartedOrSignUpInStoreDialog(VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_VisualReports);
				return false;
			}

			if (Instance.ShowBusinessPlanUpgrade(VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_VisualReports))
				return false;

			return true;
		}

		/// <summary>
		/// Returns true when the key window belongs to one of the sign-in, upgrade, expired or
		/// trial-over dialogs. With no key window the result is false.
		/// </summary>
		public static bool CheckIfShowEnforcementDialog()
		{
			var windowController = NSApplication.SharedApplication.KeyWindow?.WindowController;
			if (windowController != null && (windowController.IsKindOfClass(new Class(typeof(SignInDialog)))
											|| windowController.IsKindOfClass(new Class(typeof(WhyUpgradeEnforcement)))
											|| windowController.IsKindOfClass(new Class(typeof(SubscriptionExpiredDialog)))
											|| windowController.IsKindOfClass(new Class(typeof(TrialOverEnforcement)))))
				return true;

			return false;
		}

		/// <summary>
		/// Enterprise always passes. Otherwise the feature is refused exactly when
		/// ShowBusinessPlanUpgrade has shown a dialog.
		/// </summary>
		public static bool CanUseRiskFeature()
		{
			if (Enterprise)
				return true;

			if (Instance.ShowBusinessPlanUpgrade(VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_RiskView))
				return false;

			return true;
		}

		/// <summary>
		/// A user who is not logged in gets the get-started flow. A logged-in Editor or team owner
		/// whose subscription is invalid gets the trial-over, start-trial or expired dialog, with
		/// trial state checked first. Every other logged-in case, including a missing subscription
		/// response, gets the editors-only feature dialog.
		/// </summary>
		public void ShowEditorRequiredOrGetStartedDialog(VelvarioTracking.HTrack.Events triggerEvent = VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_NonEvent, Action onEditorSignIn = null)
		{
			if (UPSHelper.Instance.IsLoggedIn())
			{
				if (UPSHelper.Instance.SubscriptionResponse != null)
				{
					if (UPSHelper.Instance.SubscriptionResponse.Role == "Editor" || UPSHelper.Instance.SubscriptionResponse.IsTeamOwner)
					{
						if (!UPSHelper.Instance.IsSubscriptionValid())
						{
							if (UPSHelper.Instance.SubscriptionResponse.IsTrial)
							{
								ShowTrialOverDialog();
							}
							else if (UPSHelper.Instance.IsTrialNotStarted())
							{
								ShowOptionsForStartTrialDialog(triggerEvent);
							}
							else
							{
								ShowSubscriptionExpiredDialog();
							}
							return;
						}
					}
				}

				ShowFeatureForEditorsDialog();
			}
			else
			{
				ShowGetStartedDialog(triggerEvent);
			}
		}

		public void ShowGetStartedOrSignUpInStoreDialog(VelvarioTracking.HTrack.Events triggerEvent = VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_NonEvent)
		{
			ShowGetStartedDialog(triggerEvent);
		}

		/// <summary>
		/// With enforcement on, the enforcement dialog replaces the upgrade dialog and no event is
		/// tracked. Otherwise the trigger event is tracked unless it is the NonEvent placeholder.
		/// The details dialog follows only when the upgrade dialog reports that a trial was
		/// started.
		/// </summary>
		public static void ShowWhyUpgradeDialog(VelvarioTracking.HTrack.Events triggerEvent)
		{
			if (SubscriptionEnforcement)
			{
				WhyUpgradeEnforcement.ShowDialog();
				return;
			}
			if (triggerEvent != VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_NonEvent)
				VelvarioTracking.HTrack.TrackEvent(triggerEvent);

			WhyUpgrade whyUpgradeDialog = new WhyUpgrade(triggerEvent);
			whyUpgradeDialog.showDialog();

			if (whyUpgradeDialog.IsTrialStarted)
			{
				MoreDetails moreDetails = new MoreDetails();
				moreDetails.showDialog();
			}
		}

		/// <summary>
		/// Same routing as ShowOptionsForStartTrialDialog: the enforcement dialog when enforcement
		/// is on, otherwise the upgrade dialog.
		/// </summary>
		public void ShowGetStartedDialog(VelvarioTracking.HTrack.Events triggerEvent, bool dontShowAgainBox = false)
		{
			if (SubscriptionEnforcement)
			{
				UPSHelper.Instance.ShowEnforcementDialog();
			}
			else
			{
				ShowWhyUpgradeDialog(triggerEvent);
			}
		}

		/// <summary>
		/// The viewer-plans dialog is a shared instance, and its DialogResult is read after
		/// ShowDialog returns. The advanced viewer dialog opens only when that result asks for it.
		/// </summary>
		public void ShowViewerSubscriptionPlans(bool showAdvancedViewerOption = true)
		{
			StoreSubscribeProjectViewerDialog.Instance.ShowDialog(showAdvancedViewerOption);
			if (StoreSubscribeProjectViewerDialog.Instance.DialogResult == StoreSubscribeProjectViewerDialog.DialogResults.ShowAdvancedViewer)
			{
				StoreSubscribeAdvancedViewer.Instance.showDialog();
			}
		}

		/// <summary>
		/// Only the non-enforcement dialog can start a purchase, tagged as opened from the
		/// expired-subscription screen.
		/// </summary>
		public void ShowSubscriptionExpiredDialog()
		{
			if (SubscriptionEnforcement)
			{
				SubscriptionExpiredEnforcement.ShowDialog();
			}
			else
			{
				var dialog = new SubscriptionExpiredDialog();
				dialog.showDialog();
				if (dialog.BuyWasPressed)
				{
					UPSHelper.Instance.Purchase(DirectPurchaseOpenedFrom.SubscriptionExpired);
				}
			}
		}

		public void ShowFeatureForEditorsDialog()
		{
			var dialog = new FeatureForEditorsDialog();
			dialog.showDialog();
		}

		public void ShowFewMoreDetails()
		{
			FewMoreDetails dialog = new FewMoreDetails();
			dialog.showDialog();
		}

		/// <summary>
		/// Users who are not logged in or whose trial has not started are sent to the start-trial
		/// options. After the team dialog closes, the subscription is refreshed from the server and
		/// team member resource names are synced, so edits made in the dialog are reflected.
		/// </summary>
		public void ShowTeamMembersDialog(bool openAddTeamMember = false, bool dontShowAgainBox = false)
		{
			if (!UPSHelper.Instance.IsLoggedIn() || UPSHelper.Instance.IsTrialNotStarted())
			{
				ShowOptionsForStartTrialDialog(VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_ShowTeamMemberDialog);
				return;

			}

			ProjectMac.Unify.Team.TeamDialog teamDialog = new ProjectMac.Unify.Team.TeamDialog(openAddTeamMember:openAddTeamMember);
			teamDialog.ShowDialog();
			UPSHelper.Instance.RefreshSubscriptionFromServer(false, false);
			UPSHelper.Instance.SyncTeamMemberResourceNames(); 
		}

		/// <summary>
		/// Returns the email of the member that was added, or null when the user is not eligible or
		/// cancels. Null prefill values become empty strings, and the role starts at the default
		/// role.
		/// </summary>
		public string ShowAddNewTeamMemberDialog(string teamMemberPrefillName = "", string teamMemberPrefillEmail = "")
		{
			if (!UPSHelper.Instance.IsLoggedIn() || UPSHelper.Instance.IsTrialNotStarted())
			{
				(NSApplication.SharedApplication.Delegate as AppDelegate).ShowGetStartedDialog(VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_AddMember);
				return null;
			}

			ProjectMac.Unify.Team.TeamInformationDialog teamInformationDalog = new ProjectMac.Unify.Team.TeamInformationDialog(
				new GetTeamMembersInfoResponse.TeamMemberInfo()
				{
					Email = teamMemberPrefillEmail == null ? string.Empty : teamMemberPrefillEmail,
					Name = teamMemberPrefillName == null ? string.Empty : teamMemberPrefillName,
					Role = Unify.Team.TeamMemberInformationViewController.GetDefaultRole()
				});

			teamInformationDalog.ShowDialog();
			if (teamInformationDalog.WasTeamMemberAdded)
			{
				UPSHelper.Instance.RefreshTeamMembers();
				return teamInformationDalog.TeamMemberInfo.Email;
			}
			return null;
		}

		/// <summary>
		/// The same dialog instance is shown repeatedly. Its flags are reset before each pass so a
		/// result from the previous pass is not acted on again. An add request opens the new-member
		/// dialog and then reloads the import list. The loop ends only when the dialog sets Exit.
		/// </summary>
		public void ShowImportTeamMembersDialog(Action afterImport = null)
		{
			var dialog = new ImportTeamMembers();

			bool exit = false;
			while (!exit)
			{
				dialog.AddTeamMember = false;
				dialog.Exit = false;
				dialog.Imported = false;
				dialog.showDialog();
				if (dialog.AddTeamMember)
				{
					ShowAddNewTeamMemberDialog();
					dialog.RefreshTeamMembers();
				}
				if (dialog.Imported && afterImport != null)
					afterImport();

				exit = dialog.Exit;
			}
		}

		/// <summary>
		/// afterAssign runs each time the dialog raises OnResourcesAssigned, and never if it is not
		/// raised.
		/// </summary>
		public void ShowAssignTeamMemberDialog(VelvarioMpp.Task selectedTask, Action afterAssign = null)
		{
			var dialog = new ProjectMac.Unify.Team.AssignTeamMembersUnifyDialog(selectedTask);
			dialog.OnResourcesAssigned += () =>
			{
				afterAssign?.Invoke();
			};

			dialog.ShowDialog();
		}

		public void ShowProjectOpenedInExclusiveModeDialog(string user)
		{
			var dialog = new ProjectOpenedInExclusiveModeDialog(user);
			dialog.showDialog();
		}

		/// <summary>
		/// Returns whether the user chose to open the project read-only.
		/// </summary>
		public bool ShowProjectOpenedInExclusiveModeWithReadOnlyDialog(string user)
		{
			var dialog = new ProjectOpenedInExclusiveModeWithReadOnlyDialog(user);
			dialog.showDialog();
			return dialog.OpenProjectInReadOnly;
		}

		public void ShowTrialAlmostOverDialog()
		{
			var dialog = new TrialAlmostOverDialog();
			dialog.showDialog();

			if (dialog.BuyWasPressed)
			{
				UPSHelper.Instance.Purchase(DirectPurchaseOpenedFrom.TrialAlmostOver);
			}
		}

		public void ShowTrialOverDialog()
		{
			if (SubscriptionEnforcement)
			{
				TrialOverEnforcement.ShowDialog();
			}
			else
			{
				var dialog = new TrialOverDialog();
				dialog.showDialog();

				if (dialog.BuyWasPressed)
				{
					UPSHelper.Instance.Purchase(DirectPurchaseOpenedFrom.TrialOver);
				}
			}
		}

		public void ShowOptionsForStartTrialDialog(VelvarioTracking.HTrack.Events triggerEvent)
		{
			if (SubscriptionEnforcement)
			{
				UPSHelper.Instance.ShowEnforcementDialog();
			}
			else
			{
				ShowWhyUpgradeDialog(triggerEvent);
			}
		}
		
		public void ShowReadOnlyCollaborationDialog()
		{
			var dialog = new ReadOnlyCollaborationDialog();
			dialog.showDialog();
		}

		/// <summary>
		/// Show a dialog if the user is indidual and doesn't have businness plan
		/// </summary>
		/// <returns>if shows dialog return true, false if not</returns>
		public bool ShowBusinessPlanUpgrade(VelvarioTracking.HTrack.Events triggerEvent = VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_NonEvent)
		{
			if (LicenseMode == LicenseModeEnum.READONLY)
				return false;

			if (Enterprise)
				return false;

			if (!UPSHelper.Instance.IsLoggedIn())
			{
				if (IsLicenseCompleteEditorPurchaseValid())
					return false;
				ShowGetStartedDialog(triggerEvent);
				return true;
			}

			if (UPSHelper.Instance.IsTrialNotStarted())
			{
				ShowOptionsForStartTrialDialog(triggerEvent);
				return true;
			}

			if (!UPSHelper.Instance.IsActiveBusinessPlan())
			{
				if (UPSHelper.Instance.IsTrialExpired())
				{
					ShowTrialOverDialog();
				}
				else if (UPSHelper.Instance.IsSubscriptionExpired())
				{
					ShowSubscriptionExpiredDialog();
				}
				else
				{
					ShowUpgradeToBusinessDialog();
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// After the purchase dialog, the subscription is refreshed from the server.
		/// UpgradedToBusinessPlan is raised only when that refresh shows an active business plan.
		/// </summary>
		private void ShowUpgradeToBusinessDialog()
		{
			var dialog = new UpgradeToBusinessPlanDialog();
			dialog.showDialog();
			if (dialog.ShowPurchaseDialog)
			{
				var purchaseDialog = new PurchaseUpgradeToBusinessDialog();
				purchaseDialog.showDialog();
				UPSHelper.Instance.RefreshSubscriptionFromServer(true, true);
				if (UPSHelper.Instance.IsActiveBusinessPlan())
				{
					UpgradedToBusinessPlan?.Invoke();
				}
			}
		}

		/// <summary>
		/// Will show a dialog if the user is logged in and the subscription is not valid for editing OR the user isn't logged in
		/// </summary>
		public bool ShowEditorRequiredOrGetStartedForStoreApp()
		{
			if (!MppPlusSubscriptionValid(false))
			{
				Instance.ShowEditorRequiredOrGetStartedDialog();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Users who are not logged in go to the editor-required or get-started flow. Otherwise the
		/// subscription is refreshed after the purchase dialog. The expired or trial-over dialog is
		/// shown again only when the purchase was opened from that same screen and the state is
		/// still expired.
		/// </summary>
		public void ShowDirectPurchaseDialog(DirectPurchaseOpenedFrom openLocation)
		{
			if (!UPSHelper.Instance.IsLoggedIn())
			{
				ShowEditorRequiredOrGetStartedDialog(VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_Purchase_Bottom_Ad, () =>
				{
					ShowDirectPurchaseDialog(openLocation);
				});
				return;
			}
			var dialog = new DirectPurchaseDialog();
			dialog.showDialog();
			UPSHelper.Instance.RefreshSubscriptionFromServer(true, true);

			if (UPSHelper.Instance.IsSubscriptionExpired())
			{
				if (openLocation == DirectPurchaseOpenedFrom.SubscriptionExpired || openLocation == DirectPurchaseOpenedFrom.SubscriptionExpiredEnforcement)
				{
					ShowSubscriptionExpiredDialog();
				}
			}
			if (UPSHelper.Instance.IsTrialExpired())
			{
				if (openLocation == DirectPurchaseOpenedFrom.TrialOver || openLocation == DirectPurchaseOpenedFrom.TrialOverEnforcement)
				{
					ShowTrialOverDialog();
				}
			}
			if (openLocation == DirectPurchaseOpenedFrom.TrialAlmostOver)
			{
				if (UPSHelper.Instance.IsInTrial() && (UPSHelper.Instance.IsEditor() || UPSHelper.Instance.IsTeamOwner()))
				{
					// Whole days from today to the trial end date. The reminder appears for 1 to 4
					// days left: an end date 3 days away gives 3 and shows it, while 5 days away
					// does not.
					int days = (UPSHelper.Instance.SubscriptionResponse.FinishDate.Value.Date - DateTime.Today).Days;
					if (days > 0 && days < 5)
					{
						ShowTrialAlmostOverDialog();
					}
				}
			}
		}
	}
}
