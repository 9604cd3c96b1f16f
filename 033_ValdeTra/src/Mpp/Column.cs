using System;
using System.IO;

namespace ValdeTra.Mpp
{


    /// <summary>
    /// This class represents a column in a grid view and is used to populate
    /// the column view panel.
    /// </summary>
    public class Column
    {
        private Table m_parent;
        private int m_fieldType;
        private int m_width;
        private int m_alignTitle;
        private int m_alignData;
        private bool m_headerWrapping;
        private bool m_contentWrapping;
        private string m_title;

        /// <summary>
        /// This array holds resource field names in id order, from RESOURCE_ID (0) to
        /// RESOURCE_REMAINING_WORK (22). There is no entry for id 20, so from that point on the
        /// array index is one less than the field id. For example, "RemainingCost" sits at index 20
        /// while RESOURCE_REMAINING_COST is 21.
        /// </summary>
        public static readonly string[] RESOURCE_NAMES = new string[] { "ID", "Name", "Initials", "Group", "MaxUnits", "BaseCalendar", "StandardRate", "OvertimeRate", "Text1", "Text2", "Code", "ActualCost", "Cost", "Work", "ActualWork", "BaselineWork", "OvertimeWork", "BaselineCost", "CostPerUse", "AccrueAt", "RemainingCost", "RemainingWork" };

        /// <summary>
        /// Common align values.
        /// </summary>
	    public const int ALIGN_LEFT = 1;
        
        /// <summary>
        /// Common align values.
        /// </summary>
	    public const int ALIGN_CENTER = 2;

        /// <summary>
        /// Common align values.
        /// </summary>
	    public const int ALIGN_RIGHT = 3;

        /// <summary>
        /// Constant representing a Task field type.
        /// </summary>
	    public const int TASK_ORIGINAL = 0x1000;
	    
        /// <summary>
        /// Constant representing a Task field type.
        /// </summary>
	    public const int TASK_DIFF = 0x2000;
	
        /// <summary>
        /// Constant representing a Task field type.
        /// </summary>
	    public const int TASK_ECF = 0x8000;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_WORK = 0;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE_WORK = 1;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ACTUAL_WORK = 2;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_WORK_VARIANCE = 3;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_REMAINING_WORK = 4;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_COST = 5;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE_COST = 6;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ACTUAL_COST = 7;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FIXED_COST = 8;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_COST_VARIANCE = 9;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_REMAINING_COST = 10;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BCWP = 11;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BCWS = 12;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_SV = 13;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NAME = 14;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_WBS = 16;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_CONSTRAINT_TYPE = 17;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_CONSTRAINT_DATE = 18;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_CRITICAL = 19;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_LEVELING_DELAY = 20;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FREE_SLACK = 21;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TOTAL_SLACK = 22;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ID = 23;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_MILESTONE = 24;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_PRIORITY = 25;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_SUBPROJECT_FILE = 26;

		/// <summary>
        /// Constant representing a Task field ID.
        /// </summary>	    
	public const int TASK_BASELINE_DURATION = 27;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ACTUAL_DURATION = 28;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DURATION = 29;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DURATION_VARIANCE = 30;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_REMAINING_DURATION = 31;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_PERCENT_COMPLETE = 32;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_PERCENT_WORK_COMPLETE = 33;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_START = 35;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FINISH = 36;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_EARLY_START = 37;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_EARLY_FINISH = 38;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_LATE_START = 39;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_LATE_FINISH = 40;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ACTUAL_START = 41;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ACTUAL_FINISH = 42;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE_START = 43;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE_FINISH = 44;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_START_VARIANCE = 45;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FINISH_VARIANCE = 46;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_PREDECESSORS = 47;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_SUCCESSORS = 48;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_RESOURCE_NAMES = 49;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_RESOURCE_INITIALS = 50;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT1 = 51;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_START1 = 52;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FINISH1 = 53;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT2 = 54;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_START2 = 55;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FINISH2 = 56;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT3 = 57;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_START3 = 58;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FINISH3 = 59;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT4 = 60;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_START4 = 61;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FINISH4 = 62;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT5 = 63;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_START5 = 64;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FINISH5 = 65;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT6 = 66;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT7 = 67;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT8 = 68;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT9 = 69;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT10 = 70;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_MARKED = 71;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FLAG1 = 72;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FLAG2 = 73;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FLAG3 = 74;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FLAG4 = 75;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FLAG5 = 76;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FLAG6 = 77;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FLAG7 = 78;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FLAG8 = 79;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FLAG9 = 80;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FLAG10 = 81;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ROLLUP = 82;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_CV = 83;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_PROJECT = 84;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_LEVEL = 85;
		
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_UNIQUE_ID = 86;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NUMBER1 = 87;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NUMBER2 = 88;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NUMBER3 = 89;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NUMBER4 = 90;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NUMBER5 = 91;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_SUMMARY = 92;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_CREATED = 93;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NOTES = 94;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_UNIQUE_ID_PREDECESSORS = 95;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_UNIQUE_ID_SUCCESSORS = 96;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OBJECTS = 97;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_LINKED_FIELDS = 98;
		
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_RESUME = 99;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_STOP = 100;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_NUMBER = 102;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DURATION1 = 103;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DURATION2 = 104;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DURATION3 = 105;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_COST1 = 106;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_COST2 = 107;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_COST3 = 108;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_HIDEBAR = 109;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_CONFIRMED = 110;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_UPDATE_NEEDED = 111;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_CONTACT = 112;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_RESOURCE_GROUP = 113;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_COMPLETE_THROUGH = 119;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ACWP = 120;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TYPE = 128;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_RECURRING = 129;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_EFFORT_DRIVEN = 132;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OVERTIME_WORK = 163;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ACTUAL_OVERTIME_WORK = 164;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_REMAINING_OVERTIME_WORK = 165;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_REGULAR_WORK = 166;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OVERTIME_COST = 168;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ACTUAL_OVERTIME_COST = 169;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_REMAINING_OVERTIME_COST = 170;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE_TPD_WORK_REMAINING = 173;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE_TPD_WORK = 174;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FIXED_COST_ACCRUAL = 200;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_INDICATORS = 205;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_HYPERLINK = 217;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_HYPERLINK_ADDRESS = 218;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_HYPERLINK_SUBADDRESS = 219;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_HYPERLINK_HREF = 220;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ASSIGNMENT = 224;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OVERALLOCATED = 225;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_EXTERNAL_TASK = 232;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_SUBPROJECT_READ_ONLY = 246;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_RESPONSE_PENDING = 250;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEAMSTATUS_PENDING = 251;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_LEVELING_CAN_SPLIT = 252;
		
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_LEVEL_ASSIGNMENTS = 253;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_WORK_CONTOUR = 256;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_COST4 = 258;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_COST5 = 259;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_COST6 = 260;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_COST7 = 261;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_COST8 = 262;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_COST9 = 263;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_COST10 = 264;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DATE1 = 265;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DATE2 = 266;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DATE3 = 267;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DATE4 = 268;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DATE5 = 269;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DATE6 = 270;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DATE7 = 271;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DATE8 = 272;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DATE9 = 273;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DATE10 = 274;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DURATION4 = 275;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DURATION5 = 276;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DURATION6 = 277;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DURATION7 = 278;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DURATION8 = 279;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DURATION9 = 280;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DURATION10 = 281;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_START6 = 282;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FINISH6 = 283;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_START7 = 284;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FINISH7 = 285;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_START8 = 286;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FINISH8 = 287;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_START9 = 288;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FINISH9 = 289;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_START10 = 290;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FINISH10 = 291;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FLAG11 = 292;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FLAG12 = 293;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FLAG13 = 294;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FLAG14 = 295;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FLAG15 = 296;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FLAG16 = 297;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FLAG17 = 298;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FLAG18 = 299;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FLAG19 = 300;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FLAG20 = 301;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NUMBER6 = 302;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NUMBER7 = 303;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NUMBER8 = 304;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NUMBER9 = 305;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NUMBER10 = 306;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NUMBER11 = 307;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NUMBER12 = 308;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NUMBER13 = 309;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NUMBER14 = 310;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NUMBER15 = 311;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NUMBER16 = 312;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NUMBER17 = 313;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NUMBER18 = 314;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NUMBER19 = 315;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NUMBER20 = 316;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT11 = 317;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT12 = 318;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT13 = 319;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT14 = 320;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT15 = 321;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT16 = 322;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT17 = 323;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT18 = 324;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT19 = 325;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT20 = 326;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT21 = 327;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT22 = 328;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT23 = 329;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT24 = 330;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT25 = 331;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT26 = 332;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT27 = 333;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT28 = 334;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT29 = 335;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TEXT30 = 336;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_RESOURCE_PHONETICS = 349;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE_TPD_COST = 350;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ASSIGNMENT_DELAY = 366;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ASSIGNMENT_UNITS = 367;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_COST_RATE_TABLE = 368;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_PRELEVELED_START = 369;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_PRELEVELED_FINISH = 370;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_SUMMARY_PROGRESS = 372;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ESTIMATED = 396;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_IGNORE_RESOURCE_CALENDAR = 399;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TASK_CALENDAR = 402;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_CODE1 = 416;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_CODE1_VALUE = 417;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_CODE2 = 418;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_CODE2_VALUE = 419;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_CODE3 = 420;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_CODE3_VALUE = 421;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_CODE4 = 422;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_CODE4_VALUE = 423;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_CODE5 = 424;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_CODE5_VALUE = 425;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_CODE6 = 426;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_CODE6_VALUE = 427;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_CODE7 = 428;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_CODE7_VALUE = 429;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_CODE8 = 430;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_CODE8_VALUE = 431;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_CODE9 = 432;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_CODE9_VALUE = 433;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_CODE10 = 434;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_OUTLINE_CODE10_VALUE = 435;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DEADLINE = 437;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_START_SLACK = 438;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_FINISH_SLACK = 439;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_VAC = 441;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_GROUP_BY_SUMMARY = 446;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_WBS_PREDECESSORS = 449;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_WBS_SUCCESSORS = 450;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_RESOURCE_TYPE = 451;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_STATUS = 543;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE1_COST = 484;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE1_DURATION = 1304;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE1_FINISH = 1303;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE1_START = 1302;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE1_WORK = 485;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE2_COST = 495;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE2_DURATION = 1307;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE2_FINISH = 1306;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE2_START = 1305;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE2_WORK = 496;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE3_COST = 506;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE3_DURATION = 1310;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE3_FINISH = 1309;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE3_START = 1308;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE3_WORK = 507;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE4_COST = 517;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE4_DURATION = 1313;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE4_FINISH = 1312;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE4_START = 1311;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE4_WORK = 518;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE5_COST = 528;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE5_DURATION = 1316;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE5_FINISH = 1315;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE5_START = 1314;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE5_WORK = 529;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE6_COST = 546;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE6_DURATION = 1319;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE6_FINISH = 1318;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE6_START = 1317;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE6_WORK = 547;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE7_COST = 557;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE7_DURATION = 1322;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE7_FINISH = 1321;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE7_START = 1320;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE7_WORK = 558;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE8_COST = 568;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE8_DURATION = 1325;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE8_FINISH = 1324;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE8_START = 1323;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE8_WORK = 569;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE9_COST = 579;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE9_DURATION = 1328;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE9_FINISH = 1327;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE9_START = 1326;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE9_WORK = 580;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE10_COST = 590;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE10_DURATION = 1331;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE10_FINISH = 1330;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE10_START = 1329;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE10_WORK = 591;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_CPI = 537;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_SPI = 538;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_CV_PERCENT = 539;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_SV_PERCENT = 540;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_EAC = 541;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TCPI = 542;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_COST1 = 599;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_COST2 = 600;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_COST3 = 601;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_COST4 = 602;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_COST5 = 603;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_COST6 = 604;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_COST7 = 605;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_COST8 = 606;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_COST9 = 607;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_COST10 = 608;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE1 = 609;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE2 = 610;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE3 = 611;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE4 = 612;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE5 = 613;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE6 = 614;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE7 = 615;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE8 = 616;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE9 = 617;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE10 = 618;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE11 = 619;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE12 = 620;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE13 = 621;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE14 = 622;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE15 = 623;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE16 = 624;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE17 = 625;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE18 = 626;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE19 = 627;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE20 = 628;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE21 = 629;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE22 = 630;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE23 = 631;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE24 = 632;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE25 = 633;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE26 = 634;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE27 = 635;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE28 = 636;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE29 = 637;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DATE30 = 638;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DURATION1 = 639;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DURATION2 = 640;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DURATION3 = 641;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DURATION4 = 642;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DURATION5 = 643;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DURATION6 = 644;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DURATION7 = 645;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DURATION8 = 646;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DURATION9 = 647;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_DURATION10 = 648;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_FLAG1 = 659;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_FLAG2 = 660;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_FLAG3 = 661;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_FLAG4 = 662;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_FLAG5 = 663;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_FLAG6 = 664;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_FLAG7 = 665;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_FLAG8 = 666;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_FLAG9 = 667;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_FLAG10 = 668;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_FLAG11 = 669;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_FLAG12 = 670;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_FLAG13 = 671;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_FLAG14 = 672;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_FLAG15 = 673;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_FLAG16 = 674;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_FLAG17 = 675;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_FLAG18 = 676;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_FLAG19 = 677;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_FLAG20 = 678;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER1 = 699;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER2 = 700;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER3 = 701;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER4 = 702;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER5 = 703;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER6 = 704;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER7 = 705;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER8 = 706;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER9 = 707;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER10 = 708;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER11 = 709;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER12 = 710;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER13 = 711;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER14 = 712;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER15 = 713;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER16 = 714;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER17 = 715;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER18 = 716;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER19 = 717;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER20 = 718;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER21 = 719;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER22 = 720;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER23 = 721;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER24 = 722;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER25 = 723;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER26 = 724;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER27 = 725;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER28 = 726;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER29 = 727;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER30 = 728;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER31 = 729;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER32 = 730;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER33 = 731;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER34 = 732;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER35 = 733;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER36 = 734;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER37 = 735;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER38 = 736;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER39 = 737;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_NUMBER40 = 738;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE1 = 739;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE2 = 741;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE3 = 743;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE4 = 745;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE5 = 747;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE6 = 749;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE7 = 751;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE8 = 753;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE9 = 755;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE10 = 757;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE11 = 759;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE12 = 761;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE13 = 763;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE14 = 765;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE15 = 767;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE16 = 769;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE17 = 771;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE18 = 773;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE19 = 775;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE20 = 777;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE21 = 779;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE22 = 781;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE23 = 783;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE24 = 785;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE25 = 787;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE26 = 789;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE27 = 791;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE28 = 793;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE29 = 795;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TASK_OUTLINE_CODE30 = 797;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT1 = 799;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT2 = 800;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT3 = 801;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT4 = 802;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT5 = 803;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT6 = 804;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT7 = 805;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT8 = 806;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT9 = 807;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT10 = 808;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT11 = 809;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT12 = 810;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT13 = 811;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT14 = 812;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT15 = 813;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT16 = 814;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT17 = 815;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT18 = 816;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT19 = 817;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT20 = 818;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT21 = 819;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT22 = 820;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT23 = 821;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT24 = 822;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT25 = 823;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT26 = 824;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT27 = 825;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT28 = 826;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT29 = 827;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT30 = 828;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT31 = 829;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT32 = 830;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT33 = 831;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT34 = 832;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT35 = 833;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT36 = 834;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT37 = 835;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT38 = 836;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT39 = 837;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_TEXT40 = 838;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_COST1 = 849;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_COST2 = 850;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_COST3 = 851;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_COST4 = 852;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_COST5 = 853;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_COST6 = 854;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_COST7 = 855;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_COST8 = 856;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_COST9 = 857;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_COST10 = 858;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE1 = 859;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE2 = 860;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE3 = 861;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE4 = 862;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE5 = 863;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE6 = 864;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE7 = 865;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE8 = 866;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE9 = 867;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE10 = 868;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE11 = 869;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE12 = 870;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE13 = 871;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE14 = 872;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE15 = 873;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE16 = 874;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE17 = 875;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE18 = 876;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE19 = 877;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE20 = 878;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE21 = 879;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE22 = 880;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE23 = 881;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE24 = 882;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE25 = 883;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE26 = 884;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE27 = 885;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE28 = 886;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE29 = 887;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DATE30 = 888;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DURATION1 = 889;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DURATION2 = 890;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DURATION3 = 891;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DURATION4 = 892;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DURATION5 = 893;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DURATION6 = 894;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DURATION7 = 895;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DURATION8 = 896;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DURATION9 = 897;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_DURATION10 = 898;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE1 = 909;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE2 = 910;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE3 = 911;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE4 = 912;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE5 = 913;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE6 = 914;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE7 = 915;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE8 = 916;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE9 = 917;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE10 = 918;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE11 = 919;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE12 = 920;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE13 = 921;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE14 = 922;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE15 = 923;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE16 = 924;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE17 = 925;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE18 = 926;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE19 = 927;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE20 = 928;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE21 = 929;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE22 = 930;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE23 = 931;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE24 = 932;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE25 = 933;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE26 = 934;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE27 = 935;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE28 = 936;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE29 = 937;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_OUTLINE_CODE30 = 938;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_FLAG1 = 969;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_FLAG2 = 970;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_FLAG3 = 971;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_FLAG4 = 972;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_FLAG5 = 973;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_FLAG6 = 974;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_FLAG7 = 975;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_FLAG8 = 976;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_FLAG9 = 977;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_FLAG10 = 978;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_FLAG11 = 979;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_FLAG12 = 980;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_FLAG13 = 981;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_FLAG14 = 982;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_FLAG15 = 983;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_FLAG16 = 984;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_FLAG17 = 985;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_FLAG18 = 986;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_FLAG19 = 987;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_FLAG20 = 988;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER1 = 1009;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER2 = 1010;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER3 = 1011;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER4 = 1012;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER5 = 1013;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER6 = 1014;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER7 = 1015;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER8 = 1016;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER9 = 1017;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER10 = 1018;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER11 = 1019;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER12 = 1020;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER13 = 1021;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER14 = 1022;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER15 = 1023;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER16 = 1024;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER17 = 1025;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER18 = 1026;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER19 = 1027;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER20 = 1028;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER21 = 1029;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER22 = 1030;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER23 = 1031;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER24 = 1032;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER25 = 1033;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER26 = 1034;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER27 = 1035;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER28 = 1036;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER29 = 1037;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER30 = 1038;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER31 = 1039;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER32 = 1040;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER33 = 1041;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER34 = 1042;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER35 = 1043;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER36 = 1044;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER37 = 1045;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER38 = 1046;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER39 = 1047;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_NUMBER40 = 1048;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT1 = 1049;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT2 = 1050;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT3 = 1051;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT4 = 1052;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT5 = 1053;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT6 = 1054;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT7 = 1055;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT8 = 1056;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT9 = 1057;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT10 = 1058;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT11 = 1059;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT12 = 1060;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT13 = 1061;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT14 = 1062;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT15 = 1063;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT16 = 1064;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT17 = 1065;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT18 = 1066;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT19 = 1067;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT20 = 1068;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT21 = 1069;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT22 = 1070;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT23 = 1071;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT24 = 1072;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT25 = 1073;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT26 = 1074;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT27 = 1075;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT28 = 1076;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT29 = 1077;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT30 = 1078;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_PROJECT_TEXT31 = 1079;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_PROJECT_TEXT32 = 1080;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_PROJECT_TEXT33 = 1081;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_PROJECT_TEXT34 = 1082;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_PROJECT_TEXT35 = 1083;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_PROJECT_TEXT36 = 1084;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_PROJECT_TEXT37 = 1085;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_PROJECT_TEXT38 = 1086;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_PROJECT_TEXT39 = 1087;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_PROJECT_TEXT40 = 1088;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE1 = 1089;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE2 = 1090;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE3 = 1091;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE4 = 1092;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE5 = 1093;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE6 = 1094;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE7 = 1095;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE8 = 1096;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE9 = 1097;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE10 = 1098;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE11 = 1099;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE12 = 1100;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE13 = 1101;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE14 = 1102;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE15 = 1103;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE16 = 1104;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE17 = 1105;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE18 = 1106;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE19 = 1107;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE20 = 1108;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE21 = 1109;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE22 = 1110;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE23 = 1111;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE24 = 1112;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE25 = 1113;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE26 = 1114;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE27 = 1115;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE28 = 1116;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE29 = 1117;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_RBS = 1118;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_PHYSICAL_PERCENT_COMPLETE = 1119;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_REQUEST_DEMAND = 1120;
	
       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_STATUS_INDICATOR = 1121;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_EARNED_VALUE_METHOD = 1122;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BOOKING_TYPE = 1128;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_RESOURCE_MULTI_VALUE_20 = 1129;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_RESOURCE_MULTI_VALUE_21 = 1130;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_RESOURCE_MULTI_VALUE_22 = 1131;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_RESOURCE_MULTI_VALUE_23 = 1132;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_RESOURCE_MULTI_VALUE_24 = 1133;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_RESOURCE_MULTI_VALUE_25 = 1134;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_RESOURCE_MULTI_VALUE_26 = 1135;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_RESOURCE_MULTI_VALUE_27 = 1136;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_RESOURCE_MULTI_VALUE_28 = 1137;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ENTERPRISE_RESOURCE_MULTI_VALUE_29 = 1138;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ACTUAL_OVERTIME_WORK_PROTECTED = 1139;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ACTUAL_WORK_PROTECTED = 1140;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ASSIGNMENT_OWNER = 1170;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE_BUDGET_COST = 1177;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE_BUDGET_WORK = 1176;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE_DELIVERABLE_FINISH = 1175;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE_DELIVERABLE_START = 1174;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE_FIXED_COST = 480;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE_FIXED_COST_ACCRUAL = 1173;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BUDGET_COST = 1172;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BUDGET_WORK = 1171;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DELIVERABLE_FINISH = 1153;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DELIVERABLE_GUID = 1146;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DELIVERABLE_NAME = 1276;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DELIVERABLE_START = 1152;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_DELIVERABLE_TYPE = 1147;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ERROR_MESSAGE = 1167;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_GUID = 1143;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_PUBLISH = 1165;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_STATUS_MANAGER = 1166;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TASK_CALENDAR_GUID = 1144;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE1_BUDGET_COST = 1184;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE1_BUDGET_WORK = 1183;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE1_DELIVERABLE_FINISH = 1182;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE1_DELIVERABLE_START = 1181;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE1_FIXED_COST = 489;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE1_FIXED_COST_ACCRUAL = 1180;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE2_BUDGET_COST = 1191;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE2_BUDGET_WORK = 1190;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE2_DELIVERABLE_FINISH = 1189;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE2_DELIVERABLE_START = 1188;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE2_FIXED_COST = 500;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE2_FIXED_COST_ACCRUAL = 1187;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE3_BUDGET_COST = 1198;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE3_BUDGET_WORK = 1197;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE3_DELIVERABLE_FINISH = 1196;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE3_DELIVERABLE_START = 1195;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE3_FIXED_COST = 511;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE3_FIXED_COST_ACCRUAL = 1194;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE4_BUDGET_COST = 1205;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE4_BUDGET_WORK = 1204;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE4_DELIVERABLE_FINISH = 1203;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE4_DELIVERABLE_START = 1202;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE4_FIXED_COST = 522;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE4_FIXED_COST_ACCRUAL = 1201;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE5_BUDGET_COST = 1212;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE5_BUDGET_WORK = 1211;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE5_DELIVERABLE_FINISH = 1210;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE5_DELIVERABLE_START = 1209;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE5_FIXED_COST = 533;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE5_FIXED_COST_ACCRUAL = 1208;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE6_BUDGET_COST = 1219;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE6_BUDGET_WORK = 1218;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE6_DELIVERABLE_FINISH = 1217;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE6_DELIVERABLE_START = 1216;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE6_FIXED_COST = 551;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE6_FIXED_COST_ACCRUAL = 1215;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE7_BUDGET_COST = 1226;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE7_BUDGET_WORK = 1225;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE7_DELIVERABLE_FINISH = 1224;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE7_DELIVERABLE_START = 1223;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE7_FIXED_COST = 562;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE7_FIXED_COST_ACCRUAL = 1222;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE8_BUDGET_COST = 1233;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE8_BUDGET_WORK = 1232;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE8_DELIVERABLE_FINISH = 1231;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE8_DELIVERABLE_START = 1230;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE8_FIXED_COST = 573;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE8_FIXED_COST_ACCRUAL = 1229;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE9_BUDGET_COST = 1240;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE9_BUDGET_WORK = 1239;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE9_DELIVERABLE_FINISH = 1238;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE9_DELIVERABLE_START = 1237;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE9_FIXED_COST = 584;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE9_FIXED_COST_ACCRUAL = 1236;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE10_BUDGET_COST = 1247;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE10_BUDGET_WORK = 1246;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE10_DELIVERABLE_FINISH = 1245;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE10_DELIVERABLE_START = 1244;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE10_FIXED_COST = 595;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE10_FIXED_COST_ACCRUAL = 1243;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_NEGATIVE_SLACK = 116;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_ACTIVE = 1279;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_TASK_MODE = 1280;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_WARNING = 1282;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_SCHEDULED_START = 1283;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_SCHEDULED_FINISH = 1284;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_MANUAL_START = 1285;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_MANUAL_FINISH = 1286;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_MANUAL_DURATION = 1287;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE_ESTIMATED_START = 1299;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE_ESTIMATED_FINISH = 1300;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE_ESTIMATED_DURATION = 1301;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE1_ESTIMATED_FINISH = 483;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE2_ESTIMATED_FINISH = 494;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE3_ESTIMATED_FINISH = 505;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE4_ESTIMATED_FINISH = 516;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE5_ESTIMATED_FINISH = 527;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE6_ESTIMATED_FINISH = 545;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE7_ESTIMATED_FINISH = 556;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE8_ESTIMATED_FINISH = 567;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE9_ESTIMATED_FINISH = 578;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE10_ESTIMATED_FINISH = 589;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE1_ESTIMATED_START = 482;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE2_ESTIMATED_START = 493;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE3_ESTIMATED_START = 504;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE4_ESTIMATED_START = 515;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE5_ESTIMATED_START = 526;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE6_ESTIMATED_START = 544;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE7_ESTIMATED_START = 555;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE8_ESTIMATED_START = 566;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE9_ESTIMATED_START = 577;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE10_ESTIMATED_START = 588;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE1_ESTIMATED_DURATION = 487;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE2_ESTIMATED_DURATION = 498;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE3_ESTIMATED_DURATION = 509;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE4_ESTIMATED_DURATION = 520;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE5_ESTIMATED_DURATION = 531;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE6_ESTIMATED_DURATION = 549;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE7_ESTIMATED_DURATION = 560;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE8_ESTIMATED_DURATION = 571;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE9_ESTIMATED_DURATION = 582;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_BASELINE10_ESTIMATED_DURATION = 593;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int TASK_PEAK = 1335;

        /// <summary>
        /// TASK_AGILE and the sprint and board ids that follow are not in numeric order; for
        /// example, TASK_TASK_SUMMARY_NAME (1405) is declared after TASK_SPRINT_COLUMN_ORDERING_ID
        /// (1415). Search by value, not by position, before choosing a new id.
        /// </summary>
        public const int TASK_AGILE = 1408;

        public const int TASK_SPRINT = 1409;

        public const int TASK_SPRINT_START = 1410;

        public const int TASK_SPRINT_FINISH = 1411;

        public const int TASK_SPRINT_UID = 1413;

        public const int TASK_SPRINT_COLUMN_ORDERING_ID = 1415;

        public const int TASK_NEXT_AVAILABLE_SPRINT_COLUMN_ORDERING_ID = 1417;

        public const int TASK_TASK_SUMMARY_NAME = 1405;

        public const int TASK_BOARD_STATUS = 1407;

        public const int TASK_BOARD_COLUMN_ID = 1421;

        public const int TASK_STATUS_DATE = 1418;

        /// <summary>
        /// TASK_BOARD_COLUMN_UID (1412) lies between TASK_SPRINT_FINISH (1411) and TASK_SPRINT_UID
        /// (1413), so ids in this range interleave the sprint and board families.
        /// </summary>
        public const int TASK_BOARD_COLUMN_UID = 1412;

        public const int TASK_BOARD_STATUS_COLUMN_ORDERING_ID = 1414;

        public const int TASK_NEXT_AVAILABLE_BOARD_STATUS_COLUMN_ORDERING_ID = 1416;

        /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
        public const int TASK_COLLAPSED = 0x7001;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int ALL = 0xffff;

       /// <summary>
        /// Constant representing a Task field ID.
        /// </summary>
	    public const int HIDDEN = 0xffff;
	
       /// <summary>
        /// Constant representing a resource field type.
        /// </summary>
	    public const int RESOURCE_ECF = 0x8000;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ID = 0;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NAME = 1;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_INITIALS = 2;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_GROUP = 3;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_MAX_UNITS = 4;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASE_CALENDAR = 5;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_STANDARD_RATE = 6;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OVERTIME_RATE = 7;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT1 = 8;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT2 = 9;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_CODE = 10;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ACTUAL_COST = 11;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_COST = 12;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_WORK = 13;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ACTUAL_WORK = 14;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE_WORK = 15;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OVERTIME_WORK = 16;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE_COST = 17;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_COST_PER_USE = 18;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ACCRUE_AT = 19;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_REMAINING_COST = 21;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_REMAINING_WORK = 22;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_WORK_VARIANCE = 23;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_COST_VARIANCE = 24;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OVERALLOCATED = 25;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_PEAK = 26;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_UNIQUE_ID = 27;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NOTES = 28;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_PERCENT_WORK_COMPLETE = 29;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT3 = 30;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT4 = 31;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT5 = 32;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OBJECTS = 33;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_LINKED_FIELDS = 34;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_EMAIL_ADDRESS = 35;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_REGULAR_WORK = 38;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ACTUAL_OVERTIME_WORK = 39;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_REMAINING_OVERTIME_WORK = 40;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OVERTIME_COST = 47;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ACTUAL_OVERTIME_COST = 48;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_REMAINING_OVERTIME_COST = 49;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BCWS = 51;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BCWP = 52;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ACWP = 53;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_SV = 54;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_AVAILABLE_FROM = 57;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_AVAILABLE_TO = 58;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_INDICATORS = 86;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT6 = 97;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT7 = 98;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT8 = 99;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT9 = 100;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT10 = 101;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_START1 = 102;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_START2 = 103;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_START3 = 104;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_START4 = 105;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_START5 = 106;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FINISH1 = 107;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FINISH2 = 108;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FINISH3 = 109;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FINISH4 = 110;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FINISH5 = 111;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NUMBER1 = 112;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NUMBER2 = 113;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NUMBER3 = 114;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NUMBER4 = 115;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NUMBER5 = 116;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DURATION1 = 117;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DURATION2 = 118;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DURATION3 = 119;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_COST1 = 123;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_COST2 = 124;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_COST3 = 125;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FLAG10 = 126;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FLAG1 = 127;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FLAG2 = 128;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FLAG3 = 129;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FLAG4 = 130;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FLAG5 = 131;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FLAG6 = 132;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FLAG7 = 133;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FLAG8 = 134;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FLAG9 = 135;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_HYPERLINK = 138;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_HYPERLINK_ADDRESS = 139;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_HYPERLINK_SUBADDRESS = 140;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_HYPERLINK_HREF = 141;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ASSIGNMENT = 144;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TASK_SUMMARY_NAME = 159;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_CAN_LEVEL = 163;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_WORK_CONTOUR = 164;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_COST4 = 166;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_COST5 = 167;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_COST6 = 168;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_COST7 = 169;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_COST8 = 170;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_COST9 = 171;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_COST10 = 172;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DATE1 = 173;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DATE2 = 174;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DATE3 = 175;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DATE4 = 176;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DATE5 = 177;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DATE6 = 178;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DATE7 = 179;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DATE8 = 180;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DATE9 = 181;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DATE10 = 182;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DURATION4 = 183;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DURATION5 = 184;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DURATION6 = 185;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DURATION7 = 186;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DURATION8 = 187;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DURATION9 = 188;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DURATION10 = 189;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FINISH6 = 190;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FINISH7 = 191;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FINISH8 = 192;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FINISH9 = 193;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FINISH10 = 194;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FLAG11 = 195;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FLAG12 = 196;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FLAG13 = 197;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FLAG14 = 198;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FLAG15 = 199;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FLAG16 = 200;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FLAG17 = 201;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FLAG18 = 202;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FLAG19 = 203;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FLAG20 = 204;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NUMBER6 = 205;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NUMBER7 = 206;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NUMBER8 = 207;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NUMBER9 = 208;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NUMBER10 = 209;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NUMBER11 = 210;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NUMBER12 = 211;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NUMBER13 = 212;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NUMBER14 = 213;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NUMBER15 = 214;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NUMBER16 = 215;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NUMBER17 = 216;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NUMBER18 = 217;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NUMBER19 = 218;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_NUMBER20 = 219;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_START6 = 220;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_START7 = 221;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_START8 = 222;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_START9 = 223;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_START10 = 224;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT11 = 225;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT12 = 226;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT13 = 227;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT14 = 228;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT15 = 229;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT16 = 230;


       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT17 = 231;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT18 = 232;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT19 = 233;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT20 = 234;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT21 = 235;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT22 = 236;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT23 = 237;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT24 = 238;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT25 = 239;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT26 = 240;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT27 = 241;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT28 = 242;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT29 = 243;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEXT30 = 244;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_PHONETICS = 252;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ASSIGNMENT_DELAY = 257;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ASSIGNMENT_UNITS = 258;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE_START = 259;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE_FINISH = 260;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_CONFIRMED = 261;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_FINISH = 262;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_LEVELING_DELAY = 263;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_RESPONSE_PENDING = 264;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_START = 265;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEAMSTATUS_PENDING = 266;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_CV = 268;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_UPDATE_NEEDED = 267;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_COST_RATE_TABLE = 269;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ACTUAL_START = 270;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ACTUAL_FINISH = 271;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_WORKGROUP = 272;
	
       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_PROJECT = 273;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OUTLINE_CODE1 = 278;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OUTLINE_CODE1_VALUE = 279;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OUTLINE_CODE2 = 280;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OUTLINE_CODE2_VALUE = 281;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OUTLINE_CODE3 = 282;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OUTLINE_CODE3_VALUE = 283;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OUTLINE_CODE4 = 284;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OUTLINE_CODE4_VALUE = 285;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OUTLINE_CODE5 = 286;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OUTLINE_CODE5_VALUE = 287;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OUTLINE_CODE6 = 288;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OUTLINE_CODE6_VALUE = 289;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OUTLINE_CODE7 = 290;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OUTLINE_CODE7_VALUE = 291;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OUTLINE_CODE8 = 292;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OUTLINE_CODE8_VALUE = 293;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OUTLINE_CODE9 = 294;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OUTLINE_CODE9_VALUE = 295;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OUTLINE_CODE10 = 296;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_OUTLINE_CODE10_VALUE = 297;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_MATERIAL_LABEL = 299;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TYPE = 300;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_VAC = 301;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_GROUP_BY_SUMMARY = 306;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_WINDOWS_USER_ACCOUNT = 311;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_WBS = 340;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE1_COST = 343;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE1_FINISH = 349;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE1_START = 348;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE1_WORK = 342;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE2_COST = 353;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE2_FINISH = 359;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE2_START = 358;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE2_WORK = 352;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE3_COST = 363;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE3_FINISH = 369;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE3_START = 368;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE3_WORK = 362;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE4_COST = 373;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE4_FINISH = 379;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE4_START = 378;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE4_WORK = 372;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE5_COST = 383;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE5_FINISH = 389;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE5_START = 388;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE5_WORK = 382;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE6_COST = 393;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE6_FINISH = 399;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE6_START = 398;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE6_WORK = 392;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE7_COST = 403;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE7_FINISH = 409;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE7_START = 408;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE7_WORK = 402;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE8_COST = 413;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE8_FINISH = 419;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE8_START = 418;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE8_WORK = 412;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE9_COST = 423;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE9_FINISH = 429;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE9_START = 428;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE9_WORK = 422;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE10_COST = 433;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE10_FINISH = 439;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE10_START = 438;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE10_WORK = 432;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TASK_OUTLINE_NUMBER = 442;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_UNIQUE_ID = 443;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_COST1 = 446;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_COST2 = 447;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_COST3 = 448;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_COST4 = 449;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_COST5 = 450;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_COST6 = 451;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_COST7 = 452;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_COST8 = 453;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_COST9 = 454;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_COST10 = 455;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE1 = 456;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE2 = 457;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE3 = 458;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE4 = 459;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE5 = 460;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE6 = 461;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE7 = 462;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE8 = 463;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE9 = 464;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE10 = 465;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE11 = 466;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE12 = 467;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE13 = 468;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE14 = 469;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE15 = 470;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE16 = 471;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE17 = 472;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE18 = 473;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE19 = 474;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE20 = 475;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE21 = 476;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE22 = 477;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE23 = 478;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE24 = 479;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE25 = 480;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE26 = 481;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE27 = 482;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE28 = 483;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE29 = 484;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DATE30 = 485;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DURATION1 = 486;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DURATION2 = 487;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DURATION3 = 488;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DURATION4 = 489;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DURATION5 = 490;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DURATION6 = 491;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DURATION7 = 492;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DURATION8 = 493;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DURATION9 = 494;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_DURATION10 = 495;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_FLAG1 = 506;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_FLAG2 = 507;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_FLAG3 = 508;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_FLAG4 = 509;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_FLAG5 = 510;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_FLAG6 = 511;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_FLAG7 = 512;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_FLAG8 = 513;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_FLAG9 = 514;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_FLAG10 = 515;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_FLAG11 = 516;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_FLAG12 = 517;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_FLAG13 = 518;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_FLAG14 = 519;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_FLAG15 = 520;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_FLAG16 = 521;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_FLAG17 = 522;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_FLAG18 = 523;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_FLAG19 = 524;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_FLAG20 = 525;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER1 = 546;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER2 = 547;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER3 = 548;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER4 = 549;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER5 = 550;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER6 = 551;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER7 = 552;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER8 = 553;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER9 = 554;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER10 = 555;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER11 = 556;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER12 = 557;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER13 = 558;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER14 = 559;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER15 = 560;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER16 = 561;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER17 = 562;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER18 = 563;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER19 = 564;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER20 = 565;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER21 = 566;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER22 = 567;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER23 = 568;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER24 = 569;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER25 = 570;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER26 = 571;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER27 = 572;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER28 = 573;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER29 = 574;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER30 = 575;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER31 = 576;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER32 = 577;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER33 = 578;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER34 = 579;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER35 = 580;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER36 = 581;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER37 = 582;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER38 = 583;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER39 = 584;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_NUMBER40 = 585;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE1 = 586;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE2 = 588;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE3 = 590;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE4 = 592;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE5 = 594;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE6 = 596;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE7 = 598;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE8 = 600;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE9 = 602;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE10 = 604;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE11 = 606;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE12 = 608;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE13 = 610;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE14 = 612;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE15 = 614;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE16 = 616;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE17 = 618;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE18 = 620;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE19 = 622;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE20 = 624;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE21 = 626;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE22 = 628;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE23 = 630;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE24 = 632;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE25 = 634;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE26 = 636;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE27 = 638;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE28 = 640;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_OUTLINE_CODE29 = 642;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_RBS = 644;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT1 = 646;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT2 = 647;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT3 = 648;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT4 = 649;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT5 = 650;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT6 = 651;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT7 = 652;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT8 = 653;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT9 = 654;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT10 = 655;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT11 = 656;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT12 = 657;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT13 = 658;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT14 = 659;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT15 = 660;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT16 = 661;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT17 = 662;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT18 = 663;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT19 = 664;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT20 = 665;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT21 = 666;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT22 = 667;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT23 = 668;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT24 = 669;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT25 = 670;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT26 = 671;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT27 = 672;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT28 = 673;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT29 = 674;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT30 = 675;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT31 = 676;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT32 = 677;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT33 = 678;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT34 = 679;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT35 = 680;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT36 = 681;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT37 = 682;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT38 = 683;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT39 = 684;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEXT40 = 685;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_GENERIC = 686;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_BASE_CALENDAR = 687;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_REQUIRED_VALUES = 688;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_REQUEST_DEMAND = 690;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_TEAM_MEMBER = 695;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_INACTIVE = 696;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BOOKING_TYPE = 699;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_MULTI_VALUE20 = 700;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_MULTI_VALUE21 = 702;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_MULTI_VALUE22 = 704;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_MULTI_VALUE23 = 706;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_MULTI_VALUE24 = 708;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_MULTI_VALUE25 = 710;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_MULTI_VALUE26 = 712;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_MULTI_VALUE27 = 714;

   		/// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_MULTI_VALUE28 = 716;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE_RESOURCE_MULTI_VALUE29 = 718;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ACTUAL_WORK_PROTECTED = 720;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ACTUAL_OVERTIME_WORK_PROTECTED = 721;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_CREATED = 726;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ASSIGNMENT_OWNER = 803;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE_BUDGET_COST = 757;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE_BUDGET_WORK = 756;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BUDGET = 752;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BUDGET_COST = 754;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BUDGET_WORK = 753;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_CALENDAR_GUID = 729;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_COST_CENTER = 801;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_DEFAULT_ASSIGNMENT_OWNER = 740;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ENTERPRISE = 691;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_ERROR_MESSAGE = 738;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_GUID = 728;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_IMPORT = 755;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_SUMMARY = 737;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_TEAM_ASSIGNMENT_POOL = 800;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE1_BUDGET_COST = 761;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE1_BUDGET_WORK = 760;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE2_BUDGET_COST = 765;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE2_BUDGET_WORK = 764;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE3_BUDGET_COST = 769;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE3_BUDGET_WORK = 768;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE4_BUDGET_COST = 773;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE4_BUDGET_WORK = 772;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE5_BUDGET_COST = 777;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE5_BUDGET_WORK = 776;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE6_BUDGET_COST = 781;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE6_BUDGET_WORK = 780;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE7_BUDGET_COST = 785;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE7_BUDGET_WORK = 784;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE8_BUDGET_COST = 789;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE8_BUDGET_WORK = 788;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE9_BUDGET_COST = 793;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE9_BUDGET_WORK = 792;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE10_BUDGET_COST = 797;

       /// <summary>
        /// Constant representing a resource field ID.
        /// </summary>
	    public const int RESOURCE_BASELINE10_BUDGET_WORK = 796;

       /// <summary>
        /// Constructor.
        /// </summary>
        public Column(Table parent)
        {
            // Only the parent is set here; the title stays null, so getTitle falls back to the
            // plan's default titles until a title is assigned.
            m_parent = parent;
        }

        /// <summary>
        /// Populating constructor.
        /// </summary>
        public Column(Table mParent, int mFieldType, int mWidth, int mAlignTitle, int mAlignData, string mTitle, bool mTextWrapping, bool mContentWrapping = false)
        {
            m_parent = mParent;
            m_fieldType = mFieldType;
            m_width = mWidth;
            m_alignTitle = mAlignTitle;
            m_alignData = mAlignData;
            m_title = mTitle;
            // The parameter named mTextWrapping sets header wrapping, matching the TextWrapping
            // alias.
            m_headerWrapping = mTextWrapping;
            // Content wrapping defaults to false when callers omit the last argument.
            m_contentWrapping = mContentWrapping;
        }

        /// <summary>
        /// The parent has no setter, so a column stays tied to the table it was built with.
        /// </summary>
        public virtual Table Parent
        {
            get
            {
                return m_parent;
            }
        }

        public virtual int AlignData
        {
            get
            {
                return m_alignData;
            }
            set
            {
                m_alignData = value;
            }
        }


        /// <summary>
        /// Alignment for the column title.
        /// </summary>
        public virtual int AlignTitle
        {
            get
            {
                return m_alignTitle;
            }
            set
            {
                m_alignTitle = value;
            }
        }


        /// <summary>
        /// This value holds a task id or a resource id, depending on the parent's ResourceFlag, and
        /// may carry the 0x8000 extended-field bit.
        /// </summary>
        public virtual int FieldType
        {
            get
            {
                return m_fieldType;
            }
            set
            {
                m_fieldType = value;
            }
        }

        /// <summary>
        /// Get the title of this column.
        /// </summary>
        /// <returns>Title as a string.</returns>
        public virtual string Title
        {
            get
            {
                return m_title;
            }
            set
            {
                m_title = value;
            }
        }

        /// <summary>
        /// Column width in pixels.
        /// </summary>
        public virtual int Width
        {
            get
            {
                return m_width;
            }
            set
            {
                m_width = value;
            }
        }

        /// <summary>
        /// True if text in the column header should wrap onto two or more lines when the column is
        /// narrower than the text.
        /// </summary>
        public virtual bool HeaderWrapping
        {
            get
            {
                return m_headerWrapping;
            }
            set
            {
                m_headerWrapping = value;
            }
        }

        /// <summary>
        /// True if text in the column cells should wrap onto two or more lines when the column is
        /// narrower than the text.
        /// </summary>
        public virtual bool ContentWrapping
        {
            get
            {
                return m_contentWrapping;
            }
            set
            {
                m_contentWrapping = value;
            }
        }




        /// <summary>
        /// Second name for HeaderWrapping, backed by the same field, so setting either one changes
        /// both.
        /// </summary>
        public virtual bool TextWrapping
        {
            get
            {
                return m_headerWrapping;
            }
            set
            {
                m_headerWrapping = value;
            }
        }

        /// <summary>
        /// Second name for ContentWrapping, backed by the same field, so setting either one changes
        /// both.
        /// </summary>
        public virtual bool Wrapping
        {
            get
            {
                return m_contentWrapping;
            }
            set
            {
                m_contentWrapping = value;
            }
        }

        public bool IsExtra
        {
            get
            {
                // Tests the extended-field bit. TASK_ECF and RESOURCE_ECF share the value 0x8000,
                // so this one test serves both task and resource columns. For example, 0x8005
                // gives true and 5 gives false.
                return (m_fieldType & TASK_ECF) == TASK_ECF;
            }
        }

        /// <summary>
        /// Resolves the title to show: an explicit m_title wins; otherwise the default comes from
        /// the plan's title lists, indexed by FieldType. FieldType must be a valid index into the
        /// chosen list, so an extended field value (TASK_ECF bit set, 0x8000 or more) with no
        /// explicit title is out of range for that lookup.
        /// </summary>
        public string getTitle(MPPFile mFile)
        {
            string temp = null;

            // An empty string counts as an explicit title and is returned as is. Only null falls
            // through to the default lookup.
            if (m_title != null)
            {
                temp = m_title;
            }
            else
            {
                // Parent must be set here, because Parent.ResourceFlag picks between the resource
                // list and the task list. A column built with a null parent and no title cannot
                // resolve a default.
                if (!Parent.ResourceFlag)
                {
                    // Task grids index TASK_COLUMNS by the raw field id. For example, FieldType 36
                    // (TASK_FINISH) reads TASK_COLUMNS[36].
                    temp = mFile.Column_Titles.TASK_COLUMNS[FieldType];
                }
                else
                {
                    // Resource ids overlap task ids (RESOURCE_NAME and TASK_BASELINE_WORK are both
                    // 1), so the flag, not the number, decides which list is read.
                    temp = mFile.Column_Titles.RESOURCE_COLUMNS[FieldType];
                }
            }

            return temp;
        }

        /// <summary>
        /// Produce a string representation.
        /// </summary>
        /// <returns>String representation of this object</returns>
        public override string ToString()
        {
            System.IO.StringWriter sw = new System.IO.StringWriter();
            sw.Write("[Column type=");
            sw.Write(m_fieldType);
            sw.Write(" width=");
            sw.Write(m_width);
            sw.Write(" titleAlignment=");
            // Any value other than ALIGN_LEFT or ALIGN_CENTER, including 0 or an unset value, is
            // printed as RIGHT.
            if (m_alignTitle == ALIGN_LEFT)
            {
                sw.Write("LEFT");
            }
            else if (m_alignTitle == ALIGN_CENTER)
            {
                sw.Write("CENTER");
            }
            else
            {
                sw.Write("RIGHT");
            }
            sw.Write(" dataAlignment=");
            // The same fallback applies to data alignment: anything other than left or center is
            // printed as RIGHT.
            if (m_alignData == ALIGN_LEFT)
            {
                sw.Write("LEFT");
            }
            else if (m_alignData == ALIGN_CENTER)
            {
                sw.Write("CENTER");
            }
            else
            {
                sw.Write("RIGHT");
            }
            sw.Write(" title=");
            // This reads the Title property, not getTitle, so a column without an explicit title
            // prints an empty title here rather than its default.
            sw.Write(Title);
            // WriteLine adds a line terminator after the closing bracket, so the returned string
            // ends with a newline.
            sw.WriteLine("]");
            return (sw.ToString());
        }

        /// <param name="field">task column index</param>
        /// <returns>true if the column refers to a finish date</returns>
        public static bool IsTaskFinishDate(int field)
        {
            // Membership is decided by field id alone, and only a task id is meant here. A
            // resource id with the same number can match a case; for example, 36 is
            // RESOURCE_EMAIL_ADDRESS.
            switch (field)
            {
                case TASK_FINISH:
                case TASK_EARLY_FINISH:
                case TASK_LATE_FINISH:
                case TASK_ACTUAL_FINISH:
                case TASK_BASELINE_FINISH:
                case TASK_FINISH1:
                case TASK_FINISH2:
                case TASK_FINISH3:
                case TASK_FINISH4:
                case TASK_FINISH5:
                // TASK_STOP is counted as a finish date even though its name does not contain
                // FINISH.
                case TASK_STOP:
                case TASK_FINISH6:
                case TASK_FINISH7:
                case TASK_FINISH8:
                case TASK_FINISH9:
                case TASK_FINISH10:
                case TASK_PRELEVELED_FINISH:
                // TASK_DEADLINE is also counted as a finish date.
                case TASK_DEADLINE:
                case TASK_BASELINE1_FINISH:
                case TASK_BASELINE2_FINISH:
                case TASK_BASELINE3_FINISH:
                case TASK_BASELINE4_FINISH:
                case TASK_BASELINE5_FINISH:
                case TASK_BASELINE6_FINISH:
                case TASK_BASELINE7_FINISH:
                case TASK_BASELINE8_FINISH:
                case TASK_BASELINE9_FINISH:
                case TASK_BASELINE10_FINISH:
                case TASK_DELIVERABLE_FINISH:
                case TASK_BASELINE_DELIVERABLE_FINISH:
                case TASK_BASELINE1_DELIVERABLE_FINISH:
                case TASK_BASELINE2_DELIVERABLE_FINISH:
                case TASK_BASELINE3_DELIVERABLE_FINISH:
                case TASK_BASELINE4_DELIVERABLE_FINISH:
                case TASK_BASELINE5_DELIVERABLE_FINISH:
                case TASK_BASELINE6_DELIVERABLE_FINISH:
                case TASK_BASELINE7_DELIVERABLE_FINISH:
                case TASK_BASELINE8_DELIVERABLE_FINISH:
                case TASK_BASELINE9_DELIVERABLE_FINISH:
                case TASK_BASELINE10_DELIVERABLE_FINISH:
                case TASK_MANUAL_FINISH:
                case TASK_SCHEDULED_FINISH:
                case TASK_BASELINE_ESTIMATED_FINISH:
                case TASK_BASELINE1_ESTIMATED_FINISH:
                case TASK_BASELINE2_ESTIMATED_FINISH:
                case TASK_BASELINE3_ESTIMATED_FINISH:
                case TASK_BASELINE4_ESTIMATED_FINISH:
                case TASK_BASELINE5_ESTIMATED_FINISH:
                case TASK_BASELINE6_ESTIMATED_FINISH:
                case TASK_BASELINE7_ESTIMATED_FINISH:
                case TASK_BASELINE8_ESTIMATED_FINISH:
                case TASK_BASELINE9_ESTIMATED_FINISH:
                case TASK_BASELINE10_ESTIMATED_FINISH:
                // A field id added later that should count as a finish date has to be added to
                // this list by hand. Anything not listed returns false.
                case TASK_SPRINT_FINISH:
                    {
                        return (true);
                    }
            }
            return (false);
        }

        /// <param name="field">resource column index</param>
        /// <returns>true if the column refers to a finish date</returns>
        public static bool IsResourceFinishDate(int field)
        {
            // Only resource ids are expected here. Task ids use a different numbering, so a task
            // field must be checked with IsTaskFinishDate instead.
            switch (field)
            {
                case RESOURCE_FINISH1:
                case RESOURCE_FINISH2:
                case RESOURCE_FINISH3:
                case RESOURCE_FINISH4:
                case RESOURCE_FINISH5:
                case RESOURCE_FINISH6:
                case RESOURCE_FINISH7:
                case RESOURCE_FINISH8:
                case RESOURCE_FINISH9:
                case RESOURCE_FINISH10:
                case RESOURCE_ACTUAL_FINISH:
                // RESOURCE_FINISH is 262, and RESOURCE_BASELINE_FINISH below is 260; these values
                // are not contiguous with the FINISH1 to FINISH10 range.
                case RESOURCE_FINISH:
                case RESOURCE_BASELINE_FINISH:
                case RESOURCE_BASELINE1_FINISH:
                case RESOURCE_BASELINE2_FINISH:
                case RESOURCE_BASELINE3_FINISH:
                case RESOURCE_BASELINE4_FINISH:
                case RESOURCE_BASELINE5_FINISH:
                case RESOURCE_BASELINE6_FINISH:
                case RESOURCE_BASELINE7_FINISH:
                case RESOURCE_BASELINE8_FINISH:
                case RESOURCE_BASELINE9_FINISH:
                case RESOURCE_BASELINE10_FINISH:
                    {
                        return (true);
                    }
            }
            return (false);
        }
    }
}
