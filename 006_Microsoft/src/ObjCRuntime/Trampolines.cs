/*
 * Bridges two native block types to managed delegates, in both directions. Native code calls the
 * static Handler of an SD class, which reads the managed delegate from the block's Target and
 * converts the arguments for it. An NID class wraps a block received from native code: it copies
 * the block, gets a callable delegate for it, and releases the copy on the main thread when
 * finalized. Log handling uses both kinds: an incoming provider block becomes an
 * NIDMSLogMessageProvider, and outgoing calls wrap the managed provider in a block that runs
 * SDMSLogMessageProvider.
 */
using System;
using System.Runtime.InteropServices;
using Foundation;

namespace ObjCRuntime
{
	static class Trampolines
	{
		[DllImport ("/usr/lib/libobjc.dylib")]
		static extern IntPtr _Block_copy (IntPtr ptr);

		internal static class SDMSLogHandler {
			[MonoPInvokeCallback (typeof (DMSLogHandler))]
			static unsafe void Invoke (IntPtr block, IntPtr arg0, nuint arg1, IntPtr arg2, IntPtr arg3, uint arg4)
			{
				// The block pointer is reinterpreted as a BlockLiteral so its Target, the managed
				// delegate, can be read.
				var descriptor = (BlockLiteral *) block;
				var del = (global::Microsoft.AppCenter.MacOS.Bindings.MSLogHandler) (descriptor->Target);
				if (del != null) {
					// The provider arrives as a native block and is wrapped as a managed
					// delegate, and the level is widened through ulong into the enum.
					del (new NIDMSLogMessageProvider ((BlockLiteral *) arg0).Invoke, (global::Microsoft.AppCenter.MacOS.Bindings.MSLogLevel) (ulong) arg1, arg2, arg3, arg4);
				}
			}

			/// <summary>
			/// The static readonly field holds this delegate for the life of the type, so the
			/// function pointer handed to native code stays referenced.
			/// </summary>
			internal static readonly DMSLogHandler Handler = Invoke;
		}

		internal unsafe class NIDMSLogHandler {
			IntPtr blockPtr;

			DMSLogHandler invoker;

			public NIDMSLogHandler (BlockLiteral *block)
			{
				// The copy lets this wrapper call the block after the native caller returns. The
				// finalizer releases it.
				blockPtr = _Block_copy ((IntPtr) block);
				invoker = block->GetDelegateForBlock<DMSLogHandler> ();
			}

			~NIDMSLogHandler ()
			{
				ObjCRuntime.Runtime.ReleaseBlockOnMainThread (blockPtr);
			}

			unsafe void Invoke ([BlockProxy (typeof (NIDMSLogMessageProvider))] global::Microsoft.AppCenter.MacOS.Bindings.MSLogMessageProvider arg0, global::Microsoft.AppCenter.MacOS.Bindings.MSLogLevel arg1 /* MSLogLevel */, IntPtr arg2, IntPtr arg3, uint arg4 /* uint */)
			{
				BlockLiteral block_handler;
				BlockLiteral* block_ptr_handler = &block_handler;
				// The block is built on the stack around the managed provider arg0. It is cleaned
				// up right after invoker returns.
				block_handler.SetupBlockImpl (global::ObjCRuntime.Trampolines.SDMSLogMessageProvider.Handler, arg0, false, "@@?");
				// The level goes back to nuint through ulong, the reverse of the conversion in
				// SDMSLogHandler.Invoke.
				invoker (blockPtr, (IntPtr)block_ptr_handler, (nuint) (ulong) arg1, arg2, arg3, arg4);
				block_ptr_handler->CleanupBlock ();
			}
		}


		internal static class SDMSLogMessageProvider {
			[MonoPInvokeCallback (typeof (DMSLogMessageProvider))]
			static unsafe IntPtr Invoke (IntPtr block)
			{
				var descriptor = (BlockLiteral *) block;
				var del = (global::Microsoft.AppCenter.MacOS.Bindings.MSLogMessageProvider) (descriptor->Target);
				// The managed string is converted to a native NSString handle, which is returned
				// to the native caller.
				var __result = NSString.CreateNative (del (), true);
				return __result;
			}

			internal static readonly DMSLogMessageProvider Handler = Invoke;
		}

		internal unsafe class NIDMSLogMessageProvider {
			IntPtr blockPtr;

			DMSLogMessageProvider invoker;

			public NIDMSLogMessageProvider (BlockLiteral *block)
			{
				blockPtr = _Block_copy ((IntPtr) block);
				invoker = block->GetDelegateForBlock<DMSLogMessageProvider> ();
			}

			~NIDMSLogMessageProvider ()
			{
				ObjCRuntime.Runtime.ReleaseBlockOnMainThread (blockPtr);
			}

			internal string Invoke ()
			{
				// The native block returns an NSString handle, which is turned into a managed
				// string.
				return NSString.FromHandle (invoker (blockPtr));
			}
		}


		/// <summary>
		/// The first parameter of each native-callable shape is the block itself, followed by that
		/// block's own arguments.
		/// </summary>
		[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
		[UserDelegateType (typeof (global::Microsoft.AppCenter.MacOS.Bindings.MSLogHandler))]
		internal delegate void DMSLogHandler (IntPtr block, IntPtr arg0, nuint arg1, IntPtr arg2, IntPtr arg3, uint arg4);

		[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
		[UserDelegateType (typeof (global::Microsoft.AppCenter.MacOS.Bindings.MSLogMessageProvider))]
		internal delegate IntPtr DMSLogMessageProvider (IntPtr block);
	}
}
