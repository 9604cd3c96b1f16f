using System;
using System.Collections.Generic;
using ValdeTra.Mpp;

namespace Velvario.CommonAppLogic
{
    /// <summary>
    /// The Gantt chart of a screen: one bar (or one row of bars) for each task of the grid, the
    /// links between them, the background shading and lines, and the timescale above.
    /// </summary>
    public class GanttChartViewModelPackage : IViewModelPackage
    {
        /// <summary>
        /// One bar of a task as a bar style of the view draws it: where it lies in pixels from the
        /// chart start, its shape, pattern and colour, the bullets at its ends and the texts around
        /// it.
        /// </summary>
        public class GanttBarViewModelPackage : IViewModelPackage
        {
            public Task task;
            public int offset;
            public int width;

            public MPPColor barColor;
            public int barShape;
            public int barPattern;

            public int startBulletShape;
            public int startBulletType;
            public MPPColor startBulletColor;
            public int endBulletShape;
            public int endBulletType;
            public MPPColor endBulletColor;

            public string textBarLeft = "";
            public string textBarRight = "";
            public string textBarInside = "";

            /// <summary>
            /// The task's bar in the first bar style of the active view that applies to the task;
            /// with none, a bar from the task's start to its finish with no style.
            /// </summary>
            public GanttBarViewModelPackage(Task task, float tierWidth, DateTime ganttStart, DateTime firstTask, double dayMinWorkingHours, double dayMaxWorkingHours)
            {
                this.task = task;
                foreach (BarStyleGanttChart style in BarStyles(task))
                {
                    if (SetBar(style, tierWidth, ganttStart, firstTask, dayMinWorkingHours, dayMaxWorkingHours))
                    {
                        return;
                    }
                }
                SetPosition((DateTime)task.Start, (DateTime)task.Finish, tierWidth, ganttStart, dayMinWorkingHours, dayMaxWorkingHours);
            }

            internal GanttBarViewModelPackage(Task task)
            {
                this.task = task;
            }

            internal static IEnumerable<BarStyleGanttChart> BarStyles(Task task)
            {
                ViewData view = task.ParentFile.ActiveViewData;
                if (task.IsNull || view == null || view.BarStyles == null)
                {
                    yield break;
                }
                foreach (BarStyleGanttChart style in view.BarStyles)
                {
                    if (style.Bar_Type == 2 && !view.GLayout.ShowSplit) continue;
                    if (Task.CheckStyleGantt(task, style.Style_ShowForTasks, style.Style_HideForTasks))
                    {
                        yield return style;
                    }
                }
            }

            /// <summary>
            /// Places and paints the bar as the style draws it, the task's own format of the same
            /// bar type taking precedence; false when the style gives no bar for the task.
            /// </summary>
            internal bool SetBar(BarStyleGanttChart style, float tierWidth, DateTime ganttStart, DateTime firstTask, double dayMinWorkingHours, double dayMaxWorkingHours)
            {
                double start, finish;
                if (!Task.SetDrawStartFinish(task, out start, out finish, style.Style_From, style.Style_To, 1, true))
                {
                    return false;
                }
                SetPosition(firstTask.Date.AddDays(start), firstTask.Date.AddDays(finish), tierWidth, ganttStart, dayMinWorkingHours, dayMaxWorkingHours);

                BarStyleGanttChartEx custom = null;
                Format format = (Format)task.Styles[task.ParentFile.ActiveViewData.Name];
                if (format != null && format.HasBarStyles)
                {
                    foreach (BarStyleGanttChartEx loop in format.BarStyles)
                    {
                        if (loop != null && loop.Bar_Type == style.Bar_Type)
                        {
                            custom = loop;
                            break;
                        }
                    }
                }
                if (custom != null)
                {
                    SetLook(custom.Start_Shape, custom.Start_Type, custom.Start_Color, custom.Middle_Shape, custom.Middle_Pattern, custom.Middle_Color,
                        custom.End_Shape, custom.End_Type, custom.End_Color, custom.Bar_Left, custom.Bar_Right, custom.Bar_Inside, custom.Color_RGB);
                }
                else
                {
                    SetLook(style.Start_Shape, style.Start_Type, style.Start_Color, style.Middle_Shape, style.Middle_Pattern, style.Middle_Color,
                        style.End_Shape, style.End_Type, style.End_Color, style.Bar_Left, style.Bar_Right, style.Bar_Inside, style.Color_RGB);
                }
                return true;
            }

            private void SetLook(int startShape, int startType, int startColor, int middleShape, int middlePattern, int middleColor,
                int endShape, int endType, int endColor, int barLeft, int barRight, int barInside, bool colorRGB)
            {
                startBulletShape = startShape;
                startBulletType = startType;
                startBulletColor = MPPColors.GetColor(startColor, colorRGB);
                barShape = middleShape;
                barPattern = middlePattern;
                barColor = MPPColors.GetColor(middleColor, colorRGB);
                endBulletShape = endShape;
                endBulletType = endType;
                endBulletColor = MPPColors.GetColor(endColor, colorRGB);
                textBarLeft = GetText(barLeft);
                textBarRight = GetText(barRight);
                textBarInside = GetText(barInside);
            }

            private string GetText(int fieldId)
            {
                if (fieldId == ViewData.DATA_DRAWING)
                {
                    return "";
                }
                return task.GetTaskFieldText(fieldId, task.ParentFile.OptionsViewDate.Default, task.ParentFile.Lang);
            }

            private void SetPosition(DateTime start, DateTime finish, float tierWidth, DateTime ganttStart, double dayMinWorkingHours, double dayMaxWorkingHours)
            {
                offset = (int)(GetDays(start, ganttStart, dayMinWorkingHours, dayMaxWorkingHours) * tierWidth);
                width = Math.Max(0, (int)(GetDays(finish, ganttStart, dayMinWorkingHours, dayMaxWorkingHours) * tierWidth) - offset);
            }

            /// <summary>
            /// Days from the chart start to the date, the working part of each day (from the
            /// earliest working hour to the latest) spread over the whole day cell. With no working
            /// part (min above max) the time of day counts as it is.
            /// </summary>
            private static double GetDays(DateTime date, DateTime ganttStart, double dayMinWorkingHours, double dayMaxWorkingHours)
            {
                double dayPart = date.TimeOfDay.TotalDays;
                if (dayMaxWorkingHours > dayMinWorkingHours)
                {
                    dayPart = Math.Min(1, Math.Max(0, (dayPart - dayMinWorkingHours) / (dayMaxWorkingHours - dayMinWorkingHours)));
                }
                return (date.Date - ganttStart).TotalDays + dayPart;
            }
        }

        /// <summary>
        /// The bars of one task, one for each bar style of the view that applies to it, in the
        /// order of the styles.
        /// </summary>
        public class GanttBarsViewModelPackage : IViewModelPackage
        {
            public Task task;
            public List<GanttBarViewModelPackage> Bars = new List<GanttBarViewModelPackage>();

            public GanttBarsViewModelPackage(Task task, float tierWidth, DateTime ganttStart, DateTime firstTask, double dayMinWorkingHours, double dayMaxWorkingHours)
            {
                this.task = task;
                foreach (BarStyleGanttChart style in GanttBarViewModelPackage.BarStyles(task))
                {
                    GanttBarViewModelPackage bar = new GanttBarViewModelPackage(task);
                    if (bar.SetBar(style, tierWidth, ganttStart, firstTask, dayMinWorkingHours, dayMaxWorkingHours))
                    {
                        Bars.Add(bar);
                    }
                }
            }
        }

        public class GanttLinkViewModelPackage : IViewModelPackage
        {
            public GanttBarViewModelPackage first;
            public GanttBarViewModelPackage last;
            public RelationEnum linkType;
            public MPPColor color;
        }

        /// <summary>
        /// Shading of the non-working time as (left, right) pixel pairs and the x of each vertical
        /// line, with the timescale's shading pattern and colour.
        /// </summary>
        public class GanttBackgroundViewModelPackage : IViewModelPackage
        {
            public int pattern;
            public int color;
            public List<Tuple<int, int>> nonworkingIntervalsOffsets = new List<Tuple<int, int>>();
            public List<int> verticalSeparatorsOffsets = new List<int>();
        }

        public int width;
        public List<GanttBarViewModelPackage> bars = new List<GanttBarViewModelPackage>();
        public List<GanttBarsViewModelPackage> allBars = new List<GanttBarsViewModelPackage>();
        public List<GanttLinkViewModelPackage> links = new List<GanttLinkViewModelPackage>();
        public GanttBackgroundViewModelPackage backgroundPackage;
        public TimescaleViewModelPackage timescalePackage;
    }
}
