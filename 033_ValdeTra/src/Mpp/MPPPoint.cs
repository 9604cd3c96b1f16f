namespace ValdeTra.Mpp
{
    /// <summary>
    /// Represents an ordered pair of integer x- and y-coordinates that defines a point in a two-dimensional plane. 
    /// </summary>
    public struct MPPPoint
    {
        /// <summary>
        /// This is a mutable struct. Offset and the setters change only the copy they are called
        /// on, so a point read from a property must be written back.
        /// </summary>
        private int x;
        private int y;

        /// <summary>
        /// Represents a Point that has X and Y values set to zero.
        /// </summary>
        public static MPPPoint zero = new MPPPoint(0, 0);

        /// <summary>
        /// Tests whether two Point objects are equivalent.
        /// </summary>
        /// <returns>
        /// true if the two Point objects have equal X and Y values; otherwise, false.
        /// </returns>
        /// <param name="left">The first Point to test. </param>
        /// <param name="right">The second Point to test. </param>
        public static bool operator ==(MPPPoint left, MPPPoint right) => left.X == right.X && left.Y == right.Y;

        /// <summary>
        /// Tests whether two Point objects are different.
        /// </summary>
        /// <returns>
        /// true if the two Point objects have different X and Y values; otherwise, false.
        /// </returns>
        /// <param name="left">The first Point to test. </param>
        /// <param name="right">The second Point to test. </param>
        public static bool operator !=(MPPPoint left, MPPPoint right) => left.X != right.X || left.Y != right.Y;

        /// <summary>
        /// Initializes a new instance of the Point structure with the specified coordinates.
        /// </summary>
        /// <param name="dw">A 32-bit integer that specifies the coordinates of the new Point. </param>
        public MPPPoint(int dw)
        {
            // Unpacks a packed int: the high 16 bits give y, and the arithmetic shift keeps their
            // sign. The low 16 bits give x as 0..65535. For example, 0x00030002 gives x = 2 and y
            // = 3, and 0xFFFF0005 gives x = 5 and y = -1.
            this.y = dw >> 16;
            this.x = dw & (int)ushort.MaxValue;
        }

        /// <summary>
        /// Initializes a new instance of the MPPPoint class using coordinates specified by an integer value.
        /// </summary>
        /// <param name="x">The horizontal position of the point.</param>
        /// <param name="y">The vertical position of the point.</param>
        public MPPPoint(int x, int y)
        {
            // No range check is made, so any int is stored as given.
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Gets or sets the x coordinate of this Point.
        /// </summary>
        /// <returns>
        /// The x coordinate of this Point.
        /// </returns>
        public int X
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
        public int Y
        {
            get => this.y;
            set => this.y = value;
        }

        /// <summary>
        /// Determines whether the specified MPPPoint is equal to the current MPPPoint.
        /// </summary>
        /// <param name="obj">
        /// The object to compare with the current MPPPoint.
        /// </param>
        /// <returns>
        /// true if the object is an MPPPoint object and has the same coordinates as the current MPPPoint; otherwise, false.
        /// </returns>
        public override bool Equals(object obj) => obj is MPPPoint && this == (MPPPoint)obj;

        /// <summary>
        /// Translates this Point by the specified integer values.
        /// </summary>
        /// <param name="dx">The value to move this Point horizontally. </param>
        /// <param name="dy">The value to move this Point vertically. </param>
        public void Offset(int dx, int dy)
        {
            // Addition is unchecked by default, so going past int.MaxValue wraps to negative
            // values.
            this.x += dx;
            this.y += dy;
        }

        /// <summary>
        /// Moves this point by p's X and Y, with the same wrapping as the int overload.
        /// </summary>
        public void Offset(MPPPoint p) => this.Offset(p.X, p.Y);

        /// <summary>
        /// Gets a value that indicates whether this MPPPoint is empty.
        /// </summary>
        /// <returns>True if the coordinate of MPPPoint is empty; otherwise, false.</returns>
        public bool IsEmpty => this.x == 0 && this.y == 0;
    }
}
