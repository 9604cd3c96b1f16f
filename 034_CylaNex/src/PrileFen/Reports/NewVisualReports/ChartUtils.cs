/*
 * Maps chart types and data categories to localization keys, and turns localized display text back
 * into enum values or into arrays of field ids. Each lookup from text walks a map and compares the
 * given string with lang.ValueForKey of each key, so whether it matches depends on the active
 * language. Text that matches nothing falls back to a default value.
 */
using PrileFen.Reports.NewVisualReports.VisualElements;
using System.Collections.Generic;
using static ValdeTra.src.mpp.Report.ChartDefinition;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;

namespace PrileFen.Reports.NewVisualReports {
  public class ChartUtils {
    /// <summary>
    /// The values are passed to Lang.ValueForKey, so they are lookup keys, not display text.
    /// </summary>
    public static readonly IReadOnlyDictionary<DataSeries.Types, string> ChartTypeNames = new Dictionary<DataSeries.Types, string>() {
      { DataSeries.Types.Bar, "kFRM_ChartDefinition_BarChart" },
      { DataSeries.Types.Column, "kFRM_ChartDefinition_ColumnChart"},
      { DataSeries.Types.Line, "kFRM_ChartDefinition_LineChart"},
      { DataSeries.Types.Pie, "kFRM_ChartDefinition_PieChart"}
    };

    /// <summary>
    /// Task and resource categories are kept in separate maps, and the resource flag of each method
    /// picks which one is searched.
    /// </summary>
    private static readonly IReadOnlyDictionary<DataSeries.Categories, string> ChartTaskFieldCategories = new Dictionary<DataSeries.Categories, string>() {
      { DataSeries.Categories.Task_Name, "kFRM_ChartDefinition_TaskName"},
      { DataSeries.Categories.Task_Time, "kFRM_ChartDefinition_TaskTime"},
      { DataSeries.Categories.Task_Resource_Names, "kFRM_ChartDefinition_TaskResourceNames"}
    };

    private static readonly IReadOnlyDictionary<DataSeries.Categories, string> ChartResourceFieldCategories = new Dictionary<DataSeries.Categories, string>() {
      { DataSeries.Categories.Resource_Name, "kFRM_ChartDefinition_ResourceName"}
    };

    /// <summary>
    /// These use the same keys as the category maps, so a category's localized text leads to its
    /// list of field ids. The TaskName and TaskResourceNames entries hold identical ids.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, int[]> SupportedTaskFields = new Dictionary<string, int[]>() {
      { "kFRM_ChartDefinition_TaskName", new int[]{ 7, 169, 120, 11, 12, 5, 9, 83, 541, 8, 168, 10, 170, 13, 441,
        28, 30, 439, 46, 21, 20, 31, 29, 438, 45, 22, 32, 33, 537, 539, 85, 1119, 25, 538, 540, 542,
        164, 2, 163, 166, 165, 4, 0, 3, 6,
        484, 495, 506, 517, 528, 546, 557, 568, 579, 590,
        27, 487, 498, 509, 520, 531, 549, 560, 571, 582, 593,
        1, 485, 496, 507, 518, 529, 547, 558, 569, 580, 591}
      },

      { "kFRM_ChartDefinition_TaskResourceNames", new int[]{ 7, 169, 120, 11, 12, 5, 9, 83, 541, 8, 168, 10, 170, 13, 441,
        28, 30, 439, 46, 21, 20, 31, 29, 438, 45, 22, 32, 33, 537, 539, 85, 1119, 25, 538, 540, 542,
        164, 2, 163, 166, 165, 4, 0, 3, 6,
        484, 495, 506, 517, 528, 546, 557, 568, 579, 590,
        27, 487, 498, 509, 520, 531, 549, 560, 571, 582, 593,
        1, 485, 496, 507, 518, 529, 547, 558, 569, 580, 591}
      },

      { "kFRM_ChartDefinition_TaskTime", new int[]{ 15, 14, 13, 17, 16, 48, 82, 81, 49, 79, 80 }}
    };

    private static readonly IReadOnlyDictionary<string, int[]> SupportedResourceFields = new Dictionary<string, int[]> {
      { "kFRM_ChartDefinition_ResourceName", new int[]{ 11, 48, 53, 52, 51, 12, 24, 268, 47, 21,
        49, 54, 301, 263, 29, 39, 14, 16, 38, 40, 22, 13, 23, 17,
        343, 353, 363, 373, 383, 393, 403, 413, 423, 433,
        15, 342, 352, 362, 372, 382, 392, 402, 412, 422, 432
      }}
    };

    /// <summary>
    /// Returns the first type whose localized name equals chartType under ordinal string equality.
    /// Text that matches no type, including null, gives Line.
    /// </summary>
    public static DataSeries.Types GetChartTypeFromString(Lang lang, string chartType) {
      foreach (var type in ChartTypeNames) {
        if (chartType == lang.ValueForKey(type.Value))
          return type.Key;
      }

      return DataSeries.Types.Line;
    }

    /// <summary>
    /// lang is not used here. The indexer throws KeyNotFoundException when the category is not in
    /// the chosen map, for example Resource_Name with resource false.
    /// </summary>
    public static string GetFieldCategory(Lang lang, DataSeries.Categories category, bool resource) {
      return (resource ? ChartResourceFieldCategories : ChartTaskFieldCategories)[category];
    }

    /// <summary>
    /// Text that matches no category gives Resource_Name or Task_Name, depending on resource.
    /// </summary>
    public static DataSeries.Categories GetFieldCategoryFromString(Lang lang, string category, bool resource) {
      foreach (var cat in (resource ? ChartResourceFieldCategories : ChartTaskFieldCategories)) {
        if (category == lang.ValueForKey(cat.Value))
          return cat.Key;
      }

      return resource ? DataSeries.Categories.Resource_Name : DataSeries.Categories.Task_Name;
    }

    /// <summary>
    /// Returns the stored array itself, so a caller that writes into it changes the result of later
    /// calls. Text that matches nothing gives a new empty array, not null.
    /// </summary>
    public static int[] GetSupportedFields(Lang lang, string category, bool resource) {
      foreach (var cat in resource ? SupportedResourceFields : SupportedTaskFields) {
        if (category == lang.ValueForKey(cat.Key))
          return cat.Value;
      }

      return new int[0];
    }
  }
}
