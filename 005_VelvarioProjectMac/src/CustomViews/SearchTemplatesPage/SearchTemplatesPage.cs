/*
 * View half of the search-templates page, created from the interface file; both native
 * constructors call an empty Initialize hook where setup could go.
 */
using AppKit;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac.CustomViews.SearchTemplatesPage
{
    public partial class SearchTemplatesPage : NSView
    {
        public SearchTemplatesPage (NativeHandle handle) : base (handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public SearchTemplatesPage (NSCoder coder) : base (coder)
        {
            Initialize();
        }

        void Initialize ()
        {
        }
    }
}
