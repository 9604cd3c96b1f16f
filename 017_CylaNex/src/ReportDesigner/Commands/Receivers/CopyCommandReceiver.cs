/*
 * Internal class that declares no members, fields or handlers.
 */
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json;

namespace CylaNex.ReportDesigner.Commands.Receivers
{
    internal class CopyCommandReceiver
    {
    }
}
