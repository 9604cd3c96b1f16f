namespace ValdeTra.Mpp
{
    /// <summary>
    /// Where a printed view puts its legend. 0 to 2 are the codes a view stores (every page, a
    /// legend page, none); the others are print layout choices.
    /// </summary>
    public enum LegendType
    {
        Undefined = -1,
        EveryPage = 0,
        LegendPage = 1,
        None = 2,
        Page = EveryPage,
        InAllPages = EveryPage,
        Document = LegendPage,
        OnNewPage = LegendPage,
        OnePageAtTheEnd = LegendPage,
        LastPage = LegendPage,
        Print_On_Last_Page = LegendPage,
        Nothing = None,
        NoLegend = None,
        BothGridAndTimescale = 10,
        LegendOnNewPage_Timescale_Only_Or_GridTimescaleGap = 11,
        LegendAlwaysInDefaultPosition = 12,
        Standard = 20,
        Remaining = 21,
        Bar = 22,
        Line = 23,
        Center = 24,
        LayoutOnly = 30,
        LayoutAndText = 31,
        TextOnly = 32
    }
}
