using System;
using ValdeTra.Mpp;
using System.Collections.Generic;
using ValdeTra.Support.Collections;

namespace CylaNex
{
	public class RColumnsCollection : List<RColumn>, IDisposable
	{
		public RGridControl ParentGrid = null;

		public float Height
		{
			get => mHeight;
			set
			{
				mHeight = value;
				foreach (RColumn rc in this)
					rc.Height = mHeight;
			}
		}

		public void SelectAll()
		{
			foreach (RColumn column in this)
				column.Selected = true;
		}

		/// <summary>
		/// Inserted columns take the collection height, so a moved or added header matches the
		/// others.
		/// </summary>
		public new void Insert(int index, RColumn column)
		{
			column.Height = Height;
			base.Insert(index, column);
		}

		public RColumnsCollection(RGridControl grid)
		{
			ParentGrid = grid;
		}

		Table mTable;
		float mHeight;

		/// <summary>
		/// Only the first column of the table is built as fixed.
		/// </summary>
		public RColumnsCollection(RGridControl grid, Table _Table, int _Height)
		{
			ParentGrid = grid;
			bool first = true;
			foreach (Column col in _Table.Columns)
			{
				Add(new RColumn(ParentGrid, col, first));
				first = false;
			}
			mTable = _Table;
			Height = _Height;
		}

		public void Refresh()
		{
			bool first = true;
			Clear();
			foreach (Column col in mTable.Columns)
			{
				Add(new RColumn(ParentGrid, col, first));
				first = false;
			}
			if (Count > 0)
				this[0].Fixed = true;
		}

		/// <summary>
		/// The column is placed at the index afterColumn has once the column is removed, which puts
		/// it just before afterColumn. The plan table keeps the column.
		/// </summary>
		public void Move(RColumn mColumn, RColumn afterColumn)
		{
			if (mColumn != afterColumn)
			{
				base.Remove(mColumn);
				Insert(IndexOf(afterColumn), mColumn);
			}
		}

		public new void Remove(RColumn mColumn)
		{
			base.Remove(mColumn);
			mTable.Columns.Remove(mColumn.GetColumnBase());
		}

		/// <summary>
		/// The column at the index is removed from the grid and its base column from the plan
		/// table, to keep them in step.
		/// </summary>
		public new void RemoveAt(int index)
		{
			RColumn col = this[index];
			base.RemoveAt(index);
			mTable.Columns.Remove(col.GetColumnBase());
		}

		public ArrayList GetListClone()
		{
			return new ArrayList(this);
		}

		public IEnumerable<object> GetList()
		{
			return this;
		}

		public void Dispose()
		{
			foreach (RColumn col in this)
				col.Dispose();
		}
	}
}
