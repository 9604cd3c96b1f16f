/*
 * Keeps one registered clipboard format object per identifier, plus a graph of byte-array
 * converters between those objects. FromIdentifier, under s_SyncRoot, returns the registered
 * object or constructs a new one. The constructor adds the new object to s_Formats and raises
 * FormatCreated. The static constructor then wires pairs of formats with AddConverters or
 * AddConverter, which store each converter in the source's to-list and the target's from-list.
 * ConvertFrom and ConvertTo each follow one registered edge, with no chaining through intermediate
 * formats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Nevron.Nov.Presentation;
using Nevron.Nov.DataStructures;
using Nevron.Nov.UI;
using Nevron.Nov.Graphics;
using Nevron.Nov.Text;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// Represents a platform clipboard data format. This class holds a string identifier for the data format
	/// (UTI on Mac/Cocoa). This class also provides conversion mechanism between different formats.
	/// </summary>
	internal class NativeClipboardFormat
	{
		/// <summary>
		/// Key in s_Formats and the only field that Equals compares and GetHashCode hashes; it is
		/// set once in the constructor.
		/// </summary>
		private readonly string m_Identifier;
		/// <summary>
		/// Gets a string identifying the clipboard format.
		/// </summary>
		internal string Identifier
		{
			get
			{
				return m_Identifier;
			}
		}

		/// <summary>
		/// Gets the data format that corresponds to this platform clipboard format.
		/// </summary>
		/// <returns></returns>
		public NDataFormat GetDataFormat()
		{
			// Only formats classified as Nevron at construction have a matching NDataFormat;
			// native formats return null without a lookup.
			if (m_Kind != ClipboardFormatKind.Nevron)
			{
				return null;
			}

			return NDataFormat.GetByName(m_Identifier);
		}

		/// <summary>
		/// Fixed in the constructor from the identifier prefix and never changed afterwards.
		/// </summary>
		ClipboardFormatKind m_Kind;
		/// <summary>
		/// Keyed by source format; ConvertFrom and GetSourceFormats read it, and m_ConvertersTo
		/// below is the mirror keyed by target format.
		/// </summary>
		ClipboardFormatConverters m_ConvertersFrom = new ClipboardFormatConverters();
		ClipboardFormatConverters m_ConvertersTo = new ClipboardFormatConverters();

		private NativeClipboardFormat(string identifier)
		{
			m_Identifier = identifier;

			// An identifier such as "public.png" is Native unless it begins with
			// NDataFormat.NevronFormatPrefix.
			m_Kind = identifier.StartsWith(NDataFormat.NevronFormatPrefix) ? ClipboardFormatKind.Nevron : ClipboardFormatKind.Native;
			if (m_Kind == ClipboardFormatKind.Nevron)
			{
				// A Nevron format registers an identity converter with itself in both lists, so
				// X.ConvertFrom(X, data) returns the input array instead of null; native formats
				// get no self-entry.
				m_ConvertersFrom.Add(this, Identity);
				m_ConvertersTo.Add(this, Identity); 
			}

			// Every instance registers itself here, which is what lets FromIdentifier return the
			// same object for an identifier; when called from FromIdentifier, FormatCreated is
			// raised while s_SyncRoot is still held.
			s_Formats.Add(identifier, this);
			if (FormatCreated != null)
				FormatCreated(this, null);
		}

		/// <summary>
		/// Must stay above the format fields: static initializers run in text order, and the
		/// constructor used by Utf8PlainText adds to this map.
		/// </summary>
		private static NMap<string, NativeClipboardFormat> s_Formats = new NMap<string, NativeClipboardFormat>();
		private static object s_SyncRoot = new object();
		/// <summary>
		/// Cached copy of the s_Formats keys built by GetIdentifiers; FromIdentifier clears it
		/// whenever a new format is registered.
		/// </summary>
		private static string[] s_Identifiers = null;

		/// <summary>
		/// Created directly by the constructor during field initialization, before the static
		/// constructor body runs, and registered in s_Formats like any other format.
		/// </summary>
		internal static readonly NativeClipboardFormat Utf8PlainText = new NativeClipboardFormat("public.utf8-plain-text");
		internal static readonly NativeClipboardFormat Uri = null;
		internal static readonly NativeClipboardFormat Html = null;
		internal static readonly NativeClipboardFormat Csv = null;
		internal static readonly NativeClipboardFormat Color = null;
		internal static readonly NativeClipboardFormat OpenRaster = null;

		internal static readonly NativeClipboardFormat EnvironmentVariables = null;
		internal static readonly NativeClipboardFormat File = null;
		internal static readonly NativeClipboardFormat Directory = null;

		internal static readonly NativeClipboardFormat DbTable = null;
		internal static readonly NativeClipboardFormat DbRow = null;

		internal static readonly NativeClipboardFormat ByteArray = null;
		internal static readonly NativeClipboardFormat Utf16ExternalPlainText = new NativeClipboardFormat("public.utf16-external-plain-text");
		internal static readonly NativeClipboardFormat DateTimeValue = null;
		internal static readonly NativeClipboardFormat DateTimeOffsetValue = null;
		internal static readonly NativeClipboardFormat TimeSpanValue = null;

		internal static readonly NativeClipboardFormat Rtf;
		internal static readonly NativeClipboardFormat RtfPromptUser = null;

		internal static readonly NativeClipboardFormat VectorGraphicsMetafile = null;

		internal static readonly NativeClipboardFormat VectorGraphicsSvg = null;

		internal static readonly NativeClipboardFormat VectorGraphicsOther = null;
		internal static readonly NativeClipboardFormat VectorGraphicsEmf = null;

		internal static readonly NativeClipboardFormat VectorGraphicsWmf = null;

		internal static readonly NativeClipboardFormat VectorGraphicsEps = null;

		internal static readonly NativeClipboardFormat Jpeg;
		internal static readonly NativeClipboardFormat Tiff;
		internal static readonly NativeClipboardFormat RasterGraphicsBitmap = null;

		internal static readonly NativeClipboardFormat Png;

		internal static readonly NativeClipboardFormat NovText;
		internal static readonly NativeClipboardFormat NovRaster;
		internal static readonly NativeClipboardFormat NovRtf;

		/// <summary>
		/// Runs after all field initializers, so both plain-text formats already exist here. Each
		/// pair can be wired only once, because a second entry for the same format throws
		/// InvalidOperationException and the type initializer would fail.
		/// </summary>
		static NativeClipboardFormat()
		{
			Jpeg = FromIdentifier("public.jpeg");
			Png = FromIdentifier("public.png");
			Tiff = FromIdentifier("public.tiff");
			Rtf = FromIdentifier("public.rtf");
			NovText = FromIdentifier(NDataFormat.TextFormatString.Name);
			NovRaster = FromIdentifier(NDataFormat.RasterFormat.Name);
			NovRtf = FromIdentifier(NDataFormat.RTFFormat.Name);

			// Example: Utf8PlainText.ConvertFrom(NovText, b) finds TextToUtf8, because
			// AddConverters stores convert1To2 in format2's from-list under format1.
			AddConverters(NovText, Utf16ExternalPlainText, TextToUtf16External, Utf16ExternalToText);
			AddConverters(NovText, Utf8PlainText, TextToUtf8, Utf8ToText);

			AddConverters(NovRaster, Png, RasterToPng, PngToRaster);
			AddConverters(NovRaster, Jpeg, RasterToJpeg, JpegToRaster);

			// These two one-way calls register the same four entries that AddConverters(NovRaster,
			// Tiff, RasterToTiff, TiffToRaster) would.
			AddConverter(Tiff, NovRaster, TiffToRaster);
			AddConverter(NovRaster, Tiff, RasterToTiff);

			// RTF bytes pass unchanged in both directions between NovRtf and public.rtf.
			AddConverters(NovRtf, Rtf, Identity, Identity);
		}

		/// <summary>
		/// Gets the corresponding clipboard data format for the specified data format.
		/// </summary>
		/// <param name="format"></param>
		/// <returns></returns>
		internal static NativeClipboardFormat FromDataFormat(NDataFormat format)
		{
			// The data format's Name is the identifier, so a name with the Nevron prefix yields a
			// Nevron-kind format, which GetDataFormat maps back.
			return FromIdentifier(format.Name);
		}

		/// <summary>
		/// Gets the clipboard format, given its identifier. 
		/// </summary>
		/// <param name="identifier"></param>
		/// <returns></returns>
		internal static NativeClipboardFormat FromIdentifier(string identifier)
		{
			lock (s_SyncRoot)
			{
				NativeClipboardFormat format;
				// Lookup and creation happen under one lock, so concurrent requests for a new
				// identifier receive the same object.
				if (s_Formats.TryGet(identifier, out format))
				{
					return format;
				}

				// Cleared before creation because the new format adds a key that the cached array
				// lacks.
				s_Identifiers = null;
				return new NativeClipboardFormat(identifier);
			}
		}

		internal static string[] GetIdentifiers()
		{
			lock (s_SyncRoot)
			{
				// The array is rebuilt only after a registration; otherwise every caller gets the
				// same array instance, so a change one caller makes is seen by later callers.
				if (s_Identifiers == null)
				{
					s_Identifiers = new string[s_Formats.Count];
					s_Formats.Keys.CopyTo(s_Identifiers, 0);
				}

				return s_Identifiers;
			}
		}

		/// <summary>
		/// Converts data in the specified source format to this format.
		/// </summary>
		/// <param name="sourceFormat"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		public byte[] ConvertFrom(NativeClipboardFormat sourceFormat, byte[] data)
		{
			// A missing source or missing data gives null, the same result as having no converter.
			if (sourceFormat == null || data == null)
			{
				return null;
			}

			// The converter itself may also return null, as TiffToRaster does on any exception.
			FunctionResult<byte[], byte[]> order = m_ConvertersFrom.Find(sourceFormat);
			if (order == null)
			{
				return null;
			}

			return order(data);
		}

		/// <summary>
		/// Converts data in this format to the specified target format.
		/// </summary>
		/// <param name="targetFormat"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		public byte[] ConvertTo(NativeClipboardFormat targetFormat, byte[] data)
		{
			// Add rejects null keys, so a null target finds no entry and yields null; data reaches
			// the converter as given.
			FunctionResult<byte[], byte[]> order = m_ConvertersTo.Find(targetFormat);
			if (order == null)
			{
				return null;
			}

			return order(data);
		}

		/// <summary>
		/// Gets the clipboard formats, from which this format can be obtained.
		/// </summary>
		/// <returns></returns>
		public NList<NativeClipboardFormat> GetSourceFormats()
		{
			// Formats come in registration order, and for Nevron-kind formats this format itself
			// comes first, because the constructor adds it before any wiring.
			return m_ConvertersFrom.GetFormats();
		}

		/// <summary>
		/// Gets the clipboard formats, to which this format can be converted.
		/// </summary>
		/// <returns></returns>
		public NList<NativeClipboardFormat> GetTargetFormats()
		{
			return m_ConvertersTo.GetFormats();
		}

		/// <summary>
		/// Determines if obj is the same format as this one. 
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Equality is by identifier, but ClipboardFormatConverters.Find compares with ==,
			// which depends on FromIdentifier handing out one object per identifier.
			NativeClipboardFormat otherFormat = obj as NativeClipboardFormat;
			if (otherFormat == null)
			{
				return false;
			}

			return otherFormat.m_Identifier == m_Identifier;
		}

		public override int GetHashCode()
		{
			return m_Identifier.GetHashCode();
		}

		#region private stuff
		/// <summary>
		/// Adds data conversion functions from one clipboard format to another, and vice versa.
		/// </summary>
		/// <param name="format1"></param>
		/// <param name="format2"></param>
		/// <param name="convert1To2"></param>
		/// <param name="convert2To1"></param>
		private static void AddConverters(NativeClipboardFormat format1, NativeClipboardFormat format2, FunctionResult<byte[], byte[]> convert1To2,
			FunctionResult<byte[], byte[]> convert2To1)
		{
			// This makes four entries: format1 reaches format2 through convert1To2 and comes from
			// it through convert2To1, and format2 gets the mirror entries, so either side can
			// convert either way.
			format1.m_ConvertersTo.Add(format2, convert1To2);
			format1.m_ConvertersFrom.Add(format2, convert2To1);

			format2.m_ConvertersTo.Add(format1, convert2To1);
			format2.m_ConvertersFrom.Add(format1, convert1To2);
		}

		private static void AddConverter(NativeClipboardFormat sourceFormat, NativeClipboardFormat targetFormat,
			FunctionResult<byte[], byte[]> converter)
		{
			// One direction only: the source can convert to the target, but the target gets no
			// converter back.
			sourceFormat.m_ConvertersTo.Add(targetFormat, converter);
			targetFormat.m_ConvertersFrom.Add(sourceFormat, converter);
		}

		/// <summary>
		/// Returns the very array it was given, so callers receive the input rather than a copy.
		/// </summary>
		private static byte[] Identity(byte[] data)
		{
			return data;
		}

		private static byte[] TextToUtf8(byte[] data)
		{
			string text = CvAC.dvAC.GetString(data);
			return hvAC.YvAC.GetBytes(text);
		}

		private static byte[] Utf8ToText(byte[] data)
		{
			string text = hvAC.YvAC.GetString(data);
			return CvAC.dvAC.GetBytes(text);
		}

		private static byte[] TextToUtf16External(byte[] data)
		{
			CvAC encoding = CvAC.dvAC;

			string text = encoding.GetString(data);

			// The two extra bytes hold the prefix copied from encoding.bjl; for example, a byte
			// count of 10 gives a 12-byte result with the text in indices 2 to 11.
			int resultBytes = encoding.GetByteCount(text) + 2;
			byte[] result = new byte[resultBytes];

			// Write the byte order mark at the start and the encoded text after it.
			NArrayHelpers<byte>.Copy(encoding.bjl, result, 2);
			int bytesUsed = 0;
			encoding.GetBytes(text.ToCharArray(), ref bytesUsed, text.Length, result, 2);

			return result;
		}

		private static byte[] Utf16ExternalToText(byte[] data)
		{
			int preambleLength;
			GMAC preambleEncoding = SMAC.tMAC(data, out preambleLength);
			NEncoding encoding;
			if (preambleEncoding == default(GMAC))
			{
				// No byte order mark, use the default encoding.
				encoding = AUAC.bUAC;
			}
			else
			{
				encoding = SMAC.WMAC(preambleEncoding);
			}

			string text = encoding.GetString(data, preambleLength, data.Length - preambleLength);

			return CvAC.dvAC.GetBytes(text);
		}

		/// <summary>
		/// Any decode or encode exception is swallowed and null returned, so converting bad TIFF
		/// data yields null; the other image converters let exceptions propagate.
		/// </summary>
		private static byte[] TiffToRaster(byte[] data)
		{
			try
			{
				NRaster raster = rKKj.IlKj.SKKj(data);
				rflb encoder = new rflb();
				return encoder.Encode(raster);
			}
			catch (Exception)
			{
				return null;
			}
		}

		private static byte[] RasterToTiff(byte[] data)
		{
			// Only frame 0 of the NovRaster payload is used. It is read through CGlb, as in
			// RasterToPng and RasterToJpeg, but encoded with the Nov codec preference, whereas
			// those two request Native.
			NRaster raster = new CGlb(data).CreateFrameRaster(0);

			return NApplication.jMhb.EncodeRaster(raster, NImageFormat.Tiff, null, ENCodecPreference.Nov).Data;
		}

		private static byte[] RasterToPng(byte[] data)
		{
			NRaster raster = new CGlb(data).CreateFrameRaster(0);

			return rKKj.IlKj.EncodeRaster(raster, NImageFormat.Png, new NPngEncoderSettings(), ENCodecPreference.Native).Data;
		}

		private static byte[] PngToRaster(byte[] data)
		{
			// The PNG is read by MClb, then re-encoded with rflb, the same encoder TiffToRaster
			// and JpegToRaster use for NovRaster output.
			NRaster raster = new MClb(data).CreateFrameRaster(0);

			return new rflb().Encode(raster);
		}

		private static byte[] RasterToJpeg(byte[] data)
		{
			NRaster raster = new CGlb(data).CreateFrameRaster(0);

			return rKKj.IlKj.EncodeRaster(raster, NImageFormat.Jpeg, new NJpegEncoderSettings(), ENCodecPreference.Native).Data;
		}

		private static byte[] JpegToRaster(byte[] data)
		{
			NRaster raster = new pllb(data).CreateFrameRaster(0);

			return new rflb().Encode(raster);
		}
		#endregion

		/// <summary>
		/// Static event whose sender is the new format and whose args are null. Subscribing first
		/// triggers type initialization, so handlers never see the formats created during it.
		/// </summary>
		public static event EventHandler FormatCreated;
	}

	/// <summary>
	/// Holds a list of (format, converter) pairs with at most one converter per format; lookups
	/// scan the list linearly and compare formats by reference.
	/// </summary>
	internal class ClipboardFormatConverters
	{
		internal void Add(NativeClipboardFormat format, FunctionResult<byte[], byte[]> converter)
		{
			if (format == null) throw new ArgumentNullException("format");
			if (format == null) throw new ArgumentNullException("converter");
			// A duplicate format throws, so every registration in the static constructor must be
			// unique per list.
			if (Find(format) != null) throw new InvalidOperationException("Cannot add a converter for format because such already exists");
			m_Items.Add(new NKeyValuePair<NativeClipboardFormat, FunctionResult<byte[], byte[]>>(format, converter));
		}

		internal FunctionResult<byte[], byte[]> Find(NativeClipboardFormat format)
		{
			for (int i = 0; i < m_Items.Count; i++)
			{
				var item = m_Items.Items[i];
				if (item.Key == format)
				{
					return item.Value;
				}
			}

			return null;
		}

		internal NList<NativeClipboardFormat> GetFormats()
		{
			NList<NativeClipboardFormat> result = new NList<NativeClipboardFormat>(m_Items.Count);
			for (int i = 0; i < m_Items.Count; i++)
			{
				result.AddFast(m_Items[i].Key);
			}

			return result;
		}

		NList<NKeyValuePair<NativeClipboardFormat, FunctionResult<byte[], byte[]>>> m_Items = new NList<NKeyValuePair<NativeClipboardFormat, FunctionResult<byte[], byte[]>>>();

		internal int Count
		{
			get
			{
				return m_Items.Count;
			}
		}
	}
}
