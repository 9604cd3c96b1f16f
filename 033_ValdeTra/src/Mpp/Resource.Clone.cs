using System;
using ValdeTra.Support;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
	public partial class Resource : ValdeTra.Support.Collections.ICloneable, IDisposable
	{
		#region ICloneable Members

		/// <summary>
		///  This class is used to create new instances to be <see cref="MppFile.Resources">MppFile.Resources</see><br />
		/// </summary>
		/// <returns>Instance of Resource with the same properties</returns>
		public object Clone()
		{
			// Builds the copy with the parameterless constructor, then overwrites every field
			// listed below with the value from this instance. Any field of Resource that is not
			// listed keeps whatever the constructor gives it, so a field added to the class needs
			// its own line here or the copy will not carry its value.
			Resource resource = new Resource();

			// Cloned field RollupAssignments
			resource.RollupAssignments = RollupAssignments;

			// Cloned field RollupAssignmentsGroup
			resource.RollupAssignmentsGroup = RollupAssignmentsGroup;

			// Cloned field m_AccrueAt
			resource.m_AccrueAt = m_AccrueAt;

			// Cloned field m_ActualCost
			resource.m_ActualCost = m_ActualCost;

			// Cloned field m_ActualFinish
			resource.m_ActualFinish = m_ActualFinish;

			// Cloned field m_ActualOvertimeCost
			resource.m_ActualOvertimeCost = m_ActualOvertimeCost;

			// Cloned field m_ActualOvertimeWork
			resource.m_ActualOvertimeWork = m_ActualOvertimeWork;

			// Cloned field m_ActualOvertimeWorkProtected
			resource.m_ActualOvertimeWorkProtected = m_ActualOvertimeWorkProtected;

			// Cloned field m_ActualStart
			resource.m_ActualStart = m_ActualStart;

			// Cloned field m_ActualWork
			resource.m_ActualWork = m_ActualWork;

			// Cloned field m_ActualWorkProtected
			resource.m_ActualWorkProtected = m_ActualWorkProtected;

			// Cloned field m_ACWP
			resource.m_ACWP = m_ACWP;

			// Cloned field m_AssignmentDelay
			resource.m_AssignmentDelay = m_AssignmentDelay;

			// Cloned field m_Assignment
			resource.m_Assignment = m_Assignment;

			// Cloned field m_AssignmentFinish
			resource.m_AssignmentFinish = m_AssignmentFinish;

			// Cloned field m_AssignmentStart
			resource.m_AssignmentStart = m_AssignmentStart;

			// Cloned field m_AssignmentUnits
			resource.m_AssignmentUnits = m_AssignmentUnits;

			// Cloned field m_AvailableFrom
			resource.m_AvailableFrom = m_AvailableFrom;

			// Cloned field m_AvailableTo
			resource.m_AvailableTo = m_AvailableTo;

			// Cloned field m_BaseCalendar
			resource.m_BaseCalendar = m_BaseCalendar;

			// Cloned field m_BaselineCost
			resource.m_BaselineCost = m_BaselineCost;

			// Cloned field m_BaselineFinish
			resource.m_BaselineFinish = m_BaselineFinish;

			// Cloned field m_BaselineStart
			resource.m_BaselineStart = m_BaselineStart;

			// Cloned field m_BaselineWork
			resource.m_BaselineWork = m_BaselineWork;

			// Cloned field m_Baseline1Cost
			resource.m_Baseline1Cost = m_Baseline1Cost;

			// Cloned field m_Baseline1Finish
			resource.m_Baseline1Finish = m_Baseline1Finish;

			// Cloned field m_Baseline1Start
			resource.m_Baseline1Start = m_Baseline1Start;

			// Cloned field m_Baseline1Work
			resource.m_Baseline1Work = m_Baseline1Work;

			// Cloned field m_Baseline2Cost
			resource.m_Baseline2Cost = m_Baseline2Cost;

			// Cloned field m_Baseline2Finish
			resource.m_Baseline2Finish = m_Baseline2Finish;

			// Cloned field m_Baseline2Start
			resource.m_Baseline2Start = m_Baseline2Start;

			// Cloned field m_Baseline2Work
			resource.m_Baseline2Work = m_Baseline2Work;

			// Cloned field m_Baseline3Cost
			resource.m_Baseline3Cost = m_Baseline3Cost;

			// Cloned field m_Baseline3Finish
			resource.m_Baseline3Finish = m_Baseline3Finish;

			// Cloned field m_Baseline3Start
			resource.m_Baseline3Start = m_Baseline3Start;

			// Cloned field m_Baseline3Work
			resource.m_Baseline3Work = m_Baseline3Work;

			// Cloned field m_Baseline4Cost
			resource.m_Baseline4Cost = m_Baseline4Cost;

			// Cloned field m_Baseline4Finish
			resource.m_Baseline4Finish = m_Baseline4Finish;

			// Cloned field m_Baseline4Start
			resource.m_Baseline4Start = m_Baseline4Start;

			// Cloned field m_Baseline4Work
			resource.m_Baseline4Work = m_Baseline4Work;

			// Cloned field m_Baseline5Cost
			resource.m_Baseline5Cost = m_Baseline5Cost;

			// Cloned field m_Baseline5Finish
			resource.m_Baseline5Finish = m_Baseline5Finish;

			// Cloned field m_Baseline5Start
			resource.m_Baseline5Start = m_Baseline5Start;

			// Cloned field m_Baseline5Work
			resource.m_Baseline5Work = m_Baseline5Work;

			// Cloned field m_Baseline6Cost
			resource.m_Baseline6Cost = m_Baseline6Cost;

			// Cloned field m_Baseline6Finish
			resource.m_Baseline6Finish = m_Baseline6Finish;

			// Cloned field m_Baseline6Start
			resource.m_Baseline6Start = m_Baseline6Start;

			// Cloned field m_Baseline6Work
			resource.m_Baseline6Work = m_Baseline6Work;

			// Cloned field m_Baseline7Cost
			resource.m_Baseline7Cost = m_Baseline7Cost;

			// Cloned field m_Baseline7Finish
			resource.m_Baseline7Finish = m_Baseline7Finish;

			// Cloned field m_Baseline7Start
			resource.m_Baseline7Start = m_Baseline7Start;

			// Cloned field m_Baseline7Work
			resource.m_Baseline7Work = m_Baseline7Work;

			// Cloned field m_Baseline8Cost
			resource.m_Baseline8Cost = m_Baseline8Cost;

			// Cloned field m_Baseline8Finish
			resource.m_Baseline8Finish = m_Baseline8Finish;

			// Cloned field m_Baseline8Start
			resource.m_Baseline8Start = m_Baseline8Start;

			// Cloned field m_Baseline8Work
			resource.m_Baseline8Work = m_Baseline8Work;

			// Cloned field m_Baseline9Cost
			resource.m_Baseline9Cost = m_Baseline9Cost;

			// Cloned field m_Baseline9Finish
			resource.m_Baseline9Finish = m_Baseline9Finish;

			// Cloned field m_Baseline9Start
			resource.m_Baseline9Start = m_Baseline9Start;

			// Cloned field m_Baseline9Work
			resource.m_Baseline9Work = m_Baseline9Work;

			// Cloned field m_Baseline10Cost
			resource.m_Baseline10Cost = m_Baseline10Cost;

			// Cloned field m_Baseline10Finish
			resource.m_Baseline10Finish = m_Baseline10Finish;

			// Cloned field m_Baseline10Start
			resource.m_Baseline10Start = m_Baseline10Start;

			// Cloned field m_Baseline10Work
			resource.m_Baseline10Work = m_Baseline10Work;

			// Cloned field m_BCWP
			resource.m_BCWP = m_BCWP;

			// Cloned field m_BCWS
			resource.m_BCWS = m_BCWS;

			// Cloned field m_BookingType
			resource.m_BookingType = m_BookingType;

			// Cloned field m_CanLevel
			resource.m_CanLevel = m_CanLevel;

			// Cloned field m_Code
			resource.m_Code = m_Code;

			// Cloned field m_Collapsed
			resource.m_Collapsed = m_Collapsed;

			// Cloned field m_Confirmed
			resource.m_Confirmed = m_Confirmed;

			// Cloned field m_Cost
			resource.m_Cost = m_Cost;

			// Cloned field m_CostPerUse
			resource.m_CostPerUse = m_CostPerUse;

			// Cloned field m_CostRateTable
			resource.m_CostRateTable = m_CostRateTable;

			// Cloned field m_CostVariance
			resource.m_CostVariance = m_CostVariance;

			// Cloned field m_Cost1
			resource.m_Cost1 = m_Cost1;

			// Cloned field m_Cost2
			resource.m_Cost2 = m_Cost2;

			// Cloned field m_Cost3
			resource.m_Cost3 = m_Cost3;

			// Cloned field m_Cost4
			resource.m_Cost4 = m_Cost4;

			// Cloned field m_Cost5
			resource.m_Cost5 = m_Cost5;

			// Cloned field m_Cost6
			resource.m_Cost6 = m_Cost6;

			// Cloned field m_Cost7
			resource.m_Cost7 = m_Cost7;

			// Cloned field m_Cost8
			resource.m_Cost8 = m_Cost8;

			// Cloned field m_Cost9
			resource.m_Cost9 = m_Cost9;

			// Cloned field m_Cost10
			resource.m_Cost10 = m_Cost10;

			// Cloned field m_Created
			resource.m_Created = m_Created;

			// Cloned field m_CV
			resource.m_CV = m_CV;

			// Cloned field m_Date1
			resource.m_Date1 = m_Date1;

			// Cloned field m_Date2
			resource.m_Date2 = m_Date2;

			// Cloned field m_Date3
			resource.m_Date3 = m_Date3;

			// Cloned field m_Date4
			resource.m_Date4 = m_Date4;

			// Cloned field m_Date5
			resource.m_Date5 = m_Date5;

			// Cloned field m_Date6
			resource.m_Date6 = m_Date6;

			// Cloned field m_Date7
			resource.m_Date7 = m_Date7;

			// Cloned field m_Date8
			resource.m_Date8 = m_Date8;

			// Cloned field m_Date9
			resource.m_Date9 = m_Date9;

			// Cloned field m_Date10
			resource.m_Date10 = m_Date10;

			// Cloned field m_Duration1
			resource.m_Duration1 = m_Duration1;

			// Cloned field m_Duration2
			resource.m_Duration2 = m_Duration2;

			// Cloned field m_Duration3
			resource.m_Duration3 = m_Duration3;

			// Cloned field m_Duration4
			resource.m_Duration4 = m_Duration4;

			// Cloned field m_Duration5
			resource.m_Duration5 = m_Duration5;

			// Cloned field m_Duration6
			resource.m_Duration6 = m_Duration6;

			// Cloned field m_Duration7
			resource.m_Duration7 = m_Duration7;

			// Cloned field m_Duration8
			resource.m_Duration8 = m_Duration8;

			// Cloned field m_Duration9
			resource.m_Duration9 = m_Duration9;

			// Cloned field m_Duration10
			resource.m_Duration10 = m_Duration10;

			// Cloned field m_EmailAddress
			resource.m_EmailAddress = m_EmailAddress;

			// Cloned field m_EnterpriseBaseCalendar
			resource.m_EnterpriseBaseCalendar = m_EnterpriseBaseCalendar;

			// Cloned field m_EnterpriseCost1
			resource.m_EnterpriseCost1 = m_EnterpriseCost1;

			// Cloned field m_EnterpriseCost2
			resource.m_EnterpriseCost2 = m_EnterpriseCost2;

			// Cloned field m_EnterpriseCost3
			resource.m_EnterpriseCost3 = m_EnterpriseCost3;

			// Cloned field m_EnterpriseCost4
			resource.m_EnterpriseCost4 = m_EnterpriseCost4;

			// Cloned field m_EnterpriseCost5
			resource.m_EnterpriseCost5 = m_EnterpriseCost5;

			// Cloned field m_EnterpriseCost6
			resource.m_EnterpriseCost6 = m_EnterpriseCost6;

			// Cloned field m_EnterpriseCost7
			resource.m_EnterpriseCost7 = m_EnterpriseCost7;

			// Cloned field m_EnterpriseCost8
			resource.m_EnterpriseCost8 = m_EnterpriseCost8;

			// Cloned field m_EnterpriseCost9
			resource.m_EnterpriseCost9 = m_EnterpriseCost9;

			// Cloned field m_EnterpriseCost10
			resource.m_EnterpriseCost10 = m_EnterpriseCost10;

			// Cloned field m_EnterpriseDate1
			resource.m_EnterpriseDate1 = m_EnterpriseDate1;

			// Cloned field m_EnterpriseDate2
			resource.m_EnterpriseDate2 = m_EnterpriseDate2;

			// Cloned field m_EnterpriseDate3
			resource.m_EnterpriseDate3 = m_EnterpriseDate3;

			// Cloned field m_EnterpriseDate4
			resource.m_EnterpriseDate4 = m_EnterpriseDate4;

			// Cloned field m_EnterpriseDate5
			resource.m_EnterpriseDate5 = m_EnterpriseDate5;

			// Cloned field m_EnterpriseDate6
			resource.m_EnterpriseDate6 = m_EnterpriseDate6;

			// Cloned field m_EnterpriseDate7
			resource.m_EnterpriseDate7 = m_EnterpriseDate7;

			// Cloned field m_EnterpriseDate8
			resource.m_EnterpriseDate8 = m_EnterpriseDate8;

			// Cloned field m_EnterpriseDate9
			resource.m_EnterpriseDate9 = m_EnterpriseDate9;

			// Cloned field m_EnterpriseDate10
			resource.m_EnterpriseDate10 = m_EnterpriseDate10;

			// Cloned field m_EnterpriseDate11
			resource.m_EnterpriseDate11 = m_EnterpriseDate11;

			// Cloned field m_EnterpriseDate12
			resource.m_EnterpriseDate12 = m_EnterpriseDate12;

			// Cloned field m_EnterpriseDate13
			resource.m_EnterpriseDate13 = m_EnterpriseDate13;

			// Cloned field m_EnterpriseDate14
			resource.m_EnterpriseDate14 = m_EnterpriseDate14;

			// Cloned field m_EnterpriseDate15
			resource.m_EnterpriseDate15 = m_EnterpriseDate15;

			// Cloned field m_EnterpriseDate16
			resource.m_EnterpriseDate16 = m_EnterpriseDate16;

			// Cloned field m_EnterpriseDate17
			resource.m_EnterpriseDate17 = m_EnterpriseDate17;

			// Cloned field m_EnterpriseDate18
			resource.m_EnterpriseDate18 = m_EnterpriseDate18;

			// Cloned field m_EnterpriseDate19
			resource.m_EnterpriseDate19 = m_EnterpriseDate19;

			// Cloned field m_EnterpriseDate20
			resource.m_EnterpriseDate20 = m_EnterpriseDate20;

			// Cloned field m_EnterpriseDate21
			resource.m_EnterpriseDate21 = m_EnterpriseDate21;

			// Cloned field m_EnterpriseDate22
			resource.m_EnterpriseDate22 = m_EnterpriseDate22;

			// Cloned field m_EnterpriseDate23
			resource.m_EnterpriseDate23 = m_EnterpriseDate23;

			// Cloned field m_EnterpriseDate24
			resource.m_EnterpriseDate24 = m_EnterpriseDate24;

			// Cloned field m_EnterpriseDate25
			resource.m_EnterpriseDate25 = m_EnterpriseDate25;

			// Cloned field m_EnterpriseDate26
			resource.m_EnterpriseDate26 = m_EnterpriseDate26;

			// Cloned field m_EnterpriseDate27
			resource.m_EnterpriseDate27 = m_EnterpriseDate27;

			// Cloned field m_EnterpriseDate28
			resource.m_EnterpriseDate28 = m_EnterpriseDate28;

			// Cloned field m_EnterpriseDate29
			resource.m_EnterpriseDate29 = m_EnterpriseDate29;

			// Cloned field m_EnterpriseDate30
			resource.m_EnterpriseDate30 = m_EnterpriseDate30;

			// Cloned field m_EnterpriseDuration1
			resource.m_EnterpriseDuration1 = m_EnterpriseDuration1;

			// Cloned field m_EnterpriseDuration2
			resource.m_EnterpriseDuration2 = m_EnterpriseDuration2;

			// Cloned field m_EnterpriseDuration3
			resource.m_EnterpriseDuration3 = m_EnterpriseDuration3;

			// Cloned field m_EnterpriseDuration4
			resource.m_EnterpriseDuration4 = m_EnterpriseDuration4;

			// Cloned field m_EnterpriseDuration5
			resource.m_EnterpriseDuration5 = m_EnterpriseDuration5;

			// Cloned field m_EnterpriseDuration6
			resource.m_EnterpriseDuration6 = m_EnterpriseDuration6;

			// Cloned field m_EnterpriseDuration7
			resource.m_EnterpriseDuration7 = m_EnterpriseDuration7;

			// Cloned field m_EnterpriseDuration8
			resource.m_EnterpriseDuration8 = m_EnterpriseDuration8;

			// Cloned field m_EnterpriseDuration9
			resource.m_EnterpriseDuration9 = m_EnterpriseDuration9;

			// Cloned field m_EnterpriseDuration10
			resource.m_EnterpriseDuration10 = m_EnterpriseDuration10;

			// Cloned field m_EnterpriseFlag1
			resource.m_EnterpriseFlag1 = m_EnterpriseFlag1;

			// Cloned field m_EnterpriseFlag2
			resource.m_EnterpriseFlag2 = m_EnterpriseFlag2;

			// Cloned field m_EnterpriseFlag3
			resource.m_EnterpriseFlag3 = m_EnterpriseFlag3;

			// Cloned field m_EnterpriseFlag4
			resource.m_EnterpriseFlag4 = m_EnterpriseFlag4;

			// Cloned field m_EnterpriseFlag5
			resource.m_EnterpriseFlag5 = m_EnterpriseFlag5;

			// Cloned field m_EnterpriseFlag6
			resource.m_EnterpriseFlag6 = m_EnterpriseFlag6;

			// Cloned field m_EnterpriseFlag7
			resource.m_EnterpriseFlag7 = m_EnterpriseFlag7;

			// Cloned field m_EnterpriseFlag8
			resource.m_EnterpriseFlag8 = m_EnterpriseFlag8;

			// Cloned field m_EnterpriseFlag9
			resource.m_EnterpriseFlag9 = m_EnterpriseFlag9;

			// Cloned field m_EnterpriseFlag10
			resource.m_EnterpriseFlag10 = m_EnterpriseFlag10;

			// Cloned field m_EnterpriseFlag11
			resource.m_EnterpriseFlag11 = m_EnterpriseFlag11;

			// Cloned field m_EnterpriseFlag12
			resource.m_EnterpriseFlag12 = m_EnterpriseFlag12;

			// Cloned field m_EnterpriseFlag13
			resource.m_EnterpriseFlag13 = m_EnterpriseFlag13;

			// Cloned field m_EnterpriseFlag14
			resource.m_EnterpriseFlag14 = m_EnterpriseFlag14;

			// Cloned field m_EnterpriseFlag15
			resource.m_EnterpriseFlag15 = m_EnterpriseFlag15;

			// Cloned field m_EnterpriseFlag16
			resource.m_EnterpriseFlag16 = m_EnterpriseFlag16;

			// Cloned field m_EnterpriseFlag17
			resource.m_EnterpriseFlag17 = m_EnterpriseFlag17;

			// Cloned field m_EnterpriseFlag18
			resource.m_EnterpriseFlag18 = m_EnterpriseFlag18;

			// Cloned field m_EnterpriseFlag19
			resource.m_EnterpriseFlag19 = m_EnterpriseFlag19;

			// Cloned field m_EnterpriseFlag20
			resource.m_EnterpriseFlag20 = m_EnterpriseFlag20;

			// Cloned field m_EnterpriseNumber1
			resource.m_EnterpriseNumber1 = m_EnterpriseNumber1;

			// Cloned field m_EnterpriseNumber2
			resource.m_EnterpriseNumber2 = m_EnterpriseNumber2;

			// Cloned field m_EnterpriseNumber3
			resource.m_EnterpriseNumber3 = m_EnterpriseNumber3;

			// Cloned field m_EnterpriseNumber4
			resource.m_EnterpriseNumber4 = m_EnterpriseNumber4;

			// Cloned field m_EnterpriseNumber5
			resource.m_EnterpriseNumber5 = m_EnterpriseNumber5;

			// Cloned field m_EnterpriseNumber6
			resource.m_EnterpriseNumber6 = m_EnterpriseNumber6;

			// Cloned field m_EnterpriseNumber7
			resource.m_EnterpriseNumber7 = m_EnterpriseNumber7;

			// Cloned field m_EnterpriseNumber8
			resource.m_EnterpriseNumber8 = m_EnterpriseNumber8;

			// Cloned field m_EnterpriseNumber9
			resource.m_EnterpriseNumber9 = m_EnterpriseNumber9;

			// Cloned field m_EnterpriseNumber10
			resource.m_EnterpriseNumber10 = m_EnterpriseNumber10;

			// Cloned field m_EnterpriseNumber11
			resource.m_EnterpriseNumber11 = m_EnterpriseNumber11;

			// Cloned field m_EnterpriseNumber12
			resource.m_EnterpriseNumber12 = m_EnterpriseNumber12;

			// Cloned field m_EnterpriseNumber13
			resource.m_EnterpriseNumber13 = m_EnterpriseNumber13;

			// Cloned field m_EnterpriseNumber14
			resource.m_EnterpriseNumber14 = m_EnterpriseNumber14;

			// Cloned field m_EnterpriseNumber15
			resource.m_EnterpriseNumber15 = m_EnterpriseNumber15;

			// Cloned field m_EnterpriseNumber16
			resource.m_EnterpriseNumber16 = m_EnterpriseNumber16;

			// Cloned field m_EnterpriseNumber17
			resource.m_EnterpriseNumber17 = m_EnterpriseNumber17;

			// Cloned field m_EnterpriseNumber18
			resource.m_EnterpriseNumber18 = m_EnterpriseNumber18;

			// Cloned field m_EnterpriseNumber19
			resource.m_EnterpriseNumber19 = m_EnterpriseNumber19;

			// Cloned field m_EnterpriseNumber20
			resource.m_EnterpriseNumber20 = m_EnterpriseNumber20;

			// Cloned field m_EnterpriseNumber21
			resource.m_EnterpriseNumber21 = m_EnterpriseNumber21;

			// Cloned field m_EnterpriseNumber22
			resource.m_EnterpriseNumber22 = m_EnterpriseNumber22;

			// Cloned field m_EnterpriseNumber23
			resource.m_EnterpriseNumber23 = m_EnterpriseNumber23;

			// Cloned field m_EnterpriseNumber24
			resource.m_EnterpriseNumber24 = m_EnterpriseNumber24;

			// Cloned field m_EnterpriseNumber25
			resource.m_EnterpriseNumber25 = m_EnterpriseNumber25;

			// Cloned field m_EnterpriseNumber26
			resource.m_EnterpriseNumber26 = m_EnterpriseNumber26;

			// Cloned field m_EnterpriseNumber27
			resource.m_EnterpriseNumber27 = m_EnterpriseNumber27;

			// Cloned field m_EnterpriseNumber28
			resource.m_EnterpriseNumber28 = m_EnterpriseNumber28;

			// Cloned field m_EnterpriseNumber29
			resource.m_EnterpriseNumber29 = m_EnterpriseNumber29;

			// Cloned field m_EnterpriseNumber30
			resource.m_EnterpriseNumber30 = m_EnterpriseNumber30;

			// Cloned field m_EnterpriseNumber31
			resource.m_EnterpriseNumber31 = m_EnterpriseNumber31;

			// Cloned field m_EnterpriseNumber32
			resource.m_EnterpriseNumber32 = m_EnterpriseNumber32;

			// Cloned field m_EnterpriseNumber33
			resource.m_EnterpriseNumber33 = m_EnterpriseNumber33;

			// Cloned field m_EnterpriseNumber34
			resource.m_EnterpriseNumber34 = m_EnterpriseNumber34;

			// Cloned field m_EnterpriseNumber35
			resource.m_EnterpriseNumber35 = m_EnterpriseNumber35;

			// Cloned field m_EnterpriseNumber36
			resource.m_EnterpriseNumber36 = m_EnterpriseNumber36;

			// Cloned field m_EnterpriseNumber37
			resource.m_EnterpriseNumber37 = m_EnterpriseNumber37;

			// Cloned field m_EnterpriseNumber38
			resource.m_EnterpriseNumber38 = m_EnterpriseNumber38;

			// Cloned field m_EnterpriseNumber39
			resource.m_EnterpriseNumber39 = m_EnterpriseNumber39;

			// Cloned field m_EnterpriseNumber40
			resource.m_EnterpriseNumber40 = m_EnterpriseNumber40;

			// Cloned field m_EnterpriseRequiredValues
			resource.m_EnterpriseRequiredValues = m_EnterpriseRequiredValues;

			// Cloned field m_EnterpriseResourceOutlineCode1
			resource.m_EnterpriseResourceOutlineCode1 = m_EnterpriseResourceOutlineCode1;

			// Cloned field m_EnterpriseResourceOutlineCode2
			resource.m_EnterpriseResourceOutlineCode2 = m_EnterpriseResourceOutlineCode2;

			// Cloned field m_EnterpriseResourceOutlineCode3
			resource.m_EnterpriseResourceOutlineCode3 = m_EnterpriseResourceOutlineCode3;

			// Cloned field m_EnterpriseResourceOutlineCode4
			resource.m_EnterpriseResourceOutlineCode4 = m_EnterpriseResourceOutlineCode4;

			// Cloned field m_EnterpriseResourceOutlineCode5
			resource.m_EnterpriseResourceOutlineCode5 = m_EnterpriseResourceOutlineCode5;

			// Cloned field m_EnterpriseResourceOutlineCode6
			resource.m_EnterpriseResourceOutlineCode6 = m_EnterpriseResourceOutlineCode6;

			// Cloned field m_EnterpriseResourceOutlineCode7
			resource.m_EnterpriseResourceOutlineCode7 = m_EnterpriseResourceOutlineCode7;

			// Cloned field m_EnterpriseResourceOutlineCode8
			resource.m_EnterpriseResourceOutlineCode8 = m_EnterpriseResourceOutlineCode8;

			// Cloned field m_EnterpriseResourceOutlineCode9
			resource.m_EnterpriseResourceOutlineCode9 = m_EnterpriseResourceOutlineCode9;

			// Cloned field m_EnterpriseResourceOutlineCode10
			resource.m_EnterpriseResourceOutlineCode10 = m_EnterpriseResourceOutlineCode10;

			// Cloned field m_EnterpriseResourceOutlineCode11
			resource.m_EnterpriseResourceOutlineCode11 = m_EnterpriseResourceOutlineCode11;

			// Cloned field m_EnterpriseResourceOutlineCode12
			resource.m_EnterpriseResourceOutlineCode12 = m_EnterpriseResourceOutlineCode12;

			// Cloned field m_EnterpriseResourceOutlineCode13
			resource.m_EnterpriseResourceOutlineCode13 = m_EnterpriseResourceOutlineCode13;

			// Cloned field m_EnterpriseResourceOutlineCode14
			resource.m_EnterpriseResourceOutlineCode14 = m_EnterpriseResourceOutlineCode14;

			// Cloned field m_EnterpriseResourceOutlineCode15
			resource.m_EnterpriseResourceOutlineCode15 = m_EnterpriseResourceOutlineCode15;

			// Cloned field m_EnterpriseResourceOutlineCode16
			resource.m_EnterpriseResourceOutlineCode16 = m_EnterpriseResourceOutlineCode16;

			// Cloned field m_EnterpriseResourceOutlineCode17
			resource.m_EnterpriseResourceOutlineCode17 = m_EnterpriseResourceOutlineCode17;

			// Cloned field m_EnterpriseResourceOutlineCode18
			resource.m_EnterpriseResourceOutlineCode18 = m_EnterpriseResourceOutlineCode18;

			// Cloned field m_EnterpriseResourceOutlineCode19
			resource.m_EnterpriseResourceOutlineCode19 = m_EnterpriseResourceOutlineCode19;

			// Cloned field m_EnterpriseResourceOutlineCode20
			resource.m_EnterpriseResourceOutlineCode20 = m_EnterpriseResourceOutlineCode20;

			// Cloned field m_EnterpriseResourceOutlineCode21
			resource.m_EnterpriseResourceOutlineCode21 = m_EnterpriseResourceOutlineCode21;

			// Cloned field m_EnterpriseResourceOutlineCode22
			resource.m_EnterpriseResourceOutlineCode22 = m_EnterpriseResourceOutlineCode22;

			// Cloned field m_EnterpriseResourceOutlineCode23
			resource.m_EnterpriseResourceOutlineCode23 = m_EnterpriseResourceOutlineCode23;

			// Cloned field m_EnterpriseResourceOutlineCode24
			resource.m_EnterpriseResourceOutlineCode24 = m_EnterpriseResourceOutlineCode24;

			// Cloned field m_EnterpriseResourceOutlineCode25
			resource.m_EnterpriseResourceOutlineCode25 = m_EnterpriseResourceOutlineCode25;

			// Cloned field m_EnterpriseResourceOutlineCode26
			resource.m_EnterpriseResourceOutlineCode26 = m_EnterpriseResourceOutlineCode26;

			// Cloned field m_EnterpriseResourceOutlineCode27
			resource.m_EnterpriseResourceOutlineCode27 = m_EnterpriseResourceOutlineCode27;

			// Cloned field m_EnterpriseResourceOutlineCode28
			resource.m_EnterpriseResourceOutlineCode28 = m_EnterpriseResourceOutlineCode28;

			// Cloned field m_EnterpriseResourceOutlineCode29
			resource.m_EnterpriseResourceOutlineCode29 = m_EnterpriseResourceOutlineCode29;

			// Cloned field m_EnterpriseTeamMember
			resource.m_EnterpriseTeamMember = m_EnterpriseTeamMember;

			// Cloned field m_EnterpriseText1
			resource.m_EnterpriseText1 = m_EnterpriseText1;

			// Cloned field m_EnterpriseText2
			resource.m_EnterpriseText2 = m_EnterpriseText2;

			// Cloned field m_EnterpriseText3
			resource.m_EnterpriseText3 = m_EnterpriseText3;

			// Cloned field m_EnterpriseText4
			resource.m_EnterpriseText4 = m_EnterpriseText4;

			// Cloned field m_EnterpriseText5
			resource.m_EnterpriseText5 = m_EnterpriseText5;

			// Cloned field m_EnterpriseText6
			resource.m_EnterpriseText6 = m_EnterpriseText6;

			// Cloned field m_EnterpriseText7
			resource.m_EnterpriseText7 = m_EnterpriseText7;

			// Cloned field m_EnterpriseText8
			resource.m_EnterpriseText8 = m_EnterpriseText8;

			// Cloned field m_EnterpriseText9
			resource.m_EnterpriseText9 = m_EnterpriseText9;

			// Cloned field m_EnterpriseText10
			resource.m_EnterpriseText10 = m_EnterpriseText10;

			// Cloned field m_EnterpriseText11
			resource.m_EnterpriseText11 = m_EnterpriseText11;

			// Cloned field m_EnterpriseText12
			resource.m_EnterpriseText12 = m_EnterpriseText12;

			// Cloned field m_EnterpriseText13
			resource.m_EnterpriseText13 = m_EnterpriseText13;

			// Cloned field m_EnterpriseText14
			resource.m_EnterpriseText14 = m_EnterpriseText14;

			// Cloned field m_EnterpriseText15
			resource.m_EnterpriseText15 = m_EnterpriseText15;

			// Cloned field m_EnterpriseText16
			resource.m_EnterpriseText16 = m_EnterpriseText16;

			// Cloned field m_EnterpriseText17
			resource.m_EnterpriseText17 = m_EnterpriseText17;

			// Cloned field m_EnterpriseText18
			resource.m_EnterpriseText18 = m_EnterpriseText18;

			// Cloned field m_EnterpriseText19
			resource.m_EnterpriseText19 = m_EnterpriseText19;

			// Cloned field m_EnterpriseText20
			resource.m_EnterpriseText20 = m_EnterpriseText20;

			// Cloned field m_EnterpriseText21
			resource.m_EnterpriseText21 = m_EnterpriseText21;

			// Cloned field m_EnterpriseText22
			resource.m_EnterpriseText22 = m_EnterpriseText22;

			// Cloned field m_EnterpriseText23
			resource.m_EnterpriseText23 = m_EnterpriseText23;

			// Cloned field m_EnterpriseText24
			resource.m_EnterpriseText24 = m_EnterpriseText24;

			// Cloned field m_EnterpriseText25
			resource.m_EnterpriseText25 = m_EnterpriseText25;

			// Cloned field m_EnterpriseText26
			resource.m_EnterpriseText26 = m_EnterpriseText26;

			// Cloned field m_EnterpriseText27
			resource.m_EnterpriseText27 = m_EnterpriseText27;

			// Cloned field m_EnterpriseText28
			resource.m_EnterpriseText28 = m_EnterpriseText28;

			// Cloned field m_EnterpriseText29
			resource.m_EnterpriseText29 = m_EnterpriseText29;

			// Cloned field m_EnterpriseText30
			resource.m_EnterpriseText30 = m_EnterpriseText30;

			// Cloned field m_EnterpriseText31
			resource.m_EnterpriseText31 = m_EnterpriseText31;

			// Cloned field m_EnterpriseText32
			resource.m_EnterpriseText32 = m_EnterpriseText32;

			// Cloned field m_EnterpriseText33
			resource.m_EnterpriseText33 = m_EnterpriseText33;

			// Cloned field m_EnterpriseText34
			resource.m_EnterpriseText34 = m_EnterpriseText34;

			// Cloned field m_EnterpriseText35
			resource.m_EnterpriseText35 = m_EnterpriseText35;

			// Cloned field m_EnterpriseText36
			resource.m_EnterpriseText36 = m_EnterpriseText36;

			// Cloned field m_EnterpriseText37
			resource.m_EnterpriseText37 = m_EnterpriseText37;

			// Cloned field m_EnterpriseText38
			resource.m_EnterpriseText38 = m_EnterpriseText38;

			// Cloned field m_EnterpriseText39
			resource.m_EnterpriseText39 = m_EnterpriseText39;

			// Cloned field m_EnterpriseText40
			resource.m_EnterpriseText40 = m_EnterpriseText40;

			// Cloned field m_EnterpriseResourceMultiValue20
			resource.m_EnterpriseResourceMultiValue20 = m_EnterpriseResourceMultiValue20;

			// Cloned field m_EnterpriseResourceMultiValue21
			resource.m_EnterpriseResourceMultiValue21 = m_EnterpriseResourceMultiValue21;

			// Cloned field m_EnterpriseResourceMultiValue22
			resource.m_EnterpriseResourceMultiValue22 = m_EnterpriseResourceMultiValue22;

			// Cloned field m_EnterpriseResourceMultiValue23
			resource.m_EnterpriseResourceMultiValue23 = m_EnterpriseResourceMultiValue23;

			// Cloned field m_EnterpriseResourceMultiValue24
			resource.m_EnterpriseResourceMultiValue24 = m_EnterpriseResourceMultiValue24;

			// Cloned field m_EnterpriseResourceMultiValue25
			resource.m_EnterpriseResourceMultiValue25 = m_EnterpriseResourceMultiValue25;

			// Cloned field m_EnterpriseResourceMultiValue26
			resource.m_EnterpriseResourceMultiValue26 = m_EnterpriseResourceMultiValue26;

			// Cloned field m_EnterpriseResourceMultiValue27
			resource.m_EnterpriseResourceMultiValue27 = m_EnterpriseResourceMultiValue27;

			// Cloned field m_EnterpriseResourceMultiValue28
			resource.m_EnterpriseResourceMultiValue28 = m_EnterpriseResourceMultiValue28;

			// Cloned field m_EnterpriseResourceMultiValue29
			resource.m_EnterpriseResourceMultiValue29 = m_EnterpriseResourceMultiValue29;

			// Cloned field m_EnterpriseUniqueID
			resource.m_EnterpriseUniqueID = m_EnterpriseUniqueID;

			// Cloned field m_Finish
			resource.m_Finish = m_Finish;

			// Cloned field m_Finish1
			resource.m_Finish1 = m_Finish1;

			// Cloned field m_Finish2
			resource.m_Finish2 = m_Finish2;

			// Cloned field m_Finish3
			resource.m_Finish3 = m_Finish3;

			// Cloned field m_Finish4
			resource.m_Finish4 = m_Finish4;

			// Cloned field m_Finish5
			resource.m_Finish5 = m_Finish5;

			// Cloned field m_Finish6
			resource.m_Finish6 = m_Finish6;

			// Cloned field m_Finish7
			resource.m_Finish7 = m_Finish7;

			// Cloned field m_Finish8
			resource.m_Finish8 = m_Finish8;

			// Cloned field m_Finish9
			resource.m_Finish9 = m_Finish9;

			// Cloned field m_Finish10
			resource.m_Finish10 = m_Finish10;

			// Cloned field m_Flag1
			resource.m_Flag1 = m_Flag1;

			// Cloned field m_Flag2
			resource.m_Flag2 = m_Flag2;

			// Cloned field m_Flag3
			resource.m_Flag3 = m_Flag3;

			// Cloned field m_Flag4
			resource.m_Flag4 = m_Flag4;

			// Cloned field m_Flag5
			resource.m_Flag5 = m_Flag5;

			// Cloned field m_Flag6
			resource.m_Flag6 = m_Flag6;

			// Cloned field m_Flag7
			resource.m_Flag7 = m_Flag7;

			// Cloned field m_Flag8
			resource.m_Flag8 = m_Flag8;

			// Cloned field m_Flag9
			resource.m_Flag9 = m_Flag9;

			// Cloned field m_Flag10
			resource.m_Flag10 = m_Flag10;

			// Cloned field m_Flag11
			resource.m_Flag11 = m_Flag11;

			// Cloned field m_Flag12
			resource.m_Flag12 = m_Flag12;

			// Cloned field m_Flag13
			resource.m_Flag13 = m_Flag13;

			// Cloned field m_Flag14
			resource.m_Flag14 = m_Flag14;

			// Cloned field m_Flag15
			resource.m_Flag15 = m_Flag15;

			// Cloned field m_Flag16
			resource.m_Flag16 = m_Flag16;

			// Cloned field m_Flag17
			resource.m_Flag17 = m_Flag17;

			// Cloned field m_Flag18
			resource.m_Flag18 = m_Flag18;

			// Cloned field m_Flag19
			resource.m_Flag19 = m_Flag19;

			// Cloned field m_Flag20
			resource.m_Flag20 = m_Flag20;

			// Cloned field m_Generic
			resource.m_Generic = m_Generic;

			// Cloned field m_Group
			resource.m_Group = m_Group;

			// Cloned field m_GroupBySummary
			resource.m_GroupBySummary = m_GroupBySummary;

			// Cloned field m_Hyperlink
			resource.m_Hyperlink = m_Hyperlink;

			// Cloned field m_HyperlinkAddress
			resource.m_HyperlinkAddress = m_HyperlinkAddress;

			// Cloned field m_HyperlinkHref
			resource.m_HyperlinkHref = m_HyperlinkHref;

			// Cloned field m_HyperlinkSubAddress
			resource.m_HyperlinkSubAddress = m_HyperlinkSubAddress;

			// Cloned field m_ID
			resource.m_ID = m_ID;

			// Cloned field m_Inactive
			resource.m_Inactive = m_Inactive;

			// Cloned field m_Initials
			resource.m_Initials = m_Initials;

			// Cloned field m_LevelingDelay
			resource.m_LevelingDelay = m_LevelingDelay;

			// Cloned field m_LinkedFields
			resource.m_LinkedFields = m_LinkedFields;

			// Cloned field m_MaterialLabel
			resource.m_MaterialLabel = m_MaterialLabel;

			// Cloned field m_MaxUnits
			resource.m_MaxUnits = m_MaxUnits;

			// Cloned field m_Name
			resource.m_Name = m_Name;

			// Cloned field m_Notes
			resource.m_Notes = m_Notes;

			// Cloned field m_Number1
			resource.m_Number1 = m_Number1;

			// Cloned field m_Number2
			resource.m_Number2 = m_Number2;

			// Cloned field m_Number3
			resource.m_Number3 = m_Number3;

			// Cloned field m_Number4
			resource.m_Number4 = m_Number4;

			// Cloned field m_Number5
			resource.m_Number5 = m_Number5;

			// Cloned field m_Number6
			resource.m_Number6 = m_Number6;

			// Cloned field m_Number7
			resource.m_Number7 = m_Number7;

			// Cloned field m_Number8
			resource.m_Number8 = m_Number8;

			// Cloned field m_Number9
			resource.m_Number9 = m_Number9;

			// Cloned field m_Number10
			resource.m_Number10 = m_Number10;

			// Cloned field m_Number11
			resource.m_Number11 = m_Number11;

			// Cloned field m_Number12
			resource.m_Number12 = m_Number12;

			// Cloned field m_Number13
			resource.m_Number13 = m_Number13;

			// Cloned field m_Number14
			resource.m_Number14 = m_Number14;

			// Cloned field m_Number15
			resource.m_Number15 = m_Number15;

			// Cloned field m_Number16
			resource.m_Number16 = m_Number16;

			// Cloned field m_Number17
			resource.m_Number17 = m_Number17;

			// Cloned field m_Number18
			resource.m_Number18 = m_Number18;

			// Cloned field m_Number19
			resource.m_Number19 = m_Number19;

			// Cloned field m_Number20
			resource.m_Number20 = m_Number20;

			// Cloned field m_Objects
			resource.m_Objects = m_Objects;

			// Cloned field m_OutlineCode1
			resource.m_OutlineCode1 = m_OutlineCode1;

			// Cloned field m_OutlineCode2
			resource.m_OutlineCode2 = m_OutlineCode2;

			// Cloned field m_OutlineCode3
			resource.m_OutlineCode3 = m_OutlineCode3;

			// Cloned field m_OutlineCode4
			resource.m_OutlineCode4 = m_OutlineCode4;

			// Cloned field m_OutlineCode5
			resource.m_OutlineCode5 = m_OutlineCode5;

			// Cloned field m_OutlineCode6
			resource.m_OutlineCode6 = m_OutlineCode6;

			// Cloned field m_OutlineCode7
			resource.m_OutlineCode7 = m_OutlineCode7;

			// Cloned field m_OutlineCode8
			resource.m_OutlineCode8 = m_OutlineCode8;

			// Cloned field m_OutlineCode9
			resource.m_OutlineCode9 = m_OutlineCode9;

			// Cloned field m_OutlineCode10
			resource.m_OutlineCode10 = m_OutlineCode10;

			// Cloned field m_Overallocated
			resource.m_Overallocated = m_Overallocated;

			// Cloned field m_OvertimeCost
			resource.m_OvertimeCost = m_OvertimeCost;

			// Cloned field m_OvertimeRate
			resource.m_OvertimeRate = m_OvertimeRate;

			// Cloned field m_OvertimeWork
			resource.m_OvertimeWork = m_OvertimeWork;

			// Cloned field m_Peak
			resource.m_Peak = m_Peak;

			// Cloned field m_PercentWorkComplete
			resource.m_PercentWorkComplete = m_PercentWorkComplete;

			// Cloned field m_Phonetics
			resource.m_Phonetics = m_Phonetics;

			// Cloned field m_Project
			resource.m_Project = m_Project;

			// Cloned field m_RBS
			resource.m_RBS = m_RBS;

			// Cloned field m_RegularWork
			resource.m_RegularWork = m_RegularWork;

			// Cloned field m_RemainingCost
			resource.m_RemainingCost = m_RemainingCost;

			// Cloned field m_RemainingOvertimeCost
			resource.m_RemainingOvertimeCost = m_RemainingOvertimeCost;

			// Cloned field m_RemainingOvertimeWork
			resource.m_RemainingOvertimeWork = m_RemainingOvertimeWork;

			// Cloned field m_RemainingWork
			resource.m_RemainingWork = m_RemainingWork;

			// Cloned field m_ResponsePending
			resource.m_ResponsePending = m_ResponsePending;

			// Cloned field m_StandardRate
			resource.m_StandardRate = m_StandardRate;

			// Cloned field m_Start
			resource.m_Start = m_Start;

			// Cloned field m_Start1
			resource.m_Start1 = m_Start1;

			// Cloned field m_Start2
			resource.m_Start2 = m_Start2;

			// Cloned field m_Start3
			resource.m_Start3 = m_Start3;

			// Cloned field m_Start4
			resource.m_Start4 = m_Start4;

			// Cloned field m_Start5
			resource.m_Start5 = m_Start5;

			// Cloned field m_Start6
			resource.m_Start6 = m_Start6;

			// Cloned field m_Start7
			resource.m_Start7 = m_Start7;

			// Cloned field m_Start8
			resource.m_Start8 = m_Start8;

			// Cloned field m_Start9
			resource.m_Start9 = m_Start9;

			// Cloned field m_Start10
			resource.m_Start10 = m_Start10;

			// Cloned field m_SV
			resource.m_SV = m_SV;

			// Cloned field m_TaskSummaryName
			resource.m_TaskSummaryName = m_TaskSummaryName;

			// Cloned field m_TeamStatusPending
			resource.m_TeamStatusPending = m_TeamStatusPending;

			// Cloned field m_Text1
			resource.m_Text1 = m_Text1;

			// Cloned field m_Text2
			resource.m_Text2 = m_Text2;

			// Cloned field m_Text3
			resource.m_Text3 = m_Text3;

			// Cloned field m_Text4
			resource.m_Text4 = m_Text4;

			// Cloned field m_Text5
			resource.m_Text5 = m_Text5;

			// Cloned field m_Text6
			resource.m_Text6 = m_Text6;

			// Cloned field m_Text7
			resource.m_Text7 = m_Text7;

			// Cloned field m_Text8
			resource.m_Text8 = m_Text8;

			// Cloned field m_Text9
			resource.m_Text9 = m_Text9;

			// Cloned field m_Text10
			resource.m_Text10 = m_Text10;

			// Cloned field m_Text11
			resource.m_Text11 = m_Text11;

			// Cloned field m_Text12
			resource.m_Text12 = m_Text12;

			// Cloned field m_Text13
			resource.m_Text13 = m_Text13;

			// Cloned field m_Text14
			resource.m_Text14 = m_Text14;

			// Cloned field m_Text15
			resource.m_Text15 = m_Text15;

			// Cloned field m_Text16
			resource.m_Text16 = m_Text16;

			// Cloned field m_Text17
			resource.m_Text17 = m_Text17;

			// Cloned field m_Text18
			resource.m_Text18 = m_Text18;

			// Cloned field m_Text19
			resource.m_Text19 = m_Text19;

			// Cloned field m_Text20
			resource.m_Text20 = m_Text20;

			// Cloned field m_Text21
			resource.m_Text21 = m_Text21;

			// Cloned field m_Text22
			resource.m_Text22 = m_Text22;

			// Cloned field m_Text23
			resource.m_Text23 = m_Text23;

			// Cloned field m_Text24
			resource.m_Text24 = m_Text24;

			// Cloned field m_Text25
			resource.m_Text25 = m_Text25;

			// Cloned field m_Text26
			resource.m_Text26 = m_Text26;

			// Cloned field m_Text27
			resource.m_Text27 = m_Text27;

			// Cloned field m_Text28
			resource.m_Text28 = m_Text28;

			// Cloned field m_Text29
			resource.m_Text29 = m_Text29;

			// Cloned field m_Text30
			resource.m_Text30 = m_Text30;

			// Cloned field m_Type
			resource.m_Type = m_Type;

			// Cloned field m_UniqueID
			resource.m_UniqueID = m_UniqueID;

			// Cloned field m_UpdateNeeded
			resource.m_UpdateNeeded = m_UpdateNeeded;

			// Cloned field m_VAC
			resource.m_VAC = m_VAC;

			// Cloned field m_WindowsUserAccount
			resource.m_WindowsUserAccount = m_WindowsUserAccount;

			// Cloned field m_Work
			resource.m_Work = m_Work;

			// Cloned field m_WorkVariance
			resource.m_WorkVariance = m_WorkVariance;

			// Cloned field m_Workgroup
			resource.m_Workgroup = m_Workgroup;

			// Cloned field m_ResourceCalendar
			resource.m_ResourceCalendar = m_ResourceCalendar;

			// Cloned field m_file
			resource.m_file = m_file;


			// Nothing here adds the copy to any collection or registers it anywhere. The caller
			// receives it typed as object, must cast it to Resource, and decides where it goes.
			return resource;
		}
		#endregion
	}
}
