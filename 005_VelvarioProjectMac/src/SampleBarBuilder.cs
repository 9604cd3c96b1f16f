/*
 * Builds a preview of a bar style in a view of the given size: a middle bar inset 10 points on
 * each side, with a bullet centred on each end.
 */
using AppKit;
using CoreGraphics;

namespace Velvario.ProjectMac
{
    public static class SampleBarBuilder
    {
        public static NSView Create(CGSize frameSize, FormatBarStyle.MiddleModel middleShape,
                                                       FormatBarStyle.ShapeModel startShape,
                                                       FormatBarStyle.ShapeModel endShape)
        {
            var startX = 10;

            NSView view = new NSView(new CGRect(0, 0, frameSize.Width, frameSize.Height));

            // The bar starts at x = 10 and is 20 points narrower than the view. For example, a
            // 100-wide view gives a bar from x = 10 to x = 90.
            NSView middleBar = MiddleBarBuilder.Build(startX, (int)view.Frame.Width - 20,
                                                      middleShape.Shape, middleShape.Pattern,
                                                      middleShape.Color);
            // Centres the bar within an 11-point band. Because MiddleBarBuilder always returns
            // 11-point-high views, this places it at y = 0.
            middleBar.Frame = new CGRect(new CGPoint(middleBar.Frame.Left, (int)(11 - middleBar.Frame.Height) / 2), middleBar.Frame.Size);
            view.AddSubview(middleBar);

            // Bullets sit at the bar's left and right x positions, at half its height (5.5).
            // BarBullet then centres its 11×11 image on those points.
            BarBullet startCircle = new BarBullet(new CGPoint(middleBar.Frame.Left, middleBar.Frame.Top + middleBar.Frame.Height / 2), startShape.Shape, startShape.Type, startShape.Color);
            view.AddSubview(startCircle);


            BarBullet endCircle = new BarBullet(new CGPoint(middleBar.Frame.Right, middleBar.Frame.Top + middleBar.Frame.Height / 2), endShape.Shape, endShape.Type, endShape.Color);
            view.AddSubview(endCircle);


            return view;
        }
    }
}
