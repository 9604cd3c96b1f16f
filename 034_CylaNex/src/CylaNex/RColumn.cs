/*
 * Wraps one plan-table column for the grid. The constructor reads its cell style, sets alignment
 * by name or non-name field, scales the stored width into pixels and builds the title. SetTitle
 * uses the column's own title, or else a default from the shared title table, except for indicator
 * columns and the fixed ID column; it also rebuilds the string format from the current Height and
 * wrapping flag. TextWidth finds a best-fit width from cells and title, and Draw paints the
 * header, shrinking the font for zoom and restoring it afterwards.
 */
using System;

using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra;
using AlveTra.PseudoDrawing;

namespace CylaNex
{
	public class RColumn : IDisposable
	{
		public RGridControl ParentGrid;

		public static ValdeTra.Mpp.ColumnTitles mColumnTitles = null;

		public ValdeTra.Mpp.Column mColumn;

		public ArrayList Cells = new ArrayList();
		bool HasImage = false;

		private AlveTra.PseudoDrawing.Font mFont;
		private AlveTra.PseudoDrawing.Color mColor;
		public string Title = "";
		private int _AlignTitle = 1;

		public int AlignTitle
		{
			get => _AlignTitle;
			set => _AlignTitle = value;
		}

		private int _AlignData = 1;
		public int AlignData
		{
			get => _AlignData;
			set => _AlignData = value;
		}

		private int _FieldType = 0;
		public int FieldType
		{ 
			get => _FieldType;
			set => _FieldType = value;
		}
		private AlveTra.PseudoDrawing.StringFormat mFormat;

		public static double WidthMultiplier = 6.3;

		private float _Width = 0;
		public float Width
		{
			get => _Width;
			set => _Width = value;
		}

		public bool Fixed = false;

		private int _TextWidth = 0;
		public int TextWidth
		{
			get
			{
				// Recomputed on each read as the widest visible cell text, at least the title
				// width plus 5, capped at 128 * WidthMultiplier (806 with the default 6.3).
				// Leading cells whose row is not in ParentGrid.TRows are skipped; once one cell
				// passes, later cells are filtered by row visibility only.
				_TextWidth = 0;
				bool first = true;
				foreach (RCell cell in Cells)
				{
					if (first && ParentGrid.TRows.IndexOf(cell.PRow) == -1)
						continue;
					first = false;
					if ((cell.PRow.Visible == true) && (_TextWidth < cell.TextWidth))
						_TextWidth = cell.TextWidth;
				}
				int tw = (int)RCell.GraphicsForMeasurement.MeasureString(Title, mFont).Width + 5;
				if (_TextWidth < tw)
					_TextWidth = tw;
				if (_TextWidth > 128 * WidthMultiplier)
					_TextWidth = (int)(128 * WidthMultiplier);
				return _TextWidth;
			}
		}

		public float Height = 0;

		public ValdeTra.Mpp.ClassType ColumnType = ValdeTra.Mpp.ClassType.Task;

		public bool TextWrapping => mColumn.TextWrapping;

		public bool _Selected = false;
		public bool Selected
		{
			get => _Selected;
			set => _Selected = value;
		}

		public int BestFit = 0;

		static RColumn()
		{
			// mColumnTitles stays null until Global.lang is set, and SetTitle then leaves default
			// titles out.
			if (Global.lang != null) mColumnTitles = Global.Column_Titles;
		}

		public RColumn(RGridControl grid, ValdeTra.Mpp.Column _Column, bool _Fixed)
		{
			// Reloaded on each construction, so columns built after Global.lang is set get the
			// titles even if the static constructor ran before that.
			if (Global.lang != null) mColumnTitles = Global.Column_Titles;

			ParentGrid = grid;
			ValdeTra.Mpp.TextStyle ts = RTextStyles.GetStyle(this, null);
			Fixed = _Fixed;

			ColumnType = _Column.Parent.ResourceFlag ? ValdeTra.Mpp.ClassType.Resource : ValdeTra.Mpp.ClassType.Task;
			mColumn = _Column;
			InitializeComponent();
			mFont = AlveTra.Common.ConvertMPP.Font(ts.CellFont);
			mColor = AlveTra.Common.ConvertMPP.Color(ts.CellColor);
			FieldType = _Column.FieldType;
			if (_Column.Parent.ResourceFlag)
			{
				// AlignTitle becomes a StringAlignment by subtracting 1, so 1 gives 0 and 3 gives
				// 2.
				if (_Column.FieldType == Column.RESOURCE_NAME)
				{
					AlignData = 1;
					AlignTitle = 1;
				}
				else
				{
					AlignData = 3;
					AlignTitle = 3;
				}
			}
			else
			{
				if (_Column.FieldType == Column.TASK_NAME)
				{
					AlignData = 1;
					AlignTitle = 1;
				}
				else
				{
					AlignData = 3;
					AlignTitle = 3;
				}
			}
			// A stored width of 10 gives ceil(63) = 63, under 100, so (int)(88.2) = 88; a width of
			// 20 gives 126 and stays.
			_Width = (int)System.Math.Ceiling(mColumn.Width * WidthMultiplier);
			_Width = (_Width < 100) ? (int)(_Width * 1.4) : _Width;
			SetTitle();
		}

		public void SetTitle()
		{
			// For field type 65535 the title is cleared and Width set to 0, which makes Draw skip
			// the column.
			if (FieldType != 65535)
			{
				HasImage = ((FieldType == Column.TASK_INDICATORS) && (ColumnType == ValdeTra.Mpp.ClassType.Task)) ||
							((FieldType == Column.RESOURCE_INDICATORS) && (ColumnType == ValdeTra.Mpp.ClassType.Resource));
				if ((mColumn.Title != null) && (mColumn.Title != string.Empty))
					Title = mColumn.Title;
				else if ((!HasImage) && (mColumnTitles != null))
				{
					if (ColumnType == ValdeTra.Mpp.ClassType.Task)
					{
						if ((!Fixed) || (mColumn.FieldType != Column.TASK_ID))
							Title = mColumnTitles.TASK_COLUMNS[mColumn.FieldType];
					}
					else
					{
						if ((!Fixed) || (mColumn.FieldType != Column.RESOURCE_ID))
							Title = mColumnTitles.RESOURCE_COLUMNS[mColumn.FieldType];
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
			if (Height > 18)
				mFormat.FormatFlags = StringFormatFlags.LineLimit;
			if (TextWrapping)
				mFormat.Trimming = StringTrimming.Word;
		}

		public ValdeTra.Mpp.Column GetColumnBase()
		{
			return mColumn;
		}

		private void InitializeComponent()
		{
		}

		static public ImageList imageList = null;

		public void Draw(Graphics g, float x)
		{
			Draw(g, x, 0, false, 100, 100);
		}

		public void Draw(Graphics g, float x, float y, bool print, int xZoom, int yZoom)
		{
			if (Width > 0)
			{
				// Each draw rebuilds mFont in bold from its current name and size, or uses Arial
				// 7.9 bold when none was loaded.
				if (mFont == null)
					mFont = new AlveTra.PseudoDrawing.Font("Arial", 7.9f, AlveTra.PseudoDrawing.FontStyle.Bold);
				else
					mFont = new AlveTra.PseudoDrawing.Font(mFont.Name, mFont.Size, AlveTra.PseudoDrawing.FontStyle.Bold);
				if (mFormat == null)
					mFormat = new StringFormat();


				AlveTra.PseudoDrawing.Font tmpFont = mFont;
				// At any vertical zoom other than 100, the font steps down by 0.5 from its base
				// size (doubled above 100) until the title fits the zoomed height or the size
				// reaches 2. tmpFont keeps the base font, which is restored at the end.
				if (yZoom != 100)
				{
					float f = ((yZoom > 100) ? 2 : 1) * tmpFont.Size;
					while ((f > 2) && ((g.MeasureString(Title, mFont).Height) >= Height * yZoom / 100))
					{
						mFont = new AlveTra.PseudoDrawing.Font(tmpFont.Name, f, tmpFont.Style);
						f -= 0.5f;
					}
				}

				Rectangle r = new Rectangle(x, y, Width * xZoom / 100, Height * yZoom / 100);
				if (HasImage)
				{
					Rectangle rr = new Rectangle(0, 0, r.Width - 4, r.Height - 6);
					g.DrawImage(imageList.Images[0], (int)x + 2, (int)y + 3, rr, GraphicsUnit.Pixel);
				}
				else
				{
					// Text is inset 2 from the top, loses 4 in height and is capped at 16 high
					// unless wrapping.
					r.Y += 2;
					r.Width += 1;
					r.Height -= 4;
					if ((r.Height > 16) && (!TextWrapping))
						r.Height = 16;

					if ((r.Width > 3) && (r.Height > 3) && (Title != null))
					{
						try
						{
							// Any exception from DrawString is swallowed, leaving the header
							// blank.
							g.DrawString(Title, mFont, new SolidBrush(mColor), r, mFormat);
						}
						catch { }
					}
				}

				mFont = tmpFont;
			}
		}

		public override string ToString()
		{
			return (Title != null) ? Title.Replace(",", " ") : "";
		}

		public void Dispose()
		{
			// Only the cell list and the font are released; the wrapped plan column is untouched.
			Cells.Clear();
			if (mFont != null)
				mFont.Dispose();
		}
	}
}
