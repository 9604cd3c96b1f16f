namespace Velvario.HPV_Solo.Screens.Task_Usage
{
    /// <summary>
    /// What moved a scroll bar.
    /// </summary>
    public enum ScrollEventType
    {
        SmallDecrement = 0,
        SmallIncrement = 1,
        LargeDecrement = 2,
        LargeIncrement = 3,
        ThumbPosition = 4,
        ThumbTrack = 5,
        First = 6,
        Last = 7,
        EndScroll = 8
    }
}
