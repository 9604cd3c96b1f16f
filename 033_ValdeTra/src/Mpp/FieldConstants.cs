namespace ValdeTra.Mpp
{
    /// <summary>
    /// Field ids named by what they hold: resource fields are Column ids, the earned value
    /// columns of a table are task Column ids and the earned value series of a chart are
    /// TaskTimephasedFields.
    /// </summary>
    public enum FieldConstants
    {
        RES_NAME = Column.RESOURCE_NAME,
        RES_EMAIL = Column.RESOURCE_EMAIL_ADDRESS,

        StatusDate = Column.TASK_STATUS_DATE,
        CV = Column.TASK_CV,
        SV = Column.TASK_SV,

        PV = (int)TaskTimephasedFields.BCWS,
        EV = (int)TaskTimephasedFields.BCWP,
        AC = (int)TaskTimephasedFields.ACWP,
        SCI = (int)TaskTimephasedFields.SV,
        CCI = (int)TaskTimephasedFields.CV,
        SPI = (int)TaskTimephasedFields.SPI,
        CPI = (int)TaskTimephasedFields.CPI
    }
}
