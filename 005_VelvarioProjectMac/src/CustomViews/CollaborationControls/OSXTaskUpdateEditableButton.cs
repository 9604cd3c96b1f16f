/*
 * Puts a small checkbox into a grid column's cell area that marks the column's task field as
 * editable in task-update mode. The checkbox is only created for fields that
 * HasTaskUpdateEditableButton accepts. It is built lazily on the first SetNewPosition and added to
 * the native grid view. Each later call moves it and resyncs its state from the file's
 * TaskUpdateEditableTaskFields. Clicking it adds or removes the field from that collection, and
 * Dispose takes it off screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlveTra.GridControl;
using ValdeTra.Mpp;
using CoreGraphics;
using AppKit;
using Foundation;

namespace Velvario.ProjectMac.CustomViews.CollaborationControls
{
	//This class manages the Task Update Editable buttons for a gridControl
	public class OSXTaskUpdateEditableButton : TaskUpdateEditableButton
	{
		private NSButton _button;
		private GridControl _gridControl;
		private MPPFile _file;

		//Position
		private int _left;
		private int _top;
		private int _width;
		private int _height;

		private int _fieldType;

		public override int FieldType
		{
			get
			{
				return _fieldType;
			}
			set
			{
				_fieldType = value;
			}
		}

		private bool HasTaskUpdateEditableButton
		{
			get
			{
				// True for fields MPPFile reports as editable for tasks, plus six task columns
				// listed explicitly.
				return MPPFile.IsFieldEditable (ClassType.Task, _fieldType) || _fieldType == Column.TASK_CONSTRAINT_DATE || _fieldType == Column.TASK_CONSTRAINT_TYPE || _fieldType == Column.TASK_HIDEBAR || _fieldType == Column.TASK_ROLLUP || _fieldType == Column.TASK_IGNORE_RESOURCE_CALENDAR || _fieldType == Column.TASK_MILESTONE;
			}
		}

		private bool _buttonVisible;
		public override bool ButtonVisible
		{
			get
			{
				return _buttonVisible;
			}
			set
			{
				// Before the button exists only the flag is stored.
				if (_button != null)
				{
					_button.Hidden = !value;
				}

				_buttonVisible = value;
			}
		}


		public OSXTaskUpdateEditableButton(GridControl gridControl, TColumn tColumn)
		{
			_gridControl = gridControl;
			_fieldType = tColumn.FieldType;
			_file = gridControl.mFile;
		}

		public override void SetNewPosition(int x, int y, int w, int h)
		{
			// For fields without a button, no button is ever created and the position is not
			// stored.
			if (!HasTaskUpdateEditableButton)
			{
				return;
			}

			//Width + X - size + margin
			_left = x;
			_top = y;
			_width = w;
			_height = h;

			// The 14x14 box sits 17 points in from the cell's right edge and is centred
			// vertically, with y flipped against the grid height. For x 100, w 120, y 0, h 30 and
			// grid height 500: left = 203, bottom = 500 - 0 - 7 - 16 = 477. (h - 16) / 2 uses
			// integer division.
			var rect = new CGRect ((float)(x + _width - 17), (float)(_gridControl.Height - y - (_height - 16) / 2 - 16), 14f, 14f);

			if (_button == null)
			{
				_button = new NSButton (rect);
				_button.Activated += ButtonActivated;
				_button.SetButtonType (NSButtonType.Switch);
				((NewGridControl)_gridControl.NativeGrid).AddSubview (_button);
			}

			_button.Frame = rect;
			_button.Bounds = rect;

			// The state is read back from the file each time, so it follows changes to the
			// collection made elsewhere.
			_button.State = _file.TaskUpdateEditableTaskFields.Contains (FieldType) ? NSCellStateValue.On : NSCellStateValue.Off;
		}

		private void ButtonActivated (object sender, EventArgs e)
		{
			// The new state after the click decides whether the field is added to or removed from
			// the file's set.
			if (_button.State == NSCellStateValue.On)
			{
				_file.TaskUpdateEditableTaskFields.Add(FieldType);
			}
			else
			{
				_file.TaskUpdateEditableTaskFields.Remove (FieldType);
			}

			//Force the control to repaint since there is no flush support on this library
			_gridControl.Invalidate (true);
		}

		public override void Dispose()
		{
			if (_button != null)
			{
				_button.RemoveFromSuperview();
				// Clearing the reference means a later SetNewPosition builds a fresh button.
				_button = null;
			}
		}
	}
}
