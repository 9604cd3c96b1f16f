/*
 * Binds a native Objective-C analytics library to managed code. Static methods on MSAnalytics send
 * class messages that turn analytics on or off, track named events with optional string properties
 * and install a delegate. MSEventLog, MSPageLog and their base MSLogWithProperties expose the
 * native log objects' name, id and property dictionary as managed properties. Native calls go
 * through a selector handle and one of the Messaging entry points bound to objc_msgSend or
 * objc_msgSendSuper. Instance members pick between those two by IsDirectBinding, which each
 * constructor sets before any message is sent. MSAnalyticsDelegate is the managed callback base: a
 * subclass overrides its exported methods, and its handle is what SetDelegate hands to the native
 * side.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Foundation;
using Microsoft.AppCenter;
using ObjCRuntime;
using Microsoft.AppCenter.Analytics.MacOS.Bindings;
using System.Diagnostics.CodeAnalysis;
namespace Microsoft.AppCenter.Analytics.MacOS.Bindings {
    /// <summary>
    /// Marker interface implemented by both the managed delegate class and its wrapper, so either
    /// can be treated as the same delegate type.
    /// </summary>
    internal interface IMSAnalyticsDelegate {
    }
    /// <summary>
    /// The false second Register argument marks this as a class defined from managed code rather
    /// than a wrapper over an existing native class, so the exported selectors below are answered
    /// by managed overrides.
    /// </summary>
    [Register ("MSAnalyticsDelegate", false)]
    [Model]
    [Protocol]
    public unsafe class MSAnalyticsDelegate : NSObject, INativeObject, IDisposable, IMSAnalyticsDelegate {
        [EditorBrowsable (EditorBrowsableState.Advanced)]
        [Export ("init")]
        public MSAnalyticsDelegate () : base (NSObjectFlag.Empty) {
            // IsDirectBinding is fixed to false for every instance here, including subclasses, so
            // all native messages from this class take the objc_msgSendSuper path.
            IsDirectBinding = false;
            // Sends init to the native superclass through SuperHandle and stores the returned
            // native object as this instance's handle; without this the managed object would have
            // no native counterpart to pass to SetDelegate.
            InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
        }

        [EditorBrowsable (EditorBrowsableState.Advanced)]
        protected MSAnalyticsDelegate (NSObjectFlag t) : base (t) {
            IsDirectBinding = false;
        }

        [EditorBrowsable (EditorBrowsableState.Advanced)]
        protected internal MSAnalyticsDelegate (IntPtr handle) : base (handle) {
            IsDirectBinding = false;
        }

        [Export ("analytics:didFailSendingEventLog:withError:")]
        public virtual void DidFailSendingEventLog (MSAnalytics analytics, MSEventLog eventLog, NSError error) {
            // Calling the base implementation throws, so an override must not call base; the
            // exported selector is meant to be answered only by subclass code.
            throw new Foundation.You_Should_Not_Call_base_In_This_Method ();
        }

        [Export ("analytics:didSucceedSendingEventLog:")]
        public virtual void DidSucceedSendingEventLog (MSAnalytics analytics, MSEventLog eventLog) {
            // Same rule as the failure callback: overrides must not call base.
            throw new Foundation.You_Should_Not_Call_base_In_This_Method ();
        }

        [Export ("analytics:willSendEventLog:")]
        public virtual void WillSendEventLog (MSAnalytics analytics, MSEventLog eventLog) {
            // Same rule: an override that calls base throws instead of returning.
            throw new Foundation.You_Should_Not_Call_base_In_This_Method ();
        }
    }

    /// <summary>
    /// Wraps a native handle as IMSAnalyticsDelegate without a managed subclass, forwarding the
    /// owns flag unchanged to BaseWrapper.
    /// </summary>
    internal sealed class MSAnalyticsDelegateWrapper : BaseWrapper, IMSAnalyticsDelegate, INativeObject, IDisposable {
        public MSAnalyticsDelegateWrapper (IntPtr handle, bool owns) : base (handle, owns) {
        }
    }
    [Register ("MSAnalytics", true)]
    public unsafe class MSAnalytics : NSObject {
        /// <summary>
        /// Native class handle looked up by name once at type initialization; it is the receiver
        /// for every static class message below and the value returned as ClassHandle.
        /// </summary>
        static readonly IntPtr class_ptr = Class.GetHandle ("MSAnalytics");
        /// <summary>
        /// Selector handles are resolved once and reused on each call instead of looking the name
        /// up every time.
        /// </summary>
        static readonly IntPtr selIsEnabledHandle = Selector.GetHandle ("isEnabled");
        static readonly IntPtr selSetDelegate_Handle = Selector.GetHandle ("setDelegate:");
        static readonly IntPtr selSetEnabled_Handle = Selector.GetHandle ("setEnabled:");
        static readonly IntPtr selTrackEvent_Handle = Selector.GetHandle ("trackEvent:");
        static readonly IntPtr selTrackEvent_WithProperties_Handle = Selector.GetHandle ("trackEvent:withProperties:");
        public override IntPtr ClassHandle {
            get {
                return class_ptr;
            }
        }

        [EditorBrowsable (EditorBrowsableState.Advanced)]
        [Export ("init")]
        public MSAnalytics () : base (NSObjectFlag.Empty) {
            // Direct binding is true only when the runtime type is declared in the same assembly
            // as Messaging. For example, new MSAnalytics() gets true and sends init to Handle with
            // objc_msgSend, while a subclass declared in an application assembly gets false and
            // sends init through objc_msgSendSuper, so the native superclass implementation runs
            // rather than a managed override.
            IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
            if (IsDirectBinding) {
                InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
            } else {
                InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
            }
        }

        [EditorBrowsable (EditorBrowsableState.Advanced)]
        protected MSAnalytics (NSObjectFlag t) : base (t) {
            // This constructor sends no init; it only records the dispatch mode for later
            // messages.
            IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
        }

        [EditorBrowsable (EditorBrowsableState.Advanced)]
        protected internal MSAnalytics (IntPtr handle) : base (handle) {
            IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
        }

        /// <summary>Gets a value that indicates whether analytics is enabled.</summary>
        [Export ("isEnabled")]
        public static bool IsEnabled () {
            // A class message with no instance involved; the native boolean result is returned as
            // is.
            return ApiDefinition.Messaging.bool_objc_msgSend (class_ptr, selIsEnabledHandle);
        }

        /// <summary>Sets the delegate.</summary>
        /// <remarks>
        /// <para>This method sets an object to receive callbacks from <c>MSAnalytics</c>.</para>
        /// </remarks>
        [Export ("setDelegate:")]
        public static void SetDelegate (MSAnalyticsDelegate analyticsDelegate) {
            // A null delegate is sent as a nil handle rather than raising an exception.
            ApiDefinition.Messaging.void_objc_msgSend_IntPtr (class_ptr, selSetDelegate_Handle, analyticsDelegate == null ? IntPtr.Zero : analyticsDelegate.Handle);
        }

        /// <summary>Enables or disables analytics.</summary>
        [Export ("setEnabled:")]
        public static void SetEnabled (bool isEnabled) {
            // Sent to the class object, so the setting is not tied to any MSAnalytics instance.
            ApiDefinition.Messaging.void_objc_msgSend_bool (class_ptr, selSetEnabled_Handle, isEnabled);
        }

        /// <summary>Sends an event.</summary>
        /// <remarks>
        /// <para>Sends an event for this App Center app with the given event name.</para>
        /// </remarks>
        [Export ("trackEvent:")]
        public static void TrackEvent (string eventName) {
            // The event name is copied into a temporary native string that lives only for the
            // duration of the message; the release after the send balances this creation.
            IntPtr nsstr_eventName = NSString.CreateNative (eventName);
            ApiDefinition.Messaging.void_objc_msgSend_IntPtr (class_ptr, selTrackEvent_Handle, nsstr_eventName);
            NSString.ReleaseNative (nsstr_eventName);
        }

        /// <summary>Tracks a log with the given name and with the given properties.</summary>
        [Export ("trackEvent:withProperties:")]
        public static void TrackEvent (string eventName, NSDictionary properties) {
            // Same temporary-string handling as the single-argument overload.
            IntPtr nsstr_eventName = NSString.CreateNative (eventName);
            // A null dictionary is sent as nil while the event name is still sent; the
            // dictionary's own handle is not released here because the managed NSDictionary keeps
            // ownership of it.
            ApiDefinition.Messaging.void_objc_msgSend_IntPtr_IntPtr (class_ptr, selTrackEvent_WithProperties_Handle, nsstr_eventName, properties == null ? IntPtr.Zero : properties.Handle);
            NSString.ReleaseNative (nsstr_eventName);
        }
    }
    [Register ("MSEventLog", true)]
    public unsafe class MSEventLog : MSLogWithProperties {
        /// <summary>
        /// Same static-handle pattern as MSAnalytics, with selectors for this class's own
        /// accessors.
        /// </summary>
        static readonly IntPtr class_ptr = Class.GetHandle ("MSEventLog");
        static readonly IntPtr selEventIdHandle = Selector.GetHandle ("eventId");
        static readonly IntPtr selNameHandle = Selector.GetHandle ("name");
        static readonly IntPtr selPropertiesHandle = Selector.GetHandle ("properties");
        static readonly IntPtr selSetEventId_Handle = Selector.GetHandle ("setEventId:");
        static readonly IntPtr selSetName_Handle = Selector.GetHandle ("setName:");
        static readonly IntPtr selSetProperties_Handle = Selector.GetHandle ("setProperties:");
        public override IntPtr ClassHandle {
            get {
                return class_ptr;
            }
        }

        [EditorBrowsable (EditorBrowsableState.Advanced)]
        [Export ("init")]
        public MSEventLog () : base (NSObjectFlag.Empty) {
            // Same assembly test as in MSAnalytics, so a user subclass routes its accessors
            // through objc_msgSendSuper.
            IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
            if (IsDirectBinding) {
                InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
            } else {
                InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
            }
        }

        [EditorBrowsable (EditorBrowsableState.Advanced)]
        protected MSEventLog (NSObjectFlag t) : base (t) {
            IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
        }

        [EditorBrowsable (EditorBrowsableState.Advanced)]
        protected internal MSEventLog (IntPtr handle) : base (handle) {
            IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
        }

        public virtual string EventId {
            [Export ("eventId")]
            get {
                // Direct instances message Handle; subclass instances message SuperHandle so the
                // native getter runs, then the returned NSString handle is converted to a managed
                // string.
                if (IsDirectBinding) {
                    return NSString.FromHandle (ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, selEventIdHandle));
                } else {
                    return NSString.FromHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selEventIdHandle));
                }
            }
            [Export ("setEventId:")]
            set {
                // Null is rejected before a native string is created, so an exception here leaves
                // nothing to release.
                if (value == null)
                    throw new ArgumentNullException ("value");
                // Temporary native copy of the value, released right after whichever send path
                // runs.
                IntPtr nsstr_value = NSString.CreateNative (value);
                if (IsDirectBinding) {
                    ApiDefinition.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetEventId_Handle, nsstr_value);
                } else {
                    ApiDefinition.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetEventId_Handle, nsstr_value);
                }
                NSString.ReleaseNative (nsstr_value);
            }
        }

        public virtual string Name {
            [Export ("name")]
            get {
                if (IsDirectBinding) {
                    return NSString.FromHandle (ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, selNameHandle));
                } else {
                    return NSString.FromHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selNameHandle));
                }
            }
            [Export ("setName:")]
            set {
                // Same null rule and temporary-string lifetime as the EventId setter.
                if (value == null)
                    throw new ArgumentNullException ("value");
                IntPtr nsstr_value = NSString.CreateNative (value);
                if (IsDirectBinding) {
                    ApiDefinition.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetName_Handle, nsstr_value);
                } else {
                    ApiDefinition.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetName_Handle, nsstr_value);
                }
                NSString.ReleaseNative (nsstr_value);
            }
        }

        /// <summary>
        /// Declared new, so it hides rather than overrides the base property. Through an
        /// MSLogWithProperties reference the base property is used instead, but it sends the same
        /// "properties" and "setProperties:" selectors to the same native object, so only a managed
        /// override of this member is skipped.
        /// </summary>
        public new virtual NSDictionary<NSString, NSString> Properties {
            [Export ("properties")]
            get {
                NSDictionary<NSString, NSString> ret;
                if (IsDirectBinding) {
                    // The returned native handle is wrapped in a managed dictionary of string keys
                    // and string values.
                    ret = ObjCRuntime.Runtime.GetNSObject<NSDictionary<NSString, NSString>> (ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, selPropertiesHandle));
                } else {
                    ret = ObjCRuntime.Runtime.GetNSObject<NSDictionary<NSString, NSString>> (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selPropertiesHandle));
                }
                return ret;
            }
            [Export ("setProperties:")]
            set {
                // A null dictionary is rejected; unlike the string setters, the dictionary's
                // existing handle is passed directly, so there is no temporary to release.
                if (value == null)
                    throw new ArgumentNullException ("value");
                if (IsDirectBinding) {
                    ApiDefinition.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetProperties_Handle, value.Handle);
                } else {
                    ApiDefinition.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetProperties_Handle, value.Handle);
                }
            }
        }
    }
    /// <summary>
    /// Common base for log types that carry a string-to-string property dictionary; both MSEventLog
    /// and MSPageLog derive from it.
    /// </summary>
    [Register ("MSLogWithProperties", true)]
    public unsafe class MSLogWithProperties : NSObject {
        static readonly IntPtr class_ptr = Class.GetHandle ("MSLogWithProperties");
        static readonly IntPtr selPropertiesHandle = Selector.GetHandle ("properties");
        static readonly IntPtr selSetProperties_Handle = Selector.GetHandle ("setProperties:");
        public override IntPtr ClassHandle {
            get {
                return class_ptr;
            }
        }

        [EditorBrowsable (EditorBrowsableState.Advanced)]
        [Export ("init")]
        public MSLogWithProperties () : base (NSObjectFlag.Empty) {
            // Same dispatch-mode test as the other bound classes, applied here to the base log
            // type.
            IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
            if (IsDirectBinding) {
                InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
            } else {
                InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
            }
        }

        [EditorBrowsable (EditorBrowsableState.Advanced)]
        protected MSLogWithProperties (NSObjectFlag t) : base (t) {
            IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
        }

        [EditorBrowsable (EditorBrowsableState.Advanced)]
        protected internal MSLogWithProperties (IntPtr handle) : base (handle) {
            IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
        }

        /// <summary>
        /// Virtual base accessor pair; derived log classes hide it with their own declaration bound
        /// to the same selectors.
        /// </summary>
        public virtual NSDictionary<NSString, NSString> Properties {
            [Export ("properties")]
            get {
                NSDictionary<NSString, NSString> ret;
                if (IsDirectBinding) {
                    ret = ObjCRuntime.Runtime.GetNSObject<NSDictionary<NSString, NSString>> (ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, selPropertiesHandle));
                } else {
                    ret = ObjCRuntime.Runtime.GetNSObject<NSDictionary<NSString, NSString>> (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selPropertiesHandle));
                }
                return ret;
            }
            [Export ("setProperties:")]
            set {
                // Null is refused before any native message is sent.
                if (value == null)
                    throw new ArgumentNullException ("value");
                if (IsDirectBinding) {
                    ApiDefinition.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetProperties_Handle, value.Handle);
                } else {
                    ApiDefinition.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetProperties_Handle, value.Handle);
                }
            }
        }
    }
    /// <summary>
    /// Follows the MSEventLog pattern with a name and properties but no event id.
    /// </summary>
    [Register ("MSPageLog", true)]
    public unsafe class MSPageLog : MSLogWithProperties {
        static readonly IntPtr class_ptr = Class.GetHandle ("MSPageLog");
        static readonly IntPtr selNameHandle = Selector.GetHandle ("name");
        static readonly IntPtr selPropertiesHandle = Selector.GetHandle ("properties");
        static readonly IntPtr selSetName_Handle = Selector.GetHandle ("setName:");
        static readonly IntPtr selSetProperties_Handle = Selector.GetHandle ("setProperties:");
        public override IntPtr ClassHandle {
            get {
                return class_ptr;
            }
        }

        [EditorBrowsable (EditorBrowsableState.Advanced)]
        [Export ("init")]
        public MSPageLog () : base (NSObjectFlag.Empty) {
            // Direct binding holds only for instances whose runtime type is this binding type's
            // own assembly.
            IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
            if (IsDirectBinding) {
                InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
            } else {
                InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
            }
        }

        [EditorBrowsable (EditorBrowsableState.Advanced)]
        protected MSPageLog (NSObjectFlag t) : base (t) {
            IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
        }

        [EditorBrowsable (EditorBrowsableState.Advanced)]
        protected internal MSPageLog (IntPtr handle) : base (handle) {
            IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
        }

        /// <summary>
        /// Same getter and setter dispatch as MSEventLog.Name, with a null check before any native
        /// string is created.
        /// </summary>
        public virtual string Name {
            [Export ("name")]
            get {
                if (IsDirectBinding) {
                    return NSString.FromHandle (ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, selNameHandle));
                } else {
                    return NSString.FromHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selNameHandle));
                }
            }
            [Export ("setName:")]
            set {
                if (value == null)
                    throw new ArgumentNullException ("value");
                IntPtr nsstr_value = NSString.CreateNative (value);
                if (IsDirectBinding) {
                    ApiDefinition.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetName_Handle, nsstr_value);
                } else {
                    ApiDefinition.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetName_Handle, nsstr_value);
                }
                NSString.ReleaseNative (nsstr_value);
            }
        }

        /// <summary>
        /// Hides the inherited property in the same way as MSEventLog.Properties, sending the same
        /// two selectors.
        /// </summary>
        public new virtual NSDictionary<NSString, NSString> Properties {
            [Export ("properties")]
            get {
                NSDictionary<NSString, NSString> ret;
                if (IsDirectBinding) {
                    ret = ObjCRuntime.Runtime.GetNSObject<NSDictionary<NSString, NSString>> (ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, selPropertiesHandle));
                } else {
                    ret = ObjCRuntime.Runtime.GetNSObject<NSDictionary<NSString, NSString>> (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selPropertiesHandle));
                }
                return ret;
            }
            [Export ("setProperties:")]
            set {
                if (value == null)
                    throw new ArgumentNullException ("value");
                if (IsDirectBinding) {
                    ApiDefinition.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetProperties_Handle, value.Handle);
                } else {
                    ApiDefinition.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetProperties_Handle, value.Handle);
                }
            }
        }
    }
}
namespace ApiDefinition {
    internal partial class Messaging {
        /// <summary>
        /// Each extern is a typed view of the same runtime entry point; the managed parameter and
        /// return types must match the native method's signature because objc_msgSend performs no
        /// conversion of its own.
        /// </summary>
        [DllImport ("/usr/lib/libobjc.dylib", EntryPoint = "objc_msgSend")]
        public extern static IntPtr IntPtr_objc_msgSend (IntPtr receiever, IntPtr selector);
        /// <summary>
        /// The receiver here is a SuperHandle rather than an object handle, which makes the runtime
        /// start the method lookup at the superclass.
        /// </summary>
        [DllImport ("/usr/lib/libobjc.dylib", EntryPoint = "objc_msgSendSuper")]
        public extern static IntPtr IntPtr_objc_msgSendSuper (IntPtr receiever, IntPtr selector);
        /// <summary>
        /// Used only for the setEnabled: class message with a single boolean argument.
        /// </summary>
        [DllImport ("/usr/lib/libobjc.dylib", EntryPoint = "objc_msgSend")]
        public extern static void void_objc_msgSend_bool (IntPtr receiver, IntPtr selector, bool arg1);
        /// <summary>
        /// Used for the isEnabled class message, whose native result is read as a boolean.
        /// </summary>
        [DllImport ("/usr/lib/libobjc.dylib", EntryPoint = "objc_msgSend")]
        public extern static bool bool_objc_msgSend (IntPtr receiver, IntPtr selector);
        /// <summary>
        /// Shared by every single-object-argument message, both static class messages and instance
        /// setters.
        /// </summary>
        [DllImport ("/usr/lib/libobjc.dylib", EntryPoint = "objc_msgSend")]
        public extern static void void_objc_msgSend_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1);
        [DllImport ("/usr/lib/libobjc.dylib", EntryPoint = "objc_msgSendSuper")]
        public extern static void void_objc_msgSendSuper_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1);
        /// <summary>
        /// Two-object-argument form, used for trackEvent:withProperties: with a possibly nil second
        /// argument.
        /// </summary>
        [DllImport ("/usr/lib/libobjc.dylib", EntryPoint = "objc_msgSend")]
        public extern static void void_objc_msgSend_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2);
        /// <summary>
        /// The assembly that every constructor above compares against to decide whether an instance
        /// is directly bound.
        /// </summary>
        internal static System.Reflection.Assembly this_assembly = typeof (Messaging).Assembly;
    }
}
