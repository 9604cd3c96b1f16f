/*
 * Bridges Objective-C blocks and managed delegates for a handler that takes error reports and
 * returns a bool. Native code can call a managed delegate, and managed code can call a wrapped
 * native block.
 */
using System;
using System.Runtime.InteropServices;
using Foundation;
using Microsoft.AppCenter.Crashes.MacOS.Bindings;

namespace ObjCRuntime {
	internal static class Trampolines {
		[DllImport ("/usr/lib/libobjc.dylib")]
		extern static IntPtr _Block_copy (IntPtr ptr);

		internal static class SDMSUserConfirmationHandler {
			[MonoPInvokeCallback (typeof (DMSUserConfirmationHandler))]
			static unsafe bool Invoke (IntPtr block, IntPtr reports)
			{
				// The block's Target holds the managed delegate, so the native array handle is
				// converted to MSErrorReport[] before calling it.
				var descriptor = (BlockLiteral *)block;
				var del = (MSUserConfirmationHandler) descriptor->Target;
				bool respVal_ = del (NSArray.ArrayFromHandle<MSErrorReport> (reports));
				return respVal_;
			}
			internal static readonly DMSUserConfirmationHandler Handler = Invoke;
		}

		internal class NIDMSUserConfirmationHandler {
			IntPtr blockPtr;
			DMSUserConfirmationHandler invoker;

			public unsafe NIDMSUserConfirmationHandler (BlockLiteral *block)
			{
				// Copying keeps the native block alive while this wrapper exists; the finalizer
				// releases that copy.
				this.blockPtr = _Block_copy ((IntPtr) block);
				this.invoker = block->GetDelegateForBlock <DMSUserConfirmationHandler> ();
			}
			
			~NIDMSUserConfirmationHandler ()
			{
				Runtime.ReleaseBlockOnMainThread (blockPtr);
			}
			
			bool Invoke (MSErrorReport [] reports)
			{
				var a1 = reports == null ? null : NSArray.FromNSObjects (reports);
				// A null reports array goes to the block as IntPtr.Zero; the temporary NSArray is
				// disposed only after the block returns.
				bool retval = this.invoker (blockPtr, a1 == null ? IntPtr.Zero : a1.Handle);
				a1?.Dispose ();
				return retval;
			}
		}

		[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
		[UserDelegateType (typeof (MSUserConfirmationHandler))]
		internal delegate bool DMSUserConfirmationHandler (IntPtr block, IntPtr reports);
	}
}
