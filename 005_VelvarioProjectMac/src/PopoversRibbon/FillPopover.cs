/*
 * Ribbon popover with fill down and fill up buttons for the table. AwakeFromNib gives both buttons
 * the same fill functionality, registers them as ribbon items of the document, and attaches
 * handlers that record the click, close the popover and invoke the document's FillDown or FillUp
 * action when one is set. RefreshButtonStates enables the pair from whether the active screen is
 * editable and updates their locks from the plus subscription.
 */
using ValdeTra.Mpp;
using ValdeTra.src.util;
using ValdeTra.src.support.Tracking;
using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac.PopoversRibbon
{
	[Register("FillPopover")]
	public class FillPopover : NSView
	{
		#region Properties

		[Outlet]
		private MyDocument document { get; set; }

		[Outlet]
		private LockableButton fillDownButton { get; set; }

		[Outlet]
		private LockableButton fillUpButton { get; set; }

		#endregion

		public FillPopover(NativeHandle handle) : base(handle) { Initialize(); }

		[Export("initWithCoder:")]
		public FillPopover(NSCoder coder) : base(coder) { Initialize(); }

		private void Initialize()
		{
		}

		#region Overrides

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			fillDownButton.Image = MacUtils.loadImageFromBundle("Images/FillDown.png");
			fillUpButton.Image = MacUtils.loadImageFromBundle("Images/FillUp.png");
			fillDownButton.Title = MyDocument.GetRibbonItemText("kFill_Down", 15);
			fillUpButton.Title = MyDocument.GetRibbonItemText("kFill_Up", 15);
			// Both buttons carry the same functionality, which is why RefreshButtonStates reads
			// only the fill down button's entry.
			fillDownButton.ToggleableFunc = MppPlusUtils.ToggleableFunctionalities.fill;
			fillUpButton.ToggleableFunc = MppPlusUtils.ToggleableFunctionalities.fill;
			fillDownButton.Activated += delegate
			{
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Table_Fill_Down);
				// The popover closes before the fill runs; when no FillDown action is set, the
				// click does nothing more than this.
				document.FillPopover.Close();
				document.FillDown?.Invoke();
			};
			fillUpButton.Activated += delegate
			{
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Table_Fill_Up);
				document.FillPopover.Close();
				document.FillUp?.Invoke();
			};
			fillUpButton.ParentDocument = document;
			fillUpButton.IsRibbonFunctionality = true;
			fillUpButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.Fill_Up;
			fillDownButton.ParentDocument = document;
			fillDownButton.IsRibbonFunctionality = true;
			fillDownButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.Fill_Down;
		}

		#endregion

		#region Custom Actions

		/// <summary>
		/// Requires mppFile and its ActiveViewData to be loaded. Both buttons'
		/// Enabled state follows whether the active screen is editable.
		/// </summary>
		public void RefreshButtonStates()
		{
			fillDownButton.Enabled = MPPFile.IsScreenEditable(document.mppFile.ActiveViewData.ScreenType, false);
			fillUpButton.Enabled = fillDownButton.Enabled;
			// Only the subscription counts here, without the project plan store case that the
			// backlog popover also accepts.
			bool mppPlus = AppDelegate.Instance.MppPlusSubscriptionValid(false);
			// Both locks follow the fill down button's functionality, since both buttons share it;
			// when it is OnStandardViewer the locks keep their previous value.
			if (MppPlusUtils.mppPlusFunctionalities[fillDownButton.ToggleableFunc] != MppPlusUtils.FunctionalityStatus.OnStandardViewer)
			{
				// Inside this branch a lock shows exactly when there is no valid plus
				// subscription.
				fillDownButton.ShowLock = !mppPlus;
				fillUpButton.ShowLock = !mppPlus;
			}
		}

		#endregion

		/// <summary>
		/// Releases the outlets in the order fill down, document, fill up; each is disposed and
		/// cleared only while still set, so a second call finds them null and does nothing.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (fillDownButton != null)
			{
				fillDownButton.Dispose();
				fillDownButton = null;
			}

			if (document != null)
			{
				document.Dispose();
				document = null;
			}

			if (fillUpButton != null)
			{
				fillUpButton.Dispose();
				fillUpButton = null;
			}
		}
	}
}
