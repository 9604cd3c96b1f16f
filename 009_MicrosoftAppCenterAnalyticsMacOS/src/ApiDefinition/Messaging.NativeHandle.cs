/*
 * Adds NativeHandle overloads, and more IntPtr ones, to the partial Messaging class. None of them
 * reaches the Objective-C runtime: whatever receiver, selector and arguments are passed, handles
 * come back as NativeHandle.Zero, pointers as IntPtr.Zero, and the void sends do nothing.
 */
using System;
using ObjCRuntime;

namespace ApiDefinition
{
	/// <summary>
	/// The NativeHandle-typed sends of the intent bindings. No Objective-C runtime answers on this
	/// host, so each send returns the default of its type.
	/// </summary>
	internal partial class Messaging
	{
		/// <summary>
		/// Each name follows one pattern: the return type, then objc_msgSend or objc_msgSendSuper,
		/// then the argument types in order.
		/// </summary>
		public static NativeHandle NativeHandle_objc_msgSend (IntPtr receiver, IntPtr selector) => NativeHandle.Zero;
		public static NativeHandle NativeHandle_objc_msgSendSuper (IntPtr receiver, IntPtr selector) => NativeHandle.Zero;
		public static NativeHandle NativeHandle_objc_msgSend_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1) => NativeHandle.Zero;
		public static IntPtr IntPtr_objc_msgSend_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1) => IntPtr.Zero;
		public static IntPtr IntPtr_objc_msgSendSuper_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1) => IntPtr.Zero;
		public static IntPtr IntPtr_objc_msgSend_IntPtr_NativeHandle (IntPtr receiver, IntPtr selector, IntPtr arg1, NativeHandle arg2) => IntPtr.Zero;
		public static IntPtr IntPtr_objc_msgSendSuper_IntPtr_NativeHandle (IntPtr receiver, IntPtr selector, IntPtr arg1, NativeHandle arg2) => IntPtr.Zero;
		public static void void_objc_msgSend_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1) { }
		public static void void_objc_msgSendSuper_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1) { }
		public static void void_objc_msgSend_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2) { }
	}
}
