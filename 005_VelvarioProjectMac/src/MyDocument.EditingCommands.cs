/*
 * Handles the document window's ribbon and menu commands. It routes them into dialogs for project
 * updates, team planning, editing protection, resource leveling, fonts, and assigning or exporting
 * team members. Many editing commands first call ShowCannotEditSubprojectTask and then
 * ShowProjectIsProtectedWarning; each shows its own message and returns true to stop the command.
 * The selection is read from the current screen through GetSelectedTasks or GetSelectedTask.
 * Commands that change the project set ChangesWereMade, often inside a dialog's OK callback.
 * Collaboration prompts are posted onto the main thread before any alert or dialog is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;
using CoreGraphics;
using static Velvario.CommonAppLogic.GridViewModelPackage;
using Velvario.HPV_Solo.src.Screens.Task_Board;
using ValdeTra;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using ValdeTra.support.RestrictProjectEditing.Model;
using ValdeTra.support.UserActivity;
using Activities = ValdeTra.support.UserActivity.Activities;
using AlveTra;
using AlveTra.GridControl;
using Velvario.ProjectMac.CustomViews.CollaborationControls;
using Velvario.ProjectMac.VelvarioTracking;
using Velvario.ProjectMac.Dialogs.MppPassword.RequestPassword;
using Velvario.ProjectMac.Dialogs.PMO.TeamMemberPlanner;
using Velvario.ProjectMac.Dialogs.PMO.WorkScheduleCalendar;
using Velvario.ProjectMac.Dialogs.ResourceLevelling;
using Velvario.ProjectMac.Dialogs.RestrictProjectEditing;
using Velvario.ProjectMac.Dialogs.RestrictProjectEditing.AllowEditFields;
using Velvario.ProjectMac.Dialogs.UpdateProject;
using static AlveTra.Collaborative_Gantt_Chart.CollaborationManager;
using SolroTro;
using ValdeTra.support.RestrictProjectEditing;

namespace Velvario.ProjectMac {
    public partial class MyDocument : NSDocument, IRefreshableUPS {
        /// <summary>
        /// Both controllers are reached through null-conditional calls, so a controller that does
        /// not exist is skipped instead of throwing.
        /// </summary>
        public void HidePopovers()
        {
            ViewNamesControlController?.HidePopover();
            TellMeControlController?.HideTellMePopover();
        }

        /// <summary>
        /// The click is tracked first, then any grid cell edit is ended before the popover acts on
        /// mppFile, so the command sees the edited value.
        /// </summary>
        private void MarkOnTrackButton_Activated(object sender, EventArgs e)
        {
            Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.MarkOnTrack);
            EndCurrentEditingGridCellIfNeed();
            PopoversRibbon.MarkOnTrackPopover.MarkOnTrack(mppFile);
        }

        /// <summary>
        /// Ends any grid cell edit before the dialog reads mppFile, but records no ribbon tracking
        /// event.
        /// </summary>
        private void UpdateProjectButton_Activated(object sender, EventArgs e)
        {
            EndCurrentEditingGridCellIfNeed();
            UpdateProjectDialog.Show(mppFile);
        }

        /// <summary>
        /// Opens the planner in its Standalone type, with no preselected item.
        /// </summary>
        private void TeamMemberPlannerButton_Activated(object sender, EventArgs e) {
            Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.TeamMemberPlanner);
            TeamMemberPlannerDialog.Show(mppFile, false, TeamMemberPlannerDialog.Types.Standalone, null);
        }

        private void WorkScheduleCalendarButton_Activated(object sender, EventArgs e) {
            Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.WorkScheduleCalendar);
            WorkScheduleCalendarDialog.Show(mppFile, false, null);
        }

        /// <summary>
        /// Returns true at once when the project has no restrictions. Otherwise the current user's
        /// email and the field id pick an access type from RestrictionManager. For task fields
        /// taskUniqueId must be supplied, since its Value is read. Locked shows the protected
        /// warning and refuses. Unlocked allows. CanUnlock asks for the password.
        /// </summary>
        public bool CanEditField(Int32 fieldId, ClassType fieldType, Int32? taskUniqueId = null) {
            if (!mppFile.RestrictionManager.AreAnyRestriction) return true;
            // Locked is the default, so a field type that is neither task nor resource is always
            // refused with the protected warning.
            AccessType accupationType = AccessType.Locked;
            if (fieldType == ClassType.CLASS_TYPE_TASK)
                accupationType = mppFile.RestrictionManager.GetAccessTypeForTaskField(UPSHelper.Instance.Email, fieldId, taskUniqueId.Value);
            else if (fieldType == ClassType.CLASS_TYPE_RESOURCE)
                accupationType = mppFile.RestrictionManager.GetAccessTypeForResourceField(UPSHelper.Instance.Email, fieldId);

            switch (accupationType) {
                case AccessType.CanUnlock:
                    // The unlock dialog is modal. Cancelling refuses the edit without a message.
                    // Pressing OK allows it only if the field was actually unlocked.
                    UnlockFieldDialogController unlockFieldDialog = new UnlockFieldDialogController(mppFile, fieldType, fieldId);
                    unlockFieldDialog.ShowDialog();
                    if (unlockFieldDialog.OkPressed) {
                        if (unlockFieldDialog.FieldUnlocked) {
                            return true;
                        } else {
                            ErrorHandler.ShowMessage(AppDelegate.lang.HPVDictionary["kProtectEditing_PasswordIncorrect"].ToString());
                        }
                    } else {
                        return false;
                    }
                    // After a wrong password the break falls through to the final return false, so
                    // the edit is refused and the user must try the command again.
                    break;
                case AccessType.Unlocked: return true;
                case AccessType.Locked:
                    ShowProjectIsProtectedWarning();
                    return false;
            }

            // Also reached for any access type the switch does not list.
            return false;
        }

        /// <summary>
        /// The return value says whether the warning was shown, so callers use it as a guard: if it
        /// returns true, the command stops. A null mppFile returns false with no message.
        /// </summary>
        public bool ShowProjectIsProtectedWarning() {
            if (mppFile == null)
                return false;
            if (mppFile.RestrictionManager.AreAnyRestriction) {
                ErrorHandler.ShowMessage(AppDelegate.lang.HPVDictionary["kProtectEditing_ProjectProtected"].ToString());
                return true;
            }
            return false;
        }

        public void ShowProtectEditingDialog(Boolean isOptions = false) {
            // The tracking event depends on where the dialog was opened from: the options screen
            // or the files view.
            HTrack.Events eventId = isOptions ? HTrack.Events.HPMOptions_ProtectEditing : HTrack.Events.HPM_FilesView_ProtectEditing;

            // Sign-in is demanded only when nothing is protected yet. A signed-out user can still
            // reach the unprotect dialog for a file that is already restricted.
            if (!AppDelegate.Enterprise && !mppFile.RestrictionManager.AreAnyRestriction && !UPSHelper.Instance.IsLoggedIn()) {
                AppDelegate.Instance.ShowGetStartedOrSignUpInStoreDialog(eventId);
                return;
            }
            // In read-only license mode the editor-required dialog gets a retry callback. The
            // retry calls this method with no argument, so isOptions is false on the second pass.
            if (AppDelegate.LicenseMode == LicenseModeEnum.READONLY) {
                ((NSApplication.SharedApplication.Delegate as AppDelegate))
                .ShowEditorRequiredOrGetStartedDialog(eventId, () => ShowProtectEditingDialog());
                return;
            }
            // The method toggles protection. A restricted project opens the unprotect dialog, and
            // an unrestricted one opens the protect dialog.
            if (mppFile.RestrictionManager.AreAnyRestriction) {
                UnprotectEditingDialogController dialog = new UnprotectEditingDialogController(mppFile);
                dialog.ShowDialog();
                // ChangesWereMade is set only if the dialog really removed every restriction. A
                // cancelled or failed unprotect leaves the flag untouched.
                if (!mppFile.RestrictionManager.AreAnyRestriction) ChangesWereMade = true;
            } else {
                // The business-plan upgrade prompt applies only to adding protection, not to
                // removing it.
                if (AppDelegate.Instance.ShowBusinessPlanUpgrade(eventId)) return;
                ProtectEditingDialogController dialog = new ProtectEditingDialogController(mppFile);
                dialog.ShowDialog();
                // Marks the document changed only when the dialog actually added a restriction.
                if (mppFile.RestrictionManager.AreAnyRestriction) ChangesWereMade = true;
            }
        }

        public void ShowAllowEditFieldsDialog(Boolean isOptions = false) {
            HTrack.Events eventId = isOptions ? HTrack.Events.HPMOptions_AllowEditFields : HTrack.Events.HPM_FilesView_AllowEditFields;

            // Unlike the protect dialog, sign-in is required here whether or not restrictions
            // exist.
            if (!AppDelegate.Enterprise && !UPSHelper.Instance.IsLoggedIn()) {
                AppDelegate.Instance.ShowGetStartedOrSignUpInStoreDialog(eventId);
                return;
            }
            if (AppDelegate.LicenseMode == LicenseModeEnum.READONLY) {
                ((NSApplication.SharedApplication.Delegate as AppDelegate))
                .ShowEditorRequiredOrGetStartedDialog(eventId, () => ShowAllowEditFieldsDialog());
                return;
            }

            // The gates run in a fixed order: upgrade prompt, subproject check, then protection.
            // Because of the last one, field permissions can be opened only while the project is
            // unprotected.
            if (AppDelegate.Instance.ShowBusinessPlanUpgrade(eventId)) return;
            if (ShowCannotEditSubprojectTask())
                return;
            if (ShowProjectIsProtectedWarning())
                return;

            AllowEditFieldsDialogController dialog = new AllowEditFieldsDialogController(mppFile);
            dialog.ShowDialog();
        }

        private void ShowLevelAllDialog() {
            if (ShowCannotEditSubprojectTask())
                return;
            if (ShowProjectIsProtectedWarning())
                return;

            // Leveling all takes the current task selection. The OK handler marks the document
            // changed and refreshes the screen.
            LevelAllDialog levelAllDialog = new LevelAllDialog(mppFile, GetSelectedTasks(), this);
            levelAllDialog.OKButtonWasPressed += () => { ChangesWereMade = true; RefreshScreen(); };
            levelAllDialog.ShowDialog();
        }

        private void ShowLevelResourceDialog() {
            if (ShowCannotEditSubprojectTask())
                return;
            if (ShowProjectIsProtectedWarning())
                return;

            // Resource leveling is not given the selected tasks, only the file and this document.
            LevelResourcesDialog levelAllDialog = new LevelResourcesDialog(mppFile, this);
            levelAllDialog.OKButtonWasPressed += () => { ChangesWereMade = true; RefreshScreen(); };
            levelAllDialog.ShowDialog();
        }

        private void ShowClearLevellingDialog() {
            if (ShowCannotEditSubprojectTask())
                return;
            if (ShowProjectIsProtectedWarning())
                return;

            // Clearing leveling works on the selected tasks. Like the other leveling dialogs, it
            // marks changes and refreshes only when OK is pressed.
            ClearLevellingDialog levelAllDialog = new ClearLevellingDialog(mppFile, GetSelectedTasks(), this);
            levelAllDialog.OKButtonWasPressed += () => { ChangesWereMade = true; RefreshScreen(); };
            levelAllDialog.ShowDialog();
        }

        /// <summary>
        /// Returns a new empty list when the current screen is not an INewScreen or has no grid
        /// control. Otherwise it returns the grid's own selected-task list.
        /// </summary>
        public List<Task> GetSelectedTasks() {
            List<Task> tasks = new List<Task>();
            if (CurrentScreen is INewScreen) {
                INewScreen currentScreen = CurrentScreen as INewScreen;
                if (currentScreen.GetGridControl() != null)
                    tasks = currentScreen.GetGridControl().GetSelectedTasks();
            }
            return tasks;
        }

        private List<Int32> GetSelectedTasksIds(List<Task> tasks) {
            // Projects the tasks to their UniqueID values in the same order, for the user-activity
            // history.
            return tasks.Select(task => task.UniqueID).ToList();
        }

        void AssignResourcesButton_Activated(object sender, EventArgs e) {
            // Plan edition with enterprise sets assignments directly on the screen control, and
            // only when GetSelectedTask finds a task. GetSelectedTask alerts the user otherwise.
            if (AppDelegate.IsProjectPlan && AppDelegate.Enterprise) {
                if (CurrentScreen is INewScreen) {
                    INewScreen currentScreen = (INewScreen)CurrentScreen;
                    if (GetSelectedTask(currentScreen) != null)
                        currentScreen.GetScreenControl().SetAssignments();
                }
            } else {
                // The other path needs the assignResources right. On new screens it also needs a
                // selected task other than UniqueID 0, the project summary task, which is rejected
                // with an alert.
                if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.assignResources)) {
                    if (CurrentScreen is INewScreen) {
                        Task currentTask = GetSelectedTask((INewScreen)CurrentScreen);
                        if (currentTask == null) return;
                        if (currentTask != null && currentTask.UniqueID == 0) {
                            new NSAlert() { MessageText = "Cannot assign team members to project summary task!" }.RunModal();
                            return;
                        }
                    }
                    // Reading View makes the popover's content controller load its view before the
                    // popover is shown.
                    var view = assignPopover.ContentViewController.View;
                    // The popover is anchored to the assign button's bounds. On screens that are
                    // not INewScreen it opens with no task check.
                    assignPopover.Show(
                        assignResourcesButton.Bounds,
                        assignResourcesButton,
                        NSRectEdge.MaxYEdge);
                }
            }
        }

        /// <summary>
        /// Three screen kinds are handled: the timeline, other new screens, and the
        /// GanttChartScreen grid. The subproject and protection gates run first for all of them.
        /// </summary>
        public void Font_Activated() {
            if (ShowCannotEditSubprojectTask())
                return;
            if (ShowProjectIsProtectedWarning())
                return;
            // The timeline is recognised by comparing viewName with the localized timeline view
            // name, not by its type.
            if (CurrentScreen is INewScreen && CurrentScreen.viewName == AppDelegate.lang.HPVDictionary["kView_Timeline"].ToString()) {
                var selected = (((NewTimelineScreen)CurrentScreen).STimeline.GetSelectedTask());
                if (selected != null) {
                    // The selected timeline item's style for the active view is copied with key
                    // 65535. Its foreground and background colours are converted through
                    // MPPColors.GetColor before the dialog sees them.
                    var style = new TextStyle(selected.GetTextStyle(mppFile.ActiveViewData, 65535));
                    style.color = MPPColors.GetColor(style.color, true).ToArgb();
                    style.backColor = MPPColors.GetColor(style.backColor, true).ToArgb();

                    if (style != null) {
                        // Screen events are disabled around the modal font dialog and re-enabled
                        // once showDialog returns.
                        DisableScreenEvents();

                        FontDialog fontDialog = new FontDialog(this);
                        fontDialog.TextStyle = new TextStyleEx(style);
                        fontDialog.OkButtonWasPressed = (textStyle) => {
                            textStyle.color = MPPColors.GetColor(textStyle.color, true).ToArgb();
                            // The background colour from before conversion is kept because the
                            // dark background is derived from it. Outside the parent colour case,
                            // darkBackColor is that colour with its brightness changed by -0.2.
                            var originalBackcolor = textStyle.backColor;
                            textStyle.backColor = MPPColors.GetColor(originalBackcolor, true).ToArgb();
                            if (textStyle.backColor == -2628108) //Parent color in timeline
                                textStyle.darkBackColor = -5649945; //Parent Dark color in timeline
                            else
                                textStyle.darkBackColor = MPPColors.ChangeColorBrightness(MPPColors.GetColor(originalBackcolor, true), -0.2f).ToArgb();
                            // The edited style is written back for the active view with the same
                            // 65535 key it was read with.
                            selected.SetTextStyle(mppFile.ActiveViewData, textStyle, 65535);
                            this.ChangesWereMade = true;
                            fontDialog.Close();
                        };
                        fontDialog.showDialog();
                        EnableScreenEvents();
                    }
                }
                ((NewTimelineScreen)CurrentScreen).STimeline.Invalidate(true);
            } else if (CurrentScreen is INewScreen) {
                INewScreen newGantt = (INewScreen)CurrentScreen;
                // On other new screens the grid supplies the style. A null style means the dialog
                // is not shown.
                TextStyleEx textStyle = newGantt.GetGridControl().GetTextStyle();
                if (textStyle != null) {
                    DisableScreenEvents();
                    FontDialog fontDialog = new FontDialog(this);
                    fontDialog.TextStyle = textStyle;
                    fontDialog.OkButtonWasPressed = (newTextStyle) => {
                        // The new style goes back through the grid, and the document is marked
                        // changed.
                        newGantt.GetGridControl().SetTextStyle(newTextStyle);
                        this.ChangesWereMade = true;

                        fontDialog.Close();
                    };
                    fontDialog.showDialog();
                    EnableScreenEvents();
                }
            } else if (CurrentScreen is GanttChartScreen) {
                GridView grid = CurrentScreen.gridView;
                if (grid == null) return;
                BitMatrix.Coord focus = grid.SelectionFocus;
                GridCellViewModelPackage gridCell;
                // Column 0 is never used as the source cell; the next column is read instead. For
                // example, a focus at row 3, column 0 reads gridContent[3][1].
                if (focus.row < grid.gridContent.Count && focus.col < grid.gridContent[focus.row].Count) {//check appear range of focus
                    if (focus.col == 0)
                        gridCell = grid.gridContent[focus.row][focus.col + 1];
                    else
                        gridCell = grid.gridContent[focus.row][focus.col];
                } else {
                    // When the focus is outside the content, the first selected cell is used. Its
                    // row is range-checked first, and its column only for columns other than 0.
                    BitMatrix.Coord selectCell = grid.GetSelectedCells().FirstOrDefault();
                    if (selectCell == null) return;
                    if (selectCell.row >= grid.gridContent.Count) return;
                    if (selectCell.col == 0)
                        gridCell = grid.gridContent[selectCell.row][selectCell.col + 1];
                    else {
                        if (selectCell.col >= grid.gridContent[selectCell.row].Count) return;
                        gridCell = grid.gridContent[selectCell.row][selectCell.col];
                    }
                }

                TextStyle style = null;

                // show 'Text Styles' only on the selected tasks/resource rows
                List<Int32> selectedRows = grid.GetSelectedRows();

                // With rows selected, the first text style stored for the active view on the
                // cell's task takes priority over the cell's own style. When the cell's mppItem is
                // not a Task, the cell's own style is used.
                if (selectedRows == null || selectedRows.Count == 0) {
                    style = gridCell.textStyle;
                } else if (selectedRows != null) {
                    Task task = gridCell.mppItem as Task;
                    style = gridCell.textStyle;

                    // The task's Styles are keyed by the active view's name, so styles stored for
                    // other views are ignored.
                    if (task != null && task.Styles.Contains(mppFile.ActiveViewData.Name)) {
                        // Only the first entry that enumerating format.TextStyles.Values yields is
                        // used; the loop breaks after one.
                        Format format = (Format)task.Styles[mppFile.ActiveViewData.Name];
                        if (format.HasTextStyles) {
                            foreach (var value in format.TextStyles.Values) {
                                style = new TextStyle((TextStyleEx)value);
                                break;
                            }
                        }
                    }
                }

                // With no style there is nothing to edit, so the dialog is not shown and screen
                // events stay enabled.
                if (style == null) return;
                DisableScreenEvents();
                var fd = new FontDialog(this);
                fd.TextStyle = new TextStyleEx(style);
                fd.OkButtonWasPressed = textStyle => {
                    // The style is applied to whatever screen is current when OK is pressed,
                    // through SetTextStyle.
                    SetTextStyle(CurrentScreen, textStyle);
                    fd?.Close();
                };
                fd.showDialog();
                EnableScreenEvents();
            }
        }

        public void SwitchToResourceSheet() {
            // The ribbon button's title can span two lines. Turning the line break into a space
            // gives the view name, so "Resource\nSheet" becomes "Resource Sheet".
            SwitchToView(viewResourceSheetButton.Title.Replace("\n", " "), trigger: Tracking.SwitchViewTrigger.ShortcutMenu);
        }

        void ShowResourcePoolExportDialog(object sender, EventArgs eventArgs) {
            // The export attempt is tracked before any check, so it counts even when sign-in or
            // protection stops the export.
            Tracking.Track_Show_ExportTeamMembers(Tracking.ExportTeamMemberSources.ResourcePage);
            if (!UPSHelper.Instance.IsLoggedIn()) {
                AppDelegate.Instance.ShowGetStartedOrSignUpInStoreDialog(HTrack.Events.HPM_WhyUpgrade_ExportTeam);
                // Login is checked again after the sign-in dialog, so a user who signs in there
                // goes on to the export.
                if (!UPSHelper.Instance.IsLoggedIn()) {
                    return;
                }
            }
            if (UPSHelper.Instance.Email == null) {
                ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kResource_Import_Signin"));
                return;
            }

            if (ShowProjectIsProtectedWarning())
                return;

            // The beta flag picks the services endpoint. Otherwise MembersClient uses its default.
            var client = AppDelegate.UseBetaServices ? new MembersClient("https://www.planner-services.example/upsbeta/api/") : new MembersClient();
            var poolResources = GetResourcePoolForExport(client);

            // A null pool ends the export with no message here. An empty pool shows the
            // kTgf_ExportTeamMembers_Already message instead of exporting.
            if (poolResources == null) return;
            if (poolResources.Count == 0) {
                ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kTgf_ExportTeamMembers_Already"));
                return;
            }

            // Each pool resource becomes a team member with its name, its email and the role
            // string "Read Only".
            var teamMembersToExport = poolResources.Select(pr => new SolroTro.SubscriptionResponse.TeamMember(pr.Name, pr.Email, "Read Only")).ToArray();
            // The success message is shown only from the completion callback of
            // ExportNewTeamMembers.
            ExportNewTeamMembers(teamMembersToExport, false, () => {
                ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kTgf_ExportTeamMembers_Success"));
            });
        }

        public void ShowAssignMembersDialog() {
            // Internet access is checked before login or licence, so offline users see only the
            // connection alert.
            if (!MacUtils.isInternetAvailable(true)) {
                new NSAlert() { MessageText = "You need internet connection for this option" }.RunModal();
                return;
            }

            if (!UPSHelper.Instance.IsLoggedIn() || AppDelegate.LicenseMode == LicenseModeEnum.READONLY) { //License Mode.
                ((NSApplication.SharedApplication.Delegate as AppDelegate)).ShowEditorRequiredOrGetStartedDialog(HTrack.Events.HPM_WhyUpgrade_AssignTeamMemeber);
                return;
            }

            if (ShowCannotEditSubprojectTask())
                return;
            if (ShowProjectIsProtectedWarning())
                return;
            if (CurrentScreen is INewScreen) {
                INewScreen currentScreen = (INewScreen)CurrentScreen;
                Task currentTask = GetSelectedTask(currentScreen);
                if (currentTask != null) {
                    (NSApplication.SharedApplication.Delegate as AppDelegate)
                        .ShowAssignTeamMemberDialog(currentTask, () => {
                            // SwitchFill is true only while this screen refills after the
                            // assignment, then cleared again.
                            Global.app.SwitchFill = true;
                            currentScreen.Fill();
                            Global.app.SwitchFill = false;
                        });
                }
            }
        }

        /// <summary>
        /// Alerts the user when a task board has no selected task, or when the focused grid row's
        /// Tag is not a Task. A missing grid or focused cell returns null silently.
        /// </summary>
        public Task GetSelectedTask(INewScreen newScreen) {
            Task task = null;
            if (newScreen is NewTaskBoardScreen) {
                task = ((STaskBoard)((NewTaskBoardScreen)newScreen).GetScreenControl()).SelectedTask;
                if (task == null) {
                    new NSAlert() { MessageText = AppDelegate.lang.ValueForKey("kPleaseSelectTask") }.RunModal();
                    return null;
                }
            } else {
                GridControl mppGrid = newScreen.GetGridControl();
                if (mppGrid == null)
                    return null;
                if (mppGrid.FocusedCell == null)
                    return null;
                // The focused cell's row carries its item in Tag. A row whose item is not a Task
                // gives null here.
                task = mppGrid.FocusedCell.PRow.Tag as Task;
                if (task == null) {
                    new NSAlert() { MessageText = AppDelegate.lang.ValueForKey("kPleaseSelectTask") }.RunModal();
                    return null;
                }
            }
            return task;
        }

        /// <summary>
        /// Uses the same lookup as GetSelectedTask but never shows an alert, so subproject checks
        /// can probe the selection quietly.
        /// </summary>
        public Task GetSelectedTaskForSubprojectChecks(INewScreen newScreen) {
            Task task = null;
            if (newScreen is NewTaskBoardScreen) {
                task = ((STaskBoard)((NewTaskBoardScreen)newScreen).GetScreenControl()).SelectedTask;
            } else {
                GridControl mppGrid = newScreen.GetGridControl();
                if (mppGrid == null)
                    return null;
                if (mppGrid.FocusedCell == null)
                    return null;
                task = mppGrid.FocusedCell.PRow.Tag as Task;
            }
            return task;
        }

        public void LevelTask() {
            // Needs the resourceLeveling right before the subproject and protection gates run.
            if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.resourceLeveling)) {
                if (ShowCannotEditSubprojectTask())
                    return;
                if (ShowProjectIsProtectedWarning())
                    return;

                List<Task> tasks = GetSelectedTasks();
                if (tasks != null) {
                    LoadingDialog loadingDialog = new LoadingDialog();
                    // The leveling itself runs inside the loading dialog's callback, posted to the
                    // main thread. The loading dialog is closed before any result dialog opens.
                    loadingDialog.Callback += () => {
                        this.BeginInvokeOnMainThread(() => {
                            var result = mppFile.LevelProject(new LevelingOptions(tasks));
                            // The level-task activity is recorded with the task IDs before the
                            // result is known. One leveling-result activity follows in each
                            // branch.
                            mppFile.UserActivityHistory.AddLevelTaskActivity(GetSelectedTasksIds(tasks));
                            loadingDialog.Close();

                            // The three outcomes are checked in order: a failed run shows the
                            // no-fix alert, a successful but empty result shows
                            // no-leveling-needed, and anything else opens the results dialog.
                            if (!result.Success) {
                                mppFile.UserActivityHistory.AddLevelingResultActivity(Activities.LevelingResult.Fail);
                                new NoFixFoundAlert().ShowDialog();
                            } else if (result.Empty) {
                                mppFile.UserActivityHistory.AddLevelingResultActivity(Activities.LevelingResult.NoNeed);
                                new NoLevelingNeededAlert().ShowDialog();
                            }
                            else {
                                mppFile.UserActivityHistory.AddLevelingResultActivity(Activities.LevelingResult.Success);

                                LevelingResultsDialog levelingDialog = new LevelingResultsDialog(mppFile, result);
                                // Only the results dialog refreshes the screen, and only when OK
                                // is pressed.
                                levelingDialog.OKButtonWasPressed += () => RefreshScreen();
                                levelingDialog.ShowDialog();
                            }
                        });
                    };
                    loadingDialog.ShowDialog();
                }
            }
        }

        public void ShowFindDialog() {
            // Find works only on new screens, with screen events disabled while its modal window
            // is open.
            if (CurrentScreen is INewScreen) {
                DisableScreenEvents();
                FindTaskWindow findTask = new FindTaskWindow(this, (INewScreen)CurrentScreen, true);
                findTask.showDialog();
                EnableScreenEvents();
            }
        }

        void SetTaskUpdateUI() {
            if (AppDelegate.LicenseMode == LicenseModeEnum.READONLY)
                taskUpdateButton.Enabled = false;

            // The edit bar is 40 points high and 100 points wider than the embedded view. It
            // starts just at the embedded view's current height.
            CGRect barRect = new CGRect(0, embeddedView.Frame.Height, embeddedView.Frame.Width + 100, 40);
            // The bar is created once and reused. It is added to the ribbon bar's superview on
            // each call and starts hidden.
            if(_taskUpdateEditBar == null)
                _taskUpdateEditBar = new TaskUpdateEditBar(barRect, this);
            ribbonBar.Superview.AddSubview(_taskUpdateEditBar);

            _taskUpdateEditBar.Hidden = true;
            // The bar is shown only for one cloudConsumer value in TASKUPDATE license mode, when
            // no task carries subproject info.
            if(fileLocation != null && fileLocation.cloudConsumer == "Drive365" && AppDelegate.LicenseMode == LicenseModeEnum.TASKUPDATE && !mppFile.HasTasksWithSubprjInfo()) {
                // Both views lose 40 points of height to make room for the bar. The embedded
                // view's x is also set to 100.
                embeddedView.Frame = new CGRect(100, embeddedView.Frame.Y, embeddedView.Frame.Width, embeddedView.Frame.Height - 40);
                leftScrollView.Frame = new CGRect(leftScrollView.Frame.X, leftScrollView.Frame.Y, leftScrollView.Frame.Width, leftScrollView.Frame.Height - 40);
                _taskUpdateEditBar.Hidden = false;

                var newTop = embeddedView.Frame.Height;
                // When the trial information view is on screen, the bar takes that view's old top
                // edge, and the trial view's Y is lowered by 40.
                if (TrialInformationView != null && TrialInformationView.Superview != null) {
                    newTop = TrialInformationView.Frame.Top;
                    TrialInformationView.Frame = new CGRect(TrialInformationView.Frame.X, TrialInformationView.Frame.Y - 40, TrialInformationView.Frame.Width, TrialInformationView.Frame.Height);
                    _taskUpdateEditBar.Frame = new CGRect(0, newTop, embeddedView.Frame.Width + 100, 40);
                }
            }
        }

        internal void OpenNewFile() {
            var appDelegate = (NSApplication.SharedApplication.Delegate as AppDelegate);
            // Runs on the main thread. ChangesWereMade is cleared before Close so the document
            // closes as unmodified.
            BeginInvokeOnMainThread(delegate {
                ChangesWereMade = false;
                Close();
                // A new document is opened only when closing this one left the controller with no
                // documents.
                if ((NSDocumentController.SharedDocumentController as MyDocumentController).Documents.Length == 0) {
                    appDelegate.OpenNewMpp();
                }
            });
        }

        private void ShowWarningFromCollaborationProject(string warningMessage) {
            // The alert is always posted to the main thread, so callers on other threads can use
            // it.
            BeginInvokeOnMainThread(delegate {
                new NSAlert() { MessageText = warningMessage, AlertStyle = NSAlertStyle.Warning }.RunModal();
            });
        }

        private void RequestPasswordForCollaborationProject(PasswordProvidedDelegate onPasswordProvided,
            PasswordNotProvidedDelegate onPasswordNotProvided) {
            // The password dialog runs on the main thread. Exactly one callback runs: Ok passes
            // the entered password, and any other result calls onPasswordNotProvided.
            BeginInvokeOnMainThread(delegate {
                RequestPasswordDialog requestPasswordDialog = new RequestPasswordDialog();
                requestPasswordDialog.ShowDialog();

                if (requestPasswordDialog.Result == RequestPasswordDialog.Results.Ok) {
                    onPasswordProvided(requestPasswordDialog.Password);
                } else {
                    onPasswordNotProvided();
                }
            });
        }
    }
}
