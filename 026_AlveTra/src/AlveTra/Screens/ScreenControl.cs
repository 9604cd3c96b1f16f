/*
 * Base screen control for a project view. It holds capability flags the host reads to enable
 * commands, and Fill builds the view's filtered, sorted and grouped task or resource lists from an
 * MPPFile into the linked ViewData. Find-and-replace works on one field of tasks, resources or
 * assignments using the options in FindTasks_status. Print paging state lives in
 * AditionalPrintData, which PrintStart creates fresh for each job and StartNewPage advances once
 * per page. Most command methods are virtual and do nothing or return a fixed value until a
 * subclass overrides them. View must be set before Fill, PageSettings or ToString are used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using ValdeTra.Mpp;
using ValdeTra.src.util;
using ValdeTra.Support.Collections;
using Velvario.TeamScheduling;
using ValdeTra.support.Fill;
using AlveTra.GridControl;
using AlveTra.PseudoDrawing;

namespace AlveTra.Screens
{
    public class ScreenControl : UserControl, IDisposable
    {
        /// <summary>
        /// Callback a subclass can invoke with alert text while linking tasks; it is null until the
        /// host assigns it, so invoking it unassigned throws.
        /// </summary>
        public Action<string> OnShowPredecessorAlertOnLinking;
        /// <summary>
        /// Same pattern as the linking alert, for predecessor alerts outside linking; callers must
        /// check for null before invoking.
        /// </summary>
        public Action<string> OnShowPredecessorAlert;
        /// <summary>
        /// Find-and-replace options for this screen. Index, Direction, FieldType, MatchCase,
        /// TestToPerform and MaximumIndex belong to each instance, while FindWhat and ReplaceWith
        /// are static and shared by every ScreenControl.
        /// </summary>
        public class FindTasks_Status
        {
            /// <summary>
            /// ComputeReplaceWith uses this to choose where the search wraps: Down resets Index to
            /// 0, Up resets it to MaximumIndex.
            /// </summary>
            public enum EDirection
            {
                Down, Up
            }
            /// <summary>
            /// The four comparisons applied both when matching (FindTasks_DoesThisTaskMatches) and
            /// when building the replacement (ReplaceValue).
            /// </summary>
            public enum ETestToPerform
            {
                Equals, Equals_Not, Contains, Contains_Not
            }
            public int Index = 0;
            public EDirection Direction = EDirection.Down;
            /// <summary>
            /// The same field id is passed to the task, resource and assignment field text lookups.
            /// </summary>
            public int FieldType = 14; /*Task Name*/
            /// <summary>
            /// When false, both the field text and FindWhat are lowercased before any comparison.
            /// </summary>
            public bool MatchCase = false; 
            public ETestToPerform TestToPerform= ETestToPerform.Contains;
            /// <summary>
            /// Static, so setting the search text in one screen changes it for all screens.
            /// </summary>
            public static String FindWhat = "";
            /// <summary>
            /// Wrap target for Index when an upward search runs out of matches.
            /// </summary>
            public int MaximumIndex = 0;

            public static String ReplaceWith = "";
            
        }

        /// <summary>
        /// Dereferenced without a null check by Fill, PageSettings, PrintBlankPages,
        /// HasGroupAssignmentsApplied and ToString, so it must be set before those run. CanExpand,
        /// CanCollapse and HightlightRow do check it for null.
        /// </summary>
        public ViewData View; //set from MPPView.Fill

        public ArrayList AllResources;
        /// <summary>
        /// Starts as an empty list from the constructor; SetAllTasks replaces it with the view's
        /// own list reference. Fill builds its own local copy and does not touch this field.
        /// </summary>
        public ArrayList AllTasks;
        /// <summary>
        /// False after construction. While false, Fill validates its file arguments. HightlightRow
        /// raises HighlightRowChanged only when this is true.
        /// </summary>
        public bool Filled;
        /// <summary>
        /// When true, HasGroupAssignmentsApplied reports false without consulting the view's
        /// grouping.
        /// </summary>
        public bool IsLower;

        public bool HasSort = false;

        public bool HasAutoFilter = false;
        public int ZoomIndex = -1;
        public bool CanChangeTable = false;

        public bool CanGoTo = false;
        public bool CanFind = false;

        public FindTasks_Status FindTasks_status = new FindTasks_Status();
        public bool CanFilter = false;

        public bool CanAutoFilter = false;
        public bool CanProgressLines = false;
        public bool CanGroup = false;

        public bool CanCopy = false;

        public bool CanPaste = false;

        public bool CanUndoTasks = false;
        public bool CanUndoRes = false;
        public bool CanRedoTasks = false;
        public bool CanRedoRes = false;
        public bool CanPrint = false;

		/// <summary>
		/// Unlike most flags here, this one defaults to true.
		/// </summary>
		public bool CanShowTimescaleDialog = true;
        public bool CanScrollToTask = false;
		
		private bool _CanExpand;
        /// <summary>
        /// Returns false whenever the view has a sort that does not keep outline structure,
        /// whatever value was stored. In that case rows are not in outline order, so outline
        /// expansion does not apply. With no View or no Sort, the stored value is returned.
        /// </summary>
        public bool CanExpand
        {
            get
            {
                if (View != null && View.Sort != null && !View.Sort.KeepOutlineStructure)
                    return false;
                else
                    return _CanExpand;
            }
            set { _CanExpand = value; }
        }
        private bool _CanCollapse;
        /// <summary>
        /// Follows the same rule as CanExpand: a sort without KeepOutlineStructure forces false.
        /// </summary>
        public bool CanCollapse
        {
            get
            {
                if (View != null && View.Sort != null && !View.Sort.KeepOutlineStructure)
                    return false;
                else
                    return _CanCollapse;
            }
            set { _CanCollapse = value; }
        }

        private bool _CanIndent;
        public bool CanIndent
        {
            get
            {
                return _CanIndent;
            }
            set
            {
                _CanIndent = value;
            }
        }

        private bool _CanOutdent;
        public bool CanOutdent
        {
            get
            {
                return _CanOutdent;
            }
            set
            {
                _CanOutdent = value;
            }
        }

        /// <summary>
        /// The getter casts View.AdvancedPrintSettings, so it fails if that holds another type or
        /// View is null. The setter checks both file references before assigning. A rejected value
        /// throws and leaves the old settings in place.
        /// </summary>
        public AdvancedPrintSettings PageSettings
        {
            get
            {
                return (AdvancedPrintSettings)View.AdvancedPrintSettings;
            }
            set
            {
                if (View.mFile == null)
                    throw new Exception("ScreenControl.PageSettings.set: View.mFile is null");
                if (value.mFile == null)
                    throw new Exception("ScreenControl.PageSettings.set: value.mFile is null");

                View.AdvancedPrintSettings = value;
            }
        }
        #region PrintPage AditionalPrintData Class
        /// <summary>
        /// Per-print-job state: page grid position, running page count, and header, footer and
        /// legend heights. StartNewPage reads and advances it once per printed page.
        /// </summary>
        public class AditionalPrintData
        {
            /// <summary>
            /// Special values for Stage. StartNewPage skips header, footer and legend for
            /// BLANK_PAGE in preview, and skips the legend on NOTES_PAGE.
            /// </summary>
            public const int LEGEND_PAGE = 1000;
            public const int NOTES_PAGE = 1001;
            public const int BLANK_PAGE = 1002;
            public PrintUtility PrintUtility;
            public PrinterSettings PrinterSettings;

            public SizeF PageSize = new SizeF(0, 0);
            
            public const int MAX_PRINTPREVIEW_PAGEROWS = 8;
            public bool PrintPreview = false;

            public ArrayList Notes = new ArrayList();
            public bool Legend = false;

            public int LegendHeight = 0;
            public int HeaderHeight = 0;
            public int FooterHeight = 0;
            public PrintUtility.PrintDirection PrintDirection = PrintUtility.PrintDirection.Vertical;

            /// <summary>
            /// Static, so copy count and collation are shared across all instances and print jobs.
            /// </summary>
            public static int Copies = 1;
            public static bool Collate = true;
            public ScreenControl View;

            /// <summary>
            /// Current position in the page grid. Both are 0 before the first StartNewPage and at
            /// least 1 after it.
            /// </summary>
            public int PageRow = 0;
            public int PageColumn = 0;
            /// <summary>
            /// Largest row and column reached so far, giving the extent of the printed grid.
            /// </summary>
            public int PageRows = 0;
            public int PageColumns = 0;

            /// <summary>
            /// Incremented once per StartNewPage and used to derive the page numbers shown in
            /// headers and footers.
            /// </summary>
            public int TotalPages = 0;

            /// <summary>
            /// startLine is set to -1 on the new PrintUtility before any page is laid out.
            /// </summary>
            public AditionalPrintData(ScreenControl view)
            {
                View = view;
                PrintUtility = new PrintUtility(Global.HPPMode);
                PrintUtility.startLine = -1;
            }

            public int HorizontalSeparatorPosition = 0;
            public Font Font = new Font("Arial", 9);
            /// <summary>
            /// A width of -1 means no total width is known. StartNewPage then keeps the
            /// PrintDirection it already has instead of computing one.
            /// </summary>
            public SizeF SizeInPixels= new SizeF(-1, -1);
            /// <summary>
            /// Prepares one page in this order. It records the page size and counts the page, then
            /// starts from the margin bounds and sets page numbers. It measures and draws the
            /// header and footer, shrinks the drawing area past them, and reserves and draws the
            /// legend band. Finally it decides whether this page continues the current row or
            /// starts a new one. DestinationRectangle returns the area left for content.
            /// </summary>
            public void StartNewPage(PrintPageEventArgs e, out RectangleF DestinationRectangle)
            {
                PageSize = e.PageBounds.Size;
                TotalPages +=1;
                DestinationRectangle = e.MarginBounds;

                if (PrintPreview)
                    e.Graphics.SmoothingMode = SmoothingMode.HighSpeed;
                
                // Page number calculation for Print Project
                View.PageSettings.Current_Page = View.PageSettings.FirstPageNumber - 1 + TotalPages;
                // Set to the same value as Current_Page, so at each page it reads as the number of
                // pages printed so far. With FirstPageNumber 5, the third page gives 5 - 1 + 3 = 7
                // for both.
                View.PageSettings.Total_Pages = View.PageSettings.FirstPageNumber - 1 + TotalPages;

                // The header is measured only while Hdr_Graphics is null. Otherwise HeaderHeight
                // keeps whatever this object already holds, which is 0 for a new instance.
                if (View.PageSettings.Hdr_Graphics == null)
                {
                    // 20 is the starting height handed to MeasureHF, which may change it through
                    // the ref parameter.
                    HeaderHeight = 20;
                    View.PageSettings.MeasureHF(View.View.Header_RTF_Left, View.View.Header_RTF_Center, View.View.Header_RTF_Right, ref HeaderHeight);
                    if (HeaderHeight > 0 && DestinationRectangle.Width > 0)
                    {
                        if (PrintPreview)
                            View.PageSettings.Hdr_Graphics.SmoothingMode = SmoothingMode.HighSpeed;
                    }
                }

                // In a real print every page gets the header. In preview, blank pages are left
                // without one.
                if (!PrintPreview || Stage != AditionalPrintData.BLANK_PAGE)
                    if (HeaderHeight > 0)
                    {
                        //Header Calclulations
                        View.PageSettings.DrawHF(View.PageSettings.Hdr_Graphics, Global.app.mFile, View.View.Header_RTF_Left, View.View.Header_RTF_Center, View.View.Header_RTF_Right, (int)DestinationRectangle.Width, HeaderHeight, true);
                        //Header Drawing
                        e.Graphics.DrawImage(View.PageSettings.Hdr_Image, (int)DestinationRectangle.Left, (int)DestinationRectangle.Top + 1);
                        // Width - 1 keeps the right border inside the margin rectangle.
                        e.Graphics.DrawRectangle(Pens.Black, DestinationRectangle.Left, DestinationRectangle.Top, DestinationRectangle.Width - 1, HeaderHeight);
                    }

                // Footer is handled like the header: measured only while Ftr_Graphics is null,
                // starting from 20.
                if (View.PageSettings.Ftr_Graphics == null)
                {
                    FooterHeight = 20;
                    View.PageSettings.MeasureHF(View.View.Footer_RTF_Left, View.View.Footer_RTF_Center, View.View.Footer_RTF_Right, ref FooterHeight);
                    if (FooterHeight > 0 && DestinationRectangle.Width > 0)
                    {
                        if (PrintPreview)
                            View.PageSettings.Ftr_Graphics.SmoothingMode = SmoothingMode.HighSpeed;
                    }
                }

                if (!PrintPreview || Stage != AditionalPrintData.BLANK_PAGE)
                    if (FooterHeight > 0)
                    {
                        //Footer Calculations
                        View.PageSettings.DrawHF(View.PageSettings.Ftr_Graphics, Global.app.mFile, View.View.Footer_RTF_Left, View.View.Footer_RTF_Center, View.View.Footer_RTF_Right, (int)DestinationRectangle.Width, FooterHeight, true);
                        //Footer Drawing
                        e.Graphics.DrawImage(View.PageSettings.Ftr_Image, (int)DestinationRectangle.Left, (int)DestinationRectangle.Bottom - FooterHeight + 1);
                        // The footer band is anchored at Bottom - FooterHeight. Its border is one
                        // pixel shorter than the band so it stays inside the margins.
                        e.Graphics.DrawRectangle(Pens.Black, DestinationRectangle.Left, DestinationRectangle.Bottom - FooterHeight, DestinationRectangle.Width - 1, FooterHeight - 1);
                    }
                //Proposed Rectangle size withotu Legend
                DestinationRectangle.Height -= (HeaderHeight + FooterHeight + 1);
                // Height shrinks by both bands plus one pixel, and the top moves down past the
                // header. With margins Top 100, Height 900, header 40 and footer 30, the area
                // becomes Top 140, Height 829. It then ends at 969, one pixel above the footer
                // band at 1000 - 30 = 970.
                DestinationRectangle.Offset(0, HeaderHeight);

                // With Print_On_Last_Page, this method reserves and draws the legend band on every
                // page except notes pages and preview blank pages.
                if (!PrintPreview || Stage != AditionalPrintData.BLANK_PAGE)
                    if (View.PageSettings.PrintLegend == LegendType.Print_On_Last_Page && Stage != NOTES_PAGE)
                    {
                        // LegendHeight is taken from the already shrunk area, so the legend sits
                        // directly below the content and above the footer.
                        DestinationRectangle.Height = DestinationRectangle.Height - LegendHeight;

                        //Proposed Legend Rectangle
                        Rectangle RL = new Rectangle(DestinationRectangle.Left
                            , DestinationRectangle.Bottom
                            , DestinationRectangle.Width - 1
                            , LegendHeight - 1);

                        // The current clip is saved, replaced by the legend rectangle, and
                        // restored afterwards. This keeps PrintLegend from drawing outside its
                        // band and stops later drawing from being confined to it.
                        Rectangle cr = e.Graphics.Clip;
                        e.Graphics.SetClip(RL, CombineMode.Replace);
                        // Virtual; the base version draws nothing.
                        View.PrintLegend(e, RL);
                        //Legend Border
                        e.Graphics.DrawRectangle(Pens.Black, RL);
                        e.Graphics.SetClip(cr, CombineMode.Replace);
                    }
                //calculates which horizontal page are we at
                if (SizeInPixels.Width != -1)
                {
                    // Uses direction value 0 while PageColumn × page width is still below the
                    // total width, and 1 otherwise. With width 800 and SizeInPixels.Width 2000:
                    // PageColumn 1 gives 800 < 2000, so 0; PageColumn 3 gives 2400, so 1.
                    PrintDirection = (PrintUtility.PrintDirection)((PageColumn * DestinationRectangle.Width) < SizeInPixels.Width ? 0 : 1);
                }
                // Preview blank pages always advance sideways, overriding the width test.
                if (PrintPreview && Stage == AditionalPrintData.BLANK_PAGE)
                {
                    PrintDirection = PrintUtility.PrintDirection.Horizontal;
                }

                // Horizontal moves to the next column in the same row, forcing the row to at least
                // 1 so the very first page is row 1. The other direction starts a new row at
                // column 1. From the initial 0,0 a vertical step gives row 1, column 1.
                if (PrintDirection == PrintUtility.PrintDirection.Horizontal)
                {
                    PageRow = Math.Max(1, PageRow);
                    PageColumn++;
                }
                else
                {
                    PageRow++;
                    PageColumn = 1;
                }

                // Keeps the largest row and column seen so far, since PageRow and PageColumn move
                // back and forth between rows.
                PageColumns = Math.Max(PageColumn, PageColumns);
                PageRows = Math.Max(PageRow, PageRows);
            }
            /// <summary>
            /// Either 0 or one of the page constants above. Callers set it before StartNewPage to
            /// select the blank and notes page rules.
            /// </summary>
            public int Stage = 0;
            public int InformationRowsToPrint = 0;
            public int InformationRowStart = 0;
            public int InformationRowVisibleStart = 0;
            public int InformationRowFinish = 0;
            public int InformationRowVisibleFinish = 0;
            public int InformationColumnStart = 0;
            public int InformationColumnFinish = 0;
            
        }
        
        #endregion

        /// <summary>
        /// Feature flags with no logic in this class. Each defaults to false except
        /// HasHeaderAndFooter.
        /// </summary>
        public bool HasTimescale;
        public bool HasZoom;
        public bool HasLayout;
        public bool HasGridlines;
        public bool HasSplitter;
        public bool HasEditorBar;
        public bool CanInsert;
        public bool CanInsertNewTask;
        public bool CanSelectAll;
        public bool CanExport;
        public bool CanViewTaskInformation;

        public bool CanViewTaskNotes;

        public bool HasHeaderAndFooter = true;

        #region
        public event DelegateSelectionChanged SelectionChanged;
        /// <summary>
        /// Gate checked by RaiseHighlightMousePositionChanged; clearing it stops mouse highlight
        /// events without unsubscribing handlers.
        /// </summary>
        public bool RaiseHighlightMousePositionChanged_Allowed = true;
        /// <summary>
        /// Raises HighlightMousePositionChanged only when View exists, is not disposed and the gate
        /// is open. The HighlightedRow it sends carries the mouse Y passed in, not a row index.
        /// </summary>
        public void RaiseHighlightMousePositionChanged(object sender, int MouseY)
        {
            if (View != null && !View.IsDisposed() && RaiseHighlightMousePositionChanged_Allowed)
            {
                if (HighlightMousePositionChanged != null)
                {
                    HighlightEventArgs e = new HighlightEventArgs();
                    e.HighlightedRow = MouseY;
                    this.HighlightMousePositionChanged(sender, e);
                }
            }
        }
        public delegate void DelegateSelectionChanged(object sender, ArrayList selectedItems);
        public delegate void DelegateGetFontOnSelectionChanged(object sender, ArrayList selectedItems);

        public event DelegateGetFontOnSelectionChanged GetFontOnSelectionChanged;

        /// <summary>
        /// Selection handlers run first, then font handlers, both with the same list. Either event
        /// may have no subscribers.
        /// </summary>
        public void RaiseSelectionChanged(object sender, ArrayList selectedItems)
        {
            if (SelectionChanged != null)
                SelectionChanged(sender, selectedItems);

            if (GetFontOnSelectionChanged != null)
                GetFontOnSelectionChanged(sender, selectedItems);
        }

        public delegate void HighlightEventHandler(object sender, HighlightEventArgs e);

        public event HighlightEventHandler HighlightRowChanged;
        public event HighlightEventHandler HighlightMousePositionChanged;

        /// <summary>
        /// Starts at -1 before any row has been set.
        /// </summary>
        private int _HightlightRow = -1;

        public int HightlightRow
        {
            get { return _HightlightRow; }
            // When View is null or disposed the assignment is ignored entirely and the old value
            // stays. Otherwise the value is stored, and the change event is raised only once the
            // screen is Filled.
            set
            {
                if (View != null && !View.IsDisposed())
                {
                    _HightlightRow = value;
                    if (Filled)
                        if (HighlightRowChanged != null)
                        {
                            HighlightEventArgs e = new HighlightEventArgs();
                            e.HighlightedRow = _HightlightRow;
                            this.HighlightRowChanged(this, e);
                        }
                }}
        }

        #endregion

        public bool CanFillControlsAgain = false;
        
        /// <summary>
        /// AllTasks starts as an empty list so it can be iterated before Fill; AllResources stays
        /// null until assigned.
        /// </summary>
        public ScreenControl()
        {
            InitializeComponent();
            Filled = false;
            AllTasks = new ArrayList();
        }
        private void InitializeComponent()
        {
        }
        /// <summary>
        /// Shares the view's list reference rather than copying it, so changes through either are
        /// seen by both.
        /// </summary>
        public virtual void SetAllTasks()
        {
            AllTasks = View.AllTasks;
        }
        
        public virtual void SetVisibleListItemsForLowerView(ArrayList visibleItems) { }

        /// <summary>
        /// The base ignores keepScroll; overrides may use it to preserve the scroll position.
        /// </summary>
        public virtual void Fill(bool keepScroll, MPPFile mFile, string ViewName)
        {
            Fill(mFile, ViewName);
        }

        public bool RaisesLoadProgressChanged = false;

        /// <summary>
        /// Validates the file on the first fill, builds a task copy without hidden external tasks,
        /// and then, only when Global.app.SwitchFill is set, rebuilds the view's lists. Tasks go
        /// through summary removal, parent mapping, filter, sort, AutoFilter, risk pruning and
        /// grouping. Resources go through collection, sort, grouping, filter or highlight, and
        /// AutoFilter. Without SwitchFill only the local copy is built and no view list changes.
        /// </summary>
        public virtual void Fill(MPPFile mFile, string ViewName)
        {
            // Arguments are checked only before the first fill. A view without a file adopts the
            // mFile passed in.
            if (!Filled)
            {
                if (mFile == null)
                    throw new Exception("ScreenControl.Fill: mFile is null");
                if (View.mFile == null)
                    View.mFile = mFile;
                if (View.mFile == null)
                    throw new Exception("ScreenControl.Fill: View.mFile is null");
            }
            // Works on a copy, so removing hidden tasks here never changes the file's own task
            // list. A compare table shows the merged list MPPFile.Compare put in the view.
            ArrayList AllTasks = (ArrayList)(View.Table != null && View.Table.IsCompare() ? View.AllTasks : mFile.AllTasks).Clone();

            //External Tasks hide/show
            ArrayList AllTasksToRemove = new ArrayList();
            // Runs only when at least one kind of external task is hidden. An external task is
            // dropped if it is a predecessor and predecessors are hidden, or a successor and
            // successors are hidden. With predecessors hidden and successors shown, a
            // successor-only external task stays.
            if (!mFile.ProjectHeader.ShowExternalPredecessors ||
                !mFile.ProjectHeader.ShowExternalSuccessors)
            {
                foreach (Task T in AllTasks)
                {
                    if (T.ExternalTask.Bool)
                    {
                        if ((T.ExternalPredecessor && !mFile.ProjectHeader.ShowExternalPredecessors) ||
                            (T.ExternalSuccessor && !mFile.ProjectHeader.ShowExternalSuccessors))
                        {
                            AllTasksToRemove.Add(T);
                        }
                    }
                }
            }
            // External tasks with a negative VisibleID are dropped whatever the header settings. A
            // task may be queued twice, and the second Remove then finds nothing to remove.
            foreach (Task T in AllTasks)
            {
                if (T.ExternalTask.Bool && T.VisibleID < 0)
                {
                    AllTasksToRemove.Add(T);
                }
            }
            if (AllTasksToRemove.Count > 0)
            {
                // Removal happens after the scans because changing an ArrayList while enumerating
                // it makes the enumerator throw.
                foreach (Task t in AllTasksToRemove)
                {
                    AllTasks.Remove(t);
                }
            }
            if (Global.app.SwitchFill)
            {
                // A true HighlightFilter switches the view into highlight mode; a false one leaves
                // Highlight as it was.
                if (View.HighlightFilter)
                {
                    View.Highlight = View.HighlightFilter;
                }

                // Resets outline levels on every task in the file, not only the filtered copy,
                // before PrepareSubviews runs.
                foreach (Task t in mFile.AllTasks)
                {
                    t.OutlineLevel = t.OutlineLevelOriginal;
                }
                View.PrepareSubviews();

                ArrayList CopiedList;
                
                if (View.ItemsType == ClassType.Tasks)
                {
                        bool removeSummary = false;
                        // CopiedList is the same object as the local copy, so removing the summary
                        // affects that copy and not the file's list.
                        CopiedList = AllTasks;
                        if (!mFile.ProjectHeader.ShowProjectSummaryTask)
                        {
                            // The task with UniqueID 0 is removed only when the header hides the
                            // project summary and that id exists. removeSummary records that the
                            // removal happened.
                            if (mFile.TasksUniqueIDs.Contains(0))
                            {
                                Task T = (Task)mFile.TasksUniqueIDs[0];
                                CopiedList.Remove(T);
                                removeSummary = true;
                            }
                        }

                        foreach (Task T in CopiedList)
                        {
                            // Parents are stored per view name, so each view keeps its own
                            // hierarchy. Direct children of a removed UniqueID 0 task get a null
                            // parent and become top level in this view only.
                            T.ParentItem[View.Name] = T.ParentTask;
                            if (T.ParentTask != null && T.ParentTask.UniqueID == 0 && removeSummary)
                            {
                                T.ParentItem[View.Name] = null;
                            }
                        }
                        // View.AllTasks and the sort/filter working list are separate clones.
                        // Filtering runs before sorting, then AutoFilter, risk pruning and
                        // grouping follow in that order.
                        View.AllTasks = (ArrayList) CopiedList.Clone();
                        View.m_allTasksViewsSortFilter = (ArrayList)View.AllTasks.Clone();
                        View.FilterAllTasks();
                        View.SortAllTasks();

                        // With subprojects the view's own AutoFilterAllTasks is used. Otherwise
                        // AutoFilterList is applied to the sorted, filtered list.
                        if (mFile.AutoFilterActive)
                        {
                            if (mFile.HasSubsprojects())
                            {
                                View.AutoFilterAllTasks();
                            }
                            else
                            {
                                View.m_allTasksViewsSortFilter = View.AutoFilter.AutoFilterList(View.m_allTasksViewsSortFilter, View.Name);
                            }
                        }

                        // This is where the process summaries are removed for risk
                        if (View.IsRisk)
                        {
                            // Drops null, summary and subproject tasks while keeping the order of
                            // the rest, and rebuilds the result as a new ArrayList.
                            View.m_allTasksViewsSortFilter = new ArrayList(((from t in View.m_allTasksViewsSortFilter.Cast<Task>()
                                                                             where !t.IsNull && !t.Summary.Bool && !t.IsSubproject
                                    select t))
                                .ToList());
                        }

                        // Grouping uses Global.app.mFile rather than the mFile argument, unlike
                        // the resource branch, which falls back to the argument.
                        View.m_allTasksViewsSortFilterAutoFilter = View.Group.GroupList(View.m_allTasksViewsSortFilter, Global.app.mFile, View.Name);                    
                }
                else
                {
                    // The team members planner view lists only assigned team members. Each gets
                    // its assignment rollup from the team calendar, looked up by lowercased email
                    // address.
                    bool isTeamMemberPlanner = View.Guid == Utils.TeamMembersPlannerGuid;
                    if (isTeamMemberPlanner)
                    {
                        Resource[] assignedTMs = View.GetAllAssignedTeamMembers();
                        foreach (Resource tm in assignedTMs)
                        {
                            tm.RollupAssignments =
                                TeamWorkSchedule.Instance.TeamCalendar.GetTeamMemberCalendar(tm.EmailAddress.ToLower())
                                    .GetAssignmentsRollup(tm);
                        }
                        CopiedList = new ArrayList(assignedTMs);
                    }
                    else
                    {
                        CopiedList = View.GetAllResources(false);
                    }

                    //Unassigned should be added as soon as getallresources works, after that it should be processed just like other resources
                    if (View.ScreenType == ScreenTypes.ResourceResource && !View.Group.IsNoGroup &&
                        Global.app.UnassignedRes.ResourceAssignments.Count > 0)
                    {
                        // UnassignedRes is a global object, so forcing its ID to 0 is visible
                        // wherever it is used.
                        Global.app.UnassignedRes.ID = 0;
                        CopiedList.Add(Global.app.UnassignedRes);
                    }

                    // AllResources is set to the unsorted list first. The sort acts on the view
                    // and its result is read back from View.AllItemsSorted.
                    View.AllResources = (ArrayList) CopiedList.Clone();

                    SortFunctions SF = new SortFunctions(View.ItemsType, mFile);
                    SF.Sort(View);
                    CopiedList = (ArrayList) View.AllItemsSorted.Clone();
                    
                    // Uses the application's current file when one is open, otherwise the file
                    // passed in.
                    CopiedList = View.Group.GroupList(CopiedList, (Global.app.mFile != null ? Global.app.mFile : mFile), View.Name);
                    

                    // In highlight mode the filter marks instead of hides: AllResources keeps the
                    // whole grouped list and matching resources get this view's name in
                    // Highlighted. Otherwise only filtered items remain in AllResources, and this
                    // view's name is removed from each shown Resource.
                    if (View.Highlight)
                    {
                        View.m_allResourcesViewsSortFilter = View.Filter.FilterList(CopiedList, View.Highlight, View.Name);
                        ArrayList HighlighedList = View.m_allResourcesViewsSortFilter;
                        View.AllResources = CopiedList;
                        View.AllItems = CopiedList;
                        foreach (Resource R in HighlighedList)
                        {
                            R.Highlighted.Add(View.Name);
                        }

                    }
                    else
                    {
                        View.m_allResourcesViewsSortFilter = View.Filter.FilterList(CopiedList, View.Highlight, View.Name);

                        View.AllResources = View.m_allResourcesViewsSortFilter;
                        View.AllItems = CopiedList;
                        
                        // The list can hold objects other than Resource; those are skipped.
                        foreach (Object O in View.AllResources)
                        {
                            if (O is Resource)
                            {
                                Resource R = (Resource)O;
                                R.Highlighted.Remove(View.Name);
                            }
                        }

                    }
                    // AutoFilter narrows whatever AllResources the previous step left, while
                    // AllItems stays the full grouped list.
                    if (mFile.AutoFilterActive)
                    {
                        View.AutoFilter.mFile = View.mFile;
                        View.AllResources = View.AutoFilter.AutoFilterList(View.AllResources, View.Name);
                        View.AllItems = CopiedList;
                    }
                }
            }
        }
        public virtual void FillControlsAgain()
        {
        }

        /// <summary>
        /// Reads through PageSettings, so it needs View and its print settings to be set.
        /// </summary>
        public virtual bool PrintBlankPages
        {
            get
            {
                return PageSettings.PrintBlankPages;
            }
        }

        public static void PrintStart(ScreenControl View, ref SizeF UsefullPageSize)
        {
            View.PageSettings.PrintStart(ref UsefullPageSize);
        }
        /// <summary>
        /// Casts the view's print settings the same way the PageSettings getter does.
        /// </summary>
        public static void PrintPage(ScreenControl View, ref PrintPageEventArgs e, IPrintable doc, int index)
        {
            ((AdvancedPrintSettings)View.View.AdvancedPrintSettings).PrintPage(ref e, doc, index);
        }
        /// <summary>
        /// Its signature matches a PrintDocument BeginPrint handler. A new AditionalPrintData per
        /// job restarts page counters and grid position at zero.
        /// </summary>
        public virtual void PrintStart(object sender, PrintEventArgs e)
        {
            PrintData = new AditionalPrintData(this);
        }
        public virtual void PrintEnd(object sender, PrintEventArgs e)
        {
        }
        /// <summary>
        /// With HasMorePages false, a print job driven by this base method ends after one page.
        /// </summary>
        public virtual void Print(object sender, PrintPageEventArgs e)
        {
            e.HasMorePages = false;
        }
        public virtual void PrintLegend(PrintPageEventArgs e, RectangleF Where)
        {

        }

        public virtual void PrintLegendPage(object sender, PrintPageEventArgs e)
        {
            e.HasMorePages = false;
        }

        public virtual bool HasPrintData()
        {
            return false;
        }

        public virtual void Close()
        {
        }

        /// <summary>
        /// Null until PrintStart runs.
        /// </summary>
        public AditionalPrintData PrintData;
        public virtual void ShowTimescale()
        {

        }

        public virtual void FindTasks_Initiate()
        {
        }

        public virtual bool FindTasks_FindNext()
        {
            return false;
        }

        public virtual int ReplaceWith()
        {
            return 0;
        }

        /// <summary>
        /// Replaces the searched field in the focused row's item, using Tag2 when asked and
        /// present. It returns 0 when there is no row or the item doesn't match, and -1 when the
        /// new text is invalid; nothing is written in either case. It returns 1 when another match
        /// follows, and -2 after resetting Index for a wrap.
        /// </summary>
        protected virtual int ComputeReplaceWith(TRow FocusedRow = null, bool useTag2 = false)
        {
            if (FocusedRow == null)
                return 0;

            object item = FocusedRow.Tag;
            if (FocusedRow.Tag2 != null && useTag2)
                item = FocusedRow.Tag2;

            if (!FindTasks_DoesThisTaskMatches(item, View.ItemsType))
                return 0;

            string fieldText = string.Empty;
            if (item is Task)
                fieldText = ((Task)item).GetTaskFieldText(FindTasks_status.FieldType, Global.app.OptionsViewDate.Default, Global.lang);
            else if (item is Resource)
                fieldText = ((Resource)item).GetResourceFieldText(FindTasks_status.FieldType, Global.app.OptionsViewDate.Default, Global.lang);
            else if (item is ResourceAssignment)
                fieldText = ((ResourceAssignment)item).GetAssignmentFieldText(FindTasks_status.FieldType, (ResourceAssignment)item, View.ItemsType, Global.app.OptionsViewDate.Default, Global.lang);

            if (fieldText != string.Empty)
                fieldText = ReplaceValue(fieldText);

            // Validation happens before any write, so an invalid replacement leaves the item
            // unchanged.
            if (!Global.app.mFile.IsFieldCorrect(View.ItemsType, FindTasks_status.FieldType, fieldText))
                return -1;

            // Assignments are chosen by the item's type, but tasks and resources by the view's
            // ItemsType. In a tasks view a non-assignment item is therefore cast to Task.
            if (item is ResourceAssignment)
                ((ResourceAssignment)item).SetField(View.ItemsType, FindTasks_status.FieldType, fieldText);
            else if (View.ItemsType == ClassType.Tasks)
                ((Task)item).SetField(FindTasks_status.FieldType, fieldText, true, false, null, false, false);
            else
                ((Resource)item).SetField(FindTasks_status.FieldType, fieldText, null, false);

            // The value is written without scheduling, so the project is scheduled here.
            Global.app.mFile.CalculateProject();
            // newItems is true so the screen rebuilds its rows after scheduling.
            RefreshScreen(true, false);

            // The base FindTasks_FindNext always returns false, so without an override this method
            // returns -2 after each replacement.
            if (FindTasks_FindNext())
                return 1;

            // No further match: the next search restarts at 0 going down, or at MaximumIndex going
            // up.
            if (FindTasks_status.Direction == FindTasks_Status.EDirection.Down)
                FindTasks_status.Index = 0;
            else
                FindTasks_status.Index = FindTasks_status.MaximumIndex;
            return -2;
        }

        public virtual int ReplaceAllWith()
        {
            return 0;
        }

        /// <summary>
        /// Works in two passes. The first collects every visible matching item and returns -1 as
        /// soon as one replacement text is invalid, before anything is written. The second writes
        /// all of them. The result is all or nothing, and the return value is the number of items
        /// changed, or 0 without a grid.
        /// </summary>
        protected virtual int ComputeReplaceAllWith(GridControl.GridControl gridControl = null, bool useTag2 = false)
        {
            if (gridControl == null)
                return 0;

            ArrayList rowsToReplace = new ArrayList();
            foreach (TRow row in gridControl.TRows)
            {
                // Rows hidden in the grid are never replaced.
                if (!row.Visible)
                    continue;

                object item = row.Tag;
                if (row.Tag2 != null && useTag2)
                    item = row.Tag2;

                if (!FindTasks_DoesThisTaskMatches(item, View.ItemsType))
                    continue;

                string fieldText = string.Empty;
                if (item is Task)
                    fieldText = ((Task)item).GetTaskFieldText(FindTasks_status.FieldType, Global.app.OptionsViewDate.Default, Global.lang);
                else if (item is Resource)
                    fieldText = ((Resource)item).GetResourceFieldText(FindTasks_status.FieldType, Global.app.OptionsViewDate.Default, Global.lang);
                else if (item is ResourceAssignment)
                    fieldText = ((ResourceAssignment)item).GetAssignmentFieldText(FindTasks_status.FieldType, (ResourceAssignment)item, View.ItemsType, Global.app.OptionsViewDate.Default, Global.lang);

                if (fieldText != string.Empty)
                    fieldText = ReplaceValue(fieldText);

                if (!Global.app.mFile.IsFieldCorrect(View.ItemsType, FindTasks_status.FieldType, fieldText))
                    return -1;

                rowsToReplace.Add(item);
            }

            // The replacement text is computed again here rather than kept from the first pass.
            foreach (object item in rowsToReplace)
            {
                string fieldText = string.Empty;
                if (item is Task)
                    fieldText = ((Task)item).GetTaskFieldText(FindTasks_status.FieldType, Global.app.OptionsViewDate.Default, Global.lang);
                else if (item is Resource)
                    fieldText = ((Resource)item).GetResourceFieldText(FindTasks_status.FieldType, Global.app.OptionsViewDate.Default, Global.lang);
                else if (item is ResourceAssignment)
                    fieldText = ((ResourceAssignment)item).GetAssignmentFieldText(FindTasks_status.FieldType, (ResourceAssignment)item, View.ItemsType, Global.app.OptionsViewDate.Default, Global.lang);

                if (fieldText != string.Empty)
                    fieldText = ReplaceValue(fieldText);

                if (item is ResourceAssignment)
                    ((ResourceAssignment)item).SetField(View.ItemsType, FindTasks_status.FieldType, fieldText);
                else if (View.ItemsType == ClassType.Tasks)
                    ((Task)item).SetField(FindTasks_status.FieldType, fieldText, true, false, null, false, false);
                else
                    ((Resource)item).SetField(FindTasks_status.FieldType, fieldText, null, false);
            }

            // The values are written without scheduling, so the project is scheduled once after.
            Global.app.mFile.CalculateProject();
            RefreshScreen(true, false);
            // Scheduling and refresh run even when no item matched and the count is 0.
            return rowsToReplace.Count;
        }

        /// <summary>
        /// Comparisons use lowercased copies when MatchCase is off, but Contains splices into the
        /// original text, so the rest keeps its case. Only the first occurrence is replaced. With
        /// "Design Review", FindWhat "review" and ReplaceWith "Audit", position 7 is found, 6
        /// characters are removed and the result is "Design Audit".
        /// </summary>
        private string ReplaceValue(string oldValue)
        {
            string findWhat = FindTasks_Status.FindWhat;
            string value = oldValue;
            if (!FindTasks_status.MatchCase)
            {
                value = oldValue.ToLower();
                findWhat = findWhat.ToLower();
            }

            switch (FindTasks_status.TestToPerform)
            {
                case FindTasks_Status.ETestToPerform.Contains:
                    int position = value.IndexOf(findWhat);
                    if (position != -1)
                    {
                        string removed = oldValue.Remove(position, FindTasks_Status.FindWhat.Length);
                        return removed.Insert(position, FindTasks_Status.ReplaceWith);
                    }
                    break;
                // The other three tests replace the whole value with ReplaceWith when they pass. A
                // failing test returns the original text unchanged.
                case FindTasks_Status.ETestToPerform.Contains_Not:
                    if (value.IndexOf(findWhat) == -1)
                        return FindTasks_Status.ReplaceWith;
                    break;
                case FindTasks_Status.ETestToPerform.Equals:
                    if (value.Equals(findWhat))
                        return FindTasks_Status.ReplaceWith;
                    break;
                case FindTasks_Status.ETestToPerform.Equals_Not:
                    if (!value.Equals(findWhat))
                        return FindTasks_Status.ReplaceWith;
                    break;
            }
            return oldValue;
        }

        /// <summary>
        /// An empty field text never matches, even for Contains_Not or Equals_Not, and items of any
        /// other type give empty text. An empty FindWhat with Contains matches every non-empty
        /// field, because IndexOf of an empty string returns 0.
        /// </summary>
        public virtual bool FindTasks_DoesThisTaskMatches(object t, ClassType type)
        {
            string fieldText = string.Empty;
            if (t is Task)
                fieldText = ((Task)t).GetTaskFieldText(FindTasks_status.FieldType, Global.app.OptionsViewDate.Default, Global.lang);
            else if (t is Resource)
                fieldText = ((Resource)t).GetResourceFieldText(FindTasks_status.FieldType, Global.app.OptionsViewDate.Default, Global.lang);
            else if (t is ResourceAssignment)
                fieldText = ((ResourceAssignment)t).GetAssignmentFieldText(FindTasks_status.FieldType, (ResourceAssignment)t, type, Global.app.OptionsViewDate.Default, Global.lang);

            if (fieldText == string.Empty)
                return false;

            // ToLower uses the current culture, so case-insensitive matching follows its casing
            // rules.
            string findWhat = FindTasks_Status.FindWhat;
            if (!FindTasks_status.MatchCase)
            {
                fieldText = fieldText.ToLower();
                findWhat = findWhat.ToLower();
            }

            switch (FindTasks_status.TestToPerform)
            {
                case FindTasks_Status.ETestToPerform.Contains:
                    return fieldText.IndexOf(findWhat) != -1;
                case FindTasks_Status.ETestToPerform.Contains_Not:
                    return fieldText.IndexOf(findWhat) == -1;
                case FindTasks_Status.ETestToPerform.Equals:
                    return fieldText.Equals(findWhat);
                case FindTasks_Status.ETestToPerform.Equals_Not:
                    return !fieldText.Equals(findWhat);
            }
            return false;
        }

        /// <summary>
        /// The base clipboard and edit operations do nothing and report success; overrides perform
        /// the actual work.
        /// </summary>
        public virtual bool CutToClipboard()
        {
            return true;
        }

        public virtual bool CopyToClipboard()
        {
            return true;
        }

        public virtual bool PasteFromClipboard()
        {
            return true;
        }

        public virtual void FillInGrid(FillType type)
        {
        }

        public virtual bool ClearContent()
        {
            return true;
        }

        public virtual bool DeleteItem()
        {
            return true;
        }

        public virtual void InsertNewItem()
        {
        }

        public virtual void InsertBlankItem()
        {
        }

        public virtual Task InsertSubproject()
        {
            return null;
        }

        public virtual void ShowInsertNewRecurringItem()
        {
        }

        /// <summary>
        /// The base reports -1 without inserting anything.
        /// </summary>
        public virtual int InsertNewRecurringItem(ArrayList taskDates, RecurringTask recurringInfo, string duration, bool shouldDeleteTask)
        {
            return -1;
        }

        public virtual void InsertSummaryTask()
        {
        }

        public virtual Task InsertMilestone()
        {
            return null;
        }

        /// <summary>
        /// Undo and Redo in the base do nothing and return true.
        /// </summary>
        public virtual bool Undo()
        {
            return true;
        }

        public virtual bool IsInEdit()
        {
            return false;
        }

        public virtual bool Redo()
        {
            return true;
        }

        /// <summary>
        /// Evaluated through the virtual ZoomInState on every read, so overrides decide; the base
        /// always gives false.
        /// </summary>
        public bool CanZoomIn
        {
            get { return ZoomInState(); }
        }
        public bool CanZoomOut
        {
            get { return ZoomOutState(); }
        }
        public bool CanHide
        {
            get { return HideState(); }
        }
        /// <summary>
        /// Lower screens never report grouped assignments. Otherwise the view's Group setting is
        /// read, which requires View to be set.
        /// </summary>
        public bool HasGroupAssignmentsApplied
        {
            get
            {
                if (IsLower) return false;
                return View.Group.GroupAssignments;
            }
        }
        public virtual void showAssignResources()
        {
        }
        public virtual void ShowPogressLine()
        {
        }
        public virtual void ShowLayout()
        {
        }
        public virtual void ShowGridlines()
        {
        }
        public virtual void ShowZoom()
        { 
        }
        public virtual void ZoomIn()
        { 
        }
        public virtual void ZoomOut()
        { 
        }
        public virtual void ScrollVTo(int index) { }
        public virtual void ScrollTimescaleLeft() { }
        public virtual void ScrollTimescaleRight() { }
        public virtual void ScrollTimescaleTo(int index) { }
        public virtual void ScrollTimescaleTo(DateTime date) { }
        public virtual void ScrollRangeUpdate() { }
        public virtual void SetScrollBarMaximumValue(int maxValue) { }
        public virtual int  GetScrollBarMaximumValue() { return 0; }
        public virtual void ResetScrollBarMaximumValueToDefault() { }
        
        public virtual void HideColumn() { }
        public virtual void InsertColumn() { }
        public virtual void SelectAll() { }
        public virtual void WriteInString( ref StringBuilder mString, ref int mLevel) { }
        /// <summary>
        /// active sort shortcut
        /// </summary>
        public virtual void Sort()
        { }
        public virtual void SortBy(int index)
        { }
        public virtual void Filters_Choose ()
        {}
        public virtual void AutoFilter_Choose (AutoFilter af, ColumnAutoFilter caf)
        {}
        public virtual void AutoFilterActivate(bool Active)
        {}
        /// <summary>
        /// Repeats DefaultExpandSubprojects until it returns false. Since that private method
        /// returns false, the loop exits after one call.
        /// </summary>
        public virtual void DefaultExpand()
        {
            while (DefaultExpandSubprojects()) ;
        }
        private bool DefaultExpandSubprojects()
        {
            return false;
        }

        public virtual void ExpandAll()
        { }
        public virtual void CollapseAll()
        { }
        public virtual void ShowLevel(int level)
        { }
        public virtual void ExpandSelected()
        { }
        public virtual void CollapseSelected()
        { }
        public virtual void OutdentSelected() { }
        public virtual void IndentSelected() { }
        /// <summary>
        /// The base reports position 0.
        /// </summary>
        public virtual int VScrollBarValue
        {
            get {return 0;}
        }

        public virtual void ExportToCSV()
        { }
        public virtual void TaskInformation() { }
        public virtual void ApplyOptions()
        { }
        public virtual void ScrollToTask() { }

        public virtual void TaskNotes() { }
        public virtual void AddToMyCalendar() { }
        public virtual void UpdateSplitterPosition(int newSplitPosition) { }
        public virtual int GetSplitPosition() { return 0; }
        
        public void SetLowerTimescale(bool Refill)
        {
        }
        
        public virtual int  GetTimescaleScrollBarValue()
        {
            return 0;
        }
        public virtual void HideTimescaleScrollBar()
        { }

        public virtual void UnhideTimescaleScrollBar()
        { }
        public virtual ArrayList GetSelectedItems()
        { return null; }

        public virtual void CloseEditControl() { } //CloseGridEditor

        public virtual void RefreshTable() { } //PropertyGrid

        public virtual void RefreshScreenControl() { }

        public virtual void RefreshScreen(bool newItems, bool preserveFocus = false) { }
        /// <summary>
        /// Opens the subproject only in HPPMode or for a project plan; otherwise nothing happens.
        /// mTask must not be null because its Hyperlink is read first.
        /// </summary>
        public void LoadSubproject(Task mTask)
        {
            var taskHasSubprojectHyperlink = !string.IsNullOrEmpty(mTask.Hyperlink);
            if (Global.HPPMode || Global.IsProjectPlan)
            {
                Global.app.OpenSubproject(mTask);
            }
        }
        public void OpenHyperlink(Object mItem)
        {
        }

        public void AddHyperlinkToFavourites(Object mItem)
        {

        }

        public void CopyHyperlink(Object mItem)
        {
        }


        //Task Tab
        //Tasks Menu

        public virtual bool LinkTasks()
        {
            // The base reports that no link was made, while UnlinkTasks reports true.
            return false;
        }

        public virtual bool UnlinkTasks()
        {
            return true;
        }

        public virtual void SplitTask()
        { }

        public virtual void SetTextStyle()
        { }

        public virtual void SetTextStyles()
        { }

        public virtual void GetTextStyle(ref TextStyleEx _style)
        { }

        public virtual void UpdateTextStyle(TextStyleFields field, Object value)
        {
        }

        public virtual void ClearFormatting() { }

        public virtual void SetBarStyle()
        {}
        public virtual void SetBarColor(MPPColor colorBar, MPPColor colorLink) { }
        public virtual void SetBarStyles()
        { }
        public virtual void SetAssignments()
        { }

        public virtual void Link()
        {}
        public virtual void Unlink()
        { }
        public virtual void Indent()
        { }
        public virtual void Outdent()
        { }

        public virtual void ShowCriticalPath()
        { }

        public virtual void ActionsAfterActivated()
        { }

        //Inheritably these fellows need to be taken care of overriding by the inheritance class 
        public virtual bool CanResizeRowsInGrid
        {
            get { return true; }
        }

        //Inheritably these fellows need to be taken care of overriding by the inheritance class 
        public virtual void GoToID(Object mObject, int mID)
        { }

        public virtual void GoToDate(DateTime mDate)
        { }

        //View Tab
        protected virtual void SetOptions()
        {}

        protected virtual bool ZoomInState()
        {
            return false;
        }

        protected virtual bool ZoomOutState()
        {
            return false;
        }
        protected virtual bool HideState()
        {
            return false;
        }

        /// <summary>
        /// Delegates to View, so it throws when View is null.
        /// </summary>
        public override string ToString()
        {
            return View.ToString();
        }
        
        #region IDisposable Members
        /// <summary>
        /// Calls made through an IDisposable reference reach this explicit implementation, which
        /// does no work.
        /// </summary>
        void IDisposable.Dispose()
        {
        }
        #endregion
        public event MPPFile.LoadProgressChangedDelegate LoadProgressChanged;

        /// <summary>
        /// Forwards the new progress value to subscribers; with none subscribed, nothing happens.
        /// </summary>
        public void OnLoadProgressChanged(int NewValue)
        {
            if (LoadProgressChanged != null)
                LoadProgressChanged(NewValue);
        }

        public virtual void SetDateRange()
        { }
    }
}
