namespace PrinoZa
{
    /// <summary>
    /// Google Drive. Its tokens are stored under CloudTokensEnum.GoogleTokens.
    /// </summary>
    public abstract class GoogleDriveConsumer : CloudStorageConsumer
    {
        protected GoogleDriveConsumer()
        {
            this.name = "GoogleDrive";
        }
    }
}
