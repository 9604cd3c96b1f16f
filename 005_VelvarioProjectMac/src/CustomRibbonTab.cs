/*
 * An NSBox registered under an Objective-C name so nibs can create it; it removes its border when
 * loaded from a nib and holds a reference to a CustomRibbonScrollView, exposed through the public
 * ScrollView property over a private auto-property.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    [Register("CustomRibbonTab")]//objc using your custom NSBox subclass
    public class CustomRibbonTab : NSBox
    {
        public CustomRibbonTab(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public CustomRibbonTab(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public CustomRibbonTab(CGRect frameRect) : base(frameRect)
        {
            Initialize();
        }

        public CustomRibbonTab(): base()
        {
            Initialize();
        }

        public string Title = "";

        void Initialize()
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            this.BorderType = NSBorderType.NoBorder;
        }

        CustomRibbonScrollView _scrollView
        {
            get; set;
        }

        /// <summary>
        /// Nothing in this class sets the value; it stays null until a caller assigns it.
        /// </summary>
        public CustomRibbonScrollView ScrollView
        {
            get
            {
                return _scrollView;
            }
            set
            {
                _scrollView = value;
            }
        }
    }
}
