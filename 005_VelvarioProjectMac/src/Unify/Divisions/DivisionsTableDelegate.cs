/*
 * Supplies the views for the divisions table: a read-only name label for the name column, and edit
 * and delete icon buttons for any other column. Each button click passes its row index to the
 * shared data source's EditDivision or DeleteDivision, which the dialog subscribes to.
 */
using AppKit;
using CoreGraphics;

namespace Velvario.ProjectMac.Unify.Divisions
{
	public class DivisionsTableDelegate : NSTableViewDelegate
	{
		private const string NAME_COLUMN_ID = "DivisionsNameColID";
		private const string ACTIONS_COLUMN_ID = "DivisionsActionsColID";

		private readonly DivisionsDataSource _dataSource;

		public DivisionsTableDelegate(DivisionsDataSource dataSource)
		{
			_dataSource = dataSource;
		}

		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			// A cell is looked up for reuse by the column title. Only name cells get that title as
			// their Identifier, so only they can be found again this way.
			NSTableCellView cellView = (NSTableCellView)tableView.MakeView(tableColumn.Title, this);

			if (cellView == null)
			{
				cellView = new NSTableCellView();

				if (tableColumn.Identifier == NAME_COLUMN_ID)
				{
					cellView.TextField = new NSTextField(new CGRect(10, 10, 380, 20));
					cellView.TextField.AutoresizingMask = NSViewResizingMask.WidthSizable;
					cellView.TextField.Font = NSFont.SystemFontOfSize(16);
					cellView.AddSubview(cellView.TextField);
					cellView.Identifier = tableColumn.Title;
					cellView.TextField.BackgroundColor = NSColor.Clear;
					cellView.TextField.Bordered = false;
					cellView.TextField.Selectable = false;
					cellView.TextField.Editable = false;
				}
				else
				{
					// The edit button is added first and the delete button second, which is the
					// order the Subviews[0] and Subviews[1] lookups below rely on.
					var editButton = GetActionButton();
					var deleteButton = GetActionButton(true);
					cellView.AddSubview(editButton);
					cellView.AddSubview(deleteButton);
				}
			}

			if (tableColumn.Identifier == NAME_COLUMN_ID)
			{
				cellView.TextField.StringValue = _dataSource.GetDivisions()[(int)row].Name;
			}
			else
			{
				((NSButton)cellView.Subviews[0]).Activated += (object sender, System.EventArgs e) => {
					// The row index is captured when the view is built and looked up in the data
					// source's list at click time.
					_dataSource.EditDivision((int)row);
				};

				((NSButton)cellView.Subviews[1]).Activated += (object sender, System.EventArgs e) => {
					_dataSource.DeleteDivision((int)row);
				};
			}

			return cellView;
		}

		private NSButton GetActionButton(bool isDelete = false)
		{
			NSButton button = new NSButton();
			button.SetButtonType(NSButtonType.PushOnPushOff);
			button.Bordered = false;
			// A borderless button with a clear cell background, so only the icon shows.
			button.Cell.BackgroundColor = NSColor.FromRgba(0, 0, 0, 0);
			
			if (isDelete)
			{
				// The delete icon sits at x 80, to the right of the edit icon at x 40; each icon
				// is a 25x25 image inside a 30x30 button.
				button.Frame = new CoreGraphics.CGRect(80, 5, 30, 30);

				NSImage newImage = MacUtils.loadImageFromBundle("Images/Unify/removeIcon.png");
				newImage.Size = new CGSize(25, 25);
				button.Image = newImage;
			}
			else
			{
				button.Frame = new CoreGraphics.CGRect(40, 5, 30, 30);
				
				NSImage newImage = MacUtils.loadImageFromBundle("Images/Unify/editIcon.png");
				newImage.Size = new CGSize(25, 25);
				button.Image = newImage;
			}

			return button;
		}
	}
}
