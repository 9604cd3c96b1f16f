namespace CylaNex
{
    /// <summary>
    /// Перечисление возможных групп отчетов
    /// </summary>
    public enum rpGroups
    {
        /// <summary>
        /// Обзор созданного проекта
        /// </summary>
        rpgOverview, 

        /// <summary>
        /// Обзор текущих действий проекта
        /// </summary>
        rpgCurrentActivities, 

        /// <summary>
        /// Обзор стоимости проекта
        /// </summary>
        rpgCosts, 

        /// <summary>
        /// Обзор задач проекта
        /// </summary>
        rpgAssignments, 

        /// <summary>
        /// Обзор использования ресурсов проекта
        /// </summary>
        rpgWorkload,

        /// <summary>
        /// Обобщение по созданным отчетам
        /// </summary>
        rpgCustom,

        /// <summary>
        /// Обзор риска проекта
        /// </summary>
        rpgRisk,

        /// <summary>
        /// Графичекие отчеты проекта
        /// </summary>
        rpgVisualReports,

        /// <summary>
        /// Отчеты о состоянии проекта
        /// </summary>
        rpgProjectStatus
    }
}
