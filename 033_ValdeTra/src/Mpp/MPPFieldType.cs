namespace ValdeTra.Mpp
{
    /// <summary>
    /// The kind of value a field holds, which tells the class that carries it (see
    /// MPPField.CreateField).
    /// </summary>
    public enum MPPFieldType
    {
        // The first member is the default (default(MPPFieldType)) that the application's grids give a list column.
        MPPTextList,
        NONE,
        INT,
        BOOL,
        DECIMAL,
        STRING,
        ENUMERATION,
        ENUM_TYPE,
        MPPAccrueAt,
        MPPAccrueType,
        MPPBookingType,
        MPPBool,
        MPPConstraintType,
        MPPCost,
        MPPCostRateTable,
        MPPDate,
        MPPDuration,
        MPPDurationVariance,
        MPPEarnedValueMethod,
        MPPNumber,
        MPPPercent,
        MPPUnits,
        MPPRate,
        MPPRelationList,
        MPPResourceType,
        MPPTaskType,
        MPPTaskMode,
        MPPWork,
        MPPWorkContour,
        MPPWorkgroup,
        MPXCalendar,
        MPPStatus,
        MPPSprint,
        MPPBoardColumn,
        MPPOutlineCodeListType,
        MPPBarCode,
        Icon
    }
}
