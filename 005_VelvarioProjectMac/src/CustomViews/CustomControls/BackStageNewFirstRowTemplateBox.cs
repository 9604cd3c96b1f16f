/*
 * Sets up a TemplateBox subclass with a fixed box size, image and title frames, light-gray and
 * gray template colors and a hover background. Both the parameterless and the native-handle
 * constructors apply this style through the same method.
 */
using CoreGraphics;


namespace Velvario.ProjectMac.CustomViews.CustomControls
{
    [Foundation.Register("BackStageNewFirstRowTemplateBox")]
    public class BackStageNewFirstRowTemplateBox : TemplateBox
    {
        public static readonly CGSize DefaultBoxSize = new CGSize(235, 230);
        
        /// <summary>
        /// Inside the 230-point-high box, the image spans y 45–205 and the title spans y 0–35. That
        /// leaves a 10-point gap between them and 25 points beyond the image.
        /// </summary>
        public static readonly CGRect DefaultImageFrame = new CGRect (15, 45, 200, 160);
        public static readonly CGRect DefaultTitleFrame = new CGRect (15, 0, 200, 35);

        public BackStageNewFirstRowTemplateBox()
        {
            ApplyFirstRowStyle();
        }

        public BackStageNewFirstRowTemplateBox(ObjCRuntime.NativeHandle handle) : base(handle)
        {
            ApplyFirstRowStyle();
        }

        void ApplyFirstRowStyle()
        {
            SetTemplateLayout(DefaultBoxSize, DefaultImageFrame, DefaultTitleFrame);
            SetTemplateStyle(AppKit.NSColor.LightGray, AppKit.NSColor.Gray);
            
            // 0.88235296 is about 225/255, so the hover color is an opaque gray of RGB (225, 225,
            // 225).
            HoverBackgroundColor = AppKit.NSColor.FromRgba(
                0.88235296f,
                0.88235296f,
                0.88235296f,
                1f
            );
        }
    }
}
