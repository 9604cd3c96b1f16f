/*
 * Chooses a resource-graph zoom level and writes it into the Unit's tier units and size index when
 * OK is pressed. Levels are rows of the levels table; the currentLevel setter rounds a level to a
 * row and copies that row into the Unit. The preset radio buttons map to rows 2, 3 and 4. Custom
 * searches unit and size pairs for the most zoomed-in one whose unit.Size for the requested span
 * stays below viewSize. GetLevel maps a unit and size pair back to a possibly fractional level,
 * which AwakeFromNib uses to pick the initial radio button.
 */
using System;
using System.Linq;
using CoreGraphics;
using AppKit;
using Foundation;
using ObjCRuntime;
using Velvario.HPV_Solo.Screens.Resource_Graph;
using AlveTra;
using SolroTro.Funks;

namespace Velvario.ProjectMac.Dialogs
{
    /// <summary>
    /// Zoom to dialog for RG
    /// </summary>
    [Register("ResourceGraphZoomDialog")]
    public class ResourceGraphZoomDialog : NSWindowController
    {
        /// <summary>
        /// Level as last set. It may be fractional (GetLevel returns values such as 2.1 or 0.1),
        /// and it defaults to 2, the row the Week preset uses.
        /// </summary>
        double m_CurrentLevel = 2;
        Unit unit;
        /// <summary>
        /// Setting the level writes the matching row into the Unit; the getter has no side effects.
        /// The value is rounded by adding 0.1 and truncating: 2 gives row 2, 4.1 gives row 4, 1.1
        /// gives row 1, and -0.9 gives (int)(-0.8) = row 0. The result must land in 0 to 6 or the
        /// table lookup throws.
        /// </summary>
        public double currentLevel
        {
            set
            {
                m_CurrentLevel = value;
                int i = (int)(value + .1);
                if (unit != null)
                {
                    // The write order keeps topUnitsIndex at or below bottomUnitsIndex after each
                    // single assignment, provided that held before. Example: the Unit is at 3/3
                    // and row 4 is {0,1,2}; 1 < 3, so top becomes 0 first and bottom 1 second.
                    if (levels[i, 1] < unit.topUnitsIndex)
                    {
                        unit.topUnitsIndex = levels[i, 0];
                        unit.bottomUnitsIndex = levels[i, 1];
                    }
                    else
                    {
                        unit.bottomUnitsIndex = levels[i, 1];
                        unit.topUnitsIndex = levels[i, 0];
                    }
                    // The size index is the row's third column.
                    unit.sizeIndex = levels[i, 2];

                }
            }
            get
            {
                return m_CurrentLevel;
            }
        }
        // the 'zoom to' level combinations always put the Top unit at a higher grain size than the bottom
        public int[,] levels = new int[,]
        {
            {3, 3, 4},
            {3, 3, 2},
            {2, 3, 2},
            {1, 2, 2},
            {0, 1, 2},
            {0, 0, 2},
            {0, 0, 0}
        };
        /// <summary>
        /// Upper limit for unit.Size in the Custom search; a pair fits only if its size is strictly
        /// below this.
        /// </summary>
        public int viewSize;

        /// <summary>
        /// Only the stored level is set here. The unit is not rewritten until OK is pressed.
        /// </summary>
        public ResourceGraphZoomDialog(Unit unit, int viewSize, double currentLevel) : base("ResourceGraphZoomDialog")
        {
            this.unit = unit;
            this.viewSize = viewSize;
            m_CurrentLevel = currentLevel;
        }

        /// <summary>
        /// The runtime and nib constructors leave unit null, and the currentLevel setter then skips
        /// the Unit writes.
        /// </summary>
        public ResourceGraphZoomDialog(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ResourceGraphZoomDialog(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            ValdeTra.src.support.Tracking.Tracking.Track_DialogOpened(GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            SetLanguage();

            try
            {
                // The thresholds compare against the stored level, so fractional levels from
                // GetLevel still pick a preset: anything up to 2.1, including 1.1 or -0.9, checks
                // Week; up to 3.1 checks Month; up to 4.1 checks Year; higher values such as 5.1
                // or 6 check Custom.
                if (currentLevel <= 2.1)
                {
                    radioButton1Week.State = NSCellStateValue.On;
                }
                else if (currentLevel <= 3.1)
                {
                    radioButton1Month.State = NSCellStateValue.On;
                }
                else if (currentLevel <= 4.1)
                {
                    radioButton1Year.State = NSCellStateValue.On;
                }
                else
                {
                    radioButtonCustom.State = NSCellStateValue.On;
                }
                // Custom starts at the first item, Days. Errors in this block are swallowed, and
                // the handlers below are still attached.
                customComboBox.SelectItem(0);
            }
            catch (Exception)
            {
            }

            // OK applies the choice; Cancel just closes, so the Unit is left as it was.
            okButton.Activated += (object sender, EventArgs e) => { ButtonOKClick(sender, e); };
            cancelButton.Activated += (object sender, EventArgs e) => { Close(); };
            helpBtn.Activated += (object sender, EventArgs e) => {
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(150));
            };

        }

        /// <summary>
        /// The Custom list runs Days, Weeks, Months, Years, the reverse of the Unit's units
        /// indices; ButtonOKClick reads it only to build the time span.
        /// </summary>
        public void SetLanguage()
        {
            Window.Title = MyDocument.GetRibbonItemText("kFRMZoom", 15);
            zoomToLabel.StringValue = MyDocument.GetRibbonItemText("kFRMZoom_ZoomTo", 15);
            radioButton1Week.Title = MyDocument.GetRibbonItemText("kFRMZoom_Week", 15);
            radioButton1Month.Title = MyDocument.GetRibbonItemText("kFRMZoom_Month", 15);
            radioButton1Year.Title = MyDocument.GetRibbonItemText("kFRMZoom_Year", 15);
            radioButtonCustom.Title = MyDocument.GetRibbonItemText("kFRMZoom_Custom", 15);
            string[] customComboItems = new string[]
            {
               MyDocument.GetRibbonItemText("kFRMZoom_Custom_Days", 15),
                MyDocument.GetRibbonItemText("kFRMZoom_Custom_Weeks", 15),
                MyDocument.GetRibbonItemText("kFRMZoom_Custom_Months", 15),
                MyDocument.GetRibbonItemText("kFRMZoom_Custom_Years", 15)
            };
            customComboBox.items = customComboItems.ToList();
            okButton.Title = MyDocument.GetRibbonItemText("kOK", 15);
            cancelButton.Title = MyDocument.GetRibbonItemText("kCancel", 15);
            helpBtn.Title = MyDocument.GetRibbonItemText("kHelp", 15);
        }

        /// <summary>
        /// Applies the selected option to the Unit and closes. Presets go through the currentLevel
        /// setter; Custom turns the entered count into a span of days and searches for a fit.
        /// </summary>
        private void ButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                if (radioButton1Week.State == NSCellStateValue.On)
                {
                    currentLevel = 2;
                }
                else if (radioButton1Month.State == NSCellStateValue.On)
                {
                    currentLevel = 3;
                }
                else if (radioButton1Year.State == NSCellStateValue.On)
                {
                    currentLevel = 4;
                }
                else if (radioButtonCustom.State == NSCellStateValue.On)
                {
                    int units = 0;
                    // A non-numeric entry leaves units at 0.
                    int.TryParse(customTextField.StringValue, out units);
                    int days = customComboBox.SelectedIndex == 0 ? units : 0;
                    int weeks = customComboBox.SelectedIndex == 1 ? units * 7 : 0;
                    int months = customComboBox.SelectedIndex == 2 ? units : 0;
                    int years = customComboBox.SelectedIndex == 3 ? units : 0;
                    // Approximate day count with 30-day months and 365-day years: 3 weeks gives 21
                    // days and 2 months gives 60 days.
                    TimeSpan timeSpan = new TimeSpan((days + weeks + months * 30 + years * 365), 0, 0, 0, 0);

                    // The outer loop goes from units index 3 (Days) to 0 (Years) and the inner
                    // loop from size index 5 to 0; the first pair that fits wins, so finer units
                    // and then larger sizes are preferred.
                    for (int i = 3; i >= 0; i--)
                    { //rounding up the unit, never round down
                        for (int j = 5; j >= 0; j--)
                        { //try to be as 'zoomed in' as possible
                            // First try both tiers on the same unit i.
                            if ((unit.Size(timeSpan, i, j, true) < viewSize))
                            { //has to be less than view size...made it as efficient as possible
                                // Update stores the level for the chosen pair through GetLevel
                                // without using the setter; the Unit fields are then written
                                // directly, in the order that keeps top at or below bottom.
                                Update(i, i, j);
                                if (i < unit.topUnitsIndex)
                                {
                                    unit.topUnitsIndex = i;
                                    unit.bottomUnitsIndex = i;
                                }
                                else
                                {
                                    unit.bottomUnitsIndex = i;
                                    unit.topUnitsIndex = i;
                                }
                                unit.sizeIndex = j;
                                Close();
                                return;
                            }
                            else if (i != 0 && (unit.Size(timeSpan, i, j, false) < viewSize))
                            { //has to be less than view size...made it as efficient as possible
                                // Otherwise try the top tier one unit coarser than the bottom;
                                // this is skipped at i = 0 because no unit index is coarser than
                                // 0.
                                Update(i - 1, i, j);
                                if (i < unit.topUnitsIndex)
                                {
                                    unit.topUnitsIndex = i - 1;
                                    unit.bottomUnitsIndex = i;
                                }
                                else
                                {
                                    unit.bottomUnitsIndex = i;
                                    unit.topUnitsIndex = i - 1;
                                }
                                unit.sizeIndex = j;
                                Close();
                                return;
                            }
                        }
                    }
                    // No pair fit, so level 6 applies the last row {0,0,0} through the setter.
                    currentLevel = 6;

                }
                // Presets and the no-fit case close here. An exception anywhere in this method is
                // swallowed before this line runs, so the dialog stays open.
                Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Maps a tier and size pair back to a level. An exact row match returns that row's index.
        /// Otherwise closest is the last row with the same top and bottom units (2 if none match).
        /// The result then becomes fractional: +0.1 when the size is at least the row's and -0.9
        /// when it is smaller, which the setter rounds to that row or the one before. Example:
        /// (2,3,4) matches row 2 by units only, and 2 &gt; 4 is false, so the result is 2.1.
        /// </summary>
        public double GetLevel(int ZoomTop, int ZoomBottom, int SizeIndex)
        {
            try
            {
                int closest = 2;
                for (int i = 0; i < 7; i++)
                {
                    if (levels[i, 0] == ZoomTop && levels[i, 1] == ZoomBottom)
                    {
                        if (levels[i, 2] == SizeIndex)
                        {
                            return i;
                        }
                        else
                        {
                            closest = i;
                        }
                    }
                }
                // Rows 0 and 1 share units 3/3, so closest ends at 1. Sizes above 4 give -0.9 (row
                // 0) and size 3 gives 0.1 (also row 0). Example: (3,3,3) returns 0.1.
                if (closest == 1)
                {
                    if (SizeIndex > 4)
                    {
                        return -.9;
                    }
                    else if (SizeIndex == 3)
                    {
                        return .1;
                    }
                }
                // Rows 5 and 6 share units 0/0, so closest ends at 6. Sizes above 2 give 4.1 and
                // size 1 gives 5.1. Example: (0,0,1) returns 5.1, which the setter rounds to row
                // 5.
                if (closest == 6)
                {
                    if (SizeIndex > 2)
                    {
                        return 4.1;
                    }
                    else if (SizeIndex == 1)
                    {
                        return 5.1;
                    }
                }
                if (levels[closest, 2] > SizeIndex)
                {
                    return closest - .9;
                }
                else
                {
                    return closest + .1;
                }
            }
            catch (Exception)
            {
                // Any exception falls back to level 2.
                return 2.0;
            }
        }

        /// <summary>
        /// Sets only the stored level; the Unit is not written.
        /// </summary>
        public void Update(int ZoomTop, int ZoomBottom, int SizeIndex)
        {
            m_CurrentLevel = GetLevel(ZoomTop, ZoomBottom, SizeIndex);
        }

        /// <summary>
        /// Blocks until WindowWillClose stops the modal loop, then hides the window.
        /// </summary>
        public void ShowDialog()
        {
            NSApplication.SharedApplication.RunModalForWindow(this.Window);
            this.Window.OrderOut(this);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(Foundation.NSNotification notification)
        {
            // Nothing is undone here because the Unit is written only on the OK path.
            NSApplication.SharedApplication.StopModal();
        }

        [Outlet]
        NSButton cancelButton { get; set; }

        [Outlet]
        StrictComboBox customComboBox { get; set; }

        [Outlet]
        NSTextField customTextField { get; set; }

        [Outlet]
        NSButton okButton { get; set; }

        [Outlet]
        NSButton radioButton1Month { get; set; }

        [Outlet]
        NSButton radioButton1Week { get; set; }

        [Outlet]
        NSButton radioButton1Year { get; set; }

        [Outlet]
        NSButton radioButtonCustom { get; set; }

        [Outlet]
        NSTextField zoomToLabel { get; set; }

        [Outlet]
        NSButton helpBtn { get; set; }

        /// <summary>
        /// Has no body; the radio states are read when OK is pressed.
        /// </summary>
        [Action("radioButtonChanged:")]
        void radioButtonChanged(NSButton sender)
        {
        }

        /// <summary>
        /// Disposes and clears each outlet that is set, so a second call finds them all null.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (customComboBox != null)
            {
                customComboBox.Dispose();
                customComboBox = null;
            }

            if (customTextField != null)
            {
                customTextField.Dispose();
                customTextField = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (radioButton1Month != null)
            {
                radioButton1Month.Dispose();
                radioButton1Month = null;
            }

            if (radioButton1Week != null)
            {
                radioButton1Week.Dispose();
                radioButton1Week = null;
            }

            if (radioButton1Year != null)
            {
                radioButton1Year.Dispose();
                radioButton1Year = null;
            }

            if (radioButtonCustom != null)
            {
                radioButtonCustom.Dispose();
                radioButtonCustom = null;
            }

            if (zoomToLabel != null)
            {
                zoomToLabel.Dispose();
                zoomToLabel = null;
            }

            if (helpBtn != null)
            {
                helpBtn.Dispose();
                helpBtn = null;
            }
        }
    }
}
