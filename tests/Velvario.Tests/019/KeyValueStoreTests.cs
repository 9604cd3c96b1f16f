/*
 * Checks that the factory registered with KeyValueStoreFactoryProvider creates one store per name.
 * GetStore returns the same store again and throws KeyNotFoundException for a name never created.
 * MemoryStore implements only Set and Get over a dictionary, while the transient calls come from
 * AbstractKeyValueStore. ClearTransient is expected to drop transient values and keep the ones
 * stored with Set.
 */
using System.Collections.Generic;
using Velvario.KeyValueStore;
using Xunit;

namespace Velvario.Tests.KeyValueStore019
{
    public class KeyValueStoreTests
    {
        sealed class MemoryStore : AbstractKeyValueStore
        {
            readonly Dictionary<string, object> _values = new Dictionary<string, object>();

            public override void Set(string key, object value) => _values[key] = value;

            public override T Get<T>(string key, T defaultValue = default) =>
                _values.TryGetValue(key, out var value) ? (T)value : defaultValue;
        }

        sealed class MemoryStoreFactory : AbstractKeyValueStoreFactory
        {
            /// <summary>
            /// Each call makes a new empty store, so stores with different names never share
            /// values.
            /// </summary>
            protected override IKeyValueStore CreateStoreInstance(string name) => new MemoryStore();
        }

        [Fact]
        public void RegisteredFactoryCreatesNamedStoresThatKeepValues()
        {
            KeyValueStoreFactoryProvider.RegisterFactory(new MemoryStoreFactory());
            var factory = KeyValueStoreFactoryProvider.GetFactory();

            var settings = factory.CreateStore("settings");
            Assert.Same(settings, factory.GetStore("settings"));
            Assert.NotSame(settings, factory.CreateStore("recent"));
            Assert.Throws<KeyNotFoundException>(() => factory.GetStore("unknown"));

            settings.Set("zoom", 3);
            settings.SetTransient("session", "abc");
            // The value is read through GetStore, so a value set on the store is visible through
            // the factory's lookup by name.
            Assert.Equal(3, factory.GetStore("settings").Get("zoom", 0));
            Assert.Equal("abc", settings.GetTransient<string>("session"));

            settings.ClearTransient();
            Assert.Null(settings.GetTransient<string>("session"));
            Assert.Equal(3, settings.Get("zoom", 0));
        }
    }
}
