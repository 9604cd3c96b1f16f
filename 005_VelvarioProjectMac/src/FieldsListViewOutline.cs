/*
 * Shows a dictionary of named column titles as a flat list of checkboxes in an outline view.
 * FieldsDataSource turns each entry into a FieldsOutlineNode that starts unchecked, with its
 * position stored as Index. FieldsDelegate builds a ButtonAndNode checkbox cell for each row. A
 * click flips the node's state, reports it through OnNodeStateChanged and reloads the outline.
 * SetChecked lets callers pre-check nodes by index.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac
{
	public class FieldsDataSource : NSOutlineViewDataSource
	{
		public Action<FieldsOutlineNode> OnNodeStateChanged;

		public List<FieldsOutlineNode> Nodes = new List<FieldsOutlineNode>();

		public Dictionary<string, ColumnTitle> FieldsList;
		public FieldsDataSource(Dictionary<string, ColumnTitle> fieldsList)
		{
			FieldsList = fieldsList;

			// Index follows the dictionary's enumeration order, so the first entry gets 0 and the
			// second gets 1.
			var index = 0;
			foreach (var kvp in FieldsList)
			{
				var node = new FieldsOutlineNode
				{
					Name = kvp.Key,
					State = NodeState.UnChecked,
					Column = kvp.Value,
					Index = index
				};

				Nodes.Add(node);
				index += 1;
			}
		}

		/// <summary>
		/// The item argument is ignored; because ItemExpandable is always false, the outline has
		/// one level listing every node.
		/// </summary>
		public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
		{
			return Nodes.Count;
		}

		public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
		{
			return Nodes[(int)childIndex];
		}

		public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
		{
			return false;
		}

		public void AfterNodeCheck(FieldsOutlineNode node)
		{
			OnNodeStateChanged?.Invoke(node);
		}

		/// <summary>
		/// Only the node state changes; the checkbox shows it the next time its row is drawn or
		/// reloaded.
		/// </summary>
		public void SetChecked(int index)
		{
			Nodes[index].State = NodeState.Checked;
		}
	}

	public class FieldsOutlineNode : NSObject
	{
		public ColumnTitle Column { get; set; }
		public string Name { get; set; } = "";
		public NodeState State { get; set; }
		public int Index { get; set; }

		public FieldsOutlineNode() { }
		public FieldsOutlineNode(string name)
		{
			Name = name;
		}
		public FieldsOutlineNode(string name, NodeState state)
		{
			Name = name;
			State = state;
		}
	}


	public class FieldsDelegate : NSOutlineViewDelegate
	{
		private const string CellIdentifier = "NodeCell";
		FieldsDataSource DataSource;

		public FieldsDelegate(FieldsDataSource dataSource)
		{
			DataSource = dataSource;
		}

		public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
		{
			var node = item as FieldsOutlineNode;
			// A cell view with its checkbox and click handler is built only when MakeView returns
			// none.
			var view = (NSTableCellView)outlineView.MakeView(CellIdentifier, this);
			if (view == null)
			{
				view = new NSTableCellView();

				var rect = new CoreGraphics.CGRect(0, 0, 400, 20);

				var checkbox = new ButtonAndNode(rect);
				checkbox.Node = node;
				checkbox.AutoresizingMask = NSViewResizingMask.WidthSizable;
				checkbox.SetButtonType(NSButtonType.Switch);
				// Tag records the row number at the time the cell is created.
				checkbox.Tag = outlineView.RowForItem(item);

				view.AddSubview(checkbox);
				checkbox.Activated += (sender, e) =>
				{
					var dude = sender as ButtonAndNode;
					var node = dude.Node;
					// A click toggles the state, so an UnChecked node becomes Checked. The data
					// source callback then fires, and the reload redraws every row from node
					// state.
					node.State = (node.State == NodeState.Checked) ? NodeState.UnChecked : NodeState.Checked;
					DataSource.AfterNodeCheck(node);
					outlineView.ReloadData();
				};
			}

			view.AutoresizingMask = NSViewResizingMask.WidthSizable;
			// The checkbox is the cell's first subview, added when the cell was built. Its title
			// and on/off state are refreshed from the node on every call.
			var bla = view.Subviews[0] as NSButton;
			bla.Title = GetNodeName(node.Name);
			bla.AllowsMixedState = false;
			bla.State = (node.State == NodeState.Checked) ? NSCellStateValue.On : NSCellStateValue.Off;
			return view;
		}

		string GetNodeName(string name)
		{
			// A multi-line name shows only its first line plus an ellipsis, so "Cost\nBaseline" is
			// shown as "Cost...".
			var ourName = name.Split('\n');
			if (ourName.Length > 1)
				return ourName[0] + "...";
			else
				return name;
		}

	}

	/// <summary>
	/// A checkbox button that carries the node it toggles, so the click handler can reach that node
	/// from sender.
	/// </summary>
	public class ButtonAndNode : NSButton
	{
		public ButtonAndNode()
		{

		}
		public ButtonAndNode(CoreGraphics.CGRect rect) :base(rect)
		{
			
		}

		public FieldsOutlineNode Node
		{
			get; set;
		}
	}


}
