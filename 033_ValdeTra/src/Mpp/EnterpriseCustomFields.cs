/*
 * Moves enterprise custom field data between an MPPFile and a neutral form held in four public
 * collections. GetData copies the task and resource field definitions, keyed by field id, and
 * turns each entry of every task's or resource's ECF into a ValueItem whose value is a formatted
 * string, a one-element string array or the raw text value. SetData goes the other way: it hands
 * copies of the definitions back to the file, converts value-list lookup entries and stored values
 * into MPP value objects, and adds them to the tasks and resources with matching unique ids. The
 * ConvertValue overloads do the per-value work in each direction, finding the definition by field
 * id in Task_Fields or Resource_Fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Summary description for EnterpriseCustomFields.
    /// </summary>
    public class EnterpriseCustomFields
    {
        public SortedList Task_Fields;
        public SortedList Resource_Fields;
        public List<ValueItem> Task_Values;
        public List<ValueItem> Resource_Values;

        /// <summary>
        /// One stored value: the unique id of its owning task or resource, the field id that keys
        /// Task_Fields or Resource_Fields, and the value in its exported form.
        /// </summary>
        public class ValueItem
        {
            public int uid;
            public int fieldid;
            public object value;

            public ValueItem(int _uid, int _fieldid, object _value)
            {
                uid = _uid;
                fieldid = _fieldid;
                value = _value;
            }
        }

        public EnterpriseCustomFields()
        {
            Task_Fields = new SortedList();
            Resource_Fields = new SortedList();
            Task_Values = new List<ValueItem>();
            Resource_Values = new List<ValueItem>();
        }

        /// <summary>
        /// Task_Fields and Resource_Fields must hold every fieldid used in the value lists, because
        /// each value is converted using the definition found under that id.
        /// </summary>
        public void SetData(MPPFile file)
        {
            // make sure ECF is populated because when mapping, the values will be lost
            file.Task_Enterprise_Extra_Fields = new SortedList(Task_Fields);
            file.Resource_Enterprise_Extra_Fields = new SortedList(Resource_Fields);

            foreach (CustomField field in Task_Fields.Values)
            {
                // Only value-list fields have their lookup entries converted, each replaced in
                // place by the MPP object for the field's Type, for example a Cost string "12.5"
                // becoming an MPPCost of 12.5.
                if (field.CustomAttribute == CustomField.CustomAttributes.ValueList)
                {
                    foreach (string key in field.LookupTable.Keys)
                    {
                        field.LookupTable[key] = ConvertValue(file, field, field.LookupTable[key]);
                    }
                }
            }

            // resource fields also use lookup tables
            foreach (CustomField field in Resource_Fields.Values)
            {
                if (field.CustomAttribute == CustomField.CustomAttributes.ValueList)
                {
                    foreach (string key in field.LookupTable.Keys)
                    {
                        field.LookupTable[key] = ConvertValue(file, field, field.LookupTable[key]);
                    }
                }
            }

            foreach (ValueItem item in Task_Values)
            {
                // Values whose uid matches no task are skipped, so they are not restored.
                Task task = file.getTaskByUniqueID(item.uid);
                if (task != null)
                {
                    // The ECF list is created the first time a task gets a value.
                    if (task.ECF == null)
                        task.ECF = new SortedList();

                    task.ECF.Add(item.fieldid, ConvertValue(file, item, true));
                }
            }

            foreach (ValueItem item in Resource_Values)
            {
                Resource resource = file.getResourceByUniqueID(item.uid);
                if (resource != null)
                {
                    if (resource.ECF == null)
                        resource.ECF = new SortedList();

                    // Resource values are converted against Resource_Fields, because isTask is
                    // false.
                    resource.ECF.Add(item.fieldid, ConvertValue(file, item, false));
                }
            }
        }

        /// <summary>
        /// All four collections are replaced, so state from an earlier call is discarded.
        /// </summary>
        public void GetData(MPPFile file)
        {
            Task_Fields = new SortedList(file.Task_Enterprise_Extra_Fields);
            Resource_Fields = new SortedList(file.Resource_Enterprise_Extra_Fields);
            Task_Values = new List<ValueItem>();
            Resource_Values = new List<ValueItem>();

            // load task values from every task - might not have any enterprise fields set in the ECF
            foreach (Task task in file.AllTasks)
            {
                // Tasks with no ECF entries add nothing to Task_Values.
                if (task.ECF == null || task.ECF.Count == 0)
                    continue;

                ValueItem item;
                object objValue;

                foreach (KeyValuePair<object, object> pair in task.ECF)
                {
                    objValue = ConvertValue(pair, true);
                    // A null result, from a field that is neither a value list nor a plain field
                    // or whose Type has no case, drops the entry, so SetData will not restore it.
                    if (objValue != null)
                    {
                        // The ECF key is cast to int, so keys are expected to be boxed field ids.
                        item = new ValueItem(task.UniqueID, (int)pair.Key, objValue);
                        Task_Values.Add(item);
                    }
                }
            }

            // load resource values from every resource - might not have any enterprise fields set in the ECF
            foreach (Resource resource in file.AllResources)
            {
                if (resource.ECF == null || resource.ECF.Count == 0)
                    continue;

                ValueItem item;
                object objValue;

                foreach (KeyValuePair<object, object> pair in resource.ECF)
                {
                    objValue = ConvertValue(pair, false);
                    if (objValue != null)
                    {
                        item = new ValueItem(resource.UniqueID, (int)pair.Key, objValue);
                        Resource_Values.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Export direction: an MPP value object becomes a string, a string array or the raw text,
        /// depending on the field definition.
        /// </summary>
        public object ConvertValue(KeyValuePair<object, object> pair, bool isTask)
        {
            // get the type for the field in the pair, then convert the value from the mpp type to CustomField type

            //return the value for the CF.Type
            object objValue = null;
            CustomField cf = (CustomField)(isTask ? Task_Fields[pair.Key] : Resource_Fields[pair.Key]);

            // check for value list
            if (cf.CustomAttribute == CustomField.CustomAttributes.ValueList)
                objValue = new string[] { cf.GetLookupKey(pair.Value) };

            // Only plain fields are formatted here; other attributes keep the value-list result or
            // null.
            if (cf.CustomAttribute == CustomField.CustomAttributes.None)
            {
                switch (cf.Type)
                {
                    case CustomField.FieldType.Cost:
                        // Numbers are formatted with the invariant culture, so the decimal
                        // separator is always a dot.
                        objValue = ((MPPCost)pair.Value).Cost.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case CustomField.FieldType.Date:
                    case CustomField.FieldType.Finish:
                    case CustomField.FieldType.Start:
                        // An empty date is exported as "NA"; on import TryParseExact fails on it
                        // and leaves DateTime.MinValue, so the empty date round-trips.
                        if (((MPPDate)pair.Value).Date == DateTime.MinValue)
                            objValue = "NA";
                        else
                            objValue = ((MPPDate)pair.Value).Date.ToString("MM/dd/yyyy hh:mm tt", System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case CustomField.FieldType.Duration:
                        objValue = ((MPPDuration)pair.Value).Duration.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case CustomField.FieldType.Flag:
                        // bool.ToString gives "True" or "False", which bool.Parse reads back.
                        objValue = ((MPPBool)pair.Value).Bool.ToString();
                        break;
                    case CustomField.FieldType.Number:
                        objValue = ((MPPNumber)pair.Value).Number.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case CustomField.FieldType.Text:
                        // for now just copy the text value, if there are issues, need to check the type here before setting
                        objValue = pair.Value;
                        break;
                }
            }

            return objValue;
        }

        /// <summary>
        /// Import direction for one stored value; isTask selects which definition list is searched
        /// for item.fieldid.
        /// </summary>
        public object ConvertValue(MPPFile file, ValueItem item, bool isTask)
        {
            CustomField cf = (CustomField)(isTask ? Task_Fields[item.fieldid] : Resource_Fields[item.fieldid]);

            // get the type for the field in the pair, then convert the value from the mpp type to CustomField type
            return ConvertValue(file, cf, item.value);
        }

        /// <summary>
        /// Dispatches on Type alone, not on CustomAttribute, so value-list lookup entries go
        /// through the same conversions; Text and any type without a case return the value
        /// unchanged.
        /// </summary>
        public object ConvertValue(MPPFile file, CustomField cf, object value)
        {
            //return the value for the CF.Type
            object objValue = value;

            switch (cf.Type)
            {
                case CustomField.FieldType.Cost:
                    decimal costValue = 0;
                    // An unparsable string leaves the cost at 0, since TryParse writes 0 on
                    // failure.
                    decimal.TryParse((string)value, out costValue);
                    objValue = new MPPCost(file, costValue);
                    break;
                case CustomField.FieldType.Date:
                case CustomField.FieldType.Finish:
                case CustomField.FieldType.Start:
                    // Strings from the export side are parsed; "NA" or an unparsable value becomes
                    // DateTime.MinValue.
                    DateTime dateValue = DateTime.MinValue;
                    // A DateTime is used directly; only a string goes through the exported
                    // pattern.
                    if (value is DateTime)
                        dateValue = (DateTime)value;
                    else
                        DateTime.TryParseExact((string)value, "MM/dd/yyyy hh:mm tt", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dateValue);
                    objValue = new MPPDate(file, dateValue);
                    break;
                case CustomField.FieldType.Duration:
                    objValue = new MPPDuration(file, (string)value);
                    break;
                case CustomField.FieldType.Flag:
                    // A bool is used directly; a string must read "true" or "false" in any case,
                    // or bool.Parse throws.
                    objValue = new MPPBool(file, value is bool ? (bool)value : bool.Parse((string)value));
                    break;
                case CustomField.FieldType.Number:
                    decimal numberValue = 0;
                    decimal.TryParse((string)value, out numberValue);
                    objValue = new MPPNumber(file, numberValue);
                    break;
            }

            return objValue;
        }

        public bool HasValues()
        {
            // True only when both lists exist and at least one of them holds a value.
            return (Task_Values != null && Resource_Values != null && (Task_Values.Count > 0 || Resource_Values.Count > 0));
        }

        /// <summary>
        /// Returns null when file or cf is null.
        /// </summary>
        public static object GetDefaultValue(MPPFile file, CustomField cf)
        {
            object defaultValue = null;

            if (file != null && cf != null)
            {
                // For a value list the default is the lookup entry for LookupDefaultValue, or null
                // if that key is not in the table.
                if (cf.CustomAttribute == CustomField.CustomAttributes.ValueList)
                    if (cf.LookupTable.ContainsKey(cf.LookupDefaultValue))
                        defaultValue = cf.LookupTable[cf.LookupDefaultValue];

                if (cf.CustomAttribute == CustomField.CustomAttributes.None)
                {
                    switch (cf.Type)
                    {
                        case CustomField.FieldType.Cost:
                            defaultValue = new MPPCost(file, 0L);
                            break;
                        case CustomField.FieldType.Date:
                        case CustomField.FieldType.Finish:
                        case CustomField.FieldType.Start:
                            defaultValue = new MPPDate(file, DateTime.MinValue);
                            break;
                        case CustomField.FieldType.Duration:
                            defaultValue = new MPPDuration(file, TimeSpan.Zero);
                            break;
                        case CustomField.FieldType.Flag:
                            defaultValue = new MPPBool(file, false);
                            break;
                        case CustomField.FieldType.Number:
                            defaultValue = new MPPNumber(file, 0d);
                            break;
                        case CustomField.FieldType.Text:
                            // Plain fields get an empty value of their type: zero cost, number and
                            // duration, DateTime.MinValue for dates, false for flags.
                            defaultValue = string.Empty;
                            break;
                    }
                }
            }
            return defaultValue;
        }
    }
}
