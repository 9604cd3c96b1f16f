/*
 * An AppKit view whose drawing origin sits at the top-left with y growing downward, because
 * IsFlipped always returns true.
 */
using System;
using AppKit;

namespace Velvario.ProjectMac
{
    public class FlippedNSView : NSView
    {
        public FlippedNSView(IntPtr handle) : base(handle)
        {
        }
        public FlippedNSView() : base()
        {
        }

        public override bool IsFlipped
        {
            get
            {
                return true;
            }
        }
    }
}
