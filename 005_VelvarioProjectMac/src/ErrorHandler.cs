/*
 * Shows errors and messages to the user as modal NSAlert dialogs. ShowError builds a report from
 * the class name, method name, exception message and stack trace. After the dialog closes it
 * writes the trace to standard error and passes the exception to Tracking.
 */
using System;
using AppKit;
using ValdeTra.src.support.Tracking;


namespace Velvario.ProjectMac
{
	public class ErrorHandler
	{
		public static bool HPPMode = false; // High performance

		public static string appPath = "";
		public static string version = "";
		public static string product = "";

		internal static string OSversion = Environment.OSVersion.ToString();
		internal static string NETversion = Environment.Version.ToString();
		internal static System.Globalization.DateTimeFormatInfo dtfi = new System.Globalization.CultureInfo("en-us").DateTimeFormat;

		private ErrorHandler()
		{

		}

		public static void ShowError(string mClass, string mMethod, Exception e)
		{
			string report;

			report = "Class: " + mClass + " Method: " + mMethod + "\n";
			report = report + e.Message;
			report = report + "\n\nStack trace:\n";
			report = report + e.StackTrace;

			NSAlert alert = NSAlert.WithMessage("An error has occurred and the application will close - " + e.Message, "ok", null, null,
												"Please help us improve your experience, by contacting us at contact@vendor.example, explaining what where you doing when the error occurred. Also we will need a screenshot of this dialog (Cmd-Shift-3 to create a screenshot file on desktop):\r\n\r\nError Details:\r\n" + report);

			// A zero-height 800-point-wide accessory view widens the alert so the long report has
			// room.
			alert.AccessoryView = new NSView(new CoreGraphics.CGRect(0, 0, 800, 0));

			// RunModal blocks until the user dismisses the dialog, so logging and tracking happen
			// only after that.
			alert.RunModal();

			Console.Error.Write(e.StackTrace);
			Tracking.TrackError(e);
		}

		public static void ShowMessage(string message, NSAlertStyle alertStyle = NSAlertStyle.Informational)
		{
			// A null or empty message shows no dialog.
			if (string.IsNullOrEmpty(message)) return;
			var alert = new NSAlert() { AlertStyle = alertStyle, MessageText = message };

			alert.RunModal();
		}
	}
}
