// Stands in for the data tables of Nevron.Nov.Data (NDataTable, NFieldInfo): rows and fields edited through the Core methods, with change events.
using System;

namespace Nevron.Nov.Data
{
    public class NFieldInfo
    {
        public NFieldInfo(string name, Type type, bool nullable, bool readOnly)
        {
            Name = name;
            Type = type;
            Nullable = nullable;
            ReadOnly = readOnly;
        }

        public string Name { get; private set; }
        public Type Type { get; private set; }
        public bool Nullable { get; private set; }
        public bool ReadOnly { get; private set; }
    }

    public abstract class NDataTable
    {
        public string Name { get; set; }

        public abstract int RowCount { get; }
        public abstract int FieldCount { get; }
        public virtual bool CanAddRow { get { return false; } }
        public virtual bool CanInsertRow { get { return false; } }
        public virtual bool CanRemoveRow { get { return false; } }
        public virtual bool CanAddField { get { return false; } }
        public virtual bool CanInsertField { get { return false; } }
        public virtual bool CanRemoveField { get { return false; } }
        public virtual bool CanRenameField { get { return false; } }

        public event Function<NDataTable> DataChanged;
        public event Function<int, int> ValueChanged;
        public event Function<NDataTable, int> RowInserted;
        public event Function<NDataTable, int> RowRemoved;

        public abstract object GetValue(int row, int field);
        public abstract int GetFieldIndex(string fieldName);
        public abstract NFieldInfo GetFieldInfo(int field);

        public void SetValue(int row, int field, object value)
        {
            SetValueCore(row, field, value);
            OnValueChanged(row, field);
        }

        public void AddRow(params object[] values)
        {
            if (!CanAddRow)
                throw new NotSupportedException("The table cannot add rows.");
            if (values == null || values.Length == 0)
                AddRowCore();
            else
                AddRowCore(values);
            OnRowInserted(RowCount - 1);
        }

        public void InsertRow(int row, params object[] values)
        {
            if (!CanInsertRow)
                throw new NotSupportedException("The table cannot insert rows.");
            if (values == null || values.Length == 0)
                InsertRowCore(row);
            else
                InsertRowCore(row, values);
            OnRowInserted(row);
        }

        public void RemoveRow(int row)
        {
            if (!CanRemoveRow)
                throw new NotSupportedException("The table cannot remove rows.");
            RemoveRowCore(row);
            OnRowRemoved(row);
        }

        public void RemoveAllRows()
        {
            RemoveAllRowsCore();
            OnDataChanged();
        }

        public void AddField(NFieldInfo fieldInfo)
        {
            AddFieldCore(fieldInfo);
            OnDataChanged();
        }

        public void InsertField(int field, NFieldInfo fieldInfo)
        {
            InsertFieldCore(field, fieldInfo);
            OnDataChanged();
        }

        public void RemoveField(int field)
        {
            RemoveFieldCore(field);
            OnDataChanged();
        }

        public void RenameField(int field, string newFieldName)
        {
            RenameFieldCore(field, newFieldName);
            OnDataChanged();
        }

        protected abstract void SetValueCore(int row, int field, object value);
        protected abstract void AddRowCore();
        protected abstract void AddRowCore(object[] values);
        protected abstract void InsertRowCore(int row);
        protected abstract void InsertRowCore(int row, object[] values);
        protected abstract void RemoveRowCore(int row);
        protected abstract void RemoveAllRowsCore();
        protected abstract void AddFieldCore(NFieldInfo fieldInfo);
        protected abstract void InsertFieldCore(int field, NFieldInfo fieldInfo);
        protected abstract void RemoveFieldCore(int field);
        protected abstract void RenameFieldCore(int field, string newFieldName);

        protected void OnDataChanged()
        {
            DataChanged?.Invoke(this);
        }

        protected void OnValueChanged(int row, int field)
        {
            ValueChanged?.Invoke(row, field);
        }

        protected void OnRowInserted(int row)
        {
            RowInserted?.Invoke(this, row);
        }

        protected void OnRowRemoved(int row)
        {
            RowRemoved?.Invoke(this, row);
        }
    }
}
