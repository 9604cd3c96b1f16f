// Stands in for Nevron.Nov.IO.NUserPreferencesService: the store an integration gives the toolkit for its user preferences.
using Nevron.Nov.DataStructures;

namespace Nevron.Nov.IO
{
    public abstract class NUserPreferencesService : NFileSystemService
    {
        protected NUserPreferencesService() : base(NPath.Current)
        {
        }

        protected internal abstract byte[] LoadPreferences(string key);
        protected internal abstract void StorePreferences(string key, byte[] rgData);
        protected internal abstract void ClearUserPreferences(INSet<string> keys);
        internal abstract bool IsReadOnly();
        internal abstract string GetServiceID();
    }
}
