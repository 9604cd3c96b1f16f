/*
 * Turns an integer topic id into an absolute link to a fixed redirect page, with the id as the
 * only query parameter. The nested static classes hold only int constants, grouped under several
 * names, and callers pass them to GetLink. GetLink takes any int and does not check it against
 * these constants. Most values run from 400 to 447, with 147 and 394 outside that run. Every value
 * in the file is distinct, so no two names lead to the same link.
 */
namespace SolroTro.Funks
{
    public static class ExternalFunkLinkBuilder
    {
        /// <summary>
        /// Builds the link with string.Format, so GetLink(FunkId.AccountInformation) places 400
        /// after id=, and 0 or a negative id is formatted the same way; the result is never null
        /// and no request is made.
        /// </summary>
        public static string GetLink(int id)
        {                                                                       
            return string.Format("https://www.planning-service.example/hfunks/RedirectToFunk.aspx?id={0}", id);
        }

        /// <summary>
        /// These members are const, so other assemblies copy the numbers in when they are built; a
        /// changed value reaches them only after they are rebuilt.
        /// </summary>
        public static class FunkId
        {
            public const int AccountInformation = 400;
            public const int Business_subscription = 401;
            public const int Creating_team_in_UPS = 402;
            public const int HPMAC_SIRI_FAQ = 403;
            public const int TrialSubscriptionKeyExpirationInformation = 404;
        }

        /// <summary>
        /// Values need not be consecutive; 147 here sits well below every other group.
        /// </summary>
        public static class FUNK_ID
        {
            public const int TIMESCALE_HELP_BUTTON = 147;
            public const int TM_STATUS_TM_FORM = 405;
        }

        public static class Funk
        {
            public const int AlreadyPurchasedApp = 406;
        }

        public static class Funcs
        {
            public const int trainingPageFromRibbonButton = 407;
        }

        public static class FunkType
        {
            public const int RegKey = 408;
        }

        public static class FunkEnum
        {
            public const int settingsProjectGoalsSummary = 409;
        }

        public static class ExternalFunks
        {
            public const int columndefinition = 410;
        }

        public static class ExternalFuncLinkId
        {
            public const int TeamRostManuallyAddTeamMembers = 411;
        }

        public static class ExternalFunkLinkPath
        {
            public const int RPE_new_document = 412;
        }

        public static class eWebHelpTopic
        {
            public const int WorkSchedule = 413;
        }

        public static class WindowName
        {
            public const int Notes = 414;
            public const int StartBusinessTrial = 415;
            /// <summary>
            /// Like 147 above, 394 falls outside the 400 to 447 run used everywhere else.
            /// </summary>
            public const int UpdateTasks = 394;
        }

        public static class eFunkCode
        {
            public const int EdUg_Task_Information = 416;
            public const int EdUg_Dependencies = 417;
            public const int EdUg_Resources = 418;
            public const int EdUg_Add_Task_Notes = 419;
            public const int EdUg_Set_Task_Alert = 420;
        }

        /// <summary>
        /// The largest group runs from 421 to 447 without gaps, and 448, the next number after it,
        /// is used by no other group in the file.
        /// </summary>
        public static class support
        {
            public const int ProjectPlan_Concepts_Naming = 421;
            public const int ProjectPlan_Concepts_NormalDuration = 422;
            public const int ProjectPlan_Concepts_Work = 423;
            public const int ProjectPlan_Concepts_Dependencies = 424;
            public const int ProjectPlan_Concepts_TasksAndTheirProperties = 425;
            public const int ProjectPlan_Concepts_TimeManagement = 426;
            public const int ProjectPlan_Concepts_MaxUnits = 427;
            public const int ProjectPlan_Concepts_Unit_Rate_CR_BaselineSB = 428;
            public const int ProjectPlan_ColumnUsage_ResourceNames = 429;
            public const int ProjectPlan_ColumnUsage_Date = 430;
            public const int ProjectPlan_ColumnUsage_TaskMode = 431;
            public const int ProjectPlan_ColumnUsage_Type = 432;
            public const int ProjectPlan_ColumnUsage_Baseline = 433;
            public const int ProjectPlan_ColumnUsage_CalendarsAndTasks = 434;
            public const int ProjectPlan_ColumnUsage_Cost = 435;
            public const int ProjectPlan_ColumnUsage_TimeTrackingInGanttChart = 436;
            public const int ProjectPlan_ColumnUsage_Constraints = 437;
            public const int ProjectPlan_ColumnUsage_Deadline = 438;
            public const int ProjectPlan_ColumnUsage_CPI = 439;
            public const int ProjectPlan_ColumnUsage_CostBudgeting = 440;
            public const int ProjectPlan_ActionsAndTasks_AddingNotes = 441;
            public const int ProjectPlan_ActionsAndTasks_AddingRisk = 442;
            public const int ProjectPlan_ActionsAndTasks_LookingForSchedulingProblems = 443;
            public const int ProjectPlan_Data_Data = 444;
            public const int Resources_ResourceListInformation_ResourceName = 445;
            public const int Resources_ResourceSchedulingInformation_BaseCalendar = 446;
            public const int ResourcePlan_ResourcePlan_TasksWithoutAssignedResourcesTab = 447;
        }
    }
}
