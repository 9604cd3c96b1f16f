/*
 * Reads and writes fields of Task, Resource and ResourceAssignment objects by numeric id, without
 * a per-field switch. At type initialization, FieldNames scans Column's int constants and pairs
 * each id with the public property named like the constant, building one table for tasks and one
 * for resources. The get and set methods send enterprise ids to the item's ECF list. All other ids
 * go through PropertyName to GetValue or SetValue, which use delegates compiled on first use and
 * cached under a lock. It also holds F_ constants copied from Column, and the header/footer
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Reads and writes a field of a task, resource or assignment by its field id. The ids are the
    /// TASK_ and RESOURCE_ constants of Column; each is bound to the property of the same name. Ids
    /// carrying the 0x8000 bit are enterprise custom fields, kept in the item's ECF list.
    /// </summary>
    public static class MPPFields
    {
        /// <summary>
        /// Sort keys are field ids; None (0xFFFF) marks an unused key.
        /// </summary>
        public enum SortCriteria
        {
            /// <summary>
            /// Only None is declared, so every other sort key is a field id held as an undeclared
            /// member value of this enum.
            /// </summary>
            None = 0xFFFF
        }

        /// <summary>
        /// Project fields that a header or footer can show: the stored code and, at the same index,
        /// the name used in the "&amp;[...]" placeholder.
        /// </summary>
        public static readonly string[] HF_TASKS = new string[]
        {
            "% Complete", "% Work Complete", "Actual Cost", "Actual Duration", "Actual Finish", "Actual Start", "Actual Work",
            "Baseline Cost", "Baseline Duration", "Baseline Finish", "Baseline Start", "Baseline Work", "Cost", "Duration",
            "Finish", "Fixed Cost", "Notes", "Remaining Cost", "Remaining Duration", "Remaining Work", "Start", "Work"
        };

        /// <summary>
        /// Runs parallel to HF_TASKS: entry i here is the stored code for the name at entry i
        /// there. Both arrays hold 22 entries in the same order, so a field added, removed or moved
        /// in one must be changed at the same index in the other.
        /// </summary>
        public static readonly string[] HF_KEYS = new string[]
        {
            Key(Column.TASK_PERCENT_COMPLETE), Key(Column.TASK_PERCENT_WORK_COMPLETE), Key(Column.TASK_ACTUAL_COST),
            Key(Column.TASK_ACTUAL_DURATION), Key(Column.TASK_ACTUAL_FINISH), Key(Column.TASK_ACTUAL_START), Key(Column.TASK_ACTUAL_WORK),
            Key(Column.TASK_BASELINE_COST), Key(Column.TASK_BASELINE_DURATION), Key(Column.TASK_BASELINE_FINISH),
            Key(Column.TASK_BASELINE_START), Key(Column.TASK_BASELINE_WORK), Key(Column.TASK_COST), Key(Column.TASK_DURATION),
            Key(Column.TASK_FINISH), Key(Column.TASK_FIXED_COST), Key(Column.TASK_NOTES), Key(Column.TASK_REMAINING_COST),
            Key(Column.TASK_REMAINING_DURATION), Key(Column.TASK_REMAINING_WORK), Key(Column.TASK_START), Key(Column.TASK_WORK)
        };

        /// <summary>
        /// Wraps an id in the stored code form, so an id of 12 gives "&amp;N12&amp;".
        /// </summary>
        private static string Key(int fieldId)
        {
            return "&N" + fieldId + "&";
        }

        /// <summary>
        /// Each F_ constant is a const copy of a Column value, so the compiler writes the number
        /// into every caller, and a change in Column reaches those callers only after they are
        /// rebuilt. The id-to-property tables further down are built from Column by reflection and
        /// never read these constants.
        /// </summary>
        public const int F_RESOURCE_ID = Column.RESOURCE_ID;
        public const int F_RESOURCE_NAME = Column.RESOURCE_NAME;
        public const int F_RESOURCE_INITIALS = Column.RESOURCE_INITIALS;
        public const int F_RESOURCE_GROUP = Column.RESOURCE_GROUP;
        public const int F_RESOURCE_MAX_UNITS = Column.RESOURCE_MAX_UNITS;
        public const int F_RESOURCE_BASE_CALENDAR = Column.RESOURCE_BASE_CALENDAR;
        /// <summary>
        /// The name here differs from the Column member it copies, so a search for uses of
        /// RESOURCE_STANDARD_RATE will not find callers that use this constant.
        /// </summary>
        public const int F_RESOURCE_COST_PER_HOUR = Column.RESOURCE_STANDARD_RATE;
        public const int F_RESOURCE_OVERTIME_RATE = Column.RESOURCE_OVERTIME_RATE;
        public const int F_RESOURCE_TEXT1 = Column.RESOURCE_TEXT1;
        public const int F_RESOURCE_TEXT2 = Column.RESOURCE_TEXT2;
        public const int F_RESOURCE_CODE = Column.RESOURCE_CODE;
        public const int F_RESOURCE_ACTUAL_COST = Column.RESOURCE_ACTUAL_COST;
        public const int F_RESOURCE_COST = Column.RESOURCE_COST;
        public const int F_RESOURCE_WORK = Column.RESOURCE_WORK;
        public const int F_RESOURCE_ACTUAL_WORK = Column.RESOURCE_ACTUAL_WORK;
        public const int F_RESOURCE_BASELINE_WORK = Column.RESOURCE_BASELINE_WORK;
        public const int F_RESOURCE_OVERTIME_WORK = Column.RESOURCE_OVERTIME_WORK;
        public const int F_RESOURCE_BASELINE_COST = Column.RESOURCE_BASELINE_COST;
        public const int F_RESOURCE_COST_PER_USE = Column.RESOURCE_COST_PER_USE;
        public const int F_RESOURCE_ACCRUE_AT = Column.RESOURCE_ACCRUE_AT;
        public const int F_RESOURCE_REMAINING_COST = Column.RESOURCE_REMAINING_COST;
        public const int F_RESOURCE_REMAINING_WORK = Column.RESOURCE_REMAINING_WORK;
        public const int F_RESOURCE_WORK_VARIANCE = Column.RESOURCE_WORK_VARIANCE;
        public const int F_RESOURCE_COST_VARIANCE = Column.RESOURCE_COST_VARIANCE;
        public const int F_RESOURCE_OVERALLOCATED = Column.RESOURCE_OVERALLOCATED;
        public const int F_RESOURCE_PEAK = Column.RESOURCE_PEAK;
        public const int F_RESOURCE_UNIQUE_ID = Column.RESOURCE_UNIQUE_ID;
        public const int F_RESOURCE_NOTES = Column.RESOURCE_NOTES;
        /// <summary>
        /// Also named differently from its source: the value is RESOURCE_PERCENT_WORK_COMPLETE,
        /// though the constant reads PERCENT_ALLOCATED.
        /// </summary>
        public const int F_RESOURCE_PERCENT_ALLOCATED = Column.RESOURCE_PERCENT_WORK_COMPLETE;
        public const int F_RESOURCE_TEXT3 = Column.RESOURCE_TEXT3;
        public const int F_RESOURCE_TEXT4 = Column.RESOURCE_TEXT4;
        public const int F_RESOURCE_TEXT5 = Column.RESOURCE_TEXT5;
        public const int F_RESOURCE_OBJECTS = Column.RESOURCE_OBJECTS;
        public const int F_RESOURCE_LINKED_FIELDS = Column.RESOURCE_LINKED_FIELDS;
        /// <summary>
        /// Copies RESOURCE_EMAIL_ADDRESS under a shorter name.
        /// </summary>
        public const int F_RESOURCE_EMAIL = Column.RESOURCE_EMAIL_ADDRESS;
        public const int F_RESOURCE_REGULAR_WORK = Column.RESOURCE_REGULAR_WORK;
        public const int F_RESOURCE_ACTUAL_OVERTIME_WORK = Column.RESOURCE_ACTUAL_OVERTIME_WORK;
        public const int F_RESOURCE_REMAINING_OVERTIME_WORK = Column.RESOURCE_REMAINING_OVERTIME_WORK;
        public const int F_RESOURCE_OVERTIME_COST = Column.RESOURCE_OVERTIME_COST;
        public const int F_RESOURCE_ACTUAL_OVERTIME_COST = Column.RESOURCE_ACTUAL_OVERTIME_COST;
        public const int F_RESOURCE_REMAINING_OVERTIME_COST = Column.RESOURCE_REMAINING_OVERTIME_COST;
        public const int F_RESOURCE_BCWS = Column.RESOURCE_BCWS;
        public const int F_RESOURCE_BCWP = Column.RESOURCE_BCWP;
        public const int F_RESOURCE_ACWP = Column.RESOURCE_ACWP;
        public const int F_RESOURCE_SV = Column.RESOURCE_SV;
        public const int F_RESOURCE_AVAILABLE_FROM = Column.RESOURCE_AVAILABLE_FROM;
        public const int F_RESOURCE_AVAILABLE_TO = Column.RESOURCE_AVAILABLE_TO;
        public const int F_RESOURCE_TEXT6 = Column.RESOURCE_TEXT6;
        public const int F_RESOURCE_TEXT7 = Column.RESOURCE_TEXT7;
        public const int F_RESOURCE_TEXT8 = Column.RESOURCE_TEXT8;
        public const int F_RESOURCE_TEXT9 = Column.RESOURCE_TEXT9;
        public const int F_RESOURCE_TEXT10 = Column.RESOURCE_TEXT10;
        public const int F_RESOURCE_START1 = Column.RESOURCE_START1;
        public const int F_RESOURCE_START2 = Column.RESOURCE_START2;
        public const int F_RESOURCE_START3 = Column.RESOURCE_START3;
        public const int F_RESOURCE_START4 = Column.RESOURCE_START4;
        public const int F_RESOURCE_START5 = Column.RESOURCE_START5;
        public const int F_RESOURCE_FINISH1 = Column.RESOURCE_FINISH1;
        public const int F_RESOURCE_FINISH2 = Column.RESOURCE_FINISH2;
        public const int F_RESOURCE_FINISH3 = Column.RESOURCE_FINISH3;
        public const int F_RESOURCE_FINISH4 = Column.RESOURCE_FINISH4;
        public const int F_RESOURCE_FINISH5 = Column.RESOURCE_FINISH5;
        public const int F_RESOURCE_NUMBER1 = Column.RESOURCE_NUMBER1;
        public const int F_RESOURCE_NUMBER2 = Column.RESOURCE_NUMBER2;
        public const int F_RESOURCE_NUMBER3 = Column.RESOURCE_NUMBER3;
        public const int F_RESOURCE_NUMBER4 = Column.RESOURCE_NUMBER4;
        public const int F_RESOURCE_NUMBER5 = Column.RESOURCE_NUMBER5;
        public const int F_RESOURCE_DURATION1 = Column.RESOURCE_DURATION1;
        public const int F_RESOURCE_DURATION2 = Column.RESOURCE_DURATION2;
        public const int F_RESOURCE_DURATION3 = Column.RESOURCE_DURATION3;
        public const int F_RESOURCE_COST1 = Column.RESOURCE_COST1;
        public const int F_RESOURCE_COST2 = Column.RESOURCE_COST2;
        public const int F_RESOURCE_COST3 = Column.RESOURCE_COST3;
        /// <summary>
        /// FLAG10 is declared ahead of FLAG1. Order among these declarations has no effect, since
        /// each value comes from Column by name.
        /// </summary>
        public const int F_RESOURCE_FLAG10 = Column.RESOURCE_FLAG10;
        public const int F_RESOURCE_FLAG1 = Column.RESOURCE_FLAG1;
        public const int F_RESOURCE_FLAG2 = Column.RESOURCE_FLAG2;
        public const int F_RESOURCE_FLAG3 = Column.RESOURCE_FLAG3;
        public const int F_RESOURCE_FLAG4 = Column.RESOURCE_FLAG4;
        public const int F_RESOURCE_FLAG5 = Column.RESOURCE_FLAG5;
        public const int F_RESOURCE_FLAG6 = Column.RESOURCE_FLAG6;
        public const int F_RESOURCE_FLAG7 = Column.RESOURCE_FLAG7;
        public const int F_RESOURCE_FLAG8 = Column.RESOURCE_FLAG8;
        public const int F_RESOURCE_FLAG9 = Column.RESOURCE_FLAG9;
        public const int F_RESOURCE_HYPERLINK = Column.RESOURCE_HYPERLINK;
        public const int F_RESOURCE_HYPERLINK_ADDRESS = Column.RESOURCE_HYPERLINK_ADDRESS;
        public const int F_RESOURCE_HYPERLINK_SUBADDRESS = Column.RESOURCE_HYPERLINK_SUBADDRESS;
        public const int F_RESOURCE_HYPERLINK_HREF = Column.RESOURCE_HYPERLINK_HREF;
        public const int F_RESOURCE_ASSIGNMENT = Column.RESOURCE_ASSIGNMENT;
        public const int F_RESOURCE_TASK_SUMMARY_NAME = Column.RESOURCE_TASK_SUMMARY_NAME;
        public const int F_RESOURCE_CAN_LEVEL = Column.RESOURCE_CAN_LEVEL;
        /// <summary>
        /// Given as the number 165 rather than a Column member. FieldNames, which reads only
        /// Column, maps this id to a property only if Column also has a RESOURCE_ constant with
        /// that value.
        /// </summary>
        public const int F_RESOURCE_PARENTTASK = 165;
        public const int F_RESOURCE_COST4 = Column.RESOURCE_COST4;
        public const int F_RESOURCE_COST5 = Column.RESOURCE_COST5;
        public const int F_RESOURCE_COST6 = Column.RESOURCE_COST6;
        public const int F_RESOURCE_COST7 = Column.RESOURCE_COST7;
        public const int F_RESOURCE_COST8 = Column.RESOURCE_COST8;
        public const int F_RESOURCE_COST9 = Column.RESOURCE_COST9;
        public const int F_RESOURCE_COST10 = Column.RESOURCE_COST10;
        public const int F_RESOURCE_DATE1 = Column.RESOURCE_DATE1;
        public const int F_RESOURCE_DATE2 = Column.RESOURCE_DATE2;
        public const int F_RESOURCE_DATE3 = Column.RESOURCE_DATE3;
        public const int F_RESOURCE_DATE4 = Column.RESOURCE_DATE4;
        public const int F_RESOURCE_DATE5 = Column.RESOURCE_DATE5;
        public const int F_RESOURCE_DATE6 = Column.RESOURCE_DATE6;
        public const int F_RESOURCE_DATE7 = Column.RESOURCE_DATE7;
        public const int F_RESOURCE_DATE8 = Column.RESOURCE_DATE8;
        public const int F_RESOURCE_DATE9 = Column.RESOURCE_DATE9;
        public const int F_RESOURCE_DATE10 = Column.RESOURCE_DATE10;
        public const int F_RESOURCE_DURATION4 = Column.RESOURCE_DURATION4;
        public const int F_RESOURCE_DURATION5 = Column.RESOURCE_DURATION5;
        public const int F_RESOURCE_DURATION6 = Column.RESOURCE_DURATION6;
        public const int F_RESOURCE_DURATION7 = Column.RESOURCE_DURATION7;
        public const int F_RESOURCE_DURATION8 = Column.RESOURCE_DURATION8;
        public const int F_RESOURCE_DURATION9 = Column.RESOURCE_DURATION9;
        public const int F_RESOURCE_DURATION10 = Column.RESOURCE_DURATION10;
        public const int F_RESOURCE_FINISH6 = Column.RESOURCE_FINISH6;
        public const int F_RESOURCE_FINISH7 = Column.RESOURCE_FINISH7;
        public const int F_RESOURCE_FINISH8 = Column.RESOURCE_FINISH8;
        public const int F_RESOURCE_FINISH9 = Column.RESOURCE_FINISH9;
        public const int F_RESOURCE_FINISH10 = Column.RESOURCE_FINISH10;
        public const int F_RESOURCE_FLAG11 = Column.RESOURCE_FLAG11;
        public const int F_RESOURCE_FLAG12 = Column.RESOURCE_FLAG12;
        public const int F_RESOURCE_FLAG13 = Column.RESOURCE_FLAG13;
        public const int F_RESOURCE_FLAG14 = Column.RESOURCE_FLAG14;
        public const int F_RESOURCE_FLAG15 = Column.RESOURCE_FLAG15;
        public const int F_RESOURCE_FLAG16 = Column.RESOURCE_FLAG16;
        public const int F_RESOURCE_FLAG17 = Column.RESOURCE_FLAG17;
        public const int F_RESOURCE_FLAG18 = Column.RESOURCE_FLAG18;
        public const int F_RESOURCE_FLAG19 = Column.RESOURCE_FLAG19;
        public const int F_RESOURCE_FLAG20 = Column.RESOURCE_FLAG20;
        public const int F_RESOURCE_NUMBER6 = Column.RESOURCE_NUMBER6;
        public const int F_RESOURCE_NUMBER7 = Column.RESOURCE_NUMBER7;
        public const int F_RESOURCE_NUMBER8 = Column.RESOURCE_NUMBER8;
        public const int F_RESOURCE_NUMBER9 = Column.RESOURCE_NUMBER9;
        public const int F_RESOURCE_NUMBER10 = Column.RESOURCE_NUMBER10;
        public const int F_RESOURCE_NUMBER11 = Column.RESOURCE_NUMBER11;
        public const int F_RESOURCE_NUMBER12 = Column.RESOURCE_NUMBER12;
        public const int F_RESOURCE_NUMBER13 = Column.RESOURCE_NUMBER13;
        public const int F_RESOURCE_NUMBER14 = Column.RESOURCE_NUMBER14;
        public const int F_RESOURCE_NUMBER15 = Column.RESOURCE_NUMBER15;
        public const int F_RESOURCE_NUMBER16 = Column.RESOURCE_NUMBER16;
        public const int F_RESOURCE_NUMBER17 = Column.RESOURCE_NUMBER17;
        public const int F_RESOURCE_NUMBER18 = Column.RESOURCE_NUMBER18;
        public const int F_RESOURCE_NUMBER19 = Column.RESOURCE_NUMBER19;
        public const int F_RESOURCE_NUMBER20 = Column.RESOURCE_NUMBER20;
        public const int F_RESOURCE_START6 = Column.RESOURCE_START6;
        public const int F_RESOURCE_START7 = Column.RESOURCE_START7;
        public const int F_RESOURCE_START8 = Column.RESOURCE_START8;
        public const int F_RESOURCE_START9 = Column.RESOURCE_START9;
        public const int F_RESOURCE_START10 = Column.RESOURCE_START10;
        public const int F_RESOURCE_TEXT11 = Column.RESOURCE_TEXT11;
        public const int F_RESOURCE_TEXT12 = Column.RESOURCE_TEXT12;
        public const int F_RESOURCE_TEXT13 = Column.RESOURCE_TEXT13;
        public const int F_RESOURCE_TEXT14 = Column.RESOURCE_TEXT14;
        public const int F_RESOURCE_TEXT15 = Column.RESOURCE_TEXT15;
        public const int F_RESOURCE_TEXT16 = Column.RESOURCE_TEXT16;
        public const int F_RESOURCE_TEXT17 = Column.RESOURCE_TEXT17;
        public const int F_RESOURCE_TEXT18 = Column.RESOURCE_TEXT18;
        public const int F_RESOURCE_TEXT19 = Column.RESOURCE_TEXT19;
        public const int F_RESOURCE_TEXT20 = Column.RESOURCE_TEXT20;
        public const int F_RESOURCE_TEXT21 = Column.RESOURCE_TEXT21;
        public const int F_RESOURCE_TEXT22 = Column.RESOURCE_TEXT22;
        public const int F_RESOURCE_TEXT23 = Column.RESOURCE_TEXT23;
        public const int F_RESOURCE_TEXT24 = Column.RESOURCE_TEXT24;
        public const int F_RESOURCE_TEXT25 = Column.RESOURCE_TEXT25;
        public const int F_RESOURCE_TEXT26 = Column.RESOURCE_TEXT26;
        public const int F_RESOURCE_TEXT27 = Column.RESOURCE_TEXT27;
        public const int F_RESOURCE_TEXT28 = Column.RESOURCE_TEXT28;
        public const int F_RESOURCE_TEXT29 = Column.RESOURCE_TEXT29;
        public const int F_RESOURCE_TEXT30 = Column.RESOURCE_TEXT30;
        public const int F_RESOURCE_PHONETICS = Column.RESOURCE_PHONETICS;
        public const int F_RESOURCE_ASSIGNMENT_DELAY = Column.RESOURCE_ASSIGNMENT_DELAY;
        public const int F_RESOURCE_ASSIGNMENT_UNITS = Column.RESOURCE_ASSIGNMENT_UNITS;
        public const int F_RESOURCE_BASELINE_START = Column.RESOURCE_BASELINE_START;
        public const int F_RESOURCE_BASELINE_FINISH = Column.RESOURCE_BASELINE_FINISH;
        public const int F_RESOURCE_CONFIRMED = Column.RESOURCE_CONFIRMED;
        public const int F_RESOURCE_FINISH = Column.RESOURCE_FINISH;
        public const int F_RESOURCE_LEVELING_DELAY = Column.RESOURCE_LEVELING_DELAY;
        public const int F_RESOURCE_RESPONSE_PENDING = Column.RESOURCE_RESPONSE_PENDING;
        public const int F_RESOURCE_START = Column.RESOURCE_START;
        /// <summary>
        /// Column spells this member TEAMSTATUS without the underscore that this constant's name
        /// has.
        /// </summary>
        public const int F_RESOURCE_TEAM_STATUS_PENDING = Column.RESOURCE_TEAMSTATUS_PENDING;
        public const int F_RESOURCE_CV = Column.RESOURCE_CV;
        public const int F_RESOURCE_UPDATE_NEEDED = Column.RESOURCE_UPDATE_NEEDED;
        public const int F_RESOURCE_COST_RATE_TABLE = Column.RESOURCE_COST_RATE_TABLE;
        public const int F_RESOURCE_ACTUAL_START = Column.RESOURCE_ACTUAL_START;
        public const int F_RESOURCE_ACTUAL_FINISH = Column.RESOURCE_ACTUAL_FINISH;
        public const int F_RESOURCE_WORKGROUP = Column.RESOURCE_WORKGROUP;
        public const int F_RESOURCE_PROJECT = Column.RESOURCE_PROJECT;
        public const int F_RESOURCE_OUTLINECODE1 = Column.RESOURCE_OUTLINE_CODE1;
        public const int F_RESOURCE_OUTLINECODE2 = Column.RESOURCE_OUTLINE_CODE2;
        public const int F_RESOURCE_OUTLINECODE3 = Column.RESOURCE_OUTLINE_CODE3;
        public const int F_RESOURCE_OUTLINECODE4 = Column.RESOURCE_OUTLINE_CODE4;
        public const int F_RESOURCE_OUTLINECODE5 = Column.RESOURCE_OUTLINE_CODE5;
        public const int F_RESOURCE_OUTLINECODE6 = Column.RESOURCE_OUTLINE_CODE6;
        public const int F_RESOURCE_OUTLINECODE7 = Column.RESOURCE_OUTLINE_CODE7;
        public const int F_RESOURCE_OUTLINECODE8 = Column.RESOURCE_OUTLINE_CODE8;
        public const int F_RESOURCE_OUTLINECODE9 = Column.RESOURCE_OUTLINE_CODE9;
        public const int F_RESOURCE_OUTLINECODE10 = Column.RESOURCE_OUTLINE_CODE10;
        public const int F_RESOURCE_MATERIAL_LABEL = Column.RESOURCE_MATERIAL_LABEL;
        public const int F_RESOURCE_TYPE = Column.RESOURCE_TYPE;
        public const int F_RESOURCE_VAC = Column.RESOURCE_VAC;
        public const int F_RESOURCE_GROUP_BY_SUMMARY = Column.RESOURCE_GROUP_BY_SUMMARY;
        public const int F_RESOURCE_WINDOWS_USER_ACCOUNT = Column.RESOURCE_WINDOWS_USER_ACCOUNT;
        public const int F_RESOURCE_WORK_CONTOUR = Column.RESOURCE_WORK_CONTOUR;
        public const int F_RESOURCE_BASELINE1_COST = Column.RESOURCE_BASELINE1_COST;
        public const int F_RESOURCE_BASELINE1_FINISH = Column.RESOURCE_BASELINE1_FINISH;
        public const int F_RESOURCE_BASELINE1_START = Column.RESOURCE_BASELINE1_START;
        public const int F_RESOURCE_BASELINE1_WORK = Column.RESOURCE_BASELINE1_WORK;
        public const int F_RESOURCE_BASELINE2_COST = Column.RESOURCE_BASELINE2_COST;
        public const int F_RESOURCE_BASELINE2_FINISH = Column.RESOURCE_BASELINE2_FINISH;
        public const int F_RESOURCE_BASELINE2_START = Column.RESOURCE_BASELINE2_START;
        public const int F_RESOURCE_BASELINE2_WORK = Column.RESOURCE_BASELINE2_WORK;
        public const int F_RESOURCE_BASELINE3_COST = Column.RESOURCE_BASELINE3_COST;
        public const int F_RESOURCE_BASELINE3_FINISH = Column.RESOURCE_BASELINE3_FINISH;
        public const int F_RESOURCE_BASELINE3_START = Column.RESOURCE_BASELINE3_START;
        public const int F_RESOURCE_BASELINE3_WORK = Column.RESOURCE_BASELINE3_WORK;
        public const int F_RESOURCE_BASELINE4_COST = Column.RESOURCE_BASELINE4_COST;
        public const int F_RESOURCE_BASELINE4_FINISH = Column.RESOURCE_BASELINE4_FINISH;
        public const int F_RESOURCE_BASELINE4_START = Column.RESOURCE_BASELINE4_START;
        public const int F_RESOURCE_BASELINE4_WORK = Column.RESOURCE_BASELINE4_WORK;
        public const int F_RESOURCE_BASELINE5_COST = Column.RESOURCE_BASELINE5_COST;
        public const int F_RESOURCE_BASELINE5_FINISH = Column.RESOURCE_BASELINE5_FINISH;
        public const int F_RESOURCE_BASELINE5_START = Column.RESOURCE_BASELINE5_START;
        public const int F_RESOURCE_BASELINE5_WORK = Column.RESOURCE_BASELINE5_WORK;
        public const int F_RESOURCE_BASELINE6_COST = Column.RESOURCE_BASELINE6_COST;
        public const int F_RESOURCE_BASELINE6_FINISH = Column.RESOURCE_BASELINE6_FINISH;
        public const int F_RESOURCE_BASELINE6_START = Column.RESOURCE_BASELINE6_START;
        public const int F_RESOURCE_BASELINE6_WORK = Column.RESOURCE_BASELINE6_WORK;
        public const int F_RESOURCE_BASELINE7_COST = Column.RESOURCE_BASELINE7_COST;
        public const int F_RESOURCE_BASELINE7_FINISH = Column.RESOURCE_BASELINE7_FINISH;
        public const int F_RESOURCE_BASELINE7_START = Column.RESOURCE_BASELINE7_START;
        public const int F_RESOURCE_BASELINE7_WORK = Column.RESOURCE_BASELINE7_WORK;
        public const int F_RESOURCE_BASELINE8_COST = Column.RESOURCE_BASELINE8_COST;
        public const int F_RESOURCE_BASELINE8_FINISH = Column.RESOURCE_BASELINE8_FINISH;
        public const int F_RESOURCE_BASELINE8_START = Column.RESOURCE_BASELINE8_START;
        public const int F_RESOURCE_BASELINE8_WORK = Column.RESOURCE_BASELINE8_WORK;
        public const int F_RESOURCE_BASELINE9_COST = Column.RESOURCE_BASELINE9_COST;
        public const int F_RESOURCE_BASELINE9_FINISH = Column.RESOURCE_BASELINE9_FINISH;
        public const int F_RESOURCE_BASELINE9_START = Column.RESOURCE_BASELINE9_START;
        public const int F_RESOURCE_BASELINE9_WORK = Column.RESOURCE_BASELINE9_WORK;
        public const int F_RESOURCE_BASELINE10_COST = Column.RESOURCE_BASELINE10_COST;
        public const int F_RESOURCE_BASELINE10_FINISH = Column.RESOURCE_BASELINE10_FINISH;
        public const int F_RESOURCE_BASELINE10_START = Column.RESOURCE_BASELINE10_START;
        public const int F_RESOURCE_BASELINE10_WORK = Column.RESOURCE_BASELINE10_WORK;
        public const int F_RESOURCE_ENTERPRISE_UNIQUE_ID = Column.RESOURCE_ENTERPRISE_UNIQUE_ID;
        public const int F_RESOURCE_ENTERPRISE_COST1 = Column.RESOURCE_ENTERPRISE_COST1;
        public const int F_RESOURCE_ENTERPRISE_COST2 = Column.RESOURCE_ENTERPRISE_COST2;
        public const int F_RESOURCE_ENTERPRISE_COST3 = Column.RESOURCE_ENTERPRISE_COST3;
        public const int F_RESOURCE_ENTERPRISE_COST4 = Column.RESOURCE_ENTERPRISE_COST4;
        public const int F_RESOURCE_ENTERPRISE_COST5 = Column.RESOURCE_ENTERPRISE_COST5;
        public const int F_RESOURCE_ENTERPRISE_COST6 = Column.RESOURCE_ENTERPRISE_COST6;
        public const int F_RESOURCE_ENTERPRISE_COST7 = Column.RESOURCE_ENTERPRISE_COST7;
        public const int F_RESOURCE_ENTERPRISE_COST8 = Column.RESOURCE_ENTERPRISE_COST8;
        public const int F_RESOURCE_ENTERPRISE_COST9 = Column.RESOURCE_ENTERPRISE_COST9;
        public const int F_RESOURCE_ENTERPRISE_COST10 = Column.RESOURCE_ENTERPRISE_COST10;
        public const int F_RESOURCE_ENTERPRISE_DATE1 = Column.RESOURCE_ENTERPRISE_DATE1;
        public const int F_RESOURCE_ENTERPRISE_DATE2 = Column.RESOURCE_ENTERPRISE_DATE2;
        public const int F_RESOURCE_ENTERPRISE_DATE3 = Column.RESOURCE_ENTERPRISE_DATE3;
        public const int F_RESOURCE_ENTERPRISE_DATE4 = Column.RESOURCE_ENTERPRISE_DATE4;
        public const int F_RESOURCE_ENTERPRISE_DATE5 = Column.RESOURCE_ENTERPRISE_DATE5;
        public const int F_RESOURCE_ENTERPRISE_DATE6 = Column.RESOURCE_ENTERPRISE_DATE6;
        public const int F_RESOURCE_ENTERPRISE_DATE7 = Column.RESOURCE_ENTERPRISE_DATE7;
        public const int F_RESOURCE_ENTERPRISE_DATE8 = Column.RESOURCE_ENTERPRISE_DATE8;
        public const int F_RESOURCE_ENTERPRISE_DATE9 = Column.RESOURCE_ENTERPRISE_DATE9;
        public const int F_RESOURCE_ENTERPRISE_DATE10 = Column.RESOURCE_ENTERPRISE_DATE10;
        public const int F_RESOURCE_ENTERPRISE_DATE11 = Column.RESOURCE_ENTERPRISE_DATE11;
        public const int F_RESOURCE_ENTERPRISE_DATE12 = Column.RESOURCE_ENTERPRISE_DATE12;
        public const int F_RESOURCE_ENTERPRISE_DATE13 = Column.RESOURCE_ENTERPRISE_DATE13;
        public const int F_RESOURCE_ENTERPRISE_DATE14 = Column.RESOURCE_ENTERPRISE_DATE14;
        public const int F_RESOURCE_ENTERPRISE_DATE15 = Column.RESOURCE_ENTERPRISE_DATE15;
        public const int F_RESOURCE_ENTERPRISE_DATE16 = Column.RESOURCE_ENTERPRISE_DATE16;
        public const int F_RESOURCE_ENTERPRISE_DATE17 = Column.RESOURCE_ENTERPRISE_DATE17;
        public const int F_RESOURCE_ENTERPRISE_DATE18 = Column.RESOURCE_ENTERPRISE_DATE18;
        public const int F_RESOURCE_ENTERPRISE_DATE19 = Column.RESOURCE_ENTERPRISE_DATE19;
        public const int F_RESOURCE_ENTERPRISE_DATE20 = Column.RESOURCE_ENTERPRISE_DATE20;
        public const int F_RESOURCE_ENTERPRISE_DATE21 = Column.RESOURCE_ENTERPRISE_DATE21;
        public const int F_RESOURCE_ENTERPRISE_DATE22 = Column.RESOURCE_ENTERPRISE_DATE22;
        public const int F_RESOURCE_ENTERPRISE_DATE23 = Column.RESOURCE_ENTERPRISE_DATE23;
        public const int F_RESOURCE_ENTERPRISE_DATE24 = Column.RESOURCE_ENTERPRISE_DATE24;
        public const int F_RESOURCE_ENTERPRISE_DATE25 = Column.RESOURCE_ENTERPRISE_DATE25;
        public const int F_RESOURCE_ENTERPRISE_DATE26 = Column.RESOURCE_ENTERPRISE_DATE26;
        public const int F_RESOURCE_ENTERPRISE_DATE27 = Column.RESOURCE_ENTERPRISE_DATE27;
        public const int F_RESOURCE_ENTERPRISE_DATE28 = Column.RESOURCE_ENTERPRISE_DATE28;
        public const int F_RESOURCE_ENTERPRISE_DATE29 = Column.RESOURCE_ENTERPRISE_DATE29;
        public const int F_RESOURCE_ENTERPRISE_DATE30 = Column.RESOURCE_ENTERPRISE_DATE30;
        public const int F_RESOURCE_ENTERPRISE_DURATION1 = Column.RESOURCE_ENTERPRISE_DURATION1;
        public const int F_RESOURCE_ENTERPRISE_DURATION2 = Column.RESOURCE_ENTERPRISE_DURATION2;
        public const int F_RESOURCE_ENTERPRISE_DURATION3 = Column.RESOURCE_ENTERPRISE_DURATION3;
        public const int F_RESOURCE_ENTERPRISE_DURATION4 = Column.RESOURCE_ENTERPRISE_DURATION4;
        public const int F_RESOURCE_ENTERPRISE_DURATION5 = Column.RESOURCE_ENTERPRISE_DURATION5;
        public const int F_RESOURCE_ENTERPRISE_DURATION6 = Column.RESOURCE_ENTERPRISE_DURATION6;
        public const int F_RESOURCE_ENTERPRISE_DURATION7 = Column.RESOURCE_ENTERPRISE_DURATION7;
        public const int F_RESOURCE_ENTERPRISE_DURATION8 = Column.RESOURCE_ENTERPRISE_DURATION8;
        public const int F_RESOURCE_ENTERPRISE_DURATION9 = Column.RESOURCE_ENTERPRISE_DURATION9;
        public const int F_RESOURCE_ENTERPRISE_DURATION10 = Column.RESOURCE_ENTERPRISE_DURATION10;
        public const int F_RESOURCE_ENTERPRISE_FLAG1 = Column.RESOURCE_ENTERPRISE_FLAG1;
        public const int F_RESOURCE_ENTERPRISE_FLAG2 = Column.RESOURCE_ENTERPRISE_FLAG2;
        public const int F_RESOURCE_ENTERPRISE_FLAG3 = Column.RESOURCE_ENTERPRISE_FLAG3;
        public const int F_RESOURCE_ENTERPRISE_FLAG4 = Column.RESOURCE_ENTERPRISE_FLAG4;
        public const int F_RESOURCE_ENTERPRISE_FLAG5 = Column.RESOURCE_ENTERPRISE_FLAG5;
        public const int F_RESOURCE_ENTERPRISE_FLAG6 = Column.RESOURCE_ENTERPRISE_FLAG6;
        public const int F_RESOURCE_ENTERPRISE_FLAG7 = Column.RESOURCE_ENTERPRISE_FLAG7;
        public const int F_RESOURCE_ENTERPRISE_FLAG8 = Column.RESOURCE_ENTERPRISE_FLAG8;
        public const int F_RESOURCE_ENTERPRISE_FLAG9 = Column.RESOURCE_ENTERPRISE_FLAG9;
        public const int F_RESOURCE_ENTERPRISE_FLAG10 = Column.RESOURCE_ENTERPRISE_FLAG10;
        public const int F_RESOURCE_ENTERPRISE_FLAG11 = Column.RESOURCE_ENTERPRISE_FLAG11;
        public const int F_RESOURCE_ENTERPRISE_FLAG12 = Column.RESOURCE_ENTERPRISE_FLAG12;
        public const int F_RESOURCE_ENTERPRISE_FLAG13 = Column.RESOURCE_ENTERPRISE_FLAG13;
        public const int F_RESOURCE_ENTERPRISE_FLAG14 = Column.RESOURCE_ENTERPRISE_FLAG14;
        public const int F_RESOURCE_ENTERPRISE_FLAG15 = Column.RESOURCE_ENTERPRISE_FLAG15;
        public const int F_RESOURCE_ENTERPRISE_FLAG16 = Column.RESOURCE_ENTERPRISE_FLAG16;
        public const int F_RESOURCE_ENTERPRISE_FLAG17 = Column.RESOURCE_ENTERPRISE_FLAG17;
        public const int F_RESOURCE_ENTERPRISE_FLAG18 = Column.RESOURCE_ENTERPRISE_FLAG18;
        public const int F_RESOURCE_ENTERPRISE_FLAG19 = Column.RESOURCE_ENTERPRISE_FLAG19;
        public const int F_RESOURCE_ENTERPRISE_FLAG20 = Column.RESOURCE_ENTERPRISE_FLAG20;
        public const int F_RESOURCE_ENTERPRISE_NUMBER1 = Column.RESOURCE_ENTERPRISE_NUMBER1;
        public const int F_RESOURCE_ENTERPRISE_NUMBER2 = Column.RESOURCE_ENTERPRISE_NUMBER2;
        public const int F_RESOURCE_ENTERPRISE_NUMBER3 = Column.RESOURCE_ENTERPRISE_NUMBER3;
        public const int F_RESOURCE_ENTERPRISE_NUMBER4 = Column.RESOURCE_ENTERPRISE_NUMBER4;
        public const int F_RESOURCE_ENTERPRISE_NUMBER5 = Column.RESOURCE_ENTERPRISE_NUMBER5;
        public const int F_RESOURCE_ENTERPRISE_NUMBER6 = Column.RESOURCE_ENTERPRISE_NUMBER6;
        public const int F_RESOURCE_ENTERPRISE_NUMBER7 = Column.RESOURCE_ENTERPRISE_NUMBER7;
        public const int F_RESOURCE_ENTERPRISE_NUMBER8 = Column.RESOURCE_ENTERPRISE_NUMBER8;
        public const int F_RESOURCE_ENTERPRISE_NUMBER9 = Column.RESOURCE_ENTERPRISE_NUMBER9;
        public const int F_RESOURCE_ENTERPRISE_NUMBER10 = Column.RESOURCE_ENTERPRISE_NUMBER10;
        public const int F_RESOURCE_ENTERPRISE_NUMBER11 = Column.RESOURCE_ENTERPRISE_NUMBER11;
        public const int F_RESOURCE_ENTERPRISE_NUMBER12 = Column.RESOURCE_ENTERPRISE_NUMBER12;
        public const int F_RESOURCE_ENTERPRISE_NUMBER13 = Column.RESOURCE_ENTERPRISE_NUMBER13;
        public const int F_RESOURCE_ENTERPRISE_NUMBER14 = Column.RESOURCE_ENTERPRISE_NUMBER14;
        public const int F_RESOURCE_ENTERPRISE_NUMBER15 = Column.RESOURCE_ENTERPRISE_NUMBER15;
        public const int F_RESOURCE_ENTERPRISE_NUMBER16 = Column.RESOURCE_ENTERPRISE_NUMBER16;
        public const int F_RESOURCE_ENTERPRISE_NUMBER17 = Column.RESOURCE_ENTERPRISE_NUMBER17;
        public const int F_RESOURCE_ENTERPRISE_NUMBER18 = Column.RESOURCE_ENTERPRISE_NUMBER18;
        public const int F_RESOURCE_ENTERPRISE_NUMBER19 = Column.RESOURCE_ENTERPRISE_NUMBER19;
        public const int F_RESOURCE_ENTERPRISE_NUMBER20 = Column.RESOURCE_ENTERPRISE_NUMBER20;
        public const int F_RESOURCE_ENTERPRISE_NUMBER21 = Column.RESOURCE_ENTERPRISE_NUMBER21;
        public const int F_RESOURCE_ENTERPRISE_NUMBER22 = Column.RESOURCE_ENTERPRISE_NUMBER22;
        public const int F_RESOURCE_ENTERPRISE_NUMBER23 = Column.RESOURCE_ENTERPRISE_NUMBER23;
        public const int F_RESOURCE_ENTERPRISE_NUMBER24 = Column.RESOURCE_ENTERPRISE_NUMBER24;
        public const int F_RESOURCE_ENTERPRISE_NUMBER25 = Column.RESOURCE_ENTERPRISE_NUMBER25;
        public const int F_RESOURCE_ENTERPRISE_NUMBER26 = Column.RESOURCE_ENTERPRISE_NUMBER26;
        public const int F_RESOURCE_ENTERPRISE_NUMBER27 = Column.RESOURCE_ENTERPRISE_NUMBER27;
        public const int F_RESOURCE_ENTERPRISE_NUMBER28 = Column.RESOURCE_ENTERPRISE_NUMBER28;
        public const int F_RESOURCE_ENTERPRISE_NUMBER29 = Column.RESOURCE_ENTERPRISE_NUMBER29;
        public const int F_RESOURCE_ENTERPRISE_NUMBER30 = Column.RESOURCE_ENTERPRISE_NUMBER30;
        public const int F_RESOURCE_ENTERPRISE_NUMBER31 = Column.RESOURCE_ENTERPRISE_NUMBER31;
        public const int F_RESOURCE_ENTERPRISE_NUMBER32 = Column.RESOURCE_ENTERPRISE_NUMBER32;
        public const int F_RESOURCE_ENTERPRISE_NUMBER33 = Column.RESOURCE_ENTERPRISE_NUMBER33;
        public const int F_RESOURCE_ENTERPRISE_NUMBER34 = Column.RESOURCE_ENTERPRISE_NUMBER34;
        public const int F_RESOURCE_ENTERPRISE_NUMBER35 = Column.RESOURCE_ENTERPRISE_NUMBER35;
        public const int F_RESOURCE_ENTERPRISE_NUMBER36 = Column.RESOURCE_ENTERPRISE_NUMBER36;
        public const int F_RESOURCE_ENTERPRISE_NUMBER37 = Column.RESOURCE_ENTERPRISE_NUMBER37;
        public const int F_RESOURCE_ENTERPRISE_NUMBER38 = Column.RESOURCE_ENTERPRISE_NUMBER38;
        public const int F_RESOURCE_ENTERPRISE_NUMBER39 = Column.RESOURCE_ENTERPRISE_NUMBER39;
        public const int F_RESOURCE_ENTERPRISE_NUMBER40 = Column.RESOURCE_ENTERPRISE_NUMBER40;
        /// <summary>
        /// The resource enterprise outline codes run from 1 to 29, each copying the Column member
        /// RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE with the same number. The enterprise text
        /// constants above run to 40 and the numbers to 40.
        /// </summary>
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE1 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE1;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE2 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE2;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE3 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE3;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE4 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE4;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE5 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE5;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE6 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE6;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE7 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE7;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE8 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE8;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE9 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE9;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE10 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE10;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE11 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE11;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE12 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE12;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE13 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE13;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE14 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE14;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE15 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE15;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE16 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE16;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE17 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE17;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE18 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE18;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE19 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE19;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE20 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE20;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE21 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE21;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE22 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE22;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE23 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE23;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE24 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE24;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE25 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE25;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE26 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE26;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE27 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE27;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE28 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE28;
        public const int F_RESOURCE_ENTERPRISE_OUTLINECODE29 = Column.RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE29;
        public const int F_RESOURCE_ENTERPRISE_TEXT1 = Column.RESOURCE_ENTERPRISE_TEXT1;
        public const int F_RESOURCE_ENTERPRISE_TEXT2 = Column.RESOURCE_ENTERPRISE_TEXT2;
        public const int F_RESOURCE_ENTERPRISE_TEXT3 = Column.RESOURCE_ENTERPRISE_TEXT3;
        public const int F_RESOURCE_ENTERPRISE_TEXT4 = Column.RESOURCE_ENTERPRISE_TEXT4;
        public const int F_RESOURCE_ENTERPRISE_TEXT5 = Column.RESOURCE_ENTERPRISE_TEXT5;
        public const int F_RESOURCE_ENTERPRISE_TEXT6 = Column.RESOURCE_ENTERPRISE_TEXT6;
        public const int F_RESOURCE_ENTERPRISE_TEXT7 = Column.RESOURCE_ENTERPRISE_TEXT7;
        public const int F_RESOURCE_ENTERPRISE_TEXT8 = Column.RESOURCE_ENTERPRISE_TEXT8;
        public const int F_RESOURCE_ENTERPRISE_TEXT9 = Column.RESOURCE_ENTERPRISE_TEXT9;
        public const int F_RESOURCE_ENTERPRISE_TEXT10 = Column.RESOURCE_ENTERPRISE_TEXT10;
        public const int F_RESOURCE_ENTERPRISE_TEXT11 = Column.RESOURCE_ENTERPRISE_TEXT11;
        public const int F_RESOURCE_ENTERPRISE_TEXT12 = Column.RESOURCE_ENTERPRISE_TEXT12;
        public const int F_RESOURCE_ENTERPRISE_TEXT13 = Column.RESOURCE_ENTERPRISE_TEXT13;
        public const int F_RESOURCE_ENTERPRISE_TEXT14 = Column.RESOURCE_ENTERPRISE_TEXT14;
        public const int F_RESOURCE_ENTERPRISE_TEXT15 = Column.RESOURCE_ENTERPRISE_TEXT15;
        public const int F_RESOURCE_ENTERPRISE_TEXT16 = Column.RESOURCE_ENTERPRISE_TEXT16;
        public const int F_RESOURCE_ENTERPRISE_TEXT17 = Column.RESOURCE_ENTERPRISE_TEXT17;
        public const int F_RESOURCE_ENTERPRISE_TEXT18 = Column.RESOURCE_ENTERPRISE_TEXT18;
        public const int F_RESOURCE_ENTERPRISE_TEXT19 = Column.RESOURCE_ENTERPRISE_TEXT19;
        public const int F_RESOURCE_ENTERPRISE_TEXT20 = Column.RESOURCE_ENTERPRISE_TEXT20;
        public const int F_RESOURCE_ENTERPRISE_TEXT21 = Column.RESOURCE_ENTERPRISE_TEXT21;
        public const int F_RESOURCE_ENTERPRISE_TEXT22 = Column.RESOURCE_ENTERPRISE_TEXT22;
        public const int F_RESOURCE_ENTERPRISE_TEXT23 = Column.RESOURCE_ENTERPRISE_TEXT23;
        public const int F_RESOURCE_ENTERPRISE_TEXT24 = Column.RESOURCE_ENTERPRISE_TEXT24;
        public const int F_RESOURCE_ENTERPRISE_TEXT25 = Column.RESOURCE_ENTERPRISE_TEXT25;
        public const int F_RESOURCE_ENTERPRISE_TEXT26 = Column.RESOURCE_ENTERPRISE_TEXT26;
        public const int F_RESOURCE_ENTERPRISE_TEXT27 = Column.RESOURCE_ENTERPRISE_TEXT27;
        public const int F_RESOURCE_ENTERPRISE_TEXT28 = Column.RESOURCE_ENTERPRISE_TEXT28;
        public const int F_RESOURCE_ENTERPRISE_TEXT29 = Column.RESOURCE_ENTERPRISE_TEXT29;
        public const int F_RESOURCE_ENTERPRISE_TEXT30 = Column.RESOURCE_ENTERPRISE_TEXT30;
        public const int F_RESOURCE_ENTERPRISE_TEXT31 = Column.RESOURCE_ENTERPRISE_TEXT31;
        public const int F_RESOURCE_ENTERPRISE_TEXT32 = Column.RESOURCE_ENTERPRISE_TEXT32;
        public const int F_RESOURCE_ENTERPRISE_TEXT33 = Column.RESOURCE_ENTERPRISE_TEXT33;
        public const int F_RESOURCE_ENTERPRISE_TEXT34 = Column.RESOURCE_ENTERPRISE_TEXT34;
        public const int F_RESOURCE_ENTERPRISE_TEXT35 = Column.RESOURCE_ENTERPRISE_TEXT35;
        public const int F_RESOURCE_ENTERPRISE_TEXT36 = Column.RESOURCE_ENTERPRISE_TEXT36;
        public const int F_RESOURCE_ENTERPRISE_TEXT37 = Column.RESOURCE_ENTERPRISE_TEXT37;
        public const int F_RESOURCE_ENTERPRISE_TEXT38 = Column.RESOURCE_ENTERPRISE_TEXT38;
        public const int F_RESOURCE_ENTERPRISE_TEXT39 = Column.RESOURCE_ENTERPRISE_TEXT39;
        public const int F_RESOURCE_ENTERPRISE_TEXT40 = Column.RESOURCE_ENTERPRISE_TEXT40;
        /// <summary>
        /// Named IS_GENERIC here but copied from RESOURCE_GENERIC, and the next-but-one from
        /// RESOURCE_ENTERPRISE_REQUIRED_VALUES, so searches by either spelling miss the other.
        /// </summary>
        public const int F_RESOURCE_ENTERPRISE_IS_GENERIC = Column.RESOURCE_GENERIC;
        public const int F_RESOURCE_ENTERPRISE_BASE_CALENDAR = Column.RESOURCE_ENTERPRISE_BASE_CALENDAR;
        public const int F_RESOURCE_ENTERPRISE_IS_REQUIRED_VALUES = Column.RESOURCE_ENTERPRISE_REQUIRED_VALUES;
        /// <summary>
        /// Like F_RESOURCE_PARENTTASK, this is a plain number rather than a Column member. So are
        /// 697 to 709 and 722 to 727 below, and none of them feeds the reflection tables unless
        /// Column holds an equal value.
        /// </summary>
        public const int F_RESOURCE_ENTERPRISE_SYSTEM_RESOURCE = 689;
        public const int F_RESOURCE_ENTERPRISE_TEAM_MEMBER = Column.RESOURCE_ENTERPRISE_TEAM_MEMBER;
        public const int F_RESOURCE_INACTIVE = Column.RESOURCE_INACTIVE;
        public const int F_RESOURCE_ENTERPRISE_PROPOSED_RESOURCE = 697;
        public const int F_RESOURCE_ENTERPRISE_MANAGER_UID = 698;
        public const int F_RESOURCE_ENTERPRISE_WORK_MODE = 701;
        public const int F_RESOURCE_ENTERPRISE_DEPARTMENT_UID = 703;
        public const int F_RESOURCE_ENTERPRISE_LEAD = 705;
        public const int F_RESOURCE_ENTERPRISE_DISTANCE_TO_WORK = 707;
        public const int F_RESOURCE_ENTERPRISE_CONTACT = 709;
        public const int F_RESOURCE_ACTUAL_WORK_PROTECTED = Column.RESOURCE_ACTUAL_WORK_PROTECTED;
        public const int F_RESOURCE_ACTUAL_OVERTIME_WORK_PROTECTED = Column.RESOURCE_ACTUAL_OVERTIME_WORK_PROTECTED;
        public const int F_RESOURCE_ENTERPRISE_DEPARTMENT_CODE = 722;
        public const int F_RESOURCE_ENTERPRISE_CHECKSUM = 723;
        public const int F_RESOURCE_ENTERPRISE_CHANGE_HIGHLIGHT = 724;
        public const int F_RESOURCE_ENTERPRISE_NTACCOUNT = 725;
        public const int F_RESOURCE_ENTERPRISE_STATE_FLAG = 727;
        /// <summary>
        /// Last of the F_ constants. Nothing in this class reads them; callers use them as field
        /// ids for the get and set methods.
        /// </summary>
        public const int F_RESOURCE_CREATED = Column.RESOURCE_CREATED;

        /// <summary>
        /// Holds cached access to one property. Type is the declared property type, which may be a
        /// Nullable. Get and Set are compiled delegates that take the item as object, and each is
        /// null when the property has no public getter or setter.
        /// </summary>
        private class Accessor
        {
            public Type Type;
            public Func<object, object> Get;
            public Action<object, object> Set;
        }

        /// <summary>
        /// Fields whose property does not carry the field's name.
        /// </summary>
        private static readonly Dictionary<string, string> m_renamed = new Dictionary<string, string>
        {
            { "TASK_MANUAL_START", "ManualStartText" },
            { "TASK_MANUAL_FINISH", "ManualFinishText" },
            { "TASK_MANUAL_DURATION", "ManualDurationText" }
        };

        /// <summary>
        /// m_renamed must stay declared above these two fields. Static initializers run in textual
        /// order, and FieldNames reads m_renamed, which would still be null if declared later,
        /// making type initialization fail.
        /// </summary>
        private static readonly Dictionary<int, string> m_taskNames = FieldNames("TASK_", typeof(Task));
        private static readonly Dictionary<int, string> m_resourceNames = FieldNames("RESOURCE_", typeof(Resource));
        /// <summary>
        /// Keyed by "TypeName.Property", for example "Task.Duration". GetAccessor fills it lazily,
        /// including null entries for names that match no property, and every access locks the
        /// dictionary itself.
        /// </summary>
        private static readonly Dictionary<string, Accessor> m_accessors = new Dictionary<string, Accessor>();

        /// <summary>
        /// Builds the id-to-property-name table for one prefix. Properties are indexed by
        /// upper-cased name, then each matching Column constant is reduced to a bare name and
        /// looked up there. The result is the read-only table PropertyName consults.
        /// </summary>
        private static Dictionary<int, string> FieldNames(string prefix, Type itemType)
        {
            var properties = new Dictionary<string, string>();
            foreach (PropertyInfo p in itemType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                string key = p.Name.ToUpperInvariant();
                // Indexers are skipped because they cannot serve as plain fields. When two
                // properties share an upper-cased name, only the first one GetProperties returns
                // is kept, and Add never sees a duplicate key.
                if (p.GetIndexParameters().Length == 0 && !properties.ContainsKey(key))
                    properties.Add(key, p.Name);
            }

            var names = new Dictionary<int, string>();
            foreach (FieldInfo f in typeof(Column).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // Only literal int fields whose name starts with the prefix count. So RESOURCE_
                // constants never enter the task table, and TASK_ constants never enter the
                // resource table.
                if (!f.IsLiteral || f.FieldType != typeof(int) || !f.Name.StartsWith(prefix)) continue;
                int id = (int)f.GetValue(null);
                // Enterprise ids are left out because the get and set methods serve them from the
                // ECF list. When several constants share one id, only the first one met is kept,
                // so an alias later in the scan never replaces it.
                if (IsECF(id) || names.ContainsKey(id)) continue;
                string property;
                // An entry in m_renamed wins. Otherwise the name loses its prefix and underscores:
                // TASK_PERCENT_COMPLETE gives PERCENTCOMPLETE, which equals a property
                // PercentComplete upper-cased. A constant with neither match is left out, so its
                // id later yields null from PropertyName.
                if (m_renamed.TryGetValue(f.Name, out property) || properties.TryGetValue(f.Name.Substring(prefix.Length).Replace("_", ""), out property))
                    names.Add(id, property);
            }
            return names;
        }

        /// <summary>
        /// Returns the cached accessor for a property of itemType, building and caching it on the
        /// first request. The lookup, reflection and compilation all run inside one lock, so each
        /// key is built once even with concurrent callers, and later calls only read the
        /// dictionary.
        /// </summary>
        private static Accessor GetAccessor(Type itemType, string property)
        {
            string key = itemType.Name + "." + property;
            Accessor accessor;
            lock (m_accessors)
            {
                if (m_accessors.TryGetValue(key, out accessor)) return accessor;
                // The DeclaredOnly search runs first, so a property declared on the type itself is
                // taken ahead of a same-named one inherited from a base. The second search covers
                // properties that exist only by inheritance.
                PropertyInfo p = itemType.GetProperty(property, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    ?? itemType.GetProperty(property, BindingFlags.Public | BindingFlags.Instance);
                if (p != null)
                {
                    // Type is set even when the property has neither a public getter nor a public
                    // setter, so GetType can still report it.
                    accessor = new Accessor { Type = p.PropertyType };
                    ParameterExpression item = Expression.Parameter(typeof(object), "item");
                    ParameterExpression value = Expression.Parameter(typeof(object), "value");
                    // The object parameter is cast to itemType. Passing an item of another type to
                    // the compiled delegate throws InvalidCastException.
                    Expression target = Expression.Convert(item, itemType);
                    if (p.GetGetMethod() != null)
                        accessor.Get = Expression.Lambda<Func<object, object>>(Expression.Convert(Expression.Property(target, p), typeof(object)), item).Compile();
                    if (p.GetSetMethod() != null)
                        accessor.Set = Expression.Lambda<Action<object, object>>(Expression.Assign(Expression.Property(target, p), Expression.Convert(value, p.PropertyType)), item, value).Compile();
                }
                // A null accessor is stored too, so a name that matches no property costs one
                // reflection lookup only, and later calls return the cached null.
                m_accessors.Add(key, accessor);
            }
            return accessor;
        }

        /// <summary>
        /// RESOURCE selects the resource table, and every other ClassType value uses the task
        /// table. An id that is in neither table, or is an enterprise id, gives null, which
        /// GetValue and SetValue treat as no field.
        /// </summary>
        private static string PropertyName(int fieldId, ClassType classType)
        {
            string name;
            (classType == ClassType.RESOURCE ? m_resourceNames : m_taskNames).TryGetValue(fieldId, out name);
            return name;
        }

        /// <summary>
        /// True for an enterprise custom field id (bit 0x8000), the same test as Column.IsECF.
        /// </summary>
        public static bool IsECF(int fieldId)
        {
            // Every bit of Column.TASK_ECF must be set in the id, while its other bits do not
            // matter. The same mask is applied to resource ids.
            return (fieldId & Column.TASK_ECF) == Column.TASK_ECF;
        }

        private static object GetValue(object item, Type itemType, string property)
        {
            // Null is returned for a null item, an unknown field, or a property without a public
            // getter. Callers cannot tell these apart from a property whose value is null.
            if (item == null || property == null) return null;
            Accessor accessor = GetAccessor(itemType, property);
            return accessor == null || accessor.Get == null ? null : accessor.Get(item);
        }

        /// <summary>
        /// Sets the property when it can be written and the value fits its type; a number or text of
        /// another simple type is converted first. Any other value leaves the field as it is.
        /// </summary>
        private static void SetValue(object item, Type itemType, string property, object value)
        {
            if (item == null || property == null) return;
            Accessor accessor = GetAccessor(itemType, property);
            if (accessor == null || accessor.Set == null) return;
            // Unwraps Nullable so conversions target the plain type; for example, a property of
            // type int? gives int here.
            Type type = Nullable.GetUnderlyingType(accessor.Type) ?? accessor.Type;
            if (value == null)
            {
                // Null is dropped only for a non-nullable value type. A reference type, or a
                // Nullable property, receives null and is cleared.
                if (type.IsValueType && type == accessor.Type) return;
            }
            else if (!accessor.Type.IsInstanceOfType(value))
            {
                // A value already of the property's type skips this block. For a text property,
                // anything else is turned into its ToString form, so 42 becomes "42".
                if (type == typeof(string))
                    value = value.ToString();
                else if (type.IsEnum && (value is int || value is short))
                    value = Enum.ToObject(type, value);
                else if ((type.IsPrimitive || type == typeof(decimal)) && value is IConvertible)
                {
                    // Convert.ChangeType parses text using the current culture, so "1,5" may read
                    // as 1.5 or fail, depending on the culture. Text such as "abc" and a value out
                    // of range, like 300 for a byte, return early, leaving the field unchanged.
                    try { value = Convert.ChangeType(value, type); }
                    catch (FormatException) { return; }
                    catch (InvalidCastException) { return; }
                    catch (OverflowException) { return; }
                }
                else
                    return;
            }
            // The delegate receives either null or a value of the plain or declared type, both of
            // which its cast to the property type accepts.
            accessor.Set(item, value);
        }

        public static object GetTaskPropertyValue(int fieldId, Task task)
        {
            if (task == null) return null;
            // Returns null when the task has no ECF list. Otherwise returns whatever the list's
            // indexer gives for the id, with no conversion.
            if (IsECF(fieldId)) return task.ECF == null ? null : task.ECF[fieldId];
            // A non-enterprise id goes through the task table. An id with no matching property
            // gives null.
            return GetValue(task, typeof(Task), PropertyName(fieldId, ClassType.TASK));
        }

        public static void SetTaskPropertyValue(int fieldId, Task task, object value)
        {
            if (task == null) return;
            if (IsECF(fieldId))
            {
                // The ECF list is created on the first enterprise write, so reads before any write
                // see a null list and return null.
                if (task.ECF == null) task.ECF = new SortedList();
                // The value is stored under the id exactly as given, with no conversion and no
                // check against the field's type, null included.
                task.ECF[fieldId] = value;
                return;
            }
            // An id with no matching property gives a null name, and SetValue then returns without
            // changing the task.
            SetValue(task, typeof(Task), PropertyName(fieldId, ClassType.TASK), value);
        }

        public static object GetResourcePropertyValue(int fieldId, Resource resource)
        {
            if (resource == null) return null;
            // Uses the same routing as the task reader, but with the resource table and accessors
            // built on Resource.
            if (IsECF(fieldId)) return resource.ECF == null ? null : resource.ECF[fieldId];
            return GetValue(resource, typeof(Resource), PropertyName(fieldId, ClassType.RESOURCE));
        }

        public static void SetResourcePropertyValue(int fieldId, Resource resource, object value)
        {
            if (resource == null) return;
            if (IsECF(fieldId))
            {
                // As with tasks, the list is created on first write and the value is stored
                // unconverted.
                if (resource.ECF == null) resource.ECF = new SortedList();
                resource.ECF[fieldId] = value;
                return;
            }
            // An unknown resource id changes nothing, because SetValue returns early on a null
            // property name.
            SetValue(resource, typeof(Resource), PropertyName(fieldId, ClassType.RESOURCE), value);
        }

        /// <summary>
        /// The value an assignment row shows in a task column (classType TASK, the task usage view)
        /// or a resource column (RESOURCE, the resource usage view): the assignment's own field of
        /// that name, its resource's name in a task view and its task's name in a resource view.
        /// Fields an assignment does not have give null.
        /// </summary>
        public static object GetAssignmentPropertyValue(int fieldId, ResourceAssignment assignment, ClassType classType)
        {
            // Enterprise ids always give null here, since this method never reads an ECF list,
            // even when the task or resource holds a value.
            if (assignment == null || IsECF(fieldId)) return null;
            string property = PropertyName(fieldId, classType);
            // In a resource view the Name column shows the assignment's task name, and in a task
            // view it shows the resource name. Any ClassType other than RESOURCE takes the
            // resource name.
            if (property == "Name")
                return classType == ClassType.RESOURCE ? assignment.TaskName : assignment.ResourceName;
            // The property name comes from the task or resource table but is read from
            // ResourceAssignment, under a cache key such as "ResourceAssignment.Work". If the
            // assignment has no property of that name, the result is null.
            return GetValue(assignment, typeof(ResourceAssignment), property);
        }

        /// <summary>
        /// The type of the property behind a field id, or null when the id names no property (an
        /// enterprise custom field takes its type from the file, see GetFieldType).
        /// </summary>
        public static Type GetType(int fieldId, ClassType classType)
        {
            // Enterprise ids give null here, because their type is not tied to a property.
            if (IsECF(fieldId)) return null;
            bool resource = classType == ClassType.RESOURCE;
            string property = PropertyName(fieldId, classType);
            if (property == null) return null;
            // Returns the declared type, so a Nullable property reports int? rather than int,
            // unlike SetValue, which unwraps it. Gives null when the item type has no property of
            // that name.
            Accessor accessor = GetAccessor(resource ? typeof(Resource) : typeof(Task), property);
            return accessor == null ? null : accessor.Type;
        }
    }
}
