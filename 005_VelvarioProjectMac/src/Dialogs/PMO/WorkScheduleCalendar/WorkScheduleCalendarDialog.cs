/*
 * Hosts the team-member work schedule calendar as a modal window. Show is the only public way in:
 * it allows one open dialog at a time, sends users who are not logged in or not on a business team
 * to other flows, and otherwise builds the controller and blocks in ShowDialog until the modal
 * session ends. On load, the combo box is filled from the team-member list in the same order as
 * m_TeamMembers, so a combo index maps directly to an array index. Changing the selection passes
 * the chosen member's lower-cased email to the WorkSchedulePanel, which shows that member's
 * schedule.
 */
using System;
using System.Linq;
using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.CustomViews.PMO.WorkSchedule;
using SolroTro;
using Velvario.ProjectMac.VelvarioTracking;

namespace Velvario.ProjectMac.Dialogs.PMO.WorkScheduleCalendar
{
    [Register("WorkScheduleCalendarDialog")]
    public class WorkScheduleCalendarDialog : NSWindowController, IAttachedMpp
    {
        public MPPFile MppFile { get; private set; }

        [Outlet]
        NSComboBox cbTeamMember { get; set; }

        /// <summary>
        /// Starts as an empty array so that GetSelectedTeamMember's bounds check returns null
        /// instead of failing if it runs before WindowDidLoad loads the real list.
        /// </summary>
        SolroTro.SubscriptionResponse.TeamMember[] m_TeamMembers = new SolroTro.SubscriptionResponse.TeamMember[0];

        [Outlet]
        private NSTextField lbForTeamMember { get; set; }

        [Outlet]
        private WorkSchedulePanel workSchedulePanel { get; set; }

        /// <summary>
        /// Set once in the constructor; when true, WindowDidLoad hides the panel's button that
        /// opens the team member planner.
        /// </summary>
        private readonly bool m_FromTeamMemberPlannerDialog;

        /// <summary>
        /// Email to preselect on load; after that it tracks the current selection in lower case.
        /// </summary>
        private string m_SelectedTeamMemberEmail;

        /// <summary>
        /// Handle returned by BeginModalSession; the same handle must be passed to RunModalSession
        /// and EndModalSession.
        /// </summary>
        nint m_Session;
        bool m_Running;

        /// <summary>
        /// Non-null only while Show is blocked in ShowDialog, so a second Show call during that
        /// time returns without opening another window.
        /// </summary>
        private static WorkScheduleCalendarDialog m_Instance = null;

        private WorkScheduleCalendarDialog(NativeHandle handle) : base(handle) {}

        [Export("initWithCoder:")]
        private WorkScheduleCalendarDialog(NSCoder coder) : base(coder) {}

        /// <summary>
        /// Stores the arguments for WindowDidLoad to use; the nib is loaded by name through the
        /// base constructor.
        /// </summary>
        private WorkScheduleCalendarDialog(MPPFile mpp, bool fromTeamMemberPlannerDialog, string selectedTeamMemberEmail = null) : base("WorkScheduleCalendarDialog")
        {

            MppFile = mpp;
            m_FromTeamMemberPlannerDialog = fromTeamMemberPlannerDialog;
            m_SelectedTeamMemberEmail = selectedTeamMemberEmail;

        }

        public void HideOpenTeamPlannerDialog()
        {
            workSchedulePanel.HideOpenTeamMemberPlannerButton();
        }

        /// <summary>
        /// Order matters: SetDate runs before the preselect step, and the selection handler is
        /// attached before any item is selected in the combo box.
        /// </summary>
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            Window.MakeFirstResponder(Window.ContentView);
            Window.Center();

            Tracking.Track_DialogOpened(GetType().Name);

            if (m_FromTeamMemberPlannerDialog)
            {
                HideOpenTeamPlannerDialog();
            }

            SetLanguage();

            cbTeamMember.RemoveAll();
            cbTeamMember.SelectionChanged += CbTeamMember_SelectionChanged;

            // Copied into an array so that combo indices and m_TeamMembers indices stay aligned,
            // which GetSelectedTeamMember relies on.
            m_TeamMembers = UPSHelper.Instance.TeamMembers.ToArray();

            if (m_TeamMembers.Length > 0)
            {
                var teamSelection = m_TeamMembers.Select(tm => new NSString($"{tm.Name} ({tm.Email.ToLower()})")
                ).ToArray();

                cbTeamMember.Add(teamSelection);
                cbTeamMember.SelectItem(0);
            }

            workSchedulePanel.SetDate(DateTime.Now.Date);

            // The email is compared case-insensitively. If it matches no member, the first item
            // selected above stays selected.
            if (!string.IsNullOrEmpty(m_SelectedTeamMemberEmail))
            {
                var selectedMember = m_TeamMembers.FirstOrDefault(member => member.Email.Equals(m_SelectedTeamMemberEmail, StringComparison.OrdinalIgnoreCase));

                if (selectedMember != null)
                {
                    cbTeamMember.SelectItem(Array.IndexOf(m_TeamMembers, selectedMember));
                }
            }
        }

        /// <summary>
        /// If nothing valid is selected, null is passed to the panel and stored as the selected
        /// email.
        /// </summary>
        private void CbTeamMember_SelectionChanged(object sender, EventArgs e)
        {
            var teamMember = GetSelectedTeamMember();
            workSchedulePanel.SetTeamMember(teamMember?.Email.ToLower());
            this.m_SelectedTeamMemberEmail = teamMember?.Email.ToLower();
        }

        private void SetLanguage()
        {
            Window.Title = AppDelegate.lang.ValueForKey("kTeamScheduling_WorkScheduleCalendar");
            lbForTeamMember.StringValue = AppDelegate.lang.ValueForKey("kTeamScheduling_ForTeamMember");
        }

        /// <summary>
        /// Returns null when no item is selected (index -1) or when the index lies past the loaded
        /// members.
        /// </summary>
        public SolroTro.SubscriptionResponse.TeamMember GetSelectedTeamMember()
        {
            if(cbTeamMember.SelectedIndex < 0 || cbTeamMember.SelectedIndex >= m_TeamMembers.Length)
            {
                return null;
            }
            return m_TeamMembers[cbTeamMember.SelectedIndex];
        }

        /// <summary>
        /// Runs a modal session step by step and pumps the current run loop between steps. The loop
        /// ends once RunModalSession returns anything other than Continues or m_Running becomes
        /// false, and EndModalSession is then called with the same session handle.
        /// </summary>
        public void ShowDialog()
        {
            m_Running = true;

            m_Session = NSApplication.SharedApplication.BeginModalSession(Window);

            nint nRunResult = (nint)(int)NSRunResponse.Continues;

            Window.Center();

            while (m_Running && (int)NSRunResponse.Continues == nRunResult)
            {
                nRunResult = NSApplication.SharedApplication.RunModalSession(m_Session);
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            NSApplication.SharedApplication.EndModalSession(m_Session);
        }

        /// <summary>
        /// Closing the window stops the modal run, which makes RunModalSession stop returning
        /// Continues and lets ShowDialog leave its loop.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        public override void KeyUp(NSEvent theEvent)
        {
            base.KeyUp(theEvent);

            // Key code 53 closes the window, which in turn ends the modal session through
            // WindowWillClose.
            if (theEvent.KeyCode == 53)
            {
                Close();
            }
        }

        /// <summary>
        /// When the user is not logged in, the get-started dialog receives a callback that calls
        /// Show again with the same arguments, so the calendar can open after sign-in. When the
        /// team is not a business team, only the upgrade prompt appears.
        /// </summary>
        public static void Show(MPPFile mpp, bool fromTeamMemberPlannerDialog, string selectedTeamMemberEmail = null)
        {
            if (m_Instance != null)
            {
                return;
            }
            var upsHelper = UPSHelper.Instance;

            if(!upsHelper.IsLoggedIn())
            {
                upsHelper.ShowGetStartedDialog(HTrack.Events.HPM_WhyUpgrade_TeamMemberWorkSchedule, () => {
                    Show(mpp, fromTeamMemberPlannerDialog, selectedTeamMemberEmail);
                }, false);
                return;
            }

            if (!upsHelper.IsTeamTypeBusiness())
            {
                AppDelegate.Instance.ShowBusinessPlanUpgrade(HTrack.Events.HPM_WhyUpgrade_TeamMemberWorkSchedule);
                return;
            }


            m_Instance = new WorkScheduleCalendarDialog(mpp, fromTeamMemberPlannerDialog, selectedTeamMemberEmail);

            // Events on the active document's current screen are disabled for the whole modal run
            // and enabled again after ShowDialog returns. If there is no such screen, both calls
            // are skipped.
            var currentScreen = (NSDocumentController.SharedDocumentController.CurrentDocument as MyDocument)?.CurrentScreen as INewScreen;

            currentScreen?.DisableEvents();

            m_Instance.ShowDialog();

            currentScreen?.EnableEvents();

            // Cleared only after ShowDialog returns, so Show can open a new dialog after this one
            // closes.
            m_Instance = null;
        }

        /// <summary>
        /// Disposes each designer-connected view that is still set and nulls the property so it is
        /// not disposed twice.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (lbForTeamMember != null)
            {
                lbForTeamMember.Dispose();
                lbForTeamMember = null;
            }

            if (cbTeamMember != null)
            {
                cbTeamMember.Dispose();
                cbTeamMember = null;
            }

            if (workSchedulePanel != null)
            {
                workSchedulePanel.Dispose();
                workSchedulePanel = null;
            }
        }
    }
}
