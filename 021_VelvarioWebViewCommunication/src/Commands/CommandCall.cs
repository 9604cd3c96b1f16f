/*
 * Describes a command to run in the web view: its name, its arguments and a new Guid for each
 * instance, serialized under the keys name, args and guid.
 */
using Velvario.WebViewCommunication.Communication;
using System;
using Newtonsoft.Json;

namespace Velvario.WebViewCommunication.Commands
{
    public class CommandCall : InteropMessage
    {
        [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "args", NullValueHandling = NullValueHandling.Ignore)]
        public object[] Args { get; set; }

        [JsonProperty(PropertyName = "guid", NullValueHandling = NullValueHandling.Ignore)]
        public Guid Guid { get; set; } = Guid.NewGuid();

        public CommandCall()
        {
            // Sets the type tag so receivers can tell a call from a result.
            Type = InteropMessageTypes.CommandCall;
        }
    }
}
