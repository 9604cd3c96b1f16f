using System;
using ValdeTra.src.support;
using System.Collections.Generic;
using System.IO;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Stream holding document information, including access to standard property sets.
    /// </summary>
	internal sealed class SummaryInformation : MPPComponent
	{
		private string m_initialName;
		private string m_subject;
		private string m_author;
		private string m_keywords;
		private string m_comments;
		private string m_template;

		private const int TITLE = 2;
		private const int COMMENTS = 6;
		private const int AUTHOR = 4;
		private const int KEYWORDS = 5;
		private const int SUBJECT = 3;
		private const int LAST_SAVED_BY = 8;

		/// <summary>
		/// Retrieve the initial name of the project.
		/// </summary>
		/// <returns>initial name of the project</returns>
		internal string InitialName
		{
			get
			{
				return m_initialName;
			}
		}

		/// <summary>
		/// Retrieve the subject of the project.
		/// </summary>
		/// <returns>project subject</returns>
		internal string Subject
		{
			get
			{
				return m_subject;
			}
		}

		/// <summary>
		/// Retrieve the author of the project.
		/// </summary>
		/// <returns>project author</returns>
		internal string Author
		{
			get
			{
				return m_author;
			}
		}

		/// <summary>
		/// Retrieve keywords associated with the project.
		/// </summary>
		/// <returns>project keywords</returns>
		internal string Keywords
		{
			get
			{
				return m_keywords;
			}
		}

		/// <summary>
		/// Retrieve comments stored with the project.
		/// </summary>
		/// <returns>project comments</returns>
		internal string Comments
		{
			get
			{
				return m_comments;
			}
		}

		/// <summary>
		/// Retrieve template used for the project.
		/// </summary>
		/// <returns>project template</returns>
		internal string Template
		{
			get
			{
				return m_template;
			}
		}

		/// <summary>
		/// Retrieve the user who last saved the project.
		/// </summary>
		/// <returns>last save user</returns>
		internal string LastSavedBy
		{
			get
			{
				return m_lastSavedBy;
			}
		}

		/// <summary>
		/// Retrieve the last revision number of the project.
		/// </summary>
		/// <returns>number of last revision</returns>
		internal string RevisionNumber
		{
			get
			{
				return m_revisionNumber;
			}
		}

		/// <summary>
		/// Retrieve the zero based index value indicating how the properties are
		/// stored, i.e when there is an index of 3, there will be 3 separate sets
		/// of properties, each with their own FormatID and Offset.
		/// </summary>
		/// <returns>Object type as a string</returns>
		internal string Type
		{
			get
			{
				return m_type;
			}
		}
		private string m_lastSavedBy = "";
		private string m_revisionNumber = "";
		private string m_type = "";

		/// <summary>
		/// Offsets are relative to the data after the first 48 bytes. The int at 4 holds the pair
		/// count, and the pairs start at 8, 8 bytes each (key, offset). The loop stops at the end
		/// of the buffer. For a duplicate key only the first pair is kept. Key 8 is not read, so
		/// LastSavedBy stays "".
		/// </summary>
		internal SummaryInformation(System.IO.Stream mInputStream)
		{

			int offset = 48;

			byte[] data = new byte[mInputStream.Length - offset];
			mInputStream.Seek(offset, SeekOrigin.Begin);
			mInputStream.Read(data, 0, data.Length);

			int numPairs = MPPUtility.getInt(data, 4);

			SortedList map = new SortedList();
			int key;
			int keyOffset;
			for (int loop = 0; loop < numPairs && (loop * 8) + 16 <= data.Length; loop++)
			{
				key = MPPUtility.getInt(data, (loop * 8) + 8);
				keyOffset = MPPUtility.getInt(data, (loop * 8) + 12);
				if (!map.Contains(key))
					map.Add(key, keyOffset);
			}

			if (map.Contains(0x02))
			{
				offset = (int)map[0x02];
                m_initialName = ReadPropertyString(data, offset);
			}

			if (map.Contains(0x03))
			{
				offset = (int)map[0x03];
                m_subject = ReadPropertyString(data, offset);
			}

			if (map.Contains(0x04))
			{
				offset = (int)map[0x04];
                m_author = ReadPropertyString(data, offset);
			}

			if (map.Contains(0x05))
			{
				offset = (int)map[0x05];
                m_keywords = ReadPropertyString(data, offset);
			}

			if (map.Contains(0x06))
			{
				offset = (int)map[0x06];
                m_comments = ReadPropertyString(data, offset);
			}

			if (map.Contains(0x07))
			{
				offset = (int)map[0x07];
                m_template = ReadPropertyString(data, offset);
			}
		}

		/// <summary>
		/// Property layout: 4 bytes, then a length int at +4, then the bytes at +8. An offset or
		/// length that runs past the buffer gives null instead of an exception.
		/// </summary>
		private static string ReadPropertyString(byte[] data, int offset)
		{
			if (offset < 0 || offset > data.Length - 8)
				return null;
			int len = MPPUtility.getInt(data, offset + 4);
			if (len < 0 || len > data.Length - offset - 8)
				return null;
			byte[] tn = new byte[len + 1];
			tn[len] = 0;
			System.Buffer.BlockCopy(data, offset + 8, tn, 0, len);
			return MPPUtility.getString(tn);
		}

		/// <summary>
		/// Each replaceKey call can move later properties, so the shared map is updated after every
		/// call. The first 48 bytes are copied back unchanged. Key 8 receives the current system
		/// user name.
		/// </summary>
		internal static void SetData(ref byte[] data, ProjectHeader project)
		{
			string ServerLogin = CrossPlatformMethods.GetSystemUsername();

			int offset = 48;

			int key;
			int keyOffset;
			SortedList map = new SortedList();

			byte[] summaryHeader = new byte[data.Length - offset];
			System.Buffer.BlockCopy(data, offset, summaryHeader, 0, summaryHeader.Length);

			//get summary length
			int length = MPPUtility.getInt(summaryHeader);
			int numPairs = MPPUtility.getInt(summaryHeader, 4);


			for (int loop = 0; loop < numPairs && (loop * 8) + 16 <= summaryHeader.Length; loop++)
			{
				key = MPPUtility.getInt(summaryHeader, (loop * 8) + 8);
				keyOffset = MPPUtility.getInt(summaryHeader, (loop * 8) + 12);
				if (!map.Contains(key))
					map.Add(key, keyOffset);
			}

			replaceKey(map, ref summaryHeader, 0x0004, project.Author);
			replaceKey(map, ref summaryHeader, 0x0006, project.Comments);
			replaceKey(map, ref summaryHeader, 0x0002, project.ProjectTab);
			replaceKey(map, ref summaryHeader, 0x0003, project.Subject);
			replaceKey(map, ref summaryHeader, 0x0005, project.Keywords);
			replaceKey(map, ref summaryHeader, 0x0008, ServerLogin);

			byte[] testData = new byte[offset + summaryHeader.Length];

			System.Buffer.BlockCopy(data, 0, testData, 0, offset);
			System.Buffer.BlockCopy(summaryHeader, 0, testData, offset, summaryHeader.Length);
			data = testData;
		}

		private static void replaceKey(SortedList map, ref byte[] data, int key, string value)
		{
			if (map.ContainsKey(key))
			{
				int offset = (int)map[key];
				// A property whose offset or length falls outside the buffer is skipped silently.
				if (offset < 0 || offset > data.Length - 12)
					return;
				int len = MPPUtility.getInt(data, offset + 4);
				if (len < 0 || len > data.Length - offset - 12)
					return;
				// Example: "Bob" becomes 4 bytes and "Anna" becomes 8, because of the terminator
				// and 4-byte alignment.
				byte[] message = getDataFromString(value, false, true, 4);
				int mlen = message.Length;

				int delta = mlen - len;
				byte[] newdata = new byte[data.Length + delta];

				System.Buffer.BlockCopy(data, 0, newdata, 0, offset + 8);
				MPPUtility.setInt(newdata, offset + 4, mlen);
				System.Buffer.BlockCopy(message, 0, newdata, offset + 8, message.Length);
				System.Buffer.BlockCopy(data, offset + 8 + len, newdata, offset + 8 + message.Length, data.Length - (offset + 12) - len);
				data = newdata;
				// The int at 0 holds the total size and must grow by the same delta. Only offsets
				// after the changed property shift.
				MPPUtility.IntAdd(data, 0, delta);

				SortedList clone = new SortedList(map);

				foreach (KeyValuePair<object, object> entry in clone)
				{
					int tempvalue = (int)entry.Value;
					if (tempvalue > offset)
					{
						tempvalue += delta;
						map[entry.Key] = tempvalue;
					}
				}
			}
			else
			{
				// A missing key is appended at the end, with its type int and length int ahead of
				// the value.
				int offset = data.Length;
				byte[] message = getDataFromString(value, false, true, 4);
				byte[] newdata = new byte[data.Length + 8 + message.Length];//count 8 for key and offset for new key

				int mlen = message.Length;

				System.Buffer.BlockCopy(data, 0, newdata, 0, offset);
				MPPUtility.setInt(newdata, offset, 0x1e);
				MPPUtility.setInt(newdata, offset + 0x04, mlen);

				System.Buffer.BlockCopy(message, 0, newdata, offset + 8, message.Length);

				MPPUtility.IntAdd(newdata, 0, newdata.Length - data.Length);

				data = newdata;
				map.Add(key, offset);
				SortedList clone = new SortedList(map);
				foreach (KeyValuePair<object, object> entry in clone)
				{
					int tempvalue = (int)entry.Value;
					// Every offset moves by 8, because UpdateMapData inserts one more 8-byte pair
					// ahead of the property area.
					map[entry.Key] = tempvalue + 8;
				}
			}
			UpdateMapData(ref data, map);
		}

		/// <summary>
		/// Resizes the pair table from the stored count to map.Count and moves the property area by
		/// the difference. Pairs are then rewritten in map order.
		/// </summary>
		internal static void UpdateMapData(ref byte[] data, SortedList map)
		{
			int origlen = MPPUtility.getInt(data, 0x04);
			int delta = ((map.Count - origlen) * 8);

			int pos = 8 + (origlen * 8);
			byte[] newdata = new byte[data.Length + delta];
			System.Buffer.BlockCopy(data, 0, newdata, 0, 8);
			System.Buffer.BlockCopy(data, pos, newdata, pos + delta, data.Length - pos);
			data = newdata;
			MPPUtility.IntAdd(data, 0, delta);

			//set map count
			MPPUtility.setInt(data, 0x04, map.Count);

			//set map
			int offset = 8;
			foreach (KeyValuePair<object, object> entry in map)
			{
				MPPUtility.setInt(data, offset, (int)entry.Key);
				MPPUtility.setInt(data, offset + 4, (int)entry.Value);
				offset += 8;
			}
		}

		// normally this would be in MPPUtilities but we don't want to modify the common file.
		internal static byte[] getDataFromString(string value, bool isUnicode, bool isNullTerminated, int align)
		{
			if (value == null) value = string.Empty;
			int size = isUnicode ? 2 : 1;
			int nullTermSize = isNullTerminated ? size : 0;
			int len = value.Length * size + nullTermSize;
			// Rounds up to the alignment. Example: a length of 5 with align 4 gives 8, while 8
			// stays 8.
			len = len % align != 0 ? (len / align + 1) * align : len;
			byte[] textArray = new byte[len];
			int converted;
			for (int i = 0; i < value.Length; i++)
			{ // only the low byte of each char is written
				converted = value[i];
				textArray[i * size] = (byte)converted;
			}
			return textArray;
		}

	}
}
