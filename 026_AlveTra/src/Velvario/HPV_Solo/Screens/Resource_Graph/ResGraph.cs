/*
 * Draws a resource-usage histogram for one resource at a time, on screen and across printed pages.
 * Per-day peak values are built once per resource into a dated table (GenerateVisResAll). That
 * table is then reduced to one value per visible time column (GenerateVisRes), and a scaled grid
 * of horizontal lines is fitted to the highest column (GenerateLines). DrawLeft paints the axis
 * labels and legend and DrawRight paints the grid and bars; both read the state that Generate
 * leaves behind. Print runs page by page, keeping its own copies of the table and grid plus a page
 * cursor in the shared Unit object.
 */
using System;
using ValdeTra.Mpp;
using AlveTra.PseudoDrawing;
using AlveTra.ResourceGraph;
using ValdeTra.Support.Collections;
using AlveTra;
using ResourceGraphControl = AlveTra.ResourceGraph.ResourceGraphControl;
using AlveTra.Screens;

namespace Velvario.HPV_Solo.Screens.Resource_Graph
{
	/// <summary>
	/// Holds the current resource, its day table and the computed grid. Generate must run before
	/// DrawLeft and DrawRight, because those read res, visRes and lines without rebuilding them.
	/// </summary>
	public class ResGraph : IDisposable
	{
		ValdeTra.Mpp.MPPFile mFile;
		string Name = "ResGraph class";
		AlveTra.Screens.ScreenControl Screen;
		ValdeTra.Mpp.ViewData View;

		/// <summary>
		/// Not read or written anywhere else in this class.
		/// </summary>
		public ValdeTra.Mpp.Timescale mTimescale = new ValdeTra.Mpp.Timescale();
		DateTime startDate;
		DateTime endDate;
		/// <summary>
		/// Supplies the column width in pixels, the bottom time unit and the screen and print date
		/// cursors that every drawing and print method relies on.
		/// </summary>
		public Unit unit;
		DateTime hDate;
		Point hPoint = new Point(0, 0);
		int m_hScroll = 0;
		/// <summary>
		/// Setting this also moves pixelStart by whole columns; with unit.width 35, a value of 4
		/// gives pixelStart 140.
		/// </summary>
		public int hScroll
		{
			get { return m_hScroll; }
			set
			{
				m_hScroll = value;
				pixelStart = m_hScroll * unit.width;
			}
		}
		int pixelStart = 0;

		/// <summary>
		/// -1 marks the start of a print job: Print rebuilds its print-only data only while this is
		/// -1, then sets it to 0. A caller must set it back to -1 before printing again.
		/// </summary>
		public int prevLine = -1;
		/// <summary>
		/// Index of the shown resource within resourceList, counted after the skipped leading entry
		/// (see resStart).
		/// </summary>
		public int hScrollLeft = 0;
		public ResourceGraphControl.Zoom zoom;
		/// <summary>
		/// Receives the class name, the failing method name and the exception message; a null
		/// handler makes the error silent.
		/// </summary>
		public Action<string, string, string> ShowErrorMessage;
		Rectangle textRectangle = new Rectangle(0, 0, 0, 0);
		Font font = new Font("Arial", 9);
		Font fontOver = new Font("Arial", 9, FontStyle.Bold);
		SolidBrush textBrush = new SolidBrush(Color.Black);
		SolidBrush textBrushOver = new SolidBrush(Color.Red);
		/// <summary>
		/// English defaults that SetLanguage replaces from the dictionary during construction.
		/// </summary>
		string m_Overallocated = "Overallocated:";
		string m_Allocated = "Allocated:";
		string m_PeakUnits = "Peak Units:";
		SolidBrush subTextBrush = new SolidBrush(Color.Black);
		Font fontSub = new Font("Arial", 8);
		Pen penRectangle = new Pen(Color.Black);

		/// <summary>
		/// Per-resource histogram data. Row i of allVal holds the peak value for one day in [i,0]
		/// and that day's Ticks in [i,1], with rows in ascending date order. values holds one
		/// reduced value per drawn column, count is the number of columns and peak is the largest
		/// entry in values.
		/// </summary>
		private class VisRes : IDisposable
		{
			public int count;
			public double[] values;
			public double[,] allVal;
			public double peak;
			public void Dispose()
			{
				values = null;
				allVal = null;
			}
		}

		/// <summary>
		/// Horizontal grid description. Row i of posVal holds a y pixel in [i,0] and the axis value
		/// printed there in [i,1], counting down from maxValue. maxValue is always count * scale.
		/// The defaults of 5 lines with a step of 20 give an axis topped at 100.
		/// </summary>
		public class Lines : IDisposable
		{
			public int count = 5;
			public float[,] posVal;
			public double unitHeight;
			public float maxValue = 100f;
			public float unitValue;
			public double scale = 20f;
			public void Dispose()
			{
				posVal = null;
			}
		}

		/// <summary>
		/// lines serves the screen and pLines serves printing, so a print job never disturbs the
		/// on-screen grid. visRes and pVisRes are split the same way.
		/// </summary>
		Lines lines;
		Lines pLines;
		public ArrayList selectedItems;
		public ArrayList resourceList;
		ResGraph.VisRes visRes;
		ResGraph.VisRes pVisRes;
		public ValdeTra.Mpp.Resource res;
		bool peakUnits = true;
		bool isMaterial = false;
		public bool ok = false;
		public int resStart = 0;
		public bool isEmpty = false;

		/// <summary>
		/// Without a file the date range is today to one month later, and isEmpty stays false
		/// because no resource list is checked.
		/// </summary>
		public ResGraph(ValdeTra.Mpp.MPPFile mFile_ref, ValdeTra.Mpp.ViewData mView, ScreenControl mScreen)
		{
			Screen = mScreen;
			View = mView;
			// Runs before mFile is assigned; it reads only the global dictionary.
			SetLanguage();
			mFile = mFile_ref;
			resourceList = mView.AllResources;
			if (mFile == null)
			{
				startDate = DateTime.Today;
				endDate = DateTime.Today.AddMonths(1);
			}
			else
			{
				// The Ticks copies keep the kind of the source dates and drop nothing else.
				startDate = new DateTime(mFile.EarliestStart.Ticks);
				endDate = new DateTime(mFile.ProjectHeader.FinishDate.Ticks);
				Calculate_resStart();
				isEmpty = resourceList.Count - resStart <= 0;
			}
			hDate = new DateTime(startDate.Ticks);
			unit = new Unit(mFile, startDate, false);
			zoom = new ResourceGraphControl.Zoom(unit);
			pBackPoint = new Point(0, 0);
			selectedItems = new ArrayList();

		}

		/// <summary>
		/// An entry at index 0 with a null or empty Name is treated as a placeholder row and
		/// skipped by setting resStart to 1. Every later index used for a resource is offset by
		/// resStart.
		/// </summary>
		void Calculate_resStart()
		{
			resStart = 0;
			if (resourceList.Count > 0)
			{
				if (((Resource)resourceList[0]).Name != null && ((Resource)resourceList[0]).Name.CompareTo("") != 0)
				{
					resStart = 0;
				}
				else
				{
					resStart = 1;
				}
			}
		}

		/// <summary>
		/// Replaces the list that Generate picks resources from. With one placeholder entry and
		/// nothing else, resStart is 1 and isEmpty becomes true.
		/// </summary>
		public void SetVisibleResources(ArrayList visibleItems)
		{
			resourceList = visibleItems;
			Calculate_resStart();
			isEmpty = resourceList.Count - resStart <= 0;
		}

		/// <summary>
		/// Picks the resource at hScrollLeft + resStart and refreshes its column values and grid.
		/// resChange must be true the first time a resource is shown: without an existing visRes,
		/// GenerateVisRes returns at once and no grid fitted to the data is built. If the index is
		/// out of range, res keeps the previous resource.
		/// </summary>
		public void Generate(int hWidth, int hHeight, bool resChange)
		{
			ok = true;
			selectedItems.Clear();
			try
			{
				if (resourceList.Count > resStart && hScrollLeft + resStart < resourceList.Count)
					res = (Resource)resourceList[hScrollLeft + resStart];
				if (res != null)
				{

					// Any non-work resource is drawn in count mode: values are multiplied by 8 and
					// labelled without a percent sign.
					isMaterial = !res.IsWork();
					if (resChange)
					{
						GenerateVisResAll(res);
					}
					GenerateVisRes(hWidth, hHeight, unit.hDateBottom, false, 1);
					// The grid is fitted to the peak of the visible columns, so scrolling can
					// change the axis scale.
					if (visRes != null) GenerateLines(hHeight, visRes.peak, false);
					selectedItems.Add(res);
				}
				else {
					// With no resource, a default grid for a peak of 1 keeps DrawLeft and
					// DrawRight able to draw.
					GenerateLines(hHeight, 1, false);}
			}
			catch (Exception e)
			{ ShowErrorMessage?.Invoke(Name, "Generate", e.Message); }
		}


		/// <summary>
		/// Chooses a line count and step so the top line sits at or just above the peak. For a work
		/// resource, a peak of 1.5 gives count = 150/20 = 7, rounded up to 8 because 7.5 is not
		/// whole, scale 20 and maxValue 160. Pixel height is shared evenly between the lines after
		/// a 36-pixel header and, when shown, the 32-pixel peak-units band.
		/// </summary>
		void GenerateLines(float height, double peak, bool IsPrinting)
		{
			try
			{
				Lines tLines;
				if (IsPrinting) { pLines = new Lines(); tLines = pLines; }
				else { lines = new Lines(); tLines = lines; }
				if (peakUnits)
				{
					// Reserves the band at the bottom where per-column values are written.
					height -= 32;
				}
				tLines.unitHeight = height - 36;
				// Below 136 pixels the defaults (5 lines, step 20, top 100) are kept whatever the
				// peak.
				if (height >= 136) {
					if (isMaterial)
					{
						// Count mode multiplies values by 8, so a peak of 1 or less tops out at 8
						// = 5 * 1.6.
						if (peak <= 1) { tLines.scale = 1.6; }
						else if (peak <= 20)
						{
							tLines.count = (int)(peak * 8) / 20;
							if (tLines.count != (peak * 8 / 20)) tLines.count++;
							tLines.scale = 20;
						}
						else if (peak <= 40) { tLines.count = (int)(peak * 8) / 50; if (tLines.count != (peak * 8 / 50)) tLines.count++; tLines.scale = 50; }
						else if (peak < 100) { tLines.count = (int)(peak * 8) / 100; if (tLines.count != (peak * 8 / 100)) tLines.count++; tLines.scale = 100; }
						else
						{
							// Step is the peak rounded down to hundreds. A peak of 250 gives dx
							// 200 and count 2000/200 = 10, which is exact, so maxValue is 2000.
							int dx = 100 * ((int)peak / 100);
							tLines.count = (int)(peak * 8) / dx;
							if (tLines.count != (peak * 8 / dx)) tLines.count++;
							tLines.scale = dx;
						}
					}
					else
					{
						// Work values are fractions where 1 means 100%, so peak * 100 is the
						// percent being fitted.
						if (peak <= 1) { tLines.count = 5; tLines.scale = 20; }
						else if (peak <= 2)
						{
							tLines.count = (int)(peak * 100) / 20;
							if (tLines.count != (peak * 100 / 20)) tLines.count++;
							tLines.scale = 20;
						}
						else if (peak <= 4) { tLines.count = (int)(peak * 100) / 50; if (tLines.count != (peak * 100 / 50)) tLines.count++; tLines.scale = 50; }
						else if (peak < 10) { tLines.count = (int)(peak * 100) / 100; if (tLines.count != (peak * 100 / 100)) tLines.count++; tLines.scale = 100; }
						else
						{
							// A peak of 25 gives dx 200 and count 2500/200 = 12. Since 12.5 is not
							// whole, count becomes 13 and maxValue 2600.
							int dx = 100 * ((int)peak / 10);
							tLines.count = (int)(peak * 100) / dx;
							if (tLines.count != (peak * 100 / dx)) tLines.count++;
							tLines.scale = dx;
						}
					}
				}
				tLines.maxValue = (float)(tLines.count * tLines.scale);
				// Turns the total drawable height into the spacing between neighbouring lines.
				tLines.unitHeight = tLines.unitHeight / tLines.count;
				tLines.unitValue = tLines.maxValue / tLines.count;
				tLines.posVal = new float[tLines.count, 2];
				for (int i = 0; i < tLines.count; i++)
				{
					tLines.posVal[i, 0] = 36 + (int)(i * tLines.unitHeight);
					tLines.posVal[i, 1] = tLines.maxValue - i * tLines.unitValue;
				}

			}
			catch (Exception en)
			{
				ShowErrorMessage?.Invoke(Name, "GenerateLines", en.Message);
			}
		}

		/// <summary>
		/// Reduces allVal to one value per column starting at StartDate. Each column searches
		/// allVal linearly from row 0 and stops at the last row, so a date past the table reuses
		/// the last row. A column's value is the largest day value inside it; a day with no exact
		/// Ticks match contributes 0 in Date mode. zoom is a percentage that only affects column
		/// width when printing.
		/// </summary>
		public void GenerateVisRes(float width, float height, DateTime StartDate, bool IsPrinting, int zoom)
		{
			try
			{
				// visRes comes only from GenerateVisResAll, so that must have run for a resource
				// before any columns can be built.
				if (res == null || visRes == null) return;

				int local_width;
				ResGraph.VisRes tVisRes;
				// Printing uses whole columns only, while the screen adds one extra column for the
				// partly visible one at the right edge. At zoom 50 with unit.width 40, columns are
				// 20 pixels wide.
				if (IsPrinting) { local_width = unit.width * zoom / 100; tVisRes = pVisRes; tVisRes.count = (int)width / local_width; }
				else { local_width = unit.width; tVisRes = visRes; tVisRes.count = (int)width / unit.width + 1; }
				DateTime itDate = new DateTime(StartDate.Ticks);
				tVisRes.values = new double[tVisRes.count];
				tVisRes.peak = 0;
				for (int i = 0; i < tVisRes.count; i++)
				{
					switch (unit.bottomUnitsIndex)
					{
						case AlveTra.Units.Date:
							int dayRow = 0;
							tVisRes.values[i] = 0;
							while (itDate.Ticks > tVisRes.allVal[dayRow, 1] && dayRow < tVisRes.allVal.Length / 2 - 1) dayRow++;
							if (itDate.Ticks == tVisRes.allVal[dayRow, 1]) tVisRes.values[i] = tVisRes.allVal[dayRow, 0];
							if (tVisRes.peak < tVisRes.values[i]) tVisRes.peak = tVisRes.values[i];
							itDate = itDate.AddDays(1);
							break;
						case AlveTra.Units.Week:
							int weekRow = 0;
							double weekValue = 0;
							tVisRes.values[i] = 0;
							for (int day = 0; day < 7; day++)
							{
								while (itDate.Ticks > tVisRes.allVal[weekRow, 1] && weekRow < tVisRes.allVal.Length / 2 - 1) weekRow++;
								// When a day has no matching row, weekValue keeps the previous day's
								// value inside the same column.
								if (itDate.Ticks == tVisRes.allVal[weekRow, 1]) weekValue = tVisRes.allVal[weekRow, 0];
								if (tVisRes.values[i] < weekValue) tVisRes.values[i] = weekValue;
								itDate = itDate.AddDays(1);
							}
							if (tVisRes.peak < tVisRes.values[i]) tVisRes.peak = tVisRes.values[i];
							break;
						case AlveTra.Units.Month:
							int monthRow = 0;
							double monthValue = 0;
							int month = itDate.Month;
							tVisRes.values[i] = 0;

							// A column that starts mid-month covers only the rest of that month,
							// and the next column starts on the 1st.
							for (; itDate.Month == month; itDate = itDate.AddDays(1))
							{
								while (itDate.Ticks > tVisRes.allVal[monthRow, 1] && monthRow < tVisRes.allVal.Length / 2 - 1) monthRow++;
								if (itDate.Ticks == tVisRes.allVal[monthRow, 1]) monthValue = tVisRes.allVal[monthRow, 0];
								if (tVisRes.values[i] < monthValue) tVisRes.values[i] = monthValue;
							}
							if (tVisRes.peak < tVisRes.values[i]) tVisRes.peak = tVisRes.values[i];
							break;
						case AlveTra.Units.Year:
							int yearRow = 0;
							double yearValue = 0;
							int year = itDate.Year;
							tVisRes.values[i] = 0;

							for (; itDate.Year == year; itDate = itDate.AddDays(1))
							{
								while (itDate.Ticks > tVisRes.allVal[yearRow, 1] && yearRow < tVisRes.allVal.Length / 2 - 1) yearRow++;
								if (itDate.Ticks == tVisRes.allVal[yearRow, 1]) yearValue = tVisRes.allVal[yearRow, 0];
								if (tVisRes.values[i] < yearValue) tVisRes.values[i] = yearValue;
							}
							if (tVisRes.peak < tVisRes.values[i]) tVisRes.peak = tVisRes.values[i];
							break;
					}
				}


			}
			catch (Exception e)
			{
				// Rethrows with the method name as a prefix; Generate catches it and reports it
				// through ShowErrorMessage.
				throw new Exception("ResGraph.GenerateVisRes: " + e.Message);
			}
		}

		/// <summary>
		/// Builds one row per calendar day from EarliestStart to FinishDate inclusive. For example,
		/// the 1st to the 3rd at midnight gives Days 2 and 3 rows. Non-working days still get a row
		/// holding 0, so row i always belongs to day i.
		/// </summary>
		public void GenerateVisResAll(ValdeTra.Mpp.Resource res)
		{
			try
			{
				if (res == null) return;
				// visRes is replaced before any check that can fail, so a calendar error leaves a
				// fresh table with zero values behind.
				visRes = new ResGraph.VisRes();
				visRes.allVal = new double[mFile.ProjectHeader.FinishDate.Subtract(mFile.EarliestStart).Days + 1, 2];
				DateTime currDate;
				DateTime currDateEnd;
				int count = 0;
				double now;
				ValdeTra.Mpp.MPXCalendar resCal = res.ResourceCalendar;
				if (resCal == null)
				{
					// The resource calendar takes precedence; the project calendar is the
					// fallback.
					resCal = res.ParentFile.GetProjectCalendar();
				}
				if (resCal == null)
				{
					throw new System.Exception("Project's calendar is null.");
				}
				for (currDate = mFile.EarliestStart; !(currDate.Ticks > mFile.ProjectHeader.FinishDate.Ticks); currDate = currDate.AddDays(1))
				{
					currDateEnd = currDate;
					currDateEnd = currDateEnd.AddDays(1);
					now = 0;

					if (resCal.isWorkingDate(currDate))
					{
						// The day's value is the highest allocation in the one-day interval
						// [currDate, currDate + 1 day).
						now = res.TPDList.GetIntervalPeak(currDate, currDateEnd);
					}
					visRes.allVal[count, 0] = now;
					visRes.allVal[count, 1] = currDate.Ticks;
					count++;
				}
			}
			catch (Exception e)
			{ ShowErrorMessage?.Invoke(Name, "GenerateVisResAll", e.Message); }
		}

		/// <summary>
		/// Returns the largest value across the whole print table, whatever the dates passed in.
		/// </summary>
		double Peak(DateTime startDate, DateTime endDate)
		{
			double peak = 0;
			for (int i = 0; i < pVisRes.allVal.Length / 2; i++)
			{
				if (peak < pVisRes.allVal[i, 0]) peak = pVisRes.allVal[i, 0];
			}
			return peak;
		}

		public void DrawRight(Graphics g)
		{
			DrawRightP(g, unit.hDate, new PointF(0, 0), g.VisibleClipBounds.Width, g.VisibleClipBounds.Height, false);
		}

		/// <summary>
		/// Draws the grid, the peak-units band and the bars. The plot area is hHeight - 32 - 36
		/// pixels tall. For work resources, the part of a bar up to MaxUnits is blue and any excess
		/// is pink. With maxValue 160, MaxUnits 100, a value of 1.5 and a height of 200, the blue
		/// part is 125 pixels and the pink part is 62 pixels stacked above it.
		/// </summary>
		private void DrawRightP(Graphics g, DateTime hDate, PointF hPoint, int hWidth, int hHeight, bool IsPrinting)
		{
			try
			{
				double thisMax = 100;
				if (res != null)
					thisMax = (double)res.MaxUnits.Percent;

				unit.DrawWhiteBackground(g);
				unit.DrawHeader(g, hDate, hPoint, hWidth, hHeight, IsPrinting, peakUnits);
				if (peakUnits)
				{
					g.DrawLine(new Pen(Color.Black), 0, hHeight - 32, hWidth, hHeight - 32);
					if (lines == null)
						GenerateLines(hHeight, 1, false);
					for (int i = 0; i < lines.count; i++)
					{
						// Doubles the grid line whose value equals the resource's maximum units,
						// so the capacity limit stands out.
						if ((int)lines.posVal[i, 1] == (int)thisMax && res != null && !isMaterial)
						{
							g.DrawLine(new Pen(Color.Black), 0, lines.posVal[i, 0], g.VisibleClipBounds.Width, lines.posVal[i, 0]);
							g.DrawLine(new Pen(Color.Black), 0, lines.posVal[i, 0] - 1, g.VisibleClipBounds.Width, lines.posVal[i, 0] - 1);
						}
						else
						{
							g.DrawLine(new Pen(Color.Black), 0, lines.posVal[i, 0], g.VisibleClipBounds.Width, lines.posVal[i, 0]);
						}
					}
				}
				if (res == null)
				{
					// With no resource, only empty column dividers are drawn across the band.
					for (int i = 0; i < hWidth / unit.width + 1; i++)
					{
						g.DrawLine(new Pen(Color.Black), (i + 1) * unit.width, hHeight - 32, (i + 1) * unit.width, hHeight);
					}
				}
				else
				{
					if (visRes != null && !isEmpty)
					{
						for (int i = 0; i < visRes.count; i++)
						{
							//draw vertical line
							g.DrawLine(new Pen(Color.Black), (i + 1) * unit.width, hHeight - 32, (i + 1) * unit.width, hHeight);
							if (!isMaterial)
							{
								if (visRes.values[i] > 0)
								{
									AlveTra.Rectangle rec = new AlveTra.Rectangle(0, 0, 0, 0);
									double tot = visRes.values[i];
									int height = hHeight - 32 - 36;
									rec.X = i * unit.width + 2;
									rec.Width = unit.width - 4;
									string temp;
									temp = Math.Round((visRes.values[i] * 100)) + "%";

									g.DrawString(temp, fontSub, textBrush, i * unit.width + 5, hHeight - 30);
									if (tot * 100 > thisMax)
									{
										rec.Height = (int)(height * thisMax / lines.maxValue);
										rec.Y = 36 + height - rec.Height - 1;
										g.FillRectangle(Brushes.Blue, rec);
										g.DrawRectangle(Pens.Blue, rec);

										rec.Height = (int)(height * ((tot * 100) - thisMax) / lines.maxValue);
										rec.Y -= rec.Height;
										g.FillRectangle(Brushes.Pink, rec);
										g.DrawRectangle(Pens.Red, rec);
									}
									else
									{
										rec.Height = (int)(height * (tot * 100) / lines.maxValue);
										rec.Y = 36 + height - rec.Height - 1;
										g.FillRectangle(Brushes.Blue, rec);
										g.DrawRectangle(Pens.Blue, rec);
									}
								}
							}
							else
							{
								AlveTra.Rectangle rec = new AlveTra.Rectangle(0, 0, 0, 0);
								double tot = visRes.values[i];
								double height = hHeight - 36 - 32;
								// In count mode this turns the plot height into pixels per raw
								// value, since the axis is in value * 8 units.
								height = height * 8 / lines.maxValue;
								rec.X = i * unit.width + 2;
								rec.Width = unit.width - 4;
								g.DrawString(Math.Round((visRes.values[i] * 8)).ToString(), fontSub, textBrush, i * unit.width + 5, hHeight - 30);
								rec.Y = hHeight - 32 - (int)(height * tot) - 1;
								rec.Height = (int)(height * tot);
								g.FillRectangle(new SolidBrush(Color.CornflowerBlue), rec);
								g.DrawRectangle(new Pen(Color.Blue), rec);
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				ShowErrorMessage?.Invoke(Name, "DrawRightP", e.Message);
			}
		}

		Point pBackPoint;
		/// <summary>
		/// Paints the left panel: the peak-units caption, axis labels aligned to each grid line,
		/// and, when at least 210 pixels wide, a boxed legend with the resource name and swatches.
		/// It reads lines directly, so Generate must have built them once a resource is set.
		/// </summary>
		public void DrawLeft(Graphics g)
		{
			try
			{
				int Width = g.VisibleClipBounds.Width;
				g.Clear(Color.White);
				if (peakUnits)
				{
					g.DrawString(m_PeakUnits, fontSub, subTextBrush, (int)(g.VisibleClipBounds.Width - g.MeasureString(m_PeakUnits, fontSub).Width) - 5, g.VisibleClipBounds.Height - 32);
				}
				if (res == null) return;
				for (int i = 0; i < lines.count; i++)
				{
					if (isMaterial)
					{
						g.DrawString(lines.posVal[i, 1] + "", fontSub, subTextBrush, g.VisibleClipBounds.Width - 35, (int)lines.posVal[i, 0] - 6);
					}
					else
					{
						g.DrawString(lines.posVal[i, 1] + "%", fontSub, subTextBrush, g.VisibleClipBounds.Width - 35, (int)lines.posVal[i, 0] - 6);
					}
					g.DrawLine(new Pen(Color.Black), g.VisibleClipBounds.Width - 5, lines.posVal[i, 0], g.VisibleClipBounds.Width, lines.posVal[i, 0]);
				}
				if (Width >= 210)
				{
					textRectangle.X = 20;
					textRectangle.Y = g.VisibleClipBounds.Height / 2 - 40;
					textRectangle.Width = 145;
					textRectangle.Height = 14;
					if (!isEmpty)
					{
						// The name turns bold red only for an over-allocated work resource.
						if (res.Overallocated.Bool && !isMaterial) g.DrawString(res.Name, fontOver, textBrushOver, textRectangle, null);
						else g.DrawString(res.Name, font, textBrush, textRectangle, null);
					}
					// Grows the name rectangle into the legend frame. The two black fills that
					// follow draw its drop shadow on the right and bottom edges.
					textRectangle.X -= 5;
					textRectangle.Y -= 5;
					textRectangle.Width += 5;
					textRectangle.Height += 65;
					g.DrawRectangle(penRectangle, textRectangle.X, textRectangle.Y, textRectangle.Width, textRectangle.Height);
					g.FillRectangle(new SolidBrush(Color.Black), textRectangle.X + textRectangle.Width, textRectangle.Y + 5, 5, textRectangle.Height);
					g.FillRectangle(new SolidBrush(Color.Black), textRectangle.X + 5, textRectangle.Y + textRectangle.Height, textRectangle.Width, 5);
					g.DrawString(m_Overallocated, fontSub, subTextBrush, 30, textRectangle.Y + 30);
					g.DrawString(m_Allocated, fontSub, subTextBrush, 30, textRectangle.Y + 55);
					g.FillRectangle(new SolidBrush(Color.LightPink), 120, textRectangle.Y + 30, 35, 15);
					g.FillRectangle(new SolidBrush(Color.CornflowerBlue), 120, textRectangle.Y + 55, 35, 15);
					g.DrawRectangle(new Pen(Color.Red), 120, textRectangle.Y + 30, 35, 15);
					g.DrawRectangle(new Pen(Color.Blue), 120, textRectangle.Y + 55, 35, 15);
					// Moves the origin beside the legend and rotates it so the material label
					// reads upwards.
					g.TranslateTransform(175, textRectangle.Y + 78);
					g.RotateTransform(-90);
					g.DrawString(res.MaterialLabel, fontSub, textBrush, 0, 0);
				}

			}
			catch (Exception e)
			{ ShowErrorMessage?.Invoke(Name, "DrawLeft", e.Message); }
		}

		/// <summary>
		/// Lays out the print legend in one row near the bottom of the page: resource name, the
		/// over-allocated caption and pink swatch, then the allocated caption and blue swatch.
		/// </summary>
		private void PDrawLegend(Graphics g, PointF startPoint, float height)
		{
			RectangleF textRectangle = new RectangleF(0, 0, 0, 0);
			textRectangle.X = startPoint.X + 100;
			textRectangle.Y = startPoint.Y + height - 40;
			textRectangle.Width = 160;
			textRectangle.Height = 30;
			if (res.Overallocated.Bool && !isMaterial) g.DrawString(res.Name, fontOver, textBrushOver, textRectangle);
			else g.DrawString(res.Name, font, textBrush, textRectangle);
			textRectangle.Y += 2;
			textRectangle.X += textRectangle.Width + 10;
			textRectangle.Width = 100;
			g.DrawString("Overallocated:", fontSub, subTextBrush, textRectangle);
			textRectangle.X += 70;
			textRectangle.Y -= 5;
			textRectangle.Width = 30;
			g.FillRectangle(new SolidBrush(Color.LightPink), textRectangle);
			textRectangle.X += 1;
			textRectangle.Width -= 2;
			g.DrawRectangle(new Pen(Color.Red), textRectangle);
			textRectangle.X -= 1;
			textRectangle.Width += 2;
			textRectangle.Y += 5;
			textRectangle.X += textRectangle.Width + 10;
			textRectangle.Width = 100;
			g.DrawString("Allocated:", fontSub, subTextBrush, textRectangle);
			textRectangle.X += 50;
			textRectangle.Y -= 5;
			textRectangle.Width = 30;
			g.FillRectangle(new SolidBrush(Color.CornflowerBlue), textRectangle);
			textRectangle.X += 1;
			textRectangle.Width -= 2;
			g.DrawRectangle(new Pen(Color.Blue), textRectangle);
		}

		/// <summary>
		/// Strips the path up to the last backslash. If the project title equals the file name
		/// minus a four-character extension, the full file name is printed instead, centred above a
		/// gray rule.
		/// </summary>
		private void PDrawName(Graphics g, Point startPoint, int width)
		{
			string projectTab = string.Copy(mFile.ProjectHeader.ProjectTab);
			string fileName = string.Copy(mFile.FileName);
			int index = fileName.LastIndexOf('\\');
			if (index >= 0)
				fileName = fileName.Remove(0, index + 1);
			if (fileName.Length >= 4)
				if (projectTab == fileName.Substring(0, fileName.Length - 4)) //if the project name in ppInfo is the same as the file's name
					projectTab = fileName;
			int width1 = (int)g.MeasureString(projectTab, font).Width;
			g.DrawString(projectTab, font, new SolidBrush(Color.Black), startPoint.X + (width - width1) / 2, startPoint.Y + 7);
			g.DrawLine(new Pen(Color.Gray), startPoint.X, startPoint.Y + 30, startPoint.X + width, startPoint.Y + 30);
		}

		private void PDrawLines(Graphics g, PointF startPoint, float width)
		{
			for (int j = 0; j < pLines.count; j++)
			{
				if (pLines.posVal[j, 1] == 100 && res != null && !isMaterial)
				{
					g.DrawLine(new Pen(Color.Black), startPoint.X + 95, startPoint.Y + 35 + pLines.posVal[j, 0] - 31, startPoint.X + width, startPoint.Y + 35 + pLines.posVal[j, 0] - 31);
					g.DrawLine(new Pen(Color.Black), startPoint.X + 95, startPoint.Y + 35 + pLines.posVal[j, 0] + 1 - 31, startPoint.X + width, startPoint.Y + 35 + pLines.posVal[j, 0] + 1 - 31);
				}
				else
				{
					g.DrawLine(new Pen(Color.Black), startPoint.X + 95, startPoint.Y + 35 + pLines.posVal[j, 0] - 31, startPoint.X + width, startPoint.Y + 35 + pLines.posVal[j, 0] - 31);
				}
				if (isMaterial)
				{
					g.DrawString(pLines.posVal[j, 1] + "", fontSub, subTextBrush, new PointF(startPoint.X + 40, (int)(startPoint.Y + 35 + pLines.posVal[j, 0] - 31 - 6)));
				}
				else
				{
					g.DrawString(pLines.posVal[j, 1] + "%", fontSub, subTextBrush, new PointF(startPoint.X + 30, (int)(startPoint.Y + 35 + pLines.posVal[j, 0] - 31 - 6)));
				}
			}

		}

		/// <summary>
		/// Writes one value cell per print column under the chart, each local_width wide and 16
		/// tall. X advances by one column width per cell, because the +2 and +Width - 2 cancel, and
		/// Y returns to its start after each label.
		/// </summary>
		private void PDrawPeakUnits(Graphics g, PointF startPoint, float width, float height, int zoom)
		{
			int local_width = unit.width * zoom / 100;
			startPoint.Y += height - 1; //line
			AlveTra.Rectangle rec = new AlveTra.Rectangle(startPoint.X, startPoint.Y + 1, local_width, 16);

			g.DrawLine(new Pen(Color.Black), startPoint.X, startPoint.Y, startPoint.X + width, startPoint.Y);
			for (int i = 0; i < pVisRes.count; i++)
			{
				rec.X += 2;
				rec.Y += 1;
				if (!isMaterial)
				{
					g.DrawString(Math.Round((pVisRes.values[i] * 100)) + "%", fontSub, textBrush, rec, null);
				}
				else
				{
					g.DrawString(Math.Round((pVisRes.values[i] * 8)).ToString(), fontSub, textBrush, rec, null);
				}
				rec.X += rec.Width - 2;
				rec.Y -= 1;

				g.DrawLine(new Pen(Color.Black), rec.X, rec.Y, rec.X, rec.Y + rec.Height);
			}

		}

		/// <summary>
		/// Draws the print bars. For work resources, the share above 1 (100%) is drawn pink on top
		/// and the rest is capped at 1 in blue. IsPageBlank turns false only when some bar taller
		/// than one pixel meets the page's drawing bounds.
		/// </summary>
		private void PDrawBars(Graphics g, PointF startPoint, float pHeight, float pWidth, int zoom, out bool IsPageBlank)
		{
			ResGraph.VisRes tVisRes = pVisRes;
			Lines tLines = pLines;
			pHeight += 10;
			startPoint.Y += 21;
			int local_width = unit.width * zoom / 100;
			IsPageBlank = true;
			RectangleF boundingPrintRec = new RectangleF(startPoint.X, startPoint.Y, pWidth, pHeight);

			for (int i = 0; i < tVisRes.count; i++)
			{
				if (!isMaterial)
				{
					if (tVisRes.values[i] > 0)
					{
						RectangleF rec = new RectangleF(0, 0, 0, 0);
						double tot = tVisRes.values[i];
						double height = pHeight - 36 - 16;
						// Pixels per whole unit of value, because values are fractions while
						// maxValue is in percent.
						height = height * 100 / tLines.maxValue;
						rec.X = i * local_width + 2 + startPoint.X;
						rec.Width = local_width - 4;

						if (tot > 1)
						{
							rec.Y = pHeight - 32 - (int)(height * tot) - 1 + startPoint.Y;
							rec.Height = (int)(height * (tot - 1));
							g.FillRectangle(new SolidBrush(Color.Pink), rec);
							g.DrawRectangle(new Pen(Color.Red), rec);
							tot = 1;
						}

						rec.Y = pHeight - 32 - (int)(height * tot) - 1 + startPoint.Y;
						rec.Height = (int)(height * tot);
						g.FillRectangle(new SolidBrush(Color.CornflowerBlue), rec);
						g.DrawRectangle(new Pen(Color.Blue), rec);
						if (rec.Height > 1)
						{
							if (boundingPrintRec.IntersectsWith(rec)) IsPageBlank = false;
						}
					}
				}
				else
				{
					RectangleF rec = new RectangleF(0, 0, 0, 0);
					double tot = tVisRes.values[i];
					double height = pHeight - 36 - 16;
					height = height * 8 / tLines.maxValue;
					rec.X = i * local_width + 2 + startPoint.X;
					rec.Width = local_width - 4;
					rec.Y = pHeight - 32 - (int)(height * tot) - 1 + startPoint.Y;
					rec.Height = (int)(height * tot);
					g.FillRectangle(new SolidBrush(Color.CornflowerBlue), rec);
					g.DrawRectangle(new Pen(Color.Blue), rec);
					if (rec.Height > 1)
					{
						if (boundingPrintRec.IntersectsWith(rec)) IsPageBlank = false;
					}
				}
			}
		}

		/// <summary>
		/// Prints one page and returns true when another page must follow. The 100 pixels on the
		/// left hold the axis labels, and the page cursor in unit moves on by one page for each
		/// call. On the last page the zoom is stretched so the remaining columns fill the width.
		/// </summary>
		public bool Print(Graphics g, DateTime startDate, DateTime endDate, PointF startPoint, float width, float height, int zoom, out bool IsPageBlank)
		{
			IsPageBlank = true;
			try
			{
				if (res != null)
				{
					unit.pZoom = zoom;

					float pWidth, pHeight;
					pWidth = width - 100;
					pHeight = height - 30 - 27 - 16;

					PointF pPoint = new PointF(0, 0);

					DateTime opDate = endDate;
					// Fits the end date to the number of whole columns one page holds at this
					// zoom.
					endDate = unit.NormalizeEndDate(startDate, endDate, (int)pWidth / (unit.width * zoom / 100));

					startPoint.X += 1;
					pPoint.X = startPoint.X + 1 + 100;
					pPoint.Y = startPoint.Y + 1;

					// The first page copies the on-screen day table and fits the print grid to the
					// peak of the whole table, so every page shares one axis. visRes must already
					// exist.
					if (prevLine == -1)
					{
						prevLine = 0;
						unit.pDate = new DateTime(startDate.Ticks);
						unit.SetPDateBottom(false);
						unit.SetPDateTop();
						pVisRes = new VisRes();
						pVisRes.allVal = (double[,])visRes.allVal.Clone();
						GenerateLines(pHeight + 26, Peak(startDate, endDate), true);
					}
					string str = "no";

					// Looks one page ahead to see whether this page is the last one, then restores
					// the cursor before drawing.
					DateTime og_bottomPrintDate = unit.pDateBottom;
					unit.AddPDateBottom(pWidth);
					if (unit.IsOver(endDate))
					{
						// For example, pWidth 700, unit.width 35 and 10 remaining units give zoom
						// 200, so 70-pixel columns fill the page. The zoom is never allowed below
						// 10.
						int units = Math.Max(1, unit.GetDistanceInUnits(og_bottomPrintDate, opDate));
						zoom = ((int)pWidth * 100) / (unit.width * units);
						zoom = Math.Max(10, zoom);
						// Any value other than "no" marks this as the last page, and that forces a
						// false return below.
						str = "yes ";
						str += zoom.ToString() + " | s=" + startDate.ToString() + " | e=" + endDate.ToString() + " | opD=" + og_bottomPrintDate.ToString() + " | pD=" + unit.pDateBottom.ToString() + "\n nr_units=" + units.ToString() + " unit.width=" + unit.width.ToString();
						unit.pZoom = zoom;
					}
					unit.pDateBottom = og_bottomPrintDate;
					GenerateVisRes(pWidth, pHeight, unit.pDateBottom, true, zoom);
					pVisRes.peak = Peak(startDate, endDate);

					PDrawLegend(g, startPoint, height);
					unit.DrawHeader(g, unit.pDate, pPoint, pWidth, pHeight + 15, true, peakUnits);
					g.DrawLine(new Pen(Color.Black), pPoint.X, pPoint.Y, pPoint.X, pPoint.Y + pHeight + 16);
					g.DrawLine(new Pen(Color.Black), pPoint.X, pPoint.Y + pHeight + 16, pPoint.X + pWidth, pPoint.Y + pHeight + 16);

					StringFormat drawFormat = new StringFormat(StringFormatFlags.LineLimit | StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap);
					drawFormat.Trimming = StringTrimming.Word;
					SizeF stringSize = g.MeasureString(m_PeakUnits, fontSub, 140, drawFormat);
					g.DrawString(m_PeakUnits, font, Brushes.Black, new RectangleF(startPoint.X + 2, pPoint.Y + pHeight, stringSize.Width, stringSize.Height + 30), drawFormat);
					PDrawLines(g, startPoint, width);
					PDrawPeakUnits(g, pPoint, pWidth, pHeight, zoom);
					PDrawBars(g, pPoint, pHeight, pWidth, zoom, out IsPageBlank);
					unit.AddPDateBottom(pWidth);
					unit.SetPDateTop();
					// Restores the screen zoom once the page is drawn.
					unit.pZoom = 100;
					if (unit.IsOver(endDate) || str != "no")
					{
						return false;
					}
					else
					{
						return true;
					}
				}
			}
			catch (Exception er)
			{
				ShowErrorMessage?.Invoke("ResGraph", "Print", er.Message);
			}
			return false;
		}

		/// <summary>
		/// Number of horizontal scroll steps: project length in bottom units, plus 5, minus the
		/// columns that fit in sWidth, never below 5. For example, 60 days in Date mode with
		/// 35-pixel columns and sWidth 700 gives 60 + 5 - 20 = 45. Months count as 30 days and
		/// years as 365.
		/// </summary>
		public int GetHSteps(int sWidth)
		{
			int toReturn = 100;
			if (mFile != null)
			{
				TimeSpan Distance = mFile.ProjectHeader.FinishDate.Subtract(mFile.EarliestStart);
				switch (unit.bottomUnitsIndex)
				{
					case Units.Date:
						toReturn = Distance.Days + 5 - sWidth / unit.width;
						break;
					case Units.Week:
						toReturn = (Distance.Days / 7) + 5 - sWidth / unit.width;
						break;
					case Units.Month:
						toReturn = (Distance.Days / 30) + 5 - sWidth / unit.width;
						break;
					case Units.Year:
						toReturn = (Distance.Days / 365) + 5 - sWidth / unit.width;
						break;
					default: toReturn = 100; break;
				}
			}
			if (toReturn < 5)
				toReturn = 5;
			return toReturn;
		}
		/// <summary>
		/// Pixel width of the whole project at the current unit, with 3 spare columns. It is 100
		/// when there is no file or the unit is not one of the four handled.
		/// </summary>
		public int PrintSize()
		{
			if (mFile == null)
				return 100;
			TimeSpan Distance = mFile.ProjectHeader.FinishDate.Subtract(mFile.EarliestStart);
			switch (unit.bottomUnitsIndex)
			{
				case Units.Date:
					return (Distance.Days + 3) * unit.width;
				case Units.Week:
					return ((Distance.Days / 7) + 3) * unit.width;
				case Units.Month:
					return ((Distance.Days / 30) + 3) * unit.width;
				case Units.Year:
					return ((Distance.Days / 365) + 3) * unit.width;
			}
			return 100;
		}

		public void SetLanguage()
		{
			m_Overallocated = Global.lang.HPVDictionary["kFRMResGraph_Overalloc"].ToString();
			m_Allocated = Global.lang.HPVDictionary["kFRMResGraph_Alloc"].ToString();
			m_PeakUnits = Global.lang.HPVDictionary["kFRMResGraph_PeakUnits"].ToString();
		}

		/// <summary>
		/// Releases only the grid arrays; the day tables, fonts, brushes and pen are not touched
		/// here.
		/// </summary>
		public void Dispose()
		{

			if (lines != null) lines.Dispose();
			if (pLines != null) pLines.Dispose();
		}
	}
}
