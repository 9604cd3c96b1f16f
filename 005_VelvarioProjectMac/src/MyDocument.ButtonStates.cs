/*
 * Works out which ribbon buttons and controls of a document window are enabled, and builds the
 * ribbon's tab strip. RefreshEnableDisableButtons first turns every button in Buttons off. It then
 * turns buttons back on from the selection, the screen type and the visible rows, applies the
 * current screen's EnableButtons and DisableButtons lists, and lets SetButtonsWhenGroupIsApplied
 * have the last word on the editing buttons while the active view is grouped. Drop-down triangle
 * labels are then recoloured to match their buttons. SetRibbonTabNames chooses one of several tab
 * lists and selects a starting tab by its index in that list.
 */
namespace Velvario.ProjectMac
{
    using AppKit;
    using Foundation;
    using Velvario.GlobalTemplate.Standard;
    using ValdeTra.Mpp;
    using ValdeTra.src.support.RiskManagement;
    using Velvario.ProjectMac.CustomViews.FontController;
    using Velvario.UI.ContextMenu;
    using Microsoft.AppCenter.Analytics;
    using Microsoft.AppCenter.Crashes;
    using Nevron.Nov.Host.Mac;
    using Nevron.Nov.Presentation;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;


    public partial class MyDocument : NSDocument, IRefreshableUPS
    {
        /// <summary>
        /// Must run after CurrentScreen and mppFile.ActiveViewData change, because every rule below
        /// reads them. The result depends on the order of the steps, since later steps overwrite
        /// earlier ones.
        /// </summary>
        public void RefreshEnableDisableButtons()
        {
            // Setting FeatureAvailable before the dispatch means this branch runs only once per
            // flag change; later calls go on to the normal refresh. The return skips every button
            // update, because the queued block closes the documents.
            if (AppDelegate.BusinessSubscriptionMode && !RiskManagementSystem.FeatureAvailable)
            {
                RiskManagementSystem.FeatureAvailable = true;
                BeginInvokeOnMainThread(
                    () =>
                    {
                        ChangesWereMade = false;
                        var controller = NSDocumentController.SharedDocumentController as MyDocumentController;
                        if (controller != null)
                        {
                            // ToList copies Documents into a new list before any Close call, so
                            // the loop walks a fixed list even as closing changes the controller's
                            // own collection.
                            foreach (var renderView in controller.Documents.ToList())
                            {
                                renderView.Close();
                            }
                        }

                        // A new document is opened only when closing left none open. The ?. makes
                        // this do nothing if the application delegate is not an AppDelegate.
                        if (controller.Documents.Length == 0)
                        {
                            (NSApplication.SharedApplication.Delegate as AppDelegate)?.OpenNewMpp();
                        }
                    });
                return;
            }

            // With no screen, every button keeps whatever state it had from the last refresh.
            if (CurrentScreen == null)
            {
                return;
            }

            // disable all
            foreach (var button in Buttons.Values)
            {
                // Starting from all off means each later rule only needs to switch buttons on, and
                // any button no rule mentions stays disabled.
                button.Enabled = false;
            }

            // This is the default from the screen's list; the column-selection branch further down
            // can overwrite it.
            fontControler.Enabled = CurrentScreen.EnableButtons.Contains(RibbonButtonEnum.Font);
            // Go To needs at least one visible task or visible resource; with both counts at zero
            // it stays off.
            if (mppFile.ActiveViewData.GetVisibleTasks().Count > 0 || mppFile.ActiveViewData.GetVisibleResources().Count > 0)
            {
                goToButton.Enabled = true;
            }

            if (AppDelegate.HPPMode)
            {
                // The Gantt styles strip, its label and its separator are shown only on the two
                // Gantt chart screens. HiddenRibbonButtons is kept in step with the strip and
                // holds the view at most once.
                ganttStylesScrollView.Hidden = !(CurrentScreen is GanttChartScreen) && !(CurrentScreen is NewGanttChartScreen);
                barStylesLabel.Hidden = !(CurrentScreen is GanttChartScreen) && !(CurrentScreen is NewGanttChartScreen);
                verticalLineBeforeStyles.Hidden = !(CurrentScreen is GanttChartScreen) && !(CurrentScreen is NewGanttChartScreen);

                if (ganttStylesScrollView.Hidden)
                {
                    if (!HiddenRibbonButtons.Contains(ganttStylesButtonView))
                    {
                        HiddenRibbonButtons.Add(ganttStylesButtonView);
                    }
                }
                else
                {
                    if (HiddenRibbonButtons.Contains(ganttStylesButtonView))
                    {
                        HiddenRibbonButtons.Remove(ganttStylesButtonView);
                    }
                }
            }

            // A task, or an assignment on the task usage screen, counts as a task selection.
            // Scroll To is added only on the Gantt and task usage screens. The resource branch
            // mirrors this for the resource usage screen.
            if (CurrentScreen.SelectedItem is Task || (CurrentScreen.SelectedItem is ResourceAssignment && CurrentScreen is TaskUsageScreen))
            {
                taskinfoButton.Enabled = true;
                taskNotesButton.Enabled = true;
                if (CurrentScreen is GanttChartScreen || CurrentScreen is TaskUsageScreen)
                {
                    scrollToButton.Enabled = true;
                }
            }
            else if (CurrentScreen.SelectedItem is Resource || (CurrentScreen.SelectedItem is ResourceAssignment && CurrentScreen is ResourceUsageScreen))
            {
                resourceInfoButton.Enabled = true;
                resourceNotesButton.Enabled = true;
            }

            if (_quickAccesToolbarUndo != null)
            {
                // Redo is set inside the undo check, so both are left alone while the undo toolbar
                // item does not exist.
                _quickAccesToolbarUndo.Enabled = mppFile.undoManager.CanUndo;
                _quickAccesToolbarRedo.Enabled = mppFile.undoManager.CanRedo;
            }

            // Select All is enabled only on these five screens, and only when at least one task or
            // resource is visible.
            if (CurrentScreen is GanttChartScreen || CurrentScreen is ResourceSheetScreen || CurrentScreen is TaskSheetScreen ||
                CurrentScreen is TaskUsageScreen || CurrentScreen is ResourceUsageScreen)
            {
                if (mppFile.ActiveViewData.GetVisibleTasks().Count > 0 || mppFile.ActiveViewData.GetVisibleResources().Count > 0)
                {
                    selectAllButton.Enabled = true;
                }
            }

            // A column selection takes precedence over any item selection. When columns are
            // selected, the font controller is enabled only on the Gantt chart screen, whatever
            // the screen's list allowed at the start.
            if (MPPFile.IsScreenEditable(mppFile.ActiveViewData.ScreenType, false) && CurrentScreen.gridView != null)
            {
                insertColumnButton.Enabled = true;
                pasteButton.Enabled = true;
                if (CurrentScreen.gridView.GetSelectedColumns() != null)
                {
                    columnSettingsRibbonButton.Enabled = true;
                    hideColumnButton.Enabled = true;
                    copyButton.Enabled = true;
                    cutButton.Enabled = true;
                    fontControler.Enabled = CurrentScreen is GanttChartScreen;
                }
                else if (CurrentScreen.SelectedItem is Task)
                {
                    RefreshEnableButtonsForTasks();
                }
                else if (CurrentScreen.SelectedItem is Resource)
                {
                    RefreshEnableButtonsForResources();
                }
                else if (CurrentScreen.SelectedItems != null && CurrentScreen.SelectedItems.Count > 0)
                {
                    // For a mixed selection, each helper runs at most once. For example, with the
                    // items Task, Task, Resource, the task helper runs on the first item, the
                    // resource helper runs on the third, and the loop then breaks.
                    var tasksButtonsEnabled = false;
                    var resourceButtonsEnabled = false;
                    foreach (var item in CurrentScreen.SelectedItems)
                    {
                        if (item is Task && !tasksButtonsEnabled)
                        {
                            RefreshEnableButtonsForTasks();
                            tasksButtonsEnabled = true;
                        }

                        if (item is Resource && !resourceButtonsEnabled)
                        {
                            RefreshEnableButtonsForResources();
                            resourceButtonsEnabled = true;
                        }
                        if (tasksButtonsEnabled && resourceButtonsEnabled)
                        {
                            break;
                        }
                    }
                }
            }

            //always enabled
            Buttons[RibbonButtonEnum.Subproject].Enabled = true;
            Buttons[RibbonButtonEnum.ProjectInfo].Enabled = true;
            Buttons[RibbonButtonEnum.ProjectGoals].Enabled = true;
            Buttons[RibbonButtonEnum.ChangeWorkingTime].Enabled = true;
            Buttons[RibbonButtonEnum.Baseline].Enabled = true;
            Buttons[RibbonButtonEnum.MoveProject].Enabled = true;
            Buttons[RibbonButtonEnum.InsertResource].Enabled = true;
            Buttons[RibbonButtonEnum.ExportToMPP].Enabled = true;
            Buttons[RibbonButtonEnum.MarkOnTrack].Enabled = true;
            Buttons[RibbonButtonEnum.UpdateProject].Enabled = true;
            Buttons[RibbonButtonEnum.ProtectPlan].Enabled = true;
            // Task Update also needs a non-zero LicenseMode and no tasks carrying subproject info.
            // Like the buttons above it, it can still be turned off by the screen's DisableButtons
            // below.
            Buttons[RibbonButtonEnum.TaskUpdate].Enabled = AppDelegate.LicenseMode != 0 && !mppFile.HasTasksWithSubprjInfo();
            Buttons[RibbonButtonEnum.ManageAccount].Enabled = true;
            Buttons[RibbonButtonEnum.MoreViews].Enabled = true;
            Buttons[RibbonButtonEnum.AgileView].Enabled = true;

            // The screen's enable list is applied after the fixed list, and its disable list after
            // that, so a disable entry wins over both. Keys that have no button in Buttons are
            // skipped. DisableButtons may be null, but EnableButtons is read without a check.
            foreach (var ribbonButtonEnum in CurrentScreen.EnableButtons)
            {
                if (Buttons.ContainsKey(ribbonButtonEnum))
                {
                    Buttons[ribbonButtonEnum].Enabled = true;
                }
            }

            if (CurrentScreen.DisableButtons != null)
            {
                foreach (var ribbonButtonEnum in CurrentScreen.DisableButtons)
                {
                    if (Buttons.ContainsKey(ribbonButtonEnum))
                    {
                        Buttons[ribbonButtonEnum].Enabled = false;
                    }
                }
            }

            // Dashboard files lose these two buttons whatever the screen lists said, because this
            // check comes after them.
            if (mppFile.IsDashboardFile)
            {
                workScheduleCalendarButton.Enabled = false;
                teamMemberPlannerButton.Enabled = false;
            }

            // Each triangle label is greyed to match its button. Only the subproject and assign
            // triangles also get Enabled copied here. The mark on track and insert triangles are
            // recoloured again in SetButtonsWhenGroupIsApplied, because that step can change their
            // buttons.
            markOnTrackDownTriangle.TextColor = markOnTrackButton.Enabled ? NSColor.Black : NSColor.DisabledControlText;
            insertDownTriangle.TextColor = insertTaskButton.Enabled ? NSColor.Black : NSColor.DisabledControlText;
            zoomDownTriangle.TextColor = zoomButton.Enabled ? NSColor.Black : NSColor.DisabledControlText;
            outlineDownTriangle.TextColor = outlineButton.Enabled ? NSColor.Black : NSColor.DisabledControlText;
            sortDownTriangle.TextColor = sortButton.Enabled ? NSColor.Black : NSColor.DisabledControlText;
            filterDownTriangle.TextColor = filterButton.Enabled ? NSColor.Black : NSColor.DisabledControlText;
            subprojectDownTriangle.Enabled = subprojectButton.Enabled;
            subprojectDownTriangle.TextColor = subprojectButton.Enabled ? NSColor.Black : NSColor.DisabledControlText;
            groupDownTriangle.TextColor = groupButton.Enabled ? NSColor.Black : NSColor.DisabledControlText;
            tablesDownTriangle.TextColor = tablesButton.Enabled ? NSColor.Black : NSColor.DisabledControlText;
            findDownTriangle.TextColor = findTaskButton.Enabled ? NSColor.Black : NSColor.DisabledControlText;
            fillDownTriangle.TextColor = fillTaskButton.Enabled ? NSColor.Black : NSColor.DisabledControlText;
            assignDownTriangle.Enabled = assignResourcesButton.Enabled;
            // This reads the triangle's own Enabled, which was copied from the assign button on
            // the line above.
            assignDownTriangle.TextColor = assignDownTriangle.Enabled ? NSColor.Black : NSColor.DisabledControlText;
            protectPlanDownTriangle.TextColor = protectPlanButton.Enabled ? NSColor.Black : NSColor.DisabledControlText;

            // The grouping check runs after all other rules, so it decides the final state of the
            // buttons it sets. The menu items and custom field features are refreshed from that
            // final state.
            SetButtonsWhenGroupIsApplied();

            RefreshMenuItemEnableDisable();

            DisableCustomFiledsFeaturesIfNeed();
        }

        /// <summary>
        /// Each button here is set outright from ButtonShouldBeEnabled, which replaces any earlier
        /// state. For example, Cut enabled by a column selection goes off when the active view is
        /// grouped or the screen does not list Cut. Because only EnableButtons is consulted, a
        /// button the screen also lists in DisableButtons comes back on here. The add member button
        /// is touched only in Enterprise mode.
        /// </summary>
        private void SetButtonsWhenGroupIsApplied()
        {
            markOnTrackButton.Enabled = ButtonShouldBeEnabled(RibbonButtonEnum.MarkOnTrack);
            markOnTrackDownTriangle.Enabled = markOnTrackButton.Enabled;
            markOnTrackDownTriangle.TextColor = markOnTrackButton.Enabled ? NSColor.Black : NSColor.DisabledControlText;
            insertTaskButton.Enabled = ButtonShouldBeEnabled(RibbonButtonEnum.InsertTask);
            insertDownTriangle.Enabled = insertTaskButton.Enabled;
            insertDownTriangle.TextColor = insertTaskButton.Enabled ? NSColor.Black : NSColor.DisabledControlText;
            insertMilestoneButton.Enabled = ButtonShouldBeEnabled(RibbonButtonEnum.InsertMilestone);
            insertSummaryButton.Enabled = ButtonShouldBeEnabled(RibbonButtonEnum.InsertSummary);
            deleteTaskButton.Enabled = ButtonShouldBeEnabled(RibbonButtonEnum.DeleteTask);
            outdentButton.Enabled = ButtonShouldBeEnabled(RibbonButtonEnum.Outdent);
            indentButton.Enabled = ButtonShouldBeEnabled(RibbonButtonEnum.Indent);
            cutButton.Enabled = ButtonShouldBeEnabled(RibbonButtonEnum.Cut);
            pasteButton.Enabled = ButtonShouldBeEnabled(RibbonButtonEnum.Paste);
            linkButton.Enabled = ButtonShouldBeEnabled(RibbonButtonEnum.Link);
            unlinkButton.Enabled = ButtonShouldBeEnabled(RibbonButtonEnum.Unlink);
            splitTaskButton.Enabled = ButtonShouldBeEnabled(RibbonButtonEnum.Split);
            if (AppDelegate.Enterprise)
            {
                addMemberButton.Enabled = ButtonShouldBeEnabled(RibbonButtonEnum.InsertResource);
            }
            deleteResourceButton.Enabled = ButtonShouldBeEnabled(RibbonButtonEnum.DeleteResource);
            assignResourcesButton.Enabled = ButtonShouldBeEnabled(RibbonButtonEnum.AssignResources);
            assignDownTriangle.Enabled = assignResourcesButton.Enabled;
        }

        /// <summary>
        /// True only when the current screen lists the button and the active view has no grouping;
        /// either condition alone gives false.
        /// </summary>
        private bool ButtonShouldBeEnabled(RibbonButtonEnum ribbonButtonEnum)
        {
            return CurrentScreen.EnableButtons.Contains(ribbonButtonEnum) && mppFile.ActiveViewData.HasNoGroup;
        }

        public static string GetRibbonTabText(string key)
        {
            // Looks up the localized text for the key, passes it through MPPUtility.RemoveAmp, and
            // upper-cases the result for the tab title.
            return MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey(key)).ToUpper();
        }

        public void ShowAccountPage()
        {
            // The File tab has to be opened first so the backstage view is showing before a page
            // is picked in it. Here backStageController is used without the null checks
            // SelectBackstagePage applies.
            ribbonBar.OnTabClicked(RibbonTabType.File);
            backStageController.View.SelectAccountPage();
        }

        public void SelectBackstagePage(BackStagePage page)
        {
            ribbonBar.OnTabClicked(RibbonTabType.File);
            backStageController?.View?.SelectBackstagePage(page);
        }

        public void EnableControls()
        {
            // Turns the font controller back on only if the current screen lists Font.
            // CurrentScreen is read without a null check, unlike fontControler.
            if (fontControler != null && !fontControler.Enabled && CurrentScreen.EnableButtons.Contains(RibbonButtonEnum.Font))
            {
                fontControler.Enabled = true;
            }
        }

        public void DisableControls()
        {
            // Only the font controller is affected; ribbon buttons keep their state.
            if (fontControler != null && fontControler.Enabled)
            {
                fontControler.Enabled = false;
            }
        }

        /// <summary>
        /// Tab layouts are checked in order: task update mode, then the design tab, then the
        /// timeline tab, then the file's agile methodology. The design, timeline and agile layouts
        /// put their extra tab seventh, which is why they select Tabs[6]. The Window tab title is
        /// built with GetRibbonText plus ToUpper rather than GetRibbonTabText.
        /// </summary>
        public void SetRibbonTabNames(bool showDesignTab = false, bool showTimelineTab = false)
        {
            if (IsInTaskUpdateMode)
            {
                // The task update layout has four tabs, and its Exit title is a fixed string
                // rather than a localized key. This branch does not return: it falls through to
                // the code at the end, which selects Tabs[1], the Task tab in this list.
                ribbonBar.Init(
                    new List<TitleAndTabType>
                    {
                        new TitleAndTabType("Exit", RibbonTabType.ExitTaskUpdate),
                        new TitleAndTabType(GetRibbonTabText("kFRMRep_Task"), RibbonTabType.Task),
                        new TitleAndTabType(GetRibbonTabText("kProject"), RibbonTabType.Project),
                        new TitleAndTabType(GetRibbonTabText("kFormat"), RibbonTabType.Format),
                    }, 100, 30);
            }
            else if (showDesignTab)
            {
                ribbonBar.Init(
                    new List<TitleAndTabType>
                    {
                        new TitleAndTabType(GetRibbonTabText("kFile"), RibbonTabType.File),
                        new TitleAndTabType(GetRibbonTabText("kFRMRep_Task"), RibbonTabType.Task),
                        new TitleAndTabType(GetRibbonTabText("kTeam"), RibbonTabType.Team),
                        new TitleAndTabType(GetRibbonTabText("kShare"), RibbonTabType.Share),
                        new TitleAndTabType(GetRibbonTabText("kProject"), RibbonTabType.Project),
                        new TitleAndTabType(GetRibbonTabText("kView"), RibbonTabType.View),
                        new TitleAndTabType(GetRibbonTabText("kDesign"),RibbonTabType.Design),
                        new TitleAndTabType(GetRibbonTabText("kView_Reports"), RibbonTabType.Report),
                        new TitleAndTabType(GetRibbonText("kWindow").ToUpper(), RibbonTabType.Window),
                        new TitleAndTabType(GetRibbonTabText("kHelp"), RibbonTabType.Help)
                    }, 100, 30);

                if (!AppDelegate.Enterprise)
                {
                    // Tab sizes are adjusted to the window only when not in Enterprise mode. Each
                    // path that returns early repeats this check because it skips the shared code
                    // at the end.
                    ribbonBar.AdjustRibbonTabsSizeOnWindowResize(this);
                }

                // Only this branch sets the flag; this method never clears it in the other
                // layouts.
                _isDesignerTabVisible = true;

                // Index 6 is the Design tab, the seventh entry in the list just built.
                ribbonBar.SelectedTab = ribbonBar.Tabs[6];
                SetCurrentTab(RibbonTabType.Design);
                return;
            }
            else if (showTimelineTab)
            {
                ribbonBar.Init(
                    new List<TitleAndTabType>
                    {
                        new TitleAndTabType(GetRibbonTabText("kFile"), RibbonTabType.File),
                        new TitleAndTabType(GetRibbonTabText("kFRMRep_Task"), RibbonTabType.Task),
                        new TitleAndTabType(GetRibbonTabText("kTeam"), RibbonTabType.Team),
                        new TitleAndTabType(GetRibbonTabText("kShare"), RibbonTabType.Share),
                        new TitleAndTabType(GetRibbonTabText("kProject"), RibbonTabType.Project),
                        new TitleAndTabType(GetRibbonTabText("kView"), RibbonTabType.View),
                        new TitleAndTabType(GetRibbonTabText("kView_Timeline"), RibbonTabType.Timeline),
                        new TitleAndTabType(GetRibbonTabText("kView_Reports"), RibbonTabType.Report),
                        new TitleAndTabType(GetRibbonText("kWindow").ToUpper(), RibbonTabType.Window),
                        new TitleAndTabType(GetRibbonTabText("kHelp"), RibbonTabType.Help)
                    }, 100, 30);

                if (!AppDelegate.Enterprise)
                {
                    ribbonBar.AdjustRibbonTabsSizeOnWindowResize(this);
                }

                _isTimelineTabVisible = true;

                // Index 6 is the Timeline tab, the seventh entry in the list just built.
                ribbonBar.SelectedTab = ribbonBar.Tabs[6];
                SetCurrentTab(RibbonTabType.Timeline);
                return;
            }
            else
            {
                if (mppFile.AgileMethodology == MPPFile.AgileMethodologies.None)
                {
                    // The standard layout has no seventh special tab. It falls through to the
                    // shared code below, which selects the Task tab at index 1.
                    ribbonBar.Init(
                        new List<TitleAndTabType>
                        {
                            new TitleAndTabType(GetRibbonTabText("kFile"), RibbonTabType.File),
                            new TitleAndTabType(GetRibbonTabText("kFRMRep_Task"), RibbonTabType.Task),
                            new TitleAndTabType(GetRibbonTabText("kTeam"), RibbonTabType.Team),
                            new TitleAndTabType(GetRibbonTabText("kShare"), RibbonTabType.Share),
                            new TitleAndTabType(GetRibbonTabText("kProject"), RibbonTabType.Project),
                            new TitleAndTabType(GetRibbonTabText("kView"), RibbonTabType.View),
                            new TitleAndTabType(GetRibbonTabText("kFormat"), RibbonTabType.Format),
                            new TitleAndTabType(GetRibbonTabText("kView_Reports"), RibbonTabType.Report),
                            new TitleAndTabType(GetRibbonText("kWindow").ToUpper(), RibbonTabType.Window),
                            new TitleAndTabType(GetRibbonTabText("kHelp"), RibbonTabType.Help),
                        }, 100, 30);
                }
                else
                {
                    ribbonBar.Init(
                        new List<TitleAndTabType>
                        {
                            new TitleAndTabType(GetRibbonTabText("kFile"), RibbonTabType.File),
                            new TitleAndTabType(GetRibbonTabText("kFRMRep_Task"), RibbonTabType.Task),
                            new TitleAndTabType(GetRibbonTabText("kTeam"), RibbonTabType.Team),
                            new TitleAndTabType(GetRibbonTabText("kShare"), RibbonTabType.Share),
                            new TitleAndTabType(GetRibbonTabText("kProject"), RibbonTabType.Project),
                            new TitleAndTabType(GetRibbonTabText("kView"), RibbonTabType.View),
                            mppFile.AgileMethodology == MPPFile.AgileMethodologies.Kanban ? new TitleAndTabType(GetRibbonText("kAgileKanban").ToUpper(), RibbonTabType.Kanban) : new TitleAndTabType(GetRibbonText("kAgileScrum").ToUpper(), RibbonTabType.Scrum),
                            new TitleAndTabType(GetRibbonTabText("kFormat"), RibbonTabType.Format),
                            new TitleAndTabType(GetRibbonTabText("kView_Reports"), RibbonTabType.Report),
                            new TitleAndTabType(GetRibbonText("kWindow").ToUpper(), RibbonTabType.Window),
                            new TitleAndTabType(GetRibbonTabText("kHelp"), RibbonTabType.Help),
                        }, 100, 30);

                    if (!AppDelegate.Enterprise)
                    {
                        ribbonBar.AdjustRibbonTabsSizeOnWindowResize(this);
                    }

                    // Index 6 is the Kanban or Scrum tab built just above.
                    ribbonBar.SelectedTab = ribbonBar.Tabs[6];
                    SetCurrentTab(mppFile.AgileMethodology == MPPFile.AgileMethodologies.Kanban ? RibbonTabType.Kanban : RibbonTabType.Scrum);
                    return;
                }
            }

            if (!AppDelegate.Enterprise)
            {
                ribbonBar.AdjustRibbonTabsSizeOnWindowResize(this);
            }

            // Reached from the task update and standard layouts; in both, index 1 is the Task tab.
            ribbonBar.SelectedTab = ribbonBar.Tabs[1];
            SetCurrentTab(RibbonTabType.Task);
        }
    }
}
