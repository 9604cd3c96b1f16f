/*
 * Outcomes of a collaboration connect attempt, from network failure to user limit.
 */
namespace AlveTra.Collaborative_Gantt_Chart
{
    public enum ConnectResult
    {
        NetworkError,
        Success,
        FileOpenError,
        UnknownError,
        MaxUsersExceeded
    }
}
