namespace CylaNex
{
    /// <summary>
    /// Перечисление возможных способов отображения полей/строк/колонок
    /// </summary>
    public enum ESelected
    {
        /// <summary>
        /// Отображать ничего
        /// </summary>
        None = 0, 

        /// <summary>
        /// Отображать все
        /// </summary>
        All, 

        /// <summary>
        /// Отображать некоторые
        /// </summary>
        Some
    }
}
