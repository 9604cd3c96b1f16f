/*
 * Serves as the base envelope for every message exchanged with the web view: a type string, an id
 * that matches replies to handlers, and a "$_" marker that defaults to true.
 */
using System;
using Newtonsoft.Json;

namespace Velvario.WebViewCommunication.Communication
{
    public class InteropMessage
    {
        [JsonProperty(PropertyName = "type", NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "$_", NullValueHandling = NullValueHandling.Ignore)]
        public bool IsInteropMessage { get; set; } = true;

        public InteropMessage()
        {
        }
    }
}
