/*
 * Represents one grid cell tied to a column and a row. It loads its text or indicator images from
 * the row, takes font, color and background from the text styles, and caches its measured text
 * width and height. Draw paints the background, text, icons, outline triangle, team-member
 * resource names and unscheduled assignment bars, scaling for zoom and print, and grows the row
 * through SetRowHeight when content does not fit. Mouse moves over the resource-names column are
 * tested against the name positions saved by the last Draw, and a floating work-schedule panel
 * opens after a 400 ms delay. GetEditControl picks the editor kind and wires OnUpdateField, which
 * writes the edited text back to the task or resource and inserts a new item for an empty row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using ValdeTra.src.util;
using Velvario.TeamScheduling;
using Velvario.TeamScheduling.API.Models;
using AlveTra.Common;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using static SolroTro.Models.TemplateOptions;

namespace AlveTra.GridControl
{
    public class TCell : IDisposable
    {
        /// <summary>
        /// Keeps the last measured height together with the inputs that produced it, so repeated
        /// draws of an unchanged cell skip text measurement. A change in field id, text, font cache
        /// key, width or wrap flag triggers one new measurement, which replaces the single cached
        /// entry.
        /// </summary>
        public sealed class CellHeightHelper
        {
            public CellHeightHelper() { }

            int m_FieldId = 0;
            int m_Width = 0;
            int m_Height = 0;
            string m_Text;
            /// <summary>
            /// The font is compared by its CacheKey rather than by reference, so two Font objects
            /// with equal keys share one cached height.
            /// </summary>
            string m_FontCacheKey;
            bool m_shouldWrap;

            void SetCache(int fieldId, string text, string fontCacheKey, int width, int height, bool shouldWrap)
            {
                m_FieldId = fieldId;
                m_Text = text;
                m_FontCacheKey = fontCacheKey;
                m_Width = width;
                m_Height = height;
                m_shouldWrap = shouldWrap;
            }

            /// <summary>
            /// With wrapping, the height is the block that MeasureString returns at the given
            /// width, truncated by the int cast (a measured 45.8 becomes 45). Without wrapping it
            /// is the single-line height from MeasureHeightFloat, whose print flag comes from the
            /// static IsForPrint rather than from the caller. The result is stored before it is
            /// returned.
            /// </summary>
            public int GetCellHeight(int fieldId, string text, Font font, int width, bool shouldWrap)
            {
                // A cache hit needs all five inputs to match. Text is compared by value with !=,
                // so an equal string held in a different instance still hits.
                if (m_FieldId != fieldId || m_Text != text || m_FontCacheKey != font.CacheKey
                    || m_Width != width || m_shouldWrap != shouldWrap)
                {
                    if (shouldWrap)
                    {
                        m_Height = (int)GraphicsForMeasurement.MeasureString(text, font, width).Height;
                    }
                    else
                    {
                        m_Height = (int)GraphicsForMeasurement.MeasureHeightFloat(font, IsForPrint);
                    }

                    SetCache(fieldId, text, font.CacheKey, width, m_Height, shouldWrap);
                }

                return m_Height;
            }
        } // end of class CellHeightHelper

        /// <summary>
        /// True when any of the four edge flags is set. Draw paints each set edge as a 2-pixel
        /// line, on screen only, and CleanIndividualBorders clears all four.
        /// </summary>
        public bool HasIndividualBorders
        {
            get
            {
                return (TopBorder || LeftBorder || RightBorder || BottomBorder);
            }
        }

        /// <summary>
        /// PColumn and PRow supply almost everything the cell reads: width comes from the column,
        /// height from the row, and the field id, the column type and the row's Tag decide which
        /// text, images and editor the cell uses. Both must be set before any other member is used,
        /// because SharedConstruct dereferences them at once.
        /// </summary>
        public TColumn PColumn;
        public TRow PRow;
        /// <summary>
        /// Draw reads these flags to choose the fill. Fixed cells take the header path with a 3D or
        /// printed border. A Selected cell gets the selection fill only when it is not Focused, and
        /// for ordinary cells also only when no edit control is open.
        /// </summary>
        public bool Selected, Fixed, Focused;
        public TCellsGroup OldCellGroup, CellGroup;

        public bool TopBorder = false, LeftBorder = false, RightBorder = false, BottomBorder = false;

        private bool _shouldRefreshSubproject = false;
        /// <summary>
        /// Reads true only when the stored flag is set and the cell is an image cell, so a true
        /// assigned to a text cell reads back false. SetImages assigns it from the task on
        /// subproject rows.
        /// </summary>
        public bool ShouldRefreshSubproject
        {
            get { return (_shouldRefreshSubproject && UseImages); }
            set { _shouldRefreshSubproject = value; }
        }

        public object Tag;

        internal bool UseIndent;
        public string TooltipInCollaborative;
        public bool ConcurentEditable = false;
        /// <summary>
        /// The icons an image cell shows, in drawing order. Text cells hold null here, and
        /// OverHyperlink uses that null to tell the two kinds apart. SetImages rebuilds the list at
        /// construction and on RefreshText.
        /// </summary>
        private ArrayList Images;
        /// <summary>
        /// Fixed at construction from the column's field and type: indicator, status and task-mode
        /// columns, plus any column with graphical indicators. It switches Text, TextWidth, Tooltip
        /// and Draw between the text path and the icon path.
        /// </summary>
        private bool UseImages;
        /// <summary>
        /// Null means the text has not been loaded yet, and the Text getter then loads it through
        /// SetText. Assigning null through Text therefore forces a reload on the next read.
        /// </summary>
        private String _Text = null;
        private string _Tooltip = "";
        /// <summary>
        /// Reading loads the text lazily from the row. Writing stores the value and, unless it is
        /// null, recomputes the cached TextWidth at once so later layout uses the new width.
        /// </summary>
        public string Text
        {
            get
            {
                if (_Text == null)
                {
                    SetText();
                }
                return _Text;
            }
            set
            {
                _Text = value;
                if (_Text != null)
                    ResetTextWidth();
            }
        }
        /// <summary>
        /// For a text cell whose text is not loaded yet, the getter assigns Tooltip = Text. Reading
        /// Text runs SetText, which already copies the loaded text into the tooltip, so the tooltip
        /// ends up equal to the text. Image cells keep the tooltip that SetImages built.
        /// </summary>
        public string Tooltip
        {
            get
            {
                if (_Text == null)
                {
                    if (!this.UseImages)
                        Tooltip = Text;
                }
                return _Tooltip;
            }
            set
            {
                _Tooltip = value;
            }
        }
        /// <summary>
        /// HasHyperlink marks cells whose field lies in the hyperlink ranges, or whose task or
        /// resource carries a hyperlink icon. isHyperlink marks string cells whose text matched
        /// RgxUrl in SetText. When deciding whether to paint underlined blue text, Draw uses
        /// HasHyperlink for hyperlink-range fields and isHyperlink for all other fields.
        /// </summary>
        public bool HasHyperlink = false;
        public bool isHyperlink = false;
        public bool isIndicator = false;
        /// <summary>
        /// Each cell creates its own mFormat, and every Draw rewrites its trimming, wrap flags and
        /// alignment, so its settings reflect the last draw rather than construction.
        /// TextIncomplete clones it before changing the trimming.
        /// </summary>
        private StringFormat mFormat;
        private TextFormatFlags mTextFormat;
        public bool ShowPlusMinus;
        /// <summary>
        /// mFont is the style font. Draw swaps in zoomed or platform-adjusted fonts while painting
        /// and restores this value at the end. Dispose disposes it unless it is FontArial.
        /// </summary>
        private Font mFont;
        private Color mColor;
        private HatchBrush mBack;
        /// <summary>
        /// Set at construction when the column defines graphical indicators and the row's Tag
        /// matches the column: a Task for task columns, a Resource for resource columns. It forces
        /// image mode, and SetImages then shows the single image chosen by PColumn.Indicators
        /// instead of the built-in icon set.
        /// </summary>
        private bool GI = false;

        public Type CellType;
        public static StringFormat StringFormatForSharpSigns = new StringFormat(StringFormatFlags.NoWrap);
        /// <summary>
        /// Fallback used whenever ConvertMPP.Font returns null. This one instance is handed to
        /// every cell that needs the fallback.
        /// </summary>
        public static Font FontArial = new Font("Arial", 7.5f);
        private static Graphics _graphicsForMesurement;
        public static Bitmap BitmapForGraphics = new Bitmap(1, 1);

        /// <summary>
        /// Position of the hyperlink icon inside Images. SetImages sets it to the list count just
        /// before adding the icon, so it indexes that icon, and OverHyperlink hit-tests the pixel
        /// span at this position. It stays -1 until a hyperlink icon is added.
        /// </summary>
        private int HyperIndex = -1;
        /// <summary>
        /// Recomputed at construction and in RefreshText. It is true for rows that hold a null Task
        /// and whenever the grid is grouped.
        /// </summary>
        internal bool DisableOutline = false;

        /// <summary>
        /// Static switch. While it is true, every Draw call takes the print path whatever its print
        /// argument, and height measurement without wrapping uses print metrics.
        /// </summary>
        public static bool IsForPrint = false;

        /// <summary>
        /// Cached width in pixels. The value -1 means stale and makes the TextWidth getter measure
        /// again.
        /// </summary>
        private int _TextWidth = -1;

        public Func<string> GetNewText;

        /// <summary>
        /// Optional static hook. When it is set, OnUpdateField hands task field writes to it
        /// together with a completion action, instead of calling Task.SetField and CalculateProject
        /// itself. The action refreshes the text, marks the app as changed and invokes the editor's
        /// callback.
        /// </summary>
        public static Action<ValdeTra.Mpp.Task, int, string, Action> TaskSetField;

        /// <summary>
        /// GetEditControl sets this to OnUpdateField for every field it accepts. The editor calls
        /// it with the edit control as sender, and the control's Text is the new value.
        /// </summary>
        public UpdateFieldDelegate UpdateField;
        internal EventHandler OnValueChanged;

        /// <summary>
        /// Snapshot of the inputs of the last Draw. Draw compares it with the current column width,
        /// wrap flag, font and text to decide whether to grow the row and measure again. The
        /// starting width of -1 marks that nothing has been drawn yet, so the first draw grows the
        /// row but skips the width reset.
        /// </summary>
        private int mOldWidth = -1;
        private bool mOldContentWrap = false;
        private string mOldText = "";
        private Font mOldFont = null;
        private KeyEventHandler OnKeyDown;

        /// <summary>
        /// Chosen by GetEditControl. It is None when the field may not be edited.
        /// </summary>
        public InputType EditControlType;

        /// <summary>
        /// The callback argument lets asynchronous write paths signal when the value has actually
        /// been written.
        /// </summary>
        public delegate void UpdateFieldDelegate(object sender, UpdateFieldEventArgs e, Action callback);
        /// <summary>
        /// OnUpdateField sets NewItemAdded when a new task or resource was inserted, or when an
        /// edit changed the project finish date, changed the task count or moved a task before the
        /// project start. This tells the caller that more than this row needs refreshing.
        /// </summary>
        public class UpdateFieldEventArgs : EventArgs
        {
            private bool newItemAdded;
            private object newItem;
            public UpdateFieldEventArgs()
            {
                newItemAdded = false;
            }
            public bool NewItemAdded
            {
                get { return newItemAdded; }
                set { newItemAdded = value; }
            }
            public object NewItem
            {
                get { return newItem; }
                set { newItem = value; }
            }
        }
        public enum InputType
        {
            None,
            Text,
            CompleteUpAndDown,
            DateTimePicker,
            DurationUpAndDown,
            ComboBoxWithCheckBoxes,
            ComboBoxWithText,
            WorkUpAndDown,
            MaxUnitsUpAndDown
        }

        /// <summary>
        /// Column alignment is stored 1-based, while StringAlignment starts at Near = 0. AlignData
        /// 1 gives Near, 2 gives Center and 3 gives Far.
        /// </summary>
        private StringAlignment Alignment
        {
            get
            {
                return (StringAlignment)(PColumn.AlignData - 1);
            }
        }

        /// <summary>
        /// Top-left corner of the cell in drawing coordinates. It is recorded at the start of every
        /// Draw call, including calls for hidden rows.
        /// </summary>
        public float LocationX
        {
            get;
            private set;
        }
        public float LocationY
        {
            get;
            private set;
        }

        /// <summary>
        /// While true, Draw uses Near alignment instead of the column alignment. The column
        /// alignment returns on the first draw after it is cleared.
        /// </summary>
        public bool IsPlaceHolderShown
        {
            get;
            set;
        }

        /// <summary>
        /// Shared Graphics object used for all text measurement. It is created lazily from
        /// Measurement.Graphics on first use, and replacing it through the setter changes the
        /// measurements of every cell.
        /// </summary>
        public static Graphics GraphicsForMeasurement
        {
            get
            {
                if (_graphicsForMesurement == null)
                    _graphicsForMesurement = Measurement.Graphics;
                return _graphicsForMesurement;
            }
            set
            {
                _graphicsForMesurement = value;
            }
        }

        public Color CollaborationColor = Color.Transparent;
        /// <summary>
        /// Applies only to name cells (UseIndent). It takes the row's own Indent when the row
        /// indents its name, otherwise one IndentStep, and subtracts one step when outline symbols
        /// are hidden; negative results clamp to 0. With a step of 14, a row indent of 42 and
        /// hidden symbols give 28, while a non-indenting row with hidden symbols gets 0.
        /// </summary>
        public int Indent
        {
            get
            {
                int indent = 0;
                if (UseIndent)
                {
                    if (PRow.IndentName)
                    {
                        indent = PRow.Indent;
                    }
                    else
                    {
                        indent = TRow.IndentStep;
                    }
                    if (!PRow.ShowOutlineSymbols)
                        indent -= TRow.IndentStep;
                }
                if (indent < 0)
                    indent = 0;
                return indent;
            }
        }
        /// <summary>
        /// Matches one of the listed schemes, a colon, and optionally // or two backslashes (the
        /// empty alternative makes them optional), followed by a run of path characters. IsMatch is
        /// not anchored, so a matching scheme anywhere in the text flags the cell.
        /// </summary>
        private readonly Regex RgxUrl = new Regex("((mailto|https?|ftp|gopher|telnet|file):((//)|(\\\\\\\\)|())+[\\w\\d:#@%/;$()~_?\\+-=\\\\\\.&]*)");
        /// <summary>
        /// Image cells compare the cell width with TextWidth, which is the summed icon width. Text
        /// cells measure the text into the cell width minus the indent and 3 pixels, at row height,
        /// and report true when fewer characters fit than the text holds. ShowTooltip uses this to
        /// decide whether to offer a tooltip.
        /// </summary>
        public bool TextIncomplete
        {
            get
            {
                if (UseImages)
                {
                    return Width < TextWidth;
                }
                else
                {
                    int charactersFitted, linesFitted;
                    StringFormat localFormat = mFormat.Clone();
                    // Uses word trimming for wrapping columns, as Draw does, so this fit test
                    // agrees with what is painted. The clone leaves the shared mFormat unchanged.
                    localFormat.Trimming = PColumn.ContentWrapping ? StringTrimming.Word : StringTrimming.Character;
                    GraphicsForMeasurement.MeasureString(Text, mFont, new SizeF(Width - Indent - 3, Height), localFormat, out charactersFitted, out linesFitted);
                    bool rZav = (Text != null) ? (charactersFitted < Text.Length) : false;
                    return rZav;
                }
            }
        }
        /// <summary>
        /// Recomputed when the cache is stale (-1) or the text is still unloaded. Image cells count
        /// 4 pixels plus 18 per icon (a 16-pixel image and a 2-pixel gap); text cells add 4 to the
        /// measured text width. Every result then gains Indent plus 6, and one more pixel for bold
        /// fonts. For example, three icons and no indent give 4 + 54 + 6 = 64.
        /// </summary>
        public int TextWidth
        {
            get
            {
                if (_TextWidth == -1 || _Text == null)
                {
                    if (UseImages)
                    {
                        _TextWidth = 4 + Images.Count * (2 + 16);
                    }
                    else
                    {
                        // Reading Text here may first load it through SetText, which computes this
                        // width itself. The outer computation then continues and overwrites that
                        // value.
                        if (Text != null)
                        {
                            // On a task row, the resource-names column is measured the way it is
                            // drawn. The names are joined with a comma and two spaces and measured
                            // with TextRenderer, and each team member adds the icon width plus 7
                            // pixels. Any other column, or a Tag that is not a task, is measured
                            // with MeasureString on the plain text.
                            if (PColumn.FieldType != Column.TASK_RESOURCE_NAMES
                                || !(this.Tag is ValdeTra.Mpp.Task))
                            {
                                _TextWidth = 4 + (int)GraphicsForMeasurement.MeasureString(this.Text, this.mFont).Width;
                            }
                            else
                            {
                                var task = (ValdeTra.Mpp.Task)Tag;
                                if (task != null)
                                {
                                    // Rebuilds the name cache first so the team-member count
                                    // matches the task's current assignments.
                                    GetResourceNames();
                                    var concatenatedResourceNames = string.Join(",  ",
                                        task.ResourceNames.getItems(task.ParentFile).Select(i => i.Value));
                                    int teamMemberCount = m_ResourceNamesDrawingCache.ResourceNameInfoCache.Count(info => info.IsTeamMember);
                                    var w = 0;
                                    if (AlveTra.Images.IconTeamMember.Image != null)
                                        w = AlveTra.Images.IconTeamMember.Image.Width;
                                    _TextWidth = 4 + TextRenderer.MeasureText(GraphicsForMeasurement, concatenatedResourceNames, mFont).Width + teamMemberCount * (w + 7);
                                }
                                else
                                    _TextWidth = 4 + (int)GraphicsForMeasurement.MeasureString(Text, mFont).Width;
                            }
                        }
                    }

                    _TextWidth += Indent + 6;
                    if (this.mFont.Bold)
                        _TextWidth++;
                }
                return _TextWidth;
            }
        }
        /// <summary>
        /// The cell has no size of its own. Its height is the row height and its width the column
        /// width, so resizing either one resizes every cell that shares it.
        /// </summary>
        public int Height
        {
            get
            {
                return PRow.Height;
            }
        }
        public int Width
        {
            get
            {
                return PColumn.Width;
            }
        }

        /// <summary>
        /// Per-cell list of resource name entries, rebuilt by GetResourceNames. Draw writes each
        /// entry's X, Y and Width as it paints, and OnMouseMove tests the mouse against those
        /// values, so hover positions mean something only after a draw has placed the names.
        /// </summary>
        private readonly ResourceNamesDrawingCache m_ResourceNamesDrawingCache = new ResourceNamesDrawingCache();

        public TCell(TColumn _Column, TRow _Row)
        {
            SharedConstruct(_Column, _Row, null);
        }

        public TCell(TColumn _Column, TRow _Row, object _Tag)
        {
            SharedConstruct(_Column, _Row, _Tag);
        }

        /// <summary>
        /// Binds the cell to its column and row and fixes its mode. UseImages and GI must be
        /// settled before SetImages runs, because SetImages returns null for cells that are not
        /// image cells. The text style is looked up after the flags are set because GetStyle
        /// receives the cell. Font, color and background come from that style, with FontArial when
        /// no font converts.
        /// </summary>
        public void SharedConstruct(TColumn _Column, TRow _Row, object _Tag)
        {
            PColumn = _Column;
            PRow = _Row;
            Tag = _Tag;

            // Field ids are always read together with the column type in this class, so each check
            // pairs the id with isTaskColumn or isResourceColumn.
            bool isTaskColumn = PColumn.ColumnType == ClassType.Task;
            bool isResourceColumn = PColumn.ColumnType == ClassType.Resource;

            // Indicator, status and task-mode columns draw icons. isIndicator is narrower and
            // covers only the two indicator columns.
            UseImages = (PColumn.FieldType == Column.TASK_INDICATORS && isTaskColumn)
                || (PColumn.FieldType == Column.RESOURCE_INDICATORS && isResourceColumn)
                || (PColumn.FieldType == Column.TASK_STATUS && isTaskColumn)
                || (PColumn.FieldType == Column.TASK_TASK_MODE && isTaskColumn);
            isIndicator = (PColumn.FieldType == Column.TASK_INDICATORS && isTaskColumn) || (PColumn.FieldType == Column.RESOURCE_INDICATORS && isResourceColumn);
            GI = PColumn.Indicators != null
                && (isTaskColumn ? PRow.Tag is ValdeTra.Mpp.Task : PRow.Tag is ValdeTra.Mpp.Resource);
            UseImages = UseImages || GI;
            UseIndent = (PColumn.FieldType == Column.TASK_NAME && isTaskColumn)
                || (PColumn.FieldType == Column.RESOURCE_NAME && isResourceColumn);
            ShowPlusMinus = (PColumn.FieldType == Column.TASK_NAME && isTaskColumn)
                || (PColumn.FieldType == Column.RESOURCE_NAME && isResourceColumn);
            DisableOutline = (PRow.Tag is ValdeTra.Mpp.Task && ((ValdeTra.Mpp.Task)PRow.Tag).IsNull) || PRow.ParentGrid.IsGroup();

            // Task fields 217–220 and resource fields 138–141 are the ranges this code treats as
            // hyperlink fields. Draw uses the same ranges and paints them underlined in blue while
            // HasHyperlink is set.
            if (isTaskColumn && PColumn.FieldType >= 217 && PColumn.FieldType <= 220)
                HasHyperlink = true;
            if (isResourceColumn && PColumn.FieldType >= 138 && PColumn.FieldType <= 141)
                HasHyperlink = true;

            Images = SetImages();

            // Cells in the lower screen control get the style for the lower part. Without a screen
            // control the upper style is used.
            bool isUpper = true;
            if (PRow.ParentGrid.ScreenControlParent != null)
                isUpper = !PRow.ParentGrid.ScreenControlParent.IsLower;
            TextStyle style = TextStyles.GetStyle(this, PRow.ParentGrid.mView, isUpper);

            mFont = ConvertMPP.Font(style.CellFont);

            if (mFont == null)
                mFont = FontArial;

            mColor = ConvertMPP.Color(style.CellColor);
            mBack = ConvertMPP.HatchBrush(style.CellBackground);

            mFormat = new StringFormat();
            // The alignment comes from the column here; Draw may replace it on each draw.
            mFormat.Alignment = Alignment;
        }

        /// <summary>
        /// Translates GDI+ alignment into TextRenderer flags: Far becomes Right, Near becomes Left
        /// and Center becomes HorizontalCenter. Top alignment and NoPrefix are always added, so
        /// ampersands print literally. Word breaking is added for wrapping columns and for the task
        /// name column.
        /// </summary>
        private TextFormatFlags ConvertFormat(StringFormat mFormat)
        {
            TextFormatFlags flags = 0;
            if (mFormat.Alignment == StringAlignment.Far)
                flags |= TextFormatFlags.Right;
            if (mFormat.Alignment == StringAlignment.Near)
                flags |= TextFormatFlags.Left;
            if (mFormat.Alignment == StringAlignment.Center)
                flags |= TextFormatFlags.HorizontalCenter;
            flags |= TextFormatFlags.Top;
            flags |= TextFormatFlags.NoPrefix;
            if (PColumn.ContentWrapping || PColumn.FieldType == Column.TASK_NAME)
                flags |= TextFormatFlags.WordBreak;
            return flags;
        }

        /// <summary>
        /// The resource-name entry currently under the mouse. The enter, leave and mouse-move
        /// handlers compare against it to detect a change of entry.
        /// </summary>
        public ResourceNameInfo m_ResourceInfoMouseOver = null;

        /// <summary>
        /// Switches the tracked entry, leaving the previous one first, increments the hover counter
        /// and schedules the hover 400 ms later on the calling thread's synchronization context.
        /// The delayed step runs only if the counter has not changed. For example, entering at
        /// count 5 and leaving within the delay raises the count to 6, so the delayed check sees 5
        /// ≠ 6 and returns. This must run on a thread that has a synchronization context, as
        /// FromCurrentSynchronizationContext requires.
        /// </summary>
        private void OnMouseEnter_TeamMemberResource(ResourceNameInfo teamMemberResourceInfo, int x, int y)
        {
            if (!TeamWorkSchedule.Active)
                return;
            if (PColumn.FieldType != Column.TASK_RESOURCE_NAMES)
                return;

            if (m_ResourceInfoMouseOver != teamMemberResourceInfo)
            {
                OnMouseLeave_TeamMemberResource(m_ResourceInfoMouseOver);
                m_ResourceInfoMouseOver = teamMemberResourceInfo;
            }

            m_TeamMemberResourceHoverEventId++;
            long cachedEventId = m_TeamMemberResourceHoverEventId;
            System.Threading.Tasks.Task.Delay(400).ContinueWith((t) =>
            {
                if (cachedEventId != m_TeamMemberResourceHoverEventId)
                    return;

                OnMouseHover_TeamMemberResource(m_ResourceInfoMouseOver);
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }
        /// <summary>
        /// Acts only when team scheduling is active, the column is resource names and an entry is
        /// tracked. It clears both tracked entries and increments the counter so a pending hover is
        /// dropped. It hides the floating panel unless the mouse is over the panel itself, so the
        /// pointer can move from a name into the panel without closing it.
        /// </summary>
        private void OnMouseLeave_TeamMemberResource(ResourceNameInfo teamMemberResourceInfo)
        {
            if (!TeamWorkSchedule.Active)
                return;
            if (PColumn.FieldType != Column.TASK_RESOURCE_NAMES)
                return;
            if (m_ResourceInfoMouseOver == null)
                return;

            m_ResourceInfoMouseOver = null;
            m_HoveredTeamMemberResourceName = null;

            m_TeamMemberResourceHoverEventId++;

            if (TeamSchedulingAppInterop.GetWorkScheduleFloatingPanelIsVisible() &&
                !TeamSchedulingAppInterop.GetWorkScheduleFloatingPanelIsMouseOver())
            {
                TeamSchedulingAppInterop.HideWorkScheduleFloatingPanel();
            }
        }

        private ResourceNameInfo m_HoveredTeamMemberResourceName = null;
        /// <summary>
        /// Gated by CanUseTeamScheduling rather than TeamWorkSchedule.Active. The panel is shown
        /// only for a newly hovered entry or when it is hidden, so repeated hovers over the same
        /// name do not reopen it. The resource is found by exact name among resources that have an
        /// email. The panel receives the lower-cased email, the task's start date (today when the
        /// row holds no task) and the position that Draw recorded.
        /// </summary>
        private void OnMouseHover_TeamMemberResource(ResourceNameInfo teamMemberResourceInfo)
        {
            if (!Global.app.CanUseTeamScheduling())
                return;
            if (PColumn.FieldType != Column.TASK_RESOURCE_NAMES)
                return;

            bool newResourceHovered = (m_HoveredTeamMemberResourceName != teamMemberResourceInfo);
            m_HoveredTeamMemberResourceName = teamMemberResourceInfo;

            if (newResourceHovered || !TeamSchedulingAppInterop.GetWorkScheduleFloatingPanelIsVisible())
            {
                var resource = GetResourceWithEmailByName(m_HoveredTeamMemberResourceName.ResourceName);
                if (resource != null)
                {
                    string resourceEmail = resource.EmailAddress.ToLower();

                    // default to today
                    DateTime date = DateTime.Today;
                    var task = PRow.Tag as ValdeTra.Mpp.Task;
                    if (task != null)
                    {
                        date = task.Start.Date;
                    }

                    var p = new PointF(m_HoveredTeamMemberResourceName.X, m_HoveredTeamMemberResourceName.Y);

                    // bottom position (-2 pixels to not overlap on grid resource cell row), also uses height of cell
                    float floating_window_base_line_bottom = Math.Min(p.Y + PRow.RowHeight, p.Y + Height - 1) - 2;

                    // The bottom edge is the smaller of the row-height bottom and the cell-height
                    // bottom, minus 2. For Y 100, RowHeight 20 and Height 40 it is min(120, 139) −
                    // 2 = 118.
                    PRow.ParentGrid.ShowWorkScheduleFloatingPanelForResource(p.X, p.Y, floating_window_base_line_bottom, date, resourceEmail);
                }
            }
        }

        /// <summary>
        /// Returns the first resource, in GetAllResources order, whose email is not empty and whose
        /// name equals the argument exactly (case-sensitive). It returns null when none matches, so
        /// a resource without an email does not open the panel.
        /// </summary>
        private ValdeTra.Mpp.Resource GetResourceWithEmailByName(string name)
        {
            var resources = PColumn.ParentGrid.mFile.GetAllResources();
            foreach (ValdeTra.Mpp.Resource resource in resources)
            {
                if (!string.IsNullOrEmpty(resource.EmailAddress))
                {
                    if (resource.Name == name)
                    {
                        return resource;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The first move after entering runs OnMouseEnter to reset hover tracking. In the
        /// resource-names column only the x coordinate is compared with the entry spans that Draw
        /// recorded, both ends inclusive, so a boundary pixel goes to the earlier entry. Leaving a
        /// team-member entry runs the leave logic. Any position off a team member hides the panel
        /// unless the mouse is on it, and reaching a new team member starts the delayed hover.
        /// Other columns only hide the panel, and every move closes the column tooltip if needed.
        /// </summary>
        public void OnMouseMove(int x, int y)
        {
            if (IsMouseEntered == false)
            {
                OnMouseEnter(x, y);
            }

            if (TeamWorkSchedule.Active)
            {
                if (PColumn.FieldType == Column.TASK_RESOURCE_NAMES)
                {
                    var resInfo = m_ResourceNamesDrawingCache.ResourceNameInfoCache
                        .FirstOrDefault(info => x >= info.X && x <= (info.X + info.Width));

                    bool newResourceHovered = (m_ResourceInfoMouseOver != resInfo);
                    if (newResourceHovered)
                    {
                        if (m_ResourceInfoMouseOver?.IsTeamMember ?? false)
                        {
                            OnMouseLeave_TeamMemberResource(m_ResourceInfoMouseOver);
                        }
                    }

                    if (resInfo == null || !resInfo.IsTeamMember)
                    {
                        if (!TeamSchedulingAppInterop.GetWorkScheduleFloatingPanelIsMouseOver())
                        {
                            TeamSchedulingAppInterop.HideWorkScheduleFloatingPanel();
                        }
                    }
                    if (resInfo?.IsTeamMember ?? false)
                    {
                        if (newResourceHovered)
                        {
                            OnMouseEnter_TeamMemberResource(resInfo, x, y);
                        }
                    }
                }
                else
                {
                    if (!TeamSchedulingAppInterop.GetWorkScheduleFloatingPanelIsMouseOver())
                    {
                        TeamSchedulingAppInterop.HideWorkScheduleFloatingPanel();
                    }
                }
            }
            PRow.ParentGrid.HideColumnTooltipForColumnIfNeeded();
        }

        /// <summary>
        /// Hover counter. Every enter and leave increments it, and a delayed hover compares its
        /// saved value with it to see whether the hover is still current.
        /// </summary>
        long m_TeamMemberResourceHoverEventId = 0;

        /// <summary>
        /// Marks the mouse as inside the cell. For the resource-names column it also resets the
        /// counter and the tracked entry, so the next move treats any entry as new.
        /// </summary>
        public void OnMouseEnter(int x, int y)
        {
            IsMouseEntered = true;

            if (PColumn.FieldType == Column.TASK_RESOURCE_NAMES)
            {
                m_TeamMemberResourceHoverEventId = 0;
                m_ResourceInfoMouseOver = null;
            }

        }

        public bool IsMouseEntered { get; private set; } = false;
        /// <summary>
        /// Marks the mouse as outside the cell. For the resource-names column, a tracked entry is
        /// left through the team-member leave logic, which may hide the panel.
        /// </summary>
        public void OnMouseLeave()
        {
            IsMouseEntered = false;

            if (PColumn.FieldType == Column.TASK_RESOURCE_NAMES)
            {
                if (m_ResourceInfoMouseOver != null)
                {
                    OnMouseLeave_TeamMemberResource(m_ResourceInfoMouseOver);
                }
            }
        }


        /// <summary>
        /// Applies the global AllStyle instead of the cell's own style. An empty font name becomes
        /// Verdana, a size of exactly 0.1 becomes 11, and sizes above 12 are clamped to 12 (14
        /// becomes 12). Font, color and hatch background are then rebuilt, with FontArial when the
        /// font does not convert.
        /// </summary>
        public void UpdateStyle()
        {
            TextStyle style = TextStyles.AllStyle;

            if (style.FontName == string.Empty)
            {
                style.FontName = "Verdana";
            }

            if (style.FontSize == 0.1f)
            {
                style.FontSize = 11;
            }
            else if (style.FontSize > 12)
            {
                style.FontSize = 12;
            }

            mFont = ConvertMPP.Font(style.CellFont);

            if (mFont == null)
                mFont = FontArial;

            mColor = ConvertMPP.Color(style.CellColor);
            mBack = ConvertMPP.HatchBrush(style.CellBackground);
        }
        /// <summary>
        /// For the task name column in a task view with outline numbers shown, drops everything up
        /// to and including the first space, so "1.2 Design" becomes "Design". Text with no space
        /// comes back whole, because IndexOf returns -1 and Substring(0) keeps every character.
        /// </summary>
        public string GetText()
        {
            string value = Text;

            if (PColumn.ParentGrid.mView.ItemsType == ClassType.Task && PColumn.FieldType == Column.TASK_NAME && PColumn.ParentGrid.mFile.ProjectHeader.ShowOutlineNumber)
            {
                value = value.Substring(value.IndexOf(' ') + 1);
            }
            return value;
        }

        internal void RemoveEditControl()
        {
            EditControl = null;
        }
        public Font GetFont()
        {
            return mFont;
        }
        public Color GetColor()
        {
            return mColor;
        }

        /// <summary>
        /// Sets the cell's text and detects hyperlinks in name fields.
        /// </summary>
        public void SetText()
        {
            // Loads the text from the row and records CellType. For text cells, string fields
            // other than task or resource names are flagged as hyperlinks when RgxUrl matches, and
            // the resource-names column rebuilds its name cache. The width is measured again only
            // when the text changed, and the tooltip copies the text. Image cells only remeasure
            // their width. Every call ends with PColumn.SetTitle.
            string oldValue = _Text;
            CellType = PRow.GetCellType(PColumn.FieldType, PColumn.ColumnType);

            if (!UseImages)
            {
                _Text = PRow.GetText(PColumn.FieldType, PColumn.Fixed);
                if (PColumn.ColumnType == ClassType.Task && PColumn.FieldType == Column.TASK_RESOURCE_NAMES && !string.IsNullOrEmpty(_Text))
                {
                    GetResourceNames();
                }
                if (GetFieldType.GetType(PColumn.FieldType, PColumn.ColumnType, null) == MPPFieldType.STRING)
                {
                    switch (PColumn.ColumnType)
                    {
                        case ClassType.Task:
                            if (PColumn.FieldType != Column.TASK_NAME)
                            {
                                if (_Text != null && RgxUrl.IsMatch(_Text))
                                {
                                    isHyperlink = true;
                                }
                            }
                            break;
                        case ClassType.Resource:
                            if (PColumn.FieldType != Column.RESOURCE_NAME)
                            {
                                if (_Text != null && RgxUrl.IsMatch(_Text))
                                    isHyperlink = true;
                            }
                            break;
                    }
                }
                if (_Text != oldValue)
                {
                    ResetTextWidth();
                }
                if (!UseImages)
                    Tooltip = _Text;
            }
            else
            {
                ResetTextWidth();
            }

            PColumn.SetTitle();
        }

        /// <summary>
        /// Marks the cached width as stale and reads TextWidth straight away, so the width is
        /// recomputed now rather than on next use. The local variable exists only to make the
        /// getter run.
        /// </summary>
        public void ResetTextWidth()
        {
            _TextWidth = -1;
            int j = TextWidth;
        }
        /// <summary>
        /// Re-reads the row after its item changed. DisableOutline is recomputed. Text cells update
        /// only when the row text differs, where the Text setter remeasures, and then rebuild
        /// resource names; image cells rebuild their icons and tooltip. The style is looked up
        /// again with the upper-part flag fixed to true, whereas construction asks the screen
        /// control.
        /// </summary>
        public void RefreshText()
        {
            DisableOutline = (PRow.Tag is ValdeTra.Mpp.Task && ((ValdeTra.Mpp.Task)PRow.Tag).IsNull) || PRow.ParentGrid.IsGroup();
            if (!UseImages)
            {
                string NewText = PRow.GetText(PColumn.FieldType, PColumn.Fixed);
                if (_Text != NewText)
                    Text = NewText;
                if (PColumn.ColumnType == ClassType.Task && PColumn.FieldType == Column.TASK_RESOURCE_NAMES)
                {
                    GetResourceNames();
                }
            }
            else
            {
                Images = SetImages();
            }
            TextStyle style = TextStyles.GetStyle(this, PRow.ParentGrid.mView, true);

            mFont = ConvertMPP.Font(style.CellFont);

            if (mFont == null)
                mFont = FontArial;

            mColor = ConvertMPP.Color(style.CellColor);
            mBack = ConvertMPP.HatchBrush(style.CellBackground);
        }

        /// <summary>
        /// Builds the icon list and tooltip for an image cell; text cells get null. Three
        /// independent blocks can run: a task row and a resource row, which both need Tag2 null and
        /// a non-null item, and an assignment row, where Tag2 is an assignment. Each block that
        /// applies overwrites Tooltip with its own text. The list order is the drawing order, which
        /// also fixes HyperIndex.
        /// </summary>
        private ArrayList SetImages()
        {
            ArrayList images = null;

            if (!UseImages)
            {
                return images;
            }

            images = new ArrayList();

            if (PRow.Tag2 == null && PRow.Tag != null && (PRow.Tag is ValdeTra.Mpp.Task) && !((ValdeTra.Mpp.Task)(PRow.Tag)).IsNull)
            {
                ValdeTra.Mpp.Task task = (ValdeTra.Mpp.Task)PRow.Tag;
                StringBuilder s = new StringBuilder();

                // Built-in icons, used when the column has no graphical indicators. The task-mode
                // column shows image 1 with the manual text for manual tasks and image 0 with the
                // auto text otherwise, and only when the mode image list exists.
                if (!GI)
                {
                    if (PColumn.FieldType == Column.TASK_TASK_MODE && PColumn.ColumnType == ClassType.Task)
                    {
                        if (ModeIndicators.taskMode != null)
                        {
                            if (s.Length != 0)
                                s.Append("\n");
                            if (task.IsManual)
                            {
                                images.Add(ModeIndicators.taskMode.Images[1]);
                                s.Append(PRow.mppFile.Lang.ValueForKey("kTaskMode_Manually"));
                            }
                            else
                            {
                                images.Add(ModeIndicators.taskMode.Images[0]);
                                s.Append(PRow.mppFile.Lang.ValueForKey("kTaskMode_Auto"));
                            }
                        }
                    }
                    else if (PColumn.FieldType == Column.TASK_STATUS && PColumn.ColumnType == ClassType.Task)
                    {
                        if (s.Length != 0)
                            s.Append("\n");
                        // Status icons need a non-negative VisibleID and a status. Complete,
                        // on-schedule and late map to images 0, 1 and 2, any other status type
                        // adds nothing, and %1 in the text is replaced with the subproject file.
                        if (task.VisibleID >= 0 && task.Status != null)
                        {
                            switch (task.Status.StatusType)
                            {
                                case MPPStatusTypeEnum.COMPLETE:
                                    images.Add(StatusIndicators.taskstatus.Images[0]);
                                    s.Append(PRow.mppFile.Lang.ValueForKey("kTooltip_StatusIndicators_Complete").Replace("%1", task.SubprojectFile));
                                    break;
                                case MPPStatusTypeEnum.ON_SCHEDULE:
                                    images.Add(StatusIndicators.taskstatus.Images[1]);
                                    s.Append(PRow.mppFile.Lang.ValueForKey("kTooltip_StatusIndicators_OnSchedule").Replace("%1", task.SubprojectFile));
                                    break;
                                case MPPStatusTypeEnum.LATE:
                                    images.Add(StatusIndicators.taskstatus.Images[2]);
                                    s.Append(PRow.mppFile.Lang.ValueForKey("kTooltip_StatusIndicators_Late").Replace("%1", task.SubprojectFile));
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // The indicators column checks, in this order: holiday or time-off
                        // conflicts and team overallocation (team scheduling only), ordinary
                        // overallocation, subproject, then constraint or completion, deadline and
                        // over-budget, recurrence, notes, hyperlink and task calendar. The team
                        // checks look only at assignments whose resource has an email address, and
                        // without team scheduling that array is empty.
                        bool teamSchedulingActive = Global.app.CanUseTeamScheduling();

                        /* check overallocated team members */
                        var assignedTeamMembers = teamSchedulingActive ?
                            task.ResourceAssignments.Cast<ValdeTra.Mpp.ResourceAssignment>()
                                .Where(ra => !string.IsNullOrEmpty(ra.Resource?.EmailAddress)).ToArray()
                            : new ValdeTra.Mpp.ResourceAssignment[0];

                        if (teamSchedulingActive)
                        {
                            SetTeamSchedulingHolidayTimeOffIndicator(assignedTeamMembers, s, images);
                        }

                        // The team check sets this flag, and the ordinary overallocation icon
                        // below is then skipped so the same icon does not appear twice.
                        bool teamMembersOverallocated = false;
                        if (teamSchedulingActive)
                        {
                            SetTeamSchedulingOverallocatedIndicator(assignedTeamMembers, s, ref teamMembersOverallocated, images);
                        }

                        // non team scheduling overallocated
                        if ((bool)task.Overallocated && !Global.app.AppSettings.HideOverallocationAlerts && !teamMembersOverallocated)
                        {
                            // When earlier text exists, two AppendLine breaks and then one more \n
                            // separate this alert from it.
                            images.Add(Indicators.miscellaneous.Images[2]);
                            if (s.Length > 0)
                            {
                                s.AppendLine();
                                s.AppendLine();
                            }
                            if (s.Length != 0)
                                s.Append("\n");
                            s.Append(PRow.mppFile.Lang.ValueForKey("kTooltip_Indicators_TaskOverallocated"));
                        }

                        // Subproject rows get the subproject icon, plus the refresh icon when the
                        // subproject should be refreshed. ShouldRefreshSubproject copies the
                        // task's flag so the grid can query it.
                        if (task.IsSubproject)
                        {
                            images.Add(Indicators.tasktype.Images[2]);
                            ShouldRefreshSubproject = task.ShouldRefreshSubproject;
                            if (task.ShouldRefreshSubproject)
                                images.Add(Indicators.miscellaneous.Images[4]);
                            if (s.Length != 0)
                                s.Append("\n");

                            string subProjectName = task.GetSubprojectFileName();
                            s.Append(PRow.mppFile.Lang.ValueForKey("kTooltip_Indicators_Subproject").Replace("%1", subProjectName));
                        }

                        // Unfinished tasks may show a constraint icon: image 1 for must-start,
                        // must-finish and no-later-than types, image 0 for no-earlier-than types,
                        // and nothing for as-soon or as-late. They may also show a deadline or
                        // over-budget warning. Finished tasks skip these checks and show the
                        // completion icon with their finish date.
                        if (!task.PercentComplete.IsCompleted)
                        {
                            if (task.ConstraintType != null)
                            {
                                switch (task.ConstraintType.Type)
                                {
                                    case ConstraintTypeEnum.MUST_START_ON:
                                    case ConstraintTypeEnum.FINISH_NO_LATER_THAN:
                                    case ConstraintTypeEnum.START_NO_LATER_THAN:
                                    case ConstraintTypeEnum.MUST_FINISH_ON:
                                        images.Add(Indicators.constraint.Images[1]);
                                        if (s.Length != 0)
                                            s.Append("\n");
                                        s.Append(PRow.mppFile.Lang.ValueForKey("kTooltip_Indicators_Constraint").Replace("%1", task.ConstraintType.ToString()).Replace("%2", task.ConstraintDate.ToString()));
                                        break;
                                    case ConstraintTypeEnum.START_NO_EARLIER_THAN:
                                    case ConstraintTypeEnum.FINISH_NO_EARLIER_THAN:
                                        images.Add(Indicators.constraint.Images[0]);
                                        if (s.Length != 0)
                                            s.Append("\n");
                                        s.Append(PRow.mppFile.Lang.ValueForKey("kTooltip_Indicators_Constraint").Replace("%1", task.ConstraintType.ToString()).Replace("%2", task.ConstraintDate.ToString()));
                                        break;
                                }
                            }

                            MPPFile MPPFile = task.ParentFile;

                            bool deadlineWarningAlreadyAdded = false;
                            // A deadline that is set (not MinValue) and earlier than the finish
                            // adds the warning icon. The flag stops the over-budget check from
                            // adding the same icon again, though both texts still appear.
                            if (task.Deadline != null && task.Deadline.Date != DateTime.MinValue
                                && task.Deadline.Date != DateTime.MinValue && task.Deadline.Ticks < task.Finish.Ticks)
                            {
                                images.Add(Indicators.miscellaneous.Images[0]);
                                if (s.Length != 0)
                                    s.Append("\n");
                                s.Append(PRow.mppFile.Lang.ValueForKey("kTooltip_Indicators_Deadline").
                                         Replace("%1", task.Finish.ToString(MPPFile.OptionsViewDate.Default)).
                                         Replace("%2", task.Deadline.ToString(MPPFile.OptionsViewDate.Default)));
                                deadlineWarningAlreadyAdded = true;
                            }

                            // Under the deadline-and-max-cost status method, the maximum cost is
                            // read from the custom field that method names. A task is over budget
                            // when its cost exceeds a positive maximum, so a maximum of zero never
                            // produces a warning. Both amounts are formatted as currency with a
                            // clone of the file's currency format.
                            if (MPPFile.ProjectTaskStatusMethod.IsDeadlineAndMaxCostAsTaskMethod)
                            {
                                MPPCost maxCost =
                                    (MPPCost)
                                        MPPFields.GetTaskPropertyValue(MPPFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, task);
                                if (task.Cost.Cost > maxCost.Cost && maxCost.Cost > 0)
                                {
                                    if (!deadlineWarningAlreadyAdded)
                                        images.Add(Indicators.miscellaneous.Images[0]);
                                    if (s.Length != 0)
                                        s.Append("\n");
                                    s.Append(PRow.mppFile.Lang.ValueForKey("kOverbudget_Message")
                                             .Replace("%1", task.Cost.Cost.ToString("C", (System.Globalization.NumberFormatInfo)MPPFile.CurrencyFormat.Clone()))
                                             .Replace("%2", maxCost.Cost.ToString("C", (System.Globalization.NumberFormatInfo)MPPFile.CurrencyFormat.Clone())));
                                }
                            }
                        }
                        else
                        {
                            images.Add(Indicators.tasktype.Images[1]);
                            if (s.Length != 0)
                                s.Append("\n");
                            s.Append(PRow.mppFile.Lang.ValueForKey("kTooltip_Indicators_Complete").Replace("%1", task.Finish.ToShortDateString()));
                        }
                        if (task.RecurringTask != null)
                        {
                            // The icon is added before the text is built, so if building the text
                            // throws, the icon stays and only its text line is lost. The exception
                            // is discarded.
                            try
                            {
                                images.Add(Indicators.tasktype.Images[5]);
                                if (s.Length != 0)
                                    s.Append("\n");
                                s.Append(PRow.mppFile.Lang.ValueForKey("kTooltip_Indicators_Recurring").Replace("%1", task.RecurringTask.NumberOfOccurrences.ToString()).Replace("%2", task.RecurringTask.StartDate.ToString("d")).Replace("%3", task.RecurringTask.FinishDate.ToString("d")));
                            }
                            catch (Exception ex)
                            {
                                ex.ToString();
                            }
                        }
                        // Notes add the notes icon, a heading and then the plain notes text.
                        if (task.Notes != null && task.Notes != string.Empty)
                        {
                            images.Add(Indicators.miscellaneous.Images[3]);
                            if (s.Length != 0)
                                s.Append("\n");
                            s.Append(PRow.mppFile.Lang.ValueForKey("kFRMTaskInfo_Notes_Notes"));
                            s.Append("\n" + task.NotesText);
                        }
                        // A hyperlink adds a clickable icon unless the task is a subproject.
                        // HyperIndex takes the list count before the add, for example 2 when two
                        // icons come before it. On team planner and team status screens the
                        // tooltip reads Jump to 'target'; elsewhere it is just the target.
                        if (task.Hyperlink != null && task.Hyperlink != string.Empty && !task.IsSubproject)
                        {
                            HasHyperlink = true;
                            HyperIndex = images.Count;
                            images.Add(Indicators.miscellaneous.Images[1]);
                            if (s.Length != 0)
                                s.Append("\n");

                            switch (Global.app.activeView.View.ScreenType)
                            {
                                case ScreenTypes.Team_Planner:
                                case ScreenTypes.TeamStatus:
                                    s.Append("Jump to '" + task.Hyperlink + "'");
                                    break;
                                default:
                                    s.Append(task.Hyperlink);
                                    break;
                            }
                        }
                        // A task calendar adds the calendar icon and the calendar's name.
                        if (task.TaskCalendar != null)
                        {
                            images.Add(Indicators.tasktype.Images[0]);
                            if (s.Length != 0)
                                s.Append("\n");
                            s.Append(PRow.mppFile.Lang.ValueForKey("kTooltip_Indicators_Calendar").Replace("%1", task.TaskCalendar.Name));
                        }
                    }


                }
                else
                {
                    // With graphical indicators a single image is shown, chosen by GetImageID for
                    // the task. The tooltip is the cell text when ShowValues is on and empty
                    // otherwise.
                    images.Add(GraphicalIndicatorsImages.Images.Images[PColumn.Indicators.GetImageID(task)]);
                    s.Append(PColumn.Indicators.ShowValues ? PRow.GetText(PColumn.FieldType, PColumn.Fixed) : "");
                }
                this.Tooltip = s.ToString();
            }

            // Resource rows show, in this order: the team-member icon when the UPSIsTeamMember
            // hook says so, overallocation unless settings hide it, notes, and the hyperlink. The
            // hyperlink follows the same index and screen rules as on task rows.
            if (PRow.Tag2 == null && PRow.Tag != null && PRow.Tag is ValdeTra.Mpp.Resource && !((ValdeTra.Mpp.Resource)PRow.Tag).IsNull)
            {
                ValdeTra.Mpp.Resource resource = (ValdeTra.Mpp.Resource)PRow.Tag;
                StringBuilder s = new StringBuilder();

                if (!GI)
                {
                    if (Global.UPSIsTeamMember != null && Global.UPSIsTeamMember(resource))
                    {
                        images.Add(AlveTra.Images.IconTeamMember.Image);
                        s.Append("Team Member.");
                    }

                    if ((bool)resource.Overallocated && !Global.app.AppSettings.HideOverallocationAlerts)
                    {
                        images.Add(Indicators.miscellaneous.Images[2]);
                        s.Append(PRow.mppFile.Lang.ValueForKey("kTooltip_Indicators_ResourceOverallocated"));
                    }

                    if (resource.Notes != string.Empty && resource.Notes != null)
                    {
                        images.Add(Indicators.miscellaneous.Images[3]);
                        s.Append(PRow.mppFile.Lang.ValueForKey("kFRMTaskInfo_Notes_Notes"));
                        s.Append("\n" + resource.NotesText);
                    }
                    if (resource.Hyperlink != null && resource.Hyperlink != string.Empty)
                    {
                        HasHyperlink = true;
                        HyperIndex = images.Count;
                        images.Add(Indicators.miscellaneous.Images[1]);
                        if (s.Length != 0)
                            s.Append("\n");

                        switch (Global.app.activeView.View.ScreenType)
                        {
                            case ScreenTypes.Team_Planner:
                            case ScreenTypes.TeamStatus:
                                s.Append("Jump to '" + resource.Hyperlink + "'");
                                break;
                            default:
                                s.Append(resource.Hyperlink);
                                break;
                        }
                    }
                }
                else
                {
                    images.Add(GraphicalIndicatorsImages.Images.Images[PColumn.Indicators.GetImageID(resource)]);
                    s.Append(PColumn.Indicators.ShowValues ? PRow.GetText(PColumn.FieldType, PColumn.Fixed) : "");
                }
                this.Tooltip = s.ToString();
            }

            // Assignment rows carry only a notes indicator, and only when the column has no
            // graphical indicators.
            if (PRow.Tag2 != null && PRow.Tag2 is ValdeTra.Mpp.ResourceAssignment)
            {
                ValdeTra.Mpp.ResourceAssignment assignment = (ValdeTra.Mpp.ResourceAssignment)PRow.Tag2;
                StringBuilder s = new StringBuilder();

                if (!GI)
                {
                    if (assignment.Notes != null && assignment.Notes != string.Empty)
                    {
                        images.Add(Indicators.miscellaneous.Images[3]);
                        s.Append(PRow.mppFile.Lang.ValueForKey("kFRMTaskInfo_Notes_Notes"));
                        s.Append("\n" + assignment.NotesText);
                    }
                }
                this.Tooltip = s.ToString();
            }

            return images;
        }

        /// <summary>
        /// Does nothing when overallocation alerts are hidden. Each assignment's email and start
        /// and finish dates are checked against the team calendar. The first overallocation sets
        /// the ref flag and adds the heading, and every assignment lists the overlapping
        /// assignments the calendar returned, capped with an ellipsis and a hint to open the
        /// dialog. The icon is added once at the end. Any exception is discarded, which keeps
        /// whatever text was built so far.
        /// </summary>
        private void SetTeamSchedulingOverallocatedIndicator(ValdeTra.Mpp.ResourceAssignment[] assignedTeamMembers, StringBuilder tooltip, ref bool teamMembersOverallocated, ArrayList indicators)
        {
            try
            {
                if (Global.app.AppSettings.HideOverallocationAlerts)
                {
                    return;
                }

                foreach (ValdeTra.Mpp.ResourceAssignment assignment in assignedTeamMembers)
                {
                    var overlappingAssignments = new AssignmentInfo[0];
                    bool isResourceOverallocated =
                        TeamWorkSchedule.Instance.TeamCalendar.IsOverallocated(assignment.Resource.EmailAddress, assignment.Start.Date, assignment.Finish.Date, out overlappingAssignments);

                    if (!teamMembersOverallocated && isResourceOverallocated)
                    {
                        teamMembersOverallocated = true;
                        if (tooltip.Length > 0)
                        {
                            tooltip.AppendLine().AppendLine();
                        }
                        tooltip.Append(PRow.mppFile.Lang.ValueForKey("kTooltip_Indicators_TaskOverallocated"));
                    }
                    // The guard breaks at index 5, so indexes 0 to 4 are listed, five lines in
                    // all, before the ellipsis; seven overlaps therefore give five lines, the
                    // ellipsis and the hint.
                    for (int i = 0; i < overlappingAssignments.Length; i++)
                    {
                        if (i >= 5 /* 6 (0-5) total*/)
                        {
                            tooltip.AppendLine().AppendLine("...");
                            tooltip.Append(PRow.mppFile.Lang.ValueForKey("kTeamScheduling_OverallocatedAlert_CheckDialog"));
                            break;
                        }

                        var it = overlappingAssignments[i];
                        // Each overlap is looked up as its team task and that task's project,
                        // which supply the project and task names in the line.
                        var t = TeamWorkSchedule.Instance.GetTaskById(it.TeamTaskId);
                        var p = TeamWorkSchedule.Instance.GetProjectById(t.TeamProjectId);

                        tooltip.AppendLine()
                            .Append(string.Format(PRow.mppFile.Lang.ValueForKey("kTeamScheduling_OverallocatedAlert_Info"),
                                assignment.ResourceName,
                                p.Name,
                                t.Name,
                                PRow.mppFile.OptionsViewDate.GetShortDate(it.StartDate),
                                PRow.mppFile.OptionsViewDate.GetShortDate(it.FinishDate)));
                    }
                }

                if (teamMembersOverallocated)
                {
                    var img = Indicators.miscellaneous.Images[2];
                    indicators.Add(img);
                }
            }
            catch (Exception x) { x.ToString(); }
        }

        /// <summary>
        /// Does nothing when the setting hides scheduling during time off. For each team assignment
        /// the calendar returns the holidays that overlap its dates. The first conflict adds the
        /// title and the time-off icon once, and every holiday adds a line with the resource, the
        /// holiday name, its start and its end. Exceptions are discarded.
        /// </summary>
        private void SetTeamSchedulingHolidayTimeOffIndicator(ValdeTra.Mpp.ResourceAssignment[] assignedTeamMembers, StringBuilder tooltip, ArrayList indicators)
        {
            try
            {
                if (Global.app.AppSettings.HideScheduleDuringTimeOffHoliday)
                {
                    return;
                }

                bool hasHolidayTimeOffConflict = false;

                foreach (ValdeTra.Mpp.ResourceAssignment assignment in assignedTeamMembers)
                {
                    Holiday[] holidays = new Holiday[0];

                    TeamWorkSchedule.Instance.TeamCalendar.IsOverlappingTimeOffHoliday(
                        assignment.Resource.EmailAddress, assignment.Start.Date, assignment.Finish.Date, out holidays);

                    if (holidays.Length > 0)
                    {
                        if (!hasHolidayTimeOffConflict)
                        {
                            hasHolidayTimeOffConflict = true;
                            tooltip.Append(PRow.mppFile.Lang.ValueForKey("kTeamScheduling_TimeOffAlert_Title"));

                            indicators.Add(Indicators.ic_grid_timeoff);

                        }
                    }

                    foreach (var holiday in holidays)
                    {

                        tooltip.AppendLine()
                            .Append(string.Format(PRow.mppFile.Lang.ValueForKey("kTeamScheduling_TimeOffAlert_Info"),
                                assignment.ResourceName,
                                holiday.Name,
                                holiday.StartDate,
                                holiday.EndDate));
                    }
                }
            }
            catch (Exception x) { x.ToString(); }
        }


        /// <summary>Grows the row so that the cell's text fits its height.
        /// </summary>
        /// <param name="InvalidateScreenControl">whether the screen control is invalidated after the row height changed</param>
        public void EnlargeTheRowToFitLargeFonts(bool InvalidateScreenControl)
        {
            // Runs only when the screen control allows row resizing and the text is not empty. The
            // usable width subtracts the indent (name cells only) and 3 pixels, clamped at 0, so a
            // 120-pixel cell with indent 28 leaves 89. Heights above 300 are capped except on the
            // Team_Members screen, and SetRowHeight only ever grows the row.
            if (PRow.ParentGrid.ScreenControlParent?.CanResizeRowsInGrid == true)
            {
                if (!string.IsNullOrEmpty(Text))
                {
                    int workableWidth = Width - (UseIndent ? Indent : 0) - 2 - 1;
                    int height = m_CellHeightHelper.GetCellHeight(PColumn.FieldType, Text, mFont, workableWidth > 0 ? workableWidth : 0,
                        PColumn.ContentWrapping);
                    if (height > 300 && !(PRow.ParentGrid.ScreenType == ScreenTypes.Team_Members)) //Stopping excessive resizing for huge texts
                        height = 300;
                    SetRowHeight(InvalidateScreenControl, height);
                }
            }
        }

        /// <summary>
        /// One-entry height cache for this cell, so unchanged text is not measured again on each
        /// draw.
        /// </summary>
        readonly CellHeightHelper m_CellHeightHelper = new CellHeightHelper();

        /// <summary>
        /// Adds text lines to the row one at a time until its height reaches the request, so this
        /// method never shrinks a row. If each line added 20 pixels, a 20-pixel row asked for 45
        /// would end at three lines, 60 pixels. The grid is notified only when the line count
        /// changed.
        /// </summary>
        public void SetRowHeight(bool InvalidateScreenControl, int height)
        {
            bool isManualHeight = false;

            while (PRow.Height < height)
            {
                PRow.Rows++;
                isManualHeight = true;
            }

            if (isManualHeight)
                PRow.ParentGrid.RaiseNumberOfRowsForRowChanged(
                    PRow.RowIndex,
                    PRow.Rows,
                    InvalidateScreenControl);
        }

        /// <summary>
        /// Screen draw at 100% zoom with the default pens.
        /// </summary>
        public void Draw(Graphics g, float x, float y)
        {
            Draw(g, x, y, false, 100, 100);
        }

        /// <summary>
        /// Screen draw at 100% zoom with pens supplied by the caller.
        /// </summary>
        public void Draw(Graphics g, float x, float y, Pen mVPen, Pen mHPen, bool allowIndent, bool allowPlusMinus, Pen hTitlePen = null, Pen vTitlePen = null, Pen pagePen = null)
        {
            Draw(g, x, y, false, 100, 100, mVPen, mHPen, allowIndent, allowPlusMinus, hTitlePen, vTitlePen, pagePen);
        }
        /// <summary>
        /// Zoomed or printed draw with light gray grid pens, with indent and plus/minus enabled.
        /// </summary>
        public void Draw(Graphics g, float x, float y, bool print, int xZoom, int yZoom)
        {
            Draw(g, x, y, print, xZoom, yZoom, Pens.LightGray, Pens.LightGray, true, true);
        }
        /// <summary>
        /// Paints one cell at x, y, in this order: change detection and row growth, zoom and
        /// platform font adjustment, background, content rectangle with indent, icons or text, the
        /// outline triangle, grid lines, group bands, collaboration outline and individual borders.
        /// mFont is swapped for zoomed or platform fonts during the call and restored, along with
        /// the clip, at the end, so callers see the style font afterwards.
        /// </summary>
        public void Draw(Graphics g, float x, float y, bool print, int xZoom, int yZoom, Pen mVPen, Pen mHPen, bool allowIndent, bool allowPlusMinus, Pen hTitlePen = null, Pen vTitlePen = null, Pen pagePen = null)
        {

            if (IsForPrint)
                print = true;

            LocationX = x;
            LocationY = y;

            // Column position used to decide whether this cell lies at or to the right of the name
            // column in grouped views.
            int nColumnNumIdx = PColumn.ColumnIndex;

            // Boolean indicating whether or not the Task Name (a.k.a. 'display') column contains Name data
            bool nColumnHasNameField = PColumn.ParentGrid.mView != null
                && !PColumn.ParentGrid.HasNoGroup && PColumn.ParentGrid.IndexOfNameColumnValue != -1
                && !(nColumnNumIdx < PColumn.ParentGrid.IndexOfNameColumnValue);


            // Hidden rows and zero-width columns draw nothing, although LocationX and LocationY
            // were already updated above.
            if (PRow.Visible && Width > 0)
            {

                string cellText = Text;
                int ZoomFactor = System.Math.Min(xZoom, yZoom);

                // A change in width, wrap, font or text runs row enlargement again. mOldWidth is
                // updated only in the next block, so both blocks compare against the old width.
                if (mOldWidth != PColumn.Width || mOldContentWrap != PColumn.ContentWrapping || mOldFont != mFont || mOldText != Text)
                {
                    this.EnlargeTheRowToFitLargeFonts(true);
                    mOldContentWrap = PColumn.ContentWrapping;
                    mOldText = Text;
                    mOldFont = mFont;
                }

                // A width change remeasures TextWidth, except on the first draw, when mOldWidth is
                // still -1.
                if (mOldWidth != PColumn.Width)
                {
                    if (mOldWidth != -1)
                        this.ResetTextWidth();
                    this.mOldWidth = PColumn.Width;
                }

                // Border width follows the zoom below 100% and is capped at 1: 75% gives 0.75 and
                // 150% gives 1.
                float borderWidth = ZoomFactor / 100f < 1 ? ZoomFactor / 100f : 1;

                // Trimming and wrap flags are set again on every draw because the column's
                // wrapping can change between draws.
                mFormat.Trimming = this.PColumn.ContentWrapping ? StringTrimming.Word : StringTrimming.Character;
                mFormat.FormatFlags = this.PColumn.ContentWrapping ? StringFormatFlags.LineLimit : StringFormatFlags.NoWrap;

                // Scaled cell size; a 120-pixel column at 50% zoom is 60 wide.
                float width = Width * xZoom / 100f;
                float height = Height * yZoom / 100f;
                RectangleF rect = new RectangleF(x, y, width, height);
                RectangleF oldRect = rect;

                Rectangle oldClip = g.Clip;

                Font oldFont = mFont;
                // When printing on OSX at a zoom other than 100%, the font is scaled and then
                // shrunk in 0.1-point steps until its height plus one border fits inside the cell
                // height minus two borders. A size that reaches 0 becomes 1. Everywhere else the
                // font is only scaled, so 10 points at 80% gives 8.
                if (print && Global.Platform == Platform.OSX)
                {
                    if (ZoomFactor != 100)
                    {
                        Font newFont = new Font(oldFont.Name, oldFont.Size * ZoomFactor / 100f, oldFont.Style);
                        float fontHeight = GraphicsForMeasurement.MeasureHeightFloat(newFont, print) + borderWidth;

                        if (fontHeight >= height - 2 * borderWidth)
                        {
                            while (fontHeight >= height - 2 * borderWidth && newFont.Size > 0)
                            {
                                newFont = new Font(newFont.Name, newFont.Size - 0.1f, newFont.Style);
                                fontHeight = GraphicsForMeasurement.MeasureHeightFloat(newFont, print) + borderWidth;
                            }
                        }

                        if (newFont.Size == 0)
                        {
                            newFont = new Font(newFont.Name, 1, newFont.Style);
                        }
                        this.mFont = new Font(newFont.Name, newFont.Size, newFont.Style);
                    }
                }
                else
                {
                    if (ZoomFactor != 100)
                    {
                        this.mFont = new Font(oldFont.Name, oldFont.Size * ZoomFactor / 100f, oldFont.Style);
                    }
                }

                // Concurrently edited cells draw in bold; the original font is restored at the
                // end.
                if (ConcurentEditable)
                {
                    mFont = new Font(mFont, FontStyle.Bold);
                }

                if (IsPlaceHolderShown)
                    mFormat.Alignment = StringAlignment.Near;
                else
                    mFormat.Alignment = Alignment;

                Brush backgroundColor = null;
                ValdeTra.Mpp.Group.GroupBy groupStyle = null;

                // In grouped views, cells at or to the right of the name column take the group
                // background of their task or resource. When the group color is not RGB,
                // CellBackground is masked to its low four bits before the lookup, and the masked
                // value is written back into the group style.
                if (nColumnHasNameField)
                {
                    if ((PRow.Tag != null) && !(nColumnNumIdx < PColumn.ParentGrid.IndexOfNameColumnValue))
                    {

                        if (PRow.Tag is ValdeTra.Mpp.Task)
                            groupStyle = (PRow.Tag as ValdeTra.Mpp.Task).GroupStyle;
                        else if (PRow.Tag is ValdeTra.Mpp.Resource)
                            groupStyle = (PRow.Tag as ValdeTra.Mpp.Resource).GroupStyle;

                        if (groupStyle != null)
                        {
                            if (!groupStyle.ColorRGB)
                                groupStyle.CellBackground &= 0x0f;

                            Color fcolor = Common.DrawShape.ScreenGantt.GetColor(groupStyle.CellBackground, groupStyle.ColorRGB);

                            Color fcolor2 = Color.White;

                            backgroundColor = Common.DrawShape.ScreenGantt.GetHatchBrush(
                                groupStyle.Pattern,
                                ref fcolor,
                                ref fcolor2);
                        }
                    }
                }

                // Fixed cells are white when printing. On screen they get a gray fill when the row
                // or column is selected, or when the cell is selected without focus, and white
                // otherwise; a group background found above is kept. Printing draws a light gray
                // border extended one border width upward, and the screen draws a raised 3D
                // border.
                if (Fixed)
                {

                    if (backgroundColor == null)
                        if (print)
                        {
                            backgroundColor = new SolidBrush(Color.White);
                        }
                        else
                        {
                            if (PRow.Selected || PColumn.Selected || (Selected && (!Focused)))
                            {
                                backgroundColor = new SolidBrush(Color.FromArgb(231, 227, 231));
                            }
                            else
                            {
                                backgroundColor = new SolidBrush(Color.White);
                            }
                        }
                    g.FillRectangle(backgroundColor, rect);

                    if (print)
                    {
                        Pen p1 = new Pen(Color.LightGray, borderWidth);
                        ControlPaint.DrawBorder(p1, g,
                                                new RectangleF(rect.Left, rect.Top - borderWidth, rect.Width, rect.Height + borderWidth),
                                                Color.LightGray,
                                                ButtonBorderStyle.Solid);
                    }
                    else
                        ControlPaint.DrawBorder3D(g, new Rectangle(rect.X, rect.Y, rect.Width, rect.Height), Border3DStyle.RaisedInner);
                }
                else
                {

                    // Ordinary cells default to white for icons and to the style's hatch brush for
                    // text. Highlight comes first, then a concurrently edited row, then selection.
                    // The fills stop one border width short of the right and bottom edges, where
                    // the grid lines are drawn.
                    if (backgroundColor == null)
                    {
                        if (UseImages)
                        {
                            backgroundColor = Brushes.White;
                        }
                        else
                        {
                            backgroundColor = mBack;
                        }
                    }


                    if (PRow.Highlighted && Global.app.AppSettings.ShowHighlight)
                    {
                        g.FillRectangle(print ? backgroundColor : new SolidBrush(XPTheme.SystemColors_CellBackground), rect.Left, rect.Top, rect.Width - borderWidth, rect.Height - borderWidth);
                    }
                    else if (Global.app.InCollaboration && PRow.ConcurentEditable)
                    {
                        g.FillRectangle(new SolidBrush(Color.Silver), rect);
                    }
                    else
                    {

                        // The selection fill is skipped when the cell has focus, when printing,
                        // and for a selected cell whose editor is open.
                        if (!Focused && !print &&
                            (PRow.Selected || PColumn.Selected || (Selected && EditControl == null)))
                        {
                            g.FillRectangle(new SolidBrush(XPTheme.SystemColors_CellBackground), rect.Left, rect.Top, rect.Width - borderWidth, rect.Height - borderWidth);
                        }
                        else
                        {
                            g.FillRectangle(backgroundColor, rect.Left, rect.Top, rect.Width - borderWidth, rect.Height - borderWidth);  // format the shading color for Print
                        }


                    }

                    // Concurrently editable cells get an extra tint of the collaboration color
                    // over the fill.
                    if (ConcurentEditable)
                    {
                        g.FillRectangle(new SolidBrush(CollaborationColor), rect.Left, rect.Top, rect.Width - borderWidth, rect.Height - borderWidth);
                    }
                }

                // The content rectangle moves inside the left border. On screen it also moves
                // below the top border and loses two border widths in each dimension; when
                // printing it only shifts right.
                rect.X += borderWidth;
                if (!print)
                {
                    rect.Y += borderWidth;
                    rect.Width -= 2 * borderWidth;
                    rect.Height -= 2 * borderWidth;
                }

                // The indent applies only to name cells. When the outline triangle is not allowed,
                // the unscaled indent is taken back again, or Indent − 14 for italic fonts. With
                // indent 28 at 100% the net shift is 0, or 14 for italic.
                allowIndent = UseIndent & allowIndent;
                if (allowIndent)
                {
                    float indentWidth = Indent * xZoom / 100f;
                    rect.X += indentWidth;
                    rect.Width -= indentWidth;
                }

                if (allowIndent && !allowPlusMinus)
                {
                    if (mFont.Italic)
                        rect.X -= Indent - 14;
                    else
                        rect.X -= Indent;
                }

                if (rect.Width < 1)
                {
                    rect.Width = 1;
                }


                // Icon width is the first image's width scaled by the zoom, or 18 when there are
                // no images. n is how many icons fit across the cell, possibly a fraction, and the
                // loop draws while i < n. Near alignment starts after two borders, Center centres
                // n icons and Far right-aligns them. At 100% each icon is drawn at pixel size,
                // cropped by rect2, and spaced img.Width + 1 apart; otherwise it is scaled by the
                // zoom factor and spaced by one border width.
                if (UseImages)
                {
                    float w = Images.Count > 0 ? ((Image)Images[0]).Width * xZoom / 100f : 18;
                    float n = Math.Min(Images.Count, (width - 2 * borderWidth) / w);
                    float dX = x + 2 * borderWidth;
                    switch (Alignment)
                    {
                        case StringAlignment.Near:
                            dX = x + 2 * borderWidth;
                            break;
                        case StringAlignment.Center:
                            dX = x + (width - n * w) / 2;
                            break;
                        case StringAlignment.Far:
                            dX = x + width - 2 * borderWidth - n * w;
                            break;
                    }
                    Rectangle rect2 = new Rectangle(0, 0, width - 4 * borderWidth, height);

                    for (int i = 0; i < n; i++)
                    {
                        Image img = (Image)Images[i];
                        if (xZoom == 100)
                        {
                            g.DrawImage(img, (int)dX, (int)y, rect2, GraphicsUnit.Pixel);
                            dX += img.Width + 1;
                        }
                        else
                        {
                            g.DrawImage(img, dX, y, img.Width * ZoomFactor / 100f, img.Height * ZoomFactor / 100f);
                            dX += (img.Width * ZoomFactor / 100f) + 1 * borderWidth;
                        }
                    }
                }
                else
                {

                    // On the Team_Members screen the resource name turns red when the resource is
                    // overallocated.
                    if (PRow.ParentGrid.ScreenType == ScreenTypes.Team_Members && PColumn.FieldType == Column.RESOURCE_NAME)
                    {
                        if (Tag != null && ((ValdeTra.Mpp.Resource)Tag).Overallocated.Bool)
                            mColor = Color.Red;
                    }

                    // On the Team_Members screen the assignment column draws unscheduled
                    // assignments as gradient bars labelled with the task name. Bar height comes
                    // from the unscheduled height list indexed by the number of text lines minus
                    // 1, so Textlines must be at least 1. Each bar records its left, right, top
                    // and height on its assignment.
                    if (PRow.ParentGrid.ScreenType == ScreenTypes.Team_Members && PColumn.FieldType == Column.RESOURCE_ASSIGNMENT)
                    {

                        int textlines = PRow.ParentGrid.mView.TPLayout.Textlines;
                        int barHeight = ViewData.BarHeightListUnscheduled[textlines - 1];
                        int rollup = PRow.ParentGrid.mView.TPLayout.Rollup;
                        // The unassigned grid, identified by its Name, collects every unscheduled
                        // assignment that has no resource. With rollup set, each task is walked up
                        // to the rollup level (rollup 2 lifts a level-4 task to its level-2
                        // ancestor), and a new assignment pairs that task with this row's
                        // resource. More than one bar grows the row to count × (barHeight + 3),
                        // and the bars are stacked barHeight + 7 apart.
                        if (PRow.ParentGrid.Name == "gridControlUnassigned")
                        {
                            ArrayList WPAssignments = new ArrayList();
                            foreach (ResourceAssignment RA in PRow.ParentGrid.mView.mFile.AllResourceAssignments)
                            {
                                if (RA.IsUnscheduled && RA.Resource == null)
                                {
                                    if (rollup != 0)
                                    {
                                        ValdeTra.Mpp.Task t = RA.Task;
                                        while (rollup < t.OutlineLevel && t.OutlineLevel > 1)
                                        {
                                            t = t.ParentTask;
                                        }
                                        ResourceAssignment assignment = new ResourceAssignment(t, (ValdeTra.Mpp.Resource)Tag);
                                        WPAssignments.Add(assignment);
                                    }
                                    else
                                    {
                                        WPAssignments.Add(RA);
                                    }
                                }
                            }
                            if (WPAssignments.Count > 1)
                            {
                                int calculatedHeight = WPAssignments.Count * (barHeight + 3);
                                this.SetRowHeight(true, calculatedHeight);
                            }
                            int i = 0;
                            int yvalue = (int)rect.Y + 2;
                            for (int idx = 0; idx < WPAssignments.Count; idx++)
                            {
                                ResourceAssignment RA = (ResourceAssignment)WPAssignments[idx];
                                // The color constants are read with the low byte as red, then
                                // green, then blue. The 90-degree gradient runs from a partly
                                // transparent shade to the opaque one.
                                int c1 = 0x00cec518;
                                int c2 = 0x009b8531;
                                Pen lightpen = new Pen(Color.FromArgb(180, Color.FromArgb(c2 & 0xff, (c2 & 0xff00) >> 8, (c2 & 0xff0000) >> 16)));
                                Rectangle r = new Rectangle(rect.X, yvalue + (barHeight + 7) * i, rect.Width, barHeight);
                                LinearGradientBrush regularcolor2 = new LinearGradientBrush((RectangleF)r, Color.FromArgb(155, Color.FromArgb(c1 & 0xff, (c1 & 0xff00) >> 8, (c1 & 0xff0000) >> 16)), Color.FromArgb(255, Color.FromArgb(c1 & 0xff, (c1 & 0xff00) >> 8, (c1 & 0xff0000) >> 16)), 90);
                                g.FillRectangle(regularcolor2, r);
                                g.DrawRectangle(lightpen, r);
                                g.DrawString(RA.Task.Name, mFont, new SolidBrush(mColor), r, mFormat);
                                RA.DrawStart = r.Left;
                                RA.DrawFinish = r.Right;
                                RA.DrawOffset = new MPPPoint(0, r.Top);
                                RA.DrawHeight = r.Height;
                                i++;
                            }
                        }
                        else
                        {
                            // For resource rows that are expanded and have more than one
                            // assignment, the row grows to count × barHeight. When some
                            // assignments are scheduled, the team planner bar height is used and
                            // the row grows again. Only unscheduled assignments are drawn, and a
                            // collapsed row with more than one shows a single bar reading "N
                            // assignments" and stops.
                            if (Tag != null)
                            {
                                int totalAssigned = ((ValdeTra.Mpp.Resource)Tag).RollupAssignments.Rows;
                                int totalUnscheduled = ((ValdeTra.Mpp.Resource)Tag).RollupAssignments.RowsUnscheduled;
                                if (totalAssigned > 1 && PRow.Expanded)
                                {
                                    int calculatedHeight = totalAssigned * barHeight;
                                    this.SetRowHeight(true, calculatedHeight);
                                }

                                if (totalAssigned > totalUnscheduled && PRow.Expanded)
                                {
                                    barHeight = ViewData.BarHeightListTeamPlanner[textlines - 1];
                                    int calculatedHeight = totalAssigned * barHeight;
                                    this.SetRowHeight(true, calculatedHeight);
                                }
                                int i = 0;
                                foreach (ResourceAssignment RA in ((ValdeTra.Mpp.Resource)Tag).RollupAssignments.Unscheduled)
                                {
                                    int c1 = 0x00cec518;
                                    int c2 = 0x009b8531;
                                    Pen lightpen = new Pen(Color.FromArgb(180, Color.FromArgb(c2 & 0xff, (c2 & 0xff00) >> 8, (c2 & 0xff0000) >> 16)));
                                    Rectangle r = new Rectangle(rect.X, rect.Y + barHeight * i + 2, rect.Width, barHeight);
                                    LinearGradientBrush regularcolor2 = new LinearGradientBrush((RectangleF)r, Color.FromArgb(155, Color.FromArgb(c1 & 0xff, (c1 & 0xff00) >> 8, (c1 & 0xff0000) >> 16)), Color.FromArgb(255, Color.FromArgb(c1 & 0xff, (c1 & 0xff00) >> 8, (c1 & 0xff0000) >> 16)), 90);
                                    g.FillRectangle(regularcolor2, r);
                                    g.DrawRectangle(lightpen, r);
                                    if (!PRow.Expanded && totalUnscheduled > 1)
                                    {
                                        g.DrawString(totalUnscheduled.ToString() + " assignments", mFont, new SolidBrush(mColor), r, mFormat);
                                        break;
                                    }
                                    g.DrawString(RA.Task.Name, mFont, new SolidBrush(mColor), r, mFormat);
                                    RA.DrawStart = r.Left;
                                    RA.DrawFinish = r.Right;
                                    RA.DrawOffset = new MPPPoint(0, r.Top);
                                    RA.DrawHeight = r.Height;
                                    i++;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Hyperlink-range fields draw underlined in blue only while HasHyperlink
                        // is set. Other fields do so when SetText matched a URL, and everything
                        // else draws as plain text.
                        bool isHyperlinkField = false;
                        if (PColumn.ColumnType == ClassType.Task)
                        {
                            if (PColumn.FieldType >= 217 && PColumn.FieldType <= 220)
                                isHyperlinkField = true;
                        }

                        if (PColumn.ColumnType == ClassType.Resource)
                        {
                            if (PColumn.FieldType >= 138 && PColumn.FieldType <= 141)
                                isHyperlinkField = true;
                        }

                        if (isHyperlinkField)
                        {
                            if (HasHyperlink)
                            {
                                g.DrawString(Text, new Font(mFont, FontStyle.Underline), new SolidBrush(Color.Blue), rect, mFormat, 0, false);
                            }
                            else
                            {
                                g.DrawString(Text, mFont, new SolidBrush(mColor), rect, mFormat, 0, false);
                            }
                        }
                        else
                        {
                            if (isHyperlink)
                            {
                                g.DrawString(Text, new Font(mFont, FontStyle.Underline), new SolidBrush(Color.Blue), rect, mFormat, 0, false);
                            }
                            else
                            {
                                // On screen the text is moved up one border width and given 3
                                // extra pixels of width; printed text moves down one border width.
                                RectangleF rectForDraw;
                                if (!print)
                                {
                                    rectForDraw = new RectangleF(rect.X, rect.Y - borderWidth, rect.Width + 3, rect.Height);
                                }
                                else
                                {
                                    rectForDraw = new RectangleF(rect.X, rect.Y + borderWidth, rect.Width, rect.Height);
                                }

                                // Except when printing on IOS, fonts other than Arial are rebuilt
                                // in pixel units on non-Windows platforms. Hand-style fonts grow
                                // by one and run row enlargement again; other fonts use their
                                // height minus 3, with a minimum of 1, so a 16-pixel font becomes
                                // 13.
                                if (!print || Global.Platform != Platform.IOS)
                                {
                                    if (mFont.Name != "Arial" && Global.Platform != Platform.Windows)
                                    {
                                        if (Global.HandStyleFonts.Contains(mFont.Name))
                                        {
                                            mFont = new Font(mFont.Name, mFont.Size + 1, mFont.Style, GraphicsUnit.Pixel);
                                            EnlargeTheRowToFitLargeFonts(true);
                                        }
                                        else
                                        {
                                            mFont = new Font(mFont.Name, mFont.Height <= 3 ? 1 : mFont.Height - 3, mFont.Style, GraphicsUnit.Pixel);
                                        }
                                    }
                                }

                                // On screen the resource-names column is drawn from the name
                                // cache. With no team members, the names are joined with a comma
                                // and a space and drawn as one string. Otherwise each name is
                                // drawn after its team-member icon so the position of each name
                                // can be recorded.
                                if (!print)
                                {
                                    if (PColumn.ColumnType == ClassType.Task && PColumn.FieldType == Column.TASK_RESOURCE_NAMES)
                                    {
                                        ResourceNamesDrawingCache cache = m_ResourceNamesDrawingCache;
                                        if (cache.NumberOfTeamMembers == 0)
                                        {
                                            string concatStr = string.Join(", ", cache.ResourceNameInfoCache.Select(resNameInfo => resNameInfo.Text));
                                            mFormat.Trimming = PColumn.ContentWrapping ? StringTrimming.Word : StringTrimming.Character;
                                            TextRenderer.DrawText(g, concatStr, mFont,
                                                rectForDraw.X, rectForDraw.Y, rectForDraw.Width, rectForDraw.Height, mColor, mFormat);
                                        }
                                        else
                                        {
                                            const int teamMemberIconWidth = 14;
                                            Image teamMemberIcon = AlveTra.Images.IconTeamMember.Image;

                                            // For Far or Center alignment, the total width is
                                            // measured first: 14 per icon plus each text, with a
                                            // trailing comma on every name but the last. The start
                                            // then shifts; in a 200-wide rectangle, names
                                            // totalling 120 move 76 for Far (200 − 120 − 4) and 40
                                            // for Center. The start is clamped to the left edge,
                                            // and drawing then proceeds left to right with Near
                                            // alignment.
                                            if (mFormat.Alignment == StringAlignment.Far || mFormat.Alignment == StringAlignment.Center)
                                            {
                                                int nameWidth = 0;
                                                float startX = rectForDraw.X;
                                                foreach (ResourceNameInfo info in cache.ResourceNameInfoCache)
                                                {
                                                    if (rectForDraw.Width <= 0)
                                                        break;

                                                    if (teamMemberIcon != null)
                                                        if (info.IsTeamMember)
                                                        {
                                                            if (rectForDraw.Width - teamMemberIconWidth - 1 <= 0)
                                                                break;
                                                            nameWidth += teamMemberIconWidth;
                                                        }

                                                    bool isLastItem = cache.ResourceNameInfoCache.Last.Value == info;
                                                    string curText = (isLastItem || cache.ResourceNameInfoCache.Count <= 0) ? info.Text : (info.Text + ",");
                                                    mFormat.Trimming = PColumn.ContentWrapping ? StringTrimming.Word : StringTrimming.Character;
                                                    int textWidth = (int)Math.Ceiling(g.MeasureStringExact(curText, mFont).Width);
                                                    // On IOS the measured width is cut by 30% and
                                                    // floored, so 40 becomes 28.
                                                    if (Global.Platform == Platform.IOS)
                                                        textWidth = (int)Math.Floor(textWidth - textWidth * 0.3);
                                                    nameWidth += textWidth;
                                                }

                                                if (mFormat.Alignment == StringAlignment.Far)
                                                {
                                                    rectForDraw.X += rectForDraw.Width - nameWidth - 4;
                                                }
                                                else if (mFormat.Alignment == StringAlignment.Center)
                                                {
                                                    rectForDraw.X += (rectForDraw.Width - nameWidth) / 2;
                                                }

                                                rectForDraw.X = rectForDraw.X < startX ? startX : rectForDraw.X;

                                                mFormat.Alignment = StringAlignment.Near;
                                            }

                                            // On tablets the text is lowered 3 pixels when any
                                            // team-member icon is shown.
                                            bool doubleLines = false;
                                            if (Global.IsTablet && teamMemberIcon != null)
                                                doubleLines = m_ResourceNamesDrawingCache.ResourceNameInfoCache.Count(res => res.IsTeamMember) > 0;

                                            // Each entry's X and Y are stored before it is drawn,
                                            // for hit-testing in OnMouseMove. Drawing stops when
                                            // the width runs out or the next icon no longer fits.
                                            // Each entry's Width is its text width, plus 7 and the
                                            // icon width for team members, and the rectangle
                                            // advances by the text width after the icon.
                                            foreach (ResourceNameInfo info in cache.ResourceNameInfoCache)
                                            {
                                                info.X = (int)rectForDraw.X;
                                                info.Y = (int)rectForDraw.Y;

                                                if (rectForDraw.Width <= 0)
                                                    break;

                                                if (teamMemberIcon != null)
                                                {
                                                    if (info.IsTeamMember)
                                                    {
                                                        if (rectForDraw.Width - teamMemberIconWidth - 1 <= 0)
                                                            break;
                                                        g.DrawImage(teamMemberIcon, (int)rectForDraw.X, (int)rectForDraw.Y + 2);
                                                        rectForDraw.X += teamMemberIconWidth;
                                                        rectForDraw.Width -= teamMemberIconWidth;
                                                    }
                                                }

                                                bool isLastItem = cache.ResourceNameInfoCache.Last.Value == info;
                                                string curText = (isLastItem || cache.ResourceNameInfoCache.Count <= 0) ? info.Text : (info.Text + ",");
                                                mFormat.Trimming = PColumn.ContentWrapping ? StringTrimming.Word : StringTrimming.Character;
                                                TextRenderer.DrawText(g, curText, mFont,
                                                    rectForDraw.X, rectForDraw.Y + (doubleLines ? 3 : 0), rectForDraw.Width, rectForDraw.Height, mColor, mFormat);

                                                int textWidth = (int)Math.Ceiling(g.MeasureStringExact(curText, mFont).Width);
                                                if (Global.Platform == Platform.IOS)
                                                {
                                                    // On IOS versions above 13 the cut is 25% instead of
                                                    // 30%, so 40 becomes 30.
                                                    if (Global.IosVersionGreaterThan13)
                                                        textWidth = (int)Math.Floor(textWidth - textWidth * 0.25);
                                                    else
                                                        textWidth = (int)Math.Floor(textWidth - textWidth * 0.3);

                                                }

                                                rectForDraw.X += textWidth;

                                                rectForDraw.Width -= textWidth;

                                                info.Width = textWidth + (info.IsTeamMember ? 7 + teamMemberIcon.Width : 0);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Other columns draw the whole text with TextRenderer
                                        // using the current format.
                                        TextRenderer.DrawText(g, Text, mFont, rectForDraw.X, rectForDraw.Y, rectForDraw.Width, rectForDraw.Height, mColor, mFormat);
                                    }
                                }
                                else
                                {
                                    // Printing uses DrawString with a copy of the format. Far
                                    // alignment moves the rectangle one border width left and
                                    // narrows it by one border width.
                                    StringFormat NewStringFormat = mFormat.Clone();
                                    if (NewStringFormat.Alignment == StringAlignment.Far)
                                        rectForDraw = new RectangleF(rect.X - borderWidth, rect.Y, rect.Width - borderWidth, rect.Height);
                                    g.DrawString(Text, mFont, new SolidBrush(mColor), rectForDraw, NewStringFormat, 0, print);
                                }
                            }
                        }
                    }
                    // The outline triangle is drawn only for name cells of rows with children, and
                    // never when printing. Image 0 shows for collapsed rows or subprojects that
                    // still have to load, image 1 for expanded rows. It sits 13 pixels left of the
                    // text start and is skipped unless its 9-pixel span fits inside the original
                    // cell.
                    allowPlusMinus = ShowPlusMinus & allowPlusMinus;
                    if (PRow.HasPlusMinus & allowPlusMinus && !print)
                    {
                        Image plusMinusImage = PlusMinus.TriangleImages.Images[!PRow.Expanded || PRow.MustLoadSubProject ? 0 : 1];
                        int dX = (int)rect.X - 14 + 1;
                        if (dX >= oldRect.X && dX + 9 < oldRect.Right)
                            g.DrawImage(plusMinusImage, dX, (int)rect.Y + 2);
                    }
                }
                // When printing, the widths of the pens passed in are set to the border width, so
                // those pen objects are changed.
                if (print)
                {
                    mVPen.Width = borderWidth;
                    mHPen.Width = borderWidth;
                    if (pagePen != null)
                        pagePen.Width = borderWidth;
                }
                // Ordinary cells draw their right and bottom grid lines, plus a top page line when
                // a page pen is given. Printed fixed cells draw title lines on the right, bottom
                // and top.
                if (!Fixed)
                {
                    g.DrawLine(mVPen, x + width - borderWidth, y, x + width - borderWidth, y + height - borderWidth);
                    g.DrawLine(mHPen, x, y + height - borderWidth, x + width - borderWidth, y + height - borderWidth);
                    if (pagePen != null)
                    {
                        g.DrawLine(pagePen, x, y - borderWidth, x + width - borderWidth, y - borderWidth);
                    }
                }
                else if (print && hTitlePen != null && vTitlePen != null)
                {
                    vTitlePen.Width = borderWidth;
                    hTitlePen.Width = borderWidth;
                    g.DrawLine(vTitlePen, x + width - borderWidth, y, x + width - borderWidth, y + height - borderWidth);
                    g.DrawLine(hTitlePen, x, y + height - borderWidth, x + width - borderWidth, y + height - borderWidth);
                    g.DrawLine(hTitlePen, x, y - borderWidth, x + width - borderWidth, y - borderWidth);
                }

                // For the name column in a grouped view, each ancestor row with a group style
                // paints a 14-unit band at the position of its own indent, which gives nested
                // group stripes. A band starts at max(−15, cell left) plus (ancestor indent − 14)
                // scaled by the zoom, so a cell at 0 with an ancestor indent of 42 at 100% starts
                // at 28. Highlighted rows and selected cells without focus get no bands.
                if (nColumnHasNameField && (nColumnNumIdx == PColumn.ParentGrid.IndexOfNameColumnValue))
                {
                    for (TRow roadrunnerIterationTreeFiddy = PRow.Parent; roadrunnerIterationTreeFiddy != null; roadrunnerIterationTreeFiddy = roadrunnerIterationTreeFiddy.Parent)
                    {
                        if (roadrunnerIterationTreeFiddy.Tag is ValdeTra.Mpp.Task)
                            groupStyle = (roadrunnerIterationTreeFiddy.Tag as ValdeTra.Mpp.Task).GroupStyle;
                        else if (roadrunnerIterationTreeFiddy.Tag is ValdeTra.Mpp.Resource)
                            groupStyle = (roadrunnerIterationTreeFiddy.Tag as ValdeTra.Mpp.Resource).GroupStyle;

                        if (groupStyle != null && !PRow.Highlighted
                            && (!(PRow.Selected || PColumn.Selected || Selected) || Focused))
                        {
                            if (!groupStyle.ColorRGB)
                                groupStyle.CellBackground &= 0x0f;
                            Color fcolor2 = Common.DrawShape.ScreenGantt.GetColor(groupStyle.CellBackground, groupStyle.ColorRGB);

                            Color fcolor22 = Color.White;

                            Brush backgroundb = Common.DrawShape.ScreenGantt.GetHatchBrush(groupStyle.Pattern, ref fcolor2, ref fcolor22);
                            int regionstart = Math.Max(-15, (int)oldRect.Left);
                            TCell c = roadrunnerIterationTreeFiddy.Cells[nColumnNumIdx];
                            if (c.UseIndent)
                                regionstart += (c.Indent - 14) * xZoom / 100;

                            g.FillRectangle(backgroundb,
                                (float)regionstart,
                                oldRect.Top,
                                (float)(14 * xZoom / 100),
                                oldRect.Height + 2
                            );
                        }
                    }
                }

                // A collaboration color outlines the cell with a 2-pixel rectangle, unless the
                // cell already carries the concurrent-edit tint.
                if (CollaborationColor != Color.Transparent && !ConcurentEditable)
                {
                    Pen collaborationPen = new Pen(new SolidBrush(CollaborationColor), 2);
                    g.DrawRectangle(collaborationPen, x, y, width - 1, height - 1);
                }

                // Individual borders are drawn only on screen, as 2-pixel lines of one fixed color
                // along each set edge.
                if (!print)
                {
                    Pen cellBorderColor = new Pen(new SolidBrush(Color.FromArgb(255, 49, 117, 41)), 2);
                    if (TopBorder) g.DrawLine(cellBorderColor, x, y, x + width, y);
                    if (BottomBorder) g.DrawLine(cellBorderColor, x, y + height - 1, x + width, y + height - 1);
                    if (LeftBorder) g.DrawLine(cellBorderColor, x, y, x, y + height);
                    if (RightBorder) g.DrawLine(cellBorderColor, x + width - 1, y, x + width - 1, y + height);

                }



                // Restoring the style font undoes every font swap made above, so later
                // measurements and the next draw start from the style font.
                mFont = oldFont;
                g.SetClip(oldClip, CombineMode.Replace);

            }
        }

        /// <summary>
        /// Editor currently attached to the cell. Draw skips the selection fill while it is set,
        /// RemoveEditControl clears it, and GetEditControl returns it without creating one.
        /// </summary>
        public Control EditControl = null;
        /// <summary>
        /// Initial value that GetEditControl prepares for date editors: the field's current date,
        /// or today at the project's default start or end time.
        /// </summary>
        public object parametersForEditor = null;

        /// <summary>
        /// Combines today's date with the time of day of the argument, so a default start of 08:00
        /// gives today at 08:00.
        /// </summary>
        private static DateTime TodayAtTimeOf(DateTime time)
        {
            return new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, time.Hour, time.Minute, time.Second, time.Millisecond);
        }

        /// <summary>
        /// Chooses the editor kind and wires UpdateField to OnUpdateField, then returns EditControl
        /// unchanged. Fields that IsFieldEditable rejects get None. Task and resource fields are
        /// matched by id, date fields also preload parametersForEditor, and a value-list custom
        /// field switches to a combo box last. Cases guarded by HPPMode leave UpdateField and
        /// EditControlType as they were when that mode is off.
        /// </summary>
        internal Control GetEditControl()
        {
            if (!MPPFile.IsFieldEditable(PColumn.ColumnType, PColumn.FieldType, Tag, PColumn.ParentGrid.mView.ScreenType, Global.HPPMode))
            {
                EditControlType = InputType.None;
                return EditControl;
            }
            if (PColumn.ColumnType == ClassType.Task)
            {
                switch (PColumn.FieldType)
                {
                    case Column.TASK_NAME:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.Text;
                        break;
                    case Column.TASK_NOTES:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.Text;
                        break;
                    case Column.TASK_PERCENT_COMPLETE:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.CompleteUpAndDown;
                        break;
                    case Column.TASK_PERCENT_WORK_COMPLETE:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.CompleteUpAndDown;
                        break;
                    case Column.TASK_PHYSICAL_PERCENT_COMPLETE:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.CompleteUpAndDown;
                        break;
                    case Column.TASK_START:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.DateTimePicker;
                        // Editing a start date opens on the task's start, or on today at the
                        // default start time for an empty row.
                        if (Tag != null && (Tag).GetType() == typeof(ValdeTra.Mpp.Task))
                            parametersForEditor = ((ValdeTra.Mpp.Task)Tag).Start.Date;
                        else
                            parametersForEditor = TodayAtTimeOf(PColumn.ParentGrid.mFile.DateTimeSettings.DefaultStartTimeAsDate);
                        break;
                    case Column.TASK_FINISH:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.DateTimePicker;
                        if (Tag != null && (Tag).GetType() == typeof(ValdeTra.Mpp.Task))
                            parametersForEditor = ((ValdeTra.Mpp.Task)Tag).Finish.Date;
                        else
                            parametersForEditor = TodayAtTimeOf(PColumn.ParentGrid.mFile.DateTimeSettings.DefaultEndTimeAsDate);
                        break;
                    case Column.TASK_DURATION:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.DurationUpAndDown;
                        break;
                    case Column.TASK_PREDECESSORS:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.Text;
                        break;
                    case Column.TASK_SUCCESSORS:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.Text;
                        break;
                    case Column.TASK_RESOURCE_NAMES:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.ComboBoxWithCheckBoxes;
                        break;
                    case Column.TASK_TASK_CALENDAR:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.ComboBoxWithText;
                        break;
                    case Column.TASK_TASK_MODE:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.ComboBoxWithText;
                        break;
                    case Column.TASK_WORK:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.WorkUpAndDown;
                        break;
                    case Column.TASK_TYPE:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.ComboBoxWithText;
                        break;
                    case Column.TASK_CONSTRAINT_TYPE:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.ComboBoxWithText;
                        break;
                    case Column.TASK_CONSTRAINT_DATE:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.DateTimePicker;
                        // A constraint date that is missing or MinValue falls back to today at the
                        // default end time.
                        if (Tag != null && (Tag).GetType() == typeof(ValdeTra.Mpp.Task) && ((ValdeTra.Mpp.Task)Tag).ConstraintDate != null && ((ValdeTra.Mpp.Task)Tag).ConstraintDate.Date != DateTime.MinValue)
                            parametersForEditor = ((ValdeTra.Mpp.Task)Tag).ConstraintDate.Date;
                        else
                            parametersForEditor = TodayAtTimeOf(PColumn.ParentGrid.mFile.DateTimeSettings.DefaultEndTimeAsDate);
                        break;
                    case Column.TASK_COST:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.Text;
                        break;
                    case Column.TASK_FIXED_COST:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.Text;
                        break;
                    case Column.TASK_HYPERLINK:
                    case Column.TASK_HYPERLINK_ADDRESS:
                    case Column.TASK_HYPERLINK_SUBADDRESS:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.Text;
                        break;
                    case Column.TASK_DEADLINE:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.DateTimePicker;
                        if (Tag != null && (Tag).GetType() == typeof(ValdeTra.Mpp.Task) && ((ValdeTra.Mpp.Task)Tag).Deadline.Date != DateTime.MinValue)
                            parametersForEditor = ((ValdeTra.Mpp.Task)Tag).Deadline.Date;
                        else
                            parametersForEditor = TodayAtTimeOf(PColumn.ParentGrid.mFile.DateTimeSettings.DefaultEndTimeAsDate);
                        break;
                    case Column.TASK_BOARD_STATUS:
                    case Column.TASK_AGILE:
                    case Column.TASK_SPRINT:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.ComboBoxWithText;
                        break;
                    case Column.TASK_ACTIVE:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.ComboBoxWithText;
                        break;
                    case Column.TASK_EARNED_VALUE_METHOD:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.ComboBoxWithText;
                        break;

                    // These ids are edited as plain text, and only in HPPMode.
                    case 51: case 54: case 57: case 60: case 63:
                    case 66: case 67: case 68: case 69: case 70:
                    case 72: case 73: case 74: case 75: case 76: case 77: case 78: case 79: case 80: case 81:
                    case 87: case 88: case 89: case 90: case 91:
                    case 106: case 107: case 108:
                    case 258: case 259: case 260: case 261: case 262: case 263: case 264:
                    case 292: case 293: case 294: case 295: case 296: case 297: case 298: case 299: case 300:
                    case 301: case 302: case 303: case 304: case 305: case 306: case 307: case 308: case 309: case 310:
                    case 311: case 312: case 313: case 314: case 315: case 316: case 317: case 318: case 319: case 320:
                    case 321: case 322: case 323: case 324: case 325: case 326: case 327: case 328: case 329: case 330:
                    case 331: case 332: case 333: case 334: case 335: case 336:
                        if (Global.HPPMode)
                        {
                            UpdateField = new UpdateFieldDelegate(OnUpdateField);
                            EditControlType = InputType.Text;
                        }

                        break;
                    // These ids get a combo box only in HPPMode, with risk management enabled, and
                    // when this column is the configured risk field.
                    case 416: case 418: case 420: case 422: case 424:
                    case 426: case 428: case 430: case 432: case 434:
                        if (Global.HPPMode && Global.app.mFile.RiskManagement.Enabled && Global.app.mFile.RiskManagement.RiskFieldId == PColumn.FieldType)
                        {
                            UpdateField = new UpdateFieldDelegate(OnUpdateField);
                            EditControlType = InputType.ComboBoxWithText;
                        }
                        break;

                    case 6: case 484: case 495: case 506: case 517: case 528:
                    case 546: case 557: case 568: case 579: case 590:
                        if (Global.HPPMode)
                        {
                            UpdateField = new UpdateFieldDelegate(OnUpdateField);
                            EditControlType = InputType.Text;
                        }

                        break;

                    // These ids use the duration spinner in HPPMode.
                    case 27: case 103: case 104: case 105:
                    case 275: case 276: case 277: case 278: case 279: case 280: case 281:
                    case 487: case 498: case 509: case 520: case 531:
                    case 549: case 560: case 571: case 582: case 593:
                    case 1301: case 1304: case 1307: case 1310: case 1313: case 1316:
                    case 1319: case 1322: case 1325: case 1328: case 1331:
                        if (Global.HPPMode)
                        {
                            UpdateField = new UpdateFieldDelegate(OnUpdateField);
                            EditControlType = InputType.DurationUpAndDown;
                        }

                        break;

                    // These ids use the work spinner in HPPMode.
                    case 1: case 485: case 496: case 507: case 518: case 529:
                    case 547: case 558: case 569: case 580: case 591:
                        if (Global.HPPMode)
                        {
                            UpdateField = new UpdateFieldDelegate(OnUpdateField);
                            EditControlType = InputType.WorkUpAndDown;
                        }

                        break;

                    // Date editors that preload Date<n> by reflection, with n = FieldType − 265 +
                    // 1, so 268 reads Date4. Any failure, such as a missing property, falls back
                    // to today at the default start time, and empty rows use the same fallback.
                    case 43:
                    case 265: case 266: case 267: case 268: case 269:
                    case 270: case 271: case 272: case 273: case 274:
                    case 482: case 493: case 504: case 515: case 526:
                    case 544: case 555: case 566: case 577: case 588:
                    case 1299: case 1302: case 1305: case 1308: case 1311: case 1314:
                    case 1317: case 1320: case 1323: case 1326: case 1329:
                        if (Global.HPPMode)
                        {
                            UpdateField = new UpdateFieldDelegate(OnUpdateField);
                            EditControlType = InputType.DateTimePicker;

                            bool useDefault = false;

                            if (Tag != null && (Tag).GetType() == typeof(ValdeTra.Mpp.Task))
                            {
                                try
                                {
                                    int field = PColumn.FieldType - 265 + 1;
                                    var lpi = ((ValdeTra.Mpp.Task)Tag).GetType().GetRuntimeProperty("Date" + field);
                                    MPPDate value = (MPPDate)lpi.GetValue(((ValdeTra.Mpp.Task)Tag), null);
                                    parametersForEditor = value.Date;
                                }
                                catch
                                {
                                    useDefault = true;
                                }
                            }
                            if (Tag == null || (Tag).GetType() != typeof(ValdeTra.Mpp.Task) || useDefault)
                            {
                                parametersForEditor = TodayAtTimeOf(PColumn.ParentGrid.mFile.DateTimeSettings.DefaultStartTimeAsDate);
                            }
                        }

                        break;

                    // Start<n> comes from the id. Ids 52–64 step by 3 from Start1 and ids 282–290
                    // step by 2 from Start6, so 58 reads Start3 and 286 reads Start8. Failures
                    // fall back to today at the default start time.
                    case 52: case 55: case 58: case 61: case 64:
                    case 282: case 284: case 286: case 288: case 290:
                        if (Global.HPPMode)
                        {
                            UpdateField = new UpdateFieldDelegate(OnUpdateField);
                            EditControlType = InputType.DateTimePicker;

                            bool useDefault = false;

                            if (Tag != null && (Tag).GetType() == typeof(ValdeTra.Mpp.Task))
                            {
                                try
                                {
                                    bool tasket = (PColumn.FieldType < 282);
                                    int minNumField = tasket ? 52 : 282;
                                    int minNum = tasket ? 1 : 6;
                                    int divide = tasket ? 3 : 2;

                                    int startNumField = ((PColumn.FieldType - minNumField) / divide) + minNum;

                                    var lpi = ((ValdeTra.Mpp.Task)Tag).GetType().GetRuntimeProperty("Start" + startNumField);
                                    MPPDate value = (MPPDate)lpi.GetValue(((ValdeTra.Mpp.Task)Tag), null);
                                    parametersForEditor = value.Date;
                                }
                                catch
                                {
                                    useDefault = true;
                                }
                            }
                            if (Tag == null || (Tag).GetType() != typeof(ValdeTra.Mpp.Task) || useDefault)
                            {
                                parametersForEditor = TodayAtTimeOf(PColumn.ParentGrid.mFile.DateTimeSettings.DefaultStartTimeAsDate);
                            }
                        }

                        break;

                    // Finish<n> uses the same scheme from 53 (step 3, Finish1) and from 283 (step
                    // 2, Finish6), so 59 reads Finish3 and 289 reads Finish9. The fallback is
                    // today at the default start time, not the end time.
                    case 44: case 53: case 56: case 59: case 62: case 65:
                    case 283: case 285: case 287: case 289: case 291:
                    case 483: case 494: case 505: case 516: case 527:
                    case 545: case 556: case 567: case 578: case 589:
                    case 1300: case 1303: case 1306: case 1309: case 1312: case 1315:
                    case 1318: case 1321: case 1324: case 1327: case 1330:
                        if (Global.HPPMode)
                        {
                            UpdateField = new UpdateFieldDelegate(OnUpdateField);
                            EditControlType = InputType.DateTimePicker;

                            bool useDefault = false;

                            if (Tag != null && (Tag).GetType() == typeof(ValdeTra.Mpp.Task))
                            {
                                try
                                {
                                    bool tasket = (PColumn.FieldType < 283);
                                    int minNumField = tasket ? 53 : 283;
                                    int minNum = tasket ? 1 : 6;
                                    int divide = tasket ? 3 : 2;

                                    int finishNumField = ((PColumn.FieldType - minNumField) / divide) + minNum;

                                    var lpi = ((ValdeTra.Mpp.Task)Tag).GetType().GetRuntimeProperty("Finish" + finishNumField);
                                    MPPDate value = (MPPDate)lpi.GetValue(((ValdeTra.Mpp.Task)Tag), null);
                                    parametersForEditor = value.Date;
                                }
                                catch (Exception x) { x.ToString(); useDefault = true; }
                            }
                            if (Tag == null || (Tag).GetType() != typeof(ValdeTra.Mpp.Task) || useDefault)
                            {
                                parametersForEditor = TodayAtTimeOf(PColumn.ParentGrid.mFile.DateTimeSettings.DefaultStartTimeAsDate);
                            }
                        }

                        break;
                    case Column.TASK_LEVELING_DELAY:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.DurationUpAndDown;
                        break;
                    // An unset actual start opens at today with the default start time.
                    // AddDefaultStartOrEndTimeOfDay gets false here and true for the actual finish
                    // below.
                    case Column.TASK_ACTUAL_START:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.DateTimePicker;
                        if (Tag != null && (Tag).GetType() == typeof(ValdeTra.Mpp.Task))
                        {
                            DateTime value = ((ValdeTra.Mpp.Task)Tag).ActualStart.Date;
                            if (value == DateTime.MinValue)
                                value = DateUtil.AddDefaultStartOrEndTimeOfDay(PColumn.ParentGrid.mFile, DateTime.Today.Date, false);
                            parametersForEditor = value;
                        }
                        else
                        {
                            // The defaults
                            DateTime value = DateTime.Today.Date;
                            value = DateUtil.AddDefaultStartOrEndTimeOfDay(PColumn.ParentGrid.mFile, value, false);
                            parametersForEditor = value;
                        }
                        break;
                    case Column.TASK_ACTUAL_FINISH:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.DateTimePicker;
                        if (Tag != null && (Tag).GetType() == typeof(ValdeTra.Mpp.Task))
                        {
                            DateTime value = ((ValdeTra.Mpp.Task)Tag).ActualFinish.Date;
                            if (value == DateTime.MinValue)
                                value = DateUtil.AddDefaultStartOrEndTimeOfDay(PColumn.ParentGrid.mFile, DateTime.Today.Date, true);
                            parametersForEditor = value;
                        }
                        else
                        {
                            // The defaults
                            DateTime value = DateTime.Today.Date;
                            value = DateUtil.AddDefaultStartOrEndTimeOfDay(PColumn.ParentGrid.mFile, value, true);
                            parametersForEditor = value;
                        }
                        break;
                    case Column.TASK_ACTUAL_DURATION:
                    case Column.TASK_REMAINING_DURATION:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.DurationUpAndDown;
                        break;
                    case Column.TASK_ACTUAL_WORK:
                    case Column.TASK_REMAINING_WORK:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.WorkUpAndDown;
                        break;
                    // Any other task field is edited as text.
                    default:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.Text;
                        break;
                }
            }
            // Resource fields follow the same pattern; ids not listed are edited as text.
            if (PColumn.ColumnType == ClassType.Resource)
            {
                switch (PColumn.FieldType)
                {
                    case Column.RESOURCE_NAME:
                    case Column.RESOURCE_NOTES:
                    case Column.RESOURCE_INITIALS:
                    case Column.RESOURCE_STANDARD_RATE:
                    case Column.RESOURCE_CODE:
                    case Column.RESOURCE_COST_PER_USE:
                    case Column.RESOURCE_MATERIAL_LABEL:
                    case Column.RESOURCE_GROUP:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.Text;
                        break;
                    case Column.RESOURCE_TYPE:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.ComboBoxWithText;
                        break;
                    case Column.RESOURCE_MAX_UNITS:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.MaxUnitsUpAndDown;
                        break;
                    case Column.RESOURCE_BASE_CALENDAR:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.ComboBoxWithText;
                        break;
                    // These ids are text fields in HPPMode only.
                    case 8: case 9: case 30: case 31: case 32:
                    case 97: case 98: case 99: case 100: case 101:
                    case 112: case 113: case 114: case 115: case 116:
                    case 123: case 124: case 125: case 126: case 127: case 128: case 129:
                    case 130: case 131: case 132: case 133: case 134: case 135:
                    case 166: case 167: case 168: case 169: case 170: case 171: case 172:
                    case 195: case 196: case 197: case 198: case 199: case 200: case 201: case 202: case 203: case 204:
                    case 205: case 206: case 207: case 208: case 209: case 210: case 211: case 212: case 213: case 214:
                    case 215: case 216: case 217: case 218: case 219:
                    case 225: case 226: case 227: case 228: case 229: case 230: case 231: case 232: case 233: case 234:
                    case 235: case 236: case 237: case 238: case 239: case 240: case 241: case 242: case 243: case 244:
                        if (Global.HPPMode)
                        {
                            UpdateField = new UpdateFieldDelegate(OnUpdateField);
                            EditControlType = InputType.Text;
                        }

                        break;

                    // Date<n> for resources uses n = FieldType + 1 − 173, so 175 reads Date3.
                    case 173: case 174: case 175: case 176: case 177:
                    case 178: case 179: case 180: case 181: case 182:
                        if (Global.HPPMode)
                        {
                            UpdateField = new UpdateFieldDelegate(OnUpdateField);
                            EditControlType = InputType.DateTimePicker;

                            bool useDefault = false;

                            if (Tag != null && (Tag).GetType() == typeof(ValdeTra.Mpp.Resource))
                            {
                                try
                                {
                                    int field = PColumn.FieldType + 1 - 173;
                                    var lpi = ((ValdeTra.Mpp.Resource)Tag).GetType().GetRuntimeProperty("Date" + field);
                                    MPPDate value = (MPPDate)lpi.GetValue(((ValdeTra.Mpp.Resource)Tag), null);
                                    parametersForEditor = value.Date;
                                }
                                catch
                                {
                                    useDefault = true;
                                }
                            }
                            if (Tag == null || (Tag).GetType() != typeof(ValdeTra.Mpp.Resource) || useDefault)
                            {
                                parametersForEditor = TodayAtTimeOf(PColumn.ParentGrid.mFile.DateTimeSettings.DefaultStartTimeAsDate);
                            }
                        }

                        break;

                    // Start<n> for resources: ids 102–106 map to Start1–5 and 220–224 to
                    // Start6–10, so 222 reads Start8.
                    case 102: case 103: case 104: case 105: case 106:
                    case 220: case 221: case 222: case 223: case 224:
                        if (Global.HPPMode)
                        {
                            UpdateField = new UpdateFieldDelegate(OnUpdateField);
                            EditControlType = InputType.DateTimePicker;

                            bool useDefault = false;

                            if (Tag != null && (Tag).GetType() == typeof(ValdeTra.Mpp.Resource))
                            {
                                try
                                {
                                    bool resourceFieldType = PColumn.FieldType < 220;
                                    int firstOne = resourceFieldType ? 102 : 220;
                                    int firstNumber = resourceFieldType ? 1 : 6;

                                    int field = PColumn.FieldType - firstOne + firstNumber;
                                    var lpi = ((ValdeTra.Mpp.Resource)Tag).GetType().GetRuntimeProperty("Start" + field);
                                    MPPDate value = (MPPDate)lpi.GetValue(((ValdeTra.Mpp.Resource)Tag), null);
                                    parametersForEditor = value.Date;
                                }
                                catch
                                {
                                    useDefault = true;
                                }
                            }
                            if (Tag == null || (Tag).GetType() != typeof(ValdeTra.Mpp.Resource) || useDefault)
                            {
                                parametersForEditor = TodayAtTimeOf(PColumn.ParentGrid.mFile.DateTimeSettings.DefaultStartTimeAsDate);
                            }
                        }

                        break;

                    // Finish<n> for resources: ids 107–111 map to Finish1–5 and 190–194 to
                    // Finish6–10, so 192 reads Finish8.
                    case 107: case 108: case 109: case 110: case 111:
                    case 190: case 191: case 192: case 193: case 194:
                        if (Global.HPPMode)
                        {
                            UpdateField = new UpdateFieldDelegate(OnUpdateField);
                            EditControlType = InputType.DateTimePicker;

                            bool useDefault = false;

                            if (Tag != null && (Tag).GetType() == typeof(ValdeTra.Mpp.Resource))
                            {
                                try
                                {
                                    bool resourceFieldType = PColumn.FieldType < 190;
                                    int firstOne = resourceFieldType ? 107 : 190;
                                    int firstNumber = resourceFieldType ? 1 : 6;

                                    int field = PColumn.FieldType - firstOne + firstNumber;
                                    var lpi = ((ValdeTra.Mpp.Resource)Tag).GetType().GetRuntimeProperty("Finish" + field);
                                    MPPDate value = (MPPDate)lpi.GetValue(((ValdeTra.Mpp.Resource)Tag), null);
                                    parametersForEditor = value.Date;
                                }
                                catch (Exception x) { x.ToString(); useDefault = true; }
                            }
                            if (Tag == null || (Tag).GetType() != typeof(ValdeTra.Mpp.Resource) || useDefault)
                            {
                                parametersForEditor = TodayAtTimeOf(PColumn.ParentGrid.mFile.DateTimeSettings.DefaultStartTimeAsDate);
                            }
                        }

                        break;
                    // These ids use the duration spinner in HPPMode.
                    case 117: case 118: case 119:
                    case 183: case 184: case 185: case 186: case 187: case 188: case 189:
                        if (Global.HPPMode)
                        {
                            UpdateField = new UpdateFieldDelegate(OnUpdateField);
                            EditControlType = InputType.DurationUpAndDown;
                        }

                        break;
                    case 17: case 343: case 353: case 363: case 373: case 383:
                    case 393: case 403: case 413: case 423: case 433:
                        if (Global.HPPMode)
                        {
                            UpdateField = new UpdateFieldDelegate(OnUpdateField);
                            EditControlType = InputType.Text;
                        }

                        break;
                    case 15: case 342: case 352: case 362: case 372: case 382:
                    case 392: case 402: case 412: case 422: case 432:
                        if (Global.HPPMode)
                        {
                            UpdateField = new UpdateFieldDelegate(OnUpdateField);
                            EditControlType = InputType.WorkUpAndDown;
                        }

                        break;
                    default:
                        UpdateField = new UpdateFieldDelegate(OnUpdateField);
                        EditControlType = InputType.Text;
                        break;
                }
            }

            //ECF Task Type Combobox

            if (MPPFields.IsECF(PColumn.FieldType) && PColumn.ParentGrid.mFile != null)
            {
                // Fields for which MPPFields.IsECF holds and whose custom field is a value list
                // override the choice above with a combo box. The custom field is looked up by id
                // in the task or resource extra-field table.
                CustomField cf = PColumn.ColumnType == ClassType.Task ? (CustomField)(PColumn.ParentGrid.mFile.Task_Enterprise_Extra_Fields[PColumn.FieldType]) : ((CustomField)(PColumn.ParentGrid.mFile.Resource_Enterprise_Extra_Fields[PColumn.FieldType]));

                if (cf.CustomAttribute == CustomField.CustomAttributes.ValueList)
                {
                    UpdateField = new UpdateFieldDelegate(OnUpdateField);
                    EditControlType = InputType.ComboBoxWithText;
                }
            }

            return EditControl;
        }

        /// <summary>
        /// Writes the editor's text back to the item. On tablets, an empty entry on a blank row is
        /// dropped. In collaboration the value goes to the CollaborationManager, which first
        /// inserts a task for an empty row. Locally, an empty row gets a new task or resource
        /// before the write, an existing item is written directly, and a modified task triggers
        /// SaveSelection and CalculateProject. Predecessor errors show a message and other
        /// exceptions are discarded. The callback runs only on the tablet-drop, collaboration and
        /// TaskSetField paths.
        /// </summary>
        private void OnUpdateField(object sender, UpdateFieldEventArgs e, Action callback)
        {
            if (PColumn == null || PColumn.ParentGrid == null) return;
            var mFile = PColumn.ParentGrid.mFile;

            try
            {
                if (mFile == null)
                    return;
                // The new value is the sender control's Text, so every editor kind delivers its
                // value as text.
                string newText = ((Control)sender).Text;

                // On tablets an empty entry is ignored when the cell has no item, or when every
                // other cell of the row from index 1 on is empty.
                if (Global.IsTablet && string.IsNullOrEmpty(newText))
                {
                    if (Tag == null) { callback?.Invoke(); return; }
                    if (PRow != null)
                    {
                        bool isRow1Empty = true;
                        for (int i = 1; i < PRow.Cells.Count; i++)
                        {
                            if (!string.IsNullOrEmpty(PRow.Cells[i].Text))
                                isRow1Empty = false;
                        }
                        if (isRow1Empty)
                        { callback?.Invoke(); return; }
                    }
                }
                // Collaboration routes the write through the focused cell of the collaborative
                // grid. For an empty row, a task is inserted at the row's position among the empty
                // rows and the field is set once the new unique id arrives; the callback runs
                // right after that starts, without waiting. Constraint type goes through
                // SetConstraintType so its date can be set too, and resource-name edits carry the
                // current team-member list.
                if (Global.app.InCollaboration)
                {
                    var CGC = (Collaborative_Gantt_Chart.CollaborativeGanttChart)Global.app.activeView;
                    CGC.WasEditting = true;
                    ValdeTra.Mpp.Task ta = ((ValdeTra.Mpp.Task)(CGC.gridControl.FocusedCell.Tag));
                    bool specialConstraintTypeCase = PColumn.FieldType == Column.TASK_CONSTRAINT_TYPE;

                    Global.TeamMember[] teamMembers = new Global.TeamMember[0];
                    if (PColumn.FieldType == Column.TASK_RESOURCE_NAMES && Global.UPSGetTeamMembers != null)
                    {
                        teamMembers = Global.UPSGetTeamMembers().ToArray();
                    }

                    if (ta == null)
                    {
                        int i = PRow.ParentGrid.TRowsEmpty.IndexOf(CGC.gridControl.FocusedCell.PRow);
                        System.Threading.Tasks.Task<int> newUniqueID = Collaborative_Gantt_Chart.CollaborationManager.Instance.InsertTaskOnEmptyRows(i);
                        newUniqueID.ContinueWith((taskResult) =>
                        {
                            if (specialConstraintTypeCase == false)
                            {
                                try
                                {
                                    Collaborative_Gantt_Chart.CollaborationManager.Instance.SetField(taskResult.Result, PColumn.FieldType, newText, teamMembers);
                                }
                                catch (MPPPredecessorsException ex)
                                {
                                    mFile?.ShowPredecessorsExceptionMessageForTasks?.Invoke(
                                        ex.GetPredecessorExceptionMessage(mFile.Lang));
                                }
                            }
                            else
                            {
                                this.SetConstraintType(mFile, null, newText, true, taskResult.Result);
                            }
                        });
                    }
                    else
                    {
                        if (specialConstraintTypeCase == false)
                        {
                            try
                            {
                                Collaborative_Gantt_Chart.CollaborationManager.Instance.SetField(ta.UniqueID, PColumn.FieldType, newText, teamMembers);
                            }
                            catch (MPPPredecessorsException ex)
                            {
                                mFile?.ShowPredecessorsExceptionMessageForTasks?.Invoke(
                                    ex.GetPredecessorExceptionMessage(mFile.Lang));
                            }
                        }
                        else
                        {
                            this.SetConstraintType(mFile, ta, newText, false, ta.UniqueID);
                        }
                    }

                    callback?.Invoke();

                }
                else
                {
                    // Current is captured before any insertion, so an item created below is not
                    // written a second time by the existing-item branch.
                    var Current = Tag;
                    if (Tag == null)
                    {
                        if (PColumn.ParentGrid.mView.ItemsType == ClassType.Task)
                        {
                            int rowIndex = PRow.ParentGrid.GetIndex(PRow);

                            ValdeTra.Mpp.Task t = null;
                            // InsertTask places the new task at the row's index, and SetAllItems
                            // rebinds the grid rows before the field is written.
                            t = PRow.ParentGrid.mView.InsertTask(rowIndex, (Guid?)null);
                            PRow.ParentGrid.SetAllItems();

                            // The resources are copied before the write so that resources created
                            // by typing new names can be found afterwards.
                            System.Collections.Generic.List<ValdeTra.Mpp.Resource> oldResources = null;
                            if (PColumn.FieldType == Column.TASK_RESOURCE_NAMES)
                            {
                                oldResources = t.ParentFile.GetAllResources().Select(r => (ValdeTra.Mpp.Resource)r).ToList();
                            }

                            if (TaskSetField == null)
                            {
                                try
                                {
                                    bool modified;

                                    if (PColumn.FieldType == Column.TASK_CONSTRAINT_TYPE)
                                    {
                                        modified = this.SetConstraintType(mFile, t, newText, true, -1);
                                    }
                                    else
                                    {
                                        modified = t.SetField(
                                                PColumn.FieldType,
                                                newText,
                                                true,
                                                false);
                                    }

                                    Text = PRow.GetText(PColumn.FieldType, PColumn.Fixed);
                                    Global.app.changesWereMade = modified;
                                    if (modified)
                                    {
                                        PColumn.ParentGrid.SaveSelection(false);
                                        // The field is written without scheduling, so the project is scheduled here.
                                        mFile.CalculateProject();
                                    }
                                }
                                catch (MPPPredecessorsException ex)
                                {
                                    mFile?.ShowPredecessorsExceptionMessageForTasks?.Invoke(
                                        ex.GetPredecessorExceptionMessage(mFile.Lang));
                                }

                                if (PColumn.FieldType == Column.TASK_RESOURCE_NAMES)
                                {
                                    // Get newly added resources
                                    var allResourcesNow = t.ParentFile.GetAllResources().Select(r => (ValdeTra.Mpp.Resource)r).ToList();
                                    // New work resources without an email are matched to a team
                                    // member by case-insensitive name, or by an email equal to the
                                    // lower-cased name. A match renames the resource to the
                                    // member's name when the two differ and sets the member's
                                    // email; the team schedule and interop are then notified once.
                                    var newResources = allResourcesNow.Where(r => !oldResources.Contains(r));

                                    if (Global.UPSGetTeamMembers != null)
                                    {
                                        bool resourceUpdated = false;
                                        var allTeamMembers = Global.UPSGetTeamMembers();
                                        foreach (var resource in newResources)
                                        {
                                            if (resource == null || resource.Type.ResourceType != MPPResourceTypeEnum.WORK || !string.IsNullOrEmpty(resource.EmailAddress)) continue;

                                            var matchingTeamMember = allTeamMembers.FirstOrDefault(tm => (!string.IsNullOrEmpty(tm.Name) && tm.Name.ToLower() == resource.Name.ToLower())
                                                || tm.Email == resource.Name.ToLower());
                                            if (matchingTeamMember == null)
                                                continue;

                                            if (resource.Name != matchingTeamMember.Name && !string.IsNullOrEmpty(matchingTeamMember.Name))
                                            {
                                                resource.SetField(Column.RESOURCE_NAME, matchingTeamMember.Name, null, false);
                                                resourceUpdated = true;
                                            }

                                            if (resource.EmailAddress != matchingTeamMember.Email)
                                            {
                                                resource.SetField(Column.RESOURCE_EMAIL_ADDRESS, matchingTeamMember.Email, null, false);
                                                resourceUpdated = true;
                                            }
                                        }

                                        if (resourceUpdated)
                                        {
                                            TeamWorkSchedule.Instance.OnLocalProjectChanged();

                                            ValdeTra.src.support.AppInterop.OnTaskSetField(t, PColumn.FieldType, null, null);
                                        }
                                    }
                                }

                                // The row now holds a new task, so the caller must refresh more
                                // than this cell.
                                e.NewItemAdded = true;
                            }
                            else
                            {
                                // With the hook set, the write and its follow-up run through the
                                // hook, and NewItemAdded and the callback are set only when the
                                // hook completes.
                                TaskSetField(t, PColumn.FieldType, newText, () =>
                                {
                                    Text = PRow.GetText(PColumn.FieldType, PColumn.Fixed);
                                    Global.app.changesWereMade = true;
                                    e.NewItemAdded = true;
                                    callback?.Invoke();
                                });
                            }

                        }
                        else if (PColumn.ParentGrid.mView.ItemsType == ClassType.Resource)
                        {
                            int rowIndex = PRow.ParentGrid.GetIndex(PRow);

                            ValdeTra.Mpp.Resource res = null;

                            // A resource is inserted at the row's index; if none comes back,
                            // nothing is written.
                            System.Collections.Generic.List<ValdeTra.Mpp.Resource> resources = PRow.ParentGrid.mView.InsertResources(rowIndex, 1);
                            if (resources.Count > 0)
                            {
                                res = resources[0];
                                PRow.ParentGrid.SetAllItems();

                                res.SetField(PColumn.FieldType, newText, null, false);

                                Text = PRow.GetText(PColumn.FieldType, PColumn.Fixed);
                                Global.app.changesWereMade = true;

                                // When the typed name equals a team member's name exactly and no
                                // resource in the plan already has that email, the email is set
                                // with undo registration paused around the write.
                                if (PColumn.FieldType == Column.RESOURCE_NAME)
                                {
                                    if (Global.UPSGetTeamMembers != null)
                                    {
                                        Global.TeamMember teamMember = null;
                                        var allTeamMembers = Global.UPSGetTeamMembers();
                                        foreach (var tm in allTeamMembers)
                                        {
                                            if (tm.Name == newText)
                                            {
                                                teamMember = tm;
                                                break;
                                            }
                                        }
                                        if (teamMember != null)
                                        {
                                            bool canAdd = true;
                                            var resourcesInPlan = mFile.GetAllResources();
                                            foreach (ValdeTra.Mpp.Resource resource in resourcesInPlan)
                                            {
                                                if (resource.EmailAddress == teamMember.Email)
                                                {
                                                    canAdd = false;
                                                }
                                            }

                                            if (canAdd)
                                            {
                                                mFile.undoManager.IsRegisteringPaused = true;
                                                res.SetField(Column.RESOURCE_EMAIL_ADDRESS, teamMember.Email, null, false);
                                                mFile.undoManager.IsRegisteringPaused = false;
                                            }
                                        }
                                    }
                                }

                                e.NewItemAdded = true;

                                ValdeTra.src.support.Tracking.Tracking.Track_InsertResource(ValdeTra.src.support.Tracking.Tracking.InsertNewItemSources.column);
                            }
                        }
                    }

                    // For an existing item, the old project finish date and task count are
                    // captured so the edit's wider effects can be detected afterwards.
                    if (Current != null)
                    {
                        System.DateTime oldFinished = mFile.ProjectHeader.FinishDate;
                        bool NeedsScrollRefresh = false;
                        bool forceRefresh = false;
                        if (Current.GetType() == typeof(ValdeTra.Mpp.Task))
                        {
                            ValdeTra.Mpp.Task t = (ValdeTra.Mpp.Task)Current;

                            bool oldNullity = t.IsNull;
                            int FromTaskCount = ((ArrayList)mFile.AllTasks).Count;
                            int ToTaskCount = ((ArrayList)mFile.AllTasks).Count;

                            bool modified = false;

                            if (PColumn.FieldType == Column.TASK_CONSTRAINT_TYPE)
                            {
                                modified = this.SetConstraintType(mFile, t, newText, false, -1);
                            }
                            else
                            {
                                if (TaskSetField == null)
                                {
                                    try
                                    {
                                        // The third SetField argument is false only for the task
                                        // name field.
                                        modified = t.SetField(PColumn.FieldType, newText, PColumn.FieldType != Column.TASK_NAME, false);
                                    }
                                    catch (MPPPredecessorsException ex)
                                    {
                                        mFile.ShowPredecessorsExceptionMessageForTasks?.Invoke(
                                            ex.GetPredecessorExceptionMessage(mFile.Lang));
                                    }

                                    Text = PRow.GetText(PColumn.FieldType, PColumn.Fixed);

                                    ToTaskCount = ((ArrayList)mFile.AllTasks).Count;
                                    // A start before the project start, or a change in the task
                                    // count, needs a scroll refresh.
                                    if ((DateTime)t.Start < mFile.ProjectHeader.StartDate || FromTaskCount != ToTaskCount)
                                        NeedsScrollRefresh = true;

                                    Global.app.changesWereMade = modified;

                                    // A blank task that has become a real task forces a refresh.
                                    if (oldNullity && !t.IsNull)
                                    {
                                        forceRefresh = true;
                                    }
                                }
                                else
                                {
                                    TaskSetField(t, PColumn.FieldType, newText, () =>
                                    {
                                        Text = PRow.GetText(PColumn.FieldType, PColumn.Fixed);

                                        ToTaskCount = ((ArrayList)mFile.AllTasks).Count;
                                        if ((DateTime)t.Start < mFile.ProjectHeader.StartDate || FromTaskCount != ToTaskCount)
                                            NeedsScrollRefresh = true;

                                        Global.app.changesWereMade = true;

                                        e.NewItemAdded = forceRefresh
                                            || oldFinished != mFile.ProjectHeader.FinishDate
                                            | NeedsScrollRefresh;
                                        callback?.Invoke();
                                    });
                                }
                            }

                            if (modified)
                            {
                                PColumn.ParentGrid.SaveSelection(false);
                                // The field is written without scheduling, so the project is scheduled here.
                                mFile.CalculateProject();
                            }
                        }
                        else if (Current.GetType() == typeof(ValdeTra.Mpp.Resource))
                        {
                            ValdeTra.Mpp.Resource rsrc = (ValdeTra.Mpp.Resource)Current;

                            // Resource writes refresh the text. For a changed name, they attach a
                            // team member's email using the same matching as for inserted
                            // resources, but without pausing undo registration.
                            bool modified = rsrc.SetField(PColumn.FieldType, newText, null, false);
                            Text = PRow.GetText(PColumn.FieldType, PColumn.Fixed);
                            Global.app.changesWereMade = modified;

                            if (PColumn.FieldType == Column.RESOURCE_NAME & modified)
                            {
                                if ((Global.UPSGetTeamMembers != null))
                                {
                                    Global.TeamMember teamMember = null;
                                    var allTeamMembers = Global.UPSGetTeamMembers();
                                    foreach (var tm in allTeamMembers)
                                    {
                                        if (tm.Name == newText)
                                        {
                                            teamMember = tm;
                                            break;
                                        }
                                    }

                                    if (teamMember != null)
                                    {
                                        bool canAdd = true;
                                        var resourcesInPlan = mFile.GetAllResources();
                                        foreach (ValdeTra.Mpp.Resource resource in resourcesInPlan)
                                        {
                                            if (resource.EmailAddress == teamMember.Email)
                                            {
                                                canAdd = false;
                                            }
                                        }

                                        if (canAdd)
                                            rsrc.SetField(Column.RESOURCE_EMAIL_ADDRESS, teamMember.Email, null, false);
                                    }
                                }
                            }

                        }

                        // | binds tighter than ||, so this reads forceRefresh || (finishChanged |
                        // NeedsScrollRefresh), which is true when any of the three holds.
                        e.NewItemAdded = forceRefresh || oldFinished != mFile.ProjectHeader.FinishDate | NeedsScrollRefresh;
                    }
                }
            }

            catch (MPPPredecessorsException ex)
            {
                mFile?.ShowPredecessorsExceptionMessageForTasks?.Invoke(
                    ex.GetPredecessorExceptionMessage(mFile.Lang));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Turns a displayed constraint name into a constraint type and date and writes them. The
        /// text is compared case-insensitively with the display names of the first eight enum
        /// values; no match means as soon as possible. As-soon and as-late carry no date.
        /// Start-type constraints take the task start and finish-type ones the task finish, falling
        /// back to today at the default start or end time. For example, Must Finish On for a task
        /// gives MUST_FINISH_ON dated at that task's finish.
        /// </summary>
        private bool SetConstraintType(MPPFile mFile,
            ValdeTra.Mpp.Task currentTask, string newText, bool newlyCreatedTask, int collabUniqueID = -1)
        {
            ConstraintTypeEnum constraintTypeEnum = ConstraintTypeEnum.AS_SOON_AS_POSSIBLE;
            DateTime constraintDate = DateTime.MinValue;

            for (int i = 0; i < 8; i++)
            {
                MPPConstraintType localConstraintTypeWithIndex2 = new MPPConstraintType(mFile, (ConstraintTypeEnum)(i));

                if (String.Equals(localConstraintTypeWithIndex2.ToString(), newText, StringComparison.OrdinalIgnoreCase))
                {
                    newText = localConstraintTypeWithIndex2.Type.ToString();
                    constraintTypeEnum = localConstraintTypeWithIndex2.Type;
                    break;
                }
            }

            if (constraintTypeEnum == ConstraintTypeEnum.AS_SOON_AS_POSSIBLE ||
                constraintTypeEnum == ConstraintTypeEnum.AS_LATE_AS_POSSIBLE)
            {
                constraintDate = DateTime.MinValue;
            }
            else
            {
                if (constraintDate == DateTime.MinValue)
                {
                    if (currentTask?.Start != null)
                    {
                        constraintDate = currentTask.Start.Date;
                    }
                    else
                    {
                        var defStart = mFile.DateTimeSettings.DefaultStartTimeAsDate;
                        constraintDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, defStart.Hour, defStart.Minute, defStart.Second, defStart.Millisecond);
                    }

                    if (constraintTypeEnum == ConstraintTypeEnum.FINISH_NO_LATER_THAN ||
                        constraintTypeEnum == ConstraintTypeEnum.FINISH_NO_EARLIER_THAN ||
                        constraintTypeEnum == ConstraintTypeEnum.MUST_FINISH_ON)
                    {
                        if (currentTask?.Finish != null)
                        {
                            constraintDate = currentTask.Finish.Date;
                        }
                        else
                        {
                            var defEnd = PColumn.ParentGrid.mFile.DateTimeSettings.DefaultEndTimeAsDate;
                            constraintDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, defEnd.Hour, defEnd.Minute, defEnd.Second, defEnd.Millisecond);
                        }
                    }
                }
            }

            bool modified = false;

            // A write happens for new tasks, for tasks that lack a type or a date, and when the
            // type or date differs. The date is written only when the task has none yet or when
            // its constraint date object is the same object as Start or Finish, and it is always
            // written before the type. In collaboration both values go through the manager by
            // unique id, and the result always counts as modified.
            if ((newlyCreatedTask || currentTask.ConstraintType == null || currentTask.ConstraintDate == null) ||
                (currentTask.ConstraintType.Type != constraintTypeEnum || (DateTime)currentTask.ConstraintDate != constraintDate))
            {
                bool isConstraintDateSupportsLessThingNull = currentTask == null ||
                    ((DateTime)currentTask.ConstraintDate == DateTime.MinValue) ||
                    ReferenceEquals(currentTask.ConstraintDate, currentTask.Start) ||
                    ReferenceEquals(currentTask.ConstraintDate, currentTask.Finish);

                if (!Global.app.InCollaboration)
                {
                    if (isConstraintDateSupportsLessThingNull)
                        modified = currentTask.SetField(Column.TASK_CONSTRAINT_DATE, constraintDate.ToString(), true, false);
                    modified = currentTask.SetField(Column.TASK_CONSTRAINT_TYPE, constraintTypeEnum.ToString(), true, false) || modified;
                }
                else
                {
                    if (isConstraintDateSupportsLessThingNull)
                        Collaborative_Gantt_Chart.CollaborationManager.Instance.SetField(
                            collabUniqueID, Column.TASK_CONSTRAINT_DATE, constraintDate.ToString(), null);
                    Collaborative_Gantt_Chart.CollaborationManager.Instance.SetField(
                        collabUniqueID, Column.TASK_CONSTRAINT_TYPE, constraintTypeEnum.ToString(), null);
                    modified = true;
                }
            }

            return modified;
        }

        public void Dispose()
        {
            // The cell clears its image list and disposes its font. The image lists hold shared
            // icon images, so they are not disposed, and neither is the shared fallback font.
            if (this.Images != null)
            {
                Images.Clear();
            }
            if (mFont != null && mFont != FontArial)
                mFont.Dispose();
        }

        /// <summary>
        /// Clears all four edge flags, so HasIndividualBorders becomes false.
        /// </summary>
        public void CleanIndividualBorders()
        {
            TopBorder = LeftBorder = RightBorder = BottomBorder = false;
        }

        /// <summary>
        /// Cut is refused for read-only fields and allowed for the listed field ids. The
        /// resource-names case returns at once; the others go through fFlag, which stays false for
        /// any other id. The id is not checked against the column type.
        /// </summary>
        internal bool CanCut()
        {
            bool fFlag = false;

            if (ReadOnlyField())
                return false;

            switch (PColumn.FieldType)
            {
                case Column.TASK_NAME:
                    fFlag = true;
                    break;

                case 47:
                    fFlag = true;
                    break;

                case 48:
                    fFlag = true;
                    break;

                case Column.TASK_RESOURCE_NAMES:
                    return true;

                case Column.RESOURCE_NAME:
                    fFlag = true;
                    break;

                case 2:
                    fFlag = true;
                    break;

                case 6:
                    fFlag = true;
                    break;

                case 10:
                    fFlag = true;
                    break;

                case 3:
                    fFlag = true;
                    break;
            }

            return fFlag;
        }

        /// <summary>
        /// Without HPPMode every field is read-only, while a row with no item is editable. Items of
        /// the wrong kind for the view are read-only. Summary tasks lock actual and remaining
        /// duration, resource names, predecessors and work, and automatic summaries also lock
        /// start, finish and duration. Manual tasks lock the constraint fields, and resources that
        /// are not material lock the material label.
        /// </summary>
        public bool ReadOnlyField()
        {
            if (!Global.HPPMode)
                return true;

            if (Tag == null)
                return false;

            if (PColumn.ParentGrid.mView.ItemsType == ClassType.Task && !(Tag is ValdeTra.Mpp.Task))
                return true;

            if (PColumn.ParentGrid.mView.ItemsType == ClassType.Resource && !(Tag is ValdeTra.Mpp.Resource))
                return true;

            if (PColumn.ParentGrid.mView.ItemsType == ClassType.Task)
            {
                ValdeTra.Mpp.Task task = Tag as ValdeTra.Mpp.Task;
                if (task.Summary.Bool)
                {
                    if (PColumn.FieldType == Column.TASK_ACTUAL_DURATION
                        || PColumn.FieldType == Column.TASK_REMAINING_DURATION
                        || PColumn.FieldType == Column.TASK_RESOURCE_NAMES
                        || PColumn.FieldType == Column.TASK_PREDECESSORS
                        || PColumn.FieldType == Column.TASK_WORK)
                        return true;

                    if (!task.IsManual)
                    {
                        if (PColumn.FieldType == Column.TASK_START
                            || PColumn.FieldType == Column.TASK_FINISH
                            || PColumn.FieldType == Column.TASK_DURATION)
                            return true;
                    }
                }

                if (task.IsManual)
                {
                    if (PColumn.FieldType == Column.TASK_CONSTRAINT_DATE
                        || PColumn.FieldType == Column.TASK_CONSTRAINT_TYPE)
                        return true;
                }
            }

            if (PColumn.ParentGrid.mView.ItemsType == ClassType.Resource)
            {
                ValdeTra.Mpp.Resource r = Tag as ValdeTra.Mpp.Resource;

                if (!r.IsMaterial())
                {
                    if (PColumn.FieldType == Column.RESOURCE_MATERIAL_LABEL)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Maps a resource to a list index: -1 for null, 0 for material and 1 for any other type.
        /// </summary>
        private static int GetSelectedIndexForResourceType(ValdeTra.Mpp.Resource r)
        {
            if (r == null)
            {
                return -1;
            }
            else
            {
                return r.Type.ResourceType == MPPResourceTypeEnum.MATERIAL ? 0 : 1;
            }
        }

        /// <summary>
        /// A tooltip is offered for every image cell and for text cells whose text does not fit.
        /// </summary>
        public bool ShowTooltip()
        {
            return (TextIncomplete || UseImages);
        }
        /// <summary>
        /// Text cells count any non-empty text as being over a hyperlink, with no position check.
        /// Image cells assume 18-pixel slots at 100% zoom with no indent, and the point is taken
        /// relative to the cell's left edge. The visible count is min(count, ceil((Width − 2) /
        /// 18)), and the start follows the alignment. For example, Width 60 gives up to 4 slots;
        /// Near starts at 2, so HyperIndex 2 is hit for x from 38 to 54.
        /// </summary>
        public bool OverHyperlink(Point mPoint)
        {
            if (Images == null)
            {
                return Text != "";
            }
            else
            {
                bool result = false;
                int wDraw = Math.Min(Images.Count, (int)Math.Ceiling((Width - 2) / 18.0));
                int x = 0;
                int xx = x + 2;
                switch (Alignment)
                {
                    case StringAlignment.Near:
                        xx = x + 2;
                        break;
                    case StringAlignment.Center:
                        xx = x + (Width - wDraw * 18) / 2;
                        break;
                    case StringAlignment.Far:
                        xx = x + Width - 2 - wDraw * 18;
                        break;
                }
                if (HyperIndex < wDraw)
                {
                    xx += HyperIndex * 18;
                    if (mPoint.X >= xx && mPoint.X <= xx + 16) result = true;
                }
                return result;
            }
        }

        /// <summary>
        /// Text that contains a comma is wrapped in double quotes; null text gives an empty string.
        /// </summary>
        public override string ToString()
        {
            var result = Text;

            if (result != null)
            {
                if (result.Contains(","))
                {
                    return "\"" + Text + "\"";
                }
                else
                {
                    return Text;
                }
            }
            else return String.Empty;
        }

        /// <summary>
        /// Rebuilds the name cache for a task row, in the order of the task's resource-name items.
        /// Each name is resolved to a resource through the file's merged-resource map when the map
        /// holds the name, and otherwise by name lookup. The UPSIsTeamMember hook decides team
        /// membership, and NumberOfTeamMembers counts the members, which Draw uses to choose
        /// between plain and icon drawing. Columns that are not task columns, and rows that do not
        /// hold a task, leave the cache untouched.
        /// </summary>
        void GetResourceNames()
        {
            if (PColumn.ColumnType != ClassType.Task)
            {
                return;
            }


            var task = PRow.Tag as ValdeTra.Mpp.Task;
            if (task == null)
            {
                return;
            }
            ResourceNamesDrawingCache cache = m_ResourceNamesDrawingCache;
            cache.ResourceNameInfoCache.Clear();
            cache.NumberOfTeamMembers = 0;

            Dictionary<string, MPPTextItem> resourceNamesInMasterproject = task.ResourceNames.getItems(task.ParentFile);

            foreach (KeyValuePair<string, MPPTextItem> tItem in resourceNamesInMasterproject)
            {
                var resourceName = tItem.Key;
                ValdeTra.Mpp.Resource resmerge = null;
                if (task.ParentFile.AllResourcesMerged != null && task.ParentFile.AllResourcesMerged.ContainsKey(resourceName))
                {
                    resmerge = task.ParentFile.AllResourcesMerged[resourceName];
                }
                else
                {
                    resmerge = task.ParentFile.getResourceByName(tItem.Key);
                }

                bool isTeamMember = Global.UPSIsTeamMember != null && Global.UPSIsTeamMember(resmerge);
                cache.ResourceNameInfoCache.AddLast(new ResourceNameInfo { ResourceName = resourceName, Text = tItem.Value.ToString(), IsTeamMember = isTeamMember });
                if (isTeamMember)
                {
                    cache.NumberOfTeamMembers++;
                }
            }
        }

        /// <summary>
        /// Per-cell cache of parsed resource names. The linked list lets Draw compare each entry
        /// with Last to decide whether to add a trailing comma.
        /// </summary>
        public class ResourceNamesDrawingCache
        {
            public string FullText = string.Empty;
            public int NumberOfTeamMembers = 0;
            public int TeamMemberIconWidth = 14;
            public readonly LinkedList<ResourceNameInfo> ResourceNameInfoCache = new LinkedList<ResourceNameInfo>();
        }
        /// <summary>
        /// One resource name in the cell: the display Text and the ResourceName key from
        /// GetResourceNames, and the team-member flag. X, Y and Width are written by Draw in
        /// drawing coordinates; hit-testing and the floating panel's position use them.
        /// </summary>
        public class ResourceNameInfo
        {
            public string ResourceName;
            public string Text;
            public bool IsTeamMember;
            public int X;
            public int Y;
            public int Width;
        }
    }
}
