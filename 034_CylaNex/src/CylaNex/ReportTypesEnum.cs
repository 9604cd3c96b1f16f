namespace CylaNex
{
    /// <summary>
    /// Перечисление возможных типов отчетов
    /// </summary>
    public enum ReportTypesEnum
    {
        /// <summary>
        /// Календарь
        /// </summary>
        rtBaseCalendars, 
        
        /// <summary>
        /// Сводные
        /// </summary>
        rtSummary, 
        
        /// <summary>
        /// Простые
        /// </summary>
        rtSimple, 
        
        /// <summary>
        /// Кросс-таблицы
        /// </summary>
        rtCrosstab,

        /// <summary>
        /// Графические отчеты
        /// </summary>
        rtVisualTableReport,

        /// <summary>
        /// Отчет о состоянии проекта
        /// </summary>
        rtProjectStatus,
    }
}
