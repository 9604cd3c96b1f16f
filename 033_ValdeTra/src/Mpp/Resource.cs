using ValdeTra.Support.Collections;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp {
    /// <summary> This method stores all of the resource information defined in the file </summary>
    public partial class Resource : Support.Collections.ICloneable, IDisposable {
        #region Fields

        /// <summary> Defines when the proportion of cost for the resource that is assigned to the task is accrued.// </summary>
        private MPPAccrueAt m_AccrueAt;

        /// <summary> Defines the accrued cost of a resource on an assignment.// </summary>
        private MPPCost m_ActualCost;

        /// <summary>
        /// Defines when the resource actually finished, regardless of the value of the ResourceStatus property.//
        /// </summary>
        private MPPDate m_ActualFinish;

        /// <summary> Defines the overtime costs incurred for an assignment.//	</summary>
        private MPPCost m_ActualOvertimeCost;

        /// <summary>
        /// Defines the hours of overtime work scheduled to date for a resource on an assignment.
        /// </summary>
        private MPPWork m_ActualOvertimeWork;

        /// <summary>
        /// Defines the hours of overtime work stored for a resource.
        /// </summary>
        private MPPWork m_ActualOvertimeWorkProtected;

        /// <summary>
        /// Defines when the resource actually started, regardless of the value of the ResourceStatus property.
        /// </summary>
        private MPPDate m_ActualStart;

        /// <summary>
        /// Defines the hours of work actually completed for the assignment.
        /// </summary>
        private MPPWork m_ActualWork;

        /// <summary>
        /// Defines the hours of work stored for a resource.
        /// </summary>
        private MPPWork m_ActualWorkProtected;

        /// <summary> Defines the actual cost of work performed (ACWP) for a resource on an assignment.</summary>
        private MPPCost m_ACWP;

        /// <summary> Defines the amount of time that the start of a resource's work is delayed.</summary>
        private MPPDuration m_AssignmentDelay;

        /// <summary>
        /// Defines if the row in the Assignments section of the MPP file is associated with the resource.
        /// </summary>
        private MPPBool m_Assignment;

        /// <summary>
        /// Backing field for AssignmentFinish, the finish date of the resource's assignment, paired
        /// with m_AssignmentStart.
        /// </summary>
        private MPPDate m_AssignmentFinish;

        /// <summary>
        /// Defines the start date of the resource's assignment.
        /// </summary>
        private MPPDate m_AssignmentStart;

        /// <summary>
        /// Defines the number of hours per day that the resource is assigned to work on an assignment.
        /// </summary>
        private MPPPercent m_AssignmentUnits;

        /// <summary>
        /// Defines the first date that the resource is available for work.
        /// </summary>
        private MPPDate m_AvailableFrom;

        /// <summary>
        /// Defines the last date on which the resource is available for work.
        /// </summary>
        private MPPDate m_AvailableTo;

        /// <summary>
        /// Defines the base calendar.
        /// </summary>
        private string m_BaseCalendar;

        /// <summary>
        /// Defines a task's original $0.00 cost, which is represented by the current scheduled cost at the time the task's baseline is saved.
        /// </summary>
        private MPPCost m_BaselineCost;

        /// <summary>
        /// Defines a task's originally scheduled finish date, which is represented by the current scheduled finish date at the time the task's baseline is saved.
        /// </summary>
        private MPPDate m_BaselineFinish;

        /// <summary>
        /// Defines the baseline start date of a resource.
        /// </summary>
        private MPPDate m_BaselineStart;

        /// <summary>
        /// Defines the hours of work scheduled at the time the resource's baseline is saved.
        /// </summary>
        private MPPWork m_BaselineWork;

        /// <summary>
        /// Defines the most recent cost baseline of a task.   see Baseline1Work to access Baseline1 cost
        /// </summary>
        private MPPCost m_Baseline1Cost;

        /// <summary>
        /// Defines the most recent cost baseline of a task.   see Baseline2Work to access Baseline2 cost
        /// </summary>
        private MPPCost m_Baseline2Cost;

        /// <summary>
        /// Defines the most recent cost baseline of a task.   see Baseline3Work to access Baseline3 cost
        /// </summary>
        private MPPCost m_Baseline3Cost;

        /// <summary>
        /// Defines the most recent cost baseline of a task.   see Baseline4Work to access Baseline4 cost
        /// </summary>
        private MPPCost m_Baseline4Cost;

        /// <summary>
        /// Defines the most recent cost baseline of a task.   see Baseline5Work to access Baseline5 cost
        /// </summary>
        private MPPCost m_Baseline5Cost;

        /// <summary>
        /// Defines the most recent cost baseline of a task.   see Baseline6Work to access Baseline6 cost
        /// </summary>
        private MPPCost m_Baseline6Cost;

        /// <summary>
        /// Defines the most recent cost baseline of a task.   see Baseline7Work to access Baseline7 cost
        /// </summary>
        private MPPCost m_Baseline7Cost;

        /// <summary>
        /// Defines the most recent cost baseline of a task.   see Baseline8Work to access Baseline8 cost
        /// </summary>
        private MPPCost m_Baseline8Cost;

        /// <summary>
        /// Defines the most recent cost baseline of a task.   see Baseline9Work to access Baseline9 cost
        /// </summary>
        private MPPCost m_Baseline9Cost;

        /// <summary>
        /// Defines the most recent cost baseline of a task.   see Baseline10Work to access Baseline10 cost
        /// </summary>
        private MPPCost m_Baseline10Cost;

        /// <summary>
        /// Defines the most recent finish date baseline of a task.   see Baseline1Work to access Baseline1 Finish
        /// </summary>
        private MPPDate m_Baseline1Finish;

        /// <summary>
        /// Defines the most recent finish date baseline of a task.   see Baseline2Work to access Baseline2 Finish
        /// </summary>
        private MPPDate m_Baseline2Finish;

        /// <summary>
        /// Defines the most recent finish date baseline of a task.   see Baseline3Work to access Baseline3 Finish
        /// </summary>
        private MPPDate m_Baseline3Finish;

        /// <summary>
        /// Defines the most recent finish date baseline of a task.   see Baseline4Work to access Baseline4 Finish
        /// </summary>
        private MPPDate m_Baseline4Finish;

        /// <summary>
        /// Defines the most recent finish date baseline of a task.   see Baseline5Work to access Baseline5 Finish
        /// </summary>
        private MPPDate m_Baseline5Finish;

        /// <summary>
        /// Defines the most recent finish date baseline of a task.   see Baseline6Work to access Baseline6 Finish
        /// </summary>
        private MPPDate m_Baseline6Finish;

        /// <summary>
        /// Defines the most recent finish date baseline of a task.   see Baseline7Work to access Baseline7 Finish
        /// </summary>
        private MPPDate m_Baseline7Finish;

        /// <summary>
        /// Defines the most recent finish date baseline of a task.   see Baseline8Work to access Baseline8 Finish
        /// </summary>
        private MPPDate m_Baseline8Finish;

        /// <summary>
        /// Defines the most recent finish date baseline of a task.   see Baseline9Work to access Baseline9 Finish
        /// </summary>
        private MPPDate m_Baseline9Finish;

        /// <summary>
        /// Defines the most recent finish date baseline of a task.   see Baseline10Work to access Baseline10 Finish
        /// </summary>
        private MPPDate m_Baseline10Finish;

        /// <summary>
        /// Defines the most recent start date baseline of a task.   see Baseline1Work to access Baseline1 Start
        /// </summary>
        private MPPDate m_Baseline1Start;

        /// <summary>
        /// Defines the most recent start date baseline of a task.   see Baseline2Work to access Baseline2 Start
        /// </summary>
        private MPPDate m_Baseline2Start;

        /// <summary>
        /// Defines the most recent start date baseline of a task.   see Baseline3Work to access Baseline3 Start
        /// </summary>
        private MPPDate m_Baseline3Start;

        /// <summary>
        /// Defines the most recent start date baseline of a task.   see Baseline4Work to access Baseline4 Start
        /// </summary>
        private MPPDate m_Baseline4Start;

        /// <summary>
        /// Defines the most recent start date baseline of a task.   see Baseline5Work to access Baseline5 Start
        /// </summary>
        private MPPDate m_Baseline5Start;

        /// <summary>
        /// Defines the most recent start date baseline of a task.   see Baseline6Work to access Baseline6 Start
        /// </summary>
        private MPPDate m_Baseline6Start;

        /// <summary>
        /// Defines the most recent start date baseline of a task.   see Baseline7Work to access Baseline7 Start
        /// </summary>
        private MPPDate m_Baseline7Start;

        /// <summary>
        /// Defines the most recent start date baseline of a task.   see Baseline8Work to access Baseline8 Start
        /// </summary>
        private MPPDate m_Baseline8Start;

        /// <summary>
        /// Defines the most recent start date baseline of a task.   see Baseline9Work to access Baseline9 Start
        /// </summary>
        private MPPDate m_Baseline9Start;

        /// <summary>
        /// Defines the most recent start date baseline of a task.   see Baseline10Work to access Baseline10 Start
        /// </summary>
        private MPPDate m_Baseline10Start;

        /// <summary>
        /// Defines the most recent work baseline of a resource. See baseline1Work to access Baseline1 Work
        /// </summary>
        private MPPWork m_Baseline1Work;

        /// <summary>
        /// Defines the most recent work baseline of a resource. See baseline2Work to access Baseline2 Work
        /// </summary>
        private MPPWork m_Baseline2Work;

        /// <summary>
        /// Defines the most recent work baseline of a resource. See baseline3Work to access Baseline3 Work
        /// </summary>
        private MPPWork m_Baseline3Work;

        /// <summary>
        /// Defines the most recent work baseline of a resource. See baseline4Work to access Baseline4 Work
        /// </summary>
        private MPPWork m_Baseline4Work;

        /// <summary>
        /// Defines the most recent work baseline of a resource. See baseline5Work to access Baseline5 Work
        /// </summary>
        private MPPWork m_Baseline5Work;

        /// <summary>
        /// Defines the most recent work baseline of a resource. See baseline6Work to access Baseline6 Work
        /// </summary>
        private MPPWork m_Baseline6Work;

        /// <summary>
        /// Defines the most recent work baseline of a resource. See baseline7Work to access Baseline7 Work
        /// </summary>
        private MPPWork m_Baseline7Work;

        /// <summary>
        /// Defines the most recent work baseline of a resource. See baseline8Work to access Baseline8 Work
        /// </summary>
        private MPPWork m_Baseline8Work;

        /// <summary>
        /// Defines the most recent work baseline of a resource. See baseline9Work to access Baseline9 Work
        /// </summary>
        private MPPWork m_Baseline9Work;

        /// <summary>
        /// Defines the most recent work baseline of a resource. See baseline10Work to access Baseline10 Work
        /// </summary>
        private MPPWork m_Baseline10Work;

        /// <summary>
        /// Defines the amount of the assignment that is completed to date.
        /// </summary>
        private MPPCost m_BCWP;

        /// <summary>
        /// Defines the cumulative cost of a resource on an assignment that is scheduled to have been performed as of the status date.
        /// </summary>
        private MPPCost m_BCWS;

        /// <summary>
        /// Defines if the resource is defined as a resource or a material type.
        /// </summary>
        private MPPBookingType m_BookingType;

        /// <summary>
        /// Defines that the resource can be leveled.
        /// </summary>
        private MPPBool m_CanLevel;

        /// <summary>
        /// Defines extra information for a resource, such as miscellaneous notes or a part number.
        /// </summary>
        private string m_Code;

        /// <summary>
        /// Defines that the resource is collapsed in the Leveling Gantt chart.
        /// </summary>
        private bool m_Collapsed;

        /// <summary>
        /// Defines if a response is received from a team member, either accepting or rejecting a status update request.
        /// </summary>
        private MPPBool m_Confirmed;

        /// <summary>
        /// Defines the total cost for a specified resource, based on resource usage.
        /// </summary>
        private MPPCost m_Cost;

        /// <summary>
        /// Defines the cost associated with each use of a cost resource.
        /// </summary>
        private MPPCost m_CostPerUse;

        /// <summary>
        /// Defines an instance of the CostRateTable class.
        /// </summary>
        private MPPCostRateTable m_CostRateTable;

        /// <summary>
        /// Defines the difference between the current cost and baseline cost of a resource.
        /// </summary>
        private MPPCost m_CostVariance;

        /// <summary>
        /// Defines the first of 10 cost-type fields available.
        /// </summary>
        private MPPCost m_Cost1;

        /// <summary>
        /// Defines the second of 10 cost-type fields available.
        /// </summary>
        private MPPCost m_Cost2;

        /// <summary>
        /// Defines the third of 10 cost-type fields available.
        /// </summary>
        private MPPCost m_Cost3;

        /// <summary>
        /// Defines the fourth of 10 cost-type fields available.
        /// </summary>
        private MPPCost m_Cost4;

        /// <summary>
        /// Defines the fifth of 10 cost-type fields available.
        /// </summary>
        private MPPCost m_Cost5;

        /// <summary>
        /// Defines the sixth of 10 cost-type fields available.
        /// </summary>
        private MPPCost m_Cost6;

        /// <summary>
        /// Defines the seventh of 10 cost-type fields available.
        /// </summary>
        private MPPCost m_Cost7;

        /// <summary>
        /// Defines the eighth of 10 cost-type fields available.
        /// </summary>
        private MPPCost m_Cost8;

        /// <summary>
        /// Defines the ninth of 10 cost-type fields available.
        /// </summary>
        private MPPCost m_Cost9;

        /// <summary>
        /// Defines the tenth of 10 cost-type fields available.
        /// </summary>
        private MPPCost m_Cost10;

        /// <summary>
        /// Defines the date the resource was created.
        /// </summary>
        private MPPDate m_Created;

        /// <summary>
        /// Defines the ability to calculate cost variance (CV) to forecast cost-at-completion (CAC).
        /// </summary>
        private MPPCost m_CV;

        /// <summary>
        /// Defines the first of 10 date fields available.
        /// </summary>
        private MPPDate m_Date1;

        /// <summary>
        /// Defines the second of 10 date fields available.
        /// </summary>
        private MPPDate m_Date2;

        /// <summary>
        /// Defines the third of 10 date fields available.
        /// </summary>
        private MPPDate m_Date3;

        /// <summary>
        /// Defines the fourth of 10 date fields available.
        /// </summary>
        private MPPDate m_Date4;

        /// <summary>
        /// Defines the fifth of 10 date fields available.
        /// </summary>
        private MPPDate m_Date5;

        /// <summary>
        /// Defines the sixth of 10 date fields available.
        /// </summary>
        private MPPDate m_Date6;

        /// <summary>
        /// Defines the seventh of 10 date fields available.
        /// </summary>
        private MPPDate m_Date7;

        /// <summary>
        /// Defines the eighth of 10 date fields available.
        /// </summary>
        private MPPDate m_Date8;

        /// <summary>
        /// Defines the ninth of 10 date fields available.
        /// </summary>
        private MPPDate m_Date9;

        /// <summary>
        /// Defines the tenth of 10 date fields available.
        /// </summary>
        private MPPDate m_Date10;

        /// <summary>
        /// Defines the first of 10 duration fields available. //
        /// </summary>
        private MPPDuration m_Duration1;

        /// <summary>
        /// Defines the second of 10 duration fields available.//
        /// </summary>
        private MPPDuration m_Duration2;

        /// <summary>
        /// Defines the third of 10 duration fields available.//
        /// </summary>
        private MPPDuration m_Duration3;

        /// <summary>
        /// Defines the fourth of 10 duration fields available.//
        /// </summary>
        private MPPDuration m_Duration4;

        /// <summary>
        /// Defines the fifth of 10 duration fields available.//
        /// </summary>
        private MPPDuration m_Duration5;

        /// <summary>
        /// Defines the sixth of 10 duration fields available.//
        /// </summary>
        private MPPDuration m_Duration6;

        /// <summary>
        /// Defines the seventh of 10 duration fields available.//
        /// </summary>
        private MPPDuration m_Duration7;

        /// <summary>
        /// Defines the eighth of 10 duration fields available.//
        /// </summary>
        private MPPDuration m_Duration8;

        /// <summary>
        /// Defines the ninth of 10 duration fields available.//
        /// </summary>
        private MPPDuration m_Duration9;

        /// <summary>
        /// Defines the tenth of 10 duration fields available.//
        /// </summary>
        private MPPDuration m_Duration10;

        /// <summary>
        /// Defines the e-mail address of the /resource.//
        /// </summary>
        private string m_EmailAddress;

        /// <summary>
        /// Defines the base calendar for an enterprise resource.
        /// </summary>
        private MPPBool m_EnterpriseBaseCalendar;

        /// <summary>
        /// Defines the first of 30 enterprise resource cost fields.
        /// </summary>
        private MPPCost m_EnterpriseCost1;

        /// <summary>
        /// Defines the second of 30 enterprise resource cost fields.
        /// </summary>
        private MPPCost m_EnterpriseCost2;

        /// <summary>
        /// Defines the third of 30 enterprise resource cost fields.
        /// </summary>
        private MPPCost m_EnterpriseCost3;

        /// <summary>
        /// Defines the fourth of 30 enterprise resource cost fields.
        /// </summary>
        private MPPCost m_EnterpriseCost4;

        /// <summary>
        /// Defines the fifth of 30 enterprise resource cost fields.
        /// </summary>
        private MPPCost m_EnterpriseCost5;

        /// <summary>
        /// Defines the sixth of 30 enterprise resource cost fields.
        /// </summary>
        private MPPCost m_EnterpriseCost6;

        /// <summary>
        /// Defines the seventh of 30 enterprise resource cost fields.
        /// </summary>
        private MPPCost m_EnterpriseCost7;

        /// <summary>
        /// Defines the eighth of 30 enterprise resource cost fields.
        /// </summary>
        private MPPCost m_EnterpriseCost8;

        /// <summary>
        /// Defines the ninth of 30 enterprise resource cost fields.
        /// </summary>
        private MPPCost m_EnterpriseCost9;

        /// <summary>
        /// Defines the tenth of 30 enterprise resource cost fields.
        /// </summary>
        private MPPCost m_EnterpriseCost10;

        /// <summary>
        /// Defines the first of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate1;

        /// <summary>
        /// Defines the second of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate2;

        /// <summary>
        /// Defines the third of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate3;

        /// <summary>
        /// Defines the fourth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate4;

        /// <summary>
        /// Defines the fifth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate5;

        /// <summary>
        /// Defines the sixth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate6;

        /// <summary>
        /// Defines the seventh of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate7;

        /// <summary>
        /// Defines the eighth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate8;

        /// <summary>
        /// Defines the ninth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate9;

        /// <summary>
        /// Defines the tenth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate10;

        /// <summary>
        /// Defines the eleventh of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate11;

        /// <summary>
        /// Defines the twelfth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate12;

        /// <summary>
        /// Defines the thirteenth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate13;

        /// <summary>
        /// Defines the fourteenth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate14;

        /// <summary>
        /// Defines the fifteenth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate15;

        /// <summary>
        /// Defines the sixteenth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate16;

        /// <summary>
        /// Defines the seventeenth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate17;

        /// <summary>
        /// Defines the eighteenth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate18;

        /// <summary>
        /// Defines the nineteenth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate19;

        /// <summary>
        /// Defines the twentieth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate20;

        /// <summary>
        /// Defines the twenty-first of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate21;

        /// <summary>
        /// Defines the twenty-second of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate22;

        /// <summary>
        /// Defines the twenty-third of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate23;

        /// <summary>
        /// Defines the twenty-fourth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate24;

        /// <summary>
        /// Defines the twenty-fifth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate25;

        /// <summary>
        /// Defines the twenty-sixth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate26;

        /// <summary>
        /// Defines the twenty-seventh of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate27;

        /// <summary>
        /// Defines the twenty-eighth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate28;

        /// <summary>
        /// Defines the twenty-ninth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate29;

        /// <summary>
        /// Defines the thirtieth of 30 enterprise resource date fields.
        /// </summary>
        private MPPDate m_EnterpriseDate30;

        /// <summary>
        /// Defines the first of 10 enterprise resource duration fields.
        /// </summary>
        private MPPDuration m_EnterpriseDuration1;

        /// <summary>
        /// Defines the second of 10 enterprise resource duration fields.
        /// </summary>
        private MPPDuration m_EnterpriseDuration2;

        /// <summary>
        /// Defines the third of 10 enterprise resource duration fields.
        /// </summary>
        private MPPDuration m_EnterpriseDuration3;

        /// <summary>
        /// Defines the fourth of 10 enterprise resource duration fields.
        /// </summary>
        private MPPDuration m_EnterpriseDuration4;

        /// <summary>
        /// Defines the fifth of 10 enterprise resource duration fields.
        /// </summary>
        private MPPDuration m_EnterpriseDuration5;

        /// <summary>
        /// Defines the sixth of 10 enterprise resource duration fields.
        /// </summary>
        private MPPDuration m_EnterpriseDuration6;

        /// <summary>
        /// Defines the seventh of 10 enterprise resource duration fields.
        /// </summary>
        private MPPDuration m_EnterpriseDuration7;

        /// <summary>
        /// Defines the eighth of 10 enterprise resource duration fields.
        /// </summary>
        private MPPDuration m_EnterpriseDuration8;

        /// <summary>
        /// Defines the ninth of 10 enterprise resource duration fields.
        /// </summary>
        private MPPDuration m_EnterpriseDuration9;

        /// <summary>
        /// Defines the tenth of 10 enterprise resource duration fields.
        /// </summary>
        private MPPDuration m_EnterpriseDuration10;

        /// <summary>
        /// Defines the first of 20 enterprise resource flag fields.
        /// </summary>
        private MPPBool m_EnterpriseFlag1;

        /// <summary>
        /// Defines the second of 20 enterprise resource flag fields.
        /// </summary>
        private MPPBool m_EnterpriseFlag2;

        /// <summary>
        /// Defines the third of 20 enterprise resource flag fields.
        /// </summary>
        private MPPBool m_EnterpriseFlag3;

        /// <summary>
        /// Defines the fourth of 20 enterprise resource flag fields.
        /// </summary>
        private MPPBool m_EnterpriseFlag4;

        /// <summary>
        /// Defines the fifth of 20 enterprise resource flag fields.
        /// </summary>
        private MPPBool m_EnterpriseFlag5;

        /// <summary>
        /// Defines the sixth of 20 enterprise resource flag fields.
        /// </summary>
        private MPPBool m_EnterpriseFlag6;

        /// <summary>
        /// Defines the seventh of 20 enterprise resource flag fields.
        /// </summary>
        private MPPBool m_EnterpriseFlag7;

        /// <summary>
        /// Defines the eighth of 20 enterprise resource flag fields.
        /// </summary>
        private MPPBool m_EnterpriseFlag8;

        /// <summary>
        /// Defines the ninth of 20 enterprise resource flag fields.
        /// </summary>
        private MPPBool m_EnterpriseFlag9;

        /// <summary>
        /// Defines the tenth of 20 enterprise resource flag fields.
        /// </summary>
        private MPPBool m_EnterpriseFlag10;

        /// <summary>
        /// Defines the eleventh of 20 enterprise resource flag fields.
        /// </summary>
        private MPPBool m_EnterpriseFlag11;

        /// <summary>
        /// Defines the twelfth of 20 enterprise resource flag fields.
        /// </summary>
        private MPPBool m_EnterpriseFlag12;

        /// <summary>
        /// Defines the thirteenth of 20 enterprise resource flag fields.
        /// </summary>
        private MPPBool m_EnterpriseFlag13;

        /// <summary>
        /// Defines the fourteenth of 20 enterprise resource flag fields.
        /// </summary>
        private MPPBool m_EnterpriseFlag14;

        /// <summary>
        /// Defines the fifteenth of 20 enterprise resource flag fields.
        /// </summary>
        private MPPBool m_EnterpriseFlag15;

        /// <summary>
        /// Defines the sixteenth of 20 enterprise resource flag fields.
        /// </summary>
        private MPPBool m_EnterpriseFlag16;

        /// <summary>
        /// Defines the seventeenth of 20 enterprise resource flag fields.
        /// </summary>
        private MPPBool m_EnterpriseFlag17;

        /// <summary>
        /// Defines the eighteenth of 20 enterprise resource flag fields.
        /// </summary>
        private MPPBool m_EnterpriseFlag18;

        /// <summary>
        /// Defines the nineteenth of 20 enterprise resource flag fields.
        /// </summary>
        private MPPBool m_EnterpriseFlag19;

        /// <summary>
        /// Defines the twentieth of 20 enterprise resource flag fields.
        /// </summary>
        private MPPBool m_EnterpriseFlag20;

        /// <summary>
        /// Defines the first of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber1;

        /// <summary>
        /// Defines the second of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber2;

        /// <summary>
        /// Defines the third of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber3;

        /// <summary>
        /// Defines the fourth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber4;

        /// <summary>
        /// Defines the fifth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber5;

        /// <summary>
        /// Defines the sixth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber6;

        /// <summary>
        /// Defines the seventh of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber7;

        /// <summary>
        /// Defines the eighth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber8;

        /// <summary>
        /// Defines the ninth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber9;

        /// <summary>
        /// Defines the tenth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber10;

        /// <summary>
        /// Defines the eleventh of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber11;

        /// <summary>
        /// Defines the twelfth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber12;

        /// <summary>
        /// Defines the thirteenth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber13;

        /// <summary>
        /// Defines the fourteenth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber14;

        /// <summary>
        /// Defines the fifteenth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber15;

        /// <summary>
        /// Defines the sixteenth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber16;

        /// <summary>
        /// Defines the seventeenth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber17;

        /// <summary>
        /// Defines the eightenth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber18;

        /// <summary>
        /// Defines the nineteenth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber19;

        /// <summary>
        /// Defines the twentieth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber20;

        /// <summary>
        /// Defines the twenty-first of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber21;

        /// <summary>
        /// Defines the twenty-second of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber22;

        /// <summary>
        /// Defines the twenty-third of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber23;

        /// <summary>
        /// Defines the twenty-fourth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber24;

        /// <summary>
        /// Defines the twenty-fifth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber25;

        /// <summary>
        /// Defines the twenty-sixth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber26;

        /// <summary>
        /// Defines the twenty-seventh of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber27;

        /// <summary>
        /// Defines the twenty-eighth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber28;

        /// <summary>
        /// Defines the twenty-ninth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber29;

        /// <summary>
        /// Defines the thirtieth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber30;

        /// <summary>
        /// Defines the thirty-first of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber31;

        /// <summary>
        /// Defines the thirty-second of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber32;

        /// <summary>
        /// Defines the thirty-third of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber33;

        /// <summary>
        /// Defines the thirty-fourth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber34;

        /// <summary>
        /// Defines the thirty-fifth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber35;

        /// <summary>
        /// Defines the thirty-sixth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber36;

        /// <summary>
        /// Defines the thirty-seventh of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber37;

        /// <summary>
        /// Defines the thirty-eighth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber38;

        /// <summary>
        /// Defines the thirty-ninth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber39;

        /// <summary>
        /// Defines the fortieth of 40 enterprise resource number fields.
        /// </summary>
        private MPPNumber m_EnterpriseNumber40;

        /// <summary>
        /// Defines whether there are required enterprise fields for this resource that do not have values.
        /// </summary>
        private MPPBool m_EnterpriseRequiredValues;

        /// <summary>
        /// Defines the first of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode1;

        /// <summary>
        /// Defines the second of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode2;

        /// <summary>
        /// Defines the third of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode3;

        /// <summary>
        /// Defines the fourth of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode4;

        /// <summary>
        /// Defines the fifth of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode5;

        /// <summary>
        /// Defines the sixth of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode6;

        /// <summary>
        /// Defines the seventh of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode7;

        /// <summary>
        /// Defines the eighth of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode8;

        /// <summary>
        /// Defines the ninth of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode9;

        /// <summary>
        /// Defines the tenth of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode10;

        /// <summary>
        /// Defines the eleventh of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode11;

        /// <summary>
        /// Defines the twelfth of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode12;

        /// <summary>
        /// Defines the thirteenth of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode13;

        /// <summary>
        /// Defines the fourteenth of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode14;

        /// <summary>
        /// Defines the fifteenth of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode15;

        /// <summary>
        /// Defines the sixteenth of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode16;

        /// <summary>
        /// Defines the seventeenth of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode17;

        /// <summary>
        /// Defines the eighteenth of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode18;

        /// <summary>
        /// Defines the nineteenth of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode19;

        /// <summary>
        /// Defines the twentieth of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode20;

        /// <summary>
        /// Defines the twenty-first of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode21;

        /// <summary>
        /// Defines the twenty-second of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode22;

        /// <summary>
        /// Defines the twenty-third of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode23;

        /// <summary>
        /// Defines the twenty-fourth of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode24;

        /// <summary>
        /// Defines the twenty-fifth of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode25;

        /// <summary>
        /// Defines the twenty-sixth of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode26;

        /// <summary>
        /// Defines the twenty-seventh of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode27;

        /// <summary>
        /// Defines the twenty-eighth of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode28;

        /// <summary>
        /// Defines the twenty-ninth of 29 enterprise resource outline code fields.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode29;

        /// <summary>
        /// Defines that the resource is a part of the team.
        /// </summary>
        private MPPBool m_EnterpriseTeamMember;

        /// <summary>
        /// Defines the first of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText1;

        /// <summary>
        /// Defines the second of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText2;

        /// <summary>
        /// Defines the third of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText3;

        /// <summary>
        /// Defines the fourth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText4;

        /// <summary>
        /// Defines the fifth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText5;

        /// <summary>
        /// Defines the sixth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText6;

        /// <summary>
        /// Defines the seventh of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText7;

        /// <summary>
        /// Defines the eighth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText8;

        /// <summary>
        /// Defines the ninth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText9;

        /// <summary>
        /// Defines the tenth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText10;

        /// <summary>
        /// Defines the eleventh of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText11;

        /// <summary>
        /// Defines the twelfth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText12;

        /// <summary>
        /// Defines the thirteenth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText13;

        /// <summary>
        /// Defines the fourteenth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText14;

        /// <summary>
        /// Defines the fifteenth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText15;

        /// <summary>
        /// Defines the sixteenth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText16;

        /// <summary>
        /// Defines the seventeenth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText17;

        /// <summary>
        /// Defines the eighteenth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText18;

        /// <summary>
        /// Defines the nineteenth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText19;

        /// <summary>
        /// Defines the twentieth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText20;

        /// <summary>
        /// Defines the twenty-first of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText21;

        /// <summary>
        /// Defines the twenty-second of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText22;

        /// <summary>
        /// Defines the twenty-third of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText23;

        /// <summary>
        /// Defines the twenty-fourth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText24;

        /// <summary>
        /// Defines the twenty-fifth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText25;

        /// <summary>
        /// Defines the twenty-sixth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText26;

        /// <summary>
        /// Defines the twenty-seventh of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText27;

        /// <summary>
        /// Defines the twenty-eighth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText28;

        /// <summary>
        /// Defines the twenty-ninth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText29;

        /// <summary>
        /// Defines the thirtieth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText30;

        /// <summary>
        /// Defines the thirty-first of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText31;

        /// <summary>
        /// Defines the thirty-second of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText32;

        /// <summary>
        /// Defines the thirty-third of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText33;

        /// <summary>
        /// Defines the thirty-fourth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText34;

        /// <summary>
        /// Defines the thirty-fifth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText35;

        /// <summary>
        /// Defines the thirty-sixth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText36;

        /// <summary>
        /// Defines the thirty-seventh of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText37;

        /// <summary>
        /// Defines the thirty-eighth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText38;

        /// <summary>
        /// Defines the thirty-ninth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText39;

        /// <summary>
        /// Defines the fortieth of 40 enterprise resource text fields.
        /// </summary>
        private string m_EnterpriseText40;

        /// <summary>
        /// Defines the twentieth of 30 enterprise resource multi-value fields.
        /// </summary>
        private object m_EnterpriseResourceMultiValue20;

        /// <summary>
        /// Defines the twenty-first of 30 enterprise resource multi-value fields.
        /// </summary>
        private object m_EnterpriseResourceMultiValue21;

        /// <summary>
        /// Defines the twenty-second of 30 enterprise resource multi-value fields.
        /// </summary>
        private object m_EnterpriseResourceMultiValue22;

        /// <summary>
        /// Defines the twenty-third of 30 enterprise resource multi-value fields.
        /// </summary>
        private object m_EnterpriseResourceMultiValue23;

        /// <summary>
        /// Defines the twenty-fourth of 30 enterprise resource multi-value fields.
        /// </summary>
        private object m_EnterpriseResourceMultiValue24;

        /// <summary>
        /// Defines the twenty-fifth of 30 enterprise resource multi-value fields.
        /// </summary>
        private object m_EnterpriseResourceMultiValue25;

        /// <summary>
        /// Defines the twenty-sixth of 30 enterprise resource multi-value fields.
        /// </summary>
        private object m_EnterpriseResourceMultiValue26;

        /// <summary>
        /// Defines the twenty-seventh of 30 enterprise resource multi-value fields.
        /// </summary>
        private object m_EnterpriseResourceMultiValue27;

        /// <summary>
        /// Defines the twenty-eighth of 30 enterprise resource multi-value fields.
        /// </summary>
        private object m_EnterpriseResourceMultiValue28;

        /// <summary>
        /// Defines the twenty-ninth of 30 enterprise resource multi-value fields.
        /// </summary>
        private object m_EnterpriseResourceMultiValue29;

        /// <summary>
        /// Enterprise unique ID of the resource, stored as a plain int. It defaults to zero until
        /// it is set.
        /// </summary>
        private int m_EnterpriseUniqueID;

        /// <summary>
        /// Defines when the resource finished its assignment, including any status updates that were applied.
        /// </summary>
        private MPPDate m_Finish;

        /// <summary>
        /// Defines the first of 10 finish-type date fields available in the Windows application.
        /// </summary>
        private MPPDate m_Finish1;

        /// <summary>
        /// Defines the second of 10 finish-type date fields available in the Windows application.
        /// </summary>
        private MPPDate m_Finish2;

        /// <summary>
        /// Defines the third of 10 finish-type date fields available in the Windows application.
        /// </summary>
        private MPPDate m_Finish3;

        /// <summary>
        /// Defines the fourth of 10 finish-type date fields available in the Windows application.
        /// </summary>
        private MPPDate m_Finish4;

        /// <summary>
        /// Defines the fifth of 10 finish-type date fields available in the Windows application.
        /// </summary>
        private MPPDate m_Finish5;

        /// <summary>
        /// Defines the sixth of 10 finish-type date fields available in the Windows application.
        /// </summary>
        private MPPDate m_Finish6;

        /// <summary>
        /// Defines the seventh of 10 finish-type date fields available in the Windows application.
        /// </summary>
        private MPPDate m_Finish7;

        /// <summary>
        /// Defines the eighth of 10 finish-type date fields available in the Windows application.
        /// </summary>
        private MPPDate m_Finish8;

        /// <summary>
        /// Defines the ninth of 10 finish-type date fields available in the Windows application.
        /// </summary>
        private MPPDate m_Finish9;

        /// <summary>
        /// Defines the tenth of 10 finish-type date fields available in the Windows application.
        /// </summary>
        private MPPDate m_Finish10;

        /// <summary>
        /// Defines the first of 20 flag fields available.
        /// </summary>
        private MPPBool m_Flag1;

        /// <summary>
        /// Defines the second of 20 flag fields available.
        /// </summary>
        private MPPBool m_Flag2;

        /// <summary>
        /// Defines the third of 20 flag fields available.
        /// </summary>
        private MPPBool m_Flag3;

        /// <summary>
        /// Defines the fourth of 20 flag fields available.
        /// </summary>
        private MPPBool m_Flag4;

        /// <summary>
        /// Defines the fifth of 20 flag fields available.
        /// </summary>
        private MPPBool m_Flag5;

        /// <summary>
        /// Defines the sixth of 20 flag fields available.
        /// </summary>
        private MPPBool m_Flag6;

        /// <summary>
        /// Defines the seventh of 20 flag fields available.
        /// </summary>
        private MPPBool m_Flag7;

        /// <summary>
        /// Defines the eighth of 20 flag fields available.
        /// </summary>
        private MPPBool m_Flag8;

        /// <summary>
        /// Defines the ninth of 20 flag fields available.
        /// </summary>
        private MPPBool m_Flag9;

        /// <summary>
        /// Defines the tenth of 20 flag fields available.
        /// </summary>
        private MPPBool m_Flag10;

        /// <summary>
        /// Defines the eleventh of 20 flag fields available.
        /// </summary>
        private MPPBool m_Flag11;

        /// <summary>
        /// Defines the twelfth of 20 flag fields available.
        /// </summary>
        private MPPBool m_Flag12;

        /// <summary>
        /// Defines the thirteenth of 20 flag fields available.
        /// </summary>
        private MPPBool m_Flag13;

        /// <summary>
        /// Defines the fourteenth of 20 flag fields available.
        /// </summary>
        private MPPBool m_Flag14;

        /// <summary>
        /// Defines the fifteenth of 20 flag fields available.
        /// </summary>
        private MPPBool m_Flag15;

        /// <summary>
        /// Defines the sixteenth of 20 flag fields available.
        /// </summary>
        private MPPBool m_Flag16;

        /// <summary>
        /// Defines the seventeenth of 20 flag fields available.
        /// </summary>
        private MPPBool m_Flag17;

        /// <summary>
        /// Defines the eighteenth of 20 flag fields available.
        /// </summary>
        private MPPBool m_Flag18;

        /// <summary>
        /// Defines the nineteenth of 20 flag fields available.
        /// </summary>
        private MPPBool m_Flag19;

        /// <summary>
        /// Defines the twentieth of 20 flag fields available.
        /// </summary>
        private MPPBool m_Flag20;

        /// <summary>
        /// Defines that the resource is Generic.
        /// </summary>
        private MPPBool m_Generic;

        /// <summary>
        /// Defines a grouping.
        /// </summary>
        private string m_Group;

        /// <summary>
        /// Defines if the task is grouped by the specified row.
        /// </summary>
        private MPPBool m_GroupBySummary;

        /// <summary>
        /// Defines the caption of the hyperlink.
        /// </summary>
        private string m_Hyperlink;

        /// <summary>
        /// Defines the address of the hyperlink.
        /// </summary>
        private string m_HyperlinkAddress;

        /// <summary>
        /// Defines the address of the hyperlink.
        /// </summary>
        private string m_HyperlinkHref;

        /// <summary>
        /// Defines the sub-address of the hyperlink.
        /// </summary>
        private string m_HyperlinkSubAddress;

        /// <summary>
        /// Defines the identification number of the resource.
        /// </summary>
        private int m_ID;

        /// <summary>
        /// Defines if the entity is not available at the moment.
        /// </summary>
        private MPPBool m_Inactive;

        /// <summary>
        /// Defines the initials for the resource.
        /// </summary>
        private string m_Initials;

        /// <summary>
        /// Defines how much the start of a task is to be delayed.
        /// </summary>
        private MPPDuration m_LevelingDelay;

        /// <summary>
        /// Defines that the externally linked field (maintained column) is linked to the corresponding user field.
        /// </summary>
        private MPPBool m_LinkedFields;

        /// <summary>
        /// Defines the unit of measure for a material resource.
        /// </summary>
        private string m_MaterialLabel;

        /// <summary>
        /// Defines the maximum assignment capacity for a resource.
        /// </summary>
        private MPPPercent m_MaxUnits;

        /// <summary>
        /// Defines the name of the resource.
        /// </summary>
        private string m_Name;

        /// <summary>
        /// Defines the task's notes.
        /// </summary>
        private string m_Notes;

        /// <summary>
        /// Defines the local variable for the first of 20 number fields available.
        /// </summary>
        private MPPNumber m_Number1;

        /// <summary>
        /// Defines the second of 20 number fields available.
        /// </summary>
        private MPPNumber m_Number2;

        /// <summary>
        /// Defines the third of 20 number fields available.
        /// </summary>
        private MPPNumber m_Number3;

        /// <summary>
        /// Defines the fourth of 20 number fields available.
        /// </summary>
        private MPPNumber m_Number4;

        /// <summary>
        /// Defines the fifth of 20 number fields available.
        /// </summary>
        private MPPNumber m_Number5;

        /// <summary>
        /// Defines the sixth of 20 number fields available.
        /// </summary>
        private MPPNumber m_Number6;

        /// <summary>
        /// Defines the seventh of 20 number fields available.
        /// </summary>
        private MPPNumber m_Number7;

        /// <summary>
        /// Defines the eighth of 20 number fields available.
        /// </summary>
        private MPPNumber m_Number8;

        /// <summary>
        /// Defines the ninth of 20 number fields available.
        /// </summary>
        private MPPNumber m_Number9;

        /// <summary>
        /// Defines the tenth of 20 number fields available.
        /// </summary>
        private MPPNumber m_Number10;

        /// <summary>
        /// Defines the eleventh of 20 number fields available.
        /// </summary>
        private MPPNumber m_Number11;

        /// <summary>
        /// Defines the twelfth of 20 number fields available.
        /// </summary>
        private MPPNumber m_Number12;

        /// <summary>
        /// Defines the thirteenth of 20 number fields available.
        /// </summary>
        private MPPNumber m_Number13;

        /// <summary>
        /// Defines the fourteenth of 20 number fields available.
        /// </summary>
        private MPPNumber m_Number14;

        /// <summary>
        /// Defines the fifteenth of 20 number fields available.
        /// </summary>
        private MPPNumber m_Number15;

        /// <summary>
        /// Defines the sixteenth of 20 number fields available.
        /// </summary>
        private MPPNumber m_Number16;

        /// <summary>
        /// Defines the seventeenth of 20 number fields available.
        /// </summary>
        private MPPNumber m_Number17;

        /// <summary>
        /// Defines the eighteenth of 20 number fields available.
        /// </summary>
        private MPPNumber m_Number18;

        /// <summary>
        /// Defines the nineteenth of 20 number fields available.
        /// </summary>
        private MPPNumber m_Number19;

        /// <summary>
        /// Defines the twentieth of 20 number fields available.
        /// </summary>
        private MPPNumber m_Number20;

        /// <summary>
        /// Defines number of objects, which represent any tangible item, such as a document, drawing, or web page, that relates to the resource.
        /// </summary>
        private int m_Objects;

        /// <summary>
        /// Defines the structure code for each level of a WBS.
        /// </summary>
        private string m_OutlineCode1;

        /// <summary>
        /// Defines the structure code for each level of a Organizational Breakdown Structure (OBS).
        /// </summary>
        private string m_OutlineCode2;

        /// <summary>
        /// Defines the structure code for each level of dynamically custom defined structure code.
        /// </summary>
        private string m_OutlineCode3;

        /// <summary>
        /// Defines the structure code for each level of dynamically custom defined structure code.
        /// </summary>
        private string m_OutlineCode4;

        /// <summary>
        /// Defines the structure code for each level of dynamically custom defined structure code.
        /// </summary>
        private string m_OutlineCode5;

        /// <summary>
        /// Defines the structure code for each level of dynamically custom defined structure code.
        /// </summary>
        private string m_OutlineCode6;

        /// <summary>
        /// Defines the structure code for each level of dynamically custom defined structure code.
        /// </summary>
        private string m_OutlineCode7;

        /// <summary>
        /// Defines the structure code for each level of dynamically custom defined structure code.
        /// </summary>
        private string m_OutlineCode8;

        /// <summary>
        /// Defines the structure code for each level of dynamically custom defined structure code.
        /// </summary>
        private string m_OutlineCode9;

        /// <summary>
        /// Defines the structure code for each level of dynamically custom defined structure code.
        /// </summary>
        private string m_OutlineCode10;

        /// <summary>
        /// Defines that the resource is overallocated.
        /// </summary>
        private MPPBool m_Overallocated;

        /// <summary>
        /// Defines the amount of overtime cost that has accrued from the billings to date for the resource.
        /// </summary>
        private MPPCost m_OvertimeCost;

        /// <summary>
        /// Defines the overtime pay rate for the resource.
        /// </summary>
        private MPPRate m_OvertimeRate;

        /// <summary>
        /// Defines the amount of overtime work on an assignment.
        /// </summary>
        private MPPWork m_OvertimeWork;

        /// <summary>
        /// Defines the maximum number of concurrent assignment units that the resource is scheduled.
        /// </summary>
        private MPPPercent m_Peak;

        /// <summary>
        /// Defines the portion of the task that has been completed, specified as a percentage.
        /// </summary>
        private MPPPercent m_PercentWorkComplete;

        /// <summary>
        /// Defines a string that specifies how to pronounce the name of the resource.
        /// </summary>
        private string m_Phonetics;

        /// <summary>
        /// Defines the project in which the resource is assigned.
        /// </summary>
        private string m_Project;

        /// <summary>
        /// Defines the RBS code.
        /// </summary>
        private string m_RBS;

        /// <summary>
        /// Defines work that is scheduled to be performed on an assignment by a resource at standard capacity.
        /// </summary>
        private MPPWork m_RegularWork;

        /// <summary>
        /// Defines the costs remaining on an assignment.
        /// </summary>
        private MPPCost m_RemainingCost;

        /// <summary>
        /// Defines the overtime costs remaining on an assignment.
        /// </summary>
        private MPPCost m_RemainingOvertimeCost;

        /// <summary>
        /// Defines the hours of overtime work remaining on an assignment.
        /// </summary>
        private MPPWork m_RemainingOvertimeWork;

        /// <summary>
        /// Defines the hours of the assignment work that remain.
        /// </summary>
        private MPPWork m_RemainingWork;

        /// <summary>
        /// Defines if a status update has been sent to the resource, but a response has not been received.
        /// </summary>
        private MPPBool m_ResponsePending;

        /// <summary>
        /// Defines the standard pay rate or material unit cost for a material resource.
        /// </summary>
        private MPPRate m_StandardRate;

        /// <summary>
        /// Defines when the resource starts its assignment.
        /// </summary>
        private MPPDate m_Start;

        /// <summary>
        /// Defines the first of 10 start-type date fields available.
        /// </summary>
        private MPPDate m_Start1;

        /// <summary>
        /// Defines the second of 10 start-type date fields available.
        /// </summary>
        private MPPDate m_Start2;

        /// <summary>
        /// Defines the third of 10 start-type date fields available.
        /// </summary>
        private MPPDate m_Start3;

        /// <summary>
        /// Defines the fourth of 10 start-type date fields available.
        /// </summary>
        private MPPDate m_Start4;

        /// <summary>
        /// Defines the fifth of 10 start-type date fields available.
        /// </summary>
        private MPPDate m_Start5;

        /// <summary>
        /// Defines the sixth of 10 start-type date fields available.
        /// </summary>
        private MPPDate m_Start6;

        /// <summary>
        /// Defines the seventh of 10 start-type date fields available.
        /// </summary>
        private MPPDate m_Start7;

        /// <summary>
        /// Defines the eighth of 10 start-type date fields available.
        /// </summary>
        private MPPDate m_Start8;

        /// <summary>
        /// Defines the ninth of 10 start-type date fields available.
        /// </summary>
        private MPPDate m_Start9;

        /// <summary>
        /// Defines the tenth of 10 start-type date fields available.
        /// </summary>
        private MPPDate m_Start10;

        /// <summary>
        /// Defines the ability to calculate schedule variance (SV) to forecast resource completion.
        /// </summary>
        private MPPCost m_SV;

        /// <summary>
        /// Defines the task summary name for a resource.
        /// </summary>
        private string m_TaskSummaryName;

        /// <summary>
        /// Defines if the team did not respond to the status update request.
        /// </summary>
        private MPPBool m_TeamStatusPending;

        /// <summary>
        /// Defines the first of 30 text fields available.
        /// </summary>
        private string m_Text1;

        /// <summary>
        /// Defines the second of 30 text fields available.
        /// </summary>
        private string m_Text2;

        /// <summary>
        /// Defines the third of 30 text fields available.
        /// </summary>
        private string m_Text3;

        /// <summary>
        /// Defines the fourth of 30 text fields available.
        /// </summary>
        private string m_Text4;

        /// <summary>
        /// Defines the fifth of 30 text fields available.
        /// </summary>
        private string m_Text5;

        /// <summary>
        /// Defines the sixth of 30 text fields available.
        /// </summary>
        private string m_Text6;

        /// <summary>
        /// Defines the seventh of 30 text fields available.
        /// </summary>
        private string m_Text7;

        /// <summary>
        /// Defines the eighth of 30 text fields available.
        /// </summary>
        private string m_Text8;

        /// <summary>
        /// Defines the ninth of 30 text fields available.
        /// </summary>
        private string m_Text9;

        /// <summary>
        /// Defines the tenth of 30 text fields available.
        /// </summary>
        private string m_Text10;

        /// <summary>
        /// Defines the eleventh of 30 text fields available.
        /// </summary>
        private string m_Text11;

        /// <summary>
        /// Defines the twelfth of 30 text fields available.
        /// </summary>
        private string m_Text12;

        /// <summary>
        /// Defines the thirteenth of 30 text fields available.
        /// </summary>
        private string m_Text13;

        /// <summary>
        /// Defines the fourteenth of 30 text fields available.
        /// </summary>
        private string m_Text14;

        /// <summary>
        /// Defines the fifteenth of 30 text fields available.
        /// </summary>
        private string m_Text15;

        /// <summary>
        /// Defines the sixteenth of 30 text fields available.
        /// </summary>
        private string m_Text16;

        /// <summary>
        /// Defines the seventeenth of 30 text fields available.
        /// </summary>
        private string m_Text17;

        /// <summary>
        /// Defines the eighteenth of 30 text fields available.
        /// </summary>
        private string m_Text18;

        /// <summary>
        /// Defines the nineteenth of 30 text fields available.
        /// </summary>
        private string m_Text19;

        /// <summary>
        /// Defines the twentieth of 30 text fields available.
        /// </summary>
        private string m_Text20;

        /// <summary>
        /// Defines the twenty-first of 30 text fields available.
        /// </summary>
        private string m_Text21;

        /// <summary>
        /// Defines the twenty-second of 30 text fields available.
        /// </summary>
        private string m_Text22;

        /// <summary>
        /// Defines the twenty-third of 30 text fields available.
        /// </summary>
        private string m_Text23;

        /// <summary>
        /// Defines the twenty-fourth of 30 text fields available.
        /// </summary>
        private string m_Text24;

        /// <summary>
        /// Defines the twenty-fifth of 30 text fields available.
        /// </summary>
        private string m_Text25;

        /// <summary>
        /// Defines the twenty-sixth of 30 text fields available.
        /// </summary>
        private string m_Text26;

        /// <summary>
        /// Defines the twenty-seventh of 30 text fields available.
        /// </summary>
        private string m_Text27;

        /// <summary>
        /// Defines the twenty-eighth of 30 text fields available.
        /// </summary>
        private string m_Text28;

        /// <summary>
        /// Defines the twenty-ninth of 30 text fields available.
        /// </summary>
        private string m_Text29;

        /// <summary>
        /// Defines the thirtieth of 30 text fields available.
        /// </summary>
        private string m_Text30;

        /// <summary>
        /// Defines if the resource is a work or material resource.
        /// </summary>
        private MPPResourceType m_Type;

        /// <summary>
        /// Defines the unique ID of the resource.
        /// </summary>
        private int m_UniqueID;

        /// <summary>
        /// Defines if an update to the resource has been queued, but not yet submitted.
        /// </summary>
        private MPPBool m_UpdateNeeded;

        /// <summary>
        /// Defines the ability to calculate variance at completion (VAC) to forecast resource completion.
        /// </summary>
        private MPPCost m_VAC;

        /// <summary>
        /// Defines the Windows user account name for the resource.
        /// </summary>
        private string m_WindowsUserAccount;

        /// <summary>
        /// Defines the amount of work for the assignment.
        /// </summary>
        private MPPWork m_Work;

        /// <summary>
        /// Defines the difference between the current work total and the total work you compared it to.
        /// </summary>
        private MPPWork m_WorkVariance;

        /// <summary>
        /// Defines the method that a resource uses to receive and respond to work assignments.
        /// </summary>
        private MPPWorkgroup m_Workgroup;

        /// <summary>
        /// Defines the local variable for the byte value of the outline code 1.
        /// </summary>
        internal byte[] OutlineCode1Value;

        /// <summary>
        /// Defines the local variable for the byte value of the outline code 2.
        /// </summary>
        internal byte[] OutlineCode2Value;

        /// <summary>
        /// Defines the local variable for the byte value of the outline code 3.
        /// </summary>
        internal byte[] OutlineCode3Value;

        /// <summary>
        /// Defines the local variable for the byte value of the outline code 4.
        /// </summary>
        internal byte[] OutlineCode4Value;

        /// <summary>
        /// Defines the local variable for the byte value of the outline code 5.
        /// </summary>
        internal byte[] OutlineCode5Value;

        /// <summary>
        /// Defines the local variable for the byte value of the outline code 6.
        /// </summary>
        internal byte[] OutlineCode6Value;

        /// <summary>
        /// Defines the local variable for the byte value of the outline code 7.
        /// </summary>
        internal byte[] OutlineCode7Value;

        /// <summary>
        /// Defines the local variable for the byte value of the outline code 8.
        /// </summary>
        internal byte[] OutlineCode8Value;

        /// <summary>
        /// Defines the local variable for the byte value of the outline code 9.
        /// </summary>
        internal byte[] OutlineCode9Value;

        /// <summary>
        /// Defines the local variable for the byte value of the outline code 10.
        /// </summary>
        internal byte[] OutlineCode10Value;

        /// <summary>
        /// Defines if a Hyperlink is "dangerous", i.e. points to a file of a dangerous type
        /// </summary>
        public bool isHyperlinkHrefDangerous;

        /// <summary>
        /// Defines the project task related to the resource
        /// </summary>
        public Resource ProjectResource; // uses this link in stats to cross reference parent/child rows

        /// <summary>
        /// This member contains that list of ECF's defined in the file
        /// </summary>
        /// <seealso cref="ECF">ECF</seealso>
        public SortedList ECF;

        /// <summary>
        /// This member contains a list of styles for the ECFs in the file
        /// </summary>
        /// <seealso cref="ECF">ECF</seealso>
        private Hashtable m_styles;

        /// <summary>
        /// Flag holding the null state of the resource. It is kept apart from its data fields.
        /// </summary>
        private bool m_IsNull;

        /// <summary>
        /// Calendar attached to this resource. It is held separately from the BaseCalendar name
        /// string.
        /// </summary>
        private MPXCalendar m_ResourceCalendar;

        /// <summary>
        /// File that this resource was read from. It is internal so that code in the same assembly
        /// can reach the owning file.
        /// </summary>
        internal MPPFile m_file;

        /// <summary>
        /// List of highlighted items for this resource. It is an untyped ArrayList, so readers must
        /// cast its entries.
        /// </summary>
        private ArrayList m_Highlighted;

        /// <summary>
        /// Notes text for this resource, held in a field of its own apart from m_Notes.
        /// </summary>
        private string m_notestext;

        /// <summary>
        /// Table of parent items, keyed and valued as untyped objects.
        /// </summary>
        private Hashtable m_ParentItem;

        /// <summary>
        /// Defines the level of the rollup.
        /// </summary>
        public int m_Rollup_Level;

        /// <summary>
        /// Defines the assignment rollup.
        /// </summary>
        public AssignmentsRollup RollupAssignments;

        /// <summary>
        /// Defines the group by style.
        /// </summary>
        public Mpp.Group.GroupBy GroupStyle;

        /// <summary>
        /// Defines a hash table containing the old styles used for the resources.
        /// </summary>
        public Hashtable OldStyles;

        /// <summary>
        /// Defines the TPD list.
        /// </summary>
        public ResourceTPDCollection TPDList;

        
        /// <summary>
        /// Collapsed state used in the resource usage view. It is kept apart from m_Collapsed so
        /// that each view keeps its own state.
        /// </summary>
        private bool m_CollapsedInResourceUsage;

        /// <summary>
        /// Unique ID the resource had when first loaded. It is kept so the starting value can still
        /// be found after UniqueID changes.
        /// </summary>
        internal int originalUniqueId;

        /// <summary>
        /// Availability intervals used for leveling. It stays null until it is assigned.
        /// </summary>
        internal List<IntervalItem> LevelingAvailability;

        /// <summary>
        /// Static value shared by every resource instance, not stored per resource.
        /// </summary>
        private static int RESOURCE_RTF_NOTES;

        /// <summary>
        /// Compile-time constant, so its value is fixed into any code that uses it.
        /// </summary>
        private const int RESOURCE_UNKNOWN = 739;

        #endregion

        /// <summary>
        /// Accrual setting for the resource. The value is stored exactly as given, with no check.
        /// </summary>
        public MPPAccrueAt AccrueAt {
            get {
                return m_AccrueAt;
            }
            set {
                m_AccrueAt = value;
            }
        }

        /// <summary>
        /// Actual cost. The setter stores the value with no validation, and null is accepted.
        /// </summary>
        public MPPCost ActualCost {
            get {
                return m_ActualCost;
            }
            set {
                m_ActualCost = value;
            }
        }

        /// <summary>
        /// Actual finish date. It is stored as given, and no ordering against ActualStart is
        /// enforced here.
        /// </summary>
        public MPPDate ActualFinish {
            get {
                return m_ActualFinish;
            }
            set {
                m_ActualFinish = value;
            }
        }

        /// <summary>
        /// Actual overtime cost, stored as given.
        /// </summary>
        public MPPCost ActualOvertimeCost {
            get {
                return m_ActualOvertimeCost;
            }
            set {
                m_ActualOvertimeCost = value;
            }
        }

        /// <summary>
        /// Actual overtime work, held separately from ActualOvertimeWorkProtected. Setting one
        /// never changes the other.
        /// </summary>
        public MPPWork ActualOvertimeWork {
            get {
                return m_ActualOvertimeWork;
            }
            set {
                m_ActualOvertimeWork = value;
            }
        }

        /// <summary>
        /// Gets or sets the hours of overtime work stored for a resource.
        /// </summary>
        /// <value>The actual over time work protected.</value>
        /// <returns>
        /// An <see cref="MPPWork" /> object instance that represents the protected version of the actual over time work property
        /// </returns>
        public MPPWork ActualOvertimeWorkProtected {
            // Returns the protected copy of actual overtime work, which is independent of
            // ActualOvertimeWork.
            get {
                return m_ActualOvertimeWorkProtected;
            }
            // Stores the value as given, with no check against ActualOvertimeWork.
            set {
                m_ActualOvertimeWorkProtected = value;
            }
        }

        /// <summary>
        /// Actual start date, stored as given. It is not checked against ActualFinish.
        /// </summary>
        public MPPDate ActualStart {
            get {
                return m_ActualStart;
            }
            set {
                m_ActualStart = value;
            }
        }

        /// <summary>
        /// Actual work, held separately from ActualWorkProtected.
        /// </summary>
        public MPPWork ActualWork {
            get {
                return m_ActualWork;
            }
            set {
                m_ActualWork = value;
            }
        }

        /// <summary>
        /// Gets and sets the hours of work stored for a resource.
        /// </summary>
        /// <value>The actual work protected.</value>
        /// <returns>
        /// An <see cref="MPPWork" /> object instance that represents the protected version of the actual work property
        /// </returns>
        public MPPWork ActualWorkProtected {
            // Returns the protected actual work, which is independent of ActualWork.
            get {
                return m_ActualWorkProtected;
            }
            // Stores the value as given, with no check against ActualWork.
            set {
                m_ActualWorkProtected = value;
            }
        }

        /// <summary>
        /// Actual cost of work performed, stored as given. It is not derived from other fields.
        /// </summary>
        public MPPCost ACWP {
            get {
                return m_ACWP;
            }
            set {
                m_ACWP = value;
            }
        }

        /// <summary>
        /// Assignment delay, stored as given. Negative or zero durations are not rejected here.
        /// </summary>
        public MPPDuration AssignmentDelay {
            get {
                return m_AssignmentDelay;
            }
            set {
                m_AssignmentDelay = value;
            }
        }

        /// <summary>
        /// Assignment flag, stored as given.
        /// </summary>
        public MPPBool Assignment {
            get {
                return m_Assignment;
            }
            set {
                m_Assignment = value;
            }
        }

        /// <summary>
        /// Assignment finish date, stored as given. It is not checked against AssignmentStart.
        /// </summary>
        public MPPDate AssignmentFinish {
            get {
                return m_AssignmentFinish;
            }
            set {
                m_AssignmentFinish = value;
            }
        }

        /// <summary>
        /// Assignment start date, stored as given.
        /// </summary>
        public MPPDate AssignmentStart {
            get {
                return m_AssignmentStart;
            }
            set {
                m_AssignmentStart = value;
            }
        }

        /// <summary>
        /// Assignment units, stored as given. The range is not checked against MaxUnits.
        /// </summary>
        public MPPPercent AssignmentUnits {
            get {
                return m_AssignmentUnits;
            }
            set {
                m_AssignmentUnits = value;
            }
        }

        /// <summary>
        /// Start of availability. It is not checked against AvailableTo, so a reversed range is
        /// kept as it is.
        /// </summary>
        public MPPDate AvailableFrom {
            get {
                return m_AvailableFrom;
            }
            set {
                m_AvailableFrom = value;
            }
        }

        /// <summary>
        /// End of availability, stored as given.
        /// </summary>
        public MPPDate AvailableTo {
            get {
                return m_AvailableTo;
            }
            set {
                m_AvailableTo = value;
            }
        }

        /// <summary>
        /// Base calendar name as a plain string. It is not resolved to m_ResourceCalendar here.
        /// </summary>
        public string BaseCalendar {
            get {
                return m_BaseCalendar;
            }
            set {
                m_BaseCalendar = value;
            }
        }

        /// <summary>
        /// Baseline cost. CostVariance reads this value, so changing it changes CostVariance on the
        /// next read.
        /// </summary>
        public MPPCost BaselineCost {
            get {
                return m_BaselineCost;
            }
            set {
                m_BaselineCost = value;
            }
        }

        /// <summary>
        /// Baseline finish date, stored as given.
        /// </summary>
        public MPPDate BaselineFinish {
            get {
                return m_BaselineFinish;
            }
            set {
                m_BaselineFinish = value;
            }
        }

        /// <summary>
        /// Baseline start date, stored as given.
        /// </summary>
        public MPPDate BaselineStart {
            get {
                return m_BaselineStart;
            }
            set {
                m_BaselineStart = value;
            }
        }

        /// <summary>
        /// Baseline work, stored as given.
        /// </summary>
        public MPPWork BaselineWork {
            get {
                return m_BaselineWork;
            }
            set {
                m_BaselineWork = value;
            }
        }

        /// <summary>
        /// Baseline1 through Baseline10 cost each have their own field. Setting one never touches
        /// BaselineCost or any other numbered baseline, and CostVariance uses only BaselineCost.
        /// </summary>
        public MPPCost Baseline1Cost {
            get {
                return m_Baseline1Cost;
            }
            set {
                m_Baseline1Cost = value;
            }
        }

        public MPPCost Baseline2Cost {
            get {
                return m_Baseline2Cost;
            }
            set {
                m_Baseline2Cost = value;
            }
        }

        public MPPCost Baseline3Cost {
            get {
                return m_Baseline3Cost;
            }
            set {
                m_Baseline3Cost = value;
            }
        }

        public MPPCost Baseline4Cost {
            get {
                return m_Baseline4Cost;
            }
            set {
                m_Baseline4Cost = value;
            }
        }

        public MPPCost Baseline5Cost {
            get {
                return m_Baseline5Cost;
            }
            set {
                m_Baseline5Cost = value;
            }
        }

        public MPPCost Baseline6Cost {
            get {
                return m_Baseline6Cost;
            }
            set {
                m_Baseline6Cost = value;
            }
        }

        public MPPCost Baseline7Cost {
            get {
                return m_Baseline7Cost;
            }
            set {
                m_Baseline7Cost = value;
            }
        }

        public MPPCost Baseline8Cost {
            get {
                return m_Baseline8Cost;
            }
            set {
                m_Baseline8Cost = value;
            }
        }

        public MPPCost Baseline9Cost {
            get {
                return m_Baseline9Cost;
            }
            set {
                m_Baseline9Cost = value;
            }
        }

        public MPPCost Baseline10Cost {
            get {
                return m_Baseline10Cost;
            }
            set {
                m_Baseline10Cost = value;
            }
        }

        /// <summary>
        /// Baseline1 through Baseline10 finish dates are independent fields, stored as given.
        /// </summary>
        public MPPDate Baseline1Finish {
            get {
                return m_Baseline1Finish;
            }
            set {
                m_Baseline1Finish = value;
            }
        }

        public MPPDate Baseline2Finish {
            get {
                return m_Baseline2Finish;
            }
            set {
                m_Baseline2Finish = value;
            }
        }

        public MPPDate Baseline3Finish {
            get {
                return m_Baseline3Finish;
            }
            set {
                m_Baseline3Finish = value;
            }
        }

        public MPPDate Baseline4Finish {
            get {
                return m_Baseline4Finish;
            }
            set {
                m_Baseline4Finish = value;
            }
        }

        public MPPDate Baseline5Finish {
            get {
                return m_Baseline5Finish;
            }
            set {
                m_Baseline5Finish = value;
            }
        }

        public MPPDate Baseline6Finish {
            get {
                return m_Baseline6Finish;
            }
            set {
                m_Baseline6Finish = value;
            }
        }

        public MPPDate Baseline7Finish {
            get {
                return m_Baseline7Finish;
            }
            set {
                m_Baseline7Finish = value;
            }
        }

        public MPPDate Baseline8Finish {
            get {
                return m_Baseline8Finish;
            }
            set {
                m_Baseline8Finish = value;
            }
        }

        public MPPDate Baseline9Finish {
            get {
                return m_Baseline9Finish;
            }
            set {
                m_Baseline9Finish = value;
            }
        }

        public MPPDate Baseline10Finish {
            get {
                return m_Baseline10Finish;
            }
            set {
                m_Baseline10Finish = value;
            }
        }

        /// <summary>
        /// Baseline1 through Baseline10 start dates are independent fields. No ordering against the
        /// matching finish date is enforced.
        /// </summary>
        public MPPDate Baseline1Start {
            get {
                return m_Baseline1Start;
            }
            set {
                m_Baseline1Start = value;
            }
        }

        public MPPDate Baseline2Start {
            get {
                return m_Baseline2Start;
            }
            set {
                m_Baseline2Start = value;
            }
        }

        public MPPDate Baseline3Start {
            get {
                return m_Baseline3Start;
            }
            set {
                m_Baseline3Start = value;
            }
        }

        public MPPDate Baseline4Start {
            get {
                return m_Baseline4Start;
            }
            set {
                m_Baseline4Start = value;
            }
        }

        public MPPDate Baseline5Start {
            get {
                return m_Baseline5Start;
            }
            set {
                m_Baseline5Start = value;
            }
        }

        public MPPDate Baseline6Start {
            get {
                return m_Baseline6Start;
            }
            set {
                m_Baseline6Start = value;
            }
        }

        public MPPDate Baseline7Start {
            get {
                return m_Baseline7Start;
            }
            set {
                m_Baseline7Start = value;
            }
        }

        public MPPDate Baseline8Start {
            get {
                return m_Baseline8Start;
            }
            set {
                m_Baseline8Start = value;
            }
        }

        public MPPDate Baseline9Start {
            get {
                return m_Baseline9Start;
            }
            set {
                m_Baseline9Start = value;
            }
        }

        public MPPDate Baseline10Start {
            get {
                return m_Baseline10Start;
            }
            set {
                m_Baseline10Start = value;
            }
        }

        /// <summary>
        /// Baseline1 through Baseline10 work values are independent fields and are not summed or
        /// compared here.
        /// </summary>
        public MPPWork Baseline1Work {
            get {
                return m_Baseline1Work;
            }
            set {
                m_Baseline1Work = value;
            }
        }

        public MPPWork Baseline2Work {
            get {
                return m_Baseline2Work;
            }
            set {
                m_Baseline2Work = value;
            }
        }

        public MPPWork Baseline3Work {
            get {
                return m_Baseline3Work;
            }
            set {
                m_Baseline3Work = value;
            }
        }

        public MPPWork Baseline4Work {
            get {
                return m_Baseline4Work;
            }
            set {
                m_Baseline4Work = value;
            }
        }

        public MPPWork Baseline5Work {
            get {
                return m_Baseline5Work;
            }
            set {
                m_Baseline5Work = value;
            }
        }

        public MPPWork Baseline6Work {
            get {
                return m_Baseline6Work;
            }
            set {
                m_Baseline6Work = value;
            }
        }

        public MPPWork Baseline7Work {
            get {
                return m_Baseline7Work;
            }
            set {
                m_Baseline7Work = value;
            }
        }

        public MPPWork Baseline8Work {
            get {
                return m_Baseline8Work;
            }
            set {
                m_Baseline8Work = value;
            }
        }

        public MPPWork Baseline9Work {
            get {
                return m_Baseline9Work;
            }
            set {
                m_Baseline9Work = value;
            }
        }

        public MPPWork Baseline10Work {
            get {
                return m_Baseline10Work;
            }
            set {
                m_Baseline10Work = value;
            }
        }

        /// <summary>
        /// Budgeted cost of work performed, stored as given rather than computed.
        /// </summary>
        public MPPCost BCWP {
            get {
                return m_BCWP;
            }
            set {
                m_BCWP = value;
            }
        }

        /// <summary>
        /// Budgeted cost of work scheduled, stored as given rather than computed.
        /// </summary>
        public MPPCost BCWS {
            get {
                return m_BCWS;
            }
            set {
                m_BCWS = value;
            }
        }

        /// <summary>
        /// Booking type, stored as given.
        /// </summary>
        public MPPBookingType BookingType {
            get {
                return m_BookingType;
            }
            set {
                m_BookingType = value;
            }
        }

        /// <summary>
        /// Leveling flag, stored as given.
        /// </summary>
        public MPPBool CanLevel {
            get {
                return m_CanLevel;
            }
            set {
                m_CanLevel = value;
            }
        }

        /// <summary>
        /// Code text. Null and empty strings are both kept as given.
        /// </summary>
        public string Code {
            get {
                return m_Code;
            }
            set {
                m_Code = value;
            }
        }

        /// <summary>
        /// This property is virtual, so a derived class may change how the collapsed state is read
        /// or stored. Callers cannot assume it reads the field directly.
        /// </summary>
        public virtual bool Collapsed {
            get {
                return m_Collapsed;
            }
            set {
                m_Collapsed = value;
            }
        }

        /// <summary>
        /// Confirmed flag, stored as given.
        /// </summary>
        public MPPBool Confirmed {
            get {
                return m_Confirmed;
            }
            set {
                m_Confirmed = value;
            }
        }

        /// <summary>
        /// Current cost. CostVariance subtracts BaselineCost from this value on each read.
        /// </summary>
        public MPPCost Cost {
            get {
                return m_Cost;
            }
            set {
                m_Cost = value;
            }
        }

        /// <summary>
        /// Cost per use, stored as given.
        /// </summary>
        public MPPCost CostPerUse {
            get {
                return m_CostPerUse;
            }
            set {
                m_CostPerUse = value;
            }
        }

        /// <summary>
        /// Cost rate table. The setter replaces the whole table reference.
        /// </summary>
        public MPPCostRateTable CostRateTable {
            get {
                return m_CostRateTable;
            }
            set {
                m_CostRateTable = value;
            }
        }

        /// <summary>
        /// Cost variance is computed on every read and has no setter. While IsNull is true it
        /// returns null; otherwise it is current cost minus baseline cost. For example, a cost of
        /// 1500 against a baseline of 1200 gives 300, and a cost of 900 against the same baseline
        /// gives -300, so a negative result means the resource is under its baseline.
        /// </summary>
        public MPPCost CostVariance {
            get {
                // The null check comes first so that a resource marked as null never reaches the
                // subtraction. Removing it would make callers get a computed value even for a
                // resource with no data.
                if (IsNull == true)
                    return null;
                // The subtraction uses the operator defined on MPPCost, so what happens when
                // either side is null depends on that type. Because the result is rebuilt on each
                // read, later changes to Cost or BaselineCost show up at once.
                return m_Cost - m_BaselineCost;
            }
        }

        /// <summary>
        /// Cost1 through Cost9 are independent custom cost fields, stored as given. None of them
        /// takes part in CostVariance.
        /// </summary>
        public MPPCost Cost1 {
            get {
                return m_Cost1;
            }
            set {
                m_Cost1 = value;
            }
        }

        public MPPCost Cost2 {
            get {
                return m_Cost2;
            }
            set {
                m_Cost2 = value;
            }
        }

        public MPPCost Cost3 {
            get {
                return m_Cost3;
            }
            set {
                m_Cost3 = value;
            }
        }

        public MPPCost Cost4 {
            get {
                return m_Cost4;
            }
            set {
                m_Cost4 = value;
            }
        }

        public MPPCost Cost5 {
            get {
                return m_Cost5;
            }
            set {
                m_Cost5 = value;
            }
        }

        public MPPCost Cost6 {
            get {
                return m_Cost6;
            }
            set {
                m_Cost6 = value;
            }
        }

        public MPPCost Cost7 {
            get {
                return m_Cost7;
            }
            set {
                m_Cost7 = value;
            }
        }

        public MPPCost Cost8 {
            get {
                return m_Cost8;
            }
            set {
                m_Cost8 = value;
            }
        }

        public MPPCost Cost9 {
            get {
                return m_Cost9;
            }
            set {
                m_Cost9 = value;
            }
        }
    }
}
