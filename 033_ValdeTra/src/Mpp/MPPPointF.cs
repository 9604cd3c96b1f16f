using ValdeTra;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Represents an ordered pair of floating point x- and y-coordinates that defines a point in a two-dimensional plane.
    /// </summary>
    public struct MPPPointF
    {
        /// <summary>
        /// This is a mutable struct. Offset and the setters act only on the copy they are called
        /// on.
        /// </summary>
        private float x;
        private float y;
        /// <summary>
        /// Floats are compared exactly: 0f equals -0f, and a point with a NaN coordinate is never
        /// equal to itself. Rounded results such as 0.1f + 0.2f may not equal 0.3f.
        /// </summary>
        public static bool operator ==(MPPPointF left, MPPPointF right) => left.X == right.X && left.Y == right.Y;

        /// <summary>
        /// Tests whether two Point objects are different.
        /// </summary>
        /// <returns>
        /// true if the two Point objects have different X and Y values; otherwise, false.
        /// </returns>
        /// <param name="left">The first Point to test. </param>
        /// <param name="right">The second Point to test. </param>
        public static bool operator !=(MPPPointF left, MPPPointF right) => left.X != right.X || left.Y != right.Y;

        /// <summary>
        /// Represents a Point that has X and Y values set to zero.
        /// </summary>
        public static MPPPointF zero = new MPPPointF(0f, 0f);

        /// <summary>
        /// Initializes a new instance of the MPPPointF class using coordinates specified by a float values.
        /// </summary>
        /// <param name="x">The horizontal position of the point.</param>
        /// <param name="y">The vertical position of the point.</param>
        public MPPPointF(float x, float y)
        {
            // No check is made, so NaN and infinities are stored as given.
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Gets or sets the x coordinate of this Point.
        /// </summary>
        /// <returns>
        /// The x coordinate of this Point.
        /// </returns>
        public float X
        {
            get => this.x;
            set => this.x = value;
        }

        /// <summary>
        /// Gets or sets the y coordinate of this Point.
        /// </summary>
        /// <returns>
        /// The y coordinate of this Point.
        /// </returns>
        public float Y
        {
            get => this.y;
            set => this.y = value;
        }

        /// <summary>
        /// Determines whether the specified MPPPointF is equal to the current MPPPointF.
        /// </summary>
        /// <param name="obj">
        /// The object to compare with the current MPPPointF.
        /// </param>
        /// <returns>
        /// true if the object is an MPPPointF object and has the same coordinates as the current MPPPointF; otherwise, false.
        /// </returns>
        public override bool Equals(object obj) => obj is MPPPointF && this == (MPPPointF)obj;

        /// <summary>
        /// Translates this Point by the specified float values.
        /// </summary>
        /// <param name="dx">The value to move this Point horizontally. </param>
        /// <param name="dy">The value to move this Point vertically. </param>
        public void Offset(float dx, float dy)
        {
            // Float addition can lose precision or reach infinity, but it never throws.
            this.x += dx;
            this.y += dy;
        }

        /// <summary>
        /// Moves this point by p's X and Y.
        /// </summary>
        public void Offset(MPPPointF p) => this.Offset(p.X, p.Y);

        /// <summary>
        /// Gets a value that indicates whether this MPPPointF is empty.
        /// </summary>
        /// <returns>True if the coordinate of MPPPointF is zero; otherwise, false.</returns>
        public bool IsEmpty => this.x == 0f && this.y == 0f;
    }
}
