/*
 * Lets managed code send the ShowProjectStatus intent's handling messages to a native object. The
 * extension class adds the confirm call to any IShowProjectStatusIntentHandling, and the internal
 * wrapper sends the handle call and eight per-field resolve calls to the native handle it holds.
 * Every method runs the same steps in the same order: take the intent's native handle, reject a
 * null completion, wrap the delegate in a block literal on the stack, send the selector with both
 * pointers, then clean up the block. The wrapper's only state is the handle and ownership flag
 * kept by BaseWrapper.
 */
using System;
using System.Runtime.CompilerServices;
using Foundation;
using ObjCRuntime;
using ApiDefinition;

namespace GalraNo {
	/// <summary>
	/// Defines the confirm call on the interface itself, so it works on any handler and sends to
	/// This.Handle rather than to a wrapper's own field.
	/// </summary>
	public static class ShowProjectStatusIntentHandling_Extensions {
		public static unsafe void ConfirmShowProjectStatus (this IShowProjectStatusIntentHandling This, ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V2))] Action<ShowProjectStatusIntentResponse> completion)
		{
			// The intent is checked before the completion, so when both are null the exception
			// names the intent.
			var intent__handle__ = intent.GetNonNullHandle (nameof (intent));
			if (completion is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (completion));
			// The block literal is a local struct, so its address stays valid only until this
			// method returns.
			var block_completion = new BlockLiteral ();
			BlockLiteral *block_ptr_completion = &block_completion;
			// Binds the managed delegate to the trampoline that native code invokes. "v@?@" is the
			// Objective-C type encoding of a block that returns void and takes one object.
			block_completion.SetupBlockImpl (ObjCRuntime.Trampolines.SDActionArity1V2.Handler, completion, false, "v@?@");
			// The selector handle is looked up on each call rather than read from a cached field.
			Messaging.void_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("confirmShowProjectStatus:completion:"), intent__handle__, (IntPtr) block_ptr_completion);
			// Runs after the send returns and frees what the block holds for the delegate. Under
			// Objective-C block rules, a native receiver that calls the completion later must have
			// copied the block during the send.
			block_ptr_completion->CleanupBlock ();
		}

	}

	/// <summary>
	/// Gives a managed face to a native object that conforms to the handling protocol without a
	/// managed subclass; every call goes straight to the wrapped handle.
	/// </summary>
	internal sealed class ShowProjectStatusIntentHandlingWrapper : BaseWrapper, IShowProjectStatusIntentHandling {
		/// <summary>
		/// The handle and ownership flag go unchanged to BaseWrapper, which holds both.
		/// </summary>
		public ShowProjectStatusIntentHandlingWrapper (IntPtr handle, bool owns) : base (handle, owns)
		{
		}

		/// <summary>
		/// Export ties this method to the native selector, so the runtime can dispatch that
		/// selector to it.
		/// </summary>
		[Export ("handleShowProjectStatus:completion:")]
		public unsafe void HandleShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V2))] Action<ShowProjectStatusIntentResponse> completion)
		{
			var intent__handle__ = intent.GetNonNullHandle (nameof (intent));
			if (completion is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (completion));
			var block_completion = new BlockLiteral ();
			BlockLiteral *block_ptr_completion = &block_completion;
			block_completion.SetupBlockImpl (ObjCRuntime.Trampolines.SDActionArity1V2.Handler, completion, false, "v@?@");
			// Unlike the confirm extension, this sends to the wrapper's own Handle.
			Messaging.void_objc_msgSend_IntPtr_IntPtr (Handle, Selector.GetHandle ("handleShowProjectStatus:completion:"), intent__handle__, (IntPtr) block_ptr_completion);
			block_ptr_completion->CleanupBlock ();
		}

		/// <summary>
		/// The resolve methods use the V3 trampoline because their completion takes an
		/// INBooleanResolutionResult. The trampoline must match the delegate type, or the native
		/// result would be handed to the wrong managed type.
		/// </summary>
		[Export ("resolveGetDurationForShowProjectStatus:withCompletion:")]
		public unsafe void ResolveGetDurationForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<global::Intents.INBooleanResolutionResult> completion)
		{
			var intent__handle__ = intent.GetNonNullHandle (nameof (intent));
			if (completion is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (completion));
			var block_completion = new BlockLiteral ();
			BlockLiteral *block_ptr_completion = &block_completion;
			// Same encoding as the handle call, since the block still takes one object argument
			// and returns void.
			block_completion.SetupBlockImpl (ObjCRuntime.Trampolines.SDActionArity1V3.Handler, completion, false, "v@?@");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (Handle, Selector.GetHandle ("resolveGetDurationForShowProjectStatus:withCompletion:"), intent__handle__, (IntPtr) block_ptr_completion);
			block_ptr_completion->CleanupBlock ();
		}

		/// <summary>
		/// Same steps as the duration resolver; only the selector differs.
		/// </summary>
		[Export ("resolveGetFinishDateForShowProjectStatus:withCompletion:")]
		public unsafe void ResolveGetFinishDateForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<global::Intents.INBooleanResolutionResult> completion)
		{
			var intent__handle__ = intent.GetNonNullHandle (nameof (intent));
			if (completion is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (completion));
			var block_completion = new BlockLiteral ();
			BlockLiteral *block_ptr_completion = &block_completion;
			block_completion.SetupBlockImpl (ObjCRuntime.Trampolines.SDActionArity1V3.Handler, completion, false, "v@?@");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (Handle, Selector.GetHandle ("resolveGetFinishDateForShowProjectStatus:withCompletion:"), intent__handle__, (IntPtr) block_ptr_completion);
			block_ptr_completion->CleanupBlock ();
		}

		/// <summary>
		/// Same steps again. The intent's start date is read only by the native side through the
		/// intent handle, not by this method.
		/// </summary>
		[Export ("resolveGetStartDateForShowProjectStatus:withCompletion:")]
		public unsafe void ResolveGetStartDateForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<global::Intents.INBooleanResolutionResult> completion)
		{
			var intent__handle__ = intent.GetNonNullHandle (nameof (intent));
			if (completion is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (completion));
			var block_completion = new BlockLiteral ();
			BlockLiteral *block_ptr_completion = &block_completion;
			block_completion.SetupBlockImpl (ObjCRuntime.Trampolines.SDActionArity1V3.Handler, completion, false, "v@?@");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (Handle, Selector.GetHandle ("resolveGetStartDateForShowProjectStatus:withCompletion:"), intent__handle__, (IntPtr) block_ptr_completion);
			block_ptr_completion->CleanupBlock ();
		}

		/// <summary>
		/// Same steps again. A null intent throws here before any block is built, so nothing needs
		/// cleaning up.
		/// </summary>
		[Export ("resolveGetWorkForShowProjectStatus:withCompletion:")]
		public unsafe void ResolveGetWorkForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<global::Intents.INBooleanResolutionResult> completion)
		{
			var intent__handle__ = intent.GetNonNullHandle (nameof (intent));
			if (completion is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (completion));
			var block_completion = new BlockLiteral ();
			BlockLiteral *block_ptr_completion = &block_completion;
			block_completion.SetupBlockImpl (ObjCRuntime.Trampolines.SDActionArity1V3.Handler, completion, false, "v@?@");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (Handle, Selector.GetHandle ("resolveGetWorkForShowProjectStatus:withCompletion:"), intent__handle__, (IntPtr) block_ptr_completion);
			block_ptr_completion->CleanupBlock ();
		}

		/// <summary>
		/// Same steps again, sending the cost selector with the same Boolean completion.
		/// </summary>
		[Export ("resolveGetCostForShowProjectStatus:withCompletion:")]
		public unsafe void ResolveGetCostForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<global::Intents.INBooleanResolutionResult> completion)
		{
			var intent__handle__ = intent.GetNonNullHandle (nameof (intent));
			if (completion is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (completion));
			var block_completion = new BlockLiteral ();
			BlockLiteral *block_ptr_completion = &block_completion;
			block_completion.SetupBlockImpl (ObjCRuntime.Trampolines.SDActionArity1V3.Handler, completion, false, "v@?@");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (Handle, Selector.GetHandle ("resolveGetCostForShowProjectStatus:withCompletion:"), intent__handle__, (IntPtr) block_ptr_completion);
			block_ptr_completion->CleanupBlock ();
		}

		/// <summary>
		/// Same steps again, for the remaining-duration selector.
		/// </summary>
		[Export ("resolveGetRemainingDurationForShowProjectStatus:withCompletion:")]
		public unsafe void ResolveGetRemainingDurationForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<global::Intents.INBooleanResolutionResult> completion)
		{
			var intent__handle__ = intent.GetNonNullHandle (nameof (intent));
			if (completion is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (completion));
			var block_completion = new BlockLiteral ();
			BlockLiteral *block_ptr_completion = &block_completion;
			block_completion.SetupBlockImpl (ObjCRuntime.Trampolines.SDActionArity1V3.Handler, completion, false, "v@?@");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (Handle, Selector.GetHandle ("resolveGetRemainingDurationForShowProjectStatus:withCompletion:"), intent__handle__, (IntPtr) block_ptr_completion);
			block_ptr_completion->CleanupBlock ();
		}

		/// <summary>
		/// Same steps again, for the percent-complete selector.
		/// </summary>
		[Export ("resolveGetPercentCompleteForShowProjectStatus:withCompletion:")]
		public unsafe void ResolveGetPercentCompleteForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<global::Intents.INBooleanResolutionResult> completion)
		{
			var intent__handle__ = intent.GetNonNullHandle (nameof (intent));
			if (completion is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (completion));
			var block_completion = new BlockLiteral ();
			BlockLiteral *block_ptr_completion = &block_completion;
			block_completion.SetupBlockImpl (ObjCRuntime.Trampolines.SDActionArity1V3.Handler, completion, false, "v@?@");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (Handle, Selector.GetHandle ("resolveGetPercentCompleteForShowProjectStatus:withCompletion:"), intent__handle__, (IntPtr) block_ptr_completion);
			block_ptr_completion->CleanupBlock ();
		}

		/// <summary>
		/// The only resolver whose completion takes an INStringResolutionResult, so it uses the V1
		/// trampoline instead of V3.
		/// </summary>
		[Export ("resolveProjectNameForShowProjectStatus:withCompletion:")]
		public unsafe void ResolveProjectNameForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V1))] Action<global::Intents.INStringResolutionResult> completion)
		{
			var intent__handle__ = intent.GetNonNullHandle (nameof (intent));
			if (completion is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (completion));
			var block_completion = new BlockLiteral ();
			BlockLiteral *block_ptr_completion = &block_completion;
			// The handler must be the V1 trampoline to match the BlockProxy type on the parameter.
			block_completion.SetupBlockImpl (ObjCRuntime.Trampolines.SDActionArity1V1.Handler, completion, false, "v@?@");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (Handle, Selector.GetHandle ("resolveProjectNameForShowProjectStatus:withCompletion:"), intent__handle__, (IntPtr) block_ptr_completion);
			// Cleanup runs even when the native side has already invoked the completion, because
			// it frees only this method's hold on the delegate.
			block_ptr_completion->CleanupBlock ();
		}
	}
}
