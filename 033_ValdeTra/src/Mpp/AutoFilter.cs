/*
 * Holds the operands of a column auto filter. AutoFilterValue keeps two item slots, First and
 * Second, which Add fills in order and isValid checks against the filter type. AutoFilterListItem
 * pairs two such values joined by AndOr, and counts as valid only when Value1 has a real filter
 * type and both values pass their own check. AutoFilterItemValue wraps one operand and picks its
 * display text. AutoFilterListItemGenericTag is a list entry with preset values and a localized
 * "(All)" or "(Custom...)" label.
 */
using System;
using ValdeTra.Support.Collections;
using ValdeTra; 

namespace ValdeTra.Mpp
{
    public class AutoFilterValue
    {
        /// <summary>
        /// Starts with exactly two AutoFilterItemValue entries. First and Second cast index 0 and 1
        /// back to that type.
        /// </summary>
        public ArrayList Values;
        /// <summary>
        /// Slot that the next Add call writes into.
        /// </summary>
        private int Index;

        public enum DataTypes {STRING = 21,
                                BOOL = 17,
                                PERCENT = 5,
                                COST = 9,
                                DURATION = 6,
                                WORK = 8,
                                DATE = 27,
                                ENUMERATION = 3,
                                INT = 37,
                                TIME = 4,
                                ENUM_TYPE = 29,
                                SHORT = 20};

        public enum ValueEnum {VALUE = 1, FIELD = 7, READ = 0};
        public ValueEnum ValueType;
        public AutoFilter.FilterType.FilterTypesEnum FilterType;
        public DataTypes DataType;

        public AutoFilterValue()
        {
            Values = new ArrayList();
            Values.Add(new AutoFilterItemValue());
            Values.Add(new AutoFilterItemValue());
            Index = 0;
        }

        /// <summary>
        /// Reads the wrapped operand in slot 0. If the slot is null, the getter gives null.
        /// </summary>
        public Object First
        {
            get
            {
                return (Values[0] != null) ? (Values[0] as AutoFilterItemValue).Value: null;
            }

            set 
            {
                (Values[0] as AutoFilterItemValue).Value = value;
            }
        }

        public Object Second
        {
            get
            {
                return (Values[1] != null) ? (Values[1] as AutoFilterItemValue).Value: null;
            }

            set 
            {
                (Values[1] as AutoFilterItemValue).Value = value;
            }
        }

        /// <summary>
        /// Stores the object itself in the slot, in place of the wrapper there. Index is clamped to
        /// the last slot, so successive calls set it 0, 1, 1, and a third call overwrites slot 1.
        /// </summary>
        public void Add(Object Value)
        {
            Values[Index] = Value;			
            Index = ((Math.Min(Index + 1, Values.Count-1)));
        }

        /* Checks wether the newly entered value is reasonable
         * and returns true or false
         */

        public Boolean isValid()
        {
            // NONE needs both operands empty. IS_WITHIN and IS_NOT_WITHIN need both operands set,
            // as a range. Any other type rejects two operands, so it allows one or none.
            switch (FilterType)
            {
                case AutoFilter.FilterType.FilterTypesEnum.NONE:
                    {
                        if (  First != null || Second != null)
                            return false;
                        break;
                    }
                case AutoFilter.FilterType.FilterTypesEnum.IS_WITHIN:
                case AutoFilter.FilterType.FilterTypesEnum.IS_NOT_WITHIN:
                    {
                        if ((First == null) || (Second == null))
                            return false;
                        break;
                    }
                default:
                    {
                        if (First != null && Second != null)
                            return false;
                        break;
                    }
            }
            // An operand whose text is empty passes only when it is a string, text list, relation
            // list or calendar. Any other object printing as "" makes the value invalid.
            if (First != null)
                if (First.ToString() == "")
                    if (!((First is System.String) || (First is MPPTextList)
                        || (First is MPPRelationList) || (First is MPXCalendar)))
                        return false;

            return true;
        }
    }
    
    public abstract class AutoFilterListItem
    {
        public AutoFilter.AndOrEnum AndOr;
        /// <summary>
        /// Always two entries. Both are null until Value1, Value2 or Add fill them.
        /// </summary>
        private ArrayList AllFilters;
        private int Index;

        public AutoFilterValue Value1
        {
            get
            {
                return AllFilters[0] as AutoFilterValue;
            }

            set
            {
                AllFilters[0] = value;
            }
        }
        
        public AutoFilterValue Value2
        {
            get
            {
                return AllFilters[1] as AutoFilterValue;
            }

            set 
            {
                AllFilters[1] = value;
            }
        }

        public AutoFilterListItem()
        {
            AllFilters = new ArrayList();
            AllFilters.Add(null);
            AllFilters.Add(null);
            Index = 0;
        }
        
        /// <summary>
        /// Fills Value1 on the first call and Value2 on the second.
        /// </summary>
        public void Add(AutoFilterValue FilterValue)
        {
            AllFilters[Index++] = FilterValue;
        }

        // Checks wether the values of the filters are valid.
        // i.e. only one filter is != none/null

        public Boolean IsValid()
        {
            // A NONE operator on Value1 means no filter at all, so the item is rejected. Otherwise
            // both values must pass isValid.
            if ((Value1.FilterType == AutoFilter.FilterType.FilterTypesEnum.NONE) ||
                !Value1.isValid() || !Value2.isValid())
                return false;
            return true;
        }
    }

    /// <summary>
    /// One filter operand, with an optional display name, plus the field code and class type that
    /// ToString uses to pick a format.
    /// </summary>
    public class AutoFilterItemValue
    {
        private Object mValue;
        private int mFieldType;
        private ClassType mClassType;
        private String mName;

        public Object Value
        {
            get
            {
                return mValue;
            }
            set
            {
                mValue = value;
            }
        }

        public AutoFilterItemValue ()
        {
            mName = null;
            mValue = null;
        }

        public AutoFilterItemValue(String mName, Object mValue, int mFieldType, ClassType mClassType)
        {
            this.mName = mName;
            this.mValue = mValue;
            this.mFieldType = mFieldType;
            this.mClassType = mClassType;
        }

        /// <summary>
        /// A set name wins. Next, an empty string is returned as is. Otherwise the text depends on
        /// the field type that GetFieldType resolves from the code and class type.
        /// </summary>
        public override String ToString()
        {
            String valueString = null;
            if (mName != null)
                return mName;
            if (mValue is System.String && ((System.String)mValue).Equals(""))
                return (System.String)mValue;
            switch (GetFieldType.GetType(mFieldType, mClassType, null))
            {
                case MPPFieldType.MPPRelationList:
                    {
                        if (mValue is ColumnRelationListValue)
                            valueString = ((ColumnRelationListValue)mValue).ToString();
                        else
                        {
                            // For a relation-list field not already held as a
                            // ColumnRelationListValue, the field code chooses whether an
                            // MPPRelation prints by ID, unique ID or WBS. For codes outside these
                            // three pairs, valueString stays null.
                            switch (mFieldType)
                            {
                                case 47:
                                case 48:
                                {
                                    if (mValue is MPPRelation)
                                        valueString = ((MPPRelation)mValue).ToString(RelationTypeEnum.ID);
                                    else
                                        valueString = mValue.ToString();
                                    break;
                                }
                                case 95:
                                case 96:
                                {
                                    if (mValue is MPPRelation)
                                        valueString = ((MPPRelation)mValue).ToString(RelationTypeEnum.UNIQUEID);
                                    else
                                        valueString = mValue.ToString();
                                    break;
                                }
                                case 449:
                                case 450:
                                {
                                    if (mValue is MPPRelation)
                                        valueString = ((MPPRelation)mValue).ToString(RelationTypeEnum.WBS);
                                    else
                                        valueString = mValue.ToString();
                                    break;
                                }
                            }
                        }
                        break;
                    }
                default:
                    {
                        // Every field type other than a relation list uses the operand's own
                        // ToString.
                        valueString = mValue.ToString();
                        break;
                    }
            }
            return valueString;
        }
    }


    /// <summary>
    /// List entry for the generic choices, as opposed to a concrete column value. InformationType
    /// selects the label.
    /// </summary>
    public class AutoFilterListItemGenericTag : AutoFilterListItem
    {
        public MPPFile mFile;
        public enum GenericInformationTypes { All = 0, Custom = 1 };
        public GenericInformationTypes InformationType;

        /// <summary>
        /// Both operands get NONE. Since IsValid rejects a NONE Value1, this entry never counts as
        /// a valid filter.
        /// </summary>
        public AutoFilterListItemGenericTag (MPPFile mFile, GenericInformationTypes InformationType)
        {
            this.mFile = mFile;
            this.InformationType = InformationType;
            Value1 = new AutoFilterValue (); // Need One Instance to control ampty filters
            Value1.FilterType = AutoFilter.FilterType.FilterTypesEnum.NONE;
            Value1.ValueType = AutoFilterValue.ValueEnum.VALUE;
            Value2 = new AutoFilterValue ();
            Value2.FilterType = AutoFilter.FilterType.FilterTypesEnum.NONE;
            Value2.ValueType = AutoFilterValue.ValueEnum.VALUE;
        }

        /// <summary>
        /// Text-like types (string, the two enumeration types and calendar) default to CONTAINS,
        /// and all others to EQUALS. Value2 stays NONE with no operands, which passes its own
        /// isValid check.
        /// </summary>
        public AutoFilterListItemGenericTag (MPPFile mFile, GenericInformationTypes InformationType, MPPFieldType mType)
        {
            this.mFile = mFile;
            this.InformationType = InformationType;
            Value1 = new AutoFilterValue ();
            switch (mType)
            {
                case MPPFieldType.STRING:
                case MPPFieldType.ENUM_TYPE:
                case MPPFieldType.ENUMERATION:
                case MPPFieldType.MPXCalendar:
                {
                    Value1.FilterType = AutoFilter.FilterType.FilterTypesEnum.CONTAINS;
                    break;
                }
                default:
                {
                    Value1.FilterType = AutoFilter.FilterType.FilterTypesEnum.EQUALS;
                    break;
                }
            }
            Value1.ValueType = AutoFilterValue.ValueEnum.VALUE;
            this.AndOr = AutoFilter.AndOrEnum.DEFAULT;
            Value2 = new AutoFilterValue ();
            Value2.FilterType = AutoFilter.FilterType.FilterTypesEnum.NONE;
            Value2.ValueType = AutoFilterValue.ValueEnum.VALUE;
        }

        public override String ToString()
        {
            String value = null;

            switch (InformationType)
            {
                case GenericInformationTypes.All:
                {
                    // The label text comes from the file's language table by key and is wrapped in
                    // parentheses. The Custom label adds an ellipsis inside them.
                    value = "(" + mFile.Lang.ValueForKey ("kAll") + ")";
                    break;
                }
                case GenericInformationTypes.Custom:
                {
                    value = "(" + mFile.Lang.ValueForKey ("kCustom") + "...)";
                    break;
                }
                default:
                {
                    value = "AutoFilterListItemGenericTag.ToString: unknown generic type";
                    break;
                }
            }

            return value;
        }
    }//!class
}//!namespace
