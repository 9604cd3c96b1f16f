/*
 * Copies selected field values from source tasks or resources onto target ones, cycling through
 * the sources when the targets outnumber them. Each target takes the next source from an endless
 * enumerator. Every selected field is read as text from that source and written to the target. All
 * writes share one bulk-fill Guid, and the project is recalculated once at the end rather than
 * once per field.
 */
using ValdeTra.Mpp;
using System;
using System.Collections.Generic;

namespace ValdeTra.support.Fill
{
    public static class FillManager
    {
        public static void FillForSelection(Mpp.ViewData viewData, System.Collections.Generic.List<object> entitiesToFillFrom, System.Collections.Generic.List<object> entitiesToFill, System.Collections.Generic.List<int> selectedFields, FillType type, Guid? bulkFillGuid = null, bool canCalculateProject = true)
        {
            if (viewData == null || entitiesToFillFrom == null || entitiesToFill == null || selectedFields == null) return;
            // An empty source list returns before the endless enumerator is built, because cycling
            // nothing would never produce an item.
            if (entitiesToFillFrom.Count == 0) return;

            var mppFile = viewData.mFile;

            // Reverses the caller's lists in place so filling runs from the bottom. With sources
            // [A,B] and targets [1,2,3], a normal fill gives 1 gets A, 2 gets B, 3 gets A; Up
            // gives 3 gets B, 2 gets A, 1 gets B.
            if (type == FillType.Up)
            {
                entitiesToFill.Reverse();
                entitiesToFillFrom.Reverse();
            }

            var circularList = entitiesToFillFrom.Circular().GetEnumerator();
            // A fresh Guid groups this call's writes when the caller supplies none, so one caller
            // can also join several fills under the same Guid.
            if (!bulkFillGuid.HasValue)
            {
                bulkFillGuid = Guid.NewGuid();
            }

            viewData.mFile.UseAlertPreviousResult = true;
            foreach (var entityFill in entitiesToFill)
            {
                circularList.MoveNext();
                var entityFillFrom = circularList.Current;
                foreach (var fieldId in selectedFields)
                {
                    if (entityFillFrom is Task task && entityFill is Task taskToFill)
                    {
                        var text = task.GetTaskFieldText(fieldId, 0, mppFile.Lang);
                        // Per-field recalculation is off here; the single CalculateProject call at
                        // the end covers all writes when canCalculateProject is true.
                        taskToFill.SetField(fieldId, text, validate: false, canCalculateProject: false, bulkFillGuid, incrementID: false, forceReadOnly: true);
                    }
                    else if (entityFillFrom is Resource resource && entityFill is Resource resourceToFill)
                    {
                        var mppToFill = resource.ParentFile;
                        var resourceName = resource.GetResourceFieldText(fieldId, 0, mppFile.Lang);
                        // For field 1, the text gets a numbered suffix until no key in
                        // AllResourcesMerged matches it: with "Bob" and "Bob (1)" taken, it
                        // becomes "Bob (2)".
                        if (fieldId == 1)
                        {
                            var oldResourceName = resourceName;
                            if (mppToFill.AllResourcesMerged.ContainsKey(resourceName))
                            {
                                var i = 1;
                                resourceName = $"{oldResourceName} ({i})";
                                while (mppToFill.AllResourcesMerged.ContainsKey(resourceName))
                                {
                                    i++;
                                    resourceName = $"{oldResourceName} ({i})";
                                }
                            }
                        }

                        resourceToFill.SetField(fieldId, resourceName, bulkFillGuid, true);
                    }
                }
            }

            if (canCalculateProject) viewData.mFile.CalculateProject();
        }
    }
}
