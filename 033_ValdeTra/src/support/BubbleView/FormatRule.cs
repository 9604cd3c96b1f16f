using System;
using System.Globalization;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.BubbleView
{
    public enum TestType
    {
        is_equal,
        is_not_equal,
        is_greater_than,
        is_greater_than_or_equal,
        is_less_than,
        is_less_than_or_equal,
        is_between,
        contains,
        does_not_contain
    }

    /// <summary>
    /// Colours the bubbles of the tasks whose field passes the test against Value1 (and Value2
    /// for is_between). Field is a task field id, Test a TestType; colours are HTML colours.
    /// </summary>
    public class FormatRule
    {
        public int Field = -1;
        public int Test;
        public string Value1;
        public string Value2;
        public string BackgroundColor;
        public string TextColor;
        public string BorderColor;

        /// <summary>
        /// Compares the text the task shows in the field; as numbers when both sides are numbers
        /// (a percent sign is dropped), otherwise as text without regard to case.
        /// </summary>
        public bool Matches(Task task)
        {
            if (task == null || Field == -1) return false;
            string text = task.GetTaskFieldText(Field, 0, task.ParentFile.Lang) ?? "";
            switch ((TestType)Test)
            {
                case TestType.is_equal: return Compare(text, Value1) == 0;
                case TestType.is_not_equal: return Compare(text, Value1) != 0;
                case TestType.is_greater_than: return Compare(text, Value1) > 0;
                case TestType.is_greater_than_or_equal: return Compare(text, Value1) >= 0;
                case TestType.is_less_than: return Compare(text, Value1) < 0;
                case TestType.is_less_than_or_equal: return Compare(text, Value1) <= 0;
                case TestType.is_between: return Compare(text, Value1) >= 0 && Compare(text, Value2) <= 0;
                case TestType.contains: return text.IndexOf(Value1 ?? "", StringComparison.OrdinalIgnoreCase) >= 0;
                case TestType.does_not_contain: return text.IndexOf(Value1 ?? "", StringComparison.OrdinalIgnoreCase) < 0;
            }
            return false;
        }

        private static int Compare(string text, string value)
        {
            value = value ?? "";
            decimal a, b;
            if (TryNumber(text, out a) && TryNumber(value, out b)) return a.CompareTo(b);
            return string.Compare(text, value, StringComparison.CurrentCultureIgnoreCase);
        }

        private static bool TryNumber(string s, out decimal d)
        {
            return decimal.TryParse(s.Trim().TrimEnd('%'), NumberStyles.Any, CultureInfo.CurrentCulture, out d);
        }

        /// <summary>
        /// The rule as the view legend shows it, e.g. "% Complete within 1 - 99".
        /// </summary>
        public string ToViewLegendText(MPPFile file)
        {
            ColumnTitle title;
            string field = file.ColumnsTask.TryGetValue(Field, out title) ? title.ToString() : "";
            string test;
            switch ((TestType)Test)
            {
                case TestType.is_not_equal: test = "kDoesNotEquals"; break;
                case TestType.is_greater_than: test = "kGreater"; break;
                case TestType.is_greater_than_or_equal: test = "kGreaterOrEqual"; break;
                case TestType.is_less_than: test = "kLess"; break;
                case TestType.is_less_than_or_equal: test = "kLessOrEqual"; break;
                case TestType.is_between: test = "kWithin"; break;
                case TestType.contains: test = "kContains"; break;
                case TestType.does_not_contain: test = "kDoesNotContain"; break;
                default: test = "kEquals"; break;
            }
            string values = (TestType)Test == TestType.is_between ? Value1 + " - " + Value2 : Value1;
            return field + " " + file.Lang.ValueForKey(test) + " " + values;
        }
    }
}
