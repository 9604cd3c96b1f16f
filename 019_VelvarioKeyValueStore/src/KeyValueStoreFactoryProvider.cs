/*
 * Holds one process-wide factory in a static field. RegisterFactory rejects null and replaces any
 * earlier factory for all later callers. GetFactory throws InvalidOperationException until a
 * factory has been registered.
 */
using System;

namespace Velvario.KeyValueStore
{
    public static class KeyValueStoreFactoryProvider
    {
        private static IKeyValueStoreFactory _factory;
        public static void RegisterFactory(IKeyValueStoreFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }

            _factory = factory;
        }

        public static IKeyValueStoreFactory GetFactory()
        {
            if (_factory == null)
            {
                throw new InvalidOperationException("Factory not registered. Call RegisterFactory first.");
            }

            return _factory;
        }
    }
}
