/*
 * Shows a modal list of visual reports for the document's project file, mixing built-in presets
 * with reports saved in the file, and hands the chosen definition to a callback. Show creates the
 * dialog, sets OkButtonActivated and runs ShowDialog. Loading the window triggers WindowDidLoad,
 * which fills and sorts the list, localizes the buttons and wires events. OK or a double-click
 * stores the selected definition, runs the callback and closes the window. The close notification
 * stops the modal loop so ShowDialog returns and Show disposes the dialog.
 */
using System;
using System.Diagnostics;
using System.Linq;
using AppKit;
using Foundation;
using ObjCRuntime;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using CylaNex.Presets.Reports;
using CylaNex.SharedModels.Models.ReportDefinition;
using Velvario.ProjectMac.VelvarioTracking;
using Tracking = ValdeTra.src.support.Tracking.Tracking;
using SolroTro.Funks;

namespace Velvario.ProjectMac {
    [Register("VisualReportsDialog")]
    public class VisualReportsDialog : NSWindowController, IAttachedMpp {
        /// <summary>
        /// Set by Show and run after the user confirms, before the window closes.
        /// </summary>
        public Action OkButtonActivated;

        /// <summary>
        /// Null until a row is confirmed; a confirmation with no valid selection leaves it
        /// unchanged, which the callback in Show treats as nothing to open.
        /// </summary>
        public ReportDefinition ReportDefinition { get; private set; }

        /// <summary>
        /// File which is used for creating reports.
        /// </summary>
        public MPPFile MppFile { get; }

        MyDocument _document;

        /// <summary>
        /// Starts empty so selection and click handlers see no rows before SetReports fills it. The
        /// same array backs the data source and the table delegate, so a table row index is also an
        /// index into it.
        /// </summary>
        Item[] _items = new Item[0];

        #region Constructors

        VisualReportsDialog() : base("VisualReportsDialog") {
        }

        /// <summary>
        /// The constructor used by Show; the other constructors leave _document and MppFile unset.
        /// </summary>
        VisualReportsDialog(MyDocument document) : base("VisualReportsDialog") {
            _document = document;

            MppFile = document.mppFile;
        }

        // Called when created from unmanaged code
        VisualReportsDialog(NativeHandle handle) : base(handle) {
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        VisualReportsDialog(NSCoder coder) : base(coder) {
        }
        #endregion

        public override void WindowDidLoad() {
            base.WindowDidLoad();
            Tracking.Track_DialogOpened(GetType().Name);

            // Covers the content view's frame and stays active whether or not the window is key.
            NSTrackingArea trackingArea = new NSTrackingArea(
                Window.ContentView.Frame,
                NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.CursorUpdate | NSTrackingAreaOptions.ActiveAlways,
                Window.ContentView,
                null);
            Window.ContentView.AddTrackingArea(trackingArea);

            // Runs after the window has loaded, when the outlets used here are connected.
            SetReports();
            SetLanguage();
            SetEvents();
        }
        
        private void SetReports() {
            var reports = new System.Collections.Generic.List<Item>();

            // Each preset is built from the current file and labeled with its localized name,
            // which becomes its ReportName.
            var presets = new[] {
                new Item(
                        BurndownReportPreset.Build(MppFile),
                        MyDocument.GetRibbonText("Report_Preset_Burndown"), true),
                new Item(
                        CriticalTasksReportPreset.Build(MppFile),
                        MyDocument.GetRibbonText("Report_Preset_CriticalTask"), true),
                new Item(
                        ProjectGoalsReportPreset.Build(MppFile),
                        MyDocument.GetRibbonText("Report_Preset_Project_Goals"), true),
                new Item(
                        ResourceOverviewReportPreset.Build(MppFile),
                        MyDocument.GetRibbonText("Report_Preset_Resource_Overview"), true),
                new Item(
                        SCurveReportPreset.Build(MppFile),
                        MyDocument.GetRibbonText("Report_Preset_SCurve"), true),
                new Item(
                        TaskCostOverviewReportPreset.Build(MppFile),
                        MyDocument.GetRibbonText("Report_Preset_Task_Cost_Overview"), true),
                new Item(
                        UpcomingTasksReportPreset.Build(MppFile),
                        MyDocument.GetRibbonText("Report_Preset_Upcoming_Tasks"), true),
                new Item(
                        MilestoneReportPreset.Build(MppFile),
                        MyDocument.GetRibbonText("Report_Preset_Milestone"), true),
                new Item(
                        LateTasksReportPreset.Build(MppFile),
                        MyDocument.GetRibbonText("Report_Preset_LateTasks"), true),
                new Item(
                        ProjectStatusReportPreset.Build(MppFile),
                        MyDocument.GetRibbonText("Report_Preset_Project_Status"), true)
            };

            for (var i = 0; i < presets.Length; i++) {
                var item = presets[i];
                // Matching is by title against the preset's localized name, not by Guid.
                var found = MppFile.VisualReports.FirstOrDefault(vr => vr.Title == item.ReportName);

                //Determine if there are any reports existing with the same value from preset. If there are than add a "(Default)" suffix.
                if (found != null) {
                    // A saved report identical to the preset takes its place in the list. A saved
                    // report with the same title but different values keeps its name, and the
                    // preset gets the localized kDefault text in parentheses, so a changed saved
                    // Burndown report yields both Burndown and Burndown with that suffix.
                    if (found.HaveTheSameValues(item.ReportDefinition)) {
                        continue;
                    }

                    item.ReportName += " (" + MppFile.Lang.ValueForKey("kDefault") + ")";
                }

                reports.Add(item);
            }

            // Every saved report is listed, including those that replaced or renamed a preset.
            foreach (var report in MppFile.VisualReports) {
                var item = new Item(report, report.Title);

                reports.Add(item);
            }

            // Sorting by name mixes presets and saved reports alphabetically; OrderBy is stable,
            // so equal names keep insertion order.
            _items = reports.OrderBy(item => item.ReportName).ToArray();

            var dataSource = new VisualReportsDataSource(_items);
            listView.DataSource = dataSource;

            var visualReportTableViewDelegate = new VisualReportTableViewDelegate(_items);
            listView.Delegate = visualReportTableViewDelegate;

            listView.ReloadData();
            SelectCorrectReportFromList();
        }

        private void SelectCorrectReportFromList() {
            if (_items.Length == 0) {
                return;
            }

            // Outside the report designer screen the first row is preselected. Inside it, the row
            // named like the open report is chosen, falling back to the first row when no name
            // matches or the title is empty.
            if (!_document.IsCurrentScreenReportDesign()) {

                //select first report
                listView.SelectRow(0, false);
                return;
            }

            // A missing designer or controller yields a null name, which skips the search.
            var name = _document.ReportDesigner?.Controller?.Report.Title;
            if (!String.IsNullOrEmpty(name)) {
                try {
                    int i = 0;
                    // The first item whose name equals the title wins, so with duplicate names the
                    // earliest in sorted order is selected.
                    foreach (var item in _items) {
                        if (item.ReportName == name) {
                            listView.SelectRow(i, false);
                            return;
                        }

                        i++;
                    }
                } catch {
                }
            }

            //select first report
            listView.SelectRow(0, false);
        }

        private void SetEvents() {
            listView.DoubleClick += ListView_DoubleClick;

            cancelButton.Activated += (s, e) => Close();
            helpButton.Activated += HelpButtonClick;
            okButton.Activated += OkButtonClick;
        }

        private void ListView_DoubleClick(object sender, EventArgs e) {
            var selectedIndex = listView.SelectedRow;

            // SelectedRow is -1 when nothing is selected, so the bounds check ignores such
            // double-clicks; unlike OK, this path records no preset usage.
            if (selectedIndex >= 0 && selectedIndex < _items.Length) {
                var item = _items[selectedIndex];

                ReportDefinition = item.ReportDefinition;
                InvokeOkButtonActivated();
            }
        }

        private void HelpButtonClick(object sender, EventArgs e) {
            MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(397));
        }

        private void OkButtonClick(object sender, EventArgs e) {
            // With no valid selection the callback still runs and the window still closes, leaving
            // ReportDefinition as it was.
            var selectedIndex = listView.SelectedRow;
            if (selectedIndex >= 0 && selectedIndex < _items.Length) {
                var item = _items[selectedIndex];
                if (item != null) {
                    TrackPresetsUsage(item);
                    ReportDefinition = item.ReportDefinition;
                }
            }

            InvokeOkButtonActivated();
        }

        /// <summary>
        /// The callback runs before Close, while the modal session is still active; Close then
        /// raises windowWillClose, which ends the modal loop.
        /// </summary>
        private void InvokeOkButtonActivated() {
            if (OkButtonActivated != null) {
                OkButtonActivated();
            }

            Close();
        }

        private void SetLanguage() {
            Window.Title = MyDocument.GetRibbonItemText("kReports", 15);
            helpButton.Title = MyDocument.GetRibbonItemText("kHelp", 15);
            okButton.Title = MyDocument.GetRibbonItemText("kOK", 15);
            cancelButton.Title = MyDocument.GetRibbonItemText("kCancel", 15);
        }

        public void ShowDialog() {
            // Without the right for visual reports this returns before the window is centered or
            // the modal loop started.
            if (!_document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.visualReports)) {
                return;
            }

            Window.Center();

            // Blocks until StopModal is called from WindowWillClose, after which the window is
            // hidden.
            NSApplication.SharedApplication.RunModalForWindow(Window);
            Window.OrderOut(this);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification n) {
            // Ends the modal session started in ShowDialog whenever the window closes, including
            // through the cancel button.
            NSApplication.SharedApplication.StopModal();
        }

        private void TrackPresetsUsage(Item item) {
            if (item == null) {
                return;
            }

            // Only preset rows are tracked; the item's Guid is compared with each preset's Guid,
            // and a match sends that preset's event.
            if (!item.IsPreset) {
                return;
            }

            if (item.ReportGuid == BurndownReportPreset.Guid)
                VelvarioTracking.HTrack.TrackEvent(VelvarioTracking.HTrack.Events.HPM_VR_Preset_Burndown);

            if (item.ReportGuid == CriticalTasksReportPreset.Guid)
                VelvarioTracking.HTrack.TrackEvent(VelvarioTracking.HTrack.Events.HPM_VR_Preset_CriticalTasks);

            if (item.ReportGuid ==  LateTasksReportPreset.Guid)
                VelvarioTracking.HTrack.TrackEvent(VelvarioTracking.HTrack.Events.HPM_VR_Preset_LateTasks);

            if (item.ReportGuid == MilestoneReportPreset.Guid)
                VelvarioTracking.HTrack.TrackEvent(VelvarioTracking.HTrack.Events.HPM_VR_Preset_Milestones);

            if (item.ReportGuid == ProjectGoalsReportPreset.Guid)
                VelvarioTracking.HTrack.TrackEvent(VelvarioTracking.HTrack.Events.HPM_VR_Preset_ProjectGoals);

            if (item.ReportGuid == ProjectStatusReportPreset.Guid)
                VelvarioTracking.HTrack.TrackEvent(VelvarioTracking.HTrack.Events.HPM_VR_Preset_ProjectStatus);

            if (item.ReportGuid == ResourceOverviewReportPreset.Guid)
                VelvarioTracking.HTrack.TrackEvent(VelvarioTracking.HTrack.Events.HPM_VR_Preset_ResourceOverview);

            if (item.ReportGuid == SCurveReportPreset.Guid)
                VelvarioTracking.HTrack.TrackEvent(VelvarioTracking.HTrack.Events.HPM_VR_Preset_SCurve);

            if (item.ReportGuid == TaskCostOverviewReportPreset.Guid)
                VelvarioTracking.HTrack.TrackEvent(VelvarioTracking.HTrack.Events.HPM_VR_Preset_TaskCostOverview);

            if (item.ReportGuid == UpcomingTasksReportPreset.Guid)
                VelvarioTracking.HTrack.TrackEvent(VelvarioTracking.HTrack.Events.HPM_VR_Preset_UpcomingTasks);
        }

        public static void Show(MyDocument document) {
            // The using block disposes the dialog once ShowDialog returns, after the modal loop
            // has ended.
            using (var dialog = new VisualReportsDialog(document)) {

                dialog.OkButtonActivated = () => {
                    var visualReport = dialog.ReportDefinition;
                    if (visualReport == null) {
                        return;
                    }

                    // The Burndown and SCurve presets are gated: when the upgrade prompt returns
                    // true, the report is not opened.
                    var baselineVisualReport1 = visualReport.Guid == BurndownReportPreset.Guid;
                    var baselineVisualReport2 = visualReport.Guid == SCurveReportPreset.Guid;

                    if (baselineVisualReport1 || baselineVisualReport2) {
                        if (AppDelegate.Instance.ShowBusinessPlanUpgrade(VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_VisualReports)) {
                            return;
                        }
                    }

                    // The screen switches only when a designer exists and reports that it opened
                    // the definition; a missing designer counts as false.
                    if (document.ReportDesigner?.Controller.OpenReport(visualReport) ?? false) {
                        document.SwitchToReportDesignerScreen(true);
                    }
                };

                dialog.ShowDialog();
            }
        }

        [Outlet]
        private AppKit.NSButton cancelButton { get; set; }

        [Outlet]
        private AppKit.NSButton helpButton { get; set; }

        [Outlet]
        private AppKit.NSTableView listView { get; set; }

        [Outlet]
        private AppKit.NSButton okButton { get; set; }

        /// <summary>
        /// Disposes each connected outlet and clears its property, so a second call does nothing.
        /// </summary>
        void ReleaseDesignerOutlets() {
            if (cancelButton != null) {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (helpButton != null) {
                helpButton.Dispose();
                helpButton = null;
            }

            if (okButton != null) {
                okButton.Dispose();
                okButton = null;
            }

            if (listView != null) {
                listView.Dispose();
                listView = null;
            }
        }

        /// <summary>
        /// Supplies the row count and cell text from the item array; the text comes from
        /// Item.ToString, which returns ReportName.
        /// </summary>
        public sealed class VisualReportsDataSource : NSTableViewDataSource {
            Item[] _dataSource = new Item[0];

            public VisualReportsDataSource(Item[] dataSource) {
                _dataSource = dataSource;
            }

            public override nint GetRowCount(NSTableView tableView) {
                return _dataSource.Length;
            }

            public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row) {
                return new NSString(_dataSource[(int) row].ToString());
            }
        }

        public sealed class VisualReportTableViewDelegate : NSTableViewDelegate {
            public Item[] DataSource {
                get {
                    return _dataSource;
                }
            }

            Item[] _dataSource = new Item[0];

            public VisualReportTableViewDelegate(Item[] dataSource) {
                _dataSource = dataSource;
            }

            /// <summary>
            /// A new text field is created for every row request, with no view reuse, and shows the
            /// item's current ReportName.
            /// </summary>
            public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) {
                var textField = new NSTextField {
                    StringValue = _dataSource[(int) row].ReportName,
                    BackgroundColor = NSColor.Clear,
                    Bordered = false,
                    Editable = false,
                    Selectable = true
                };

                return textField;
            }
        }

        /// <summary>
        /// One list row, holding a report definition, the name shown for it and whether it came
        /// from the built-in presets.
        /// </summary>
        public sealed class Item {
            public Guid ReportGuid => ReportDefinition.Guid;
            /// <summary>
            /// Settable because SetReports appends the default suffix to presets that share a title
            /// with a saved report.
            /// </summary>
            public string ReportName { get; set; }

            public readonly ReportDefinition ReportDefinition;

            public readonly bool IsPreset;

            public Item(ReportDefinition reportDefinition, string title, bool isPreset = false) {
                ReportDefinition = reportDefinition;
                // Presets use the localized title passed in; for saved reports the title argument
                // is ignored and the definition's own Title is used.
                ReportName = isPreset ? title : reportDefinition.Title;
                IsPreset = isPreset;
            }

            public override string ToString() {
                return ReportName;
            }
        }
    }
}
