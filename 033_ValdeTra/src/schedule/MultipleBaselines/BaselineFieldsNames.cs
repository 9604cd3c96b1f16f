namespace ValdeTra.src.schedule.MultipleBaselines
{
    /// <summary>
    /// The fields every baseline holds.
    /// </summary>
    public enum BaselineFieldsNames
    {
        Start,
        Finish,
        Work,
        Cost,
        Duration
    }
}
