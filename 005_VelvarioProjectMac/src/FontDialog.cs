/*
 * Hosts a FontAndColorPickerController's view inside a modal dialog for editing a TextStyleEx.
 * Callers set TextStyle, ShouldDisableColorControls and OkButtonWasPressed, then call showDialog.
 * AwakeFromNib embeds the picker, loads the style into it and wires the buttons. OK hands the
 * picker's current style to OkButtonWasPressed without closing the window; Cancel closes it, which
 * also closes the shared color panel, and WindowWillClose ends the modal loop.
 */
using System;
using AppKit;
using Foundation;
using ObjCRuntime;
using Velvario.GlobalTemplate.Standard;
using ValdeTra.Mpp;
using static MppPlusUtils;
using ValdeTra.src.support.Tracking;
using SolroTro.Funks;

namespace Velvario.ProjectMac
{
    [Register("FontDialog")]
    public class FontDialog : NSWindowController
    {

        /// <summary>
        /// Assigned only by the first constructor; showDialog uses it for the rights check.
        /// </summary>
        private MyDocument document;
        private TextStyleEx _textStyle;
        private FontAndColorPickerController controller;

        /// <summary>
        /// Invoked without a null check when OK is pressed, so it must be assigned before the
        /// dialog is shown.
        /// </summary>
        public Action<TextStyleEx> OkButtonWasPressed;

        public FontDialog(MyDocument document) : base("FontDialog")
        {
            this.document = document;
            Initialize();
        }

        public FontDialog() : base("FontDialog")
        {
            Initialize();
        }

        // Called when created from unmanaged code
        public FontDialog(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public FontDialog(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {

        }

        /// <summary>
        /// Read once in AwakeFromNib, so it takes effect only if set before the window loads.
        /// </summary>
        public bool ShouldDisableColorControls
        {
            get;
            set;
        }

        public TextStyleEx TextStyle
        {
            get
            {
                return _textStyle;
            }
            // Once the picker exists, a new style is pushed into it at once; before that,
            // AwakeFromNib applies the stored value.
            set
            {
                _textStyle = value;
                if (controller != null)
                {
                    controller.View.SetDialogTextStyle(_textStyle);
                }
            }
        }
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            Tracking.Track_DialogOpened(this.GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            SetLanguage();

            controller = new FontAndColorPickerController();
            // Sizes the picker to fill the placeholder view, with its origin at the placeholder's
            // corner.
            controller.View.Frame = new CoreGraphics.CGRect(0, 0, fontAndColorView.Frame.Width, fontAndColorView.Frame.Height);
            fontAndColorView.AddSubview(controller.View);

            this.okButton.Activated += (sender, e) =>
            {
                OkButtonWasPressed(controller.View.GetTextStyleFromDialog());
            };

            this.cancelButton.Activated += (sender, e) =>
            {
                this.Close();
            };

            this.helpBtn.Activated += (sender, e) =>
            {
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(102));
            };

            controller.View.SetDialogTextStyle(TextStyle);
            if (ShouldDisableColorControls)
            {
                controller.View.DisableColorControls();
            }


        }

        private void SetLanguage()
        {

            okButton.Title = MyDocument.GetRibbonText("kOK");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            helpBtn.Title = MyDocument.GetRibbonText("kHelp");

        }
        public override void Close()
        {

            // Closes the shared color panel together with the dialog so that it does not stay open
            // on its own.
            NSColorPanel.SharedColorPanel?.Close();

            base.Close();
        }


        /// <summary>
        /// Returns without showing anything if the document denies the font window function;
        /// otherwise runs modally until StopModal is called, then hides the window.
        /// </summary>
        public void showDialog()
        {
            if (!document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.fontWindow))
            {
                return;
            }
            NSApplication.SharedApplication.RunModalForWindow(this.Window);
			this.Window.OrderOut(this);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {

            NSApplication.SharedApplication.StopModal();
        }

        [Outlet]
        private NSButton cancelButton { get; set; }

        [Outlet]
        private NSView fontAndColorView { get; set; }

        [Outlet]
        private NSButton helpBtn { get; set; }

        [Outlet]
        private NSButton okButton { get; set; }

        private void ReleaseDesignerOutlets()
        {
            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (fontAndColorView != null)
            {
                fontAndColorView.Dispose();
                fontAndColorView = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (helpBtn != null)
            {
                helpBtn.Dispose();
                helpBtn = null;
            }
        }
    }
}
