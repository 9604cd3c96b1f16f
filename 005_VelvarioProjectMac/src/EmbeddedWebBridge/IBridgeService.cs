/*
 * Contract for a service identified by BridgeName that handles a JSON payload passed to it.
 */
using System.Text.Json;

namespace Velvario.ProjectMac.EmbeddedWebBridge
{
    public interface IBridgeService
    {
        string BridgeName { get; }
        void Handle(JsonElement payload);
    }
}
