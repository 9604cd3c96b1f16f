/*
 * One calendar event, written as a VEVENT block: string properties become NAME:value lines, Alarm
 * becomes a nested block, and null or empty values produce no line.
 */
namespace Velvario.ICal.Standard.DataModel
{
    public class VEvent
    {
        public string UID { get; set; }

        public string Location { get; set; }

        public string Summary { get; set; }

        public string DTStart { get; set; }

        public string DTEnd { get; set; }

        public string Description { get; set; }

        public VAlarm Alarm { get; set; }

        public string Transp { get; set; }
    }
}
