// Stands in for Apple's AppKit framework (NSApplication, its delegate and the launch the main nib drives) on this host.
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Foundation;
using Intents;

namespace AppKit
{
	public enum NSApplicationTerminateReply : ulong
	{
		Cancel,
		Now,
		Later,
	}

	public enum NSRunResponse : long
	{
		Stopped = -1000,
		Aborted = -1001,
		Continues = -1002,
	}

	public enum NSModalResponse : long
	{
		OK = 1,
		Cancel = 0,
		Stop = -1000,
		Abort = -1001,
		Continue = -1002,
	}

	public enum NSPanelButtonType : long
	{
		Cancel = 0,
		Ok = 1,
	}

	public enum NSAlertButtonReturn : long
	{
		First = 1000,
		Second = 1001,
		Third = 1002,
	}

	class NSModalSession
	{
		internal nint Id;
		internal NSWindow Window;
		internal bool Stopped;
		internal nint Code;
	}

	[Register ("NSApplicationDelegate", false)]
	[Model]
	[Protocol]
	public class NSApplicationDelegate : NSObject
	{
		public virtual void WillFinishLaunching (NSNotification notification)
		{
		}

		public virtual void DidFinishLaunching (NSNotification notification)
		{
		}

		public virtual void WillTerminate (NSNotification notification)
		{
		}

		public virtual NSApplicationTerminateReply ApplicationShouldTerminate (NSApplication sender) => NSApplicationTerminateReply.Now;
		public virtual bool ApplicationShouldTerminateAfterLastWindowClosed (NSApplication sender) => false;
		public virtual bool OpenFile (NSApplication sender, string filename) => false;

		public virtual NSObject GetHandler (NSApplication application, INIntent intent) => null;
	}

	[Register ("NSApplication", true)]
	public class NSApplication : NSResponder
	{
		readonly Stack<NSModalSession> modalSessions = new Stack<NSModalSession> ();
		nint nextSession;
		bool terminated;

		public static bool CheckForIllegalCrossThreadCalls { get; set; }

		public static NSApplication SharedApplication { get; private set; }

		public static void Init ()
		{
			SharedApplication ??= new NSApplication ();
		}

		public NSApplicationDelegate Delegate { get; set; }

		public NSMenu MainMenu { get; set; }

		public NSMenu WindowsMenu { get; set; }

		public NSImage ApplicationIconImage { get; set; }

		public NSAppearance Appearance { get; set; }

		public NSEvent CurrentEvent { get; internal set; }

		public NSWindow [] Windows => NSWindow.AllWindows.ToArray ();

		public NSWindow MainWindow => NSWindow.AllWindows.LastOrDefault (w => w.IsMainWindow) ?? NSWindow.AllWindows.LastOrDefault (w => w.IsVisible);

		public NSWindow KeyWindow => NSWindow.AllWindows.LastOrDefault (w => w.IsKeyWindow) ?? MainWindow;

		public NSWindow ModalWindow => modalSessions.Count > 0 ? modalSessions.Peek ().Window : null;

		public NSWindow WindowWithWindowNumber (nint windowNum) => NSWindow.AllWindows.FirstOrDefault (w => w.WindowNumber == windowNum);


		// What the main nib and AppKit do at launch: the delegate registered as "AppDelegate" is made
		// and woken, launching is announced to it, the shared document controller opens each path
		// on the command line or an untitled document (a file that fails to open has its error presented),
		// and the main loop runs until Terminate. Each Main starts a new run, not yet terminated.
		public static void Main (string [] args)
		{
			Init ();
			var app = SharedApplication;
			app.terminated = false;
			commands.Clear ();
			MainLoop.Launch (true);
			// The user's lines are read from the start: a dialog shown while launching (a file's password) takes them.
			ReadCommands (Console.In);
			var delegateType = Nib.Registered ("AppDelegate");
			if (delegateType != null)
				app.Delegate = (NSApplicationDelegate) Activator.CreateInstance (delegateType);
			var controller = NSDocumentController.SharedDocumentController;
			Nib.NewRun (controller);
			if (app.Delegate != null) {
				Nib.Connect (app.Delegate, "MainMenu");
				Nib.Load (app.Delegate, null);
			}
			// The shared document controller lives as long as the process: its nib is loaded once.
			if (!controllerLoaded) {
				controllerLoaded = true;
				Nib.Load (controller, null);
			}

			app.Delegate?.WillFinishLaunching (new NSNotification ("NSApplicationWillFinishLaunchingNotification", app, null));
			var paths = (args ?? new string [0]).Where (a => !a.StartsWith ("-", StringComparison.Ordinal)).ToArray ();
			foreach (var path in paths)
				if (controller.OpenDocument (NSUrl.FromFilename (path), true, out NSError error) == null)
					controller.PresentError (error);
			app.Delegate?.DidFinishLaunching (new NSNotification ("NSApplicationDidFinishLaunchingNotification", app, null));
			if (paths.Length == 0 && controller.Documents.Length == 0)
				controller.OpenUntitledDocument (true, out NSError _);

			MainLoop.Run (() => Poll () || app.terminated);
			MainLoop.Launch (false);
		}

		// The user's clicks come as lines on standard input: "<OwnerClass>.<outlet>" clicks that control, "quit" terminates.
		static readonly ConcurrentQueue<string> commands = new ConcurrentQueue<string> ();

		static volatile bool inputEnded;

		static bool controllerLoaded;

		// Each line typed wakes the run loop, as an event does, so a loop waiting in NSRunLoop.RunUntil runs it too.
		static void ReadCommands (TextReader input)
		{
			inputEnded = false;
			var reader = new Thread (() => {
				string line;
				while ((line = input.ReadLine ()) != null) {
					commands.Enqueue (line.Trim ());
					MainLoop.Queue (() => Poll ());
				}
				inputEnded = true;
			}) { IsBackground = true, Name = "standard input" };
			reader.Start ();
		}

		// The next line on standard input, what the user types into a panel; null once input has ended.
		internal static string NextLine ()
		{
			string line;
			while (!commands.TryDequeue (out line)) {
				if (inputEnded && commands.IsEmpty)
					return null;
				Thread.Sleep (10);
			}
			return line;
		}

		// Runs the commands that came in, on the main loop; answers false, so a loop goes on. Lines wait while the
		// innermost modal session ends, stopped or its window closed (for the loop outside it), and after termination.
		static bool Poll ()
		{
			while (!SharedApplication.Ending && commands.TryDequeue (out var command)) {
				if (command.Length == 0)
					continue;
				if (command == "quit")
					SharedApplication.Terminate (null);
				else if (!Nib.Fire (command))
					Console.Error.WriteLine ("No control " + command);
			}
			return false;
		}

		bool Ending => terminated || modalSessions.Count > 0 && (modalSessions.Peek ().Stopped || modalSessions.Peek ().Window?.IsVisible == false);

		public void Run () => MainLoop.Run (() => Poll () || terminated);

		// As AppKit terminates: each document is asked whether it may close, an edited one through its own save
		// prompt, and is closed once it is no longer edited (it is given no delegate: the native message it would
		// answer one with cannot be sent here); a document left open cancels the termination. Then the delegate
		// is asked, and the open modal sessions end, aborted; their windows close, so that a loop waiting for its
		// window to close ends too.
		[Export ("terminate:")]
		public void Terminate (NSObject sender)
		{
			var controller = NSDocumentController.SharedDocumentController;
			foreach (var document in controller.Documents) {
				document.CanCloseDocument (null, null, 0);
				if (controller.Documents.Contains (document) && !document.IsDocumentEdited)
					document.Close ();
				if (controller.Documents.Contains (document))
					return;
			}
			var reply = Delegate?.ApplicationShouldTerminate (this) ?? NSApplicationTerminateReply.Now;
			if (reply != NSApplicationTerminateReply.Now)
				return;
			Delegate?.WillTerminate (new NSNotification ("NSApplicationWillTerminateNotification", this, null));
			terminated = true;
			foreach (var session in modalSessions.ToArray ())
				session.Window?.Close ();
			foreach (var session in modalSessions) {
				session.Code = (nint) (long) NSRunResponse.Aborted;
				session.Stopped = true;
			}
		}

		public void ActivateIgnoringOtherApps (bool flag)
		{
		}

		public void PostEvent (NSEvent theEvent, bool atStart) => BeginInvokeOnMainThread (() => KeyWindow?.SendEvent (theEvent));

		// A modal window runs its own loop of the main queue until StopModal ends it.
		public nint RunModalForWindow (NSWindow theWindow)
		{
			var id = BeginModalSession (theWindow);
			var session = modalSessions.Peek ();
			MainLoop.Run (() => Poll () || session.Stopped);
			EndModalSession (id);
			return session.Code;
		}

		public nint BeginModalSession (NSWindow theWindow)
		{
			var session = new NSModalSession { Id = ++nextSession, Window = theWindow, Code = (nint) (long) NSModalResponse.Continue };
			theWindow?.MakeKeyAndOrderFront (this);
			modalSessions.Push (session);
			return session.Id;
		}

		public nint RunModalSession (nint session)
		{
			Poll ();
			MainLoop.RunOnce ();
			var running = modalSessions.FirstOrDefault (s => s.Id == session);
			return running == null || running.Stopped ? running?.Code ?? (nint) (long) NSRunResponse.Aborted : (nint) (long) NSModalResponse.Continue;
		}

		public void EndModalSession (nint session)
		{
			if (modalSessions.Count > 0 && modalSessions.Peek ().Id == session)
				modalSessions.Pop ();
		}

		public void StopModal () => StopModalWithCode ((nint) (long) NSRunResponse.Stopped);

		// The session stops with the code, and the run loop wakes for its loop to see it.
		public void StopModalWithCode (nint returnCode)
		{
			if (modalSessions.Count == 0)
				return;
			var session = modalSessions.Peek ();
			session.Code = returnCode;
			session.Stopped = true;
			MainLoop.Queue (() => { });
		}

		public void AbortModal () => StopModalWithCode ((nint) (long) NSRunResponse.Aborted);

		public void BeginSheet (NSWindow sheet, NSWindow docWindow)
		{
			docWindow?.AttachSheet (sheet);
			sheet?.MakeKeyAndOrderFront (this);
		}

		public void EndSheet (NSWindow sheet) => EndSheet (sheet, 0);

		public void EndSheet (NSWindow sheet, nint returnCode) => sheet?.SheetParent?.EndSheet (sheet, returnCode);
	}

	[Register ("NSAppearance", true)]
	public class NSAppearance : NSObject
	{
		NSAppearance (string name)
		{
			Name = name;
		}

		public string Name { get; }

		public static NSAppearance GetAppearance (NSString name) => new NSAppearance (name);

		public static NSString NameAqua { get; } = new NSString ("NSAppearanceNameAqua");
		public static NSString NameDarkAqua { get; } = new NSString ("NSAppearanceNameDarkAqua");

		public static NSAppearance CurrentAppearance { get; set; } = new NSAppearance ("NSAppearanceNameAqua");
	}
}
