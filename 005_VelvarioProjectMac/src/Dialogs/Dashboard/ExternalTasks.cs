/*
 * Builds and refreshes the record of links between tasks in an open project and tasks in other
 * project files. ComputeExternalDifferences rebuilds file.ExternalLinkedTasks. It walks each real
 * local task's relations to external placeholder tasks, opens each referenced project at most
 * once, records a link per placeholder, then scans the opened projects for links back into this
 * file that are not yet recorded, and finally disposes them. ReComputeExternalDifferences repoints
 * existing links from one external path to another, and GetExternalLinkedTaskFromList keys all
 * entries by local task ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;

namespace Velvario.ProjectMac.Dialogs.Dashboard
{
    public class ExternalTasks
    {

        /// <summary>
        /// Opens the new external project once. For every recorded link whose placeholder still
        /// names oldExternalFilePath, it recomputes differences against the new file and stores the
        /// new path on the placeholder. It does nothing if either path is null, and links to other
        /// projects are left untouched.
        /// </summary>
        public static void ReComputeExternalDifferences(MPPFile file, string oldExternalFilePath, string newExternalFilePath)
        {
            if (oldExternalFilePath == null || newExternalFilePath == null)
            {
                return;
            }
            MPPFile newExternalFile = new MPPFile(StreamUtils.GetReadStream(newExternalFilePath), newExternalFilePath, file.Lang, true, AppDelegate.GetGlobalMPP());
            newExternalFile.OptionsViewDate = file.OptionsViewDate;

            foreach (ExternalLinkedTask externalLinkedTask in file.ExternalLinkedTasks.GetValueList())
            {
                foreach (ExternalLink externalLink in externalLinkedTask.ExternalLinks)
                {
                    if (externalLink.LocalTask.ExternalProjectPath == oldExternalFilePath)
                    {
                        externalLink.RecomputeDifferences(newExternalFile);
                        externalLink.LocalTask.ExternalProjectPath = newExternalFilePath;
                    }
                }
            }

        }
        /// <summary>
        /// Computes the external links for the mpp-Source.
        /// Those Links get added to the ExternalLinkedTask Member.
        /// That Member will be an empty SortedList if there are no External Links.
        /// </summary>
        /// <param name="file"></param>
        public static void ComputeExternalDifferences(MPPFile file)
        {
            // Starts from an empty list, so links from an earlier run are discarded rather than
            // merged.
            file.ExternalLinkedTasks = new SortedList();
            MPPFile externalFile = null;
            // Caches each opened external project by path so a project linked from many tasks is
            // read only once; paths that are missing or fail to parse are not cached and are tried
            // again on the next relation.
            Dictionary<string, MPPFile> externalProjectDictionary = new Dictionary<string, MPPFile>();
            foreach (Task task in file.AllTasks)
            {
                // Skips null rows and the placeholder tasks themselves; only real local tasks own
                // link entries.
                if (task.IsNull == true || task.ExternalTask.Bool == true)
                {
                    continue;
                }
                if (task.Successors != null && task.Successors.Count > 0)
                {
                    foreach (MPPRelation relation in task.Successors)
                    {
                        Task succ = (Task)relation.RelTask;
                        if (succ.ExternalTask.Bool == true)
                        {
                            ExternalLinkedTask extTask = GetExternalLinkedTaskFromList(file, task, true);

                            // Reset for each relation so a missing or null path cannot reuse the
                            // previous relation's file; TryGetValue fills it when the path is
                            // already cached.
                            externalFile = null;
                            string externalProjectPath = succ.ExternalProjectPath;
                            if (externalProjectPath != null && !externalProjectDictionary.TryGetValue(externalProjectPath, out externalFile))
                            {
                                try
                                {
                                    if (File.Exists(externalProjectPath))
                                    {
                                        externalFile = new MPPFile(StreamUtils.GetReadStream(externalProjectPath), externalProjectPath, file.Lang, true, AppDelegate.GetGlobalMPP());
                                        externalFile.OptionsViewDate = file.OptionsViewDate;
                                        externalProjectDictionary.Add(externalProjectPath, externalFile);
                                    }
                                    else
                                    {
                                        externalFile = null;
                                    }
                                }
                                catch (MPXException)
                                {
                                    externalFile = null;
                                }

                            }
                            // Marks the placeholder as an external successor whether or not its
                            // project could be opened.
                            succ.ExternalSuccessor = new MPPBool(file, true);
                            if (externalFile != null)
                            {
                                // Finds the matching task in the external file by the ID stored on
                                // the placeholder; if the project was not opened, the link is
                                // recorded with a null external task.
                                extTask.addExternalLink(succ, (Task)externalFile.getTaskByID(succ.ExternalTask_ID), relation, (LinkType)DRelLinkType.DRelStartFinish);
                            }
                            else
                            {
                                extTask.addExternalLink(succ, null, relation, (LinkType)DRelLinkType.DRelStartFinish);
                            }
                        }
                    }
                }

                if (task.Predecessors != null && task.Predecessors.Count > 0)
                {
                    foreach (MPPRelation relation in task.Predecessors)
                    {
                        Task pred = (Task)relation.RelTask;
                        if (pred.ExternalTask.Bool == true)
                        {
                            ExternalLinkedTask extTask = GetExternalLinkedTaskFromList(file, task, true);

                            externalFile = null;
                            string externalProjectPath = pred.ExternalProjectPath;
                            if (externalProjectPath != null && !externalProjectDictionary.TryGetValue(externalProjectPath, out externalFile))
                            {
                                try
                                {
                                    if (File.Exists(externalProjectPath))
                                    {
                                        externalFile = new MPPFile(StreamUtils.GetReadStream(externalProjectPath), externalProjectPath, file.Lang, false, AppDelegate.GetGlobalMPP());
                                        externalFile.OptionsViewDate = file.OptionsViewDate;
                                        externalProjectDictionary.Add(externalProjectPath, externalFile);
                                    }
                                    else
                                    {
                                        externalFile = null;
                                    }
                                }
                                catch (MPXException)
                                {
                                    externalFile = null;
                                }

                            }
                            // Same steps as the successor loop, except that the placeholder is
                            // marked as an external predecessor and the link gets the FinishStart
                            // type.
                            pred.ExternalPredecessor = new MPPBool(file, true);
                            if (externalFile != null)
                            {
                                extTask.addExternalLink(pred, (Task)externalFile.getTaskByID(pred.ExternalTask_ID), relation, (LinkType)DRelLinkType.DRelFinishStart);
                            }
                            else
                            {
                                extTask.addExternalLink(pred, null, relation, (LinkType)DRelLinkType.DRelFinishStart);
                            }
                        }
                    }
                }
            }

            // Second pass: for each real task in an opened external project, finds the local
            // placeholder that points at that project and whose ExternalTask_UID equals the task's
            // UniqueID; every local task is scanned for each external task.
            foreach (var file2 in externalProjectDictionary.Values)
            {
                foreach (Task cFileTask in file2.AllTasks)
                {
                    Task cTask = null;
                    if (cFileTask.IsNull == true || cFileTask.ExternalTask.Bool == true)
                    {
                        continue;
                    }

                    foreach (Task task in file.AllTasks)
                    {
                        if (task.IsNull == false && task.ExternalTask.Bool == true && file2.ProjectPath.Equals(task.ExternalProjectPath) && cFileTask.UniqueID == task.ExternalTask_UID)
                        {
                            cTask = task;
                            break;
                        }
                    }

                    if (cTask != null)
                    {
                        // The external task's successors get FinishStart and its predecessors get
                        // StartFinish, the reverse of the first pass, where the local task's
                        // successors were the external ones.
                        LookForNewLinks(file, file2, cFileTask, cTask, cFileTask.Successors, (LinkType)DRelLinkType.DRelFinishStart);
                        LookForNewLinks(file, file2, cFileTask, cTask, cFileTask.Predecessors, (LinkType)DRelLinkType.DRelStartFinish);
                    }

                }
            }

            // External projects are disposed only after both passes, since the second pass reads
            // their tasks.
            foreach (MPPFile externFile in externalProjectDictionary.Values)
            {
                externFile.Dispose();
            }

            // With this header flag set, every recorded difference is accepted right away.
            if (file.ProjectHeader.AutoAcceptExternalChanges)
                file.AcceptAllDifferences();
        }

        /// <summary>
        /// Adds links that exist only on the external side. For each relation of mTask whose other
        /// end is a placeholder pointing back at file, it finds that local task by ExternalTask_ID
        /// and records a link between correspondingLocalTask and mTask. It skips this when a link
        /// whose placeholder already names mFile and mTask's UniqueID is present.
        /// </summary>
        internal static void LookForNewLinks(MPPFile file, MPPFile mFile, Task mTask, Task correspondingLocalTask, MPPRelationList RelationList, LinkType linkType)
        {
            if (RelationList != null && RelationList.Count > 0)
            {
                foreach (MPPRelation relation in RelationList)
                {
                    Task task = (Task)relation.RelTask;

                    if (task.ExternalTask.Bool == true && task.ExternalProjectPath != null && task.ExternalProjectPath.Equals(file.ProjectPath))
                    {
                        Task localTask = (Task)file.getTaskByID(task.ExternalTask_ID);

                        {
                            bool alreadyTracked = false;

                            ExternalLinkedTask extTask = GetExternalLinkedTaskFromList(file, localTask, true);

                            foreach (ExternalLink externalLink in extTask.ExternalLinks)
                            {
                                if (string.Equals(externalLink.LocalTask.ExternalProjectPath, mFile.ProjectPath) && mTask.UniqueID == externalLink.LocalTask.ExternalTask_UID)
                                {
                                    alreadyTracked = true;
                                    break;
                                }
                            }

                            if (alreadyTracked == false)
                                extTask.addExternalLink(correspondingLocalTask, mTask, null, linkType, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the entry keyed by sourceTask.ID and creates the list first if it is null; when
        /// the entry is absent, it adds and returns a new one only if createIfNotExists is true,
        /// else returns null.
        /// </summary>
        internal static ExternalLinkedTask GetExternalLinkedTaskFromList(MPPFile file, Task sourceTask, bool createIfNotExists)
        {
            ExternalLinkedTask extTask = null;
            if (file.ExternalLinkedTasks == null)
                file.ExternalLinkedTasks = new SortedList();

            if (file.ExternalLinkedTasks.ContainsKey(sourceTask.ID) == true)
                extTask = (ExternalLinkedTask)file.ExternalLinkedTasks[sourceTask.ID];
            else if (createIfNotExists == true)
            {
                extTask = new ExternalLinkedTask(file, sourceTask);
                file.ExternalLinkedTasks.Add(sourceTask.ID, extTask);
            }
            return extTask;
        }
    }
}
