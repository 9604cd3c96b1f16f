using Velvario.WebViewCommunication.Communication;
using Newtonsoft.Json;

namespace Velvario.WebViewCommunication.Commands
{
    public class CommandCallResult : InteropMessage
    {
        [JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
        public object Result { get; set; }

        /// <summary>
        /// This is a direct cast with no conversion: after Json.NET deserialization, Result holds a
        /// JSON token or primitive, so casting to another type throws InvalidCastException.
        /// </summary>
        public T GetResultAs<T>()
        {
            return (T)Result;
        }

        public CommandCallResult()
        {
        }
    }
}
