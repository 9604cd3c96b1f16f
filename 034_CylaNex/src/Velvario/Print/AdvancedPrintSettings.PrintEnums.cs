namespace Velvario.Print
{
    /// <summary>
    /// Перечисление возможных вариантов расположения страниц для печати
    /// </summary>
    public enum Orientation
    {
        /// <summary>
        /// Портретное расположение
        /// </summary>
        Portrait = 1,

        /// <summary>
        /// Ландшафтное расположение
        /// </summary>
        Landscape = 2,
    }
    
    /// <summary>
    /// Перечисление возможных вариантов количеств страниц
    /// </summary>
    public enum TRType
    {
        /// <summary>
        /// Все
        /// </summary>
        All = 0,

        /// <summary>
        /// Диапазон
        /// </summary>
        Range = 1,
    }

    /// <summary>
    /// Перечисление возможных вариантов областей печати
    /// </summary>
    public enum TimescaleType
    {
        /// <summary>
        /// Печатать все
        /// </summary>
        All = 0,
        
        /// <summary>
        /// Печатать только диапазоны дат
        /// </summary>
        Dates, 
    }

    /// <summary>
    /// Перечисление возможных вариантов дополнительной информации печати
    /// </summary>
    public enum AdditionalType
    {
        /// <summary>
        /// Дата после каждой страницы
        /// </summary>
        AfterEveryPage = 0, 

        /// <summary>
        /// Дата на последней странице
        /// </summary>
        AfterLastPage = 1, 
    }

    /// <summary>
    /// Перечисление возможных вариантов скейлинга
    /// </summary>
    public enum ScalingType
    {
        /// <summary>
        /// Подогнано
        /// </summary>
        Adjust = 0, 

        /// <summary>
        /// Вместить
        /// </summary>
        Fit = 1, 

        /// <summary>
        /// Не определено
        /// </summary>
        Default = 2,
    }

    /// <summary>
    /// Перечисление возможных вариантов границ печати
    /// </summary>
    public enum BordersType
    {
        /// <summary>
        /// Каждая страница
        /// </summary>
        EveryPage = 0, 

        /// <summary>
        /// Нет
        /// </summary>
        None = 1,
    }

    /// <summary>
    /// Перечисление возможных вариантов настроек печати
    /// </summary>
    public enum SettingType
    {
        /// <summary>
        /// Вид
        /// </summary>
        View = 0, 

        /// <summary>
        /// Отчет
        /// </summary>
        Report = 1,
    }
}
