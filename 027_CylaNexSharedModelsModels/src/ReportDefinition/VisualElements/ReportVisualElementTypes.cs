/*
 * Kinds of report visual element: Textbox, Table, Chart and Image, numbered from zero.
 */
using System.Diagnostics.CodeAnalysis;

namespace CylaNex.SharedModels.Models.ReportDefinition.VisualElements
{
    public enum ReportVisualElementTypes
    {
        Textbox,
        Table,
        Chart,
        Image
    }
}
