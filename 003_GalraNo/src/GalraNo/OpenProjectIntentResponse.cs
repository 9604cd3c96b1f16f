/*
 * Binds the native response class for the open-project intent. A response is built from a result
 * code and an optional user activity, or decoded from an archive, and its code can be read back.
 * Each path checks whether the object is a plain instance of this binding or a managed subclass,
 * then messages either the object or its native superclass. Selector handles for the initializer
 * and the code getter are resolved once at type initialization and reused.
 */
using System;
using System.ComponentModel;
using Intents;
using Foundation;
using ObjCRuntime;
using CoreFoundation;
using CoreGraphics;
using ApiDefinition;

namespace GalraNo
{
	// @interface OpenProjectIntentResponse : INIntentResponse
	[Register("OpenProjectIntentResponse", true)]
	public class OpenProjectIntentResponse : INIntentResponse
	{
		/// <summary>
		/// Selector names kept as strings; the initializer also hands its name to InitializeHandle
		/// along with the returned handle.
		/// </summary>
		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selCodeX = "code";
		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selInitWithCode_UserActivity_X = "initWithCode:userActivity:";

		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static readonly NativeHandle class_ptr = Class.GetHandle("OpenProjectIntentResponse");

		public override NativeHandle ClassHandle { get { return class_ptr; } }

		// -(instancetype _Nonnull)initWithCode:(enum OpenProjectIntentResponseCode)code userActivity:(NSUserActivity * _Nullable)userActivity __attribute__((objc_designated_initializer));
		[DesignatedInitializer]
		[Export("initWithCode:userActivity:")]
		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public OpenProjectIntentResponse(OpenProjectIntentResponseCode code, NSUserActivity userActivity) : base(NSObjectFlag.Empty)
		{
			// GetHandle is used rather than Handle so a null userActivity passes as a nil handle,
			// which the native initializer declares nullable.
			NativeHandle userActivity_handle = userActivity.GetHandle ();

			IsDirectBinding = GetType().Assembly == Messaging.this_assembly;

			if (IsDirectBinding)
			{
				// The enum is widened to long and then to a native integer, the form the native
				// initializer takes; for example, a code whose value is 2 travels as the native
				// integer 2.
				InitializeHandle(Messaging.IntPtr_objc_msgSend_IntPtr_NativeHandle(this.Handle, (IntPtr)selInitWithCode_UserActivity_XHandle, (IntPtr)(long)code, userActivity_handle), selInitWithCode_UserActivity_X);
			}
			else
			{
				InitializeHandle(Messaging.IntPtr_objc_msgSendSuper_IntPtr_NativeHandle(this.SuperHandle, (IntPtr)selInitWithCode_UserActivity_XHandle, (IntPtr)(long)code, userActivity_handle), selInitWithCode_UserActivity_X);
			}
		}

		// -(instancetype _Nonnull)initWithCoder:(NSCoder * _Nonnull)coder __attribute__((objc_designated_initializer));
		[DesignatedInitializer]
		[Export("initWithCoder:")]
		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public OpenProjectIntentResponse(NSCoder coder) : base(NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType().Assembly == Messaging.this_assembly;

			if (IsDirectBinding)
			{
				// A null coder throws when its Handle is read, before any message is sent.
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
		protected OpenProjectIntentResponse(NSObjectFlag t) : base(t)
		{
			IsDirectBinding = GetType().Assembly == Messaging.this_assembly;
		}

		// Constructor used to create the managed representation from an existing native object reference
		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal OpenProjectIntentResponse(NativeHandle handle) : base(handle)
		{
			// Wraps an existing native response without sending any initializer.
			IsDirectBinding = GetType().Assembly == Messaging.this_assembly;
		}

		// @property (readonly, nonatomic) enum OpenProjectIntentResponseCode code;
		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual OpenProjectIntentResponseCode Code
		{
			[Export("code")]
			get
			{
				OpenProjectIntentResponseCode _ret;
				if (IsDirectBinding) {
					// The native integer returned by code is narrowed through long back to the
					// enum, mirroring the constructor's conversion, so a code of 2 passed in reads
					// back as 2.
					_ret = (OpenProjectIntentResponseCode)(long)Messaging.IntPtr_objc_msgSend(base.Handle, (IntPtr) selCodeXHandle);
				} else {
					_ret = (OpenProjectIntentResponseCode)(long)Messaging.IntPtr_objc_msgSendSuper(base.SuperHandle, (IntPtr) selCodeXHandle);
				}
				return _ret;
			}
		}
		/// <summary>
		/// Resolved once at type initialization. The constructor and Code reuse these handles,
		/// while initWithCoder: looks its selector up on each call.
		/// </summary>
		static readonly NativeHandle selCodeXHandle = (NativeHandle) Selector.GetHandle("code");
		static readonly NativeHandle selInitWithCode_UserActivity_XHandle = (NativeHandle) Selector.GetHandle("initWithCode:userActivity:");
	}
}
