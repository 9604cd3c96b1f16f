/*
 * A modal dialog that shows one predecessor link between two tasks and lets the user change its
 * type and lag, or remove it. The constructor finds that link in the successor's predecessor list.
 * AwakeFromNib fills the labels, the type combo and the lag stepper from the link and wires the
 * buttons. Every edit rebuilds the successor's whole predecessor list, either swapping or dropping
 * the one link, and writes the list's string form back through SetField. RelationWasChanged fires
 * only after a write succeeds. showDialog blocks in the modal loop until WindowWillClose stops it.
 */
namespace Velvario.ProjectMac
{

    using System;
    using System.Collections.Generic;

    using Foundation;

    using AppKit;

    using ObjCRuntime;

    using CollaborationService.Shared;


    using ValdeTra.Mpp;
    using ValdeTra.src.support.Tracking;

    using Velvario.WebViewCommunication;

    using SolroTro.Funks;

    [Register("TaskDependencyWindow")]
    public class TaskDependencyWindow : NSWindowController
    {
        public TaskDependencyWindow(NativeHandle handle) : base(handle) {
            this.Initialize();
        }

        [Export("initWithCoder:")]
        public TaskDependencyWindow(NSCoder coder) : base(coder) {
            this.Initialize();
        }

        public TaskDependencyWindow(MPPFile file, ValdeTra.Mpp.Task from, ValdeTra.Mpp.Task to) : base("TaskDependencyWindow")
        {
            this.from = from;
            this.to = to;
            this.file = file;
            // The relation is looked up on the successor (`to`) by its predecessor (`from`). All
            // later reads and edits go through this one object, and the rebuild loops match it by
            // reference.
            rel = to.Predecessors.RelationForTask(from);
            Initialize();
        }

        // Shared initialization code
        void Initialize() {
        }
        
        /// <summary>
        /// RunModalForWindow returns only when WindowWillClose calls StopModal. EndSheet and
        /// OrderOut then take the window off screen.
        /// </summary>
        public void showDialog() {
            NSApplication.SharedApplication.RunModalForWindow(Window);
            NSApplication.SharedApplication.EndSheet(Window);
            Window.OrderOut(this);
        }

        public void SetLanguage() {
            // Titles are swapped for translated text only when the language is not English;
            // otherwise the interface file's own titles stay. The protection warning text is set
            // in every language.
            if (AppDelegate.lang.ShortLanguage != "En") {
                cancelBtn.Title = MyDocument.GetRibbonText("kCancel");
                deleteBtn.Title = MyDocument.GetRibbonText("kDelete");
                okBtn.Title     = MyDocument.GetRibbonText("kOK");
                helpBtn.Title   = MyDocument.GetRibbonText("kHelp");
                Window.Title    = AppDelegate.lang.ValueForKey("kTask_Dependency");
                lagTextLabel.StringValue    = AppDelegate.lang.ValueForKey("kLag");
                typeTextLabel.StringValue   = AppDelegate.lang.ValueForKey("kFRMProperties_General_Type");
                toTextLabel.StringValue     = AppDelegate.lang.ValueForKey("kFRMPageSetup_View_Dates_To");
                fromTextLabel.StringValue   = AppDelegate.lang.ValueForKey("kFRMPageSetup_View_Dates_From");
            }
            this.protectWarningLabel.StringValue = AppDelegate.lang.ValueForKey("kProtectEditing_MakeChange");
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            ValdeTra.src.support.Tracking.Tracking.Track_DialogOpened(this.GetType().Name);
        }


        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            Window.Center();
            SetLanguage();

            fromLabel.StringValue = from.Name ?? string.Empty;
            toLabel.StringValue = to.Name ?? string.Empty;

            // These strings must match the switch cases in OkBtn_Activated character for
            // character. A summary successor is offered only FS and SS. "(None)" always comes last
            // and means delete the link.
            var items = new List<string>() {"Finish-to-Start (FS)", "Start-to-Start (SS)"};
            if ( ! to.Summary ) {
                items.Add("Finish-to-Finish (FF)");
                items.Add("Start-to-Finish (SF)");
            }
            items.Add("(None)");

            relTypeCombo.items = items;

            // The current value is built in the same "Long (Short)" form the items use, so the
            // combo shows the relation's present type.
            relTypeCombo.StringValue = string.Format("{0} ({1})", rel.LongTypeString, rel.TypeString);

            // Allows a negative lag, so a lead can be entered as well as a delay.
            lagStepper.negativeDuration = true;
            lagStepper.Data = rel.Duration;

            cancelBtn.Activated += CancelBtn_Activated;
            helpBtn.Activated += HelpBtn_Activated;
            deleteBtn.Activated += DeleteBtn_Activated;
            okBtn.Activated += OkBtn_Activated;

            // In read-only mode the Cancel button is moved into OK's frame, so one closing button
            // remains where OK was. OK and Delete are hidden.
            if (!IsEditable()) {
                lagStepper.Editable = false;
                relTypeCombo.Enabled = false;
                cancelBtn.Frame = okBtn.Frame;
                okBtn.Hidden = true;
                deleteBtn.Hidden = true;
            }

            // The protection warning shows only outside viewer mode, and only when the file has a
            // restriction.
            if (!AppDelegate.IsProjectViewer)
                protectWarningLabel.Hidden = !file.RestrictionManager.AreAnyRestriction;
            else
                protectWarningLabel.Hidden = true;
        }

        private void CancelBtn_Activated(object sender, EventArgs e) {
            this.Close();
        }

        private void HelpBtn_Activated(object sender, EventArgs e) {
            MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(ExternallyVisibleLink.TaskDependency));
        }

        /// <summary>
        /// Copies every predecessor except `rel` (matched by reference) into a new list, then
        /// writes that list. The dialog closes even when the write fails and the alert is shown.
        /// </summary>
        private void DeleteBtn_Activated(object sender, EventArgs e) {            
            try
            {
                var rl = new MPPRelationList();
                foreach(object r in to.Predecessors) {
                    if (!object.ReferenceEquals(r, rel))            
                        rl.add(r as MPPRelation);
                }

                to.SetField(Column.TASK_PREDECESSORS, rl.ToString());
                RelationWasChanged?.Invoke();
            }
            catch(MPPPredecessorsException ex) {
                MyDocument.ShowAlert(ex.GetPredecessorExceptionMessage(file.Lang));
            }            
            this.Close();
        }

        private void OkBtn_Activated(object sender, EventArgs e) {
            bool shouldBeClosed = true;
            // Making the content view first responder ends any edit in progress, so the lag typed
            // into the stepper field is committed before lagStepper.Data is read.
            Window.MakeFirstResponder(Window.ContentView);

            // Choosing "(None)" is handled by the delete handler, which also closes the window.
            if (relTypeCombo.StringValue == "(None)") {
                deleteBtn.PerformClick(this);
                return;
            }

            // The new relation keeps the same task and starts with the old type, so a combo text
            // that matches no case leaves the type unchanged. The lag comes from the stepper.
            var newRel = new MPPRelation(to.ParentFile);
            newRel.RelTask = rel.RelTask;
            newRel.Type = rel.Type;
            newRel.Duration = lagStepper.Data as MPPDuration;

            var originalType = rel.Type;

            switch (relTypeCombo.StringValue) 
            {
                case "Finish-to-Start (FS)":
                    newRel.Type = RelationEnum.FS;
                    break; 
                case "Start-to-Start (SS)":
                    newRel.Type = RelationEnum.SS;
                    break; 
                case "Finish-to-Finish (FF)":
                    newRel.Type = RelationEnum.FF;
                    break; 
                case "Start-to-Finish (SF)":
                    newRel.Type = RelationEnum.SF;
                    break; 
            }

            var lagDuration = rel.Duration;
            // The list is rewritten only when the type or the lag value differs. For example, an
            // FS link with 0 lag switched to SS is rewritten, while pressing OK with nothing
            // changed just closes.
            if (originalType != newRel.Type || lagDuration.Duration != newRel.Duration.Duration) 
            {
                MPPRelationList rl = new MPPRelationList(to.ParentFile, "");
                foreach(MPPRelation r in to.Predecessors) {
                    // The entry that is `rel` is replaced by newRel in place; all other
                    // predecessors keep their order.
                    if (r == rel)
                        rl.add(newRel);
                    else
                        rl.add(r);
                }

                try {
                    to.SetField(Column.TASK_PREDECESSORS, rl.ToString());
		            RelationWasChanged?.Invoke();
                }
                catch(MPPPredecessorsException ex) 
                {
                    shouldBeClosed = false; // To let the user correct the changes    
                    MyDocument.ShowAlert(ex.GetPredecessorExceptionMessage(file.Lang));
                }

            }
            if (shouldBeClosed)
                Close();    
        }

        /// <summary>
        /// Editing needs HPP mode, an active view that is PERT, Gantt or Network, and no
        /// restriction on the file. If any check fails, AwakeFromNib turns the dialog read-only.
        /// </summary>
        private bool IsEditable()
        {
            var activeViewData = file.ActiveViewData;
            return
                AppDelegate.HPPMode && activeViewData != null &&
                (activeViewData.ScreenType == ScreenTypes.PERT ||
                 activeViewData.ScreenType == ScreenTypes.Gantt ||
                 activeViewData.ScreenType == ScreenTypes.Network) &&
                !file.RestrictionManager.AreAnyRestriction;
        }

        [Export("windowWillClose:")]
        public void WindowWillClose (NSNotification notification)
		{
			// Ends the modal loop started in showDialog. This runs whether the window is closed by
			// a button or by its close control.
			NSApplication.SharedApplication.StopModal();
		}      

        #region Variables
        MPPRelation rel;
        ValdeTra.Mpp.Task from, to;
        MPPFile file;
        /// <summary>
        /// Callback invoked after a successful write of the predecessor list, from either Delete or
        /// OK.
        /// </summary>
        public Action RelationWasChanged;
        #endregion

        #region Outlets
        [Outlet]
        NSButton cancelBtn { get; set; }

        [Outlet]
        NSButton deleteBtn { get; set; }

        [Outlet]
        NSTextField fromLabel { get; set; }

        [Outlet]
        NSTextField fromTextLabel { get; set; }

        [Outlet]
        NSButton helpBtn { get; set; }

        [Outlet]
        TextFieldWithStepper lagStepper { get; set; }

        [Outlet]
        NSTextField lagTextLabel { get; set; }

        [Outlet]
        NSButton okBtn { get; set; }

        [Outlet]
        NSTextField protectWarningLabel { get; set; }

        [Outlet]
        StrictComboBox relTypeCombo { get; set; }

        [Outlet]
        NSTextField toLabel { get; set; }

        [Outlet]
        NSTextField toTextLabel { get; set; }

        [Outlet]
        NSTextField typeTextLabel { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and clears its property, so calling this again does
        /// nothing more.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (cancelBtn != null) {
                cancelBtn.Dispose ();
                cancelBtn = null;
            }

            if (deleteBtn != null) {
                deleteBtn.Dispose ();
                deleteBtn = null;
            }

            if (fromLabel != null) {
                fromLabel.Dispose ();
                fromLabel = null;
            }

            if (fromTextLabel != null) {
                fromTextLabel.Dispose ();
                fromTextLabel = null;
            }

            if (helpBtn != null) {
                helpBtn.Dispose ();
                helpBtn = null;
            }

            if (lagStepper != null) {
                lagStepper.Dispose ();
                lagStepper = null;
            }

            if (lagTextLabel != null) {
                lagTextLabel.Dispose ();
                lagTextLabel = null;
            }

            if (okBtn != null) {
                okBtn.Dispose ();
                okBtn = null;
            }

            if (relTypeCombo != null) {
                relTypeCombo.Dispose ();
                relTypeCombo = null;
            }

            if (toLabel != null) {
                toLabel.Dispose ();
                toLabel = null;
            }

            if (toTextLabel != null) {
                toTextLabel.Dispose ();
                toTextLabel = null;
            }

            if (typeTextLabel != null) {
                typeTextLabel.Dispose ();
                typeTextLabel = null;
            }

            if (protectWarningLabel != null) {
                protectWarningLabel.Dispose ();
                protectWarningLabel = null;
            }
        }
        #endregion
    }
}
