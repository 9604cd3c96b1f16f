using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValdeTra.Support.Collections;
using ValdeTra.src.support.RiskManagement;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The outline codes of a project: the value lists (lookup tables) of the task and resource
    /// outline code fields, as the TBkndOutlCode block stores them. Every value has a unique ID,
    /// the key a task or resource value refers to; a field's table is keyed by the field ID with
    /// its class (0x0B400000 for tasks, 0x0C400000 for resources) and by the GUID the field's
    /// properties name.
    /// </summary>
    public partial class OutlineCode
    {
        private const int TASK_FIELD_CLASS = 0x0B400000;
        private const int RESOURCE_FIELD_CLASS = 0x0C400000;
        private const int FIELD_PROPS_KEY = 71303169;
        private const int VALUE_TEXT = 22;
        private const int VALUE_META = 23;
        private const int FIXED_ITEM_SIZE = 14;
        private const int FIXED2_ITEM_SIZE = 34;
        private const int PROPS_RECORD_SIZE = 88;
        private const string DIRECTORY = "TBkndOutlCode";
        private static readonly byte[] MAGIC = { 0xBA, 0xAD, 0xDF, 0xFA };

        /// <summary>
        /// The stored bytes of each value (var data 22), by unique ID.
        /// </summary>
        public SortedList LookupTableValues = new SortedList();

        /// <summary>
        /// The 8-byte block stored beside each value (var data 23), by unique ID.
        /// </summary>
        public SortedList LookupTableMeta = new SortedList();

        /// <summary>
        /// Every value definition, by unique ID (OutlineDefinition.Item).
        /// </summary>
        public SortedList LookupTable = new SortedList();

        public Dictionary<int, List<OutlineDefinition>> LookupTables = new Dictionary<int, List<OutlineDefinition>>();
        public Dictionary<Guid, List<OutlineDefinition>> LookupTablesByGuid = new Dictionary<Guid, List<OutlineDefinition>>();

        /// <summary>
        /// The code mask, one MaskCode a level, keyed by level - 1.
        /// </summary>
        public SortedList MaskTable = new SortedList();

        /// <summary>
        /// The mask block as read from the project properties, written back unchanged.
        /// </summary>
        public byte[] MaskData;

        public List<FieldProps> tasksProps = new List<FieldProps>();
        public List<FieldProps> resourcesProps = new List<FieldProps>();

        private MPPFile m_file;

        public class MaskCode
        {
            public int Level;
            public int Sequence;
            public int Length;
            public string Separator = "";
        }

        /// <summary>
        /// The properties of one outline code field: its ID with class and the GUID of its lookup
        /// table.
        /// </summary>
        public class FieldProps
        {
            public int fieldId;
            public int fieldType;
            public Guid fieldGuid = Guid.Empty;
            public bool isResource;
        }

        /// <summary>
        /// Fills the text and the full code of every value once the mask is known.
        /// </summary>
        public void ProcessCodes()
        {
            UpdateValues();
        }

        /// <summary>
        /// Builds the table of each field named in the properties from the values carrying its
        /// GUID, in unique ID order.
        /// </summary>
        public void ProcessProps()
        {
            UpdateValues();
            LookupTables.Clear();
            LookupTablesByGuid.Clear();
            foreach (FieldProps props in tasksProps.Concat(resourcesProps))
            {
                int key = TableKey(props.fieldId, props.isResource);
                if (LookupTables.ContainsKey(key)) continue;
                List<OutlineDefinition> list = props.fieldGuid == Guid.Empty ? new List<OutlineDefinition>() :
                    Definitions().Where(d => d.Id == props.fieldGuid && d.Level > 0).ToList();
                LookupTables[key] = list;
                if (props.fieldGuid != Guid.Empty) LookupTablesByGuid[props.fieldGuid] = list;
            }
        }

        /// <summary>
        /// The full code of the value with the given unique ID, "" for none.
        /// </summary>
        public string GetCode(int index)
        {
            OutlineDefinition def = LookupTable[index] as OutlineDefinition;
            if (def != null) return def.Value ?? string.Empty;
            return Text(LookupTableValues[index] as byte[]);
        }

        public OutlineDefinition GetDefByValue(int fieldId, string value)
        {
            List<OutlineDefinition> list;
            if (!LookupTables.TryGetValue(TableKey(fieldId), out list)) return null;
            return list.FirstOrDefault(d => d.Value == value);
        }

        /// <summary>
        /// Creates the table of a field (or returns the one it has). The risk table takes the GUID
        /// the risk management recognises it by.
        /// </summary>
        public FieldProps AddNewLookupTable(int fieldId, bool isRisk)
        {
            bool isResource = IsResourceKey(fieldId);
            int key = TableKey(fieldId);
            FieldProps props = FindProps(key);
            if (props == null)
            {
                props = new FieldProps
                {
                    fieldId = key,
                    fieldGuid = isRisk ? RiskManagementSystem.RiskFieldGuid : Guid.NewGuid(),
                    isResource = isResource
                };
                (isResource ? resourcesProps : tasksProps).Add(props);
            }

            List<OutlineDefinition> list;
            if (!LookupTables.TryGetValue(key, out list))
            {
                list = new List<OutlineDefinition>();
                LookupTables[key] = list;
            }
            LookupTablesByGuid[props.fieldGuid] = list;
            return props;
        }

        /// <summary>
        /// Adds a first-level value to the table of a field, creating the table when it has none.
        /// A value the table already holds is returned as it is.
        /// </summary>
        public OutlineDefinition AddLookupValue(int fieldId, string value)
        {
            int key = TableKey(fieldId);
            FieldProps props = FindProps(key);
            if (props == null || !LookupTables.ContainsKey(key)) props = AddNewLookupTable(key, false);
            List<OutlineDefinition> list = LookupTables[key];

            OutlineDefinition def = list.FirstOrDefault(d => d.Level <= 1 && d.ValueItem == value);
            if (def != null) return def;

            int item = NextUniqueId();
            def = new OutlineDefinition
            {
                Row = item,
                Item = item,
                Parent = 0,
                Level = 1,
                Id = props.fieldGuid,
                Value = value,
                ValueItem = value
            };
            LookupTable[item] = def;
            LookupTableValues[item] = Encoding.Unicode.GetBytes(value ?? "");
            LookupTableMeta[item] = new byte[8];
            list.Add(def);
            return def;
        }

        /// <summary>
        /// Removes a value and the values below it from the table of a field.
        /// </summary>
        public void RemoveLookupValue(int fieldId, OutlineDefinition def)
        {
            if (def == null) return;
            List<OutlineDefinition> list;
            LookupTables.TryGetValue(TableKey(fieldId), out list);
            foreach (OutlineDefinition child in Definitions().Where(d => d.Parent == def.Item && d.Item != def.Item && d.Level > def.Level).ToList())
            {
                RemoveLookupValue(fieldId, child);
            }
            if (list != null) list.Remove(def);
            RemoveValue(def.Item);
        }

        /// <summary>
        /// Removes the table of a field, its values and its properties.
        /// </summary>
        public void RemoveLookupTable(int fieldId)
        {
            int key = TableKey(fieldId);
            List<OutlineDefinition> list;
            if (LookupTables.TryGetValue(key, out list))
            {
                foreach (OutlineDefinition def in list) RemoveValue(def.Item);
                LookupTables.Remove(key);
                foreach (Guid guid in LookupTablesByGuid.Where(p => p.Value == list).Select(p => p.Key).ToList())
                {
                    LookupTablesByGuid.Remove(guid);
                }
            }
            tasksProps.RemoveAll(p => TableKey(p.fieldId, p.isResource) == key);
            resourcesProps.RemoveAll(p => TableKey(p.fieldId, p.isResource) == key);
        }

        /// <summary>
        /// Writes the values into the TBkndOutlCode block of the file: per value a fixed record
        /// (row, unique ID, parent, level), a second fixed record (value GUID, table GUID) and the
        /// var data 23 and 22 (text without terminator).
        /// </summary>
        internal void SetData(MPPFile file)
        {
            m_file = file;
            List<OutlineDefinition> defs = Definitions().ToList();
            int count = defs.Count;

            byte[] fixedMeta = Header(16 + count * 10, count, count * FIXED_ITEM_SIZE);
            byte[] fixedData = new byte[count * FIXED_ITEM_SIZE];
            byte[] fixed2Meta = Header(16 + count * 10, count, count * FIXED2_ITEM_SIZE);
            byte[] fixed2Data = new byte[count * FIXED2_ITEM_SIZE];

            List<KeyValuePair<int, byte[]>> varItems = new List<KeyValuePair<int, byte[]>>();
            List<int> varIds = new List<int>();

            for (int i = 0; i < count; i++)
            {
                OutlineDefinition def = defs[i];
                int meta = 16 + i * 10;
                MPPUtility.setShort(fixedMeta, meta + 2, def.Level > 0 ? 2 : 1);
                MPPUtility.setInt(fixedMeta, meta + 4, i * FIXED_ITEM_SIZE);
                MPPUtility.setShort(fixedMeta, meta + 8, def.Level > 0 ? 0x1D3 : 0x183);
                int offset = i * FIXED_ITEM_SIZE;
                MPPUtility.setInt(fixedData, offset, def.Row);
                MPPUtility.setInt(fixedData, offset + 4, def.Item);
                MPPUtility.setInt(fixedData, offset + 8, def.Parent);
                MPPUtility.setShort(fixedData, offset + 12, def.Level);

                MPPUtility.setInt(fixed2Meta, meta + 4, i * FIXED2_ITEM_SIZE);
                MPPUtility.setShort(fixed2Meta, meta + 8, 0x1F);
                offset = i * FIXED2_ITEM_SIZE;
                if (def.Level > 0) MPPUtility.setGuid(fixed2Data, offset, Guid.NewGuid());
                MPPUtility.setGuid(fixed2Data, offset + 16, def.Id);
                MPPUtility.setShort(fixed2Data, offset + 32, def.Level > 0 ? 0x15 : 0);

                byte[] metaBlock = LookupTableMeta[def.Item] as byte[] ?? new byte[8];
                varItems.Add(new KeyValuePair<int, byte[]>(VALUE_META, metaBlock));
                varIds.Add(def.Item);

                byte[] text = !string.IsNullOrEmpty(def.ValueItem) ? Encoding.Unicode.GetBytes(def.ValueItem) : LookupTableValues[def.Item] as byte[];
                if (text != null && text.Length > 0)
                {
                    LookupTableValues[def.Item] = text;
                    varItems.Add(new KeyValuePair<int, byte[]>(VALUE_TEXT, text));
                    varIds.Add(def.Item);
                }
            }

            int dataSize = varItems.Sum(v => v.Value.Length + 4);
            byte[] varMeta = new byte[24 + varItems.Count * 12];
            MPPUtility.SetBytes(varMeta, 0, MAGIC, 0, 4);
            MPPUtility.setInt(varMeta, 8, varItems.Count);
            MPPUtility.setInt(varMeta, 20, dataSize);
            byte[] var2Data = new byte[dataSize];
            int position = 0;
            for (int i = 0; i < varItems.Count; i++)
            {
                MPPUtility.setInt(varMeta, 24 + i * 12, varIds[i]);
                MPPUtility.setInt(varMeta, 24 + i * 12 + 4, position);
                MPPUtility.setShort(varMeta, 24 + i * 12 + 8, varItems[i].Key);
                MPPUtility.setShort(varMeta, 24 + i * 12 + 10, 0x1640);
                MPPUtility.setInt(var2Data, position, varItems[i].Value.Length);
                MPPUtility.SetBytes(var2Data, position + 4, varItems[i].Value, 0, varItems[i].Value.Length);
                position += varItems[i].Value.Length + 4;
            }

            file.SetDocumentEntry(1, DIRECTORY, "FixedMeta", fixedMeta);
            file.SetDocumentEntry(1, DIRECTORY, "FixedData", fixedData);
            file.SetDocumentEntry(1, DIRECTORY, "Fixed2Meta", fixed2Meta);
            file.SetDocumentEntry(1, DIRECTORY, "Fixed2Data", fixed2Data);
            file.SetDocumentEntry(1, DIRECTORY, "VarMeta", varMeta);
            file.SetDocumentEntry(1, DIRECTORY, "Var2Data", var2Data);
        }

        /// <summary>
        /// Writes the field properties (field ID, table GUID) into the custom field block of the
        /// task and resource Props, after the field names SetProps114 has put there.
        /// </summary>
        internal void SetPropsData()
        {
            if (m_file == null) return;
            SetPropsData("TBkndTask", tasksProps, false);
            SetPropsData("TBkndRsc", resourcesProps, true);
        }

        private void SetPropsData(string directory, List<FieldProps> props, bool isResource)
        {
            byte[] data = m_file.GetDocumentEntry(1, directory, "Props");
            int recordCount = MPPUtility.getShort(data, 12);
            int position = 16;
            for (int i = 0; i < recordCount && position + 12 <= data.Length; i++)
            {
                int size = MPPUtility.getInt(data, position);
                if (MPPUtility.getInt(data, position + 4) != FIELD_PROPS_KEY)
                {
                    position += 12 + size;
                    continue;
                }

                int start = position + 12;
                int tailStart = Math.Min(size, MPPUtility.getInt(data, start) + 4);
                List<FieldProps> records = props.GroupBy(p => TableKey(p.fieldId, isResource)).Select(g => g.First()).ToList();
                byte[] tail = new byte[32 + records.Count * PROPS_RECORD_SIZE];
                if (size >= tailStart + 24)
                {
                    MPPUtility.SetBytes(tail, 0, data, start + tailStart, 24);
                }
                else
                {
                    MPPUtility.setInt(tail, 0, 8);
                    MPPUtility.setInt(tail, 4, 8);
                    MPPUtility.setInt(tail, 12, 8);
                    MPPUtility.setInt(tail, 16, 8);
                }
                MPPUtility.setInt(tail, 24, records.Count);
                MPPUtility.setInt(tail, 28, records.Count * PROPS_RECORD_SIZE);
                for (int r = 0; r < records.Count; r++)
                {
                    int offset = 32 + r * PROPS_RECORD_SIZE;
                    MPPUtility.setInt(tail, offset, TableKey(records[r].fieldId, isResource));
                    MPPUtility.setInt(tail, offset + 4, 8);
                    MPPUtility.setInt(tail, offset + 8, -1);
                    MPPUtility.setInt(tail, offset + 12, isResource ? 0xFFFF : 7);
                    MPPUtility.setInt(tail, offset + 16, unchecked((int)0xFFFF0000));
                    MPPUtility.setGuid(tail, offset + 36, records[r].fieldGuid);
                }

                int newSize = tailStart + tail.Length;
                int delta = newSize - size;
                byte[] result = new byte[data.Length + delta];
                Buffer.BlockCopy(data, 0, result, 0, start + tailStart);
                Buffer.BlockCopy(tail, 0, result, start + tailStart, tail.Length);
                Buffer.BlockCopy(data, start + size, result, start + newSize, data.Length - start - size);
                MPPUtility.setInt(result, position, newSize);
                MPPUtility.IntAdd(result, 0, delta);
                MPPUtility.IntAdd(result, 4, delta);
                m_file.SetDocumentEntry(1, directory, "Props", result);
                return;
            }
        }

        private static byte[] Header(int length, int count, int dataSize)
        {
            byte[] data = new byte[length];
            MPPUtility.SetBytes(data, 0, MAGIC, 0, 4);
            MPPUtility.setInt(data, 4, 4);
            MPPUtility.setInt(data, 8, count);
            MPPUtility.setInt(data, 12, dataSize);
            return data;
        }

        private IEnumerable<OutlineDefinition> Definitions()
        {
            return LookupTable.Values.OfType<OutlineDefinition>().OrderBy(d => d.Item);
        }

        private void UpdateValues()
        {
            foreach (OutlineDefinition def in Definitions())
            {
                byte[] data = LookupTableValues[def.Item] as byte[];
                if (data != null) def.ValueItem = Text(data);
            }
            foreach (OutlineDefinition def in Definitions())
            {
                def.Value = FullCode(def, 0);
            }
        }

        /// <summary>
        /// The code of a value with its parents' codes in front, each followed by the separator the
        /// mask gives its level ("." without a mask).
        /// </summary>
        private string FullCode(OutlineDefinition def, int depth)
        {
            OutlineDefinition parent = def.Level > 1 ? LookupTable[def.Parent] as OutlineDefinition : null;
            if (parent == null || parent == def || parent.Level <= 0 || depth > 100) return def.ValueItem ?? "";
            MaskCode mask = MaskTable[parent.Level - 1] as MaskCode;
            string separator = mask != null && !string.IsNullOrEmpty(mask.Separator) ? mask.Separator : ".";
            return FullCode(parent, depth + 1) + separator + def.ValueItem;
        }

        private void RemoveValue(int item)
        {
            LookupTable.Remove(item);
            LookupTableValues.Remove(item);
            LookupTableMeta.Remove(item);
        }

        private int NextUniqueId()
        {
            int max = 0;
            foreach (object key in LookupTable.Keys.Concat(LookupTableValues.Keys))
            {
                if (key is int && (int)key > max) max = (int)key;
            }
            return max + 1;
        }

        private FieldProps FindProps(int key)
        {
            return tasksProps.Concat(resourcesProps).FirstOrDefault(p => TableKey(p.fieldId, p.isResource) == key);
        }

        private static string Text(byte[] data)
        {
            return data != null ? MPPUtility.getUnicodeString(data, 0, data.Length) : string.Empty;
        }

        private static bool IsResourceKey(int fieldId)
        {
            return (fieldId & unchecked((int)0xFFFF0000)) == RESOURCE_FIELD_CLASS;
        }

        /// <summary>
        /// The key of a field's table; a field ID without class is taken as a task field.
        /// </summary>
        private static int TableKey(int fieldId)
        {
            return TableKey(fieldId, IsResourceKey(fieldId));
        }

        private static int TableKey(int fieldId, bool isResource)
        {
            return (isResource ? RESOURCE_FIELD_CLASS : TASK_FIELD_CLASS) | fieldId & 0xFFFF;
        }
    }
}
