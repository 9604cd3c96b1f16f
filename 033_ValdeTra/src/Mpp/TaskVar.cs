/*
 * Appends the variable values of a task list to the file's "TBkndTask" entries. VarMeta gets one
 * 12-byte record per value, and Var2Data gets the length-prefixed bytes of each value. The first
 * task supplies the parent file. It also decides, through UniqueID 0, whether the old entries are
 * trimmed before appending. SetData must run SetValues, SetVarMeta and SetVarData in that order,
 * because SetVarData sizes its buffer from the extraData that SetVarMeta computes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
    internal class TaskVar
    {
        private List<Task> tasks;
        private List<VarValue> varValues;
        private Task first;
        private MPPFile file;
        /// <summary>
        /// Holds the number of bytes the values add to Var2Data: one 4-byte length plus the value
        /// bytes for each value.
        /// </summary>
        private long extraData;

        internal TaskVar(List<Task> alltasks)
        {
            first = alltasks.FirstOrDefault();
            // An empty list leaves tasks and file unset.
            if (first == null) return;
            // Tasks whose IsNull is true contribute no values.
            tasks = alltasks.Where(t => !t.IsNull).ToList();
            file = first.ParentFile;
        }

        internal void SetData()
        {
            SetValues();
            SetVarMeta();
            SetVarData();
        }

        internal void SetValues()
        {
            varValues = new List<VarValue>();
            foreach (Task t in tasks) varValues.AddRange(t.GetVarValues());
        }

        private void SetVarMeta()
        {
            byte[] oldMeta = GetOldMeta();

            // Record layout: value id at +0, name offset at +4, field at +8 as a short, and the
            // constant 2880 at +10 as a short.
            int recordSize = 12; // 4 + 4 + 2 + 2
            long newLength = oldMeta.Length + (varValues.Count * recordSize);
            byte[] newMeta = new byte[newLength];
            Buffer.BlockCopy(oldMeta, 0, newMeta, 0, oldMeta.Length);

            // The int at offset 20 is where the next value will start in Var2Data. Each new record
            // takes the current value, and the counter then moves past that value.
            int nameOffset = MPPUtility.getInt(oldMeta, 20);
            int oldNameOffset = nameOffset;
            int newPosition = oldMeta.Length;

            // The int at offset 8 is adjusted by the number of appended records. This matches the
            // -1 that GetOldMeta applies when it drops one record.
            MPPUtility.IntAdd(newMeta, 8, varValues.Count);

            foreach (VarValue vv in varValues)
            {
                MPPUtility.setInt(newMeta, newPosition, vv.id);
                MPPUtility.setInt(newMeta, newPosition + 4, nameOffset);

                MPPUtility.setShort(newMeta, newPosition + 8, (short) vv.field);
                MPPUtility.setShort(newMeta, newPosition + 10, (short) 2880);

                // The extra 4 is the length prefix SetVarData writes before each value. For
                // example, a start of 100 with values of 6 and 10 bytes gives offsets 100 and 110,
                // a final offset of 124, and extraData of 24.
                nameOffset += vv.value.Length + 4;
                newPosition += recordSize;
            }

            MPPUtility.setInt(newMeta, 20, nameOffset);

            this.extraData = nameOffset - oldNameOffset;
            SetNewMeta(newMeta);
        }

        private byte[] GetOldMeta()
        {
            string directory = "TBkndTask", entry = "VarMeta";
            int head = 24; // header length
            byte[] rawData = file.GetDocumentEntry(1, directory, entry);

            // For the summary task the 24-byte header is kept and the 12 bytes after it are left
            // out. For example, 60 raw bytes become 48: bytes 0–23 stay, and bytes 36–59 move to
            // 24–47.
            if (first.UniqueID == 0)
            {
                // for summary task skip the first 12-byte record after the header
                byte[] preparedData = new byte[rawData.Length - 12];

                Buffer.BlockCopy(rawData, 0, preparedData, 0, head);
                Buffer.BlockCopy(rawData, head + 12, preparedData, head,
                    preparedData.Length - head);

                MPPUtility.IntAdd(preparedData, 8, -1);
                // 82 is the Var2Data header length that GetOldData keeps in this case, so the
                // first new value starts right after that header.
                MPPUtility.setInt(preparedData, 20, 82);
                rawData = preparedData;
            }
            return rawData;
        }

        private void SetNewMeta(byte[] newData)
        {
            string directory = "TBkndTask", entry = "VarMeta";
            file.SetDocumentEntry(1, directory, entry, newData);
        }

        private void SetVarData()
        {
            byte[] oldData = GetOldData();
            // The offsets stored in VarMeta line up with this data only when the old offset at
            // VarMeta position 20 equals oldData.Length. In the summary-task case both are 82.
            long newLength = oldData.Length + extraData;
            byte[] newData = new byte[newLength];
            Buffer.BlockCopy(oldData, 0, newData, 0, oldData.Length);

            int position = oldData.Length;

            foreach (VarValue vv in varValues)
            {
                // Each value is written as a 4-byte length followed by its bytes, in the same
                // order as the VarMeta records.
                MPPUtility.setInt(newData, position, vv.value.Length);
                Buffer.BlockCopy(vv.value, 0, newData, position + 4, vv.value.Length);
                position += vv.value.Length + 4;
            }
            SetNewData(newData);
        }

        private byte[] GetOldData()
        {
            string directory = "TBkndTask", entry = "Var2Data";
            int head = 82; // header length
            byte[] rawData = file.GetDocumentEntry(1, directory, entry);

            // For the summary task only the 82-byte header is kept, so all value data after it is
            // rebuilt from varValues.
            if (first.UniqueID == 0)
            {
                // for summary task keep only the header
                byte[] preparedData = new byte[head];
                Buffer.BlockCopy(rawData, 0, preparedData, 0, head);
                rawData = preparedData;
            }
            return rawData;
        }

        private void SetNewData(byte[] newData)
        {
            string directory = "TBkndTask", entry = "Var2Data";
            file.SetDocumentEntry(1, directory, entry, newData);
        }
    }

    /// <summary>
    /// Holds one value to append: its raw bytes, its record id and its field number, which is
    /// stored as a short.
    /// </summary>
    internal class VarValue
    {
        public byte[] value;
        public int id, field;
    }
}
