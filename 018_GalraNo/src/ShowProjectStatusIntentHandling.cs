/*
 * Provides an abstract managed base for answering the show-project-status protocol. A subclass
 * overrides the handle step and every resolver, and may override the optional confirm step.
 * Because every instance is a managed subclass, construction and messaging go through the
 * superclass handle rather than the object's own class. Native callers reach the overrides through
 * the Export selectors, and each answer goes back through the completion callback passed in.
 */
using System;
using System.ComponentModel;

using Foundation;
using AppKit;
using CoreGraphics;
using Intents;
using CoreFoundation;
using ObjCRuntime;
using ApiDefinition;

namespace GalraNo
{
	/// <summary>
	/// Model together with Register(false) makes the runtime create a native class for this type
	/// and its subclasses, instead of binding to a class that already exists.
	/// </summary>
	[Model]
	[Protocol]
	[Register ("ShowProjectStatusIntentHandling", false)]
	public abstract class ShowProjectStatusIntentHandling : NSObject, IShowProjectStatusIntentHandling
	{
		// -(instancetype _Nonnull)init __attribute__((objc_designated_initializer));
		[EditorBrowsable (EditorBrowsableState.Never)]
		[Export ("init")]
		protected ShowProjectStatusIntentHandling () : base (NSObjectFlag.Empty)
		{
			// Marks the object as not directly bound, so its messages go to SuperHandle. The
			// native init is then sent there, and the pointer it returns becomes this object's
			// handle.
			IsDirectBinding = false;
			InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (SuperHandle, Selector.GetHandle ("init")), "init");
		}

		/// <summary>
		/// For subclasses that run their own native initializer; no native object is created here.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Never)]
		protected ShowProjectStatusIntentHandling (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = false;
		}

		/// <summary>
		/// Wraps an existing native object by its handle instead of creating a new one.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Never)]
		protected internal ShowProjectStatusIntentHandling (IntPtr handle) : base (handle)
		{
			IsDirectBinding = false;
		}

		/// <summary>
		/// The protocol marks this member optional, so it is virtual with a body rather than
		/// abstract. The body only throws, so an override must not call base.
		/// </summary>
		[Export ("confirmShowProjectStatus:completion:")]
		public virtual void ConfirmShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V2))] Action<ShowProjectStatusIntentResponse> completion)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		/// <summary>
		/// The required members are abstract, so a subclass will not compile until it supplies all
		/// nine: this handle method and the eight resolvers.
		/// </summary>
		[Export ("handleShowProjectStatus:completion:")]
		public abstract void HandleShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V2))] Action<ShowProjectStatusIntentResponse> completion);

		[Export ("resolveGetCostForShowProjectStatus:withCompletion:")]
		public abstract void ResolveGetCostForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);

		[Export ("resolveGetDurationForShowProjectStatus:withCompletion:")]
		public abstract void ResolveGetDurationForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);

		[Export ("resolveGetFinishDateForShowProjectStatus:withCompletion:")]
		public abstract void ResolveGetFinishDateForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);

		[Export ("resolveGetPercentCompleteForShowProjectStatus:withCompletion:")]
		public abstract void ResolveGetPercentCompleteForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);

		[Export ("resolveGetRemainingDurationForShowProjectStatus:withCompletion:")]
		public abstract void ResolveGetRemainingDurationForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);

		[Export ("resolveGetStartDateForShowProjectStatus:withCompletion:")]
		public abstract void ResolveGetStartDateForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);

		[Export ("resolveGetWorkForShowProjectStatus:withCompletion:")]
		public abstract void ResolveGetWorkForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);

		[Export ("resolveProjectNameForShowProjectStatus:withCompletion:")]
		public abstract void ResolveProjectNameForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V1))] Action<INStringResolutionResult> completion);
	}
}
