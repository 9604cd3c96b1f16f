/*
 * Works out where a task's bars and bar texts fall on a timescale, and draws them. GetMinMax and
 * ComputeBarTextLength measure ahead of drawing. The first turns a Gantt task's bar ends and side
 * labels into a range of time units; the second stores on the task how far its texts and slack
 * reach past its bars on the left and right. DrawBar paints one row of bars for each view type and
 * records the drawn span and text widths on the task. GetTaskStartPoint gives the point on the
 * task's bar set by its progress-line start metric. Gantt code throughout pairs each view bar
 * style with the task's own format entry of the same bar type, which overrides it.
 */
using AlveTra.PseudoDrawing;
using System;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;

namespace AlveTra.Common
{
	public partial class DrawTask
	{
		/// <summary>
		/// Returns the leftmost and rightmost time units that the task's Gantt bars and left and
		/// right labels reach, as Width and Height, for a unit of mUnitSize pixels. Width starts at
		/// -1 and only moves down; Height starts at 1 and only moves up. So Width is at most -1 and
		/// Height at least 1, and null tasks and sheet or other views return exactly -1 and 1.
		/// </summary>
		public static Size GetMinMax(ValdeTra.Mpp.Task task, Graphics g, ValdeTra.Mpp.MPPFile mFile, string mView, SizeF mSize, int mDatePattern, Lang mLang, float mUnitSize)
		{
			Size result = new Size(-1, 1);
			if (task.IsNull)
			{
				return result;
			}
			// The task's own format for this view, if it has one; its bar styles replace the
			// view's styles for matching bar types.
			Format format = (Format)task.Styles[mView];
			ArrayList barStyles = mFile.Views[mView].BarStyles;
			TextStyle[] textStyles = mFile.Views[mView].TextStyles;
			ScreenTypes screenType = mFile.Views[mView].ScreenType;
			switch (screenType)
			{
			case ScreenTypes.Gantt:
				foreach (BarStyleGanttChart item in barStyles)
				{
					if (!ValdeTra.Mpp.Task.CheckStyleGantt(task, item.Style_ShowForTasks, item.Style_HideForTasks))
					{
						continue;
					}
					BarStyleGanttChartEx barStyleGanttChartEx = null;
					// The first non-null format entry whose bar type matches supplies the label
					// fields in place of the view style's fields.
					if (format != null && format.HasBarStyles)
					{
						foreach (BarStyleGanttChartEx barStyle in format.BarStyles)
						{
							if (barStyle == null)
							{
								continue;
							}
							if (barStyle.Bar_Type == item.Bar_Type)
							{
								barStyleGanttChartEx = barStyle;
								break;
							}
						}
					}
					double x = 0.0;
					double y = 0.0;
					// x and y are the bar's start and finish in pixels; a style whose from or to
					// field gives no position for this task is skipped.
					if (!ValdeTra.Mpp.Task.SetDrawStartFinish(task, out x, out y, item.Style_From, item.Style_To, mSize.Width, mShowDeadline: true))
					{
						continue;
					}
					string leftText = "";
					string rightText = "";
					string topText = "";
					string bottomText = "";
					// Text style slots 8 to 12 hold the bar texts, but only the left and right
					// ones affect the range here.
					TextStyle leftStyle = textStyles[8];
					TextStyle insideStyle = textStyles[12];
					TextStyle rightStyle = textStyles[9];
					TextStyle topStyle = textStyles[10];
					TextStyle bottomStyle = textStyles[11];
					if (barStyleGanttChartEx != null)
					{
						leftText = task.GetTaskFieldText(barStyleGanttChartEx.Bar_Left, mDatePattern, mLang);
						rightText = task.GetTaskFieldText(barStyleGanttChartEx.Bar_Right, mDatePattern, mLang);
						topText = task.GetTaskFieldText(barStyleGanttChartEx.Bar_Top, mDatePattern, mLang);
						bottomText = task.GetTaskFieldText(barStyleGanttChartEx.Bar_Bottom, mDatePattern, mLang);
					}
					else
					{
						leftText = task.GetTaskFieldText(item.Bar_Left, mDatePattern, mLang);
						rightText = task.GetTaskFieldText(item.Bar_Right, mDatePattern, mLang);
						topText = task.GetTaskFieldText(item.Bar_Top, mDatePattern, mLang);
						bottomText = task.GetTaskFieldText(item.Bar_Bottom, mDatePattern, mLang);
					}
					int labelWidth = 0;
					if (leftText != "")
					{
						// The left label plus a 15-pixel gap extends the bar to the left; the
						// right side below uses a 10-pixel gap instead.
						labelWidth = (int)g.MeasureString(leftText, ConvertMPP.Font(leftStyle.CellFont)).Width;
						labelWidth += 15;
					}
					// Example: x is 100 and the label is 35 wide, plus 15 gives 50; over units of
					// 10 that is unit 5, minus one unit gives 4. Since 4 is above -1, Width stays
					// unchanged.
					int leftUnit = (int)((x - labelWidth) / mUnitSize) - 1;
					if (leftUnit < result.Width)
					{
						result.Width = leftUnit;
					}
					labelWidth = 0;
					if (rightText != "")
					{
						labelWidth = (int)g.MeasureString(rightText, ConvertMPP.Font(rightStyle.CellFont)).Width;
						labelWidth += 10;
					}
					// The value is truncated, then one unit is added: y is 120 and a 20-wide label
					// with its gap is 30, so 150 over units of 10 gives 15, plus 1 is 16.
					int rightUnit = (int)((y + (double)labelWidth) / mUnitSize) + 1;
					if (rightUnit > result.Height)
					{
						result.Height = rightUnit;
					}
				}
				break;
			case ScreenTypes.Sheet:
				break;
			}
			return result;
		}

		/// <summary>
		/// Finds where the task's bar begins, using the first bar style in mRow that applies to the
		/// task and runs from the task start to its start or finish. Returns false with a zero
		/// point when no style qualifies, including collapsed summary tasks whose rollups are
		/// hidden.
		/// </summary>
		public static bool GetTaskStartPoint(ValdeTra.Mpp.Task task, ValdeTra.Mpp.MPPFile mFile, ViewData mView, float mWidth, PointF mOffset, int mRow, float mUnitSize, Point Zoom, out PointF mOffsetRet)
		{
			bool result = false;
			mOffsetRet = default(PointF);
			foreach (BarStyleGanttChart barStyle in mView.BarStyles)
			{
				if (barStyle.Style_Row == mRow)
				{
					if (!ValdeTra.Mpp.Task.CheckStyleGantt(task, barStyle.Style_ShowForTasks, barStyle.Style_HideForTasks))
					{
						continue;
					}
					if (barStyle.Style_From != Column.TASK_START || (barStyle.Style_To != Column.TASK_START && barStyle.Style_To != Column.TASK_FINISH))
					{
						continue;
					}
					if (mView.GLayout.AlwaysRollup && mView.GLayout.HideRollup && task.Summary.Bool && task.Collapsed)
					{
						continue;
					}
					double startX = 0.0;
					// Milestones stay at the row offset. Other tasks move right by their
					// MetricStart value for the view's progress-line relation, multiplied by
					// mWidth.
					if (!task.Milestone.Bool)
					{
						startX = task.ProgressLineStart.MetricStart(mView.ProgressLines.ProgressLinesRelationTo.Value) * (double)mWidth;
					}
					if (mView.GLayout.RoundBars && mView.Timescale.BottomTier.Units >= TimescaleUnit.Day && task.Start.Date.Hour == mFile.DateTimeSettings.DefaultStartTimeAsDate.Hour && task.Start.Date.Minute == mFile.DateTimeSettings.DefaultStartTimeAsDate.Minute)
					{
						// Dividing by the unit size and multiplying back does not truncate,
						// because the arithmetic is done in doubles, so startX is unchanged.
						startX = startX / (double)mUnitSize * (double)mUnitSize;
					}
					mOffsetRet.X = mOffset.X + (float)startX;
					// Y is the row offset plus half the bar height scaled by the zoom percentage:
					// BarHeight 12 at Zoom.Y 150 gives 12 * 150 / 100 / 2 = 9 pixels.
					mOffsetRet.Y = mOffset.Y + mView.GLayout.BarHeight * (float)Zoom.Y / 100f / 2f;
					result = true;
					// Only the first qualifying style decides the point.
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Flat variant that forwards to the full DrawBar with the 3D effect off.
		/// </summary>
		public static void DrawBar(ValdeTra.Mpp.Task task, Graphics g, ValdeTra.Mpp.MPPFile mFile, bool isPrinting, ViewData mView, SizeF mSize, PointF mOffset, int mDatePattern, int mRow, bool mShowDeadline, float mUnitSize, bool mDrawText, Point zoom)
		{
			DrawBar(task, g, mFile, isPrinting, mView, mSize, mOffset, mDatePattern, mRow, mShowDeadline, mUnitSize, mDrawText, _3DEffect: false, zoom);
		}

		/// <summary>
		/// Same as DrawBar but with the 3D bar shapes used in Gantt views.
		/// </summary>
		public static void DrawBar3D(ValdeTra.Mpp.Task task, Graphics g, ValdeTra.Mpp.MPPFile mFile, bool isPrinting, ViewData mView, SizeF mSize, PointF mOffset, int mDatePattern, int mRow, bool mShowDeadline, float mUnitSize, bool mDrawText, Point zoom)
		{
			DrawBar(task, g, mFile, isPrinting, mView, mSize, mOffset, mDatePattern, mRow, mShowDeadline, mUnitSize, mDrawText, _3DEffect: true, zoom);
		}

		/// <summary>
		/// Draws the bars of one bar row of a task. In a Gantt chart every bar style of the row
		/// that applies to the task is drawn from its from and to fields, with the task's own bar
		/// format taking the place of the style's shapes, colours and texts, and the texts around
		/// it when mDrawText is set. The team planner draws the task's planner bar, and the
		/// timeline one timeline bar in the task's text style. The drawn span is kept on the task
		/// for hit tests.
		/// </summary>
		public static void DrawBar(ValdeTra.Mpp.Task task, Graphics g, ValdeTra.Mpp.MPPFile mFile, bool isPrinting, ViewData mView, SizeF mSize, PointF mOffset, int mDatePattern, int mRow, bool mShowDeadline, float mUnitSize, bool mDrawText, bool _3DEffect, Point zoom)
		{
			// && binds tighter than ||, so missing bar styles stop drawing only outside the
			// timeline, because the timeline builds its style from the task's text style instead.
			if (task.IsNull || mView == null || mView.BarStyles == null && mView.ScreenType != ScreenTypes.TIMELINE)
			{
				return;
			}
			double x, y;
			// The offset is stored on the task in whole pixels, truncated from mOffset.
			MPPPoint drawOffset = ConvertMPP.MPPPoint(new Point((int)mOffset.X, (int)mOffset.Y));
			switch (mView.ScreenType)
			{
			case ScreenTypes.TIMELINE:
			{
				// The timeline span always comes from the task's start and finish dates; if there
				// is no span, nothing is drawn.
				if (!task.SetDrawStartFinish(out x, out y, task.Start.Date, task.Finish.Date, mSize.Width, mView))
				{
					return;
				}
				TextStyleEx textStyle = task.GetTextStyle(mView, 65535);
				BarStyleTimeline style = new BarStyleTimeline
				{
					Fill_Color = textStyle.backColor,
					Text_Color = textStyle.color,
					Percent_Fill_Color = textStyle.darkBackColor,
					FontName = textStyle.FontName,
					FontSize = textStyle.FontSize,
					IsBold = textStyle.Bold,
					IsItalic = textStyle.Italic,
					IsUnderline = textStyle.Underline,
					IsStrikeout = textStyle.Strike
				};
				bool milestone = task.Milestone.Bool;
				task.DrawStart = (int)x;
				task.DrawFinish = (int)y;
				task.DrawOffset = drawOffset;
				task.DrawHeight = (int)mSize.Height;
				// Milestones show only their start date; other tasks show "start - finish" in
				// short date form.
				string dates = milestone ? task.Start.ToShortDateString() : task.Start.ToShortDateString() + " - " + task.Finish.ToShortDateString();
				DrawShape.ScreenTimeline.Bar(g, style, task.TimelineOffset, (int)x, (int)y, mOffset, (int)mSize.Height, mSize.Width, task.Name, dates,
					true, true, task.DrawBorders, mDrawText, milestone, task.PercentComplete.Percent, isPrinting);
				break;
			}
			case ScreenTypes.TEAM_PLANNER:
			{
				// When several styles apply, the last one seen wins: barTwo takes the last style
				// of type 2, and bar takes the last style of any other type.
				BarStyleTeamPlanner bar = null;
				BarStyleTeamPlanner barTwo = null;
				foreach (object item in mView.BarStyles)
				{
					BarStyleTeamPlanner b = item as BarStyleTeamPlanner;
					if (b == null || !CheckStyleTeamPlanner(task, b.Bar_Type))
					{
						continue;
					}
					if (b.Bar_Type != 2)
						bar = b;
					else
						barTwo = b;
				}
				// Without an applying main style, or without a span, nothing is drawn, not even
				// the worked part.
				if (bar == null || !task.SetDrawStartFinish(out x, out y, task.Start.Date, task.Finish.Date, mSize.Width, mView))
				{
					return;
				}
				task.SetDrawProps((int)x, (int)y, drawOffset, (int)mSize.Height, false);
				// The main bar is painted first and the worked part over it. The main bar is then
				// painted again with one flag changed and mDrawText passed, so any text comes from
				// that last call.
				DrawShape.ScreenTeamPlanner.Bar(g, bar.Fill_Color, bar.Border_Color, (float)x, (float)y, mOffset, mSize.Height, mSize.Width, task.Name, true, true, true, false, zoom);
				double x2, y2;
				// The completed part runs from the start to the date the work stopped at.
				if (barTwo != null && task.SetDrawStartFinish(out x2, out y2, task.Start.Date, task.Stop.Date, mSize.Width, mView) && y2 > 0)
				{
					DrawShape.ScreenTeamPlanner.Bar(g, barTwo.Fill_Color, barTwo.Border_Color, (float)x2, (float)y2, mOffset, mSize.Height, mSize.Width, task.Name, true, true, true, false, zoom);
				}
				DrawShape.ScreenTeamPlanner.Bar(g, bar.Fill_Color, bar.Border_Color, (float)x, (float)y, mOffset, mSize.Height, mSize.Width, task.Name, true, true, false, mDrawText, zoom);
				break;
			}
			default:
			{
				TextStyle[] textStyles = mView.TextStyles;
				Format format = (Format)task.Styles[mView.Name];
				Lang lang = mFile.Lang;
				foreach (object item in mView.BarStyles)
				{
					BarStyleGanttChart style = item as BarStyleGanttChart;
					if (style == null || style.Style_Row != mRow)
					{
						continue;
					}
					if (!ValdeTra.Mpp.Task.CheckStyleGantt(task, style.Style_ShowForTasks, style.Style_HideForTasks))
					{
						continue;
					}
					// Collapsed summary tasks draw no bars when the layout both always rolls up
					// and hides rollups.
					if (mView.GLayout.AlwaysRollup && mView.GLayout.HideRollup && task.Summary.Bool && task.Collapsed)
					{
						continue;
					}
					// Bar type 2 is the dotted gap of a split task.
					if (style.Bar_Type == 2 && !mView.GLayout.ShowSplit)
					{
						continue;
					}
					if (!ValdeTra.Mpp.Task.SetDrawStartFinish(task, out x, out y, style.Style_From, style.Style_To, mSize.Width, mShowDeadline))
					{
						continue;
					}
					// The first non-null format entry with this bar type overrides every shape,
					// colour and text field below.
					BarStyleGanttChartEx custom = null;
					if (format != null && format.HasBarStyles)
					{
						foreach (BarStyleGanttChartEx barStyle in format.BarStyles)
						{
							if (barStyle != null && barStyle.Bar_Type == style.Bar_Type)
							{
								custom = barStyle;
								break;
							}
						}
					}
					int startShape = custom != null ? custom.Start_Shape : style.Start_Shape;
					int startType = custom != null ? custom.Start_Type : style.Start_Type;
					int startColor = custom != null ? custom.Start_Color : style.Start_Color;
					int middleShape = custom != null ? custom.Middle_Shape : style.Middle_Shape;
					int middlePattern = custom != null ? custom.Middle_Pattern : style.Middle_Pattern;
					int middleColor = custom != null ? custom.Middle_Color : style.Middle_Color;
					int endShape = custom != null ? custom.End_Shape : style.End_Shape;
					int endType = custom != null ? custom.End_Type : style.End_Type;
					int endColor = custom != null ? custom.End_Color : style.End_Color;
					bool isRGB = custom != null ? custom.Color_RGB : style.Color_RGB;
					// Bars drawn from the task start break at the task's splits, those from the
					// baseline start at the baseline's.
					double[] splits = null;
					if (style.Style_From == Column.TASK_START)
						splits = task.Metrics.Splits;
					else if (style.Style_From == Column.TASK_BASELINE_START || style.Style_From == Column.TASK_BASELINE_ESTIMATED_START)
						splits = task.Metrics.BaselineSplits;
					if (_3DEffect)
					{
						DrawShape.ScreenGantt.BarS3D(g, startShape, startType, startColor, middleShape, middlePattern, middleColor, endShape, endType, endColor,
							(float)x, (float)y, mOffset, mSize.Height, splits, false, mSize.Width, mView.GLayout.ShowSplit, isRGB, zoom);
					}
					else
					{
						DrawShape.ScreenGantt.BarS(g, startShape, startType, startColor, middleShape, middlePattern, middleColor, endShape, endType, endColor,
							(float)x, (float)y, mOffset, mSize.Height, splits, false, mSize.Width, mView.GLayout.ShowSplit, isRGB, zoom);
					}
					// The last argument flags a zero-length bar that still has a start or end
					// shape.
					task.SetDrawProps((int)x, (int)y, drawOffset, (int)mSize.Height, x == y && (startShape != 0 || endShape != 0));
					// With mDrawText off, the span is still recorded but the texts and their
					// widths are skipped.
					if (!mDrawText)
					{
						continue;
					}
					// Text styles 8 to 12 are the bar texts: left, right, top, bottom and inside.
					string left = task.GetTaskFieldText(custom != null ? custom.Bar_Left : style.Bar_Left, mDatePattern, lang);
					string right = task.GetTaskFieldText(custom != null ? custom.Bar_Right : style.Bar_Right, mDatePattern, lang);
					string top = task.GetTaskFieldText(custom != null ? custom.Bar_Top : style.Bar_Top, mDatePattern, lang);
					string bottom = task.GetTaskFieldText(custom != null ? custom.Bar_Bottom : style.Bar_Bottom, mDatePattern, lang);
					string inside = task.GetTaskFieldText(custom != null ? custom.Bar_Inside : style.Bar_Inside, mDatePattern, lang);
					DrawShape.ScreenGantt.Text(mView, g,
						left, ConvertMPP.Font(textStyles[8].CellFont), ConvertMPP.Color(textStyles[8].CellColor),
						inside, ConvertMPP.Font(textStyles[12].CellFont), ConvertMPP.Color(textStyles[12].CellColor),
						right, ConvertMPP.Font(textStyles[9].CellFont), ConvertMPP.Color(textStyles[9].CellColor),
						top, ConvertMPP.Font(textStyles[10].CellFont), ConvertMPP.Color(textStyles[10].CellColor),
						bottom, ConvertMPP.Font(textStyles[11].CellFont), ConvertMPP.Color(textStyles[11].CellColor),
						(int)x, (int)y, mOffset, (int)mSize.Height, out float leftWidth, out float rightWidth, isPrinting, zoom);
					// The widths only grow, so across rows and styles the task keeps the widest
					// left and right texts drawn.
					task.LeftBarTextLength = Math.Max(task.LeftBarTextLength, (int)leftWidth);
					task.RightBarTextLength = Math.Max(task.RightBarTextLength, (int)rightWidth);
				}
				break;
			}
			}
		}

		/// <summary>
		/// Whether team planner bar type mType applies to the task: type 2 is the worked part,
		/// 3 the overallocation (never a task bar), 4 external tasks, 5 tasks in the past of the
		/// status date, 6 manually and 7 automatically scheduled tasks; other types always apply.
		/// </summary>
		private static bool CheckStyleTeamPlanner(ValdeTra.Mpp.Task task, long mType)
		{
			// An unset status date, DateTime.MinValue, falls back to today for type 5.
			DateTime statusDate = task.ParentFile.ProjectHeader.StatusDate != DateTime.MinValue ? task.ParentFile.ProjectHeader.StatusDate : DateTime.Today;
			switch (mType)
			{
			case 2:
				return task.ActualWork != null && task.ActualWork.Work != 0;
			case 3:
				return false;
			case 4:
				// A null external-task field counts as applying.
				return task.ExternalTask == null || task.ExternalTask.Bool;
			case 5:
				// A task with no stop date counts as being in the past once its start is before
				// the status date.
				return task.Start.Date < statusDate && (task.Stop.Date == DateTime.MinValue || task.Stop.Date < statusDate);
			case 6:
				return task.TaskMode != null && task.TaskMode.TaskMode != MPPTaskModeEnum.AUTO_SCHEDULED;
			case 7:
				return task.TaskMode == null || task.TaskMode.TaskMode == MPPTaskModeEnum.AUTO_SCHEDULED;
			}
			return true;
		}

		/// <summary>
		/// Same as ComputeBarTextLength, but bar positions are worked out with mShowDeadline false,
		/// and no override font is given.
		/// </summary>
		public static void ComputeBarTextLengthND(ValdeTra.Mpp.Task task, ValdeTra.Mpp.MPPFile mFile, Graphics g, SizeF mSize, int mDatePattern, string mView, Lang mLang, Point Zoom)
		{
			ComputeBarTextLength(task, mFile, g, mSize, mDatePattern, mView, mShowDeadline: false, mLang, Zoom, null);
		}

		public static void ComputeBarTextLength(ValdeTra.Mpp.Task task, ValdeTra.Mpp.MPPFile mFile, Graphics g, SizeF mSize, int mDatePattern, string mView, Lang mLang, Point Zoom)
		{
			ComputeBarTextLength(task, mFile, g, mSize, mDatePattern, mView, mShowDeadline: true, mLang, Zoom, null);
		}

		/// <summary>
		/// Stores on the task how far, in pixels, its bar texts and slack reach left and right of
		/// its Gantt bars. A value of -1 marks a side as not yet measured; once both sides are set
		/// the call returns at once, so they must be reset to -1 to force a new measurement. Any
		/// failure is rethrown as a plain Exception that keeps only the message, prefixed with the
		/// place it happened.
		/// </summary>
		public static void ComputeBarTextLength(ValdeTra.Mpp.Task task, ValdeTra.Mpp.MPPFile mFile, Graphics g, SizeF mSize, int mDatePattern, string mView, bool mShowDeadline, Lang mLang, Point Zoom, AlveTra.PseudoDrawing.Font font)
		{
			if (task.LeftBarTextLength != -1 && task.RightBarTextLength != -1)
			{
				return;
			}
			try
			{
				ArrayList barStyles = mFile.Views[mView].BarStyles;
				TextStyle[] textStyles = mFile.Views[mView].TextStyles;
				Format format = (Format)task.Styles[mView];
				double x = 0.0;
				double y = 0.0;
				foreach (BarStyleGanttChart barStyle in barStyles)
				{
					if (!ValdeTra.Mpp.Task.CheckStyleGantt(task, barStyle.Style_ShowForTasks, barStyle.Style_HideForTasks))
					{
						continue;
					}
					BarStyleGanttChartEx barStyleGanttChartEx = null;
					if (format != null && format.HasBarStyles)
					{
						foreach (BarStyleGanttChartEx customStyle in format.BarStyles)
						{
							if (customStyle.Bar_Type == barStyle.Bar_Type)
							{
								barStyleGanttChartEx = customStyle;
								break;
							}
						}
					}
					try
					{
						if (!ValdeTra.Mpp.Task.SetDrawStartFinish(task, out x, out y, barStyle.Style_From, barStyle.Style_To, mSize.Width, mShowDeadline))
						{
							continue;
						}
						string leftText = "";
						string rightText = "";
						string topText = "";
						string bottomText = "";
						TextStyle leftStyle = textStyles[8];
						TextStyle rightStyle = textStyles[9];
						TextStyle topStyle = textStyles[10];
						TextStyle bottomStyle = textStyles[11];
						if (barStyleGanttChartEx != null)
						{
							leftText = task.GetTaskFieldText(barStyleGanttChartEx.Bar_Left, mDatePattern, mLang);
							rightText = task.GetTaskFieldText(barStyleGanttChartEx.Bar_Right, mDatePattern, mLang);
							topText = task.GetTaskFieldText(barStyleGanttChartEx.Bar_Top, mDatePattern, mLang);
							bottomText = task.GetTaskFieldText(barStyleGanttChartEx.Bar_Bottom, mDatePattern, mLang);
						}
						else
						{
							leftText = task.GetTaskFieldText(barStyle.Bar_Left, mDatePattern, mLang);
							rightText = task.GetTaskFieldText(barStyle.Bar_Right, mDatePattern, mLang);
							topText = task.GetTaskFieldText(barStyle.Bar_Top, mDatePattern, mLang);
							bottomText = task.GetTaskFieldText(barStyle.Bar_Bottom, mDatePattern, mLang);
						}
						// When the row height differs from the view's minimum row height, one font
						// is built from the left text style scaled by their ratio; size 10 at
						// height 30 over 20 gives 15. Because it is stored in font, that font is
						// then used for every text of this style and of later styles.
						if (font == null && mSize.Height != (float)mFile.Views[mView].MinRowHeight)
						{
							font = new AlveTra.PseudoDrawing.Font(leftStyle.CellFont.Name, leftStyle.CellFont.Size * mSize.Height / (float)mFile.Views[mView].MinRowHeight, ConvertMPP.FontStyle(leftStyle.CellFont.Style), AlveTra.PseudoDrawing.GraphicsUnit.Point);
						}
						int barWidth = (int)(y - x);
						int topOverhang = 2 + (int)(1.03 * g.MeasureString(topText, font ?? ConvertMPP.Font(topStyle.CellFont)).Width);
						int bottomOverhang = 2 + (int)(1.03 * g.MeasureString(bottomText, font ?? ConvertMPP.Font(bottomStyle.CellFont)).Width);
						// Top and bottom texts are centred on the bar, so each side gets half of
						// what the text exceeds the bar by. A 100-pixel text measures 2 + 103 =
						// 105, and over a 45-pixel bar that is 30 per side. Texts narrower than
						// the bar give negative values, which lose to the side label terms below,
						// since those are at least 2.
						topOverhang = (topOverhang - barWidth) / 2;
						bottomOverhang = (bottomOverhang - barWidth) / 2;
						int centredOverhang = Math.Max(topOverhang, bottomOverhang);
						// Each side keeps the largest of its old value, the centred overhang, and
						// its own label width with 3 percent and 2 pixels added.
						task.LeftBarTextLength = Math.Max(task.LeftBarTextLength, Math.Max(centredOverhang, 2 + (int)(1.03 * g.MeasureString(leftText, font ?? ConvertMPP.Font(leftStyle.CellFont)).Width)));
						task.RightBarTextLength = Math.Max(task.RightBarTextLength, Math.Max(centredOverhang, 2 + (int)(1.03 * g.MeasureString(rightText, font ?? ConvertMPP.Font(rightStyle.CellFont)).Width)));
						// Negative total slack widens the left side and any other slack widens the
						// right, by the whole-number slack times the truncated mSize.Width. For
						// example, slack -2 with width 20 gives 40 on the left.
						if (task.TotalSlack.Duration < 0m)
						{
							task.LeftBarTextLength = Math.Max(task.LeftBarTextLength, (int)task.TotalSlack.Duration * -1 * (int)mSize.Width);
						}
						else
						{
							task.RightBarTextLength = Math.Max(task.RightBarTextLength, (int)task.TotalSlack.Duration * (int)mSize.Width);
						}
						// Positive free slack can widen the right side further, in the same units.
						if (task.FreeSlack != null && task.FreeSlack.Duration > 0m)
						{
							task.RightBarTextLength = Math.Max(task.RightBarTextLength, (int)task.FreeSlack.Duration * (int)mSize.Width);
						}
					}
					catch (Exception ex)
					{
						throw new Exception("SetDrawStartFinish: " + ex.Message);
					}
				}
			}
			catch (Exception ex2)
			{
				throw new Exception("Task.ComputeBarTextLength: " + ex2.Message);
			}
			// Only the right side is capped, at 300, after all styles are measured; the left side
			// has no limit.
			if (task.RightBarTextLength > 300)
			{
				task.RightBarTextLength = 300;
			}
		}
	}
}
