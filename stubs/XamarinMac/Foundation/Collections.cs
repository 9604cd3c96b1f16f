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

		public IntPtr ValueAt (nuint idx) => items [(int) idx]?.Handle ?? IntPtr.Zero;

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

		// Keys and values alternate: key, value, key, value ...
		public NSDictionary (NSObject first, NSObject second, params NSObject [] args)
		{
			entries [first] = second;
			for (int i = 0; i + 1 < args.Length; i += 2)
				entries [args [i]] = args [i + 1];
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

		/// <summary>
		/// Setting a key changes even a plain NSDictionary in this stub, while a Foundation
		/// NSDictionary cannot be changed once it is made.
		/// </summary>
		public virtual NSObject this [NSObject key] {
			get => key != null && entries.TryGetValue (key, out var value) ? value : null;
			set => entries [key] = value;
		}

		public NSObject this [NSString key] {
			get => this [(NSObject) key];
			set => this [(NSObject) key] = value;
		}

		public NSObject this [string key] {
			get => this [new NSString (key)];
			set => this [new NSString (key)] = value;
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
	}
}

namespace Foundation
{
	[Register ("NSSet", true)]
	public class NSSet : NSObject, IEnumerable<NSObject>
	{
		readonly List<NSObject> items = new List<NSObject> ();

		public NSSet (params NSObject [] objs)
		{
			foreach (var obj in objs)
				if (!items.Contains (obj))
					items.Add (obj);
		}

		public NSSet (params string [] strings) : this (strings.Select (s => (NSObject) new NSString (s)).ToArray ())
		{
		}

		public static NSSet MakeNSObjectSet<T> (T [] values) where T : NSObject => new NSSet (values);

		public nuint Count => (nuint) items.Count;

		public bool Contains (NSObject obj) => items.Contains (obj);

		public T [] ToArray<T> () where T : class, INativeObject => items.OfType<T> ().ToArray ();

		public IEnumerator<NSObject> GetEnumerator () => items.GetEnumerator ();

		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();
	}

	[Register ("NSIndexSet", true)]
	public class NSIndexSet : NSObject, IEnumerable<nuint>
	{
		protected readonly SortedSet<nuint> indexes = new SortedSet<nuint> ();

		public NSIndexSet ()
		{
		}

		public NSIndexSet (nuint index)
		{
			indexes.Add (index);
		}

		public NSIndexSet (nint index) : this ((nuint) index)
		{
		}

		public NSIndexSet (int index) : this ((nuint) index)
		{
		}

		public static NSIndexSet FromArray (nuint [] items)
		{
			var set = new NSIndexSet ();
			foreach (var index in items)
				set.indexes.Add (index);
			return set;
		}

		public static NSIndexSet FromIndex (nint index) => new NSIndexSet (index);

		public static NSIndexSet FromArray (nint [] items) => FromArray (items.Select (i => (nuint) i).ToArray ());

		public static NSIndexSet FromArray (int [] items) => FromArray (items.Select (i => (nuint) i).ToArray ());

		public static NSIndexSet FromNSRange (NSRange indexRange)
		{
			var set = new NSIndexSet ();
			for (nint i = 0; i < indexRange.Length; i++)
				set.indexes.Add ((nuint) (indexRange.Location + i));
			return set;
		}

		public nuint Count => (nuint) indexes.Count;

		/// <summary>
		/// An empty set gives nuint.MaxValue here, whereas Foundation gives NSNotFound, the largest
		/// signed integer; LastIndex below does the same.
		/// </summary>
		public nuint FirstIndex => indexes.Count > 0 ? indexes.Min : nuint.MaxValue;

		public nuint LastIndex => indexes.Count > 0 ? indexes.Max : nuint.MaxValue;

		public bool Contains (nuint index) => indexes.Contains (index);

		public nuint [] ToArray () => indexes.ToArray ();

		public T [] ToArray<T> () => indexes.Select (i => (T) Convert.ChangeType ((ulong) i, typeof (T))).ToArray ();

		public IEnumerator<nuint> GetEnumerator () => indexes.GetEnumerator ();

		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();
	}

	[Register ("NSMutableIndexSet", true)]
	public class NSMutableIndexSet : NSIndexSet
	{
		public NSMutableIndexSet ()
		{
		}

		public NSMutableIndexSet (nuint index) : base (index)
		{
		}

		public void Add (nuint index) => indexes.Add (index);

		public void Add (NSIndexSet other)
		{
			foreach (var index in other)
				indexes.Add (index);
		}

		public void Remove (nuint index) => indexes.Remove (index);

		public void Clear () => indexes.Clear ();
	}

	[Register ("NSSortDescriptor", true)]
	public class NSSortDescriptor : NSObject
	{
		public NSSortDescriptor (string key, bool ascending)
		{
			Key = key;
			Ascending = ascending;
		}

		public NSSortDescriptor (string key, bool ascending, Selector selector) : this (key, ascending)
		{
			Selector = selector;
		}

		public string Key { get; }

		public bool Ascending { get; }

		public Selector Selector { get; }

		public NSSortDescriptor ReversedSortDescriptor => new NSSortDescriptor (Key, !Ascending, Selector);
	}

	// Archived data stands for the archived object for the run of the program.
	[Register ("NSKeyedArchiver", true)]
	public class NSKeyedArchiver : NSCoder
	{
		internal static readonly Dictionary<Guid, NSObject> archived = new Dictionary<Guid, NSObject> ();

		/// <summary>
		/// The data is only a new key to the same object, so unarchiving hands back that very
		/// instance, unlike Foundation, which encodes the object graph and decodes new objects from
		/// it.
		/// </summary>
		public static NSData GetArchivedData (NSObject root)
		{
			var key = Guid.NewGuid ();
			lock (archived)
				archived [key] = root;
			return NSData.FromArray (key.ToByteArray ());
		}
	}

	[Register ("NSKeyedUnarchiver", true)]
	public class NSKeyedUnarchiver : NSCoder
	{
		public static NSObject UnarchiveObject (NSData data)
		{
			if (data is null || data.Length != 16)
				return null;
			lock (NSKeyedArchiver.archived)
				return NSKeyedArchiver.archived.TryGetValue (new Guid (data.ToArray ()), out var root) ? root : null;
		}
	}
}
