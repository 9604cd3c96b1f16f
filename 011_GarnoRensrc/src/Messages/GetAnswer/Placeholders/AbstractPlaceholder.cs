/*
 * Base for every placeholder handler: Handle replaces each occurrence of PlaceholderName in the
 * text with a single value from GetValue.
 */
using System;

namespace GarnoRen.src.Messages.GetAnswer.Placeholders
{
    public abstract class AbstractPlaceholder
    {
        public abstract string PlaceholderName { get; }
        public abstract string GetValue();

        public string Handle(string input)
        {
            // Null or empty input comes back unchanged, and GetValue is not called.
            if (string.IsNullOrEmpty(input))
                return input;

           string value = GetValue();

            return input.Replace(PlaceholderName, value);
        }
    }
}
