/*
 * Turns raw field values into typed field objects tied to an MPPFile, and copies and checks them.
 * The text factory parses user or imported strings; the two object factories convert values that
 * arrive boxed. Each factory looks up a field kind from the class type and field number, switches
 * on it and builds the matching wrapper. Each returns null for missing input, for a kind with no
 * branch, or when a parse or cast throws. Clone makes new instances of a few field classes, and
 * CheckValue uses the text factory to decide whether a string is acceptable for a field.
 */
using System;
using System.Linq;
using ValdeTra.src.mpp.Agile;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Summary description for MPPField.
    /// </summary>
    public class MPPField
    {
        /// <summary>
        /// Validity flag, true by default; CheckValue treats an MPPField result as acceptable only
        /// while this and inrange are both true.
        /// </summary>
        public bool correct = true;
        /// <summary>
        /// Second validity flag, also true by default; CheckValue combines it with correct using
        /// AND, so either one being false rejects the value.
        /// </summary>
        public bool inrange = true;
        public MPPField()
        {
        }

        /// <summary>
        /// Parses text into the object type that the field number and class type map to. With
        /// allowEmpty false, an empty string returns null before any lookup. With allowEmpty true,
        /// the empty string still goes through the switch, so for example an INT field fails in
        /// Int32.Parse and also ends up null.
        /// </summary>
        public static object CreateField(MPPFile mFile, ClassType ClassType, int FieldType, string value, bool allowEmpty = false)
        {
            object ret = null;

            // CompareTo("") is 0 only for an empty string, so text made only of spaces is not
            // treated as empty and goes on to parsing.
            if ((value.CompareTo("") == 0) && (!allowEmpty))
                return ret;

            // This lookup is outside the try block, so an exception thrown while resolving the
            // field kind reaches the caller rather than becoming null.
            MPPFieldType MPPFieldType = GetFieldType.GetType(FieldType, ClassType, mFile);
            // Every branch makes a single assignment to ret, so an exception from a parse, cast or
            // constructor leaves ret null and the catch below returns that null.
            try
            {
                switch (MPPFieldType)
                {
                    case MPPFieldType.NONE:
                        ret = null;
                        break;
                    case MPPFieldType.INT:
                        // Int32.Parse uses the current culture. Text like "12.5" or "abc" throws
                        // here, and the caller gets null.
                        ret = Int32.Parse(value);
                        break;
                    case MPPFieldType.BOOL:
                        // Boolean.Parse accepts only "true" or "false" (any casing, surrounding
                        // whitespace allowed), so "1" or "yes" yields null.
                        ret = Boolean.Parse(value);
                        break;
                    case MPPFieldType.MPPAccrueAt:
                        ret = new MPPAccrueAt(mFile, value);
                        break;
                    case MPPFieldType.MPPAccrueType:
                        ret = new MPPAccrueType(value);
                        break;
                    case MPPFieldType.MPPBookingType:
                        ret = new MPPBookingType(mFile, value);
                        break;
                    case MPPFieldType.MPPBool:
                        ret = new MPPBool(mFile, value);
                        break;
                    case MPPFieldType.MPPConstraintType:
                        ret = new MPPConstraintType(mFile, value);
                        break;
                    case MPPFieldType.MPPCost:
                        // MPPCost's string constructor removes the file's currency symbol and then
                        // parses the text with the file's CurrencyFormat, so the text must follow
                        // that culture's separators.
                        ret = new MPPCost(mFile, value);
                        break;
                    case MPPFieldType.MPPCostRateTable:
                        ret = new MPPCostRateTable(value);
                        break;
                    case MPPFieldType.MPPDate:
                        // Only this branch passes allowEmpty on, so the date constructor can
                        // decide itself how to treat the empty text that was let through above.
                        ret = new MPPDate(mFile, value, allowEmpty);
                        break;
                    case MPPFieldType.MPPDuration:
                        ret = new MPPDuration(mFile, value);
                        break;
                    case MPPFieldType.MPPDurationVariance:
                        break;
                    case MPPFieldType.MPPEarnedValueMethod:
                        ret = new MPPEarnedValueMethod(mFile, value);
                        break;
                    case MPPFieldType.MPPNumber:
                        ret = new MPPNumber(mFile, value);
                        break;
                    case MPPFieldType.MPPPercent:
                        ret = new MPPPercent(mFile, value);
                        break;
                    case MPPFieldType.MPPUnits:
                        ret = new MPPUnits(mFile, value);
                        break;
                    case MPPFieldType.MPPRate:
                        ret = new MPPRate(mFile, value);
                        break;
                    case MPPFieldType.MPPRelationList:
                        ret = value;
                        break;
                    case MPPFieldType.MPPResourceType:
                        ret = new MPPResourceType(mFile, value);
                        break;
                    case MPPFieldType.MPPTaskType:
                        ret = new MPPTaskType(mFile, value);
                        break;
                    case MPPFieldType.MPPTaskMode:
                        ret = new MPPTaskMode(mFile, value);
                        break;
                    case MPPFieldType.MPPTextList:
                        ret = new MPPTextList(mFile, value);
                        break;
                    case MPPFieldType.MPPWork:
                        ret = new MPPWork(mFile, value);
                        break;
                    case MPPFieldType.MPPWorkContour:
                        // The contour is stored by number, so the text must be an integer string;
                        // Convert.ToInt32 on "Flat" throws and the result is null.
                        ret = new MPPWorkContour(mFile, Convert.ToInt32(value));
                        break;
                    case MPPFieldType.MPPWorkgroup:
                        ret = new MPPWorkgroup(mFile, value);
                        break;
                    case MPPFieldType.MPXCalendar:
                        // Matches by exact calendar Name, taking the first match or null. Each
                        // list item is cast to MPXCalendar, so an item of another type throws and
                        // the whole result becomes null.
                        ret = mFile.Calendars.Where(c => ((MPXCalendar)c).Name == value).FirstOrDefault();
                        // The two checks after the name lookup overwrite its result. Text equal to
                        // the localized "none" string, or ending in the localized project calendar
                        // label in parentheses, gets a fresh MPXCalendar for the file instead of a
                        // listed one.
                        if (value == mFile.Lang.ValueForKey("kcalendar_none"))
                            ret = new MPXCalendar(mFile);
                        if (value.EndsWith("(" + mFile.Lang.ValueForKey("kFRMCal_ProjCal") + ")"))
                            ret = new MPXCalendar(mFile); //the Project Calendar is stored as "(Project calendar)"
                        break;
                    case MPPFieldType.MPPStatus:
                        ret = value;
                        break;
                    case MPPFieldType.DECIMAL:
                        ret = decimal.Parse(value);
                        break;
                    case MPPFieldType.STRING:
                        ret = value;
                        break;

                    case MPPFieldType.MPPSprint:
                        // Linear scan over the file's sprints for the first one whose Title equals
                        // the text exactly, which is case-sensitive. The inner break leaves only
                        // the for loop, and the break after it leaves the switch. No match leaves
                        // ret null.
                        for (int i = 0; i < mFile.Sprints.Count; i++)
                        {
                            Sprint s = mFile.Sprints[i];
                            if (s.Title.Equals(value))
                            {
                                ret = s;
                                break;
                            }
                        }
                        break;

                    //find column by name
                    case MPPFieldType.MPPBoardColumn:
                        // Same first-match, case-sensitive Title search as for sprints, but over
                        // the file's board columns.
                        for (int i = 0; i < mFile.BoardColumns.Count; i++)
                        {
                            BoardColumn b = mFile.BoardColumns[i];
                            if (b.Title.Equals(value))
                            {
                                ret = b;
                                break;
                            }
                        }
                        break;

                }
            }
            catch
            {

            }
            // Kinds without a case, such as MPPDurationVariance, fall through with ret still null.
            return ret;
        }

        /// <summary>
        /// Create MPP12 vertion Object
        /// </summary>
        /// <param name="FieldType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static object CreateField(MPPFile mFile, ClassType ClassType, int FieldType, object value)
        {
            // Builds field objects from values already held as boxed objects. The (int) and
            // (double) casts are unboxing conversions, so they succeed only when the boxed type is
            // exactly int or double. A boxed short, long or float throws InvalidCastException, and
            // the catch turns that into null.
            object ret = null;
            if (value == null)
                return ret;

            try
            {
                MPPFieldType MPPFieldType;
                // Only TASK uses the task table; every other class type is resolved through the
                // resource table.
                if (ClassType == ClassType.TASK)
                    MPPFieldType = GetFieldType.Task(FieldType);
                else
                    MPPFieldType = GetFieldType.Resource(FieldType);


                switch (MPPFieldType)
                {
                    // An unmapped kind passes the input object through unchanged here, while the
                    // text factory returns null for NONE.
                    case MPPFieldType.NONE:
                        ret = value;
                        break;
                    case MPPFieldType.INT:
                        ret = (int)value;
                        break;
                    case MPPFieldType.MPPAccrueAt:
                        ret = new MPPAccrueAt(mFile, (int)value);
                        break;
                    case MPPFieldType.MPPAccrueType:
                        ret = new MPPAccrueType((int)value);
                        break;
                    case MPPFieldType.MPPBookingType:
                        ret = new MPPBookingType(mFile, (int)value);
                        break;
                    case MPPFieldType.MPPBool:
                        // Convert.ToBoolean accepts numbers (non-zero is true) and the strings
                        // "True"/"False". The 14 factory instead requires a boxed int and tests it
                        // against zero.
                        ret = new MPPBool(mFile, Convert.ToBoolean(value));
                        break;
                    case MPPFieldType.MPPConstraintType:
                        ret = new MPPConstraintType(mFile, (int)value);
                        break;
                    case MPPFieldType.MPPCost:
                        // MPPCost's double constructor divides by 100 before rounding through
                        // MPPUtility.getDecimal2, so a stored 12345.0 becomes a cost built from
                        // 123.45.
                        ret = new MPPCost(mFile, (double)value);
                        break;
                    case MPPFieldType.MPPCostRateTable:
                        ret = new MPPCostRateTable(mFile, (int)value);
                        break;
                    case MPPFieldType.MPPDate:
                        // A value that is not a DateTime is not rejected; it becomes
                        // DateTime.MinValue.
                        DateTime date = value is DateTime ? (DateTime)value : DateTime.MinValue;
                        ret = new MPPDate(mFile, date);
                        break;
                    case MPPFieldType.MPPDuration:
                        // Unlike the 14 factory, this passes the file's default schedule duration
                        // units along with the amount.
                        ret = new MPPDuration(mFile, Convert.ToDecimal((int)value), mFile.Options.Schedule.DurationTypeUnits);
                        break;
                    case MPPFieldType.MPPDurationVariance:
                        break;
                    case MPPFieldType.MPPEarnedValueMethod:
                        ret = new MPPEarnedValueMethod(mFile, (int)value);
                        break;
                    case MPPFieldType.MPPNumber:
                        // Numbers go through their string form, so MPPNumber's string parsing
                        // applies to whatever ToString produces for the boxed value.
                        ret = new MPPNumber(mFile, (value).ToString());
                        break;
                    case MPPFieldType.MPPPercent:
                        // A boxed Int16 is converted directly to decimal. Any other type is handed
                        // over as text, which keeps the Int16 case from hitting a failing unboxing
                        // cast.
                        if (value is Int16)
                        {
                            ret = new MPPPercent(mFile, Convert.ToDecimal((Int16)value));
                        }
                        else
                        {
                            ret = new MPPPercent(mFile, (value).ToString());
                        }
                        break;

                    case MPPFieldType.MPPRate:
                        ret = new MPPRate(mFile, (double)value);
                        break;
                    case MPPFieldType.MPPRelationList:
                        ret = value;
                        break;
                    case MPPFieldType.MPPResourceType:
                        ret = new MPPResourceType(mFile, (int)value);
                        break;
                    case MPPFieldType.MPPTaskType:
                        ret = new MPPTaskType(mFile, (int)value);
                        break;
                    case MPPFieldType.MPPTextList:
                        ret = new MPPTextList((value).ToString());
                        break;
                    case MPPFieldType.MPPWork:
                        ret = new MPPWork(mFile, (double)value);
                        break;
                    case MPPFieldType.MPPWorkgroup:
                        ret = new MPPWorkgroup(mFile, (int)value);
                        break;
                    case MPPFieldType.MPXCalendar:
                        // Calendars are not built from this input, so this kind yields null here.
                        // The 14 factory returns the input as is.
                        break;
                    case MPPFieldType.MPPStatus:
                        ret = value;
                        break;
                    case MPPFieldType.STRING:
                        ret = value.ToString();
                        break;
                }
            }
            catch { }
            return ret;
        }
        /// <summary>
        /// Create MPP14 vertion Object
        /// </summary>
        /// <param name="FieldType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static object CreateField14(MPPFile mFile, ClassType ClassType, int FieldType, object value)
        {
            // Same conversion as the object factory above, with a few differences. Booleans and
            // dates come from ints, and durations use the MPPDuration constructor without units.
            // This factory also has MPPUnits and MPPTaskMode branches and passes calendars
            // through.
            object ret = null;
            if (value == null)
                return ret;

            try
            {
                MPPFieldType MPPFieldType;
                if (ClassType == ClassType.TASK)
                    MPPFieldType = GetFieldType.Task(FieldType);
                else
                    MPPFieldType = GetFieldType.Resource(FieldType);


                switch (MPPFieldType)
                {
                    case MPPFieldType.NONE:
                        ret = value;
                        break;
                    case MPPFieldType.INT:
                        ret = (int)value;
                        break;
                    case MPPFieldType.MPPAccrueAt:
                        ret = new MPPAccrueAt(mFile, (int)value);
                        break;
                    case MPPFieldType.MPPAccrueType:
                        ret = new MPPAccrueType((int)value);
                        break;
                    case MPPFieldType.MPPBookingType:
                        ret = new MPPBookingType(mFile, (int)value);
                        break;
                    case MPPFieldType.MPPBool:
                        // A boxed int of 0 gives false, and any other int gives true. A boxed bool
                        // or short fails the cast, so the result is null.
                        ret = new MPPBool(mFile, (int)value != 0);
                        break;
                    case MPPFieldType.MPPConstraintType:
                        ret = new MPPConstraintType(mFile, (int)value);
                        break;
                    case MPPFieldType.MPPCost:
                        ret = new MPPCost(mFile, (double)value);
                        break;
                    case MPPFieldType.MPPCostRateTable:
                        ret = new MPPCostRateTable(mFile, (int)value);
                        break;
                    case MPPFieldType.MPPDate:
                        // The date is stored as an int and converted by MPPUtility.getDate2 before
                        // wrapping.
                        ret = new MPPDate(mFile, MPPUtility.getDate2((int)value));
                        break;
                    case MPPFieldType.MPPDuration:
                        ret = new MPPDuration(mFile, Convert.ToDecimal((int)value));
                        break;
                    case MPPFieldType.MPPDurationVariance:
                        break;
                    case MPPFieldType.MPPEarnedValueMethod:
                        ret = new MPPEarnedValueMethod(mFile, (int)value);
                        break;
                    case MPPFieldType.MPPNumber:
                        ret = new MPPNumber(mFile, (value).ToString());
                        break;
                    case MPPFieldType.MPPPercent:
                        if (value is Int16)
                        {
                            ret = new MPPPercent(mFile, Convert.ToDecimal((Int16)value));
                        }
                        else
                        {
                            ret = new MPPPercent(mFile, (value).ToString());
                        }
                        break;
                    case MPPFieldType.MPPRate:
                        ret = new MPPRate(mFile, (double)value);
                        break;
                    case MPPFieldType.MPPRelationList:
                        ret = value;
                        break;
                    case MPPFieldType.MPPResourceType:
                        ret = new MPPResourceType(mFile, (int)value);
                        break;
                    case MPPFieldType.MPPTaskMode:
                        // The stored flag is the inverse of what MPPTaskMode takes: 0 becomes 1
                        // and 1 becomes 0. Any other int, such as 2, becomes -1.
                        ret = new MPPTaskMode(mFile, 1 - (int)value);
                        break;
                    case MPPFieldType.MPPTaskType:
                        ret = new MPPTaskType(mFile, (int)value);
                        break;
                    case MPPFieldType.MPPTextList:
                        ret = new MPPTextList((value).ToString());
                        break;
                    case MPPFieldType.MPPWork:
                        ret = new MPPWork(mFile, (double)value);
                        break;
                    case MPPFieldType.MPPUnits:
                        // Units arrive as a boxed double and are passed straight to MPPUnits.
                        ret = new MPPUnits(mFile, (double)value);
                        break;
                    case MPPFieldType.MPPWorkgroup:
                        ret = new MPPWorkgroup(mFile, (int)value);
                        break;
                    case MPPFieldType.MPXCalendar:
                        // The calendar value is returned as received, with no lookup against
                        // mFile.Calendars.
                        ret = value;
                        break;
                    case MPPFieldType.MPPStatus:
                        ret = value;
                        break;
                    case MPPFieldType.STRING:
                        ret = value.ToString();
                        break;
                }
            }
            catch { }
            return ret;
        }
        /// <summary>
        /// Clone MPPField Objects.
        /// </summary>
        /// <param name="field">Object to be cloned.</param>
        /// <returns></returns>
        public static MPPField Clone(MPPField field)
        {
            if (field is MPPWork)
            {
                MPPWork mppField = (MPPWork)field;
                // The MPPWork copy constructor is used, and ResourceMaterialLabel is then copied
                // explicitly on the next line.
                MPPWork ret = new MPPWork(mppField.ParentFile, mppField);
                ret.ResourceMaterialLabel = mppField.ResourceMaterialLabel;
                return ret;
            }
            else if (field is MPPCost)
            {
                MPPCost mppField = (MPPCost)field;
                // MPPCost keeps its amount as a decimal, so the new instance holds an independent
                // copy of Cost.
                MPPCost ret = new MPPCost(mppField.ParentFile, mppField.Cost);
                return ret;
            }
            else if (field is MPPDuration)
            {
                MPPDuration mppField = (MPPDuration)field;
                MPPDuration ret = new MPPDuration(mppField.ParentFile, mppField);
                return ret;
            }
            else if (field is MPPDate)
            {
                MPPDate mppField = (MPPDate)field;
                MPPDate ret = new MPPDate(mppField.ParentFile, mppField.Date);
                return ret;
            }
            else if (field is MPPBool)
            {
                MPPBool mppField = (MPPBool)field;
                MPPBool ret = new MPPBool(mppField.ParentFile, mppField.Bool);
                return ret;
            }
            else if (field is MPPRate)
            {
                MPPRate mppField = (MPPRate)field;
                // Both the rate amount and its Type are carried over; the copy takes them from the
                // source.
                MPPRate ret = new MPPRate(mppField.ParentFile, mppField.Cost, mppField.Type);
                return ret;
            }
            else if (field is MPPNumber)
            {
                MPPNumber mppField = (MPPNumber)field;
                MPPNumber ret = new MPPNumber(mppField.ParentFile, mppField.Number);
                return ret;
            }
            else if (field is MPPPercent)
            {
                MPPPercent mppField = (MPPPercent)field;
                MPPPercent ret = new MPPPercent(mppField.ParentFile, mppField.Percent);
                return ret;
            }
            else if (field is MPPUnits)
            {
                MPPUnits mppField = (MPPUnits)field;
                // Built with a zero amount first, then Percent is copied from the source, so the
                // copy ends with the source's percentage.
                MPPUnits ret = new MPPUnits(mppField.ParentFile, 0d);
                ret.Percent = mppField.Percent;
                return ret;
            }
            return null;
        }
        /// <summary>
        /// Validate the correctness of a Field
        /// </summary>
        /// <param name="mFile"></param>
        /// <param name="classType"></param>
        /// <param name="fieldType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool CheckValue(MPPFile mFile, ClassType classType, int fieldType, string value)
        {
            // Passing allowEmpty as true makes empty text go through the factory. It therefore
            // counts as valid only if the field kind can produce a non-null value from it, as
            // STRING or MPPStatus do.
            object ret = CreateField(mFile, classType, fieldType, value, true);
            if (ret != null)
            {
                // Results that are MPPField instances are judged by their flags. Plain results
                // such as int, decimal, string, a boxed false, a Sprint or a BoardColumn count as
                // valid just by existing.
                if (ret is MPPField)
                {
                    return ((MPPField)ret).correct && ((MPPField)ret).inrange;
                }
                return true;
            }
            // A null result means the text failed to parse, named no known sprint, column or
            // calendar, or mapped to a kind with no branch. For example "abc" for an INT field
            // ends here and returns false.
            return false;
        }
    }
}
