/*
 * Derives a column's display title from its numeric ID and sorts titles in natural order. Init
 * takes a base name from the resource or task table of the ColumnTitles instance, or from
 * extraColumns when bit 0x8000 is set. It then lays a custom name over it, looking first in custom
 * and then in enterpriseCustom. IDs missing from the column tables are marked IsNull and get no
 * display name, and so are enterprise or obsolete IDs that have no custom entry. CompareTo orders
 * titles by display name, ignoring case and comparing digit runs by length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;

namespace ValdeTra.Mpp
{
    public class ColumnTitle : IComparable
    {
        /// <summary>
        /// Offset added to UID when the custom name is shown before the base name. For ID 100 this
        /// gives UID 0x1000 + 100 = 4196, so the two display forms of one column get different
        /// UIDs.
        /// </summary>
        public const int CADD = 0x1000;

        public string Name;
        public string CustomName;
        public string DisplayName = "";
        internal bool IsResource;
        internal bool IsEnterprise;
        internal bool IsObsolete;
        internal bool IsExtra;
        public int ID;
        internal bool ShowNameFirst;
        internal bool IsNull;
        public int UID;
        public bool HasCustom;

        internal ColumnTitle(ColumnTitles ct, int id, bool isResource, bool showNameFirst, ValdeTra.Support.Collections.SortedList custom, ValdeTra.Support.Collections.SortedList extraColumns, ValdeTra.Support.Collections.SortedList enterpriseCustom = null)
        {
            Init(ct, id, isResource, showNameFirst, custom, extraColumns, enterpriseCustom);
        }

        /// <summary>
        /// Every derived field is reset before the lookups, so a reused instance keeps nothing from
        /// a previous ID. custom is read for every ID, and extraColumns for every extra ID, with no
        /// null check; enterpriseCustom may be null.
        /// </summary>
        internal void Init(ColumnTitles ct, int id, bool isResource, bool showNameFirst, ValdeTra.Support.Collections.SortedList custom, ValdeTra.Support.Collections.SortedList extraColumns, ValdeTra.Support.Collections.SortedList enterpriseCustom = null)
        {
            ID = id;
            IsResource = isResource;
            ShowNameFirst = showNameFirst;
            UID = ID;
            IsEnterprise = Enterprise(ID, isResource);
            IsObsolete = Obsolete(ID, IsResource);
            IsExtra = ((ID & 0x8000) == 0x8000);
            IsNull = false;
            Name = null;
            HasCustom = false;
            CustomName = null;
            DisplayName = "";

            if (IsResource)
            {
                if (IsExtra)
                {
                    if (extraColumns.ContainsKey(ID)) Name = ((CustomField)extraColumns[ID]).Name;
                }
                else
                {
                    if (ColumnTitles.RESOURCE_COLUMNS_KEYS[ID] != null)
                    {
                        Name = ct.RESOURCE_COLUMNS[ID];
                    }
                    else
                    {
                        IsNull = true;
                    }
                }
            }
            else
            {
                if (IsExtra)
                {
                    if (extraColumns.ContainsKey(ID)) Name = ((CustomField)extraColumns[ID]).Name;
                }
                else
                {
                    // An enterprise task ID first takes its name from enterpriseCustom. The
                    // task-table lookup runs afterwards, so if that table knows the ID its name
                    // replaces this one, and if it doesn't, IsNull is still set.
                    if (IsEnterprise)
                    {
                        if (enterpriseCustom != null) if (enterpriseCustom.ContainsKey(ID))
                        {
                            Name = ((CustomField)enterpriseCustom[ID]).Name;
                        }
                    }

                    if (ColumnTitles.TASK_COLUMNS_KEYS[ID] != null)
                    {
                        Name = ct.TASK_COLUMNS[ID];
                    }
                    else
                    {
                        IsNull = true;
                    }
                }
            }

            if (custom.ContainsKey(ID))
            {
                CustomName = ((CustomField)custom[ID]).Name;
                // An entry whose Name is null or empty leaves HasCustom false. Because the entry
                // exists, the enterprise/obsolete hiding rule below is skipped. CustomField's
                // constructor sets Name to "", so a freshly created entry behaves this way.
                if (CustomName != null && CustomName != string.Empty) HasCustom = true;
            }
            else if (enterpriseCustom != null && enterpriseCustom.ContainsKey(ID))
            {
                CustomName = ((CustomField)enterpriseCustom[ID]).Name;
                if (CustomName != null && CustomName != string.Empty) HasCustom = true;
            }
            else
            {
                if (IsEnterprise || IsObsolete)
                {
                    IsNull = true;
                }
            }

            if (!IsNull)
            {
                if (HasCustom)
                {
                    // With base name Cost and custom name Budget this gives "Cost ( Budget )". The
                    // other branch gives "Budget ( Cost )" and shifts UID by CADD.
                    if (ShowNameFirst)
                    {
                        DisplayName = Name + " ( " + CustomName + " )";
                    }
                    else
                    {
                        DisplayName = CustomName + " ( " + Name + " )";
                        UID += CADD;
                    }
                }
                else
                {
                    DisplayName = Name;
                }
            }
        }

        /// <summary>
        /// Bounds are inclusive. Task IDs: 0x257 to 0x45D (599 to 1117) or 0x469 to 0x472 (1129 to
        /// 1138). Resource IDs: 0x1BE to 0x2AD (446 to 685) or 0x2BC to 0x2CE (700 to 718).
        /// </summary>
        private bool Enterprise(int id, bool isResource)
        {
            bool result;
            if (!isResource)
            {
                result = (((id >= 0x257) && (id <= 0x45D)) || ((id >= 0x469) && (id <= 0x472)));
            }
            else
            {
                result = (((id >= 0x1be) && (id <= 0x2ad)) || ((id >= 0x2bc) && (id <= 0x2ce)));
            }
            return result;
        }

        private bool Obsolete(int id, bool isResource)
        {
            bool result;
            if (!isResource)
            {
                switch (id)
                {
                    case 0x473:
                    case 0x474:
                    case 0x77:
                    case 0x45E:
                    case 0x174:
                    case 0x63:
                    case 0x74:
                        result = true;
                        break;
                    default:
                        result = false;
                        break;
                }
            }
            else
            {
                switch (id)
                {
                    case 0x2d1:
                    case 0x2d0:
                    case 0x110:
                        result = true;
                        break;
                    default:
                        result = false;
                        break;
                }
            }
            return result;
        }

        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Letters are compared by lowercase char code. Once two digits differ at the same index,
        /// the digit runs are followed and the longer run wins. Trace "Text10" against "Text9":
        /// index 4 gives '1' &lt; '9' (result -1, inNumber), the loop stops at the shorter length
        /// 5, and because "Text10" still has a digit there the result becomes 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            string left = ToString();
            string right = obj.ToString();
            int result = 0;
            int minLength = Math.Min(left.Length, right.Length);
            bool inNumber = false;
            string lowerLeft = left.ToLower();
            string lowerRight = right.ToLower();
            char[] leftChars = left.ToCharArray();
            char[] rightChars = right.ToCharArray();
            char[] lowerLeftChars = lowerLeft.ToCharArray();
            char[] lowerRightChars = lowerRight.ToCharArray();
            for (int i = 0; i < minLength; i++)
            {
                // Inside a digit run, result keeps the first differing digit's verdict while both
                // sides continue with digits. The side that runs out of digits first is the
                // shorter number and sorts first. For "A2b" against "A10", index 2 has a digit
                // only on the right, so the result is -1.
                if (inNumber)
                {
                    bool leftIsDigit = char.IsDigit(leftChars[i]);
                    bool rightIsDigit = char.IsDigit(rightChars[i]);
                    if (!(leftIsDigit && rightIsDigit))
                    {
                        if (leftIsDigit) result = 1;
                        if (rightIsDigit) result = -1;
                        inNumber = false;
                        break;
                    }
                }
                else
                {
                    if (lowerLeftChars[i] != lowerRightChars[i])
                    {
                        result = ((lowerLeftChars[i] < lowerRightChars[i]) ? -1 : 1);
                        if (char.IsDigit(leftChars[i]) && char.IsDigit(rightChars[i]))
                        {
                            inNumber = true;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            // A digit run still open at the shorter length is decided by which string continues
            // with a digit there. The right-hand check runs last, so it wins if both continue.
            if (inNumber)
            {
                if (left.Length > minLength)
                {
                    if (char.IsDigit(leftChars[minLength]))
                        result = 1;
                }
                if (right.Length > minLength)
                {
                    if (char.IsDigit(rightChars[minLength]))
                        result = -1;
                }
            }
            // Strings that match up to the shorter length put the shorter one first; texts that
            // differ only in case return 0.
            if (result == 0)
            {
                if (left.Length > minLength)
                    result = 1;
                if (right.Length > minLength)
                    result = -1;
            }
            return result;
        }
    }
}
