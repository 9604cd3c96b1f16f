/*
 * Binds a native Objective-C intent class named OpenProjectIntent, with its one string property,
 * and the protocol an app object implements to confirm, handle and resolve that intent. This lets
 * managed code create, read and answer these intents. Every call becomes an Objective-C message:
 * selectors are looked up by name, managed strings and delegates become native strings and blocks
 * for the length of one send, and results come back as handles wrapped in managed objects. Managed
 * handlers subclass OpenProjectIntentHandling and override its members. A native object seen only
 * through the protocol is reached through OpenProjectIntentHandlingWrapper and the
 * ConfirmOpenProject extension method.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Intents;
using Foundation;
using ObjCRuntime;
using CoreFoundation;
using CoreGraphics;
using ApiDefinition;

namespace GalraNo
{
	// @interface OpenProjectIntent : INIntent
	[Register("OpenProjectIntent", true)]
	public class OpenProjectIntent : INIntent
	{
		/// <summary>
		/// Selector names for the property accessors; their resolved handles are cached in the
		/// static fields at the end of the class.
		/// </summary>
		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selProjectNameX = "projectName";
		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selSetProjectName_X = "setProjectName:";

		/// <summary>
		/// Native class handle looked up once by name when the type initializes; ClassHandle
		/// returns it so the runtime knows which Objective-C class this managed type stands for.
		/// </summary>
		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static readonly NativeHandle class_ptr = Class.GetHandle("OpenProjectIntent");

		public override NativeHandle ClassHandle { get { return class_ptr; } }

		// -(instancetype _Nonnull)init;
		[Export("init")]
		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public OpenProjectIntent() : base(NSObjectFlag.Empty)
		{
			// True only when the object's runtime type is declared in the binding assembly itself.
			// A managed subclass makes it false, and messages then go to the superclass
			// implementation through SuperHandle so they do not loop back into managed overrides.
			IsDirectBinding = GetType().Assembly == Messaging.this_assembly;

			if (IsDirectBinding)
			{
				InitializeHandle(Messaging.IntPtr_objc_msgSend(this.Handle, Selector.GetHandle("init")), "init");
			}
			else
			{
				InitializeHandle(Messaging.IntPtr_objc_msgSendSuper(this.SuperHandle, Selector.GetHandle("init")), "init");
			}
		}

		// -(instancetype _Nonnull)initWithCoder:(NSCoder * _Nonnull)coder __attribute__((objc_designated_initializer));
		[DesignatedInitializer]
		[Export("initWithCoder:")]
		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public OpenProjectIntent(NSCoder coder) : base(NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType().Assembly == Messaging.this_assembly;

			if (IsDirectBinding)
			{
				// The coder's Handle is read directly, so a null coder throws before the native
				// initializer runs.
				InitializeHandle(Messaging.IntPtr_objc_msgSend_IntPtr(this.Handle, Selector.GetHandle("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
			else
			{
				InitializeHandle(Messaging.IntPtr_objc_msgSendSuper_IntPtr(this.SuperHandle, Selector.GetHandle("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}

		// Constructor used to create the managed representation from an existing native object reference
		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected OpenProjectIntent(NSObjectFlag t) : base(t)
		{
			// Only records the binding mode; no init message is sent here.
			IsDirectBinding = GetType().Assembly == Messaging.this_assembly;
		}

		// Constructor used to create the managed representation from an existing native object reference
		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal OpenProjectIntent(NativeHandle handle) : base(handle)
		{
			// Wraps a native object that already exists, so no initializer is sent and only the
			// binding mode is recorded.
			IsDirectBinding = GetType().Assembly == Messaging.this_assembly;
		}

		// @property (copy, nonatomic) NSString * _Nullable projectName;
		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public unsafe virtual string ProjectName
		{
			[Export("projectName")]
			get
			{
				if (IsDirectBinding) {
					// Sends the cached getter selector and converts the returned native string to
					// a managed one; the native property is declared nullable.
					return CFString.FromHandle(Messaging.NativeHandle_objc_msgSend(base.Handle, selProjectNameXHandle));
				} else {
					return CFString.FromHandle(Messaging.NativeHandle_objc_msgSendSuper(base.SuperHandle, selProjectNameXHandle));
				}
			}
			[Export("setProjectName:")]
			set
			{
				// Builds a temporary native string for the send. The native property is declared
				// copy, so it keeps its own copy and the temporary is released right after the
				// send.
				NativeHandle value2 = CFString.CreateNative (value);
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_NativeHandle(base.Handle, selSetProjectName_XHandle, value2);
				} else {
					Messaging.void_objc_msgSendSuper_NativeHandle(base.SuperHandle, selSetProjectName_XHandle, value2);
				}
				CFString.ReleaseNative (value2);
			}
		}
		static readonly NativeHandle selProjectNameXHandle = (NativeHandle) Selector.GetHandle("projectName");
		static readonly NativeHandle selSetProjectName_XHandle = (NativeHandle) Selector.GetHandle("setProjectName:");
	}

	/// <summary>
	/// Lets callers send confirmOpenProject:completion: to any object behind
	/// IOpenProjectIntentHandling by messaging its handle directly.
	/// </summary>
	public static class OpenProjectIntentHandling_Extensions {
		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe void ConfirmOpenProject(this IOpenProjectIntentHandling This, OpenProjectIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V0))] Action<OpenProjectIntentResponse> completion) {
			// The intent is rejected when null before the completion is checked, so neither
			// argument reaches the native side as nil.
			IntPtr intent__handle__ = intent.GetNonNullHandle (nameof(intent));

			if (completion == null)
				ThrowHelper.ThrowArgumentNullException (nameof (completion));
			// Wraps the delegate in a block on the stack and passes its address. Dispose in the
			// finally releases the block's hold on the delegate once the send returns or throws,
			// so native code that keeps the completion must copy the block, as is usual for
			// Objective-C.
			BlockLiteral completion_block = Trampolines.SDActionArity1V0.CreateBlock (completion);
			BlockLiteral *completion_block_ptr = &completion_block;
			try {
				Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("confirmOpenProject:completion:"), intent__handle__, (IntPtr) completion_block_ptr);
			} finally {
				completion_block.Dispose ();
			}
		}
	}

	/// <summary>
	/// Base class for managed handlers: a subclass overrides the three exported methods and the
	/// runtime registers it under the given native name. IsDirectBinding is always false here, so
	/// init goes to the native superclass through SuperHandle.
	/// </summary>
	[Protocol]
	[Register ("ApiDefinition__GalraNo_OpenProjectIntentHandling", false)]
	[Model]
	public unsafe abstract class OpenProjectIntentHandling : NSObject, IOpenProjectIntentHandling {
		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Export("init")]
		protected OpenProjectIntentHandling () : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = false;
			InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (SuperHandle, Selector.GetHandle ("init")), "init");
		}

		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected OpenProjectIntentHandling (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = false;
		}

		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal OpenProjectIntentHandling (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = false;
		}

		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("confirmOpenProject:completion:")]
		public virtual void ConfirmOpenProject (OpenProjectIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V0))] Action<OpenProjectIntentResponse> completion)
		{
			// Each base body throws, so an override must not call base; overriding is how a
			// handler supplies its answer through the completion delegate.
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("handleOpenProject:completion:")]
		public virtual void HandleOpenProject (OpenProjectIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V0))] Action<OpenProjectIntentResponse> completion)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("resolveProjectNameForOpenProject:withCompletion:")]
		public virtual void ResolveProjectNameForOpenProject (OpenProjectIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V1))] Action<INStringResolutionResult> completion)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}
	}

	/// <summary>
	/// Wraps a native object known only by its conformance, forwarding each protocol call as a
	/// message on its handle. The constructor is preserved so the runtime can build this wrapper
	/// when such an object reaches managed code.
	/// </summary>
	internal sealed unsafe class OpenProjectIntentHandlingWrapper : BaseWrapper, IOpenProjectIntentHandling {
		[Preserve (Conditional = true)]
		public OpenProjectIntentHandlingWrapper (NativeHandle handle, bool owns) : base (handle, owns)
		{
		}

		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("handleOpenProject:completion:")]
		public void HandleOpenProject (OpenProjectIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V0))] Action<OpenProjectIntentResponse> completion) {
			IntPtr intent__handle__ = intent.GetNonNullHandle (nameof(intent));

			if (completion == null)
				ThrowHelper.ThrowArgumentNullException (nameof (completion));
			// Same block pattern as ConfirmOpenProject: the stack block lives only for this send
			// and is disposed in the finally.
			BlockLiteral completion_block = Trampolines.SDActionArity1V0.CreateBlock (completion);
			BlockLiteral *completion_block_ptr = &completion_block;
			try {
				Messaging.void_objc_msgSend_NativeHandle_NativeHandle (Handle, Selector.GetHandle ("handleOpenProject:completion:"), intent__handle__, (IntPtr) completion_block_ptr);
			} finally {
				completion_block.Dispose ();
			}
		}

		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("resolveProjectNameForOpenProject:withCompletion:")]
		public void ResolveProjectNameForOpenProject (OpenProjectIntent intent, [BlockProxy (typeof (Trampolines.NIDActionArity1V1))] Action<INStringResolutionResult> completion) {
			IntPtr intent__handle__ = intent.GetNonNullHandle (nameof(intent));

			if (completion == null)
				ThrowHelper.ThrowArgumentNullException (nameof (completion));
			// Uses a different trampoline because this completion takes an
			// INStringResolutionResult instead of an OpenProjectIntentResponse.
			BlockLiteral completion_block = Trampolines.SDActionArity1V1.CreateBlock (completion);
			BlockLiteral *completion_block_ptr = &completion_block;
			try {
				Messaging.void_objc_msgSend_NativeHandle_NativeHandle (Handle, Selector.GetHandle ("resolveProjectNameForOpenProject:withCompletion:"), intent__handle__, (IntPtr) completion_block_ptr);
			} finally {
				completion_block.Dispose ();
			}
		}
	}
}
