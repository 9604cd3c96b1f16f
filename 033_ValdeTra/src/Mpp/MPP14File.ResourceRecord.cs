/*
 * Fills one Resource from the raw records read for it: a fixed-layout byte array, a metadata array
 * of bit flags, an optional second metadata array, and a variable-data store queried by resource
 * id and a numeric key. The unique id is set first, then the calendar is chosen, then the resource
 * type is decided. The type must come before the overtime rate and the calendar assignment,
 * because both read it. The remaining fields are either read at format-dependent offsets or set to
 * fixed defaults such as zero, false, DateTime.MinValue or empty strings. A non-work resource can
 * also cause its calendar to be removed from the file's shared calendar list.
 */
using System;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// This class represents the layout of the resource block data
    /// in a Microsoft Project file.
    /// </summary>
    internal partial class MPP14File
    {
        /// <summary>
        /// This method processes the resource datablock.
        /// </summary>
        /// <param name="file">parent MPP file</param>
        /// <param name="resource">resource to be read</param>
        /// <param name="data">resource fixed data</param>
        /// <param name="metaData">resource meta data</param>
        /// <param name="meta2Data">resource sv meta data</param>
        /// <param name="rscVarData">resource variable length data</param>
        /// <param name="resourceCalendarMap">sorted list of id vs resource objects</param>
        /// <param name="UniqueID">current resource unique id</param>
        internal static void processResource14(MPPFile file, Resource resource, byte[] data, byte[] metaData,
            byte[] meta2Data, Var2Data rscVarData, SortedList resourceCalendarMap, int UniqueID,
            bool allow2013 = true)
        {
            // Both keys get the same value. calendarKey is used for the calendar lookup and the
            // Windows account read; resourceId, or UniqueID itself, is used for every other
            // variable-data read.
            int calendarKey, resourceId;

            calendarKey = resourceId = UniqueID;
            // Setting UniqueID first means the resource already carries its id when it is handed
            // to the MPPWork values built below.
            resource.UniqueID = resourceId;

            MPXCalendar resourceCalendar;
            bool resourceHasCustomCalendar = false;
            // The calendar map is keyed by resource unique id. A hit means the resource has its
            // own calendar, and the flag set here later renames that calendar after the resource.
            if (resourceCalendarMap.Contains(calendarKey))
            {
                resourceCalendar = (MPXCalendar)resourceCalendarMap[calendarKey];
                resourceHasCustomCalendar = true;
            }
            else
            {
                // Without a dedicated calendar the resource shares the project calendar object.
                // Later steps treat that shared calendar differently: it is not renamed, and it is
                // only removed for non-work resources if it is not a base calendar.
                resourceCalendar = file.GetProjectCalendar();
            }

            // Every fixed-data offset in this method depends on the format: the later layout is
            // used only when the file is from 2013 and the caller has not passed allow2013 as
            // false, so a caller can force the older layout on a 2013 file.
            // The short is the standard rate's time unit; 8 (no time unit) marks a resource that
            // is not a work resource.
            resource.Type = new MPPResourceType(file,
                MPPUtility.getShort(data, file.IsFrom2013 && allow2013 ? 166 : 8) == 8 ? MPPResourceTypeEnum.MATERIAL : MPPResourceTypeEnum.WORK
            );
            // For HPP files, a value of 8 in byte 170 overrides the rate-unit test above and
            // forces MATERIAL. This check reads byte 170 whatever allow2013 is, so data must be at
            // least 171 bytes long for HPP files.
            if (file.IsFromHPP && data[170] == 8)
                resource.Type.ResourceType = MPPResourceTypeEnum.MATERIAL;
            // In the later layout, the value 1 in the same byte 170 marks a material resource.
            // Neither check can turn a resource back into WORK; they only promote it to MATERIAL.
            if (file.IsFrom2013 && allow2013 && data[170] == 1)
                resource.Type.ResourceType = MPPResourceTypeEnum.MATERIAL;

            // meta2Data is optional: when it is null, no resource becomes a cost resource. When
            // bit 0x10 of byte 8 is set, the later layout makes any resource COST. The older
            // layout converts only resources already judged MATERIAL, so an older-layout WORK
            // resource with the bit set stays WORK.
            if (meta2Data != null && (meta2Data[8] & 0x10) != 0)
            {
                if ((!(file.IsFrom2013 && allow2013) && resource.Type.ResourceType == MPPResourceTypeEnum.MATERIAL) ||
                    file.IsFrom2013 && allow2013)
                    resource.Type.ResourceType = MPPResourceTypeEnum.COST;
            }

            // Accrual method is a short at offset 80 in the later layout and 12 in the older one.
            resource.AccrueAt = new MPPAccrueAt(file,
                MPPUtility.getShort(data, file.IsFrom2013 && allow2013 ? 80 : 12)
            );
            // Actual cost is an eight-byte double at 32 or 132.
            resource.ActualCost = new MPPCost(file,
                MPPUtility.getDouble(data, file.IsFrom2013 && allow2013 ? 32 : 132)
            );
            // Actual start and finish are not read from the data. Both are set to
            // DateTime.MinValue.
            resource.ActualFinish = new MPPDate(file, DateTime.MinValue);
            // Only the later layout sets actual overtime cost here. For the older layout the
            // property keeps whatever value it had before this call.
            if (file.IsFrom2013 && allow2013)
                resource.ActualOvertimeCost = new MPPCost(file,
                    MPPUtility.getDouble(data, file.IsFrom2013 && allow2013 ? 138 : 172)
                );

            // Actual overtime work is not read and is always zero.
            resource.ActualOvertimeWork = new MPPWork(file, 0, resource);
            resource.ActualStart = new MPPDate(file, DateTime.MinValue);

            // Actual work is read as a double at 56 or 60. It is the numerator of
            // PercentWorkComplete at the end of the method.
            resource.ActualWork = new MPPWork(file,
                MPPUtility.getDouble(data, file.IsFrom2013 && allow2013 ? 56 : 60),
                resource
            );
            // ACWP, BCWP and BCWS are fixed at zero. CV and SV below are computed from these
            // values.
            resource.ACWP = new MPPCost(file,
                0
            );
            // Assignment-level fields have no source in the resource record and get fixed
            // defaults. Every fixed duration in this method uses zero with -1 as the third
            // argument.
            resource.AssignmentDelay = new MPPDuration(file, 0, -1);
            resource.Assignment = new MPPBool(file, false);


            resource.AssignmentUnits = new MPPPercent(file, 0);

            // The available-from and available-to timestamps sit four bytes apart in both layouts:
            // 158/162 in the later layout and 20/24 in the older one.
            resource.AvailableFrom = new MPPDate(file,
                MPPUtility.getTimestamp(data, file.IsFrom2013 && allow2013 ? 158 : 20)
            );

            resource.AvailableTo = new MPPDate(file,
                MPPUtility.getTimestamp(data, file.IsFrom2013 && allow2013 ? 162 : 24)
            );

            // Taken from whichever calendar was chosen above. For any non-work resource this is
            // overwritten with null in the calendar step near the end.
            resource.BaseCalendar = resourceCalendar.BaseCalendarName;

            // Baseline values come from the variable-data store. Cost uses key 17, work key 15,
            // start 259 and finish 260.
            resource.BaselineCost = new MPPCost(file,
                rscVarData.getDouble(resourceId, 17)
            );

            resource.BaselineFinish = new MPPDate(file,
                rscVarData.getTimestamp(resourceId, 260)
            );

            resource.BaselineStart = new MPPDate(file,
                rscVarData.getTimestamp(resourceId, 259)
            );

            resource.BaselineWork = new MPPWork(file,
                rscVarData.getDouble(resourceId, 15)
            );

            // Numbered baselines follow a stride of ten keys: for baseline n, the cost key is 333
            // + 10n and the work key is one less. Baseline5 therefore reads cost from 383 and work
            // from 382, and Baseline10 reads 433 and 432.
            resource.Baseline1Cost = new MPPCost(file,
                rscVarData.getDouble(resourceId, 343)
            );

            resource.Baseline1Work = new MPPWork(file,
                rscVarData.getDouble(resourceId, 342)
            );

            // From here the reads pass UniqueID instead of resourceId. The two hold the same
            // value, so the key is unchanged.
            resource.Baseline2Cost = new MPPCost(file,
                rscVarData.getDouble(UniqueID, 353)
            );

            resource.Baseline2Work = new MPPWork(file,
                rscVarData.getDouble(UniqueID, 352)
            );

            resource.Baseline3Cost = new MPPCost(file,
                rscVarData.getDouble(UniqueID, 363)
            );

            resource.Baseline3Work = new MPPWork(file,
                rscVarData.getDouble(UniqueID, 362)
            );

            resource.Baseline4Cost = new MPPCost(file,
                rscVarData.getDouble(UniqueID, 373)
            );

            resource.Baseline4Work = new MPPWork(file,
                rscVarData.getDouble(UniqueID, 372)
            );

            resource.Baseline5Cost = new MPPCost(file,
                rscVarData.getDouble(UniqueID, 383)
            );

            resource.Baseline5Work = new MPPWork(file,
                rscVarData.getDouble(UniqueID, 382)
            );

            resource.Baseline6Cost = new MPPCost(file,
                rscVarData.getDouble(UniqueID, 393)
            );

            resource.Baseline6Work = new MPPWork(file,
                rscVarData.getDouble(UniqueID, 392)
            );

            resource.Baseline7Cost = new MPPCost(file,
                rscVarData.getDouble(UniqueID, 403)
            );

            resource.Baseline7Work = new MPPWork(file,
                rscVarData.getDouble(UniqueID, 402)
            );

            resource.Baseline8Cost = new MPPCost(file,
                rscVarData.getDouble(UniqueID, 413)
            );

            resource.Baseline8Work = new MPPWork(file,
                rscVarData.getDouble(UniqueID, 412)
            );

            resource.Baseline9Cost = new MPPCost(file,
                rscVarData.getDouble(UniqueID, 423)
            );

            resource.Baseline9Work = new MPPWork(file,
                rscVarData.getDouble(UniqueID, 422)
            );

            resource.Baseline10Cost = new MPPCost(file,
                rscVarData.getDouble(UniqueID, 433)
            );

            resource.Baseline10Work = new MPPWork(file,
                rscVarData.getDouble(UniqueID, 432)
            );

            // Earned-value inputs are not read; both are zero.
            resource.BCWP = new MPPCost(file, 0);

            resource.BCWS = new MPPCost(file, 0);

            resource.CanLevel = new MPPBool(file, false);

            // Resource code is a Unicode string under key 10.
            resource.Code = rscVarData.getUnicodeString(UniqueID, 10);

            resource.Confirmed = new MPPBool(file, false); ;

            // Total cost is a double at 40 or 140, and cost per use is a double at 72 or 84.
            resource.Cost = new MPPCost(file,
            MPPUtility.getDouble(data, file.IsFrom2013 && allow2013 ? 40 : 140)
            );

            resource.CostPerUse = new MPPCost(file,
            MPPUtility.getDouble(data, file.IsFrom2013 && allow2013 ? 72 : 84)
            );

            // No cost rate table is read; the value is always NONE.
            resource.CostRateTable = new MPPCostRateTable(file, MPPCostRateTableEnum.NONE);

            // Custom costs are fetched as raw byte arrays and decoded with getDouble2. Cost1 to
            // Cost3 use keys 123 to 125, and Cost4 to Cost10 use the contiguous keys 166 to 172.
            resource.Cost1 = new MPPCost(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 123))
            );
            resource.Cost2 = new MPPCost(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 124))
            );
            resource.Cost3 = new MPPCost(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 125))
            );
            resource.Cost4 = new MPPCost(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 166))
            );
            resource.Cost5 = new MPPCost(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 167))
            );
            resource.Cost6 = new MPPCost(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 168))
            );
            resource.Cost7 = new MPPCost(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 169))
            );
            resource.Cost8 = new MPPCost(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 170))
            );
            resource.Cost9 = new MPPCost(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 171))
            );
            resource.Cost10 = new MPPCost(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 172))
            );
            // Creation date is a timestamp under key 726.
            resource.Created = new MPPDate(file,
                rscVarData.getTimestamp(UniqueID, 726)
            );

            // This must follow the BCWP and ACWP assignments above. With both fixed at zero, CV is
            // computed from two zero costs.
            resource.CV = resource.BCWP - resource.ACWP;
            // Only the later layout reads this, from bit 0x01 of metadata byte 12. For the older
            // layout the property keeps whatever value it had before this call.
            if (file.IsFrom2013 && allow2013)
                resource.CollapsedInResourceUsage = MPPUtility.hasFlag(metaData, 12, 0x01);
            // Custom dates Date1 to Date10 occupy the contiguous keys 173 to 182. Each raw array
            // is converted by MPPUtility.getTimestamp.
            resource.Date1 = new MPPDate(file, 
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 173))
            );
            resource.Date2 = new MPPDate(file, 
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 174))
            );
            resource.Date3 = new MPPDate(file, 
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 175))
            );
            resource.Date4 = new MPPDate(file, 
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 176))
            );
            resource.Date5 = new MPPDate(file, 
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 177))
            );
            resource.Date6 = new MPPDate(file, 
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 178))
            );
            resource.Date7 = new MPPDate(file, 
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 179))
            );
            resource.Date8 = new MPPDate(file, 
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 180))
            );
            resource.Date9 = new MPPDate(file, 
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 181))
            );
            resource.Date10 = new MPPDate(file, 
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 182))
            );
            // Each custom duration is built from a pair of variable-data keys. The first three
            // pair key n with n + 3, for example 117 with 120. Duration4 to Duration10 pair 183 to
            // 189 with 245 to 251, so Duration7 uses 186 and 248.
            resource.Duration1 = new MPPDuration(file,
                rscVarData.getArray(resourceId, 117, 120)
            );
            resource.Duration2 = new MPPDuration(file,
                rscVarData.getArray(resourceId, 118, 121)
            );
            resource.Duration3 = new MPPDuration(file,
                rscVarData.getArray(resourceId, 119, 122)
            );
            resource.Duration4 = new MPPDuration(file,
                rscVarData.getArray(resourceId, 183, 245)
            );
            resource.Duration5 = new MPPDuration(file,
                rscVarData.getArray(resourceId, 184, 246)
            );
            resource.Duration6 = new MPPDuration(file,
                rscVarData.getArray(resourceId, 185, 247)
            );
            resource.Duration7 = new MPPDuration(file,
                rscVarData.getArray(resourceId, 186, 248)
            );
            resource.Duration8 = new MPPDuration(file,
                rscVarData.getArray(resourceId, 187, 249)
            );
            resource.Duration9 = new MPPDuration(file,
                rscVarData.getArray(resourceId, 188, 250)
            );
            resource.Duration10 = new MPPDuration(file,
                rscVarData.getArray(resourceId, 189, 251)
            );
            // E-mail address is a Unicode string under key 35.
            resource.EmailAddress = rscVarData.getUnicodeString(resourceId, 35);
            // Enterprise fields are not read from any of the input blocks. They get fixed
            // defaults: false flags, zero costs and numbers, DateTime.MinValue dates, zero
            // durations with -1, and empty strings.
            resource.EnterpriseBaseCalendar = new MPPBool(file, false);
            resource.EnterpriseCost1 = new MPPCost(file,
                0
            );
            resource.EnterpriseCost2 = new MPPCost(file,
                 0
            );
            resource.EnterpriseCost3 = new MPPCost(file,
                 0
            );
            resource.EnterpriseCost4 = new MPPCost(file,
                 0
            );
            resource.EnterpriseCost5 = new MPPCost(file,
                 0
            );
            resource.EnterpriseCost6 = new MPPCost(file,
                 0
            );
            resource.EnterpriseCost7 = new MPPCost(file,
                 0
            );
            resource.EnterpriseCost8 = new MPPCost(file,
                 0
            );
            resource.EnterpriseCost9 = new MPPCost(file,
                 0
            );
            resource.EnterpriseCost10 = new MPPCost(file,
                0
            );
            // All thirty enterprise dates are DateTime.MinValue.
            resource.EnterpriseDate1 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate2 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate3 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate4 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate5 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate6 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate7 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate8 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate9 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate10 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate11 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate12 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate13 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate14 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate15 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate16 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate17 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate18 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate19 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate20 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate21 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate22 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate23 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate24 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate25 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate26 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate27 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate28 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate29 = new MPPDate(
                file,
                DateTime.MinValue
            );
            resource.EnterpriseDate30 = new MPPDate(
                file,
                DateTime.MinValue
            );
            // Enterprise durations use the same zero, -1 pair as the other fixed durations.
            resource.EnterpriseDuration1 = new MPPDuration(
                file,
                0, -1);
            resource.EnterpriseDuration2 = new MPPDuration(
                file,
                0, -1);
            resource.EnterpriseDuration3 = new MPPDuration(
                file,
                0, -1);
            resource.EnterpriseDuration4 = new MPPDuration(
                file,
                0, -1);
            resource.EnterpriseDuration5 = new MPPDuration(
                file,
                0, -1);
            resource.EnterpriseDuration6 = new MPPDuration(
                file,
                0, -1);
            resource.EnterpriseDuration7 = new MPPDuration(
                file,
                0, -1);
            resource.EnterpriseDuration8 = new MPPDuration(
                file,
                0, -1);

            resource.EnterpriseDuration9 = new MPPDuration(
                file,
                0, -1);
            resource.EnterpriseDuration10 = new MPPDuration(
                file,
                0, -1);
            // All twenty enterprise flags are false.
            resource.EnterpriseFlag1 = new MPPBool(
                file,
                false
            );
            resource.EnterpriseFlag2 = new MPPBool(
               file,
                false
            );
            resource.EnterpriseFlag3 = new MPPBool(
              file,
                false
            );
            resource.EnterpriseFlag4 = new MPPBool(
                file,
                false
            );
            resource.EnterpriseFlag5 = new MPPBool(
              file,
                false
            );
            resource.EnterpriseFlag6 = new MPPBool(
               file,
                false
            );
            resource.EnterpriseFlag7 = new MPPBool(
               file,
                false
            );
            resource.EnterpriseFlag8 = new MPPBool(
               file,
                false
            );
            resource.EnterpriseFlag9 = new MPPBool(
                file,
                false
            );
            resource.EnterpriseFlag10 = new MPPBool(
                file,
                false
            );
            resource.EnterpriseFlag11 = new MPPBool(
                file,
                false
            );
            resource.EnterpriseFlag12 = new MPPBool(
                file,
                false
            );
            resource.EnterpriseFlag13 = new MPPBool(
                file,
                false
            );
            resource.EnterpriseFlag14 = new MPPBool(
                file,
                false
            );
            resource.EnterpriseFlag15 = new MPPBool(
                file,
                false
            );
            resource.EnterpriseFlag16 = new MPPBool(
                file,
                false
            );
            resource.EnterpriseFlag17 = new MPPBool(
                file,
                false
            );
            resource.EnterpriseFlag18 = new MPPBool(
                file,
                false
            );
            resource.EnterpriseFlag19 = new MPPBool(
                file,
                false
            );
            resource.EnterpriseFlag20 = new MPPBool(
                file,
                false
            );
            // All forty enterprise numbers are zero.
            resource.EnterpriseNumber1 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber2 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber3 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber4 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber5 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber6 = new MPPNumber(
               file,
                0
            );
            resource.EnterpriseNumber7 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber8 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber9 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber10 = new MPPNumber(
               file,
                0
            );
            resource.EnterpriseNumber11 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber12 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber13 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber14 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber15 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber16 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber17 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber18 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber19 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber20 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber21 = new MPPNumber(
                 file,
                0
            );
            resource.EnterpriseNumber22 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber23 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber24 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber25 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber26 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber27 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber28 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber29 = new MPPNumber(
               file,
                0
            );
            resource.EnterpriseNumber30 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber31 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber32 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber33 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber34 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber35 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber36 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber37 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber38 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber39 = new MPPNumber(
                file,
                0
            );
            resource.EnterpriseNumber40 = new MPPNumber(
                file,
                0
            );
            // The enterprise flag for required values is false.
            resource.EnterpriseRequiredValues = new MPPBool(
                file,
                false
            );
            // Twenty-nine enterprise outline codes are set to empty strings.
            resource.EnterpriseResourceOutlineCode1 = "";
            resource.EnterpriseResourceOutlineCode2 = "";
            resource.EnterpriseResourceOutlineCode3 = "";
            resource.EnterpriseResourceOutlineCode4 = "";
            resource.EnterpriseResourceOutlineCode5 = "";
            resource.EnterpriseResourceOutlineCode6 = "";
            resource.EnterpriseResourceOutlineCode7 = "";
            resource.EnterpriseResourceOutlineCode8 = "";
            resource.EnterpriseResourceOutlineCode9 = "";
            resource.EnterpriseResourceOutlineCode10 = "";
            resource.EnterpriseResourceOutlineCode11 = "";
            resource.EnterpriseResourceOutlineCode12 = "";
            resource.EnterpriseResourceOutlineCode13 = "";
            resource.EnterpriseResourceOutlineCode14 = "";
            resource.EnterpriseResourceOutlineCode15 = "";
            resource.EnterpriseResourceOutlineCode16 = "";
            resource.EnterpriseResourceOutlineCode17 = "";
            resource.EnterpriseResourceOutlineCode18 = "";
            resource.EnterpriseResourceOutlineCode19 = "";
            resource.EnterpriseResourceOutlineCode20 = "";
            resource.EnterpriseResourceOutlineCode21 = "";
            resource.EnterpriseResourceOutlineCode22 = "";
            resource.EnterpriseResourceOutlineCode23 = "";
            resource.EnterpriseResourceOutlineCode24 = "";
            resource.EnterpriseResourceOutlineCode25 = "";
            resource.EnterpriseResourceOutlineCode26 = "";
            resource.EnterpriseResourceOutlineCode27 = "";
            resource.EnterpriseResourceOutlineCode28 = "";
            resource.EnterpriseResourceOutlineCode29 = "";
            resource.EnterpriseTeamMember = new MPPBool(
                file,
                false
            );

            // All forty enterprise text fields are empty strings.
            resource.EnterpriseText1 = "";
            resource.EnterpriseText2 = "";
            resource.EnterpriseText3 = "";
            resource.EnterpriseText4 = "";
            resource.EnterpriseText5 = "";
            resource.EnterpriseText6 = "";
            resource.EnterpriseText7 = "";
            resource.EnterpriseText8 = "";
            resource.EnterpriseText9 = "";
            resource.EnterpriseText10 = "";
            resource.EnterpriseText11 = "";
            resource.EnterpriseText12 = "";
            resource.EnterpriseText13 = "";
            resource.EnterpriseText14 = "";
            resource.EnterpriseText15 = "";
            resource.EnterpriseText16 = "";
            resource.EnterpriseText17 = "";
            resource.EnterpriseText18 = "";
            resource.EnterpriseText19 = "";
            resource.EnterpriseText20 = "";
            resource.EnterpriseText21 = "";
            resource.EnterpriseText22 = "";
            resource.EnterpriseText23 = "";
            resource.EnterpriseText24 = "";
            resource.EnterpriseText25 = "";
            resource.EnterpriseText26 = "";
            resource.EnterpriseText27 = "";
            resource.EnterpriseText28 = "";
            resource.EnterpriseText29 = "";
            resource.EnterpriseText30 = "";
            resource.EnterpriseText31 = "";
            resource.EnterpriseText32 = "";
            resource.EnterpriseText33 = "";
            resource.EnterpriseText34 = "";
            resource.EnterpriseText35 = "";
            resource.EnterpriseText36 = "";
            resource.EnterpriseText37 = "";
            resource.EnterpriseText38 = "";
            resource.EnterpriseText39 = "";
            resource.EnterpriseText40 = "";
            // EnterpriseUniqueID is zero.
            resource.EnterpriseUniqueID = 0;

            // The scheduled finish, like Start further down, is not read from the data and is set
            // to DateTime.MinValue.
            resource.Finish = new MPPDate(file,
                DateTime.MinValue
            );
            // Custom finish dates Finish1 to Finish5 use keys 107 to 111, and Finish6 to Finish10
            // use keys 190 to 194.
            resource.Finish1 = new MPPDate(file,
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 107))
            );
            resource.Finish2 = new MPPDate(file,
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 108))
            );
            resource.Finish3 = new MPPDate(file,
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 109))
            );
            resource.Finish4 = new MPPDate(file,
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 110))
            );
            resource.Finish5 = new MPPDate(file,
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 111))
            );
            resource.Finish6 = new MPPDate(file,
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 190))
            );
            resource.Finish7 = new MPPDate(file,
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 191))
            );
            resource.Finish8 = new MPPDate(file,
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 192))
            );
            resource.Finish9 = new MPPDate(file,
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 193))
            );
            resource.Finish10 = new MPPDate(file,
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 194))
            );

            // Custom flags are single bits in metaData, in two different layouts. In the later
            // layout, Flag2 to Flag9 are bits 0x01 to 0x80 of byte 20, and Flag12 to Flag19 are
            // the same bits of byte 25. Flag1 and Flag10 are bits 0x80 and 0x40 of byte 19, Flag11
            // is bit 0x80 of byte 24, and Flag20 is bit 0x01 of byte 26. metaData must therefore
            // hold at least 27 bytes here.
            if (file.IsFrom2013 && allow2013)
            {
                resource.Flag1 = new MPPBool(file, (metaData[19] & 0x80) != 0);
                resource.Flag2 = new MPPBool(file, (metaData[20] & 0x01) != 0);
                resource.Flag3 = new MPPBool(file, (metaData[20] & 0x02) != 0);
                resource.Flag4 = new MPPBool(file, (metaData[20] & 0x04) != 0);
                resource.Flag5 = new MPPBool(file, (metaData[20] & 0x08) != 0);
                resource.Flag6 = new MPPBool(file, (metaData[20] & 0x10) != 0);
                resource.Flag7 = new MPPBool(file, (metaData[20] & 0x20) != 0);
                resource.Flag8 = new MPPBool(file, (metaData[20] & 0x40) != 0);
                resource.Flag9 = new MPPBool(file, (metaData[20] & 0x80) != 0);
                resource.Flag10 = new MPPBool(file, (metaData[19] & 0x40) != 0);
                resource.Flag11 = new MPPBool(file, (metaData[24] & 0x80) != 0);
                resource.Flag12 = new MPPBool(file, (metaData[25] & 0x01) != 0);
                resource.Flag13 = new MPPBool(file, (metaData[25] & 0x02) != 0);
                resource.Flag14 = new MPPBool(file, (metaData[25] & 0x04) != 0);
                resource.Flag15 = new MPPBool(file, (metaData[25] & 0x08) != 0);
                resource.Flag16 = new MPPBool(file, (metaData[25] & 0x10) != 0);
                resource.Flag17 = new MPPBool(file, (metaData[25] & 0x20) != 0);
                resource.Flag18 = new MPPBool(file, (metaData[25] & 0x40) != 0);
                resource.Flag19 = new MPPBool(file, (metaData[25] & 0x80) != 0);
                resource.Flag20 = new MPPBool(file, (metaData[26] & 0x01) != 0);
            }
            else
            {
                // In the older layout, Flag3 to Flag9 and Flag11 use bits 0x01 to 0x80 of byte 29.
                // Flag1, Flag2 and Flag10 use bits 0x40, 0x80 and 0x20 of byte 28, so Flag10 sits
                // out of order. Flag12 to Flag19 use byte 30 and Flag20 uses bit 0x01 of byte 31.
                // metaData must hold at least 32 bytes.
                resource.Flag1 = new MPPBool(file, (metaData[28] & 0x40) != 0);
                resource.Flag2 = new MPPBool(file, (metaData[28] & 0x80) != 0);
                resource.Flag3 = new MPPBool(file, (metaData[29] & 0x01) != 0);
                resource.Flag4 = new MPPBool(file, (metaData[29] & 0x02) != 0);
                resource.Flag5 = new MPPBool(file, (metaData[29] & 0x04) != 0);
                resource.Flag6 = new MPPBool(file, (metaData[29] & 0x08) != 0);
                resource.Flag7 = new MPPBool(file, (metaData[29] & 0x10) != 0);
                resource.Flag8 = new MPPBool(file, (metaData[29] & 0x20) != 0);
                resource.Flag9 = new MPPBool(file, (metaData[29] & 0x40) != 0);
                resource.Flag10 = new MPPBool(file, (metaData[28] & 0x20) != 0);
                resource.Flag11 = new MPPBool(file, (metaData[29] & 0x80) != 0);
                resource.Flag12 = new MPPBool(file, (metaData[30] & 0x01) != 0);
                resource.Flag13 = new MPPBool(file, (metaData[30] & 0x02) != 0);
                resource.Flag14 = new MPPBool(file, (metaData[30] & 0x04) != 0);
                resource.Flag15 = new MPPBool(file, (metaData[30] & 0x08) != 0);
                resource.Flag16 = new MPPBool(file, (metaData[30] & 0x10) != 0);
                resource.Flag17 = new MPPBool(file, (metaData[30] & 0x20) != 0);
                resource.Flag18 = new MPPBool(file, (metaData[30] & 0x40) != 0);
                resource.Flag19 = new MPPBool(file, (metaData[30] & 0x80) != 0);
                resource.Flag20 = new MPPBool(file, (metaData[31] & 0x01) != 0);
            }

            // Generic and GroupBySummary are not read; both are false.
            resource.Generic = new MPPBool(file, false);
            // Group is a Unicode string under key 3.
            resource.Group = rscVarData.getUnicodeString(UniqueID, 3);
            resource.GroupBySummary = new MPPBool(file, false);
            // The display ID is a four-byte int at offset 0 or 4. It is separate from the UniqueID
            // set at the top, which comes from the caller.
            resource.ID = MPPUtility.getInt(data, file.IsFrom2013 && allow2013 ? 0 : 4);
            resource.Inactive = new MPPBool(file, false);
            // Initials are a Unicode string under key 2.
            resource.Initials = rscVarData.getUnicodeString(resourceId, 2);
            // The record counts as null when the first metadata byte equals FLAGS.NULL. All other
            // fields are still filled in either way.
            resource.IsNull = (metaData[0] == FLAGS.NULL);
            resource.LevelingDelay = new MPPDuration(file, 0, -1);
            resource.LinkedFields = new MPPBool(file, false);



            // Material label is a Unicode string under key 299.
            resource.MaterialLabel = rscVarData.getUnicodeString(resourceId, 299);
            // The stored maximum units are divided by 100 before being wrapped, so a stored 100
            // becomes 1. Peak below is scaled the same way.
            resource.MaxUnits = 
                new MPPPercent(file, MPPUtility.getDecimal2(data, file.IsFrom2013 && allow2013 ? 8 : 44) / 100);
            // Name must be set before the calendar step near the end, which copies it onto a
            // custom calendar.
            resource.Name = rscVarData.getUnicodeString(resourceId, 1);
            // Notes are read with getString rather than getUnicodeString, under key 20.
            resource.Notes = rscVarData.getString(resourceId,
                20
            );
            // Custom numbers are decoded with getDouble2 from raw arrays. Number1 to Number5 use
            // keys 112 to 116, and Number6 to Number20 use the contiguous keys 205 to 219.
            resource.Number1 = new MPPNumber(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 112))
            );
            resource.Number2 = new MPPNumber(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 113))
            );
            resource.Number3 = new MPPNumber(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 114))
            );
            resource.Number4 = new MPPNumber(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 115))
            );
            resource.Number5 = new MPPNumber(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 116))
            );
            resource.Number6 = new MPPNumber(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 205))
            );
            resource.Number7 = new MPPNumber(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 206))
            );
            resource.Number8 = new MPPNumber(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 207))
            );
            resource.Number9 = new MPPNumber(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 208))
            );
            resource.Number10 = new MPPNumber(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 209))
            );
            resource.Number11 = new MPPNumber(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 210))
            );
            resource.Number12 = new MPPNumber(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 211))
            );
            resource.Number13 = new MPPNumber(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 212))
            );

            resource.Number14 = new MPPNumber(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 213))
            );
            resource.Number15 = new MPPNumber(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 214))
            );
            resource.Number16 = new MPPNumber(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 215))
            );
            resource.Number17 = new MPPNumber(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 216))
            );
            resource.Number18 = new MPPNumber(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 217))
            );
            resource.Number19 = new MPPNumber(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 218))
            );

            resource.Number20 = new MPPNumber(file,
                MPPUtility.getDouble2(rscVarData.getArray(resourceId, 219))
            );

            // Objects is not read and is always zero.
            resource.Objects = 0;

            // Each outline code keeps its raw bytes in the ...Value property and resolves its text
            // through file.Outline_Code, using the index that getArrayIndex extracts. Codes use
            // odd keys 277 + 2n, so OutlineCode4 reads key 285. file.Outline_Code is dereferenced
            // for every resource, so it must be set before this method runs.
            resource.OutlineCode1Value = rscVarData.getArray(resourceId, 279);
            resource.OutlineCode1 = file.Outline_Code.GetCode(MPPUtility.getArrayIndex(resource.OutlineCode1Value));

            resource.OutlineCode2Value = rscVarData.getArray(resourceId, 281);
            resource.OutlineCode2 = file.Outline_Code.GetCode(MPPUtility.getArrayIndex(resource.OutlineCode2Value));

            resource.OutlineCode3Value = rscVarData.getArray(resourceId, 283);
            resource.OutlineCode3 = file.Outline_Code.GetCode(MPPUtility.getArrayIndex(resource.OutlineCode3Value));

            resource.OutlineCode4Value = rscVarData.getArray(resourceId, 285);
            resource.OutlineCode4 = file.Outline_Code.GetCode(MPPUtility.getArrayIndex(resource.OutlineCode4Value));

            resource.OutlineCode5Value = rscVarData.getArray(resourceId, 287);
            resource.OutlineCode5 = file.Outline_Code.GetCode(MPPUtility.getArrayIndex(resource.OutlineCode5Value));

            resource.OutlineCode6Value = rscVarData.getArray(resourceId, 289);
            resource.OutlineCode6 = file.Outline_Code.GetCode(MPPUtility.getArrayIndex(resource.OutlineCode6Value));

            resource.OutlineCode7Value = rscVarData.getArray(resourceId, 291);
            resource.OutlineCode7 = file.Outline_Code.GetCode(MPPUtility.getArrayIndex(resource.OutlineCode7Value));

            resource.OutlineCode8Value = rscVarData.getArray(resourceId, 293);
            resource.OutlineCode8 = file.Outline_Code.GetCode(MPPUtility.getArrayIndex(resource.OutlineCode8Value));

            resource.OutlineCode9Value = rscVarData.getArray(resourceId, 295);
            resource.OutlineCode9 = file.Outline_Code.GetCode(MPPUtility.getArrayIndex(resource.OutlineCode9Value));

            resource.OutlineCode10Value = rscVarData.getArray(resourceId, 297);
            resource.OutlineCode10 = file.Outline_Code.GetCode(MPPUtility.getArrayIndex(resource.OutlineCode10Value));

            // Overallocated is not read; it is false.
            resource.Overallocated = new MPPBool(file, false);
            // Overtime cost is a double at 130 or 164.
            resource.OvertimeCost = new MPPCost(file,
                MPPUtility.getDouble(data, file.IsFrom2013 && allow2013 ? 130 : 164)
            );
            // The stored decimal rate is cast to double. IsWork() depends on the type decided at
            // the top, which is why the type must be resolved before this point.
            resource.OvertimeRate = new MPPRate(file,
                (double)MPPUtility.getDecimal(data, file.IsFrom2013 && allow2013 ? 24 : 36),
                resource.IsWork()
            );
            // Overtime work is a double at 122 or 76.
            resource.OvertimeWork = new MPPWork(file,
                MPPUtility.getDouble(data, file.IsFrom2013 && allow2013 ? 122 : 76),
                resource
            );
            // Peak units are read as a decimal at 98 or 124 and divided by 100, like MaxUnits.
            resource.Peak = new MPPPercent(file,
                MPPUtility.getDecimal(data, file.IsFrom2013 && allow2013 ? 98 : 124) / 100
            );
            resource.Phonetics = "";
            // The file-level project name is used when present. When it is null or empty, the
            // project header's tab value is used instead.
            resource.Project = string.IsNullOrEmpty(file.Project) ? file.ProjectHeader.ProjectTab : file.Project;
            resource.RBS = "";
            // Regular work is a double at 106 or 100.
            resource.RegularWork = new MPPWork(file,
                MPPUtility.getDouble(data, file.IsFrom2013 && allow2013 ? 106 : 100),
                resource
            );
            // Remaining cost is a double at 82 or 156.
            resource.RemainingCost = new MPPCost(file,
                MPPUtility.getDouble(data, file.IsFrom2013 && allow2013 ? 82 : 156)
            );
            // As with ActualOvertimeCost, only the later layout sets remaining overtime cost, at
            // offset 146.
            if (file.IsFrom2013 && allow2013)
                resource.RemainingOvertimeCost = new MPPCost(file,
                    MPPUtility.getDouble(data, file.IsFrom2013 && allow2013 ? 146 : 180)
                );
            // Remaining overtime work is not read and is always zero.
            resource.RemainingOvertimeWork = new MPPWork(file, 0, resource);
            // Remaining work is a double at 90 or 92.
            resource.RemainingWork = new MPPWork(file,
                MPPUtility.getDouble(data, file.IsFrom2013 && allow2013 ? 90 : 92),
                resource
            );
            resource.ResponsePending = new MPPBool(file, false);
            // Only WORK resources keep the calendar chosen at the top; MATERIAL and COST both take
            // the else branch. A custom calendar is renamed to the resource's name, which is why
            // Name is set earlier. The shared project calendar is never renamed.
            if (resource.Type.ResourceType == MPPResourceTypeEnum.WORK)
            {
                resource.ResourceCalendar = resourceCalendar;
                if (resourceHasCustomCalendar)
                    resource.ResourceCalendar.Name = resource.Name;
            }
            else
            {
                // A non-work resource drops the base calendar name set earlier and uses the
                // project calendar. Its own calendar is removed from file.Calendars unless that
                // calendar is a base calendar. When no custom calendar was found, resourceCalendar
                // is the project calendar itself, so the same base-calendar test decides whether
                // it is removed.
                resource.BaseCalendar = null;
                resource.ResourceCalendar = file.GetProjectCalendar();
                if (!resourceCalendar.IsBaseCalendar)
                    file.Calendars.Remove(resourceCalendar);
            }
            // The rate value is a decimal at 16 or 28. Its unit is the same short at 166 or 8 that
            // decided the resource type at the top, so a unit value of 8 both marks a non-work
            // resource and is passed here.
            resource.StandardRate = new MPPRate(file,
                (double)MPPUtility.getDecimal(data, file.IsFrom2013 && allow2013 ? 16 : 28),
                MPPUtility.getShort(data, file.IsFrom2013 && allow2013 ? 166 : 8)
            );
            resource.Start = new MPPDate(file, DateTime.MinValue);
            // Custom start dates Start1 to Start5 use keys 102 to 106, and Start6 to Start10 use
            // keys 220 to 224.
            resource.Start1 = new MPPDate(file,
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 102))
            );
            resource.Start2 = new MPPDate(file,
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 103))
            );
            resource.Start3 = new MPPDate(file,
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 104))
            );
            resource.Start4 = new MPPDate(file,
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 105))
            );
            resource.Start5 = new MPPDate(file,
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 106))
            );
            resource.Start6 = new MPPDate(file,
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 220))
            );
            resource.Start7 = new MPPDate(file,
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 221))
            );
            resource.Start8 = new MPPDate(file,
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 222))
            );
            resource.Start9 = new MPPDate(file,
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 223))
            );
            resource.Start10 = new MPPDate(file,
                MPPUtility.getTimestamp(rscVarData.getArray(resourceId, 224))
            );
            // SV is computed after BCWP and BCWS are set to zero above, so both operands are zero
            // costs.
            resource.SV = resource.BCWP - resource.BCWS;
            resource.TaskSummaryName = "";
            resource.TeamStatusPending = new MPPBool(file, false);
            // Custom texts are decoded from raw arrays with MPPUtility.getUnicodeString. The keys
            // are 8, 9, 30, 31 and 32 for Text1 to Text5, 97 to 101 for Text6 to Text10, and the
            // contiguous range 225 to 244 for Text11 to Text30.
            resource.Text1 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 8));
            resource.Text2 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 9));
            resource.Text3 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 30));
            resource.Text4 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 31));
            resource.Text5 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 32));
            resource.Text6 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 97));
            resource.Text7 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 98));
            resource.Text8 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 99));
            resource.Text9 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 100));
            resource.Text10 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 101));
            resource.Text11 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 225));
            resource.Text12 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 226));
            resource.Text13 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 227));
            resource.Text14 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 228));
            resource.Text15 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 229));
            resource.Text16 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 230));
            resource.Text17 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 231));
            resource.Text18 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 232));
            resource.Text19 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 233));
            resource.Text20 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 234));
            resource.Text21 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 235));
            resource.Text22 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 236));
            resource.Text23 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 237));
            resource.Text24 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 238));
            resource.Text25 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 239));
            resource.Text26 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 240));
            resource.Text27 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 241));
            resource.Text28 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 242));
            resource.Text29 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 243));
            resource.Text30 = MPPUtility.getUnicodeString(rscVarData.getArray(resourceId, 244));
            // UpdateNeeded is false, and VAC is a zero cost.
            resource.UpdateNeeded = new MPPBool(file, false);
            resource.VAC = new MPPCost(file, 0);
            // The Windows user account is read with calendarKey, which holds the same value as
            // resourceId, under key 311.
            resource.WindowsUserAccount = rscVarData.getUnicodeString(calendarKey, 311);
            // Total work is a double at 48 or 52. Together with ActualWork it gives the percentage
            // below.
            resource.Work = new MPPWork(file,
                MPPUtility.getDouble(data, file.IsFrom2013 && allow2013 ? 48 : 52),
                resource
            );
            // Workgroup is not read; it is always DEFAULT.
            resource.Workgroup = new MPPWorkgroup(file, MPPWorkgroupEnum.DEFAULT);
            // Zero total work yields 0 rather than a division by zero. Otherwise the percentage is
            // rounded with Math.Round's default to-even midpoint rule. For example, 30 actual over
            // 120 total gives 25, and 1 actual over 8 total gives 12.5, which rounds to 12.
            resource.PercentWorkComplete = new MPPPercent(file, resource.Work.Work == 0 ? 0 :
                Math.Round(100 * (resource.ActualWork.Work) / resource.Work.Work));
        }
    }
}
