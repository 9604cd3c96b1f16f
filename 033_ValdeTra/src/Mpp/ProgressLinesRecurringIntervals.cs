/*
 * Builds the list of dates on which a recurring schedule falls, from a chosen start date up to the
 * project's status or finish date. Value picks the Daily, Weekly or Monthly pattern, the matching
 * nested settings object supplies its step and days, and RecurringBeginAt supplies the start. The
 * Date property rebuilds the list on every read, moving a cursor forward and jumping whole weeks
 * or months between cycles. Working and non-working days are decided by the project calendar's
 * name, with private helpers finding the first or last such day of a month. The constructor gives
 * every nested object the same MPPFile.
 */
using System;

using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
	public class ProgressLinesRecurringIntervals
	{
		public class Recurring
		{
			public Recurring()
			{
			}
		}

		/// <summary>
		/// Daily settings: Every is the step count, and Day chooses whether every calendar day
		/// counts (DAY) or only days the named project calendar treats as working (WORKDAY).
		/// </summary>
		public class RecurringDaily : Recurring
		{
			public enum RecurringDailyEnum
			{
				DAY = 0,
				WORKDAY = 1
			};

			private EveryEnum mEvery;
			private RecurringDailyEnum mDay;
			private MPPFile mFile;

			public EveryEnum Every
			{
				get { return mEvery; }
				set { mEvery = value; }
			}

			public RecurringDailyEnum Day
			{
				get { return mDay; }
				set { mDay = value; }
			}

			public MPPFile File
			{
				get { return mFile; }
				set { mFile = value; }
			}


			public RecurringDaily(MPPFile mFile)
			{
				this.mFile = mFile;
				mEvery = EveryEnum.EVERY;
				mDay = RecurringDailyEnum.DAY;
			}
		}

		/// <summary>
		/// Weekly settings: one flag per weekday selects the days to emit, and Every gives how many
		/// weeks each cycle spans in the Date property.
		/// </summary>
		public class RecurringWeekly : Recurring
		{
			private EveryEnum mEvery;
			private bool mMon;
			private bool mTue;
			private bool mWed;
			private bool mThu;
			private bool mFri;
			private bool mSat;
			private bool mSun;

			private MPPFile mFile;

			public EveryEnum Every
			{
				get { return mEvery; }
				set { mEvery = value; }
			}

			public bool Mon
			{
				get { return mMon; }
				set { mMon = value; }
			}

			public bool Tue
			{
				get { return mTue; }
				set { mTue = value; }
			}

			public bool Wed
			{
				get { return mWed; }
				set { mWed = value; }
			}

			public bool Thu
			{
				get { return mThu; }
				set { mThu = value; }
			}

			public bool Fri
			{
				get { return mFri; }
				set { mFri = value; }
			}

			public bool Sat
			{
				get { return mSat; }
				set { mSat = value; }
			}

			public bool Sun
			{
				get { return mSun; }
				set { mSun = value; }
			}

			public MPPFile File
			{
				get { return mFile; }
				set { mFile = value; }
			}


			public RecurringWeekly(MPPFile mFile)
			{
				this.mFile = mFile;
				mEvery = EveryEnum.EVERY;
				mMon = false;
				mThu = false;
				mWed = false;
				mThu = false;
				mFri = false;
				mSat = false;
				mSun = false;
			}
		}

		/// <summary>
		/// Monthly settings in two groups: DayValue with DayEvery serve the fixed day-of-month mode
		/// (Value DAY), while When, Type and Every serve the "Nth kind of day" mode (Value THE).
		/// </summary>
		public class RecurringMonthly : Recurring
		{
			private MPPFile mFile;

			private int mDayValue;
			private ValueEnum mValue;
			private EveryEnum mDayEvery;

			private WhenEnum mWhen;
			private TypeEnum mType;
			private EveryEnum mEvery;

			public MPPFile File
			{
				get { return mFile; }
				set { mFile = value; }
			}

			public int DayValue
			{
				get { return mDayValue; }
				set { mDayValue = value; }
			}

			public ValueEnum Value
			{
				get { return mValue; }
				set { mValue = value; }
			}

			public EveryEnum DayEvery
			{
				get { return mDayEvery; }
				set { mDayEvery = value; }
			}

			public WhenEnum When
			{
				get { return mWhen; }
				set { mWhen = value; }
			}

			public TypeEnum Type
			{
				get { return mType; }
				set { mType = value; }
			}

			public EveryEnum Every
			{
				get { return mEvery; }
				set { mEvery = value; }
			}
			/// <summary>
			/// SUNDAY to SATURDAY use the same numbers as System.DayOfWeek, which Date relies on
			/// when it compares the two as integers; DAY, WORKDAY and NONWORKINGDAY lie above that
			/// range.
			/// </summary>
			public enum TypeEnum
			{
				MONDAY = 1, TUESDAY = 2, WEDNESDAY = 3, THURSDAY = 4, FRIDAY = 5, SATURDAY = 6, SUNDAY = 0, DAY = 7, WORKDAY = 8, NONWORKINGDAY = 9
			};
			public enum ValueEnum
			{
				DAY = 1, THE = 0
			};
			/// <summary>
			/// FIRST to FOURTH equal the occurrence count that Date waits for; LAST is handled by a
			/// separate scan that keeps the latest match.
			/// </summary>
			public enum WhenEnum
			{
				FIRST = 1, SECOND = 2, THIRD = 3, FOURTH = 4, LAST = 5
			};
			public RecurringMonthly(MPPFile mFile)
			{
				this.mFile = mFile;

				mDayValue = 1;
				mValue = ValueEnum.DAY;
				mDayEvery = EveryEnum.EVERY;

				mWhen = WhenEnum.FIRST;
				mType = TypeEnum.WORKDAY;
				mEvery = EveryEnum.EVERY;
			}
		}
		/// <summary>
		/// Chooses the start of the date range: the project start date captured at construction, or
		/// a custom date, selected by Begin.
		/// </summary>
		public class RecurringBeginAt
		{
			private DateTime mDateProjectStart;
			private DateTime mDateCustom;
			private ValueEnum mBegin;

			private MPPFile mFile;

			public DateTime DateProjectStart
			{
				get { return mDateProjectStart; }
				set { mDateProjectStart = value; }
			}

			public DateTime DateCustom
			{
				get { return mDateCustom; }
				set { mDateCustom = value; }
			}

			public ValueEnum Begin
			{
				get { return mBegin; }
				set { mBegin = value; }
			}
			/// <summary>
			/// Any Begin value other than DATE_CUSTOM, including an undefined number, falls back to
			/// DateProjectStart through the initial assignment.
			/// </summary>
			public DateTime Date
			{
				get
				{
					DateTime date = DateProjectStart;

					switch (Begin)
					{
						case ValueEnum.DATE_PROJECT_START:
							date = DateProjectStart;
							break;

						case ValueEnum.DATE_CUSTOM:
							date = DateCustom;
							break;
					}
					return date;
				}
			}
			public MPPFile File
			{
				get { return mFile; }
				set { mFile = value; }
			}
			public enum ValueEnum
			{
				DATE_PROJECT_START = 1, DATE_CUSTOM = 0
			}
			/// <summary>
			/// Reads mFile.ProjectHeader.StartDate immediately, so mFile must not be null; the
			/// DateTime is copied, so later header changes are not seen until DateProjectStart is
			/// set again.
			/// </summary>
			public RecurringBeginAt(MPPFile mFile)
			{
				this.mFile = mFile;
				mBegin = ValueEnum.DATE_PROJECT_START;
				mDateProjectStart = mFile.ProjectHeader.StartDate;
				mDateCustom = DateTime.Today;
			}
		}
		/// <summary>
		/// Each value equals the step it names, and Date casts it to int to get a number of days,
		/// weeks or months.
		/// </summary>
		public enum EveryEnum
		{
			EVERY = 1, EVERY_OTHER = 2, EVERY_3RD = 3, EVERY_4TH = 4, EVERY_5TH = 5, EVERY_6TH = 6,
			EVERY_7TH = 7, EVERY_8TH = 8, EVERY_9TH = 9, EVERY_10TH = 10, EVERY_11TH = 11, EVERY_12TH = 12,
		};
		public enum RecurringValueEnum
		{
			Daily = 0, Weekly = 1, Monthly = 2
		};

		private Boolean mStatus;
		private RecurringValueEnum mValue;
		private RecurringDaily mIntervalDaily;
		private RecurringWeekly mIntervalWeekly;
		private RecurringMonthly mIntervalMonthly;
		private RecurringBeginAt mBeginAt;
		private MPPFile mFile;

		public Boolean Status
		{
			get { return mStatus; }
			set { mStatus = value; }
		}

		public RecurringValueEnum Value
		{
			get { return mValue; }
			set { mValue = value; }
		}

		public RecurringDaily IntervalDaily
		{
			get { return mIntervalDaily; }
			set { mIntervalDaily = value; }
		}

		public RecurringWeekly IntervalWeekly
		{
			get { return mIntervalWeekly; }
			set { mIntervalWeekly = value; }
		}

		public RecurringMonthly IntervalMonthly
		{
			get { return mIntervalMonthly; }
			set { mIntervalMonthly = value; }
		}

		public RecurringBeginAt BeginAt
		{
			get { return mBeginAt; }
			set { mBeginAt = value; }
		}

		public MPPFile File
		{
			get { return mFile; }
			set { mFile = value; }
		}

		/// <summary>
		/// Every loop below runs while begin is strictly before end, so the end day itself is never
		/// included, and a start on or after end gives an empty list.
		/// </summary>
		public ArrayList Date
		{
			get
			{
				ArrayList date = new ArrayList();
				
				// Both bounds are cut to midnight so the day comparisons ignore time of day.
				DateTime beginAt = new DateTime(BeginAt.Date.Year, BeginAt.Date.Month, BeginAt.Date.Day, 0, 0, 0);
				DateTime end = new DateTime(mFile.ProjectHeader.StatusDate.Year, mFile.ProjectHeader.StatusDate.Month, mFile.ProjectHeader.StatusDate.Day, 0, 0, 0);

				// When StatusDate carries the year of DateTime.MinValue, the project finish date
				// is used as the end instead.
				if (end.Year == DateTime.MinValue.Year)
					end = new DateTime(mFile.ProjectHeader.FinishDate.Year, mFile.ProjectHeader.FinishDate.Month, mFile.ProjectHeader.FinishDate.Day, 0, 0, 0);

				// begin is the moving cursor; beginAt stays fixed for the weekly cycle check and
				// the monthly start filter.
				DateTime begin = new DateTime(beginAt.Year, beginAt.Month, beginAt.Day, 0, 0, 0);

				switch (Value)
				{
					case RecurringValueEnum.Daily:
						switch (IntervalDaily.Day)
						{
							case RecurringDaily.RecurringDailyEnum.DAY:
								// Steps by Every days, e.g. Every 3 from the 1st yields the 1st,
								// 4th, 7th and so on.
								while (DateTime.Compare(begin, end) < 0)
								{
									date.Add(begin);
									begin = begin.AddDays((int)IntervalDaily.Every);
								}
								break;
							case RecurringDaily.RecurringDailyEnum.WORKDAY:
								Int32 iStandard;
								Int32 iNightShift;
								// The calendar is matched by exact name; for any other name the
								// WORKDAY branch adds nothing.
								switch (mFile.ProjectHeader.Calendar)
								{
									case "Standard":
										iStandard = (int)IntervalDaily.Every;
										// The counter starts equal to Every, so the first day is
										// always added, even on a weekend; afterwards only Monday
										// to Friday advance it, and a date is added each time it
										// reaches Every. Example with Every 2 from a Monday:
										// Monday, Wednesday, Friday, then the next Tuesday.
										while (DateTime.Compare(begin, end) < 0)
										{
											if (begin.DayOfWeek != DayOfWeek.Saturday && begin.DayOfWeek != DayOfWeek.Sunday)
												if (iStandard != (int)IntervalDaily.Every)
													iStandard++;
											if (iStandard == (int)IntervalDaily.Every)
											{
												date.Add(begin);
												iStandard = 0;
											}
											begin = begin.AddDays(1);
										}
										break;

									case "Night Shift":
										iNightShift = (int)IntervalDaily.Every;
										// Same counting as "Standard", except that only Sundays
										// fail to advance the counter.
										while (DateTime.Compare(begin, end) < 0)
										{
											if (begin.DayOfWeek != DayOfWeek.Sunday)
												if (iNightShift != (int)IntervalDaily.Every)
													iNightShift++;
											if (iNightShift == (int)IntervalDaily.Every)
											{
												date.Add(begin);
												iNightShift = 0;
											}
											begin = begin.AddDays(1);
										}
										break;

									case "24 Hours":
										// Every day counts as working here, so dates step by Every
										// days as in the DAY mode.
										while (DateTime.Compare(begin, end) < 0)
										{
											date.Add(begin);
											begin = begin.AddDays((int)IntervalDaily.Every);
										}
										break;
								}
								
								break;
						}
						break;

					case RecurringValueEnum.Weekly:
						int iEvery = (int)IntervalWeekly.Every;
						// Walks one day at a time and adds each day whose weekday flag is set;
						// with no flag set the list stays empty.
						while (DateTime.Compare(begin, end) < 0)
						{
							if (IntervalWeekly.Mon && begin.DayOfWeek == DayOfWeek.Monday && iEvery == (int)IntervalWeekly.Every)
								date.Add(begin);
							if (IntervalWeekly.Tue && begin.DayOfWeek == DayOfWeek.Tuesday && iEvery == (int)IntervalWeekly.Every)
								date.Add(begin);
							if (IntervalWeekly.Wed && begin.DayOfWeek == DayOfWeek.Wednesday && iEvery == (int)IntervalWeekly.Every)
								date.Add(begin);
							if (IntervalWeekly.Thu && begin.DayOfWeek == DayOfWeek.Thursday && iEvery == (int)IntervalWeekly.Every)
								date.Add(begin);
							if (IntervalWeekly.Fri && begin.DayOfWeek == DayOfWeek.Friday && iEvery == (int)IntervalWeekly.Every)
								date.Add(begin);
							if (IntervalWeekly.Sat && begin.DayOfWeek == DayOfWeek.Saturday && iEvery == (int)IntervalWeekly.Every)
								date.Add(begin);
							if (IntervalWeekly.Sun && begin.DayOfWeek == DayOfWeek.Sunday && iEvery == (int)IntervalWeekly.Every)
								date.Add(begin);

							begin = begin.AddDays(1);

							// Once a full week starting on beginAt's weekday has been scanned, the
							// cursor skips Every - 1 further weeks. Example: Every 2 from a
							// Wednesday scans Wednesday to Tuesday, then jumps from the next
							// Wednesday to the one after it.
							if (begin.DayOfWeek == beginAt.DayOfWeek && DateTime.Compare(begin.Date, beginAt.Date) != 0)
								begin = begin.AddDays((((int)IntervalWeekly.Every - 1) * 7));
						}
						break;

					case RecurringValueEnum.Monthly:
						switch (IntervalMonthly.Value)
						{
							case RecurringMonthly.ValueEnum.DAY:
								// Adds each day whose day of month equals DayValue, so a month
								// without that day, such as 31 in April, yields no date.
								while (DateTime.Compare(begin, end) < 0)
								{
									if (begin.Day == IntervalMonthly.DayValue)
										date.Add(begin);
									// At a month's last day the cursor moves DayEvery - 1 months
									// ahead and then to that month's last day, so the increment
									// below lands on the 1st of the next counted month. Example:
									// DayEvery 2 from 31 January gives the end of February, then 1
									// March; the second step matters because 28 February plus one
									// month is 28 March, not 31 March.
									if (begin.Day == DateTime.DaysInMonth(begin.Year, begin.Month))
									{
										begin = begin.AddMonths((int)IntervalMonthly.DayEvery - 1);
										begin = begin.AddDays((DateTime.DaysInMonth(begin.Year, begin.Month) - begin.Day));
									}
									begin = begin.AddDays(1);
								}
								break;

							case RecurringMonthly.ValueEnum.THE:
								switch (IntervalMonthly.Type)
								{
									case RecurringMonthly.TypeEnum.SUNDAY:
									case RecurringMonthly.TypeEnum.MONDAY:
									case RecurringMonthly.TypeEnum.TUESDAY:
									case RecurringMonthly.TypeEnum.WEDNESDAY:
									case RecurringMonthly.TypeEnum.THURSDAY:
									case RecurringMonthly.TypeEnum.FRIDAY:
									case RecurringMonthly.TypeEnum.SATURDAY:
										switch (IntervalMonthly.When)
										{
											case RecurringMonthly.WhenEnum.FIRST:
											case RecurringMonthly.WhenEnum.SECOND:
											case RecurringMonthly.WhenEnum.THIRD:
											case RecurringMonthly.WhenEnum.FOURTH:
												int iWhen = 0;

												// Scanning starts on the 1st of the starting month, so
												// its occurrence counts when it is not before the start.
												begin = begin.AddDays(1 - begin.Day);
												while (DateTime.Compare(begin, end) < 0)
												{
													// Each day whose weekday number equals Type raises
													// the count.
													if ((int)begin.DayOfWeek == (int)IntervalMonthly.Type)
														iWhen++;
													// Example: When SECOND and Type TUESDAY, in a month
													// whose 1st is a Thursday, counts the 6th and adds
													// the 13th unless it lies before beginAt.
													if (iWhen == (int)IntervalMonthly.When)
													{
														if (DateTime.Compare(begin, beginAt) >= 0)
															date.Add(begin);
														iWhen = 0;

														// After a hit, the rest of the month and Every - 1
														// further months are skipped, so scanning resumes on
														// the 1st of the next counted month.
														begin = begin.AddMonths((int)IntervalMonthly.Every - 1);
														begin = begin.AddDays((DateTime.DaysInMonth(begin.Year, begin.Month) - begin.Day));
													}
													begin = begin.AddDays(1);
												}
												break;

											case RecurringMonthly.WhenEnum.LAST:
												// dt keeps the latest matching weekday seen, and
												// bExistensia records that one was seen, so the
												// start month adds nothing when its last match falls
												// before the start.
												DateTime dt = begin;
												Boolean bExistensia = false;
												while (DateTime.Compare(begin, end) < 0)
												{
													if ((int)begin.DayOfWeek == (int)IntervalMonthly.Type)
													{
														dt = begin;
														bExistensia = true;
													}
													// The date is added only on reaching the month's
													// last day, so a month cut off by end yields
													// nothing.
													if (begin.Day == DateTime.DaysInMonth(begin.Year, begin.Month))
													{
														if (bExistensia)
															date.Add(dt);

														begin = begin.AddMonths((int)IntervalMonthly.Every - 1);
														begin = begin.AddDays((DateTime.DaysInMonth(begin.Year, begin.Month) - begin.Day));
													}
													begin = begin.AddDays(1);
												}
												break;
										}
										break;

									case RecurringMonthly.TypeEnum.DAY:
										switch (IntervalMonthly.When)
										{
											case RecurringMonthly.WhenEnum.FIRST:
												// Only the 1st is added, and a month entered
												// part-way still counts as one cycle. Example: Every
												// 2 from 15 January walks to 31 January, jumps to
												// the end of February and adds 1 March.
												while (DateTime.Compare(begin, end) < 0)
												{
													if (begin.Day == 1 || begin.Day == DateTime.DaysInMonth(begin.Year, begin.Month))
													{
														if (begin.Day == 1)
															date.Add(begin);

														// Snapping to the month end before and after
														// AddMonths keeps the cursor on a last day, since
														// AddMonths keeps the day number.
														begin = begin.AddDays((DateTime.DaysInMonth(begin.Year, begin.Month) - begin.Day));
														begin = begin.AddMonths((int)IntervalMonthly.Every - 1);
														begin = begin.AddDays((DateTime.DaysInMonth(begin.Year, begin.Month) - begin.Day));
													}
													begin = begin.AddDays(1);
												}
												break;

											case RecurringMonthly.WhenEnum.LAST:
												while (DateTime.Compare(begin, end) < 0)
												{
													// Adds each visited month's last day, then skips
													// Every - 1 months.
													if (begin.Day == DateTime.DaysInMonth(begin.Year, begin.Month))
													{
														date.Add(begin);
														begin = begin.AddMonths((int)IntervalMonthly.Every - 1);
														begin = begin.AddDays((DateTime.DaysInMonth(begin.Year, begin.Month) - begin.Day));
													}
													begin = begin.AddDays(1);
												}
												break;
										}
										break;

									case RecurringMonthly.TypeEnum.WORKDAY:
										switch (IntervalMonthly.When)
										{
											case RecurringMonthly.WhenEnum.FIRST:
												while (DateTime.Compare(begin, end) < 0)
												{
													// The first working day is recomputed for the
													// cursor's month. Entering a month on the 1st adds
													// it at once and jumps, while a mid-month start
													// already past it only reaches the month end and
													// adds nothing.
													DateTime dt = GetFirstWorkingDay(begin, mFile.ProjectHeader.Calendar);
													if (dt.Day >= begin.Day || begin.Day == DateTime.DaysInMonth(begin.Year, begin.Month))
													{
														if (dt.Day >= begin.Day)
															date.Add(dt);
														begin = begin.AddDays((DateTime.DaysInMonth(begin.Year, begin.Month) - begin.Day));
														begin = begin.AddMonths((int)IntervalMonthly.Every - 1);
														begin = begin.AddDays((DateTime.DaysInMonth(begin.Year, begin.Month) - begin.Day));
													}
													begin = begin.AddDays(1);
												}
												break;

											case RecurringMonthly.WhenEnum.LAST:
												while (DateTime.Compare(begin, end) < 0)
												{
													DateTime dt = GetLastWorkingDay(begin, mFile.ProjectHeader.Calendar);
													// The month's last working day is added as soon as
													// the month is entered if it lies before end, unless
													// it precedes a mid-month start; when end comes
													// first, the loop stops without adding it.
													if (DateTime.Compare(dt, end) < 0 || begin.Day == DateTime.DaysInMonth(begin.Year, begin.Month))
													{
														if (dt.Day >= begin.Day)
															date.Add(dt);
														begin = begin.AddDays((DateTime.DaysInMonth(begin.Year, begin.Month) - begin.Day));
														begin = begin.AddMonths((int)IntervalMonthly.Every - 1);
														begin = begin.AddDays((DateTime.DaysInMonth(begin.Year, begin.Month) - begin.Day));
													}
													begin = begin.AddDays(1);
												}
												break;
										}
										break;

									case RecurringMonthly.TypeEnum.NONWORKINGDAY:
										switch (IntervalMonthly.When)
										{
											case RecurringMonthly.WhenEnum.FIRST:
												while (DateTime.Compare(begin, end) < 0)
												{
													// Same flow as the first-working-day case, driven by
													// GetFirstNonWorkingDay.
													DateTime dt = GetFirstNonWorkingDay(begin, mFile.ProjectHeader.Calendar);
													if (dt.Day >= begin.Day || begin.Day == DateTime.DaysInMonth(begin.Year, begin.Month))
													{
														if (dt.Day >= begin.Day)
															date.Add(dt);
														begin = begin.AddDays((DateTime.DaysInMonth(begin.Year, begin.Month) - begin.Day));
														begin = begin.AddMonths((int)IntervalMonthly.Every - 1);
														begin = begin.AddDays((DateTime.DaysInMonth(begin.Year, begin.Month) - begin.Day));
													}
													begin = begin.AddDays(1);
												}
												break;

											case RecurringMonthly.WhenEnum.LAST:
												while (DateTime.Compare(begin, end) < 0)
												{
													// Same flow as the last-working-day case, driven by
													// GetLastNonWorkingDay.
													DateTime dt = GetLastNonWorkingDay(begin, mFile.ProjectHeader.Calendar);
													if (DateTime.Compare(dt, end) < 0 || begin.Day == DateTime.DaysInMonth(begin.Year, begin.Month))
													{
														if (dt.Day >= begin.Day)
															date.Add(dt);
														begin = begin.AddDays((DateTime.DaysInMonth(begin.Year, begin.Month) - begin.Day));
														begin = begin.AddMonths((int)IntervalMonthly.Every - 1);
														begin = begin.AddDays((DateTime.DaysInMonth(begin.Year, begin.Month) - begin.Day));
													}
													begin = begin.AddDays(1);
												}
												break;
										}
										break;
								}
								break;
						}
						break;
				}
				return date;
			}
		}

		/// <summary>
		/// Scans forward from the 1st of dateTime's month, keeping its time of day, to the first
		/// Saturday or Sunday for "Standard" or the first Sunday for "Night Shift", stopping on the
		/// month's last day if no match comes earlier; "24 Hours" and any other name return the
		/// 1st.
		/// </summary>
		private static DateTime GetFirstNonWorkingDay(DateTime dateTime, string calendar)
		{
			DateTime dt = new DateTime(dateTime.Year, dateTime.Month, 1, dateTime.Hour, dateTime.Minute, dateTime.Second);
			switch (calendar)
			{
				case "Standard":
					while (dt.Day < DateTime.DaysInMonth(dateTime.Year, dateTime.Month))
					{
						if (dt.DayOfWeek == DayOfWeek.Saturday || dt.DayOfWeek == DayOfWeek.Sunday)
							break;
						dt = dt.AddDays(1);
					}
					break;

				case "Night Shift":
					while (dt.Day < DateTime.DaysInMonth(dateTime.Year, dateTime.Month))
					{
						if (dt.DayOfWeek == DayOfWeek.Sunday)
							break;
						dt = dt.AddDays(1);
					}
					break;

				case "24 Hours":
					break;
			}
			return dt;
		}

		/// <summary>
		/// Scans backward from the month's last day with no lower bound; this ends within seven
		/// steps because any week holds a Saturday and a Sunday. "24 Hours" and any other name
		/// return the last day.
		/// </summary>
		private static DateTime GetLastNonWorkingDay(DateTime dateTime, string calendar)
		{
			DateTime dt = new DateTime(dateTime.Year, dateTime.Month, DateTime.DaysInMonth(dateTime.Year, dateTime.Month), dateTime.Hour, dateTime.Minute, dateTime.Second);
			switch (calendar)
			{
				case "Standard":
					while (true)
					{
						if (dt.DayOfWeek == DayOfWeek.Saturday || dt.DayOfWeek == DayOfWeek.Sunday)
							break;
						dt = dt.AddDays(-1);
					}
					break;

				case "Night Shift":
					while (true)
					{
						if (dt.DayOfWeek == DayOfWeek.Sunday)
							break;
						dt = dt.AddDays(-1);
					}
					break;

				case "24 Hours":
					break;
			}
			return dt;
		}

		/// <summary>
		/// Skips weekend days forward from the 1st, e.g. a month starting on Saturday gives the 3rd
		/// under "Standard" and the 1st under "Night Shift"; other names return the 1st.
		/// </summary>
		private static DateTime GetFirstWorkingDay(DateTime dateTime, string calendar)
		{
			DateTime dt = new DateTime(dateTime.Year, dateTime.Month, 1, dateTime.Hour, dateTime.Minute, dateTime.Second);
			switch (calendar)
			{
				case "Standard":
					while (dt.Day < DateTime.DaysInMonth(dateTime.Year, dateTime.Month))
					{
						if (dt.DayOfWeek == DayOfWeek.Saturday || dt.DayOfWeek == DayOfWeek.Sunday)
							dt = dt.AddDays(1);
						else
							break;
					}
					break;

				case "Night Shift":
					while (dt.Day < DateTime.DaysInMonth(dateTime.Year, dateTime.Month))
					{
						if (dt.DayOfWeek == DayOfWeek.Sunday)
							dt = dt.AddDays(1);
						else
							break;
					}
					break;

				case "24 Hours":
					break;
			}
			return dt;
		}

		/// <summary>
		/// Steps back over weekend days from the month's last day, e.g. a month ending on Sunday
		/// gives Friday under "Standard" and Saturday under "Night Shift".
		/// </summary>
		private static DateTime GetLastWorkingDay(DateTime dateTime, string calendar)
		{
			DateTime dt = new DateTime(dateTime.Year, dateTime.Month, DateTime.DaysInMonth(dateTime.Year, dateTime.Month), dateTime.Hour, dateTime.Minute, dateTime.Second);
			switch (calendar)
			{
				case "Standard":
					while (true)
					{
						if (dt.DayOfWeek == DayOfWeek.Saturday || dt.DayOfWeek == DayOfWeek.Sunday)
							dt = dt.AddDays(-1);
						else
							break;
					}
					break;

				case "Night Shift":
					while (true)
					{
						if (dt.DayOfWeek == DayOfWeek.Sunday)
							dt = dt.AddDays(-1);
						else
							break;
					}
					break;

				case "24 Hours":
					break;
			}
			return dt;
		}

		/// <summary>
		/// Defaults to the weekly pattern with Status off; all four settings objects share mFile,
		/// so mFile must carry a ProjectHeader before construction.
		/// </summary>
		public ProgressLinesRecurringIntervals(MPPFile mFile)
		{
			this.mFile = mFile;
			Status = false;
			Value = RecurringValueEnum.Weekly;
			IntervalDaily = new RecurringDaily(mFile);
			IntervalWeekly = new RecurringWeekly(mFile);
			IntervalMonthly = new RecurringMonthly(mFile);
			BeginAt = new RecurringBeginAt(mFile);
		}
	}
}
