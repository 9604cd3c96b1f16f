/*
 * Wraps native clipboard formats one to one: instance members forward to the wrapped format, and
 * the static factories wrap whatever format the native side returns for a data format or
 * identifier. Lists of source or target formats are rewrapped element by element, so every call
 * gives new handle objects. The class does not override Equals, so two handles on the same native
 * format compare unequal.
 */
using System;
using Nevron.Nov.DataStructures;
using Nevron.Nov.UI;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// A handle on a <see cref="NativeClipboardFormat"/>; each member hands on to it.
	/// </summary>
	internal class ClipboardFormatHandle
	{
		internal ClipboardFormatHandle(NativeClipboardFormat format)
		{
			m_Format = format;
		}

		internal string Identifier
		{
			get
			{
				return m_Format.Identifier;
			}
		}

		internal NDataFormat GetDataFormat()
		{
			return m_Format.GetDataFormat();
		}

		internal NList<ClipboardFormatHandle> GetSourceFormats()
		{
			return Wrap(m_Format.GetSourceFormats());
		}

		internal NList<ClipboardFormatHandle> GetTargetFormats()
		{
			return Wrap(m_Format.GetTargetFormats());
		}

		internal byte[] ConvertFrom(ClipboardFormatHandle sourceFormat, byte[] data)
		{
			// A null source handle passes null on to the native ConvertFrom rather than failing
			// here.
			return m_Format.ConvertFrom(sourceFormat == null ? null : sourceFormat.m_Format, data);
		}

		internal static ClipboardFormatHandle FromDataFormat(NDataFormat format)
		{
			// A null format gives null without calling the native factory.
			return format == null ? null : new ClipboardFormatHandle(NativeClipboardFormat.FromDataFormat(format));
		}

		internal static ClipboardFormatHandle FromIdentifier(string identifier)
		{
			// A null identifier gives null without calling the native factory.
			return identifier == null ? null : new ClipboardFormatHandle(NativeClipboardFormat.FromIdentifier(identifier));
		}

		internal static string[] GetIdentifiers()
		{
			return NativeClipboardFormat.GetIdentifiers();
		}

		internal static event EventHandler FormatCreated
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

		private static NList<ClipboardFormatHandle> Wrap(NList<NativeClipboardFormat> formats)
		{
			// The list is sized to the source count up front, and an empty source gives an empty
			// list.
			NList<ClipboardFormatHandle> result = new NList<ClipboardFormatHandle>(formats.Count);
			for (int i = 0; i < formats.Count; i++)
			{
				result.Add(new ClipboardFormatHandle(formats[i]));
			}

			return result;
		}

		private readonly NativeClipboardFormat m_Format;
	}
}
