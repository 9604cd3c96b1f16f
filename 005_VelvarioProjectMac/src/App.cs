/*
 * Holds a view model with two refresh flags, an idle tracker and an exception for a bundle image
 * that fails to load. AutoCloseMonitor watches mouse-move and key events across the app and stamps
 * LastUserInteraction only while its own document is MyDocument.CurrentDocument.
 */
using System;
using System.Timers;
using AppKit;
using CoreGraphics;
using CoreText;
using Foundation;
using Velvario.Graph.Mpp;
using ValdeTra;
using Nevron.Nov;
using Nevron.Nov.Host.Mac;
using Nevron.Nov.IO;
using Nevron.Nov.UI;
using ErrorHandler = Velvario.ProjectMac.ErrorHandler;

namespace Velvario.ProjectMac
{
	public class RefreshSubscriptionViewModel
	{
    public bool ErrorMessageWasAlreadyDisplayed = false;
    public bool RefreshWasSuccessful = true;
	}

	public class AutoCloseMonitor
	{
		public DateTime LastUserInteraction { get; set; }

		NSObject eventMonitor;
		MyDocument document;
		public AutoCloseMonitor(MyDocument document)
		{
			// The handler returns the event unchanged, so watching does not stop it from reaching
			// the app.
			eventMonitor = NSEvent.AddLocalMonitorForEventsMatchingMask(NSEventMask.MouseMoved | NSEventMask.KeyDown | NSEventMask.KeyUp, HandleEvent);
			LastUserInteraction = new DateTime();
			LastUserInteraction = DateTime.UtcNow;
			this.document = document;
		}

		NSEvent HandleEvent(NSEvent evt)
		{
			// Events that arrive while another document is current leave this monitor's timestamp
			// alone.
			if (MyDocument.CurrentDocument == document)
			{
				LastUserInteraction = DateTime.UtcNow;
			}
			return evt;
		}

		public void StopMonitoring ()
		{
			// Clearing the field after removal makes a second call do nothing.
			if (eventMonitor != null)
			{
				NSEvent.RemoveMonitor(eventMonitor);
				eventMonitor = null;
			}
		}
	}

	public class BundleImageFailedToLoadException : System.Exception
	{
		public BundleImageFailedToLoadException() : base()
		{
		}
	}
}
