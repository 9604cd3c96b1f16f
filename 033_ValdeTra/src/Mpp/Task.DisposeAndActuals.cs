/*
 * Handles three jobs for a task: it appends field entries and length-prefixed values to byte
 * arrays being prepared for writing, it releases the task's references when it is disposed, and it
 * carries edits to actual duration, actual finish, actual start, actual work and duration through
 * to the fields that depend on them. Each edit comes in two forms. The string overload parses or
 * converts the text and passes the result to the typed overload. The typed overload checks the
 * value, compares it with the current one, updates related fields such as Duration, Finish, Work
 * and the percent complete fields, and returns whether anything changed. The typed setters call
 * one another, so one edit can set off several field updates in turn.
 */
using System;
using Newtonsoft.Json;
using System.Linq;
using System.Threading.Tasks;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// This class represents the information stored for each individual task by
    /// Microsoft Project
    /// </summary>
    public partial class Task : Support.Collections.ICloneable, IDisposable
    {

        #region Editing Support

        /// <summary>
        /// This method is used to set a field en masse for an entire portion of the MPP9 file. This is to 
        /// facilitate adding extra fields or saving the task to disk.
        /// </summary>
        /// <param name="fieldId">type of field</param>
        /// <param name="oldData">original name and value data</param>
        internal void SetVarMetaField(int fieldId, ref byte[] oldData)
        {
            // Gets the encoded value for this field from getData. An empty result means there is
            // nothing to record, so oldData is left exactly as it was and no entry is added.
            byte[] newData = getData(fieldId);
            if (newData.Length == 0) return;
            //This structure is defined in VarMeta.cs These elements must be of type short and not 
            //UInt16 because this structure is just a template for sizing purposes. The elements will
            //never be converted to type short or otherwise treated as numeric
            byte[] buffer = new byte[12];
            // Reads the current end offset stored at byte 20 of the header. The new entry points
            // at that position, which is where this field's value starts.
            int offset = MPPUtility.getInt(oldData, 20);
            MPPUtility.setInt(buffer, 0, m_UniqueID);
            // The entry stores the offset as it was before the header is advanced below. For
            // example, if the header holds 100 and getData returns 6 bytes, the entry records 100
            // and the header then holds 110.
            MPPUtility.setInt(buffer, 4, offset);
            MPPUtility.setShort(buffer, 10, 2880); //Constant data
            // The int at byte 8 counts the entries, so each call that gets past the empty-data
            // check raises it by exactly one.
            MPPUtility.IntAdd(oldData, 8, 1); //Update item count
            // Moves the end offset past the value plus 4 bytes. This is the same size that addKey
            // adds when it writes a 4-byte length prefix followed by the value.
            MPPUtility.IntAdd(oldData, 20, newData.Length + 4);    //Update end of offset.  We need room for length
            // The field id goes into bytes 8 and 9, between the offset at 4 and the constant at
            // 10, which fills all 12 bytes of the entry.
            MPPUtility.setShort(buffer, 8, (short)fieldId);

            //Copy newData to oldData
            byte[] data = new byte[oldData.Length + buffer.Length];
            System.Buffer.BlockCopy(oldData, 0, data, 0, oldData.Length);
            System.Buffer.BlockCopy(buffer, 0, data, oldData.Length, buffer.Length);
            // Replaces the caller's array through the ref parameter. Any other reference to the
            // old array still sees the old header counts and no new entry.
            oldData = data;
        }

        /// <summary>
        /// This method is used to add an arbitrary key size/value pair to a data array being
        /// prepared to be written out to disk
        /// </summary>
        /// <param name="data">data array in which to store the key</param>
        /// <param name="value">value of the key</param>
        /// <returns></returns>
        internal int addKey(ref byte[] data, byte[] value)
        {
            // The result is 4 bytes bigger than the value because of the length prefix. An empty
            // value still adds 4 bytes, holding a length of zero.
            int size = value.Length + 4;
            byte[] newData = new byte[data.Length + size];
            System.Buffer.BlockCopy(data, 0, newData, 0, data.Length);
            // Writes the length prefix at the old end of the array, with the value right after it.
            // For example, a 10-byte array plus a 6-byte value gives 20 bytes: the length sits at
            // 10 and the value fills bytes 14 to 19.
            MPPUtility.setInt(newData, data.Length, value.Length);
            System.Buffer.BlockCopy(value, 0, newData, data.Length + 4, value.Length);
            data = newData;
            // Returns the number of bytes added, here 10 in that example. The caller can use it to
            // keep its own offsets in step with the array.
            return size;
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Drops this task's links to its parent, its file, its collections and every field object
        /// so they can be collected. Once it has run, the task no longer holds any of the fields
        /// that the editing methods below read.
        /// </summary>
        public void Dispose()
        {
            // The flag is set before any clearing is done, so a second call, or a call made again
            // while the clearing is under way, returns at once and does nothing.
            if (IsDisposed) return;
            IsDisposed = true;
            // Shared collections are emptied before the reference to them is dropped. Because of
            // this, other code holding the same collection object will also see it empty.
            if (m_assignments != null) { m_assignments.Clear(); m_assignments = null; }
            m_parent = null;
            m_parentfile = null;
            if (m_ParentItem != null) { m_ParentItem.Clear(); m_ParentItem = null; }
            if (m_styles != null) { m_styles.Clear(); m_styles = null; }
            if (m_LinkRow != null) { m_LinkRow.Clear(); m_LinkRow = null; }
            // These two lists are emptied through ClearAll rather than Clear, unlike the other
            // collections here.
            if (m_TPDList != null) { m_TPDList.ClearAll(); m_TPDList = null; }
            if (m_Baseline_TPDList != null) { m_Baseline_TPDList.ClearAll(); m_Baseline_TPDList = null; }
            if (m_children != null) { m_children.Clear(); m_children = null; }
            if (m_RollupTasks != null) { m_RollupTasks.Clear(); m_RollupTasks = null; }
            // From here on, the field references are simply set to null. The objects they pointed
            // to are not cleared first.
            m_PercentComplete = null;
            m_PercentWorkComplete = null;
            m_Active = null;
            m_ActualCost = null;
            m_ActualDuration = null;
            m_ActualFinish = null;
            m_ActualOvertimeCost = null;
            m_ActualOvertimeWork = null;
            m_ActualOvertimeWorkProtected = null;
            m_ActualStart = null;
            m_ActualWork = null;
            m_ActualWorkProtected = null;
            m_ACWP = null;
            m_Assignment = null;
            m_AssignmentDelay = null;
            m_AssignmentUnits = null;
            m_BaselineCost = null;
            m_BaselineDuration = null;
            m_BaselineFinish = null;
            m_BaselineStart = null;
            m_BaselineWork = null;
            m_Baseline1Cost = null;
            m_Baseline1Duration = null;
            m_Baseline1Finish = null;
            m_Baseline1Start = null;
            m_Baseline1Work = null;
            m_Baseline2Cost = null;
            m_Baseline2Duration = null;
            m_Baseline2Finish = null;
            m_Baseline2Start = null;
            m_Baseline2Work = null;
            m_Baseline3Cost = null;
            m_Baseline3Duration = null;
            m_Baseline3Finish = null;
            m_Baseline3Start = null;
            m_Baseline3Work = null;
            m_Baseline4Cost = null;
            m_Baseline4Duration = null;
            m_Baseline4Finish = null;
            m_Baseline4Start = null;
            m_Baseline4Work = null;
            m_Baseline5Cost = null;
            m_Baseline5Duration = null;
            m_Baseline5Finish = null;
            m_Baseline5Start = null;
            m_Baseline5Work = null;
            m_Baseline6Cost = null;
            m_Baseline6Duration = null;
            m_Baseline6Finish = null;
            m_Baseline6Start = null;
            m_Baseline6Work = null;
            m_Baseline7Cost = null;
            m_Baseline7Duration = null;
            m_Baseline7Finish = null;
            m_Baseline7Start = null;
            m_Baseline7Work = null;
            m_Baseline8Cost = null;
            m_Baseline8Duration = null;
            m_Baseline8Finish = null;
            m_Baseline8Start = null;
            m_Baseline8Work = null;
            m_Baseline9Cost = null;
            m_Baseline9Duration = null;
            m_Baseline9Finish = null;
            m_Baseline9Start = null;
            m_Baseline9Work = null;
            m_Baseline10Cost = null;
            m_Baseline10Duration = null;
            m_Baseline10Finish = null;
            m_Baseline10Start = null;
            m_Baseline10Work = null;
            m_BCWP = null;
            m_BCWS = null;
            m_BCWS_S = null;
            m_BookingType = null;
            m_Confirmed = null;
            m_ConstraintDate = null;
            m_ConstraintType = null;
            m_Cost = null;
            m_CostVariance = null;
            m_Cost1 = null;
            m_Cost2 = null;
            m_Cost3 = null;
            m_Cost4 = null;
            m_Cost5 = null;
            m_Cost6 = null;
            m_Cost7 = null;
            m_Cost8 = null;
            m_Cost9 = null;
            m_Cost10 = null;
            m_CPI = null;
            m_Created = null;
            m_Critical = null;
            m_CV = null;
            m_CVPercent = null;
            m_Date1 = null;
            m_Date2 = null;
            m_Date3 = null;
            m_Date4 = null;
            m_Date5 = null;
            m_Date6 = null;
            m_Date7 = null;
            m_Date8 = null;
            m_Date9 = null;
            m_Date10 = null;
            m_Deadline = null;
            m_Duration = null;
            m_DurationVariance = null;
            m_Duration1 = null;
            m_Duration2 = null;
            m_Duration3 = null;
            m_Duration4 = null;
            m_Duration5 = null;
            m_Duration6 = null;
            m_Duration7 = null;
            m_Duration8 = null;
            m_Duration9 = null;
            m_Duration10 = null;
            m_EAC = null;
            m_EarlyFinish = null;
            m_EarlyStart = null;
            m_EarnedValueMethod = null;
            m_EffortDriven = null;
            m_Estimated = null;
            m_EnterpriseCost1 = null;
            m_EnterpriseCost2 = null;
            m_EnterpriseCost3 = null;
            m_EnterpriseCost4 = null;
            m_EnterpriseCost5 = null;
            m_EnterpriseCost6 = null;
            m_EnterpriseCost7 = null;
            m_EnterpriseCost8 = null;
            m_EnterpriseCost9 = null;
            m_EnterpriseCost10 = null;
            m_EnterpriseDate1 = null;
            m_EnterpriseDate2 = null;
            m_EnterpriseDate3 = null;
            m_EnterpriseDate4 = null;
            m_EnterpriseDate5 = null;
            m_EnterpriseDate6 = null;
            m_EnterpriseDate7 = null;
            m_EnterpriseDate8 = null;
            m_EnterpriseDate9 = null;
            m_EnterpriseDate10 = null;
            m_EnterpriseDate11 = null;
            m_EnterpriseDate12 = null;
            m_EnterpriseDate13 = null;
            m_EnterpriseDate14 = null;
            m_EnterpriseDate15 = null;
            m_EnterpriseDate16 = null;
            m_EnterpriseDate17 = null;
            m_EnterpriseDate18 = null;
            m_EnterpriseDate19 = null;
            m_EnterpriseDate20 = null;
            m_EnterpriseDate21 = null;
            m_EnterpriseDate22 = null;
            m_EnterpriseDate23 = null;
            m_EnterpriseDate24 = null;
            m_EnterpriseDate25 = null;
            m_EnterpriseDate26 = null;
            m_EnterpriseDate27 = null;
            m_EnterpriseDate28 = null;
            m_EnterpriseDate29 = null;
            m_EnterpriseDate30 = null;
            m_EnterpriseDuration1 = null;
            m_EnterpriseDuration2 = null;
            m_EnterpriseDuration3 = null;
            m_EnterpriseDuration4 = null;
            m_EnterpriseDuration5 = null;
            m_EnterpriseDuration6 = null;
            m_EnterpriseDuration7 = null;
            m_EnterpriseDuration8 = null;
            m_EnterpriseDuration9 = null;
            m_EnterpriseDuration10 = null;
            m_EnterpriseFlag1 = null;
            m_EnterpriseFlag2 = null;
            m_EnterpriseFlag3 = null;
            m_EnterpriseFlag4 = null;
            m_EnterpriseFlag5 = null;
            m_EnterpriseFlag6 = null;
            m_EnterpriseFlag7 = null;
            m_EnterpriseFlag8 = null;
            m_EnterpriseFlag9 = null;
            m_EnterpriseFlag10 = null;
            m_EnterpriseFlag11 = null;
            m_EnterpriseFlag12 = null;
            m_EnterpriseFlag13 = null;
            m_EnterpriseFlag14 = null;
            m_EnterpriseFlag15 = null;
            m_EnterpriseFlag16 = null;
            m_EnterpriseFlag17 = null;
            m_EnterpriseFlag18 = null;
            m_EnterpriseFlag19 = null;
            m_EnterpriseFlag20 = null;
            m_EnterpriseNumber1 = null;
            m_EnterpriseNumber2 = null;
            m_EnterpriseNumber3 = null;
            m_EnterpriseNumber4 = null;
            m_EnterpriseNumber5 = null;
            m_EnterpriseNumber6 = null;
            m_EnterpriseNumber7 = null;
            m_EnterpriseNumber8 = null;
            m_EnterpriseNumber9 = null;
            m_EnterpriseNumber10 = null;
            m_EnterpriseNumber11 = null;
            m_EnterpriseNumber12 = null;
            m_EnterpriseNumber13 = null;
            m_EnterpriseNumber14 = null;
            m_EnterpriseNumber15 = null;
            m_EnterpriseNumber16 = null;
            m_EnterpriseNumber17 = null;
            m_EnterpriseNumber18 = null;
            m_EnterpriseNumber19 = null;
            m_EnterpriseNumber20 = null;
            m_EnterpriseNumber21 = null;
            m_EnterpriseNumber22 = null;
            m_EnterpriseNumber23 = null;
            m_EnterpriseNumber24 = null;
            m_EnterpriseNumber25 = null;
            m_EnterpriseNumber26 = null;
            m_EnterpriseNumber27 = null;
            m_EnterpriseNumber28 = null;
            m_EnterpriseNumber29 = null;
            m_EnterpriseNumber30 = null;
            m_EnterpriseNumber31 = null;
            m_EnterpriseNumber32 = null;
            m_EnterpriseNumber33 = null;
            m_EnterpriseNumber34 = null;
            m_EnterpriseNumber35 = null;
            m_EnterpriseNumber36 = null;
            m_EnterpriseNumber37 = null;
            m_EnterpriseNumber38 = null;
            m_EnterpriseNumber39 = null;
            m_EnterpriseNumber40 = null;
            m_EnterpriseProjectCost1 = null;
            m_EnterpriseProjectCost2 = null;
            m_EnterpriseProjectCost3 = null;
            m_EnterpriseProjectCost4 = null;
            m_EnterpriseProjectCost5 = null;
            m_EnterpriseProjectCost6 = null;
            m_EnterpriseProjectCost7 = null;
            m_EnterpriseProjectCost8 = null;
            m_EnterpriseProjectCost9 = null;
            m_EnterpriseProjectCost10 = null;
            m_EnterpriseProjectDate1 = null;
            m_EnterpriseProjectDate2 = null;
            m_EnterpriseProjectDate3 = null;
            m_EnterpriseProjectDate4 = null;
            m_EnterpriseProjectDate5 = null;
            m_EnterpriseProjectDate6 = null;
            m_EnterpriseProjectDate7 = null;
            m_EnterpriseProjectDate8 = null;
            m_EnterpriseProjectDate9 = null;
            m_EnterpriseProjectDate10 = null;
            m_EnterpriseProjectDate11 = null;
            m_EnterpriseProjectDate12 = null;
            m_EnterpriseProjectDate13 = null;
            m_EnterpriseProjectDate14 = null;
            m_EnterpriseProjectDate15 = null;
            m_EnterpriseProjectDate16 = null;
            m_EnterpriseProjectDate17 = null;
            m_EnterpriseProjectDate18 = null;
            m_EnterpriseProjectDate19 = null;
            m_EnterpriseProjectDate20 = null;
            m_EnterpriseProjectDate21 = null;
            m_EnterpriseProjectDate22 = null;
            m_EnterpriseProjectDate23 = null;
            m_EnterpriseProjectDate24 = null;
            m_EnterpriseProjectDate25 = null;
            m_EnterpriseProjectDate26 = null;
            m_EnterpriseProjectDate27 = null;
            m_EnterpriseProjectDate28 = null;
            m_EnterpriseProjectDate29 = null;
            m_EnterpriseProjectDate30 = null;
            m_EnterpriseProjectDuration1 = null;
            m_EnterpriseProjectDuration2 = null;
            m_EnterpriseProjectDuration3 = null;
            m_EnterpriseProjectDuration4 = null;
            m_EnterpriseProjectDuration5 = null;
            m_EnterpriseProjectDuration6 = null;
            m_EnterpriseProjectDuration7 = null;
            m_EnterpriseProjectDuration8 = null;
            m_EnterpriseProjectDuration9 = null;
            m_EnterpriseProjectDuration10 = null;
            m_EnterpriseProjectFlag1 = null;
            m_EnterpriseProjectFlag2 = null;
            m_EnterpriseProjectFlag3 = null;
            m_EnterpriseProjectFlag4 = null;
            m_EnterpriseProjectFlag5 = null;
            m_EnterpriseProjectFlag6 = null;
            m_EnterpriseProjectFlag7 = null;
            m_EnterpriseProjectFlag8 = null;
            m_EnterpriseProjectFlag9 = null;
            m_EnterpriseProjectFlag10 = null;
            m_EnterpriseProjectFlag11 = null;
            m_EnterpriseProjectFlag12 = null;
            m_EnterpriseProjectFlag13 = null;
            m_EnterpriseProjectFlag14 = null;
            m_EnterpriseProjectFlag15 = null;
            m_EnterpriseProjectFlag16 = null;
            m_EnterpriseProjectFlag17 = null;
            m_EnterpriseProjectFlag18 = null;
            m_EnterpriseProjectFlag19 = null;
            m_EnterpriseProjectFlag20 = null;
            m_EnterpriseProjectNumber1 = null;
            m_EnterpriseProjectNumber2 = null;
            m_EnterpriseProjectNumber3 = null;
            m_EnterpriseProjectNumber4 = null;
            m_EnterpriseProjectNumber5 = null;
            m_EnterpriseProjectNumber6 = null;
            m_EnterpriseProjectNumber7 = null;
            m_EnterpriseProjectNumber8 = null;
            m_EnterpriseProjectNumber9 = null;
            m_EnterpriseProjectNumber10 = null;
            m_EnterpriseProjectNumber11 = null;
            m_EnterpriseProjectNumber12 = null;
            m_EnterpriseProjectNumber13 = null;
            m_EnterpriseProjectNumber14 = null;
            m_EnterpriseProjectNumber15 = null;
            m_EnterpriseProjectNumber16 = null;
            m_EnterpriseProjectNumber17 = null;
            m_EnterpriseProjectNumber18 = null;
            m_EnterpriseProjectNumber19 = null;
            m_EnterpriseProjectNumber20 = null;
            m_EnterpriseProjectNumber21 = null;
            m_EnterpriseProjectNumber22 = null;
            m_EnterpriseProjectNumber23 = null;
            m_EnterpriseProjectNumber24 = null;
            m_EnterpriseProjectNumber25 = null;
            m_EnterpriseProjectNumber26 = null;
            m_EnterpriseProjectNumber27 = null;
            m_EnterpriseProjectNumber28 = null;
            m_EnterpriseProjectNumber29 = null;
            m_EnterpriseProjectNumber30 = null;
            m_EnterpriseProjectNumber31 = null;
            m_EnterpriseProjectNumber32 = null;
            m_EnterpriseProjectNumber33 = null;
            m_EnterpriseProjectNumber34 = null;
            m_EnterpriseProjectNumber35 = null;
            m_EnterpriseProjectNumber36 = null;
            m_EnterpriseProjectNumber37 = null;
            m_EnterpriseProjectNumber38 = null;
            m_EnterpriseProjectNumber39 = null;
            m_EnterpriseProjectNumber40 = null;
            m_EnterpriseResourceMultiValue20 = null;
            m_EnterpriseResourceMultiValue21 = null;
            m_EnterpriseResourceMultiValue22 = null;
            m_EnterpriseResourceMultiValue23 = null;
            m_EnterpriseResourceMultiValue24 = null;
            m_EnterpriseResourceMultiValue25 = null;
            m_EnterpriseResourceMultiValue26 = null;
            m_EnterpriseResourceMultiValue27 = null;
            m_EnterpriseResourceMultiValue28 = null;
            m_EnterpriseResourceMultiValue29 = null;
            m_ExternalTask = null;
            m_ExternalPredecessor = null;
            m_ExternalSuccessor = null;
            m_Finish = null;
            m_FinishSlack = null;
            m_FinishVariance = null;
            m_Finish1 = null;
            m_Finish2 = null;
            m_Finish3 = null;
            m_Finish4 = null;
            m_Finish5 = null;
            m_Finish6 = null;
            m_Finish7 = null;
            m_Finish8 = null;
            m_Finish9 = null;
            m_Finish10 = null;
            m_FixedCost = null;
            m_FixedCostAccrual = null;
            m_Flag1 = null;
            m_Flag2 = null;
            m_Flag3 = null;
            m_Flag4 = null;
            m_Flag5 = null;
            m_Flag6 = null;
            m_Flag7 = null;
            m_Flag8 = null;
            m_Flag9 = null;
            m_Flag10 = null;
            m_Flag11 = null;
            m_Flag12 = null;
            m_Flag13 = null;
            m_Flag14 = null;
            m_Flag15 = null;
            m_Flag16 = null;
            m_Flag17 = null;
            m_Flag18 = null;
            m_Flag19 = null;
            m_Flag20 = null;
            m_FreeSlack = null;
            m_GroupBySummary = null;
            m_HideBar = null;
            m_IgnoreResourceCalendar = null;
            m_LateFinish = null;
            m_LateStart = null;
            m_LevelAssignments = null;
            m_LevelingCanSplit = null;
            m_LevelingDelay = null;
            m_LinkedFields = null;
            m_Marked = null;
            m_Milestone = null;
            m_Number1 = null;
            m_Number2 = null;
            m_Number3 = null;
            m_Number4 = null;
            m_Number5 = null;
            m_Number6 = null;
            m_Number7 = null;
            m_Number8 = null;
            m_Number9 = null;
            m_Number10 = null;
            m_Number11 = null;
            m_Number12 = null;
            m_Number13 = null;
            m_Number14 = null;
            m_Number15 = null;
            m_Number16 = null;
            m_Number17 = null;
            m_Number18 = null;
            m_Number19 = null;
            m_Number20 = null;
            m_Overallocated = null;
            m_OvertimeCost = null;
            m_OvertimeWork = null;
            m_PhysicalPercentComplete = null;
            m_Predecessors = null;
            m_PreleveledFinish = null;
            m_PreleveledStart = null;
            m_Recurring = null;
            m_RegularWork = null;
            m_RemainingCost = null;
            m_RemainingDuration = null;
            m_RemainingOvertimeCost = null;
            m_RemainingOvertimeWork = null;
            m_RemainingWork = null;
            m_ResourceGroup = null;
            m_ResourceInitials = null;
            m_ResourceNames = null;
            m_ResourcePhonetics = null;
            m_ResponsePending = null;
            m_Resume = null;
            m_Rollup = null;
            m_ScheduledDuration = null;
            m_ScheduledFinish = null;
            m_ScheduledStart = null;
            m_SPI = null;
            m_TCPI = null;
            m_Start = null;
            m_StartSlack = null;
            m_StartVariance = null;
            m_Start1 = null;
            m_Start2 = null;
            m_Start3 = null;
            m_Start4 = null;
            m_Start5 = null;
            m_Start6 = null;
            m_Start7 = null;
            m_Start8 = null;
            m_Start9 = null;
            m_Start10 = null;
            m_Status = null;
            m_Stop = null;
            m_SubprojectReadonly = null;
            m_Successors = null;
            m_Summary = null;
            m_SV = null;
            m_SVPercent = null;
            m_TaskCalendar = null;
            m_TaskMode = null;
            m_TeamStatusPending = null;
            m_TotalSlack = null;
            m_Type = null;
            m_UndoPredecessors = null;
            m_UndoSuccessors = null;
            m_UniqueIDPredecessors = null;
            m_UniqueIDSuccessors = null;
            m_UpdateNeeded = null;
            m_VAC = null;
            m_WBSPredecessors = null;
            m_WBSSuccessors = null;
            m_Work = null;
            m_WorkVariance = null;
            // The cached calendars are released as well, so after disposal any calendar lookup
            // will not find a cached result.
            m_CachedTaskCalendar = null;
            m_CachedTaskCalendarForDuration = null;
            m_Agile = null;
            m_BoardStatus = null;
            m_Sprint = null;
            m_SubPrjInfo = null;
            m_SubprojectReadonly = null;
            m_ProgressLineStart = null;
        }

        #endregion

        #region Individual Field Editing Support

        /// <summary>
        /// This method is used to set a number of fields in response to an update
        /// to this task's ActualDuration. Note that for convenience, newValue
        /// is in tenths of minutes, which is the format used internally by Microsoft
        /// Project.
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns></returns>
        private bool SetFieldActualDuration(string newValue)
        {
            // Edits to an inactive task are refused before any parsing is done, so the text is not
            // even checked.
            if (!IsActive)
            {
                return (false);
            }
            // The value is converted using the parent file, which may fail or give a duration that
            // is not marked correct.
            MPPDuration act = new MPPDuration(ParentFile, newValue);
            bool ok = SetFieldActualDuration(act);
            return (ok);
        }

        /// <summary>
        /// Keeps Duration at least as long as the actual duration, then sets the percent complete
        /// from the ratio of the two.
        /// </summary>
        private bool SetFieldActualDuration(MPPDuration newActualDuration)
        {
            //Validate the input
            if (!IsActive)
            {
                return (false);
            }
            if (newActualDuration == null)
            {
                throw new ArgumentNullException("newActualDuration");
            }
            // The old value is captured before any units are changed, so the comparison below uses
            // the value the task had on entry.
            MPPDuration oldActualDuration = ActualDuration;
            TimeUnitsEnum timeUnit = newActualDuration.Type;
            // Duration and RemainingDuration are switched to the new value's units before the
            // comparison and the division below. This happens even when the method then returns
            // false because nothing changed.
            if (timeUnit != Duration.Type)
            {
                Duration.ChangeUnits(timeUnit);
            }
            if (timeUnit != RemainingDuration.Type)
            {
                RemainingDuration.ChangeUnits(timeUnit);
            }
            // An actual duration with the same MppValue as the current one is not an edit, so the
            // method returns false and leaves the percent complete alone.
            if (ActualDuration != null && newActualDuration.MppValue == oldActualDuration.MppValue)
            {
                return (false);
            }
            bool ok = false;
            // An actual duration longer than the planned one stretches the planned duration to
            // match it. For example, with a planned 4 days and an actual 6 days, Duration becomes
            // 6 days.
            if (newActualDuration.MppValue > Duration.MppValue)
            {
                MPPDuration newDuration = new MPPDuration(ParentFile, newActualDuration);
                // The new duration is a copy of the actual duration, passed in together with its
                // text form. SetFieldDuration then runs its own rescaling of the percent complete
                // and its own finish update.
                ok |= SetFieldDuration(newDuration, newDuration.ToString());
                // The finish is recomputed only when the duration was actually changed.
                if (ok)
                {
                    //Note that we want to set the finish date without using Control.FixedDuration
                    //and while treating the finish date as read-only
                    SetFinish(false);
                }
            }
            // Duration may already have been stretched above, so the percent works out to 100
            // whenever the actual exceeded the plan. An actual of 2 days against a planned 4 days
            // gives 50.
            double percent = ((newActualDuration.MppValue / Duration.MppValue) * 100.0);
            MPPPercent complete = new MPPPercent(ParentFile, percent);
            // Whatever the duration step returned, the result is ORed with the outcome of setting
            // the percent complete.
            ok |= SetFieldPercentComplete(complete);
            return (ok);
        }

        /// <summary>
        /// This method is used to set a number of fields in response to an update
        /// to this task's ActualFinish
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns></returns>
        private bool SetFieldActualFinish(string newValue)
        {
            if (!IsActive)
            {
                return (false);
            }
            //Convert from string to date
            DateTime newDate;
            // An empty string or NA, in any letter case, means the actual finish is being cleared.
            // It is turned into DateTime.MinValue, which the typed overload treats as removing the
            // date.
            if (newValue == string.Empty || newValue.ToUpperInvariant() == "NA")
            {
                newDate = DateTime.MinValue;
            }
            else if (!ParseDate(newValue, out newDate, true))
            {
                // Text that cannot be parsed leaves the task unchanged and returns false.
                return (false);
            }
            // The parsed date, or MinValue, is wrapped so the typed overload can work on the task
            // directly.
            MPPDate actualFinish = new MPPDate(ParentFile, newDate);
            //Modify the task
            bool ok = SetFieldActualFinish(actualFinish);
            return (ok);
        }

        /// <summary>
        /// Records an actual finish and marks the task 100% complete. It first makes sure an actual
        /// start exists and does not fall after the finish.
        /// </summary>
        private bool SetFieldActualFinish(MPPDate newActualFinish)
        {
            if (!IsActive)
            {
                return (false);
            }
            if (newActualFinish == null)
            {
                throw new ArgumentNullException("newActualFinish");
            }
            bool ok = false;
            // MinValue is the way a clear request arrives, from the string overload or from any
            // other caller.
            if (newActualFinish.Date == DateTime.MinValue)
            {
                //Note that if we are removing an ActualFinish date, we need to also remove an ActualStart date.
                DateTime currentStart = ActualStart.Date;
                // Clearing the finish sets the percent complete to 0. The actual start captured
                // just above is then written back through SetFieldActualStart, which also moves
                // the scheduled start to that date. The start is left in place, not removed.
                MPPPercent complete = new MPPPercent(ParentFile, 0m);
                ok |= SetFieldPercentComplete(complete);
                // Only a real start date is written back. If none was recorded, there is nothing
                // to restore.
                if (currentStart != DateTime.MinValue)
                {
                    SetFieldActualStart(new MPPDate(ParentFile, currentStart));
                }
                return (ok);
            }
            // A finish cannot be recorded without a start, so the scheduled start, in its string
            // form, becomes the actual start.
            if (ActualStart == null || ActualStart.Date == DateTime.MinValue)
            {
                ok |= SetFieldActualStart(ScheduledStart.ToString());
            }
            // An actual finish earlier than the actual start pulls the actual start back to the
            // same date. For example, a start on the 10th and a finish on the 8th leaves both on
            // the 8th.
            if (newActualFinish.Date < ActualStart.Date)
            {
                ok |= SetFieldActualStart(newActualFinish.ToString());
            }
            //Must set this first, otherwise SetFieldDuration will actually override our value
            m_ActualFinish = newActualFinish;
            //May need to update the Duration variance as well
            m_Finish.Date = newActualFinish.Date;
            // Duration is recomputed from the new finish date. A zero result marks the task as a
            // milestone.
            SetDuration();
            if (Duration.Duration == 0)
            {
                Milestone.Bool = true;
            }
            // Recording an actual finish always makes the task fully complete. The return value
            // reflects only the sub-calls, not the direct field assignments made above.
            MPPPercent pc = new MPPPercent(ParentFile, 100m);
            ok |= SetFieldPercentComplete(pc);
            return (ok);
        }

        /// <summary>
        /// This method is used to set a number of fields in response to an update
        /// to this task's ActualStart
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns></returns>
        private bool SetFieldActualStart(string newValue)
        {
            if (!IsActive)
            {
                return (false);
            }
            //Convert from string to date
            DateTime newDate;
            if (newValue == string.Empty || newValue.ToUpperInvariant() == "NA")
            {
                newDate = DateTime.MinValue;
            }
            else if (!ParseDate(newValue, out newDate, false))
            {
                return (false);
            }
            // An empty string or NA becomes MinValue, so the typed overload treats it as removing
            // the actual start. The ParseDate flag here differs from the one the finish parser
            // passes.
            MPPDate actualStart = new MPPDate(ParentFile, newDate);
            //Modify the task
            bool ok = SetFieldActualStart(actualStart);
            return (ok);
        }

        /// <summary>
        /// After the inactive and null checks, this always returns true, even when the date did not
        /// change.
        /// </summary>
        private bool SetFieldActualStart(MPPDate newActualStart)
        {
            if (!IsActive)
            {
                return (false);
            }
            if (newActualStart == null)
            {
                throw new ArgumentNullException("newActualStart");
            }
            // The scheduled start follows the actual start. Removing the actual start leaves the
            // scheduled start where it is and removes progress, so percent complete is reset to 0.
            ActualStart = newActualStart;
            if (ActualStart.Date == DateTime.MinValue)
            {
                SetFieldPercentComplete("0");
            }
            else
            {
                m_Start.Date = newActualStart.Date;
            }
            // Callers ORing this result into their own flag will always see a change once this is
            // reached.
            return (true);
        }

        /// <summary>
        /// This method is used to set a number of fields in response to an update
        /// to this task's ActualWork
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns></returns>
        private bool SetFieldActualWork(string newValue)
        {
            if (!IsActive)
            {
                return (false);
            }
            // A null or empty value is refused, unlike the date setters, which treat empty text as
            // a request to clear the field.
            if (String.IsNullOrEmpty(newValue))
            {
                return (false);
            }
            // The text is converted using the parent file before the typed overload checks it.
            MPPWork actWork = new MPPWork(ParentFile, newValue);
            //Modify the task
            return SetFieldActualWork(actWork);
        }

        /// <summary>
        /// Raises Work so that it covers the actual work, and sets the percent complete from the
        /// ratio of actual work to Work.
        /// </summary>
        private bool SetFieldActualWork(MPPWork newActualWork)
        {
            if (!IsActive)
            {
                return (false);
            }
            if (newActualWork == null)
            {
                throw new ArgumentNullException("newActualWork");
            }
            //Validate the input
            if (newActualWork.correct && newActualWork.Work < 0)
            {
                // A negative amount is refused only when the value parsed correctly. A value that
                // did not parse correctly passes this check.
                throw new FormatException(ParentFile.Lang.ValueForKey("kDuration_ErrorMessage"));
            }
            // Setting the same MppValue again is not an edit, so the method returns false.
            MPPWork oldActualWork = ActualWork;
            if (oldActualWork != null && newActualWork.MppValue == oldActualWork.MppValue)
            {
                return (false);
            }
            bool ok = false;
            bool geq = false;
            //For reasons that aren't clear, if we are setting the work before the values
            //are available, we need to resest the duration to the span of work
            if (Work.MppValue == 0.0 && Unassigned)
            {
                // Finds the task's calendar so that the working time between Start and Finish can
                // be measured.
                MPXCalendar pc = GetCalendar(false, false);
                // The span measured here uses the task's splits, so breaks in the work are not
                // counted.
                TimeSpan ts = pc.getDuration((DateTime)Start, (DateTime)Finish, m_splits);
                // A zero span leaves Work at zero. In that case the comparison below still raises
                // Work to the new actual if the actual is larger.
                if (ts.Ticks > 0)
                {
                    MPPWork newWork = new MPPWork(ParentFile, ts);
                    ok |= SetFieldWork(newWork);
                    geq = true;
                }
            }
            // Work is never left below the actual work. For example, actual work of 10 hours
            // against Work of 8 hours sets Work to 10 hours.
            if (newActualWork.MppValue > Work.MppValue)
            {
                ok |= SetFieldWork(newActualWork.ToString());
                geq = true;
            }
            //Note that if we are setting the work before the values
            //are available, we need to resest the duration to the span of work, no matter the edges
            if (geq && Unassigned && Type.TaskType != MPPTaskTypeEnum.FIXED_DURATION)
            {
                // When an unassigned task that is not fixed duration had its Work raised, its
                // splits are dropped and its finish is recalculated from Start across the span of
                // the new Work. Duration is then derived from that finish.
                m_splits.Clear();
                // The finish comes from the work span, so Duration follows the work and not the
                // other way round.
                Finish.Date = getFinishWorkUnassigned((DateTime)Start, Work.Span());
                SetDuration();
            }
            // The result is capped at 100. For example, 6 hours of actual work against 8 hours of
            // Work gives 75.
            decimal percent = Math.Min(100.0m, newActualWork.Work / Work.Work * 100.0m);
            MPPPercent complete = new MPPPercent(ParentFile, percent);
            ok |= SetFieldPercentComplete(complete);
            return (ok);
        }

        /// <summary>
        /// This method is used to set a number of fields in response to an update to the duration string.
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns></returns>
        private bool SetFieldDuration(string newValue)
        {
            // Parsing here checks the text. The original text is passed on as well, so a manual
            // task can keep text that is not a valid duration.
            MPPDuration newDuration = new MPPDuration(ParentFile, newValue);  //only for data validation
            bool ok = SetFieldDuration(newDuration, newValue);
            return (ok);
        }

        /// <summary>
        /// This method is used to set a number of fields in response to an edit of the task's duration
        /// </summary>
        /// <param name="newDuration"></param>
        /// <param name="textValue"></param>
        /// <returns></returns>
        private bool SetFieldDuration(MPPDuration newDuration, string textValue)
        {
            //Validate the input - for the moment, let it through
            if (newDuration.correct && newDuration.Duration < 0)  // duration is string from ui.
            {
                // A negative duration that parsed correctly is rejected with the file's localized
                // message.
                throw new FormatException(ParentFile.Lang.ValueForKey("kDuration_ErrorMessage"));
            }
            // Text that did not parse as a duration is kept only by manual tasks.
            MPPDuration oldDuration;
            if (!newDuration.correct)
            {
                if (IsManual)
                {
                    bool ok = false;
                    // Storing free text as the duration removes any progress on a manual task, so
                    // a percent complete other than zero is reset to 0%.
                    if ((int)PercentComplete != 0)
                    {
                        ok = SetFieldPercentComplete("0%");
                    }
                    // The text is kept as given. The numeric m_Duration is not changed on this
                    // path.
                    m_ManualDurationText = textValue;
                    return (ok);
                }
                // An automatic task cannot hold a duration that did not parse, so the edit is
                // refused.
                return (false);
            }
            // The old duration is kept so that, on the automatic path below, the percent complete
            // can be rescaled from it.
            oldDuration = m_Duration;
            if (IsManual)
            {
                // An edit counts as no change only when the amount, the units and the absence of
                // stored text all match. A manual task that had text will always accept a proper
                // duration.
                if (oldDuration.Duration == newDuration.Duration && oldDuration.Type == newDuration.Type && m_ManualDurationText == null)
                {
                    return (false);
                }
                // A valid duration replaces any stored text, so the text no longer stands for the
                // duration.
                m_ManualDurationText = null;
                m_Duration = newDuration;
                UpdateSplits();
                // A zero duration marks the task as a milestone, and any other duration clears
                // that mark.
                m_Milestone.Bool = (m_Duration.Duration == 0);
                m_Estimated.Bool = false;
                SetActualAndRemainingDuration();
                SetScheduled();
                //Note that we want to set the finish date without using Control.FixedDuration
                //and while treating the finish date as read-only
                SetFinish(false);
                // On manual tasks, early finish is copied straight from the recomputed finish.
                m_EarlyFinish.Date = m_Finish.Date;
                SetAssignments();
                SetWorkCost();
                SetMetrics(false, true);
                return (true);
            }
            // Summary tasks get their duration from their children, so a direct edit is refused
            // here.
            if (Summary.Bool)
            {
                return (false);
            }
            // Unlike the manual path, the automatic path takes the estimated flag from the parsed
            // duration.
            m_Duration = newDuration;
            UpdateSplits();
            m_Milestone.Bool = (m_Duration.Duration == 0);
            m_Estimated.Bool = m_Duration.Estimated;
            // The percent complete is rescaled only when some progress exists. A task at 0% stays
            // at 0% whatever the new duration.
            if (m_PercentComplete.Percent > 0.0M)
            {
                // Completed time is kept fixed while the total changes, so percent scales by old
                // over new. For example, 50% of 4 days becomes 25% of 8 days. An old duration of
                // zero gives 0%; a new duration of zero gives 100%.
                m_PercentComplete.Percent = (oldDuration.MppValue > 0.0D && newDuration.MppValue == 0.0D) ? 100.0M : m_PercentComplete.Percent * (decimal)((oldDuration.MppValue > 0.0D) ? (oldDuration.MppValue / newDuration.MppValue) : 0.0D);
                // Rescaling can push the value past 100, for example 50% of 4 days becoming 100%
                // of 2 days. It is then capped, and the actual finish is set to the recomputed
                // finish.
                if (m_PercentComplete.Percent >= 100.0M)
                {
                    m_PercentComplete.Percent = 100.0M;
                    SetFinish(false);
                    m_ActualFinish.Date = (DateTime)m_Finish;
                }
                else
                {
                    SetFinish(false);
                    // Below 100%, the task is not finished, so any actual finish is cleared after
                    // the finish date is recomputed.
                    m_ActualFinish.Date = DateTime.MinValue;
                }
                // The work percent is set equal to the rescaled duration percent.
                m_PercentWorkComplete.Percent = m_PercentComplete.Percent;
            }
            // The actual and remaining durations are brought into line with the new duration and
            // percent, and the peak is recalculated afterwards.
            SetActualAndRemainingDuration();
            SetPeak();
            return (true);
        }

        #endregion
    }
}
