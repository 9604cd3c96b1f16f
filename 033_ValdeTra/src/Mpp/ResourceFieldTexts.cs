/*
 * Turns one field of this resource, picked by its numeric field id from the statically imported
 * MPPFields constants, into display text. A switch maps each known id to one property of this
 * partial Resource and formats it. Date-like values get the mPattern argument; work, duration,
 * flag and similar values get the mLang argument; the rest use a parameterless ToString or are
 * returned as stored strings. Some work and cost fields are written only when IsWork() or IsCost()
 * allow it, so the same id can give text for one resource and an empty string for another. Ids
 * with no case go to GetResourcePropertyValue, and every path returns a non-null string.
 */
using System;

using static ValdeTra.Mpp.MPPFields;

namespace ValdeTra.Mpp
{
	public partial class Resource
	{
		/// <summary>
		/// fieldid selects the field. mPattern reaches only the ToString overloads of date-like
		/// properties, and mLang only those of work, duration, flag and similar properties, so
		/// either argument can be ignored for a given field. The result is never null. An empty
		/// string can mean the value is unset or null, a resource-type guard failed, the id has an
		/// empty case, the default lookup returned null, or a NullReferenceException was thrown
		/// while the value was read or formatted.
		/// </summary>
		public string GetResourceFieldText(int fieldid, int mPattern, Lang mLang)
		{
			// Starts as the empty string so that empty cases, and guarded cases whose test fails,
			// return "" instead of null.
			string ret = "";
			// The try covers the whole switch. A case that dereferences a null property, for
			// example calling ToString on an unset date or duration object, makes the method
			// return "" instead of throwing. Exceptions of any other type still reach the caller
			// unchanged.
			try
			{
				// A scratch int shared by the ID, UniqueID, Objects and EnterpriseUniqueID cases.
				// Each value is copied into it first, so its text always comes from int.ToString,
				// which uses the current culture.
				int x;
				// Case labels must be compile-time constants, and C# rejects duplicate case
				// values, so each id reaches exactly one branch. Adding a case whose constant
				// already appears above fails to compile instead of shadowing the earlier branch.
				switch (fieldid)
				{
					case F_RESOURCE_ID:
					// Negative IDs produce no text. For ID = -1 the result stays "", for ID = 0 it
					// is "0", and for ID = 12 it is "12".
					if (ID >= 0)
					{
						x = ID;
						ret = x.ToString();
					}

					break;
					// Plain string properties such as Name are returned exactly as stored. If the
					// property is null, the null-coalescing return at the end turns it into "", so
					// this case needs no null check.
					case F_RESOURCE_NAME:
					ret = Name;
					break;
					case F_RESOURCE_INITIALS:
					ret = Initials;
					break;
					case F_RESOURCE_GROUP:
					ret = Group;
					break;
					case F_RESOURCE_MAX_UNITS:
					// Max units is written only when IsWork() is true; otherwise ret stays "".
					// Base calendar, overtime rate, overtime work, peak, the actual and remaining
					// overtime work fields, and the three overtime cost fields use the same
					// IsWork() guard.
					if (IsWork())
					{
						ret = MaxUnits.ToString();
					}

					break;
					case F_RESOURCE_BASE_CALENDAR:
					if (IsWork())
					{
						ret = BaseCalendar;
					}

					break;
					case F_RESOURCE_COST_PER_HOUR:
					// The guard is !IsCost() rather than IsWork(). The standard rate is therefore
					// written for every resource where IsCost() is false, even one for which
					// IsWork() is also false, while the overtime rate case below needs IsWork() to
					// be true.
					if (!IsCost())
					{
						// The standard rate goes through an overload that takes mLang, but cost
						// per use further down uses a parameterless ToString. The two rate-like
						// fields can therefore come out formatted differently for the same
						// language.
						ret = StandardRate.ToString(mLang);
					}

					break;
					case F_RESOURCE_OVERTIME_RATE:
					if (IsWork())
					{
						ret = OvertimeRate.ToString(mLang);
					}

					break;
					case F_RESOURCE_TEXT1:
					ret = Text1;
					break;
					case F_RESOURCE_TEXT2:
					ret = Text2;
					break;
					case F_RESOURCE_CODE:
					ret = Code;
					break;
					// Actual cost, total cost, baseline cost and remaining cost have no
					// resource-type guard. A resource for which IsCost() is true still gets text
					// for them, unlike the work fields below.
					case F_RESOURCE_ACTUAL_COST:
					ret = ActualCost.ToString();
					break;
					case F_RESOURCE_COST:
					ret = Cost.ToString();
					break;
					case F_RESOURCE_WORK:
					// Work, actual work, baseline work, remaining work, regular work and
					// assignment units are suppressed only when IsCost() is true. For such a
					// resource, F_RESOURCE_WORK gives "" even if Work holds a value.
					if (!IsCost())
					{
						ret = Work.ToString(mLang);
					}

					break;
					case F_RESOURCE_ACTUAL_WORK:
					if (!IsCost())
					{
						ret = ActualWork.ToString(mLang);
					}

					break;
					case F_RESOURCE_BASELINE_WORK:
					if (!IsCost())
					{
						ret = BaselineWork.ToString(mLang);
					}

					break;
					case F_RESOURCE_OVERTIME_WORK:
					// Overtime work needs IsWork(). A resource that passes the !IsCost() test for
					// plain work can still get "" here when IsWork() is false.
					if (IsWork())
					{
						ret = OvertimeWork.ToString(mLang);
					}

					break;
					case F_RESOURCE_BASELINE_COST:
					ret = BaselineCost.ToString();
					break;
					case F_RESOURCE_COST_PER_USE:
					// Cost per use is hidden for resources where IsCost() is true, just as the
					// standard rate is. It is formatted with the parameterless ToString, so mLang
					// has no effect on it.
					if (!IsCost())
					{
						ret = CostPerUse.ToString();
					}

					break;
					case F_RESOURCE_ACCRUE_AT:
					// AccrueAt is written with its parameterless ToString, so its text does not
					// depend on mLang or mPattern.
					ret = AccrueAt.ToString();
					break;
					case F_RESOURCE_REMAINING_COST:
					ret = RemainingCost.ToString();
					break;
					case F_RESOURCE_REMAINING_WORK:
					if (!IsCost())
					{
						ret = RemainingWork.ToString(mLang);
					}

					break;
					case F_RESOURCE_WORK_VARIANCE:
					// Work variance has no guard, unlike work, actual work and baseline work
					// above. A resource for which IsCost() is true can show a variance while its
					// work field is empty.
					ret = WorkVariance.ToString(mLang);
					break;
					case F_RESOURCE_COST_VARIANCE:
					ret = CostVariance.ToString();
					break;
					case F_RESOURCE_OVERALLOCATED:
					// Overallocated goes through the same mLang overload path as the flag fields
					// further down, so its text follows the caller's language.
					ret = Overallocated.ToString(mLang);
					break;
					case F_RESOURCE_PEAK:
					// Peak is written only when IsWork() is true. It uses a parameterless ToString
					// rather than the mLang overload used by the work fields.
					if (IsWork())
					{
						ret = Peak.ToString();
					}

					break;
					case F_RESOURCE_UNIQUE_ID:
					// The same sign check as for ID: a negative UniqueID yields "", and a UniqueID
					// of 7 yields "7".
					if (UniqueID >= 0)
					{
						x = UniqueID;
						ret = x.ToString();
					}

					break;
					// The notes text is returned as stored. Null becomes "" at the final return.
					case F_RESOURCE_NOTES:
					ret = NotesText;
					break;
					case F_RESOURCE_PERCENT_ALLOCATED:
					ret = PercentWorkComplete.ToString();
					break;
					case F_RESOURCE_TEXT3:
					ret = Text3;
					break;
					case F_RESOURCE_TEXT4:
					ret = Text4;
					break;
					case F_RESOURCE_TEXT5:
					ret = Text5;
					break;
					case F_RESOURCE_OBJECTS:
					// Unlike ID and UniqueID, Objects gets no sign check, so a negative value
					// would be written with its minus sign, for example "-3".
					x = Objects;
					ret = x.ToString();
					break;
					case F_RESOURCE_LINKED_FIELDS:
					// LinkedFields goes through the mLang overload.
					ret = LinkedFields.ToString(mLang);
					break;
					case F_RESOURCE_EMAIL:
					ret = EmailAddress;
					break;
					case F_RESOURCE_REGULAR_WORK:
					if (!IsCost())
					{
						ret = RegularWork.ToString(mLang);
					}

					break;
					case F_RESOURCE_ACTUAL_OVERTIME_WORK:
					// Actual and remaining overtime work follow the IsWork() rule used for
					// overtime work. For a resource where IsWork() is false, all three overtime
					// work ids give "".
					if (IsWork())
					{
						ret = ActualOvertimeWork.ToString(mLang);
					}

					break;
					case F_RESOURCE_REMAINING_OVERTIME_WORK:
					if (IsWork())
					{
						ret = RemainingOvertimeWork.ToString(mLang);
					}

					break;
					case F_RESOURCE_OVERTIME_COST:
					// Overtime cost and its actual and remaining forms need IsWork(), while the
					// plain cost fields above are unguarded.
					if (IsWork())
					{
						ret = OvertimeCost.ToString();
					}

					break;
					case F_RESOURCE_ACTUAL_OVERTIME_COST:
					if (IsWork())
					{
						ret = ActualOvertimeCost.ToString();
					}

					break;
					case F_RESOURCE_REMAINING_OVERTIME_COST:
					if (IsWork())
					{
						ret = RemainingOvertimeCost.ToString();
					}

					break;
					case F_RESOURCE_BCWS:
					// BCWS, BCWP, ACWP and SV, like CV and VAC further down, are unguarded and use
					// the parameterless ToString, so they are formatted the same way for every
					// language.
					ret = BCWS.ToString();
					break;
					case F_RESOURCE_BCWP:
					ret = BCWP.ToString();
					break;
					case F_RESOURCE_ACWP:
					ret = ACWP.ToString();
					break;
					case F_RESOURCE_SV:
					ret = SV.ToString();
					break;
					case F_RESOURCE_AVAILABLE_FROM:
					// Availability dates take mPattern, as do all Start, Finish, Date, Baseline
					// start and finish, Enterprise date and Created fields. If AvailableFrom is
					// null, the call throws a NullReferenceException, which the catch below turns
					// into "".
					ret = AvailableFrom.ToString(mPattern);
					break;
					case F_RESOURCE_AVAILABLE_TO:
					ret = AvailableTo.ToString(mPattern);
					break;
					// This literal id has its own empty case. It returns "" at once and never
					// reaches GetResourcePropertyValue in the default branch.
					case 86:
					break;
					case F_RESOURCE_TEXT6:
					ret = Text6;
					break;
					case F_RESOURCE_TEXT7:
					ret = Text7;
					break;
					case F_RESOURCE_TEXT8:
					ret = Text8;
					break;
					case F_RESOURCE_TEXT9:
					ret = Text9;
					break;
					case F_RESOURCE_TEXT10:
					ret = Text10;
					break;
					case F_RESOURCE_START1:
					// Start1 through Start5 are formatted with mPattern; Start6 through Start10
					// further down follow the same rule.
					ret = Start1.ToString(mPattern);
					break;
					case F_RESOURCE_START2:
					ret = Start2.ToString(mPattern);
					break;
					case F_RESOURCE_START3:
					ret = Start3.ToString(mPattern);
					break;
					case F_RESOURCE_START4:
					ret = Start4.ToString(mPattern);
					break;
					case F_RESOURCE_START5:
					ret = Start5.ToString(mPattern);
					break;
					case F_RESOURCE_FINISH1:
					ret = Finish1.ToString(mPattern);
					break;
					case F_RESOURCE_FINISH2:
					ret = Finish2.ToString(mPattern);
					break;
					case F_RESOURCE_FINISH3:
					ret = Finish3.ToString(mPattern);
					break;
					case F_RESOURCE_FINISH4:
					ret = Finish4.ToString(mPattern);
					break;
					case F_RESOURCE_FINISH5:
					ret = Finish5.ToString(mPattern);
					break;
					case F_RESOURCE_NUMBER1:
					// Number1 through Number5, and Number6 through Number20 below, use the
					// parameterless ToString, so mLang does not change their text.
					ret = Number1.ToString();
					break;
					case F_RESOURCE_NUMBER2:
					ret = Number2.ToString();
					break;
					case F_RESOURCE_NUMBER3:
					ret = Number3.ToString();
					break;
					case F_RESOURCE_NUMBER4:
					ret = Number4.ToString();
					break;
					case F_RESOURCE_NUMBER5:
					ret = Number5.ToString();
					break;
					case F_RESOURCE_DURATION1:
					// Duration fields 1 to 3 here and 4 to 10 below pass mLang, unlike the number
					// and cost fields.
					ret = Duration1.ToString(mLang);
					break;
					case F_RESOURCE_DURATION2:
					ret = Duration2.ToString(mLang);
					break;
					case F_RESOURCE_DURATION3:
					ret = Duration3.ToString(mLang);
					break;
					case F_RESOURCE_COST1:
					// Custom cost fields 1 to 3 here and 4 to 10 below are unguarded and use the
					// parameterless ToString.
					ret = Cost1.ToString();
					break;
					case F_RESOURCE_COST2:
					ret = Cost2.ToString();
					break;
					case F_RESOURCE_COST3:
					ret = Cost3.ToString();
					break;
					case F_RESOURCE_FLAG10:
					// Flag10 is listed before Flag1. Case order in a switch does not change which
					// branch runs, so this ordering has no effect on results.
					ret = Flag10.ToString(mLang);
					break;
					case F_RESOURCE_FLAG1:
					ret = Flag1.ToString(mLang);
					break;
					case F_RESOURCE_FLAG2:
					ret = Flag2.ToString(mLang);
					break;
					case F_RESOURCE_FLAG3:
					ret = Flag3.ToString(mLang);
					break;
					case F_RESOURCE_FLAG4:
					ret = Flag4.ToString(mLang);
					break;
					case F_RESOURCE_FLAG5:
					ret = Flag5.ToString(mLang);
					break;
					case F_RESOURCE_FLAG6:
					ret = Flag6.ToString(mLang);
					break;
					case F_RESOURCE_FLAG7:
					ret = Flag7.ToString(mLang);
					break;
					case F_RESOURCE_FLAG8:
					ret = Flag8.ToString(mLang);
					break;
					case F_RESOURCE_FLAG9:
					ret = Flag9.ToString(mLang);
					break;
					case F_RESOURCE_HYPERLINK:
					// The four hyperlink properties are returned as stored strings, each mapped to
					// its own id. Null becomes "" at the final return.
					ret = Hyperlink;
					break;
					case F_RESOURCE_HYPERLINK_ADDRESS:
					ret = HyperlinkAddress;
					break;
					case F_RESOURCE_HYPERLINK_SUBADDRESS:
					ret = HyperlinkSubAddress;
					break;
					case F_RESOURCE_HYPERLINK_HREF:
					ret = HyperlinkHref;
					break;
					case F_RESOURCE_ASSIGNMENT:
					// Assignment uses the mLang overload.
					ret = Assignment.ToString(mLang);
					break;
					case F_RESOURCE_TASK_SUMMARY_NAME:
					ret = TaskSummaryName;
					break;
					case F_RESOURCE_CAN_LEVEL:
					// CanLevel uses the mLang overload.
					ret = CanLevel.ToString(mLang);
					break;
					case F_RESOURCE_PARENTTASK:
					// Parent task has an empty case, so it always gives "" and is never passed to
					// the default lookup.
					break;
					case F_RESOURCE_COST4:
					ret = Cost4.ToString();
					break;
					case F_RESOURCE_COST5:
					ret = Cost5.ToString();
					break;
					case F_RESOURCE_COST6:
					ret = Cost6.ToString();
					break;
					case F_RESOURCE_COST7:
					ret = Cost7.ToString();
					break;
					case F_RESOURCE_COST8:
					ret = Cost8.ToString();
					break;
					case F_RESOURCE_COST9:
					ret = Cost9.ToString();
					break;
					case F_RESOURCE_COST10:
					ret = Cost10.ToString();
					break;
					case F_RESOURCE_DATE1:
					// Date1 through Date10 all take mPattern. A null date is caught as a
					// NullReferenceException and gives "".
					ret = Date1.ToString(mPattern);
					break;
					case F_RESOURCE_DATE2:
					ret = Date2.ToString(mPattern);
					break;
					case F_RESOURCE_DATE3:
					ret = Date3.ToString(mPattern);
					break;
					case F_RESOURCE_DATE4:
					ret = Date4.ToString(mPattern);
					break;
					case F_RESOURCE_DATE5:
					ret = Date5.ToString(mPattern);
					break;
					case F_RESOURCE_DATE6:
					ret = Date6.ToString(mPattern);
					break;
					case F_RESOURCE_DATE7:
					ret = Date7.ToString(mPattern);
					break;
					case F_RESOURCE_DATE8:
					ret = Date8.ToString(mPattern);
					break;
					case F_RESOURCE_DATE9:
					ret = Date9.ToString(mPattern);
					break;
					case F_RESOURCE_DATE10:
					ret = Date10.ToString(mPattern);
					break;
					case F_RESOURCE_DURATION4:
					ret = Duration4.ToString(mLang);
					break;
					case F_RESOURCE_DURATION5:
					ret = Duration5.ToString(mLang);
					break;
					case F_RESOURCE_DURATION6:
					ret = Duration6.ToString(mLang);
					break;
					case F_RESOURCE_DURATION7:
					ret = Duration7.ToString(mLang);
					break;
					case F_RESOURCE_DURATION8:
					ret = Duration8.ToString(mLang);
					break;
					case F_RESOURCE_DURATION9:
					ret = Duration9.ToString(mLang);
					break;
					case F_RESOURCE_DURATION10:
					ret = Duration10.ToString(mLang);
					break;
					case F_RESOURCE_FINISH6:
					// Finish6 through Finish10 take mPattern, like Finish1 through Finish5 above.
					ret = Finish6.ToString(mPattern);
					break;
					case F_RESOURCE_FINISH7:
					ret = Finish7.ToString(mPattern);
					break;
					case F_RESOURCE_FINISH8:
					ret = Finish8.ToString(mPattern);
					break;
					case F_RESOURCE_FINISH9:
					ret = Finish9.ToString(mPattern);
					break;
					case F_RESOURCE_FINISH10:
					ret = Finish10.ToString(mPattern);
					break;
					case F_RESOURCE_FLAG11:
					// Flag11 through Flag20 use the mLang overload, like Flag1 through Flag10.
					ret = Flag11.ToString(mLang);
					break;
					case F_RESOURCE_FLAG12:
					ret = Flag12.ToString(mLang);
					break;
					case F_RESOURCE_FLAG13:
					ret = Flag13.ToString(mLang);
					break;
					case F_RESOURCE_FLAG14:
					ret = Flag14.ToString(mLang);
					break;
					case F_RESOURCE_FLAG15:
					ret = Flag15.ToString(mLang);
					break;
					case F_RESOURCE_FLAG16:
					ret = Flag16.ToString(mLang);
					break;
					case F_RESOURCE_FLAG17:
					ret = Flag17.ToString(mLang);
					break;
					case F_RESOURCE_FLAG18:
					ret = Flag18.ToString(mLang);
					break;
					case F_RESOURCE_FLAG19:
					ret = Flag19.ToString(mLang);
					break;
					case F_RESOURCE_FLAG20:
					ret = Flag20.ToString(mLang);
					break;
					case F_RESOURCE_NUMBER6:
					ret = Number6.ToString();
					break;
					case F_RESOURCE_NUMBER7:
					ret = Number7.ToString();
					break;
					case F_RESOURCE_NUMBER8:
					ret = Number8.ToString();
					break;
					case F_RESOURCE_NUMBER9:
					ret = Number9.ToString();
					break;
					case F_RESOURCE_NUMBER10:
					ret = Number10.ToString();
					break;
					case F_RESOURCE_NUMBER11:
					ret = Number11.ToString();
					break;
					case F_RESOURCE_NUMBER12:
					ret = Number12.ToString();
					break;
					case F_RESOURCE_NUMBER13:
					ret = Number13.ToString();
					break;
					case F_RESOURCE_NUMBER14:
					ret = Number14.ToString();
					break;
					case F_RESOURCE_NUMBER15:
					ret = Number15.ToString();
					break;
					case F_RESOURCE_NUMBER16:
					ret = Number16.ToString();
					break;
					case F_RESOURCE_NUMBER17:
					ret = Number17.ToString();
					break;
					case F_RESOURCE_NUMBER18:
					ret = Number18.ToString();
					break;
					case F_RESOURCE_NUMBER19:
					ret = Number19.ToString();
					break;
					case F_RESOURCE_NUMBER20:
					ret = Number20.ToString();
					break;
					case F_RESOURCE_START6:
					// Start6 through Start10 take mPattern, like Start1 through Start5.
					ret = Start6.ToString(mPattern);
					break;
					case F_RESOURCE_START7:
					ret = Start7.ToString(mPattern);
					break;
					case F_RESOURCE_START8:
					ret = Start8.ToString(mPattern);
					break;
					case F_RESOURCE_START9:
					ret = Start9.ToString(mPattern);
					break;
					case F_RESOURCE_START10:
					ret = Start10.ToString(mPattern);
					break;
					case F_RESOURCE_TEXT11:
					// Text11 through Text30 are returned as stored strings, like Text1 through
					// Text10.
					ret = Text11;
					break;
					case F_RESOURCE_TEXT12:
					ret = Text12;
					break;
					case F_RESOURCE_TEXT13:
					ret = Text13;
					break;
					case F_RESOURCE_TEXT14:
					ret = Text14;
					break;
					case F_RESOURCE_TEXT15:
					ret = Text15;
					break;
					case F_RESOURCE_TEXT16:
					ret = Text16;
					break;
					case F_RESOURCE_TEXT17:
					ret = Text17;
					break;
					case F_RESOURCE_TEXT18:
					ret = Text18;
					break;
					case F_RESOURCE_TEXT19:
					ret = Text19;
					break;
					case F_RESOURCE_TEXT20:
					ret = Text20;
					break;
					case F_RESOURCE_TEXT21:
					ret = Text21;
					break;
					case F_RESOURCE_TEXT22:
					ret = Text22;
					break;
					case F_RESOURCE_TEXT23:
					ret = Text23;
					break;
					case F_RESOURCE_TEXT24:
					ret = Text24;
					break;
					case F_RESOURCE_TEXT25:
					ret = Text25;
					break;
					case F_RESOURCE_TEXT26:
					ret = Text26;
					break;
					case F_RESOURCE_TEXT27:
					ret = Text27;
					break;
					case F_RESOURCE_TEXT28:
					ret = Text28;
					break;
					case F_RESOURCE_TEXT29:
					ret = Text29;
					break;
					case F_RESOURCE_TEXT30:
					ret = Text30;
					break;
					case F_RESOURCE_PHONETICS:
					ret = Phonetics;
					break;
					case F_RESOURCE_ASSIGNMENT_DELAY:
					// The assignment delay and the leveling delay below both pass mLang.
					ret = AssignmentDelay.ToString(mLang);
					break;
					case F_RESOURCE_ASSIGNMENT_UNITS:
					// Assignment units are hidden when IsCost() is true, like the work fields, but
					// use the parameterless ToString.
					if (!IsCost())
					{
						ret = AssignmentUnits.ToString();
					}

					break;
					case F_RESOURCE_BASELINE_START:
					// Baseline start and finish take mPattern, while baseline work above passes
					// mLang and baseline cost uses no argument.
					ret = BaselineStart.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE_FINISH:
					ret = BaselineFinish.ToString(mPattern);
					break;
					case F_RESOURCE_CONFIRMED:
					// Confirmed, ResponsePending, TeamStatusPending and UpdateNeeded all use the
					// mLang overload.
					ret = Confirmed.ToString(mLang);
					break;
					case F_RESOURCE_FINISH:
					ret = Finish.ToString(mPattern);
					break;
					case F_RESOURCE_LEVELING_DELAY:
					ret = LevelingDelay.ToString(mLang);
					break;
					case F_RESOURCE_RESPONSE_PENDING:
					ret = ResponsePending.ToString(mLang);
					break;
					case F_RESOURCE_START:
					ret = Start.ToString(mPattern);
					break;
					case F_RESOURCE_TEAM_STATUS_PENDING:
					ret = TeamStatusPending.ToString(mLang);
					break;
					case F_RESOURCE_CV:
					ret = CV.ToString();
					break;
					case F_RESOURCE_UPDATE_NEEDED:
					ret = UpdateNeeded.ToString(mLang);
					break;
					case F_RESOURCE_COST_RATE_TABLE:
					// CostRateTable uses the parameterless ToString. If it is null, the call
					// throws a NullReferenceException, which the catch turns into "".
					ret = CostRateTable.ToString();
					break;
					case F_RESOURCE_ACTUAL_START:
					// Actual start and actual finish take mPattern, like the other date-like
					// fields.
					ret = ActualStart.ToString(mPattern);
					break;
					case F_RESOURCE_ACTUAL_FINISH:
					ret = ActualFinish.ToString(mPattern);
					break;
					case F_RESOURCE_WORKGROUP:
					// Workgroup uses the parameterless ToString.
					ret = Workgroup.ToString();
					break;
					case F_RESOURCE_PROJECT:
					ret = Project;
					break;
					case F_RESOURCE_OUTLINECODE1:
					// OutlineCode1 through OutlineCode10 are returned as stored strings.
					ret = OutlineCode1;
					break;
					case F_RESOURCE_OUTLINECODE2:
					ret = OutlineCode2;
					break;
					case F_RESOURCE_OUTLINECODE3:
					ret = OutlineCode3;
					break;
					case F_RESOURCE_OUTLINECODE4:
					ret = OutlineCode4;
					break;
					case F_RESOURCE_OUTLINECODE5:
					ret = OutlineCode5;
					break;
					case F_RESOURCE_OUTLINECODE6:
					ret = OutlineCode6;
					break;
					case F_RESOURCE_OUTLINECODE7:
					ret = OutlineCode7;
					break;
					case F_RESOURCE_OUTLINECODE8:
					ret = OutlineCode8;
					break;
					case F_RESOURCE_OUTLINECODE9:
					ret = OutlineCode9;
					break;
					case F_RESOURCE_OUTLINECODE10:
					ret = OutlineCode10;
					break;
					case F_RESOURCE_MATERIAL_LABEL:
					ret = MaterialLabel;
					break;
					case F_RESOURCE_TYPE:
					// Type here is a property of this resource, read and written with its own
					// ToString.
					ret = Type.ToString();
					break;
					case F_RESOURCE_VAC:
					ret = VAC.ToString();
					break;
					case F_RESOURCE_GROUP_BY_SUMMARY:
					// GroupBySummary uses the mLang overload.
					ret = GroupBySummary.ToString(mLang);
					break;
					case F_RESOURCE_WINDOWS_USER_ACCOUNT:
					ret = WindowsUserAccount;
					break;
					case F_RESOURCE_WORK_CONTOUR:
					// Work contour has an empty case, so it yields "" without consulting
					// GetResourcePropertyValue.
					break;
					case F_RESOURCE_BASELINE1_COST:
					// Each of the ten baseline groups follows one rule: cost with no argument,
					// finish and start with mPattern, and work with mLang. For Baseline3, the
					// cost, finish, start and work ids give four differently formatted strings.
					ret = Baseline1Cost.ToString();
					break;
					case F_RESOURCE_BASELINE1_FINISH:
					ret = Baseline1Finish.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE1_START:
					ret = Baseline1Start.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE1_WORK:
					ret = Baseline1Work.ToString(mLang);
					break;
					case F_RESOURCE_BASELINE2_COST:
					ret = Baseline2Cost.ToString();
					break;
					case F_RESOURCE_BASELINE2_FINISH:
					ret = Baseline2Finish.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE2_START:
					ret = Baseline2Start.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE2_WORK:
					ret = Baseline2Work.ToString(mLang);
					break;
					case F_RESOURCE_BASELINE3_COST:
					ret = Baseline3Cost.ToString();
					break;
					case F_RESOURCE_BASELINE3_FINISH:
					ret = Baseline3Finish.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE3_START:
					ret = Baseline3Start.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE3_WORK:
					ret = Baseline3Work.ToString(mLang);
					break;
					case F_RESOURCE_BASELINE4_COST:
					ret = Baseline4Cost.ToString();
					break;
					case F_RESOURCE_BASELINE4_FINISH:
					ret = Baseline4Finish.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE4_START:
					ret = Baseline4Start.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE4_WORK:
					ret = Baseline4Work.ToString(mLang);
					break;
					case F_RESOURCE_BASELINE5_COST:
					ret = Baseline5Cost.ToString();
					break;
					case F_RESOURCE_BASELINE5_FINISH:
					ret = Baseline5Finish.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE5_START:
					ret = Baseline5Start.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE5_WORK:
					ret = Baseline5Work.ToString(mLang);
					break;
					case F_RESOURCE_BASELINE6_COST:
					ret = Baseline6Cost.ToString();
					break;
					case F_RESOURCE_BASELINE6_FINISH:
					ret = Baseline6Finish.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE6_START:
					ret = Baseline6Start.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE6_WORK:
					ret = Baseline6Work.ToString(mLang);
					break;
					case F_RESOURCE_BASELINE7_COST:
					ret = Baseline7Cost.ToString();
					break;
					case F_RESOURCE_BASELINE7_FINISH:
					ret = Baseline7Finish.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE7_START:
					ret = Baseline7Start.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE7_WORK:
					ret = Baseline7Work.ToString(mLang);
					break;
					case F_RESOURCE_BASELINE8_COST:
					ret = Baseline8Cost.ToString();
					break;
					case F_RESOURCE_BASELINE8_FINISH:
					ret = Baseline8Finish.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE8_START:
					ret = Baseline8Start.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE8_WORK:
					ret = Baseline8Work.ToString(mLang);
					break;
					case F_RESOURCE_BASELINE9_COST:
					ret = Baseline9Cost.ToString();
					break;
					case F_RESOURCE_BASELINE9_FINISH:
					ret = Baseline9Finish.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE9_START:
					ret = Baseline9Start.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE9_WORK:
					ret = Baseline9Work.ToString(mLang);
					break;
					case F_RESOURCE_BASELINE10_COST:
					ret = Baseline10Cost.ToString();
					break;
					case F_RESOURCE_BASELINE10_FINISH:
					ret = Baseline10Finish.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE10_START:
					ret = Baseline10Start.ToString(mPattern);
					break;
					case F_RESOURCE_BASELINE10_WORK:
					ret = Baseline10Work.ToString(mLang);
					break;
					// This literal id has an empty case: "" is returned, and the default lookup is
					// bypassed.
					case 442:
					break;
					case F_RESOURCE_ENTERPRISE_UNIQUE_ID:
					// Copied into the int scratch without the sign check used for ID and UniqueID,
					// so a negative value is written as is.
					x = EnterpriseUniqueID;
					ret = x.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_COST1:
					// Enterprise cost 1 to 10 use the parameterless ToString, like the
					// project-level custom costs.
					ret = EnterpriseCost1.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_COST2:
					ret = EnterpriseCost2.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_COST3:
					ret = EnterpriseCost3.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_COST4:
					ret = EnterpriseCost4.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_COST5:
					ret = EnterpriseCost5.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_COST6:
					ret = EnterpriseCost6.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_COST7:
					ret = EnterpriseCost7.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_COST8:
					ret = EnterpriseCost8.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_COST9:
					ret = EnterpriseCost9.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_COST10:
					ret = EnterpriseCost10.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_DATE1:
					// Enterprise dates 1 to 30 take mPattern. A null date ends in the catch and
					// gives "".
					ret = EnterpriseDate1.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE2:
					ret = EnterpriseDate2.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE3:
					ret = EnterpriseDate3.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE4:
					ret = EnterpriseDate4.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE5:
					ret = EnterpriseDate5.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE6:
					ret = EnterpriseDate6.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE7:
					ret = EnterpriseDate7.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE8:
					ret = EnterpriseDate8.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE9:
					ret = EnterpriseDate9.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE10:
					ret = EnterpriseDate10.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE11:
					ret = EnterpriseDate11.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE12:
					ret = EnterpriseDate12.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE13:
					ret = EnterpriseDate13.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE14:
					ret = EnterpriseDate14.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE15:
					ret = EnterpriseDate15.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE16:
					ret = EnterpriseDate16.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE17:
					ret = EnterpriseDate17.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE18:
					ret = EnterpriseDate18.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE19:
					ret = EnterpriseDate19.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE20:
					ret = EnterpriseDate20.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE21:
					ret = EnterpriseDate21.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE22:
					ret = EnterpriseDate22.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE23:
					ret = EnterpriseDate23.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE24:
					ret = EnterpriseDate24.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE25:
					ret = EnterpriseDate25.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE26:
					ret = EnterpriseDate26.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE27:
					ret = EnterpriseDate27.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE28:
					ret = EnterpriseDate28.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE29:
					ret = EnterpriseDate29.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DATE30:
					ret = EnterpriseDate30.ToString(mPattern);
					break;
					case F_RESOURCE_ENTERPRISE_DURATION1:
					// Enterprise durations 1 to 10 pass mLang.
					ret = EnterpriseDuration1.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_DURATION2:
					ret = EnterpriseDuration2.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_DURATION3:
					ret = EnterpriseDuration3.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_DURATION4:
					ret = EnterpriseDuration4.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_DURATION5:
					ret = EnterpriseDuration5.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_DURATION6:
					ret = EnterpriseDuration6.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_DURATION7:
					ret = EnterpriseDuration7.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_DURATION8:
					ret = EnterpriseDuration8.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_DURATION9:
					ret = EnterpriseDuration9.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_DURATION10:
					ret = EnterpriseDuration10.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_FLAG1:
					// Enterprise flags 1 to 20 pass mLang.
					ret = EnterpriseFlag1.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_FLAG2:
					ret = EnterpriseFlag2.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_FLAG3:
					ret = EnterpriseFlag3.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_FLAG4:
					ret = EnterpriseFlag4.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_FLAG5:
					ret = EnterpriseFlag5.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_FLAG6:
					ret = EnterpriseFlag6.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_FLAG7:
					ret = EnterpriseFlag7.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_FLAG8:
					ret = EnterpriseFlag8.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_FLAG9:
					ret = EnterpriseFlag9.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_FLAG10:
					ret = EnterpriseFlag10.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_FLAG11:
					ret = EnterpriseFlag11.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_FLAG12:
					ret = EnterpriseFlag12.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_FLAG13:
					ret = EnterpriseFlag13.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_FLAG14:
					ret = EnterpriseFlag14.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_FLAG15:
					ret = EnterpriseFlag15.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_FLAG16:
					ret = EnterpriseFlag16.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_FLAG17:
					ret = EnterpriseFlag17.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_FLAG18:
					ret = EnterpriseFlag18.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_FLAG19:
					ret = EnterpriseFlag19.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_FLAG20:
					ret = EnterpriseFlag20.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER1:
					// Enterprise numbers 1 to 40 use the parameterless ToString, so mLang has no
					// effect on them.
					ret = EnterpriseNumber1.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER2:
					ret = EnterpriseNumber2.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER3:
					ret = EnterpriseNumber3.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER4:
					ret = EnterpriseNumber4.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER5:
					ret = EnterpriseNumber5.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER6:
					ret = EnterpriseNumber6.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER7:
					ret = EnterpriseNumber7.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER8:
					ret = EnterpriseNumber8.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER9:
					ret = EnterpriseNumber9.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER10:
					ret = EnterpriseNumber10.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER11:
					ret = EnterpriseNumber11.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER12:
					ret = EnterpriseNumber12.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER13:
					ret = EnterpriseNumber13.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER14:
					ret = EnterpriseNumber14.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER15:
					ret = EnterpriseNumber15.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER16:
					ret = EnterpriseNumber16.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER17:
					ret = EnterpriseNumber17.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER18:
					ret = EnterpriseNumber18.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER19:
					ret = EnterpriseNumber19.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER20:
					ret = EnterpriseNumber20.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER21:
					ret = EnterpriseNumber21.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER22:
					ret = EnterpriseNumber22.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER23:
					ret = EnterpriseNumber23.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER24:
					ret = EnterpriseNumber24.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER25:
					ret = EnterpriseNumber25.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER26:
					ret = EnterpriseNumber26.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER27:
					ret = EnterpriseNumber27.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER28:
					ret = EnterpriseNumber28.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER29:
					ret = EnterpriseNumber29.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER30:
					ret = EnterpriseNumber30.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER31:
					ret = EnterpriseNumber31.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER32:
					ret = EnterpriseNumber32.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER33:
					ret = EnterpriseNumber33.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER34:
					ret = EnterpriseNumber34.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER35:
					ret = EnterpriseNumber35.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER36:
					ret = EnterpriseNumber36.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER37:
					ret = EnterpriseNumber37.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER38:
					ret = EnterpriseNumber38.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER39:
					ret = EnterpriseNumber39.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_NUMBER40:
					ret = EnterpriseNumber40.ToString();
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE1:
					// Enterprise outline codes 1 to 29 read the EnterpriseResourceOutlineCode
					// properties and return them as stored strings.
					ret = EnterpriseResourceOutlineCode1;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE2:
					ret = EnterpriseResourceOutlineCode2;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE3:
					ret = EnterpriseResourceOutlineCode3;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE4:
					ret = EnterpriseResourceOutlineCode4;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE5:
					ret = EnterpriseResourceOutlineCode5;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE6:
					ret = EnterpriseResourceOutlineCode6;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE7:
					ret = EnterpriseResourceOutlineCode7;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE8:
					ret = EnterpriseResourceOutlineCode8;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE9:
					ret = EnterpriseResourceOutlineCode9;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE10:
					ret = EnterpriseResourceOutlineCode10;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE11:
					ret = EnterpriseResourceOutlineCode11;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE12:
					ret = EnterpriseResourceOutlineCode12;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE13:
					ret = EnterpriseResourceOutlineCode13;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE14:
					ret = EnterpriseResourceOutlineCode14;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE15:
					ret = EnterpriseResourceOutlineCode15;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE16:
					ret = EnterpriseResourceOutlineCode16;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE17:
					ret = EnterpriseResourceOutlineCode17;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE18:
					ret = EnterpriseResourceOutlineCode18;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE19:
					ret = EnterpriseResourceOutlineCode19;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE20:
					ret = EnterpriseResourceOutlineCode20;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE21:
					ret = EnterpriseResourceOutlineCode21;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE22:
					ret = EnterpriseResourceOutlineCode22;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE23:
					ret = EnterpriseResourceOutlineCode23;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE24:
					ret = EnterpriseResourceOutlineCode24;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE25:
					ret = EnterpriseResourceOutlineCode25;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE26:
					ret = EnterpriseResourceOutlineCode26;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE27:
					ret = EnterpriseResourceOutlineCode27;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE28:
					ret = EnterpriseResourceOutlineCode28;
					break;
					case F_RESOURCE_ENTERPRISE_OUTLINECODE29:
					ret = EnterpriseResourceOutlineCode29;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT1:
					// Enterprise text 1 to 40 are returned as stored strings. Null values become
					// "" at the final return.
					ret = EnterpriseText1;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT2:
					ret = EnterpriseText2;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT3:
					ret = EnterpriseText3;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT4:
					ret = EnterpriseText4;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT5:
					ret = EnterpriseText5;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT6:
					ret = EnterpriseText6;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT7:
					ret = EnterpriseText7;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT8:
					ret = EnterpriseText8;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT9:
					ret = EnterpriseText9;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT10:
					ret = EnterpriseText10;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT11:
					ret = EnterpriseText11;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT12:
					ret = EnterpriseText12;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT13:
					ret = EnterpriseText13;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT14:
					ret = EnterpriseText14;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT15:
					ret = EnterpriseText15;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT16:
					ret = EnterpriseText16;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT17:
					ret = EnterpriseText17;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT18:
					ret = EnterpriseText18;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT19:
					ret = EnterpriseText19;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT20:
					ret = EnterpriseText20;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT21:
					ret = EnterpriseText21;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT22:
					ret = EnterpriseText22;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT23:
					ret = EnterpriseText23;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT24:
					ret = EnterpriseText24;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT25:
					ret = EnterpriseText25;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT26:
					ret = EnterpriseText26;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT27:
					ret = EnterpriseText27;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT28:
					ret = EnterpriseText28;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT29:
					ret = EnterpriseText29;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT30:
					ret = EnterpriseText30;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT31:
					ret = EnterpriseText31;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT32:
					ret = EnterpriseText32;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT33:
					ret = EnterpriseText33;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT34:
					ret = EnterpriseText34;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT35:
					ret = EnterpriseText35;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT36:
					ret = EnterpriseText36;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT37:
					ret = EnterpriseText37;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT38:
					ret = EnterpriseText38;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT39:
					ret = EnterpriseText39;
					break;
					case F_RESOURCE_ENTERPRISE_TEXT40:
					ret = EnterpriseText40;
					break;
					case F_RESOURCE_ENTERPRISE_IS_GENERIC:
					// Generic, EnterpriseBaseCalendar and EnterpriseRequiredValues all go through
					// the mLang overload.
					ret = Generic.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_BASE_CALENDAR:
					ret = EnterpriseBaseCalendar.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_IS_REQUIRED_VALUES:
					ret = EnterpriseRequiredValues.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_SYSTEM_RESOURCE:
					// The enterprise system-resource id has an empty case. Together with the
					// proposed-resource, manager, work-mode, department, lead, distance, contact,
					// department-code, checksum, change-highlight, account and state-flag ids
					// below, it always gives "" and never reaches the default lookup.
					break;
					case F_RESOURCE_ENTERPRISE_TEAM_MEMBER:
					// EnterpriseTeamMember and Inactive use the mLang overload.
					ret = EnterpriseTeamMember.ToString(mLang);
					break;
					case F_RESOURCE_INACTIVE:
					ret = Inactive.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_PROPOSED_RESOURCE:
					break;
					case F_RESOURCE_ENTERPRISE_MANAGER_UID:
					break;
					case F_RESOURCE_ENTERPRISE_WORK_MODE:
					break;
					case F_RESOURCE_ENTERPRISE_DEPARTMENT_UID:
					break;
					case F_RESOURCE_ENTERPRISE_LEAD:
					break;
					case F_RESOURCE_ENTERPRISE_DISTANCE_TO_WORK:
					break;
					case F_RESOURCE_ENTERPRISE_CONTACT:
					break;
					case F_RESOURCE_ACTUAL_WORK_PROTECTED:
					// Both protected work values pass mLang, like the other work fields, but have
					// no IsCost() guard.
					ret = ActualWorkProtected.ToString(mLang);
					break;
					case F_RESOURCE_ACTUAL_OVERTIME_WORK_PROTECTED:
					ret = ActualOvertimeWorkProtected.ToString(mLang);
					break;
					case F_RESOURCE_ENTERPRISE_DEPARTMENT_CODE:
					break;
					case F_RESOURCE_ENTERPRISE_CHECKSUM:
					break;
					case F_RESOURCE_ENTERPRISE_CHANGE_HIGHLIGHT:
					break;
					case F_RESOURCE_ENTERPRISE_NTACCOUNT:
					break;
					case F_RESOURCE_ENTERPRISE_STATE_FLAG:
					break;
					case F_RESOURCE_CREATED:
					// Created takes mPattern, like the other date-like fields.
					ret = Created.ToString(mPattern);
					break;
					default:
					// Any id without a case is passed, with this resource, to
					// GetResourcePropertyValue. A null result leaves ret as "". Otherwise the
					// object's own parameterless ToString is used, so neither mPattern nor mLang
					// affects text found through this path, including any date it returns.
					Object propValue = GetResourcePropertyValue(fieldid, this);
					if (propValue != null)
					{
						ret = propValue.ToString();
					}

					break;
				}
			}
			catch (NullReferenceException)
			{
				// Returning "" here instead of rethrowing means the caller cannot tell a
				// null-reference failure from a field that is simply empty.
				return "";
			}

			// String cases can assign null, for example an unset Name or Text1, and the default
			// branch's ToString could return null too. The coalescing maps either to "", so
			// callers never receive null.
			return ret ?? "";
		}
	}
}
