using Foundation;
using AppKit;

namespace Velvario.ProjectMac.CustomViews.FontController
{
    partial class FontView
    {
        [Outlet]
        NSButton strikeButton { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (strikeButton != null)
            {
                strikeButton.Dispose();
                strikeButton = null;
            }
        }
    }
}
