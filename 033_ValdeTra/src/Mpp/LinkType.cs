namespace ValdeTra.Mpp
{
    /// <summary>
    /// Side of a cross-project link, valued like the finish-to-start and start-to-finish link codes.
    /// </summary>
    public enum LinkType
    {
        Successor = 1,
        Predecessor = 2
    }
}
