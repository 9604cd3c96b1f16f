namespace CylaNex
{
    /// <summary>
    /// Перечисление вариантов продолжительности интервалов времени
    /// </summary>
    public enum rpDurationEnum
    {
        /// <summary>
        /// Вся продолжительность проекта
        /// </summary>
        rpdEntireProject = 0, 

        /// <summary>
        /// Годы
        /// </summary>
        rpdYears, 

        /// <summary>
        /// Полугодия
        /// </summary>
        rpdHalfYears, 

        /// <summary>
        /// Кварталы
        /// </summary>
        rpdQuarters, 

        /// <summary>
        /// Месяцы
        /// </summary>
        rpdMonths, 

        /// <summary>
        /// Трети месяца
        /// </summary>
        rpdThrdsMonts, 

        /// <summary>
        /// Недели
        /// </summary>
        rpdWeeks, 

        /// <summary>
        /// Дни
        /// </summary>
        rpdDays
    }
}
