// Stands in for Apple's Foundation framework (NSArray, NSDictionary) on this host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObjCRuntime;

namespace Foundation
{
	[Register ("NSArray", true)]
	public class NSArray : NSObject, IEnumerable<NSObject>
	{
		protected readonly List<NSObject> items;

		public NSArray ()
		{
			items = new List<NSObject> ();
		}

		protected NSArray (IEnumerable<NSObject> values)
		{
			items = new List<NSObject> (values);
		}

		public nuint Count => (nuint) items.Count;

		public NSObject [] ToArray () => items.ToArray ();

		public T GetItem<T> (nuint index) where T : class, INativeObject => items [(int) index] as T;

		public static NSArray FromNSObjects (params NSObject [] items) => new NSArray (items);

		public static T [] ArrayFromHandle<T> (IntPtr handle) where T : class, INativeObject
		{
			var array = Runtime.GetNSObject (handle) as NSArray;
			return array?.items.OfType<T> ().ToArray ();
		}

		public IEnumerator<NSObject> GetEnumerator () => items.GetEnumerator ();

		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();
	}

	[Register ("NSDictionary", true)]
	public class NSDictionary : NSObject, IEnumerable<KeyValuePair<NSObject, NSObject>>
	{
		protected readonly Dictionary<NSObject, NSObject> entries = new Dictionary<NSObject, NSObject> ();

		public NSDictionary ()
		{
		}

		public NSDictionary (NSObject key, NSObject value)
		{
			entries [key] = value;
		}

		public static NSDictionary FromObjectsAndKeys (NSObject [] objects, NSObject [] keys)
		{
			var dict = new NSDictionary ();
			for (int i = 0; i < keys.Length; i++)
				dict.entries [keys [i]] = objects [i];
			return dict;
		}

		public nuint Count => (nuint) entries.Count;

		public NSObject [] Keys => entries.Keys.ToArray ();

		public NSObject [] Values => entries.Values.ToArray ();

		public virtual NSObject this [NSObject key] {
			get => key != null && entries.TryGetValue (key, out var value) ? value : null;
			set => entries [key] = value;
		}

		public NSObject ObjectForKey (NSObject key) => this [key];

		public bool ContainsKey (NSObject key) => entries.ContainsKey (key);

		public IEnumerator<KeyValuePair<NSObject, NSObject>> GetEnumerator () => entries.GetEnumerator ();

		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();
	}

	public class NSDictionary<TKey, TValue> : NSDictionary where TKey : class, INativeObject where TValue : class, INativeObject
	{
	}
}

namespace Foundation
{
	[Register ("NSMutableArray", true)]
	public class NSMutableArray : NSArray
	{
		public NSMutableArray ()
		{
		}

		public void Add (NSObject obj) => items.Add (obj);

		public void RemoveObject (nint index) => items.RemoveAt ((int) index);

		public void RemoveAllObjects () => items.Clear ();
	}

	[Register ("NSMutableDictionary", true)]
	public class NSMutableDictionary : NSDictionary
	{
		public void Add (NSObject key, NSObject value) => entries [key] = value;

		public void Remove (NSObject key) => entries.Remove (key);

		public NSObject this [string key] {
			get => this [new NSString (key)];
			set => this [new NSString (key)] = value;
		}
	}
}
