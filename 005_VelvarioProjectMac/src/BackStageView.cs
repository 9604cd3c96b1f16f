/*
 * Hosts a macOS backstage panel that shows one page view at a time inside scrollViewPage and lays
 * out each page's scroll view for a fixed content height, clamped to the space available. Pages
 * are switched through the CurrentPage setter, which detaches the old page, sizes the new one and
 * adds it; BecomeVisible and ViewDidEndLiveResize rerun the same layout. InitMenu builds the side
 * menu from app mode and license state, then selects a page and wires its click handler. The
 * recent-project and recent-folder lists are filled from AppDelegate data, and flags make sure
 * their Activated handlers are attached only once.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using AppKit;
using CollaborationService.Shared;
using CoreGraphics;
using Foundation;
using ValdeTra;
using ValdeTra.Mpp;
using ValdeTra.src.mpp;
using ValdeTra.src.support;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.CustomViews.BackStage.SaveAs;
using CylaNex.SharedModels;
using CylaNex;
using Velvario.ProjectMac.VelvarioTracking;
using Velvario.ProjectMac;
using VelvaRa;
using ObjCRuntime;
using Intents;

#endregion

namespace Velvario.ProjectMac {
	[Register ("BackStageView")]
	public partial class BackStageView : NSView {
		NSView _currentPage;
		public NSView CurrentPage { 
			get { 
				return _currentPage;
			}

			// The order matters: the old page is removed, the new one is stored,
			// SetFrameForCurrentPage sizes it (it reads CurrentPage), and only then is it added,
			// so it appears with its final frame.
			set {
				if (_currentPage != null) {
					_currentPage.RemoveFromSuperview ();
				}
				_currentPage = value;
				SetFrameForCurrentPage ();
				scrollViewPage.AddSubview(_currentPage);
			}
		}

		public bool ShowOtherLocationsExpanded { get; set; }
		public MyDocument MyDocument { get; set; }

		/// <summary>
		/// Height is the page height capped at 850, and y is what's left over, floored at 0. For
		/// example, a 1000-point page gives height 850 and y 150, and a 600-point page gives height
		/// 600 and y 0. With AppKit's default unflipped coordinates, the leftover space ends up
		/// below the scroll view.
		/// </summary>
		public void RefreshScrollView(NSScrollView scrollView) {
			if (scrollViewPage.Frame.Height < 850) {
				scrollView.Frame = new CGRect (scrollView.Frame.X, scrollView.Frame.Y, scrollView.Frame.Width, scrollViewPage.Frame.Height);
			} else {
				scrollView.Frame = new CGRect (scrollView.Frame.X, scrollView.Frame.Y, scrollView.Frame.Width, 850);
			}
			nfloat y = scrollViewPage.Frame.Height - scrollView.Frame.Height;
			if (y < 0) {
				y = 0;
			}
			scrollView.Frame = new CGRect (0, y, scrollViewPage.Frame.Width, scrollView.Frame.Height);

			// Runs only on the first layout that has a document view. It scrolls to the document's
			// full height, which is its top in unflipped coordinates. Clearing the flag keeps
			// later relayouts from resetting where the user has scrolled to.
			if (firstTimeNewProject && scrollView.DocumentView != null) {
				firstTimeNewProject = false;
				if (scrollView.DocumentView != null) {
					scrollView.DocumentView.ScrollPoint (new CGPoint (0, scrollView.DocumentView.Frame.Height));
				}
			}
		}

		/// <summary>
		/// Gives the scroll view a fixed content height when the page is tall enough, otherwise it
		/// fills the page. For example, with height 548 a 700-point page gives y 152 and height
		/// 548, and a 500-point page gives a frame of 0,0 with height 500.
		/// </summary>
		public void RefreshScrollSize(NSScrollView scrollView, int height) {
			nfloat y = scrollViewPage.Frame.Height - height;
			if (y < 0) {
				y = 0;
			}
			if (scrollViewPage.Frame.Height < height) {
				scrollView.Frame = new CGRect (0, 0, scrollViewPage.Frame.Width, scrollViewPage.Frame.Height);
			} else {
				scrollView.Frame = new CGRect (0, y, scrollViewPage.Frame.Width, height);
			}
		}

		/// <summary>
		/// Consumed by RefreshScrollView, which clears it after the first scroll-to-top.
		/// </summary>
		bool firstTimeNewProject = true;
		RegisterControlController registerController = new RegisterControlController ();
		/// <summary>
		/// These are baseline geometry for the recent-projects subpage;
		/// RefreshRecentProjectsSubPage always works from these values, so repeated resizes don't
		/// pile up offsets.
		/// </summary>
		CGPoint initialOpenUnsavedButtonLocation;
		CGPoint initialClearHistoryButtonLocation;
		CGPoint initialRecentListScrollViewLocation;
		CGSize initialRecentListScrollViewSize;
		CGRect initialOpenProjectBoxLabelFrame;

		/// <summary>
		/// When the open page's scroll view is shorter than the recent-projects page, diff is the
		/// shortfall. The list and the clear-history button move up by diff and the list loses diff
		/// in height. For example, a page of 900 and a scroll view of 825 give diff 75. Otherwise
		/// all three controls go back to their baseline frames.
		/// </summary>
		void RefreshRecentProjectsSubPage()
		{
			if (this.openScrollView.Frame.Height < this.recentProjectsPage.Frame.Height)
			{
				var diff = this.recentProjectsPage.Frame.Height - this.openScrollView.Frame.Height;				
				this.recentProjectsListScrollView.Frame = new CGRect(new CGPoint(this.initialRecentListScrollViewLocation.X,
				                                                                 this.initialRecentListScrollViewLocation.Y + diff), 
				                                                                 new CGSize(this.initialRecentListScrollViewSize.Width, this.initialRecentListScrollViewSize.Height - diff));
				this.clearHistoryButton.Frame = new CGRect(new CGPoint(this.initialClearHistoryButtonLocation.X,
				                                                       this.initialClearHistoryButtonLocation.Y + diff), this.clearHistoryButton.Frame.Size);
				this.openUnsavedProjectButton.Frame = new CGRect(new CGPoint(this.initialOpenUnsavedButtonLocation.X,
				                                                           initialClearHistoryButtonLocation.Y + 58), 
				                                                             this.openUnsavedProjectButton.Frame.Size);
			}
			else
			{
				this.clearHistoryButton.Frame = new CGRect(this.initialClearHistoryButtonLocation, this.clearHistoryButton.Frame.Size);				
				this.openUnsavedProjectButton.Frame = new CGRect(this.initialOpenUnsavedButtonLocation,
				                                                               this.openUnsavedProjectButton.Frame.Size);
				this.recentProjectsListScrollView.Frame = new CGRect(this.initialRecentListScrollViewLocation,
				                                                      this.initialRecentListScrollViewSize);
			}
		}

		/// <summary>
		/// Each page matches scrollViewPage's frame and then has its scroll view sized by its own
		/// content height, in points. The open page adjusts its recent-projects subpage after that,
		/// because the adjustment reads openScrollView's new height.
		/// </summary>
		public void SetFrameForCurrentPage () {
			if (CurrentPage != null) {
				CurrentPage.Frame = scrollViewPage.Frame;
				if (CurrentPage == newPage) {					
					RefreshScrollView (newFileScrollView);
				} else if (CurrentPage == exportPage) {
					RefreshScrollSize(exportScrollView, 548);
				} else if (CurrentPage == homePage) {
					RefreshScrollSize(homeScrollView, 752);
				} else if (CurrentPage == importPage) {
					RefreshScrollSize(importScrollView, 457);
				} else if (CurrentPage == openPage) {
					RefreshScrollSize(openScrollView, 825);
					RefreshRecentProjectsSubPage();
				} else if(CurrentPage == accountPage) {
					RefreshScrollSize(accountScrollView, 852);					
                } else if (CurrentPage == printPage) {
					RefreshScrollSize(printScrollView, 340);
				} else if(CurrentPage == sharePage) {
					RefreshScrollSize(shareScrollView, 315);
				} else if(CurrentPage == infoPage) {
					RefreshScrollSize(infoScrollView, 450);
				}
			}
		}

		public BackStageView(NativeHandle handle) : base(handle) {}

		/// <summary>
		/// The share link is turned off only on the Versions screen in a ProjectViewer build
		/// outside the store; in every other case it is enabled. SetShareLinkUI runs after that
		/// because it styles the controls from shareLinkBox.Enabled.
		/// </summary>
		public void BecomeVisible () {
			shareLinkBox.Enabled = MyDocument.mppFile.ActiveViewData.ScreenType != ScreenTypes.Versions || AppDelegate.InStore || !AppDelegate.IsProjectViewer;
			SetShareLinkUI();
			AppDelegate.BackstageOpen = true;
			SetFrameForCurrentPage ();
			upgradeToBusinessButton.Hidden = !CanShowUpgradeToBusinessAd();
			if (!upgradeToBusinessButton.Hidden)
			{
				upgradeToBusinessButton.backgroundColor = NSColor.FromRgb(60, 133, 54);
				SetUpgradeToBusinessAdPosition();
			}

			// Purchase, organization and account information subpages show account state that may have
			// changed while the panel was hidden, so they are refreshed on each show.
			if (CurrentPage == accountPage && UPSHelper.Instance.IsLoggedIn())
			{
				// The account list's data source is treated as TitleAndImageDataSource; a
				// SelectedRow of -1 means nothing is selected, and then no refresh is done.
				var items = (accountList.DataSource as TitleAndImageDataSource).Items;
				if (accountList.SelectedRow != -1)
				{
					// The selected row indexes straight into the data source items, so the list
					// rows and Items must stay in the same order.
					var accType = ((AccountPageItem)items.ElementAt((int)accountList.SelectedRow)).Type;
					if (accType == AccountPageSelection.Purchase ||
						accType == AccountPageSelection.Organization_Information ||
						accType == AccountPageSelection.Account_Information)
					{
						UpdateAccountSubpageInfo(accType, true);
                    }
				}
			}
		}

		/// <summary>
		/// Enabled gives black text at full image opacity, and disabled gives light gray at half
		/// opacity. WantsLayer is set first so the image has a layer whose Opacity can be set.
		/// </summary>
		void SetShareLinkUI()
		{
			var onOff = shareLinkBox.Enabled;
            var txtColor = onOff ? NSColor.Black : NSColor.LightGray;
			shareLinkBox.BorderColor = txtColor;
			shareLinkImage.WantsLayer = true;
			shareLinkImage.Layer.Opacity = shareLinkBox.Enabled ? 1f : 0.5f;
			shareLinkText.TextColor = txtColor;
			shareLinkLabel.TextColor = txtColor;
			shareLinkInfoLabel.TextColor = txtColor;
        }

		/// <summary>
		/// Relayout happens once when a live resize ends, not on each intermediate frame.
		/// </summary>
		public override void ViewDidEndLiveResize () {
			base.ViewDidEndLiveResize ();
			SetFrameForCurrentPage ();
		}
		RecentProjectDataSource recentProjectDataSource;
		bool recentProjectActivated;
		void InitRecentProject () {
			recentProjectDataSource = new RecentProjectDataSource();
			var recentFiles = AppDelegate.getRecentFiles ();
			recentFiles.Reverse ();
			foreach (var recentFile in recentFiles) {
				var localProjectFilePath = recentFile.Item1;

				if (localProjectFilePath.ToLowerInvariant().StartsWith("mppfile=")) {
					localProjectFilePath = localProjectFilePath.Substring("mppfile=".Length);
					var cloudName = localProjectFilePath.Substring(0, localProjectFilePath.IndexOf("://"));
					if (cloudName.ToLowerInvariant().StartsWith("onedrive")) {
						cloudName = cloudName.Substring(0, "onedrive".Length);
					}
					var fileFromType = FileFromType.Computer;
					foreach (var fileFrom in Enum.GetNames(typeof(FileFromType))) {
						if (fileFrom.ToLower() == cloudName.ToLower()) {
							fileFromType = (FileFromType) Enum.Parse(typeof(FileFromType), fileFrom);
							break;
						}
					}
					if (recentFile.Item2 != null) {
						recentProjectDataSource.Items.Add(new RecentProjectItem(recentFile.Item2, recentFile.Item3, recentFile.Item1, fileFromType));
					}
				} else {
					// Other entries are parsed as URLs. File URLs count as ICloud if the path
					// contains the iCloud Drive folder and as Computer otherwise, non-file URLs
					// count as URL, and entries with no last path component are skipped.
					var isInCloudDocsFolder = recentFile.Item3.Contains("/com~apple~CloudDocs/");
					var recentURL = new NSUrl(recentFile.Item3);
					if (recentURL.IsFileUrl) {
						if (recentURL.LastPathComponent != null) {
							recentProjectDataSource.Items.Add(new RecentProjectItem(recentURL.LastPathComponent, recentURL.Path, recentFile.Item3, (isInCloudDocsFolder ? FileFromType.ICloud : FileFromType.Computer)));
						}
					} else if (recentURL.LastPathComponent != null) {
						recentProjectDataSource.Items.Add(new RecentProjectItem(recentURL.LastPathComponent, recentURL.ToString(), recentFile.Item3, FileFromType.URL));
					}
				}
			}
			recentProjectList.DataSource = recentProjectDataSource;
			recentProjectList.Delegate = new RecentProjectDelegate();
			recentProjectList.BackgroundColor = NSColor.Clear;

			// The flag stops repeated InitRecentProject calls from stacking handlers, which would
			// open the same project several times. The lambda reads the recentProjectDataSource
			// field when clicked, so it always indexes the latest list.
			if (!recentProjectActivated) {
				recentProjectActivated = true;
				recentProjectList.Activated += (sender, e) => {
					Tracking.Track_ClickFromBackstage (Tracking.BackstageButtons.Open_Recent);
					if (recentProjectList.SelectedRow < 0) {
						return;
					}
					var recentProject = recentProjectDataSource.Items.ElementAt ((int)recentProjectList.SelectedRow);
					var appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;
					appDelegate.OpenFromUrl (recentProject.ProjectPathToUse, true, null);
				};
			}
		}
		RecentFolderDataSource recentFoldersDataSource;
		List<RecentFolderItem> recents;
		bool recentFolderActivated;
		/// <summary>
		/// Rebuilds the save-as recent folder list; recents keeps the full RecentFolderItem objects
		/// so SaveAsInRecentFolder can map a selected row back to one.
		/// </summary>
		void InitRecentFolders () {
			saveAsRecentFoldersList.BackgroundColor = NSColor.Clear;
			saveAsOtherLocationsButton.Title = MyDocument.GetRibbonText ("kSaveAs_OtherLocations");
			saveAsOtherLocationsLabel.StringValue = MyDocument.GetRibbonText ("kSaveAs_OtherLocationsMac");

			var useRecentlyUsedFolderList = NSUserDefaults.StandardUserDefaults.BoolForKey ("UseRecentlyUsedFolderList");
			var useRecentlyUsedFolderListChanged = NSUserDefaults.StandardUserDefaults.BoolForKey ("UseRecentlyUsedFolderListChangedByUser");
			// NSUserDefaults returns false for a missing key, so the list is on by default: it is
			// off only when the user has explicitly changed the setting to false.
			if (!useRecentlyUsedFolderListChanged && !useRecentlyUsedFolderList) {
				useRecentlyUsedFolderList = true;
            }


			recentFoldersDataSource = new RecentFolderDataSource ();
			recents = AppDelegate.GetRecentFolders (false);
			recents.Reverse();
			if (useRecentlyUsedFolderList) {
                foreach (var recentFolder in recents) {
                    // Cloud folders show the cloud name with the folder name as the second field.
                    // Local folders show the folder name and full path. SaveAsInRecentFolder
                    // relies on this exact field mapping to find the source item.
                    recentFoldersDataSource.Items.Add (new RecentFolderDataItem (recentFolder.CloudName ?? recentFolder.FolderName ?? string.Empty, recentFolder.CloudName != null ? recentFolder.FolderName ?? string.Empty : recentFolder.FolderPath, recentFolder.GetIcon (), recentFolder.IsFromCloud));
                }
            }
			saveAsRecentFoldersList.DataSource = recentFoldersDataSource;
			saveAsRecentFoldersList.Delegate = new RecentFolderDelegate ();

			// Guarded like the recent projects handler, so one click triggers only one save.
			if (!recentFolderActivated) {
				recentFolderActivated = true;
				saveAsRecentFoldersList.Activated += (sender, e) => {
					Tracking.Track_ClickFromBackstage (Tracking.BackstageButtons.Save_As_recent_folders);
					SaveAsInRecentFolder ();
				};
			}
		}

		/// <summary>
		/// In read-only license mode an upgrade dialog is shown, with this method as the retry
		/// callback, so a successful upgrade resumes the save. Dashboard files are refused with a
		/// message.
		/// </summary>
		void SaveAsInRecentFolder() {
			if (AppDelegate.LicenseMode == LicenseModeEnum.READONLY) {
				((AppDelegate)NSApplication.SharedApplication.Delegate).ShowEditorRequiredOrGetStartedDialog(HTrack.Events.HPM_WhyUpgrade_Recents, () => {
					SaveAsInRecentFolder();
				});
				return;
            }
			if (MyDocument.mppFile.IsDashboardFile) {
				ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kDashboard_CannotSave"),NSAlertStyle.Informational);
				return;
            }
			if (saveAsRecentFoldersList.SelectedRow < 0) {
				return;
			}
            var item = recentFoldersDataSource.Items.ElementAt((int)saveAsRecentFoldersList.SelectedRow);
            RecentFolderItem folderToSave = null;
            // Maps the displayed row back to a recents entry. Cloud rows match on cloud name,
            // ignoring case, against the row's FolderName and on folder name against its
            // FolderPath, while local rows match on name and path exactly. If nothing matches,
            // nothing is saved.
            foreach (var recentFolder in recents) {
                if (item.IsFromCloud)
                {
                    if (recentFolder.IsFromCloud &&
                        recentFolder.CloudName.ToLower() == item.FolderName.ToLower() &&
                        recentFolder.FolderName == item.FolderPath)
                    {
                        folderToSave = recentFolder;
                        break;
                    }
                } else
                if (!recentFolder.IsFromCloud && recentFolder.FolderName != null && recentFolder.FolderName == item.FolderName && recentFolder.FolderPath == item.FolderPath) {
                    folderToSave = recentFolder;
					break;
                }
            }
			if (folderToSave != null) 
			{
				if (folderToSave.IsFromCloud)
				{
					var appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;
					// Cloud saves pass the cloud name in lower case; local saves go through the
					// document with the folder path.
					appDelegate.SaveAsToCloud(folderToSave.CloudName.ToLower(), folderToSave.FolderPath);
					return;
				}
				else
                {
                    MyDocument.SaveAsInRecentFolder(folderToSave.FolderPath, null);
                }
			}
		}

		/// <summary>
		/// The order of the Items.Add calls is the order shown in the menu. "Separator" entries use
		/// BackStagePage.None with no page view, and the entries for Save, Close, Options, Billing
		/// and sometimes Share also carry no page view.
		/// </summary>
		public void InitMenu(bool shouldRefreshSelectedPage = true) {
			menu.BackgroundColor = AppDelegate.themeColor;
			var appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;

			dataSource = new MenuListDataSource();

			if (AppDelegate.HPPMode) {
				var homeMenu = new MenuItem(GetText("kFile_Home"), homePage, BackStagePage.Home) { Image = MacUtils.loadImageFromBundle ("Images/TabIcons/homeIcon.png") };
				dataSource.Items.Add(homeMenu);
			}

			// Created in every mode but added only in HPP mode.
			var newMenu = new MenuItem (GetText ("kFile_New"), newPage, BackStagePage.New) { Image = MacUtils.loadImageFromBundle ("Images/TabIcons/newIcon.png") };
			if (AppDelegate.HPPMode) {
				dataSource.Items.Add(newMenu);
			}

			var openMenu = new MenuItem (GetText ("kFile_Open"), openPage, BackStagePage.Open) { Image = MacUtils.loadImageFromBundle ("Images/TabIcons/openIcon.png") };
			dataSource.Items.Add(openMenu);

			dataSource.Items.Add (new MenuItem ("Separator", null, BackStagePage.None));

			var infoMenu = new MenuItem(GetText("kInfo_Status"), infoPage, BackStagePage.Info);
			dataSource.Items.Add(infoMenu);

			if (AppDelegate.HPPMode) {
				dataSource.Items.Add(new MenuItem(GetText("kFile_Save"), null, BackStagePage.Save));
				dataSource.Items.Add(new MenuItem(GetText("kFile_SaveAs"), saveAsPage, BackStagePage.Save_As));
			}

			if (IsSiriAvailableOnCurrentMacosVersion) {
				dataSource.Items.Add(new MenuItem(GetText("kSiriMenuTab"), siriPage, BackStagePage.Siri));
			}

			dataSource.Items.Add (new MenuItem (GetText ("kFRMPrint"), printPage, BackStagePage.Print));

			if (AppDelegate.IsProjectPlan && !AppDelegate.Enterprise) {
				dataSource.Items.Add(new MenuItem(GetText("kFile_Share"), null, BackStagePage.Share));
			} else { 
				dataSource.Items.Add(new MenuItem(GetText("kFile_Share"), sharePage, BackStagePage.Share));
			}
			

			if (AppDelegate.HPPMode) {
				dataSource.Items.Add(new MenuItem(GetText("kImportExport_Import"), importPage, BackStagePage.Import));
				dataSource.Items.Add(new MenuItem(GetText("kExport"), exportPage, BackStagePage.Export));
			} else {
				dataSource.Items.Add(new MenuItem(GetText("kExport"), exportPage, BackStagePage.Export));
				// Outside HPP mode the export scroll view is added to the export page here.
				exportPage.AddSubview(exportScrollView);
			}


			dataSource.Items.Add(new MenuItem(GetText("kFile_Close"), null, BackStagePage.Close));
			dataSource.Items.Add(new MenuItem("Separator", null, BackStagePage.None));

			MenuItem accountMenu;
			// This reads as Enterprise, or ProjectViewer outside the store; either case gets the
			// older account page.
			if (AppDelegate.Enterprise || AppDelegate.IsProjectViewer && !AppDelegate.InStore) {
				accountMenu = new MenuItem(GetText("kFile_Connect"), accountPageOld, BackStagePage.Account) { Image = MacUtils.loadImageFromBundle("Images/TabIcons/accountIcon.png") };
			} else {
				accountMenu = new MenuItem(GetText("kFile_Connect"), accountPage, BackStagePage.Account) { Image = MacUtils.loadImageFromBundle("Images/TabIcons/accountIcon.png") };
			}
			dataSource.Items.Add(accountMenu);

			// The account entry is removed for store ProjectViewer users who hold a valid advanced
			// viewer subscription.
			if (AppDelegate.IsProjectViewer && AppDelegate.InStore && UPSHelper.Instance.IsAdvViewerSubscriptionValid()) {
				dataSource.Items.Remove(accountMenu);
			}

			var optionsMenu = new MenuItem(GetText("kTools_OptionsTitle"), null, BackStagePage.Options) { Image = MacUtils.loadImageFromBundle("Images/TabIcons/optionsIcon.png") };
			dataSource.Items.Add(optionsMenu);

			if (UPSHelper.Instance.ShouldShowBillingTab ())
			{
				var billingMenu = new MenuItem(GetText("kFile_Billing"), null, BackStagePage.Billing) { Image = MacUtils.loadImageFromBundle("Images/TabIcons/billingIcon.png") };
				dataSource.Items.Add(billingMenu);
			}

			var isMppPlusLicValid = appDelegate.MppPlusSubscriptionValid (true);

			// The selection is forced to Open unless in HPP mode with a valid license; passing
			// false for shouldRefreshSelectedPage keeps the current menuSelectedRow.
			if (!AppDelegate.HPPMode || !isMppPlusLicValid) {
				if (shouldRefreshSelectedPage) {
					menuSelectedRow = dataSource.Items.IndexOf (openMenu);
				}
			}

			menu.DataSource = dataSource;
			menu.Delegate = new MenuListDelegate ();

			// SelectPage runs after the data source and delegate are attached.
			SelectPage ();

			// Removing before adding keeps exactly one Menu_Activated subscription however many
			// times InitMenu runs.
			menu.Activated -= Menu_Activated;
			menu.Activated += Menu_Activated;
		}

		int menuSelectedRow;
		MenuListDataSource dataSource;
		TitleAndImageDataSource openFromDataSource;
		TitleAndImageDataSource _saveAsDataSource;
		TitleAndImageDataSource _primarySaveAsDataSource;

		bool inAwakeFromNib;
		TitleAndImageDataSource accountPageLoggedInDataSource;
		TitleAndImageDataSource accountPageLoggedOutDataSource;
		/// <summary>
		/// These are baseline positions for the subscription and organization info controls on the
		/// account page.
		/// </summary>
		CGPoint subInfoUpgrBoxInitialPos;
		CGPoint subInfoUpgrLabelInitialPos;
		CGPoint subInfoUpgrTitleInitialPos;
		CGPoint orgInfoPurchBoxInitialPos;
		CGPoint orgInfoPurchLabelInitialPos;
		CGPoint orgInfoPurchTitleInitialPos;
	}
}
