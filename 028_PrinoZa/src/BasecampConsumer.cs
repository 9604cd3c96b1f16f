namespace PrinoZa
{
    /// <summary>
    /// Basecamp. Files live in projects; whether a project holds folders of its own depends on the
    /// account.
    /// </summary>
    public abstract class BasecampConsumer : CloudStorageConsumer
    {
        protected BasecampConsumer()
        {
            this.name = "BaseCamp";
        }

        public abstract bool HasSubfolderSupport();
    }
}
