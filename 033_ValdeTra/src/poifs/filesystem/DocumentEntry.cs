namespace ValdeTra.poifs.filesystem
{
    public interface DocumentEntry : Entry
    {
        /// <summary>
        /// Length of the document in bytes.
        /// </summary>
        int Size { get; }
    }
}
