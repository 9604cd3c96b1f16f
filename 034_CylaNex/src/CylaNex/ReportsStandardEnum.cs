namespace CylaNex
{
    /// <summary>
    /// Перечисление возможных стандартных отчетов
    /// </summary>
    public enum ReportsStandardEnum
    {
        /// <summary>
        /// Starts at 1, so a zero value matches no standard report.
        /// </summary>
        BaseCalendar = 1,

        BudgetReport,

        CashFlow,

        CompletedTasks,

        CriticalTasks,

        LateTasks,

        Crosstab,

        /// <summary>
        /// Members take consecutive values after BaseCalendar, so inserting one in the middle
        /// shifts every later value.
        /// </summary>
        EarnedValue,        // - Освоенный объем

        Milestones,         // - Вехи

        OverallocatedResource,

        OverbudgetResources,

        OverbudgetTasks,

        WorkingDays,

        ProjectSummary,     // - Общий обзор проекта

        ProjectStatus,      // - Состояние проекта

        Resource,           // - Ресурсы

        ResourceMaterial,

        ResourceWork,       // - Трудозатраты для ресурса

        ResourceUsage,      // - Использование ресурсов

        ResourceUsageMaterial,

        ResourceUsageWork,  // - Распределение трудозатрат для ресурса

        ShouldHaveStartedTasks,

        SlippingTasks,      // - Опаздывающие задачи

        Task,               // - Задачи

        TaskUsage,          // - Использование задач

        TasksInProgress,    // - Задачи в работе

        TasksStartingSoon,

        ToDoList,

        TopLevelTasks,

        UnstartedTasks,     // - Не начатые задачи

        WhoDoesWhat,

        WhoDoesWhatWhen,

        RiskOverview,

        RiskUnstarted,

        RiskCompleted,

        RiskShouldHaveStarted,

        // Sample visual reports
        VR_Burndown,

        VR_SCurve
    }
}
