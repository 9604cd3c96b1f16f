/*
 * Supplies MacKeyValueStore instances to the shared key-value store code. CreateStoreInstance
 * wraps each requested name in a new NSUserDefaults-backed store. Register builds one factory,
 * hands it to KeyValueStoreFactoryProvider and returns it to the caller.
 */
namespace Velvario.ProjectMac.KeyValueStore {
    using Velvario.KeyValueStore;

    public sealed class MacKeyValueStoreFactory : AbstractKeyValueStoreFactory {
        public MacKeyValueStoreFactory() {}

        protected override IKeyValueStore CreateStoreInstance(string name) {
            return new MacKeyValueStore(name);
        }

        public static MacKeyValueStoreFactory Register() {
            var storeFactory = new MacKeyValueStoreFactory();
            KeyValueStoreFactoryProvider.RegisterFactory(storeFactory);
            return storeFactory;
        }
    }
}
