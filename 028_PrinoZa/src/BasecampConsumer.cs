namespace PrinoZa
{
    /// <summary>
    /// Basecamp storage. Its root lists the account's projects, and files are saved only inside a
    /// project; whether folders can be created below that depends on the account.
    /// </summary>
    public abstract class BasecampConsumer : CloudStorageConsumer
    {
        protected BasecampConsumer()
        {
            this.name = "Basecamp";
        }

        public abstract bool HasSubfolderSupport();
    }
}
