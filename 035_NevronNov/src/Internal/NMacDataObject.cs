/*
 * Exposes a NOV NDataObject to the AppKit pasteboard as an NSPasteboardWriting object. The
 * pasteboard first asks for writable types. These are collected once from the data object's
 * formats, mapped to distinct native identifiers and cached. Data is then requested per type: the
 * native format is resolved from its identifier, and its convertible formats are tried in order.
 * The first one whose data is present, serializes and converts supplies the returned NSData.
 * Conformance to pasteboard reading and NSCoding is also reported.
 */
using System;
using System.Linq;
using Foundation;
using AppKit;
using Nevron.Nov.DataStructures;
using Nevron.Nov.Graphics;
using Nevron.Nov.UI;

namespace Nevron.Nov.Internal
{
	internal class NMacDataObject : NSPasteboardWriting
	{
		#region Constructors
		internal NMacDataObject(NDataObject dataObject)
		{
			m_DataObject = dataObject;
		}
		#endregion

		#region NSObject Overrides

		public override bool ConformsToProtocol(ObjCRuntime.NativeHandle protocol)
		{
			// With this static flag set to true, every protocol would be reported as conformed.
			if (s_ForceSupportAllProtocols)
				return true;

			if (protocol == s_ObjReadingAdoptedProtocol.ProtocolHandle)
				return true;

			if (protocol == s_ObjWritingAdoptedProtocol.ProtocolHandle)
				return true;

			if (protocol == s_ObjCodingAdoptedProtocol.ProtocolHandle)
				return true;

			return base.ConformsToProtocol(protocol);
		}

		[Export("writableTypesForPasteboard:")]
		public override string[] GetWritableTypesForPasteboard(NSPasteboard sender)
		{
			// The list is built once per instance, so formats added to the data object later are
			// not reported.
			if (m_CachedTypes == null)
			{
				// GetPasteboardPropertyListForType does all the hard work, so we only handle the
				// return of the correct types.

				NList<string> types = new NList<string>();

                NUniqueSet<NNativeDataFormat> registeredNativeFormats = new NUniqueSet<NNativeDataFormat>();

				NDataFormat[] dataObjectFormats = m_DataObject.GetFormats();
				foreach (NDataFormat format in dataObjectFormats)
				{
					NList<NNativeDataFormat> nativeFormats = NNativeDataFormat.GetNativeDataFormats(format).EnumerateNativeFormats();

					for (int i = 0; i < nativeFormats.Count; i++)
					{
                        NNativeDataFormat dotNetDataFormat = nativeFormats[i];
						if (dotNetDataFormat == null)
							continue;
	                    
						// A native format reached from several NOV formats is listed once, in the
						// order it was first seen.
						if (!registeredNativeFormats.Contains(dotNetDataFormat))
						{
							registeredNativeFormats.Add(dotNetDataFormat);
							types.Add(dotNetDataFormat.NativeIdentifier);
						}
					}
				}

				m_CachedTypes = types.ToArray();
			}


			return m_CachedTypes;
		}
		
		[Export("writableTypesForType:pasteboard:")]
		public override NSPasteboardWritingOptions GetWritingOptionsForType(string type, NSPasteboard pasteboard)
		{
			// Every type is promised, so its data is produced only when
			// GetPasteboardPropertyListForType is called for it.
			return NSPasteboardWritingOptions.WritingPromised;
		}
		

		[Export("pasteboardPropertyListForType:")]
		public override NSObject GetPasteboardPropertyListForType(string type)
		{
            NNativeDataFormat nativeFormat = NNativeDataFormat.FromNativeIdentifier(type);
            // An identifier with no known native format yields null.
            if (nativeFormat == null)
                return null;

			byte[] bytes = null;

			// Candidates are tried in enumeration order, and the first one that yields converted
			// bytes wins.
			NList<NNativeDataFormat> nativeFormats = nativeFormat.EnumerateConvertibleFormats();
			for (int i = 0; i < nativeFormats.Count; i++)
			{
                NNativeDataFormat format = nativeFormats[i];
				NDataFormat dataFormat = format.GetNDataFormat();
                if (dataFormat == null)
                    continue;

				if (!m_DataObject.ContainsData(dataFormat))
					continue;

				object data = m_DataObject.GetData(dataFormat);
                if(data == null)
                    continue;

				// If the data can't be serialized in this format, the next candidate is tried.
				if (!dataFormat.TrySerialize(data, out bytes))
					continue;

				// convert the data to the native type
				bytes = nativeFormat.ConvertFrom(format, bytes);
				if (bytes != null)
					break;
			}

			// Null is returned when no candidate produced bytes.
			if (bytes == null)
				return null;

			return NSData.FromArray(bytes);
		}

		#endregion

		#region Fields
		/// <summary>
		/// These attributes are used only for their protocol handles in ConformsToProtocol.
		/// </summary>
		static ObjCRuntime.AdoptsAttribute s_ObjWritingAdoptedProtocol = new ObjCRuntime.AdoptsAttribute("NSPasteboardWriting");
		static ObjCRuntime.AdoptsAttribute s_ObjReadingAdoptedProtocol = new ObjCRuntime.AdoptsAttribute("NSPasteboardReading");
		static ObjCRuntime.AdoptsAttribute s_ObjCodingAdoptedProtocol = new ObjCRuntime.AdoptsAttribute("NSCoding");

		static bool s_ForceSupportAllProtocols = false;

		readonly NDataObject m_DataObject;
		string[] m_CachedTypes;

		#endregion
	}
}
