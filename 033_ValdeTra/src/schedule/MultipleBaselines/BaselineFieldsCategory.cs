namespace ValdeTra.src.schedule.MultipleBaselines
{
    /// <summary>
    /// The eleven baselines of a project; the value is the baseline number (Baseline is 0) and
    /// indexes the baseline save dates.
    /// </summary>
    public enum BaselineFieldsCategory
    {
        Baseline = 0,
        Baseline1 = 1,
        Baseline2 = 2,
        Baseline3 = 3,
        Baseline4 = 4,
        Baseline5 = 5,
        Baseline6 = 6,
        Baseline7 = 7,
        Baseline8 = 8,
        Baseline9 = 9,
        Baseline10 = 10
    }
}
