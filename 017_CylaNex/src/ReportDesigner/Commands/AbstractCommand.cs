/*
 * Base for commands sent to the web view. SendCommandCall serializes the CommandCall to JSON and
 * posts it through WebViewManager. It can also register a callback under the call's Id, so
 * CommunicationManager can route the matching reply back, deserialized as a CommandCallResult.
 */
using System;

using CylaNex.ReportDesigner.Commands.Models;
using CylaNex.ReportDesigner.WebView;
using Newtonsoft.Json;

using CylaNex.ReportDesigner.Communication;

namespace CylaNex.ReportDesigner.Commands
{
	public abstract class AbstractCommand
	{
		public readonly Models.CommandCall CommandCall;

		protected AbstractCommand(Models.CommandCall commandCall)
		{
			CommandCall = commandCall;
		}

		public delegate void CommandCallResultReceivedDelegate(Models.CommandCallResult commandCallResult);

		public void SendCommandCall(WebViewManager webViewManager, CommandCallResultReceivedDelegate onCommandCallResultReceived = null)
		{
			if (CommandCall == null)
			{
                throw new ArgumentNullException(nameof(webViewManager));
            }

			if (webViewManager == null)
			{
				throw new ArgumentNullException(nameof(webViewManager));
			}

			// The handler is registered before posting because an incoming message whose Id has no
			// handler is dropped. The handler is cleared after the first CommandCallResult
			// arrives.
			if (onCommandCallResultReceived != null)
			{
				webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandCall.Id, interopMessage =>
				{
					var commandCallResult = JsonConvert.DeserializeObject<Models.CommandCallResult>(interopMessage);

					onCommandCallResultReceived(commandCallResult);
				});
			}

			var windowMessage = JsonConvert.SerializeObject(CommandCall);

			webViewManager.PostWindowMessage(windowMessage);
		}
	}
}
