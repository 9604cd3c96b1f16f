/*
 * Exposes a native intent class, its project fields and its confirm-with-completion call to C# by
 * sending Objective-C messages through ApiDefinition.Messaging. Each property accessor sends a
 * cached selector and converts between managed and native values: NSNumber objects for the seven
 * Get* properties and a string for ProjectName. Every accessor and the parameterless and coder
 * constructors choose between a direct send on Handle and a super send on SuperHandle, based on
 * the IsDirectBinding flag each constructor sets. The static extension class lets any
 * IShowProjectStatusIntentHandling implementer be sent confirmShowProjectStatus:completion:, with
 * a managed callback wrapped as a native block for the duration of the send.
 */
using System;
using System.ComponentModel;
using Foundation;
using ObjCRuntime;

namespace GalraNo
{
	/// <summary>
	/// Registered under the same name that class_ptr looks up, so the managed type and the native
	/// class it wraps stay paired; renaming one without the other breaks the lookup.
	/// </summary>
	[Register ("ShowProjectStatusIntent", true)]
	public unsafe class ShowProjectStatusIntent : Intents.INIntent
	{
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selGetCostX = "getCost";
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selGetDurationX = "getDuration";
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selGetFinishDateX = "getFinishDate";
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selGetPercentCompleteX = "getPercentComplete";
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selGetRemainingDurationX = "getRemainingDuration";
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selGetStartDateX = "getStartDate";
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selGetWorkX = "getWork";
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selProjectNameX = "projectName";
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selSetGetCost_X = "setGetCost:";
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selSetGetDuration_X = "setGetDuration:";
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selSetGetFinishDate_X = "setGetFinishDate:";
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selSetGetPercentComplete_X = "setGetPercentComplete:";
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selSetGetRemainingDuration_X = "setGetRemainingDuration:";
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selSetGetStartDate_X = "setGetStartDate:";
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selSetGetWork_X = "setGetWork:";
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selSetProjectName_X = "setProjectName:";

		/// <summary>
		/// Selectors are resolved once when the type is initialized, so each property get or set
		/// reuses a handle instead of registering the selector name on every access.
		/// </summary>
		static readonly NativeHandle selGetCostXHandle = Selector.GetHandle ("getCost");
		static readonly NativeHandle selGetDurationXHandle = Selector.GetHandle ("getDuration");
		static readonly NativeHandle selGetFinishDateXHandle = Selector.GetHandle ("getFinishDate");
		static readonly NativeHandle selGetPercentCompleteXHandle = Selector.GetHandle ("getPercentComplete");
		static readonly NativeHandle selGetRemainingDurationXHandle = Selector.GetHandle ("getRemainingDuration");
		static readonly NativeHandle selGetStartDateXHandle = Selector.GetHandle ("getStartDate");
		static readonly NativeHandle selGetWorkXHandle = Selector.GetHandle ("getWork");
		static readonly NativeHandle selProjectNameXHandle = Selector.GetHandle ("projectName");
		static readonly NativeHandle selSetGetCost_XHandle = Selector.GetHandle ("setGetCost:");
		static readonly NativeHandle selSetGetDuration_XHandle = Selector.GetHandle ("setGetDuration:");
		static readonly NativeHandle selSetGetFinishDate_XHandle = Selector.GetHandle ("setGetFinishDate:");
		static readonly NativeHandle selSetGetPercentComplete_XHandle = Selector.GetHandle ("setGetPercentComplete:");
		static readonly NativeHandle selSetGetRemainingDuration_XHandle = Selector.GetHandle ("setGetRemainingDuration:");
		static readonly NativeHandle selSetGetStartDate_XHandle = Selector.GetHandle ("setGetStartDate:");
		static readonly NativeHandle selSetGetWork_XHandle = Selector.GetHandle ("setGetWork:");
		static readonly NativeHandle selSetProjectName_XHandle = Selector.GetHandle ("setProjectName:");

		/// <summary>
		/// Native class pointer found by name; ClassHandle returns it so the runtime knows which
		/// native class instances of this type belong to.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static readonly NativeHandle class_ptr = Class.GetHandle ("ShowProjectStatusIntent");

		/// <summary>
		/// Overriding this is what ties allocation and message dispatch to ShowProjectStatusIntent
		/// rather than to the INIntent base class.
		/// </summary>
		public override NativeHandle ClassHandle {
			get {
				return class_ptr;
			}
		}

		// -(id)init;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public ShowProjectStatusIntent ()
			: base (NSObjectFlag.Empty)
		{
			// True only when the runtime type lives in the same assembly as
			// ApiDefinition.Messaging.this_assembly; a subclass from another assembly gets false
			// and all sends go to the superclass implementation instead.
			IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				// Base construction was skipped with NSObjectFlag.Empty, so this send of init is
				// what produces the native object; InitializeHandle then stores the returned
				// handle, which must happen before any property is touched.
				InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				// For subclasses the init message goes to SuperHandle so the native superclass
				// initializer runs rather than one the managed subclass may override.
				InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		// -(instancetype _Nullable)initWithCoder:(NSCoder * _Nonnull)coder;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[DesignatedInitializer]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("initWithCoder:")]
		public ShowProjectStatusIntent (Foundation.NSCoder coder)
			: base (NSObjectFlag.Empty)
		{
			// Same direct-or-super split as the parameterless constructor, but the native object
			// is built from an archive through initWithCoder:.
			IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				// coder must not be null: reading coder.Handle on null throws
				// NullReferenceException before any native call is made.
				InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}

		/// <summary>
		/// Lets a subclass pass the flag through without any native init being sent, leaving it
		/// responsible for calling InitializeHandle itself.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected ShowProjectStatusIntent (NSObjectFlag t)
			: base (t)
		{
			// Still sets the flag, since every accessor reads IsDirectBinding even when no handle
			// has been created yet.
			IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
		}

		/// <summary>
		/// Wraps a native object that already exists, such as one returned from a native call,
		/// instead of creating a new one.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal ShowProjectStatusIntent (NativeHandle handle)
			: base (handle)
		{
			IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
		}

		/// <summary>
		/// Pattern shared by all seven Get* properties: the getter sends the read selector and the
		/// setter sends the matching set*: selector, each through Handle or SuperHandle as
		/// IsDirectBinding decides.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSNumber GetCost {
			[Export ("getCost", ArgumentSemantic.Copy)]
			get {
				NSNumber ret;
				if (IsDirectBinding) {
					// Runtime.GetNSObject turns the returned native handle into a managed
					// NSNumber, reusing an existing managed peer for that handle when there is
					// one.
					ret = Runtime.GetNSObject<NSNumber> (ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, selGetCostXHandle));
				} else {
					ret = Runtime.GetNSObject<NSNumber> (ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, selGetCostXHandle));
				}
				return ret;
			}
			[Export ("setGetCost:", ArgumentSemantic.Copy)]
			set {
				// The handle is taken once and passed unchanged to whichever send path runs; the
				// native property is declared copy, so the native side works from its own copy.
				NativeHandle arg0 = value.GetHandle ();
				if (IsDirectBinding) {
					ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, selSetGetCost_XHandle, arg0);
				} else {
					ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, selSetGetCost_XHandle, arg0);
				}
			}
		}

		/// <summary>
		/// Same get and set route as GetCost, differing only in the selector handles used.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSNumber GetDuration {
			[Export ("getDuration", ArgumentSemantic.Copy)]
			get {
				NSNumber ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<NSNumber> (ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, selGetDurationXHandle));
				} else {
					ret = Runtime.GetNSObject<NSNumber> (ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, selGetDurationXHandle));
				}
				return ret;
			}
			[Export ("setGetDuration:", ArgumentSemantic.Copy)]
			set {
				NativeHandle arg0 = value.GetHandle ();
				if (IsDirectBinding) {
					ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, selSetGetDuration_XHandle, arg0);
				} else {
					ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, selSetGetDuration_XHandle, arg0);
				}
			}
		}

		/// <summary>
		/// Typed as NSNumber like its siblings, so callers receive a number object here, not a date
		/// object, and must interpret it themselves.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSNumber GetFinishDate {
			[Export ("getFinishDate", ArgumentSemantic.Copy)]
			get {
				NSNumber ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<NSNumber> (ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, selGetFinishDateXHandle));
				} else {
					ret = Runtime.GetNSObject<NSNumber> (ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, selGetFinishDateXHandle));
				}
				return ret;
			}
			[Export ("setGetFinishDate:", ArgumentSemantic.Copy)]
			set {
				NativeHandle arg0 = value.GetHandle ();
				if (IsDirectBinding) {
					ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, selSetGetFinishDate_XHandle, arg0);
				} else {
					ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, selSetGetFinishDate_XHandle, arg0);
				}
			}
		}

		/// <summary>
		/// The binding applies no range or scaling to this value; whatever number is stored
		/// natively comes back unchanged.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSNumber GetPercentComplete {
			[Export ("getPercentComplete", ArgumentSemantic.Copy)]
			get {
				NSNumber ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<NSNumber> (ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, selGetPercentCompleteXHandle));
				} else {
					ret = Runtime.GetNSObject<NSNumber> (ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, selGetPercentCompleteXHandle));
				}
				return ret;
			}
			[Export ("setGetPercentComplete:", ArgumentSemantic.Copy)]
			set {
				NativeHandle arg0 = value.GetHandle ();
				if (IsDirectBinding) {
					ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, selSetGetPercentComplete_XHandle, arg0);
				} else {
					ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, selSetGetPercentComplete_XHandle, arg0);
				}
			}
		}

		/// <summary>
		/// Reads and writes a value separate from GetDuration; nothing here derives one from the
		/// other.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSNumber GetRemainingDuration {
			[Export ("getRemainingDuration", ArgumentSemantic.Copy)]
			get {
				NSNumber ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<NSNumber> (ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, selGetRemainingDurationXHandle));
				} else {
					ret = Runtime.GetNSObject<NSNumber> (ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, selGetRemainingDurationXHandle));
				}
				return ret;
			}
			[Export ("setGetRemainingDuration:", ArgumentSemantic.Copy)]
			set {
				NativeHandle arg0 = value.GetHandle ();
				if (IsDirectBinding) {
					ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, selSetGetRemainingDuration_XHandle, arg0);
				} else {
					ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, selSetGetRemainingDuration_XHandle, arg0);
				}
			}
		}

		/// <summary>
		/// Like GetFinishDate, exposed as a plain NSNumber rather than a date type.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSNumber GetStartDate {
			[Export ("getStartDate", ArgumentSemantic.Copy)]
			get {
				NSNumber ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<NSNumber> (ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, selGetStartDateXHandle));
				} else {
					ret = Runtime.GetNSObject<NSNumber> (ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, selGetStartDateXHandle));
				}
				return ret;
			}
			[Export ("setGetStartDate:", ArgumentSemantic.Copy)]
			set {
				NativeHandle arg0 = value.GetHandle ();
				if (IsDirectBinding) {
					ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, selSetGetStartDate_XHandle, arg0);
				} else {
					ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, selSetGetStartDate_XHandle, arg0);
				}
			}
		}

		/// <summary>
		/// Last of the NSNumber pairs; a new field of this kind needs both a selector handle above
		/// and an accessor following this shape.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSNumber GetWork {
			[Export ("getWork", ArgumentSemantic.Copy)]
			get {
				NSNumber ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<NSNumber> (ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, selGetWorkXHandle));
				} else {
					ret = Runtime.GetNSObject<NSNumber> (ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, selGetWorkXHandle));
				}
				return ret;
			}
			[Export ("setGetWork:", ArgumentSemantic.Copy)]
			set {
				NativeHandle arg0 = value.GetHandle ();
				if (IsDirectBinding) {
					ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, selSetGetWork_XHandle, arg0);
				} else {
					ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, selSetGetWork_XHandle, arg0);
				}
			}
		}

		// @property (copy, nonatomic) NSString * _Nullable projectName;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual string ProjectName {
			// The getter sends a plain read with no copy semantics on the export, while the native
			// declaration above marks the property as copy.
			[Export ("projectName")]
			get {
				if (IsDirectBinding) {
					// The null-forgiving operator only silences nullable analysis; since the
					// native property is nullable, callers can still see null here.
					return global::CoreFoundation.CFString.FromHandle (ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, selProjectNameXHandle))!;
				} else {
					return global::CoreFoundation.CFString.FromHandle (ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, selProjectNameXHandle))!;
				}
			}
			[Export ("setProjectName:")]
			set {
				// Builds a temporary native string from the managed value; it must stay alive
				// until the send below has returned.
				NativeHandle arg0 = CoreFoundation.CFString.CreateNative (value);
				if (IsDirectBinding) {
					ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, selSetProjectName_XHandle, arg0);
				} else {
					ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, selSetProjectName_XHandle, arg0);
				}
				// Released only after the send, because the native setter copies the string during
				// the call; releasing it earlier would hand the setter a freed string.
				CoreFoundation.CFString.ReleaseNative (arg0);
			}
		}
	}

	/// <summary>
	/// Extension methods let callers invoke the confirm message on any object implementing the
	/// handling interface by sending it straight to that object's handle.
	/// </summary>
	public static unsafe class ShowProjectStatusIntentHandling_Extensions
	{
		// -(void)confirmShowProjectStatus:(ShowProjectStatusIntent * _Nonnull)intent completion:(void (^ _Nonnull)(ShowProjectStatusIntentResponse * _Nonnull))completion;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void ConfirmShowProjectStatus (this GalraNo.IShowProjectStatusIntentHandling This, ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V2))] System.Action<ShowProjectStatusIntentResponse> completion)
		{
			// intent is checked before completion, so when both are null the error names intent.
			NativeHandle arg0 = intent.GetNonNullHandle (nameof (intent));
			if (completion is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (completion));
			// Wraps the managed Action in a block literal held in a local variable; its address is
			// what the native method receives.
			BlockLiteral block1 = global::ObjCRuntime.Trampolines.SDActionArity1V2.CreateBlock (completion);
			try {
				// The pointer refers to a stack local, so it is only valid during the send; the
				// native side must copy the block if it calls completion later.
				BlockLiteral* arg2 = &block1;
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("confirmShowProjectStatus:completion:"), arg0, (NativeHandle) (IntPtr) arg2);
			} finally {
				// Disposing in finally frees the block's managed references even if the send
				// throws, and only after the call that used the pointer has ended.
				block1.Dispose ();
			}
		}
	}
}
