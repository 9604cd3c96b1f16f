using System;
namespace ValdeTra.Mpp
{
	
	/// <summary> This class provides base processing to allow individual MPXTask
	/// and MPXResource instances to convert MPX record data stored
	/// as objects into Strings by key.
	/// </summary>
	
	public class MPXRecord
	{
		/// <summary> Accessor method used to retrieve the parent MPPFile instance to which
		/// this record belongs.
		/// 
		/// </summary>
		/// <returns>Instances of MPPFile containing this record</returns>
		internal virtual MPPFile ParentFile
		{
			get
			{
				return m_mpx;
			}
			
			set
			{
				m_mpx = value;
			}
		}
		
		/// <summary> The instance of MPXFile to which this record belongs</summary>
		private MPPFile m_mpx;
		
		/// <summary> Object array containing all of the data within this record</summary>
		private System.Object[] m_array;
		/// <summary>
		/// Two to three decimals: 3 prints as "3.00" and 1.125 as "1.125".
		/// </summary>
		private static readonly System.String DECIMAL_FORMAT = "0.00#";

		/// <summary> Class constructor protected as this class does not make sense to a
		/// consumer of this library.
		/// 
		/// </summary>
		/// <param name="mpx">the parent MPPFile instance to which this record belongs
		/// </param>
        /// <seealso cref="MPPFile">
		/// </seealso>
		/// <param name="size">the number of fields in the underlying record</param>
		protected internal MPXRecord(MPPFile mpx, int size)
		{
			m_mpx = mpx;
			// The number of field slots is fixed here. Every key passed to put or get must lie in
			// 0..size-1, or IndexOutOfRangeException is thrown.
			m_array = new System.Object[size];
		}

		/// <summary> Produces a textual representation of an object based based on class
		/// type.
		/// 
		/// </summary>
		/// <param name="o">the object to represent textually
		/// 
		/// </param>
		private System.String format(System.Object o)
		{
			System.String record;
			
			if (o == null)
			{
				// A null field becomes empty, so it adds only a delimiter and can be stripped from
				// the end of the line.
				record = "";
			}
			else
			{
				if (o is bool)
				{
					record = (((bool) o) == true)?"Yes":"No";
				}
				else
				{
					// Only float and double go through DECIMAL_FORMAT, in the current culture.
					// Decimals stored by putCurrency, putUnits and putPercentage fall through to
					// their own ToString.
					if (o is float || o is double)
					{
						record = System.Convert.ToDouble(o).ToString(DECIMAL_FORMAT);
					}
					else
					{
						if (o is MPXRate)
						{
							// Rates need the parent file's currency format, so a record without a
							// parent file throws here.
							record = ((MPXRate) o).ToString(m_mpx.CurrencyFormat);
						}
						else
						{
							record = o.ToString();
						}
					}
				}
			}
			return record;
		}

		/// <summary> Transforms the underlying object array into an MPX representation in
		/// a textual string form.
		/// 
		/// </summary>
		/// <param name="code">the numeric code associated with the record
		/// 
		/// </param>
		protected internal virtual System.String toString(int code)
		{
			// Line layout is the record code followed by each field, each preceded by the
			// delimiter, and a field containing the delimiter is wrapped in quotes. Example with
			// ',': code 70 with fields "A", "x,y", null gives 70,A,"x,y" and CRLF.
			System.Text.StringBuilder buffer = new System.Text.StringBuilder(System.Convert.ToString(code));
			char delimiter = m_mpx.Delimiter;
			System.String record;
			for (int i = 0; i < m_array.Length; i++)
			{
				record = format(m_array[i]);
				buffer.Append(delimiter);
				if (record != null)
				{
					if (record.IndexOf(delimiter) != - 1)
					{
						buffer.Append('"');
						buffer.Append(record);
						buffer.Append('"');
					}
					else
					{
						buffer.Append(record);
					}
				}
			}
			// Empty trailing fields are dropped, so code 70 with fields "A", null, null ends as
			// "70,A".
			stripTrailingDelimiters(buffer, delimiter);
			buffer.Append("\r\n");
			return buffer.ToString();
		}


		/// <summary> Transforms the subset of the underlying object array designated by
		/// the MPP type array into a textual MPX representation in
		/// a textual string form.
		/// 
		/// </summary>
		/// <param name="code">the numeric code associated with the record
		/// 
		/// </param>
		/// <param name="fields">an integer array containing the numeric field type
		/// codes (specific to each record type).  This allows output to be 
		/// generated in an order not consistent with the internal representation
		/// of the data.
		/// 
		/// </param>
		protected internal virtual System.String toString(int code, int[] fields)
		{
			System.Text.StringBuilder buffer = new System.Text.StringBuilder(System.Convert.ToString(code));
			char delimiter = m_mpx.Delimiter;
			System.String record;
			int type;
			for (int i = 0; i < fields.Length; i++)
			{
				type = fields[i];
				// A -1 entry ends the list, and entries after it are never written. Every other
				// entry indexes the field array directly.
				if (type == - 1)
					break;
				record = format(get(type));
				buffer.Append(delimiter);
				if (record != null)
				{
					if (record.IndexOf(delimiter) != - 1)
					{
						buffer.Append('"');
						buffer.Append(record);
						buffer.Append('"');
					}
					else
					{
						buffer.Append(record);
					}
				}
			}
			stripTrailingDelimiters(buffer, delimiter);
			buffer.Append("\r\n");
			return buffer.ToString();
		}

		/// <summary> Strip off any trailing delimiters.</summary>
		/// <param name="buffer">StringBuilder instance containing the current output
		/// </param>
		/// <param name="delimiter">the current delimiter character
		/// </param>
		private void  stripTrailingDelimiters(System.Text.StringBuilder buffer, char delimiter)
		{
			int index = buffer.Length - 1;
			// Stops at index 0, so the first character, which belongs to the record code, is never
			// removed. An empty buffer stays empty.
			while (index > 0 && buffer[index] == delimiter)
			{
				index--;
			}
			buffer.Length = index + 1;
		}
		
		/// <summary> General method to store an object in the underlying data structure by key</summary>
		/// <param name="key">The index of the object in the internal representation
		/// </param>
		/// <param name="mValue">The object to store in the underlying structure
		/// </param>
		protected internal virtual void  put(int key, System.Object mValue)
		{
			m_array[key] = mValue;
		}
		
		/// <summary> Method to store character values</summary>
		/// <param name="key">the index of the object in the internal representation
		/// </param>
		/// <param name="mValue">The value to store under that key
		/// </param>
		/// <seealso cref="put(int,object)">
		/// </seealso>
		protected internal virtual void  put(int key, char mValue)
		{
			// The cast selects the object overload. Without it the call would bind back to this
			// method and recurse forever.
			put(key, (System.Object) mValue);
		}
		
		/// <summary> Method to store integer values.</summary>
		/// <param name="key">the index of the object in the internal representation
		/// </param>
		/// <param name="mValue">The value to store under that key
		/// </param>
		/// <seealso cref="put(int,object)">
		/// </seealso>
		protected internal virtual void  put(int key, int mValue)
		{
			// The cast is needed for the same reason as in the char overload.
			put(key, (System.Object) mValue);
		}
		
		/// <summary> Method to store boolean values.</summary>
		/// <param name="key">the index of the object in the internal representation
		/// </param>
		/// <param name="mValue">The value to store under that key
		/// </param>
		/// <seealso cref="put(int,object)">
		/// </seealso>
		protected internal virtual void  put(int key, bool mValue)
		{
			// The cast is needed for the same reason as in the char overload.
			put(key, (System.Object) (mValue?true:false));
		}
		
		/// <summary> Method to store <code>DateTime</code> values.</summary>
		/// <param name="key">the index of the object in the internal representation
		/// </param>
		/// <param name="mValue">The value to store under that key
		/// </param>
		/// <seealso cref="put(int,object)">
		/// </seealso>
		protected internal virtual void  putDate(int key, System.DateTime mValue)
		{
			put(key, mValue);
		}
		
		/// <summary> Method to store currency values.</summary>
		/// <param name="key">the index of the object in the internal representation
		/// </param>
		/// <param name="mValue">The value to store under that key
		/// </param>
		/// <seealso cref="put(int,object)">
		/// </seealso>
		protected internal virtual void  putCurrency(int key, decimal mValue)
		{
			put(key, mValue);
		}
		
		/// <summary> Stores a number in the underlying structure by key<p>
		/// Note: This method is just a wrapper calling the putCurrency method.
		/// It is intended to ensure that MPX data is properly cast according to
		/// MPX format.</p>
		/// 
		/// </summary>
		/// <param name="key">the index of the object in the internal representation
		/// </param>
		/// <param name="mValue">the value to store
		/// </param>
		/// <seealso cref="putCurrency">
		/// </seealso>
		protected internal virtual void  putUnits(int key, decimal mValue)
		{
			putCurrency(key, mValue);
		}
		
		/// <summary> Stores a number in the underlying structure by key<p>
		/// Note: This method is just a wrapper calling the putCurrency method.
		/// It is intended to ensure that MPX data is properly cast according to
		/// MPX format.</p>
		/// 
		/// </summary>
		/// <param name="key">the index of the object in the internal representation
		/// </param>
		/// <param name="mValue">the value to store
		/// </param>
		/// <seealso cref="putCurrency">
		/// </seealso>
		protected internal virtual void  putPercentage(int key, decimal mValue)
		{
			putCurrency(key, mValue);
		}
		
		/// <summary> Method to store <code>DateTime</code> values in the representation
		/// characteristic of MPX times.<p>
		/// Note: This method is just a wrapper calling the putDate method.</p>
		/// 
		/// </summary>
		/// <param name="key">the index of the object in the internal representation
		/// </param>
		/// <param name="mValue">the value to store
		/// </param>
		/// <seealso cref="putDate">
		/// </seealso>
		protected internal virtual void  putTime(int key, System.DateTime mValue)
		{
			putDate(key, mValue);
		}
		
		/// <summary> Retrieves an object from the underlying data structure by key</summary>
		/// <param name="key">the index of the object in the internal representation
		/// </param>
		/// <returns>the object stored at that index
		/// 
		/// </returns>
		protected internal virtual System.Object get(int key)
		{
			return m_array[key];
		}
		
		/// <summary> Retrieves an byte value from the internal data representation using the
		/// specified key.
		/// 
		/// </summary>
		/// <param name="key">the index of the object in the internal representation
		/// </param>
		/// <returns>a byte value at the supplied index
		/// 
		/// </returns>
		protected internal virtual byte getByteValue(int key)
		{
			// An empty slot converts to 0, and decimal.MinValue also maps to 0. Any other value is
			// rounded to the nearest integer, ties to even, and values outside 0..255 throw
			// OverflowException.
			decimal value_Renamed = System.Convert.ToDecimal(get(key));
			byte result;
			if (value_Renamed == decimal.MinValue)
			{
				result = (byte) 0;
			}
			else
			{
				result = System.Convert.ToByte(value_Renamed);
			}
			return result;
		}
		
		/// <summary> Retrieves an boolean value from the internal data representation using the
		/// specified key.
		/// 
		/// </summary>
		/// <param name="key">the index of the object in the internal representation
		/// </param>
		/// <returns>a boolean value at the supplied index
		/// 
		/// </returns>
		protected internal virtual bool getBooleanValue(int key)
		{
			System.Object value_Renamed = get(key);
			bool result;
			try
			{
				// Stored NumericBoolean values are read directly. Any other type, null included,
				// fails here and falls back to Convert.ToBoolean. The strings "True" and "false"
				// parse, while other strings throw FormatException out of the catch.
				result = System.Convert.ToBoolean(((NumericBoolean) value_Renamed).booleanValue());
			}
			catch (System.Exception)
			{
				result = System.Convert.ToBoolean(value_Renamed);
			}
			bool returnResult;
			// Null always reads as false.
			if (value_Renamed == null)
			{
				returnResult = false;
			}
			else
			{
				returnResult = result;
			}
			return returnResult;
		}
		
		/// <summary> Retrieves an boolean value from the internal data representation using the
		/// specified key.
		/// 
		/// </summary>
		/// <param name="key">the index of the object in the internal representation
		/// </param>
		/// <returns>a boolean value at the supplied index
		/// 
		/// </returns>
		/// <seealso cref="getBooleanValue">
		/// </seealso>
		protected internal virtual bool getNumericBooleanValue(int key)
		{
			return getBooleanValue(key);
		}
		
		/// <summary> Retrieves a char value from the internal data representation using the
		/// specified key.
		/// 
		/// </summary>
		/// <param name="key">the index of the object in the internal representation
		/// </param>
		/// <returns>a char value at the supplied index
		/// 
		/// </returns>
		protected internal virtual char getCharValue(int key)
		{
			// An empty slot reads as '\0', and a stored int is taken as a character code.
			char value_Renamed = System.Convert.ToChar(get(key));
			char result;
			if (value_Renamed == System.Convert.ToChar(0))
			{
				result = '\x0000';
			}
			else
			{
				result = value_Renamed;
			}
			return result;
		}
		
		/// <summary> Retrieves an int value from the internal data representation using the
		/// specified key.
		/// 
		/// </summary>
		/// <param name="key">the index of the object in the internal representation
		/// </param>
		/// <returns>a int value at the supplied index
		/// 
		/// </returns>
		protected internal virtual int getIntValue(int key)
		{
			System.Object value_Renamed = get(key);
			// Null converts to 0. Doubles are rounded to the nearest integer, ties to even, and
			// values outside the int range throw OverflowException.
			int result = System.Convert.ToInt32(value_Renamed);
			int returnResult;
			if (value_Renamed == null)
			{
				returnResult = 0;
			}
			else
			{
				returnResult = result;
			}
			return returnResult;
		}
		
		/// <summary> Retrieves an float value from the internal data representation using the
		/// specified key.
		/// 
		/// </summary>
		/// <param name="key">the index of the object in the internal representation
		/// </param>
		/// <returns>a float value at the supplied index
		/// 
		/// </returns>
		protected internal virtual float getFloatValue(int key)
		{
			// An empty slot reads as 0.
			float value_Renamed = System.Convert.ToSingle(get(key));
			float result;
			if (value_Renamed == Single.NaN)
			{
				result = 0.0f;
			}
			else
			{
				result = value_Renamed;
			}
			return result;
		}
		
		/// <summary> Retrieves an double value from the internal data representation using the
		/// specified key.
		/// 
		/// </summary>
		/// <param name="key">the index of the object in the internal representation
		/// </param>
		/// <returns>a double value at the supplied index
		/// 
		/// </returns>
		protected internal virtual double getDoubleValue(int key)
		{
			// The value passes through decimal, so NaN, infinities and doubles beyond decimal's
			// range throw OverflowException, and the result is limited to decimal's precision.
			return getDoubleValue(System.Convert.ToDecimal(get(key)));
		}
		
		/// <summary> Converts a decimal value into a double.
		/// 
		/// </summary>
		/// <param name="mValue">the value to convert
		/// </param>
		/// <returns>the value as a double
		/// 
		/// </returns>
		protected internal virtual double getDoubleValue(decimal mValue)
		{
			return decimal.ToDouble(mValue);
		}
	}
}
