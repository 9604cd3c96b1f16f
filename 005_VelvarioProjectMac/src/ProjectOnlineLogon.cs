using System;

using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.src.support;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.CustomViews;
using SolroTro.Funks;

namespace Velvario.ProjectMac
{
	[Register ("ProjectOnlineLogon")]
	public class ProjectOnlineLogon : NSWindowController
	{
        /// <summary>
        /// Receives the normalized URL after it has been saved; it is not called on Cancel or when
        /// validation fails.
        /// </summary>
        public Action<string> OkButtonWasPressed;

		public ProjectOnlineLogon (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ProjectOnlineLogon (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public ProjectOnlineLogon () : base ("ProjectOnlineLogon")
		{	
		}

		void Initialize ()
		{
		}

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            Tracking.Track_DialogOpened(GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            SetLanguage();

            // The prefill is the last URL accepted by OkButtonActivated, so the dialog reopens
            // showing the previous server.
            if (NSUserDefaults.StandardUserDefaults["projectOnlineServer"] != null)
            urlTextField.StringValue = (NSUserDefaults.StandardUserDefaults["projectOnlineServer"] as NSString).ToString();
            else
                urlTextField.StringValue = "https://";
            okButton.Activated += OkButtonActivated;
            cancelButton.Activated += (sender, e) => Close();
        
            helpBtn.Activated +=(sender,e) => MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(292));
        }

        void SetLanguage()
        {
            Window.Title = AppDelegate.lang.HPVDictionary["kFRMOProjectOnline"].ToString();
            urlLabel.StringValue = AppDelegate.lang.HPVDictionary["kProjectOnline_Url"].ToString();
            okButton.Title = MyDocument.GetRibbonText("kOK");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            helpBtn.Title = MyDocument.GetRibbonText("kHelp");
        }

	    private void OkButtonActivated(object sender, EventArgs e)
	    {
	        string url = urlTextField.StringValue.TrimEnd('/', ' ');
            if(url == "" || url == "https:")
            {
                ErrorHandler.ShowMessage("The url entered \"" + url + "\" is invalid", NSAlertStyle.Informational);
                return;
            }
            if (!url.StartsWith("http"))
                url = "http://" + url;
            NSUrl nsurl = null;
	        try
	        {
	            nsurl = new NSUrl(url);
	        }
	        catch (Exception)
	        {
	        }
            // A constructor call never yields null, so nsurl stays null only when NSUrl threw for
            // this string.
            if(nsurl == null)
            {
                ErrorHandler.ShowMessage("The url entered \"" + url + "\" is invalid", NSAlertStyle.Informational);
                return;
            }

            NSUserDefaults.StandardUserDefaults["projectOnlineServer"] = new NSString(url);
		    
            // Close triggers WindowWillClose, which stops the modal session started by showDialog,
            // before the callback runs.
            Close();
            OkButtonWasPressed?.Invoke(url);
        }

        public void showDialog()
	    {
            // Blocks until StopModal is called from WindowWillClose; the window is then hidden.
            NSApplication.SharedApplication.RunModalForWindow(Window);
            Window.OrderOut(this);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        [Outlet]
        NSButton cancelButton { get; set; }

        [Outlet]
        NSButton helpBtn { get; set; }

        [Outlet]
        NSButton okButton { get; set; }

        [Outlet]
        NSTextField urlLabel { get; set; }

        [Outlet]
        NSTextField urlTextField { get; set; }

        /// <summary>
        /// Disposes and clears each outlet that is set, so a second call does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (urlLabel != null)
            {
                urlLabel.Dispose();
                urlLabel = null;
            }

            if (urlTextField != null)
            {
                urlTextField.Dispose();
                urlTextField = null;
            }

            if (helpBtn != null)
            {
                helpBtn.Dispose();
                helpBtn = null;
            }
        }
    }

}
