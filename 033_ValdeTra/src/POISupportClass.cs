using System;
using System.IO;
using System.Globalization;
using System.Linq;

internal class POISupportClass
{

    /// <summary>
    /// Shared 512-byte source buffers for FillArray. block_0 relies on a new array being
    /// zero-filled, and neither buffer may be written to elsewhere.
    /// </summary>
    private static byte[] block_0 = new byte[512];
    private static byte[] block_255 = new byte[512];
    static POISupportClass()
    {
        // Fills block_255 once so FillArray can copy 0xFF runs of up to 512 bytes with a block
        // copy.
        for (int i = 0; i < block_255.Length; i++)
            block_255[i] = 255;
    }

    /// <summary>
    /// Reads a number of characters from the current source Stream and writes 
    /// the data to the target array at the specified index.
    /// </summary>
    /// <param name="sourceStream">The source Stream to read from</param>
    /// <param name="target">Contains the array of caracteres read from the source Stream.</param>
    /// <param name="start">The starting index of the target array.</param>
    /// <param name="count">The maximum number of characters to read from the source Stream.</param>
    /// <returns>The number of characters read. The number will be less than or equal to count depending on the data available in the source Stream. 
    /// </returns>
    internal static int ReadInput(System.IO.Stream sourceStream, ref byte[] target, int start, int count)
    {
        // The scratch buffer matches the length of target so that start and count address the same
        // positions in both arrays.
        byte[] receiver = new byte[target.Length];
        // Stream.Read may return fewer than count bytes, and returns 0 at end of stream, so only
        // bytesRead positions are copied.
        int bytesRead = sourceStream.Read(receiver, start, count);

        // Only the positions from start to start + bytesRead are copied, so the rest of target
        // keeps its earlier contents.
        for (int i = start; i < start + bytesRead; i++)
            target[i] = (byte)receiver[i];

        return bytesRead;
    }

    /// <summary>
    /// Reads a number of characters from the current source TextReader and writes 
    /// the data to the target array at the specified index.
    /// </summary>
    /// <param name="sourceTextReader">The source TextReader to read from</param>
    /// <param name="target">Contains the array of caracteres read from the source TextReader.</param>
    /// <param name="start">The starting index of the target array.</param>
    /// <param name="count">The maximum number of characters to read from the source TextReader.</param>
    /// <returns>The number of characters read. The number will be less than or equal to count depending on the data available in the source TextReader. 
    /// </returns>
    internal static int ReadInput(System.IO.TextReader sourceTextReader, ref byte[] target, int start, int count)
    {
        // Characters are read into a scratch array as long as target so that indexes line up, then
        // narrowed to bytes.
        char[] charArray = new char[target.Length];
        // TextReader.Read returns the number of characters read, which may be fewer than count; at
        // end of input it returns 0.
        int bytesRead = sourceTextReader.Read(charArray, start, count);

        // Each character keeps only its low byte, so any character above 255 loses its high bits.
        for (int index = start; index < start + bytesRead; index++)
            target[index] = (byte)charArray[index];

        return bytesRead;
    }

    /// <summary>
    /// This method returns the literal value received
    /// </summary>
    /// <param name="literal">The literal to return</param>
    /// <returns>The received value</returns>
    internal static long Identity(long literal)
    {
        return literal;
    }

    /// <summary>
    /// This method returns the literal value received
    /// </summary>
    /// <param name="literal">The literal to return</param>
    /// <returns>The received value</returns>
    internal static ulong Identity(ulong literal)
    {
        return literal;
    }

    /// <summary>
    /// This method returns the literal value received
    /// </summary>
    /// <param name="literal">The literal to return</param>
    /// <returns>The received value</returns>
    internal static float Identity(float literal)
    {
        return literal;
    }

    /// <summary>
    /// This method returns the literal value received
    /// </summary>
    /// <param name="literal">The literal to return</param>
    /// <returns>The received value</returns>
    internal static double Identity(double literal)
    {
        return literal;
    }

    /// <summary>
    /// Fills mLength bytes of mArray from mOffset with mValue. Runs of 0 or 0xFF up to 512 bytes
    /// use a block copy from the shared buffers; everything else uses a plain loop.
    /// </summary>
    internal static void FillArray(byte[] mArray, int mOffset, int mLength, byte mValue)
    {
        // The 512 limit matches the size of the shared buffers; a longer run would read past the
        // end of the source in BlockCopy.
        if (mValue == 0xff && mLength <= 512)
        {
            Buffer.BlockCopy(block_255, 0, mArray, mOffset, mLength);
        }
        else if (mValue == 0 && mLength <= 512)
        {
            Buffer.BlockCopy(block_0, 0, mArray, mOffset, mLength);
        }
        else
            for (int i = mOffset; i < mOffset + mLength; i++)
                mArray[i] = mValue;
    }

    /// <summary>
    /// Fills the whole array; for a 0 or 0xFF value, an array longer than 512 bytes takes the loop
    /// path.
    /// </summary>
    internal static void FillArray(byte[] mArray, byte mValue)
    {
        POISupportClass.FillArray(mArray, 0, mArray.Length, mValue);
    }

    /// <summary>
    /// This method casts a byte array to a signed byte array.
    /// </summary>
    /// <param name="sbyteArray">The byte array to cast</param>
    /// <returns>The converted object</returns>
    internal static byte[] ToByteArray(byte[] sbyteArray)
    {
        // Returns the same array instance with no copy, so the caller and the result share
        // storage.
        return sbyteArray;
    }

    /// <summary>
    /// This method creates a byte array from a string, reducing the Unicode char
    /// to its ordinal value, which is what the specs say we're supposed to do.
    /// <p/>
    /// Typically used when writing out a string to a byte array.
    /// </summary>
    /// <param name="sourceString">The string to create the byte array from</param>
    /// <returns>The resulting byte array</returns>
    internal static byte[] ToByteArray(System.String sourceString)
    {
        // Gives one byte per UTF-16 code unit, so a string of length 5 becomes a 5-byte array.
        byte[] byteArray = new byte[sourceString.Length];
        for (int index = 0; index < sourceString.Length; index++)
        {
            // converts to byte by taking just the LSB.
            byteArray[index] = (byte)sourceString[index];
        }

        return byteArray;
    }

    /// <summary>
    /// This method converts a byte array into an signed byte array.
    /// </summary>
    /// <param name="byteArray">The array to convert</param>
    /// <returns>The resulting signed byte array</returns>
    internal static byte[] ToSByteArray(byte[] byteArray)
    {
        // Returns the same array instance; changes made through the result also show in the
        // argument.
        return byteArray;
    }

    /// <summary>
    /// Provides platform-independent text number formatting common operations.
    /// </summary>
    internal class TextNumberFormat
    {
        /// <summary>
        /// The NumberFormatInfo representing the culture-specific information for the format
        /// </summary>
        NumberFormatInfo numberFormat;

        /// <summary>
        /// The number formatting type .
        /// </summary>
        int numberFormatType;

        /// <summary>
        /// The group indicator for the numeric values.
        /// </summary>
        bool groupingActivated;

        /// <summary>
        /// The number separator
        /// </summary>
        string separator;

        /// <summary>
        /// The member order fixes the integer values (General 0, Number 1, Currency 2, Percent 3)
        /// that are stored in numberFormatType and compared in the switches.
        /// </summary>
        enum formatTypes
        {
            General, Number, Currency, Percent
        }


        /// <summary>
        /// The maximum number of integer digits that can be set
        /// </summary>
        int maxIntDigits;

        /// <summary>
        /// The minimum number of integer digits that can be set
        /// </summary>
        int minIntDigits;

        /// <summary>
        /// The maximum number of fraction digits that can be set
        /// </summary>
        int maxFractionDigits;

        /// <summary>
        /// The minimum number of fraction digits that can be set
        /// </summary>
        int minFractionDigits;

        /// <summary>
        /// Creates the number format
        /// </summary>
        internal TextNumberFormat()
        {
            // The default constructor uses a fresh invariant NumberFormatInfo, not the current
            // culture.
            numberFormat = new NumberFormatInfo();
            numberFormatType = (int)formatTypes.General;
            groupingActivated = true;
            // The separator is taken once at construction time, so it follows whichever
            // NumberFormatInfo has already been assigned.
            separator = GetSeparator((int)formatTypes.General);
            maxIntDigits = 127;
            minIntDigits = 1;
            maxFractionDigits = 3;
            minFractionDigits = 0;
        }

        /// <summary>
        /// Creates a format by using the current culture
        /// </summary>
        /// <param name="theType">The type of format wanted</param>
        /// <param name="digits">The int digits defined by the subclass using this class</param>
        private TextNumberFormat(formatTypes theType, int digits)
        {
            // The digits argument is not used; the digit limits always start at 127/1/3/0.
            numberFormat = NumberFormatInfo.CurrentInfo;
            numberFormatType = (int)theType;
            groupingActivated = true;
            separator = GetSeparator((int)theType);
            maxIntDigits = 127;
            minIntDigits = 1;
            maxFractionDigits = 3;
            minFractionDigits = 0;
        }

        /// <summary>
        /// Creates a format by using the specified culture
        /// </summary>
        /// <param name="theType">The type of format wanted</param>
        /// <param name="cultureNumberFormat">The specified culture</param>
        /// <param name="digits">The int digits defined by the subclass using this class</param>
        private TextNumberFormat(formatTypes theType, CultureInfo cultureNumberFormat, int digits)
        {
            numberFormat = cultureNumberFormat.NumberFormat;
            numberFormatType = (int)theType;
            groupingActivated = true;
            separator = GetSeparator((int)theType);
            maxIntDigits = 127;
            minIntDigits = 1;
            maxFractionDigits = 3;
            minFractionDigits = 0;
        }

        /// <summary>
        /// Gets a number format instance for the current culture
        /// </summary>
        /// <returns>A TextNumberFormat instance for the current culture</returns>
        internal static TextNumberFormat getTextNumberInstance()
        {
            TextNumberFormat numberFormat = new TextNumberFormat(formatTypes.Number, 3);
            return numberFormat;
        }

        /// <summary>
        /// Gets a number format instance for the current culture and in currency format
        /// </summary>
        /// <returns>A TextNumberFormat instance for the current culture in currency format</returns>
        internal static TextNumberFormat getTextNumberCurrencyInstance()
        {
            TextNumberFormat currentFormat = new TextNumberFormat(formatTypes.Currency, 3);
            return currentFormat;
        }

        /// <summary>
        /// Gets a number format instance for the current culture and in percentage format
        /// </summary>
        /// <returns>A TextNumberFormat instance for the current culture in percentage format</returns>
        internal static TextNumberFormat getTextNumberPercentInstance()
        {
            TextNumberFormat numberFormat = new TextNumberFormat(formatTypes.Percent, 3);
            return numberFormat;
        }

        /// <summary>
        /// Gets a number format
        /// </summary>
        /// <param name="culture">The culture to apply</param>
        /// <returns>A TextNumberFormat instance with the specified culture</returns>
        internal static TextNumberFormat getTextNumberInstance(CultureInfo culture)
        {
            TextNumberFormat numberFormat = new TextNumberFormat(formatTypes.Number, culture, 3);
            return numberFormat;
        }

        /// <summary>
        /// Gets a number format in currency format
        /// </summary>
        /// <param name="culture">The culture to apply</param>
        /// <returns>A TextNumberFormat instance with the specified culture in currency format</returns>
        internal static TextNumberFormat getTextNumberCurrencyInstance(CultureInfo culture)
        {
            TextNumberFormat numberFormat = new TextNumberFormat(formatTypes.Currency, culture, 3);
            return numberFormat;
        }

        /// <summary>
        /// Gets a number format in percentage format
        /// </summary>
        /// <param name="culture">The culture to apply</param>
        /// <returns>A TextNumberFormat instance with the specified culture in percentage format</returns>
        internal static TextNumberFormat getTextNumberPercentInstance(CultureInfo culture)
        {
            TextNumberFormat numberFormat = new TextNumberFormat(formatTypes.Percent, culture, 3);
            return numberFormat;
        }

        /// <summary>
        /// Gets the maximum number of integer digits thats been set
        /// </summary>
        internal int MaxIntDigits
        {
            get
            {
                return maxIntDigits;
            }
            set
            {
                maxIntDigits = value;
            }
        }

        /// <summary>
        /// Gets the minimum number of integer digits that can be set
        /// </summary>
        internal int MinIntDigits
        {
            get { return minIntDigits; }
            set { minIntDigits = value; }
        }

        /// <summary>
        /// Gets the maximum number of fraction digits that can be set
        /// </summary>
        internal int MaxFractionDigits
        {
            get
            {
                return maxFractionDigits;
            }
            set
            {
                maxFractionDigits = value;
            }
        }

        /// <summary>
        /// Gets the minimum number of fraction digits that can be set
        /// </summary>
        internal int MinFractionDigits
        {
            get { return minFractionDigits; }
            set { minFractionDigits = value; }
        }

        /// <summary>
        /// Gets or sets the group indicator for the numeric values.
        /// </summary>
        internal bool GroupingUsed
        {
            get
            {
                return groupingActivated;
            }
            set
            {
                groupingActivated = value;
            }
        }

        /// <summary>
        /// Gets the current format string related to the current culture format and the current instance type 
        /// </summary>
        /// <returns>A String representing the current format string</returns>
        private string GetCurrentFormatString()
        {
            // For General and Number, the format string is "n" with no digit count. FormatDouble
            // and FormatLong then append maxFractionDigits after it, so with 3 max digits the
            // result is "n3".
            string formatString = "n";

            switch (numberFormatType)
            {
                //"c" is Currency number format.
                case (int)formatTypes.Currency:
                    formatString = "c";
                    break;
                //"N" is Number number format. 
                case (int)formatTypes.General:
                    formatString = "n";
                    break;
                //"N" is Number number format.
                case (int)formatTypes.Number:
                    formatString = "n";
                    break;
                //"p" is Percent number format.
                case (int)formatTypes.Percent:
                    formatString = "p";
                    break;
            }
            return formatString;
        }

        /// <summary>
        /// Gets the current culture separator.
        /// </summary>
        /// <param name="numberFormatType">The number format type to operate with</param>
        /// <returns>The current culture separator.</returns>
        private string GetSeparator(int numberFormatType)
        {
            //Initializes the separator with a blank.
            string theSeparator = " ";

            switch (numberFormatType)
            {
                case (int)formatTypes.Currency:
                    theSeparator = numberFormat.CurrencyGroupSeparator;
                    break;
                case (int)formatTypes.General:
                    theSeparator = numberFormat.NumberGroupSeparator;
                    break;
                case (int)formatTypes.Number:
                    theSeparator = numberFormat.NumberGroupSeparator;
                    break;
                case (int)formatTypes.Percent:
                    theSeparator = numberFormat.PercentGroupSeparator;
                    break;
            }

            return theSeparator;
        }

        /// <summary>
        /// Formats a number use the current instance format
        /// </summary>
        /// <param name="number">The number to format</param>
        /// <returns>A formatted number using the current instance format</returns>
        internal string FormatDouble(double number)
        {
            if (groupingActivated)
            {
                // With grouping off, the group separator is removed from the formatted text
                // afterwards; it is never left out of the format string itself.
                return number.ToString(GetCurrentFormatString() + maxFractionDigits.ToString(), numberFormat);
            }
            else
            {
                // Replace removes every occurrence of the separator. In cultures where the
                // separator is a space, any other space in the output is removed too.
                return number.ToString(GetCurrentFormatString() + maxFractionDigits.ToString(), numberFormat).Replace(separator, "");
            }
        }

        /// <summary>
        /// Formats a number use the current instance format
        /// </summary>
        /// <param name="number">The number to format</param>
        /// <returns>A formatted number using the current instance format</returns>
        internal string FormatLong(long number)
        {
            if (groupingActivated)
            {
                return number.ToString(GetCurrentFormatString() + maxFractionDigits.ToString(), numberFormat);
            }
            else
            {
                return number.ToString(GetCurrentFormatString() + maxFractionDigits.ToString(), numberFormat).Replace(separator, "");
            }
        }

        /// <summary>
        /// Established if the specified object is equal to the current object
        /// </summary>
        /// <param name="textNumberObject">The object to be compared</param>
        /// <returns>True or false depending if the objects are equals or not</returns>
        public override bool Equals(System.Object textNumberObject)
        {
            // Two instances are equal only when they are the same object; matching settings do not
            // make them equal.
            return Object.ReferenceEquals(this, textNumberObject);
        }

        /// <summary>
        /// Gets a clone for the current instance
        /// </summary>
        /// <returns>A clone for the current instance</returns>
        internal object Clone()
        {
            // Returns the same instance, so changing the "clone" also changes the original.
            return this;
        }

        /// <summary>
        /// The hashcode for this object
        /// </summary>
        /// <returns>The hashcode for this object</returns>
        public override int GetHashCode()
        {
            // Kept consistent with the reference equality used in Equals.
            return base.GetHashCode();
        }
    }
}
