using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;

namespace Nevron.Nov.Data
{
	/// <summary>
	/// Represents an adapter that enables NOV data table to read and manipulate data from a CLR DataTable instance.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	[NoDoc]
	public class NCLRDataTableDataTableAdapter : NDataTable
	{
		#region Constructors
		/// <summary>
		/// Subscribes to the DataTable's own events so edits made on it directly are reported to
		/// the NOV table. Columns stay in sync only through the adapter's field methods, because
		/// the collection-change handler reacts to nothing.
		/// </summary>
		internal NCLRDataTableDataTableAdapter(System.Data.DataTable dataTable)
		{
			m_DataTable = dataTable;
			Name = dataTable.TableName;

			m_DataTable.TableCleared += Table_TableCleared;
			m_DataTable.RowDeleting += Table_RowDeleting;
			m_DataTable.RowDeleted += Table_RowDeleted;
			m_DataTable.RowChanged += Table_RowChanged;
			m_DataTable.ColumnChanged += Table_ColumnChanged;
			m_DataTable.Columns.CollectionChanged += Columns_CollectionChanged;
		}
		#endregion

		#region Public Overrides
		/// <summary>
		/// Gets the number of rows in the table.
		/// </summary>
		public override int RowCount
		{
			get
			{
				return m_DataTable.Rows.Count;
			}
		}

		/// <summary>
		/// Gets the number of fields in the table.
		/// </summary>
		public override int FieldCount
		{
			get
			{
				return m_DataTable.Columns.Count;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the DataTable supports adding rows via calls to AddRow methods.
		/// </summary>
		public override bool CanAddRow
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the DataTable supports inserting rows via calls to InsertRow methods.
		/// </summary>
		public override bool CanInsertRow
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the DataTable supports removing rows via calls to RemoveRow/RemoveAllRow methods.
		/// </summary>
		public override bool CanRemoveRow
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the DataTable supports adding fields via calls to AddField methods.
		/// </summary>
		public override bool CanAddField
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the DataTable supports inserting fields via calls to InsertField methods.
		/// </summary>
		public override bool CanInsertField
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the DataTable supports removing fields via calls to RmoveField method.
		/// </summary>
		public override bool CanRemoveField
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the DataTable supports renaming fields via calls to RenameField method.
		/// </summary>
		public override bool CanRenameField
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Given row and field indices returns the sought value.
		/// </summary>
		/// <param name="row">"Row" index.</param>
		/// <param name="field">"Field" index.</param>
		/// <returns></returns>
		public override object GetValue(int row, int field)
		{
			// A null cell comes back as DBNull.Value, not null, because that is how DataRow stores
			// a missing value.
			return m_DataTable.Rows[row][field];
		}

		/// <summary>
		/// Given a field name, returns the corresponding field index.
		/// </summary>
		/// <param name="fieldName">Name of the field.</param>
		/// <returns></returns>
		public override int GetFieldIndex(string fieldName)
		{
			// The string indexer returns null for an unknown name, which is mapped to -1. A found
			// column's Ordinal is the same as its field index.
			DataColumn dataColumn = m_DataTable.Columns[fieldName];

			if (dataColumn == null)
				return -1;

			return dataColumn.Ordinal;
		}

		/// <summary>
		/// Given a field index, returns the field information.
		/// </summary>
		/// <param name="field">Field index.</param>
		/// <returns></returns>
		public override NFieldInfo GetFieldInfo(int field)
		{
			DataColumn dataColumn = m_DataTable.Columns[field];
			return new NFieldInfo(dataColumn.ColumnName, dataColumn.DataType, dataColumn.AllowDBNull, dataColumn.ReadOnly);
		}
		#endregion

		#region Protected Overrides
		/// <summary>
		/// Given a row and fiend index and a new value, sets the value to the corresponding row/field position.
		/// </summary>
		/// <param name="row">Row index of the target cell.</param>
		/// <param name="field">Field index of the target cell.</param>
		/// <param name="value">New cell value to set.</param>
		protected override void SetValueCore(int row, int field, object value)
		{
			// While the flag is set, the ColumnChanged, RowDeleted and TableCleared handlers
			// ignore this adapter's own edit. The finally block clears the flag even when the
			// DataTable throws, for example on a type mismatch or a read-only column.
			m_SupressTableEvents = true;
			try
			{
				m_DataTable.Rows[row][field] = value;
			}
			finally
			{
				m_SupressTableEvents = false;
			}
		}

		/// <summary>
		/// Adds a row at the end of the table. A field count properties must return value > 0
		/// </summary>
		protected override void AddRowCore()
		{
			m_SupressTableEvents = true;
			try
			{
				DataRow row = m_DataTable.NewRow();
				m_DataTable.Rows.Add(row);
			}
			finally
			{
				m_SupressTableEvents = false;
			}
		}

		/// <summary>
		/// Adds a row with the specified values to the end of the table. 
		/// </summary>
		/// <param name="values">Array of object with length equal to the field count.</param>
		protected override void AddRowCore(object[] values)
		{
			m_SupressTableEvents = true;
			try
			{
				DataRow row = m_DataTable.NewRow();
				// Setting ItemArray throws if values is longer than the column count.
				row.ItemArray = values;
				m_DataTable.Rows.Add(row);
			}
			finally
			{
				m_SupressTableEvents = false;
			}
		}

		/// <summary>
		/// Inserts a row at the specified postion in the table.
		/// </summary>
		/// <param name="row">Row index.</param>
		/// <param name="values">Array of object with length equal to the field count.</param>
		protected override void InsertRowCore(int row, object[] values)
		{
			m_SupressTableEvents = true;
			try
			{
				DataRow dataRow = m_DataTable.NewRow();
				dataRow.ItemArray = values;
				// InsertAt appends when row is past the last row. A negative row throws.
				m_DataTable.Rows.InsertAt(dataRow, row);
			}
			finally
			{
				m_SupressTableEvents = false;
			}
		}

		/// <summary>
		/// Inserts a row at the specified postion in the table. A field count properties must return value > 0
		/// </summary>
		/// <param name="row">Row index.</param>
		protected override void InsertRowCore(int row)
		{
			m_SupressTableEvents = true;
			try
			{
				DataRow dataRow = m_DataTable.NewRow();
				m_DataTable.Rows.InsertAt(dataRow, row);
			}
			finally
			{
				m_SupressTableEvents = false;
			}
		}

		/// <summary>
		/// Removes the row at the specified index.
		/// </summary>
		/// <param name="row">Row index.</param>
		protected override void RemoveRowCore(int row)
		{
			m_SupressTableEvents = true;
			try
			{
				m_DataTable.Rows.RemoveAt(row);
			}
			finally
			{
				m_SupressTableEvents = false;
			}
		}

		/// <summary>
		/// Removes all rows.
		/// </summary>
		protected override void RemoveAllRowsCore()
		{
			m_SupressTableEvents = true;
			try
			{
				m_DataTable.Rows.Clear();
			}
			finally
			{
				m_SupressTableEvents = false;
			}
		}

		/// <summary>
		/// Adds a field/column at the end of the table.
		/// The implementation should also add a new item at the end of all existing rows,
		/// whose value is either the default value for the specified column type or if
		/// not available the default field value for the type.
		/// </summary>
		/// <param name="fieldInfo">Field information</param>
		protected override void AddFieldCore(NFieldInfo fieldInfo)
		{
			m_SupressTableEvents = true;
			try
			{
				DataColumn column = new DataColumn();
				// Name and type are set while the column is still empty and detached. DataType
				// cannot be changed once a column holds data, and Add checks the name for
				// duplicates.
				SetFieldInfo(column, fieldInfo);
				m_DataTable.Columns.Add(column);
			}
			finally
			{
				m_SupressTableEvents = false;
			}
		}

		/// <summary>
		/// Inserts a field/column at the specified index. The index is guaranteed to be valid.
		/// The implementation should also add a new item in each existing row at the specified index,
		/// whose value is either the default value for the specified column type or if
		/// not available the default field value for the type.
		/// </summary>
		/// <param name="field">Field index.</param>
		/// <param name="fieldInfo">Field information</param>
		protected override void InsertFieldCore(int field, NFieldInfo fieldInfo)
		{
			m_SupressTableEvents = true;
			try
			{
				DataColumn column = new DataColumn();
				SetFieldInfo(column, fieldInfo);
				m_DataTable.Columns.Add(column);
				// SetOrdinal works only on a column that is already in the table, so Add has to
				// run first. Example: with 3 columns and field 1, the new column is added at 3 and
				// then moved to 1, and the old columns 1 and 2 become 2 and 3.
				column.SetOrdinal(field);
			}
			finally
			{
				m_SupressTableEvents = false;
			}
		}

		/// <summary>
		/// Removes the field/column at the specified index. The index is guaranteed to be valid.
		/// </summary>
		/// <param name="field">Field index.</param>
		protected override void RemoveFieldCore(int field)
		{
			m_SupressTableEvents = true;
			try
			{
				m_DataTable.Columns.RemoveAt(field);
			}
			finally
			{
				m_SupressTableEvents = false;
			}
		}

		/// <summary>
		/// Rename the sepcified field to a specified name.
		/// </summary>
		/// <param name="field">Field index.</param>
		/// <param name="newFieldName">New field name.</param>
		protected override void RenameFieldCore(int field, string newFieldName)
		{
			m_SupressTableEvents = true;
			try
			{
				// Renaming to a name another column already has throws DuplicateNameException.
				m_DataTable.Columns[field].ColumnName = newFieldName;
			}
			finally
			{
				m_SupressTableEvents = false;
			}
		}
		#endregion

		#region Event Handlers
		private void Table_ColumnChanged(object sender, DataColumnChangeEventArgs e)
		{
			if (m_SupressTableEvents == true)
				return;

			// IndexOf returns -1 for a row that is not in the Rows collection.
			int rowIndex = m_DataTable.Rows.IndexOf(e.Row);
			if (rowIndex == -1)
				return;

			int fieldIndex = e.Column.Ordinal;
			OnValueChanged(rowIndex, fieldIndex);
		}

		private void Table_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			// Raised for every row action, including Change and Commit, before the notice specific
			// to Add.
			OnDataChanged();

			switch (e.Action)
			{
				// Add
				case DataRowAction.Add:
					// The index is read back from the collection, so rows that were appended and
					// rows that were inserted both report their real position.
					int index = m_DataTable.Rows.IndexOf(e.Row);
					OnRowInserted(index);
					break;

				// Nothing
				case DataRowAction.Nothing:
				// Deletions are reported through RowDeleting/RowDeleted and value edits through
				// ColumnChanged. The combined flag values are listed so that each one is
				// explicitly a no-op.
				case DataRowAction.Delete:
				case DataRowAction.Change:
				case DataRowAction.Rollback:
				case DataRowAction.Commit:
				case DataRowAction.ChangeOriginal:
				case DataRowAction.ChangeCurrentAndOriginal:
				case DataRowAction.Delete | DataRowAction.Change:
				case DataRowAction.Delete | DataRowAction.Rollback:
				case DataRowAction.Change | DataRowAction.Rollback:
				case DataRowAction.Delete | DataRowAction.Change | DataRowAction.Rollback:
					break;
			}
		}

		private void Table_RowDeleting(object sender, DataRowChangeEventArgs e)
		{
			// The index is captured here because a row that has been removed is no longer in the
			// collection by the time RowDeleted fires.
			m_DeletedRowIndex = m_DataTable.Rows.IndexOf(e.Row);
		}

		private void Table_RowDeleted(object sender, DataRowChangeEventArgs e)
		{
			if (m_SupressTableEvents == true)
				return;

			// Only valid right after the matching RowDeleting.
			OnRowRemoved(m_DeletedRowIndex);
		}

		private void Table_TableCleared(object sender, DataTableClearEventArgs e)
		{
			if (m_SupressTableEvents == true)
			{
				return;
			}

			// A clear is reported as a whole-table change, not as one removal per row.
			OnDataChanged();
		}

		private void Columns_CollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			switch (e.Action)
			{
				case CollectionChangeAction.Add:
					break;
				case CollectionChangeAction.Remove:
					break;
				case CollectionChangeAction.Refresh:
					break;
			}
		}
		#endregion

		#region Utility Methods
		private void SetFieldInfo(DataColumn column, NFieldInfo info)
		{
			column.ColumnName = info.Name;
			column.DataType = info.Type;
			column.ReadOnly = info.ReadOnly;
			column.AllowDBNull = info.Nullable;
		}
		#endregion

		#region Fields
		private System.Data.DataTable m_DataTable;
		private bool m_SupressTableEvents;
		/// <summary>
		/// Meaningful only between a RowDeleting event and its RowDeleted event.
		/// </summary>
		private int m_DeletedRowIndex;
		#endregion
	}
}
