/*
 * Hosts three custom-field panels, for tasks, resources and goals, stacked in one container, and
 * shows one at a time under a row of tab buttons. Initialize stores the document and visual
 * element, creates the three child controllers, wires the buttons, and then calls SetUpPanel.
 * SetUpPanel can be called again later to bind to another element. The visible tab starts from the
 * element's Fields.ItemType and changes when a tab button is clicked. Field-model updates from the
 * tab buttons and from every child panel are passed on through one FieldsPanelModelUpdated
 * delegate.
 */
using System;

using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using ValdeTra.src.support.VisualReports;
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;

namespace Velvario.ProjectMac
{
    [Register ("FieldsMainViewController")]
    public partial class FieldsMainViewController : NSViewController
    {
        /// <summary>
        /// Casts the loaded root view, so this getter throws if the nib's root view is not a
        /// FieldsMainView.
        /// </summary>
        public new FieldsMainView View {
            get {
                return (FieldsMainView)base.View;
            }
        }

        // Called when created from unmanaged code
        [Export ("initWithCoder:")]
        public FieldsMainViewController (NSCoder coder) : base (coder)
        {
        }

        public FieldsMainViewController (NativeHandle handle) : base (handle)
        {
        }

        /// <summary>
        /// Loads the FieldsMainView nib from the main bundle.
        /// </summary>
        public FieldsMainViewController () : base ("FieldsMainView", NSBundle.MainBundle)
        {
        }
        #region Properties

        // Private members
        private MyDocument _document;
        /// <summary>
        /// Selects which child panel is visible; Goal and Task have their own branches in
        /// OnTabUpdate, and every other value shows the resource panel.
        /// </summary>
        private FieldTypes _currentTab;
        /// <summary>
        /// These stay null until InitializeCustomPanels runs, and SetUpPanel and OnTabUpdate
        /// dereference them, so Initialize must run before SetUpPanel.
        /// </summary>
        private CustomFieldsPanelController _taskCustomFieldsPanelController;
        private CustomFieldsPanelController _resourceCustomFieldsPanelController;
        private CustomFieldsPanelController _goalCustomFieldsPanelController;
        /// <summary>
        /// Set to true only at the end of Initialize; nothing in this class reads it.
        /// </summary>
        private bool _initialized;
        private ReportVisualElement _visualElement;

        // Public properties
        public bool Initialized {
            get { return _initialized; }
            set { _initialized = value; }
        }
        public ReportVisualElement VisualElement {
            get { return _visualElement; }
            set { _visualElement = value; }
        }

        #endregion

        #region Overrides 

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // The area covers View.Bounds as they are at wake time and sends enter and exit events
            // to this controller. ActiveAlways delivers those events even while the app is
            // inactive.
            var options = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveAlways;
            var area = new NSTrackingArea(View.Bounds, options, this, null);
            View.AddTrackingArea(area);
        }

        #endregion 

        #region Public methods
        
        /// <summary>
        /// Initializes FieldsMain tab.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="reportVisualElement"></param>
        public void Initialize(MyDocument document, ReportVisualElement reportVisualElement){
            _document = document;
            _visualElement = reportVisualElement;

			// Any element that is not a ChartVisualElement is cast to TableVisualElement to read
			// its field item type.
			_currentTab = ((_visualElement is ChartVisualElement)) ? ((ChartVisualElement)_visualElement).Fields.ItemType : ((TableVisualElement)_visualElement).Fields.ItemType;

            // Order matters: the child panels read _document and _visualElement, the button
            // handlers reference the child controllers, and SetUpPanel needs all of them in place.
            InitializeLanguages();
            InitializeCloseButton();
            InitializeCustomPanels();
            InitializeEvents();
            SetUpPanel(reportVisualElement);
            _initialized = true;
        }
        /// <summary>
        /// Re-derives the tab from the element, resizes and lays out the buttons, passes the
        /// element to each child, and then shows the matching child.
        /// </summary>
        public void SetUpPanel(ReportVisualElement reportVisualElement)
        {
            _visualElement = reportVisualElement;

			_currentTab = ((_visualElement is ChartVisualElement)) ? ((ChartVisualElement)_visualElement).Fields.ItemType : ((TableVisualElement)_visualElement).Fields.ItemType;
            // SetupButtonUI fixes each button at 70x20 before RearrangeButtons reads those widths.
            SetupButtonUI(taskButton);
            SetupButtonUI(resourceButton);
            SetupButtonUI(goalButton);
            RearrangeButtons();

            _taskCustomFieldsPanelController.SetuPanel(reportVisualElement);
            _resourceCustomFieldsPanelController.SetuPanel(reportVisualElement);
            _goalCustomFieldsPanelController.SetuPanel(reportVisualElement);

            // Runs last, so the underline for the selected tab replaces the one SetupButtonUI gave
            // every button.
            OnTabUpdate();
        }

        #endregion

        #region Events 
        
        /// <summary>
        /// Raised only by xButton. FieldsPanelModelUpdated is raised when a tab is clicked and
        /// whenever any child panel reports an update.
        /// </summary>
        public Action CloseButtonClick;
        public Action<FieldsPanelModel> FieldsPanelModelUpdated; 
        
        /// <summary>
        /// Hooks up the tab buttons and the close button.
        /// </summary>
        private void InitializeEvents()
        {
            taskButton.Activated += (s, e) =>
            {
                _currentTab = FieldTypes.Task;
                OnTabUpdate();
                // Passes on the model of the newly shown panel, so a listener sees the fields of
                // the selected type without any edit being made.
                FieldsPanelModelUpdated?.Invoke(_taskCustomFieldsPanelController.FieldsPanelModel);
            };
            resourceButton.Activated += (s, e) =>
            {
                _currentTab = FieldTypes.Resource;
                OnTabUpdate();
                FieldsPanelModelUpdated?.Invoke(_resourceCustomFieldsPanelController.FieldsPanelModel);
            };
            goalButton.Activated += (s, e) =>
            {
                _currentTab = FieldTypes.Goal;
                OnTabUpdate();
                FieldsPanelModelUpdated?.Invoke(_goalCustomFieldsPanelController.FieldsPanelModel);
            };
            xButton.Activated += (s, e) =>
            {
                CloseButtonClick?.Invoke();
            };
        }
        private void InitializeLanguages()
        {
            // Button and panel titles come from ribbon text keys.
            taskButton.Title = MyDocument.GetRibbonText("kTask");
            resourceButton.Title = MyDocument.GetRibbonText("kBubbleView_Group_Resources");
            goalButton.Title = MyDocument.GetRibbonText("Designer_FieldsPanel_Goal_Tab");
            fieldsPanelTitle.StringValue = MyDocument.GetRibbonText("Designer_FieldsPanel_Title");
        }

        #endregion

        #region UI

        private void SetupButtonUI(NSButton button)
        {
            // Fixed 70x20 frame; the 2-point-high image is as wide as the button's fitting size.
            button.Frame = new CGRect(button.Frame.Location, new CGSize(70, 20));
            button.WantsLayer = true;
            button.Image = new NSImage(MacUtils.loadImageFromBundle("Images/VisualReports/filedsButtonBorderImage.png").CGImage, new CGSize(button.FittingSize.Width, 2));
            // Placing the thin image below the title makes it draw as an underline.
            button.ImagePosition = NSCellImagePosition.ImageBelow;
            button.Image.ResizingMode = NSImageResizingMode.Stretch;
            button.ImageScaling = NSImageScale.ProportionallyUpOrDown;
            button.Bordered = false;
        }
        private void InitializeCloseButton()
        {
            var buttonSize = new CGSize(12f, 12f);
            xButton.Bordered = false;
            xButton.Frame = new CGRect(xButton.Frame.Location, buttonSize);
            xButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/VisualReports/closeFieldsPanelButton.png").CGImage, buttonSize);
            xButton.ImagePosition = NSCellImagePosition.ImageOnly;
        }
        private void RearrangeButtons()
        {
            // Places resource and then goal to the right of the previous button, with an 8-point
            // gap, on the task button's row. For example, task at x=10 and width 70 puts resource
            // at x=88; with width 70 again, goal lands at x=166.
            resourceButton.Frame = new CGRect(new CGPoint(taskButton.Frame.Width + taskButton.Frame.X + 8, taskButton.Frame.Y), resourceButton.Frame.Size);
            goalButton.Frame = new CGRect(
                new CGPoint(resourceButton.Frame.Width + resourceButton.Frame.X + 8, taskButton.Frame.Y),
                goalButton.Frame.Size
            );
        }
        private void InitializeCustomPanels()
        {
            _taskCustomFieldsPanelController =  new CustomFieldsPanelController();
            _resourceCustomFieldsPanelController = new CustomFieldsPanelController();
            _goalCustomFieldsPanelController = new CustomFieldsPanelController();
            InitCustomFieldsPanelControl(_taskCustomFieldsPanelController, FieldTypes.Task);
            InitCustomFieldsPanelControl(_resourceCustomFieldsPanelController, FieldTypes.Resource);
            InitCustomFieldsPanelControl(_goalCustomFieldsPanelController, FieldTypes.Goal);
        }
        private void InitCustomFieldsPanelControl(CustomFieldsPanelController customFieldsPanel, FieldTypes classType)
        {
            // Each child fills the container and resizes with it. All three share the same frame,
            // and only their Hidden flags differ.
            customFieldsPanel.View.Frame = customPanelView.Bounds;

            customFieldsPanel.View.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;
            customPanelView.AddSubview(customFieldsPanel.View);
            // A child's update is passed on even while that child is hidden.
            customFieldsPanel.FieldsPanelModelUpdated += model =>
            {
                FieldsPanelModelUpdated?.Invoke(model);
            };
            // The forwarding handler is attached before the child initializes, so any update the
            // child raises from then on reaches the listener.
            customFieldsPanel.Initialize(_document, _visualElement, classType);
        }
        private void OnTabUpdate()
        {
            if (_currentTab == FieldTypes.Goal)
            {
                // The underline is rebuilt at the selected button's current frame width. NoImage
                // on the other two buttons removes their underline.
                goalButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/VisualReports/filedsButtonBorderImage.png").CGImage, new CGSize(goalButton.Frame.Width, 2));
                goalButton.ImagePosition = NSCellImagePosition.ImageBelow;
                taskButton.ImagePosition = resourceButton.ImagePosition = NSCellImagePosition.NoImage;
                _goalCustomFieldsPanelController.View.Hidden = false;
                _taskCustomFieldsPanelController.View.Hidden = _resourceCustomFieldsPanelController.View.Hidden = true;
            }
            else if (_currentTab == FieldTypes.Task)
            {
                taskButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/VisualReports/filedsButtonBorderImage.png").CGImage, new CGSize(taskButton.Frame.Width, 2));
                taskButton.ImagePosition = NSCellImagePosition.ImageBelow;
                goalButton.ImagePosition = resourceButton.ImagePosition = NSCellImagePosition.NoImage;
                _taskCustomFieldsPanelController.View.Hidden = false;
                _goalCustomFieldsPanelController.View.Hidden = _resourceCustomFieldsPanelController.View.Hidden = true;
            }
            else
            {
                resourceButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/VisualReports/filedsButtonBorderImage.png").CGImage, new CGSize(resourceButton.Frame.Width, 2));
                resourceButton.ImagePosition = NSCellImagePosition.ImageBelow;
                goalButton.ImagePosition = taskButton.ImagePosition = NSCellImagePosition.NoImage;
                _resourceCustomFieldsPanelController.View.Hidden = false;
                _goalCustomFieldsPanelController.View.Hidden = _taskCustomFieldsPanelController.View.Hidden = true;
            }
            // Lays out the row again after the image changes.
            RearrangeButtons();
        }
        #endregion
    }
}
