namespace CylaNex
{
    /// <summary>
    /// Перечисление возможных значений переменной
    /// </summary>
    public enum sBoolEnum
    {
        /// <summary>
        /// Значение не определено
        /// </summary>
        sGrey = -1,

        /// <summary>
        /// Значения отсутствует
        /// </summary>
        sFalse = 0,

        /// <summary>
        /// Значения присутствует
        /// </summary>
        sTrue = 1
    }
}
