using System;
using AppKit;
using CoreGraphics;

namespace Velvario.ProjectMac.CustomViews.CustomControls;

/// <summary>
/// An NSTextField with toggleable hit-test passthrough.
/// 
/// By default (AllowMouseEvents = false), the control ignores mouse events entirely,
/// allowing clicks to pass through to underlying controls.
/// 
/// When AllowMouseEvents = true, the control behaves like a regular NSTextField.
/// 
/// Styling flag:
/// - UseTransparentStyle:
///     → true  (default): No background or border. Transparent appearance.
///     → false: Retains default NSTextField background/border appearance.
/// 
/// Perfect for canvas overlays where selective pass-through is needed.
/// </summary>
public class TransparentTextField : NSTextField
{
    /// <summary>
    /// False by default, so the field lets every click pass through until this is set.
    /// </summary>
    public bool AllowMouseEvents  { get; set; }
    public bool UseTransparentStyle { get; set; } = true;

    
    public TransparentTextField(IntPtr handle) : base(handle)
    {
        // The style is applied in the constructor. Changing UseTransparentStyle later has no
        // effect until ApplyStyle is called again.
        ApplyStyle();
    }
    
    public TransparentTextField()
    {
        ApplyStyle();
    }
    
    public void ApplyStyle()
    {
        if ( UseTransparentStyle ) {
            DrawsBackground    = false;
            Bordered           = false;
            Bezeled            = false;
            BackgroundColor    = NSColor.Clear;
        }
        else {
            DrawsBackground    = true;
            Bordered           = true;
            Bezeled            = true;
            BackgroundColor    = NSColor.TextBackground; // Standard background
        }
    }

    /// <summary>
    /// Returning null makes AppKit treat the point as outside this view, so the click goes to views
    /// underneath.
    /// </summary>
    public override NSView HitTest(CGPoint point)
    {
        return AllowMouseEvents
            ? base.HitTest(point) 
            : null;  
    }
}
