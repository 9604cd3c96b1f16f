/*
 * Task type field: fixed units, fixed duration or fixed work, with a text key and a display text
 * for each value, constructors that take the value as an enum, int or string, and TaskType to read
 * or set the stored value.
 */
using System.Collections.Generic;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    public enum MPPTaskTypeEnum { FIXED_UNITS = 0, FIXED_DURATION = 1, FIXED_WORK = 2 }

    public class MPPTaskType : MPPEnumField<MPPTaskTypeEnum>
    {
        private static readonly IDictionary<MPPTaskTypeEnum, string[]> s_labels = new Dictionary<MPPTaskTypeEnum, string[]>
        {
            { MPPTaskTypeEnum.FIXED_UNITS, new[] { "kTaskType_units", "Fixed Units" } },
            { MPPTaskTypeEnum.FIXED_DURATION, new[] { "kTaskType_duration", "Fixed Duration" } },
            { MPPTaskTypeEnum.FIXED_WORK, new[] { "kTaskType_work", "Fixed Work" } },
        };

        public MPPTaskType(MPPFile _file, MPPTaskTypeEnum _type) : base(_file, _type) { }
        public MPPTaskType(MPPFile _file, int _type) : base(_file, _type) { }
        public MPPTaskType(MPPFile _file, string _type) : base(_file, _type) { }

        protected override IDictionary<MPPTaskTypeEnum, string[]> Labels { get { return s_labels; } }

        public MPPTaskTypeEnum TaskType
        {
            get { return m_value; }
            set { m_value = value; }
        }

        /// <summary>
        /// Passes a FIXED_UNITS field bound to the file to the inherited GetList overload, which
        /// takes a field instance.
        /// </summary>
        public static ArrayList GetList(MPPFile _file)
        {
            return GetList(new MPPTaskType(_file, MPPTaskTypeEnum.FIXED_UNITS));
        }
    }
}
