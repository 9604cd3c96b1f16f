/*
 * Extends the AppKit combo box used as an in-grid cell editor, so the end of editing can be
 * filtered and key releases can be passed on. When the parent grid is the project goals dialog,
 * DidEndEditing reads the text movement of the notification. It passes the notification on through
 * EndEditing, which raises OnDidEditing and then the base handler, only for Return or for a plain
 * end that ShouldEndEditing accepts. Outside that dialog, every end of editing is passed on.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
using ValdeTra.Mpp;
using Velvario.CommonAppLogic;
using System.Timers;
using System.Threading.Tasks;
using Velvario.UI;
using System.Linq.Expressions;
using Task = ValdeTra.Mpp.Task;

namespace Velvario.ProjectMac
{
    public class MyNSComboBox : NSComboBox
    {
		public Action<ushort> OnKeyUp;
		public Action<NSNotification> OnDidEditing;
		public bool AllowsCommaSeparatedItems = false;
        public bool ProjectGoalsFlag;
		public EditableGrid Grid { get; set; }
        public Task CheckedTask;
        /// <summary>
        /// While true, ShouldEndEditing refuses a plain end of editing; it is cleared after each
        /// movement-0 end.
        /// </summary>
        public bool ClickOnDropDown;
        public EditableGrid ParentGrid;

		/// <summary>
		/// With a field editor active, true selects all the text and false puts the caret at the
		/// end, e.g. "abc" gives range (0,3) or (3,0).
		/// </summary>
		public void SetInitialEditorSelection(bool selectText)
		{
			if (this.CurrentEditor != null)
			{
				this.CurrentEditor.SelectedRange = selectText
					? new NSRange(0, StringValue.Length)
				   : new NSRange(StringValue.Length, 0);
			}
		}

        /// <summary>
        /// In the goals dialog the text is first copied into a containing MPPFieldEditor. Return
        /// (movement 16) always ends editing, movement 0 ends it only when ShouldEndEditing agrees,
        /// and any other movement or a null notification is swallowed without calling the base.
        /// </summary>
        public override void DidEndEditing(NSNotification notification)
        {
            if (ParentGrid != null && ParentGrid.IsProjectGoalsDialog)
            {
                if (notification != null)
                {
                    if (Superview is MPPFieldEditor)
                    {
                        (Superview as MPPFieldEditor).SetText(StringValue);
                    }
                    var userinfo = notification.UserInfo["NSTextMovement"];
                    if (userinfo is NSNumber)
                    {
                        if (((NSNumber)userinfo).Int32Value == 16)
                        {
                            // The flag is set before EndEditing so the OnDidEditing handler
                            // already sees it.
                            ParentGrid.NeedToUpdateGridCellValue = true;
                            EndEditing(notification);
                        }
                        else if (((NSNumber)userinfo).Int32Value == 0)
                        {
                            if (ShouldEndEditing())
                            {
                                ParentGrid.NeedToUpdateGridCellValue = true;
                                EndEditing(notification);
                            }
                            ClickOnDropDown = false;
                        }
                    }
                }
            }
            else
            {
                EndEditing(notification);
            }
        }

        private bool ShouldEndEditing()
        {
			// Accepts when the selection moved from a real row to a different cell, or when the
			// non-empty text is fully selected; both need no drop-down click. Example: "Low" with
			// range (0,3) is accepted, while a caret at (3,0) is refused unless the cell changed.
			return (ParentGrid.PreviousSelectedCell.Row > -1 && !ClickOnDropDown && !ParentGrid.PreviousSelectedCell.Equals(ParentGrid.NewSelectedCell))
				|| (!string.IsNullOrEmpty(StringValue) && CurrentEditor != null
					&& CurrentEditor.SelectedRange.Length == CurrentEditor.Value.Length && ClickOnDropDown == false);
		}

        private void EndEditing(NSNotification notification)
        {
            if (OnDidEditing != null)
            {
                OnDidEditing(notification);
            }
            base.DidEndEditing(notification);
        }

        public override void KeyUp(NSEvent theEvent)
        {
            if (OnKeyUp != null)
            {
                // Key codes 125 and 126 are not forwarded to OnKeyUp; the base handler still runs
                // for every key.
                if (theEvent.KeyCode != 125 && theEvent.KeyCode != 126)
                {
                    OnKeyUp(theEvent.KeyCode);
                }
            }
            base.KeyUp(theEvent);
        }

        public MyNSComboBox()
        {
            Init();
        }

        public MyNSComboBox(CGRect frameRect) : base(frameRect)
        {
            Init();
        }

        public MyNSComboBox(NSCoder coder) : base(coder)
        {
            Init();
        }

        public MyNSComboBox(NSObjectFlag t) : base(t)
        {
            Init();
        }

        public MyNSComboBox(ObjCRuntime.NativeHandle handle) : base(handle)
        {
            Init();
        }

        public void Init()
        {
            // Single-line mode is turned on only when the app reports Ventura or later.
            if (AppDelegate.IsVenturaOrHigher)
            {
                UsesSingleLineMode = true;
            }
        }
    }
}
