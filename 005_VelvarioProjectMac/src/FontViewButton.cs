/*
 * RibbonButton subclass that adds only state and no behaviour of its own. It holds a language key
 * for the title, an image bundle name, an image size that defaults to 14 by 14, and two flags, of
 * which IsRibbonFunctionality starts as true. All four constructors simply pass through to the
 * base class.
 */
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac {
	[Register ("FontViewButton")]
	public class FontViewButton : RibbonButton
	{
	
		public FontViewButton (NativeHandle handle) : base (handle)
        {
        }
    
        [Export ("initWithCoder:")]
        public FontViewButton (NSCoder coder) : base (coder)
        {
        }
    
        public FontViewButton (CGRect frameRect) : base (frameRect)
        {
        }
		public FontViewButton ()
        {
        }

        private string _langKeyTitle;
        public CGSize ImageSize = new CGSize(14, 14);

        /// <summary>
        /// Plain wrapper over _langKeyTitle with no extra logic on get or set.
        /// </summary>
        public string LangKeyTitle
        {
            get
            {
                return _langKeyTitle;
            }
            set
            {
                _langKeyTitle = value;
            }
        }

        public string ImageBundle;

        public bool IsDuplicated;
        
        public bool IsRibbonFunctionality = true;

    }
}
