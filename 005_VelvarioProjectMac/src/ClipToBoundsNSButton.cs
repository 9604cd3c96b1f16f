/*
 * An NSButton subclass that exposes a clipsToBounds property to Objective-C, returning true only
 * when AppDelegate.IsSonomaOrHigher is true; its constructors just forward to NSButton.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
namespace Velvario.ProjectMac
{
    public class ClipToBoundsNSButton: NSButton
    {
        [Export("clipsToBounds")]
        public bool ClipsToBounds
        {
            get {
                return AppDelegate.IsSonomaOrHigher;        
            }
        }

        public ClipToBoundsNSButton()
        {
        }

        public ClipToBoundsNSButton(IntPtr handle) : base (handle)
        {
        }

        public ClipToBoundsNSButton(CGRect frame) : base(frame)
        {
            
        }
    }
}
