/*
 * Empty class registered with the Objective-C runtime under its own name; its constructor does
 * nothing.
 */
using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    [Register ("PurchaseSubscriptionsWindow")]
	public class PurchaseSubscriptionsWindow
	{
        public PurchaseSubscriptionsWindow()
        {
        }

    }
}
