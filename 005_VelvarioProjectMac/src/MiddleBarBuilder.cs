/*
 * Builds the middle part of a Gantt-style bar as an 11-point-high view or image. The view builder
 * wraps the image builder. SetYAndHeight turns a shape number into a vertical band as fractions of
 * the height. Build then fills that band with a plain or patterned color and, for shapes 1 to 4,
 * outlines it. The package overload converts 0–255 RGB bar data into an NSColor before calling
 * Build.
 */
using CoreGraphics;
using AppKit;
using System;

namespace Velvario.ProjectMac
{
    public static class MiddleBarBuilder
    {
        public static NSView Build(int offset, int width, int shape, int pattern, NSColor color, int padding = 0)
        {
            // Shape 0 gives an empty view of the same frame, so the layout stays the same even
            // when no bar is drawn.
            if (shape == 0)
                return new NSView(new CGRect(offset, 0, width, 11));

            NSView view = new NSView(new CGRect(offset, 0, width, 11));

            view.AddSubview(new NSImageView(new CGRect(0, 0, width, 11)) { Image = MiddleBarImageBuilder.Build(width, 11, shape, pattern, color, padding) });
            return view;
        }
    }

    public static class MiddleBarImageBuilder
    {
        /// <summary>
        /// Bands are set as percentages of rectHeight. For example, with a height of 11, shape 2
        /// gives y = 7.7 and height 3.3, and shape 3 gives y = 3.3 and height 4.4. Shape 0 and
        /// unknown shapes give a zero-height band.
        /// </summary>
        static void SetYAndHeight(nfloat rectHeight, int shape, out nfloat y, out nfloat height)
        {
            y = 0;
            height = 0;

            switch (shape)
            {
                case 0: // blank
                    y = 0;
                    height = 0;
                    break;
                case 1: // solid
                    y = 0;
                    height = rectHeight;
                    break;
                case 2: // upper third solid
                    y = (rectHeight / 100) * 70;
                    height = (rectHeight / 100) * 30;
                    break;
                case 3: // middle third
                    y = (rectHeight / 100) * 30;
                    height = (rectHeight / 100) * 40;
                    break;
                case 4:
                    y = (rectHeight / 100) * 10;
                    height = (rectHeight / 100) * 30;
                    break;
                case 5:
                    y = (rectHeight / 100) * 90;
                    height = (rectHeight / 100) * 10;
                    break;
                case 6:
                    y = (rectHeight / 100) * 70;
                    height = (rectHeight / 100) * 10;
                    break;
                case 7:
                    y = (rectHeight / 100) * 10;
                    height = (rectHeight / 100) * 10;
                    break;
                default:
                    break;
            }
        }

        public static NSImage Build(int width, int height, int shape, int pattern, NSColor color, int padding = 0)
        {
            nfloat y;
            nfloat barHeight;
            NSColor patternColor;
            // Patterns 2 to 11 load a tinted tile image as a pattern color. Any other nonzero
            // value fills with the plain color, and pattern 0 skips the fill further down.
            if (pattern > 1 && pattern < 12)
            {
                patternColor = NSColor.FromPatternImage(MacUtils.createColoredImage("Images/MiddlePattern/MiddlePattern" + pattern + ".png", color));
            }
            else
            {
                patternColor = color;
            }


            SetYAndHeight(height, shape, out y, out barHeight);

            NSImage image = new NSImage(new CGSize(width, height));
            // With a width of 0 the image is returned without drawing. LockFocus and UnlockFocus
            // must stay paired around every drawing call.
            if (width > 0)
            {
                image.LockFocus();

                if (pattern != 0)
                    patternColor.DrawSwatchInRect(new CGRect(0, y, width, barHeight));
                // Only shapes 1 to 4 get a one-point outline. Padding pushes the lines outward, so
                // with shape 3, height 11 and padding 0, the top line is at 3.3 and the bottom at
                // 6.7.
                if (shape != 0 && shape < 5)
                {
                    color.DrawSwatchInRect(new CGRect(0, y - padding, width, 1));  // top
                    color.DrawSwatchInRect(new CGRect(0, y + padding + barHeight - 1, width, 1)); // bottom
                    color.DrawSwatchInRect(new CGRect(0, y - padding, 1, barHeight + 2 * padding)); // left
                    color.DrawSwatchInRect(new CGRect(width - 1, y - padding, width, barHeight + 2 * padding)); // right
                }
                
                image.UnlockFocus();
            }

            return image;
        }

        public static NSImage Build(CGSize cgSize, CommonAppLogic.GanttChartViewModelPackage.GanttBarViewModelPackage barPackage)
        {
            // Byte channels are divided by 255 to get calibrated 0–1 components, with full
            // opacity. The bar is then built at the given size with no padding.
            var color = NSColor.FromCalibratedRgba(barPackage.barColor.R / 255f, barPackage.barColor.G / 255f, barPackage.barColor.B / 255f, 1);
            return MiddleBarImageBuilder.Build((int)cgSize.Width, (int)cgSize.Height, barPackage.barShape, barPackage.barPattern, color);
        }
    }
}
