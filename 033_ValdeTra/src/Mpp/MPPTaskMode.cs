/*
 * Task mode field: the auto and manual scheduling values, and a MPPEnumField subclass that gives
 * each value a text key and a display text, accepts the value as an enum, int or string, and reads
 * or sets it through TaskMode.
 */
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// AUTO_SCHEDULED is 0, the enum's default value.
    /// </summary>
    public enum MPPTaskModeEnum { AUTO_SCHEDULED = 0, MANUALLY_SCHEDULED = 1 }

    public class MPPTaskMode : MPPEnumField<MPPTaskModeEnum>
    {
        private static readonly IDictionary<MPPTaskModeEnum, string[]> s_labels = new Dictionary<MPPTaskModeEnum, string[]>
        {
            { MPPTaskModeEnum.AUTO_SCHEDULED, new[] { "kTaskMode_Auto", "Auto Scheduled" } },
            { MPPTaskModeEnum.MANUALLY_SCHEDULED, new[] { "kTaskMode_Manually", "Manually Scheduled" } },
        };

        public MPPTaskMode(MPPFile _file, MPPTaskModeEnum _mode) : base(_file, _mode) { }
        public MPPTaskMode(MPPFile _file, int _mode) : base(_file, _mode) { }
        public MPPTaskMode(MPPFile _file, string _mode) : base(_file, _mode) { }

        protected override IDictionary<MPPTaskModeEnum, string[]> Labels { get { return s_labels; } }

        public MPPTaskModeEnum TaskMode
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
