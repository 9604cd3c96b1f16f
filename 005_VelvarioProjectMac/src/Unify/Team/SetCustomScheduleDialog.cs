/*
 * Edits the working hours for each weekday of a ResourceOptions object in a nib-based window.
 * AwakeFromNib wires the buttons and loads seven steppers from _options.Hours, index 0 for Sunday
 * through 6 for Saturday, each limited to 0–24 in steps of 1. OK writes the seven stepper strings
 * back through SetSchedule and closes; Cancel only closes. ShowDialog blocks in a modal session
 * until WindowWillClose clears the running flag.
 */
using System;

using CoreGraphics;
using Foundation;
using AppKit;
using static SolroTro.Models.TemplateOptions;
using Velvario.GlobalTemplate.Standard;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac.Unify.Team
{
	public partial class SetCustomScheduleDialog :  NSWindowController
	{
        /// <summary>
        /// Only the ResourceOptions constructor sets this; it must be set before AwakeFromNib runs,
        /// because SetUpControls dereferences it.
        /// </summary>
        private ResourceOptions _options;
        /// <summary>
        /// Handle from BeginModalSession; the same handle is run on each pass and ended when the
        /// loop exits.
        /// </summary>
        private nint session;
        /// <summary>
        /// Cleared by WindowWillClose so the loop in ShowDialog stops.
        /// </summary>
        private bool running;

        #region Constructors

        public SetCustomScheduleDialog (ObjCRuntime.NativeHandle handle) : base (handle)
		{
            Initialize();
		}

		[Export ("initWithCoder:")]
		public SetCustomScheduleDialog (NSCoder coder) : base (coder)
		{
            Initialize();
        }

        public SetCustomScheduleDialog (ResourceOptions options) : base ("SetCustomScheduleDialog")
        {
            _options = options;
        }

        void Initialize ()
        {

        }

        #endregion

        #region Overrides

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            SetButtonActions();
            SetUpControls();
        }

        #endregion

        void SetUpControls ()
        {
            // Hours needs at least seven entries; each stepper gets both the model value and the
            // matching text, so display and model start in sync, and placeholders are turned off.
            sundayStepper.mppData = new TextFieldWithStepper.StepperModel { Min = 0, Max = 24, Increment = 1, Value = _options.Hours[0], SpaceBeforeSuffix = false };
            sundayStepper.mppDataType = MPPFieldType.INT;
            sundayStepper.SetText(_options.Hours[0].ToString());
            sundayStepper.IsPlaceHolderShown = false;
            mondayStepper.mppData = new TextFieldWithStepper.StepperModel { Min = 0, Max = 24, Increment = 1, Value = _options.Hours[1], SpaceBeforeSuffix = false };
            mondayStepper.mppDataType = MPPFieldType.INT;
            mondayStepper.SetText(_options.Hours[1].ToString());
            mondayStepper.IsPlaceHolderShown = false;
            tuesdayStepper.mppData = new TextFieldWithStepper.StepperModel { Min = 0, Max = 24, Increment = 1, Value = _options.Hours[2], SpaceBeforeSuffix = false };
            tuesdayStepper.mppDataType = MPPFieldType.INT;
            tuesdayStepper.SetText(_options.Hours[2].ToString());
            tuesdayStepper.IsPlaceHolderShown = false;
            wednesdayStepper.mppData = new TextFieldWithStepper.StepperModel { Min = 0, Max = 24, Increment = 1, Value = _options.Hours[3], SpaceBeforeSuffix = false };
            wednesdayStepper.mppDataType = MPPFieldType.INT;
            wednesdayStepper.SetText(_options.Hours[3].ToString());
            wednesdayStepper.IsPlaceHolderShown = false;
            thursdayStepper.mppData = new TextFieldWithStepper.StepperModel { Min = 0, Max = 24, Increment = 1, Value = _options.Hours[4], SpaceBeforeSuffix = false };
            thursdayStepper.mppDataType = MPPFieldType.INT;
            thursdayStepper.SetText(_options.Hours[4].ToString());
            thursdayStepper.IsPlaceHolderShown = false;
            fridayStepper.mppData = new TextFieldWithStepper.StepperModel { Min = 0, Max = 24, Increment = 1, Value = _options.Hours[5], SpaceBeforeSuffix = false };
            fridayStepper.mppDataType = MPPFieldType.INT;
            fridayStepper.SetText(_options.Hours[5].ToString());
            fridayStepper.IsPlaceHolderShown = false;
            saturdayStepper.mppData = new TextFieldWithStepper.StepperModel { Min = 0, Max = 24, Increment = 1, Value = _options.Hours[6], SpaceBeforeSuffix = false };
            saturdayStepper.mppDataType = MPPFieldType.INT;
            saturdayStepper.SetText(_options.Hours[6].ToString());
            saturdayStepper.IsPlaceHolderShown = false;
        }

        void SetButtonActions()
        {
            cancelButton.Activated += (sender, e) => 
            {
                Close();
            };
            // Both buttons end in Close, which triggers windowWillClose and so ends the modal
            // loop.
            okButton.Activated += OkButtonActivated;
        }

        void OkButtonActivated(object sender, EventArgs e)
        {
            // Passes the steppers' text rather than their numeric model values, Sunday first to
            // match the Hours indexes; converting the text is left to SetSchedule.
            _options.SetSchedule(sundayStepper.StringValue, mondayStepper.StringValue, tuesdayStepper.StringValue, wednesdayStepper.StringValue, thursdayStepper.StringValue, fridayStepper.StringValue, saturdayStepper.StringValue);
            Close();
        }

        /// <summary>
        /// Blocks the caller until the window closes. Each pass runs the modal session once, then
        /// runs the current run loop in default mode so idle and other sources are processed; the
        /// loop ends when running is false or RunModalSession returns anything other than
        /// Continues, and EndModalSession then ends the session.
        /// </summary>
        public void ShowDialog()
        {
            running = true;
            session = NSApplication.SharedApplication.BeginModalSession(this.Window);
            int returnCode = (int) NSRunResponse.Continues;
            while (running && returnCode == (int) NSRunResponse.Continues)
            {
                returnCode = (int) NSApplication.SharedApplication.RunModalSession(session);
                // we are waiting until the window is closed - sending idle time (to processing Idle for example)
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default,NSDate.DistantFuture);
            }
            NSApplication.SharedApplication.EndModalSession(session);
        }

        /// <summary>
        /// Clearing the flag lets ShowDialog's loop exit on its next check.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            running = false;
        }
    }
}
