using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using CylaNex;
using Velvario.ProjectMac.Dialogs;

namespace Velvario.ProjectMac {
	/// <summary>
	/// Ribbon tab for reports: new and saved visual reports, dashboards, project comparison, the
	/// classic report groups and the user activity history, as the Report menu offers them.
	/// </summary>
	[Register("ReportsRibbonBand")]
	public class ReportsRibbonBand : CustomRibbonTab {
		#region Outlets
		[Outlet]
		CustomRibbonScrollView reportsRibbonTabScrollView { get; set; }
		[Outlet]
		MyDocument document { get; set; }
		[Outlet]
		LockableButton newReportBtn { get; set; }
		[Outlet]
		LockableButton visualReportsBtn { get; set; }
		[Outlet]
		LockableButton dashboardBtn { get; set; }
		[Outlet]
		LockableButton compareBtn { get; set; }
		[Outlet]
		LockableButton userActivityBtn { get; set; }
		[Outlet]
		LeftImageLockableButton overviewBtn { get; set; }
		[Outlet]
		LeftImageLockableButton currentActivitiesBtn { get; set; }
		[Outlet]
		LeftImageLockableButton costsBtn { get; set; }
		[Outlet]
		LeftImageLockableButton assignmentsBtn { get; set; }
		[Outlet]
		LeftImageLockableButton workloadBtn { get; set; }
		[Outlet]
		LeftImageLockableButton customReportsBtn { get; set; }
		#endregion

		[Export("initWithCoder:")]
		public ReportsRibbonBand(NSCoder coder) : base(coder) {
		}

		public ReportsRibbonBand(NativeHandle handle) : base(handle) {
		}

		public override void AwakeFromNib() {
			base.AwakeFromNib();
			newReportBtn.Activated += (sender, e) => document.NewVisualReporsPopover.Show(newReportBtn.Bounds, newReportBtn, NSRectEdge.MaxYEdge);
			visualReportsBtn.Activated += (sender, e) => {
				if (AppDelegate.HPPMode && AppDelegate.Instance.ShowBusinessPlanUpgrade(VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_VisualReports))
					return;
				VisualReportsDialog.Show(document);
			};
			dashboardBtn.Activated += (sender, e) => document.ShowDashboardDialog();
			compareBtn.Activated += (sender, e) => document.ShowCompareProjectsDialog();
			userActivityBtn.Activated += (sender, e) => new UserActivityHistoryDialog(document).showDialog();
			overviewBtn.Activated += (sender, e) => new ReportsWindow(document, rpGroups.rpgOverview, false).showDialog();
			currentActivitiesBtn.Activated += (sender, e) => new ReportsWindow(document, rpGroups.rpgCurrentActivities, false).showDialog();
			costsBtn.Activated += (sender, e) => new ReportsWindow(document, rpGroups.rpgCosts, false).showDialog();
			assignmentsBtn.Activated += (sender, e) => new ReportsWindow(document, rpGroups.rpgAssignments, false).showDialog();
			workloadBtn.Activated += (sender, e) => new ReportsWindow(document, rpGroups.rpgWorkload, false).showDialog();
			customReportsBtn.Activated += (sender, e) => new MoreReportsWindow(document).showDialog();
		}

		/// <summary>
		/// Images, titles and owning document of every button, then the locks.
		/// </summary>
		public void InitializeButtons() {
			ScrollView = reportsRibbonTabScrollView;

			newReportBtn.Image = new NSImage(MacUtils.loadImageFromBundle("Images/VisualReports/NewBlankReport.png").CGImage, DesignerRibbonBand.UpImageSize);
			visualReportsBtn.Image = new NSImage(MacUtils.loadImageFromBundle("Images/VisualReports/ReportsOrganizer.png").CGImage, DesignerRibbonBand.UpImageSize);
			dashboardBtn.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Report/Dashboard.png").CGImage, DesignerRibbonBand.UpImageSize);
			userActivityBtn.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Report/UserActivity.png").CGImage, DesignerRibbonBand.UpImageSize);

			newReportBtn.LangKeyTitle = "kReports_New_Report_Blank";
			visualReportsBtn.LangKeyTitle = "kVisualReports";
			dashboardBtn.LangKeyTitle = "kReports_Dashboard";
			compareBtn.LangKeyTitle = "kReports_Compare";
			userActivityBtn.LangKeyTitle = "kUserActivity_Title";
			overviewBtn.LangKeyTitle = "kFRMReports_Overview";
			currentActivitiesBtn.LangKeyTitle = "kFRMReports_CurrentActivities";
			costsBtn.LangKeyTitle = "kFRMReports_Costs";
			assignmentsBtn.LangKeyTitle = "kFRMReports_Assignments";
			workloadBtn.LangKeyTitle = "kFRMReports_Workload";
			customReportsBtn.LangKeyTitle = "kFRMReports_Custom";

			foreach (RibbonButton button in AllButtons())
				button.ParentDocument = document;
			((PopoversRibbon.NewVisualReportPopover)document.NewVisualReporsPopover.ContentViewController.View).Document = document;

			SetLocksForButtons();
		}

		IEnumerable<RibbonButton> AllButtons() {
			return new RibbonButton[] { newReportBtn, visualReportsBtn, dashboardBtn, compareBtn, userActivityBtn,
				overviewBtn, currentActivitiesBtn, costsBtn, assignmentsBtn, workloadBtn, customReportsBtn };
		}

		/// <summary>
		/// The half-size buttons, in pairs of top and bottom, for the ribbon's scrolling manager.
		/// </summary>
		public List<LeftImageLockableButton> GetHalfSizeButtons() {
			return new List<LeftImageLockableButton> { overviewBtn, currentActivitiesBtn, costsBtn, assignmentsBtn, workloadBtn, customReportsBtn };
		}

		public void SetEnableState(bool enabled) {
			foreach (RibbonButton button in AllButtons())
				button.Enabled = enabled;
		}

		/// <summary>
		/// The read-only tiers cannot add a report to the file, so the new report button is hidden
		/// there and the others close the gap.
		/// </summary>
		public void SetButtonsState() {
			var mode = AppDelegate.Instance.SubscriptionMode;
			newReportBtn.Hidden = mode == SubscriptionMode.Free || mode == SubscriptionMode.ViewerPlus;
			document?.RibbonScrollingManager?.RearrangeTabButtonsFreeMode(this);
		}

		/// <summary>
		/// Visual reports show a lock, as on the designer tab, when the license is not in edit mode
		/// and no user is signed in.
		/// </summary>
		public void SetLocksForButtons() {
			bool showLock = (AppDelegate.LicenseMode != LicenseModeEnum.EDIT) && !UPSHelper.Instance.IsLoggedIn();
			newReportBtn.ShowLock = showLock;
			visualReportsBtn.ShowLock = showLock;
		}
	}
}
