namespace CylaNex
{
    /// <summary>
    /// Перечисление возможных видов блоков отчета
    /// </summary>
    public enum BlockTypesEnum
    {
        /// <summary>
        /// Данные
        /// </summary>
        btData,

        /// <summary>
        /// Заголовок
        /// </summary>
        btTitle,

        /// <summary>
        /// Нижний колонтитул
        /// </summary>
        btFooter,

        /// <summary>
        /// Основное тело отчета
        /// </summary>
        btBody,

        /// <summary>
        /// Графический элемент
        /// </summary>
        btGraphicalElement
    }
}
