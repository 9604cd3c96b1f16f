using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using ValdeTra.Mpp;
using ValdeTra.support.SharedMPPFieldTypes;

namespace ValdeTra.support.CopyPasteCutDelete
{
    /// <summary>
    /// The fields a copied task or resource carries beside the ones its clipboard class holds:
    /// the numbered custom fields (Text1-30, Number1-20, Flag1-20, Date, Start, Finish, Cost,
    /// Duration and Outline Code 1-10).
    /// </summary>
    public static class OthersFieldsHelper
    {
        private const string CustomFields = "(TEXT|NUMBER|FLAG|DATE|START|FINISH|COST|DURATION|OUTLINE_CODE)[0-9]+$";

        public static readonly List<int> OtherTaskFieldsList = ColumnFields("^TASK_" + CustomFields);
        public static readonly List<int> OtherResourceFieldsList = ColumnFields("^RESOURCE_" + CustomFields);

        private static List<int> ColumnFields(string pattern)
        {
            Regex regex = new Regex(pattern);
            return typeof(Column).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.IsLiteral && f.FieldType == typeof(int) && regex.IsMatch(f.Name))
                .Select(f => (int)f.GetRawConstantValue())
                .OrderBy(id => id)
                .ToList();
        }

        /// <summary>
        /// True for the empty value of its type: an empty string, false, zero, the default date or
        /// a zero duration. Any other object counts as set.
        /// </summary>
        public static bool IsSharedObjectDefault(object sharedObject)
        {
            switch (sharedObject)
            {
                case string s:
                    return string.IsNullOrEmpty(s);
                case bool b:
                    return !b;
                case decimal d:
                    return d == 0m;
                case int i:
                    return i == 0;
                case System.DateTime dt:
                    return dt == default;
                case SDuration sd:
                    return sd.Duration == 0m;
                default:
                    return false;
            }
        }
    }
}
