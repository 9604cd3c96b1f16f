/*
 * Sets up a ribbon popover with two plain NSButtons, one for advanced properties and one for
 * project statistics. AwakeFromNib sets their images and titles. Each click records a backstage
 * tracking event and then opens its dialog on the mppFile of MyDocument.CurrentDocument. These
 * buttons get no lock state, ParentDocument or ribbon type.
 */
using AppKit;
using Foundation;
using ObjCRuntime;
using static ValdeTra.src.util.RibbonButtonItemsManager;
using static ValdeTra.src.support.Tracking.Tracking;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac.PopoversRibbon
{
    [Register("ProjectInformationPopover")]
    public class ProjectInformationPopover : NSView
    {


        #region Constructors

        // Called when created from unmanaged code
        public ProjectInformationPopover(NativeHandle handle) : base(handle)
        {
            Initialize();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public ProjectInformationPopover(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        void Initialize()
        {
        }
        #endregion
        
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            advancedPropertiesButton.Image = MacUtils.loadImageFromBundle("Images/Menus/File/Info/FileProperties.png");
            projectStatisticsButton.Image = MacUtils.loadImageFromBundle("Images/Menus/File/Info/ProjectStatistics.png");
            // Titles come from language keys passed through MPPUtility.RemoveAmp, not from
            // GetRibbonItemText.
            advancedPropertiesButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFile_Advanced")); ;
            projectStatisticsButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFile_Statistics"));

            advancedPropertiesButton.Activated += (object sender, System.EventArgs e) => {
                Track_ClickFromBackstage(BackstageButtons.AdvancedProperties);
                // The file is looked up at click time from MyDocument.CurrentDocument rather than
                // from an outlet, so the dialog works on whichever document is current then. With
                // no current document, the dialog receives null.
                var myDialog = new Dialogs.AdvancedProperties.AdvancedPropertiesDialog(MyDocument.CurrentDocument?.mppFile);
                myDialog.showDialog();                
            };

            projectStatisticsButton.Activated += (object sender, System.EventArgs e) => {
                Track_ClickFromBackstage(BackstageButtons.ProjectStatistics);

                var window = new StatisticsWindow(MyDocument.CurrentDocument?.mppFile);
                window.showDialog();
            };
        }

        [Outlet]
        NSButton advancedPropertiesButton { get; set; }

        [Outlet]
        NSButton projectStatisticsButton { get; set; }

        /// <summary>
        /// Disposes each button outlet that is set and clears it.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (advancedPropertiesButton != null)
            {
                advancedPropertiesButton.Dispose();
                advancedPropertiesButton = null;
            }

            if (projectStatisticsButton != null)
            {
                projectStatisticsButton.Dispose();
                projectStatisticsButton = null;
            }
        }
    }
}
