/*
 * Lists report image kinds; members take implicit values counting up from zero.
 */
namespace CylaNex
{
    public enum ReportImageEnum
    {
        riSummary,

        riSummaryBoxed,

        riSimpleOneLev,

        riSimpleTwoLev,

        riSimpleThreeLev,

        riCrossTab,

        riProjectStatus
    }
}
