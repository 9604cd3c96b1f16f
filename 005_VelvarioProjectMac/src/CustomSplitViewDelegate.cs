/*
 * Forwards every split-view subview resize to the OnResize callback, if set.
 */
using System;
using AppKit;
using Foundation;

namespace Velvario.ProjectMac
{
    
public class CustomSplitViewDelegate : NSSplitViewDelegate
{
	public Action OnResize;

	public override void DidResizeSubviews(NSNotification notification)
	{
		OnResize?.Invoke();
	}
}
}
