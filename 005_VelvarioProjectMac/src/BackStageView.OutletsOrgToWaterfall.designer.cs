using System.CodeDom.Compiler;
using Foundation;

namespace Velvario.ProjectMac
{
	partial class BackStageView
	{
		[Outlet] AppKit.NSTextField orgInfoQtyAssign { get; set; }


		[Outlet] AppKit.NSTextField orgInfoQtyAssignLabel { get; set; }


		[Outlet] AppKit.NSTextField orgInfoQtyAvail { get; set; }


		[Outlet] AppKit.NSTextField orgInfoQtyAvailLabel { get; set; }


		[Outlet] AppKit.NSTextField orgInfoQtyPurch { get; set; }


		[Outlet] AppKit.NSTextField orgInfoQtyPurchLabel { get; set; }


		[Outlet] AppKit.NSTextField orgInfoSubEnd { get; set; }


		[Outlet] AppKit.NSTextField orgInfoSubEndLabel { get; set; }


		[Outlet] AppKit.NSTextField orgInfoSubLeft { get; set; }


		[Outlet] AppKit.NSTextField orgInfoSubStart { get; set; }


		[Outlet] AppKit.NSTextField orgInfoSubStartLabel { get; set; }


		[Outlet] AppKit.NSTextField orgInfoSubType { get; set; }


		[Outlet] AppKit.NSTextField orgInfoSubTypeLabel { get; set; }


		[Outlet] ActivatedBox orgInfoTeamBox { get; set; }


		[Outlet] AppKit.NSImageView orgInfoTeamImage { get; set; }


		[Outlet] AppKit.NSTextField orgInfoTeamImageTitle { get; set; }


		[Outlet] AppKit.NSTextField orgInfoTeamLabel { get; set; }


		[Outlet] AppKit.NSTextField orgInfoTeamTitle { get; set; }


		[Outlet] AppKit.NSTextField orgInfoTitle { get; set; }


		[Outlet] ActivatedBox orgInfoUpgBox { get; set; }


		[Outlet] AppKit.NSImageView orgInfoUpgImage { get; set; }


		[Outlet] AppKit.NSTextField orgInfoUpgImageTitle { get; set; }


		[Outlet] AppKit.NSTextField orgInfoUpgLabel { get; set; }


		[Outlet] AppKit.NSTextField orgInfoUpgTitle { get; set; }


		[Outlet] ActivatedBox pageSetupBox { get; set; }


		[Outlet] AppKit.NSImageView pageSetupImage { get; set; }


		[Outlet] AppKit.NSTextField pageSetupLabel { get; set; }


		[Outlet] ActivatedBox previewBox { get; set; }


		[Outlet] AppKit.NSImageView previewImage { get; set; }


		[Outlet] AppKit.NSTextField previewLabel { get; set; }


		[Outlet] AppKit.NSOutlineView primarySaveLocationList { get; set; }


		[Outlet] ActivatedBox printBox { get; set; }


		[Outlet] AppKit.NSImageView printImage { get; set; }


		[Outlet] AppKit.NSTextField printLabel { get; set; }


		[Outlet] AppKit.NSView printPage { get; set; }


		[Outlet] AppKit.NSTextField printPageLabel { get; set; }


		[Outlet] AppKit.NSTextField printPagePreviewLabel { get; set; }


		[Outlet] AppKit.NSTextField printPagePreviewTitle { get; set; }


		[Outlet] AppKit.NSTextField printPageSetupLabel { get; set; }


		[Outlet] AppKit.NSTextField printPageSetupTitle { get; set; }


		[Outlet] AppKit.NSTextField printPageTitle { get; set; }


		[Outlet] AppKit.NSScrollView printScrollView { get; set; }


		[Outlet] AppKit.NSButton projectInfoButton { get; set; }


		[Outlet] AppKit.NSPopover projectInfoPopover { get; set; }


		[Outlet] AppKit.NSImageView projectServerImage { get; set; }


		[Outlet] AppKit.NSTextField projectServerImageTitle { get; set; }


		[Outlet] AppKit.NSTextField projectServerLabel { get; set; }


		[Outlet] CustomBackgroundNSView projectServerPage { get; set; }


		[Outlet] AppKit.NSTextField projectServerPageTitle { get; set; }


		[Outlet] ActivatedBox projectServerSettingsButton { get; set; }


		[Outlet] AppKit.NSImageView projectServerSettingsImage { get; set; }


		[Outlet] AppKit.NSTextField projectServerSettingsImageTitle { get; set; }


		[Outlet] AppKit.NSTextField projectServerSettingsLabel { get; set; }


		[Outlet] AppKit.NSTextField projectServerSettingsTitle { get; set; }


		[Outlet] AppKit.NSTextField projectServerTitle { get; set; }


		[Outlet] CustomBackgroundNSView purchasePage { get; set; }


		[Outlet] AppKit.NSTextField recentFoldersTxtFd { get; set; }


		[Outlet] AppKit.NSOutlineView recentProjectList { get; set; }


		[Outlet] AppKit.NSTextField recentProjectsLabel { get; set; }


		[Outlet] AppKit.NSScrollView recentProjectsListScrollView { get; set; }


		[Outlet] CustomBackgroundNSView recentProjectsPage { get; set; }


		[Outlet] AppKit.NSButton requestDeleteAccountButton { get; set; }


		[Outlet] Velvario.ProjectMac.CustomViews.CustomControls.TemplateBox residentialConstructionBox { get; set; }


		[Outlet] AppKit.NSOutlineView saveAsList { get; set; }


		[Outlet] AppKit.NSButton saveAsOtherLocationsButton { get; set; }


		[Outlet] TextFieldWithEvents saveAsOtherLocationsLabel { get; set; }


		[Outlet] AppKit.NSView saveAsOtherLocationsView { get; set; }


		[Outlet] AppKit.NSView saveAsPage { get; set; }


		[Outlet] AppKit.NSOutlineView saveAsRecentFoldersList { get; set; }


		[Outlet] CustomBackgroundNSView saveAsRecentFoldersView { get; set; }


		[Outlet] AppKit.NSOutlineView saveList { get; set; }


		[Outlet] AppKit.NSView savePage { get; set; }


		[Outlet] AppKit.NSScrollView scrollViewPage { get; set; }


		[Outlet] Velvario.ProjectMac.CustomViews.CustomControls.TemplateBox scrumProjectBox { get; set; }


		[Outlet] ActivatedBox sendAsAttachBox { get; set; }


		[Outlet] AppKit.NSImageView sendAsAttachImage { get; set; }


		[Outlet] AppKit.NSTextField sendAsAttachText { get; set; }


		[Outlet] ActivatedBox shareLinkBox { get; set; }


		[Outlet] AppKit.NSImageView shareLinkImage { get; set; }


		[Outlet] AppKit.NSTextField shareLinkInfoLabel { get; set; }


		[Outlet] AppKit.NSTextField shareLinkLabel { get; set; }


		[Outlet] AppKit.NSTextField shareLinkText { get; set; }


		[Outlet] AppKit.NSImageView shareLockImage { get; set; }


		[Outlet] CustomBackgroundNSView sharePage { get; set; }


		[Outlet] CustomBackgroundNSView sharePointPage { get; set; }


		[Outlet] AppKit.NSTextField sharePointPageTitle { get; set; }


		[Outlet] ActivatedBox sharePointSettingsButton { get; set; }


		[Outlet] AppKit.NSImageView sharePointSettingsImage { get; set; }


		[Outlet] AppKit.NSTextField sharePointSettingsImageTitle { get; set; }


		[Outlet] AppKit.NSTextField sharePointSettingsLabel { get; set; }


		[Outlet] AppKit.NSTextField sharePointSettingsTitle { get; set; }


		[Outlet] AppKit.NSScrollView shareScrollView { get; set; }


		[Outlet] ActivatedBox showProjectStatusShortcutAttachedBox { get; set; }


		[Outlet] AppKit.NSTextField showProjectStatusShortcutBoxLabel { get; set; }


		[Outlet] AppKit.NSImageView showProjectStatusShortcutImage { get; set; }


		[Outlet] AppKit.NSTextField showProjectStatusShortcutInfoLabel { get; set; }


		[Outlet] AppKit.NSTextField showProjectStatusShortcutLabel { get; set; }


		[Outlet] AppKit.NSTextField siriAskHelpLabel { get; set; }


		[Outlet] CustomBackgroundNSView siriPage { get; set; }


		[Outlet] AppKit.NSScrollView siriScrollView { get; set; }


		[Outlet] AppKit.NSTextField siriShortcutsInfoLabel { get; set; }


		[Outlet] AppKit.NSButton siriTapHereButton { get; set; }


		[Outlet] Velvario.ProjectMac.CustomViews.CustomControls.TemplateBox softwareDevelopmentBox { get; set; }


		[Outlet] Velvario.ProjectMac.CustomViews.CustomControls.TemplateBox stageGateProcessBox { get; set; }


		[Outlet] ActivatedBox subInfoBuyMoreBox { get; set; }


		[Outlet] AppKit.NSImageView subInfoBuyMoreImage { get; set; }


		[Outlet] AppKit.NSTextField subInfoBuyMoreImageTitle { get; set; }


		[Outlet] AppKit.NSTextField subInfoBuyMoreLabel { get; set; }


		[Outlet] AppKit.NSTextField subInfoBuyMoreTitle { get; set; }


		[Outlet] AppKit.NSView subInfoContainer { get; set; }


		[Outlet] AppKit.NSImageView subInfoLoadingImage { get; set; }


		[Outlet] AppKit.NSTextField subInfoQtyAssig { get; set; }


		[Outlet] AppKit.NSTextField subInfoQtyAssigLabel { get; set; }


		[Outlet] AppKit.NSTextField subInfoQtyAvail { get; set; }


		[Outlet] AppKit.NSTextField subInfoQtyAvailLabel { get; set; }


		[Outlet] AppKit.NSTextField subInfoQtyPurch { get; set; }


		[Outlet] AppKit.NSTextField subInfoQtyPurchLabel { get; set; }


		[Outlet] ActivatedBox subInfoRenewBox { get; set; }


		[Outlet] AppKit.NSImageView subInfoRenewImage { get; set; }


		[Outlet] AppKit.NSTextField subInfoRenewImageTitle { get; set; }


		[Outlet] AppKit.NSTextField subInfoRenewLabel { get; set; }


		[Outlet] AppKit.NSTextField subInfoRenewTitle { get; set; }


		[Outlet] AppKit.NSTextField subInfoSubEnd { get; set; }


		[Outlet] AppKit.NSTextField subInfoSubEndLabel { get; set; }


		[Outlet] AppKit.NSTextField subInfoSubLeft { get; set; }


		[Outlet] AppKit.NSTextField subInfoSubStart { get; set; }


		[Outlet] AppKit.NSTextField subInfoSubStartLabel { get; set; }


		[Outlet] AppKit.NSTextField subInfoSubType { get; set; }


		[Outlet] AppKit.NSTextField subInfoSubTypeLabel { get; set; }


		[Outlet] AppKit.NSTextField subInfoTitle { get; set; }


		[Outlet] ActivatedBox subInfoUpgrBox { get; set; }


		[Outlet] AppKit.NSImageView subInfoUpgrImage { get; set; }


		[Outlet] AppKit.NSTextField subInfoUpgrImageTitle { get; set; }


		[Outlet] AppKit.NSTextField subInfoUpgrLabel { get; set; }


		[Outlet] AppKit.NSTextField subInfoUpgrTitle { get; set; }


		[Outlet] Velvario.ProjectMac.CustomViews.SearchTemplatesPage.TemplatesSuggestionsView suggestionsView { get; set; }


		[Outlet] AppKit.NSTextField titlePage { get; set; }


		[Outlet] Velvario.ProjectMac.CustomViews.CustomControls.TemplateBox trainingRolloutBox { get; set; }


		[Outlet] CustomBackgroundNSView upgradeToBusinessButton { get; set; }


		[Outlet] Velvario.ProjectMac.CustomViews.CustomControls.TemplateBox waterfallProjectBox { get; set; }
	}
}
