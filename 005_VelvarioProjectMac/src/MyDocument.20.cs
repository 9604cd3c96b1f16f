using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using ValdeTra;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.TimelineView;
using Velvario.ProjectMac.VelvarioTracking;
using Task = ValdeTra.Mpp.Task;

namespace Velvario.ProjectMac
{
	public partial class MyDocument : NSDocument
	{
		/// <summary>
		/// Height of the bars (share, invite, trial) last stacked above the embedded view.
		/// </summary>
		nfloat _barsHeight;

		#region Texts and alerts

		/// <summary>
		/// The localized title of a ribbon button, on one line and without its ampersand.
		/// </summary>
		public static string GetRibbonButtonTitle(string key)
		{
			return MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey(key));
		}

		public static void ShowAlert(string message)
		{
			var alert = new NSAlert
			{
				AlertStyle = NSAlertStyle.Warning,
				InformativeText = message
			};
			alert.AddButton("Ok");
			alert.RunModal();
		}

		/// <summary>
		/// Turns on or off the prompt to save the document when it closes.
		/// </summary>
		public void SetFileAlert(bool show)
		{
			AppDelegate.ShouldDisplaySaveAlert = show;
		}

		#endregion

		#region Changes and refresh

		public void SetDirty()
		{
			UpdateChangeCount(NSDocumentChangeType.Done);
		}

		/// <summary>
		/// Refills the current screen; newItems when rows were added or removed.
		/// </summary>
		public void RefreshScreen(bool newItems = true)
		{
			CurrentScreen?.Populate(newItems);
		}

		public void ColumnSelectionChanged()
		{
			RefreshEnableDisableButtons();
		}

		/// <summary>
		/// Stacks the bars now shown (share, invite, then the trial bar) on top of the embedded
		/// view, which takes the rest of the height they had together.
		/// </summary>
		public void RefreshEmbeddedViewAndBarsPosition()
		{
			var bars = new NSView[] { shareBarView, inviteBarView, TrialInformationView }.Where(bar => bar != null).ToList();
			nfloat bottom = embeddedView.Frame.Y;
			nfloat top = bottom + embeddedView.Frame.Height + _barsHeight;
			foreach (var bar in bars.Where(bar => bar.Superview != null && bar.Frame.Y >= bottom))
				top = (nfloat)Math.Max(top, bar.Frame.Y + bar.Frame.Height);

			var shown = bars.Where(bar => bar.Superview != null).ToList();
			_barsHeight = 0;
			foreach (var bar in shown)
				_barsHeight += bar.Frame.Height;

			embeddedView.SetFrameSize(new CGSize(embeddedView.Frame.Width, (nfloat)Math.Max(0, top - bottom - _barsHeight)));
			nfloat y = bottom + embeddedView.Frame.Height;
			foreach (var bar in shown)
			{
				bar.Frame = new CGRect(bar.Frame.X, y, bar.Frame.Width, bar.Frame.Height);
				y += bar.Frame.Height;
			}

			if (_currentScreen != null)
				_currentScreen.Frame = embeddedView.Bounds;
		}

		/// <summary>
		/// Starts, once, the periodic check that reloads subprojects changed since they were read.
		/// </summary>
		void SetSubprojectsTimer()
		{
			if (subprojectsUpdater != null)
				return;
			subprojectsLastCheckTime = DateTime.Now;
			SetTimerTask();
		}

		#endregion

		#region Screens

		public void SwitchToTimelineScreen()
		{
			string viewName = AppDelegate.lang.ValueForKey("kView_Timeline");
			if (mppFile.Views.ContainsKey(viewName) && pvScreens.ContainsKey(viewName))
				SwitchToView(viewName, true, Tracking.SwitchViewTrigger.Ribbon);
			else
				ShowScreen(timelineScreen, true);
			SetRibbonTabNames(showTimelineTab: true);
		}

		/// <summary>
		/// Shows the report designer with the Design tab; reload refills it (a report was just
		/// opened or created), else it shows again as it was left.
		/// </summary>
		public void SwitchToReportDesignerScreen(bool reload)
		{
			ShowScreen(reportDesignerScreen, reload || _currentScreen != reportDesignerScreen);
			SetRibbonTabNames(showDesignTab: true);
		}

		/// <summary>
		/// Puts a screen that shows no view of the project (report designer, timeline) in the
		/// document's window.
		/// </summary>
		void ShowScreen(AbstractPVScreen screen, bool fill)
		{
			if (screen == null)
				return;
			if (_currentScreen != screen)
			{
				if (_currentScreen is INewScreen hidden)
					hidden.WillBeHide();
				_currentScreen?.RemoveFromSuperview();
				screen.Frame = embeddedView.Bounds;
				embeddedView.AddSubview(screen);
				_currentScreen = screen;
				if (screen is INewScreen shown)
					shown.WillBeVisible();
			}
			if (fill)
				FillChildScreen(screen);
			RefreshEnableDisableButtons();
		}

		#endregion

		#region Dialogs

		public void ShowTaskInfoDialog(Task task, bool isEditable = true)
		{
			if (task == null)
				return;
			var dialog = new TaskInfoDialog(task, this, isEditable);
			dialog.TaskWasChanged = () =>
			{
				ChangesWereMade = true;
				RefreshScreen(true);
			};
			dialog.showDialog();
		}

		public void ShowFormatBar(ViewData view, Task task)
		{
			if (task == null)
				return;
			var dialog = new FormatBarDialog(view, task, this);
			dialog.OkWasPressed = () =>
			{
				ChangesWereMade = true;
				RefreshScreen(false);
			};
			dialog.showDialog();
		}

		/// <summary>
		/// Opens the column definition for the column at columnIndex of the current table (a new
		/// column there in insertMode); true when the user pressed OK.
		/// </summary>
		public bool ShowColumnDefinition(int columnIndex, bool insertMode = false)
		{
			var dialog = new ColumnDefinitionWindow(this, columnIndex, insertMode);
			dialog.showDialog();
			if (dialog.OkWasPressed)
			{
				ChangesWereMade = true;
				if (!insertMode)
					RefreshScreen(true);
			}
			return dialog.OkWasPressed;
		}

		/// <summary>
		/// Asks for the values an interactive filter reads from the user; false when the user
		/// cancelled.
		/// </summary>
		public bool ShowFilterValuesDialogIfNcessary(Filter filter)
		{
			if (filter == null || !filter.IsInteractive)
				return true;
			return new FilterValues(mppFile, filter).ShowDialog();
		}

		/// <summary>
		/// The prompt a read-only licence gets on save as, tracked for the place it saves to
		/// (iCloud Drive when no cloud is named); retry runs once the user can edit.
		/// </summary>
		public void ShowEditorRequiredOrWhyUpgradeForSaveAs(bool dashboardMode, Action retry, string cloudName = null)
		{
			HTrack.Events triggerEvent;
			switch (cloudName?.ToLower())
			{
				case null: triggerEvent = HTrack.Events.HPM_WhyUpgrade_SaveAsiCloud_Backstage; break;
				case "drive365": triggerEvent = dashboardMode ? HTrack.Events.HPM_WhyUpgrade_SaveAsDrive365_Dashboard : HTrack.Events.HPM_WhyUpgrade_SaveAsDrive365_Backstage; break;
				case "dropbox": triggerEvent = HTrack.Events.HPM_WhyUpgrade_SaveAsDropbox_Backstage; break;
				case "box": triggerEvent = HTrack.Events.HPM_WhyUpgrade_SaveAsBox_Backstage; break;
				case "onedrive":
				case "onedrive(business)": triggerEvent = HTrack.Events.HPM_WhyUpgrade_SaveAsOneDrive_Backstage; break;
				case "googledrive": triggerEvent = HTrack.Events.HPM_WhyUpgrade_SaveAsGoogleDrive_Backstage; break;
				case "projectonline": triggerEvent = HTrack.Events.HPM_WhyUpgrade_SaveAsProjectOnline_Backstage; break;
				case "sharepoint": triggerEvent = HTrack.Events.HPM_WhyUpgrade_SaveAsSharePoint_Backstage; break;
				case "basecamp": triggerEvent = HTrack.Events.HPM_WhyUpgrade_SaveAsBaseCamp_Backstage; break;
				default: triggerEvent = HTrack.Events.HPM_WhyUpgrade_SaveAsComputer_Backstage; break;
			}
			AppDelegate.Instance.ShowEditorRequiredOrGetStartedDialog(triggerEvent, retry);
		}

		#endregion

		/// <summary>
		/// Adds the cloud folder the project was just saved to to the recent folders.
		/// </summary>
		void CreateCloudRecentFolder(string folderName, string folderPath, bool isDefaultLocation)
		{
			AppDelegate.AddRecentFolder(new RecentFolderItem
			{
				FolderName = folderName,
				FolderPath = folderPath,
				CloudName = fileLocation?.cloudConsumer?.ToLower(),
				IsFromCloud = true,
				IsDefaultLocation = isDefaultLocation
			});
		}
	}
}
