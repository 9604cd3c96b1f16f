using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The project currency: its symbol, digits, symbol placement (0 "$1", 1 "1$", 2 "$ 1",
    /// 3 "1 $") and ISO code, kept as the position of the code in CURRENCIES.
    /// </summary>
    public class CurrencySettings
    {
        private const string DEFAULT_CURRENCY = "USD";

        private static readonly Dictionary<string, string> s_currencies = BuildCurrencies();

        /// <summary>
        /// The ISO codes of the currencies of every region, in alphabetical order.
        /// </summary>
        public static readonly string[] CURRENCIES = s_currencies.Keys.OrderBy(k => k, StringComparer.Ordinal).ToArray();

        public string CurrencySymbol = "$";
        public int CurrencyDigits = 2;
        public int SymbolPosition = 0;
        public int CurrencyName = Array.IndexOf(CURRENCIES, DEFAULT_CURRENCY);

        /// <summary>
        /// The symbol of each currency, by ISO code.
        /// </summary>
        public static Dictionary<string, string> GetCurrenciesDictionary()
        {
            return new Dictionary<string, string>(s_currencies);
        }

        public string getCurrencyName()
        {
            return (CurrencyName >= 0 && CurrencyName < CURRENCIES.Length) ? CURRENCIES[CurrencyName] : DEFAULT_CURRENCY;
        }

        /// <summary>
        /// An unknown code keeps the current currency.
        /// </summary>
        public void setCurrencyName(string name)
        {
            int index = Array.IndexOf(CURRENCIES, name);
            if (index >= 0) CurrencyName = index;
        }

        private static Dictionary<string, string> BuildCurrencies()
        {
            SortedDictionary<string, string> result = new SortedDictionary<string, string>(StringComparer.Ordinal);
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                try
                {
                    RegionInfo region = new RegionInfo(culture.Name);
                    if (!string.IsNullOrEmpty(region.ISOCurrencySymbol) && !result.ContainsKey(region.ISOCurrencySymbol))
                        result.Add(region.ISOCurrencySymbol, region.CurrencySymbol);
                }
                catch (ArgumentException)
                {
                }
            }
            if (!result.ContainsKey(DEFAULT_CURRENCY)) result.Add(DEFAULT_CURRENCY, "$");
            return new Dictionary<string, string>(result);
        }
    }
}
