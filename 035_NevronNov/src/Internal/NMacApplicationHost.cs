/*
 * Hosts an office application on macOS. When the host is constructed it reads launch settings from
 * an INI file in the app's resources, or from built-in defaults, sets the rendering flags and
 * chooses a server. It then creates the main window on request, brings it to the front once the UI
 * is initialized and again on start, and runs or stops the AppKit event loop. Closing the main
 * window first asks the application for permission, and a closed window terminates the process.
 * The delegate class opens files passed by the system in the first office main window and keeps a
 * window menu whose items are looked up by window number.
 */
using AppKit;
using Foundation;
using Nevron.Nov.Dom;
using Nevron.Nov.Mac;
using Nevron.Nov.Office;
using Nevron.Nov.Presentation.Office;
using System;
using System.IO;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// Concrete application type that only forwards the host to the base constructor.
	/// </summary>
	class NMacApplicationImpl : NOfficeApplication
	{
		internal NMacApplicationImpl(INOfficeApplicationHost host) : base(host)
		{
		}
	}

	abstract class NMacApplicationHost<ApplicationType, MainWindowType> : NOfficeApplicationHost<ApplicationType> 
		where ApplicationType : NOfficeApplication, new()
		where MainWindowType : NSWindow, INOfficeMainWindow, new()
	{
		#region Constructor

		public NMacApplicationHost(bool isStoreApp, bool isSandboxApp)
		{
			m_IsStoreApp = isStoreApp;
			m_IsSandboxed = isSandboxApp;

			// Launch options are applied while the host is being constructed. A failure while
			// reading or applying them is shown in an error dialog instead of escaping the
			// constructor.
			InitLaunchOptions();
		}

		#endregion

		#region Properties

		public override bool IsSandboxed
		{
			get
			{
				return m_IsSandboxed;
			}
		}

		public override bool IsStoreApp
		{
			get
			{
				return m_IsStoreApp;
			}
		}

		public override bool IsAnotherInstanceRunning
		{
			get
			{
				// Should not be used in Mac apps.
				return false;
			}
		}

		public string WorkspaceStateFolder
		{
			get
			{
				// CodeBase is a URI string, so dropping the first five characters of its directory
				// removes the "file:" scheme. Combining that with "../Resources/" gives a
				// Resources folder beside the assembly's folder.
				return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(
					System.Reflection.Assembly.GetExecutingAssembly().CodeBase).Substring(5), "../Resources/");
			}
		}

		public string WorkspaceStateFilePath
		{
			get
			{
				return System.IO.Path.Combine(WorkspaceStateFolder, "WorkspaceState");
			}
		}

		public string LaunchSettingsFilePath
		{
			get
			{
				return System.IO.Path.Combine(WorkspaceStateFolder, "LaunchSettings.ini");
			}
		}

		#endregion

		#region NApplicationHostBase Implementation

		public override NPromise<INOfficeMainWindow> GetMainWindowAsync()
		{
			return NPromise<INOfficeMainWindow>.Create((promise) =>
			{
				// Each call creates a new window and overwrites m_MainWindow, which the later show
				// calls depend on.
				m_MainWindow = Activator.CreateInstance<MainWindowType>();

				// AppKit asks this delegate before closing the window, and a false result from the
				// application keeps the window open.
				m_MainWindow.WindowShouldClose = OnMainWindowClosing;
				m_MainWindow.WillClose += (object? sender, EventArgs args) =>
				{
					// Once the main window has actually closed, the whole application is
					// terminated.
					NSApplication.SharedApplication.Terminate((NSObject)sender!);
				};

				// The promise is fulfilled synchronously, inside the creation callback.
				promise.Fulfill(m_MainWindow, 0);
			});
		}
		public override NPromise<NUndefined> OnAfterInitUIAsync()
		{
			return NPromise<NUndefined>.Create((promise) =>
			{
				// Needs GetMainWindowAsync to have run first, because m_MainWindow is still null
				// before that.
				m_MainWindow!.MakeKeyAndOrderFront(null);
				promise.Fulfill(NUndefined.Instance, 0);
			});
		}

		protected override void StartMessagePump()
		{
			// Run blocks and processes events until the application terminates.
			NSApplication.SharedApplication.Run();
		}

		protected override void ExitMessagePump()
		{
			NSApplication.SharedApplication.Terminate(NSApplication.SharedApplication);
		}

		protected override NPromise<NUndefined> OnStartedAsync()
		{
			return NPromise<NUndefined>.Create((promise) =>
			{
				m_MainWindow!.MakeKeyAndOrderFront(null);
				promise.Fulfill(NUndefined.Instance, 0);
			});
		}

		protected virtual void InitLaunchOptions()
		{
			try
			{
				NIniMap ini;

				// Both branches produce an NIniMap, so a missing file and a present file take the
				// same parsing path below.
				if (File.Exists(LaunchSettingsFilePath))
				{
					using (Stream stream = File.OpenRead(LaunchSettingsFilePath))
					{
						ini = new NIniMap();
						ini.LoadIniFromStream(stream);
					}
				}
				else
				{
					ini = CreateDefaultLaunchSettings();
				}

				InitLaunchOptions(ini);
			}
			catch (Exception exception)
			{
				ShowErrorDialog(exception, true);
			}
		}

		protected virtual void InitLaunchOptions(NIniMap ini)
		{
			bool enableGpu;
			// Each flag is changed only when its key exists and parses as a boolean. Missing or
			// malformed keys leave the current NApplication value unchanged.
			if (ini.TryGetBoolean(EnableGpuRendering, out enableGpu))
				NApplication.GpuRenderingEnabled = enableGpu;

			bool enableSystemFonts;
			if (ini.TryGetBoolean(EnableSystemFonts, out enableSystemFonts))
				NApplication.SystemFontsEnabled = enableSystemFonts;

			bool enablePaintCache;
			if (ini.TryGetBoolean(EnablePaintCache, out enablePaintCache))
				NApplication.EnablePaintCache = enablePaintCache;

			bool enableMultithreaded;
			if (ini.TryGetBoolean(EnableMultithreadedPainting, out enableMultithreaded))
				NApplication.EnableMultithreadedPainting = enableMultithreaded;

			// Server
			string serverBaseUri;
			// The two server switches default to true when absent. For example, an INI holding
			// only ServerBaseUri leads to InitServer(uri, true, true).
			if (ini.TryGetString(ServerBaseUri, out serverBaseUri))
			{
				bool useServerResources;
				if (!ini.TryGetBoolean(UseServerResources, out useServerResources))
					useServerResources = true;

				bool useServerLicensing;
				if (!ini.TryGetBoolean(UseServerLicensing, out useServerLicensing))
					useServerLicensing = true;

				InitServer(serverBaseUri, useServerResources, useServerLicensing);
			}
			else
			{				
				// MyDraw Online
				InitServer("https://app.diagram-online.example/", true, true);
			}
		}

		#endregion

		#region Implementation

		bool OnMainWindowClosing(NSObject sender)
		{
			// The application's answer decides whether AppKit lets the main window close.
			return NOfficeApplication.Instance.OnMainWindowClosing();
		}

		#endregion

		#region Fields

		bool m_IsSandboxed;
		bool m_IsStoreApp;
		MainWindowType? m_MainWindow;

		#region Launch Options

		const string EnableGpuRendering = "EnableGpuRendering";
		const string EnableSystemFonts = "EnableSystemFonts";
		const string EnablePaintCache = "EnablePaintCache";
		const string EnableMultithreadedPainting = "EnableMultithreadedPainting";
		const string ServerBaseUri = "ServerBaseUri";
		const string UseServerResources = "UseServerResources";
		const string UseServerLicensing = "UseServerLicensing";
		#endregion

		#endregion
	}

	abstract class NMacApplicationDelegate<MainWindowType> : NApplicationDelegate<MainWindowType> 
		where MainWindowType : NSWindow, new()
	{
		public NMacApplicationDelegate(Function<string, string> resourceResolver) :
			base(true)
		{
			m_ResourceResolver = resourceResolver;
			// The menu is built in the constructor, so m_AppMenu is set before any menu handler
			// runs.
			m_AppMenu = CreateMainMenu();
		}

		protected abstract void UpdateMainWindow(NSWindow window);

		public override bool OpenFile(NSApplication sender, string filename)
		{
			// The file is remembered and loaded in the first main window; without one it is only remembered.
			m_InitialFile = filename;
			// Only the first window that implements INOfficeMainWindow receives the file. True is
			// returned in every case, so the system treats the file as handled.
			foreach (NSWindow window in NSApplication.SharedApplication.Windows)
			{
				if (window is INOfficeMainWindow)
				{
					OnDocumentWindowCreated(window, filename);
					return true;
				}
			}
			return true;
		}

		public override bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender)
		{
			// Quitting when the last window closes ends the process together with its windows.
			return true;
		}

		protected virtual void OnDocumentWindowCreated(NSWindow window, string documentPath)
		{
			// Load the document in the window's document view.
			((INOfficeMainWindow)window).MainWidget.DocumentView.LoadFromFileAsync(documentPath);
		}

		string? m_InitialFile;

		#region Window Menu

		internal void OnUpdateWindowMenu(NSWindow? sender)
		{
			if (sender == null)
				return;

			// Menu items are matched by a tag equal to the window number, so each window's item
			// must carry its WindowNumber as its tag.
			NSMenuItem? menuItem = m_AppMenu.ItemWithTag(sender.WindowNumber);

			if (menuItem == null)
				return;

			// The key window's item is checked and every other item is unchecked, and the title
			// follows the window's title.
			menuItem.State = sender.IsKeyWindow ? NSCellStateValue.On : NSCellStateValue.Off;
			menuItem.Title = sender.Title;
		}

		internal void OnRemoveWindowFromMenu(NSWindow? sender)
		{
			if (sender == null)
				return;

			NSMenuItem? menuItem = m_AppMenu.ItemWithTag(sender.WindowNumber);

			if (menuItem != null)
				m_AppMenu.RemoveItem(menuItem);
		}

		void AddMenuItem(NSMenuItem item)
		{
			// Insert the window menu item before the last two items
			m_AppMenu!.InsertItem(item, m_AppMenu.Count - 2);
		}

		NSMenu CreateMainMenu()
		{
			NSMenu menu = new NSMenu("MyDraw");

			// The separator and the New Window item are the menu's last two entries.
			menu.AddItem(NSMenuItem.SeparatorItem);

			// New window menu item.
			NSMenuItem newWindow = new NSMenuItem("New Window");
			newWindow.Activated += OnNewDocumentWindow;
			menu.AddItem(newWindow);

			return menu;
		}

		#endregion

		#region Event Handlers

		void OnNewDocumentWindow(object? sender, EventArgs action)
		{
			
		}

		void OnSelectMainWindow(object? sender, EventArgs eventArgs)
		{
			var menuItem = (NSMenuItem)sender!;
			// The item's tag holds a window number, which is resolved back to the window. The
			// result is null if that window no longer exists.
			NSWindow? window = NSApplication.SharedApplication.WindowWithWindowNumber(menuItem.Tag);

			if (window != null)
			{
				window.MakeKeyAndOrderFront(this);

				// Only office main windows are passed to UpdateMainWindow; other windows are just
				// brought to the front.
				if (window is INOfficeMainWindow)
					UpdateMainWindow(window);
			}
		}

		#endregion

		#region Fields

		readonly NSMenu m_AppMenu; //  application window menu
		readonly Function<string, string> m_ResourceResolver;

		#endregion
	}
}
