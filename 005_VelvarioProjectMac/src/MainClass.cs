/*
 * Program entry point. It initializes AppKit, installs the Nevron UI toolkit with its text module
 * and theme, and then runs the application loop. An exception that escapes startup or the loop is
 * recorded and reported through ShowErrorDialogAndSave. The class also provides two error dialogs
 * that other code calls.
 */
using System;
using AppKit;
using Nevron.Nov.UI;
using Nevron.Nov;
using Nevron.Nov.Text;
using Nevron.Nov.Layout;
using Nevron.Nov.Dom;
using Nevron.Nov.Mac;
using ValdeTra.src.support.Tracking;
using CoreFoundation;
using Foundation;
using CoreGraphics;

namespace Velvario.ProjectMac
{
	public class MainClass
	{
		/// <summary>
		/// NSApplication.Main blocks until the app quits, so exceptions thrown from the run loop
		/// also land in this catch.
		/// </summary>
		static void Main(string[] args)
		{
			try
			{
				NSApplication.Init();
                InitNevron();

                NSApplication.Main(args);
            }
			catch ( Exception e)
			{
				AppDelegate.UntrackedExceptions.Add(e);
				ShowErrorDialogAndSave(e);
			}
		}

        /// <summary>
        /// The license is set before Install. A failed Install is only recorded and does not stop
        /// startup, and the theme is applied either way.
        /// </summary>
        private static void InitNevron()
        {
            NLicenseManager.Instance.SetLicense(new NLicense("YOUR_NEVRON_LICENSE_KEY"));

            NModule[] modules =
            {
                NTextModule.Instance
            };

            try
            {
                NNovApplicationInstaller.Install<MyNSWindow>(modules);
            }
            catch (Exception e)
            {
                AppDelegate.UntrackedExceptions.Add(e);
            }

            // Apply the El Capitan theme as default theme
            NApplication.ApplyTheme(new NMacElCapitanTheme());
        }

        /// <summary>
        /// The error is tracked at once on the calling thread. The alert is queued asynchronously
        /// on the main queue, so any thread can call this without blocking. The 800-wide,
        /// zero-height accessory view widens the alert to fit long stack traces.
        /// </summary>
        public static void ShowErrorAtDrawing(Exception ex)
		{
		    Tracking.TrackError(ex);

            DispatchQueue.MainQueue.DispatchAsync(() =>
            {
                var message = ex.Message + "\n" + ex.StackTrace;
                var alert = new NSAlert
                {
                    MessageText = message,
                    AlertStyle = NSAlertStyle.Warning,
                    AccessoryView = new NSView(new CGRect(0, 0, 800, 0))
				};
                alert.RunModal();
			});
		}

		/// <summary>
		/// In HPP mode a Save/Exit alert runs synchronously on the main thread. In other modes a
		/// single OK alert runs on the calling thread.
		/// </summary>
		public static void ShowErrorDialogAndSave(Exception ex)
		{
			if (AppDelegate.HPPMode)
			{
				NSApplication.SharedApplication.InvokeOnMainThread(() => {
					try
					{
						var bodyAlert = new NSAlert()
						{
							AlertStyle = NSAlertStyle.Critical
						};
						bodyAlert.MessageText = "An error has occurred and the application will close - " + (ex == null ? "" : ex.Message + System.Environment.NewLine + "Your changes will be lost if you don’t save them.");
						bodyAlert.InformativeText = "Please help us improve your experience, by contacting us at support@vendor-site.example, explaining what where you doing when the error occurred. Also we will need a screenshot of this dialog (Cmd-Shift-3 to create a screenshot file on desktop):\r\n\r\nError Details:\r\n" + (ex == null ? "" : ex.StackTrace);
						bodyAlert.AccessoryView = new NSView(new CGRect(0, 0, 800, 0));
						bodyAlert.AddButton("Save project");
						bodyAlert.AddButton("Exit");
						int ans = (int)bodyAlert.RunModal();
						// Buttons are numbered in the order they were added, so First is "Save
						// project". The current document is saved, or the first open document when
						// there is no current one.
						if(ans == (int)NSAlertButtonReturn.First)
						{
							MyDocument current = MyDocument.CurrentDocument;
							if(current == null && NSDocumentController.SharedDocumentController.Documents.Length > 0)
							{
								current = (MyDocument)NSDocumentController.SharedDocumentController.Documents[0];
							}
							current.SaveAs("MPP", "Save As", false);
						}
					}
					catch(Exception eex)
					{
						var a = NSAlert.WithMessage("An error has occurred and the application will close - " + eex.Message, "ok", null, null, "Please help us improve your experience, by contacting us at support@vendor-site.example, explaining what where you doing when the error occurred. Also we will need a screenshot of this dialog (Cmd-Shift-3 to create a screenshot file on desktop):\r\n\r\nError Details:\r\n" + eex.StackTrace);
						a.AccessoryView = new NSView(new CGRect(0, 0, 800, 0));
						a.RunModal();
					}
					
				});
			}
			else
			{
				var a = NSAlert.WithMessage("An error has occurred and the application will close - " + ex.Message, "ok", null, null, "Please help us improve your experience, by contacting us at support@vendor-site.example, explaining what where you doing when the error occurred. Also we will need a screenshot of this dialog (Cmd-Shift-3 to create a screenshot file on desktop):\r\n\r\nError Details:\r\n" + ex.StackTrace);
				a.AccessoryView = new NSView(new CGRect(0, 0, 800, 0));
				a.RunModal();
			}
		}
	}
}
