/*
 * Draws a small themed header control with an icon and a label; the label, a ClickableTextField,
 * records a tracking event and asks the document to show its Erix view when pressed. Initialize
 * must be called after construction, since no constructor builds subviews or stores a document.
 * Mouse presses on the control itself and on its label both set the document's
 * AppHeaderDoubleClick flag.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac
{
    [Foundation.Register("ChatWithErixButtonView")]
	public class ChatWithErixButtonView : NSView
	{
		private NSImageView _imageView;
		private ClickableTextField _textField;
		private MyDocument _document;

		[Export("initWithCoder:")]
		public ChatWithErixButtonView(Foundation.NSCoder coder) : base(coder)
		{
		}

		public ChatWithErixButtonView(ObjCRuntime.NativeHandle handle) : base(handle)
		{
		}

		public ChatWithErixButtonView(CGRect frame) : base(frame)
		{
		}

		/// <summary>
		/// Builds the subviews and keeps the document both for the label's click handler and for
		/// the double-click flag in MouseDown.
		/// </summary>
		public void Initialize(MyDocument document)
		{
			_document = document;

			_imageView = new NSImageView
			{
				Image = new NSImage(
					MacUtils.loadImageFromBundle("Images/Erix.png").CGImage,
					new CGSize(19, 19)),
				Frame = new CGRect(10, 5, 19, 19)
			};

			_textField = new ClickableTextField
			{
				StringValue = MyDocument.GetRibbonButtonTitle("Help_Chat_With_Erix"),
				ToolTip = MyDocument.GetRibbonButtonTitle("Help_Chat_With_Erix"),
				Frame = new CGRect(35, 2, 90, 20),
				Editable = false,
				Bordered = false,
				Alignment = NSTextAlignment.Left
			};
            _textField.Initialize(document);
            _textField.Font = NSFont.SystemFontOfSize(12);
			_textField.TextColor = NSColor.White;
            _textField.WantsLayer = true;
			_textField.BackgroundColor = AppDelegate.themeColor;
            // Set after the label's Initialize; the handler captures the document passed in here.
            _textField.OnMouseDown = () =>
            {
				Tracking.TrackEvent(Tracking.TrackedEvents.chat_with_erix_clicked);
                document.ShowErixView();
            };


            WantsLayer = true;
			if (Layer != null)
			{
				Layer.BackgroundColor = AppDelegate.themeColor.CGColor;
			}

			AddSubview(_imageView);
			AddSubview(_textField);
		}

		/// <summary>
		/// A null document is ignored. ClickCount 2 sets the flag to true, and any other count,
		/// such as 1 or 3, sets it to false.
		/// </summary>
		public static void SetDocumentAppHeaderDoubleClickBasedOnMouseDownEvent(NSEvent theEvent, MyDocument doc)
		{
            if (doc != null)
            {
                if (theEvent.ClickCount == 2)
                {
                    doc.AppHeaderDoubleClick = true;
				}
				else
				{
					doc.AppHeaderDoubleClick = false;
                }
            }
        }

        /// <summary>
        /// Does not call base, so presses stop here once the flag is recorded.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
		{
            SetDocumentAppHeaderDoubleClickBasedOnMouseDownEvent(theEvent, _document);
		}
	}
}
