/*
 * An NSButton subclass that adds only a parameterless constructor.
 */
using AppKit;
namespace Velvario.ProjectMac
{
    public class AutoFilterArrowButton : NSButton
    {
        public AutoFilterArrowButton()
        {
        }
    }
}
