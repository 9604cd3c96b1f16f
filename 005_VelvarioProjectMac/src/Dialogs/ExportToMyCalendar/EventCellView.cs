/*
 * Builds one fixed-size row for the calendar export list. The row shows an event name on top, then
 * Start, End and Alert lines, each pairing a grey caption with a right-aligned value, plus a
 * checkbox at the right edge. The constructor lays out every subview from the given frame and
 * fills the captions through SetLanguage. Init must then attach a Task and fill the values. The
 * dialog controller later reads Task and IsSelected from each row to choose the tasks to export.
 */
using System;
using CoreGraphics;
using ValdeTra.Mpp;
using AppKit;

namespace Velvario.ProjectMac.Dialogs.ExportToMyCalendar
{
    public class EventCellView : ClipToBoundsNSView
    {
        // MARK: Initializations

        public EventCellView(CGRect frame) : base(frame)
        {
            // if we're on macOS 14 or later, explicitly set clipsToBounds to true
            if (AppDelegate.IsSonomaOrHigher)
            {
                ClipsToBounds = true;
            }

            offset = Frame.Width;

            // BACKGROUND
            WantsLayer = true;
            // The layer exists only once WantsLayer is set just above, so the border has to be set
            // after it.
            Layer.BorderWidth = 1;
            Layer.BorderColor = NSColor.LightGray.CGColor;

            // EVENT NAME
            _eventNameLabel = new ClipToBoundsNSTextView();
            _eventNameLabel.Editable = false;
            // The event name sits in the top line at y 65 and spans the width less 20; a 399-wide
            // cell gives 379.
            _eventNameLabel.Frame = new CGRect(Margin, 65, frame.Width - 20, 20);
            _eventNameLabel.Font = NSFont.SystemFontOfSize(15);
            _eventNameLabel.TranslatesAutoresizingMaskIntoConstraints = false;

            // CHECKBOX
            _checkbox = new NSButton()
            {
                Title = "",
                Frame = new CGRect(Frame.Width - 30, Frame.Height / 2 - 15, 30, 30)
            };
            // In the 399 by 90 cell the 30-point box sits at x 369, y 30, centred vertically and
            // flush with the right edge.
            _checkbox.SetButtonType(NSButtonType.Switch);
            // Because the box starts checked, every event is exported unless the user unticks it.
            _checkbox.State = NSCellStateValue.On;

            // START, END, AND ALERT
            _startNameLabel = GetNameLabel(45);
            // Each caption and its value share a y value, so the lines step down 20 points below
            // the name: 45, 25, then 5.
            _startDateLabel = GetDateLabel(45);
            _endNameLabel = GetNameLabel(25);
            _endDateLabel = GetDateLabel(25);
            _alertNameLabel = GetNameLabel(5);
            _alertLabel = GetDateLabel(5);

            // MARK: attributes
            AddSubview(_checkbox);
            AddSubview(_alertLabel);
            AddSubview(_endDateLabel);
            AddSubview(_startDateLabel);
            AddSubview(_alertNameLabel);
            AddSubview(_endNameLabel);
            AddSubview(_startNameLabel);
            AddSubview(_eventNameLabel);

            // This must run after the caption labels exist, because it writes into them.
            SetLanguage();
        }

        private ClipToBoundsNSTextView GetNameLabel(int yLocation) => new ClipToBoundsNSTextView()
        {
            Editable = false,
            Frame = new CGRect(20, yLocation, NameLabelsWidth, 15),
            Font = NSFont.SystemFontOfSize(13),
            TextColor = NSColor.LightGray,
            Alignment = NSTextAlignment.Left,
        };

        /// <summary>
        /// For a width of 399 the value label is 399 − 80 − 30 = 289 wide and ends at x 359, short
        /// of the checkbox at 369. It reads Frame, which the base constructor has already set.
        /// </summary>
        private ClipToBoundsNSTextView GetDateLabel(int yLocation) => new ClipToBoundsNSTextView()
        {
            Editable = false,
            Frame = new CGRect(70, yLocation, Frame.Width - NameLabelsWidth - 30, 15),
            Font = NSFont.SystemFontOfSize(12),
            TextColor = NSColor.LightGray,
            Alignment = NSTextAlignment.Right,
        };

        /// <summary>
        /// Date drops the time of day, so the start and end values show midnight of that day in the
        /// current culture's format.
        /// </summary>
        public void Init(Task task, TimeSpan reminder)
        {
            Task = task;
            _eventNameLabel.Value = task.Name;
            _startDateLabel.Value = task.Start.Date.ToString();
            _endDateLabel.Value = task.Finish.Date.ToString();
            // TimeSpan.MinValue means no reminder and shows the localized None text, while
            // TimeSpan.Zero shows the start date itself.
            _alertLabel.Value = reminder == TimeSpan.MinValue
                ? MyDocument.GetRibbonText("kTimescaleLabel_None")
                : (reminder == TimeSpan.Zero ? task.Start.Date.ToString() : task.Start.Date.AddMinutes(-15).ToString());
        }

        public void SetLanguage() {
            _startNameLabel.Value = MyDocument.GetRibbonText("kInfo_Events_Start") + ":";
            _endNameLabel.Value = MyDocument.GetRibbonText("kInfo_Events_End") + ":";
            _alertNameLabel.Value = MyDocument.GetRibbonText("kAlert") + ":";
        }

        // MARK: PUBLIC VAR
        public Task Task { get; set; }
        /// <summary>
        /// The dialog's GetSelectedTasks collects Task from each row where this is true.
        /// </summary>
        public bool IsSelected { get => _checkbox.State == NSCellStateValue.On; }

        // MARK: PRIVATE VAR
        private ClipToBoundsNSTextView _startDateLabel;
        private ClipToBoundsNSTextView _endDateLabel;
        private ClipToBoundsNSTextView _alertLabel;
        private ClipToBoundsNSTextView _eventNameLabel;
        private ClipToBoundsNSTextView _startNameLabel;
        private ClipToBoundsNSTextView _endNameLabel;
        private ClipToBoundsNSTextView _alertNameLabel;
        private NSButton _checkbox;
        private const int Margin = 10;
        /// <summary>
        /// Changing this resizes both label columns, because it sets the caption width and is
        /// subtracted from the value width.
        /// </summary>
        private const int NameLabelsWidth = 80;

        private nfloat offset;
    }
}
