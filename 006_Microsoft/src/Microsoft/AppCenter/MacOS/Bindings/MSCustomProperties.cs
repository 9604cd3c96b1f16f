/*
 * Wraps the native MSCustomProperties Objective-C class so managed code can set and clear typed
 * properties by key. Each setter turns the key, and a string value, into temporary native NSString
 * handles. It then sends the matching selector and releases the strings afterwards. Constructors
 * set IsDirectBinding. When it is false, every message goes to SuperHandle through
 * objc_msgSendSuper instead of to Handle. Selector handles and the class pointer are resolved
 * once, in static fields, and reused on every call.
 */
using System;
using System.ComponentModel;
using Foundation;
using ObjCRuntime;

namespace Microsoft.AppCenter.MacOS.Bindings
{
	[Register ("MSCustomProperties", true)]
	public class MSCustomProperties : NSObject {
		/// <summary>
		/// Each selector appears twice, as a const name and as a handle. Only the handle is sent,
		/// and it is looked up once when the type initializes.
		/// </summary>
		const string selClearPropertyForKey_ = "clearPropertyForKey:";
		static readonly IntPtr selClearPropertyForKey_Handle = Selector.GetHandle ("clearPropertyForKey:");

		const string selSetBool_ForKey_ = "setBool:forKey:";
		static readonly IntPtr selSetBool_ForKey_Handle = Selector.GetHandle ("setBool:forKey:");

		const string selSetDate_ForKey_ = "setDate:forKey:";
		static readonly IntPtr selSetDate_ForKey_Handle = Selector.GetHandle ("setDate:forKey:");

		const string selSetNumber_ForKey_ = "setNumber:forKey:";
		static readonly IntPtr selSetNumber_ForKey_Handle = Selector.GetHandle ("setNumber:forKey:");

		const string selSetString_ForKey_ = "setString:forKey:";
		static readonly IntPtr selSetString_ForKey_Handle = Selector.GetHandle ("setString:forKey:");
		/// <summary>
		/// Reports the native class resolved by name in class_ptr at the end of the class.
		/// </summary>
		public override IntPtr ClassHandle { get { return class_ptr; } }

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public MSCustomProperties ()
			: base (NSObjectFlag.Empty)
		{
			// This is true only when the runtime type comes from the same assembly as
			// Messaging.this_assembly. A subclass from another assembly gets false, so its calls
			// use SuperHandle.
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				// The result of sending init becomes this object's native handle.
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, global::ObjCRuntime.Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("init")), "init");
			}
		}

		/// <summary>
		/// Unlike the parameterless constructor, this one sends no init message. It only records
		/// the binding mode.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected MSCustomProperties (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}

		/// <summary>
		/// Wraps an existing native handle without sending init.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal MSCustomProperties (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}

		[Export ("clearPropertyForKey:")]
		public virtual void Clear (string key)
		{
			IntPtr native_key = NSString.CreateNative (key);
			if (IsDirectBinding) {
				global::ApiDefinition.Messaging.void_objc_msgSend_IntPtr (this.Handle, selClearPropertyForKey_Handle, native_key);
			} else {
				global::ApiDefinition.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selClearPropertyForKey_Handle, native_key);
			}
			// The key string lives only for the duration of the message send.
			NSString.ReleaseNative (native_key);
		}

		[Export ("setString:forKey:")]
		public virtual void Set (string value, string key)
		{
			// Both value and key are converted here. Unlike the NSNumber and NSDate overloads,
			// there is no null check on value.
			IntPtr native_value = NSString.CreateNative (value);
			IntPtr native_key = NSString.CreateNative (key);
			if (IsDirectBinding) {
				global::ApiDefinition.Messaging.void_objc_msgSend_IntPtr_IntPtr (this.Handle, selSetString_ForKey_Handle, native_value, native_key);
			} else {
				global::ApiDefinition.Messaging.void_objc_msgSendSuper_IntPtr_IntPtr (this.SuperHandle, selSetString_ForKey_Handle, native_value, native_key);
			}
			NSString.ReleaseNative (native_value);
			NSString.ReleaseNative (native_key);
		}

		[Export ("setNumber:forKey:")]
		public virtual void Set (NSNumber value, string key)
		{
			// The number's own Handle is passed as the argument, so null is rejected before any
			// native string is created.
			if (value is null)
				throw new ArgumentNullException ("value");
			IntPtr native_key = NSString.CreateNative (key);
			if (IsDirectBinding) {
				global::ApiDefinition.Messaging.void_objc_msgSend_IntPtr_IntPtr (this.Handle, selSetNumber_ForKey_Handle, value.Handle, native_key);
			} else {
				global::ApiDefinition.Messaging.void_objc_msgSendSuper_IntPtr_IntPtr (this.SuperHandle, selSetNumber_ForKey_Handle, value.Handle, native_key);
			}
			NSString.ReleaseNative (native_key);
		}

		[Export ("setBool:forKey:")]
		public virtual void Set (bool value, string key)
		{
			IntPtr native_key = NSString.CreateNative (key);
			if (IsDirectBinding) {
				// The bool travels as its own argument type, using the bool/IntPtr messaging
				// variant rather than two pointers.
				global::ApiDefinition.Messaging.void_objc_msgSend_bool_IntPtr (this.Handle, selSetBool_ForKey_Handle, value, native_key);
			} else {
				global::ApiDefinition.Messaging.void_objc_msgSendSuper_bool_IntPtr (this.SuperHandle, selSetBool_ForKey_Handle, value, native_key);
			}
			NSString.ReleaseNative (native_key);
		}

		[Export ("setDate:forKey:")]
		public virtual void Set (NSDate value, string key)
		{
			if (value is null)
				throw new ArgumentNullException ("value");
			IntPtr native_key = NSString.CreateNative (key);
			if (IsDirectBinding) {
				// The date shares the IntPtr/IntPtr path with NSNumber, since both are passed as
				// object handles. Only the selector differs.
				global::ApiDefinition.Messaging.void_objc_msgSend_IntPtr_IntPtr (this.Handle, selSetDate_ForKey_Handle, value.Handle, native_key);
			} else {
				global::ApiDefinition.Messaging.void_objc_msgSendSuper_IntPtr_IntPtr (this.SuperHandle, selSetDate_ForKey_Handle, value.Handle, native_key);
			}
			NSString.ReleaseNative (native_key);
		}

		static readonly IntPtr class_ptr = Class.GetHandle ("MSCustomProperties");
	}
}
