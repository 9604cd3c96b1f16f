/*
 * Exposes the native MSWrapperLogger class and its class method MSWrapperLog:tag:level:, so
 * managed code can pass a message-producing delegate, a tag and a level to native logging. Its
 * constructors make the same choice between direct and superclass init as the other bindings.
 * MSWrapperLog turns the delegate into a stack block and the tag into a native string, sends them
 * to the class, then frees both.
 */
using System;
using System.ComponentModel;
using Foundation;
using ObjCRuntime;

namespace Microsoft.AppCenter.MacOS.Bindings
{
  [Register("MSWrapperLogger", true)]
  public class MSWrapperLogger : NSObject
  {
    private const string selMSWrapperLog_Tag_Level_ = "MSWrapperLog:tag:level:";

    public override IntPtr ClassHandle
    {
      get { return class_ptr; }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [Export("init")]
    public MSWrapperLogger() : base(NSObjectFlag.Empty)
    {
      IsDirectBinding = GetType().Assembly == ApiDefinition.Messaging.this_assembly;
      if (IsDirectBinding)
      {
        InitializeHandle(ApiDefinition.Messaging.IntPtr_objc_msgSend(Handle, Selector.GetHandle("init")), "init");
        return;
      }
      InitializeHandle(ApiDefinition.Messaging.IntPtr_objc_msgSendSuper(SuperHandle, Selector.GetHandle("init")), "init");
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    protected MSWrapperLogger(NSObjectFlag t) : base(t)
    {
      IsDirectBinding = GetType().Assembly == ApiDefinition.Messaging.this_assembly;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    protected internal MSWrapperLogger(IntPtr handle) : base(handle)
    {
      IsDirectBinding = GetType().Assembly == ApiDefinition.Messaging.this_assembly;
    }

    [Export("MSWrapperLog:tag:level:")]
    public static unsafe void MSWrapperLog([BlockProxy(typeof(Trampolines.NIDMSLogMessageProvider))] MSLogMessageProvider message, string tag, MSLogLevel level)
    {
      // Both null checks run before any native resource is created, so throwing here leaves
      // nothing to release.
      if (message == null)
      {
        throw new ArgumentNullException(nameof(message));
      }

      if (tag == null)
      {
        throw new ArgumentNullException(nameof(tag));
      }

      // The block lives on this method's stack, and only its address is passed, so it is valid
      // only until this method returns.
      BlockLiteral block = new BlockLiteral();
      BlockLiteral* block_ptr = &block;
      // The trampoline handler is bound to the delegate, so when native code invokes the block,
      // the call reaches message.
      block.SetupBlockUnsafe(Trampolines.SDMSLogMessageProvider.Handler, message);
      IntPtr nstag = NSString.CreateNative(tag);
      // This is sent to class_ptr rather than an instance because it is a class method, and level
      // is widened to ulong to match the message signature.
      ApiDefinition.Messaging.void_objc_msgSend_IntPtr_IntPtr_UInt64(class_ptr, selMSWrapperLog_Tag_Level_Handle, (IntPtr)block_ptr, nstag, (ulong)level);
      // The block and the native tag string are both released only after the send has returned.
      block_ptr->CleanupBlock();
      NSString.ReleaseNative(nstag);
    }

    /// <summary>
    /// The selector and class handles are resolved once, when the type initializes, and are reused
    /// on every call.
    /// </summary>
    private static readonly IntPtr selMSWrapperLog_Tag_Level_Handle = Selector.GetHandle("MSWrapperLog:tag:level:");
    private static readonly IntPtr class_ptr = Class.GetHandle("MSWrapperLogger");
  }
}
