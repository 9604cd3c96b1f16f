/*
 * Sets up the find and replace ribbon popover once its nib outlets are loaded, and keeps the
 * replace button's enabled and lock state current. AwakeFromNib gives both buttons their images,
 * localized titles and ribbon metadata. It wires each click to record the ribbon click, close the
 * popover through the document and then open the matching dialog. RefreshButtonStates, called
 * separately, enables replace only on editable screens and locks it without a valid subscription;
 * the find button is never enabled, disabled or locked here.
 */
using Foundation;
using AppKit;

using ValdeTra.src.support.Tracking;
using ValdeTra.src.util;

using static ValdeTra.Mpp.MPPFile;
using static MppPlusUtils;

namespace Velvario.ProjectMac.PopoversRibbon
{
    [Register("FindReplacePopover")]
    public class FindReplacePopover : NSView
    {
        public FindReplacePopover(ObjCRuntime.NativeHandle handle) : base(handle) => Initialize();

        [Export("initWithCoder:")]
        public FindReplacePopover(NSCoder coder) : base(coder) => Initialize();

        void Initialize()
        {
        }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

            findButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/FindTask.png");
			replaceButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Replace.png");

			findButton.Title = MyDocument.GetRibbonItemText("kTask_Find", 15);
            replaceButton.Title = MyDocument.GetRibbonItemText("kReplace", 15);
			// RefreshButtonStates looks up this functionality key in mppPlusFunctionalities, so it
			// has to be set before any refresh.
			replaceButton.ToggleableFunc = ToggleableFunctionalities.replace;
			findButton.Activated += delegate
			{
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Find_Find);

				document.FindReplacePopover.Close();
				document.ShowFindDialog();
			};

			replaceButton.Activated += delegate
			{
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Find_Replace);

				document.FindReplacePopover.Close();
				document.ShowReplaceDialog();
			};
            if (findButton != null)
            {
                findButton.ParentDocument = document;
                findButton.IsRibbonFunctionality = true;
                findButton.ButtonTypeProperty = ValdeTra.src.util.RibbonButtonItemsManager.RibbonButtonItemType.Ribbon_Find_Find;
            }

            replaceButton.ParentDocument = document;
            replaceButton.IsRibbonFunctionality = true;
            replaceButton.ButtonTypeProperty = ValdeTra.src.util.RibbonButtonItemsManager.RibbonButtonItemType.Ribbon_Find_Replace;
		}

		public void RefreshButtonStates()
        {
            // Replace is enabled only when the active view's screen type counts as editable,
            // whatever the subscription state.
            replaceButton.Enabled = IsScreenEditable(document.mppFile.ActiveViewData.ScreenType);
			bool subscValid = AppDelegate.Instance.MppPlusSubscriptionValid(false);
			// The lock only applies to functionalities not OnStandardViewer, so such a one keeps whatever
			// lock state it already had.
			if (mppPlusFunctionalities[replaceButton.ToggleableFunc] != FunctionalityStatus.OnStandardViewer)
				replaceButton.ShowLock = !subscValid;
		}

        [Outlet]
        MyDocument document { get; set; }

		[Outlet]
		LockableButton findButton { get; set; }

		[Outlet]
		LockableButton replaceButton { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (document != null)
			{
				document.Dispose();
				document = null;
			}

			if (findButton != null)
			{
				findButton.Dispose();
				findButton = null;
			}

			if (replaceButton != null)
			{
				replaceButton.Dispose();
				replaceButton = null;
			}
		}
    }
}
