/*
 * Wraps a list of image-and-tooltip pairs and returns it in two forms: the image names as a new
 * list in insertion order, and all tooltips joined into one string.
 */
using System.Collections.Generic;

namespace Velvario.CommonAppLogic
{
	public class ImagesAndTooltipsCollection
	{
		List<ImageAndTooltipModel> imagesAndTooltips;

		public int Count { get { return imagesAndTooltips.Count; } }

		public ImagesAndTooltipsCollection()
		{
			 imagesAndTooltips = new List<ImageAndTooltipModel>();
		}

		public int GetNumberOfElements()
		{
			return imagesAndTooltips.Count;
		}

		public void Add( ImageAndTooltipModel imageAndTooltip)
		{
			imagesAndTooltips.Add( imageAndTooltip );
		}

		public List<string> GetImages()
		{
			//iterate through the list and add images to 
			//a new list of images
			var images = new List<string>();

			foreach( ImageAndTooltipModel imgAndTooltip in imagesAndTooltips)
			{
				images.Add( imgAndTooltip.ImageName);
			}

			return images;
		}

		public string GetTooltipString()
		{
			var tooltips = "";

			foreach( ImageAndTooltipModel imgAndTooltip in imagesAndTooltips)
			{
				// Each tooltip is followed by a newline, so the result ends with one; an empty
				// collection gives an empty string.
				tooltips = tooltips + imgAndTooltip.Tooltip + "\n" ;
			}

			return tooltips;
		}
	}
}
