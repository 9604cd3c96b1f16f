/*
 * Answers yes/no queries. A subclass supplies only GetFlagValue, and Handle pairs that value with
 * the request's Id so the reply can be matched to its request.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GarnoRen.src.Messages
{
    public abstract class AbstractFlagMessageHandler : ErixMessageHandler
    {
        public override MessageResult Handle(JObject message)
        {
            return new FlagMessageResult(message["Id"].Value<string>(), GetFlagValue());
        }

        protected abstract bool GetFlagValue();

        public class FlagMessageResult : MessageResult
        {
            private readonly string m_Id;
            private bool m_Value = false;

            public override string Id => m_Id;

            public FlagMessageResult(string id, bool value)
            {
                m_Id = id;
                m_Value = value;
            }

            public override string ToJson()
            {
                return JsonConvert.SerializeObject(new {
                    Id = m_Id,
                    Answer = m_Value.ToString().ToLowerInvariant()
                }, Formatting.None, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii });
            }
        }
    }
}
