/*
 * Exposes a project task's fields as properties, most of which only read and write a backing
 * field, while a few work out their value when read. The earned-value figures (SPI, SV, SVPercent,
 * TCPI, VAC) call SetEV whenever their field is still null. Overallocated keeps a cached MPPBool
 * and recomputes it through IsOverallocated when the task's dirty flag is set, when the cache is
 * first created, or when the owning file reports dirty resource data. For tasks that belong to a
 * subproject, the Visible* members shift unique IDs, outline levels, parent task and parent file
 * using the owning file's ParentTask and uidDelay. Hyperlink, placeholder and WBS flags depend
 * only on whether their string fields are null or empty.
 */
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp{public partial class Task:ICloneable,System.IDisposable{public MPPDate Finish5{get
{return m_Finish5;}
set
{m_Finish5=value;}
}public MPPDate Finish6{get
{return m_Finish6;}
set
{m_Finish6=value;}
}public MPPDate Finish7{get
{return m_Finish7;}
set
{m_Finish7=value;}
}public MPPDate Finish8{get
{return m_Finish8;}
set
{m_Finish8=value;}
}public MPPDate Finish9{get
{return m_Finish9;}
set
{m_Finish9=value;}
}public MPPDate Finish10{get
{return m_Finish10;}
set
{m_Finish10=value;}
}public MPPCost FixedCost{get
{return m_FixedCost;}
set
{m_FixedCost=value;}
}public MPPAccrueType FixedCostAccrual{get
{return m_FixedCostAccrual;}
set
{m_FixedCostAccrual=value;}
}public MPPBool Flag1{get
{return m_Flag1;}
set
{m_Flag1=value;}
}public MPPBool Flag2{get
{return m_Flag2;}
set
{m_Flag2=value;}
}public MPPBool Flag3{get
{return m_Flag3;}
set
{m_Flag3=value;}
}public MPPBool Flag4{get
{return m_Flag4;}
set
{m_Flag4=value;}
}public MPPBool Flag5{get
{return m_Flag5;}
set
{m_Flag5=value;}
}public MPPBool Flag6{get
{return m_Flag6;}
set
{m_Flag6=value;}
}public MPPBool Flag7{get
{return m_Flag7;}
set
{m_Flag7=value;}
}public MPPBool Flag8{get
{return m_Flag8;}
set
{m_Flag8=value;}
}public MPPBool Flag9{get
{return m_Flag9;}
set
{m_Flag9=value;}
}public MPPBool Flag10{get
{return m_Flag10;}
set
{m_Flag10=value;}
}public MPPBool Flag11{get
{return m_Flag11;}
set
{m_Flag11=value;}
}public MPPBool Flag12{get
{return m_Flag12;}
set
{m_Flag12=value;}
}public MPPBool Flag13{get
{return m_Flag13;}
set
{m_Flag13=value;}
}public MPPBool Flag14{get
{return m_Flag14;}
set
{m_Flag14=value;}
}public MPPBool Flag15{get
{return m_Flag15;}
set
{m_Flag15=value;}
}public MPPBool Flag16{get
{return m_Flag16;}
set
{m_Flag16=value;}
}public MPPBool Flag17{get
{return m_Flag17;}
set
{m_Flag17=value;}
}public MPPBool Flag18{get
{return m_Flag18;}
set
{m_Flag18=value;}
}public MPPBool Flag19{get
{return m_Flag19;}
set
{m_Flag19=value;}
}public MPPBool Flag20{get
{return m_Flag20;}
set
{m_Flag20=value;}
}public MPPDuration FreeSlack{get
{return m_FreeSlack;}
set
{m_FreeSlack=value;}
}public MPPBool GroupBySummary{get
{return m_GroupBySummary;}
set
{m_GroupBySummary=value;}
}public MPPBool HideBar{get
{return m_HideBar;}
set
{m_HideBar=value;}
}public bool HasHypelink{get
{var isEmpty=m_Hyperlink==null;isEmpty=isEmpty&&m_HyperlinkAddress==null;isEmpty=isEmpty&&m_HyperlinkHref==null;isEmpty=isEmpty&&m_HyperlinkSubAddress==null;return!isEmpty;}
}public string Hyperlink{get
{return m_Hyperlink;}
// Setting this or any of the three other hyperlink strings to a non-null value, even an empty
// string, makes HasHypelink true. HasHypelink is false only while all four are null.
set
{m_Hyperlink=value;}
}public string HyperlinkAddress{get
{return m_HyperlinkAddress;}
set
{m_HyperlinkAddress=value;}
}public string HyperlinkHref{get
{return m_HyperlinkHref;}
set
{m_HyperlinkHref=value;}
}public string HyperlinkSubAddress{get
{return m_HyperlinkSubAddress;}
set
{m_HyperlinkSubAddress=value;}
}public int ID{get
{return m_ID;}
set
{m_ID=value;}
}public MPPBool IgnoreResourceCalendar{get
{return m_IgnoreResourceCalendar;}
set
{m_IgnoreResourceCalendar=value;}
}public MPPDate LateFinish{get
{return m_LateFinish;}
set
{m_LateFinish=value;}
}public MPPDate LateStart{get
{return m_LateStart;}
set
{m_LateStart=value;}
}public MPPBool LevelAssignments{get
{return m_LevelAssignments;}
set
{m_LevelAssignments=value;}
}public MPPBool LevelingCanSplit{get
{return m_LevelingCanSplit;}
set
{m_LevelingCanSplit=value;}
}public MPPDuration LevelingDelay{get
{return m_LevelingDelay;}
set
{m_LevelingDelay=value;}
}public MPPBool LinkedFields{get
{return m_LinkedFields;}
set
{m_LinkedFields=value;}
}public MPPBool Marked{get
{return m_Marked;}
set
{m_Marked=value;}
}public MPPBool Milestone{get
{return m_Milestone;}
set
{m_Milestone=value;}
}public string Name{get
{return m_Name;}
set
{m_Name=value;}
}public string Notes{get
{return m_Notes;}
set
{m_Notes=value;}
}public MPPNumber Number1{get
{return m_Number1;}
set
{m_Number1=value;}
}public MPPNumber Number2{get
{return m_Number2;}
set
{m_Number2=value;}
}public MPPNumber Number3{get
{return m_Number3;}
set
{m_Number3=value;}
}public MPPNumber Number4{get
{return m_Number4;}
set
{m_Number4=value;}
}public MPPNumber Number5{get
{return m_Number5;}
set
{m_Number5=value;}
}public MPPNumber Number6{get
{return m_Number6;}
set
{m_Number6=value;}
}public MPPNumber Number7{get
{return m_Number7;}
set
{m_Number7=value;}
}public MPPNumber Number8{get
{return m_Number8;}
set
{m_Number8=value;}
}public MPPNumber Number9{get
{return m_Number9;}
set
{m_Number9=value;}
}public MPPNumber Number10{get
{return m_Number10;}
set
{m_Number10=value;}
}public MPPNumber Number11{get
{return m_Number11;}
set
{m_Number11=value;}
}public MPPNumber Number12{get
{return m_Number12;}
set
{m_Number12=value;}
}public MPPNumber Number13{get
{return m_Number13;}
set
{m_Number13=value;}
}public MPPNumber Number14{get
{return m_Number14;}
set
{m_Number14=value;}
}public MPPNumber Number15{get
{return m_Number15;}
set
{m_Number15=value;}
}public MPPNumber Number16{get
{return m_Number16;}
set
{m_Number16=value;}
}public MPPNumber Number17{get
{return m_Number17;}
set
{m_Number17=value;}
}public MPPNumber Number18{get
{return m_Number18;}
set
{m_Number18=value;}
}public MPPNumber Number19{get
{return m_Number19;}
set
{m_Number19=value;}
}public MPPNumber Number20{get
{return m_Number20;}
set
{m_Number20=value;}
}public int Objects{get
{return m_Objects;}
set
{m_Objects=value;}
}public string OutlineCode1{get
{return m_OutlineCode1;}
set
{m_OutlineCode1=value;}
}public string OutlineCode2{get
{return m_OutlineCode2;}
set
{m_OutlineCode2=value;}
}public string OutlineCode3{get
{return m_OutlineCode3;}
set
{m_OutlineCode3=value;}
}public string OutlineCode4{get
{return m_OutlineCode4;}
set
{m_OutlineCode4=value;}
}public string OutlineCode5{get
{return m_OutlineCode5;}
set
{m_OutlineCode5=value;}
}public string OutlineCode6{get
{return m_OutlineCode6;}
set
{m_OutlineCode6=value;}
}public string OutlineCode7{get
{return m_OutlineCode7;}
set
{m_OutlineCode7=value;}
}public string OutlineCode8{get
{return m_OutlineCode8;}
set
{m_OutlineCode8=value;}
}public string OutlineCode9{get
{return m_OutlineCode9;}
set
{m_OutlineCode9=value;}
}public string OutlineCode10{get
{return m_OutlineCode10;}
set
{m_OutlineCode10=value;}
}public int OutlineLevel{get
{return m_OutlineLevel;}
// For a subproject task, VisibleOutlineLevel adds the visible level of ParentFile.ParentTask to
// this stored value. For example, level 2 under a master task shown at level 1 is reported as 3.
// For other tasks the value is returned unchanged.
set
{m_OutlineLevel=value;}
}public int OutlineLevelOriginal{get
{return m_OutlineLevelOriginal;}
set
{m_OutlineLevelOriginal=value;}
}public int OutlineLevelMax{get
{return m_OutlineLevelMax;}
// VisibleOutlineLevelMax applies the same shift as VisibleOutlineLevel to this value, so both need
// ParentFile.ParentTask to be non-null whenever IsSubprojectTask is set.
set
{m_OutlineLevelMax=value;}
}public string OutlineNumber{get
{return m_OutlineNumber;}
set
{m_OutlineNumber=value;}
}public MPPBool Overallocated{get
{if(!IsActive)return new MPPBool(ParentFile,false);var dirty=m_IsDirtyOverallocated;if(m_Overallocated==null)
{m_Overallocated=new MPPBool(ParentFile,false);dirty=true;}
// Only an active task reaches this point. An inactive task gets a new false MPPBool on every read,
// and its cached flag is neither created nor refreshed. When the file flags its resource data as
// dirty, reprocessResourceData runs before the recompute below, so the reprocessing always comes
// first.
if(ParentFile.m_IsResourceDataDirty)
{dirty=true;ParentFile.reprocessResourceData();}
// This if guards only the Bool assignment. Clearing m_IsDirtyOverallocated and returning the
// cached object happen on every read of an active task. A recompute therefore runs when the task
// flag was set, when the cache was just created, or when resource data was dirty; otherwise the
// last computed value is reused.
if(dirty)
m_Overallocated.Bool=IsOverallocated();m_IsDirtyOverallocated=false;return m_Overallocated;}
// Assigning a value replaces the cached object, and later reads return it unchanged unless a dirty
// flag makes IsOverallocated overwrite its Bool. Assigning null makes the next active read create
// a fresh false object and recompute at once.
set
{m_Overallocated=value;}
}public MPPCost OvertimeCost{get
{return m_OvertimeCost;}
set
{m_OvertimeCost=value;}
}public MPPWork OvertimeWork{get
{return m_OvertimeWork;}
set
{m_OvertimeWork=value;}
}public MPPPercent PhysicalPercentComplete{get
{return m_PhysicalPercentComplete;}
set
{m_PhysicalPercentComplete=value;}
}public string ManualDurationText{get
{return m_ManualDurationText;}
// A non-null value, even an empty string, makes PlaceholderDuration true, and assigning null
// clears it. No other field is involved.
set
{m_ManualDurationText=value;}
}public string ManualFinishText{get
{return m_ManualFinishText;}
// PlaceholderFinish depends only on this field being non-null, so an empty string still counts as
// a placeholder.
set
{m_ManualFinishText=value;}
}public string ManualStartText{get
{return m_ManualStartText;}
// PlaceholderStart is true exactly when this field is non-null, whatever its content.
set
{m_ManualStartText=value;}
}public bool PlaceholderDuration{get
{return m_ManualDurationText!=null;}
}public bool PlaceholderFinish{get
{return m_ManualFinishText!=null;}
}public bool PlaceholderStart{get
{return m_ManualStartText!=null;}
}public MPPRelationList Predecessors{get
{return m_Predecessors;}
set
{m_Predecessors=value;}
}public MPPDate PreleveledFinish{get
{return m_PreleveledFinish;}
set
{m_PreleveledFinish=value;}
}public MPPDate PreleveledStart{get
{return m_PreleveledStart;}
set
{m_PreleveledStart=value;}
}public int Priority{get
{return m_Priority;}
set
{m_Priority=value;}
}public string Project{get
{return m_Project;}
set
{m_Project=value;}
}public MPPBool Recurring{get
{return m_Recurring;}
set
{m_Recurring=value;}
}public MPPWork RegularWork{get
{return m_RegularWork;}
set
{m_RegularWork=value;}
}public MPPCost RemainingCost{get
{return m_RemainingCost;}
set
{m_RemainingCost=value;}
}public MPPDuration RemainingDuration{get
{return m_RemainingDuration;}
set
{m_RemainingDuration=value;}
}public MPPCost RemainingOvertimeCost{get
{return m_RemainingOvertimeCost;}
set
{m_RemainingOvertimeCost=value;}
}public MPPWork RemainingOvertimeWork{get
{return m_RemainingOvertimeWork;}
set
{m_RemainingOvertimeWork=value;}
}public MPPWork RemainingWork{get
{return m_RemainingWork;}
set
{m_RemainingWork=value;}
}public MPPTextList ResourceGroup{get
{return m_ResourceGroup;}
set
{m_ResourceGroup=value;}
}public MPPTextList ResourceInitials{get
{return m_ResourceInitials;}
set
{m_ResourceInitials=value;}
}public MPPTextList ResourceNames{get
{return m_ResourceNames;}
set
{m_ResourceNames=value;}
}public MPPTextList ResourcePhonetics{get
{return m_ResourcePhonetics;}
set
{m_ResourcePhonetics=value;}
}public MPPBool ResponsePending{get
{return m_ResponsePending;}
set
{m_ResponsePending=value;}
}public MPPDate Resume{get
{return m_Resume;}
set
{m_Resume=value;}
}public MPPBool Rollup{get
{return m_Rollup;}
set
{m_Rollup=value;}
}public MPPDuration ScheduledDuration{get
{return m_ScheduledDuration;}
set
{m_ScheduledDuration=value;}
}public MPPDate ScheduledFinish{get
{return m_ScheduledFinish;}
set
{m_ScheduledFinish=value;}
}public MPPDate ScheduledStart{get
{return m_ScheduledStart;}
set
{m_ScheduledStart=value;}
}public MPPNumber SPI{get
{if(m_SPI==null)
{SetEV();}
// Once m_SPI is non-null, reads return it without calling SetEV again. If SetEV leaves the field
// null, null is returned and the next read calls SetEV once more.
return m_SPI;}
// Assigning null forces the next read to call SetEV. Any non-null value is returned as stored and
// is not recalculated.
set
{m_SPI=value;}
}public int Standard{get
{return m_Standard;}
set
{m_Standard=value;}
}public MPPDate Start{get
{return m_Start;}
// StartVariance is not stored: each read builds a new variance from m_Start and m_BaselineStart,
// so a new Start takes effect immediately there.
set
{m_Start=value;}
}public MPPDuration StartSlack{get
{return m_StartSlack;}
set
{m_StartSlack=value;}
}public MPPDurationVariance StartVariance{get
{if(IsNull)
return new MPPDurationVariance(null,string.Empty);else return new MPPDurationVariance(m_parentfile,m_Start,m_BaselineStart);}
}public MPPDate Start1{get
{return m_Start1;}
set
{m_Start1=value;}
}public MPPDate Start2{get
{return m_Start2;}
set
{m_Start2=value;}
}public MPPDate Start3{get
{return m_Start3;}
set
{m_Start3=value;}
}public MPPDate Start4{get
{return m_Start4;}
set
{m_Start4=value;}
}public MPPDate Start5{get
{return m_Start5;}
set
{m_Start5=value;}
}public MPPDate Start6{get
{return m_Start6;}
set
{m_Start6=value;}
}public MPPDate Start7{get
{return m_Start7;}
set
{m_Start7=value;}
}public MPPDate Start8{get
{return m_Start8;}
set
{m_Start8=value;}
}public MPPDate Start9{get
{return m_Start9;}
set
{m_Start9=value;}
}public MPPDate Start10{get
{return m_Start10;}
set
{m_Start10=value;}
}public MPPStatus Status{get
{return m_Status;}
set
{m_Status=value;}
}public MPPDate Stop{get
{return m_Stop;}
set
{m_Stop=value;}
}public string SubprojectFile{get
{return m_SubprojectFile;}
set
{m_SubprojectFile=value;}
}public MPPBool SubprojectReadonly{get
{return m_SubprojectReadonly;}
set
{m_SubprojectReadonly=value;}
}public MPPRelationList Successors{get
{return m_Successors;}
set
{m_Successors=value;}
}public MPPBool Summary{get
{return m_Summary;}
// Besides storing the value, the setter copies its Bool into m_PercentComplete.IsFromSummary when
// a percent-complete value exists, so value must be non-null in that case. Changing the Bool on
// the same MPPBool object later is not copied across.
set
{m_Summary=value;if(m_PercentComplete!=null)m_PercentComplete.IsFromSummary=m_Summary.Bool;}
}public MPPCost SV{get
{if(m_SV==null)
{SetEV();}
// Same lazy rule as SPI: SetEV is called only while m_SV is null.
return m_SV;}
// Assigning null makes the next read of SV call SetEV again.
set
{m_SV=value;}
}public MPPPercent SVPercent{get
{if(m_SVPercent==null)
{SetEV();}
// SetEV is called only while m_SVPercent is null; afterwards the stored percent is returned.
return m_SVPercent;}
set
{m_SVPercent=value;}
}public MPXCalendar TaskCalendar{get
{return m_TaskCalendar;}
set
{m_TaskCalendar=value;}
}public MPPTaskMode TaskMode{get
{return m_TaskMode;}
set
{m_TaskMode=value;}
}public MPPNumber TCPI{get
{if(m_TCPI==null)
{SetEV();}
// TCPI follows the same null-triggered SetEV call as the other earned-value properties.
return m_TCPI;}
set
{m_TCPI=value;}
}public MPPBool TeamStatusPending{get
{return m_TeamStatusPending;}
set
{m_TeamStatusPending=value;}
}public string Text1{get
{return m_Text1;}
set
{m_Text1=value;}
}public string Text2{get
{return m_Text2;}
set
{m_Text2=value;}
}public string Text3{get
{return m_Text3;}
set
{m_Text3=value;}
}public string Text4{get
{return m_Text4;}
set
{m_Text4=value;}
}public string Text5{get
{return m_Text5;}
set
{m_Text5=value;}
}public string Text6{get
{return m_Text6;}
set
{m_Text6=value;}
}public string Text7{get
{return m_Text7;}
set
{m_Text7=value;}
}public string Text8{get
{return m_Text8;}
set
{m_Text8=value;}
}public string Text9{get
{return m_Text9;}
set
{m_Text9=value;}
}public string Text10{get
{return m_Text10;}
set
{m_Text10=value;}
}public string Text11{get
{return m_Text11;}
set
{m_Text11=value;}
}public string Text12{get
{return m_Text12;}
set
{m_Text12=value;}
}public string Text13{get
{return m_Text13;}
set
{m_Text13=value;}
}public string Text14{get
{return m_Text14;}
set
{m_Text14=value;}
}public string Text15{get
{return m_Text15;}
set
{m_Text15=value;}
}public string Text16{get
{return m_Text16;}
set
{m_Text16=value;}
}public string Text17{get
{return m_Text17;}
set
{m_Text17=value;}
}public string Text18{get
{return m_Text18;}
set
{m_Text18=value;}
}public string Text19{get
{return m_Text19;}
set
{m_Text19=value;}
}public string Text20{get
{return m_Text20;}
set
{m_Text20=value;}
}public string Text21{get
{return m_Text21;}
set
{m_Text21=value;}
}public string Text22{get
{return m_Text22;}
set
{m_Text22=value;}
}public string Text23{get
{return m_Text23;}
set
{m_Text23=value;}
}public string Text24{get
{return m_Text24;}
set
{m_Text24=value;}
}public string Text25{get
{return m_Text25;}
set
{m_Text25=value;}
}public string Text26{get
{return m_Text26;}
set
{m_Text26=value;}
}public string Text27{get
{return m_Text27;}
set
{m_Text27=value;}
}public string Text28{get
{return m_Text28;}
set
{m_Text28=value;}
}public string Text29{get
{return m_Text29;}
set
{m_Text29=value;}
}public string Text30{get
{return m_Text30;}
set
{m_Text30=value;}
}public MPPDuration TotalSlack{get
{return m_TotalSlack;}
set
{m_TotalSlack=value;}
}public MPPTaskType Type{get
{return m_Type;}
set
{m_Type=value;}
}public MPPRelationList UndoPredecessors{get
{return m_UndoPredecessors;}
set
{m_UndoPredecessors=value;}
}public MPPRelationList UndoSuccessors{get
{return m_UndoSuccessors;}
set
{m_UndoSuccessors=value;}
}public int UniqueID{get
{return m_UniqueID;}
// For a subproject task, VisibleUniqueID adds ParentFile.uidDelay to this value. For example, 5
// with a delay of 1000 is shown as 1005, while a task outside a subproject shows 5.
set
{m_UniqueID=value;}
}public MPPRelationList UniqueIDPredecessors{get
{return m_UniqueIDPredecessors;}
set
{m_UniqueIDPredecessors=value;}
}public MPPRelationList UniqueIDSuccessors{get
{return m_UniqueIDSuccessors;}
set
{m_UniqueIDSuccessors=value;}
}public MPPBool UpdateNeeded{get
{return m_UpdateNeeded;}
set
{m_UpdateNeeded=value;}
}public MPPCost VAC{get
{if(m_VAC==null)
{SetEV();}
// SetEV runs only while m_VAC is null; assigning null through the setter brings that call back on
// the next read.
return m_VAC;}
set
{m_VAC=value;}
}public string CustomWBS{get
{return m_CustomWBS;}
// WBS returns this value when it is neither null nor empty. Setting it to null or "" makes WBS
// fall back to the computed WBS.
set
{m_CustomWBS=value;}
}public bool HasCustomWBS{get
{return!string.IsNullOrEmpty(m_CustomWBS);}
}public string WBS{get
{return HasCustomWBS?m_CustomWBS:m_ComputedWBS;}
}public MPPRelationList WBSPredecessors{get
{return m_WBSPredecessors;}
set
{m_WBSPredecessors=value;}
}public MPPRelationList WBSSuccessors{get
{return m_WBSSuccessors;}
set
{m_WBSSuccessors=value;}
}public MPPWork Work{get
{return m_Work;}
// WorkVariance is not stored: each read subtracts m_BaselineWork from this value, so a new Work
// changes it at once.
set
{m_Work=value;}
}public MPPWork WorkVariance{get
{return m_Work-m_BaselineWork;}
}public System.DateTime EarliestStart{get
{return m_parentfile.EarliestStart.Date;}
}public ProgressLineInfo ProgressLineStart{get
{return m_ProgressLineStart;}
set
{m_ProgressLineStart=value;}
}public ValdeTra.Support.Collections.Hashtable Styles
{get
{return m_styles;}
set
{m_styles=value;}
}internal int Height
{get
{return m_height;}
set
{m_height=value;}
}internal ValdeTra.Support.Collections.ArrayList Splits
{get
{return m_Splits;}
set
{m_Splits=value;}
}internal ValdeTra.Support.Collections.ArrayList BaselineSplits
{get
{return m_BaselineSplits;}
}public System.Collections.Generic.List<Task>RollupTasks{get
{return m_RollupTasks;}
set
{m_RollupTasks=value;}
}public TaskTPDCollection TPDList
{get
{return m_TPDList;}
}public TaskTPDCollection BaselineTPDList
{get
{return m_Baseline_TPDList;}
}public RecurringTask RecurringTask{get
{return m_recurring;}
set
{m_recurring=value;}
}public ValdeTra.Support.Collections.ArrayList ResourceAssignments
{get
{return m_assignments;}
}public bool Unassigned
{get
{if(m_assignments==null||m_assignments.Count==0)
{return true;}
else
{foreach(ResourceAssignment assignment in m_assignments)
{var ta=assignment as ResourceAssignment;if(ta.Task==this)
{if(ta.Resource!=null)return false;}
}
// This return is reached when every assignment either belongs to another task or has no resource.
// For example, a list holding only this task's assignment with a null Resource still reports the
// task as unassigned.
return true;}
}
}public int VisibleID
{get
{return m_visibleid;}
// VisibleID is stored as given, unlike VisibleUniqueID and the visible outline levels, which are
// derived on each read from the stored fields and IsSubprojectTask.
set
{m_visibleid=value;}
}public int VisibleUniqueID
{get
{return m_IsSubprojectTask?m_UniqueID+ParentFile.uidDelay:m_UniqueID;}
}public int VisibleOutlineLevel
{get
{return m_IsSubprojectTask?m_OutlineLevel+ParentFile.ParentTask.VisibleOutlineLevel:m_OutlineLevel;}
}public int VisibleOutlineLevelMax
{get
{return m_IsSubprojectTask?m_OutlineLevelMax+ParentFile.ParentTask.VisibleOutlineLevel:m_OutlineLevelMax;}
}public Task VisibleParentTask
{get
{var result=m_parent;if(m_IsSubprojectTask)
{if(m_parent==null||m_parent.UniqueID==0)
result=ParentFile.ParentTask;}
else result=m_parent;return result;}
}public Task SummarySubprojectTask
{get
{var result=this;if(SubPrjInfo!=null&&SubPrjInfo.subFile!=null)
result=SubPrjInfo.subFile.ProjectTask;return result;}
}public MPPFile VisibleParentFile
{get
{var result=ParentFile;while(result.ParentTask!=null)
result=result.ParentTask.ParentFile;return result;}
}public string GetSubprojectFileName(){var result=string.Empty;if(SubprojectFile.IndexOf(@"\")!=-1)
result=SubprojectFile.Substring(SubprojectFile.LastIndexOf(@"\")+1);else if(SubprojectFile.IndexOf(@"/")!=-1)
result=SubprojectFile.Substring(SubprojectFile.LastIndexOf(@"/")+1);if(result==string.Empty&&SubPrjInfo!=null&&!string.IsNullOrEmpty(SubPrjInfo.SubProjectPath))
{var path=SubPrjInfo.SubProjectPath;if(path.IndexOf(@"\")!=-1)
result=path.Substring(path.LastIndexOf(@"\")+1);else if(path.IndexOf(@"/")!=-1)
result=path.Substring(path.LastIndexOf(@"/")+1);}
// The result holds the text after the last separator, and a backslash is checked before a slash:
// "dir/sub\plan.mpp" gives "plan.mpp". A name with no separator, or one ending in a separator,
// yields "", which sends the lookup to SubPrjInfo.SubProjectPath. SubprojectFile must be non-null,
// because IndexOf is called on it first.
return result;}
public int OldUniqueID
{get
{return m_OldUniqueID;}
set
{m_OldUniqueID=value;}
}public System.Collections.Generic.Dictionary<string,MPPColor>LinkColor
{get
{return m_LinkColor;}
}public ValdeTra.Support.Collections.Hashtable LinkRow
{get
{return m_LinkRow;}
}public ValdeTra.Support.Collections.ArrayList Highlighted
{get
{return m_Highlighted;}
set
{m_Highlighted=value;}
}public ValdeTra.Support.Collections.Hashtable ParentItem
{get
{return m_ParentItem;}
}public bool IsSubproject{get
{return m_IsSubproject;}
set
{m_IsSubproject=value;}
}public bool IsSubprojectTask{get
{return m_IsSubprojectTask;}
// This flag switches VisibleUniqueID, VisibleOutlineLevel, VisibleOutlineLevelMax and
// VisibleParentTask from the task's own values to values taken through ParentFile. With it set,
// the outline-level properties require ParentFile.ParentTask to be non-null.
set
{m_IsSubprojectTask=value;}
}public int MasterTaskUniqueId{get
{return m_MasterTaskUniqueId;}
set
{m_MasterTaskUniqueId=value;}
}public bool ShouldRefreshSubproject{get
{return m_ShouldRefreshSubproject;}
set
{m_ShouldRefreshSubproject=value;}
}public bool IsSubprojectLoaded{get
{return m_IsSubprojectLoaded;}
set
{m_IsSubprojectLoaded=value;}
}internal string SubprojectName{get
{return m_SubprojectName;}
set
{m_SubprojectName=value;}
}public SubprojectInfo SubPrjInfo{get
{return m_SubPrjInfo;}
// SummarySubprojectTask returns SubPrjInfo.subFile.ProjectTask only when both SubPrjInfo and its
// subFile are non-null; otherwise it returns this task. GetSubprojectFileName reads SubProjectPath
// from here only when SubprojectFile yields no name.
set
{m_SubPrjInfo=value;}
}internal int ChildTaskCount
{get
{return m_children.Count;}
}public virtual bool IsNull
{get
{return m_isnull;}
// While this is true, StartVariance returns an empty variance with no file instead of comparing
// Start with BaselineStart.
set
{m_isnull=value;}
}internal virtual bool IsLast
{get
{return m_islast;}
set
{m_islast=value;}
}public virtual Task ParentTask
{get
{return m_parent;}
// For a subproject task, VisibleParentTask replaces a null parent, or a parent whose UniqueID is
// 0, with ParentFile.ParentTask. Any other parent is returned unchanged.
set
{m_parent=value;}
}public virtual MPPFile ParentFile
{get
{return m_parentfile;}
// VisibleParentFile starts from this file and repeatedly moves to ParentTask.ParentFile until it
// reaches a file whose ParentTask is null. That file is the one returned, so nested subprojects
// resolve to the outermost file.
set
{m_parentfile=value;}
}public virtual System.Collections.Generic.List<Task> ChildTasks
{get
{return m_children;}
}public virtual bool Collapsed
{get
{return m_collapsed;}
set
{m_collapsed=value;}
}}
}
