/*
 * Builds a grid of buttons, one per group in the project file, so the user can switch the active
 * view's grouping from a ribbon popover. InitializeView discards the previous buttons and picks up
 * to 20 menu-visible groups of the requested kind, sorted by name. It sizes the view to fit, lays
 * the buttons out five per line and adds a final button that opens the groups dialog. It then
 * refreshes highlight and lock state and attaches each group button's click handler, which checks
 * rights before switching group and refilling the screen. buttonsToFuncs maps every button to the
 * group functionality, which is used both for the lock display and for the rights check.
 */
using System;
using System.Collections.Generic;

using Foundation;
using AppKit;
using CoreGraphics;

using ValdeTra.src.support.Tracking;
using ValdeTra.Mpp;
using static MppPlusUtils;

namespace Velvario.ProjectMac.PopoversRibbon
{

    /// <summary>
    /// Lockable button that remembers which group it selects; the more button leaves Group unset.
    /// </summary>
    public class GroupButton : LockableButton
    {
        public Group Group { get; set; }

		public GroupButton()
		{
		}

		public GroupButton(CGRect rect) : base(rect) { }
    }

    [Register("GroupPopover")]
    public class GroupPopover : NSView
    {
		GroupButton moreGroupButton;
		Dictionary<NSButton, ToggleableFunctionalities> buttonsToFuncs = new Dictionary<NSButton, ToggleableFunctionalities>();

		int buttonsOnARow = 5;
		int buttonWidth = 160, buttonHeight = 96;
		int padding = 10;

		List<GroupButton> Buttons = new List<GroupButton>();

		public GroupPopover(ObjCRuntime.NativeHandle handle) : base(handle) => Initialize();

		[Export("initWithCoder:")]
		public GroupPopover(NSCoder coder) : base(coder) => Initialize();

		void Initialize()
		{
		}

		/// <summary>
		/// The row argument is the horizontal slot and column is the line counted from the top. For
		/// example, row 2 and column 1 in a 222-point view give x = 2*170+10 = 350 and y =
		/// 222-2*106 = 10, which is the bottom line.
		/// </summary>
		void AddButton(int row, int column, Group group)
		{
			GroupButton button = new GroupButton(new CGRect(row * (buttonWidth + padding) + padding, Frame.Height - (column + 1) * (buttonHeight + padding), buttonWidth, buttonHeight));
			button.Title = MyDocument.FormatStringForMultiLine(group.Name);
            if (AppDelegate.IsMojaveOrHigher)
			{
				button.ContentTintColor = NSColor.ControlText;
			}

			button.BezelStyle = NSBezelStyle.RegularSquare;
			button.Bordered = false;
			button.State = NSCellStateValue.Off;
            button.ImagePosition = NSCellImagePosition.ImageAbove;
            button.LineBreakMode = NSLineBreakMode.ByWordWrapping;
			button.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GroupingsGallery.png");
			AddSubview(button);
			button.Group = group;
			buttonsToFuncs[button] = ToggleableFunctionalities.group;

			Buttons.Add(button);
		}

		void AddMoreButton(SortedList<string, Group> groups)
		{
			int row = groups.Values.Count % buttonsOnARow;
			int column = groups.Values.Count / buttonsOnARow;

			moreGroupButton = new GroupButton();
			moreGroupButton.BezelStyle = NSBezelStyle.RegularSquare;
			moreGroupButton.Bordered = false;
			moreGroupButton.State = NSCellStateValue.Off;
            moreGroupButton.ImagePosition = NSCellImagePosition.ImageAbove;
            moreGroupButton.LineBreakMode = NSLineBreakMode.ByWordWrapping;
            moreGroupButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GroupingsGallery.png");
			moreGroupButton.Frame = new CGRect(row * (buttonWidth + padding) + padding, Frame.Height - (column + 1) * (buttonHeight + padding), buttonWidth, buttonHeight);

			moreGroupButton.Activated += delegate {
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Groups_MoreGroups);

				document.groupPopover.Close();
				var dialog = new MoreGroupsWindow(document);
				dialog.showDialog();
			};
			moreGroupButton.Title = MyDocument.GetRibbonItemText ("kFRMMoreGroups", 15);
            if (AppDelegate.IsMojaveOrHigher)
            {
				moreGroupButton.ContentTintColor = NSColor.ControlText;
			}
			buttonsToFuncs[moreGroupButton] = ToggleableFunctionalities.group;
			AddSubview(moreGroupButton);
		}
		
		public override void AwakeFromNib()
		{
			if (document.mppFile != null)
			{
				var corrupted = document.CorruptedMpp;
			}
		}

		public void InitializeView(bool forTasks)
        {
			// Removing every subview drops the old group buttons and the old more button, so each
			// call rebuilds from scratch and no button receives its click handler twice.
			foreach (var view in Subviews)
			{
				view.RemoveFromSuperview();
			}
			Buttons.Clear();

            SortedList<string, Group> groups = new SortedList<string, Group>();

            foreach (Group g in document.mppFile.Groups)
            {
                if (g.ShowInMenu)
                {
                    if (g.Type == ClassType.Task)
                    {
                        // At most 20 groups are collected and any further ones are left out. A
                        // second shown group whose name was already collected makes SortedList.Add
                        // throw ArgumentException.
                        if (forTasks && groups.Count < 20)
                        {
                            groups.Add(g.Name, g);
                        }
                    }
                    else if (!forTasks && groups.Count < 20)
                    {
                        groups.Add(g.Name, g);
                    }
                }
            }

            int rowsCount = groups.Count / buttonsOnARow;
            // One line more than the full lines of groups is always reserved; it holds the last
            // groups and the "more" button. With 7 groups: 2 lines, 2*106+10 = 222 points high.
            int viewHeight = (rowsCount + 1) * (buttonHeight + padding) + padding;
			int viewWidth = buttonsOnARow * (buttonWidth + padding) + padding;
			Frame = new CGRect(padding, padding, viewWidth, viewHeight);

            for (int j = 0; j < groups.Values.Count; j++)
            {
                int row = j % buttonsOnARow;
                int column = j / buttonsOnARow;

                AddButton(row, column, groups.Values[j]);
            }

			// The more button must exist before RefreshButtonStates runs, because that method
			// refreshes it unconditionally.
			AddMoreButton(groups);
			RefreshButtonStates();

			foreach(var button in Buttons)
			{
				SetGroupButtonAction(button, button.Group.Name);
			}
        }

		void SetGroupButtonAction (NSButton button, string groupName)
        {
            // The popover closes and the document is marked as changed before the rights check.
            // Both therefore happen even when CheckRightsForFunc refuses and the group is not
            // switched.
            button.Activated += delegate
            {
                document.groupPopover.Close();
				document.ChangesWereMade = true;
				if (document.CheckRightsForFunc(buttonsToFuncs[button]))
				{
					document.SwitchToGroup(groupName);

					// After the switch, only a screen implementing INewScreen is refilled here.
					if (document.CurrentScreen is INewScreen)
					{
						document.FillScreen(true);
					}
				}
			};
        }
        
        void RefreshButtonState(GroupButton button, bool isMppPlus)
		{
			// Highlights the button whose Group equals the active view's group.
			if (document.mppFile.ActiveViewData.Group == button.Group)
				button.Cell.BackgroundColor = AppDelegate.themeColorLight;

			// Without a valid subscription, functionalities not OnStandardViewer show a lock; the click still
			// reaches CheckRightsForFunc.
			if (!isMppPlus && mppPlusFunctionalities[buttonsToFuncs[button]] != FunctionalityStatus.OnStandardViewer)
			{
				button.ShowLock = true;
				return;
			}

			button.ShowLock = false;
		}

        void RefreshButtonStates()
        {
            // Without a project file or active view data, this method neither highlights nor locks
            // any button.
            if (document.mppFile == null || document.mppFile.ActiveViewData == null)
            {
                return;
            }

            bool subscValid = (NSApplication.SharedApplication.Delegate as AppDelegate).MppPlusSubscriptionValid(false);

			RefreshButtonState(moreGroupButton, subscValid);
			foreach(var button in Buttons)
			{
				RefreshButtonState(button, subscValid);
			}
		}

        [Outlet]
        MyDocument document { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (document != null)
			{
				document.Dispose();
				document = null;
			}

		}
	}
}
