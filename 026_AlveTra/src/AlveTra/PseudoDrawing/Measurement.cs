/*
 * Static holder of one shared Graphics instance, null until assigned.
 */
namespace AlveTra.PseudoDrawing
{
    public static class Measurement
    {
        public static Graphics Graphics;
    }
}
