/*
 * Holds two helpers for the resource levelling dialogs. ResourceLevelingUtils opens a help link
 * and reports a levelling outcome. ResourcesListDataSource feeds a list of ResourcesListNode items
 * to an NSOutlineView, giving children only at the root and marking every item as a leaf, so the
 * outline acts as a one-level list.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using SolroTro.Funks;
using ValdeTra.Mpp;
using Activities = ValdeTra.support.UserActivity.Activities;

namespace Velvario.ProjectMac.Dialogs.ResourceLevelling
{
    public static class ResourceLevelingUtils
    {
        public static void OpenHelpLink()
        {
            // The link is built by ExternalFunkLinkBuilder from a fixed id and opened through
            // MacUtils.
            MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(369));
        }

        /// <summary>
        /// Records the outcome of a levelling run and tells it: no fix, nothing to level, or the
        /// delays given.
        /// </summary>
        public static void ShowLevelingResult(MPPFile mppFile, LevelingResult result)
        {
            // Success is checked first, so a failed result is logged and shown as a failure
            // whatever its Empty flag says.
            if (!result.Success) {
                mppFile.UserActivityHistory.AddLevelingResultActivity(Activities.LevelingResult.Fail);
                new NoFixFoundAlert().ShowDialog();
            } else if (result.Empty) {
                mppFile.UserActivityHistory.AddLevelingResultActivity(Activities.LevelingResult.NoNeed);
                new NoLevelingNeededAlert().ShowDialog();
            } else {
                mppFile.UserActivityHistory.AddLevelingResultActivity(Activities.LevelingResult.Success);
                new LevelingResultsDialog(mppFile, result).ShowDialog();
            }
        }
    }


    public class ResourcesListDataSource : NSOutlineViewDataSource
    {
        public List<ResourcesListNode> Nodes = new List<ResourcesListNode>();
        public ResourcesListDataSource()
        {
        }
        /// <summary>
        /// A null item is the root and reports Nodes.Count; any node item reports 0.
        /// </summary>
        public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {
            if (item == null)
            {
                return Nodes.Count;
            }
            return 0;
        }
        public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            if (item == null)
            {
                // childIndex is cast to int and must be below Nodes.Count, or the List indexer
                // throws.
                return Nodes[(int)childIndex];
            }
            return null;
        }

        public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
        {
            return false;
        }

        /// <summary>
        /// Changes only the node states; the outline view shows them once it reloads and GetView in
        /// the list's delegate reads State again.
        /// </summary>
        public void SelectAll()
        {
            foreach (var node in Nodes)
            {
                node.State = NodeState.Checked;
            }
        }

        public void SelectNone()
        {
            foreach (var node in Nodes)
            {
                node.State = NodeState.UnChecked;
            }
        }
    }
}
