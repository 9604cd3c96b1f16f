/*
 * Wraps a single ImageVisualElement in an insert command and sends it without a result callback.
 * The constructor is private, so an instance comes only from SetArguments, which gives the call a
 * fresh Guid Id and the element as its sole argument; Call then needs a non-null WebViewManager.
 */
using System;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;

namespace CylaNex.ReportDesigner.Commands
{
    public class InsertImageCommand : AbstractCommand
    {
        private InsertImageCommand(CommandCall commandCall)
                                                                            : base(commandCall)
        {
        }

        public void Call(WebViewManager webViewManager)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            SendCommandCall(webViewManager, null);
        }

        public static InsertImageCommand SetArguments(ImageVisualElement imageVisualElement)
        {
            // The element is passed as is, with no null check, so a null image becomes a null
            // argument.
            var commandCall = new CommandCall()
            {
                Name = nameof(InsertImageCommand),
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { imageVisualElement }
            };

            var command = new InsertImageCommand(commandCall);

            return command;
        }
    }
}
