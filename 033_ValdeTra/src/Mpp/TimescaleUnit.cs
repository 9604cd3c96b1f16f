namespace ValdeTra.Mpp
{
    /// <summary>
    /// The units of a timescale tier, to compare a tier's Units with: a tier at Day or above
    /// shows no hours.
    /// </summary>
    public static class TimescaleUnit
    {
        public const UnitsTypes Minute = UnitsTypes.Minutes;
        public const UnitsTypes Hour = UnitsTypes.Hours;
        public const UnitsTypes Day = UnitsTypes.Days;
        public const UnitsTypes Week = UnitsTypes.Weeks;
        public const UnitsTypes ThirdOfMonth = UnitsTypes.ThirdsOfMonths;
        public const UnitsTypes Month = UnitsTypes.Months;
        public const UnitsTypes Quarter = UnitsTypes.Quarters;
        public const UnitsTypes HalfYear = UnitsTypes.HalfYears;
        public const UnitsTypes Year = UnitsTypes.Years;
    }
}
