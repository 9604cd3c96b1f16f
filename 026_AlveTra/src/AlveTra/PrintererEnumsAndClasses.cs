using System;

namespace AlveTra
{
    /// <summary>
    /// Indicates whether the current draw has this document attached to it.
    /// </summary>
    public enum SettingType
    {
        View, Report
    }

    /// <summary>
    /// To achieve next effect with printing:
    /// 
    /// PAGE1, PAGE1, PAGE2, PAGE2, PAGE3, BLANKPAGE
    /// </summary>
    public enum AdditionalType
    {
        /// <summary>
        /// AfterEveryPage inserts a blank page after each page; AfterLastPage adds one only at the
        /// end.
        /// </summary>
        AfterEveryPage,
        AfterLastPage
    }

    /// <summary>
    /// Whether page borders are drawn on every printed page or on none.
    /// </summary>
    public enum BordersType
    {
        EveryPage,
        None
    }

    /// <summary>
    /// Indicates the orientation of documents.
    /// </summary>
    public enum Orientation
    {
        /// <summary>
        /// Portrait orientation (height is greater then width).
        /// </summary>
        Portrait = 1,
        /// <summary>
        /// Landscape orientation (width is greater then height).
        /// </summary>
        Landscape = 2
    };

    /// <summary>
    /// How content is scaled to the page when printing.
    /// </summary>
    public enum ScalingType
    {
        #region Adjusting

        /// <summary>
        /// All fits to the page, do not care about the quality of the print (it may be out-of-proportions).
        /// </summary>
        Adjust,

        /// <summary>
        /// Grows to the maximum possible size, still keeps proportions right.
        /// </summary>
        Fit,
        #endregion

        /// <summary>
        /// Default, creates bitmap of WYSIWYG size and draws it to the print.
        /// </summary>
        Default
    };

    /// <summary>
    /// Specifies which part of the document gets printed.
    /// </summary>
    public enum PrintRange
    {
        /// <summary>
        /// All pages.
        /// </summary>
        AllPages = 0,

        /// <summary>
        /// Selected pages only.
        /// </summary>
        Selection = 1,

        /// <summary>
        /// Pages from a given range.
        /// </summary>
        SomePages = 2,

        /// <summary>
        /// The current page only.
        /// </summary>
        CurrentPage = 0x400000
    };

    /// <summary>
    /// Whether all data or only a user-selected range is printed.
    /// </summary>
    public enum TRType
    {
        /// <summary>
        /// All data.
        /// </summary>
        All,

        /// <summary>
        /// Data from user-specified range.
        /// </summary>
        Range
    }

    /// <summary>
    /// Named resolutions use negative values; Custom is 0 and means explicit DPI.
    /// </summary>
    public enum PrinterResolutionKind
    {
        /// <summary>
        /// Custom resolution.
        /// </summary>
        Custom = 0,
        /// <summary>
        /// Draft resolution.
        /// </summary>
        Draft = -1,
        /// <summary>
        /// High resolution.
        /// </summary>
        High = -4,
        /// <summary>
        /// Low resolution.
        /// </summary>
        Low = -2,
        /// <summary>
        /// Medium resolution.
        /// </summary>
        Medium = -3
    }

    /// <summary>
    /// Target platform the shared code is running on.
    /// </summary>
    public enum Platform
    {
        OSX, 
        IOS, 
        Android, 
        Web,
        Windows
    }
}
