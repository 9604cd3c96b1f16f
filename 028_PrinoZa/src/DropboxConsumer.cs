namespace PrinoZa
{
    /// <summary>
    /// Dropbox. Its tokens are stored under CloudTokensEnum.DropboxTokens.
    /// </summary>
    public abstract class DropboxConsumer : CloudStorageConsumer
    {
        protected DropboxConsumer()
        {
            this.name = "Dropbox";
        }
    }
}
