/*
 * Base exception for a report visual element that broke a data-extraction restriction; it keeps
 * the element, and the chart and table variants pass theirs up through this constructor.
 */
using System;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;

namespace CylaNex.src.Exceptions
{
    public class RestrictedVisualElementException : Exception
    {
        public ReportVisualElement VisualElement { get; }

        public RestrictedVisualElementException(ReportVisualElement visualElement) : base(GetExceptionMessage(visualElement))
        {
            VisualElement = visualElement;
        }

        /// <summary>
        /// Must be static because it runs inside the base(...) call, before the instance exists; a
        /// null element throws here.
        /// </summary>
        private static string GetExceptionMessage(ReportVisualElement visualElement)
        {
            return $"The visual element with GUID: {visualElement.Guid}" +
                   $" violated" +
                   $" at least one of the restrictions specified in DataExtractionRestrictions";
        }
    }
}
