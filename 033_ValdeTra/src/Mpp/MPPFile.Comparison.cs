/*
 * Merges the tasks of two projects into one task sheet list and fills text fields that set the two
 * sides against each other. Compare first pairs tasks whose Created timestamps match and links the
 * pair in both directions through ProjectTask. It then puts the unpaired tasks of the other
 * project into the list and renumbers every row. Next it sets up custom field 336 as a graphical
 * indicator column and writes a side or rename label into Text30. For the chosen table it writes
 * both projects' values, an equal/differs label or a numeric difference into Text1 onward. The
 * ProjectTask links, the ParentFile of each row and this order of steps are the state every later
 * step relies on.
 */
using System;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    public partial class MPPFile
    {
        /// <summary>
        /// Compares this project to another project to identify differences.
        /// The tasks of both projects are merged into the task sheet view.
        /// Text30 shows to which project a task belongs, or the other project's
        /// name of a matched task when the names differ.
        /// For the chosen table, the text fields hold the values of both projects,
        /// whether they are equal, and for numeric fields the difference between
        /// the two tasks in the same row.
        /// </summary>
        /// <param name="file">This file object that represents the other project.</param>
        /// <param name="table">Name of the table whose fields are compared.</param>
        public void Compare(MPPFile file, String table)
        {
            // Counter for new UniqueIDs. It is given only to tasks of the other project that share
            // a UniqueID with a task here but are not its pair. The first such task gets 65536,
            // the next 65537, and so on.
            int tempUniqueId = 65536;
            // Compare works only through this reference. The list the view returns is emptied and
            // then refilled with the merged rows, so whatever it held before the call is dropped.
            ArrayList tasks = Views [Lang.ValueForKey ("kView_Task_Sheet")].AllTasks; /* All tasks in both files no matter what the filter */
            tasks.Clear ();

            /* Create merged task list */
            foreach (Task t in AllTasks)
            {
                // Tasks with UniqueID 0 never get a row from this side. The second loop also skips
                // them on the other side, because it adds only tasks with UniqueID greater than
                // zero.
                if (t.UniqueID == 0)
                    continue; /* Summary Task */

                Task otherTask = null;
                // The first candidate is the task with the same UniqueID in the other project. The
                // Created scan below replaces it whenever a task there has matching creation
                // ticks.
                otherTask = file.getTaskByUniqueID (t.UniqueID);

                // Every task in the other project whose Created ticks equal this task's becomes
                // the candidate in turn, so the last such match wins. The scan stops early only at
                // a match that also has the same OldUniqueID. Example: matches A (different
                // OldUniqueID) and then B (same OldUniqueID) give B; matches A and then C, neither
                // with the same OldUniqueID, give C.
                foreach (Task ot in file.AllTasks)
                {
                    if (ot.Created != null && t.Created != null && ot.Created.Ticks == t.Created.Ticks)
                    {
                        otherTask = ot;
                        if (t.OldUniqueID == ot.OldUniqueID)
                            break;
                    }
                }

                // The candidate can still be only the UniqueID match, with no Created match at
                // all. The test below tells the two cases apart.
                if (otherTask != null)
                {
                    // Two tasks are paired only when their Created ticks are equal. Sharing a
                    // UniqueID alone is never enough.
                    if (otherTask.Created != null && t.Created != null && otherTask.Created.Ticks == t.Created.Ticks)
                    {
                        // The link is set on both tasks. The column loops find a row's partner
                        // from either side through ProjectTask, and the second loop uses a null
                        // ProjectTask to mean the task is unpaired.
                        t.ProjectTask = otherTask;
                        otherTask.ProjectTask = t;
                    }
                    else
                    {
                        // The other project's task shares this UniqueID without being this task's
                        // pair, so it is given a new number from the counter. This changes the
                        // task object inside the other project, not a copy.
                        otherTask.UniqueID = tempUniqueId++;
                    }
                }

                // Each task of this project except UniqueID 0 gets exactly one row, paired or not,
                // in AllTasks order. A paired task from the other project gets no row of its own;
                // it is reached through ProjectTask.
                tasks.Add (t);
            }

            /* Add tasks that don't have a pair */
            foreach (Task t in file.AllTasks)
            {
                // Only tasks of the other project left without a partner are added here. Paired
                // ones are already shown by their partner's row.
                if (t.ProjectTask == null)
                {
                    if (t.UniqueID > 0)
                    {
                        // An unpaired task goes back to about the position its ID gives it. ID 3
                        // with 10 rows so far is inserted at index 2, the third row. An ID equal
                        // to or greater than the row count is appended. Each insert moves later
                        // rows down, so later inserts are placed against the list as it has grown.
                        if (t.ID < tasks.Count)
                            tasks.Insert (t.ID - 1, t);
                        else
                            tasks.Add (t);
                    }
                }
            }

            // VisibleID is renumbered 1..n in merged order, overwriting the values both projects
            // had. With five rows they get 1 to 5.
            int i = 1;
            foreach (Task t in tasks)
                t.VisibleID = i++;

            /* Setup columns */
            String current = Lang.ValueForKey ("kCompare_Project_Current").Replace ("%1", Project);
            String previous = Lang.ValueForKey ("kCompare_Project_Previous").Replace ("%1", file.Project);
            // The localized text that starts a Text30 value for a paired task whose name differs.
            // The third indicator row tests for it.
            String diff = Lang.ValueForKey ("kCompare_Project_Diff");

            // The column header for field 336 is cleared, and so is the field's own name below.
            ColumnsTask[336].Name = "";

            // Field 336 is reset to a plain value field with no calculation or custom attribute,
            // showing graphical indicators. It rolls up with Maximum.
            CustomField field = Task_Custom_Fields [336] as CustomField;
            field.Calculation = CustomField.Calculations.None;
            field.CustomAttribute = CustomField.CustomAttributes.None;
            field.Name = "";
            field.Rollup = CustomField.Rollups.Maximum;
            field.Value = CustomField.Values.GraphicalIndicators;
            // A new indicator set replaces any earlier criteria on the field, so calling Compare
            // again does not pile up rows. ShowValues keeps the text visible next to the image.
            field.Indicators = new GraphicalIndicators (336, false);
            field.Indicators.ShowValues = true;
            field.Indicators.Criterias = new ArrayList ();
            field.Indicators.NonsummaryRows = new ArrayList ();
            field.Indicators.ProjectSummary = new ArrayList ();
            field.Indicators.SummaryRows = new ArrayList ();
            // First rule: a Text30 equal to this project's label shows image 27.
            GraphicalIndicators.Row row = new GraphicalIndicators.Row ();
            row.ImageID = 27;
            row.Test = GraphicalIndicators.TestTypes.EQUALS;
            row.Values = new ArrayList ();
            GraphicalIndicators.Value data = new GraphicalIndicators.Value ();
            data.Data = current;
            data.ValueType = GraphicalIndicators.Value.ValueTypes.VALUE;
            row.Values.Add (data);
            // The same Row object is added to the non-summary, project summary and summary lists.
            // Changing it later changes all three.
            field.Indicators.NonsummaryRows.Add (row);
            field.Indicators.ProjectSummary.Add (row);
            field.Indicators.SummaryRows.Add (row);
            // Second rule: a Text30 equal to the other project's label shows image 35.
            row = new GraphicalIndicators.Row ();
            row.ImageID = 35;
            row.Test = GraphicalIndicators.TestTypes.EQUALS;
            row.Values = new ArrayList ();
            data = new GraphicalIndicators.Value ();
            data.Data = previous;
            data.ValueType = GraphicalIndicators.Value.ValueTypes.VALUE;
            row.Values.Add (data);
            field.Indicators.NonsummaryRows.Add (row);
            field.Indicators.ProjectSummary.Add (row);
            field.Indicators.SummaryRows.Add (row);
            // The third rule uses CONTAINS rather than EQUALS. A renamed pair stores the diff text
            // followed by the other task's name, so an exact match on the diff text alone would
            // never hit.
            row = new GraphicalIndicators.Row ();
            row.ImageID = 56;
            row.Test = GraphicalIndicators.TestTypes.CONTAINS;
            row.Values = new ArrayList ();
            data = new GraphicalIndicators.Value ();
            data.Data = diff;
            data.ValueType = GraphicalIndicators.Value.ValueTypes.VALUE;
            row.Values.Add (data);
            field.Indicators.NonsummaryRows.Add (row);
            field.Indicators.ProjectSummary.Add (row);
            field.Indicators.SummaryRows.Add (row);
            // Criterias holds the three row lists in a fixed order: non-summary, project summary,
            // summary.
            field.Indicators.Criterias.Add (field.Indicators.NonsummaryRows);
            field.Indicators.Criterias.Add (field.Indicators.ProjectSummary);
            field.Indicators.Criterias.Add (field.Indicators.SummaryRows);

            foreach (Task t in tasks)
            {
                // A paired task with the same name in both projects gets an empty Text30. If the
                // names differ, it gets the diff text followed by the partner's name; for example,
                // a task named "Design" paired with "Draft design" gets the diff text then "Draft
                // design". An unpaired row is labelled with its own side, judged by whether its
                // ParentFile is the other file.
                t.Text30 = t.ProjectTask != null ? (t.Name != t.ProjectTask.Name ? diff + t.ProjectTask.Name : "") : (t.ParentFile != file ? current : previous);
            }

            /* Setup other columns */
            String equal = Lang.ValueForKey ("kCompare_Value_Equal");
            // These labels land in the third column of each triple. For numeric fields the label
            // is later replaced by a difference when both values are present.
            String varies = Lang.ValueForKey ("kCompare_Value_Diff");
            // Both variables are reused by every table branch. In each row they are reset so that
            // thisTask is the task from this project and otherTask2 the one from the other
            // project, whichever side the row came from.
            Task thisTask;
            Task otherTask2;

            // The table is chosen by comparing its name with the localized table names. A name
            // that matches none of them leaves Text1 onward untouched, so only Text30 and
            // VisibleID change.
            if (table == Lang.ValueForKey ("kTable_Cost"))
            {
                foreach (Task t in tasks)
                {
                    // A row from this project is thisTask and its partner is otherTask2. A row
                    // from the other file is the reverse. For an unpaired row, one of the two is
                    // null.
                    if (t.ParentFile != file)
                    {
                        thisTask = t;
                        otherTask2 = thisTask.ProjectTask;
                    }
                    else
                    {
                        otherTask2 = t;
                        thisTask = otherTask2.ProjectTask;
                    }

                    // Columns come in triples: this project's value, the other project's value,
                    // then the comparison. A missing task gives an empty string, so both values
                    // must be non-empty for a difference to be computed.
                    t.Text1 = thisTask != null ? thisTask.FixedCost.ToString () : String.Empty;
                    t.Text2 = otherTask2 != null ? otherTask2.FixedCost.ToString () : String.Empty;
                    // The label is written first from a string comparison. It is empty unless both
                    // tasks exist.
                    t.Text3 = thisTask != null && otherTask2 != null ? (t.Text1 != t.Text2 ? varies : equal) : String.Empty;
                    // When both value strings are non-empty, the label is replaced by this
                    // project's value minus the other's. For example, 1200 against 1000 gives
                    // "200"; a positive number means this project is higher.
                    t.Text3 = (!String.IsNullOrEmpty (t.Text1) && !String.IsNullOrEmpty (t.Text2)) ? ((thisTask.FixedCost - otherTask2.FixedCost).ToString ()) : t.Text3;
                    // Accrual is only compared as text, so its third column never holds a
                    // difference.
                    t.Text4 = thisTask != null && thisTask.FixedCostAccrual != null ? thisTask.FixedCostAccrual.ToString () : String.Empty;
                    t.Text5 = otherTask2 != null && otherTask2.FixedCostAccrual != null ? otherTask2.FixedCostAccrual.ToString () : String.Empty;
                    t.Text6 = thisTask != null && otherTask2 != null ? (t.Text4 != t.Text5 ? varies : equal) : String.Empty;
                    // Cost, Baseline Cost, Cost Variance, Actual Cost and Remaining Cost below
                    // follow the same triple pattern, always subtracting the other project's value
                    // from this one's.
                    t.Text7 = thisTask != null ? thisTask.Cost.ToString () : String.Empty;
                    t.Text8 = otherTask2 != null ? otherTask2.Cost.ToString () : String.Empty;
                    t.Text9 = thisTask != null && otherTask2 != null ? (t.Text7 != t.Text8 ? varies : equal) : String.Empty;
                    t.Text9 = (!String.IsNullOrEmpty (t.Text7) && !String.IsNullOrEmpty (t.Text8)) ? ((thisTask.Cost - otherTask2.Cost).ToString ()) : t.Text9;
                    // BaselineCost is checked for null before ToString. A null on either side
                    // leaves that side empty, which keeps the label instead of a difference.
                    t.Text10 = thisTask != null && thisTask.BaselineCost != null ? thisTask.BaselineCost.ToString () : String.Empty;
                    t.Text11 = otherTask2 != null && otherTask2.BaselineCost != null ? otherTask2.BaselineCost.ToString () : String.Empty;
                    t.Text12 = thisTask != null && otherTask2 != null ? (t.Text10 != t.Text11 ? varies : equal) : String.Empty;
                    t.Text12 = (!String.IsNullOrEmpty (t.Text10) && !String.IsNullOrEmpty (t.Text11)) ? ((thisTask.BaselineCost - otherTask2.BaselineCost).ToString ()) : t.Text12;
                    t.Text13 = thisTask != null && thisTask.CostVariance != null ? thisTask.CostVariance.ToString () : String.Empty;
                    t.Text14 = otherTask2 != null && otherTask2.CostVariance != null ? otherTask2.CostVariance.ToString () : String.Empty;
                    t.Text15 = thisTask != null && otherTask2 != null ? (t.Text13 != t.Text14 ? varies : equal) : String.Empty;
                    t.Text15 = (!String.IsNullOrEmpty (t.Text13) && !String.IsNullOrEmpty (t.Text14)) ? ((thisTask.CostVariance - otherTask2.CostVariance).ToString ()) : t.Text15;
                    t.Text16 = thisTask != null ? thisTask.ActualCost.ToString () : String.Empty;
                    t.Text17 = otherTask2 != null ? otherTask2.ActualCost.ToString () : String.Empty;
                    t.Text18 = thisTask != null && otherTask2 != null ? (t.Text16 != t.Text17 ? varies : equal) : String.Empty;
                    t.Text18 = (!String.IsNullOrEmpty (t.Text16) && !String.IsNullOrEmpty (t.Text17)) ? ((thisTask.ActualCost - otherTask2.ActualCost).ToString ()) : t.Text18;
                    t.Text19 = thisTask != null ? thisTask.RemainingCost.ToString () : String.Empty;
                    t.Text20 = otherTask2 != null ? otherTask2.RemainingCost.ToString () : String.Empty;
                    t.Text21 = thisTask != null && otherTask2 != null ? (t.Text19 != t.Text20 ? varies : equal) : String.Empty;
                    t.Text21 = (!String.IsNullOrEmpty (t.Text19) && !String.IsNullOrEmpty (t.Text20)) ? ((thisTask.RemainingCost - otherTask2.RemainingCost).ToString ()) : t.Text21;
                }
            }

            // The Entry table compares task mode, duration, start, finish, predecessors and
            // resource names.
            if (table == Lang.ValueForKey ("kTable_Entry"))
            {
                foreach (Task t in tasks)
                {
                    if (t.ParentFile != file)
                    {
                        thisTask = t;
                        otherTask2 = thisTask.ProjectTask;
                    }
                    else
                    {
                        otherTask2 = t;
                        thisTask = otherTask2.ProjectTask;
                    }

                    // Task mode is compared as text only; there is no difference for it.
                    t.Text1 = thisTask != null && thisTask.TaskMode != null ? thisTask.TaskMode.ToString () : String.Empty;
                    t.Text2 = otherTask2 != null && otherTask2.TaskMode != null ? otherTask2.TaskMode.ToString () : String.Empty;
                    t.Text3 = thisTask != null && otherTask2 != null ? (t.Text1 != t.Text2 ? varies : equal) : String.Empty;
                    // A placeholder duration is shown as empty. If the other side has a real
                    // value, the row keeps the differs label instead of a subtraction.
                    t.Text4 = thisTask != null && !thisTask.PlaceholderDuration ? thisTask.Duration.ToString () : String.Empty;
                    t.Text5 = otherTask2 != null && !otherTask2.PlaceholderDuration ? otherTask2.Duration.ToString () : String.Empty;
                    t.Text6 = thisTask != null && otherTask2 != null ? (t.Text4 != t.Text5 ? varies : equal) : String.Empty;
                    t.Text6 = (!String.IsNullOrEmpty (t.Text4) && !String.IsNullOrEmpty (t.Text5)) ? ((thisTask.Duration - otherTask2.Duration).ToString ()) : t.Text6;
                    t.Text7 = thisTask != null && !thisTask.PlaceholderStart ? thisTask.Start.ToString () : String.Empty;
                    t.Text8 = otherTask2 != null && !otherTask2.PlaceholderStart ? otherTask2.Start.ToString () : String.Empty;
                    t.Text9 = thisTask != null && otherTask2 != null ? (t.Text7 != t.Text8 ? varies : equal) : String.Empty;
                    // The start difference is the result of subtracting the two Start values,
                    // turned into a string. Its form depends on that type's ToString.
                    t.Text9 = (!String.IsNullOrEmpty (t.Text7) && !String.IsNullOrEmpty (t.Text8)) ? ((thisTask.Start - otherTask2.Start).ToString ()) : t.Text9;
                    t.Text10 = thisTask != null && !thisTask.PlaceholderFinish ? thisTask.Finish.ToString () : String.Empty;
                    t.Text11 = otherTask2 != null && !otherTask2.PlaceholderFinish ? otherTask2.Finish.ToString () : String.Empty;
                    t.Text12 = thisTask != null && otherTask2 != null ? (t.Text10 != t.Text11 ? varies : equal) : String.Empty;
                    t.Text12 = (!String.IsNullOrEmpty (t.Text10) && !String.IsNullOrEmpty (t.Text11)) ? ((thisTask.Finish - otherTask2.Finish).ToString ()) : t.Text12;
                    // Predecessors are turned into text with the DEFAULT relation type and
                    // compared only as text. A change in formatting alone counts as a difference.
                    t.Text13 = thisTask != null ? thisTask.Predecessors.ToString (RelationTypeEnum.DEFAULT) : String.Empty;
                    t.Text14 = otherTask2 != null ? otherTask2.Predecessors.ToString (RelationTypeEnum.DEFAULT) : String.Empty;
                    t.Text15 = thisTask != null && otherTask2 != null ? (t.Text13 != t.Text14 ? varies : equal) : String.Empty;
                    // Resource names are compared as text, so the same resources listed in another
                    // order show as differing.
                    t.Text16 = thisTask != null ? thisTask.ResourceNames.ToString () : String.Empty;
                    t.Text17 = otherTask2 != null ? otherTask2.ResourceNames.ToString () : String.Empty;
                    t.Text18 = thisTask != null && otherTask2 != null ? (t.Text16 != t.Text17 ? varies : equal) : String.Empty;
                }
            }

            // The Hyperlink table copies the three hyperlink strings as they are and only labels
            // them equal or differing. It computes no differences.
            if (table == Lang.ValueForKey ("kTable_Hyperlink"))
            {
                foreach (Task t in tasks)
                {
                    if (t.ParentFile != file)
                    {
                        thisTask = t;
                        otherTask2 = thisTask.ProjectTask;
                    }
                    else
                    {
                        otherTask2 = t;
                        thisTask = otherTask2.ProjectTask;
                    }

                    t.Text1 = thisTask != null ? thisTask.Hyperlink : String.Empty;
                    t.Text2 = otherTask2 != null ? otherTask2.Hyperlink : String.Empty;
                    t.Text3 = thisTask != null && otherTask2 != null ? (t.Text1 != t.Text2 ? varies : equal) : String.Empty;
                    t.Text4 = thisTask != null ? thisTask.HyperlinkAddress : String.Empty;
                    t.Text5 = otherTask2 != null ? otherTask2.HyperlinkAddress : String.Empty;
                    t.Text6 = thisTask != null && otherTask2 != null ? (t.Text4 != t.Text5 ? varies : equal) : String.Empty;
                    t.Text7 = thisTask != null ? thisTask.HyperlinkSubAddress : String.Empty;
                    t.Text8 = otherTask2 != null ? otherTask2.HyperlinkSubAddress : String.Empty;
                    t.Text9 = thisTask != null && otherTask2 != null ? (t.Text7 != t.Text8 ? varies : equal) : String.Empty;
                }
            }

            // The Schedule table compares mode, start, finish, late start, late finish, free slack
            // and total slack.
            if (table == Lang.ValueForKey ("kTable_Schedule"))
            {
                foreach (Task t in tasks)
                {
                    if (t.ParentFile != file)
                    {
                        thisTask = t;
                        otherTask2 = thisTask.ProjectTask;
                    }
                    else
                    {
                        otherTask2 = t;
                        thisTask = otherTask2.ProjectTask;
                    }

                    t.Text1 = thisTask != null && thisTask.TaskMode != null ? thisTask.TaskMode.ToString () : String.Empty;
                    t.Text2 = otherTask2 != null && otherTask2.TaskMode != null ? otherTask2.TaskMode.ToString () : String.Empty;
                    t.Text3 = thisTask != null && otherTask2 != null ? (t.Text1 != t.Text2 ? varies : equal) : String.Empty;
                    // Placeholder start and finish values are blanked the same way as in the Entry
                    // table.
                    t.Text4 = thisTask != null && !thisTask.PlaceholderStart ? thisTask.Start.ToString () : String.Empty;
                    t.Text5 = otherTask2 != null && !otherTask2.PlaceholderStart ? otherTask2.Start.ToString () : String.Empty;
                    t.Text6 = thisTask != null && otherTask2 != null ? (t.Text4 != t.Text5 ? varies : equal) : String.Empty;
                    t.Text6 = (!String.IsNullOrEmpty (t.Text4) && !String.IsNullOrEmpty (t.Text5)) ? ((thisTask.Start - otherTask2.Start).ToString ()) : t.Text6;
                    t.Text7 = thisTask != null && !thisTask.PlaceholderFinish ? thisTask.Finish.ToString () : String.Empty;
                    t.Text8 = otherTask2 != null && !otherTask2.PlaceholderFinish ? otherTask2.Finish.ToString () : String.Empty;
                    t.Text9 = thisTask != null && otherTask2 != null ? (t.Text7 != t.Text8 ? varies : equal) : String.Empty;
                    t.Text9 = (!String.IsNullOrEmpty (t.Text7) && !String.IsNullOrEmpty (t.Text8)) ? ((thisTask.Finish - otherTask2.Finish).ToString ()) : t.Text9;
                    // Late dates use the text NA rather than an empty string to mark a missing
                    // task, so the test below checks for NA instead of for emptiness.
                    t.Text10 = thisTask != null ? thisTask.LateStart.ToString () : "NA";
                    t.Text11 = otherTask2 != null ? otherTask2.LateStart.ToString () : "NA";
                    t.Text12 = thisTask != null && otherTask2 != null ? (t.Text10 != t.Text11 ? varies : equal) : String.Empty;
                    // Text12 becomes the late start difference when neither side is NA. Otherwise
                    // it becomes the literal text "0 days", even when one side is missing; in both
                    // cases the label written just above is replaced.
                    t.Text12 = (t.Text10 != "NA" && t.Text11 != "NA") ? ((thisTask.LateStart - otherTask2.LateStart).ToString ()) : "0 days";
                    t.Text13 = thisTask != null ? thisTask.LateFinish.ToString () : "NA";
                    t.Text14 = otherTask2 != null ? otherTask2.LateFinish.ToString () : "NA";
                    t.Text15 = thisTask != null && otherTask2 != null ? (t.Text13 != t.Text14 ? varies : equal) : String.Empty;
                    // The late finish comparison follows the same NA rule and the same "0 days"
                    // fallback.
                    t.Text15 = (t.Text13 != "NA" && t.Text14 != "NA") ? ((thisTask.LateFinish - otherTask2.LateFinish).ToString ()) : "0 days";
                    // Free slack is checked for null on each side. A null value blanks that side
                    // and keeps the label.
                    t.Text16 = thisTask != null && thisTask.FreeSlack != null ? thisTask.FreeSlack.ToString () : String.Empty;
                    t.Text17 = otherTask2 != null && otherTask2.FreeSlack != null ? otherTask2.FreeSlack.ToString () : String.Empty;
                    t.Text18 = thisTask != null && otherTask2 != null ? (t.Text16 != t.Text17 ? varies : equal) : String.Empty;
                    t.Text18 = (!String.IsNullOrEmpty (t.Text16) && !String.IsNullOrEmpty (t.Text17)) ? ((thisTask.FreeSlack - otherTask2.FreeSlack).ToString ()) : t.Text18;
                    // Total slack is subtracted like the other numeric fields whenever both tasks
                    // exist.
                    t.Text19 = thisTask != null ? thisTask.TotalSlack.ToString () : String.Empty;
                    t.Text20 = otherTask2 != null ? otherTask2.TotalSlack.ToString () : String.Empty;
                    t.Text21 = thisTask != null && otherTask2 != null ? (t.Text19 != t.Text20 ? varies : equal) : String.Empty;
                    t.Text21 = (!String.IsNullOrEmpty (t.Text19) && !String.IsNullOrEmpty (t.Text20)) ? ((thisTask.TotalSlack - otherTask2.TotalSlack).ToString ()) : t.Text21;
                }
            }

            // The Summary table compares mode, duration, start, finish, percent complete, cost and
            // work.
            if (table == Lang.ValueForKey ("kTable_Summary"))
            {
                foreach (Task t in tasks)
                {
                    if (t.ParentFile != file)
                    {
                        thisTask = t;
                        otherTask2 = thisTask.ProjectTask;
                    }
                    else
                    {
                        otherTask2 = t;
                        thisTask = otherTask2.ProjectTask;
                    }

                    t.Text1 = thisTask != null && thisTask.TaskMode != null ? thisTask.TaskMode.ToString () : String.Empty;
                    t.Text2 = otherTask2 != null && otherTask2.TaskMode != null ? otherTask2.TaskMode.ToString () : String.Empty;
                    t.Text3 = thisTask != null && otherTask2 != null ? (t.Text1 != t.Text2 ? varies : equal) : String.Empty;
                    t.Text4 = thisTask != null && !thisTask.PlaceholderDuration ? thisTask.Duration.ToString () : String.Empty;
                    t.Text5 = otherTask2 != null && !otherTask2.PlaceholderDuration ? otherTask2.Duration.ToString () : String.Empty;
                    t.Text6 = thisTask != null && otherTask2 != null ? (t.Text4 != t.Text5 ? varies : equal) : String.Empty;
                    t.Text6 = (!String.IsNullOrEmpty (t.Text4) && !String.IsNullOrEmpty (t.Text5)) ? ((thisTask.Duration - otherTask2.Duration).ToString ()) : t.Text6;
                    t.Text7 = thisTask != null && !thisTask.PlaceholderStart ? thisTask.Start.ToString () : String.Empty;
                    t.Text8 = otherTask2 != null && !otherTask2.PlaceholderStart ? otherTask2.Start.ToString () : String.Empty;
                    t.Text9 = thisTask != null && otherTask2 != null ? (t.Text7 != t.Text8 ? varies : equal) : String.Empty;
                    t.Text9 = (!String.IsNullOrEmpty (t.Text7) && !String.IsNullOrEmpty (t.Text8)) ? ((thisTask.Start - otherTask2.Start).ToString ()) : t.Text9;
                    t.Text10 = thisTask != null && !thisTask.PlaceholderFinish ? thisTask.Finish.ToString () : String.Empty;
                    t.Text11 = otherTask2 != null && !otherTask2.PlaceholderFinish ? otherTask2.Finish.ToString () : String.Empty;
                    t.Text12 = thisTask != null && otherTask2 != null ? (t.Text10 != t.Text11 ? varies : equal) : String.Empty;
                    t.Text12 = (!String.IsNullOrEmpty (t.Text10) && !String.IsNullOrEmpty (t.Text11)) ? ((thisTask.Finish - otherTask2.Finish).ToString ()) : t.Text12;
                    t.Text13 = thisTask != null ? thisTask.PercentComplete.ToString () : String.Empty;
                    t.Text14 = otherTask2 != null ? otherTask2.PercentComplete.ToString () : String.Empty;
                    t.Text15 = thisTask != null && otherTask2 != null ? (t.Text13 != t.Text14 ? varies : equal) : String.Empty;
                    // Both percent values are cast to int before subtracting. For example, 75 and
                    // 50 give "25"; any fraction is dropped by the cast before the subtraction.
                    t.Text15 = (!String.IsNullOrEmpty (t.Text13) && !String.IsNullOrEmpty (t.Text14)) ? (((int) thisTask.PercentComplete - (int) otherTask2.PercentComplete).ToString ()) : t.Text15;
                    t.Text16 = thisTask != null ? thisTask.Cost.ToString () : String.Empty;
                    t.Text17 = otherTask2 != null ? otherTask2.Cost.ToString () : String.Empty;
                    t.Text18 = thisTask != null && otherTask2 != null ? (t.Text16 != t.Text17 ? varies : equal) : String.Empty;
                    t.Text18 = (!String.IsNullOrEmpty (t.Text16) && !String.IsNullOrEmpty (t.Text17)) ? ((thisTask.Cost - otherTask2.Cost).ToString ()) : t.Text18;
                    // Work is subtracted directly, so the difference is in whatever units the Work
                    // type's subtraction and ToString produce.
                    t.Text19 = thisTask != null ? thisTask.Work.ToString () : String.Empty;
                    t.Text20 = otherTask2 != null ? otherTask2.Work.ToString () : String.Empty;
                    t.Text21 = thisTask != null && otherTask2 != null ? (t.Text19 != t.Text20 ? varies : equal) : String.Empty;
                    t.Text21 = (!String.IsNullOrEmpty (t.Text19) && !String.IsNullOrEmpty (t.Text20)) ? ((thisTask.Work - otherTask2.Work).ToString ()) : t.Text21;
                }
            }

            // The Tracking table fills triples up to Text24, the widest of the tables.
            if (table == Lang.ValueForKey ("kTable_Tracking"))
            {
                foreach (Task t in tasks)
                {
                    if (t.ParentFile != file)
                    {
                        thisTask = t;
                        otherTask2 = thisTask.ProjectTask;
                    }
                    else
                    {
                        otherTask2 = t;
                        thisTask = otherTask2.ProjectTask;
                    }

                    // Actual start uses the same NA rule as late start in the Schedule table. When
                    // either side is NA, the difference column becomes "0 days".
                    t.Text1 = thisTask != null ? thisTask.ActualStart.ToString () : "NA";
                    t.Text2 = otherTask2 != null ? otherTask2.ActualStart.ToString () : "NA";
                    t.Text3 = thisTask != null && otherTask2 != null ? (t.Text1 != t.Text2 ? varies : equal) : String.Empty;
                    t.Text3 = (t.Text1 != "NA" && t.Text2 != "NA") ? ((thisTask.ActualStart - otherTask2.ActualStart).ToString ()) : "0 days";
                    t.Text4 = thisTask != null ? thisTask.ActualFinish.ToString () : "NA";
                    t.Text5 = otherTask2 != null ? otherTask2.ActualFinish.ToString () : "NA";
                    t.Text6 = thisTask != null && otherTask2 != null ? (t.Text4 != t.Text5 ? varies : equal) : String.Empty;
                    t.Text6 = (t.Text4 != "NA" && t.Text5 != "NA") ? ((thisTask.ActualFinish - otherTask2.ActualFinish).ToString ()) : "0 days";
                    t.Text7 = thisTask != null ? thisTask.PercentComplete.ToString () : String.Empty;
                    t.Text8 = otherTask2 != null ? otherTask2.PercentComplete.ToString () : String.Empty;
                    t.Text9 = thisTask != null && otherTask2 != null ? (t.Text7 != t.Text8 ? varies : equal) : String.Empty;
                    t.Text9 = (!String.IsNullOrEmpty (t.Text7) && !String.IsNullOrEmpty (t.Text8)) ? (((int) thisTask.PercentComplete - (int) otherTask2.PercentComplete).ToString ()) : t.Text9;
                    // Physical percent complete is checked for null and cast to int for the
                    // difference, like percent complete above.
                    t.Text10 = thisTask != null && thisTask.PhysicalPercentComplete != null ? thisTask.PhysicalPercentComplete.ToString () : String.Empty;
                    t.Text11 = otherTask2 != null && otherTask2.PhysicalPercentComplete != null ? otherTask2.PhysicalPercentComplete.ToString () : String.Empty;
                    t.Text12 = thisTask != null && otherTask2 != null ? (t.Text10 != t.Text11 ? varies : equal) : String.Empty;
                    t.Text12 = (!String.IsNullOrEmpty (t.Text10) && !String.IsNullOrEmpty (t.Text11)) ? (((int) thisTask.PhysicalPercentComplete - (int) otherTask2.PhysicalPercentComplete).ToString ()) : t.Text12;
                    t.Text13 = thisTask != null ? thisTask.ActualDuration.ToString () : String.Empty;
                    t.Text14 = otherTask2 != null ? otherTask2.ActualDuration.ToString () : String.Empty;
                    t.Text15 = thisTask != null && otherTask2 != null ? (t.Text13 != t.Text14 ? varies : equal) : String.Empty;
                    t.Text15 = (!String.IsNullOrEmpty (t.Text13) && !String.IsNullOrEmpty (t.Text14)) ? ((thisTask.ActualDuration - otherTask2.ActualDuration).ToString ()) : t.Text15;
                    t.Text16 = thisTask != null ? thisTask.RemainingDuration.ToString () : String.Empty;
                    t.Text17 = otherTask2 != null ? otherTask2.RemainingDuration.ToString () : String.Empty;
                    t.Text18 = thisTask != null && otherTask2 != null ? (t.Text16 != t.Text17 ? varies : equal) : String.Empty;
                    t.Text18 = (!String.IsNullOrEmpty (t.Text16) && !String.IsNullOrEmpty (t.Text17)) ? ((thisTask.RemainingDuration - otherTask2.RemainingDuration).ToString ()) : t.Text18;
                    t.Text19 = thisTask != null ? thisTask.ActualCost.ToString () : String.Empty;
                    t.Text20 = otherTask2 != null ? otherTask2.ActualCost.ToString () : String.Empty;
                    t.Text21 = thisTask != null && otherTask2 != null ? (t.Text19 != t.Text20 ? varies : equal) : String.Empty;
                    t.Text21 = (!String.IsNullOrEmpty (t.Text19) && !String.IsNullOrEmpty (t.Text20)) ? ((thisTask.ActualCost - otherTask2.ActualCost).ToString ()) : t.Text21;
                    // Actual work fills the fourth extra triple, Text22 to Text24.
                    t.Text22 = thisTask != null ? thisTask.ActualWork.ToString () : String.Empty;
                    t.Text23 = otherTask2 != null ? otherTask2.ActualWork.ToString () : String.Empty;
                    t.Text24 = thisTask != null && otherTask2 != null ? (t.Text22 != t.Text23 ? varies : equal) : String.Empty;
                    t.Text24 = (!String.IsNullOrEmpty (t.Text22) && !String.IsNullOrEmpty (t.Text23)) ? ((thisTask.ActualWork - otherTask2.ActualWork).ToString ()) : t.Text24;
                }
            }

            // The Usage table compares mode, work, duration, start and finish, reusing the rules
            // of the Summary and Entry tables.
            if (table == Lang.ValueForKey ("kTable_Usage"))
            {
                foreach (Task t in tasks)
                {
                    if (t.ParentFile != file)
                    {
                        thisTask = t;
                        otherTask2 = thisTask.ProjectTask;
                    }
                    else
                    {
                        otherTask2 = t;
                        thisTask = otherTask2.ProjectTask;
                    }

                    t.Text1 = thisTask != null && thisTask.TaskMode != null ? thisTask.TaskMode.ToString () : String.Empty;
                    t.Text2 = otherTask2 != null && otherTask2.TaskMode != null ? otherTask2.TaskMode.ToString () : String.Empty;
                    t.Text3 = thisTask != null && otherTask2 != null ? (t.Text1 != t.Text2 ? varies : equal) : String.Empty;
                    t.Text4 = thisTask != null ? thisTask.Work.ToString () : String.Empty;
                    t.Text5 = otherTask2 != null ? otherTask2.Work.ToString () : String.Empty;
                    t.Text6 = thisTask != null && otherTask2 != null ? (t.Text4 != t.Text5 ? varies : equal) : String.Empty;
                    t.Text6 = (!String.IsNullOrEmpty (t.Text4) && !String.IsNullOrEmpty (t.Text5)) ? ((thisTask.Work - otherTask2.Work).ToString ()) : t.Text6;
                    t.Text7 = thisTask != null && !thisTask.PlaceholderDuration ? thisTask.Duration.ToString () : String.Empty;
                    t.Text8 = otherTask2 != null && !otherTask2.PlaceholderDuration ? otherTask2.Duration.ToString () : String.Empty;
                    t.Text9 = thisTask != null && otherTask2 != null ? (t.Text7 != t.Text8 ? varies : equal) : String.Empty;
                    t.Text9 = (!String.IsNullOrEmpty (t.Text7) && !String.IsNullOrEmpty (t.Text8)) ? ((thisTask.Duration - otherTask2.Duration).ToString ()) : t.Text9;
                    t.Text10 = thisTask != null && !thisTask.PlaceholderStart ? thisTask.Start.ToString () : String.Empty;
                    t.Text11 = otherTask2 != null && !otherTask2.PlaceholderStart ? otherTask2.Start.ToString () : String.Empty;
                    t.Text12 = thisTask != null && otherTask2 != null ? (t.Text10 != t.Text11 ? varies : equal) : String.Empty;
                    t.Text12 = (!String.IsNullOrEmpty (t.Text10) && !String.IsNullOrEmpty (t.Text11)) ? ((thisTask.Start - otherTask2.Start).ToString ()) : t.Text12;
                    t.Text13 = thisTask != null && !thisTask.PlaceholderFinish ? thisTask.Finish.ToString () : String.Empty;
                    t.Text14 = otherTask2 != null && !otherTask2.PlaceholderFinish ? otherTask2.Finish.ToString () : String.Empty;
                    t.Text15 = thisTask != null && otherTask2 != null ? (t.Text13 != t.Text14 ? varies : equal) : String.Empty;
                    t.Text15 = (!String.IsNullOrEmpty (t.Text13) && !String.IsNullOrEmpty (t.Text14)) ? ((thisTask.Finish - otherTask2.Finish).ToString ()) : t.Text15;
                }
            }

            // The Variance table compares current dates, baseline dates and start and finish
            // variance.
            if (table == Lang.ValueForKey ("kTable_Variance"))
            {

                foreach (Task t in tasks)
                {
                    if (t.ParentFile != file)
                    {
                        thisTask = t;
                        otherTask2 = thisTask.ProjectTask;
                    }
                    else
                    {
                        otherTask2 = t;
                        thisTask = otherTask2.ProjectTask;
                    }

                    t.Text1 = thisTask != null && thisTask.TaskMode != null ? thisTask.TaskMode.ToString () : String.Empty;
                    t.Text2 = otherTask2 != null && otherTask2.TaskMode != null ? otherTask2.TaskMode.ToString () : String.Empty;
                    t.Text3 = thisTask != null && otherTask2 != null ? (t.Text1 != t.Text2 ? varies : equal) : String.Empty;
                    t.Text4 = thisTask != null && !thisTask.PlaceholderStart ? thisTask.Start.ToString () : String.Empty;
                    t.Text5 = otherTask2 != null && !otherTask2.PlaceholderStart ? otherTask2.Start.ToString () : String.Empty;
                    t.Text6 = thisTask != null && otherTask2 != null ? (t.Text4 != t.Text5 ? varies : equal) : String.Empty;
                    t.Text6 = (!String.IsNullOrEmpty (t.Text4) && !String.IsNullOrEmpty (t.Text5)) ? ((thisTask.Start - otherTask2.Start).ToString ()) : t.Text6;
                    t.Text7 = thisTask != null && !thisTask.PlaceholderFinish ? thisTask.Finish.ToString () : String.Empty;
                    t.Text8 = otherTask2 != null && !otherTask2.PlaceholderFinish ? otherTask2.Finish.ToString () : String.Empty;
                    t.Text9 = thisTask != null && otherTask2 != null ? (t.Text7 != t.Text8 ? varies : equal) : String.Empty;
                    t.Text9 = (!String.IsNullOrEmpty (t.Text7) && !String.IsNullOrEmpty (t.Text8)) ? ((thisTask.Finish - otherTask2.Finish).ToString ()) : t.Text9;
                    // Baseline start and finish are turned into text without a null test, so an
                    // existing task always gives a non-empty string here and a difference is
                    // computed.
                    t.Text10 = thisTask != null ? thisTask.BaselineStart.ToString () : String.Empty;
                    t.Text11 = otherTask2 != null ? otherTask2.BaselineStart.ToString () : String.Empty;
                    t.Text12 = thisTask != null && otherTask2 != null ? (t.Text10 != t.Text11 ? varies : equal) : String.Empty;
                    t.Text12 = (!String.IsNullOrEmpty (t.Text10) && !String.IsNullOrEmpty (t.Text11)) ? ((thisTask.BaselineStart - otherTask2.BaselineStart).ToString ()) : t.Text12;
                    t.Text13 = thisTask != null ? thisTask.BaselineFinish.ToString () : String.Empty;
                    t.Text14 = otherTask2 != null ? otherTask2.BaselineFinish.ToString () : String.Empty;
                    t.Text15 = thisTask != null && otherTask2 != null ? (t.Text13 != t.Text14 ? varies : equal) : String.Empty;
                    t.Text15 = (!String.IsNullOrEmpty (t.Text13) && !String.IsNullOrEmpty (t.Text14)) ? ((thisTask.BaselineFinish - otherTask2.BaselineFinish).ToString ()) : t.Text15;
                    // Start and finish variance are null-checked. A null on either side keeps the
                    // label in place of a difference.
                    t.Text16 = thisTask != null && thisTask.StartVariance != null ? thisTask.StartVariance.ToString () : String.Empty;
                    t.Text17 = otherTask2 != null && otherTask2.StartVariance != null ? otherTask2.StartVariance.ToString () : String.Empty;
                    t.Text18 = thisTask != null && otherTask2 != null ? (t.Text16 != t.Text17 ? varies : equal) : String.Empty;
                    t.Text18 = (!String.IsNullOrEmpty (t.Text16) && !String.IsNullOrEmpty (t.Text17)) ? ((thisTask.StartVariance - otherTask2.StartVariance).ToString ()) : t.Text18;
                    t.Text19 = thisTask != null && thisTask.FinishVariance != null ? thisTask.FinishVariance.ToString () : String.Empty;
                    t.Text20 = otherTask2 != null && otherTask2.FinishVariance != null ? otherTask2.FinishVariance.ToString () : String.Empty;
                    t.Text21 = thisTask != null && otherTask2 != null ? (t.Text19 != t.Text20 ? varies : equal) : String.Empty;
                    t.Text21 = (!String.IsNullOrEmpty (t.Text19) && !String.IsNullOrEmpty (t.Text20)) ? ((thisTask.FinishVariance - otherTask2.FinishVariance).ToString ()) : t.Text21;
                }
            }

            // The Work table compares work, baseline work, work variance, actual work, remaining
            // work and percent work complete.
            if (table == Lang.ValueForKey ("kTable_Work"))
            {

                foreach (Task t in tasks)
                {
                    if (t.ParentFile != file)
                    {
                        thisTask = t;
                        otherTask2 = thisTask.ProjectTask;
                    }
                    else
                    {
                        otherTask2 = t;
                        thisTask = otherTask2.ProjectTask;
                    }

                    t.Text1 = thisTask != null ? thisTask.Work.ToString () : String.Empty;
                    t.Text2 = otherTask2 != null ? otherTask2.Work.ToString () : String.Empty;
                    t.Text3 = thisTask != null && otherTask2 != null ? (t.Text1 != t.Text2 ? varies : equal) : String.Empty;
                    t.Text3 = (!String.IsNullOrEmpty (t.Text1) && !String.IsNullOrEmpty (t.Text2)) ? ((thisTask.Work - otherTask2.Work).ToString ()) : t.Text3;
                    // Baseline work and work variance may be null. A null blanks that side and
                    // keeps the label instead of a difference.
                    t.Text4 = thisTask != null && thisTask.BaselineWork != null ? thisTask.BaselineWork.ToString () : String.Empty;
                    t.Text5 = otherTask2 != null && otherTask2.BaselineWork != null ? otherTask2.BaselineWork.ToString () : String.Empty;
                    t.Text6 = thisTask != null && otherTask2 != null ? (t.Text4 != t.Text5 ? varies : equal) : String.Empty;
                    t.Text6 = (!String.IsNullOrEmpty (t.Text4) && !String.IsNullOrEmpty (t.Text5)) ? ((thisTask.BaselineWork - otherTask2.BaselineWork).ToString ()) : t.Text6;
                    t.Text7 = thisTask != null && thisTask.WorkVariance != null ? thisTask.WorkVariance.ToString () : String.Empty;
                    t.Text8 = otherTask2 != null && otherTask2.WorkVariance != null ? otherTask2.WorkVariance.ToString () : String.Empty;
                    t.Text9 = thisTask != null && otherTask2 != null ? (t.Text7 != t.Text8 ? varies : equal) : String.Empty;
                    t.Text9 = (!String.IsNullOrEmpty (t.Text7) && !String.IsNullOrEmpty (t.Text8)) ? ((thisTask.WorkVariance - otherTask2.WorkVariance).ToString ()) : t.Text9;
                    t.Text10 = thisTask != null ? thisTask.ActualWork.ToString () : String.Empty;
                    t.Text11 = otherTask2 != null ? otherTask2.ActualWork.ToString () : String.Empty;
                    t.Text12 = thisTask != null && otherTask2 != null ? (t.Text10 != t.Text11 ? varies : equal) : String.Empty;
                    t.Text12 = (!String.IsNullOrEmpty (t.Text10) && !String.IsNullOrEmpty (t.Text11)) ? ((thisTask.ActualWork - otherTask2.ActualWork).ToString ()) : t.Text12;
                    t.Text13 = thisTask != null ? thisTask.RemainingWork.ToString () : String.Empty;
                    t.Text14 = otherTask2 != null ? otherTask2.RemainingWork.ToString () : String.Empty;
                    t.Text15 = thisTask != null && otherTask2 != null ? (t.Text13 != t.Text14 ? varies : equal) : String.Empty;
                    t.Text15 = (!String.IsNullOrEmpty (t.Text13) && !String.IsNullOrEmpty (t.Text14)) ? ((thisTask.RemainingWork - otherTask2.RemainingWork).ToString ()) : t.Text15;
                    // Percent work complete is cast to int before subtracting, as percent complete
                    // is in the other tables.
                    t.Text16 = thisTask != null ? thisTask.PercentWorkComplete.ToString () : String.Empty;
                    t.Text17 = otherTask2 != null ? otherTask2.PercentWorkComplete.ToString () : String.Empty;
                    t.Text18 = thisTask != null && otherTask2 != null ? (t.Text16 != t.Text17 ? varies : equal) : String.Empty;
                    t.Text18 = (!String.IsNullOrEmpty (t.Text16) && !String.IsNullOrEmpty (t.Text17)) ? (((int) thisTask.PercentWorkComplete - (int) otherTask2.PercentWorkComplete).ToString ()) : t.Text18;
                }
            }

            // Rows taken from the other project now report this file as their ParentFile. Every
            // earlier step tells the two sides apart by ParentFile, so this loop has to stay last.
            foreach (Task t in tasks)
                t.ParentFile = this;
        }
    }
}
