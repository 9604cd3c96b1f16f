using System.Collections.Generic;
using Velvario.CommonAppLogic.Useful;
using ValdeTra.Mpp;

namespace Velvario.CommonAppLogic
{
    /// <summary>
    /// The grid of a sheet: its columns, the header cells and one list of cells for each visible
    /// row, in the order of visibleItems.
    /// </summary>
    public class GridViewModelPackage : IViewModelPackage
    {
        /// <summary>
        /// One cell of the grid or of its header: the text and data it shows, its size, style and
        /// indicator images, how its editor behaves, and for the outline column the row's level
        /// and collapse state. A header cell's editor settings are the defaults of its column.
        /// </summary>
        public class GridCellViewModelPackage : IViewModelPackage
        {
            public string text;
            public object mppData;
            public object mppItem;
            public GridColumn column;
            public int fieldType;
            public MPPFieldType dataType;
            public bool isEditable;

            public int width;
            public int height;
            public int textAlignment;
            public bool wraps;

            public TextStyle textStyle;
            public MPPColor backgroundColor;
            public MPPColor textColor;
            public List<string> images;
            public string barImage;

            public bool Selectable = true;
            public List<string> ItemList;
            public bool isListStrict = true;
            public bool AllowsCommaSeparatedItems;
            public string dateFormat;
            public bool datePickerShowsClock = true;
            public bool negativeDuration;

            public int outline;
            public bool collapsable;
            public bool collapsed;
        }

        public List<object> visibleItems;
        public GridColumnCollection columnCollection;
        public List<GridCellViewModelPackage> header;
        public List<List<GridCellViewModelPackage>> grid;
    }
}
