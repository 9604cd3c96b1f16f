/*
 * Builds an OxyPlot chart of project task or resource data from a chart definition and draws it
 * onto a graphics target. The constructor picks a builder for each data series by its field
 * category. Task-name, resource-name and task-resource-name builders first gather Item rows (an
 * id, a label and a numeric value, optionally filtered and grouped through a view) and hand them
 * to CreateSeries. Task-time builders read one value per project day instead. Every builder except
 * the pie paths also overwrites the shared m_YAxis/m_XAxis pair, which SetAxes adds only once all
 * series exist, so the last axis-setting series decides the axes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlveTra;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using AlveTra.PseudoDrawing;
using ValdeTra.Mpp;
using static ValdeTra.src.mpp.Report;

namespace PrileFen.Reports.NewVisualReports.VisualElements
{
	public class ChartElement : VisualElement
	{
		/// <summary>
		/// One data row before it becomes a chart point. Id is the x position for line charts: a
		/// group index when grouped, a resource UniqueID or a task ID otherwise.
		/// </summary>
		private class Item
		{
			public int Id;
			public string Label;
			public double Value;
		}
		public readonly ChartDefinition ChartDefinition;
		private readonly MPPFile m_ProjectFile;
		private readonly CPGraphicsRenderContext m_GraphicsRenderContext;
		private readonly PlotModel m_PlotModel;
		/// <summary>
		/// Replaced by each non-pie series build; only the value left after the constructor's loop
		/// reaches the plot.
		/// </summary>
		private Axis m_YAxis;
		private Axis m_XAxis;
		/// <summary>
		/// Labels longer than this are cut by Truncate, so "Design review phase" is shown as
		/// "Design revi...".
		/// </summary>
		private const int TruncateAfter = 11;
		public string Title = "Chart Title";
		/// <summary>
		/// Default render size, kept only when the platform is neither mobile nor Windows. Draw
		/// renders into a rectangle of exactly Width by Height.
		/// </summary>
		public int Width = 400;
		public int Height = 300;
		private readonly Dictionary<int, string> m_LabelsMapping = new Dictionary<int, string>();
		public ChartElement(MPPFile file, ChartDefinition chartDef)
		{
			m_ProjectFile = file;
			this.ChartDefinition = chartDef;
			// Rectangle carries the layout size, so it is resynced whenever Width or Height
			// changes below.
			this.Rectangle.Width = this.Width;
			this.Rectangle.Height = this.Height;
			this.m_GraphicsRenderContext = new CPGraphicsRenderContext();
			this.m_PlotModel = new PlotModel
			{
				Title = chartDef.Title,
				PlotType = PlotType.XY,
				TitleFontSize = 13,
				Legends = { new OxyPlot.Legends.Legend { LegendSymbolLength = 8, LegendTitleFontSize = 11 } },
			};
			if (Global.Platform == Platform.Android || Global.Platform == Platform.IOS)
			{
				this.m_PlotModel.TitleFontSize = 11;
				this.Width = 350;
				this.Height = 300;
				this.Rectangle.Width = this.Width;
				this.Rectangle.Height = this.Height;
				this.m_PlotModel.Title += " ";//Dont know why but just concatenating string makes title view not clipped
			}
			else if (Global.Platform == Platform.Windows)
			{
				this.m_PlotModel.TitleFontSize = 13;
				this.Width = 410;
				this.Height = 414;
				this.Rectangle.Width = this.Width;
				this.Rectangle.Height = this.Height;
				this.m_PlotModel.Title += " ";//Dont know why but just concatenating string makes title view not clipped
			}
			// A definition without series still gets an empty line series, and the early return
			// skips the series loop and SetAxes.
			if (chartDef.Series.Count == 0)
			{
				this.m_PlotModel.Series.Add(new LineSeries());
				return;
			}
			foreach (ChartDefinition.DataSeries series in chartDef.Series)
			{
				// Categories not matched here leave ser null, and builders return null when they
				// find no rows, so such series are simply skipped.
				Series ser = null;
				if (series.FieldCategory == ChartDefinition.DataSeries.Categories.Task_Name)
				{
					ser = this.GetSeries_TaskName(chartDef, series);
				}
				else if (series.FieldCategory == ChartDefinition.DataSeries.Categories.Task_Resource_Names)
				{
					ser = this.GetSeries_TaskName(chartDef, series, true);
				}
				else if (series.FieldCategory == ChartDefinition.DataSeries.Categories.Task_Time)
				{
					ser = this.GetSeries_TaskTime(chartDef, series);
				}
				else if (series.FieldCategory == ChartDefinition.DataSeries.Categories.Resource_Name)
				{
					ser = this.GetSeries_ResourceName(chartDef, series);
				}
				if (ser != null)
				{
					m_PlotModel.Series.Add(ser);
				}
			}
			// Runs after the loop because each builder overwrites the shared axis fields.
			this.SetAxes();
		}
		/// <summary>
		/// Adds whichever axes the last axis-setting builder left; pie series set none, so a
		/// pie-only chart adds no axes here.
		/// </summary>
		private void SetAxes()
		{
			if (this.m_YAxis != null)
			{
				this.m_PlotModel.Axes.Add(this.m_YAxis);
			}
			if (m_XAxis != null)
			{
				m_PlotModel.Axes.Add(m_XAxis);
			}
		}
		public override void Draw(Graphics g, PageInfoVisualTableReport pageInfo, PointF point)
		{
			// Save and Restore bracket the render so changes the plot makes to the graphics state
			// do not carry over to later drawing.
			g.Save();
			this.m_GraphicsRenderContext.SetGraphicsTarget(g);
			IPlotModel plotModel = this.m_PlotModel;
			// Passing true makes the model refresh its data from the series before rendering.
			plotModel.Update(true);
			plotModel.Render(this.m_GraphicsRenderContext, new OxyRect(0, 0, this.Width, this.Height));
			g.Restore();
		}
		/// <summary>
		/// Turns gathered rows into one OxyPlot series of the defined type and sets the matching
		/// axis pair. Callers pass only non-empty item lists, which the Min and Max calls in the
		/// bar case rely on.
		/// </summary>
		private Series CreateSeries(ChartDefinition chartDef, ChartDefinition.DataSeries seriesDef, List<Item> items, bool isGroup, Dictionary<string, double> groups, Dictionary<int, string> groupIdLabelMap, bool isResourceNames)
		{
			Series ser = null;
			switch (seriesDef.Type)
			{
				case ChartDefinition.DataSeries.Types.Line:
					LineSeries lineSeries = new LineSeries();
					foreach (Item item in items)
					{
						lineSeries.Points.Add(new DataPoint(item.Id, item.Value));
					}
					ser = lineSeries;
					// The value axis labels its ticks through FormatYLabel, so costs, durations
					// and work show in project units.
					m_YAxis = new LinearAxis
					{
						Position = OxyPlot.Axes.AxisPosition.Left,
						MinorTickSize = 0,
						IntervalLength = 23,
						MaximumPadding = 0.23f,
						LabelFormatter = (val) =>
						{
							return this.FormatYLabel(val, chartDef);
						},
					};
					m_XAxis = new LinearAxis()
					{
						Angle = -45,
						Position = OxyPlot.Axes.AxisPosition.Bottom,
						MinorTickSize = 0.0d,
						MajorStep = items.Count > 10 ? items.Count / 10 : 1,
						LabelFormatter = (val) => chartDef.IsResource ? this.Format_X_LineChart_Resource(val, isGroup, groupIdLabelMap) : this.Format_X_LineChart_Task(val, isResourceNames, isGroup, groupIdLabelMap),
					};
					if (isGroup) ((Axis)m_XAxis).MinorTickSize = 0;
					break;
				case ChartDefinition.DataSeries.Types.Bar:
					BarSeries barSeries = new BarSeries();
					barSeries.StrokeThickness = 0;
					// An index of -1 lets each bar take its position in the list as its category,
					// so bar order matches the label order added to catAxis.
					barSeries.Items.AddRange(items.Select(item => new BarItem(item.Value, -1)));
					ser = barSeries;
					CategoryAxis catAxis = new CategoryAxis
					{
						Position = OxyPlot.Axes.AxisPosition.Left,
						MajorTickSize = 0,
					};
					catAxis.Labels.AddRange(items.Select(item => item.Label));
					var set = items.Select(i => i.Value);
					// Ungrouped charts label every fifth category, which keeps long task or
					// resource lists readable.
					if (!isGroup) catAxis.MajorStep = 5;
					var minVal = set.Min();
					var maxVal = set.Max();
					LinearAxis linearAxis = new LinearAxis()
					{
						Position = OxyPlot.Axes.AxisPosition.Bottom,
						MinorTickSize = 0,
						IntervalLength = 23,
						MaximumPadding = 0.23,
						LabelFormatter = (val) =>
						{
							return this.FormatYLabel(val, chartDef);
						},
						AbsoluteMinimum = Math.Min(0, minVal),
						MinimumPadding = 0,
						MajorGridlineStyle = LineStyle.Solid,
						MajorTickSize = 0,
						Angle = -45,
					};
					m_PlotModel.PlotAreaBorderThickness = new OxyThickness(0);
					m_YAxis = catAxis;
					m_XAxis = linearAxis;
					break;
				case ChartDefinition.DataSeries.Types.Column:
					// The keys bind values to the left linear axis and categories to the bottom
					// axis, so the bars stand upright as columns.
					BarSeries columnSeries = new BarSeries { XAxisKey = "x", YAxisKey = "y" };
					columnSeries.Items.AddRange(items.Select(item => new BarItem(item.Value, -1)));
					ser = columnSeries;
					CategoryAxis catAxis2 = new CategoryAxis
					{
						Key = "y",
						Position = OxyPlot.Axes.AxisPosition.Bottom,
						Angle = -45
					};
					catAxis2.Labels.AddRange(items.Select(item => item.Label));
					if (!isGroup) catAxis2.MajorStep = 5;
					LinearAxis axis2 = new LinearAxis()
					{
						Key = "x",
						Position = OxyPlot.Axes.AxisPosition.Left,
						MinorTickSize = 0,
						IntervalLength = 23,
						MaximumPadding = 0.23f,
						LabelFormatter = (val) =>
						{
							return this.FormatYLabel(val, chartDef);
						},
					};
					m_YAxis = axis2;
					m_XAxis = catAxis2;
					break;
				case ChartDefinition.DataSeries.Types.Pie:
					PieSeries pieSeries = new PieSeries();
					// Only positive values get a slice, so zero, negative and NaN values are left
					// out of the pie.
					foreach (Item item in items.Where(item=>item.Value>0))
					{
						pieSeries.Slices.Add(new PieSlice(item.Label, item.Value));
					}
					pieSeries.OutsideLabelFormat = ""; //Hide outside labels
					// Zero-length ticks go with the hidden outside labels so that no lines point
					// at empty text.
					pieSeries.TickHorizontalLength = 0;
					pieSeries.TickRadialLength = 0;
					pieSeries.RenderInLegend = false;
					ser = pieSeries;
					break;
			}
			if (ser != null)
			{
				// The series title is the display name of the charted column, taken from the
				// resource or the task column set to match the chart kind.
				if (chartDef.IsResource)
				{
					ser.Title = this.m_ProjectFile.ColumnsResource[seriesDef.Field].ToString();
				}
				else
				{
					ser.Title = this.m_ProjectFile.ColumnsTask[seriesDef.Field].ToString();
				}
			}
			return ser;
		}
		/// <summary>
		/// Collects resource rows for one series. With a filter, a resource-sheet view is filled
		/// and filtered, then optionally grouped; without one, every resource is charted by
		/// UniqueID.
		/// </summary>
		private Series GetSeries_ResourceName(ChartDefinition chartDef, ChartDefinition.DataSeries seriesDef)
		{
			Dictionary<string, double> groups = new Dictionary<string, double>();
			Dictionary<int, string> groupIdLabelMap = new Dictionary<int, string>();
			// A group name equal to the localized no-group entry means ungrouped.
			bool isGroup = !string.IsNullOrEmpty(chartDef.GroupName) && chartDef.GroupName != m_ProjectFile.Lang.ValueForKey("kGroup_NoResource");
			List<Item> items = new List<Item>();
			if (!string.IsNullOrEmpty(chartDef.FilterName))
			{
				ViewData viewData = new ViewData();
				viewData.mFile = this.m_ProjectFile;
				viewData.Name = this.m_ProjectFile.Lang.ValueForKey("kView_Resource_Sheet");
				viewData.FilterName = chartDef.FilterName;
				if (!string.IsNullOrEmpty(chartDef.GroupName))
				{
					viewData.GroupName = chartDef.GroupName;
				}
				viewData.Highlight = false;
				viewData.ItemsType = ClassType.Resource;
				viewData.ScreenType = ScreenTypes.ScreenResourceSheet;
				viewData.SetRel(this.m_ProjectFile);
				viewData.Fill(this.m_ProjectFile, this.m_ProjectFile.Lang.ValueForKey("kView_Resource_Sheet"));
				viewData.PrepareSubviews();
				// A group the file lacks leaves the view ungrouped.
				isGroup &= viewData.Group?.Name == chartDef.GroupName;
				if (viewData.Filter != null)
				{
					// The filter is applied only when the view resolved one from FilterName.
					viewData.FilterAllResources(this.m_ProjectFile.AllResources);
				}
				var allRes = viewData.AllFiltredResource.Cast<ValdeTra.Mpp.Resource>().ToList();
				if (isGroup)
				{
					// Header rows mark each group and precede its members, so values are summed
					// under the last header seen. For example, rows A, r1 (2), r2 (3), B, r3 (4)
					// give A = 5 and B = 4.
					var arr = viewData.Group.GroupList(new ValdeTra.Support.Collections.ArrayList(allRes), this.m_ProjectFile, this.m_ProjectFile.Lang.ValueForKey("kView_Task_Sheet"));
					string grouping = null;
					foreach (ValdeTra.Mpp.Resource res in arr)
					{
						if (res.IsGroup)
						{
							grouping = res.Name;
						}
						else
						{
							if (!groups.ContainsKey(grouping))
							{
								groups.Add(grouping, 0);
							}
							groups[grouping] += this.GetValueFromField(seriesDef.Field, res);
						}
					}
					// Groups get ids 0, 1, 2… in dictionary enumeration order; groupIdLabelMap
					// keeps that index-to-name mapping so line charts can label their x ticks.
					int idx = 0;
					foreach (var grp in groups)
					{
						groupIdLabelMap.Add(idx, grp.Key);
						items.Add(new Item() { Id = idx, Label = grp.Key, Value = grp.Value });
						++idx;
					}
				}
				else
				{
					items.AddRange(allRes.Select(res => new Item() { Id = res.UniqueID, Label = Truncate(res.Name.Trim(), TruncateAfter), Value = this.GetValueFromField(seriesDef.Field, res) }));
				}
			}
			else
			{
				items.AddRange(this.m_ProjectFile.AllResources.Cast<ValdeTra.Mpp.Resource>()
					.Select(res => new Item() { Id = res.UniqueID, Label = Truncate(res.Name.Trim(), TruncateAfter), Value = this.GetValueFromField(seriesDef.Field, res) }));
			}
			// No rows means no series, and the constructor skips a null result.
			if (items.Count == 0)
			{
				return null;
			}
			return CreateSeries(chartDef, seriesDef, items, isGroup, groups, groupIdLabelMap, false);
		}
		/// <summary>
		/// Collects task rows for one series, labelled by task name, or by the task's resource
		/// names when isResourceNames is set. The filter, grouping and empty-result handling follow
		/// GetSeries_ResourceName.
		/// </summary>
		private Series GetSeries_TaskName(ChartDefinition chartDef, ChartDefinition.DataSeries seriesDef, bool isResourceNames = false)
		{
			Dictionary<string, double> groups = new Dictionary<string, double>();
			Dictionary<int, string> groupIdLabelMap = new Dictionary<int, string>();
			bool isGroup = !string.IsNullOrEmpty(chartDef.GroupName) && chartDef.GroupName != m_ProjectFile.Lang.ValueForKey("kGroup_NoTask");
			List<Item> items = new List<Item>();
			if (!string.IsNullOrEmpty(chartDef.FilterName))
			{
				ViewData viewData = new ViewData();
				viewData.mFile = this.m_ProjectFile;
				viewData.Name = this.m_ProjectFile.Lang.ValueForKey("kView_Task_Sheet");
				viewData.FilterName = chartDef.FilterName;
				if (!string.IsNullOrEmpty(chartDef.GroupName))
				{
					viewData.GroupName = chartDef.GroupName;
				}
				viewData.Highlight = false;
				viewData.ItemsType = ClassType.Task;
				viewData.ScreenType = ScreenTypes.ScreenTaskSheet;
				viewData.SetRel(this.m_ProjectFile);
				// The project setting is forced on only around Fill and put back right after, so
				// the file keeps its own value afterwards.
				var tmpShowProjectSummaryTask = this.m_ProjectFile.ProjectHeader.ShowProjectSummaryTask;
				this.m_ProjectFile.ProjectHeader.ShowProjectSummaryTask = true;// need to set this as R4D does
				viewData.Fill(this.m_ProjectFile, this.m_ProjectFile.Lang.ValueForKey("kView_Task_Sheet"));
				this.m_ProjectFile.ProjectHeader.ShowProjectSummaryTask = tmpShowProjectSummaryTask;// need to set this as R4D does
				viewData.PrepareSubviews();
				isGroup &= viewData.Group?.Name == chartDef.GroupName;
				if (viewData.Filter != null)
				{
					viewData.FilterAllTasks();
				}
				// OutlineLevel -1 keeps only the task with UniqueID 0, and 0 keeps every
				// non-summary task. A level of 2 keeps non-summary level-1 tasks and every level-2
				// task, and drops deeper tasks and level-1 summaries. Values below -1 keep
				// nothing.
				var allTasks = viewData.AllFiltredTasks.Cast<ValdeTra.Mpp.Task>()
					.Where(task =>
							!task.IsNull //fix for task file "[NO TASK MATCHING FILTER CRITERIA]" row 
							&&
							(
								chartDef.OutlineLevel != -1 ? //fix for crash when outline level is not set
									
									(
										chartDef.OutlineLevel != 0 ?
											(
												(chartDef.OutlineLevel >= 1)
												&&
												(
													(task.OutlineLevelOriginal < chartDef.OutlineLevel && !task.Summary.Bool) || task.OutlineLevelOriginal == chartDef.OutlineLevel
												)
											)
										: !task.Summary.Bool
									)
								: task.UniqueID == 0
							)
						).ToList();
				if (isGroup)
				{
					var arr = viewData.Group.GroupList(new ValdeTra.Support.Collections.ArrayList(allTasks), this.m_ProjectFile, this.m_ProjectFile.Lang.ValueForKey("kView_Task_Sheet"));
					// GroupList returns group header rows, each followed by its members. Member
					// values are summed under the last header seen.
					string grouping = null;
					foreach (ValdeTra.Mpp.Task task in arr)
					{
						if (task.IsGroup)
						{
							grouping = task.Name;
						}
						else
						{
							if (!groups.ContainsKey(grouping))
							{
								groups.Add(grouping, 0);
							}
							groups[grouping] += this.GetValueFromField(seriesDef.Field, task);
						}
					}
					int idx = 0;
					foreach (var grp in groups)
					{
						groupIdLabelMap.Add(idx, grp.Key);
						items.Add(new Item() { Id = idx, Label = grp.Key, Value = grp.Value });
						++idx;
					}
				}
				else
				{
					// Ungrouped task rows use the task ID as Id, which Format_X_LineChart_Task
					// resolves back through GetTaskById.
					items.AddRange(allTasks.Select(
						task => new Item()
						{
							Id = task.ID,
							Label = Truncate(isResourceNames ? task.ResourceNames.ToString() : task.Name.Trim(), TruncateAfter),
							Value = this.GetValueFromField(seriesDef.Field, task)
						}
					));
				}
			}
			else
			{
				// Without a filter, no outline-level or grouping rules apply; only null task rows
				// are dropped.
				items.AddRange(
					this.m_ProjectFile.AllTasks.Cast<ValdeTra.Mpp.Task>()
						.Where(task => !task.IsNull)
						.Select(task => new Item()
						{
							Id = task.ID,
							Label = Truncate(isResourceNames ? task.ResourceNames.ToString() : task.Name.Trim(), TruncateAfter),
							Value = this.GetValueFromField(seriesDef.Field, task)
						}));
			}
			if (items.Count == 0)
			{
				return null;
			}
			return CreateSeries(chartDef, seriesDef, items, isGroup, groups, groupIdLabelMap, isResourceNames);
		}
		/// <summary>
		/// Charts one timephased field of the project task, one value per day from the project
		/// start date up to the day before the finish date. A project finishing three days after it
		/// starts gives three points. Unlike the other builders, this returns a series even when
		/// there are no days.
		/// </summary>
		private Series GetSeries_TaskTime(ChartDefinition chartDef, ChartDefinition.DataSeries seriesDef)
		{
			Series ser = null;
			switch (seriesDef.Type)
			{
				case ChartDefinition.DataSeries.Types.Bar:
					CategoryAxis catAxis = new CategoryAxis
					{
						Position = OxyPlot.Axes.AxisPosition.Left,
						MajorTickSize = 0,
						MajorStep = 20,
					};
					LinearAxis lineAxis = new LinearAxis()
					{
						Position = OxyPlot.Axes.AxisPosition.Bottom,
						MinorTickSize = 0,
						IntervalLength = 23,
						MaximumPadding = 0.23,
						AbsoluteMinimum = 0.0,
						MinimumPadding = 0.0,
						MajorGridlineStyle = LineStyle.Solid,
						MajorTickSize = 0,
						Angle = -45,
						LabelFormatter = (val) =>
						{
							return this.FormatYLabel(val, chartDef);
						},
					};
					m_PlotModel.PlotAreaBorderThickness = new OxyThickness(0);
					m_YAxis = catAxis;
					m_XAxis = lineAxis;
					BarSeries barSeries = new BarSeries();
					barSeries.StrokeThickness = 0;
					// Each value is read for the span from the exact project start to the day in
					// question.
					DateTime startDate = this.m_ProjectFile.ProjectHeader.StartDate;
					for (DateTime dt = this.m_ProjectFile.ProjectHeader.StartDate.Date; dt < this.m_ProjectFile.ProjectHeader.FinishDate.Date; dt = dt.AddDays(1))
					{
						barSeries.Items.Add(new BarItem(
							this.m_ProjectFile.ProjectTask.GetTimephasedFloatValue((TaskTimephasedFields)seriesDef.Field, startDate, dt)
							, -1)
						);
						// The category labels are added in step with the bars, so label n belongs
						// to day n.
						catAxis.Labels.Add(new MPPDate(this.m_ProjectFile, dt).ToShortDate());
					}
					ser = barSeries;
					break;
				case ChartDefinition.DataSeries.Types.Column:
					CategoryAxis catAxis2 = new CategoryAxis
					{
						Key = "y",
						Position = OxyPlot.Axes.AxisPosition.Bottom,
						Angle = -45
					};
					BarSeries columnSeries = new BarSeries { XAxisKey = "x", YAxisKey = "y" };
					DateTime startDate2 = this.m_ProjectFile.ProjectHeader.StartDate;
					for (DateTime dt = this.m_ProjectFile.ProjectHeader.StartDate.Date; dt < this.m_ProjectFile.ProjectHeader.FinishDate.Date; dt = dt.AddDays(1))
					{
						columnSeries.Items.Add(new BarItem(
							this.m_ProjectFile.ProjectTask.GetTimephasedFloatValue((TaskTimephasedFields)seriesDef.Field, startDate2, dt)
							, -1));
						catAxis2.Labels.Add(new MPPDate(this.m_ProjectFile, dt).ToShortDate());
					}
					ser = columnSeries;
					// Labels only every twentieth day so that daily categories don't crowd the
					// axis.
					catAxis2.MajorStep = 20;
					LinearAxis axis2 = new LinearAxis()
					{
						Key = "x",
						Position = OxyPlot.Axes.AxisPosition.Left,
						MinorTickSize = 0,
						IntervalLength = 23,
						MaximumPadding = 0.23f,
						LabelFormatter = (val) =>
						{
							return this.FormatYLabel(val, chartDef);
						},
					};
					m_YAxis = axis2;
					m_XAxis = catAxis2;
					break;
				case ChartDefinition.DataSeries.Types.Line:
					LineSeries lineSeries = new LineSeries();
					DateTime startDate3 = this.m_ProjectFile.ProjectHeader.StartDate;
					for (DateTime dt = this.m_ProjectFile.ProjectHeader.StartDate.Date; dt < this.m_ProjectFile.ProjectHeader.FinishDate.Date; dt = dt.AddDays(1))
					{
						// Points sit on real dates encoded as axis doubles, which is what the
						// DateTimeAxis below expects.
						lineSeries.Points.Add(
							DateTimeAxis.CreateDataPoint(
								dt,
								this.m_ProjectFile.ProjectTask.GetTimephasedFloatValue((TaskTimephasedFields)seriesDef.Field, startDate3, dt)
								)
							);
					}
					ser = lineSeries;
					m_YAxis = new LinearAxis
					{
						Position = OxyPlot.Axes.AxisPosition.Left,
						MinorTickSize = 0,
						IntervalLength = 23,
						LabelFormatter = (val) =>
						{
							return this.FormatYLabel(val, chartDef);
						},
					};
					// The date axis is fixed to the project's start and finish, so the whole
					// schedule stays in view.
					var minVal = DateTimeAxis.ToDouble(this.m_ProjectFile.ProjectHeader.StartDate);
					var maxVal = DateTimeAxis.ToDouble(this.m_ProjectFile.ProjectHeader.FinishDate);
					m_XAxis = new DateTimeAxis
					{
						Position = OxyPlot.Axes.AxisPosition.Bottom,
						MinorTickSize = 0,
						IntervalLength = 18,
						Angle = -45,
						Minimum = minVal,
						Maximum = maxVal,
						LabelFormatter = d =>
						{
							return new MPPDate(
									this.m_ProjectFile,
									DateTimeAxis.ToDateTime(d)
								).ToShortDate();
						}
					};
					break;
				case ChartDefinition.DataSeries.Types.Pie:
					PieSeries pieSeries = new PieSeries();
					DateTime startDate4 = this.m_ProjectFile.ProjectHeader.StartDate;
					// Unlike the pie in CreateSeries, every day becomes a slice here, zero values
					// included.
					for (DateTime dt = this.m_ProjectFile.ProjectHeader.StartDate.Date; dt < this.m_ProjectFile.ProjectHeader.FinishDate.Date; dt = dt.AddDays(1))
					{
						pieSeries.Slices.Add(
							new PieSlice(
								new MPPDate(
									this.m_ProjectFile,
									dt
								).ToShortDate()
								,
								this.m_ProjectFile.ProjectTask.GetTimephasedFloatValue((TaskTimephasedFields)seriesDef.Field, startDate4, dt))
						);
					}
					pieSeries.OutsideLabelFormat = ""; //Hide outside labels
					pieSeries.TickHorizontalLength = 0;
					pieSeries.TickRadialLength = 0;
					pieSeries.RenderInLegend = false;
					ser = pieSeries;
					break;
			}
			if (ser != null)
			{
				// The title comes from the localized name of the timephased field rather than from
				// a column.
				ser.Title = this.m_ProjectFile.Lang.GetTaskTimephasedFieldTitle((ValdeTra.Mpp.TaskTimephasedFields)seriesDef.Field);
			}
			return ser;
		}
		/// <summary>
		/// Labels x ticks of a line chart over resources.
		/// </summary>
		private string Format_X_LineChart_Resource(double value, bool isGroup, IReadOnlyDictionary<int, string> groupLabels)
		{
			int intValue = (int)value;
			if (intValue < 0)
			{
				return string.Empty;
			}
			// Only integer ticks can name a group, so a tick of 1.5 gets no label.
			if (isGroup && value != intValue)
			{
				return string.Empty;
			}
			if (isGroup)
			{
				// A tick on an index past the last group gets no label.
				string groupLabel;
				return groupLabels.TryGetValue(intValue, out groupLabel) ? groupLabel : string.Empty;
			}
			else
			{
				// In ungrouped mode the cast drops the fraction, so a tick at 3.7 names the
				// resource whose UniqueID is 3; an unknown id shows the localized unassigned text.
				ValdeTra.Mpp.Resource res = this.m_ProjectFile.getResourceByUniqueID(intValue);
				return Truncate(res == null ? m_ProjectFile.Lang.ValueForKey("kFRMResUsage_Unassigned") : res.Name, TruncateAfter);
			}
		}
		/// <summary>
		/// Same tick rules as the resource formatter, but ungrouped ticks resolve task IDs, and the
		/// label shows the resource names when isResourceNames is set.
		/// </summary>
		private string Format_X_LineChart_Task(double value, bool isResourceNames, bool isGroup, IReadOnlyDictionary<int, string> groupLabels, ValdeTra.Mpp.Task[] tasks = null)
		{
			int intValue = (int)value;
			if (intValue < 0)
			{
				return string.Empty;
			}
			if (isGroup && value != intValue)
			{
				return string.Empty;
			}
			if (isGroup)
			{
				string groupLabel;
				return groupLabels.TryGetValue(intValue, out groupLabel) ? groupLabel : string.Empty;
			}
			else
			{
				ValdeTra.Mpp.Task task = this.m_ProjectFile.GetTaskById(intValue);
				// Ids that match no task, or only a null task row, give an empty label.
				if (task == null || task.IsNull)
				{
					return string.Empty;
				}
				if (isResourceNames)
				{
					return Truncate(task.ResourceNames.ToString(), TruncateAfter);
				}
				else
				{
					return Truncate(task.Name, TruncateAfter);
				}
			}
		}
		/// <summary>
		/// Formats value-axis ticks from the type of the first series' field only, and all value
		/// axes share this formatter. Only callers that run with at least one series reach it, so
		/// Series[0] exists.
		/// </summary>
		private string FormatYLabel(double value, ChartDefinition chartDef)
		{
			if (chartDef.Series[0].FieldCategory == ChartDefinition.DataSeries.Categories.Task_Time)
			{
				var f = (TaskTimephasedFields)chartDef.Series[0].Field;
				switch (f)
				{
					case TaskTimephasedFields.ActualCost:
					case TaskTimephasedFields.ACWP:
					case TaskTimephasedFields.BaselineCost:
					case TaskTimephasedFields.BCWP:
					case TaskTimephasedFields.BCWS:
						// Cost-type timephased fields print as project currency.
						return new MPPCost(this.m_ProjectFile, (decimal)value).ToString();
					case TaskTimephasedFields.ActualWork:
					case TaskTimephasedFields.BaselineWork:
					case TaskTimephasedFields.Work:
						// Values are in days, as GetValueFromField produces them, so 1.5 prints as
						// 1.5 days of work in the project's own units.
						return new MPPWork(this.m_ProjectFile, TimeSpan.FromDays(value)).ToString();
					default:
						// Other timephased fields fall through to plain number text.
						break;
				}
			}
			else
			{
				Type type;
				if (chartDef.IsResource)
				{
					// Field types for resources are read from a new Resource object built for this
					// file.
					type = new ValdeTra.Mpp.Resource(this.m_ProjectFile, true).GetResourceFieldType(chartDef.Series[0].Field);
				}
				else
				{
					type = this.m_ProjectFile.ProjectTask.GetTaskFieldType(chartDef.Series[0].Field);
				}
				if (type == typeof(MPPDuration))
				{
					return new MPPDuration(this.m_ProjectFile, TimeSpan.FromDays(value)).ToString();
				}
				else if (type == typeof(MPPDurationVariance))
				{
					return new MPPDurationVariance(this.m_ProjectFile, TimeSpan.FromDays(value)).ToString();
				}
				else if (type == typeof(MPPCost))
				{
					return new MPPCost(this.m_ProjectFile, (decimal)value).ToString();
				}
				else if (type == typeof(MPPWork))
				{
					return new MPPWork(this.m_ProjectFile, TimeSpan.FromDays(value)).ToString();
				}
				else if (type == typeof(MPPNumber))
				{
					return new MPPNumber(this.m_ProjectFile, (decimal)value).ToString();
				}
				else if (type == typeof(MPPPercent))
				{
					return new MPPPercent(this.m_ProjectFile, (decimal)value).ToString();
				}
			}
			// Field types with no project formatter, and unmatched timephased fields, print with
			// the default double format.
			return value.ToString();
		}
		/// <summary>
		/// Reads a field's raw value according to whether the item is a task or a resource; any
		/// other object gives null.
		/// </summary>
		private static object GetPropertyValue(int field, object item)
		{
			if (item is ValdeTra.Mpp.Task)
			{
				return MPPFields.GetTaskPropertyValue(field, (ValdeTra.Mpp.Task)item);
			}
			else if (item is ValdeTra.Mpp.Resource)
			{
				return MPPFields.GetResourcePropertyValue(field, (ValdeTra.Mpp.Resource)item);
			}
			return null;
		}
		/// <summary>
		/// Returns the declared type of the field for a task or a resource, and typeof(object) for
		/// anything else; GetValueFromField then treats the latter as not chartable.
		/// </summary>
		private static Type GetFieldType(int field, object item)
		{
			if (item is ValdeTra.Mpp.Task)
			{
				return ((ValdeTra.Mpp.Task)item).GetTaskFieldType(field);
			}
			else if (item is ValdeTra.Mpp.Resource)
			{
				return ((ValdeTra.Mpp.Resource)item).GetResourceFieldType(field);
			}
			return typeof(object);
		}
		/// <summary>
		/// Converts a field value to a chart number. Durations, variances and work become days,
		/// while cost, number and percent become their decimal values. Fields of any other type
		/// give NaN, and a NaN added into a group total makes that whole group NaN.
		/// </summary>
		private double GetValueFromField(int field, object item)
		{
			Type type = ChartElement.GetFieldType(field, item);
			if (type == typeof(MPPDuration))
			{
				return ((MPPDuration)ChartElement.GetPropertyValue(field, item)).Span().TotalDays;
			}
			if (type == typeof(MPPDurationVariance))
			{
				return ((MPPDurationVariance)ChartElement.GetPropertyValue(field, item)).Span().TotalDays;
			}
			if (type == typeof(MPPCost))
			{
				return (double)((MPPCost)ChartElement.GetPropertyValue(field, item)).Cost;
			}
			if (type == typeof(MPPWork))
			{
				return ((MPPWork)ChartElement.GetPropertyValue(field, item)).Span().TotalDays;
			}
			if (type == typeof(MPPNumber))
			{
				return (double)((MPPNumber)ChartElement.GetPropertyValue(field, item)).Number;
			}
			if (type == typeof(MPPPercent))
			{
				return (double)((MPPPercent)ChartElement.GetPropertyValue(field, item)).Percent;
			}
			if (type == typeof(int))
			{
				// Int fields are stored boxed, so the value is unboxed as int before widening to
				// double.
				return (int)ChartElement.GetPropertyValue(field, item);
			}

			return Double.NaN;
		}
		/// <summary>
		/// Text must not be null. A cut result is maximumLength characters plus "...", so with 11
		/// it is 14 characters long.
		/// </summary>
		public static string Truncate(string text, int maximumLength)
		{
			if (text.Length <= maximumLength) return text;
			return text.Substring(0, maximumLength) + "...";
		}
	}
}
