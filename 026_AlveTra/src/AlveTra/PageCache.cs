/*
 * Caches page images for an IPrintable. PagesCache keeps one slot per page, sized from
 * NumberOfPages when it is built. It creates each PageImage on first request, passing on the
 * document, the index, the small image size, the shared RingOfImages and the page geometry. A
 * page's large image is read through its RingImage, while the small image is held directly.
 * Disposing the cache disposes every page created so far and then the ring.
 */
using System;
using AlveTra.PseudoDrawing;
namespace AlveTra
{
	public class PageImage : IDisposable
	{
		public Rectangle UsefulAreaOfThePage, PageBounds;

		public Size SmallImageSize;

		public IPrintable PrintableDocument = null;
		public int PageIndex = 0;
		private Bitmap _Image;
		private Bitmap _ImageSmall;

		public PageSettings PageSettings { get { return PrintableDocument.PageSettings; } }
		public RingOfImages RingOfImages;
		public DateTime TimeOfCreation = DateTime.Now;

		public RingOfImages.RingImage RingImage;
		/// <summary>
		/// Reads from RingImage, not _Image, so HasBigImageInStorage does not reflect this
		/// property.
		/// </summary>
		public Bitmap Image
		{
			get
			{
				return RingImage.Image;
			}
		}
		public bool HasBigImageInStorage { get { return _Image != null; } }

		public Bitmap ImageSmall
		{
			get
			{
				return _ImageSmall;
			}
		}

		public bool HasSmallImageInStorage { get { return _ImageSmall != null; } }


		public PageImage(IPrintable doc, int pageindex, Size smallpagesize, RingOfImages RingOfImages, Rectangle UsefulAreaOfThePage, Rectangle PageBounds)
		{
			PrintableDocument = doc;
			PageIndex = pageindex;
			SmallImageSize = smallpagesize;
			this.RingOfImages = RingOfImages;
			this.UsefulAreaOfThePage = UsefulAreaOfThePage;
			this.PageBounds = PageBounds;
		}

		public bool CallbackFunction()
		{
			return false;
		}

		/// <summary>
		/// Orders pages by TimeOfCreation, which is set when the object is built.
		/// </summary>
		public static bool operator <(PageImage p1, PageImage p2)
		{
			return p1.TimeOfCreation < p2.TimeOfCreation;
		}

		public static bool operator >(PageImage p1, PageImage p2)
		{
			return p1.TimeOfCreation > p2.TimeOfCreation;
		}

		/// <summary>
		/// Releases only this page's own bitmaps; the RingOfImages is disposed by PagesCache.
		/// </summary>
		public void Dispose()
		{
			if (_Image != null)
			{
				_Image.Dispose();
				_Image = null;
			}
			if (_ImageSmall != null)
			{
				_ImageSmall.Dispose();
				_ImageSmall = null;
			}

		}
	}


	public class PagesCache : IDisposable
	{
		PageImage[] CachedPages;
		public readonly RingOfImages RingOfImages;

		public readonly IPrintable PrintableDocument;
		public readonly Size SmallImageSize;
		public Rectangle UsefulAreaOfThePage, PageBounds;



		public void Clear()
		{
			Dispose();
		}
		/// <summary>
		/// Indexes outside the page range return null; a created page is stored, so repeated calls
		/// return the same instance.
		/// </summary>
		public PageImage GetImageForPageOfIndex(int index)
		{
			if (index < 0 || index >= CachedPages.Length)
				return null;
			PageImage p = CachedPages[index];
			if (p == null)
			{
				CachedPages[index] = p = new PageImage(PrintableDocument, index, SmallImageSize, RingOfImages, UsefulAreaOfThePage, PageBounds);
			}
			return p;
		}


		public PagesCache(IPrintable doc, Size smallpagesize, Rectangle UsefulAreaOfThePage, Rectangle PageBounds)
		{
			PrintableDocument = doc;
			SmallImageSize = smallpagesize;
			CachedPages = new PageImage[doc.NumberOfPages];
			// Every ring image is sized to the full page bounds.
			RingOfImages = new RingOfImages(PageBounds.Size);
			this.UsefulAreaOfThePage = UsefulAreaOfThePage;
			this.PageBounds = PageBounds;
		}

		public void Dispose()
		{

			for (int i = 0; i < CachedPages.Length; i++)
			{
				if (CachedPages[i] != null)
					CachedPages[i].Dispose();
			}
			RingOfImages.Dispose();

		}
	}
}
