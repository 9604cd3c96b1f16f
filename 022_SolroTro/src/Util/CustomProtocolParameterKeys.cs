/*
 * Lists the only parameter names a custom-protocol link may carry; IsUrlValid rejects links with
 * any other name.
 */
using System;
using System.Collections.Generic;

namespace SolroTro.Util
{
    public static class CustomProtocolParameterKeys
    {
        public const string Type = "type";
        public const string Data = "data";


        /// <summary>
        /// Builds a new set on every call, so callers may change it freely.
        /// </summary>
        public static HashSet<string> GetAllRecognizedParameters()
        {
            HashSet<string> set = new HashSet<string>();
            set.Add(Type);
            set.Add(Data);
            return set;
        }
    }
}
