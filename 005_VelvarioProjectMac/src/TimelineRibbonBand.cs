/*
 * An AppKit ribbon tab for the timeline screen. It gives the outlet controls from its XIB
 * localized titles, bundle images and click handlers, and each handler forwards to the owning
 * document's timeline controller, opens a dialog or records a tracking event. AwakeFromNib runs
 * SetLanguages, SetImages, SetActions and SetTextLines in that order. Setup later applies the
 * languages and images again, tags the buttons and hides the editing controls in viewer mode. The
 * text-lines combo box holds "1" to "10", and its typed or picked value is clamped before it
 * reaches the controller. The shared state is the document outlet, the font controller and a flag
 * that suppresses text-lines tracking while the selection is synced from the timeline definition.
 */
using System;
using System.Collections.Generic;

using CoreGraphics;
using Foundation;
using AppKit;
using ObjCRuntime;
using System.Threading.Tasks;
using System.Linq;
using ValdeTra.Mpp;
using static ValdeTra.src.util.RibbonButtonItemsManager;
using Velvario.ProjectMac.CustomViews;
using Velvario.ProjectMac.Dialogs.TimelineDialogs;
using Velvario.ProjectMac.VelvarioTracking;
using ValdeTra.src.support;
using ValdeTra.src.support.Tracking;
using ValdeTra.Support.Collections;
using Velvario.ProjectMac.CustomViews.FontController;
using Velvario.Views.Timeline.src.Data;
using Velvario.Views.Timeline.SharedModels.Models;
using Velvario.Views.Timeline.TimelineView;
using Velvario.Views.Timeline.TimelineView.TextStyles;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Register exposes the class to the Objective-C runtime under this name, so the XIB can create
    /// instances of it.
    /// </summary>
    [Register("TimelineRibbonBand")]
    public class TimelineRibbonBand : CustomRibbonTab
    {
        /// <summary>
        /// Size for the large buttons: text styles, remove, copy and share.
        /// </summary>
        public static readonly CGSize UpImageSize = new CGSize(32,32);
        /// <summary>
        /// Size for the buttons that show a small image to the left of their title.
        /// </summary>
        public static readonly CGSize LeftImageSize = new CGSize(20,20);

		/// <summary>
		/// SetImages recreates this on every run, and the two font-state methods forward to it, so
		/// they need SetImages to have run first.
		/// </summary>
		FontViewController fontControler;

        private List<NSButton> timelineTabButtons;

        /// <summary>
        /// True only while SetTextLinesSelection is running, so that any UpdateTextLines call in
        /// that window skips its tracking event.
        /// </summary>
        private bool _skipTracking;

        /// <summary>
        /// The outlets below are connected from the XIB, and ReleaseDesignerOutlets disposes them
        /// and sets them to null.
        /// </summary>
        [Outlet]
        LeftImageLockableButton addExistingTaskButton { get; set; }

        [Outlet]
        LeftImageLockableButton addNewCalloutButton { get; set; }

        [Outlet]
        LeftImageLockableButton addNewMilestoneButton { get; set; }

        [Outlet]
        LeftImageLockableButton addNewTaskBarButton { get; set; }

        [Outlet]
        LockableButton copyTimelineButton { get; set; }

        /// <summary>
        /// A text field cell, yet its Activated event opens the same copy popover as
        /// copyTimelineButton.
        /// </summary>
        [Outlet]
        NSTextFieldCell copyTriangleButton { get; set; }

        [Outlet]
        LeftImageLockableButton dateFormatButon { get; set; }

        [Outlet]
        LeftImageLockableButton dateRangeButon { get; set; }

        [Outlet]
        LeftImageLockableButton displayAsCalloutButton { get; set; }

        [Outlet]
        LeftImageLockableButton displayAsTaskBarButton { get; set; }

        /// <summary>
        /// The owning document that nearly every handler goes through to reach the timeline screen,
        /// its controller and its dialogs.
        /// </summary>
        [Outlet]
        MyDocument document { get; set; }

        /// <summary>
        /// Host view into which SetImages adds the font controller's view.
        /// </summary>
        [Outlet]
        NSView fontStylesController { get; set; }

        [Outlet]
        ButtonWithPopover moreButton { get; set; }

        [Outlet]
        LockableButton removeFromTimelineButton { get; set; }

        [Outlet]
        LockableButton shareButton { get; set; }

        /// <summary>
        /// SetTextLines fills its items with "1" to "10", so a value n always sits at index n - 1.
        /// </summary>
        [Outlet]
        ComboBoxWithAutoComplete textLinesComboBox { get; set; }

        [Outlet]
        NSTextFieldCell textLinesLabel { get; set; }

        [Outlet]
        NSTextField textLinesTextField { get; set; }

        [Outlet]
        LockableButton textStylesButon { get; set; }

        [Outlet]
        LineSeparatorView timelineFontControllerFirstSeparator { get; set; }

        [Outlet]
        LineSeparatorView timelineFontControllerSecondSeparator { get; set; }

        [Outlet]
        CustomRibbonScrollView timelineRibbonTabScrollView { get; set; }
        
        // Called when created from unmanaged code
        public TimelineRibbonBand(NativeHandle handle) : base(handle)
        {
            Initialize();
        }
		
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public TimelineRibbonBand(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Shared initialization code
        public void Initialize()
        {
        }

        /// <summary>
        /// SetActions runs only here, so each handler is attached once; calling it again would fire
        /// every handler twice per click. Setup repeats SetImages later, which replaces the font
        /// controller created on this pass.
        /// </summary>
        public override void AwakeFromNib()
        {
            SetLanguages();
            SetImages();
            SetActions();
            SetTextLines();
        }

        public ButtonWithPopover GetMoreButon()
        {
            return moreButton;
        }

        /// <summary>
        /// LangKeyTitle takes a key rather than display text. The text-lines label and text field
        /// are set directly to the same resolved ribbon text.
        /// </summary>
        public void SetLanguages()
        {
            shareButton.LangKeyTitle = "kShare"; 
            addNewTaskBarButton.LangKeyTitle = "kFRMTableMore_Task";
            textStylesButon.LangKeyTitle = "kTextStyles";
            dateFormatButon.LangKeyTitle = "kTimeline_Ribbon_Date_Formats";
            dateRangeButon.LangKeyTitle = "kTimeline_Ribbon_Date_Range";
            addExistingTaskButton.LangKeyTitle = "kTimeline_Ribbon_Existing_Task";
            addNewCalloutButton.LangKeyTitle = "kTimeline_Ribbon_Callout_Task";
            addNewMilestoneButton.LangKeyTitle = "kTimeline_Ribbon_Milestone_Task";
            displayAsTaskBarButton.LangKeyTitle = "kTimeline_Ribbon_Display_as_Bar";
            displayAsCalloutButton.LangKeyTitle = "kTimeline_Ribbon_Display_as_Callout";
            removeFromTimelineButton.LangKeyTitle = "kTimeline_Ribbon_RemoveFrom_Timeline";
            copyTimelineButton.LangKeyTitle = "kTimeline_Ribbon_Copy_Timeline";

            textLinesLabel.StringValue = MyDocument.GetRibbonItemText("kTimeline_Ribbon_Text_Lines", 15);
            textLinesTextField.StringValue = MyDocument.GetRibbonItemText("kTimeline_Ribbon_Text_Lines", 15);
        }
        
        /// <summary>
        /// Loads each bundle image and scales it to UpImageSize or LeftImageSize. The
        /// display-as-callout button reuses the add-callout image. It then rebuilds the font
        /// controller.
        /// </summary>
        public void SetImages()
        {
            textStylesButon.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/TextStyles.png").CGImage, UpImageSize);
            dateFormatButon.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Timeline/date-format.png").CGImage, LeftImageSize);
            dateRangeButon.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Timeline/date-range.png").CGImage, LeftImageSize);
            addExistingTaskButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Timeline/add-existing-task.png").CGImage, LeftImageSize );
            addNewTaskBarButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Timeline/add-new-task.png").CGImage, LeftImageSize );
            addNewCalloutButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Timeline/add-callout.png").CGImage, LeftImageSize );
            addNewMilestoneButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Timeline/add-milestone.png").CGImage, LeftImageSize );
            displayAsTaskBarButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Timeline/display-as-task-bar.png").CGImage, LeftImageSize );
            displayAsCalloutButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Timeline/add-callout.png").CGImage, LeftImageSize );
            removeFromTimelineButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Timeline/remove-from-timeline.png").CGImage, UpImageSize );
            copyTimelineButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Timeline/copy-timeline.png").CGImage, UpImageSize );
            shareButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Timeline/share.png").CGImage, UpImageSize);
            copyTriangleButton.TextColor = NSColor.Black;

            textLinesLabel.Bordered = false;
            textLinesLabel.Editable = false;
            textLinesLabel.Enabled = true;
	
			// The old font view is removed before it is replaced, so that the AwakeFromNib and
			// Setup passes do not leave two font views stacked in the host. The null-conditional
			// covers the first pass, when no controller exists yet.
			fontControler?.View.RemoveFromSuperview();
			fontControler = new FontViewController(document);
			fontStylesController.AddSubview(fontControler.View);
			fontControler.SetIsDublicateFlag(true);
        }

        /// <summary>
        /// Called only from Setup. The chained assignments mark three buttons as ribbon
        /// functionality and link them to the document. Every button is then tagged with its
        /// RibbonButtonItemType.
        /// </summary>
        public void SetButtonTypeProperties()
        {
            removeFromTimelineButton.IsRibbonFunctionality = shareButton.IsRibbonFunctionality = textStylesButon.IsRibbonFunctionality = true;
            removeFromTimelineButton.ParentDocument = shareButton.ParentDocument = textStylesButon.ParentDocument = document;
            textStylesButon.ButtonTypeProperty = RibbonButtonItemType.TextStyles;
            dateFormatButon.ButtonTypeProperty = RibbonButtonItemType.TimelineDateFormats;
            dateRangeButon.ButtonTypeProperty = RibbonButtonItemType.TimelineDateRange;
            addExistingTaskButton.ButtonTypeProperty = RibbonButtonItemType.TimelineExistingTask;
            addNewTaskBarButton.ButtonTypeProperty = RibbonButtonItemType.TimelineNewTask;
            addNewCalloutButton.ButtonTypeProperty = RibbonButtonItemType.TimelineNewCallout;
            addNewMilestoneButton.ButtonTypeProperty = RibbonButtonItemType.TimelineNewMilestone;
            displayAsTaskBarButton.ButtonTypeProperty = RibbonButtonItemType.TimelineDisplayAsBar;
            displayAsCalloutButton.ButtonTypeProperty = RibbonButtonItemType.TimelineDisplayAsCallout;
            removeFromTimelineButton.ButtonTypeProperty = RibbonButtonItemType.TimelineRemoveTask;
            copyTimelineButton.ButtonTypeProperty = RibbonButtonItemType.TimelineCopy;
            shareButton.ButtonTypeProperty = RibbonButtonItemType.TimelineShare;
        }

        /// <summary>
        /// The combo box has two entry paths: SelectionChanged fires for a picked item, and
        /// EditingEnded fires for typed text.
        /// </summary>
        public void SetActions()
        {
            textStylesButon.Activated += TextStylesAction;
            addExistingTaskButton.Activated += AddExistingTaskToTimelineAction;
            displayAsCalloutButton.Activated += DisplayAsCallout;
            displayAsTaskBarButton.Activated += DisplayAsTaskBar;
            addNewTaskBarButton.Activated += AddNewTaskBarButtonAction;
            addNewCalloutButton.Activated += AddNewCalloutButtonAction;
            addNewMilestoneButton.Activated += AddNewMilestoneButtonAction;

            dateRangeButon.Activated += DateRangeButonAction;
            dateFormatButon.Activated += DateFormatsButonAction;
            removeFromTimelineButton.Activated += RemoveFromTimelineButtonAction;
            copyTimelineButton.Activated += CopyTimelineAction;

            textLinesComboBox.SelectionChanged += TextLinesValueChanged;
            textLinesComboBox.EditingEnded += TextLinesTextChanged;
            copyTriangleButton.Activated += CopyTimelinePopoverTriangleOnMouseDown;

            shareButton.Activated += Share;
        }

        void Share(object sender, EventArgs e)
        {
            document.ShowShareViewDialog();
        }

        /// <summary>
        /// Parses the typed text as a float and truncates it toward zero, then clamps the result to
        /// the range 1..items.Count. "3.7" becomes 3, selects index 2 and sends 3. "0.5", "0" and
        /// "-2" all select index 0 and send 1. "25" selects the last index, 9, and sends 10.
        /// </summary>
        public void TextLinesTextChanged(object sender, EventArgs e)
        {
            if (Single.TryParse(textLinesComboBox.StringValue, out var result))
            {
                int roundedValue = (int)result;
                if (roundedValue <= 0)
                {
                    textLinesComboBox.SelectItem((nint)0);
                    UpdateTextLines(1);
                }
                else if (roundedValue > textLinesComboBox.items.Count)
                {
                    textLinesComboBox.SelectItem((nint)(textLinesComboBox.items.Count - 1));
                    UpdateTextLines(textLinesComboBox.items.Count);
                }
                else
                {
                    textLinesComboBox.SelectItem((nint)(roundedValue - 1));
                    UpdateTextLines(roundedValue);
                }
            }
            else
            {
                // Text that is not numeric falls back to the current selection, or to index 0 if
                // nothing is selected. That item is reselected so the field shows a valid value
                // again, and its own text is parsed and sent.
                var index = (int)textLinesComboBox.SelectedIndex == -1 ? 0 : (int)textLinesComboBox.SelectedIndex;
                textLinesComboBox.SelectItem((nint) index);
                if (int.TryParse(textLinesComboBox.items[index], out var value))
                {
                    UpdateTextLines(value);
                }
            }
        }

        /// <summary>
        /// The button and the triangle cell both open the document's copy popover, anchored to this
        /// button's bounds on the MaxY edge.
        /// </summary>
        public void CopyTimelineAction(object sender, EventArgs e)
        {
            document.GetTimelineCopyPopover().Show(copyTimelineButton.Bounds, copyTimelineButton, NSRectEdge.MaxYEdge);
        }

        public void CopyTimelinePopoverTriangleOnMouseDown(object sender, EventArgs e)
        {
            document.GetTimelineCopyPopover().Show(copyTimelineButton.Bounds, copyTimelineButton, NSRectEdge.MaxYEdge);
        }

        /// <summary>
        /// Records the event and then asks the controller to act on its current selection with the
        /// flag set to true. With no controller, only the event is recorded.
        /// </summary>
        private void RemoveFromTimelineButtonAction(object sender, EventArgs e)
        {
            HTrack.TrackEvent(HTrack.Events.HPM_TM_Remove_From_Timeline);
            document.TimelineScreen.Controller?.RequestCurrentSelectedElement(true);
        }

        /// <summary>
        /// Handles a picked item. An index of -1 is read as index 0, and since item i is the text
        /// of i + 1, index 4 sends 5.
        /// </summary>
        private void TextLinesValueChanged(object sender, EventArgs e)
        {
            var index = (int)textLinesComboBox.SelectedIndex == -1 ? 0 : (int)textLinesComboBox.SelectedIndex;
            if (int.TryParse(textLinesComboBox.items[index], out var result))
            {
                UpdateTextLines(result);
            }
        }

        /// <summary>
        /// The single place where a text-lines value reaches the controller. The null-conditional
        /// makes the call a no-op when no controller exists, but the tracking event still fires
        /// unless _skipTracking is set.
        /// </summary>
        private void UpdateTextLines(int result)
        {
            document.TimelineScreen.Controller?.UpdateTextLinesValue(result);
            if (!_skipTracking)
            {
                HTrack.TrackEvent(HTrack.Events.HPM_TM_Text_Lines);
            }
        }

        private void DateFormatsButonAction(object sender, EventArgs e)
        {
            DateFormats.Show(document);
        }
        /// <summary>
        /// Any exception while building or showing the date-range dialog is reported to
        /// Tracking.TrackError and is not thrown on.
        /// </summary>
        private void DateRangeButonAction(object sender, EventArgs e)
        {
            try
            {
                var dialog = new ChangeDateRange(document.TimelineScreen.Controller, document);
                dialog.showDialog();
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// The three add handlers differ only in their tracking event and in the TaskType passed to
        /// the document's insert action.
        /// </summary>
        private void AddNewTaskBarButtonAction(object sender, EventArgs e)
        {
            HTrack.TrackEvent(HTrack.Events.HPM_TM_Add_New_Task);
            document.TimelineViewInsertTaskAction(Velvario.Views.Timeline.TimelineView.TimelineViewController.TaskType.TaskBar);
        }
        private void AddNewCalloutButtonAction(object sender, EventArgs e)
        {
            HTrack.TrackEvent(HTrack.Events.HPM_TM_Add_New_Callout);
            document.TimelineViewInsertTaskAction(Velvario.Views.Timeline.TimelineView.TimelineViewController.TaskType.Callout);
        }
        private void AddNewMilestoneButtonAction(object sender, EventArgs e)
        {
            HTrack.TrackEvent(HTrack.Events.HPM_TM_Add_New_Milestone);
            document.TimelineViewInsertTaskAction(Velvario.Views.Timeline.TimelineView.TimelineViewController.TaskType.Milestone);
        }

        private void TextStylesAction(object sender, EventArgs e)
        {
            ShowTextStylesDialog();
        }

        /// <summary>
        /// Public so that other code can open the dialog as well as the ribbon button. The rights
        /// check is skipped when AppDelegate.InStore is true. Otherwise, a failed
        /// CheckRightsForFunc for the text-styles window returns without showing anything. Any
        /// exception, including one from a missing controller, goes to Tracking.TrackError.
        /// </summary>
        public void ShowTextStylesDialog()
        {
            try
            {
                if (!AppDelegate.InStore && !document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.textStylesWindow))
                {
                    return;
                }

                var controller = document.TimelineScreen.Controller;
                var def = controller.ApplicationDriver.GetTimelineDefinition();
                // The dialog opens with the task-label style built from the current timeline
                // definition.
                var taskStyle = FormatHelper.CreateTextStyleBasedOnDefinitionStyles(TextStyleTypes.TaskLabel, def);

                var dialog = new TextStylesDialog(document.mppFile.ActiveViewData, document)
                {
                    TextStyle = taskStyle
                };

                // The OK callback uses the controller captured when the dialog opened. It applies
                // whichever style type the user picked in the dialog, not necessarily the task
                // label.
                dialog.OkButtonWasPressed = () =>
                {
                    HTrack.TrackEvent(HTrack.Events.HPM_TM_Text_Styles);
                    var styleType = dialog.GetItemToChange();
                    var textStyle = dialog.CreateTextStylesModelBasedOnSelections();
                    controller.UpdateDefinitionDefaultStyle(textStyle, styleType);
                };
                dialog.showDialog();
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Gives the dialog the IDs of tasks already on the timeline before it is shown. The OK
        /// handler then passes the chosen tasks back to the same controller instance.
        /// </summary>
        private void AddExistingTaskToTimelineAction(object sender, EventArgs e)
        {
            try
            {
                var dialog = new AddTasksToTimeline(document);
                var timelineViewController = document.TimelineScreen.Controller;
                dialog.TimelineTasksIds = Velvario.Views.Timeline.src.Data
                    .TimelineDataExtractor.CreateTimelineUnifiedTasksIdsList(timelineViewController);
              
                dialog.OkButtonWasPressed += tasks =>
                {
                    HTrack.TrackEvent(HTrack.Events.HPM_TM_Add_Existing_Task);
                    timelineViewController.AddExistingTasksToTimelineDialogAction(tasks);
                };
                dialog.showDialog();
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// These two call Controller with no null check, so they require the timeline controller to
        /// exist.
        /// </summary>
        private void DisplayAsCallout(object sender, EventArgs e)
        {
            HTrack.TrackEvent(HTrack.Events.HPM_TM_Disaplay_As_Callout);
            document.TimelineScreen.Controller.DisplayAsCallout();
        }

        private void DisplayAsTaskBar(object sender, EventArgs e)
        {
            HTrack.TrackEvent(HTrack.Events.HPM_TM_Disaplay_As_Task);
            document.TimelineScreen.Controller.DisplayAsTaskBar();
        }

        /// <summary>
        /// The three zoom handlers record their own event and then call Zoom with In, Out or
        /// ToScreen.
        /// </summary>
        private void ZoomIn(object sender, EventArgs e)
        {
            HTrack.TrackEvent(HTrack.Events.HPM_TM_Zoom_In);
            document.TimelineScreen.Controller.Zoom(TimelineDataExtractor.ZoomType.In);
        }

        private void ZoomOut(object sender, EventArgs e)
        {
            HTrack.TrackEvent(HTrack.Events.HPM_TM_Zoom_Out);
            document.TimelineScreen.Controller.Zoom(TimelineDataExtractor.ZoomType.Out);
        }

        private void ZoomToScreen(object sender, EventArgs e)
        {
            HTrack.TrackEvent(HTrack.Events.HPM_TM_Zoom_To_Screen);
            document.TimelineScreen.Controller.Zoom(TimelineDataExtractor.ZoomType.ToScreen);
        }

        /// <summary>
        /// Builds the item list "1" through "10". The index-equals-value-minus-one mapping in the
        /// text-lines handlers and in SetTextLinesSelection depends on this order.
        /// </summary>
        private void SetTextLines()
        {

            List<string> data = new List<string>();
            for (int i = 1; i <= 10; ++i)
                data.Add(i.ToString());
            textLinesComboBox.items = data; 
        }

        /// <summary>
        /// Syncs the combo box to the stored text-lines option with tracking suppressed. The first
        /// source is the timeline screen's definition. If that call throws or returns null, the
        /// controller's definition is used instead. One of the two must yield a definition, or
        /// reading Options throws.
        /// </summary>
        public void SetTextLinesSelection()
        {
            _skipTracking = true;
            TimelineDefinition definition = null;

            try
            {
                definition = document.TimelineScreen.GetTimelineDefinition();
            }
            catch (Exception exception)
            {
                // fall back to streamlined definition
            }

            if (definition == null)
            {
                definition = document.TimelineScreen.Controller?.TimelineDefinition;
            }
            
            var lines = definition.Options.TextLines;
            // Maps the stored count to an index: 3 selects index 2, while 1, 0 and negative values
            // all select index 0.
            textLinesComboBox.SelectItem((nint)(lines > 1 ? lines - 1 : 0));
            _skipTracking = false;
        }

        public void SetFontControllerState()
        {
            fontControler.SetStateForControllsOnTimelineScreen();
        }

        //Set Disabled for Font Contols if they shoud be active
        public void SetFontControllerAvailability(bool disable)
        {
            fontControler.SetControllersAvailability(disable);
        }

        /// <summary>
        /// Sets the base class's ScrollView, then applies the localized texts and images again,
        /// which replaces the font controller. Tagging the button types happens only here.
        /// </summary>
        public void Setup()
        {
            ScrollView = timelineRibbonTabScrollView;

            SetLanguages();
            SetImages();
            SetButtonTypeProperties();

            // The eight left-image buttons are handed to the document's ribbon scrolling manager,
            // if it has one.
            var scrollingButtons = new List<LeftImageLockableButton>
            {
                dateFormatButon,
                dateRangeButon,
                addExistingTaskButton,
                addNewTaskBarButton,
                addNewCalloutButton,
                addNewMilestoneButton,
                displayAsTaskBarButton,
                displayAsCalloutButton
            };
            document.RibbonScrollingManager?.SetAnchorAndPairForButton(scrollingButtons, document);


            timelineFontControllerFirstSeparator.Custom = true;
            timelineFontControllerSecondSeparator.Custom = true;
            // Sets the remove button's Title directly from the same key that SetLanguages gave its
            // LangKeyTitle.
            removeFromTimelineButton.Title = MyDocument.GetRibbonItemText("kTimeline_Ribbon_RemoveFrom_Timeline", 15);
            ScrollView.SetNeedsDisplayInRect(this.Frame);
            // In project-viewer mode, the font controls, the three add buttons and share are
            // hidden. The buttons are rearranged only after hiding, so the layout accounts for the
            // hidden ones.
            if (AppDelegate.IsProjectViewer)
            {
                fontStylesController.Hidden = true;
                addNewTaskBarButton.Hidden = true;
                addNewCalloutButton.Hidden = true;
                addNewMilestoneButton.Hidden = true;
                shareButton.Hidden = true;
                document?.RibbonScrollingManager?.RearrangeTabButtonsFreeMode(this);
            }
        }

        /// <summary>
        /// Each outlet is disposed and then set to null, and its null check lets a repeat call skip
        /// outlets already released. The document outlet is in the list, so the document is
        /// disposed along with the controls.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (addExistingTaskButton != null)
            {
                addExistingTaskButton.Dispose();
                addExistingTaskButton = null;
            }

            if (addNewCalloutButton != null)
            {
                addNewCalloutButton.Dispose();
                addNewCalloutButton = null;
            }

            if (addNewMilestoneButton != null)
            {
                addNewMilestoneButton.Dispose();
                addNewMilestoneButton = null;
            }

            if (addNewTaskBarButton != null)
            {
                addNewTaskBarButton.Dispose();
                addNewTaskBarButton = null;
            }

            if (copyTimelineButton != null)
            {
                copyTimelineButton.Dispose();
                copyTimelineButton = null;
            }

            if (copyTriangleButton != null)
            {
                copyTriangleButton.Dispose();
                copyTriangleButton = null;
            }

            if (dateFormatButon != null)
            {
                dateFormatButon.Dispose();
                dateFormatButon = null;
            }

            if (dateRangeButon != null)
            {
                dateRangeButon.Dispose();
                dateRangeButon = null;
            }

            if (displayAsCalloutButton != null)
            {
                displayAsCalloutButton.Dispose();
                displayAsCalloutButton = null;
            }

            if (displayAsTaskBarButton != null)
            {
                displayAsTaskBarButton.Dispose();
                displayAsTaskBarButton = null;
            }

            if (document != null)
            {
                document.Dispose();
                document = null;
            }

            if (fontStylesController != null)
            {
                fontStylesController.Dispose();
                fontStylesController = null;
            }

            if (moreButton != null)
            {
                moreButton.Dispose();
                moreButton = null;
            }

            if (removeFromTimelineButton != null)
            {
                removeFromTimelineButton.Dispose();
                removeFromTimelineButton = null;
            }

            if (shareButton != null)
            {
                shareButton.Dispose();
                shareButton = null;
            }

            if (textLinesComboBox != null)
            {
                textLinesComboBox.Dispose();
                textLinesComboBox = null;
            }

            if (textLinesLabel != null)
            {
                textLinesLabel.Dispose();
                textLinesLabel = null;
            }

            if (textLinesTextField != null)
            {
                textLinesTextField.Dispose();
                textLinesTextField = null;
            }

            if (textStylesButon != null)
            {
                textStylesButon.Dispose();
                textStylesButon = null;
            }

            if (timelineRibbonTabScrollView != null)
            {
                timelineRibbonTabScrollView.Dispose();
                timelineRibbonTabScrollView = null;
            }

            if (timelineFontControllerFirstSeparator != null)
            {
                timelineFontControllerFirstSeparator.Dispose();
                timelineFontControllerFirstSeparator = null;
            }

            if (timelineFontControllerSecondSeparator != null)
            {
                timelineFontControllerSecondSeparator.Dispose();
                timelineFontControllerSecondSeparator = null;
            }
        }

    }
}
