/*
 * Registers a handler for ForwardCopyShortcutCommand messages that pulls an element Guid out of
 * each message and passes it, or null, to the caller's delegate. The message text is deserialized
 * into a CommandCall, then the first Args entry is cast to a string and parsed. The delegate runs
 * on every message, whether or not parsing worked.
 */
using System;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json;

namespace CylaNex.ReportDesigner.Commands.Receivers
{
    internal class ForwardCopyShortcutCommandReceiver
    {
        public const string CommandName = "ForwardCopyShortcutCommand";

        public static void Register(WebViewManager webViewManager, CopyVisualElementDelegate onRedoShortcutForwarded)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            if (onRedoShortcutForwarded == null)
            {
                throw new ArgumentNullException(nameof(onRedoShortcutForwarded));
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, message =>
            {
                CommandCall commandCall = JsonConvert.DeserializeObject<CommandCall>(message);

                Guid? selectedGuid = null;

                // Any failure in the casts or the parse is swallowed. For an Args[0] of "abc",
                // Guid.Parse throws FormatException, selectedGuid stays null, and the delegate is
                // still called with null.
                try
                {
                    selectedGuid = Guid.Parse((string) ((object[]) commandCall.Args)[0]);
                }
                catch (Exception)
                {
                    // failed to parse guid
                }

                onRedoShortcutForwarded.Invoke(selectedGuid);
            });
        }

        public delegate void CopyVisualElementDelegate(Guid? visualElementGuid);
    }
}
