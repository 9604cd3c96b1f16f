// Stands in for Apple's Security framework (the keychain: SecRecord, SecKeyChain) on this host: records are kept in memory for the run.
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace Security
{
	public enum SecStatusCode
	{
		Success = 0,
		Param = -50,
		Allocate = -108,
		AuthFailed = -25293,
		DuplicateItem = -25299,
		ItemNotFound = -25300,
	}

	public enum SecKind
	{
		InternetPassword,
		GenericPassword,
		Certificate,
		Key,
		Identity,
	}

	public enum SecAccessible
	{
		Invalid = -1,
		WhenUnlocked,
		AfterFirstUnlock,
		Always,
		WhenUnlockedThisDeviceOnly,
		AfterFirstUnlockThisDeviceOnly,
		AlwaysThisDeviceOnly,
		WhenPasscodeSetThisDeviceOnly,
	}

	public class SecRecord : NSObject
	{
		public SecRecord (SecKind secKind)
		{
			Kind = secKind;
		}

		public SecKind Kind { get; }
		public string Account { get; set; }
		public string Service { get; set; }
		public string Label { get; set; }
		public SecAccessible Accessible { get; set; } = SecAccessible.Invalid;
		public NSData ValueData { get; set; }

		internal SecRecord Copy () => new SecRecord (Kind) { Account = Account, Service = Service, Label = Label, Accessible = Accessible, ValueData = ValueData };

		// A query matches a record where each attribute it sets has the record's value.
		internal bool Matches (SecRecord record) =>
			record.Kind == Kind
			&& (Account is null || Account == record.Account)
			&& (Service is null || Service == record.Service)
			&& (Label is null || Label == record.Label);

		internal bool SameItem (SecRecord record) => record.Kind == Kind && record.Account == Account && record.Service == Service;
	}

	public static class SecKeyChain
	{
		static readonly List<SecRecord> items = new List<SecRecord> ();

		public static SecStatusCode Add (SecRecord record)
		{
			lock (items) {
				if (items.Any (record.SameItem))
					return SecStatusCode.DuplicateItem;
				items.Add (record.Copy ());
				return SecStatusCode.Success;
			}
		}

		public static SecRecord QueryAsRecord (SecRecord query, out SecStatusCode result)
		{
			lock (items) {
				var found = items.FirstOrDefault (query.Matches);
				result = found is null ? SecStatusCode.ItemNotFound : SecStatusCode.Success;
				return found?.Copy ();
			}
		}

		public static SecStatusCode Remove (SecRecord record)
		{
			lock (items)
				return items.RemoveAll (record.Matches) > 0 ? SecStatusCode.Success : SecStatusCode.ItemNotFound;
		}

		/// <summary>
		/// Only the first matching record changes, and only its ValueData and Label; the keychain's
		/// own update changes every matching item and any attribute given.
		/// </summary>
		public static SecStatusCode Update (SecRecord query, SecRecord newAttributes)
		{
			lock (items) {
				var found = items.FirstOrDefault (query.Matches);
				if (found is null)
					return SecStatusCode.ItemNotFound;
				found.ValueData = newAttributes.ValueData ?? found.ValueData;
				found.Label = newAttributes.Label ?? found.Label;
				return SecStatusCode.Success;
			}
		}
	}
}
