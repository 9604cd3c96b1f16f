namespace ValdeTra.Mpp
{
    /// <summary>
    /// Which number of the linked task a link is shown or compared by.
    /// </summary>
    public enum RelationTypeEnum
    {
        DEFAULT,
        ID,
        UNIQUEID,
        WBS
    }
}
