/*
 * Reorders and renumbers the file's tasks, and decodes several binary records of the project into
 * tasks, resources and assignments. SetIDsAll runs the ID steps in a fixed order: a first
 * restricted reorder, removal of duplicate IDs, a full reorder, attaching each null task to a
 * neighbouring task, and sequential renumbering. These steps share mFile.AllTasks, each task's
 * Nulls list and mFile.TasksIDs, so each step depends on what the one before it wrote. The readers
 * take byte arrays from the document's FixedMeta, FixedData and Var2Data streams and read fields
 * at fixed offsets through MPPUtility; some offsets change when the file is flagged IsFrom2013.
 * Assignment reading goes from each fixed record to its task and resource, fills the assignment,
 * then adds hyperlink, contour and time-phased data and registers it by assignment ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using ValdeTra.poifs.filesystem;
using ValdeTra.Support.Collections;
using ValdeTra.util;
using String = System.String;
using DateTime = System.DateTime;
using StringBuilder = ValdeTra.util.StringBuilder2;

namespace ValdeTra.Mpp
{
    internal partial class MPP14File
    {
        /// <summary>
        /// set nulls to the outline level of the last non-null parent and move them
        /// to the end of the list
        /// </summary>
        private void SetNulls(MPPFile file)
        {
            // The sort is applied to a clone, not to mFile.AllTasks; the method writes only each
            // task's OutlineLevel and its Nulls list.
            TaskComparer tasksc = new TaskComparer();
            ArrayList tasks = (ArrayList)mFile.AllTasks.Clone();
            // Use list immediately for sorting
            tasks.Sort(tasksc);
            Task[] alltasks = (Task[])tasks.ToArray(typeof(Task));
            Task t = null;
            Task prev = null;
            // ol and prev always describe the nearest non-null task that comes after the current
            // position in sorted order. For example, with sorted [A(level 2), N1, N2, B(level 3),
            // N3], N3 gets level 0 and no owner, N2 and N1 get level 3 and join B's list, and B's
            // list ends as [N1, N2].
            int ol = 0;
            // go in reverse order
            for (int i = alltasks.Length - 1; i >= 0; i--)
            {
                t = alltasks[i];
                // A non-null task closes the group of nulls collected for the previous owner and
                // becomes the owner of the nulls that come before it.
                if (!t.IsNull)
                {
                    // Nulls are appended while walking backwards, so reversing the list puts them
                    // back in forward sorted order.
                    if (prev != null)
                        prev.Nulls.Reverse();
                    prev = t;
                    ol = t.OutlineLevel;
                }
                else
                {
                    // A null task takes the outline level of the next non-null task. Nulls after
                    // the last non-null task keep level 0 and are not attached to any task,
                    // because prev is still null.
                    t.OutlineLevel = ol;
                    if (prev != null)
                        prev.Nulls.Add(t);
                }
            }

            // The loop only reverses a list when it meets the next non-null task. If the first
            // sorted task is null, the last owner's list is never closed inside the loop, so it is
            // reversed here.
            if ((t != null) && (prev != null) && t.IsNull)
                prev.Nulls.Reverse();
        }

        /// <summary>
        /// Gives every task in file.AllTasks a distinct ID by raising the IDs of later duplicates.
        /// It repeats whole passes until a pass raises nothing. TaskComparer is created but plays
        /// no part in the result.
        /// </summary>
        public void SetIDs(MPPFile file)
        {
            TaskComparer tasksc = new TaskComparer();

            // Maps each ID to the first task in list order that holds it. The Contains check
            // avoids the exception SortedList throws on a duplicate key.
            SortedList uidhash = new SortedList();

            ArrayList tasks;

            // Keep running until all tasks get unique id no matter how many
            // iterations is required.
            bool unique = true;
            tasks = (ArrayList)file.AllTasks.Clone();
            // One pass is often not enough, because raised IDs are not added to uidhash and can
            // collide with each other. With IDs [1,1,1], the first pass raises the second and
            // third tasks to 2. The second pass raises the third to 3, and the third pass finds no
            // duplicates.
            do
            {
                uidhash.Clear();

                unique = true;
                foreach (Task t in tasks)
                {
                    if (!uidhash.Contains(t.ID))
                    {
                        uidhash.Add(t.ID, t);
                    }
                }

                // Incrememt id on duplicates
                foreach (Task t in tasks)
                {
                    // A task moves up one ID at a time while its ID is held by a different task.
                    // With IDs A=1, B=1, C=2, task B goes 1, then 2 (held by C), then stops at 3.
                    while (uidhash.Contains(t.ID) && ((Task)uidhash[t.ID]) != t)
                    {
                        t.ID++;
                        unique = false;
                    }
                }
                // The list is cloned again so the next pass starts from the file's current task
                // list with the updated IDs.
                tasks = (ArrayList)file.AllTasks.Clone();
            } while (!unique);
        }

        /// <summary>
        /// sets ids in the order displayed
        /// </summary>
        /// <param name="file"> </param>
        /// <param name="all"> all task or limited to outline level </param>
        private void SetIDsOrder(MPPFile file, bool all)
        {
            // Rebuilds mFile.AllTasks in display order. shOl groups non-null tasks by outline
            // level, and because it is a SortedList the levels are handled from the lowest up, so
            // ancestors are placed before their descendants.
            SortedList alSeqs = new SortedList();
            ArrayList alAdjusted = new ArrayList();
            SortedList shOl = new SortedList();
            ArrayList alNulls = new ArrayList();

            // Null tasks are set aside first and take no part in the level-by-level placement.
            foreach (Task t in mFile.AllTasks)
            {
                if (t.IsNull)
                    alNulls.Add(t);
            }

            foreach (Task t in mFile.AllTasks)
            {
                if (t.IsNull)
                    continue;

                int ol = t.OutlineLevel;
                // Each outline level has one ArrayList, which keeps the tasks of that level in
                // their current AllTasks order.
                if (shOl.Contains(ol))
                    ((ArrayList)shOl[ol]).Add(t);
                else
                {
                    ArrayList al = new ArrayList();
                    al.Add(t);
                    shOl.Add(ol, al);
                }
            }

            foreach (ArrayList alTasksOl in shOl.Values)
            {
                foreach (Task t in alTasksOl)
                {
                    // iIndex becomes the position of the nearest ancestor already placed in
                    // alAdjusted, or stays -1 when no ancestor has been placed yet.
                    int iIndex = -1;
                    for (Task parent = t.ParentTask; (iIndex == -1) && (parent != null); parent = parent.ParentTask)
                    {
                        iIndex = alAdjusted.IndexOf(parent);
                    }
                    int guid = t.ID;
                    // The scan starts one step past the ancestor's position, or at 0 when no
                    // ancestor was found.
                    iIndex++; // Place in first available
                              // Place at first available space
                    while (iIndex <= alAdjusted.Count - 2 && iIndex >= 0 && (t.ID.CompareTo(((Task)alAdjusted[iIndex + 1]).ID) == 1 && (t.OutlineLevel < shOl.Count - 1 || all)) && t.ParentTask == ((Task)alAdjusted[iIndex + 1]).ParentTask)
                    {
                        // The task moves forward past the next entry only while all of these hold:
                        // the task's ID is greater than that entry's ID, both share the same
                        // ParentTask, and the level test passes. The level test passes when all is
                        // true or when the task's outline level is below shOl.Count - 1, the
                        // number of distinct levels minus one.
                        iIndex++;
                    }
                    // The insert point is one after the final scan index. Each later task of the
                    // same level is placed relative to tasks already in alAdjusted.
                    alAdjusted.Insert(iIndex + 1, t);
                }
            }

            // Add tasks to array
            mFile.AllTasks.Clear();
            // Each task's Nulls list is written directly ahead of it. When the list was filled by
            // SetNulls, this keeps nulls just before the task that owns them.
            foreach (Task t in alAdjusted)
            {
                foreach (Task n in t.Nulls)
                    mFile.AllTasks.Add(n);
                mFile.AllTasks.Add(t);
            }
            // Inserting each set-aside null at index 0 puts all of them at the front, with the
            // last one collected first.
            foreach (Task t in alNulls)
                mFile.AllTasks.Insert(0, t);
        }

        /// <summary>
        /// gets rid of unviewable IDs
        /// </summary>
        /// <param name="file"> </param>
        private void SetIDsRenum(MPPFile file)
        {
            // Only non-null tasks and their Nulls lists are collected. A null task that is not in
            // any Nulls list is left out of the rebuilt AllTasks.
            ArrayList a = new ArrayList();
            foreach (Task t in mFile.AllTasks)
            {
                if (!t.IsNull)
                {
                    foreach (Task n in t.Nulls)
                        a.Add(n);
                    a.Add(t);
                }
            }
            // Numbering starts at 0 when unique ID 0 exists among the tasks and at 1 otherwise.
            // For example, with unique IDs {0, 5, 9}, three collected tasks become 0, 1 and 2.
            int start = (mFile.TasksUniqueIDs.Contains(0)) ? 0 : 1;

            // TasksIDs is cleared together with AllTasks, so both are refilled from the same
            // sequence and the ID index matches the new numbering.
            mFile.TasksIDs.Clear();
            mFile.AllTasks.Clear();

            foreach (Task t in a)
            {
                mFile.AllTasks.Add(t);
                // ID and VisibleID are set to the same running number, which removes any gaps left
                // by the reorder and deduplication steps.
                t.ID = t.VisibleID = start;
                mFile.TasksIDs.Add(t.ID, t);
                start++;
            }
        }

        /// <summary>
        /// Order matters here. The first SetIDsOrder limits movement by outline level, SetIDs then
        /// makes the IDs distinct, and the second SetIDsOrder sorts with all levels allowed to
        /// move. SetNulls must run before SetIDsRenum, because the renumbering rebuilds the list
        /// from each task's Nulls list.
        /// </summary>
        private void SetIDsAll(MPPFile file)
        {
            SetIDsOrder(file, false);
            SetIDs(file);
            SetIDsOrder(file, true);
            SetNulls(file);
            SetIDsRenum(file);
        }

        /// <summary>
        /// Appends one MPXTaskSplit to file.BaselineTaskSplits for each usable pair in the block. A
        /// null block adds nothing.
        /// </summary>
        private void processBaselineTaskSplits(MPPFile file, byte[] data, int taskId)
        {
            if (data == null)
            {
                return;
            }

            // The first short gives the number of split pairs; the pairs begin at byte 16, and
            // each step advances by 12 bytes.
            int splitCount = MPPUtility.getShort(data, 0);

            int offset = 16;

            // With a count of 2, the pairs are read at offsets 16 and 24, then 28 and 36. A pair
            // whose second timestamp is not later than the first is skipped, so zero-length or
            // reversed splits are dropped.
            for (int loop = 0; loop < splitCount; loop++)
            {
                DateTime split1 = MPPUtility.getTimestamp(data, offset);
                DateTime split2 = MPPUtility.getTimestamp(data, offset + 8);

                if (split2 > split1)
                {
                    file.BaselineTaskSplits.Add(new MPXTaskSplit(taskId, split1, split2));
                }

                offset += 12;
            }
        }

        /// <summary>
        /// Builds a RecurringTask from fixed offsets in the block. Any exception is swallowed, and
        /// because the result is attached only in the last statement, a failed read leaves
        /// task.RecurringTask unchanged.
        /// </summary>
        private static void processRecurringData(Task task, byte[] data)
        {
            try
            {

                MPPFile file = task.ParentFile;
                RecurringTask rt = new RecurringTask(file);

                rt.ID = task.UniqueID.ToString();
                // The start and finish timestamps are passed through MPPDate with the file before
                // being stored as DateTime values.
                rt.StartDate = (DateTime)new MPPDate(file, MPPUtility.getTimestamp(data, 4));
                rt.FinishDate = (DateTime)new MPPDate(file, MPPUtility.getTimestamp(data, 8));
                // The int at offset 12 and the short at offset 16 are combined into an
                // MPPDuration. The same short is also kept as text in DurationType.
                MPPDuration val = new MPPDuration(file, MPPUtility.getInt(data, 12), MPPUtility.getShort(data, 16), false);
                rt.Duration = (int)val.MppValue;
                rt.DurationType = MPPUtility.getShort(data, 16).ToString();

                rt.NumberOfOccurrences = MPPUtility.getShort(data, 18);
                rt.RecurranceType = MPPUtility.getShort(data, 20);

                rt.LengthRadioIndex = MPPUtility.getShort(data, 24);
                rt.DailyBoxRadioIndex = MPPUtility.getShort(data, 26);
                StringBuilder sb = new StringBuilder();
                // Seven shorts at offsets 28 through 40, two bytes apart, are appended in order.
                // The combined text becomes WeeklyBoxDayOfWeekIndex.
                sb += (long)MPPUtility.getShort(data, 28); // weekday value

                sb += (long)MPPUtility.getShort(data, 30);
                sb += (long)MPPUtility.getShort(data, 32);
                sb += (long)MPPUtility.getShort(data, 34);
                sb += (long)MPPUtility.getShort(data, 36);
                sb += (long)MPPUtility.getShort(data, 38);
                sb += (long)MPPUtility.getShort(data, 40);
                rt.WeeklyBoxDayOfWeekIndex = sb.ToString();

                rt.MonthlyBoxRadioIndex = MPPUtility.getShort(data, 42);
                rt.YearlyBoxRadioIndex = MPPUtility.getShort(data, 44);

                rt.DailyBoxComboIndex = MPPUtility.getShort(data, 46);
                rt.WeeklyBoxComboIndex = MPPUtility.getShort(data, 48);
                rt.MonthlyBoxFirstLastComboIndex = MPPUtility.getShort(data, 50);
                rt.MonthlyBoxDayComboIndex = MPPUtility.getShort(data, 52);
                rt.MonthlyBoxBottomRadioFrequencyComboIndex = MPPUtility.getShort(data, 54);
                rt.MonthlyBoxDayIndex = MPPUtility.getShort(data, 56);
                rt.MonthlyBoxTopRadioFrequencyComboIndex = MPPUtility.getShort(data, 58);
                rt.YearlyBoxFirstLastComboIndex = MPPUtility.getShort(data, 60);
                rt.YearlyBoxDayComboIndex = MPPUtility.getShort(data, 62);
                rt.YearlyBoxMonthComboIndex = MPPUtility.getShort(data, 64);

                rt.YearlyBoxDate = (DateTime)new MPPDate(file, MPPUtility.getTimestamp(data, 68));

                task.RecurringTask = rt;
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Fills the task's hyperlink fields from the block and marks the task when the resulting
        /// href does not start with an allowed scheme. A null block leaves the task untouched.
        /// </summary>
        private void processHyperlinkData(Task task, byte[] data)
        {
            if (data != null)
            {

                // matches the following EBNF
                // alpha      = a-z | A-Z
                // digit      = 0-9
                // escaped    = '%'hex hex
                // mark       = '-' | '_' | '.' | '!' | '~' | '*' | ''' | '(' | ')'
                // unreserved = alpha | digit | escaped | mark
                // port       = digit *digit
                // IPv6       = <as defined in RFC2732 , currently unsupported but here for future reference>
                //
                // authority  = 1*(unreserved | '$' | ',' | ';' | ':' | '@' | '&' | '=' | '+')
                // toplabel   = alpha | alpha *(alpha | digit | '-') alphanum
                // domainlabel= alphanum | alphanum *(alpha | digit | '-') alphanum
                // hostname   = *(domainlabel '.') toplabel ['.'] [':' port]
                // ipv4       = 1*digit '.' 1*digit '.' 1*digit '.' 1*digit [':' port]
                // host       = hostname | ipv4 | ipv6
                //
                // url        = [path '/'] filename [ '#' target] ['?' query]
                // path       = fpath | hpath
                // fpath      = fsegment ['/' fpath]
                // fsegment   = 1 * fchar
                // filename   = 1 * fchar
                // fchar      = unreserved | '/'
                // hpath      = hsegment ['/' hpath]
                // hsegment   = 1 * hchar
                // hchar      = *(unreserved | iso | invalid | '|' | '[' | ']' | '<' | '>')
                //
                // scheme     = alpha *(alpha | digit | '+' | '-')
                // iso	      = octet > 128
                // accesspath = scheme (':' '//') authority url | scheme ':'
                //
                // URI parsing based on the RFC 2396 grammar
                // Including all the unreserved characters

                Regex urlMATCHER = new Regex("^((mailto|https?|ftp|gopher|telnet|file|notes|ms-help):((//)|(\\\\\\\\)|())+[\\w\\d:#@%/;$()~_?\\+-=\\\\\\.&]*)");

                // The first string starts at offset 24. Each string uses (length + 1) * 2 bytes,
                // which is UTF-16 text plus a terminator, and is followed by a 12-byte gap before
                // the next one. For example, a fileName of "ab" ends at 30, so the address starts
                // at 42.
                int offset = 12;

                offset += 12;

                string fileName = MPPUtility.getUnicodeString(data, offset);
                offset += (fileName.Length + 1) * 2;

                offset += 12;

                string address = MPPUtility.getUnicodeString(data, offset);
                offset += (address.Length + 1) * 2;

                offset += 12;

                string subAddress = MPPUtility.getUnicodeString(data, offset);
                // When all three strings are empty, the method returns before writing anything, so
                // the task keeps its previous hyperlink fields.
                if (fileName == "" && address == "" && subAddress == "")
                    return;

                // The byte at offset 16 chooses how the three strings map to the fields. With 0
                // they map as read, with 1 fileName and address are swapped, and with 2 the
                // sub-address is set to fileName. Any other value writes none of the three fields.
                if (MPPUtility.getByte(data, 16) == 0)
                {
                    task.Hyperlink = fileName;
                    task.HyperlinkAddress = address;
                    task.HyperlinkSubAddress = subAddress;
                }

                if (MPPUtility.getByte(data, 16) == 1)
                {
                    task.Hyperlink = address;
                    task.HyperlinkAddress = fileName;
                    task.HyperlinkSubAddress = subAddress;
                }
                if (MPPUtility.getByte(data, 16) == 2)
                {
                    task.Hyperlink = fileName;
                    task.HyperlinkAddress = address;
                    task.HyperlinkSubAddress = fileName;
                }

                // When the display text ends up null or empty, it falls back to the address.
                if (task.Hyperlink == null || task.Hyperlink == "")
                    task.Hyperlink = task.HyperlinkAddress;

                task.HyperlinkHref = (task.HyperlinkSubAddress == null || task.HyperlinkSubAddress == "") ? task.HyperlinkAddress : task.HyperlinkAddress + "#" + task.HyperlinkSubAddress;

                // Only the start of the href is anchored by the pattern. An allowed scheme and
                // separator at the beginning are enough for a match, while something like
                // "docs/a.txt" fails and sets the flag.
                if (task.HyperlinkHref != null && !urlMATCHER.IsMatch(task.HyperlinkHref))
                {
                    task.isHyperlinkHrefDangerous = true;
                }
            }
        }

        /// <summary>
        /// Does the same as the task overload, except that it does not return early when all three
        /// strings are empty, and it reads Hyperlink.Length directly instead of first testing for
        /// null.
        /// </summary>
        private void processHyperlinkData(Resource resource, byte[] data)
        {
            if (data != null)
            {

                // matches the following EBNF
                // alpha      = a-z | A-Z
                // digit      = 0-9
                // escaped    = '%'hex hex
                // mark       = '-' | '_' | '.' | '!' | '~' | '*' | ''' | '(' | ')'
                // unreserved = alpha | digit | escaped | mark
                // port       = digit *digit
                // IPv6       = <as defined in RFC2732 , currently unsupported but here for future reference>
                //
                // authority  = 1*(unreserved | '$' | ',' | ';' | ':' | '@' | '&' | '=' | '+')
                // toplabel   = alpha | alpha *(alpha | digit | '-') alphanum
                // domainlabel= alphanum | alphanum *(alpha | digit | '-') alphanum
                // hostname   = *(domainlabel '.') toplabel ['.'] [':' port]
                // ipv4       = 1*digit '.' 1*digit '.' 1*digit '.' 1*digit [':' port]
                // host       = hostname | ipv4 | ipv6
                //
                // url        = [path '/'] filename [ '#' target] ['?' query]
                // path       = fpath | hpath
                // fpath      = fsegment ['/' fpath]
                // fsegment   = 1 * fchar
                // filename   = 1 * fchar
                // fchar      = unreserved | '/'
                // hpath      = hsegment ['/' hpath]
                // hsegment   = 1 * hchar
                // hchar      = *(unreserved | iso | invalid | '|' | '[' | ']' | '<' | '>')
                //
                // scheme     = alpha *(alpha | digit | '+' | '-')
                // iso	      = octet > 128
                // accesspath = scheme (':' '//') authority url | scheme ':'
                //
                // URI parsing based on the RFC 2396 grammar
                // Including all the unreserved characters

                Regex urlMATCHER = new Regex("^((mailto|https?|ftp|gopher|telnet|file|notes|ms-help):((//)|(\\\\\\\\)|())+[\\w\\d:#@%/;$()~_?\\+-=\\\\\\.&]*)");

                int offset = 12;

                offset += 12;
                string fileName = MPPUtility.getUnicodeString(data, offset);
                offset += (fileName.Length + 1) * 2;

                offset += 12;
                string address = MPPUtility.getUnicodeString(data, offset);
                offset += (address.Length + 1) * 2;

                offset += 12;
                string subaddress = MPPUtility.getUnicodeString(data, offset);

                // The byte at offset 16 maps the strings to fields exactly as in the task
                // overload. Any value other than 0, 1 or 2 leaves the three fields as they were.
                if (MPPUtility.getByte(data, 16) == 0)
                {
                    resource.Hyperlink = fileName;
                    resource.HyperlinkAddress = address;
                    resource.HyperlinkSubAddress = subaddress;
                }
                if (MPPUtility.getByte(data, 16) == 1)
                {
                    resource.Hyperlink = address;
                    resource.HyperlinkAddress = fileName;
                    resource.HyperlinkSubAddress = subaddress;
                }
                if (MPPUtility.getByte(data, 16) == 2)
                {
                    resource.Hyperlink = fileName;
                    resource.HyperlinkAddress = address;
                    resource.HyperlinkSubAddress = fileName;
                }

                if (resource.Hyperlink.Length == 0)
                    resource.Hyperlink = resource.HyperlinkAddress;

                resource.HyperlinkHref = ((resource.HyperlinkSubAddress != null) && (resource.HyperlinkSubAddress != "")) ? (resource.HyperlinkAddress + "#" + resource.HyperlinkSubAddress) : resource.HyperlinkAddress;

                // A null test on the href is skipped here, unlike the task overload. The flag is
                // set whenever the pattern fails at the start of the href.
                if (!urlMATCHER.IsMatch(resource.HyperlinkHref))
                {
                    resource.isHyperlinkHrefDangerous = true;
                }
            }
        }

        /// <summary>
        /// Same decoding as the resource overload, applied to an assignment. It is static so
        /// processAssignmentData14, also static, can call it.
        /// </summary>
        private static void processHyperlinkData(ResourceAssignment resourceAssignment, byte[] data)
        {
            if (data != null)
            {

                // matches the following EBNF
                // alpha      = a-z | A-Z
                // digit      = 0-9
                // escaped    = '%'hex hex
                // mark       = '-' | '_' | '.' | '!' | '~' | '*' | ''' | '(' | ')'
                // unreserved = alpha | digit | escaped | mark
                // port       = digit *digit
                // IPv6       = <as defined in RFC2732 , currently unsupported but here for future reference>
                //
                // authority  = 1*(unreserved | '$' | ',' | ';' | ':' | '@' | '&' | '=' | '+')
                // toplabel   = alpha | alpha *(alpha | digit | '-') alphanum
                // domainlabel= alphanum | alphanum *(alpha | digit | '-') alphanum
                // hostname   = *(domainlabel '.') toplabel ['.'] [':' port]
                // ipv4       = 1*digit '.' 1*digit '.' 1*digit '.' 1*digit [':' port]
                // host       = hostname | ipv4 | ipv6
                //
                // url        = [path '/'] filename [ '#' target] ['?' query]
                // path       = fpath | hpath
                // fpath      = fsegment ['/' fpath]
                // fsegment   = 1 * fchar
                // filename   = 1 * fchar
                // fchar      = unreserved | '/'
                // hpath      = hsegment ['/' hpath]
                // hsegment   = 1 * hchar
                // hchar      = *(unreserved | iso | invalid | '|' | '[' | ']' | '<' | '>')
                //
                // scheme     = alpha *(alpha | digit | '+' | '-')
                // iso	      = octet > 128
                // accesspath = scheme (':' '//') authority url | scheme ':'
                //
                // URI parsing based on the RFC 2396 grammar
                // Including all the unreserved characters

                Regex urlMATCHER = new Regex("^((mailto|https?|ftp|gopher|telnet|file|notes|ms-help):((//)|(\\\\\\\\)|())+[\\w\\d:#@%/;$()~_?\\+-=\\\\\\.&]*)");

                int offset = 12;

                offset += 12;

                string fileName = MPPUtility.getUnicodeString(data, offset);
                offset += (fileName.Length + 1) * 2;

                offset += 12;

                string address = MPPUtility.getUnicodeString(data, offset);
                offset += (address.Length + 1) * 2;

                offset += 12;

                string subAddress = MPPUtility.getUnicodeString(data, offset);

                // The byte at offset 16 selects the same three mappings used for tasks and
                // resources.
                if (MPPUtility.getByte(data, 16) == 0)
                {
                    resourceAssignment.Hyperlink = fileName;
                    resourceAssignment.HyperlinkAddress = address;
                    resourceAssignment.HyperlinkSubAddress = subAddress;
                }

                if (MPPUtility.getByte(data, 16) == 1)
                {
                    resourceAssignment.Hyperlink = address;
                    resourceAssignment.HyperlinkAddress = fileName;
                    resourceAssignment.HyperlinkSubAddress = subAddress;
                }
                if (MPPUtility.getByte(data, 16) == 2)
                {
                    resourceAssignment.Hyperlink = fileName;
                    resourceAssignment.HyperlinkAddress = address;
                    resourceAssignment.HyperlinkSubAddress = fileName;
                }

                // An empty display text falls back to the address, and the href is built as
                // address#sub-address when a sub-address exists.
                if (resourceAssignment.Hyperlink.Length == 0)
                    resourceAssignment.Hyperlink = resourceAssignment.HyperlinkAddress;

                resourceAssignment.HyperlinkHref = ((resourceAssignment.HyperlinkSubAddress != null) && (resourceAssignment.HyperlinkSubAddress != "")) ? (resourceAssignment.HyperlinkAddress + "#" + resourceAssignment.HyperlinkSubAddress) : resourceAssignment.HyperlinkAddress;

                if (!urlMATCHER.IsMatch(resourceAssignment.HyperlinkHref))
                {
                    resourceAssignment.isHyperlinkHrefDangerous = true;
                }
            }
        }

        /// <summary>
        /// Returns true when any bit of DURATION_CONFIRMED_MASK is set in type, and false when none
        /// are.
        /// </summary>
        public static bool getDurationEstimated(int type)
        {
            return ((type & DURATION_CONFIRMED_MASK) != 0);
        }

        /// <summary>
        /// Reads the links between tasks from TBkndCons and records each one twice, as a
        /// predecessor on the successor and as a successor on the predecessor.
        /// </summary>
        private void processConstraintData(MPPFile file, DirectoryEntry projectDir)
        {
            DirectoryEntry consDir = (DirectoryEntry)projectDir.getEntry("TBkndCons");
            FixedMeta consMeta = new FixedMeta(new DocumentInputStream(((DocumentEntry)consDir.getEntry("FixedMeta"))), 10);

            FixedData consData = new FixedData(20, new DocumentInputStream(((DocumentEntry)consDir.getEntry("FixedData"))));

            // FixedMeta is opened a second time as raw bytes, only to read the item count stored
            // as an int at offset 8.
            DocumentInputStream consMetaInput = new DocumentInputStream(((DocumentEntry)consDir.getEntry("FixedMeta")));
            byte[] consMetaData = new byte[consMetaInput.Length];
            consMetaInput.Read(consMetaData, 0, consMetaData.Length);
            int numItems = MPPUtility.getInt(consMetaData, 8);
            int index;
            byte[] data;
            byte[] metaData;

            int relationType;
            int predecessorUniqueID, successorUniqueID;
            Task predecessorTask;
            Task successorTask;
            MPPRelation pr;
            MPPRelation sr;

            // The link amount is an int and its companion value is a short. Their offsets differ
            // by file kind: 16 and 14 normally, 14 and 18 for IsFrom2013 files.
            int startOffset = @file.IsFrom2013 ? 14 : 16;
            int lagOffset = @file.IsFrom2013 ? 18 : 14;

            for (int loop = 0; loop < numItems; loop++)
            {
                metaData = consMeta.getByteArrayValue(loop);
                if (metaData == null)
                {
                    continue;
                }

                // Entries whose first int is nonzero are skipped, as are entries whose data offset
                // does not map to a FixedData index.
                if (MPPUtility.getInt(metaData, 0) != 0)
                {
                    continue;
                }

                index = consData.getIndexFromOffset(MPPUtility.getInt(metaData, 4));
                if (index == -1)
                {
                    continue;
                }

                // Each record holds the predecessor's unique ID at offset 4, the successor's at
                // offset 8 and the link type as a short at offset 12.
                data = consData.getByteArrayValue(index);
                predecessorUniqueID = MPPUtility.getInt(data, 4);
                successorUniqueID = MPPUtility.getInt(data, 8);

                // Links from a task to itself are dropped, and so are links whose tasks cannot be
                // found by unique ID.
                if (predecessorUniqueID == successorUniqueID)
                {
                    continue;
                }

                predecessorTask = file.getTaskByUniqueID(predecessorUniqueID);
                successorTask = file.getTaskByUniqueID(successorUniqueID);

                if (predecessorTask == null || successorTask == null)
                {
                    continue;
                }

                relationType = MPPUtility.getShort(data, 12);

                pr = successorTask.addPredecessor(predecessorTask, file);
                // The raw short is cast straight to RelationEnum without a range check.
                pr.Type = (RelationEnum)relationType;
                // Both sides get separate MPPDuration objects built from the same bytes, so the
                // two relations start with equal values.
                pr.Duration = new MPPDuration(file, MPPUtility.getInt(data, startOffset), MPPUtility.getShort(data, lagOffset));

                sr = predecessorTask.addSuccessor(successorTask, file);
                sr.Type = (RelationEnum)relationType;
                sr.Duration = new MPPDuration(file, MPPUtility.getInt(data, startOffset), MPPUtility.getShort(data, lagOffset));
            }
        }

        /// <summary>
        /// Opens the assignment directory TBkndAssn. Only the VarMeta and Var2Data readers are
        /// passed on to processAssignmentData14, which opens FixedMeta and FixedData from the same
        /// directory itself.
        /// </summary>
        public void processAssignmentData(MPPFile file, DirectoryEntry projectDir)
        {
            DirectoryEntry assnDir = (DirectoryEntry)projectDir.getEntry("TBkndAssn");
            FixedMeta assnMeta = new FixedMeta(new DocumentInputStream(((DocumentEntry)assnDir.getEntry("FixedMeta"))), 34);

            int assnOffsetSize = 110;
            FixedData assnFixedData = new FixedData(assnOffsetSize, (Stream)(new DocumentInputStream(((DocumentEntry)assnDir.getEntry("FixedData")))));

            int varMetaSize = 12;
            VarMeta assnVarMeta = new VarMeta((Stream)(new DocumentInputStream(((DocumentEntry)assnDir.getEntry("VarMeta")))), varMetaSize);
            Var2Data assnVarData = new Var2Data(assnVarMeta, (Stream)(new DocumentInputStream(((DocumentEntry)assnDir.getEntry("Var2Data")))));
            processAssignmentData14(file, assnDir, assnVarMeta, assnVarData);
        }

        /// <summary>
        /// Creates one ResourceAssignment for each live fixed record whose task exists and is not
        /// null, then attaches variable data, contour and time-phased data to it.
        /// </summary>
        internal static void processAssignmentData14(MPPFile file, DirectoryEntry assnDir, VarMeta assnVarMeta, Var2Data assnVarData)
        {
            // IgnoreUnits is set on the file before any assignment is built.
            file.IgnoreUnits = true;

            int assnOffsetSize = 110;
            FixedMeta assnMeta = new FixedMeta((Stream)(new DocumentInputStream(((DocumentEntry)assnDir.getEntry("FixedMeta")))), 34);
            FixedData assnFixedData = new FixedData(assnOffsetSize, (Stream)(new DocumentInputStream(((DocumentEntry)assnDir.getEntry("FixedData")))));

            byte[] assnFixedMeta;
            byte[] data;
            Task task;
            Resource resource;
            ResourceAssignment resourceAssignment;
            // calendar keeps its value across loop passes. The fallback block after the loop reads
            // whatever value the last processed record left, or null if no record reached that
            // point.
            MPXCalendar calendar = null;
            // When the VarMeta table is empty, records are not filtered by assignment ID, and the
            // fallback block after the loop runs.
            bool keyMapIsEmpty = (assnVarMeta.m_table.Count == 0);
            int resourceNullID = 0;
            int assnID;
            int taskID;
            int resourceID;

            int work_units = MPPUtility.getWorkUnits(file.Options.Schedule.WorkTypeUnits);
            int duration_units = MPPUtility.getDurationUnits(file.Options.Schedule.DurationTypeUnits);
            // These offsets into the 110-byte fixed record depend on IsFrom2013. Every field read
            // below uses them, so a change for one file kind must keep the other branch intact.
            int ACTUAL_COST_OFFSET = file.IsFrom2013 ? 76 : 94;
            int ACTUAL_WORK_OFFSET = file.IsFrom2013 ? 28 : ASSIGNMENT_WORK;
            int BASELINE_COST_OFFSET = file.IsFrom2013 ? 68 : 86;
            int FINISH_OFFSET = file.IsFrom2013 ? 56 : 16;
            int RESUME_OFFSET = file.IsFrom2013 ? 60 : ASSIGNMENT_RESUME_DATE;
            int STOP_OFFSET = file.IsFrom2013 ? 104 : ASSIGNMENT_BASELINE_START;
            int START_OFFSET = file.IsFrom2013 ? 52 : ASSIGNMENT_START;
            int UNITS_OFFSET = file.IsFrom2013 ? 12 : 46;
            int WORK_OFFSET = file.IsFrom2013 ? 20 : 54;

            int itemCount = assnMeta.ItemCount;
            byte[] data2;
            for (int loop = 0; loop < itemCount; loop++)
            {
                assnFixedMeta = assnMeta.getByteArrayValue(loop);

                if (assnFixedMeta == null)
                {
                    // if there is no meta data we may as well give up immediately
                    continue;
                }

                // Records flagged as deleted in their metadata are skipped.
                if (MPPUtility.hasFlag(assnFixedMeta, 0, FLAGS.DELETED))
                {
                    continue;
                }

                int offset = MPPUtility.getInt(assnFixedMeta, 4);
                // The data offset must fall on a record boundary. For example, 330 gives index 3,
                // while 335 is skipped.
                if (offset % assnOffsetSize != 0)
                {
                    continue;
                }

                int index = offset / assnOffsetSize;
                data2 = assnFixedData.getByteArrayValue(index);

                // Each fixed record holds the assignment ID at offset 0, the task's unique ID at
                // offset 4 and the resource's at offset 8.
                assnID = MPPUtility.getInt(data2, 0);

                if ((!keyMapIsEmpty) && (!assnVarMeta.m_table.ContainsKey(assnID)))
                {
                    continue;
                }

                taskID = MPPUtility.getInt(data2, 4);
                resourceID = MPPUtility.getInt(data2, 8);
                task = (Task)(file.getTaskByUniqueID(taskID));
                resource = (Resource)(file.getResourceByUniqueID(resourceID));

                if (task != null && !task.IsNull)
                {
                    if (resource != null)
                    {
                        DateTime startDate = MPPUtility.getTimestamp(data2, START_OFFSET);

                        // For tasks that are not manual, an assignment whose start falls outside
                        // the task's range is skipped. The start is compared with the date part of
                        // the task's start, so a start earlier on the same day still passes.
                        if (!task.IsManual && (startDate < task.Start.Date || startDate.Date > task.Finish.Date))
                        {
                            continue;
                        }

                        // The assignment is added to the task and the resource, so both hold it.
                        resourceAssignment = (ResourceAssignment)(task.addResourceAssignment(resource));
                        resource.addResourceAssignment(resourceAssignment);

                        // Work resources use their own calendar. Other resource types, and
                        // assignments without a resource, use the project calendar.
                        if (resource.Type.ResourceType == MPPResourceTypeEnum.WORK)
                        {
                            calendar = resource.ResourceCalendar;
                        }
                        else
                        {
                            calendar = file.GetProjectCalendar();
                        }
                    }
                    else
                    {
                        resourceAssignment = (ResourceAssignment)(task.addResourceAssignment());
                        calendar = file.GetProjectCalendar();
                    }
                    resourceAssignment.AssignmentUniqueID = assnID;
                    resourceAssignment.LinkedFields = new MPPBool(file, false);
                    resourceAssignment.Cost = new MPPCost(file, MPPUtility.getDouble(data2, BASELINE_COST_OFFSET));
                    resourceAssignment.ActualCost = new MPPCost(file, MPPUtility.getDouble(data2, ACTUAL_COST_OFFSET));
                    resourceAssignment.Work = new MPPWork(file, MPPUtility.getDouble(data2, WORK_OFFSET), resourceAssignment.Resource);
                    resourceAssignment.ActualWork = new MPPWork(file, MPPUtility.getDouble(data2, ACTUAL_WORK_OFFSET), resourceAssignment.Resource);

                    // When the task has zero work and the resource is a work type or missing, the
                    // work read from the record is replaced by the task's work, which is zero.
                    if (task.Work.Work == 0 && (resource == null || resource.Type.ResourceType == MPPResourceTypeEnum.WORK))
                        resourceAssignment.Work = new MPPWork(file, task.Work.Work);
                    resourceAssignment.Start = new MPPDate(file, MPPUtility.getTimestamp(data2, START_OFFSET));
                    // Actual start is copied from the start as soon as the task shows any
                    // progress. Actual finish is copied only at 100 percent.
                    if (task.PercentComplete.Percent > 0)
                    {
                        resourceAssignment.ActualStart = new MPPDate(file, resourceAssignment.Start.Date);
                    }
                    resourceAssignment.Finish = new MPPDate(file, MPPUtility.getTimestamp(data2, FINISH_OFFSET));
                    if (task.PercentComplete.Percent == 100)
                    {
                        resourceAssignment.ActualFinish = new MPPDate(file, resourceAssignment.Finish.Date);

                        // For a finished task, startSplit runs from the task's actual start to the
                        // assignment's actual start, and finishSplit from the assignment's actual
                        // finish to the task's actual finish.
                        resourceAssignment.startSplit.StartDate =
                           resourceAssignment.Task.ActualStart.Date;
                        resourceAssignment.startSplit.FinishDate =
                          resourceAssignment.ActualStart.Date;
                        resourceAssignment.finishSplit.StartDate =
                          resourceAssignment.ActualFinish.Date;
                        resourceAssignment.finishSplit.FinishDate =
                          resourceAssignment.Task.ActualFinish.Date;
                    }
                    // The stored units value is divided by 100, so a stored 100 becomes 1.
                    resourceAssignment.Units = new MPPPercent(file, MPPUtility.getDouble(data2, UNITS_OFFSET) / 100);
                    resourceAssignment.resumeDate = MPPUtility.getTimestamp(data2, RESUME_OFFSET);
                    resourceAssignment.stopDate = MPPUtility.getTimestamp(data2, STOP_OFFSET);
                    // When no stop date is stored, it takes the resume date instead.
                    if (resourceAssignment.stopDate == System.DateTime.MinValue)
                        resourceAssignment.stopDate = resourceAssignment.resumeDate;
                    resourceAssignment.SetCalendar();

                    resourceAssignment.dataPast = assnVarData.getByteArray(assnID, ASSIGNMENT_DATA_PAST_KEY);
                    resourceAssignment.dataRemaining = assnVarData.getByteArray(assnID, ASSIGNMENT_DATA_REMAINING_KEY);

                    byte[] baselineData = assnVarData.getByteArray(assnID, 16);
                    // Baseline work is read only when the block is at least 8 bytes long, enough
                    // for the double at offset 0.
                    if (baselineData != null && baselineData.Length >= 8)
                    {
                        resourceAssignment.BaselineWork = new MPPWork(file, MPPUtility.getDouble(baselineData, 0), resourceAssignment.Resource);
                    }

                    resourceAssignment.Notes = (assnVarData.getString(assnID, ASSIGNMENT_RTF_NOTES_KEY));

                    resourceAssignment.Text1 = (assnVarData.getUnicodeString2(assnID, ASSIGNMENT_TEXT1));
                    resourceAssignment.Text2 = (assnVarData.getUnicodeString2(assnID, ASSIGNMENT_TEXT2));
                    resourceAssignment.Text3 = (assnVarData.getUnicodeString2(assnID, ASSIGNMENT_TEXT3));
                    resourceAssignment.Text4 = (assnVarData.getUnicodeString2(assnID, ASSIGNMENT_TEXT4));

                    byte[] hyperlinkData = assnVarData.getByteArray(assnID, ASSIGNMENT_HYPERLINK_DATA);
                    processHyperlinkData(resourceAssignment, hyperlinkData);

                    bool isContoured = false;

                    // The contour test reads the same metadata bytes fetched at the top of the
                    // loop.
                    if (assnMeta.ItemCount > loop - 1)
                    {
                        data = assnMeta.getByteArrayValue(loop);
                        // At least 11 bytes are needed so that index 10 can be read.
                        if (data != null && data.Length > 10)

                        {
                            /* using work contours has left 2 'magic ' bytes
                              * at 7 and 10 if the resource assignment has a work contour.
                              * Absence cannot be used, flat would work, so these bytters (8 and 11)
                              * must be showing something else.
                              * is 8 => 100
                              */
                            isContoured = ((data[10] % 13) == 0) && (data[8] > 100);
                        }
                    }

                    MPPWorkContourEnum workContourType = MPPWorkContourEnum.FLAT;

                    if (!isContoured)
                    {
                        // var data 49 / blocks
                        if (resourceAssignment.dataRemaining != null && resourceAssignment.dataRemaining.Length > 28)
                        {
                            workContourType = (MPPWorkContourEnum)MPPUtility.getByte(resourceAssignment.dataRemaining, 28);
                        }
                    }
                    else
                    {
                        workContourType = MPPWorkContourEnum.CONTOURED;
                    }

                    resourceAssignment.WorkContour = new MPPWorkContour(file, workContourType);

                    // Time-phased processing runs after WorkContour, dates, units and the data
                    // blocks have all been set on the assignment.
                    processTimePhasedData14(file, resourceAssignment);

                    // When an assignment ID repeats, the first assignment registered keeps the
                    // entry.
                    if (!(file.AssignmentsByAssignID.ContainsKey(assnID)))
                        file.AssignmentsByAssignID.Add(assnID, resourceAssignment);
                }
            }

            // Used only when there was no VarMeta table. It supplies a single time-phased entry to
            // work assignments that have no past or remaining data blocks.
            if (keyMapIsEmpty)
            {
                foreach (ResourceAssignment assignment in file.AllResourceAssignments)
                {
                    if (assignment.Task != null && !assignment.Task.IsNull && assignment.Resource != null)
                    {
                        if ((assignment.dataPast != null || (assignment.dataRemaining != null))
                           && (assignment.Resource.IsWork()))
                        {
                            //can't TPD work out these values
                            continue;
                        }

                        // The project start and finish are taken from the task with unique ID 0 on
                        // every pass that reaches this point.
                        file.ProjectHeader.StartDate = file.getTaskByUniqueID(0).Start.Date;
                        file.ProjectHeader.FinishDate = file.getTaskByUniqueID(0).Finish.Date;
                        if (assignment.Resource.IsWork())
                        {
                            // Work is multiplied by 60 and truncated to int. For example, 7.5
                            // gives 450, which is passed twice along with the calendar left over
                            // from the main loop.
                            assignment.TPDList.Add(new TPD((int)(assignment.Work.Work * 60), (int)(assignment.Work.Work * 60), 0, 0, 1, false, calendar, assignment, assignment.Resource));
                        }
                    }
                }
            }
        }
    }
}
