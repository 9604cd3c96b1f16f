/*
 * An NSButton that carries the outline node it stands for, so click handlers can reach the node
 * through the sender.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace Velvario.ProjectMac
{
    public class ButtonAndTimelineNode : NSButton
    {
        public ButtonAndTimelineNode()
        {
        }

        public ButtonAndTimelineNode(CGRect rect) : base(rect)
        {
        }

        public TimelineOutlineNode Node { get; set; }
    }
}
