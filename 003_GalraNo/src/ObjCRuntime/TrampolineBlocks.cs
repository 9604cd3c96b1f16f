/*
 * Wraps managed callbacks as Objective-C block literals, with one nested class per callback type.
 * Each CreateBlock pairs the delegate with the unmanaged address of that class's Invoke, so native
 * code calling the block lands in Invoke with the block pointer and one native handle.
 */
using System;
using Foundation;

namespace ObjCRuntime {
	static partial class Trampolines {
		internal static partial class SDActionArity1V0 {
			internal static unsafe BlockLiteral CreateBlock (global::System.Action<global::GalraNo.OpenProjectIntentResponse> callback)
			{
				// Taking &Invoke as an unmanaged function pointer requires Invoke to be static and
				// marked UnmanagedCallersOnly, with exactly this IntPtr, NativeHandle, void
				// signature.
				delegate* unmanaged<IntPtr, NativeHandle, void> trampoline = &Invoke;
				return new BlockLiteral (trampoline, callback, typeof (SDActionArity1V0), nameof (Invoke));
			}
		}

		internal static partial class SDActionArity1V1 {
			internal static unsafe BlockLiteral CreateBlock (global::System.Action<global::Intents.INStringResolutionResult> callback)
			{
				delegate* unmanaged<IntPtr, NativeHandle, void> trampoline = &Invoke;
				return new BlockLiteral (trampoline, callback, typeof (SDActionArity1V1), nameof (Invoke));
			}
		}

		internal static partial class SDActionArity1V2 {
			internal static unsafe BlockLiteral CreateBlock (global::System.Action<global::GalraNo.ShowProjectStatusIntentResponse> callback)
			{
				delegate* unmanaged<IntPtr, NativeHandle, void> trampoline = &Invoke;
				return new BlockLiteral (trampoline, callback, typeof (SDActionArity1V2), nameof (Invoke));
			}
		}

		internal static partial class SDActionArity1V3 {
			internal static unsafe BlockLiteral CreateBlock (global::System.Action<global::Intents.INBooleanResolutionResult> callback)
			{
				delegate* unmanaged<IntPtr, NativeHandle, void> trampoline = &Invoke;
				return new BlockLiteral (trampoline, callback, typeof (SDActionArity1V3), nameof (Invoke));
			}
		}
	}
}
