/*
 * Configures the document window's ribbon and opens or inserts subprojects into the current plan.
 * Ribbon setup tags each control with a functionality key, and it hides controls according to
 * subscription and edition. Hidden controls are collected in HiddenRibbonButtons before the
 * scrolling manager rearranges each affected tab. Subproject files are located locally, through a
 * file picker or in the cloud, then checked out and decrypted if needed. They are then loaded and
 * merged into mppFile and recorded by path in MasterTasksUniqueIdsAndPathList. Every stream or
 * cloud item handed out is kept in checkedOut until CheckInFile or CheckInFiles releases it.
 */
using System;
using System.IO;
using AppKit;
using Foundation;
using ValdeTra.src.support.RiskManagement;
using Velvario.ProjectMac.Dialogs;
using Velvario.ProjectMac.Dialogs.Dashboard;
using Velvario.ProjectMac.VelvarioTracking;
using Velvario.ProjectMac.PopoversRibbon;
using Velvario.ProjectSummaries;
using CoreGraphics;
using ValdeTra.Mpp;
using CylaNex;
using System.Collections.Generic;
using Velvario.Views.Timeline;
using PrinoZa;
using CollaborationService.Shared;
using Velvario.WebViewCommunication;
using JalveZo;
using System.Linq;
using Velvario.UI.ContextMenu;
using CylaNex.SharedModels;
using GarnoRen;
using Microsoft.AppCenter.Analytics;
using static MppPlusUtils;

namespace Velvario.ProjectMac
{
    public partial class MyDocument : NSDocument, IRefreshableUPS
    {
        /// <summary>
        /// Tags each ribbon control with the functionality key that governs it. Several controls
        /// share one key: four team buttons use assignResources, two use delete, three levelling
        /// buttons use resourceLeveling, and moreViews, agile and formatBarWindow each cover two
        /// controls.
        /// </summary>
        private void SetRibbonFuncRights()
        {
            undoButton.ToggleableFunc = ToggleableFunctionalities.undo;
            redoButton.ToggleableFunc = ToggleableFunctionalities.redo;
            pasteButton.ToggleableFunc = ToggleableFunctionalities.paste;
            cutButton.ToggleableFunc = ToggleableFunctionalities.cut;
            copyButton.ToggleableFunc = ToggleableFunctionalities.copy;
            outdentButton.ToggleableFunc = ToggleableFunctionalities.outdent;
            indentButton.ToggleableFunc = ToggleableFunctionalities.indent;
            splitTaskButton.ToggleableFunc = ToggleableFunctionalities.split;
            linkButton.ToggleableFunc = ToggleableFunctionalities.link;
            unlinkButton.ToggleableFunc = ToggleableFunctionalities.unlink;
            markOnTrackButton.ToggleableFunc = ToggleableFunctionalities.markOnTrack;
            insertTaskButton.ToggleableFunc = ToggleableFunctionalities.insert;
            deleteTaskButton.ToggleableFunc = ToggleableFunctionalities.delete;
            selectAllButton.ToggleableFunc = ToggleableFunctionalities.selectall;
            findTaskButton.ToggleableFunc = ToggleableFunctionalities.find;
            fillTaskButton.ToggleableFunc = ToggleableFunctionalities.fill;
            taskinfoButton.ToggleableFunc = ToggleableFunctionalities.taskInfo;
            taskNotesButton.ToggleableFunc = ToggleableFunctionalities.taskNotes;
            addMemberButton.ToggleableFunc = ToggleableFunctionalities.assignResources;
            importTeamButton.ToggleableFunc = ToggleableFunctionalities.assignResources;
            manageTeamButton.ToggleableFunc = ToggleableFunctionalities.assignResources;
            manageAccountButton.ToggleableFunc = ToggleableFunctionalities.manageAccount;
            assignResourcesButton.ToggleableFunc = ToggleableFunctionalities.assignResources;
            deleteResourceButton.ToggleableFunc = ToggleableFunctionalities.delete;
            resourceInfoButton.ToggleableFunc = ToggleableFunctionalities.resourceInfo;
            resourceNotesButton.ToggleableFunc = ToggleableFunctionalities.resourceNotes;
            teamLevellAllButton.ToggleableFunc = ToggleableFunctionalities.resourceLeveling;
            teamLevelResourceButton.ToggleableFunc = ToggleableFunctionalities.resourceLeveling;
            teamClearLevellingButton.ToggleableFunc = ToggleableFunctionalities.resourceLeveling;
            workScheduleCalendarButton.ToggleableFunc = ToggleableFunctionalities.workScheduleCalendar;
            teamMemberPlannerButton.ToggleableFunc = ToggleableFunctionalities.teamMemberPlanner;
            shareLinkButton.ToggleableFunc = ToggleableFunctionalities.shareLink;
            taskUpdateButton.ToggleableFunc = ToggleableFunctionalities.taskUpdate;
            viewExportButton.ToggleableFunc = ToggleableFunctionalities.exportToMPP;
            subprojectButton.ToggleableFunc = ToggleableFunctionalities.subproject;
            outlineButton.ToggleableFunc = ToggleableFunctionalities.outline;
            sortButton.ToggleableFunc = ToggleableFunctionalities.sort;
            filterButton.ToggleableFunc = ToggleableFunctionalities.filter;
            autoFilterButton.ToggleableFunc = ToggleableFunctionalities.autoFilter;
            groupButton.ToggleableFunc = ToggleableFunctionalities.group;
            tablesButton.ToggleableFunc = ToggleableFunctionalities.table;
            zoomButton.ToggleableFunc = ToggleableFunctionalities.zoom;
            criticalPathButton.ToggleableFunc = ToggleableFunctionalities.criticalPath;
            projectInfoButton.ToggleableFunc = ToggleableFunctionalities.projectInfoWindow;
            customFieldsButton.ToggleableFunc = ToggleableFunctionalities.customFields;
            agileButton.ToggleableFunc = ToggleableFunctionalities.agile;
            changeWorkingTimeButton.ToggleableFunc = ToggleableFunctionalities.changeWorkingTimeWindow;
            baselineButton.ToggleableFunc = ToggleableFunctionalities.baseline;
            moveProjectButton.ToggleableFunc = ToggleableFunctionalities.moveProject;
            goToButton.ToggleableFunc = ToggleableFunctionalities.goTo;
            scrollToButton.ToggleableFunc = ToggleableFunctionalities.scrollTo;
            updateProjectButton.ToggleableFunc = ToggleableFunctionalities.updateProject;
            protectPlanButton.ToggleableFunc = ToggleableFunctionalities.protectPlan;
            projectGoalsButton.ToggleableFunc = ToggleableFunctionalities.projectgoals;
            viewGanttChartButton.ToggleableFunc = ToggleableFunctionalities.ganttChartScreen;
            viewTaskUsageButton.ToggleableFunc = ToggleableFunctionalities.taskUsageScreen;
            viewNetworkDiagramButton.ToggleableFunc = ToggleableFunctionalities.networkDiagramScreen;
            enhancedCalendarViewButton.ToggleableFunc = ToggleableFunctionalities.calendarScreen;
            viewOtherTaskViewsButton.ToggleableFunc = ToggleableFunctionalities.moreViews;
            viewTeamPlannerButton.ToggleableFunc = ToggleableFunctionalities.teamPlannerScreen;
            viewResourceUsageButton.ToggleableFunc = ToggleableFunctionalities.resourceUsageScreen;
            viewResourceSheetButton.ToggleableFunc = ToggleableFunctionalities.resourceSheetScreen;
            otherResources.ToggleableFunc = ToggleableFunctionalities.resourceGraphScreen;
            otherViews.ToggleableFunc = ToggleableFunctionalities.moreViews;
            viewAgileButton.ToggleableFunc = ToggleableFunctionalities.agile;
            insertColumnButton.ToggleableFunc = ToggleableFunctionalities.insertColumn;
            hideColumnButton.ToggleableFunc = ToggleableFunctionalities.hideColumnFunc;
            timescaleButton.ToggleableFunc = ToggleableFunctionalities.timescaleWindow;
            layoutButton.ToggleableFunc = ToggleableFunctionalities.layout;
            gridlinesButton.ToggleableFunc = ToggleableFunctionalities.gridlines;
            progressLinesButton.ToggleableFunc = ToggleableFunctionalities.progressLines;
            textStylesButton.ToggleableFunc = ToggleableFunctionalities.textStylesWindow;
            barStylesButton.ToggleableFunc = ToggleableFunctionalities.formatBarWindow;
            barButton.ToggleableFunc = ToggleableFunctionalities.formatBarWindow;
            fullScreenButton.ToggleableFunc = ToggleableFunctionalities.fullScreen;
            viewBarButton.ToggleableFunc = ToggleableFunctionalities.viewBar;
            selectLanguageButton.ToggleableFunc = ToggleableFunctionalities.language;
            aboutButton.ToggleableFunc = ToggleableFunctionalities.about;
            registerButton.ToggleableFunc = ToggleableFunctionalities.register;
            onlineButton.ToggleableFunc = ToggleableFunctionalities.online;
        }
        /// <summary>
        /// Refreshes the popover's button states and highlight before showing it, so it reflects
        /// the current view each time it opens. It is anchored to the button's bounds on the MaxY
        /// edge.
        /// </summary>
        private void DisplayOtherTaskViewsPopover()
        {
            var popoverContentView = otherTaskViewsPopover.ContentViewController.View as OtherTaskViewsPopover;
            popoverContentView.RefreshButtonStates();
            popoverContentView.SetHighlightedButton();
            otherTaskViewsPopover.Show(viewOtherTaskViewsButton.Bounds, viewOtherTaskViewsButton, NSRectEdge.MaxYEdge);
        }
        /// <summary>
        /// Same sequence as the task-views popover, but for the resource views popover anchored to
        /// otherResources.
        /// </summary>
        private void DisplayOtherResourceViewsPopover()
        {

            var popoverContentView = otherResourcePopover.ContentViewController.View as OtherResourceViewsPopover;
            popoverContentView.RefreshButtonStates();
            popoverContentView.SetHighlightedButton();
            otherResourcePopover.Show(otherResources.Bounds, otherResources, NSRectEdge.MaxYEdge);
        }

        /// <summary>
        /// Returns the start of every non-overlapping match, because the search resumes
        /// value.Length past each hit. For example, "aaaa" with "aa" gives 0 and 2, not 0, 1 and 2.
        /// An empty or null value throws before the loop, since an empty match would never advance.
        /// </summary>
        public static List<int> AllIndexesOf(String str, String value)
        {
            if (String.IsNullOrEmpty(value))
                throw new ArgumentException("the string to find may not be empty", "value");
            List<int> indexes = new List<int>();
            // The loop has no exit condition of its own; it ends only when IndexOf reports -1.
            for (int index = 0; ; index += value.Length)
            {
                index = str.IndexOf(value, index);
                if (index == -1)
                    return indexes;
                indexes.Add(index);
            }
        }

        /// <summary>
        /// Splits a long label into two lines at a space, replacing that space with a newline.
        /// Strings shorter than maxWidth, or with no space, come back unchanged. For "Insert
        /// Summary Task Now" (length 23, spaces at 6, 14, 19), the last space leaves only 4
        /// characters after it. The next one back leaves 9, so the result is "Insert Summary" over
        /// "Task Now".
        /// </summary>
        public static string FormatStringForMultiLine(string str, int maxWidth = 15)
        {
            if (str.Length < maxWidth)
                return str;

            List<int> indexes = AllIndexesOf(str, " ");
            if (indexes.Count > 0)
            {
                // Starts from the last space and steps back one space at a time while the tail
                // after it is under 8 characters. The loop condition stops before index 0 of the
                // list, so the first space is used only when it is the only one.
                int lastBlank = indexes.Count - 1;
                var insertionIndex = indexes[lastBlank--];
                while (str.Length - insertionIndex < 8 && lastBlank > 0)
                    insertionIndex = indexes[lastBlank--];

                // The character at insertionIndex is dropped; the newline takes its place.
                return str.Substring(0, insertionIndex) + Environment.NewLine + str.Substring(insertionIndex + 1, str.Length - insertionIndex - 1);
            }
            return str;
        }

        /// <summary>
        /// Localized ribbon label, passed through RemoveAmp and wrapped onto two lines once it
        /// reaches maxWidth characters.
        /// </summary>
        public static string GetRibbonItemText(string key, int maxWidth = 15)
        {
            return FormatStringForMultiLine(MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey(key)), maxWidth);
        }

        /// <summary>
        /// Same lookup as GetRibbonItemText but without line wrapping, for single-line titles.
        /// </summary>
        public static string GetRibbonText(string key)
        {
            return MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey(key));
        }

        public static string ValueForKeyWithoutAmp(string key)
        {
            return MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey(key));
        }

        /// <summary>
        ///  This function will be used for setting up title and buttons
        ///  visibility when user signs in (Project Enterprise and HPP).
        /// </summary>
        private void SetupButtonsPositions()
        {
            // buttonsAreHidden is set only by the ViewerPlus/Free branch below. After that branch
            // has run once, every later call returns here, while the other branches can run again
            // on each call.
            if (buttonsAreHidden)
                return;

            // A read-only store build of the viewer cannot send task updates. The format tab is
            // re-laid out only when the scrolling manager already exists.
            if (AppDelegate.IsProjectViewer && AppDelegate.InStore && AppDelegate.LicenseMode == LicenseModeEnum.READONLY)
            {
                taskUpdateButton.Hidden = true;
                HiddenRibbonButtons.Add(taskUpdateButton);

                if (_ribbonScrollingManager != null)
                    _ribbonScrollingManager.RearrangeTabButtonsFreeMode(formatTab);
            }

            var appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;
            // Everything in this block applies only outside HPP mode. The font controls hidden at
            // the end of the block are hidden for every subscription, not just the restricted
            // ones.
            if (!AppDelegate.HPPMode) {
                // ViewerPlus turns off the risk management feature globally through a static flag,
                // not just for this document.
                if (appDelegate.SubscriptionMode == SubscriptionMode.ViewerPlus)
                    RiskManagementSystem.FeatureAvailable = false;

                // ViewerPlus and Free get a view-only ribbon: the editing, team, scheduling and
                // bar-style controls are hidden. The lists passed to HiddenRibbonButtons name the
                // views the tab rearrangement uses, which for some controls is a container such as
                // assignResourceButtonView.
                if (new List<SubscriptionMode>()
                {
                    SubscriptionMode.ViewerPlus,
                    SubscriptionMode.Free
                }.Contains(appDelegate.SubscriptionMode))
                {
                    reportsRibbonBand.SetButtonsState();

                    buttonsAreHidden = true;
                    findTaskButton.Hidden = findDownTriangle.Hidden = true;
                    undoButton.Hidden = true;
                    redoButton.Hidden = true;
                    pasteButton.Hidden = true;
                    cutButton.Hidden = true;
                    outdentButton.Hidden = true;
                    indentButton.Hidden = true;
                    splitTaskButton.Hidden = true;
                    linkButton.Hidden = true;
                    unlinkButton.Hidden = true;
                    deleteTaskButton.Hidden = true;
                    markOnTrackButton.Hidden = true;
                    markOnTrackDownTriangle.Hidden = true;
                    insertTaskButton.Hidden = true;
                    insertDownTriangle.Hidden = true;
                    insertMilestoneButton.Hidden = true;
                    insertSummaryButton.Hidden = true;
                    fillTaskButton.Hidden = true;
                    fillDownTriangle.Hidden = true;

                    HiddenRibbonButtons.AddRange(new List<NSView>
                    {
                        undoButton, redoButton, pasteButton, cutButton, outdentButton, indentButton, splitTaskButton,
                        linkButton, unlinkButton, deleteTaskButton, insertTaskButton, markOnTrackButton, visualReportsBtn,
                        fillTaskButton
                    });

                    assignResourcesButton.Hidden = true;
                    assignDownTriangle.Hidden = true;
                    importTeamButton.Hidden = true;
                    manageTeamButton.Hidden = true;
                    manageAccountButton.Hidden = true;
                    workScheduleCalendarButton.Hidden = true;
                    teamMemberPlannerButton.Hidden = true;
                    deleteResourceButton.Hidden = true;
                    addMemberButton.Hidden = true;
                    teamLevellAllButton.Hidden = true;
                    teamLevelResourceButton.Hidden = true;
                    teamClearLevellingButton.Hidden = true;

                    HiddenRibbonButtons.AddRange(new List<NSView>
                        {
                            assignResourceButtonView, importTeamButton, manageTeamButton, manageAccountButton,
                            workScheduleCalendarButton, teamMemberPlannerButton, deleteResourceButton, addMemberButton,
                            teamLevellAllButton, teamLevelResourceButton, teamClearLevellingButton,
                            subprojectButton, criticalPathButton, changeWorkingTimeButton, baselineButton,
                            moveProjectButton, agileButton, customFieldsButton, scrollToButton, protectPlanButton,
                            viewAgileButton
                        });

                    subprojectButton.Hidden = true;
                    // Some drop-down triangles are explicitly shown here. These options stay
                    // usable in the restricted modes even though neighbouring buttons are hidden.
                    projectGoalsButton.Hidden = false;
                    subprojectDownTriangle.Hidden = true;
                    tablesDownTriangle.Hidden = false;
                    zoomDownTriangle.Hidden = false;
                    outlineDownTriangle.Hidden = false;
                    agileButton.Hidden = true;
                    viewAgileButton.Hidden = true;
                    scrollToButton.Hidden = true;
                    customFieldsButton.Hidden = true;
                    filterDownTriangle.Hidden = false;
                    sortDownTriangle.Hidden = false;
                    groupDownTriangle.Hidden = false;
                    criticalPathButton.Hidden = true;
                    changeWorkingTimeButton.Hidden = true;
                    baselineButton.Hidden = true;
                    baselineDownTriangle.Hidden = true;
                    moveProjectButton.Hidden = true;
                    protectPlanButton.Hidden = true;
                    protectPlanDownTriangle.Hidden = true;

                    barStylesButton.Hidden = true;
                    barButton.Hidden = true;
                    ganttStylesScrollView.Hidden = true;
                    ganttStylesButtonView.Hidden = true;
                    barStylesLabel.Hidden = true;
                    verticalLineBeforeStyles.Hidden = true;

                    HiddenRibbonButtons.AddRange(new List<NSView>
                        { barStylesButton, barButton, ganttStylesButtonView, updateProjectButton });

                    // Re-selects the current tab so it is redrawn with the reduced set of buttons.
                    SetCurrentTab(SelectedTabType);

                    backStageController.SetupOrganizationTemplateUI();
                }

                // The free viewer additionally loses project and task updates, on top of the
                // restrictions above.
                if ((appDelegate.SubscriptionMode == SubscriptionMode.Free) && AppDelegate.IsProjectViewer)
                {
                    updateProjectButton.Hidden = true;
                    HiddenRibbonButtons.Add(updateProjectButton );
                    taskUpdateButton.Hidden = true;
                    HiddenRibbonButtons.Add(taskUpdateButton);
                }

                fontControllerView.Hidden = true;
                fontControllerSecondSeparator.Hidden = true;
                fontControllerFirstSeparator.Hidden = true;
                HiddenRibbonButtons.Add(fontControllerView);

                // Every tab is rearranged because the hidden controls are spread over several
                // tabs.
                foreach (var tab in RibbonTabsDictionary.Values)
                {
                    _ribbonScrollingManager.RearrangeTabButtonsFreeMode(tab);
                }
            }

            // Enterprise ProjectPlan builds manage the team elsewhere. The team tab keeps only
            // assignment and levelling controls, so only that tab needs re-laying out.
            if (AppDelegate.IsProjectPlan && AppDelegate.Enterprise)
            {
                reportsRibbonBand.SetButtonsState();

                taskUpdateButton.Hidden = true;
                importTeamButton.Hidden = true;
                manageTeamButton.Hidden = true;
                manageAccountButton.Hidden = true;
                addMemberButton.Hidden = true;
                HiddenRibbonButtons.Add(taskUpdateButton);

                // Retitles addMemberButton even though it is hidden just above, so the label is
                // already set if the button is shown again later.
                addMemberButton.Title = GetRibbonItemText("kInsert");

                assignDownTriangle.Hidden = true;
                workScheduleCalendarButton.Hidden = true;
                teamMemberPlannerButton.Hidden = true;

                _ribbonScrollingManager.RearrangeTabButtonsFreeMode(teamTab);
            }
        }

        /// <summary>
        /// Resolves a subproject to an open stream and stores it on subInfo.stream as well as
        /// returning it. The result is null when the file is found nowhere, the user cancels the
        /// picker, or the checkout fails.
        /// </summary>
        public Stream GetSubproject(SubprojectInfo subInfo)
        {
            var appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;
            // Clears any stream from an earlier attempt so a failed lookup cannot return a stale
            // one.
            subInfo.stream = null;

            if (!subInfo.IsFromCloud)
            {
                try
                {
                    // Tries three local locations in turn: the stored absolute path, then the
                    // project folder plus the stored relative path. Last comes the project folder
                    // plus a backslash and the bare file name. GetProjectPath has no trailing
                    // separator, so the relative path is appended directly.
                    FileInfo f = new FileInfo(subInfo.LongPathAbs);
                    if (!f.Exists)
                        f = new FileInfo(GetProjectPath() + subInfo.LongPathRel);
                    if (!f.Exists)
                        f = new FileInfo(GetProjectPath() + @"\" + f.Name);
                    
                    if (f.Exists)
                    {
                        // The resolved location is saved on subInfo before checkout, and
                        // CheckOutFile then reads VisiblePath.
                        subInfo.SetLocalPath(f.FullName);
                        subInfo.stream = CheckOutFile(subInfo.VisiblePath, false);
                    }
                }
                catch { }

                // Any exception while probing paths lands here with a null stream, so the user is
                // asked to locate the file.
                if (subInfo.stream == null)
                {
                    NSOpenPanel openPanel = NSOpenPanel.OpenPanel;
                    openPanel.CanChooseFiles = true;
                    openPanel.CanChooseDirectories = false;
                    openPanel.Message = AppDelegate.lang.ValueForKey("kSubproject_CannotFind") + " - " + subInfo.LongPathAbs;
                    openPanel.AllowsMultipleSelection = false;
                    // The picker accepts a single .mpp file only, and the message names the path
                    // that could not be found.
                    openPanel.AllowedFileTypes = new string[] { "mpp" };
                    openPanel.AllowsOtherFileTypes = false;
                    if (openPanel.RunModal() == (int)NSPanelButtonType.Ok)
                    {
                        subInfo.SetLocalPath(openPanel.Urls[0].Path);
                        subInfo.stream = CheckOutFile(subInfo.VisiblePath, false);
                    }
                }
            }
            else
            {
                // Cloud subprojects are opened through Drive365 by their visible path. Both
                // CloudFileId and CloudPath receive the item's Id, and CloudFileId is later the
                // key for MasterTasksUniqueIdsAndPathList and for stopping requests.
                CloudItem i = appDelegate.OpenDrive365(subInfo.VisiblePath);
                if (i != null)
                {
                    subInfo.CloudFileId = i.Id;
                    subInfo.CloudPath = i.Id;
                    subInfo.stream = CheckOutFile(subInfo.VisiblePath, true, i);
                }
            }

            return subInfo.stream;
        }

        /// <summary>
        /// Opens a file for reading and records what was handed out in checkedOut, which holds both
        /// streams and CloudItems. A null return with no message means a local file did not exist.
        /// Any other failure, including a cloud call without an item, shows the exclusive-mode
        /// error and also returns null.
        /// </summary>
        public Stream CheckOutFile(string path, bool isCloud, CloudItem item = null)
        {
            var result = false;
            Stream checkedOutStream = null;
            var appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;
            if (isCloud)
            {
                if (item != null)
                {
                    try
                    {
                        // Copies the Drive365 consumer's credentials onto the online users client
                        // before the item is recorded. A failure here, such as the cloud not being
                        // registered, counts as a failed checkout.
                        appDelegate.Drive365OnlineUsersClientInstance.Credentials = (AppDelegate.clouds["drive365"] as Drive365Consumer).Credentials;
                        result = true;
                        // For the cloud, the CloudItem itself is tracked, not its stream, so
                        // CheckInFiles can tell cloud checkouts apart.
                        checkedOutStream = item.stream;
                        checkedOut.Add(item);
                    }
                    catch (Exception)
                    {
                        result = false;
                    }
                }
            }
            else
            {
                try
                {
                    var readStream = StreamUtils.GetReadStream(path);
                    result = true;
                    checkedOutStream = readStream;
                    checkedOut.Add(readStream);
                }
                catch (FileNotFoundException)
                {
                    // A missing local file is treated as success so that no error is shown; the
                    // returned stream is still null.
                    result = true;// creating a new file
                }
                catch (Exception)
                {
                    result = false;
                }
            }

            if (result == false)
                ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kCollaborate_CannotOpenFileInExclusiveMode"), NSAlertStyle.Informational);

            return checkedOutStream;
        }

        /// <summary>
        /// Releases everything in checkedOut. Local FileStreams are closed, and CloudItems are
        /// dropped and their subprojects' request traffic is stopped. Each pass iterates a ToList
        /// snapshot because removing from checkedOut while enumerating it directly would throw.
        /// </summary>
        private void CheckInFiles()
        {
            // Check-in local files
            foreach (FileStream item in checkedOut.Where(f => f is FileStream).ToList())
            {
                item.Close();
                checkedOut.Remove(item);
            }

            // Check-in cloud files
            bool cloudChecksExists = false;

            // Cloud items need no closing here; their presence only decides whether the online
            // client must be told to stop.
            foreach (CloudItem item in checkedOut.Where(f => f is CloudItem).ToList())
            {
                cloudChecksExists = true;
                checkedOut.Remove(item);
            }

            var appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;
            if (cloudChecksExists)
            {
                // Collects the CloudFileId of every cloud subproject in the plan, not just the
                // ones checked out, and stops requests for all of them in one call.
                var cloudFilesToStop = new HashSet<string>();
                foreach (var subproject in mppFile.GetAllSubprojects())
                    if (subproject.IsFromCloud)
                        cloudFilesToStop.Add(subproject.CloudFileId);
                appDelegate.Drive365OnlineUsersClientInstance.StopSendingRequests(cloudFilesToStop);
            }
        }

        /// <summary>
        /// Releases one stream the caller got from CheckOutFile. The caller must not use it
        /// afterwards.
        /// </summary>
        public void CheckInFile(Stream item)
        {
            item.Close();
            checkedOut.Remove(item);
        }

        /// <summary>
        /// Returns either the original stream or, when it is encrypted and the user enters the
        /// right password, the decrypted one. A null input passes through. Any exception yields
        /// null, which callers treat as "do not load".
        /// </summary>
        private Stream DecryptStream(Stream stream, string name)
        {
            if (stream == null)
                return stream;

            try
            {
                var passwordDialog = new PasswordDialog(name, stream);
                // If the user cancels or the password fails, the original encrypted stream is kept
                // and returned.
                if (passwordDialog.IsEncrypted()) // Checks if we can open this file in a simple way
                {
                    passwordDialog.ShowDialog();
					if(passwordDialog.decrypted){
                        stream = passwordDialog.decryptedStream;
                        // A successful decryption records the password on mppFile and in its
                        // activity history, and it logs an analytics event.
                        mppFile.UserActivityHistory.AddPasswordActivity();
                        mppFile.PasswordProtection = passwordDialog.Password;
                        HTrack.TrackEvent(HTrack.Events.HPM_OpenEcryptedMpp);
                    }
                    // Disposed only in the encrypted branch, the only branch where it was shown.
                    passwordDialog.Dispose();
                }

                // Rewinds whichever stream is returned so the loader reads from the first byte.
                if (stream.CanSeek)
                    stream.Seek(0, SeekOrigin.Begin);
            }
            catch
            {
                stream = null;
            }

            return stream;
        }

        /// <summary>
        /// Call when we need to open subproject by path, for example, when in subproject we have a link to other subproject,
        /// and this subproject is not means a master task to open it in the current project
        /// </summary>
        public void OpenSubproject(int taskUniqueId, string path)
        {
            // Opens the subproject only when the task exists, is a subproject, and path matches
            // its key. The key is CloudFileId for cloud subprojects and LongPathAbs for local
            // ones, the same key MasterTasksUniqueIdsAndPathList uses. Any mismatch does nothing.
            var subTask = mppFile.getTaskByUniqueID(taskUniqueId);
            if (
               subTask != null &&
               subTask.SubPrjInfo != null &&
               ((subTask.SubPrjInfo.IsFromCloud && path == subTask.SubPrjInfo.CloudFileId) ||
               (!subTask.SubPrjInfo.IsFromCloud && path == subTask.SubPrjInfo.LongPathAbs))
               )
                OpenSubproject(subTask);
        }

        /// <summary>
        /// Loads a subproject into its existing master task. The steps are: locate the file,
        /// decrypt it, load it against the global MPP using the task's UniqueID, merge it, record
        /// its path, and then refresh the screen. A null stream ends the call silently; any
        /// checkout error was already shown.
        /// </summary>
        public void OpenSubproject(Task subTask)
        {
            SubprojectInfo subInfo = subTask.SubPrjInfo;

            var stream = GetSubproject(subInfo);
            stream = DecryptStream(stream, subInfo.SubProjectPath);
            if (stream == null)
                return;

            var spMPP = mppFile.LoadSubproject(stream, AppDelegate.GetGlobalMPP(), null, subTask.UniqueID);
            if (spMPP == null)
            {
                ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kSubproject_NotFound"), NSAlertStyle.Informational);
                return;
            }

            mppFile.ProcessSubproject(spMPP, subInfo, subTask);
            string path = subInfo.IsFromCloud ? subInfo.CloudFileId : subInfo.LongPathAbs;
            // Keyed by path, so the first master task recorded for a file keeps the entry; later
            // tasks for the same file add nothing.
            if (!MasterTasksUniqueIdsAndPathList.ContainsKey(path))
                MasterTasksUniqueIdsAndPathList.Add(path, new SubprojectItem { TaskUniqueId = subTask.UniqueID, IsFromCloud = subInfo.IsFromCloud });

            // SwitchSubproject is raised only for the duration of this refresh and cleared right
            // after.
            SwitchSubproject = true;
            FillScreen(true);//Just refreshing current screen
            SwitchSubproject = false;
            ChangesWereMade = true;
            SetSubprojectsTimer();
        }

        /// <summary>
        /// Inserts a subproject as a new row in the current screen and returns its SubprojectInfo.
        /// It returns null when decryption or loading fails, when the user declines a currency
        /// mismatch, or when the screen is not an INewScreen or inserts no task.
        /// </summary>
        public SubprojectInfo InsertSubproject(Stream stream, string path, string link = "")
        {
            stream = DecryptStream(stream, path);
            if (stream == null)
                return null;

            MPPFile spMPP = mppFile.LoadSubproject(stream, AppDelegate.GetGlobalMPP());
            if (spMPP == null)
                return null;

            // Plans with different currency names can still be combined, but only if the user
            // picks the first button (OK).
            if (mppFile.CurrencySettings.CurrencyName != spMPP.CurrencySettings.CurrencyName)
            {
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Critical,
                    MessageText = AppDelegate.lang.ValueForKey("kSubproject_Currency")
                };
                alert.AddButton("OK");
                alert.AddButton("Cancel");
                if (alert.RunModal() != (int)NSAlertButtonReturn.First)
                    return null;
            }

            Task task = null;
            if (CurrentScreen is INewScreen)
                task = (CurrentScreen as INewScreen).GetScreenControl().InsertSubproject();

            if (task == null)
                return null;

            // The new info is created only after the row exists, because it is bound to the new
            // task's UniqueID.
            var newSubInfo = new SubprojectInfo(mppFile, path, task.UniqueID);
            newSubInfo.SetLink(link);

            // The inserted row takes the subproject's name: one that keeps none is named after its file.
            if (string.IsNullOrEmpty(spMPP.ProjectTask.Name))
                spMPP.ProjectTask.Name = Path.GetFileNameWithoutExtension(path.Replace('\\', '/'));
            mppFile.ProcessSubproject(spMPP, newSubInfo, task);
            string _path = newSubInfo.IsFromCloud ? newSubInfo.CloudFileId : newSubInfo.LongPathAbs;
            if (!MasterTasksUniqueIdsAndPathList.ContainsKey(_path))
                MasterTasksUniqueIdsAndPathList.Add(_path, new SubprojectItem { TaskUniqueId = task.UniqueID, IsFromCloud = newSubInfo.IsFromCloud });

            SwitchSubproject = true;
            FillScreen(true);
            SwitchSubproject = false;

            SetSubprojectsTimer();

            return newSubInfo;
        }

        /// <summary>
        /// Directory of the current plan, with no trailing separator. It falls back to "C:" when
        /// ProjectPath cannot be turned into a FileInfo.
        /// </summary>
        public string GetProjectPath()
        {
            var path = "C:";
            try
            {
                path = new FileInfo(mppFile.ProjectPath).DirectoryName;
            }
            catch { }
            return path;
        } 

        /// <summary>
        /// Context menu titles go through GetRibbonItemText, so any title of 15 or more characters
        /// with a space is wrapped onto two lines.
        /// </summary>
        private void SetupLanguage()
        { 
            insertColumnContextMenu.Title = GetRibbonItemText("kFRMInsertColumn_InsertColumn");
            hideColumnContextMenu.Title = GetRibbonItemText("kFRMInsertColumn_HideColumn");
            sortByColumnContextMenu.Title = GetRibbonItemText("kFRMSort");
            wrapTextContextMenu.Title = GetRibbonItemText("kFRMInsertColumn_WrapText");
            bestFitContextMenu.Title = GetRibbonItemText("kFRMInsertColumn_BestFit");
            columnSettingsContextMenu.Title = GetRibbonItemText("kFRMInsertColumn_ColumnSettings");
        }
    }

    /// <summary>
    /// Entry stored in MasterTasksUniqueIdsAndPathList that links a subproject path to its master
    /// task. The shown code sets only TaskUniqueId and IsFromCloud, so Path stays empty and the
    /// dictionary key carries the path.
    /// </summary>
    public class SubprojectItem
    {
        public string Path { get; set; } = string.Empty;
        public int TaskUniqueId { get; set; }
        public bool IsFromCloud { get; set; }

    }
}
