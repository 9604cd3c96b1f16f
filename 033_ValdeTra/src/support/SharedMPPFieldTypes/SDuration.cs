/*
 * Plain settable copy of a duration: amount, time unit and estimated flag. It can be built from an
 * MPPDuration and turned back into one for a given MPPFile.
 */
using System;

namespace ValdeTra.support.SharedMPPFieldTypes
{
    /* Align with Velvario.MPP.MPPFieldType.MPPDuration */
    public class SDuration
    {
        public decimal Duration { get; set; }
        public ValdeTra.Mpp.TimeUnitsEnum Type { get; set; }
        public bool Estimated { get; set; }

        public SDuration() { }

        public SDuration(ValdeTra.Mpp.MPPDuration mppDuration)
        {
            this.Duration = mppDuration.Duration;
            this.Type = mppDuration.Type;
            this.Estimated = mppDuration.Estimated;
        }

        /// <summary>
        /// Every rebuilt duration gets false as the constructor's last argument.
        /// </summary>
        public ValdeTra.Mpp.MPPDuration GetMPPDuration(ValdeTra.Mpp.MPPFile file)
            => new ValdeTra.Mpp.MPPDuration(file, this.Duration, this.Type, this.Estimated, false);
    }
}
