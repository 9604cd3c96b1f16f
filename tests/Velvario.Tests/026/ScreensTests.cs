using System;
using System.Linq;
using AlveTra.GridControl;
using AlveTra.PseudoDrawing;
using AlveTra.Screens;
using ValdeTra.Mpp;
using Xunit;

namespace Velvario.Tests
{
    [Collection("AlveTra.Global")]
    public class ScreensTests
    {
        /// <summary>As NewGanttChartScreen.Fill, then NewGanttView and NewTimeScaleGantt paint.</summary>
        static SGanttChart FillGantt(MPPFile f)
        {
            RecordingGraphics.SetUp();
            var s = new SGanttChart();
            RecordingGraphics.Show(f, s);
            s.gridControl.Size = new Size(400, 300);
            s.ganttControl.Size = new Size(400, 300);
            s.View = RecordingGraphics.View(f, "kView_Gantt_Chart", ScreenTypes.GANTT_CHART, "Entry", false);
            s.View.MinRowHeight = 22;
            s.Fill(f, EngineProject.Lang.ValueForKey("kView_Gantt_Chart"));
            s.ActionsAfterActivated();
            return s;
        }

        /// <summary>
        /// The Gantt screen fills its grid with one row per task and its timescale header with
        /// the project's dates. (Bars need the bar styles of the global template, not in this
        /// source: the template's Gantt Chart view has none.)
        /// </summary>
        [Fact]
        public void GanttFillsOneRowPerTaskUnderTheProjectsTimescale()
        {
            var f = EngineProject.Build();
            var s = FillGantt(f);
            var header = new RecordingGraphics(800, 40);
            s.ganttControl.mHeader.Draw(header, true);

            Assert.Equal(new object[] { EngineProject.Task(f, "A"), EngineProject.Task(f, "B") },
                s.gridControl.TRows.Cast<TRow>().Select(r => r.Tag));
            Assert.Equal(new DateTime(2026, 12, 14), s.ganttControl.gantt.mDate);
            Assert.Contains(header.Strings, x => x.Text.Contains("14"));
        }
    }
}
