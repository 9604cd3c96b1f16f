/*
 * Defines the data types that describe ribbon buttons, all nested in the static partial class
 * RibbonButtonItemsManager. RibbonButtonItemType numbers every button kind, and a RibbonButtonItem
 * ties one of those kinds to tooltip language keys, an image name, the screen types it appears on,
 * its dependencies, a feature tier and an optional keyboard Shortcut. DependencyType, FeatureType
 * and FunctionalKeys are the value sets those properties draw from. The only logic is
 * Shortcut.Equals, which compares two key combinations field by field.
 */
using ValdeTra.Mpp;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ValdeTra.src.util
{
	public static partial class RibbonButtonItemsManager
	{
		/// <summary>
		/// Every member carries an explicit value, and the values run from 0 to 475 with no gaps.
		/// Reordering members therefore leaves their numbers unchanged. A new member needs a value
		/// that is not yet used, and the next free one is 476.
		/// </summary>
		public enum RibbonButtonItemType
		{
			/// <summary>
			/// As the zero value, None is what an unassigned field or property of this enum type
			/// reads as.
			/// </summary>
			None = 0,

			/// <summary>
			/// The prefixed members up to Ribbon_TellMe sit in contiguous blocks per prefix: Task_
			/// takes 1–33, Team_ 34–50, Share_ 51–60, Project_ 61–90, View_ 91–111 and so on. A
			/// range check on a block's first and last values covers exactly that prefix.
			/// </summary>
			Task_Undo = 1,
			Task_Redo = 2,
			Task_Paste = 3,
			Task_Cut = 4,
			Task_Copy = 5,
			Task_FontBackColor = 6,
			Task_FontColor = 7,
			Task_FontClear = 8,
			Task_FontBold = 9,
			Task_FontItalic = 10,
			Task_FontUnderline = 11,
			Task_FontStrikeTrough = 12,
			Task_Outdent = 13,
			Task_Indent = 14,
			Task_Split = 15,
			Task_Link = 16,
			Task_Unlink = 17,
			Task_MarkOnTrack = 18,
			Task_UpdateTask = 19,
			Task_Insert = 20,
			Task_InsertGallery = 21,
			Task_InsertReccuring = 22,
			Task_InsertBlankRow = 23,
			Task_InsertMilestone = 24,
			Task_InsertSummary = 25,
			Task_Delete = 26,
			Task_SelectAll = 27,
			Task_Find = 28,
			Task_Replace = 29,
			Task_FillUp = 30,
			Task_FillDown = 31,
			Task_TaskInformation = 32,
			Task_TaskNotes = 33,


			Team_AddMember = 34,
			Team_ImportTeam = 35,
			Team_ManageTeam = 36,
			Team_ManageAccount = 37,
			Team_Assign = 38,
			Team_AssignResources = 39,
			Team_AssignTeamMember = 40,
			Team_DeleteResource = 41,
			Team_ResourceInfo = 42,
			Team_ResourceNotes = 43,
			Team_TeamLevelAll = 44,
			Team_TeamLevelResource = 45,
			Team_TeamClearLevelling = 46,
			Team_WorkScheduleCalendar = 47,
			Team_TeamMemberPlanner = 48,
			Team_TeamMemberDelete = 49,
			Team_TimeEntries = 50,


			Share_Share = 51,
			Share_TaskUpdate = 52,
			Share_Export = 53,
			Share_ExportPDF = 54,
			Share_ExportExcel = 55,
			Share_ExportImage = 56,
			Share_ExportXML = 57,
			Share_ExportMPP = 58,
			Share_ExportDashboard = 59,
			Share_ExportCalendar = 60,


			Project_Subprojects = 61,
			Project_SubprojectDrive = 62,
			Project_SubprojectComputer = 63,
			Project_Outline = 64,
			Project_Sort = 65,
			Project_Filter = 66,
			Project_AutoFilter = 67,
			Project_Group = 68,
			Project_Tables = 69,
			Project_Zoom = 70,
			Project_ZoomGallery = 71,
			Project_ZoomIn = 72,
			Project_ZoomOut = 73,
			Project_CriticalPath = 74,
			Project_CustomFields = 75,
			Project_Agile = 76,
			Project_ChangeWorking = 77,
			Project_Baseline = 78,
			Project_SetBaseline = 79,
			Project_ClearBaseline = 80,
			Project_MoveProject = 81,
			Project_GoTo = 82,
			Project_ScrollTo = 83,
			Project_UpdateProject = 84,
			Project_ProtectPlan = 85,
			Project_ProtectEditing = 86,
			Project_AlowEditFields = 87,
			Project_ProjectGoals = 88,
			Project_Information = 89,
			Project_Scan = 90,


			/// <summary>
			/// View_ members occupy 91–111. Format_ follows at 112–123, and Timeline_ at 124–145.
			/// </summary>
			View_GanttChart = 91,
			View_GanttChartGallery = 92,
			View_TrackingGantt = 93,
			View_RiskView = 94,
			View_TaskUsage = 95,
			View_NetworkDiagram = 96,
			View_Calendar = 97,
			View_TeamPlanner = 98,
			View_ResourceUsage = 99,
			View_ResourceSheet = 100,
			View_ResourceGraph = 101,
			View_ResourceForm = 102,
			View_MoreTaskViews = 103,
			View_MoreResourceViews = 104,
			View_MoreViews = 105,
			View_Agile = 106,
			View_Timeline = 107,
			View_TaskBoard = 108,
			View_TaskSheet = 109,
			View_AgileScrum = 110,
			View_Kanban = 111,


			Format_InsertColumn = 112,
			Format_HideColumn = 113,
			Format_Timescale = 114,
			Format_Layout = 115,
			Format_Gridlines = 116,
			Format_ProgressLines = 117,
			Format_TextStyles = 118,
			Format_BarStyles = 119,
			Format_Bar = 120,
			Format_OutlineNumber = 121,
			Format_ProjectSummaryTask = 122,
			Format_ColumnSettings = 123,


			Timeline_TextStyles = 124,
			Timeline_FontBackColor = 125,
			Timeline_FontColor = 126,
			Timeline_FontClear = 127,
			Timeline_FontBold = 128,
			Timeline_FontItalic = 129,
			Timeline_FontUnderline = 130,
			Timeline_FontStrikeTrough = 131,
			Timeline_DateFormat = 132,
			Timeline_DateRange = 133,
			Timeline_TextLines = 134,
			Timeline_AddExistingTask = 135,
			Timeline_AddNewTask = 136,
			Timeline_AddNewCallout = 137,
			Timeline_AddNewMilestone = 138,
			Timeline_Copy = 139,
			Timeline_CopyFull = 140,
			Timeline_CopyVisible = 141,
			Timeline_Share = 142,
			Timeline_DisplayAsCallout = 143,
			Timeline_DisplayAsBar = 144,
			Timeline_RemoveFromTimeline = 145,


			/// <summary>
			/// Windows_ takes 146–149 and Help_ 150–155. Reports_ 156–173, Designer_ 174–181,
			/// Scrum_ 182–190 and Kanban_ 191–195 follow.
			/// </summary>
			Windows_Full = 146,
			Windows_ViewBar = 147,
			Windows_Split = 148,
			Windows_RemoveSplit = 149,


			Help_Language = 150,
			Help_About = 151,
			Help_Register = 152,
			Help_Online = 153,
			Help_ChatWithErix = 154,
			Help_Training = 155,


			Reports_NewBlankVisualReport = 156,
			Reports_NewTableVisualReport = 157,
			Reports_NewChartVisualReport = 158,
			Reports_VisualReports = 159,
			Reports_Compare = 160,
			Reports_Dashboard = 161,
			Reports_Overview = 162,
			Reports_CurrentActivities = 163,
			Reports_Costs = 164,
			Reports_Assignments = 165,
			Reports_Workload = 166,
			Reports_Custom = 167,
			Reports_Risk = 168,
			Reports_UserActivity = 169,
			Reports_ScheduledReports = 170,
			Reports_ProjectStatusReport = 171,
			Reports_EnterpriseReports = 172,
			Reports_AiStatusReport = 173,


			Designer_InsertChart = 174,
			Designer_InsertImage = 175,
			Designer_InsertTable = 176,
			Designer_InsertTextBox = 177,
			Designer_RenameReport = 178,
			Designer_ReportsOrganizer = 179,
			Designer_PageBreaks = 180,
			Designer_PageSetup = 181,


			Scrum_Planning = 182,
			Scrum_Sprint_Planning_Board = 183,
			Scrum_Sprint_Planning_Sheet = 184,
			Scrum_Sprint = 185,
			Scrum_Sprint_Current_Board = 186,
			Scrum_Sprint_Current_Sheet = 187,
			Scrum_All = 188,
			Scrum_Manage = 189,
			Scrum_Agile = 190,


			Kanban_Backlog = 191,
			Kanban_Backlog_Board = 192,
			Kanban_Backlog_Sheet = 193,
			Kanban_All = 194,
			Kanban_Agile = 195,


			/// <summary>
			/// Backstage_ is the largest prefixed block, 196–232. It holds parallel Save_ (211–219)
			/// and OpenFrom_ (222–232) runs that mostly name the same storage targets.
			/// </summary>
			Backstage_MyTasks = 196,
			Backstage_Options = 197,
			Backstage_Siri_ShowStatus = 198,
			Backstage_Siri_OpenProject = 199,
			Backstage_Siri_AddShortcut = 200,
			Backstage_ImportFromExcel = 201,
			Backstage_ImportFromSmartsheet = 202,
			Backstage_ImportFromXML = 203,
			Backstage_ImportFromXMind = 204,
			Backstage_ImportFromMindManager = 205,
			Backstage_Account_GlobalSettings = 206,
			Backstage_Account_Portfolios = 207,
			Backstage_Account_Purchase = 208,
			Backstage_Account_Divisions = 209,
			Backstage_Account_ChangePassword = 210,
			Backstage_Save_Drive365 = 211,
			Backstage_Save_Computer = 212,
			Backstage_Save_GoogleDrive = 213,
			Backstage_Save_Dropbox = 214,
			Backstage_Save_OneDrive = 215,
			Backstage_Save_ProjectServerOnline = 216,
			Backstage_Save_SharePoint = 217,
			Backstage_Save_Box = 218,
			Backstage_Save_iCloud = 219,
			Backstage_PrintPreview = 220,
			Backstage_PrintPageSetup = 221,
			Backstage_OpenFrom_Drive365 = 222,
			Backstage_OpenFrom_Computer = 223,
			Backstage_OpenFrom_GoogleDrive = 224,
			Backstage_OpenFrom_Dropbox = 225,
			Backstage_OpenFrom_OneDrive = 226,
			Backstage_OpenFrom_ProjectServerOnline = 227,
			Backstage_OpenFrom_SharePoint = 228,
			Backstage_OpenFrom_Box = 229,
			Backstage_OpenFrom_Sample = 230,
			Backstage_OpenFrom_iCloud = 231,
			Backstage_OpenFrom_Url = 232,

			Ribbon_TellMe = 233,

			/// <summary>
			/// From 234 on, names carry no group prefix, and several repeat an earlier action under
			/// another spelling. For example, UndoButton is 309 while Task_Undo is 1, and BOLD is
			/// 355 while Task_FontBold is 9. These are distinct values, so a comparison against one
			/// never matches the other.
			/// </summary>
			New = 234,
			Formatting = 235,
			Support = 236,
			Rank = 237,
			Edit = 238,
			GanttSettings = 239,
			DesignerView = 240,

			ViewShare = 241,
			ViewExportDashboard = 242,
			ViewCollaborate = 243,
			ViewGanttChart = 244,
			ViewTaskUsage = 245,
			ViewCalendar = 246,
			ViewTimeline = 247,
			ViewNetworkDiagram = 248,
			ViewOtherTasks = 249,
			ViewTeamPlanner = 250,
			ViewResourceUsage = 251,
			ViewResourceSheet = 252,
			ViewOtherResources = 253,
			ViewMoreViews = 254,
			ViewAgile = 255,
			WindowFullScreen = 256,
			WindowViewBar = 257,
			FormatOutlineNumbers = 258,
			FormatProjectSummaryTask = 259,
			FormatTextStyles = 260,
			FormatGridlines = 261,
			FormatProgressLines = 262,
			FormatTimescale = 263,
			FormatLayout = 264,
			FormatInsertColumn = 265,
			FormatHideColumn = 266,
			FormatBarStyles = 267,
			FormatBarSettings = 268,
			FormatColumnSettings = 269,
			HelpOnline = 270,
			HelpRegister = 271,
			HelpSelectLanguage = 272,
			HelpTraining = 273,
			HelpChatWithErix = 274,
			HelpAbout = 275,
			SubprojectButton = 276,
			ZoomButton = 277,
			ProjectInfoWindowButton = 278,
			ProtectPlanWindowButton = 279,
			CustomFieldsButton = 280,
			UpdateProjectWindowButton = 281,
			OutlineButton = 282,
			SortButton = 283,
			FilterButton = 284,
			AutofilterButton = 285,
			GroupButton = 286,
			TablesButton = 287,
			CriticalPathButton = 288,
			ChangeWorkingTimePopupButton = 289,
			ProjectGoalsButton = 290,
			MoveProjectButton = 291,
			BaselineButton = 292,
			AgileButton = 293,
			ScrollToTaskButton = 294,
			GoToTaskButton = 295,
			AssignResource = 296,
			ImportTeamResources = 297,
			ManageTeam = 298,
			ManageAccount = 299,
			AddTeamMember = 300,
			ResourceInfo = 301,
			ResourceNotes = 302,
			LevelingAll = 303,
			LevelThisResource = 304,
			ClearLeveling = 305,
			DeleteResource = 306,
			WorkScheduleCalendar = 307,
			TeamMemberPlanner = 308,
			UndoButton = 309,
			RedoButton = 310,
			OutdentButton = 311,
			IndentButton = 312,
			SplitTaskWindowButton = 313,
			CutButton = 314,
			CopyButton = 315,
			DeleteTaskButton = 316,
			MarkOnTrackButton = 317,
			LinkButton = 318,
			TaskInformationButton = 319,
			TaskNotesButton = 320,
			FindTaskButton = 321,
			FillDownToolButton = 322,
			SelectAllButton = 323,
			UnlinkButton = 324,
			InsertMilestoneButton = 325,
			InsertSummaryButton = 326,
			PasteButton = 327,
			InsertTaskButton = 328,
			GanttChartTaskTabButton = 329,
			ScrumAllButton = 330,
			ScrumPlanningDropDown = 331,
			ScrumAgileButton = 332,
			ScrumManageButton = 333,
			ScrumSprintDropDown = 334,
			TextStyles = 335,
			TimelineDateFormats = 336,
			TimelineDateRange = 337,
			TimelineExistingTask = 338,
			TimelineNewTask = 339,
			TimelineNewCallout = 340,
			TimelineNewMilestone = 341,
			TimelineDisplayAsBar = 342,
			TimelineDisplayAsCallout = 343,
			TimelineRemoveTask = 344,
			TimelineCopy = 345,
			TimelineShare = 346,
			REPORT_DESIGN_INSERT_CHART = 347,
			REPORT_DESIGN_INSERT_IMAGE = 348,
			REPORT_DESIGN_INSERT_TABLE = 349,
			REPORT_DESIGN_INSERT_TEXT_BOX = 350,
			REPORT_DESIGN_RENAME_REPORT = 351,
			REPORT_DESIGN_REPORTS_ORANIZER = 352,
			REPORT_DESIGN_PAGE_BREAKS = 353,
			REPORT_DESIGN_PAGE_SETUP = 354,
			BOLD = 355,
			ITALIC = 356,
			UNDERLINE = 357,
			STRIKE = 358,
			CLEARFORMATTING = 359,
			baselineSet = 360,
			baselineClear = 361,
			ViewOutline_Gantt_Chart = 362,
			ViewOutline_Tracking_Gantt = 363,
			ViewOutline_Risk_View = 364,
			RibbonButton_Insert_Blank = 365,
			RibbonButton_Insert_Recurring = 366,
			RibbonButton_Insert = 367,
			RIBBON_BUTTON_ITEM_TYPE_TASKBOARD = 368,
			RIBBON_BUTTON_ITEM_TYPE_TASKSHEET = 369,
			Agile = 370,
			Kanban = 371,
			Resource = 372,
			Team_Unassign = 373,
			Backlog_Panning = 374,
			Backlog_Sheet = 375,
			Fill_Up = 376,
			Fill_Down = 377,
			Ribbon_Find_Find = 378,
			Ribbon_Find_Replace = 379,
			Ribbon_MarkOnTrack = 380,
			Ribbon_MarkOnTrack_UpdateTasks = 381,
			newBlankReport = 382,
			newTableReport = 383,
			newChartReport = 384,
			otherResourceGraph = 385,
			sprintPlanningBoard = 386,
			sprintPlanningSheet = 387,
			protectProject = 388,
			allowEditFields = 389,
			currentSprintSheet = 390,
			currentSprintBoard = 391,
			MPP_View_Zoom = 392,
			MPP_View_ZoomIn = 393,
			MPP_View_ZoomOut = 394,
			kFile_Subprojects_InsertCompter = 395,
			kFile_Subprojects_InsertDrive365 = 396,
			Filter = 397,
			Sort = 398,
			Group = 399,
			Table = 400,
			Custom_ViewContainers = 401,
			Custom_ViewGroupings = 402,
			Custom_ViewGroupingsDrillPath = 403,
			Custom_ViewGroupingWizard = 404,
			Custom_TellMe = 405,
			EditProject = 406,
			AirTablePush = 407,
			PublishingWizard = 408,
			AutoCad = 409,
			Design = 410,
			DrillDown = 411,
			EffortDriven = 412,
			GoogleSpreadSheetPush = 413,
			GroupingBoxMoreItem = 414,
			GroupingBoxMenu = 415,
			GroupBy = 416,
			ActivityHome = 417,
			DataTemplateMenuItem = 418,
			DataTemplateRibbonMoreItem = 419,
			IdeaBoard = 420,
			Link = 421,
			MyTasks = 422,
			MyTasksMoreButton = 423,
			RowHeadersGroup = 424,
			RowHeadersGroupMoreItem = 425,
			RowHeadersGroupMenu = 426,
			MSProjectSplitButton = 427,
			CsvSplitButton = 428,
			DashboardSplitButton = 429,
			MassUpdate = 430,
			MyPlanViewTab = 431,
			ImportDashboardFile = 432,
			CSharp = 433,
			CsvFile = 434,
			OutlookEntityMenuItem = 435,
			Organize = 436,
			Publish = 437,
			ReadOnly = 438,
			RecentProjects = 439,
			RevealCodeMenuItem = 440,
			RevealCodeMore = 441,
			ReportSplitButton = 442,
			DocumentRibbonMoreItem = 443,
			ReportPublishFile = 444,
			ReportSection = 445,
			SaveViewAsItem = 446,
			Checkout = 447,
			SaveScreenLayout = 448,
			PlanningWizard = 449,
			ScriptingItem = 450,
			EditProjectSplitButton = 451,
			AddDataMenuItem = 452,
			AddDataMenuItemMoreButton = 453,
			Settings = 454,
			TeamEdit = 455,
			ConnectedInfoSplitButton = 456,
			CustomFieldsManagerSplitButton = 457,
			NarrativeAndWordsMoreButton = 458,
			EditReport = 459,
			DownLoadReportFilter = 460,
			UploadReportFilter = 461,
			AdvanceFormatting = 462,
			CreatePublishableReport = 463,
			ProductViewIdeaBoard = 464,
			NarrativeAndWords = 465,
			Print = 466,
			Back = 467,
			Forward = 468,
			Refresh = 469,
			PublishMenuItem = 470,
			ReportPublishMenuItem = 471,
			ReportsMenu = 472,
			QuickPublishWizard = 473,
			TimelineSettings = 474,
			TimelineZoomAllTimelines = 475,
		}

		/// <summary>
		/// RibbonButtonItem is a plain holder for one button's description. The constructor fills
		/// five of its properties, and the rest keep their initializers until set through their
		/// public setters.
		/// </summary>
		public class RibbonButtonItem
		{
			/// <summary>
			/// The list argument is stored by reference, so later changes the caller makes to that
			/// list show through AvailableOnScreenTypes. Passing null leaves the property null,
			/// because the constructor body runs after the property initializer and overwrites the
			/// initializer's list.
			/// </summary>
			public RibbonButtonItem(string tooltipTitleLangKey, RibbonButtonItemType buttonType, string imageName, string tooltipMessageLangKey, List<ScreenTypes> availableOnScreenTypes)
			{
				TooltipTitleLangKey = tooltipTitleLangKey;
				ButtonType = buttonType;
				ImageName = imageName;
				TooltipMessageLangKey = tooltipMessageLangKey;
				AvailableOnScreenTypes = availableOnScreenTypes;
			}

			public string ImageName { get; set; }

            public string TooltipTitleLangKey { get; set; }

			public string TooltipMessageLangKey { get; set; }

			/// <summary>
			/// Hiding the backing field from the debugger's variable windows means only the
			/// FunkLinkID property appears there. A null value means no link id has been set.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int? funkLinkID = default(int?);

			public int? FunkLinkID
			{
				get => funkLinkID;
				set => funkLinkID = value;
			}

			/// <summary>
			/// Each instance gets its own new list holding a single None entry. Adding to one
			/// item's Dependency therefore does not affect another item.
			/// </summary>
			public List<DependencyType> Dependency { get; set; } = new List<DependencyType>() { DependencyType.None };

			/// <summary>
			/// AvailableInRtcMode is not set by the constructor, so it stays false unless assigned
			/// afterwards.
			/// </summary>
			public bool AvailableInRtcMode { get; set; }

			/// <summary>
			/// The only constructor always assigns this property. As a result, the {NONE} list from
			/// the initializer is replaced on every construction and is never what a constructed
			/// item ends up with.
			/// </summary>
			public List<ScreenTypes> AvailableOnScreenTypes { get; set; } = new List<ScreenTypes>() { ScreenTypes.NONE };

			public RibbonButtonItemType ButtonType { get; set; }

			/// <summary>
			/// ButtonFeatureType is not set by the constructor and so starts at FeatureType.Free,
			/// the zero value.
			/// </summary>
			public FeatureType ButtonFeatureType { get; set; }

			/// <summary>
			/// A null Shortcut means the button has no keyboard combination attached.
			/// </summary>
			public Shortcut Shortcut { get; set; } = null;
		}

		/// <summary>
		/// Each value is explicit, so inserting a member between existing ones does not renumber
		/// the others.
		/// </summary>
		public enum DependencyType
		{
			None = 0,
			View = 1,
			AppMode = 2,
			TaskSelection = 3,
			ResourceSelection = 4,
			ColumnSelected = 5,
			IsNotFullScreen = 6,
			IsHideCapable = 7,
			AvailableOnScreenType = 8,
		}

		/// <summary>
		/// Free is 0, which makes it the starting value of ButtonFeatureType on every new
		/// RibbonButtonItem.
		/// </summary>
		public enum FeatureType
		{
			Free = 0,
			ViewerPlus = 1,
			Editor = 2
		}

		/// <summary>
		/// This class does not override Equals(object) or GetHashCode. As a result, object.Equals,
		/// hash-based collections and List.Contains compare Shortcut instances by reference. The
		/// typed Equals below is used only when it is called directly with a Shortcut argument.
		/// </summary>
		public class Shortcut
		{
			/// <summary>
			/// A null argument returns false. Keys are compared after lower-casing with the current
			/// culture, so "S" and "s" match, and two null keys also match through string.Equals. A
			/// null key never matches a non-null one. Every other field must be equal as well. For
			/// example, Key "s" with Control matches Key "S" with Control, but not Key "s" with
			/// Control and Shift.
			/// </summary>
			public bool Equals(Shortcut other)
			{
				if (other == null)
					return false;

				return string.Equals(Key?.ToLower(), other.Key?.ToLower()) &&
					Control == other.Control &&
					Alt == other.Alt &&
					Shift == other.Shift &&
					Functional == other.Functional &&
					NeedsFunctionalPress == other.NeedsFunctionalPress;
			}

			/// <summary>
			/// Key defaults to null. That lets a shortcut rely on Functional alone, and the ?.
			/// calls in Equals keep that case from throwing.
			/// </summary>
			public string Key { get; set; } = null;
			public bool Control { get; set; } = false;
			public bool Alt { get; set; } = false;
			public bool Shift { get; set; } = false;
			/// <summary>
			/// NeedsFunctionalPress takes part in equality. Two shortcuts that differ only in this
			/// flag are therefore not equal.
			/// </summary>
			public bool NeedsFunctionalPress { get; set; } = false;
			/// <summary>
			/// Functional starts at None, so a shortcut built with only Key set compares as having
			/// no functional key.
			/// </summary>
			public FunctionalKeys Functional { get; set; } = FunctionalKeys.None;
		}

		/// <summary>
		/// Values 1 to 12 equal the function-key number, so F5 is 5. Values 13 to 23 cover the
		/// arrow, paging, Home/End, Escape, Delete and Backspace keys.
		/// </summary>
		public enum FunctionalKeys
		{
			/// <summary>
			/// None is the zero value and the starting value of Shortcut.Functional.
			/// </summary>
			None = 0,
			F1 = 1,
			F2 = 2,
			F3 = 3,
			F4 = 4,
			F5 = 5,
			F6 = 6,
			F7 = 7,
			F8 = 8,
			F9 = 9,
			F10 = 10,
			F11 = 11,
			F12 = 12,
			LeftArrow = 13,
			RightArrow = 14,
			UpArrow = 15,
			DownArrow = 16,
			PageUp = 17,
			PageDown = 18,
			Home = 19,
			End = 20,
			Escape = 21,
			Delete = 22,
			Backspace = 23
		}
	}
}
