/*
 * Builds and draws the rows of a report grid over project tasks and resources. Each RRow wraps one
 * task or resource, sometimes paired with an assignment in Tag2. It creates one cell per column
 * and registers that cell with the column too, and it gets cell text and types from the wrapped
 * object, swapping task and resource field ids on status screens. Below the row it can draw extra
 * details: predecessor and successor tables side by side, an assignment schedule table beneath
 * them, then notes. The list types size their columns from the headers and every added entry, and
 * Draw records the Width and Height that later layout reads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra.PseudoDrawing;

namespace CylaNex {
    public class RRow : IDisposable {
        #region Variables
        /// <summary>
        /// Fixed pixel height of one text line of the row; Height multiplies it by Rows.
        /// </summary>
        private const int RowHeight = 17;
        /// <summary>
        /// Counts every descendant, not just direct children: each sub-row adds itself plus its own
        /// count. A row with two sub-rows, one of which has three sub-rows, gives (0+1)+(3+1)=5.
        /// The first read caches the result, so sub-rows added afterwards are not reflected.
        /// </summary>
        public int NumberOfChildren {
            get {
                if (_NumberOfChildren == -1) {
                    int sum = 0;
                    if (SubRows != null) {
                        foreach (RRow r in SubRows) {
                            sum += r.NumberOfChildren + 1;
                        }
                    }
                    _NumberOfChildren = sum;
                    return sum;
                }
                else {
                    return _NumberOfChildren;
                }
            }
        }
        /// <summary>
        /// -1 marks the count as not yet computed; the getter is the only place that assigns it.
        /// </summary>
        private int _NumberOfChildren = -1;

        /// <summary>
        /// A row is visible only when every ancestor up the Parent chain is both visible and
        /// expanded; top-level rows are always visible.
        /// </summary>
        public bool Visible {
            get {
                bool visible = true;
                if (Parent != null) {
                    visible = Parent.Visible && Parent.Expanded;
                }
                return visible;
            }
        }


        /// <summary>
        /// Number of stacked text lines in the row; SetRows resets it to 1.
        /// </summary>
        public int Rows = 1;
        enum RowType {
            TASK,
            RESOURCE
        }
        private RowType Type;
        /// <summary>
        /// Supplies the screen type, date pattern, language and parent report that the row reads
        /// throughout.
        /// </summary>
        public RGridControl ParentGrid;
        public ArrayList Cells;
        public RRow Parent;
        /// <summary>
        /// Children of this row; filled by child constructors and by RRowsCollection when it links
        /// outline parents.
        /// </summary>
        public ArrayList SubRows;
        /// <summary>
        /// ExtraInfoHeight bounds the height of the notes box drawn by DrawExtraInfo.
        /// </summary>
        public int ExtraInfoHeight, ExtrainfoWidth;
        private bool _Expanded;
        public bool Expanded {
            get { return _Expanded; }
            set { _Expanded = value; }
        }
        public int Level;
        public object Tag;
        public object Tag2;
        public MPPFile mppFile;
        /// <summary>
        /// All three lists are created for every row in the constructor, so DrawExtraInfo reads
        /// their Count, Height and LineHeight without null checks.
        /// </summary>
        public RepRelationsList _RepPredecessors, _RepSuccessors;
        public RepSchedulesList _RepSchedules;
        public string _Notes = "";
        #endregion

        #region Public Properties
        public bool HasPlusMinus {
            get {
				return false;
            }
        }
        public int Indent {
            get {
                return 14;
            }
        }
        /// <summary>
        /// With Rows at 1 this gives 17 pixels.
        /// </summary>
        public int Height {
            get { return Rows * RowHeight; }
        }
        /// <summary>
        /// False when the row has no source file; the constructor reads this when choosing the
        /// level of a null task, after mppFile has been set.
        /// </summary>
        public bool ShowProjectSummary {
            get {
                return mppFile != null && mppFile.ProjectHeader.ShowProjectSummaryTask;
            }
        }
        public bool ShowOutlineSymbols {
            get {
				return false;
            }
        }
        public bool IndentName  {
            get {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// RepSchedule and RepSchedulesList take this font for measuring and drawing.
        /// </summary>
        public Font DetailsFont = new Font("Arial", 7, FontStyle.Italic);
        /// <summary>
        /// Lays out the details block from (x, y). For a task, predecessors go at the origin and
        /// successors to their right, after the predecessor width plus a 15 pixel gap. Schedules go
        /// below the taller of those two tables, and notes go below the schedules. For a resource,
        /// schedules go at the origin and notes below them. Offsets use the Width and Height that
        /// each list's Draw stores; an empty list is not drawn and keeps its earlier values, zero
        /// at first.
        /// </summary>
        public void DrawExtraInfo(Graphics g, float x, float y) {
            if (Tag != null) {
                if (Tag is Task) {
                    float tx = x, ty = y;
                    //predecessors
                    if (_RepPredecessors.Count > 0) {
                        _RepPredecessors.Draw(g, tx, ty);
                        // Width was just set by the Draw call above.
                        tx += _RepPredecessors.Width + 15;
                    }
                    //successors
                    if (_RepSuccessors.Count > 0) {
                        _RepSuccessors.Draw(g, tx, ty);
                    }
                    if (_RepSchedules.Count > 0) {
                        ty += Math.Max(_RepPredecessors.Height, _RepSuccessors.Height);
                        _RepSchedules.Draw(g, x, ty);
                    }
                    if (_Notes != "") {
                        StringFormat fmt = new StringFormat();
                        fmt.FormatFlags = StringFormatFlags.LineLimit | StringFormatFlags.NoClip | StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.FitBlackBox;
                        // Recomputed from y instead of continuing from the schedules position, so
                        // the notes sit below the schedules block even when that table was not
                        // drawn; its Height then keeps its earlier value.
                        ty = y + Math.Max(_RepPredecessors.Height, _RepSuccessors.Height) + _RepSchedules.Height;
                        g.DrawString(Global.lang.HPVDictionary["kReports_Simple_Notes"].ToString(), new Font("Arial", 7, FontStyle.Italic), Brushes.Black, x, ty);
                        // One predecessor line height moves below the caption, and the rule is
                        // drawn one pixel above the notes text.
                        ty += _RepPredecessors.LineHeight;
                        g.DrawLine(Pens.Black, x, ty - 1, x + 150, ty - 1);
                        // Notes wrap inside a box as wide as the page less the first column and 5
                        // pixels, e.g. 700 - 200 - 5 = 495, and ExtraInfoHeight tall. Cells must
                        // hold at least one cell here.
                        g.DrawString(_Notes, new Font("Arial", 7), Brushes.Black, new AlveTra.RectangleF(x, ty, _RepPredecessors.PageSize.Width - ((RCell)Cells[0]).PColumn.Width - 5, ExtraInfoHeight), fmt);
                    }
                }
                else if (Tag is Resource) {
                    float ty = y;
                    if (_RepSchedules.Count > 0) {
                        _RepSchedules.Draw(g, x, ty);
                    }
                    if (_Notes != "") {
                        StringFormat fmt = new StringFormat();
                        fmt.FormatFlags = StringFormatFlags.LineLimit | StringFormatFlags.NoClip | StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.FitBlackBox;
                        ty += _RepSchedules.Height;
                        g.DrawString("Notes", new Font("Arial", 7, FontStyle.Italic), Brushes.Black, x, ty);
                        // The resource branch uses the predecessor list only for its line height
                        // and page size; that list exists for every row.
                        ty += _RepPredecessors.LineHeight;
                        g.DrawLine(Pens.Black, x, ty - 1, x + 150, ty - 1);
                        g.DrawString(_Notes, new Font("Arial", 7), Brushes.Black, new AlveTra.RectangleF(x, ty, _RepPredecessors.PageSize.Width - ((RCell)Cells[0]).PColumn.Width - 5, ExtraInfoHeight), fmt);
                    }
                }
            }
        }

        public bool MustLoadSubProject {
            get {
				return false;
            }
        }
        /// <summary>
        /// Builds a row for a task or resource and, when a parent row is given, appends itself to
        /// that parent's SubRows. It sets mppFile and Level from the wrapped object and creates one
        /// cell per column, adding each cell to both this row and the column. It then creates the
        /// three detail lists. ParentGrid must be non-null and have its ScreenType set beforehand,
        /// since the level rules read it.
        /// </summary>
        public RRow(RGridControl grid, object _Value, IEnumerable<object> _Columns, RRow _ParentRow, object _Tag2) {
            ParentGrid = grid;
            Tag = _Value;
            Tag2 = _Tag2;
            SubRows = new ArrayList();
            Parent = null;
            Parent = _ParentRow;
            if (Parent != null) {
                Parent.SubRows.Add(this);
            }
            if (Tag != null) {
                if (Tag is Task) {
                    Type = RowType.TASK;
                    Task t = (Task)Tag;
                    mppFile = t.ParentFile;
                    if (ParentGrid.ScreenType == ScreenTypes.ResourceStatus) {
                        // On the resource status screen a task row sits one level below its parent
                        // row, or at level 1 at the top.
                        Level = Parent != null ? Parent.Level + 1 : 1;
                    }
                    else {
                        // A null task goes to level 0 when the project summary is shown and to 1
                        // otherwise; other tasks use their outline level.
                        Level = t.IsNull ? (ShowProjectSummary ? 0 : 1) : t.OutlineLevel;
                    }
                    this.Expanded = !t.IsSubproject;
                }
                if (Tag is Resource) {
                    mppFile = ((Resource)Tag).ParentFile;
                    this.Type = RowType.RESOURCE;
                    // Resources are flat on the resource status screen; elsewhere they nest one
                    // level under a parent row, and with no parent Level stays 0.
                    if (ParentGrid.ScreenType == ScreenTypes.ResourceStatus) {
                        Level = 1;
                    }
                    else if (Parent != null) {
                        Level = Parent.Level + 1;
                    }
                }
            }
            // Every row starts expanded, whatever the task branch above assigned.
            this.Expanded = true;
            SetRows();
            Cells = new ArrayList();
            RCell cell;
            foreach (RColumn o1 in _Columns) {
                cell = new RCell(o1, this);
                cell.Fixed = false;
                Cells.Add(cell);
                o1.Cells.Add(cell);
            }
            _RepPredecessors = new RepRelationsList(this, true);
            _RepSuccessors = new RepRelationsList(this, false);
            // The schedules list gets the task flag when the report is task based, which picks its
            // name-column header.
            if (ParentGrid.ParentReport.ReportClassType == ClassType.Task) {
                _RepSchedules = new RepSchedulesList(this, true);
            }
            else {
                _RepSchedules = new RepSchedulesList(this, false);
            }
        }
        /// <summary>
        /// Always one line, so Height stays at RowHeight.
        /// </summary>
        public void SetRows() {
            Rows = 1;
        }
        /// <summary>
        /// Returns the display text of one field; a field type of 65535 yields an empty string. On
        /// the resource status screen a task row shows fields of its assignment in Tag2, and on the
        /// task status screen a resource row does the same. With no assignment the text stays
        /// empty. Otherwise the task or resource formats its own field with the grid's date pattern
        /// and language. Null tasks and resources render as 30 '=' characters.
        /// </summary>
        public string GetText(int mFieldType, bool IsFixed) {
            string Result = "";
            if (mFieldType != 65535) {
                if (Tag != null && Tag is Task) {
                    Task t = (Task)Tag;
                    if (!t.IsNull) {
                        if (ParentGrid != null && ParentGrid.ScreenType == ScreenTypes.ResourceStatus) {
                            if (Tag2 != null && Tag2 is ResourceAssignment) {
                                ResourceAssignment t2 = (ResourceAssignment)Tag2;
                                Result = t2.GetAssignmentFieldText(mFieldType, t2, ClassType.Resource, ParentGrid.DatePattern, ParentGrid.Lang);
                            }
                        }
                        else
                            Result = t.GetTaskFieldText(mFieldType, ParentGrid.DatePattern, ParentGrid.Lang);
                    }
                    else {
                        Result = Result.PadRight(30, '=');
                    }
                }
                if (Tag != null && Tag is Resource) {
                    Resource r = (Resource)Tag;
                    if (!r.IsNull) {
                        if (ParentGrid != null && ParentGrid.ScreenType == ScreenTypes.TaskStatus) {
                            if (this.Tag2 != null && this.Tag2 is ResourceAssignment) {
                                ResourceAssignment r2 = (ResourceAssignment)this.Tag2;
                                Result = r2.GetAssignmentFieldText(mFieldType, r2, ClassType.Task, ParentGrid.DatePattern, ParentGrid.Lang);
                            }
                        }
                        else if (!r.IsNull || mFieldType == Column.RESOURCE_ID) {
                            Result = r.GetResourceFieldText(mFieldType, ParentGrid.DatePattern, ParentGrid.Lang);
                        }
                    }
                    else {
                        Result = Result.PadRight(30, '=');
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// Maps a column's field id to the matching id of the row's own kind when the row is shown
        /// on the opposite status screen. For example, a task row on the resource status screen
        /// asked for RESOURCE_NAME returns TASK_NAME. A resource row on the task status screen maps
        /// task id, name, cost, work, start and finish to the resource ones. Other ids, 65535, and
        /// rows on other screens return the input unchanged.
        /// </summary>
        public int GetFieldID(int mFieldType) {
            int result = mFieldType;
            if (mFieldType != 65535) {
                if (this.Tag != null && this.Tag is Task && ParentGrid != null && ParentGrid.ScreenType == ScreenTypes.ResourceStatus) {
                    switch (mFieldType) {
                        case Column.RESOURCE_ID:
                            result = Column.TASK_ID;
                            break;
                        case Column.RESOURCE_NAME:
                            result = Column.TASK_NAME;
                            break;
                        case Column.RESOURCE_WORK:
                            result = Column.TASK_WORK;
                            break;
                        case Column.RESOURCE_COST:
                            result = Column.TASK_COST;
                            break;
                        default:
                            break;
                    }
                }
                if (this.Tag != null && this.Tag is Resource && ParentGrid != null && ParentGrid.ScreenType == ScreenTypes.TaskStatus) {
                    switch (mFieldType) {
                        case Column.TASK_ID:
                            result = Column.RESOURCE_ID;
                            break;
                        case Column.TASK_NAME:
                            result = Column.RESOURCE_NAME;
                            break;
                        case Column.TASK_COST:
                            result = Column.RESOURCE_COST;
                            break;
                        case Column.TASK_WORK:
                            result = Column.RESOURCE_WORK;
                            break;
                        case 29:
                            result = 29;
                            break;
                        case Column.TASK_START:
                            result = Column.RESOURCE_START;
                            break;
                        case Column.TASK_FINISH:
                            result = Column.RESOURCE_FINISH;
                            break;
                        default:
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the value type of a field from the wrapped object. Null tasks and rows holding
        /// neither a task nor a resource report object, while resource rows ask the resource even
        /// when it is null.
        /// </summary>
        public Type GetCellType(int mFieldType) {
            Type t = typeof(object);
            if (Tag != null && Tag is Task) {
                Task bas = (Task)Tag;
                t = bas.IsNull ? typeof(object) : bas.GetTaskFieldType(mFieldType);
            }
            if (Tag != null && Tag is Resource) {
                Resource r = (Resource)Tag;
                {
                    t = r.GetResourceFieldType(mFieldType);
                }
            }
            return t;
        }
        /// <summary>
        /// Joins the cells' text with the current culture's list separator and ends with a newline.
        /// For example, cells "1" and "Design" with separator "," give "1,Design" plus
        /// Environment.NewLine. A row with no cells gives just a newline.
        /// </summary>
        public override string ToString() {
            StringBuilder sb = null;
            if (Cells.Count > 0) {
                sb = new StringBuilder(Cells[0].ToString());
                for (int i = 1; i < Cells.Count; i++) {
                    sb.Append(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator);
                    sb.Append(Cells[i].ToString());
                }
                sb.Append(Environment.NewLine);
            }
            if (sb != null) {
                return sb.ToString();
            }
            else {
                return Environment.NewLine;
            }
        }
        /// <summary>
        /// Only empties this row's cell list; the same cells remain in their columns' Cells lists.
        /// </summary>
        public void Dispose() {
            Cells.Clear();
        }
    }
    /// <summary>
    /// Holds the display strings of one linked task (visible id, name, link type, lag) and the
    /// width each needs in 7 point Arial, measured with the shared measurement graphics.
    /// </summary>
    public class RepRelation {
        private Font _ft;
        public string sID = "";
        public string sName = "";
        public string sType = "";
        public string sLag = "";
        public int nID,  nName, nType, nLag;

        public RepRelation(RRow _row, MPPRelation _rel) {
            Graphics g = Measurement.Graphics;
            _ft = new Font("Arial", 7);
            SizeF size = _row.ParentGrid.ParentReport.AvailablePageSize;
            sID = _rel.RelTask.VisibleID.ToString();
            nID = (int)g.MeasureString(sID, _ft).Width;

            sName = _rel.RelTask.Name;
            // Name width is capped at a third of the available page width, e.g. 200 on a 600 wide
            // page; longer names are cut with an ellipsis when drawn.
            nName = Math.Min((int)size.Width / 3, (int)g.MeasureString(sName, _ft).Width);

            sType = _rel.TypeString;
            nType = (int)g.MeasureString(sType, _ft).Width;

            sLag = _rel.Duration.ToString(Global.lang);
            nLag = (int)g.MeasureString(sLag, _ft).Width;
        }
    }
    /// <summary>
    /// Column headers plus a list of relations drawn as a small table. Column widths start at the
    /// header width plus 20 pixels and grow to the widest entry as entries are added.
    /// </summary>
    public class RepRelationsList : List<RepRelation> {
        public string sID = "";
        public string sName = "";
        public string sType = "";
        public string sLag = "";
        public int nID, nName, nType, nLag;

        /// <summary>
        /// Chooses between the predecessor and successor name headers.
        /// </summary>
        public bool IsPredecesssorList;
        /// <summary>
        /// Width and Height are set only by Draw, and only when the list has entries.
        /// </summary>
        public float Width;
        public float Height;
        public SizeF PageSize;
        public int LineHeight;
        private Font _ft;
        public RepRelationsList(RRow _row, bool _isPred) {
            this.IsPredecesssorList = _isPred;
            this.PageSize = _row.ParentGrid.ParentReport.AvailablePageSize;
            
            Graphics g = Measurement.Graphics;
            _ft = new Font("Arial", 7, FontStyle.Italic);
            sID = Global.lang.HPVDictionary["TASK_ID"].ToString();
            nID = (int)g.MeasureString(sID, _ft).Width + 20;

            sName = _isPred ? Global.lang.HPVDictionary["kReports_Simple_PredecessorName"].ToString() : Global.lang.HPVDictionary["kReports_Simple_SuccessorName"].ToString();
            nName = (int)g.MeasureString(sName, _ft).Width + 20;

            sType = Global.lang.HPVDictionary["kReports_Simple_Type"].ToString();
            nType = (int)g.MeasureString(sType, _ft).Width + 20;

            sLag = Global.lang.HPVDictionary["kReports_Simple_Lag"].ToString();
            nLag = (int)g.MeasureString(sLag, _ft).Width + 20;

            LineHeight = (int)g.MeasureHeight(_ft) + 2;
        }
        /// <summary>
        /// Hides List.Add to widen the columns; adding through a List&lt;RepRelation&gt; reference
        /// or AddRange skips the widening.
        /// </summary>
        public void Add(RepRelation _rel) {
            base.Add(_rel);
            
            nID = Math.Max(nID, _rel.nID);
            nName = Math.Max(nName, _rel.nName);
            nType = Math.Max(nType, _rel.nType);
            nLag = Math.Max(nLag, _rel.nLag);
        }
        public RepRelation GetAt(int index) {
            return base[index];
        }
        /// <summary>
        /// Draws a header row, a rule under it, then one line per relation, with columns starting
        /// at x, x+nID, x+nID+nName and x+nID+nName+nType. Height counts the header plus each
        /// entry: with LineHeight 11 and three relations it is 44. An empty list draws nothing and
        /// leaves Width and Height unchanged.
        /// </summary>
        public void Draw(Graphics g, float x, float y) {


            if (base.Count > 0) {
                //draw header row first
                g.DrawString(sID, _ft, Brushes.Black, x, y);
                g.DrawString(sName, _ft, Brushes.Black, x + nID, y);
                g.DrawString(sType, _ft, Brushes.Black, x + nID + nName, y);
                g.DrawString(sLag, _ft, Brushes.Black, x + nID + nName + nType, y);
                Width = nID + nName + nType + nLag;
                float ty = y + LineHeight;
                g.DrawLine(Pens.Black, x, ty - 1, x + nID + nName + nType + nLag, ty - 1);

                StringFormat fmt = new StringFormat(StringFormatFlags.NoClip | StringFormatFlags.NoWrap | StringFormatFlags.FitBlackBox);
                fmt.Trimming = StringTrimming.EllipsisCharacter;
                for (int i = 0; i < base.Count; i++) {
                    RepRelation rel = base[i];
                    g.DrawString(rel.sID, _ft, Brushes.Black, x, ty);
                    // Only the name is clipped to its column, with an ellipsis instead of
                    // wrapping.
                    g.DrawString(rel.sName, _ft, Brushes.Black, new AlveTra.RectangleF(x + nID, ty, nName, ty + LineHeight), fmt);
                    g.DrawString(rel.sType, _ft, Brushes.Black, x + nID + nName, ty);
                    g.DrawString(rel.sLag, _ft, Brushes.Black, x + nID + nName + nType, ty);
                    ty += LineHeight;
                }
                Height = ty - y;
            }
        }
    }

    /// <summary>
    /// Display strings and measured widths of one assignment line, taken from a string array.
    /// </summary>
    public class RepSchedule {
        private Font _ft;
        public string sID = "";
        public string sName = "";
        public string sUnits = "";
        public string sWork = "";
        public string sStart = "";
        public string sFinish = "";
        public int nID, nName, nUnits, nWork, nStart, nFinish;
        /// <summary>
        /// Reads input indexes 0 to 3, 5 and 6, so the array needs at least seven entries.
        /// </summary>
        public RepSchedule(RRow _row, string[] input) {
            Graphics g = AlveTra.PseudoDrawing.Measurement.Graphics;
            _ft = _row.DetailsFont;
            SizeF size = _row.ParentGrid.ParentReport.AvailablePageSize;
            sID = input[0];
            nID = (int)g.MeasureString(sID, _ft).Width;

            sName = input[1];
            // Capped at a third of the page width, like relation names, and ellipsis-trimmed when
            // drawn.
            nName = Math.Min((int)size.Width / 3, (int)g.MeasureString(sName, _ft).Width);

            sUnits = input[2];
            nUnits = (int)g.MeasureString(sUnits, _ft).Width;

            sWork = input[3];
            nWork = (int)g.MeasureString(sWork, _ft).Width;

            sStart = input[5];
            nStart = (int)g.MeasureString(sStart, _ft).Width;

            sFinish = input[6];
            nFinish = (int)g.MeasureString(sFinish, _ft).Width;
        }
    }
    /// <summary>
    /// Uses the same table scheme as RepRelationsList for assignment lines, with six columns.
    /// </summary>
    public class RepSchedulesList : List<RepSchedule> {
        public string sID = "", sName = "", sUnits = "", sWork = "", sStart = "", sFinish = "";
        public int nID,  nName, nUnits, nWork, nStart, nFinish;
        public bool IsTaskList;
        public float Width;
        public float Height;
        public SizeF PageSize;
        public int LineHeight;
        private Font _ft;
        /// <summary>
        /// The task flag selects a resource-name header, and otherwise a task-name header.
        /// </summary>
        public RepSchedulesList(RRow _row, bool _isTask) {
            this.IsTaskList = _isTask;
            this.PageSize = _row.ParentGrid.ParentReport.AvailablePageSize;
            Graphics g = AlveTra.PseudoDrawing.Measurement.Graphics;
            _ft = _row.DetailsFont;
            sID = Global.lang.HPVDictionary["TASK_ID"].ToString();
            nID = (int)g.MeasureString(sID, _ft).Width + 20;

            sName = _isTask ? Global.lang.HPVDictionary["kReports_Simple_ResourceName"].ToString() : Global.lang.HPVDictionary["kReports_Simple_TaskName"].ToString();
            nName = (int)g.MeasureString(sName, _ft).Width + 20;

            sUnits = Global.lang.HPVDictionary["kReports_Simple_Units"].ToString();
            nUnits = (int)g.MeasureString(sUnits, _ft).Width + 20;

            sWork = Global.lang.HPVDictionary["kReports_Simple_Work"].ToString();
            nWork = (int)g.MeasureString(sWork, _ft).Width + 20;

            sStart = Global.lang.HPVDictionary["kReports_Simple_Start"].ToString();
            nStart = (int)g.MeasureString(sStart, _ft).Width + 20;

            sFinish = Global.lang.HPVDictionary["kReports_Simple_Finish"].ToString();
            nFinish = (int)g.MeasureString(sFinish, _ft).Width + 20;

            LineHeight = (int)g.MeasureHeight(_ft) + 2;
        }
        /// <summary>
        /// Hides List.Add to widen all six columns; adding through a base-typed reference skips
        /// this.
        /// </summary>
        public void Add(RepSchedule _rel) {
            base.Add(_rel);
            
            nID = Math.Max(nID, _rel.nID);
            nName = Math.Max(nName, _rel.nName);
            nUnits = Math.Max(nUnits, _rel.nUnits);
            nWork = Math.Max(nWork, _rel.nWork);
            nStart = Math.Max(nStart, _rel.nStart);
            nFinish = Math.Max(nFinish, _rel.nFinish);
        }
        public RepSchedule GetAt(int index) {
            return base[index];
        }
        /// <summary>
        /// Advances tx by each column width. Width is the total of all six widths, and the
        /// underline spans it. Height is LineHeight times one plus the entry count. An empty list
        /// draws nothing.
        /// </summary>
        public void Draw(Graphics g, float x, float y) {
            if (base.Count > 0) {
                //draw header row first
                float tx = x;
                g.DrawString(sID, _ft, Brushes.Black, tx, y);
                tx += nID;
                g.DrawString(sName, _ft, Brushes.Black, tx, y);
                tx += nName;
                g.DrawString(sUnits, _ft, Brushes.Black, tx, y);
                tx += nUnits;
                g.DrawString(sWork, _ft, Brushes.Black, tx, y);
                tx += nWork;
                g.DrawString(sStart, _ft, Brushes.Black, tx, y);
                tx += nStart;
                g.DrawString(sFinish, _ft, Brushes.Black, tx, y);
                tx += nFinish;
                Width = tx - x;
                float ty = y + LineHeight;
                g.DrawLine(Pens.Black, x, ty - 1, x + Width, ty - 1);

                StringFormat fmt = new StringFormat(StringFormatFlags.NoClip | StringFormatFlags.NoWrap | StringFormatFlags.FitBlackBox);
                fmt.Trimming = StringTrimming.EllipsisCharacter;
                for (int i = 0; i < base.Count; i++) {
                    RepSchedule rel = base[i];
                    tx = x;
                    g.DrawString(rel.sID, _ft, Brushes.Black, tx, ty);
                    tx += nID;
                    g.DrawString(rel.sName, _ft, Brushes.Black, new AlveTra.RectangleF(tx, ty, nName, ty + LineHeight), fmt);
                    tx += nName;
                    g.DrawString(rel.sUnits, _ft, Brushes.Black, tx, ty);
                    tx += nUnits;
                    g.DrawString(rel.sWork, _ft, Brushes.Black, tx, ty);
                    tx += nWork;
                    g.DrawString(rel.sStart, _ft, Brushes.Black, tx, ty);
                    tx += nStart;
                    g.DrawString(rel.sFinish, _ft, Brushes.Black, tx, ty);
                    ty += LineHeight;
                }
                Height = ty - y;
            }
        }
    }
}
