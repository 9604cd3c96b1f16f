/*
 * Shared, publicly assignable image lists, one static field per indicator category; nothing in
 * this class fills or reads them.
 */
using AlveTra.PseudoDrawing;
using ValdeTra.Mpp;

namespace CylaNex
{
    public class RIndicators
    {
        public static ImageList miscellaneous;
        public static ImageList constraint;
        public static ImageList contour;
        public static ImageList tasktype;
        public static ImageList workgroup;
        public static ImageList recurring;
        public static ImageList goals;
    }
}
