namespace SolroTro.src.Models.Share
{
    /// <summary>
    /// The data of an open_project link from the portal: the Drive365 file to open.
    /// </summary>
    public class OpenProjectProtocolDataModel
    {
        public string FileId { get; set; }
    }
}
