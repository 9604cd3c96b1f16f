/*
 * Handles the dropdown popover closing. In predecessor mode it writes the checked tasks back into
 * the control's text as a relation list; in goals mode it calls DismissEditor(-1).
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac.CustomViews.PredecessorsPicker
{
    public class PredecessorsPopoverDelegate: NSPopoverDelegate
    {
        public readonly PredecessorsPickerEditControl EditCtrl;
        public PredecessorsPopoverDelegate(PredecessorsPickerEditControl editCtrl)
        {
            EditCtrl = editCtrl;
        }

        [Export("popoverWillClose:")]
        public void WillClose(NSNotification notification)
        {
            if (!EditCtrl.ProjectGoalsFlag)
            {
                var predecessorsString = GetPredecessorsString();
                // The text is only assigned when it differs from the current value.
                if (predecessorsString!=EditCtrl.StringValue)
                {
                    EditCtrl.StringValue = predecessorsString;
                }
            }
            else
            {
                EditCtrl.DismissEditor(-1);
            }
        }

        private string GetPredecessorsString()
        {
            // Starts from the relations parsed from the current text, drops those whose task is no
            // longer checked, then adds a plain relation for each checked task the list doesn't
            // already contain, so relations that stay keep the settings parsed from the text.
            var predecessors = new MPPRelationList(EditCtrl.Task.ParentFile, EditCtrl.StringValue);
            var newTaskIds = EditCtrl.GetPredecessors();
            predecessors.RemoveIf((MPPRelation relation) =>
            {
                return !newTaskIds.Contains(relation.RelTask);
            });
            foreach (var idTask in newTaskIds)
            {
                if (!predecessors.Contains(idTask))
                {
                    var rel = new MPPRelation(EditCtrl.Task.ParentFile);
                    rel.RelTask = idTask;
                    predecessors.add(rel);
                }
            }
            return predecessors.ToString();
        }
    }
}
