/*
 * Sets up four ribbon tabs of the document window: Project, Team, Task and Scrum. Each tab has its
 * own setup method, which gives every button an image, a title key and a RibbonButtonItemType
 * value. Some buttons also get a ParentDocument link, the IsRibbonFunctionality flag or a
 * drop-down triangle. Each method then binds the tab to its scroll view and registers the tab in
 * RibbonTabsDictionary under its TabType. The methods share the document's _ribbonScrollingManager
 * and RibbonTabsDictionary, and project viewer mode hides or moves buttons on the Project and Task
 * tabs.
 */
using System;

using Foundation;
using AppKit;
using ObjCRuntime;
using System.Collections.Generic;

using System.Linq;
using Velvario.ProjectMac;
using CoreGraphics;
using ValdeTra.src.util;

namespace Velvario.ProjectMac
{
	public partial class MyDocument : NSDocument, IRefreshableUPS
	{
        /// <summary>
        /// Configures the Project ribbon tab in a fixed sequence: images, title keys, button types,
        /// flags and document links, scrolling pairs, viewer-mode adjustments, tab registration and
        /// drop-down triangles. It reads AppDelegate.IsProjectViewer once, so the viewer layout
        /// follows that value at the time of the call. The dictionary and hidden-button checks mean
        /// a repeat call does not add the tab or updateProjectButton a second time.
        /// </summary>
        void SetUpProjectTab()
        {
            // Each bundle image is wrapped in a new NSImage at one of two sizes. UpImageSize is
            // used for the large buttons (zoom, subproject, project info, protect plan, update,
            // move, baseline, working time) and LeftImageSize for the rest. The LeftImageSize
            // group is exactly the set passed to the scrolling manager below.
            zoomButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Zoom.png").CGImage, UpImageSize);
            subprojectButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/SubprojectInsert.png").CGImage, UpImageSize);
            customFieldsButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/CustomFields.png").CGImage, LeftImageSize);
            projectInfoButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/ProjectInfo.png").CGImage, UpImageSize);
            protectPlanButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/ProtectPlan.png").CGImage, UpImageSize);
            updateProjectButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Project_UpdateProject.png").CGImage, UpImageSize);
            outlineButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/OutlineGallery.png").CGImage, LeftImageSize);
            sortButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/SortGallery.png").CGImage, LeftImageSize);
            filterButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/FiltersGallery.png").CGImage, LeftImageSize);
            autoFilterButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/AutoFilter.png").CGImage, LeftImageSize);
            groupButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/GroupingsGallery.png").CGImage, LeftImageSize);
            tablesButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/TablesGallery.png").CGImage, LeftImageSize);
            goToButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/GoTo.png").CGImage, LeftImageSize);
            scrollToButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/ScrollToTask.png").CGImage, LeftImageSize);
            criticalPathButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/CriticalPath.png").CGImage, LeftImageSize);
            projectGoalsButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/ProjectGoals.png").CGImage, LeftImageSize);
            moveProjectButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/ProjectMove.png").CGImage, UpImageSize);
            baselineButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/BaselineSet.png").CGImage, UpImageSize);
            agileButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Agile/agile.png").CGImage, LeftImageSize);
            changeWorkingTimeButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/ChangeWorkingTime.png").CGImage, UpImageSize);

            // Title keys are stored as given. Keys such as "TASK_AGILE" are shared with a button
            // on another tab (scrumAgileBtn uses the same key).
            subprojectButton.LangKeyTitle = "kProject_Subproject";
            zoomButton.LangKeyTitle = "kProject_Zoom";
            projectInfoButton.LangKeyTitle = "kProject_Information";
            protectPlanButton.LangKeyTitle = "kProtectEditing_ProtectPlan";
            customFieldsButton.LangKeyTitle = "kInfo_CustomFields";
            updateProjectButton.LangKeyTitle = "kUpdateProject_Title";
            outlineButton.LangKeyTitle = "kProject_Outline";
            sortButton.LangKeyTitle = "kProject_Sort";
            filterButton.LangKeyTitle = "kFRMFilter";
            autoFilterButton.LangKeyTitle = "kProject_Autofilter";
            groupButton.LangKeyTitle = "kResourceFieldColumn_Group";
            tablesButton.LangKeyTitle = "kTable";
            criticalPathButton.LangKeyTitle = "kCriticalPath";
            changeWorkingTimeButton.LangKeyTitle = "kProject_ChangeWorkingTime";
            projectGoalsButton.LangKeyTitle = "kProject_Goals";
            moveProjectButton.LangKeyTitle = "kProject_MoveProject";
            baselineButton.LangKeyTitle = "kProject_BaselineSet";
            agileButton.LangKeyTitle = "TASK_AGILE";
            scrollToButton.LangKeyTitle = "kEdit_ScrollTo";
            goToButton.LangKeyTitle = "kEdit_GoTo";

            // Each button gets its own RibbonButtonItemType value. agileButton here shares its
            // image and title key with scrumAgileBtn but gets AgileButton, not ScrumAgileButton,
            // so the two buttons can be told apart by their type.
            subprojectButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.SubprojectButton;
            subprojectButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.SubprojectButton;
            zoomButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ZoomButton;
            projectInfoButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ProjectInfoWindowButton;
            protectPlanButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ProtectPlanWindowButton;
            customFieldsButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.CustomFieldsButton;
            updateProjectButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.UpdateProjectWindowButton;
            outlineButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.OutlineButton;
            sortButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.SortButton;
            filterButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.FilterButton;
            autoFilterButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.AutofilterButton;
            groupButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.GroupButton;
            tablesButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.TablesButton;
            criticalPathButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.CriticalPathButton;
            changeWorkingTimeButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ChangeWorkingTimePopupButton;
            projectGoalsButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ProjectGoalsButton;
            moveProjectButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.MoveProjectButton;
            baselineButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.BaselineButton;
            agileButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.AgileButton;
            scrollToButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ScrollToTaskButton;
            goToButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.GoToTaskButton;

            // Only these five Project buttons get the flag; every other button on this tab keeps
            // whatever value it already had.
            customFieldsButton.IsRibbonFunctionality = true;
            projectInfoButton.IsRibbonFunctionality = true;
            updateProjectButton.IsRibbonFunctionality = true;
            changeWorkingTimeButton.IsRibbonFunctionality = true;
            moveProjectButton.IsRibbonFunctionality = true;

            // Seven buttons get a back reference to this document. The scrolling-list buttons,
            // baseline, move project and agile are not linked here.
            subprojectButton.ParentDocument = this;
            zoomButton.ParentDocument = this;
            customFieldsButton.ParentDocument = this;
            projectInfoButton.ParentDocument = this;
            protectPlanButton.ParentDocument = this;
            updateProjectButton.ParentDocument = this;
            changeWorkingTimeButton.ParentDocument = this;

            // The list holds exactly the twelve Project buttons drawn at LeftImageSize. The large
            // up-image buttons are kept out, so only the small side-image buttons are paired for
            // scrolling.
            List<LeftImageLockableButton> buttons = new List<LeftImageLockableButton> {
                outlineButton, sortButton, filterButton, autoFilterButton, groupButton,
                tablesButton, goToButton, scrollToButton, criticalPathButton, projectGoalsButton,
                agileButton, customFieldsButton
            };

            // Creates ribbon scrolling exceptions
            _ribbonScrollingManager.SetAnchorAndPairForButton(buttons, this);

            // In viewer mode the update button is hidden, and the protect plan button takes the
            // update button's size and Y, shifted 10 points left. For example, an update frame at
            // X 200 puts protect plan at X 190. The separator next to it is hidden too.
            if (AppDelegate.IsProjectViewer)
            {
                // Setting custom frame
                protectPlanButton.Frame = new CGRect(updateProjectButton.Frame.X - (nfloat)10,
                                                     updateProjectButton.Frame.Y,
                                                     updateProjectButton.Frame.Width,
                                                     updateProjectButton.Frame.Height);

                // Hiding only affects visibility. The update button's frame was already read above
                // to place protect plan.
                updateProjectButton.Hidden = true;

                // The separator would otherwise sit beside a gap where the update button used to
                // be.
                protectPlanLineSeparator.Hidden = true;

                // The Contains check keeps updateProjectButton from being listed twice if this
                // setup runs again.
                if (!this.HiddenRibbonButtons.Contains(updateProjectButton))
                {
                    this.HiddenRibbonButtons.Add(updateProjectButton);
                }
            }

            // The scroll view gets the tab title and a link back to this document before it is
            // attached to projectTab.
            projectRibbonTabScrollView.Title = "Project";
            projectTab.Title = "Project";
            projectRibbonTabScrollView.Document = this;
            projectTab.ScrollView = projectRibbonTabScrollView;

            // The first tab registered for TabType.Project stays in the dictionary. A later call
            // neither replaces it nor adds a duplicate key.
            if (!RibbonTabsDictionary.ContainsKey(TabType.Project))
            {
                RibbonTabsDictionary.Add(TabType.Project, projectTab);
            }

            // Nine buttons are tied to their drop-down triangle controls. The other Project
            // buttons get no triangle.
            sortButton.AssignedTriangleButton = sortDownTriangle;
            outlineButton.AssignedTriangleButton = outlineDownTriangle;
            filterButton.AssignedTriangleButton = filterDownTriangle;
            groupButton.AssignedTriangleButton = groupDownTriangle;
            tablesButton.AssignedTriangleButton = tablesDownTriangle;
            baselineButton.AssignedTriangleButton = baselineDownTriangle;
            subprojectButton.AssignedTriangleButton = subprojectDownTriangle;
            zoomButton.AssignedTriangleButton = zoomDownTriangle;
            protectPlanButton.AssignedTriangleButton = protectPlanDownTriangle;
        }

        /// <summary>
        /// Runs resourceInfoButton's action as if the user clicked it, passing the button itself as
        /// sender, so code calling this shares the same path as a real click on the Team tab.
        /// </summary>
        public void ShowResourceInformation()
        {
            resourceInfoButton.PerformClick(resourceInfoButton);
        }

        /// <summary>
        /// Configures the Team ribbon tab: titles, images, document links, flags and types for its
        /// resource buttons, then scrolling pairs, the assign drop-down, and the tab's scroll view
        /// and dictionary entry. Unlike the Project tab, nothing here depends on project viewer
        /// mode.
        /// </summary>
        void SetUpTeamTab()
        {
            // Title keys are stored as given for each Team button.
            assignResourcesButton.LangKeyTitle = "kAssign";
            manageTeamButton.LangKeyTitle = "Tgf_ManageTeam";
            importTeamButton.LangKeyTitle = "Tgf_ImportTeam";
            manageAccountButton.LangKeyTitle = "kUPS_ManageAccount";
            addMemberButton.LangKeyTitle = "kTgf_AddTeamMember";
            resourceInfoButton.LangKeyTitle = "kFRMResourceInfo";
            resourceNotesButton.LangKeyTitle = "kResource_ResNotes";
            teamLevellAllButton.LangKeyTitle = "kResourceLveling_LevelAll";
            teamLevelResourceButton.LangKeyTitle = "kResourceLveling_LevelResource";
            teamClearLevellingButton.LangKeyTitle = "kResourceLveling_ClearLeveling";
            deleteResourceButton.LangKeyTitle = "kEdit_DeleteResource";
            workScheduleCalendarButton.LangKeyTitle = "kTeamScheduling_WorkScheduleCalendar";
            teamMemberPlannerButton.LangKeyTitle = "kTeamScheduling_TeamMemberPlanner";

            // importTeamButton, addMemberButton, assignResourcesButton, resourceInfoButton and
            // teamLevelResourceButton use UpImageSize; the other eight use LeftImageSize.
            // deleteResourceButton reuses the Delete image that deleteTaskButton also loads on the
            // Task tab.
            importTeamButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Resources/ResourcePoolImport.png").CGImage, UpImageSize);
            manageTeamButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Resources/ResourcePoolExport.png").CGImage, LeftImageSize);
            manageAccountButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Team/ManageAccount.png").CGImage, LeftImageSize);
            addMemberButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/InsertResource.png").CGImage, UpImageSize);
            assignResourcesButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Assign.png").CGImage, UpImageSize);
            teamLevellAllButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Team/LevelNow.png").CGImage, LeftImageSize);
            teamClearLevellingButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Team/LevelingClear.png").CGImage, LeftImageSize);
            resourceInfoButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/ResourceInformation.png").CGImage, UpImageSize);
            deleteResourceButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Delete.png").CGImage, LeftImageSize);
            resourceNotesButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/ResourceNotes.png").CGImage, LeftImageSize);
            teamLevelResourceButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Team/LevelResource.png").CGImage, UpImageSize);
            workScheduleCalendarButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Team/WorkScheduleCalendar.png").CGImage, LeftImageSize);
            teamMemberPlannerButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Team/TeamMemberPlanner.png").CGImage, LeftImageSize);

            // Only the five buttons drawn at UpImageSize are linked back to this document.
            importTeamButton.ParentDocument = this;
            addMemberButton.ParentDocument = this;
            assignResourcesButton.ParentDocument = this;
            importTeamButton.ParentDocument = this;
            teamLevelResourceButton.ParentDocument = this;
            resourceInfoButton.ParentDocument = this;

            // The same five up-image buttons are the ones marked with IsRibbonFunctionality.
            importTeamButton.IsRibbonFunctionality = true;
            addMemberButton.IsRibbonFunctionality = true;
            resourceInfoButton.IsRibbonFunctionality = true;
            teamLevelResourceButton.IsRibbonFunctionality = true;
            assignResourcesButton.IsRibbonFunctionality = true;

            // Each Team button gets its own RibbonButtonItemType value, the same way as on the
            // Project tab.
            assignResourcesButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.AssignResource;
            importTeamButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ImportTeamResources;
            manageTeamButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ManageTeam;
            manageAccountButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ManageAccount;
            addMemberButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.AddTeamMember;
            resourceInfoButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ResourceInfo;
            resourceNotesButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ResourceNotes;
            teamLevellAllButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.LevelingAll;
            teamLevelResourceButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.LevelThisResource;
            teamClearLevellingButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ClearLeveling;
            deleteResourceButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.DeleteResource;
            workScheduleCalendarButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.WorkScheduleCalendar;
            teamMemberPlannerButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.TeamMemberPlanner;

            // The list holds exactly the eight Team buttons drawn at LeftImageSize.
            // teamLevelResourceButton uses UpImageSize and is left out.
            List<LeftImageLockableButton> buttons = new List<LeftImageLockableButton> {
                manageTeamButton, manageAccountButton, workScheduleCalendarButton,
                teamMemberPlannerButton, deleteResourceButton, resourceNotesButton,
                teamLevellAllButton, teamClearLevellingButton
            };

            _ribbonScrollingManager.SetAnchorAndPairForButton(buttons, this);

            // assignResourcesButton is the only Team button with a drop-down triangle.
            assignResourcesButton.AssignedTriangleButton = assignDownTriangle;

            // The chained assignment sets the same title on the tab and its scroll view before the
            // two are linked.
            teamTab.Title = teamRibbonTabScrollView.Title = "Team";
            teamTab.ScrollView = teamRibbonTabScrollView;
            teamRibbonTabScrollView.Document = this;

            // Registers the Team tab only if TabType.Team has no entry yet.
            if (!RibbonTabsDictionary.ContainsKey(TabType.Team))
            {
                RibbonTabsDictionary.Add(TabType.Team, teamTab);
            }
        }

        /// <summary>
        /// Configures the Task ribbon tab: editing, outline, link and insert buttons, then their
        /// scrolling pairs, the scroll view and tab entry, and the drop-down triangles. It also
        /// sets up the borders of the embedded font controls. Project viewer mode is read at the
        /// end and decides whether the delete button is shown.
        /// </summary>
        void SetUpTaskTab()
        {
            // Title keys are stored as given for each Task button.
            undoButton.LangKeyTitle = "kEdit_Undo";
            redoButton.LangKeyTitle = "kEdit_Redo";
            outdentButton.LangKeyTitle = "kProject_Outline_Outdent";
            indentButton.LangKeyTitle = "kProject_Outline_Indent";
            splitTaskButton.LangKeyTitle = "kWindow_Split";
            cutButton.LangKeyTitle = "kEdit_Cut";
            copyButton.LangKeyTitle = "kEdit_Copy";
            deleteTaskButton.LangKeyTitle = "kDelete";
            markOnTrackButton.LangKeyTitle = "kMarkOnTrack";
            linkButton.LangKeyTitle = "kLink";
            taskinfoButton.LangKeyTitle = "kProject_TaskInfo";
            taskNotesButton.LangKeyTitle = "kProject_TaskNotes";
            findTaskButton.LangKeyTitle = "kTask_Find";
            fillTaskButton.LangKeyTitle = "kFill";
            selectAllButton.LangKeyTitle = "kEdit_SelectAll";
            unlinkButton.LangKeyTitle = "kUnlink";
            insertMilestoneButton.LangKeyTitle = "Task_Insert_Milestone";
            insertSummaryButton.LangKeyTitle = "Task_Insert_Summary";
            ganttChartTaskTabButton.LangKeyTitle = "kView_Gantt_Chart";
            pasteButton.LangKeyTitle = "kEdit_Paste";
            insertTaskButton.LangKeyTitle = "kInsert";

            // Each Task button gets its own RibbonButtonItemType value. ganttChartTaskTabButton
            // gets a type of its own, separate from any Gantt button on other tabs.
            undoButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.UndoButton;
            redoButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.RedoButton;
            outdentButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.OutdentButton;
            indentButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.IndentButton;
            splitTaskButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.SplitTaskWindowButton;
            cutButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.CutButton;
            copyButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.CopyButton;
            deleteTaskButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.DeleteTaskButton;
            markOnTrackButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.MarkOnTrackButton;
            linkButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.LinkButton;
            taskinfoButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.TaskInformationButton;
            taskNotesButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.TaskNotesButton;
            findTaskButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.FindTaskButton;
            fillTaskButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.FillDownToolButton;
            selectAllButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.SelectAllButton;
            unlinkButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.UnlinkButton;
            insertMilestoneButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.InsertMilestoneButton;
            insertSummaryButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.InsertSummaryButton;
            pasteButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.PasteButton;
            insertTaskButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.InsertTaskButton;
            ganttChartTaskTabButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.GanttChartTaskTabButton;

            // Only ganttChartTaskTabButton, pasteButton and insertTaskButton use UpImageSize;
            // every other Task button is drawn at LeftImageSize.
            ganttChartTaskTabButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/ViewIcons/GanttChart.png").CGImage, UpImageSize);
            undoButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Undo.png").CGImage, LeftImageSize);
            redoButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Redo.png").CGImage, LeftImageSize);
            pasteButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Paste.png").CGImage, UpImageSize);
            cutButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Cut.png").CGImage, LeftImageSize);
            copyButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Copy.png").CGImage, LeftImageSize);
            outdentButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Outdent.png").CGImage, LeftImageSize);
            indentButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Indent.png").CGImage, LeftImageSize);
            linkButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Link.png").CGImage, LeftImageSize);
            unlinkButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Unlink.png").CGImage, LeftImageSize);
            splitTaskButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/TaskSplit.png").CGImage, LeftImageSize);
            markOnTrackButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Task_MarkOnTrack.png").CGImage, LeftImageSize);
            insertTaskButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/InsertTask.png").CGImage, UpImageSize);
            insertMilestoneButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Timeline/add-milestone.png").CGImage, LeftImageSize);
            insertSummaryButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Summary.png").CGImage, LeftImageSize);
            taskinfoButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/TaskInformation.png").CGImage, LeftImageSize);
            taskNotesButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/TaskNotes.png").CGImage, LeftImageSize);
            selectAllButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/SelectAll.png").CGImage, LeftImageSize);
            deleteTaskButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Delete.png").CGImage, LeftImageSize);
            findTaskButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/FindTask.png").CGImage, LeftImageSize);

            // The fill image is loaded from the Images root, not from the Ribbon folder used for
            // the other buttons.
            fillTaskButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/FillDown.png").CGImage, LeftImageSize);

            // Undo and redo are hidden, but they are still configured above and included in the
            // scrolling list below.
            undoButton.Hidden = redoButton.Hidden = true;

            // The list holds exactly the eighteen Task buttons drawn at LeftImageSize, hidden undo
            // and redo included. The three up-image buttons are left out.
            List<LeftImageLockableButton> buttons = new List<LeftImageLockableButton> {
                undoButton, redoButton, copyButton, cutButton,
                outdentButton, indentButton, linkButton, unlinkButton,
                markOnTrackButton, splitTaskButton, insertMilestoneButton,
                insertSummaryButton, taskinfoButton, taskNotesButton,
                selectAllButton, deleteTaskButton, findTaskButton, fillTaskButton
            };

            // Only the paste and insert task buttons get the flag on this tab.
            pasteButton.IsRibbonFunctionality = true;
            insertTaskButton.IsRibbonFunctionality = true;

            // The three up-image buttons are the only Task buttons linked back to this document.
            pasteButton.ParentDocument = this;
            insertTaskButton.ParentDocument = this;
            ganttChartTaskTabButton.ParentDocument = this;

            _ribbonScrollingManager.SetAnchorAndPairForButton(buttons, this);

            // The cast to CustomRibbonScrollView gives access to its Title and Document members,
            // which the next lines set.
            var scrollView = taskTabScrollView as CustomRibbonScrollView;
            // The chained assignment gives the tab and its scroll view the same title.
            taskTab.Title = scrollView.Title = "Task";
            scrollView.Document = this;
            taskTab.ScrollView = scrollView;

            // Registers the Task tab only if TabType.Task has no entry yet.
            if (!RibbonTabsDictionary.ContainsKey(TabType.Task))
            {
                RibbonTabsDictionary.Add(TabType.Task, taskTab);
            }

            // Five Task buttons get drop-down triangles, including the up-image Gantt and insert
            // buttons.
            markOnTrackButton.AssignedTriangleButton = markOnTrackDownTriangle;
            findTaskButton.AssignedTriangleButton = findDownTriangle;
            fillTaskButton.AssignedTriangleButton = fillDownTriangle;
            ganttChartTaskTabButton.AssignedTriangleButton = ganttChartTaskTabTriangleBtn;
            insertTaskButton.AssignedTriangleButton = insertDownTriangle;

            // Both separators around the font controls are switched to their custom mode.
            fontControllerFirstSeparator.Custom = true;
            fontControllerSecondSeparator.Custom = true;
            // Setting WantsLayer asks AppKit to back the view with a layer. The null check below
            // still guards access in case no layer exists at this point.
            fontControllerView.WantsLayer = true;

            // A zero border width and a clear color keep the font control view from drawing a
            // layer border.
            if (fontControllerView.Layer != null)
            {
                fontControllerView.Layer.BorderWidth = 0;
                fontControllerView.Layer.BorderColor = NSColor.Clear.CGColor;
            }

            // Unlike updateProjectButton on the Project tab, the delete button is not added to
            // HiddenRibbonButtons. Its visibility simply follows the viewer flag at setup time.
            deleteTaskButton.Hidden = AppDelegate.IsProjectViewer;
        }

        /// <summary>
        /// Configures the Scrum ribbon tab: five agile buttons with images, document links, title
        /// keys and types, then the scroll view and tab entry. No button list goes to the scrolling
        /// manager here, so none of these buttons is paired for ribbon scrolling.
        /// </summary>
        void SetUpScrumTab()
        {
            // All five Scrum buttons use UpImageSize. scrumAgileBtn reuses the agile image that
            // the Project tab draws at LeftImageSize.
            scrumAllBtn.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Agile/all.png").CGImage, UpImageSize);
            scrumAgileBtn.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Agile/agile.png").CGImage, UpImageSize);
            scrumManageBtn.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Agile/manage.png").CGImage, UpImageSize);
            scrumSprintBtn.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Agile/sprint.png").CGImage, UpImageSize);
            scrumPlanningBtn.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Agile/planning.png").CGImage, UpImageSize);

            // Every Scrum button is linked back to this document, unlike on the other tabs.
            scrumAllBtn.ParentDocument = this;
            scrumAgileBtn.ParentDocument = this;
            scrumManageBtn.ParentDocument = this;
            scrumSprintBtn.ParentDocument = this;
            scrumPlanningBtn.ParentDocument = this;

            // scrumAgileBtn uses the same "TASK_AGILE" key as the Project tab's agile button.
            scrumAllBtn.LangKeyTitle = "kAll";
            scrumPlanningBtn.LangKeyTitle = "kAgilePlanning";
            scrumAgileBtn.LangKeyTitle = "TASK_AGILE";
            scrumManageBtn.LangKeyTitle = "kAgileManage";
            scrumSprintBtn.LangKeyTitle = "TASK_SPRINT";

            // The sprint and planning buttons get drop-down type values; the other three get plain
            // button types.
            scrumAllBtn.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ScrumAllButton;
            scrumPlanningBtn.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ScrumPlanningDropDown;
            scrumAgileBtn.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ScrumAgileButton;
            scrumManageBtn.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ScrumManageButton;
            scrumSprintBtn.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ScrumSprintDropDown;

            // Only scrumManageBtn gets the ribbon-functionality flag. The two drop-down buttons
            // are tied to their triangle controls.
            scrumManageBtn.IsRibbonFunctionality = true;
            scrumSprintBtn.AssignedTriangleButton = scrumSprintDownTriangle;
            scrumPlanningBtn.AssignedTriangleButton = scrumPlanningDownTriangle;

            // The tab and its scroll view get the same title, and the scroll view is linked to
            // this document before being attached.
            scrumTab.Title = "Scrum";
            scrumTabScrollView.Title = "Scrum";
            scrumTabScrollView.Document = this;
            scrumTab.ScrollView = scrumTabScrollView;

            // Registers the Scrum tab only if TabType.Scrum has no entry yet.
            if (!RibbonTabsDictionary.ContainsKey(TabType.Scrum))
            {
                RibbonTabsDictionary.Add(TabType.Scrum, scrumTab);
            }
        }
	}
}
