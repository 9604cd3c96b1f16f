/*
 * Runs a modal chart-type picker for a document: once the nib has loaded and connected its
 * outlets, AwakeFromNib loads the four tile images, sets localized texts and wires the handlers. A
 * single click on a tile records its type in ChartType. OK reports that stored type through
 * OkButtonActivated, and a double-click reports the clicked type straight away. ShowDialog checks
 * the document's rights, then blocks in a modal loop. WindowWillClose ends that loop, so every
 * Close call in this class returns control to ShowDialog, which then hides the window.
 */
using System;
using AppKit;
using Foundation;
using ObjCRuntime;
using ValdeTra.src.support.Tracking;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using SolroTro.Funks;
using Velvario.VisualReports;
using System.Collections.Generic;

namespace Velvario.ProjectMac.Dialogs.ChartsTypeDialog
{
    [Register("ChartsTypeDialog")]
    public class ChartsTypeDialog : NSWindowController
    {
        /// <summary>
        /// Written only by SetSelectedType. If no tile was clicked before OK, this holds
        /// default(ChartTypes).
        /// </summary>
        public ChartTypes ChartType { get; private set; }
		/// <summary>
		/// Public delegate field that receives the chosen type after the window has been closed.
		/// Invocation is null-conditional, so leaving it unset just drops the result.
		/// </summary>
		public Action<ChartTypes> OkButtonActivated;
        /// <summary>
        /// Only the MyDocument constructor sets this, and ShowDialog dereferences it. Instances
        /// built by the coder or handle constructors must not call ShowDialog.
        /// </summary>
        private MyDocument _document;
        /// <summary>
        /// The four tile views. It is built in InitializeButtons so that SetSelectedType can reset
        /// their colors.
        /// </summary>
        private List<CustomChartButton> _buttons;

        /// <summary>
        /// Used when the controller is unarchived from a nib or storyboard. It leaves _document
        /// null.
        /// </summary>
        [Export("initWithCoder:")]
        public ChartsTypeDialog(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Wraps an existing native object. It also leaves _document null.
        /// </summary>
        public ChartsTypeDialog(NativeHandle handle) : base(handle)
        {
        }

        /// <summary>
        /// Loads the nib named "ChartsTypeDialog" and keeps the document needed by the rights check
        /// in ShowDialog.
        /// </summary>
        public ChartsTypeDialog(MyDocument doc) : base("ChartsTypeDialog")
        {
            _document = doc;
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            // Reports the dialog opening under the runtime class name, so a subclass would be
            // tracked under its own name.
            Tracking.Track_DialogOpened(GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // Must run before SetActions, because the tile handlers call SetSelectedType, which
            // iterates _buttons.
            InitializeButtons();
            SetLanguage();
            SetActions();
        }

        private void SetSelectedType(ChartTypes type)
        {
            // Returns every tile, the clicked one included, to its default color before the new
            // type is stored.
            _buttons.ForEach(b => { b.SetDefaultColor(); });
            ChartType = type;
        }

        private void InitializeButtons()
        {
            columnImageView.Image = MacUtils.loadImageFromBundle("Images/VisualReports/ChartTypes/bar-chart.png");
            lineImageView.Image = MacUtils.loadImageFromBundle("Images/VisualReports/ChartTypes/line-chart.png");
            pieImageView.Image = MacUtils.loadImageFromBundle("Images/VisualReports/ChartTypes/pie-chart.png");
            barImageView.Image = MacUtils.loadImageFromBundle("Images/VisualReports/ChartTypes/bar-graph.png");
            chartTypeLabel.Editable = false;
            columnLabel.Editable = false;
            lineLabel.Editable = false;
            pieLabel.Editable = false;
            barLabel.Editable = false;
            // Order does not matter here; the list is only iterated to reset colors.
            _buttons = new List<CustomChartButton>() {columnButtonView, lineButtonView, barButtonView, pieButtonView};
        }

        private void SetActions()
        {
            // Cancel closes without invoking OkButtonActivated, so the caller receives no result.
            cancelButton.Activated += (sender, e) =>
            {
                this.Close();
            };
            okButton.Activated += ClickOkButton;
            helpButton.Activated += ClickHelpButton;
            // Single clicks only select a type. Nothing is reported until OK or a double-click.
            columnButtonView.OnMouseUp += () => { SetSelectedType(ChartTypes.Column); };
            lineButtonView.OnMouseUp += () => { SetSelectedType(ChartTypes.Line); };
            barButtonView.OnMouseUp += () => { SetSelectedType(ChartTypes.Bar); };
            pieButtonView.OnMouseUp += () => { SetSelectedType(ChartTypes.Pie); };
            // A double-click bypasses ChartType and reports the clicked tile's type directly. For
            // example, double-clicking the pie tile closes the window and passes ChartTypes.Pie
            // even if column was selected before.
            columnButtonView.OnMouseDoubleClick += () => { ButtonDoubleClick(ChartTypes.Column); };
            lineButtonView.OnMouseDoubleClick += () => { ButtonDoubleClick(ChartTypes.Line); };
            barButtonView.OnMouseDoubleClick += () => { ButtonDoubleClick(ChartTypes.Bar); };
            pieButtonView.OnMouseDoubleClick += () => { ButtonDoubleClick(ChartTypes.Pie); };
        }

        private void SetLanguage()
        {
            Window.Title = MyDocument.GetRibbonText("kDesign_Insert_Chart");
            chartTypeLabel.StringValue = MyDocument.GetRibbonText("Visual_Report_Chart_Type");
            columnLabel.StringValue = MyDocument.GetRibbonText("Visual_Report_Chart_Type_Column");
            lineLabel.StringValue = MyDocument.GetRibbonText("Visual_Report_Chart_Type_Line");
            pieLabel.StringValue = MyDocument.GetRibbonText("Visual_Report_Chart_Type_Pie");
            barLabel.StringValue = MyDocument.GetRibbonText("Visual_Report_Chart_Type_Bar");
            helpButton.Title = MyDocument.GetRibbonText("kHelp");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            okButton.Title = MyDocument.GetRibbonText("kOK");
        }

        private void ClickOkButton(object sender, EventArgs e)
        {
            // Close leads to WindowWillClose and StopModal. AppKit stops the modal loop only after
            // the current event is processed, so the callback below still runs before
            // RunModalForWindow returns.
            this.Close();
            OkButtonActivated?.Invoke(ChartType);
        }

        private void ClickHelpButton(object sender, EventArgs e)
        {
            // Opens the help page that the link builder returns for a fixed id.
            MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(397));
        }

        private void ButtonDoubleClick(ChartTypes type)
        {
            this.Close();
            OkButtonActivated?.Invoke(type);
        }

        public void ShowDialog()
        {
            // Without the visual-reports right, the method returns quietly: no window is shown and
            // no callback fires.
            if (!_document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.visualReports))
            {
                return;
            }

            Window.Center();
            // Blocks here until StopModal is called from WindowWillClose.
            NSApplication.SharedApplication.RunModalForWindow(Window);
            // The modal loop does not hide the window itself, so it is ordered out explicitly.
            Window.OrderOut(this);
        }

        /// <summary>
        /// Exported under the windowWillClose: selector so AppKit can deliver the close callback
        /// here. It ends the modal session started in ShowDialog.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        [Outlet]
        private CustomChartButton barButtonView { get; set; }

        [Outlet]
        private NSImageView barImageView { get; set; }

        [Outlet]
        private NSTextField barLabel { get; set; }

        [Outlet]
        private NSButton cancelButton { get; set; }

        [Outlet]
        private NSTextField chartTypeLabel { get; set; }

        [Outlet]
        private CustomChartButton columnButtonView { get; set; }

        [Outlet]
        private NSImageView columnImageView { get; set; }

        [Outlet]
        private NSTextField columnLabel { get; set; }

        [Outlet]
        private NSButton helpButton { get; set; }

        [Outlet]
        private CustomChartButton lineButtonView { get; set; }

        [Outlet]
        private NSImageView lineImageView { get; set; }

        [Outlet]
        private NSTextField lineLabel { get; set; }

        [Outlet]
        private NSButton okButton { get; set; }

        [Outlet]
        private CustomChartButton pieButtonView { get; set; }

        [Outlet]
        private NSImageView pieImageView { get; set; }

        [Outlet]
        private NSTextField pieLabel { get; set; }

        /// <summary>
        /// Disposes the managed wrapper of each connected outlet and nulls the property. The null
        /// checks make a second call, or a call with unconnected outlets, a no-op.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (barButtonView != null)
            {
                barButtonView.Dispose();
                barButtonView = null;
            }
            if (barImageView != null)
            {
                barImageView.Dispose();
                barImageView = null;
            }
            if (barLabel != null)
            {
                barLabel.Dispose();
                barLabel = null;
            }
            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }
            if (chartTypeLabel != null)
            {
                chartTypeLabel.Dispose();
                chartTypeLabel = null;
            }
            if (columnButtonView != null)
            {
                columnButtonView.Dispose();
                columnButtonView = null;
            }
            if (columnImageView != null)
            {
                columnImageView.Dispose();
                columnImageView = null;
            }
            if (columnLabel != null)
            {
                columnLabel.Dispose();
                columnLabel = null;
            }
            if (helpButton != null)
            {
                helpButton.Dispose();
                helpButton = null;
            }
            if (lineButtonView != null)
            {
                lineButtonView.Dispose();
                lineButtonView = null;
            }
            if (lineImageView != null)
            {
                lineImageView.Dispose();
                lineImageView = null;
            }
            if (lineLabel != null)
            {
                lineLabel.Dispose();
                lineLabel = null;
            }
            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }
            if (pieButtonView != null)
            {
                pieButtonView.Dispose();
                pieButtonView = null;
            }
            if (pieImageView != null)
            {
                pieImageView.Dispose();
                pieImageView = null;
            }
            if (pieLabel != null)
            {
                pieLabel.Dispose();
                pieLabel = null;
            }
        }
    }
}
