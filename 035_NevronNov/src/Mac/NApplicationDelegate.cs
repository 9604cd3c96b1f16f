/*
 * Supplies the AppKit application delegate that the installer sets on the shared application. The
 * abstract base keeps a flag that answers whether the app quits once its last window closes, and
 * it raises Terminating from WillTerminate. The derived delegate creates a single TWindow on
 * launch and brings it to the front. When that window closes, it asks the shared application to
 * terminate.
 */
using Nevron.Nov;
using System;

namespace Nevron.Nov.Mac
{
	public abstract class NApplicationDelegate<TWindow> : AppKit.NSApplicationDelegate, INNovApplicationDelegate where TWindow : AppKit.NSWindow, new()
	{
		#region Constructors

		public NApplicationDelegate(bool terminateAfterLastWindowClosed = true)
		{
			m_TerminateAfterLastWindowClosed = terminateAfterLastWindowClosed;
		}

		#endregion

		#region Events

		public event Function<Foundation.NSNotification> Terminating;

		#endregion

		#region Public Properties

		public bool TerminateAfterLastWindowClosed
		{
			get
			{
				return m_TerminateAfterLastWindowClosed;
			}

			set
			{
				m_TerminateAfterLastWindowClosed = value;
			}
		}

		#endregion

		#region Public Overrides

		/// <summary>
		/// AppKit asks this when the last window closes; the answer is the flag given to the
		/// constructor or set later through the property.
		/// </summary>
		public override bool ApplicationShouldTerminateAfterLastWindowClosed(AppKit.NSApplication sender)
		{
			return TerminateAfterLastWindowClosed;
		}
		/// <summary>
		/// Forwards the will-terminate notification to Terminating subscribers; with no subscriber
		/// attached nothing happens.
		/// </summary>
		public override void WillTerminate(Foundation.NSNotification notification)
		{
			if (Terminating != null)
				Terminating(notification);
		}

		#endregion

		#region Fields

		private bool m_TerminateAfterLastWindowClosed;

		#endregion
	}

	public class NNovApplicationDelegate<TWindow> : NApplicationDelegate<TWindow> where TWindow : AppKit.NSWindow, new()
	{
		#region Constructors

		public NNovApplicationDelegate(bool terminateAfterLastWindowClosed = true)
			: base(terminateAfterLastWindowClosed)
		{
		}

		#endregion

		#region Public Overrides

		public override void DidFinishLaunching(Foundation.NSNotification notification)
		{
			// The null check makes a repeated DidFinishLaunching reuse the existing window, so the
			// window is created once and OnWindowClosed is attached only once.
			if (m_Window == null)
			{
				m_Window = new TWindow();
				m_Window.WillClose += OnWindowClosed;
			}

			m_Window.MakeKeyAndOrderFront(this);
		}

		#endregion

		#region Implementation

		private void OnWindowClosed(object sender, EventArgs e)
		{
			// Closing the main window ends the whole application whatever
			// TerminateAfterLastWindowClosed says, and passes the closing window as the sender.
			AppKit.NSApplication.SharedApplication.Terminate((Foundation.NSObject)sender);
		}

		#endregion

		#region Fields

		private TWindow m_Window;

		#endregion
	}
}
