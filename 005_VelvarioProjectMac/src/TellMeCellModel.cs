/*
 * Plain holder of one cell's button, image, title, visibility and enabled flags, and ribbon item
 * properties.
 */
namespace Velvario.ProjectMac
{
  using AppKit;
  using ValdeTra.src.util;

  public class TellMeCellModel
  {
    public NSButton Button { get; set; }
    public NSImage Image { get; set; }
    public string Title { get; set; }
    public bool IsHidden { get; set; }
    /// <summary>
    /// Defaults to true, unlike the other flag properties.
    /// </summary>
    public bool IsEnabled { get; set; } = true;
    public bool HasSpecificBehaviour { get; set; }
    public RibbonButtonItemsManager.RibbonButtonItem ButtonProperties { get; set; }
  }
}
