namespace PrinoZa
{
    /// <summary>
    /// Box storage. Box reserves the folder names "." and ".." (see CloudUtils.ValidateFolderName).
    /// </summary>
    public abstract class BoxConsumer : CloudStorageConsumer
    {
        protected BoxConsumer()
        {
            this.name = "Box";
        }
    }
}
