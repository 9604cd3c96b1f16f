/*
 * Builds the ribbon popover that starts a new visual report as blank, table or chart. AwakeFromNib
 * gives each button a localized title, an image scaled to 24 by 30 points, a click handler, a lock
 * state, a ribbon identity and the current Document. Each click handler records the click and then
 * stops if there is no document or the visual report feature is not allowed. Otherwise it closes
 * the report designer's fields panel and opens a ReportNameDialog. The matching controller method
 * creates the report only when that dialog reports OK. UpdateRibbonAndLeftView then moves the
 * document to the report designer screen and renames the ribbon tabs.
 */
using Foundation;

using System;
using System.Linq;

using AppKit;
using static ValdeTra.src.util.RibbonButtonItemsManager;
using ObjCRuntime;
using static ValdeTra.src.support.Tracking.Tracking;

using Velvario.ProjectMac.VelvarioTracking;


namespace Velvario.ProjectMac.PopoversRibbon
{
    [Register("NewVisualReportPopover")]
    public class NewVisualReportPopover : NSView
    {
        /// <summary>
        /// Document this popover acts on, assigned from outside the class. The click handlers read
        /// it at click time and return early when it is null. AwakeFromNib copies its value at wake
        /// time into each button's ParentDocument, so a later assignment is not passed on to the
        /// buttons.
        /// </summary>
        public MyDocument Document;
        #region Constructors

        // Called when created from unmanaged code
        public NewVisualReportPopover(NativeHandle handle) : base(handle)
        {
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public NewVisualReportPopover(NSCoder coder) : base(coder)
        {
        }
        #endregion

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            //new report blank
            newTableReportBtn.Title = MyDocument.GetRibbonItemText("kReports_New_Report_Table");
            newTableReportBtn.Image = MacUtils.loadImageFromBundle("Images/VisualReports/NewTableReport.png");
            newTableReportBtn.Activated += NewTableReportBtn_Activated;

            //new report chart
            newChartReportBtn.Title = MyDocument.GetRibbonItemText("kReports_New_Report_Chart");
            newChartReportBtn.Image = MacUtils.loadImageFromBundle("Images/VisualReports/NewChartReport.png");
            newChartReportBtn.Activated += NewChartReportBtn_Activated; ;

            newBlankReportBtn.Title = MyDocument.GetRibbonItemText("kReports_New_Report_Blank");
            newBlankReportBtn.Image = MacUtils.loadImageFromBundle("Images/VisualReports/NewBlankReport.png");
            newBlankReportBtn.Activated += NewBlankReportBtn_Activated;

            // Resizing must follow the image assignments above, because Size is set on the NSImage
            // instances just given to the buttons; all three share this one 24 x 30 size.
            CoreGraphics.CGSize buttonSize = new CoreGraphics.CGSize(24, 30);
            newBlankReportBtn.Image.Size = buttonSize;
            newTableReportBtn.Image.Size = buttonSize;
            newChartReportBtn.Image.Size = buttonSize;
            // Lock state is computed once here; calling SetLocksForButtons again recomputes it
            // from the current license mode and sign-in state.
            SetLocksForButtons();
            newBlankReportBtn.ParentDocument = Document;
            newTableReportBtn.ParentDocument = Document;
            newChartReportBtn.ParentDocument = Document;
            
            newBlankReportBtn.IsRibbonFunctionality = true;
            newBlankReportBtn.ButtonTypeProperty = RibbonButtonItemType.newBlankReport;
            newTableReportBtn.IsRibbonFunctionality = true;
            newTableReportBtn.ButtonTypeProperty = RibbonButtonItemType.newTableReport;
            newChartReportBtn.IsRibbonFunctionality = true;
            newChartReportBtn.ButtonTypeProperty = RibbonButtonItemType.newChartReport;
            
        }

        void NewBlankReportBtn_Activated(object sender, EventArgs e)
        {
            // Tracking runs before the checks, so a click is recorded even when the handler then
            // returns without opening the dialog.
            Track_ClickFromRibbon(ValdeTra.src.support.Tracking.Tracking.RibbonButtons.NewBlankReport);
            HTrack.TrackEvent(HTrack.Events.HPM_VR_Ribbon_NewBlank);

            if (Document == null) { return; }
            if (!AppDelegate.CanUseVisualReportFeature(Document))
            {
                return;
            } 
            Document?.ReportDesigner?.CloseFieldsPanel();

            // The report is created only inside the OK callback; if the dialog closes without
            // raising OkButtonClick, nothing is created and the ribbon is left as it is.
            ReportNameDialog windro = new ReportNameDialog(Document);
            windro.OkButtonClick += (reportName) =>
            {                
                Document.ReportDesigner?.Controller.NewReportBlank(reportName);
                UpdateRibbonAndLeftView();                
            };
            windro.ShowDialog();
        }

        void NewTableReportBtn_Activated(object sender, EventArgs e)
        {
            Track_ClickFromRibbon(ValdeTra.src.support.Tracking.Tracking.RibbonButtons.NewTableReport);
            HTrack.TrackEvent(HTrack.Events.HPM_VR_Ribbon_NewBlankTable);

            if (Document == null) { return; }
            if (!AppDelegate.CanUseVisualReportFeature(Document))
            {
                return;
            } 
            Document?.ReportDesigner?.CloseFieldsPanel();

            ReportNameDialog windro = new ReportNameDialog(Document);
            windro.OkButtonClick += (reportName) =>
            {
                Document?.ReportDesigner?.CloseFieldsPanel();
                // Same flow as the blank handler, except that the fields panel is closed again
                // inside the callback, right before the table report is created.
                Document.ReportDesigner?.Controller.NewReportTable(reportName);
                UpdateRibbonAndLeftView();                
            };
            windro.ShowDialog();
        }

        void NewChartReportBtn_Activated(object sender, EventArgs e)
        {
            Track_ClickFromRibbon(ValdeTra.src.support.Tracking.Tracking.RibbonButtons.NewChartReport);
            HTrack.TrackEvent(HTrack.Events.HPM_VR_Ribbon_NewBlankChart);

            if (Document == null) { return; }
            if (!AppDelegate.CanUseVisualReportFeature(Document))
            {
                return;
            } 
            Document?.ReportDesigner?.CloseFieldsPanel();
            // Same sequence as the blank handler; only the tracking events differ, and OK calls
            // NewReportChart.
            ReportNameDialog windro = new ReportNameDialog(Document);
            windro.OkButtonClick += (reportName) =>
            {
                Document.ReportDesigner?.Controller.NewReportChart(reportName);
                UpdateRibbonAndLeftView();                
            };

            windro.ShowDialog();            
        }

        public void SetLocksForButtons()
        {
            // Example: a LicenseMode other than EDIT with no logged-in user gives true, and all
            // three buttons show a lock. EDIT mode or a logged-in user gives false, and the locks
            // go away.
            bool showLock = (AppDelegate.LicenseMode != LicenseModeEnum.EDIT) && !UPSHelper.Instance.IsLoggedIn();
            newBlankReportBtn.ShowLock = showLock;
            newTableReportBtn.ShowLock = showLock;
            newChartReportBtn.ShowLock = showLock;
        }

        /// <summary>
        /// Runs after a report is created. The switch to the report designer screen comes first,
        /// then the ribbon tab names are set, and both calls are skipped when Document is null.
        /// </summary>
        public void UpdateRibbonAndLeftView()
        {
            Document?.SwitchToReportDesignerScreen(true);
            Document?.SetRibbonTabNames();
        }

        [Outlet]
        LockableButton newBlankReportBtn { get; set; }

        [Outlet]
        LockableButton newChartReportBtn { get; set; }

        [Outlet]
        LockableButton newTableReportBtn { get; set; }

        /// <summary>
        /// Disposes each button outlet that is set and clears the reference, so a repeated call
        /// finds null and does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (newBlankReportBtn != null)
            {
                newBlankReportBtn.Dispose();
                newBlankReportBtn = null;
            }

            if (newChartReportBtn != null)
            {
                newChartReportBtn.Dispose();
                newChartReportBtn = null;
            }

            if (newTableReportBtn != null)
            {
                newTableReportBtn.Dispose();
                newTableReportBtn = null;
            }
        }
    }
}
