/*
 * Reads the "   212" project directory of a project file into an MPPFile. process_212 calls the
 * Props, table, view, grouping, filter and report readers in a fixed order and raises load
 * progress between the steps. The Props reader turns the "Props" document into a keyed map and
 * copies fonts, default view names, display flags and page-setup dates onto the file.
 * reprocessTaskData walks every task from last to first to set total slack and to fill the
 * resource name, initials and group lists from each task's assignments. ReplaceKeys rewrites known
 * keys as &[...] field codes, and ValidateDate checks that a year falls within a fixed range.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ValdeTra.Support.Collections;
using ValdeTra.poifs.filesystem;
namespace ValdeTra.Mpp
{
    internal partial class MPP12File
    {
        internal class TaskMap
        {
            internal int id; //<b>int</b>; ID
            internal int uid; //<b>int</b>; a Unique ID
            internal int offset; //<b>int</b>; offset into the filesystem
        }

        private void process_212_CVba(MPPFile file, DirectoryEntry projectDir)
        {
        }

        private void process_212_Props(MPPFile file, DirectoryEntry projectDir)
        {
            DocumentEntry propsDoc = (DocumentEntry)projectDir.getEntry("Props");
            DocumentInputStream props = new DocumentInputStream(propsDoc);
            // The whole Props document is read into one buffer, sized from the stream length,
            // before it is parsed.
            byte[] buffer = new byte[props.Length];
            props.Read(buffer, 0, (int)props.Length);
            // Each property ID used below maps to a byte array. Every lookup is guarded by
            // Contains, so a missing property leaves the file's current value unchanged.
            SortedList localMap = MPPUtility.getMap9(buffer);

            // init fonts, 64 possible
            if (localMap.Contains(0x03400000))
            {
                byte[] fontData = (byte[])localMap[0x03400000];
                // Font data holds 64 records of 68 bytes each. Record i starts at i*68, with the
                // font ID at +2, the size at +4 and the typeface at +6. For example, slot 3 reads
                // the ID at 206, the size at 208 and the name at 210.
                for (int i = 0; i < 64; i++)
                {
                    int fontId = MPPUtility.getShort(fontData, (i * 68) + 2);
                    if (fontId > 0)
                    {
                        float size = MPPUtility.getShort(fontData, (i * 68) + 4);

                        string typeface = MPPUtility.getUnicodeString(fontData, (i * 68) + 6);

                        // A font is added only when the ID, the size and the typeface are all set.
                        // It is keyed by its slot index, not by its font ID.
                        if (size > 0 && typeface != "")
                        {
                            file.MPPFonts.Add(i, MPPFont.Get(typeface, size, MPPFontStyle.Regular));
                        }
                    }
                }
            }

            if (localMap.Contains(0x03400007))
            {
                byte[] data = (byte[])localMap[0x03400007];
                // The name is read as a Unicode string from the start of the value and then passed
                // through RemoveAmp.
                file.DefaultViewName = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(data));
            }

            if (localMap.Contains(0x03400008))
            {
                byte[] data = (byte[])localMap[0x03400008];
                file.DefaultViewBottomName = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(data));
            }

            // The split flag is derived after the bottom view name is read, so it is true only
            // when that name is neither null nor empty.
            file.WindowSplit = file.DefaultViewBottomName != null && file.DefaultViewBottomName != String.Empty;

            if (localMap.Contains(0x03400009))
            {
                byte[] data = (byte[])localMap[0x03400009];
                // Only bit 0 of the first byte is tested. For example, 0x03 gives true and 0x02
                // gives false.
                file.ProjectHeader.ShowProjectSummaryTask = ((data[0] & 0x01) == 0x01);
            }

            if (localMap.Contains(0x0340000A))
            {
                byte[] data = (byte[])localMap[0x0340000A];
                file.AutoFilterActive = ((data[0] & 0x01) == 0x01);
            }

            if (localMap.Contains(0x03400019))
            {
                byte[] data = (byte[])localMap[0x03400019];
                file.ProjectHeader.ShowExternalSuccessors = ((data[0] & 0x01) == 0x01);
            }

            if (localMap.Contains(0x0340001A))
            {
                byte[] data = (byte[])localMap[0x0340001A];
                file.ProjectHeader.ShowExternalPredecessors = ((data[0] & 0x01) == 0x01);
            }

            if (localMap.Contains(0x0340001D))
            {
                byte[] data = (byte[])localMap[0x0340001D];
                // The start and finish dates are each decoded with getDate2 from offset 0 of their
                // own value.
                file.PageSetupTimescaleDateRangeStart = MPPUtility.getDate2(data, 0);
            }

            if (localMap.Contains(0x0340001E))
            {
                byte[] data = (byte[])localMap[0x0340001E];
                file.PageSetupTimescaleDateRangeFinish = MPPUtility.getDate2(data, 0);
            }
        }


        private void process_212(MPPFile file, DirectoryEntry root)
        {
            // The directory name has three leading spaces before "212".
            DirectoryEntry projectDir = (DirectoryEntry)root.getEntry("   212");
            process_212_Props(file, projectDir);

            file.RaiseLoadProgressChanged(60);

            process_212_CTable(file, projectDir);

            file.RaiseLoadProgressChanged(62);

            process_212_CView(file, projectDir);

            file.RaiseLoadProgressChanged(64);

            process_212_CGrouping(file, projectDir);

            file.RaiseLoadProgressChanged(66);

            process_212_CFilter(file, projectDir);

            file.RaiseLoadProgressChanged(68);
            // Progress 68 and 70 are raised back to back, and the report reader runs last.
            file.RaiseLoadProgressChanged(70);

            process_212_CReport(file, projectDir);
        }



        /// <summary>
        /// Post-processing to assist with reports
        /// 1. Sets the total slack of each task from its free, start and finish slack
        /// 2. Fills each task's resource names, initials and groups from its assignments
        /// </summary>
        /// <param name="file">MPPFile object</param>
        /// <param name="SPs">SortedList, not used</param>

        public void reprocessTaskData(MPPFile file, SortedList SPs)
        {
            Task[] tasks = MPPFile.ToArrayOfTasks(file.AllTasks);
            Task lastTaskWasNoNull = null;
            Task newCurrentWBS = null;
            int lastOutlineLevel = 0;
            // The loop runs backwards. lastTaskWasNoNull is assigned for every task, null ones
            // included, so it ends as tasks[0]. newCurrentWBS ends as the non-null task with the
            // lowest index.
            for (int i = tasks.Length - 1; i >= 0; i--)
            {
                Task currentTask = tasks[i];
                lastTaskWasNoNull = currentTask;
                if (!currentTask.IsNull)
                {
                    newCurrentWBS = currentTask;
                    lastOutlineLevel = currentTask.OutlineLevel;
                    // set Slack
                    bool testForNoSuccessors = currentTask.Successors == null || currentTask.Successors.Count == 0;
                    // With no successors and positive free slack, total slack is the free slack.
                    // Otherwise it is the smaller of start and finish slack, and finish slack wins
                    // a tie. For example, start 2d and finish 5d give 2d.
                    currentTask.TotalSlack = (testForNoSuccessors && (currentTask.FreeSlack.Duration > new decimal(0))) ?
                       currentTask.FreeSlack : (currentTask.StartSlack.Duration < currentTask.FinishSlack.Duration ?
                       currentTask.StartSlack : currentTask.FinishSlack);

                    // resName is declared once per task, not once per assignment. A cost
                    // assignment with zero cost, or a resource of none of the three kinds,
                    // therefore keeps the text from the previous assignment, or "" for the first
                    // one.
                    String resName = "";
                    foreach (ResourceAssignment assignment in currentTask.ResourceAssignments)
                    {
                        if (assignment.Resource == null)
                            continue;

                        if (assignment.Resource.IsWork())
                        {
                            // A work assignment at exactly 100% gets empty text. Any other value
                            // uses the units' own string form.
                            resName = assignment.Units.Percent == new decimal(100) ?
                                    "" : assignment.Units.ToString();
                        }
                        else if (assignment.Resource.IsMaterial())
                        {
                            // For a material resource, the percentage is divided by 100, so 250
                            // becomes "2.5". A space and the label follow when the label is not
                            // empty.
                            resName = (assignment.Units.Percent / new Decimal(100)).ToString()
                                    + (assignment.Resource.MaterialLabel != String.Empty ? " " + assignment.Resource.MaterialLabel : "");
                        }
                        else if (assignment.Resource.IsCost() && assignment.Cost.Cost != new decimal(0))
                        {
                            resName = assignment.Cost.ToString();
                        }

                        // The name, initials and group are used as keys. Only the names carry the
                        // unit or cost text; the other two get empty values.
                        currentTask.ResourceNames.Add(assignment.Resource.Name, resName);
                        currentTask.ResourceInitials.Add(assignment.Resource.Initials, "");
                        currentTask.ResourceGroup.Add(assignment.Resource.Group, "");
                    }
                }
            }

            // The Nulls list of the lowest-index non-null task is reversed only when tasks[0]
            // itself is null.
            if (lastTaskWasNoNull != null && newCurrentWBS != null && lastTaskWasNoNull.IsNull)
                newCurrentWBS.Nulls.Reverse();
        }

        /// <summary>
        /// Replaces saved keys and field keys with their &amp;[...] field codes
        /// </summary>
        /// <param name="sSource"></param>
        /// <returns></returns>
        private string ReplaceKeys(string sSource)
        {
            string newString = sSource;
            // _SavedKeys[i] is paired by index with _GeneralKeys[i], and HF_KEYS[i] with
            // HF_TASKS[i]. The saved keys are replaced first, so the second pass also searches
            // text the first pass produced.
            for (int i = 0; i < _SavedKeys.Length; i++)
            {
                // The IndexOf test only skips absent keys. Replace then rewrites every occurrence,
                // so "&[" plus the paired name plus "]" replaces each match.
                if (!(newString.IndexOf(_SavedKeys[i]) < 0))
                {
                    newString = newString.Replace(_SavedKeys[i], "&[" + _GeneralKeys[i] + "]");
                }
            }

            for (int i = 0; i < MPPFields.HF_KEYS.Length; i++)
            {
                if (!(newString.IndexOf(MPPFields.HF_KEYS[i]) < 0))
                {
                    newString = newString.Replace(MPPFields.HF_KEYS[i], "&[" + MPPFields.HF_TASKS[i] + "]");
                }
            }
            return newString;
        }

        /// <summary>
        /// Checks that the date lies within the supported years
        /// </summary>
        /// <param name="mDate">DateTime</param>
        /// <returns>bool</returns>
        private bool ValidateDate(DateTime mDate)
        {
            // Years from 1984 to 2050 inclusive pass. For example, 31 December 2050 is accepted
            // and any date in 1983 is rejected.
            if (mDate.Year < 1984 || mDate.Year > 2050)
                return false;
            else
                return true;
        }
    }
}
