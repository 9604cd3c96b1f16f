/*
 * Defines three accrual modes with explicit values 1 to 3: start, end and prorated.
 */
namespace ValdeTra.Mpp
{
    public enum AccrueTypeEnum { START = 1, END = 2, PRORATED = 3 }
}
