/*
 * NSView that keeps every subview filling its bounds when resized. Drawing is left to the base
 * view.
 */
using System.Drawing;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;

namespace Nevron.Nov.Mac
{
    public class NNovChildWindowHost : NSView
    {
        #region Constructors
        public NNovChildWindowHost()
        {
        }
        #endregion

        #region NSView Overrides

        /// <summary>
        /// After the base resize, each subview gets a frame at the origin with the host's size. A
        /// 300×200 host gives every subview the frame (0, 0, 300, 200).
        /// </summary>
        public override void ResizeSubviewsWithOldSize(CGSize oldSize)
        {
            base.ResizeSubviewsWithOldSize(oldSize);

            var subviews = Subviews;
            var bounds = Bounds.Size;
            var frame = new CGRect(0, 0, bounds.Width, bounds.Height);

            for (int i = 0; i < subviews.Length; i++)
	        {
                subviews[i].Frame = frame;
	        }
        }
        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);
        }
        #endregion
    }
}
