namespace Velvario.CommonAppLogic
{
    /// <summary>
    /// The data a view model hands to its view: what a screen draws, with no drawing of its own.
    /// </summary>
    public interface IViewModelPackage
    {
    }
}
