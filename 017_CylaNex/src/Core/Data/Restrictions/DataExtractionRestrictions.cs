/*
 * Keeps process-wide lists of check delegates for report visual elements, tables and charts, and
 * runs them against an element together with a project file. Callers register checks through the
 * Add methods; nothing is ever removed. CheckRestrictions runs the general checks first. If those
 * pass, it runs the table list for a table element or the chart list for a chart element, and
 * throws a category-specific exception when a list fails. Within a list, the first check that
 * returns a non-empty string stops the run.
 */
using ValdeTra.Mpp;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using CylaNex.src.Exceptions;
using System.Collections.Generic;

namespace CylaNex.src.Core.Data.Restrictions
{
    public static class DataExtractionRestrictions
    {
        /// <summary>
        /// The lists are static, so they are shared by every caller. Checks run in registration
        /// order, and a check added twice runs twice.
        /// </summary>
        private static readonly List<CheckReportVisualElementDelegate> _generalRestrictions = new List<CheckReportVisualElementDelegate>();
        private static readonly List<CheckTableVisualElementDelegate> _tableRestrictions = new List<CheckTableVisualElementDelegate>();
        private static readonly List<CheckChartVisualElementDelegate> _chartRestrictions = new List<CheckChartVisualElementDelegate>();

        /// <summary>
        /// A check passes by returning null or empty; any other string counts as a failure and
        /// becomes the error message.
        /// </summary>
        public delegate string CheckReportVisualElementDelegate(ReportVisualElement element, MPPFile projectFile);
        public delegate string CheckTableVisualElementDelegate(TableVisualElement table, MPPFile projectFile);
        public delegate string CheckChartVisualElementDelegate(ChartVisualElement chart, MPPFile projectFile);

        public static void AddGeneralRestriction(CheckReportVisualElementDelegate predicate)
        {
            _generalRestrictions.Add(predicate);
        }

        public static void AddTableRestriction(CheckTableVisualElementDelegate predicate)
        {
            _tableRestrictions.Add(predicate);
        }

        public static void AddChartRestriction(CheckChartVisualElementDelegate predicate)
        {
            _chartRestrictions.Add(predicate);
        }

        /// <summary>
        /// The scan returns false with the failing check's message as soon as one fails. With no
        /// checks registered, errorMessage stays null and the result is true. When all checks pass,
        /// errorMessage holds the last check's null or empty result.
        /// </summary>
        public static bool PassesGeneralRestrictions(ReportVisualElement element, MPPFile projectFile, out string errorMessage)
        {
            errorMessage = null;
            foreach (var restriction in _generalRestrictions)
            {
                errorMessage = restriction(element, projectFile);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies the same first-failure rule to the table list.
        /// </summary>
        public static bool PassesTableRestrictions(TableVisualElement table, MPPFile projectFile, out string errorMessage)
        {
            errorMessage = null;
            foreach (var restriction in _tableRestrictions)
            {
                errorMessage = restriction(table, projectFile);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies the same first-failure rule to the chart list.
        /// </summary>
        public static bool PassesChartRestrictions(ChartVisualElement chart, MPPFile projectFile, out string errorMessage)
        {
            errorMessage = null;
            foreach (var restriction in _chartRestrictions)
            {
                errorMessage = restriction(chart, projectFile);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// An element that is neither a table nor a chart gets only the general checks. On any
        /// failure this method throws instead of returning, and the exceptions are built from the
        /// element alone.
        /// </summary>
        public static void CheckRestrictions(ReportVisualElement element, MPPFile projectFile, out string errorMessage)
        {
            bool success;
            errorMessage = null;

            success = PassesGeneralRestrictions(element, projectFile, out errorMessage);

            // The type-specific checks are reached only after every general check has passed.
            if (!success)
            {
                throw new RestrictedVisualElementException(element);
            }
            else if (element is TableVisualElement)
            {
                TableVisualElement tableElement = element as TableVisualElement;
                success = PassesTableRestrictions(tableElement, projectFile, out errorMessage);
                if (!success)
                {
                    throw new RestrictedTableException(tableElement);
                }
            }
            else if (element is ChartVisualElement)
            {
                ChartVisualElement chartElement = element as ChartVisualElement;
                success = PassesChartRestrictions(chartElement, projectFile, out errorMessage);
                if (!success)
                {
                    throw new RestrictedChartException(chartElement);
                }
            }
        }
    }
}
