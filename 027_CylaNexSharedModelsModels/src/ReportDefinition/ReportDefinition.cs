/*
 * Describes a report's layout as four arrays of visual elements (textboxes, tables, charts,
 * images) plus a title, a format version and a Guid. Elements are added or removed by replacing
 * the affected array with a rebuilt one, never by editing it in place. Each insert stamps the
 * element with the next display order, counted across all four arrays. Lookups by Guid search the
 * arrays in a fixed order, while value comparison and the data hash walk them by index, so element
 * order matters to both. SetFrom and the copy constructor rebuild every array, optionally keeping
 * Guids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;

namespace CylaNex.SharedModels.Models.ReportDefinition
{
    public class ReportDefinition : IDataDefinition
    {
        /// <summary>
        /// Only ReachedVisualElementsLimit reads this cap; the Insert methods add elements whatever
        /// the count.
        /// </summary>
        public const int MaximumNumberOfVisualElements = 20;

        public string ClassName => nameof(ReportDefinition);

        public string Title { get; set; }

        public string FormatVersion { get; set; } = "1";

        /// <summary>
        /// The initializer runs before any constructor body, so a copy made without copyGuid keeps
        /// this fresh Guid.
        /// </summary>
        public Guid Guid { get; set; } = Guid.NewGuid();

        public TextBoxVisualElement[] TextBoxes { get; set; } = Array.Empty<TextBoxVisualElement>();

        public TableVisualElement[] Tables { get; set; } = Array.Empty<TableVisualElement>();

        public ChartVisualElement[] Charts { get; set; } = Array.Empty<ChartVisualElement>();

        public ImageVisualElement[] Images { get; set; } = Array.Empty<ImageVisualElement>();

        public ReportDefinition()
        {

        }

        public ReportDefinition(ReportDefinition sourceReportDefinition, bool copyGuid = false)
        {
            this.SetFrom(sourceReportDefinition, copyGuid);
        }

        public void SetFrom(ReportDefinition sourceReportDefinition, bool copyGuid = false)
        {
            // With copyGuid false, the report's own Guid is left as it was; the flag is also
            // passed to each element's copy constructor.
            if (copyGuid)
            {
                this.Guid = sourceReportDefinition.Guid;
            }

            this.FormatVersion = sourceReportDefinition.FormatVersion;
            this.Title = sourceReportDefinition.Title;

            // Each element is rebuilt through its copy constructor into a new array, so the copy
            // shares no array with the source; a null source array makes Select throw
            // ArgumentNullException.
            this.TextBoxes = sourceReportDefinition.TextBoxes.Select(tb => new TextBoxVisualElement(tb, copyGuid)).ToArray();
            this.Tables = sourceReportDefinition.Tables.Select(table => new TableVisualElement(table, copyGuid)).ToArray();
            this.Charts = sourceReportDefinition.Charts.Select(chart => new ChartVisualElement(chart, copyGuid)).ToArray();
            this.Images = sourceReportDefinition.Images.Select(img => new ImageVisualElement(img, copyGuid)).ToArray();
        }

        public bool ReachedVisualElementsLimit()
        {
            // The limit is shared across all four kinds: for example, 5 textboxes, 5 tables, 6
            // charts and 4 images total 20, which already counts as reached.
            var totalCount = this.TextBoxes.Length + this.Tables.Length + this.Charts.Length + this.Images.Length;
            return totalCount >= MaximumNumberOfVisualElements;
        }

        public void Insert(ReportVisualElement visualElement)
        {
            // Dispatches on the runtime type; a null or any other subclass matches no branch and
            // is ignored.
            if (visualElement is TextBoxVisualElement)
            {
                this.Insert(visualElement as TextBoxVisualElement);
            }
            else if (visualElement is TableVisualElement)
            {
                this.Insert(visualElement as TableVisualElement);
            }
            else if (visualElement is ChartVisualElement)
            {
                this.Insert(visualElement as ChartVisualElement);
            }
            else if (visualElement is ImageVisualElement)
            {
                this.Insert(visualElement as ImageVisualElement);
            }
        }
        public void Insert(TextBoxVisualElement textbox)
        {
            // GetHighestDisplayOrder returns -1 for an empty report, so the first element gets 0;
            // with existing orders 0 and 3 in any arrays, the new element gets 4.
            var newDisplayOrder = this.GetHighestDisplayOrder() + 1;
            // The caller's instance is modified and stored by reference, not copied.
            textbox.DisplayOrder = newDisplayOrder;

            // A new array replaces the old one, so anyone holding the previous array still sees it
            // without the new element.
            var updatedList = this.TextBoxes.ToList();

            updatedList.Add(textbox);

            this.TextBoxes = updatedList.ToArray();
        }

        public void Insert(TableVisualElement table)
        {
            var newDisplayOrder = this.GetHighestDisplayOrder() + 1;
            table.DisplayOrder = newDisplayOrder;

            var updatedList = this.Tables.ToList();

            updatedList.Add(table);

            this.Tables = updatedList.ToArray();
        }

        public void Insert(ChartVisualElement chart)
        {
            var newDisplayOrder = this.GetHighestDisplayOrder() + 1;
            chart.DisplayOrder = newDisplayOrder;

            var updatedList = this.Charts.ToList();

            updatedList.Add(chart);

            this.Charts = updatedList.ToArray();
        }

        public void Insert(ImageVisualElement image)
        {
            var newDisplayOrder = this.GetHighestDisplayOrder() + 1;
            image.DisplayOrder = newDisplayOrder;

            var updatedList = this.Images.ToList();

            updatedList.Add(image);

            this.Images = updatedList.ToArray();
        }

        public void Remove(ReportVisualElement visualElement)
        {
            // Unlike Insert, this dispatches on the Type property; if Type names a kind the object
            // is not, the as cast gives null and the list is searched for null instead.
            switch (visualElement.Type)
            {
                case ReportVisualElementTypes.Textbox:
                    Remove(visualElement as TextBoxVisualElement);
                    break;

                case ReportVisualElementTypes.Table:
                    Remove(visualElement as TableVisualElement);
                    break;

                case ReportVisualElementTypes.Chart:
                    Remove(visualElement as ChartVisualElement);
                    break;

                case ReportVisualElementTypes.Image:
                    Remove(visualElement as ImageVisualElement);
                    break;

                default:
                    break;
            }
        }
        public void Remove(TextBoxVisualElement textbox)
        {
            // List.Remove drops only the first entry equal to the argument under the element
            // type's Equals; with no match, the array is rebuilt unchanged.
            var updatedList = this.TextBoxes.ToList();

            updatedList.Remove(textbox);

            this.TextBoxes = updatedList.ToArray();
        }

        public void Remove(TableVisualElement table)
        {
            var updatedList = this.Tables.ToList();

            updatedList.Remove(table);

            this.Tables = updatedList.ToArray();
        }

        public void Remove(ChartVisualElement chart)
        {
            var updatedList = this.Charts.ToList();

            updatedList.Remove(chart);

            this.Charts = updatedList.ToArray();
        }

        public void Remove(ImageVisualElement image)
        {
            var updatedList = this.Images.ToList();

            updatedList.Remove(image);

            this.Images = updatedList.ToArray();
        }

        public void RemoveDefinitionByGuid(Guid visualElementGuid)
        {
            // Passing the instance found in the arrays lets the following Remove match the stored
            // entry itself.
            var visualElement = GetVisualElementByGuid(visualElementGuid);

            if (visualElement == null)
                return;

            this.Remove(visualElement);
        }

        public ReportVisualElement GetVisualElementByGuid(Guid guid)
        {
            // Arrays are searched in the order textboxes, tables, charts, images, and the first
            // Guid match wins; the result is null when nothing matches.
            ReportVisualElement visualElement = this.TextBoxes.FirstOrDefault(e => e.Guid == guid);

            if (visualElement != null)
                // It is textbox
                return visualElement;

            visualElement = this.Tables.FirstOrDefault(e => e.Guid == guid);

            if (visualElement != null)
                return visualElement;

            visualElement = this.Charts.FirstOrDefault(e => e.Guid == guid);

            if (visualElement != null)
                return visualElement;

            visualElement = this.Images.FirstOrDefault(e => e.Guid == guid);

            return visualElement;
        }

        public int GetHighestDisplayOrder()
        {
            // Starting at -1 makes an empty report yield -1; gaps left by removals stay, so later
            // inserts continue past the highest remaining value.
            var highestDisplayOrder = -1;

            foreach (var textbox in this.TextBoxes)
            {
                highestDisplayOrder = Math.Max(highestDisplayOrder, textbox.DisplayOrder);
            }

            foreach (var table in this.Tables)
            {
                highestDisplayOrder = Math.Max(highestDisplayOrder, table.DisplayOrder);
            }

            foreach (var chart in this.Charts)
            {
                highestDisplayOrder = Math.Max(highestDisplayOrder, chart.DisplayOrder);
            }

            foreach (var image in this.Images)
            {
                highestDisplayOrder = Math.Max(highestDisplayOrder, image.DisplayOrder);
            }

            return highestDisplayOrder;
        }

        /// <summary>
        /// Compare reports without considering their Guid
        /// </summary>
        public bool HaveTheSameValues(ReportDefinition other)
        {
            // Elements are compared pairwise by index, so the same elements in a different order
            // count as different; FormatVersion is not compared, and a null other throws
            // NullReferenceException.
            if (this.Title != other.Title)
                return false;

            if (this.TextBoxes.Length != other.TextBoxes.Length)
                return false;

            for (var i = 0; i < this.TextBoxes.Length; i++)
            {
                if (!this.TextBoxes[i].HaveTheSameValues(other.TextBoxes[i]))
                {
                    return false;
                }
            }

            if (this.Tables.Length != other.Tables.Length)
                return false;

            for (var i = 0; i < this.Tables.Length; i++)
            {
                if (!this.Tables[i].HaveTheSameValues(other.Tables[i]))
                {
                    return false;
                }
            }

            if (this.Charts.Length != other.Charts.Length)
                return false;

            for (var i = 0; i < this.Charts.Length; i++)
            {
                if (!this.Charts[i].HaveTheSameValues(other.Charts[i]))
                {
                    return false;
                }
            }

            if (this.Images.Length != other.Images.Length)
                return false;

            for (var i = 0; i < this.Images.Length; i++)
            {
                if (!this.Images[i].HaveTheSameValues(other.Images[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public int GetDataDefinitionHashCode()
        {
            // Only tables and charts feed the hash, in array order, so textboxes, images and Title
            // never change it; an empty report returns 17, and one table with hash h gives 17*23 +
            // h = 391 + h.
            var hashCode = 17;
            foreach (var table in this.Tables)
            {
                hashCode = hashCode * 23 + table.GetDataDefinitionHashCode();
            }

            foreach (var chart in this.Charts)
            {
                hashCode = hashCode * 23 + chart.GetDataDefinitionHashCode();
            }

            return hashCode;
        }

    }
}
