/*
 * Lets managed code work with Objective-C objects that follow the ShowProjectStatusIntentHandling
 * protocol, in both directions. ShowProjectStatusIntentHandlingWrapper holds the handle of an
 * existing native object and forwards each call to it as an Objective-C message, turning the
 * managed completion delegate into a native block for the length of that call.
 * ShowProjectStatusIntentHandling is the abstract base a C# type derives from to act as the native
 * handler: it is registered with the Objective-C runtime under its own name, and native code
 * reaches the subclass's overrides through the exported selectors. Both types implement
 * IShowProjectStatusIntentHandling.
 */
using System;
using System.ComponentModel;
using Foundation;
using Intents;
using ObjCRuntime;

namespace GalraNo {
	// @protocol ShowProjectStatusIntentHandling <NSObject>
	internal sealed class ShowProjectStatusIntentHandlingWrapper : BaseWrapper, IShowProjectStatusIntentHandling {
		/// <summary>
		/// Adopts a native object that already exists; owns is passed through to BaseWrapper, which
		/// decides how the native reference is held. Preserve with Conditional keeps this
		/// constructor whenever the linker keeps the type, because the runtime builds wrappers
		/// through it by handle.
		/// </summary>
		[Preserve (Conditional = true)]
		public ShowProjectStatusIntentHandlingWrapper (NativeHandle handle, bool owns)
			: base (handle, owns)
		{
		}

		/// <summary>
		/// Forwards the handle request to the native object; the same five steps recur in every
		/// method of this wrapper: check both arguments, take the intent's native handle, wrap the
		/// delegate in a block, send the selector, dispose the block.
		/// </summary>
		[Export ("handleShowProjectStatus:completion:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		unsafe public void HandleShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V2))] Action<ShowProjectStatusIntentResponse> completion)
		{
			// Arguments are checked in order, so with both null the error names intent; nothing
			// has been allocated yet when either check throws.
			if (intent is null)
				throw new ArgumentNullException (nameof (intent));
			// The handle is taken before the block exists, so a failure here leaves nothing to
			// dispose.
			var nativeintent = intent.GetNonNullHandle (nameof (intent));
			if (completion is null)
				throw new ArgumentNullException (nameof (completion));
			// SDActionArity1V2 builds a native block around the delegate for this call only; the
			// BlockProxy type on the parameter serves the reverse direction, turning a block from
			// native code back into a delegate.
			var block_handler_completion = Trampolines.SDActionArity1V2.CreateBlock (completion);
			try {
				// The block goes by the address of a local, so that pointer is valid only while
				// this send runs; the selector string must match the Export name exactly or the
				// native object will not recognize the message.
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (this.Handle, Selector.GetHandle ("handleShowProjectStatus:completion:"), nativeintent, (IntPtr) (&block_handler_completion));
			} finally {
				// Runs whether the send returns or throws, releasing what CreateBlock set up for
				// this call.
				block_handler_completion.Dispose ();
			}
		}

		/// <summary>
		/// Same steps as HandleShowProjectStatus, but the completion takes an
		/// INBooleanResolutionResult, so the V3 trampoline pair is used; the duration, finish date,
		/// start date, work, cost, remaining duration and percent complete resolvers all share it.
		/// </summary>
		[Export ("resolveGetDurationForShowProjectStatus:withCompletion:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		unsafe public void ResolveGetDurationForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V3))] Action<Intents.INBooleanResolutionResult> completion)
		{
			if (intent is null)
				throw new ArgumentNullException (nameof (intent));
			var nativeintent = intent.GetNonNullHandle (nameof (intent));
			// A null completion is rejected before any block is made, so there is never a block
			// with no delegate inside it.
			if (completion is null)
				throw new ArgumentNullException (nameof (completion));
			var block_handler_completion = Trampolines.SDActionArity1V3.CreateBlock (completion);
			try {
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (this.Handle, Selector.GetHandle ("resolveGetDurationForShowProjectStatus:withCompletion:"), nativeintent, (IntPtr) (&block_handler_completion));
			} finally {
				block_handler_completion.Dispose ();
			}
		}

		[Export ("resolveGetFinishDateForShowProjectStatus:withCompletion:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		unsafe public void ResolveGetFinishDateForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V3))] Action<Intents.INBooleanResolutionResult> completion)
		{
			if (intent is null)
				throw new ArgumentNullException (nameof (intent));
			var nativeintent = intent.GetNonNullHandle (nameof (intent));
			if (completion is null)
				throw new ArgumentNullException (nameof (completion));
			var block_handler_completion = Trampolines.SDActionArity1V3.CreateBlock (completion);
			try {
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (this.Handle, Selector.GetHandle ("resolveGetFinishDateForShowProjectStatus:withCompletion:"), nativeintent, (IntPtr) (&block_handler_completion));
			} finally {
				block_handler_completion.Dispose ();
			}
		}

		[Export ("resolveGetStartDateForShowProjectStatus:withCompletion:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		unsafe public void ResolveGetStartDateForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V3))] Action<Intents.INBooleanResolutionResult> completion)
		{
			if (intent is null)
				throw new ArgumentNullException (nameof (intent));
			var nativeintent = intent.GetNonNullHandle (nameof (intent));
			if (completion is null)
				throw new ArgumentNullException (nameof (completion));
			var block_handler_completion = Trampolines.SDActionArity1V3.CreateBlock (completion);
			try {
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (this.Handle, Selector.GetHandle ("resolveGetStartDateForShowProjectStatus:withCompletion:"), nativeintent, (IntPtr) (&block_handler_completion));
			} finally {
				block_handler_completion.Dispose ();
			}
		}

		[Export ("resolveGetWorkForShowProjectStatus:withCompletion:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		unsafe public void ResolveGetWorkForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V3))] Action<Intents.INBooleanResolutionResult> completion)
		{
			if (intent is null)
				throw new ArgumentNullException (nameof (intent));
			var nativeintent = intent.GetNonNullHandle (nameof (intent));
			if (completion is null)
				throw new ArgumentNullException (nameof (completion));
			var block_handler_completion = Trampolines.SDActionArity1V3.CreateBlock (completion);
			try {
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (this.Handle, Selector.GetHandle ("resolveGetWorkForShowProjectStatus:withCompletion:"), nativeintent, (IntPtr) (&block_handler_completion));
			} finally {
				block_handler_completion.Dispose ();
			}
		}

		[Export ("resolveGetCostForShowProjectStatus:withCompletion:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		unsafe public void ResolveGetCostForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V3))] Action<Intents.INBooleanResolutionResult> completion)
		{
			if (intent is null)
				throw new ArgumentNullException (nameof (intent));
			var nativeintent = intent.GetNonNullHandle (nameof (intent));
			if (completion is null)
				throw new ArgumentNullException (nameof (completion));
			var block_handler_completion = Trampolines.SDActionArity1V3.CreateBlock (completion);
			try {
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (this.Handle, Selector.GetHandle ("resolveGetCostForShowProjectStatus:withCompletion:"), nativeintent, (IntPtr) (&block_handler_completion));
			} finally {
				block_handler_completion.Dispose ();
			}
		}

		[Export ("resolveGetRemainingDurationForShowProjectStatus:withCompletion:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		unsafe public void ResolveGetRemainingDurationForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V3))] Action<Intents.INBooleanResolutionResult> completion)
		{
			if (intent is null)
				throw new ArgumentNullException (nameof (intent));
			var nativeintent = intent.GetNonNullHandle (nameof (intent));
			if (completion is null)
				throw new ArgumentNullException (nameof (completion));
			var block_handler_completion = Trampolines.SDActionArity1V3.CreateBlock (completion);
			try {
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (this.Handle, Selector.GetHandle ("resolveGetRemainingDurationForShowProjectStatus:withCompletion:"), nativeintent, (IntPtr) (&block_handler_completion));
			} finally {
				block_handler_completion.Dispose ();
			}
		}

		[Export ("resolveGetPercentCompleteForShowProjectStatus:withCompletion:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		unsafe public void ResolveGetPercentCompleteForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V3))] Action<Intents.INBooleanResolutionResult> completion)
		{
			if (intent is null)
				throw new ArgumentNullException (nameof (intent));
			var nativeintent = intent.GetNonNullHandle (nameof (intent));
			if (completion is null)
				throw new ArgumentNullException (nameof (completion));
			var block_handler_completion = Trampolines.SDActionArity1V3.CreateBlock (completion);
			try {
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (this.Handle, Selector.GetHandle ("resolveGetPercentCompleteForShowProjectStatus:withCompletion:"), nativeintent, (IntPtr) (&block_handler_completion));
			} finally {
				block_handler_completion.Dispose ();
			}
		}

		/// <summary>
		/// The one resolver here whose completion takes an INStringResolutionResult, so it uses the
		/// V1 trampoline pair instead of V3; the block type has to match the delegate's parameter
		/// type.
		/// </summary>
		[Export ("resolveProjectNameForShowProjectStatus:withCompletion:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		unsafe public void ResolveProjectNameForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V1))] Action<Intents.INStringResolutionResult> completion)
		{
			if (intent is null)
				throw new ArgumentNullException (nameof (intent));
			var nativeintent = intent.GetNonNullHandle (nameof (intent));
			if (completion is null)
				throw new ArgumentNullException (nameof (completion));
			var block_handler_completion = Trampolines.SDActionArity1V1.CreateBlock (completion);
			try {
				// Selector.GetHandle resolves the name on every call in this wrapper, unlike the
				// cached selector handles in ShowProjectStatusIntentResponse.
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (this.Handle, Selector.GetHandle ("resolveProjectNameForShowProjectStatus:withCompletion:"), nativeintent, (IntPtr) (&block_handler_completion));
			} finally {
				block_handler_completion.Dispose ();
			}
		}
	}

	/// <summary>
	/// Managed base for a C# handler; Protocol and Model mark it as a protocol implementation, and
	/// the false in Register means it is a new class created in the Objective-C runtime under that
	/// name rather than a binding to an existing class.
	/// </summary>
	[Protocol]
	[Register ("ApiDefinition__GalraNo_ShowProjectStatusIntentHandling", false)]
	[Model]
	public abstract class ShowProjectStatusIntentHandling : NSObject, IShowProjectStatusIntentHandling {
		/// <summary>
		/// Used when a subclass is created from C#: NSObjectFlag.Empty skips the base class's own
		/// native setup, then this constructor runs init itself.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		protected ShowProjectStatusIntentHandling () : base (NSObjectFlag.Empty)
		{
			// Set before InitializeHandle so sends go to the superclass through SuperHandle
			// instead of dispatching back into this managed class.
			IsDirectBinding = false;
			// Stores the handle returned by the superclass init and ties it to this managed
			// instance.
			InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
		}

		/// <summary>
		/// For subclasses that do native initialization themselves; no message is sent here.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected ShowProjectStatusIntentHandling (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = false;
		}

		/// <summary>
		/// Wraps a native instance that already exists; IsDirectBinding stays false so this object
		/// is treated as a managed subclass rather than a direct binding.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal ShowProjectStatusIntentHandling (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = false;
		}

		/// <summary>
		/// Exported so native code can reach an override of confirm; like every method of this
		/// class, the base body only throws.
		/// </summary>
		[Export ("confirmShowProjectStatus:completion:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void ConfirmShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V2))] Action<ShowProjectStatusIntentResponse> completion)
		{
			// Thrown when an override calls base, so an override must do its own work and call
			// completion itself.
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		/// <summary>
		/// A subclass overrides this to do the work and pass a ShowProjectStatusIntentResponse to
		/// completion.
		/// </summary>
		[Export ("handleShowProjectStatus:completion:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void HandleShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V2))] Action<ShowProjectStatusIntentResponse> completion)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		/// <summary>
		/// This and the six resolvers after it share one shape: override, decide, and call
		/// completion with an INBooleanResolutionResult.
		/// </summary>
		[Export ("resolveGetCostForShowProjectStatus:withCompletion:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void ResolveGetCostForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V3))] Action<Intents.INBooleanResolutionResult> completion)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("resolveGetDurationForShowProjectStatus:withCompletion:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void ResolveGetDurationForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V3))] Action<Intents.INBooleanResolutionResult> completion)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("resolveGetFinishDateForShowProjectStatus:withCompletion:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void ResolveGetFinishDateForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V3))] Action<Intents.INBooleanResolutionResult> completion)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("resolveGetPercentCompleteForShowProjectStatus:withCompletion:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void ResolveGetPercentCompleteForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V3))] Action<Intents.INBooleanResolutionResult> completion)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("resolveGetRemainingDurationForShowProjectStatus:withCompletion:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void ResolveGetRemainingDurationForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V3))] Action<Intents.INBooleanResolutionResult> completion)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("resolveGetStartDateForShowProjectStatus:withCompletion:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void ResolveGetStartDateForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V3))] Action<Intents.INBooleanResolutionResult> completion)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("resolveGetWorkForShowProjectStatus:withCompletion:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void ResolveGetWorkForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V3))] Action<Intents.INBooleanResolutionResult> completion)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		/// <summary>
		/// The string resolver; its completion receives an INStringResolutionResult and uses the V1
		/// block proxy, unlike the boolean resolvers above.
		/// </summary>
		[Export ("resolveProjectNameForShowProjectStatus:withCompletion:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void ResolveProjectNameForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V1))] Action<Intents.INStringResolutionResult> completion)
		{
			// Same throw as the others; calling base here yields the exception rather than a
			// default result.
			throw new You_Should_Not_Call_base_In_This_Method ();
		}
	}
}
