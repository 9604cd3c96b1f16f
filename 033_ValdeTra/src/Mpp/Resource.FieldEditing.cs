using System;
using System.Globalization;
using System.Linq;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Editing a resource field by its field id, and the summary (merged) resources.
    /// </summary>
    public partial class Resource
    {
        /// <summary>
        /// A resource that stands for resources of several files merged under one name.
        /// </summary>
        public bool IsSummary
        {
            get { return Children.Count > 0; }
        }

        /// <summary>
        /// A summary resource with a single member.
        /// </summary>
        public bool IsSummarySingle
        {
            get { return Children.Count == 1; }
        }

        /// <summary>
        /// Sets a field from its text. The edit is registered for undo under bulkOperationGuid and
        /// canCalculateProject schedules the project afterwards. The same text again is ignored.
        /// Returns true when the resource changed.
        /// </summary>
        public bool SetField(int field, string value, Guid? bulkOperationGuid = null, bool canCalculateProject = true)
        {
            if (value == null)
            {
                value = string.Empty;
            }
            if (GetResourceFieldText(field, 0, ParentFile.Lang) == value)
            {
                return false;
            }
            ParentFile.undoManager.RegisterAction(UndoRedo.ActionType.Cell, this, ClassType.RESOURCE, field, bulkOperationGuid);

            string oldName = Name;
            bool ok = SetFieldValue(field, value);
            // A merged resource stands for its children, the files' own resources, which are saved
            // and looked up by name: they take the value, and the merged list its new name.
            foreach (Resource child in Children)
            {
                child.SetFieldValue(field, value);
            }
            if (ok && IsSummary && field == Column.RESOURCE_NAME && ParentFile.VisibleParent.AllResourcesMerged?.Remove(oldName) == true)
            {
                ParentFile.VisibleParent.AllResourcesMerged[Name] = this;
            }
            if (ok)
            {
                if (m_UpdateNeeded != null) m_UpdateNeeded.Bool = true;
                if (canCalculateProject)
                {
                    ParentFile.CalculateProject();
                }
            }
            return ok;
        }

        private bool SetFieldValue(int field, string value)
        {
            MPPFile file = ParentFile;
            switch (field)
            {
                case Column.RESOURCE_NAME:
                    Name = value;
                    return true;
                case Column.RESOURCE_NOTES:
                    Notes = value;
                    return true;
                case Column.RESOURCE_TYPE:
                    Type = new MPPResourceType(file, value);
                    return true;
                case Column.RESOURCE_BASE_CALENDAR:
                    MPXCalendar cal = file.getBaseCalendar(value);
                    if (cal == null) return false;
                    BaseCalendar = cal.Name;
                    if (ResourceCalendar != null && !ResourceCalendar.IsBaseCalendar)
                    {
                        ResourceCalendar.BaseCalendar = cal;
                    }
                    return true;
                case Column.RESOURCE_MAX_UNITS:
                    MPPPercent units = new MPPPercent(file, value);
                    if (!units.correct) return false;
                    MaxUnits = units;
                    return true;
                case Column.RESOURCE_STANDARD_RATE:
                    StandardRate = new MPPRate(file, value);
                    return true;
                case Column.RESOURCE_OVERTIME_RATE:
                    OvertimeRate = new MPPRate(file, value);
                    return true;
            }
            Type type = MPPFields.GetType(field, ClassType.RESOURCE);
            object typed = ParseFieldValue(type, value);
            if (typed == null && type != null && type != typeof(string))
            {
                return false;
            }
            MPPFields.SetResourcePropertyValue(field, this, typed);
            return true;
        }

        /// <summary>
        /// The value of a field of the given type from its text; null when the text does not fit.
        /// </summary>
        private object ParseFieldValue(Type type, string value)
        {
            MPPFile file = ParentFile;
            if (type == null || type == typeof(string)) return value;
            if (type == typeof(MPPDate))
            {
                DateTime date;
                if (value.Length == 0 || value.ToUpperInvariant() == "NA") return new MPPDate(file, DateTime.MinValue);
                if (DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out date)
                    || DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date))
                    return new MPPDate(file, date);
                return null;
            }
            if (type == typeof(MPPBool))
            {
                bool b;
                if (bool.TryParse(value, out b)) return new MPPBool(file, b);
                return new MPPBool(file, value == "1" || value.Equals(file.Lang.ValueForKey("kYes"), StringComparison.OrdinalIgnoreCase));
            }
            if (type == typeof(MPPCost)) return new MPPCost(file, value);
            if (type == typeof(MPPWork)) return new MPPWork(file, value);
            if (type == typeof(MPPDuration)) return new MPPDuration(file, value);
            if (type == typeof(MPPRate)) return new MPPRate(file, value);
            if (type == typeof(MPPPercent))
            {
                MPPPercent percent = new MPPPercent(file, value);
                return percent.correct ? percent : null;
            }
            if (type == typeof(MPPNumber))
            {
                decimal d;
                return decimal.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out d) ? new MPPNumber(file, d) : null;
            }
            if (type == typeof(int) || type == typeof(short) || type == typeof(decimal) || type == typeof(double))
            {
                decimal d;
                if (!decimal.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out d)) return null;
                return Convert.ChangeType(d, type);
            }
            if (type == typeof(MPPResourceType)) return new MPPResourceType(file, value);
            if (type == typeof(MPPAccrueAt)) return new MPPAccrueAt(file, value);
            if (type == typeof(MPPBookingType)) return new MPPBookingType(file, value);
            return null;
        }
    }
}
