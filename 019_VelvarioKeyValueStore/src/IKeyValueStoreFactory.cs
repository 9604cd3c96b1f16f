/*
 * Declares creation of named stores and lookup of ones already created.
 */
namespace Velvario.KeyValueStore
{
    public interface IKeyValueStoreFactory
    {
        IKeyValueStore CreateStore(string name);
        IKeyValueStore GetStore(string name);
    }
}
