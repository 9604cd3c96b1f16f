/*
 * Sets up the document window's ribbon: it names the tabs, attaches the ribbon's account and
 * tab-click callbacks, picks the starting tab from the agile methodology, then loads icons and
 * attaches click handlers for the ribbon, context-menu and view buttons. View buttons mostly route
 * through ViewTabButtonActionSwithToView, which turns a button's visible title into the view name
 * passed to SwitchToView. Gantt style buttons go into GanttStylesButtons, and other ribbon buttons
 * are registered by RibbonButtonEnum key in Buttons. SetRibbonFuncRights is called between those
 * two steps. Finally each button in both collections is set to refuse first responder.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using System.Timers;
using System.Linq;
using System.Collections.Concurrent;
using Exceptionless;
using System.Text.RegularExpressions;
using ValdeTra;
using ValdeTra.Mpp;
using Velvario.ProjectMac.CustomViews;
using AlveTra.Collaborative_Gantt_Chart;
using CoreGraphics;
using static ValdeTra.src.support.Tracking.Tracking;
using static ValdeTra.Mpp.MPPFile;
using Microsoft.AppCenter.Crashes;
using static ValdeTra.src.support.Tracking.Tracking;

namespace Velvario.ProjectMac
{
    public partial class MyDocument : NSDocument, IRefreshableUPS
    {
        /// <summary>
        /// 	Initialize the ribbon bar
        /// </summary>
        private void InitRibbonBar()
        {
            // Tab names are set before any handler is attached; the agile popover's SetRibbonNames
            // callback below repeats this same call with the same arguments.
            SetRibbonTabNames(false, false);

            // set document
            this.ribbonBar.MyDocument = this;
            //setup delegates
            ribbonBar.OnAccountSettingsActivated += () => {
                ShowAccountPage();
            };
            // Tab clicks choose among three actions: File swaps the window content to the
            // backstage view, ExitTaskUpdate leaves task-update mode without changing the selected
            // tab, and any other tab type becomes SelectedTabType.
            ribbonBar.OnTabClicked += (tabType) => {
                // The view to return to is saved only while the window is not already showing the
                // backstage, so clicking File twice in a row does not overwrite the saved view
                // with the backstage itself. When WindowForSheet is null, the left side is null,
                // so previousContentView is set to null.
                if (WindowForSheet?.ContentView != backStageController.View) {
                    previousContentView = WindowForSheet?.ContentView;
                }
                if (tabType == RibbonTabType.File) {
                    // A current screen that implements INewScreen has its events enabled before
                    // the backstage replaces the content view.
                    if (CurrentScreen is INewScreen) ((INewScreen)CurrentScreen).EnableEvents();
                    // Without a window nothing is swapped; previousContentView has still been
                    // updated above.
                    if (WindowForSheet != null) {
                        WindowForSheet.ContentView = backStageController.View;
                        backStageController.View.BecomeVisible();
						// The tooltip is hidden so it does not stay over the backstage view after
						// the content swap.
						CustomButtonTooltip?.HideTooltip();
                    }

                } else {
                    // ExitTaskUpdate is treated as a command rather than a tab, so SelectedTabType
                    // keeps its previous value.
                    if (tabType == RibbonTabType.ExitTaskUpdate) {
                        // HPPMode is turned off only when the team subscription is valid and the
                        // role is not EDITOR.
                        if (UPSHelper.Instance.IsTeamSubscriptionValid()) {
                            // The comparison ignores case because the role is upper-cased first:
                            // "editor" becomes "EDITOR" and keeps HPPMode, while "viewer" clears
                            // it. A null SubscriptionResponse makes the whole chain null, which
                            // differs from "EDITOR", so HPPMode is cleared in that case too.
                            if (UPSHelper.Instance.SubscriptionResponse?.Role.ToUpperInvariant() != "EDITOR") {
                                AppDelegate.HPPMode = false;
                            }
                        }
                        // The collaboration disconnect runs whether or not the subscription check
                        // above changed HPPMode.
                        AlveTra.Collaborative_Gantt_Chart.CollaborationManager.Instance.DisconnectAndExitFromTaskUpdate();
                    }else{
                        SelectedTabType = tabType;
                    }
                       
                }
            };
                
            // The starting tab depends on the methodology: Scrum opens on Task, SAFE opens on
            // Scrum, and every other value, including none, opens on Kanban.
            if (Methodology == AgileMethodologies.Scrum) {
                SelectedTabType = RibbonTabType.Task;
            } else if (Methodology == AgileMethodologies.SAFE) {
                SelectedTabType = RibbonTabType.Scrum;
            } else {
                SelectedTabType = RibbonTabType.Kanban;
            }

            //set background
            backgroundTabsView.backgroundColor = NSColor.White;

            //set erix button
            DisplayErixButton(false);

            // These ribbon icons keep the size they are loaded with; only the view buttons below
            // get an explicit 40x40 or 33x33 size.
            timescaleButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Timescale.png");
            gridlinesButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Gridlines.png");
            progressLinesButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/ProgressLines.png");
            layoutButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Layout.png");
            hideColumnButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/HideColumn.png");
            insertColumnButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/InsertColumn.png");
            textStylesButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/TextStyles.png");
            barStylesButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/BarStyles.png");
            barButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/BarStyle.png");
            selectLanguageButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Language.png");
            shareLinkButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Team/ShareLink.png");
            taskUpdateButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Team/Collaborate.png");
            aboutButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/About.png");
            registerButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Register.png");
            onlineButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Online.png");
            fullScreenButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/FullScreen.png");
            viewBarButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/ViewBar.png");

            // Context menu icons
            insertColumnContextMenu.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/InsertColumn.png").CGImage, new CGSize(20, 20));
            hideColumnContextMenu.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/HideColumn.png").CGImage, new CGSize(20, 20));
            sortByColumnContextMenu.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/SortGallery.png").CGImage, new CGSize(20, 20));
            bestFitContextMenu.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/BestFit.png").CGImage, new CGSize(20, 20));
            columnSettingsContextMenu.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/FieldSettings.png").CGImage, new CGSize(20, 20));

            // Each main view button gets a 40x40 icon and a click handler that goes through
            // ViewTabButtonActionSwithToView, so the view that opens is chosen by the button's
            // title text and not by which button was clicked.
            viewGanttChartButton.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/GanttChart.png");
            viewGanttChartButton.Image.Size = new CGSize(40, 40);
            viewGanttChartButton.Activated += delegate { ViewTabButtonActionSwithToView(viewGanttChartButton); };

            viewTaskUsageButton.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/TaskUsage.png");
            viewTaskUsageButton.Image.Size = new CGSize(40, 40);
            viewTaskUsageButton.Activated += delegate { ViewTabButtonActionSwithToView(viewTaskUsageButton); };

            viewNetworkDiagramButton.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/NetworkDiagram.png");
            viewNetworkDiagramButton.Image.Size = new CGSize(40, 40);
            viewNetworkDiagramButton.Activated += delegate { ViewTabButtonActionSwithToView(viewNetworkDiagramButton); };

            enhancedCalendarViewButton.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/Calendar.png");
            enhancedCalendarViewButton.Image.Size = new CGSize(40, 40);
            // The enhanced calendar is opened by the name looked up under kView_EnhancedCalendar
            // in the file's language table instead of the button title, so a change to this
            // button's caption does not change the view it opens.
            enhancedCalendarViewButton.Activated += delegate { SwitchToView(mppFile.Lang.ValueForKey("kView_EnhancedCalendar"), true, SwitchViewTrigger.fromRibbonButton); };

            // The timeline button gets no icon here and calls its own switch method rather than
            // SwitchToView.
            viewTimelineButton.Activated += delegate { SwitchToTimelineScreen(); };

            // The more-task-views button uses a smaller 33x33 icon; it and its down triangle both
            // open the same popover.
            viewOtherTaskViewsButton.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/ViewsMoreButton.png");
            viewOtherTaskViewsButton.Image.Size = new CGSize(33, 33);
            viewOtherTaskViewsButton.Activated += delegate { DisplayOtherTaskViewsPopover(); };
            // The triangle handler is added with +=, so earlier OnMouseDown handlers stay
            // attached.
            otherTasksViewsDownTriangle.OnMouseDown += () => {
                DisplayOtherTaskViewsPopover();
            };

            viewResourceUsageButton.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/ResourceUsage.png");
            viewResourceUsageButton.Image.Size = new CGSize(40, 40);
            viewResourceUsageButton.Activated += delegate { ViewTabButtonActionSwithToView(viewResourceUsageButton); };

            viewResourceSheetButton.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/ResourceSheet.png");
            viewResourceSheetButton.Image.Size = new CGSize(40, 40);
            viewResourceSheetButton.Activated += delegate { ViewTabButtonActionSwithToView(viewResourceSheetButton); };

            // The other-resources button opens a popover instead of switching views, just like its
            // down triangle below.
            otherResources.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/ResourceGraphView.png");
            otherResources.Image.Size = new CGSize(40, 40);
            otherResources.Activated += delegate { DisplayOtherResourceViewsPopover(); };
            otherResourceViewsDownTriangle.OnMouseDown += () => {
                DisplayOtherResourceViewsPopover();
            };

            otherViews.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/ViewsMore.png");
            otherViews.Image.Size = new CGSize(40, 40);
            // Clicks are tracked as ChangeView before the dialog opens.
            otherViews.Activated += delegate {
                ValdeTra.src.support.Tracking.Tracking.Track_ClickFromRibbon(ValdeTra.src.support.Tracking.Tracking.RibbonButtons.ChangeView);
                // Screen events are disabled while the dialog is being shown and are enabled again
                // once showDialog returns; if showDialog throws, EnableScreenEvents is not
                // reached.
                DisableScreenEvents();
                // The dialog receives the current screen's view name, so CurrentScreen must be set
                // before this button is clicked.
                var moreViewsDialog = new MoreViewsDialog(this, mppFile, CurrentScreen.viewName);
                moreViewsDialog.showDialog();
                EnableScreenEvents();
            };

            viewTeamPlannerButton.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/TeamPlanner.png");
            viewTeamPlannerButton.Image.Size = new CGSize(40, 40);
            viewTeamPlannerButton.Activated += delegate { ViewTabButtonActionSwithToView(viewTeamPlannerButton); };

            // The export popover opens only when CheckRightsForFunc allows exportToMPP; its button
            // states are refreshed right before each Show so they match the current document.
            viewExportButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Team/ExportDashboard.png");
            viewExportButton.Activated += delegate {
                if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.exportToMPP)) {
                    ((exportPopover.ContentViewController.View as Velvario.ProjectMac.PopoversRibbon.ExportPopover)).RefreshButtonStates();
                    exportPopover.Show(viewExportButton.Bounds, viewExportButton, NSRectEdge.MaxYEdge);
                }
            };
            // The triangle's handler is assigned with =, which replaces any earlier OnMouseDown
            // handler. The popover is still anchored to viewExportButton, so it appears in the
            // same place whichever control was clicked.
            exportDownTriangle.OnMouseDown = () => {
                if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.exportToMPP)) {
                    ((exportPopover.ContentViewController.View as Velvario.ProjectMac.PopoversRibbon.ExportPopover)).RefreshButtonStates();
                    exportPopover.Show(viewExportButton.Bounds, viewExportButton, NSRectEdge.MaxYEdge);
                }
            };
            viewAgileButton.Image = MacUtils.loadImageFromBundle("Images/Agile/agile.png");
            // The agile popover is blocked unless CheckRightsForFunc allows agile.
            viewAgileButton.Activated += (sender, e) => {
                if (!CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.agile)) return;
                var content = (agilePopover.ContentViewController.View as Velvario.ProjectMac.PopoversRibbon.AgilePopover);
                // The document and both callbacks are set again on every click, before Show, so
                // the popover content always points at this document.
                content.Document = this;
                content.SetRibbonNames = () => { SetRibbonTabNames(false, false); };
                // ClosePopover expects CurrentTab to be an NSBox whose ContentView is an NSView;
                // if either cast fails, the Subviews access throws. The loop keeps the last
                // ButtonWithPopover found among the subviews, and if there is none, the
                // null-conditional calls do nothing.
                content.ClosePopover = () => {
                    var subviews = ((CurrentTab as NSBox).ContentView as NSView).Subviews.ToList();
                    ButtonWithPopover cbutton = null;
                    foreach (var s in subviews) {
                        if (s is ButtonWithPopover) {
                            cbutton = s as ButtonWithPopover;
                        }
                    }
                    cbutton?.Popover?.Close();
                };
                // The popover is anchored to the top edge (MaxYEdge) of the agile button's bounds.
                agilePopover.Show(viewAgileButton.Bounds, viewAgileButton, NSRectEdge.MaxYEdge);
            };

            // Twelve scheduling style images are loaded here, followed by twelve presentation
            // style images.
            schedullingStylesButton1.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/GanttStyle.png");
            schedullingStylesButton2.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/GanttStylePicture2.png");
            schedullingStylesButton3.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/GanttStylePicture3.png");
            schedullingStylesButton4.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/GanttStylePicture4.png");
            schedullingStylesButton5.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/GanttStylePicture5.png");
            schedullingStylesButton6.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/GanttStylePicture6.png");
            schedullingStylesButton7.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/GanttStylePicture7.png");
            schedullingStylesButton8.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/GanttStylePicture8.png");
            schedullingStylesButton9.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/GanttStylePicture9.png");
            schedullingStylesButton10.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/GanttStylePicture10.png");
            schedullingStylesButton11.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/GanttStylePicture11.png");
            schedullingStylesButton12.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/GanttStylePicture12.png");

            presentationStyleButton1.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/PresentationStyle1.png");
            presentationStyleButton2.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/PresentationStyle2.png");
            presentationStyleButton3.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/PresentationStyle3.png");
            presentationStyleButton4.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/PresentationStyle4.png");
            presentationStyleButton5.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/PresentationStyle5.png");
            presentationStyleButton6.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/PresentationStyle6.png");
            presentationStyleButton7.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/PresentationStyle7.png");
            presentationStyleButton8.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/PresentationStyle8.png");
            presentationStyleButton9.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/PresentationStyle9.png");
            presentationStyleButton10.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/PresentationStyle10.png");
            presentationStyleButton11.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/PresentationStyle11.png");
            presentationStyleButton12.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyles/PresentationStyle12.png");

            // Order matters: the twelve scheduling buttons are added first and the twelve
            // presentation buttons after them. Relative to the list's starting count,
            // schedullingStylesButton1 sits at offset 0 and presentationStyleButton1 at offset 12.
            GanttStylesButtons.Add(schedullingStylesButton1);
            GanttStylesButtons.Add(schedullingStylesButton2);
            GanttStylesButtons.Add(schedullingStylesButton3);
            GanttStylesButtons.Add(schedullingStylesButton4);
            GanttStylesButtons.Add(schedullingStylesButton5);
            GanttStylesButtons.Add(schedullingStylesButton6);
            GanttStylesButtons.Add(schedullingStylesButton7);
            GanttStylesButtons.Add(schedullingStylesButton8);
            GanttStylesButtons.Add(schedullingStylesButton9);
            GanttStylesButtons.Add(schedullingStylesButton10);
            GanttStylesButtons.Add(schedullingStylesButton11);
            GanttStylesButtons.Add(schedullingStylesButton12);

            GanttStylesButtons.Add(presentationStyleButton1);
            GanttStylesButtons.Add(presentationStyleButton2);
            GanttStylesButtons.Add(presentationStyleButton3);
            GanttStylesButtons.Add(presentationStyleButton4);
            GanttStylesButtons.Add(presentationStyleButton5);
            GanttStylesButtons.Add(presentationStyleButton6);
            GanttStylesButtons.Add(presentationStyleButton7);
            GanttStylesButtons.Add(presentationStyleButton8);
            GanttStylesButtons.Add(presentationStyleButton9);
            GanttStylesButtons.Add(presentationStyleButton10);
            GanttStylesButtons.Add(presentationStyleButton11);
            GanttStylesButtons.Add(presentationStyleButton12);

            // This runs after all 24 style buttons are in GanttStylesButtons and before any of the
            // Buttons entries below are added.
            SetRibbonFuncRights();

            // Buttons maps each RibbonButtonEnum key to one outlet. Several keys point to outlets
            // with different names, such as ImportResourcePool to importTeamButton,
            // ExportResourcePool to manageTeamButton and LevelAll to teamLevellAllButton, so find
            // buttons by key, not by outlet name.
            Buttons.Add(RibbonButtonEnum.Undo, undoButton);
            Buttons.Add(RibbonButtonEnum.Redo, redoButton);
            Buttons.Add(RibbonButtonEnum.Paste, pasteButton);
            Buttons.Add(RibbonButtonEnum.Cut, cutButton);
            Buttons.Add(RibbonButtonEnum.Copy, copyButton);
            Buttons.Add(RibbonButtonEnum.Outdent, outdentButton);
            Buttons.Add(RibbonButtonEnum.Indent, indentButton);
            Buttons.Add(RibbonButtonEnum.Split, splitTaskButton);
            Buttons.Add(RibbonButtonEnum.Link, linkButton);
            Buttons.Add(RibbonButtonEnum.Unlink, unlinkButton);
            Buttons.Add(RibbonButtonEnum.MarkOnTrack, markOnTrackButton);
            Buttons.Add(RibbonButtonEnum.InsertTask, insertTaskButton);
            Buttons.Add(RibbonButtonEnum.InsertMilestone, insertMilestoneButton);
            Buttons.Add(RibbonButtonEnum.InsertSummary, insertSummaryButton);
            Buttons.Add(RibbonButtonEnum.DeleteTask, deleteTaskButton);
            Buttons.Add(RibbonButtonEnum.SelectAll, selectAllButton);
            Buttons.Add(RibbonButtonEnum.Find, findTaskButton);
            Buttons.Add(RibbonButtonEnum.Fill, fillTaskButton);
            Buttons.Add(RibbonButtonEnum.ScrollToTask, scrollToButton);
            Buttons.Add(RibbonButtonEnum.GoTo, goToButton);
            Buttons.Add(RibbonButtonEnum.TaskInfo, taskinfoButton);
            Buttons.Add(RibbonButtonEnum.TaskNotes, taskNotesButton);
            Buttons.Add(RibbonButtonEnum.AssignResources, assignResourcesButton);
            Buttons.Add(RibbonButtonEnum.ImportResourcePool, importTeamButton);
            Buttons.Add(RibbonButtonEnum.ExportResourcePool, manageTeamButton);
            Buttons.Add(RibbonButtonEnum.InsertResource, addMemberButton);
            Buttons.Add(RibbonButtonEnum.DeleteResource, deleteResourceButton);
            Buttons.Add(RibbonButtonEnum.ManageAccount, manageAccountButton);
            Buttons.Add(RibbonButtonEnum.LevelAll, teamLevellAllButton);
            Buttons.Add(RibbonButtonEnum.LevelResources, teamLevelResourceButton);
            Buttons.Add(RibbonButtonEnum.ClearLevelling, teamClearLevellingButton);
            Buttons.Add(RibbonButtonEnum.Gridlines, gridlinesButton);
            Buttons.Add(RibbonButtonEnum.Layout, layoutButton);
            Buttons.Add(RibbonButtonEnum.ProgressLines, progressLinesButton);
            Buttons.Add(RibbonButtonEnum.Subproject, subprojectButton);
            Buttons.Add(RibbonButtonEnum.Outline, outlineButton);
            Buttons.Add(RibbonButtonEnum.Sort, sortButton);
            Buttons.Add(RibbonButtonEnum.Filter, filterButton);
            Buttons.Add(RibbonButtonEnum.AutoFilter, autoFilterButton);
            Buttons.Add(RibbonButtonEnum.Group, groupButton);
            Buttons.Add(RibbonButtonEnum.Tables, tablesButton);
            Buttons.Add(RibbonButtonEnum.Zoom, zoomButton);
            Buttons.Add(RibbonButtonEnum.ProjectInfo, projectInfoButton);
            Buttons.Add(RibbonButtonEnum.ProjectGoals, projectGoalsButton);
            Buttons.Add(RibbonButtonEnum.CriticalPath, criticalPathButton);
            Buttons.Add(RibbonButtonEnum.ChangeWorkingTime, changeWorkingTimeButton);
            Buttons.Add(RibbonButtonEnum.Baseline, baselineButton);
            Buttons.Add(RibbonButtonEnum.MoveProject, moveProjectButton);
            Buttons.Add(RibbonButtonEnum.CustomFields, customFieldsButton);
            Buttons.Add(RibbonButtonEnum.InsertColumn, insertColumnButton);
            Buttons.Add(RibbonButtonEnum.HideColumn, hideColumnButton);
            Buttons.Add(RibbonButtonEnum.ColumnSettings, columnSettingsRibbonButton);
            Buttons.Add(RibbonButtonEnum.Timescale, timescaleButton);
            Buttons.Add(RibbonButtonEnum.TextStyles, textStylesButton);
            Buttons.Add(RibbonButtonEnum.BarStyles, barStylesButton);
            Buttons.Add(RibbonButtonEnum.Bar, barButton);
            // Agile maps to agileButton here, while AgileView further down maps to the separate
            // viewAgileButton that opens the agile popover.
            Buttons.Add(RibbonButtonEnum.Agile, agileButton);
            Buttons.Add(RibbonButtonEnum.UpdateProject, updateProjectButton);
            Buttons.Add(RibbonButtonEnum.ProtectPlan, protectPlanButton);
            Buttons.Add(RibbonButtonEnum.WorkScheduleCalendar, workScheduleCalendarButton);
            Buttons.Add(RibbonButtonEnum.TeamMemberPlanner, teamMemberPlannerButton);
            // MoreViews maps to otherViews, the button that opens MoreViewsDialog.
            Buttons.Add(RibbonButtonEnum.MoreViews, otherViews);
            //teamTab
            Buttons.Add(RibbonButtonEnum.ShareLink, shareLinkButton);
            Buttons.Add(RibbonButtonEnum.TaskUpdate, taskUpdateButton);
            // ExportToMPP maps to viewExportButton, the button that opens the export popover.
            Buttons.Add(RibbonButtonEnum.ExportToMPP, viewExportButton);
            Buttons.Add(RibbonButtonEnum.AgileView, viewAgileButton);

            // With RefusesFirstResponder set, clicking a ribbon button does not make that button
            // the first responder, so keyboard focus stays where it was.
            foreach (var button in Buttons.Values)
            {
                button.RefusesFirstResponder = true;
            }
            // The style buttons are not in Buttons, so they need this separate loop to get the
            // same setting.
            foreach (var item in GanttStylesButtons) {
                item.RefusesFirstResponder = true;
            }
        }


        #region Supporting Methods
       
        /// <summary>
        /// A button title can span lines, so it is turned back into a one-line view name. Double
        /// newlines are replaced first so each becomes a single space: "Gantt\n\nChart" gives
        /// "Gantt Chart", while replacing single newlines first would leave two spaces. Any
        /// remaining single newline then becomes a space, as in "Task\nUsage" to "Task Usage".
        /// Last, LeftImageLockableButton.ExtraSpace is removed, and the result is passed to
        /// SwitchToView as a ribbon-button trigger.
        /// </summary>
        public void ViewTabButtonActionSwithToView(NSButton button) {
            var buttonName = button.Title.Replace("\n\n", " ");
            buttonName = buttonName.Replace("\n", " ");
            buttonName = buttonName.Replace(LeftImageLockableButton.ExtraSpace, "");
            SwitchToView(buttonName, true, SwitchViewTrigger.fromRibbonButton);
        }
        #endregion
    }
}
