/*
 * Declares the interface-builder outlets for the document window's ribbon tabs, buttons, drop-down
 * triangles, popovers and view screens, and handles the actions from the grid header context menu.
 * Most of the column actions act only when CurrentScreen implements INewScreen, because that
 * interface supplies the GridControl. Those actions then find the target column through the grid's
 * FocusedCell.PColumn. Hiding and inserting a column are handed to the HideColumnAction and
 * InsertColumnAction members when they are set. Sorting opens a dialog for this document whatever
 * the current screen is. Wrap text flips a flag on the focused column and keeps the context-menu
 * icon in step with that flag.
 */
using System;
using AppKit;
using Foundation;
using ObjCRuntime;
using System.IO.Compression;
using Velvario.ProjectMac.CustomViews.CustomControls;
using AlveTra.PseudoInteractions;
using CoreGraphics;
using ValdeTra;
using CollaborationService.Shared;
using System.Security.Cryptography;
using System.Net.Http;
using System.Security.Principal;
using System.Drawing;
using System.Timers;
using System.Web;
using System.Net.Sockets;
using Microsoft.AppCenter.Crashes;

namespace Velvario.ProjectMac {
    public partial class MyDocument : NSDocument ,IRefreshableUPS{

        #region Outlets
        /// <summary>
        /// The [Outlet] attribute exposes each property to the Objective-C runtime so that the
        /// loaded interface can assign it. Until that happens every outlet is null, so code that
        /// runs before the interface loads cannot rely on any of them.
        /// </summary>
        [Outlet] private CustomRibbonScrollView formatTabScrollView { get; set; }
        /// <summary>
        /// The full-screen bar is typed as the same RibbonBarView as ribbonBar further down, so
        /// code written for one bar's API also applies to the other.
        /// </summary>
        [Outlet] private RibbonBarView fullScreenBar { get; set; }
        [Outlet] private LockableButton fullScreenButton { get; set; }
        [Outlet] private LockableButton gantChartButton { get; set; }
        [Outlet] private NSPopover ganttChartPopover { get; set; }
        /// <summary>
        /// The screen outlets (Gantt chart, network diagram, the New... screens, sheets, usage
        /// views, timeline and report designer) are the views that can become CurrentScreen. The
        /// menu actions below reach a grid only through screens that implement INewScreen.
        /// </summary>
        [Outlet] private GanttChartScreen ganttChartScreen { get; set; }
        [Outlet] private LockableButton ganttChartTaskTabButton { get; set; }
        [Outlet] private TextFieldWithEvents ganttChartTaskTabTriangleBtn { get; set; }
        [Outlet] private NSView ganttStylesButtonView { get; set; }
        [Outlet] private NSScrollView ganttStylesScrollView { get; set; }
        [Outlet] private LeftImageLockableButton goToButton { get; set; }
        [Outlet] private NSMenu gridHeaderContextMenu { get; set; }
        [Outlet] private LeftImageLockableButton gridlinesButton { get; set; }
        [Outlet] private LeftImageLockableButton groupButton { get; set; }
        [Outlet] private NSView groupButtonView { get; set; }
        [Outlet] private TextFieldWithEvents groupDownTriangle { get; set; }
        /// <summary>
        /// The getter is public but the setter is private, so other classes can read and show this
        /// popover while only this class and the interface loader assign it. The same pattern is
        /// used for the outline, sort, tables and timescale popovers and for PurchaseOverlay.
        /// </summary>
        [Outlet] public NSPopover groupPopover { get; private set; }
        [Outlet] private CustomRibbonScrollView helpRibbonTabScrollView { get; set; }
        [Outlet] private CustomRibbonTab helpTab { get; set; }
        [Outlet] private LeftImageLockableButton hideColumnButton { get; set; }
        [Outlet] private NSMenuItem hideColumnContextMenu { get; set; }
        [Outlet] private LockableButton importTeamButton { get; set; }
        [Outlet] private LeftImageLockableButton indentButton { get; set; }
        [Outlet] private NSView innerViewForGanttStyle { get; set; }
        [Outlet] private LockableButton insertColumnButton { get; set; }
        [Outlet] private NSMenuItem insertColumnContextMenu { get; set; }
        [Outlet] private TextFieldWithEvents insertDownTriangle { get; set; }
        [Outlet] private LeftImageLockableButton insertMilestoneButton { get; set; }
        [Outlet] private NSPopover insertPopover { get; set; }
        [Outlet] private NSButton insertRecurringTaskButton { get; set; }
        [Outlet] private NSButton insertResourceButton { get; set; }
        [Outlet] private LeftImageLockableButton insertSummaryButton { get; set; }
        [Outlet] private LockableButton insertTaskButton { get; set; }
        [Outlet] private CustomBackgroundNSView inviteBarView { get; set; }
        [Outlet] private LockableButton kanbanAgileBtn { get; set; }
        [Outlet] private LockableButton kanbanAllBtn { get; set; }
        [Outlet] private LockableButton kanbanBacklogBtn { get; set; }
        [Outlet] private TextFieldWithEvents kanbanBacklogDownTriangle { get; set; }
        [Outlet] private CustomRibbonTab kanbanTab { get; set; }
        [Outlet] private CustomRibbonScrollView kanbanTabScrollView { get; set; }
        [Outlet] private LeftImageLockableButton layoutButton { get; set; }
        [Outlet] private NSScrollView leftScrollView { get; set; }
        [Outlet] private NSView leftSideViewNameContainer { get; set; }
        [Outlet] private LeftImageLockableButton linkButton { get; set; }
        [Outlet] private LeftImageLockableButton manageAccountButton { get; set; }
        [Outlet] private LeftImageLockableButton manageTeamButton { get; set; }
        [Outlet] private LeftImageLockableButton markOnTrackButton { get; set; }
        [Outlet] private TextFieldWithEvents markOnTrackDownTriangle { get; set; }
        [Outlet] private NSPopover markOnTrackPopover { get; set; }
        [Outlet] private LockableButton moveProjectButton { get; set; }
        [Outlet] private TextFieldWithEvents networkDiagramDownTriangle { get; set; }
        [Outlet] private NSPopover networkDiagramPopover { get; set; }
        [Outlet] private NetworkDiagramScreen networkDiagramScreen { get; set; }
        [Outlet] private NewCalendarScreen newCalendarScreen { get; set; }
        [Outlet] private NewGanttChartScreen newGanttChartScreen { get; set; }
        [Outlet] private NewNetworkDiagramScreen newNetworkDiagramScreen { get; set; }
        [Outlet] private NewResourceGraphScreen newResourceGraphScreen { get; set; }
        [Outlet] private NewResourceSheetScreen newResourceSheetScreen { get; set; }
        [Outlet] private NewResourceUsageScreen newResourceUsageScreen { get; set; }
        [Outlet] private NewTaskBoardScreen newTaskBoardScreen { get; set; }
        [Outlet] private NewTaskSheetScreen newTaskSheetScreen { get; set; }
        [Outlet] private NewTaskUsageScreen newTaskUsageScreen { get; set; }
        [Outlet] private NewTeamPlannerScreen newTeamPlannerScreen { get; set; }
        [Outlet] private NewTimelineScreen newTimelineScreen { get; set; }
        [Outlet] private NewTrackingGanttScreen newTrackingGanttScreen { get; set; }
        [Outlet] private NSPopover newVisualReportPopover { get; set; }
        [Outlet] private LockableButton onlineButton { get; set; }
        [Outlet] private NSPopover otherResourcePopover { get; set; }
        [Outlet] private LeftImageLockableButton otherResources { get; set; }
        [Outlet] private TextFieldWithEvents otherResourcesDownTriangle { get; set; }
        [Outlet] private TextFieldWithEvents otherResourceViewsDownTriangle { get; set; }
        [Outlet] private TextFieldWithEvents otherTasksViewsDownTriangle { get; set; }
        [Outlet] private TextFieldWithEvents otherTasksViewsTriangle { get; set; }
        [Outlet] private NSPopover otherTaskViewsPopover { get; set; }
        [Outlet] private LockableButton otherViews { get; set; }
        [Outlet] private LeftImageLockableButton outdentButton { get; set; }
        [Outlet] private LeftImageLockableButton outlineButton { get; set; }
        [Outlet] private NSView outlineButtonView { get; set; }
        [Outlet] private TextFieldWithEvents outlineDownTriangle { get; set; }
        /// <summary>
        /// Unlike most outlets, this checkbox and projectSummaryTaskCheckbox have a public setter
        /// as well as a public getter, so code outside this class can also replace the reference.
        /// </summary>
        [Outlet] public CustomRibbonCheckBox outlineNumberCheckbox { get; set; }
        [Outlet] public NSPopover outlinePopover { get; private set; }
        [Outlet] private LockableButton pasteButton { get; set; }
        [Outlet] private NSView planningButtonView { get; set; }
        [Outlet] private NSPopover planningPopover { get; set; }
        /// <summary>
        /// The twelve presentation style buttons are declared in text order of their names (1, 10,
        /// 11, 12, 2, …). The number in each name, not its place in this list, identifies the
        /// button.
        /// </summary>
        [Outlet] private NSButton presentationStyleButton1 { get; set; }
        [Outlet] private NSButton presentationStyleButton10 { get; set; }
        [Outlet] private NSButton presentationStyleButton11 { get; set; }
        [Outlet] private NSButton presentationStyleButton12 { get; set; }
        [Outlet] private NSButton presentationStyleButton2 { get; set; }
        [Outlet] private NSButton presentationStyleButton3 { get; set; }
        [Outlet] private NSButton presentationStyleButton4 { get; set; }
        [Outlet] private NSButton presentationStyleButton5 { get; set; }
        [Outlet] private NSButton presentationStyleButton6 { get; set; }
        [Outlet] private NSButton presentationStyleButton7 { get; set; }
        [Outlet] private NSButton presentationStyleButton8 { get; set; }
        [Outlet] private NSButton presentationStyleButton9 { get; set; }
        [Outlet] private LeftImageLockableButton progressLinesButton { get; set; }
        /// <summary>
        /// PurchaseOverlay is the only outlet named in Pascal case. Its public getter lets other
        /// classes reach the overlay view directly.
        /// </summary>
        [Outlet] public PurchaseOverlayView PurchaseOverlay { get; private set; }
        [Outlet] private LeftImageLockableButton projectGoalsButton { get; set; }
        [Outlet] private LockableButton projectInfoButton { get; set; }
        [Outlet] private CustomRibbonScrollView projectRibbonTabScrollView { get; set; }
        [Outlet] public CustomRibbonCheckBox projectSummaryTaskCheckbox { get; set; }
        [Outlet] private CustomRibbonTab projectTab { get; set; }
        [Outlet] private NSView projectTabNSView { get; set; }
        [Outlet] private LockableButton protectPlanButton { get; set; }
        [Outlet] private NSView protectPlanButtonView { get; set; }
        [Outlet] private TextFieldWithEvents protectPlanDownTriangle { get; set; }
        [Outlet] private LineSeparatorView protectPlanLineSeparator { get; set; }
        [Outlet] private NSPopover protectPlanPopover { get; set; }
        [Outlet] private LeftImageLockableButton redoButton { get; set; }
        [Outlet] private LockableButton registerButton { get; set; }
        /// <summary>
        /// The type is written with its full namespace because Velvario.ProjectMac.ReportDesigner
        /// is not among this file's using directives. The timeline screen below is declared the
        /// same way.
        /// </summary>
        [Outlet] private Velvario.ProjectMac.ReportDesigner.ReportDesignerScreen reportDesignerScreen { get; set; }
        [Outlet] private ReportsRibbonBand reportsRibbonBand { get; set; }
        [Outlet] private LockableButton resourceInfoButton { get; set; }
        [Outlet] private LeftImageLockableButton resourceNotesButton { get; set; }
        [Outlet] private TextFieldWithEvents resourceSheetDownTriangle { get; set; }
        [Outlet] private NSPopover resourceSheetPopover { get; set; }
        [Outlet] private ResourceSheetScreen resourceSheetScreen { get; set; }
        [Outlet] private NSBox resourceTab { get; set; }
        [Outlet] private TextFieldWithEvents resourceUsageDownTriangle { get; set; }
        [Outlet] private NSPopover resourceUsagePopover { get; set; }
        [Outlet] private ResourceUsageScreen resourceUsageScreen { get; set; }
        [Outlet] private RibbonBarView ribbonBar { get; set; }
        [Outlet] private LockableButton riskBtn { get; set; }
        /// <summary>
        /// Twelve scheduling style buttons follow the same naming and ordering scheme as the
        /// presentation style buttons above. The spelling of the names must stay as it is for the
        /// interface connections to keep matching.
        /// </summary>
        [Outlet] private NSButton schedullingStylesButton1 { get; set; }
        [Outlet] private NSButton schedullingStylesButton10 { get; set; }
        [Outlet] private NSButton schedullingStylesButton11 { get; set; }
        [Outlet] private NSButton schedullingStylesButton12 { get; set; }
        [Outlet] private NSButton schedullingStylesButton2 { get; set; }
        [Outlet] private NSButton schedullingStylesButton3 { get; set; }
        [Outlet] private NSButton schedullingStylesButton4 { get; set; }
        [Outlet] private NSButton schedullingStylesButton5 { get; set; }
        [Outlet] private NSButton schedullingStylesButton6 { get; set; }
        [Outlet] private NSButton schedullingStylesButton7 { get; set; }
        [Outlet] private NSButton schedullingStylesButton8 { get; set; }
        [Outlet] private NSButton schedullingStylesButton9 { get; set; }
        [Outlet] private NSScrollView scrollTabView { get; set; }
        [Outlet] private LeftImageLockableButton scrollToButton { get; set; }
        [Outlet] private LockableButton scrumAgileBtn { get; set; }
        [Outlet] private LockableButton scrumAllBtn { get; set; }
        [Outlet] private LockableButton scrumManageBtn { get; set; }
        [Outlet] private LockableButton scrumPlanningBtn { get; set; }
        [Outlet] private TextFieldWithEvents scrumPlanningDownTriangle { get; set; }
        [Outlet] private LockableButton scrumSprintBtn { get; set; }
        [Outlet] private TextFieldWithEvents scrumSprintDownTriangle { get; set; }
        [Outlet] private CustomRibbonTab scrumTab { get; set; }
        [Outlet] private CustomRibbonScrollView scrumTabScrollView { get; set; }
        [Outlet] private LeftImageLockableButton selectAllButton { get; set; }
        [Outlet] private LockableButton selectLanguageButton { get; set; }
        [Outlet] private NSTextField shareBarLabel { get; set; }
        [Outlet] private CustomBackgroundNSView shareBarView { get; set; }
        [Outlet] private NSButton shareClose { get; set; }
        [Outlet] private LockableButton shareLinkButton { get; set; }
        [Outlet] private NSButton shareProjectButton { get; set; }
        [Outlet] private CustomRibbonTab shareTab { get; set; }
        [Outlet] private CustomRibbonScrollView shareTabScrollView { get; set; }
        [Outlet] private LeftImageLockableButton sortButton { get; set; }
        [Outlet] private NSView sortButtonView { get; set; }
        [Outlet] private NSMenuItem sortByColumnContextMenu { get; set; }
        [Outlet] private TextFieldWithEvents sortDownTriangle { get; set; }
        [Outlet] public NSPopover sortResourcesPopover { get; private set; }
        [Outlet] public NSPopover sortTasksPopover { get; private set; }
        [Outlet] private LeftImageLockableButton splitTaskButton { get; set; }
        [Outlet] private NSView sprintButtonView { get; set; }
        [Outlet] private NSPopover sprintPopover { get; set; }
        [Outlet] private LockableButton subprojectButton { get; set; }
        [Outlet] private NSView subprojectButtonView { get; set; }
        [Outlet] private TextFieldWithEvents subprojectDownTriangle { get; set; }
        [Outlet] private NSPopover subprojectPopover { get; set; }
        [Outlet] private LeftImageLockableButton tablesButton { get; set; }
        [Outlet] private NSView tablesButtonView { get; set; }
        [Outlet] private NSMenu tablesContextMenu { get; set; }
        [Outlet] private TextFieldWithEvents tablesDownTriangle { get; set; }
        [Outlet] public NSPopover tablesResourcesPopover { get; private set; }
        [Outlet] public NSPopover tablesTasksPopover { get; private set; }
        [Outlet] private LeftImageLockableButton taskinfoButton { get; set; }
        [Outlet] private LeftImageLockableButton taskNotesButton { get; set; }
        /// <summary>
        /// This outlet is typed as NSObject, while the other ribbon scroll views are
        /// CustomRibbonScrollView. Any CustomRibbonScrollView member used through it needs a cast.
        /// </summary>
        [Outlet] private NSObject taskRibbonTabScrollView { get; set; }
        [Outlet] private TaskSheetScreen taskSheetScreen { get; set; }
        [Outlet] private CustomRibbonTab taskTab { get; set; }
        [Outlet] private NSButton taskTabLeftScroller { get; set; }
        [Outlet] private NSButton taskTabRightScroller { get; set; }
        [Outlet] private CustomRibbonScrollView taskTabScrollView { get; set; }
        [Outlet] private LockableButton taskUpdateButton { get; set; }
        [Outlet] private TextFieldWithEvents taskUsageDownTriangle { get; set; }
        [Outlet] private NSPopover taskUsagePopover { get; set; }
        [Outlet] private TaskUsageScreen taskUsageScreen { get; set; }
        [Outlet] private LeftImageLockableButton teamClearLevellingButton { get; set; }
        [Outlet] private LeftImageLockableButton teamLevellAllButton { get; set; }
        [Outlet] private LockableButton teamLevelResourceButton { get; set; }
        [Outlet] private LeftImageLockableButton teamMemberPlannerButton { get; set; }
        [Outlet] private TextFieldWithEvents teamPlannerDownTriangle { get; set; }
        [Outlet] private NSPopover teamPlannerPopover { get; set; }
        [Outlet] private CustomRibbonScrollView teamRibbonTabScrollView { get; set; }
        [Outlet] private CustomRibbonTab teamTab { get; set; }
        [Outlet] private NSPopover tellMeMorePopover { get; set; }
        [Outlet] private NSTextField testLabel { get; set; }
        [Outlet] private LockableButton textStylesButton { get; set; }
        [Outlet] private NSPopover timelineCopyPopover { get; set; }
        [Outlet] private TimelineRibbonBand timelineRibbonBand { get; set; }
        [Outlet] private Velvario.ProjectMac.TimelineView.TimelineScreen timelineScreen { get; set; }
        [Outlet] private NSBox timelineTab { get; set; }
        [Outlet] private LeftImageLockableButton timescaleButton { get; set; }
        [Outlet] public NSPopover timescalePopover { get; private set; }
        [Outlet] private TrackingGanttScreen trackingGanttScreen { get; set; }
        [Outlet] private LockableButton trainingButton { get; set; }
        [Outlet] private CustomBackgroundNSView TrialInformationView { get; set; }
        [Outlet] private LeftImageLockableButton undoButton { get; set; }
        [Outlet] private LeftImageLockableButton unlinkButton { get; set; }
        [Outlet] private LockableButton updateProjectButton { get; set; }
        [Outlet] private NSView updateProjectButtonView { get; set; }
        [Outlet] private NSBox verticalLineBeforeStyles { get; set; }
        [Outlet] private LockableButton viewAgileButton { get; set; }
        [Outlet] private TextFieldWithEvents viewAgileDownTriangle { get; set; }
        [Outlet] private LockableButton viewBarButton { get; set; }
        [Outlet] private LockableButton viewExportButton { get; set; }
        [Outlet] private LockableButton viewGanttChartButton { get; set; }
        [Outlet] private TextFieldWithEvents viewGanttChartTriangleBtn { get; set; }
        /// <summary>
        /// The view list is a ClickableTableView from the custom controls namespace, which this
        /// file also imports with a using directive.
        /// </summary>
        [Outlet] private Velvario.ProjectMac.CustomViews.CustomControls.ClickableTableView viewList { get; set; }
        [Outlet] private NSPopover viewNamesPopover { get; set; }
        [Outlet] private LeftImageLockableButton viewNetworkDiagramButton { get; set; }
        [Outlet] private LeftImageLockableButton viewOtherTaskViewsButton { get; set; }
        [Outlet] private LockableButton viewResourceSheetButton { get; set; }
        [Outlet] private LeftImageLockableButton viewResourceUsageButton { get; set; }
        [Outlet] private CustomRibbonTab viewTab { get; set; }
        [Outlet] private CustomRibbonScrollView viewTabScrollView { get; set; }
        [Outlet] private LockableButton viewTaskUsageButton { get; set; }
        [Outlet] private LockableButton viewTeamPlannerButton { get; set; }
        [Outlet] private LeftImageLockableButton viewTimelineButton { get; set; }
        [Outlet] private LockableButton visualReportsBtn { get; set; }
        [Outlet] private CustomRibbonTab windowTab { get; set; }
        [Outlet] private CustomRibbonScrollView windowTabScrollView { get; set; }
        [Outlet] private LeftImageLockableButton workScheduleCalendarButton { get; set; }
        /// <summary>
        /// The wrap text context-menu item is the item whose image wrapTextMenuAction swaps to show
        /// whether the focused column wraps.
        /// </summary>
        [Outlet] private NSMenuItem wrapTextContextMenu { get; set; }
        [Outlet] private LockableButton zoomButton { get; set; }
        [Outlet] private NSView zoomButtonView { get; set; }
        [Outlet] private TextFieldWithEvents zoomDownTriangle { get; set; }
        [Outlet] private LockableButton zoomInButton { get; set; }
        [Outlet] private LockableButton zoomOutButton { get; set; }
        [Outlet] private NSPopover zoomPopover { get; set; }
        #endregion

        #region MenuActions
        /// <summary>
        /// The selector string ends in a colon because the method takes the sender as its one
        /// argument. The interface binds to this exact string, so renaming the string breaks the
        /// connection even if the C# method name stays the same.
        /// </summary>
        [Action("bestFitMenuAction:")]
        void bestFitMenuAction(NSObject sender)
        {
            // Screens that do not implement INewScreen have no grid to fit, and for them the menu
            // item does nothing.
            if (CurrentScreen is INewScreen)
            {
                // The cast repeats the type test above. It is safe to do here only because the is
                // check has just passed for the same CurrentScreen value.
                AlveTra.GridControl.GridControl grid = ((INewScreen)CurrentScreen).GetGridControl();
                if (grid != null)
                {
                    // The column to fit is the one holding the focused cell, found by its position
                    // in TColumns. For example, a focused cell in the third column gives index 2.
                    // FocusedCell is read without a null check, so a grid reaching this line is
                    // expected to have a focused cell.
                    grid.ApplyBestFit(grid.TColumns.IndexOf(grid.FocusedCell.PColumn));
                }
            }
        }
        //Column Settings MenuAction!!
        [Action("columnSettingsMenuAction:")]
        void columnSettingsMenuAction(NSObject sender)
        {
            // A current screen that is not an INewScreen gives no grid here, so the column
            // definition is skipped by the null check on the grid.
            AlveTra.GridControl.GridControl grid = (CurrentScreen as INewScreen)?.GetGridControl();
            // CurrentScreen as INewScreen yields null for other screens, and the null-conditional
            // call then leaves grid null, so this check covers both the wrong screen type and a
            // screen that returns no grid.
            if (grid != null)
            {
                // The column definition is opened for the focused cell's column, located by its
                // index in TColumns in the same way as in the best-fit action.
                ShowColumnDefinition(grid.TColumns.IndexOf(grid.FocusedCell.PColumn), false);
            }
            // ColumnSelectionChanged runs even when no grid was found, so any state it refreshes
            // is updated on every use of this menu item.
            ColumnSelectionChanged();
        }
        //HideColumn MenuAction!!
        [Action("hideColumnMenuAction:")]
        void hideColumnMenuAction(NSObject sender)
        {
            // When HideColumnAction has not been assigned, the menu item silently does nothing
            // instead of raising a NullReferenceException. The hiding logic lives entirely in
            // whatever delegate is stored there.
            if (HideColumnAction != null)
                HideColumnAction.Invoke();
        }
        //InsertColumn MenuAction!!
        [Action("insertColumnMenUAction:")]
        void insertColumnMenUAction(NSObject sender)
        {
            // The selector is spelled "insertColumnMenUAction:" with a capital U, and the
            // interface must use that exact spelling. As with hiding, a null InsertColumnAction
            // turns the menu item into a no-op.
            if (InsertColumnAction != null)
                InsertColumnAction.Invoke();
        }
        //SortByColumn MenuAction!!
        [Action("sortByMenuAction:")]
        void sortByMenuAction(NSObject sender)
        {
            // Unlike the other column actions, sorting does not check the current screen type. It
            // always opens the sort dialog and passes this document so that the window can work on
            // the document's data.
            new SortByWindow(this).showDialog();
        }
        //WrapText MenuAction!!
        [Action("wrapTextMenuAction:")]
        void wrapTextMenuAction(NSObject sender)
        {
            // Nothing happens unless the current screen is an INewScreen, so the menu item has no
            // effect on other views. As in the best-fit action, nothing happens when no grid is
            // returned, and FocusedCell and PColumn are assumed set.
            if (CurrentScreen is INewScreen)
            {
                // Here the type test and the cast are split across two statements, and the cast
                // relies on the is check made just before it.
                AlveTra.GridControl.GridControl grid = ((INewScreen)CurrentScreen).GetGridControl();
                if (grid == null)
                    return;
                // The wrap flag lives on the column object, so toggling it affects every cell in
                // that column. For example, a column that currently does not wrap becomes wrapping
                // here, and the code then takes the first branch below.
                grid.FocusedCell.PColumn.ContentWrapping = !grid.FocusedCell.PColumn.ContentWrapping;
                if (grid.FocusedCell.PColumn.ContentWrapping)
                {
                    // The selected icon, drawn at 20 by 20 points, marks the menu item while
                    // wrapping is on. The image is reloaded from the bundle on every toggle.
                    wrapTextContextMenu.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/WrapTextSelected.png").CGImage, new CGSize(20, 20));
                    // The tracking event is sent only when wrapping is switched on, not when it is
                    // switched off.
                    Velvario.ProjectMac.VelvarioTracking.HTrack.TrackEvent(VelvarioTracking.HTrack.Events.HPM_ContentWrap);
                    ((AlveTra.PseudoInteractions.Control)grid).Invalidate(true);
                }
                else
                {
                    // When wrapping is turned off, the grid's wrapped row counts are reset before
                    // the plain icon is restored. The repaint call made in the other branch is not
                    // made here.
                    grid.ResetNumberOfRowsForWrappedRows();
                    // The plain icon restores the menu item's unselected look, so the image always
                    // matches the flag value set above.
                    wrapTextContextMenu.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/WrapText.png").CGImage, new CGSize(20, 20));
                }
            }
        }
        #endregion
    }
}
