/*
 * Print panel accessory where the user picks the calendar view's months per page, whether to print
 * the title, and whether and where to print additional tasks. AwakeFromNib copies the
 * AdvancedPrintSettings taken from the ViewData into the checkboxes and radio buttons. After that,
 * control changes go through a SetValueFor method. That method writes the choice to the settings
 * object and to the dictionary of the NSPrintInfo held as RepresentedObject, under keys such as
 * printMonthsPerPage. Each SetValueFor method ends with ChangeSettingToRefreshPreview, which
 * rewrites a key path the panel watches so the preview is redrawn. AwakeFromNib reads the view
 * data, so it has to be passed through the ViewData constructor before the nib loads.
 */
using System;
using ValdeTra.Mpp;
using AlveTra;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Print page settings for the calendar view
    /// </summary>
    [Register("CalendarViewAccessoryController")]
    public partial class CalendarViewAccessoryController : NSViewController, INSPrintPanelAccessorizing
    {
        /// <summary>
        /// View data passed to the ViewData constructor; AwakeFromNib reads its
        /// AdvancedPrintSettings.
        /// </summary>
        ViewData _data;
        /// <summary>
        /// Settings object that each SetValueFor method updates alongside the print info
        /// dictionary.
        /// </summary>
        AdvancedPrintSettings _advancedSettings;

        public CalendarViewAccessoryController(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public CalendarViewAccessoryController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public CalendarViewAccessoryController() : base("CalendarViewAccessory", NSBundle.MainBundle)
        {
            Initialize();
        }

        /// <summary>
        /// Only this constructor supplies view data; the other constructors leave _data unset.
        /// </summary>
        public CalendarViewAccessoryController(ViewData viewData) : base("CalendarViewAccessory", NSBundle.MainBundle)
        {
            Initialize();

            _data = viewData;
        }

        void Initialize()
        {

        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // The as cast yields null if AdvancedPrintSettings holds another type; all four
            // SetValueFor methods then use this field.
            _advancedSettings = _data.AdvancedPrintSettings as AdvancedPrintSettings;

            // Only when the settings carry calendar view data are the controls loaded from them
            // and the checkbox handlers attached; otherwise the controls keep their nib state.
            if (_advancedSettings.HasViewCalendar)
            {
                // One month button is on for a stored value of 1 or 2; any other value leaves both
                // buttons off.
                radioButton1Month.State = _advancedSettings.PrintMonthsPerPage == 1 ? NSCellStateValue.On : NSCellStateValue.Off;
                radioButton2Months.State = _advancedSettings.PrintMonthsPerPage == 2 ? NSCellStateValue.On : NSCellStateValue.Off;
                printTitleCheckbox.State = _advancedSettings.PrintTitle ? NSCellStateValue.On : NSCellStateValue.Off;

                showAdditionalCheckbox.State = _advancedSettings.ShowAdditional ? NSCellStateValue.On : NSCellStateValue.Off;
                // Likewise, only the button that matches ShowAdditionalType is turned on, and any
                // other value leaves both off.
                radioButtonAfterEveryPage.State = _advancedSettings.ShowAdditionalType == AdditionalType.AfterEveryPage ? NSCellStateValue.On : NSCellStateValue.Off;
                radioButtonAfterLastPage.State = _advancedSettings.ShowAdditionalType == AdditionalType.AfterLastPage ? NSCellStateValue.On : NSCellStateValue.Off;

                // Runs after the checkbox state is set, so the placement buttons start enabled
                // only when additional tasks are shown.
                EnableRadioButtonsAdditional();

                // Checkboxes report changes through Activated events, while the radio buttons
                // reach the code through the exported actions further down.
                showAdditionalCheckbox.Activated += (sender, e) => SetValueForAdditionalTasks();
                printTitleCheckbox.Activated += (sender, e) => SetValueForPrintTitle();
            }
        }

        /// <summary>
        /// Maps the month buttons to 1 or 2: unless the one-month button is on, the choice counts
        /// as two months. The number is stored as an NSNumber under printMonthsPerPage.
        /// </summary>
        void SetValueForMonths()
        {
            var printInfo = RepresentedObject as NSPrintInfo;

            if (radioButton1Month.State == NSCellStateValue.On)
            {
                _advancedSettings.PrintMonthsPerPage = 1;
                printInfo.Dictionary.SetValueForKey(NSObject.FromObject(1), new NSString("printMonthsPerPage"));
            }
            else
            {
                _advancedSettings.PrintMonthsPerPage = 2;
                printInfo.Dictionary.SetValueForKey(NSObject.FromObject(2), new NSString("printMonthsPerPage"));
            }

            ChangeSettingToRefreshPreview();
        }

        /// <summary>
        /// Same pattern for the placement of additional tasks, except the enum name is stored as a
        /// string, for example AfterLastPage, under printAdditionalTasksType.
        /// </summary>
        void SetValueForAdditionalTasksType()
        {
            var printInfo = RepresentedObject as NSPrintInfo;

            if (radioButtonAfterEveryPage.State == NSCellStateValue.On)
            {
                _advancedSettings.ShowAdditionalType = AdditionalType.AfterEveryPage;
                printInfo.Dictionary.SetValueForKey(new NSString("AfterEveryPage"), new NSString("printAdditionalTasksType"));
            }
            else
            {
                _advancedSettings.ShowAdditionalType = AdditionalType.AfterLastPage;
                printInfo.Dictionary.SetValueForKey(new NSString("AfterLastPage"), new NSString("printAdditionalTasksType"));
            }

            ChangeSettingToRefreshPreview();
        }

        void SetValueForPrintTitle()
        {
            // The checkbox is read after the click has toggled it, so the stored value is the new
            // state.
            _advancedSettings.PrintTitle = printTitleCheckbox.State == NSCellStateValue.On;

            var printInfo = RepresentedObject as NSPrintInfo;
            printInfo.Dictionary.SetValueForKey(
                NSObject.FromObject((printTitleCheckbox.State == NSCellStateValue.On)), new NSString("printTitle"));

            ChangeSettingToRefreshPreview();
        }

        /// <summary>
        /// The placement buttons are re-enabled first so they follow the new checkbox state. Then
        /// the flag goes to the settings and to showAdditionalTasks in the print info.
        /// </summary>
        void SetValueForAdditionalTasks()
        {
            EnableRadioButtonsAdditional();

            _advancedSettings.ShowAdditional = showAdditionalCheckbox.State == NSCellStateValue.On;

            var printInfo = RepresentedObject as NSPrintInfo;
            printInfo.Dictionary.SetValueForKey(
                NSObject.FromObject((showAdditionalCheckbox.State == NSCellStateValue.On)), new NSString("showAdditionalTasks"));

            ChangeSettingToRefreshPreview();
        }

        /// <summary>
        /// Both placement buttons are enabled exactly when the checkbox is on; their own on or off
        /// state is left as it is.
        /// </summary>
        void EnableRadioButtonsAdditional()
        {
            radioButtonAfterEveryPage.Enabled = (showAdditionalCheckbox.State == NSCellStateValue.On);
            radioButtonAfterLastPage.Enabled = (showAdditionalCheckbox.State == NSCellStateValue.On);
        }

        /// <summary>
        /// Reads HorizontallyCentered from the represented print info and writes the same value
        /// back. The key-value write raises a change notification for the key path listed in
        /// KeyPathsForValuesAffectingPreview, so the print panel redraws its preview without any
        /// setting changing.
        /// </summary>
        public void ChangeSettingToRefreshPreview()
        {
            var value = RepresentedObject.ValueForKey(new NSString("HorizontallyCentered"));
            RepresentedObject.SetValueForKey(value, new NSString("HorizontallyCentered"));
        }

        /// <summary>
        /// An empty array gives the print panel no summary entries for this accessory.
        /// </summary>
        [Export("localizedSummaryItems")]
        public NSDictionary[] LocalizedSummaryItems()
        {
            return new NSDictionary[] { };
        }

        /// <summary>
        /// Names the key path the print panel observes for preview updates; it is the one
        /// ChangeSettingToRefreshPreview touches.
        /// </summary>
        [Export("keyPathsForValuesAffectingPreview")]
        public NSSet KeyPathsForValuesAffectingPreview()
        {
            return new NSSet(new string[] { "representedObject.HorizontallyCentered" });
        }

        /// <summary>
        /// The getter returns View whatever is assigned; the setter only forwards to the base
        /// property.
        /// </summary>
        public override string Title { get => "View"; set => base.Title = value; }

        /// <summary>
        /// Hides the base View with a typed one; the cast throws if the loaded view is not a
        /// CalendarViewAccessory.
        /// </summary>
        public new CalendarViewAccessory View => (CalendarViewAccessory)base.View;

        [Outlet]
        NSTextField detailsLabel { get; set; }

        [Outlet]
        NSTextField monthPerPageLabel { get; set; }

        [Outlet]
        NSTextField printLabel { get; set; }

        [Outlet]
        NSButton printTitleCheckbox { get; set; }

        [Outlet]
        NSButton radioButton1Month { get; set; }

        [Outlet]
        NSButton radioButton2Months { get; set; }

        [Outlet]
        NSButton radioButtonAfterEveryPage { get; set; }

        [Outlet]
        NSButton radioButtonAfterLastPage { get; set; }

        [Outlet]
        NSButton showAdditionalCheckbox { get; set; }

        /// <summary>
        /// Exported action selectors, called from the Objective-C side when a radio button that
        /// targets them is clicked. The sender is ignored, and the state is read from the outlets.
        /// </summary>
        [Action("AdditionalTasksRadioButtonChanged:")]
        void AdditionalTasksRadioButtonChanged(NSButton sender)
        {
            SetValueForAdditionalTasksType();
        }

        [Action("MonthsRadioButtonChanged:")]
        void MonthsRadioButtonChanged(NSButton sender)
        {
            SetValueForMonths();
        }

        /// <summary>
        /// Disposes each outlet and sets it to null; the null checks make a second call do nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (printLabel != null)
            {
                printLabel.Dispose();
                printLabel = null;
            }

            if (monthPerPageLabel != null)
            {
                monthPerPageLabel.Dispose();
                monthPerPageLabel = null;
            }

            if (radioButton1Month != null)
            {
                radioButton1Month.Dispose();
                radioButton1Month = null;
            }

            if (radioButton2Months != null)
            {
                radioButton2Months.Dispose();
                radioButton2Months = null;
            }

            if (detailsLabel != null)
            {
                detailsLabel.Dispose();
                detailsLabel = null;
            }

            if (printTitleCheckbox != null)
            {
                printTitleCheckbox.Dispose();
                printTitleCheckbox = null;
            }

            if (showAdditionalCheckbox != null)
            {
                showAdditionalCheckbox.Dispose();
                showAdditionalCheckbox = null;
            }

            if (radioButtonAfterEveryPage != null)
            {
                radioButtonAfterEveryPage.Dispose();
                radioButtonAfterEveryPage = null;
            }

            if (radioButtonAfterLastPage != null)
            {
                radioButtonAfterLastPage.Dispose();
                radioButtonAfterLastPage = null;
            }
        }
    }
}
