/*
 * Builds and paints a task usage grid, with one row per task and, under each task, one row per
 * sorted resource assignment that passes the view's AutoFilter and has a resource. It has one
 * column per bottom-tier timescale unit, and each cell is shaded by whether its unit is working
 * time and labelled with the amount taken from TUCachedColumns. The constructor resolves a
 * timescale, aligns mStart/mFinish to it, creates the header and background drawers and the cache,
 * and then builds the row list TUInfoCol. Draw refreshes the column width and delegates to
 * DrawTasksUsage, which walks rows from the vertical scroll index. The expand/collapse methods
 * change row visibility and offsets. The zoom and timescale-change methods rebuild the cache,
 * recompute the date range, reset the scroll bar through SetHorizontal and invalidate both panels.
 */
using System;
using System.Collections.Generic;

using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra.Gantt_Chart;

using AlveTra.PseudoDrawing;
using Velvario.HPV_Solo;

using AlveTra.PseudoInteractions;

using AlveTra.Screens;

namespace Velvario.HPV_Solo.Screens.Task_Usage
{
	/// <summary>
	/// Holds all per-screen state for the usage grid; Dispose disposes the cache and empties the
	/// row list, and the other members stay set.
	/// </summary>
	public class TaskUsageGen : System.IDisposable
	{
		string Name = "TaskUsageGen";
		public AlveTra.Screens.ScreenControl Screen;

		bool IsUserDate = false;
		public AlveTra.Gantt_Chart.DrawHeader mHeader;
		public Timescale mTimescale;
		public AlveTra.PseudoInteractions.PanelDB panelHeader;
		public PanelTaskUsage panelUsage;

		/// <summary>
		/// Copied from the file in the constructor and passed to the header drawer as the project's
		/// span.
		/// </summary>
		public System.DateTime mEarliestStart, mProjectFinish;
		/// <summary>
		/// First date shown in the header; the hScroll setter moves it by whole units, and every
		/// zoom path resets it to mStart.
		/// </summary>
		public System.DateTime Date;
		/// <summary>
		/// Column range: mStart is the file's earliest start aligned to the bottom tier's units and
		/// count, and mFinish is derived from mStart and the project finish; DrawTasksUsage starts
		/// its first column at mStart.
		/// </summary>
		public System.DateTime mStart, mFinish;
		public ArrayList mCalendars = null;
		public int mProjectCalendar = 0;
		public int ZoomX = 100;
		public AlveTra.Gantt_Chart.DrawBackground mBackground; // = null;

		/// <summary>
		/// Source of the per-cell durations; every path that changes units or range disposes the
		/// old instance before creating a new one for the same file and screen.
		/// </summary>
		public TUCachedColumns Cache;

		private AlveTra.PseudoDrawing.SolidBrush lettersColor = new SolidBrush(Color.Black);
		private AlveTra.PseudoDrawing.Font font = new AlveTra.PseudoDrawing.Font("Arial", 8);
		private AlveTra.PseudoDrawing.SolidBrush inactiveColor = new AlveTra.PseudoDrawing.SolidBrush(Color.DimGray);
		private AlveTra.PseudoDrawing.Font inactiveFont = new AlveTra.PseudoDrawing.Font("Arial", 8, FontStyle.Strikeout);
		public ValdeTra.Mpp.MPPFile mFile = null;
		public ViewData mView = null;

		public System.DateTime startDate; //Earliest Date from Complete MSP file
		public System.DateTime endDate; //Latest Date From Complete MSP file

		/// <summary>
		/// Number of leading entries of Screen.AllTasks skipped when rows are built: 1 when the
		/// project summary is hidden and the first task has UniqueID 0, otherwise 0.
		/// </summary>
		private int mppNumDiff;
		public UnitUsage unit; //Save the Units to be represented in the View
		private System.DateTime hDate;
		public AlveTra.PseudoInteractions.HScrollBarAdv hScrollBar;
		public int gWidth = 0;
		/// <summary>
		/// Flat list of rows in display order; both the drawing and the expand/collapse methods
		/// index into it.
		/// </summary>
		public TaskUsageInfoCollection TUInfoCol;
		public int prevLine = -1;
		/// <summary>
		/// True while the constructor builds rows; Expand(int, int) returns at once while it is
		/// set.
		/// </summary>
		public bool firstTime = true;
		AlveTra.PseudoDrawing.Point pBackPoint; //Scroll Start Point
		/// <summary>
		/// Index into TUInfoCol of the highlighted row, or -1 for none.
		/// </summary>
		private int _Highlight = -1;
		public Zoom zoom;
		private int m_hScroll = 0;
		/// <summary>
		/// Horizontal scroll position in bottom-tier steps; the setter moves Date by the difference
		/// and recomputes pixelStart from unit.width.
		/// </summary>
		public int hScroll
		{
			get
			{
				return m_hScroll;
			}
			set
			{
				// Without a timescale the setter returns before storing the value, so the position
				// stays unchanged.
				if ( mTimescale == null ) return;

				// The difference is taken against the old value before it is overwritten; e.g.
				// going from 3 to 5 with a tier Count of 2 adds 4 units to Date.
				int units = (value - m_hScroll) * mTimescale.BottomTier.Count;

				Date = AlveTra.Gantt_Chart.GanttUnit.AddUnit( Date, mTimescale.BottomTier.Units, units );
				m_hScroll = value;
				if ( panelHeader != null && panelHeader.mDraw != null )
				{
					panelHeader.mDraw.SetDate( Date );
					panelHeader.Invalidate( true );
				}

				m_hScroll = value;
				pixelStart = m_hScroll * unit.width;

			}
		}
		public int vScroll = 0;
		/// <summary>
		/// After construction this holds the built row count minus mppNumDiff; Collapse and
		/// Expand(int, int) then subtract or add the rows they hide or show.
		/// </summary>
		public int numberVisibleTasks = 30; //Number of Tasks visible In Usage View

		///  <summary>
		/// New variable for case of Split
		/// </summary>
		private int pXOffset = 0;//XOffset
		private int pixelStart = 0;//pixel value new based on unit.width
		AlveTra.PseudoDrawing.PointF hPoint = new AlveTra.PseudoDrawing.PointF( 0, 0 );
		public AlveTra.Screens.ScreenControl ScreenControlParent;

		/// <summary>
		/// Host-supplied dialog; Zoom treats a null result or int.MinValue as cancel, and any other
		/// value as the unit offset for AfterShowZoom.
		/// </summary>
		public System.Func<Timescale, MPPDatePattern, ArrayList, System.DateTime, System.DateTime, int, bool, int> ShowZoomDialog;

		/// <summary>
		/// Every step runs inside one try, so after an exception the later members stay null; Draw
		/// and DrawTasksUsage check for those nulls before painting.
		/// </summary>
		public TaskUsageGen( MPPFile mFile_ref, ViewData _View, PanelTaskUsage panelTaskUsageGen, PanelDB panelHeader, AlveTra.Screens.ScreenControl _Screen )
		{
			Screen = _Screen;
			panelUsage = panelTaskUsageGen;
			this.panelHeader = panelHeader;
			try
			{
				mFile = mFile_ref;
				// With no file, only a one-month date range starting today is set, and no
				// timescale, cache or rows are created.
				if ( mFile == null )
				{
					startDate = System.DateTime.Today;
					endDate = System.DateTime.Today.AddMonths( 1 );
				}
				else
				{
					mView = _View;
					if ( _View != null )
					{
						mEarliestStart = mFile.EarliestStart;
                        mProjectFinish = mFile.ProjectHeader.FinishDate;
						// The lower pane of a split screen uses the view's LowerTimescale; the
						// upper pane uses its main Timescale.
						mTimescale = (Screen.IsLower) ? _View.LowerTimescale : _View.Timescale;

						// If the view has no timescale, the first Gantt view in the file that has
						// one is used; its Clone() result is installed on the active view and used
						// here.
						if ( mTimescale == null )
						{
							ViewData gantt = null;
							foreach (ViewData v in mFile.Views.Values)
							{
								if ( v != null && v.Timescale != null && v.ScreenType == ScreenTypes.Gantt )
								{
									gantt = v;
									break;
								}
							}

							if ( gantt == null ) throw new System.Exception( "can't find gantt view" );
							mTimescale = gantt.Timescale;
							if ( mTimescale == null ) throw new System.Exception( "null timescale" );

							mTimescale = (Timescale)mTimescale.Clone();
							AlveTra.Global.app.activeView.View.Timescale = mTimescale;
						}
		

						// When Show equals 1, the middle tier becomes the bottom tier, so the
						// columns then follow the middle tier's units and count.
						if ( mTimescale.Show == 1 )
						{
							mTimescale.BottomTier = mTimescale.MiddleTier;
						}

						mTimescale.MinSize = Timescale.USAGE_DEFAULT_SIZE;
						// The start is aligned to the bottom tier's units, year start month, week
						// start and count; the finish is computed from that aligned start, so both
						// share the same column grid.
						mStart = GanttUnit.SetStartCount( mEarliestStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count );
						mFinish = GanttUnit.SetFinishCount( mStart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count );

						Date = mStart;
						mCalendars = mFile.BaseCalendars;
						mProjectCalendar = mFile.GetProjectCalendar().UniqueID;
                        mHeader = new DrawHeader(_View, mTimescale, Date, mEarliestStart, mProjectFinish, mFile.DatePattern, panelHeader);
                        mBackground = new DrawBackground(_View, mTimescale, mStart, mFile.EarliestStart, mFile.ProjectHeader.FinishDate, mFile.DatePattern, (Panel)panelUsage);
						mBackground.SetDate( Date );

						ScreenControlParent = _Screen;
					}
					if ( Cache != null ) Cache.Dispose();
					Cache = new TUCachedColumns( mFile, Screen );

					startDate = mFile.EarliestStart;
					// Only the date part is kept for startDate and endDate.
					startDate = new System.DateTime( startDate.Year, startDate.Month, startDate.Day ); //Clears off time to just
					endDate = mFile.ProjectHeader.FinishDate;
					endDate = new System.DateTime( endDate.Year, endDate.Month, endDate.Day ); //Clears off time to jus
					endDate.AddDays( 1 );

					// The skip of one leading row applies only when the summary task is hidden and
					// the first task really is UniqueID 0; otherwise every task gets a row.
					if ( Screen.AllTasks.Count > 0 )
					{
						if ( mFile.ProjectHeader.ShowProjectSummaryTask )
						{
							mppNumDiff = 0;
						}
						else
						{
							if ( ( (Task)Screen.AllTasks[0] ).UniqueID == 0 )
								mppNumDiff = 1; //skip first sum task
							else
								mppNumDiff = 0;
						}
					}
				}
				if ( mFile != null )
				{
					firstTime = true;
					numberVisibleTasks = 0 - mppNumDiff;
					hDate = new System.DateTime( startDate.Ticks ); //HDate is the earliest date detected from complete MSP file
					// The unit object supplies the row height used for row offsets and the column
					// width used by the scrolling code.
					unit = new UnitUsage( mFile, startDate, true ); //This will set the No of Weeks and MinPerUnits
					zoom = new Zoom( unit );

					pBackPoint = new AlveTra.PseudoDrawing.Point( 0, 0 );


					if ( mFile != null )
					{
						// Rows are built while firstTime is still true, and the flag is cleared
						// afterwards so that later Expand(int, int) calls take effect.
						GenerateTasksUsageInfo( panelTaskUsageGen, true );
						firstTime = false;
					}
				}
			}
			catch ( System.Exception ex )
			{
			}
		}

		/// <summary>
		/// Paints the whole usage panel on a white background using the current scroll state. It
		/// returns early when the file, timescale, row list, cache or unit object is missing. The
		/// grid is drawn at 100% zoom from the panel origin, and vScroll serves as the first row
		/// index.
		/// </summary>
		public void Draw( AlveTra.PseudoDrawing.Graphics g )
		{

			try
			{

				g.Clear( Color.White );
				if ( mFile == null || mTimescale == null || TUInfoCol == null || Cache == null ) return;
				if ( unit == null )
					return;
				// The unit width is recomputed before every draw so that pixelStart and GetHSteps
				// use the current timescale; the flag argument is true when the bottom and middle
				// tiers have the same units and count.
				unit.width = (int)AlveTra.Gantt_Chart.GanttUnit.GetStep( mTimescale, mFile.DatePattern, mTimescale.BottomTier.Units, mTimescale.Size, mTimescale.BottomTier.Count, ( mTimescale.BottomTier.Units == mTimescale.MiddleTier.Units && mTimescale.BottomTier.Count == mTimescale.MiddleTier.Count ), 100);

				if ( mFile != null )
				{
					DrawTasksUsage( g, hPoint, mStart, mFinish, panelUsage.Width, panelUsage.Height, vScroll, 100, 100, false );
				}
			}
			catch ( System.Exception e )
			{
			}
		}


		/// <summary>
		/// Paints rows from index taskStart downward and then a dotted grid over them. It returns
		/// true when no cell had a positive duration (or the state was incomplete), and false once
		/// any cell is labelled or an exception is caught. When printing, it stops at the last row
		/// or when another full row would not fit. On screen it keeps drawing until the bottom
		/// edge, and indices past the end get empty filler rows, so the grid fills the panel.
		/// </summary>
		public bool DrawTasksUsage( AlveTra.PseudoDrawing.Graphics g, PointF hPoint, System.DateTime mStart, System.DateTime mFinish, float hWidth, float hHeight, float taskStart, int ZoomX, int ZoomY, bool IsPrinting )
		{
			try
			{
                if ( mTimescale == null || TUInfoCol == null || Cache == null ) {
					return true;
				}

				// A zero minimum row height is replaced with 18 and written back to the view, so
				// later calls and the highlight invalidation see 18.
				if ( this.mView.MinRowHeight == 0 ) this.mView.MinRowHeight = 18;
                // Row height scales with ZoomY; e.g. 18 at ZoomY 50 gives 9.
                float defaultHeight = (int)mView.MinRowHeight * ZoomY / 100.0f;
				float y, x;
				// Lines and the one-pixel cell offset shrink only below 100% zoom, e.g. 0.5 at
				// ZoomY 50; at or above 100 they stay at 1.
				float thinScale = ZoomY >= 100 ? 1 : ZoomY / 100.0f;

				float height = defaultHeight;
				AlveTra.PseudoDrawing.StringFormat sf = new AlveTra.PseudoDrawing.StringFormat();
				sf.Alignment = AlveTra.PseudoDrawing.StringAlignment.Far;
				sf.Trimming = AlveTra.PseudoDrawing.StringTrimming.Character;
				sf.FormatFlags = AlveTra.PseudoDrawing.StringFormatFlags.NoWrap;

				float width = AlveTra.Gantt_Chart.GanttUnit.GetUnitSize( mTimescale, mFile.DatePattern, ZoomX, false, 50);

				AlveTra.PseudoDrawing.Pen pen = new AlveTra.PseudoDrawing.Pen( Color.Black, thinScale );
				pen.DashStyle = AlveTra.PseudoDrawing.DashStyle.Dot;

				ValdeTra.Mpp.MPXCalendar mCalendar = null;
				// The calendar is looked up by the timescale's Calendar id in the global file; if
				// it is not found, the project calendar is used and its id is written back to the
				// timescale, so later draws find it directly.
				if ( mTimescale != null && AlveTra.Global.app.mFile != null )
				{
					mCalendar = AlveTra.Global.app.mFile.getCalendarByUniqueID(mTimescale.Calendar);
				}

				if ( mCalendar == null )
				{
					mCalendar = AlveTra.Global.app.mFile.GetProjectCalendar();
					if ( mTimescale != null )
					{
						mTimescale.Calendar = mCalendar.UniqueID;
					}
				}

				AlveTra.PseudoDrawing.Font f = null;

				Color backgroundColor = Color.Black;
				Color textColor = Color.White;

				backgroundColor = AlveTra.TimescaleDialog.GetColor( mTimescale.Color, mTimescale.ColorRGB );
				// On platform 0 only, the exact colour (247, 247, 247) is swapped for (243, 243,
				// 243); every other colour is kept.
				if ( (int)AlveTra.Global.Platform == 0 )
				{
					if ( backgroundColor.R == 247 && backgroundColor.G == 247 && backgroundColor.B == 247 && backgroundColor.A == 255 )
						backgroundColor = AlveTra.PseudoDrawing.Color.FromArgb( 255, 243, 243, 243 );
				}

				bool isHatchBrush = false;
				// Cell brushes: a white cross hatch for assignment rows on working units, pale
				// yellow for task rows and filler rows on working units, the timescale pattern for
				// non-working units, and the system cell background for the highlighted row only.
				AlveTra.PseudoDrawing.Brush hBrush0 = new AlveTra.PseudoDrawing.HatchBrush( AlveTra.PseudoDrawing.HatchStyle.Cross, AlveTra.PseudoDrawing.Color.White, AlveTra.PseudoDrawing.Color.White );

				AlveTra.PseudoDrawing.Brush hBrush1 = new AlveTra.PseudoDrawing.Brush() { Color = AlveTra.PseudoDrawing.Color.FromArgb( 255, 245, 245, 205 ) };

				AlveTra.PseudoDrawing.Brush hBrush2 = AlveTra.Common.DrawShape.ScreenGantt.GetHatchBrush( mTimescale.Pattern, ref backgroundColor, ref textColor );
				AlveTra.PseudoDrawing.Brush hBrushNonWorking = new SolidBrush( AlveTra.PseudoDrawing.XPTheme.SystemColors_CellBackground );


				//Creating a hashtable to enhance performance...also takes into account faulty schedules

				Hashtable hashedDates = new Hashtable();
				bool result = true;
				AlveTra.PseudoDrawing.Brush choosenBrush;
				
                // Starts one row height above the top because each drawn row adds the height
                // before painting; on screen the rows also begin below the header panel.
                y = hPoint.Y - defaultHeight;
				if ( !IsPrinting )
				{
					y += panelHeader.Height + 1;                    
				}

				int widthOfColumns = 1, heightOfRows = 1;
				int dayStatus;
                int ts;
				AlveTra.RectangleF rectangle;

				// A negative scroll index is clamped to row 0.
				ts = System.Math.Max( 0, (int)taskStart );
				while ( IsPrinting ? ts < TUInfoCol.Count && y + 2f * defaultHeight <= hPoint.Y + hHeight : y < hPoint.Y + hHeight )
				{


					TaskUsageInfo usageInfo = ts >= TUInfoCol.Count ? null : TUInfoCol[ts];

					#region Set Visiblity

					// Hidden rows use up an index but do not move y, so the next visible row takes
					// their place.
					if ( usageInfo != null && !usageInfo.isVisible )
					{

					}
					else
#endregion
					{
						f = null;
						x = hPoint.X;
						y += defaultHeight;

						// Stores where the row was painted, so the HightlightedRow setter can
						// invalidate exactly that strip later.
						if ( usageInfo != null ) usageInfo.YCoordinateLastTimeDrawing = y;



						// heightOfRows starts at 1 and counts drawn rows, and it becomes 2 on the
						// first one, so widthOfColumns counts columns only while that first row is
						// painted.
						heightOfRows++;

						// A row outside the clip region skips its cells, but y has already
						// advanced, so the rows below keep their positions.
						if ( g.ClipBounds.IntersectsWith( new AlveTra.Rectangle( x, y, hWidth, hHeight ) ) )
						{

							// When printing, only columns that fit fully are drawn; on screen the
							// last column may extend past the right edge.
							for ( System.DateTime tUnit = mStart; IsPrinting ? x + width <= hPoint.X + hWidth : x < hPoint.X + hWidth; tUnit = AlveTra.Gantt_Chart.GanttUnit.AddUnit( tUnit, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count ) )
							{
								System.DateTime tUnitEnd = GanttUnit.AddUnit( tUnit, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count );

								MPXDuration duration = null;
								if ( usageInfo != null )
								{

									// Assignment rows ask the cache by their ResourceAssignment,
									// and task rows by the task object; filler rows keep a null
									// duration.
									duration = Cache.GetDuration( usageInfo.ResAssign != null ? (object)usageInfo.ResAssign : usageInfo.objUsage, tUnit, tUnitEnd );
								}

								// Each unit is tested with one second trimmed from each end, so a
								// range that only touches non-working time at its boundaries still
								// counts as working. Status 0 means working and 2 means
								// non-working; this method never stores 1, but case 1 shares the
								// working branch.
								if ( !hashedDates.Contains( tUnit ) )
								{
									//Not contained, so must calculate the day status
									dayStatus = mCalendar.isWorkingRange( tUnit.AddSeconds( 1 ), tUnitEnd.AddSeconds( -1 ) ) ? 0 : 2;

									hashedDates.Add( tUnit, dayStatus );
								}
								else
								{
									dayStatus = (int)hashedDates[tUnit];
								}

									switch ( dayStatus )
									{
										case 0:
											//Working Day
										case 1:
											choosenBrush = ( usageInfo != null && usageInfo.ResAssign != null ) ? hBrush0 : hBrush1;
											break;
										default:
											//Non-Working
											choosenBrush = hBrush2;
											break;
									}


								rectangle = new AlveTra.RectangleF( x - 1 * thinScale, y - 1 * thinScale, width, height );
								// The highlight brush replaces the status brush only for the
								// highlighted row index, only on screen, and only when the
								// ShowHighlight setting is on.
								g.FillRectangle( true && ts == HightlightedRow && !IsPrinting && AlveTra.Global.app.AppSettings.ShowHighlight ? hBrushNonWorking : choosenBrush, rectangle );

								// Only positive amounts are labelled, and any label makes the
								// method return false.
								if ( duration != null )
								if ( duration.Duration > 0.0 )
								{
									result = false;

									String stringValue;
									// A non-empty material label means the value is a plain number
									// formatted with the file's currency format; otherwise it is
									// multiplied by 60000 and shown as short work text in the app
									// language.
									if ( duration.ResourceMaterialLabel != string.Empty )
									{
										stringValue = ValdeTra.Mpp.MPPUtility.FormatNumber( (decimal)duration.Duration, mFile.CurrencyFormat );
									}
									else
									{
										stringValue = new MPPWork( mFile, duration.Duration * 60000, (Resource)null ).ToStringShort(AlveTra.Global.app.Lang);
									}

									// The font is resolved once per row. Inactive rows get the
									// strikeout font, which is stored on the row object. At other
									// zoom levels a scaled copy is made; e.g. size 8 at ZoomY 50
									// gives 4.
									if ( f == null )
									{
										if ( usageInfo.isInactive ) //We draw the font only once and cache it
										{
											usageInfo.font = inactiveFont;
										}

										f = usageInfo.font;
										//Handle Font Size for Zoom
										if ( ZoomY != 100 )
										{
											f = new AlveTra.PseudoDrawing.Font( usageInfo.font.Name, ( usageInfo.font.Size * ZoomY / 100 ), usageInfo.font.Style, GraphicsUnit.Point );
										}

									}

									g.DrawString( stringValue, f, usageInfo.isInactive ? inactiveColor : lettersColor, rectangle, sf );


								}

								x += width;
								if ( heightOfRows == 2 ) widthOfColumns++;
							}
						}

					}
					ts++;
				}



				//Drawing lines, columns sizes are missed and setted up here

				x = hPoint.X - 1 * thinScale;
				y = hPoint.Y - 1 * thinScale;

				if ( !IsPrinting )
				{
					y -= defaultHeight;
					y += panelHeader.Height + 1;
				}

				float fLineLen = ( y + defaultHeight * heightOfRows );
				float hLineLen = ( x + width * widthOfColumns );
				int i;
				for ( i = 0; i <= widthOfColumns; i++ )
				{
					g.DrawLine( pen, x, y, x, fLineLen );
					x += width;
				}

				// Horizontal lines always start one pixel left of the origin, whatever the zoom,
				// and run to the right end of the counted columns.
				x = hPoint.X - 1;
				for ( i = 0; i <= heightOfRows; i++ )
				{

					g.DrawLine( pen, x, y, hLineLen, y );
					y += defaultHeight;

				}
				return result;
			}
			catch ( System.Exception e )
			{
			}
			return false;

		}
		/// <summary>
		/// Scans the rows added so far from the end and returns the first task row whose task is
		/// the current task's parent in the active view; ParentItem is keyed by the view name. It
		/// returns null when nothing matches, when the list is empty, or on an exception.
		/// </summary>
		private TaskUsageInfo FindParent( TaskUsageInfo mCurrent, TaskUsageInfoCollection mList )
		{
			try
			{
				if ( mList.Count == 0 ) return null;

				for ( int i = mList.Count - 1; i >= 0; --i )
				{
					if ( mList[i].objUsage is Task )
					{
						if ( (Task)( (Task)mCurrent.objUsage ).ParentItem[AlveTra.Global.app.activeView.View.Name] == (Task)mList[i].objUsage )
						{
							return mList[i];
						}
					}
				}
			}
			catch ( System.Exception e )
			{
			}
			return null;
		}

		/// <summary>
		/// Rebuilds TUInfoCol from Screen.AllTasks, starting at mppNumDiff. Each task row is
		/// followed by its sorted assignment rows that pass the view's AutoFilter and have a
		/// resource. YOffset starts at twice the unit height and grows by one unit height per row,
		/// so with height h the first task row gets 3h. Outline levels come from the parent found
		/// by FindParent plus one, and assignment rows sit one level below their task and copy its
		/// inactive flag.
		/// </summary>
		private void GenerateTasksUsageInfo( PanelTaskUsage panel, bool first )
		{
			try
			{
				unit.hDate = mFile.EarliestStart;
				startDate = unit.hDate;
				TUInfoCol = new TaskUsageInfoCollection();

				int tempYOffset = 2 * unit.height;
				for ( int i = mppNumDiff; i < Screen.AllTasks.Count; i++ )
				{

					Task tempTask = (Task)Screen.AllTasks[i];
					numberVisibleTasks++;
					tempYOffset += unit.height;
					TaskUsageInfo tempTUTask = new TaskUsageInfo();
					tempTUTask.objUsage = tempTask;
					tempTUTask.YOffset = tempYOffset;
					tempTUTask.isResource = false;
					tempTUTask.font = font;
					tempTUTask.Parent = FindParent( tempTUTask, TUInfoCol );
					tempTUTask.isInactive = !tempTask.IsNull && !tempTask.Active.Bool;

					if ( tempTUTask.Parent != null ) tempTUTask.OutlineLevel = tempTUTask.Parent.OutlineLevel + 1;

					TUInfoCol.Add( tempTUTask );

					// If the task is a place holder, bail out
					if ( tempTask.IsNull ) continue;

					ArrayList sortedAssignments = tempTask.ResourceAssignmentsSorted();
					foreach ( ResourceAssignment rsAssignment in sortedAssignments )
					{
						if ( !mView.AutoFilter.Passes( rsAssignment, null ) ) continue;
						Resource tempRes = rsAssignment.Resource;
						if ( tempRes != null )
						{
							numberVisibleTasks++;
							System.DateTime tempStart = rsAssignment.Start.Date;
							System.DateTime tempFinish = rsAssignment.Finish.Date;

							System.DateTime startingDate = tempStart.Date;
							tempYOffset += unit.height;

							TaskUsageInfo tempTUResource = new TaskUsageInfo();
							tempTUResource.objUsage = tempRes;
							tempTUResource.font = font;
							tempTUResource.isResource = true;
							tempTUResource.YOffset = tempYOffset;
							tempTUResource.Parent = tempTUTask;
							tempTUResource.isInactive = tempTUTask.isInactive;
							tempTUResource.ResAssign = rsAssignment;
							tempTUResource.OutlineLevel = tempTUTask.OutlineLevel + 1;
							TUInfoCol.Add( tempTUResource );
						}
					}
				}
			}
			catch ( System.Exception e )
			{
			}
		}

		/// <summary>
		/// True when the next task in AllTasks is indented deeper; the last task never has
		/// children.
		/// </summary>
		private bool HasChilds( int index )
		{

			if ( index == Screen.AllTasks.Count - 1 )
				return false;
			else
				return ( (Task)Screen.AllTasks[index] ).OutlineLevel < ( (Task)Screen.AllTasks[index + 1] ).OutlineLevel;
		}

		/// <summary>
		/// The index is a visible-row position, converted by FindVisibleIndex, and count is clamped
		/// to the end of the list. The next count-1 rows are made visible, and every later row is
		/// renumbered in steps of 17 from the clicked row's offset.
		/// </summary>
		public void Expand1( int index, int count )
		{
			try
			{
				index = FindVisibleIndex( index );
				if ( index + count > TUInfoCol.Count )
					count = TUInfoCol.Count - index;
				int tempYOffSet = 34;
				tempYOffSet = TUInfoCol[index].YOffset;
				//Expand Child Nodes
				for ( int i = index + 1; i < index + count; i++ )
				{
					TUInfoCol[i].isVisible = true;
				}
				//Set YOffsets for further nodes
				for ( int i = index + 1; i < TUInfoCol.Count; i++ )
				{
					tempYOffSet += 17;
					TUInfoCol[i].YOffset = tempYOffSet;
				}
			}
			catch
			{
			}
		}

		/// <param name="index">Index of TUInfoCol User has clicked on</param>
		/// <param name="count"></param>
		public void Collapse1( int index, int count )
		{
			try
			{
				int originalVisibleIndex = index;

				index = FindVisibleIndex( index );
				if ( index + count > TUInfoCol.Count )
					count = TUInfoCol.Count - index;
				int tempYOffSet = 34;
				if ( originalVisibleIndex > 0 ) tempYOffSet = TUInfoCol[originalVisibleIndex - 1].YOffset;
				//Collapse Child Nodes
				for ( int i = index + 1; i < index + count; i++ )
				{
					TUInfoCol[i].isVisible = false;
				}

				tempYOffSet += 17;
				//Set YOffsets for further nodes
				if ( index + count < TUInfoCol.Count )
				{
					for ( int i = index + count; i < TUInfoCol.Count; i++ )
					{
						tempYOffSet += 17;
						TUInfoCol[i].YOffset = tempYOffSet;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Counter-based collapse of the count rows after the clicked row. Each row's
		/// levelCollapsed goes up by one; rows already hidden by an outer collapse (level above 1)
		/// are not counted again. For example, count 3 with one such row hides 2 new rows, shifts
		/// later offsets up by 34 and lowers numberVisibleTasks by 2.
		/// </summary>
		public void Collapse( int index, int count )
		{
			try
			{
				int i;
				int originalCount = count;
				index = FindVisibleIndex( index );
				if ( index + count > TUInfoCol.Count )
					count = TUInfoCol.Count - index;

				for ( i = index + 1; i <= index + count; i++ )
				{
					if ( i >= TUInfoCol.Count )
					{
						break;
					}
					TUInfoCol[i].levelCollapsed += 1;
					if ( TUInfoCol[i].levelCollapsed > 1 )
					{
						originalCount--;
					}
					TUInfoCol[i].isVisible = false;
				}

				for ( i = index + count + 1; i < TUInfoCol.Count; i++ )
				{
					TUInfoCol[i].YOffset = TUInfoCol[i].YOffset - originalCount * 17;
				}
				numberVisibleTasks -= originalCount;
			}
			catch ( System.Exception e )
			{
			}
		}

		/// <summary>
		/// Flag-based collapse: marks the row, and its task if it has one, as collapsed;
		/// SetVisibleItems then recomputes every row's visibility when SetVisible is true.
		/// </summary>
		public void Collapse( int index, bool SetVisible )
		{
			TaskUsageInfo tui = TUInfoCol[index];
			int outlinelvl = tui.OutlineLevel;
			tui.Collapsed = true;
			if ( tui.objUsage != null && tui.objUsage is Task ) ((Task)tui.objUsage).Collapsed = tui.Collapsed;
			if ( SetVisible ) SetVisibleItems();
		}
		public void Expand( int index, bool SetVisible )
		{
			TaskUsageInfo tui = TUInfoCol[index];
			int outlinelvl = tui.OutlineLevel;
			tui.Collapsed = false;
			if ( tui.objUsage != null && tui.objUsage is Task ) ((Task)tui.objUsage).Collapsed = tui.Collapsed;
			if ( SetVisible ) SetVisibleItems();
		}

		/// <summary>
		/// Keeps a stack of collapsed rows that are still open. A row deeper than the top entry is
		/// hidden and is not pushed, even if it is itself collapsed. A row at the same or a
		/// shallower level pops the top entry and is checked again (i--) against the next entry.
		/// With levels 1 (collapsed), 2, 2, 1, the two level-2 rows are hidden and the last row
		/// pops the stack and is shown.
		/// </summary>
		public void SetVisibleItems()
		{
			if ( TUInfoCol == null ) return;
			ArrayList CollapsedLevels = new ArrayList();

			for ( int i = 0; i < TUInfoCol.Count; i++ )
			{
				TaskUsageInfo currentTask = TUInfoCol[i];
				TaskUsageInfo lastCollapsedTask = CollapsedLevels.Count > 0 ? (TaskUsageInfo)CollapsedLevels[CollapsedLevels.Count - 1] : null;
				if ( lastCollapsedTask == null )
				{
					if ( currentTask.Collapsed ) CollapsedLevels.Add( currentTask );
					currentTask.isVisible = true;
					continue;
				}

				if ( currentTask.OutlineLevel > lastCollapsedTask.OutlineLevel )
				{
					currentTask.isVisible = false;
				}
				if ( currentTask.OutlineLevel <= lastCollapsedTask.OutlineLevel )
				{
					CollapsedLevels.Remove( lastCollapsedTask );
					i--;
				}
			}
		}

		/// <summary>
		/// Reverses the counter-based Collapse. Rows whose levelCollapsed stays above 0 remain
		/// hidden and are not counted; the rest are shown, later offsets move down 17 per newly
		/// shown row, and numberVisibleTasks grows by the same count.
		/// </summary>
		public void Expand( int index, int count )
		{
			if ( firstTime ) return;
			try
			{
				int i;
				int originalCount = count;
				index = FindVisibleIndex( index );
				if ( index + count > TUInfoCol.Count )
					count = TUInfoCol.Count - index;
				for ( i = index + 1; i < index + count + 1; i++ )
				{
					TUInfoCol[i].levelCollapsed += -1;
					if ( TUInfoCol[i].levelCollapsed > 0 )
					{
						originalCount--;
						TUInfoCol[i].isVisible = false;
					}
					else
					{
						TUInfoCol[i].isVisible = true;
					}
				}

				for ( i = index + count + 1; i < TUInfoCol.Count; i++ )
				{
					TUInfoCol[i].YOffset = TUInfoCol[i].YOffset + originalCount * 17;
				}
				numberVisibleTasks += originalCount;
			}
			catch ( System.Exception e )
			{
			}
		}

		/// <summary>
		/// Maps a position among visible rows to a TUInfoCol index; e.g. with rows visible, hidden,
		/// visible, position 1 maps to 2. If no row matches, the input is returned unchanged.
		/// </summary>
		private int FindVisibleIndex( int index )
		{
			try
			{
				int count = 0;
				for ( int i = 0; i < TUInfoCol.Count; i++ )
				{
					if ( TUInfoCol[i].isVisible )
					{
						if ( count == index )
							return i;
						count++;
					}
				}
			}
			catch
			{
			}
			return index;
		}

		/// <summary>
		/// Number of scroll steps needed to cover the content; e.g. gWidth 1000, sWidth 400 and
		/// unit width 50 give 13. It returns 100 when no file is loaded.
		/// </summary>
		public int GetHSteps( int sWidth )
		{
			if ( mFile == null ) return 100;
			CalculateGWidth();
			int hSteps = ( gWidth - sWidth ) / unit.width + 1;
			return hSteps;
		}
		/// <summary>
		/// Stores in gWidth the farthest right edge (location plus width) of any day entry in any
		/// row; it is 0 when no row has day entries.
		/// </summary>
		public void CalculateGWidth()
		{
			try
			{
				int max = 0;
				int current = 0;
				for ( int i = 0; i < TUInfoCol.Count; i++ )
				{
					for ( int j = 0; j < TUInfoCol[i].Days.Count; j++ )
					{
						current = TUInfoCol[i].Days.GetByIndex( j ).location.X + TUInfoCol[i].Days.GetByIndex( j ).size.Width;
						if ( current > max ) max = current;
					}
				}
				gWidth = max;
			}
			catch ( System.Exception e )
			{
			}
		}


		/// <summary>
		/// Setting a new index invalidates the strips of both the old and the new row at the y
		/// where each was last drawn, with MinRowHeight as the height. This happens only when
		/// ShowHighlight is on, and indices outside the list, such as -1, are skipped. The new
		/// value is stored even when the method returns early because unit is null.
		/// </summary>
		public int HightlightedRow
		{
			get
			{
				return _Highlight;
			}
			set
			{
				int prev = _Highlight;
				_Highlight = value;
				if ( _Highlight != prev && panelUsage != null )
				{

					if ( unit == null )return;//We will check it here, in this place

					if ( AlveTra.Global.app.AppSettings.ShowHighlight )
					{
						if ( prev >= 0 && prev < TUInfoCol.Count )
						{
							TaskUsageInfo taskUsageInfoRow = TUInfoCol[prev];
							panelUsage.Invalidate( new AlveTra.Rectangle( 0, (int)taskUsageInfoRow.YCoordinateLastTimeDrawing, panelUsage.Width, this.mView.MinRowHeight ) );
						}

						if ( _Highlight >= 0 && _Highlight < TUInfoCol.Count )
						{
							TaskUsageInfo taskUsageInfoRow = TUInfoCol[_Highlight];
							panelUsage.Invalidate( new AlveTra.Rectangle( 0, (int)taskUsageInfoRow.YCoordinateLastTimeDrawing, panelUsage.Width, this.mView.MinRowHeight ) );
						}
					}//End Show Highlight If
				}//End if Changed
			}//End Set
		}//End Property

		public void panelHeader_DoubleClick( object sender, System.EventArgs e )
		{
			AlveTra.Global.app.activeView.ShowTimescale();
		}


		/// <summary>
		/// Recalculates the visible dates and redraws the screen after timescale changes.
		/// NOTE:  This was done because there was a conflict between how
		///		Xpanel and panel DB handles Double Buffering.  In order
		///		to correct the conflict the entire area has to be invalited and redrawn.
		/// </summary>
		public void RedrawWindowToAccommodateTimescaleChanges()
		{
			// The scroll position is saved first because SetHorizontal resets the scroll bar;
			// ScrollHTo restores it at the end.
			int tmpVValue = hScrollBar.Value;

			mStart = AlveTra.Gantt_Chart.GanttUnit.SetStartCount( mFile.EarliestStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count );
			mFinish = GanttUnit.SetFinishCount( mStart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count );

			Date = mStart;
			panelHeader.mDraw.SetDate( Date );
			SetHorizontal();

			if ( Cache != null ) Cache.Dispose();
			Cache = new TUCachedColumns( mFile, Screen );

			// The usage panel is moved to sit directly under the resized header while keeping its
			// bottom edge: Top 40, Height 300 and a new header of 60 give Top 60, Height 280.
			panelHeader.Height = mTimescale.Height;
			panelUsage.Height = panelUsage.Height + panelUsage.Top - mTimescale.Height;
			panelUsage.Top = mTimescale.Height;

			panelHeader.Invalidate( true );
			panelUsage.Invalidate( true );

			ScrollHTo( tmpVValue );
		}

		/// <summary>
		/// Ignores an unchanged value and any value outside Minimum to Maximum - LargeChange + 1.
		/// Otherwise it moves mStart by the step difference times the tier count, updates the
		/// header date, and resets the start dates of the generator attached to the usage panel.
		/// </summary>
		private void ScrollHTo( int NewValue )
		{
            if ( NewValue == hScrollBar.Value ) return;
			if ( NewValue < hScrollBar.Minimum || NewValue > hScrollBar.Maximum - hScrollBar.LargeChange + 1 ) return;

			int change = ( NewValue - hScrollBar.Value ) * mTimescale.BottomTier.Count;
			mStart = AlveTra.Gantt_Chart.GanttUnit.AddUnit( mStart, mTimescale.BottomTier.Units, change );
			hScrollBar.Value = NewValue;
			if ( panelHeader.mDraw != null )
			{
				panelHeader.mDraw.SetDate( mStart );
				panelHeader.Invalidate( true );
			}

			if ( panelUsage != null )
			{

				panelUsage.taskUsage.mStart = panelUsage.taskUsage.startDate = mStart;
				panelUsage.Invalidate( true );
			}
		}

		/// <summary>
		/// Fits the scroll bar to the project: Minimum is -5, and Maximum adds the number of
		/// bottom-tier units between the aligned project start and finish plus 19. For example, 30
		/// units give Maximum 44. Value becomes the units from the aligned start to Date, clamped
		/// to that range.
		/// </summary>
		public void SetHorizontal()
		{
			try
			{
				if ( mTimescale != null )
				{
					hScrollBar.Minimum = -5;
					hScrollBar.Value = 0;

					DateTime minDate = GanttUnit.SetStart( mFile.EarliestStart, mTimescale.BottomTier.Units, mTimescale.YearStart, mTimescale.WeekStart );
					DateTime maxDate = GanttUnit.SetFinish( mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.YearStart, mTimescale.WeekStart );
					hScrollBar.Maximum = hScrollBar.Minimum + GanttUnit.UnitsDifCount( minDate, maxDate, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count ) + 9 + 10;
					hScrollBar.Value = System.Math.Min( System.Math.Max( GanttUnit.UnitsDifCount( minDate, Date, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count ), hScrollBar.Minimum ), hScrollBar.Maximum );
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Moves each tier one unit type finer, but only while it stays distinct from the tier
		/// below it; the bottom tier stops at Minutes. The top tier is checked before the middle
		/// tier changes, so the order keeps the tiers nested. Labels reset to the defaults, and
		/// when GanttUnit.Compare rejects the bottom/middle pair, the bottom tier takes the middle
		/// tier's count. The cache, date range, scroll bar and panels are then rebuilt in the same
		/// order as the other zoom paths.
		/// </summary>
		public void ZoomIn()
		{
			if ( mTimescale.TopTier.Units != mTimescale.MiddleTier.Units )
			{
				mTimescale.TopTier.Units -= 1;
				mTimescale.TopTier.Label = mFile.DatePattern.GetTimescaleDefaultID( 3, mTimescale.TopTier.Units );
			}
			if ( mTimescale.MiddleTier.Units != mTimescale.BottomTier.Units )
			{
				mTimescale.MiddleTier.Units -= 1;
				mTimescale.MiddleTier.Label = mFile.DatePattern.GetTimescaleDefaultID( 2, mTimescale.MiddleTier.Units );
			}
			if ( mTimescale.BottomTier.Units != UnitsTypes.Minutes )
			{
				mTimescale.BottomTier.Units -= 1;
				mTimescale.BottomTier.Label = mFile.DatePattern.GetTimescaleDefaultID( 1, mTimescale.BottomTier.Units );
			}
			//Set Proper Count
			if ( !GanttUnit.Compare( mTimescale.BottomTier.Units, mTimescale.BottomTier.Count, mTimescale.MiddleTier.Units, mTimescale.MiddleTier.Count ) )
			{
				mTimescale.BottomTier.Count = mTimescale.MiddleTier.Count;
			}
			if ( Cache != null ) Cache.Dispose();
			Cache = new TUCachedColumns( mFile, Screen );
			mStart = GanttUnit.SetStartCount( mFile.EarliestStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count );
			mFinish = GanttUnit.SetFinishCount( mStart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count );
			Date = mStart;
			panelHeader.mDraw.SetDate( Date );
			SetHorizontal();
			panelHeader.Invalidate( true );
			panelUsage.Invalidate( true );
		}
		/// <summary>
		/// Moves each tier one unit type coarser. The bottom tier moves only while it differs from
		/// the middle tier, which is checked before the middle tier moves, and the middle and top
		/// tiers stop at Years. The count correction and rebuild then follow exactly as in ZoomIn.
		/// </summary>
		public void ZoomOut()
		{
			//Keep all bottom tiers withing middle tier..And middle tier within top tier
			//Cannot reach max Zoom out
			if ( mTimescale.BottomTier.Units != mTimescale.MiddleTier.Units )
			{
				mTimescale.BottomTier.Units += 1;
				mTimescale.BottomTier.Label = mFile.DatePattern.GetTimescaleDefaultID( 1, mTimescale.BottomTier.Units );
			}
			if ( mTimescale.MiddleTier.Units != UnitsTypes.Years )
			{
				mTimescale.MiddleTier.Units += 1;
				mTimescale.MiddleTier.Label = mFile.DatePattern.GetTimescaleDefaultID( 2, mTimescale.MiddleTier.Units );
			}
			if ( mTimescale.TopTier.Units != UnitsTypes.Years )
			{
				mTimescale.TopTier.Units += 1;
				mTimescale.TopTier.Label = mFile.DatePattern.GetTimescaleDefaultID( 3, mTimescale.TopTier.Units );
			}
			//Set Proper Count
			if ( !GanttUnit.Compare( mTimescale.BottomTier.Units, mTimescale.BottomTier.Count, mTimescale.MiddleTier.Units, mTimescale.MiddleTier.Count ) )
			{
				mTimescale.BottomTier.Count = mTimescale.MiddleTier.Count;
			}
			if ( Cache != null ) Cache.Dispose();
			Cache = new TUCachedColumns( mFile, Screen );
			mStart = GanttUnit.SetStartCount( mFile.EarliestStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count );
			mFinish = GanttUnit.SetFinishCount( mStart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count );
			Date = mStart;
			panelHeader.mDraw.SetDate( Date );
			SetHorizontal();
			panelHeader.Invalidate( true );
			panelUsage.Invalidate( true );
		}

		/// <summary>
		/// Zooming in stays enabled until the middle tier reaches Minutes.
		/// </summary>
		public bool ZoomInState()
		{
			bool bZoomState = mTimescale.MiddleTier.Units != UnitsTypes.Minutes; //Minutes
			return bZoomState;
		}
		/// <summary>
		/// Zooming out stays enabled until the bottom tier reaches Years.
		/// </summary>
		public bool ZoomOutState()
		{
			bool bZoomState = mTimescale.BottomTier.Units != UnitsTypes.Years; //Years
			return bZoomState;
		}
		/// <summary>
		/// Opens the zoom dialog only when the header is wider than 100 pixels.
		/// </summary>
		public void Zoom( ArrayList mSelectedItems )
		{
			if ( panelHeader.ClientSize.Width > 100 )
			{
                System.Nullable<int> zoomOffset = this.ShowZoomDialog?.Invoke( mTimescale, mFile.DatePattern, mSelectedItems, mFile.EarliestStart, mFile.ProjectHeader.FinishDate, panelHeader.ClientSize.Width, true );

				if ( zoomOffset != null && zoomOffset != int.MinValue )
				{
					this.AfterShowZoom( (int)zoomOffset );
				}
			}
		}
		/// <summary>
		/// Recomputes the aligned range and rebuilds the cache. It then moves Date, mStart and
		/// startDate together by unitsOffSet bottom-tier units (without multiplying by the tier
		/// count, unlike hScroll) and finally asks the screen to update its lower timescale.
		/// </summary>
		public void AfterShowZoom( int unitsOffSet )
		{
			mStart = GanttUnit.SetStartCount( mFile.EarliestStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count );
			mFinish = GanttUnit.SetFinishCount( mStart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count );
			Date = mStart;
			if ( Cache != null ) Cache.Dispose();
			Cache = new TUCachedColumns( mFile, Screen );
			Date = mStart = startDate = GanttUnit.AddUnit( Date, mTimescale.BottomTier.Units, unitsOffSet );
			panelHeader.mDraw.SetDate( Date );
			SetHorizontal();
			panelHeader.Invalidate( true );
			panelUsage.Invalidate( true );
			Screen.SetLowerTimescale( true );
		}

		public void Dispose()
		{
			if ( Cache != null ) Cache.Dispose();
			if ( TUInfoCol != null ) TUInfoCol.Clear();
		}
	}
}
