using AppKit;
using Foundation;
using ValdeTra.src.util;
using CoreGraphics;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
  [Register("TellMeControlButton")]
  public class TellMeControlButton : NSButton
  {
    #region Private fields
    private RibbonButtonItemsManager.RibbonButtonItem _buttonProperties;
    private RibbonButtonItemsManager.RibbonButtonItemType _buttonTypeProperty;
    private MyDocument _parentDocument;
    #endregion

    public TellMeControlButton(NativeHandle handle) : base(handle)
    {
      Initialize();
    }

    [Export("initWithCoder:")]
    public TellMeControlButton(NSCoder coder) : base(coder)
    {
      Initialize();
    }

    public TellMeControlButton(CGRect frameRect) : base(frameRect)
    {
      Initialize();
    }

    public TellMeControlButton()
    {
      Initialize();
    }

    void Initialize()
    {
      // The area uses the bounds at construction time. UpdateTrackingAreas replaces it whenever
      // AppKit asks.
      AddTrackingArea();
    }

    #region Properties
    public RibbonButtonItemsManager.RibbonButtonItem ButtonProperties
    {
      get
      {
        return _buttonProperties;
      }
      set
      {
        _buttonProperties = value;
      }
    }

    public RibbonButtonItemsManager.RibbonButtonItemType ButtonTypeProperty
    {
      get
      {
        return _buttonTypeProperty;
      }
      set
      {
        // SetButtonProperties never overwrites ButtonProperties that are already set. Assign
        // ButtonProperties before this property to override the defaults.
        _buttonTypeProperty = value;
        // Once the button type is assigned we have to retrieve the properties.
        SetButtonProperties();
      }
    }

    public MyDocument ParentDocument
    {
      get
      {
        return _parentDocument;
      }
      set
      {
        _parentDocument = value;
      }
    }

    #endregion

    /// <summary>Function that if the button does not have properties then it will assign a default one, based on its button type property.</summary>
    private void SetButtonProperties()
    {
      // If button does not have specific type then no reason for further execution.
      if (this.ButtonTypeProperty == RibbonButtonItemsManager.RibbonButtonItemType.None)
      {
        // None leaves ButtonProperties unchanged.
        return;
      }

      // Button properties are reserved for the preset code behind implementations.
      // It will be used further below to achieve a default configuration based on the button type.
      if (ButtonProperties != null)
      {
        // Changing the type later keeps the properties that were first assigned.
        return;
      }

      // There's no need to manually assign the button properties if these are already assigned.
      if (RibbonButtonItemsManager.RibbonButtonItemsDictionary.ContainsKey(ButtonTypeProperty))
      {
        // Assign button properties.
        ButtonProperties = RibbonButtonItemsManager.RibbonButtonItemsDictionary[ButtonTypeProperty];
      }
    }

    NSTrackingArea trackingArea;
    private void AddTrackingArea()
    {
      // Construct the tracking area.
      trackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveAlways, this, null);
      AddTrackingArea(trackingArea);
    }

    public override void MouseEntered(NSEvent theEvent)
    {
      base.MouseEntered(theEvent);
      // Both fields are passed as they are, and they are null if never assigned.
      CustomTooltipHelper.OnMouseEntered(_parentDocument, _buttonProperties, this, true);
    }

    public override void MouseExited(NSEvent theEvent)
    {
      base.MouseExited(theEvent);
      CustomTooltipHelper.OnMouseExited(_parentDocument);
    }

    public override void UpdateTrackingAreas()
    {
      base.UpdateTrackingAreas();
      // Remove any previous tracking area.
      if (trackingArea != null)
      {
        // The old area is removed first. Otherwise areas pile up and MouseEntered fires once for
        // each stale area.
        RemoveTrackingArea(trackingArea);
      }
      // Add a new one for the updated bounds.
      AddTrackingArea();
    }
  }
}
