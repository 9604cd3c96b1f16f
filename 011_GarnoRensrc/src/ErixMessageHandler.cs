/*
 * Base for the bridge's handlers: Name selects the handler, and Handle turns parsed JSON into a
 * result that carries an Id and serializes itself.
 */
using Newtonsoft.Json.Linq;

namespace GarnoRen.src
{
    public abstract class ErixMessageHandler
    {
        public abstract string Name { get; }

        public abstract MessageResult Handle(JObject message);

        public abstract class MessageResult
        {
            public abstract string Id { get; }
            public abstract string ToJson();
        }
    }
}
