/*
 * Decides which Task or Resource items of a schedule pass a user-defined filter, and builds the
 * filtered list. A Filter holds ordered Rows, and each row names a field, a test and one or two
 * FilterValue operands. PassesRow evaluates one row against one item, reading each operand either
 * as a stored value or as another field of the same item. Passes folds the row results left to
 * right with AND/OR, and splits them into groups at GROUP_AND/GROUP_OR rows. The FilterList
 * overloads run Passes over a list and can put failing summary tasks back in front of their
 * passing descendants; the view overload also clears highlights, can skip tasks under collapsed
 * parents and rewrites per-view parent links. Dynamic date operands change only when
 * SetDynamicTypeAndValue or SetDynamicTypeValues runs, so Passes uses whatever Value those calls
 * last set.
 */
using ValdeTra.src.mpp;
using ValdeTra.src.mpp.Agile;
using System;
using System.Collections.Generic;
using ValdeTra.Support.Collections;
using System.Linq;

namespace ValdeTra.Mpp
{

	public class Filter : ValdeTra.Support.Collections.ICloneable
	{

		public enum ColumnTypes
		{
			NONE = 0,
			AND_OR = 1,
			TEST = 2,
			FIELD_NAME = 3,
			VALUES = 4,
		};

		public enum AndOrTypes
		{
			DEFAULT = 0,  //Make this the lowest value zero so that ActiveMPX files will not error when a filter uses defaults
			AND = 25,
			OR = 26,
			GROUP_AND = 27,
			GROUP_OR = 28
		};

		/// <summary>
		/// Tests other than those handled in PassesRow, including NONE, make a row fail.
		/// </summary>
		public enum TestTypes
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
		};

		public int ID;
		public string Name;
		public string FullName;
		public string EnglishName;
		/// <summary>
		/// Passed to MPPFields.GetType by the CONTAINS_EXACTLY test to find a field's declared
		/// type.
		/// </summary>
		public ClassType Type;
		/// <summary>
		/// Order matters here: Passes combines rows strictly in list order, and group-marker rows
		/// split the list into groups.
		/// </summary>
		public ArrayList Rows;
		public bool ShowInMenu;
		/// <summary>
		/// When set, FilterList re-inserts failing summary tasks above their passing descendants.
		/// The view overload then also tests tasks that sit under collapsed parents.
		/// </summary>
		public bool ShowSummaryRows;
		public bool RequestValues;

		public class Row
		{
			/// <summary>
			/// Passes treats DEFAULT as AND. GROUP_AND and GROUP_OR turn the row into a group
			/// separator, and its test is ignored.
			/// </summary>
			public AndOrTypes AndOr;
			/// <summary>
			/// Field read from the Task or Resource through MPPFields; CONTAINS_EXACTLY also checks
			/// this field's declared type.
			/// </summary>
			public int FieldID;
			public TestTypes Test;
			/// <summary>
			/// Holds FilterValue operands: one for most tests, and two (lower bound, then upper
			/// bound) for IS_WITHIN and IS_NOT_WITHIN. Any other count makes the row fail.
			/// </summary>
			public ArrayList Values;

			//Legacy fields, not really used. Would be too messy to remove them
			internal ColumnTypes type;
			internal int next;
			internal int sub;
			public Row()
			{
				Values = new ArrayList();
			}
		}

		/// <summary>
		/// Both FilterList overloads take their no-filter shortcut under this same condition, and
		/// Passes returns true for every item.
		/// </summary>
		public bool IsNoFilter { get => Rows.Count == 0; }
		public bool ToRemove { get => Lang.GetFilterRemove(this); }
		public bool IsInteractive
		{
			// True when any operand of any row is a READ value with no dynamic type assigned.
			get => Rows.SelectMany(r => ((Row)r).Values).Any(v => ((FilterValue)v).IsInteractive);
		}

		public void SetDynamicTypeValues()
		{
			// Recomputes Value for each operand from its already assigned dynamic type, such as
			// the start or end of the current week or month relative to today. Operands without a
			// dynamic type keep their Value.
			foreach (var v in Rows.SelectMany(r => ((Row)r).Values))
				((FilterValue)v).SetDynamicTypeValue();
		}

		public void SetDynamicTypeAndValue()
		{
			// First re-derives each operand's dynamic type from its Text, then its Value. Only
			// READ operands get a type here, so VALUE and FIELD operands keep the type they
			// already had.
			foreach (var v in Rows.SelectMany(r => ((Row)r).Values))
			{
				((FilterValue)v).SetDynamicType();
				((FilterValue)v).SetDynamicTypeValue();
			}

		}

		public Filter()
		{
			Rows = new ArrayList();
		}

		/// <summary>
		/// Returns whether item passes the rows, evaluating every row even once the result is
		/// decided. An item passes a filter that has no rows.
		/// </summary>
		public bool Passes(object item)
		{
			bool pass = true;
			bool rowPass;

			//Handle Grouping By Keeping a list of the group	operations
			ArrayList GroupList = new ArrayList();
			int curGroup = 0;

			// Collects the group operators in row order first; group results are then inserted
			// between them as the rows are walked.
			foreach (Row filter_row in Rows)
			{
				if (filter_row.AndOr == AndOrTypes.GROUP_AND || filter_row.AndOr == AndOrTypes.GROUP_OR)
					GroupList.Add(filter_row.AndOr);
			}

			foreach (Row filter_row in Rows)
			{

				//Handle Grouping
				if (filter_row.AndOr == AndOrTypes.GROUP_AND || filter_row.AndOr == AndOrTypes.GROUP_OR)
				{
					// Inserting at curGroup*2 puts this group's result before its operator. The
					// list starts as [op1, op2] and becomes [r0, op1, r1, op2], so results sit at
					// even indexes and operators at odd ones. pass is reset to true so the next
					// group starts neutral; a first row marked OR in a group therefore makes that
					// group true.
					GroupList.Insert(curGroup * 2, pass);
					pass = true;
					curGroup++;
					continue;
				}

				rowPass = PassesRow(item, filter_row);

				// DEFAULT counts as AND, and any other operator is ORed into the running result.
				// Example: A (AND) true, B (OR) false, C (AND) false gives ((true && true) ||
				// false) && false = false, with no precedence.
				if (filter_row.AndOr == AndOrTypes.AND || filter_row.AndOr == AndOrTypes.DEFAULT)
					pass &= rowPass;

				else //No Need to check AndOrTypes.OR because anything in Default is set to and.
					pass |= rowPass;
			}


			//Add last "Group" to the list, has to be done after loop, because it is processed in a				
			GroupList.Insert(curGroup * 2, pass);

			//Go through the list of groups and evaluate groups
			if (GroupList.Count > 1)
			{
				// Groups are combined strictly left to right: [r0, GROUP_AND, r1, GROUP_OR, r2]
				// gives (r0 && r1) || r2. Without group markers the list holds only the final
				// pass, Count is 1, and pass is returned unchanged.
				pass = (bool)GroupList[0];
				curGroup = 2;
				for (; curGroup < GroupList.Count; curGroup = curGroup + 2)
				{
					AndOrTypes groupby = (AndOrTypes)GroupList[curGroup - 1];
					if (groupby == AndOrTypes.GROUP_AND)
						pass = pass && (bool)GroupList[curGroup];
					else
						pass = pass || (bool)GroupList[curGroup];
				}
			}

			return pass;
		}

		/// <summary>
		/// Reads the row's field from the item, resolves the operands from row.Values, then applies
		/// row.Test through MPPTypes.Compare, WildMatch or string checks. Returns false for a null
		/// item, an item of another type, an IsNull item, a null field, a null operand, a wrong
		/// operand count, or a Test with no case below.
		/// </summary>
		private bool PassesRow(object item, Row row)
		{
			bool tmp_pass = false;
			object tmp_fieldvalue = null;
			object tmp_value = null;
			object tmp2_value = null;
			MPPFile tmpFile = null;

			//Convert to the NULL Safe Objects
			if (item != null)
			{
				if (item is Task)
				{
					if (((Task)item).IsNull) return (false);
					tmp_fieldvalue = MPPFields.GetTaskPropertyValue(row.FieldID, (Task)item);
					tmpFile = ((Task)item).ParentFile;
				}
				else if (item is Resource)
				{
					if (((Resource)item).IsNull) return (false);

					tmp_fieldvalue = MPPFields.GetResourcePropertyValue(row.FieldID, (Resource)item);
					tmpFile = ((Resource)item).ParentFile;
				}
			}

			// tmp_pass is still false here, so an item whose field has no value fails every test,
			// including DOES_NOT_EQUAL and DOES_NOT_CONTAIN.
			if (tmp_fieldvalue == null) return tmp_pass;

			switch (row.Test)
			{
				case TestTypes.EQUALS:
					// Single-operand tests require exactly one value; with none or several the row
					// fails.
					if (row.Values.Count == 1)
					{
						FilterValue tmpfv = (FilterValue)row.Values[0];
						switch (tmpfv.ValueType)
						{
							// VALUE and READ operands use the stored Value, and COST values are
							// divided by 100 first, so a stored 150000 is compared as 1500. Each
							// test case below repeats this same operand resolution.
							case FilterValue.ValueTypes.VALUE:
							case FilterValue.ValueTypes.READ:
								tmp_value = tmpfv.Value;
								if (tmp_value == null) return tmp_pass;
								if (tmpfv.DataType == FilterValue.DataTypes.COST)
									tmp_value = ((double)tmp_value) / 100;
								break;
							// A FIELD operand stores a field ID in Value and is read from the same
							// item, so a row can compare two fields of one task or resource. No
							// COST scaling is applied to it.
							case FilterValue.ValueTypes.FIELD:
								if (item is Task)
									tmp_value = MPPFields.GetTaskPropertyValue((int)tmpfv.Value, (Task)item);
								else
									tmp_value = MPPFields.GetResourcePropertyValue((int)tmpfv.Value, (Resource)item);
								if (tmp_value == null) return tmp_pass;
								break;
						}
						if (tmp_fieldvalue is MPPTextList) tmp_fieldvalue = tmp_fieldvalue.ToString(); // None Text List weren't working after 64bit update to MPP, probably a .NET thing

						// Text fields go through WildMatch with the operand as the pattern, so
						// case is ignored and '*' and '?' act as wildcards: operand "des*" equals
						// field "Design".
						if (tmp_fieldvalue is string)
						{
							tmp_pass = WildMatch((string)tmp_value, (string)tmp_fieldvalue, "");
						}
						else
						{
							// Other types go through MPPTypes.Compare, where 0 means equal.
							tmp_pass = MPPTypes.Compare(tmp_fieldvalue, tmp_value) == 0;
						}
					}
					break;

				case TestTypes.DOES_NOT_EQUAL:
					if (row.Values.Count == 1)
					{
						FilterValue tmpfv = (FilterValue)row.Values[0];
						switch (tmpfv.ValueType)
						{
							case FilterValue.ValueTypes.VALUE:
							case FilterValue.ValueTypes.READ:
								tmp_value = tmpfv.Value;
								if (tmp_value == null) return tmp_pass;
								if (tmpfv.DataType == FilterValue.DataTypes.COST)
									tmp_value = ((double)tmp_value) / 100;
								break;
							case FilterValue.ValueTypes.FIELD:
								if (item is Task)
									tmp_value = MPPFields.GetTaskPropertyValue((int)tmpfv.Value, (Task)item);
								else
									tmp_value = MPPFields.GetResourcePropertyValue((int)tmpfv.Value, (Resource)item);
								if (tmp_value == null) return tmp_pass;
								break;
						}
						if (tmp_fieldvalue is MPPTextList) tmp_fieldvalue = tmp_fieldvalue.ToString(); // None Text List weren't working after 64bit update to MPP, probably a .NET thing

						if (tmp_fieldvalue is string)
						{
							// Exact negation of the EQUALS logic, so the same wildcard rules
							// apply.
							tmp_pass = !WildMatch((string)tmp_value, (string)tmp_fieldvalue, "");
						}
						else
						{
							tmp_pass = (MPPTypes.Compare(tmp_fieldvalue, tmp_value) != 0);
						}
					}
					break;

				case TestTypes.IS_GREATER_THAN:
					if (row.Values.Count == 1)
					{
						FilterValue tmpfv = (FilterValue)row.Values[0];
						switch (tmpfv.ValueType)
						{
							case FilterValue.ValueTypes.VALUE:
							case FilterValue.ValueTypes.READ:
								tmp_value = tmpfv.Value;
								if (tmp_value == null) return tmp_pass;
								if (tmpfv.DataType == FilterValue.DataTypes.COST)
									tmp_value = ((double)tmp_value) / 100;
								break;
							case FilterValue.ValueTypes.FIELD:
								if (item is Task)
									tmp_value = MPPFields.GetTaskPropertyValue((int)tmpfv.Value, (Task)item);
								else
									tmp_value = MPPFields.GetResourcePropertyValue((int)tmpfv.Value, (Resource)item);
								if (tmp_value == null) return tmp_pass;
								break;
						}
						// The ordering tests check Compare for exactly 1 or -1, so they rely on it
						// returning only -1, 0 or 1.
						tmp_pass = MPPTypes.Compare(tmp_fieldvalue, tmp_value) == 1;
					}
					break;

				case TestTypes.IS_GREATER_THAN_OR_EQUAL_TO:
					if (row.Values.Count == 1)
					{
						FilterValue tmpfv = (FilterValue)row.Values[0];
						switch (tmpfv.ValueType)
						{
							case FilterValue.ValueTypes.VALUE:
							case FilterValue.ValueTypes.READ:
								tmp_value = tmpfv.Value;
								if (tmp_value == null) return tmp_pass;
								if (tmpfv.DataType == FilterValue.DataTypes.COST)
									tmp_value = ((double)tmp_value) / 100;
								// For date operands both sides are cut to midnight, so a field at
								// 15:30 on the operand's day counts as equal. The field value is
								// cast to MPPDate and rebuilt with the item's file. This happens
								// only for VALUE and READ operands, not FIELD ones.
								if (tmpfv.DataType == FilterValue.DataTypes.DATE || tmpfv.DataType == FilterValue.DataTypes.TIME)
								{
									tmp_value = ((DateTime)tmp_value).Date;
									tmp_fieldvalue = new MPPDate(tmpFile, ((MPPDate)tmp_fieldvalue).Date.Date);
								}
								break;
							case FilterValue.ValueTypes.FIELD:
								if (item is Task)
									tmp_value = MPPFields.GetTaskPropertyValue((int)tmpfv.Value, (Task)item);
								else
									tmp_value = MPPFields.GetResourcePropertyValue((int)tmpfv.Value, (Resource)item);
								if (tmp_value == null) return tmp_pass;
								break;
						}
						tmp_pass = MPPTypes.Compare(tmp_fieldvalue, tmp_value) != -1;
					}
					break;

				case TestTypes.IS_LESS_THAN:
					if (row.Values.Count == 1)
					{
						FilterValue tmpfv = (FilterValue)row.Values[0];
						switch (tmpfv.ValueType)
						{
							case FilterValue.ValueTypes.VALUE:
							case FilterValue.ValueTypes.READ:
								tmp_value = tmpfv.Value;
								if (tmp_value == null) return tmp_pass;
								if (tmpfv.DataType == FilterValue.DataTypes.COST)
									tmp_value = ((double)tmp_value) / 100;
								break;
							case FilterValue.ValueTypes.FIELD:
								if (item is Task)
									tmp_value = MPPFields.GetTaskPropertyValue((int)tmpfv.Value, (Task)item);
								else
									tmp_value = MPPFields.GetResourcePropertyValue((int)tmpfv.Value, (Resource)item);
								if (tmp_value == null) return tmp_pass;
								break;
						}
						tmp_pass = (MPPTypes.Compare(tmp_fieldvalue, tmp_value) == -1);
					}
					break;

				case TestTypes.IS_LESS_THAN_OR_EQUAL_TO:
					if (row.Values.Count == 1)
					{
						FilterValue tmpfv = (FilterValue)row.Values[0];
						switch (tmpfv.ValueType)
						{
							case FilterValue.ValueTypes.VALUE:
							case FilterValue.ValueTypes.READ:
								tmp_value = tmpfv.Value;
								if (tmp_value == null) return tmp_pass;
								if (tmpfv.DataType == FilterValue.DataTypes.COST)
									tmp_value = ((double)tmp_value) / 100;
								// Without this truncation, a field at 15:30 on day D compares
								// greater than D 00:00 and fails <=. After it, both sides are D
								// 00:00, Compare returns 0, and the row passes.
								if (tmpfv.DataType == FilterValue.DataTypes.DATE || tmpfv.DataType == FilterValue.DataTypes.TIME)
								{
									tmp_value = ((DateTime)tmp_value).Date;
									tmp_fieldvalue = new MPPDate(tmpFile, ((MPPDate)tmp_fieldvalue).Date.Date);
								}
								break;
							case FilterValue.ValueTypes.FIELD:
								if (item is Task)
									tmp_value = MPPFields.GetTaskPropertyValue((int)tmpfv.Value, (Task)item);
								else
									tmp_value = MPPFields.GetResourcePropertyValue((int)tmpfv.Value, (Resource)item);
								if (tmp_value == null) return tmp_pass;
								break;
						}
						tmp_pass = (MPPTypes.Compare(tmp_fieldvalue, tmp_value) != 1);
					}
					break;

				case TestTypes.CONTAINS:
					if (row.Values.Count == 1)
					{
						FilterValue tmpfv = (FilterValue)row.Values[0];
						switch (tmpfv.ValueType)
						{
							case FilterValue.ValueTypes.VALUE:
							case FilterValue.ValueTypes.READ:
								tmp_value = tmpfv.Value;
								if (tmp_value == null) return tmp_pass;
								if (tmpfv.DataType == FilterValue.DataTypes.COST)
									tmp_value = ((double)tmp_value) / 100;
								break;
							case FilterValue.ValueTypes.FIELD:
								if (item is Task)
									tmp_value = MPPFields.GetTaskPropertyValue((int)tmpfv.Value, (Task)item);
								else
									tmp_value = MPPFields.GetResourcePropertyValue((int)tmpfv.Value, (Resource)item);
								if (tmp_value == null) return tmp_pass;
								break;
						}
						// An empty operand matches only an empty field, since any string would
						// contain the empty string.
						if (tmp_value.ToString() == string.Empty)
						{
							tmp_pass = (tmp_fieldvalue.ToString() == string.Empty);
						}
						else
						{
							// Case-insensitive substring test on the ToString forms: operand
							// "SIGN" passes field "Design".
							tmp_pass = (tmp_fieldvalue.ToString().ToLower().IndexOf(tmp_value.ToString().ToLower()) != -1);
						}
					}
					break;

				case TestTypes.CONTAINS_EXACTLY:
					if (row.Values.Count == 1)
					{
						FilterValue tmpfv = (FilterValue)row.Values[0];
						switch (tmpfv.ValueType)
						{
							case FilterValue.ValueTypes.VALUE:
							case FilterValue.ValueTypes.READ:
								tmp_value = tmpfv.Value;
								if (tmp_value == null) return tmp_pass;
								if (tmpfv.DataType == FilterValue.DataTypes.COST)
									tmp_value = ((double)tmp_value) / 100;
								break;
							case FilterValue.ValueTypes.FIELD:
								if (item is Task)
									tmp_value = MPPFields.GetTaskPropertyValue((int)tmpfv.Value, (Task)item);
								else
									tmp_value = MPPFields.GetResourcePropertyValue((int)tmpfv.Value, (Resource)item);
								if (tmp_value == null) return tmp_pass;
								break;
						}

						// Text-list fields, judged by the field's declared type for this filter's
						// Type, use ContainsExactly. Any other field must equal the operand's text
						// exactly, case included.
						if (MPPFields.GetType(row.FieldID, this.Type) == typeof(MPPTextList))
							tmp_pass = ((MPPTextList)tmp_fieldvalue).ContainsExactly(tmp_value.ToString());
						else
							tmp_pass = tmp_fieldvalue.ToString() == tmp_value.ToString();
					}
					break;

				case TestTypes.DOES_NOT_CONTAIN:
					if (row.Values.Count == 1)
					{
						FilterValue tmpfv = (FilterValue)row.Values[0];
						switch (tmpfv.ValueType)
						{
							case FilterValue.ValueTypes.VALUE:
							case FilterValue.ValueTypes.READ:
								tmp_value = tmpfv.Value;
								if (tmp_value == null) return tmp_pass;
								if (tmpfv.DataType == FilterValue.DataTypes.COST)
									tmp_value = ((double)tmp_value) / 100;
								break;
							case FilterValue.ValueTypes.FIELD:
								if (item is Task)
									tmp_value = MPPFields.GetTaskPropertyValue((int)tmpfv.Value, (Task)item);
								else
									tmp_value = MPPFields.GetResourcePropertyValue((int)tmpfv.Value, (Resource)item);
								if (tmp_value == null) return tmp_pass;
								break;
						}
						// Unlike CONTAINS, this search is case-sensitive and has no empty-operand
						// case. An empty operand is found at index 0, so the row fails.
						tmp_pass = tmp_fieldvalue.ToString().IndexOf(tmp_value.ToString()) == -1;
					}
					break;

				case TestTypes.IS_NOT_WITHIN:
					// Range tests need exactly two operands, lower bound then upper bound. Both
					// are fully resolved before any comparison, so a null in either makes the row
					// fail.
					if (row.Values.Count == 2)
					{
						FilterValue tmpfv = (FilterValue)row.Values[0];
						switch (tmpfv.ValueType)
						{
							case FilterValue.ValueTypes.VALUE:
							case FilterValue.ValueTypes.READ:
								tmp_value = tmpfv.Value;
								if (tmp_value == null) return tmp_pass;
								if (tmpfv.DataType == FilterValue.DataTypes.COST)
									tmp_value = ((double)tmp_value) / 100;
								break;
							case FilterValue.ValueTypes.FIELD:
								if (item is Task)
									tmp_value = MPPFields.GetTaskPropertyValue((int)tmpfv.Value, (Task)item);
								else
									tmp_value = MPPFields.GetResourcePropertyValue((int)tmpfv.Value, (Resource)item);
								if (tmp_value == null) return tmp_pass;
								break;
						}
						tmpfv = (FilterValue)row.Values[1];
						switch (tmpfv.ValueType)
						{
							case FilterValue.ValueTypes.VALUE:
							case FilterValue.ValueTypes.READ:
								tmp2_value = tmpfv.Value;
								if (tmp2_value == null) return tmp_pass;
								if (tmpfv.DataType == FilterValue.DataTypes.COST)
									tmp2_value = ((double)tmp2_value) / 100;
								break;
							case FilterValue.ValueTypes.FIELD:
								if (item is Task)
									tmp2_value = MPPFields.GetTaskPropertyValue((int)tmpfv.Value, (Task)item);
								else
									tmp2_value = MPPFields.GetResourcePropertyValue((int)tmpfv.Value, (Resource)item);
								if (tmp2_value == null) return tmp_pass;
								break;
						}
						// Passes when the field is below the lower bound or above the upper one.
						// For bounds 10 and 20, fields 5 or 25 pass, while 10, 15 and 20 fail.
						tmp_pass = MPPTypes.Compare(tmp_fieldvalue, tmp_value) == -1; //Compare Left side
						tmp_pass = MPPTypes.Compare(tmp_fieldvalue, tmp2_value) == 1 || tmp_pass; //Compare right side
					}
					break;

				case TestTypes.IS_WITHIN:
					if (row.Values.Count == 2)
					{
						FilterValue tmpfv = (FilterValue)row.Values[0];
						switch (tmpfv.ValueType)
						{
							case FilterValue.ValueTypes.VALUE:
							case FilterValue.ValueTypes.READ:
								tmp_value = tmpfv.Value;
								if (tmp_value == null) return tmp_pass;
								if (tmpfv.DataType == FilterValue.DataTypes.COST)
									tmp_value = ((double)tmp_value) / 100;
								break;
							case FilterValue.ValueTypes.FIELD:
								if (item is Task)
									tmp_value = MPPFields.GetTaskPropertyValue((int)tmpfv.Value, (Task)item);
								else
									tmp_value = MPPFields.GetResourcePropertyValue((int)tmpfv.Value, (Resource)item);
								if (tmp_value == null) return tmp_pass;
								break;
						}
						tmpfv = (FilterValue)row.Values[1];
						switch (tmpfv.ValueType)
						{
							case FilterValue.ValueTypes.VALUE:
							case FilterValue.ValueTypes.READ:
								tmp2_value = tmpfv.Value;
								if (tmp2_value == null) return tmp_pass;
								if (tmpfv.DataType == FilterValue.DataTypes.COST)
									tmp2_value = ((double)tmp2_value) / 100;
								break;
							case FilterValue.ValueTypes.FIELD:
								if (item is Task)
									tmp2_value = MPPFields.GetTaskPropertyValue((int)tmpfv.Value, (Task)item);
								else
									tmp2_value = MPPFields.GetResourcePropertyValue((int)tmpfv.Value, (Resource)item);
								if (tmp2_value == null) return tmp_pass;
								break;
						}
						// Both bounds are inclusive: for bounds 10 and 20, fields 10, 15 and 20
						// pass, while 9 and 21 fail.
						tmp_pass = MPPTypes.Compare(tmp_fieldvalue, tmp_value) != -1; //Compare Left side
						tmp_pass = MPPTypes.Compare(tmp_fieldvalue, tmp2_value) != 1 && tmp_pass; //Compare right side
					}
					break;
			}

			return tmp_pass;
		}



		/// <summary>
		/// Returns the passing items of mItems in their original order; with no rows it returns a
		/// shallow copy of the whole list. Structure comes from ParentTask here, not from any view.
		/// </summary>
		public ArrayList FilterList(ArrayList mItems)
		{
			ArrayList tmp_Data = new ArrayList();
			Hashtable SummaryTaskList = new Hashtable();

			if (Rows.Count == 0)
			{
				tmp_Data = (ArrayList)mItems.Clone();
				return tmp_Data;
			}

			//create a list of all the tasks that pass the test
			foreach (object item in mItems)
			{
				if (Passes(item))
				{
					tmp_Data.Add(item);
				}
				else
				{
					// Failing summary tasks are kept aside by UniqueID. Hashtable.Add throws if
					// two of them share a UniqueID.
					if (ShowSummaryRows && item is Task)
					{
						if (((Task)item).Summary.Bool)
						{
							SummaryTaskList.Add(((Task)item).UniqueID, item);
						}
					}
				}
			}

			
			if (ShowSummaryRows)
			{
				//Now Add the Summary tasks to the bottom of the list
				//any summary that is more than two outlinelevels above the bottom will have to be reitterated back the list until none are left.
				ArrayList newData = new ArrayList();
				// Each kept task is followed by a walk up its ParentTask chain. Each saved
				// ancestor is inserted before the task, each farther one a slot earlier, then
				// removed so it appears once, before its first passing descendant. Example:
				// passing T under failed summaries P and G gives G, P, T. Saved summaries with no
				// passing descendant are dropped.
				foreach (Object item in tmp_Data)
				{
					newData.Add(item);
					if (item is Task)
					{
						Task prnt = ((Task)item).ParentTask;
						int offset = 1;

						while (prnt != null)
						{
							if (SummaryTaskList.Contains(prnt.UniqueID))
							{
								newData.Insert(newData.Count - offset, prnt);
								SummaryTaskList.Remove(prnt.UniqueID);
								offset++;
							}
							prnt = prnt.ParentTask;
						}
					}
				}
				tmp_Data = newData;
			}

			return tmp_Data;
		}



		/// <summary>
		/// Takes structure from ParentItem[ViewName]. Tasks under a collapsed ancestor in that view
		/// are dropped unless ShowSummaryRows is set. With Highlight set, summary re-insertion is
		/// skipped, and an empty filter returns an empty list instead of a copy.
		/// </summary>
		public ArrayList FilterList(ArrayList mItems, bool Highlight, string ViewName)
		{
			ArrayList tmp_Data = new ArrayList();
			Hashtable SummaryTaskList = new Hashtable();
			bool Hidden;
			Task subtask;

			// This will be the tasks for highlighing, reset them every time the Highlight Is used
			foreach (object item in mItems)
			{
				// Clears the Highlighted collections of every Task, Resource and
				// ResourceAssignment in the input on each call, even before the empty-filter
				// shortcut.
				if (item is Task) ((Task)item).Highlighted.Clear();
				else if (item is Resource) ((Resource)item).Highlighted.Clear();
				else if (item is ResourceAssignment) ((ResourceAssignment)item).Highlighted.Clear();
			}


			if (Rows.Count == 0)
			{
				if (!Highlight)
					tmp_Data = (ArrayList)mItems.Clone();
				return tmp_Data;
			}





			//create a list of all the tasks that pass the test
			foreach (object item in mItems)
			{
				Hidden = false;

				if (item is Task) //if any parent are collapsed exclude this item. 
				{ 
					// Walks up the view's parent links; a single collapsed ancestor hides the
					// item.
					subtask = (Task)((Task)item).ParentItem[ViewName];
					while (subtask != null)
					{
						if (subtask.Collapsed)
						{
							Hidden = true;
							break;
						}
						subtask = (Task)subtask.ParentItem[ViewName];
					}
				}



				// A hidden item is tested only when ShowSummaryRows is set. Otherwise Passes is
				// not called, and the item falls to the branch below, which does nothing without
				// ShowSummaryRows.
				if ((!Hidden || ShowSummaryRows) && Passes(item))

				{
					tmp_Data.Add(item);
				}
				else
				{
					if (ShowSummaryRows && item is Task)
					{
						Task tmp_task = (Task)item;
						if (tmp_task.Summary.Bool)
						{
							SummaryTaskList.Add(((Task)item).UniqueID, item);
						}
						else if (tmp_task.IsSubprojectLoaded && !tmp_task.Collapsed && tmp_task.SubPrjInfo.subFile != null)
						{
							// A failing non-summary task whose subproject is loaded and expanded
							// is still kept when that subproject has tasks in this view.
							if(tmp_task.SubPrjInfo.subFile.subViews.ContainsKey(ViewName) && tmp_task.SubPrjInfo.subFile.subViews[ViewName].AllTasks.Count > 0)
								tmp_Data.Add(item);
						}
					}
				}
			}
			
			// Same re-insertion as the single-argument overload, but ancestors come from the
			// view's parent links.
			if (ShowSummaryRows && !Highlight)
			{
				//Now Add the Summary tasks to the bottom of the list
				//any summary that is more than two outlinelevels above the bottom will have to be reitterated back the list until none are left.
				ArrayList newData = new ArrayList();
				foreach (Object item in tmp_Data)
				{
					newData.Add(item);
					if (item is Task)
					{
						Task prnt = (Task)((Task)item).ParentItem[ViewName];
						int offset = 1;

						while (prnt != null)
						{
							if (SummaryTaskList.Contains(prnt.UniqueID))
							{
								newData.Insert(newData.Count - offset, prnt);
								SummaryTaskList.Remove(prnt.UniqueID);
								offset++;
							}
							prnt = (Task)prnt.ParentItem[ViewName];
						}
					}
				}

				tmp_Data = newData;
			}


            //Construct New Parent Itentries that are not filtered out, this just helps with Highligting sub tasks
            if (tmp_Data.Count > 0 && tmp_Data[0] is Task)
            {
                // Sets each task's link for this view to its ParentTask when that parent is also
                // in the result, and to null otherwise. The collapsed-ancestor check and the
                // summary walk above read these same links, so this rewrite changes what they see
                // on a later call for this view.
                foreach (Task t in tmp_Data)
                    if (tmp_Data.Contains(t.ParentTask))
                        t.ParentItem[ViewName] = t.ParentTask;
                    else
                        t.ParentItem[ViewName] = null;
            }


			return tmp_Data;
		}


		/// <summary>
		/// Case-insensitive, single-pass match of sString against pattern sWild: '*' matches any
		/// run and '?' matches one character. A non-empty sLimitChar restricts what wildcards may
		/// consume; Filter passes an empty one. There is no backtracking: after a '*' the first
		/// character equal to the next pattern character is taken, so "*ab" fails on "aab" while
		/// "*b" matches it.
		/// </summary>
		private bool WildMatch(string sWild, string sString, string sLimitChar)
		{
			bool lbMatch = false;
			bool lbNextMatch = false;

			int lnCurPos = 0;
			int lnStrPos = 0;

			while (lnStrPos < sString.Length)
			{
				if (lnCurPos < sWild.Length)
				{
					// A '*' at the end of the pattern accepts the rest of the string at once,
					// subject to sLimitChar. Otherwise it sets lbMatch, so non-matching input
					// characters are skipped until the next pattern character matches.
					if (sWild[lnCurPos] == '*')
					{
						lnCurPos++;

						if ((lnCurPos >= sWild.Length))
						{
							while (sLimitChar.Length != 0 && lnStrPos < sString.Length)
							{
								if (sLimitChar.IndexOf(sString[lnStrPos]) < 0)
									return false;
								lnStrPos++;
							}
							return true;
						}
						lbMatch = true;
						lbNextMatch = true;
					}
					else
					{
						// '^' consumes no input; it only sets lbNextMatch, which the comparison
						// below uses for the next pattern character.
						if (sWild[lnCurPos] == '^') //Anchor the beginning
						{
							lnCurPos++;
							lbNextMatch = true;
						}
						else
						{
							// With an empty sLimitChar, a wildcard may consume any character.
							bool lbAllow = sLimitChar.Length == 0 ? true : (sLimitChar.IndexOf(sString[lnStrPos]) >= 0);

							bool lbEqual = String.Compare(sWild[lnCurPos].ToString(), sString[lnStrPos].ToString(), StringComparison.OrdinalIgnoreCase) == 0;
							// The pattern advances when its character equals the input, when it is
							// '?' (also consuming one input character), or when lbNextMatch is set
							// and no '*' may consume this character. When only lbMatch holds, one
							// input character is skipped under the pending '*'; anything else is a
							// mismatch.
							if (lbEqual || ((sWild[lnCurPos] == '?') && lbAllow) || (lbNextMatch && !(lbMatch && lbAllow)))
							{
								// An exact match ends the pending '*', which is why a later
								// mismatch cannot retry an earlier position.
								if (lbEqual) lbMatch = false;
								if (lbEqual || (sWild[lnCurPos] == '?'))
									lnStrPos++;
								lnCurPos++;
								lbNextMatch = false;
							}
							else if ((lbMatch && lbAllow))
							{
								lnStrPos++;
							}
							else
							{
								return false;
							}
						}
					}

				}
				else
					return false;

			} //while loop

			// Once the input is used up, any remaining '*' and '^' characters are consumed, and
			// any other leftover pattern character fails the match. So "design*" matches "design",
			// but "designs" does not.
			if (lnCurPos < sWild.Length)
				if (sWild[lnCurPos] == '^')
				{
					lbNextMatch = false;
					lnCurPos++;
				}

			while (((lnCurPos < sWild.Length && sWild[lnCurPos] == '*') || lbNextMatch))
			{
				lnCurPos++;
				lbNextMatch = false;
				if ((lnCurPos < sWild.Length))
					if (sWild[lnCurPos] == '^')
					{
						lbNextMatch = false;
						lnCurPos++;
					}
			}

			// An empty pattern matches only an empty string.
			return (lnCurPos >= sWild.Length);
		}



		public override string ToString()
		{
			return Name;
		}
		/// <summary>
		/// Copies ID, Name, RequestValues, ShowInMenu, ShowSummaryRows and Type; FullName and
		/// EnglishName stay null.
		/// </summary>
		public object Clone()
		{
			Filter myClone = new Filter();

			myClone.ID = this.ID;
			myClone.Name = this.Name;
			myClone.RequestValues = this.RequestValues;
			// Shallow copy: the clone gets its own list but shares the Row objects, so editing a
			// row's test or values affects both filters.
			myClone.Rows = this.Rows == null ? null : (ArrayList)this.Rows.Clone();
			myClone.ShowInMenu = this.ShowInMenu;
			myClone.ShowSummaryRows = this.ShowSummaryRows;
			myClone.Type = this.Type;
			return myClone;
		}
	}
}
