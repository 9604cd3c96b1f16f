/*
 * Adapts any DbDataReader to NDbDataReader by forwarding each member. The caller moves through
 * rows with Read and reads each field by its ordinal.
 */
using Nevron.Nov.Data;
using System;
using System.Data.Common;

namespace Nevron.Nov.Internal
{
    class NMacSqlDataReader<DbDataReaderType> : NDbDataReader where DbDataReaderType : DbDataReader
    {
        private DbDataReaderType m_DataReader;

        public NMacSqlDataReader(DbDataReaderType reader)
        {
            this.m_DataReader = reader;
        }

        public override int FieldCount
        {
            get
            {
                return this.m_DataReader.FieldCount;
            }
        }

        public override void Close()
        {
            this.m_DataReader.Close();
        }

        public override string GetFieldName(int ordinal)
        {
            return this.m_DataReader.GetName(ordinal);
        }

        public override Type GetFieldType(int ordinal)
        {
            return this.m_DataReader.GetFieldType(ordinal);
        }

        /// <summary>
        /// A SQL NULL comes back as DBNull.Value, not as null.
        /// </summary>
        public override object GetRowValue(int ordinal)
        {
            return this.m_DataReader.GetValue(ordinal);
        }

        public override bool Read()
        {
            // Read must return true before row values can be read, and it returns false once no
            // rows remain.
            return this.m_DataReader.Read();
        }
    }
}
