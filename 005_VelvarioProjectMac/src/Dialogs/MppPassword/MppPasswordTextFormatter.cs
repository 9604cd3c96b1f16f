/*
 * Caps text in a field at MaximumPasswordLength characters and passes values through as plain
 * strings.
 */
using Foundation;
using AppKit;

namespace Velvario.ProjectMac.Dialogs.MppPassword
{
    public class MppPasswordTextFormatter : NSFormatter
    {
        public const int MaximumPasswordLength = 31;

        public MppPasswordTextFormatter() : base()
        {
            
        }

        /// <summary>
        /// Longer input is rejected, with newString set to its first 31 characters, which AppKit
        /// shows in place of the edit; pasting 40 characters keeps the first 31. Null and empty
        /// strings are accepted as they are.
        /// </summary>
        public override bool IsPartialStringValid(string partialString, out string newString, out NSString error)
        {
            if (!string.IsNullOrEmpty(partialString) && partialString.Length > MaximumPasswordLength)
            {
                newString = partialString.Substring(0, MaximumPasswordLength);
                error = new NSString("");

                return false;
            }

            newString = partialString;
            error = new NSString("");

            return true;
        }

        /// <summary>
        /// A null value displays as an empty string.
        /// </summary>
        public override string StringFor(NSObject value)
        {
            var result = value?.ToString();

            return result ?? string.Empty;
        }

        public override bool GetObjectValue(out NSObject obj, string str, out NSString error)
        {
            obj = new NSString(str);
            error = new NSString("");

            return true;
        }
    }
}
