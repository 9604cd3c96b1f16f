using Foundation;
using Nevron.Nov.DataStructures;
using Nevron.Nov.IO;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// Defines a macOS host user preferences service.
	/// </summary>
	sealed class NMacUserPreferences : NUserPreferencesService
	{
		#region Constructors

		/// <summary>
		/// Private, so the static Instance is the only object of this type.
		/// </summary>
		NMacUserPreferences()
		{
		}

		#endregion

		#region NUserPreferencesService Members

		/// <summary>
		/// When implemented by derived classes performs the actual load operation.
		/// </summary>
		/// <param name="key">Key of the user preferences entry to load.</param>
		protected internal override byte[]? LoadPreferences(string key)
		{
			// Binary preferences are kept in user defaults as base64 strings.
			string base64 = NSUserDefaults.StandardUserDefaults.StringForKey(key);

			// A missing or empty entry reads as no data and returns null.
			if (string.IsNullOrEmpty(base64))
				return null;

			return NConvert.FromBase64String(base64);
		}

		/// <summary>
		/// When implemented by derived classes performs the actual store operation.
		/// </summary>
		/// <param name="key">Key of the user preferences entry to store.</param>
		/// <param name="rgData">The data to store.</param>
		protected internal override void StorePreferences(string key, byte[] rgData)
		{
			// Storing under an existing key replaces its previous value.
			NSUserDefaults.StandardUserDefaults.SetString(NConvert.ToBase64String(rgData), key);
		}

		/// <summary>
		/// Clears all user preferences for the specified keys.
		/// </summary>
		/// <param name="keys">The keys for which to clear the data.</param>
		protected internal override void ClearUserPreferences(INSet<string> keys)
		{
			INIterator<string> it = keys.GetIterator();
			while (it.MoveNext())
			{
				string key = it.Current;

				// Removing a key that has no entry is allowed, so the listed keys need not all
				// exist.
				NSUserDefaults.StandardUserDefaults.RemoveObject(key);
			}
		}

		internal override bool IsReadOnly()
		{
			// The service reports itself read-only even though StorePreferences writes to user
			// defaults.
			return true;
		}

		internal override string GetServiceID()
		{
			return m_ServiceID;
		}

		NStringSet? GetStringKeys()
		{
			// Collects every key in the standard user defaults as strings.
			var assets = NSUserDefaults.StandardUserDefaults.ToDictionary();
			var keys = assets.Keys;
			NStringSet set = new NStringSet(true);

			for (int i = 0; i < keys.Length; i++)
			{
				set.Add(keys[i].ToString());
			}

			return set;
		}

		#endregion

		#region Public Static Members

		/// <summary>
		/// Defines the GUID of the Mac host user preferences service.
		/// </summary>
		internal const string m_ServiceID = "72d18a971c5c4557b2e3b6aa263fb8ce";

		/// <summary>
		/// Defines the static instance of the <see cref="NMacUserPreferences"/> class.
		/// </summary>
		public static readonly NMacUserPreferences Instance = new NMacUserPreferences();

		/// <summary>
		/// Defines the user file system associated with the <see cref="NMacUserPreferences"/> class.
		/// </summary>
		internal static readonly NFileSystem UserFileSystem = new NFileSystem(Instance);

		#endregion
	}
}
