// Stands in for Nevron.Nov.NConvert: the toolkit's conversions, over System.Convert.
namespace Nevron.Nov
{
    public static class NConvert
    {
        public static byte[] FromBase64String(string s)
        {
            return System.Convert.FromBase64String(s);
        }

        public static string ToBase64String(byte[] data)
        {
            return System.Convert.ToBase64String(data);
        }
    }
}
