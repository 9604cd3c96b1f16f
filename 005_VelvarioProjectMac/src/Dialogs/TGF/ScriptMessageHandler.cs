/*
 * Receives messages posted by page script and handles only those named "optionSelected" whose body
 * is a number. That number is converted to a bool and passed to the callback given at
 * construction. Any other message is ignored.
 */
using System;
using Foundation;
using WebKit;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    public class ScriptMessageHandler : NSObject, IWKScriptMessageHandler
    {
        private readonly Action<bool> _onOptionSelected;

        public ScriptMessageHandler(Action<bool> onOptionSelected)
        {
            _onOptionSelected = onOptionSelected;
        }

        [Export("userContentController:didReceiveScriptMessage:")]
        public void DidReceiveScriptMessage(WKUserContentController userContentController, WKScriptMessage message)
        {
            if (message.Name == "optionSelected")
            {
                if (message.Body is NSNumber optionNumber)
                {
                    bool isBusinessSelected = optionNumber.BoolValue;
                    _onOptionSelected?.Invoke(isBusinessSelected);
                }
            }
        }
    }
}
