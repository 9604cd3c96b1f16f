/*
 * Carries one message string received from the page, along with the URI of its source;
 * CommunicationManager parses Message as InteropMessage JSON.
 */
using System;

namespace Velvario.WebViewCommunication.WebView
{
    public sealed class WindowMessageReceivedEventArgs : EventArgs
    {
        public readonly string SourceUri;
        public readonly string Message;

        public WindowMessageReceivedEventArgs(string sourceUri,
			string message)
        {
            SourceUri = sourceUri;
            Message = message;
        }
    }
}
