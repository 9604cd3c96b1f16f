/*
 * Reads the view-related settings stored under the project's "   214" storage into an MPPFile, and
 * provides helpers for re-deriving task data, remapping field codes and rewriting header/footer
 * codes. process_214 drives the load: it reads the Props stream first, which sets fonts, the
 * default top and bottom view names and several flags, then calls the drawing, table, view,
 * grouping, filter and Edl readers in a fixed order while raising progress from 60 to 70. Once the
 * views exist, it re-checks the AutoFilter flag and the window split against them. The remaining
 * methods are standalone and are called independently of this sequence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ValdeTra.Mpp;
using ValdeTra.poifs.filesystem;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    internal partial class MPP14File
    {
        /// <summary>
        /// Parallel to _SavedKeys: entry i is the readable name that replaces saved code i, so both
        /// arrays must keep the same length (21) and order.
        /// </summary>
        static readonly string[] _GeneralKeys = new[] { "Page", "Pages", "Project Title", "Company", "Manager", "Start Date", 
            "Finish Date", "Current Date", "Status Date", "View", "Report", "Filter", "Group name", "File", "File Name and Path", "Saved Date",
            "Date", "Time", "Subject", "Author", "Keyword" };

        /// <summary>
        /// Saved header/footer codes; ReplaceKeys turns each into "&amp;[" plus the matching
        /// _GeneralKeys entry, e.g. "&amp;P" becomes "&amp;[Page]".
        /// </summary>
        static readonly string[] _SavedKeys = new[] { "&P", "&2", "&p", "&c", "&m", "&s", 
            "&f", "&d", "&t", "&v", "&r", "&1", "&N181&", "&F", "&N23&", "&3", "&D", "&T", "&S", "&A", "&K" }; 

        static readonly int TASK_RTF_NOTES = 15;
        static readonly int TASK_EXTERNAL_UID = 242;
        static readonly int TASK_EXTERNAL_ID = 255;

        private void process_214_CVba(MPPFile file, DirectoryEntry projectDir)
        {
        }

        private void process_214_Props(MPPFile file, DirectoryEntry projectDir)
        {
            // The whole Props stream is read into one buffer, which MPPUtility.getMap9 then splits
            // into blocks keyed by integer identifiers.
            DocumentInputStream stream = new DocumentInputStream((DocumentEntry)((DocumentNode)projectDir.getEntry("Props")));
            byte[] data = new byte[stream.Length];
            stream.Read(data, 0, (int)stream.Length);

            SortedList map9 = MPPUtility.getMap9(data);
            if (map9.Contains(54525952)) //Fonts object
            {
                data = (byte[])map9[54525952];
                // The fonts block holds 64 fixed records of 68 bytes; for j = 3 the record starts
                // at 204, the checked short at 206, the size at 208 and the UTF-16 face name at
                // 210.
                for (int j = 0; j < 64; j++)
                {
                    int fontBase = MPPUtility.getShort(data, (j * 68) + 2);
                    if (fontBase > 0)
                    {
                        float size = MPPUtility.getShort(data, (j * 68) + 4);
                        String typeFace = MPPUtility.getUnicodeString(data, (j * 68) + 6);
                        // A font is kept only when both size and face name are present, and it is
                        // stored under its record index j, so indexes can have gaps.
                        if (size > 0 && typeFace != "")
                        {
                            file.MPPFonts.Add(j, MPPFont.Get(typeFace, size, MPPFontStyle.Regular));
                        }
                    }
                }
            }
            if (map9.Contains(54525959)) //Active View
            {
                data = (byte[])map9[54525959];
                file.DefaultViewName = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(data));
            }
            if (map9.Contains(54525960)) //Active Table Name
            {
                data = (byte[])map9[54525960];
                file.DefaultViewBottomName = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(data));
            }
            // Evaluated even when the block above is absent, in which case it depends on whatever
            // DefaultViewBottomName already held; process_214 may clear it again after the views
            // load.
            file.WindowSplit = file.DefaultViewBottomName != null && file.DefaultViewBottomName != String.Empty;
            if (map9.Contains(54525961))
            {
                data = (byte[])map9[54525961];
                // Each of these flag blocks uses only bit 0 of its first byte.
                file.ProjectHeader.ShowProjectSummaryTask = ((data[0] & 0x01) == 0x01);
            }
            if (map9.Contains(54525962)) //Filter Active
            {
                data = (byte[])map9[54525962];
                file.AutoFilterActive = ((data[0] & 0x01) == 0x01);
            }
            if (map9.Contains(54525977))
            {//Show External Successors
                data = (byte[])map9[54525977];
                file.ProjectHeader.ShowExternalSuccessors = ((data[0] & 0x01) == 0x01);
            }
            if (map9.Contains(54525978)) //Show External Predecessors
            {
                data = (byte[])map9[54525978];
                file.ProjectHeader.ShowExternalPredecessors = ((data[0] & 0x01) == 0x01);
            }
            if (map9.Contains(54525981)) //Page Setup - Start of Timescale Date Range
            {
                data = (byte[])map9[54525981];
                file.PageSetupTimescaleDateRangeStart = MPPUtility.getDate2(data, 0);
            }
            if (map9.Contains(54525982)) //Page Setup - End of Timescale Date Range
            {
                data = (byte[])map9[54525982];
                file.PageSetupTimescaleDateRangeFinish = MPPUtility.getDate2(data, 0);
            }
        }

        private void process_214(MPPFile file, DirectoryEntry root)
        {
            // Retrieve the high level document properties
            DirectoryEntry projDiretory = (DirectoryEntry)root.getEntry("   214");

            // Props must run first: it sets DefaultViewBottomName, WindowSplit and
            // AutoFilterActive, which the checks at the end of this method depend on.
            process_214_Props(file, projDiretory);

            // Retrieve the view properties
            file.RaiseLoadProgressChanged(60);
            process_214_CDrawing(file, projDiretory);
            process_214_CTable(file, projDiretory);
            file.RaiseLoadProgressChanged(62);
            process_214_CView(file, projDiretory);
            file.RaiseLoadProgressChanged(64);
            process_214_CGrouping(file, projDiretory);
            file.RaiseLoadProgressChanged(66);
            process_214_CFilter(file, projDiretory);
            file.RaiseLoadProgressChanged(68);
            process_214_CEdl(file, projDiretory);
            file.RaiseLoadProgressChanged(70);

            //check there's at least one valid AutoFilter - this is a workaround for
            //Microsoft XML file export issues.
            Boolean valid = false;
            // The AutoFilter flag survives only if at least one view has an AutoFilter with one or
            // more columns; with no such view it is forced to false.
            foreach (ViewData view in mFile.Views.Values)
            {
                if (view.AutoFilter != null && view.AutoFilter.Columns.Count > 0)
                {
                    valid = true;
                    break;
                }
            }

            mFile.AutoFilterActive = (mFile.AutoFilterActive && valid);

            if (mFile.WindowSplit)
            {
                // The split is dropped when the bottom view name does not match a loaded view or
                // when that view is a timeline screen.
                if (!mFile.Views.ContainsKey(mFile.DefaultViewBottomName) || mFile.Views[mFile.DefaultViewBottomName].ScreenType == ScreenTypes.TIMELINE)
                {
                    mFile.WindowSplit = false;
                }
            }
        }

        /// <summary>
        /// One-way remap; unlisted fields are returned unchanged. It is not its own inverse:
        /// S_START maps to SCHEDULED_START, which maps back to START rather than S_START, and
        /// SCHEDULED_EARLY_START is not mapped back at all.
        /// </summary>
        private int SwitchScheduled(int field)
        {
            int ret = field;
            switch (field)
            {
                case (int)TaskField.START:
                    ret = (int)TaskField.SCHEDULED_START;
                    break;
                case (int)TaskField.S_START:
                    ret = (int)TaskField.SCHEDULED_START;
                    break;
                case (int)TaskField.FINISH:
                    ret = (int)TaskField.SCHEDULED_FINISH;
                    break;
                case (int)TaskField.S_FINISH:
                    ret = (int)TaskField.SCHEDULED_FINISH;
                    break;
                case (int)TaskField.EARLY_START:
                    ret = (int)TaskField.SCHEDULED_EARLY_START;
                    break;
                case (int)TaskField.SCHEDULED_START:
                    ret = (int)TaskField.START;
                    break;
                case (int)TaskField.SCHEDULED_FINISH:
                    ret = (int)TaskField.FINISH;
                    break;
                case (int)TaskField.START_SLACK:
                    ret = (int)TaskField.START_VARIANCE;
                    break;
                case (int)TaskField.FINISH_SLACK:
                    ret = (int)TaskField.FINISH_VARIANCE;
                    break;
                case (int)TaskField.EARLY_START_SLACK:
                    ret = (int)TaskField.EARLY_START_VARIANCE;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Pairwise swap, so applying it twice returns the original field; START and FINISH are
        /// left unchanged, unlike in SwitchScheduled.
        /// </summary>
        private int SwitchScheduledTable(int field)
        {
            int ret = field;
            switch (field)
            {
                case (int)TaskField.S_START:
                    ret = (int)TaskField.SCHEDULED_START;
                    break;
                case (int)TaskField.SCHEDULED_START:
                    ret = (int)TaskField.S_START;
                    break;
                case (int)TaskField.S_FINISH:
                    ret = (int)TaskField.SCHEDULED_FINISH;
                    break;
                case (int)TaskField.SCHEDULED_FINISH:
                    ret = (int)TaskField.S_FINISH;
                    break;
                case (int)TaskField.EARLY_START:
                    ret = (int)TaskField.SCHEDULED_EARLY_START;
                    break;
                case (int)TaskField.SCHEDULED_EARLY_START:
                    ret = (int)TaskField.EARLY_START;
                    break;
                case (int)TaskField.START_SLACK:
                    ret = (int)TaskField.START_VARIANCE;
                    break;
                case (int)TaskField.START_VARIANCE:
                    ret = (int)TaskField.START_SLACK;
                    break;
                case (int)TaskField.FINISH_SLACK:
                    ret = (int)TaskField.FINISH_VARIANCE;
                    break;
                case (int)TaskField.FINISH_VARIANCE:
                    ret = (int)TaskField.FINISH_SLACK;
                    break;
                case (int)TaskField.EARLY_START_SLACK:
                    ret = (int)TaskField.EARLY_START_VARIANCE;
                    break;
                case (int)TaskField.EARLY_START_VARIANCE:
                    ret = (int)TaskField.EARLY_START_SLACK;
                    break;
            }
            return ret;
        }

        public void reprocessTaskData(MPPFile file, SortedList SPs)
        {
            Task[] tasks = MPPFile.ToArrayOfTasks(file.AllTasks);
            Task currTask = null;
            Task firstTasks = null;
            int currLevel = 0;

            // Walks from the last task to the first, so after the loop currTask is tasks[0] and
            // firstTasks is the lowest-index non-null task.
            for (int i = tasks.Length - 1; i >= 0; i--)
            {
                currTask = tasks[i];
                if (!currTask.IsNull)
                {
                    //keeping track of the directly prior task to spot nulls at the end of the list that we need to sort
                    firstTasks = currTask;
                    currLevel = currTask.OutlineLevel;

                    //set best Slack value
                    bool asSoon = currTask.Successors == null || currTask.Successors.Count == 0;
                    // A task with no successors and positive free slack takes that free slack;
                    // otherwise it takes the smaller of start and finish slack, with ties going to
                    // finish slack. Example: start 2d, finish 3d gives 2d.
                    currTask.TotalSlack = (asSoon && currTask.FreeSlack.Duration > 0) ? currTask.FreeSlack : (currTask.StartSlack.Duration < currTask.FinishSlack.Duration ? currTask.StartSlack : currTask.FinishSlack);

                    String resNames = "";
                    foreach (ResourceAssignment abr in currTask.ResourceAssignments)
                    {
                        if (abr.Resource == null)
                        {
                            continue;
                        }
                        // The text is reset for each assignment, so one assignment's units never
                        // carry into the next resource's entry.
                        resNames = "";
                        if (abr.Resource.IsWork())
                        {
                            // Work resources get no text at 100 percent; any other units use their
                            // own string form.
                            resNames = (abr.Units.Percent == 100) ? "" : abr.Units.ToString();
                        }
                        else if (abr.Resource.IsMaterial())
                        {
                            // Material units are shown as a quantity: 250 percent becomes 2.5,
                            // followed by the material label after a space when the label is not
                            // empty.
                            resNames = (abr.Units.Percent / 100m).ToString() + (abr.Resource.MaterialLabel != String.Empty ? " " + abr.Resource.MaterialLabel : "");
                        }
                        else if (abr.Resource.IsCost())
                        {
                            // Cost resources show their cost only when it is non-zero; otherwise
                            // the text stays empty.
                            if (abr.Cost.Cost != 0)
                            {
                                resNames = abr.Cost.ToString();
                            }
                        }
                        // Names carry the per-assignment text, while initials and groups are added
                        // with empty text.
                        currTask.ResourceNames.Add(abr.Resource.Name, resNames);
                        currTask.ResourceInitials.Add(abr.Resource.Initials, String.Empty);
                        currTask.ResourceGroup.Add(abr.Resource.Group, String.Empty);
                    }
                }
                else
                {
                    continue;
                }
            }
            //reorganize the list so the null tasks are sorted at the bottom
            if (currTask != null && firstTasks != null && currTask.IsNull)
                firstTasks.Nulls.Reverse();
        }

        internal class TaskMap
        {
            internal int id;
            internal int uid;
            internal int offset;
        }

        /// <summary>
        /// Accepts years 1984 through 2050 inclusive; for example, 31 Dec 1983 fails and 31 Dec
        /// 2050 passes.
        /// </summary>
        private bool ValidateDate(DateTime mDate)
        {
            if (mDate.Year < 1984 || mDate.Year > 2050)
                return false;
            return true;
        }

        /// <summary>
        /// Replacements run in sequence on the growing result, so an earlier key's output can be
        /// matched by a later key. The second pass indexes MPPFields.HF_TASKS with HF_KEYS
        /// positions, so that array must be at least as long.
        /// </summary>
        private static String ReplaceKeys(String sSource)
        {
            String sTarget = sSource;
            for (int i = 0; i < _SavedKeys.Length; i++)
            {
                sTarget = sTarget.Replace(_SavedKeys[i], "&[" + _GeneralKeys[i] + "]");
            }
            for (int i = 0; i < MPPFields.HF_KEYS.Length; i++)
            {
                sTarget = sTarget.Replace(MPPFields.HF_KEYS[i], "&[" + MPPFields.HF_TASKS[i] + "]");
            }
            return sTarget;
        }
    }
}
