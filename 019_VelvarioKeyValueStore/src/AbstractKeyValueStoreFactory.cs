/*
 * Caches one store per name. The first CreateStore for a name builds the store through the
 * subclass's CreateStoreInstance, and later calls return that same instance. GetStore only finds
 * names already created and throws KeyNotFoundException otherwise, so CreateStore must run first.
 * Both methods reject blank or whitespace names.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Velvario.KeyValueStore
{
    public abstract class AbstractKeyValueStoreFactory : IKeyValueStoreFactory
    {
        private readonly ConcurrentDictionary<string, IKeyValueStore> _namedStores = new ConcurrentDictionary<string, IKeyValueStore>();

        protected abstract IKeyValueStore CreateStoreInstance(string name);

        public IKeyValueStore CreateStore(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("Store name cannot be null or empty.", nameof(name));
            }

            // Under a race, GetOrAdd may call CreateStoreInstance more than once for a name, but
            // only one result is kept and returned to every caller.
            var store = _namedStores.GetOrAdd(name, CreateStoreInstance);
            return store;
        }

        public IKeyValueStore GetStore(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("Store name cannot be null or empty.", nameof(name));
            }

            if (_namedStores.TryGetValue(name, out var store))
            {
                return store;
            }

            throw new KeyNotFoundException($"Store with name '{name}' not found.");
        }
    }
}
