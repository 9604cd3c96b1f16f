/*
 * Reports the result of a join attempt: the assigned user id, an error code that defaults to None,
 * and a user name for the exclusive-mode case.
 */
namespace CollaborationService.Shared.Models
{
    public class JoinMppResult
    {
        public enum ErrorCodes
        {
            None = 0,
            MaxUsersExceeded = 1,
            OpenedInExclusiveMode = 2,
            MppPasswordRequired = 3, // The mpp password required to open. 
            /// <summary>
            /// Other is set to int.MaxValue, far from the small consecutive codes above it.
            /// </summary>
            Other = int.MaxValue
        }
        public int UserId { set; get; }
        public bool MaxUsersExceeded { set; get; } = false;
        public ErrorCodes ErrorCode { set; get; } = ErrorCodes.None;
        public string UserNameForExclusive { set; get; }
    }
}
