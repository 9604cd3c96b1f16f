/*
 * Keeps an in-memory dictionary of transient values next to the persistent Set and Get that each
 * subclass supplies. Every transient read, write and clear locks that same dictionary, so
 * concurrent calls run one at a time.
 */
using System.Collections.Generic;

namespace Velvario.KeyValueStore
{
    public abstract class AbstractKeyValueStore : IKeyValueStore
    {
        private readonly Dictionary<string, object> _transientStorage = new Dictionary<string, object>();

        public abstract void Set(string key, object value);
        public abstract T Get<T>(string key, T defaultValue = default);
        public void SetTransient(string key, object value)
        {
            lock (_transientStorage)
            {
                _transientStorage[key] = value;
            }
        }

        public T GetTransient<T>(string key, T defaultValue = default)
        {
            lock (_transientStorage)
            {
                // A stored value of another type, or a stored null, returns defaultValue instead
                // of throwing a cast exception.
                if (_transientStorage.TryGetValue(key, out var value) && value is T typedValue)
                {
                    return typedValue;
                }
                return defaultValue;
            }
        }

        public void ClearTransient()
        {
            lock (_transientStorage)
            {
                _transientStorage.Clear();
            }
        }
    }
}
