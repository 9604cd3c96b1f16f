namespace ValdeTra.Mpp
{
    /// <summary>
    /// Bar styles of the team planner, by the bar type a style applies to.
    /// </summary>
    public class TaskStyle
    {
        public enum checkStyleEnum
        {
            IsSeriouslyBehind = 2,
            IsLate = 3,
            IsOff = 4,
            IsCompleted = 5,
            IsAutomated = 6,
            IsManual = 7
        }
    }
}
