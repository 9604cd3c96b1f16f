namespace ValdeTra.Mpp
{
    /// <summary>
    /// Provides the data about the rectangle on x and y coordinates.
    /// </summary>
    public struct MPPRect
    {
        /// <summary>
        /// Location and Size are fields, not properties, so Left, Top, Width and Height can write
        /// into them in place on this rect.
        /// </summary>
        public MPPPoint Location;

        /// <summary>
        /// Size of the rectangle.
        /// </summary>
        public MPPSize Size;

        /// <summary>
        /// Initializes a new instance of the MPPRect class using the specified MPPPoint and MPPSize.
        /// </summary>
        /// <param name="location">MPPPoint that represents the upper-left corner of the MPPRect.</param>
        /// <param name="size">MPPSize that represents the width and height of the MPPRect.</param>
        public MPPRect(MPPPoint location, MPPSize size)
        {
            // Stores copies of both structs, so later changes to the arguments do not reach this
            // rect.
            this.Location = location;
            this.Size = size;
        }

        /// <summary>
        /// Initializes a new instance of the MPPRect class using the specified location and size.
        /// </summary>
        /// <param name="x">The x coordinate of the upper-left corner of the rectangular region.</param>
        /// <param name="y">The y coordinate of the upper-left corner of the rectangular region.</param>
        /// <param name="widht">The width of the rectangular region.</param>
        /// <param name="height">The height of the rectangular region.</param>
        public MPPRect(int x, int y, int widht, int height)
        {
            // For example, (10, 20, 30, 40) gives Right = 40 and Bottom = 60.
            this.Location = new MPPPoint(x, y);
            this.Size = new MPPSize(widht, height);
        }

        /// <summary>
        /// Gets or sets the x-coordinate of the left edge of this MPPPRect structure.
        /// </summary>
        /// <returns>
        /// The x-coordinate of the left edge of this MPPRect structure.
        /// </returns>
        /// <filterpriority>1</filterpriority>
        public int Left
        {
            // Setting Left moves the rectangle and keeps Width, so Right moves by the same amount.
            get => this.Location.X;
            set => this.Location.X = value;
        }

        /// <summary>
        /// Gets or sets the y-coordinate of the top edge of this MPPRect structure.
        /// </summary>
        /// <returns>
        /// The y-coordinate of the top edge of this MPPRect structure.
        /// </returns>
        /// <filterpriority>1</filterpriority>
        public int Top
        {
            // Setting Top keeps Height, so Bottom moves with it.
            get => this.Location.Y;
            set => this.Location.Y = value;
        }

        /// <summary>
        /// Gets or sets the width of this MPPRect structure.
        /// </summary>
        /// <returns>
        /// The width of this MPPRect structure.
        /// </returns>
        /// <filterpriority>1</filterpriority>
        public int Width
        {
            // Setting Width keeps Left and moves only Right. With a negative width, Right is less
            // than Left.
            get => this.Size.Width;
            set => this.Size.Width = value;
        }

        /// <summary>
        /// Gets or sets the height of this MPPRect structure.
        /// </summary>
        /// <returns>
        /// The height of this MPPRect structure.
        /// </returns>
        /// <filterpriority>1</filterpriority>
        public int Height
        {
            // Setting Height keeps Top and moves only Bottom. Right and Bottom are computed each
            // time and use unchecked int addition.
            get => this.Size.Height;
            set => this.Size.Height = value;
        }

        /// <summary>
        /// Gets the x-coordinate of the right edge of this MPPRect structure.
        /// </summary>
        /// <returns>
        /// The x-coordinate of the right edge of this MPPRect structure.
        /// </returns>
        public int Right => this.Left + this.Width;

        /// <summary>
        /// Gets the y-coordinate of the bottom edge of this MPPRect structure.
        /// </summary>
        /// <returns>
        /// The y-coordinate of the bottom edge of this MPPRect structure.
        /// </returns>
        public int Bottom => this.Top + this.Height;

        /// <summary>
        /// Tests whether two MPPRect objects have equal location and size.
        /// </summary>
        /// <returns>true if the two MPPRect objects have equal Location and Size properties; otherwise, false.</returns>
        /// <param name="left">The first MPPRect to test. </param>
        /// <param name="right">The second MPPRect to test. </param>
        public static bool operator ==(MPPRect left, MPPRect right) => left.Location == right.Location && left.Size == right.Size;

        /// <summary>
        /// Tests whether two MPPRect objects differ in location or size.
        /// </summary>
        /// <returns>true if the Location or Size values of the left and right objects differ; otherwise, false.</returns>
        /// <param name="left">The first MPPRect to test. </param>
        /// <param name="right">The second MPPRect to test. </param>
        public static bool operator !=(MPPRect left, MPPRect right) => !(left == right);

        /// <summary>
        /// Indicates whether a specified object is a MPPRect object that has the same location and size as this MPPRect object.
        /// </summary>
        /// <returns>true if the specified object is a MPPRect object that has the same location and size as this MPPRect object; otherwise,  false.</returns>
        /// <param name="obj">The object to test. </param>
        public override bool Equals(object obj) => obj is MPPRect && this == (MPPRect)obj;
    }
}
