/*
 * Reads the view table of a project file and builds one ViewData per fixed-data record,
 * registering it with the MPPFile and filling it from that view's variable-data blocks. Each
 * record is decrypted and yields the view's ID, name, layout and screen type. Var2Data block type
 * 1 is then split into code-keyed sub-blocks that set print, sort, filter, progress-line, style,
 * timescale, layout and gridline settings. Block type 3 supplies header, footer and legend texts,
 * and block type 2 supplies drawings. Fonts come from file.MPPFonts, and per-row formats are
 * attached to the tasks, resources and assignments already loaded into file.
 */
using System;
using System.Collections.Generic;

using ValdeTra.poifs.filesystem;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
	internal partial class MPP9File
	{
		/// <summary>
		/// Expects file.MPPFonts and the task, resource and assignment lookups of file to be
		/// populated before the call, because styles are resolved against them. Autofilters,
		/// progress lines and the progress-line project start date use the mFile field rather than
		/// the file argument.
		/// </summary>
		private void process_29_CView(MPPFile file, DirectoryEntry projectDir)
		{
			// These locals are shared by every section of the record loop and reused for unrelated
			// fields. Each section assigns what it reads before using it, so apart from type, view
			// and the task-list helpers nothing carries from one section to the next.
			DocumentInputStream inStream;
			byte[] merit1Attributes;
			byte[] meta;
			ViewData view;
			bool add;
			int type;
			int index;
			int height;
			int xPos;
			int bitmask;
			bool italic;
			bool bold;
			bool underline;
			int codeType;
			int data1Length;
			int pos;
			int col;
			int dataPos;
			// Reset per row inside the text-format section so that a lookup from one row never
			// leaks into the next.
			Task task = null;
			ResourceAssignment assignment = null;
			Resource resource = null;
			// All four streams below come from this directory. The fixed pair gives one record per
			// view, and the variable pair holds per-view byte arrays addressed by view ID and
			// block type.
			DirectoryEntry dir = (DirectoryEntry)projectDir.getEntry("CV_iew");
			// The fixed metadata is built with 10 as its second argument and the fixed data is
			// sized from it. Record loop indexes both with the same position.
			FixedMeta fmeta = new FixedMeta(new DocumentInputStream((DocumentEntry)dir.getEntry("FixedMeta")), 10);
			FixedData fdata = new FixedData(fmeta, new DocumentInputStream((DocumentEntry)dir.getEntry("FixedData")));
			VarMeta vmeta = new VarMeta(new DocumentInputStream((DocumentEntry)dir.getEntry("VarMeta")));
			// vardata.getByteArray(view.ID, n) is used below with n = 1 (settings sub-blocks), 3
			// (header, footer and legend texts) and 2 (drawings).
			Var2Data vardata = new Var2Data(vmeta, new DocumentInputStream((DocumentEntry)dir.getEntry("Var2Data")));

			int recordCount = fdata.ItemCount;

			// The same Var2Data stream is opened a second time and read whole as raw bytes,
			// independently of vardata, just to take project-wide outline flags from byte 62.
			inStream = new DocumentInputStream((DocumentEntry)dir.getEntry("Var2Data"));
			merit1Attributes = new byte[inStream.Length];
			inStream.Read(merit1Attributes, 0, merit1Attributes.Length);
			// The length guard makes sure byte 62 exists; shorter streams leave the four header
			// flags untouched. Example: byte 62 = 0x0B sets ShowSummaryTasks (0x01), IndentName
			// (0x02) and ShowOutlineSymbol (0x08), and leaves ShowOutlineNumber (0x04) false.
			if (merit1Attributes.Length > 64)
			{
				file.ProjectHeader.IndentName = (merit1Attributes[62]&0x02)==0x02;
				file.ProjectHeader.ShowOutlineNumber = (merit1Attributes[62]&0x04)==0x04;
				file.ProjectHeader.ShowOutlineSymbol = (merit1Attributes[62]&0x08)==0x08;
				file.ProjectHeader.ShowSummaryTasks = (merit1Attributes[62]&0x01)==0x01;
			}


			// One pass per view record. A record can be skipped entirely, or it can be parsed
			// without being registered when its screen type is not recognised.
			for (int loop = 0; loop < recordCount; loop++)
			{
				add = true;
				// From here merit1Attributes holds the fixed record and meta the matching fixed
				// metadata; both variables are reassigned to other arrays further down.
				merit1Attributes = fdata.getByteArrayValue(loop);
				meta = fmeta.getByteArrayValue(loop);
				// Records shorter than 112 bytes are skipped before decryption, since the layout
				// byte and the fields after it lie at offset 110 and beyond.
				if (merit1Attributes.Length < 112)
				{
					continue;
				}

				// Decrypts the record in place. Every fixed-record offset below refers to the
				// decrypted bytes.
				MPPUtility.Decrypt(merit1Attributes);

				view = new ViewData();
				// The layout decides later whether the two name sub-blocks become TableName and
				// FilterName (single view) or ViewTop and ViewBottom (combination view).
				view.Layout = (ViewData.LayoutType)MPPUtility.getByte(merit1Attributes, 110);

				view.ID = MPPUtility.getInt(merit1Attributes, 0); //0x0
				view.Name = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(merit1Attributes, 4));
				// A view whose name is empty after RemoveAmp is neither registered nor parsed.
				if (view.Name==string.Empty)
				{
					continue;
				}

				// ShowInMenu comes from bit 0x08 of byte 8 of the fixed metadata, not of the
				// record.
				view.ShowInMenu = (MPPUtility.getByte(meta, 8)&0x08)!=0;

				// For single views the screen type selects whether the view lists tasks or
				// resources. That ItemsType is later passed into autofilter fields and columns.
				if (view.Layout==ViewData.LayoutType.SingleView)
				{
					view.ScreenType = (ScreenTypes)MPPUtility.getByte(merit1Attributes, 112); //0x70
					switch (view.ScreenType)
					{
						case ScreenTypes.TASK_FORM:
						case ScreenTypes.TASK_SHEET:
						case ScreenTypes.TASK_DETAILS_FORM:
						case ScreenTypes.TASK_NAME_FORM:
						case ScreenTypes.CALENDAR:
						case ScreenTypes.NETWORK_DIAGRAM:
						case ScreenTypes.TASK_USAGE:
						case ScreenTypes.GANTT_CHART:

							view.ItemsType = ClassType.TASK;
							break;
						case ScreenTypes.RESOURCE_FORM:
						case ScreenTypes.RESOURCE_SHEET:
						case ScreenTypes.RESOURCE_GRAPH:
						case ScreenTypes.RESOURCE_NAME_FORM:
						case ScreenTypes.RESOURCE_USAGE:

							view.ItemsType = ClassType.RESOURCE;
							break;
						// An unrecognised screen type only stops registration. The var-data blocks
						// below are still read into this ViewData object.
						default:
							add = false;
							break;
					}
				}
				else
				{
					// Combination views are always registered, and their ItemsType is not set
					// here.
					view.ScreenType = ScreenTypes.COMBINATION_VIEW;
				}
				// The object is registered before parsing, so everything assigned to it below
				// shows on the registered view. It starts as Deleted and is cleared only when
				// block type 1 is present and at least 100 bytes long.
				if (add)
				{
					file.addView(view);
					view.Deleted = true;
				}


				// Block type 1 is a sequence of coded sub-blocks that begins at offset 16.
				merit1Attributes = vardata.getByteArray(view.ID, 1);
				if ((merit1Attributes!=null) && (merit1Attributes.Length>=100))
				{
					ViewData v = view;
					v.Deleted = false;

					// The screen type as an int, used to select per-type layouts in the sections
					// below. Combination views carry COMBINATION_VIEW here, so most per-type
					// switches do nothing for them.
					type = (int)v.ScreenType;

					// Splits block 1 into payloads keyed by code. Each entry has a 12-byte header
					// (length at +0, code at +4) followed by the payload. Example: at 16 a length
					// of 9 is rounded up to 10, the payload covers 28 to 37, and the next header
					// starts at 38. The loop stops when fewer than 13 bytes remain, or on a
					// negative length or one longer than what is left.
					SortedList itemsblocks = new SortedList();
					pos = 16;
					while (pos < (merit1Attributes.Length-12))
					{
						data1Length = MPPUtility.getInt(merit1Attributes, pos);
						codeType = MPPUtility.getInt(merit1Attributes, pos + 4);
						// Odd payload lengths are padded to an even number, so the next header
						// stays aligned to 2 bytes.
						if ((data1Length%2==1))
						{
							data1Length++;
						}
						pos = pos + 12;
						if (data1Length<0 || data1Length>merit1Attributes.Length-pos)
						{
							break;
						}

						meta = new byte[data1Length];
						Buffer.BlockCopy(merit1Attributes, pos, meta, 0, data1Length);
						pos = pos + data1Length;
						// When a code occurs more than once, the first payload is kept and later
						// ones are skipped.
						if (!itemsblocks.Contains(codeType))
						{
							itemsblocks.Add(codeType,meta);
						}
					}

					// Print and legend settings sub-block.
					if (itemsblocks.Contains(574619657))
					{
						meta = (byte[])itemsblocks[574619657];
						// Bit 0 of byte 23 selects the divisor for the width at 16. Example: a
						// stored 25400 gives 25.4 when the bit is clear and 10.0 when it is set.
						double k = ((MPPUtility.getByte(meta, 23)&0x1)==0)?1000d:2540d;
						v.LegendWidth = (MPPUtility.getInt(meta, 16)/k);
						// Only the low two bits of byte 24 form the legend type.
						v.LegendType = (LegendType)(MPPUtility.getByte(meta, 24)&0x3);
						v.LegendBarLabelsColor = MPPColors.GetColor(MPPUtility.getByte(meta, 130));

						// Font index at 128 and style bits at 129 (0x1 bold, 0x2 italic, 0x4
						// underline). An index missing from MPPFonts falls back to an empty name
						// and size 8 while keeping the style.
						int legendFontIndex = MPPUtility.getByte(meta, 128);
						bitmask = MPPUtility.getByte(meta, 129);

						MPPFontStyle style = MPPFontStyle.Regular;
						if ((bitmask & 0x1) != 0)
						{
							style |= MPPFontStyle.Bold;
						}
						if ((bitmask & 0x2) != 0)
						{
							style |= MPPFontStyle.Italic;
						}
						if ((bitmask & 0x4) != 0)
						{
							style |= MPPFontStyle.Underline;
						}

						string lFontName = "";
						float lFontSize = 8f;
						if (file.MPPFonts.Contains(legendFontIndex))
						{
							lFontName = ((MPPFont)file.MPPFonts[legendFontIndex]).Name;
							lFontSize = ((MPPFont)file.MPPFonts[legendFontIndex]).Size;
						}
						v.LegendBarLabelsFont = MPPFont.Get(lFontName, lFontSize, style);

						// Landscape and scale-to-adjust are both true when their bit is clear, not
						// when it is set.
						v.IsLandscape = (MPPUtility.getByte(meta,26)&0x1) == 0;
						// The offsets are written as sums: the paper size is the short at 964,
						// read only when the payload has at least 966 bytes, which covers both of
						// its bytes.
						if (meta.Length >= 982-16) v.PaperSizeRawKind = MPPUtility.getShort(meta,982-18);
						v.AdjustTo = MPPUtility.getInt(meta,38);
						v.IsScaledToAdjust = (MPPUtility.getByte(meta, 27) & 0x1) == 0;
						v.FitToXPagesWide = MPPUtility.getShort(meta,34);
						v.FitByYTall = MPPUtility.getShort(meta,36);
						v.BordersAroundEveryPage = MPPUtility.getByte(meta,25)>0;
						v.PrintFirstXColumns = MPPUtility.getByte(meta,32);
						v.PrintAllSheetColumns =MPPUtility.getByte(meta,28)!=0;
						v.PrintFirstColumns = MPPUtility.getByte(meta, 29) != 0;
						v.PrintBlankPages = MPPUtility.getByte(meta, 30) != 0;
						v.PrintNotes = MPPUtility.getByte(meta, 31) != 0;

					}

					// Sort and highlight settings sub-block.
					if (itemsblocks.Contains(574619655))
					{
						byte[] vsettings = (byte[])itemsblocks[574619655];
						// Keep-outline-structure is true only when byte 26 equals exactly 1; any
						// other value gives false.
						v.Sort.KeepOutlineStructure = MPPUtility.getByte(vsettings, 26)==1;
						v.HighlightFilter = Convert.ToBoolean(vsettings[7]);
						// Three sort criteria, each a short field followed by an ascending flag
						// byte: pairs at 8/12, 14/18 and 20/24. They are read only when the
						// payload is longer than 24 bytes.
						if (vsettings.Length>24)
						{
							v.Sort_Criteria_1 = MPPUtility.getShort(vsettings, 8);
							v.Sort_Criteria_1_Ascending = MPPUtility.getByte(vsettings, 12)==1;
							v.Sort_Criteria_2 = MPPUtility.getShort(vsettings, 14);
							v.Sort_Criteria_2_Ascending = MPPUtility.getByte(vsettings, 18)==1;
							v.Sort_Criteria_3 = MPPUtility.getShort(vsettings, 20);
							v.Sort_Criteria_3_Ascending = MPPUtility.getByte(vsettings, 24)==1;
						}
						// The split value is a short at the odd offset 35, read only for payloads
						// longer than 35 bytes.
						if (vsettings.Length>35)
						{
							v.Split = MPPUtility.getShort(vsettings,35);
						}
					}

					// One name sub-block serves two meanings depending on the layout read from the
					// fixed record.
					if (itemsblocks.Contains(574619658))
					{
						meta = (byte[])itemsblocks[574619658];
						string name = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(meta));
						if (v.Layout==ViewData.LayoutType.SingleView)
						{
							v.TableName=name;
						}
						else
						{
							v.ViewTop=name;
						}
					}

					// Autofilter sub-block. The short at 8 is the number of column entries, and
					// entries start at 12. Each entry has the column at +0, its size at +4 and a
					// mode byte at +6, followed by the clause data.
					if (itemsblocks.Contains(574619669))
					{ // Autofilter
						// These four are declared outside the column loop, so the current list
						// item and value carry over from one column entry to the next until a
						// clause replaces them.
						ColumnAutoFilter tCaf = null;
						AutoFilterValue tAfv = null;
						AutoFilterListItem afItem = null;
						AutoFilter.ColumnTypes columnType = AutoFilter.ColumnTypes.NONE;

						meta = (byte[])itemsblocks[574619669];
						v.AutoFilter = new AutoFilter(mFile);
						pos = 8;

						int ignoredColumns = MPPUtility.getShort(meta, pos);
						pos = 12;
						// Any malformed entry stops the whole loop; the columns already added stay
						// on the filter.
						for (int columnIndex = 0; columnIndex < ignoredColumns; columnIndex++)
						{
							if (pos > meta.Length - 8)
							{
								break;
							}
							col = MPPUtility.getShort(meta, pos);
							pos = pos + 4;
							codeType = MPPUtility.getShort(meta, pos);
							// Sizes under 16 or larger than the bytes that remain end the parse.
							if (codeType < 16 || codeType - 8 > meta.Length - (pos + 4))
							{
								break;
							}
							// The buffer is sized to the full entry size, but only size minus 8
							// bytes are copied into it, so its last 8 bytes stay zero.
							byte[] filter = new byte[codeType];

							bitmask = MPPUtility.getByte(meta, pos + 2);
							Buffer.BlockCopy(meta, pos + 4, filter, 0, codeType - 8);
							// Moves to the next entry, which starts exactly size bytes after the
							// previous one. Example: an entry at 12 of size 200 has its size at 16
							// and data copied from 20, and the next entry starts at 212.
							pos = pos +codeType-4;

							// Inside an entry, the clause count is the short at 14 and the clauses
							// are 80-byte records starting at 20. Strings used by the clauses sit
							// after the last clause, at 20 + count*80 + their offset.
							int filterClausesCount = MPPUtility.getShort(filter, 14);
							index = 20;
							int filterElm = 80;

							// Filter Clauses
							int filterTypesCount = (filter.Length-index)/filterElm;
							// Caps the declared count at the number of whole clauses that fit.
							// Example: a 200-byte buffer holds (200-20)/80 = 2 clauses, so a
							// declared count of 5 becomes 2.
							filterClausesCount = Math.Min(filterClausesCount,filterTypesCount);
							for (int icol=0; icol<filterClausesCount; icol++)
							{
								// The first short of a clause decides its kind: 1000 or more is a
								// test, 7 is a field-name or value clause depending on the short
								// at +20 (3 or 4), 25 to 28 is an and/or connector, and 0 or 1 is
								// a value. The ranges do not overlap, so at most one kind applies.
								height = MPPUtility.getShort(filter, index+icol*filterElm);
								columnType = AutoFilter.ColumnTypes.NONE;
								if (height>=0x03e8)
								{
									columnType = AutoFilter.ColumnTypes.TEST;
								}

								if (height==0x07)
								{
									int valueKind = MPPUtility.getShort(filter, index + icol*filterElm + 20);
									if (valueKind==3)
									{
										columnType = AutoFilter.ColumnTypes.FIELD_NAME;
									}
									if (valueKind==4)
									{
										columnType = AutoFilter.ColumnTypes.VALUES;
									}
								}

								if (height>=25 && height<=28)
								{
									columnType = AutoFilter.ColumnTypes.AND_OR;
								}

								// For codes 0 and 1 the code is replaced by 1 minus byte +64, and
								// that result becomes the value type. Example: byte +64 = 1 gives
								// 0, and byte +64 = 0 gives 1.
								if (height>=0 && height<=1)
								{
									height = 1 - MPPUtility.getByte(filter, index + icol * filterElm + 64);
									columnType = AutoFilter.ColumnTypes.VALUES;
								}

								// Clauses build up state in order: a connector starts a new list
								// item, a test attaches a value to it, and later value clauses
								// fill that value. A value clause therefore depends on an earlier
								// test clause having set tAfv.
								switch (columnType)
								{
									// Mode 2 selects a custom generic-tag item, and every other
									// mode a value-tag item. The connector code (25 to 28) is cast
									// to the and/or enum as it stands.
									case AutoFilter.ColumnTypes.AND_OR:
										if (bitmask == 2)
										{
											afItem = new AutoFilterListItemGenericTag(mFile, AutoFilterListItemGenericTag.GenericInformationTypes.Custom);
										}
										else
										{
											afItem = new AutoFilterListItemValueTag();
										}
										afItem.AndOr= (AutoFilter.AndOrEnum)height;
										break;
									case AutoFilter.ColumnTypes.TEST:
										// A new value and list item are created unless the current
										// value exists with filter type 0 and the current item has
										// a non-default connector. In that case the test code is
										// written into the existing value.
										if (!(tAfv != null && tAfv.FilterType == 0) || afItem.AndOr==AutoFilter.AndOrEnum.DEFAULT)
										{
											tAfv = new AutoFilterValue();
											if (bitmask == 2)
											{
												afItem = new AutoFilterListItemGenericTag(mFile, AutoFilterListItemGenericTag.GenericInformationTypes.Custom);
											}
											else
											{
												afItem = new AutoFilterListItemValueTag();
											}
											afItem.Add(tAfv);
										}
										tAfv.FilterType = (AutoFilter.FilterType.FilterTypesEnum)height;
										break;
									case AutoFilter.ColumnTypes.FIELD_NAME:
										break;
									// The value type chooses the source: READ takes a string at
									// the offset found at +72, FIELD adds a field reference from
									// +40 directly, and VALUE reads data by the type at +40. Most
									// data sits at +32, while dates sit at +34.
									case AutoFilter.ColumnTypes.VALUES:
										tAfv.ValueType = (AutoFilterValue.ValueEnum)height;
										Object value = null;
										switch (tAfv.ValueType)
										{
											// The string offset is relative to the end of the
											// clause array, as in the STRING case below.
											case AutoFilterValue.ValueEnum.READ:
												int tOffset = MPPUtility.getShort(filter, index + icol * filterElm + 72);
												value = MPPUtility.getUnicodeString(filter, index + filterClausesCount * filterElm + tOffset);
												tAfv.DataType = (AutoFilterValue.DataTypes)MPPUtility.getShort(filter, index + icol * filterElm + 40);
												break;
											case AutoFilterValue.ValueEnum.FIELD:
												// Adds the item at once and leaves value null, so
												// the generic add at the end of this case is skipped
												// for field references.
												tAfv.Add(new AutoFilterItemValue(null, MPPUtility.getShort(filter, index + icol * filterElm + 40), col, v.ItemsType));
												break;
											case AutoFilterValue.ValueEnum.VALUE:
												tAfv.DataType = (AutoFilterValue.DataTypes)MPPUtility.getShort(filter, index + icol * filterElm + 40);
												switch (tAfv.DataType)
												{
													case AutoFilterValue.DataTypes.BOOL:
														value = MPPUtility.getByte(filter, index + icol * filterElm + 32);
														break;
													case AutoFilterValue.DataTypes.COST:
														value = MPPUtility.getDouble(filter, index + icol * filterElm + 32);
														break;
													case AutoFilterValue.DataTypes.TIME:
													case AutoFilterValue.DataTypes.DATE:
														value = MPPUtility.getDate(filter, index + icol * filterElm + 34);
														break;
													case AutoFilterValue.DataTypes.WORK:
														value = Math.Floor(MPPUtility.getDouble(filter, index + icol * filterElm + 32));
														break;
													case AutoFilterValue.DataTypes.DURATION:
														value = MPPUtility.getInt(filter, index + icol * filterElm + 32);
														break;
													case AutoFilterValue.DataTypes.ENUMERATION:
													case AutoFilterValue.DataTypes.SHORT:
														value = MPPUtility.getShort(filter, index + icol * filterElm + 32);
														break;
													case AutoFilterValue.DataTypes.PERCENT:
														value = (MPPUtility.getShort(filter, index + icol * filterElm + 32)).ToString();
														break;
													case AutoFilterValue.DataTypes.STRING:
														// An offset of 65535 means there is no string, and
														// it yields an empty string. Otherwise, with 2
														// clauses and an offset of 10, the string is read at
														// 20 + 160 + 10 = 190.
														int tOffset2 = MPPUtility.getShort(filter, index + icol * filterElm + 68);
														if (tOffset2 != 65535)
														{
															value = MPPUtility.getUnicodeString(filter, index + filterClausesCount * filterElm + tOffset2);
														}
														else
														{
															value = "";
														}
														break;
													default:
														value = MPPUtility.getShort(filter, index + icol * filterElm + 32);
														break;
												}
												break;
										}
										// Raw values are wrapped by MPPField.CreateField for this
										// column and item type before being added to the current
										// filter value.
										if (value != null)
										{
											value = MPPField.CreateField(mFile, v.ItemsType, col, value);
											tAfv.Add(new AutoFilterItemValue(null, value, col, v.ItemsType));
										}
										break;
								}
							}



							// Modes 2 and 0xff attach the list item built from the clauses. Every
							// other mode ignores it and sets a predefined selection made from the
							// mode byte.
							switch (bitmask)
							{
								case 0x02:
									tCaf = new ColumnAutoFilter(mFile, afItem, col, v.ItemsType, v.ScreenType);
									break;
								case 0xff:
									tCaf = new ColumnAutoFilter(mFile, afItem, col, v.ItemsType, v.ScreenType);
									break;
								// Here the column filter is built with no list item, so clauses
								// parsed for this entry have no effect on it.
								default:
									tCaf = new ColumnAutoFilter(mFile, null, col, v.ItemsType, v.ScreenType);
									tCaf.SelectedItem = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, bitmask, col, v.ItemsType);
									break;
							}
							v.AutoFilter.AddColumn(tCaf.FieldType, tCaf);
						}
					}


					// Progress-line sub-block: single-byte settings spaced 2 bytes apart from
					// offset 0. A flag is true only when its byte equals exactly 1.
					if (itemsblocks.Contains(574619671))
					{
						meta = (byte[])itemsblocks[574619671];
						v.ProgressLines = new ProgressLines(mFile);
						v.ProgressLines.ProgressLinesAlwaysDisplayCurrent.Status = MPPUtility.getByte(meta, 0)==1;
						v.ProgressLines.ProgressLinesAlwaysDisplayCurrent.Value = (ProgressLinesAlwaysDisplayCurrent.ValueEnum)MPPUtility.getByte(meta, 2);
						v.ProgressLines.ProgressLinesRecurringInterval.Status = MPPUtility.getByte(meta, 4)==1;
						v.ProgressLines.ProgressLinesRecurringInterval.Value = (ProgressLinesRecurringIntervals.RecurringValueEnum)MPPUtility.getByte(meta, 6);
						v.ProgressLines.ProgressLinesRecurringInterval.IntervalDaily.Every = (ProgressLinesRecurringIntervals.EveryEnum)MPPUtility.getByte(meta, 8);
						v.ProgressLines.ProgressLinesRecurringInterval.IntervalDaily.Day = (ProgressLinesRecurringIntervals.RecurringDaily.RecurringDailyEnum)MPPUtility.getByte(meta, 10);
						v.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Every = (ProgressLinesRecurringIntervals.EveryEnum)MPPUtility.getByte(meta, 12);
						v.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Sun = MPPUtility.getByte(meta, 14)==1;
						v.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Mon = MPPUtility.getByte(meta, 16)==1;
						v.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Tue = MPPUtility.getByte(meta, 18)==1;
						v.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Wed = MPPUtility.getByte(meta, 20)==1;
						v.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Thu = MPPUtility.getByte(meta, 22)==1;
						v.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Fri = MPPUtility.getByte(meta, 24)==1;
						v.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Sat = MPPUtility.getByte(meta, 26)==1;
						v.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.Value = (ProgressLinesRecurringIntervals.RecurringMonthly.ValueEnum)MPPUtility.getByte(meta, 32);
						v.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.DayEvery = (ProgressLinesRecurringIntervals.EveryEnum)MPPUtility.getByte(meta, 28);
						v.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.Every = (ProgressLinesRecurringIntervals.EveryEnum)MPPUtility.getByte(meta, 30);
						v.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.DayValue = MPPUtility.getByte(meta, 34);
						v.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.Type = (ProgressLinesRecurringIntervals.RecurringMonthly.TypeEnum)MPPUtility.getByte(meta, 36);
						// The monthly position is FIRST only when byte 40 is 1; any other value
						// gives LAST.
						if (MPPUtility.getByte(meta, 40)==1)
						{
							v.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.When=ProgressLinesRecurringIntervals.RecurringMonthly.WhenEnum.FIRST;
						}
						else
						{
							v.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.When=ProgressLinesRecurringIntervals.RecurringMonthly.WhenEnum.LAST;
						}
						v.ProgressLines.ProgressLinesRecurringInterval.BeginAt.Begin = (ProgressLinesRecurringIntervals.RecurringBeginAt.ValueEnum)MPPUtility.getByte(meta, 44);
						// The begin-at project start date is copied from mFile's header at parse
						// time, not read from the block.
						v.ProgressLines.ProgressLinesRecurringInterval.BeginAt.DateProjectStart = mFile.ProjectHeader.StartDate;
						v.ProgressLines.ProgressLinesRecurringInterval.BeginAt.DateCustom = MPPUtility.getDate(meta, 46);
						v.ProgressLines.ProgressLinesDateList.Status = MPPUtility.getByte(meta, 48)==1;

						v.ProgressLines.ProgressLinesRelationTo.Value = (ProgressLinesRelationTo.ValueEnum)MPPUtility.getByte(meta, 52);

						// Byte 50 is the number of listed dates, read from 72 in 2-byte steps. The
						// list is created only when the first date is added.
						for (index=0; index<MPPUtility.getByte(meta, 50); index++)
						{
							if (v.ProgressLines.ProgressLinesDateList.List==null)
							{
								v.ProgressLines.ProgressLinesDateList.List = new ArrayList();
							}
							v.ProgressLines.ProgressLinesDateList.List.Add(MPPUtility.getDate(meta, 72 + index * 2));
						}
						v.ProgressLines.ProgressLinesType.Type= (ProgressLinesType.TypeEnum)MPPUtility.getByte(meta, 54);

						// Color bytes are reduced modulo 16, so a stored 0x13 becomes 3.
						v.ProgressLines.ProgressLinesLineStyle.LineColorCurrent = MPPUtility.getByte(meta,64)%16;
						v.ProgressLines.ProgressLinesLineStyle.LineTypeCurrent = (ProgressLinesLineStyle.LineDashStyleEnum)MPPUtility.getByte(meta,65);
						v.ProgressLines.ProgressLinesLineStyle.LinePointColorCurrent = MPPUtility.getByte(meta,66)%16;
						v.ProgressLines.ProgressLinesLineStyle.LinePointShapeCurrent = MPPUtility.getByte(meta,67);
						v.ProgressLines.ProgressLinesLineStyle.LineColorAllOther = MPPUtility.getByte(meta,68)%16;
						v.ProgressLines.ProgressLinesLineStyle.LineTypeAllOther = (ProgressLinesLineStyle.LineDashStyleEnum)MPPUtility.getByte(meta,69);
						v.ProgressLines.ProgressLinesLineStyle.LinePointColorAllOther = MPPUtility.getByte(meta,70)%16;
						v.ProgressLines.ProgressLinesLineStyle.LinePointShapeAllOther = MPPUtility.getByte(meta,71);

						// Offsets written as sums: the date-display flag is at 56 and its value at
						// 58.
						v.ProgressLines.ProgressLinesDateDisplay.Show = MPPUtility.getByte(meta,32+24)==1;
						v.ProgressLines.ProgressLinesDateDisplay.Value = MPPUtility.getByte(meta, 56+2);

						string fontName = "Arial";
						float fontSize = 8f;
						MPPFontStyle fontStyle = MPPFontStyle.Regular;
						// Font index at 60, style bits at 61. Any exception during the lookup
						// keeps whatever was assigned before it and leaves the rest at Arial, 8
						// and regular.
						try
						{
							int fIdx = MPPUtility.getByte(meta, 62-2);
							fontName =((MPPFont)file.MPPFonts[fIdx]).Name;
							fontSize =((MPPFont)file.MPPFonts[fIdx]).Size;
							int style = MPPUtility.getByte(meta, 62-1);
							if ((style & 0x1)!=0) fontStyle |= MPPFontStyle.Bold;
							if ((style & 0x2)!=0) fontStyle |= MPPFontStyle.Italic;
							if ((style & 0x4)!=0) fontStyle |= MPPFontStyle.Underline;
						}
						catch
						{
							
						}
						v.ProgressLines.ProgressLinesDateDisplay.Label=MPPFont.Get(fontName,fontSize,fontStyle);
					}

					if (itemsblocks.Contains(574619672))
					{
						meta = (byte[])itemsblocks[574619672];
						v.GroupName=MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(meta));
					}

					if (itemsblocks.Contains(574619659))
					{
						meta = (byte[])itemsblocks[574619659];
						string name = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(meta));
						if (v.Layout==ViewData.LayoutType.SingleView)
						{
							v.FilterName=name;
						}
						else
						{
							v.ViewBottom=name;
						}
					}

					// This same sub-block feeds six sections in turn: text styles, bar styles,
					// timescale, timescale tiers, layout and gridlines. The later sections rely on
					// the objects the earlier ones create.
					if (itemsblocks.Contains(574619656))
					{
						meta = (byte[])itemsblocks[574619656];
						switch ((ScreenTypes)type)
						{
							case ScreenTypes.CALENDAR:
								dataPos = 4;
								data1Length = 16;
								pos = 26;
								break;
							case ScreenTypes.GANTT_CHART:
								dataPos = 4;
								data1Length = 17;
								pos = 26;
								break;
							case ScreenTypes.RESOURCE_SHEET:
								dataPos = 4;
								data1Length = 4;
								pos = 26;
								break;
							case ScreenTypes.RESOURCE_USAGE:
								dataPos = 4;
								data1Length = 8;
								pos = 26;
								break;
							case ScreenTypes.TASK_SHEET:
								dataPos = 4;
								data1Length = 9;
								pos = 26;
								break;
							case ScreenTypes.TASK_USAGE:
								dataPos = 4;
								data1Length = 13;
								pos = 26;
								break;
							default:
								dataPos = 0;
								data1Length = 0;
								pos = 0;
								break;
						}
						// Text styles are 4-byte entries from 26, and the count depends on the
						// screen type. Other types, including combination views, get an empty
						// array. Example: for a Gantt chart, entry 2 sits at 34, with its font at
						// 34, style bits at 35 and color at 36.
						v.TextStyles = new TextStyle[data1Length];
						for (index=0; index<data1Length; index++)
						{
							TextStyle ts = new TextStyle();
							// The font name and size are set only when the index exists in
							// MPPFonts. Otherwise the style keeps its TextStyle defaults while
							// bold, italic, underline and color are still applied.
							int fontIndex = MPPUtility.getByte(meta, dataPos * index + pos);
							bitmask = MPPUtility.getByte(meta, dataPos * index + pos + 1);
							int fontColor = MPPUtility.getByte(meta, dataPos * index + pos + 2);
							int backgroundColor = MPPUtility.getByte(meta, dataPos * index + pos + 3);
							bold = (bitmask & 0x1) != 0;
							italic = (bitmask & 0x2) != 0;
							underline = (bitmask & 0x4) != 0;
							ts.Bold = bold;
							ts.Italic = italic;
							ts.Underline = underline;
							ts.color = fontColor;
							if (file.MPPFonts.ContainsKey(fontIndex))
							{
								ts.FontName=((MPPFont)file.MPPFonts[fontIndex]).Name;
								ts.FontSize=((MPPFont)file.MPPFonts[fontIndex]).Size;
							}

							v.TextStyles[index] = ts;
						}
					}


					// Bar styles: calendar views append to any existing list, while Gantt views
					// replace it with a new list.
					if (itemsblocks.Contains(574619656))
					{
						meta = (byte[])itemsblocks[574619656];
						switch ((ScreenTypes)type)
						{
							case ScreenTypes.CALENDAR:
								if (v.BarStyles == null)
								{
									v.BarStyles = new ArrayList();
								}
								// A single rounding flag, at 4014-3552 = 462, is shared by all
								// eight calendar bar styles.
								bool roundBarCorners = MPPUtility.getByte(meta, 4014-3552) == 1;
								dataPos = 28;
								pos = 512;
								data1Length = 8;
								for (index=0; index<data1Length; index++)
								{
									BarStyleCalendar barstyle = new BarStyleCalendar();
									barstyle.BarType = MPPUtility.getByte(meta, dataPos * index + pos); //Bar Type
									barstyle.Pattern = MPPUtility.getByte(meta, dataPos * index + pos + 1); //Pattern
									// Color bytes are shifted by one and wrapped at 17. Example: 0
									// becomes 1 and 16 becomes 0.
									barstyle.Color = (MPPUtility.getByte(meta, dataPos * index + pos + 2)+1)%17; //Color
									barstyle.SplitPattern = MPPUtility.getByte(meta, dataPos * index + pos + 3); //Split Pattern
									barstyle.Align = MPPUtility.getByte(meta, dataPos * index + pos + 24); //Align
									barstyle.WrapTextInBars = MPPUtility.getByte(meta, dataPos * index + pos + 25)==1;
									barstyle.Shadow = MPPUtility.getByte(meta, dataPos * index + pos + 26)==1;
									barstyle.BarRounding = roundBarCorners;
									// Five field shorts per calendar entry, at +4, +8, +12, +16
									// and +20. Entries equal to 0xffff are skipped, so Fields can
									// hold fewer than five.
									for (int i = 0; i < 5; i++)
									{
										int bFIdx = MPPUtility.getShort(meta, dataPos * index + i * 4 + pos + 4);
										if (bFIdx != 0xffff)
										{	//Data Field
											barstyle.Fields.Add(bFIdx);
										}
									}
									v.BarStyles.Add(barstyle);
								}
								break;
							case ScreenTypes.GANTT_CHART:
								string styleName;
								long showForTasks;
								int tmp;
								int barRightFieldId;
								int field;
								int barType;
								int row;
								int align;
								int from;
								int to;
								int barLeftFieldId;
								int barTopFieldId;
								int barBottomFieldId;
								int number;
								int centerFieldId;
								int barline;
								int barlineType;
								int pattern;
								int textPos = 0;
								// Gantt bar styles are 58-byte entries. Byte 1162 gives the count,
								// and the entries start at 1166 + 24 = 1190. Their names follow
								// the entries as null-terminated UTF-16 strings.
								dataPos = 58;
								pos = 1166;
								data1Length = MPPUtility.getByte(meta, 1162);
								pos = pos + 24;
								// All entries must fit, or none are read and any earlier BarStyles
								// list is kept. Example: a count of 3 needs at least 1190 + 174 =
								// 1364 bytes, and the names then start at 1364.
								if (meta.Length >= pos + data1Length * dataPos)
								{
									v.BarStyles = new ArrayList();
									textPos = pos + data1Length * dataPos;
									for (index=0; index<data1Length; index++)
									{
										from = MPPUtility.getByte(meta, dataPos * index + pos);
										to = MPPUtility.getByte(meta, dataPos * index + pos + 1);
										number = MPPUtility.getByte(meta, dataPos * index + pos + 2);
										// Bytes +4 and +6 each pack two values as remainder and
										// quotient of 21. Example: 44 gives 2 and 2, and 20 gives
										// 20 and 0.
										tmp = MPPUtility.getByte(meta, dataPos * index + pos + 4) % 21;
										align = MPPUtility.getByte(meta, dataPos * index + pos + 5);
										barType = MPPUtility.getByte(meta, dataPos * index + pos + 4) / 21;
										barline = MPPUtility.getByte(meta, dataPos * index + pos + 6) % 21;
										pattern = MPPUtility.getByte(meta, dataPos * index + pos + 7);
										barlineType = MPPUtility.getByte(meta, dataPos * index + pos + 6) / 21;
										barRightFieldId = MPPUtility.getShort(meta, dataPos * index + pos + 8);
										barLeftFieldId = MPPUtility.getShort(meta, dataPos * index + pos + 12);
										showForTasks = MPPUtility.getLong(meta, dataPos * index + pos + 16);
										row = MPPUtility.getByte(meta, dataPos * index + pos + 32);
										centerFieldId = MPPUtility.getShort(meta, dataPos * index + pos + 34);
										field = MPPUtility.getShort(meta, dataPos * index + pos + 38);
										barTopFieldId = MPPUtility.getShort(meta, dataPos * index + pos + 42);
										barBottomFieldId = MPPUtility.getShort(meta, dataPos * index + pos + 46);
										int barIFFieldId = MPPUtility.getShort(meta, dataPos * index + pos + 50);
										// A top or bottom text field other than 0xffff marks its
										// bar row as carrying text in TextTop or TextBottom.
										if (barBottomFieldId != 0xffff)
										{
											v.TextBottom[row] = 1;
										}
										if (barTopFieldId != 0xffff)
										{
											v.TextTop[row] = 1;
										}
										int backgroundColor = MPPUtility.getShort(meta, dataPos * index + pos + 56);
										// Each name advances the text cursor by its length plus
										// its terminator, in 2-byte units. Example: "Task" uses
										// (4+1)*2 = 10 bytes.
										styleName = MPPUtility.getUnicodeString(meta, textPos);
										textPos = textPos + (styleName.Length + 1) * 2;
										// BarRows grows to the highest row seen plus one. Example:
										// styles on rows 0 and 2 give 3.
										if (row >= v.BarRows)
										{
											v.BarRows = row + 1;
										}
										v.BarStyles.Add(new BarStyleGanttChart(tmp, barType, align, from, to, number, barline, barlineType, pattern, centerFieldId, field, barTopFieldId, barBottomFieldId, barIFFieldId, styleName, showForTasks, row, barRightFieldId, barLeftFieldId, backgroundColor));
									}

								}
								break;
						}
					}

					// Per-task bar overrides, used only for Gantt charts. Entries are 38 bytes
					// long and any trailing partial entry is ignored.
					if (itemsblocks.Contains(574619661))
					{
						meta = (byte[])itemsblocks[574619661];
						dataPos = 38;
						// tasks collects the tasks of marker entries. Those tasks receive the
						// style of a later entry whose task ID is 65535.
						data1Length = meta.Length / dataPos;
						List<Task> tasks = new List<Task>();
						switch ((ScreenTypes)type)
						{
							case ScreenTypes.GANTT_CHART:

								for (int entry = 0; entry < data1Length; entry++)
								{
									int taskId = MPPUtility.getShort(meta, dataPos * entry);
									int lineType = MPPUtility.getShort(meta, dataPos * entry+4);
									int bartype = MPPUtility.getInt(meta, dataPos * entry+6);
									// An int of -1 at +6 marks an entry that carries no style;
									// such entries only queue their task in the else branch.
									if (bartype != -1)
									{
										int show_HeigthFixed = MPPUtility.getByte(meta, dataPos * entry+6);
										int Height = MPPUtility.getByte(meta, dataPos * entry+7);
										int Show = MPPUtility.getByte(meta, dataPos * entry+8);
										int Style_RowColor = MPPUtility.getByte(meta, dataPos * entry+9) % 21;
										int Style_BarColor = MPPUtility.getByte(meta, dataPos * entry+10);
										int Style_BarPattern = MPPUtility.getByte(meta, dataPos * entry+11) % 21;
										int backgroundColor = MPPUtility.getByte(meta, dataPos * entry+12);
										int Style_RowPattern = MPPUtility.getByte(meta, dataPos * entry+13);
										int Style_BarPattern2 = MPPUtility.getByte(meta, dataPos * entry+14);

										int style_IFAlign = MPPUtility.getShort(meta, dataPos * entry+16);
										int style_LeftAlign = MPPUtility.getShort(meta, dataPos * entry+20);
										int style_TopAlign = MPPUtility.getShort(meta, dataPos * entry+24);
										int style_BottomAlign = MPPUtility.getShort(meta, dataPos * entry+28);
										int style_RightAlign = MPPUtility.getShort(meta, dataPos * entry+32);

										// This relies on every item in BarStyles being a Gantt bar
										// style, which holds here because only Gantt views reach
										// this loop. Rows of styles whose bar type matches this
										// entry gain top or bottom text flags.
										if (v.BarStyles != null)
										foreach (BarStyleGanttChart barstyle in v.BarStyles)
										{
											if (barstyle.Bar_Type == lineType)
											{
												if (style_BottomAlign != 65535)
												{
													v.TextBottom[barstyle.Style_Row] = 1;
												}
												if (style_TopAlign != 65535)
												{
													v.TextTop[barstyle.Style_Row] = 1;
												}
											}
										}

										// The override is appended to the task's format for this
										// view, which is created when missing and keyed by the
										// view name.
										task = file.getTaskByUniqueID(taskId);
										if (task != null)
										{
											if (!task.Styles.Contains(v.Name))
											{
												task.Styles.Add(v.Name, new Format());
											}
											Format Ws = (Format)task.Styles[v.Name];
											Ws.HasBarStyles = true;
											Ws.BarStyles.Add(new BarStyleGanttChartEx(Style_RowColor, Style_RowPattern, Style_BarColor, show_HeigthFixed, Height, Show, Style_BarPattern, Style_BarPattern2, backgroundColor, style_IFAlign, style_LeftAlign, style_TopAlign, style_BottomAlign, style_RightAlign, lineType));
										}
										// Example: entries for tasks 5 and 9 marked -1, followed
										// by an entry with task ID 65535, leave tasks 5 and 9 with
										// only that style. The list is not emptied afterwards, so
										// a later 65535 entry overwrites them again.
										if (taskId == 65535)
										{
											foreach (Task tTask in tasks)
											{
												if (tTask == null)
												{
													continue;
												}
												if (!tTask.Styles.Contains(v.Name))
												{
													tTask.Styles.Add(v.Name, new Format());
												}

												Format Ws = (Format)tTask.Styles[v.Name];
												Ws.HasBarStyles = true;
												Ws.BarStyles.Clear();
												Ws.BarStyles.Add(new BarStyleGanttChartEx(Style_RowColor, Style_RowPattern, Style_BarColor, show_HeigthFixed, Height, Show, Style_BarPattern, Style_BarPattern2, backgroundColor, style_IFAlign, style_LeftAlign, style_TopAlign, style_BottomAlign, style_RightAlign, lineType));
											}

										}
									}
									else
									{
										// The lookup result is queued even when it is null; null
										// entries are skipped when a style is applied.
										task = file.getTaskByUniqueID(taskId);
										tasks.Add(task);
									}

								}
								break;
						}
					}




					// Network-diagram box styles: 14 entries of 16 bytes from offset 0, appended
					// to any existing list.
					if (itemsblocks.Contains(574619674))
					{
						meta = (byte[])itemsblocks[574619674];
						switch ((ScreenTypes)type)
						{
							case ScreenTypes.NETWORK_DIAGRAM:
								if (v.BoxStyles == null)
								{
									v.BoxStyles = new ArrayList();
								}
								// pos is set but not used in the offsets below; entry i starts at
								// 16*i.
								dataPos = 16;
								pos = 0;
								data1Length = 14;
								for (index=0; index<data1Length; index++)
								{
									BoxStyleNetworkDiagram boxstyle = new BoxStyleNetworkDiagram();
									boxstyle.DataTemplate = MPPUtility.getByte(meta, dataPos * index);
									boxstyle.Shape = MPPUtility.getByte(meta, dataPos * index + 4);
									boxstyle.Color = MPPUtility.getByte(meta, dataPos * index + 8);
									boxstyle.Width = MPPUtility.getByte(meta, dataPos * index + 9);
									boxstyle.BackgroundColor = MPPUtility.getByte(meta, dataPos * index + 10);
									boxstyle.BackgroundPattern = MPPUtility.getByte(meta, dataPos * index + 11);
									boxstyle.ShowHorizontalGridlines = MPPUtility.getByte(meta, dataPos * index + 12)==1;
									boxstyle.ShowVerticalGridlines = MPPUtility.getByte(meta, dataPos * index + 13)==1;
									v.BoxStyles.Add(boxstyle);
								}
								break;
						}
					}


					// Per-row text formats in 16-byte entries. The short at +0 is an ID, the short
					// at +2 selects assignment or item rows, +4 is the style key, +8 to +10 hold
					// the font, style bits and color, and byte +13 becomes the row count.
					if (itemsblocks.Contains(574619660))
					{
						meta = (byte[])itemsblocks[574619660];
						dataPos = 16;
						data1Length = meta.Length / dataPos;
						for (int entry=0; entry<data1Length; entry++)
						{
							int taskId = MPPUtility.getShort(meta, dataPos * entry + 0);
							int taskManual = MPPUtility.getShort(meta, dataPos * entry + 2);
							int styleKey = MPPUtility.getShort(meta, dataPos * entry + 4);
							int fontIndex = MPPUtility.getByte(meta, dataPos * entry + 8);
							bitmask = MPPUtility.getByte(meta, dataPos * entry + 9);
							int fontColor = MPPUtility.getByte(meta, dataPos* entry +10);
							xPos = MPPUtility.getByte(meta, dataPos* entry + 12);
							int att = MPPUtility.getByte(meta, dataPos * entry + 13);
							// A style byte of exactly 0xf skips the entry completely, including
							// its row count.
							if (bitmask == 0xf)
							{
								continue;
							}

							italic = (bitmask & 0x2) != 0;
							bold=(bitmask & 0x1) != 0;
							underline = (bitmask & 0x4) != 0;
							bool applyFont=true;
							bool applyColor=true;

							// Text styles are written only when byte 13 is not 1 or byte 14 is not
							// 0. The row count is stored either way.
							bool colSet = (MPPUtility.getByte(meta, dataPos * entry + 13) != 1) || (MPPUtility.getByte(meta, dataPos * entry + 14) != 0);


							Format nt = null;
							task = null;
							assignment = null;
							resource = null;

							// The owner depends on the screen type. In usage views a positive
							// selector means the ID is an assignment, which is resolved to its
							// task or resource. When both a task and a resource are found, the
							// format goes on the task.
							switch ((ScreenTypes)type)
							{
								// For resource usage, an assignment row is stored on the
								// assignment's task, not on the resource.
								case ScreenTypes.RESOURCE_USAGE:
									if (taskManual>0)
									{
										assignment = (ResourceAssignment)file.AssignmentsByAssignID[taskId];
										if (assignment!=null)
										{
											task = file.getTaskByUniqueID(assignment.TaskUniqueId);
										}
									}
									else
									{
										resource = file.getResourceByUniqueID(taskId);
									}
									break;
								// For task usage, an assignment row is stored on the assignment's
								// resource.
								case ScreenTypes.TASK_USAGE:

									if (taskManual>0)
									{
										assignment = (ResourceAssignment)file.AssignmentsByAssignID[taskId];
										if (assignment!=null)
										{
											resource = file.getResourceByUniqueID(assignment.ResourceUniqueID);
										}
									}
									else
									{
										task = file.getTaskByUniqueID(taskId);
									}
									break;
								case ScreenTypes.RESOURCE_SHEET:
									resource = file.getResourceByUniqueID(taskId);
									break;
								default:
									task = file.getTaskByUniqueID(taskId);
									break;
							}

							// Formats are keyed by view name, so two views with the same name
							// share one format per task or resource.
							if (task!=null)
							{
								if (!task.Styles.Contains(v.Name))
								{
									task.Styles.Add(v.Name, new Format());
								}
								nt = (Format)task.Styles[v.Name];
							}
							else
							{

								if (resource!=null)
								{
									if (!resource.Styles.Contains(v.Name))
									{
										resource.Styles.Add(v.Name, new Format());
									}
									nt = (Format)resource.Styles[v.Name];
								}
							}

							if (nt!=null)
							{
								// Row count from byte 13; for the same owner and view name, a
								// later entry overwrites an earlier one.
								nt.Rows = att;
								if (colSet)
								{
									nt.HasTextStyles=true;
									TextStyleEx style;
									// An existing style under the same key is updated in place, so
									// later entries override earlier fields.
									if (nt.TextStyles.ContainsKey(styleKey))
									{
										style = (TextStyleEx)nt.TextStyles[styleKey];
									}
									else
									{
										style = new TextStyleEx();
										nt.TextStyles.Add(styleKey, style);
									}
									style.Bold=bold;
									style.Italic=italic;
									style.Underline=underline;
									if (applyColor) style.color = fontColor;
									if (applyFont)
									{
										if (file.MPPFonts.ContainsKey(fontIndex))
										{
											style.FontName=((MPPFont)file.MPPFonts[fontIndex]).Name;
											style.FontSize=((MPPFont)file.MPPFonts[fontIndex]).Size;
										}
									}
								}
							}
						}
					}

					// Timescale basics. Gantt charts read draw, color, pattern, calendar name,
					// size and the separator flag, while usage views read only the size. The
					// Timescale is created lazily and shared with the two sections that follow.
					if (itemsblocks.Contains(574619656))
					{
						meta = (byte[])itemsblocks[574619656];
						switch ((ScreenTypes)type)
						{
							case ScreenTypes.GANTT_CHART:

								if (v.Timescale == null)
								{
									v.Timescale = new Timescale();
								}

								Timescale ts = v.Timescale;
								// Color uses the same (byte + 1) % 17 shift as calendar bar
								// colors.
								ts.Draw = MPPUtility.getByte(meta, 0x480); //1152
								ts.Color = (MPPUtility.getByte(meta, 0x481) + 1)%17; //1153
								ts.Pattern = MPPUtility.getByte(meta, 0x482); //1154
								ts.CalendarName = MPPUtility.getUnicodeString(meta, 0x160); //352
								ts.Size = MPPUtility.getShort(meta, 0x10C); //268
								ts.ScaleSeparator = (MPPUtility.getByte(meta, 0xE4) & 0x04) == 0x04; //228
								ts.Repair();
								break;
							// Usage views take only the size here; their tier data is filled in by
							// the next two sections.
							case ScreenTypes.TASK_USAGE:
							case ScreenTypes.RESOURCE_USAGE:

								if (v.Timescale == null)
								{
									v.Timescale = new Timescale();
								}

								Timescale usageTs = v.Timescale;
								usageTs.Size = MPPUtility.getShort(meta, 0x10C); //268
								usageTs.Repair();
								break;
						}
					}


					// Middle and bottom tiers. This section must run before the top-tier one,
					// because Show is set here and then increased there.
					if (itemsblocks.Contains(574619656))
					{
						switch ((ScreenTypes)type)
						{
							case ScreenTypes.TASK_USAGE:
							case ScreenTypes.GANTT_CHART:
							case ScreenTypes.RESOURCE_USAGE:

								if (v.Timescale == null)
								{
									v.Timescale = new Timescale();
								}
								Timescale ts = v.Timescale;

								meta = (byte[])itemsblocks[574619656];

								ts.MiddleTier.Units = (UnitsTypes)MPPUtility.getByte(meta, 0xF2); //242
								ts.BottomTier.Units = (UnitsTypes)MPPUtility.getByte(meta, 0xF4); //244
								ts.MiddleTier.Count = MPPUtility.getByte(meta, 0xF6); //246
								ts.BottomTier.Count = MPPUtility.getByte(meta, 0xF8); //248
								ts.MiddleTier.Align = MPPUtility.getByte(meta, 0x100) & 0x3; //256
								ts.BottomTier.Align = MPPUtility.getByte(meta, 0xFE) & 0x3; //254
								ts.MiddleTier.TickLines = (MPPUtility.getByte(meta, 0xE4) & 0x01) != 0; //228
								ts.BottomTier.TickLines = (MPPUtility.getByte(meta, 0xE4) & 0x02) != 0;
								ts.MiddleTier.UseFiscalYear = (MPPUtility.getByte(meta, 0xE4) & 0x08) != 0;
								ts.BottomTier.UseFiscalYear = (MPPUtility.getByte(meta, 0xE4) & 0x10) != 0;
								ts.MiddleTier.Label = MPPUtility.getByte(meta, 0xFA); //250
								ts.BottomTier.Label = MPPUtility.getByte(meta, 0xFC); //252
								// Show is 2 when bit 0 of byte 0x102 is clear and 1 when it is
								// set.
								ts.Show = 2 - (MPPUtility.getByte(meta, 0x102) & 0x01); //258
								ts.HeightRows = ts.Show;
								ts.Repair();
								break;
						}
					}

					// Top tier and its gridline, from a separate sub-block.
					if (itemsblocks.Contains(574619678))
					{
						meta = (byte[])itemsblocks[574619678];
						switch ((ScreenTypes)type)
						{
							case ScreenTypes.TASK_USAGE:
							case ScreenTypes.GANTT_CHART:
							case ScreenTypes.RESOURCE_USAGE:

								if (v.Timescale == null)
								{
									v.Timescale = new Timescale();
								}
								Timescale ts = v.Timescale;

								ts.TopTier.Units = (UnitsTypes)MPPUtility.getByte(meta, 0x1E); //30
								ts.TopTier.Count = MPPUtility.getByte(meta, 32);
								ts.TopTier.Align = MPPUtility.getByte(meta, 36) & 0x3;
								ts.TopTier.TickLines = (MPPUtility.getByte(meta, 0x30) & 0x01) != 0; //48
								ts.TopTier.UseFiscalYear = (MPPUtility.getByte(meta, 0x3C) & 0x01) != 0; //60
								ts.TopTier.Label = MPPUtility.getByte(meta, 0x22); //34

								// Adds one tier when bit 0 of byte 0x32 is clear. Example: Show 2
								// from the previous section becomes 3.
								ts.Show += 1 - (MPPUtility.getByte(meta, 0x32) & 0x1); //50

								// Byte 0 is the stored height, raised to at least Show. Example:
								// with Show 3, a stored 5 gives HeightRows 5 and HeightFixed true,
								// while a stored 1 gives 3 and false.
								ts.HeightRows = MPPUtility.getByte(meta); //0, Height
								if (ts.HeightRows < ts.Show)
								{
									ts.HeightRows = ts.Show;
								}
								ts.HeightFixed = ts.HeightRows > ts.Show;
								ts.Repair();

								// The top-tier gridline follows the same pattern as the other
								// gridlines: color byte 3 before the type byte.
								v.GGridlines.TopTierColumn.Type = MPPUtility.getByte(meta, 0x2A);
								v.GGridlines.TopTierColumn.Color  = MPPUtility.getByte(meta, 0x27);
								break;
						}
					}



					// Layout options, applied to every screen type. Each starts from a default
					// that is kept when the block is 1182 bytes or shorter.
					if (itemsblocks.Contains(574619656))
					{
						meta = (byte[])itemsblocks[574619656];

						int linksStyle = 1;
						int rowTextAlignment = 255;
						int rowHeight = 3;
						int alwatRollup = 0;
						int hideRollup = 0;

						int roundBars = 1;
						int showSplit = 1;
						int showDrawings = 1;

						// Each stored value is checked against its range and replaced by the
						// default when out of range. Example: a link style of 5 becomes 1.
						if (meta.Length > 1182)
						{
							linksStyle = MPPUtility.getByte(meta, 0x483);
							if (linksStyle < 0 || linksStyle > 2)
							{
								linksStyle = 1;
							}

							rowTextAlignment = MPPUtility.getByte(meta, 0x49E);
							if (rowTextAlignment < 0 || rowTextAlignment > 255)
							{
								rowTextAlignment = 255;
							}

							alwatRollup = MPPUtility.getByte(meta, 0x4A2);
							if (alwatRollup < 0 || alwatRollup > 1)
							{
								alwatRollup = 0;
							}


							hideRollup = MPPUtility.getByte(meta, 0x4A4);
							if (hideRollup < 0 || hideRollup > 1)
							{
								hideRollup = 0;
							}

							rowHeight = MPPUtility.getByte(meta, 0x48B);
							if (rowHeight < 0 || rowHeight > 6)
							{
								rowHeight = 3;
							}

							roundBars = MPPUtility.getByte(meta, 0x486);
							if (roundBars < 0 || roundBars > 1)
							{
								roundBars = 1;
							}
							showSplit = MPPUtility.getByte(meta, 0x488);
							if (showSplit < 0 || showSplit > 1)
							{
								showSplit = 1;
							}
							showDrawings = MPPUtility.getByte(meta, 0x484);
							if (showDrawings < 0 || showDrawings > 1)
							{
								showDrawings = 1;
							}


						}

						v.GLayout.LinkType=(LinkTypeEnum)(byte)linksStyle;
						v.GLayout.DateFormatType=rowTextAlignment;
						// The bar height comes from BarHeightList, indexed by the value read
						// above, which is limited to 0 to 6.
						v.GLayout.BarHeight=ViewData.BarHeightList[rowHeight];
						v.GLayout.AlwaysRollup=alwatRollup==1;
						v.GLayout.HideRollup=hideRollup==1;
						v.GLayout.RoundBars=roundBars==1;
						v.GLayout.ShowSplit=showSplit==1;
						v.GLayout.ShowDrawings=showDrawings==1;
					}

					// Gridlines, applied to every screen type. In each pair the color byte lies 3
					// bytes before the type byte, for example 0x9F and 0xA2 for Gantt rows. Row
					// and column sets with a secondary line keep its interval, type and color in
					// the three bytes after the type.
					if (itemsblocks.Contains(574619656))
					{
						meta = (byte[])itemsblocks[574619656];

						// The trailing comments on these lines name the gridline each Type and
						// Color pair belongs to.
						v.GGridlines.GanttRows.Type=MPPUtility.getByte(meta, 0xA2); //Ganttrows
						v.GGridlines.GanttRows.Color=MPPUtility.getByte(meta,0x9F);
						v.GGridlines.GanttRows.SInterval=MPPUtility.getByte(meta,0xA3);
						v.GGridlines.GanttRows.SType=MPPUtility.getByte(meta,0xA4);
						v.GGridlines.GanttRows.SColor=MPPUtility.getByte(meta,0xA5);

						v.GGridlines.BarRows.Type=MPPUtility.getByte(meta, 0xAC); //barRows
						v.GGridlines.BarRows.Color=MPPUtility.getByte(meta,0xA9);

						v.GGridlines.MiddleTierColumn.Type=MPPUtility.getByte(meta,0x8E); //mtcolumn
						v.GGridlines.MiddleTierColumn.Color=MPPUtility.getByte(meta,0x8B);

						v.GGridlines.BottomTierColumn.Type=MPPUtility.getByte(meta,0x98); //btcolumn
						v.GGridlines.BottomTierColumn.Color=MPPUtility.getByte(meta,0x95);

						v.GGridlines.CurrentDate.Type=MPPUtility.getByte(meta,0xB6); //currdate
						v.GGridlines.CurrentDate.Color=MPPUtility.getByte(meta,0xB3);

						v.GGridlines.SheetRows.Type=MPPUtility.getByte(meta,102); //srows
						v.GGridlines.SheetRows.Color=MPPUtility.getByte(meta,0x63);
						v.GGridlines.SheetRows.SInterval=MPPUtility.getByte(meta,0x67);
						v.GGridlines.SheetRows.SType=MPPUtility.getByte(meta,0x68);
						v.GGridlines.SheetRows.SColor=MPPUtility.getByte(meta,0x69);

						v.GGridlines.SheetColumns.Type=MPPUtility.getByte(meta,0x70); //scolumns
						v.GGridlines.SheetColumns.Color=MPPUtility.getByte(meta,0x6D);
						v.GGridlines.SheetColumns.SInterval=MPPUtility.getByte(meta,0x71);
						v.GGridlines.SheetColumns.SType=MPPUtility.getByte(meta,0x72);
						v.GGridlines.SheetColumns.SColor=MPPUtility.getByte(meta,0x73);


						v.GGridlines.TitleVertical.Type=MPPUtility.getByte(meta,0x7A); //vtitle
						v.GGridlines.TitleVertical.Color=MPPUtility.getByte(meta,0x77);

						v.GGridlines.TitleHorizontal.Type=MPPUtility.getByte(meta,0x84); //htitle
						v.GGridlines.TitleHorizontal.Color=MPPUtility.getByte(meta,0x81);

						v.GGridlines.PageBreaks.Type=MPPUtility.getByte(meta,0xC0); //pagebrks
						v.GGridlines.PageBreaks.Color=MPPUtility.getByte(meta,0xBd);

						v.GGridlines.ProjectStart.Type=MPPUtility.getByte(meta,0xCa); //pstart
						v.GGridlines.ProjectStart.Color=MPPUtility.getByte(meta,0xC7);

						v.GGridlines.ProjectFinish.Type=MPPUtility.getByte(meta,0xD4); //pfinish
						v.GGridlines.ProjectFinish.Color=MPPUtility.getByte(meta,0xD1);

						v.GGridlines.StatusDate.Type=MPPUtility.getByte(meta,0xDE); //sdate
						v.GGridlines.StatusDate.Color=MPPUtility.getByte(meta,0xDb);


						v.GGridlines.ColorRGB=false;
					}

				}

				//--------------------------------------------------
				merit1Attributes = vardata.getByteArray(view.ID, 3);
				// Block type 3 holds nine text lengths as ints at 0 to 32, and the texts follow
				// from 36 in the order header left, center, right, footer left, center, right,
				// legend left, center, right. The variable names do not follow that order.
				if ((merit1Attributes!=null) && (merit1Attributes.Length>=36))
				{
					ViewData vc = view;
					height = MPPUtility.getInt(merit1Attributes, 0);
					int footerLeftLength = MPPUtility.getInt(merit1Attributes, 4);
					int footerCenterLength = MPPUtility.getInt(merit1Attributes, 8);
					int footerRightLength = MPPUtility.getInt(merit1Attributes, 12);
					int captionLeftLength = MPPUtility.getInt(merit1Attributes, 16);
					int captionCenterLength = MPPUtility.getInt(merit1Attributes, 20);
					int captionRightLength = MPPUtility.getInt(merit1Attributes, 24);
					int footerLabelLength = MPPUtility.getInt(merit1Attributes, 28);

					// A length that is zero, negative or larger than the remaining bytes skips its
					// text without moving the offset. Example: lengths 10, 0 and 20 put header
					// left at 36 to 45 and header right at 46 to 65.
					int offset = 36;
					byte[] data;
					// Each text is decoded by getString and then passed through ReplaceKeys before
					// being stored.
					if ((height>0) && !(height>merit1Attributes.Length-offset))
					{ //Top Left
						data = new byte[height];
						Buffer.BlockCopy(merit1Attributes, offset, data, 0, height);
						vc.Header_RTF_Left= ReplaceKeys(MPPUtility.getString(data));
						offset+=height;
					}
					if ((footerLeftLength>0) && !(footerLeftLength>merit1Attributes.Length-offset))
					{ //Top Center
						data = new byte[footerLeftLength];
						Buffer.BlockCopy(merit1Attributes, offset, data, 0, footerLeftLength);
						vc.Header_RTF_Center=ReplaceKeys(MPPUtility.getString(data));
						offset+=footerLeftLength;
					}
					if ((footerCenterLength>0) && !(footerCenterLength>merit1Attributes.Length-offset))
					{ //Top Right
						data = new byte[footerCenterLength];
						Buffer.BlockCopy(merit1Attributes, offset, data, 0, footerCenterLength);
						vc.Header_RTF_Right=ReplaceKeys(MPPUtility.getString(data));
						offset+=footerCenterLength;
					}
					if ((footerRightLength>0) && !(footerRightLength>merit1Attributes.Length-offset))
					{ //Bottom Left
						data = new byte[footerRightLength];
						Buffer.BlockCopy(merit1Attributes, offset, data, 0, footerRightLength);
						vc.Footer_RTF_Left=ReplaceKeys(MPPUtility.getString(data));
						offset+=footerRightLength;
					}
					if ((captionLeftLength>0) && !(captionLeftLength>merit1Attributes.Length-offset))
					{ //Bottom Center
						data = new byte[captionLeftLength];
						Buffer.BlockCopy(merit1Attributes, offset, data, 0, captionLeftLength);
						vc.Footer_RTF_Center=ReplaceKeys(MPPUtility.getString(data));
						offset+=captionLeftLength;
					}
					if ((captionCenterLength>0) && !(captionCenterLength>merit1Attributes.Length-offset))
					{ //Bottom Right
						data = new byte[captionCenterLength];
						Buffer.BlockCopy(merit1Attributes, offset, data, 0, captionCenterLength);
						vc.Footer_RTF_Right=ReplaceKeys(MPPUtility.getString(data));
						offset+=captionCenterLength;
					}
					if ((captionRightLength>0) && !(captionRightLength>merit1Attributes.Length-offset))
					{   //Legend Left
						data = new byte[captionRightLength];
						Buffer.BlockCopy(merit1Attributes, offset, data, 0, captionRightLength);
						vc.Legend_RTF_Left=ReplaceKeys(MPPUtility.getString(data));
						offset+=captionRightLength;
					}
					if ((footerLabelLength>0) && !(footerLabelLength>merit1Attributes.Length-offset))
					{ //Legend Center
						data = new byte[footerLabelLength];
						Buffer.BlockCopy(merit1Attributes, offset, data, 0, footerLabelLength);
						vc.Legend_RTF_Center=ReplaceKeys(MPPUtility.getString(data));
						offset+=footerLabelLength;
					}

					// The ninth length, for the right legend text, is read here rather than with
					// the other eight; it still follows all earlier texts in the data.
					int legendRightLength = MPPUtility.getInt(merit1Attributes, 32);
					if ((legendRightLength>0) && !(legendRightLength>merit1Attributes.Length-offset))
					{ //Legend Right
						data = new byte[legendRightLength];
						Buffer.BlockCopy(merit1Attributes, offset, data, 0, legendRightLength);
						vc.Legend_RTF_Right=ReplaceKeys(MPPUtility.getString(data));
						offset+=legendRightLength;
					}


				}

				//----------View overturn--------------
				merit1Attributes = vardata.getByteArray(view.ID, 2);
				// Block type 2 holds drawings. The short at 0 is their count, and the records
				// start at 2.
				if ((merit1Attributes!=null) && (merit1Attributes.Length>=4))
				{
					ViewData t = view;
					int drawingCount = MPPUtility.getShort(merit1Attributes, 0);
					if (drawingCount>0)
					{
						if (t.Drawings==null)
						{
							t.Drawings = new ArrayList();
						}
						// Each record advances by a base of 83 bytes plus a shape-specific extra.
						// Example: a polygon with 3 points adds 3*4 + 18 = 30, a text box "Hi"
						// adds (2+1)*2 + 29 = 35, and an arc adds 1.
						dataPos = 83;
						pos = 2;
						for (index=0; index<drawingCount; index++)
						{
							Drawing drawing= new Drawing();
							drawing.Type=MPPUtility.getByte(merit1Attributes, pos);
							drawing.Pos_H_Task = (short)MPPUtility.getShort(merit1Attributes, pos+7);
							drawing.Pos_V_Task = (short)MPPUtility.getShort(merit1Attributes, pos+9);
							drawing.AttachmentPoint=MPPUtility.getByte(merit1Attributes, pos+11); //Attachment_Point
							drawing.SizeWidth = (short)MPPUtility.getShort(merit1Attributes, pos+13); //Wideness
							drawing.SizeHeight = (short)MPPUtility.getShort(merit1Attributes, pos+15);  //Height
							drawing.Pos_ID_Task = (short)MPPUtility.getShort(merit1Attributes, pos+17); //taskid
							drawing.ZOrder=MPPUtility.getByte(merit1Attributes, pos+21); //zorder
							drawing.Fill_Color=MPPUtility.getByte(merit1Attributes, pos+25); //Fill-Color
							drawing.Fill_Pattern=MPPUtility.getByte(merit1Attributes, pos+26); //Fill-Pattern
							drawing.Line_Color=MPPUtility.getByte(merit1Attributes, pos+27); //linecolor
							drawing.Line_Line=MPPUtility.getByte(merit1Attributes, pos+28);
							drawing.Pos_Date_Tml=MPPUtility.getAvailDate(merit1Attributes, pos+29);
							drawing.Pos_V_Tml = MPPUtility.getShort(merit1Attributes, pos+33);
							drawing.AttachedToTimescale = drawing.Pos_ID_Task==-1; //ID=-1 means attach to timescale
							MPPPoint point;
							// Shapes not listed here keep only the common fields and advance by
							// the base size.
							switch ((Drawing.ShapeTypes)drawing.Type)
							{
								// The point count is at +83 and the points are 4-byte X/Y short
								// pairs from +101.
								case Drawing.ShapeTypes.POLYGON:
									int sizePoints=MPPUtility.getByte(merit1Attributes, pos+83); //Point-List
									for (int i2 = 0; i2<sizePoints; i2++)
									{
										point = new MPPPoint(0);
										point.X = (short)MPPUtility.getShort(merit1Attributes, pos+101+i2*4);
										point.Y = (short)MPPUtility.getShort(merit1Attributes, pos+101+i2*4+2);
										drawing.Coordinates.Add(point);
									}
									pos+=sizePoints*4+18;
									break;
								// The text is a null-terminated UTF-16 string at +112, and its
								// length determines how far the next record starts.
								case Drawing.ShapeTypes.TEXT_BOX:
									drawing.Text=MPPUtility.getUnicodeString(merit1Attributes, pos+112);
									pos+=(drawing.Text.Length+1)*2+29;
									break;
								// An arc stores one point at +77 and an orientation byte at +83,
								// and its record is one byte longer than the base.
								case Drawing.ShapeTypes.ARC:
									point = new MPPPoint(0);
									point.X = (short)MPPUtility.getShort(merit1Attributes, pos+77);
									point.Y = (short)MPPUtility.getShort(merit1Attributes, pos+79);
									drawing.Coordinates.Add(point);
									drawing.Orientation=MPPUtility.getByte(merit1Attributes, pos+83);
									pos+=1;
									break;
								case Drawing.ShapeTypes.LINE:
								case Drawing.ShapeTypes.ARROW:
									point = new MPPPoint(0);
									point.X = (short)MPPUtility.getShort(merit1Attributes, pos+73);
									point.Y = (short)MPPUtility.getShort(merit1Attributes, pos+75);
									drawing.Coordinates.Add(point);
									point = new MPPPoint(0);
									point.X = (short)MPPUtility.getShort(merit1Attributes, pos+77);
									point.Y = (short)MPPUtility.getShort(merit1Attributes, pos+79);
									drawing.Coordinates.Add(point);
									break;
								case Drawing.ShapeTypes.OVAL:
									point = new MPPPoint(0);
									point.X = (short)MPPUtility.getShort(merit1Attributes, pos+77);
									point.Y = (short)MPPUtility.getShort(merit1Attributes, pos+79);
									drawing.Coordinates.Add(point);
									break;
								case Drawing.ShapeTypes.RECTANGLE:
									point = new MPPPoint(0);
									point.X = (short)MPPUtility.getShort(merit1Attributes, pos+73);
									point.Y = (short)MPPUtility.getShort(merit1Attributes, pos+75);
									drawing.Coordinates.Add(point);
									point = new MPPPoint(0);
									point.X = (short)MPPUtility.getShort(merit1Attributes, pos+77);
									point.Y = (short)MPPUtility.getShort(merit1Attributes, pos+79);
									drawing.Coordinates.Add(point);
									break;
							}
							// Drawings are appended, so a list that already exists on the view
							// keeps its earlier entries.
							t.Drawings.Add(drawing);
							pos+=dataPos;
						}   //--------View overturn end----------
					}
				}
			}
		}
	}
}
