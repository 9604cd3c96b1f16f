/*
 * Popover content view offering fixed timescale zoom presets, plus a button that opens the full
 * timescale dialog for the owning document. AwakeFromNib sets button images and lock badges first,
 * then localizes the titles, then wires each preset button. Each preset closes the popover, checks
 * the document's rights for the timescale function and, if allowed, zooms the project file and
 * repopulates the first embedded screen. Lock badges depend on both subscription validity and the
 * timescale entry in the shared functionality table. The document outlet must be connected before
 * AwakeFromNib runs, because every one of these steps reads it.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using ObjCRuntime;
using ValdeTra;
using Velvario.CommonAppLogic;
using Useful = Velvario.CommonAppLogic.Useful;
namespace Velvario.ProjectMac
{
    [Register("TimescalePopover")]
    public class TimescalePopover : NSView
    {
        /// <summary>
        /// Passed unchanged as the last argument of every ZoomTo call. Nothing in this class
        /// assigns it, so it stays zero unless it is set from outside before a preset is pressed.
        /// </summary>
        public int width;

        #region Designer Outlets

        [Outlet]
        MyDocument document { get; set; }

        [Outlet]
        NSButton entireProjectButton { get; set; }
        [Outlet]
        NSButton moreButton { get; set; }
        [Outlet]
        NSButton oneMonthButton { get; set; }
        [Outlet]
        NSButton oneWeekButton { get; set; }
        [Outlet]
        NSButton oneYearButton { get; set; }
        [Outlet]
        NSButton threeMonthButton { get; set; }
        [Outlet]
        NSButton twoWeeksButton { get; set; }

        /// <summary>
        /// Disposes each connected outlet, including the document, and clears its reference, so a
        /// second call finds everything null and does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (document != null)
            {
                document.Dispose();
                document = null;
            }
            if (entireProjectButton != null)
            {
                entireProjectButton.Dispose();
                entireProjectButton = null;
            }
            if (oneMonthButton != null)
            {
                oneMonthButton.Dispose();
                oneMonthButton = null;
            }
            if (oneWeekButton != null)
            {
                oneWeekButton.Dispose();
                oneWeekButton = null;
            }
            if (oneYearButton != null)
            {
                oneYearButton.Dispose();
                oneYearButton = null;
            }
            if (threeMonthButton != null)
            {
                threeMonthButton.Dispose();
                threeMonthButton = null;
            }
            if (twoWeeksButton != null)
            {
                twoWeeksButton.Dispose();
                twoWeeksButton = null;
            }
            if (moreButton != null)
            {
                moreButton.Dispose();
                moreButton = null;
            }
        }

        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public TimescalePopover(NativeHandle handle) : base(handle)
        {
            Initialize();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public TimescalePopover(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        
        // Shared initialization code
        void Initialize()
        {
        }

        #endregion

        void SetLang()
        {
            // Titles are replaced only for languages other than "En". For English, the titles set
            // in the XIB stay as they are.
            if (AppDelegate.lang.ShortLanguage != "En")
            {
                oneWeekButton.Title = MyDocument.GetRibbonText("kFRMZoom_Week");
                twoWeeksButton.Title = MyDocument.GetRibbonText("kFRMZoom_2Weeks");
                oneMonthButton.Title = MyDocument.GetRibbonText("kFRMZoom_Month");
                threeMonthButton.Title = MyDocument.GetRibbonText("kFRMZoom_3Months");
                oneYearButton.Title = MyDocument.GetRibbonText("kFRMZoom_Year");
                entireProjectButton.Title = MyDocument.GetRibbonText("kFRMZoom_Entire");
                moreButton.Title = MyDocument.GetRibbonText("kTools_Options");
            }
        }

        public override void AwakeFromNib()
        {
            RefreshButtonStates();
            SetLang();
          
            this.oneWeekButton.Activated += (sender, e) =>
            {
                // The popover closes before the rights check, so a denied request still dismisses
                // it without changing the zoom.
                document.timescalePopover.Close();
                if (document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.timescale))
                {
                    // The second argument differs per preset, and the two nulls are the string
                    // arguments that only the year preset fills in. After zooming, the first
                    // subview of embeddedView is cast to AbstractPVScreen and repopulated with
                    // newItems true, so it rebuilds from the new zoom.
                    Useful.Utils.ZoomTo(document.mppFile, 1, null, null, width);
                    ((document.embeddedView.Subviews[0]) as AbstractPVScreen).Populate(true);
                }
            };
            // Every preset handler repeats the same close, rights check, zoom and repopulate
            // sequence; only the ZoomTo arguments differ.
            this.twoWeeksButton.Activated += (sender, e) =>
            {
                document.timescalePopover.Close();
                if (document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.timescale))
                {
                    Useful.Utils.ZoomTo(document.mppFile, 2, null, null, width);
                    ((document.embeddedView.Subviews[0]) as AbstractPVScreen).Populate(true);
                }
            };
            this.oneMonthButton.Activated += (sender, e) =>
            {
                document.timescalePopover.Close();
                if (document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.timescale))
                {
                    Useful.Utils.ZoomTo(document.mppFile, 3, null, null, width);
                    ((document.embeddedView.Subviews[0]) as AbstractPVScreen).Populate(true);
                }
            };
            this.threeMonthButton.Activated += (sender, e) =>
            {
                document.timescalePopover.Close();
                if (document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.timescale))
                {
                    Useful.Utils.ZoomTo(document.mppFile, 4, null, null, width);
                    ((document.embeddedView.Subviews[0]) as AbstractPVScreen).Populate(true);
                }
            };
            this.oneYearButton.Activated += (sender, e) =>
            {
                document.timescalePopover.Close();
                if (document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.timescale))
                {
                    // Unlike the other presets, this one passes "Year(s)" and "1" as its two
                    // string arguments to ZoomTo.
                    Useful.Utils.ZoomTo(document.mppFile, 7, "Year(s)", "1", width);
                    ((document.embeddedView.Subviews[0]) as AbstractPVScreen).Populate(true);
                }
            };
            this.entireProjectButton.Activated += (sender, e) =>
            {
                document.timescalePopover.Close();
                if (document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.timescale))
                {
                    Useful.Utils.ZoomTo(document.mppFile, 6, null, null, width);
                    ((document.embeddedView.Subviews[0]) as AbstractPVScreen).Populate(true);
                }
            };
            this.moreButton.Activated += (sender, e) =>
            {
                document.timescalePopover.Close();
                // The more button skips the rights check and opens TimescaleDialog directly,
                // passing the document with the arguments 1, true and null.
                TimescaleDialog td = new TimescaleDialog(document, 1, true, null);
                td.showDialog();
            };
        }

        private void SetLock(LockableButton button)
        {
            // The lock shows only when the subscription check fails and the timescale entry in the
            // functionality table differs from the default FunctionalityStatus. A valid
            // subscription always hides it.
            if (!(NSApplication.SharedApplication.Delegate as AppDelegate).MppPlusSubscriptionValid(false))
            {
                if (MppPlusUtils.mppPlusFunctionalities[MppPlusUtils.ToggleableFunctionalities.timescale] != default(MppPlusUtils.FunctionalityStatus))
                {
                    button.ShowLock = true;
                }
                else
                {
                    button.ShowLock = false;
                }
            }
            else
            {
                button.ShowLock = false;
            }
        }

        public void RefreshButtonStates()
        {
            // Returning here skips both the images and the lock state, so nothing is refreshed
            // until the document has a file with an active view.
            if (document.mppFile == null || document.mppFile.ActiveViewData == null)
            {
                return;
            }

            // Images are reloaded from the bundle on every call, and the more button uses the same
            // one-month icon as oneMonthButton.
            oneWeekButton.Image = MacUtils.loadImageFromBundle("Images/TimescaleZoomIcons/1week.png");
            twoWeeksButton.Image = MacUtils.loadImageFromBundle("Images/TimescaleZoomIcons/2weeks.png");
            oneMonthButton.Image = MacUtils.loadImageFromBundle("Images/TimescaleZoomIcons/1month.png");
            threeMonthButton.Image = MacUtils.loadImageFromBundle("Images/TimescaleZoomIcons/3months.png");
            oneYearButton.Image = MacUtils.loadImageFromBundle("Images/TimescaleZoomIcons/1year.png");
            entireProjectButton.Image = MacUtils.loadImageFromBundle("Images/TimescaleZoomIcons/entireProject.png");
            moreButton.Image = MacUtils.loadImageFromBundle("Images/TimescaleZoomIcons/1month.png");

            // Every button, including more, gets the same lock state, because SetLock looks only
            // at the subscription and the timescale functionality, never at the button itself.
            SetLock(this.oneWeekButton as LockableButton);
            SetLock(this.twoWeeksButton as LockableButton);
            SetLock(this.oneMonthButton as LockableButton);
            SetLock(this.threeMonthButton as LockableButton);
            SetLock(this.oneYearButton as LockableButton);
            SetLock(this.entireProjectButton as LockableButton);
            SetLock(this.moreButton as LockableButton);
        }
    }
}
