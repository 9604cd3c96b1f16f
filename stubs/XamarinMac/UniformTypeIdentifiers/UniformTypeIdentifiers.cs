// Stands in for Apple's UniformTypeIdentifiers framework (UTType) on this host: a type made from a file extension.
using System;
using Foundation;

namespace UniformTypeIdentifiers
{
	[Register ("UTType", true)]
	public class UTType : NSObject
	{
		UTType (string identifier, string preferredFilenameExtension)
		{
			Identifier = identifier;
			PreferredFilenameExtension = preferredFilenameExtension;
		}

		public string Identifier { get; }

		public string PreferredFilenameExtension { get; }

		public static UTType CreateFromExtension (string filenameExtension) =>
			string.IsNullOrEmpty (filenameExtension) ? null : new UTType ("public." + filenameExtension.ToLowerInvariant (), filenameExtension);

		public static UTType CreateFromIdentifier (string identifier) => string.IsNullOrEmpty (identifier) ? null : new UTType (identifier, null);

		public override string Description => Identifier;
	}
}
