// Stands in for the ObjCRuntime namespace of Xamarin.Mac (handles, classes, selectors, blocks) on this host.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Foundation;

namespace ObjCRuntime
{
	public interface INativeObject
	{
		IntPtr Handle { get; }
	}

	public readonly struct NativeHandle : IEquatable<NativeHandle>
	{
		readonly IntPtr handle;

		public static readonly NativeHandle Zero = default;

		public NativeHandle (IntPtr handle)
		{
			this.handle = handle;
		}

		public IntPtr Handle => handle;

		public static implicit operator IntPtr (NativeHandle value) => value.handle;
		public static implicit operator NativeHandle (IntPtr value) => new NativeHandle (value);

		public static bool operator == (NativeHandle left, NativeHandle right) => left.handle == right.handle;
		public static bool operator != (NativeHandle left, NativeHandle right) => left.handle != right.handle;
		public static bool operator == (NativeHandle left, IntPtr right) => left.handle == right;
		public static bool operator != (NativeHandle left, IntPtr right) => left.handle != right;
		public static bool operator == (IntPtr left, NativeHandle right) => left == right.handle;
		public static bool operator != (IntPtr left, NativeHandle right) => left != right.handle;

		public bool Equals (NativeHandle other) => handle == other.handle;
		public override bool Equals (object obj) => obj is NativeHandle other && Equals (other);
		public override int GetHashCode () => handle.GetHashCode ();
		public override string ToString () => handle.ToString ();
	}

	public static class NativeObjectExtensions
	{
		public static NativeHandle GetHandle (this INativeObject self) => self is null ? NativeHandle.Zero : self.Handle;

		public static NativeHandle GetNonNullHandle (this INativeObject self, string argumentName)
		{
			if (self is null)
				ThrowHelper.ThrowArgumentNullException (argumentName);
			return self.Handle;
		}
	}

	public static class ThrowHelper
	{
		public static void ThrowArgumentNullException (string argumentName) => throw new ArgumentNullException (argumentName);
	}

	// Class and selector handles: each name gets one stable handle for the run.
	public class Class
	{
		static readonly Dictionary<string, IntPtr> handles = new Dictionary<string, IntPtr> ();

		public Class (Type type)
		{
			Type = type;
			var register = (RegisterAttribute) Attribute.GetCustomAttribute (type, typeof (RegisterAttribute), false);
			Name = string.IsNullOrEmpty (register?.Name) ? type.Name : register.Name;
			Handle = GetHandle (Name);
		}

		public Type Type { get; }

		public string Name { get; }

		public IntPtr Handle { get; }

		/// <summary>
		/// Any name gets a nonzero handle from the counter shared with selectors, starting at
		/// 0x1001, whether or not such a class exists. Xamarin.Mac's Class.GetHandle asks the
		/// Objective-C runtime and gives IntPtr.Zero for a class it does not know.
		/// </summary>
		public static IntPtr GetHandle (string name) => Selector.Intern (handles, name);
	}

	public class Selector
	{
		static readonly Dictionary<string, IntPtr> handles = new Dictionary<string, IntPtr> ();
		static long next = 0x1000;

		public Selector (string name)
		{
			Name = name;
			Handle = GetHandle (name);
		}

		public string Name { get; }

		public IntPtr Handle { get; }

		public static IntPtr GetHandle (string name) => Intern (handles, name);

		internal static IntPtr Intern (Dictionary<string, IntPtr> table, string name)
		{
			lock (table) {
				if (!table.TryGetValue (name, out var handle))
					table [name] = handle = (IntPtr) System.Threading.Interlocked.Increment (ref next);
				return handle;
			}
		}
	}

	public static class Runtime
	{
		/// <summary>
		/// This returns only what NSObject.Lookup gives and builds no managed wrapper for a handle
		/// it lacks, where Xamarin.Mac's Runtime.GetNSObject creates one.
		/// </summary>
		public static T GetNSObject<T> (IntPtr handle) where T : NSObject => NSObject.Lookup (handle) as T;

		public static NSObject GetNSObject (IntPtr handle) => NSObject.Lookup (handle);

		/// <summary>
		/// The body is empty, so the block is not released, unlike Xamarin.Mac, which releases it
		/// on the main thread.
		/// </summary>
		public static void ReleaseBlockOnMainThread (IntPtr block)
		{
		}
	}

	// A block as the native side sees it; the managed target is held through a GC handle.
	[StructLayout (LayoutKind.Sequential)]
	public unsafe struct BlockLiteral : IDisposable
	{
		IntPtr isa;
		int flags;
		int reserved;
		IntPtr invoke;
		IntPtr block_descriptor;
		IntPtr local_handle;

		/// <summary>
		/// isa and the descriptor stay zero and trampolineType and trampolineMethod go unused, so
		/// this is no block the Objective-C runtime could call. Only invoke and the GC handle to
		/// context are set.
		/// </summary>
		public BlockLiteral (void* trampoline, object context, Type trampolineType, string trampolineMethod)
		{
			isa = IntPtr.Zero;
			flags = 0;
			reserved = 0;
			invoke = (IntPtr) trampoline;
			block_descriptor = IntPtr.Zero;
			local_handle = GCHandle.ToIntPtr (GCHandle.Alloc (context));
		}

		public object Target => local_handle == IntPtr.Zero ? null : GCHandle.FromIntPtr (local_handle).Target;

		public void SetupBlockImpl (Delegate trampoline, Delegate target, bool safe, string signature)
		{
			invoke = Marshal.GetFunctionPointerForDelegate (trampoline);
			local_handle = GCHandle.ToIntPtr (GCHandle.Alloc (target));
		}

		public void SetupBlockUnsafe (Delegate trampoline, Delegate userDelegate) => SetupBlockImpl (trampoline, userDelegate, false, null);

		public T GetDelegateForBlock<T> () where T : Delegate => Marshal.GetDelegateForFunctionPointer<T> (invoke);

		public static T GetTarget<T> (IntPtr block) where T : class => ((BlockLiteral*) block)->Target as T;

		public void CleanupBlock () => Dispose ();

		public void Dispose ()
		{
			if (local_handle != IntPtr.Zero) {
				GCHandle.FromIntPtr (local_handle).Free ();
				local_handle = IntPtr.Zero;
			}
		}
	}

	public abstract unsafe class TrampolineBlockBase
	{
		protected TrampolineBlockBase (BlockLiteral* block)
		{
			BlockPointer = (IntPtr) block;
		}

		protected IntPtr BlockPointer { get; }

		protected static object GetExistingManagedDelegate (IntPtr block) => ((BlockLiteral*) block)->Target;
	}

	public abstract class BaseWrapper : NSObject
	{
		protected BaseWrapper (IntPtr handle, bool owns) : base (handle)
		{
		}
	}

	// Attributes the bindings carry; they only hold their values.
	[AttributeUsage (AttributeTargets.All, AllowMultiple = false)]
	public sealed class BindingImplAttribute : Attribute
	{
		public BindingImplAttribute (BindingImplOptions options) => Options = options;
		public BindingImplOptions Options { get; }
	}

	[Flags]
	public enum BindingImplOptions
	{
		GeneratedCode = 1,
		Optimizable = 2,
	}

	[AttributeUsage (AttributeTargets.Enum)]
	public sealed class NativeAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Method)]
	public sealed class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute (Type t) => DelegateType = t;
		public Type DelegateType { get; }
	}

	[AttributeUsage (AttributeTargets.Delegate)]
	public sealed class UserDelegateTypeAttribute : Attribute
	{
		public UserDelegateTypeAttribute (Type type) => UserDelegateType = type;
		public Type UserDelegateType { get; }
	}

	[AttributeUsage (AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class BlockProxyAttribute : Attribute
	{
		public BlockProxyAttribute (Type type) => Type = type;
		public Type Type { get; }
	}

	// A class that adopts a protocol names it; the protocol's handle is interned by name.
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class AdoptsAttribute : Attribute
	{
		static readonly Dictionary<string, IntPtr> handles = new Dictionary<string, IntPtr> ();

		public AdoptsAttribute (string protocolType)
		{
			ProtocolType = protocolType;
		}

		public string ProtocolType { get; }

		public IntPtr ProtocolHandle => Selector.Intern (handles, ProtocolType);
	}

	// Attributes of API definition files (interfaces the binding generator reads).
	[AttributeUsage (AttributeTargets.Interface | AttributeTargets.Class)]
	public sealed class BaseTypeAttribute : Attribute
	{
		public BaseTypeAttribute (Type t) => BaseType = t;
		public Type BaseType { get; }
		public bool BackwardsCompatibleCodeGeneration { get; set; }
	}

	[AttributeUsage (AttributeTargets.All)]
	public sealed class StaticAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.All)]
	public sealed class NullAllowedAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Property)]
	public sealed class NoDefaultValueAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Property)]
	public sealed class DefaultValueAttribute : Attribute
	{
		public DefaultValueAttribute (object value) => Value = value;
		public object Value { get; }
	}
}
