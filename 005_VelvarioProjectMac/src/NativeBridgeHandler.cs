/*
 * Receives messages that web content posts to a named script message handler. It parses string
 * bodies as JSON and forwards them to the bridge service.
 */
using Foundation;
using WebKit;
using Velvario.ProjectMac.EmbeddedWebBridge;
using System.Text.Json;

namespace Velvario.ProjectMac
{
    public class NativeBridgeHandler : NSObject, IWKScriptMessageHandler
    {
        readonly IBridgeService _service;

        public NativeBridgeHandler(IBridgeService service)
        {
            _service = service;
        }

        public void DidReceiveScriptMessage(WKUserContentController userContentController, WKScriptMessage message)
        {
            // Ignores messages sent to other handler names and messages whose body is not a
            // string.
            if (message.Name != _service.BridgeName)
                return;

            if (message.Body is not NSString bodyStr)
                return;

            var raw = (string)bodyStr;
            var cmd = JsonSerializer.Deserialize<JsonElement>(raw, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            if (cmd.ValueKind == JsonValueKind.Undefined)
                return;

            _service.Handle(cmd);
        }
    }
}
