/*
 * Converts MPP field values to and from plain values for sharing. GetSharedObject unwraps cost,
 * number, percent, units, date, status, bool, task mode and task type into their raw values, and
 * turns work and duration into SWork and SDuration objects. GetMPPObject rebuilds cost, work,
 * duration and date values from that shape as it looks after JSON deserialization.
 */
using System;
using ValdeTra.Mpp;
using Newtonsoft.Json.Linq;

namespace ValdeTra.support.SharedMPPFieldTypes
{
    public static class SharedMPPFieldUtils
    {
        public static object GetSharedObject(object valueField)
        {
            if (valueField is MPPCost)
            {
                return ((MPPCost)valueField).Cost;
            }
            else if (valueField is MPPWork)
            {
                return new SWork((MPPWork)valueField);
            }
            else if (valueField is MPPDuration)
            {
                return new SDuration((MPPDuration)valueField);
            }
            else if (valueField is MPPNumber)
            {
                return ((MPPNumber)valueField).Number;
            }
            else if (valueField is MPPPercent)
            {
                return ((MPPPercent)valueField).Percent;
            }
            else if (valueField is MPPUnits)
            {
                // Units are shared as their Percent value.
                return ((MPPUnits)valueField).Percent;
            }
            else if (valueField is MPPDate)
            {
                return ((MPPDate)valueField).Date;
            }
            else if (valueField is MPPStatus)
            {
                return ((MPPStatus)valueField).StatusType;
            }
            else if (valueField is MPPBool)
            {
                return ((MPPBool)valueField).Bool;
            }
            else if (valueField is MPPTaskMode)
            {
                return ((MPPTaskMode)valueField).TaskMode;
            }
            else if (valueField is MPPTaskType)
            {
                return ((MPPTaskType)valueField).TaskType;
            }

            // Any other type, including null, gives null.
            return null;
        }
        public static object GetMPPObject(MPPFile file, object sharedValue, int fieldType, bool isTask = true)
        {
            if (sharedValue == null) return null;
            // The numeric field id is mapped to its value type through the task table or the
            // resource table, depending on isTask.
            var fieldTypeObject = isTask ? GetFieldType.Task(fieldType) : GetFieldType.Resource(fieldType);
            switch (fieldTypeObject)
            {
                case MPPFieldType.MPPCost:
                    // A cost may arrive as a decimal or as a double; a double is converted to
                    // decimal.
                    if (sharedValue is decimal)
                    {
                        return new MPPCost(file, (decimal)sharedValue);
                    }

                    if (sharedValue is double)
                    {
                        return new MPPCost(file, (decimal)(double)sharedValue);
                    }

                    break;
                case MPPFieldType.MPPWork:
                    {
                        // Work and duration are expected as JObject, the form Json.NET gives a
                        // nested object read into an object-typed value. They are rebuilt through
                        // SWork or SDuration.
                        if (sharedValue is JObject workObject)
                        {
                            return workObject.ToObject<SWork>().GetMPPWork(file);
                        }

                        break;
                    }
                case MPPFieldType.MPPDuration:
                    if (sharedValue is JObject durationObject)
                    {
                        return durationObject.ToObject<SDuration>().GetMPPDuration(file);
                    }

                    break;
                case MPPFieldType.MPPDate:
                    if (sharedValue is DateTime)
                    {
                        // A date comes back as an ISO 8601 round-trip string, not as an MPPDate
                        // object.
                        return ((DateTime)sharedValue).ToString("o");
                    }

                    break;
                // Field types other than these four, and values of an unexpected form, give null.
                default:
                    return null;
            }

            return null;
        }
    }

    /// <summary>
    /// Serializable snapshot of an MPPWork, holding its raw value, amount, time unit and material
    /// label.
    /// </summary>
    public class SWork
    {
        public double MppWork { get; set; }
        public decimal Work { get; set; }
        public TimeUnitsEnum Type { get; set; }
        public string ResourceMaterialLabel { get; set; }

        public SWork() { }

        public SWork(MPPWork mppWork)
        {
            MppWork = mppWork.MppValue;
            Work = mppWork.Work;
            Type = mppWork.Type;
            // An empty label is stored as null, and GetMPPWork turns null back into an empty
            // string.
            ResourceMaterialLabel = string.IsNullOrEmpty(mppWork.ResourceMaterialLabel) ? null : mppWork.ResourceMaterialLabel;
        }
        public MPPWork GetMPPWork(MPPFile file)
        {
            return new MPPWork(file, MppWork, Work, Type) { ResourceMaterialLabel = ResourceMaterialLabel ?? "" };
        }
    }
}
