/*
 * Shows a read-only view of one resource assignment in a tabbed modal window loaded from the
 * "ResourceAssignmentInfoDialog" nib. The constructors store the assignment and, optionally, which
 * tab to open. When the nib wakes, AwakeFromNib localizes the captions, selects the tab, wires the
 * buttons and fills every value label using the parent file's default date option and language.
 * showDialog blocks in a modal loop that WindowWillClose ends when OK or Cancel closes the window.
 * The one write to the assignment here is a default flat work contour when none is set.
 */
using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.src.support.Tracking;
using ValdeTra;
using ValdeTra.Mpp;
using SolroTro.Funks;

namespace Velvario.ProjectMac
{
    public partial class ResourceAssignmentInfoDialog : NSWindowController
    {
        /// <summary>
        /// Tab index handed to tabView.SelectAt in AwakeFromNib. Constructors that take no tab
        /// leave it at its default of zero, which selects the first tab.
        /// </summary>
        ResourceAssignmentInfoEnum _selectedTab;
        /// <summary>
        /// Must be set before the nib loads. AwakeFromNib returns at once when it is null, leaving
        /// the labels untouched and the buttons unwired. The handle and coder constructors never
        /// set it.
        /// </summary>
        public ResourceAssignment assignment;

        #region Constructors
        // Called when created from unmanaged code
        public ResourceAssignmentInfoDialog(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        /// <summary>
        /// The base constructor takes the nib name, and the nib loads when Window is first used, so
        /// the assignment set here is in place by the time AwakeFromNib runs.
        /// </summary>
        public ResourceAssignmentInfoDialog(ResourceAssignment assignment) : base("ResourceAssignmentInfoDialog")
        {
            this.assignment = assignment;
            Initialize();
        }
        /// <summary>
        /// Same as above, but also records which tab to open, for example the tracking or notes tab
        /// instead of the first one.
        /// </summary>
        public ResourceAssignmentInfoDialog(ResourceAssignment assignment, ResourceAssignmentInfoEnum selectedTab) : base("ResourceAssignmentInfoDialog")
        {
            this.assignment = assignment;
            this._selectedTab = selectedTab;
            Initialize();
        }
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public ResourceAssignmentInfoDialog(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        #endregion

        void Initialize()
        {
        }

        /// <summary>
        /// Replaces the nib's captions only when the short language is not "En", so English keeps
        /// the nib text. Button titles come from MyDocument.GetRibbonText and the other captions
        /// from the language's key lookup. This touches outlets, so it must run after they are
        /// connected, as it does from AwakeFromNib.
        /// </summary>
        public void SetLanguage()
        {
            if(AppDelegate.lang.ShortLanguage != "En")
            {
                okButton.Title = MyDocument.GetRibbonText("kOK");
                cancelButton.Title = MyDocument.GetRibbonText("kCancel");
                helpBtn.Title = MyDocument.GetRibbonText("kHelp");
                Window.Title = AppDelegate.lang.ValueForKey("kFRMAssignmentInfo");

                assignmentOwnerTextLabel.StringValue = AppDelegate.lang.ValueForKey("kTaskInfo_AssignmentOwner");
                bookingTypeTextLabel.StringValue = AppDelegate.lang.ValueForKey("TASK_BOOKING_TYPE");
                costTextLabel.StringValue = AppDelegate.lang.ValueForKey("kTable_Cost");
                costRateTableTextLabel.StringValue = AppDelegate.lang.ValueForKey("kResouceInfo_CostRate");
                finishTextLabel.StringValue = AppDelegate.lang.ValueForKey("kTaskFieldColumn_Finish");
                resourceGeneralTextLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMTableMore_Resource");
                startTextLabel.StringValue = AppDelegate.lang.ValueForKey("kTaskFieldColumn_Start");
                taskGeneralTextLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMTableMore_Task");
                unitsTextLabel.StringValue = AppDelegate.lang.ValueForKey("kReports_Simple_Units");
                workTextLabel.StringValue = AppDelegate.lang.ValueForKey("kReports_Simple_Work");
                workContourTextLabel.StringValue = AppDelegate.lang.ValueForKey("TASK_WORK_CONTOUR");

                // Captions on the tracking tab. The cost rate caption reuses the same key as the
                // general tab's cost rate caption.
                actualCostTextLabel.StringValue = AppDelegate.lang.ValueForKey("TASK_ACTUAL_COST");
                actualFinishTextLabel.StringValue = AppDelegate.lang.ValueForKey("TASK_ACTUAL_FINISH");
                actualStartTextLabel.StringValue = AppDelegate.lang.ValueForKey("TASK_ACTUAL_START");
                actualWorkTextLabel.StringValue = AppDelegate.lang.ValueForKey("TASK_ACTUAL_WORK");
                costRateTableTrackingTextLabel.StringValue = AppDelegate.lang.ValueForKey("kResouceInfo_CostRate");
                remainingWorkTextLabel.StringValue = AppDelegate.lang.ValueForKey("TASK_REMAINING_WORK");
                resourceTrackingTextLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMTableMore_Resource");
                taskTrackingTextLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMTableMore_Task");
                workTrackingTextLabel.StringValue = AppDelegate.lang.ValueForKey("kTable_Work");
                workCompleteTextLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMFilter_Filters_WorkComplete");

                // Captions on the notes tab.
                taskNotesTextLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMTableMore_Task");
                notesTextLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMAssignmentInfo_TaskName");
                resourceNotesTextLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMAssignmentInfo_ResourceName");
                notesTextLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMAssignmentInfo_Notes_Notes");
            }
        }

        /// <summary>
        /// Records that the dialog was opened, using the runtime class name as its identifier.
        /// </summary>
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            //Track the Dialog showing
            Tracking.Track_DialogOpened(this.GetType().Name);
        }
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            if (assignment == null)
                return;

            SetLanguage();
            // The enum value is cast straight to a tab index, so its numbering has to follow the
            // tab order in the nib.
            tabView.SelectAt((int)_selectedTab);

            // Both OK and Cancel only close the window, so nothing typed in the dialog is saved.
            // Closing raises windowWillClose, which ends the modal loop.
            okButton.Activated += (sender, e) =>
            {
                this.Close();
            };

            cancelButton.Activated += (sender, e) =>
            {
                this.Close();
            };

            // Opens an external help page whose address is built by ExternalFunkLinkBuilder for
            // the given link type.
            helpBtn.Activated += (sender, e) =>
            {
                MacUtils.OpenUrl(
                    ExternalFunkLinkBuilder.GetLink(External_Link_Type.Help_Using_MS_Project)
                );
            };

            // When the assignment has no resource, a new Resource for the same file is used, so
            // the name lookups below have an object to call. It is used only here, and the
            // assignment's Resource stays null.
            Resource resource = assignment.Resource;
            if (resource == null)
                resource = new Resource(assignment.ParentFile, true);

            // Task Labels //
            taskLabel1.StringValue = assignment.Task.GetTaskFieldText(Column.TASK_NAME, assignment.ParentFile.OptionsViewDate.Default, AppDelegate.lang);
            // The same task name is shown on each of the three tabs.
            taskLabel2.StringValue = assignment.Task.GetTaskFieldText(Column.TASK_NAME, assignment.ParentFile.OptionsViewDate.Default, assignment.ParentFile.Lang);
            taskLabel3.StringValue = assignment.Task.GetTaskFieldText(Column.TASK_NAME, assignment.ParentFile.OptionsViewDate.Default, assignment.ParentFile.Lang);

            // Resource Labels //
            resourceLabel1.StringValue = resource.GetResourceFieldText(Column.RESOURCE_NAME, assignment.ParentFile.OptionsViewDate.Default, assignment.ParentFile.Lang);
            // The resource name is repeated on each tab, like the task name above.
            resourceLabel2.StringValue = resource.GetResourceFieldText(Column.RESOURCE_NAME, assignment.ParentFile.OptionsViewDate.Default, assignment.ParentFile.Lang);
            resourceLabel3.StringValue = resource.GetResourceFieldText(Column.RESOURCE_NAME, assignment.ParentFile.OptionsViewDate.Default, assignment.ParentFile.Lang);

            //Work
            workLabel1.StringValue = assignment.GetAssignmentFieldText(Column.TASK_WORK, assignment, ClassType.Task, assignment.ParentFile.OptionsViewDate.Default, assignment.ParentFile.Lang);
            // The work value appears on two tabs, both formatted from the TASK_WORK column.
            workLabel2.StringValue = assignment.GetAssignmentFieldText(Column.TASK_WORK, assignment, ClassType.Task, assignment.ParentFile.OptionsViewDate.Default, assignment.ParentFile.Lang);

            // A missing contour is replaced with a flat one and stored on the assignment, so the
            // label and later readers find a value. The label shows the enum member's name through
            // ToString, which is not localized.
            if(assignment.WorkContour == null)
                assignment.WorkContour = new MPPWorkContour(assignment.ParentFile, MPPWorkContourEnum.FLAT);
            workContourLabel.StringValue = assignment.WorkContour.WorkContour.ToString();

            // The raw percent number gets a "%" suffix, so 50 becomes "50%".
            unitsLabel.StringValue = assignment.Units.Percent.ToString() + "%";

            startLabel.StringValue = assignment.GetAssignmentFieldText(Column.TASK_START, assignment, ClassType.Task, assignment.ParentFile.OptionsViewDate.Default, assignment.ParentFile.Lang);
            finishLabel.StringValue = assignment.GetAssignmentFieldText(Column.TASK_FINISH, assignment, ClassType.Task, assignment.ParentFile.OptionsViewDate.Default, assignment.ParentFile.Lang);

            // Both cost rate table labels show the fixed text "A", whatever the assignment holds.
            costRateTableLabel.StringValue = "A";
            costRateTableLabel2.StringValue = "A";
            bookingLabel.StringValue = assignment.GetAssignmentFieldText(Column.TASK_BOOKING_TYPE, assignment, ClassType.Task, assignment.ParentFile.OptionsViewDate.Default, assignment.ParentFile.Lang);
            costLabel.StringValue = assignment.GetAssignmentFieldText(Column.TASK_COST, assignment, ClassType.Task, assignment.ParentFile.OptionsViewDate.Default, assignment.ParentFile.Lang);
            ownerLabel.StringValue = assignment.GetAssignmentFieldText(Column.TASK_ASSIGNMENT_OWNER, assignment, ClassType.Task, assignment.ParentFile.OptionsViewDate.Default, assignment.ParentFile.Lang);
            actualWorkLabel.StringValue = assignment.GetAssignmentFieldText(Column.TASK_ACTUAL_WORK, assignment, ClassType.Task, assignment.ParentFile.OptionsViewDate.Default, assignment.ParentFile.Lang);
            // An actual start or finish is formatted only when it exists. Otherwise the label
            // shows the localized not-available text.
            if(assignment.ActualStart != null)  actualStartLabel.StringValue = assignment.GetAssignmentFieldText(Column.TASK_ACTUAL_START, assignment, ClassType.Task, assignment.ParentFile.OptionsViewDate.Default, assignment.ParentFile.Lang);
            else actualStartLabel.StringValue = AppDelegate.lang.ValueForKey("kDate_NotAvailable");
            if (assignment.ActualFinish != null) actualFinishLabel.StringValue = assignment.GetAssignmentFieldText(Column.TASK_ACTUAL_FINISH, assignment, ClassType.Task, assignment.ParentFile.OptionsViewDate.Default, assignment.ParentFile.Lang);
            else actualFinishLabel.StringValue  = AppDelegate.lang.ValueForKey("kDate_NotAvailable");
            actualCostLabel.StringValue = assignment.GetAssignmentFieldText(Column.TASK_ACTUAL_COST, assignment, ClassType.Task, assignment.ParentFile.OptionsViewDate.Default, assignment.ParentFile.Lang);
            workCompleteLabel.StringValue = assignment.GetAssignmentFieldText(Column.TASK_PERCENT_WORK_COMPLETE, assignment, ClassType.Task, assignment.ParentFile.OptionsViewDate.Default, assignment.ParentFile.Lang);
            remainingWorkLabel.StringValue = assignment.GetAssignmentFieldText(Column.TASK_REMAINING_WORK, assignment, ClassType.Task, assignment.ParentFile.OptionsViewDate.Default, assignment.ParentFile.Lang);

            // Notes go into a text view, so they are set through Value rather than StringValue.
            notesText.Value = assignment.GetAssignmentFieldText(Column.TASK_NOTES, assignment, ClassType.Task, assignment.ParentFile.OptionsViewDate.Default, assignment.ParentFile.Lang);
        }

        /// <summary>
        /// RunModalForWindow blocks until StopModal is called from WindowWillClose. After that the
        /// window is taken off any sheet and hidden with OrderOut, and only then does the call
        /// return.
        /// </summary>
        public void showDialog()
        {
            NSApplication.SharedApplication.RunModalForWindow(this.Window);
            NSApplication.SharedApplication.EndSheet(this.Window);

            this.Window.OrderOut(this);
        }

        /// <summary>
        /// Exported under the Objective-C selector so AppKit can deliver the close notification to
        /// it.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            // Ends the modal loop started in showDialog. Without this, closing the window would
            // leave showDialog blocked.
            NSApplication.SharedApplication.StopModal();
        }
    }
}
