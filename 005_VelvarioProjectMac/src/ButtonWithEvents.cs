/*
 * An NSButton that keeps the most recent mouse-down event, so action handlers can look at it.
 */
using ObjCRuntime;
using Foundation;
using CoreGraphics;
using AppKit;
namespace Velvario.ProjectMac
{
    [Register("ButtonWithEvents")]
    public class ButtonWithEvents:NSButton
    {
        public NSEvent LastEvent { get; set; }


        public ButtonWithEvents() : base() {}
        public ButtonWithEvents(CGRect frameRect) : base(frameRect) {}
        public ButtonWithEvents(NativeHandle handle) : base(handle){}
        public ButtonWithEvents(NSObjectFlag t) : base(t){}
        public ButtonWithEvents(NSCoder coder) : base(coder){}

        public override void MouseDown(NSEvent theEvent)
        {
            // Stored before calling base, because NSButton's MouseDown tracks the click and sends
            // the action before returning. Handlers therefore already see this event.
            LastEvent = theEvent;
            base.MouseDown(theEvent);
        }
    }
}
