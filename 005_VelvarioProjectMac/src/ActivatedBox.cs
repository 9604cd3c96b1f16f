/*
 * A box that calls the Activated callback on a single mouse click while Enabled is true, after the
 * normal box mouse-down handling has run.
 */
using System;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    [Register("ActivatedBox")]
    public class ActivatedBox : ClipToBoundsNSBox
    {
        public bool Enabled { get; set; } = true;

        public Action Activated;
        public ActivatedBox(NativeHandle handle) : base(handle) { }
        public ActivatedBox() { }

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);

            // Double and triple clicks are ignored.
            if (Enabled && theEvent.ClickCount == 1 && Activated != null)
                Activated();
        }
    }
}
