/*
 * Static state and nested types shared by every MPPFile, since none of these fields belongs to an
 * instance. Public settings start empty, false or null until assigned. Private HashSet tables
 * group integer identifiers for tasks, subprojects, the project summary and resources, and the
 * task and resource tables each have smaller sets drawn from them. Delegates and enums give typed
 * hooks for load progress, warnings, user alerts and stream decryption.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using Newtonsoft.Json;
using SolroTro.src.Models.Onboarding;
using System.Text.RegularExpressions;
using System.IO.Compression;
using ValdeTra.src.support;

namespace ValdeTra.Mpp
{
    public partial class MPPFile
    {
        /// <summary>
        /// Public and static, so one value set at runtime applies to every MPPFile in the process.
        /// </summary>
        public static string AppPath = "";
        public static string SettingsPath = "";
        public static bool IsStandard = false;
        public static IMppEncryption MppEncryption = null;

        /// <summary>
        /// Removing every match strips three kinds of RTF markup. First, brace groups that start
        /// with a backslash and hold no inner braces, which go with their text. Second, lone
        /// braces. Third, backslash control words with an optional signed number and one trailing
        /// space. Example: \b bold\b0 loses \b plus its space and \b0, leaving bold.
        /// </summary>
        private static Regex stripRtfRegex = new Regex(@"\{\*?\\[^{}]+}|[{}]|\\\n?[A-Za-z]+\n?(?:-?\d+)?[ ]?");

        public static readonly DateTime MinAllowedDate = new DateTime(1984, 1, 1);
        public static readonly DateTime MaxAllowedDate = new DateTime(2149, 12, 31);

        /// <summary>
        /// A HashSet, so membership checks stay constant-time however long the list grows; the
        /// trailing comments only group the numbers.
        /// </summary>
        private static HashSet<int> EditTaskFields = new HashSet<int>()
        {
            1280, 14, 94, 32, 35, 36, 29, 47, 48, 49, 402, 0, 128, 17, 18, 5, 8, 217, 218, 219, // start
            51, 54, 57, 60, 63, 66, 67, 68, 69, 70, // number numbers first ones
            317, 318, 319, 320, 321, 322, 323, 324, 325, 326, 327, 328, 329, 330, 331, 332, 333, 334, 335, 336, // text concat
            72, 73, 74, 75, 76, 77, 78, 79, 80, 81, 292, 293, 294, 295, 296, 297, 298, 299, 300, 301, 
            87, 88, 89, 90, 91, 302, 303, 304, 305, 306, 307, 308, 309, 310, 311, 312, 313, 314, 315, 316, 
            106, 107, 108, 258, 259, 260, 261, 262, 263, 264,
            103, 104, 105, 275, 276, 277, 278, 279, 280, 281,
            265, 266, 267, 268, 269, 270, 271, 272, 273, 274,
            52, 55, 58, 61, 64, 282, 284, 286, 288, 290, 
            53, 56, 59, 62, 65, 283, 285, 287, 289, 291, // text numbers
            6, 27, 1301, 1, 43, 1299, 44, 1300, 16, 437, 1408, 1409, 1407, 112, 25, // flag, rate, date
            1279, 1119, 1122, 20, 41, 42, 28, 2, 31, 4, // number flag
            484, 495, 506, 517, 528, 546, 557, 568, 579, 590, 1304, 1307, 1310, 1313, 1316, 1319, 1322, 1325, 1328, 1331, // number numbers second ones
            485, 496, 507, 518, 529, 547, 558, 569, 580, 591, 1302, 1305, 1308, 1311, 1314, 1317, 1320, 1323, 1326, 1329,
            1303, 1306, 1309, 1312, 1315, 1318, 1321, 1324, 1327, 1330,
            487, 498, 509, 520, 531, 549, 560, 571, 582, 593, 
            482, 493, 504, 515, 526, 544, 555, 566, 577, 588, 
            483, 494, 505, 516, 527, 545, 556, 567, 578, 589
        };
        /// <summary>
        /// Every identifier here also appears in EditTaskFields.
        /// </summary>
        private static HashSet<int> EditSubprojectFields = new HashSet<int>()
        {
            // number numbers first ones
            51, 54, 57, 60, 63, 66, 67, 68, 69, 70, // 10
            // text concat
            317, 318, 319, 320, 321, 322, 323, 324, 325, 326, 327, 328, 329, 330, 331, 332, 333, 334, 335, 336, // 20
            72, 73, 74, 75, 76, 77, 78, 79, 80, 81, 292, 293, 294, 295, 296, 297, 298, 299, 300, 301, // 40
            87, 88, 89, 90, 91, 302, 303, 304, 305, 306, 307, 308, 309, 310, 311, 312, 313, 314, 315, 316, // 60
            106, 107, 108, 258, 259, 260, 261, 262, 263, 264, // 70
            103, 104, 105, 275, 276, 277, 278, 279, 280, 281, // 80
            265, 266, 267, 268, 269, 270, 271, 272, 273, 274, // 90
            52, 55, 58, 61, 64, // 95
            282, 284, 286, 288, 290, // 100
            53, 56, 59, 62, 65, // 105
            283, 285, 287, 289, 291, // 110
            20 // number flag
        };
        /// <summary>
        /// This set and the four after it hold only identifiers that are also in EditTaskFields;
        /// identifier 20 is in all four EditTask sets.
        /// </summary>
        private static HashSet<int> EditProjectSummaryEx = new HashSet<int>()
        {
            1280, 16, 1279, 17, 18, 47, 48
        };
        private static HashSet<int> EditTaskSummaryEx = new HashSet<int>()
        {
            35, 36, 29, 28, 31, 0, 17, 18, 1119, 1122, 20 // 20 is number flag
        };
        private static HashSet<int> EditTaskManualSummaryEx = new HashSet<int>()
        {
            28, 31, 49, 0, 17, 18, 20
        };
        private static HashSet<int> EditTaskManualEx = new HashSet<int>()
        {
            17, 18, 20
        };
        private static HashSet<int> EditTaskInProgressEx = new HashSet<int>() 
        {
            20
        };
        /// <summary>
        /// Identifier 28 is listed twice; the initializer's second Add returns false, so the set
        /// holds it once.
        /// </summary>
        private static HashSet<int> EditResourceFields = new HashSet<int>()
        {
            1, 28, 2, 6, 10, 18, 299, 4, 3, 300, 5, 8, 9, 30, 31, 32, // start
            97, 98, 99, 100, 101, 225, 226, 227, 228, 229, 230, 231, 232, 233, 234, 235, 236, 237, 238, 239, 240, 241, 242, 243, 244,
            173, 174, 175, 176, 177, 178, 179, 180, 181, 182,
            102, 103, 104, 105, 106, 220, 221, 222, 223, 224,
            107, 108, 109, 110, 111, 190, 191, 192, 193, 194,
            117, 118, 119, 183, 184, 185, 186, 187, 188, 189,
            127, 128, 129, 130, 131, 132, 133, 134, 135,
            126, 195, 196, 197, 198, 199, 200, 201, 202, 203, 204,
            112, 113, 114, 115, 116, 205, 206, 207, 208, 209, 210, 211, 212, 213, 214, 215, 216, 217, 218, 219,
            123, 124, 125, 166, 167, 168, 169, 170, 171, 172,
            17, 15, 35, 28, // number flag
            342, 352, 362, 372, 382, 392, 402, 412, 422, 432, 343, 353, 363, 373, 383, 393, 403, 413, 423, 433
        };
        /// <summary>
        /// This set and the two after it hold only identifiers that are also in EditResourceFields.
        /// </summary>
        private static HashSet<int> EditResourceWorkEx = new HashSet<int>() 
        {
            299
        };
        private static HashSet<int> EditResourceMaterialEx = new HashSet<int>()
        {
            5, 4
        };
        private static HashSet<int> EditResourceCostEx = new HashSet<int>()
        {
            6, 18, 299, 5, 15, 4
        };
        /// <summary>
        /// NONE is a member, so a lookup with that value passes too.
        /// </summary>
        private static HashSet<ScreenTypes> EditScreen = new HashSet<ScreenTypes>()
        {
            ScreenTypes.NONE, ScreenTypes.GANTT_CHART, ScreenTypes.TASK_SHEET, ScreenTypes.RESOURCE_SHEET, ScreenTypes.CALENDAR
        };
        /// <summary>
        /// Both start false and, being static, are shared by every instance rather than kept per
        /// file.
        /// </summary>
        private static bool EditAssignments = false;
        private static bool EditMode = false;

        public delegate void LoadProgressChangedDelegate(int _NewValue);

        /// <summary>
        /// The params array lets callers pass any number of format values, or none, after the key.
        /// </summary>
        public delegate void ShowWarningDelegate(string warningMsgKey, params object[] args);

        /// <summary>
        /// NONE is declared last, so its implicit value is 4, and default(AlertType) is
        /// START_NONWORKINGDAY.
        /// </summary>
        public enum AlertType
        {
            START_NONWORKINGDAY,
            FINISH_NONWORKINGDAY,
            START_BEFOREPROJECTSTART,
            START_BEFORELINKFINSIH,
            NONE,
        }

        public delegate int UserAlert(AlertType type);

        /// <summary>
        /// Values are explicit, so casting an int from 0 to 3 picks a member, and CANCEL is
        /// default(AlertResult).
        /// </summary>
        public enum AlertResult
        {
            CANCEL = 0,
            DEFAULT_OPTION = 1,
            SECOND_OPTION = 2,
            THIRD_OPTION = 3
        }

        public delegate Stream DecryptEncryptedMppStreamDelegate(Stream encryptedStream);

        public enum AgileMethodologies
        {
            Scrum, Kanban, None, SAFE
        }

        /// <summary>
        /// Plain data holder with public fields and no validation; unset fields keep their type
        /// defaults.
        /// </summary>
        public class CustomGanttPlaceholder
        {
            public int Id;
            public int NameOffset;
            public int DeletedFlagOffset;
            public Guid Guid;
        }
    }
}
