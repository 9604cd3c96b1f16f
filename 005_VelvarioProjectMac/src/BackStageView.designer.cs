using System.CodeDom.Compiler;
using Foundation;

namespace Velvario.ProjectMac
{
	public partial class BackStageView
	{
		[Outlet]
		AppKit.NSTextField accountInfoSubStart { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoSubStartLabel { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoSubType { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoSubTypeLabel { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoSubTypeLeft { get; set; }

		[Outlet]
		AppKit.NSTextField accountInfoTitle { get; set; }

		[Outlet]
		AppKit.NSOutlineView accountList { get; set; }

		[Outlet]
		AppKit.NSImageView accountLoadingImage { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomBackgroundNSView accountPage { get; set; }

		[Outlet]
		AppKit.NSView accountPageContainer { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomBackgroundNSView accountPageOld { get; set; }

		[Outlet]
		AppKit.NSScrollView accountScrollView { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomViews.CustomControls.TemplateBox annualProjectBox { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomViews.CustomControls.TemplateBox blankProjectBox { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomViews.CustomControls.TemplateBox blankProjectGlobalSettingsBox { get; set; }

		[Outlet]
		AppKit.NSBox box { get; set; }

		[Outlet]
		AppKit.NSButton clearHistoryButton { get; set; }

		[Outlet]
		AppKit.NSClipView clipView { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomViews.CustomControls.TemplateBox commercialProjectBox { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomViews.CustomControls.TemplateBox customerServiceBox { get; set; }

		[Outlet]
		AppKit.NSTextField emailInfoLabel { get; set; }

		[Outlet]
		AppKit.NSTextField emailLabel { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox emailLinkBox { get; set; }

		[Outlet]
		AppKit.NSImageView emailLinkImage { get; set; }

		[Outlet]
		AppKit.NSTextField emailLinkInfoLabel { get; set; }

		[Outlet]
		AppKit.NSTextField emailLinkLabel { get; set; }

		[Outlet]
		AppKit.NSTextField emailLinkText { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox entReportsBox { get; set; }

		[Outlet]
		AppKit.NSImageView entReportsImage { get; set; }

		[Outlet]
		AppKit.NSTextField entReportsImageTitle { get; set; }

		[Outlet]
		AppKit.NSTextField entReportsLabel { get; set; }

		[Outlet]
		AppKit.NSTextField entReportsTitle { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox exportDashboard { get; set; }

		[Outlet]
		AppKit.NSImageView exportDashboardImage { get; set; }

		[Outlet]
		AppKit.NSTextField exportDashboardLabel { get; set; }

		[Outlet]
		AppKit.NSTextField exportDashboardLabel1 { get; set; }

		[Outlet]
		AppKit.NSTextField exportDashboardLabel2 { get; set; }

		[Outlet]
		AppKit.NSTextField exportDashboardLabelTitle { get; set; }

		[Outlet]
		AppKit.NSImageView exportDashboardLock { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomBackgroundNSView exportPage { get; set; }

		[Outlet]
		AppKit.NSScrollView exportScrollView { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox exportToExcel { get; set; }

		[Outlet]
		AppKit.NSImageView exportToExcelImage { get; set; }

		[Outlet]
		AppKit.NSTextField exportToExcelLabel { get; set; }

		[Outlet]
		AppKit.NSTextField exportToExcelLabel1 { get; set; }

		[Outlet]
		AppKit.NSTextField exportToExcelLabel2 { get; set; }

		[Outlet]
		AppKit.NSTextField exportToExcelLabelTitle { get; set; }

		[Outlet]
		AppKit.NSImageView exportToExcelLock { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox exportToImage { get; set; }

		[Outlet]
		AppKit.NSImageView exportToImageImg { get; set; }

		[Outlet]
		AppKit.NSTextField exportToImageLabel { get; set; }

		[Outlet]
		AppKit.NSTextField exportToImageLabel1 { get; set; }

		[Outlet]
		AppKit.NSTextField exportToImageLabel2 { get; set; }

		[Outlet]
		AppKit.NSTextField exportToImageLabelTitle { get; set; }

		[Outlet]
		AppKit.NSImageView exportToImageLock { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox exportToMpp { get; set; }

		[Outlet]
		AppKit.NSImageView exportToMppImage { get; set; }

		[Outlet]
		AppKit.NSTextField exportToMppLabel { get; set; }

		[Outlet]
		AppKit.NSTextField exportToMppLabel1 { get; set; }

		[Outlet]
		AppKit.NSTextField exportToMppLabel2 { get; set; }

		[Outlet]
		AppKit.NSTextField exportToMppLabelTitle { get; set; }

		[Outlet]
		AppKit.NSImageView exportToMppLock { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox exportToPdf { get; set; }

		[Outlet]
		AppKit.NSImageView exportToPdfImage { get; set; }

		[Outlet]
		AppKit.NSTextField exportToPdfLabel { get; set; }

		[Outlet]
		AppKit.NSTextField exportToPDFLabel1 { get; set; }

		[Outlet]
		AppKit.NSTextField exportToPDFLabel2 { get; set; }

		[Outlet]
		AppKit.NSTextField exportToPDFLabelTitle { get; set; }

		[Outlet]
		AppKit.NSImageView exportToPdfLock { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox exportToXml { get; set; }

		[Outlet]
		AppKit.NSImageView exportToXmlImage { get; set; }

		[Outlet]
		AppKit.NSTextField exportToXmlLabel { get; set; }

		[Outlet]
		AppKit.NSTextField exportToXmlLabel1 { get; set; }

		[Outlet]
		AppKit.NSTextField exportToXmlLabel2 { get; set; }

		[Outlet]
		AppKit.NSTextField exportToXmlLabelTitle { get; set; }

		[Outlet]
		AppKit.NSImageView exportToXmlLock { get; set; }

		[Outlet]
		AppKit.NSImageView homeAccImage { get; set; }

		[Outlet]
		AppKit.NSTextField homeAccImageTitle { get; set; }

		[Outlet]
		AppKit.NSTextField homeAccLabel { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox homeAccountBox { get; set; }

		[Outlet]
		AppKit.NSTextField homeAccTitle { get; set; }

		[Outlet]
		AppKit.NSButton homeBlankProjButton { get; set; }

		[Outlet]
		AppKit.NSButton homeBlankProjGlobalSetButton { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox homeDashboardBox { get; set; }

		[Outlet]
		AppKit.NSImageView homeDashImage { get; set; }

		[Outlet]
		AppKit.NSTextField homeDashImageTitle { get; set; }

		[Outlet]
		AppKit.NSTextField homeDashLabel { get; set; }

		[Outlet]
		AppKit.NSTextField homeDashTitle { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox homeMyTasksBox { get; set; }

		[Outlet]
		AppKit.NSImageView homeMyTasksImage { get; set; }

		[Outlet]
		AppKit.NSTextField homeMyTasksLabel { get; set; }

		[Outlet]
		AppKit.NSTextField homeMyTasksTitle { get; set; }

		[Outlet]
		AppKit.NSTextField homeMyTasksTitleBox { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomBackgroundNSView homePage { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox homePortfoliosBox { get; set; }

		[Outlet]
		AppKit.NSImageView homePortfoliosImage { get; set; }

		[Outlet]
		AppKit.NSTextField homePortfoliosLabel { get; set; }

		[Outlet]
		AppKit.NSTextField homePortfoliosTitle { get; set; }

		[Outlet]
		AppKit.NSTextField homePortfoliosTitleBox { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox homeProjectsBox { get; set; }

		[Outlet]
		AppKit.NSImageView homeProjectsImage { get; set; }

		[Outlet]
		AppKit.NSTextField homeProjectsImgTitle { get; set; }

		[Outlet]
		AppKit.NSTextField homeProjectsLabel { get; set; }

		[Outlet]
		AppKit.NSTextField homeProjectsTitle { get; set; }

		[Outlet]
		AppKit.NSButton homeProjFromTemplates { get; set; }

		[Outlet]
		AppKit.NSScrollView homeScrollView { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox homeTeamBox { get; set; }

		[Outlet]
		AppKit.NSImageView homeTeamImage { get; set; }

		[Outlet]
		AppKit.NSTextField homeTeamImgTitle { get; set; }

		[Outlet]
		AppKit.NSTextField homeTeamLabel { get; set; }

		[Outlet]
		AppKit.NSTextField homeTeamTitle { get; set; }

		[Outlet]
		AppKit.NSView importExportContainer { get; set; }

		[Outlet]
		AppKit.NSOutlineView importExportList { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomBackgroundNSView importExportPage { get; set; }

		[Outlet]
		AppKit.NSTextField importExportSubtitle { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox importFromExcel { get; set; }

		[Outlet]
		AppKit.NSImageView importFromExcelImage { get; set; }

		[Outlet]
		AppKit.NSTextField importFromExcelLabel { get; set; }

		[Outlet]
		AppKit.NSTextField importFromExcelLabelTitle { get; set; }

		[Outlet]
		AppKit.NSTextField importFromExcelTitle { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox importFromMindManager { get; set; }

		[Outlet]
		AppKit.NSImageView importFromMindManagerImage { get; set; }

		[Outlet]
		AppKit.NSTextField importFromMindManagerLabel { get; set; }

		[Outlet]
		AppKit.NSTextField importFromMindManagerLabelTitle { get; set; }

		[Outlet]
		AppKit.NSTextField importFromMindManagerTitle { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox importFromSmartsheet { get; set; }

		[Outlet]
		AppKit.NSImageView importFromSmartsheetImage { get; set; }

		[Outlet]
		AppKit.NSTextField importFromSmartsheetLabel { get; set; }

		[Outlet]
		AppKit.NSTextField importFromSmartsheetLabelTitle { get; set; }

		[Outlet]
		AppKit.NSTextField importFromSmartsheetTitle { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox importFromXMind { get; set; }

		[Outlet]
		AppKit.NSImageView importFromXMindImage { get; set; }

		[Outlet]
		AppKit.NSTextField importFromXMindLabel { get; set; }

		[Outlet]
		AppKit.NSTextField importFromXMindLabelTitle { get; set; }

		[Outlet]
		AppKit.NSTextField importFromXMindTitle { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox importFromXml { get; set; }

		[Outlet]
		AppKit.NSImageView importFromXmlImage { get; set; }

		[Outlet]
		AppKit.NSTextField importFromXmlLabel { get; set; }

		[Outlet]
		AppKit.NSTextField importFromXmlLabelTitle { get; set; }

		[Outlet]
		AppKit.NSTextField importFromXmlTitle { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomBackgroundNSView importPage { get; set; }

		[Outlet]
		AppKit.NSScrollView importScrollView { get; set; }

		[Outlet]
		AppKit.NSTextField infoCurrentDateLabel { get; set; }

		[Outlet]
		AppKit.NSTextField infoCurrentDateValue { get; set; }

		[Outlet]
		AppKit.NSTextField infoFinishDateLabel { get; set; }

		[Outlet]
		AppKit.NSTextField infoFinishDateValue { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox infoGoalsBox { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomBackgroundNSView infoPage { get; set; }

		[Outlet]
		AppKit.NSTextField infoPriorityLabel { get; set; }

		[Outlet]
		AppKit.NSTextField infoPriorityValue { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox infoProjectActivBox { get; set; }

		[Outlet]
		AppKit.NSImageView infoProjectActivImage { get; set; }

		[Outlet]
		AppKit.NSTextField infoProjectActivImageTitle { get; set; }

		[Outlet]
		AppKit.NSTextField infoProjectActivLabel { get; set; }

		[Outlet]
		AppKit.NSTextField infoProjectActivTitle { get; set; }

		[Outlet]
		AppKit.NSTextField infoProjectCalendarLabel { get; set; }

		[Outlet]
		AppKit.NSTextField infoProjectCalendarValue { get; set; }

		[Outlet]
		AppKit.NSView infoProjectGoalsBox { get; set; }

		[Outlet]
		AppKit.NSImageCell infoProjectGoalsImg { get; set; }

		[Outlet]
		AppKit.NSTextField infoProjectGoalsImgTitle { get; set; }

		[Outlet]
		AppKit.NSTextField infoProjectGoalsLabel { get; set; }

		[Outlet]
		AppKit.NSTextField infoProjectGoalsTitle { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox infoProjectInfoBox { get; set; }

		[Outlet]
		AppKit.NSImageView infoProjectInfoImage { get; set; }

		[Outlet]
		AppKit.NSTextField infoProjectInfoImageTitle { get; set; }

		[Outlet]
		AppKit.NSTextField infoProjectInfoLabel { get; set; }

		[Outlet]
		AppKit.NSTextField infoProjectInfoTitle { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox infoProjectOptBox { get; set; }

		[Outlet]
		AppKit.NSImageView infoProjectOptImage { get; set; }

		[Outlet]
		AppKit.NSTextField infoProjectOptImageTitle { get; set; }

		[Outlet]
		AppKit.NSTextField infoProjectOptLabel { get; set; }

		[Outlet]
		AppKit.NSTextField infoProjectOptTitle { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox infoProjectStatBox { get; set; }

		[Outlet]
		AppKit.NSImageView infoProjectStatImage { get; set; }

		[Outlet]
		AppKit.NSTextField infoProjectStatImageTitle { get; set; }

		[Outlet]
		AppKit.NSTextField infoProjectStatLabel { get; set; }

		[Outlet]
		AppKit.NSTextField infoProjectStatTitle { get; set; }

		[Outlet]
		AppKit.NSTextField infoProjectStatusSecondLabel { get; set; }

		[Outlet]
		AppKit.NSTextField infoScheduleFromLabel { get; set; }

		[Outlet]
		AppKit.NSTextField infoScheduleFromValue { get; set; }

		[Outlet]
		AppKit.NSScrollView infoScrollView { get; set; }

		[Outlet]
		AppKit.NSScrollView infoScrollViewProjectStatus { get; set; }

		[Outlet]
		AppKit.NSTextField infoStartDateLabel { get; set; }

		[Outlet]
		AppKit.NSTextField infoStartDateValue { get; set; }

		[Outlet]
		AppKit.NSTextField infoStatusDateLabel { get; set; }

		[Outlet]
		AppKit.NSTextField infoStatusDateValue { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox infoStatusReportBox { get; set; }

		[Outlet]
		AppKit.NSImageView infoStatusReportImg { get; set; }

		[Outlet]
		AppKit.NSTextField infoStatusReportImgTitle { get; set; }

		[Outlet]
		AppKit.NSTextField infoStatusReportLabel { get; set; }

		[Outlet]
		AppKit.NSTextField infoStatusReportTitle { get; set; }

		[Outlet]
		AppKit.NSView innerView { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomViews.CustomControls.TemplateBox kanbanProjectBox { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomViews.CustomControls.TemplateBox managementInsituteBox { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomViews.CustomControls.TemplateBox marketResearchBox { get; set; }

		[Outlet]
		AppKit.NSOutlineView menu { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomViews.CustomControls.TemplateBox mergerProjectBox { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomViews.CustomControls.TemplateBox newBusinessBox { get; set; }

		[Outlet]
		AppKit.NSView newFileContainerview { get; set; }

		[Outlet]
		AppKit.NSScrollView newFileScrollView { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomViews.CustomControls.TemplateBox newFromExcelBox { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomViews.CustomControls.TemplateBox newFromExistingBox { get; set; }

		[Outlet]
		AppKit.NSView newPage { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox newPMOBox { get; set; }

		[Outlet]
		AppKit.NSImageView newPMOImage { get; set; }

		[Outlet]
		AppKit.NSTextField newPMOLabel { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomViews.CustomControls.TemplateBox newPmoTemplateBox { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomViews.CustomControls.SearchTextField newSearchTextField { get; set; }

		[Outlet]
		AppKit.NSOutlineView openFromList { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox openFromProjectButton { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox openFromSharePointButton { get; set; }

		[Outlet]
		AppKit.NSImageView openFromSharePointImage { get; set; }

		[Outlet]
		AppKit.NSTextField openFromSharePointImageTitle { get; set; }

		[Outlet]
		AppKit.NSTextField openFromSharePointLabel { get; set; }

		[Outlet]
		AppKit.NSTextField openFromSharePointTitle { get; set; }

		[Outlet]
		AppKit.NSView openPage { get; set; }

		[Outlet]
		AppKit.NSView openPageContainer { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox openProjectShortcutAttachedBox { get; set; }

		[Outlet]
		AppKit.NSTextField openProjectShortcutBoxLabel { get; set; }

		[Outlet]
		AppKit.NSImageView openProjectShortcutImage { get; set; }

		[Outlet]
		AppKit.NSTextField openProjectShortcutInfoLabel { get; set; }

		[Outlet]
		AppKit.NSTextField openProjectShortcutLabel { get; set; }

		[Outlet]
		AppKit.NSScrollView openScrollView { get; set; }

		[Outlet]
		AppKit.NSButton openUnsavedProjectButton { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomBackgroundNSView organizationInformationPage { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox organizationTemplateBox { get; set; }

		[Outlet]
		AppKit.NSTextField organizationTemplateDescription { get; set; }

		[Outlet]
		AppKit.NSTextField organizationTemplateFullTitle { get; set; }

		[Outlet]
		AppKit.NSImageView organizationTemplateIcon { get; set; }

		[Outlet]
		AppKit.NSImageView organizationTemplateLock { get; set; }

		[Outlet]
		AppKit.NSTextField organizationTemplateTitle { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox organizerBox { get; set; }

		[Outlet]
		AppKit.NSTextField organizerDescription { get; set; }

		[Outlet]
		AppKit.NSTextField organizerFullTitle { get; set; }

		[Outlet]
		AppKit.NSImageView organizerImageView { get; set; }

		[Outlet]
		AppKit.NSTextField organizerTitle { get; set; }

		[Outlet]
		AppKit.NSTextField orgInfoBusinessName { get; set; }

		[Outlet]
		AppKit.NSTextField orgInfoBussinesNameLabel { get; set; }

		[Outlet]
		AppKit.NSView orgInfoContainer { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox orgInfoDivisionsBox { get; set; }

		[Outlet]
		AppKit.NSImageView orgInfoDivisionsImage { get; set; }

		[Outlet]
		AppKit.NSTextField orgInfoDivisionsImageTitle { get; set; }

		[Outlet]
		AppKit.NSTextField orgInfoDivisionsLabel { get; set; }

		[Outlet]
		AppKit.NSTextField orgInfoDivisionsTitle { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox orgInfoGlobalBox { get; set; }

		[Outlet]
		AppKit.NSImageView orgInfoGlobalImage { get; set; }

		[Outlet]
		AppKit.NSTextField orgInfoGlobalImageTitle { get; set; }

		[Outlet]
		AppKit.NSTextField orgInfoGlobalLabel { get; set; }

		[Outlet]
		AppKit.NSTextField orgInfoGlobalTitle { get; set; }

		[Outlet]
		AppKit.NSImageView orgInfoLoadingImage { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox orgInfoPortfoliosBox { get; set; }

		[Outlet]
		AppKit.NSImageView orgInfoPortfoliosImage { get; set; }

		[Outlet]
		AppKit.NSTextField orgInfoPortfoliosLabel { get; set; }

		[Outlet]
		AppKit.NSTextField orgInfoPortfoliosTitle { get; set; }

		[Outlet]
		AppKit.NSTextField orgInfoPortfoliosTitleBox { get; set; }

		[Outlet]
		Velvario.ProjectMac.ActivatedBox orgInfoPurchBox { get; set; }

		[Outlet]
		AppKit.NSImageView orgInfoPurchImage { get; set; }

		[Outlet]
		AppKit.NSTextField orgInfoPurchImageTitle { get; set; }

		[Outlet]
		AppKit.NSTextField orgInfoPurchLabel { get; set; }

		[Outlet]
		AppKit.NSTextField orgInfoPurchTitle { get; set; }
	}
}
