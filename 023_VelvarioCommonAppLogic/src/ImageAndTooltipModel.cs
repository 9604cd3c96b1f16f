/*
 * Pairs an image name with its tooltip text; both can be changed after construction.
 */
namespace Velvario.CommonAppLogic
{
	public class ImageAndTooltipModel
    {
	    public ImageAndTooltipModel(string imageName, string tooltip)
	    {
            ImageName = imageName;
	        Tooltip = tooltip;
	    }

	    public string ImageName { get; set; }
	    public string Tooltip { get; set; }
	}
}
