/*
 * Alarm written inside its event as a VALARM block; null or empty properties are omitted.
 */
using System;

namespace Velvario.ICal.Standard.DataModel
{
    public class VAlarm
    {
        public string Trigger { get; set; }
        public string Description { get; set; }
        public string Action { get; set; }
    }
}
