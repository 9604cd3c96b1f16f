using System;
using System.Collections.Generic;
using ValdeTra.Mpp;
using AlveTra.Autofilter;
using AlveTra.Common;
using AlveTra.PseudoDrawing;
using Color = AlveTra.PseudoDrawing.Color;
using Font = AlveTra.PseudoDrawing.Font;
using Graphics = AlveTra.PseudoDrawing.Graphics;
using ImageList = AlveTra.PseudoDrawing.ImageList;
using Pen = AlveTra.PseudoDrawing.Pen;
using StringAlignment = AlveTra.PseudoDrawing.StringAlignment;
using StringFormat = AlveTra.PseudoDrawing.StringFormat;
using StringTrimming = AlveTra.PseudoDrawing.StringTrimming;

namespace AlveTra.GridControl
{
    public class TColumnButtonBase
    {
        public virtual bool ButtonVisible { get; set; }

        public virtual int FieldType { get; set; }

        public virtual void Dispose() { }

        public virtual void SetNewPosition(int x, int y, int w, int h) { }
    }

    public class TColumn : IDisposable
    {
        public static ColumnTitles mColumnTitles;
        public GridControl ParentGrid = null;
        public List<TCell> Cells = new List<TCell>();
        public TColumnButtonBase RightButton;
        public string Title = "";
            
        private Column mColumn;
        
        private int _TextWidth = 0;
        
        public CustomField Custom;
 
        private Font mFont;
        private Color mColor;
        private StringFormat mFormat;
        public static double WidthMultiplier;
        

        public int ColumnIndex { get; set;} = -1;
        public bool Fixed;
        public int Height;
        public ClassType ColumnType;
        public int BestFit;
        public ImageList imageList;
        bool HasImage;
        public float LocationX;
        public float LocationY;

        public GraphicalIndicators Indicators
        {
            get
            {
                if (Custom != null) return Custom.Indicators; else return null;
            }
        }

        public ValdeTra.Support.Collections.ArrayList GetList()
        {
            ValdeTra.Support.Collections.ArrayList lis = new ValdeTra.Support.Collections.ArrayList();
            foreach (TCell cell in Cells)
            {
                lis.Add(cell.Text);
            }
            return lis;
        }

        public bool IsFromPrint { get; set; } = false;

        public int AlignTitle
        {
            get { return mColumn.AlignTitle; }
            set { mColumn.AlignTitle = value; }
        }

        public int AlignData
        {
            get { return mColumn.AlignData; }
            set { mColumn.AlignData = value; }
        }

        public int FieldType
        {
            get { return mColumn.FieldType; }
            set { mColumn.FieldType = value; }
        }

        public int Width
        {
            get { return (int)Math.Ceiling(mColumn.Width*WidthMultiplier); }
            set { mColumn.Width = (int)((double)value / WidthMultiplier); }
        }

        public int TextWidth
        {
            get
            {
                _TextWidth = 0;
                bool isFirst = true;
                foreach (TCell cell in Cells)
                {
                    if ((isFirst) && (cell.PRow.RowIndex >= ParentGrid.TRows.Count)) continue;
                    isFirst = false;

                    if (cell.PRow.Visible) if (_TextWidth < cell.TextWidth) _TextWidth = cell.TextWidth;
                }
                int titleWidth = (int)TCell.GraphicsForMeasurement.MeasureString(Title, mFont).Width + 5;
                if (_TextWidth < titleWidth) _TextWidth = titleWidth;
                if (_TextWidth > (128*WidthMultiplier)) {
                    _TextWidth = (int)(128*WidthMultiplier);
                }
                return _TextWidth;
            }
        }

        public bool HeaderWrapping
        {
            get
            {
                return mColumn.HeaderWrapping;
            }
        }
        public bool ContentWrapping
        {
            get
            {
                return mColumn.ContentWrapping;
            }
            set
            {
                mColumn.ContentWrapping = value;
            }
        }

        public bool TextWrapping
        {
            get
            {
                return mColumn.HeaderWrapping;
            }
        }

        public bool _Selected = false;

        public bool Selected
        {
            get
            {
                return _Selected;
            }
            set
            {
                _Selected = value;
                if ((ParentGrid == null)) throw new Exception("ParentGrid must not be null");
                foreach (TCell cell in Cells)
                {
                    cell.Selected = value;
                    if ((ParentGrid != null))
                    {
                        if (value) { if ((cell.PRow.RowIndex != -1)) ParentGrid.SelectedCells.Add(cell, false); }
                    }
                }
                if ((ParentGrid.SelectedCells.TopLeftCell != null) && (ColumnIndex < ParentGrid.SelectedCells.TopLeftCell.PColumn.ColumnIndex))
                {
                    ParentGrid.ReorderCellsInSelection();
                }
                ParentGrid.SelectedCells.ForceUpdateBorders();
                ParentGrid.Invalidate(true);
            }
        }

        static TColumn()
        {
            mColumnTitles = null;
            WidthMultiplier = 6.3;
            if (Global.app != null && Global.lang != null) mColumnTitles = Global.Column_Titles;      
        }

        public TColumn(GridControl grid, Column _Column, bool _Fixed)
        {
            ParentGrid = grid;
            TextStyle style = TextStyles.GetStyle(this, ParentGrid.mView);

            
            Fixed = _Fixed;
            ColumnType = (_Column.Parent.ResourceFlag) ? ClassType.Resource : ClassType.Task;
            mColumn = _Column;

            if (grid.mFile != null)
            {
                Custom = (CustomField)((mColumn.Parent.ResourceFlag) ? grid.mFile.Resource_Custom_Fields[mColumn.FieldType] : grid.mFile.Task_Custom_Fields[mColumn.FieldType]);
            }
            if (mColumn == null) throw new Exception("mColumn can't be null");

            if (ParentGrid == null) throw new Exception("ParentGrid can't be null");



            mFont = ConvertMPP.Font(style.CellFont);
            mColor = ConvertMPP.Color(style.CellColor);

            if (mFont.Size >= 9)
            {
                WidthMultiplier = 6.16;
                WidthMultiplier += mFont.Size > 9.16 ? mFont.Size - 9.16 : 0;
            }

            SetTitle();
        }

        public void Refresh()
        {
            
            TextStyle style = TextStyles.GetStyle(this, ParentGrid.mView);

            mFont = ConvertMPP.Font(style.CellFont);
            mColor = ConvertMPP.Color(style.CellColor);

            if (mFont.Size >= 9)
            {
                WidthMultiplier = 6.16;
                WidthMultiplier += mFont.Size > 9.16 ? mFont.Size - 9.16 : 0;
            }
        }

        public void SetTitle()
        {
            if (FieldType != 65535)
            {

                if ((FieldType == Column.TASK_INDICATORS) && (ColumnType == ClassType.Task)) HasImage = true;
                else if ((FieldType == Column.RESOURCE_INDICATORS) && (ColumnType == ClassType.Resource)) HasImage = true;
                else HasImage = false;

                bool hasNoTitle;
                if ((FieldType == Column.TASK_ID) && (ColumnType == ClassType.Task)) hasNoTitle = true;
                else if ((FieldType == Column.RESOURCE_ID) && (ColumnType == ClassType.Resource)) hasNoTitle = true;
                else hasNoTitle = false;

                if ((mColumn.Title != null) && (mColumn.Title != string.Empty)) { Title = mColumn.Title; }
                else
                {
                    if ((!HasImage) && (!hasNoTitle))
                    {
                        if (ParentGrid.mFile != null)
                        {
                            if ((ColumnType == ClassType.Task) ?
                                ParentGrid.mFile.ColumnsTask.ContainsKey(mColumn.FieldType) : ParentGrid.mFile.ColumnsResource.ContainsKey(mColumn.FieldType))
                            {
                                ColumnTitle tCol = ((ColumnType == ClassType.Task) ? ParentGrid.mFile.ColumnsTask[mColumn.FieldType] : ParentGrid.mFile.ColumnsResource[mColumn.FieldType]) as ColumnTitle;
                                Title = (tCol.HasCustom) ? tCol.CustomName : tCol.Name;
                            }
                            else
                            {
                                if (mColumn.IsExtra)
                                {
                                    Title = (string)((ColumnType == ClassType.Task) ? ParentGrid.mFile.Task_Enterprise_Extra_Fields[mColumn.FieldType] : ParentGrid.mFile.Resource_Enterprise_Extra_Fields[mColumn.FieldType]);
                                }
                                else
                                {
                                    Title = (ColumnType == ClassType.Task) ? mColumnTitles.TASK_COLUMNS[mColumn.FieldType] : mColumnTitles.RESOURCE_COLUMNS[mColumn.FieldType];
                                }
                            }
                        }
                        else
                        {
                            Title = (ColumnType == ClassType.Task) ? mColumnTitles.TASK_COLUMNS[mColumn.FieldType] : mColumnTitles.RESOURCE_COLUMNS[mColumn.FieldType];
                        }
                    }
                }
            }
            else
            {
                Title = "";
                Width = 0;
            }
            mFormat = new StringFormat();
            mFormat.Alignment = (StringAlignment)(AlignTitle - 1);
            if (Height > 18) mFormat.FormatFlags = StringFormatFlags.LineLimit;
            if (HeaderWrapping) mFormat.Trimming = StringTrimming.Word;

        }

        public Column GetColumnBase()
        {
            return mColumn;
        }
        #region "Component Designer Generated Code "

        private void InitializeComponent()
        {
            imageList = ColumnImages;
            imageList.TransparentColor = Color.Transparent;
        }

#endregion

        public static ImageList ColumnImages;

        public void Draw(Graphics g, float x)
        {
            Draw(g, x, 0, false, 100, 100);
        }

        public int AutofilterButtonX { get; set; }

        public int AutofilterButtonY { get; set; }

        public void Draw(Graphics g, float x, float y, bool print, int xZoom, int yZoom, Pen hPen = null, Pen vPen = null)
        {
            LocationX = x;
            LocationY = y;
            

            int z = Math.Min(xZoom, yZoom);

            float borderWidth = z / 100f < 1 ? z / 100f : 1;

            if (Width > 0)
            {
                if (mFont == null) mFont = new Font("Arial", 7.9f);
                if (mFormat == null) mFormat = new StringFormat();
                Font tmpFont = mFont;

                mFont = new Font(
                    tmpFont.Name,
                    (tmpFont.Size) * yZoom / 100f,
                    tmpFont.Style,
                    tmpFont.Unit);
                var sb = new PseudoDrawing.SolidBrush(print ? Color.White : Selected ? Color.FromArgb(231, 227, 231) : Color.White);
                RectangleF rect = new RectangleF(x, y, Width*xZoom/100f, Height * yZoom/100f);
                g.FillRectangle(sb, rect);


                if (print)
                {
#if NOPRINT
#else
                    if (hPen == null || vPen == null) {
                        var pen = new Pen(Color.LightGray, borderWidth);
                        ControlPaint.DrawBorder(pen, g, (RectangleF)new Rectangle(rect.Left - borderWidth, rect.Top, rect.Width + borderWidth, rect.Height), Color.LightGray, ButtonBorderStyle.Solid);
                    } else {
                        hPen.Width = borderWidth;
                        vPen.Width = borderWidth;
                        g.DrawLine(hPen,
                               rect.Left, rect.Top + rect.Height - borderWidth,
                               rect.Left + rect.Width, rect.Top + rect.Height - borderWidth);

                        g.DrawLine(vPen,
                         rect.Left + rect.Width - borderWidth, rect.Top,
                         rect.Left + rect.Width - borderWidth, rect.Top + rect.Height - borderWidth);
                    }
#endif
                }
                else ControlPaint.DrawBorder3D(g, new Rectangle(rect.X, rect.Y, rect.Width, rect.Height), Border3DStyle.RaisedInner);



                bool notLowerDock = ParentGrid.ScreenControlParent != null ? !ParentGrid.ScreenControlParent.IsLower : true;

                if (HasImage)
                {
                    InitializeComponent(); //loads image
                    RectangleF imgrect = new RectangleF(x + 2 * xZoom / 100f, y + 3 * yZoom / 100f, imageList.Images[0].Width * xZoom / 100f, imageList.Images[0].Height * yZoom / 100f);
                    g.DrawImage(imageList.Images[0], imgrect);

                }
                else
                {
                    rect.Y += 2 * borderWidth;
                    rect.Width += borderWidth;
                    rect.Height -= 4 * borderWidth;
#region "Print column's title"
                    if(!print)
                        mFormat.FormatFlags = 0;
                    if (print) mFormat.FormatFlags |= StringFormatFlags.NoWrap;
                    if (Title != null)
                    {
                        try
                        {
                            if (Global.Platform == Platform.Android || Global.Platform == Platform.IOS)
                            {
                                if (mFont.Name.ToLowerInvariant() == "calibri" && mFont.Size >= 10)
                                {
                                    mFont = new Font(mFont.Name, mFont.Size - 2, mFont.Style);
                                }
                            }
                            if (Global.app.activeView.View != null)
                            {
                              ColumnAutoFilter cc = (Global.app.upperView.View.AutoFilter.Columns[FieldType] as ColumnAutoFilter);
                              if (cc != null && (cc.IsActive || ParentGrid.mView.AutoFilter.TreeFilterInstance.IsFilterOn(cc.FieldType))
                                    && notLowerDock)
                                    g.DrawString(Title, mFont, new PseudoDrawing.SolidBrush(Color.Blue), rect, mFormat);
                                else
                                    g.DrawString(Title, mFont, new PseudoDrawing.SolidBrush(mColor), rect, mFormat);
                           
                            }
                            else
                                g.DrawString(Title, mFont, new PseudoDrawing.SolidBrush(mColor), rect, mFormat);
                        }
                        catch
                        {
                        }
                    }
#endregion
                }
                mFont = tmpFont;

                bool drawAutofilterButton = ParentGrid.mFile != null
                           && ParentGrid.mFile.AutoFilterActive
                           && Global.app.upperView.View != null;

                if(ParentGrid.mFile != null && ParentGrid.mFile.ActiveViewData != null && ParentGrid.mFile.ActiveViewData.ScreenType == ScreenTypes.IncompleteWorkSheet && FieldType == 144)
                {
                    drawAutofilterButton = false;
                }

                RightButton_Activate((drawAutofilterButton || ParentGrid.InTaskUpdateConfigurator) && notLowerDock,
                                     (int)x, (int)y,
                                     !ParentGrid.InTaskUpdateConfigurator);
            }
        }

        //creates the header button when needed, swapping between the autofilter and the task update button,
        //then positions it, or disposes it when it is not active
        public void RightButton_Activate(bool Active, int x, int y, bool autoFilter = true)
        {
            if (TAutoFilterButton.BuildAutofilterButton == null && TaskUpdateEditableButton.BuildTaskUpdateEditableButton == null) return;
            if (ParentGrid.NativeGrid == null) return;

            if (Active && RightButton == null)
                if (autoFilter && TAutoFilterButton.BuildAutofilterButton != null)
                    RightButton = TAutoFilterButton.BuildAutofilterButton(ParentGrid, this);
                else
                    RightButton = TaskUpdateEditableButton.BuildTaskUpdateEditableButton(ParentGrid, this);

            if (autoFilter && RightButton is TaskUpdateEditableButton && TAutoFilterButton.BuildAutofilterButton != null)
            {
                RightButton.Dispose();
                RightButton = TAutoFilterButton.BuildAutofilterButton(ParentGrid, this);
            }
            else if (!autoFilter && RightButton is TAutoFilterButton)
            {
                RightButton.Dispose();
                RightButton = TaskUpdateEditableButton.BuildTaskUpdateEditableButton(ParentGrid, this);
            }
            if (Active)
            {
                if (IsFromPrint)
                {
                    x = AutofilterButtonX;
                    y = AutofilterButtonY;
                }
                else
                {
                    AutofilterButtonY = y;
                    AutofilterButtonX = x;
                }
                int xx = x;
                int yy = y;
                int ww = Width;
                int hh = Height;

                RightButton.ButtonVisible = Active;
                RightButton.FieldType = FieldType;
                RightButton.SetNewPosition(xx, yy, ww, hh);
            }
            else
            {
                if (RightButton != null) RightButton.Dispose();
                RightButton = null;
            }
        }

        public override string ToString()
        {
            return Title == null ? "" : Title.Replace(",", " ");
        }

        #region IDisposable Support

        public void Dispose()
        {
            Cells.Clear();

            if (imageList != null && imageList != ColumnImages)
            {
                imageList.Dispose();
            }
            if (mFont != null) mFont.Dispose();          
        }
        #endregion
    }
}
