/*
 * Shows a team member's work schedule as a calendar, a legend, a status line and a details box,
 * with buttons for help and for opening the team member planner. The parameterless and handle
 * constructors load a nib named after the class with this instance as owner, add its first
 * top-level view as a subview, and size the panel to that view. awakeFromNib does the one-time
 * setup of texts, legend and event handlers, then resets the status and gives the calendar focus.
 * Callers set the member through SetTeamMember, whose address is used by the calendar and by the
 * day-status lookup when a day is selected.
 */
using AppKit;
using Foundation;
using CoreGraphics;
using ObjCRuntime;
using System;
using Nevron.Nov.Graphics;
using ValdeTra.Mpp;
using System.Linq;
using AlveTra.PMO.WorkScheduleCalendar.Models;
using Velvario.TeamScheduling.Models;
using Velvario.ProjectMac.Dialogs.PMO.TeamMemberPlanner;
using CollaborationService.Shared;
using SolroTro.Funks;

namespace Velvario.ProjectMac.CustomViews.PMO.WorkSchedule
{
    [Register("WorkSchedulePanel")]
    public class WorkSchedulePanel : NSView
    {
		/// <summary>
		/// Set only through SetTeamMember; when it is empty, BtnOpen_Activated opens the planner
		/// without a resource.
		/// </summary>
		public string TeamMemberEmailAddress
		{
			get;
			private set;
		}
		
		[Outlet]
		private NSButton btnHelp { get; set; }

		[Outlet]
		private NSButton btnOpen { get; set; }

		[Outlet]
		private NSTextField lbCurrentDayStatus { get; set; }

		[Outlet]
		private NSTextView lbDetails { get; set; }

		[Outlet]
		private NSTextField lbDetailsTitle { get; set; }

		[Outlet]
		private NSTextField lbNavInfo { get; set; }

		[Outlet]
		private WorkScheduleLegendView legendView { get; set; }

		[Outlet]
		private WorkScheduleCalendarView workScheduleCalendar { get; set; }



		/// <summary>
		/// Holds the nib's top-level objects as returned by LoadNibNamed.
		/// </summary>
		private NSArray m_TopLevelObjects;
        private bool m_Init;

        public WorkSchedulePanel()
        {
            LoadFromNib();
            Initialize();
        }

        public WorkSchedulePanel(NativeHandle handle) : base(handle)
        {
            LoadFromNib();
            Initialize();
        }

        /// <summary>
        /// Throws if no top-level NSView was found; otherwise the panel's frame takes the loaded
        /// view's size at origin 0,0, so a 500 × 320 view gives a frame of (0, 0, 500, 320).
        /// </summary>
        private NSView LoadFromNib()
        {
            NSView view;
            if ((view = LoadNib()) == null)
            {
                throw new Exception();
            }

            CGRect frame = view.Frame;
            Frame = new CGRect(0.0f, 0.0f, frame.Width, frame.Height);
            AddSubview(view);
            return view;
        }

        private NSView LoadNib()
        {
            // The nib is looked up by the runtime type name and loaded with this instance as
            // owner, which is how the outlets below get connected.
            if (!NSBundle.MainBundle.LoadNibNamed(GetType().Name, Self, out m_TopLevelObjects))
            {
                throw new Exception();
            }

            if (m_TopLevelObjects.Count == 0)
            {
                throw new Exception();
            }

            // Top-level objects may include non-views, and the first NSView found becomes the
            // content.
            for (uint i = 0; i < m_TopLevelObjects.Count; i++)
            {
                NSObject nsObject = Runtime.GetNSObject(m_TopLevelObjects.ValueAt(i));
                if (nsObject is NSView view)
                {
                    return view;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the other constructors, this path does not load the nib and only runs Initialize.
        /// </summary>
        [Export("initWithCoder:")]
        public WorkSchedulePanel(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        public override bool AcceptsFirstResponder()
        {
            return true;
        }

        [Export("awakeFromNib")]
        public void AwakeFromNib()
        {
            base.AwakeFromNib();
            // The guard keeps the texts, legend setup and event subscriptions to a single run if
            // awakeFromNib is received again; Reset and the focus change run on every call.
            if (!m_Init)
            {
                SetLanguage();
                legendView.SetWorkScheduleLegend();
                SetCallbacks();
                m_Init = true;
            }

            Reset();
            workScheduleCalendar.BecomeFirstResponder();
        }

        void SetLanguage()
        {
            // set the language dependant data
            lbNavInfo.StringValue = AppDelegate.lang.ValueForKey("kTeamScheduling_Calendar_Info_1");
            btnHelp.Title = MyDocument.GetRibbonText("kHelp");
            btnOpen.Title = AppDelegate.lang.ValueForKey("kTeamScheduling_OpenTeamMemberPlanner");
        }

        private void SetCallbacks()
        {
            btnHelp.Activated += BtnHelp_Activated;
            btnOpen.Activated += BtnOpen_Activated;

            workScheduleCalendar.SelectionChanged += WorkScheduleCalendar_SelectionChanged;
            workScheduleCalendar.MonthChanged += WorkScheduleCalendar_MonthChanged;
        }

        private void BtnOpen_Activated(object sender, EventArgs e)
        {
            // A resource matches when its address, lower-cased, equals TeamMemberEmailAddress
            // exactly, and resources without an address are skipped; an empty stored address skips
            // the search and yields null.
            var currentResource = string.IsNullOrEmpty(TeamMemberEmailAddress) ? null : TeamScheduling.TeamSchedulingAppInterop.GetProjectFile().GetAllResources().Cast<Resource>().FirstOrDefault(r => !string.IsNullOrEmpty(r.EmailAddress) && r.EmailAddress.ToLower() == TeamMemberEmailAddress);
            // if Team Member isn't found on collaboration service, simply go with the main plan
            TeamMemberPlannerDialog.Show(TeamScheduling.TeamSchedulingAppInterop.GetProjectFile(), true, TeamMemberPlannerDialog.Types.Standalone, currentResource);
        }

        private void BtnHelp_Activated(object sender, EventArgs e)
        {
			MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(ExternalFunkLinkBuilder.eWebHelpTopic.WorkSchedule));
        }

        private void WorkScheduleCalendar_SelectionChanged(object sender, WorkScheduleCalendarSelectionChangedEventArgs e)
        {
            // An empty cell shows the prompt text and hides both the details title and the details
            // box.
            if (e.CurrentCell.Empty)
            {
                lbCurrentDayStatus.StringValue = AppDelegate.lang.ValueForKey("kTeamScheduling_Calendar_Info_2");
                lbDetailsTitle.Hidden = true;
                lbDetails.Value = string.Empty;
                lbDetails.Hidden = true;
                return;
            }

            string teamMemberDetails = string.Empty;
            // The lookup uses the current team member and the selected day; the details text it
            // returns fills lbDetails, while the status line is built from the cell's own Status.
            DayStatusValues result = TeamScheduling.TeamWorkSchedule.Instance.TeamCalendar.GetDayStatus(TeamMemberEmailAddress, e.CurrentCell.DayDateTime, out teamMemberDetails);
			UpdateCurrentDayStatus(e.CurrentCell);

			if (result == DayStatusValues.Free && !string.IsNullOrEmpty(teamMemberDetails))
			{
				lbDetails.Hidden = false;
			}
			else if (e.CurrentCell.Empty)
			{
				lbDetails.Hidden = true;
			}
			else
			{
				lbDetails.Hidden = false;
			}

			lbDetails.Value = teamMemberDetails;

            // FlashScrollers briefly shows the scroll bars when the details sit in a scroll view,
            // hinting at text beyond the visible area.
            lbDetails.EnclosingScrollView?.FlashScrollers();
		}

        private void UpdateCurrentDayStatus(DayCell dayCell)
        {
            // Both labels start hidden so a title from the previously selected day does not
            // remain; each case below shows only what it needs.
            lbDetailsTitle.Hidden = true;
            lbCurrentDayStatus.Hidden = true;

            // set day status text
            string currentDayStatus = string.Empty;
            // Each case formats its text with the long date. Free uses Info_2; TimeOff and
            // NonWorking use Info_4 with title Info_6; Assigned and Overallocated use Info_3 with
            // title Info_5; any other status uses Info_3 without a title.
            switch (dayCell.Status)
            {
                case DayStatusValues.Free:
                    currentDayStatus = string.Format(AppDelegate.lang.ValueForKey("kTeamScheduling_Calendar_Info_2"), GetLongDate(dayCell.DayDateTime));
                    break;

                case DayStatusValues.TimeOff:
                case DayStatusValues.NonWorking:
                    currentDayStatus = string.Format(AppDelegate.lang.ValueForKey("kTeamScheduling_Calendar_Info_4"), GetLongDate(dayCell.DayDateTime));
                    lbDetailsTitle.StringValue = AppDelegate.lang.ValueForKey("kTeamScheduling_Calendar_Info_6");
                    lbDetailsTitle.Hidden = false;
                    break;

                case DayStatusValues.Assigned:
                case DayStatusValues.Overallocated:
                    currentDayStatus = string.Format(AppDelegate.lang.ValueForKey("kTeamScheduling_Calendar_Info_3"), GetLongDate(dayCell.DayDateTime)); ;
                    lbDetailsTitle.StringValue = AppDelegate.lang.ValueForKey("kTeamScheduling_Calendar_Info_5");
                    lbDetailsTitle.Hidden = false;
                    break;

                default:
                    currentDayStatus = string.Format(AppDelegate.lang.ValueForKey("kTeamScheduling_Calendar_Info_3"), GetLongDate(dayCell.DayDateTime)); ;
                    break;
            }

            // The status line becomes visible only when a text was produced.
            if (!string.IsNullOrEmpty(currentDayStatus))
            {
                lbCurrentDayStatus.StringValue = currentDayStatus;
                lbCurrentDayStatus.Hidden = false;
            }
        }

        static string GetLongDate(DateTime date)
        {
            // Without a loaded culture, the date uses the current culture's long format.
            if (AppDelegate.lang?.FileCulture == null)
            {
                return date.ToLongDateString();
            }

            try
            {
                // Formats with the language file's own long date pattern and culture, so month and
                // day names follow the UI language; any formatting error falls back to the current
                // culture.
                return date.ToString(AppDelegate.lang.FileCulture.DateTimeFormat.LongDatePattern, AppDelegate.lang.FileCulture);
            }
            catch (Exception)
            {
            }

            return date.ToLongDateString();
        }

        private void WorkScheduleCalendar_MonthChanged(object sender, EventArgs e)
        {
            Reset();
        }

        private void Reset()
        {
            // set None as the default status
            lbCurrentDayStatus.StringValue = AppDelegate.lang?.ValueForKey("kTeamScheduling_Calendar_Info_2") ?? "Please select a date to see details!";

			// hide the details
			lbDetailsTitle.Hidden = true;
            lbDetails.Hidden = true;
		}








		/// <summary>
		/// Stores the address for the status lookup and the planner button, and passes it to the
		/// calendar.
		/// </summary>
		public void SetTeamMember(string emailAddr)
		{
			TeamMemberEmailAddress = emailAddr;
			workScheduleCalendar.SetTeamMember(emailAddr);
		}

		public void SetDate(DateTime date)
		{
			workScheduleCalendar.SetDate(date);
		}



		public void HideHelpButton()
		{
			btnHelp.Hidden = true;
		}


		public void HideOpenTeamMemberPlannerButton()
		{
			btnOpen.Hidden = true;
		}


		/// <summary>
		/// Disposes each outlet that is still set and clears it, so a repeated call skips what was
		/// already released.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (workScheduleCalendar != null)
			{
				workScheduleCalendar.Dispose();
				workScheduleCalendar = null;
			}

			if (legendView != null)
			{
				legendView.Dispose();
				legendView = null;
			}

			if (lbDetails != null)
			{
				lbDetails.Dispose();
				lbDetails = null;
			}

			if (lbNavInfo != null)
			{
				lbNavInfo.Dispose();
				lbNavInfo = null;
			}

			if (lbCurrentDayStatus != null)
			{
				lbCurrentDayStatus.Dispose();
				lbCurrentDayStatus = null;
			}

			if (lbDetailsTitle != null)
			{
				lbDetailsTitle.Dispose();
				lbDetailsTitle = null;
			}

			if (btnHelp != null)
			{
				btnHelp.Dispose();
				btnHelp = null;
			}

			if (btnOpen != null)
			{
				btnOpen.Dispose();
				btnOpen = null;
			}
		}
	}
}
