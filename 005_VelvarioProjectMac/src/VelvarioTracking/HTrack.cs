/*
 * Sends fire-and-forget usage events as JSON POSTs to a click endpoint, gated by an enabled flag
 * persisted in the standard NSUserDefaults. The public entry points check the flag, turn an Events
 * value into its name and pass it to the private string overload. That overload builds an
 * HTrackClickData and posts it on a thread-pool task, swallowing every exception. TrackEventOnce
 * also keeps a set of events already sent, loaded lazily from a JSON string in user defaults and
 * rewritten on each addition, so an event recorded there is not posted again. Until Init reads a
 * stored opt-out, tracking is on.
 */
namespace Velvario.ProjectMac.VelvarioTracking {
	using System;
	using System.Collections.Generic;
	using System.Net.Http;
	using System.Text;
	using System.Threading.Tasks;

	using Foundation;

	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;

	public static class HTrack {
		/// <summary>
		/// One client shared by all posts, since HttpClient is meant to be reused across requests
		/// rather than created per call.
		/// </summary>
		static readonly HttpClient m_HttpClient = new HttpClient();
		/// <summary>
		/// Events already sent through TrackEventOnce; it is only read or changed while holding
		/// m_FiredEventsCacheLock, and SaveAlreadyFiredEvents copies it to user defaults.
		/// </summary>
		static readonly HashSet<Events> m_FiredEventsCache = new HashSet<Events>();
		static object m_FiredEventsCacheLock = new object();

		static bool m_Initialized = false;
		/// <summary>
		/// Becomes true once the stored list has been loaded, even if loading failed, so
		/// TrackEventOnce reads user defaults only on its first use.
		/// </summary>
		static bool m_InitializedAlreadyFiredEvents = false;

		/// <summary>
		/// Starts true so that events are sent before Init runs; Init and SetEnabled overwrite it.
		/// </summary>
		static bool m_Enabled = true;

		/// <summary>
		/// The VELVARIO_HTRACK_URL environment variable, read when the class is first initialised,
		/// overrides the built-in endpoint.
		/// </summary>
		public static readonly string EndpointClick = Environment.GetEnvironmentVariable("VELVARIO_HTRACK_URL") ?? "https://www.tracking.example/htrack/click";
		/// <summary>
		/// User-defaults keys: the first holds the enabled bool, the second the JSON array of event
		/// names already sent by TrackEventOnce.
		/// </summary>
		const string HTRACK_SETTINGS_ENABLED = "HTRACK_SETTINGS_ENABLED";
		const string HTRACK_SETTINGS_FIRED_EVENTS = "HTRACK_SETTINGS_FIRED_EVENTS";

		/// <summary>
		/// Payload for one event. Newtonsoft serialises its public readonly fields, giving
		/// {"Name":"HPM_Save","Timestamp":&lt;ticks&gt;,"Url":null} when no URL is passed.
		/// </summary>
		public sealed class HTrackClickData {
			public readonly string Name;
			public readonly long Timestamp;
			public readonly string Url;

			public HTrackClickData(string name, long timestamp, string url = null) {
				Name = name;
				Timestamp = timestamp;
				Url = url;
			}
		}

		#region Events

		/// <summary>
		/// Each member's name is what reaches the server and what is stored in the fired-events
		/// JSON, since both go through names rather than numbers. Adding or reordering members
		/// therefore changes neither. Renaming a member changes the reported event. A stored name
		/// that no longer exists makes the whole stored list fail to parse, after which the
		/// once-only cache starts empty.
		/// </summary>
		public enum Events {
			HPM_OpenApp,
			HPM_InitApp,
			HPM_GetStarted_Open,
			HPM_GetStarted_Close,
			HPM_SignIn_Open,
			HPM_SignIn_Close,
			HPM_SignUp_Open,
			HPM_SignUp_Close,
			HPM_EditFirstTime,
			HPM_OpenFile,       //backstage - opened mpp file, local
			HPM_Print,          //backstage - print project
			HPM_Save,           //backstage - saved project
			HPM_Export,         //backstage - export project
			HPM_ErixClick,
			HPM_PurchaseClick,

			/* Ads */

			HPM_Ads_GetStarted_ClickStartTrial,
			HPM_Ads_GetStarted_ClickContinue,
			HPM_Ads_GetStarted_ClickSignIn,
			HPM_Ads_GetStarted_ClickTermsOfUse,
			HPM_Ads_GetStarted_ClickPrivacyPolicy,
			HPM_Ads_GetStarted_Dismiss,

			HPM_Ads_ActivationBar_ClickActivate,

			HPM_Ads_ShareProjectBar_ClickShare,
			HPM_Ads_ShareProjectBar_Dismiss,

			HPM_Ads_InviteTeamMember_ClickInvite,
			HPM_Ads_InviteTeamMember_Dismiss,

			HPM_Ads_PurchaseBar_ClickBuy,
			HPM_Ads_PurchaseBar_ClickRenew,
			HPM_Ads_PurchaseBar_Dismiss,

			HPM_Ads_TrialAlmostOver_ClickBuyNow,
			HPM_Ads_TrialAlmostOver_ClickAlreadyPurchased,
			HPM_Ads_TrialAlmostOver_ClickMoreInformation,
			HPM_Ads_TrialAlmostOver_Dismiss,

			HPM_Ads_TrialOver_ClickBuyNow,
			HPM_Ads_TrialOver_ClickAlreadyPurchased,
			HPM_Ads_TrialOver_ClickMoreInformation,
			HPM_Ads_TrialOver_Dismiss,

			HPM_Ads_SubscriptionExpired_ClickBuyNow,
			HPM_Ads_SubscriptionExpired_ClickAlreadyPurchased,
			HPM_Ads_SubscriptionExpired_ClickMoreInformation,
			HPM_Ads_SubscriptionExpired_Dismiss,

			HPM_Ads_StartTrialPopup_ClickStart,
			HPM_Ads_StartTrialPopup_Dismiss,

			HPM_Ads_DownloadPopup_ClickDownload,
			HPM_Ads_DownloadPopup_Dismiss,

			HPM_Ads_PurchasePP365Popup_ClickPurchase,
			HPM_Ads_PurchasePP365Popup_Dismiss,

			HPM_Ads_PurchaseCompleteEditorPopup_ClickPurchase,
			HPM_Ads_PurchaseCompleteEditorPopup_Dismiss,

			HPM_Ads_ChatWithErix_ClickChatNow,
			HPM_Ads_ChatWithErix_Dismiss,

			HPM_Ads_Popup_UpgradeToBusiness_Click,
			HPM_Ads_Popup_UpgradeToBusiness_Dismiss,

			HPM_Ads_Backstage_UpgradeToBusiness_Click,

			HPM_SetBaseline_EntireProject,
			HPM_SetBaseline_SelectedTasks,
			HPM_SetInterimPlan_SelectedTasks,
			HPM_SetInterimPlan_EntireProject,

			HPM_SetBaseline,
			HPM_SetBaseline1,
			HPM_SetBaseline2,
			HPM_SetBaseline3,
			HPM_SetBaseline4,
			HPM_SetBaseline5,
			HPM_SetBaseline6,
			HPM_SetBaseline7,
			HPM_SetBaseline8,
			HPM_SetBaseline9,
			HPM_SetBaseline10,

			HPM_ClearBaseline_EntireProject,
			HPM_ClearBaseline_SelectedTasks,
			HPM_ClearInterimPlan_SelectedTasks,
			HPM_ClearInterimPlan_EntireProject,

			HPM_ProtectEditing_ProtectDialog,
			HPM_ProtectEditing_UnprotectDialog,
			HPM_ProtectEditing_AllowEditingDialog,
			HPM_ProtectEditing_ProtectEditing,
			HPM_ProtectEditing_UnprotectEditing,
			HPM_ProtectEditing_UnlockField,

			HPM_OpenEcryptedMpp,
			HPM_SaveEcryptedMpp,

			HPM_ShowProjectStatusShortcutCreate,
			HPM_ShowProjectStatusShortcutCall,
			HPM_OpenProjectShortcutCreate,
			HPM_OpenProjectShortcutCall,
			HPM_OpenProjectUsingShortcut,
			HPM_AddToSiriOpenBackstageButtonClick,


			//What's new on
			HPM_WhatsNew_Close,
			HPM_WhatsNew_Dismiss,

			//Sharing
			HPM_OpenIndividualShare,
			HPM_OpenCollectiveShare,

			//Projects
			HPM_OpenPortalProject,
			HPM_NewPortalProject,


			//Start PVM
			//Get Started
			PVM_GetStarted_Open,
			PVM_GetStarted_Close,

			/* Ads */
			PVM_Ads_GetStarted_ClickStartTrial,
			PVM_Ads_GetStarted_ClickContinue,
			PVM_Ads_GetStarted_ClickSignIn,
			PVM_Ads_GetStarted_ClickTermsOfUse,
			PVM_Ads_GetStarted_ClickPrivacyPolicy,
			PVM_Ads_GetStarted_Dismiss,


			//Calendar View
			HPM_EC_OpenCalendar,
			HPM_EC_CheckMSCalendar,
			HPM_EC_Print,
			HPM_EC_ExportPdf,
			HPM_EC_ExportPng,

			HPM_VR_Ribbon_NewBlank,
			HPM_VR_Ribbon_NewBlankTable,
			HPM_VR_Ribbon_NewBlankChart,
			HPM_VR_Ribbon_Design_InsertImage,
			HPM_VR_Ribbon_Design_InsertChart,
			HPM_VR_Ribbon_Design_InsertTable,
			HPM_VR_Ribbon_Design_InsertTextbox,
			HPM_VR_Ribbon_Design_RenameReport,
			HPM_VR_Ribbon_Design_ReportsOrganizer,
			HPM_VR_Ribbon_Design_PageBreaks,
			HPM_VR_Ribbon_Design_PageSetup,
			HPM_VR_Print,
			HPM_VR_ExportPdf,
			HPM_VR_ExportPng,

			HPM_VR_Preset_Burndown,
			HPM_VR_Preset_CriticalTasks,
			HPM_VR_Preset_LateTasks,
			HPM_VR_Preset_Milestones,
			HPM_VR_Preset_ProjectGoals,
			HPM_VR_Preset_ProjectStatus,
			HPM_VR_Preset_ResourceOverview,
			HPM_VR_Preset_SCurve,
			HPM_VR_Preset_TaskCostOverview,
			HPM_VR_Preset_UpcomingTasks,

			HPM_HtmlDialog_Open,
			HPM_HtmlDialog_Close,
			HPM_HtmlDialog_PageLoaded,

			HPM_TM_Print,
			HPM_TM_ExportPdf,
			HPM_TM_ExportPng,
			HPM_TM_Text_Styles,
			HPM_TM_Font_Controller,
			HPM_TM_Date_Formats,
			HPM_TM_Date_Range,
			HPM_TM_Text_Lines,
			HPM_TM_Add_Existing_Task,
			HPM_TM_Add_New_Task,
			HPM_TM_Add_New_Callout,
			HPM_TM_Add_New_Milestone,
			HPM_TM_Disaplay_As_Task,
			HPM_TM_Disaplay_As_Callout,
			HPM_TM_Remove_From_Timeline,
			HPM_TM_Copy_Visible,
			HPM_TM_Copy_Full,
			HPM_TM_Copy_Share,
			HPM_TM_Zoom_To_Screen,
			HPM_TM_Zoom_In,
			HPM_TM_Zoom_Out,
			HPM_TM_Convert_Callout_To_Task,
			HPM_TM_Convert_Task_To_Callout,
			HPM_TM_Callout_Bracket_Resize,
			HPM_TM_Show_Context_Menu,
			HPM_TM_Delete_Item,
			HPM_TM_Change_TaskBar_RowIndex,
			HPM_TM_Open,

			HPM_ContentWrap,
			HPM_BestFit,

			//Upgrade
			HPM_WhyUpgrade_NonEvent,
			HPM_WhyUpgrade_LearnMoreClick,
			HPM_WhyUpgrade_StartTrialClick,
			HPM_WhyUpgrade_AppRefocus,
			HPM_MoreDetailsOpen,
			HPM_WhyUpgrade_BottomAdRight,

			//Features
			HPM_WhyUpgrade_EnterpriseReports,
			HPM_WhyUpgrade_MyTasks,
			HPM_WhyUpgrade_ScheduledReports,
			HPM_WhyUpgrade_ProtectPlan_Ribbon,
			HPM_WhyUpgrade_ProtectPlan_OptionDialog,
			HPM_WhyUpgrade_VisualReports,
			HPM_WhyUpgrade_AllowEditFields_Ribbon,
			HPM_WhyUpgrade_AllowEditFields_OptionsDialog,
			HPM_WhyUpgrade_RealTimeCollaboration,
			HPM_WhyUpgrade_Share,
			HPM_WhyUpgrade_Share_Backstage,
			HPM_WhyUpgrade_Share_Ribbon,
			HPM_WhyUpgrade_Share_Ads_ProjectBar,
			HPM_WhyUpgrade_ShareTimelineView,
			HPM_WhyUpgrade_GlobalSettings,
			HPM_WhyUpgrade_RiskView,
			HPM_WhyUpgrade_RiskView_Options,
			HPM_WhyUpgrade_ActivateButton,
			HPM_WhyUpgrade_EnterPriseTeamPlanner,

			//File Manager
			HPM_WhyUpgrade_Recents,
			HPM_WhyUpgrade_SignIn,
			HPM_WhyUpgrade_SignUp,
			HPM_WhyUpgrade_CollaborationSwitch,

			//Subprojects
			HPM_WhyUpgrade_Subprojects,
			HPM_WhyUpgrade_Subprojects_Computer,
			HPM_WhyUpgrade_SubprojectsDrive365,

			//Home
			HPM_WhyUpgrade_Projects_Home,
			HPM_WhyUpgrade_Portfolios_Home,
			HPM_WhyUpgrade_Portfolios_Organization,

			//Export
			HPM_WhyUpgrade_ExportExcel_Backstage,
			HPM_WhyUpgrade_ExportPDF_Backstage,
			HPM_WhyUpgrade_ExportXML_Backstage,
			HPM_WhyUpgrade_ExportDashboard_Backstage,
			HPM_WhyUpgrade_ExportMPP_Backstage,
			HPM_WhyUpgrade_ExportPowerPoint_Backstage,
			HPM_WhyUpgrade_ExportImage_Backstage,
			HPM_WhyUpgrade_ExportCalendar_Backstage,

			HPM_WhyUpgrade_ExportPDF_Ribbon,
			HPM_WhyUpgrade_ExportCalendar_Ribbon,
			HPM_WhyUpgrade_ExportMPP_Ribbon,
			HPM_WhyUpgrade_ExportPowerPoint_Ribbon,
			HPM_WhyUpgrade_ExportImage_Ribbon,
			HPM_WhyUpgrade_ExportExcel_Ribbon,
			HPM_WhyUpgrade_ExportXML_Ribbon,
			HPM_WhyUpgrade_ExportDashboard_Ribbon,

			//Save
			HPM_WhyUpgrade_Save_Toolbar,
			HPM_WhyUpgrade_Save_Backstage,
			HPM_WhyUpgrade_SaveAsComputer_Backstage,
			HPM_WhyUpgrade_SaveAsSharePoint_Backstage,
			HPM_WhyUpgrade_SaveAsDrive365_Backstage,
			HPM_WhyUpgrade_SaveAsDrive365_Dashboard,
			HPM_WhyUpgrade_SaveAsProjectOnline_Backstage,
			HPM_WhyUpgrade_SaveAsBox_Backstage,
			HPM_WhyUpgrade_SaveAsOneDrive_Backstage,
			HPM_WhyUpgrade_SaveAsDropbox_Backstage,
			HPM_WhyUpgrade_SaveAsGoogleDrive_Backstage,
			HPM_WhyUpgrade_SaveAsBaseCamp_Backstage,
			HPM_WhyUpgrade_SaveAsiCloud_Backstage,

			HPM_WhyUpgrade_NewFileComputer,
			HPM_WhyUpgrade_NewFileSharePoint,
			HPM_WhyUpgrade_NewFileDrive365,
			HPM_WhyUpgrade_NewFileProjectOnline,
			HPM_WhyUpgrade_NewFileBox,
			HPM_WhyUpgrade_NewFileOneDrive,
			HPM_WhyUpgrade_NewFileDropbox,
			HPM_WhyUpgrade_NewFileGoogleDrive,
			HPM_WhyUpgrade_NewFileBaseCamp,

			HPM_WhyUpgrade_NewFolderComputer,
			HPM_WhyUpgrade_NewFolderSharePoint,
			HPM_WhyUpgrade_NewFolderDrive365,
			HPM_WhyUpgrade_NewFolderProjectOnline,
			HPM_WhyUpgrade_NewFolderBox,
			HPM_WhyUpgrade_NewFolderOneDrive,
			HPM_WhyUpgrade_NewFolderDropbox,
			HPM_WhyUpgrade_NewFolderGoogleDrive,
			HPM_WhyUpgrade_NewFolderBaseCamp,

			//Open
			HPM_WhyUpgrade_OpenDrive365_Backstage,
			HPM_WhyUpgrade_OpenDrive365,

			//Team
			HPM_WhyUpgrade_AddMember,
			HPM_WhyUpgrade_ShowTeamMemberDialog,
			HPM_WhyUpgrade_ImportTeam,
			HPM_WhyUpgrade_ExportTeam,
			HPM_WhyUpgrade_AssignTeamMemeber,

			//Resources
			HPM_WhyUpgrade_ManageTeam,
			HPM_WhyUpgrade_Team_Organization,
			HPM_WhyUpgrade_DivisionsPicker,
			HPM_WhyUpgrade_Divisions,
			HPM_WhyUpgrade_Schedule_ComboBox,
			HPM_WhyUpgrade_TeamMemberPlanner,
			HPM_WhyUpgrade_TeamMemberWorkSchedule,

			//Print
			HPM_WhyUpgrade_PageSetUp,
			HPM_WhyUpgrade_PrintPreview,
			HPM_WhyUpgrade_Print,

			//Toolstrip
			HPM_WhyUpgrade_Share_Toolstrip,
			HPM_WhyUpgrade_Delete_Toolstrip,
			HPM_WhyUpgrade_Rename_Toolstrip,

			//Options
			HPM_WhyUpgrade_SaveThisProject,
			HPM_WhyUpgrade_OrganizationTemplate,
			HPM_WhyUpgrade_AddToMyCalendar_Gantt,
			HPM_WhyUpgrade_AddToMyCalendar_TaskSheet,
			HPM_WhyUpgrade_NewView_MoreViews,
			HPM_WhyUpgrade_Edit_MoreViews,
			HPM_WhyUpgrade_Notifications_TaskInfo,
			HPM_WhyUpgrade_LevelingResources,
			HPM_WhyUpgrade_LevelingAll,
			HPM_WhyUpgrade_LevelingClear,
			HPM_WhyUpgrade_LevelingTask,
			HPM_WhyUpgrade_Purchase_Bottom_Ad,

			// GoogleDrivePicker
			HPM_GoogleDrivePicker_OpenDrive,
			HPM_GoogleDrivePicker_SaveToRoot,
			HPM_GoogleDrivePicker_SaveToSelectedFolder,

			//Projects explorer
			HPM_WhyUpgrade_AddFolder,
			HPM_WhyUpgrade_AddFolder_Drive365,
			HPM_WhyUpgrade_AddFolder_Dropbox,
			HPM_WhyUpgrade_AddFolder_Box,
			HPM_WhyUpgrade_AddFolder_OneDrive,
			HPM_WhyUpgrade_AddFolder_GoogleDrive,
			HPM_WhyUpgrade_AddFolder_ProjectOnline,
			HPM_WhyUpgrade_AddFolder_SharePoint,
			HPM_WhyUpgrade_AddFolder_NA,
			HPM_WhyUpgrade_EditProject,
			HPM_WhyUpgrade_EditProject_Drive365,
			HPM_WhyUpgrade_Save_Dropbox,
			HPM_WhyUpgrade_Save_Box,
			HPM_WhyUpgrade_Save_OneDrive,
			HPM_WhyUpgrade_Save_GoogleDrive,
			HPM_WhyUpgrade_Save_ProjOnline,
			HPM_WhyUpgrade_Save_SharePoint,
			HPM_WhyUpgrade_Save_NA,

			//Context menu
			HPM_WhyUpgrade_From_ContextMenu_AddTaskToCalendar,
			HPM_WhyUpgrade_From_ContextMenu_AddProjectToCalendar,

			//Protect editing
			HPMOptions_ProtectEditing,
			HPM_FilesView_ProtectEditing,
			HPMOptions_AllowEditFields,
			HPM_FilesView_AllowEditFields,

			//Save this project
			Backstage_BackstagePanel_Save_GetStarted,
			Backstage_BackstagePanel_SaveAs_GetStarted,

			//Export intro
			exporttoexcel_intro,
			/// <summary>
			/// Like every member, these lowercase names are reported exactly as written, because
			/// the server receives the output of Enum.ToString.
			/// </summary>
			exporttoexcel_intro_without_backstage,
			exporttoxml_intro,
			exporttoxml_intro_without_backstage,
			exporttompp_intro,
			exporttompp_intro_without_backstage,
			exporttopdf_chart_intro,
			exporttopdf_chart_intro_without_backstage,
			exporttoimage_chart_intro,
			exporttoimage_chart_intro_without_backstage,

			//Account
			HPU_SignIn,
			HPU_SignUp,

			//In-app messages
			HPP_IAM_ShareYourProject,
		}

		#endregion

		/// <summary>
		/// Sends the event name with no URL; when tracking is disabled nothing is built or posted.
		/// </summary>
		public static void TrackEvent(Events e) {
			if(!m_Enabled) {
				return;
			}

			TrackEvent(e.ToString());
		}

		/// <summary>
		/// The URL is reported with HPM_ prepended, so url "pricing" is sent as "HPM_pricing". A
		/// null url becomes just "HPM_", since string concatenation treats null as empty.
		/// </summary>
		public static void TrackEventWithUrl(Events e, string url) {
			if(!m_Enabled) {
				return;
			}

			TrackEvent(e.ToString(), "HPM_" + url);
		}

		/// <summary>
		/// The first call loads the stored list synchronously on the calling thread. The check and
		/// the send then run on a thread-pool task, so this returns before the event is recorded or
		/// posted.
		/// </summary>
		public static void TrackEventOnce(Events ev) {
			if(!m_Enabled) {
				return;
			}

			try {
				if(!m_InitializedAlreadyFiredEvents) {
					InitAlreadyFiredEvents();
				}

				Task.Run(() => {
					try {
						// Check, add and save happen under one lock, so two concurrent calls for
						// the same event cannot both pass the Contains test.
						// SaveAlreadyFiredEvents takes the same lock again, which Monitor allows
						// because its locks are re-entrant on the owning thread.
						lock(m_FiredEventsCacheLock) {
							if(m_FiredEventsCache.Contains(ev)) {
								return;
							}

							// The event is marked as sent before the post is attempted, so a
							// failed or dropped request is not retried by later calls.
							m_FiredEventsCache.Add(ev);
								SaveAlreadyFiredEvents();
						}

						// Posting happens outside the lock, and this public overload checks
						// m_Enabled again before sending.
						TrackEvent(ev);
					}
					catch(Exception) {
							
					}
				});
			}
			catch(Exception) {
					
			}
		}

		/// <summary>
		/// Captures the timestamp on the caller's thread, as 100-nanosecond ticks of the current
		/// UTC time, then serialises and posts on a thread-pool task. Nothing reports success or
		/// failure back to the caller.
		/// </summary>
		static void TrackEvent(string eventName, string url = null) {
			try {
				var trackClickData = new HTrackClickData(eventName, DateTime.UtcNow.Ticks, url);
				System.Threading.Tasks.Task.Run(() => {
					try {
						var content = new StringContent(JsonConvert.SerializeObject(trackClickData), Encoding.UTF8, "application/json");
						m_HttpClient.PostAsync(EndpointClick, content);
					}
					catch(Exception) {
					}
				});

			}
			catch(Exception) {
					
			}
		}

		/// <summary>
		/// Reads the stored enabled flag. When the key has never been written, the lookup returns
		/// null and tracking stays enabled; BoolForKey alone would read an absent key as false.
		/// </summary>
		public static void Init() {
			try {
				m_Enabled = true;

				if(NSUserDefaults.StandardUserDefaults[HTRACK_SETTINGS_ENABLED] != null) {
					m_Enabled = NSUserDefaults.StandardUserDefaults.BoolForKey(HTRACK_SETTINGS_ENABLED);
				}

				m_Initialized = m_Enabled;
			}
			catch(Exception) {
			}
		}

		/// <summary>
		/// Takes effect for all later calls and is persisted under the same key Init reads, so a
		/// later run starts with the same choice.
		/// </summary>
		public static void SetEnabled(bool enabled) {
			try {
				m_Enabled = enabled;
				NSUserDefaults.StandardUserDefaults.SetBool(enabled, HTRACK_SETTINGS_ENABLED);
			}
			catch(Exception) {
						
			}
		}

		/// <summary>
		/// Replaces the in-memory set with the stored JSON array of event names. An absent key or
		/// an empty string leaves the set empty. A string that fails to parse, for example one
		/// naming a member no longer in Events, throws inside the try and also leaves the set
		/// empty, because Clear has already run.
		/// </summary>
		static void InitAlreadyFiredEvents() {
			try {
				lock(m_FiredEventsCacheLock) {
					m_FiredEventsCache.Clear();

					var eventsJson = "";
					if(NSUserDefaults.StandardUserDefaults[HTRACK_SETTINGS_FIRED_EVENTS] != null) {
						eventsJson = NSUserDefaults.StandardUserDefaults.StringForKey(HTRACK_SETTINGS_FIRED_EVENTS);
					}

					if(!string.IsNullOrEmpty(eventsJson)) {
						var settingsEvents = JsonConvert.DeserializeObject<HashSet<Events>>(eventsJson, new StringEnumConverter());
						if(null != settingsEvents) {
							foreach(var e in settingsEvents) {
								m_FiredEventsCache.Add(e);
							}
						}
					}
				}
			}
			catch(Exception) {
					
			}

			// Set outside the try, so a failed load is not repeated on every later TrackEventOnce
			// call.
			m_InitializedAlreadyFiredEvents = true;
		}

		/// <summary>
		/// Rewrites the whole set under the stored key as a JSON array of names such as
		/// ["HPM_OpenApp","HPM_Save"]; element order follows the HashSet and carries no meaning.
		/// </summary>
		static void SaveAlreadyFiredEvents() {
			try {
				lock(m_FiredEventsCacheLock) {
					var json = JsonConvert.SerializeObject(m_FiredEventsCache, new StringEnumConverter());
						
					NSUserDefaults.StandardUserDefaults.SetString(json, HTRACK_SETTINGS_FIRED_EVENTS);
				}
			}
			catch(Exception) {
					
			}
		}
	}

}
