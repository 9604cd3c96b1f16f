/*
 * Abstract column button that leaves visibility, field type, placement and disposal to subclasses;
 * instances are built through the static BuildAutofilterButton delegate, which stays null until
 * assigned.
 */
using System;

using AlveTra.GridControl;

namespace AlveTra.Autofilter
{
    public abstract class TAutoFilterButton : TColumnButtonBase
    {
        public static Func<GridControl.GridControl, TColumn, TAutoFilterButton> BuildAutofilterButton;

        #region protected abstract members
        public override abstract bool ButtonVisible { get; set; }

        public override abstract int FieldType { get; set; }

        public override abstract void SetNewPosition(int x, int y, int w, int h);

        public override abstract void Dispose();
        #endregion
    }
}
