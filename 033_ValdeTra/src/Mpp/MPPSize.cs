using ValdeTra;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Specifies the width and height of a size 
    /// </summary>
    public struct MPPSize
    {
        /// <summary>
        ///Width value.
        /// </summary>
        public int Width;
        /// <summary>
        /// Height value.
        /// </summary>
        public int Height;
        /// <summary>
        /// Negative or zero sizes are stored as given, with no validation.
        /// </summary>
        public MPPSize(int widht, int height)
        {
            this.Width = widht;
            this.Height = height;
        }

        /// <summary>
        /// Doubles are truncated toward zero: 2.9 becomes 2 and -2.9 becomes -2. For NaN or values
        /// outside the int range, the result in an unchecked context is unspecified.
        /// </summary>
        public MPPSize(double widht, double height)
        {
            this.Width = (int)widht;
            this.Height = (int)height;
        }

        /// <summary>
        /// Tests whether two Size objects are equal.
        /// </summary>
        /// <returns>true if the two Size objects have equal Width and Height properties; otherwise, false.</returns>
        /// <param name="left">The first Size to test. </param>
        /// <param name="right">The second Size to test. </param>
        public static bool operator ==(MPPSize left, MPPSize right) => left.Width == right.Width && left.Height == right.Height;

        /// <summary>
        /// Tests whether two Size objects are different.
        /// </summary>
        /// <returns>true if the two Size objects have different Width and Height properties; otherwise, false.</returns>
        /// <param name="left">The first Size to test. </param>
        /// <param name="right">The second Size to test. </param>
        public static bool operator !=(MPPSize left, MPPSize right) => !(left == right);

        /// <summary>
        /// Indicates whether a specified object is a Size object that has the same Width and Height values as this Size object.
        /// </summary>
        /// <returns>true if the specified object is a Size object that has the same Width and Height values as this Size object; otherwise, false.</returns>
        /// <param name="obj">The object to test. </param>
        public override bool Equals(object obj) => obj is MPPSize && this == (MPPSize)obj;
    }
}
