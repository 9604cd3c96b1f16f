/*
 * Sets up a popover with Gantt chart, tracking Gantt and risk view buttons, each of which switches
 * the open document to its view. AwakeFromNib gives each button its icon, localized title, click
 * handler and ribbon metadata, and maps it in _buttonsToFuncs to the functionality that decides
 * its lock badge. RefreshButtonStates later updates lock badges and the risk button's
 * availability. SetHighlightedButton marks the button that matches the current screen.
 */
using System;
using System.Collections.Generic;

using AppKit;
using Foundation;
using CoreGraphics;
using ObjCRuntime;
using Velvario.ProjectMac.Dialogs;
using ValdeTra.src.support.Tracking;
using ValdeTra.src.util;
using Velvario.ProjectMac;

namespace Velvario.ProjectMac
{
	[Register ("GanttChartPopover")]
	public class GanttChartPopover : NSView
	{
        /// <summary>
        /// Read by RefreshButtonState to find each button's functionality, and filled in
        /// AwakeFromNib.
        /// </summary>
        Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities> _buttonsToFuncs = new Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities>();
        public GanttChartPopover (NativeHandle handle) : base (handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public GanttChartPopover (NSCoder coder) : base (coder)
		{
			Initialize();
		}

		private void Initialize()
		{
		}

		public override void AwakeFromNib(){
			base.AwakeFromNib();
			//Gantt Chart Button
			ganttChartButton.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/GanttChart.png");
			ganttChartButton.Title = MyDocument.GetRibbonItemText("kView_Gantt_Chart", 15);
			ganttChartButton.Activated += (sender, e) => {
				// Closes the popover and marks the document changed before switching. Line breaks
				// in the title are replaced by spaces so the title can serve as the view name.
				document.GanttChartPopover.Close();
				document.ChangesWereMade = true;
				document.SwitchToView(ganttChartButton.Title.Replace("\n"," "), true, Tracking.SwitchViewTrigger.other);
			};
			_buttonsToFuncs[ganttChartButton] = MppPlusUtils.ToggleableFunctionalities.ganttChartScreen;

			//Tracking Gantt Button
			trackingGanttButton.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/GanttChart.png");
			trackingGanttButton.Title = MyDocument.GetRibbonItemText("kView_Tracking_Gantt", 15);
			trackingGanttButton.Activated += (sender, e) => {
				Tracking.Track_ClickFromRibbon (Tracking.RibbonButtons.trackingGanttButton_Click);
				document.GanttChartPopover.Close();
				document.ChangesWereMade = true;
				document.SwitchToView(trackingGanttButton.Title.Replace("\n"," "), false, Tracking.SwitchViewTrigger.other);
			};
			_buttonsToFuncs[trackingGanttButton] = MppPlusUtils.ToggleableFunctionalities.trackingGanttScreen;
				
			//Risk Management Button
			if (AppDelegate.IsProjectViewer && !AppDelegate.InStore) {
				riskViewButton.Hidden = true;
				this.Frame = new CGRect(this.Frame.X, this.Frame.Y, this.Frame.Width - this.Frame.Width / 3, this.Frame.Height);
			} else {
				riskViewButton.Image = MacUtils.loadImageFromBundle ("Images/ViewIcons/GanttChart.png");
				riskViewButton.Title = MyDocument.GetRibbonItemText ("kRiskMngRiskView", 15);
				riskViewButton.Activated += (sender, e) => {
					Tracking.Track_ClickFromRibbon (Tracking.RibbonButtons.riskManagementButton_Click);
					// Viewer users without a business subscription or an active business plan are
					// shown the subscription plans instead of the view.
					if ((!AppDelegate.BusinessSubscriptionMode && !UPSHelper.Instance.IsActiveBusinessPlan ()
						&& AppDelegate.IsProjectViewer)) {
						AppDelegate.Instance.ShowViewerSubscriptionPlans (false);
						return;
					}
					// When risk management is off in the project, an alert is shown and the switch
					// waits for its callback. Otherwise the view switches at once and the document
					// is marked changed.
					if (AppDelegate.CanUseRiskFeature ()) {
						if (!document.mppFile.RiskManagement.Enabled) {
							document.GanttChartPopover.Close ();
							RiskNotEnabledAlert a = new RiskNotEnabledAlert (document, new Action (() => {
								document.SwitchToView (riskViewButton.Title.Replace ("\n", " "), false, Tracking.SwitchViewTrigger.other);
							}));
							a.showDialog ();
						} else {
							document.GanttChartPopover.Close ();
							document.ChangesWereMade = true;
							document.SwitchToView (riskViewButton.Title.Replace ("\n", " "), false, Tracking.SwitchViewTrigger.other);
						}
					}
				};								
				_buttonsToFuncs [riskViewButton] = MppPlusUtils.ToggleableFunctionalities.riskViewScreen;	
			}
		
			// Ties each button to the document and to its ribbon item type.
			ganttChartButton.ParentDocument = document;
			trackingGanttButton.ParentDocument = document;
			riskViewButton.ParentDocument = document;

			ganttChartButton.IsRibbonFunctionality = true;
			ganttChartButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ViewOutline_Gantt_Chart;

			trackingGanttButton.IsRibbonFunctionality = true;
			trackingGanttButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ViewOutline_Tracking_Gantt;

			riskViewButton.IsRibbonFunctionality = true;
			riskViewButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.ViewOutline_Risk_View;
        }
			
		public void RefreshButtonStates() {
			if (document.mppFile == null || document.mppFile.ActiveViewData == null) return;
			// Project plan builds from the store count as subscribed, so their buttons never show
			// a lock.
			bool isMppPlus = AppDelegate.Instance.MppPlusSubscriptionValid(false) || (AppDelegate.IsProjectPlan && AppDelegate.InStore);
				
			// Only the tracking Gantt and risk buttons are refreshed here, so the Gantt chart
			// button's lock state is left unchanged.
			RefreshButtonState(trackingGanttButton, isMppPlus);
			RefreshButtonState(riskViewButton, isMppPlus);
		}

		private void RefreshButtonState(LockableButton button, bool isMppPlus){
			if(!isMppPlus && MppPlusUtils.mppPlusFunctionalities[_buttonsToFuncs[button]] != 0)
				button.ShowLock = true;
			else
				button.ShowLock = false;

			// Repeats the hide from AwakeFromNib, but checks Hidden first so the frame is narrowed
			// only once no matter how often this runs.
			if (AppDelegate.IsProjectViewer && !AppDelegate.InStore) {
				if (!this.riskViewButton.Hidden) {
					this.riskViewButton.Hidden = true;			
					this.Frame = new CGRect(this.Frame.X, this.Frame.Y, this.Frame.Width - this.Frame.Width / 3, this.Frame.Height);
				}
			} else {
				// Outside that mode, the risk button is disabled for dashboard files.
				this.riskViewButton.Enabled = !document.mppFile.IsDashboardFile;
			}
		}

		public void SetHighlightedButton()
        {
            // A button is highlighted when the current screen's view name equals the localized
            // name of its view, so the match depends on the active language dictionary.
            ganttChartButton.Highlighted = document.CurrentScreen.viewName.Equals(AppDelegate.lang.HPVDictionary["kView_Gantt_Chart"].ToString());
            trackingGanttButton.Highlighted = document.CurrentScreen.viewName.Equals(AppDelegate.lang.HPVDictionary["kView_Tracking_Gantt"].ToString());
            riskViewButton.Highlighted = document.CurrentScreen.viewName.Equals(AppDelegate.lang.HPVDictionary["kRiskMngRiskView"].ToString());
        }

		[Outlet]
		MyDocument document { get; set; }

		[Outlet]
		LockableButton ganttChartButton { get; set; }

		[Outlet]
		LockableButton moreViewsButton { get; set; }

		[Outlet]
		LockableButton riskViewButton { get; set; }

		[Outlet]
		LockableButton trackingGanttButton { get; set; }

		/// <summary>
		/// Disposes each outlet that is set, the document included, and nulls the field so a
		/// repeated call skips it.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (riskViewButton != null) {
				riskViewButton.Dispose ();
				riskViewButton = null;
			}

			if (document != null) {
				document.Dispose ();
				document = null;
			}

			if (ganttChartButton != null) {
				ganttChartButton.Dispose ();
				ganttChartButton = null;
			}

			if (moreViewsButton != null) {
				moreViewsButton.Dispose ();
				moreViewsButton = null;
			}

			if (trackingGanttButton != null) {
				trackingGanttButton.Dispose ();
				trackingGanttButton = null;
			}
		}
	}
}
