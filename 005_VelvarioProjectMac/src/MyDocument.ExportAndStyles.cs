/*
 * Starts a collaborative task-update session, exports the project in several formats, links the
 * Gantt style buttons to bar colors, applies text styles to selected grid rows or cells, and
 * enables toolbar buttons for the active screen. Most export methods follow one pattern. In
 * read-only license mode they show the editor-required dialog and pass themselves as the callback
 * to run again. Otherwise they check rights for the function and then take a path for the format.
 * The export paths share document state such as wasInSave, _excelStream, flagExport, PrintInfo and
 * mppFile.ActiveViewData.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;

using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Net.Sockets;
using System.Net.Mail;

using ValdeTra.Mpp;
using ValdeTra.src.support;
using ValdeTra.src.support.Tracking;

using Velvario.ProjectMac.PVScreens;

using Velvario.ProjectMac.ReportDesigner;

using Velvario.Crypto;
using JalveZo;
using Velvario.ProjectMac.Dialogs;
using Velvario.ProjectMac.Dialogs.ExportToExcel;

using CollaborationService.Shared;
using CollaborationService.Shared.Models;
using Velvario.KeyValueStore;
using VelvaRa;
using Velvario.ProjectMac.TimelineView;
using Velvario.ProjectMac.PVScreens.EnhancedCalendarView;
using Velvario.ProjectMac.CustomViews.CollaborationControls;
using Velvario.ProjectMac.CustomViews;
using Velvario.ProjectMac.Dialogs.Collaborative;
using Velvario.Views.Timeline;
using CylaNex;
using Velvario.ProjectMac.CustomViews.FontController;
using Velvario.WebViewCommunication;
using Velvario.TeamScheduling;
using ValdeTra;
using Microsoft.AppCenter.Analytics;
using Velvario.ProjectMac.VelvarioTracking;
using MPPPCL = ValdeTra;
using static ValdeTra.BitMatrix;
using Velvario.GlobalTemplate.Standard;
using static ValdeTra.Mpp.UndoRedo;
using System.Net.Http;
using AlveTra;
using AlveTra.Collaborative_Gantt_Chart;
using AlveTra.Screens;
using System.Runtime.CompilerServices;
using AlveTra.Common;
using System.Drawing;
using AlveTra.PseudoDrawing;
using System.Collections.Concurrent;
using Velvario.Graph.Mpp;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter;
using Exceptionless;
using Velvario.UI.ContextMenu;
using Velvario.EnhancedCalendarView;
using Velvario.EnhancedCalendar;
using CustomViews = Velvario.ProjectMac.CustomViews;
namespace Velvario.ProjectMac
{
	public partial class MyDocument : NSDocument, IRefreshableUPS
	{
		/// <summary>
		/// Stops with a sheet alert when no user email is known. The rights check runs only when
		/// collaborativeGanttChartScreen is set. Otherwise control continues to the session setup.
		/// </summary>
		public void SwitchToTaskUpdate()
		{
			if (UPSHelper.Instance.Email == null)
			{
				NSAlert nsAlert = new NSAlert();
				nsAlert.MessageText = CylaNex.Global.lang.ValueForKey("kCollaborate_NeedToBeSignedInTheApplication");
				nsAlert.RunSheetModal(WindowForSheet);
				return;
			}
			if (collaborativeGanttChartScreen != null && !CheckRightsForFunc(collaborativeGanttChartScreen.screenFunc))
			{
				return;
			}
			// These callbacks are reassigned on every call, before the first
			// RefreshUiForTaskUpdate(true), so the shared manager calls back into this document.
			CollaborationManager.Instance.ShowWarning = ShowWarningFromCollaborationProject;
			CollaborationManager.Instance.RefreshTaskUpdateUI = RefreshUiForTaskUpdate;
			CollaborationManager.Instance.OpenNewFile = OpenNewFile;
			CollaborationManager.Instance.RequestPassword = RequestPasswordForCollaborationProject;
			RefreshUiForTaskUpdate(true);

			ScreenControl screenControl = null;

			// One-time setup, guarded by the screen key. The Gantt Chart view data, looked up by
			// its localized name, is also stored under "Collaborative Gantt Chart", marked as in
			// collaboration and made the active view.
			if (!pvScreens.Keys.Contains("Collaborative Gantt Chart"))
			{
				ViewData coView = mppFile.Views[AppDelegate.lang.HPVDictionary["kView_Gantt_Chart"].ToString()];
				pvScreens.Add("Collaborative Gantt Chart", collaborativeGanttChartScreen);
				mppFile.Views["Collaborative Gantt Chart"] = coView;
				screenControl = collaborativeGanttChartScreen.GetScreenControl();

				screenControl.View = coView;
				screenControl.View.InCollaboration = true;
				screenControl.IsLower = false;
				var _collaborationInfoDialog = new CollaborationInfoDialog();
				// The info dialog, the auto-close dialog and the manager each get a delegate that
				// runs their work through this document's InvokeOnMainThread.
				_collaborationInfoDialog.InvokeOnMainThread = act => InvokeOnMainThread(act);
				TaskUpdateAutoCloseSessionDialogImpl taskUpdateAutoCloseSessionDialog = new TaskUpdateAutoCloseSessionDialogImpl();
				taskUpdateAutoCloseSessionDialog.InvokeOnMainThread = act => InvokeOnMainThread(act);
				CollaborationManager.Instance.InvokeOnMainThread = act => InvokeOnMainThread(act);
				CollaborationManager.Instance.Init(screenControl as CollaborativeGanttChart, _collaborationInfoControl, _collaborationInfoDialog, taskUpdateAutoCloseSessionDialog);
				mppFile.ActiveViewData = screenControl.View;
			}

			int timeout;
			try
			{
				// An unset key reads as 0. Both that case and a thrown exception fall back to 5.
				timeout = (int)NSUserDefaults.StandardUserDefaults.IntForKey("rTcTimeout");
			}
			catch
			{
				timeout = 5;
			}
			if (timeout == 0)
			{
				timeout = 5;
			}
			// The stored value is multiplied by 60 before it reaches Start. For example, an unset
			// key gives 0, which becomes 5, so 300 is passed.
			CollaborationManager.Instance.Start(mppFile, UPSHelper.Instance.Email, fileLocation.Id, timeout * 60);
			// Shows a single red "loading" entry in the online-users control before it is
			// refreshed and the collaborative screen is displayed.
			_collaborationInfoControl.NameAndColors = new List<NameAndColor>() { new NameAndColor() { Name = AppDelegate.lang.ValueForKey("kCollaborate_Loading..."), Color = AlveTra.PseudoDrawing.Color.Red } };

			_collaborationInfoControl.RefreshOnlineUsers();
			displayChildController("Collaborative Gantt Chart", embeddedView, false, Tracking.SwitchViewTrigger.BottomTabBar);

		}
		#region Show Dialogs
		/// <summary>
		/// Works only on screens that implement INewScreen, after the rights check and the
		/// protected-project check. Screen events are disabled while the find window is shown and
		/// re-enabled once showDialog returns.
		/// </summary>
		public void ShowReplaceDialog()
		{
			if (CurrentScreen is INewScreen)
			{
				if (!CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.replace))
					return;

				if (ShowProjectIsProtectedWarning())
					return;

				DisableScreenEvents();

				FindTaskWindow findTaskWindow = new FindTaskWindow(this, (INewScreen)CurrentScreen, false);
				findTaskWindow.showDialog();

				EnableScreenEvents();
			}
		}

		/// <summary>
		/// The tracking event depends on whether the backstage is open. The method passes itself to
		/// the dialog, so the export can run again from there.
		/// </summary>
		public void ExportToExcel()
		{
			if (AppDelegate.LicenseMode == LicenseModeEnum.READONLY)
			{
				HTrack.Events track = AppDelegate.BackstageOpen ? HTrack.Events.exporttoexcel_intro : HTrack.Events.exporttoexcel_intro_without_backstage;
				var appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;
				appDelegate.ShowEditorRequiredOrGetStartedDialog(track, ExportToExcel);
				return;
			}

			if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.exportToExcel))
			{
				var ext = "xlsx";
				NSSavePanel panel = NSSavePanel.SavePanel;
				panel.Title = GetRibbonText("kFile_ExportToExcel");
				panel.NameFieldStringValue = mppFile.ProjectHeader.ProjectTab;
				panel.AllowsOtherFileTypes = false;
				panel.AllowedFileTypes = new string[] { ext };

				// A cancelled panel or a missing URL ends the export before the dialog is created.
				if (panel.RunModal() == (int)NSModalResponse.OK && panel.Url != null)
				{
					DisableScreenEvents();
					ExportToExcelDialog exportToExcelDialog = new ExportToExcelDialog(mppFile);
					exportToExcelDialog.FinishWasPressed += stream =>
					{
						// The dialog's stream is stored for WriteToUrl to write out with the xlsx
						// type, which leaves the project's name as it is; the result is not used here.
						_excelStream = stream;
						wasInSave = true;
						var check = WriteToUrl(panel.Url, ext, out NSError error);
					};
					// EnableScreenEvents runs only after ShowDialog returns, so screen events stay
					// off while the Excel dialog is open.
					exportToExcelDialog.ShowDialog();
					EnableScreenEvents();
				}
			}
		}

		/// <summary>
		/// Exports through SaveAs with the "XML" type. Exceptions from SaveAs are shown through
		/// ErrorHandler instead of being passed to the caller.
		/// </summary>
		public void ExportToXML()
		{
			if (AppDelegate.LicenseMode == LicenseModeEnum.READONLY)
			{
				HTrack.Events track = AppDelegate.BackstageOpen ? HTrack.Events.exporttoxml_intro : HTrack.Events.exporttoxml_intro_without_backstage;
				var appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;
				appDelegate.ShowEditorRequiredOrGetStartedDialog(track, ExportToXML);
				return;
			}

			if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.exportToXML))
			{
				try
				{
					SaveAs("XML", GetRibbonText("kFile_ExportToXML"), false);
				}
				catch (Exception exception)
				{
					ErrorHandler.ShowError(nameof(MyDocument), "exportToXML", exception);
				}
			}
		}

		/// <summary>
		/// flagExport is set before SaveDocumentAs is called. That flag is the only thing that
		/// differs here from an ordinary Save As.
		/// </summary>
		public void ExportToMPP()
		{
			if (AppDelegate.LicenseMode == LicenseModeEnum.READONLY)
			{
				HTrack.Events track = AppDelegate.BackstageOpen ? HTrack.Events.exporttompp_intro : HTrack.Events.exporttompp_intro_without_backstage;
				var appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;
				appDelegate.ShowEditorRequiredOrGetStartedDialog(track, ExportToMPP);
				return;
			}

			if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.exportToMPP))
			{
				flagExport = true;
				SaveDocumentAs(this);
			}
		}

		/// <summary>
		/// Unlike the other exports, there is no read-only license check. The method runs the same
		/// XML SaveAs, with the same error tag, as ExportToXML.
		/// </summary>
		public void ExportDashboard()
		{
			if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.exportDashboard))
			{
				try
				{
					SaveAs("XML", GetRibbonText("kFile_ExportToXML"), false);
				}
				catch (Exception exception)
				{
					ErrorHandler.ShowError(nameof(MyDocument), "exportToXML", exception);
				}
			}
		}

		/// <summary>
		/// The report designer, the enhanced calendar and the timeline screens export themselves.
		/// Every other screen is printed into a PDF file through NSPrintOperation.
		/// </summary>
		public void ExportToPDF()
		{
			if (AppDelegate.LicenseMode == LicenseModeEnum.READONLY)
			{
				HTrack.Events track = AppDelegate.BackstageOpen ? HTrack.Events.exporttopdf_chart_intro : HTrack.Events.exporttopdf_chart_intro_without_backstage;
				var appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;
				appDelegate.ShowEditorRequiredOrGetStartedDialog(track, ExportToPDF);
				return;
			}

			if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.exportToPDF))
			{
				if (CurrentScreen is ReportDesignerScreen)
				{
					(CurrentScreen as ReportDesignerScreen).ExportToPdf();
					return;
				}
				if (CurrentScreen is EnhancedCalendarScreen)
				{
					(CurrentScreen as EnhancedCalendarScreen).ExportToPdf();
					return;
				}
				if (CurrentScreen is TimelineScreen)
				{
					(CurrentScreen as TimelineScreen).ExportToPdf();
					return;
				}
				// A throwaway print operation on an empty view only supplies a PrintInfo for
				// CurrentScreen.Print to lay out against.
				var temp = NSPrintOperation.FromView(new NSView());
				var printView = CurrentScreen.Print(temp.PrintInfo, this, false);
				// A null print view, or an NSPrintView without data, ends the export with an alert
				// posted to the main thread.
				if (printView == null || (printView is NSPrintView && (printView as NSPrintView).HasDataToPrint() == false))
				{
					InvokeOnMainThread(() =>
					{
						NSAlert nsAlert = new NSAlert();
						nsAlert.MessageText = (CylaNex.Global.lang.ValueForKey("kFRMMain_MessageNoDataPrint").Replace("\\n", "\n"));
						nsAlert.RunSheetModal(WindowForSheet);
					});
					return;
				}
				var printOperation = NSPrintOperation.FromView(printView, PrintInfo);
				var printInfo = printOperation.PrintInfo;
				// If either dimension is below the minimum, both dimensions are replaced. For
				// example, a 595 by 842 point page becomes 1041.25 by 1473.50 before landscape
				// orientation is applied.
				if (printInfo.PaperSize.Width < 1041.25 || printInfo.PaperSize.Height < 1473.50)
					printInfo.PaperSize = new CGSize(1041.25, 1473.50);
				printInfo.Orientation = NSPrintingOrientation.Landscape;
				// The save job disposition sends the output to the file the user names instead of
				// a printer, and the panel is hidden so the export runs without a print dialog.
				var savePanel = NSSavePanel.SavePanel;
				savePanel.Title = GetRibbonText("kFile_ExportToPDF");
				savePanel.NameFieldStringValue = mppFile.ProjectHeader.ProjectTab;
				savePanel.AllowedFileTypes = new[] { "pdf" };
				// Cancelling the panel, or getting no URL, returns before the job disposition or
				// the save URL is changed.
				if (savePanel.RunModal() != (nint)(int)NSModalResponse.OK || savePanel.Url == null)
					return;
				printInfo.JobDisposition = "NSPrintSaveJob";
				printInfo.Dictionary[new NSString("NSJobSavingURL")] = savePanel.Url;
				// Fit pagination on both axes scales the view onto the page instead of splitting
				// it across pages.
				printInfo.HorizontalPagination = NSPrintingPaginationMode.Fit;
				printInfo.VerticalPagination = NSPrintingPaginationMode.Fit;
				var pi = printInfo;
				// All four margins are set to 25 points through the chained assignment.
				pi.RightMargin = pi.LeftMargin = pi.TopMargin = pi.BottomMargin = 25;
				printInfo.HorizontallyCentered = true;
				printInfo.VerticallyCentered = true;
				printOperation.ShowsPrintPanel = false;
				// The export is recorded in the activity history only when the operation reports
				// success.
				if (printOperation.RunOperation())
				{
					mppFile.UserActivityHistory.AddExportToActivity("PDF");
				}
				return;
			}
		}

		/// <summary>
		/// The three self-exporting screens write their own PNG. Other screens go through SaveAs
		/// with the "PNG" type, with wasInSave set only for that call.
		/// </summary>
		public void ExportToImage()
		{
			if (AppDelegate.LicenseMode == LicenseModeEnum.READONLY)
			{
				HTrack.Events track = AppDelegate.BackstageOpen ? HTrack.Events.exporttoimage_chart_intro : HTrack.Events.exporttoimage_chart_intro_without_backstage;
				var appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;
				appDelegate.ShowEditorRequiredOrGetStartedDialog(track, ExportToImage);
				return;
			}

			if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.exportToImage))
			{
				if (CurrentScreen is ReportDesignerScreen)
				{
					(CurrentScreen as ReportDesignerScreen).ExportToPng();
					return;
				}
				if (CurrentScreen is EnhancedCalendarScreen)
				{
					(CurrentScreen as EnhancedCalendarScreen).ExportToPng();
					return;
				}
				if (CurrentScreen is TimelineScreen)
				{
					(CurrentScreen as TimelineScreen).ExportToPng();
					return;
				}
				// The image is no save of the project: its name stays.
				wasInSave = true;
				SaveAs("PNG", GetRibbonText("kFile_ExportToImage"), false);
				wasInSave = false;
			}

			// This runs after the rights check whether or not the check passed. The read-only
			// return and the three early returns skip it.
			if (CurrentScreen is NewResourceGraphScreen)
				(CurrentScreen as NewResourceGraphScreen).AfterPrint();
		}
		#endregion

		/// <summary>
		/// Each of the twelve style numbers has a scheduling button and a presentation button with
		/// the same handler. The handler passes the numbered SStyleButton color as the bar color
		/// and a fixed ARGB value as the link color. Handlers are added with +=, so calling this
		/// method again attaches them a second time.
		/// </summary>
		private void InitButtonsEventForGanttStyles()
		{
			schedullingStylesButton1.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton1, MPPColor.FromArgb(255, 38, 124, 211));
				};

			presentationStyleButton1.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton1, MPPColor.FromArgb(255, 38, 124, 211));
				};

			schedullingStylesButton2.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton2, MPPColor.FromArgb(255, 58, 22, 132));
				};

			presentationStyleButton2.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton2, MPPColor.FromArgb(255, 58, 22, 132));
				};

			schedullingStylesButton3.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton3, MPPColor.FromArgb(255, 25, 17, 73));
				};

			presentationStyleButton3.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton3, MPPColor.FromArgb(255, 25, 17, 73));
				};

			schedullingStylesButton4.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton4, MPPColor.FromArgb(255, 19, 64, 137));
				};

			presentationStyleButton4.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton4, MPPColor.FromArgb(255, 19, 64, 137));
				};

			schedullingStylesButton5.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton5, MPPColor.FromArgb(255, 76, 76, 76));
				};

			presentationStyleButton5.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton5, MPPColor.FromArgb(255, 76, 76, 76));
				};

			schedullingStylesButton6.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton6, MPPColor.FromArgb(255, 0, 88, 150));
				};

			presentationStyleButton6.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton6, MPPColor.FromArgb(255, 0, 88, 150));
				};

			schedullingStylesButton7.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton7, MPPColor.FromArgb(255, 26, 155, 185));
				};

			presentationStyleButton7.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton7, MPPColor.FromArgb(255, 26, 155, 185));
				};

			schedullingStylesButton8.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton8, MPPColor.FromArgb(255, 0, 67, 165));
				};

			presentationStyleButton8.Activated += (sender, e) =>
{
	SetBarColor(MPPColor.SStyleButton8, MPPColor.FromArgb(255, 0, 67, 165));
};

			schedullingStylesButton9.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton9, MPPColor.FromArgb(255, 0, 64, 143));
				};

			presentationStyleButton9.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton9, MPPColor.FromArgb(255, 0, 64, 143));
				};

			schedullingStylesButton10.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton10, MPPColor.FromArgb(255, 0, 61, 170));
				};

			presentationStyleButton10.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton10, MPPColor.FromArgb(255, 0, 61, 170));
				};

			schedullingStylesButton11.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton11, MPPColor.FromArgb(255, 207, 102, 0));
				};

			presentationStyleButton11.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton11, MPPColor.FromArgb(255, 207, 102, 0));
				};

			schedullingStylesButton12.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton12, MPPColor.FromArgb(255, 0, 87, 126));
				};

			presentationStyleButton12.Activated += (sender, e) =>
				{
					SetBarColor(MPPColor.SStyleButton12, MPPColor.FromArgb(255, 0, 87, 126));
				};
		}

		/// <summary>
		/// Finds the bar style named "Task", in English or in the localized text. It packs the link
		/// color into Middle_Color, calls SetLinksColor on every task in the active view, and then
		/// writes the bar color.
		/// </summary>
		private void SetBarColor(MPPColor colorBar, MPPColor colorLink)
		{
			if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.setBarColor))
			{
				var item = mppFile.ActiveViewData.BarStyles.OfType<BarStyleGanttChart>().FirstOrDefault(item2 => item2.Style_Name == "Task" || item2.Style_Name == CylaNex.Global.lang.ValueForKey("kFRMTableMore_Task"));
				if (item != null)
				{
					// Packing puts alpha in the top byte, then blue, green and red. For example,
					// (255, 38, 124, 211) becomes 0xFFD37C26. SetLinksColor is called while this
					// link value is in place.
					item.Middle_Color = (colorLink.A << 24) | (colorLink.B << 16) | (colorLink.G << 8) | colorLink.R;

					foreach (Task task in mppFile.ActiveViewData.AllTasks)
						task.SetLinksColor(mppFile, mppFile.ActiveViewData.Name);

					// The bar color replaces the link value only after every task has been
					// processed. The refresh below runs even when no Task style was found.
					item.Middle_Color = (colorBar.A << 24) | (colorBar.B << 16) | (colorBar.G << 8) | colorBar.R;
				}

				RefreshScreen(false);
			}
		}

		/// <summary>
		/// Registers one Style undo action before any change. A row selection takes precedence over
		/// a cell selection, and a cell selection is used only when no row is selected. Indexes at
		/// or past gridContent.Count are skipped.
		/// </summary>
		public void SetTextStyle(AbstractPVScreen screen, TextStyleEx ex)
		{
			mppFile.undoManager.RegisterAction(ActionType.Style, null, ClassType.None, 65535, null);
			Format format;
			Task task;
			GridView gridView = screen.gridView;
			var selectedRows = gridView.GetSelectedRows();
			if (selectedRows != null && selectedRows.Count > 0)
			{
				foreach (int i in selectedRows)
				{
					if (i < gridView.gridContent.Count)
					{
						task = (Task)gridView.gridContent[i][0].mppItem;
						if (task != null)
						{
							// Each task keeps one Format per view name. A missing Format is
							// created and stored before use.
							if (task.Styles.Contains(mppFile.ActiveViewData.Name))
								format = task.Styles[mppFile.ActiveViewData.Name] as Format;
							else
							{
								format = new Format();
								task.Styles.Add(mppFile.ActiveViewData.Name, format);
							}
							// For a selected row, all earlier text styles of the task in this view
							// are cleared and replaced by one entry under key 65535.
							format.HasTextStyles = true;
							format.TextStyles.Clear();
							format.TextStyles.Add(65535, ex);
						}
					}
				}
			}
			else
			{
				var selectedCells = gridView.GetSelectedCells();
				if (selectedCells != null && selectedCells.Count > 0)
				{
					foreach (Coord coord in selectedCells)
					{
						if (coord.row < gridView.gridContent.Count)
						{
							var z = gridView.gridContent[coord.row][coord.col];
							// For a cell, the style is keyed by the cell's field type, so other
							// fields keep their own styles.
							var f = z.fieldType;
							task = (Task)z.mppItem;
							if (task != null)
							{
								if (task.Styles.Contains(mppFile.ActiveViewData.Name))
									format = task.Styles[mppFile.ActiveViewData.Name] as Format;
								else
								{
									format = new Format();
									task.Styles.Add(mppFile.ActiveViewData.Name, format);
								}
								format.HasTextStyles = true;
								// Replaces an existing entry for this field type, or adds one if
								// none exists.
								if (format.TextStyles.Contains(f))
									format.TextStyles[f] = ex;
								else format.TextStyles.Add(f, ex);
							}
						}
					}
				}
			}

			RefreshScreen(false);
		}

		/// <summary>
		/// The basic editing buttons are always enabled. The font and bar controls are enabled only
		/// when the Gantt chart screen is current.
		/// </summary>
		private void RefreshEnableButtonsForTasks()
		{
			insertTaskButton.Enabled =
				deleteTaskButton.Enabled =
				indentButton.Enabled =
				outdentButton.Enabled =
				copyButton.Enabled =
				cutButton.Enabled = true;
			fontControler.Enabled = CurrentScreen == GanttChartScreen;
			barButton.Enabled = CurrentScreen == GanttChartScreen;

			if (CurrentScreen.SelectedItems != null)
			{
				// The link and unlink buttons use |=, so this method only turns them on and never
				// turns them off. Link needs exactly two selected items, unlink at least one.
				linkButton.Enabled |= CurrentScreen.SelectedItems.Count == 2;
				unlinkButton.Enabled |= CurrentScreen.SelectedItems.Count > 0;
			}
		}

		//resources
		private void RefreshEnableButtonsForResources()
		{
			// Every resource-editing button, plus copy and cut, is enabled without any condition.
			assignDownTriangle.Enabled = assignResourcesButton.Enabled = addMemberButton.Enabled = deleteResourceButton.Enabled = copyButton.Enabled = cutButton.Enabled = true;
		}
	}
}
