/*
 * Reads optional XML attributes, returning the supplied default when the attribute is absent and
 * otherwise converting its text.
 */
using System;
using System.Xml.Linq;

namespace Velvario.Crypto
{
    static class XAttributeExtensionMethods
    {
        public static byte[] Base64ToByteOrDefault(this XAttribute mXAttribute, byte[] mDefaultValue)
        {
            if (mXAttribute == null) return mDefaultValue;
            // A present attribute that is not valid Base64 makes Convert.FromBase64String throw a
            // FormatException.
            return Convert.FromBase64String(mXAttribute.Value);
        }

        public static string ValueOrDefault(this XAttribute mXAttribute, string mDefaultValue)
        {
            if (mXAttribute == null) return mDefaultValue;
            return mXAttribute.Value;
        }

        public static int ToIntOrDefault(this XAttribute mXAttribute, int mDefaultValue)
        {
            if (mXAttribute == null) return mDefaultValue;
            int mValue = mDefaultValue;
            // If the value is present but not an integer, TryParse sets mValue to 0, so the result
            // is 0 rather than the default.
            int.TryParse(mXAttribute.Value, out mValue);
            return mValue;
        }
    }
}
