// Stands in for Exceptionless.EventBuilder: fills an event and submits it to its client.
using Exceptionless.Models;

namespace Exceptionless
{
    public class EventBuilder
    {
        public EventBuilder(Event target, ExceptionlessClient client)
        {
            Target = target;
            Client = client;
        }

        public Event Target { get; private set; }

        public ExceptionlessClient Client { get; private set; }

        public EventBuilder SetType(string type)
        {
            Target.Type = type;
            return this;
        }

        public EventBuilder SetProperty(string name, object value)
        {
            Target.Data[name] = value;
            return this;
        }

        public EventBuilder AddObject(object data, string name)
        {
            Target.Data[name] = data;
            return this;
        }

        public void Submit()
        {
            Client.SubmitEvent(Target);
        }
    }
}
