using System;
using Foundation;
using ValdeTra.Support.Collections;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac
{
    [Register ("CalendarTimescaleDialog")]
    public class CalendarTimescaleDialog : AppKit.NSWindowController
    {
        [Outlet]
        StrictComboBox calendarComboBox { get; set; }


        [Outlet]
        AppKit.NSButton cancelButton { get; set; }


        [Outlet]
        AppKit.NSButton helpBtn { get; set; }


        [Outlet]
        AppKit.NSTextField label { get; set; }


        [Outlet]
        AppKit.NSButton okButton { get; set; }

        MPPFile _mppFile;
        public int SelectedCalendar;
        ArrayList _calendars;
        System.Collections.Generic.List<MPXCalendar> _listedCalendars = new System.Collections.Generic.List<MPXCalendar>();
        int _projectCalendar;
        int _currentCalendar;

        string _calNone = "None";

        string _calStandard = "Standard";

        string _calNightShift = "Night Shift";

        string _cal24Hours = "24 Hours";

        string _projCal = "Project Calendar";

        public CalendarTimescaleDialog() : base("CalendarTimescaleDialog")
        {
        }

        public CalendarTimescaleDialog(MPPFile mppFile) : base("CalendarTimescaleDialog")
        {
            _mppFile = mppFile;
            _calendars = mppFile.Calendars;
            _projectCalendar = mppFile.GetProjectCalendar().UniqueID;
            Initialize();
        }

        public CalendarTimescaleDialog(ArrayList calendars, int projectCalendar, int currentCalendar) : base("CalendarTimescaleDialog")
        {
            _calendars = calendars;
            _projectCalendar = projectCalendar;
            _currentCalendar = currentCalendar;
            Initialize();
        }

        public CalendarTimescaleDialog(ObjCRuntime.NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }

        [Export("initWithCoder:")]
        public CalendarTimescaleDialog(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public void showDialog()
        {
            Window.Center();
            AppKit.NSApplication.SharedApplication.RunModalForWindow(this.Window);
            Window.OrderOut(this);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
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

            SetCalendars();

            okButton.Activated += (sender, e) =>
            {
                SelectedCalendar = _listedCalendars[(int)calendarComboBox.SelectedIndex].UniqueID;
                Close();
            };

            cancelButton.Activated += (sender, e) =>
            {
                Close();
            };

            helpBtn.Activated += (sender, e) =>
            {
                MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(SolroTro.Funks.ExternalFunkLink.ZoomTimescale)); 
            };
        }

        void SetCalendars()
        {

            string s = "";
            int selIndex = 0;
            int index = 0;
            var list = new System.Collections.Generic.List<string>();
            foreach (MPXCalendar cal in _calendars)
            {
                if (cal.Name != null)
                {
                    s = cal.Name.Trim();
                    if (s == "None") s = _calNone;
                    else if (s == "Standard") s = _calStandard;
                    else if (s == "Night Shift") s = _calNightShift;
                    else if (s == "24 Hours") s = _cal24Hours;
                    list.Add(s + (cal.UniqueID == _projectCalendar ? " (" + _projCal + ")" : ""));
                    _listedCalendars.Add(cal);
                    if (cal.UniqueID == _currentCalendar)
                    {
                        selIndex = index;
                    }
                    index++;
                }
            }
            calendarComboBox.items = list;
            calendarComboBox.SelectItem(selIndex);
        }

        void SetLanguage()
        {
            Window.Title = MyDocument.GetRibbonText("kFRMTimescale");
            label.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Calendar_Msg1");
            _calNone = MyDocument.GetRibbonText("kcalendar_none");
            _calStandard = MyDocument.GetRibbonText("kcalendar_standard");
            _calNightShift = MyDocument.GetRibbonText("kcalendar_nightsft");
            _cal24Hours = MyDocument.GetRibbonText("kcalendar_24hrs");
            _projCal = MyDocument.GetRibbonText("kFRMCal_ProjCal");
            okButton.Title = MyDocument.GetRibbonText("kOK");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            helpBtn.Title = MyDocument.GetRibbonText("kHelp");
        }

        void ReleaseDesignerOutlets()
        {
            if (calendarComboBox != null)
            {
                calendarComboBox.Dispose();
                calendarComboBox = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (label != null)
            {
                label.Dispose();
                label = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (helpBtn != null)
            {
                helpBtn.Dispose();
                helpBtn = null;
            }
        }
    }
}
