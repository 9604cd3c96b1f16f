/*
 * This dialog edits a report visual element's border color, border style and border thickness,
 * plus header visibility and header background color for table elements. The document/element
 * constructor stores both objects. WindowDidLoad then localizes the labels, configures the stepper
 * and style combo box, wires the buttons and copies the element's current values into the
 * controls. ShowDialog runs the window modally until a close stops the session. On OK the controls
 * are read back into the same element instance, each change is tracked, and ApplyCustomization
 * fires if anything was written. Colors move between the element and the controls as CSS strings
 * such as rgb(r, g, b).
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using AppKit;
using Foundation;
using AlveTra;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using ValdeTra.src.support.VisualReports;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using System.Text.RegularExpressions;
using SolroTro.Funks;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// The registered name is how the Objective-C runtime and the nib refer to this controller
    /// class.
    /// </summary>
    [Register("CustomizationDialog")]
    public class CustomizationDialog : AppKit.NSWindowController
    {
        /// <summary>
        /// Edits are written straight into this object, so the instance the caller passed in is
        /// changed even if no callback is attached.
        /// </summary>
        private ReportVisualElement _visualElement;
        /// <summary>
        /// Called once after OK, and only when at least one property was written; it receives the
        /// same object held in _visualElement.
        /// </summary>
        public Action<ReportVisualElement> ApplyCustomization;
        /// <summary>
        /// Supplies mppFile to the thickness stepper in SetUpStepper.
        /// </summary>
        private MyDocument _document;

        /// <summary>
        /// This runtime constructor and the handle constructor below leave _document and
        /// _visualElement unset, while WindowDidLoad reads both; opening the window therefore needs
        /// the document/element constructor.
        /// </summary>
        [Export("initWithCoder:")]
        public CustomizationDialog(NSCoder coder) : base(coder)
        {
        }

        public CustomizationDialog(ObjCRuntime.NativeHandle handle) : base(handle)
        {
        }

        /// <summary>
        /// Loads the nib named CustomizationDialog and keeps the inputs for WindowDidLoad.
        /// </summary>
        public CustomizationDialog(MyDocument document, ReportVisualElement visualElement) : base("CustomizationDialog")
        {
            _document = document;
            _visualElement = visualElement;
        }

        /// <summary>
        /// Order matters. The stepper and combo box must be set up before the element's values are
        /// loaded, because loading reads borderStyleComboBox.items.Count and sets the stepper text.
        /// </summary>
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            Tracking.Track_DialogOpened(GetType().Name);

            SetLanguage();
            SetUpStepper();
            SetUpBorderStyleComboBox();
            SetUpEvents();
            SetComponentsUsingVisualElementCustomizationModel(_visualElement);
        }

        /// <summary>
        /// Label texts come from ribbon item keys, with a trailing colon for field labels; button
        /// captions come from the language dictionary and pass through MPPUtility.RemoveAmp.
        /// </summary>
        public void SetLanguage()
        {
            this.Window.Title = MyDocument.GetRibbonItemText("Customization_Dialog");
            borderBox.Title = MyDocument.GetRibbonItemText("Customization_Border");
            borderStyleLabel.StringValue = MyDocument.GetRibbonItemText("Customization_Style") + ":";
            borderlColorLabel.StringValue = MyDocument.GetRibbonItemText("Customization_Color") + ":";
            borderThicknessLabel.StringValue = MyDocument.GetRibbonItemText("kFRMInsertColumn_Width") + ":";
            tableHeaderBox.Title = MyDocument.GetRibbonItemText("kFRMPageSetup_Header");
            showHeaderCheckBox.Cell.StringValue = MyDocument.GetRibbonItemText("Customization_ShowHeader");           
            tableHeaderColorLabel.StringValue = MyDocument.GetRibbonItemText("Customization_Background") + ":";

            okButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary["kOK"].ToString());
            cancelButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary["kCancel"].ToString());
            helpBtn.Title = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary["kHelp"].ToString());
        }

        /// <summary>
        /// The list position of each style is later used directly as the
        /// ReportVisualElementBorderTypes integer when loading and saving, so the order of
        /// GetBorderStyles must match the enum numbering.
        /// </summary>
        private void SetUpBorderStyleComboBox()
        {
            var borderStyles = new List<string>();
            foreach (var borderStyle in VisualElementHelper.GetBorderStyles(Global.lang))
            {
                borderStyles.Add(borderStyle.Value);
            }
            borderStyleComboBox.items = borderStyles;
        }

        private void SetComponentsUsingVisualElementCustomizationModel(ReportVisualElement visualElement)
        {
            // A null stored border color is shown as black; other strings go through
            // ConvertToColor, which has its own black fallback.
            borderColorPicker.Color = ConvertToColor(visualElement.BorderColor == null ? "rgb(0, 0, 0)" : visualElement.BorderColor);
            tableHeaderBox.Hidden = visualElement.Type != ReportVisualElementTypes.Table;
            if (visualElement.Type == ReportVisualElementTypes.Table)
            {
                // A Table type is assumed to be a TableVisualElement instance.
                var tableVisualElement = visualElement as TableVisualElement;
                showHeaderCheckBox.State = tableVisualElement.ShowHeader ? NSCellStateValue.On : NSCellStateValue.Off;
                // Passing false makes ConvertToColor fall back to white rather than black for an
                // unreadable header color.
                tableHeaderColorPicker.Color = ConvertToColor(tableVisualElement.HeaderBackgroundColor == null ? "rgb(255, 255, 255)" : tableVisualElement.HeaderBackgroundColor, false);
                tableHeaderBox.Hidden = false;
            }
            else
            {
                tableHeaderBox.Hidden = true;
            }
            // A stored style beyond the list selects the first item; with five items, style 7
            // shows index 0.
            var index = (int)visualElement.BorderStyle >= borderStyleComboBox.items.Count ? 0 : (int)visualElement.BorderStyle;
            borderStyleComboBox.SelectItem(index);
            // A zero or negative stored thickness is shown as 1, matching the stepper minimum.
            borderWidthStepper.SetText((visualElement.BorderThickness > 0 ? visualElement.BorderThickness : 1).ToString());
        }

        private void SetUpEvents()
        {
            // Cancel only closes the window; nothing is written and ApplyCustomization is not
            // called.
            cancelButton.Activated += (sender, e) => Close();
            helpBtn.Activated += HelpButtonClick;
            okButton.Activated += OkButtonClick;
        }

        private void SetUpStepper()
        {
            // The 1 to 10 range matches the clamp applied when the value is saved.
            borderWidthStepper.mppData = new TextFieldWithStepper.StepperModel()
            {
                Min = 1,
                Max = 10,
                Increment = 1,
                Value = 1,
                SpaceBeforeSuffix = false
            };
            borderWidthStepper.mppDataType = MPPFieldType.INT;
            // Requires _document to be set, which only the document/element constructor does.
            borderWidthStepper.parentFile = _document.mppFile;
            borderWidthStepper.IsPlaceHolderShown = false;
        }

        private void HelpButtonClick(object sender, EventArgs e)
        {
            // Opens the external help page for the dashboard widget customization tag.
            MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(Context_Sensitive_Help_Tags.CustomizeDashboardWidget));
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            // The window closes first, which also closes the shared color panel; the control
            // values are read afterwards.
            Close();
            RaiseChangeEventIfNeed();
        }

        /// <summary>
        /// Each property is compared with the control value, then written and tracked when it
        /// differs. The callback is deferred until all properties are processed, so it fires at
        /// most once.
        /// </summary>
        private void RaiseChangeEventIfNeed()
        {
            var valueChanged = false;
            try
            {
                var newBorderColor = ConvertToCssColor(borderColorPicker.Color);
                // A null stored color always counts as a change, so the first OK on an element
                // with no border color stores one.
                if (_visualElement.BorderColor == null || !_visualElement.BorderColor.Equals(newBorderColor))
                {
                    valueChanged = true;
                    _visualElement.BorderColor = newBorderColor;
                    Tracking.Track_VisualReports(Tracking.VisulReports.CustomizeColor);
                }

                // No selection (-1) maps to Solid; any other index is cast directly to the enum.
                var newReportVisualElementBorderTypes = borderStyleComboBox.SelectedIndex == -1 ? ReportVisualElementBorderTypes.Solid : (ReportVisualElementBorderTypes)(int)borderStyleComboBox.SelectedIndex;
                if (_visualElement.BorderStyle != newReportVisualElementBorderTypes)
                {
                    valueChanged = true;
                    _visualElement.BorderStyle = newReportVisualElementBorderTypes;
                    Tracking.Track_VisualReports(Tracking.VisulReports.CustomizeStyle);
                }

                int thickness;
                // Unlike the other properties, no comparison is made here, so any parseable entry
                // sets valueChanged and records a tracking event.
                if (int.TryParse(borderWidthStepper.StringValue + "" , out thickness))
                {
                    // Clamped to the stepper range: 25 becomes 10 and 0 becomes 1.
                    var thicknessFixed = thickness > 10 ? 10 : (thickness < 1 ? 1 : thickness);
                    valueChanged = true;
                    _visualElement.BorderThickness = thicknessFixed;
                    Tracking.Track_VisualReports(Tracking.VisulReports.CustomizeThickness);
                }

                if (_visualElement.Type == ReportVisualElementTypes.Table)
                {
                    var tableVisualElement = _visualElement as TableVisualElement;
                    var showHeader = showHeaderCheckBox.State == NSCellStateValue.On;
                    if (tableVisualElement.ShowHeader != showHeader)
                    {
                        valueChanged = true;
                        tableVisualElement.ShowHeader = showHeader;
                        Tracking.Track_VisualReports(Tracking.VisulReports.CustomizeHeader);
                    }

                    var backgroundColor = ConvertToCssColor(tableHeaderColorPicker.Color);
                    if (tableVisualElement.HeaderBackgroundColor == null || !tableVisualElement.HeaderBackgroundColor.Equals(backgroundColor))
                    {
                        valueChanged = true;
                        tableVisualElement.HeaderBackgroundColor = backgroundColor;
                        Tracking.Track_VisualReports(Tracking.VisulReports.CustomizeBackground);
                    }

                    // tableVisualElement is the same object as _visualElement, only typed as the
                    // table subclass.
                    if (valueChanged) ApplyCustomization?.Invoke(tableVisualElement);
                }
                else
                {
                    if (valueChanged) ApplyCustomization?.Invoke(_visualElement);
                }
            }
            catch (Exception)
            {
                // Properties written before the exception stay written, and they are still
                // reported through the callback.
                if (valueChanged) ApplyCustomization?.Invoke(_visualElement);
            }
        }

        /// <summary>
        /// The shared color panel may be open from either color well, so it is closed together with
        /// this window.
        /// </summary>
        public override void Close()
        {
            NSColorPanel.SharedColorPanel?.Close();
            base.Close();
        }

        /// <summary>
        /// Each component is scaled to 0 to 255 and truncated, so 0.5 becomes 127; alpha is read
        /// but not included in the string.
        /// </summary>
        public string ConvertToCssColor(NSColor color)
        {
            NFloat red, green, blue, alpha;
            color.GetRgba(out red, out green, out blue, out alpha);
            int r = (int)(red * 255);
            int g = (int)(green * 255);
            int b = (int)(blue * 255);
            return $"rgb({r}, {g}, {b})";
        }

        /// <summary>
        /// Accepts #rrggbb, or any string containing at least three digit runs, whose first three
        /// are taken as red, green and blue. For example, "#FF8000" gives 255, 128, 0, and "rgba(1,
        /// 2, 3, 0.5)" gives 1, 2, 3 with alpha forced to 1. Short hex such as "#fff" throws in
        /// Substring and reaches the fallback, as do inputs with fewer than three numbers.
        /// </summary>
        public NSColor ConvertToColor(string cssColor, bool forBorder = true)
        {
            if (string.IsNullOrEmpty(cssColor)) return forBorder ? NSColor.Black : NSColor.White;
            try
            {
                if (cssColor[0] == '#')
                {
                    cssColor = cssColor.Substring(1);
                    return NSColor.FromRgba(Convert.ToInt32(cssColor.Substring(0, 2), 16) / 255.0f,
                                            Convert.ToInt32(cssColor.Substring(2, 2), 16) / 255.0f,
                                            Convert.ToInt32(cssColor.Substring(4, 2), 16) / 255.0f,
                                            1.0f);
                }

                var matches = Regex.Matches(cssColor, @"\d+");
                if (matches.Count > 2)
                {
                    var r = int.Parse(matches[0].Value);
                    var g = int.Parse(matches[1].Value);
                    var b = int.Parse(matches[2].Value);
                    return NSColor.FromRgba(r / 255.0f, g / 255.0f, b / 255.0f, 1f);
                }
            }
            catch {}
            return forBorder ? NSColor.Black : NSColor.White;
        }

        /// <summary>
        /// RunModalForWindow blocks until StopModal is called from WindowWillClose; the window is
        /// then removed from the screen.
        /// </summary>
        public void ShowDialog()
        {
            Window.Center();
            NSApplication.SharedApplication.RunModalForWindow(this.Window);
            Window.OrderOut(this);
        }

        /// <summary>
        /// Ends the modal session started by ShowDialog whenever this window closes, whether
        /// through OK, Cancel or the title bar.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification n)
        {
            NSColorPanel.SharedColorPanel?.Close();
            NSApplication.SharedApplication.StopModal();
        }

        /// <summary>
        /// Outlets are connected from the nib and are available only after the window has loaded.
        /// </summary>
        [Outlet]
        private NSBox borderBox { get; set; }

        [Outlet]
        private NSColorWell borderColorPicker { get; set; }

        [Outlet]
        private NSTextField borderlColorLabel { get; set; }

        [Outlet]
        private StrictComboBox borderStyleComboBox { get; set; }

        [Outlet]
        private NSTextField borderStyleLabel { get; set; }

        [Outlet]
        private NSTextField borderThicknessLabel { get; set; }

        [Outlet]
        private MPPFieldEditor borderWidthStepper { get; set; }

        [Outlet]
        private NSButton cancelButton { get; set; }

        [Outlet]
        private NSButton helpBtn { get; set; }

        [Outlet]
        private NSButton okButton { get; set; }

        [Outlet]
        private NSButton showHeaderCheckBox { get; set; }

        [Outlet]
        private NSBox tableHeaderBox { get; set; }

        [Outlet]
        private NSTextField tableHeaderColorLabel { get; set; }

        [Outlet]
        private NSColorWell tableHeaderColorPicker { get; set; }

        /// <summary>
        /// Each outlet is disposed and cleared; the null checks let this run safely when outlets
        /// were never connected or were already released.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (borderBox != null)
            {
                borderBox.Dispose();
                borderBox = null;
            }

            if (borderColorPicker != null)
            {
                borderColorPicker.Dispose();
                borderColorPicker = null;
            }

            if (borderlColorLabel != null)
            {
                borderlColorLabel.Dispose();
                borderlColorLabel = null;
            }

            if (borderStyleComboBox != null)
            {
                borderStyleComboBox.Dispose();
                borderStyleComboBox = null;
            }

            if (borderStyleLabel != null)
            {
                borderStyleLabel.Dispose();
                borderStyleLabel = null;
            }

            if (borderThicknessLabel != null)
            {
                borderThicknessLabel.Dispose();
                borderThicknessLabel = null;
            }

            if (borderWidthStepper != null)
            {
                borderWidthStepper.Dispose();
                borderWidthStepper = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (helpBtn != null)
            {
                helpBtn.Dispose();
                helpBtn = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (showHeaderCheckBox != null)
            {
                showHeaderCheckBox.Dispose();
                showHeaderCheckBox = null;
            }

            if (tableHeaderBox != null)
            {
                tableHeaderBox.Dispose();
                tableHeaderBox = null;
            }

            if (tableHeaderColorLabel != null)
            {
                tableHeaderColorLabel.Dispose();
                tableHeaderColorLabel = null;
            }

            if (tableHeaderColorPicker != null)
            {
                tableHeaderColorPicker.Dispose();
                tableHeaderColorPicker = null;
            }
        }
    }
}
