/*
 * Tri-state selection summary: nothing, everything, or only part selected.
 */
namespace AlveTra.GridControl
{
    public enum ESelected
    {
        None,
        All,
        Some
    }
}
