/*
 * Lets the user edit page margins and a border choice in a print-panel accessory. Each change is
 * written into the shared AdvancedPrintSettings and into the NSPrintInfo the panel represents.
 * AwakeFromNib loads the current settings from ViewData into four margin steppers and two radio
 * buttons, and hooks each stepper's change event. Margin edits flow through SetValueForMargins and
 * border edits through RadioButtonChanged and SetValueForBorder. Both paths end in
 * ChangeSettingToRefreshPreview, which touches the key path that KeyPathsForValuesAffectingPreview
 * advertises so the panel redraws its preview. Margins are stored as integers and shown as
 * decimals: the stored value divided by 100 and scaled by _unitRatio.
 */
using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.Mpp;
using AlveTra;
using System.Linq;
using Velvario.KeyValueStore;
using System.Globalization;

namespace Velvario.ProjectMac
{
	[Register ("MarginsAndBordersAccessoryController")]
	public partial class MarginsAndBordersAccessoryController : NSViewController, INSPrintPanelAccessorizing
	{
		/// <summary>
		/// Set only by the ViewData constructor; AwakeFromNib reads it at once, so the controller
		/// must be created through that constructor before its view is requested.
		/// </summary>
		ViewData _data;
		AdvancedPrintSettings _advancedPrintSettings;

		private string _unitName;
		/// <summary>
		/// Factor from the stored unit to the displayed unit: at 1 a stored margin of 60 shows as
		/// 0.6, at 2.54 it shows as 1.524. SetValueForMargins divides by it, so it must not be
		/// zero.
		/// </summary>
		private decimal _unitRatio = 1;

		// Called when created from unmanaged code
		public MarginsAndBordersAccessoryController (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public MarginsAndBordersAccessoryController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public MarginsAndBordersAccessoryController () : base ("MarginsAndBordersAccessory", NSBundle.MainBundle)
		{
			Initialize ();
		}

		public MarginsAndBordersAccessoryController (ViewData view) : base ("MarginsAndBordersAccessory", NSBundle.MainBundle)
		{
			Initialize ();
			// Stored after Initialize; NSViewController loads its nib lazily when the view is
			// first requested, so AwakeFromNib sees this value.
			_data = view;
		}

		void Initialize ()
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			_advancedPrintSettings = (AdvancedPrintSettings) _data.AdvancedPrintSettings;

			// Without a border option both radios are disabled and Every page is shown selected,
			// while noneRadio keeps its nib state.
			if (_advancedPrintSettings.HasBorder) {
				everyPageRadio.State = _advancedPrintSettings.Borders == BordersType.EveryPage ? NSCellStateValue.On : NSCellStateValue.Off;
				noneRadio.State = _advancedPrintSettings.Borders == BordersType.None ? NSCellStateValue.On : NSCellStateValue.Off;
			} else {
				everyPageRadio.Enabled = false;
				noneRadio.Enabled = false;
				everyPageRadio.State = NSCellStateValue.On;
			}

			Margins margins = _advancedPrintSettings.GetMargins ();

			// Example at ratio 1: a stored Left of 75 becomes 75 / 100 * 1 = 0.75, and ToString
			// formats it with the current culture.
			decimal inchLeft = ((decimal) margins.Left) / 100 * _unitRatio;
			decimal inchRight = ((decimal) margins.Right) / 100 * _unitRatio;
			decimal inchTop = ((decimal) margins.Top) / 100 * _unitRatio;
			decimal inchBottom = ((decimal) margins.Bottom) / 100 * _unitRatio;

			// Each stepper allows 0 to 5 in steps of 0.1, starting from the current margin. Any
			// change reparses all four fields together in SetValueForMargins.
			topStepper.mppData = new TextFieldWithStepper.StepperModel () { Min = 0, Max = 5, Increment = 0.1, Value = (double)inchTop, SpaceBeforeSuffix = false };
			topStepper.mppDataType = MPPFieldType.DECIMAL;
			topStepper.SetText (inchTop.ToString ());
			topStepper.IsPlaceHolderShown = false;
			topStepper.StepperValueChanged += () => SetValueForMargins ();

			rightStepper.mppData = new TextFieldWithStepper.StepperModel () { Min = 0, Max = 5, Increment = 0.1, Value = (double)inchRight, SpaceBeforeSuffix = false };
			rightStepper.mppDataType = MPPFieldType.DECIMAL;
			rightStepper.SetText (inchRight.ToString ());
			rightStepper.IsPlaceHolderShown = false;
			rightStepper.StepperValueChanged += () => SetValueForMargins ();

			bottomStepper.mppData = new TextFieldWithStepper.StepperModel () { Min = 0, Max = 5, Increment = 0.1, Value = (double)inchBottom, SpaceBeforeSuffix = false };
			bottomStepper.mppDataType = MPPFieldType.DECIMAL;
			bottomStepper.SetText (inchBottom.ToString ());
			bottomStepper.IsPlaceHolderShown = false;
			bottomStepper.StepperValueChanged += () => SetValueForMargins ();

			leftStepper.mppData = new TextFieldWithStepper.StepperModel () { Min = 0, Max = 5, Increment = 0.1, Value = (double)inchLeft, SpaceBeforeSuffix = false };
			leftStepper.mppDataType = MPPFieldType.DECIMAL;
			leftStepper.SetText (inchLeft.ToString ());
			leftStepper.IsPlaceHolderShown = false;
			leftStepper.StepperValueChanged += () => SetValueForMargins ();
		}

		public void ChangeSettingToRefreshPreview ()
		{
			// Reading HorizontallyCentered and setting it back leaves the value unchanged. It
			// still fires a key-value change for representedObject.HorizontallyCentered, the path
			// KeyPathsForValuesAffectingPreview names, so the print panel redraws its preview.
			NSObject obj = RepresentedObject.ValueForKey (new NSString ("HorizontallyCentered")); //dummy to change
			RepresentedObject.SetValueForKey (obj, new NSString ("HorizontallyCentered"));
		}

		partial void RadioButtonChanged (NSButton sender)
		{
			SetValueForBorder ();
		}

		void SetValueForBorder ()
		{
			var pi = (NSPrintInfo) RepresentedObject;
			// The choice is kept in three places: AdvancedPrintSettings, the print info dictionary
			// under "borders" as EveryPage or None, and ViewData's BordersAroundEveryPage flag.
			if (everyPageRadio.State == NSCellStateValue.On) {
				_advancedPrintSettings.Borders = BordersType.EveryPage;
				pi.Dictionary.SetValueForKey (new NSString ("EveryPage"), new NSString ("borders"));
			} else {
				_advancedPrintSettings.Borders = BordersType.None;
				pi.Dictionary.SetValueForKey (new NSString ("None"), new NSString ("borders"));
			}
			_data.BordersAroundEveryPage = (everyPageRadio.State == NSCellStateValue.On);

			ChangeSettingToRefreshPreview ();
		}

		void SetValueForMargins ()
		{
			decimal leftMarginValue, rightMarginValue, topMarginValue, bottomMarginValue;
			bool isAllValuesCorrect = false;
			// Parsing uses the current culture. If any of the four fields fails to parse, the
			// method shows the parse message and returns after all four are checked, so no margin
			// changes unless all four parse.
			if (!decimal.TryParse (leftStepper.StringValue, out leftMarginValue)) {
				leftMarginValue = 0.6M;
				isAllValuesCorrect = true;
			}
			if (!decimal.TryParse (rightStepper.StringValue, out rightMarginValue)) {
				rightMarginValue = (decimal) 0.6;
				isAllValuesCorrect = true;
			}
			if (!decimal.TryParse (topStepper.StringValue, out topMarginValue)) {
				topMarginValue = (decimal) 0.6;
				isAllValuesCorrect = true;
			}
			if (!decimal.TryParse (bottomStepper.StringValue, out bottomMarginValue)) {
				bottomMarginValue = (decimal) 0.6;
				isAllValuesCorrect = true;
			}

			if (isAllValuesCorrect) {
				ErrorHandler.ShowMessage (AppDelegate.lang.ValueForKey ("kNumberParseErrorMessage"), NSAlertStyle.Informational);
				return;
			}

			// This reverses the display conversion: divide by _unitRatio and multiply by 100, with
			// the int cast dropping any fraction. At ratio 1, 0.655 gives 65.5 and is stored as
			// 65.
			int leftMargin = (int) (leftMarginValue / _unitRatio * 100);
			int rightMargin = (int) (rightMarginValue / _unitRatio * 100);
			int topMargin = (int) (topMarginValue / _unitRatio * 100);
			int bottomMargin = (int) (bottomMarginValue / _unitRatio * 100);
			Margins margins = new Margins (leftMargin, rightMargin, topMargin, bottomMargin);

			// Only AdvancedPrintSettings receives the margins; unlike the border choice, nothing
			// is written to the print info dictionary.
			_advancedPrintSettings.SetMargins (margins);

			ChangeSettingToRefreshPreview ();
		}

		[Export ("localizedSummaryItems")]
		public NSDictionary [] LocalizedSummaryItems ()
		{
			// An empty array adds no lines for this accessory to the print panel's summary.
			return new NSDictionary [0]; // no summary
		}

		[Export ("keyPathsForValuesAffectingPreview")]
		public NSSet KeyPathsForValuesAffectingPreview ()
		{
			return new NSSet (new string [] { "representedObject.HorizontallyCentered" });
		}

		/// <summary>
		/// The getter always returns Margins; a value assigned to Title reaches the base class, but
		/// the getter does not return it.
		/// </summary>
		public override string Title { get { return "Margins"; } set { base.Title = value; }
		}

		private void SetUnits ()
		{
			// Metric regions get centimetres with ratio 2.54 and all others get inches with ratio
			// 1; the same unit label goes on all four margin fields.
			if (RegionInfo.CurrentRegion.IsMetric) {
				_unitName = "cm.";
				_unitRatio = (decimal) 2.54;
			} else {
				_unitName = "in.";
				_unitRatio = 1;
			}

			topUnitsLabel.StringValue = _unitName;
			rightUnitsLabel.StringValue = _unitName;
			bottomUnitsLabel.StringValue = _unitName;
			leftUnitsLabel.StringValue = _unitName;
		}

		//strongly typed view accessor
		public new MarginsAndBordersAccessory View {
			get {
				return (MarginsAndBordersAccessory) base.View;
			}
		}
	}
}
