using System;
using System.IO;

namespace ValdeTra.util
{

    /// <summary>
    /// An int kept in _value and tied to a fixed byte offset. Bytes are read or written only by
    /// readFromBytes and writeToBytes.
    /// </summary>
    internal class IntegerField : FixedField
    {
        private int _value;
        private int _offset;
        /// <summary>
        /// create the field with a specified offset and no predefined
        /// value. Must subsequently set the field </summary>
        /// <param name="offset">the offset into the byte stream </param>
        internal IntegerField(int offset)
        {
            // Only negative offsets are rejected here.
            if (offset < 0)
            {
                throw new IndexOutOfRangeException("negative offset");
            }
            _offset = offset;
        }

        /// <summary>
        /// create the field with the given value
        /// </summary>
        /// <param name="offset">the offset into the byte stream </param>
        /// <param name="value">the field's value used to initialize the bytes
        /// in the byte array </param>
        internal IntegerField(int offset, int value) : this(offset)
        {
            set(value);
        }

        /// <summary>
        /// create the field from existing data
        /// </summary>
        /// <param name="offset">the offset into the byte stream </param>
        /// <param name="data">the byte array </param>
        internal IntegerField(int offset, byte[] data) : this(offset)
        {
            readFromBytes(data);
        }

        /// <summary>
        /// create the field from existing data, and write the value to the data
        /// </summary>
        /// <param name="offset">the offset into the byte stream </param>
        /// <param name="value">the field's value used to initialize the bytes
        /// in the byte array </param>
        /// <param name="data">the byte array </param>
        internal IntegerField(int offset, int value, byte[] data) : this(offset)
        {
            set(value, data);
        }

        

        /// <summary>
        /// Get the value of the field
        /// </summary>
        /// <returns>the value of the field</returns>
        internal virtual int get()
        {
            return _value;
        }

        /// <summary>
        /// Set the value of the field
        /// </summary>
        /// <param name="value">the value of the field </param>
        internal virtual void set(int value)
        {
            // Changes only the cached value; no byte array is touched until writeToBytes.
            _value = value;
        }

        /// <summary>
        /// Set the value and write to data at same time
        /// </summary>
        /// <param name="value">the value of the field </param>
        /// <param name="data">the byte array to which to write the value </param>
        internal virtual void set(int value, byte[] data)
        {
            _value = value;
            writeToBytes(data);
        }

        /// <summary>
        /// Populate a value from the byte array provided
        /// </summary>
        /// <param name="data">the byte data from which to extract the value </param>
        public virtual void readFromBytes(byte[] data)
        {
            // Little-endian: bytes 01 00 00 00 at the offset give 1.
            _value = util.LittleEndian.getInt(data, _offset);
        }

        /// <summary>
        /// read the value from an input stream
        /// </summary>
        /// <param name="stream"> the input stream from which to read the value </param>
        public virtual void readFromStream(Stream stream)
        {
            // Reads from the current stream position; _offset is not used.
            _value = util.LittleEndian.readInt(stream);
        }

        /// <summary>
        /// write the value out to the specified byte array at the assigned
        /// offset
        /// </summary>
        /// <param name="data">the data to which the value is to be written</param>
        public virtual void writeToBytes(byte[] data)
        {
            util.LittleEndian.putInt(data, _offset, _value);
        }

        /// <returns>a string representation of this integer</returns>
        public virtual string toString()
        {
            // This is a separate method, not an override of ToString.
            return _value.ToString();
        }
    }
}
