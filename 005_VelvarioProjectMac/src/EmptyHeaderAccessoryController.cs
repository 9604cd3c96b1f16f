/*
 * Header accessory for the print panel that has no controls of its own. Each time its view is
 * about to appear, it runs the optional ShowPageSetupDialog callback and then nudges the
 * represented print info so the panel refreshes its preview.
 */
using System;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Because we need mininimum a C# class to open the page setup dialog
    /// </summary>
    [Register("EmptyHeaderAccessoryController")]
    public partial class EmptyHeaderAccessoryController : NSViewController, INSPrintPanelAccessorizing
    {
        /// <summary>
        /// Set by the owner; if it is left null, the view simply appears without running it.
        /// </summary>
        public Action ShowPageSetupDialog;

        public EmptyHeaderAccessoryController(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public EmptyHeaderAccessoryController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public EmptyHeaderAccessoryController() : base("EmptyHeaderAccessory", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {

        }

        /// <summary>
        /// Runs on every appearance of the view, so the callback can fire more than once.
        /// </summary>
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            ShowPageSetupDialog?.Invoke();

            ChangeSettingToRefreshPreview();
        }

        /// <summary>
        /// Writing the unchanged HorizontallyCentered value back triggers key-value observation of
        /// the key path returned by KeyPathsForValuesAffectingPreview, which makes the panel redraw
        /// its preview.
        /// </summary>
        public void ChangeSettingToRefreshPreview()
        {
            var value = RepresentedObject.ValueForKey(new NSString("HorizontallyCentered"));
            RepresentedObject.SetValueForKey(value, new NSString("HorizontallyCentered"));
        }

        [Export("localizedSummaryItems")]
        public NSDictionary[] LocalizedSummaryItems()
        {
            return new NSDictionary[] { };
        }

        [Export("keyPathsForValuesAffectingPreview")]
        public NSSet KeyPathsForValuesAffectingPreview()
        {
            return new NSSet(new string[] { "representedObject.HorizontallyCentered" });
        }

        public override string Title { get => "Header"; set => base.Title = value; }

        public new EmptyHeaderAccessory View => (EmptyHeaderAccessory)base.View;
    }
}
