/*
 * Declares an empty delegate class that holds no state and has only a parameterless constructor.
 */
using AppKit;

namespace Velvario.ProjectMac.CustomViews.SearchTemplatesPage
{
    public class CollectionViewDelegate
    {
        public CollectionViewDelegate()
        {
        }
    }
}
