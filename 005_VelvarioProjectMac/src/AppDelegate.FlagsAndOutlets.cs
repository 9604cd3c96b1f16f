/*
 * Holds the AppDelegate's process-wide state: static flags, theme colors, trial settings,
 * synchronization objects and lookup tables that share the class's lifetime, plus the cleanup
 * routine for the interface outlets. No field guards itself. A lock object is provided for the
 * trial-days value, and a mutex and a manual-reset event for the auto-save-and-close path, so
 * callers must take them explicitly. ReleaseDesignerOutlets disposes each listed outlet that is
 * still set and then clears it, so repeated calls are harmless.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using AppKit;
using Foundation;

using PrinoZa;

using Exceptionless;

namespace Velvario.ProjectMac
{
	public partial class AppDelegate : NSApplicationDelegate
		{
		/// <summary>
		/// Integer identifier that starts at zero, alongside a switch for the beta service
		/// endpoints that starts off; this file assigns neither again.
		/// </summary>
		public static int AppleId = 0;
		public static bool UseBetaServices = false;

		/// <summary>
		/// Calibrated RGBA components are fractions from 0 to 1, so 0.19215687 is 49/255 of full
		/// green-channel intensity scale; alpha 1 makes each color fully opaque.
		/// </summary>
		public static NSColor themeColor = NSColor.FromCalibratedRgba (0.19215687f, 0.45882353f, 0.16078432f, 1f);
		/// <summary>
		/// A lighter tint of the theme color; every component is higher than in themeColor, which
		/// lifts it toward white.
		/// </summary>
		public static NSColor themeColorLight = NSColor.FromCalibratedRgba (0.59607846f, 0.7294118f, 0.5803922f, 1f);
		/// <summary>
		/// Pure blue link color: red and green are zero, and blue is 0.93333334, which is 238/255.
		/// </summary>
		public static NSColor linkColor = NSColor.FromCalibratedRgba (0, 0, 0.93333334f, 1);

		/// <summary>
		/// Auto-property with an initializer, so it reads None until some code assigns a
		/// methodology.
		/// </summary>
		public static ValdeTra.Mpp.MPPFile.AgileMethodologies Methodology
			{
			get;
			set;
			} = ValdeTra.Mpp.MPPFile.AgileMethodologies.None;

		private static bool _hppMode = false;

		/// <summary>
		/// OS-version flags all start false, so any check made before they are assigned takes the
		/// older-system branch.
		/// </summary>
		public static bool IsMojaveOrHigher = false;
		public static bool IsCatalinaOrHigher = false;
		public static bool IsMonterayOrHigher = false;
		public static bool IsVenturaOrHigher = false;
		public static bool IsSonomaOrHigher = false;

		/// <summary>
		/// A plain List&lt;T&gt; is not synchronized, so threads that add exceptions concurrently
		/// must serialize their access themselves.
		/// </summary>
		public static List<System.Exception> UntrackedExceptions = new List<System.Exception> ();

		public static bool IsTableDefinitionGrid = false;

		public static bool OpenProjectUsingGlobalSettings = false;

		public static bool AutoSaveAndCloseDialogIsShown = false;

		public static bool AutoSaveAndCloseFiles = false;

		/// <summary>
		/// Created in the signaled state, so WaitOne returns at once until some code calls Reset;
		/// Set releases every waiter together.
		/// </summary>
		public static ManualResetEvent SaveAndCloseProjectDialogClosedEvent = new ManualResetEvent (true);

		/// <summary>
		/// Unnamed Mutex that is not initially owned and is local to this process; it has thread
		/// affinity, so ReleaseMutex must run on the thread that acquired it or it throws.
		/// </summary>
		public static Mutex AutoSaveAndCloseMutex = new Mutex ();

		public static bool ProjectIsEditable = false;

		public static bool Enterprise = false;

		public static bool KitForSite = true;

		public static bool UPS = false;

		public static bool IsProjectPlan = false;
		public static bool IsProjectViewer = false;

		/// <summary>
		/// Default display name; it is a plain static field, so any code can overwrite it at
		/// runtime.
		/// </summary>
		public static string ApplicationName = "Project Viewer 365";

		public static bool ShouldScaleHeaderFooter = false;

		public static bool PreviousBarWasShare = false;

		/// <summary>
		/// Auto-property rather than a field, so it can later gain logic without changing callers;
		/// it starts false.
		/// </summary>
		public static bool AllowLastSave { get; set; } = false;

		/// <summary>
		/// Four independent booleans, not an enum, so any combination of subscription kinds can be
		/// true at once.
		/// </summary>
		public static bool BusinessSubscriptionMode = false;
		public static bool SubscriptionForViewer = false;
		public static bool SubscriptionForEditor = false;
		public static bool SubscriptionForBusiness = false;


		/// <summary>
		/// Private, and the field name matches the type name; it starts null and nothing in this
		/// file assigns it.
		/// </summary>
		private static ExceptionlessClient ExceptionlessClient = null;

		public static bool InStore = false;

		/// <summary>
		/// Explicit values keep the integer form stable, so a stored or cast 0 always maps to
		/// Recent and 1 to Sample, even if members are reordered.
		/// </summary>
		public enum FileTypeOpenUsingShortcut
			{
			Recent = 0,
			Sample = 1
			}

		/// <summary>
		/// Literal token including its braces; it is public and not readonly, so code can reassign
		/// the token itself.
		/// </summary>
		public static string TrialDaysPlaceholder = "{trial-days}";
		/// <summary>
		/// Default trial length of 14 days, private so that outside code reaches it only through
		/// members of this class.
		/// </summary>
		static int _trialDaysValue = 14;
		/// <summary>
		/// Marked readonly so every lock statement on it locks the same instance; replacing the
		/// object would let two threads hold different locks at once.
		/// </summary>
		static readonly object trialDaysValueLock = new object();

		/// <summary>
		/// Byte arrays of 32 and 16 bytes; the fields are not readonly, so their references and
		/// contents can both be changed.
		/// </summary>
		static byte [] key = new byte [32];
		static byte [] vector = { 13, 4, 23, 63, 18, 143, 75, 23, 10, 156, 19, 52, 12, 245, 33, 47};

		/// <summary>
		/// Private one-shot flag that starts false.
		/// </summary>
		private static bool subscriptionExpiredButNoInternetMessageShowed = false;
		/// <summary>
		/// Separate booleans for each open source, so setting one does not clear another; code that
		/// needs a single origin must reset the others.
		/// </summary>
		public static bool OpenFromOrganizationTemplateFlag = false;
		public static bool OpenFromSampleFlag = false;
		public static bool OpenFromTemplateFlag = false;
		public static bool OpenFromUrlFlag = false;
		public static bool OpenFromRecent = false;
		/// <summary>
		/// Private flag that starts false, distinct from
		/// subscriptionExpiredButNoInternetMessageShowed above.
		/// </summary>
		private static bool viewErrorMessageWasShown = false;

		/// <summary>
		/// Starts null, meaning no cloud name is set.
		/// </summary>
		public static string WhyUpgradeCloudName = null;

		public static bool BackstageOpen = false;

		/// <summary>
		/// The default string comparer is ordinal and case-sensitive, so keys differing only in
		/// case are distinct entries. Add throws on a duplicate key while the indexer replaces the
		/// value, and the dictionary is not synchronized for concurrent writers.
		/// </summary>
		public static Dictionary<string, CloudStorageConsumer> clouds = new Dictionary<string, CloudStorageConsumer> ();

		/// <summary>
		/// Each block null-checks one outlet, disposes it and clears the field. The check makes a
		/// second call skip everything already released, and clearing the field stops later code
		/// from touching a disposed wrapper. The blocks are independent, so their order does not
		/// affect what this method releases.
		/// </summary>
		void ReleaseDesignerOutlets ()
			{
			if (aboutHelpMenuItem != null)
				{
				aboutHelpMenuItem.Dispose ();
				aboutHelpMenuItem = null;
				}

			if (aboutMenuItem != null)
				{
				aboutMenuItem.Dispose ();
				aboutMenuItem = null;
				}

			if (accountMenuItem != null)
				{
				accountMenuItem.Dispose ();
				accountMenuItem = null;
				}

			if (assignmentsReportMenuItem != null)
				{
				assignmentsReportMenuItem.Dispose ();
				assignmentsReportMenuItem = null;
				}

			if (assignResourcesMenuItem != null)
				{
				assignResourcesMenuItem.Dispose ();
				assignResourcesMenuItem = null;
				}

			if (blankProjectMenuItem != null)
				{
				blankProjectMenuItem.Dispose ();
				blankProjectMenuItem = null;
				}

			// Buttons are interleaved with menu items because the list runs alphabetically without
			// regard to case; the pattern is the same for both.
			if (BoxBtn != null)
				{
				BoxBtn.Dispose ();
				BoxBtn = null;
				}

			if (closeMenuItem != null)
				{
				closeMenuItem.Dispose ();
				closeMenuItem = null;
				}

			if (compareMenuItem != null)
				{
				compareMenuItem.Dispose ();
				compareMenuItem = null;
				}

			if (copyMenuItem != null)
				{
				copyMenuItem.Dispose ();
				copyMenuItem = null;
				}

			if (costsReportMenuItem != null)
				{
				costsReportMenuItem.Dispose ();
				costsReportMenuItem = null;
				}

			if (currentActivitiesReportMenuItem != null)
				{
				currentActivitiesReportMenuItem.Dispose ();
				currentActivitiesReportMenuItem = null;
				}

			if (customReportMenuItem != null)
				{
				customReportMenuItem.Dispose ();
				customReportMenuItem = null;
				}

			if (cutMenuItem != null)
				{
				cutMenuItem.Dispose ();
				cutMenuItem = null;
				}

			if (dashboardMenuItem != null)
				{
				dashboardMenuItem.Dispose ();
				dashboardMenuItem = null;
				}

			// The container menus get the same check, dispose and clear as individual items, so a
			// menu and its items may be released in either order here.
			if (debugMenu != null)
				{
				debugMenu.Dispose ();
				debugMenu = null;
				}

			if (deleteMenuItem != null)
				{
				deleteMenuItem.Dispose ();
				deleteMenuItem = null;
				}

			if (DropboxBtn != null)
				{
				DropboxBtn.Dispose ();
				DropboxBtn = null;
				}

			if (editMenu != null)
				{
				editMenu.Dispose ();
				editMenu = null;
				}

			if (editMenuItem != null)
				{
				editMenuItem.Dispose ();
				editMenuItem = null;
				}

			if (emailLinkMenuItem != null)
				{
				emailLinkMenuItem.Dispose ();
				emailLinkMenuItem = null;
				}

			if (exportToDashboardMenuItem != null)
				{
				exportToDashboardMenuItem.Dispose ();
				exportToDashboardMenuItem = null;
				}

			if (exportToImageMenuItem != null)
				{
				exportToImageMenuItem.Dispose ();
				exportToImageMenuItem = null;
				}

			if (exportToMenuItem != null)
				{
				exportToMenuItem.Dispose ();
				exportToMenuItem = null;
				}

			if (fileMenu != null)
				{
				fileMenu.Dispose ();
				fileMenu = null;
				}

			if (fileMenuItem != null)
				{
				fileMenuItem.Dispose ();
				fileMenuItem = null;
				}

			if (filterMenuItem != null)
				{
				filterMenuItem.Dispose ();
				filterMenuItem = null;
				}

			if (findTaskMenuItem != null)
				{
				findTaskMenuItem.Dispose ();
				findTaskMenuItem = null;
				}

			if (GoogleDriveBtn != null)
				{
				GoogleDriveBtn.Dispose ();
				GoogleDriveBtn = null;
				}

			if (goToMenuItem != null)
				{
				goToMenuItem.Dispose ();
				goToMenuItem = null;
				}

			if (helpMenu != null)
				{
				helpMenu.Dispose ();
				helpMenu = null;
				}

			if (hideColumnMenuItem != null)
				{
				hideColumnMenuItem.Dispose ();
				hideColumnMenuItem = null;
				}

			if (ICloudDriveBtn != null)
				{
				ICloudDriveBtn.Dispose ();
				ICloudDriveBtn = null;
				}

			if (importFromMenuItem != null)
				{
				importFromMenuItem.Dispose ();
				importFromMenuItem = null;
				}

			if (indentMenuItem != null)
				{
				indentMenuItem.Dispose ();
				indentMenuItem = null;
				}

			if (infoMenuItem != null)
				{
				infoMenuItem.Dispose ();
				infoMenuItem = null;
				}

			if (insertColumnMenuItem != null)
				{
				insertColumnMenuItem.Dispose ();
				insertColumnMenuItem = null;
				}

			if (insertMenuItem != null)
				{
				insertMenuItem.Dispose ();
				insertMenuItem = null;
				}

			if (linkTasksMenuItem != null)
				{
				linkTasksMenuItem.Dispose ();
				linkTasksMenuItem = null;
				}

			// The main menu is released in the same pass as everything under it, not as a separate
			// final step.
			if (mainMenu != null)
				{
				mainMenu.Dispose ();
				mainMenu = null;
				}

			if (newFromAnnualMenuItem != null)
				{
				newFromAnnualMenuItem.Dispose ();
				newFromAnnualMenuItem = null;
				}

			if (newFromBusinessMenuItem != null)
				{
				newFromBusinessMenuItem.Dispose ();
				newFromBusinessMenuItem = null;
				}

			if (newFromComercialMenuItem != null)
				{
				newFromComercialMenuItem.Dispose ();
				newFromComercialMenuItem = null;
				}

			if (newFromCustomerMenuItem != null)
				{
				newFromCustomerMenuItem.Dispose ();
				newFromCustomerMenuItem = null;
				}

			if (newFromExcelMenuItem != null)
				{
				newFromExcelMenuItem.Dispose ();
				newFromExcelMenuItem = null;
				}

			if (newFromExistingMenuItem != null)
				{
				newFromExistingMenuItem.Dispose ();
				newFromExistingMenuItem = null;
				}

			if (newFromKanbanMenuItem != null)
				{
				newFromKanbanMenuItem.Dispose ();
				newFromKanbanMenuItem = null;
				}

			if (newFromManagMenuItem != null)
				{
				newFromManagMenuItem.Dispose ();
				newFromManagMenuItem = null;
				}

			if (newFromMarketMenuItem != null)
				{
				newFromMarketMenuItem.Dispose ();
				newFromMarketMenuItem = null;
				}

			if (newFromMergerMenuItem != null)
				{
				newFromMergerMenuItem.Dispose ();
				newFromMergerMenuItem = null;
				}

			if (newFromPmoMenuItem != null)
				{
				newFromPmoMenuItem.Dispose ();
				newFromPmoMenuItem = null;
				}

			if (newFromResidentialMenuItem != null)
				{
				newFromResidentialMenuItem.Dispose ();
				newFromResidentialMenuItem = null;
				}

			if (newFromScrumMenuItem != null)
				{
				newFromScrumMenuItem.Dispose ();
				newFromScrumMenuItem = null;
				}

			if (newFromSoftwareMenuItem != null)
				{
				newFromSoftwareMenuItem.Dispose ();
				newFromSoftwareMenuItem = null;
				}

			if (newFromStagegateMenuItem != null)
				{
				newFromStagegateMenuItem.Dispose ();
				newFromStagegateMenuItem = null;
				}

			if (newFromTrainingMenuItem != null)
				{
				newFromTrainingMenuItem.Dispose ();
				newFromTrainingMenuItem = null;
				}

			if (newFromWaterfallMenuItem != null)
				{
				newFromWaterfallMenuItem.Dispose ();
				newFromWaterfallMenuItem = null;
				}

			// The parent item is handled like each of the new-from-template items above it; none
			// of those blocks depends on it being released first or last.
			if (newMenuItem != null)
				{
				newMenuItem.Dispose ();
				newMenuItem = null;
				}

			if (OneDriveBtn != null)
				{
				OneDriveBtn.Dispose ();
				OneDriveBtn = null;
				}

			if (openBtn != null)
				{
				openBtn.Dispose ();
				openBtn = null;
				}

			if (openFromDrive365MenuItem != null)
				{
				openFromDrive365MenuItem.Dispose ();
				openFromDrive365MenuItem = null;
				}

			// Both the menu and its menu item are released, each by its own field, so clearing one
			// leaves the other untouched until its own block runs.
			if (openFromMenu != null)
				{
				openFromMenu.Dispose ();
				openFromMenu = null;
				}

			if (openFromMenuItem != null)
				{
				openFromMenuItem.Dispose ();
				openFromMenuItem = null;
				}

			if (openFromUrlMenuItem != null)
				{
				openFromUrlMenuItem.Dispose ();
				openFromUrlMenuItem = null;
				}

			if (openRecentMenuItem != null)
				{
				openRecentMenuItem.Dispose ();
				openRecentMenuItem = null;
				}

			if (openSampleBtn != null)
				{
				openSampleBtn.Dispose ();
				openSampleBtn = null;
				}

			if (openSampleMPPMenuItem != null)
				{
				openSampleMPPMenuItem.Dispose ();
				openSampleMPPMenuItem = null;
				}

			if (openUnsavedProjectMenuItem != null)
				{
				openUnsavedProjectMenuItem.Dispose ();
				openUnsavedProjectMenuItem = null;
				}

			if (optionsFileMenuItem != null)
				{
				optionsFileMenuItem.Dispose ();
				optionsFileMenuItem = null;
				}

			if (optionsMenuItem != null)
				{
				optionsMenuItem.Dispose ();
				optionsMenuItem = null;
				}

			if (outdentMenuItem != null)
				{
				outdentMenuItem.Dispose ();
				outdentMenuItem = null;
				}

			if (overviewReportMenuItem != null)
				{
				overviewReportMenuItem.Dispose ();
				overviewReportMenuItem = null;
				}

			if (pageSetupMenuItem != null)
				{
				pageSetupMenuItem.Dispose ();
				pageSetupMenuItem = null;
				}

			if (pasteMenuItem != null)
				{
				pasteMenuItem.Dispose ();
				pasteMenuItem = null;
				}

			if (printMenuItem != null)
				{
				printMenuItem.Dispose ();
				printMenuItem = null;
				}

			if (projectHelpMenuItem != null)
				{
				projectHelpMenuItem.Dispose ();
				projectHelpMenuItem = null;
				}

			if (projectInfoMenuItem != null)
				{
				projectInfoMenuItem.Dispose ();
				projectInfoMenuItem = null;
				}

			if (quitMenuItem != null)
				{
				quitMenuItem.Dispose ();
				quitMenuItem = null;
				}

			// Dynamic-looking menus such as recent folders are still plain outlet fields here and
			// follow the same dispose-then-clear pattern.
			if (recentFoldersMenu != null)
				{
				recentFoldersMenu.Dispose ();
				recentFoldersMenu = null;
				}

			if (recentMenu != null)
				{
				recentMenu.Dispose ();
				recentMenu = null;
				}

			if (redoMenuItem != null)
				{
				redoMenuItem.Dispose ();
				redoMenuItem = null;
				}

			if (registerMenuItem != null)
				{
				registerMenuItem.Dispose ();
				registerMenuItem = null;
				}

			if (replaceMenuItem != null)
				{
				replaceMenuItem.Dispose ();
				replaceMenuItem = null;
				}

			if (reportMenu != null)
				{
				reportMenu.Dispose ();
				reportMenu = null;
				}

			if (riskReportMenuItem != null)
				{
				riskReportMenuItem.Dispose ();
				riskReportMenuItem = null;
				}

			if (saveAsMenuItem != null)
				{
				saveAsMenuItem.Dispose ();
				saveAsMenuItem = null;
				}

			if (saveAsToMenuItem != null)
				{
				saveAsToMenuItem.Dispose ();
				saveAsToMenuItem = null;
				}

			if (saveBoxMenuItem != null)
				{
				saveBoxMenuItem.Dispose ();
				saveBoxMenuItem = null;
				}

			if (saveDrive365MenuItem != null)
				{
				saveDrive365MenuItem.Dispose ();
				saveDrive365MenuItem = null;
				}

			if (saveDropboxMenuItem != null)
				{
				saveDropboxMenuItem.Dispose ();
				saveDropboxMenuItem = null;
				}

			if (saveGoogleMenuItem != null)
				{
				saveGoogleMenuItem.Dispose ();
				saveGoogleMenuItem = null;
				}

			if (saveICloudMenuItem != null)
				{
				saveICloudMenuItem.Dispose ();
				saveICloudMenuItem = null;
				}

			// The general save item and each cloud-specific save item are separate outlets, so
			// each needs its own block.
			if (saveMenuItem != null)
				{
				saveMenuItem.Dispose ();
				saveMenuItem = null;
				}

			if (saveOnedriveMenuItem != null)
				{
				saveOnedriveMenuItem.Dispose ();
				saveOnedriveMenuItem = null;
				}

			if (saveSharepointMenuItem != null)
				{
				saveSharepointMenuItem.Dispose ();
				saveSharepointMenuItem = null;
				}

			if (saveToRecentMenuItem != null)
				{
				saveToRecentMenuItem.Dispose ();
				saveToRecentMenuItem = null;
				}

			if (selectAllMenuItem != null)
				{
				selectAllMenuItem.Dispose ();
				selectAllMenuItem = null;
				}

			if (sendAsAttachmentMenuItem != null)
				{
				sendAsAttachmentMenuItem.Dispose ();
				sendAsAttachmentMenuItem = null;
				}

			if (shareLinkMenuItem != null)
				{
				shareLinkMenuItem.Dispose ();
				shareLinkMenuItem = null;
				}

			if (shareMenuItem != null)
				{
				shareMenuItem.Dispose ();
				shareMenuItem = null;
				}

			if (SharePointBtn != null)
				{
				SharePointBtn.Dispose ();
				SharePointBtn = null;
				}

			if (shareWithTeamMenuItem != null)
				{
				shareWithTeamMenuItem.Dispose ();
				shareWithTeamMenuItem = null;
				}

			if (sortMenuItem != null)
				{
				sortMenuItem.Dispose ();
				sortMenuItem = null;
				}

			if (tableMenuItem != null)
				{
				tableMenuItem.Dispose ();
				tableMenuItem = null;
				}

			if (taskResInformationMenuItem != null)
				{
				taskResInformationMenuItem.Dispose ();
				taskResInformationMenuItem = null;
				}

			if (timescaleMenuItem != null)
				{
				timescaleMenuItem.Dispose ();
				timescaleMenuItem = null;
				}

			if (undoMenuItem != null)
				{
				undoMenuItem.Dispose ();
				undoMenuItem = null;
				}

			if (unlinkTaskMenuItem != null)
				{
				unlinkTaskMenuItem.Dispose ();
				unlinkTaskMenuItem = null;
				}

			if (userActivityMenuItem != null)
				{
				userActivityMenuItem.Dispose ();
				userActivityMenuItem = null;
				}

			// A menu named as a whole section, released in the same sequence as its items.
			if (viewMenu != null)
				{
				viewMenu.Dispose ();
				viewMenu = null;
				}

			if (visualReportsMenuItem != null)
				{
				visualReportsMenuItem.Dispose ();
				visualReportsMenuItem = null;
				}

			if (workloadReportMenuItem != null)
				{
				workloadReportMenuItem.Dispose ();
				workloadReportMenuItem = null;
				}

			// The fill items come after the alphabetical run. Like every other block, each stands
			// alone, so new outlets can be appended here safely by copying the same three steps.
			if (fillMenuItem != null)
				{
				fillMenuItem.Dispose ();
				fillMenuItem = null;
				}

			if (fillDownMenuItem != null)
				{
				fillDownMenuItem.Dispose ();
				fillDownMenuItem = null;
				}

			if (fillUpMenuItem != null)
				{
				fillUpMenuItem.Dispose ();
				fillUpMenuItem = null;
				}

			}
		}
	}
