/*
 * Wires the Nevron application into a Mac host. Install turns off paint caching and multithreaded
 * painting and sets the given delegate on the shared NSApplication. It then builds the Mac
 * installer with the GUI kind, calls Ophb with the product and modules, and gives the redo command
 * a Cmd+Shift+Z shortcut. InstallServer does the same with the server kind and no delegate. The
 * private installer answers each platform query with a Mac service, theme or folder, and adds
 * TrueType files from the system font folders to the default font list.
 */
using System;
using System.IO;
using Nevron.Nov.UI;

namespace Nevron.Nov.Mac
{
	public static class NNovApplicationInstaller
	{
		public static void Install<TWindow>(params NModule[] modules) where TWindow : AppKit.NSWindow, new()
		{
			// The short overload uses no product group and a delegate that quits after the last
			// window closes.
			Install<TWindow>(ENProductGroup.None, new NNovApplicationDelegate<TWindow>(), modules);
		}

		public static void Install<TWindow>(ENProductGroup product, NApplicationDelegate<TWindow> appDelegate, params NModule[] modules) where TWindow : AppKit.NSWindow, new()
		{
			NApplication.PaintCacheSettings.Enabled = false;
			NApplication.EnableMultiThreadedPainting = false;
			// The delegate is in place before Ophb runs.
			AppKit.NSApplication.SharedApplication.Delegate = appDelegate;
			new NNovApplicationInstallerMac(Nevron.Nov.Internal.YKhb.NovGUI).Ophb(product, modules);
			// The shortcut is assigned only after Ophb has finished.
			NCommand.RedoCommand.Shortcut = new NShortcut(ENKeyCode.Z, ENModifierKeys.Cmd | ENModifierKeys.Shift); //cmd + shift + z
		}

		public static void InstallServer(params NModule[] modules)
		{
			NApplication.PaintCacheSettings.Enabled = false;
			NApplication.EnableMultiThreadedPainting = false;
			new NNovApplicationInstallerMac(Nevron.Nov.Internal.YKhb.NovServer).Ophb(modules);
			NCommand.RedoCommand.Shortcut = new NShortcut(ENKeyCode.Z, ENModifierKeys.Cmd | ENModifierKeys.Shift); //cmd + shift + z
		}

		private class NNovApplicationInstallerMac : Nevron.Nov.NApplication.Kphb
		{
			internal NNovApplicationInstallerMac(Nevron.Nov.Internal.YKhb applicationKind) : base(applicationKind)
			{
				// Turns off AppKit's cross-thread call checks for the whole process as soon as an
				// installer is constructed.
				AppKit.NSApplication.CheckForIllegalCrossThreadCalls = false;
			}

			internal override ENIntegrationPlatform Ch()
			{
				return ENIntegrationPlatform.Mac;
			}

			internal override Nevron.Nov.Internal.MMjd bh()
			{
				return Nevron.Nov.Internal.tGKj.xGKj;
			}

			internal override Nevron.Nov.Internal.UAS Ah()
			{
				return Nevron.Nov.Internal.MacUIService.Instance;
			}

			internal override Nevron.Nov.Graphics.NImageService YG()
			{
				return Nevron.Nov.Internal.rKKj.IlKj;
			}

			internal override Nevron.Nov.Internal.IxId xG()
			{
				return Nevron.Nov.Internal.rEKj.UEKj;
			}

			internal override Nevron.Nov.Internal.ffCb WG()
			{
				return Nevron.Nov.Internal.pEKj.QEKj;
			}

			internal override Nevron.Nov.Dom.NTheme vG()
			{
				// Each call creates a new theme instance.
				return new Nevron.Nov.UI.NMacElCapitanTheme();
			}

			internal override Nevron.Nov.Internal.nfCd UG()
			{
				return new Nevron.Nov.Internal.MAlj();
			}

			internal override Nevron.Nov.IO.NFileSystemService tG()
			{
				// The file system service uses Unix path rules, matching the '/' separators that
				// macOS paths use.
				return new Nevron.Nov.Internal.bEId(Nevron.Nov.IO.NPath.Unix);
			}

			internal override NReflectionService SG()
			{
				return Nevron.Nov.Internal.rGKj.SGKj;
			}

			internal override Nevron.Nov.Internal.CYbb rG()
			{
				return Nevron.Nov.Internal.YGKj.GhKj;
			}

			internal override NMachineInfoService QG()
			{
				return Nevron.Nov.Internal.jlKj.OlKj;
			}

			internal override Nevron.Nov.Internal.OIME pG()
			{
				return Nevron.Nov.Internal.EfKj.tfKj;
			}

			internal override Nevron.Nov.IO.NFolder OG()
			{
				// Get the .App folder
				String path = AppDomain.CurrentDomain.BaseDirectory;
				// lG combines this path with ".." and "Resources", so a base of /A/Contents/X
				// gives /A/Contents/X/../Resources.
				return Nevron.Nov.IO.NFileSystem.Current.GetFolder(path);
			}

			/// <summary>
			/// MG returns this same folder, so both queries resolve to the root.
			/// </summary>
			internal override Nevron.Nov.IO.NFolder nG()
			{
				// Consider the root folder as the data folder
				return Nevron.Nov.Internal.SAlj.Ablj.GetFolder(Nevron.Nov.IO.NPath.Current.DirectorySeparatorChar.ToString());
			}

			internal override Nevron.Nov.IO.NFolder MG()
			{
				return nG();
			}

			internal override Nevron.Nov.IO.NFolder lG()
			{
				string path = Nevron.Nov.IO.NPath.Current.Combine(OG().Path, "..", "Resources");
				return Nevron.Nov.IO.NFileSystem.Current.GetFolder(path);
			}

			internal override Nevron.Nov.DataStructures.NList<Nevron.Nov.TrueType.NOTPhysicalFont> KG()
			{
				// add default physical fonts
				var fonts = base.KG();

				// Without EnableSystemFonts the base font list is returned unchanged.
				if (NApplication.EnableSystemFonts)
				{
					// Folders are scanned in this order, and any folder that does not exist is
					// skipped.
					string[] systemFontPaths = 
                    {
						"/System/Library/Fonts",
						"/System/Library/Fonts/Supplemental",
						"/Library/Fonts",
						Environment.GetFolderPath(System.Environment.SpecialFolder.Fonts)
                    };

					foreach (string systemFontPath in systemFontPaths)
					{
						DirectoryInfo fontDirectory = new DirectoryInfo(systemFontPath);
						if (!fontDirectory.Exists)
							continue;

						// The pattern matches any three-letter extension starting with "tt", and
						// the check below keeps only .ttf and .ttc, ignoring case.
						foreach (FileInfo fileInfo in fontDirectory.GetFiles("*.tt?"))
						{
							string extension = fileInfo.Extension.ToLower();
							if (extension == ".ttf" ||
								extension == ".ttc")
							{
								try
								{
									// Each font gets an opener that reopens its file by name on
									// demand; a file that fails to load is logged and skipped, so
									// the remaining fonts are still added.
									Nevron.Nov.TrueType.NOTFileInstalledFont font =
										new Nevron.Nov.TrueType.NOTFileInstalledFont(fileInfo.FullName,
										delegate (string fileName)
										{
											return File.OpenRead(fileName);
										});

									fonts.Add(font);
								}
								catch (Exception exception)
								{
									NTrace.WriteException("Failed to add font from file: " + fileInfo.FullName, exception);
								}
							}
						}
					}
				}

				return fonts;
			}
		}
	}
}
