/*
 * Ribbon popover gathering the document's export actions: Excel, image, XML, PDF, project file,
 * dashboard and personal calendar. AwakeFromNib sets titles, images and click handlers. Each
 * handler records the ribbon click and hands off to the matching document export method, except
 * the calendar one, which may stop at a business plan upgrade prompt and otherwise opens the
 * calendar export dialog. RefreshButtonStates enables each button from the current screen's
 * disabled list and the file kind. SetLocksForButtons decides which buttons show a lock from the
 * license mode, sign-in state and business plan.
 */
using System;
using Foundation;
using AppKit;
using ObjCRuntime;
using Velvario.ProjectMac.Dialogs.ExportToMyCalendar;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;

namespace Velvario.ProjectMac.PopoversRibbon
{
	[Register("ExportPopover")]
	public class ExportPopover : NSView
	{
		public ExportPopover(NativeHandle handle) : base(handle) { Initialize(); }

		[Export("initWithCoder:")]
		public ExportPopover(NSCoder coder) : base(coder) { Initialize(); }

		#region Properties
		[Outlet]
		MyDocument document { get; set; }

		[Outlet]
		LockableButton exportDashboardButton { get; set; }
		[Outlet]
		LockableButton exportToExcelButton { get; set; }
		[Outlet]
		LockableButton exportToImageButton { get; set; }
		[Outlet]
		LockableButton exportToMPPButton { get; set; }
		[Outlet]
		LockableButton exportToPDFButton { get; set; }
		[Outlet]
		LockableButton exportToXMLButton { get; set; }
		[Outlet]
		LockableButton exportMyCalendar { get; set; }

		#endregion

		private void Initialize()
		{
		}

		#region Overrides

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			// In the viewer build the popover is cut to two thirds of its height; for example, 300
			// points becomes 200. Multiplying before dividing keeps the fraction exact for the
			// floating point height.
			if (AppDelegate.IsProjectViewer)
			{
				Frame = new CoreGraphics.CGRect(Frame.X, Frame.Y, Frame.Width, Frame.Height * 2 / 3);
			}

			exportToExcelButton.Title = MyDocument.GetRibbonItemText("kFile_ExportToExcel", 15);
			exportToImageButton.Title = MyDocument.GetRibbonItemText("kFile_ExportToImage", 15);
			exportToXMLButton.Title = MyDocument.GetRibbonItemText("kFile_ExportToXML", 15);
			exportToPDFButton.Title = MyDocument.GetRibbonItemText("kFile_ExportToPDF", 15);
			exportToMPPButton.Title = MyDocument.GetRibbonItemText("kFile_ExportToMPP", 15);
			exportDashboardButton.Title = MyDocument.GetRibbonItemText("kFile_ExportDashboard", 15);
			exportMyCalendar.Title = MyDocument.GetRibbonItemText("kFile_ExportToCalendar", 15);
			exportToExcelButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Team/ExportExcel.png");
			exportToImageButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Team/ExportImage.png");
			exportToXMLButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Team/ExportXml.png");
			exportToPDFButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Team/ExportDashboard.png");
			exportToMPPButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Team/ExportFile.png");
			exportDashboardButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Team/ExportDashboard.png");
			exportMyCalendar.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Team/ExportToMyCalendar.png");

			exportToExcelButton.Activated += delegate
			{
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.MS_Export_Excel);
				document.ExportToExcel();
			};

			exportToXMLButton.Activated += delegate
			{
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.MS_Export_XML);
				document.ExportToXML();
			};

			exportToMPPButton.Activated += delegate
			{

				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.MS_Export_MPP);
				document.ExportToMPP();
			};

			exportDashboardButton.Activated += delegate
			{

				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.MS_Export_Dashboard);
				document.ExportDashboard();
			};

			exportToPDFButton.Activated += delegate
			{
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.MS_Export_PDF);
				document.ExportToPDF();
			};

			exportToImageButton.Activated += delegate
			{
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.MS_Export_Image);
				document.ExportToImage();
			};

			exportMyCalendar.Activated += delegate
			{
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.MS_Export_Calendar);
				// When the upgrade prompt is shown the click ends there and no dialog opens.
				if (AppDelegate.Instance.ShowBusinessPlanUpgrade(HTrack.Events.HPM_WhyUpgrade_ExportCalendar_Ribbon))
				{
					return;
				}

				// A new dialog controller, bound to this document, is built on every click.
				ExportToMyCalendarDialogController exportToMyCalendarDialogController = new ExportToMyCalendarDialogController(document);
				exportToMyCalendarDialogController.ShowDialog();
			};
		}

		#endregion

		#region Custom Actions

		/// <summary>
		/// Needs the current screen and the project file to be loaded, since both are read without
		/// null checks.
		/// </summary>
		public void RefreshButtonStates()
		{
			//Refresh button colors.
			SetEnabledCollor(exportToPDFButton);
			SetEnabledCollor(exportToExcelButton);
			SetEnabledCollor(exportToXMLButton);
			SetEnabledCollor(exportDashboardButton);
			SetEnabledCollor(exportToMPPButton);
			SetEnabledCollor(exportToImageButton);
			SetEnabledCollor(exportMyCalendar);

			// Each flag is true only when the current screen lists that button as disabled; a null
			// list makes every flag false through the ?? fallback.
			bool exportToPdfDisabled = document.CurrentScreen.DisableButtons?.Contains(RibbonButtonEnum.ExportToPDF) ?? false;
			bool exportToXmlDisabled = document.CurrentScreen.DisableButtons?.Contains(RibbonButtonEnum.ExportToXML) ?? false;
			bool exportToImageDisabled = document.CurrentScreen.DisableButtons?.Contains(RibbonButtonEnum.ExportToImage) ?? false;
			bool exportDashboardDisabled = document.CurrentScreen.DisableButtons?.Contains(RibbonButtonEnum.ExportDashboard) ?? false;
			bool exportToMppDisabled = document.CurrentScreen.DisableButtons?.Contains(RibbonButtonEnum.ExportToMPP) ?? false;
			bool exportToMyCalendarDisabled = document.CurrentScreen.DisableButtons?.Contains(RibbonButtonEnum.ExportToMyCalendar) ?? false;

			// Excel export is not checked against the screen's disabled list and is always enabled
			// here.
			exportToExcelButton.Enabled = true;
			exportToPDFButton.Enabled = !exportToPdfDisabled;
			exportToXMLButton.Enabled = !exportToXmlDisabled;
			// Dashboard and project file exports exclude each other: a dashboard file can only
			// export as a dashboard, and any other file only as a project file.
			exportDashboardButton.Enabled = !exportDashboardDisabled && document.mppFile.IsDashboardFile;
			exportToMPPButton.Enabled = !exportToMppDisabled && !document.mppFile.IsDashboardFile;
			exportToImageButton.Enabled = !exportToImageDisabled;
			exportMyCalendar.Enabled = !exportToMyCalendarDisabled;
			// This follows the assignment above, so the calendar button's final Enabled state is
			// HPPMode alone; the button is also hidden outside that mode.
			exportMyCalendar.Enabled = AppDelegate.HPPMode;
			exportMyCalendar.Hidden = !AppDelegate.HPPMode;
		}

		/// <summary>
		/// Dims a button to half opacity when it is disabled and shows it fully opaque otherwise;
		/// WantsLayer is turned on first so the view has a layer whose opacity can be set.
		/// </summary>
		private void SetEnabledCollor(LockableButton button)
		{
			button.WantsLayer = true;
			button.Layer.Opacity = button.Enabled ? 1.0f : 0.5f;
		}

		public void SetLocksForButtons()
		{
			// The six file export buttons share one rule: locked when the license mode is not EDIT
			// and the user is not logged in.
			exportToPDFButton.ShowLock = AppDelegate.LicenseMode != LicenseModeEnum.EDIT && !UPSHelper.Instance.IsLoggedIn();
			exportToMPPButton.ShowLock = AppDelegate.LicenseMode != LicenseModeEnum.EDIT && !UPSHelper.Instance.IsLoggedIn();
			exportToExcelButton.ShowLock = AppDelegate.LicenseMode != LicenseModeEnum.EDIT && !UPSHelper.Instance.IsLoggedIn();
			exportToXMLButton.ShowLock = AppDelegate.LicenseMode != LicenseModeEnum.EDIT && !UPSHelper.Instance.IsLoggedIn();
			exportToImageButton.ShowLock = AppDelegate.LicenseMode != LicenseModeEnum.EDIT && !UPSHelper.Instance.IsLoggedIn();
			exportDashboardButton.ShowLock = AppDelegate.LicenseMode != LicenseModeEnum.EDIT && !UPSHelper.Instance.IsLoggedIn();
			// The calendar lock depends on business access instead; it shows only when business
			// subscription mode is off and no active business plan is found.
			exportMyCalendar.ShowLock = !AppDelegate.BusinessSubscriptionMode && !UPSHelper.Instance.IsActiveBusinessPlan();
		}
		#endregion

		/// <summary>
		/// Disposes each outlet that is still set, the document included, and clears it, so a
		/// second call does nothing.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (document != null)
			{
				document.Dispose();
				document = null;
			}

			if (exportDashboardButton != null)
			{
				exportDashboardButton.Dispose();
				exportDashboardButton = null;
			}

			if (exportToExcelButton != null)
			{
				exportToExcelButton.Dispose();
				exportToExcelButton = null;
			}

			if (exportToImageButton != null)
			{
				exportToImageButton.Dispose();
				exportToImageButton = null;
			}

			if (exportToMPPButton != null)
			{
				exportToMPPButton.Dispose();
				exportToMPPButton = null;
			}

			if (exportToPDFButton != null)
			{
				exportToPDFButton.Dispose();
				exportToPDFButton = null;
			}

			if (exportToXMLButton != null)
			{
				exportToXMLButton.Dispose();
				exportToXMLButton = null;
			}

			if (exportMyCalendar != null)
			{
				exportMyCalendar.Dispose();
				exportMyCalendar = null;
			}
		}
	}
}
