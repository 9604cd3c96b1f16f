/*
 * Lets the user pick a zoom percentage for a network diagram in a modal dialog and leaves the
 * result in the public Zoom field. The constructor copies the diagram's current zoom, SetValues
 * turns it into a preset radio choice or a custom stepper value, and OK turns the selected radio
 * button back into a number, fitting the whole diagram into the panel when that option is on.
 * Cancel closes without touching Zoom, so it still holds the starting value. showDialog blocks
 * until the window closes.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using ObjCRuntime;
using Velvario.HPV_Solo.Screens.Network_Diagram;
using ValdeTra.src.support.Tracking;
using SolroTro.Funks;

namespace Velvario.ProjectMac {
    [Register ("NetworkDiagramZoomDialog")]
    public partial class NetworkDiagramZoomDialog : NSWindowController {
        NetworkDiagram _networkDiagram;
        PanelNetwork _panelNetwork;
        ValdeTra.Mpp.MPPFile _file;
        /// <summary>
        /// Read by the caller after showDialog returns; stays 100 unless the diagram constructor
        /// replaces it.
        /// </summary>
        public int Zoom = 100;
        #region Constructors

        public NetworkDiagramZoomDialog () : base ("NetworkDiagramZoomDialog")
        {
        }

        public NetworkDiagramZoomDialog (NativeHandle handle) : base (handle)
        {
            Initialize ();
        }

        public NetworkDiagramZoomDialog (PanelNetwork panelNetwork, NetworkDiagram networkDiagram, ValdeTra.Mpp.MPPFile file) : base ("NetworkDiagramZoomDialog")
        {
            // The starting zoom comes from the diagram; the panel and diagram are kept only for
            // the entire-project fit on OK.
            this.Zoom = networkDiagram.Zoom;
            this._networkDiagram = networkDiagram;
            this._panelNetwork = panelNetwork;
            this._file = file;
            Initialize ();
        }


        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public NetworkDiagramZoomDialog (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        // Shared initialization code
        void Initialize ()
        {
        }

        #endregion Constructors

        public void showDialog()
        {
            // Blocks until WindowWillClose calls StopModal, after which the window is hidden.
            NSApplication.SharedApplication.RunModalForWindow (this.Window);
            this.Window.OrderOut (this);
        }
        
        [Export ("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal ();
        }

        public override void WindowDidLoad ()
        {
            base.WindowDidLoad ();

            Tracking.Track_DialogOpened (this.GetType ().Name);
        }

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();

            this.SetLanguage ();

            this.SetValues();

            okButton.Activated += (sender, e) => {
                ButtonOkClick(sender,e);
            };

            cancelButton.Activated += (sender, e) => {
                Close ();
            }; 
            
            helpBtn.Activated += (sender, e) => {
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(150));
            }; 
        }

        void SetValues() {
            // The stepper model carries limits of 25 to 400 in steps of 1 and starts at the
            // current zoom.
            numericUpAndDownCustom.mppData = new TextFieldWithStepper.StepperModel () { Min = 25, Max = 400, Increment = 1, Value = this.Zoom, SpaceBeforeSuffix = false };
            numericUpAndDownCustom.mppDataType = ValdeTra.Mpp.MPPFieldType.INT;
            numericUpAndDownCustom.parentFile = this._file;
            numericUpAndDownCustom.SetText (numericUpAndDownCustom.mppData.ToString());
            numericUpAndDownCustom.IsPlaceHolderShown = false;

            radioButton200.State = this.Zoom == 200 ? NSCellStateValue.On : NSCellStateValue.Off;
            radioButton100.State = this.Zoom == 100 ? NSCellStateValue.On : NSCellStateValue.Off;
            radioButton75.State = this.Zoom == 75 ? NSCellStateValue.On : NSCellStateValue.Off;
            radioButton50.State = this.Zoom == 50 ? NSCellStateValue.On : NSCellStateValue.Off;
            radioButtonEntireProject.State = NSCellStateValue.Off;
            // Custom is on exactly when Zoom matches no preset; for example 120 turns Custom on
            // and every preset off, and Entire project always starts off.
            radioButtonCustom.State = this.Zoom != 200 && this.Zoom != 100 && this.Zoom != 75 && this.Zoom != 50 ? NSCellStateValue.On : NSCellStateValue.Off;

            // Called with the custom button so the stepper's enabled state and the label color
            // match the initial selection; the sender is not read.
            this.RadioButtonChanged(radioButtonCustom);
        }

        void ButtonOkClick(object sender, EventArgs e) {
            // Each branch overwrites Zoom, so if several buttons were on, the last one checked
            // would decide the result.
            if (radioButton200.State == NSCellStateValue.On) {
                this.Zoom = 200;
            }
            if (radioButton100.State == NSCellStateValue.On) {
               this.Zoom = 100;
            }
            if (radioButton75.State == NSCellStateValue.On) {
                this.Zoom = 75;
            }
            if (radioButton50.State == NSCellStateValue.On) {
               this.Zoom = 50;
            }
            if (radioButtonEntireProject.State == NSCellStateValue.On) {
                // The diagram size is reset and divided by Zoom/100 to get its size at 100
                // percent; the panel's width and height ratios then give two zooms and the smaller
                // wins. For example an 800x600 panel and a 1200x400 diagram at Zoom 100 give 66.7
                // and 150, so Zoom becomes 66 before clamping to PanelNetwork.ZoomMin and ZoomMax.
                _networkDiagram.SizePixelsReset ();
                float zoomV = 100f * _panelNetwork.ClientSize.Width / (_networkDiagram.SizePixels.Width * 100f / Zoom);
                float zoomH = 100f * _panelNetwork.ClientSize.Height / (_networkDiagram.SizePixels.Height * 100f / Zoom);
                this.Zoom = (int)Math.Min (zoomV, zoomH);
                this.Zoom = Math.Max (this.Zoom, PanelNetwork.ZoomMin);
                this.Zoom = Math.Min (this.Zoom, PanelNetwork.ZoomMax);
            }
            if (radioButtonCustom.State == NSCellStateValue.On) {
                // The stepper text is parsed as a float and truncated, so 150.9 becomes 150; text
                // that is not a number makes Convert.ToSingle throw.
                this.Zoom = (int)Convert.ToSingle(numericUpAndDownCustom.StringValue);
            }

            Close();
        }

        public void SetLanguage()  {
            this.Window.Title = MyDocument.GetRibbonText("kFRMZoom");
            this.radioButtonCustom.Title = MyDocument.GetRibbonText("kFRMZoom_Custom");
            this.radioButtonEntireProject.Title = MyDocument.GetRibbonText("kFRMZoom_Entire");
            this.okButton.Title = MyDocument.GetRibbonText("kOK");
            this.cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            this.helpBtn.Title = MyDocument.GetRibbonText("kHelp");
        }

        [Action ("RadioButtonChanged:")]
        void RadioButtonChanged (NSButton sender) {
            // The stepper is enabled and the percent label black only while Custom is on;
            // otherwise the stepper is disabled and the label gray.
            numericUpAndDownCustom.Enabled = radioButtonCustom.State == NSCellStateValue.On;
            labelPercent.TextColor = radioButtonCustom.State == NSCellStateValue.On ? NSColor.Black : NSColor.LightGray;
        }
    }
}
