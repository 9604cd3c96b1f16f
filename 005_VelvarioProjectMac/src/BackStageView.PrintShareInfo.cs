/*
 * Fills the backstage Print, Siri, Share and Info panels with localized text from GetText and
 * bundled images, and attaches the click handlers for their boxes. AwakeFromNib drives the setup:
 * it saves a few original frames, calls each Init method in a fixed order with inAwakeFromNib set,
 * and calls InitSiri only when IsSiriAvailableOnCurrentMacosVersion is true. Most handlers follow
 * the same path: log a backstage click through Tracking, close the backstage on MyDocument, then
 * hand off to MyDocument, the AppDelegate or a dialog. InitSiri sizes a label from
 * initialOpenProjectBoxLabelFrame, so that frame must be saved before InitSiri runs.
 */
using System;
using System.Drawing;
using AppKit;
using Foundation;
using CoreGraphics;
using CoreText;
using Velvario.ProjectMac;
using ValdeTra;
using Exceptionless;
using Newtonsoft.Json;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Net.Mail;
using SolroTro;
using SolroTro.Funks;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;
using AppCenter = Microsoft.AppCenter.AppCenter;
using Analytics = Microsoft.AppCenter.Analytics.Analytics;
using Crashes = Microsoft.AppCenter.Crashes.Crashes;
using OutlineView = AppKit.NSOutlineView;
using AlveTra;
using Mpp = ValdeTra.Mpp;

namespace Velvario.ProjectMac
{
    public partial class BackStageView : NSView
    {
        /// <summary>
        /// Sets up the Print, Page Setup and Print Preview entries, each with a label, a page
        /// title, a description line, an icon and a box handler.
        /// </summary>
        private void InitPrint()
        {
            //My Document
            printLabel.StringValue = GetText("kFRMPrint");

            //Print backstage page
            printPageTitle.StringValue = GetText("kFRMPrint");
            printPageLabel.StringValue = GetText("kFRMPrintLine1");
            printImage.Image = MacUtils.loadImageFromBundle(@"Images/Ribbon/Print.png");
            // The static PrintEventType is set just before AppDelegate.Print is called. The
            // preview box below calls the same Print method, and the two handlers differ only in
            // their tracking button and the event value they set.
            printBox.Activated += () =>
            {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Print);
                MyDocument.CloseBackStage();
                AppDelegate.PrintEventType = HTrack.Events.HPM_WhyUpgrade_Print;
                (NSApplication.SharedApplication.Delegate as AppDelegate).Print();
            };

            //My Document
            pageSetupLabel.StringValue = GetText("kFRMPageSetup_PageSetup");

            //Print backstage page
            printPageSetupTitle.StringValue = GetText("kFRMPageSetup_PageSetup");
            printPageSetupLabel.StringValue = GetText("kFRMPageSetup_PageSetupLine1");
            pageSetupImage.Image = MacUtils.loadImageFromBundle(@"Images/Ribbon/PageSetup.png");
            // Page setup does not go through AppDelegate. It opens MyDocument's page setup on the
            // View tab after the backstage has closed.
            pageSetupBox.Activated += () =>
            {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.PageSetup);
                MyDocument.CloseBackStage();
                MyDocument.ShowPageSetup(false, PageSetupTabs.View);
            };

            //My document
            previewLabel.StringValue = GetText("kFRMPageSetup_PrintPreview");

            //Print backstage page
            printPagePreviewTitle.StringValue = GetText("kFRMPageSetup_PrintPreview");
            printPagePreviewLabel.StringValue = GetText("kFRMPageSetup_PrintPreviewLine1");
            previewImage.Image = MacUtils.loadImageFromBundle(@"Images/Ribbon/PrintPreview.png");
            // Same sequence as the print handler, but with the preview tracking button and the
            // preview event type.
            previewBox.Activated += () =>
            {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.PrintPreview);
                MyDocument.CloseBackStage();
                AppDelegate.PrintEventType = HTrack.Events.HPM_WhyUpgrade_PrintPreview;
                (NSApplication.SharedApplication.Delegate as AppDelegate).Print();
            };
        }

        /// <summary>
        /// Runs only when AwakeFromNib finds Siri available. It sets up two shortcut boxes, a
        /// justified info text and a help link button.
        /// </summary>
        private void InitSiri()
        {
            openProjectShortcutBoxLabel.StringValue = GetText("kOpenProjectShortcutButton");
            openProjectShortcutLabel.StringValue = GetText("kOpenProjectShortcut");
            openProjectShortcutInfoLabel.StringValue = GetText("kOpenProjectShortcutInfoLabel");
            openProjectShortcutImage.Image = MacUtils.loadImageFromBundle(@"Images/Siri/OpenProject.png");
            // Each activation creates a new AddSiriShortcutController for the open-project
            // shortcut. The creation event is tracked after the add action is requested.
            openProjectShortcutAttachedBox.Activated += 
                () =>
                {
                    new AddSiriShortcutController().AddToSiriButtonAction(AddSiriShortcutController.SiriShortcuts.OpenProject);
                    HTrack.TrackEvent(HTrack.Events.HPM_OpenProjectShortcutCreate);
                };

            // Compares the localized text's natural width with the frame saved in AwakeFromNib,
            // not with the current frame. The result therefore does not depend on any earlier
            // resize of this label.
            var openProjLabelRequireMoreSpace = openProjectShortcutBoxLabel.IntrinsicContentSize.Width > initialOpenProjectBoxLabelFrame.Width;
            // Text that is too wide stops scrolling within one line and wraps instead, so it needs
            // the taller frame set next.
            openProjectShortcutBoxLabel.Cell.Scrollable = !openProjLabelRequireMoreSpace;
            openProjectShortcutBoxLabel.Cell.Wraps = openProjLabelRequireMoreSpace;
            // The frame is always rebuilt from the saved original. With a saved frame (x, 100,
            // 120, 20) and overflowing text, it becomes (x, 93, 120, 38): Y drops by 7, height
            // grows by 18 and width stays the same. Text that fits restores the original frame.
            openProjectShortcutBoxLabel.Frame = new CGRect(initialOpenProjectBoxLabelFrame.X, initialOpenProjectBoxLabelFrame.Y - (openProjLabelRequireMoreSpace ? 7 : 0), initialOpenProjectBoxLabelFrame.Width, initialOpenProjectBoxLabelFrame.Height + (openProjLabelRequireMoreSpace ? 18 : 0));
            
            showProjectStatusShortcutBoxLabel.StringValue = GetText("kShowStatusShortcutButton");
            showProjectStatusShortcutLabel.StringValue = GetText("kShowProjectStatusShortcut");
            showProjectStatusShortcutInfoLabel.StringValue = GetText("kShowStatusShortcutInfoLabel");
            showProjectStatusShortcutImage.Image = MacUtils.loadImageFromBundle(@"Images/Siri/ShowProjectStatus.png");
            // Same pattern as the open-project box: a new controller for the status shortcut, then
            // its own tracking event.
            showProjectStatusShortcutAttachedBox.Activated +=
                () => 
                {
                    new AddSiriShortcutController().AddToSiriButtonAction(AddSiriShortcutController.SiriShortcuts.ShowProjectStatus);
                    HTrack.TrackEvent(HTrack.Events.HPM_ShowProjectStatusShortcutCreate);
                };

            siriShortcutsInfoLabel.StringValue = GetText("kShortcutsInfoLabelForIOS15");
            // A chained assignment gives all three info labels justified alignment.
            siriShortcutsInfoLabel.Alignment = showProjectStatusShortcutInfoLabel.Alignment = openProjectShortcutInfoLabel.Alignment = NSTextAlignment.Justified;

            siriAskHelpLabel.StringValue = GetText("kNeedSiriShHelpLabelClick");
            // Shrinks the help label to its text width plus 3 and keeps its position and height.
            // This frame is then used to place the link button beside it.
            siriAskHelpLabel.Frame = new CGRect(siriAskHelpLabel.Frame.X, siriAskHelpLabel.Frame.Y, siriAskHelpLabel.IntrinsicContentSize.Width + 3, siriAskHelpLabel.Frame.Height);
            // The button starts 1 point after the label's right edge and sits 1 point lower in Y.
            // Example: label X 20 with an intrinsic width of 100 gives a label width of 103 and a
            // button X of 124. The button width is its intrinsic width minus 2.
            siriTapHereButton.Frame = new CGRect(siriAskHelpLabel.Frame.X + siriAskHelpLabel.Frame.Width + 1, siriTapHereButton.Frame.Y + 1, siriTapHereButton.IntrinsicContentSize.Width - 2, siriTapHereButton.Frame.Height);
            // The range spans the whole localized string, so the attributes added below cover
            // every character. The same key is looked up again on the next line, which keeps the
            // range length and the text in step.
            var attrRange = new NSRange(0, AppDelegate.lang.ValueForKey("kShortcutHelpHereBtn").Length);
            var attrTitle = new NSMutableAttributedString(AppDelegate.lang.ValueForKey("kShortcutHelpHereBtn"));
            // A thick underline and the system link color make the button title look like a
            // hyperlink.
            attrTitle.AddAttribute(CTStringAttributeKey.UnderlineStyle, NSNumber.FromInt32((int)(NSUnderlineStyle.Thick)), attrRange);
            attrTitle.AddAttribute(CTStringAttributeKey.ForegroundColor, NSColor.Link, attrRange);
            siriTapHereButton.AttributedTitle = attrTitle;
            // Opens the Siri FAQ address supplied by ExternalFunkLinkBuilder.
            siriTapHereButton.Activated += (s, e) =>
            {
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(ExternalFunkLinkBuilder.FunkId.HPMAC_SIRI_FAQ));
            };
        }

        /// <summary>
        /// Sets up the three share options: email with attachment, email a link, and share link. It
        /// also sets the small lock icon.
        /// </summary>
        private void InitShare()
        {
            // Email
            sendAsAttachText.StringValue = GetText("kFile_Share_Email_Attachment");
            sendAsAttachImage.Image = MacUtils.loadImageFromBundle(@"Images/Ribbon/Team/Email.png");
            // Unlike the other boxes, the email handlers log no backstage tracking click. They
            // only close the backstage and start the email.
            sendAsAttachBox.Activated += () =>
            {
                MyDocument.CloseBackStage();
                MyDocument.SendEmailWithAttachment();
            };

            emailLabel.StringValue = GetText("kFile_Share_Email");
            emailInfoLabel.StringValue = GetText("kFile_Share_Email_Info");

            // Email link
            emailLinkText.StringValue = GetText("kFile_EmailLink");
            emailLinkImage.Image = MacUtils.loadImageFromBundle(@"Images/Ribbon/Team/EmailLink.png");
            // Closes the backstage first, then asks MyDocument to compose the link email.
            emailLinkBox.Activated += () =>
            {
                MyDocument.CloseBackStage();
                MyDocument.SendEmailLink();
            };

            emailLinkLabel.StringValue = GetText("kFile_EmailLink");
            emailLinkInfoLabel.StringValue = GetText("kFile_Share_EmailLink_Line1");

            // Share Link
            shareLinkText.StringValue = GetText("kFile_ShareLink");
            shareLinkImage.Image = MacUtils.loadImageFromBundle(@"Images/Ribbon/Team/ShareLink.png");
            // Shows a chooser only when both conditions hold: the build is not Enterprise and the
            // active view is a team screen. In every other case the project link is shared
            // directly.
            shareLinkBox.Activated += () =>
            {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ShareLink);

                if (!AlveTra.Global.Enterprise && MyDocument.mppFile.ActiveViewData.ScreenType == Mpp.ScreenTypes.TEAM)
                {
                    // Share team planner view
                    ShareTypeChooser shareChooser = new ShareTypeChooser();
                    // ResultShareType is read right after ShowDialog returns, and the next
                    // branches act on that value.
                    shareChooser.ShowDialog();

                    // A result of None does nothing: the backstage stays open and the menu
                    // selection is kept.
                    if (shareChooser.ResultShareType == ShareTypeChooser.ShareTypes.None)
                    {
                        // Dialog result None
                    }
                    else if (shareChooser.ResultShareType == ShareTypeChooser.ShareTypes.Project)
                    {
                        // Share project
                        MyDocument.CloseBackStage();
                        // The Share_Backstage event is passed to ShareLink, the same value the
                        // non-team branch below uses.
                        MyDocument.ShareLink(HTrack.Events.HPM_WhyUpgrade_Share_Backstage);
                        // The menu selection is cleared after the backstage closes, in both share
                        // branches.
                        menu.DeselectAll(this);
                    }
                    else if (shareChooser.ResultShareType == ShareTypeChooser.ShareTypes.View)
                    {
                        // Share team planner view
                        MyDocument.CloseBackStage();
                        // The View choice opens the share-view dialog instead of sharing the whole
                        // project.
                        MyDocument.ShowShareViewDialog();
                        menu.DeselectAll(this);
                    }
                }
                else
                {
                    // Share project
                    MyDocument.CloseBackStage();
                    // Same as the Project choice above, reached without showing the chooser.
                    MyDocument.ShareLink(HTrack.Events.HPM_WhyUpgrade_Share_Backstage);
                    menu.DeselectAll(this);
                }
            };

            shareLinkLabel.StringValue = GetText("kFile_ShareLink");
            shareLinkInfoLabel.StringValue = GetText("kFile_Share_ShareLink_Line1");

            // Builds a new 16x16 NSImage from the bundled lock image's CGImage.
            shareLockImage.Image = new NSImage(MacUtils.loadImageFromBundle(@"Images/lock.png").CGImage, new CGSize(16, 16));
        }

        /// <summary>
        /// Entry point called when the view is loaded from its nib. It runs every panel initializer
        /// once, in the order below.
        /// </summary>
        public override void AwakeFromNib()
        {
            // Lets the base NSView finish loading before any outlets are changed.
            base.AwakeFromNib();

            // Stays true for the whole initializer sequence and is reset at the end, so code
            // called from it can tell it is running during setup.
            inAwakeFromNib = true;

            var d = NSApplication.SharedApplication.Delegate;

            // Set themeless color
            box.BoxType = NSBoxType.NSBoxCustom;
            // A custom box type is what lets the fill color apply, so the theme color is set after
            // it.
            box.FillColor = AppDelegate.themeColor;

            // These originals are saved before any Init call can move or resize the views.
            // InitSiri reads initialOpenProjectBoxLabelFrame.
            initialRecentListScrollViewLocation = recentProjectsListScrollView.Frame.Location;
            initialRecentListScrollViewSize = recentProjectsListScrollView.Frame.Size;
            initialOpenProjectBoxLabelFrame = openProjectShortcutBoxLabel.Frame;

            InitSharePointPage();
            InitProjectServerPage();
            InitOpenFrom(true);
            InitRecentProject();
            InitRecentFolders();
            InitSaveAs(true);
            InitNew();
            InitExport();
            InitImport();
            InitHome();
            InitMenu(true);
            InitPrint();
            // The Siri panel's labels and handlers are left unset when Siri is unavailable.
            if (IsSiriAvailableOnCurrentMacosVersion)
            {
                InitSiri();
            }
            InitShare();
            InitPageBackgroundColor();
            InitClearHistoryButton();
            InitUnsavedProject();
            // These two locations are saved after InitClearHistoryButton and InitUnsavedProject
            // have run, unlike the frames saved above.
            initialOpenUnsavedButtonLocation = openUnsavedProjectButton.Frame.Location;
            initialClearHistoryButtonLocation = clearHistoryButton.Frame.Location;
            InitAccount();
            InitInfo();

            // Runs after every panel is initialized and before inAwakeFromNib is cleared.
            SetupUpgradeToBusinessAd();

            inAwakeFromNib = false;
        }

        /// <summary>
        /// Sets up the Info panel boxes: project information, statistics, activity log, options,
        /// goals and status report. It also sets the recent-folders label and the status scroll
        /// view height.
        /// </summary>
        public void InitInfo()
        {
            // Project Information
            infoProjectInfoImage.Image = new NSImage(MacUtils.loadImageFromBundle(@"Images/Ribbon/ProjectInfo.png").CGImage, new CGSize(40, 40));
            infoProjectInfoImageTitle.StringValue = GetText("kProject_Information");

            infoProjectInfoTitle.StringValue = GetText("kProject_Information");
            infoProjectInfoLabel.StringValue = GetText("kFileInfo_ProjectInformation_Line1");

            // Logs the click and opens project information. The backstage is not closed first.
            infoProjectInfoBox.Activated += () => {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ProjectInformation);
                MyDocument.ShowProjectInfo();
            };

            // Project Statistics
            infoProjectStatImage.Image = new NSImage(MacUtils.loadImageFromBundle(@"Images/Menus/File/Info/ProjectStatistics.png").CGImage, new CGSize(40, 40));
            infoProjectStatImageTitle.StringValue = GetText("kFile_Statistics");

            infoProjectStatTitle.StringValue = GetText("kFile_Statistics");
            infoProjectStatLabel.StringValue = GetText("kFileInfo_ProjectStatistics_Line1");

            infoProjectStatBox.Activated += () =>
            {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ProjectStatistics);
                // Each click builds a new statistics window over the current mppFile.
                StatisticsWindow statWin = new StatisticsWindow(MyDocument.mppFile);
                statWin.showDialog();
            };

            // Project activity
            infoProjectActivImage.Image = new NSImage(MacUtils.loadImageFromBundle(@"Images/Report/UserActivity.png").CGImage, new CGSize(40, 40));
            infoProjectActivImageTitle.StringValue = GetText("kFileInfo_ProjectActivityLog");

            infoProjectActivTitle.StringValue = GetText("kFileInfo_ProjectActivityLog");
            infoProjectActivLabel.StringValue = GetText("kFileInfo_ProjectActivityLog_Line1");

            // Outside HPP mode the activity box is disabled and drawn grayed. The handler below is
            // attached in both modes.
            if (!AppDelegate.HPPMode)
            {
                infoProjectActivBox.Enabled = false;
                infoProjectActivBox.BorderColor = NSColor.LightGray;
                // AppKit creates a backing layer only when WantsLayer is true, so this must come
                // before Layer.Opacity is set.
                infoProjectActivImage.WantsLayer = true;
                infoProjectActivImage.Layer.Opacity = 0.5f;
                infoProjectActivTitle.TextColor = NSColor.LightGray;
                infoProjectActivLabel.TextColor = NSColor.LightGray;
                infoProjectActivImageTitle.TextColor = NSColor.LightGray;
            }

            infoProjectActivBox.Activated += () =>
            {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ProjectActivityLog);
                (new Dialogs.UserActivityHistoryDialog(MyDocument)).showDialog();
            };

            // Project options
            infoProjectOptImage.Image = new
            NSImage(MacUtils.loadImageFromBundle(@"Images/Menus/File/Open/SharepointSettings.png").CGImage, new CGSize(40, 40));

            infoProjectOptImageTitle.StringValue = GetText("kFileInfo_ProjectOptions");
            infoProjectOptTitle.StringValue = GetText("kFileInfo_ProjectOptions");
            infoProjectOptLabel.StringValue = GetText("kFileInfo_ProjectOptions_Line1");

            infoProjectOptBox.Activated += () =>
            {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ProjectOptions);
                // Raises OptionActivated with a null argument. With no subscriber, nothing happens
                // beyond the tracking call.
                OptionActivated?.Invoke(null);
            };

            // Recent folder label
            recentFoldersTxtFd.StringValue = GetText("kRecentsFoldersLabel");

            // Project goals
            infoProjectGoalsImg.Image = new
            NSImage(MacUtils.loadImageFromBundle(@"Images/Ribbon/ProjectGoals.png").CGImage, new CGSize(40, 40));

            infoProjectGoalsImgTitle.StringValue = GetText("kProject_Goals");
            infoProjectGoalsTitle.StringValue = GetText("kProject_Goals");
            infoProjectGoalsLabel.StringValue = GetText("kInfoTab_ProjectGoals_Label");

            infoGoalsBox.Activated += () =>
            {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ProjectGoals);

                // Any exception while creating or showing the goals dialog is passed to
                // ShowErrorDialogAndSave instead of escaping the click handler.
                try
                {
                    var dialog = new Dialogs.ProjectGoalsDialog(MyDocument);

                    // Only OK marks the document changed and refreshes it, so closing the dialog
                    // another way leaves the document untouched.
                    dialog.OkButtonActivated += () =>
                    {
                        MyDocument.ChangesWereMade = true;
                        MyDocument.RefreshDocumentAfterApplyingGlobalSettingsOrProjetGoals();
                    };

                    dialog.ShowDialog();
                }
                catch (Exception ex)
                {
                    MainClass.ShowErrorDialogAndSave(ex);
                }
            };

            // Project stat report
            infoStatusReportImg.Image = new
            NSImage(MacUtils.loadImageFromBundle(@"Images/Report/ProjectStatusReport.png").CGImage, new CGSize(40, 40));

            infoStatusReportImgTitle.StringValue = GetText("kProject_Status_Report");
            infoStatusReportTitle.StringValue = GetText("kProject_Status_Report");
            infoStatusReportLabel.StringValue = GetText("kInfoTab_ProjectStatusReport_Label");

            infoStatusReportBox.Activated += () =>
            {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ProjectStatusReport);

                // An empty project gets a warning alert instead of a report window.
                if (AppDelegate.IsEmptyProject(MyDocument.mppFile))
                {
                    NSAlert alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        InformativeText = MyDocument.GetRibbonItemText("kFRMMain_MessageNoDataPrint").Replace("\\n", "\n"),
                        MessageText = MyDocument.GetRibbonItemText("kProject_Status_Report"),
                    };

                    // Any ampersands are removed from the localized OK text before it is used as
                    // the button title.
                    alert.AddButton(MyDocument.GetRibbonItemText("kOK").Replace("&", ""));

                    alert.RunModal();
                }
                else
                {
                    // Opens the reports window on the overview group for the current document,
                    // passing true as its third argument.
                    ReportsWindow win = new ReportsWindow(MyDocument, CylaNex.rpGroups.rpgOverview, true);
                    win.showDialog();
                }
            };

            infoProjectStatusSecondLabel.StringValue = GetText("kProject_Status");
            // Keeps the scroll view's position and width but fixes its height at 250.
            infoScrollViewProjectStatus.Frame = new CGRect(infoScrollViewProjectStatus.Frame.X, infoScrollViewProjectStatus.Frame.Y, infoScrollViewProjectStatus.Frame.Width, 250);
        }

        public void SetupOrganizationTemplateUI()
        {
            // Called with noRefresh set to true so the subscription check does not reach the server.
            var isEntitled = (NSApplication.SharedApplication.Delegate as AppDelegate).MppPlusSubscriptionValid(noRefresh: true);
        }
    }
}
