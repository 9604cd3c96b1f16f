/*
 * Hosts the macOS report designer. It is a split view with the designer's web view on one side and
 * a fields panel that opens on the right when the divider moves, and it also handles print, page
 * setup and PDF/PNG export. Initialize runs from AwakeFromNib and builds the
 * ReportDesignerController over the designer's web view, wires the split view delegate and creates
 * both context menus, so the other members assume it has run. The screen passes itself to the
 * controller and exposes public members to show the fields panel, dialogs and menus. Edits made in
 * the fields panel flow back through FieldsPanel_OnModelUpdated to the controller, and print
 * settings reach the controller whenever PrintInfo is assigned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using CylaNex.ReportDesigner;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using Velvario.VisualReports;
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition;
using ValdeTra.src.support.Tracking;
using ValdeTra.src.support.VisualReports;

namespace Velvario.ProjectMac.ReportDesigner
{
    [Register("ReportDesignerScreen")]
    public class ReportDesignerScreen : AbstractPVScreen, IApplicationDriver
    {
        /// <summary>
        /// Width in points the fields panel gets when opened, and the fallback width recorded when
        /// the panel has collapsed to zero.
        /// </summary>
        public const int DefaultFieldsPanelWidth = 400;

        private FieldsMainViewController _fieldsMainViewController;
        private DesignerScreenContextMenu _designerScreenContextMenu;
        private DesignerScreenElementContextMenu _visualElementContextMenu;
        /// <summary>
        /// Read by the split view delegate to decide whether to pin the divider to the far edge or
        /// clamp it.
        /// </summary>
        private bool _isShowingFieldsPanel = false;
        /// <summary>
        /// Evaluated once, when the instance is created, from the main screen size, and used to
        /// pick the divider limits in SplitViewDelegate. A display at least 1680 wide or at least
        /// 1050 high counts as big.
        /// </summary>
        private readonly bool ScreenOnBigResolution = (NSScreen.MainScreen.Frame.Width >= 1680) || (NSScreen.MainScreen.Frame.Height >= 1050);

        /// <summary>
        /// Fields panel width plus divider thickness, updated on each divider move and read through
        /// GetFieldsPanelWidth; it stays zero until the divider first moves.
        /// </summary>
        private float _fieldsPanelWidth;
        private NSPrintInfo _printInfo;

        public bool IsShowingFieldsPanel
        {
            get { return _isShowingFieldsPanel; }
        }

        public ReportDesignerController Controller { get; private set; }

        public override List<RibbonButtonEnum> EnableButtons
        {
            get
            {
                return new List<RibbonButtonEnum>();
            }
        }

        public override List<RibbonButtonEnum> DisableButtons
        {
            get
            {
                return new List<RibbonButtonEnum>
                {
                    RibbonButtonEnum.Baseline,
                    RibbonButtonEnum.TaskInfo,
                    RibbonButtonEnum.TaskNotes
                };
            }
        }

        /// <summary>
        /// Lazily copies the shared print settings on first read. The getter goes through the
        /// setter, so OnPrintInfoUpdated runs then too and needs Controller to exist already; every
        /// assignment pushes orientation and paper size to the controller.
        /// </summary>
        public NSPrintInfo PrintInfo 
        { 
            get
            {
                if (_printInfo == null)
                {
                    PrintInfo = new NSPrintInfo(NSPrintInfo.SharedPrintInfo.Dictionary);
                }
                return _printInfo;
            }
            set 
            {
                _printInfo = value;
                OnPrintInfoUpdated();
            }
        }

        [Outlet]
        private ReportDesignerView _reportDesignerView { get; set; }

        [Outlet]
        private NSView fieldsPanelView { get; set; }

        [Outlet]
        private NSSplitView splitter { get; set; }

        public ReportDesignerScreen(NativeHandle handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ReportDesignerScreen(NSCoder coder) : base(coder)
        {
        }

        public ReportDesignerScreen(CGRect rect) : base(rect)
        {
        }

        public override void AwakeFromNib()
        {
            Initialize();
        }

        private void Initialize()
        {
            viewName = "Report Designer";

            // Static setting, assigned before the controller is constructed.
            ReportDesignerController.WebAppProtocol = "pp365";

            // The controller receives this screen as its driver along with the designer's web
            // view.
            Controller = new ReportDesignerController(this, _reportDesignerView.WebView);
            _fieldsPanelWidth = 0;

            // The delegate clamps divider moves and raises SplitDividerMoved for each one, which
            // keeps _fieldsPanelWidth current.
            SplitViewDelegate splitView = new SplitViewDelegate(this.splitter, this);
            this.splitter.Delegate = splitView;
            splitView.SplitDividerMoved += SplitterDelegate_SplitDividerMoved;

            // A divider at the full width collapses the fields pane, so the designer starts with
            // the panel hidden.
            this.splitter.SetPositionOfDivider(this.splitter.Frame.Width, 0);

            // Creates the panel controller now, so later calls can rely on
            // _fieldsMainViewController being non-null.
            InitializeFieldPanel();

            this.Controller.VisualElementsLimitPerReportReached += Controller_VisualElementsLimitPerReportReached;

            // Both menus take Controller, so they are created after it.
            _visualElementContextMenu = new DesignerScreenElementContextMenu(this.Controller, this);
            _designerScreenContextMenu = new DesignerScreenContextMenu(this.Controller, this);
        }

        private void SplitterDelegate_SplitDividerMoved(object sender, EventArgs e)
        {
            if (_fieldsMainViewController == null || _fieldsMainViewController.View.Bounds.Width == 0)
            {
                // Hack: When Gantt divider is moved to the very end horizontal frame window the fields panel width becomes zero and if we move again 
                // the divider it's displayed at width 0 even if we open panel again... So we need to be sure that we restore it to it's minimum widh We set the default one =)
                _fieldsPanelWidth = (float) (DefaultFieldsPanelWidth + this.splitter.DividerThickness);
                return;
            }
            // Example: a 400-point panel with a 1-point divider records 401.
            _fieldsPanelWidth = (float) (this._fieldsMainViewController.View.Bounds.Width + this.splitter.DividerThickness);
        }

        /// <summary>
        /// Discards any previous panel controller and builds a fresh one sized to fieldsPanelView
        /// and resizing with it. Called at start-up and again each time a hidden panel is shown,
        /// because CloseFieldsPanel removes the view from its superview.
        /// </summary>
        private void InitializeFieldPanel()
        {
            if (_fieldsMainViewController != null)
            {
                _fieldsMainViewController.Dispose();
                _fieldsMainViewController = null;
            }

            _fieldsMainViewController = new FieldsMainViewController();
            _fieldsMainViewController.View.Frame = fieldsPanelView.Bounds;
            _fieldsMainViewController.View.AutoresizingMask =
                NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;
            // The close button goes through CloseFieldsPanel, so the open flag and the divider are
            // reset along with the view.
            _fieldsMainViewController.CloseButtonClick = () => { this.CloseFieldsPanel(); };

            this.fieldsPanelView.AddSubview(_fieldsMainViewController.View);
        }

        /// <summary>
        /// Applies an edit made in the fields panel. The element is copied without its Guid and the
        /// Guid is then set back, so the edited copy keeps the identity of the element it replaces;
        /// the panel model writes its settings into the copy. Only charts and tables are handled;
        /// other element types are ignored.
        /// </summary>
        private void FieldsPanel_OnModelUpdated(ReportVisualElement originalElementDefinition, FieldsPanelModel updatedModel)
        {
            if (originalElementDefinition.Type == ReportVisualElementTypes.Chart)
            {
                var updatedChartDefinition = new ChartVisualElement(originalElementDefinition as ChartVisualElement, copyGuid: false);
                updatedChartDefinition.Guid = originalElementDefinition.Guid;
                updatedModel.GetChartDefinition(updatedChartDefinition);
                // Giving the panel the updated copy means later ShowFieldsPanel comparisons are
                // made against the edited state.
                _fieldsMainViewController.VisualElement = updatedChartDefinition;

                Controller.OnFieldsPanelDefinitionUpdated(updatedChartDefinition);
            }
            else if (originalElementDefinition.Type == ReportVisualElementTypes.Table)
            {
                var originalTableElement = originalElementDefinition as TableVisualElement;
                var updatedTableDefinition = new TableVisualElement(originalTableElement, copyGuid: false);
                updatedTableDefinition.Guid = originalElementDefinition.Guid;
                updatedModel.GetTableDefinition(updatedTableDefinition);
                // Must run after GetTableDefinition, which sets the new field list that the column
                // check reads.
                RemoveCustomisedCellsOnFieldsDelete(originalTableElement, updatedTableDefinition);
                _fieldsMainViewController.VisualElement = updatedTableDefinition;

                Controller.OnFieldsPanelDefinitionUpdated(updatedTableDefinition);
            }
        }

        /// <summary>
        /// When fields were removed, drops custom cell formats whose column index no longer exists.
        /// Example: going from 5 fields to 3 keeps formats for columns 0 to 2 and removes those for
        /// columns 3 and 4. Nothing changes when the count stays the same or grows.
        /// </summary>
        private void RemoveCustomisedCellsOnFieldsDelete(TableVisualElement originalElementDefinition, TableVisualElement newDef)
        {
            if (originalElementDefinition.Fields.Fields.Length > newDef.Fields.Fields.Length)
            {
                var formattedCells = newDef.CustomCellsFormat.ToList();
                formattedCells.RemoveAll(cell => cell.Column >= newDef.Fields.Fields.Length);
                newDef.CustomCellsFormat = formattedCells.ToArray();
            }
        }

        /// <summary>
        /// Fill and Populate both refresh with new items and without keeping focus, whatever
        /// argument Populate receives. A null Controller, before AwakeFromNib, makes them do
        /// nothing.
        /// </summary>
        public void Fill()
        {
            Controller?.Refresh(newItems: true, preserveFocus: false);
        }

        public override void Populate(bool newItems = true)
        {
            Controller?.Refresh(newItems: true, preserveFocus: false);
        }

        public override void FillScreen()
        {
            this.Populate();
        }

        /// <summary>
        /// Looks for the project file in this order: the app's current project; then the MppFile of
        /// the first IAttachedMpp controller among the main window, the modal window, the current
        /// event's window and that window's parent; then this screen's Document; then the current
        /// document. A window match returns its MppFile directly, even if null, without trying the
        /// document fallbacks.
        /// </summary>
        public ValdeTra.Mpp.MPPFile GetProjectFile()
        {
            var project = AppDelegate.Instance.GetCurrentProject();
            
            if (project == null)
            {
                if (NSApplication.SharedApplication.MainWindow?.WindowController is IAttachedMpp mainWindow)
                {
                    return mainWindow.MppFile;
                }

                if (NSApplication.SharedApplication.ModalWindow?.WindowController is IAttachedMpp modalWindow)
                {
                    return modalWindow.MppFile;
                }
                
                if (NSApplication.SharedApplication.CurrentEvent?.Window?.WindowController is IAttachedMpp mainEventWindow)
                {
                    return mainEventWindow.MppFile;
                }
                
                if (NSApplication.SharedApplication.CurrentEvent?.Window?.ParentWindow?.WindowController is IAttachedMpp mainEventParentWindow)
                {
                    return mainEventParentWindow.MppFile;
                }
            }

            if (project == null && Document != null)
            {
                project = Document.mppFile;
            }

            if (project == null)
            {
                project = MyDocument.CurrentDocument.mppFile;
            }

            return project;
        }

        public bool IsVisibileFieldsPanel()
        {
            return _isShowingFieldsPanel;
        }

        /// <summary>
        /// If the panel is hidden, it is opened with the divider at the width minus 400 and given a
        /// fresh panel controller before the element is loaded.
        /// </summary>
        public void ShowFieldsPanel(ReportVisualElement elementDefinition)
        {
            if (!_isShowingFieldsPanel)
            {
                _isShowingFieldsPanel = true;

                this.splitter.SetPositionOfDivider(this.splitter.Frame.Width - DefaultFieldsPanelWidth, 0);
                
                InitializeFieldPanel();
            }

            // An already initialized panel is rebuilt only when the element differs from the one
            // it shows, Guid included, or is a chart with predefined date fields, which is always
            // rebuilt. Because && binds tighter than ||, the date test applies only to charts. The
            // divider then returns to the last position the delegate allowed.
            if (this._fieldsMainViewController.Initialized)
            {
                if (elementDefinition is ChartVisualElement chartDefinition && chartDefinition.Fields.Category == FieldCategory.Predefined && chartDefinition.Fields.ItemType == FieldTypes.Date || (!_fieldsMainViewController.VisualElement.HaveTheSameValues(elementDefinition, checkGuid: true)))
                {
                    _fieldsMainViewController.SetUpPanel(elementDefinition);
                }
                
                splitter.SetPositionOfDivider((splitter.Delegate as SplitViewDelegate).LastSplitterPozition, 0);
            }
            else
            {
                // A panel that is not yet initialized is given the document along with the
                // element.
                _fieldsMainViewController.Initialize(Document, elementDefinition);
            }

            // The handler is replaced on every call, so edits are applied against the element
            // passed most recently.
            _fieldsMainViewController.FieldsPanelModelUpdated = (FieldsPanelModel updatedModel) =>
            {
                FieldsPanel_OnModelUpdated(elementDefinition, updatedModel);
            };
        }

        public void ShowCustomizationDialog(ReportVisualElement customizationModel)
        {
            // Context menus are dismissed before the modal dialog opens.
            HideContextualMenu();
            ShowVisualElementCustomizationDialog(customizationModel, Controller.UpdateVisualElement);
        }

        /// <summary>
        /// Each time ApplyCustomization is raised, the callback gets the edited element with true
        /// as its flag.
        /// </summary>
        public void ShowVisualElementCustomizationDialog(ReportVisualElement visualElement, Action<ReportVisualElement, bool> onDefinitionUpdated)
        {
            var screen = new CustomizationDialog(Document, visualElement);
            screen.ApplyCustomization += (updatedElement) =>
            {
                onDefinitionUpdated(updatedElement, true);
            };
            screen.ShowDialog();
        }

        public void ShowContextMenuForElement(ReportVisualElement visualElement, float x, float y)
        {
            _visualElementContextMenu.ShowContextMenu(Document, visualElement, x, y);
        }

        public void ShowContextMenu(float x, float y, float pageX, float pageY)
        {
            _designerScreenContextMenu.ShowContextMenu(Document, x, y, pageX, pageY);
        }

        public void HideContextualMenu()
        {
            _visualElementContextMenu.CancelTracking();
            _designerScreenContextMenu.CancelTracking();
        }

        /// <summary>
        /// Hiding collapses the divider to the far edge and detaches the panel view; the controller
        /// is kept until the next ShowFieldsPanel replaces it.
        /// </summary>
        public void CloseFieldsPanel()
        {
            _isShowingFieldsPanel = false;
            this.splitter.SetPositionOfDivider(this.splitter.Frame.Width , 0);

            _fieldsMainViewController?.View.RemoveFromSuperview();
        }

        /// <summary>
        /// Undo, Redo and SaveQat act on the current document rather than on this screen's
        /// Document, and do nothing when there is none.
        /// </summary>
        public void Undo()
        {
            MyDocument.CurrentDocument?.UndoAction?.Invoke();
        }

        public void Redo()
        {
            MyDocument.CurrentDocument?.RedoAction?.Invoke();
        }

        public void SaveQat()
        {
            MyDocument.CurrentDocument?.SaveDocument(this);
        }

        /// <summary>
        /// Rounded up, so a recorded 400.5 is reported as 401.
        /// </summary>
        public int GetFieldsPanelWidth()
        {
            return (int)Math.Ceiling(_fieldsPanelWidth);
        }

        /// <summary>
        /// Content updates are allowed when any one of the three account checks passes.
        /// </summary>
        public bool CanUpdateVisualReportContent()
        {
            return UPSHelper.Instance.IsLoggedIn() || AppDelegate.BusinessSubscriptionMode || UPSHelper.Instance.IsActiveBusinessPlan();
        }

        /// <summary>
        /// Returns the initial name when there is no document, or when OK has not fired by the time
        /// ShowDialog returns; otherwise it returns the name the OK handler stored.
        /// </summary>
        public string PromptForReportName(string initialReportName)
        {
            if (Document == null)
                return initialReportName;
            
            string reportName = initialReportName;
            var controller = new ReportNameDialog(Document, initialReportName);
            controller.OkButtonClick += (newReportName) =>
            {
                reportName = newReportName;
            };
            controller.ShowDialog();

            return reportName;
        }

        private void Controller_VisualElementsLimitPerReportReached(object sender, EventArgs e)
        {
            var alert = new NSAlert()
            {
                InformativeText = AlveTra.Global.lang.ValueForKey("Max_Report_Limit_Alert_Msg").Replace("%1", 20.ToString()),
                MessageText = AppDelegate.ApplicationName
            };
            alert.RunModal();
        }

        public NSPrintOperation GetPrintOperation(NSPrintInfo printInfo = null)
        {
            // A null argument falls back to the screen's PrintInfo, which may create it on first
            // use.
            if (printInfo == null)
                printInfo = PrintInfo;
            return _reportDesignerView.GetPrintOperation(printInfo);
        }

        public override NSView Print(NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false)
        {
            // Returns the view of the designer's print operation for the given print info.
            return _reportDesignerView.GetPrintOperation(printInfo).View;
        }

        public void ShowPageSetup()
        {
            using (NSPageLayout layout = new NSPageLayout())
            {
                // NSPageLayout edits the PrintInfo object in place.
                layout.RunModalWithPrintInfo(PrintInfo);
            }
            // Assigning PrintInfo to itself runs the setter, so OnPrintInfoUpdated pushes the
            // edited settings to the controller.
            PrintInfo = PrintInfo;
        }


        /// <summary>
        /// Paper size is in points, at 72 per inch, so A4 at about 595 by 842 points gives about
        /// 8.26 by 11.69 inches. For landscape the two values are swapped before they are sent to
        /// the controller.
        /// </summary>
        private void OnPrintInfoUpdated()
        {
            Controller.ExportPaperIsLandscape = PrintInfo.Orientation == NSPrintingOrientation.Landscape;

            var paperWidthInches = (double)PrintInfo.PaperSize.Width / 72.0;
            var paperHeightInches = (double)PrintInfo.PaperSize.Height / 72.0;

            if (Controller.ExportPaperIsLandscape)
            {
                var temp = paperWidthInches;
                paperWidthInches = paperHeightInches;
                paperHeightInches = temp;
            }

            Controller.SetExportPaperSize(PrintInfo.PaperName, paperWidthInches, paperHeightInches);
        }

        /// <summary>
        /// Exports the report to a PDF file the user chooses. An empty report shows a sheet and
        /// returns, and cancelling the save panel or getting no URL also returns without any alert.
        /// An exception anywhere in the export is tracked and ends with the error alert, as does a
        /// failed file write.
        /// </summary>
        public async void ExportToPdf()
        {
            var success = false;
            try
            {
                if (!Controller.Report.HasElements())
                {
                    this.InvokeOnMainThread(() =>
                    {
                        NSAlert alert = new NSAlert() { MessageText = AlveTra.Global.lang.ValueForKey("kFRMMain_MessageNoDataPrint").Replace(@"\n", "\n") };
                        alert.RunSheetModal(Window);
                    });

                    return;
                }

                using NSSavePanel savePanel = new NSSavePanel();
                savePanel.CanCreateDirectories = true;
                // The default name joins the project tab, the report title and the current tick
                // count with dashes, so repeated exports do not propose the same name.
                savePanel.NameFieldStringValue = $"{GetProjectFile().ProjectHeader.ProjectTab}-{Controller.Report.Title}-{DateTime.Now.Ticks}";
                savePanel.AllowsOtherFileTypes = false; // Otherwise here can be/not (by deafult) saved file with the same name and ".Pdf" extenstion
                savePanel.AllowedFileTypes = new string[] { "pdf" };

                if (savePanel.RunModal() == (nint)(int)NSPanelButtonType.Cancel)
                    return;

                var exportFileUrl = savePanel.Url;

                if (exportFileUrl == null)
                    return;

                // The controller is told an export is starting before the view renders, and told
                // it has ended after the file is written.
                Controller.SendBeforeAfterPrintCommand(true);

                try
                {
                    using NSData data = await _reportDesignerView.ExportToPdf();
                    // CreateFile returns false on failure, which leads to the error alert below.
                    success = NSFileManager.DefaultManager.CreateFile(exportFileUrl.Path, data, null);
                }
                catch (Exception e)
                {
                    throw;
                }
                Controller.SendBeforeAfterPrintCommand(false);

                if (success)
                {
                    new NSAlert { AlertStyle = NSAlertStyle.Informational, MessageText = GetProjectFile().Lang.ValueForKey("kReportMessageSucces") }.RunModal();
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }

            if (!success)
            {
                new NSAlert { AlertStyle = NSAlertStyle.Critical, MessageText = GetProjectFile().Lang.ValueForKey("kFile_Export_PDF_ErrorMsg") }.RunModal();
            }
        }

        /// <summary>
        /// Follows the same flow as ExportToPdf; the rendered NSImage is converted to PNG data
        /// through a bitmap representation of its CGImage.
        /// </summary>
        public async void ExportToPng()
        {
            var success = false;
            try
            {
                if (!Controller.Report.HasElements())
                {
                    this.InvokeOnMainThread(() =>
                    {
                        NSAlert alert = new NSAlert() { MessageText = AlveTra.Global.lang.ValueForKey("kFRMMain_MessageNoDataPrint").Replace(@"\n", "\n") };
                        alert.RunSheetModal(Window);
                    });

                    return;
                }

                using NSSavePanel savePanel = new NSSavePanel();
                savePanel.CanCreateDirectories = true;
                savePanel.NameFieldStringValue = $"{GetProjectFile().ProjectHeader.ProjectTab}-{Controller.Report.Title}-{DateTime.Now.Ticks}";
                savePanel.AllowsOtherFileTypes = false;
                savePanel.AllowedFileTypes = new string[] { "png" };

                if (savePanel.RunModal() == (nint)(int)NSPanelButtonType.Cancel)
                    return;

                var exportFileUrl = savePanel.Url;
                if (exportFileUrl == null)
                    return;

                Controller.SendBeforeAfterPrintCommand(true);

                try
                {
                    using NSImage nSImage = await _reportDesignerView.ExportToPng();

                    using NSBitmapImageRep bitmapRep = new NSBitmapImageRep(nSImage.CGImage);

                    using NSData data = bitmapRep.RepresentationUsingTypeProperties(NSBitmapImageFileType.Png);

                    success = NSFileManager.DefaultManager.CreateFile(exportFileUrl.Path, data, null);
                }
                catch(Exception e)
                {
                    throw;
                }
                Controller.SendBeforeAfterPrintCommand(false);

                if (success)
                {
                    new NSAlert { AlertStyle = NSAlertStyle.Informational, MessageText = GetProjectFile().Lang.ValueForKey("kReportMessageSucces") }.RunModal();
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }

            if (!success)
            {
                new NSAlert { AlertStyle = NSAlertStyle.Critical, MessageText = "Failed export to image!" }.RunModal();
            }
        }

        /// <summary>
        /// Disposes each outlet that is set and clears its reference.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (_reportDesignerView != null)
            {
                _reportDesignerView.Dispose();
                _reportDesignerView = null;
            }
            if (this.fieldsPanelView != null)
            {
                this.fieldsPanelView.Dispose();
                this.fieldsPanelView = null;
            }
            if (this.splitter != null)
            {
                this.splitter.Dispose();
                this.splitter = null;
            }
        }

        /// <summary>
        /// Split view delegate that constrains divider drags and remembers the resulting position.
        /// </summary>
        public class SplitViewDelegate : NSSplitViewDelegate
        {
            private readonly NSSplitView _splitter;
            private readonly ReportDesignerScreen _screen;
            public event EventHandler SplitDividerMoved;
            /// <summary>
            /// Last position returned by ConstrainSplitPosition; ShowFieldsPanel reads it to
            /// restore the divider.
            /// </summary>
            public nfloat LastSplitterPozition;

            public SplitViewDelegate(NSSplitView splitter, ReportDesignerScreen screen)
            {
                this._splitter = splitter;
                this._screen = screen;
            }

            /// <summary>
            /// While the panel is hidden the divider is pinned to the full width. While it is shown
            /// the divider is clamped to 300–1300 on big screens or 450–1020 otherwise, so a big
            /// screen proposing 1500 gets 1300. The move event fires on every call, whether or not
            /// the position was clamped.
            /// </summary>
            public override nfloat ConstrainSplitPosition(NSSplitView splitView, nfloat proposedPosition, nint subviewDividerIndex)
            {
                LastSplitterPozition = proposedPosition;
                if (!_screen.IsShowingFieldsPanel)
                {
                    LastSplitterPozition = this._splitter.Frame.Width;
                }
                else
                {
                    int minWidth = _screen.ScreenOnBigResolution ? 300 : 450;
                    int maxWidth = _screen.ScreenOnBigResolution ? 1300 : 1020;
                    LastSplitterPozition = (nfloat)Math.Clamp((double)proposedPosition, minWidth, maxWidth);
                }


                SplitDividerMoved?.Invoke(this, EventArgs.Empty);
                return LastSplitterPozition;
            }
        }
    }
}
