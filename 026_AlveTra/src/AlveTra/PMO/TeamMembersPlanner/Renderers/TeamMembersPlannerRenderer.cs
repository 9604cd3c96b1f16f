/*
 * Draws the foreground of the team members planner: timescale and row grid lines, status-date and
 * project start and finish markers, overallocation shading, and assignment bars with labels,
 * progress, selection border and resize handle. Every method stacks members top to bottom, using
 * one bar height for a collapsed member and one per rollup row otherwise. Every method also turns
 * dates into x as a day offset from startDate times the timescale step in pixels per day.
 * DrawAssignments draws the overallocations first and then records each drawn bar's rectangle in
 * its AssignmentItem.DrawingInfo. For the item being dragged it only stores the rectangle in the
 * guide's modified copy, and DrawGuides later applies the drag offset and draws that copy on top,
 * so it has to run after DrawAssignments.
 */
namespace AlveTra.PMO.TeamMembersPlanner.Renderers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Gantt_Chart;
    using PMO.TeamMembersPlanner.Models;
    using static AlveTra.Common.DrawShape;
    using ValdeTra.Mpp;
    using Velvario.TeamScheduling;

    internal class TeamMembersPlannerRenderer
    {
        /// <summary>
        /// Order of drawing: vertical tier lines, then row separators, then the status, start and
        /// finish markers, so each later group lies over the earlier ones.
        /// </summary>
        public static void DrawGridLines(PseudoDrawing.Graphics g, ViewData view, 
            DateTime startDate, IReadOnlyList<TeamMemberItem> items, int xZoom, int yZoom)
        {
            if (g == null) throw new ArgumentNullException(nameof(g));
            if (view == null) throw new ArgumentNullException(nameof(view));

            // All lines run from y = 0 over the full clip height or width, not from the clip's own
            // origin.
            int width = g.ClipBounds.Width;
            int height = g.ClipBounds.Height;
            int barHeight = view.TPLayout.BarHeightTeamPlanner;
            float xZoomF = xZoom / 100f < 1 ? xZoom / 100f : 1;

            float unitSize = GanttUnit.GetUnitSize(view.Timescale, view.mFile.DatePattern, xZoom, false, -1);
            // Rounded up so a partial column at the right edge still gets its line.
            int unitsCount = (int)Math.Ceiling(width / unitSize);

            // stepTime is pixels per day; a date's x is its day offset times this value, e.g. 1.5
            // days at 40 px/day is 60 px.
            float stepTime = GanttUnit.GetStep(view.Timescale, view.mFile.DatePattern,
                view.Timescale.BottomTier.Units, view.Timescale.Size,
                view.Timescale.BottomTier.Count,
                view.Timescale.BottomTier.Units == view.Timescale.MiddleTier.Units &&
                view.Timescale.BottomTier.Count == view.Timescale.MiddleTier.Count, xZoom);


            DateTime startTime = view.mFile.DateTimeSettings.DefaultStartTimeAsDate;
            DateTime finishTime = view.mFile.DateTimeSettings.DefaultEndTimeAsDate;
            // True for hours or any TimeUnit value after it; only then are marker dates snapped to
            // the working-day start and finish below.
            bool hourPowerScale = ((int)view.Timescale.BottomTier.Units >= (int)TimeUnit.Hours);

            PseudoDrawing.Pen penTopTierGridLine = ScreenGantt.GetPen(view.GGridlines.TopTierColumn.Color,
                    view.GGridlines.TopTierColumn.Type,
                    view.GGridlines.ColorRGB);
            PseudoDrawing.Pen penMiddleTierGridLine = ScreenGantt.GetPen(view.GGridlines.MiddleTierColumn.Color,
                    view.GGridlines.MiddleTierColumn.Type,
                    view.GGridlines.ColorRGB);
            PseudoDrawing.Pen penBottomTierGridLine = ScreenGantt.GetPen(view.GGridlines.BottomTierColumn.Color,
                    view.GGridlines.BottomTierColumn.Type,
                    view.GGridlines.ColorRGB);

            // Both tier cursors begin at a boundary derived from the project's earliest start and
            // only move forward in the column loop.
            DateTime topUnit = GanttUnit.SetStartCount(view.mFile.EarliestStart,
                view.Timescale.TopTier.Units,
                view.Timescale.MiddleYearStartMonth,
                view.Timescale.WeekStart,
                view.Timescale.TopTier.Count);

            DateTime middleUnit = GanttUnit.SetStartCount(view.mFile.EarliestStart,
                view.Timescale.MiddleTier.Units,
                view.Timescale.MiddleYearStartMonth,
                view.Timescale.WeekStart,
                view.Timescale.MiddleTier.Count);

            var sd = startDate;
            for (int i = 0; i < unitsCount; i++)
            {
                // Every column boundary gets a bottom-tier line one pixel left of the column
                // start.
                float x = i * unitSize - 1;

                DateTime ed = GanttUnit.AddUnit(sd, view.Timescale.BottomTier.Units, view.Timescale.BottomTier.Count);
                g.DrawLine(penBottomTierGridLine, x, 0, x, height);


                // Catches the middle-tier cursor up to this column; a middle line is drawn only
                // when a boundary falls exactly on the column date, e.g. day columns with a week
                // middle tier give one middle line every seven columns.
                while (middleUnit < sd)
                    middleUnit = GanttUnit.AddUnit(middleUnit, view.Timescale.MiddleTier.Units,
                        view.Timescale.MiddleTier.Count);

                if (sd == middleUnit)
                {
                    g.DrawLine(penMiddleTierGridLine, x, 0, x, height);
                }

                // Same catch-up for the top tier; drawn last so a top-tier line covers lower-tier
                // lines at the same x.
                while (topUnit < sd)
                    topUnit = GanttUnit.AddUnit(topUnit, view.Timescale.TopTier.Units, view.Timescale.TopTier.Count);

                if (sd == topUnit)
                {
                    g.DrawLine(penTopTierGridLine, x, 0, x, height);
                }

                sd = ed;
            }


            //helper variables no need to compute each iteration

            var sumHeight = 0f;

            var rowSeparatorColor =
                ScreenGantt.GetPen(view.GGridlines.SheetRows.Color, view.GGridlines.SheetRows.Type, view.GGridlines.ColorRGB);
            // One separator under each member's band at the running total of band heights; bands
            // of 20 and 60 pixels put lines at y = 20 and y = 80.
            for (int i = 0; i < items.Count; i++)
            {
                var teamMemberItem = items[i];

                var curentRollupSum = teamMemberItem.Resource.CollapsedInResourceUsage ? 1 : teamMemberItem.Resource.RollupAssignments.Rows;

                sumHeight += curentRollupSum * barHeight;
                g.DrawLine(rowSeparatorColor, 0, sumHeight, width, sumHeight);
            }

            { 
                var _ = view.mFile.ProjectHeader.StatusDate;
                var statusPen = ScreenGantt.GetPen(view.GGridlines.StatusDate.Color, view.GGridlines.StatusDate.Type,
                    view.GGridlines.ColorRGB);
                statusPen.Width = xZoomF;
    
                // Placed by day offset times stepTime and skipped when it falls left of startDate.
                float statusX = (float)((view.mFile.ProjectHeader.StatusDate - startDate).TotalDays * stepTime) - 1;
                if (statusX >= 0)
                    g.DrawLine(statusPen, statusX - 1, 0, statusX - 1, height);
            }
            
            { 
                var _ = view.mFile.ProjectHeader.StartDate;
                var projectStartPen = ScreenGantt.GetPen(view.GGridlines.ProjectStart.Color, view.GGridlines.ProjectStart.Type,
                    view.GGridlines.ColorRGB);
                projectStartPen.Width = xZoomF;
            
                DateTime projectStart = view.mFile.ProjectHeader.StartDate;
                if (hourPowerScale)
                {
                    // On hour scales a start earlier than the default start hour, or exactly at
                    // the default start time, snaps to midnight; with an 8:00 start, 06:30 and
                    // 08:00 move to 00:00 while 08:30 and 09:00 stay.
                    if (projectStart.Hour < startTime.Hour || (projectStart.Hour == startTime.Hour && projectStart.Minute == startTime.Minute && projectStart.Second == startTime.Second))
                        projectStart = projectStart.Date;
                }
            
                // Unlike the status marker there is no check here, so a start before startDate
                // gives a negative x.
                var projectStartX = (float)(stepTime * (projectStart - startDate).TotalDays);
                g.DrawLine(projectStartPen, projectStartX - 1, 0, projectStartX - 1, height);
            }
            
            { 
                var _ = view.mFile.ProjectHeader.FinishDate;
                var projectFinishPen = ScreenGantt.GetPen(view.GGridlines.ProjectFinish.Color,
                    view.GGridlines.ProjectFinish.Type, view.GGridlines.ColorRGB);
                projectFinishPen.Width = xZoomF;
            
                DateTime projectFinish = view.mFile.ProjectHeader.FinishDate;
                if (hourPowerScale)
                {
                    // On hour scales a finish at or after the default end hour moves to the next
                    // midnight; with a 17:00 end, 17:00 on one day becomes 00:00 of the next.
                    if (projectFinish.Hour >= finishTime.Hour)
                        projectFinish = projectFinish.Date.AddDays(1);
                }
                
                var projectEndX = (float)(stepTime * (projectFinish - startDate).TotalDays);
                g.DrawLine(projectFinishPen, projectEndX - 1, 0, projectEndX - 1, height);
            }
        }

        /// <summary>
        /// Fills each member's band over every overallocation interval; a member with no team
        /// calendar gets an empty interval list and nothing is drawn.
        /// </summary>
        public static void DrawOverallocations(PseudoDrawing.Graphics g, ViewData view,
            DateTime startDate, IReadOnlyList<TeamMemberItem> items, int xZoom, int yZoom)
        {
            PseudoDrawing.Brush brushOverallocated = new AlveTra.PseudoDrawing.SolidBrush(TeamMembersPlannerControl.Color_Overallocated);
            
            DateTime startTime = view.mFile.DateTimeSettings.DefaultStartTimeAsDate;
            DateTime finishTime = view.mFile.DateTimeSettings.DefaultEndTimeAsDate;
            bool hourPowerScale = ((int)view.Timescale.BottomTier.Units >= (int)TimeUnit.Hours);

            var barHeight = view.TPLayout.BarHeightTeamPlanner;
            
            float stepTime = GanttUnit.GetStep(view.Timescale, view.mFile.DatePattern,
                view.Timescale.BottomTier.Units, view.Timescale.Size,
                view.Timescale.BottomTier.Count,
                view.Timescale.BottomTier.Units == view.Timescale.MiddleTier.Units &&
                view.Timescale.BottomTier.Count == view.Timescale.MiddleTier.Count, xZoom);


            var sumHeight = 0f;
            for (int i = 0; i < items.Count; i++)
            {
                var teamMemberItem = items[i];
                
                var email = teamMemberItem.Resource.EmailAddress.ToLower();
                // Overallocations come from the team calendar keyed by lowercased e-mail, not from
                // the resource calendar used for the background hatch.
                var memberCalendar = Velvario.TeamScheduling.TeamWorkSchedule.Instance.TeamCalendar.GetTeamMemberCalendar(email);
                var collapsedUsage = teamMemberItem.Resource.CollapsedInResourceUsage;
                var itemHeight = collapsedUsage
                    ? barHeight
                    : barHeight * teamMemberItem.Resource.RollupAssignments.Rows;
                
                var ranges = memberCalendar?.GetOverallocationIntervals() 
                    ?? new TeamMemberWorkScheduleCalendar.DateRange[]{};
                foreach (var range in ranges)
                {
                    var start = range.Start;
                    var finish = range.Finish;
                    
                    // Same hour-scale snapping as the project markers, applied to both ends of
                    // each interval.
                    if (hourPowerScale)
                    {
                        if (start.Hour < startTime.Hour || (start.Hour == startTime.Hour && start.Minute == startTime.Minute && start.Second == startTime.Second))
                            start = start.Date;
                        
                        if (finish.Hour >= finishTime.Hour)
                            finish = finish.Date.AddDays(1);
                    }
                    
                    var x = (float)(start - startDate).TotalDays * stepTime;
                    // One pixel is taken off the width, e.g. two days at 30 px/day give 59 px.
                    var width = (float)((finish - start).TotalDays * stepTime) - 1;
                    
                    var y = sumHeight;
                    var height = itemHeight;
                    
                    g.FillRectangle(brushOverallocated, x, y, width, height);
                }

                // Advances even when there were no intervals, so bands stay aligned with the
                // background and grid rows.
                sumHeight += itemHeight;
            }

        }

        /// <summary>
        /// Overallocation fills are drawn first so the bars sit on top of them.
        /// </summary>
        public static void DrawAssignments(PseudoDrawing.Graphics g, ViewData view, TeamMembersPlannerControl planner,
            DateTime startDate, IReadOnlyList<TeamMemberItem> items, int xZoom, int yZoom)
        {
            DrawOverallocations(g, view, startDate, items, xZoom, yZoom);


            int width = g.ClipBounds.Width;
            int height = g.ClipBounds.Height;
            int barHeight = view.TPLayout.BarHeightTeamPlanner;

            float stepTime = GanttUnit.GetStep(view.Timescale, view.mFile.DatePattern,
                view.Timescale.BottomTier.Units, view.Timescale.Size,
                view.Timescale.BottomTier.Count,
                view.Timescale.BottomTier.Units == view.Timescale.MiddleTier.Units &&
                view.Timescale.BottomTier.Count == view.Timescale.MiddleTier.Count, xZoom);


            DateTime startTime = view.mFile.DateTimeSettings.DefaultStartTimeAsDate;
            DateTime finishTime = view.mFile.DateTimeSettings.DefaultEndTimeAsDate;


            //helper variables no need to compute each iteration

            var sumHeight = 0f;
            for (int i = 0; i < items.Count; i++)
            {
                var teamMemberItem = items[i];
                var assignments = teamMemberItem.Assignments;

                var collapsedUsage = teamMemberItem.Resource.CollapsedInResourceUsage;
                var itemHeight = collapsedUsage
                    ? barHeight
                    : barHeight * teamMemberItem.Resource.RollupAssignments.Rows;


                for (int j = 0; j < assignments.Count; j++)
                {
                    var assignment = assignments[j];
                    var resourceAssignment = assignment.ResourceAssignment;

                    // A collapsed member draws every assignment on its first row, so bars can
                    // overlap; an expanded member uses each assignment's own row.
                    var row = collapsedUsage ? 0 : resourceAssignment.Row;

                    // e.g. row 2 with 20-pixel bars in a band starting at 60 puts the row top at y
                    // = 100.
                    var y = sumHeight + row * barHeight;

                    // Bars reaching below the clip height, or ending at or above the clip top, are
                    // skipped without a new DrawingInfo, so those items keep whatever rectangle
                    // they had before.
                    if (y + barHeight > height)
                        continue;
                    if (y + barHeight <= g.Clip.Y)
                        continue;


                    // Both ends are cut to whole days, so a bar always starts and ends on day
                    // boundaries.
                    DateTime start = resourceAssignment.Start.Date;
                    DateTime finish = resourceAssignment.Finish.Date;

                    // Assignments that finished before the visible start are not drawn.
                    if (finish < startDate)
                        continue;

                    bool hourPowerScale = (int)view.Timescale.BottomTier.Units >= (int)TimeUnit.Hours;
                    if (hourPowerScale)
                    {
                        if (start.Hour < startTime.Hour || (start.Hour == startTime.Hour && start.Minute == startTime.Minute && start.Second == startTime.Second))
                            start = start.Date;

                        if (finish.Hour >= finishTime.Hour)
                            finish = finish.Date.AddDays(1);
                    }

                    // Bar length is day span times stepTime minus 2 pixels, e.g. 3 days at 30
                    // px/day gives 88 px.
                    double duration = (finish - start).TotalDays * stepTime - 2;

                    float x = (float)(start - startDate).TotalDays * stepTime;
                    // The bar starts 3 pixels below its row top and is 6 pixels shorter than the
                    // row, leaving a 3-pixel margin above and below.
                    float sx = 3 + y;
                    float sdur = (float)duration;
                    float h = barHeight - 6;

                    // Bars starting right of the clip width are skipped; bars starting left of
                    // zero are still drawn with a negative x.
                    if (x > width)
                        continue;

                    // Only the rectangle is stored here, on the guide's modified copy; DrawGuides
                    // adds the drag offset to it afterwards.
                    if (planner.Guide?.OriginalItem == assignment)
                    {
                        //dragged editing item is drawn last and is not overlapped
                        planner.Guide.ModifiedItem.DrawingInfo = new DrawingInfo()
                        {
                            X = x,
                            Y = sx,
                            Width = sdur,
                            Height = h
                        };
                    }
                    else if (planner.SelectedAssignment == assignment || planner.HoveredAssignment == assignment)
                    {
                        // Selected and hovered bars both get the blue-bordered drawing.
                        DrawAssignment_Selected(g, view, planner, assignment, x, sx, sdur, h);
                    }
                    else
                    {
                        DrawAssignment(g, view, planner, assignment, x, sx, sdur, h);
                    }
                }

                sumHeight += itemHeight;
            }
        }

        /// <summary>
        /// The rectangle is stored before anything else, so the item keeps it even when the method
        /// returns early. Layers are: grey bar, blue progress part, task name on the upper half,
        /// project name on the lower half, then a dark border.
        /// </summary>
        public static void DrawAssignment(
            PseudoDrawing.Graphics g, ViewData view, TeamMembersPlannerControl planner,
            AssignmentItem assignment, float x, float y, float width, float height)
        {
            assignment.DrawingInfo = new DrawingInfo()
            {
                X = x,
                Y = y,
                Width = width,
                Height = height
            };

            // Alpha 230 leaves the grey slightly see-through over the overallocation fill beneath.
            PseudoDrawing.Brush brush = new AlveTra.PseudoDrawing.SolidBrush(PseudoDrawing.Color.FromArgb(230, 130, 130, 130));

            g.FillRectangle(brush, x, y, width, height);

            var assignmentInfo = assignment.ResourceAssignment.Tag as Velvario.TeamScheduling.API.Models.AssignmentInfo; 
            var taskInfo = Velvario.TeamScheduling.TeamWorkSchedule.Instance.GetTaskById(assignmentInfo.TeamTaskId);
            // Missing task or project info leaves only the grey bar, with no text or border.
            if (taskInfo == null) return;

            var projectInfo = Velvario.TeamScheduling.TeamWorkSchedule.Instance.GetProjectById(taskInfo.TeamProjectId);
            if (projectInfo == null)
                return;

            // PercentComplete multiplies the width directly, so it is taken as a 0 to 1 fraction:
            // 0.25 on a 100-pixel bar fills 25 pixels.
            if (taskInfo.PercentComplete > 0)
            {
                PseudoDrawing.Brush brushComplete =
                    new AlveTra.PseudoDrawing.SolidBrush(PseudoDrawing.Color.FromArgb(135, 176, 221));
                g.FillRectangle(brushComplete, x, y, (float) (width * taskInfo.PercentComplete), height);
            }

            var font = new AlveTra.PseudoDrawing.Font("Arial", 9, AlveTra.PseudoDrawing.FontStyle.Regular, AlveTra.PseudoDrawing.GraphicsUnit.Point);

            var stringFormat = new AlveTra.PseudoDrawing.StringFormat()
            {
                Alignment = AlveTra.PseudoDrawing.StringAlignment.Near,
                LineAlignment = AlveTra.PseudoDrawing.StringAlignment.Center,
                Trimming = AlveTra.PseudoDrawing.StringTrimming.EllipsisCharacter,
            };

            float x1 = x + 2;
            // Each text line gets half the bar height minus 2; for a 14-pixel bar the name sits at
            // y+2 to y+7 and the project at y+7 to y+12, both 6 pixels narrower than the bar and
            // cut with an ellipsis.
            float hMax = height / 2f;
            float y1 = y + 2;
            float h1 = hMax - 2;
            float y2 = y1 + h1;
            float h2 = hMax - 2;
            g.DrawString(taskInfo.Name ?? "", font, PseudoDrawing.Brushes.White,
                x1, y1, width - 6, h1, stringFormat);
            g.DrawString($"Project: {projectInfo?.Name ?? ""}", font, PseudoDrawing.Brushes.White,
                x1, y2, width - 6, h2, stringFormat);


            // A hovered bar gets a 1-pixel border on its exact bounds; any other bar gets a
            // 2-pixel border inset by one pixel.
            if (planner.HoveredAssignment == assignment)
            {
                var pen2 = new AlveTra.PseudoDrawing.Pen(PseudoDrawing.Color.FromArgb(70, 70, 70), 1);
                g.DrawRectangle(pen2, x, y, width, height);
            }
            else
            {
                var pen1 = new AlveTra.PseudoDrawing.Pen(PseudoDrawing.Color.FromArgb(70, 70, 70), 2);
                g.DrawRectangle(pen1, x + 1, y + 1, width - 1, height - 1);
            }
        }

        /// <summary>
        /// Same as DrawAssignment but with a blue border and, when editable, a resize handle; here
        /// missing task info draws only the grey bar.
        /// </summary>
        public static void DrawAssignment_Selected(
            PseudoDrawing.Graphics g, ViewData view, TeamMembersPlannerControl planner,
            AssignmentItem assignment, float x, float y, float width, float height)
        {
            assignment.DrawingInfo = new DrawingInfo()
            {
                X = x,
                Y = y,
                Width = width,
                Height = height
            };

            PseudoDrawing.Brush brush = new AlveTra.PseudoDrawing.SolidBrush(PseudoDrawing.Color.FromArgb(230, 130, 130, 130));

            g.FillRectangle(brush, x, y, width, height);

            var assignmentInfo = assignment.ResourceAssignment.Tag as Velvario.TeamScheduling.API.Models.AssignmentInfo; 
            var taskInfo = Velvario.TeamScheduling.TeamWorkSchedule.Instance.GetTaskById(assignmentInfo.TeamTaskId);
            if (taskInfo == null) return;
            var projectInfo = Velvario.TeamScheduling.TeamWorkSchedule.Instance.GetProjectById(taskInfo.TeamProjectId);

            if (taskInfo.PercentComplete > 0)
            {
                PseudoDrawing.Brush brushComplete =
                    new AlveTra.PseudoDrawing.SolidBrush(PseudoDrawing.Color.FromArgb(135, 176, 221));
                g.FillRectangle(brushComplete, x, y, (float) (width * taskInfo.PercentComplete), height);
            }

            var font = new AlveTra.PseudoDrawing.Font("Arial", 9, AlveTra.PseudoDrawing.FontStyle.Regular, AlveTra.PseudoDrawing.GraphicsUnit.Point);

            var stringFormat = new AlveTra.PseudoDrawing.StringFormat()
            {
                Alignment = AlveTra.PseudoDrawing.StringAlignment.Near,
                LineAlignment = AlveTra.PseudoDrawing.StringAlignment.Center,
                Trimming = AlveTra.PseudoDrawing.StringTrimming.EllipsisCharacter,
            };

            float x1 = x + 2;
            float hMax = height / 2f;
            float y1 = y + 2;
            float h1 = hMax - 2;
            float y2 = y1 + h1;
            float h2 = hMax - 2;
            g.DrawString(taskInfo.Name ?? "", font, PseudoDrawing.Brushes.White,
                x1, y1, width - 6, h1, stringFormat);
            g.DrawString($"Project: {projectInfo?.Name ?? ""}", font, PseudoDrawing.Brushes.White,
                x1, y2, width - 6, h2, stringFormat);

            // Inset one pixel like the grey 2-pixel border in DrawAssignment, so the blue replaces
            // it exactly.
            var pen4 =
                new AlveTra.PseudoDrawing.Pen(
                    PseudoDrawing.Color.FromArgb(0xFF, 0x0A, 0x76, 0xDB), 2);
            g.DrawRectangle(pen4, x + 1, y + 1, width - 1, height - 1);
            
            //don't draw handle if task is statused/has %complete (aka can't be editable)
            if (planner.Editable && taskInfo.PercentComplete == 0 && assignment.GetLocalTask() != null)
            {
                float xg = x + (width - 2) - 2;
                float yg1 = y + 2 + 2;
                float yg2 = y + height - 2 - 1;

                var penDrag =
                    new AlveTra.PseudoDrawing.Pen(
                        PseudoDrawing.Color.FromArgb(0xFF, 0x0A, 0x76, 0xDB), 2);
                g.DrawLine(penDrag, xg, yg1, xg, yg2);
            }
        }

        /// <summary>
        /// MoveItem adds OffsetX to the copy's X and Resize adds it to Width. Because the offset is
        /// added to the stored rectangle, DrawAssignments has to refresh ModifiedItem.DrawingInfo
        /// in the same paint, or repeated calls keep adding the offset.
        /// </summary>
        public static void DrawGuides(PseudoDrawing.Graphics g, ViewData view, TeamMembersPlannerControl planner)
        {
            if (planner.Guide == null)
                return;

            var modItem = planner.Guide.ModifiedItem;
            if (modItem != null)
            {
                if (planner.Guide.EditType == TeamMembersPlannerControl.EditingGuide.EditTypes.MoveItem)
                    modItem.DrawingInfo.X += planner.Guide.OffsetX;
                else if (planner.Guide.EditType == TeamMembersPlannerControl.EditingGuide.EditTypes.Resize)
                    modItem.DrawingInfo.Width += planner.Guide.OffsetX;
                // A copy is assigned so that later offsets on the modified item do not move the
                // original's rectangle.
                planner.Guide.OriginalItem.DrawingInfo = modItem.DrawingInfo.Clone();

                // Drawn with the plain variant, so the dragged bar has a grey border, 1 pixel if
                // it is also the hovered item.
                DrawAssignment(g, view, planner, modItem, modItem.DrawingInfo.X,
                    modItem.DrawingInfo.Y, modItem.DrawingInfo.Width,
                    modItem.DrawingInfo.Height);
            }
        }
    }
}
