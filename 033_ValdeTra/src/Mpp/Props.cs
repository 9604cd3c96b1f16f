/*
 * Reads the property block of a project file stream into a map from integer property IDs to raw
 * bytes, and decodes entries on request. Props owns the map, the property ID constants, and typed
 * getters that fall back to 0, false, null or DateTime.MinValue. Props8, Props9, Props12 and
 * Props14 parse in their constructors. The block is a 16-byte header whose 16-bit value at offset
 * 12 is the entry count. Each entry then has a 12-byte header of length, ID and options, the
 * payload, and a pad byte after an odd length. Props9, Props12 and Props14 undo a single-byte XOR
 * scrambling; Props8 stores deferred pointers instead.
 */
using ValdeTra.Support.Collections;

using System;
using System.IO;
using System.Linq;

namespace ValdeTra.Mpp
{
	public class Props : MPPComponent
	{
		/// <summary>
		/// Keys are property IDs. Values are byte arrays, except that Props8 can store an int[2] of
		/// size and stream position under an ID.
		/// </summary>
		protected internal SortedList m_map;

		public Props()
		{
			InitBlock();
		}

		private void InitBlock()
		{
			m_map = new SortedList();
		}

		/// <summary>
		/// Each getter looks the ID up in m_map and decodes the bytes with the matching MPPUtility
		/// reader; when the lookup yields null, the default held in ret is returned.
		/// </summary>
		internal virtual int getShort(int type)
		{
			int ret = 0;
			byte[] data = (byte[])m_map[type];
			if (data != null)
			{
				ret = MPPUtility.getShort(data);
			}
			return ret;
		}

		internal virtual int getInt(int type)
		{
			int ret = 0;
			byte[] data = (byte[])m_map[type];
			if (data != null)
			{
				ret = MPPUtility.getInt(data);
			}
			return ret;
		}

		internal virtual double getDouble(int type)
		{
			double ret = 0;
			byte[] data = (byte[])m_map[type];
			if (data != null)
			{
				ret = MPPUtility.getDouble(data);
			}
			return ret;
		}

		internal virtual DateTime getTime(int type)
		{
			DateTime ret = DateTime.MinValue;
			byte[] data = (byte[])m_map[type];
			if (data != null)
			{
				ret = MPPUtility.getTime(data);
			}
			return ret;
		}

		/// <summary>
		/// Unlike the other getters, this one also requires at least 4 bytes before decoding at
		/// offset 0, so shorter entries yield DateTime.MinValue too.
		/// </summary>
		internal virtual DateTime getTimestamp(int type)
		{
			DateTime ret = DateTime.MinValue;
			byte[] data = (byte[])m_map[type];
			if (data != null && data.Length >= 4)
			{
				ret = MPPUtility.getTimestamp(data, 0);
			}
			return ret;
		}

		/// <summary>
		/// Reads the first 16-bit value, and any nonzero value counts as true.
		/// </summary>
		internal virtual bool getBoolean(int type)
		{
			bool ret = false;
			byte[] data = (byte[])m_map[type];
			if (data != null)
			{
				ret = (MPPUtility.getShort(data) != 0);
			}
			return ret;
		}

		internal virtual string getUnicodeString(int type)
		{
			string ret = null;
			byte[] data = (byte[])m_map[type];
			if (data != null)
			{
				ret = MPPUtility.getUnicodeString(data);
			}
			return ret;
		}

		/// <summary>
		/// Property IDs used as keys into m_map. XML_ENCRYPTION_DESCRIPTOR and
		/// GENERAL_PASS_PROTECTED_DATA share one value, so both names address the same entry.
		/// </summary>
		internal static readonly int ENTERPRISE_TASK_CUSTOM_FIELDS_NAMES = 393217;
		internal static readonly int ENTERPRISE_RESOURCE_CUSTOM_FIELDS_NAMES = 393218;
		internal static readonly int TASK_CUSTOM_FIELDS_NAMES = 1048577;
		internal static readonly int RESOURCE_CUSTOM_FIELDS_NAMES = 1048578;

		internal static readonly int COMPANY = 37748736;
		internal static readonly int MANAGER = 37748737;
		internal static readonly int START = 37748738;
		internal static readonly int FINISH = 37748739;

		internal static readonly int COMMENTS = 37748741;
		internal static readonly int DATE_CREATED = 37748742;
		internal static readonly int DATE_LAST_UPDATED = 37748743;
		internal static readonly int NAME = 37748744;
		internal static readonly int SUBJECT = 37748745;
		internal static readonly int RESOURCE_POOL = 37748747;
		internal static readonly int AUTHOR = 37748748;
		internal static readonly int KEYWORDS = 37748749;
		internal static readonly int CALENDAR = 37748750;

		internal static readonly int CURRENCY_SYMBOL = 37748752;
		internal static readonly int CURRENCY_PLACEMENT = 37748753;
		internal static readonly int CURRENCY_DIGITS = 37748754;

		internal static readonly int CURRENCY_NAME = 37753787;

		internal static readonly int CRITICAL_SLACK_DAYS = 37748756;
		internal static readonly int DURATION_UNITS = 37748757;
		internal static readonly int WORK_UNITS = 37748758;
		internal static readonly int TASK_UPDATES_RESOURCE = 37748761;
		internal static readonly int SPLIT_TASKS = 37748762;
		internal static readonly int START_TIME = 37748764;
		internal static readonly int HOURS_PER_DAY = 37748765;
		internal static readonly int HOURS_PER_WEEK = 37748766;
		internal static readonly int DAYS_PER_MONTH = 37753743;

		internal static readonly int STANDARD_RATE = 37748767;
		internal static readonly int OVERTIME_RATE = 37748768;
		internal static readonly int END_TIME = 37748769;

		internal static readonly int TASK_TYPE = 37748785;
		internal static readonly int TASK_MODE = 37753800;

		internal static readonly int WEEK_START_DAY = 37748773;

		internal static readonly int GUID = 37748777;
		internal static readonly int FISCAL_YEAR_START = 37748780;

		internal static readonly int DATE_STATUS = 37748805;
		internal static readonly int CATEGORY = 37748809;
		internal static readonly int HYPERLINK_BASE = 37748810;
		internal static readonly int UNASSIGNED_COLLAPSED = 37748816;
		internal static readonly int CULTURE_IDENTIFIER_INPUT = 37748817;
		internal static readonly int CULTURE_IDENTIFIER1 = 37748819;
		internal static readonly int CULTURE_IDENTIFIER2 = 37748823;
		internal static readonly int CULTURE_IDENTIFIER3 = 37748825;
		internal static readonly int CULTURE_IDENTIFIER = 37748830;
		internal static readonly int SUBPROJECTS = 37748898;

		internal static readonly int ACCEPT_EXTERNAL_DATA = 37748795;
		internal static readonly int SHOW_LINKS_BETWEEN_PROJECTS = 37748796;

		internal static readonly int STANDARD_HOURS = 37753736;

		internal const int AGILE_METHODOLOGY = 37753823;
		internal const int AGILE_CUSTOM_DATE = 37753824;

		internal static readonly int WBS_DEFINE_CODE = 37753739;
		internal static readonly int OUTLINE_MASK = 37753740;
		internal static readonly int CUSTOM_FIELDS_PROPS = 37753744;
		internal static readonly int ENTERPRISE_CUSTOM_FIELDS_PROPS = 37753768;

		internal const int XML_ENCRYPTION_DESCRIPTOR = 893386756;

		internal static readonly int GENERAL_PASSWORD_FLAG = 893386752;
		internal static readonly int GENERAL_PASS_PROTECTED_DATA = 893386756;
		internal static readonly int GENERAL_WRITE_RESERVATION_DATA = 893386757;
		internal static readonly int GENERAL_PATH = 893386760;

		internal const int BASELINE_LAST_SAVE_DATE = 37753749;
		internal const int BASELINE1_LAST_SAVE_DATE = 37753750;
		internal const int BASELINE2_LAST_SAVE_DATE = 37753751;
		internal const int BASELINE3_LAST_SAVE_DATE = 37753752;
		internal const int BASELINE4_LAST_SAVE_DATE = 37753753;
		internal const int BASELINE5_LAST_SAVE_DATE = 37753754;
		internal const int BASELINE6_LAST_SAVE_DATE = 37753755;
		internal const int BASELINE7_LAST_SAVE_DATE = 37753756;
		internal const int BASELINE8_LAST_SAVE_DATE = 37753757;
		internal const int BASELINE9_LAST_SAVE_DATE = 37753758;
		internal const int BASELINE10_LAST_SAVE_DATE = 37753759;

		internal static readonly int BUILD_CREATED = 893386768;
		internal static readonly int BUILD_MODIFIED = 893386764;
	}

	public sealed class Props14 : Props
	{
		public Props14(Stream mInputStream)
		{
			try
			{
				// xor stays 0 for unscrambled data. Otherwise it holds header byte 3, and every
				// byte read afterwards, both headers and payloads, is XORed with it. For example,
				// if byte 3 is 0x5A, it becomes 0 after unscrambling and the count is read from
				// the unscrambled bytes 12 and 13.
				int xor = 0;
				byte[] temp = new byte[12];
				byte[] data = new byte[16];
				mInputStream.Read(data, 0, data.Length);

				//
				// Test for scrambled data
				//
				if (data[3] != 0)
				{
					xor = data[3];
				}

				//
				// Unscramble the data
				//
				if (xor != 0)
				{
					for (int i = 0; i < data.Length; i++)
					{
						data[i] = (byte)(data[i] ^ xor);
					}
				}

				// endCursor accumulates the offset reached after each entry: 16 for the block
				// header, then 12 plus the payload length per entry, plus 1 for an odd length.
				int endCursor = data.Length;
				int count = MPPUtility.getShort(data, 12);
				int type;
				int objectID;
				int options;

				for (int loop = 0; loop < count; loop++)
				{
					mInputStream.Read(temp, 0, temp.Length);

					//
					// Unscramble the data
					//
					if (xor != 0)
					{
						for (int i = 0; i < temp.Length; i++)
						{
							temp[i] = (byte)(temp[i] ^ xor);
						}
					}

					// Each entry header holds three 4-byte ints at offsets 0, 4 and 8: the payload
					// length (held in type), the property ID and the options.
					type = MPPUtility.getInt(temp, 0);
					objectID = MPPUtility.getInt(temp, 4);
					options = MPPUtility.getInt(temp, 8);

					endCursor += (12 + type);

					// A payload is read only when the length is positive and smaller than the
					// stream length; otherwise no payload bytes are consumed for this entry.
					if (type > 0 && type < mInputStream.Length)
					{
						data = new byte[type];
						try
						{
							mInputStream.Read(data, 0, data.Length);
							//
							// Unscramble the data
							//
							if (xor != 0)
							{
								for (int i = 0; i < data.Length; i++)
								{
									data[i] = (byte)(data[i] ^ xor);
								}
							}
						}
						catch 
                        {
							// CUIDADO!  Esto esta tapando errores y no dando feedback al programador

						}

						// The first payload stored for an ID is kept; a later duplicate is read
						// from the stream and then dropped.
						if (!m_map.ContainsKey(objectID))
							m_map.Add(objectID, data);
					}

					// Payloads are padded to an even length. For example, a 5-byte entry moves the
					// stream 12 + 5 + 1 = 18 bytes.
					if (type % 2 != 0)
					{
						mInputStream.Seek(1, System.IO.SeekOrigin.Current);
						endCursor++;
					}
				}
			}
			catch
			{
				// Any failure ends parsing without an error, and the entries already added stay in
				// m_map.
				return;
			}
		}

		// debug
		public override string ToString()
		{
			// Writes every key with a hex dump of its byte value between BEGIN and END marker
			// lines.
			System.IO.StringWriter temp = new System.IO.StringWriter();
			temp.WriteLine("BEGIN Props");
			System.Collections.IEnumerator iter = m_map.Keys.GetEnumerator();
			while (iter.MoveNext())
			{
				int typeInt = (int)iter.Current;
				temp.WriteLine("   Key: " + typeInt + " Value: " + MPPUtility.hexdump((byte[])m_map[typeInt], true));
			}
			temp.WriteLine("END Props");
			temp.WriteLine();
			return temp.ToString();
		}

		public byte[] GetXmlEncryptionDescriptor()
		{
			// When the entry is absent, the 8-byte fallback leaves an empty result. Otherwise the
			// first 8 bytes of the stored entry are dropped, so a 40-byte entry yields 32 bytes.
			byte[] value = new byte[8];
			if (m_map.ContainsKey(XML_ENCRYPTION_DESCRIPTOR))
			{
				value = (byte[])m_map[XML_ENCRYPTION_DESCRIPTOR];
			}
            return value.Skip(8).ToArray();
        }

		/// <summary>
		/// Copies the raw UTF-16 code units of str, two bytes per char, so a 3-char string gives 6
		/// bytes.
		/// </summary>
		private static byte[] GetBytes(string str)
		{
			byte[] bytes = new byte[str.Length * sizeof(char)];
			System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
			return bytes;
		}

		/// <summary>
		/// Converts each char to a single byte; Convert.ToByte throws OverflowException for any
		/// char above 255.
		/// </summary>
		private static byte[] GetASCIIBytes(string str)
		{
			byte[] bytes = new byte[str.Length];
			int loop = 0;
			foreach (char temp in str)
			{
				bytes[loop] = Convert.ToByte(temp);
				loop++;
			}
			return bytes;
		}
	}

	internal sealed class Props8 : Props
	{
		/// <summary>
		/// ToString prints this flag as COMPLETE or INCOMPLETE; it starts true.
		/// </summary>
		private bool m_complete = true;

		//
		// This class represents the properties embedded in a project file.
		//
		internal Props8(Stream mInputStream)
		{
			//
			// Build a map of the embedded properties, reading in sequence
			// and exiting at the EOF.
			//
			try
			{
				// Unlike the other readers, Props8 applies no XOR step, so the header and entries
				// are used exactly as stored.
				byte[] data = new byte[16];
				mInputStream.Read(data, 0, data.Length);

				int endCursor = data.Length;
				int count = MPPUtility.getShort(data, 12);
				int type;
				int objectID;
				int options;
				int offset;
				for (int loop = 0; loop < count; loop++)
				{
					type = readInt(mInputStream);
					objectID = readInt(mInputStream);
					options = readInt(mInputStream);
					offset = 0;
					// Options 0x10000 mark a deferred entry: its first int is kept in offset as a
					// size, only 4 bytes are read inline, and an int[2] of that size and endCursor
					// is stored. For example, a first entry with size 300 gives endCursor 16 + 12
					// + 4 = 32 and the pair {300, 32}.
					if (options == 0x10000)
					{
						offset = type;
						type = 4;
					}

					endCursor += (12 + type);

					if (type > 0 && type < mInputStream.Length)
					{
						data = new byte[type];
						try
						{
							mInputStream.Read(data, 0, data.Length);
						}
						catch 
                        {
							// CUIDADO!  Esto esta tapando errores y no dando feedback al programador
						}
						// As elsewhere, the first entry for an ID wins. For a deferred entry, the
						// 4 bytes just read are discarded and only the pointer pair is kept.
						if (!m_map.ContainsKey(objectID))
						{
							if (offset > 0)
							{
								int[] pointer = new int[2];
								pointer[0] = offset;
								pointer[1] = endCursor;

								m_map.Add(objectID, pointer);
							}
							else
								m_map.Add(objectID, data);
						}
					}

					if (type % 2 != 0)
					{
						mInputStream.Seek(1, System.IO.SeekOrigin.Current);
						endCursor++;
					}
				}
			}
			catch
			{
			}

			// Resolves a deferred SUBPROJECTS entry. Starting at the recorded position, it scans
			// for a readInt value equal to the recorded size. When that many bytes remain in the
			// stream, the bytes that follow replace the pointer.
			if (m_map.Contains(ValdeTra.Mpp.Props.SUBPROJECTS) && m_map[ValdeTra.Mpp.Props.SUBPROJECTS] is int[] && ((int[])m_map[ValdeTra.Mpp.Props.SUBPROJECTS])[1] >= 0)
			{
				int[] pointer = (int[])m_map[ValdeTra.Mpp.Props.SUBPROJECTS];
				int subProjectLength = pointer[0];
				int startCursor = pointer[1];

				mInputStream.Position = startCursor;

				// startCursor advances 2 per probe, and the stream position is stepped back 2
				// after each readInt. The scan ends once startCursor is within 10 bytes of the
				// stream end.
				while (startCursor < (mInputStream.Length - 10))
				{
					int value = readInt(mInputStream);
					if (value == subProjectLength && subProjectLength <= mInputStream.Length - mInputStream.Position)
					{
						byte[] subProject = new byte[subProjectLength];
						try
						{
							mInputStream.Read(subProject, 0, subProject.Length);
						}
						catch 
                        {
							// CUIDADO!  Esto esta tapando errores y no dando feedback al programador

						}
						// The resolved bytes replace the int[2] under the same key, so the getters
						// then see a byte array.
						m_map[ValdeTra.Mpp.Props.SUBPROJECTS] = subProject;
						break;
					}
					startCursor += 2;
					mInputStream.Position -= 2;
				}
			}
		}

		// debug
		public override string ToString()
		{
			System.IO.StringWriter temp = new System.IO.StringWriter();
			temp.WriteLine("BEGIN Props");
			// Prints the completeness flag before the same key-by-key hex dump that the other
			// Props classes write.
			if (m_complete)
			{
				temp.WriteLine("   COMPLETE");
			}
			else
			{
				temp.WriteLine("   INCOMPLETE");
			}
			System.Collections.IEnumerator iter = m_map.Keys.GetEnumerator();
			while (iter.MoveNext())
			{
				int typeInt = (int)iter.Current;
				temp.WriteLine("   Key: " + typeInt + " Value: " + MPPUtility.hexdump((byte[])m_map[typeInt], true));
			}
			temp.WriteLine("END Props");
			temp.WriteLine();
			return temp.ToString();
		}
	}

	internal sealed class Props12 : Props
	{
		/// <summary>
		/// Parses the same layout with the same XOR scheme as Props14, keeping the first payload
		/// for each ID and skipping one pad byte after odd lengths.
		/// </summary>
		internal Props12(Stream mInputStream)
		{
			try
			{
				int xor = 0;

				byte[] temp = new byte[12];
				byte[] data = new byte[16];
				mInputStream.Read(data, 0, data.Length);

				//
				// Test for scrambled data
				//
				if (data[3] != 0)
				{
					xor = data[3];
				}

				//
				// Unscramble the data
				//
				if (xor != 0)
				{
					for (int i = 0; i < data.Length; i++)
					{
						data[i] = (byte)(data[i] ^ xor);
					}
				}

				int endCursor = data.Length;
				int count = MPPUtility.getShort(data, 12);
				int type;
				int objectID;
				int options;

				for (int loop = 0; loop < count; loop++)
				{
					mInputStream.Read(temp, 0, temp.Length);

					//
					// Unscramble the data
					//
					if (xor != 0)
					{
						for (int i = 0; i < temp.Length; i++)
						{
							temp[i] = (byte)(temp[i] ^ xor);
						}
					}

					type = MPPUtility.getInt(temp, 0);
					objectID = MPPUtility.getInt(temp, 4);
					options = MPPUtility.getInt(temp, 8);

					endCursor += (12 + type);

					if (type > 0 && type < mInputStream.Length)
					{
						data = new byte[type];
						try
						{
							mInputStream.Read(data, 0, data.Length);
							//
							// Unscramble the data
							//
							if (xor != 0)
							{
								for (int i = 0; i < data.Length; i++)
								{
									data[i] = (byte)(data[i] ^ xor);
								}
							}
						}
						catch 
                        {
							// CUIDADO!  Esto esta tapando errores y no dando feedback al programador
						}

						if (!m_map.ContainsKey(objectID))
							m_map.Add(objectID, data);
					}

					if (type % 2 != 0)
					{
						mInputStream.Seek(1, System.IO.SeekOrigin.Current);
						endCursor++;
					}
				}
			}
			catch
			{
				// Any failure stops parsing, and the entries read so far remain in m_map.
				return;
			}
		}

		// debug
		public override string ToString()
		{
			// Writes every key with a hex dump of its byte value between BEGIN and END marker
			// lines.
			System.IO.StringWriter temp = new System.IO.StringWriter();
			temp.WriteLine("BEGIN Props");
			System.Collections.IEnumerator iter = m_map.Keys.GetEnumerator();
			while (iter.MoveNext())
			{
				int typeInt = (int)iter.Current;
				temp.WriteLine("   Key: " + typeInt + " Value: " + MPPUtility.hexdump((byte[])m_map[typeInt], true));
			}
			temp.WriteLine("END Props");
			temp.WriteLine();
			return temp.ToString();
		}
	}

	internal sealed class Props9 : Props
	{
		/// <summary>
		/// Parses the same layout with the same XOR scheme as Props14, keeping the first payload
		/// for each ID and skipping one pad byte after odd lengths.
		/// </summary>
		internal Props9(Stream mInputStream)
		{
			try
			{
				int xor = 0;

				byte[] temp = new byte[12];
				byte[] data = new byte[16];
				mInputStream.Read(data, 0, data.Length);

				//
				// Test for scrambled data
				//
				if (data[3] != 0)
				{
					xor = data[3];
				}

				//
				// Unscramble the data
				//
				if (xor != 0)
				{
					for (int i = 0; i < data.Length; i++)
					{
						data[i] = (byte)(data[i] ^ xor);
					}
				}

				int endCursor = data.Length;
				int count = MPPUtility.getShort(data, 12);
				int type;
				int objectID;
				int options;

				for (int loop = 0; loop < count; loop++)
				{
					mInputStream.Read(temp, 0, temp.Length);

					//
					// Unscramble the data
					//
					if (xor != 0)
					{
						for (int i = 0; i < temp.Length; i++)
						{
							temp[i] = (byte)(temp[i] ^ xor);
						}
					}

					type = MPPUtility.getInt(temp, 0);
					objectID = MPPUtility.getInt(temp, 4);
					options = MPPUtility.getInt(temp, 8);

					endCursor += (12 + type);

					if (type > 0 && type < mInputStream.Length)
					{
						data = new byte[type];
						try
						{
							mInputStream.Read(data, 0, data.Length);

							//
							// Unscramble the data
							//
							if (xor != 0)
							{
								for (int i = 0; i < data.Length; i++)
								{
									data[i] = (byte)(data[i] ^ xor);
								}
							}
						}
						catch 
                        {
							// CUIDADO!  Esto esta tapando errores y no dando feedback al programador

						}

						if (!m_map.ContainsKey(objectID))
							m_map.Add(objectID, data);
					}

					if (type % 2 != 0)
					{
						mInputStream.Seek(1, System.IO.SeekOrigin.Current);
						endCursor++;
					}
				}
			}
			catch
			{
				// Any failure stops parsing, and the entries read so far remain in m_map.
				return;
			}
		}

		// debug
		public override string ToString()
		{
			System.IO.StringWriter temp = new System.IO.StringWriter();
			temp.WriteLine("BEGIN Props");
			System.Collections.IEnumerator iter = m_map.Keys.GetEnumerator();
			while (iter.MoveNext())
			{
				int typeInt = (int)iter.Current;
				temp.WriteLine("   Key: " + typeInt + " Value: " + MPPUtility.hexdump((byte[])m_map[typeInt], true));
			}
			temp.WriteLine("END Props");
			temp.WriteLine();
			return temp.ToString();
		}
	}
}
