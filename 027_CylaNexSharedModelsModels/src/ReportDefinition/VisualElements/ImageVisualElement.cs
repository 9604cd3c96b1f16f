/*
 * Describes a report element that carries an image as a Base64 string in Data, along with the
 * position, border and Guid from ReportVisualElement. Copying runs the base constructor and then
 * CopyFrom, which copies the base fields again before Data. Equality checks the runtime type, then
 * Data, then the base fields. The data definition hash is inherited, so it covers DataSource only.
 */
namespace CylaNex.SharedModels.Models.ReportDefinition.VisualElements
{
    public class ImageVisualElement : ReportVisualElement
    {
        public override ReportVisualElementTypes Type
        {
            get
            {
                return ReportVisualElementTypes.Image;
            }
        }

        /// <summary>
        /// Binary data of the Image in a Base64 string
        /// </summary>
        public string Data { get; set; }

        public ImageVisualElement()
        {

        }

        public ImageVisualElement(ImageVisualElement sourceImageVisualElement, bool copyGuid = false) : base(sourceImageVisualElement, copyGuid)
        {
            CopyFrom(sourceImageVisualElement, copyGuid);
        }

        public void CopyFrom(ImageVisualElement sourceImageVisualElement, bool copyGuid = false)
        {
            base.CopyFrom(sourceImageVisualElement, copyGuid);
            this.Data = sourceImageVisualElement.Data;
        }

        public override bool HaveTheSameValues(ReportVisualElement other, bool checkGuid = true)
        {
            if (!(other is ImageVisualElement otherImage))
            {
                return false;
            }

            if (this.Data != otherImage.Data)
            {
                return false;
            }

            // With checkGuid left true, an element and its Clone compare unequal here, because
            // Clone passes copyGuid false and the copy keeps its own new Guid.
            return base.HaveTheSameValues(other, checkGuid);
        }

        public override ReportVisualElement Clone()
        {
            ImageVisualElement clonedImageVisualElement = new ImageVisualElement(this);
            return clonedImageVisualElement;
        }
    }
}
