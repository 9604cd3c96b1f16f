namespace ValdeTra.Mpp
{
    public static class TimescaleValues
    {
        /// <summary>
        /// Timescale.Show: how many tiers the time bar shows, and which.
        /// </summary>
        public enum ShowOptions
        {
            Middle = 1,
            Middle_Bottom = 2,
            Top_Middle_Bottom = 3
        }
    }
}
