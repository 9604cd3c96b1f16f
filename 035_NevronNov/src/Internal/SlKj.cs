using System;
using Nevron.Nov.DataStructures;
using Nevron.Nov.UI;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// A <see cref="NativeClipboardFormat"/> under its short names.
	/// </summary>
	internal class SlKj
	{
		internal SlKj(NativeClipboardFormat format)
		{
			m_Format = format;
		}

		internal string xnKj
		{
			get
			{
				return m_Format.Identifier;
			}
		}

		internal NDataFormat SnKj()
		{
			return m_Format.GetDataFormat();
		}

		internal NList<SlKj> dMKj()
		{
			return Wrap(m_Format.GetSourceFormats());
		}

		internal NList<SlKj> EMKj()
		{
			return Wrap(m_Format.GetTargetFormats());
		}

		internal byte[] WlKj(SlKj sourceFormat, byte[] data)
		{
			return m_Format.ConvertFrom(sourceFormat == null ? null : sourceFormat.m_Format, data);
		}

		internal static SlKj SnKj(NDataFormat format)
		{
			return format == null ? null : new SlKj(NativeClipboardFormat.FromDataFormat(format));
		}

		internal static SlKj UnKj(string identifier)
		{
			return identifier == null ? null : new SlKj(NativeClipboardFormat.FromIdentifier(identifier));
		}

		internal static string[] WnKj()
		{
			return NativeClipboardFormat.GetIdentifiers();
		}

		internal static event EventHandler YnKj
		{
			add
			{
				NativeClipboardFormat.FormatCreated += value;
			}
			remove
			{
				NativeClipboardFormat.FormatCreated -= value;
			}
		}

		private static NList<SlKj> Wrap(NList<NativeClipboardFormat> formats)
		{
			NList<SlKj> result = new NList<SlKj>(formats.Count);
			for (int i = 0; i < formats.Count; i++)
			{
				result.Add(new SlKj(formats[i]));
			}

			return result;
		}

		private readonly NativeClipboardFormat m_Format;
	}
}
