/*
 * Turns the columns of a project view's table into styled grid cells for header rows and for task,
 * resource, assignment and blank rows. GridColumnCollection builds one GridColumn per table column
 * with a positive width. It marks the first one as frozen unless the table is named "Team
 * Planner". Each GridColumn wraps its source Column, reads width, alignment and field type through
 * it, and sets its title and colour once when it is built. The collection's GetRow overloads ask
 * each column in order for a cell, and each cell gets a width, a height, a CSS-style dictionary
 * and the field text of the row's item.
 */
using System;
using System.Collections.Generic;

using ValdeTra.Mpp;

namespace Velvario.CommonAppLogic.Useful
{
    /// <summary>
    /// Wraps one source Column of a view's table; most properties read and write through
    /// BaseColumn, so it must be set before they are used, which the public constructor does first.
    /// </summary>
    public class GridColumn
    {
        private int m_Height = 0;
        private bool m_Enabled = true;
        private String m_ColumnTitle = "";
        private bool m_Fixed = false;
        private MPPColor m_CColor = MPPColor.Black;
        private ClassType m_ColumnType = ValdeTra.Mpp.ClassType.TASK;

        static string[] sHorizontalAlign = new string[] { "left", "center", "right" };
        private bool m_HasImage = false;

        private Column m_BaseColumn = null;
        private ViewData m_CView = null;
        private int m_OutlineZero;

        private int m_ColumnIndexInGrid;

        private CustomField Custom;

        //column width update
        public static Double iWidthMultiplier = 6.3;

        public int FieldType
        {
            get { return m_BaseColumn.FieldType; }
            set { m_BaseColumn.FieldType = value; }
        }
        public int Width
        {
            // The stored width is scaled up and rounded up, e.g. a stored width of 10 gives
            // Math.Ceiling(63.0) = 63 pixels.
            get { return (int)(Math.Ceiling(m_BaseColumn.Width * iWidthMultiplier)); }
            // Setting divides and truncates, so values do not round-trip: setting 100 stores
            // (int)15.87 = 15, which then reads back as Math.Ceiling(94.5) = 95.
            set { m_BaseColumn.Width = (int)(value / iWidthMultiplier); }
        }
        public int Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }
        public int DataAlignment
        {
            get { return m_BaseColumn.AlignData; }
            set { m_BaseColumn.AlignData = value; }
        }
        public int TitleAlignment
        {
            get { return m_BaseColumn.AlignTitle; }
            set { m_BaseColumn.AlignTitle = value; }
        }

        public bool Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Lang Language
        {
            // Reads through View, which only the public constructor sets.
            get { return ((View.mFile.Lang)); }
        }
        public String ColumnTitle
        {
            get { return m_ColumnTitle; }
            set { m_ColumnTitle = value; }
        }

        public bool Fixed
        {
            get { return m_Fixed; }
            set { m_Fixed = value; }
        }

        public MPPColor CColor
        {
            get { return m_CColor; }
            set { m_CColor = value; }
        }
        public ClassType ColumnType
        {
            // Derived on each read from whether the column's parent table carries the resource
            // flag.
            get { return m_BaseColumn.Parent.ResourceFlag ? ClassType.RESOURCE : ClassType.TASK; }
        }
        public bool HasImage
        {
            get { return m_HasImage; }
            set { m_HasImage = value; }
        }
        public Column BaseColumn
        {
            get { return m_BaseColumn; }
            set { m_BaseColumn = value; }
        }
        public ViewData View
        {
            get { return m_CView; }
        }
        public bool TextWrapping
        {
            get { return m_BaseColumn.TextWrapping; }
        }
        public bool ContentWrapping
        {
            get { return m_BaseColumn.ContentWrapping; }
        }

        public GraphicalIndicators Indicators
        {
            get
            {
                // Null when no custom field was found for this column's field type during
                // construction.
                return Custom == null ? null : Custom.Indicators;
            }
        }

        #region Constructors
        /// <summary>
        /// Reached only through the public constructor's this() call; it resets the fields to the
        /// same values as their initializers.
        /// </summary>
        private GridColumn()
            : base()
        {
            m_Enabled = true;
            m_ColumnTitle = "";
            m_Fixed = false;
            m_CColor = MPPColor.Black;
            m_ColumnType = ClassType.TASK;
            m_CView = null;
        }
        /// <summary>
        /// columnIndexInGrid is the column's position among the columns GridColumnCollection
        /// actually added, not its position in the source table.
        /// </summary>
        public GridColumn(Column baseColumn, ViewData view, bool isFixed, int columnIndexInGrid)
            : this()
        {
            // The base column and view are stored first because the custom-field lookup,
            // TextStyles.GetStyle and SetTitle all read them through properties.
            m_BaseColumn = baseColumn;
            m_Fixed = isFixed;
            m_CView = view;
            m_ColumnIndexInGrid = columnIndexInGrid;
            // The custom-field table is chosen by the parent table's ResourceFlag and indexed by
            // the column's field type.
            Custom = (CustomField)(m_BaseColumn.Parent.ResourceFlag ? view.mFile.Resource_Custom_Fields[m_BaseColumn.FieldType] : view.mFile.Task_Custom_Fields[m_BaseColumn.FieldType]);

            // The style is looked up with no row item, and its cell colour is kept as CColor.
            TextStyle textStyle = TextStyles.GetStyle(view, this, null, isFixed);
            m_CColor = textStyle.CellColor;
            // 0 when the project summary task is shown, otherwise 1.
            m_OutlineZero = (view.mFile.ProjectHeader.ShowProjectSummaryTask == true ? 0 : 1);
            // Runs last, since it reads FieldType, ColumnType, Fixed and the view's file.
            SetTitle();
        }
        #endregion
        #region External Methods

        public GridCell GetHeaderCell()
        {
            GridCell c = new GridCell();

            c.FieldType = this.FieldType;
            c.IsFixed = this.Fixed;
            c.Width = this.Width;
            // Header height is 16 when the view's timescale Show value is positive and 2
            // otherwise.
            c.Height = /* the total height + border */ 2 + (m_CView.Timescale.Show > 0 ? 14 : 0);
            // The header style is always requested as fixed, whatever this column's Fixed value.
            TextStyle textStyle = TextStyles.GetStyle(m_CView, this, null, true);
            // GetStyle fills the cell's own style dictionary in place.
            GetStyle(textStyle, c.Style, true, this.Fixed);
            c.Content = ColumnTitle;

            return c;
        }

        public GridCell GetCellForTask(Task task, int rowHeight)
        {
            GridCell c = new GridCell();

            c.FieldType = this.FieldType;
            c.IsFixed = this.Fixed;
            c.Width = this.Width;
            c.Height = rowHeight;
            // The style is looked up per task, so cells of one column can differ from row to row.
            TextStyle textStyle = TextStyles.GetStyle(m_CView, this, task, m_Fixed);
            GetStyle(textStyle, c.Style, false, this.Fixed);
            // A null task leaves Content unset, giving a styled empty cell.
            if (task != null)
                c.Content = task.GetTaskFieldText(this.FieldType, View.mFile.OptionsViewDate.Default, Language);
            return c;
        }

        public GridCell GetCellForResource(Resource resource, int rowHeight)
        {
            GridCell c = new GridCell();

            c.FieldType = this.FieldType;
            c.IsFixed = this.Fixed;
            c.Width = this.Width;
            c.Height = rowHeight;
            TextStyle textStyle = TextStyles.GetStyle(m_CView, this, resource, m_Fixed);
            GetStyle(textStyle, c.Style, false, this.Fixed);
            // As in the task case, a null resource leaves the cell without content.
            if (resource != null)
                c.Content = resource.GetResourceFieldText(this.FieldType, View.mFile.OptionsViewDate.Default, Language);
            return c;
        }

        /// <summary>
        /// Called by GridColumnCollection.GetRow(Task, bool), which passes the 22-pixel height from
        /// HeightPixelsForRow.
        /// </summary>
        public GridCell GetCellForTask(Task task, int rowHeight, bool isTaskUsage)
        {
            GridCell c = new GridCell();

            c.FieldType = this.FieldType;
            c.IsFixed = this.Fixed;
            c.Width = this.Width;
            c.Height = rowHeight;
            TextStyle textStyle = TextStyles.GetStyle(m_CView, this, task, m_Fixed);
            GetStyle(textStyle, c.Style, false, this.Fixed);
            if (task != null)
                c.Content = task.GetTaskFieldText(this.FieldType, View.mFile.OptionsViewDate.Default, Language);
            return c;
        }


        public GridCell GetCellForResourceAssignment(ResourceAssignment resourceAssignment, ClassType classType, int rowHeight)
        {
            GridCell c = new GridCell();

            c.FieldType = this.FieldType;
            c.IsFixed = this.Fixed;
            c.Width = this.Width;
            c.Height = rowHeight;

            // Resource name cells in an assignment row are indented by a flat 32 pixels.
            if (classType == ClassType.RESOURCE && this.FieldType == Column.RESOURCE_NAME)
            {
                c.Offset = 32; //indenting because this is a row header info
            }
            // Task name cells are indented 32 pixels per outline level, e.g. level 2 gives an
            // offset of 64.
            if (classType == ClassType.TASK && this.FieldType == Column.TASK_NAME)
            {
                c.Offset = resourceAssignment.Task.OutlineLevel * 32;
            }

            // The assignment itself is the row item for the style lookup.
            TextStyle textStyle = TextStyles.GetStyle(m_CView, this, resourceAssignment, m_Fixed);
            GetStyle(textStyle, c.Style, false, this.Fixed);
            if (resourceAssignment != null)
                c.Content = resourceAssignment.GetAssignmentFieldText(this.FieldType, resourceAssignment, classType, View.mFile.OptionsViewDate.Default, Language);
            return c;
        }

        /// <summary>
        /// Builds a cell with size and column style but no content, for rows not tied to any item.
        /// </summary>
        public GridCell GetCell(int rowHeight)
        {
            GridCell c = new GridCell();

            c.FieldType = this.FieldType;
            c.IsFixed = this.Fixed;
            c.Width = this.Width;
            c.Height = rowHeight;
            TextStyle textStyle = TextStyles.GetStyle(m_CView, this, null, m_Fixed);
            GetStyle(textStyle, c.Style, false, this.Fixed);
            return c;
        }

        #endregion


        #region Internal Methods
        /// <summary>
        /// Order matters: HasImage is computed first because an indicator column with no stored
        /// title keeps an empty title.
        /// </summary>
        private void SetTitle()
        {
            MPPFile mppFile = m_CView.mFile;
            Column baseColumn = this.BaseColumn;
            // Any other field type gets a title; 65535 gives an empty title and a zero width.
            if (FieldType != 65535)
            {
                // True only for the task indicators field in a task table or the resource
                // indicators field in a resource table.
                HasImage = ((FieldType == Column.TASK_INDICATORS && ColumnType == ClassType.TASK)
                            || (FieldType == Column.RESOURCE_INDICATORS && ColumnType == ClassType.RESOURCE));

                /**
                 * So, this is a bit complicated. When a column is shown or added by the user through the interface
                 * it has a custom column title (as well as a width of 100). These values should override a default column title.
                 * I got a little concerned though that when loading column information from a project file that this could 
                 *  be a situation that a user defined column was saved as a default column, and we would end up with columns
                 * that had the title like "Text1" when in fact the title was saved originally as "My Custom Column". However,
                 * when I tested (editing a project file to remove the default title) it seems that custom column titles seem to 
                 * be saved "a few places" as xml elements that identify a field as being a user field (vs a default field).
                 */
                if (baseColumn.Title != null && baseColumn.Title != "")
                {
                    // A non-empty title stored on the column wins over every lookup below.
                    ColumnTitle = baseColumn.Title;
                }
                else if (!HasImage && !Fixed)
                {
                    // Image columns and frozen columns with no stored title keep the empty title
                    // set by the constructor.
                    if (mppFile != null)
                    {
                        // The task or resource title map is chosen by ColumnType and keyed by
                        // field type.
                        if ((ColumnType == ClassType.TASK && mppFile.ColumnsTask.ContainsKey(baseColumn.FieldType)) || (ColumnType != ClassType.TASK && mppFile.ColumnsResource.ContainsKey(baseColumn.FieldType)))
                        {
                            //this is a column that MPXJ determined should be custom, 
                            //So we want to see if it has a specific custom column name defined.
                            ColumnTitle t = (ColumnType == ClassType.TASK ? mppFile.ColumnsTask[baseColumn.FieldType] : mppFile.ColumnsResource[baseColumn.FieldType]);
                            // A custom name, when present, is preferred over the plain name.
                            ColumnTitle = (t.HasCustom ? t.CustomName : t.Name);
                        }
                        else if (baseColumn.IsExtra)
                        {
                            //This column isn't in the custom column or column list, but is identified as
                            //an extra field in the xml, which is what happens when there is no column title
                            //defined. In this case we will read the custom name from the enterpriseExtraField definition.
                            ColumnTitle = (ColumnType == ClassType.TASK ? (string)mppFile.Task_Enterprise_Extra_Fields[baseColumn.FieldType] : (string)mppFile.Resource_Enterprise_Extra_Fields[baseColumn.FieldType]);
                        }
                        else
                        {
                            // Last fallback is the file's built-in title list for the table's
                            // kind, indexed by field type.
                            ColumnTitle = (ColumnType == ClassType.TASK ? mppFile.Column_Titles.TASK_COLUMNS[baseColumn.FieldType] : mppFile.Column_Titles.RESOURCE_COLUMNS[baseColumn.FieldType]);
                        }
                    }
                    else
                    {
                        ColumnTitle = (ColumnType == ClassType.TASK ? mppFile.Column_Titles.TASK_COLUMNS[baseColumn.FieldType] : mppFile.Column_Titles.RESOURCE_COLUMNS[baseColumn.FieldType]);
                    }
                }
            }
            else
            {
                // Clearing Width goes through the setter, so the base column's stored width
                // becomes 0.
                ColumnTitle = "";
                Width = 0;
            }
        }

        /// <summary>
        /// Writes CSS property names and values into styles, overwriting those keys and leaving any
        /// other keys as they are.
        /// </summary>
        private void GetStyle(TextStyle textStyle, Dictionary<string, string> styles, bool column, bool fix)
        {
            // Fonts style
            styles["font-weight"] = (textStyle.Bold ? "bold" : "normal");
            styles["font-style"] = (textStyle.Italic ? "italic" : "normal");
            styles["text-decoration"] = (textStyle.Underline ? "underline" : "none");
            styles["font-family"] = textStyle.FontName;
            // The size gets "pt" appended, e.g. 8 gives "8pt".
            styles["font-size"] = textStyle.FontSize + "pt";
            // The colour is written as two uppercase hex digits per channel, e.g. R=255, G=0,
            // B=128 gives "#FF0080".
            styles["color"] = String.Format("#{0:X2}{1:X2}{2:X2}", textStyle.CellColor.R, textStyle.CellColor.G, textStyle.CellColor.B);

            // Cells Layout style
            styles["overflow"] = "hidden";
            // With "pre" and hidden overflow, long text keeps its spaces and is clipped at the
            // cell edge instead of wrapping.
            styles["white-space"] = "pre";
        }

        #endregion
    }

    /// <summary>
    /// Ordered list of grid columns for one view; its order is the order of cells in every row it
    /// builds.
    /// </summary>
    public class GridColumnCollection : List<GridColumn>
    {
        private MPPFile mppFile;
        private ViewData view;

        public Int32 Width
        {
            get
            {
                // Each column adds its pixel width plus one, e.g. widths 63 and 95 give 160.
                Int32 width = 0;

                foreach (GridColumn col in this)
                {
                    width += col.Width + 1;
                }

                return width;
            }
        }

        #region Constructors
        public GridColumnCollection()
            : base()
        {
            mppFile = null;
            view = null;
        }
        /// <summary>
        /// When customTable is given, it is used instead of the view's own table.
        /// </summary>
        public GridColumnCollection(MPPFile mppFile, ViewData view, Table customTable = null)
            : this()
        {
            if (customTable == null)
            {
                customTable = view.Table;
            }
            this.mppFile = mppFile;
            this.view = view;

            // Leaves the collection empty when there is no view, no table or no column.
            if (view != null && customTable != null && customTable.Columns != null && customTable.Columns.Count > 0)
            {
                int i = 0;
                // Only the first added column is frozen, and none is when the table is named "Team
                // Planner".
                bool isFixed = (customTable.Name != "Team Planner");
                foreach (Column column in customTable.Columns)
                {
                    // Null and zero-width columns are skipped without using up an index, so i
                    // stays the position in the grid.
                    if (column != null && column.Width > 0)
                    {
                        this.Add(new GridColumn(column, view, isFixed, i));
                        isFixed = false;
                        i++;
                    }
                }
            }
        }
        #endregion

        #region External Methods

        /// <summary>
        /// Reads this[0], so the collection must hold at least one column.
        /// </summary>
        public GridRow GetHeaderRow()
        {
            GridRow r = new GridRow();
            foreach (GridColumn c in this)
            {
                r.Add(c.GetHeaderCell());
            }
            // Flags the header row when the first column's table is named "Task Update".
            r.Update = this[0].BaseColumn.Parent.Name == "Task Update";
            return r;
        }

        public GridRow GetRow(Task task)
        {
            GridRow r = new GridRow();
            int iPix = 1;
            // 22 pixels for every task row built by this overload.
            int rowH = 22 * iPix;
            r.Id = task.UniqueID;
            r.IsHidden = task.IsHidden;
            foreach (GridColumn c in this)
            {
                r.Add(c.GetCellForTask(task, rowH));
            }
            return r;
        }

        public GridRow GetRow(Task task, int pix)
        {
            GridRow r = new GridRow();
            // pix is used directly as the row height.
            int iPix = pix;
            r.Id = task.UniqueID;
            r.IsHidden = task.IsHidden;
            foreach (GridColumn c in this)
            {
                r.Add(c.GetCellForTask(task, iPix));
            }
            return r;
        }

        public GridRow GetRow(Task task, bool isTaskUsage)
        {
            GridRow r = new GridRow();
            // HeightPixelsForRow returns 22 here whatever the task.
            int rowH = HeightPixelsForRow(task);
            r.Id = task.UniqueID;
            foreach (GridColumn c in this)
            {
                r.Add(c.GetCellForTask(task, rowH, isTaskUsage));
            }
            return r;
        }

        public GridRow GetRow(Resource resource)
        {
            GridRow r = new GridRow();
            int rowH = HeightPixelsForRow(resource);
            r.Id = resource.UniqueID;
            foreach (GridColumn c in this)
            {
                r.Add(c.GetCellForResource(resource, rowH));
            }
            return r;
        }

        public GridRow GetRow(ResourceAssignment resourceAssignment)
        {
            GridRow r = new GridRow();
            int rowH = HeightPixelsForRow(resourceAssignment);
            r.Id = resourceAssignment.AssignmentUniqueID;
            foreach (GridColumn c in this)
            {
                // The view's ItemsType decides which name column is indented and how the
                // assignment text is read.
                r.Add(c.GetCellForResourceAssignment(resourceAssignment, view.ItemsType, rowH));
            }
            return r;
        }

        public GridRow GetRow()
        {
            GridRow r = new GridRow();
            int rowH = HeightPixelsForRow(null);
            // -1 marks a row not bound to any task, resource or assignment.
            r.Id = -1;  // custom row
            foreach (GridColumn c in this)
            {
                r.Add(c.GetCell(rowH));
            }
            return r;
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Returns 22 for any item, including null.
        /// </summary>
        public static int HeightPixelsForRow(Object item)
        {
            return 22; // fixed value, just leave it
        }
        #endregion
    }
}
