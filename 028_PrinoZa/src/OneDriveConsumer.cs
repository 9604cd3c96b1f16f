namespace PrinoZa
{
    /// <summary>
    /// OneDrive, personal or business. A business account redeems its sign-in code through the
    /// consumer itself, which then holds the token.
    /// </summary>
    public abstract class OneDriveConsumer : CloudStorageConsumer
    {
        protected OneDriveConsumer()
        {
            this.name = "OneDrive";
        }

        public abstract bool IsOneDriveBusiness { get; }

        public abstract void RedeemCodeForAccessToken(string accessCode, string redirectUri);

        /// <summary>
        /// The sign-out address of the account's own kind, leaving the business discovery as it is.
        /// </summary>
        public abstract string GetLogOutEndpointWithoutBusinessReset();
    }
}
