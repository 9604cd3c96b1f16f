/*
 * Window controller that hosts a ProjectsExplorerControlController for browsing a cloud storage.
 * It passes that controller the document, storage type, consumer, optional file extension, and the
 * save and dashboard modes given to the constructor. The inner controller is built in
 * AwakeFromNib, attached to pecPanel and given a back-reference to this dialog, and on its first
 * content load it enters OpeningFolderId if one was set. A background task fetches the user's
 * display name and writes it to the inner controller's label on the main thread. showDialog runs
 * the window modally until WindowWillClose stops it.
 */
using System;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using ValdeTra.src.support;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.CustomViews.ProjectsExplorer;
using PrinoZa;
using AlveTra;

namespace Velvario.ProjectMac
{
    [Register ("ProjectsExplorerDialog")]
    public class ProjectsExplorerDialog : NSWindowController
    {
        /// <summary>
        /// Must be set before the explorer's first content load; later changes are not acted on.
        /// </summary>
        public string OpeningFolderId;
        internal string PreferredName = Global.lang?.ValueForKey("kProjectsExplorer_ProjectNameMPP") ?? "Project Name.mpp";
        private readonly CloudUtils.CloudStorage _cloudType;
        private readonly CloudStorageConsumer _consumer;
        private readonly CloudUtils.FileExtensions? _ext;
        private string _username;
        private ProjectsExplorerControlController pecController;

        /// <summary>
        /// Empty until AwakeFromNib has created the inner controller; after that it reflects that
        /// controller's current folder.
        /// </summary>
        public string FolderName
        {
            get { return pecController != null ? pecController.FolderName : string.Empty; }
        }

        private readonly bool _saveMode;

        private readonly bool
            _dashboardSubprojectMode;
        
        private readonly bool _dashboardConfigMode;
        internal CloudItem SelectedFile;
        internal string SaveFolderId;
        internal string SaveFileName;
        public bool signedOut = false;
        public bool shouldTryToSave = false;
        MyDocument _document;

        /// <summary>
        /// Only stores the options; they reach the inner controller when the nib loads and
        /// AwakeFromNib runs.
        /// </summary>
        public ProjectsExplorerDialog(MyDocument document, CloudUtils.CloudStorage cloudType, CloudStorageConsumer consumer, CloudUtils.FileExtensions? ext = null,
            bool saveMode = false, bool dashboardConfigMode = false, bool dashboardSubprojectMode = false) : base ("ProjectsExplorerDialog")
        {
            _document = document;
            _cloudType = cloudType;
            _consumer = consumer;
            _saveMode = saveMode;
            _dashboardConfigMode = dashboardConfigMode;
            _dashboardSubprojectMode = dashboardSubprojectMode;
            _ext = ext;
        }

        public ProjectsExplorerDialog (NativeHandle handle) : base (handle)
        {
            Initialize ();
        }

        [Export ("initWithCoder:")]
        public ProjectsExplorerDialog (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        void Initialize ()
        {
        }

        public void showDialog()
        {
            NSApplication.SharedApplication.RunModalForWindow(Window);
            Window.OrderOut(this);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            Tracking.Track_DialogOpened(GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            Window.Center();
            pecController = new ProjectsExplorerControlController(_cloudType, _consumer, _document, _ext, _saveMode, _dashboardConfigMode, _dashboardSubprojectMode);
            pecController._peDialog = this;
            pecPanel.AddSubview(pecController.View);
            pecController.ContentLoaded += (s, e) =>
            {
                // IsFirstTime limits this to the initial load, so later navigation is not forced
                // back to the opening folder.
                if (e.IsFirstTime && !String.IsNullOrEmpty(OpeningFolderId))
                {
                    pecController.EnterFolder(OpeningFolderId);
                }
            };
            // GetUser runs off the main thread so the window can appear before the name is known.
            // The label is written through BeginInvokeOnMainThread because AppKit views are
            // updated on the main thread.
            Task.Run((() =>
            {
                var user = _consumer.GetUser();
                // Uses Name and falls back to email; a null user leaves _username null, which
                // becomes "" below.
                _username = user?.Name ?? user?.email;
                // For a Drive365Consumer whose subscription reports membership in an organization,
                // the organization name replaces the user name.
                if ((_consumer is Drive365Consumer) && UPSHelper.Instance.SubscriptionResponse != null &&
                    UPSHelper.Instance.SubscriptionResponse.IsInAnOrganization)
                {
                    _username = UPSHelper.Instance.SubscriptionResponse.OrganizationName;
                }
                _username = !string.IsNullOrEmpty(_username) ? _username : "";
                BeginInvokeOnMainThread((() =>
                {
                    pecController.userNameLabel.StringValue = _username;
                }));
            }));
        }

        [Outlet]
        NSView pecPanel { get; set; }

        [Outlet]
        NSButton signOutBtn { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (signOutBtn != null)
            {
                signOutBtn.Dispose();
                signOutBtn = null;
            }

            if (pecPanel != null)
            {
                pecPanel.Dispose();
                pecPanel = null;
            }
        }
    }
}
