namespace Velvario.TeamScheduling.API.Models
{
    /// <summary>
    /// Represents an update object.
    /// </summary>
    public class UpdateResponse
    {
        public UpdateTypes Type { get; set; }

        /// <summary>
        /// For Delete only GUID is read.
        /// </summary>
        public ProjectInfo Project { get; set; }
    }
}
