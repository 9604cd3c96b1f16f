/*
 * Binds the native ShowProjectStatusIntentResponse class, a subclass of INIntentResponse, to C#.
 * Each member sends one Objective-C message, choosing between the object's own handle and its
 * superclass handle by IsDirectBinding, which every constructor sets before any send. Strings
 * passed in cross as temporary native strings released after the send. The class handle and most
 * selector handles are looked up once into static fields and reused.
 */
using System;
using System.ComponentModel;
using ApiDefinition;
using CoreFoundation;
using Foundation;
using Intents;
using ObjCRuntime;

namespace GalraNo {
	// @interface ShowProjectStatusIntentResponse : INIntentResponse
	[Register ("ShowProjectStatusIntentResponse", true)]
	unsafe public class ShowProjectStatusIntentResponse : INIntentResponse {
		/// <summary>
		/// Selector names kept as constants; the handles actually sent are the static fields at the
		/// end of the class, built from the same literals.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selCodeX = "code";
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selInitWithCode_UserActivity_X = "initWithCode:userActivity:";
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selSetValueStringCombinations_X = "setValueStringCombinations:";
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selSuccessIntentResponseWithValueStringCombinations_X = "successIntentResponseWithValueStringCombinations:";
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		const string selValueStringCombinationsX = "valueStringCombinations";

		/// <summary>
		/// Looked up once by native class name; it serves both as ClassHandle and as the receiver
		/// of the static factory below.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static readonly NativeHandle class_ptr = Class.GetHandle ("ShowProjectStatusIntentResponse");

		public override NativeHandle ClassHandle => class_ptr;

		[DesignatedInitializer]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("initWithCoder:")]
		public ShowProjectStatusIntentResponse (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			// True only when the runtime type is declared in the same assembly as
			// Messaging.this_assembly, as this class is; a subclass from another assembly gets
			// false, and its sends go to the superclass so its own exported overrides are not
			// re-entered.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				// Sends to the superclass implementation so a subclass's override of
				// initWithCoder: is not called for its own initialization.
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected ShowProjectStatusIntentResponse (NSObjectFlag t) : base (t)
		{
			// Only decides the dispatch mode; creating the native object is left to the caller.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal ShowProjectStatusIntentResponse (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		// -(instancetype _Nonnull)initWithCode:(enum ShowProjectStatusIntentResponseCode)code userActivity:(NSUserActivity * _Nullable)userActivity __attribute__((objc_designated_initializer));
		[DesignatedInitializer]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("initWithCode:userActivity:")]
		public ShowProjectStatusIntentResponse (ShowProjectStatusIntentResponseCode code, NSUserActivity userActivity) : base (NSObjectFlag.Empty)
		{
			// GetHandle yields a zero handle for a null userActivity, which the nullable native
			// parameter accepts.
			var native_userActivity = userActivity.GetHandle ();
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				// The enum is widened to IntPtr to match the native integer argument.
				InitializeHandle (Messaging.IntPtr_objc_msgSend_IntPtr_NativeHandle (this.Handle, selInitWithCode_UserActivity_XHandle, (IntPtr) code, native_userActivity), "initWithCode:userActivity:");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper_IntPtr_NativeHandle (this.SuperHandle, selInitWithCode_UserActivity_XHandle, (IntPtr) code, native_userActivity), "initWithCode:userActivity:");
			}
		}

		// @property (readonly, assign, nonatomic) enum ShowProjectStatusIntentResponseCode code;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("code")]
		public virtual ShowProjectStatusIntentResponseCode Code {
			get {
				ShowProjectStatusIntentResponseCode ret;
				if (IsDirectBinding) {
					// The returned IntPtr goes through long before becoming the enum, the reverse
					// of the widening done in the constructor.
					ret = (ShowProjectStatusIntentResponseCode) (long) Messaging.IntPtr_objc_msgSend (this.Handle, selCodeXHandle);
				} else {
					ret = (ShowProjectStatusIntentResponseCode) (long) Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selCodeXHandle);
				}
				return ret;
			}
		}

		// @property (copy, nonatomic) NSString * _Nullable valueStringCombinations;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("valueStringCombinations")]
		public virtual string ValueStringCombinations {
			get {
				if (IsDirectBinding) {
					// CFString.FromHandle turns the native string into a managed string, and a
					// zero handle into null.
					return CFString.FromHandle (Messaging.NativeHandle_objc_msgSend (this.Handle, selValueStringCombinationsXHandle));
				} else {
					return CFString.FromHandle (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, selValueStringCombinationsXHandle));
				}
			}
			[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
			[Export ("setValueStringCombinations:")]
			set {
				// A null value becomes a zero handle, clearing the native property.
				var native_value = CFString.CreateNative (value);
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_NativeHandle (this.Handle, selSetValueStringCombinations_XHandle, native_value);
				} else {
					Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, selSetValueStringCombinations_XHandle, native_value);
				}
				// The temporary native string is released right after the send.
				CFString.ReleaseNative (native_value);
			}
		}

		// +(instancetype _Nonnull)successIntentResponseWithValueStringCombinations:(NSString * _Nonnull)valueStringCombinations;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("successIntentResponseWithValueStringCombinations:")]
		unsafe public static ShowProjectStatusIntentResponse SuccessIntentResponseWithValueStringCombinations (string valueStringCombinations)
		{
			// The native parameter is nonnull, so null is rejected here before any native string
			// is made.
			if (valueStringCombinations is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (valueStringCombinations));
			var native_valueStringCombinations = CFString.CreateNative (valueStringCombinations);
			// Sent to class_ptr because it is a class method; GetNSObject returns the managed
			// object for the returned handle, creating one if needed.
			var __ret = Runtime.GetNSObject<ShowProjectStatusIntentResponse> (Messaging.NativeHandle_objc_msgSend_NativeHandle (class_ptr, selSuccessIntentResponseWithValueStringCombinations_XHandle, native_valueStringCombinations));
			CFString.ReleaseNative (native_valueStringCombinations);
			return __ret;
		}
		/// <summary>
		/// Cached selector handles for the code, value, factory and initWithCode sends, so
		/// Selector.GetHandle runs once per name instead of once per send.
		/// </summary>
		static readonly NativeHandle selCodeXHandle = Selector.GetHandle ("code");
		static readonly NativeHandle selInitWithCode_UserActivity_XHandle = Selector.GetHandle ("initWithCode:userActivity:");
		static readonly NativeHandle selSetValueStringCombinations_XHandle = Selector.GetHandle ("setValueStringCombinations:");
		static readonly NativeHandle selSuccessIntentResponseWithValueStringCombinations_XHandle = Selector.GetHandle ("successIntentResponseWithValueStringCombinations:");
		static readonly NativeHandle selValueStringCombinationsXHandle = Selector.GetHandle ("valueStringCombinations");
	}
}
