using System;

namespace ValdeTra.src.support.UndoSystem.EditActions
{
    /// <summary>
    /// The window split or unsplit. The item is the action that toggles the split.
    /// </summary>
    public class SplitWindowUndoEditAction : UndoEditAction
    {
        protected override void Capture()
        {
        }

        protected override void Switch()
        {
            ((Action)Item)();
        }
    }
}
