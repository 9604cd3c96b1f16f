/*
 * Three AppKit subclasses export a clipsToBounds property to the Objective-C runtime, so calls to
 * that selector get the value computed here. The box answers true exactly when
 * AppDelegate.IsSonomaOrHigher is true. The plain view starts false and can be set by callers. The
 * text view starts true only when built with its parameterless constructor on that system version.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace Velvario.ProjectMac
{
    public class ClipToBoundsNSBox : NSBox
    {
        [Export("clipsToBounds")]
        public bool ClipsToBounds => AppDelegate.IsSonomaOrHigher == true;

        public ClipToBoundsNSBox() { }
        public ClipToBoundsNSBox(ObjCRuntime.NativeHandle handle) : base(handle) { 
            
        }
    }
    
    public class ClipToBoundsNSView : NSView
    {
        [Export("clipsToBounds")]
        public bool ClipsToBounds { get; set; }

        public ClipToBoundsNSView() { }
        public ClipToBoundsNSView(ObjCRuntime.NativeHandle handle) : base(handle) { }
        public ClipToBoundsNSView(Foundation.NSCoder coder) : base(coder) { }
        public ClipToBoundsNSView(CGRect frameRect) : base(frameRect) { }
    }
    
    public class ClipToBoundsNSTextView : NSTextView
    {
        [Export("clipsToBounds")]
        public bool ClipsToBounds { get; set; }

        public ClipToBoundsNSTextView()
        {
            if (AppDelegate.IsSonomaOrHigher)
            {
                ClipsToBounds = true;
            }
        }

        public ClipToBoundsNSTextView(ObjCRuntime.NativeHandle handle) : base(handle) { }
        public ClipToBoundsNSTextView(Foundation.NSCoder coder) : base(coder) { }
        public ClipToBoundsNSTextView(CGRect frameRect) : base(frameRect) { }
    }

}
