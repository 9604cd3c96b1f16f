/*
 * Holds the app-wide static state shared by the Mac app: the language, the license and
 * subscription flags, the store products and the HPP mode. Siri intents are routed to a handler,
 * and the last identifier seen for each intent kind is remembered so that a shortcut call is
 * tracked only once per distinct identifier. InitLang loads the Lang object, which GetGlobalMPP
 * and SetupFieldsInPCL both read, so it has to run before them. SetupFieldsInPCL pushes settings,
 * images and platform callbacks into the shared AlveTra Global statics once. GetProjectFile finds
 * the active MPPFile from the current document or from the controllers of the open windows.
 */
using System;
using System.IO;
using System.Drawing;
using AlveTra;
using Foundation;
using AppKit;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.Support;
using ValdeTra.Support.License;
using Velvario.ProjectMac.Dialogs.Dashboard;
using ObjCRuntime;
using SystemConfiguration;
using CylaNex;
using Velvario.ProjectMac.Dialogs;
using GalraNo;
using Intents;
using System.Globalization;
using Velvario.ProjectSummaries;
using StoreKit;
using Velvario.ProjectMac.CustomViews.CollaborationControls;
using Velvario.ProjectMac.VelvarioTracking;
using System.Web;
using Global = AlveTra.Global;
using GridControl = AlveTra.GridControl;
using PseudoDrawing = AlveTra.PseudoDrawing;
using Autofilter = AlveTra.Autofilter;
using Collaborative_Gantt_Chart = AlveTra.Collaborative_Gantt_Chart;

namespace Velvario.ProjectMac
{
	[Register ("AppDelegate")]
	public partial class AppDelegate : NSApplicationDelegate
	{
		public const string mppPlusId = "PVmac_mppPlus_";
		public const string editorId = "PPmac_editor_";
		public const string businessId = "PPmac__business_";

		public const bool UseOnlineUsersClient = true;

		public static HReports m_Reports;

		public static Lang lang;

		public static SKProduct mppPlusProduct;
		public static SKProduct editorProduct;
		public static SKProduct businessProduct;

		public static LicenseModeEnum LicenseMode;

		public static bool ExclusiveModeConnectionWasSent = false;

		public static bool ShouldDisplaySaveAlert;

		public InAppPurchaseManager iap { get; private set; }
		/// <summary>
		/// The getter always returns NotInStore and the private setter discards its value, so
		/// assigning to this property has no effect.
		/// </summary>
		public SubscriptionMode SubscriptionMode { get { return SubscriptionMode.NotInStore; } private set {} }

		public static LicenseLogic license;

		public MPPFile ErixCurrentProject;

		/// <summary>
		/// Casts the shared application's delegate, so this yields null if the delegate is of
		/// another type.
		/// </summary>
		public static AppDelegate Instance { get { return NSApplication.SharedApplication.Delegate as AppDelegate; } }

		const string TRACKING_TRACK_CRASHES_STRING = "TrackCrashes";
		const string TRACKING_TRACK_EVENTS_STRING = "TrackEvents";

		const string AUTOSAVE_ERROR_ALERT_SUPPRESSED_STRING = "AutosaveErrorAlertSuppressed";

		/// <summary>
		/// The last intent identifier seen for each intent kind, kept statically. The two kinds are
		/// tracked separately, so a ShowProjectStatus call does not affect OpenProject tracking.
		/// </summary>
		static string PreviousShowProjectStatusIndentifierString = null;
		static string PreviousOpenProjectIntentIndentfierString = null;

		#region Override Methods
		/// <summary>
		/// Dispatches on the runtime intent type. Any intent other than the two handled kinds gets
		/// null.
		/// </summary>
		[Export("application:handlerForIntent:")]
		public override NSObject GetHandler(NSApplication application, INIntent intent) {
			if (intent is ShowProjectStatusIntent)
				return GetHandlerForShowProjectStatus((ShowProjectStatusIntent)intent);

			if (intent is OpenProjectIntent)
				return GetHandlerForOpenProject((OpenProjectIntent)intent);

			return null;
		}
		#endregion

		ShowProjectStatusIntentHandler GetHandlerForShowProjectStatus(ShowProjectStatusIntent intent) {
			// Tracking runs only when no identifier is stored yet or the incoming one differs from
			// the stored one. For example, identifiers A, A, B track on the first and third calls
			// only.
			if (intent.IdentifierString.ToString() != PreviousShowProjectStatusIndentifierString || PreviousShowProjectStatusIndentifierString == null) {
				PreviousShowProjectStatusIndentifierString = (string)intent.IdentifierString;

				HTrack.TrackEvent(HTrack.Events.HPM_ShowProjectStatusShortcutCall);
				if (intent.IdentifierString.ToString() != PreviousShowProjectStatusIndentifierString) {
					SiriHelper.ResetAllShortcutFlags(SiriHelper.SiriShortcuts.ShowProjectStatus);
					SiriHelper.ShowProjectStatusModel.IsSetProjectNameParamAsAskEachTime = (intent.ProjectName == null);
				}
			}
				
			// A new handler is returned on every call, whether or not the tracking branch ran.
			return new ShowProjectStatusIntentHandler();
		}

		OpenProjectIntentHandler GetHandlerForOpenProject(OpenProjectIntent intent) {
			// Same gating as the ShowProjectStatus path, but it uses its own stored identifier and
			// tracking event.
			if (intent.IdentifierString.ToString() != PreviousOpenProjectIntentIndentfierString || PreviousOpenProjectIntentIndentfierString == null) {
				PreviousOpenProjectIntentIndentfierString = (string)intent.IdentifierString;

				HTrack.TrackEvent(HTrack.Events.HPM_OpenProjectShortcutCall);
				if (intent.IdentifierString.ToString() != PreviousOpenProjectIntentIndentfierString) {
					SiriHelper.ResetAllShortcutFlags(SiriHelper.SiriShortcuts.OpenProject);
				}
			}

			return new OpenProjectIntentHandler();
		}

		public static bool IsLicenseCompleteEditorPurchaseValid()
		{
			// Both conditions must hold: a valid license of any other type returns false.
			return license.IsValid() && license.Result == LicenseLogic.LicenseType.CompleteEditor;
		}

		public static bool IsLicenseOrSubscriptionValid() {
			// The license is checked first and short-circuits, so the subscription is queried only
			// when the license is not valid. The license field must already be assigned, or this
			// throws a NullReferenceException.
			return license.IsValid() || UPSHelper.Instance.IsSubscriptionValid();
		}

		CustomPaymentObserver theObserver;

		/// <summary>
		/// Clears all three subscription tier flags together.
		/// </summary>
		public static void SubscriptionsFalse() {
			SubscriptionForViewer = false;
			SubscriptionForEditor = false;
			SubscriptionForBusiness = false;
		}
			
		public static bool IsErixHidden { get { 
			// StringForKey returns null when the key was never written. In that case the app
			// configuration decides, and otherwise the stored HideErixButton bool is used. The
			// presence check is on a different key from the value that is read.
			if( NSUserDefaults.StandardUserDefaults.StringForKey("HideErixSetByUser") == null ) 
				return !AppConfig.ErixEnabled;
			
			return NSUserDefaults.StandardUserDefaults.BoolForKey("HideErixButton"); 
		} }

		NetworkReachability reachability;

		public static Appirater.Appirater appirater;
		public static HTrack.Events PrintEventType;

		bool _shouldResetSubscriptionResponse = false;

		public static Action UpgradedToBusinessPlan;

        /// <summary>
        /// Enterprise overrides everything and yields false. In every other case the result simply
        /// mirrors HPPMode.
        /// </summary>
        public static bool SubscriptionEnforcement {
            get {
                if (Enterprise) {
                    return false;
                }
                return HPPMode;
            }
        }
		public static bool HPPMode {
			get { return _hppMode; }
			// Acts only when the value changes, so setting the same value again does not re-sync
			// Global.HPPMode. Switching on enables autosave, while switching off leaves autosave
			// as it is. MasterMergeResources follows the new value in both directions.
			set {
				if (_hppMode != value) {
					_hppMode = value;
					Global.HPPMode = value;
					if (HPPMode) {
						GlobalMac.SetAutosave();
					}
                    MPPFile.MasterMergeResources = HPPMode;
				}
			}
		}

		/// <summary>
		/// Each calendar type is constructed once and the instance is discarded. GetGlobalMPP calls
		/// this before it reads the global data.
		/// </summary>
		static void InitCalendars()
		{
			new HebrewCalendar();
			new GregorianCalendar();
			new HijriCalendar();
			new JapaneseCalendar();
			new JulianCalendar();
			new KoreanCalendar();
			new PersianCalendar();
			new TaiwanCalendar();
			new ThaiBuddhistCalendar();
			new UmAlQuraCalendar();
		}

		/// <summary>
		/// Builds the Global.xml project and fills it through SetGlobal from the language-specific
		/// start stream, using the stored date format. On any exception it shows a modal alert with
		/// the stack trace and still returns the MPPFile, whose global data was then not set.
		/// </summary>
		public static MPPFile GetGlobalMPP()
		{
			InitCalendars();
			Stream readStreamFromFile;

			MPPFile f = new MPPFile("Global.xml", 0, lang, null);
			try
			{
				OptionsViewDate v = new OptionsViewDate(lang);
				// IntForKey returns 0 for a missing key, so the date format defaults to 0.
				v.Default = (int)NSUserDefaults.StandardUserDefaults.IntForKey("dateFormat");

				readStreamFromFile = GetNewFileStream();
				f.SetGlobal(readStreamFromFile, lang, v);
			}
			catch (Exception ex)
			{
				NSAlert alert = new NSAlert();
				alert.MessageText = ex.StackTrace;
				alert.InformativeText = "Error when reading global stream";
				alert.RunModal();
			}

			return f;
		}

		internal static Stream GetNewFileStream()
		{			
			// The file name is the lower-cased short language inserted into the start template.
			// For example, a short language of EN gives InitResources/starten.dat under mAppPath
			// plus MPPFile.AppPath.
			return StreamUtils.GetReadStream(CylaNex.Global.mAppPath + string.Format(MPPFile.AppPath + "InitResources/start{0}.dat", AppDelegate.lang.ShortLanguage.ToLowerInvariant()));
		}

		public static void InitLang()
		{
			// When no language has been stored, English is saved to the defaults and used, so
			// later launches read the stored value.
			string langfile = NSUserDefaults.StandardUserDefaults.StringForKey((string)new NSString("language"));
			if (langfile == null)
			{
				NSUserDefaults.StandardUserDefaults.SetString("English", "language");
				langfile = "English";
			}
			// The Lang is created outside the try, so a failed file load still leaves a non-null
			// lang; the failure only shows an alert.
			lang = new Lang();
			try
			{
				lang.LoadLangFile((Stream)new FileStream(NSBundle.MainBundle.BundlePath + "/Contents/Resources/Languages/" + langfile + ".xml", FileMode.Open, FileAccess.Read));
			}
			catch (Exception ex)
			{
				NSAlert alert = new NSAlert();
				alert.MessageText = ex.StackTrace;
				alert.InformativeText = "Exception when AppDelegate.lang.LoadLangFile";
				alert.RunModal();
			}

			try
			{
				ColumnRelationship.Instance.SetLang(lang);

				// Receives a path template with a {0} placeholder and a stream-opening delegate,
				// so Lang builds each path from the template itself instead of being given fixed
				// files.
				Lang.PrefetchDisplayNames(
					NSBundle.MainBundle.BundlePath + "/Contents/Resources/Languages/{0}.xml",
					file => StreamUtils.GetReadStream(file));
			}
			catch (Exception ex)
			{
				NSAlert alert = new NSAlert();
				alert.MessageText = ex.StackTrace;
				alert.InformativeText = "Exception when Lang.PrefetchDisplayNames";
				alert.RunModal();
			}
		}

		/// <summary>
		/// Wraps a bundle image and copies its size into integer Width and Height, truncating
		/// fractions: a width of 16.7 becomes 16.
		/// </summary>
		public static OSXImage CreateImagePCL(string path)
		{
			NSImage img = MacUtils.loadImageFromBundle(path);
			OSXImage osxImage = new OSXImage();
			osxImage.Image = img;
			osxImage.Height = (int)osxImage.Image.Size.Height;
			osxImage.Width = (int)osxImage.Image.Size.Width;
			return osxImage;
		}

		public static void SetupFieldsInPCL()
		{
			// The block runs only while Global.lang or ColumnImages is still null, and both are
			// set inside it. If AppDelegate.lang is still null because InitLang has not run,
			// Global.lang stays null and the whole block runs again on the next call.
			if (Global.lang == null || GridControl.TColumn.ColumnImages == null)
			{
					//start init fields
				Global.IsProjectPlan = AppDelegate.IsProjectPlan;
				Global.IsProjectViewer = AppDelegate.IsProjectViewer;
				Global.Platform = AlveTra.Platform.OSX;
				Global.lang = AppDelegate.lang;
				Global.app.Lang = AppDelegate.lang;
				// Marks the current document dirty. Because of the null-conditional call, nothing
				// happens when there is no current document.
				Global.app.ChangesMade = () => MyDocument.CurrentDocument?.SetDirty();
				Global.HPPMode = AppDelegate.HPPMode;
				Global.ProductName = AppDelegate.ApplicationName;

                Collaborative_Gantt_Chart.CollaborationManager.UseBetaServer = AppDelegate.UseBetaServices;
                PrinoZa.Drive365OnlineUsersClient.UseBetaService = AppDelegate.UseBetaServices;

				// Each list's array is sized to exactly the images assigned to it, and the
				// assignments fix which image sits at which index.
				GridControl.TColumn.ColumnImages = new PseudoDrawing.ImageList();
				GridControl.TColumn.ColumnImages.Images = new AlveTra.PseudoDrawing.Image[1];
				GridControl.TColumn.ColumnImages.Images[0] = AppDelegate.CreateImagePCL("Images/Indicators/indicators.gif");

				PseudoDrawing.StatusIndicators.taskstatus = new PseudoDrawing.ImageList();
				PseudoDrawing.StatusIndicators.taskstatus.Images = new AlveTra.PseudoDrawing.Image[3];
				PseudoDrawing.StatusIndicators.taskstatus.Images[0] = AppDelegate.CreateImagePCL("Images/Indicators/Complete.gif");
				PseudoDrawing.StatusIndicators.taskstatus.Images[1] = AppDelegate.CreateImagePCL("Images/Indicators/OnSchedule.gif");
				PseudoDrawing.StatusIndicators.taskstatus.Images[2] = AppDelegate.CreateImagePCL("Images/Indicators/Late.gif");

				PseudoDrawing.Indicators.miscellaneous = new PseudoDrawing.ImageList();
				PseudoDrawing.Indicators.miscellaneous.Images = new AlveTra.PseudoDrawing.Image[5];
				PseudoDrawing.Indicators.miscellaneous.Images[0] = AppDelegate.CreateImagePCL("Images/Indicators/deadline.gif");
				PseudoDrawing.Indicators.miscellaneous.Images[1] = AppDelegate.CreateImagePCL("Images/Indicators/hyperlink.gif");
				PseudoDrawing.Indicators.miscellaneous.Images[2] = AppDelegate.CreateImagePCL("Images/Indicators/leveling.gif");
				PseudoDrawing.Indicators.miscellaneous.Images[3] = AppDelegate.CreateImagePCL("Images/Indicators/note.gif");
				PseudoDrawing.Indicators.miscellaneous.Images[4] = AppDelegate.CreateImagePCL("Images/Indicators/refreshSubproject.png");

				PseudoDrawing.Indicators.constraint = new PseudoDrawing.ImageList();
				PseudoDrawing.Indicators.constraint.Images = new AlveTra.PseudoDrawing.Image[3];
				PseudoDrawing.Indicators.constraint.Images[0] = AppDelegate.CreateImagePCL("Images/Indicators/TaskIconStartNoEarlier.gif");
				PseudoDrawing.Indicators.constraint.Images[1] = AppDelegate.CreateImagePCL("Images/Indicators/TaskIconMustFinishOn.gif");
				PseudoDrawing.Indicators.constraint.Images[2] = AppDelegate.CreateImagePCL("Images/Indicators/not_scheduled.gif");

				PseudoDrawing.Indicators.tasktype = new PseudoDrawing.ImageList();
				PseudoDrawing.Indicators.tasktype.Images = new AlveTra.PseudoDrawing.Image[6];
				PseudoDrawing.Indicators.tasktype.Images[0] = AppDelegate.CreateImagePCL("Images/Indicators/calendar.gif");
				PseudoDrawing.Indicators.tasktype.Images[1] = AppDelegate.CreateImagePCL("Images/Indicators/completed.gif");
				PseudoDrawing.Indicators.tasktype.Images[2] = AppDelegate.CreateImagePCL("Images/Indicators/inserted_project.gif");
				PseudoDrawing.Indicators.tasktype.Images[3] = AppDelegate.CreateImagePCL("Images/Indicators/master_project.gif");
				PseudoDrawing.Indicators.tasktype.Images[4] = AppDelegate.CreateImagePCL("Images/Indicators/non_intersecting.gif");
				PseudoDrawing.Indicators.tasktype.Images[5] = AppDelegate.CreateImagePCL("Images/Indicators/recurring.gif");

				PseudoDrawing.Indicators.ic_grid_timeoff = AppDelegate.CreateImagePCL("Images/Indicators/ic_grid_timeoff.png");
				// The size is forced to 16 by 16 after loading, replacing the size CreateImagePCL
				// copied from the file.
				PseudoDrawing.Indicators.ic_grid_timeoff.Width = 16;
				PseudoDrawing.Indicators.ic_grid_timeoff.Height = 16;

				PseudoDrawing.GraphicalIndicatorsImages.Images = new PseudoDrawing.ImageList();
				PseudoDrawing.GraphicalIndicatorsImages.Images.Images = new AlveTra.PseudoDrawing.Image[66];
				// Slot i holds the file i.gif, so the slots run from 0.gif to 65.gif.
				for (int i = 0; i < 66; i++)
				{
					PseudoDrawing.GraphicalIndicatorsImages.Images.Images[i] = AppDelegate.CreateImagePCL("Images/Indicators/" + i.ToString() + ".gif");
				}

				PseudoDrawing.PlusMinus.TriangleImages = new PseudoDrawing.ImageList();
				PseudoDrawing.PlusMinus.TriangleImages.Images = new AlveTra.PseudoDrawing.Image[2];
				PseudoDrawing.PlusMinus.TriangleImages.Images[0] = AppDelegate.CreateImagePCL("Images/Indicators/right_triangle.png");
				PseudoDrawing.PlusMinus.TriangleImages.Images[1] = AppDelegate.CreateImagePCL("Images/Indicators/down_triangle.png");

				PseudoDrawing.PlusMinus.PlusMinusImages = new PseudoDrawing.ImageList();
				PseudoDrawing.PlusMinus.PlusMinusImages.Images = new AlveTra.PseudoDrawing.Image[2];
				PseudoDrawing.PlusMinus.PlusMinusImages.Images[0] = AppDelegate.CreateImagePCL("Images/plus.png");
				PseudoDrawing.PlusMinus.PlusMinusImages.Images[1] = AppDelegate.CreateImagePCL("Images/minus.png");

				PseudoDrawing.ModeIndicators.taskMode = new PseudoDrawing.ImageList();
				PseudoDrawing.ModeIndicators.taskMode.Images = new AlveTra.PseudoDrawing.Image[2];
				PseudoDrawing.ModeIndicators.taskMode.Images[0] = AppDelegate.CreateImagePCL("Images/Indicators/AutoScheduled.png");
				// Both task mode icons are forced to 20 by 20 regardless of their file size.
				PseudoDrawing.ModeIndicators.taskMode.Images[0].Height = 20;
				PseudoDrawing.ModeIndicators.taskMode.Images[0].Width = 20;
				PseudoDrawing.ModeIndicators.taskMode.Images[1] = AppDelegate.CreateImagePCL("Images/Indicators/ManuallyScheduled.png");
				PseudoDrawing.ModeIndicators.taskMode.Images[1].Height = 20;
				PseudoDrawing.ModeIndicators.taskMode.Images[1].Width = 20;

				PseudoDrawing.Measurement.Graphics = new OSXGraphics(new CoreGraphics.CGRect(0,0,1,1));

                PseudoDrawing.TaskBoardImages.agileImages = new PseudoDrawing.ImageList();
                PseudoDrawing.TaskBoardImages.agileImages.Images = new AlveTra.PseudoDrawing.Image[4];
                PseudoDrawing.TaskBoardImages.agileImages.Images[0] = AppDelegate.CreateImagePCL("Images/TaskBoard/task_board_close_icon.png");
                PseudoDrawing.TaskBoardImages.agileImages.Images[1] = AppDelegate.CreateImagePCL("Images/TaskBoard/task_board_completed.png");
                PseudoDrawing.TaskBoardImages.agileImages.Images[2] = AppDelegate.CreateImagePCL("Images/TaskBoard/task_board_resource_icon.png");
                PseudoDrawing.TaskBoardImages.agileImages.Images[3] = AppDelegate.CreateImagePCL("Images/TaskBoard/task_board_search_icon.png");

				RIndicators.miscellaneous = new PseudoDrawing.ImageList();
				RIndicators.miscellaneous.Images = new AlveTra.PseudoDrawing.Image[4];
				RIndicators.miscellaneous.Images[0] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/miscellaneous/miscellaneous_0.bmp");
				RIndicators.miscellaneous.Images[1] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/miscellaneous/miscellaneous_1.bmp");
				RIndicators.miscellaneous.Images[2] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/miscellaneous/miscellaneous_2.bmp");
				RIndicators.miscellaneous.Images[3] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/miscellaneous/miscellaneous_3.bmp");

				RIndicators.goals = new PseudoDrawing.ImageList();
				RIndicators.goals.Images = new AlveTra.PseudoDrawing.Image[2];
				// Slot 0 is loaded from the same miscellaneous_0.bmp file as the miscellaneous
				// list, but as a separate OSXImage.
				RIndicators.goals.Images[0] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/miscellaneous/miscellaneous_0.bmp");
				RIndicators.goals.Images[1] = AppDelegate.CreateImagePCL("Images/Indicators/goalsSucces.png");

				RIndicators.constraint = new PseudoDrawing.ImageList();
				RIndicators.constraint.Images = new AlveTra.PseudoDrawing.Image[3];
				RIndicators.constraint.Images[0] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/constraint/constraint_0.bmp");
				RIndicators.constraint.Images[1] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/constraint/constraint_1.bmp");
				RIndicators.constraint.Images[2] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/constraint/constraint_2.bmp");

				RIndicators.contour = new PseudoDrawing.ImageList();
				RIndicators.contour.Images = new AlveTra.PseudoDrawing.Image[8];
				RIndicators.contour.Images[0] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/contour/contour_0.bmp");
				RIndicators.contour.Images[1] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/contour/contour_1.bmp");
				RIndicators.contour.Images[2] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/contour/contour_2.bmp");
				RIndicators.contour.Images[3] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/contour/contour_3.bmp");
				RIndicators.contour.Images[4] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/contour/contour_4.bmp");
				RIndicators.contour.Images[5] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/contour/contour_5.bmp");
				RIndicators.contour.Images[6] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/contour/contour_6.bmp");
				RIndicators.contour.Images[7] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/contour/contour_7.bmp");

				RIndicators.tasktype = new PseudoDrawing.ImageList();
				RIndicators.tasktype.Images = new AlveTra.PseudoDrawing.Image[6];
				RIndicators.tasktype.Images[0] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/tasktype/taskType_0.bmp");
				RIndicators.tasktype.Images[1] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/tasktype/taskType_1.bmp");
				RIndicators.tasktype.Images[2] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/tasktype/taskType_2.bmp");
				RIndicators.tasktype.Images[3] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/tasktype/taskType_3.bmp");
				RIndicators.tasktype.Images[4] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/tasktype/taskType_4.bmp");
				RIndicators.tasktype.Images[5] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/tasktype/taskType_5.bmp");

				RIndicators.workgroup = new PseudoDrawing.ImageList();
				RIndicators.workgroup.Images = new AlveTra.PseudoDrawing.Image[3];
				RIndicators.workgroup.Images[0] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/workgroup/workgroup_0.bmp");
				RIndicators.workgroup.Images[1] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/workgroup/workgroup_1.bmp");
				RIndicators.workgroup.Images[2] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/workgroup/workgroup_2.bmp");

				RColumn.imageList = new PseudoDrawing.ImageList();
				RColumn.imageList.Images = new AlveTra.PseudoDrawing.Image[1];
				RColumn.imageList.Images[0] = AppDelegate.CreateImagePCL("Images/ReportsIndicators/column/column_0.bmp");

				AlveTra.Images.IconTeamMember.Image = AppDelegate.CreateImagePCL("Images/teamMemberIconTGF.png");

				// The stored key is negated. A missing key reads as false, so highlighting is on
				// by default, while the other two settings default to false.
				Global.app.AppSettings.ShowHighlight= !NSUserDefaults.StandardUserDefaults.BoolForKey("NotHighLight");
				Global.app.AppSettings.HideOverallocationAlerts = NSUserDefaults.StandardUserDefaults.BoolForKey("HideOverallocation");
				Global.app.AppSettings.HideScheduleDuringTimeOffHoliday = NSUserDefaults.StandardUserDefaults.BoolForKey("HideScheduleDuringTimeOffHoliday");

				Global.GetFullName = (string fileName) =>
				{
					string fullname = new FileInfo(fileName).FullName;
					string prefix = "file://";
					string result = new FileInfo(fileName).FullName;
					if (fullname.Contains(prefix))
					{
						int idx = fullname.IndexOf(prefix);
						if (idx > 0)
							result = fullname.Substring(idx + prefix.Length, fullname.Length - idx - prefix.Length);
					}
					return System.Uri.UnescapeDataString(result);
				};

				Global.GetLastSavedDate = (string fileName) =>
				{
					// Strips "file:/" and decodes escapes before reading the attributes. On an
					// error it returns fixed text instead of throwing; otherwise the modification
					// date uses the culture's short-date "d" pattern.
					string file = fileName.Replace("file:/", "");
					NSError error;
					NSFileAttributes attr = NSFileManager.DefaultManager.GetAttributes(System.Uri.UnescapeDataString(file), out error);
					if (error != null)
						return "Error - Saved Date";
					return MacUtils.NSDateToDateTime(attr.ModificationDate).ToString("d");
				};

				Global.GetName = (string fileName) =>
				{
					// Returns only the file-name part, with percent escapes decoded.
					return System.Uri.UnescapeDataString(new FileInfo(fileName).Name);
				};

				// Factories let the shared grid code create the OS X implementations of its
				// buttons without referencing them directly.
				Autofilter.TAutoFilterButton.BuildAutofilterButton =
					(GridControl.GridControl grid, GridControl.TColumn column) => 
					{
						return new OSXTAutoFilterButton(grid, column);
					};

				GridControl.TaskUpdateEditableButton.BuildTaskUpdateEditableButton = (grid, column) => 
				{
					return new OSXTaskUpdateEditableButton(grid, column);
				};
				
				// Team-member checks go to the UPSHelper singleton.
				Global.UPSIsTeamMember = (Resource resource) => {
					return UPSHelper.Instance.IsTeamMember(resource);
				};

				Global.UPSGetTeamMembers = () => {
					// A missing team-member list yields an empty list rather than null. Otherwise
					// a new list copying each member's Name and Email is built on every call.
					if (UPSHelper.Instance.TeamMembers == null) {
						return new List<Global.TeamMember>();
					} else {
						return (from member in UPSHelper.Instance.TeamMembers
						        select new Global.TeamMember {
							Name = member.Name,
							Email = member.Email,
						}).ToList();
					}
				};

				//end init fields
			}
		}

		public MPPFile GetCurrentProject()
		{
			// Null when there is no current document.
			return MyDocument.CurrentDocument?.mppFile;
		}

		/// <summary>
		/// Tries the sources in a fixed order: the current document, then the controllers of the
		/// main window, the modal window, the current event's window and that window's parent. The
		/// first controller implementing IAttachedMpp wins.
		/// </summary>
		public static MPPFile GetProjectFile()
		{
			MPPFile file;
			file = Instance.GetCurrentProject();
			if (file == null)
			{
				IAttachedMpp attachedMpp;
				attachedMpp = NSApplication.SharedApplication.MainWindow?.WindowController as IAttachedMpp;
				if (attachedMpp == null)
					attachedMpp = NSApplication.SharedApplication.ModalWindow?.WindowController as IAttachedMpp;
				if (attachedMpp == null)
					attachedMpp = NSApplication.SharedApplication.CurrentEvent?.Window?.WindowController as IAttachedMpp;
				if (attachedMpp == null)
					attachedMpp = NSApplication.SharedApplication.CurrentEvent?.Window?.ParentWindow?.WindowController as IAttachedMpp;
				// Returns that controller's MppFile directly, even if it is null, and skips the
				// final document check.
				if (attachedMpp != null)
					return attachedMpp.MppFile;
			}

			// When nothing matched, this reads CurrentDocument again and yields null if there is
			// no current document.
			if (file == null)
				file = MyDocument.CurrentDocument?.mppFile;
			
			return file;
		}
	}
}
