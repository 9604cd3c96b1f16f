namespace Velvario.ProjectMac
{
	public partial class BackStageView
	{
		void ReleaseDesignerOutlets ()
		{
			if (accountClipView != null) {
				accountClipView.Dispose ();
				accountClipView = null;
			}

			if (accountInfoAdmin != null) {
				accountInfoAdmin.Dispose ();
				accountInfoAdmin = null;
			}

			if (accountInfoAdminLabel != null) {
				accountInfoAdminLabel.Dispose ();
				accountInfoAdminLabel = null;
			}

			if (accountInfoCancelBox != null) {
				accountInfoCancelBox.Dispose ();
				accountInfoCancelBox = null;
			}

			if (accountInfoCancelImage != null) {
				accountInfoCancelImage.Dispose ();
				accountInfoCancelImage = null;
			}

			if (accountInfoCancelImageTitle != null) {
				accountInfoCancelImageTitle.Dispose ();
				accountInfoCancelImageTitle = null;
			}

			if (accountInfoCancelLabel != null) {
				accountInfoCancelLabel.Dispose ();
				accountInfoCancelLabel = null;
			}

			if (accountInfoCancelTitle != null) {
				accountInfoCancelTitle.Dispose ();
				accountInfoCancelTitle = null;
			}

			if (accountInfoCancelTrialBox != null) {
				accountInfoCancelTrialBox.Dispose ();
				accountInfoCancelTrialBox = null;
			}

			if (accountInfoCancelTrialImage != null) {
				accountInfoCancelTrialImage.Dispose ();
				accountInfoCancelTrialImage = null;
			}

			if (accountInfoCancelTrialImageTitle != null) {
				accountInfoCancelTrialImageTitle.Dispose ();
				accountInfoCancelTrialImageTitle = null;
			}

			if (accountInfoCancelTrialLabel != null) {
				accountInfoCancelTrialLabel.Dispose ();
				accountInfoCancelTrialLabel = null;
			}

			if (accountInfoCancelTrialTitle != null) {
				accountInfoCancelTrialTitle.Dispose ();
				accountInfoCancelTrialTitle = null;
			}

			if (accountInfoChangeBox != null) {
				accountInfoChangeBox.Dispose ();
				accountInfoChangeBox = null;
			}

			if (accountInfoChangeImage != null) {
				accountInfoChangeImage.Dispose ();
				accountInfoChangeImage = null;
			}

			if (accountInfoChangeImageTitle != null) {
				accountInfoChangeImageTitle.Dispose ();
				accountInfoChangeImageTitle = null;
			}

			if (accountInfoChangeLabel != null) {
				accountInfoChangeLabel.Dispose ();
				accountInfoChangeLabel = null;
			}

			if (accountInfoChangeTitle != null) {
				accountInfoChangeTitle.Dispose ();
				accountInfoChangeTitle = null;
			}

			if (accountInfoContainer != null) {
				accountInfoContainer.Dispose ();
				accountInfoContainer = null;
			}

			if (accountInfoEmail != null) {
				accountInfoEmail.Dispose ();
				accountInfoEmail = null;
			}

			if (accountInfoEmailLabel != null) {
				accountInfoEmailLabel.Dispose ();
				accountInfoEmailLabel = null;
			}

			if (accountInfoName != null) {
				accountInfoName.Dispose ();
				accountInfoName = null;
			}

			if (accountInfoNameLabel != null) {
				accountInfoNameLabel.Dispose ();
				accountInfoNameLabel = null;
			}

			if (accountInfoPurchBox != null) {
				accountInfoPurchBox.Dispose ();
				accountInfoPurchBox = null;
			}

			if (accountInfoPurchImage != null) {
				accountInfoPurchImage.Dispose ();
				accountInfoPurchImage = null;
			}

			if (accountInfoPurchImageTitle != null) {
				accountInfoPurchImageTitle.Dispose ();
				accountInfoPurchImageTitle = null;
			}

			if (accountInfoPurchLabel != null) {
				accountInfoPurchLabel.Dispose ();
				accountInfoPurchLabel = null;
			}

			if (accountInfoPurchTitle != null) {
				accountInfoPurchTitle.Dispose ();
				accountInfoPurchTitle = null;
			}

			if (accountInfoQtyAssign != null) {
				accountInfoQtyAssign.Dispose ();
				accountInfoQtyAssign = null;
			}

			if (accountInfoQtyAssignLabel != null) {
				accountInfoQtyAssignLabel.Dispose ();
				accountInfoQtyAssignLabel = null;
			}

			if (accountInfoQtyAvail != null) {
				accountInfoQtyAvail.Dispose ();
				accountInfoQtyAvail = null;
			}

			if (accountInfoQtyAvailLabel != null) {
				accountInfoQtyAvailLabel.Dispose ();
				accountInfoQtyAvailLabel = null;
			}

			if (accountInfoQtyPurch != null) {
				accountInfoQtyPurch.Dispose ();
				accountInfoQtyPurch = null;
			}

			if (accountInfoQtyPurchLabel != null) {
				accountInfoQtyPurchLabel.Dispose ();
				accountInfoQtyPurchLabel = null;
			}

			if (accountInfoRestoreBox != null) {
				accountInfoRestoreBox.Dispose ();
				accountInfoRestoreBox = null;
			}

			if (accountInfoRestoreImage != null) {
				accountInfoRestoreImage.Dispose ();
				accountInfoRestoreImage = null;
			}

			if (accountInfoRestoreImageTitle != null) {
				accountInfoRestoreImageTitle.Dispose ();
				accountInfoRestoreImageTitle = null;
			}

			if (accountInfoRestoreLabel != null) {
				accountInfoRestoreLabel.Dispose ();
				accountInfoRestoreLabel = null;
			}

			if (accountInfoRestoreTitle != null) {
				accountInfoRestoreTitle.Dispose ();
				accountInfoRestoreTitle = null;
			}

			if (accountInformationPage != null) {
				accountInformationPage.Dispose ();
				accountInformationPage = null;
			}

			if (accountInfoRole != null) {
				accountInfoRole.Dispose ();
				accountInfoRole = null;
			}

			if (accountInfoRoleLabel != null) {
				accountInfoRoleLabel.Dispose ();
				accountInfoRoleLabel = null;
			}

			if (accountInfoSubEnd != null) {
				accountInfoSubEnd.Dispose ();
				accountInfoSubEnd = null;
			}

			if (accountInfoSubEndLabel != null) {
				accountInfoSubEndLabel.Dispose ();
				accountInfoSubEndLabel = null;
			}

			if (accountInfoSubStart != null) {
				accountInfoSubStart.Dispose ();
				accountInfoSubStart = null;
			}

			if (accountInfoSubStartLabel != null) {
				accountInfoSubStartLabel.Dispose ();
				accountInfoSubStartLabel = null;
			}

			if (accountInfoSubType != null) {
				accountInfoSubType.Dispose ();
				accountInfoSubType = null;
			}

			if (accountInfoSubTypeLabel != null) {
				accountInfoSubTypeLabel.Dispose ();
				accountInfoSubTypeLabel = null;
			}

			if (accountInfoSubTypeLeft != null) {
				accountInfoSubTypeLeft.Dispose ();
				accountInfoSubTypeLeft = null;
			}

			if (accountInfoTitle != null) {
				accountInfoTitle.Dispose ();
				accountInfoTitle = null;
			}

			if (accountList != null) {
				accountList.Dispose ();
				accountList = null;
			}

			if (accountLoadingImage != null) {
				accountLoadingImage.Dispose ();
				accountLoadingImage = null;
			}

			if (accountPage != null) {
				accountPage.Dispose ();
				accountPage = null;
			}

			if (accountPageContainer != null) {
				accountPageContainer.Dispose ();
				accountPageContainer = null;
			}

			if (accountPageOld != null) {
				accountPageOld.Dispose ();
				accountPageOld = null;
			}

			if (accountScrollView != null) {
				accountScrollView.Dispose ();
				accountScrollView = null;
			}

			if (annualProjectBox != null) {
				annualProjectBox.Dispose ();
				annualProjectBox = null;
			}

			if (blankProjectBox != null) {
				blankProjectBox.Dispose ();
				blankProjectBox = null;
			}

			if (blankProjectGlobalSettingsBox != null) {
				blankProjectGlobalSettingsBox.Dispose ();
				blankProjectGlobalSettingsBox = null;
			}

			if (box != null) {
				box.Dispose ();
				box = null;
			}

			if (clearHistoryButton != null) {
				clearHistoryButton.Dispose ();
				clearHistoryButton = null;
			}

			if (clipView != null) {
				clipView.Dispose ();
				clipView = null;
			}

			if (commercialProjectBox != null) {
				commercialProjectBox.Dispose ();
				commercialProjectBox = null;
			}

			if (customerServiceBox != null) {
				customerServiceBox.Dispose ();
				customerServiceBox = null;
			}

			if (emailInfoLabel != null) {
				emailInfoLabel.Dispose ();
				emailInfoLabel = null;
			}

			if (emailLabel != null) {
				emailLabel.Dispose ();
				emailLabel = null;
			}

			if (emailLinkBox != null) {
				emailLinkBox.Dispose ();
				emailLinkBox = null;
			}

			if (emailLinkImage != null) {
				emailLinkImage.Dispose ();
				emailLinkImage = null;
			}

			if (emailLinkInfoLabel != null) {
				emailLinkInfoLabel.Dispose ();
				emailLinkInfoLabel = null;
			}

			if (emailLinkLabel != null) {
				emailLinkLabel.Dispose ();
				emailLinkLabel = null;
			}

			if (emailLinkText != null) {
				emailLinkText.Dispose ();
				emailLinkText = null;
			}

			if (entReportsBox != null) {
				entReportsBox.Dispose ();
				entReportsBox = null;
			}

			if (entReportsImage != null) {
				entReportsImage.Dispose ();
				entReportsImage = null;
			}

			if (entReportsImageTitle != null) {
				entReportsImageTitle.Dispose ();
				entReportsImageTitle = null;
			}

			if (entReportsLabel != null) {
				entReportsLabel.Dispose ();
				entReportsLabel = null;
			}

			if (entReportsTitle != null) {
				entReportsTitle.Dispose ();
				entReportsTitle = null;
			}

			if (exportDashboard != null) {
				exportDashboard.Dispose ();
				exportDashboard = null;
			}

			if (exportDashboardImage != null) {
				exportDashboardImage.Dispose ();
				exportDashboardImage = null;
			}

			if (exportDashboardLabel != null) {
				exportDashboardLabel.Dispose ();
				exportDashboardLabel = null;
			}

			if (exportDashboardLabel1 != null) {
				exportDashboardLabel1.Dispose ();
				exportDashboardLabel1 = null;
			}

			if (exportDashboardLabel2 != null) {
				exportDashboardLabel2.Dispose ();
				exportDashboardLabel2 = null;
			}

			if (exportDashboardLabelTitle != null) {
				exportDashboardLabelTitle.Dispose ();
				exportDashboardLabelTitle = null;
			}

			if (exportDashboardLock != null) {
				exportDashboardLock.Dispose ();
				exportDashboardLock = null;
			}

			if (exportPage != null) {
				exportPage.Dispose ();
				exportPage = null;
			}

			if (exportScrollView != null) {
				exportScrollView.Dispose ();
				exportScrollView = null;
			}

			if (exportToExcel != null) {
				exportToExcel.Dispose ();
				exportToExcel = null;
			}

			if (exportToExcelImage != null) {
				exportToExcelImage.Dispose ();
				exportToExcelImage = null;
			}

			if (exportToExcelLabel != null) {
				exportToExcelLabel.Dispose ();
				exportToExcelLabel = null;
			}

			if (exportToExcelLabel1 != null) {
				exportToExcelLabel1.Dispose ();
				exportToExcelLabel1 = null;
			}

			if (exportToExcelLabel2 != null) {
				exportToExcelLabel2.Dispose ();
				exportToExcelLabel2 = null;
			}

			if (exportToExcelLabelTitle != null) {
				exportToExcelLabelTitle.Dispose ();
				exportToExcelLabelTitle = null;
			}

			if (exportToExcelLock != null) {
				exportToExcelLock.Dispose ();
				exportToExcelLock = null;
			}

			if (exportToImage != null) {
				exportToImage.Dispose ();
				exportToImage = null;
			}

			if (exportToImageImg != null) {
				exportToImageImg.Dispose ();
				exportToImageImg = null;
			}

			if (exportToImageLabel != null) {
				exportToImageLabel.Dispose ();
				exportToImageLabel = null;
			}

			if (exportToImageLabel1 != null) {
				exportToImageLabel1.Dispose ();
				exportToImageLabel1 = null;
			}

			if (exportToImageLabel2 != null) {
				exportToImageLabel2.Dispose ();
				exportToImageLabel2 = null;
			}

			if (exportToImageLabelTitle != null) {
				exportToImageLabelTitle.Dispose ();
				exportToImageLabelTitle = null;
			}

			if (exportToImageLock != null) {
				exportToImageLock.Dispose ();
				exportToImageLock = null;
			}

			if (exportToMpp != null) {
				exportToMpp.Dispose ();
				exportToMpp = null;
			}

			if (exportToMppImage != null) {
				exportToMppImage.Dispose ();
				exportToMppImage = null;
			}

			if (exportToMppLabel != null) {
				exportToMppLabel.Dispose ();
				exportToMppLabel = null;
			}

			if (exportToMppLabel1 != null) {
				exportToMppLabel1.Dispose ();
				exportToMppLabel1 = null;
			}

			if (exportToMppLabel2 != null) {
				exportToMppLabel2.Dispose ();
				exportToMppLabel2 = null;
			}

			if (exportToMppLabelTitle != null) {
				exportToMppLabelTitle.Dispose ();
				exportToMppLabelTitle = null;
			}

			if (exportToMppLock != null) {
				exportToMppLock.Dispose ();
				exportToMppLock = null;
			}

			if (exportToPdf != null) {
				exportToPdf.Dispose ();
				exportToPdf = null;
			}

			if (exportToPdfImage != null) {
				exportToPdfImage.Dispose ();
				exportToPdfImage = null;
			}

			if (exportToPdfLabel != null) {
				exportToPdfLabel.Dispose ();
				exportToPdfLabel = null;
			}

			if (exportToPDFLabel1 != null) {
				exportToPDFLabel1.Dispose ();
				exportToPDFLabel1 = null;
			}

			if (exportToPDFLabel2 != null) {
				exportToPDFLabel2.Dispose ();
				exportToPDFLabel2 = null;
			}

			if (exportToPDFLabelTitle != null) {
				exportToPDFLabelTitle.Dispose ();
				exportToPDFLabelTitle = null;
			}

			if (exportToPdfLock != null) {
				exportToPdfLock.Dispose ();
				exportToPdfLock = null;
			}

			if (exportToXml != null) {
				exportToXml.Dispose ();
				exportToXml = null;
			}

			if (exportToXmlImage != null) {
				exportToXmlImage.Dispose ();
				exportToXmlImage = null;
			}

			if (exportToXmlLabel != null) {
				exportToXmlLabel.Dispose ();
				exportToXmlLabel = null;
			}

			if (exportToXmlLabel1 != null) {
				exportToXmlLabel1.Dispose ();
				exportToXmlLabel1 = null;
			}

			if (exportToXmlLabel2 != null) {
				exportToXmlLabel2.Dispose ();
				exportToXmlLabel2 = null;
			}

			if (exportToXmlLabelTitle != null) {
				exportToXmlLabelTitle.Dispose ();
				exportToXmlLabelTitle = null;
			}

			if (exportToXmlLock != null) {
				exportToXmlLock.Dispose ();
				exportToXmlLock = null;
			}

			if (homeAccImage != null) {
				homeAccImage.Dispose ();
				homeAccImage = null;
			}

			if (homeAccImageTitle != null) {
				homeAccImageTitle.Dispose ();
				homeAccImageTitle = null;
			}

			if (homeAccLabel != null) {
				homeAccLabel.Dispose ();
				homeAccLabel = null;
			}

			if (homeAccountBox != null) {
				homeAccountBox.Dispose ();
				homeAccountBox = null;
			}

			if (homeAccTitle != null) {
				homeAccTitle.Dispose ();
				homeAccTitle = null;
			}

			if (homeBlankProjButton != null) {
				homeBlankProjButton.Dispose ();
				homeBlankProjButton = null;
			}

			if (homeBlankProjGlobalSetButton != null) {
				homeBlankProjGlobalSetButton.Dispose ();
				homeBlankProjGlobalSetButton = null;
			}

			if (homeDashboardBox != null) {
				homeDashboardBox.Dispose ();
				homeDashboardBox = null;
			}

			if (homeDashImage != null) {
				homeDashImage.Dispose ();
				homeDashImage = null;
			}

			if (homeDashImageTitle != null) {
				homeDashImageTitle.Dispose ();
				homeDashImageTitle = null;
			}

			if (homeDashLabel != null) {
				homeDashLabel.Dispose ();
				homeDashLabel = null;
			}

			if (homeDashTitle != null) {
				homeDashTitle.Dispose ();
				homeDashTitle = null;
			}

			if (homeMyTasksBox != null) {
				homeMyTasksBox.Dispose ();
				homeMyTasksBox = null;
			}

			if (homeMyTasksImage != null) {
				homeMyTasksImage.Dispose ();
				homeMyTasksImage = null;
			}

			if (homeMyTasksLabel != null) {
				homeMyTasksLabel.Dispose ();
				homeMyTasksLabel = null;
			}

			if (homeMyTasksTitle != null) {
				homeMyTasksTitle.Dispose ();
				homeMyTasksTitle = null;
			}

			if (homeMyTasksTitleBox != null) {
				homeMyTasksTitleBox.Dispose ();
				homeMyTasksTitleBox = null;
			}

			if (homePage != null) {
				homePage.Dispose ();
				homePage = null;
			}

			if (homePortfoliosBox != null) {
				homePortfoliosBox.Dispose ();
				homePortfoliosBox = null;
			}

			if (homePortfoliosImage != null) {
				homePortfoliosImage.Dispose ();
				homePortfoliosImage = null;
			}

			if (homePortfoliosLabel != null) {
				homePortfoliosLabel.Dispose ();
				homePortfoliosLabel = null;
			}

			if (homePortfoliosTitle != null) {
				homePortfoliosTitle.Dispose ();
				homePortfoliosTitle = null;
			}

			if (homePortfoliosTitleBox != null) {
				homePortfoliosTitleBox.Dispose ();
				homePortfoliosTitleBox = null;
			}

			if (homeProjectsBox != null) {
				homeProjectsBox.Dispose ();
				homeProjectsBox = null;
			}

			if (homeProjectsImage != null) {
				homeProjectsImage.Dispose ();
				homeProjectsImage = null;
			}

			if (homeProjectsImgTitle != null) {
				homeProjectsImgTitle.Dispose ();
				homeProjectsImgTitle = null;
			}

			if (homeProjectsLabel != null) {
				homeProjectsLabel.Dispose ();
				homeProjectsLabel = null;
			}

			if (homeProjectsTitle != null) {
				homeProjectsTitle.Dispose ();
				homeProjectsTitle = null;
			}

			if (homeProjFromTemplates != null) {
				homeProjFromTemplates.Dispose ();
				homeProjFromTemplates = null;
			}

			if (homeScrollView != null) {
				homeScrollView.Dispose ();
				homeScrollView = null;
			}

			if (homeTeamBox != null) {
				homeTeamBox.Dispose ();
				homeTeamBox = null;
			}

			if (homeTeamImage != null) {
				homeTeamImage.Dispose ();
				homeTeamImage = null;
			}

			if (homeTeamImgTitle != null) {
				homeTeamImgTitle.Dispose ();
				homeTeamImgTitle = null;
			}

			if (homeTeamLabel != null) {
				homeTeamLabel.Dispose ();
				homeTeamLabel = null;
			}

			if (homeTeamTitle != null) {
				homeTeamTitle.Dispose ();
				homeTeamTitle = null;
			}

			if (importExportContainer != null) {
				importExportContainer.Dispose ();
				importExportContainer = null;
			}

			if (importExportList != null) {
				importExportList.Dispose ();
				importExportList = null;
			}

			if (importExportPage != null) {
				importExportPage.Dispose ();
				importExportPage = null;
			}

			if (importExportSubtitle != null) {
				importExportSubtitle.Dispose ();
				importExportSubtitle = null;
			}

			if (importFromExcel != null) {
				importFromExcel.Dispose ();
				importFromExcel = null;
			}

			if (importFromExcelImage != null) {
				importFromExcelImage.Dispose ();
				importFromExcelImage = null;
			}

			if (importFromExcelLabel != null) {
				importFromExcelLabel.Dispose ();
				importFromExcelLabel = null;
			}

			if (importFromExcelLabelTitle != null) {
				importFromExcelLabelTitle.Dispose ();
				importFromExcelLabelTitle = null;
			}

			if (importFromExcelTitle != null) {
				importFromExcelTitle.Dispose ();
				importFromExcelTitle = null;
			}

			if (importFromMindManager != null) {
				importFromMindManager.Dispose ();
				importFromMindManager = null;
			}

			if (importFromMindManagerImage != null) {
				importFromMindManagerImage.Dispose ();
				importFromMindManagerImage = null;
			}

			if (importFromMindManagerLabel != null) {
				importFromMindManagerLabel.Dispose ();
				importFromMindManagerLabel = null;
			}

			if (importFromMindManagerLabelTitle != null) {
				importFromMindManagerLabelTitle.Dispose ();
				importFromMindManagerLabelTitle = null;
			}

			if (importFromMindManagerTitle != null) {
				importFromMindManagerTitle.Dispose ();
				importFromMindManagerTitle = null;
			}

			if (importFromSmartsheet != null) {
				importFromSmartsheet.Dispose ();
				importFromSmartsheet = null;
			}

			if (importFromSmartsheetImage != null) {
				importFromSmartsheetImage.Dispose ();
				importFromSmartsheetImage = null;
			}

			if (importFromSmartsheetLabel != null) {
				importFromSmartsheetLabel.Dispose ();
				importFromSmartsheetLabel = null;
			}

			if (importFromSmartsheetLabelTitle != null) {
				importFromSmartsheetLabelTitle.Dispose ();
				importFromSmartsheetLabelTitle = null;
			}

			if (importFromSmartsheetTitle != null) {
				importFromSmartsheetTitle.Dispose ();
				importFromSmartsheetTitle = null;
			}

			if (importFromXMind != null) {
				importFromXMind.Dispose ();
				importFromXMind = null;
			}

			if (importFromXMindImage != null) {
				importFromXMindImage.Dispose ();
				importFromXMindImage = null;
			}

			if (importFromXMindLabel != null) {
				importFromXMindLabel.Dispose ();
				importFromXMindLabel = null;
			}

			if (importFromXMindLabelTitle != null) {
				importFromXMindLabelTitle.Dispose ();
				importFromXMindLabelTitle = null;
			}

			if (importFromXMindTitle != null) {
				importFromXMindTitle.Dispose ();
				importFromXMindTitle = null;
			}

			if (importFromXml != null) {
				importFromXml.Dispose ();
				importFromXml = null;
			}

			if (importFromXmlImage != null) {
				importFromXmlImage.Dispose ();
				importFromXmlImage = null;
			}

			if (importFromXmlLabel != null) {
				importFromXmlLabel.Dispose ();
				importFromXmlLabel = null;
			}

			if (importFromXmlLabelTitle != null) {
				importFromXmlLabelTitle.Dispose ();
				importFromXmlLabelTitle = null;
			}

			if (importFromXmlTitle != null) {
				importFromXmlTitle.Dispose ();
				importFromXmlTitle = null;
			}

			if (importPage != null) {
				importPage.Dispose ();
				importPage = null;
			}

			if (importScrollView != null) {
				importScrollView.Dispose ();
				importScrollView = null;
			}

			if (infoCurrentDateLabel != null) {
				infoCurrentDateLabel.Dispose ();
				infoCurrentDateLabel = null;
			}

			if (infoCurrentDateValue != null) {
				infoCurrentDateValue.Dispose ();
				infoCurrentDateValue = null;
			}

			if (infoFinishDateLabel != null) {
				infoFinishDateLabel.Dispose ();
				infoFinishDateLabel = null;
			}

			if (infoFinishDateValue != null) {
				infoFinishDateValue.Dispose ();
				infoFinishDateValue = null;
			}

			if (infoGoalsBox != null) {
				infoGoalsBox.Dispose ();
				infoGoalsBox = null;
			}

			if (infoPage != null) {
				infoPage.Dispose ();
				infoPage = null;
			}

			if (infoPriorityLabel != null) {
				infoPriorityLabel.Dispose ();
				infoPriorityLabel = null;
			}

			if (infoPriorityValue != null) {
				infoPriorityValue.Dispose ();
				infoPriorityValue = null;
			}

			if (infoProjectActivBox != null) {
				infoProjectActivBox.Dispose ();
				infoProjectActivBox = null;
			}

			if (infoProjectActivImage != null) {
				infoProjectActivImage.Dispose ();
				infoProjectActivImage = null;
			}

			if (infoProjectActivImageTitle != null) {
				infoProjectActivImageTitle.Dispose ();
				infoProjectActivImageTitle = null;
			}

			if (infoProjectActivLabel != null) {
				infoProjectActivLabel.Dispose ();
				infoProjectActivLabel = null;
			}

			if (infoProjectActivTitle != null) {
				infoProjectActivTitle.Dispose ();
				infoProjectActivTitle = null;
			}

			if (infoProjectCalendarLabel != null) {
				infoProjectCalendarLabel.Dispose ();
				infoProjectCalendarLabel = null;
			}

			if (infoProjectCalendarValue != null) {
				infoProjectCalendarValue.Dispose ();
				infoProjectCalendarValue = null;
			}

			if (infoProjectGoalsBox != null) {
				infoProjectGoalsBox.Dispose ();
				infoProjectGoalsBox = null;
			}

			if (infoProjectGoalsImg != null) {
				infoProjectGoalsImg.Dispose ();
				infoProjectGoalsImg = null;
			}

			if (infoProjectGoalsImgTitle != null) {
				infoProjectGoalsImgTitle.Dispose ();
				infoProjectGoalsImgTitle = null;
			}

			if (infoProjectGoalsLabel != null) {
				infoProjectGoalsLabel.Dispose ();
				infoProjectGoalsLabel = null;
			}

			if (infoProjectGoalsTitle != null) {
				infoProjectGoalsTitle.Dispose ();
				infoProjectGoalsTitle = null;
			}

			if (infoProjectInfoBox != null) {
				infoProjectInfoBox.Dispose ();
				infoProjectInfoBox = null;
			}

			if (infoProjectInfoImage != null) {
				infoProjectInfoImage.Dispose ();
				infoProjectInfoImage = null;
			}

			if (infoProjectInfoImageTitle != null) {
				infoProjectInfoImageTitle.Dispose ();
				infoProjectInfoImageTitle = null;
			}

			if (infoProjectInfoLabel != null) {
				infoProjectInfoLabel.Dispose ();
				infoProjectInfoLabel = null;
			}

			if (infoProjectInfoTitle != null) {
				infoProjectInfoTitle.Dispose ();
				infoProjectInfoTitle = null;
			}

			if (infoProjectOptBox != null) {
				infoProjectOptBox.Dispose ();
				infoProjectOptBox = null;
			}

			if (infoProjectOptImage != null) {
				infoProjectOptImage.Dispose ();
				infoProjectOptImage = null;
			}

			if (infoProjectOptImageTitle != null) {
				infoProjectOptImageTitle.Dispose ();
				infoProjectOptImageTitle = null;
			}

			if (infoProjectOptLabel != null) {
				infoProjectOptLabel.Dispose ();
				infoProjectOptLabel = null;
			}

			if (infoProjectOptTitle != null) {
				infoProjectOptTitle.Dispose ();
				infoProjectOptTitle = null;
			}

			if (infoProjectStatBox != null) {
				infoProjectStatBox.Dispose ();
				infoProjectStatBox = null;
			}

			if (infoProjectStatImage != null) {
				infoProjectStatImage.Dispose ();
				infoProjectStatImage = null;
			}

			if (infoProjectStatImageTitle != null) {
				infoProjectStatImageTitle.Dispose ();
				infoProjectStatImageTitle = null;
			}

			if (infoProjectStatLabel != null) {
				infoProjectStatLabel.Dispose ();
				infoProjectStatLabel = null;
			}

			if (infoProjectStatTitle != null) {
				infoProjectStatTitle.Dispose ();
				infoProjectStatTitle = null;
			}

			if (infoProjectStatusSecondLabel != null) {
				infoProjectStatusSecondLabel.Dispose ();
				infoProjectStatusSecondLabel = null;
			}

			if (infoScheduleFromLabel != null) {
				infoScheduleFromLabel.Dispose ();
				infoScheduleFromLabel = null;
			}

			if (infoScheduleFromValue != null) {
				infoScheduleFromValue.Dispose ();
				infoScheduleFromValue = null;
			}

			if (infoScrollView != null) {
				infoScrollView.Dispose ();
				infoScrollView = null;
			}

			if (infoScrollViewProjectStatus != null) {
				infoScrollViewProjectStatus.Dispose ();
				infoScrollViewProjectStatus = null;
			}

			if (infoStartDateLabel != null) {
				infoStartDateLabel.Dispose ();
				infoStartDateLabel = null;
			}

			if (infoStartDateValue != null) {
				infoStartDateValue.Dispose ();
				infoStartDateValue = null;
			}

			if (infoStatusDateLabel != null) {
				infoStatusDateLabel.Dispose ();
				infoStatusDateLabel = null;
			}

			if (infoStatusDateValue != null) {
				infoStatusDateValue.Dispose ();
				infoStatusDateValue = null;
			}

			if (infoStatusReportBox != null) {
				infoStatusReportBox.Dispose ();
				infoStatusReportBox = null;
			}

			if (infoStatusReportImg != null) {
				infoStatusReportImg.Dispose ();
				infoStatusReportImg = null;
			}

			if (infoStatusReportImgTitle != null) {
				infoStatusReportImgTitle.Dispose ();
				infoStatusReportImgTitle = null;
			}

			if (infoStatusReportLabel != null) {
				infoStatusReportLabel.Dispose ();
				infoStatusReportLabel = null;
			}

			if (infoStatusReportTitle != null) {
				infoStatusReportTitle.Dispose ();
				infoStatusReportTitle = null;
			}

			if (innerView != null) {
				innerView.Dispose ();
				innerView = null;
			}

			if (kanbanProjectBox != null) {
				kanbanProjectBox.Dispose ();
				kanbanProjectBox = null;
			}

			if (managementInsituteBox != null) {
				managementInsituteBox.Dispose ();
				managementInsituteBox = null;
			}

			if (marketResearchBox != null) {
				marketResearchBox.Dispose ();
				marketResearchBox = null;
			}

			if (menu != null) {
				menu.Dispose ();
				menu = null;
			}

			if (mergerProjectBox != null) {
				mergerProjectBox.Dispose ();
				mergerProjectBox = null;
			}

			if (newBusinessBox != null) {
				newBusinessBox.Dispose ();
				newBusinessBox = null;
			}

			if (newFileContainerview != null) {
				newFileContainerview.Dispose ();
				newFileContainerview = null;
			}

			if (newFileScrollView != null) {
				newFileScrollView.Dispose ();
				newFileScrollView = null;
			}

			if (newFromExcelBox != null) {
				newFromExcelBox.Dispose ();
				newFromExcelBox = null;
			}

			if (newFromExistingBox != null) {
				newFromExistingBox.Dispose ();
				newFromExistingBox = null;
			}

			if (newPage != null) {
				newPage.Dispose ();
				newPage = null;
			}

			if (newPMOBox != null) {
				newPMOBox.Dispose ();
				newPMOBox = null;
			}

			if (newPMOImage != null) {
				newPMOImage.Dispose ();
				newPMOImage = null;
			}

			if (newPMOLabel != null) {
				newPMOLabel.Dispose ();
				newPMOLabel = null;
			}

			if (newPmoTemplateBox != null) {
				newPmoTemplateBox.Dispose ();
				newPmoTemplateBox = null;
			}

			if (newSearchTextField != null) {
				newSearchTextField.Dispose ();
				newSearchTextField = null;
			}

			if (openFromList != null) {
				openFromList.Dispose ();
				openFromList = null;
			}

			if (openFromProjectButton != null) {
				openFromProjectButton.Dispose ();
				openFromProjectButton = null;
			}

			if (openFromSharePointButton != null) {
				openFromSharePointButton.Dispose ();
				openFromSharePointButton = null;
			}

			if (openFromSharePointImage != null) {
				openFromSharePointImage.Dispose ();
				openFromSharePointImage = null;
			}

			if (openFromSharePointImageTitle != null) {
				openFromSharePointImageTitle.Dispose ();
				openFromSharePointImageTitle = null;
			}

			if (openFromSharePointLabel != null) {
				openFromSharePointLabel.Dispose ();
				openFromSharePointLabel = null;
			}

			if (openFromSharePointTitle != null) {
				openFromSharePointTitle.Dispose ();
				openFromSharePointTitle = null;
			}

			if (openPage != null) {
				openPage.Dispose ();
				openPage = null;
			}

			if (openPageContainer != null) {
				openPageContainer.Dispose ();
				openPageContainer = null;
			}

			if (openProjectShortcutAttachedBox != null) {
				openProjectShortcutAttachedBox.Dispose ();
				openProjectShortcutAttachedBox = null;
			}

			if (openProjectShortcutBoxLabel != null) {
				openProjectShortcutBoxLabel.Dispose ();
				openProjectShortcutBoxLabel = null;
			}

			if (openProjectShortcutImage != null) {
				openProjectShortcutImage.Dispose ();
				openProjectShortcutImage = null;
			}

			if (openProjectShortcutInfoLabel != null) {
				openProjectShortcutInfoLabel.Dispose ();
				openProjectShortcutInfoLabel = null;
			}

			if (openProjectShortcutLabel != null) {
				openProjectShortcutLabel.Dispose ();
				openProjectShortcutLabel = null;
			}

			if (openScrollView != null) {
				openScrollView.Dispose ();
				openScrollView = null;
			}

			if (openUnsavedProjectButton != null) {
				openUnsavedProjectButton.Dispose ();
				openUnsavedProjectButton = null;
			}

			if (organizationInformationPage != null) {
				organizationInformationPage.Dispose ();
				organizationInformationPage = null;
			}

			if (organizationTemplateBox != null) {
				organizationTemplateBox.Dispose ();
				organizationTemplateBox = null;
			}

			if (organizationTemplateDescription != null) {
				organizationTemplateDescription.Dispose ();
				organizationTemplateDescription = null;
			}

			if (organizationTemplateFullTitle != null) {
				organizationTemplateFullTitle.Dispose ();
				organizationTemplateFullTitle = null;
			}

			if (organizationTemplateIcon != null) {
				organizationTemplateIcon.Dispose ();
				organizationTemplateIcon = null;
			}

			if (organizationTemplateLock != null) {
				organizationTemplateLock.Dispose ();
				organizationTemplateLock = null;
			}

			if (organizationTemplateTitle != null) {
				organizationTemplateTitle.Dispose ();
				organizationTemplateTitle = null;
			}

			if (organizerBox != null) {
				organizerBox.Dispose ();
				organizerBox = null;
			}

			if (organizerDescription != null) {
				organizerDescription.Dispose ();
				organizerDescription = null;
			}

			if (organizerFullTitle != null) {
				organizerFullTitle.Dispose ();
				organizerFullTitle = null;
			}

			if (organizerImageView != null) {
				organizerImageView.Dispose ();
				organizerImageView = null;
			}

			if (organizerTitle != null) {
				organizerTitle.Dispose ();
				organizerTitle = null;
			}

			if (orgInfoBusinessName != null) {
				orgInfoBusinessName.Dispose ();
				orgInfoBusinessName = null;
			}

			if (orgInfoBussinesNameLabel != null) {
				orgInfoBussinesNameLabel.Dispose ();
				orgInfoBussinesNameLabel = null;
			}

			if (orgInfoContainer != null) {
				orgInfoContainer.Dispose ();
				orgInfoContainer = null;
			}

			if (orgInfoDivisionsBox != null) {
				orgInfoDivisionsBox.Dispose ();
				orgInfoDivisionsBox = null;
			}

			if (orgInfoDivisionsImage != null) {
				orgInfoDivisionsImage.Dispose ();
				orgInfoDivisionsImage = null;
			}

			if (orgInfoDivisionsImageTitle != null) {
				orgInfoDivisionsImageTitle.Dispose ();
				orgInfoDivisionsImageTitle = null;
			}

			if (orgInfoDivisionsLabel != null) {
				orgInfoDivisionsLabel.Dispose ();
				orgInfoDivisionsLabel = null;
			}

			if (orgInfoDivisionsTitle != null) {
				orgInfoDivisionsTitle.Dispose ();
				orgInfoDivisionsTitle = null;
			}

			if (orgInfoGlobalBox != null) {
				orgInfoGlobalBox.Dispose ();
				orgInfoGlobalBox = null;
			}

			if (orgInfoGlobalImage != null) {
				orgInfoGlobalImage.Dispose ();
				orgInfoGlobalImage = null;
			}

			if (orgInfoGlobalImageTitle != null) {
				orgInfoGlobalImageTitle.Dispose ();
				orgInfoGlobalImageTitle = null;
			}

			if (orgInfoGlobalLabel != null) {
				orgInfoGlobalLabel.Dispose ();
				orgInfoGlobalLabel = null;
			}

			if (orgInfoGlobalTitle != null) {
				orgInfoGlobalTitle.Dispose ();
				orgInfoGlobalTitle = null;
			}

			if (orgInfoLoadingImage != null) {
				orgInfoLoadingImage.Dispose ();
				orgInfoLoadingImage = null;
			}

			if (orgInfoPortfoliosBox != null) {
				orgInfoPortfoliosBox.Dispose ();
				orgInfoPortfoliosBox = null;
			}

			if (orgInfoPortfoliosImage != null) {
				orgInfoPortfoliosImage.Dispose ();
				orgInfoPortfoliosImage = null;
			}

			if (orgInfoPortfoliosLabel != null) {
				orgInfoPortfoliosLabel.Dispose ();
				orgInfoPortfoliosLabel = null;
			}

			if (orgInfoPortfoliosTitle != null) {
				orgInfoPortfoliosTitle.Dispose ();
				orgInfoPortfoliosTitle = null;
			}

			if (orgInfoPortfoliosTitleBox != null) {
				orgInfoPortfoliosTitleBox.Dispose ();
				orgInfoPortfoliosTitleBox = null;
			}

			if (orgInfoPurchBox != null) {
				orgInfoPurchBox.Dispose ();
				orgInfoPurchBox = null;
			}

			if (orgInfoPurchImage != null) {
				orgInfoPurchImage.Dispose ();
				orgInfoPurchImage = null;
			}

			if (orgInfoPurchImageTitle != null) {
				orgInfoPurchImageTitle.Dispose ();
				orgInfoPurchImageTitle = null;
			}

			if (orgInfoPurchLabel != null) {
				orgInfoPurchLabel.Dispose ();
				orgInfoPurchLabel = null;
			}

			if (orgInfoPurchTitle != null) {
				orgInfoPurchTitle.Dispose ();
				orgInfoPurchTitle = null;
			}

			if (orgInfoQtyAssign != null) {
				orgInfoQtyAssign.Dispose ();
				orgInfoQtyAssign = null;
			}

			if (orgInfoQtyAssignLabel != null) {
				orgInfoQtyAssignLabel.Dispose ();
				orgInfoQtyAssignLabel = null;
			}

			if (orgInfoQtyAvail != null) {
				orgInfoQtyAvail.Dispose ();
				orgInfoQtyAvail = null;
			}

			if (orgInfoQtyAvailLabel != null) {
				orgInfoQtyAvailLabel.Dispose ();
				orgInfoQtyAvailLabel = null;
			}

			if (orgInfoQtyPurch != null) {
				orgInfoQtyPurch.Dispose ();
				orgInfoQtyPurch = null;
			}

			if (orgInfoQtyPurchLabel != null) {
				orgInfoQtyPurchLabel.Dispose ();
				orgInfoQtyPurchLabel = null;
			}

			if (orgInfoSubEnd != null) {
				orgInfoSubEnd.Dispose ();
				orgInfoSubEnd = null;
			}

			if (orgInfoSubEndLabel != null) {
				orgInfoSubEndLabel.Dispose ();
				orgInfoSubEndLabel = null;
			}

			if (orgInfoSubLeft != null) {
				orgInfoSubLeft.Dispose ();
				orgInfoSubLeft = null;
			}

			if (orgInfoSubStart != null) {
				orgInfoSubStart.Dispose ();
				orgInfoSubStart = null;
			}

			if (orgInfoSubStartLabel != null) {
				orgInfoSubStartLabel.Dispose ();
				orgInfoSubStartLabel = null;
			}

			if (orgInfoSubType != null) {
				orgInfoSubType.Dispose ();
				orgInfoSubType = null;
			}

			if (orgInfoSubTypeLabel != null) {
				orgInfoSubTypeLabel.Dispose ();
				orgInfoSubTypeLabel = null;
			}

			if (orgInfoTeamBox != null) {
				orgInfoTeamBox.Dispose ();
				orgInfoTeamBox = null;
			}

			if (orgInfoTeamImage != null) {
				orgInfoTeamImage.Dispose ();
				orgInfoTeamImage = null;
			}

			if (orgInfoTeamImageTitle != null) {
				orgInfoTeamImageTitle.Dispose ();
				orgInfoTeamImageTitle = null;
			}

			if (orgInfoTeamLabel != null) {
				orgInfoTeamLabel.Dispose ();
				orgInfoTeamLabel = null;
			}

			if (orgInfoTeamTitle != null) {
				orgInfoTeamTitle.Dispose ();
				orgInfoTeamTitle = null;
			}

			if (orgInfoTitle != null) {
				orgInfoTitle.Dispose ();
				orgInfoTitle = null;
			}

			if (orgInfoUpgBox != null) {
				orgInfoUpgBox.Dispose ();
				orgInfoUpgBox = null;
			}

			if (orgInfoUpgImage != null) {
				orgInfoUpgImage.Dispose ();
				orgInfoUpgImage = null;
			}

			if (orgInfoUpgImageTitle != null) {
				orgInfoUpgImageTitle.Dispose ();
				orgInfoUpgImageTitle = null;
			}

			if (orgInfoUpgLabel != null) {
				orgInfoUpgLabel.Dispose ();
				orgInfoUpgLabel = null;
			}

			if (orgInfoUpgTitle != null) {
				orgInfoUpgTitle.Dispose ();
				orgInfoUpgTitle = null;
			}

			if (pageSetupBox != null) {
				pageSetupBox.Dispose ();
				pageSetupBox = null;
			}

			if (pageSetupImage != null) {
				pageSetupImage.Dispose ();
				pageSetupImage = null;
			}

			if (pageSetupLabel != null) {
				pageSetupLabel.Dispose ();
				pageSetupLabel = null;
			}

			if (previewBox != null) {
				previewBox.Dispose ();
				previewBox = null;
			}

			if (previewImage != null) {
				previewImage.Dispose ();
				previewImage = null;
			}

			if (previewLabel != null) {
				previewLabel.Dispose ();
				previewLabel = null;
			}

			if (primarySaveLocationList != null) {
				primarySaveLocationList.Dispose ();
				primarySaveLocationList = null;
			}

			if (printBox != null) {
				printBox.Dispose ();
				printBox = null;
			}

			if (printImage != null) {
				printImage.Dispose ();
				printImage = null;
			}

			if (printLabel != null) {
				printLabel.Dispose ();
				printLabel = null;
			}

			if (printPage != null) {
				printPage.Dispose ();
				printPage = null;
			}

			if (printPageLabel != null) {
				printPageLabel.Dispose ();
				printPageLabel = null;
			}

			if (printPagePreviewLabel != null) {
				printPagePreviewLabel.Dispose ();
				printPagePreviewLabel = null;
			}

			if (printPagePreviewTitle != null) {
				printPagePreviewTitle.Dispose ();
				printPagePreviewTitle = null;
			}

			if (printPageSetupLabel != null) {
				printPageSetupLabel.Dispose ();
				printPageSetupLabel = null;
			}

			if (printPageSetupTitle != null) {
				printPageSetupTitle.Dispose ();
				printPageSetupTitle = null;
			}

			if (printPageTitle != null) {
				printPageTitle.Dispose ();
				printPageTitle = null;
			}

			if (printScrollView != null) {
				printScrollView.Dispose ();
				printScrollView = null;
			}

			if (projectInfoButton != null) {
				projectInfoButton.Dispose ();
				projectInfoButton = null;
			}

			if (projectInfoPopover != null) {
				projectInfoPopover.Dispose ();
				projectInfoPopover = null;
			}

			if (projectServerImage != null) {
				projectServerImage.Dispose ();
				projectServerImage = null;
			}

			if (projectServerImageTitle != null) {
				projectServerImageTitle.Dispose ();
				projectServerImageTitle = null;
			}

			if (projectServerLabel != null) {
				projectServerLabel.Dispose ();
				projectServerLabel = null;
			}

			if (projectServerPage != null) {
				projectServerPage.Dispose ();
				projectServerPage = null;
			}

			if (projectServerPageTitle != null) {
				projectServerPageTitle.Dispose ();
				projectServerPageTitle = null;
			}

			if (projectServerSettingsButton != null) {
				projectServerSettingsButton.Dispose ();
				projectServerSettingsButton = null;
			}

			if (projectServerSettingsImage != null) {
				projectServerSettingsImage.Dispose ();
				projectServerSettingsImage = null;
			}

			if (projectServerSettingsImageTitle != null) {
				projectServerSettingsImageTitle.Dispose ();
				projectServerSettingsImageTitle = null;
			}

			if (projectServerSettingsLabel != null) {
				projectServerSettingsLabel.Dispose ();
				projectServerSettingsLabel = null;
			}

			if (projectServerSettingsTitle != null) {
				projectServerSettingsTitle.Dispose ();
				projectServerSettingsTitle = null;
			}

			if (projectServerTitle != null) {
				projectServerTitle.Dispose ();
				projectServerTitle = null;
			}

			if (purchasePage != null) {
				purchasePage.Dispose ();
				purchasePage = null;
			}

			if (recentFoldersTxtFd != null) {
				recentFoldersTxtFd.Dispose ();
				recentFoldersTxtFd = null;
			}

			if (recentProjectList != null) {
				recentProjectList.Dispose ();
				recentProjectList = null;
			}

			if (recentProjectsLabel != null) {
				recentProjectsLabel.Dispose ();
				recentProjectsLabel = null;
			}

			if (recentProjectsListScrollView != null) {
				recentProjectsListScrollView.Dispose ();
				recentProjectsListScrollView = null;
			}

			if (recentProjectsPage != null) {
				recentProjectsPage.Dispose ();
				recentProjectsPage = null;
			}

			if (requestDeleteAccountButton != null) {
				requestDeleteAccountButton.Dispose ();
				requestDeleteAccountButton = null;
			}

			if (residentialConstructionBox != null) {
				residentialConstructionBox.Dispose ();
				residentialConstructionBox = null;
			}

			if (saveAsList != null) {
				saveAsList.Dispose ();
				saveAsList = null;
			}

			if (saveAsOtherLocationsButton != null) {
				saveAsOtherLocationsButton.Dispose ();
				saveAsOtherLocationsButton = null;
			}

			if (saveAsOtherLocationsLabel != null) {
				saveAsOtherLocationsLabel.Dispose ();
				saveAsOtherLocationsLabel = null;
			}

			if (saveAsOtherLocationsView != null) {
				saveAsOtherLocationsView.Dispose ();
				saveAsOtherLocationsView = null;
			}

			if (saveAsPage != null) {
				saveAsPage.Dispose ();
				saveAsPage = null;
			}

			if (saveAsRecentFoldersList != null) {
				saveAsRecentFoldersList.Dispose ();
				saveAsRecentFoldersList = null;
			}

			if (saveAsRecentFoldersView != null) {
				saveAsRecentFoldersView.Dispose ();
				saveAsRecentFoldersView = null;
			}

			if (saveList != null) {
				saveList.Dispose ();
				saveList = null;
			}

			if (savePage != null) {
				savePage.Dispose ();
				savePage = null;
			}

			if (scrollViewPage != null) {
				scrollViewPage.Dispose ();
				scrollViewPage = null;
			}

			if (scrumProjectBox != null) {
				scrumProjectBox.Dispose ();
				scrumProjectBox = null;
			}

			if (sendAsAttachBox != null) {
				sendAsAttachBox.Dispose ();
				sendAsAttachBox = null;
			}

			if (sendAsAttachImage != null) {
				sendAsAttachImage.Dispose ();
				sendAsAttachImage = null;
			}

			if (sendAsAttachText != null) {
				sendAsAttachText.Dispose ();
				sendAsAttachText = null;
			}

			if (shareLinkBox != null) {
				shareLinkBox.Dispose ();
				shareLinkBox = null;
			}

			if (shareLinkImage != null) {
				shareLinkImage.Dispose ();
				shareLinkImage = null;
			}

			if (shareLinkInfoLabel != null) {
				shareLinkInfoLabel.Dispose ();
				shareLinkInfoLabel = null;
			}

			if (shareLinkLabel != null) {
				shareLinkLabel.Dispose ();
				shareLinkLabel = null;
			}

			if (shareLinkText != null) {
				shareLinkText.Dispose ();
				shareLinkText = null;
			}

			if (shareLockImage != null) {
				shareLockImage.Dispose ();
				shareLockImage = null;
			}

			if (sharePage != null) {
				sharePage.Dispose ();
				sharePage = null;
			}

			if (sharePointPage != null) {
				sharePointPage.Dispose ();
				sharePointPage = null;
			}

			if (sharePointPageTitle != null) {
				sharePointPageTitle.Dispose ();
				sharePointPageTitle = null;
			}

			if (sharePointSettingsButton != null) {
				sharePointSettingsButton.Dispose ();
				sharePointSettingsButton = null;
			}

			if (sharePointSettingsImage != null) {
				sharePointSettingsImage.Dispose ();
				sharePointSettingsImage = null;
			}

			if (sharePointSettingsImageTitle != null) {
				sharePointSettingsImageTitle.Dispose ();
				sharePointSettingsImageTitle = null;
			}

			if (sharePointSettingsLabel != null) {
				sharePointSettingsLabel.Dispose ();
				sharePointSettingsLabel = null;
			}

			if (sharePointSettingsTitle != null) {
				sharePointSettingsTitle.Dispose ();
				sharePointSettingsTitle = null;
			}

			if (shareScrollView != null) {
				shareScrollView.Dispose ();
				shareScrollView = null;
			}

			if (showProjectStatusShortcutAttachedBox != null) {
				showProjectStatusShortcutAttachedBox.Dispose ();
				showProjectStatusShortcutAttachedBox = null;
			}

			if (showProjectStatusShortcutBoxLabel != null) {
				showProjectStatusShortcutBoxLabel.Dispose ();
				showProjectStatusShortcutBoxLabel = null;
			}

			if (showProjectStatusShortcutImage != null) {
				showProjectStatusShortcutImage.Dispose ();
				showProjectStatusShortcutImage = null;
			}

			if (showProjectStatusShortcutInfoLabel != null) {
				showProjectStatusShortcutInfoLabel.Dispose ();
				showProjectStatusShortcutInfoLabel = null;
			}

			if (showProjectStatusShortcutLabel != null) {
				showProjectStatusShortcutLabel.Dispose ();
				showProjectStatusShortcutLabel = null;
			}

			if (siriAskHelpLabel != null) {
				siriAskHelpLabel.Dispose ();
				siriAskHelpLabel = null;
			}

			if (siriPage != null) {
				siriPage.Dispose ();
				siriPage = null;
			}

			if (siriScrollView != null) {
				siriScrollView.Dispose ();
				siriScrollView = null;
			}

			if (siriShortcutsInfoLabel != null) {
				siriShortcutsInfoLabel.Dispose ();
				siriShortcutsInfoLabel = null;
			}

			if (siriTapHereButton != null) {
				siriTapHereButton.Dispose ();
				siriTapHereButton = null;
			}

			if (softwareDevelopmentBox != null) {
				softwareDevelopmentBox.Dispose ();
				softwareDevelopmentBox = null;
			}

			if (stageGateProcessBox != null) {
				stageGateProcessBox.Dispose ();
				stageGateProcessBox = null;
			}

			if (subInfoBuyMoreBox != null) {
				subInfoBuyMoreBox.Dispose ();
				subInfoBuyMoreBox = null;
			}

			if (subInfoBuyMoreImage != null) {
				subInfoBuyMoreImage.Dispose ();
				subInfoBuyMoreImage = null;
			}

			if (subInfoBuyMoreImageTitle != null) {
				subInfoBuyMoreImageTitle.Dispose ();
				subInfoBuyMoreImageTitle = null;
			}

			if (subInfoBuyMoreLabel != null) {
				subInfoBuyMoreLabel.Dispose ();
				subInfoBuyMoreLabel = null;
			}

			if (subInfoBuyMoreTitle != null) {
				subInfoBuyMoreTitle.Dispose ();
				subInfoBuyMoreTitle = null;
			}

			if (subInfoContainer != null) {
				subInfoContainer.Dispose ();
				subInfoContainer = null;
			}

			if (subInfoLoadingImage != null) {
				subInfoLoadingImage.Dispose ();
				subInfoLoadingImage = null;
			}

			if (subInfoQtyAssig != null) {
				subInfoQtyAssig.Dispose ();
				subInfoQtyAssig = null;
			}

			if (subInfoQtyAssigLabel != null) {
				subInfoQtyAssigLabel.Dispose ();
				subInfoQtyAssigLabel = null;
			}

			if (subInfoQtyAvail != null) {
				subInfoQtyAvail.Dispose ();
				subInfoQtyAvail = null;
			}

			if (subInfoQtyAvailLabel != null) {
				subInfoQtyAvailLabel.Dispose ();
				subInfoQtyAvailLabel = null;
			}

			if (subInfoQtyPurch != null) {
				subInfoQtyPurch.Dispose ();
				subInfoQtyPurch = null;
			}

			if (subInfoQtyPurchLabel != null) {
				subInfoQtyPurchLabel.Dispose ();
				subInfoQtyPurchLabel = null;
			}

			if (subInfoRenewBox != null) {
				subInfoRenewBox.Dispose ();
				subInfoRenewBox = null;
			}

			if (subInfoRenewImage != null) {
				subInfoRenewImage.Dispose ();
				subInfoRenewImage = null;
			}

			if (subInfoRenewImageTitle != null) {
				subInfoRenewImageTitle.Dispose ();
				subInfoRenewImageTitle = null;
			}

			if (subInfoRenewLabel != null) {
				subInfoRenewLabel.Dispose ();
				subInfoRenewLabel = null;
			}

			if (subInfoRenewTitle != null) {
				subInfoRenewTitle.Dispose ();
				subInfoRenewTitle = null;
			}

			if (subInfoSubEnd != null) {
				subInfoSubEnd.Dispose ();
				subInfoSubEnd = null;
			}

			if (subInfoSubEndLabel != null) {
				subInfoSubEndLabel.Dispose ();
				subInfoSubEndLabel = null;
			}

			if (subInfoSubLeft != null) {
				subInfoSubLeft.Dispose ();
				subInfoSubLeft = null;
			}

			if (subInfoSubStart != null) {
				subInfoSubStart.Dispose ();
				subInfoSubStart = null;
			}

			if (subInfoSubStartLabel != null) {
				subInfoSubStartLabel.Dispose ();
				subInfoSubStartLabel = null;
			}

			if (subInfoSubType != null) {
				subInfoSubType.Dispose ();
				subInfoSubType = null;
			}

			if (subInfoSubTypeLabel != null) {
				subInfoSubTypeLabel.Dispose ();
				subInfoSubTypeLabel = null;
			}

			if (subInfoTitle != null) {
				subInfoTitle.Dispose ();
				subInfoTitle = null;
			}

			if (subInfoUpgrBox != null) {
				subInfoUpgrBox.Dispose ();
				subInfoUpgrBox = null;
			}

			if (subInfoUpgrImage != null) {
				subInfoUpgrImage.Dispose ();
				subInfoUpgrImage = null;
			}

			if (subInfoUpgrImageTitle != null) {
				subInfoUpgrImageTitle.Dispose ();
				subInfoUpgrImageTitle = null;
			}

			if (subInfoUpgrLabel != null) {
				subInfoUpgrLabel.Dispose ();
				subInfoUpgrLabel = null;
			}

			if (subInfoUpgrTitle != null) {
				subInfoUpgrTitle.Dispose ();
				subInfoUpgrTitle = null;
			}

			if (suggestionsView != null) {
				suggestionsView.Dispose ();
				suggestionsView = null;
			}

			if (titlePage != null) {
				titlePage.Dispose ();
				titlePage = null;
			}

			if (trainingRolloutBox != null) {
				trainingRolloutBox.Dispose ();
				trainingRolloutBox = null;
			}

			if (upgradeToBusinessButton != null) {
				upgradeToBusinessButton.Dispose ();
				upgradeToBusinessButton = null;
			}

			if (waterfallProjectBox != null) {
				waterfallProjectBox.Dispose ();
				waterfallProjectBox = null;
			}
		}
	}
}
