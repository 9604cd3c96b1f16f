/*
 * View controller whose parameterless constructor loads the "FontAndColorPicker" nib from the main
 * bundle. It exposes the loaded root view typed as the picker.
 */
using AppKit;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
	[Register ("FontAndColorPickerController")]
	public class FontAndColorPickerController : NSViewController
	{
		public FontAndColorPickerController (NativeHandle handle) : base (handle)
        {
            Initialize ();
        }
    
        [Export ("initWithCoder:")]
        public FontAndColorPickerController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }
    
        public FontAndColorPickerController () : base ("FontAndColorPicker", NSBundle.MainBundle)
        {
            Initialize ();
        }
    
        void Initialize ()
        {
        }
        
        /// <summary>
        /// Casts the loaded root view to the picker; a nib whose root view is another type makes
        /// this cast throw InvalidCastException.
        /// </summary>
        public new FontAndColorPicker View {
            get {
                return (FontAndColorPicker) base.View;
            }
        }
	}
}
