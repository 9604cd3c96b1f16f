/*
 * Abstract column button whose subclasses supply visibility, field type, positioning and disposal.
 * Instances are built through the assignable BuildTaskUpdateEditableButton factory from a
 * GridControl and TColumn.
 */
using System;

namespace AlveTra.GridControl
{
    public abstract class TaskUpdateEditableButton : TColumnButtonBase
    {
        public static Func<GridControl, TColumn, TaskUpdateEditableButton> BuildTaskUpdateEditableButton;
        public abstract override bool ButtonVisible { get; set; }
        public abstract override int FieldType { get; set; }
        public abstract override void SetNewPosition(int x, int y, int w, int h);
        public abstract override void Dispose();
    }
}
