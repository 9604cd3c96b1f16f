/*
 * Asks the host to open the customization dialog for one element. The handler for
 * "ShowCustomizationDialog" reads the element id directly from the first call argument as a
 * string, not as a JSON object. It parses that string as a Guid and passes it to the callback.
 */
using System;
using Velvario.WebViewCommunication.Communication;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CylaNex.ReportDesigner.Commands.Receivers
{
    class ShowCustomizationDialogReceiver
    {
        public const string CommandName = "ShowCustomizationDialog";

        public delegate void ShowCustomizationDialogReceiverDelegate(Guid visualElementGuid);

        public static void Register(WebViewManager webViewManager, ShowCustomizationDialogReceiverDelegate onShowCustomizationDialog)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            if (onShowCustomizationDialog == null)
            {
                throw new ArgumentNullException(nameof(onShowCustomizationDialog));
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(
                CommandName,
                message =>
                {
                    //Parse the message
                    CommandCall commandCall = JsonConvert.DeserializeObject<CommandCall>(message);
                    // A first argument that is not a string makes the cast throw. A null string,
                    // or text that is not a valid Guid, makes Guid.Parse throw, so the callback is
                    // skipped.
                    Guid visualElementGuid = Guid.Parse((string) ((object[])commandCall.Args)[0]);

                    //Invoke on show customization dialog with the args
                    onShowCustomizationDialog.Invoke(visualElementGuid);
                });
        }
    }
}
