namespace ValdeTra.Mpp
{
    /// <summary>
    /// The kinds of items a view shows, as ViewData.ItemsType holds them.
    /// </summary>
    public static class ViewTypeEnum
    {
        public const ClassType TASK = ClassType.TASK;
    }
}
