/*
 * Renders the current timeline screen into an offscreen view and image, and copies a given image
 * to the general pasteboard. Print casts document.CurrentScreen to NewTimelineScreen, so the
 * timeline screen must be current or the cast throws. GetImageForDesiredSizes calls Print and
 * converts the result, while CopyImageToClipboard takes any image.
 */
using AppKit;
using CoreGraphics;
using static MppPlusUtils;
namespace Velvario.ProjectMac.ContextMenus.ContextMenuForTimeline
{
public class TimelineCopy
{
private MyDocument document;

public TimelineCopy (MyDocument document)
{
    this.document = document;
}

public void CopyImageToClipboard (NSImage image)
{
    // Without the copyTimeline right the method returns quietly and leaves the pasteboard
    // untouched.
    if (!document.CheckRightsForFunc (ToggleableFunctionalities.copyTimeline))
    {
        return;
    }

    // The pasteboard contents are cleared before the new image is written.
    NSPasteboard.GeneralPasteboard.ClearContents ();
    NSPasteboard.GeneralPasteboard.WriteObjects (
        new INSPasteboardWriting [] {image});
}

public NSImage GetImageForDesiredSizes (int width)
{
    // Force it to initialize otherwise NSView.Print does not work.
    NSPrintOperation.FromView (new NSView ());
    var view = Print (width);
    if (view == null)
        return null;

    return MacUtils.ConvertToNSImage (view);
}

NSView Print (int width)
{
    var desiredWidth = width;
    // The width comes from the caller and the height from the timeline's projectHeight, so a width
    // of 800 gives an 800-wide view as tall as the project.
    var desiredHeight = ((NewTimelineScreen) document.CurrentScreen).STimeline.projectHeight;
    var NewTimelineControl = new NewTimelineControl (new CGRect (0, 0, desiredWidth, desiredHeight));
    // A fresh control is initialized from the current timeline and hosted in a print view, so the
    // on-screen control is left as it is.
    NewTimelineControl.Initialize (((NewTimelineScreen) document.CurrentScreen).STimeline, document, true);
    var customView = new CustomPrintView (new CGRect (0, 0, desiredWidth, desiredHeight));
    customView.AddSubview (NewTimelineControl);
    return customView;
}
}
}
