using System;
using ICloneable = ValdeTra.Support.Collections.ICloneable;
using Duration = ValdeTra.Support.Duration;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
		/// <summary>
		/// Settings for the time bar above a chart: three tiers, how many of them show, row height
		/// and period width, plus colour and fiscal-year data.
		/// </summary>
		public class Timescale:ICloneable
		{
		public  int Height
			{
				
				get
				{
                    // Total pixel height of the time bar. With HeightRows = 2 and a scaling factor
                    // of 1, this is 2 * 17 = 34.
                    return HeightRows * mTierHeight;
				}
				
			}
			/// <summary>
			/// These are mutable statics, so changing one affects every Timescale built after the
			/// change. Repair always resets MinSize to GANTT_DEFAULT_SIZE.
			/// </summary>
			public static int GANTT_DEFAULT_SIZE = 12;
			public static int USAGE_DEFAULT_SIZE = 50;
			public int MinSize = GANTT_DEFAULT_SIZE;

            /// <summary>Size of a timescale row</summary>
            public static int mTierHeight
            {
                get
                {
                    // A tier row is 17 units scaled by MPPUtility.WindowsScalingFactor and rounded
                    // up. At a factor of 1.25 this gives ceil(21.25) = 22.
                    return (int) Math.Ceiling((17) * MPPUtility.WindowsScalingFactor);
                }
            }
			/// <summary>Top y position of the timescale</summary>
			public  int Offset
			{
				
				get
				{
					// The shown tiers sit at the bottom of Height. With HeightRows = 3, Show = 2
					// and a row of 17, Offset = 51 - 34 = 17, which leaves one empty row above.
					return Height - (Show * mTierHeight);
				}
			}
			/// <summary>Indicates whether the top tier is shown</summary>
			public bool ShowTopTier
			{
				get
				{
					// Show works as a count of lower tiers. 1 shows the middle tier only, 2 shows
					// middle and bottom, and 3 adds the top tier.
					return Show == 3;
				}
			}
			/// <summary>Top y position of the top tier</summary>
			public int TopTopTier
			{
				
				get
				{
                    return Offset + 0 * mTierHeight;
				}
				
			}
			/// <summary>Bottom y position of the top tier</summary>
			public int BottomTopTier
			{
				
				get
				{
					return TopTopTier + mTierHeight;
				}
				
			}
			/// <summary>Indicates whether the middle tier is shown</summary>
			public bool ShowMiddleTier
			{
				get
				{
					return Show == 1 || Show == 2 || Show == 3;
				}
			}
			/// <summary>Top y position of the middle tier</summary>
			public int TopMiddleTier
			{
				
				get
				{
					// With the top tier shown, the middle row starts one row below it. Otherwise
					// the middle row starts at Offset.
					return ShowTopTier?TopTopTier + mTierHeight:Offset + 0 * mTierHeight;
				}
				
			}
			/// <summary>
			/// Bottom y position of the middle tier.
			/// </summary>
			public int BottomMiddleTier
			{
				
				get
				{
					return TopMiddleTier + mTierHeight;
				}
				
			}
			/// <summary>Indicates whether the bottom tier is shown</summary>
			public bool ShowBottomTier
			{
				get
				{
					return (Show == 2) || (Show == 3);
				}
			}
			/// <summary>Top y position of the bottom tier</summary>
			public int TopBottomTier
			{
				
				get
				{
					// When neither the top nor the middle tier shows, this returns 0 rather than a
					// position derived from Offset.
					int ret = 0;
					if (ShowTopTier)
						ret = TopMiddleTier + mTierHeight;
					else if (ShowMiddleTier)
						ret = TopMiddleTier + mTierHeight;
					return ret;
				}
				
			}
			/// <summary>Bottom y position of the bottom tier</summary>
			public int BottomBottomTier
			{
				
				get
				{
					return TopBottomTier + mTierHeight;
				}
				
			}
			
				/// <summary>Top tier of the timescale</summary>
				public Tier TopTier;
				/// <summary>Middle tier of the timescale</summary>
				public Tier MiddleTier;
				/// <summary>Bottom (lowest) tier of the timescale</summary>
				public Tier BottomTier;
				/// <summary>The tiers shown</summary>
				public int Show;
				/// <summary>Number of row which should be shown;</summary>
				public int HeightRows;
				/// <summary>Indicates whether the height is fixed or calculated</summary>
				public bool HeightFixed;
				/// <summary>Width of the time periods</summary>
				public int Size;
				/// <summary>Indicates whether any dividing lines are drawn on the timescale</summary>
				public bool ScaleSeparator;
				/// <summary>Width of the dividing lines, if any</summary>
				public int Draw;
				/// <summary>The color to be used to display the timescale</summary>
				public int Color;
				/// <summary>Pattern number used to draw timescale lines</summary>
				public int Pattern;
				/// <summary>Index of the calendar</summary>
				public int CalendarIndex;
				/// <summary>Base calendar ID</summary>
				public int Calendar;
				/// <summary>First working day of the week.  0 means non-working days are excluded</summary>
				public int WeekStart;
				/// <summary>First month in the fiscal year</summary>
				public int YearStart;
				/// <summary>Indicates whether Color holds an RGB value</summary>
				public bool ColorRGB;
				/// <summary>Name of the base calendar</summary>
				public System.String CalendarName = "";
	
				/// <summary>
				/// The Tier fields are assigned in place below. This works only because Tier is a
				/// struct stored in the field; if Tier became a class, these lines would throw
				/// NullReferenceException.
				/// </summary>
				public Timescale()
				{
                    Show = 2;
                    HeightRows = 2;
					Size = 100;
					ScaleSeparator = true;
					Draw = 0;
					Color = 0;
					Pattern = 2;
					CalendarIndex = 0;
                    Calendar = - 1;
					WeekStart = 0;
					YearStart = 1;

                    MiddleTier.Units = UnitsTypes.Weeks;
                    MiddleTier.Count = 1;
                    MiddleTier.Align = 0;
                    MiddleTier.TickLines = true;
                    MiddleTier.UseFiscalYear = true;
                    MiddleTier.Label = 13;

                    BottomTier.Units = UnitsTypes.Days;
                    BottomTier.Count = 1;
                    BottomTier.Align = 1;
                    BottomTier.TickLines = true;
                    BottomTier.UseFiscalYear = true;
                    BottomTier.Label = 20;

                    TopTier.Units = UnitsTypes.Months;
                    TopTier.Count = 1;
                    TopTier.Align = 0;
                    TopTier.TickLines = true;
                    TopTier.UseFiscalYear = true;
                    TopTier.Label = 35;
				}
	
				/// <summary>
				/// Clamps every loaded value into the ranges the drawing code uses, and replaces
				/// invalid values with the constructor's defaults.
				/// </summary>
				public void  Repair()
				{
					if (!ShowBottomTier)
					{
						// When the bottom tier is hidden, it follows the middle tier's units, so
						// Same becomes true whenever the counts also match.
						BottomTier.Units = MiddleTier.Units;
					}
					TopTier.Repair();
					MiddleTier.Repair();
					BottomTier.Repair();
					MinSize = Timescale.GANTT_DEFAULT_SIZE;
					// Period width is kept between 25 and 1000 inclusive.
					if (Size < 25)
					{
						Size = 25;
					}
                    if(Size>1000)
                        Size=1000;
					if (WeekStart < 0)
						WeekStart = 0;
					if (YearStart < 0)
						YearStart = 0;
					if (Pattern < 0)
						Pattern = 0;
					// Zero or a negative value falls back to 2, which shows the middle and bottom
					// tiers.
					if (!(Show > 0))
						Show = 2;
					if (!(HeightRows > 0))
						HeightRows = 2;
					// The top tier must not use a smaller unit than the middle tier. If the
					// UnitsTypes ordering says it does, the top tier is reset to the default of
					// one month per period.
					if (MiddleTier.Units > TopTier.Units)
					{
						TopTier.Units = UnitsTypes.Months;
						TopTier.Count = 1;
						TopTier.Align = 0;
						TopTier.TickLines = true;
						TopTier.UseFiscalYear = true;
						TopTier.Label = 35;
					}
				}
				/// <summary>Get the start month of the fiscal year of the bottom tier</summary>
				public int BottomYearStartMonth
				{
					get
					{
						return (BottomTier.UseFiscalYear)?YearStart:1;
					}
				}
				/// <summary>Get the start month of the fiscal year of the middle tier</summary>
				public int MiddleYearStartMonth
				{
					get
					{
						return (MiddleTier.UseFiscalYear)?YearStart:1;
					}
				}
				/// <summary>Get the start month of the fiscal year of the top tier</summary>
				public int TopYearStartMonth
				{
					get
					{
						return (TopTier.UseFiscalYear)?YearStart:1;
					}
				}
				/// <summary>Make this <CODE>Timescale</CODE> look like another</summary>
				/// <param name="mTimescale">timescale defining the new state of this timescale
				/// </param>
				public void  Copy(Timescale mTimescale)
				{
					// Tier is a struct, so each assignment copies the value, and later edits to
					// the source's tiers do not reach this object.
					BottomTier = mTimescale.BottomTier;
					Calendar = mTimescale.Calendar;
					CalendarName = mTimescale.CalendarName;
					CalendarIndex = mTimescale.CalendarIndex;
					Color = mTimescale.Color;
					Draw = mTimescale.Draw;
					MiddleTier = mTimescale.MiddleTier;
					Pattern = mTimescale.Pattern;
					ScaleSeparator = mTimescale.ScaleSeparator;
					Show = mTimescale.Show;
					HeightRows = mTimescale.HeightRows;
					HeightFixed = mTimescale.HeightFixed;
					Size = mTimescale.Size;
					TopTier = mTimescale.TopTier;
					WeekStart = mTimescale.WeekStart;
					YearStart = mTimescale.YearStart;
					MinSize = mTimescale.MinSize;
					ColorRGB = mTimescale.ColorRGB;
				}
	
				/// <summary>
				/// Copies only the layout and sizing settings. Calendar, colour, pattern and draw
				/// settings keep their current values.
				/// </summary>
				public void  CopySize(Timescale mTimescale)
				{
					BottomTier = mTimescale.BottomTier;
					MiddleTier = mTimescale.MiddleTier;
					ScaleSeparator = mTimescale.ScaleSeparator;
					Show = mTimescale.Show;
					HeightRows = mTimescale.HeightRows;
					HeightFixed = mTimescale.HeightFixed;
					Size = mTimescale.Size;
					TopTier = mTimescale.TopTier;
					WeekStart = mTimescale.WeekStart;
					YearStart = mTimescale.YearStart;
					// MinSize only grows here. It keeps the larger of the two values instead of
					// taking the source's value.
					MinSize = Math.Max(MinSize, mTimescale.MinSize);
				}
	
				/// <summary>
				/// True when the bottom and middle tiers cut time into identical periods, meaning
				/// the same units and the same count.
				/// </summary>
				public bool  Same
				{
					get
					{
						return (BottomTier.Units == MiddleTier.Units) && (BottomTier.Count == MiddleTier.Count);
					}
				}

                /// <summary>
                /// CalendarName is not copied, so the clone keeps the empty name that the
                /// constructor sets.
                /// </summary>
                public Object Clone()
                {
                    Timescale clone = new Timescale();
                    clone.BottomTier = BottomTier;
                    clone.Calendar = Calendar;
                    clone.CalendarIndex = CalendarIndex;
                    clone.Color = Color;
                    clone.Draw = Draw;
                    clone.MiddleTier = MiddleTier;
                    clone.Pattern = Pattern;
                    clone.ScaleSeparator = ScaleSeparator;
                    clone.Show = Show;
                    clone.HeightRows = HeightRows;
                    clone.HeightFixed = HeightFixed;
                    clone.Size = Size;
                    clone.TopTier = TopTier;
                    clone.WeekStart = WeekStart;
                    clone.YearStart = YearStart;
                    clone.MinSize = MinSize;
                    clone.ColorRGB = ColorRGB;
                    return clone;
                }

            /// <summary>
            /// A value type. Every read of a Tier field yields a copy, so tier changes must be
            /// written back through the owning field.
            /// </summary>
            public struct Tier
			{
                /// <summary>
                /// Units of the tier
                /// </summary>
                public UnitsTypes Units;
                /// <summary>
                /// Displayed ticklines count
                /// </summary>
                public int Count;
                public int Align;
                public bool UseFiscalYear;
                public bool TickLines;
                public int Label;
                /// <summary>
                /// Count is clamped to 0 to 100, Align to 0 to 2, and Label to at least 0. Any unit
                /// outside Minutes through the value 8 becomes Days.
                /// </summary>
                public void Repair()
                {
                    if (Count < 0)
                        Count = 0;
                    if (Count > 100)
                        Count = 100;
                    if (Align < 0)
                        Align = 0;
                    if (Align > 2)
                        Align = 2;
                    if (Label < 0)
                        Label = 0;
                    bool hasUnit = false;
                    // The loop accepts only units whose numeric value lies between Minutes and 8
                    // inclusive.
                    for (UnitsTypes unit = UnitsTypes.Minutes; (int) unit <= 8; unit = (UnitsTypes) ((int) (unit) + 1))
                        hasUnit |= Units == unit;
                    if (!hasUnit)
                        Units = UnitsTypes.Days;
                }
            }
			
				/// <summary>
				/// Converts an indexed colour into an RGB value exactly once, and ColorRGB marks
				/// the conversion as done.
				/// </summary>
				internal void  UpdateColors()
				{
					if (!ColorRGB)
					{
						// Colour 16 combined with pattern 2 is switched to pattern 1 before the
						// colour is replaced.
						if (Color == 16 && Pattern == 2)
							Pattern = 1;
                        MPPColor newDefaultColor = MPPColor.FromArgb(255, 239, 242, 247);
						// MPPColors.GetColor receives newDefaultColor as its fallback argument.
						Color = MPPColors.GetColor(Color, newDefaultColor).MPPRGB();

						ColorRGB = true;
					}
				}
				
			}
}
