using System;
using AppKit;
using Foundation;
using Velvario.HPV_Solo.Screens.Calendar;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac
{
    [Register ("CalendarZoomDialog")]
    public class CalendarZoomDialog : NSWindowController
    {
        public CalendarZoomDialog () : base ("CalendarZoomDialog")
        {
        }

        public CalendarZoomDialog (ObjCRuntime.NativeHandle handle) : base (handle)
        {
            Initialize ();
        }

        [Export ("initWithCoder:")]
        public CalendarZoomDialog (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        void Initialize ()
        {
        }

        DateTime _startDate;
        int _weeks;
        MPPFile _file;


        public CalendarZoomDialog (DateTime startDate, int weeks, MPPFile file) : base ("CalendarZoomDialog")
        {
            _startDate = startDate;
            _weeks = weeks;
            _file = file;
            ZoomCalendarModel = new CalendarZoomModel(_startDate, _weeks);
            Initialize ();
        }

        public CalendarZoomModel ZoomCalendarModel;

        public void showDialog()
        {                        
            AppKit.NSApplication.SharedApplication.RunModalForWindow(Window);            
            Window.OrderOut(this);
        }


        [Export("windowWillClose:")]
        public void WindowWillClose(Foundation.NSNotification notification)
        {
            AppKit.NSApplication.SharedApplication.StopModal();
        }


        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            ValdeTra.src.support.Tracking.Tracking.Track_DialogOpened(this.GetType().Name);
        }


        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            SetLanguage();

            SetValues();

            buttonOk.Activated += (sender, e) =>
            {
                ButtonOKClick(sender, e);
            };
            buttonCancel.Activated += (sender, e) =>
            {
                Close();
            };
            helpBtn.Activated += (sender, e) =>
            {
		        MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(SolroTro.Funks.ExternalFunkLink.ZoomCalendar));
            };
        }

        public void SetLanguage ()
        {
			Window.Title = MyDocument.GetRibbonText("kFRMZoom"); // Zoom
            //zoom to
			labelZoomTo.StringValue = MyDocument.GetRibbonText("kFRMZoom_ZoomTo"); // Zoom to
            //1 week
			radioButton1Week.Title = MyDocument.GetRibbonText("kFRMCalZoom_1week"); // 1 Week	
            //2 weeks
			radioButton2Weeks.Title = MyDocument.GetRibbonText("kFRMCalZoom_2week"); // 2 Weeks	
            //4 weeks
			radioButton4Weeks.Title = MyDocument.GetRibbonText("kFRMCalZoom_4week");// 4 Weeks	
            //6 weeks
			radioButton6Weeks.Title = MyDocument.GetRibbonText("kFRMCalZoom_6week"); // 6 Weeks	
            //custom
            radioButtonCustom.Title = MyDocument.GetRibbonText("kFRMZoom_Custom");// Custom
            //weeks
			labelWeeks.StringValue = MyDocument.GetRibbonText("kFRMZoom_Custom_Weeks");// weeks
            //from
			radioButtonFrom.Title = MyDocument.GetRibbonText("kFRMPageSetup_View_Dates_From"); // From
            //to
			labelTo.StringValue = MyDocument.GetRibbonText("kFRMPageSetup_View_Dates_To"); // To
            //ok
			buttonOk.Title = MyDocument.GetRibbonText("kOK"); // OK
            //cancel
			buttonCancel.Title = MyDocument.GetRibbonText("kCancel"); // Cancel                                                                          
            //help
			helpBtn.Title = MyDocument.GetRibbonText("kHelp"); // Help

        }

        void SetValues()
        {
            dateTimePickerFrom.mppData = new MPPDate(_file, _startDate);
            dateTimePickerFrom.mppDataType = MPPFieldType.MPPDate;
            dateTimePickerFrom.parentFile = _file;
            dateTimePickerFrom.SetText(dateTimePickerFrom.mppData.ToString());
            dateTimePickerFrom.IsPlaceHolderShown = false;

            var to = _startDate.AddDays((_weeks * 7) - 1);

            dateTimePickerTo.mppData = new MPPDate(_file, to);
            dateTimePickerTo.mppDataType = MPPFieldType.MPPDate;
            dateTimePickerTo.parentFile = _file;
            dateTimePickerTo.SetText(dateTimePickerTo.mppData.ToString());
            dateTimePickerTo.IsPlaceHolderShown = false;

            numericUpAndDownCustom.mppData = new TextFieldWithStepper.StepperModel() { Min = 1, Max = 100, Increment = 1, Value = _weeks, SpaceBeforeSuffix = false };

            numericUpAndDownCustom.mppDataType = MPPFieldType.MPPNumber;
            numericUpAndDownCustom.parentFile = _file;
            numericUpAndDownCustom.SetText(numericUpAndDownCustom.mppData.ToString());
            numericUpAndDownCustom.IsPlaceHolderShown = false;

            switch (_weeks)
            {
                case 1:
                    radioButton1Week.State = NSCellStateValue.On;
                    RadioButtonChanged(radioButton1Week);
                    break;
                case 2:
                    radioButton2Weeks.State = NSCellStateValue.On;
                    RadioButtonChanged(radioButton2Weeks);
                    break;
                case 4:
                    radioButton4Weeks.State = NSCellStateValue.On;
                    RadioButtonChanged(radioButton4Weeks);
                    break;
                case 6:
                    radioButton6Weeks.State = NSCellStateValue.On;
                    RadioButtonChanged(radioButton6Weeks);
                    break;
                default:
                    radioButtonCustom.State = NSCellStateValue.On;
                    RadioButtonChanged(radioButtonCustom);
                    break;

            }
        }


        void ButtonOKClick(object sender, EventArgs e)
        {
            if ((radioButtonFrom.State == NSCellStateValue.On) && (dateTimePickerFrom.DateValue.Date > dateTimePickerTo.DateValue.Date))
            {
                var alert = new NSAlert() { MessageText = "The From date must be before the To date." };
                alert.RunModal();

                return;
            }

            if (radioButton1Week.State == NSCellStateValue.On)
            {
                _weeks = 1;
            }
            if (radioButton2Weeks.State == NSCellStateValue.On)
            {
                _weeks = 2;
            }
            if (radioButton4Weeks.State == NSCellStateValue.On)
            {
                _weeks = 4;
            }
            if (radioButton6Weeks.State == NSCellStateValue.On)
            {
                _weeks = 6;
            }
            if (radioButtonCustom.State == NSCellStateValue.On)
            {
                _weeks = (int)Convert.ToSingle(numericUpAndDownCustom.StringValue);
            }

            if (radioButtonFrom.State == NSCellStateValue.On)
            {
                _startDate = dateTimePickerFrom.DateValue.Date.AddDays(-1 * (int)dateTimePickerFrom.DateValue.Date.DayOfWeek);
                _weeks = (dateTimePickerTo.DateValue.Date.Subtract(_startDate).Days / 7) + 1;
            }

            if (_weeks > 14)
            {
                _weeks = 14;
            }

            ZoomCalendarModel = new CalendarZoomModel(_startDate, _weeks);

            Close();
        }

    void ReleaseDesignerOutlets()
    {
        if (buttonCancel != null) {
            buttonCancel.Dispose ();
            buttonCancel = null;
        }

        if (buttonOk != null) {
            buttonOk.Dispose ();
            buttonOk = null;
        }

        if (dateTimePickerFrom != null) {
            dateTimePickerFrom.Dispose ();
            dateTimePickerFrom = null;
        }

        if (dateTimePickerTo != null) {
            dateTimePickerTo.Dispose ();
            dateTimePickerTo = null;
        }

        if (labelTo != null) {
            labelTo.Dispose ();
            labelTo = null;
        }

        if (labelWeeks != null) {
            labelWeeks.Dispose ();
            labelWeeks = null;
        }

        if (labelZoomTo != null) {
            labelZoomTo.Dispose ();
            labelZoomTo = null;
        }

        if (numericUpAndDownCustom != null) {
            numericUpAndDownCustom.Dispose ();
            numericUpAndDownCustom = null;
        }

        if (radioButton1Week != null) {
            radioButton1Week.Dispose ();
            radioButton1Week = null;
        }

        if (radioButton2Weeks != null) {
            radioButton2Weeks.Dispose ();
            radioButton2Weeks = null;
        }

        if (radioButton4Weeks != null) {
            radioButton4Weeks.Dispose ();
            radioButton4Weeks = null;
        }

        if (radioButton6Weeks != null) {
            radioButton6Weeks.Dispose ();
            radioButton6Weeks = null;
        }

        if (radioButtonCustom != null) {
            radioButtonCustom.Dispose ();
            radioButtonCustom = null;
        }

        if (radioButtonFrom != null) {
            radioButtonFrom.Dispose ();
            radioButtonFrom = null;
        }

        if (helpBtn != null) {
            helpBtn.Dispose ();
            helpBtn = null;
        }
    }

        [Outlet]
        AppKit.NSButton buttonCancel { get; set; }


        [Outlet]
        AppKit.NSButton buttonOk { get; set; }


        [Outlet]
        MPPFieldEditor dateTimePickerFrom { get; set; }


        [Outlet]
        MPPFieldEditor dateTimePickerTo { get; set; }


        [Outlet]
        AppKit.NSButton helpBtn { get; set; }


        [Outlet]
        AppKit.NSTextField labelTo { get; set; }


        [Outlet]
        AppKit.NSTextField labelWeeks { get; set; }


        [Outlet]
        AppKit.NSTextField labelZoomTo { get; set; }


        [Outlet]
        MPPFieldEditor numericUpAndDownCustom { get; set; }


        [Outlet]
        AppKit.NSButton radioButton1Week { get; set; }


        [Outlet]
        AppKit.NSButton radioButton2Weeks { get; set; }


        [Outlet]
        AppKit.NSButton radioButton4Weeks { get; set; }


        [Outlet]
        AppKit.NSButton radioButton6Weeks { get; set; }


        [Outlet]
        AppKit.NSButton radioButtonCustom { get; set; }


        [Outlet]
        AppKit.NSButton radioButtonFrom { get; set; }

        [Action ("RadioButtonChanged:")]
        void RadioButtonChanged (AppKit.NSButton sender)
        {
            dateTimePickerFrom.Enabled = radioButtonFrom.State == NSCellStateValue.On;
            dateTimePickerTo.Enabled = radioButtonFrom.State == NSCellStateValue.On;
            numericUpAndDownCustom.Enabled = radioButtonCustom.State == NSCellStateValue.On;
            labelWeeks.TextColor = radioButtonCustom.State == NSCellStateValue.On ? NSColor.Black : NSColor.LightGray;
        }
    }
}
