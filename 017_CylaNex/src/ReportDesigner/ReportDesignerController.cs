/*
 * Drives an embedded web page that renders and edits a report, and keeps the host-side Report
 * model and the page in step. The constructor registers handlers for messages the page sends:
 * moves, resizes, deletes, text edits, keyboard shortcuts and context menus. Public methods send
 * commands the other way to insert, update, refresh or export elements. Setting Report makes the
 * web view navigate to the designer page. Once the page reports it has loaded, the definition,
 * data and page size are pushed, and Ready turns true only after the page confirms success. Edits
 * to an open report register an undo action before the model changes, and copy/paste holds only a
 * Guid.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CylaNex.Presets.Charts;
using CylaNex.Presets.Reports;
using CylaNex.Presets.Tables;
using CylaNex.ReportDesigner.Commands;
using CylaNex.ReportDesigner.Commands.Receivers;
using CylaNex.ReportDesigner.Models;
using CylaNex.SharedModels.Models;
using CylaNex.SharedModels.Models.ReportData;
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using static CylaNex.src.Core.Data.DataProviderBroker;
using Velvario.WebViewCommunication.WebView;

namespace CylaNex.ReportDesigner
{
    public sealed class ReportDesignerController
    {
        /// <summary>
        /// A mutable static: changing it alters WebAppUrl for every controller. Because WebAppUrl
        /// is recomputed on each read, the change applies to every navigation made afterwards.
        /// </summary>
        public static string WebAppProtocol = "https";

        /// <summary>
        /// Base address of the designer page. OnReportChanged appends the page path and a
        /// tick-based query to it.
        /// </summary>
        public static string WebAppUrl => $"{WebAppProtocol}://pp365-report-designer";

        /// <summary>
        /// Host-side services used throughout: project file access, fields panel, dialogs, context
        /// menus, undo/redo, save and the permission check for content edits.
        /// </summary>
        private IApplicationDriver _ApplicationDriver;

        /// <summary>
        /// Channel to the web page. Every command object is called through it, and the receivers
        /// registered in RegisterWebAppCommands listen on it.
        /// </summary>
        private Velvario.WebViewCommunication.WebView.WebViewManager _WebViewManager;

        /// <summary>
        /// Assigned only through the Report setter, so every assignment also runs OnReportChanged.
        /// </summary>
        private Report _Report;

        #region Events

        public event EventHandler InitializationStarted;
        public event EventHandler InitializationCompleted;

        public event EventHandler ReportDefinitionUpdateStarted;
        public event EventHandler ReportDefinitionUpdated;
        public event EventHandler ReportDataUpdateStarted;
        public event EventHandler ReportDataUpdated;

        /// <summary>
        /// Raised by CheckVisualElementsLimit each time an insert or paste is refused because the
        /// report definition says its element limit is reached.
        /// </summary>
        public event EventHandler VisualElementsLimitPerReportReached;

        #endregion Events

        #region Report


        /// <summary>
        /// The private setter means a report is swapped only through NewReportFromPreset or
        /// OpenReport. Each swap reloads the whole page and drops the copied element.
        /// </summary>
        public Report Report
        {
            get
            {
                return _Report;
            }
            private set
            {
                _Report = value;

                // Runs after the field is set, so the reload it starts picks up the new report
                // when the page later reports it has loaded.
                OnReportChanged();
            }
        }

        public bool ShowPageBreaks
        {
            get
            {
                return _ShowPageBreaks;
            }
            set
            {
                _ShowPageBreaks = value;
                // Sent to the page on every assignment, even when the value is unchanged.
                ShowPageBreaksCommand.SetArguments(_ShowPageBreaks).Call(_WebViewManager);
            }
        }

        private bool _ShowPageBreaks = false;

        #endregion Report

        #region Export Paper Size

        /// <summary>
        /// Each assignment sends the effective page width and height to the page through
        /// OnExportPaperSizeChanged. The constructor writes the backing field directly, so nothing
        /// is sent before a page exists.
        /// </summary>
        public PaperSize ExportPaperSize
        {
            get
            {
                return _ExportPaperSize;
            }
            set
            {
                _ExportPaperSize = value;

                OnExportPaperSizeChanged();
            }
        }

        private PaperSize _ExportPaperSize;

        /// <summary>
        /// Toggling orientation resends the same paper with width and height swapped. For example,
        /// Letter 8.5 x 11 in landscape is sent as 11 x 8.5.
        /// </summary>
        public bool ExportPaperIsLandscape
        {
            get
            {
                return _ExportPaperIsLandscape;
            }
            set
            {
                _ExportPaperIsLandscape = value;

                OnExportPaperSizeChanged();
            }
        }

        private bool _ExportPaperIsLandscape = false;

        #endregion Export Paper Size

        #region General Events Handling

        /// <summary>
        /// Order matters: the web view manager must exist before RegisterWebAppCommands attaches
        /// receivers to it. No report is loaded here, so Report stays null until
        /// NewReportFromPreset or OpenReport is called. Handlers that read Report rely on one of
        /// those having run first.
        /// </summary>
        public ReportDesignerController(IApplicationDriver applicationDriver, IWebView webView)
        {
            _ApplicationDriver = applicationDriver;

            _WebViewManager = webView.InitializeWebViewManager();

            // Default paper in portrait, 8.5 by 11 in the paper's own units.
            _ExportPaperSize = new PaperSize("Letter", 8.5, 11);

            RegisterWebAppCommands();
        }

        /// <summary>
        /// Wires each message the page can send to its handler. Because messages can arrive at any
        /// time, most handlers look the element up again by Guid and return or fall back when the
        /// Guid is no longer in the current report.
        /// </summary>
        private void RegisterWebAppCommands()
        {
            ReportDesignerHtmlLoadedReceiver.Register(_WebViewManager, Web_OnReportDesignerHtmlLoaded);
            ShowFieldsPanelReceiver.Register(_WebViewManager, OnShowFieldsPanel);
            CloseFieldsPanelReceiver.Register(_WebViewManager, OnCloseFieldsPanel);
            ShowCustomizationDialogReceiver.Register(_WebViewManager, OnShowCustomizationDialog);
            SetVisualElementMetricsCommandReceiver.Register(_WebViewManager, SetVisualElementMetrics);
            OnVisualElementDeletedReceiver.Register(_WebViewManager, Web_OnVisualItemDeleted);
            ForwardCopyShortcutCommandReceiver.Register(_WebViewManager, Web_OnCopyShortcutForwarded);
            ForwardPasteShortcutCommandReceiver.Register(_WebViewManager, Web_OnPasteShortcutForwarded);
            ForwardUndoShortcutCommandReceiver.Register(_WebViewManager, Web_OnUndoShortcutForwarded);
            ForwardRedoShortcutCommandReceiver.Register(_WebViewManager, Web_OnRedoShortcutForwarded);
            ForwardSaveShortcutCommandReceiver.Register(_WebViewManager, Web_OnSaveShortcutForwarded);
            UpdateDisplayOrderCommandReceiver.Register(_WebViewManager, Web_OnUpdateDisplayOrder);
            SetTextBoxCustomTextContentReceiver.Register(_WebViewManager, SetTextBoxCustomTextContent);
            UpdateTableColumnsWidthCommandReceiver.Register(_WebViewManager, UpdateTableColumnsWidthDistribution);
            UpdateTableCellFormatCommandReceiver.Register(_WebViewManager, UpdateTableCellFormat);
            ShowContextMenuCommandReceiver.Register(_WebViewManager, ShowContextMenu);
            ShowContextMenuForElementCommandReceiver.Register(_WebViewManager, ShowContextMenuForElement);
            HideContextMenuCommandReceiver.Register(_WebViewManager, HideContextMenu);
        }

        /// <summary>
        /// A save shortcut pressed inside the page arrives here and runs the host's save.
        /// </summary>
        private void Web_OnSaveShortcutForwarded()
        {
            _ApplicationDriver.SaveQat();
        }

        private void HideContextMenu()
        {
            _ApplicationDriver.HideContextualMenu();
        }

        /// <summary>
        /// Tries the most specific lookup first: table, then chart, then any element. The driver
        /// receives the most derived type for its menu, and an unknown Guid shows no menu at all.
        /// </summary>
        private void ShowContextMenuForElement(Guid visualElementGuid, float x, float y)
        {
            if (Report.GetTableDefinitionByGuid(visualElementGuid) is TableVisualElement tableDefinition)
            {
                _ApplicationDriver.ShowContextMenuForElement(tableDefinition, x, y);
            }
            else if (Report.GetChartDefinitionByGuid(visualElementGuid) is ChartVisualElement chartDefinition)
            {
                _ApplicationDriver.ShowContextMenuForElement(chartDefinition, x, y);
            }
            else if (Report.GetVisualElementByGuid(visualElementGuid) is ReportVisualElement reportVisualElement)
            {
                _ApplicationDriver.ShowContextMenuForElement(reportVisualElement, x, y);
            }
        }

        /// <summary>
        /// True while a copied Guid is held. Whether that element still exists is checked only when
        /// the paste itself runs.
        /// </summary>
        public bool CanPaste()
        {
            return _CopyVisualElementGuid.HasValue;
        }

        private void ShowContextMenu(float x, float y, float pageX, float pageY)
        {
            _ApplicationDriver.ShowContextMenu(x, y, pageX, pageY);
        }

        /// <summary>
        /// Copy/paste clipboard. It holds only the source element's Guid, so a paste clones the
        /// element as it is at paste time, not at copy time.
        /// </summary>
        private Guid? _CopyVisualElementGuid = null;

        /// <summary>
        /// Stores the Guid only if the element exists in the current report. An unknown Guid clears
        /// any earlier copy instead of keeping it.
        /// </summary>
        public void CopyVisualElement(Guid visualElementGuid)
        {
            ReportVisualElement visualElement = Report.GetVisualElementByGuid(visualElementGuid);

            if (visualElement == null)
            {
                _CopyVisualElementGuid = null;

                return;
            }

            _CopyVisualElementGuid = visualElementGuid;
        }

        /// <summary>
        /// Pastes at a given page position. The clone goes through InsertVisualElement, which
        /// dispatches by type and runs the limit check, undo registration and page command for that
        /// type.
        /// </summary>
        public void PasteVisualElement(float pageX, float pageY)
        {
            if (!_CopyVisualElementGuid.HasValue)
            {
                return;
            }

            ReportVisualElement visualElement = Report.GetVisualElementByGuid(_CopyVisualElementGuid.Value);

            if (visualElement == null)
            {
                _CopyVisualElementGuid = null;

                return;
            }

            if (CheckVisualElementsLimit())
            {
                return;
            }

            ReportVisualElement newVisualElement = visualElement.Clone();

            // Negative coordinates clamp to 0 and fractions are truncated: pageX -12.7 gives 0,
            // and 40.9 gives 40.
            int left = (int)Math.Max(0, pageX);
            int top = (int)Math.Max(0, pageY);

            newVisualElement.Left = left;
            newVisualElement.Top = top;

            InsertVisualElement(newVisualElement);
        }

        /// <summary>
        /// Host-initiated delete. Unlike Web_OnVisualItemDeleted, it also tells the page to remove
        /// the element, because the page did not start this removal. When the driver forbids
        /// content changes, nothing happens.
        /// </summary>
        public void DeleteVisualElement(ReportVisualElement visualElement)
        {
            if (!_ApplicationDriver.CanUpdateVisualReportContent())
            {
                return;
            }

            Guid visualElementGuid = visualElement.Guid;

            ValdeTra.Mpp.MPPFile projectFile = _ApplicationDriver.GetProjectFile();

            // The undo action is registered before the element is removed from the report.
            ValdeTra.src.support.UndoSystem.EditActions.Reports.DeleteVisualElementUndoEditAction.Register(Report.Definition.Guid, projectFile);

            Report.RemoveVisualElementByGuid(visualElementGuid);

            DeleteVisualElementCommand.SetArguments(visualElementGuid).Call(_WebViewManager);
        }

        public void SendBeforeAfterPrintCommand(bool before)
        {
            BeforeAfterPrintCommand.SetArguments(before).Call(_WebViewManager);
        }

        /// <summary>
        /// Applies a single cell's custom format to a table. The first stored entry with the same
        /// Row and Column is replaced in place; otherwise the format is appended. An identical
        /// entry returns before the undo action, so no empty undo step is recorded.
        /// </summary>
        private void UpdateTableCellFormat(Guid visualElementGuid, TableVisualElementCellFormat cellFormat)
        {
            TableVisualElement visualElementDefinition = Report.GetVisualElementByGuid(visualElementGuid) as TableVisualElement;

            if (visualElementDefinition == null)
            {
                return;
            }

            // Works on a list copy. The table sees the change only when the array is assigned back
            // at the end, after the undo action has been registered.
            var formatCustomCells = visualElementDefinition.CustomCellsFormat.ToList();

            TableVisualElementCellFormat currentFormat = formatCustomCells.FirstOrDefault(cell => cell.Row == cellFormat.Row && cell.Column == cellFormat.Column);

            if (currentFormat != null)
            {
                var index = formatCustomCells.IndexOf(currentFormat);

                if (currentFormat.HaveTheSameValues(cellFormat))
                {
                    return;
                }

                currentFormat = cellFormat;

                // The incoming object itself takes the found slot.
                formatCustomCells[index] = currentFormat;
            }
            else
            {
                formatCustomCells.Add(cellFormat);
            }

            ValdeTra.Mpp.MPPFile projectFile = _ApplicationDriver.GetProjectFile();

            ValdeTra.src.support.UndoSystem.EditActions.Reports.UpdateVisualElementDefinitionUndoEditAction.Register(Report.Definition.Guid, projectFile);

            visualElementDefinition.CustomCellsFormat = formatCustomCells.ToArray();
        }

        /// <summary>
        /// Keeps only items whose element exists and whose DisplayOrder differs. If none differ, no
        /// undo step is recorded; otherwise one undo action covers the whole batch. Example: the
        /// page sends A:1 and B:2 while A is already 1 and B is 3, so only B changes, to 2.
        /// </summary>
        private void Web_OnUpdateDisplayOrder(UpdateDisplayOrderCommandReceiver.UpdatedDisplayOrder[] updatedItems)
        {
            var changedItems = updatedItems.Where(updatedItem =>
            {
                ReportVisualElement visualElement = Report.GetVisualElementByGuid(updatedItem.Guid);

                if (visualElement == null)
                {
                    return false;
                }
                else
                {
                    return visualElement.DisplayOrder != updatedItem.DisplayOrder;
                }
            }).ToArray();

            if (changedItems.Length == 0)
            {
                return;
            }

            ValdeTra.Mpp.MPPFile projectFile = _ApplicationDriver.GetProjectFile();

            ValdeTra.src.support.UndoSystem.EditActions.Reports.UpdateVisualElementDefinitionUndoEditAction.Register(Report.Definition.Guid, projectFile);

            foreach (var updatedDisplayOrder in changedItems)
            {
                // Looked up again because the filtered array holds only the page's values, not the
                // elements.
                ReportVisualElement visualElement = Report.GetVisualElementByGuid(updatedDisplayOrder.Guid);

                if (visualElement == null)
                {
                    continue;
                }

                visualElement.DisplayOrder = updatedDisplayOrder.DisplayOrder;
            }
        }

        private void Web_OnCopyShortcutForwarded(Guid? visualElementGuid)
        {
            // A copy shortcut with no selected element clears the clipboard, so a later paste does
            // nothing.
            if (!visualElementGuid.HasValue)
            {
                _CopyVisualElementGuid = null;

                return;
            }

            CopyVisualElement(visualElementGuid.Value);
        }

        /// <summary>
        /// A keyboard paste has no mouse position. The element is cloned now, and the page is asked
        /// for its viewport before the clone is placed in Paste_OnViewportCenterReceived. The limit
        /// is checked here and again when the clone is inserted.
        /// </summary>
        private void Web_OnPasteShortcutForwarded()
        {
            if (!_CopyVisualElementGuid.HasValue)
            {
                return;
            }

            ReportVisualElement visualElement = Report.GetVisualElementByGuid(_CopyVisualElementGuid.Value);

            if (visualElement == null)
            {
                _CopyVisualElementGuid = null;

                return;
            }

            if (CheckVisualElementsLimit())
            {
                return;
            }

            ReportVisualElement newVisualElement = visualElement.Clone();

            GetViewportCenterCommand.SetArguments()
                .Call(_WebViewManager, (viewportCenterX, viewportCenterY, viewportWidth, viewportHeight) => Paste_OnViewportCenterReceived(newVisualElement, viewportCenterX, viewportCenterY, viewportWidth, viewportHeight));
        }

        /// <summary>
        /// Top sits a third of the viewport height above its center: with center Y 400 and height
        /// 600, Top is 200. Tables and charts are centered on viewportCenterX and shifted left by
        /// half the panel width when IsVisibileFieldsPanel returns false. Other elements end at
        /// viewportCenterX and shift right by half the panel width when it returns true. Example: a
        /// 200-wide table, center X 500, panel 300, IsVisibileFieldsPanel false gives Left 500 -
        /// 100 - 150 = 250.
        /// </summary>
        private void Paste_OnViewportCenterReceived(ReportVisualElement newVisualElement, int viewportCenterX, int viewportCenterY, int viewportWidth, int viewportHeight)
        {
            newVisualElement.Top = viewportCenterY - viewportHeight / 3;

            bool isTableOrChart = newVisualElement.Type == ReportVisualElementTypes.Table
                || newVisualElement.Type == ReportVisualElementTypes.Chart;

            //Tables and charts are positioned from the center
            if (isTableOrChart)
            {
                newVisualElement.Left = (viewportCenterX - newVisualElement.Width / 2);

                if (!_ApplicationDriver.IsVisibileFieldsPanel())
                {
                    int panelWidth = _ApplicationDriver.GetFieldsPanelWidth();

                    newVisualElement.Left -= panelWidth / 2;
                }
            }
            else //Any other type of element is positioned from the right
            {
                newVisualElement.Left = (viewportCenterX - newVisualElement.Width);

                if (_ApplicationDriver.IsVisibileFieldsPanel())
                {
                    int panelWidth = _ApplicationDriver.GetFieldsPanelWidth();

                    newVisualElement.Left += panelWidth / 2;
                }
            }

            // Clamped so the element never starts left of or above the page origin.
            newVisualElement.Left = Math.Max(0, newVisualElement.Left);
            newVisualElement.Top = Math.Max(0, newVisualElement.Top);

            InsertVisualElement(newVisualElement);
        }

        private void Web_OnUndoShortcutForwarded()
        {
            // The clipboard is cleared before undo and redo, so a paste after either does nothing
            // until something is copied again.
            _CopyVisualElementGuid = null;

            _ApplicationDriver.Undo();
        }

        private void Web_OnRedoShortcutForwarded()
        {
            _CopyVisualElementGuid = null;

            _ApplicationDriver.Redo();
        }

        /**
         * This method is needed to handle deletion of the visual elements that are based on HTML templates (such as Charts, f.e.),
         * which send serialized commands from the web-app when they are removed.
         */
        private void Web_OnVisualItemDeleted(Guid visualElementGuid)
        {
            // When edits are not allowed, the model is left untouched and the page is refreshed
            // from the unchanged definition, which still contains the element. No delete command
            // is sent back, because the page started the removal.
            if (!_ApplicationDriver.CanUpdateVisualReportContent())
            {
                Refresh(true, false);

                return;
            }

            ValdeTra.Mpp.MPPFile projectFile = _ApplicationDriver.GetProjectFile();

            ValdeTra.src.support.UndoSystem.EditActions.Reports.DeleteVisualElementUndoEditAction.Register(Report.Definition.Guid, projectFile);

            Report.RemoveVisualElementByGuid(visualElementGuid);
        }

        /// <summary>
        /// Stores the page's edited HTML for a text box. A Guid that is not a text box, or content
        /// that has not changed, returns before the undo action, so nothing is recorded.
        /// </summary>
        private void SetTextBoxCustomTextContent(Guid visualElementGuid, string htmlContent)
        {
            if (!(Report.GetVisualElementByGuid(visualElementGuid) is TextBoxVisualElement textBoxDefinition))
            {
                return;
            }

            if (htmlContent == textBoxDefinition.Content)
            {
                return;
            }

            ValdeTra.Mpp.MPPFile projectFile = _ApplicationDriver.GetProjectFile();

            ValdeTra.src.support.UndoSystem.EditActions.Reports.UpdateVisualElementDefinitionUndoEditAction.Register(Report.Definition.Guid, projectFile);

            textBoxDefinition.Content = htmlContent;
        }

        /// <summary>
        /// Replaces the column widths only when the page's values differ element by element. The
        /// array received from the page is assigned as the table's widths.
        /// </summary>
        private void UpdateTableColumnsWidthDistribution(Guid visualElementGuid, int[] widthsDistribution)
        {
            if (!(Report.GetVisualElementByGuid(visualElementGuid) is TableVisualElement tableDefinition))
            {
                return;
            }

            if (widthsDistribution.SequenceEqual(tableDefinition.ColumnWidths))
            {
                return;
            }

            ValdeTra.Mpp.MPPFile projectFile = _ApplicationDriver.GetProjectFile();

            ValdeTra.src.support.UndoSystem.EditActions.Reports.UpdateVisualElementDefinitionUndoEditAction.Register(Report.Definition.Guid, projectFile);

            tableDefinition.ColumnWidths = widthsDistribution;
        }

        /// <summary>
        /// Called after a move or resize in the page, and hides the context menu on every call,
        /// even when nothing changed. Geometry and, for tables, column widths are compared first.
        /// Any difference records one undo action and rewrites all four fields. A null columnsWidth
        /// leaves a table's widths untouched.
        /// </summary>
        private void SetVisualElementMetrics(Guid visualElementGuid, int x, int y, int width, int height, int[] columnsWidth)
        {
            _ApplicationDriver.HideContextualMenu();

            ReportVisualElement definition = Report.GetVisualElementByGuid(visualElementGuid);

            if (definition == null)
            {
                return;
            }

            // Example: the model holds 10, 20, 300, 150 and the page sends 10, 25, 300, 150. Only
            // Top differs, yet Left, Top, Width and Height are all reassigned below.
            bool changed = definition.Left != x || definition.Top != y || definition.Width != width || definition.Height != height;
            bool nestedChanged = false;

            if (columnsWidth != null && definition is TableVisualElement tableVisualElement)
            {
                if (!tableVisualElement.ColumnWidths.SequenceEqual(columnsWidth))
                {
                    changed = true;
                    nestedChanged = true;
                }
            }

            if (!changed)
            {
                return;
            }

            ValdeTra.Mpp.MPPFile projectFile = _ApplicationDriver.GetProjectFile();

            ValdeTra.src.support.UndoSystem.EditActions.Reports.UpdateVisualElementDefinitionUndoEditAction.Register(Report.Definition.Guid, projectFile);

            definition.Left = x;
            definition.Top = y;
            definition.Width = width;
            definition.Height = height;

            if (nestedChanged)
            {
                if (definition is TableVisualElement fullTableDefinition)
                {
                    fullTableDefinition.ColumnWidths = columnsWidth;
                }
            }
        }

        #endregion General Events Handling

        #region Actions

        #region Handling Events from js-app

        /// <summary>
        /// The fields panel applies only to tables and charts. Selecting any other element, or an
        /// unknown Guid, closes it.
        /// </summary>
        private void OnShowFieldsPanel(Guid visualElementGuid)
        {
            TableVisualElement tableDefinition = Report.GetTableDefinitionByGuid(visualElementGuid);

            if (tableDefinition != null)
            {
                _ApplicationDriver.ShowFieldsPanel(tableDefinition);

                return;
            }

            ChartVisualElement chartDefinition = Report.GetChartDefinitionByGuid(visualElementGuid);

            if (chartDefinition != null)
            {
                _ApplicationDriver.ShowFieldsPanel(chartDefinition);

                return;
            }

            _ApplicationDriver.CloseFieldsPanel();
        }

        /// <summary>
        /// Uses the same table, chart, then any-element order as the context menu. An unknown Guid
        /// opens no dialog.
        /// </summary>
        private void OnShowCustomizationDialog(Guid visualElementGuid)
        {
            TableVisualElement tableDefinition = Report.GetTableDefinitionByGuid(visualElementGuid);

            if (tableDefinition != null)
            {
                _ApplicationDriver.ShowCustomizationDialog(tableDefinition);

                return;
            }

            ChartVisualElement chartDefinition = Report.GetChartDefinitionByGuid(visualElementGuid);

            if (chartDefinition != null)
            {
                _ApplicationDriver.ShowCustomizationDialog(chartDefinition);

                return;
            }

            ReportVisualElement visualElementDefinition = Report.GetVisualElementByGuid(visualElementGuid);

            if (visualElementDefinition != null)
            {
                _ApplicationDriver.ShowCustomizationDialog(visualElementDefinition);

                return;
            }
        }

        private void OnCloseFieldsPanel()
        {
            _ApplicationDriver.CloseFieldsPanel();
        }

        private void OnReportChanged()
        {
            _CopyVisualElementGuid = null;

            // The Ticks query gives each navigation a different URL. The new report reaches the
            // page only through Web_OnReportDesignerHtmlLoaded, and Ready is not reset here.
            _WebViewManager.Navigate($"{WebAppUrl}/ReportDesigner.html?t={DateTime.Now.Ticks}");
        }

        /// <summary>
        /// Second half of loading: the page announces it has loaded, and the definition, data and
        /// page settings go out in one initialization command with a callback. Report is read at
        /// this moment, so the page shows the report set most recently.
        /// </summary>
        private void Web_OnReportDesignerHtmlLoaded()
        {
            ValdeTra.Mpp.MPPFile projectFile = _ApplicationDriver.GetProjectFile();

            ReportDesignerConfig reportConfig = new ReportDesignerConfig(projectFile);
            // Page size sent to the web app follows ExportPaperSize, with width and height
            // swapped when ExportPaperIsLandscape is set.
            reportConfig.PageWidth = ExportPaperIsLandscape ? ExportPaperSize.Height : ExportPaperSize.Width;
            reportConfig.PageHeight = ExportPaperIsLandscape ? ExportPaperSize.Width : ExportPaperSize.Height;
            // The designer page is always initialized as editable by this controller.
            reportConfig.IsEditable = true;

            InitializeReportDesignerCommand.SetArguments(Report.Definition, Report.Data, reportConfig)
                .Call(_WebViewManager, Web_OnReportDesignerInitializationFinished);
        }


        /// <summary>
        /// Guards the chart, table and text box insert paths. It becomes true after the first
        /// successful initialization and stays true afterwards, including across later report
        /// changes.
        /// </summary>
        public bool Ready { get; private set; } = false;

        private void Web_OnReportDesignerInitializationFinished(bool success)
        {
            // A failed initialization leaves Ready as it was.
            if (!success)
            {
                return;
            }

            Ready = true;
        }
        #endregion Handling Events from js-app

        #region New Report

        /// <summary>
        /// The three named entry points build a preset definition and pass it, with the title, to
        /// NewReportFromPreset.
        /// </summary>
        public void NewReportBlank(string reportName)
        {
            ReportDefinition blankReportDefinition = BlankReportPreset.Build(reportName);

            NewReportFromPreset(blankReportDefinition, reportName);
        }

        public void NewReportChart(string reportName)
        {
            ReportDefinition chartReportDefinition = ChartReportPreset.Build(reportName);

            NewReportFromPreset(chartReportDefinition, reportName);
        }

        public void NewReportTable(string reportName)
        {
            ReportDefinition chartReportDefinition = TableReportPreset.Build(reportName);

            NewReportFromPreset(chartReportDefinition, reportName);
        }

        /// <summary>
        /// Works on a copy of the preset made without copying its Guid, so the preset object is not
        /// the one stored. Data is extracted from the project for the copy, and the report is added
        /// to the project file. Only then does assigning Report reload the page. A null reportName
        /// keeps the preset's own title.
        /// </summary>
        public void NewReportFromPreset(ReportDefinition presetReportDefinition, string reportName = null)
        {
            ReportDefinition reportDefinitionCopy = new ReportDefinition(presetReportDefinition, copyGuid: false);

            if (reportName != null)
            {
                reportDefinitionCopy.Title = reportName;
            }

            ValdeTra.Mpp.MPPFile projectFile = _ApplicationDriver.GetProjectFile();

            ReportData reportData = DataProvider.ExtractReportData(projectFile, reportDefinitionCopy);

            Report report = Report.Build(reportDefinitionCopy, reportData);

            AddReportToMpp(report);

            Report = report;
        }

        /// <summary>
        /// Without a project file the report is still shown but not stored. Otherwise an insert
        /// undo action is registered, the definition is added to the project's report list, and the
        /// application is flagged as changed.
        /// </summary>
        private void AddReportToMpp(Report report)
        {
            ValdeTra.Mpp.MPPFile projectFile = _ApplicationDriver.GetProjectFile();

            if (projectFile == null)
            {
                return;
            }

            projectFile.undoManager.RegisterAction(ValdeTra.Mpp.UndoRedo.ActionType.Reports_Report_Insert);

            projectFile.VisualReports.AddReport(report.Definition);
            AlveTra.Global.app.changesWereMade = true;
        }

        #endregion New Report

        #region Open Report

        /// <summary>
        /// A definition whose Guid is not in the project is opened as a new report. A title clash
        /// prompts for another name, and an empty, unchanged or still-clashing answer returns false
        /// with nothing opened. A definition already in the project, or any definition when there
        /// is no project file, is shown directly with freshly extracted data and is not added
        /// again.
        /// </summary>
        public bool OpenReport(ReportDefinition reportDefinition)
        {
            ValdeTra.Mpp.MPPFile projectFile = _ApplicationDriver.GetProjectFile();

            if (projectFile != null && projectFile.VisualReports.GetReport(reportDefinition.Guid) == null /*We are opening report, not a report template*/)
            {
                if (projectFile.VisualReports.Exists(reportDefinition.Title))
                {
                    var newTitle = _ApplicationDriver.PromptForReportName(reportDefinition.Title);

                    if (string.IsNullOrEmpty(newTitle) || newTitle == reportDefinition.Title || projectFile.VisualReports.Exists(newTitle))
                    {
                        return false;
                    }

                    reportDefinition.Title = newTitle;
                }

                // The new Guid is written onto the caller's object before NewReportFromPreset
                // copies it.
                reportDefinition.Guid = Guid.NewGuid();

                NewReportFromPreset(reportDefinition, reportDefinition.Title);

                return true;
            }

            ReportData reportData = DataProvider.ExtractReportData(projectFile, reportDefinition);

            Report report = new Report()
            {
                Definition = reportDefinition,
                Data = reportData
            };

            Report = report;

            return true;
        }

        #endregion Open Report

        #region Insert Visual Elements

        /// <summary>
        /// Returns true when the limit is reached, meaning the caller must stop, and raises the
        /// limit event each time that happens.
        /// </summary>
        private bool CheckVisualElementsLimit()
        {
            bool limitReached = Report.Definition.ReachedVisualElementsLimit();

            if (limitReached)
            {
                VisualElementsLimitPerReportReached?.Invoke(this, EventArgs.Empty);
            }

            return limitReached;
        }

        /// <summary>
        /// Dispatches on runtime type, testing text box, chart, table and image in that order.
        /// Null, or a type matching none of them, is ignored.
        /// </summary>
        public void InsertVisualElement(ReportVisualElement visualElement)
        {
            if (visualElement == null)
            {
                return;
            }

            if (visualElement is TextBoxVisualElement)
            {
                InsertTextBox(visualElement as TextBoxVisualElement);
            }
            else if (visualElement is ChartVisualElement)
            {
                InsertChart(visualElement as ChartVisualElement);
            }
            else if (visualElement is TableVisualElement)
            {
                InsertTable(visualElement as TableVisualElement);
            }
            else if (visualElement is ImageVisualElement)
            {
                InsertImage(visualElement as ImageVisualElement);
            }
        }

        /// <summary>
        /// The limit is checked before asking the page for the viewport, and again in
        /// InsertImage(ImageVisualElement). Unlike the chart, table and text box paths, this one
        /// has no Ready check.
        /// </summary>
        public void InsertImage(string imageDataUri)
        {
            if (CheckVisualElementsLimit())
            {
                return;
            }

            GetViewportCenterCommand.SetArguments()
                .Call(_WebViewManager, (viewportCenterX, viewportCenterY, viewportWidth, viewportHeight) => InsertImage_OnViewportCenterReceived(imageDataUri, viewportCenterX, viewportCenterY, viewportWidth, viewportHeight));
        }

        /// <summary>
        /// New images are 100 by 100 and placed with the right edge at the viewport center, moved
        /// right by half the panel width when the fields panel is visible. Example: center 500,
        /// 400, viewport height 600, visible panel 300 gives Left 500 - 100 + 150 = 550 and Top 400
        /// - 200 = 200.
        /// </summary>
        private void InsertImage_OnViewportCenterReceived(string imageDataUri, int viewportCenterX, int viewportCenterY, int viewportWidth, int viewportHeight)
        {
            ImageVisualElement imageDefinition = new ImageVisualElement()
            {
                Left = 0,
                Top = 0,
                Width = 100,
                Height = 100,
                Data = imageDataUri
            };

            imageDefinition.Left = viewportCenterX - imageDefinition.Width;
            imageDefinition.Top = viewportCenterY - viewportHeight / 3;

            if (_ApplicationDriver.IsVisibileFieldsPanel())
            {
                int panelWidth = _ApplicationDriver.GetFieldsPanelWidth();

                imageDefinition.Left += panelWidth / 2;
            }

            imageDefinition.Left = Math.Max(0, imageDefinition.Left);
            imageDefinition.Top = Math.Max(0, imageDefinition.Top);

            InsertImage(imageDefinition);
        }

        /// <summary>
        /// Follows the common insert order: null and limit checks, undo action, add to the
        /// definition, then send to the page. The image command carries only the element, with no
        /// extracted data.
        /// </summary>
        public void InsertImage(ImageVisualElement imageVisualElement)
        {
            if (imageVisualElement == null)
            {
                return;
            }

            if (CheckVisualElementsLimit())
            {
                return;
            }

            ValdeTra.Mpp.MPPFile projectFile = _ApplicationDriver.GetProjectFile();

            ValdeTra.src.support.UndoSystem.EditActions.Reports.InsertVisualElementUndoEditAction.Register(Report.Definition.Guid, projectFile);

            Report.Definition.Insert(imageVisualElement);

            InsertImageCommand.SetArguments(imageVisualElement).Call(_WebViewManager);
        }

        /// <summary>
        /// Returns the matching preset Build result for Bar, Column, Line or Pie, and null for any
        /// other value.
        /// </summary>
        public static ChartVisualElement GetDefaultChartDefinition(ChartTypes chartType)
        {
            switch (chartType)
            {
                case ChartTypes.Bar:
                    return BarChartDefinition.Build();

                case ChartTypes.Column:
                    return ColumnChartDefinition.Build();

                case ChartTypes.Line:
                    return LineChartDefinition.Build();

                case ChartTypes.Pie:
                    return PieChartDefinition.Build();
            }

            return null;
        }

        /// <summary>
        /// Ignored until Ready. Placement happens in the viewport callback, and the limit is
        /// checked only at insert time in InsertChart(ChartVisualElement).
        /// </summary>
        public void InsertChart(ChartTypes chartType)
        {
            if (!Ready)
            {
                return;
            }

            GetViewportCenterCommand.SetArguments()
                .Call(_WebViewManager, (viewportCenterX, viewportCenterY, viewportWidth, viewportHeight) => InsertChart_OnViewportCenterReceived(chartType, viewportCenterX, viewportCenterY, viewportWidth, viewportHeight));
        }

        /// <summary>
        /// Positioned like tables: half the chart width left of the viewport center and a third of
        /// the viewport height above it. It is shifted left by half the panel width when
        /// IsVisibileFieldsPanel returns false, then clamped to 0.
        /// </summary>
        private void InsertChart_OnViewportCenterReceived(ChartTypes chartType, int viewportCenterX, int viewportCenterY, int viewportWidth, int viewportHeight)
        {
            ChartVisualElement chartDefinition = GetDefaultChartDefinition(chartType);

            chartDefinition.Left = viewportCenterX - chartDefinition.Width / 2;
            chartDefinition.Top = viewportCenterY - viewportHeight / 3;

            if (!_ApplicationDriver.IsVisibileFieldsPanel())
            {
                int panelWidth = _ApplicationDriver.GetFieldsPanelWidth();

                chartDefinition.Left -= panelWidth / 2;
            }

            chartDefinition.Left = Math.Max(0, chartDefinition.Left);
            chartDefinition.Top = Math.Max(0, chartDefinition.Top);

            InsertChart(chartDefinition);
        }

        /// <summary>
        /// Unlike the table and text box overloads, this one does not test Ready. After the element
        /// is added, chart data is extracted from the project and sent with it so the page can draw
        /// the chart.
        /// </summary>
        public void InsertChart(ChartVisualElement chartDefinition)
        {
            if (CheckVisualElementsLimit())
            {
                return;
            }

            ValdeTra.Mpp.MPPFile projectFile = _ApplicationDriver.GetProjectFile();

            ValdeTra.src.support.UndoSystem.EditActions.Reports.InsertVisualElementUndoEditAction.Register(Report.Definition.Guid, projectFile);

            Report.Definition.Insert(chartDefinition);

            ChartData chartData = DataProvider.ExtractChartData(projectFile, chartDefinition);
            InsertChartCommand.SetArguments(chartDefinition, chartData).Call(_WebViewManager);
        }

        /// <summary>
        /// The limit is checked before the viewport request and again in
        /// InsertTable(TableVisualElement) when the table is actually added.
        /// </summary>
        public void InsertTable()
        {
            if (!Ready)
            {
                return;
            }

            if (CheckVisualElementsLimit())
            {
                return;
            }

            GetViewportCenterCommand.SetArguments()
                .Call(_WebViewManager, InsertTable_OnViewportCenterReceived);
        }

        /// <summary>
        /// Example with a default table 400 wide, center X 600, panel 250 and IsVisibileFieldsPanel
        /// false: Left is 600 - 200 - 125 = 275, then clamped to 0 if negative.
        /// </summary>
        private void InsertTable_OnViewportCenterReceived(int viewportCenterX, int viewportCenterY, int viewportWidth, int viewportHeight)
        {
            TableVisualElement tableDefinition = TableDefaultDefinition.Build();

            tableDefinition.Left = viewportCenterX - tableDefinition.Width / 2;
            tableDefinition.Top = viewportCenterY - viewportHeight / 3;

            if (!_ApplicationDriver.IsVisibileFieldsPanel())
            {
                int panelWidth = _ApplicationDriver.GetFieldsPanelWidth();

                tableDefinition.Left -= panelWidth / 2;
            }

            tableDefinition.Left = Math.Max(0, tableDefinition.Left);
            tableDefinition.Top = Math.Max(0, tableDefinition.Top);

            InsertTable(tableDefinition);
        }

        /// <summary>
        /// Null, Ready and the limit are all tested before any change. Table data is extracted
        /// after the element is added and is sent with it.
        /// </summary>
        public void InsertTable(TableVisualElement tableVisualElement)
        {
            if (tableVisualElement == null)
            {
                return;
            }

            if (!Ready)
            {
                return;
            }

            if (CheckVisualElementsLimit())
            {
                return;
            }

            ValdeTra.Mpp.MPPFile projectFile = _ApplicationDriver.GetProjectFile();

            ValdeTra.src.support.UndoSystem.EditActions.Reports.InsertVisualElementUndoEditAction.Register(Report.Definition.Guid, projectFile);

            Report.Definition.Insert(tableVisualElement);

            TableDataSet tableData = DataProvider.ExtractTableData(projectFile, tableVisualElement);
            InsertTableCommand.SetArguments(tableVisualElement, tableData).Call(_WebViewManager);
        }

        /**
         * This method prepares the web-app for the insertion of the TextBox visualElement.
         * Visual element will not be added untill the TextBoxPositioningReceived command is received.
         * 
         * Width and Height of the visual element are being calculated from the dragged mouse area.
         * 
         */
        public void InsertTextBox()
        {
            if (!Ready)
            {
                return;
            }

            // The page calls back with the dragged rectangle, which is routed to
            // InsertTextBox(int, int, int, int).
            StartInsertTextBoxCommand.SetArguments().Call(_WebViewManager, InsertTextBox);
        }

        /// <summary>
        /// Builds a text box from the dragged rectangle with centered placeholder HTML. Ready and
        /// the limit are tested here and again in the element overload.
        /// </summary>
        public void InsertTextBox(int left, int top, int width, int height)
        {
            if (!Ready)
            {
                return;
            }

            if (CheckVisualElementsLimit())
            {
                return;
            }

            TextBoxVisualElement textBoxVisualElement = new TextBoxVisualElement()
            {
                Left = left,
                Top = top,
                Width = width,
                Height = height,
                Content = @"<p class=""ql-align-center"">New Textbox</p>",
            };

            InsertTextBox(textBoxVisualElement);
        }

        /// <summary>
        /// Text boxes carry no extracted data, so the page receives only the element.
        /// </summary>
        public void InsertTextBox(TextBoxVisualElement textBoxVisualElement)
        {
            if (textBoxVisualElement == null)
            {
                return;
            }

            if (!Ready)
            {
                return;
            }

            if (CheckVisualElementsLimit())
            {
                return;
            }

            ValdeTra.Mpp.MPPFile projectFile = _ApplicationDriver.GetProjectFile();

            ValdeTra.src.support.UndoSystem.EditActions.Reports.InsertVisualElementUndoEditAction.Register(Report.Definition.Guid, projectFile);

            Report.Definition.Insert(textBoxVisualElement);

            InsertTextBoxCommand.SetArguments(textBoxVisualElement).Call(_WebViewManager);
        }
        #endregion Insert Visual Elements

        #region Update Visual Elements

        /// <summary>
        /// Entry point from the fields panel. The update is treated as a data change, so one
        /// identical to the stored element is skipped. Null throws here, unlike most methods in
        /// this class, which return quietly.
        /// </summary>
        public void OnFieldsPanelDefinitionUpdated(ReportVisualElement updatedDefinition)
        {
            if (updatedDefinition == null)
            {
                throw new ArgumentNullException(nameof(updatedDefinition));
            }

            UpdateVisualElement(updatedDefinition, uiCustomizationChanges: false);
        }

        /**
         * Update Visual Element definition that corresponds to the one passed
         */
        public void UpdateVisualElement(ReportVisualElement definition, bool uiCustomizationChanges)
        {
            // The element is looked up by Guid in the definition. One not in the report is ignored
            // before any undo action.
            ReportVisualElement visualElementDefinitionToUpdate = Report.Definition.GetVisualElementByGuid(definition.Guid);

            if (visualElementDefinitionToUpdate == null)
            {
                return;
            }

            // Identical values are skipped only when uiCustomizationChanges is false. A
            // customization update always records an undo step and resends, even when nothing
            // differs.
            if (!uiCustomizationChanges && definition.HaveTheSameValues(visualElementDefinitionToUpdate, true))
            {
                return;
            }

            ValdeTra.Mpp.MPPFile projectFile = _ApplicationDriver.GetProjectFile();

            ValdeTra.src.support.UndoSystem.EditActions.Reports.UpdateVisualElementDefinitionUndoEditAction.Register(Report.Definition.Guid, projectFile);

            // Tables and charts re-extract data and store it through Report.Update. Text boxes are
            // only resent, and images are stored and resent. Any other type registers the undo
            // action and stops.
            switch (definition.Type)
            {
                case ReportVisualElementTypes.Textbox:
                    UpdateTextBoxVisualElement(definition as TextBoxVisualElement);
                    break;

                case ReportVisualElementTypes.Table:
                    UpdateTableVisualElement(definition as TableVisualElement);
                    break;

                case ReportVisualElementTypes.Chart:
                    UpdateChartVisualElement(definition as ChartVisualElement);
                    break;

                case ReportVisualElementTypes.Image:
                    UpdateImageVisualElement(definition as ImageVisualElement);
                    break;

                default:
                    break;
            }
        }

        public void UpdateTextBoxVisualElement(TextBoxVisualElement definition)
        {
            // Sends the definition to the page without calling Report.Update, unlike the other
            // three update methods.
            UpdateVisualElementCommand.SetArguments(definition).Call(_WebViewManager);
        }

        /// <summary>
        /// Fresh table data for the new definition is stored in the report before the page receives
        /// both, so the model and the page hold the same data.
        /// </summary>
        public void UpdateTableVisualElement(TableVisualElement definition)
        {
            ValdeTra.Mpp.MPPFile projectFile = _ApplicationDriver.GetProjectFile();

            TableDataSet tableData = DataProvider.ExtractTableData(projectFile, definition);

            Report.Update(definition, tableData);

            UpdateVisualElementCommand.SetArguments(definition, tableData)
                .Call(_WebViewManager);
        }

        /// <summary>
        /// Same flow as tables, using chart data extracted for the new definition.
        /// </summary>
        public void UpdateChartVisualElement(ChartVisualElement definition)
        {
            ValdeTra.Mpp.MPPFile projectFile = _ApplicationDriver.GetProjectFile();

            ChartData chartData = DataProvider.ExtractChartData(projectFile, definition);

            Report.Update(definition, chartData);

            UpdateVisualElementCommand.SetArguments(definition, chartData)
                .Call(_WebViewManager);
        }

        public void UpdateImageVisualElement(ImageVisualElement definition)
        {
            // Images carry no data, so only the definition is stored and sent.
            Report.Update(definition);

            UpdateVisualElementCommand.SetArguments(definition).Call(_WebViewManager);
        }

        #endregion Update Visual Elements

        #region Page Breaks

        /**
         * Toggle page breaks
         */
        public void TogglePageBreaks()
        {
            // Goes through the property, so each toggle is also sent to the page.
            ShowPageBreaks = !ShowPageBreaks;
        }

        #endregion Page Breaks



        #region Refresh

        /// <summary>
        /// Re-extracts data for the whole definition from the project and resends the full report.
        /// newItems and preserveFocus are passed to the page unchanged; Web_OnVisualItemDeleted
        /// calls this with true and false.
        /// </summary>
        public void Refresh(bool newItems, bool preserveFocus)
        {
            ValdeTra.Mpp.MPPFile projectFile = _ApplicationDriver.GetProjectFile();

            Report.Data = DataProvider.ExtractReportData(projectFile, Report.Definition);

            RefreshReportCommand.SetArguments(Report, newItems, preserveFocus).Call(_WebViewManager);
        }

        #endregion Refresh

        #region Export

        public Task<Stream> ExportToPdf()
        {
            // Both exports capture what the web view renders, using the page size last sent
            // through SetPageSettingsCommand.
            return _WebViewManager.WebView.PrintToPdfStream();
        }

        public Task<Stream> ExportToPng(bool fullsize = true)
        {
            return _WebViewManager.WebView.ExportToPng(fullsize);
        }

        public void SetExportPaperSize(string name, double width, double height)
        {
            // Replaces the paper, and the setter resends the page size.
            ExportPaperSize = new PaperSize(name, width, height);
        }

        /// <summary>
        /// Applies the same orientation rule as Web_OnReportDesignerHtmlLoaded: a 4 x 6 paper in
        /// landscape sends width 6 and height 4. Runs on every change of size or orientation.
        /// </summary>
        private void OnExportPaperSizeChanged()
        {
            double width;
            double height;

            if (ExportPaperIsLandscape)
            {
                width = ExportPaperSize.Height;
                height = ExportPaperSize.Width;
            }
            else
            {
                width = ExportPaperSize.Width;
                height = ExportPaperSize.Height;
            }

            SetPageSettingsCommand.SetArguments(width, height).Call(_WebViewManager);
        }

        #endregion Export

        #endregion Actions
    }
}
