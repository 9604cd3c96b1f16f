/*
 * Sets up a ribbon popover with a protect editing button and an allow edit fields button, each of
 * which opens a dialog through the _document outlet. AwakeFromNib sets the titles, then the
 * images, then the click handlers and ribbon properties. The protect button's title follows
 * _isProjectProtected. RefreshButtonStates reloads that flag from the file's restriction manager
 * and then redoes the titles.
 */
using AppKit;
using Foundation;
using ObjCRuntime;
using static ValdeTra.src.util.RibbonButtonItemsManager;
using static ValdeTra.src.support.Tracking.Tracking;
using System;

namespace Velvario.ProjectMac.PopoversRibbon
{
    [Register("ProtectPlanPopover")]
    public class ProtectPlanPopover : NSView
    {
        /// <summary>
        /// Starts false, so until RefreshButtonStates runs, the protect button shows the protect
        /// text even for a project that has restrictions.
        /// </summary>
        private bool _isProjectProtected;

        #region Constructors

        // Called when created from unmanaged code
        public ProtectPlanPopover(NativeHandle handle) : base(handle)
        {
            Initialize();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public ProtectPlanPopover(NSCoder coder) : base(coder)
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
            SetLanguage();
            SetUIElements();
            SetActions();
        }

        private void SetActions()
        {
            protectEditingButton.Activated += (object sender, EventArgs e) => {
                _document.ShowProtectEditingDialog();
            };
            allowEditFieldsButton.Activated += (object sender, EventArgs e) => {
                _document.ShowAllowEditFieldsDialog();
            };
            // The chained assignment gives both buttons the same _document outlet.
            allowEditFieldsButton.ParentDocument = protectEditingButton.ParentDocument = _document;
            protectEditingButton.IsRibbonFunctionality = true;
            protectEditingButton.ButtonTypeProperty = RibbonButtonItemType.protectProject;
            allowEditFieldsButton.IsRibbonFunctionality = true;
            allowEditFieldsButton.ButtonTypeProperty = RibbonButtonItemType.allowEditFields;            
        }

        private void SetLanguage()
        {            
            // Example: with _isProjectProtected true the title is the unprotect text; with false
            // it is the protect text.
            protectEditingButton.Title = _isProjectProtected ? MyDocument.GetRibbonItemText("kProtectEditing_UnprotectEditing") : MyDocument.GetRibbonItemText("kProtectEditing_ProtectEditing");
            allowEditFieldsButton.Title = MyDocument.GetRibbonItemText("kProtectEditing_AllowEdit");
        }

        private void SetUIElements()
        {
            protectEditingButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/ProtectProject.png");
            allowEditFieldsButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/AllowEditing.png");
        }

        public void RefreshButtonStates()
        {
            // Reads _document.mppFile directly, so a document with a file must be present. The
            // flag becomes true as soon as any restriction exists.
            _isProjectProtected = _document.mppFile.RestrictionManager.AreAnyRestriction;
            SetLanguage();

        }

        [Outlet]
        MyDocument _document { get; set; }

        [Outlet]
        LockableButton allowEditFieldsButton { get; set; }

        [Outlet]
        LockableButton protectEditingButton { get; set; }

        /// <summary>
        /// Disposes and clears the document outlet and both buttons, each only if it is set.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_document != null)
            {
                _document.Dispose();
                _document = null;
            }

            if (allowEditFieldsButton != null)
            {
                allowEditFieldsButton.Dispose();
                allowEditFieldsButton = null;
            }

            if (protectEditingButton != null)
            {
                protectEditingButton.Dispose();
                protectEditingButton = null;
            }
        }
    }
}
