using CylaNex.SharedModels.Models.ReportData;
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.Filter;
using CylaNex.SharedModels.Models.ReportDefinition.Sort;
using System;
using System.Linq;

namespace CylaNex.SharedModels.Models.ReportDefinition.VisualElements
{
    public class ChartVisualElement : ReportVisualElement
    {
        public override ReportVisualElementTypes Type
        {
            get
            {
                return ReportVisualElementTypes.Chart;
            }
        }

        /// <summary>
        /// Chart type (bar, line, pie, etc)
        /// </summary>
        public ChartTypes ChartType { get; set; }

        /// <summary>
        /// Schedule fields / custom fields selected for this chart
        /// </summary>
        public FieldsList Fields { get; set; }

        /// <summary>
        /// Outline level used for this chart
        /// </summary>
        public int OutlineLevel { get; set; }

        /// <summary>
        /// Filter condition that gets interpreted based on API specs. 
        /// This is information that should be a user understandable filter, 
        /// such that it can be edited in a visual way und understood when reading it.
        /// Each row in this filter gets connected by an "and" to the next filter row
        /// </summary>
        public string Filter { get; set; } = null;

        /// <summary>
        /// Defines filter values. If a value is not defined here, it uses the default filter value 
        /// that may get set in the filter string. Might be the typical values that are used.
        /// This property is used in the report configuration process and will be deleted on saved report.
        /// With this property the report execution is also able to verify if the client requested 
        /// values that are not allowed.
        /// </summary>
        public FilterValue[] FilterValues { get; set; } = new FilterValue[0];

        /// <summary>
        /// Define Grouping. If <code>null</code> no grouping is applied. Depending on the
        /// Chart type grouping can be ignored where it is not required (ie in a bar chart).
        /// </summary>
        public string GroupBy { get; set; } = null;

        /// <summary>
        /// Hierarchy is a flag that will get interpreted by the API, based on the used 
        /// data source. If this flag is <code>true</code>, the parent activity will be
        /// listed as well as all subtasks/activities.
        /// </summary>
        public bool ShowHierarchy { get; set; } = false;

        /// <summary>
        /// Array of Sort criteria that tell the report how the values are to be sorted. 
        /// We can have multiple criteria, ie. sorting by status of the task, and then 
        /// by start date or name of activity.
        /// </summary>
        public SortCriterion[] SortBy { get; set; } = new SortCriterion[0];

        /// <summary>
        /// Timescale is required in some charts, ie in the progress charts. This property by default is <code>null</code> 
        /// If this is not <code>null</code> the properties in this object tell what is the timescale that is to be used: 
        /// ie. minutes, hours, days, weeks, months, quarters or years and so on.
        /// </summary>
        public ChartTimescale Timescale { get; set; } = null;

        public ChartVisualElement()
        {

        }

        /// <summary>
        /// The base constructor already runs base.CopyFrom, and CopyFrom below runs it again; the
        /// second pass only reassigns the same layout values, so the result is unchanged.
        /// </summary>
        public ChartVisualElement(ChartVisualElement sourceChartVisualElement, bool copyGuid = false) : base(sourceChartVisualElement, copyGuid)
        {
            CopyFrom(sourceChartVisualElement, copyGuid);
        }

        /// <summary>
        /// Deep copies Fields, FilterValues, SortBy and Timescale so edits to the copy never reach
        /// the source. Fields, FilterValues and SortBy must be non-null on the source, or the copy
        /// throws.
        /// </summary>
        public void CopyFrom(ChartVisualElement sourceChartVisualElement, bool copyGuid = false)
        {
            base.CopyFrom(sourceChartVisualElement, copyGuid);
            this.ChartType = sourceChartVisualElement.ChartType;
            this.Fields = new FieldsList(sourceChartVisualElement.Fields);
            this.Filter = sourceChartVisualElement.Filter;
            this.FilterValues = sourceChartVisualElement.FilterValues.Select(fv => new FilterValue(fv)).ToArray();
            this.GroupBy = sourceChartVisualElement.GroupBy;
            this.OutlineLevel = sourceChartVisualElement.OutlineLevel;
            this.ShowHierarchy = sourceChartVisualElement.ShowHierarchy;
            this.SortBy = sourceChartVisualElement.SortBy.Select(sc => new SortCriterion(sc)).ToArray();
            this.Timescale = sourceChartVisualElement.Timescale != null ? new ChartTimescale(sourceChartVisualElement.Timescale) : null;
            // Replaces the shared DataSource array that base.CopyFrom assigned with new DataSource
            // objects. A null DataSource stays null, and a null entry inside the array throws.
            this.DataSource = sourceChartVisualElement.DataSource?.Select(dataSource => new DataSource() { Type = dataSource.Type, Source = dataSource.Source }).ToArray();
        }

        /// <summary>
        /// Compares the chart-specific values first and the base layout values last. Any exception,
        /// such as a null Fields or a null array on either side, is swallowed and reported as "not
        /// equal" instead of propagating.
        /// </summary>
        public override bool HaveTheSameValues(ReportVisualElement other, bool checkGuid = true)
        {
            try
            {
                if (!(other is ChartVisualElement otherChart))
                {
                    return false;
                }

                if (this.ChartType != otherChart.ChartType)
                {
                    return false;
                }

                if (!this.Fields.HaveTheSameValues(otherChart.Fields))
                {
                    return false;
                }

                if (this.Filter != otherChart.Filter)
                {
                    return false;
                }

                // FilterValues and SortBy are compared by position, so the same entries in a
                // different order count as a difference.
                if (this.FilterValues.Length != otherChart.FilterValues.Length)
                {
                    return false;
                }

                for (int i = 0; i < this.FilterValues.Length; i++)
                {
                    if (!this.FilterValues[i].HaveTheSameValues(otherChart.FilterValues[i]))
                    {
                        return false;
                    }
                }

                if (this.GroupBy != otherChart.GroupBy)
                {
                    return false;
                }

                if (this.OutlineLevel != otherChart.OutlineLevel)
                {
                    return false;
                }

                if (this.ShowHierarchy != otherChart.ShowHierarchy)
                {
                    return false;
                }

                if (this.SortBy.Length != otherChart.SortBy.Length)
                {
                    return false;
                }

                for (int i = 0; i < this.SortBy.Length; i++)
                {
                    if (!this.SortBy[i].HaveTheSameValues(otherChart.SortBy[i]))
                    {
                        return false;
                    }
                }

                // Two null timescales count as equal; a null on only one side counts as different.
                if (this.Timescale == null && otherChart.Timescale != null)
                {
                    return false;
                }

                if (this.Timescale != null && otherChart.Timescale == null)
                {
                    return false;
                }

                if (this.Timescale != null && otherChart.Timescale != null)
                {
                    if (!this.Timescale.HaveTheSameValues(otherChart.Timescale))
                    {
                        return false;
                    }
                }

                // DataSource is not compared here or in the base, so two charts that differ only
                // in their data source report the same values.
                return base.HaveTheSameValues(other, checkGuid);
            }
            catch (Exception)
            {
            }

            return false;
        }

        public override ReportVisualElement Clone()
        {
            ChartVisualElement clonedChartVisualElement = new ChartVisualElement(this);
            return clonedChartVisualElement;
        }

        /// <summary>
        /// Hash of the data definition only, used to detect changes. Layout properties such as
        /// position, size and border are left out, so moving a chart keeps the hash. Each step
        /// multiplies by 23 and adds the next component, so changing the order of steps changes
        /// every stored hash. Null components contribute 0.
        /// </summary>
        public override int GetDataDefinitionHashCode()
        {
            // Overrides the base method, so a call through a ReportVisualElement
            // reference also gets the chart's data definition hash.
            int componentHash;
            // calibrate the hash code
            int hash = (17 * 23) + base.GetDataDefinitionHashCode();

            hash = (hash * 23) + ChartType.GetHashCode();
            componentHash = this.Fields != null ? this.Fields.GetDataDefinitionHashCode() : 0;
            //calibrate with components hash code
            hash = (hash * 23) + componentHash;
            //filter
            componentHash = this.Filter != null ? this.Filter.GetHashCode() : 0;
            hash = (hash * 23) + componentHash;
            //filter values
            componentHash = this.FilterValues != null ? FilterValue.GetDataDefinitionHashCodeOfArray(this.FilterValues) : 0;
            hash = (hash * 23) + componentHash;
            //group by
            componentHash = this.GroupBy != null ? this.GroupBy.GetHashCode() : 0;
            hash = (hash * 23) + componentHash;
            hash = (hash * 23) + this.OutlineLevel.GetHashCode();
            hash = (hash * 23) + this.ShowHierarchy.GetHashCode();
            //sort by
            componentHash = this.SortBy != null ? SortCriterion.GetDataDefinitionHashCodeForArray(this.SortBy) : 0;
            hash = (hash * 23) + componentHash;
            //timescale
            componentHash = this.Timescale != null ? this.Timescale.GetDataDefinitionHashCode() : 0;
            hash = (hash * 23) + componentHash;
            return hash;
        }
    }

    /// <summary>
    /// DataSource
    /// In this object we define what is being used as the datasource of the object 
    /// This object is an array, in the future we might add more objects and or types of sources
    /// </summary>
    public class DataSource
    {
        public enum Types
        {
            Drive365ProjectFile,
            Portfolio,
        }

        /// <summary>
        /// Type of Datasource for now we have Drive365ProjectFile and Portfolio
        /// </summary>
        public Types Type { get; set; }

        /// <summary>
        /// String with project ID if source is Drive365ProjectFile and project IDs, if source is Portolio
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Hashes Type and Source. Equals is not overridden, so two instances with equal values
        /// hash alike but are still unequal by reference.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = 17;
            hash = (hash * 23) + this.Type.GetHashCode();
            hash = (hash * 23) + (this.Source != null ? this.Source.GetHashCode() : 0);
            return hash;
        }

        /// <summary>
        /// Uses multiplier 31 instead of 23. Order matters, a null entry adds 0, and a null array
        /// returns 0, the same as for some non-empty arrays.
        /// </summary>
        public static int GetHashCode(DataSource[] dataSources)
        {
            if (dataSources == null)
            {
                return 0;
            }

            var hash = 17;
            foreach (DataSource dataSource in dataSources)
            {
                hash = (hash * 31) + (dataSource != null ? dataSource.GetHashCode() : 0);
            }

            return hash;
        }
    }
}
