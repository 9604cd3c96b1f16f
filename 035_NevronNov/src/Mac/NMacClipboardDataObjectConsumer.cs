/*
 * Reads the system pasteboard as a read-only data object: it lists the data formats that
 * pasteboard types map to and returns deserialized content for a requested format. ContainsData
 * and GetFormats rebuild the format set from the pasteboard's current types on every call. GetData
 * resolves a ClipboardFormatHandle for the format, tries its source formats against the pasteboard
 * items, converts the first raw bytes that convert, and caches those bytes per format. SetData
 * always throws, matching IsReadOnly.
 */
using System;
using AppKit;
using Foundation;
using System.Runtime.InteropServices;
using Nevron.Nov.DataStructures;
using Nevron.Nov.Internal;
using Nevron.Nov.UI;

namespace Nevron.Nov.Mac
{
	public class NMacClipboardDataObjectConsumer : KAO
	{
		private NSPasteboard pasteboard;
		/// <summary>
		/// Converted bytes keyed by data format, filled by GetData only after a successful
		/// conversion and never cleared, so repeated reads of one format reuse the first bytes
		/// found.
		/// </summary>
		private NMap<NDataFormat, byte[]> elementCache;

		public NMacClipboardDataObjectConsumer(NSPasteboard pasteboard)
		{
			this.pasteboard = pasteboard;
			this.elementCache = new NMap<NDataFormat, byte[]>();
		}

		public bool IsReadOnly()
		{
			return true;
		}

		public void SetData(NDataFormat format, object obj)
		{
			throw new InvalidOperationException("Cannot set data to a readonly data object");
		}

		public bool ContainsData(NDataFormat format)
		{
			return GetDataFormats().Contains(format);
		}

		public NDataFormat[] GetFormats()
		{
			NUniqueSet<NDataFormat> dataFormats = GetDataFormats();

			var formats = new NDataFormat[dataFormats.Count];
			dataFormats.CopyTo(formats, 0);

			return formats;
		}

		public object GetData(NDataFormat format)
		{
			// A null or unavailable format returns null before the cache is consulted.
			if (format == null || !ContainsData(format))
				return null;

			byte[] data;

			if (!elementCache.TryGet(format, out data))
			{
				// find element for the data format
				ClipboardFormatHandle formatElement = ClipboardFormatHandle.FromDataFormat(format);
				if (formatElement == null)
					return null;

				// find one of the native elements that match the data format and has data
				NList<ClipboardFormatHandle> elementList = formatElement.GetSourceFormats();
				// Source formats are tried in list order; one with no pasteboard data, or whose
				// conversion gives null, falls through to the next, and the first non-null
				// conversion wins.
				for (int i = 0; i < elementList.Count; i++)
				{
					ClipboardFormatHandle element = elementList[i];

					data = GetElementData(element);
					if (data == null)
						continue;

					data = formatElement.ConvertFrom(element, data);

					if (data != null)
						break;
				}

				// When every candidate failed nothing is cached, so a later call tries the
				// pasteboard again.
				if (data == null)
					return null;

				elementCache[format] = data;
			}

			object obj;
			// A deserialization failure returns null but leaves the bytes in the cache.
			if (!format.TryDeserialize(data, out obj))
				return null;

			return obj;
		}

		private NUniqueSet<NDataFormat> GetDataFormats()
		{
			NUniqueSet<NDataFormat> result = new NUniqueSet<NDataFormat>();

			// Types with no matching handle are skipped, and formats reached from several types
			// collapse into one entry of the unique set.
			string[] pasteTypes = pasteboard.Types;
			foreach (string type in pasteTypes)
			{
				// find element for the pasteboard type
				ClipboardFormatHandle element = ClipboardFormatHandle.FromIdentifier(type);
				if (element == null)
					continue;

				// find the native element that match the pasteboard type
				NList<ClipboardFormatHandle> elementList = element.GetTargetFormats();
				for (int i = 0; i < elementList.Count; i++)
				{
					NDataFormat dataFormat = elementList[i].GetDataFormat();
					if (dataFormat == null)
						continue;

					result.Add(dataFormat);
				}
			}

			return result;
		}

		private byte[] GetElementData(ClipboardFormatHandle element)
		{
			// Items are searched in pasteboard order; the first item that lists the identifier and
			// returns non-null data supplies the bytes.
			foreach (NSPasteboardItem item in pasteboard.PasteboardItems)
			{
				// check if this item has the native format, if so return the data
				bool hasNativeFormat = false;

				string[] types = item.Types;
				foreach (string type in types)
				{
					if (type == element.Identifier)
					{
						hasNativeFormat = true;
						break;
					}
				}

				if (hasNativeFormat)
				{
					using (NSData data = item.GetDataForType(element.Identifier))
					{
						if (data == null)
							continue;

						// The native length is narrowed to int, and Marshal.Copy copies that many
						// bytes into a managed array before the NSData is disposed.
						int length = (int)data.Length;
						byte[] byteArray = new byte[length];
						Marshal.Copy(data.Bytes, byteArray, 0, length);

						return byteArray;
					}
				}
			}

			return null;
		}
	}
}
