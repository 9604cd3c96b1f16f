/*
 * Builds the preset choices an auto filter list offers for a field, and collects the distinct
 * values found in a column so they can be offered as choices too. AutoFilterListSpecific turns a
 * preset number into one entry holding up to two conditions joined by AndOr.
 * CreateArrayWithSpecificFilter picks which preset numbers apply to a task or resource field type,
 * calling AutoFilterListSpecific once per slot. CreateArrayFromArrayListOfObject wraps already
 * collected values, one entry each. AFList gathers those values, drops case-insensitive
 * duplicates, and sorts them on demand.
 */
using System;

namespace ValdeTra.Mpp
{

	/// <summary>
	/// One selectable entry in an auto filter list: a display label plus a first condition
	/// (Value1), a joining operator (AndOr) and a second condition (Value2). Each condition's
	/// ValueType is set to VALUE by every constructor here, and a condition that is not in use
	/// carries filter type NONE.
	/// </summary>
	public class AutoFilterListItemValueTag : AutoFilterListItem
	{

		/// <summary>
		/// Label shown for the entry; when null, ToString falls back to the first value of the
		/// first condition.
		/// </summary>
		public string FilterName;

		/// <summary>
		/// Empty entry with no label and no value added to either condition, so both conditions are
		/// NONE and ToString has no FilterName to return.
		/// </summary>
		public AutoFilterListItemValueTag()
		{
			FilterName = null;
			Value1 = new AutoFilterValue();
			Value1.FilterType = AutoFilter.FilterType.FilterTypesEnum.NONE;
			Value1.ValueType = AutoFilterValue.ValueEnum.VALUE;
			
			AndOr = AutoFilter.AndOrEnum.DEFAULT;
			
			Value2 = new AutoFilterValue();
			Value2.FilterType = AutoFilter.FilterType.FilterTypesEnum.NONE;
			Value2.ValueType = AutoFilterValue.ValueEnum.VALUE;
		}

		/// <summary>
		/// Wraps one collected column value as an entry whose label is the value's own text, with a
		/// single active condition and Value2 left unused as NONE.
		/// </summary>
		public AutoFilterListItemValueTag(AutoFilterItemValue mItem)
		{
			FilterName = mItem.ToString();

			Value1 = new AutoFilterValue();
			Value1.Add(mItem);
			// Text, text list, relation list and relation values get CONTAINS_EXACTLY; every other
			// value type, such as a number, gets EQUALS.
			if(mItem.Value is string || mItem.Value is MPPTextList || mItem.Value is MPPRelationList || mItem.Value is MPPRelation) // for the special case of Text or List the user might want a contains instead of a "=" match
			{
				Value1.FilterType = AutoFilter.FilterType.FilterTypesEnum.CONTAINS_EXACTLY;
			} else
			{
				Value1.FilterType = AutoFilter.FilterType.FilterTypesEnum.EQUALS;
			}
				Value1.ValueType = AutoFilterValue.ValueEnum.VALUE;
			
			AndOr = AutoFilter.AndOrEnum.DEFAULT;
			
			Value2 = new AutoFilterValue();
			Value2.FilterType = AutoFilter.FilterType.FilterTypesEnum.NONE;
			Value2.ValueType = AutoFilterValue.ValueEnum.VALUE;
		}

		/// <summary>
		/// General form used by the presets: both values are wrapped with the same field type and
		/// class kind, so the two conditions compare against one field. Each condition always
		/// receives an item, even when its value is null, as the single-condition presets pass null
		/// for Value2 together with NONE.
		/// </summary>
		public AutoFilterListItemValueTag(int mFieldType, ClassType mClassType, string FilterName, AutoFilter.FilterType.FilterTypesEnum mFilterType1, object Value1, AutoFilter.AndOrEnum AndOr, AutoFilter.FilterType.FilterTypesEnum mFilterType2, object Value2)
		{
			this.FilterName = FilterName;
			
			this.Value1 = new AutoFilterValue();
			// The item is given a null name, so any label for the entry comes only from
			// FilterName.
			this.Value1.Add(new AutoFilterItemValue(null, Value1, mFieldType,mClassType));
			this.Value1.FilterType = mFilterType1;
			this.Value1.ValueType = AutoFilterValue.ValueEnum.VALUE;
			
			// The joining operator is stored as given; single-condition presets pass AND or
			// DEFAULT here together with NONE for the second condition.
			this.AndOr = AndOr;
			
			this.Value2 = new AutoFilterValue();
			this.Value2.Add(new AutoFilterItemValue(null, Value2, mFieldType,mClassType));
			this.Value2.FilterType = mFilterType2;
			this.Value2.ValueType = AutoFilterValue.ValueEnum.VALUE;
		}

		/// <summary>
		/// Text shown in the list: FilterName when set, otherwise the first value of Value1, as in
		/// an entry built from a collected value whose label is left null.
		/// </summary>
		public override string ToString()
		{
			if (FilterName == null)
			{
				return Value1.First.ToString();
			}
			else
			{
				return FilterName;
			}
		}

		/// <summary>
		/// Returns the preset for Index, built afresh for this call. mFile supplies localized
		/// labels and the date, duration, percent and cost values.
		/// </summary>
		public static AutoFilterListItemValueTag AutoFilterListSpecific(MPPFile mFile, int Index, int mFiledType, ClassType mClassType)
		{
			//  Specific Dates
			AutoFilterListItemValueTag output = null;
			// Slots indexed by preset number, built afresh from the file, field and kind passed in,
			// so the label language, field type and date bounds match this call and the current day.
			AutoFilterListItemValueTag[] AutoFilterListAllSpecificList = new AutoFilterListItemValueTag[100];

			// Only the case matching Index writes a slot. Because the array is new on every call,
			// each case's empty-slot test finds its slot empty and the entry is always built.
			// Indices not listed here, such as 0 to 2 or 23 to 33, leave their slot null.
			switch (Index)
			{
			   case 3:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Today
						// A single EQUALS condition against the current day as MPPDate.GetToday
						// computes it for this file; tomorrow below works the same way with the
						// following day.
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, mFile.Lang.ValueForKey("kAutoFilter_Today"), AutoFilter.FilterType.FilterTypesEnum.EQUALS, MPPDate.GetToday(mFile), AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.NONE, null);
					}
					break;
			   case 4:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Tomorrow
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, mFile.Lang.ValueForKey("kAutoFilter_Tomorrow"), AutoFilter.FilterType.FilterTypesEnum.EQUALS, MPPDate.GetTomorrow(mFile), AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.NONE, null);
					}
					break;
			   case 5:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // This week
						// The week and month presets keep both ends inclusive: greater than or
						// equal to the first day AND less than or equal to the last day, with both
						// bounds taken from MPPDate for this file.
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, mFile.Lang.ValueForKey("kAutoFilter_This_Week"), AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO, MPPDate.GetFirstDayOfTheCurrentWeek(mFile), AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN_OR_EQUAL_TO, MPPDate.GetLastDayOfTheCurrentWeek(mFile));
					}
					break;
			   case 6:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Next week
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, mFile.Lang.ValueForKey("kAutoFilter_Next_Week"), AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO, MPPDate.GetFirstDayOfTheNextWeek(mFile), AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN_OR_EQUAL_TO, MPPDate.GetLastDayOfTheNextWeek(mFile));
					}
					break;
			   case 7:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // This Month
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, mFile.Lang.ValueForKey("kAutoFilter_This_Month"), AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO, MPPDate.GetFirstDayOfTheCurrentMonth(mFile), AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN_OR_EQUAL_TO, MPPDate.GetLastDayOfTheCurrentMonth(mFile));
					}
					break;
			   case 8:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Next Month
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, mFile.Lang.ValueForKey("kAutoFilter_Next_Month"), AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO, MPPDate.GetFirstDayOfTheNextMonth(mFile), AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN_OR_EQUAL_TO, MPPDate.GetLastDayOfTheNextMonth(mFile));
					}
					break;
			   case 9:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Not equals N/A
						// DateTime.MinValue is the value this preset compares against with
						// DOES_NOT_EQUAL. AndOr is DEFAULT here rather than AND, and the second
						// condition is unused.
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, mFile.Lang.ValueForKey("kAutoFilter_Not_Equals_NA"), AutoFilter.FilterType.FilterTypesEnum.DOES_NOT_EQUAL, DateTime.MinValue, AutoFilter.AndOrEnum.DEFAULT, AutoFilter.FilterType.FilterTypesEnum.NONE, null);
					}
					break;
			   case 10:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Previous week
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, mFile.Lang.ValueForKey("kAutoFilter_Previous_Week"), AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO, MPPDate.GetFirstDayOfThePreviousWeek(mFile), AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN_OR_EQUAL_TO, MPPDate.GetLastDayOfThePreviousWeek(mFile));
					}
					break;
			   case 11:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Previous month
						// Unlike the other ranges, the upper end is exclusive: greater than or
						// equal to the first day of the previous month AND less than the first day
						// of the current month.
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, mFile.Lang.ValueForKey("kAutoFilter_Previous_Month"), AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO, MPPDate.GetFirstDayOfThePreviousMonth(mFile), AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN, MPPDate.GetFirstDayOfTheCurrentMonth(mFile));
					}
					break;
			   case 12:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // > 1 Day
						// Duration presets compare against one day or one week built as
						// MPPDuration for this file. The label is a fixed comparison sign followed
						// by the localized unit text, for example "> " plus the text for 1 Day.
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, "> " + mFile.Lang.ValueForKey("kAutoFilter_1_Day"), AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN, new MPPDuration(mFile, 1, TimeUnitsEnum.DAYS), AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.NONE, null);
					}
					break;
			   case 13:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Up to Day
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, "<= " + mFile.Lang.ValueForKey("kAutoFilter_1_Day"), AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN_OR_EQUAL_TO, new MPPDuration(mFile, 1, TimeUnitsEnum.DAYS), AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.NONE, null);
					}
					break;
			   case 14:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Up to week
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, "<= " + mFile.Lang.ValueForKey("kAutoFilter_1_Week"), AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN_OR_EQUAL_TO, new MPPDuration(mFile, 1, TimeUnitsEnum.WEEKS), AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.NONE, null);
					}
					break;
			   case 15:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // > week
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, "> " + mFile.Lang.ValueForKey("kAutoFilter_1_Week"), AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN, new MPPDuration(mFile, 1, TimeUnitsEnum.WEEKS), AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.NONE, null);
					}
					break;
			   case 16:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // In progress
						// Percent presets join two MPPPercent bounds with AND. In progress spans 1
						// to 99 inclusive, so 0 and 100 both fall outside it; 100 has its own
						// EQUALS preset below.
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, mFile.Lang.ValueForKey("kAutoFilter_In_Progress"), AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO, new MPPPercent(mFile,1), AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN_OR_EQUAL_TO, new MPPPercent(mFile, 99));
					}
					break;
			   case 17:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Completed
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, mFile.Lang.ValueForKey("kAutoFilter_Complete"), AutoFilter.FilterType.FilterTypesEnum.EQUALS, new MPPPercent(mFile, 100), AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.NONE , null);
					}
					break;
			   case 18:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Within 1 and 25
						// The four bands 1-25, 26-50, 51-75 and 76-99 are inclusive at both ends
						// and do not overlap, so a whole percent such as 50 matches only the 26-50
						// band.
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, mFile.Lang.ValueForKey("kAutoFilter_Within_1_and_25"), AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO, new MPPPercent(mFile, 1), AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN_OR_EQUAL_TO, new MPPPercent(mFile, 25));
					}
					break;
			   case 19:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Within 26 and 50
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, mFile.Lang.ValueForKey("kAutoFilter_Within_26_and_50"), AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO, new MPPPercent(mFile, 26), AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN_OR_EQUAL_TO, new MPPPercent(mFile, 50));
					}
					break;
			   case 20:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Within 51 and 75
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, mFile.Lang.ValueForKey("kAutoFilter_Within_51_and_75"), AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO, new MPPPercent(mFile, 51), AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN_OR_EQUAL_TO, new MPPPercent(mFile, 75));
					}
					break;
			   case 21:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Within 76 and 99
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, mFile.Lang.ValueForKey("kAutoFilter_Within_76_and_99"), AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO, new MPPPercent(mFile, 76), AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN_OR_EQUAL_TO, new MPPPercent(mFile, 99));
					}
					break;
			   case 22:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Greater than zero cost
						// The label is built from the formatted zero cost of the file passed in,
						// so the currency symbol and format come from that file.
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, "> " + new MPPCost(mFile, 0).ToString(), AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN, new MPPCost(mFile, 0), AutoFilter.AndOrEnum.DEFAULT, AutoFilter.FilterType.FilterTypesEnum.NONE, null);
					}
					break;
			   case 34:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Est
						// A CONTAINS test for the "?" character, labelled with the localized
						// estimated-duration text.
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, mFile.Lang.ValueForKey("kDuration_Estimated"), AutoFilter.FilterType.FilterTypesEnum.CONTAINS, "?", AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.NONE, null);
					}
					break;
			   case 35:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Needs Level test
						// The level presets use plain integers and fixed labels with no localized
						// text. This one is an exact match on 1000; those that follow are
						// half-open bands.
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, "= 1000", AutoFilter.FilterType.FilterTypesEnum.EQUALS, 1000, AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.NONE, null);
					}
					break;
			   case 36:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Needs Level test
						// Each band includes its lower bound and excludes its upper one, so the
						// bands tile 0 to 1000 without overlap: 800 matches this band, not the
						// next one, because that one requires less than 800.
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, ">= 800 and < 1000", AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO, 800, AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN, 1000);
					}
					break;
			   case 37:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Needs Level test
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, ">= 600 and < 800", AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO, 600, AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN, 800);
					}
					break;
			   case 38:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Needs Level test
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, ">= 400 and < 600", AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO, 400, AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN, 600);
					}
					break;
			   case 39:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Needs Level test
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, ">= 200 and < 400", AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO, 200, AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN, 400);
					}
					break;
			   case 40:
					if (AutoFilterListAllSpecificList[Index] == null)
					{    // Needs Level test
						AutoFilterListAllSpecificList[Index] = new AutoFilterListItemValueTag(mFiledType, mClassType, ">= 0 and < 200", AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO, 0, AutoFilter.AndOrEnum.AND, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN, 200);
					}
					break;
			}
			// Values of Index at 100 or above skip the array read and return null; a listed index
			// returns the entry just built, and an unlisted index below 100 returns its empty
			// slot, null.
			if (Index < AutoFilterListAllSpecificList.Length)
			{
				output = AutoFilterListAllSpecificList[Index];
			}
			return output;
		}

		/// <summary>
		/// Returns the presets offered for one field, chosen by class kind and then by field type,
		/// in the order they are written. Each array is sized to exactly the number of presets
		/// filled, so it holds no trailing nulls. Any class kind other than TASK or RESOURCE, or
		/// any field type not listed, returns null rather than an empty array.
		/// </summary>
		public static AutoFilterListItemValueTag[] CreateArrayWithSpecificFilter(MPPFile mFile, ClassType mClassType,int mFieldType)
		{
			AutoFilterListItemValueTag[] output = null;
			// Write position within output; each branch fills slots 0, 1, 2 and so on up to its
			// array size.
			int counter = 0;
			switch (mClassType)
			{
				case ClassType.TASK:
					switch (mFieldType)
					{
						case 5:
						case 6:
						case 7:
						case 8:
						case 9:
						case 10:
						case 11:
						case 12:
						case 13:
						case 83:
						case 106:
						case 107:
						case 108:
						case 120:
						case 168:
						case 169:
						case 170:
						case 258:
						case 259:
						case 260:
						case 261:
						case 262:
						case 263:
						case 264:
						case 441:
							// Field types in this group get only the greater-than-zero cost
							// preset.
							output = new AutoFilterListItemValueTag[1];
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 22, mFieldType, mClassType);              //  $0.00
							break;
						case 41:
						case 42:
							// These two field types get six date presets: the N/A test, today,
							// this and previous week, this and previous month, but no tomorrow or
							// next-period choices.
							output = new AutoFilterListItemValueTag[6];
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 9, mFieldType, mClassType);              //  NOT equals to N/A
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 3, mFieldType, mClassType);              //  Today
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 5, mFieldType, mClassType);              //  This week
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 10, mFieldType, mClassType);              //  Previous week
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 7, mFieldType, mClassType);              //  This Month
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 11, mFieldType, mClassType);              //  Previous Month
							break;
						case 52:
						case 53:
						case 55:
						case 56:
						case 58:
						case 59:
						case 61:
						case 62:
						case 64:
						case 65:
						case 282:
						case 283:
						case 284:
						case 285:
						case 286:
						case 287:
						case 288:
						case 289:
						case 290:
						case 291:
						case 369:
						case 370:
						case 437:
							// The full date set of nine presets: the N/A test, then today and
							// tomorrow, then current, next and previous week, then current, next
							// and previous month.
							output = new AutoFilterListItemValueTag[9];
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 9, mFieldType, mClassType);              //  NOT equals to N/A
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 3, mFieldType, mClassType);              //  Today
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 4, mFieldType, mClassType);              //  Tomorrow
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 5, mFieldType, mClassType);              //  This week
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 6, mFieldType, mClassType);              //  Next week
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 10, mFieldType, mClassType);              //  Previous week
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 7, mFieldType, mClassType);              //  This Month
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 8, mFieldType, mClassType);              //  Next Month
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 11, mFieldType, mClassType);              //  previous Month
							break;
						case 35:
						case 36:
							// Six date presets covering today and the current and next periods,
							// with neither the N/A test nor any previous period.
							output = new AutoFilterListItemValueTag[6];
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 3, mFieldType, mClassType);              //  Today
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 4, mFieldType, mClassType);              //  Tomorrow
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 5, mFieldType, mClassType);              //  This week
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 6, mFieldType, mClassType);              //  Next week
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 7, mFieldType, mClassType);              //  This Month
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 8, mFieldType, mClassType);              //  Next Month
							break;
						case 20:
						case 21:
						case 22:
						case 27:
						case 28:
						case 29:
						case 30:
						case 31:
						case 103:
						case 104:
						case 105:
						case 275:
						case 276:
						case 277:
						case 278:
						case 279:
						case 280:
						case 281:
						case 438:
						case 439:
						case 1301:
						case 1304:
						case 1307:
						case 1310:
						case 1313:
						case 1316:
						case 1319:
						case 1322:
						case 1325:
						case 1328:
						case 1331:
							// Duration field types get the two one-day and two one-week
							// comparisons plus the Est preset, five in all.
							output = new AutoFilterListItemValueTag[5];
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 13, mFieldType, mClassType);              // Up to day
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 12, mFieldType, mClassType);              // > day
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 14, mFieldType, mClassType);              // Up to week
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 15, mFieldType, mClassType);              // > week
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 34, mFieldType, mClassType);              // Est
							break;
						case 32:
						case 33:
							// The two field types here get the six percent presets: in progress,
							// complete and the four quarter bands.
							output = new AutoFilterListItemValueTag[6];
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 16, mFieldType, mClassType);
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 17, mFieldType, mClassType);
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 18, mFieldType, mClassType);
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 19, mFieldType, mClassType);
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 20, mFieldType, mClassType);
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 21, mFieldType, mClassType);
							break;
						case 25:
							// Field type 25 gets the six level bands, from exactly 1000 down to 0
							// up to below 200.
							output = new AutoFilterListItemValueTag[6];
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 35, mFieldType, mClassType);     // Level = 1000
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 36, mFieldType, mClassType);     // Level >= 800 - < 1000
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 37, mFieldType, mClassType);     // Level >= 600 < 800
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 38, mFieldType, mClassType);     // Level >= 400 < 600
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 39, mFieldType, mClassType);     // Level >= 200 < 400
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 40, mFieldType, mClassType);     // Level >= 0 <200 
							break;
					}
					break;
				case ClassType.RESOURCE:
					// Resource fields use their own field numbers and reuse the same preset
					// numbers as tasks.
					switch (mFieldType)
					{
						case 11:
						case 12:
						case 17:
						case 18:
						case 21:
						case 24:
						case 47:
						case 48:
						case 49:
						case 51:
						case 52:
						case 53:
						case 54:
						case 123:
						case 124:
						case 125:
						case 166:
						case 167:
						case 168:
						case 169:
						case 170:
						case 171:
						case 172:
						case 268:
						case 301:
							output = new AutoFilterListItemValueTag[1];
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 22, mFieldType, mClassType);              //  $0.00
							break;
						case 102:
						case 103:
						case 104:
						case 105:
						case 106:
						case 107:
						case 108:
						case 109:
						case 110:
						case 111:
						case 190:
						case 191:
						case 192:
						case 193:
						case 194:
						case 220:
						case 221:
						case 222:
						case 223:
						case 224:
							output = new AutoFilterListItemValueTag[9];
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 9, mFieldType, mClassType);              //  NOT equals to N/A
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 3, mFieldType, mClassType);              //  Today
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 4, mFieldType, mClassType);              //  Tomorrow
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 5, mFieldType, mClassType);              //  This week
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 6, mFieldType, mClassType);              //  Next week
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 10, mFieldType, mClassType);              //  Previous week
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 7, mFieldType, mClassType);              //  This Month
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 8, mFieldType, mClassType);              //  Next Month
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 11, mFieldType, mClassType);              //  previous Month
							break;
						case 117:
						case 118:
						case 119:
						case 183:
						case 184:
						case 185:
						case 186:
						case 187:
						case 188:
						case 189:
							// Resource duration fields get the same four comparisons as tasks but
							// not the Est preset, so the array has four slots.
							output = new AutoFilterListItemValueTag[4];
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 13, mFieldType, mClassType);              // Up to day
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 12, mFieldType, mClassType);              // > day
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 14, mFieldType, mClassType);              // Up to week
							output[counter++] = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, 15, mFieldType, mClassType);              // > week
							break;
					}
					break;
			}
			// Null when no branch matched; callers need to handle a null result as well as a
			// filled array.
			return output;
		}

		/// <summary>
		/// Turns a list of collected values into one entry per value, in list order, using the
		/// constructor that picks EQUALS or CONTAINS_EXACTLY by value type. A null list gives null
		/// and an empty list gives an empty array; mFieldType is not read here.
		/// </summary>
		public static AutoFilterListItemValueTag[] CreateArrayFromArrayListOfObject(MPPFile mFile, int mFieldType, Support.Collections.ArrayList mList)
		{
			if (mList != null)
			{
				AutoFilterListItemValueTag[] output = new AutoFilterListItemValueTag[mList.Count];
				int counter = 0;
				// Each element is read as an AutoFilterItemValue, which is what AFList.Add stores.
				foreach (AutoFilterItemValue item in mList)
				{
					// The entry's label comes from the item's own ToString, as set in the wrapping
					// constructor.
					output[counter++] = new AutoFilterListItemValueTag(item);
				} // End of foreach
				return output;
			} else
			{
				return null;
			}
		}
	}

	/// <summary>
	/// Collects the values found in a field, keeping one item per case-insensitive text, and hands
	/// them out sorted through SortedList.
	/// </summary>
	public class AFList
	{
		/// <summary>
		/// Items in insertion order until SortedList sorts them in place.
		/// </summary>
		private Support.Collections.ArrayList List;
		/// <summary>
		/// True once List has been sorted and no item has been added since; Add clears it.
		/// </summary>
		private bool mSorted;

		/// <summary>
		/// Sorts with AFComparer only when an item was added since the last sort, so repeated reads
		/// after the same set of adds do not sort again. It returns the internal list itself, so
		/// changes a caller makes to it change this object's contents.
		/// </summary>
		public Support.Collections.ArrayList SortedList
		{
			get
			{
				if (!mSorted)
				{
					List.Sort(new AFComparer());
				}
				mSorted = true;
				return List;
			}
		}

		/// <summary>
		/// Lowercased text of every item kept, used only for the duplicate test in Add; it holds
		/// one entry per item in List.
		/// </summary>
		private Support.Collections.ArrayList ListUnique;

		public AFList()
		{
			ListUnique = new Support.Collections.ArrayList();
			List = new Support.Collections.ArrayList();
			mSorted = false;
		}

		/// <summary>
		/// Wraps the object with its name, field type and class kind, and keeps it only when no
		/// earlier item has the same lowercased text.
		/// </summary>
		public void Add(string mName, int mFieldType, ClassType mClassType, object mObject)
		{
			var mItem = new AutoFilterItemValue(mName, mObject, mFieldType, mClassType);
			// The duplicate key is the item's text in lower case, so "Done" and "done" count as
			// the same value and only the first one added is kept.
			string mList = mItem.ToString().ToLower(); // Is the object unique
			// A duplicate leaves both lists and the sorted flag untouched; a new item is appended
			// to both lists and marks the list as needing a sort.
			if (!ListUnique.Contains(mList))
			{ // with the check above the new mlist should be unique then add to my unique list
				mSorted = false;
				ListUnique.Add(mList);
				List.Add(mItem);
			}
		}
	}
}
