namespace Velvario.ProjectMac
{
    public static class UPSConstants
    {
        /// <summary>
        /// The subscription types the account service names in SubscriptionResponse.SubscriptionType.
        /// </summary>
        public static class SubscriptionSKU
        {
            public const string HPU = "HPU";
            public const string PVU = "PVU";
            public const string PMO = "PMO";
        }
    }
}
