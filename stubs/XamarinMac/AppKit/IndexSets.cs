// Stands in for Apple's Foundation framework (NSIndexSet, NSSortDescriptor) as AppKit's tables take them on this host.
using System;
using System.Collections.Generic;
using System.Linq;
using ObjCRuntime;

namespace Foundation
{
	[Register ("NSIndexSet", true)]
	public class NSIndexSet : NSObject
	{
		protected readonly SortedSet<nuint> indexes = new SortedSet<nuint> ();

		public NSIndexSet ()
		{
		}

		public NSIndexSet (nuint value)
		{
			indexes.Add (value);
		}

		public NSIndexSet (nint value)
		{
			indexes.Add ((nuint) value);
		}

		public NSIndexSet (int value)
		{
			indexes.Add ((nuint) value);
		}

		public static NSIndexSet FromIndex (nint index) => new NSIndexSet (index);

		public static NSIndexSet FromArray (nint [] items)
		{
			var set = new NSIndexSet ();
			foreach (var item in items)
				set.indexes.Add ((nuint) item);
			return set;
		}

		public static NSIndexSet FromArray (int [] items) => FromArray (items.Select (i => (nint) i).ToArray ());

		public static NSIndexSet FromNSRange (NSRange indexRange)
		{
			var set = new NSIndexSet ();
			for (nint i = 0; i < indexRange.Length; i++)
				set.indexes.Add ((nuint) (indexRange.Location + i));
			return set;
		}

		public nuint Count => (nuint) indexes.Count;
		public nuint FirstIndex => indexes.Count == 0 ? nuint.MaxValue : indexes.Min;
		public nuint LastIndex => indexes.Count == 0 ? nuint.MaxValue : indexes.Max;

		public bool Contains (nuint index) => indexes.Contains (index);

		public nuint [] ToArray () => indexes.ToArray ();

		public T [] ToArray<T> () => indexes.Select (i => (T) Convert.ChangeType ((ulong) i, typeof (T))).ToArray ();
	}

	[Register ("NSMutableIndexSet", true)]
	public class NSMutableIndexSet : NSIndexSet
	{
		public void Add (nuint index) => indexes.Add (index);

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

		public NSObject ReversedSortDescriptor => new NSSortDescriptor (Key, !Ascending, Selector);
	}
}
