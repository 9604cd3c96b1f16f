namespace ValdeTra.Mpp
{
    /// <summary>
    /// Bits of a subproject entry's type byte.
    /// </summary>
    [System.Flags]
    public enum SubprojectsTypes
    {
        SUBPROJECT = 1,
        RESPOOL = 2,
        RESPOOL1 = 4,
        EXTERNALTASK = 8,
        RESPOOLSPRJ = 16
    }
}
