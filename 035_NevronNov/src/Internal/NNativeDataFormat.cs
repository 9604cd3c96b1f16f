using Nevron.Nov.DataStructures;
using Nevron.Nov.UI;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// A pasteboard type as the Mac data object sees it, over <see cref="NativeClipboardFormat"/>.
	/// </summary>
	internal class NNativeDataFormat
	{
		private NNativeDataFormat(NativeClipboardFormat format)
		{
			m_Format = format;
		}

		internal string NativeIdentifier
		{
			get
			{
				return m_Format.Identifier;
			}
		}

		internal static NNativeDataFormat GetNativeDataFormats(NDataFormat format)
		{
			return new NNativeDataFormat(NativeClipboardFormat.FromDataFormat(format));
		}

		internal static NNativeDataFormat FromNativeIdentifier(string identifier)
		{
			return identifier == null ? null : new NNativeDataFormat(NativeClipboardFormat.FromIdentifier(identifier));
		}

		/// <summary>
		/// The pasteboard types this format can be written as.
		/// </summary>
		internal NList<NNativeDataFormat> EnumerateNativeFormats()
		{
			return Wrap(m_Format.GetTargetFormats());
		}

		/// <summary>
		/// The formats whose data can be converted to this one.
		/// </summary>
		internal NList<NNativeDataFormat> EnumerateConvertibleFormats()
		{
			return Wrap(m_Format.GetSourceFormats());
		}

		internal NDataFormat GetNDataFormat()
		{
			return m_Format.GetDataFormat();
		}

		internal byte[] ConvertFrom(NNativeDataFormat sourceFormat, byte[] data)
		{
			return m_Format.ConvertFrom(sourceFormat.m_Format, data);
		}

		public override bool Equals(object obj)
		{
			NNativeDataFormat other = obj as NNativeDataFormat;
			return other != null && other.m_Format.Equals(m_Format);
		}

		public override int GetHashCode()
		{
			return m_Format.GetHashCode();
		}

		private static NList<NNativeDataFormat> Wrap(NList<NativeClipboardFormat> formats)
		{
			NList<NNativeDataFormat> result = new NList<NNativeDataFormat>(formats.Count);
			for (int i = 0; i < formats.Count; i++)
			{
				result.Add(new NNativeDataFormat(formats[i]));
			}

			return result;
		}

		private readonly NativeClipboardFormat m_Format;
	}
}
