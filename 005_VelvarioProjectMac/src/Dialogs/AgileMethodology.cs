/*
 * Shows a modal window where the user picks Scrum, Kanban or no agile methodology for the
 * document's project file, and writes the choice back on OK. AwakeFromNib copies the file's
 * current value into three radio buttons, keeps them mutually exclusive through their own
 * handlers, and wires OK, Cancel and Help. showDialog then runs the window modally until a close
 * reaches WindowWillClose, which stops the modal loop. Afterwards the caller reads dialogResult to
 * learn whether OK or Cancel ended the dialog.
 */
using Foundation;
using AppKit;
using CoreGraphics;
using ValdeTra.src.support;
using ValdeTra.Mpp;
using Velvario.ProjectMac.PopoversRibbon;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs
{
	[Register ("AgileMethodology")]
	public class AgileMethodology : NSWindowController
	{
		/// <summary>
		/// Set only by the MyDocument constructor. AwakeFromNib reads its mppFile, so it must be
		/// assigned before the window's nib loads, and the constructor does this before anything
		/// touches Window.
		/// </summary>
		MyDocument document;
		/// <summary>
		/// Starts as None, becomes Ok in the OK handler or Close in the Cancel handler, and stays
		/// None if the window is closed without either button.
		/// </summary>
		public DialogResult dialogResult = DialogResult.None;

		#region Constructors

		/// <summary>
		/// Names the nib "AgileMethodology". NSWindowController loads it lazily the first time
		/// Window is accessed, for example in showDialog, and that load triggers AwakeFromNib and
		/// WindowDidLoad.
		/// </summary>
		public AgileMethodology (MyDocument document) 
			: base ("AgileMethodology")
		{
			this.document = document;
			Initialize ();
		}

		// Called when created from unmanaged code
		public AgileMethodology (ObjCRuntime.NativeHandle handle) 
			: base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public AgileMethodology (NSCoder coder) 
			: base (coder)
		{
			Initialize ();
		}

		void Initialize() {
		}
		#endregion

		public override void WindowDidLoad ()
		{
			base.WindowDidLoad();
			Tracking.Track_DialogOpened (this.GetType ().Name);
		}

		public override void AwakeFromNib () {
			base.AwakeFromNib ();
			// Kanban and Scrum each get their own button; any other value, None included, falls to
			// the last branch. Either way exactly one button starts On.
			if (document.mppFile.AgileMethodology == MPPFile.AgileMethodologies.Kanban)
			{
				kanbanRadioBtn.State = NSCellStateValue.On;
				scrumRadioBtn.State = NSCellStateValue.Off;
				noneRadioBtn.State = NSCellStateValue.Off;
			}
			else if (document.mppFile.AgileMethodology == MPPFile.AgileMethodologies.Scrum)
			{
				kanbanRadioBtn.State = NSCellStateValue.Off;
				scrumRadioBtn.State = NSCellStateValue.On;
				noneRadioBtn.State = NSCellStateValue.Off;
			}
			else
			{
				kanbanRadioBtn.State = NSCellStateValue.Off;
				scrumRadioBtn.State = NSCellStateValue.Off;
				noneRadioBtn.State = NSCellStateValue.On;
			}
			// Turns the single On button back into the enum, checking Scrum, then Kanban, and
			// falling back to None. It then marks the document changed on every OK press, even
			// when the chosen value equals the old one, and closes the window, which ends the
			// modal loop.
			okBtn.Activated += ((sender, e) => {
				if (scrumRadioBtn.State == NSCellStateValue.On){
					document.mppFile.AgileMethodology = MPPFile.AgileMethodologies.Scrum;
				}
				else if(kanbanRadioBtn.State == NSCellStateValue.On) {
					document.mppFile.AgileMethodology = MPPFile.AgileMethodologies.Kanban;
				}
				else {
					document.mppFile.AgileMethodology = MPPFile.AgileMethodologies.None;
				}
				dialogResult = DialogResult.Ok;
				document.ChangesWereMade = true;
				this.Close();
			});
			cancelBtn.Activated += ((sender, e) => {
				dialogResult = DialogResult.Close;
				this.Close();
			});
			// Each radio handler clears the other two buttons when its own button ends up On, so
			// at most one stays selected. A click that leaves the sender Off changes nothing.
			scrumRadioBtn.Activated += ((sender, e) => {
				if ((sender as NSButton).State == NSCellStateValue.On) {
					kanbanRadioBtn.State = NSCellStateValue.Off;
					noneRadioBtn.State = NSCellStateValue.Off;
				}
			});
			kanbanRadioBtn.Activated += ((sender, e) => {
				if ((sender as NSButton).State == NSCellStateValue.On)
				{
					scrumRadioBtn.State = NSCellStateValue.Off;
					noneRadioBtn.State = NSCellStateValue.Off;
				}
			});
			noneRadioBtn.Activated += ((sender, e) => {
				if ((sender as NSButton).State == NSCellStateValue.On)
				{
					scrumRadioBtn.State = NSCellStateValue.Off;
					kanbanRadioBtn.State = NSCellStateValue.Off;
				}
			});
			helpBtn.Activated += ((sender, e) => {
				MacUtils.OpenUrl (SolroTro.Funks.ExternalFunkLinkBuilder.GetLink (228));
			});
			// SetLanguage only sets texts and images, so running it after the handlers are
			// attached does not change their behaviour.
			SetLanguage ();
		}

		/// <summary>
		/// Fills every visible text from the ribbon string table and sets the three option images.
		/// The none option reuses the "kFRMGridlines_None" text and the Gantt chart icon.
		/// </summary>
		private void SetLanguage()
		{
			this.Window.Title = MyDocument.GetRibbonText("kAgileMethodology");
			selectMethodologyLabel.StringValue = MyDocument.GetRibbonText("kAgileMethodologySelect");
			scrumImage.Image = MacUtils.loadImageFromBundle("Images/Agile/manage.png");
			scrumRadioBtn.Title = MyDocument.GetRibbonText("kAgileScrum");
			scrumDescription.StringValue = MyDocument.GetRibbonText("kAgileMethodologyScrumDescription");
			kanbanImage.Image = MacUtils.loadImageFromBundle("Images/Agile/planning.png");
			kanbanRadioBtn.Title = MyDocument.GetRibbonText("kAgileKanban");
			kanbanDescription.StringValue = MyDocument.GetRibbonText("kAgileMethodologyKanbanDescription");
			noneImage.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/GanttChart.png");
			noneRadioBtn.Title = MyDocument.GetRibbonText("kFRMGridlines_None");
			okBtn.Title = MyDocument.GetRibbonText("kOK");
			cancelBtn.Title = MyDocument.GetRibbonText("kCancel");
			helpBtn.Title = MyDocument.GetRibbonText("kHelp");
		}

		/// <summary>
		/// Blocks in a modal loop until WindowWillClose calls StopModal. That happens when OK or
		/// Cancel calls Close, or when the window is closed any other way. OrderOut then takes the
		/// window off screen.
		/// </summary>
		public void showDialog()
		{
			NSApplication.SharedApplication.RunModalForWindow(this.Window);
			this.Window.OrderOut(this);
		}

		/// <summary>
		/// AppKit sends windowWillClose: to the window's delegate. Stopping the modal session here
		/// is what lets RunModalForWindow in showDialog return; without it showDialog would not
		/// come back.
		/// </summary>
		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			NSApplication.SharedApplication.StopModal();
		}

		/// <summary>
		/// Ok after OK, Close after Cancel, None when neither button was pressed.
		/// </summary>
		public enum DialogResult { Ok, Close, None }

		[Outlet]
		AppKit.NSButton cancelBtn { get; set; }

		[Outlet]
		AppKit.NSButton helpBtn { get; set; }

		[Outlet]
		AppKit.NSTextField kanbanDescription { get; set; }

		[Outlet]
		AppKit.NSImageView kanbanImage { get; set; }

		[Outlet]
		AppKit.NSButton kanbanRadioBtn { get; set; }

		[Outlet]
		AppKit.NSImageView noneImage { get; set; }

		[Outlet]
		AppKit.NSButton noneRadioBtn { get; set; }

		[Outlet]
		AppKit.NSButton okBtn { get; set; }

		[Outlet]
		AppKit.NSTextField scrumDescription { get; set; }

		[Outlet]
		AppKit.NSImageView scrumImage { get; set; }

		[Outlet]
		AppKit.NSButton scrumRadioBtn { get; set; }

		[Outlet]
		AppKit.NSTextField selectMethodologyLabel { get; set; }

		/// <summary>
		/// Disposes each outlet's managed wrapper and clears the reference, skipping any outlet
		/// that is already null.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (cancelBtn != null) {
				cancelBtn.Dispose ();
				cancelBtn = null;
			}

			if (kanbanDescription != null) {
				kanbanDescription.Dispose ();
				kanbanDescription = null;
			}

			if (kanbanImage != null) {
				kanbanImage.Dispose ();
				kanbanImage = null;
			}

			if (kanbanRadioBtn != null) {
				kanbanRadioBtn.Dispose ();
				kanbanRadioBtn = null;
			}

			if (noneImage != null) {
				noneImage.Dispose ();
				noneImage = null;
			}

			if (noneRadioBtn != null) {
				noneRadioBtn.Dispose ();
				noneRadioBtn = null;
			}

			if (okBtn != null) {
				okBtn.Dispose ();
				okBtn = null;
			}

			if (scrumDescription != null) {
				scrumDescription.Dispose ();
				scrumDescription = null;
			}

			if (scrumImage != null) {
				scrumImage.Dispose ();
				scrumImage = null;
			}

			if (scrumRadioBtn != null) {
				scrumRadioBtn.Dispose ();
				scrumRadioBtn = null;
			}

			if (selectMethodologyLabel != null) {
				selectMethodologyLabel.Dispose ();
				selectMethodologyLabel = null;
			}

			if (helpBtn != null) {
				helpBtn.Dispose ();
				helpBtn = null;
			}
		}
	}
}
