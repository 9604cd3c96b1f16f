/*
 * Parses lag text like the base validator, but also accepts minus signs so that negative lags such
 * as "-2d" give a Duration of -2 with the day unit. It uses the base class's spelling lists
 * through GetTimeUnit.
 */
using ValdeTra.Mpp;
using ValdeTra.Support;
using System;
using System.Globalization;

namespace ValdeTra.support.Validators
{
    public class LagValidator : DurationValidator
    {
        public LagValidator(MPPFile file) : base(file)
        {
        }

        public override Duration GetValidatedUserInput(string input)
        {
            input = input.Replace(" ", "");
            input = input.ToLower();

            string number = "";

            int i = 0;
            while (i < input.Length)
            {
                // A '-' anywhere is moved into the number, so "2-d" gives "2-". The culture parse
                // below then rejects that.
                if (char.IsDigit(input[i]) || input[i].Equals('.') || input[i].Equals(',') || input[i].Equals('-'))
                {
                    number = number + input[i];
                    input = input.Remove(i, 1);
                }
                else
                {
                    i++;
                }
            }

            DurationTimeUnits timeUnit = new DurationTimeUnits(null, null);

            if (input.StartsWith("?") || input.EndsWith("?"))
            {
                input = input.Replace("?", "");
            }

            if (input != "")
            {
                timeUnit = GetTimeUnit(input);
            }

            float parsedNumber;
            if (timeUnit != null)
            {
                // float.Parse with only a provider allows a leading sign and thousands separators.
                // It throws a FormatException for an empty number such as the one from "d".
                parsedNumber = float.Parse(number, CultureInfo.CurrentCulture);
            }
            else
            {
                throw new FormatException(m_File.Lang.ValueForKey("kDuration_ErrorMessage"));
            }

            return new Duration(parsedNumber, timeUnit);
        }
    }
}
