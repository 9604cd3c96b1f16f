// Stands in for Apple's Foundation framework (NSObject, its handle and the binding attributes) on this host.
using System;
using System.Collections.Generic;
using System.Threading;
using ObjCRuntime;

namespace Foundation
{
	public class NSObjectFlag
	{
		public static readonly NSObjectFlag Empty = null;
	}

	public class You_Should_Not_Call_base_In_This_Method : Exception
	{
	}

	[Register ("NSObject", true)]
	public partial class NSObject : INativeObject, IDisposable, IEquatable<NSObject>
	{
		static readonly Dictionary<IntPtr, WeakReference<NSObject>> objects = new Dictionary<IntPtr, WeakReference<NSObject>> ();
		static long nextHandle = 0x100000;

		IntPtr handle;

		public NSObject ()
		{
			Adopt (IntPtr.Zero);
		}

		protected NSObject (NSObjectFlag x)
		{
			Adopt (IntPtr.Zero);
		}

		protected internal NSObject (IntPtr handle)
		{
			Adopt (handle);
		}

		protected NSObject (IntPtr handle, bool alloced)
		{
			Adopt (handle);
		}

		void Adopt (IntPtr existing)
		{
			lock (objects) {
				// Handles are counter values, not native pointers. The weak table lets Lookup find
				// a live object again by its handle, and a handle already held by a live object
				// keeps that first object.
				handle = existing != IntPtr.Zero ? existing : (IntPtr) Interlocked.Increment (ref nextHandle);
				if (!objects.TryGetValue (handle, out var known) || !known.TryGetTarget (out _))
					objects [handle] = new WeakReference<NSObject> (this);
			}
		}

		internal static NSObject Lookup (IntPtr handle)
		{
			lock (objects)
				return handle != IntPtr.Zero && objects.TryGetValue (handle, out var known) && known.TryGetTarget (out var obj) ? obj : null;
		}

		public IntPtr Handle => handle;

		/// <summary>
		/// SuperHandle is the object's own handle rather than a pointer for calling the superclass.
		/// </summary>
		public IntPtr SuperHandle => handle;

		public virtual IntPtr ClassHandle => Class.GetHandle (GetType ().Name);

		protected bool IsDirectBinding { get; set; }

		// The native init answers nothing here, so the object keeps the handle it was given.
		protected void InitializeHandle (IntPtr handle, string initSelector)
		{
		}

		public virtual void AwakeFromNib ()
		{
		}

		public virtual string Description => GetType ().Name;

		public virtual NSObject Self => this;

		public override string ToString () => Description;

		/// <summary>
		/// Equality here is reference equality through Object.Equals, unlike the library, where
		/// Equals asks the native object through isEqual:.
		/// </summary>
		public bool Equals (NSObject other) => Equals ((object) other);

		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		/// <summary>
		/// Disposing releases nothing, and Handle keeps its value afterwards, while the library
		/// releases the native object and clears the handle.
		/// </summary>
		protected virtual void Dispose (bool disposing)
		{
		}

		// No Objective-C class answers here: an object conforms to no protocol.
		public virtual bool ConformsToProtocol (NativeHandle protocol) => false;
	}

	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute ()
		{
		}

		public RegisterAttribute (string name) => Name = name;

		public RegisterAttribute (string name, bool isWrapper)
		{
			Name = name;
			IsWrapper = isWrapper;
		}

		public string Name { get; set; }
		public bool IsWrapper { get; set; }
	}

	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Interface)]
	public class ExportAttribute : Attribute
	{
		public ExportAttribute ()
		{
		}

		public ExportAttribute (string selector) => Selector = selector;

		public ExportAttribute (string selector, ArgumentSemantic semantic)
		{
			Selector = selector;
			ArgumentSemantic = semantic;
		}

		public string Selector { get; set; }
		public ArgumentSemantic ArgumentSemantic { get; set; }
	}

	[AttributeUsage (AttributeTargets.Property)]
	public sealed class OutletAttribute : ExportAttribute
	{
		public OutletAttribute ()
		{
		}

		public OutletAttribute (string name) : base (name)
		{
		}
	}

	[AttributeUsage (AttributeTargets.Method)]
	public sealed class ActionAttribute : ExportAttribute
	{
		public ActionAttribute ()
		{
		}

		public ActionAttribute (string selector) : base (selector)
		{
		}
	}

	public enum ArgumentSemantic
	{
		None = -1,
		Assign = 0,
		Copy = 1,
		Retain = 2,
		Weak = 3,
		Strong = Retain,
		UnsafeUnretained = Assign,
	}

	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface)]
	public sealed class ModelAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface)]
	public sealed class ProtocolAttribute : Attribute
	{
		public string Name { get; set; }
		public Type WrapperType { get; set; }
	}

	[AttributeUsage (AttributeTargets.Interface, AllowMultiple = true)]
	public sealed class ProtocolMemberAttribute : Attribute
	{
		public bool IsRequired { get; set; }
		public bool IsProperty { get; set; }
		public bool IsStatic { get; set; }
		public string Name { get; set; }
		public string Selector { get; set; }
		public Type ReturnType { get; set; }
		public Type [] ParameterType { get; set; }
		public bool [] ParameterByRef { get; set; }
		public Type [] ParameterBlockProxy { get; set; }
	}

	[AttributeUsage (AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers { get; set; }
		public bool Conditional { get; set; }
	}

	[AttributeUsage (AttributeTargets.Constructor | AttributeTargets.Method)]
	public sealed class DesignatedInitializerAttribute : Attribute
	{
	}
}
