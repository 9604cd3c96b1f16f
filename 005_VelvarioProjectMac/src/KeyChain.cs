/*
 * Stores, reads and deletes UTF-8 string values in the macOS keychain as generic-password items
 * identified by an account key and a service name. Every lookup builds a fresh query record from
 * the key and service. A write deletes any existing item, then adds a new one carrying the
 * accessibility level given to the constructor. Removal by key reports whether an item was found;
 * removal by service clears every matching item.
 */
using System;
using Foundation;
using Security;

namespace Velvario.ProjectMac {
	class KeyChain {
	    /// <summary>
	    /// Accessibility level applied only to items this class adds; lookups and deletes ignore
	    /// it.
	    /// </summary>
	    SecAccessible accessible;

		internal KeyChain(SecAccessible accessible) {
	        this.accessible = accessible;
	    }

	    /// <summary>
	    /// Query template matching on account and service alone, so it finds an item whatever its
	    /// label or accessibility.
	    /// </summary>
	    SecRecord ExistingRecordForKey(string key, string service)
	    {
	        var record = new SecRecord(SecKind.GenericPassword)
	        {
	            Account = key,
	            Service = service,
	        };
	        return record;
	    }

	    /// <summary>
	    /// Returns null for any status other than success, including a missing item; otherwise the
	    /// stored bytes are decoded as UTF-8.
	    /// </summary>
	    internal string ValueForKey(string key, string service)
	    {
	       using (var existingRecord = ExistingRecordForKey(key, service))
	        using (var record = SecKeyChain.QueryAsRecord(existingRecord, out SecStatusCode resultCode)) {
	            if (resultCode == SecStatusCode.Success) {
	                return NSString.FromData(record.ValueData, NSStringEncoding.UTF8);
	            }
	        }

	        return null;
	    }

	    internal void SetValueForKey(string value, string key, string service)
	    {
	        using (var existingRecord = ExistingRecordForKey(key, service))
	        {
	            // A null or empty value means delete: an item holding a non-empty value is
	            // removed, and nothing is added.
	            if (string.IsNullOrEmpty(value))
	            {
	                if (!string.IsNullOrEmpty(ValueForKey(key, service))) {
	                    RemoveRecord(existingRecord);
	                }

	                return;
	            }

	            if (!string.IsNullOrEmpty(ValueForKey(key, service))) {
	                RemoveRecord(existingRecord);
	            }
	        }

	        using (var record = CreateRecordForNewKeyValue(key, value, service))
	        {
	            var resultCode = SecKeyChain.Add(record);

	            // If the add still collides, the item is deleted by key and the add retried once;
	            // when that delete finds nothing, the method returns without adding or throwing.
	            if (resultCode == SecStatusCode.DuplicateItem) {
	                if (Remove(key, service)) {
	                    resultCode = SecKeyChain.Add(record);
	                    if (resultCode != SecStatusCode.Success) {
	                        throw new Exception("Error adding record: " + resultCode);
	                    }
	                }
	                return;
	            }

	            if (resultCode != SecStatusCode.Success) {
	                throw new Exception("Error adding record: " + resultCode);
	            }
	        }
	    }

	    internal bool Remove(string key, string service)
	    {
	        using (var existingRecord = ExistingRecordForKey(key, service))
	        using (var record = SecKeyChain.QueryAsRecord(existingRecord, out SecStatusCode resultCode)) {
	            if (resultCode == SecStatusCode.Success) {
	                RemoveRecord(existingRecord);
	                return true;
	            }
	        }

	        return false;
	    }

	    internal void RemoveAll(string service)
	    {
	        using (var searchRecord = new SecRecord(SecKind.GenericPassword) { Service = service }) {
	            SecKeyChain.Remove(searchRecord);
	        }
	    }

	    SecRecord CreateRecordForNewKeyValue(string key, string value, string service)
	    {
	     var updatedText = new SecRecord (SecKind.GenericPassword) {
	            Account = key,
	            Service = service,
	            Label = key,
	            Accessible =  accessible,
	            ValueData = NSData.FromString(value, NSStringEncoding.UTF8)
	        };

	        return updatedText;
	    }

	    /// <summary>
	    /// A missing item counts as success, so deleting twice does not throw; any other failure
	    /// throws, so a return always yields true.
	    /// </summary>
	    bool RemoveRecord(SecRecord record)
	    {
	        var resultCode = SecKeyChain.Remove(record);
	        if (resultCode != SecStatusCode.Success && resultCode != SecStatusCode.ItemNotFound) {
	            throw new Exception("Error removing record: " + resultCode);
	        }
	        return true;
	    }
	}
}
