namespace ValdeTra.src.support.UndoSystem.EditActions
{
    /// <summary>
    /// The text or bar style of a row changed, or, with no row given, the styles of the active
    /// view.
    /// </summary>
    public class StyleUndoEditAction : ItemUndoEditAction
    {
        protected override object Target => Item ?? File.ActiveViewData;
    }
}
