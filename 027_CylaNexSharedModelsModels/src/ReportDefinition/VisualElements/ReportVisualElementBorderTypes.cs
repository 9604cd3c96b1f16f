/*
 * Border styles for visual elements; None has value 0, so a default-initialized border reads as
 * None.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CylaNex.SharedModels.Models.ReportDefinition.VisualElements
{
    public enum ReportVisualElementBorderTypes
    {
        None,
        Dashed,
        Solid,
        Double,
        Groove,
        Ridge,
        Inset,
        Outset
    }
}
