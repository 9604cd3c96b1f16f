/*
 * Contract for a screen that exposes its screen and grid controls, fills itself, resizes, turns
 * event handling off and on, and is told before it is hidden or shown.
 */
using AlveTra.GridControl;
using AlveTra.Screens;

namespace Velvario.ProjectMac
{
public interface INewScreen
{
    ScreenControl GetScreenControl ();
    void Fill ();
    void WillBeHide ();
    void WillBeVisible ();
    GridControl GetGridControl ();
    void DisableEvents ();
    void EnableEvents ();
    void Resize ();
}
}
