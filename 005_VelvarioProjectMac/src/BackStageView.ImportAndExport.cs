/*
 * Builds and lays out the import, export and print sections of the backstage view, plus the
 * upgrade-to-business banner. The Init methods load icons and localized text and attach click
 * handlers. Each handler records a tracking event before passing the action to the app delegate or
 * to MyDocument. RefreshExportButtonsState then greys out or enables buttons depending on the open
 * file and the current screen, and SetLocksForTGFFeatures shows or hides the lock badges from the
 * license state. A window-resize observer keeps the banner and the box beside it in place.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.src.support.Tracking;
using Velvario.WebViewCommunication;
using AlveTra;
using ValdeTra;
using Nevron.Nov.Host.Mac;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
	public partial class BackStageView : NSView
	{
		/// <summary>
		/// Hides the home page's global-settings button and moves the templates button left by that
		/// button's width plus a 25-point gap. For example, X = 300 and width = 120 gives X = 155.
		/// Then applies the same collapse to the New page.
		/// </summary>
		public void HideNewProjectGloablSettingsAndRearrangeButtons()
		{
			(homeBlankProjGlobalSetButton ).Hidden = true;
			(homeProjFromTemplates ).Frame = new CGRect(new CGPoint((((homeProjFromTemplates ).Frame.X - (homeBlankProjGlobalSetButton ).Frame.Width) - 25), homeProjFromTemplates .Frame.Y), homeProjFromTemplates .Frame.Size);
			// Frames are shifted relative to their current values, so each call subtracts again;
			// calling this twice moves the views twice as far.
			HideNewProjectGlobalSettingsFromNewAndRearrangeButtons();
		}

		/// <summary>
		/// Collapses the space taken by the hidden global-settings box on the New page. The box
		/// width plus 5 points of spacing is taken off the page, scroll view and container widths,
		/// and the sibling boxes to its right are moved left by the same amount.
		/// </summary>
		public void HideNewProjectGlobalSettingsFromNewAndRearrangeButtons()
		{
			(blankProjectGlobalSettingsBox ).Hidden = true;
			// Example: a 200-point-wide box gives an offset of 205, so a 900-point page shrinks to
			// 695 and each project box moves 205 points left.
			var offset = (blankProjectGlobalSettingsBox ).Frame.Width + 5;
			// Only the widths change here; each Location is kept, so the left edges stay put and
			// the space is removed from the right.
			newPage.Frame = new CGRect(newPage.Frame.Location, new CGSize((newPage.Frame.Width - offset), newPage.Frame.Height));
			(newFileScrollView ).Frame = new CGRect((newFileScrollView ).Frame.Location, new CGSize(((newFileScrollView ).Frame.Width - offset), (newFileScrollView ).Frame.Height));
			newFileContainerview.Frame = new CGRect(newFileContainerview.Frame.Location, new CGSize((newFileContainerview.Frame.Width - offset), newFileContainerview.Frame.Height));
			(newFromExistingBox ).Frame = new CGRect(new CGPoint(((newFromExistingBox ).Frame.X - offset), (newFromExistingBox ).Frame.Y), (newFromExistingBox ).Frame.Size);
			(newFromExcelBox ).Frame = new CGRect(new CGPoint(((newFromExcelBox ).Frame.X - offset), (newFromExcelBox ).Frame.Y), (newFromExcelBox ).Frame.Size);
			(scrumProjectBox ).Frame = new CGRect(new CGPoint(((scrumProjectBox ).Frame.X - offset), (scrumProjectBox ).Frame.Y), (scrumProjectBox ).Frame.Size);
			(kanbanProjectBox ).Frame = new CGRect(new CGPoint(((kanbanProjectBox ).Frame.X - offset), (kanbanProjectBox ).Frame.Y), (kanbanProjectBox ).Frame.Size);
			(waterfallProjectBox ).Frame = new CGRect(new CGPoint(((waterfallProjectBox ).Frame.X - offset), (waterfallProjectBox ).Frame.Y), (waterfallProjectBox ).Frame.Size);
		}

		/// <summary>
		/// Sets up the Import page: five icons, their titles, descriptions and click handlers.
		/// Handlers are added with +=, so calling this more than once would run each import action
		/// once per call on a single click.
		/// </summary>
		void InitImport()
		{
			// Each bundle image is loaded and then its Size is set to 40×40, so every icon is
			// drawn at the same size whatever the pixel size of the source file.
			importFromExcelImage.Image = MacUtils.loadImageFromBundle("Images/Menus/File/ImportExport/ImportExcel.png");
			(importFromExcelImage ).Image.Size = new CGSize(40f, 40f);
			importFromSmartsheetImage.Image = MacUtils.loadImageFromBundle("Images/Menus/File/ImportExport/ImportSmartSheet.png");
			(importFromSmartsheetImage ).Image.Size = new CGSize(40f, 40f);
			importFromXmlImage.Image = MacUtils.loadImageFromBundle("Images/Menus/File/ImportExport/ImportXml.png");
			(importFromXmlImage ).Image.Size = new CGSize(40f, 40f);
			importFromXMindImage.Image = MacUtils.loadImageFromBundle("Images/Menus/File/ImportExport/ImportXMind.png");
			(importFromXMindImage ).Image.Size = new CGSize(40f, 40f);
			importFromMindManagerImage.Image = MacUtils.loadImageFromBundle("Images/Menus/File/ImportExport/ImportMindManager.png");
			(importFromMindManagerImage ).Image.Size = new CGSize(40f, 40f);
			(importFromExcelTitle ).StringValue = GetText("kImportExport_ImportExcelTitle");
			(importFromSmartsheetTitle ).StringValue = GetText("kImportExport_ImportSmartsheetTitle");
			(importFromXmlTitle ).StringValue = GetText("kImportExport_ImportXMLTitle");
			(importFromXMindTitle ).StringValue = GetText("kImportExport_ImportXMindTitle");
			(importFromMindManagerTitle ).StringValue = GetText("kImportExport_ImportMindManagerTitle");
			(importFromExcelLabelTitle ).StringValue = GetText("kImportExport_ImportExcelTitle");
			(importFromSmartsheetTitle ).StringValue = GetText("kImportExport_ImportSmartsheetTitle");
			(importFromXmlLabelTitle ).StringValue = GetText("kImportExport_ImportXMLTitle");
			(importFromXMindLabelTitle ).StringValue = GetText("kImportExport_ImportXMindTitle");
			(importFromMindManagerLabelTitle ).StringValue = GetText("kImportExport_ImportMindManagerTitle");
			(importFromExcelLabel ).StringValue = GetText("kImportExport_ImportExcelDescription");
			(importFromSmartsheetLabel ).StringValue = GetText("kImportExport_ImportSmartsheetDescription");
			(importFromXmlLabel ).StringValue = GetText("kImportExport_ImportXMLDescription");
			(importFromXMindLabel ).StringValue = GetText("kImportExport_ImportXMindDescription");
			(importFromMindManagerLabel ).StringValue = GetText("kImportExport_ImportMindManagerDescription");
			// The Excel and Smartsheet buttons both go through the app delegate's
			// OpenExcelCSVFiles with the current document, while XML, XMind and MindManager all go
			// through the general open-from-computer path.
			importFromExcel.Activated += delegate 
			{
				// The click is tracked before the import starts, so the event is recorded whether
				// or not the user finishes the file dialog.
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ImportExcel);
				(NSApplication.SharedApplication.Delegate as AppDelegate).OpenExcelCSVFiles(MyDocument);
			};
			importFromSmartsheet.Activated += delegate
			{
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ImportSmartSheet);
				(NSApplication.SharedApplication.Delegate as AppDelegate).OpenExcelCSVFiles(MyDocument);
			};
			importFromXml.Activated += delegate
			{
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ImportXml);
				OpenFromComputer();
			};
			importFromXMind.Activated += delegate
			{
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ImportXMind);
				OpenFromComputer();
			};
			importFromMindManager.Activated += delegate
			{
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ImportMindManager);
				OpenFromComputer();
			};
		}

		/// <summary>
		/// Thin forwarder to the app delegate, shared by the three handlers that import through the
		/// generic open path.
		/// </summary>
		void OpenFromComputer()
		{
			(NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromComputer();
		}

		/// <summary>
		/// Sets up the Export page: icons, lock badges, the two-line descriptions and click
		/// handlers that call the matching export on MyDocument. It finishes with
		/// RefreshExportButtonsState so the enabled and disabled styling matches the open file
		/// before the page is shown.
		/// </summary>
		void InitExport()
		{
			exportToExcelImage.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Team/ExportExcel.png");
			exportToImageImg.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Team/ExportImage.png");
			exportToXmlImage.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Team/ExportXml.png");
			exportToPdfImage.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Team/ExportDashboard.png");
			exportToMppImage.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Team/ExportFile.png");
			exportDashboardImage.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Team/ExportDashboard.png");
			// Each lock badge is rebuilt as a 16×16 NSImage from the bundle image's CGImage, so
			// the badge is drawn at that size whatever the pixel size of the source file.
			exportToExcelLock.Image = new NSImage(MacUtils.loadImageFromBundle("Images/lock.png").CGImage, new CGSize(16, 16));
			exportToImageLock.Image = new NSImage(MacUtils.loadImageFromBundle("Images/lock.png").CGImage, new CGSize(16, 16));
			exportToMppLock.Image = new NSImage(MacUtils.loadImageFromBundle("Images/lock.png").CGImage, new CGSize(16, 16));
			exportToXmlLock.Image = new NSImage(MacUtils.loadImageFromBundle("Images/lock.png").CGImage, new CGSize(16, 16));
			exportDashboardLock.Image = new NSImage(MacUtils.loadImageFromBundle("Images/lock.png").CGImage, new CGSize(16, 16));
			exportToPdfLock.Image = new NSImage(MacUtils.loadImageFromBundle("Images/lock.png").CGImage, new CGSize(16, 16));
			(exportToExcelLabel ).StringValue = GetText("kFile_ExportToExcel");
			(exportToImageLabel ).StringValue = GetText("kFile_ExportToImage");
			(exportToXmlLabel ).StringValue = GetText("kFile_ExportToXML");
			(exportToPdfLabel ).StringValue = GetText("kFile_ExportToPDF");
			(exportToMppLabel ).StringValue = GetText("kFile_ExportToMPP");
			(exportDashboardLabel ).StringValue = GetText("kFile_ExportDashboard");
			(exportToExcelLabelTitle ).StringValue = GetText("kFile_ExportToExcel");
			(exportToImageLabelTitle ).StringValue = GetText("kFile_ExportToImage");
			(exportToXmlLabelTitle ).StringValue = GetText("kFile_ExportToXML");
			(exportToPDFLabelTitle ).StringValue = GetText("kFile_ExportToPDF");
			(exportToMppLabelTitle ).StringValue = GetText("kFile_ExportToMPP");
			(exportDashboardLabelTitle ).StringValue = GetText("kFile_ExportDashboard");
			(exportToPDFLabel1 ).StringValue = GetText("kFile_Export_PDF_Line1");
			(exportToPDFLabel2 ).StringValue = GetText("kFile_Export_PDF_Line2");
			(exportToExcelLabel1 ).StringValue = GetText("kFile_Export_Excel_Line1");
			(exportToExcelLabel2 ).StringValue = GetText("kFile_Export_Excel_Line2");
			(exportToImageLabel1 ).StringValue = GetText("kFile_Export_Image_Line1");
			(exportToImageLabel2 ).StringValue = GetText("kFile_Export_Image_Line2");
			(exportToXmlLabel1 ).StringValue = GetText("kFile_Export_XML_Line1");
			(exportToXmlLabel2 ).StringValue = GetText("kFile_Export_XML_Line2");
			(exportToMppLabel1 ).StringValue = GetText("kFile_Export_MPP_Line1");
			(exportToMppLabel2 ).StringValue = GetText("kFile_Export_MPP_Line2");
			(exportDashboardLabel1 ).StringValue = GetText("kFile_Export_Dashboard_Line1");
			(exportDashboardLabel2 ).StringValue = GetText("kFile_Export_Dashboard_Line2");
			// Export handlers use MyDocument when clicked, not when attached, so they act on
			// whichever document is current at click time.
			exportToPdf.Activated += delegate 
			{
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ExportPDF);
				MyDocument.ExportToPDF();
			};
			exportToExcel.Activated += delegate
			{
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ExportExcel);
				MyDocument.ExportToExcel();
			};
			exportToImage.Activated += delegate
			{
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ExportImage);
				MyDocument.ExportToImage();
			};
			exportToXml.Activated += delegate
			{
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ExportXml);
				MyDocument.ExportToXML();
			};
			exportToMpp.Activated += delegate
			{
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ExportMPP);
				MyDocument.ExportToMPP();
			};
			exportDashboard.Activated += delegate
			{
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ExportDashboard);
				MyDocument.ExportDashboard();
			};
			// Without this call, the MPP and dashboard buttons would keep the storyboard defaults
			// until the next ViewDidMoveToWindow.
			RefreshExportButtonsState();
		}

		/// <summary>
		/// Shows or hides every export lock badge and the share lock together. Badges are hidden
		/// when the license mode is EDIT, or when the user is logged in and read-only; &amp;&amp;
		/// binds tighter than ||, so the read-only check only counts when logged in.
		/// </summary>
		public void SetLocksForTGFFeatures()
		{
			bool hideLocks = AppDelegate.LicenseMode == LicenseModeEnum.EDIT || UPSHelper.Instance.IsLoggedIn() && UPSHelper.Instance.IsReadOnly();
			exportToExcelLock.Hidden = hideLocks;
			exportToImageLock.Hidden = hideLocks;
			exportToMppLock.Hidden = hideLocks;
			exportToXmlLock.Hidden = hideLocks;
			exportDashboardLock.Hidden = hideLocks;
			exportToPdfLock.Hidden = hideLocks;
			shareLockImage.Hidden = hideLocks;
			// The save and save-as lists are reloaded so their rows are redrawn after the lock
			// state changes.
			saveList .ReloadData();
			saveAsList .ReloadData();
		}

		/// <summary>
		/// Restyles the export and print buttons to match the open file and the current screen. A
		/// disabled button gets light-grey text and border and a half-transparent icon; an enabled
		/// one gets black text and a fully opaque icon.
		/// </summary>
		public void RefreshExportButtonsState()
		{
			// With no file loaded nothing is touched, and the buttons keep whatever state they had
			// before.
			if (Global.app.mFile == null)
			{
				return;
			}
			// MPP export and dashboard export are mutually exclusive: a dashboard file enables
			// only the dashboard button, and any other file enables only MPP.
			bool isDashboardFile = Global.app.mFile.IsDashboardFile;
			NSColor mppTextColor = isDashboardFile ? NSColor.LightGray : NSColor.Black;
			NSColor dashboardTextColor = isDashboardFile ? NSColor.Black : NSColor.LightGray;
			// The enabled border color is copied from exportToPdf's current border. It is read
			// here, before exportToPdf is restyled further down in this method.
			NSColor mppBorderColor = isDashboardFile ? NSColor.LightGray : exportToPdf.BorderColor;
			NSColor dashboardBorderColor = isDashboardFile ? exportToPdf.BorderColor : NSColor.LightGray;
			exportToMpp.Enabled = !isDashboardFile;
			exportToMpp.BorderColor = mppBorderColor;
			(exportToMppImage ).WantsLayer = true;
			(exportToMppImage ).Layer.Opacity = (isDashboardFile ? 0.5f : 1f);
			exportToMppLabel.TextColor = mppTextColor;
			exportToMppLabelTitle.TextColor = mppTextColor;
			exportToMppLabel1.TextColor = mppTextColor;
			exportToMppLabel2.TextColor = mppTextColor;
			exportDashboard.Enabled = isDashboardFile;
			exportDashboard.BorderColor = dashboardBorderColor;
			(exportDashboardImage ).WantsLayer = true;
			(exportDashboardImage ).Layer.Opacity = (isDashboardFile ? 1f : 0.5f);
			exportDashboardLabel.TextColor = dashboardTextColor;
			exportDashboardLabelTitle.TextColor = dashboardTextColor;
			exportDashboardLabel1.TextColor = dashboardTextColor;
			exportDashboardLabel2.TextColor = dashboardTextColor;
			// The screen-dependent buttons are only restyled when a document exists; otherwise
			// they keep their previous state.
			if (MyDocument != null)
			{
				bool isTaskBoard = MyDocument.CurrentScreen is NewTaskBoardScreen;
				bool isTeamPlanner = MyDocument.CurrentScreen is Velvario.ProjectMac.PVScreens.EnterpriseTeamPlannerScreen;
				// A task board disables PDF, print, page setup and preview, while image export
				// stays enabled. A team planner disables all of those and image export too.
				// Example: on a task board, printDisabled is true and isTeamPlanner is false, so
				// the image button stays black while PDF and print turn grey at 0.5 opacity.
				bool printDisabled = isTaskBoard || isTeamPlanner;
				float opacity = printDisabled ? 0.5f : 1f;
				NSColor textColor = isTeamPlanner ? NSColor.LightGray : NSColor.Black;
				exportToImage.Enabled = !isTeamPlanner;
				exportToImage.BorderColor = textColor;
				(exportToImageImg ).WantsLayer = true;
				(exportToImageImg ).Layer.Opacity = (isTeamPlanner ? 0.5f : 1f);
				exportToImageLabel.TextColor = textColor;
				exportToImageLabelTitle.TextColor = textColor;
				exportToImageLabel1.TextColor = textColor;
				exportToImageLabel2.TextColor = textColor;
				// textColor is reused: until this line it holds the image-export color, and from
				// here on it holds the print/PDF color.
				textColor = (printDisabled ? NSColor.LightGray : NSColor.Black);
				exportToPdf.Enabled = !printDisabled;
				exportToPdf.BorderColor = textColor;
				(exportToPdfImage ).WantsLayer = true;
				(exportToPdfImage ).Layer.Opacity = opacity;
				exportToPdfLabel.TextColor = textColor;
				exportToPDFLabelTitle.TextColor = textColor;
				exportToPDFLabel1.TextColor = textColor;
				exportToPDFLabel2.TextColor = textColor;
				// Excel export is enabled on every screen, which resets it in case it was restyled
				// earlier.
				exportToExcel.Enabled = true;
				exportToExcel.BorderColor = NSColor.Black;
				(exportToExcelImage ).WantsLayer = true;
				(exportToExcelImage ).Layer.Opacity = 1f;
				exportToExcelLabel.TextColor = NSColor.Black;
				exportToExcelLabelTitle.TextColor = NSColor.Black;
				exportToExcelLabel1.TextColor = NSColor.Black;
				exportToExcelLabel2.TextColor = NSColor.Black;
				printBox.Enabled = !printDisabled;
				printBox.BorderColor = textColor;
				(printImage ).WantsLayer = true;
				(printImage ).Layer.Opacity = opacity;
				printLabel.TextColor = textColor;
				printPageLabel.TextColor = textColor;
				printPageTitle.TextColor = textColor;
				pageSetupBox.Enabled = !printDisabled;
				pageSetupBox.BorderColor = textColor;
				(pageSetupImage ).WantsLayer = true;
				(pageSetupImage ).Layer.Opacity = opacity;
				pageSetupLabel.TextColor = textColor;
				printPageSetupLabel.TextColor = textColor;
				printPageSetupTitle.TextColor = textColor;
				previewBox.Enabled = !printDisabled;
				previewBox.BorderColor = textColor;
				(previewImage ).WantsLayer = true;
				(previewImage ).Layer.Opacity = opacity;
				previewLabel.TextColor = textColor;
				printPagePreviewLabel.TextColor = textColor;
				printPagePreviewTitle.TextColor = textColor;
			}
		}

		/// <summary>
		/// Gives every backstage page a white background. Some pages are cast to
		/// CustomBackgroundNSView before backgroundColor is set, and the others are used directly.
		/// </summary>
		void InitPageBackgroundColor()
		{
			infoPage.backgroundColor = NSColor.White;
			(newPage as CustomBackgroundNSView).backgroundColor = NSColor.White;
			(openPage as CustomBackgroundNSView).backgroundColor = NSColor.White;
			(savePage as CustomBackgroundNSView).backgroundColor = NSColor.White;
			(saveAsPage as CustomBackgroundNSView).backgroundColor = NSColor.White;
			(printPage as CustomBackgroundNSView).backgroundColor = NSColor.White;
			sharePage.backgroundColor = NSColor.White;
			exportPage.backgroundColor = NSColor.White;
			accountPage.backgroundColor = NSColor.White;
			homePage.backgroundColor = NSColor.White;
			importPage.backgroundColor = NSColor.White;
		}

		/// <summary>
		/// Runs each time the view is attached to a window. It refreshes the recent-project and
		/// recent-folder lists and re-applies the export styling, because the file or screen may
		/// have changed since the backstage was last shown.
		/// </summary>
		public override void ViewDidMoveToWindow()
		{
			base.ViewDidMoveToWindow();
			InitRecentProject();
			InitRecentFolders();
			RefreshExportButtonsState();
		}

		/// <summary>
		/// Any exception from the license check is treated as "cannot upgrade", which keeps the
		/// banner hidden instead of letting setup fail.
		/// </summary>
		bool CanShowUpgradeToBusinessAd()
        {
			try
			{
				return AppDelegate.CanUpgradeToBusiness();
			}
			catch (Exception)
			{
				return false;
			}
        }

		/// <summary>
		/// Styles the upgrade banner green and wires clicks on it to UpgradeToBusinessAdActivated.
		/// It also subscribes to window resizes so the layout is recomputed.
		/// </summary>
		void SetupUpgradeToBusinessAd()
		{
			upgradeToBusinessButton.backgroundColor = NSColor.FromRgb(60, 133, 54);
			upgradeToBusinessButton.AddGestureRecognizer(new UpgradeToBusinessButtonGestureRecognizer (upgradeToBusinessButton, () =>
			{
				UpgradeToBusinessAdActivated?.Invoke(null);
			}));
			// The observer is registered with a null object, so it fires when any window resizes,
			// not only the one holding this view.
			NSNotificationCenter.DefaultCenter.AddObserver(new NSString("NSWindowDidResizeNotification"), new Action<NSNotification>(ResizeObserver), null);
			// Visibility must be set before positioning, because SetUpgradeToBusinessAdPosition
			// takes a separate branch for a hidden banner.
			upgradeToBusinessButton.Hidden = !CanShowUpgradeToBusinessAd();
			SetUpgradeToBusinessAdPosition();
		}

		public void ResizeObserver (NSNotification notify)
        {
			SetUpgradeToBusinessAdPosition();
        }

		/// <summary>
		/// Places the banner under the menu and sizes the neighbouring box around it. When the
		/// banner is hidden, the box spans the full view height, starting at y = -1 and 2 points
		/// taller, so it overhangs by one point at each end.
		/// </summary>
		void SetUpgradeToBusinessAdPosition()
        {
			if (upgradeToBusinessButton.Hidden)
			{
				CoreGraphics.CGRect hiddenBoxFrame = (box).Frame;
				(box).Frame = new CoreGraphics.CGRect(hiddenBoxFrame.X, -1, hiddenBoxFrame.Width, Frame.Height + 2);
				return;
            }

			CGRect buttonFrame = upgradeToBusinessButton.Frame;
			NFloat menuFrameHeight = menu.IntrinsicContentSize.Height;
			// The box height minus the height of the menu's grandparent view, minus 8 more points,
			// is the part of the box not covered by the menu's visible area.
			NFloat menuVisibleHeightDifference = (box).Frame.Height - (menu).Superview.Superview.Frame.Height - 3 - 5;
			// Example: Frame 700, box 702, grandparent 600, so the difference is 94. With a
			// 400-point menu and a 60-point button: 700 - 94 - 400 - 60 = 146. The button goes at
			// y = 146 and the box keeps the full height.
			NFloat statusInfoPanelMaxHeight = Frame.Height - menuVisibleHeightDifference - menuFrameHeight - buttonFrame.Height;
			double yBtn = Math.Max(0, statusInfoPanelMaxHeight);
			upgradeToBusinessButton.Frame = new CGRect(0, yBtn, buttonFrame.Width, buttonFrame.Height);
			CGRect boxFrame = (box).Frame;
			// If the result was clamped to 0 (say the menu is 600, so 700 - 94 - 600 - 60 = -54),
			// the button sits at y = 0. The box then starts at 59 with height 700 - 60 + 2 = 642,
			// so it does not overlap the button.
			if (yBtn == statusInfoPanelMaxHeight)
            {
				(box).Frame = new CGRect(boxFrame.X, -1, boxFrame.Width, Frame.Height + 2);
			}
            else
            {
				(box).Frame = new CGRect(boxFrame.X, upgradeToBusinessButton.Frame.Height - 1, boxFrame.Width, Frame.Height - upgradeToBusinessButton.Frame.Height + 2);
			}
        }

		/// <summary>
		/// Each event starts with an empty handler, so raising it works even when nothing has
		/// subscribed.
		/// </summary>
		public event Activated OpenActivated = delegate { };
		public event Activated OptionActivated = delegate { };
		public event Activated CloseActivated = delegate { };
		public event Activated UpgradeToBusinessAdActivated = delegate { };

		/// <summary>
		/// The [Outlet] properties below are connected to controls from the interface file when the
		/// view is loaded, and they are null before that.
		/// </summary>
		[Outlet]
		AppKit.NSView accountClipView { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoAdmin { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoAdminLabel { get; set; }

		[Outlet]
		ActivatedBox accountInfoCancelBox { get; set; }

		[Outlet]
		AppKit.NSImageView accountInfoCancelImage { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoCancelImageTitle { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoCancelLabel { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoCancelTitle { get; set; }

		[Outlet]
		ActivatedBox accountInfoCancelTrialBox { get; set; }

		[Outlet]
		AppKit.NSImageView accountInfoCancelTrialImage { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoCancelTrialImageTitle { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoCancelTrialLabel { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoCancelTrialTitle { get; set; }

		[Outlet]
		ActivatedBox accountInfoChangeBox { get; set; }

		[Outlet]
		AppKit.NSImageView accountInfoChangeImage { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoChangeImageTitle { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoChangeLabel { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoChangeTitle { get; set; }

		[Outlet]
		AppKit.NSView accountInfoContainer { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoEmail { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoEmailLabel { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoName { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoNameLabel { get; set; }

		[Outlet]
		ActivatedBox accountInfoPurchBox { get; set; }

		[Outlet]
		AppKit.NSImageView accountInfoPurchImage { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoPurchImageTitle { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoPurchLabel { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoPurchTitle { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoQtyAssign { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoQtyAssignLabel { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoQtyAvail { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoQtyAvailLabel { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoQtyPurch { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoQtyPurchLabel { get; set; }

		[Outlet]
		ActivatedBox accountInfoRestoreBox { get; set; }

		[Outlet]
		AppKit.NSImageView accountInfoRestoreImage { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoRestoreImageTitle { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoRestoreLabel { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoRestoreTitle { get; set; }

		[Outlet]
		CustomBackgroundNSView accountInformationPage { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoRole { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoRoleLabel { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoSubEnd { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoSubEndLabel { get; set; }
	}
}
