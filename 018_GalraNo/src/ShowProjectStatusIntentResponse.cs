/*
 * Wraps the native response object for the show-project-status intent, so managed code can create
 * one, read its result code, and get or set its value string. Each member sends an Objective-C
 * message using a selector handle that is looked up once in the static fields at the end.
 * IsDirectBinding decides whether the message goes straight to the object or to its superclass. A
 * response comes either from the code-and-activity constructor or from the static success factory,
 * which also fills in the value string.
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
	[Register (@"ShowProjectStatusIntentResponse", true)]
	public class ShowProjectStatusIntentResponse : INIntentResponse
	{
		const string selCode = "code";
		const string selInitWithCode_UserActivity_ = "initWithCode:userActivity:";
		const string selSetValueStringCombinations_ = "setValueStringCombinations:";
		const string selSuccessIntentResponseWithValueStringCombinations_ = "successIntentResponseWithValueStringCombinations:";
		const string selValueStringCombinations = "valueStringCombinations";

		/// <summary>
		/// Tells the runtime which native class this managed type stands for. The pointer is looked
		/// up by name once, in the static field at the end.
		/// </summary>
		public override IntPtr ClassHandle {
			get {
				return class_ptr;
			}
		}

		// -(instancetype _Nonnull)initWithCoder:(NSCoder * _Nonnull)coder __attribute__((objc_designated_initializer));
		[EditorBrowsable (EditorBrowsableState.Never)]
		[Export ("initWithCoder:")]
		public ShowProjectStatusIntentResponse (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			// True only when the instance's type is in the same assembly as this binding, which
			// means it is not a user subclass. A subclass instead sends initWithCoder: to its
			// superclass, so its own overrides are not re-entered.
			IsDirectBinding = (GetType ().Assembly == Messaging.this_assembly);
		    if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}

		[EditorBrowsable (EditorBrowsableState.Never)]
		protected ShowProjectStatusIntentResponse (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		[EditorBrowsable (EditorBrowsableState.Never)]
		protected internal ShowProjectStatusIntentResponse (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		// -(instancetype _Nonnull)initWithCode:(ShowProjectStatusIntentResponseCode)code userActivity:(NSUserActivity * _Nullable)userActivity __attribute__((objc_designated_initializer));
		[Export ("initWithCode:userActivity:")]
		public ShowProjectStatusIntentResponse (ShowProjectStatusIntentResponseCode code, NSUserActivity userActivity) : base (NSObjectFlag.Empty)
		{
			// A null activity is sent as a nil pointer, which the native declaration above marks
			// as allowed.
			IntPtr native_userActivity = userActivity == null ? IntPtr.Zero : userActivity.Handle;
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
	        if (IsDirectBinding) {
				// The enum is widened to long and then to a pointer-sized argument. For example,
				// Success (4) is passed as the pointer value 4.
				InitializeHandle (Messaging.IntPtr_objc_msgSend_IntPtr_IntPtr (this.Handle, selInitWithCode_UserActivity_Handle, (IntPtr) ((long) code), native_userActivity), "initWithCode:userActivity:");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper_IntPtr_IntPtr (this.SuperHandle, selInitWithCode_UserActivity_Handle, (IntPtr) ((long) code), native_userActivity), "initWithCode:userActivity:");
			}
		}

		// +(ShowProjectStatusIntentResponse * _Nonnull)successIntentResponseWithValueStringCombinations:(NSString * _Nonnull)valueStringCombinations;
		[Export ("successIntentResponseWithValueStringCombinations:")]
		public static ShowProjectStatusIntentResponse SuccessIntentResponseWithValueStringCombinations (string valueStringCombinations)
		{
			// Checked here because the native factory declares its string parameter as non-null.
			if (valueStringCombinations == null)
				throw new ArgumentNullException ("valueStringCombinations");
			// The native string only has to live while the message runs. It is released after the
			// result has been wrapped as a managed object.
			var nsvalueStringCombinations = CFString.CreateNative (valueStringCombinations);
			var ret = Runtime.GetNSObject<ShowProjectStatusIntentResponse> (Messaging.IntPtr_objc_msgSend_IntPtr (class_ptr, selSuccessIntentResponseWithValueStringCombinations_Handle, nsvalueStringCombinations));
			CFString.ReleaseNative (nsvalueStringCombinations);
			return ret;
		}

		public virtual ShowProjectStatusIntentResponseCode Code {
			[Export ("code")]
			get {
				ShowProjectStatusIntentResponseCode ret;
				if (IsDirectBinding) {
					// The code comes back as a pointer-sized value and is narrowed through long
					// back to the enum, which reverses the constructor's cast.
					ret = (ShowProjectStatusIntentResponseCode) (long) Messaging.IntPtr_objc_msgSend (this.Handle, selCodeHandle);
				} else {
					ret = (ShowProjectStatusIntentResponseCode) (long) Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selCodeHandle);
				}
				return ret;
			}
		}

		// @property (copy, nonatomic) NSString * _Nullable valueStringCombinations;
		public virtual string ValueStringCombinations {
			[Export ("valueStringCombinations")]
			get {
				if (IsDirectBinding) {
					return CFString.FromHandle (Messaging.IntPtr_objc_msgSend (this.Handle, selValueStringCombinationsHandle));
				} else {
					return CFString.FromHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selValueStringCombinationsHandle));
				}
			}
			[Export ("setValueStringCombinations:")]
			set {
				// A temporary native string is created for the call and released afterwards. The
				// property is declared copy, so the native object keeps its own value.
				var nsvalueStringCombinations = CFString.CreateNative (value);
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetValueStringCombinations_Handle, nsvalueStringCombinations);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetValueStringCombinations_Handle, nsvalueStringCombinations);
				}
				CFString.ReleaseNative (nsvalueStringCombinations);
			}
		}
		
		/// <summary>
		/// These selector handles are resolved once per process and reused by every message send
		/// above.
		/// </summary>
		static readonly IntPtr selCodeHandle = Selector.GetHandle ("code");

		static readonly IntPtr selInitWithCode_UserActivity_Handle = Selector.GetHandle ("initWithCode:userActivity:");

		static readonly IntPtr selSetValueStringCombinations_Handle = Selector.GetHandle ("setValueStringCombinations:");

		static readonly IntPtr selSuccessIntentResponseWithValueStringCombinations_Handle = Selector.GetHandle ("successIntentResponseWithValueStringCombinations:");

		static readonly IntPtr selValueStringCombinationsHandle = Selector.GetHandle ("valueStringCombinations");

		static readonly IntPtr class_ptr = Class.GetHandle ("ShowProjectStatusIntentResponse");
	}
}
