using System;
using AlveTra;
using AlveTra.Common;
using AlveTra.Gantt_Chart;
using AlveTra.PseudoDrawing;
using ValdeTra.Mpp;
using Velvario.CommonAppLogic;
using Xunit;

namespace Velvario.Tests.AlveTra026
{
    public class RulesColorAndTimescaleTests
    {
        [Fact]
        public void ColorArgbAndBrightness()
        {
            var c = Color.FromArgb(0x80, 0x12, 0x34, 0x56);
            Assert.Equal(unchecked((int)0x80123456), c.ToArgb());
            Assert.Equal((128, 18, 52, 86), (c.A, c.R, c.G, c.B));
            var opaque = Color.FromArgb(unchecked((int)0xFF336699));
            Assert.Equal((255, 51, 102, 153), (opaque.A, opaque.R, opaque.G, opaque.B));
            Assert.Equal(opaque, Color.FromArgb(51, 102, 153));
            Assert.Equal(0x40FF0000, Color.FromArgb(64, Color.Red).ToArgb());
            Assert.Throws<ArgumentException>(() => Color.FromArgb(256, 0, 0));

            // HSL lightness: (max + min) / 510.
            Assert.Equal(0.5f, Color.Red.GetBrightness());
            Assert.Equal(1f, Color.White.GetBrightness());
            Assert.Equal(0f, Color.Black.GetBrightness());
            Assert.Equal(0.4f, opaque.GetBrightness(), 5);
            Assert.Equal(128f / 510f, Color.Navy.GetBrightness(), 5);

            // Model colours cross to drawing colours with their alpha.
            Assert.Equal(unchecked((int)0x80010203), ConvertMPP.Color(MPPColor.FromArgb(0x80, 1, 2, 3)).ToArgb());
            Assert.Equal(MPPColor.Teal, ConvertMPP.MPPColor(Color.Teal));
        }

        [Fact]
        public void PaletteAndStoredRgbColors()
        {
            // Palette: 0 black ... 15 silver; 255 white; anything else black.
            Assert.Equal(MPPColor.Black, MPPColors.GetColor(0, false));
            Assert.Equal(MPPColor.Red, MPPColors.GetColor(1, false));
            Assert.Equal(MPPColor.Maroon, MPPColors.GetColor(8, false));
            Assert.Equal(MPPColor.Silver, MPPColors.GetColor(15, false));
            Assert.Equal(MPPColor.Black, MPPColors.GetColor(16, false));
            Assert.Equal(MPPColor.White, MPPColors.GetColor(255, false));

            // Stored RGB: red in the low byte; MPPRGB packs it back.
            var steel = MPPColor.FromArgb(51, 102, 153);
            Assert.Equal(steel, MPPColors.GetColor(0x996633, true));
            Assert.Equal(unchecked((int)0xFF336699), MPPColors.GetColor(0x996633, true).ToArgb());
            Assert.Equal(unchecked((int)0xFF996633), steel.MPPRGB());
            Assert.Equal(steel, MPPColors.GetColor(steel.MPPRGB(), true));

            // As the timescale screens read their shading colour.
            Global.lang = EngineProject.Lang;
            Assert.Equal(Color.FromArgb(51, 102, 153), TimescaleDialog.GetColor(0x996633, true));
            Assert.Equal(Color.FromArgb(127, 127, 127), TimescaleDialog.GetColor(-16777216, true));
            Assert.Equal(Color.Red, TimescaleDialog.GetColor(2, false));
            Assert.Equal(Color.Silver, TimescaleDialog.GetColor(0, false));

            // Black text on light colours, white on dark ones (Gray sits exactly at 128).
            Assert.Equal(MPPColor.Black, MPPColors.ContrastingColor(MPPColor.Yellow));
            Assert.Equal(MPPColor.White, MPPColors.ContrastingColor(MPPColor.Navy));
            Assert.Equal(MPPColor.Black, MPPColors.ContrastingColor(MPPColor.Gray));

            // Palette styles of an older file, turned into stored RGB when its views are taken over,
            // read as the same colours in the grid cells and bars.
            var text = new TextStyle("Arial", 8f, 1, 11, 1, false, false, false);
            var auto = new TextStyle("Arial", 8f, TextStyle.AUTOMATIC_COLOR, TextStyle.AUTOMATIC_COLOR, 1, false, false, false);
            var bar = new BarStyleGanttChart { Start_Color = 1, Middle_Color = 4, End_Color = 5 };
            text.UpdateColors();
            auto.UpdateColors();
            bar.UpdateColors();
            Assert.Equal((MPPColor.Red, MPPColor.Navy), (text.CellColor, text.CellBackground.ForeColor));
            Assert.Equal((MPPColor.Black, MPPColor.White), (auto.CellColor, auto.CellBackground.ForeColor));
            Assert.Equal((MPPColor.Red, MPPColor.Aqua, MPPColor.Blue),
                (MPPColors.GetColor(bar.Start_Color, bar.Color_RGB), MPPColors.GetColor(bar.Middle_Color, bar.Color_RGB), MPPColors.GetColor(bar.End_Color, bar.Color_RGB)));
        }

        [Fact]
        public void TimescaleDateAndOffset()
        {
            var f = EngineProject.Create(new DateTime(2024, 3, 6, 8, 0, 0));
            var t = EngineProject.Add(f, "A", "3d");
            var ts = f.ActiveViewData.Timescale;
            ts.Size = 150;

            // Days under weeks: a day cell fits its one-letter label, 8 + 2 * 8 = 24 px, so 36 px at 150 %.
            // The scale opens four cells before the earliest start's day, on 2 March 00:00.
            Assert.Equal(24, f.DatePattern.GetSize(ts));
            Assert.Equal(36f, GanttUnit.GetStep(ts, f.DatePattern, ts.BottomTier.Units, ts.Size, ts.BottomTier.Count, false, 100));
            Assert.Equal(156f, TimescaleViewModel.getOffsetForDate(t.Start, f, ts));
            Assert.Equal(241.5f, TimescaleViewModel.getOffsetForDate(t.Finish, f, ts));
            Assert.Equal(t.Start, TimescaleViewModel.getDateForOfset(156f, f, ts));
            Assert.Equal(t.Finish, TimescaleViewModel.getDateForOfset(241.5f, f, ts));
            Assert.Equal(new DateTime(2024, 3, 2), TimescaleViewModel.getDateForOfset(0f, f, ts));

            // Pixels a day for other units at 200 % with a 20 px unit over a 150 % scale (60 px a unit).
            Assert.Equal(60f / 7, GanttUnit.GetStep(ts, f.DatePattern, UnitsTypes.Weeks, 150, 1, false, 200, 20), 4);
            Assert.Equal(60f * 12 / 365, GanttUnit.GetStep(ts, f.DatePattern, UnitsTypes.Months, 150, 1, false, 200, 20), 4);
            Assert.Equal(30f, GanttUnit.GetStep(ts, f.DatePattern, UnitsTypes.Days, 150, 2, false, 200, 20));

            // Header cells: where a unit starts, how many whole units lie between two dates.
            Assert.Equal(new DateTime(2024, 3, 3, 8, 0, 0), GanttUnit.SetStart(t.Start, UnitsTypes.Weeks, 0));
            Assert.Equal(new DateTime(2024, 3, 4, 8, 0, 0), GanttUnit.SetStart(t.Start, UnitsTypes.Weeks, 1));
            Assert.Equal(new DateTime(2024, 1, 1), GanttUnit.SetStart(t.Start, UnitsTypes.Quarters, 0));
            Assert.Equal(6, GanttUnit.UnitsDif(new DateTime(2024, 3, 2), t.Finish, UnitsTypes.Days));
            Assert.Equal(-2, GanttUnit.UnitsDif(new DateTime(2024, 5, 1), new DateTime(2024, 3, 31), UnitsTypes.Months));
            Assert.Equal(new DateTime(2024, 4, 1), GanttUnit.AddUnit(new DateTime(2024, 3, 21), UnitsTypes.Part_Months, 1));
        }
    }
}
