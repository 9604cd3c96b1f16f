/*
 * Contract for an ad view controller that can be removed, with events for removal, dismissal and
 * an executed action.
 */
using System;

namespace Velvario.ProjectMac.CustomViews.BottomPopupAd.Layouts
{
public interface IAdViewController
{
    event EventHandler OnRemoved;

    event EventHandler OnDismissed;

    event EventHandler OnActionExecuted;

    void Remove ();
}
}
