/*
 * Chooses an indicator image for a task or resource by testing one field of that item against
 * ordered rule rows. GetImageID picks a row list from the item's kind and summary state, reads the
 * field through MPPFields, and asks RowImageID about each row in turn; the first row that does not
 * answer -1 supplies the image, and 0 is returned when none does. RowImageID resolves each row
 * operand either as a literal or as another field of the same item. It passes field and operand
 * through Normalize, then compares them with MPPTypes.Compare, a substring or whole-text check, or
 * the WildMatch pattern matcher.
 */
using System;

using Task = ValdeTra.Mpp.Task;
using Duration = ValdeTra.Support.Duration;

using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
	public class GraphicalIndicators
	{
		/// <summary>
		/// Field ID whose value GetImageID reads from each item and tests against every row.
		/// </summary>
		internal int FieldID;
		/// <summary>
		/// Selects how GetImageID casts its argument: true means Resource, false means Task, and an
		/// object of the other type makes the cast throw InvalidCastException.
		/// </summary>
		internal bool IsResource;
		/// <summary>
		/// Ordered rule rows used for resources and for tasks that are not summaries.
		/// </summary>
		internal ValdeTra.Support.Collections.ArrayList NonsummaryRows;
		/// <summary>
		/// Rows for summary tasks whose UniqueID is not 0.
		/// </summary>
		internal ValdeTra.Support.Collections.ArrayList SummaryRows;
		/// <summary>
		/// Rows for the summary task with UniqueID 0.
		/// </summary>
		internal ValdeTra.Support.Collections.ArrayList ProjectSummary;
		/// <summary>
		/// Holds the three row lists themselves rather than copies, so rows added through Criterias
		/// land in the lists the named fields point to.
		/// </summary>
		internal ValdeTra.Support.Collections.ArrayList Criterias;
		public bool ShowValues;
		/// <summary>
		/// All lists start empty, so until rows are added GetImageID returns 0 for every item.
		/// </summary>
		internal GraphicalIndicators(int _FieldID, bool _IsResource)
		{
			FieldID = _FieldID;
			IsResource = _IsResource;
			NonsummaryRows = new ValdeTra.Support.Collections.ArrayList();
			SummaryRows = new ValdeTra.Support.Collections.ArrayList();
			ProjectSummary = new ValdeTra.Support.Collections.ArrayList();
			Criterias = new ValdeTra.Support.Collections.ArrayList();
			// This order fixes the indices: 0 is nonsummary, 1 is summary, 2 is project summary.
			Criterias.Add(NonsummaryRows);
			Criterias.Add(SummaryRows);
			Criterias.Add(ProjectSummary);
			ShowValues = true;
		}

        /// <summary>
        /// Tells how many operands a row with this test needs: 0 for NONE, 2 for IS_WITHIN and
        /// IS_NOT_WITHIN, 1 for every other test. RowImageID demands the same counts for every test
        /// but NONE, and a row with another count never matches.
        /// </summary>
        internal static int GetValuesCount(TestTypes _test)
        {
            int valuesQuant = 1;
            if (_test == TestTypes.NONE)
                valuesQuant = 0;
            else if (_test == TestTypes.IS_WITHIN || _test == TestTypes.IS_NOT_WITHIN)
                valuesQuant = 2;
            return valuesQuant;
        }

		/// <summary>
		/// Returns the ImageID of the first matching row in the list chosen for the item, or 0 when
		/// the list is empty, nothing matches, or a task's IsNull is set. Row order therefore sets
		/// priority: an earlier row wins even if a later one would also match.
		/// </summary>
		public int GetImageID(System.Object item)
		{
            int _imageID = 0;
            object _fieldValue = null;
            ArrayList _rows = null;

            if (!IsResource)
            {
                Task _item = (Task)item;
                // A task whose IsNull is set leaves _rows null, so no row is tested and the result
                // stays 0.
                if (!_item.IsNull)
                {
                    _rows = NonsummaryRows;
                    // UniqueID 0 marks the summary that uses ProjectSummary. Example: a summary
                    // task with UniqueID 5 is tested against SummaryRows, a non-summary task
                    // against NonsummaryRows.
                    if ((bool) _item.Summary)
                    {
                        if (_item.UniqueID == 0)
                            _rows = ProjectSummary;
                        else
                            _rows = SummaryRows;
                    }
                    // The value is read once here and shared by every row test below.
                    _fieldValue = MPPFields.GetTaskPropertyValue(FieldID, _item);
                }
            }
            else
            {
                // Resources have no summary split and always use NonsummaryRows.
                Resource _item = (Resource) item;
                _rows = NonsummaryRows;
                _fieldValue = MPPFields.GetResourcePropertyValue(FieldID, _item);
            }
            

            if (_rows != null)
            {
                int _newImageID = -1;
                foreach(GraphicalIndicators.Row row in _rows)
                {
                    // -1 means no match; any other value, 0 included, ends the scan and becomes
                    // the result.
                    _newImageID = RowImageID(row, _fieldValue, item);
                    if (_newImageID != -1)
                    {
                        _imageID = _newImageID;
                        break;
                    }
                }
            }

            return _imageID;
		}
		
        /// <summary>
        /// Returns the row's ImageID when its test holds for mField, else -1. Operands from
        /// mRow.Values are resolved into mTargetValue, and into mTargetValue2 for the two range
        /// tests, before comparing.
        /// </summary>
        private int RowImageID(Row mRow, object mField, object item)
        {
            int _imageID = -1;

            bool res = false;
            Value mValue;
            object mTargetValue = null;
            object mTargetValue2 = null;

            // A null field value fails every row, NONE included.
            if (mField == null)
                return _imageID;

            // Each case first checks the operand count, then resolves operands the same way: VALUE
            // takes Data as it is, FIELD treats Data as an int field ID and reads that field from
            // the same item, so a row can compare two fields of one task or resource. A row with
            // the wrong count leaves res false.
            switch (mRow.Test)
            {
                case TestTypes.EQUALS:
                    if (mRow.Values.Count == 1)
                    {
                        mValue = (Value)mRow.Values[0];
                        // Only VALUE and FIELD are handled; any other ValueType leaves the target
                        // null.
                        switch (mValue.ValueType)
                        {
                            case Value.ValueTypes.VALUE:
                                mTargetValue = mValue.Data;
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;

                            case Value.ValueTypes.FIELD:
                                // The getter is chosen by the object's actual type here, not by
                                // IsResource.
                                if (item is Task)
                                {
                                    mTargetValue = MPPFields.GetTaskPropertyValue((int)mValue.Data, (Task)item);
                                }
                                else
                                {
                                    mTargetValue = MPPFields.GetResourcePropertyValue((int)mValue.Data, (Resource)item);
                                }
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;
                        }

                        // String fields go through WildMatch with the operand as the pattern and
                        // the field as the text, so the operand has to be a string; a null operand
                        // never matches. Example: pattern 'a^bc' equals both 'ac' and 'abc'.
                        if (mField is System.String)
                        {
                            res = mTargetValue != null && WildMatch((System.String)mTargetValue, (System.String)mField, "");
                        }
                        else
                        {
                            // Other types are normalized first, so dates compare by day only, and
                            // must then compare as 0.
                            Normalize(ref mField, ref mTargetValue);
                            res = MPPTypes.Compare(mField, mTargetValue) == 0;
                        }
                    }
                    break;

                case TestTypes.DOES_NOT_EQUAL:
                    if (mRow.Values.Count == 1)
                    {
                        mValue = (Value)mRow.Values[0];
                        switch (mValue.ValueType)
                        {
                            case Value.ValueTypes.VALUE:
                                mTargetValue = mValue.Data;
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;

                            case Value.ValueTypes.FIELD:
                                if (item is Task)
                                {
                                    mTargetValue = MPPFields.GetTaskPropertyValue((int)mValue.Data, (Task)item);
                                }
                                else
                                {
                                    mTargetValue = MPPFields.GetResourcePropertyValue((int)mValue.Data, (Resource)item);
                                }
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;
                        }

                        if (mField is System.String)
                        {
                            // The opposite of the EQUALS string test, except that a null operand
                            // counts as a match here.
                            res = mTargetValue == null || !WildMatch((System.String)mTargetValue, (System.String)mField, "");
                        }
                        else
                        {
                            Normalize(ref mField, ref mTargetValue);
                            res = MPPTypes.Compare(mField, mTargetValue) != 0;
                        }
                    }
                    break;

                // The four ordering tests read MPPTypes.Compare as exactly -1, 0 or +1: greater is
                // +1, greater-or-equal is anything but -1, less is -1, less-or-equal is anything
                // but +1.
                case TestTypes.IS_GREATER_THAN:
                    if (mRow.Values.Count == 1)
                    {
                        mValue = (Value)mRow.Values[0];
                        switch (mValue.ValueType)
                        {
                            case Value.ValueTypes.VALUE:
                                mTargetValue = mValue.Data;
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;

                            case Value.ValueTypes.FIELD:
                                if (item is Task)
                                {
                                    mTargetValue = MPPFields.GetTaskPropertyValue((int)mValue.Data, (Task)item);
                                }
                                else
                                {
                                    mTargetValue = MPPFields.GetResourcePropertyValue((int)mValue.Data, (Resource)item);
                                }
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;
                        }

                        Normalize(ref mField, ref mTargetValue);
                        // A Compare result of 0 fails here but passes IS_GREATER_THAN_OR_EQUAL_TO.
                        res = MPPTypes.Compare(mField, mTargetValue) == +1;
                    }
                    break;

                case TestTypes.IS_GREATER_THAN_OR_EQUAL_TO:
                    if (mRow.Values.Count == 1)
                    {
                        mValue = (Value)mRow.Values[0];
                        switch (mValue.ValueType)
                        {
                            case Value.ValueTypes.VALUE:
                                mTargetValue = mValue.Data;
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;

                            case Value.ValueTypes.FIELD:
                                if (item is Task)
                                {
                                    mTargetValue = MPPFields.GetTaskPropertyValue((int)mValue.Data, (Task)item);
                                }
                                else
                                {
                                    mTargetValue = MPPFields.GetResourcePropertyValue((int)mValue.Data, (Resource)item);
                                }
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;
                        }

                        Normalize(ref mField, ref mTargetValue);
                        // Anything but -1 passes, so equal values match.
                        res = MPPTypes.Compare(mField, mTargetValue) != -1;
                    }
                    break;

                case TestTypes.IS_LESS_THAN:
                    if (mRow.Values.Count == 1)
                    {
                        mValue = (Value)mRow.Values[0];
                        switch (mValue.ValueType)
                        {
                            case Value.ValueTypes.VALUE:
                                mTargetValue = mValue.Data;
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;

                            case Value.ValueTypes.FIELD:
                                if (item is Task)
                                {
                                    mTargetValue = MPPFields.GetTaskPropertyValue((int)mValue.Data, (Task)item);
                                }
                                else
                                {
                                    mTargetValue = MPPFields.GetResourcePropertyValue((int)mValue.Data, (Resource)item);
                                }
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;
                        }

                        Normalize(ref mField, ref mTargetValue);
                        // Equal values, with Compare giving 0, do not match.
                        res = MPPTypes.Compare(mField, mTargetValue) == -1;
                    }
                    break;

                case TestTypes.IS_LESS_THAN_OR_EQUAL_TO:
                    if (mRow.Values.Count == 1)
                    {
                        mValue = (Value)mRow.Values[0];
                        switch (mValue.ValueType)
                        {
                            case Value.ValueTypes.VALUE:
                                mTargetValue = mValue.Data;
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;

                            case Value.ValueTypes.FIELD:
                                if (item is Task)
                                {
                                    mTargetValue = MPPFields.GetTaskPropertyValue((int)mValue.Data, (Task)item);
                                }
                                else
                                {
                                    mTargetValue = MPPFields.GetResourcePropertyValue((int)mValue.Data, (Resource)item);
                                }
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;
                        }

                        Normalize(ref mField, ref mTargetValue);
                        // Anything but +1 passes, so equal values match.
                        res = MPPTypes.Compare(mField, mTargetValue) != +1;
                    }
                    break;

                case TestTypes.CONTAINS:
                    if (mRow.Values.Count == 1)
                    {
                        mValue = (Value)mRow.Values[0];
                        switch (mValue.ValueType)
                        {
                            case Value.ValueTypes.VALUE:
                                mTargetValue = mValue.Data;
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;

                            case Value.ValueTypes.FIELD:
                                if (item is Task)
                                {
                                    mTargetValue = MPPFields.GetTaskPropertyValue((int)mValue.Data, (Task)item);
                                }
                                else
                                {
                                    mTargetValue = MPPFields.GetResourcePropertyValue((int)mValue.Data, (Resource)item);
                                }
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;
                        }

                        // Normalize runs first, so a double operand against a cost field is
                        // divided by 100, and a date operand against a date field is cut to
                        // midnight, before its text is searched for.
                        Normalize(ref mField, ref mTargetValue);
                        // The match is ordinal and case-sensitive. A null target value never
                        // matches.
                        res = mTargetValue != null && mField.ToString().IndexOf(mTargetValue.ToString()) != -1;
                    }
                    break;

                // Both sides are compared as whole ToString texts with ordinal ==, with no
                // wildcard handling, unlike EQUALS on a string field.
                case TestTypes.CONTAINS_EXACTLY:
                    if (mRow.Values.Count == 1)
                    {
                        mValue = (Value)mRow.Values[0];
                        switch (mValue.ValueType)
                        {
                            case Value.ValueTypes.VALUE:
                                mTargetValue = mValue.Data;
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;

                            case Value.ValueTypes.FIELD:
                                if (item is Task)
                                {
                                    mTargetValue = MPPFields.GetTaskPropertyValue((int)mValue.Data, (Task)item);
                                }
                                else
                                {
                                    mTargetValue = MPPFields.GetResourcePropertyValue((int)mValue.Data, (Resource)item);
                                }
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;
                        }

                        Normalize(ref mField, ref mTargetValue);
                        res = mTargetValue != null && mField.ToString() == mTargetValue.ToString();
                    }
                    break;

                case TestTypes.DOES_NOT_CONTAIN:
                    if (mRow.Values.Count == 1)
                    {
                        mValue = (Value)mRow.Values[0];
                        switch (mValue.ValueType)
                        {
                            case Value.ValueTypes.VALUE:
                                mTargetValue = mValue.Data;
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;

                            case Value.ValueTypes.FIELD:
                                if (item is Task)
                                {
                                    mTargetValue = MPPFields.GetTaskPropertyValue((int)mValue.Data, (Task)item);
                                }
                                else
                                {
                                    mTargetValue = MPPFields.GetResourcePropertyValue((int)mValue.Data, (Resource)item);
                                }
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;
                        }

                        Normalize(ref mField, ref mTargetValue);
                        // A null operand fails here, unlike DOES_NOT_EQUAL on a string field,
                        // where it matches.
                        res = mTargetValue != null && mField.ToString().IndexOf(mTargetValue.ToString()) == -1;
                    }
                    break;

                // Values[0] is the lower bound and Values[1] the upper; the row matches when the
                // field lies below the first or above the second.
                case TestTypes.IS_NOT_WITHIN:
                    if (mRow.Values.Count == 2)
                    {
                        mValue = (Value)mRow.Values[0];
                        switch (mValue.ValueType)
                        {
                            case Value.ValueTypes.VALUE:
                                mTargetValue = mValue.Data;
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;

                            case Value.ValueTypes.FIELD:
                                if (item is Task)
                                {
                                    mTargetValue = MPPFields.GetTaskPropertyValue((int)mValue.Data, (Task)item);
                                }
                                else
                                {
                                    mTargetValue = MPPFields.GetResourcePropertyValue((int)mValue.Data, (Resource)item);
                                }
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;
                        }

                        mValue = (Value)mRow.Values[1];
                        switch (mValue.ValueType)
                        {
                            case Value.ValueTypes.VALUE:
                                mTargetValue2 = mValue.Data;
                                if (mTargetValue2 == null)
                                {
                                    break;
                                }
                                break;

                            case Value.ValueTypes.FIELD:
                                if (item is Task)
                                {
                                    mTargetValue2 = MPPFields.GetTaskPropertyValue((int)mValue.Data, (Task)item);
                                }
                                else
                                {
                                    mTargetValue2 = MPPFields.GetResourcePropertyValue((int)mValue.Data, (Resource)item);
                                }
                                if (mTargetValue2 == null)
                                {
                                    break;
                                }
                                break;
                        }

                        Normalize(ref mField, ref mTargetValue);
                        res = MPPTypes.Compare(mField, mTargetValue) == -1;

                        Normalize(ref mField, ref mTargetValue2);
                        // The lower-bound result is kept and ORed in. Example: if the field
                        // compares -1 with the first bound, the row matches whatever the second
                        // compare gives.
                        res = MPPTypes.Compare(mField, mTargetValue2) == +1 || res;
                    }
                    break;

                // Both ends are inclusive: the field must compare not below the first operand and
                // not above the second.
                case TestTypes.IS_WITHIN:
                    if (mRow.Values.Count == 2)
                    {
                        mValue = (Value)mRow.Values[0];
                        switch (mValue.ValueType)
                        {
                            case Value.ValueTypes.VALUE:
                                mTargetValue = mValue.Data;
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;

                            case Value.ValueTypes.FIELD:
                                if (item is Task)
                                {
                                    mTargetValue = MPPFields.GetTaskPropertyValue((int)mValue.Data, (Task)item);
                                }
                                else
                                {
                                    mTargetValue = MPPFields.GetResourcePropertyValue((int)mValue.Data, (Resource)item);
                                }
                                if (mTargetValue == null)
                                {
                                    break;
                                }
                                break;
                        }

                        mValue = (Value)mRow.Values[1];
                        switch (mValue.ValueType)
                        {
                            case Value.ValueTypes.VALUE:
                                mTargetValue2 = mValue.Data;
                                if (mTargetValue2 == null)
                                {
                                    break;
                                }
                                break;

                            case Value.ValueTypes.FIELD:
                                if (item is Task)
                                {
                                    mTargetValue2 = MPPFields.GetTaskPropertyValue((int)mValue.Data, (Task)item);
                                }
                                else
                                {
                                    mTargetValue2 = MPPFields.GetResourcePropertyValue((int)mValue.Data, (Resource)item);
                                }
                                if (mTargetValue2 == null)
                                {
                                    break;
                                }
                                break;
                        }

                        Normalize(ref mField, ref mTargetValue);
                        res = MPPTypes.Compare(mField, mTargetValue) != -1;

                        Normalize(ref mField, ref mTargetValue2);
                        // Both compares always run and are ANDed. Example: a field equal to the
                        // second bound gives 0, which is not +1, so with the first check passing
                        // the row matches.
                        res = MPPTypes.Compare(mField, mTargetValue2) != +1 && res;
                    }
                    break;

                // NONE needs no operand and matches any item whose field value is not null.
                case TestTypes.NONE:
                    res = true;
                    break;
            }
            // res stays false for a wrong operand count, a failed comparison or a test value
            // outside the cases above, and those give -1.
            if (res)
                _imageID = mRow.ImageID;
            return _imageID;
        }
		
		/// <summary>
		/// Makes field and operand comparable by replacing them in place; types other than MPPDate
		/// and MPPCost fields pass through unchanged.
		/// </summary>
		private void  Normalize(ref System.Object _field, ref System.Object _value)
		{
			// Both sides become a DateTime at midnight of their day, so two times on the same day
			// compare equal. The operand may be a DateTime or an MPPDate; anything else makes the
			// cast throw. After this call the field holds a DateTime, no longer an MPPDate.
			if (_field is MPPDate && _value != null)
			{
                DateTime _date = ((MPPDate)_field).Date;
                _field = new DateTime(_date.Year, _date.Month, _date.Day);
                if (_value is DateTime)
                    _date = (DateTime) _value;
                else
                    _date = ((MPPDate) _value).Date;
			    _value = new DateTime(_date.Year, _date.Month, _date.Day);
			}
			else if (_field is MPPCost)
			{
				// Only a double operand changes and the field is left alone. Example: 1250.0
				// becomes 12.5.
				if (_value is System.Double)
				{
					_value = ((Double) _value) / 100;
				}
			}
		}
		
		/// <summary>
		/// Reports whether sString matches pattern sWild in one left-to-right pass. '*' skips
		/// string characters, '?' takes any one character, '^' lets the next pattern character be
		/// passed over when it does not match, and any other character must match exactly. Example:
		/// 'a^bc' matches both 'ac' and 'abc'.
		/// </summary>
		private bool WildMatch(String sWild, String sString, String sLimitChar)
		{
			
			// fAsterisk stays set while a '*' is skipping characters and is cleared by the first
			// exact match. fSpecialChar is set by '*' or '^' and cleared when the next pattern
			// character is consumed.
			bool fAsterisk = false;
			bool fSpecialChar = false;
			bool fCharIsValid = true;
			int iChk = 0;
			int iWild = 0;
			
			// The loop walks the string; running out of pattern while string characters remain
			// returns false unless a trailing '*' was reached. An empty string skips the loop, so
			// for example an empty pattern or '*' matches it.
			while (iChk < sString.Length)
			{
				if (iWild < sWild.Length)
				{
					// Consume asterisks
					if (sWild[iWild] == '*')
					{
						iWild++;
						// A '*' that ends the pattern matches the rest of the string, subject only
						// to sLimitChar when it is not empty.
						if (iWild >= sWild.Length)
						{
							while (sLimitChar.Length != 0 && iChk < sString.Length)
							{
								// Ensure match remaining chars if there is a char limitation
								if (sLimitChar.IndexOf(sString[iChk]) < 0) return false;
								iChk++;
							}
							return true;
						}
						// After '*', string characters are skipped until one equals the next
						// pattern character, with no backtracking. Example: '*ab' against 'aab'
						// takes the first 'a', then fails on 'b' against 'a' and returns false.
						fAsterisk = true;
						fSpecialChar = true;
					}
					else 
					{
						if (sWild[iWild] == '^')
						{
							iWild++;
							fSpecialChar = true;
						}
						else
						{
							// With an empty sLimitChar, as every call in this class passes, any
							// character is valid for '?' and '*'.
							fCharIsValid = sLimitChar.Length == 0 || sLimitChar.IndexOf(sString[iChk]) >= 0;
						
							// A pattern character is consumed on an exact match, on '?', or right
							// after '^' when no '*' is skipping; only the first two also consume a
							// string character.
							if (sWild[iWild] == sString[iChk] || (sWild[iWild] == '?' & fCharIsValid) || (fSpecialChar && !(fAsterisk & fCharIsValid)))
							{
								if (sWild[iWild] == sString[iChk]) fAsterisk = false;
								if (sWild[iWild] == sString[iChk] || sWild[iWild] == '?') iChk++;
								iWild++;
								fSpecialChar = false;
							}
							else if (fAsterisk & fCharIsValid) iChk++;
							else return false;
						}
					}
				}
				else return false;
			}
			
			// Once the string is used up, a '^' here is dropped and trailing '*' are skipped; the
			// match holds only if the whole pattern was consumed. Example: 'ab*' matches 'ab'.
			if ((iWild < sWild.Length) && (sWild[iWild] == '^'))
			{
				fSpecialChar = false;
				iWild++;
			}
			// Skip trailing asterisks
			while ((iWild < sWild.Length) && (sWild[iWild] == '*') || fSpecialChar)
			{
				iWild++;
				fSpecialChar = false;
				if ((iWild < sWild.Length) && (sWild[iWild] == '^'))
				{
					fSpecialChar = false;
					iWild++;
				}
			}
			return (iWild >= sWild.Length);
		}
	
		/// <summary>
		/// One rule: Test names the comparison, Values holds its operands as Value objects, and
		/// ImageID is what GetImageID returns when the test holds.
		/// </summary>
		internal class Row
		{
			internal System.Int32 ImageID;
			internal TestTypes Test;
			/// <summary>
			/// RowImageID needs exactly GetValuesCount(Test) entries here, or the row never
			/// matches; NONE ignores this list.
			/// </summary>
			internal ValdeTra.Support.Collections.ArrayList Values;
	
			internal Row()
			{
				Values = new ValdeTra.Support.Collections.ArrayList();
			}
		}
		/// <summary>
		/// An operand: with ValueType VALUE, Data is compared as it is; with FIELD, Data must be a
		/// boxed int field ID, read from the same item being tested.
		/// </summary>
		internal class Value
		{
			internal ValueTypes ValueType;
			internal System.Object Data;
			
			internal enum DataTypes
			{
				BOOL = 11, DATE = 19, DECIMAL = 5, DURATION = 3, STRING = 8}
			;
			
			internal enum ValueTypes
			{
				FIELD = 7, VALUE = 1
			}
			;
		}
		/// <summary>
		/// RowImageID handles each member listed here; NONE is 0 and matches without operands.
		/// </summary>
		internal enum TestTypes
		{
			NONE = 0,
			IS_WITHIN = 1000,
			IS_GREATER_THAN = 1001,
			IS_LESS_THAN = 1002,
			IS_GREATER_THAN_OR_EQUAL_TO = 1003,
			IS_LESS_THAN_OR_EQUAL_TO = 1004,
			EQUALS = 1005,
			DOES_NOT_EQUAL = 1006,
			CONTAINS = 1007,
			IS_NOT_WITHIN = 1008,
			DOES_NOT_CONTAIN = 1009,
			CONTAINS_EXACTLY = 1010
		}
	}
}
