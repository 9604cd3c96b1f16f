namespace ValdeTra.Mpp
{
    /// <summary>
    /// Task field numbers that Project 2010 and later store in views, tables, filters and groups
    /// in place of the ones the engine uses: the file keeps the start, finish and duration a task
    /// shows (manual or scheduled) under 1285, 1286 and 1287, and the baseline dates and duration
    /// under 1299, 1300 and 1301, while 35, 36, 29, 43, 44 and 27 hold their partners.
    /// </summary>
    public enum TaskField
    {
        SCHEDULED_EARLY_START = Column.TASK_DURATION,
        SCHEDULED_START = Column.TASK_START,
        SCHEDULED_FINISH = Column.TASK_FINISH,
        START = Column.TASK_SCHEDULED_START,
        FINISH = Column.TASK_SCHEDULED_FINISH,
        S_START = Column.TASK_MANUAL_START,
        S_FINISH = Column.TASK_MANUAL_FINISH,
        EARLY_START = Column.TASK_MANUAL_DURATION,
        START_VARIANCE = Column.TASK_BASELINE_START,
        FINISH_VARIANCE = Column.TASK_BASELINE_FINISH,
        EARLY_START_VARIANCE = Column.TASK_BASELINE_DURATION,
        START_SLACK = Column.TASK_BASELINE_ESTIMATED_START,
        FINISH_SLACK = Column.TASK_BASELINE_ESTIMATED_FINISH,
        EARLY_START_SLACK = Column.TASK_BASELINE_ESTIMATED_DURATION
    }
}
