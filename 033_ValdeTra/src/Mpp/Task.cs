using System;
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// This class represents a task in an MPP file
    /// </summary>
    public partial class Task : ValdeTra.Support.Collections.ICloneable, System.IDisposable
    {
        #region Public Task Fields

        /// <summary>
        /// This field contains the task's percent complete
        /// </summary>
        private MPPPercent m_PercentComplete;

        /// <summary>
        /// This field contains the task's percent work complete
        /// </summary>
        private MPPPercent m_PercentWorkComplete;

        /// <summary>
        /// Indicates if this task is active
        /// </summary>
        private MPPBool m_Active;

        /// <summary>
        /// This field contains the task's actual cost
        /// </summary>
        private MPPCost m_ActualCost;

        /// <summary>
        /// This field contains the task's actual duration
        /// </summary>
        private MPPDuration m_ActualDuration;

        /// <summary>
        /// This field contains the task's actual finish date
        /// </summary>
        private MPPDate m_ActualFinish;

        /// <summary>
        /// This field contains the task's actual overtime cost
        /// </summary>
        private MPPCost m_ActualOvertimeCost;

        /// <summary>
        /// This field contains the task's actual overtime work
        /// </summary>
        private MPPWork m_ActualOvertimeWork;

        /// <summary>
        /// This field contains the task's protected actual overtime work
        /// </summary>
        private MPPWork m_ActualOvertimeWorkProtected;

        /// <summary>
        /// This field contains the task's actual start date
        /// </summary>
        private MPPDate m_ActualStart;

        /// <summary>
        /// This field contains the task's actual work
        /// </summary>
        private MPPWork m_ActualWork;
        /// <summary>
        /// Protected counterpart of m_ActualWork, matching the m_ActualOvertimeWork and
        /// m_ActualOvertimeWorkProtected pair above. The two values are held separately and may
        /// differ.
        /// </summary>
        private MPPWork m_ActualWorkProtected;

        /// <summary>
        /// This field contains the task's Actual Cost of Work Performed (ACWP)
        /// </summary>
        private MPPCost m_ACWP;

        /// <summary>
        /// If true this task has assignment rows.
        /// </summary>
        private MPPBool m_Assignment;

        /// <summary>
        /// This field contains the task's assignment delay
        /// </summary>
        private MPPDuration m_AssignmentDelay;

        /// <summary>
        /// This field stores the task's assignment units.
        /// </summary>
        /// <remarks>
        /// Note that this is not the value of the remainder of that
        /// fancy algorithm that Microsoft Project uses for resource
        /// assignments, but a simple percent value.
        /// </remarks>
        private MPPPercent m_AssignmentUnits;

        /// <summary>
        /// This field contains the task's baseline cost
        /// </summary>
        private MPPCost m_BaselineCost;

        /// <summary>
        /// This field contains the task's baseline duration
        /// </summary>
        private MPPDuration m_BaselineDuration;

        /// <summary>
        /// This field contains the task's baseline finish date
        /// </summary>
        private MPPDate m_BaselineFinish;

        /// <summary>
        /// This field contains the task's baseline start date
        /// </summary>
        private MPPDate m_BaselineStart;

        /// <summary>
        /// This field contains the task's baseline work
        /// </summary>
        private MPPWork m_BaselineWork;

        /// <summary>
        /// This field contains the task's baseline 1 cost
        /// </summary>
        private MPPCost m_Baseline1Cost;

        /// <summary>
        /// This field contains the task's baseline 1 duration
        /// </summary>
        private MPPDuration m_Baseline1Duration;

        /// <summary>
        /// This field contains the task's baseline 1 finish date
        /// </summary>
        private MPPDate m_Baseline1Finish;

        /// <summary>
        /// This field contains the task's baseline 1 start date
        /// </summary>
        private MPPDate m_Baseline1Start;

        /// <summary>
        /// This field contains the task's baseline 1 work
        /// </summary>
        private MPPWork m_Baseline1Work;

        /// <summary>
        /// This field contains the task's baseline 2 cost
        /// </summary>
        private MPPCost m_Baseline2Cost;

        /// <summary>
        /// This field contains the task's baseline 2 duration
        /// </summary>
        private MPPDuration m_Baseline2Duration;

        /// <summary>
        /// This field contains the task's baseline 2 finish date
        /// </summary>
        private MPPDate m_Baseline2Finish;

        /// <summary>
        /// This field contains the task's baseline 2 start date
        /// </summary>
        private MPPDate m_Baseline2Start;

        /// <summary>
        /// This field contains the task's baseline 2 work
        /// </summary>
        private MPPWork m_Baseline2Work;

        /// <summary>
        /// This field contains the task's baseline 3 cost
        /// </summary>
        private MPPCost m_Baseline3Cost;

        /// <summary>
        /// This field contains the task's baseline 3 duration
        /// </summary>
        private MPPDuration m_Baseline3Duration;

        /// <summary>
        /// This field contains the task's baseline 3 finish date
        /// </summary>
        private MPPDate m_Baseline3Finish;

        /// <summary>
        /// This field contains the task's baseline 3 start date
        /// </summary>
        private MPPDate m_Baseline3Start;

        /// <summary>
        /// This field contains the task's baseline 3 work
        /// </summary>
        private MPPWork m_Baseline3Work;

        /// <summary>
        /// This field contains the task's baseline 4 cost
        /// </summary>
        private MPPCost m_Baseline4Cost;

        /// <summary>
        /// This field contains the task's baseline 4 duration
        /// </summary>
        private MPPDuration m_Baseline4Duration;

        /// <summary>
        /// This field contains the task's baseline 4 finish date
        /// </summary>
        private MPPDate m_Baseline4Finish;

        /// <summary>
        /// This field contains the task's baseline 4 start date
        /// </summary>
        private MPPDate m_Baseline4Start;

        /// <summary>
        /// This field contains the task's baseline 4 work
        /// </summary>
        private MPPWork m_Baseline4Work;

        /// <summary>
        /// This field contains the task's baseline 5 cost
        /// </summary>
        private MPPCost m_Baseline5Cost;

        /// <summary>
        /// This field contains the task's baseline 5 duration
        /// </summary>
        private MPPDuration m_Baseline5Duration;

        /// <summary>
        /// This field contains the task's baseline 5 finish date
        /// </summary>
        private MPPDate m_Baseline5Finish;

        /// <summary>
        /// This field contains the task's baseline 5 start date
        /// </summary>
        private MPPDate m_Baseline5Start;

        /// <summary>
        /// This field contains the task's baseline 5 work
        /// </summary>
        private MPPWork m_Baseline5Work;

        /// <summary>
        /// This field contains the task's baseline 6 cost
        /// </summary>
        private MPPCost m_Baseline6Cost;

        /// <summary>
        /// This field contains the task's baseline 6 duration
        /// </summary>
        private MPPDuration m_Baseline6Duration;

        /// <summary>
        /// This field contains the task's baseline 6 finish date
        /// </summary>
        private MPPDate m_Baseline6Finish;

        /// <summary>
        /// This field contains the task's baseline 6 start date
        /// </summary>
        private MPPDate m_Baseline6Start;

        /// <summary>
        /// This field contains the task's baseline 6 work
        /// </summary>
        private MPPWork m_Baseline6Work;

        /// <summary>
        /// This field contains the task's baseline 7 cost
        /// </summary>
        private MPPCost m_Baseline7Cost;

        /// <summary>
        /// This field contains the task's baseline 7 duration
        /// </summary>
        private MPPDuration m_Baseline7Duration;

        /// <summary>
        /// This field contains the task's baseline 7 finish date
        /// </summary>
        private MPPDate m_Baseline7Finish;

        /// <summary>
        /// This field contains the task's baseline 7 start date
        /// </summary>
        private MPPDate m_Baseline7Start;

        /// <summary>
        /// This field contains the task's baseline 7 work
        /// </summary>
        private MPPWork m_Baseline7Work;

        /// <summary>
        /// This field contains the task's baseline 8 cost
        /// </summary>
        private MPPCost m_Baseline8Cost;

        /// <summary>
        /// This field contains the task's baseline 8 duration
        /// </summary>
        private MPPDuration m_Baseline8Duration;

        /// <summary>
        /// This field contains the task's baseline 8 finish date
        /// </summary>
        private MPPDate m_Baseline8Finish;

        /// <summary>
        /// This field contains the task's baseline 8 start date
        /// </summary>
        private MPPDate m_Baseline8Start;

        /// <summary>
        /// This field contains the task's baseline 8 work
        /// </summary>
        private MPPWork m_Baseline8Work;

        /// <summary>
        /// This field contains the task's baseline 9 cost
        /// </summary>
        private MPPCost m_Baseline9Cost;

        /// <summary>
        /// This field contains the task's baseline 9 duration
        /// </summary>
        private MPPDuration m_Baseline9Duration;

        /// <summary>
        /// This field contains the task's baseline 9 finish date
        /// </summary>
        private MPPDate m_Baseline9Finish;

        /// <summary>
        /// This field contains the task's baseline 9 start date
        /// </summary>
        private MPPDate m_Baseline9Start;

        /// <summary>
        /// This field contains the task's baseline 9 work
        /// </summary>
        private MPPWork m_Baseline9Work;

        /// <summary>
        /// This field contains the task's baseline 10 cost
        /// </summary>
        private MPPCost m_Baseline10Cost;

        /// <summary>
        /// This field contains the task's baseline 10 duration
        /// </summary>
        private MPPDuration m_Baseline10Duration;

        /// <summary>
        /// This field contains the task's baseline 10 finish date
        /// </summary>
        private MPPDate m_Baseline10Finish;

        /// <summary>
        /// This field contains the task's baseline 10 start date
        /// </summary>
        private MPPDate m_Baseline10Start;

        /// <summary>
        /// This field contains the task's baseline 10 work
        /// </summary>
        private MPPWork m_Baseline10Work;

        /// <summary>
        /// This field contains the task's Budgeted Cost of Work Performed (BCWP)
        /// </summary>
        private MPPCost m_BCWP;

        /// <summary>
        /// This field contains the task's Budgeted Cost of Work Scheduled (BCWS)
        /// </summary>
        private MPPCost m_BCWS;

        //added to support synchronized time phased baseline
        private MPPCost m_BCWS_S;

        /// <summary>
        /// This field contains the task's booking type
        /// </summary>
        private MPPBookingType m_BookingType;

        /// <summary>
        /// This field indicates if the task has been confirmed
        /// </summary>
        private MPPBool m_Confirmed;

        /// <summary>
        /// This field contains the task's constraint date
        /// </summary>
        private MPPDate m_ConstraintDate;

        /// <summary>
        /// This field contains the task's constraint type
        /// </summary>
        private MPPConstraintType m_ConstraintType;

        /// <summary>
        /// This field contains the task's contact
        /// </summary>
        private string m_Contact;

        /// <summary>
        /// This field contains the task's cost
        /// </summary>
        private MPPCost m_Cost;

        /// <summary>
        /// This field contains the task's cost variance
        /// </summary>
        private MPPCost m_CostVariance;

        /// <summary>
        /// This field contains the task's cost 1
        /// </summary>
        private MPPCost m_Cost1;

        /// <summary>
        /// This field contains the task's cost 2
        /// </summary>
        private MPPCost m_Cost2;

        /// <summary>
        /// This field contains the task's cost 3
        /// </summary>
        private MPPCost m_Cost3;

        /// <summary>
        /// This field contains the task's cost 4
        /// </summary>
        private MPPCost m_Cost4;

        /// <summary>
        /// This field contains the task's cost 5
        /// </summary>
        private MPPCost m_Cost5;

        /// <summary>
        /// This field contains the task's cost 6
        /// </summary>
        private MPPCost m_Cost6;

        /// <summary>
        /// This field contains the task's cost 7
        /// </summary>
        private MPPCost m_Cost7;

        /// <summary>
        /// This field contains the task's cost 8
        /// </summary>
        private MPPCost m_Cost8;

        /// <summary>
        /// This field contains the task's cost 9
        /// </summary>
        private MPPCost m_Cost9;

        /// <summary>
        /// This field contains the task's cost 10
        /// </summary>
        private MPPCost m_Cost10;

        /// <summary>
        /// This field contains the task's cost performance index
        /// </summary>
        private MPPNumber m_CPI;

        /// <summary>
        /// This field contains the task's creation date
        /// </summary>
        private MPPDate m_Created;

        /// <summary>
        /// This field contains the task's critical flag
        /// </summary>
        private MPPBool m_Critical;

        /// <summary>
        /// This field contains the task's cost variance
        /// </summary>
        private MPPCost m_CV;

        /// <summary>
        /// This field contains the task's cost variance percent
        /// </summary>
        private MPPPercent m_CVPercent;

        /// <summary>
        /// This field contains the task's Date1
        /// </summary>
        private MPPDate m_Date1;

        /// <summary>
        /// This field contains the task's Date2
        /// </summary>
        private MPPDate m_Date2;

        /// <summary>
        /// This field contains the task's Date3
        /// </summary>
        private MPPDate m_Date3;

        /// <summary>
        /// This field contains the task's Date4
        /// </summary>
        private MPPDate m_Date4;

        /// <summary>
        /// This field contains the task's Date5
        /// </summary>
        private MPPDate m_Date5;

        /// <summary>
        /// This field contains the task's Date6
        /// </summary>
        private MPPDate m_Date6;

        /// <summary>
        /// This field contains the task's Date7
        /// </summary>
        private MPPDate m_Date7;

        /// <summary>
        /// This field contains the task's Date8
        /// </summary>
        private MPPDate m_Date8;

        /// <summary>
        /// This field contains the task's Date9
        /// </summary>
        private MPPDate m_Date9;

        /// <summary>
        /// This field contains the task's Date10
        /// </summary>
        private MPPDate m_Date10;

        /// <summary>
        /// This field contains the task's deadline
        /// </summary>
        private MPPDate m_Deadline;

        /// <summary>
        /// This field contains the task's duration
        /// </summary>
        private MPPDuration m_Duration;

        /// <summary>
        /// This field contains the task's duration variance
        /// </summary>
        private MPPDuration m_DurationVariance;

        /// <summary>
        /// This field contains the task's duration 1
        /// </summary>
        private MPPDuration m_Duration1;

        /// <summary>
        /// This field contains the task's duration 2
        /// </summary>
        private MPPDuration m_Duration2;

        /// <summary>
        /// This field contains the task's duration 3
        /// </summary>
        private MPPDuration m_Duration3;

        /// <summary>
        /// This field contains the task's duration 4
        /// </summary>
        private MPPDuration m_Duration4;

        /// <summary>
        /// This field contains the task's duration 5
        /// </summary>
        private MPPDuration m_Duration5;

        /// <summary>
        /// This field contains the task's duration 6
        /// </summary>
        private MPPDuration m_Duration6;

        /// <summary>
        /// This field contains the task's duration 7
        /// </summary>
        private MPPDuration m_Duration7;

        /// <summary>
        /// This field contains the task's duration 8
        /// </summary>
        private MPPDuration m_Duration8;

        /// <summary>
        /// This field contains the task's duration 9
        /// </summary>
        private MPPDuration m_Duration9;

        /// <summary>
        /// This field contains the task's duration 10
        /// </summary>
        private MPPDuration m_Duration10;

        /// <summary>
        /// This field contains the task's estimate at completion
        /// </summary>
        private MPPCost m_EAC;

        /// <summary>
        /// This field contains the task's early finish date
        /// </summary>
        private MPPDate m_EarlyFinish;

        /// <summary>
        /// This field contains the task's early start date
        /// </summary>
        private MPPDate m_EarlyStart;

        /// <summary>
        /// This field contains the task's Earned Value Method
        /// </summary>
        private MPPEarnedValueMethod m_EarnedValueMethod;

        /// <summary>
        /// This field indicates if the task is effort driven
        /// </summary>
        private MPPBool m_EffortDriven;

        /// <summary>
        /// This field indicates whether the duration of the task is an accurate estimate
        /// </summary>
        private MPPBool m_Estimated;

        /// <summary>
        /// Enterprise custom task fields, numbered from 1. Cost, duration and project cost run to
        /// 10, flags to 20, dates and outline codes to 30, and numbers and text to 40.
        /// </summary>
        private MPPCost m_EnterpriseCost1;
        private MPPCost m_EnterpriseCost2;
        private MPPCost m_EnterpriseCost3;
        private MPPCost m_EnterpriseCost4;
        private MPPCost m_EnterpriseCost5;
        private MPPCost m_EnterpriseCost6;
        private MPPCost m_EnterpriseCost7;
        private MPPCost m_EnterpriseCost8;
        private MPPCost m_EnterpriseCost9;
        private MPPCost m_EnterpriseCost10;
        private MPPDate m_EnterpriseDate1;
        private MPPDate m_EnterpriseDate2;
        private MPPDate m_EnterpriseDate3;
        private MPPDate m_EnterpriseDate4;
        private MPPDate m_EnterpriseDate5;
        private MPPDate m_EnterpriseDate6;
        private MPPDate m_EnterpriseDate7;
        private MPPDate m_EnterpriseDate8;
        private MPPDate m_EnterpriseDate9;
        private MPPDate m_EnterpriseDate10;
        private MPPDate m_EnterpriseDate11;
        private MPPDate m_EnterpriseDate12;
        private MPPDate m_EnterpriseDate13;
        private MPPDate m_EnterpriseDate14;
        private MPPDate m_EnterpriseDate15;
        private MPPDate m_EnterpriseDate16;
        private MPPDate m_EnterpriseDate17;
        private MPPDate m_EnterpriseDate18;
        private MPPDate m_EnterpriseDate19;
        private MPPDate m_EnterpriseDate20;
        private MPPDate m_EnterpriseDate21;
        private MPPDate m_EnterpriseDate22;
        private MPPDate m_EnterpriseDate23;
        private MPPDate m_EnterpriseDate24;
        private MPPDate m_EnterpriseDate25;
        private MPPDate m_EnterpriseDate26;
        private MPPDate m_EnterpriseDate27;
        private MPPDate m_EnterpriseDate28;
        private MPPDate m_EnterpriseDate29;
        private MPPDate m_EnterpriseDate30;
        private MPPDuration m_EnterpriseDuration1;
        private MPPDuration m_EnterpriseDuration2;
        private MPPDuration m_EnterpriseDuration3;
        private MPPDuration m_EnterpriseDuration4;
        private MPPDuration m_EnterpriseDuration5;
        private MPPDuration m_EnterpriseDuration6;
        private MPPDuration m_EnterpriseDuration7;
        private MPPDuration m_EnterpriseDuration8;
        private MPPDuration m_EnterpriseDuration9;
        private MPPDuration m_EnterpriseDuration10;
        private MPPBool m_EnterpriseFlag1;
        private MPPBool m_EnterpriseFlag2;
        private MPPBool m_EnterpriseFlag3;
        private MPPBool m_EnterpriseFlag4;
        private MPPBool m_EnterpriseFlag5;
        private MPPBool m_EnterpriseFlag6;
        private MPPBool m_EnterpriseFlag7;
        private MPPBool m_EnterpriseFlag8;
        private MPPBool m_EnterpriseFlag9;
        private MPPBool m_EnterpriseFlag10;
        private MPPBool m_EnterpriseFlag11;
        private MPPBool m_EnterpriseFlag12;
        private MPPBool m_EnterpriseFlag13;
        private MPPBool m_EnterpriseFlag14;
        private MPPBool m_EnterpriseFlag15;
        private MPPBool m_EnterpriseFlag16;
        private MPPBool m_EnterpriseFlag17;
        private MPPBool m_EnterpriseFlag18;
        private MPPBool m_EnterpriseFlag19;
        private MPPBool m_EnterpriseFlag20;
        private MPPNumber m_EnterpriseNumber1;
        private MPPNumber m_EnterpriseNumber2;
        private MPPNumber m_EnterpriseNumber3;
        private MPPNumber m_EnterpriseNumber4;
        private MPPNumber m_EnterpriseNumber5;
        private MPPNumber m_EnterpriseNumber6;
        private MPPNumber m_EnterpriseNumber7;
        private MPPNumber m_EnterpriseNumber8;
        private MPPNumber m_EnterpriseNumber9;
        private MPPNumber m_EnterpriseNumber10;
        private MPPNumber m_EnterpriseNumber11;
        private MPPNumber m_EnterpriseNumber12;
        private MPPNumber m_EnterpriseNumber13;
        private MPPNumber m_EnterpriseNumber14;
        private MPPNumber m_EnterpriseNumber15;
        private MPPNumber m_EnterpriseNumber16;
        private MPPNumber m_EnterpriseNumber17;
        private MPPNumber m_EnterpriseNumber18;
        private MPPNumber m_EnterpriseNumber19;
        private MPPNumber m_EnterpriseNumber20;
        private MPPNumber m_EnterpriseNumber21;
        private MPPNumber m_EnterpriseNumber22;
        private MPPNumber m_EnterpriseNumber23;
        private MPPNumber m_EnterpriseNumber24;
        private MPPNumber m_EnterpriseNumber25;
        private MPPNumber m_EnterpriseNumber26;
        private MPPNumber m_EnterpriseNumber27;
        private MPPNumber m_EnterpriseNumber28;
        private MPPNumber m_EnterpriseNumber29;
        private MPPNumber m_EnterpriseNumber30;
        private MPPNumber m_EnterpriseNumber31;
        private MPPNumber m_EnterpriseNumber32;
        private MPPNumber m_EnterpriseNumber33;
        private MPPNumber m_EnterpriseNumber34;
        private MPPNumber m_EnterpriseNumber35;
        private MPPNumber m_EnterpriseNumber36;
        private MPPNumber m_EnterpriseNumber37;
        private MPPNumber m_EnterpriseNumber38;
        private MPPNumber m_EnterpriseNumber39;
        private MPPNumber m_EnterpriseNumber40;
        private string m_EnterpriseTaskOutlineCode1;
        private string m_EnterpriseTaskOutlineCode2;
        private string m_EnterpriseTaskOutlineCode3;
        private string m_EnterpriseTaskOutlineCode4;
        private string m_EnterpriseTaskOutlineCode5;
        private string m_EnterpriseTaskOutlineCode6;
        private string m_EnterpriseTaskOutlineCode7;
        private string m_EnterpriseTaskOutlineCode8;
        private string m_EnterpriseTaskOutlineCode9;
        private string m_EnterpriseTaskOutlineCode10;
        private string m_EnterpriseTaskOutlineCode11;
        private string m_EnterpriseTaskOutlineCode12;
        private string m_EnterpriseTaskOutlineCode13;
        private string m_EnterpriseTaskOutlineCode14;
        private string m_EnterpriseTaskOutlineCode15;
        private string m_EnterpriseTaskOutlineCode16;
        private string m_EnterpriseTaskOutlineCode17;
        private string m_EnterpriseTaskOutlineCode18;
        private string m_EnterpriseTaskOutlineCode19;
        private string m_EnterpriseTaskOutlineCode20;
        private string m_EnterpriseTaskOutlineCode21;
        private string m_EnterpriseTaskOutlineCode22;
        private string m_EnterpriseTaskOutlineCode23;
        private string m_EnterpriseTaskOutlineCode24;
        private string m_EnterpriseTaskOutlineCode25;
        private string m_EnterpriseTaskOutlineCode26;
        private string m_EnterpriseTaskOutlineCode27;
        private string m_EnterpriseTaskOutlineCode28;
        private string m_EnterpriseTaskOutlineCode29;
        private string m_EnterpriseTaskOutlineCode30;
        private string m_EnterpriseText1;
        private string m_EnterpriseText2;
        private string m_EnterpriseText3;
        private string m_EnterpriseText4;
        private string m_EnterpriseText5;
        private string m_EnterpriseText6;
        private string m_EnterpriseText7;
        private string m_EnterpriseText8;
        private string m_EnterpriseText9;
        private string m_EnterpriseText10;
        private string m_EnterpriseText11;
        private string m_EnterpriseText12;
        private string m_EnterpriseText13;
        private string m_EnterpriseText14;
        private string m_EnterpriseText15;
        private string m_EnterpriseText16;
        private string m_EnterpriseText17;
        private string m_EnterpriseText18;
        private string m_EnterpriseText19;
        private string m_EnterpriseText20;
        private string m_EnterpriseText21;
        private string m_EnterpriseText22;
        private string m_EnterpriseText23;
        private string m_EnterpriseText24;
        private string m_EnterpriseText25;
        private string m_EnterpriseText26;
        private string m_EnterpriseText27;
        private string m_EnterpriseText28;
        private string m_EnterpriseText29;
        private string m_EnterpriseText30;
        private string m_EnterpriseText31;
        private string m_EnterpriseText32;
        private string m_EnterpriseText33;
        private string m_EnterpriseText34;
        private string m_EnterpriseText35;
        private string m_EnterpriseText36;
        private string m_EnterpriseText37;
        private string m_EnterpriseText38;
        private string m_EnterpriseText39;
        private string m_EnterpriseText40;
        /// <summary>
        /// Project-level enterprise fields, held on each task. Their ranges match the task-level
        /// enterprise fields above.
        /// </summary>
        private MPPCost m_EnterpriseProjectCost1;
        private MPPCost m_EnterpriseProjectCost2;
        private MPPCost m_EnterpriseProjectCost3;
        private MPPCost m_EnterpriseProjectCost4;
        private MPPCost m_EnterpriseProjectCost5;
        private MPPCost m_EnterpriseProjectCost6;
        private MPPCost m_EnterpriseProjectCost7;
        private MPPCost m_EnterpriseProjectCost8;
        private MPPCost m_EnterpriseProjectCost9;
        private MPPCost m_EnterpriseProjectCost10;
        private MPPDate m_EnterpriseProjectDate1;
        private MPPDate m_EnterpriseProjectDate2;
        private MPPDate m_EnterpriseProjectDate3;
        private MPPDate m_EnterpriseProjectDate4;
        private MPPDate m_EnterpriseProjectDate5;
        private MPPDate m_EnterpriseProjectDate6;
        private MPPDate m_EnterpriseProjectDate7;
        private MPPDate m_EnterpriseProjectDate8;
        private MPPDate m_EnterpriseProjectDate9;
        private MPPDate m_EnterpriseProjectDate10;
        private MPPDate m_EnterpriseProjectDate11;
        private MPPDate m_EnterpriseProjectDate12;
        private MPPDate m_EnterpriseProjectDate13;
        private MPPDate m_EnterpriseProjectDate14;
        private MPPDate m_EnterpriseProjectDate15;
        private MPPDate m_EnterpriseProjectDate16;
        private MPPDate m_EnterpriseProjectDate17;
        private MPPDate m_EnterpriseProjectDate18;
        private MPPDate m_EnterpriseProjectDate19;
        private MPPDate m_EnterpriseProjectDate20;
        private MPPDate m_EnterpriseProjectDate21;
        private MPPDate m_EnterpriseProjectDate22;
        private MPPDate m_EnterpriseProjectDate23;
        private MPPDate m_EnterpriseProjectDate24;
        private MPPDate m_EnterpriseProjectDate25;
        private MPPDate m_EnterpriseProjectDate26;
        private MPPDate m_EnterpriseProjectDate27;
        private MPPDate m_EnterpriseProjectDate28;
        private MPPDate m_EnterpriseProjectDate29;
        private MPPDate m_EnterpriseProjectDate30;
        private MPPDuration m_EnterpriseProjectDuration1;
        private MPPDuration m_EnterpriseProjectDuration2;
        private MPPDuration m_EnterpriseProjectDuration3;
        private MPPDuration m_EnterpriseProjectDuration4;
        private MPPDuration m_EnterpriseProjectDuration5;
        private MPPDuration m_EnterpriseProjectDuration6;
        private MPPDuration m_EnterpriseProjectDuration7;
        private MPPDuration m_EnterpriseProjectDuration8;
        private MPPDuration m_EnterpriseProjectDuration9;
        private MPPDuration m_EnterpriseProjectDuration10;
        private MPPBool m_EnterpriseProjectFlag1;
        private MPPBool m_EnterpriseProjectFlag2;
        private MPPBool m_EnterpriseProjectFlag3;
        private MPPBool m_EnterpriseProjectFlag4;
        private MPPBool m_EnterpriseProjectFlag5;
        private MPPBool m_EnterpriseProjectFlag6;
        private MPPBool m_EnterpriseProjectFlag7;
        private MPPBool m_EnterpriseProjectFlag8;
        private MPPBool m_EnterpriseProjectFlag9;
        private MPPBool m_EnterpriseProjectFlag10;
        private MPPBool m_EnterpriseProjectFlag11;
        private MPPBool m_EnterpriseProjectFlag12;
        private MPPBool m_EnterpriseProjectFlag13;
        private MPPBool m_EnterpriseProjectFlag14;
        private MPPBool m_EnterpriseProjectFlag15;
        private MPPBool m_EnterpriseProjectFlag16;
        private MPPBool m_EnterpriseProjectFlag17;
        private MPPBool m_EnterpriseProjectFlag18;
        private MPPBool m_EnterpriseProjectFlag19;
        private MPPBool m_EnterpriseProjectFlag20;
        private MPPNumber m_EnterpriseProjectNumber1;
        private MPPNumber m_EnterpriseProjectNumber2;
        private MPPNumber m_EnterpriseProjectNumber3;
        private MPPNumber m_EnterpriseProjectNumber4;
        private MPPNumber m_EnterpriseProjectNumber5;
        private MPPNumber m_EnterpriseProjectNumber6;
        private MPPNumber m_EnterpriseProjectNumber7;
        private MPPNumber m_EnterpriseProjectNumber8;
        private MPPNumber m_EnterpriseProjectNumber9;
        private MPPNumber m_EnterpriseProjectNumber10;
        private MPPNumber m_EnterpriseProjectNumber11;
        private MPPNumber m_EnterpriseProjectNumber12;
        private MPPNumber m_EnterpriseProjectNumber13;
        private MPPNumber m_EnterpriseProjectNumber14;
        private MPPNumber m_EnterpriseProjectNumber15;
        private MPPNumber m_EnterpriseProjectNumber16;
        private MPPNumber m_EnterpriseProjectNumber17;
        private MPPNumber m_EnterpriseProjectNumber18;
        private MPPNumber m_EnterpriseProjectNumber19;
        private MPPNumber m_EnterpriseProjectNumber20;
        private MPPNumber m_EnterpriseProjectNumber21;
        private MPPNumber m_EnterpriseProjectNumber22;
        private MPPNumber m_EnterpriseProjectNumber23;
        private MPPNumber m_EnterpriseProjectNumber24;
        private MPPNumber m_EnterpriseProjectNumber25;
        private MPPNumber m_EnterpriseProjectNumber26;
        private MPPNumber m_EnterpriseProjectNumber27;
        private MPPNumber m_EnterpriseProjectNumber28;
        private MPPNumber m_EnterpriseProjectNumber29;
        private MPPNumber m_EnterpriseProjectNumber30;
        private MPPNumber m_EnterpriseProjectNumber31;
        private MPPNumber m_EnterpriseProjectNumber32;
        private MPPNumber m_EnterpriseProjectNumber33;
        private MPPNumber m_EnterpriseProjectNumber34;
        private MPPNumber m_EnterpriseProjectNumber35;
        private MPPNumber m_EnterpriseProjectNumber36;
        private MPPNumber m_EnterpriseProjectNumber37;
        private MPPNumber m_EnterpriseProjectNumber38;
        private MPPNumber m_EnterpriseProjectNumber39;
        private MPPNumber m_EnterpriseProjectNumber40;
        private string m_EnterpriseProjectOutlineCode1;
        private string m_EnterpriseProjectOutlineCode2;
        private string m_EnterpriseProjectOutlineCode3;
        private string m_EnterpriseProjectOutlineCode4;
        private string m_EnterpriseProjectOutlineCode5;
        private string m_EnterpriseProjectOutlineCode6;
        private string m_EnterpriseProjectOutlineCode7;
        private string m_EnterpriseProjectOutlineCode8;
        private string m_EnterpriseProjectOutlineCode9;
        private string m_EnterpriseProjectOutlineCode10;
        private string m_EnterpriseProjectOutlineCode11;
        private string m_EnterpriseProjectOutlineCode12;
        private string m_EnterpriseProjectOutlineCode13;
        private string m_EnterpriseProjectOutlineCode14;
        private string m_EnterpriseProjectOutlineCode15;
        private string m_EnterpriseProjectOutlineCode16;
        private string m_EnterpriseProjectOutlineCode17;
        private string m_EnterpriseProjectOutlineCode18;
        private string m_EnterpriseProjectOutlineCode19;
        private string m_EnterpriseProjectOutlineCode20;
        private string m_EnterpriseProjectOutlineCode21;
        private string m_EnterpriseProjectOutlineCode22;
        private string m_EnterpriseProjectOutlineCode23;
        private string m_EnterpriseProjectOutlineCode24;
        private string m_EnterpriseProjectOutlineCode25;
        private string m_EnterpriseProjectOutlineCode26;
        private string m_EnterpriseProjectOutlineCode27;
        private string m_EnterpriseProjectOutlineCode28;
        private string m_EnterpriseProjectOutlineCode29;
        private string m_EnterpriseProjectOutlineCode30;
        private string m_EnterpriseProjectText1;
        private string m_EnterpriseProjectText2;
        private string m_EnterpriseProjectText3;
        private string m_EnterpriseProjectText4;
        private string m_EnterpriseProjectText5;
        private string m_EnterpriseProjectText6;
        private string m_EnterpriseProjectText7;
        private string m_EnterpriseProjectText8;
        private string m_EnterpriseProjectText9;
        private string m_EnterpriseProjectText10;
        private string m_EnterpriseProjectText11;
        private string m_EnterpriseProjectText12;
        private string m_EnterpriseProjectText13;
        private string m_EnterpriseProjectText14;
        private string m_EnterpriseProjectText15;
        private string m_EnterpriseProjectText16;
        private string m_EnterpriseProjectText17;
        private string m_EnterpriseProjectText18;
        private string m_EnterpriseProjectText19;
        private string m_EnterpriseProjectText20;
        private string m_EnterpriseProjectText21;
        private string m_EnterpriseProjectText22;
        private string m_EnterpriseProjectText23;
        private string m_EnterpriseProjectText24;
        private string m_EnterpriseProjectText25;
        private string m_EnterpriseProjectText26;
        private string m_EnterpriseProjectText27;
        private string m_EnterpriseProjectText28;
        private string m_EnterpriseProjectText29;
        private string m_EnterpriseProjectText30;
        private string m_EnterpriseProjectText31;
        private string m_EnterpriseProjectText32;
        private string m_EnterpriseProjectText33;
        private string m_EnterpriseProjectText34;
        private string m_EnterpriseProjectText35;
        private string m_EnterpriseProjectText36;
        private string m_EnterpriseProjectText37;
        private string m_EnterpriseProjectText38;
        private string m_EnterpriseProjectText39;
        private string m_EnterpriseProjectText40;
        /// <summary>
        /// Enterprise resource outline codes. These run from 1 to 29.
        /// </summary>
        private string m_EnterpriseResourceOutlineCode1;
        private string m_EnterpriseResourceOutlineCode2;
        private string m_EnterpriseResourceOutlineCode3;
        private string m_EnterpriseResourceOutlineCode4;
        private string m_EnterpriseResourceOutlineCode5;
        private string m_EnterpriseResourceOutlineCode6;
        private string m_EnterpriseResourceOutlineCode7;
        private string m_EnterpriseResourceOutlineCode8;
        private string m_EnterpriseResourceOutlineCode9;
        private string m_EnterpriseResourceOutlineCode10;
        private string m_EnterpriseResourceOutlineCode11;
        private string m_EnterpriseResourceOutlineCode12;
        private string m_EnterpriseResourceOutlineCode13;
        private string m_EnterpriseResourceOutlineCode14;
        private string m_EnterpriseResourceOutlineCode15;
        private string m_EnterpriseResourceOutlineCode16;
        private string m_EnterpriseResourceOutlineCode17;
        private string m_EnterpriseResourceOutlineCode18;
        private string m_EnterpriseResourceOutlineCode19;
        private string m_EnterpriseResourceOutlineCode20;
        private string m_EnterpriseResourceOutlineCode21;
        private string m_EnterpriseResourceOutlineCode22;
        private string m_EnterpriseResourceOutlineCode23;
        private string m_EnterpriseResourceOutlineCode24;
        private string m_EnterpriseResourceOutlineCode25;
        private string m_EnterpriseResourceOutlineCode26;
        private string m_EnterpriseResourceOutlineCode27;
        private string m_EnterpriseResourceOutlineCode28;
        private string m_EnterpriseResourceOutlineCode29;
        /// <summary>
        /// Enterprise resource multi-value fields, held as object so any value type fits. Readers
        /// must check the runtime type before casting. These run only from 20 to 29.
        /// </summary>
        private object m_EnterpriseResourceMultiValue20;
        private object m_EnterpriseResourceMultiValue21;
        private object m_EnterpriseResourceMultiValue22;
        private object m_EnterpriseResourceMultiValue23;
        private object m_EnterpriseResourceMultiValue24;
        private object m_EnterpriseResourceMultiValue25;
        private object m_EnterpriseResourceMultiValue26;
        private object m_EnterpriseResourceMultiValue27;
        private object m_EnterpriseResourceMultiValue28;
        private object m_EnterpriseResourceMultiValue29;

        /// <summary>
        /// True if this is an external task
        /// </summary>
        private MPPBool m_ExternalTask;

        /// <summary>
        /// This field indicates whether or not the external
        /// predecessor is an external task
        /// </summary>
        private MPPBool m_ExternalPredecessor;

        /// <summary>
        /// This field contains the path to the project file in which
        /// this external task resides.
        /// </summary>
        private string m_ExternalProjectPath;

        /// <summary>
        /// This field indicates whether or not the external
        /// successor is an external task
        /// </summary>
        private MPPBool m_ExternalSuccessor;

        /// <summary>
        /// This field is the ID by which the external task is known
        /// in its parent project file.
        /// </summary>
        private int m_ExternalTask_ID;
        /// <summary>
        /// External task UniqueID, held beside m_ExternalTask_ID. The ID can change when tasks are
        /// renumbered, so match on this value when the task must be found again in its own file.
        /// </summary>
        private int m_ExternalTask_UID;
        /// <summary>
        /// This field is the ID by which the external project is known
        /// in its parent project file.
        /// </summary>
        private int m_ExternalProject_ID;

        /// <summary>
        /// This field contains the task's finish date
        /// </summary>
        private MPPDate m_Finish;

        /// <summary>
        /// This field contains the task's finish slack duration
        /// </summary>
        private MPPDuration m_FinishSlack;

        /// <summary>
        /// This field contains the task's finish variance
        /// </summary>
        private MPPDurationVariance m_FinishVariance;

        /// <summary>
        /// This field contains the task's Finish1
        /// </summary>
        private MPPDate m_Finish1;

        /// <summary>
        /// This field contains the task's Finish2
        /// </summary>
        private MPPDate m_Finish2;

        /// <summary>
        /// This field contains the task's Finish3
        /// </summary>
        private MPPDate m_Finish3;

        /// <summary>
        /// This field contains the task's Finish4
        /// </summary>
        private MPPDate m_Finish4;

        /// <summary>
        /// This field contains the task's Finish5
        /// </summary>
        private MPPDate m_Finish5;

        /// <summary>
        /// This field contains the task's Finish6
        /// </summary>
        private MPPDate m_Finish6;

        /// <summary>
        /// This field contains the task's Finish7
        /// </summary>
        private MPPDate m_Finish7;

        /// <summary>
        /// This field contains the task's Finish8
        /// </summary>
        private MPPDate m_Finish8;

        /// <summary>
        /// This field contains the task's Finish9
        /// </summary>
        private MPPDate m_Finish9;

        /// <summary>
        /// This field contains the task's Finish10
        /// </summary>
        private MPPDate m_Finish10;

        /// <summary>
        /// This field contains the task's fixed cost
        /// </summary>
        private MPPCost m_FixedCost;

        /// <summary>
        /// This field contains the task's fixed cost accrual value.
        /// </summary>
        private MPPAccrueType m_FixedCostAccrual;

        /// <summary>
        /// This field contains the task's Flag1
        /// </summary>
        private MPPBool m_Flag1;

        /// <summary>
        /// This field contains the task's Flag2
        /// </summary>
        private MPPBool m_Flag2;

        /// <summary>
        /// This field contains the task's Flag3
        /// </summary>
        private MPPBool m_Flag3;

        /// <summary>
        /// This field contains the task's Flag4
        /// </summary>
        private MPPBool m_Flag4;

        /// <summary>
        /// This field contains the task's Flag5
        /// </summary>
        private MPPBool m_Flag5;

        /// <summary>
        /// This field contains the task's Flag6
        /// </summary>
        private MPPBool m_Flag6;

        /// <summary>
        /// This field contains the task's Flag7
        /// </summary>
        private MPPBool m_Flag7;

        /// <summary>
        /// This field contains the task's Flag8
        /// </summary>
        private MPPBool m_Flag8;

        /// <summary>
        /// This field contains the task's Flag9
        /// </summary>
        private MPPBool m_Flag9;

        /// <summary>
        /// This field contains the task's Flag10
        /// </summary>
        private MPPBool m_Flag10;

        /// <summary>
        /// This field contains the task's Flag11
        /// </summary>
        private MPPBool m_Flag11;

        /// <summary>
        /// This field contains the task's Flag12
        /// </summary>
        private MPPBool m_Flag12;

        /// <summary>
        /// This field contains the task's Flag13
        /// </summary>
        private MPPBool m_Flag13;

        /// <summary>
        /// This field contains the task's Flag14
        /// </summary>
        private MPPBool m_Flag14;

        /// <summary>
        /// This field contains the task's Flag15
        /// </summary>
        private MPPBool m_Flag15;

        /// <summary>
        /// This field contains the task's Flag16
        /// </summary>
        private MPPBool m_Flag16;

        /// <summary>
        /// This field contains the task's Flag17
        /// </summary>
        private MPPBool m_Flag17;

        /// <summary>
        /// This field contains the task's Flag18
        /// </summary>
        private MPPBool m_Flag18;

        /// <summary>
        /// This field contains the task's Flag19
        /// </summary>
        private MPPBool m_Flag19;

        /// <summary>
        /// This field contains the task's Flag20
        /// </summary>
        private MPPBool m_Flag20;

        /// <summary>
        /// This field contains the task's free slack
        /// </summary>
        private MPPDuration m_FreeSlack;

        /// <summary>
        /// This field displays the tasks grouping attribute
        /// Group by Summary
        /// </summary>
        private MPPBool m_GroupBySummary;

        /// <summary>
        /// This field indicates if we should hide the bar
        /// </summary>
        private MPPBool m_HideBar;

        /// <summary>
        /// This field contains the task's hyperlink
        /// </summary>
        private string m_Hyperlink;

        /// <summary>
        /// This field contains the task's hyperlink address
        /// </summary>
        private string m_HyperlinkAddress;

        /// <summary>
        /// This field contains the task's hyperlink HREF
        /// </summary>
        private string m_HyperlinkHref;

        /// <summary>
        /// This field contains the task's sub address
        /// </summary>
        private string m_HyperlinkSubAddress;

        /// <summary>
        /// This field contains the task's ID
        /// </summary>
        private int m_ID;

        /// <summary>
        /// This field contains the Ignore Resource Calendar Flag
        /// </summary>
        private MPPBool m_IgnoreResourceCalendar;

        /// <summary>
        /// This field contains the tasks late finish date
        /// </summary>
        private MPPDate m_LateFinish;

        /// <summary>
        /// This field contains the tasks late start date
        /// </summary>
        private MPPDate m_LateStart;

        /// <summary>
        /// Indicates if this task has assignment rows that can be
        /// leveled. Set to false for ActiveDirectory Resource name
        /// rows.
        /// </summary>
        private MPPBool m_LevelAssignments;

        /// <summary>
        /// Indicates if the assignments on this task can have their
        /// durations adjusted.
        /// </summary>
        private MPPBool m_LevelingCanSplit;

        /// <summary>
        /// This field contains the tasks leveling delay
        /// </summary>
        private MPPDuration m_LevelingDelay;

        /// <summary>
        /// This field contains the tasks Linked Fields
        /// </summary>
        private MPPBool m_LinkedFields;

        /// <summary>
        /// This field contains the tasks marked flag
        /// </summary>
        private MPPBool m_Marked;

        /// <summary>
        /// This field contains the tasks Milestone flag
        /// </summary>
        private MPPBool m_Milestone;

        /// <summary>
        /// This field contains the tasks name
        /// </summary>
        private string m_Name;

        /// <summary>
        /// This field contains the task's notes object
        /// </summary>
        private string m_Notes;

        /// <summary>
        /// This field contains the tasks Number1
        /// </summary>
        private MPPNumber m_Number1;

        /// <summary>
        /// This field contains the tasks Number2
        /// </summary>
        private MPPNumber m_Number2;

        /// <summary>
        /// This field contains the tasks Number3
        /// </summary>
        private MPPNumber m_Number3;

        /// <summary>
        /// This field contains the tasks Number4
        /// </summary>
        private MPPNumber m_Number4;

        /// <summary>
        /// This field contains the tasks Number5
        /// </summary>
        private MPPNumber m_Number5;

        /// <summary>
        /// This field contains the tasks Number6
        /// </summary>
        private MPPNumber m_Number6;

        /// <summary>
        /// This field contains the tasks Number7
        /// </summary>
        private MPPNumber m_Number7;

        /// <summary>
        /// This field contains the tasks Number8
        /// </summary>
        private MPPNumber m_Number8;

        /// <summary>
        /// This field contains the tasks Number9
        /// </summary>
        private MPPNumber m_Number9;

        /// <summary>
        /// This field contains the tasks Number10
        /// </summary>
        private MPPNumber m_Number10;

        /// <summary>
        /// This field contains the tasks Number11
        /// </summary>
        private MPPNumber m_Number11;

        /// <summary>
        /// This field contains the tasks Number12
        /// </summary>
        private MPPNumber m_Number12;

        /// <summary>
        /// This field contains the tasks Number13
        /// </summary>
        private MPPNumber m_Number13;

        /// <summary>
        /// This field contains the tasks Number14
        /// </summary>
        private MPPNumber m_Number14;

        /// <summary>
        /// This field contains the tasks Number15
        /// </summary>
        private MPPNumber m_Number15;

        /// <summary>
        /// This field contains the tasks Number16
        /// </summary>
        private MPPNumber m_Number16;

        /// <summary>
        /// This field contains the tasks Number17
        /// </summary>
        private MPPNumber m_Number17;

        /// <summary>
        /// This field contains the tasks Number18
        /// </summary>
        private MPPNumber m_Number18;

        /// <summary>
        /// This field contains the tasks Number19
        /// </summary>
        private MPPNumber m_Number19;

        /// <summary>
        /// This field contains the tasks Number20
        /// </summary>
        private MPPNumber m_Number20;

        /// <summary>
        /// This field indicates if the task contains OLE objects
        /// </summary>
        private int m_Objects;

        /// <summary>
        /// This field contains the tasks outline code 1
        /// </summary>
        private string m_OutlineCode1;

        /// <summary>
        /// This field contains the tasks outline code 2
        /// </summary>
        private string m_OutlineCode2;

        /// <summary>
        /// This field contains the tasks outline code 3
        /// </summary>
        private string m_OutlineCode3;

        /// <summary>
        /// This field contains the tasks outline code 4
        /// </summary>
        private string m_OutlineCode4;

        /// <summary>
        /// This field contains the tasks outline code 5
        /// </summary>
        private string m_OutlineCode5;

        /// <summary>
        /// This field contains the tasks outline code 6
        /// </summary>
        private string m_OutlineCode6;

        /// <summary>
        /// This field contains the tasks outline code 7
        /// </summary>
        private string m_OutlineCode7;

        /// <summary>
        /// This field contains the tasks outline code 8
        /// </summary>
        private string m_OutlineCode8;

        /// <summary>
        /// This field contains the tasks outline code 9
        /// </summary>
        private string m_OutlineCode9;

        /// <summary>
        /// This field contains the tasks outline code 10
        /// </summary>
        private string m_OutlineCode10;

        /// <summary>
        /// This field contains the tasks outline level
        /// </summary>
        private int m_OutlineLevel;
        /// <summary>
        /// Public flag tied to m_HyperlinkHref. Nothing in this file resets it when that href
        /// changes, so code that sets the href must also update this flag.
        /// </summary>
        public bool isHyperlinkHrefDangerous;

        /// <summary>
        /// Outline level kept beside m_OutlineLevel, so the level can be compared or restored after
        /// m_OutlineLevel changes.
        /// </summary>
        private int m_OutlineLevelOriginal;

        /// <summary>
        /// Maximum outline level. Only used fore "Reconcile Structural Mismatch"
        /// </summary>
        private int m_OutlineLevelMax;

        /// <summary>
        /// This field contains the tasks outline number
        /// </summary>
        private string m_OutlineNumber;

        /// <summary>
        /// This field indicates if the task has been over-allocated
        /// </summary>
        private MPPBool m_Overallocated;

        /// <summary>
        /// This field contains the tasks overtime cost
        /// </summary>
        private MPPCost m_OvertimeCost;

        /// <summary>
        /// This field contains the tasks overtime work
        /// </summary>
        private MPPWork m_OvertimeWork;
        /// <summary>
        /// Text forms of duration, start and finish, kept beside the typed MPPDuration and MPPDate
        /// fields. For manually scheduled tasks the entry may not parse as a duration or date, so
        /// it is held as text.
        /// </summary>
        private string m_ManualDurationText;
        private string m_ManualStartText;
        private string m_ManualFinishText;

        /// <summary>
        /// Public repaint flag that defaults to false. Whoever sets it is responsible for clearing
        /// it.
        /// </summary>
        public bool BarRefresh;

        /// <summary>
        /// This field contains the tasks physical percent
        /// </summary>
        private MPPPercent m_PhysicalPercentComplete;

        /// <summary>
        /// This field contains the task's predecessors
        /// </summary>
        private MPPRelationList m_Predecessors;

        /// <summary>
        /// This field contains the tasks preleveled finish date
        /// </summary>
        private MPPDate m_PreleveledFinish;

        /// <summary>
        /// This field contains the tasks preleveled start date
        /// </summary>
        private MPPDate m_PreleveledStart;

        /// <summary>
        /// This field contains the tasks priority
        /// </summary>
        private int m_Priority;

        /// <summary>
        /// This field contains the tasks Project
        /// </summary>
        private string m_Project;

        /// <summary>
        /// This field shows whether a task is recurring
        /// </summary>
        private MPPBool m_Recurring;

        /// <summary>
        /// This field contains the tasks regular work values
        /// </summary>
        private MPPWork m_RegularWork;

        /// <summary>
        /// This field contains the tasks remaining cost
        /// </summary>
        private MPPCost m_RemainingCost;

        /// <summary>
        /// This field contains the tasks remaining duration
        /// </summary>
        private MPPDuration m_RemainingDuration;

        /// <summary>
        /// This field contains the tasks remaining overtime cost
        /// </summary>
        private MPPCost m_RemainingOvertimeCost;

        /// <summary>
        /// This field contains the tasks remaining overtime work
        /// </summary>
        private MPPWork m_RemainingOvertimeWork;

        /// <summary>
        /// This field contains the tasks remaining work
        /// </summary>
        private MPPWork m_RemainingWork;

        /// <summary>
        /// This field contains the tasks resource groups
        /// </summary>
        private MPPTextList m_ResourceGroup;

        /// <summary>
        /// This field contains the resource initials
        /// </summary>
        private MPPTextList m_ResourceInitials;

        /// <summary>
        /// This field contains the resources for the task
        /// </summary>
        private MPPTextList m_ResourceNames;

        /// <summary>
        /// This field contains the resource phonetics
        /// </summary>
        private MPPTextList m_ResourcePhonetics;

        /// <summary>
        /// This field indicates if the tasks response is pending
        /// </summary>
        private MPPBool m_ResponsePending;

        /// <summary>
        /// This field contains the tasks resume date
        /// </summary>
        private MPPDate m_Resume;

        /// <summary>
        /// This field contains the tasks rollup flag
        /// </summary>
        private MPPBool m_Rollup;

        /// <summary>
        /// This field contains the tasks scheduled duration
        /// </summary>
        private MPPDuration m_ScheduledDuration;

        /// <summary>
        /// This field contains the tasks scheduled finish date
        /// </summary>
        private MPPDate m_ScheduledFinish;

        /// <summary>
        /// This field contains the tasks scheduled start date
        /// </summary>
        private MPPDate m_ScheduledStart;

        /// <summary>
        /// This field contains the tasks schedule performance index
        /// </summary>
        private MPPNumber m_SPI;

        /// <summary>
        /// This field contains the tasks to complete performance index
        /// </summary>
        private MPPNumber m_TCPI;

        /// <summary>
        /// This field identifies the tasks standard
        /// </summary>
        private int m_Standard;

        /// <summary>
        /// This field contains the tasks start date
        /// </summary>
        private MPPDate m_Start;

        /// <summary>
        /// This field contains the tasks start slack
        /// </summary>
        private MPPDuration m_StartSlack;

        /// <summary>
        /// This field contains the tasks start variance duration
        /// </summary>
        private MPPDurationVariance m_StartVariance;

        /// <summary>
        /// This field contains the task's Start1 date
        /// </summary>
        private MPPDate m_Start1;

        /// <summary>
        /// This field contains the task's Start2 date
        /// </summary>
        private MPPDate m_Start2;

        /// <summary>
        /// This field contains the task's Start3 date
        /// </summary>
        private MPPDate m_Start3;

        /// <summary>
        /// This field contains the task's Start4 date
        /// </summary>
        private MPPDate m_Start4;

        /// <summary>
        /// This field contains the task's Start5 date
        /// </summary>
        private MPPDate m_Start5;

        /// <summary>
        /// This field contains the task's Start6 date
        /// </summary>
        private MPPDate m_Start6;

        /// <summary>
        /// This field contains the task's Start7 date
        /// </summary>
        private MPPDate m_Start7;

        /// <summary>
        /// This field contains the task's Start8 date
        /// </summary>
        private MPPDate m_Start8;

        /// <summary>
        /// This field contains the task's Start9 date
        /// </summary>
        private MPPDate m_Start9;

        /// <summary>
        /// This field contains the task's Start10 date
        /// </summary>
        private MPPDate m_Start10;

        /// <summary>
        /// This field contains the tasks status
        /// </summary>
        private MPPStatus m_Status;

        /// <summary>
        /// This field contains the tasks stop date
        /// </summary>
        private MPPDate m_Stop;

        /// <summary>
        /// This field contains the task's subproject file
        /// </summary>
        private string m_SubprojectFile;

        /// <summary>
        /// This field contains the task's "Subproject is Read-Only" flag
        /// </summary>
        private MPPBool m_SubprojectReadonly;

        /// <summary>
        /// This field contains the task's successors
        /// </summary>
        private MPPRelationList m_Successors;

        /// <summary>
        /// This field contains the tasks summary
        /// </summary>
        private MPPBool m_Summary;

        /// <summary>
        /// This field contains the tasks schedule variance
        /// </summary>
        private MPPCost m_SV;

        /// <summary>
        /// This field contains the tasks schedule variance percent
        /// </summary>
        private MPPPercent m_SVPercent;

        /// <summary>
        /// This field contains a reference to the calendar for this task
        /// </summary>
        /// <remarks>
        /// The task calendar is optional, and is only present if a
        /// calendar has been assigned to the task directly. Resource
        /// calendars do not populate this field.
        /// </remarks>
        private MPXCalendar m_TaskCalendar;

        /// <summary>
        /// This field contains the tasks Task Mode
        /// </summary>
        private MPPTaskMode m_TaskMode;

        /// <summary>
        /// This field indicates if the task's team status is pending
        /// </summary>
        private MPPBool m_TeamStatusPending;

        /// <summary>
        /// This field contains the tasks text1
        /// </summary>
        private string m_Text1;

        /// <summary>
        /// This field contains the tasks text2
        /// </summary>
        private string m_Text2;

        /// <summary>
        /// This field contains the tasks text3
        /// </summary>
        private string m_Text3;

        /// <summary>
        /// This field contains the tasks text4
        /// </summary>
        private string m_Text4;

        /// <summary>
        /// This field contains the tasks text5
        /// </summary>
        private string m_Text5;

        /// <summary>
        /// This field contains the tasks text6
        /// </summary>
        private string m_Text6;

        /// <summary>
        /// This field contains the tasks text7
        /// </summary>
        private string m_Text7;

        /// <summary>
        /// This field contains the tasks text8
        /// </summary>
        private string m_Text8;

        /// <summary>
        /// This field contains the tasks text9
        /// </summary>
        private string m_Text9;

        /// <summary>
        /// This field contains the tasks text10
        /// </summary>
        private string m_Text10;

        /// <summary>
        /// This field contains the tasks text11
        /// </summary>
        private string m_Text11;

        /// <summary>
        /// This field contains the tasks text12
        /// </summary>
        private string m_Text12;

        /// <summary>
        /// This field contains the tasks text13
        /// </summary>
        private string m_Text13;

        /// <summary>
        /// This field contains the tasks text14
        /// </summary>
        private string m_Text14;

        /// <summary>
        /// This field contains the tasks text15
        /// </summary>
        private string m_Text15;

        /// <summary>
        /// This field contains the tasks text16
        /// </summary>
        private string m_Text16;

        /// <summary>
        /// This field contains the tasks text17
        /// </summary>
        private string m_Text17;

        /// <summary>
        /// This field contains the tasks text18
        /// </summary>
        private string m_Text18;

        /// <summary>
        /// This field contains the tasks text19
        /// </summary>
        private string m_Text19;

        /// <summary>
        /// This field contains the tasks text20
        /// </summary>
        private string m_Text20;

        /// <summary>
        /// This field contains the tasks text21
        /// </summary>
        private string m_Text21;

        /// <summary>
        /// This field contains the tasks text22
        /// </summary>
        private string m_Text22;

        /// <summary>
        /// This field contains the tasks text23
        /// </summary>
        private string m_Text23;

        /// <summary>
        /// This field contains the tasks text24
        /// </summary>
        private string m_Text24;

        /// <summary>
        /// This field contains the tasks text25
        /// </summary>
        private string m_Text25;

        /// <summary>
        /// This field contains the tasks text26
        /// </summary>
        private string m_Text26;

        /// <summary>
        /// This field contains the tasks text27
        /// </summary>
        private string m_Text27;

        /// <summary>
        /// This field contains the tasks text28
        /// </summary>
        private string m_Text28;

        /// <summary>
        /// This field contains the tasks text29
        /// </summary>
        private string m_Text29;

        /// <summary>
        /// This field contains the tasks text30
        /// </summary>
        private string m_Text30;

        /// <summary>
        /// This field contains the tasks total slack
        /// </summary>
        private MPPDuration m_TotalSlack;

        /// <summary>
        /// This field contains the task's type
        /// </summary>
        private MPPTaskType m_Type;

        /// <summary>
        /// This field contains the task's predecessors
        /// </summary>
        private MPPRelationList m_UndoPredecessors;

        /// <summary>
        /// This field contains the task's successors
        /// </summary>
        private MPPRelationList m_UndoSuccessors;

        /// <summary>
        /// This field contains the tasks Unique ID
        /// </summary>
        private int m_UniqueID;

        /// <summary>
        /// This field contains the task's predecessors
        /// </summary>
        private MPPRelationList m_UniqueIDPredecessors;

        /// <summary>
        /// This field contains the task's successors
        /// </summary>
        private MPPRelationList m_UniqueIDSuccessors;

        /// <summary>
        /// This field indicates that an update is necessary.
        /// </summary>
        private MPPBool m_UpdateNeeded;

        /// <summary>
        /// This field contains the task's variance at completion
        /// </summary>
        private MPPCost m_VAC;

        /// <summary>
        /// This field contains the task's predecessors as WBS values
        /// </summary>
        private MPPRelationList m_WBSPredecessors;

        /// <summary>
        /// This field contains the task's successors as WBS values
        /// </summary>
        private MPPRelationList m_WBSSuccessors;

        /// <summary>
        /// This field contains the task's work
        /// </summary>
        private MPPWork m_Work;

        /// <summary>
        /// This field contains the task's work variance
        /// </summary>
        private MPPWork m_WorkVariance;

        /// <summary>
        /// Raw byte forms of outline codes 1 to 10, kept beside the string fields m_OutlineCode1 to
        /// m_OutlineCode10. They are internal, so other code in the assembly can set them directly.
        /// They are as read; a save writes each code from its string (GetVarValues).
        /// </summary>
        internal byte[] OutlineCode1Value;
        internal byte[] OutlineCode2Value;
        internal byte[] OutlineCode3Value;
        internal byte[] OutlineCode4Value;
        internal byte[] OutlineCode5Value;
        internal byte[] OutlineCode6Value;
        internal byte[] OutlineCode7Value;
        internal byte[] OutlineCode8Value;
        internal byte[] OutlineCode9Value;
        internal byte[] OutlineCode10Value;

        #endregion Public Task Fields

        #region Public Task Properties

        #region Agile Task Properties
        /// <summary>
        /// Board and sprint placement for the agile views. Each ordering id is a double, so an item
        /// can be given a value between two neighbours without renumbering the rest.
        /// </summary>
        private MPPBool m_Agile;
        /// <summary>
        /// A reference to a board column object, not a copy of its values. Changes made through the
        /// column are seen by every task that points at it.
        /// </summary>
        private ValdeTra.src.mpp.Agile.BoardColumn m_BoardStatus;
        private double m_BoardStatusColumnOrderingId;
        /// <summary>
        /// Holds the next ordering id to hand out in the board status column. It is stored apart
        /// from m_BoardStatusColumnOrderingId, so giving this task a new id does not move this
        /// value forward.
        /// </summary>
        private double m_NextAvailableBoardStatusColumnOrderingId;
        /// <summary>
        /// A reference to the sprint this task is placed in. It is null unless a sprint has been
        /// assigned.
        /// </summary>
        private ValdeTra.src.mpp.Agile.Sprint m_Sprint;
        private double m_SprintColumnOrderingId;
        /// <summary>
        /// Same role for the sprint column as the board status counter above, kept apart from
        /// m_SprintColumnOrderingId.
        /// </summary>
        private double m_NextAvailableSprintColumnOrderingId;
        #endregion

        #endregion Public Task Properties

        #region Internal Task Fields

        /// <summary>
        /// A public sorted list that any caller can replace or change. Code that reads it must
        /// allow for null.
        /// </summary>
        public ValdeTra.Support.Collections.SortedList ECF;

        /// <summary>
        /// This hashtable holds references to the styles which apply to
        /// this task where necessary
        /// </summary>
        private ValdeTra.Support.Collections.Hashtable m_styles;

        /// <summary>
        /// This field contains a reference to the parent task
        /// </summary>
        private Task m_parent;

        /// <summary>
        /// This field contains a reference
        /// to the  parent file
        /// </summary>
        internal MPPFile m_parentfile;

        /// <summary>
        /// This field contains a reference to the first child task
        /// </summary>
        private List<Task> m_children;

        /// <summary>
        /// This field contains a reference to the task assignment rows
        /// </summary>
        private ValdeTra.Support.Collections.ArrayList m_assignments;

        /// <summary>
        /// This field contains the height of the task - used for creating empty files
        /// </summary>
        private int m_height;

        /// <summary>
        /// This field contains a list of splits in progress
        /// </summary>
        private ValdeTra.Support.Collections.ArrayList m_Splits;

        /// <summary>
        /// Public grouping setting. It is separate from m_GroupBySummary, and setting one does not
        /// change the other.
        /// </summary>
        public Group.GroupBy GroupStyle;

        /// <summary>
        /// If the 'ProjectTask' flag is set then this next field is the
        /// UniqueID of the task as it appears in the project file pointed
        /// to by the 'externalproject' field.
        /// </summary>
        public Task ProjectTask;

        /// <summary>
        /// This field contains the task's baseline splits
        /// </summary>
        private ValdeTra.Support.Collections.ArrayList m_BaselineSplits;

        /// <summary>
        /// A public table of styles kept beside the private m_styles table, so that earlier styles
        /// can be read after new ones are set. Nothing in this file copies between the two tables.
        /// </summary>
        public ValdeTra.Support.Collections.Hashtable OldStyles;

        /// <summary>
        /// This field contains a list of tasks which are going to be
        /// rolled up to this parent task
        /// </summary>
        private List<Task> m_RollupTasks;

        /// <summary>
        /// This field holds the list is 'Time Phased Data' objects
        /// for this task
        /// </summary>
        private TaskTPDCollection m_TPDList;

        /// <summary>
        /// This field holds the list is 'Time Phased Data' objects
        /// for this task
        /// </summary>
        private TaskTPDCollection m_Baseline_TPDList;

        /// <summary>
        /// This field is used to link local recurring task definitions to
        /// MPP recurring task definitions
        /// </summary>
        private RecurringTask m_recurring;

        /// <summary>
        /// This field is used to tell the difference between tasks with null
        /// values and tasks with all-zero string values. MSP stores this in
        /// a different manner.
        /// </summary>
        private bool m_isnull;

        /// <summary>
        /// This field is used to store the visibleid of the task for the
        /// Outline Gantt Frame component
        /// </summary>
        private int m_visibleid;

        /// <summary>
        /// This field is used to store a Linked Color
        /// </summary>
        private System.Collections.Generic.Dictionary<string, MPPColor> m_LinkColor;

        /// <summary>
        /// This field is used to store a Linked Row
        /// </summary>
        private ValdeTra.Support.Collections.Hashtable m_LinkRow;

        /// <summary>
        /// This field is used to store ECF pairs that have been
        /// highlighted in this task.
        /// </summary>
        private ValdeTra.Support.Collections.ArrayList m_Highlighted;

        /// <summary>
        /// This field is used to store cross item pairs that have been added
        /// to this project.
        /// </summary>
        private ValdeTra.Support.Collections.Hashtable m_ParentItem;

        /// <summary>
        /// This field is used to hold the "SubProjectTasks  UnqiueID
        /// </summary>
        private int m_MasterTaskUniqueId;

        /// <summary>
        /// This field is a work flag used in the subproject and multiple projects
        /// work.  It is used to indicate that the mapping of the subproject to the
        /// master project should be recalculated.
        /// </summary>
        private bool m_ShouldRefreshSubproject;

        /// <summary>
        /// This field is contains the task notes to be used with a task with
        /// no file context.
        /// </summary>
        private string m_notestext;

        /// <summary>
        /// Flag used to co-ordinate links between tasks and linefields.
        /// Used when drawing WBS subplans.
        /// </summary>
        private bool m_islast;

        /// <summary>
        /// This field is used to define whether Collapsed RTF is to be interpreted.
        /// </summary>
        private bool m_collapsed;

        /// <summary>
        /// Progress line data for where this task starts. It is null until something assigns it.
        /// </summary>
        private ProgressLineInfo m_ProgressLineStart;

        /// <summary>
        /// Public metrics object.
        /// </summary>
        public TaskMetrics Metrics = new TaskMetrics();

        /// <summary>
        /// Plain bool, not MPPBool, so it has no separate unset state. It starts as false.
        /// </summary>
        private bool _IsUnassigned;

        /// <summary>
        /// Row index on the timeline. It defaults to 0, so row 0 and "never set" look the same.
        /// </summary>
        public int TimelineRow;

        /// <summary>
        /// Public drawing switch that defaults to false.
        /// </summary>
        public bool DrawBorders;

        #endregion Internal Task Fields

        /// <summary>
        /// Shared by every task because it is static and readonly. It maps each
        /// TaskTimephasedFields member to the delegate that reads that field's time-phased value as
        /// a float. A field with no entry here has no float reader in this map.
        /// </summary>
        private static readonly IReadOnlyDictionary<TaskTimephasedFields, GetTimephasedFloatValueDelegate> m_TimephasedFloatValues;

        /// <summary>
        /// Internal counter that defaults to 0. It is an int, so it carries no unset state apart
        /// from that 0.
        /// </summary>
        internal int linkLevel;

        /// <summary>
        /// Working start and finish of a split. As DateTime values they can never be null, so "not
        /// set" reads as DateTime.MinValue.
        /// </summary>
        private DateTime splitStart;
        private DateTime splitFinish;

        /// <summary>
        /// Three separate baseline time-phased holders, for cost, work and progress. Each must be
        /// kept apart and not shared between tasks unless a shared change is wanted.
        /// </summary>
        internal BaselineTPD BaselineTPDCost;
        internal BaselineTPD BaselineTPDWork;
        internal BaselineTPD BaselineTPDProgress;

        #region Constants

        /// <summary>
        /// These internal constants are fixed integer identifiers for task data items. The values
        /// are matched elsewhere, so changing one breaks that matching even though this file never
        /// reads it.
        /// </summary>
        internal const int TASK_RTF_NOTES = 15;
        internal const int TASK_RECURRING = 203;
        internal const int TASK_HYPERLINK = 215;
        internal const int TASK_SUBPROJECT = 124;
        internal const int TASK_SUBPROJECT_START = 392;
        internal const int TASK_SUBPROJECT_FINISH = 393;
        internal const int TASK_SUBPROJECT_ID = 458;
        /// <summary>
        /// Static, so one list serves every Task instance. Nothing in this file fills it, so code
        /// that reads it must not assume it is non-null.
        /// </summary>
        private static List<int> varFields;

        /// <summary>
        /// Private, unlike the internal constants above, so only code inside Task can use this
        /// value.
        /// </summary>
        private const int TASK_PARENT = 65281;

        #endregion Constants
    }
}
