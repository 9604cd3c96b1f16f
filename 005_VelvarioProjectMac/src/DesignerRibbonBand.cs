/*
 * Builds the report-design ribbon tab and routes its clicks to the document's report designer.
 * When the nib loads, InitializeButtons gives each outlet button its image, localization key,
 * owning document, ribbon flag, type tag and lock state, and only then does InitEvents attach the
 * click handlers. Every handler records the click with both tracking calls and then acts through
 * the document's ReportDesigner, often through a modal dialog whose callback applies the change.
 * All handlers except the image and page-breaks ones first ask
 * AppDelegate.CanUseVisualReportFeature and return early when it refuses. The document outlet is
 * the shared state that every handler reads.
 */
using System;
using System.IO;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using ValdeTra;
using ValdeTra.src.support.Tracking;
using ValdeTra.src.support.UndoSystem.EditActions.Reports;
using ValdeTra.src.util;
using ValdeTra.Mpp;
using Velvario.ProjectMac.Dialogs.ChartsTypeDialog;
using Velvario.ProjectMac.VelvarioTracking;
using CylaNex.Helpers;
using CylaNex.SharedModels;
using CylaNex.SharedModels.Models;
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;


namespace Velvario.ProjectMac {
	[Register("DesignerRibbonBand")]
	public class DesignerRibbonBand : CustomRibbonTab {
		/// <summary>
		/// Every icon loaded in InitializeButtons is drawn at this 28x28 point size.
		/// </summary>
		public static readonly CGSize UpImageSize = new CGSize(28, 28);

		#region Outlets
		[Outlet]
		CustomRibbonScrollView designerRibbonTabScrollView { get; set; }
		[Outlet]
		MyDocument document { get; set; }
		[Outlet]
		LockableButton insertChartBtn { get; set; }
		[Outlet]
		LockableButton insertImageBtn { get; set; }
		[Outlet]
		LockableButton insertTableBtn { get; set; }
		[Outlet]
		LockableButton insertTextBox { get; set; }
		[Outlet]
		LockableButton pageBreaksBtn { get; set; }
		[Outlet]
		LockableButton pageSetupBtn { get; set; }
		[Outlet]
		LockableButton renameReportBtn { get; set; }
		[Outlet]
		LockableButton reportsOrganizerBtn { get; set; }
		#endregion

		#region Lifecycle

		[Export("initWithCoder:")]
		public DesignerRibbonBand(NSCoder coder) : base(coder) {
		}

		public DesignerRibbonBand(NativeHandle handle) : base(handle) {
		}

		/// <summary>
		/// The buttons are configured before their Activated events are hooked, and both steps use
		/// outlets that the nib has connected by this point.
		/// </summary>
		public override void AwakeFromNib() {
			InitializeButtons();
			InitEvents();
		}

		void InitEvents() {
			insertImageBtn.Activated += InsertImageBtn_Activated;
			insertTextBox.Activated += InsertTextBox_Activated;
			insertTableBtn.Activated += InsertTableBtn_Activated;
			insertChartBtn.Activated += InsertChartBtn_Activated;
			renameReportBtn.Activated += RenameReportBtn_Activated;
			reportsOrganizerBtn.Activated += ReportsOrganizerBtn_Activated;
			pageBreaksBtn.Activated += PageBreaksBtn_Activated;
			pageSetupBtn.Activated += PageSetupBtn_Activated;
		}

		#endregion

		/// <summary>
		/// There is no feature check here. The handler opens a file picker and inserts an image
		/// only when GetImageDataUri returns a non-empty data URI.
		/// </summary>
		private void InsertImageBtn_Activated(object sender, EventArgs e) {
			document?.ReportDesigner?.CloseFieldsPanel();

			Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.INSERT_IMAGE);
			HTrack.TrackEvent(HTrack.Events.HPM_VR_Ribbon_Design_InsertImage);

			// Null covers two cases: the picker was cancelled, or the file was over the size limit
			// and the warning has already been shown.
			string dataUri = GetImageDataUri();
			if (string.IsNullOrEmpty(dataUri)) {
				return;//operation was cancelled
			}

			document.ReportDesigner.Controller.InsertImage(dataUri);
		}

		/// <summary>
		/// The feature check runs before the fields panel is closed or anything is tracked, so a
		/// refused click leaves no tracking record.
		/// </summary>
		private void InsertTextBox_Activated(object sender, EventArgs e) {
			if (!AppDelegate.CanUseVisualReportFeature(document)) {
				return;
			}

			document?.ReportDesigner?.CloseFieldsPanel();

			Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.INSERT_TEXT_BOX);
			HTrack.TrackEvent(HTrack.Events.HPM_VR_Ribbon_Design_InsertTextbox);

			document.ReportDesigner.Controller.InsertTextBox();
		}

		private void InsertTableBtn_Activated(object sender, EventArgs e) {
			if (!AppDelegate.CanUseVisualReportFeature(document)) {
				return;
			}

			document?.ReportDesigner?.CloseFieldsPanel();

			Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.INSERT_TABLE);
			HTrack.TrackEvent(HTrack.Events.HPM_VR_Ribbon_Design_InsertTable);

			document.ReportDesigner.Controller.InsertTable();
		}

		private void InsertChartBtn_Activated(object sender, EventArgs e) {
			if (!AppDelegate.CanUseVisualReportFeature(document)) {
				return;
			}

			document?.ReportDesigner?.CloseFieldsPanel();

			Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.INSERT_CHART);
			HTrack.TrackEvent(HTrack.Events.HPM_VR_Ribbon_Design_InsertChart);

			// The chart is inserted only when the dialog raises OkButtonActivated, using the chart
			// type passed to that callback.
			ChartsTypeDialog dialog = new ChartsTypeDialog(document);
			dialog.OkButtonActivated += (ChartTypes chartType) => {
				document.ReportDesigner.Controller.InsertChart(chartType);
			};
			dialog.ShowDialog();
		}

		private void RenameReportBtn_Activated(object sender, EventArgs e) {
			if (!AppDelegate.CanUseVisualReportFeature(document)) {
				return;
			}

			Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.RENAME_REPORT);
			HTrack.TrackEvent(HTrack.Events.HPM_VR_Ribbon_Design_RenameReport);

			// With no report loaded in the designer there is nothing to rename, so the handler
			// stops here, after tracking.
			Report currentReport = document.ReportDesigner.Controller.Report;
			if (currentReport == null) {
				return;
			}

			ReportNameDialog dialog = new ReportNameDialog(document, currentReport.Title);
			// Keeping the same title records no undo step. A different name registers the undo
			// action, keyed by the report definition's Guid and the file, before Title is
			// assigned.
			dialog.OkButtonClick += (string newName) => {
				if (currentReport.Title == newName) {
					return;
				}
				RenameReportUndoEditAction.Register(currentReport.Definition.Guid, document.mppFile);
				currentReport.Title = newName;
			};

			dialog.ShowDialog();
		}

		private void ReportsOrganizerBtn_Activated(object sender, EventArgs e) {
			if (!AppDelegate.CanUseVisualReportFeature(document)) {
				return;
			}

			Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.REPORTS_ORGANIZER);
			HTrack.TrackEvent(HTrack.Events.HPM_VR_Ribbon_Design_ReportsOrganizer);

			// The dialog opens directly on its reports tab. Its UpdateVisualReport flag is read as
			// soon as ShowDialog returns.
			Velvario.ProjectMac.Unify.GlobalSettings.GlobalSettingsDialog globalSettingsDialog =
				new Velvario.ProjectMac.Unify.GlobalSettings.GlobalSettingsDialog(document.mppFile, document) { SelectReportsTab = true };

			globalSettingsDialog.ShowDialog();

			// The view switch happens only when the report-design screen is current, so other
			// screens stay as they are.
			if (globalSettingsDialog.UpdateVisualReport && document.IsCurrentScreenReportDesign()) {
				// Some changes may happen to the currently active report, this is a poor man's way of refreshing
				document.SwitchToView(document.mppFile.DefaultViewName, false,
					Tracking.SwitchViewTrigger.DESIGNER_RIBBON_REPORTS_REMOVING);
			}

			// Account information is refreshed on every path that gets past the feature check,
			// whether or not the dialog changed anything.
			document.BackStage.RefreshAccountInformation();
		}

		/// <summary>
		/// No feature check here. The null-conditionals turn a missing document or designer into a
		/// no-op, but only after the click has been tracked.
		/// </summary>
		private void PageBreaksBtn_Activated(object sender, EventArgs e) {
			Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.PAGE_BREAKS);
			HTrack.TrackEvent(HTrack.Events.HPM_VR_Ribbon_Design_PageBreaks);
			document?.ReportDesigner?.Controller.TogglePageBreaks();
		}

		private void PageSetupBtn_Activated(object sender, EventArgs e) {
			if (!AppDelegate.CanUseVisualReportFeature(document)) {
				return;
			}

			Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.PAGE_SETUP);
			HTrack.TrackEvent(HTrack.Events.HPM_VR_Ribbon_Design_PageSetup);

			// This null check comes after tracking, so a click made with no document is still
			// recorded.
			if (document == null) {
				return;
			}

			document.ReportDesigner.ShowPageSetup();
		}

		/// <summary>
		/// Tags each button with its RibbonButtonItemType. InitializeButtons calls this after it
		/// has set the other button properties.
		/// </summary>
		public void SetButtonTypeProperties() {
			insertChartBtn.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.REPORT_DESIGN_INSERT_CHART;
			insertImageBtn.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.REPORT_DESIGN_INSERT_IMAGE;
			insertTableBtn.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.REPORT_DESIGN_INSERT_TABLE;
			insertTextBox.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.REPORT_DESIGN_INSERT_TEXT_BOX;
			renameReportBtn.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.REPORT_DESIGN_RENAME_REPORT;
			reportsOrganizerBtn.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.REPORT_DESIGN_REPORTS_ORANIZER;
			pageBreaksBtn.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.REPORT_DESIGN_PAGE_BREAKS;
			pageSetupBtn.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.REPORT_DESIGN_PAGE_SETUP;
		}

		/// <summary>
		/// Hands the nib's scroll view to the inherited ScrollView property before any button is
		/// touched.
		/// </summary>
		public void InitializeButtons() {
			ScrollView = designerRibbonTabScrollView;

			// Each icon is loaded from the app bundle and wrapped in a new NSImage at UpImageSize.
			insertChartBtn.Image = new NSImage(MacUtils.loadImageFromBundle("Images/VisualReports/ControlChart.png").CGImage, UpImageSize);
			insertImageBtn.Image = new NSImage(MacUtils.loadImageFromBundle("Images/VisualReports/ControlImage.png").CGImage, UpImageSize);
			insertTableBtn.Image = new NSImage(MacUtils.loadImageFromBundle("Images/VisualReports/CreateTable.png").CGImage, UpImageSize);
			insertTextBox.Image = new NSImage(MacUtils.loadImageFromBundle("Images/VisualReports/ControlTextBox.png").CGImage, UpImageSize);
			renameReportBtn.Image = new NSImage(MacUtils.loadImageFromBundle("Images/VisualReports/RenameReport.png").CGImage, UpImageSize);
			reportsOrganizerBtn.Image = new NSImage(MacUtils.loadImageFromBundle("Images/VisualReports/ReportsOrganizer.png").CGImage, UpImageSize);
			pageBreaksBtn.Image = new NSImage(MacUtils.loadImageFromBundle("Images/VisualReports/PageBreak.png").CGImage, UpImageSize);
			pageSetupBtn.Image = new NSImage(MacUtils.loadImageFromBundle("Images/VisualReports/PageSetup.png").CGImage, UpImageSize);

			// These are lookup keys rather than text: the same kDesign_Insert_TextBox key is later
			// passed to GetRibbonItemText to get the title.
			insertChartBtn.LangKeyTitle = "kDesign_Insert_Chart";
			insertImageBtn.LangKeyTitle = "kDesign_Insert_Image";
			insertTableBtn.LangKeyTitle = "kDesign_Insert_Table";
			insertTextBox.LangKeyTitle = "kDesign_Insert_TextBox";
			renameReportBtn.LangKeyTitle = "kDesign_Rename_Report";
			reportsOrganizerBtn.LangKeyTitle = "kDesign_Reports_Organizer";
			pageBreaksBtn.LangKeyTitle = "kDesign_Page_Breaks";
			pageSetupBtn.LangKeyTitle = "kDesign_Page_Setup";

			insertChartBtn.ParentDocument = document;
			insertImageBtn.ParentDocument = document;
			insertTableBtn.ParentDocument = document;
			insertTextBox.ParentDocument = document;
			renameReportBtn.ParentDocument = document;
			reportsOrganizerBtn.ParentDocument = document;
			pageBreaksBtn.ParentDocument = document;
			pageSetupBtn.ParentDocument = document;

			insertChartBtn.IsRibbonFunctionality = true;
			insertImageBtn.IsRibbonFunctionality = true;
			insertTableBtn.IsRibbonFunctionality = true;
			insertTextBox.IsRibbonFunctionality = true;
			renameReportBtn.IsRibbonFunctionality = true;
			reportsOrganizerBtn.IsRibbonFunctionality = true;
			pageBreaksBtn.IsRibbonFunctionality = true;
			pageSetupBtn.IsRibbonFunctionality = true;

			SetButtonTypeProperties();
			// SetLocksForButtons reads the license mode and login state as they are at the moment
			// it is called.
			SetLocksForButtons();

			//The MyDocument.FormatStringForMultiLine internal function wraps the string sometimes in too many lines, 
			//forcing a bit of overlapping with the label under it
			//While LineBreakMode = NSLineBreakMode.WordWrap should brake the string only in 2 lines, it doesn't seem to work
			//We set a bit larger font, smaller than 16, until we can fix this properly, to avoid overlapping
			insertTextBox.Title = MyDocument.GetRibbonItemText("kDesign_Insert_TextBox", 15);

			// In enterprise mode the organizer button is hidden, and the scrolling manager, if
			// present, rearranges this tab's buttons without it.
			if (AppDelegate.Enterprise) {
				reportsOrganizerBtn.Hidden = true;
				document?.RibbonScrollingManager?.RearrangeTabButtonsFreeMode(this);
			}
		}

		/// <summary>
		/// A lock shows only when the license mode is not EDIT and the user is not logged in, so
		/// EDIT mode or a logged-in user clears every lock. pageBreaksBtn is not set here.
		/// </summary>
		public void SetLocksForButtons() {
			bool showLock = (AppDelegate.LicenseMode != LicenseModeEnum.EDIT) && !UPSHelper.Instance.IsLoggedIn();
			insertChartBtn.ShowLock = showLock;
			insertImageBtn.ShowLock = showLock;
			insertTableBtn.ShowLock = showLock;
			insertTextBox.ShowLock = showLock;
			renameReportBtn.ShowLock = showLock;
			reportsOrganizerBtn.ShowLock = showLock;
			pageSetupBtn.ShowLock = showLock;
		}

		private string GetImageDataUri() {
			// The limit is 1048576 bytes (1 MiB). A file of exactly that size passes; one byte
			// more shows the warning.
			int maxFileUploadSize = 1048576;
			NSOpenPanel openFile = new NSOpenPanel();
			// Only these four extensions can be picked, and only one file at a time.
			openFile.AllowedFileTypes = new string[] { "png", "jpg", "jpeg", "gif" };
			openFile.AllowsMultipleSelection = false;
			if (openFile.RunModal() == (int)NSModalResponse.OK) {
				var url = openFile.Url;
				// The whole file is read into memory before its size is checked.
				byte[] dataBytes = NSData.FromUrl(url).ToArray();
				if (dataBytes.Length > maxFileUploadSize) {
					NSAlert messageDialog = new NSAlert {
						AlertStyle = NSAlertStyle.Warning,
						InformativeText = MyDocument.GetRibbonItemText("Visul_Report_Image_Exceeds_Maximum_Size_InformativeText"),
						MessageText = MyDocument.GetRibbonItemText("Visul_Report_Image_Exceeds_Maximum_Size_Title"),
					};
					messageDialog.RunModal();
					return null;
				}

				// Path.GetExtension keeps the leading dot (for example ".png"), and that value
				// goes with the bytes into the data URI helper.
				var dataUri = ImageDataHelpers.GetImageDataUriFromBytes(dataBytes, Path.GetExtension(url.Path));
				return dataUri;
			}

			return null;
		}

		/// <summary>
		/// Disposes each non-null outlet, the document included, and sets its reference to null, so
		/// a repeat call skips everything.
		/// </summary>
		void ReleaseDesignerOutlets() {
			if (document != null) {
				document.Dispose();
				document = null;
			}

			if (insertChartBtn != null) {
				insertChartBtn.Dispose();
				insertChartBtn = null;
			}

			if (insertImageBtn != null) {
				insertImageBtn.Dispose();
				insertImageBtn = null;
			}

			if (insertTableBtn != null) {
				insertTableBtn.Dispose();
				insertTableBtn = null;
			}

			if (insertTextBox != null) {
				insertTextBox.Dispose();
				insertTextBox = null;
			}

			if (pageBreaksBtn != null) {
				pageBreaksBtn.Dispose();
				pageBreaksBtn = null;
			}

			if (pageSetupBtn != null) {
				pageSetupBtn.Dispose();
				pageSetupBtn = null;
			}

			if (renameReportBtn != null) {
				renameReportBtn.Dispose();
				renameReportBtn = null;
			}

			if (reportsOrganizerBtn != null) {
				reportsOrganizerBtn.Dispose();
				reportsOrganizerBtn = null;
			}

			if (designerRibbonTabScrollView != null) {
				designerRibbonTabScrollView.Dispose();
				designerRibbonTabScrollView = null;
			}
		}
	}
}
