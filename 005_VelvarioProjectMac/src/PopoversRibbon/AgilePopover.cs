/*
 * Shows two ribbon popover buttons that switch the open project's agile methodology between Scrum
 * and Kanban. AwakeFromNib gives each button an image, a title and a click handler, and ties it to
 * the document as a ribbon item. A click closes the popover through ClosePopover, records the
 * ribbon click, writes the chosen methodology to the document's project file and then calls
 * SetRibbonNames. Document and both actions are assigned from outside this view.
 */
using System;
using ValdeTra;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using ValdeTra.src.util;
using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac.PopoversRibbon
{
	[Register("AgilePopover")]
	public class AgilePopover : NSView
	{
		#region Properties

		public MyDocument Document { get; set; }

		[Outlet]
		private LockableButton kanbanButton { get; set; }

		[Outlet]
		private LockableButton scrumButton { get; set; }

		/// <summary>
		/// Called without a null check after each methodology change, so it must be assigned before
		/// either button can be clicked; ClosePopover, by contrast, may stay null.
		/// </summary>
		public Action SetRibbonNames { get; set; }
		public Action ClosePopover { get; set; }
		#endregion

		public AgilePopover(NativeHandle handle) : base(handle) { Initialize(); }

		[Export("initWithCoder:")]
		public AgilePopover(NSCoder coder) : base(coder) { Initialize(); }

		private void Initialize()
		{
		}

		#region Overrides

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			scrumButton.Image = MacUtils.loadImageFromBundle("Images/Agile/sprint.png");
			kanbanButton.Image = MacUtils.loadImageFromBundle("Images/Agile/planning.png");
			scrumButton.Title = MyDocument.GetRibbonItemText("kAgileScrum", 15);
			kanbanButton.Title = MyDocument.GetRibbonItemText("kAgileKanban", 15);

			scrumButton.Activated += delegate
			{
				ClosePopover?.Invoke();
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Agile_Scrum);
				// Set before SetRibbonNames runs, so anything that call reads from the methodology
				// already sees the new value.
				Document.mppFile.AgileMethodology = MPPFile.AgileMethodologies.Scrum;
				SetRibbonNames();
			};
			kanbanButton.Activated += delegate
			{
				ClosePopover?.Invoke();
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Agile_Scrum);
				Document.mppFile.AgileMethodology = MPPFile.AgileMethodologies.Kanban;
				SetRibbonNames();
			};

			// Document is read once here, so it has to be assigned before the view wakes from its
			// nib for the buttons to get it as their parent document.
			scrumButton.ParentDocument = Document;
			scrumButton.IsRibbonFunctionality = true;
			scrumButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.Agile;

			kanbanButton.ParentDocument = Document;
			kanbanButton.IsRibbonFunctionality = true;
			kanbanButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.Kanban;
		}

		#endregion

		/// <summary>
		/// Disposes each button outlet that is still set and clears the property, so a second call
		/// finds nothing left to do.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (kanbanButton != null)
			{
				kanbanButton.Dispose();
				kanbanButton = null;
			}

			if (scrumButton != null)
			{
				scrumButton.Dispose();
				scrumButton = null;
			}
		}
	}
}
