// Stands in for Apple's AppKit framework (NSDocumentController, NSDocument) on this host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public delegate void NSDocumentControllerOpenPanelResultHandler (nint result);

	public enum NSDocumentChangeType : ulong
	{
		Done,
		Undone,
		Cleared,
		ReadOtherContents,
		Autosaved,
		Redone,
		Discardable = 256,
	}

	[Register ("NSDocumentController", true)]
	public class NSDocumentController : NSObject
	{
		static NSDocumentController shared;
		readonly List<NSDocument> documents = new List<NSDocument> ();

		public NSDocumentController ()
		{
			shared ??= this;
		}

		protected NSDocumentController (NativeHandle handle) : base (handle)
		{
			shared ??= this;
		}

		public NSDocumentController (NSCoder coder)
		{
			shared ??= this;
		}

		// The first controller made is the shared one; the main nib makes the application's own
		// subclass when it has one.
		public static NSDocumentController SharedDocumentController {
			get {
				if (shared == null) {
					var type = RegisteredSubclasses (typeof (NSDocumentController)).FirstOrDefault () ?? typeof (NSDocumentController);
					Activator.CreateInstance (type);
				}
				return shared;
			}
		}

		internal static IEnumerable<Type> RegisteredSubclasses (Type baseType) =>
			AppDomain.CurrentDomain.GetAssemblies ()
				.Where (a => !a.IsDynamic && a != typeof (NSObject).Assembly)
				.SelectMany (a => { try { return a.GetTypes (); } catch (ReflectionTypeLoadException e) { return e.Types.Where (t => t != null); } })
				.Where (t => baseType.IsAssignableFrom (t) && !t.IsAbstract && t.GetCustomAttribute<RegisterAttribute> (false) != null);

		public NSDocument [] Documents => documents.ToArray ();

		public NSDocument CurrentDocument => documents.LastOrDefault (d => d.WindowControllers.Any (c => c.IsWindowLoaded && c.Window.IsMainWindow)) ?? documents.LastOrDefault ();

		public string DefaultType => "mpp";

		public virtual Type DocumentClassForType (string typeName) => RegisteredSubclasses (typeof (NSDocument)).FirstOrDefault ();

		public NSDocument DocumentForWindow (NSWindow window) => documents.FirstOrDefault (d => d.WindowControllers.Any (c => c.Window == window));

		public NSDocument DocumentForUrl (NSUrl url) => documents.FirstOrDefault (d => d.FileUrl != null && d.FileUrl.AbsoluteString == url?.AbsoluteString);

		public virtual void AddDocument (NSDocument document)
		{
			if (!documents.Contains (document))
				documents.Add (document);
		}

		public virtual void RemoveDocument (NSDocument document) => documents.Remove (document);

		public virtual NSObject MakeUntitledDocument (string typeName, out NSError error)
		{
			error = null;
			var document = Activator.CreateInstance (DocumentClassForType (typeName ?? DefaultType)) as NSDocument;
			if (document != null)
				document.FileType = typeName ?? DefaultType;
			return document;
		}

		// A document opened from a file is made by its class's plain constructor and then reads the file, as
		// initWithContentsOfURL:ofType:error: does; it is no untitled document first.
		public virtual NSObject MakeDocument (NSUrl url, string typeName, out NSError outError)
		{
			outError = null;
			var type = DocumentClassForType (typeName);
			if (type == null)
				return null;
			var document = (NSDocument) Activator.CreateInstance (type);
			if (!document.ReadFromUrl (url, typeName, out outError))
				return null;
			document.FileUrl = url;
			document.FileType = typeName;
			return document;
		}

		// The document types the application's Info.plist declares, by file extension.
		internal static readonly Dictionary<string, string> documentTypes = new Dictionary<string, string> {
			{ "mpp", "mpp" },
			{ "xml", "public.xml" },
			{ "xlsx", "cloud.excel" },
			{ "xls", "cloud.excel" },
			{ "csv", "cloud.excel" },
		};

		// A file that is not there has no type: the error tells so.
		public virtual string TypeForUrl (NSUrl url, out NSError outError)
		{
			outError = null;
			if (!File.Exists (url.Path)) {
				outError = new NSError (new NSString ("NSCocoaErrorDomain"), 260, NSDictionary.FromObjectsAndKeys (
					new NSObject [] { new NSString ("The file \"" + Path.GetFileName (url.Path) + "\" couldn't be opened because there is no such file.") },
					new NSObject [] { new NSString ("NSLocalizedDescription") }));
				return null;
			}
			var extension = Path.GetExtension (url.Path).TrimStart ('.').ToLowerInvariant ();
			return documentTypes.TryGetValue (extension, out var typeName) ? typeName : extension;
		}

		public NSObject OpenUntitledDocument (bool displayDocument, out NSError outError)
		{
			var document = MakeUntitledDocument (DefaultType, out outError) as NSDocument;
			if (document == null)
				return null;
			AddDocument (document);
			if (displayDocument) {
				document.MakeWindowControllers ();
				document.ShowWindows ();
			}
			return document;
		}

		public NSObject OpenDocument (NSUrl url, bool displayDocument, out NSError outError)
		{
			outError = null;
			var open = DocumentForUrl (url);
			if (open != null)
				return open;
			var typeName = TypeForUrl (url, out outError);
			if (typeName == null)
				return null;
			var document = MakeDocument (url, typeName, out outError) as NSDocument;
			if (document == null)
				return null;
			AddDocument (document);
			if (displayDocument) {
				document.MakeWindowControllers ();
				document.ShowWindows ();
			}
			return document;
		}

		[Export ("newDocument:")]
		public virtual void NewDocument (NSObject sender) => OpenUntitledDocument (true, out _);

		[Export ("openDocument:")]
		public virtual void OpenDocument (NSObject sender)
		{
			var panel = NSOpenPanel.OpenPanel;
			BeginOpenPanel (panel, null, result => {
				if (result == 1 && panel.Url != null && OpenDocument (panel.Url, true, out var error) == null)
					PresentError (error);
			});
		}

		// The error is shown to the user in an alert, as presentError: shows it.
		public virtual bool PresentError (NSError error)
		{
			new NSAlert { MessageText = error?.LocalizedDescription ?? "The document could not be opened." }.RunModal ();
			return false;
		}

		public virtual void BeginOpenPanel (NSOpenPanel openPanel, NSArray inTypes, NSDocumentControllerOpenPanelResultHandler completionHandler)
		{
			openPanel.BeginSheet (null, result => completionHandler?.Invoke (result));
		}
	}

	[Register ("NSDocument", true)]
	public class NSDocument : NSObject
	{
		readonly List<NSWindowController> windowControllers = new List<NSWindowController> ();
		int changeCount;

		public NSDocument ()
		{
		}

		protected NSDocument (NativeHandle handle) : base (handle)
		{
		}

		public virtual NSUrl FileUrl { get; set; }

		public string FileType { get; set; }

		public virtual string DisplayName {
			get => FileUrl != null ? Path.GetFileNameWithoutExtension (FileUrl.Path) : "Untitled";
			set { }
		}

		public NSPrintInfo PrintInfo { get; set; } = new NSPrintInfo ();

		public NSWindowController [] WindowControllers => windowControllers.ToArray ();

		public NSWindow WindowForSheet => windowControllers.FirstOrDefault ()?.Window;

		public bool IsDocumentEdited => changeCount != 0;

		public void UpdateChangeCount (NSDocumentChangeType change)
		{
			switch (change) {
			case NSDocumentChangeType.Done:
			case NSDocumentChangeType.Redone:
				changeCount++;
				break;
			case NSDocumentChangeType.Undone:
				changeCount--;
				break;
			case NSDocumentChangeType.Cleared:
				changeCount = 0;
				break;
			}
		}

		// The document's window comes from its nib, with the document as the nib's owner, when it
		// names one (loaded when the window is first wanted); else a plain window.
		public virtual void MakeWindowControllers ()
		{
			if (windowControllers.Count != 0)
				return;
			AddWindowController (WindowNibName == null ? new NSWindowController (new NSWindow ()) : new NSWindowController (WindowNibName, this));
		}

		public virtual string WindowNibName => null;

		public virtual void WindowControllerDidLoadNib (NSWindowController windowController)
		{
		}

		public void AddWindowController (NSWindowController windowController)
		{
			windowControllers.Add (windowController);
			windowController.Document = this;
		}

		public void ShowWindows ()
		{
			foreach (var controller in windowControllers)
				controller.ShowWindow (this);
		}

		public virtual bool ReadFromUrl (NSUrl url, string typeName, out NSError outError)
		{
			outError = null;
			if (url == null || !File.Exists (url.Path))
				return false;
			return ReadFromData (NSData.FromArray (File.ReadAllBytes (url.Path)), typeName, out outError);
		}

		public virtual bool ReadFromData (NSData data, string typeName, out NSError outError)
		{
			outError = null;
			return false;
		}

		public virtual NSData GetAsData (string typeName, out NSError outError)
		{
			outError = null;
			return null;
		}

		// Writes the bytes GetAsData gives for the type to the file.
		public virtual bool WriteToUrl (NSUrl url, string typeName, out NSError outError)
		{
			var data = GetAsData (typeName, out outError);
			if (data == null)
				return false;
			try {
				File.WriteAllBytes (url.Path, data.ToArray ());
				return true;
			} catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
				outError = new NSError (new NSString ("NSCocoaErrorDomain"), 512, NSDictionary.FromObjectsAndKeys (
					new NSObject [] { new NSString (e.Message) }, new NSObject [] { new NSString ("NSLocalizedDescription") }));
				return false;
			}
		}

		// A document that has no file yet asks for one with the save panel first. After a save the
		// document is given its file's URL again, as AppKit does.
		[Export ("saveDocument:")]
		public virtual void SaveDocument (NSObject sender)
		{
			if (FileUrl == null) {
				SaveDocumentAs (sender);
				return;
			}
			if (WriteToUrl (FileUrl, FileType, out _)) {
				FileUrl = FileUrl;
				UpdateChangeCount (NSDocumentChangeType.Cleared);
			}
		}

		// The document may add its own controls to the save panel before it shows.
		public virtual bool PrepareSavePanel (NSSavePanel savePanel) => true;

		// The file is written in the type of the extension given (the save panel's file format), and
		// the document is of that type from then on. The panel allows the declared types' extensions, the
		// document's own first, so a name typed with none of them gets the document's.
		[Export ("saveDocumentAs:")]
		public virtual void SaveDocumentAs (NSObject sender)
		{
			var panel = NSSavePanel.SavePanel;
			panel.NameFieldStringValue = DisplayName;
			panel.AllowedFileTypes = NSDocumentController.documentTypes.OrderBy (type => type.Value != FileType).Select (type => type.Key).ToArray ();
			if (!PrepareSavePanel (panel) || panel.RunModal () != 1 || panel.Url == null)
				return;
			if (NSDocumentController.documentTypes.TryGetValue (Path.GetExtension (panel.Url.Path).TrimStart ('.').ToLowerInvariant (), out var typeName))
				FileType = typeName;
			if (WriteToUrl (panel.Url, FileType, out _)) {
				FileUrl = panel.Url;
				UpdateChangeCount (NSDocumentChangeType.Cleared);
			}
		}

		// No printer is attached on this host: printing the document prints nothing.
		public virtual void PrintDocument (NSObject sender)
		{
		}

		// As AppKit asks: an edited document asks whether to save (Save, Cancel, Don't Save), and Save saves it
		// (one with no file takes a path from the save panel); the delegate is then sent the selector with
		// whether the document may close: it is no longer edited, or its changes are not to be saved.
		public virtual void CanCloseDocument (NSObject delegateObject, Selector shouldCloseSelector, nint contextInfo)
		{
			nint answer = 1000;
			if (IsDocumentEdited) {
				var alert = new NSAlert { MessageText = "Do you want to save the changes made to the document \u201c" + DisplayName + "\u201d?", InformativeText = "Your changes will be lost if you don't save them." };
				alert.AddButton ("Save");
				alert.AddButton ("Cancel");
				alert.AddButton ("Don't Save");
				answer = alert.RunSheetModal (WindowForSheet);
				if (answer == 1000)
					SaveDocument (this);
			}
			if (delegateObject != null && shouldCloseSelector != null)
				Nib.Send (delegateObject, shouldCloseSelector.Name, this, !IsDocumentEdited || answer == 1002, contextInfo);
		}

		public virtual void Close ()
		{
			foreach (var controller in windowControllers.ToArray ())
				controller.Close ();
			windowControllers.Clear ();
			NSDocumentController.SharedDocumentController.RemoveDocument (this);
		}
	}
}
