namespace ValdeTra.Mpp
{
    /// <summary>
    /// Windows culture identifiers of the languages that have their own default working hours.
    /// </summary>
    public static class CultureIDs
    {
        public const int German = 1031;
        public const int French = 1036;
        public const int Italian = 1040;
        public const int Russian = 1049;
        public const int Spanish = 3082;
    }
}
