/*
 * Shrinks a window's content area to fit the visible part of its screen, then optionally scrolls a
 * document view after a resize.
 */
using AppKit;
using CoreGraphics;

namespace Velvario.ProjectMac.NSUtils
{
    public static class NSWindowUtils
    {
        public static void AdjustSizeIfNecessary(this NSWindow window, NSScrollView scrollView = null)
        {
            var newWidth = (window.ContentView.Frame.Size.Width > window.Screen.VisibleFrame.Size.Width) ? window.Screen.VisibleFrame.Size.Width : window.ContentView.Frame.Size.Width;
            // Example: content of 1200×1000 on a 1440×900 visible frame becomes 1200×870, since an
            // oversized height is cut to the visible height minus 30.
            var newHeight = (window.ContentView.Frame.Size.Height > window.Screen.VisibleFrame.Size.Height) ? window.Screen.VisibleFrame.Size.Height - 30 : window.ContentView.Frame.Size.Height;

            //set size only if not equals
            if (window.ContentView.Frame.Size.Width != newWidth || window.ContentView.Frame.Size.Height != newHeight)
            {
                window.SetContentSize(new CGSize(newWidth, newHeight));

                //fix scroll position
                if (scrollView != null)
                {
                    scrollView.DocumentView.ScrollPoint(new CGPoint(0, scrollView.ContentView.Frame.Height));
                }
            }
        }
    }
}
