
/*
 * Stores the look of progress lines, with separate line style, line color, point shape and point
 * color for the current line and for all other lines. GetColor turns a stored color int into an
 * MPPColor. The int is read either as an RGB value or as an index into ColorEnum, depending on its
 * boolean flag. Line styles use LineDashStyleEnum, while colors and point shapes are kept as plain
 * ints.
 */
namespace ValdeTra.Mpp
{
	public class ProgressLinesLineStyle
	{
		// Valori di LineColorCurrent & LineColorAllOther
		public enum ColorEnum
		{
			/// <summary>
			/// AUTOMATIC (16) has no case in GetColor, so with mColorRGB false it resolves to black
			/// like any other unlisted index.
			/// </summary>
			AUTOMATIC = 16,
			BLACK = 0,
			RED = 1,
			YELLOW = 2,
			LIME = 3,
			AQUA = 4,
			BLUE = 5,
			FUCHSIA = 6,
			WHITE = 7,
			MAROON = 8,
			GREEN = 9,
			OLIVE = 10,
			NAIVY = 11,
			PURPLE = 12,
			TEAL = 13,
			GRAY = 14,
			SILVER = 15
		}
		// Valori di LineTypeCurrent & LineTypeAllOther
		public enum LineDashStyleEnum
		{
			NONE = 0,
			DASH = 1,
			DASHDASH = 2,
			DOTDOT = 3,
			DASHDOT = 4,
			DASHDOTDOT = 5
		}
		/// <summary>
		/// With mColorRGB true, -16777216 maps straight to MPPColor.Black and every other value
		/// goes to MPPColors.GetColor. With mColorRGB false, mColor is matched against the
		/// ColorEnum indexes 0 to 15; for example 5 gives Blue.
		/// </summary>
		public static MPPColor GetColor(int mColor, bool mColorRGB)
		{
			MPPColor Color_Returned;
			if (mColorRGB)
			{
				if (mColor == -16777216)
					Color_Returned = MPPColor.Black;
                else
					Color_Returned = MPPColors.GetColor(mColor, mColorRGB);
            }
			else
			{
				switch (mColor)
				{
					case (int)ColorEnum.BLACK:
						Color_Returned = MPPColor.Black;
						break;
					case (int)ColorEnum.RED:
						Color_Returned = MPPColor.Red;
						break;
					case (int)ColorEnum.YELLOW:
						Color_Returned = MPPColor.Yellow;
						break;
					case (int)ColorEnum.LIME:
						Color_Returned = MPPColor.Lime;
						break;
					case (int)ColorEnum.AQUA:
						Color_Returned = MPPColor.Aqua;
						break;
					case (int)ColorEnum.BLUE:
						Color_Returned = MPPColor.Blue;
						break;
					case (int)ColorEnum.FUCHSIA:
						Color_Returned = MPPColor.Fuchsia;
						break;
					case (int)ColorEnum.WHITE:
						Color_Returned = MPPColor.White;
						break;
					case (int)ColorEnum.MAROON:
						Color_Returned = MPPColor.Maroon;
						break;
					case (int)ColorEnum.GREEN:
						Color_Returned = MPPColor.Green;
						break;
					case (int)ColorEnum.OLIVE:
						Color_Returned = MPPColor.Olive;
						break;
					case (int)ColorEnum.NAIVY:
						Color_Returned = MPPColor.Navy;
						break;
					case (int)ColorEnum.PURPLE:
						Color_Returned = MPPColor.Purple;
						break;
					case (int)ColorEnum.TEAL:
						Color_Returned = MPPColor.Teal;
						break;
					case (int)ColorEnum.GRAY:
						Color_Returned = MPPColor.Gray;
						break;
					case (int)ColorEnum.SILVER:
						Color_Returned = MPPColor.Silver;
						break;
					// Any index outside 0 to 15, including AUTOMATIC and negative values, falls
					// back to black.
					default:
						Color_Returned = MPPColor.Black;
						break;
				}
			}
			return Color_Returned;
		}
	    private MPPFile mFile;
	    private LineDashStyleEnum mLineTypeCurrent;
	    private LineDashStyleEnum mLineTypeAllOther;
	    /// <summary>
	    /// Each color field holds either a ColorEnum index or an RGB int, and needs GetColor with
	    /// the matching flag to become an MPPColor.
	    /// </summary>
	    private int mLineColorCurrent;
	    private int mLineColorAllOther;
	    private int mLinePointShapeCurrent;
	    private int mLinePointShapeAllOther;
	    private int mLinePointColorCurrent;
	    private int mLinePointColorAllOther;
        /// <summary>
        /// Defaults to false, which selects the ColorEnum reading when passed as GetColor's second
        /// argument.
        /// </summary>
        public bool ColorRGB = false;

		public MPPFile File
		{
			get { return mFile; }
			set { mFile = value; }
		}
		public LineDashStyleEnum LineTypeCurrent
		{
			get { return mLineTypeCurrent; }
			set { mLineTypeCurrent = value; }
		}
		public LineDashStyleEnum LineTypeAllOther
		{
			get { return mLineTypeAllOther; }
			set { mLineTypeAllOther = value; }
		}

		public int LineColorCurrent
		{
			get { return mLineColorCurrent; }
			set { mLineColorCurrent = value; }
		}
		public int LineColorAllOther
		{
			get { return mLineColorAllOther; }
			set { mLineColorAllOther = value; }
		}
		
		public int LinePointShapeCurrent
		{
			get { return mLinePointShapeCurrent; }
			set { mLinePointShapeCurrent = value; }
		}
		public int LinePointShapeAllOther
		{
			get { return mLinePointShapeAllOther; }
			set { mLinePointShapeAllOther = value; }
		}

		public int LinePointColorCurrent
		{
			get { return mLinePointColorCurrent; }
			set { mLinePointColorCurrent = value; }
		}
		public int LinePointColorAllOther
		{
			get { return mLinePointColorAllOther; }
			set { mLinePointColorAllOther= value; }
		}

		/// <summary>
		/// Both lines default to dashed, with the current line and its points red and all others
		/// black; point shape is 13 for the current line and 0 for the rest.
		/// </summary>
		public ProgressLinesLineStyle(MPPFile mFile)
		{
			this.mFile = mFile;
			// Inizializzo
			mLineTypeCurrent = LineDashStyleEnum.DASH;
			mLineTypeAllOther = LineDashStyleEnum.DASH;
			mLineColorCurrent = (int)ColorEnum.RED;
			mLineColorAllOther = (int)ColorEnum.BLACK;
			mLinePointShapeCurrent = 13;
			mLinePointShapeAllOther = 0;
			mLinePointColorCurrent = (int)ColorEnum.RED;
			mLinePointColorAllOther = (int)ColorEnum.BLACK;
		}
	}
}
