/*
 * Shows a modal window that displays a link and lets the user copy it. The link is given to the
 * string constructor and kept in _link. When the nib awakes, SetValuesForLabels localizes the
 * title and labels through Global.lang, loads the desktop icon, puts the link in a label and wires
 * the copy button. Cancel closes the window; windowWillClose then stops the modal loop that
 * showDialog started.
 */
using AppKit;
using Foundation;
using ObjCRuntime;
using ValdeTra.src.support.Tracking;
using CylaNex;

namespace Velvario.ProjectMac
{
    [Register("ShareLinkDialog")]
	public partial class ShareLinkDialog : NSWindowController
	{
        /// <summary>
        /// Only the string constructor sets this field; with the other constructors it stays null,
        /// and the label and copy button then use null.
        /// </summary>
        private string _link;
		#region Constructors
		
		// Called when created programmatically
		public ShareLinkDialog () : base ("ShareLinkDialog")
		{
			
		}

		// Called when created from unmanaged code
		public ShareLinkDialog (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ShareLinkDialog (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

        public ShareLinkDialog(string link) : base("ShareLinkDialog")
        {
            // SetValuesForLabels reads the field when the nib awakes, so it has to be assigned
            // here.
            _link = link;
            Initialize();
        }

		#endregion

		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();

		    Tracking.Track_DialogOpened(this.GetType().Name);
        }

	    void Initialize () {

	    }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            SetValuesForLabels();
            buttonCancel.Activated += (sender, e) =>
            {
                Close();
            };
        }
        private void SetValuesForLabels()
        {
            Window.Title = Global.lang.ValueForKey("kFile_ShareLink");
            // Button and label texts come from the HPVDictionary indexer, while the window title
            // uses ValueForKey.
            buttonCancel.Title = Global.lang.HPVDictionary["kCancel"].ToString();
            desktopIcon.Image = MacUtils.loadImageFromBundle("Images/desktop.png");
            // A colon is appended to the localized caption that precedes the link label.
            labelViewDesktop.StringValue = Global.lang.HPVDictionary["kShareLink_ViewOnDesktop"] + ":";
            labelDesktopLink.StringValue = _link;
            // The handler is attached here rather than in AwakeFromNib, so it exists once the
            // labels are set.
            copyButton.Activated += (sender, args) =>
            {
                var ppp = NSPasteboard.GeneralPasteboard;
                // Clearing the pasteboard first takes ownership of it. The same string is then
                // written under three type names, so a reader that asks for any one of them finds
                // the link.
                ppp.ClearContents();
                ppp.SetStringForType(_link, "text/plain;charset=utf-8");
                ppp.SetStringForType(_link, "STRING");
                ppp.SetStringForType(_link, "public.utf8-plain-text");
            };
        }

	    public void showDialog () {
		    // Blocks until StopModal, which WindowWillClose calls after Close(); OrderOut then
		    // hides the window.
		    NSApplication.SharedApplication.RunModalForWindow (Window);
	        Window.OrderOut(this);
	    }

		[Export ("windowWillClose:")]
        public void WindowWillClose (NSNotification notification) {
            NSApplication.SharedApplication.StopModal ();
        }
    }
}
