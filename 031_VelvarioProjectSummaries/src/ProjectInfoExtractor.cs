/*
 * Turns the first task of an MPP file into a ProjectModel and serializes it to JSON.
 * GetTaskModelJson copies a fixed set of schedule, cost and baseline properties into the model,
 * then calls GetTaskOtherFields to add extra fields picked by numeric field type. The extra values
 * are read through MPPFields, converted where possible by SharedMPPFieldUtils, and dropped when
 * empty or at their type's default. Both public methods read AllTasks[0] again on each call, so
 * they depend on the file passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.support.SharedMPPFieldTypes;
using Newtonsoft.Json;

namespace Velvario.ProjectSummaries
{
    /// <summary>
    /// Pairs a numeric field type id with its value. Value can hold different runtime types, such
    /// as a string, bool, decimal, DateTime or SDuration, so each entry's JSON shape depends on
    /// what was stored in it.
    /// </summary>
    public class FieldTypeAndValueModel
    {
        public int FieldType { get; set; }
        public object Value { get; set; }
    }

    // Unified data structure: base properties + one List<FieldTypeAndValueModel> for all other fields
    public class ProjectModel
    {
        /// <summary>
        /// GetTaskModelJson never assigns this, so it serializes as false.
        /// </summary>
        public bool IsPasswordProtected { get; set; }
        /// <summary>
        /// GetTaskModelJson always sets this to a list. That list is empty when no extra fields are
        /// requested or none have data.
        /// </summary>
        public List<FieldTypeAndValueModel> OtherFieldTypesAndValues { get; set; }

        // Base properties (always output in JSON)
        public string Name { get; set; }
        public int ID { get; set; }
        public MPPStatusTypeEnum? StatusType { get; set; }
        public DateTime? Start { get; set; }
        public DateTime? Finish { get; set; }
        public string PercentComplete { get; set; }
        public string PercentWorkComplete { get; set; }
        public SWork Work { get; set; }
        public SWork RemainingWork { get; set; }
        public string Cost { get; set; }
        public string RemainingCost { get; set; }
        public SDuration Duration { get; set; }
        public SDuration RemainingDuration { get; set; }
        public string VarianceStart { get; set; }
        public string VarianceFinish { get; set; }
        public DateTime? ActualStart { get; set; }
        public DateTime? ActualFinish { get; set; }
        public SWork ActualWork { get; set; }
        public string ActualCost { get; set; }
        public SDuration ActualDuration { get; set; }
        public DateTime? BaselineStart { get; set; }
        public DateTime? BaselineFinish { get; set; }
        public SWork BaselineWork { get; set; }
        public string BaselineCost { get; set; }
        public SDuration BaselineDuration { get; set; }

        // Parameterless constructor
        public ProjectModel() { }
    }

    public class ProjectInfoExtractor
    {
        private readonly MPPFile _file;

        /// <summary>
        /// The file is stored without any check, and it is read only when a public method runs.
        /// </summary>
        public ProjectInfoExtractor(MPPFile file)
        {
            _file = file;
        }

        // Builds the model from the first task, adds the other fields and serializes it to JSON
        public string GetTaskModelJson()
        {
            // Only the first entry of AllTasks is used, cast to Task.
            var task = (Task)_file.AllTasks[0];

            // Work and duration values are wrapped in SWork or SDuration only when present.
            // Otherwise they stay null, and Newtonsoft's default settings write null values as
            // JSON null.
            var model = new ProjectModel
            {
                ID = task.ID,
                Name = task.Name,
                StatusType = task.Status?.StatusType,
                Start = task.Start?.Date,
                Finish = task.Finish?.Date,
                PercentComplete = task.PercentComplete?.ToString(),
                PercentWorkComplete = task.PercentWorkComplete?.ToString(),
                Work = task.Work != null ? new SWork(task.Work) : null,
                RemainingWork = task.RemainingWork != null ? new SWork(task.RemainingWork) : null,
                Cost = task.Cost.ToString(),
                RemainingCost = task.RemainingCost.ToString(),
                Duration = task.Duration != null ? new SDuration(task.Duration) : null,
                RemainingDuration = task.RemainingDuration != null ? new SDuration(task.RemainingDuration) : null,
                VarianceStart = task.StartVariance.ToString(),
                VarianceFinish = task.FinishVariance.ToString(),
                ActualStart = task.ActualStart?.Date,
                ActualFinish = task.ActualFinish?.Date,
                ActualCost = task.ActualCost.ToString(),
                ActualWork = task.ActualWork != null ? new SWork(task.ActualWork) : null,
                ActualDuration = task.ActualDuration != null ? new SDuration(task.ActualDuration) : null,
                BaselineStart = task.BaselineStart?.Date,
                BaselineFinish = task.BaselineFinish?.Date,
                BaselineCost = task.BaselineCost.ToString(),
                BaselineWork = task.BaselineWork != null ? new SWork(task.BaselineWork) : null,
                BaselineDuration = task.BaselineDuration != null ? new SDuration(task.BaselineDuration) : null
            };
            // The field ids come from Utils.OtherTaskFieldsList.
            model.OtherFieldTypesAndValues = GetTaskOtherFields(Utils.OtherTaskFieldsList);

            // Default Newtonsoft settings are used, so every public property of the model is
            // written.
            return JsonConvert.SerializeObject(model);
        }

        // Returns a list of strongly-typed objects containing only the requested additional fields (that have data)
        public List<FieldTypeAndValueModel> GetTaskOtherFields(IEnumerable<int> fieldTypes)
        {
            var result = new List<FieldTypeAndValueModel>();
            // Copying into a list enumerates the input once and lets companion ids be appended
            // without changing the caller's sequence.
            var requestedFields = fieldTypes.ToList();
            // Empty input returns before any task lookup.
            if (requestedFields.Count <= 0) return result;
            // Automatically add countered dates.
            if (requestedFields.Contains(1285) && !requestedFields.Contains(1283))
            {
                // Companion ids go at the end of the list. For example, a request of [1285, 5]
                // becomes [1285, 5, 1283].
                requestedFields.Add(1283);
            }
            if (requestedFields.Contains(1286) && !requestedFields.Contains(1284))
            {
                requestedFields.Add(1284);
            }
            // This uses the same first task as GetTaskModelJson.
            var task = (Task)_file.AllTasks[0];

            foreach (var fieldType in requestedFields)
            {
                // Get the raw MPP value via MPPFields
                var rawValue = MPPFields.GetTaskPropertyValue(fieldType, task);
                // A field with no raw value is left out entirely rather than written with an empty
                // value.
                if (rawValue == null)
                    continue;

                // Normalize to a shared object if possible
                object value = SharedMPPFieldUtils.GetSharedObject(rawValue);
                // The string fallback still goes through the empty check below, so a raw value
                // whose text is empty is dropped.
                if (value == null)
                    value = rawValue.ToString(); // fallback

                // Skip if still the default/"empty" value (empty string, false, 0, 0.00, default DateTime, 0 duration)
                if (IsSharedObjectDefault(value))
                    continue;

                // Add the field with its actual type preserved
                result.Add(new FieldTypeAndValueModel
                {
                    FieldType = fieldType,
                    Value = value
                });
            }

            // Entries follow the order of requestedFields. A duplicated id is read and added once
            // for each time it appears.
            return result;
        }

        // Helper: checks if a shared object represents an "empty" / default value for its type
        private bool IsSharedObjectDefault(object sharedObject)
        {
            // Matching is by exact runtime type, and any type not listed counts as non-empty. For
            // example, a boxed int 0 is dropped, but a boxed long 0 or double 0.0 is kept.
            switch (sharedObject)
            {
                case string s:
                    return string.IsNullOrEmpty(s);
                case bool b:
                    return b == false;
                case decimal d:
                    return d == 0m;
                case int i:
                    return i == 0;
                case DateTime dt:
                    return dt == default;
                // Only the Duration amount is compared, so a zero duration counts as empty
                // whatever its other members hold.
                case SDuration sd:
                    return sd.Duration == 0m;
                default:
                    return false;
            }
        }
    }
}
