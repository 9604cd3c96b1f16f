using Velvario.WebViewCommunication.Communication;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Velvario.WebViewCommunication.Commands
{
    public class CommandCallResult : InteropMessage
    {
        [JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
        public object Result { get; set; }

        /// <summary>
        /// After Json.NET deserialization, Result holds a JSON token or primitive, so values that
        /// are not already of the requested type are converted through Json.NET.
        /// </summary>
        public T GetResultAs<T>()
        {
            if (Result == null)
                return default(T);
            if (Result is T)
                return (T)Result;
            return JToken.FromObject(Result).ToObject<T>();
        }

        public CommandCallResult()
        {
        }
    }
}
