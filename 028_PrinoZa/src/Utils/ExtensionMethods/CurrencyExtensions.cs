/*
 * Converts between the CurrencySymbolPosition enum and the integer codes 0 to 3, using the same
 * order in both directions, so those four values survive a round trip.
 */
using static PrinoZa.ProjectConsumer;

namespace PrinoZa.Utils.ExtensionMethods
{
    public static class CurrencyExtensions
    {
        public static int ToMPPSymbolPosition(this CurrencySymbolPosition value)
        {
            switch (value)
            {
                case CurrencySymbolPosition.Before:
                    {
                        return 0;
                    }
                case CurrencySymbolPosition.After:
                    {
                        return 1;
                    }
                case CurrencySymbolPosition.BeforeWithSpace:
                    {
                        return 2;
                    }
                case CurrencySymbolPosition.AfterWithSpace:
                    {
                        return 3;
                    }
                // Any other enum value gets code 1, the same code as After.
                default:
                    {
                        return 1;
                    }
            }
        }

        /// <summary>
        /// This is the inverse of ToMPPSymbolPosition: 2 maps back to BeforeWithSpace, which maps
        /// to 2 again.
        /// </summary>
        public static CurrencySymbolPosition ToCSOMSymbolPosition(this int value)
        {
            switch (value)
            {
                case 0:
                    {
                        return CurrencySymbolPosition.Before;
                    }
                case 1:
                    {
                        return CurrencySymbolPosition.After;
                    }
                case 2:
                    {
                        return CurrencySymbolPosition.BeforeWithSpace;
                    }
                case 3:
                    {
                        return CurrencySymbolPosition.AfterWithSpace;
                    }
                // Codes outside 0 to 3, negatives included, fall back to After, so 7 becomes After
                // and then 1 on the way back.
                default:
                    {
                        return CurrencySymbolPosition.After;
                    }
            }
        }
    }
}
