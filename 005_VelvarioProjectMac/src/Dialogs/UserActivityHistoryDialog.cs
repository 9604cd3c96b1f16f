/*
 * Shows the document's user activity history as a read-only four-column grid in a modal window,
 * with close, help and clear-history buttons. AwakeFromNib localises the controls, builds the grid
 * through InitalizeGrid and SetGridItems, and adjusts the buttons for the app mode and for
 * document restrictions. Clearing asks for confirmation in a sheet, deletes every activity from
 * the document and rebuilds the rows. showDialog checks the user's rights before running the
 * window modally until windowWillClose stops it.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using static Velvario.CommonAppLogic.GridViewModelPackage;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using SolroTro.Funks;
using Tracking = ValdeTra.src.support.Tracking.Tracking;


namespace Velvario.ProjectMac.Dialogs
{
	[Register ("UserActivityHistoryDialog")]
	public class UserActivityHistoryDialog : NSWindowController
	{
		MyDocument _document;
		/// <summary>
		/// One text style instance is shared by every data cell.
		/// </summary>
		TextStyle _textStyle = new TextStyle("Verdana", 8, 0,16,1,false,false,false);

		public UserActivityHistoryDialog(MyDocument document) : base("UserActivityHistoryDialog")
		{
			_document = document;
			Initialize();
		}

		public UserActivityHistoryDialog(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public UserActivityHistoryDialog(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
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
			InitalizeGrid();
			this.closeButton.Activated += (sender, e) =>
			{
				Close();
			};

			this.clearHistoryButton.Activated += (sender, e) =>
			{
				NSAlert deleteAlert = new NSAlert() { MessageText = AppDelegate.lang.ValueForKey("kUserActivity_AreYouSureDelete") };
				deleteAlert.AddButton(MyDocument.GetRibbonText("kBool_yes"));
				deleteAlert.AddButton(MyDocument.GetRibbonText("kBool_no"));
				// The "yes" button is added first, so the First response means the user confirmed.
				if (deleteAlert.RunSheetModal(this.Window) == (int)NSAlertButtonReturn.First)
				{
					_document.mppFile.UserActivityHistory.DeleteAllActivities();
					// Rows are rebuilt from the now-empty history and repopulated so the grid
					// reflects the deletion.
					SetGridItems();
					this.grid.Populate();
				}
			};

			this.helpBtn.Activated += (sender, e) =>
			{
				MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(258));
			};

			this.Window.Title = AppDelegate.lang.ValueForKey("kUserActivity_Title");
			this.closeButton.Title = MyDocument.GetRibbonText("kFile_Close");
			this.helpBtn.Title = MyDocument.GetRibbonText("kHelp");
			this.clearHistoryButton.Title = MyDocument.GetRibbonText("kUserActivity_ClearHistory");
			this.protectWarningLabel.StringValue = MyDocument.GetRibbonText("kProtectEditing_MakeChange");

			// Outside HPP mode the clear button is hidden and the close button is moved so its
			// right edge meets the clear button's: clear at x=300 width 120 and close width 80 put
			// close at x=340, right edge 420.
			if (!AppDelegate.HPPMode)
			{
				this.clearHistoryButton.Hidden = true;
				this.closeButton.Frame = new CGRect(this.clearHistoryButton.Frame.X +
													(this.clearHistoryButton.Frame.Width - this.closeButton.Frame.Width), this.closeButton.Frame.Y,
													this.closeButton.Frame.Width, this.closeButton.Frame.Height);
			}

			// With any restriction, the warning label is shown except in the viewer, where it
			// keeps its nib state, and clearing is enabled only while the label is hidden.
			if (_document.mppFile.RestrictionManager.AreAnyRestriction)
			{
				if (!AppDelegate.IsProjectViewer)
				{
					this.protectWarningLabel.Hidden = !_document.mppFile.RestrictionManager.AreAnyRestriction;
				}

				this.clearHistoryButton.Enabled = this.protectWarningLabel.Hidden;
			}
		}

		private void InitalizeGrid()
		{
			this.grid.CanEdit = false;
			this.grid.canReorderRowsByDraggingColumn = -1;
			this.grid.canResizeColumns = false;
			this.grid.canReorderColumns = false;
			this.grid.canSelectCells = true;
			this.grid.canSelectMultipleCells = false;
			this.grid.canSelectColumns = false;
			this.grid.canSelectMultipleCells = false;
			this.grid.gridContent = new List<List<GridCellViewModelPackage>>();
			this.grid.headerContent = new List<GridCellViewModelPackage>();
			var dateHeader = new GridCellViewModelPackage() {text = "Date"};
			var userHeader = new GridCellViewModelPackage() {text = "User"};
			var actionHeader = new GridCellViewModelPackage() {text = "Action"};
			var descriptionHeader = new GridCellViewModelPackage() {text = "Description"};
			// The scroll view width less 20 is split 18/18/10/54 percent, which sums to 100; 620
			// points give 600 split into 108, 108, 60 and 324.
			nfloat width = this.grid.EnclosingScrollView.Frame.Width - 20;
			dateHeader.width = (int) (width * 18 / 100);
			userHeader.width = (int) (width * 18 / 100);
			actionHeader.width = (int) (width * 10 / 100);
			descriptionHeader.width = (int) (width * 54 / 100);
			this.grid.RowHeight = 24;
			this.grid.headerContent.Add(dateHeader);
			this.grid.headerContent.Add(userHeader);
			this.grid.headerContent.Add(actionHeader);
			this.grid.headerContent.Add(descriptionHeader);
			this.grid.headerHeight = 22;
			
			// Header cells are locked as well, matching the grid's CanEdit = false.
			this.grid.headerContent.ForEach(header =>
			{
				header.isEditable = false;
			});

			SetGridItems();
			this.grid.Populate();
		}

		private void SetGridItems()
		{
			// The content is replaced rather than appended, so repeated calls never duplicate
			// rows.
			this.grid.gridContent = new List<List<GridCellViewModelPackage>>();
			foreach (var userActivity in _document.mppFile.UserActivityHistory.GetViewModel().UserActivities)
			{
				var activityRow = new List<GridCellViewModelPackage>();
				// Each activity becomes four cells in header order: formatted date, user, action
				// and description.
				for (int i = 0; i < 4; i++)
				{
					var row = new GridCellViewModelPackage();
					row.textStyle = _textStyle;
					activityRow.Add(row);
					row.textAlignment = 1;
					switch (i)
					{
						case 0:
							// The date is formatted through the document's date view options.
							row.text = _document.mppFile.OptionsViewDate.GetDefaultDate(userActivity.Date, _document.mppFile);
							break;
						case 1:
							row.text = userActivity.User;
							break;
						case 2:
							row.text = userActivity.Action;
							break;
						case 3:
							row.text = userActivity.Description;
							break;
					}
				}
				this.grid.gridContent.Add(activityRow);
			}
		}

		public void showDialog()
		{
			// Without rights for the user activity feature, the method returns and the window is
			// never shown.
			if (!_document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.userActivity))
				return;
			
			// Blocks until windowWillClose calls StopModal; the window is then ordered out.
			NSApplication.SharedApplication.RunModalForWindow(Window);
			this.Window.OrderOut(this);
		}

		[Export("windowWillClose:")]
		public void windowWillClose(NSNotification notification)
		{ 
			NSApplication.SharedApplication.StopModal();
		}

		[Outlet]
		private NSButton clearHistoryButton { get; set; }

		[Outlet]
		private NSButton closeButton { get; set; }

		[Outlet]
		private EditableGrid grid { get; set; }

		[Outlet]
		private NSButton helpBtn { get; set; }

		[Outlet]
		private NSTextField protectWarningLabel { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (clearHistoryButton != null)
			{
				clearHistoryButton.Dispose();
				clearHistoryButton = null;
			}

			if (closeButton != null)
			{
				closeButton.Dispose();
				closeButton = null;
			}

			if (grid != null)
			{
				grid.Dispose();
				grid = null;
			}

			if (protectWarningLabel != null)
			{
				protectWarningLabel.Dispose();
				protectWarningLabel = null;
			}

			if (helpBtn != null)
			{
				helpBtn.Dispose();
				helpBtn = null;
			}
		}
	}
}
