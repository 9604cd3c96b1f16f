/*
 * Sets up part of a project document window: opening an Excel or CSV file through an import
 * dialog, creating the Tell Me More and view-names controls on first use, and preparing the ribbon
 * tabs. Each SetUp…Tab method gives its buttons an image, a language key for the title, a ribbon
 * button type and this document as parent. It then titles the tab and its scroll view and adds the
 * tab to RibbonTabsDictionary under its TabType, unless that key is already present. Some tabs
 * also pass their left-image buttons to the shared RibbonScrollerManager. The import path closes
 * the document when the user cancels or lacks an editor subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;
using CoreFoundation;
using CoreGraphics;
using ValdeTra.Mpp;
using ValdeTra.src.util;
using CylaNex;
using PrinoZa;
using ValdeTra;
using Velvario.Graph.Mpp;
using Velvario.Views.Timeline;
using VelvaRa;
using GarnoRen;
using Velvario.ProjectSummaries;
using Nevron.Nov.UI;
using CollaborationService.Shared;
using Newtonsoft.Json;
using Velvario.Crypto;
using JalveZo;
using Microsoft.AppCenter.Analytics;
using Nevron.Nov;
using Nevron.Nov.Layout;
using Nevron.Nov.Presentation;
using Nevron.Nov.Text;
using SolroTro;
using Velvario.Views.Timeline.src;
using ValdeTra;
using Velvario.ProjectMac.CustomViews;
using Velvario.ProjectMac.CustomViews.ViewNames;
using Velvario.TeamScheduling;
using Microsoft.AppCenter.Crashes;

namespace Velvario.ProjectMac
{
	public partial class MyDocument : NSDocument, IRefreshableUPS
	{
		/// <summary>
		/// Only the Editor and EnterpriseEditor subscription modes get the import dialog; any other
		/// mode gets an alert and the document is closed. In the import path, the file-alert state
		/// is turned off while the dialog is open and turned back on only when Finish is pressed.
		/// </summary>
		private void OnOpenExcelFile(AppDelegate appDelegate)
        {
            if (appDelegate.SubscriptionMode == SubscriptionMode.Editor || appDelegate.SubscriptionMode == SubscriptionMode.EnterpriseEditor)
            {
                // Shows the most recently added window controller, so the document's window is on
                // screen before the modal import dialog opens over it.
                var windowControllerToShow = WindowControllers[WindowControllers.Count() - 1];
                windowControllerToShow.ShowWindow(this);
                _wasExcelOpened = false;
                SetFileAlert(false);

                ImportFromExcelCsvDialog kickoffDlg = null;

                // A cloud source is used only when it has both a non-empty file name and an open
                // stream. If either is missing, the local file location is used.
                if (!String.IsNullOrEmpty(_cloudExcelFileName) && _cloudExcelFileStream != null)
                {
                    kickoffDlg = new ImportFromExcelCsvDialog(mppFile, _cloudExcelFileStream, _cloudExcelFileName, false);
                }
                else
                {
                    // Drops the first six characters of fileLocation.FullPath before passing the
                    // path to the dialog. A FullPath shorter than six characters would make
                    // String.Remove throw ArgumentOutOfRangeException.
                    kickoffDlg = new ImportFromExcelCsvDialog(mppFile, fileLocation.FullPath.Remove(0, 6), false);
                }


                // After a finished import the screen is refilled from mppFile. The document is
                // also flagged as changed and its FileUrl is cleared, so a later save has no Excel
                // or CSV file location to write back to.
                kickoffDlg.FinishWasPressed += () =>
                {
                    FillScreen(false);
                    SetFileAlert(true);

                    ChangesWereMade = true;
                    FileUrl = null;
                    _shouldAddFileToRecentList = true;
                };

                // The close is queued on the main dispatch queue, so it runs after the cancel
                // callback has returned rather than while the dialog is still inside it.
                kickoffDlg.CancelWasPressed += () =>
                {
                    DispatchQueue.MainQueue.DispatchAsync(() =>
                    {
                        InvokeOnMainThread(() =>
                        {
							Close();
                        });
                    });
                };

                kickoffDlg.showDialog();
            }
            else
            {
                // Reached for every subscription mode other than the two editor modes; the
                // document gets no import and is closed below.
                NSAlert alert = new NSAlert();
                alert.MessageText = $"You need a Standard Editor subscription in order to open Excel or CSV files.";
                // The OK handler stops the modal loop and then runs the rights check for the Excel
                // import feature. It does this before the queued Close further down runs.
                alert.AddButton(GetRibbonText("kOK")).Activated += delegate (object sender, EventArgs e)
                {
                    NSApplication.SharedApplication.StopModal();
                    CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.importExcel);
                };
                alert.RunModal();

                // Queued after RunModal returns, so the document closes whichever way the alert
                // was dismissed.
                DispatchQueue.MainQueue.DispatchAsync(() =>
                {
                    InvokeOnMainThread(() =>
                    {
						Close();
                    });
                });
            }
        }

        /// <summary>
        /// WantsLayer is set first because an AppKit view only gets a backing layer once it is
        /// layer-backed. Without it, the Layer used for the border below could be null.
        /// </summary>
        private void SetEmbeddedViewLayout()
        {
            embeddedView.WantsLayer = true;
            embeddedView.Layer.BorderWidth = 1;
            embeddedView.Layer.BorderColor = NSColor.FromRgb(215, 215, 215).CGColor;
        }

        #region Get views
        /// <summary>
        /// Returns the isInFullScreenMode field unchanged; this getter does no other checks.
        /// </summary>
        public bool IsInFullScreenMode()
        {
            return isInFullScreenMode;
        }

        /// <summary>
        /// Passes through the ribbon's own hidden flag; Ribbon must be non-null when this is
        /// called.
        /// </summary>
        public bool IsRibbonHidden()
        {
            return Ribbon.IsRibbonHidden;
        }

        public NSButton GetExitFullScreenButton()
        {
			return exitFullScreen;
        }
        #endregion

        #region TellMeMore Popover
        /// <summary>
        /// Runs its body only while _tellMeControlController is null, so later calls do nothing.
        /// The view is placed near the ribbon's right edge, to the left of the sign-in control. For
        /// example, with Ribbon X = 0 and Width = 1200, a 200-wide view and a 100-wide sign-in
        /// view, Xpos = 0 + 1200 − 200 − 100 + 25 = 925.
        /// </summary>
        void InitTellMeMoreControlController()
        {
            if (_tellMeControlController == null)
            {
                _tellMeControlController = new TellMeMoreControlController();

                TellMeMoreControl view = _tellMeControlController.View;
                // The 100-point width is kept when AppDelegate.Enterprise is true, or when the
                // ribbon has no sign-in controller view to measure.
                int signInControlViewWidth = 100;
                if (!AppDelegate.Enterprise)
                {
                    if (Ribbon?.SignInControlController?.View != null)
                    {
                        signInControlViewWidth = (int)Ribbon.SignInControlController.View.Frame.Width;
                    }
                }
                nfloat Xpos = Ribbon.Frame.X + Ribbon.Frame.Width - view.Frame.Width - signInControlViewWidth + 25;
                view.Frame = new CGRect(Xpos, Ribbon.Frame.Y + TellMeMoreControlController.YMargin, view.Frame.Width, view.Frame.Height);
                // The view goes into the ribbon's superview when there is one, otherwise into the
                // first window's content view. If neither exists it is not added anywhere, yet the
                // controller is still stored, so no later call tries again.
                if (Ribbon.Superview != null)
                {
                    Ribbon.Superview.AddSubview(view);
                }
                else
                {
                    var contentView = WindowControllers[0].Window?.ContentView;

                    if (contentView != null)
                    {
                        contentView.AddSubview(view);
                    }
                }
                _tellMeControlController.Document = this;

                // The ribbon tab sizes are adjusted before the initial frame is recorded. The
                // saved frame therefore reflects any change that adjustment makes to the view.
                Ribbon?.AdjustRibbonTabsSizeOnWindowResize(this);

                _tellMeControlViewInitialFrame = _tellMeControlController.View.Frame;

                if (ribbonBar.SignInControlController != null)
                {
                    ribbonBar.SignInControlController.Document = this;
                }
            }
        }

        public NSPopover GetTellmeMorePopover()
        {
            return tellMeMorePopover;
        }

        public TellMeMoreControlController TellMeControlController
        {
            get
            {
                return _tellMeControlController;
            }
        }


        #endregion

        #region ViewNames control
        /// <summary>
        /// Creates the control once, while _viewNamesControlController is null. Document is
        /// assigned before View is read, so the controller has its document when its view is
        /// loaded.
        /// </summary>
        void InitViewNamesControlController()
        {
            if (_viewNamesControlController == null)
            {
                _viewNamesControlController = new ViewNamesControlController();
                _viewNamesControlController.Document = this;
                var viewNamesControl = _viewNamesControlController.View;
                // The frame starts at (0, 0) with the container's current width and height, so the
                // control fills leftSideViewNameContainer in that container's own coordinates.
                viewNamesControl.Frame = new CGRect(0, 0, leftSideViewNameContainer.Frame.Width, leftSideViewNameContainer.Frame.Height);
                leftSideViewNameContainer.AddSubview(viewNamesControl);
            }
        }

        public NSPopover GetViewNamesPopover()
        {
           return viewNamesPopover;
        }

        public ViewNamesControlController ViewNamesControlController
        {
            get
            {
                return _viewNamesControlController;
            }
        }
        #endregion

        #region RibbonScrollingManager
        /// <summary>
        /// Exposes the same RibbonScrollerManager instance the tab setup methods use to pair their
        /// left-image buttons.
        /// </summary>
        public RibbonScrollerManager RibbonScrollingManager
        {
            get
            {
                return _ribbonScrollingManager;
            }
        }
        #endregion

        #region Custom Button Tooltip
        public CustomButtonTooltip CustomButtonTooltip
        {
            get
            {
                return _customButtonTooltip;
            }
            // Only the first assignment is kept; once a tooltip is stored, later values, null
            // included, are ignored. That first value must be non-null, because its ParentDocument
            // is set right away.
            set
            {
                if (_customButtonTooltip == null)
                {
                    _customButtonTooltip = value;
                    _customButtonTooltip.ParentDocument = this;
                }
            }
        }
        #endregion


        /// <summary>
        /// A plain flag with no side effects: setting it neither shows nor closes a popover.
        /// </summary>
        public bool IsPopoverShown
        {
            get
            {
                return _isPopoverShown;
            }
            set
            {
                _isPopoverShown = value;
            }
        }

        #region SetUpTabs

        /// <summary>
        /// Prepares the Share tab with the same steps as the other tabs: images at UpImageSize,
        /// parent document, title key and ribbon button type, then tab registration.
        /// </summary>
        void SetUpShareTab()
        {
            shareLinkButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Team/ShareLink.png").CGImage, UpImageSize);
            viewExportButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Team/ExportDashboard.png").CGImage, UpImageSize);
            taskUpdateButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Team/Collaborate.png").CGImage, UpImageSize);

            shareLinkButton.ParentDocument = this;
            viewExportButton.ParentDocument = this;
            taskUpdateButton.ParentDocument = this;

            shareLinkButton.LangKeyTitle = "kShare";
            viewExportButton.LangKeyTitle = "kExport_Export";
            taskUpdateButton.LangKeyTitle = "Tgf_RealTimeCollaboration";

            shareLinkButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ViewShare;
            viewExportButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ViewExportDashboard;
            taskUpdateButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ViewCollaborate;
            // Of the three Share buttons, only shareLinkButton has IsRibbonFunctionality set here;
            // the other two keep whatever value they already had.
            shareLinkButton.IsRibbonFunctionality = true;

            // Links the export button to its drop-down triangle control.
            viewExportButton.AssignedTriangleButton = exportDownTriangle;

            shareTabScrollView.Title = "Share";
            shareTab.Title = "Share";
            shareTabScrollView.Document = this;

            shareTab.ScrollView = shareTabScrollView;
            // The ContainsKey guard stops Add from inserting the key twice if setup runs again for
            // the same document.
            if (!RibbonTabsDictionary.ContainsKey(TabType.Share))
            {
                RibbonTabsDictionary.Add(TabType.Share, shareTab);
            }
        }

        /// <summary>
        /// Prepares the View tab. Large buttons use UpImageSize and small side buttons use
        /// LeftImageSize. ParentDocument is set here only for the six large-image buttons; the six
        /// left-image buttons are handed to the scrolling manager instead.
        /// </summary>
        void SetUpViewTab()
        {
            viewGanttChartButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/ViewIcons/GanttChart.png").CGImage, UpImageSize);
            viewTaskUsageButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/ViewIcons/TaskUsage.png").CGImage, UpImageSize);
            enhancedCalendarViewButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/ViewIcons/Calendar.png").CGImage, LeftImageSize);
            viewTimelineButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/ViewIcons/Timeline.png").CGImage, LeftImageSize);
            viewNetworkDiagramButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/ViewIcons/NetworkDiagram.png").CGImage, LeftImageSize);
            viewOtherTaskViewsButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/ViewIcons/ViewsMoreButton.png").CGImage, LeftImageSize);
            viewTeamPlannerButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/ViewIcons/TeamPlanner.png").CGImage, UpImageSize);
            viewResourceUsageButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/ViewIcons/ResourceUsage.png").CGImage, LeftImageSize);
            viewResourceSheetButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/ViewIcons/ResourceSheet.png").CGImage, UpImageSize);
            otherResources.Image = new NSImage(MacUtils.loadImageFromBundle("Images/ViewIcons/ResourceGraphView.png").CGImage, LeftImageSize);
            otherViews.Image = new NSImage(MacUtils.loadImageFromBundle("Images/ViewIcons/ViewsMore.png").CGImage, UpImageSize);
            viewAgileButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Agile/agile.png").CGImage, UpImageSize);


            viewGanttChartButton.ParentDocument = this;
            viewTaskUsageButton.ParentDocument = this;
            viewTeamPlannerButton.ParentDocument = this;
            viewResourceSheetButton.ParentDocument = this;
            otherViews.ParentDocument = this;
            viewAgileButton.ParentDocument = this;

            viewGanttChartButton.LangKeyTitle = "kView_Gantt_Chart";
            viewTaskUsageButton.LangKeyTitle = "kView_Task_Usage";
            enhancedCalendarViewButton.LangKeyTitle = "kView_Calendar";
            viewTimelineButton.LangKeyTitle = "kView_Timeline";
            viewNetworkDiagramButton.LangKeyTitle = "kView_Network_Diagram";
            viewOtherTaskViewsButton.LangKeyTitle = "kViews_OtherTasks";
            viewTeamPlannerButton.LangKeyTitle = "kView_Team_Planner";
            viewResourceUsageButton.LangKeyTitle = "kView_Resource_Usage";
            viewResourceSheetButton.LangKeyTitle = "kView_Resource_Sheet";
            otherResources.LangKeyTitle = "kViews_OtherResources";
            otherViews.LangKeyTitle = "kView_MoreViews";
            viewAgileButton.LangKeyTitle = "TASK_AGILE";


            viewGanttChartButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ViewGanttChart;
            viewTaskUsageButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ViewTaskUsage;
            enhancedCalendarViewButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ViewCalendar;
            viewTimelineButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ViewTimeline;
            viewNetworkDiagramButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ViewNetworkDiagram;
            viewOtherTaskViewsButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ViewOtherTasks;
            viewTeamPlannerButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ViewTeamPlanner;
            viewResourceUsageButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ViewResourceUsage;
            viewResourceSheetButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ViewResourceSheet;
            otherResources.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ViewOtherResources;
            otherViews.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ViewMoreViews;
            viewAgileButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ViewAgile;

            List<LeftImageLockableButton> leftImageLockableButtons = new List<LeftImageLockableButton>
            {
                enhancedCalendarViewButton,
                viewTimelineButton,
                viewNetworkDiagramButton,
                viewOtherTaskViewsButton,
                viewResourceUsageButton,
                otherResources,
            };
            // The null-conditional call skips pairing when no scrolling manager exists yet; the
            // tab is still registered.
            _ribbonScrollingManager?.SetAnchorAndPairForButton(leftImageLockableButtons, this);

            viewTabScrollView.Title = "View";
            viewTab.Title = "View";
            viewTabScrollView.Document = this;

            viewTab.ScrollView = viewTabScrollView;
            if (!RibbonTabsDictionary.ContainsKey(TabType.View))
            {
                RibbonTabsDictionary.Add(TabType.View, viewTab);
            }

            // Four View buttons are linked to their drop-down triangle controls after the tab has
            // been registered.
            viewGanttChartButton.AssignedTriangleButton = viewGanttChartTriangleBtn;
            otherResources.AssignedTriangleButton = otherResourceViewsDownTriangle;
            viewOtherTaskViewsButton.AssignedTriangleButton = otherTasksViewsDownTriangle;
            viewAgileButton.AssignedTriangleButton = viewAgileDownTriangle;

        }

        /// <summary>
        /// The band's buttons are initialized before its half-size buttons are requested and passed
        /// to the scrolling manager. The band supplies its own ScrollView, which is titled and
        /// given this document.
        /// </summary>
        void SetUpReportsTab()
        {
            reportsRibbonBand.InitializeButtons();
            _ribbonScrollingManager?.SetAnchorAndPairForButton(reportsRibbonBand.GetHalfSizeButtons(), this);
            reportsRibbonBand.ScrollView.Title = "Report";
            reportsRibbonBand.Title = "Report";
            reportsRibbonBand.ScrollView.Document = this;
            if (!RibbonTabsDictionary.ContainsKey(TabType.Report))
            {
                RibbonTabsDictionary.Add(TabType.Report, reportsRibbonBand);
            }
        }

        /// <summary>
        /// Prepares the Designer band the same way as the Reports band, except that no buttons are
        /// passed to the scrolling manager.
        /// </summary>
        void SetUpDesignerTab()
        {
            designerRibbonBand.InitializeButtons();
            designerRibbonBand.ScrollView.Title = "Designer";
            designerRibbonBand.Title = "Designer";
            designerRibbonBand.ScrollView.Document = this;
            if (!RibbonTabsDictionary.ContainsKey(TabType.Design))
            {
                RibbonTabsDictionary.Add(TabType.Design, designerRibbonBand);
            }
        }

        /// <summary>
        /// Prepares the Window tab with two buttons, full screen and view bar. Both are marked as
        /// ribbon functionality and get this document as parent.
        /// </summary>
        void SetUpWindowTab()
        {
            fullScreenButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/FullScreen.png").CGImage, UpImageSize);
            viewBarButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/ViewBar.png").CGImage, UpImageSize);

            fullScreenButton.LangKeyTitle = "kWindow_FullScreen";
            viewBarButton.LangKeyTitle = "Tooltip_Window_ViewBar_Title";

            fullScreenButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.WindowFullScreen;
			viewBarButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.WindowViewBar;
            fullScreenButton.IsRibbonFunctionality = true;
            viewBarButton.IsRibbonFunctionality = true;

            fullScreenButton.ParentDocument = this;
            viewBarButton.ParentDocument = this;

            windowTabScrollView.Title = "Window";
            windowTab.Title = "Window";
            windowTabScrollView.Document = this;
            windowTab.ScrollView = windowTabScrollView;
            if (!RibbonTabsDictionary.ContainsKey(TabType.Window))
            {
                RibbonTabsDictionary.Add(TabType.Window, windowTab);
            }
        }

        /// <summary>
        /// The timeline band builds itself through Setup. This method then only titles it, gives
        /// its scroll view this document and registers it.
        /// </summary>
        void SetUpTimelineTab()
        {
            timelineRibbonBand.Setup();
            timelineRibbonBand.ScrollView.Title = "Timeline";
            timelineRibbonBand.Title = "Timeline";
            timelineRibbonBand.ScrollView.Document = this;
            if (!RibbonTabsDictionary.ContainsKey(TabType.Timeline))
            {
                RibbonTabsDictionary.Add(TabType.Timeline, timelineRibbonBand);
            }
        }

        /// <summary>
        /// Prepares the Format tab. The two checkboxes take their starting state from the project
        /// header's outline-number and project-summary-task flags, so mppFile and its ProjectHeader
        /// must be loaded before this runs.
        /// </summary>
        void SetUpFormatTab()
        {
            textStylesButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/TextStyles.png").CGImage, UpImageSize);
            gridlinesButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Gridlines.png").CGImage, LeftImageSize);
            progressLinesButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/ProgressLines.png").CGImage, LeftImageSize);
            timescaleButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Timescale.png").CGImage, LeftImageSize);
            layoutButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Layout.png").CGImage, LeftImageSize);
            insertColumnButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/InsertColumn.png").CGImage, UpImageSize);
            hideColumnButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/HideColumn.png").CGImage, LeftImageSize);
            barStylesButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/BarStyles.png").CGImage, LeftImageSize);
            barButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/BarStyle.png").CGImage, LeftImageSize);
            columnSettingsRibbonButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/FieldSettings.png").CGImage, LeftImageSize);

            textStylesButton.LangKeyTitle = "kTextStyles";
            gridlinesButton.LangKeyTitle = "kFRMGridlines";
            progressLinesButton.LangKeyTitle = "kFRMProgressLines";
            timescaleButton.LangKeyTitle = "kFRMTimescale";
            layoutButton.LangKeyTitle = "kFRMLayout";
            insertColumnButton.LangKeyTitle = "kFormat_Insert";
            hideColumnButton.LangKeyTitle = "kFormat_Hide";
            barStylesButton.LangKeyTitle = "kBarStyles";
            barButton.LangKeyTitle = "kBarStyle";
            // The label text is the kFormat_GanttChartStyle string with the localized Gantt chart
            // view name put into its placeholder.
            barStylesLabel.StringValue = String.Format(AppDelegate.lang.ValueForKey("kFormat_GanttChartStyle"), AppDelegate.lang.ValueForKey("kView_Gantt_Chart"));
            columnSettingsRibbonButton.LangKeyTitle = "kFRMInsertColumn_ColumnSettings";
            outlineNumberCheckbox.LangKeyTitle = "Format_Outline_Number";
            outlineNumberCheckbox.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.FormatOutlineNumbers;
            outlineNumberCheckbox.ImageBundle = "Images/SortFilterOutlineIcons/OutlineShowLevel.png";

            outlineNumberCheckbox.ParentDocument = this;

            projectSummaryTaskCheckbox.LangKeyTitle = "Format_Project_Summary_Task";
            projectSummaryTaskCheckbox.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.FormatProjectSummaryTask;
            projectSummaryTaskCheckbox.ImageBundle = "Images/Report/UserActivity.png";

            projectSummaryTaskCheckbox.ParentDocument = this;

            textStylesButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.FormatTextStyles;
            gridlinesButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.FormatGridlines;
            progressLinesButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.FormatProgressLines;
            timescaleButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.FormatTimescale;
            layoutButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.FormatLayout;
            insertColumnButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.FormatInsertColumn;
            hideColumnButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.FormatHideColumn;
            barStylesButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.FormatBarStyles;
            barButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.FormatBarSettings;
            columnSettingsRibbonButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.FormatColumnSettings;

            outlineNumberCheckbox.State = mppFile.ProjectHeader.ShowOutlineNumber ? NSCellStateValue.On : NSCellStateValue.Off;
            projectSummaryTaskCheckbox.State = mppFile.ProjectHeader.ShowProjectSummaryTask ? NSCellStateValue.On : NSCellStateValue.Off;
           

            List<LeftImageLockableButton> leftImageLockableButtons = new List<LeftImageLockableButton>
            {
                gridlinesButton,
                progressLinesButton,
                timescaleButton,
                layoutButton,
                hideColumnButton,
                columnSettingsRibbonButton,
                barStylesButton,
                barButton
            };

            textStylesButton.ParentDocument = this;
            // The chained assignments give textStylesButton and insertColumnButton the same
            // IsRibbonFunctionality value and the same ParentDocument.
            textStylesButton.IsRibbonFunctionality =
            insertColumnButton.IsRibbonFunctionality = true;

            textStylesButton.ParentDocument =
            insertColumnButton.ParentDocument = this;

            // Unlike the View and Reports tabs, this call has no null-conditional operator, so
            // _ribbonScrollingManager must already exist when the Format tab is set up.
            _ribbonScrollingManager.SetAnchorAndPairForButton(leftImageLockableButtons, this);


            formatTabScrollView.Title = "Format";
            formatTab.Title = "Format";
            formatTabScrollView.Document = this;
            formatTab.ScrollView = formatTabScrollView;
            if (!RibbonTabsDictionary.ContainsKey(TabType.Format))
            {
                RibbonTabsDictionary.Add(TabType.Format, formatTab);
            }
            // When AppDelegate.InStore is true, text styles is shown without its lock.
            if (AppDelegate.InStore)
            {
                textStylesButton.ShowLock = false;
            }
        }

        /// <summary>
        /// Prepares the Help tab. The training icon uses a fixed 38 × 38 size instead of
        /// UpImageSize. The Erix visibility step runs last, after every Help button has its image
        /// and settings.
        /// </summary>
        void SetUpHelpTab()
        {
            onlineButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Online.png").CGImage, UpImageSize);
            registerButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Register.png").CGImage, UpImageSize);
            selectLanguageButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Language.png").CGImage, UpImageSize);
            trainingButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/training.png").CGImage, new CGSize(38, 38));
            chatWithErixButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Erix.png").CGImage, UpImageSize);
            aboutButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/About.png").CGImage, UpImageSize);

            onlineButton.LangKeyTitle = "kDashboard_Online";
            selectLanguageButton.LangKeyTitle = "kFormat_Language";
            trainingButton.LangKeyTitle = "Help_Training";
            chatWithErixButton.LangKeyTitle = "Help_Chat_With_Erix";
            aboutButton.LangKeyTitle = "kHelp_About";
            registerButton.LangKeyTitle = "kHelp_Register";

            onlineButton.ParentDocument = this;
            registerButton.ParentDocument = this;
            selectLanguageButton.ParentDocument = this;
            trainingButton.ParentDocument = this;
            chatWithErixButton.ParentDocument = this;
            aboutButton.ParentDocument = this;

            onlineButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.HelpOnline;
            registerButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.HelpRegister;
            selectLanguageButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.HelpSelectLanguage;
            trainingButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.HelpTraining;
            chatWithErixButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.HelpChatWithErix;
            aboutButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.HelpAbout;

            onlineButton.IsRibbonFunctionality = true;
            registerButton.IsRibbonFunctionality = true;
            selectLanguageButton.IsRibbonFunctionality = true;
            trainingButton.IsRibbonFunctionality = true;
            chatWithErixButton.IsRibbonFunctionality = true;
            aboutButton.IsRibbonFunctionality = true;


            helpRibbonTabScrollView.Title = "Help";
            helpTab.Title = "Help";
            helpRibbonTabScrollView.Document = this;
            helpTab.ScrollView = helpRibbonTabScrollView;

            if (!RibbonTabsDictionary.ContainsKey(TabType.Help))
            {
                RibbonTabsDictionary.Add(TabType.Help, helpTab);
            }

            SetChatWithErixVisibilityHelpTab();
        }

        /// <summary>
        /// The About button is placed after the Erix button. When Erix is hidden, About takes over
        /// Erix's whole frame, size included. Otherwise About keeps its own size and is put 3
        /// points to the right of Erix; for example, with Erix at X = 100 and Width = 60, About
        /// moves to X = 163.
        /// </summary>
        void SetChatWithErixVisibilityHelpTab()
        {
            // The frame is read before Hidden changes and is used only in the hidden case, where
            // About moves into that slot.
            var oldErixFrame = chatWithErixButton.Frame;

            chatWithErixButton.Hidden = AppDelegate.IsErixHidden;

            if (chatWithErixButton.Hidden)
            {
                aboutButton.Frame = oldErixFrame;
            }
            else
            {
                aboutButton.Frame = new CGRect(chatWithErixButton.Frame.X + chatWithErixButton.Frame.Width + 3, aboutButton.Frame.Y, aboutButton.Frame.Width, aboutButton.Frame.Height);
            }

        }
        #endregion

    }
}
