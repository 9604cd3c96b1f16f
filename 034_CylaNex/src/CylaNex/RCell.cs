/*
 * Represents one cell of a printed or on-screen grid. It is bound to an RColumn and an RRow, which
 * supply its field, width, height and visibility. Construction decides whether the cell shows text
 * or indicator icons, builds the icon list, and takes its font, color and alignment from the
 * cell's text style. Text is fetched from the row on first read, and TextWidth caches the
 * preferred width until the text or the column width changes. Draw renders either the text or as
 * many icons as fit, with optional zoom and font shrinking, and puts back any font it swapped.
 */
namespace CylaNex
{
    using ValdeTra.Mpp;
    using ValdeTra.Support.Collections;
    using AlveTra;
    using AlveTra.Common;
    using AlveTra.PseudoDrawing;
    using PrileFen.Reports.NewVisualReports.VisualElements;
    using System;
    using System.Linq;

    /// <summary>
    /// One printable grid cell, drawn as text or as a row of status icons; its own font is
    /// disposed with it, the shared fallback font and indicator images are not.
    /// </summary>
    public class RCell : IDisposable
    {
        /// <summary>
        /// Alignment is reapplied from the column on every draw, and Trimming is switched there by
        /// row height.
        /// </summary>
        private StringFormat mFormat;
        /// <summary>
        /// The style font, or the shared FontArial when the style gives none; Draw may swap in a
        /// smaller font while zoomed but restores this one on each path that changed it.
        /// </summary>
        private Font mFont;
        private Color mColor;
        public object Tag;

        /// <summary>
        /// Shared by all cells as the fallback font, which is why Dispose must not dispose it.
        /// </summary>
        public static Font FontArial = new Font("Arial", 7.9f);
        public static Bitmap BitmapForGraphics = new Bitmap(1, 1);
        /// <summary>
        /// One measuring surface shared by all cells for MeasureString, separate from whatever
        /// surface the cell is drawn on.
        /// </summary>
        public static Graphics GraphicsForMeasurement = Measurement.Graphics;
        public RColumn PColumn;
        public RRow PRow;
        public bool Fixed;
        /// <summary>
        /// Null means not yet loaded; the Text getter loads it on demand through SetText.
        /// </summary>
        private string _Text;
        private bool UseIndent;
        /// <summary>
        /// Indicator images, or null for text cells; only SharedConstruct assigns it, so the icons
        /// reflect the task or resource as it was when the cell was built.
        /// </summary>
        private ArrayList Images;
        private bool UseImages;
        public Type CellType;

        /// <summary>
        /// Setting a non-null value recalculates the cached width at once; setting null makes the
        /// next read reload the text from the row.
        /// </summary>
        public string Text
        {
            get
            {
                if (this._Text == null)
                {
                    this.SetText();
                }
                return this._Text;
            }
            set
            {
                this._Text = value;
                if (this._Text != null)
                {
                    this.ResetTextWidth();
                }
            }
        }

        private StringAlignment Alignment
        {
            get
            {
                // Column alignment codes are 1-based and map onto the 0-based StringAlignment: 1
                // gives Near, 2 Center, 3 Far.
                return (StringAlignment)(this.PColumn.AlignData - 1);
            }
        }

        /// <summary>
        /// Always zero, so the indent terms in width measurement and drawing add nothing.
        /// </summary>
        public int Indent
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// True when the content does not fit: icon cells compare the column width with TextWidth;
        /// text cells measure with a line limit inside the cell less 3 pixels and report whether
        /// fewer characters fit than the text has.
        /// </summary>
        public bool TextIncomplete
        {
            get
            {
                if (this.UseImages)
                {
                    return (this.Width < (float)this.TextWidth);
                }
                int charactersFitted;
                int linesFilled;
                StringFormat format = this.mFormat.Clone();
                format.FormatFlags = StringFormatFlags.LineLimit | StringFormatFlags.FitBlackBox;
                GraphicsForMeasurement.MeasureString(this.Text, this.mFont, new SizeF((float)this.Width - this.Indent - 3f, (float)this.Height), format, out charactersFitted, out linesFilled);
                if (this.Text == null)
                {
                    return false;
                }
                return (charactersFitted < this.Text.Length);
            }
        }

        /// <summary>
        /// -1 marks the cached width as stale.
        /// </summary>
        private int _TextWidth = -1;
        public int TextWidth
        {
            get
            {
                
                // Recomputed when stale or when the text is unloaded. Icon cells count 18 pixels
                // per icon, text cells measure the string; both then add 4, the indent and 6, plus
                // 1 for a bold font. Three icons give 4 + 54 + 0 + 6 = 64, or 65 when bold.
                if ((this._TextWidth == -1) || (this._Text == null))
                {
                    if (this.UseImages)
                    {
                        this._TextWidth = 4 + (this.Images.Count * 0x12);
                    }
                    else
                    {
                        this._TextWidth = 4 + (int)GraphicsForMeasurement.MeasureString(this.Text, this.mFont).Width;
                    }
                    this._TextWidth += this.Indent + 6;
                    if (this.mFont.Bold)
                    {
                        this._TextWidth++;
                    }
                }
                return this._TextWidth;
            }
        }

        /// <summary>
        /// Marks the width stale and reads TextWidth straight away, so the cache is refilled now
        /// rather than on the next read.
        /// </summary>
        public void ResetTextWidth()
        {
            this._TextWidth = -1;
            int width = this.TextWidth;
        }

        private int Height
        {
            get
            {
                return this.PRow.Height;
            }
        }

        private float Width
        {
            get
            {
                return this.PColumn.Width;
            }
        }

        /// <summary>
        /// Column width seen at the last draw; -1 before the first draw, so the first draw only
        /// records the width without recalculating.
        /// </summary>
        private float mOldWidth = -1f;
        public RCell(RColumn _Column, RRow _Row)
        {
            this.SharedConstruct(_Column, _Row, null);
        }

        public RCell(RColumn _Column, RRow _Row, object _Tag)
        {
            this.SharedConstruct(_Column, _Row, _Tag);
        }

        /// <summary>
        /// Shared by both constructors. PColumn and PRow must be assigned first because UseImages,
        /// SetImages and the style lookup all read them, and UseImages must be set before
        /// SetImages.
        /// </summary>
        public void SharedConstruct(RColumn _Column, RRow _Row, object _Tag)
        {
            this.PColumn = _Column;
            this.PRow = _Row;
            this.Tag = _Tag;
            // Icon mode applies only to the task indicators field in a task column or the resource
            // indicators field in a resource column; any other combination shows text.
            this.UseImages = ((this.PColumn.FieldType == Column.TASK_INDICATORS) && (this.PColumn.ColumnType == ClassType.Task)) || ((this.PColumn.FieldType == Column.RESOURCE_INDICATORS) && (this.PColumn.ColumnType == ClassType.Resource));
            this.UseIndent = false;
            this.Images = this.SetImages();
            TextStyle style = RTextStyles.GetStyle(this, null);
            this.mFont = ConvertMPP.Font(style.CellFont);
            if (this.mFont == null)
            {
                this.mFont = FontArial;
            }
            this.mColor = ConvertMPP.Color(style.CellColor);
            this.mFormat = new StringFormat();
            this.mFormat.Alignment = this.Alignment;
        }

        /// <summary>
        /// Refreshes CellType and, for text cells, the text from the row. A text cell recomputes
        /// its width only when the text actually changed, an icon cell on every call, and the
        /// column title is refreshed each time.
        /// </summary>
        public void SetText()
        {
            string oldText = this._Text;

            this.CellType = this.PRow.GetCellType(this.PRow.GetFieldID(this.PColumn.FieldType));
            if (!this.UseImages)
            {
                this._Text = this.PRow.GetText(this.PColumn.FieldType, this.PColumn.Fixed);
                if (this._Text != oldText)
                {
                    this.ResetTextWidth();
                    float measuredWidth = GraphicsForMeasurement.MeasureString(this._Text, this.mFont).Width;
                }
            }
            else
            {
                this.ResetTextWidth();
            }
            this.PColumn.SetTitle();
        }

        /// <summary>
        /// Builds icons in display order from the row's tag. Tasks get: subproject; then constraint
        /// and deadline icons if unfinished, or the completed icon if finished; then recurring,
        /// notes, hyperlink and calendar. Resources get only a notes icon. Rows tagged with neither
        /// give an empty list, and text cells get null.
        /// </summary>
        private ArrayList SetImages()
        {
            if (this.UseImages)
            {
                ArrayList images = new ArrayList();
                Task task = null;
                if ((this.PRow.Tag != null) && (this.PRow.Tag is Task))
                {
                    task = (Task)this.PRow.Tag;
                    if (!task.IsNull)
                    {
                        if (task.IsSubproject)
                        {
                            images.Add(RIndicators.tasktype.Images[2]);
                        }
                        if (!task.PercentComplete.IsCompleted)
                        {
                            if (task.ConstraintType != null)
                            {
                                // Hard-date constraints share one icon and the no-earlier-than
                                // constraints another; other constraint types add no icon.
                                switch (task.ConstraintType.Type)
                                {
                                    case ConstraintTypeEnum.MUST_START_ON:
                                    case ConstraintTypeEnum.MUST_FINISH_ON:
                                    case ConstraintTypeEnum.START_NO_LATER_THAN:
                                    case ConstraintTypeEnum.FINISH_NO_LATER_THAN:
                                        images.Add(RIndicators.constraint.Images[1]);
                                        break;

                                    case ConstraintTypeEnum.START_NO_EARLIER_THAN:
                                    case ConstraintTypeEnum.FINISH_NO_EARLIER_THAN:
                                        images.Add(RIndicators.constraint.Images[0]);
                                        break;
                                }
                            }
                            // The deadline icon appears only when a deadline is set and falls
                            // before the task's finish.
                            if ((task.Deadline.Date != DateTime.MinValue) && ((task.Deadline.Date != DateTime.MinValue) && (task.Deadline.Ticks < task.Finish.Ticks)))
                            {
                                images.Add(RIndicators.miscellaneous.Images[0]);
                            }
                        }
                        else
                        {
                            images.Add(RIndicators.tasktype.Images[1]);
                        }
                        if (task.RecurringTask != null)
                        {
                            images.Add(RIndicators.tasktype.Images[5]);
                        }
                        if (!string.IsNullOrEmpty(task.Notes))
                        {
                            int offset;
                            images.Add(RIndicators.miscellaneous.Images[3]);
                            AlveTra.RichTextBox notesBox = new AlveTra.RichTextBox();
                            notesBox.AppendText(task.Notes);
                            // Note lines are cut into 64-character pieces, at most six in all: a
                            // 150-character line gives pieces of 64, 64 and 22.
                            string[] noteLines = new string[6];
                            int lineCount = 0;
                            for (int i = 0; i < notesBox.Lines.Count<string>(); i++)
                            {
                                for (offset = 0; notesBox.Lines[i].Length > (offset + 0x40); offset += 0x40)
                                {
                                    noteLines[lineCount] = notesBox.Lines[i].Substring(offset, 0x40);
                                    lineCount++;
                                    if (lineCount == 6)
                                    {
                                        break;
                                    }
                                }
                                if (lineCount == 6)
                                {
                                    break;
                                }
                                noteLines[lineCount] = notesBox.Lines[i].Substring(offset, notesBox.Lines[i].Length - offset);
                                lineCount++;
                                if (lineCount == 6)
                                {
                                    break;
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(task.Hyperlink))
                        {
                            images.Add(RIndicators.miscellaneous.Images[1]);
                        }
                        if (task.TaskCalendar != null)
                        {
                            images.Add(RIndicators.tasktype.Images[0]);
                        }
                    }
                }
                // Resources get only the notes icon, with the same split of their notes into up to
                // six 64-character pieces.
                if ((this.PRow.Tag != null) && (this.PRow.Tag is Resource))
                {
                    Resource resource = (Resource)this.PRow.Tag;
                    if (!resource.IsNull && !string.IsNullOrEmpty(resource.Notes))
                    {
                        int resourceOffset;
                        images.Add(RIndicators.miscellaneous.Images[3]);
                        AlveTra.RichTextBox resourceNotesBox = new AlveTra.RichTextBox();
                        resourceNotesBox.AppendText(resource.Notes);
                        string[] resourceNoteLines = new string[6];
                        int resourceLineCount = 0;
                        for (int j = 0; j < resourceNotesBox.Lines.Count<string>(); j++)
                        {
                            for (resourceOffset = 0; resourceNotesBox.Lines[j].Length > (resourceOffset + 0x40); resourceOffset += 0x40)
                            {
                                resourceNoteLines[resourceLineCount] = resourceNotesBox.Lines[j].Substring(resourceOffset, 0x40);
                                resourceLineCount++;
                                if (resourceLineCount == 6)
                                {
                                    break;
                                }
                            }
                            if (resourceLineCount == 6)
                            {
                                break;
                            }
                            resourceNoteLines[resourceLineCount] = resourceNotesBox.Lines[j].Substring(resourceOffset, resourceNotesBox.Lines[j].Length - resourceOffset);
                            resourceLineCount++;
                            if (resourceLineCount == 6)
                            {
                                break;
                            }
                        }
                    }
                }
                return images;
            }
            return null;
        }

        public void SetStyle()
        {
        }

        public void Draw(Graphics g, float x, float y)
        {
            Draw(g, x, y, false, 100, 100);
        }

        public void Draw(Graphics g, float x, float y, bool print, int xZoom, int yZoom)
        {
            // Hidden rows and zero-width columns draw nothing.
            if (PRow.Visible && (Width > 0))
            {
                // A change in column width since the last draw makes the cached width stale.
                if (mOldWidth != PColumn.Width)
                {
                    if ((mOldWidth != -1))
                    {
                        ResetTextWidth();
                    }
                    mOldWidth = PColumn.Width;
                }

                // Rows under 18 pixels trim by character, taller rows by word.
                mFormat.Trimming = (Height < 18) ? StringTrimming.Character : StringTrimming.Word;
                // Zoom values are percentages: a width of 80 at xZoom 150 draws 120 wide.
                float W = this.Width * xZoom / 100f;
                float H = this.Height * yZoom / 100f;

                AlveTra.Rectangle rect = new AlveTra.Rectangle(x, y, W, H);
                AlveTra.Rectangle oldClip = g.Clip;
                AlveTra.PseudoDrawing.Font oldFont = mFont;
                // At other zooms the font is rebuilt from the saved one, starting at double size
                // when zooming in and at the original size otherwise. Each pass measures the
                // current font and, while the text is at least as tall as the cell, swaps in a
                // font of Size and lowers Size by 0.5, stopping once Size reaches 2.
                if (yZoom != 100)
                {
                    float Size = ((yZoom > 100) ? 2 : 1) * oldFont.Size;
                    while (((Size > 2) && (g.MeasureString(Text, mFont).Height >= H)))
                    {
                        mFont = new AlveTra.PseudoDrawing.Font(oldFont.Name, Size, oldFont.Style);
                        Size -= 0.5f;
                    }
                }

                mFormat.Alignment = Alignment;

                if (this.Fixed)
                {
                    SolidBrush bc = new SolidBrush(Color.White);
                    g.FillRectangle(bc, rect);
                }

                // A one-pixel inset on every side keeps the content off the grid lines.
                rect.X += 1;
                rect.Y += 1;
                rect.Width -= 2;
                rect.Height -= 2;

                if (UseIndent)
                {
                    int indent = Indent * xZoom / 100;
                    rect.X += indent;
                    rect.Width -= indent;
                }

                // Width is kept at 1 or more so a very narrow cell still yields a valid rectangle.
                if ((rect.Width < 1))
                {
                    rect.Width = 1;
                }

                // Cells outside the clip are skipped, but the saved font must be restored before
                // returning.
                if (!g.ClipBounds.IntersectsWith(rect))
                {
                    mFont = oldFont;
                    return;
                }

                if (UseImages)
                {
                    // Icon slot width comes from the first icon scaled by zoom, or 18 (as TextWidth
                    // counts each icon) with none or one without a size.
                    int W2 = (Images.Count > 0 && ((AlveTra.PseudoDrawing.Image)(Images[0])).Width > 0) ? (((AlveTra.PseudoDrawing.Image)(Images[0])).Width * xZoom / 100) : 18;
                    // Only as many icons as fit in the width less 2 are drawn: a cell 60 wide with
                    // 18-pixel slots gives (60 - 2) / 18 = 3.
                    int iPos = Math.Min(Images.Count, (int)((W) - 2) / W2);
                    float xPos = x + 2;
                    // Near starts 2 pixels in, Center splits the spare width evenly, and Far ends
                    // 2 pixels before the right edge.
                    switch (Alignment)
                    {
                        case StringAlignment.Near:
                            xPos = x + 2;
                            break;
                        case StringAlignment.Center:
                            xPos = x + ((W - (iPos * W2)) / 2);
                            break;
                        case StringAlignment.Far:
                            xPos = x + ((W) - 2) - (iPos * W2);
                            break;
                    }
                    AlveTra.Rectangle rectI = new AlveTra.Rectangle(0, 0, W - 4, H);
                    for (int i = 0; i < iPos; i++)
                    {
                        AlveTra.PseudoDrawing.Image I = ((AlveTra.PseudoDrawing.Image)Images[i]);
                        // At 100% each icon is drawn unscaled through rectI and advanced by its
                        // own width plus 1; otherwise it is scaled by the zoom and advanced by the
                        // slot width plus 1.
                        if (xZoom == 100)
                        {
                            g.DrawImage(I, (int)xPos, (int)y, rectI, GraphicsUnit.Pixel);
                            xPos += I.Width + 1;
                        }
                        else
                        {
                            g.DrawImage(I, xPos, y, I.Width * xZoom / 100f, I.Height * yZoom / 100f);
                            xPos += W2 + 1;
                        }
                    }
                }
                else
                {
                    g.DrawString(Text, mFont, new SolidBrush(mColor), rect, mFormat);
                }

                mFont = oldFont;
                g.SetClip(oldClip, CombineMode.Replace);
            }
        }

        /// <summary>
        /// Reads only the loaded text, so it never triggers a row lookup; unloaded text gives an
        /// empty string, and commas become spaces, so "a,b" gives "a b".
        /// </summary>
        public override string ToString()
        {
            if (_Text == null)
            {
                return "";
            }
            return _Text.Replace(",", " ");
        }

        public void Dispose()
        {
            if (this.Images != null)
            {
                this.Images.Clear();
            }
            if (this.mFont != null && !ReferenceEquals(this.mFont, FontArial))
            {
                this.mFont.Dispose();
            }
        }
    }
}
