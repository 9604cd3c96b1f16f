/*
 * Ribbon popover with Zoom In, Zoom Out and Zoom buttons whose actions depend on the document's
 * current screen. On the timeline screen each button records a timeline event and calls the
 * timeline controller's Zoom with In, Out or ToScreen. On a screen implementing INewScreen it
 * calls ZoomIn, ZoomOut or ShowZoom on that screen's control, skipping the call when the control
 * is null. On any other screen a click does nothing except the ribbon click tracking of the in and
 * out buttons. AwakeFromNib also binds each button to the document and its ribbon item type, and
 * SetTitleZoomToScreen relabels the Zoom button.
 */
using Foundation;
using AppKit;
using ValdeTra.src.util;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;
using Velvario.Views.Timeline.src.Data;

namespace Velvario.ProjectMac.PopoversRibbon
{
	[Register ("ZoomPopover")]
	public class ZoomPopover : NSView
	{
		public ZoomPopover (ObjCRuntime.NativeHandle handle) : base (handle)
		{
			this.Initialize ();
		}

		[Export ("initWithCoder:")]
		public ZoomPopover (NSCoder coder) : base (coder)
		{
			this.Initialize ();
		}

		void Initialize ()
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			zoomInButton.Title = MyDocument.GetRibbonItemText("kToolbar_ZoomIn", 15);
			zoomInButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/ZoomIn.png");
			// The ribbon click is tracked before the screen check, so it is recorded even when no
			// screen handles the zoom.
			zoomInButton.Activated += (sender, e) =>
			{
				Tracking.Track_ClickFromRibbon (Tracking.RibbonButtons.MPP_Ribbon_ViewTab_ZoomIn);
				if (document.IsCurrentTimelineScreen ()) {
					HTrack.TrackEvent(HTrack.Events.HPM_TM_Zoom_In);
					document.TimelineScreen.Controller.Zoom(TimelineDataExtractor.ZoomType.In);
				} else if (document.CurrentScreen is INewScreen)
					(document.CurrentScreen as INewScreen).GetScreenControl ()?.ZoomIn ();
			};
			zoomOutButton.Title = MyDocument.GetRibbonItemText("kToolbar_ZoomOut", 15);
			zoomOutButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/ZoomOut.png");
			zoomOutButton.Activated += (sender, e) =>
			{
				Tracking.Track_ClickFromRibbon (Tracking.RibbonButtons.MPP_Ribbon_ViewTab_ZoomOut);
				if (document.IsCurrentTimelineScreen ()) {
					HTrack.TrackEvent(HTrack.Events.HPM_TM_Zoom_Out);
					document.TimelineScreen.Controller.Zoom(TimelineDataExtractor.ZoomType.Out);
				} else if (document.CurrentScreen is INewScreen)
					(document.CurrentScreen as INewScreen).GetScreenControl ()?.ZoomOut ();
			};
			zoomButton.Title = MyDocument.GetRibbonItemText("kFRMZoom", 15);
			zoomButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Zoom.png");
			// Unlike the in and out buttons, this handler records no ribbon click; only its
			// timeline branch tracks an event.
			zoomButton.Activated += (sender, e) =>
			{
				if (document.IsCurrentTimelineScreen ()) {
					HTrack.TrackEvent(HTrack.Events.HPM_TM_Zoom_To_Screen);
					document.TimelineScreen.Controller.Zoom(TimelineDataExtractor.ZoomType.ToScreen);
				} else if (document.CurrentScreen is INewScreen)
					(document.CurrentScreen as INewScreen).GetScreenControl ()?.ShowZoom ();
			};
			// Gives each button its document, marks it as a ribbon item and assigns its ribbon
			// item type. The null checks skip any button the nib did not connect.
			var currentZoom = zoomButton;
			if (currentZoom != null) {
				currentZoom.ParentDocument = document;
				currentZoom.IsRibbonFunctionality = true;
				currentZoom.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.MPP_View_Zoom;
			}
			var currentZoomIn = zoomInButton;
			if (currentZoomIn != null) {
				currentZoomIn.ParentDocument = document;
				currentZoomIn.IsRibbonFunctionality = true;
				currentZoomIn.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.MPP_View_ZoomIn;
			}
			var currentZoomOut = zoomOutButton;
			if (currentZoomOut != null) {
				currentZoomOut.ParentDocument = document;
				currentZoomOut.IsRibbonFunctionality = true;
				currentZoomOut.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.MPP_View_ZoomOut;
			}
		}

		/// <summary>
		/// AwakeFromNib always sets the general zoom text, and the title follows the current screen
		/// only when this method is called. It shows the zoom-to-screen text on the timeline and
		/// the general zoom text on any other screen.
		/// </summary>
		public void SetTitleZoomToScreen() {
			zoomButton.Title = MyDocument.GetRibbonItemText (document.IsCurrentTimelineScreen () ? "kTimeline_Ribbon_Zoom_To_Screen" : "kFRMZoom", 15);
		}

		[Outlet]
		MyDocument document { get; set; }
		
		[Outlet]
		LockableButton zoomButton { get; set; }

		[Outlet]
		LockableButton zoomInButton { get; set; }

		[Outlet]
		LockableButton zoomOutButton { get; set; }

		/// <summary>
		/// Disposes and clears each connected outlet, the document reference included.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (zoomButton != null) {
				zoomButton.Dispose ();
				zoomButton = null;
			}

			if (document != null) {
				document.Dispose ();
				document = null;
			}

			if (zoomInButton != null) {
				zoomInButton.Dispose ();
				zoomInButton = null;
			}

			if (zoomOutButton != null) {
				zoomOutButton.Dispose ();
				zoomOutButton = null;
			}
		}
	}
}
