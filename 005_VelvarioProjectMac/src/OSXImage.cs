/*
 * Wraps an NSImage together with its width and height as the drawing layer's Image type, and
 * Dispose releases the native image.
 */
using AlveTra.PseudoDrawing;
using AppKit;
using CoreGraphics;

namespace Velvario.ProjectMac
{
	public class OSXImage : Image
	{
		public int Height {get;set;}
		public int Width {get;set;}
		public NSImage Image {get;set;}

        public void Dispose(){
            Image.Dispose();
        }
	}
}
