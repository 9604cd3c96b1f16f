namespace CylaNex.SharedModels.Models.ReportDefinition.VisualElements
{
    public class TextBoxVisualElement : ReportVisualElement
    {
        public override ReportVisualElementTypes Type
        {
            get
            {
                return ReportVisualElementTypes.Textbox;
            }
        }

        /// <summary>
        /// Content of the text box.
        /// The content may be HTML, to make it easier to render and present it to 
        /// the client, but only basic styling should be allowed such that it is simple
        /// to render using any technology.
        /// </summary>
        public string Content { get; set; }

        public TextBoxVisualElement()
        {

        }

        public TextBoxVisualElement(TextBoxVisualElement sourceTextBoxVisualElement, bool copyGuid = false) : base(sourceTextBoxVisualElement, copyGuid)
        {
            CopyFrom(sourceTextBoxVisualElement, copyGuid);
        }

        public void CopyFrom(TextBoxVisualElement sourceTextBoxVisualElement, bool copyGuid = false)
        {
            base.CopyFrom(sourceTextBoxVisualElement, copyGuid);
            this.Content = sourceTextBoxVisualElement.Content;
        }

        /// <summary>
        /// There is no try/catch, as in the image element; a null other fails the type test and
        /// returns false.
        /// </summary>
        public override bool HaveTheSameValues(ReportVisualElement other, bool checkGuid = true)
        {
            if (!(other is TextBoxVisualElement otherTextBox))
            {
                return false;
            }

            if (this.Content != otherTextBox.Content)
            {
                return false;
            }

            return base.HaveTheSameValues(other, checkGuid);
        }

        public override ReportVisualElement Clone()
        {
            TextBoxVisualElement clonedTextBoxVisualElement = new TextBoxVisualElement(this);
            return clonedTextBoxVisualElement;
        }
    }
}
