/*
 * Shows a floating help box for a task or resource table column, with a bold title, a wrapped
 * description and an optional blue "More" link that opens a help page. Create loads the view from
 * the "Tooltip" nib, and AwakeFromNib builds the subviews. SetDataSuccessfully then fills in the
 * localized text and link for a column index, resizes the box to fit and places it at a point.
 * Showing is two-step: StartTimerUntilVisible arms a one-second timer, and its tick shows the box
 * in Host only if isScheduledToShow is still true by then. HideNow cancels a pending show, hides
 * the box and resets the flags so another show can be scheduled.
 */
using System;

using AppKit;
using Foundation;
using ObjCRuntime;
using CoreGraphics;
using static AlveTra.Global;
using ValdeTra.Mpp;
using System.Linq;
using SolroTro.Funks;
using AlveTra;

namespace Velvario.ProjectMac.CustomViews.ColumnTooltips {
    [Register("Tooltip")]
    public partial class Tooltip : NSView {

        #region Private Variables
        /// <summary>
        /// Built in InitializeComponents rather than bound from the nib, so they are null until
        /// AwakeFromNib has run.
        /// </summary>
        private NSTextField NameLabel;
        private NSTextField DescriptionLabel;
        private NSButton linkButton;
        /// <summary>
        /// Computed text kept between calls: ComputeTooltipDataIfAvailable overwrites these only on
        /// its matching paths, so a rejected column can leave a previous column's text in place.
        /// </summary>
        private string descriptionLabelContent = "";
        private string nameLabelContent = "";
        /// <summary>
        /// Link copied from hyperlinkContent during layout; this is the one the "More" button
        /// opens.
        /// </summary>
        private string hyperlinkString;
        private string hyperlinkContent = "";
        #endregion

        #region Public Variables

        /// <summary>
        /// Holds the delay timer; after AwakeFromNib it is never null, though it may already be
        /// invalidated.
        /// </summary>
        public NSTimer timerUntilVisible;

        /// <summary>
        /// Checked by the timer tick to decide whether to show; in this class it is only ever
        /// cleared.
        /// </summary>
        public bool isScheduledToShow;



        /// <summary>
        /// Cleared once the tick has shown the tooltip and set again by HideNow and
        /// InitializeComponents.
        /// </summary>
        public bool canBeScheduledToShow;
        public EventHandler MouseEnterTooltip;// Delegate
        public EventHandler MouseLeaveTooltip;// Delegate

        public string debugText = "";
        public int debugStep = 1;

        /// <summary>
        /// The current tracking area, kept so UpdateTrackingAreas can remove it before adding a
        /// replacement.
        /// </summary>
        private NSTrackingArea m_TrackingArea;


        #endregion
        /// <summary>
        /// Set by SetDataSuccessfully; HideNow uses it to re-enable the document's screen events,
        /// and it may still be null before the first data call.
        /// </summary>
        public MyDocument document;

        #region Computed Properties
        public bool IsMouseOver { get; private set; }
        public float Width { get { return (float)Frame.Width; } }

        public float Height { get { return (float)Frame.Height; } }

        /// <summary>
        /// View the tooltip is added to when shown; if it is null, ShowNow unhides the tooltip but
        /// leaves it detached from any view.
        /// </summary>
        public NSView Host { get; set; }
        #endregion



        #region Constructors
        // Called when created from unmanaged code
        public Tooltip(NativeHandle handle) : base(handle) {
            // Initialize adds nothing; the labels, button and layer are built in AwakeFromNib.
            Initialize();
        }
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public Tooltip(NSCoder coder) : base(coder) {
            Initialize();
        }
        // Shared initialization code
        void Initialize() {

        }

        #endregion
        /// <summary>
        /// Loads the "Tooltip" nib from the main bundle with no owner and returns the first
        /// top-level object that is a Tooltip, or null if there is none. Loading the nib runs
        /// AwakeFromNib, so a returned tooltip already has its subviews.
        /// </summary>
        public static Tooltip Create() {
            NSArray views;
            NSBundle.MainBundle.LoadNibNamed("Tooltip", null, out views);
            foreach (var v in (views)) {
                if (v is Tooltip) {
                    return (Tooltip)v;
                }
            }
            return null;
        }
        /// <summary>
        /// Stores the document, applies the column's text and size, then moves the frame. The order
        /// matters: the move reads Frame.Height, which must already be the new height. Returns
        /// false when the column has no tooltip data, but the frame is still resized and moved.
        /// </summary>
        public bool SetDataSuccessfully(bool areItemsOfTypeTask, int fieldType, CGPoint location, MyDocument doc) {
            document = doc;
            var success = SetTooltipMessageAndLink(areItemsOfTypeTask, fieldType);

            // Lowers the origin by the new height, so in an unflipped host the box hangs below the
            // point; for example, location (100, 400) with a height of 60 gives origin (100, 340).
            var newLocation = new CGPoint(location.X, location.Y - this.Frame.Height);
            this.Frame = new CGRect(newLocation, this.Frame.Size);
            return success;
        }

        /// <summary>
        /// Maps a column index to a localized title, a description and a help link, using the task
        /// column set or the resource column set. Returns true for a supported index and false
        /// otherwise. Results go only into the three content fields; no view is touched here.
        /// </summary>
        public bool ComputeTooltipDataIfAvailable(bool areItemsOfTypeTask, int fieldType) {
            // Cleared first so that a column without a link, or a rejected index, never keeps the
            // previous column's link and does not show a "More" button.
            hyperlinkContent = "";

            if (areItemsOfTypeTask) {
                // The title comes from the shared column-title key table only when the index falls
                // inside it; otherwise nameLabelContent keeps its last value.
                if (fieldType < ColumnTitles.TASK_COLUMNS_KEYS.Count()) {
                    nameLabelContent = lang.ValueForKey(ColumnTitles.TASK_COLUMNS_KEYS[fieldType]);
                }

                // Several columns share one help page: Start and Finish both use the date page,
                // all the baseline columns use the baseline page, and the actual and remaining
                // columns use the time-tracking page.
                switch (fieldType) {
                    case (int)TaskColumn.Name:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskName");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_Concepts_Naming);
                        break;
                    case (int)TaskColumn.ResourceNames:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskResourceNames");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_ResourceNames);
                        break;
                    case (int)TaskColumn.Duration:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskDuration");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_Concepts_NormalDuration);
                        break;
                    case (int)TaskColumn.Start:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskStart");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_Date);
                        break;
                    case (int)TaskColumn.Finish:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskFinish");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_Date);
                        break;
                    case (int)TaskColumn.Work:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskWork");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_Concepts_Work);
                        break;
                    case (int)TaskColumn.Predecessors:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskPredecessors");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_Concepts_Dependencies);
                        break;
                    case (int)TaskColumn.PercentComplete:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskPercentComplete");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_Concepts_TasksAndTheirProperties);
                        break;
                    case (int)TaskColumn.TaskMode:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskTaskMode");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_TaskMode);
                        break;
                    case (int)TaskColumn.Type:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskType");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_Type);
                        break;
                    case (int)TaskColumn.Risk:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskRisk");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ActionsAndTasks_AddingRisk);
                        break;
                    case (int)TaskColumn.ResourcePeaks:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskPeak");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ActionsAndTasks_LookingForSchedulingProblems);
                        break;
                    case (int)TaskColumn.BaselineStart:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskBaselineStart");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_Baseline);
                        break;
                    case (int)TaskColumn.BaselineFinish:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskBaselineFinish");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_Baseline);
                        break;
                    case (int)TaskColumn.BaselineCost:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskBaselineCost");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_Baseline);
                        break;
                    case (int)TaskColumn.BaselineDuration:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskBaselineDuration");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_Baseline);
                        break;
                    case (int)TaskColumn.TaskCalendar:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskTaskCalendar");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_CalendarsAndTasks);
                        break;
                    case (int)TaskColumn.Successors:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskSuccessors");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_Concepts_Dependencies);
                        break;
                    case (int)TaskColumn.Cost:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskCost");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_Cost);
                        break;
                    case (int)TaskColumn.ActualStart:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskActualStart");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_TimeTrackingInGanttChart);
                        break;
                    case (int)TaskColumn.ActualWork:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskActualWork");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_TimeTrackingInGanttChart);
                        break;
                    case (int)TaskColumn.ActualFinish:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskActualFinish");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_TimeTrackingInGanttChart);
                        break;
                    case (int)TaskColumn.ActualDuration:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskActualDuration");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_TimeTrackingInGanttChart);
                        break;
                    case (int)TaskColumn.ActualCost:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskActualCost");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_Cost);
                        break;
                    // ID gets a description but no link, so its tooltip has no "More" button.
                    case (int)TaskColumn.ID:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskID");
                        hyperlinkContent = "";
                        break;
                    case (int)TaskColumn.ConstraintType:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskConstraintType");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_Constraints);
                        break;
                    case (int)TaskColumn.ConstraintDate:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskConstraintDate");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_Constraints);
                        break;
                    case (int)TaskColumn.Deadline:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskDeadline");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_Deadline);
                        break;
                    // Indicators has no link either, so the button stays hidden.
                    case (int)TaskColumn.Indicators:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskIndicators");
                        hyperlinkContent = "";
                        break;
                    case (int)TaskColumn.Notes:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskNotes");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ActionsAndTasks_AddingNotes);
                        break;
                    case (int)TaskColumn.Overallocated:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskOverallocated");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_CPI);
                        break;
                    case (int)TaskColumn.WBS:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskWBS");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_CostBudgeting);
                        break;
                    case (int)TaskColumn.BaselineWork:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskBaselineWork");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_Baseline);
                        break;
                    case (int)TaskColumn.WorkVariance:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskWorkVariance");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_Concepts_TimeManagement);
                        break;
                    case (int)TaskColumn.PercentWComplete:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskPercentWorkComplete");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_Data_Data);
                        break;
                    case (int)TaskColumn.RemainingDuration:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskRemainingDuration");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_TimeTrackingInGanttChart);
                        break;
                    case (int)TaskColumn.RemainingWork:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskRemainingWork");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_TimeTrackingInGanttChart);
                        break;
                    // Unsupported index: returns before descriptionLabelContent is touched, so the
                    // caller's labels still get the text from the last supported column.
                    default:
                        return false;
                }
            } else {
                // Resource branch, same pattern: the title comes from the resource key table when
                // the index is in range, and specific cases below may replace it.
                if (fieldType < ColumnTitles.RESOURCE_COLUMNS_KEYS.Count()) {
                    nameLabelContent = lang.ValueForKey(ColumnTitles.RESOURCE_COLUMNS_KEYS[fieldType]);
                }
                switch (fieldType) {

                    case (int)ResourceColumn.Name:
                        // Replaces the table title with the dedicated resource-name key and reuses
                        // the task-name description key.
                        nameLabelContent = lang.ValueForKey("kResourceFieldColumn_ResourceName");
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_TaskName");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.Resources_ResourceListInformation_ResourceName);
                        break;
                    // Email, material label, initials and group all link to the same resource-name
                    // help page as the Name column.
                    case (int)ResourceColumn.EmailAddress:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_ResourceEmailAddress");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.Resources_ResourceListInformation_ResourceName);
                        break;
                    case (int)ResourceColumn.MaterialLabel:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_ResourceMaterialLabel");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.Resources_ResourceListInformation_ResourceName);
                        break;
                    case (int)ResourceColumn.Initials:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_ResourceInitials");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.Resources_ResourceListInformation_ResourceName);
                        break;
                    case (int)ResourceColumn.Group:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_ResourceGroup");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.Resources_ResourceListInformation_ResourceName);
                        break;
                    case (int)ResourceColumn.MaxUnits:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_ResourceMaxUnits");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_Concepts_MaxUnits);
                        break;
                    case (int)ResourceColumn.StandardRate:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_ResourceStandardRate");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_Concepts_Unit_Rate_CR_BaselineSB);
                        break;
                    case (int)ResourceColumn.CostPerUse:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_ResourceCostPerUse");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_Concepts_Unit_Rate_CR_BaselineSB);
                        break;
                    case (int)ResourceColumn.BaseCalendar:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_ResourceBaseCalendar");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.Resources_ResourceSchedulingInformation_BaseCalendar);
                        break;
                    case (int)ResourceColumn.Code:
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_ResourceCode");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ProjectPlan_ColumnUsage_Type);
                        break;
                    // Unscheduled-tasks pseudo-column: it overrides the title with the team
                    // planner's label.
                    case (int)ResourceColumn.TaskStatusResourceStatusUnscheduledTasks://unscheduled tasks
                        nameLabelContent = lang.ValueForKey("kTeamPlanner_UnscheduledTasks");
                        descriptionLabelContent = lang.ValueForKey("kColumnTooltip_UnscheduledTasks");
                        hyperlinkContent = ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.support.ResourcePlan_ResourcePlan_TasksWithoutAssignedResourcesTab);
                        break;
                    default:
                        return false;
                }
            }
            return true;
        }



        /// <summary>
        /// Runs the data lookup, pushes the results into the labels and the link, then sizes the
        /// view and lays out its subviews from the top down. It returns the lookup result, but the
        /// labels are updated and laid out even when that result is false.
        /// </summary>
        private bool SetTooltipMessageAndLink(bool areItemsOfTypeTask, int fieldType) {
            var success = ComputeTooltipDataIfAvailable(areItemsOfTypeTask, fieldType);
            DescriptionLabel.StringValue = descriptionLabelContent;
            NameLabel.StringValue = nameLabelContent;
            hyperlinkString = hyperlinkContent;

            // The description wraps at this width. The title label is not constrained, so a long
            // title can make the box wider than 270.
            nfloat maxWidth = 250;

            CGSize nameLabelSize = NameLabel.FittingSize;
            // A width of 250 with unlimited height makes the wrapping label report how many lines
            // it needs.
            CGSize descriptionLabelSize = DescriptionLabel.SizeThatFits(new CGSize(maxWidth, System.Runtime.InteropServices.NFloat.MaxValue));
            // Measured before the title is reset below, so this size comes from the "More" title
            // set in InitializeComponents.
            CGSize linkButtonSize = linkButton.FittingSize;
            // The 15 points are three 5-point gaps: above the title, between title and
            // description, and below the description. For example, a 16-point title and a 48-point
            // description give 79.
            nfloat totalHeight = nameLabelSize.Height + descriptionLabelSize.Height + 15;
            // 5 points on the left plus 15 of slack on the right; a 240-wide description gives a
            // width of 260.
            nfloat maxWidthValue = (nfloat)Math.Max(nameLabelSize.Width,descriptionLabelSize.Width)+20;
            // The button is shown only when the chosen column has a non-empty link.
            if (!string.IsNullOrEmpty(hyperlinkString)) {
                linkButton.Hidden = false;
                linkButton.Title = "More";
                var attributedTitle = new NSMutableAttributedString("More");
                // Colors the whole title blue so the borderless button looks like a link.
                attributedTitle.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Blue,new NSRange(0,attributedTitle.Length));
                linkButton.AttributedTitle = attributedTitle;
                // Adds the button height and one more 5-point gap, so with a 20-point button the
                // earlier 79 becomes 104.
                totalHeight += linkButtonSize.Height + 5;
                maxWidthValue = (nfloat)Math.Max(maxWidthValue, linkButtonSize.Width+20);
            } else {
                this.linkButton.Hidden = true;
            }

            // Must come before the subview frames below, which measure their Y positions down from
            // this height.
            this.SetFrameSize(new CGSize(maxWidthValue, totalHeight));

            // The view is not flipped, so Y grows upward and the title is placed 5 points below
            // the top edge at x = 5. With title height n, description d and button l, this gives
            // the title Y = d + l + 15 when the link is shown.
            NameLabel.Frame = new CGRect(5, this.Frame.Height - nameLabelSize.Height - 5, nameLabelSize.Width, nameLabelSize.Height);
            DescriptionLabel.Frame = new CGRect(5, NameLabel.Frame.Y - descriptionLabelSize.Height - 5, descriptionLabelSize.Width, descriptionLabelSize.Height);
            // With a link the button ends at Y = 5, the bottom margin. Without one the height
            // leaves no room, so Y becomes -l, below the view, but the button is hidden.
            linkButton.Frame = new CGRect(5, DescriptionLabel.Frame.Y - linkButtonSize.Height - 5, linkButtonSize.Width, linkButtonSize.Height);

         

            // Rebuilds the tracking area so enter and exit events match the new size.
            SetupTrackingArea();

            return success;
        }
        /// <summary>
        /// Arms the show delay; the tick invalidates the timer itself, so each start leads to at
        /// most one show attempt, one second later.
        /// </summary>
        public void StartTimerUntilVisible() {
            timerUntilVisible = NSTimer.CreateScheduledTimer(1.0f, HoverUntilTooltipBecomesVisible_Tick);
        }

        /// <summary>
        /// Builds the subviews and the layer look. It runs once from AwakeFromNib and must run
        /// before any SetDataSuccessfully call, because layout reads the labels and button.
        /// </summary>
        private void InitializeComponents() {
            // Starting and then invalidating at once leaves a non-null but inactive timer in the
            // field.
            StartTimerUntilVisible();
            timerUntilVisible.Invalidate();
            isScheduledToShow = false;
            canBeScheduledToShow = true;
            NameLabel = new NSTextField();
            NameLabel.StringValue = "NAME";
            NameLabel.TextColor = NSColor.Black;
            NameLabel.Font = NSFont.BoldSystemFontOfSize(12);
            // Borderless, non-editable and transparent, so the text field reads as plain text on
            // the tooltip.
            NameLabel.Bordered = false;
            NameLabel.Editable = false;
            NameLabel.DrawsBackground = false;

            DescriptionLabel = new NSTextField();
            DescriptionLabel.StringValue = "DESCRIPTION";
            DescriptionLabel.TextColor = NSColor.Black;
            DescriptionLabel.Font = NSFont.SystemFontOfSize(12);
            DescriptionLabel.Bordered = false;
            DescriptionLabel.Editable = false;
            DescriptionLabel.DrawsBackground = false;
            // Multi-line, word-wrapped mode is what lets SizeThatFits return a taller size for
            // long descriptions instead of one wide line.
            DescriptionLabel.UsesSingleLineMode = false;
            DescriptionLabel.Cell.Wraps = true;
            DescriptionLabel.Cell.LineBreakMode = NSLineBreakMode.ByWordWrapping;

            linkButton = new NSButton();
            linkButton.BezelStyle = NSBezelStyle.RoundRect;
            linkButton.Title = "More";
            // Hidden until a column with a link is laid out.
            linkButton.Hidden = true;
            linkButton.Bordered = false;
           // A click opens whatever hyperlinkString the last layout stored.
           linkButton.Activated += LinkLabel_LinkClicked;

            AddSubview(NameLabel);
            AddSubview(DescriptionLabel);
            AddSubview(linkButton);
              // Layer-backed, with a white background and 5-point rounded corners, matching the
              // shape drawn in DrawRect.
              WantsLayer = true;
            Layer.BackgroundColor = NSColor.White.CGColor;
            Layer.CornerRadius = 5;
        }
        /// <summary>
        /// Draws a 1-point grey rounded border along the bounds, then fills the inside white; the
        /// subviews draw on top of this.
        /// </summary>
        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);

            NSBezierPath borderPath = NSBezierPath.FromRoundedRect(this.Bounds, 5, 5);
            NSColor.FromRgb(161, 161, 161).SetStroke();

            borderPath.LineWidth = 1;
            borderPath.Stroke();


            // Inset by 1 point so the white fill does not paint over the border stroked just
            // before it.
            NSBezierPath fillPath = NSBezierPath.FromRoundedRect(this.Bounds.Inset(1, 1), 5, 5);
            NSColor.White.SetFill();
            fillPath.Fill();
        }

        /// <summary>
        /// Shows the tooltip only if a caller has requested a show and no HideNow has cleared the
        /// request before the delay ran out. After showing, both flags are cleared, so no further
        /// show is scheduled until HideNow resets them.
        /// </summary>
        private void HoverUntilTooltipBecomesVisible_Tick(NSTimer timer) {
            if (isScheduledToShow) {
                ShowNow();
                isScheduledToShow = false;
                canBeScheduledToShow = false;
            }
            // Invalidated whether or not a show happened, so a timer never fires twice.
            timerUntilVisible?.Invalidate();
        }


        /// <summary>
        /// The event's window point is converted into this view's coordinates (a null view means
        /// window coordinates) and tested against the bounds.
        /// </summary>
        public bool IsCursorOverControl(NSEvent theEvent) {
            var locationInTooltip = ConvertPointFromView(theEvent.LocationInWindow, null);
            return (Bounds.Contains(locationInTooltip));
        }

        void LinkLabel_LinkClicked(object sender, EventArgs e) {

            MacUtils.OpenUrl(hyperlinkString);
        }


        /// <summary>
        /// True while a show is pending, even if the view is still hidden; otherwise true when it
        /// is not hidden.
        /// </summary>
        public bool IsVisibleOrScheduledToShow() {
            if (isScheduledToShow) {
                return true;
            }
            return !Hidden;
        }



        /// <summary>
        /// Unhides first, then re-adds to Host, so the view appears at the front of Host's
        /// subviews.
        /// </summary>
        public void ShowNow() {
            Hidden = false;
            AttachToSuperview();
        }

        /// <summary>
        /// Removing first and then adding again places the tooltip above its siblings on each show.
        /// With no Host it ends up removed and stays detached.
        /// </summary>
        public void AttachToSuperview() {
            RemoveFromSuperview();
            if (Host == null) {
                return;
            }
            Host.AddSubview(this);
            BecomeFirstResponder();
        }

        private bool IsMouseInsideTooltip() {
            // NSEvent.CurrentMouseLocation is in screen coordinates, so it is first converted to
            // window coordinates, which converting from a null view expects.
            var mouseLocation = NSEvent.CurrentMouseLocation;
            var locationInWindow = Window != null ? Window.ConvertPointFromScreen(mouseLocation) : mouseLocation;
            var locationInTooltip = ConvertPointFromView(locationInWindow, null);

            return Bounds.Contains(locationInTooltip);
        }

        /// <summary>
        /// Hides when the pointer is outside and the tooltip is showing or about to show, so this
        /// also cancels a pending show.
        /// </summary>
        public void HideTooltipIfNeeded() {
            if (!IsMouseInsideTooltip() && IsVisibleOrScheduledToShow()) {
                HideNow();
            }
        }
        /// <summary>
        /// The test uses the current pointer position from IsMouseInsideTooltip, not the position
        /// in the event.
        /// </summary>
        public void HideIfMouseOutsideTooltip(NSEvent theEvent) {
            if (!IsMouseInsideTooltip()) {
                HideNow();
            }
        }
        /// <summary>
        /// Resets the state for the next hover. Stopping the timer before hiding means a pending
        /// tick cannot show the box again, and screen events on the document are turned back on.
        /// </summary>
        public void HideNow() {
            canBeScheduledToShow = true;
            timerUntilVisible?.Invalidate();
            isScheduledToShow = false;
            Hidden = true;
            document?.EnableScreenEvents();
        }

        /// <summary>
        /// Returning true lets the BecomeFirstResponder calls in AttachToSuperview and AwakeFromNib
        /// be accepted.
        /// </summary>
        public override bool AcceptsFirstResponder() {
            return true;
        }
        /// <summary>
        /// In AppKit, this makes a click in an inactive window reach the tooltip, so the "More"
        /// button responds on the first click.
        /// </summary>
        public override bool AcceptsFirstMouse(NSEvent theEvent) {
            return true;
        }

        /// <summary>
        /// Sent by the tracking area when the pointer leaves; it hides the box only if the pointer
        /// really is outside the bounds.
        /// </summary>
        public override void MouseExited(NSEvent e) {
            base.MouseExited(e);
            HideIfMouseOutsideTooltip(e);
        }

        [Export("awakeFromNib")]
        public override void AwakeFromNib() {
            base.AwakeFromNib();

            // Subviews have to exist before the tracking area and before any data call, so
            // InitializeComponents comes first.
            InitializeComponents();
            SetupTrackingArea();
            BecomeFirstResponder();
        }

        /// <summary>
        /// Also called by AppKit when the view's geometry changes. The old area is removed so areas
        /// do not pile up after repeated resizes.
        /// </summary>
        public override void UpdateTrackingAreas() {

            if (m_TrackingArea != null) {
                RemoveTrackingArea(m_TrackingArea);
            }

            // Events are sent only while the window is key. InVisibleRect makes AppKit follow the
            // view's visible rect instead of the rect passed below, and MouseMoved is requested
            // along with enter and exit.
            var options = NSTrackingAreaOptions.ActiveInKeyWindow | NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.InVisibleRect;
            // The owner is this view, so the exit events reach MouseExited above.
            m_TrackingArea = new NSTrackingArea(this.Bounds, options, this, null);
            this.AddTrackingArea(m_TrackingArea);

            base.UpdateTrackingAreas();
        }
        /// <summary>
        /// Called after each layout and from AwakeFromNib to refresh the tracking area for the
        /// current size.
        /// </summary>
        void SetupTrackingArea() {
            UpdateTrackingAreas();
        }
    }
}
