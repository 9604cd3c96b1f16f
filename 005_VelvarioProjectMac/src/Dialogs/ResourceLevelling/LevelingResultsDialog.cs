/*
 * Holds the result window for resource levelling and two alerts for outcomes that have no per-task
 * result. The window is built with the MPPFile and the LevelingResult and takes its texts from the
 * result in AwakeFromNib. ShowDialog runs it modally until OK closes it and WindowWillClose stops
 * the session. Each alert runs its own modal loop and needs no setup.
 */
using System;
using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs.ResourceLevelling
{
    /// <summary>
    /// Lists the delay levelling gave each task and the new project finish.
    /// </summary>
    [Register("LevelingResultsDialog")]
    public class LevelingResultsDialog : NSWindowController
    {
        private MPPFile _mppFile;
        private LevelingResult _result;

        public Action OKButtonWasPressed;

        // Called when created from unmanaged code
        public LevelingResultsDialog(NativeHandle handle) : base(handle)
        {
        }

        public LevelingResultsDialog(MPPFile mppFile, LevelingResult result) : base("LevelingResultsDialog")
        {
            _mppFile = mppFile;
            _result = result;
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public LevelingResultsDialog(NSCoder coder) : base(coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            Window.Title = MyDocument.GetRibbonText("kResourceLveling_ResourceLeveling");
            okButton.Title = MyDocument.GetRibbonText("kOK");
            // Both texts come from the result in the current app language: the full message goes
            // in the text view and the note in the label.
            resultsTextView.Value = _result.GetMessage(AppDelegate.lang);
            noteLabel.StringValue = _result.GetMesssageNote(AppDelegate.lang);

            // The caller's callback runs before Close, so it runs while the modal session is still
            // active.
            okButton.Activated += (sender, e) =>
            {
                OKButtonWasPressed?.Invoke();
                this.Close();
            };
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            Tracking.Track_DialogOpened(GetType().Name);
        }

        /// <summary>
        /// No rights check is made here before running modally, unlike in the two levelling
        /// dialogs.
        /// </summary>
        public void ShowDialog()
        {
            Window.Center();
            NSApplication.SharedApplication.RunModalForWindow(Window);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        [Outlet]
        AppKit.NSTextField noteLabel { get; set; }

        [Outlet]
        AppKit.NSButton okButton { get; set; }

        [Outlet]
        AppKit.NSTextView resultsTextView { get; set; }
    }

    /// <summary>
    /// Told when levelling found no way to resolve the overallocations.
    /// </summary>
    public class NoFixFoundAlert
    {
        public void ShowDialog()
        {
            new NSAlert()
            {
                // The informative text puts the options heading and its two options on separate
                // lines, joined with Environment.NewLine.
                AlertStyle = NSAlertStyle.Warning,
                MessageText = MyDocument.GetRibbonText("kResourceLveling_NoFixFound"),
                InformativeText = MyDocument.GetRibbonText("kResourceLveling_NoFixFound_Options") + Environment.NewLine
                    + MyDocument.GetRibbonText("kResourceLveling_NoFixFound_Option1") + Environment.NewLine
                    + MyDocument.GetRibbonText("kResourceLveling_NoFixFound_Option2")
            }.RunModal();
        }
    }

    /// <summary>
    /// Told when no resource was overallocated, so levelling changed nothing.
    /// </summary>
    public class NoLevelingNeededAlert
    {
        public void ShowDialog()
        {
            new NSAlert()
            {
                // Informational style with no informative text; RunModal blocks until the alert's
                // button is pressed.
                AlertStyle = NSAlertStyle.Informational,
                MessageText = MyDocument.GetRibbonText("kResourceLveling_NoLevelingNeeded")
            }.RunModal();
        }
    }
}
