/*
 * Keeps one floating work-schedule panel for the whole app and places it over the current
 * document's window on request. Initialize must run first. Until it has created the panel, ShowAt,
 * Hide, SetDate and SetTeamMemberEmail do nothing, and the size queries return zero. ShowAt, which
 * is gated by CanUseTeamScheduling, moves the panel into the host window's content view at the
 * given point and stamps a fresh SessionId. Hide only hides the panel where it is, and the panel
 * itself calls Hide when the pointer leaves it.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
using AlveTra;
using AlveTra.PMO.WorkScheduleCalendar;
using AlveTra.PMO.WorkScheduleCalendar.Models;

namespace Velvario.ProjectMac.CustomViews.PMO.WorkSchedule
{
    public class WorkScheduleFloatingPanelManager
    {
        /// <summary>
        /// Created lazily on the first read of Instance; the private constructor makes Instance the
        /// only way to get one.
        /// </summary>
        private static WorkScheduleFloatingPanelManager m_Instance;
        private WorkScheduleFloatingPanelView m_WorkScheduleFloatingPanelView;
        public static WorkScheduleFloatingPanelManager Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new WorkScheduleFloatingPanelManager();
                }

                return m_Instance;
            }
        }

        /// <summary>
        /// Stays empty until ShowAt passes both checks, then gets a new Guid on each show, before
        /// the host lookup, so it changes even when no host is found and the panel stays detached.
        /// </summary>
        public Guid SessionId { get; private set; } = Guid.Empty;

        private WorkScheduleFloatingPanelManager() {

        }

        public bool IsMouseOver() {
            return m_WorkScheduleFloatingPanelView?.IsMouseOver() ?? false;
        }

        public float Width {
            get {
                return (float) (m_WorkScheduleFloatingPanelView?.Frame.Width ?? 0f);
            }
        }

        public float Height {
            get {
                return (float) (m_WorkScheduleFloatingPanelView?.Frame.Height ?? 0f);
            }
        }

        public float HostWidth {
            get {
                return (float) (m_WorkScheduleFloatingPanelView?.Window?.Frame.Width ?? 0f);
            }
        }

        public float HostHeight {
            get {
                return (float) (m_WorkScheduleFloatingPanelView?.Window?.Frame.Height ?? 0f);
            }
        }

        /// <summary>
        /// Each call creates a new panel, whose size comes from its nib, and moves its frame to the
        /// origin.
        /// </summary>
        public void Initialize(MyDocument hostDocument) {
            m_WorkScheduleFloatingPanelView = new WorkScheduleFloatingPanelView();
            m_WorkScheduleFloatingPanelView.Frame = new CGRect(0, 0, m_WorkScheduleFloatingPanelView.Frame.Width, m_WorkScheduleFloatingPanelView.Frame.Height);
        }

        public bool IsVisible() {
            if (m_WorkScheduleFloatingPanelView == null)
            {
                return false;
            }

            // A panel that was never placed, or was detached because no host was found, counts as
            // not visible even when Hidden is false.
            return m_WorkScheduleFloatingPanelView.Superview != null && !m_WorkScheduleFloatingPanelView.Hidden;
        }

        private NSView GetHostView() {
            var host = MyDocument.CurrentDocument?.embeddedView?.Window?.ContentView;

            if (host != null)
            {
                return host;
            }

            return null;
        }

        public void ShowAt(float x, float y) {

            if (!Global.app.CanUseTeamScheduling())
            {
                return;
            }

            if (m_WorkScheduleFloatingPanelView == null)
            {
                return;
            }

            SessionId = Guid.NewGuid();
            // Detaching first lets the same panel move between document windows; if no host is
            // found below, the panel is left detached.
            m_WorkScheduleFloatingPanelView.RemoveFromSuperview();

            var host = GetHostView();

            if (host == null)
            {
                return;
            }

            host.AddSubview(m_WorkScheduleFloatingPanelView);
            // x and y set the frame origin in the host content view's coordinate space, not the
            // panel's centre.
            m_WorkScheduleFloatingPanelView.Frame = new CGRect(x, y, m_WorkScheduleFloatingPanelView.Frame.Width, m_WorkScheduleFloatingPanelView.Frame.Height);
            m_WorkScheduleFloatingPanelView.Hidden = false;

            m_WorkScheduleFloatingPanelView.BecomeFirstResponder();
        }

        public void ShowAt(float x, float y, DateTime date, string teamMemberEmail) {

            if (!Global.app.CanUseTeamScheduling())
            {
                return;
            }

            // Date and member are applied before showing, and they stay applied even if ShowAt
            // then finds no host.
            this.SetDate(date);
            this.SetTeamMemberEmail(teamMemberEmail);
            ShowAt(x, y);
        }

        public void Hide() {
            if (m_WorkScheduleFloatingPanelView == null)
            {
                return;
            }

            // Only sets Hidden; the panel stays in its superview until the next ShowAt places it
            // again.
            m_WorkScheduleFloatingPanelView.Hidden = true;
        }
        public void SetTeamMemberEmail(string emailAddress) {
            if (m_WorkScheduleFloatingPanelView == null)
            {
                return;
            }

            m_WorkScheduleFloatingPanelView.SetTeamMember(emailAddress);
        }

        public void SetDate(DateTime date) {
            if (m_WorkScheduleFloatingPanelView == null)
            {
                return;
            }

            m_WorkScheduleFloatingPanelView.SetDate(date);
        }



    }
}
