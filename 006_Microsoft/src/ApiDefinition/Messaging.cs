using System;

namespace ApiDefinition
{
	/// <summary>
	/// The message sends the App Center core bindings make. No Objective-C runtime answers on this
	/// host, so each send returns the default of its type.
	/// </summary>
	internal class Messaging
	{
		internal static System.Reflection.Assembly this_assembly = typeof (Messaging).Assembly;

		public static IntPtr IntPtr_objc_msgSend (IntPtr receiver, IntPtr selector) => IntPtr.Zero;
		public static IntPtr IntPtr_objc_msgSendSuper (IntPtr receiver, IntPtr selector) => IntPtr.Zero;
		public static void void_objc_msgSend_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1) { }
		public static void void_objc_msgSendSuper_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1) { }
		public static void void_objc_msgSend_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2) { }
		public static void void_objc_msgSendSuper_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2) { }
		public static void void_objc_msgSend_bool_IntPtr (IntPtr receiver, IntPtr selector, bool arg1, IntPtr arg2) { }
		public static void void_objc_msgSendSuper_bool_IntPtr (IntPtr receiver, IntPtr selector, bool arg1, IntPtr arg2) { }
		public static void void_objc_msgSend_IntPtr_IntPtr_UInt64 (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, ulong arg3) { }
	}
}
