using System;

namespace CylaNex.SharedModels.Models.ReportDefinition.VisualElements
{
    /// <summary>
    /// Base of every layout element. Subclasses implement Type so elements of any kind can be held
    /// in one array and told apart.
    /// </summary>
    public abstract class ReportVisualElement : IDataDefinition
    {
        /// <summary>
        /// Type of Report Element.
        /// This property is implemented by child classes to allow
        /// for using a single array of Report Elements.
        /// </summary>
        public abstract ReportVisualElementTypes Type { get; }

        /// <summary>
        /// Creates a copy of this visual element
        /// </summary>
        /// <returns><see cref="ReportVisualElement"/></returns>
        public abstract ReportVisualElement Clone();

        /// <summary>
        /// Left Percentage of the visual Element
        /// </summary>
        public int Left { get; set; }

        /// <summary>
        /// Top Percentage of the visual Element
        /// </summary>
        public int Top { get; set; }

        /// <summary>
        /// Width Percentage of the visual Element
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Height Percentage of the visual Element
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// Thickness of the border surrounding the visual element
        /// </summary>
        public int BorderThickness { get; set; } = 1;

        /// <summary>
        /// Border style of the border surrounding the visual element
        /// </summary>
        public ReportVisualElementBorderTypes BorderStyle { get; set; } = ReportVisualElementBorderTypes.Solid;

        /// <summary>
        /// Border color of the border surrounding the visual element
        /// </summary>
        public string BorderColor { get; set; } = "#D3D3D3";

        /// <summary>
        /// Render this visual element on top of the previous one (bigger number) or below the previous one (smaller number)
        /// </summary>
        public int DisplayOrder { get; set; }
        /// <summary>
        /// Guid identifier to uniquely identify the object
        /// This is useful when dealing with collections to ensure we are updating the intended visual elements
        /// </summary>
        public Guid Guid { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Defines the datasource of the visual element. 
        /// This property might be null.
        /// </summary>
        public DataSource[] DataSource { get; set; } = null;

        public ReportVisualElement()
        {

        }

        public ReportVisualElement(ReportVisualElement sourceVisualElement, bool copyGuid = false)
        {
            CopyFrom(sourceVisualElement, copyGuid);
        }

        /// <summary>
        /// Copies the layout values. The Guid is kept as this instance's own unless copyGuid is
        /// true. DataSource is copied by reference, so subclasses that need an independent array
        /// must replace it afterwards.
        /// </summary>
        public void CopyFrom(ReportVisualElement sourceVisualElement, bool copyGuid = false)
        {
            if (copyGuid)
            {
                this.Guid = sourceVisualElement.Guid;
            }
            this.Left = sourceVisualElement.Left;
            this.Top = sourceVisualElement.Top;
            this.Width = sourceVisualElement.Width;
            this.Height = sourceVisualElement.Height;
            this.BorderThickness = sourceVisualElement.BorderThickness;
            this.BorderStyle = sourceVisualElement.BorderStyle;
            this.BorderColor = sourceVisualElement.BorderColor;
            this.DisplayOrder = sourceVisualElement.DisplayOrder;
            this.DataSource = sourceVisualElement.DataSource;
        }

        /// <summary>
        /// Compares the Guid only when checkGuid is true, so that copies made without copyGuid can
        /// still match. Throws if other is null and checkGuid is true. DataSource is not compared.
        /// </summary>
        public virtual bool HaveTheSameValues(ReportVisualElement other, bool checkGuid = true)
        {
            if (checkGuid)
            {
                if (this.Guid != other.Guid)
                {
                    return false;
                }
            }

            // The Type check keeps two different element kinds from matching on their layout
            // values alone.
            if (this.Type != other.Type)
            {
                return false;
            }

            if (this.Left != other.Left)
            {
                return false;
            }

            if (this.Top != other.Top)
            {
                return false;
            }

            if (this.Width != other.Width)
            {
                return false;
            }

            if (this.Height != other.Height)
            {
                return false;
            }

            if (this.BorderThickness != other.BorderThickness)
            {
                return false;
            }

            if (this.BorderStyle != other.BorderStyle)
            {
                return false;
            }

            if (this.BorderColor != other.BorderColor)
            {
                return false;
            }

            if (this.DisplayOrder != other.DisplayOrder)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Covers only the DataSource. With no data source the result is 17*23 = 391. Subclasses
        /// with their own hash method override this one.
        /// </summary>
        public virtual int GetDataDefinitionHashCode()
        {
            // The full type name is needed because the DataSource property has the same name as
            // the DataSource class.
            int hash = (17 * 23) + ((this.DataSource != null) ? CylaNex.SharedModels.Models.ReportDefinition.VisualElements.DataSource.GetHashCode(this.DataSource) : 0);
            return hash;
        }
    }
}
