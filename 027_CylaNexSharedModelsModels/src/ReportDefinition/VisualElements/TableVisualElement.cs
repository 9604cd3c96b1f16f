using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.Filter;
using CylaNex.SharedModels.Models.ReportDefinition.Sort;
using System;
using System.Linq;

namespace CylaNex.SharedModels.Models.ReportDefinition.VisualElements
{
    public class TableVisualElement : ReportVisualElement
    {
        public override ReportVisualElementTypes Type
        {
            get
            {
                return ReportVisualElementTypes.Table;
            }
        }

        #region Data Processing / Definition Properties

        /// <summary>
        /// Filter condition that gets interpreted based on API specs. 
        /// This is information that should be a user understandable filter, 
        /// such that it can be edited in a visual way und understood when reading it.
        /// Each row in this filter gets connected by an "and" to the next filter row
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// Schedule fields / custom fields selected for this table
        /// </summary>
        public FieldsList Fields { get; set; } = new FieldsList();

        /// <summary>
        /// Defines filter values. If a value is not defined here, it uses the default filter value 
        /// that may get set in the filter string. Might be the typical values that are used.
        /// This property is used in the report configuration process and will be deleted on saved report.
        /// With this property the report execution is also able to verify if the client requested 
        /// values that are not allowed.
        /// </summary>
        public FilterValue[] FilterValues { get; set; } = new FilterValue[0];

        /// <summary>
        /// Define Grouping. If <code>null</code> no grouping is applied.
        /// </summary>
        public string GroupBy { get; set; }

        /// <summary>
        /// Outline level used for this table
        /// </summary>
        public int OutlineLevel { get; set; }

        /// <summary>
        /// Hierarchy is a flag that will get interpreted by the API, based on the used 
        /// data source. If this flag is <code>true</code>, the parent activity will be
        /// listed as well as all subtasks/activities.
        /// </summary>
        public bool ShowHierarchy { get; set; }

        /// <summary>
        /// Array of Sort criteria that tell the report how the values are to be sorted. 
        /// We can have multiple criteria, ie. sorting by status of the task, and then 
        /// by start date or name of activity.
        /// </summary>
        public SortCriterion[] SortBy { get; set; } = new SortCriterion[0];

        #endregion

        #region UI related Properties

        /// <summary>
        /// Background color of the table header
        /// </summary>
        public string HeaderBackgroundColor { get; set; }

        /// <summary>
        /// Indicates if the table should display its headers or not. By default, it MUST be true
        /// </summary>
        public bool ShowHeader { get; set; } = true;

        /// <summary>
        /// We may want to manually set column widths. If a column is left at 0 (zero), the 
        /// table will automatically size itself based on the space that is available.
        /// otherwise the array indides correspond (not meaning value but position) with the index within
        /// the Fields array.
        /// </summary>
        public int[] ColumnWidths { get; set; } = new int[0];


        /// <summary>
        /// Individual formats of single cells of the table.
        /// </summary>
        public TableVisualElementCellFormat[] CustomCellsFormat { get; set; } = new TableVisualElementCellFormat[0];

        #endregion

        public TableVisualElement()
        {

        }

        public TableVisualElement(TableVisualElement sourceTableVisualElement, bool copyGuid = false) : base(sourceTableVisualElement, copyGuid)
        {
            CopyFrom(sourceTableVisualElement, copyGuid);
        }

        /// <summary>
        /// Deep copies every array and list, so the clone can be edited freely. A null Fields,
        /// FilterValues, SortBy, ColumnWidths or CustomCellsFormat on the source throws.
        /// </summary>
        public void CopyFrom(TableVisualElement sourceTableVisualElement, bool copyGuid = false)
        {
            base.CopyFrom(sourceTableVisualElement, copyGuid);
            this.Fields = new FieldsList(sourceTableVisualElement.Fields);
            this.Filter = sourceTableVisualElement.Filter;
            this.FilterValues = sourceTableVisualElement.FilterValues.Select(fv => new FilterValue(fv)).ToArray();
            this.GroupBy = sourceTableVisualElement.GroupBy;
            this.OutlineLevel = sourceTableVisualElement.OutlineLevel;
            this.ShowHeader = sourceTableVisualElement.ShowHeader;
            this.HeaderBackgroundColor = sourceTableVisualElement.HeaderBackgroundColor;
            this.ShowHierarchy = sourceTableVisualElement.ShowHierarchy;
            this.SortBy = sourceTableVisualElement.SortBy.Select(sc => new SortCriterion(sc)).ToArray();
            // The cast is needed because Array.Clone returns object; it gives a shallow copy,
            // which is enough for an int array.
            this.ColumnWidths = (int[])sourceTableVisualElement.ColumnWidths.Clone();
            this.CustomCellsFormat = sourceTableVisualElement.CustomCellsFormat.Select(customCellFormat => new TableVisualElementCellFormat(customCellFormat)).ToArray();
            this.DataSource = sourceTableVisualElement.DataSource?.Select(dataSource => new DataSource() { Type = dataSource.Type, Source = dataSource.Source }).ToArray();
        }

        /// <summary>
        /// The local is named otherChart but holds the other table. Exceptions from null members
        /// are swallowed and yield false.
        /// </summary>
        public override bool HaveTheSameValues(ReportVisualElement other, bool checkGuid = true)
        {
            try
            {
                if (!(other is TableVisualElement otherChart))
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

                if (this.ShowHeader != otherChart.ShowHeader)
                {
                    return false;
                }

                if (this.HeaderBackgroundColor != otherChart.HeaderBackgroundColor)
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

                // SequenceEqual needs the same length and order; {100, 0} and {0, 100} differ.
                if (!this.ColumnWidths.SequenceEqual(otherChart.ColumnWidths))
                {
                    return false;
                }

                if (this.CustomCellsFormat.Length != otherChart.CustomCellsFormat.Length)
                {
                    return false;
                }

                for (int i = 0; i < this.CustomCellsFormat.Length; i++)
                {
                    if (!this.CustomCellsFormat[i].HaveTheSameValues(otherChart.CustomCellsFormat[i]))
                    {
                        return false;
                    }
                }

                return base.HaveTheSameValues(other, checkGuid);
            }
            catch (Exception)
            {
            }

            return false;
        }

        public override ReportVisualElement Clone()
        {
            TableVisualElement clonedTableVisualElement = new TableVisualElement(this);
            return clonedTableVisualElement;
        }

        /// <summary>
        /// Overrides the base method. Only data properties go into the hash;
        /// layout, ColumnWidths, HeaderBackgroundColor and CustomCellsFormat are left out.
        /// ShowHeader is included, so toggling headers changes the hash.
        /// </summary>
        public override int GetDataDefinitionHashCode()
        {
            int componentHash;
            // calibrate the hash code
            int hash = (17 * 23) + base.GetDataDefinitionHashCode();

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
            hash = (hash * 23) + this.ShowHeader.GetHashCode();
            hash = (hash * 23) + this.ShowHierarchy.GetHashCode();
            //sort by
            componentHash = this.SortBy != null ? SortCriterion.GetDataDefinitionHashCodeForArray(this.SortBy) : 0;
            hash = (hash * 23) + componentHash;
            return hash;
        }
    }

    /// <summary>
    /// Format for one cell, found by Column and Row. There is no check here that the cell exists in
    /// the table.
    /// </summary>
    public class TableVisualElementCellFormat
    {
        public int Column { get; set; }
        public int Row { get; set; }
        /// <summary>
        /// Make the Text in this cell Bold
        /// </summary>
        public bool IsBold { get; set; }
        /// <summary>
        /// Set Text in this cell to Italic
        /// </summary>
        public bool IsItalic { get; set; }
        /// <summary>
        /// Underline the Text in this cell
        /// </summary>
        public bool IsUnderline { get; set; }
        /// <summary>
        /// font name of the text in this cell
        /// </summary>
        public string FontName { get; set; }
        /// <summary>
        /// font size of the text in this cell
        /// </summary>
        public string FontSize { get; set; }
        /// <summary>
        /// font color of the text in this cell using the hex notation, ie #ffffff
        /// </summary>
        public string TextColor { get; set; }
        /// <summary>
        /// Background color, using the hex notation, ie: #ffffff
        /// </summary>
        public string BackgroundColor { get; set; }
        /// <summary>
        /// Alingment of the text within the table cell
        /// </summary>
        public Alignment TextAlignment { get; set; }


        public TableVisualElementCellFormat()
        {

        }

        /// <summary>
        /// Every member is a value type or an immutable string, so copying the values field by
        /// field gives an independent copy.
        /// </summary>
        public TableVisualElementCellFormat(TableVisualElementCellFormat sourceCellFormat)
        {
            this.Column = sourceCellFormat.Column;
            this.Row = sourceCellFormat.Row;
            this.IsBold = sourceCellFormat.IsBold;
            this.IsItalic = sourceCellFormat.IsItalic;
            this.IsUnderline = sourceCellFormat.IsUnderline;
            this.FontName = sourceCellFormat.FontName;
            this.FontSize = sourceCellFormat.FontSize;
            this.TextColor = sourceCellFormat.TextColor;
            this.BackgroundColor = sourceCellFormat.BackgroundColor;
            this.TextAlignment = sourceCellFormat.TextAlignment;
        }

        /// <summary>
        /// Throws if other is null. FontSize is compared as text, so "12" and "12.0" differ.
        /// </summary>
        public bool HaveTheSameValues(TableVisualElementCellFormat other)
        {
            if (this.Column != other.Column)
            {
                return false;
            }

            if (this.Row != other.Row)
            {
                return false;
            }

            if (this.IsBold != other.IsBold)
            {
                return false;
            }

            if (this.IsItalic != other.IsItalic)
            {
                return false;
            }

            if (this.IsUnderline != other.IsUnderline)
            {
                return false;
            }

            if (this.FontName != other.FontName)
            {
                return false;
            }

            if (this.FontSize != other.FontSize)
            {
                return false;
            }

            if (this.TextColor != other.TextColor)
            {
                return false;
            }

            if (this.BackgroundColor != other.BackgroundColor)
            {
                return false;
            }

            if (this.TextAlignment != other.TextAlignment)
            {
                return false;
            }

            return true;
        }
    }
}
