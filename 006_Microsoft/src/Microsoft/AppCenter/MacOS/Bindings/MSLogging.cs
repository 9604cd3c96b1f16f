/*
 * Declares native log levels and the delegate types through which a handler receives log messages
 * and their details.
 */
using System;
using Foundation;
using ObjCRuntime;

namespace Microsoft.AppCenter.MacOS.Bindings
{
	[Native]
	public enum MSLogLevel : ulong
	{
		Verbose = 2,
		/// <summary>
		/// Levels after Verbose count up by one, so Debug is 3 and Assert is 7.
		/// </summary>
		Debug,
		Info,
		Warning,
		Error,
		Assert,
		None = 99
	}

	public delegate void MSLogHandler (MSLogMessageProvider arg0, MSLogLevel arg1, nint arg2, nint arg3, uint arg4);

	public delegate string MSLogMessageProvider ();
}
