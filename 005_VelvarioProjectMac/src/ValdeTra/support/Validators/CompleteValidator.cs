/*
 * Turns typed percent-complete text into a float from 0 to 100, or throws a FormatException
 * carrying the localised message.
 */
using System;
using System.Globalization;
using ValdeTra.Mpp;

namespace ValdeTra.support.Validators
{
    /// <summary>
    /// Percent complete as typed: a number from 0 to 100, optionally followed by "%".
    /// </summary>
    public class CompleteValidator
    {
        readonly Lang _mLang;

        public CompleteValidator(Lang lang)
        {
            _mLang = lang;
        }

        public float GetValidatedUserInput(string input)
        {
            // Spaces are dropped anywhere in the text, so "5 0 %" reads as 50. Only one trailing %
            // is cut, and the number is then parsed in the current culture's format.
            input = input.Replace(" ", "");
            if (input.EndsWith("%"))
                input = input.Substring(0, input.Length - 1);

            float value;
            if (float.TryParse(input, NumberStyles.Float, CultureInfo.CurrentCulture, out value) && value >= 0 && value <= 100)
                return value;

            throw new FormatException(_mLang.ValueForKey("kPercent_ErrorMessage"));
        }
    }
}
