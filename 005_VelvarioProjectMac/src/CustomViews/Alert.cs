/*
 * Custom view with three choice buttons and seven weekday checkboxes wired from the XIB. Once the
 * nib loads, the first choice is selected, the checkboxes get localized day names and start
 * disabled. Each choice's Activated handler then enables the days only for the third choice and
 * disables them for the other two.
 */
using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac.CustomViews
{
	[Register("Alert")]
	public partial class Alert : NSView
	{
		#region Constructors
		// Called when created from unmanaged code
		public Alert(NativeHandle handle) : base(handle)
		{
			Initialize();
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public Alert(NSCoder coder) : base(coder)
		{
			Initialize();
		}
			
		// Shared initialization code
		void Initialize()
		{
		}
        #endregion

        /// <summary>
        /// Public wrappers over the designer outlets, so code outside the class can read the chosen
        /// option and day boxes; setters replace the outlet itself.
        /// </summary>
        public NSButton DefaultOption { get => defaultOption; set => defaultOption = value; }
        public NSButton SecondOption { get => secondOption; set => secondOption = value; }
        public NSButton ThirdOption { get => thirdOption; set => thirdOption = value; }
		public NSButton CbMon { get => cbMon; set => cbMon = value; }
        public NSButton CbTue { get => cbTue; set => cbTue = value; }
        public NSButton CbWed { get => cbWed; set => cbWed = value; }
        public NSButton CbThu { get => cbThu; set => cbThu = value; }
        public NSButton CbFri { get => cbFri; set => cbFri = value; }
        public NSButton CbSat { get => cbSat; set => cbSat = value; }
        public NSButton CbSun { get => cbSun; set => cbSun = value; }

        /// <summary>
        /// Outlets are connected only after the nib has loaded, so all setup that touches the
        /// buttons is done here and not in Initialize.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            defaultOption.State = NSCellStateValue.On;
            secondOption.State = NSCellStateValue.Off;
            thirdOption.State = NSCellStateValue.Off;
            cbMon.Title = MyDocument.GetRibbonText("kDay_Monday");
            cbTue.Title = MyDocument.GetRibbonText("kDay_Tuesday");
            cbWed.Title = MyDocument.GetRibbonText("kDay_Wednesday");
            cbThu.Title = MyDocument.GetRibbonText("kDay_Thursday");
            cbFri.Title = MyDocument.GetRibbonText("kDay_Friday");
            cbSat.Title = MyDocument.GetRibbonText("kDay_Saturday");
            cbSun.Title = MyDocument.GetRibbonText("kDay_Sunday");

            // The days start disabled to match the default choice selected above.
            SetCbState(false);

            // Handlers act only when the sender turned On; a button turning Off leaves the day
            // checkboxes unchanged.
            defaultOption.Activated += (sender, e) =>
            {
                if (((NSButton)sender).State == NSCellStateValue.On)
                {
                    SetCbState(false);
                }
            };
            secondOption.Activated += (sender, e) =>
            {
                if (((NSButton)sender).State == NSCellStateValue.On)
                {
                    SetCbState(false);
                }
            };
            thirdOption.Activated += (sender, e) =>
            {
                if (((NSButton)sender).State == NSCellStateValue.On)
                {
                    SetCbState(true);
                }
            };
        }

        private void SetCbState(bool state)
        {
            cbMon.Enabled = state;
            cbTue.Enabled = state;
            cbWed.Enabled = state;
            cbThu.Enabled = state;
            cbFri.Enabled = state;
            cbSat.Enabled = state;
            cbSun.Enabled = state;
        }
    }
}
