// Stands in for Exceptionless.Models.Event: one event or error report as the client builds it.
using System;
using System.Collections.Generic;

namespace Exceptionless.Models
{
    public class Event
    {
        public string Type { get; set; }
        public DateTimeOffset Date { get; set; }
        public Exception Exception { get; set; }
        public IDictionary<string, object> Data { get; } = new Dictionary<string, object>();
    }
}
