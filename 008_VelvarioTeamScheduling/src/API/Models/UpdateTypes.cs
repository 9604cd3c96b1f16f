namespace Velvario.TeamScheduling.API.Models
{
    /// <summary>
    /// Update types.
    /// </summary>
    public enum UpdateTypes
    {
        /// <summary>
        /// Handled the same as Modify by SetTeamSchedulingData.
        /// </summary>
        New,
        Modify,
        Delete
    }
}
