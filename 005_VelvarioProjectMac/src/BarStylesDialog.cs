/*
 * Runs a modal window for editing a view's Gantt bar styles. The styles are copied into a working
 * list and shown one per row in a six-column grid, and a format view below the grid edits the
 * shapes, colors and text of the style in the selected row. Selecting a cell loads that row's
 * style into the format view; changes made there are written back into the style and its
 * appearance cell, while edits typed into the grid update the name, task types, row and from/to
 * fields. Task types are stored as a bit mask and shown as comma-separated localized names through
 * a bit-to-name dictionary. OK replaces the view's style list with the working copies and raises
 * OkWasPressed; Cancel closes and drops them.
 */
using System;

using Foundation;
using AppKit;
using ObjCRuntime;
using System.Collections.Generic;
using ValdeTra.Mpp;
using CoreGraphics;
using ValdeTra.Support.Collections;
using static ValdeTra.BitMatrix;
using static Velvario.CommonAppLogic.GridViewModelPackage;
using ValdeTra;
using Velvario.ProjectMac.NSUtils;

using System.Linq;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Registers the class with the Objective-C runtime under this name so the XIB can refer to it;
    /// the base constructors below load the window nib of the same name.
    /// </summary>
    [Register(nameof(BarStylesDialog))]
    public class BarStylesDialog : NSWindowController
    {
        #region Variables
        /// <summary>
        /// Value of Style_From or Style_To meaning no field is set; GetFieldID also returns it when
        /// no column title matches.
        /// </summary>
        const int NoFieldId = 65535;
        /// <summary>
        /// Index into the task column titles that the From cell shows when Style_From equals
        /// NoFieldId.
        /// </summary>
        const int DefaultFromColumn = 35;
        const int DefaultToColumn = 36;

        MyDocument document;
        /// <summary>
        /// Handle of the modal session opened in showDialog and ended there once the loop exits.
        /// </summary>
        IntPtr session;
        /// <summary>
        /// Keeps the modal loop in showDialog running; WindowWillClose clears it.
        /// </summary>
        bool running;
        ViewData view;

        public Action OkWasPressed;
        /// <summary>
        /// Cell chosen by the last selection change; the sample-refresh handler uses its row to
        /// find which style to update.
        /// </summary>
        Coord _currentCell;
        /// <summary>
        /// While false, the SampleBarWasRefreshed handler does not write the format view's models
        /// back into a style, so loading a style into the view cannot overwrite it with half-set
        /// values.
        /// </summary>
        bool _sampleRefreshFlag = true;
        /// <summary>
        /// Read only in SetupGrid, where it is ANDed into the grid's and each cell's editable
        /// flags, so it must be set before the window loads to have any effect.
        /// </summary>
        public bool IsEditable { get; set; } = true;

        /// <summary>
        /// Controller whose view is placed inside formatBarStyleView and holds the start, middle,
        /// end and text models of the current style.
        /// </summary>
        FormatBarStyleController barController;
        /// <summary>
        /// Style currently loaded in the format view. After setup it points at an object in
        /// m_BarStylesFromView, so edits made through the view change the working copy directly.
        /// </summary>
        BarStyleGanttChart style;

        /// <summary>
        /// Maps each single-bit task-type mask to its localized name. The same instance is handed
        /// to the validator, and its enumeration order fixes the order of names in the task-type
        /// column.
        /// </summary>
        Dictionary<long, string> m_TaskTypesSet = new Dictionary<long, string>();
        /// <summary>
        /// Working copies of the view's styles, one per grid row in the same order; it replaces
        /// view.BarStyles only when OK is pressed.
        /// </summary>
        ArrayList m_BarStylesFromView;

        BarStylesValidator barStylesValidator;

        /// <summary>
        /// Default color handed to the format view in AwakeFromNib.
        /// </summary>
        NSColor fore = NSColor.FromCalibratedRgba(0.54117650f, 0.73333335f, 0.92941177f, 1);

        #endregion

        #region Constructors

        /// <summary>
        /// Copies the view's styles before building the task-type dictionary, and creates the
        /// validator only after the dictionary is filled so it sees every entry.
        /// </summary>
        public BarStylesDialog(ViewData viewData, MyDocument document) : base("BarStylesDialog")
        {
            view = viewData;
            this.document = document;

            InitializeBarStylesArray(view);
            GenerateTaskType();

            barStylesValidator = new BarStylesValidator(m_TaskTypesSet);
        }

        public BarStylesDialog() : base("BarStylesDialog")
        {
        }

        // Called when created from unmanaged code
        public BarStylesDialog(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public BarStylesDialog(NSCoder coder) : base(coder)
        {
            GenerateTaskType();
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }

        /// <summary>
        /// Returns at once if the document denies the bar styles function; otherwise it blocks the
        /// caller in a modal session until the window closes.
        /// </summary>
        public void showDialog()
        {
            if (!document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.barStylesWindow))
            {
                return;
            }
            running = true;
            // Opens a modal session rather than calling RunModal, so the loop below decides when
            // to stop.
            session = NSApplication.SharedApplication.BeginModalSession(Window);
            // The loop also ends once running is cleared when the window closes.
            int result = (int)NSModalResponse.Continue;

            // If the application starts the termination process,
            // stop the modal session
            while (running && result == (int)NSModalResponse.Continue)
            {
                // Returns Continue while the session is still running; any other response, such as
                // after StopModal, ends the loop.
                result = (int)NSApplication.SharedApplication.RunModalSession(session);
                // Waits for and handles the next run loop input before polling the session again.
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            // Ends the session in every exit path of the loop, whether running was cleared or a
            // non-Continue response came back.
            NSApplication.SharedApplication.EndModalSession(session);

        }

        /// <summary>
        /// Called by the window as it closes. It clears running so the loop in showDialog stops,
        /// closes the shared color panel that the format view may have opened, and stops the modal
        /// session.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSColorPanel.SharedColorPanel.Close();
            NSApplication.SharedApplication.StopModal();
            running = false;
        }

        /// <summary>
        /// Closes the shared color panel as well, so it does not stay on screen after OK or Cancel
        /// closes the window.
        /// </summary>
        public override void Close()
        {
            NSColorPanel.SharedColorPanel?.Close();

            base.Close();
        }

        #endregion

        #region Funcs


        /// <summary>
        /// Copies the current style into the four view models of the format view, converting stored
        /// integer colors to NSColor; SetStyleFromBarView performs the reverse mapping. With a null
        /// style it changes nothing and only restores the flag. The flag stays false while the
        /// models are assigned and is set to true at the end.
        /// </summary>
        void InitializeViewModel()
        {
            _sampleRefreshFlag = false;
            if (style == null)
            {
                _sampleRefreshFlag = true;
                return;
            }

            barController.View.StartShapeModel = new FormatBarStyle.ShapeModel
            {
                Shape = style.Start_Shape,
                Type = style.Start_Type,
                Color = MacUtils.GetColorAsNSColor(style.Start_Color),
            };

            barController.View.EndShapeModel = new FormatBarStyle.ShapeModel
            {
                Shape = style.End_Shape,
                Type = style.End_Type,
                Color = MacUtils.GetColorAsNSColor(style.End_Color),
            };

            barController.View.MiddleShapeModel = new FormatBarStyle.MiddleModel
            {
                Shape = style.Middle_Shape,
                Pattern = style.Middle_Pattern,
                Color = MacUtils.GetColorAsNSColor(style.Middle_Color),
            };

            barController.View.BarTextModel = new FormatBarStyle.TextModel
            {
                BarLeft = style.Bar_Left,
                BarInside = style.Bar_Inside,
                BarRight = style.Bar_Right,
                BarTop = style.Bar_Top,
                BarBottom = style.Bar_Bottom,
            };

            _sampleRefreshFlag = true;
        }
        #endregion

        /// <summary>
        /// Lets a helper adjust the window to the content scroll view, then records that this
        /// dialog was opened under its type name.
        /// </summary>
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            NSWindowUtils.AdjustSizeIfNecessary(Window, contentScrollView);
            ValdeTra.src.support.Tracking.Tracking.Track_DialogOpened(GetType().Name);
        }

        /// <summary>
        /// Builds the format view and the grid once the outlets are connected. The format view
        /// fills formatBarStyleView at its current size. The style is chosen and its models set
        /// before InitializeView runs, and SetupGrid comes last because it reads view,
        /// m_BarStylesFromView and barController. With no ViewData, style stays null and
        /// InitializeViewModel leaves the models unset.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();


            barController = new FormatBarStyleController();
            barController.View.Frame = new CGRect(0, 0, this.formatBarStyleView.Frame.Width, this.formatBarStyleView.Frame.Height);
            this.formatBarStyleView.AddSubview(barController.View);

            barController.View.DefaultColor = fore;

            SetLanguage();

            if (view != null)
            {
                // Takes the first style of the view's own list, not its copy. SetupGrid then
                // selects cell (0,0), which replaces it with the copy held by the first grid row.
                style = (BarStyleGanttChart)view.BarStyles[0];
            }

            InitializeViewModel();
            barController.View.InitializeView();

            SetupGrid();

            okButton.Activated += OkButton_Activated;
            cancelButton.Activated += CancelButton_Activated;
            helpBtn.Activated += HelpBtn_Activated;
        }

        /// <summary>
        /// Commits the edits and applies the working list to the view.
        /// </summary>
        private void OkButton_Activated(object sender, EventArgs e)
        {
            // Moving first responder to the content view ends any cell edit in progress, so its
            // editingEnded handler runs before the list is read.
            Window.MakeFirstResponder(Window.ContentView);

            // Finds the style with Bar_Type 0 in the view's current list and in the working list.
            // If both exist and the working one no longer matches, the working one gets a new
            // Bar_Type one above the largest in the list. For example, with types 0, 1 and 2, the
            // changed style becomes type 3.
            BarStyleGanttChart freshCreatedStyle = view.BarStyles.Find(style => ((BarStyleGanttChart)style).Bar_Type == 0) as BarStyleGanttChart;
            BarStyleGanttChart modifiedStyle = m_BarStylesFromView.Find(style => ((BarStyleGanttChart)style).Bar_Type == 0) as BarStyleGanttChart;
            if (freshCreatedStyle != null && modifiedStyle != null && !modifiedStyle.IsSameAs(freshCreatedStyle))
            {
                modifiedStyle.Bar_Type = m_BarStylesFromView.Max(style => ((BarStyleGanttChart)style).Bar_Type) + 1;
            }

            // Replaces the view's list with the working copies, including rows added in the grid,
            // before listeners are told.
            view.BarStyles = m_BarStylesFromView;

            OkWasPressed?.Invoke();

            Close();
        }

        private void CancelButton_Activated(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Opens the help link that the link builder returns for this id.
        /// </summary>
        private void HelpBtn_Activated(object sender, EventArgs e)
        {
            MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(94));
        }

        #region Funcs

        /// <summary>
        /// Sets the localized window title and button titles; buttons use the ribbon item text
        /// lookup with a length argument of 15.
        /// </summary>
        void SetLanguage()
        {
            Window.Title = MyDocument.GetRibbonText("kBarStyles");
            helpBtn.Title = MyDocument.GetRibbonItemText("kHelp", 15);
            cancelButton.Title = MyDocument.GetRibbonItemText("kCancel", 15);
            okButton.Title = MyDocument.GetRibbonItemText("kOK", 15);
        }
        /// <summary>
        /// Fills the task-type dictionary with 51 entries, one for each bit from 0 to 50, each
        /// mapped to its localized name. Dictionary.Add throws on a duplicate key, so this must run
        /// only once per instance; both constructors that call it create a new dictionary with the
        /// instance. Bits 26 to 29 and bit 43 are added out of numeric order, and that insertion
        /// order shapes the list and text shown in the task-type column.
        /// </summary>
        void GenerateTaskType()
        {
            m_TaskTypesSet.Add(1L << 0, AppDelegate.lang.ValueForKey("TASK_NORMAL"));
            m_TaskTypesSet.Add(1L << 1, AppDelegate.lang.ValueForKey("TASK_MILESTONE"));
            m_TaskTypesSet.Add(1L << 2, AppDelegate.lang.ValueForKey("TASK_SUMMARY"));
            m_TaskTypesSet.Add(1L << 3, AppDelegate.lang.ValueForKey("TASK_CRITICAL"));
            m_TaskTypesSet.Add(1L << 4, AppDelegate.lang.ValueForKey("TASK_NONCRITICAL"));
            m_TaskTypesSet.Add(1L << 5, AppDelegate.lang.ValueForKey("TASK_MARKED"));
            m_TaskTypesSet.Add(1L << 6, AppDelegate.lang.ValueForKey("TASK_FINISHED"));
            m_TaskTypesSet.Add(1L << 7, AppDelegate.lang.ValueForKey("TASK_IN_PROGRESS"));
            m_TaskTypesSet.Add(1L << 8, AppDelegate.lang.ValueForKey("TASK_NOT_FINISHED"));
            m_TaskTypesSet.Add(1L << 9, AppDelegate.lang.ValueForKey("TASK_NOT_STARTED"));
            m_TaskTypesSet.Add(1L << 10, AppDelegate.lang.ValueForKey("TASK_LATE_START"));
            m_TaskTypesSet.Add(1L << 11, AppDelegate.lang.ValueForKey("TASK_LATE_FINISH"));
            m_TaskTypesSet.Add(1L << 12, AppDelegate.lang.ValueForKey("TASK_EARLY_START"));
            m_TaskTypesSet.Add(1L << 13, AppDelegate.lang.ValueForKey("TASK_EARLY_FINISH"));
            m_TaskTypesSet.Add(1L << 14, AppDelegate.lang.ValueForKey("TASK_STARTED_ON_TIME"));
            m_TaskTypesSet.Add(1L << 15, AppDelegate.lang.ValueForKey("TASK_FINISHED_ON_TIME"));
            m_TaskTypesSet.Add(1L << 16, AppDelegate.lang.ValueForKey("TASK_FLAG1"));
            m_TaskTypesSet.Add(1L << 17, AppDelegate.lang.ValueForKey("TASK_FLAG2"));
            m_TaskTypesSet.Add(1L << 18, AppDelegate.lang.ValueForKey("TASK_FLAG3"));
            m_TaskTypesSet.Add(1L << 19, AppDelegate.lang.ValueForKey("TASK_FLAG4"));
            m_TaskTypesSet.Add(1L << 20, AppDelegate.lang.ValueForKey("TASK_FLAG5"));
            m_TaskTypesSet.Add(1L << 21, AppDelegate.lang.ValueForKey("TASK_FLAG6"));
            m_TaskTypesSet.Add(1L << 22, AppDelegate.lang.ValueForKey("TASK_FLAG7"));
            m_TaskTypesSet.Add(1L << 23, AppDelegate.lang.ValueForKey("TASK_FLAG8"));
            m_TaskTypesSet.Add(1L << 24, AppDelegate.lang.ValueForKey("TASK_FLAG9"));
            m_TaskTypesSet.Add(1L << 25, AppDelegate.lang.ValueForKey("TASK_FLAG10"));
            m_TaskTypesSet.Add(1L << 30, AppDelegate.lang.ValueForKey("TASK_FLAG11"));
            m_TaskTypesSet.Add(1L << 31, AppDelegate.lang.ValueForKey("TASK_FLAG12"));
            m_TaskTypesSet.Add(1L << 32, AppDelegate.lang.ValueForKey("TASK_FLAG13"));
            m_TaskTypesSet.Add(1L << 33, AppDelegate.lang.ValueForKey("TASK_FLAG14"));
            m_TaskTypesSet.Add(1L << 34, AppDelegate.lang.ValueForKey("TASK_FLAG15"));
            m_TaskTypesSet.Add(1L << 35, AppDelegate.lang.ValueForKey("TASK_FLAG16"));
            m_TaskTypesSet.Add(1L << 36, AppDelegate.lang.ValueForKey("TASK_FLAG17"));
            m_TaskTypesSet.Add(1L << 37, AppDelegate.lang.ValueForKey("TASK_FLAG18"));
            m_TaskTypesSet.Add(1L << 38, AppDelegate.lang.ValueForKey("TASK_FLAG19"));
            m_TaskTypesSet.Add(1L << 39, AppDelegate.lang.ValueForKey("TASK_FLAG20"));
            m_TaskTypesSet.Add(1L << 26, AppDelegate.lang.ValueForKey("TASK_ROLLUP"));
            m_TaskTypesSet.Add(1L << 27, AppDelegate.lang.ValueForKey("TASK_PROJECT_SUMMARY"));
            m_TaskTypesSet.Add(1L << 28, AppDelegate.lang.ValueForKey("TASK_SPLIT"));
            m_TaskTypesSet.Add(1L << 29, AppDelegate.lang.ValueForKey("TASK_EXTERNAL_TASK"));

            m_TaskTypesSet.Add(1L << 40, AppDelegate.lang.ValueForKey("TASK_GROUP_BY_SUMMARY"));
            m_TaskTypesSet.Add(1L << 41, AppDelegate.lang.ValueForKey("TASK_DELIVERABLE"));
            m_TaskTypesSet.Add(1L << 42, AppDelegate.lang.ValueForKey("TASK_DEPENDENCY"));
            m_TaskTypesSet.Add(1L << 44, AppDelegate.lang.ValueForKey("TASK_MANUALLY_SCHEDULED"));

            m_TaskTypesSet.Add(1L << 45, AppDelegate.lang.ValueForKey("TASK_WARNING"));

            m_TaskTypesSet.Add(1L << 46, AppDelegate.lang.ValueForKey("TASK_PLACEHOLDER_START"));
            m_TaskTypesSet.Add(1L << 47, AppDelegate.lang.ValueForKey("TASK_PLACEHOLDER_FINISH"));
            m_TaskTypesSet.Add(1L << 48, AppDelegate.lang.ValueForKey("TASK_PLACEHOLDER_DURATION"));
            m_TaskTypesSet.Add(1L << 49, AppDelegate.lang.ValueForKey("TASK_PLACEHOLDER"));
            m_TaskTypesSet.Add(1L << 50, AppDelegate.lang.ValueForKey("TASK_LATE"));

            m_TaskTypesSet.Add(1L << 43, AppDelegate.lang.ValueForKey("TASK_ACTIVE"));
        }
        /// <summary>
        /// Writes the format view's models back into the current style, converting NSColor values
        /// to stored integers. It requires a non-null style and models, which the sample-refresh
        /// handler checks for the style before calling.
        /// </summary>
        void SetStyleFromBarView()
        {
            style.Start_Shape = barController.View.StartShapeModel.Shape;
            style.Start_Type = barController.View.StartShapeModel.Type;
            style.Start_Color = MacUtils.GetColorAsInt(barController.View.StartShapeModel.Color);

            style.Middle_Shape = barController.View.MiddleShapeModel.Shape;
            style.Middle_Pattern = barController.View.MiddleShapeModel.Pattern;
            style.Middle_Color = MacUtils.GetColorAsInt(barController.View.MiddleShapeModel.Color);

            style.End_Shape = barController.View.EndShapeModel.Shape;
            style.End_Type = barController.View.EndShapeModel.Type;
            style.End_Color = MacUtils.GetColorAsInt(barController.View.EndShapeModel.Color);

            style.Bar_Left = barController.View.BarTextModel.BarLeft;
            style.Bar_Right = barController.View.BarTextModel.BarRight;
            style.Bar_Inside = barController.View.BarTextModel.BarInside;
            style.Bar_Top = barController.View.BarTextModel.BarTop;
            style.Bar_Bottom = barController.View.BarTextModel.BarBottom;
        }
        #endregion

        #region old

        /// <summary>
        /// Loads the style of the first selected cell into the format view. A row inside the grid
        /// content supplies the style held by that cell. A row past the content gets a new, unsaved
        /// style, which editingEnded adds to the list once the row is edited. With no selection,
        /// the previous style and current cell are kept.
        /// </summary>
        void RefreshBasedOnSelectedCell()
        {
            Coord cell = grid.selectionMatrix.GetSelectedCells()?.FirstOrDefault();
            if (cell != null)
            {
                _currentCell = cell;
                if (cell.row < grid.gridContent.Count)
                {
                    style = grid.gridContent[cell.row][cell.col].mppItem as BarStyleGanttChart;
                }
                else
                {
                    style = new BarStyleGanttChart();
                }
            }

            _sampleRefreshFlag = false;
            // InitializeViewModel sets the flag back to true when it finishes, so
            // RefreshBasedOnModel runs with the flag true and any sample refresh it triggers
            // writes the loaded models back into the same style.
            InitializeViewModel();
            
            barController.View.RefreshBasedOnModel();
            _sampleRefreshFlag = true;
        }

        /// <summary>
        /// Builds the grid columns and one row per working style, then wires the editing, selection
        /// and sample-refresh handlers and selects cell (0,0). Column order is name, appearance,
        /// task types, row, from and to; the row loop and editingEnded index cells by these
        /// positions.
        /// </summary>
        void SetupGrid()
        {
            var tableHeaderName = AppDelegate.lang.ValueForKey("TASK_NAME");
            var tableHeaderAppearance = AppDelegate.lang.ValueForKey("BAR_STYLES_APPEARANCE");
            var tableHeaderTaskAssociation = AppDelegate.lang.ValueForKey("BAR_STYLES_SHOW_FOR_TASK");
            var tableHeaderRow = AppDelegate.lang.ValueForKey("BAR_STYLES_ROW");
            var tableHeaderFrom = AppDelegate.lang.ValueForKey("BAR_STYLES_FROM");
            var tableHeaderTo = AppDelegate.lang.ValueForKey("BAR_STYLES_TO");

            grid.CanEdit = IsEditable;
            grid.canReorderRowsByDraggingColumn = -1;
            grid.canResizeColumns = false;
            grid.canReorderColumns = false;
            grid.canSelectCells = true;
            grid.canSelectMultipleCells = false;
            grid.canSelectColumns = false;
            grid.canSelectMultipleCells = false;
            grid.parentFile = view.mFile;

            grid.CanDelete = false;

            grid.gridContent = new List<List<GridCellViewModelPackage>>();
            grid.headerContent = new List<GridCellViewModelPackage>();

            var headerColTitle = new GridCellViewModelPackage();
            headerColTitle.text = tableHeaderName;
            var headerColAppearance = new GridCellViewModelPackage();
            headerColAppearance.text = tableHeaderAppearance;
            var headerColTaskAssociation = new GridCellViewModelPackage();
            headerColTaskAssociation.text = tableHeaderTaskAssociation;
            var headerColRow = new GridCellViewModelPackage();
            headerColRow.text = tableHeaderRow;
            var headerColFrom = new GridCellViewModelPackage();
            headerColFrom.text = tableHeaderFrom;
            var headerColTo = new GridCellViewModelPackage();
            headerColTo.text = tableHeaderTo;

            // Spreads the scroll view width, minus 3 points, over the six columns by percentage,
            // truncated to whole points. For example, a 603-point frame gives 600 points, so the
            // name column is 18.2% of 600 = 109.2, stored as 109. The percentages add up to 99.93.
            double availableWidth = (double)(grid.EnclosingScrollView.Frame.Width - 3);
            var widthFunc = new Func<double, double>(perc =>
            {
                return availableWidth * perc / 100;
            });
            headerColTitle.width = (int)widthFunc(18.2);
            headerColAppearance.width = (int)widthFunc(15.29);
            headerColTaskAssociation.width = (int)widthFunc(27.64);
            headerColRow.width = (int)widthFunc(4.7);
            headerColFrom.width = (int)widthFunc(17.05);
            headerColTo.width = (int)widthFunc(17.05);

            grid.RowHeight = 26;

            grid.headerContent.Add(headerColTitle);
            grid.headerContent.Add(headerColAppearance);
            grid.headerContent.Add(headerColTaskAssociation);
            grid.headerContent.Add(headerColRow);
            grid.headerContent.Add(headerColFrom);
            grid.headerContent.Add(headerColTo);

            grid.headerHeight = 22;

            headerColTitle.isEditable = true;
            headerColTitle.dataType = MPPFieldType.STRING;

            headerColAppearance.dataType = MPPFieldType.INT;
            headerColAppearance.isEditable = false;

            headerColTaskAssociation.isEditable = true;
            headerColTaskAssociation.dataType = MPPFieldType.INT;
            // The task-type column offers the localized names but accepts free text and several
            // comma-separated names, which editingEnded parses back into a mask.
            headerColTaskAssociation.ItemList = m_TaskTypesSet.Values.ToList();
            headerColTaskAssociation.isListStrict = false;
            headerColTaskAssociation.AllowsCommaSeparatedItems = true;

            headerColRow.isEditable = true;
            headerColRow.dataType = MPPFieldType.INT;
            // Rows are limited to 1 through 4 on screen and stored zero-based in Style_Row.
            headerColRow.ItemList = new List<string> { "1", "2", "3", "4" };
            headerColRow.isListStrict = true;

            headerColFrom.isEditable = true;
            headerColFrom.dataType = MPPFieldType.INT;
            headerColFrom.ItemList = GlobalMac.TaskFields.Cast<string>().ToList();
            headerColFrom.isListStrict = true;

            headerColTo.isEditable = true;
            headerColTo.dataType = MPPFieldType.INT;
            headerColTo.ItemList = GlobalMac.TaskFields.Cast<string>().ToList();
            headerColTo.isListStrict = true;

            // A header stays editable only if it was editable and the dialog is editable.
            grid.headerContent.ForEach(header =>
            {
                header.isEditable = header.isEditable && IsEditable;
            });

            foreach (BarStyleGanttChart bar in m_BarStylesFromView)
            {
                List<GridCellViewModelPackage> contentItem = new List<GridCellViewModelPackage>();

                for (int col = 0; col < 6; col++)
                {
                    var contentCol = new GridCellViewModelPackage();
                    contentItem.Add(contentCol);

                    contentCol.textAlignment = 1;
                    contentCol.isEditable = true;
                    // Every cell of the row points to the same style, so selecting any cell in a
                    // row loads that row's style.
                    contentCol.mppItem = bar;

                    switch (col)
                    {
                        case 0:
                            contentCol.text = bar.Style_Name;
                            contentCol.dataType = MPPFieldType.STRING;
                            break;
                        case 1:
                            // Appearance is a single string of nine fields joined by "~": start
                            // shape, type and color, middle shape, pattern and color, then end
                            // shape, type and color. A start shape of 1 and start type of 0, for
                            // instance, begin it with "1~0~".
                            contentCol.barImage = bar.Start_Shape + "~" + bar.Start_Type + "~" + bar.Start_Color + "~" + bar.Middle_Shape + "~" + bar.Middle_Pattern + "~" + bar.Middle_Color + "~" + bar.End_Shape + "~" + bar.End_Type + "~" + bar.End_Color;
                            contentCol.isEditable = false;
                            break;
                        case 2:
                            contentCol.text = GetTaskTypesAsString(bar);
                            contentCol.dataType = MPPFieldType.INT;
                            contentCol.ItemList = headerColTaskAssociation.ItemList;
                            contentCol.isListStrict = false;
                            break;
                        case 3:
                            // Shows the zero-based Style_Row one-based, so Style_Row 0 is
                            // displayed as "1".
                            contentCol.text = (bar.Style_Row + 1).ToString();
                            contentCol.dataType = MPPFieldType.INT;
                            contentCol.ItemList = headerColRow.ItemList;
                            contentCol.isListStrict = true;
                            break;
                        case 4:
                            // A From value of NoFieldId shows the title at DefaultFromColumn; any
                            // other value is used directly as the index into the task column
                            // titles.
                            contentCol.text = bar.Style_From == NoFieldId ? GlobalMac.Column_Titles.TASK_COLUMNS[DefaultFromColumn] : GlobalMac.Column_Titles.TASK_COLUMNS[bar.Style_From];
                            contentCol.dataType = MPPFieldType.INT;
                            contentCol.ItemList = headerColFrom.ItemList;
                            contentCol.isListStrict = true;
                            break;
                        case 5:
                            contentCol.text = bar.Style_To == NoFieldId ? GlobalMac.Column_Titles.TASK_COLUMNS[DefaultToColumn] : GlobalMac.Column_Titles.TASK_COLUMNS[bar.Style_To];
                            contentCol.dataType = MPPFieldType.INT;
                            contentCol.ItemList = headerColTo.ItemList;
                            contentCol.isListStrict = true;
                            break;
                    }
                    contentCol.isEditable = contentCol.isEditable && IsEditable;
                }

                grid.gridContent.Add(contentItem);
            }

            grid.Populate();

            // Runs after a cell edit. Non-empty values are validated for their column first, and a
            // rejected value shows an alert and leaves both grid and style unchanged. An empty
            // value skips validation. The handler then stores the value, makes sure the row has a
            // style and default texts, and rebuilds the style's name, task mask, row and from/to
            // fields from the row's cell texts.
            grid.editingEnded = (int row, int column, string newValue) =>
            {
                if (newValue != "" && !barStylesValidator.IsCellContentValid(column, newValue))
                {
                    // The alert text from the language table uses "%1" as a marker for a blank
                    // line, which is replaced with two newlines.
                    MyDocument.ShowAlert(AppDelegate.lang.ValueForKey("kBarStyle_Grid_Validation_Alert").Replace("%1", "\n\n"));
                    return;
                }

                // An edit in a row past the existing content means the current style, created by
                // RefreshBasedOnSelectedCell for that row, must join the working list.
                if (style != null && row >= grid.gridContent.Count)
                {
                    m_BarStylesFromView.Add(style);
                }

                grid.SetValueForCell(row, column, newValue, null);

                if (style == null)
                {
                    style = new BarStyleGanttChart();
                    m_BarStylesFromView.Add(style);
                }
                else if (m_BarStylesFromView.Count > row && (BarStyleGanttChart)m_BarStylesFromView[row] != null)
                {
                    // For an existing row, the list entry at the same index becomes the style,
                    // keeping list order and grid rows aligned.
                    style = (BarStyleGanttChart)m_BarStylesFromView[row];
                }

                // Cells of a new row start without a style; attaching the current style lets later
                // selections of any cell in the row find it.
                for (int col = 0; col < 6; col++)
                {
                    if (grid.gridContent[row][col].mppItem == null)
                    {
                        grid.gridContent[row][col].mppItem = style;
                    }
                }

                if (string.IsNullOrEmpty(grid.gridContent[row][1].barImage))
                {
                    grid.gridContent[row][1].barImage = style.Start_Shape + "~" + style.Start_Type + "~" + style.Start_Color + "~" + style.Middle_Shape + "~" + style.Middle_Pattern + "~" + style.Middle_Color + "~" + style.End_Shape + "~" + style.End_Type + "~" + style.End_Color;
                }

                // Fills empty row, from and to cells with the first row number and the localized
                // start and finish field names, so the parsing below has text to read.
                if (string.IsNullOrEmpty(grid.gridContent[row][3].text))
                {
                    grid.gridContent[row][3].text = "1";
                }
                if (string.IsNullOrEmpty(grid.gridContent[row][4].text))
                {
                    grid.gridContent[row][4].text = AppDelegate.lang.ValueForKey("TASK_START");
                }
                if (string.IsNullOrEmpty(grid.gridContent[row][5].text))
                {
                    grid.gridContent[row][5].text = AppDelegate.lang.ValueForKey("TASK_FINISH");
                }

                style.Style_Name = grid.gridContent[row][0].text;

                // Splits the task-type text on commas and trims each name, so "A, B" yields the
                // names "A" and "B".
                var i_taskTypes = grid.gridContent[row][2].text.Split(',').Select(x => x.Trim()).ToArray();
                // Converts the displayed row number back to zero-based, so "3" is stored as 2.
                style.Style_Row = int.Parse(grid.gridContent[row][3].text) - 1;
                style.Style_From = GetFieldID(grid.gridContent[row][4].text);
                style.Style_To = GetFieldID(grid.gridContent[row][5].text);
                style.Color_RGB = true;
                // Rebuilds the mask from scratch. Names are matched case-insensitively; a name
                // with no match gets FirstOrDefault's default pair, whose key is 0, so it adds no
                // bit.
                style.Style_ShowForTasks = 0;
                foreach (var value in i_taskTypes)
                {
                    style.Style_ShowForTasks |= m_TaskTypesSet.FirstOrDefault(x => x.Value.ToLower() == value.ToLower()).Key;
                }


                grid.ReloadData();
            };

            grid.selectionChanged += () =>
            {
                RefreshBasedOnSelectedCell();
            };
            // Runs when the format view redraws its sample. If the flag allows it and the current
            // cell is inside the grid, the format view's models are copied into that row's style
            // and the appearance string is rebuilt so the grid shows the change.
            barController.View.SampleBarWasRefreshed += () =>
            {
                if (_sampleRefreshFlag && _currentCell != null && _currentCell.row < grid.gridContent.Count)
                {
                    style = grid.gridContent[_currentCell.row][_currentCell.col].mppItem as BarStyleGanttChart;
                    if (style != null)
                    {
                        SetStyleFromBarView();
                        grid.gridContent[_currentCell.row][1].barImage = style.Start_Shape + "~" + style.Start_Type + "~" + style.Start_Color + "~" + style.Middle_Shape + "~" + style.Middle_Pattern + "~" + style.Middle_Color + "~" + style.End_Shape + "~" + style.End_Type + "~" + style.End_Color;

                        grid.ReloadData();
                    }
                }
            };

            // Selects the first cell so the format view starts with the first row's style. With no
            // rows, row 0 lies past the content and a new style is loaded.
            grid.selectionMatrix.Set(0, 0, true);
            grid.SelectionFocus = new Coord(0, 0);
            RefreshBasedOnSelectedCell();
        }

        /// <summary>
        /// Returns the index of the first task column whose title matches the text
        /// case-insensitively, skipping indices whose key entry is null; without a match it returns
        /// NoFieldId. The argument is cast to string, so it must be a string.
        /// </summary>
        int GetFieldID(object selectedItem)
        {
            int id = NoFieldId;
            string selectedString = (string)selectedItem;
            for (int i = 0; i < GlobalMac.Column_Titles.TASK_COLUMNS.Count; i++)
            {
                if (ColumnTitles.TASK_COLUMNS_KEYS[i] != null && selectedString.ToLower() == GlobalMac.Column_Titles.TASK_COLUMNS[i].ToLower())
                {
                    id = i;
                    break;
                }
            }

            return id;
        }

        /// <summary>
        /// Builds the working list by passing every field of each style to the constructor, giving
        /// new objects. Edits in the dialog then change only these copies until OK assigns the list
        /// to the view, and Cancel leaves the view's styles as they were.
        /// </summary>
        void InitializeBarStylesArray(ViewData view)
        {
            m_BarStylesFromView = new ArrayList();
            foreach (BarStyleGanttChart bar in view.BarStyles)
            {
                var barCopy = new BarStyleGanttChart(bar.Start_Shape, bar.Start_Type, bar.Start_Color, bar.Middle_Shape, bar.Middle_Pattern, bar.Middle_Color, bar.End_Shape, bar.End_Type, bar.End_Color, bar.Bar_Left, bar.Bar_Right, bar.Bar_Top, bar.Bar_Bottom, bar.Bar_Inside, bar.Style_Name, bar.Style_ShowForTasks, bar.Style_HideForTasks, bar.Style_Row, bar.Style_From, bar.Style_To, bar.Bar_Type, bar.Color_RGB);

                m_BarStylesFromView.Add(barCopy);
            }
        }

        /// <summary>
        /// Collects every dictionary key whose bit is set in Style_ShowForTasks, tested as (mask
        /// &amp; key) == key, in the dictionary's enumeration order.
        /// </summary>
        ArrayList GetTaskTypes(BarStyleGanttChart barStyle)
        {
            var taskTypesToShow = new ArrayList();

            foreach (long taskType in m_TaskTypesSet.Keys)
            {
                if ((barStyle.Style_ShowForTasks & taskType) == taskType)
                {
                    taskTypesToShow.Add(taskType);
                }
            }
            return taskTypesToShow;
        }

        /// <summary>
        /// Joins the names of the set task types with commas and drops the trailing comma. For a
        /// mask of 5 (bits 0 and 2), it gives the names for keys 1 and 4, such as "normal
        /// name,summary name". A mask with no known bits gives an empty string.
        /// </summary>
        string GetTaskTypesAsString(BarStyleGanttChart barStyle)
        {
            var i_taskTypes = GetTaskTypes(barStyle);
            var text = "";
            foreach (long taskType in i_taskTypes)
            {
                text += m_TaskTypesSet[taskType] + ",";
            }
            if (i_taskTypes.Count >= 1)
            {
                text = text.Substring(0, text.Length - 1);
            }
            return text;
        }
        #endregion

        #region Outlets
        /// <summary>
        /// Outlets connected from the XIB when the window loads; they are null before that.
        /// </summary>
        [Outlet]
        NSButton cancelButton { get; set; }

        [Outlet]
        NSScrollView contentScrollView { get; set; }

        [Outlet]
        NSView formatBarStyleView { get; set; }

        [Outlet]
        EditableGrid grid { get; set; }

        [Outlet]
        NSButton helpBtn { get; set; }

        [Outlet]
        NSButton okButton { get; set; }
        #endregion

        /// <summary>
        /// Disposes each connected outlet and sets it to null; a second call finds them null and
        /// does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (formatBarStyleView != null)
            {
                formatBarStyleView.Dispose();
                formatBarStyleView = null;
            }

            if (grid != null)
            {
                grid.Dispose();
                grid = null;
            }

            if (helpBtn != null)
            {
                helpBtn.Dispose();
                helpBtn = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (contentScrollView != null)
            {
                contentScrollView.Dispose();
                contentScrollView = null;
            }
        }
    }
}
