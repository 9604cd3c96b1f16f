/*
 * Event data for one incoming web view message: the source URI and the raw JSON text that
 * CommunicationManager parses.
 */
using System;

namespace CylaNex.ReportDesigner.WebView
{
	public sealed class WindowMessageReceivedEventArgs : EventArgs
	{
		public readonly string SourceUri;
		public readonly string Message;

		public WindowMessageReceivedEventArgs(string sourceUri, string message)
		{
			SourceUri = sourceUri;
			Message = message;
		}
	}
}
