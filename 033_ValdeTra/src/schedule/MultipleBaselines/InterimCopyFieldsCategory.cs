namespace ValdeTra.src.schedule.MultipleBaselines
{
    /// <summary>
    /// What an interim plan copies from: one of the eleven baselines, the current schedule
    /// (Start_Finish) or one of the interim Start/Finish pairs. A name with an underscore is shown
    /// with a slash (see BaselineUtils.GetCorrectInterimName).
    /// </summary>
    public enum InterimCopyFieldsCategory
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
        Start_Finish = 11,
        Start1_Finish1 = 12,
        Start2_Finish2 = 13,
        Start3_Finish3 = 14,
        Start4_Finish4 = 15,
        Start5_Finish5 = 16,
        Start6_Finish6 = 17,
        Start7_Finish7 = 18,
        Start8_Finish8 = 19,
        Start9_Finish9 = 20,
        Start10_Finish10 = 21
    }
}
