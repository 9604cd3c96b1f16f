namespace Nevron.Nov.Internal
{
	/// <summary>
	/// The kind of a clipboard format: one of the toolkit's own or a native pasteboard type.
	/// </summary>
	internal enum ClipboardFormatKind
	{
		Native,
		Nevron,
	}
}
