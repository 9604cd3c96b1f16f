/*
 * Stores one int per column in FieldTypes, addressed by position through the indexer.
 */
using System.Collections.Generic;

namespace VelvaRa
{
    public class Header
    {
        public List<int> FieldTypes = new List<int>();

        /// <summary>
        /// Keys outside 0..Count-1 throw ArgumentOutOfRangeException, and the setter never grows
        /// the list.
        /// </summary>
        public int this[int key]
        {
            get
            {
                return FieldTypes[key];
            }
            set
            {
                FieldTypes[key] = value;
            }
        }
    }
}
