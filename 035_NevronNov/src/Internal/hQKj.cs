namespace Nevron.Nov.Internal
{
	/// <summary>
	/// <see cref="NativeEventScope"/> under its short name.
	/// </summary>
	internal class hQKj : NativeEventScope
	{
		internal hQKj(btjj receiver, AppKit.NSEvent nativeEvent)
			: base(receiver, nativeEvent)
		{
		}
	}
}
