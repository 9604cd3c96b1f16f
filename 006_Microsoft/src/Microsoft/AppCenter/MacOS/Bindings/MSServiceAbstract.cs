/*
 * Binds the native MSServiceAbstract class as a subclass of MSService so managed code can create
 * or wrap instances. Each constructor sets IsDirectBinding by comparing the runtime type's
 * assembly with the binding assembly. Exact instances send messages straight to the native object,
 * while subclasses from other assemblies use the superclass path.
 */
namespace Microsoft.AppCenter.MacOS.Bindings
{
  using System;
  using System.ComponentModel;
  using Foundation;
  using ObjCRuntime;

  [Register("MSServiceAbstract", true)]
  public class MSServiceAbstract : MSService
  {
    public override IntPtr ClassHandle
    {
      get { return class_ptr; }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [Export("init")]
    public MSServiceAbstract() : base(NSObjectFlag.Empty)
    {
      // For example, new MSServiceAbstract() gives true and sends init to Handle. A subclass
      // declared in another assembly gives false and sends init through SuperHandle.
      IsDirectBinding = GetType().Assembly == ApiDefinition.Messaging.this_assembly;
      if (IsDirectBinding)
      {
        InitializeHandle(ApiDefinition.Messaging.IntPtr_objc_msgSend(Handle, Selector.GetHandle("init")), "init");
        return;
      }
      InitializeHandle(ApiDefinition.Messaging.IntPtr_objc_msgSendSuper(SuperHandle, Selector.GetHandle("init")), "init");
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    protected MSServiceAbstract(NSObjectFlag t) : base(t)
    {
      IsDirectBinding = GetType().Assembly == ApiDefinition.Messaging.this_assembly;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    protected internal MSServiceAbstract(IntPtr handle) : base(handle)
    {
      IsDirectBinding = GetType().Assembly == ApiDefinition.Messaging.this_assembly;
    }

    /// <summary>
    /// The class is looked up by name once, and ClassHandle returns it for every instance.
    /// </summary>
    private static readonly IntPtr class_ptr = Class.GetHandle("MSServiceAbstract");
  }
}
