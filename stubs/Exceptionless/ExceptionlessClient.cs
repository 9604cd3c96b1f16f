// Stands in for Exceptionless.ExceptionlessClient: an event submitted is kept in memory for the run and sent nowhere.
using System;
using System.Collections.Generic;
using Exceptionless.Models;

namespace Exceptionless
{
    public class ExceptionlessClient
    {
        readonly List<Event> submittedEvents = new List<Event>();

        public ExceptionlessClient(Action<ExceptionlessConfiguration> configure)
        {
            Configuration = new ExceptionlessConfiguration();
            configure?.Invoke(Configuration);
        }

        public ExceptionlessConfiguration Configuration { get; private set; }

        /// <summary>
        /// This member is not part of the Exceptionless client API. It lets the run read back the
        /// events SubmitEvent kept.
        /// </summary>
        public IReadOnlyList<Event> SubmittedEvents
        {
            get { return submittedEvents; }
        }

        public EventBuilder CreateEvent()
        {
            return new EventBuilder(new Event { Date = DateTimeOffset.Now }, this);
        }

        public void SubmitEvent(Event ev)
        {
            lock (submittedEvents)
                submittedEvents.Add(ev);
        }
    }

    public static class ExceptionlessClientExtensions
    {
        public static EventBuilder CreateException(this ExceptionlessClient client, Exception exception)
        {
            var builder = client.CreateEvent().SetType("error");
            builder.Target.Exception = exception;
            return builder;
        }
    }
}
