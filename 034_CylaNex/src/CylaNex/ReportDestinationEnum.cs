namespace CylaNex
{
    /// <summary>
    /// Перечисление возможных направлений, для который загружается отчет
    /// </summary>
    public enum ReportDestinationEnum
    {
        /// <summary>
        /// Оконное приложение
        /// </summary>
        rdWin,

        /// <summary>
        /// На веб-сайт
        /// </summary>
        rdWeb
    };

}
