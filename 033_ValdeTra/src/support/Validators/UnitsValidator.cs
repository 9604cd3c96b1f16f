/*
 * Turns typed work or material unit text into a float. Only the digits and separators and a
 * permitted suffix are accepted, and anything else raises a FormatException with a localized
 * message. Work input may end in '%'; material input may be followed by MaterialLabel.
 */
using System;
using System.Globalization;
using ValdeTra.Mpp;

namespace ValdeTra.support.Validators
{
    public class UnitsValidator
    {
        readonly Lang _mLang;

        public UnitsValidator(String materialLabel, Lang lang)
        {
            _mLang = lang;
            MaterialLabel = materialLabel;
        }

        /// <summary>
        /// MaterialLabel stays null here, so the material method only accepts text that is a bare
        /// number.
        /// </summary>
        public UnitsValidator( Lang lang)
        {
            _mLang = lang;

        }
        public float GetValidatedUserInputForWork(string input)
        {
            input = input.Replace(" ", "");
            input = input.ToLower();

            string number = "";

            int i = 0;
            // The removal always takes index 0, so digits are only taken while they lead the text.
            // For "50%": '5' and '0' move to the number, leaving "%", and 50 is returned. For
            // "%5", the '%' is removed instead and "5" remains, so it throws.
            while (i < input.Length)
            {
                if (char.IsDigit(input[i]) || input[i].Equals('.')|| input[i].Equals(','))
                {
                    number = number + input[i];
                    input = input.Remove(0, 1);
                }
                else
                {
                    i++;
                }
            }

            
            if (number != "" && (input.Equals("%") || input.Equals("")))
                     return float.Parse(number, CultureInfo.CurrentCulture);
            
            throw new FormatException(_mLang.ValueForKey("kUnits_ErrorMessage"));
        }

        public float GetValidatedUserInputForMaterial(string input)
        {
           
            // Only the text before the first space is kept, so "3 kg" becomes "3" and returns 3.
            input = input.Split (" ".ToCharArray())[0].Trim();
            input = input.ToLower();
        
            string number = "";

            int i = 0;
            while (i < input.Length)
            {
                if (char.IsDigit(input[i]) || input[i].Equals('.') || input[i].Equals(','))
                {
                    number = number + input[i];
                    input = input.Remove(0, 1);
                }
                else
                {
                    i++;
                }
            }

            // The input was lowercased but MaterialLabel was not, so "3kg" matches only a label
            // stored in lowercase, such as "kg".
            if (number != "" && (input.Equals(MaterialLabel) || input.Equals("")))
                return float.Parse(number, CultureInfo.CurrentCulture);
           
            throw new FormatException(_mLang.ValueForKey("kUnits_ErrorMessage"));
        }

        public String MaterialLabel { get; set; }

      
    }
}
