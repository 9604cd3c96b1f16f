/*
 * Collects events into a VCalendar and writes it out as iCalendar text. The constructor creates
 * the model with an empty event list and version 2.0. SetName and AddEvent fill the model, and
 * Serialize passes it to Serializer, which walks it by reflection.
 */
using Velvario.ICal.Standard.DataModel;
using Velvario.ICal.Standard.Serialization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Velvario.ICal.Standard
{
    public class Calendar
    {
        VCalendar calendar;

        public Calendar()
        {
            calendar = new VCalendar
            {
                VEvents = new List<VEvent>(),
                Version = "2.0"
            };
        }

        public void SetName(string name)
        {
            calendar._Name = name;
        }

        public void AddEvent(string name, DateTime startDate, DateTime finishDate, TimeSpan alarm, string description="")
        {
            // Times are formatted as yyyyMMdd'T'HHmmss, with a trailing Z only when Kind is Utc.
            var item = new VEvent
            {
                Summary = name,
                Description = description,
                DTStart = startDate.ToString(startDate.Kind == DateTimeKind.Utc ? "yyyyMMdd'T'HHmmss'Z'" : "yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture),
                DTEnd = finishDate.ToString(finishDate.Kind == DateTimeKind.Utc ? "yyyyMMdd'T'HHmmss'Z'" : "yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture),
                Transp = "TRANSPARENT"
            };
            // TimeSpan.MinValue means no alarm, so a zero offset still adds one.
            if (alarm != TimeSpan.MinValue)
                AddAlert(item, alarm);
            calendar.VEvents.Add(item);
        }

        private void AddAlert(VEvent _event, TimeSpan _alarm)
        {
            // XmlConvert writes the offset as an xsd:duration, so minus fifteen minutes becomes
            // -PT15M.
            _event.Alarm = new VAlarm {
                Action = "DISPLAY",
                Trigger = XmlConvert.ToString(_alarm) };
        }

        public System.IO.Stream Serialize()
        {
            var stream = new System.IO.MemoryStream();

            Serializer.Serialize(calendar, stream);

            // The stream is rewound so the caller reads from the start, and the caller then owns
            // and disposes it.
            stream.Position = 0;

            return stream;
        }
    }
}
