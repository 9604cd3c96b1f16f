/*
 * Root calendar component: each entry in VEvents becomes a nested block, and _Name is written as
 * X-WR-CALNAME.
 */
using System;
using System.Collections.Generic;

namespace Velvario.ICal.Standard.DataModel
{
    public class VCalendar
    {
        public List<VEvent> VEvents { get; set; }

        public string Version { get; set; }

        public string Method { get; set; }

        public string _Name { get; set; }
    }
}
