using System;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;

namespace CylaNex.src.Exceptions
{
    /// <summary>
    /// Exception which is thrown when the visual element is a chart and the extraction
    /// restrictions are violated.
    /// </summary>
    public class RestrictedChartException : RestrictedVisualElementException
    {
        /// <summary>
        /// The same instance as the base VisualElement, typed as a chart so handlers can read its
        /// chart properties without a cast.
        /// </summary>
        public ChartVisualElement ChartVisualElement { get; }

        public RestrictedChartException(ChartVisualElement chart) : base(chart)
        {
            ChartVisualElement = chart;
        }
    }
}
