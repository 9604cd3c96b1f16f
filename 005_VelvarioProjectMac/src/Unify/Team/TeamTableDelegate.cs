/*
 * Builds and fills the cells of a three-column team member table: email, role and actions.
 * GetViewForItem reuses a cell from MakeView or builds a new one for the column, then writes that
 * row's data from the TeamDataSource given at construction. The email column shows either a
 * read-only text label or, when checkboxes are on, a switch button whose clicks go to
 * SetItemChecked. The action column holds edit and delete buttons that pass the row index to
 * EditTeamMember and DeleteTeamMember.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace Velvario.ProjectMac.Unify.Team
{
    /// <summary>
    /// Pairs a team member record with its checkbox state; the checkbox path reads IsChecked.Value,
    /// so items shown with checkboxes need a value set.
    /// </summary>
    public class TeamMemberInfoViewModel
    {
        public SolroTro.Models.GetTeamMembersInfoResponse.TeamMemberInfo TeamMemberInfo { get; set; }
        public bool? IsChecked { get; set; }
    }

    public class TeamTableDelegate : NSTableViewDelegate
    {
        /// <summary>
        /// Fixed at construction; picks checkbox or text cells for the email column, both when
        /// building and when filling a cell.
        /// </summary>
        private bool _shouldHaveCheckboxes;

        private const string EMAIL_COLUMN_ID = "TeamEmailColID";
        private const string ROLE_COLUMN_ID = "TeamRoleColID";
        private const string ACTIONS_COLUMN_ID = "TeamActionColID";

        private readonly TeamDataSource _dataSource;

        public TeamTableDelegate(TeamDataSource dataSource, bool shouldHaveCheckboxes)
        {
            _dataSource = dataSource;
            _shouldHaveCheckboxes = shouldHaveCheckboxes;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            // Cells are looked up by the column title, and the text cells set their Identifier to
            // that title so they can be found again; a null result means a new cell is built
            // below.
            var cellView = (NSTableCellView)tableView.MakeView(tableColumn.Title, this);
            
            if (cellView == null)
            {
                cellView = new NSTableCellView();

                if (tableColumn.Identifier == EMAIL_COLUMN_ID)
                {
                    if (_shouldHaveCheckboxes)
                    {
                        // Starts 10 points in and spans 280 points, the same frame as the text
                        // label used when checkboxes are off.
                        var cb = new NSButton(new CGRect(10, 10, 280, 20));
                        cb.SetButtonType(NSButtonType.Switch);
                        cb.Font = NSFont.SystemFontOfSize(16);
                        
                        cellView.AddSubview(cb);
                    }
                    else
                    {
                        cellView.TextField = new NSTextField(new CGRect(10, 10, 280, 20));
						// Before Sonoma the label stretches with the column; on Sonoma or later it
						// keeps its fixed 280-point width.
						if (!AppDelegate.IsSonomaOrHigher)
                        {
							cellView.TextField.AutoresizingMask = NSViewResizingMask.WidthSizable;
						}
                        cellView.TextField.Font = NSFont.SystemFontOfSize(16);
                        cellView.AddSubview(cellView.TextField);
                        cellView.Identifier = tableColumn.Title;

                        // A clear, borderless, non-selectable and non-editable field acts as a
                        // read-only label.
                        cellView.TextField.BackgroundColor = NSColor.Clear;
                        cellView.TextField.Bordered = false;
                        cellView.TextField.Selectable = false;
                        cellView.TextField.Editable = false;
                    }
                }
                else if (tableColumn.Identifier == ROLE_COLUMN_ID)
                {
                    cellView.TextField = new NSTextField(new CGRect(10, 10, 130, 20));
                    cellView.TextField.AutoresizingMask = NSViewResizingMask.WidthSizable;
                    cellView.TextField.Font = NSFont.SystemFontOfSize(16);
                    cellView.AddSubview(cellView.TextField);
                    cellView.Identifier = tableColumn.Title;

                    cellView.TextField.BackgroundColor = NSColor.Clear;
                    cellView.TextField.Bordered = false;
                    cellView.TextField.Selectable = false;
                    cellView.TextField.Editable = false;
                }
                else // ACTION
                {
                    // Edit is added first and delete second, and the fill step below reaches them
                    // by that order as Subviews[0] and Subviews[1].
                    var btnEdit = GetActionButton();
                    var btnDelete = GetActionButton(true);

                    cellView.AddSubview(btnEdit);
                    cellView.AddSubview(btnDelete);
                }
            }

            // set content
            if (tableColumn.Identifier == EMAIL_COLUMN_ID)
            {
                // The switch is the cell's first subview; its title comes from the member's Name
                // rather than Email, and its state from IsChecked.
                if (_shouldHaveCheckboxes)
                {
                    ((NSButton)cellView.Subviews[0]).Title = _dataSource.GetTableItem((int)row).TeamMemberInfo.Name;
                    ((NSButton)cellView.Subviews[0]).State = _dataSource.GetTableItem((int)row).IsChecked.Value ? NSCellStateValue.On : NSCellStateValue.Off;

                    ((NSButton)cellView.Subviews[0]).Activated += (sender, e) => { _dataSource.SetItemChecked((int)row); };
                }
                else
                {
                    // The text path reads rows through GetTeamMembers while the checkbox path uses
                    // GetTableItem; both index by the row cast to int.
                    cellView.TextField.StringValue = _dataSource.GetTeamMembers()[(int)row].TeamMemberInfo.Email;
                }
            }
            else if (tableColumn.Identifier == ROLE_COLUMN_ID)
            {
                cellView.TextField.StringValue = _dataSource.GetTeamMembers()[(int)row].TeamMemberInfo.GetRole();
            }
            else // ACTION
            {
				((NSButton)cellView.Subviews[0]).Activated += (sender, e) => { _dataSource.EditTeamMember((int)row); };
				((NSButton)cellView.Subviews[1]).Activated += (sender, e) => { _dataSource.DeleteTeamMember((int)row); };
            }

            return cellView;
        }

        /// <summary>
        /// Makes a borderless push-on/push-off button with a 25x25 icon from the bundle; edit sits
        /// at x 40 and delete at x 80, each 30 points wide, leaving a 10-point gap.
        /// </summary>
        private NSButton GetActionButton(bool isDelete = false)
        {
            var btn = new NSButton();
            btn.SetButtonType(NSButtonType.PushOnPushOff);
            btn.Bordered = false;

            if (isDelete)
            {
                btn.Frame = new CGRect(80, 5, 30, 30);
                var deleteImage = Velvario.ProjectMac.MacUtils.loadImageFromBundle("Images/Unify/removeIcon.png");
                deleteImage.Size = new CGSize(25, 25);
                btn.Image = deleteImage;
            }
            else // Edit
            {
                btn.Frame = new CGRect(40, 5, 30, 30);
                var editImage = Velvario.ProjectMac.MacUtils.loadImageFromBundle("Images/Unify/editIcon.png");
                editImage.Size = new CGSize(25, 25);
                btn.Image = editImage;
            }

            // A fully transparent background so only the icon shows.
            btn.Cell.BackgroundColor = NSColor.FromRgba(0, 0, 0, 0);

            return btn;
        }
    }
}
