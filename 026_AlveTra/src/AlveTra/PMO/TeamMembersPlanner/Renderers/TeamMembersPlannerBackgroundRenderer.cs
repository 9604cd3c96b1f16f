/*
 * Paints the non-working background of the planner chart as columns, one per bottom-tier timescale
 * unit starting at startDate, for as many units as cover the clip width. The project calendar
 * first shades whole-height columns. Then each team member's band is shaded by the member's own
 * resource calendar with the timescale hatch. Time off from the team calendar is painted over it
 * in a solid colour. Bands are stacked top to bottom with the same collapsed/rollup-row heights
 * that TeamMembersPlannerRenderer uses for row separators and bars.
 */
namespace AlveTra.PMO.TeamMembersPlanner.Renderers
{
    using System;
    using System.Collections.Generic;
    using Gantt_Chart;
    using PMO.TeamMembersPlanner.Models;
    using static AlveTra.Common.DrawShape;
    using ValdeTra.Mpp;
    using Velvario.TeamScheduling;

    internal static class TeamMembersPlannerBackgroundRenderer
    {
        /// <summary>
        /// Always passes zoom 100 for both axes, whatever zoom the caller is displaying.
        /// </summary>
        public static void DrawBackground(PseudoDrawing.Graphics g, ViewData view, DateTime startDate,
            IReadOnlyList<TeamMemberItem> teamMembers)
        {
            if (g == null) throw new ArgumentNullException(nameof(g));

            DrawWorkingTimeBackground(g, view, teamMembers, startDate, xZoom: 100, yZoom: 100);
        }
        
        /// <summary>
        /// Draws Background for "Working" time. 
        /// </summary>
        private static void DrawWorkingTimeBackground(
            PseudoDrawing.Graphics g, ViewData view,
            IReadOnlyList<TeamMemberItem> teamMembers,
            DateTime startDate, int xZoom, int yZoom)
        {
            float unitSize = GanttUnit.GetUnitSize(view.Timescale, view.mFile.DatePattern, xZoom, false, -1);
            // Rounds up so a partial unit at the right edge still gets a column; e.g. a 1000-pixel
            // clip with 30-pixel units gives 34 columns.
            int unitsCount = (int) Math.Ceiling(g.ClipBounds.Width / unitSize);

            MPXCalendar projectCalendar = view.mFile.GetProjectCalendar();
            // Project-wide shading is drawn first so the per-member hatch and time-off fills paint
            // over it.
            if (projectCalendar != null)
                DrawWorkingTimeBackgroundByProjectCalendar(g,
                    timescale: view.Timescale,
                    projectCalendar: projectCalendar, startDate,
                    unitSize, unitsCount, g.ClipBounds.Width, g.ClipBounds.Height, 100, 100);

            DrawWorkingTimeBackgroundForTeamMember(
                g, view, startDate,
                teamMembers, unitSize, unitsCount,
                xZoom, yZoom);
        }

        private static void DrawWorkingTimeBackgroundByProjectCalendar(
            PseudoDrawing.Graphics g, Timescale timescale, MPXCalendar projectCalendar,
            DateTime startDate,
            float unitSize, int unitsCount, int width, int height,
            int xZoom, int yZoom)
        {
            if (projectCalendar == null)
                return;

            if (timescale == null)
                return;

            // Any Draw value of 2 or higher turns the project-calendar shading off.
            if (timescale.Draw >= 2)
                return;

            AlveTra.PseudoDrawing.Color clr = TimescaleDialog.GetColor(timescale.Color, timescale.ColorRGB);
            AlveTra.PseudoDrawing.Color rcolor = AlveTra.PseudoDrawing.Color.White;

            PseudoDrawing.HatchBrush brushTime = ScreenGantt.GetHatchBrush(timescale.Pattern, ref clr, ref rcolor);

            // Caps at 1: zoom 50 gives 0.5 and zoom 100 or more gives 1, which matches the
            // one-pixel left shift of the grid lines in TeamMembersPlannerRenderer.
            float xZoomF = xZoom / 100f < 1 ? xZoom / 100f : 1;

            float startX = 0;
            DateTime sd = startDate;
            // Each column covers the span from sd to sd plus one bottom-tier step; it is filled
            // only when the calendar reports that span as not working.
            for (int j = 0; j < unitsCount; j++, startX += unitSize)
            {
                DateTime dt = GanttUnit.AddUnit(sd, timescale.BottomTier.Units, timescale.BottomTier.Count);
                bool nonWorking = !projectCalendar.isWorkingRange(sd, dt);

                if (nonWorking)
                    g.FillRectangle(brushTime, startX - xZoomF, g.ClipBounds.Y, unitSize, height);

                // Walking dates forward from the previous end keeps uneven units such as months
                // exact, while x still advances by a fixed unitSize.
                sd = dt;
            }
        }

        private static void DrawWorkingTimeBackgroundForTeamMember(
            PseudoDrawing.Graphics g, ViewData view,
            DateTime startDate,
            IReadOnlyList<TeamMemberItem> teamMembers, float unitSize, int unitsCount,
            int xZoom, int yZoom)
        {
            float xZoomF = xZoom / 100f < 1 ? xZoom / 100f : 1;

            var clrGray = TimescaleDialog.GetColor(view.Timescale.Color, view.Timescale.ColorRGB);
            var rcolor = AlveTra.PseudoDrawing.Color.White;
            // The ghosted hatch reuses the timescale's colour and pattern, so member non-working
            // time looks like project non-working time; time off gets the planner's solid colour
            // instead.
            var brushTime_Ghosted = ScreenGantt.GetHatchBrush(view.Timescale.Pattern, ref clrGray, ref rcolor);
            var brushTime_TimeOff = new AlveTra.PseudoDrawing.SolidBrush(TeamMembersPlannerControl.Color_TimeOff);


            //helper variables no need to compute each iteration

            var barHeightTeamPlanner = view.TPLayout.BarHeightTeamPlanner;

            var sumHeight = 0f;
            for (int i = 0; i < teamMembers.Count; i++)
            {
                var teamMemberItem = teamMembers[i];

                // Lowercased so the time-off lookup matches regardless of e-mail casing; a null
                // address is treated as empty.
                var email = (teamMemberItem.Resource.EmailAddress ?? string.Empty).ToLower();
                // A member without a resource calendar gets no hatch, only the time-off fills.
                var memberCalendar = teamMemberItem.Resource.ResourceCalendar;

                var collapsedUsage = teamMemberItem.Resource.CollapsedInResourceUsage;
                // A collapsed member occupies one bar height; an expanded one takes one bar height
                // per rollup row, e.g. 3 rows at 20 pixels give a 60-pixel band.
                var itemHeight = collapsedUsage
                    ? barHeightTeamPlanner
                    : barHeightTeamPlanner * teamMemberItem.Resource.RollupAssignments.Rows;

                DateTime sd = startDate;
                for (int j = 0; j < unitsCount; j++)
                {
                    DateTime dt = GanttUnit.AddUnit(sd, view.Timescale.BottomTier.Units, view.Timescale.BottomTier.Count);

                    var x = j * unitSize;
                    var xAlign = x - xZoomF;

                    var y = sumHeight;
                    var width = unitSize;
                    var height = itemHeight;

                    if (memberCalendar != null)
                    {
                        bool nonWorking_Ghosted = !memberCalendar.isWorkingRange(sd, dt);
                        if (nonWorking_Ghosted)
                        {
                            g.FillRectangle(brushTime_Ghosted, xAlign, y, width, height);
                        }
                    }

                    // Checked after the calendar fill so a time-off span paints its solid colour
                    // over any hatch in the same cell.
                    var nonWorking_TimeOff = TeamWorkSchedule.Instance.TeamCalendar.IsInTimeOff(email, sd, dt);
                    if (nonWorking_TimeOff)
                    {
                        g.FillRectangle(brushTime_TimeOff, xAlign, y, width, height);
                    }

                    sd = dt;
                }

                // Advances the band top by the same height as itemHeight, so the next member
                // starts directly below this one.
                sumHeight += barHeightTeamPlanner * (collapsedUsage ? 1 : teamMemberItem.Resource.RollupAssignments.Rows);
            }
        }
    }
}
