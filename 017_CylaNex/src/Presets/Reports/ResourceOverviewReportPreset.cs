/*
 * Builds a fixed layout definition for a resource overview report: a title, then three captioned
 * sections (two bar charts side by side and a table below them), each placed at absolute
 * coordinates. GetName supplies the title, and Build creates the ReportDefinition, stamps it with
 * the preset's Guid and inserts the elements one after another. The project file only provides the
 * localized name of the work-resources filter. When projectFile is null, or its lookup yields
 * null, every chart and the table fall back to "Work Resources".
 */
using System;
using System.Linq;

using ValdeTra.Mpp;
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.Filter;
using FilterValue = CylaNex.SharedModels.Models.ReportDefinition.Filter.FilterValue;
using CylaNex.SharedModels.Models.ReportDefinition.Sort;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;


namespace CylaNex.Presets.Reports
{
	/// <summary>
	/// Resources Overview Report Preset
	/// </summary>
	public class ResourceOverviewReportPreset
	{
		/// <summary>
		/// Fixed identifier for this preset; Build copies it onto every report it creates, so all
		/// reports from this preset share the same Guid.
		/// </summary>
		public static readonly Guid Guid = Guid.Parse("cba06391-0485-4bc3-b15f-3874592bc9ad");
		/// <summary>
		/// Ignores projectFile and always returns the same constant name.
		/// </summary>
		public static string GetName(MPPFile projectFile)
		{
			return "Resource Overview";
		}

		/// <summary>
		/// Build Resource Overview Report
		/// </summary>
		/// <param name="projectFile"></param>
		/// <returns></returns>
		public static ReportDefinition Build(MPPFile projectFile)
		{
			ReportDefinition report = new ReportDefinition();
			report.Guid = ResourceOverviewReportPreset.Guid;

			// Taking the title from GetName keeps the report title identical to the preset's
			// display name.
			report.Title = GetName(projectFile);

			// Title
			var titleTextbox = new TextBoxVisualElement
			{
				Content = "<p><strong class=\"ql-font-verdana\" style=\"font-size: 28pt; color: rgb(127, 127, 127);\">RESOURCE OVE</strong><strong class=\"ql-font-verdana\" style=\"font-size: 28pt; color: rgb(127, 127, 2);\"><span class=\"ql-cursor\">\uFEFF</span></strong><strong class=\"ql-font-verdana\" style=\"font-size: 28pt; color: rgb(127, 127, 127);\">RVIEW</strong></p>",
				Left = 15,
				Top = 0,
				Width = 786,
				Height = 69,

				BorderStyle = ReportVisualElementBorderTypes.None,
			};
			// The title box covers y 0 to 69, and the description box starts at Top 69, directly
			// beneath it.
			report.Insert(titleTextbox);

			// Description
			var descriptionTextbox = new TextBoxVisualElement
			{
				Content = "<p><span class=\"ql-font-verdana\" style=\"color: rgb(68, 114, 196); font-size: 10pt;\">RESOURCE STATS</span></p><p><span class=\"ql-font-verdana\" style=\"color: rgb(127, 127, 127); font-size: 9pt;\">Work status for all work resources.</span></p>",
				Left = 15,
				Top = 69,
				Width = 393,
				Height = 48,

				BorderStyle = ReportVisualElementBorderTypes.None,
			};
			report.Insert(descriptionTextbox);

			// Resource Stats Chart
			ChartVisualElement statsBarChart = new ChartVisualElement
			{
				ChartType = ChartTypes.Bar,
				Fields = new FieldsList()
				{
					ItemType = FieldTypes.Resource,
					Category = FieldCategory.ResourceFields,
					Fields = new int[] { 14, 22, 15 },
				},
				Filter = projectFile?.Lang.ValueForKey("kFilter_Work_Resources") ?? "Work Resources",
				FilterValues = new FilterValue[0],
				GroupBy = null,
				OutlineLevel = 0,
				ShowHierarchy = false,
				SortBy = new SortCriterion[0],
				Timescale = null,
				Left = 15,
				Top = 117,
				Width = 480,
				Height = 288,
				BorderThickness = 1,
				BorderStyle = ReportVisualElementBorderTypes.Solid,
				BorderColor = "#D3D3D3",
			};
			// This chart spans x 15 to 495 and y 117 to 405 (117 + 288), forming the left column
			// under the description.
			report.Insert(statsBarChart);


			// Work Stats Chart
			var workCompleteTextbox = new TextBoxVisualElement
			{
				Content = "<p><span class=\"ql-font-verdana\" style=\"font-size: 10pt; color: rgb(68, 114, 196);\">WORK STATS</span></p><p><span class=\"ql-font-verdana\" style=\"font-size: 9pt; color: rgb(127, 127, 127);\">% work done by all the work resources.</span></p>",
				Left = 537,
				Top = 69,
				Width = 357,
				Height = 48,

				BorderStyle = ReportVisualElementBorderTypes.None,
			};
			report.Insert(workCompleteTextbox);

			// Same Top, Width and Height as the stats chart, so the two charts line up in one row;
			// at Left 537 this chart spans x 537 to 1017, under its caption box at y 69.
			ChartVisualElement workChart = new ChartVisualElement
			{
				ChartType = ChartTypes.Bar,
				Fields = new FieldsList()
				{
					ItemType = FieldTypes.Resource,
					Category = FieldCategory.ResourceFields,
					Fields = new int[] { 29 },
				},
				Filter = projectFile?.Lang.ValueForKey("kFilter_Work_Resources") ?? "Work Resources",
				FilterValues = new FilterValue[0],
				GroupBy = null,
				OutlineLevel = 0,
				ShowHierarchy = false,
				SortBy = new SortCriterion[0],
				Timescale = null,
				Left = 537,
				Top = 117,
				Width = 480,
				Height = 288,
				BorderThickness = 1,
				BorderStyle = ReportVisualElementBorderTypes.Solid,
				BorderColor = "#D3D3D3",
			};
			report.Insert(workChart);


			// Resources Status
			var resourcesStatusTextbox = new TextBoxVisualElement
			{
				Content = "<p><span class=\"ql-font-verdana\" style=\"color: rgb(68, 114, 196); font-size: 10pt;\">RESOURCE STATUS</span></p><p><span class=\"ql-font-verdana\" style=\"color: rgb(127, 127, 127); font-size: 9pt;\">Remaining work for all work resources.</span></p>",
				Left = 15,
				Top = 431,
				Width = 453,
				Height = 48,

				BorderStyle = ReportVisualElementBorderTypes.None,
			};
			// The caption sits at y 431, which leaves a 26 gap below the charts' bottom edge at
			// 405; the table starts at 479, which is 431 + 48, right under the caption.
			report.Insert(resourcesStatusTextbox);


			// The five field ids, the five ColumnWidths and Enumerable.Range(0, 5) must stay in
			// step: each header cell in row 0 gets a format, one per column. The widths add up to
			// 45 + 300 + 169 + 173 + 148 = 835, which fits inside the table's Width of 847.
			TableVisualElement statusTable = new TableVisualElement
			{
				Fields = new FieldsList()
				{
					ItemType = FieldTypes.Resource,
					Category = FieldCategory.ResourceFields,
					Fields = new int[] { 0, 1, 265, 262, 22 },
				},
				Filter = projectFile?.Lang.ValueForKey("kFilter_Work_Resources") ?? "Work Resources",
				FilterValues = new FilterValue[0],
				GroupBy = null,
				OutlineLevel = 0,
				ShowHeader = true,
				HeaderBackgroundColor = "rgb(165, 165, 165)",
				ShowHierarchy = false,
				SortBy = new SortCriterion[0],

				// columns width
				ColumnWidths = new int[] { 45, 300, 169, 173, 148 },

				CustomCellsFormat = Enumerable.Range(0, 5).Select(c => new TableVisualElementCellFormat
				{
					Column = c,
					Row = 0,

					IsBold = true,
					IsItalic = false,
					IsUnderline = false,

					FontName = "Verdana",
					FontSize = "10pt",

					TextColor = "rgb(255, 255, 255)",
					BackgroundColor = "rgb(165, 165, 165)",

					TextAlignment = Alignment.Center
				}).ToArray(),

				Left = 15,
				Top = 479,
				Width = 847,
				Height = 825,
				BorderThickness = 1,
				BorderStyle = ReportVisualElementBorderTypes.Solid,
				BorderColor = "#D3D3D3",
			};
			report.Insert(statusTable);

			// Elements appear in the report in insertion order: title, description, stats chart,
			// work caption, work chart, status caption, table.
			return report;
		}
	}
}
