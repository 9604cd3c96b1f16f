namespace ValdeTra.Mpp
{
    /// <summary>
    /// Task link types with the codes the file stores.
    /// </summary>
    public enum RelationEnum
    {
        FINISH_FINISH = 0,
        FINISH_START = 1,
        START_FINISH = 2,
        START_START = 3,
        FF = FINISH_FINISH,
        FS = FINISH_START,
        SF = START_FINISH,
        SS = START_START,
        FINISH_TO_FINISH = FINISH_FINISH,
        FINISH_TO_START = FINISH_START,
        START_TO_FINISH = START_FINISH,
        START_TO_START = START_START
    }
}
