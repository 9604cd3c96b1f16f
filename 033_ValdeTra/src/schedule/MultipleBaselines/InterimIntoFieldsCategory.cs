namespace ValdeTra.src.schedule.MultipleBaselines
{
    /// <summary>
    /// Where an interim plan is copied to, or which one is cleared: one of the eleven baselines
    /// or one of the interim Start/Finish pairs.
    /// </summary>
    public enum InterimIntoFieldsCategory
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
        Baseline10 = 10,
        Start1_Finish1 = 11,
        Start2_Finish2 = 12,
        Start3_Finish3 = 13,
        Start4_Finish4 = 14,
        Start5_Finish5 = 15,
        Start6_Finish6 = 16,
        Start7_Finish7 = 17,
        Start8_Finish8 = 18,
        Start9_Finish9 = 19,
        Start10_Finish10 = 20
    }
}
