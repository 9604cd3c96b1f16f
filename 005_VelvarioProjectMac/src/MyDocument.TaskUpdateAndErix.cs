/*
 * Keeps a project document window's chrome in step with its current mode, and docks, floats or
 * closes the Erix chat panel beside the plan. RefreshMenuItemEnableDisable copies ribbon button
 * states onto the shared document controller's menu items. RefreshUiForTaskUpdate moves between
 * the full editor and task update (RTC) mode: it hides ribbon controls, trades the left pane's 100
 * points and a 40-point strip for a collaboration bar, and sets menu state. The Erix methods share
 * the 350-point chat width and the isErixInitialShow flag. ShowErixView, PrepareForErixMounted,
 * ExitErixAction and Unmount_Action must each shrink or restore embeddedView, scrollTabView and
 * the top bars by the same amounts.
 */
using System;
using System.Drawing;
using System.Linq;
using Foundation;
using AppKit;
using Velvario.ProjectMac.CustomViews;
using Velvario.ProjectMac.CustomViews.BottomPopupAd;
using Velvario.ProjectMac.CustomViews.ChatWithErixAd;
using Velvario.ProjectMac.CustomViews.CollaborationControls;
using Velvario.ProjectMac.Dialogs;
using ValdeTra;
using ValdeTra.Mpp;
using ValdeTra.src.support;
using ValdeTra.src.support.Tracking;
using AlveTra;
using GarnoRen;
using VelvaRa;
using PrinoZa;
using Velvario.GlobalTemplate;
using System.Threading.Tasks;
using Foundation;
using CoreGraphics;
using CollaborationService.Shared;
using System.Xml.Linq;
using Task = System.Threading.Tasks.Task;
using Microsoft.AppCenter.Analytics;

using Microsoft.AppCenter.Crashes;
using Velvario.KeyValueStore;


namespace Velvario.ProjectMac
{
    public partial class MyDocument : NSDocument, IRefreshableUPS
    {

        #region Bottom Bar Utils
        /// <summary>
        /// Mirrors the enabled state of ribbon buttons onto the application menu so both stay
        /// consistent; it does nothing when the shared controller is not a MyDocumentController.
        /// </summary>
        public void RefreshMenuItemEnableDisable()
        {
            // Any exception, such as a missing Buttons key or a null fileLocation, is swallowed,
            // and menu items assigned before it keep their new values while later ones are left as
            // they were.
            try
            {
                MyDocumentController docController = NSDocumentController.SharedDocumentController as MyDocumentController;
                if (docController == null)
                {
                    return;
                }

                // Undo, Redo and Select All are enabled unconditionally, with no ribbon button to
                // copy.
                docController.UndoMenuItem.Enabled = true;
                docController.RedoMenuItem.Enabled = true;
                // Edit
                docController.CutMenuItem.Enabled = Buttons[RibbonButtonEnum.Cut].Enabled;
                docController.CopyMenuItem.Enabled = Buttons[RibbonButtonEnum.Copy].Enabled;
                docController.PasteMenuItem.Enabled = Buttons[RibbonButtonEnum.Paste].Enabled;
                docController.DeleteMenuItem.Enabled = Buttons[RibbonButtonEnum.DeleteTask].Enabled
                                                       || (Buttons[RibbonButtonEnum.DeleteResource].Enabled
                                                           && CurrentScreen is NewResourceSheetScreen);
                docController.FillMenuItem.Enabled = Buttons[RibbonButtonEnum.Fill].Enabled;
                docController.IndentMenuItem.Enabled = Buttons[RibbonButtonEnum.Indent].Enabled;
                docController.OutdentMenuItem.Enabled = Buttons[RibbonButtonEnum.Outdent].Enabled;
                docController.FindMenuItem.Enabled = Buttons[RibbonButtonEnum.Find].Enabled;
                docController.InsertMenuItem.Enabled = Buttons[RibbonButtonEnum.InsertTask].Enabled
                                                       || (Buttons[RibbonButtonEnum.InsertResource].Enabled
                                                           && CurrentScreen is NewResourceSheetScreen);
                docController.SortMenuItem.Enabled = Buttons[RibbonButtonEnum.Sort].Enabled;
                docController.TableMenuItem.Enabled = Buttons[RibbonButtonEnum.Tables].Enabled;
                docController.TimescaleMenuItem.Enabled = Buttons[RibbonButtonEnum.Timescale].Enabled;
                docController.FilterMenuItem.Enabled = Buttons[RibbonButtonEnum.Filter].Enabled;
                docController.InsertColumnMenuItem.Enabled = Buttons[RibbonButtonEnum.InsertColumn].Enabled;
                docController.HideColumnMenuItem.Enabled = Buttons[RibbonButtonEnum.HideColumn].Enabled;
                // Save needs a non-blank cloud consumer other than "url", compared
                // case-insensitively through ToLower. "URL" or "" disables it, while any other
                // non-blank value enables it.
                docController.SaveMenuItem.Enabled = !string.IsNullOrWhiteSpace(fileLocation.cloudConsumer) && fileLocation.cloudConsumer.ToLower() != "url";
                docController.SelectAllMenuItem.Enabled = true;
                docController.TaskResourceInformationMenuItem.Enabled = Buttons[RibbonButtonEnum.TaskInfo].Enabled
                                                                        || Buttons[RibbonButtonEnum.ResourceInfo].Enabled;

                docController.AssignResourcesMenuItem.Enabled = Buttons[RibbonButtonEnum.AssignResources].Enabled;
                docController.LinkTasksMenuItem.Enabled = Buttons[RibbonButtonEnum.Link].Enabled;
                docController.UnlinkTasksMenuItem.Enabled = Buttons[RibbonButtonEnum.Unlink].Enabled;
                docController.GoToMenuItem.Enabled = Buttons[RibbonButtonEnum.GoTo].Enabled;
                // Replace is not tied to a ribbon button; it follows whether the active view's
                // screen type is editable in the global MPP file.
                docController.ReplaceMenuItem.Enabled = MPPFile.IsScreenEditable(AlveTra.Global.app.mFile.ActiveViewData.ScreenType, false);

                // Printing, page setup and the PDF, image and Excel exports are all disabled while
                // the task board is showing.
                bool taskBoardIsOpened = CurrentScreen is NewTaskBoardScreen;
                docController.PrintButton.Enabled = !taskBoardIsOpened;

                docController.PageSetupButton.Enabled = !taskBoardIsOpened;

                docController.ExportToPDFButton.Enabled = !taskBoardIsOpened;
                docController.ExportToImageButton.Enabled = !taskBoardIsOpened;
                docController.ExportToExcelButton.Enabled = !taskBoardIsOpened;
            }
            catch {
            }
        }
        #endregion

        #region RTC UI and Control

        /// <summary>
        /// Disable the custom fields if file is from new dashboard. 
        /// </summary>
        public void DisableCustomFiledsFeaturesIfNeed()
        {
            // Only disables; nothing here re-enables these buttons when the file is not a
            // dashboard file.
            if (mppFile != null && mppFile.IsDashboardFile)
            {
                // Set baselines disabled
                baselineDownTriangle.Enabled = false;
                baselineButton.Enabled = false;
                if (baselineButton.AssignedTriangleButton != null)
                    baselineButton.AssignedTriangleButton.Enabled = false;

                // Set subproject disabled
                subprojectDownTriangle.Enabled = false;
                subprojectButton.Enabled = false;
                if (subprojectButton.AssignedTriangleButton != null)
                    subprojectButton.AssignedTriangleButton.Enabled = false;

                // Set custom fields disabled
                customFieldsButton.Enabled = false;

                // Set report ribbon for dashboard
                reportsRibbonBand?.SetEnableState(false);
            }
        }

        /// <summary>
        /// Switches the window into or out of task update mode. Entering moves embeddedView to x 0
        /// and widens it by 100 points over the hidden left pane. Leaving reverses this and hands
        /// the 40-point collaboration strip back. Calls must alternate, because each call adds or
        /// removes fixed amounts rather than setting absolute frames.
        /// </summary>
        private void RefreshUiForTaskUpdate(bool isInTaskUpdateMode)
        {
            // Skipped while the window is closing, unless the call enters task update mode.
            if (WillBeClosed && !isInTaskUpdateMode) // We don't need anymore to switch UI if the file is being closed and it is not RTC Update
            {
                return;
            }

            HideShareBar();
            HideInviteBar();
            RemoveTrialInformation();

            // The flag is set before ExitErixAction runs, so that call's GetLeftViewControlWidth
            // already sees the new mode. The chat is closed first so its 350-point width is
            // restored before the frames below are shifted.
            IsInTaskUpdateMode = isInTaskUpdateMode;
            if(erixChatMountedView.Hidden == false)
            {
                ExitErixAction();
            }

            if (_titleBarSaveButton != null)
            {
                _titleBarSaveButton.Hidden = isInTaskUpdateMode;
            }

            // HPPMode follows the mode only for a valid team subscription whose role is neither
            // EDITOR nor READ ONLY, compared case-insensitively.
            if (UPSHelper.Instance.IsTeamSubscriptionValid()  &&
                UPSHelper.Instance.SubscriptionResponse?.Role.ToUpperInvariant() != "EDITOR" &&
                UPSHelper.Instance.SubscriptionResponse?.Role.ToUpperInvariant() != "READ ONLY")
            {
                AppDelegate.HPPMode = IsInTaskUpdateMode;
            }

            if (!IsInTaskUpdateMode)
                SwitchToGantt();

            var appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;
            appDelegate.SetStateForMenuItems(IsInTaskUpdateMode);

            SetRibbonTabNames(false, false);
            ribbonBar.SignInControl.Hidden = IsInTaskUpdateMode;
            leftScrollView.Hidden = IsInTaskUpdateMode;
            leftSideViewNameContainer.Hidden = IsInTaskUpdateMode;

            if (IsInTaskUpdateMode)
            {
                // Captures the pre-resize height as a default. Each branch below overwrites it
                // before the collaboration bar is placed.
                var collaborationControlY = embeddedView.Frame.Height;
                // With the edit bar hidden, the 40-point strip is taken from the embedded view.
                // For example, a frame of (100, y, 900, 600) becomes (0, y, 1000, 560) and the bar
                // goes at y 560, or at the trial view's old Top if that view is shown.
                if(_taskUpdateEditBar.Hidden)
                {
                    embeddedView.Frame = new CGRect(0,
                                                    embeddedView.Frame.Y,
                                                    embeddedView.Frame.Width + 100,
                                                    embeddedView.Frame.Height - 40);
                    this.leftScrollView.Frame = new CGRect(this.leftScrollView.Frame.X,
                                                           this.leftScrollView.Frame.Y,
                                                           this.leftScrollView.Frame.Width,
                                                           this.leftScrollView.Frame.Height - 40);
                    if (TrialInformationView != null && TrialInformationView.Superview != null)
                    {
                        //It is in the place 40 points lower comparing to the 'ruler edit bar'
                        collaborationControlY = TrialInformationView.Frame.Top;
                        // The trial information view moves 40 points down in Y to make room for
                        // the collaboration bar, which takes its former Top.
                        TrialInformationView.Frame = new CGRect(TrialInformationView.Frame.X,
                                                                TrialInformationView.Frame.Y - 40,
                                                                TrialInformationView.Frame.Width,
                                                                TrialInformationView.Frame.Height);


                    }
                    else
                    {
                        collaborationControlY = embeddedView.Frame.Height;
                    }
                }
                else
                {
                    // With the edit bar already visible, its 40 points are reused, so only the x
                    // origin and width change and the heights stay the same.
                    embeddedView.Frame = new CGRect(0,
                        embeddedView.Frame.Y,
                        embeddedView.Frame.Width + 100,
                        embeddedView.Frame.Height);
                    this.leftScrollView.Frame = new CGRect(this.leftScrollView.Frame.X,
                                                           this.leftScrollView.Frame.Y,
                                                           this.leftScrollView.Frame.Width,
                                                           this.leftScrollView.Frame.Height);
                    if (TrialInformationView != null && TrialInformationView.Superview != null)
                    {
                        //It is in the place 40 points lower comparing to the 'ruler edit bar'
                        collaborationControlY = TrialInformationView.Frame.Top + 40;
                    }
                    else
                    {
                        collaborationControlY = embeddedView.Frame.Height;
                    }
                }
                // Hidden only after the branch above, because the branch depends on whether the
                // bar was visible.
                _taskUpdateEditBar.Hidden = true;

                // The collaboration info control
                CGRect frame = new CGRect(0,
                                          collaborationControlY,
                                          embeddedView.Frame.Width,
                                          40);

                // The collaboration bar is created once and added to the ribbon's superview.
                // SetCollaborationMode later resizes that superview's last subview as this bar.
                if (_collaborationInfoControl == null)
                {
                    _collaborationInfoControl = new CollaborationInfoControl(frame);
                    ribbonBar.Superview.AddSubview(_collaborationInfoControl);
                }
                else
                {
                    _collaborationInfoControl.Frame = frame;
                }
                _collaborationInfoControl.Hidden = false;
            }
            else
            {
                _taskUpdateEditBar.Hidden = true;

                // The collaboration info control
                _collaborationInfoControl.Hidden = true;
                // Undoes the entry layout: x goes back to 100 and width shrinks by 100. The
                // embedded view, left scroll view and name container each regain 40 points of
                // height, and the trial view moves 40 back up in Y.
                embeddedView.Frame = new CGRect(100,
                                                embeddedView.Frame.Y,
                                                embeddedView.Frame.Width - 100,
                                                embeddedView.Frame.Height + 40);
                this.leftScrollView.Frame = new CGRect(this.leftScrollView.Frame.X,
                                                       this.leftScrollView.Frame.Y,
                                                       this.leftScrollView.Frame.Width,
                                                       this.leftScrollView.Frame.Height + 40);
                this.leftSideViewNameContainer.Frame = new CGRect(this.leftSideViewNameContainer.Frame.X,
                                                                       this.leftSideViewNameContainer.Frame.Y,
                                                                       this.leftSideViewNameContainer.Frame.Width,
                                                                       this.leftSideViewNameContainer.Frame.Height + 40);
                if (TrialInformationView != null && TrialInformationView.Superview != null)
                {
                    TrialInformationView.Frame = new CGRect(TrialInformationView.Frame.X,
                                                            TrialInformationView.Frame.Y + 40,
                                                            TrialInformationView.Frame.Width,
                                                            TrialInformationView.Frame.Height);


                }
            }
            
            //Mark on track button should be Hidden in RTC
            HiddenRibbonButtons.Add(markOnTrackButton);
            // Every button in this method is added to HiddenRibbonButtons on every call, in either
            // mode.
            markOnTrackButton.Hidden = isInTaskUpdateMode;

            insertRecurringTaskButton.Enabled = !IsInTaskUpdateMode;

            fontControllerView.Hidden = isInTaskUpdateMode;
            HiddenRibbonButtons.Add(fontControllerView);
            fontControllerSecondSeparator.Hidden = isInTaskUpdateMode;
            fontControllerFirstSeparator.Hidden = isInTaskUpdateMode;

            ganttChartTaskTabButton.Hidden = isInTaskUpdateMode;
            insertMilestoneButton.Hidden = isInTaskUpdateMode;
            insertSummaryButton.Hidden = isInTaskUpdateMode;

            subprojectButton.Hidden = IsInTaskUpdateMode;
            groupButton.Hidden = IsInTaskUpdateMode;
            projectInfoButton.Hidden = IsInTaskUpdateMode;
            projectGoalsButton.Hidden = IsInTaskUpdateMode;
            changeWorkingTimeButton.Hidden = IsInTaskUpdateMode;
            baselineButton.Hidden = IsInTaskUpdateMode;
            baselineDownTriangle.Hidden = IsInTaskUpdateMode;
            moveProjectButton.Hidden = IsInTaskUpdateMode;
            agileButton.Hidden = IsInTaskUpdateMode;
            customFieldsButton.Hidden = IsInTaskUpdateMode;
            protectPlanButton.Hidden = IsInTaskUpdateMode;
            protectPlanDownTriangle.Hidden = IsInTaskUpdateMode;
            updateProjectButton.Hidden = IsInTaskUpdateMode;
            viewAgileButton.Hidden = IsInTaskUpdateMode;

            HiddenRibbonButtons.Add(baselineButton);
            HiddenRibbonButtons.Add(changeWorkingTimeButton);
            HiddenRibbonButtons.Add(projectInfoButton);
            HiddenRibbonButtons.Add(groupButton);
            HiddenRibbonButtons.Add(subprojectButton);
            HiddenRibbonButtons.Add(moveProjectButton);
            HiddenRibbonButtons.Add(agileButton);
            HiddenRibbonButtons.Add(viewAgileButton);
            HiddenRibbonButtons.Add(customFieldsButton);
            HiddenRibbonButtons.Add(protectPlanButton);
            HiddenRibbonButtons.Add(projectGoalsButton);
            HiddenRibbonButtons.Add(updateProjectButton);

            customFieldsButton.Hidden = true;

            subprojectDownTriangle.Hidden = true;
            groupDownTriangle.Hidden = true;

            // These four dropdown triangles are shown in both modes.
            outlineDownTriangle.Hidden = false;
            sortDownTriangle.Hidden = false;
            filterDownTriangle.Hidden = false;
            tablesDownTriangle.Hidden = false;

            barStylesButton.Hidden = IsInTaskUpdateMode;
            selectLanguageButton.Hidden = IsInTaskUpdateMode;
            ganttStylesButtonView.Hidden = isInTaskUpdateMode;
            ganttStylesScrollView.Hidden = IsInTaskUpdateMode;
            barStylesLockImage.Hidden = true;
            barStylesLabel.Hidden = IsInTaskUpdateMode;
            verticalLineBeforeStyles.Hidden = IsInTaskUpdateMode;
            projectSummaryTaskCheckbox.Hidden = outlineNumberCheckbox.Hidden = false;
            layoutButton.Hidden = IsInTaskUpdateMode;
            gridlinesButton.Hidden = IsInTaskUpdateMode;
            progressLinesButton.Hidden = IsInTaskUpdateMode;
            HiddenRibbonButtons.Add(barStylesButton);
            HiddenRibbonButtons.Add(selectLanguageButton);
            HiddenRibbonButtons.Add(ganttStylesButtonView);
            HiddenRibbonButtons.Add(layoutButton);
            HiddenRibbonButtons.Add(gridlinesButton);
            HiddenRibbonButtons.Add(progressLinesButton);

            // The Font image is only set on entering the mode; leaving it does not restore the
            // previous image.
            if (IsInTaskUpdateMode)
                textStylesButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Font.png").CGImage, UpImageSize);

            // Runs after the Hidden flags above are set, so each tab's buttons are rearranged from
            // their final visibility.
            _ribbonScrollingManager.RearrangeTabButtonsForRTCMode(taskTab);
            _ribbonScrollingManager.RearrangeTabButtonsForRTCMode(projectTab);
            _ribbonScrollingManager.RearrangeTabButtonsForRTCMode(formatTab);
            _tellMeControlController.View.Hidden = IsInTaskUpdateMode;
            ganttChartTaskTabTriangleBtn.Hidden = true;
            _tellMeControlController.GetTellMeButton().Hidden = true;
            _tellMeControlController.View.Hidden = true;
            _tellMeControlController.View.RemoveFromSuperview();

            if (IsInTaskUpdateMode)
            {
                this.CustomButtonTooltip.UpdateViewPositionWhenEnterInRtcMode();
            }

            appDelegate.HideSwitchViewMenu(isInTaskUpdateMode);
        }

        /// <summary>
        /// Shifts the four top bars vertically by the same offset; ones that are null are skipped
        /// by UpdateFrameForView.
        /// </summary>
        public void UpdateAppTopViewsPositionsOnShowHideRibbon(int addToY)
        {
            UpdateFrameForView(_collaborationInfoControl, addToY);
            UpdateFrameForView(shareBarView, addToY);
            UpdateFrameForView(inviteBarView, addToY);
            UpdateFrameForView(TrialInformationView, addToY);
        }

        /// <summary>
        /// Only Y moves; X and size are kept, and a null view is ignored.
        /// </summary>
        private void UpdateFrameForView(NSView view, int addToY)
        {
            if (view == null)
            {
                return;
            }

            view.Frame = new CGRect(view.Frame.X,
                                    view.Frame.Y + addToY,
                                    view.Frame.Width,
                                    view.Frame.Height);
        }

        /// <summary>
        /// Narrows the last subview of the ribbon's superview by the 350-point chat width when set
        /// is true, and widens it by 350 when false. Calls must be paired to leave the width
        /// unchanged.
        /// </summary>
        private void SetCollaborationMode(bool set = true)
        {
            var index = ribbonBar.Superview.Subviews.Length - 1;
            var collaborationControl = ribbonBar.Superview.Subviews[index];
            collaborationControl.SetFrameSize(new CGSize(set ? collaborationControl.Frame.Width - 350 : collaborationControl.Frame.Width + 350, collaborationControl.Frame.Height));
        }
        /// <summary>
        /// Shrinks the layout for the docked chat only on the first mount after a show. The mount
        /// action then sets isErixInitialShow, so repeated mounts do not shrink again until
        /// ExitErixAction clears it.
        /// </summary>
        private void PrepareForErixMounted()
        {
            if (!isErixInitialShow)
            {
                if (IsInTaskUpdateMode)
                {
                    this.SetCollaborationMode();
                }
                embeddedView.SetFrameSize(new CGSize(embeddedView.Frame.Width - 350, embeddedView.Frame.Height));
                // scrollTabView becomes its superview's width minus the chat container's width,
                // which ShowErixView has already set to 350.
                scrollTabView.SetFrameSize(new CGSize(scrollTabView.Superview.Frame.Width - erixChatMountedView.Frame.Width, scrollTabView.Frame.Height));

                erixChatMountedView.Hidden = false;

                if (!TrialInformationView.Hidden && TrialInformationView.Superview != null)
                {
                    // Outside task update mode with the left scroll view visible, the trial bar
                    // also spans the left pane. For example, an embedded width of 650 and a left
                    // pane of 200 give a trial bar width of 850.
                    TrialInformationView.SetFrameSize(new CGSize(embeddedView.Frame.Width + (!IsInTaskUpdateMode && !leftScrollView.Hidden ? leftScrollView.Frame.Width : 0), TrialInformationView.Frame.Height));
                }
            }
        }

        /// <summary>
        /// Adds the trial bar height, then the share bar height or, when that bar is not attached,
        /// the invite bar height, then the full-screen bar, the ribbon and 13 points. For example,
        /// 40 + 30 + 22 + 120 + 13 = 225.
        /// </summary>
        private nfloat GetHeaderHeightOnAppFullScreenMode()
        {
            nfloat trialHeight = TrialInformationView != null && TrialInformationView.Superview != null ? TrialInformationView.Frame.Height : 0f;
            nfloat shareHieght = shareBarView != null && shareBarView.Superview != null ? shareBarView.Frame.Height : 
                inviteBarView != null && inviteBarView.Superview != null ? inviteBarView.Frame.Height : 0f;
            // The extra 13 points cover strips of the hidden file top bar that would otherwise
            // show above the chat.
            const int separetorHeight = 13; // walkaround to hide the parts of hidden mpp file top bar that remains visible when erix is shown

            return trialHeight + shareHieght + fullScreenBar.Frame.Height + ribbonBar.Frame.Height + separetorHeight;
        }

        /// <summary>
        /// Builds a new ErixView and shows it docked at the right edge of the window. Errors are
        /// reported through Tracking rather than thrown.
        /// </summary>
        public void ShowErixView()
        {
            try
            {
                CustomButtonTooltip?.HideTooltip();

                // Returns when the chat container is already visible, so a second call does not
                // stack another chat view.
                if (embeddedView == null || erixChatMountedView == null || !erixChatMountedView.Hidden)
                    return;

                ChatWithErixAdManager.Instance?.Dismiss(false);

                AppDelegate.Instance.ErixCurrentProject = CurrentDocument.mppFile;
                erixChatUnmountedView = new ErixChatUnmounted();
                nfloat embedX = 0;
                const int erixChatWidth = 350;
                const int erixChatHeight = 0;

                // The chat's left edge is the right edge minus 350. Outside full screen and task
                // update mode, a 200-point left pane and a 1000-point embedded view give 850. In
                // task update mode it is the embedded view's superview width minus 350.
                if (isInFullScreenMode)
                {
                    embedX = embeddedView.Frame.Width - erixChatWidth;
                }
                else
                {
                    embedX = GetLeftViewControlWidth() + embeddedView.Frame.Width - erixChatWidth;
                    if (this.IsInTaskUpdateMode)
                    {
                        embedX = embeddedView.Superview.Frame.Width - erixChatWidth;
                    }
                }

                // In full screen, before the first mount, the container is raised by the header
                // height so it also covers the header area.
                nfloat curPageHeightDiff = isInFullScreenMode && !isErixInitialShow ? -GetHeaderHeightOnAppFullScreenMode() : 0;
                // Total height is the embedded view, the tab strip, 40 for the collaboration bar
                // in task update mode, and any attached trial, share and invite bars.
                nfloat curHeight = embeddedView.Frame.Height + scrollTabView.Frame.Height +
                                  (this.IsInTaskUpdateMode ? 40 : 0) + 
                                  (TrialInformationView.Superview != null ? TrialInformationView.Frame.Height : 0f) +
                                  (shareBarView.Superview != null ? shareBarView.Frame.Height : 0f);
                if (inviteBarView?.Superview != null)
                {
                    curHeight += inviteBarView.Frame.Height;
                }

                // Passed to the ErixView constructor to mount: it shrinks the layout once, marks
                // the chat as shown and refits the top bars.
                Action mountAction = () =>
                {
                    PrepareForErixMounted();
                    RibbonScrollingManager?.UpdateArrowPositionsOnWindowResize(this, true, true);
                    isErixInitialShow = true;
                    RefreshRibbonViewsOnErixShown();
                };
                var chatFrame = new CGRect(embedX, erixChatHeight, erixChatWidth, curHeight);
                erixView = new ErixView(chatFrame, mountAction, mppFile);

                //Rendering chat unmounted here to have smooth onInit transition while chat docking properly
                erixChatMountedView.SetFrameOrigin(new CGPoint(embedX, curPageHeightDiff));
                erixChatMountedView.SetFrameSize(new CGSize(erixChatWidth, embeddedView.Frame.Height + scrollTabView.Frame.Height + (this.IsInTaskUpdateMode ? 40 : 0) + ((TrialInformationView.Superview != null ? TrialInformationView.Frame.Height : 0f)) + ((shareBarView.Superview != null ? shareBarView.Frame.Height : 0f)) + ((inviteBarView.Superview != null ? inviteBarView.Frame.Height : 0f))));
                // The height follows the superview and the left margin is flexible, so the panel
                // stays against the right edge as the window resizes.
                erixChatMountedView.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.MinXMargin;
                erixChatMountedView.AddSubview(erixView);
                erixView.IsErixAiHeader = false;
                erixView.SetUpWebView();

                erixView.Hidden = false;
                erixChatMountedView.Hidden = false;

                // Needs erixView to exist, because the callbacks are stored on it.
                InitErixEvents();
                RefreshRibbonViewsOnErixShown();
                BottomPopupAdManager.Instance?.Refresh();
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Returns 0 in task update mode, where the left pane is hidden. Otherwise it returns the
        /// visible left element's width, truncated to int.
        /// </summary>
        public int GetLeftViewControlWidth()
        {
            if (IsInTaskUpdateMode)
            {
                return 0;
            }

            return (int)(leftScrollView.Hidden ? leftSideViewNameContainer.Frame.Width : leftScrollView.Frame.Width);
        }

        /// <summary>
        /// When RibbonScrollerManager reports a chat width of 0, only the ad and the ribbon arrows
        /// are refreshed. Otherwise the attached trial bar and the share and invite bars are
        /// resized to that width.
        /// </summary>
        public void RefreshRibbonViewsOnErixShown()
        {
            BottomPopupAdManager.Instance.Refresh();
            RibbonScrollingManager.UpdateArrowPositionsOnWindowResize(this, true, true);

            int erixViewWidth = RibbonScrollerManager.GetErixViewWidth(this);
            if (erixViewWidth == 0)
                return;

            if (!TrialInformationView.Hidden && TrialInformationView.Superview != null)
                TrialInformationView.SetFrameSize(new CGSize(erixViewWidth, TrialInformationView.Frame.Height));

            shareBarView?.SetFrameSize(new CGSize(erixViewWidth, shareBarView.Frame.Height));
            inviteBarView?.SetFrameSize(new CGSize(erixViewWidth, inviteBarView.Frame.Height));
        }

        /// <summary>
        /// Replaces erixView's mount, unmount and exit callbacks. Mount and unmount are each
        /// followed by a refit of the top bars, and exit by an ad refresh.
        /// </summary>
        public void InitErixEvents()
        {
            erixView.mountAction = () =>
            {
                Mount_Action();
                RefreshRibbonViewsOnErixShown();
            };

            erixView.unmountAction = () =>
            {
                Unmount_Action();
                RefreshRibbonViewsOnErixShown();
            };

            erixView.exitAction = () =>
            {
                this.ExitErixAction();
                BottomPopupAdManager.Instance.Refresh();
            };
        }

        public NSView ErixChatMountedView
        {
            get
            {
                return erixChatMountedView;
            }
        }

        /// <summary>
        /// Reverses the docked layout: it gives back the 350 points and widens the ribbon's last
        /// subview by 350. Clearing isErixInitialShow lets the next ShowErixView shrink the layout
        /// again.
        /// </summary>
        private void ExitErixAction()
        {
            isErixInitialShow = false;
            embeddedView.SetFrameSize(new CGSize(embeddedView.Frame.Width + 350, embeddedView.Frame.Height));
            scrollTabView.SetFrameSize(new CGSize(scrollTabView.Superview.Frame.Width, scrollTabView.Frame.Height));
            SetCollaborationMode(false);
            erixChatMountedView.Hidden = true;

            if (!TrialInformationView.Hidden && TrialInformationView.Superview != null)
            {
                TrialInformationView.SetFrameSize(new CGSize(TrialInformationView.Superview.Frame.Width, TrialInformationView.Frame.Height));
            }

            // The share and invite bars are set to the embedded width plus the left pane width,
            // which is 0 in task update mode.
            var leftPartLeftViewWidth = GetLeftViewControlWidth();
            shareBarView.SetFrameSize(new CGSize(embeddedView.Frame.Width + leftPartLeftViewWidth, shareBarView.Frame.Height));
            inviteBarView?.SetFrameSize(new CGSize(embeddedView.Frame.Width + leftPartLeftViewWidth, inviteBarView.Frame.Height));
            RibbonScrollingManager.UpdateArrowPositionsOnWindowResize(this, true, false);
        }

        /// <summary>
        /// Reports the docked container's visibility, not erixView's, so the answer is true while
        /// the chat is floating.
        /// </summary>
        public bool IsErixViewHidden()
        {
            return erixChatMountedView.Hidden;
        }

        /// <summary>
        /// Returns the view built by the most recent ShowErixView.
        /// </summary>
        public NSView GetChatWithErixView()
        {
            return erixView;
        }

        /// <summary>
        /// Moves the chat from the docked container into the floating ErixChatUnmounted dialog.
        /// While docked, it hides the container, returns 350 points to the embedded view, and
        /// rebuilds the web view and buttons for floating use.
        /// </summary>
        private void Unmount_Action()
        {
            erixChatUnmountedView.dialogResult = ErixChatUnmounted.DialogResult.None;
            if (mounted)
            {
                erixChatMountedView.Hidden = true;
                embeddedView.SetFrameSize(new CGSize(embeddedView.Frame.Width + 350, embeddedView.Frame.Height));
                SetCollaborationMode(false);
                erixView.SetFrameSize(new CGSize(erixChatMountedView.Frame.Width, erixChatMountedView.Frame.Height));
                erixView.RemoveFromSuperview();

                erixView.SetUpWebView();
                erixView.SetButtonsForUnmount();

                erixChatUnmountedView.SetView(erixView);
                // Cleared so a second unmount does not return the 350 points again.
                mounted = false;
            }
            if (!TrialInformationView.Hidden && TrialInformationView.Superview != null)
            {
                TrialInformationView.SetFrameSize(new CGSize(TrialInformationView.Superview.Frame.Width, TrialInformationView.Frame.Height));
            }
            erixChatUnmountedView.showDialog();

            // Captured before the dialog's close handler is set, so the handler uses the left pane
            // width from unmount time.
            int width = this.GetLeftViewControlWidth();
            // Closing the floating dialog remounts, then calls ExitErixAction so the layout ends
            // fully restored. It then loads an empty request and hides both the chat view and its
            // container.
            erixChatUnmountedView.OnClose = new Action(() =>
            {
                scrollTabView.SetFrameSize(new CGSize(width + embeddedView.Frame.Width, scrollTabView.Frame.Height));
                this.Mount_Action();
                this.RefreshRibbonViewsOnErixShown();
                this.ExitErixAction();
                erixView.LoadEmptyRequest();
                erixView.Hidden = true;
                erixChatMountedView.Hidden = true;
            });
            // With the chat floating, the share bar, invite bar and tab strip span the embedded
            // view plus the left pane.
            shareBarView.SetFrameSize(new CGSize(embeddedView.Frame.Width + width, shareBarView.Frame.Height));
            inviteBarView?.SetFrameSize(new CGSize(embeddedView.Frame.Width + width, inviteBarView.Frame.Height));

            scrollTabView.SetFrameSize(new CGSize(embeddedView.Frame.Width + width, scrollTabView.Frame.Height));
        }

        #endregion
    }
}
