/*
 * Two sort directions: Ascending has value 0 and Descending has 1.
 */
namespace CylaNex.SharedModels.Models.ReportDefinition.Sort
{
    public enum SortDirections
    {
        Ascending,
        Descending,
    }
}
