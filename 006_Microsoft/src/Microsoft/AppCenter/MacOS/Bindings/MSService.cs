/*
 * Binds the Objective-C MSService protocol to .NET. MSService is a model class that managed code
 * derives from to implement the protocol, and MSServiceWrapper wraps an existing native object
 * through a raw handle and an ownership flag. Every MSService constructor sets IsDirectBinding to
 * false, so its init goes to the superclass.
 */
using System;
using System.ComponentModel;
using Foundation;
using ObjCRuntime;

namespace Microsoft.AppCenter.MacOS.Bindings
{
  internal sealed class MSServiceWrapper : BaseWrapper, IMSService
  {
    public MSServiceWrapper(IntPtr handle, bool owns) : base(handle, owns)
    {
    }
  }

  [Protocol]
  [Register("MSService", false)]
  [Model]
  public class MSService : NSObject, IMSService
  {
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [Export("init")]
    public MSService() : base(NSObjectFlag.Empty)
    {
      IsDirectBinding = false;
      // With IsDirectBinding false, init is sent through SuperHandle, and the pointer it returns
      // becomes this object's handle.
      InitializeHandle(ApiDefinition.Messaging.IntPtr_objc_msgSendSuper(SuperHandle, Selector.GetHandle("init")), "init");
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    protected MSService(NSObjectFlag t) : base(t)
    {
      IsDirectBinding = false;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    protected internal MSService(IntPtr handle) : base(handle)
    {
      IsDirectBinding = false;
    }

    [Export("isEnabled")]
    public static bool GetEnabled() { throw new You_Should_Not_Call_base_In_This_Method(); }

    [Export("setEnabled:")]
    public static void SetEnabled(bool val) { throw new You_Should_Not_Call_base_In_This_Method(); }
  }
}
