/*
 * Lets the user choose print scaling in a print-panel accessory, either as a percentage (adjust
 * to) or as a number of pages wide and tall (fit to). AwakeFromNib reads AdvancedPrintSettings
 * from ViewData, fills three steppers and two radio buttons, and wires the steppers to
 * SetValueForAdjustTo and SetValueForFitTo. SetUIElements enables the controls of whichever mode
 * is selected and grays out the others. Each value method writes to AdvancedPrintSettings,
 * ViewData and the NSPrintInfo dictionary. It then calls ChangeSettingToRefreshPreview so the
 * panel redraws its preview.
 */
using Foundation;
using AppKit;
using ObjCRuntime;

using CoreGraphics;
using Velvario.KeyValueStore;
using ValdeTra.Mpp;
using AlveTra;

namespace Velvario.ProjectMac
{
	[Register ("ScalingAccessoryController")]
	public partial class ScalingAccessoryController : NSViewController, INSPrintPanelAccessorizing
	{
		/// <summary>
		/// Set only by the ViewData constructor, which must be used, because AwakeFromNib
		/// dereferences it immediately.
		/// </summary>
		ViewData _data;
		AdvancedPrintSettings _advancedSettings;

		// Called when created from unmanaged code
		public ScalingAccessoryController (NativeHandle handle) : base (handle)
		{

			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ScalingAccessoryController (NSCoder coder) : base (coder)
		{
			Initialize ();

		}

		public ScalingAccessoryController () : base ("ScalingAccessory", NSBundle.MainBundle)
		{
			Initialize ();

		}

		public ScalingAccessoryController (ViewData view) : base ("ScalingAccessory", NSBundle.MainBundle)
		{
			Initialize ();
			_data = view;
		}

		void Initialize ()
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			_advancedSettings = (AdvancedPrintSettings) _data.AdvancedPrintSettings;

			// Percentage stepper: 10 to 400 in steps of 1, starting at 100. When scaling is
			// available, its text is replaced below by the stored AdjustTo.
			adjustToStepper.mppData = new TextFieldWithStepper.StepperModel () { Min = 10, Max = 400, Increment = 1, Value = 100, SpaceBeforeSuffix = false };
			adjustToStepper.mppDataType = MPPFieldType.DECIMAL;
			adjustToStepper.SetText (_advancedSettings.PrintColumnsCount.ToString ());
			adjustToStepper.IsPlaceHolderShown = false;
			adjustToStepper.StepperValueChanged += () => SetValueForAdjustTo ();

			// Pages-wide and pages-tall steppers, each 1 to 100; a change in either one reruns
			// SetValueForFitTo, which reads both.
			fitToStepper1.mppData = new TextFieldWithStepper.StepperModel () { Min = 1, Max = 100, Increment = 1, Value = 1, SpaceBeforeSuffix = false };
			fitToStepper1.mppDataType = MPPFieldType.DECIMAL;
			fitToStepper1.SetText (_advancedSettings.PrintColumnsCount.ToString ());
			fitToStepper1.IsPlaceHolderShown = false;
			fitToStepper1.StepperValueChanged += () => SetValueForFitTo ();

			fitToStepper2.mppData = new TextFieldWithStepper.StepperModel () { Min = 1, Max = 100, Increment = 1, Value = 1, SpaceBeforeSuffix = false };
			fitToStepper2.mppDataType = MPPFieldType.DECIMAL;
			fitToStepper2.SetText (_advancedSettings.PrintColumnsCount.ToString ());
			fitToStepper2.IsPlaceHolderShown = false;
			fitToStepper2.StepperValueChanged += () => SetValueForFitTo ();

			if (_advancedSettings.HasScaling) {
				// Default counts as adjust mode, since SetValueForAdjustTo stores Default for
				// exactly 100 percent.
				adjustToRadio.State = (_advancedSettings.Scaling == ScalingType.Adjust || _advancedSettings.Scaling == ScalingType.Default) ? NSCellStateValue.On : NSCellStateValue.Off;
				// The assignment sets the fit radio's Enabled from HasScalingFitInto and also
				// tests that result. When the radio is enabled, the two radios get opposite states
				// based on whether Scaling is Fit.
				if (fitToRadio.Enabled = _advancedSettings.HasScalingFitInto) {
					fitToRadio.State = _advancedSettings.Scaling == ScalingType.Fit ? NSCellStateValue.On : NSCellStateValue.Off;
					adjustToRadio.State = fitToRadio.State == NSCellStateValue.Off ? NSCellStateValue.On : NSCellStateValue.Off;

					adjustToStepper.Enabled = fitToRadio.State == NSCellStateValue.Off;
					normalSizeLabel.Enabled = fitToRadio.State == NSCellStateValue.Off;
				}

				adjustToStepper.SetText (_advancedSettings.AdjustTo.ToString ());
				fitToStepper1.SetText (_advancedSettings.FitTo.Width.ToString ());
				fitToStepper2.SetText (_advancedSettings.FitTo.Height.ToString ());

				// Both calls set the same controls, so the second call, driven by fitToRadio's
				// state, decides the final enabled states.
				SetUIElements (adjustToRadio);
				SetUIElements (fitToRadio);
			} else {
				// Without scaling support every scaling control is disabled.
				adjustToRadio.Enabled = false;
				fitToRadio.Enabled = false;
				adjustToStepper.Enabled = false;
				fitToStepper1.Enabled = false;
				fitToStepper2.Enabled = false;
				normalSizeLabel.Enabled = false;
				fitToLabel1.Enabled = false;
				fitToLabel2.Enabled = false;
			}
		}

		[Export ("localizedSummaryItems")]
		public NSDictionary [] LocalizedSummaryItems ()
		{
			return new NSDictionary [0]; // no summary
		}

		[Export ("keyPathsForValuesAffectingPreview")]
		public NSSet KeyPathsForValuesAffectingPreview ()
		{
			return new NSSet (new string [] { "representedObject.HorizontallyCentered" });
		}

		public override string Title {
			get {
				return "Scaling";
			}
			set {
				base.Title = value;
			}
		}

		/// <summary>
		/// Enables the controls for the mode that sender represents and disables the other mode's
		/// controls. Each label is colored black when enabled and gray when not; any other sender
		/// changes nothing.
		/// </summary>
		void SetUIElements (NSButton sender)
		{
			if (sender == adjustToRadio) {
				adjustToStepper.Enabled = adjustToRadio.State == NSCellStateValue.On;
				normalSizeLabel.Enabled = adjustToRadio.State == NSCellStateValue.On;
				normalSizeLabel.TextColor = normalSizeLabel.Enabled ? NSColor.Black : NSColor.Gray;
				fitToStepper1.Enabled = adjustToRadio.State == NSCellStateValue.Off;
				fitToStepper2.Enabled = adjustToRadio.State == NSCellStateValue.Off;
				fitToLabel1.Enabled = adjustToRadio.State == NSCellStateValue.Off;
				fitToLabel2.Enabled = adjustToRadio.State == NSCellStateValue.Off;
				fitToLabel1.TextColor = fitToLabel1.Enabled ? NSColor.Black : NSColor.Gray;
				fitToLabel2.TextColor = fitToLabel2.Enabled ? NSColor.Black : NSColor.Gray;
			} else if (sender == fitToRadio) {
				adjustToStepper.Enabled = fitToRadio.State == NSCellStateValue.Off;
				normalSizeLabel.Enabled = fitToRadio.State == NSCellStateValue.Off;
				normalSizeLabel.TextColor = normalSizeLabel.Enabled ? NSColor.Black : NSColor.Gray;
				fitToStepper1.Enabled = fitToRadio.State == NSCellStateValue.On;
				fitToStepper2.Enabled = fitToRadio.State == NSCellStateValue.On;
				fitToLabel1.Enabled = fitToRadio.State == NSCellStateValue.On;
				fitToLabel2.Enabled = fitToRadio.State == NSCellStateValue.On;
				fitToLabel1.TextColor = fitToLabel1.Enabled ? NSColor.Black : NSColor.Gray;
				fitToLabel2.TextColor = fitToLabel2.Enabled ? NSColor.Black : NSColor.Gray;

			}
		}
		public void ChangeSettingToRefreshPreview ()
		{
			// The same read-and-write-back of HorizontallyCentered as in the margins accessory,
			// used to make the panel refresh its preview.
			NSObject obj = RepresentedObject.ValueForKey (new NSString ("HorizontallyCentered")); //dummy to change
			RepresentedObject.SetValueForKey (obj, new NSString ("HorizontallyCentered"));
		}

		partial void RadioButtonChanged (NSButton sender)
		{
			// Both radios share this action: the fit radio saves the fit values, and any other
			// sender saves the percentage.
			SetUIElements (sender);
			if (sender == fitToRadio) {
				SetValueForFitTo ();
			} else {
				SetValueForAdjustTo ();
			}
		}

		void SetValueForAdjustTo ()
		{
			var pi = (NSPrintInfo) RepresentedObject;

			int adjustTo;
			// An unparsable percentage falls back to 100 with a message. Unlike the fit values,
			// the method carries on and saves that fallback.
			if (!int.TryParse (adjustToStepper.StringValue, out adjustTo)) {
				adjustTo = 100;
				ErrorHandler.ShowMessage (AppDelegate.lang.ValueForKey ("kNumberParseErrorMessage"), NSAlertStyle.Informational);
			}

			if (adjustToRadio.State == NSCellStateValue.On) {
				// Exactly 100 is saved as Default and anything else as Adjust, so 150 gives
				// Adjust. The scaling type and IsScaledToAdjust change only while the adjust radio
				// is on.
				if (adjustTo == 100) {
					_advancedSettings.Scaling = ScalingType.Default;
					pi.Dictionary.SetValueForKey (new NSString ("Default"), new NSString ("scaling"));
				} else {
					_advancedSettings.Scaling = ScalingType.Adjust;
					pi.Dictionary.SetValueForKey (new NSString ("Adjust"), new NSString ("scaling"));
				}
				_data.IsScaledToAdjust = true;
			}

			// save scale factor
			_data.AdjustTo = adjustTo;
			_advancedSettings.AdjustTo = adjustTo;

			pi.Dictionary.SetValueForKey (NSObject.FromObject (adjustTo), new NSString ("adjustTo"));
			ChangeSettingToRefreshPreview ();
		}

		void SetValueForFitTo ()
		{
			var pi = (NSPrintInfo) RepresentedObject;

			// The Fit choice is recorded before the page counts are parsed, so it stays even when
			// parsing fails below and the method returns.
			if (fitToRadio.State == NSCellStateValue.On) {
				pi.Dictionary.SetValueForKey (new NSString ("Fit"), new NSString ("scaling"));
				_advancedSettings.Scaling = ScalingType.Fit;
				_data.IsScaledToAdjust = false;
			}

			bool isAllValuesCorrect = false;

			int fitToWidth;
			// If either field fails to parse as an integer, the message is shown and nothing below
			// runs, so the old page counts stay in place.
			if (!int.TryParse (fitToStepper1.StringValue, out fitToWidth)) {
				fitToWidth = 1;
				isAllValuesCorrect = true;
			}

			int fitToHeight;
			if (!int.TryParse (fitToStepper2.StringValue, out fitToHeight)) {
				fitToHeight = 1;
				isAllValuesCorrect = true;
			}

			if (isAllValuesCorrect) {
				ErrorHandler.ShowMessage (AppDelegate.lang.ValueForKey ("kNumberParseErrorMessage"), NSAlertStyle.Informational);
				return;
			}

			_advancedSettings.FitTo.Width = fitToWidth;
			_advancedSettings.FitTo.Height = fitToHeight;
			_data.FitToXPagesWide = fitToWidth;
			_data.FitByYTall = fitToHeight;

			pi.Dictionary.SetValueForKey (NSObject.FromObject (fitToWidth), new NSString ("fitToWidth"));
			pi.Dictionary.SetValueForKey (NSObject.FromObject (fitToHeight), new NSString ("fitToHeight"));

			ChangeSettingToRefreshPreview ();
		}

		public new ScalingAccessory View {
			get { return (ScalingAccessory) base.View; }
		}
	}
}
