namespace CylaNex.src.Core.Data
{
    /// <summary>
    /// Process-wide holder for the data provider. It starts with the .mpp provider, and a
    /// replacement applies to every later caller.
    /// </summary>
    public static class DataProviderBroker
    {
        /// <summary>
        /// The active instance of the data provider.
        /// </summary>
        public static IDataProvider DataProvider { get; private set; } = new MppFileDataProvider();

        /// <summary>
        /// Stores the value as given, including null, and nothing here synchronizes the swap
        /// against readers on other threads.
        /// </summary>
        public static void SetDataProvider(IDataProvider dataProvider)
        {
            DataProvider = dataProvider;
        }
    }
}
