/*
 * Builds, localizes and wires the application's main menu. At startup AwakeFromNib first sets the
 * license and edit flags through SetLicense and asks for a subscription refresh if the user is
 * logged in. It then copies HPPMode into two feature gates, loads icons and attaches Activated
 * handlers for cloud open and save, templates and new-project commands. Last, it localizes titles,
 * puts the application name into every menu title and hides disabled cloud providers.
 * UpdateSelectView rebuilds the menu at index 1 as a view switcher from a document's left view
 * items. Its errors go through ShowErrorMessage, which alerts only while viewErrorMessageWasShown
 * is false.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Foundation;
using AppKit;
using Newtonsoft.Json;


using ValdeTra.src.support.RiskManagement;
using CylaNex;
using CylaNex.SharedModels;
using Velvario.WebViewCommunication;

using Velvario.KeyValueStore;
using Microsoft.AppCenter.Crashes;

namespace Velvario.ProjectMac
{
    public partial class AppDelegate : NSApplicationDelegate
    {
        #region MenuItems and commands

        /// <summary>
        /// Updates the select view.
        /// </summary>
        /// <param name="document">Document.</param>
        /// <param name="updateTitle">only update the title if true</param>
        public void UpdateSelectView(MyDocument document, bool updateTitle = false)
        {
            // Each step has its own try so the message names the access that failed. A failure in
            // any of the first three steps shows the message and abandons the rest of the update,
            // so the menu can be left with a new title but old items, or cleared but empty.
            try
            {
                // Unhiding the view menu runs even when updateTitle is true, so a title-only
                // refresh also makes the menu visible.
                mainMenu.ItemAt(1).Hidden = false;

            }
            catch (Exception ex)
            {
                string msg = "Exception was thrown in accessing mainMenu.ItemAt(1)\n" + ex.Message;
                ShowErrorMessage(msg);
                return;
            }
            try
            {
                // When mppFile is null the title is left as it was. With updateTitle false the
                // method goes on to clear the submenu, and the mppFile check further down then
                // adds nothing, so the menu ends up empty.
                if (document.mppFile != null)
                {
                    if (document.mppFile.ActiveViewData != null)
                    {
                        // The active view's name is preferred for the title. DefaultViewName is
                        // used only when no view is active. Both names go through the display
                        // mapping, so an active internal "Enhanced Calendar" is titled with the
                        // "Calendar" text.
                        string viewName = GetCorrectDisplayCalendarName(document.mppFile.ActiveViewData.Name, document.mppFile.Lang);
                        mainMenu.ItemAt(1).Submenu.Title = viewName;
                    }
                    else
                    {
                        string viewName = GetCorrectDisplayCalendarName(document.mppFile.DefaultViewName, document.mppFile.Lang);
                        mainMenu.ItemAt(1).Submenu.Title = viewName;
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = "Exception was thrown in accessing document.mppFile.ActiveViewData\n" + ex.Message;
                ShowErrorMessage(msg);
                return;
            }
            // A title-only refresh stops here and keeps the existing items and their handlers.
            if (updateTitle == true) return;
            try
            {
                // The submenu is cleared before it is refilled so repeated calls do not pile up
                // duplicate entries for the same views.
                mainMenu.ItemAt(1).Submenu.RemoveAllItems();
            }
            catch (Exception ex)
            {
                string msg = "Exception was thrown when trying to RemoveAllItems from mainMenu.ItemAt(1).Submenu\n" + ex.Message;
                ShowErrorMessage(msg);
                return;
            }
            try
            {
                if (document.LeftViewItems != null && document.mppFile != null)
                {
                    foreach (MyDocument.LeftViewItem mView in document.LeftViewItems)
                    {
                        // The title shows the display name, but the handler below works with
                        // mView.Name, the internal name. Each closure captures its own document
                        // and mView, so every item stays bound to the document it was built for.
                        NSMenuItem item = new NSMenuItem(GetCorrectDisplayCalendarName(mView.Name, document.mppFile.Lang),
                            (sender, e) =>
                            {
                                // Open popovers are hidden before anything else happens. A
                                // document without a sheet window, or a null captured document,
                                // makes the click do nothing.
                                if (document != null)
                                {
                                    document.HidePopovers();
                                    if (document.WindowForSheet == null) return;
                                }
                                else
                                    return;
                                try
                                {
                                    // The raw view name is compared with the localized "more
                                    // views" text. That one entry opens a dialog instead of
                                    // switching views.
                                    if (mView.Name.Equals(lang.ValueForKey("kView_MoreViews")))
                                    {
                                        // The dialog gets the current screen's view name, so it
                                        // knows which view is active now.
                                        MoreViewsDialog moreViewsDlg = new MoreViewsDialog(document, document.mppFile, document.CurrentScreen.viewName);
                                        moreViewsDlg.showDialog();
                                    }

                                    else
                                        document.SwitchToView(mView.Name, true, ValdeTra.src.support.Tracking.Tracking.SwitchViewTrigger.ApplicationUI);
                                }
                                catch (Exception ex)
                                {
                                    // A failed switch is reported but does not return, because the
                                    // handler has nothing left to do after it.
                                    string msg = "Exception was thrown when trying to SwitchToView\n" + ex.Message;
                                    ShowErrorMessage(msg);
                                }

                            });
                        // The tag is the submenu count before the add, so items get consecutive
                        // tags in list order. For three views the tags are 0, 1 and 2.
                        item.Tag = mainMenu.ItemAt(1).Submenu.Count;
                        mainMenu.ItemAt(1).Submenu.AddItem(item);
                    }

                    // Every item in the submenu is enabled after the loop, not only the ones just
                    // added.
                    foreach (NSMenuItem menuItem in mainMenu.ItemAt(1).Submenu.Items)
                    {
                        menuItem.Enabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = "Exception was thrown in accessing document.LeftViewItems\n" + ex.Message;
                ShowErrorMessage(msg);
            }
        }



        /// <summary>
        /// Gets the correct display calendar name.
        /// </summary>
        /// <returns>The correct display calendar name.</returns>
        /// <param name="viewName">View name.</param>
        /// <param name="lang">Lang.</param>
        public static string GetCorrectDisplayCalendarName(string viewName, ValdeTra.Mpp.Lang lang)
        {
            // Maps internal view names to the names shown in the menu. Internal "Enhanced
            // Calendar" is shown as "Calendar", internal "Calendar" is shown as "MS Calendar", and
            // any other name passes through unchanged. The enhanced case is tested first, so its
            // "Calendar" result is returned at once and never reaches the second test.
            if (viewName == lang.ValueForKey("kView_EnhancedCalendar"))
            {
                return lang.ValueForKey("kView_Calendar");//Calendar
            }
            else if (viewName == lang.ValueForKey("kView_Calendar"))
            {
                return lang.ValueForKey("kView_MSCalendar");//MS Calendar
            }
            return viewName;
        }

        /// <summary>
        /// Gets the correct internal view calendar name.
        /// </summary>
        /// <returns>The correct internal view calendar name.</returns>
        /// <param name="viewName">View name.</param>
        /// <param name="lang">Lang.</param>
        public static string GetCorrectInternalViewCalendarName(string viewName, ValdeTra.Mpp.Lang lang)
        {
            // Reverses the display mapping: "MS Calendar" goes back to internal "Calendar", and
            // "Calendar" goes back to "Enhanced Calendar". The else matters here. Without it, "MS
            // Calendar" would become "Calendar" in the first branch and then "Enhanced Calendar"
            // in the second. Equals is called on viewName, so a null name throws here. The display
            // mapping above uses == and accepts a null name.
            if (viewName.Equals(lang.ValueForKey("kView_MSCalendar")))
            {
                viewName = lang.ValueForKey("kView_Calendar");//Calendar (MS internal calendar)
            }
            else if (viewName.Equals(lang.ValueForKey("kView_Calendar")))
            {
                viewName = lang.ValueForKey("kView_EnhancedCalendar");//Enhanced Calendar
            }
            return viewName;
        }

        /// <summary>
        /// Shows at most one alert per setting of viewErrorMessageWasShown. Later errors are
        /// dropped silently while the flag stays true.
        /// </summary>
        private void ShowErrorMessage(string errorMessage)
        {
            if (!viewErrorMessageWasShown)
            {
                ErrorHandler.ShowMessage(errorMessage, NSAlertStyle.Informational);
                // The flag is set after the alert call, so a message shown once blocks every later
                // view error alert.
                viewErrorMessageWasShown = true;
            }
        }

        /// <summary>
        /// Sets the license according to the Subscription mode
        /// </summary>
        public void SetLicense()
        {

            //first check if enterprise flag is on
            if (Enterprise)
            {   //make this into an enterprise project
                // Enterprise mode grants full editing and returns early, so no subscription or
                // purchase state is checked.
                LicenseMode = LicenseModeEnum.EDIT;
                HPPMode = true;
                ProjectIsEditable = true;
                return;
            }
            //start checking logged in  status..
            //Check if the Team sub is active- if yes then go with Team mode
            if (UPSHelper.Instance.IsTeamSubscriptionValid())
            {
                // The role is compared in upper case, so the match ignores case. A role other than
                // the four listed leaves LicenseMode, HPPMode and ProjectIsEditable as they were
                // before this call.
                switch (UPSHelper.Instance.SubscriptionResponse.Role.ToUpperInvariant())
                {
                    case "EDITOR":
                    case "COLLABORATOR":
                        LicenseMode = LicenseModeEnum.EDIT;
                        HPPMode = true;
                        ProjectIsEditable = true;
                        break;
                    case "VIEWER":
                    case "READ ONLY":
                        // Viewers still get HPPMode and ProjectIsEditable set to true. Only
                        // LicenseMode READONLY tells them apart from editors.
                        LicenseMode = LicenseModeEnum.READONLY;
                        HPPMode = true;
                        ProjectIsEditable = true;
                        break;
                    default:
                        break;
                }

            }
            //Leave this check as the UPS user could open the app 
            //when it's allready logged, and so both personal and team might be null
            else if (UPSHelper.Instance.IsLoggedIn())
            {
                // A logged-in user without a valid team subscription is treated as read-only.
                LicenseMode = LicenseModeEnum.READONLY;
                HPPMode = true;
                ProjectIsEditable = true;
            }
            
            //If he's not logged in then I must check license status
            if (!UPSHelper.Instance.IsLoggedIn())
            {
                // Without a login, only a valid complete editor purchase gives EDIT. Anything else
                // falls back to READONLY.
                if (IsLicenseCompleteEditorPurchaseValid()) LicenseMode = LicenseModeEnum.EDIT; 
                else LicenseMode = LicenseModeEnum.READONLY;
                HPPMode = true;
                ProjectIsEditable = true;
                
            }


        }

        /// <summary>
        /// Hides the controls of every provider that AppConfig disables. For each provider both the
        /// open control and its save-as item are hidden. URL has only an open item. The Activated
        /// handlers check the same flags again, so a hidden item does nothing even if it is
        /// triggered.
        /// </summary>
        void HideDisabledClouds()
        {
            if (!AppConfig.UrlEnabled) openFromUrlMenuItem.Hidden = true;
            if (!AppConfig.BoxEnabled)
            {
                BoxBtn.Hidden = true;
                saveBoxMenuItem.Hidden = true;

            }

            if (!AppConfig.Drive365Enabled)
            {
                openFromDrive365MenuItem.Hidden = true;
                saveDrive365MenuItem.Hidden = true;

            }

            if (!AppConfig.DropboxEnabled)
            {
                DropboxBtn.Hidden = true;
                saveDropboxMenuItem.Hidden = true;
            }
            if (!AppConfig.GoogleDriveEnabled)
            {
                GoogleDriveBtn.Hidden = true;
                saveGoogleMenuItem.Hidden = true;
            }
            if (!AppConfig.ICloudEnabled)
            {
                ICloudDriveBtn.Hidden = true;
                saveICloudMenuItem.Hidden = true;
            }
            if (!AppConfig.OneDriveEnabled)
            {
                OneDriveBtn.Hidden = true;
                saveOnedriveMenuItem.Hidden = true;
            }
            if (!AppConfig.SharePointEnabled)
            {
                SharePointBtn.Hidden = true;
                saveSharepointMenuItem.Hidden = true;
            }
        }

        /// <summary>
        /// Awakes from nib.
        /// </summary>
        public override void AwakeFromNib()
        {
            // The base class handles the nib first, and the outlets used below are then accessed.
            base.AwakeFromNib();

            // The license is set from the subscription state already held. The refresh below is
            // requested after this point.
            SetLicense();

            //if logged in refresh
            if (UPSHelper.Instance.IsLoggedIn())
            {
                // The tracking id is refreshed before the subscription refresh, and only for a
                // user who is already logged in.
                UPSHelper.Instance.RefreshAccountTrackingId();
                //we do run this to make sure we have the correct permissions/status
                UPSHelper.Instance.RefreshSubscriptionFromServer(false, false, true, true);
            }


            //Hide Debug Menubar from customer
            debugMenu.Hidden = true;


            // Editor subscription mode forces HPPMode and editing on after SetLicense. LicenseMode
            // is not changed here.
            if (SubscriptionMode == SubscriptionMode.Editor)
            {
                HPPMode = true;
                ProjectIsEditable = true;
            }

            // Both feature gates copy HPPMode at this point. This method does not update them
            // again if HPPMode changes later.
            ValdeTra.src.support.RiskManagement.RiskManagementSystem.FeatureAvailable = HPPMode;
            Dialogs.ExportToMyCalendar.ExportToMyCalendarDialogController.FeatureAvailable = HPPMode;

            // Open and save entries for the same provider load the same bundle image, so they look
            // alike in both menus.
            openBtn.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Computer.png");
            openFromUrlMenuItem.Image = MacUtils.loadImageFromBundle("Images/Ribbon/URL.png");
            DropboxBtn.Image = MacUtils.loadImageFromBundle("Images/FilePicker/dropbox.png");
            BoxBtn.Image = MacUtils.loadImageFromBundle("Images/FilePicker/box.png");
            OneDriveBtn.Image = MacUtils.loadImageFromBundle("Images/FilePicker/onedrive.png");
            SharePointBtn.Image = MacUtils.loadImageFromBundle("Images/FilePicker/sharepoint.png");
            GoogleDriveBtn.Image = MacUtils.loadImageFromBundle("Images/FilePicker/googledrive.png");
            ICloudDriveBtn.Image = MacUtils.loadImageFromBundle("Images/iclouddrive.png");
            openFromDrive365MenuItem.Image = MacUtils.loadImageFromBundle("Images/FilePicker/drive365.png");
            saveAsMenuItem.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Computer.png");
            saveDropboxMenuItem.Image = MacUtils.loadImageFromBundle("Images/FilePicker/dropbox.png");
            saveBoxMenuItem.Image = MacUtils.loadImageFromBundle("Images/FilePicker/box.png");
            saveOnedriveMenuItem.Image = MacUtils.loadImageFromBundle("Images/FilePicker/onedrive.png");
            saveSharepointMenuItem.Image = MacUtils.loadImageFromBundle("Images/FilePicker/sharepoint.png");
            saveGoogleMenuItem.Image = MacUtils.loadImageFromBundle("Images/FilePicker/googledrive.png");
            saveICloudMenuItem.Image = MacUtils.loadImageFromBundle("Images/iclouddrive.png");
            saveDrive365MenuItem.Image = MacUtils.loadImageFromBundle("Images/FilePicker/drive365.png");

            // Each open handler repeats its provider's AppConfig check and returns without acting
            // when the provider is disabled.
            DropboxBtn.Activated += (sender, e) =>
            {
                if (!AppConfig.DropboxEnabled) return;
                OpenFromCloud("dropbox");
            };
            BoxBtn.Activated += (sender, e) =>
            {
                if (!AppConfig.BoxEnabled) return;
                OpenFromCloud("box");
            };
            OneDriveBtn.Activated += (sender, e) =>
            {
                if (!AppConfig.OneDriveEnabled) return;
                // OneDrive passes OpenFromCloud as a callback to ChooseOneDriveAccount, so opening
                // starts only after an account is picked.
                ChooseOneDriveAccount(OpenFromCloud);
            };
            SharePointBtn.Activated += (sender, e) =>
            {
                if (!AppConfig.SharePointEnabled) return;
                OpenFromCloud("sharepoint");
            };
            GoogleDriveBtn.Activated += (sender, e) =>
            {
                if (!AppConfig.GoogleDriveEnabled) return;
                OpenFromCloud("googledrive");
            };
            openFromDrive365MenuItem.Activated += (sender, e) =>
            {
                if (!AppConfig.Drive365Enabled) return;
                OpenFromCloud("drive365");
            };
            ICloudDriveBtn.Activated += (sender, e) =>
            {
                if (!AppConfig.ICloudEnabled) return;
                OpenFromICloudDrive();
            };
            // Save handlers act only when a current document exists. With none, the click does
            // nothing.
            saveDropboxMenuItem.Activated += (sender, e) =>
            {
                if (!AppConfig.DropboxEnabled) return;
                if (MyDocument.CurrentDocument != null)
                {
                    SaveAsToCloud("dropbox", null);
                }
            };
            saveBoxMenuItem.Activated += (sender, e) =>
            {
                if (!AppConfig.BoxEnabled) return;
                if (MyDocument.CurrentDocument != null)
                {
                    SaveAsToCloud("box", null);
                }
            };
            saveOnedriveMenuItem.Activated += (sender, e) =>
            {
                if (!AppConfig.OneDriveEnabled) return;
                if (MyDocument.CurrentDocument != null)
                {
                    // In read-only mode the OneDrive save first shows the editor-required dialog
                    // with its own tracking event. The account choice then runs as that dialog's
                    // continuation. In edit mode it runs at once. Among the save handlers here,
                    // only OneDrive has this gate.
                    if (LicenseMode == LicenseModeEnum.READONLY)//Trial2020 rules
                    {
                        ((AppDelegate)NSApplication.SharedApplication.Delegate).ShowEditorRequiredOrGetStartedDialog
                                (VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_SaveAsOneDrive_Backstage, () =>
                                {
                                    ChooseOneDriveAccount(SaveAsToCloud);
                                });
                    }
                    else ChooseOneDriveAccount(SaveAsToCloud);
                }
            };
            saveSharepointMenuItem.Activated += (sender, e) =>
            {
                if (!AppConfig.SharePointEnabled) return;
                if (MyDocument.CurrentDocument != null)
                {
                    SaveAsToCloud("sharepoint", null);
                }
            };
            saveGoogleMenuItem.Activated += (sender, e) =>
            {
                if (!AppConfig.GoogleDriveEnabled) return;
                if (MyDocument.CurrentDocument != null)
                {
                    SaveAsToCloud("googledrive", null);
                }
            };
            saveDrive365MenuItem.Activated += (sender, e) =>
            {
                if (!AppConfig.Drive365Enabled) return;
                if (MyDocument.CurrentDocument != null)
                {
                    SaveAsToCloud("drive365", null);
                }
            };
            saveICloudMenuItem.Activated += (sender, e) =>
            {
                if (!AppConfig.ICloudEnabled) return;
                if (MyDocument.CurrentDocument != null)
                {
                    SaveAsToICloudDrive();
                }
            };
            // The backstage of the current document is closed before the unsaved project opens.
            // That step is skipped when there is no document.
            openUnsavedProjectMenuItem.Activated += (sender, e) =>
            {
                if (MyDocument.CurrentDocument != null)
                {
                    MyDocument.CurrentDocument.CloseBackStage();
                }
                OpenUnsavedProject();
            };
            newFromExistingMenuItem.Activated += (sender, e) =>
            {
                // The backstage click is tracked before the action, so it is recorded even if
                // opening fails.
                ValdeTra.src.support.Tracking.Tracking.Track_ClickFromBackstage(ValdeTra.src.support.Tracking.Tracking.BackstageButtons.New_Existing);
                ((AppDelegate)NSApplication.SharedApplication.Delegate).OpenNewFromExisting();
            };
            newFromExcelMenuItem.Activated += (sender, e) =>
            {
                // New-from-Excel needs a current document that has the newProject right. When
                // either is missing, nothing is tracked or opened.
                if (MyDocument.CurrentDocument != null && MyDocument.CurrentDocument.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.newProject))
                {
                    ValdeTra.src.support.Tracking.Tracking.Track_ClickFromBackstage(ValdeTra.src.support.Tracking.Tracking.BackstageButtons.NewFromExcel);
                    ((AppDelegate)NSApplication.SharedApplication.Delegate).OpenExcelCSVFiles(MyDocument.CurrentDocument);
                }
            };
            // Templates are opened by literal English names. These names do not depend on the
            // localized titles set later in ChangeLanguageForMenuItems.
            newFromComercialMenuItem.Activated += (sender, e) =>
            {
                ValdeTra.src.support.Tracking.Tracking.Track_ClickFromBackstage(ValdeTra.src.support.Tracking.Tracking.BackstageButtons.New_Construction);
                ((AppDelegate)NSApplication.SharedApplication.Delegate).OpenTemplateMpp("Commercial Construction");
            };
            newFromAnnualMenuItem.Activated += (sender, e) =>
            {
                ValdeTra.src.support.Tracking.Tracking.Track_ClickFromBackstage(ValdeTra.src.support.Tracking.Tracking.BackstageButtons.New_AnnualReport);
                ((AppDelegate)NSApplication.SharedApplication.Delegate).OpenTemplateMpp("Annual Report Preparation");
            };
            newFromCustomerMenuItem.Activated += (sender, e) =>
            {
                ValdeTra.src.support.Tracking.Tracking.Track_ClickFromBackstage(ValdeTra.src.support.Tracking.Tracking.BackstageButtons.New_Customer);
                ((AppDelegate)NSApplication.SharedApplication.Delegate).OpenTemplateMpp("Customer Service");
            };
            newFromMarketMenuItem.Activated += (sender, e) =>
            {
                ValdeTra.src.support.Tracking.Tracking.Track_ClickFromBackstage(ValdeTra.src.support.Tracking.Tracking.BackstageButtons.New_Market);
                ((AppDelegate)NSApplication.SharedApplication.Delegate).OpenTemplateMpp("Market Research Schedule");
            };
            newFromMergerMenuItem.Activated += (sender, e) =>
            {
                ValdeTra.src.support.Tracking.Tracking.Track_ClickFromBackstage(ValdeTra.src.support.Tracking.Tracking.BackstageButtons.New_Merger);
                ((AppDelegate)NSApplication.SharedApplication.Delegate).OpenTemplateMpp("Merger or Acquisition Evaluation");
            };
            newFromBusinessMenuItem.Activated += (sender, e) =>
            {
                ValdeTra.src.support.Tracking.Tracking.Track_ClickFromBackstage(ValdeTra.src.support.Tracking.Tracking.BackstageButtons.New_BusinessPlan);
                ((AppDelegate)NSApplication.SharedApplication.Delegate).OpenTemplateMpp("New Business Plan");
            };
            newFromSoftwareMenuItem.Activated += (sender, e) =>
            {
                ValdeTra.src.support.Tracking.Tracking.Track_ClickFromBackstage(ValdeTra.src.support.Tracking.Tracking.BackstageButtons.New_Software);
                ((AppDelegate)NSApplication.SharedApplication.Delegate).OpenTemplateMpp("Software Development Plan");
            };
            newFromTrainingMenuItem.Activated += (sender, e) =>
            {
                ValdeTra.src.support.Tracking.Tracking.Track_ClickFromBackstage(ValdeTra.src.support.Tracking.Tracking.BackstageButtons.New_Training);
                ((AppDelegate)NSApplication.SharedApplication.Delegate).OpenTemplateMpp("Training rollout initiative and plan");
            };
            newFromManagMenuItem.Activated += (sender, e) =>
            {
                ValdeTra.src.support.Tracking.Tracking.Track_ClickFromBackstage(ValdeTra.src.support.Tracking.Tracking.BackstageButtons.New_Management);
                ((AppDelegate)NSApplication.SharedApplication.Delegate).OpenTemplateMpp("Project management institute process");
            };
            newFromStagegateMenuItem.Activated += (sender, e) =>
            {
                ValdeTra.src.support.Tracking.Tracking.Track_ClickFromBackstage(ValdeTra.src.support.Tracking.Tracking.BackstageButtons.New_Stagegate);
                ((AppDelegate)NSApplication.SharedApplication.Delegate).OpenTemplateMpp("Stage-Gate Process");
            };
            newFromResidentialMenuItem.Activated += (sender, e) =>
            {
                ValdeTra.src.support.Tracking.Tracking.Track_ClickFromBackstage(ValdeTra.src.support.Tracking.Tracking.BackstageButtons.New_Residential);
                ((AppDelegate)NSApplication.SharedApplication.Delegate).OpenTemplateMpp("Residential Construction");
            };
            newFromPmoMenuItem.Activated += (sender, e) =>
            {
                ValdeTra.src.support.Tracking.Tracking.Track_ClickFromBackstage(ValdeTra.src.support.Tracking.Tracking.BackstageButtons.New_PMO);
                ((AppDelegate)NSApplication.SharedApplication.Delegate).OpenTemplateMpp("New PMO");
            };
            newFromScrumMenuItem.Activated += (sender, e) =>
            {
                ValdeTra.src.support.Tracking.Tracking.Track_ClickFromBackstage(ValdeTra.src.support.Tracking.Tracking.BackstageButtons.New_Scrum);
                // Methodology is a shared field set before OpenNewMpp is called, so it is already
                // in place when the new project opens. Scrum, Kanban and Waterfall each set it,
                // and Waterfall uses None.
                Methodology = ValdeTra.Mpp.MPPFile.AgileMethodologies.Scrum;
                ((AppDelegate)NSApplication.SharedApplication.Delegate).OpenNewMpp();
            };
            newFromKanbanMenuItem.Activated += (sender, e) =>
            {
                ValdeTra.src.support.Tracking.Tracking.Track_ClickFromBackstage(ValdeTra.src.support.Tracking.Tracking.BackstageButtons.New_Kanban);
                Methodology = ValdeTra.Mpp.MPPFile.AgileMethodologies.Kanban;
                ((AppDelegate)NSApplication.SharedApplication.Delegate).OpenNewMpp();
            };
            newFromWaterfallMenuItem.Activated += (sender, e) =>
            {
                ValdeTra.src.support.Tracking.Tracking.Track_ClickFromBackstage(ValdeTra.src.support.Tracking.Tracking.BackstageButtons.New_Waterfall);
                Methodology = ValdeTra.Mpp.MPPFile.AgileMethodologies.None;
                ((AppDelegate)NSApplication.SharedApplication.Delegate).OpenNewMpp();
            };
            // Titles are localized first. The application name is then replaced across the menu
            // tree, and hiding disabled clouds comes last.
            ChangeLanguageForMenuItems();
            ChangeInMenuApplicationName();
            HideDisabledClouds();
        }

        /// <summary>
        /// Changes the language for menu items.
        /// </summary>
        private void ChangeLanguageForMenuItems()
        {
            // English keeps the titles from the nib. Every other language replaces them with
            // ribbon texts.
            if (lang.ShortLanguage != "En")
            {
                // The About title adds the application name after the localized About text.
                aboutMenuItem.Title = $"{MyDocument.GetRibbonText("kHelp_About")} {ApplicationName}";
                optionsMenuItem.Title = MyDocument.GetRibbonText("kTools_OptionsTitle");
                fileMenu.Title = MyDocument.GetRibbonText("kFile");
                newMenuItem.Title = MyDocument.GetRibbonText("kFile_New");
                openFromMenuItem.Title = MyDocument.GetRibbonText("kOpenFrom");
                // Some titles are joined from two ribbon texts with a space, such as Open plus
                // Recent.
                openRecentMenuItem.Title = MyDocument.GetRibbonText("kFile_Open") + " " + MyDocument.GetRibbonText("kFile_Recent");
                saveToRecentMenuItem.Title = MyDocument.GetRibbonText("kSaveAs_SaveAsToRecent");
                openSampleMPPMenuItem.Title = MyDocument.GetRibbonText("kFile_Open") + " " + MyDocument.GetRibbonText("kSampleProject");
                exportToMenuItem.Title = MyDocument.GetRibbonText("kFile_Mac_ExportTo");
                importFromMenuItem.Title = MyDocument.GetRibbonText("kFile_Mac_ImportFrom");
                exportToImageMenuItem.Title = MyDocument.GetRibbonText("kFile_Mac_Image");
                shareMenuItem.Title = MyDocument.GetRibbonText("kFile_Share");
                sendAsAttachmentMenuItem.Title = MyDocument.GetRibbonText("kFile_Share_Email_Attachment");
                emailLinkMenuItem.Title = MyDocument.GetRibbonText("kFile_EmailLink");
                shareLinkMenuItem.Title = MyDocument.GetRibbonText("kFile_ShareLink");
                shareWithTeamMenuItem.Title = MyDocument.GetRibbonText("kFile_Share_Line1");
                projectInfoMenuItem.Title = MyDocument.GetRibbonText("kProject_Information");
                closeMenuItem.Title = MyDocument.GetRibbonText("kFile_Close");
                saveMenuItem.Title = MyDocument.GetRibbonText("kFile_Save");
                saveAsToMenuItem.Title = MyDocument.GetRibbonText("kFile_SaveAs");
                pageSetupMenuItem.Title = MyDocument.GetRibbonText("kFRMPageSetup_PageSetup");
                printMenuItem.Title = MyDocument.GetRibbonText("kFile_Print");
                infoMenuItem.Title = MyDocument.GetRibbonItemText("kInfo_Status", 15);
                accountMenuItem.Title = MyDocument.GetRibbonItemText("kFile_Connect", 15);
                optionsFileMenuItem.Title = MyDocument.GetRibbonItemText("kFile_Options", 15);
                editMenu.Title = MyDocument.GetRibbonText("kEdit");
                undoMenuItem.Title = MyDocument.GetRibbonText("kEdit_Undo");
                redoMenuItem.Title = MyDocument.GetRibbonText("kEdit_Redo");
                cutMenuItem.Title = MyDocument.GetRibbonText("kEdit_Cut");
                copyMenuItem.Title = MyDocument.GetRibbonText("kEdit_Copy");
                pasteMenuItem.Title = MyDocument.GetRibbonText("kEdit_Paste");
                deleteMenuItem.Title = MyDocument.GetRibbonText("kDelete");
                insertMenuItem.Title = MyDocument.GetRibbonText("kInsert");
                selectAllMenuItem.Title = MyDocument.GetRibbonText("kEdit_SelectAll");
                findTaskMenuItem.Title = MyDocument.GetRibbonText("kTask_Find");
                replaceMenuItem.Title = MyDocument.GetRibbonText("kReplace");
                fillMenuItem.Title = MyDocument.GetRibbonText("kFill");
                fillDownMenuItem.Title = MyDocument.GetRibbonText("kFill_Down");
                fillUpMenuItem.Title = MyDocument.GetRibbonText("kFill_Up");
                outdentMenuItem.Title = MyDocument.GetRibbonText("kProject_Outline_Outdent");
                indentMenuItem.Title = MyDocument.GetRibbonText("kProject_Outline_Indent");

                viewMenu.Title = MyDocument.GetRibbonText("kView");
                insertColumnMenuItem.Title = MyDocument.GetRibbonText("kFRMInsertColumn_InsertColumn");
                hideColumnMenuItem.Title = MyDocument.GetRibbonText("kFRMInsertColumn_HideColumn");
                sortMenuItem.Title = MyDocument.GetRibbonText("kProject_Sort");
                filterMenuItem.Title = MyDocument.GetRibbonText("kFRMFilter");
                tableMenuItem.Title = MyDocument.GetRibbonText("kTable");
                timescaleMenuItem.Title = MyDocument.GetRibbonText("kFRMTimescale");
                reportMenu.Title = MyDocument.GetRibbonText("kView_Reports");
                compareMenuItem.Title = MyDocument.GetRibbonItemText("kReports_Compare", 15);
                dashboardMenuItem.Title = MyDocument.GetRibbonItemText("kReports_Dashboard", 15);
                overviewReportMenuItem.Title = MyDocument.GetRibbonItemText("kFRMReports_Overview", 15);
                currentActivitiesReportMenuItem.Title = MyDocument.GetRibbonItemText("kFRMReports_CurrentActivities", 15);
                costsReportMenuItem.Title = MyDocument.GetRibbonItemText("kFRMReports_Costs", 15);
                assignmentsReportMenuItem.Title = MyDocument.GetRibbonItemText("kFRMReports_Assignments", 15);
                workloadReportMenuItem.Title = MyDocument.GetRibbonItemText("kFRMReports_Workload", 15);
                customReportMenuItem.Title = MyDocument.GetRibbonItemText("kFRMReports_Custom", 15);
                riskReportMenuItem.Title = MyDocument.GetRibbonItemText("kRiskMngRisk", 15);
                visualReportsMenuItem.Title = MyDocument.GetRibbonItemText("kVisualReports", 15);
                userActivityMenuItem.Title = MyDocument.GetRibbonItemText("kUserActivity_Title", 15);
                helpMenu.Title = MyDocument.GetRibbonItemText("kHelp", 15);
                aboutHelpMenuItem.Title = MyDocument.GetRibbonItemText("kFRMAbout", 15);
                // The help title puts the application name before the localized help text.
                projectHelpMenuItem.Title = $"{ApplicationName} {MyDocument.GetRibbonItemText("kHelp", 15)}";
                // Task and resource information share one item, so its title joins both texts with
                // a slash.
                taskResInformationMenuItem.Title = MyDocument.GetRibbonItemText("kProject_TaskInfo", 15)
                                        + "/" + MyDocument.GetRibbonItemText("kProject_ResInfo", 15);
                assignResourcesMenuItem.Title = MyDocument.GetRibbonItemText("kTools_AssignResources", 15);
                linkTasksMenuItem.Title = MyDocument.GetRibbonItemText("kEdit_LinkTasks", 15);
                unlinkTaskMenuItem.Title = MyDocument.GetRibbonItemText("kEdit_UnlinkTasks", 15);
                goToMenuItem.Title = MyDocument.GetRibbonItemText("kEdit_GoTo", 15);
                openUnsavedProjectMenuItem.Title = MyDocument.GetRibbonItemText("kAutosave_Open", 15);

                blankProjectMenuItem.Title = MyDocument.GetRibbonText("kFile_New_Blank");
                newFromExistingMenuItem.Title = MyDocument.GetRibbonText("kFile_New_Existing");
                newFromExcelMenuItem.Title = MyDocument.GetRibbonText("kImportExcel_NewFromExcel");

                // Template titles use numbered keys. Their order matches the template names the
                // Activated handlers pass to OpenTemplateMpp.
                newFromComercialMenuItem.Title = MyDocument.GetRibbonText("kFile_New_Template");//Commercial Construction
                newFromAnnualMenuItem.Title = MyDocument.GetRibbonText("kFile_New_Template2");//Annual Report Preparation
                newFromCustomerMenuItem.Title = MyDocument.GetRibbonText("kFile_New_Template3");//Customer Service
                newFromMarketMenuItem.Title = MyDocument.GetRibbonText("kFile_New_Template4");//Market Research Schedule
                newFromMergerMenuItem.Title = MyDocument.GetRibbonText("kFile_New_Template5");//Merger or Acquisition Evaluation
                newFromBusinessMenuItem.Title = MyDocument.GetRibbonText("kFile_New_Template6");//New Business Plan
                newFromSoftwareMenuItem.Title = MyDocument.GetRibbonText("kFile_New_Template7");//Software Development Plan
                newFromTrainingMenuItem.Title = MyDocument.GetRibbonText("kFile_New_Template8");//Training rollout initiative and plan
                newFromManagMenuItem.Title = MyDocument.GetRibbonText("kFile_New_Template9");//Project management institute process
                newFromStagegateMenuItem.Title = MyDocument.GetRibbonText("kFile_New_Template10");//Stage-Gate Process
                newFromResidentialMenuItem.Title = MyDocument.GetRibbonText("kFile_New_Template11");//Residential Construction
                newFromPmoMenuItem.Title = MyDocument.GetRibbonText("kFile_New_Template12");//New PMO

                // The agile items get their own keys, and Waterfall is among them even though it
                // sets Methodology to None.
                newFromScrumMenuItem.Title = MyDocument.GetRibbonText("kAgileScrumProject");
                newFromKanbanMenuItem.Title = MyDocument.GetRibbonText("kAgileKanbanProject");
                newFromWaterfallMenuItem.Title = MyDocument.GetRibbonText("kAgileWaterfallProject");
            }
            // The register title is set outside the language check, so English menus get it too.
            registerMenuItem.Title = MyDocument.GetRibbonItemText("kHelp_Register", 15);
        }

        /// <summary>
        /// Walks every item in the menu tree depth-first with an explicit stack, including nested
        /// submenus. Each top-level item is pushed, then its descendants are pushed and popped
        /// until the stack empties. Items under File, for example, are handled in reverse order of
        /// their position. The order does not matter because each title is changed on its own.
        /// </summary>
        private void ChangeInMenuApplicationName()
        {
            Stack<NSMenuItem> menuItems = new Stack<NSMenuItem>();
            for (int i = 0; i < mainMenu.Count; i++)
            {
                NSMenuItem item = mainMenu.ItemAt(i);
                menuItems.Push(item);
                while (menuItems.Count > 0)
                {
                    NSMenuItem itemToChange = menuItems.Pop();
                    // Only the literal product text is replaced by ApplicationName. Titles without
                    // that text stay the same.
                    itemToChange.Title = itemToChange.Title.Replace("Project Viewer 365", ApplicationName);
                    if (itemToChange.HasSubmenu)
                    {
                        // Every child of a submenu is pushed so the loop above also visits deeper
                        // levels.
                        for (int j = 0; j < itemToChange.Submenu.Count; j++)
                        {
                            menuItems.Push(itemToChange.Submenu.ItemAt(j));
                        }
                    }
                }
            }
        }
        #endregion
    }
}
