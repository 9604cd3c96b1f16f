/*
 * Installs the Nevron UI framework in up to three attempts and records failures in
 * AppDelegate.UntrackedExceptions instead of throwing. The license is set first. If the first
 * attempt fails, the code tries to create a Fonts folder in the app container and retries. If that
 * also fails, it decides whether system fonts are enabled before one last attempt. A Fonts folder
 * created here is removed afterwards.
 */
using System;
using System.IO;
using Nevron.Nov;
using Nevron.Nov.Mac;
using Nevron.Nov.Text;
using Nevron.Nov.UI;

using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

using Velvario.ProjectMac;


namespace QuasaZo
{
	public static class NevronInstaller
	{
		public static void InstallNevron()
		{
			try
			{
				SetLicense();

				// Exceptions from the first two attempts are not recorded. Each failed stage is
				// logged as a NevronInstallException, and only the last attempt adds its own
				// exception as well.
				if (!TryInstallNevron(shouldTrackException: false))
				{
					AppDelegate.UntrackedExceptions.Add(new NevronInstallException(NevronInstallStage.Initial, Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)));

					var createdFontsFolder = TryCreateFontsFolder();
					if (!TryInstallNevron(shouldTrackException: false))
					{
						AppDelegate.UntrackedExceptions.Add(new NevronInstallException(NevronInstallStage.AfterCreatingFontsFolders, null));

						SetEnableSystemFonts();
						if (!TryInstallNevron(shouldTrackException: true))
						{
							AppDelegate.UntrackedExceptions.Add(new NevronInstallException(NevronInstallStage.AfterDisablingSystemFonts, null));
						}
					}

					// The folder is deleted whether or not the later attempts succeeded.
					if (createdFontsFolder)
					{
						DeleteFontsFolder();
					}
				}
			}
			catch (Exception e)
			{
				AppDelegate.UntrackedExceptions.Add(e);
			}

		}

		static void SetLicense()
		{
			NLicenseManager.Instance.SetLicense(new NLicense("YOUR_NEVRON_LICENSE_KEY"));
		}

		static bool TryInstallNevron(bool shouldTrackException = false)
		{
			try
			{
				NNovApplicationInstaller.Install<MyNSWindow>(new NModule[]
				{
					NTextModule.Instance
				});

				//Apply theme
				NApplication.ApplyTheme(new Nevron.Nov.UI.NMacElCapitanTheme());
				return true;
			}
			catch (Exception e)
			{
				if (shouldTrackException)
				{
					AppDelegate.UntrackedExceptions.Add(e);
				}
				return false;
			}
		}

		static void SetEnableSystemFonts()
		{
			var isEnabled = true;

			try
			{
				// Listing the contents of each path is the check: if any path throws,
				// system fonts are turned off.
				var folderPaths = new[] { "/System/Library/Fonts", "/System/Library/Fonts/Supplemental", "/Library/Fonts", Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) };

				foreach(var folderPath in folderPaths)
				{
					new DirectoryInfo(folderPath).GetFileSystemInfos();
				} 
			}
			catch (Exception)
			{
				isEnabled = false;
			}

			NApplication.EnableSystemFonts = isEnabled;
		}

		/// <summary>
		/// Returns true only when this call created the folder, so DeleteFontsFolder runs only for
		/// a folder made here. Any work happens only for container paths that contain both
		/// "containers" and "data", ignoring case. A file at that path, or a folder that already
		/// exists, gives false.
		/// </summary>
		static bool TryCreateFontsFolder()
		{
			try
			{
				var containerDirectory = GlobalMac.ContainerDirectory;

				if (string.IsNullOrWhiteSpace(containerDirectory))
				{
					return false;
				}

				if (containerDirectory.ToLower().Contains("containers") && containerDirectory.ToLower().Contains("data"))
				{
					var fontsPath = Path.Combine(containerDirectory, "Library", "Fonts");

					if (File.Exists(fontsPath)) return false;

					if (!Directory.Exists(fontsPath))
					{
						Directory.CreateDirectory(fontsPath);
						return true;
					}
				}

				return false;
			}
			catch (Exception e)
			{
				AppDelegate.UntrackedExceptions.Add(e);
				return false;
			}
		}

		/// <summary>
		/// Uses the same container check and path as TryCreateFontsFolder. Errors while deleting
		/// are recorded, not thrown.
		/// </summary>
		static void DeleteFontsFolder()
		{
			var containerDirectory = GlobalMac.ContainerDirectory;

			if (containerDirectory.ToLower().Contains("containers") && containerDirectory.ToLower().Contains("data"))
			{
				var fontsPath = Path.Combine(containerDirectory, "Library", "Fonts");

				try
				{
					if (Directory.Exists(fontsPath))
					{
						Directory.Delete(fontsPath, recursive: true);
					}
				}
				catch (Exception e)
				{
					AppDelegate.UntrackedExceptions.Add(e);
				}
			}
		}
	}
}
