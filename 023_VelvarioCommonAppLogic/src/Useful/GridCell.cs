/*
 * Holds the layout, content, styling and state flags of one grid cell as plain get/set properties
 * with no validation. Width, Height and Offset are integer measures, Content is the cell's string,
 * and CssClass and Style carry presentation. The Is* flags mark fixed, editable, locked and
 * standard working, non-working or child cells. The constructor leaves Style as an empty
 * dictionary rather than null and sets Offset to 3.
 */
using System.Collections.Generic;

namespace Velvario.CommonAppLogic.Useful
{
    public class GridCell
    {
        private int m_Width;
        private int m_Height;
        private int m_Offset;
        private string m_Content;
        /// <summary>
        /// Inline style name and value pairs; the dictionary starts empty, so entries can be added
        /// right after construction.
        /// </summary>
        private Dictionary<string, string> m_Style;
        private string m_CssClass;
        private int m_FieldType;
        private bool m_isFixed;
        private bool m_isEditable;
        private bool m_isLocked;
        private bool m_isStdWorking;
        private bool m_isStdNonWorking;
        private bool m_isStdChild;

        /// <summary>
        /// The three standard flags are independent booleans; nothing here keeps them mutually
        /// exclusive.
        /// </summary>
        public bool IsStandardWorking
        {
            get { return m_isStdWorking; }
            set { m_isStdWorking = value; }
        }

        public bool IsStandardNonWorking
        {
            get { return m_isStdNonWorking; }
            set { m_isStdNonWorking = value; }
        }

        public bool IsStandardChild
        {
            get { return m_isStdChild; }
            set { m_isStdChild = value; }
        }

        public int Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public int Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }
        public int Offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        public string Content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        /// <summary>
        /// Returns the class name as set, which is null until assigned.
        /// </summary>
        public string CssClass
        {
            get { return m_CssClass;; }
            set { m_CssClass = value; }
        }

        public Dictionary<string,string> Style
        {
            get { return m_Style; }
            set { m_Style = value; }
        }

        public int FieldType
        {
            get { return m_FieldType; }
            set { m_FieldType = value; }
        }

        public bool IsFixed
        {
            get { return m_isFixed; }
            set { m_isFixed = value; }
        }

        public bool IsEditable 
        {
            get { return m_isEditable;  }
            set { m_isEditable = value; }
        }

        public bool IsLocked
        {
            get { return m_isLocked; }
            set { m_isLocked = value; }
        }

        /// <summary>
        /// Offset starts at 3, while Width, Height and FieldType start at 0, Content and CssClass
        /// at null, and every flag at false.
        /// </summary>
        public GridCell()
        {
            m_Style = new Dictionary<string, string>();                    
            Offset = 3;
        }
    }
}
