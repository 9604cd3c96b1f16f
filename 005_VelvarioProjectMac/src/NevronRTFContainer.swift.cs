/*
 * Renders RTF header and footer text to transparent bitmaps and raises change events from a hosted
 * rich text view. NevronCustomWidget checks after each draw whether the content range moved or a
 * change was flagged, and if so invokes WasChanged. NevronImageHelper keeps one offscreen
 * NevronRTFContainer that it reuses, resizing it and loading RTF for each of the left, center and
 * right parts. Each rendered part has near-white pixels turned transparent and is cached, so that
 * later calls can redraw only one part and layer it over the cached others.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using Nevron.Nov;
using Nevron.Nov.Dom;
using Nevron.Nov.Graphics;
using Nevron.Nov.Mac;
using Nevron.Nov.Text;
using Nevron.Nov.UI;
using System;
using System.Linq;
 
namespace Velvario.ProjectMac
{
	/// <summary>
	/// Equality compares Begin and End only when the other object is a MyRange; otherwise it falls
	/// back to reference equality.
	/// </summary>
	public class MyRange
	{
		public int Begin { get; set; }
		public int End { get; set; }

		public override bool Equals(object obj)
		{
			if (obj is MyRange)
			{
				return Begin == ((MyRange)obj).Begin && End == ((MyRange)obj).End;
			}
			return base.Equals(obj);
		}
	}
	public class NevronCustomWidget : ClipToBoundsNNovWidgetHost
	{
		NRichTextView _richTextView;
		/// <summary>
		/// Starts at -1 to -1, so the first draw reports a change unless the content range is
		/// itself -1 to -1.
		/// </summary>
		MyRange _lastRange = new MyRange() { Begin = -1, End = -1 };
		bool _documentContentWasChangedFlag = false;
		public System.Action WasChanged;

		public NevronCustomWidget(NWidget widget) : base(widget)
		{
			ClipsToBounds = true;

			_richTextView = (NRichTextView)widget;
		}

		public void DocumentContentWasCalled()
		{
			_documentContentWasChangedFlag = true;
		}

		public override void DrawRect(CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);
			
			// Fires when DocumentContentWasCalled set the flag or when the content range's begin
			// or end differs from the last draw. The flag is cleared and the range recorded first,
			// so each change is reported once.
			if (_documentContentWasChangedFlag || _lastRange.Begin != _richTextView.Content.Range.Begin || _lastRange.End != _richTextView.Content.Range.End)
			{
				_documentContentWasChangedFlag = false;

				_lastRange.Begin = _richTextView.Content.Range.Begin;
				_lastRange.End = _richTextView.Content.Range.End;

				WasChanged?.Invoke();

			}
		}
	}

	public class ClipToBoundsNNovWidgetHost : NNovWidgetHost
	{
		/// <summary>
		/// Exposed to the Objective-C runtime under the clipsToBounds name, so native reads of that
		/// property get the value set here.
		/// </summary>
		[Export("clipsToBounds")]
		public bool ClipsToBounds { get; set; }

		public ClipToBoundsNNovWidgetHost() { }
		public ClipToBoundsNNovWidgetHost(NWidget widget) : base(widget) { }
	}
	
	
	
	public class NevronImageHelper
	{
		NevronRTFContainer _nevronTextView;
		public NevronImageHelper()
		{
			_nevronTextView = new NevronRTFContainer();

			_nevronTextView.WidgetHost.WantsLayer = true;
			_nevronTextView.RichTextView.VScrollMode = ENScrollMode.WhenNeeded;
		}

		OSXImage _cachedLeftImage = null;
		OSXImage _cachedCenterImage = null;
		OSXImage _cachedRightImage = null;

		public void RefreshCachedImages()
		{
			_cachedLeftImage = null;
			_cachedCenterImage = null;
			_cachedRightImage = null;
		}


		private OSXImage DrawTextToImage(int width, int height, string rtf)
        {
			var osxImage = new OSXImage();
			osxImage.Height = height;
			osxImage.Width = width;
			

			_nevronTextView.WidgetHost.Frame = new CGRect(0, 0, (float)width, (float)height);
			_nevronTextView.SetRTF(rtf);
			
			_nevronTextView.RichTextView.Document.Evaluate(); //<- fixes setting frame not resulting in proper size in exported image
			_nevronTextView.RichTextView.InvalidateDisplay();
			
			
			_nevronTextView.RichTextView.Document.Content.PreferredWidth = new NMultiLength(ENMultiLengthUnit.Dip, width); //This fixes setting the frame resulting in incorrect size of the image

			osxImage.Image = MacUtils.ConvertToNSImage(_nevronTextView.WidgetHost); //_nevronTextView.WidgetHost's frame determines the size of the image
			osxImage.Image.Size = new CGSize((float)width, (float)height); //the size of the view (ExportImage)
			osxImage.Image = GetImageWithWhiteToTransparent(osxImage.Image);
			return osxImage;
        }

		/// <summary>
		/// With a single position, only that part is re-rendered and the other two come from
		/// earlier calls, or are skipped while still null. Any other value renders all three parts.
		/// For example, Center draws rtfCenter and stacks it on the cached left and right images.
		/// </summary>
		public OSXImage DrawTextViewsContentOnImage(int width, int height, string rtfLeft, string rtfCenter, string rtfRight, RtfPosition rtfPosition)
		{

			OSXImage leftOSXImage = null;
			OSXImage centerOSXImage = null; //these are just place holders
			OSXImage rightOSXImage = null;
			
			switch (rtfPosition)
			{
				case RtfPosition.Left:
					leftOSXImage = DrawTextToImage(width, height, rtfLeft);
					_cachedLeftImage = leftOSXImage;
					break;
				case RtfPosition.Center:
					centerOSXImage = DrawTextToImage(width, height, rtfCenter);
					_cachedCenterImage = centerOSXImage;
					break;
				case RtfPosition.Right:
					rightOSXImage = DrawTextToImage(width, height, rtfRight);
					_cachedRightImage = rightOSXImage;
					break;
				default:
					leftOSXImage = DrawTextToImage(width, height, rtfLeft);
					_cachedLeftImage = leftOSXImage;
					centerOSXImage = DrawTextToImage(width, height, rtfCenter);
					_cachedCenterImage = centerOSXImage;
					rightOSXImage = DrawTextToImage(width, height, rtfRight);
					_cachedRightImage = rightOSXImage;
					break;
			}
			
			var osxImage = new OSXImage();
			osxImage.Height = height;
			osxImage.Width = width;
			
			osxImage.Image = new NSImage();
			osxImage.Image.Size = new CGSize(width, height);
			
			osxImage.Image.LockFocus();
			var con = NSGraphicsContext.CurrentContext.GraphicsPort;
			con.SaveState();
			
			// All three parts are drawn into the same full rectangle, in left, center and right
			// order, so later parts cover earlier ones wherever they are opaque.
			if(_cachedLeftImage != null)
                con.DrawImage(new CGRect(0, 0, width, height), _cachedLeftImage.Image.CGImage);
            if(_cachedCenterImage != null)
                con.DrawImage(new CGRect(0, 0, width, height), _cachedCenterImage.Image.CGImage);
            if(_cachedRightImage != null)
                con.DrawImage(new CGRect(0, 0, width, height), _cachedRightImage.Image.CGImage);
			
			con.RestoreState();
			osxImage.Image.UnlockFocus();
			
			return osxImage;
		}

		/// <summary>
		/// Redraws the image into an 8-bit RGBA context with premultiplied alpha, then edits its
		/// pixel memory in place through the Data pointer before making a new image from it.
		/// </summary>
		private unsafe AppKit.NSImage GetImageWithWhiteToTransparent(AppKit.NSImage image)
		{
			var cgimage = image.CGImage;
			var width = (int)cgimage.Width;
			var height = (int)cgimage.Height;
			var bytesPerRow = width * 4;
			var bitsPerComponent = 8;
			int bByteCount = bytesPerRow * height;
			 
			using (var colorSpace = CGColorSpace.CreateDeviceRGB())
			{
				using (var bitmap = new CGBitmapContext(
							null,
							width,
							height,
							bitsPerComponent,
							bytesPerRow,
							colorSpace,
							(CGImageAlphaInfo)((uint)CGImageAlphaInfo.PremultipliedLast | (uint)CGBitmapFlags.ByteOrder32Big)))
				{
					var bounds = new CGRect(0, 0, width, height);
					bitmap.DrawImage(bounds, cgimage);
					var dataPtr = bitmap.Data;
					byte[] dataBytes = new byte[bByteCount];
					System.Runtime.InteropServices.Marshal.Copy(dataPtr, dataBytes, 0, bByteCount);
					byte* data = (byte*)dataPtr.ToPointer();
					for (int i = 0; i < bByteCount; i += 4)
					{
						byte R = data[i];
						byte G = data[i + 1];
						byte B = data[i + 2];
						// Only visible pixels with all three channels above 250 are changed, and
						// everything else keeps its color.
						if (data[i + 3] != 0
							&& R > 250 && G > 250 && B > 250)
						{
							// Alpha falls as the pixel gets whiter, and the channels are scaled by
							// it to stay premultiplied. For R=G=B=252, A=255-252=3 and each
							// channel becomes 252*3/255=2, while pure white gives A=0, which is
							// fully transparent.
							byte A = (byte)(255 - ((R + G + B) / 3));
							data[i] = (byte)(R * A / 255);
							data[i + 1] = (byte)(G * A / 255);
							data[i + 2] = (byte)(B * A / 255);
							data[i + 3] = A;
						}
					}
					
					var bitmapImage = bitmap.ToImage();
					return new AppKit.NSImage(bitmapImage, new CGSize(width, height));
				}
			}
		}

		 public OSXImage ResizeImage(NSImage sourceImage, int newWidth, int newHeight)
		 {
		   
		   var returnImage = new OSXImage();
		   var size = sourceImage.Size;
		   var heightRatio = newHeight / size.Height;
		   var widthRatio = newWidth / size.Width;
		   // Takes the larger of the two ratios, so the scaled image covers the target in both
		   // directions. For 400x200 to 100x100, the ratios are 0.25 and 0.5, so the image is
		   // drawn at 200x100.
		   var ratio = Math.Max((double)widthRatio, heightRatio);

		   // Check for the case of sizing an image up.
		   if (heightRatio > 1 && widthRatio > 1)
		   {
			 // Reached only when both ratios exceed 1. The source is then returned unscaled with
			 // its own size, while a single ratio above 1 still enlarges the image.
			 returnImage.Width = (int)size.Width;
			 returnImage.Height = (int)size.Height;
			 returnImage.Image = sourceImage;
			 return returnImage;
		   }

		   var width = (float)(ratio * size.Width);
		   var height = (float)(ratio * size.Height);
		   var imageRect = new CGRect(0, 0, width, height);

		 
		   NSImage newImage = new NSImage(new CGSize(width, height));
		 
		   newImage.LockFocus();
		 
		   // Perform the draw.
		   sourceImage.Draw(imageRect, CGRect.Empty, NSCompositingOperation.SourceOver, 1.0f);
		 
		   // We're done.
		   newImage.UnlockFocus();

		   // The reported Width and Height are the requested values, which can differ from the
		   // drawn image size, as in the 200x100 image for a 100x100 request.
		   returnImage.Width = newWidth;
		   returnImage.Height = newHeight;
		   returnImage.Image = newImage;
		   
		   return returnImage;
		 }
	}
}
