/*
 * Declares persistent Set and Get, plus a separate transient map that ClearTransient empties.
 */
namespace Velvario.KeyValueStore
{
    public interface IKeyValueStore
    {
        void Set(string key, object value);

        T Get<T>(string key, T defaultValue = default);

        void SetTransient(string key, object value);
        T GetTransient<T>(string key, T defaultValue = default);
        void ClearTransient();
    }
}
