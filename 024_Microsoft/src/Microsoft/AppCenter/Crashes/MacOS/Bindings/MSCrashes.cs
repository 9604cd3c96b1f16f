/*
 * Wraps the native MSCrashes and MSErrorReport classes as NSObject subclasses built from existing
 * native handles, and declares a handler over an array of reports.
 */
using System;
using Foundation;
using ObjCRuntime;

namespace Microsoft.AppCenter.Crashes.MacOS.Bindings
{
	[Register ("MSCrashes", true)]
	public class MSCrashes : NSObject
	{
		protected internal MSCrashes (IntPtr handle) : base (handle)
		{
		}
	}

	[Register ("MSErrorReport", true)]
	public class MSErrorReport : NSObject
	{
		protected internal MSErrorReport (IntPtr handle) : base (handle)
		{
		}
	}

	/// <summary>
	/// NullAllowed lets the reports array be null.
	/// </summary>
	public delegate bool MSUserConfirmationHandler ([NullAllowed] MSErrorReport [] reports);
}
