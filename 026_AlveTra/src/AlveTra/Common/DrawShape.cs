/*
 * Draws Gantt, team-planner and timeline bars onto a PseudoDrawing.Graphics surface using static
 * helpers only. ScreenGantt builds each bar from a middle band (Middle → PMiddle → MAP_M) plus
 * start and end markers (Start/End → PStartEnd with polygon maps from GetMap, or the dedicated
 * DrawShape21–24 painters). BarS can break one bar into segments from a split list before handing
 * each piece to the same painters. Marker and band sizes come from GetStartSize applied to the row
 * height. Colors are either palette indices 0–15 or packed RGB integers. The shared static is3D
 * flag, set only for the length of a BarS3D call, adds gradient and shadow effects.
 * ScreenTeamPlanner and ScreenTimeline draw their own rectangle, diamond and caption bars from
 * similar inputs.
 */
using System;
using ValdeTra;
using Mpp = ValdeTra.Mpp;

namespace AlveTra.Common
{
    /// <summary>
    /// Holds three nested drawing classes and no state of its own; every member shown is static, so
    /// callers never need an instance.
    /// </summary>
    public class DrawShape
    {
        /// <summary>
        /// Gantt-bar painter driven entirely by integer shape, pattern and color codes. The static
        /// is3D field is shared by every caller of this class while it is set, so drawing output
        /// depends on whether a BarS3D call is in progress.
        /// </summary>
        public class ScreenGantt
        {
            /// <summary>
            /// Palette indices 0–15 accepted by GetColor(int); the GetColor overload taking an
            /// automatic color treats any value outside COLOR_BLACK..COLOR_SILVER as "use the
            /// automatic color".
            /// </summary>
            internal const int COLOR_BLACK = 0;
            internal const int COLOR_RED = 1;
            internal const int COLOR_YELLOW = 2;
            internal const int COLOR_LIME = 3;
            internal const int COLOR_AQUA = 4;
            internal const int COLOR_BLUE = 5;
            internal const int COLOR_FUCHSIA = 6;
            internal const int COLOR_WHITE = 7;
            internal const int COLOR_MAROON = 8;
            internal const int COLOR_GREEN = 9;
            internal const int COLOR_OLIVE = 10;
            internal const int COLOR_NAVY = 11;
            internal const int COLOR_PURPLE = 12;
            internal const int COLOR_TEAL = 13;
            internal const int COLOR_GRAY = 14;
            internal const int COLOR_SILVER = 15;

            /// <summary>
            /// Read by PStartEnd, PMiddle and DrawShape21/22 to decide whether to add gradient
            /// overlays, a drop shadow and rounded band ends; BarS3D sets it to true just before
            /// drawing and back to false right after.
            /// </summary>
            public static bool is3D = false;
            /// <summary>
            /// Factory that GetRoundedRect calls once for every rounded band or border it builds;
            /// FillRoundedRect and DrawRoundedRect dispose each path right after using it, so a
            /// replacement factory must hand out a fresh object on each call.
            /// </summary>
            public static Func<AlveTra.PseudoDrawing.GraphicsPath> CreateGraphicsPath = () => new AlveTra.PseudoDrawing.GraphicsPath();

            /// <summary>
            /// Draws one unsplit bar: the middle band from mOffset.X + mStart with width mFinish -
            /// mStart, then the start marker at the left edge and the end marker at the right edge,
            /// so both markers paint over the band.
            /// </summary>
            internal static void Bar(PseudoDrawing.Graphics g, int mStartShape, int mStartType, int mStartColor, int mMiddleShape, int mMiddlePattern, int mMiddleColor, int mEndShape, int mEndType, int mEndColor, float mStart, float mFinish, PseudoDrawing.PointF mOffset, float mHeight, bool mIsRGB, PseudoDrawing.Point zoom)
            {

                // A finish left of the origin means the whole bar lies before the drawing area, so
                // nothing is drawn at all.
                if (mFinish < 0) return;

                // A zero-length bar with no markers would otherwise have zero width and vanish;
                // for example mStart = mFinish = 40 becomes a band from 40 to 41.
                if (mStartShape == 0 && mEndShape == 0 && mStart == mFinish)
                    mFinish = mStart + 1;

                // The last boolean is true for start shapes 7, 8, 22 and 24; PMiddle then moves
                // the band right by twice the marker half size and shortens it by the same amount,
                // e.g. 14 units for a 17-high row.
                Middle(g, mMiddleShape, mMiddlePattern, mMiddleColor, mOffset.X + mStart, mOffset.Y, mFinish - mStart, mHeight, mStartShape == 7 || mStartShape == 8 || mStartShape == 22 || mStartShape == 24, mIsRGB, zoom);

                // Markers come after the band so their fill and outline stay visible on top of it.
                Start(g, mStartShape, mStartType, mStartColor, mOffset.X + mStart, mOffset.Y, mHeight, mIsRGB, zoom);

                End(g, mEndShape, mEndType, mEndColor, mOffset.X + mFinish, mOffset.Y, mHeight, mIsRGB, zoom);
            }

            /// <summary>
            /// 3D variant of BarS: is3D must be true while BarS runs, because PStartEnd and PMiddle
            /// only read the flag at draw time, and it is cleared again afterwards so later flat
            /// drawing stays flat.
            /// </summary>
            public static void BarS3D(PseudoDrawing.Graphics g, int mStartShape, int mStartType, int mStartColor, int mMiddleShape, int mMiddlePattern, int mMiddleColor, int mEndShape, int mEndType, int mEndColor, float mStart, float mFinish, PseudoDrawing.PointF mOffset, float mHeight, double[] mSplits, bool mDrawSplit, float mStep, bool ShowSplits, bool mIsRGB, PseudoDrawing.Point zoom)
            {
                is3D = true;
                BarS(g, mStartShape, mStartType, mStartColor, mMiddleShape, mMiddlePattern, mMiddleColor, mEndShape, mEndType, mEndColor, mStart, mFinish, mOffset, mHeight, mSplits, mDrawSplit, mStep, ShowSplits, mIsRGB, zoom);
                is3D = false;
            }


            /// <summary>
            /// Convenience overload that always shows splits by passing true for ShowSplits.
            /// </summary>
            internal static void BarS(PseudoDrawing.Graphics g, int mStartShape, int mStartType, int mStartColor, int mMiddleShape, int mMiddlePattern, int mMiddleColor, int mEndShape, int mEndType, int mEndColor, float mStart, float mFinish, PseudoDrawing.PointF mOffset, float mHeight, double[] mSplits, bool mDrawSplit, float mStep, bool mIsRGB, PseudoDrawing.Point zoom)
            {
                BarS(g, mStartShape, mStartType, mStartColor, mMiddleShape, mMiddlePattern, mMiddleColor, mEndShape, mEndType, mEndColor, mStart, mFinish, mOffset, mHeight, mSplits, mDrawSplit, mStep, true, mIsRGB, zoom);
            }

            /// <summary>
            /// Draws a bar that may be broken by split points. mSplits holds positions in step
            /// units; each is multiplied by mStep and truncated to an int pixel offset before
            /// comparison or drawing. When splits do not apply the call falls through to a single
            /// Bar.
            /// </summary>
            public static void BarS(PseudoDrawing.Graphics g, int mStartShape, int mStartType, int mStartColor, int mMiddleShape, int mMiddlePattern, int mMiddleColor, int mEndShape, int mEndType, int mEndColor, float mStart, float mFinish, PseudoDrawing.PointF mOffset, float mHeight, double[] mSplits, bool mDrawSplit, float mStep, bool ShowSplits, bool mIsRGB, PseudoDrawing.Point zoom)
            {
                try
                {
                    // Splits are used only when the list is non-empty, the first scaled split lies
                    // strictly after mStart, the last lies strictly before mFinish, and ShowSplits
                    // is set. Example: mStep 10, mStart 0, mFinish 100, splits {3, 5} gives
                    // boundaries 30 and 50, so 0 < 30 and 100 > 50 pass.
                    if ((mSplits != null && (mSplits.Length > 0)) && ((mStart < (int)(mSplits[0] * mStep)) && (mFinish > (int)(mSplits[mSplits.Length - 1] * mStep))) && ShowSplits)
                    {
                        // With mDrawSplit set, each pair (mSplits[i], mSplits[i+1]) is drawn as a
                        // complete bar with its own markers; with the example above that is one
                        // bar from 30 to 50. Entries are read in pairs, so this path needs an even
                        // count.
                        if (mDrawSplit)
                        {
                            for (int i = 0; i < mSplits.Length; i += 2)
                            {
                                Bar(g, mStartShape, mStartType, mStartColor, mMiddleShape, mMiddlePattern, mMiddleColor, mEndShape, mEndType, mEndColor, (int)(mSplits[i] * mStep), (int)(mSplits[i + 1] * mStep), mOffset, mHeight, mIsRGB, zoom);
                            }
                        }
                        else
                        {
                            // Otherwise the bar is drawn as bands between the splits: [mStart,
                            // s0], then [s1, s2], [s3, s4] and so on, then [sLast, mFinish]; with
                            // splits {3, 5} and mStep 10 that gives bands 0–30 and 50–100, leaving
                            // 30–50 empty.
                            float segmentStart = mStart;
                            // The first band ends at the first split, clamped so it never runs
                            // past mFinish.
                            float segmentFinish = (int)(mSplits[0] * mStep) <= mFinish ? (int)(mSplits[0] * mStep) : mFinish;
                            Middle(g,mMiddleShape, mMiddlePattern, mMiddleColor, mOffset.X + segmentStart, mOffset.Y, segmentFinish - segmentStart, mHeight, mStartShape == 7 || mStartShape == 8 || mStartShape == 22 || mStartShape == 24, mIsRGB, zoom);
                            // Odd indexes open an inner band and the following entry closes it; a
                            // band starting at or beyond mFinish is skipped, and its end is
                            // clamped to mFinish.
                            for (int i = 1; i < (mSplits.Length - 1); i += 2)
                            {
                                if ((int)(mSplits[i] * mStep) < mFinish)
                                {
                                    segmentStart = (int)(mSplits[i] * mStep);
                                    segmentFinish = (int)(mSplits[i + 1] * mStep) <= mFinish ? (int)(mSplits[i + 1] * mStep) : mFinish;
                                    Middle(g,mMiddleShape, mMiddlePattern, mMiddleColor, mOffset.X + segmentStart, mOffset.Y, segmentFinish - segmentStart, mHeight, mStartShape == 7 || mStartShape == 8 || mStartShape == 22 || mStartShape == 24, mIsRGB, zoom);
                                }
                            }
                            // The final band runs from the last split to mFinish, but only if that
                            // split lies before the finish.
                            if ((int)(mSplits[mSplits.Length - 1] * mStep) < mFinish)
                            {
                                segmentStart = (int)(mSplits[mSplits.Length - 1] * mStep);
                                segmentFinish = mFinish;
                                Middle(g,mMiddleShape, mMiddlePattern, mMiddleColor, mOffset.X + segmentStart, mOffset.Y, segmentFinish - segmentStart, mHeight, mStartShape == 7 || mStartShape == 8 || mStartShape == 22 || mStartShape == 24, mIsRGB, zoom);
                            }
                            // In this branch the markers are drawn once for the whole bar, at
                            // mStart and mFinish, rather than once per band as in the mDrawSplit
                            // branch.
                            Start(g, mStartShape, mStartType, mStartColor, mOffset.X + mStart, mOffset.Y, mHeight, mIsRGB, zoom);
                            End(g, mEndShape, mEndType, mEndColor, mOffset.X + mFinish, mOffset.Y, mHeight, mIsRGB, zoom);
                        }
                    }
                    else
                    {
                        // No usable splits, or splits hidden: the bar is drawn in one piece.
                        Bar(g,mStartShape, mStartType, mStartColor, mMiddleShape, mMiddlePattern, mMiddleColor, mEndShape, mEndType, mEndColor, mStart, mFinish, mOffset, mHeight, mIsRGB, zoom);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is rethrown as a plain Exception whose message is the prefix
                    // plus the original message; the original is not passed on as an inner
                    // exception.
                    throw new Exception("DrawShape.ScreenGantt: " + ex.Message);
                }
            }

            /// <summary>
            /// Draws up to five labels around a bar: left of the start, inside, right of the
            /// finish, centred above, and centred below; an empty string skips that label. The
            /// measured left and right label widths, including padding, come back through the out
            /// parameters so callers can leave room for them.
            /// </summary>
            internal static void Text(Mpp.ViewData mView,PseudoDrawing.Graphics g, string mLeft, PseudoDrawing.Font mFLeft, PseudoDrawing.Color mCLeft, string mInside, PseudoDrawing.Font mFInside, PseudoDrawing.Color mCInside, string mRight, PseudoDrawing.Font mFRight, PseudoDrawing.Color mCRight, string mTop, PseudoDrawing.Font mFTop, PseudoDrawing.Color mCTop, string mBottom, PseudoDrawing.Font mFBottom, PseudoDrawing.Color mCBottom, int mStart, int mFinish, PseudoDrawing.PointF mOffset, int mHeight, out float LeftBarTextWidth, out float RightBarTextWidth, bool isPrinting, PseudoDrawing.Point zoom)
            {
                // Both widths stay 0 when their label is empty.
                LeftBarTextWidth = 0;
                RightBarTextWidth = 0;

                // Zoom percentages below 100 shrink padding proportionally and anything at or
                // above 100 is capped at 1; zoom.Y 50 gives 0.5, zoom.Y 150 gives 1.
                float scalingFactor = (zoom.Y / 100f) < 1 ? (zoom.Y / 100f) : 1f;

                if (mLeft != "")
                {
                    // When printing, a font smaller than the row height is scaled by row height
                    // over mView.MinRowHeight plus 0.5, and a larger one is clamped to the row
                    // height, both as Regular style. Example: size 8, row 20, MinRowHeight 17
                    // gives about 9.91.
                    if (isPrinting)
                    {
                        if (mFLeft.Size < mHeight)
                            mFLeft = new PseudoDrawing.Font(mFLeft.Name, (float)(mFLeft.Size * mHeight / mView.MinRowHeight + 0.5f), PseudoDrawing.FontStyle.Regular, PseudoDrawing.GraphicsUnit.Point);
                        else if (mFLeft.Size > mHeight)
                            mFLeft = new PseudoDrawing.Font(mFLeft.Name, (float)mHeight, PseudoDrawing.FontStyle.Regular, PseudoDrawing.GraphicsUnit.Point);
                    }
                    PseudoDrawing.StringFormat Sf = new PseudoDrawing.StringFormat();
                    Sf.Trimming = PseudoDrawing.StringTrimming.Character;
                    var szMeasure = g.MeasureString(mLeft, mFLeft);
                    int w = (int)(szMeasure.Width);
                    int h = (int)(szMeasure.Height);

                    // The reported width adds 15 scaled units of padding to the measured text
                    // width, truncated to whole units first.
                    LeftBarTextWidth = w + 15 * scalingFactor;

                    // The label ends exactly at the bar start (x = offset + mStart - w) and is
                    // centred vertically with integer division; row 17 and text height 13 put it 2
                    // units down.
                    g.DrawString(mLeft, mFLeft, new PseudoDrawing.SolidBrush(mCLeft), mOffset.X + mStart - w, mOffset.Y + ((mHeight - h) / 2));

                }
                if (mInside != "")
                {
                    // The inside label is rescaled only when printing and the row height differs
                    // from 17, and unlike the other labels it is never clamped to the row height.
                    if ((mHeight != 17) && (isPrinting == true))
                    {
                        mFInside = new PseudoDrawing.Font(mFInside.Name, (float)(mFInside.Size * mHeight / mView.MinRowHeight + 0.5f), PseudoDrawing.FontStyle.Regular, PseudoDrawing.GraphicsUnit.Point);
                    }
                    var szMeasure = g.MeasureString(mInside, mFInside);
                    int h = (int)szMeasure.Height;

                    // When a right label exists, the inside text is confined to a rectangle 6
                    // units narrower than the bar and skipped if that leaves 5 or less, so it
                    // cannot run into the right label; a 20-wide bar gives 14 and draws, a 10-wide
                    // bar gives 4 and draws nothing.
                    if (mRight != "")
                    {
                        PseudoDrawing.StringFormat sf = new PseudoDrawing.StringFormat();
                        sf.Trimming = PseudoDrawing.StringTrimming.Character;
                        int w = mFinish - mStart - 6;
                        if (w > 5)
                            g.DrawString(mInside, mFInside, new PseudoDrawing.SolidBrush(mCInside), new RectangleF((mOffset.X) + mStart + 5 * scalingFactor, mOffset.Y + ((mHeight - h) / 2), w, mFInside.Height), sf);
                    }
                    else
                    {
                        // Without a right label the inside text is drawn unclipped 5 scaled units
                        // after the bar start and may run past the finish.
                        g.DrawString(mInside, mFInside, new PseudoDrawing.SolidBrush(mCInside), (mOffset.X) + mStart + 5 * scalingFactor, mOffset.Y + ((mHeight - h) / 2));
                    }
                }
                if (mRight != "")
                {
                    if (isPrinting == true)
                    {
                        if (mFRight.Size < mHeight)
                            mFRight = new PseudoDrawing.Font(mFRight.Name, (float)(mFRight.Size * mHeight / mView.MinRowHeight + 0.5f), PseudoDrawing.FontStyle.Regular, PseudoDrawing.GraphicsUnit.Point);
                        else if (mFRight.Size > mHeight)
                            mFRight = new PseudoDrawing.Font(mFRight.Name, (float)mHeight, PseudoDrawing.FontStyle.Regular, PseudoDrawing.GraphicsUnit.Point);
                    }
                    // Reported width is the text width plus 10 scaled units, matching the gap the
                    // label is drawn with after mFinish.
                    RightBarTextWidth = g.MeasureString(mRight, mFRight).Width + 10 * scalingFactor;
                    var szMeasure = g.MeasureString(mRight, mFRight);
                    int h = (int)szMeasure.Height;

                    g.DrawString(mRight, mFRight, new PseudoDrawing.SolidBrush(mCRight), (mOffset.X) + mFinish + 10 * scalingFactor, mOffset.Y + (mHeight - h) / 2);
                }
                if (mTop != "")
                {
                    if (isPrinting == true)
                    {
                        if (mFTop.Size < mHeight)
                            mFTop = new PseudoDrawing.Font(mFTop.Name, (float)(mFTop.Size * mHeight / mView.MinRowHeight + 0.5f), PseudoDrawing.FontStyle.Regular, PseudoDrawing.GraphicsUnit.Point);
                        else if (mFTop.Size > mHeight)
                            mFTop = new PseudoDrawing.Font(mFTop.Name, (float)mHeight, PseudoDrawing.FontStyle.Regular, PseudoDrawing.GraphicsUnit.Point);
                    }
                    // Top and bottom labels are centred on the bar midpoint (mStart + mFinish) /
                    // 2, using integer division, inside a box 2000 scaled units wide so centring
                    // works for long text.
                    PseudoDrawing.StringFormat sf = new PseudoDrawing.StringFormat();
                    sf.Alignment = PseudoDrawing.StringAlignment.Center;
                    sf.Trimming = PseudoDrawing.StringTrimming.Character;

                    var szMeasure = g.MeasureString(mTop, mFTop);
                    int h = (int)szMeasure.Height;

                    // The top label sits in the row above the bar: its y is one row height above
                    // mOffset.Y, then centred within that row.
                    g.DrawString(mTop, mFTop, new PseudoDrawing.SolidBrush(mCTop), new RectangleF((mOffset.X) + (mStart + mFinish) / 2 - 1000 * scalingFactor, mOffset.Y - mHeight + (mHeight - h) / 2, 2000 * scalingFactor, mFTop.Height), sf);
                }
                if (mBottom != "")
                {
                    if (isPrinting == true)
                    {
                        if (mFBottom.Size < mHeight)
                            mFBottom = new PseudoDrawing.Font(mFBottom.Name, (float)(mFBottom.Size * mHeight / mView.MinRowHeight + 0.5f), PseudoDrawing.FontStyle.Regular, PseudoDrawing.GraphicsUnit.Point);
                        else if (mFBottom.Size > mHeight)
                            mFBottom = new PseudoDrawing.Font(mFBottom.Name, (float)mHeight, PseudoDrawing.FontStyle.Regular, PseudoDrawing.GraphicsUnit.Point);
                    }

                    // The bottom label starts right at the bar's lower edge and is not centred
                    // vertically.
                    PseudoDrawing.StringFormat sf = new PseudoDrawing.StringFormat();
                    sf.Alignment = PseudoDrawing.StringAlignment.Center;
                    sf.Trimming = PseudoDrawing.StringTrimming.Character;
                    g.DrawString(mBottom, mFBottom, new PseudoDrawing.SolidBrush(mCBottom), new RectangleF((mOffset.X) + (mStart + mFinish) / 2 - 1000 * scalingFactor, mOffset.Y + mHeight, 2000 * scalingFactor, mFBottom.Height), sf);
                }
            }

            /// <summary>
            /// Dispatches a start marker by shape code: 21–24 go to their dedicated painters with
            /// isStart true, everything else (including 0, which draws nothing) goes to PStartEnd.
            /// </summary>
            public static void Start(PseudoDrawing.Graphics g, int mShape, int mType, int mColor, float mX, float mY, float mHeight, bool mColorRGB, PseudoDrawing.Point zoom)
            {
                bool isStart = true;
                if (mShape == 21)
                {
                    DrawShape21(g, mType, mColor, mX, mY, mHeight, mColorRGB, zoom, isStart);
                }
                else if (mShape == 22)
                {
                    DrawShape22(g, mType, mColor, mX, mY, mHeight, mColorRGB, zoom, isStart);
                }
                else if (mShape == 23)
                {
                    DrawShape23(mX, mY, mHeight, g, mColor, mColorRGB, isStart);
                }
                else if (mShape == 24)
                {
                    DrawShape24(mX, mY, mHeight, g, mColor, mColorRGB, isStart);
                }
                else
                {
                    PStartEnd(g, mShape, mType, mColor, mX, mY, mHeight, mColorRGB, zoom);
                }

            }

            /// <summary>
            /// Same dispatch as the other Start overload, but with the row height fixed at 17.
            /// </summary>
            internal static void Start(PseudoDrawing.Graphics g, int mShape, int mType, int mColor, float mX, float mY, bool mColorRGB, PseudoDrawing.Point zoom)
            {
                bool isStart = true;
                if (mShape == 21)
                {
                    DrawShape21(g, mType, mColor, mX, mY, 17, mColorRGB, zoom, isStart);
                }
                else if (mShape == 22)
                {
                    DrawShape22(g, mType, mColor, mX, mY, 17, mColorRGB, zoom, isStart);
                }
                else if (mShape == 23)
                {
                    DrawShape23(mX, mY, 17, g, mColor, mColorRGB, isStart);
                }
                else if (mShape == 24)
                {
                    DrawShape24(mX, mY, 17, g, mColor, mColorRGB, isStart);
                }
                else
                {
                    PStartEnd(g, mShape, mType, mColor, mX, mY, 17, mColorRGB, zoom);
                }
            }

            /// <summary>
            /// Thin pass-through to PMiddle, kept so Bar and BarS use the same call shape as Start
            /// and End.
            /// </summary>
            internal static void Middle(PseudoDrawing.Graphics g, int mShape, int mPattern, int mColor, float mX, float mY, float mWidth, float mHeight, bool mArr, bool mIsRGB, PseudoDrawing.Point zoom)
            {
                PMiddle(g, mShape, mPattern, mColor, mX, mY, mWidth, mHeight, mArr, mIsRGB, zoom);
            }

            /// <summary>
            /// Fixed 17-high band with no arrow offset.
            /// </summary>
            internal static void Middle(PseudoDrawing.Graphics g, int mShape, int mPattern, int mColor, float mX, float mY, float mWidth, bool mIsRGB, PseudoDrawing.Point zoom)
            {
                PMiddle(g, mShape, mPattern, mColor, mX, mY, mWidth, 17, false, mIsRGB, zoom);
            }

            /// <summary>
            /// Mirror of Start with isStart false: DrawShape22 and DrawShape24 then move left so
            /// the shape ends at mX, while shape 21, shape 23 and the PStartEnd shapes ignore the
            /// flag.
            /// </summary>
            public static void End(PseudoDrawing.Graphics g, int mShape, int mType, int mColor, float mX, float mY, float mHeight, bool mColorRGB, PseudoDrawing.Point zoom)
            {
                bool isStart = false;
                if (mShape == 21)
                {
                    DrawShape21(g, mType, mColor, mX, mY, mHeight, mColorRGB, zoom, isStart);
                }
                else if (mShape == 22)
                {
                    DrawShape22(g, mType, mColor, mX, mY, mHeight, mColorRGB, zoom, isStart);
                }
                else if (mShape == 23)
                {
                    DrawShape23(mX, mY, mHeight, g, mColor, mColorRGB, isStart);
                }
                else if (mShape == 24)
                {
                    DrawShape24(mX, mY, mHeight, g, mColor, mColorRGB, isStart);
                }
                else
                {
                    PStartEnd(g, mShape, mType, mColor, mX, mY, mHeight, mColorRGB, zoom);
                }
            }

            /// <summary>
            /// End marker with the row height fixed at 17.
            /// </summary>
            internal static void End(PseudoDrawing.Graphics g, int mShape, int mType, int mColor, float mX, float mY, bool mColorRGB, PseudoDrawing.Point zoom)
            {
                bool isStart = false;
                if (mShape == 21)
                {
                    DrawShape21(g, mType, mColor, mX, mY, 17, mColorRGB, zoom, isStart);
                }
                else if (mShape == 22)
                {
                    DrawShape22(g, mType, mColor, mX, mY, 17, mColorRGB, zoom, isStart);
                }
                else if (mShape == 23)
                {
                    DrawShape23(mX, mY, 17, g, mColor, mColorRGB, isStart);
                }
                else if (mShape == 24)
                {
                    DrawShape24(mX, mY, 17, g, mColor, mColorRGB, isStart);
                }
                else
                {
                    PStartEnd(g, mShape, mType, mColor, mX, mY, 17, mColorRGB, zoom);
                }
            }

            #region Private Methods

            /// <summary>
            /// Style of a start or end marker taken from the caller's mType: Solid fills with the
            /// marker color, any other value fills white, and only Dashed also dashes the outline.
            /// Values outside 0–2 cast without error and look like Framed.
            /// </summary>
            private enum SE_Type 
            { 
                Solid = 0, 
                Framed = 1, 
                Dashed = 2 
            }


            /// <summary>
            /// Returns {top inset, half size} for markers and bands, chosen by row-height band: 24
            /// and above gives {3, 8}, 17–23 {2, 7}, 14–16 {1, 6}, down to {0, 1} below 3. A NaN
            /// height fails every test and leaves {0, 0}.
            /// </summary>
            private static float[] GetStartSize(float mHeight)
            {
                float[] SE_Size = new float[2];
                if (mHeight >= 24)
                {
                    SE_Size[0] = 3; SE_Size[1] = 8;
                }
                else if (mHeight < 24 && mHeight >= 17)
                {
                    SE_Size[0] = 2; SE_Size[1] = 7;
                }
                else if (mHeight < 17 && mHeight >= 14)
                {
                    SE_Size[0] = 1; SE_Size[1] = 6;
                }
                else if (mHeight < 14 && mHeight >= 12)
                {
                    SE_Size[0] = 1; SE_Size[1] = 5;
                }
                else if (mHeight < 12 && mHeight >= 10)
                {
                    SE_Size[0] = 1; SE_Size[1] = 4;
                }
                else if (mHeight < 10 && mHeight >= 7)
                {
                    SE_Size[0] = 1; SE_Size[1] = 3;
                }
                else if (mHeight < 7 && mHeight >= 3)
                {
                    SE_Size[0] = 0; SE_Size[1] = 2;
                }
                else if (mHeight < 3)
                {
                    SE_Size[0] = 0; SE_Size[1] = 1;
                }
                return SE_Size;
            }

            /// <summary>
            /// Maps a palette index to a named color; 255 also maps to white, and any other value
            /// outside 0–15 falls back to black.
            /// </summary>
            public static PseudoDrawing.Color GetColor(int mColor)
            {
                PseudoDrawing.Color mRet;
                switch (mColor)
                {
                    case COLOR_BLACK: mRet = PseudoDrawing.Color.Black; break;
                    case COLOR_RED: mRet = PseudoDrawing.Color.Red; break;
                    case COLOR_YELLOW: mRet = PseudoDrawing.Color.Yellow; break;
                    case COLOR_LIME: mRet = PseudoDrawing.Color.Lime; break;
                    case COLOR_AQUA: mRet = PseudoDrawing.Color.Aqua; break;
                    case COLOR_BLUE: mRet = PseudoDrawing.Color.Blue; break;
                    case COLOR_FUCHSIA: mRet = PseudoDrawing.Color.Fuchsia; break;
                    case COLOR_WHITE: mRet = PseudoDrawing.Color.White; break;
                    case COLOR_MAROON: mRet = PseudoDrawing.Color.Maroon; break;
                    case COLOR_GREEN: mRet = PseudoDrawing.Color.Green; break;
                    case COLOR_OLIVE: mRet = PseudoDrawing.Color.Olive; break;
                    case COLOR_NAVY: mRet = PseudoDrawing.Color.Navy; break;
                    case COLOR_PURPLE: mRet = PseudoDrawing.Color.Purple; break;
                    case COLOR_TEAL: mRet = PseudoDrawing.Color.Teal; break;
                    case COLOR_GRAY: mRet = PseudoDrawing.Color.Gray; break;
                    case COLOR_SILVER: mRet = PseudoDrawing.Color.Silver; break;
                    case 255: mRet = PseudoDrawing.Color.White; break;
                    default: mRet = PseudoDrawing.Color.Black; break;
                }
                return mRet;
            }

            /// <summary>
            /// With mFull set the int is unpacked as three bytes: lowest byte red, next green,
            /// third blue, top byte ignored; 0x0000FF gives pure red and 0xFF0000 pure blue.
            /// Otherwise it is a palette index.
            /// </summary>
            public static PseudoDrawing.Color GetColor(int mColor, bool mFull)
            {
                if (mFull)
                {
                    return PseudoDrawing.Color.FromArgb(mColor & 0xFF, (mColor & 0xFF00) >> 0x8, (mColor & 0xFF0000) >> 0x10);
                }
                else
                {
                    return GetColor(mColor);
                }
            }

            /// <summary>
            /// In RGB mode the AUTOMATIC_COLOR_RGB sentinel selects the caller's automatic color;
            /// in palette mode any index outside 0–15 does.
            /// </summary>
            public static PseudoDrawing.Color GetColor(int mColor, PseudoDrawing.Color auto, bool mColorRGB)
            {
                if (mColorRGB)
                {
                    if (mColor == Mpp.TextStyle.AUTOMATIC_COLOR_RGB) return auto;
                    else return GetColor(mColor, mColorRGB);
                }
                else
                {
                    return GetColor(mColor, auto);
                }
            }

            /// <summary>
            /// Unlike GetColor(int), 255 and other out-of-range indexes here yield the automatic
            /// color rather than white or black.
            /// </summary>
            public static PseudoDrawing.Color GetColor(int mColor, PseudoDrawing.Color auto)
            {
                if (mColor >= COLOR_BLACK && mColor <= COLOR_SILVER)
                    return GetColor(mColor);
                else
                    return auto;
            }

            /// <summary>
            /// Builds a line pen from a color and a line-style code: 0 is invisible, 1 solid, 2
            /// dotted, 3 a 1-on/3-off dash, 4 a 4-on/4-off dash, and any other code solid.
            /// </summary>
            public static PseudoDrawing.Pen GetPen(int mColor, int mShape, bool mColorRGB)
            {
                PseudoDrawing.Pen mRet = new PseudoDrawing.Pen(PseudoDrawing.Color.Transparent);
                mRet.Color = GetColor(mColor, mColorRGB);
                switch (mShape)
                {
                    case 0:
                        // Style 0 overrides the color set just above, so the pen draws nothing
                        // visible.
                        mRet.Color = PseudoDrawing.Color.Transparent;
                        break;
                    case 1:
                        mRet.DashStyle = PseudoDrawing.DashStyle.Solid;
                        break;
                    case 2:
                        mRet.DashStyle = PseudoDrawing.DashStyle.Dot;
                        break;
                    case 3:
                        mRet.DashPattern = new float[] { 1, 3 };
                        break;
                    case 4:
                        mRet.DashPattern = new float[] { 4, 4 };
                        break;
                    default:
                        mRet.DashStyle = PseudoDrawing.DashStyle.Solid;
                        break;
                }
                return mRet;
            }

            /// <summary>
            /// Translates a marker shape code into its polygon; the code-to-map numbering is not
            /// one-to-one in order (code 13 uses MAP_SE_4, code 4 uses MAP_SE_5, and so on). Code 0
            /// and unknown codes return null with mEncircled false; code 19 returns null with
            /// mEncircled true, meaning a circle alone.
            /// </summary>
            internal static PseudoDrawing.PointF[] GetMap(int mShape, float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = null;
                mEncircled = false;
                switch (mShape)
                {
                    case 0: break;
                    case 1:
                        MyMap = MAP_SE_1(mX, mY, mStart, mSize, out mEncircled);
                        break;
                    case 2:
                        MyMap = MAP_SE_2(mX, mY, mStart, mSize, out mEncircled);
                        break;
                    case 3:
                        MyMap = MAP_SE_3(mX, mY, mStart, mSize, out mEncircled);
                        break;
                    case 13:
                        MyMap = MAP_SE_4(mX, mY, mStart, mSize, out mEncircled);
                        break;
                    case 4:
                        MyMap = MAP_SE_5(mX, mY, mStart, mSize, out mEncircled);
                        break;
                    case 5:
                        MyMap = MAP_SE_6(mX, mY, mStart, mSize, out mEncircled);
                        break;
                    case 6:
                        MyMap = MAP_SE_7(mX, mY, mStart, mSize, out mEncircled);
                        break;
                    case 7:
                        MyMap = MAP_SE_8(mX, mY, mStart, mSize, out mEncircled);
                        break;
                    case 15:
                        MyMap = MAP_SE_9(mX, mY, mStart, mSize, out mEncircled);
                        break;
                    case 16:
                        MyMap = MAP_SE_10(mX, mY, mStart, mSize, out mEncircled);
                        break;
                    case 8:
                        MyMap = MAP_SE_11(mX, mY, mStart, mSize, out mEncircled);
                        break;
                    case 14:
                        MyMap = MAP_SE_12(mX, mY, mStart, mSize, out mEncircled);
                        break;
                    case 17:
                        MyMap = MAP_SE_13(mX, mY, mStart, mSize, out mEncircled);
                        break;
                    case 18:
                        MyMap = MAP_SE_14(mX, mY, mStart, mSize, out mEncircled);
                        break;
                    case 9:
                        MyMap = MAP_SE_15(mX, mY, mStart, mSize, out mEncircled);
                        break;
                    case 10:
                        MyMap = MAP_SE_16(mX, mY, mStart, mSize, out mEncircled);
                        break;
                    case 11:
                        MyMap = MAP_SE_17(mX, mY, mStart, mSize, out mEncircled);
                        break;
                    case 12:
                        MyMap = MAP_SE_18(mX, mY, mStart, mSize, out mEncircled);
                        break;
                    case 19:
                        MyMap = MAP_SE_19(mX, mY, mStart, mSize, out mEncircled);
                        break;
                    case 20:
                        MyMap = MAP_SE_20(mX, mY, mStart, mSize, out mEncircled);
                        break;
                }
                return MyMap;
            }

            /// <summary>
            /// This method draws Start Or End Shape.
            /// </summary>
            public static void PStartEnd(PseudoDrawing.Graphics g, int mShape, int mType, int mColor, float mX, float mY, float mHeight, bool mColorRGB, PseudoDrawing.Point zoom)
            {
                // Code 0 means no marker.
                if (mShape == 0) return;

                // Pen widths follow this factor, so outlines thin out below 100% zoom.
                float scalingFactor = (zoom.Y / 100f) < 1 ? (zoom.Y / 100f) : 1f;

                float[] SE_Size = GetStartSize(mHeight);
                PseudoDrawing.PointF[] MyMap = null;
                bool mEncircled;
                SE_Type mSEType = (SE_Type)mType;
                PseudoDrawing.Color FColor = GetColor(mColor, mColorRGB);
                PseudoDrawing.LinearGradientBrush brush = null;
                PseudoDrawing.Pen PFore=null;
                PseudoDrawing.SolidBrush FBrush;

                // PFore outlines the polygon and may be dashed; PBack keeps a solid line for the
                // surrounding circle.
                PFore = new PseudoDrawing.Pen(FColor, scalingFactor);

                // Solid markers fill with their own color; framed and dashed markers fill white so
                // only the outline carries the color.
                FBrush = new PseudoDrawing.SolidBrush(mSEType == SE_Type.Solid ? FColor : PseudoDrawing.Color.White);
                PseudoDrawing.Pen PBack = new PseudoDrawing.Pen(FColor, scalingFactor);

                if (mSEType == SE_Type.Dashed) PFore.DashPattern = new float[] { 2, 2 };

                // Marker geometry is anchored at mX with its top at mY plus the inset; in a
                // 17-high row the inset is 2 and the half size 7, so most markers are 14 units
                // tall.
                MyMap = GetMap(mShape, mX, mY, SE_Size[0], SE_Size[1], out mEncircled);

                // the "is3D" flag restricts drawing 3D to when it is really required.
                if (is3D)
                     brush = new PseudoDrawing.LinearGradientBrush(GetRectangle(MyMap), PseudoDrawing.Color.FromArgb(255, PseudoDrawing.Color.White), PseudoDrawing.Color.FromArgb(50, PseudoDrawing.Color.Black), 90);                    

                if (MyMap != null)
                {
                    // Encircled shapes first get a white disc and outline of diameter 2 × half
                    // size centred on mX, so the small inner polygon is drawn on top of it.
                    if (mEncircled)
                    {
                        FillCircle(g, mX, mY, SE_Size[0], 2 * SE_Size[1], new PseudoDrawing.SolidBrush(PseudoDrawing.Color.White));
                        DrawCircle(g, mX, mY, SE_Size[0], 2 * SE_Size[1], PBack);
                    }

                    g.FillPolygon(FBrush, MyMap);

                    // It will not draw for 2D.
                    if (is3D && brush != null) g.FillPolygon(brush, MyMap); 

                    // The outline comes last so it stays visible over both the solid fill and any
                    // gradient.
                    g.DrawPolygon(PFore, MyMap);                    
                }
                else
                {
                    // With no polygon, only code 19 reaches here with a circle to draw; other
                    // null-map codes draw nothing.
                    if (mEncircled)
                    {
                        FillCircle(g, mX, mY, SE_Size[0], 2 * SE_Size[1], FBrush);

                        // This gradient is built whether or not is3D is set, but it is only
                        // painted when is3D is true.
                        brush = new PseudoDrawing.LinearGradientBrush(new RectangleF(0, SE_Size[0], SE_Size[1] * 2, SE_Size[1] * 2)
                            , PseudoDrawing.Color.FromArgb(50, PseudoDrawing.Color.Black)
                            , PseudoDrawing.Color.FromArgb(150, PseudoDrawing.Color.White), 90);
                        // It will not draw for 2D.
                        if (is3D && brush != null) FillCircle(g, mX, mY, SE_Size[0], 2 * SE_Size[1], brush);
                      

                        DrawCircle(g, mX, mY, SE_Size[0], 2 * SE_Size[1], PBack);
                    }
                }
            }

            /// <summary>
            /// This method draws milestone start shape.
            /// </summary>
            public static void DrawShape21(PseudoDrawing.Graphics g, int mType, int mColor, float mX, float mY, float mHeight, bool mColorRGB, PseudoDrawing.Point zoom, bool isStart)
            {
                // Paints a bracket marker for shape 21. Geometry comes from MAP_SE_21 using the
                // same inset and half size as other markers; fill and dash rules follow SE_Type as
                // in PStartEnd.
                float scalingFactor = (zoom.Y / 100f) < 1 ? (zoom.Y / 100f) : 1f;

                float[] SE_Size = GetStartSize(mHeight);
                float topInset = SE_Size[0];
                float halfSize = SE_Size[1];


                PseudoDrawing.PointF[] MyMap = null;
                SE_Type mSEType = (SE_Type)mType;
                PseudoDrawing.Color FColor = GetColor(mColor, mColorRGB);
                PseudoDrawing.LinearGradientBrush brush = null;

                PseudoDrawing.Pen PFore = new PseudoDrawing.Pen(FColor, scalingFactor);
                PseudoDrawing.SolidBrush FBrush = new PseudoDrawing.SolidBrush(mSEType == SE_Type.Solid ? FColor : PseudoDrawing.Color.White);

                if (mSEType == SE_Type.Dashed) PFore.DashPattern = new float[] { 2, 2 };

                // The bracket always extends to the right of mX; isStart does not move it.
                MyMap = MAP_SE_21(mX, mY, topInset, halfSize);

                g.FillPolygon(FBrush, MyMap);
                // It will not draw for 2D.
                if(is3D &&  brush != null) g.FillPolygon(brush, MyMap);
                g.DrawPolygon(PFore, MyMap);
            }

            /// <summary>
            /// This method draws milestone end shape.
            /// </summary>
            public static void DrawShape22(PseudoDrawing.Graphics g, int mType, int mColor, float mX, float mY, float mHeight, bool mColorRGB, PseudoDrawing.Point zoom, bool isStart)
            {
                float scalingFactor = (zoom.Y / 100f) < 1 ? (zoom.Y / 100f) : 1f;

                float[] SE_Size = GetStartSize(mHeight);
                float topInset = SE_Size[0];
                float halfSize = SE_Size[1];
                // Box unit for the bracket, truncated: half size 7 gives 1, half size 8 gives 2.
                int boxSize = (int)(halfSize / 4);

                PseudoDrawing.PointF[] MyMap = null;
                SE_Type mSEType = (SE_Type)mType;
                PseudoDrawing.Color FColor = GetColor(mColor, mColorRGB);
                PseudoDrawing.LinearGradientBrush brush = null;

                PseudoDrawing.Pen PFore = new PseudoDrawing.Pen(FColor, scalingFactor);
                PseudoDrawing.SolidBrush FBrush = new PseudoDrawing.SolidBrush(mSEType == SE_Type.Solid ? FColor : PseudoDrawing.Color.White);

                if (mSEType == SE_Type.Dashed) PFore.DashPattern = new float[] { 2, 2 };

                if (!isStart)
                {
                    // As an end marker the shape is moved left 10 box units, so its right edge,
                    // which MAP_SE_22 puts at mX + 10 boxes, lands on the original mX; with half
                    // size 8 that is a 20-unit shift.
                    mX -= (boxSize * 10);
                }

                MyMap = MAP_SE_22(mX, mY, topInset, halfSize);

                g.FillPolygon(FBrush, MyMap);
                // It will not draw for 2D.
                if (is3D && brush != null) g.FillPolygon(brush, MyMap);
                g.DrawPolygon(PFore, MyMap);
            }

            /// <summary>
            /// This method draws dot start shape.
            /// </summary>
            public static void DrawShape23(float mX, float mY, float mHeight, PseudoDrawing.Graphics g, int mColor, bool mColorRGB, bool isStart)
            {
                // Paints a fading strip marker for shape 23: 11 adjacent rectangles going right
                // from mX, each less opaque than the last. Alpha is 255 - trunc(255/11 × n), so
                // 255, 232, … down to 24 for the eleventh.
                int dotCount = 11;
                float[] SE_Size = GetStartSize(mHeight);
                float topInset = SE_Size[0];
                float halfSize = SE_Size[1];
                // Strip width is the integer half size divided by 4; for rows under 10 high the
                // half size is 3 or less, so strips come out 0 wide.
                float boxSizeX = (int)halfSize / 4;
                PseudoDrawing.Color startColor = GetColor(mColor, mColorRGB);
                for (int dotNumber = 0; dotNumber < dotCount; dotNumber++)
                {
                    int colorDensity = 255 - (int)((255f / dotCount) * dotNumber);
                    PseudoDrawing.Brush brush = new PseudoDrawing.SolidBrush(PseudoDrawing.Color.FromArgb(colorDensity, (int)startColor.R, (int)startColor.G, (int)startColor.B));
                    float startX = mX + dotNumber * boxSizeX;
                    // Each strip spans twice the half size plus one box; in a 17-high row that is
                    // 7×2 + 1 = 15 units from mY + 2.
                    g.FillRectangle(brush, startX, mY + topInset, boxSizeX, halfSize * 2 + (int)(halfSize / 4));
                }
            }

            /// <summary>
            /// This method draws dot end shape.
            /// </summary>
            public static void DrawShape24(float mX, float mY, float mHeight, PseudoDrawing.Graphics g, int mColor, bool mColorRGB, bool isStart)
            {
                // Mirror of DrawShape23 for shape 24: the fully opaque strip is placed at the
                // right end and opacity fades toward the left.
                float[] SE_Size = GetStartSize(mHeight);
                float topInset = SE_Size[0];
                float halfSize = SE_Size[1];

                int dotCount = 11;
                int boxSizeX = (int)halfSize / 4;
                PseudoDrawing.Color startColor = GetColor(mColor, mColorRGB);

                // For an end marker the run is moved left by 10 strips so the opaque strip begins
                // at the original mX and the faded ones trail to its left.
                if (!isStart)
                {
                    mX -= boxSizeX * 10;
                }

                for (int dotNumber = 0; dotNumber < dotCount; dotNumber++)
                {
                    int colorDensity = 255 - (int)((255f / dotCount) * dotNumber);
                    PseudoDrawing.Brush brush = new PseudoDrawing.SolidBrush(PseudoDrawing.Color.FromArgb(colorDensity, (int)startColor.R, (int)startColor.G, (int)startColor.B));
                    // Strip n sits at index (10 - n), so n = 0, the opaque one, is rightmost.
                    float startX = mX + (dotCount - dotNumber - 1) * boxSizeX;
                    g.FillRectangle(brush, startX, mY + topInset, boxSizeX, halfSize * 2 + boxSizeX);
                }
            }

            /// <summary>
            /// Computes the size of a polygon's bounding box for gradient brushes, placed at the
            /// origin; a null or empty map gives 1×1, and a flat extent is widened to 1 so the
            /// gradient rectangle is never zero-sized.
            /// </summary>
            private static RectangleF GetRectangle(PseudoDrawing.PointF[] Map)
            {
                if (Map == null) return new RectangleF(0, 0, 1, 1);
                if (Map.Length == 0) return new RectangleF(0, 0, 1, 1);

                float minX, maxX, minY, maxY;
                minX = maxX = Map[0].X;
                minY = maxY = Map[0].Y;

                for (int i = 1; i < Map.Length; i++)
                {
                    if (Map[i].X < minX) minX = Map[i].X;
                    if (Map[i].X > maxX) maxX = Map[i].X;
                    if (Map[i].Y < minY) minY = Map[i].Y;
                    if (Map[i].Y > maxY) maxY = Map[i].Y;
                }
                if (maxX == minX) maxX++;
                if (maxY == minY) maxY++;                
                return new RectangleF(0, 0, maxX - minX, maxY - minY);
            }

            /// <summary>
            /// The ellipse is a circle of diameter mSize whose left edge is mX - mSize/2, so it is
            /// centred horizontally on the marker position.
            /// </summary>
            private static void DrawCircle(PseudoDrawing.Graphics g, float mX, float mY, float mStart, float mSize, PseudoDrawing.Pen mPen)
            {
                g.DrawEllipse(mPen, mX - mSize / 2, mY + mStart, mSize, mSize);
            }

            private static void FillCircle(PseudoDrawing.Graphics g, float mX, float mY, float mStart, float mSize, PseudoDrawing.Brush mBrush)
            {
                g.FillEllipse(mBrush, mX - mSize / 2, mY + mStart, mSize, mSize);
            }

            /// <summary>
            /// Marker maps share one frame: top edge at mY + mStart, usual height 2 × mSize,
            /// centred on mX. This one is an upward-pointing pentagon: apex at top, sides dropping
            /// to half height, flat base 2 × mSize wide.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_1(float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[5];
                MyMap[0].X = mX; MyMap[1].X = mX - mSize; MyMap[2].X = mX - mSize; MyMap[3].X = mX + mSize; MyMap[4].X = mX + mSize;
                MyMap[0].Y = mY + mStart; MyMap[1].Y = mY + mStart + mSize; MyMap[2].Y = mY + mStart + mSize * 2; MyMap[3].Y = mY + mStart + mSize * 2; MyMap[4].Y = mY + mStart + mSize;
                mEncircled = false;
                return MyMap;
            }
            /// <summary>
            /// Downward-pointing pentagon: flat top 2 × mSize wide, sides to half height, point at
            /// the bottom centre.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_2(float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[5];
                MyMap[0].X = mX - mSize; MyMap[1].X = mX - mSize; MyMap[2].X = mX; MyMap[3].X = mX + mSize; MyMap[4].X = mX + mSize;
                MyMap[0].Y = mY + mStart; MyMap[1].Y = mY + mStart + mSize; MyMap[2].Y = mY + mStart + mSize * 2; MyMap[3].Y = mY + mStart + mSize; MyMap[4].Y = mY + mStart;
                mEncircled = false;
                return MyMap;
            }
            /// <summary>
            /// Diamond 2 × mSize wide and tall, touching top, bottom and both sides of the frame.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_3(float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[4];
                MyMap[0].X = mX; MyMap[1].X = mX - mSize; MyMap[2].X = mX; MyMap[3].X = mX + mSize;
                MyMap[0].Y = mY + mStart; MyMap[1].Y = mY + mStart + mSize; MyMap[2].Y = mY + mStart + mSize * 2; MyMap[3].Y = mY + mStart + mSize;
                mEncircled = false;
                return MyMap;
            }
            /// <summary>
            /// Half-size diamond centred at mY + mStart + mSize and marked encircled, so PStartEnd
            /// draws a circle behind it.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_4(float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[4];
                MyMap[0].X = mX; MyMap[1].X = mX - mSize / 2; MyMap[2].X = mX; MyMap[3].X = mX + mSize / 2;
                MyMap[0].Y = mY + mStart + mSize / 2; MyMap[1].Y = mY + mStart + mSize; MyMap[2].Y = mY + mStart + mSize + mSize / 2; MyMap[3].Y = mY + mStart + mSize;
                mEncircled = true;
                return MyMap;
            }
            /// <summary>
            /// Triangle pointing up with its base on the bottom edge, 2 × mSize wide.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_5(float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[3];
                MyMap[0].X = mX; MyMap[1].X = mX - mSize; MyMap[2].X = mX + mSize;
                MyMap[0].Y = mY + mStart; MyMap[1].Y = mY + mStart + mSize * 2; MyMap[2].Y = mY + mStart + mSize * 2;
                mEncircled = false;
                return MyMap;
            }
            /// <summary>
            /// Triangle pointing down with its base on the top edge.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_6(float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[3];
                MyMap[0].X = mX - mSize; MyMap[1].X = mX; MyMap[2].X = mX + mSize;
                MyMap[0].Y = mY + mStart; MyMap[1].Y = mY + mStart + mSize * 2; MyMap[2].Y = mY + mStart;
                mEncircled = false;
                return MyMap;
            }
            /// <summary>
            /// Triangle pointing right: its vertical left edge lies on mX and the point reaches mX
            /// + 2 × mSize at half height.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_7(float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[3];
                MyMap[0].X = mX - mSize + mSize; MyMap[1].X = mX - mSize + mSize; MyMap[2].X = mX + mSize + mSize;
                MyMap[0].Y = mY + mStart; MyMap[1].Y = mY + mStart + mSize * 2; MyMap[2].Y = mY + mStart + mSize;
                mEncircled = false;
                return MyMap;
            }
            /// <summary>
            /// Triangle whose point sits on mX at half height and whose vertical right edge is at
            /// mX + 2 × mSize, so the whole shape lies right of mX.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_8(float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[3];
                MyMap[0].X = mX - mSize + mSize; MyMap[1].X = mX + mSize + mSize; MyMap[2].X = mX + mSize + mSize;
                MyMap[0].Y = mY + mStart + mSize; MyMap[1].Y = mY + mStart + mSize * 2; MyMap[2].Y = mY + mStart;
                mEncircled = false;
                return MyMap;
            }
            /// <summary>
            /// Small upward triangle of width mSize inside the middle half of the frame, encircled.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_9(float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[3];
                MyMap[0].X = mX; MyMap[1].X = mX - mSize / 2; MyMap[2].X = mX + mSize / 2;
                MyMap[0].Y = mY + mStart + mSize / 2; MyMap[1].Y = mY + mStart + mSize + mSize / 2; MyMap[2].Y = mY + mStart + mSize + mSize / 2;
                mEncircled = true;
                return MyMap;
            }
            /// <summary>
            /// Small downward triangle inside the middle half of the frame, encircled.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_10(float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[3];
                MyMap[0].X = mX - mSize / 2; MyMap[1].X = mX; MyMap[2].X = mX + mSize / 2;
                MyMap[0].Y = mY + mStart + mSize / 2; MyMap[1].Y = mY + mStart + mSize + mSize / 2; MyMap[2].Y = mY + mStart + mSize / 2;
                mEncircled = true;
                return MyMap;
            }
            /// <summary>
            /// Upward arrow: a head spanning the top half, 2 × mSize wide, over a shaft mSize wide
            /// filling the bottom half.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_11(float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[7];
                MyMap[0].X = mX; MyMap[1].X = mX - mSize; MyMap[2].X = mX - mSize / 2; MyMap[3].X = mX - mSize / 2; MyMap[4].X = mX + mSize / 2; MyMap[5].X = mX + mSize / 2; MyMap[6].X = mX + mSize;
                MyMap[0].Y = mY + mStart; MyMap[1].Y = mY + mStart + mSize; MyMap[2].Y = mY + mStart + mSize; MyMap[3].Y = mY + mStart + mSize * 2; MyMap[4].Y = mY + mStart + mSize * 2; MyMap[5].Y = mY + mStart + mSize; MyMap[6].Y = mY + mStart + mSize;
                mEncircled = false;
                return MyMap;
            }
            /// <summary>
            /// Downward arrow: a shaft mSize wide in the top half above a head 2 × mSize wide
            /// pointing to the bottom.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_12(float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[7];
                MyMap[0].X = mX - mSize / 2; MyMap[1].X = mX - mSize / 2; MyMap[2].X = mX - mSize; MyMap[3].X = mX; MyMap[4].X = mX + mSize; MyMap[5].X = mX + mSize / 2; MyMap[6].X = mX + mSize / 2;
                MyMap[0].Y = mY + mStart; MyMap[1].Y = mY + mStart + mSize; MyMap[2].Y = mY + mStart + mSize; MyMap[3].Y = mY + mStart + mSize * 2; MyMap[4].Y = mY + mStart + mSize; MyMap[5].Y = mY + mStart + mSize; MyMap[6].Y = mY + mStart;
                mEncircled = false;
                return MyMap;
            }
            /// <summary>
            /// Half-scale upward arrow confined to the middle half of the frame, encircled.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_13(float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[7];
                MyMap[0].X = mX; MyMap[1].X = mX - mSize / 2; MyMap[2].X = mX - mSize / 4; MyMap[3].X = mX - mSize / 4; MyMap[4].X = mX + mSize / 4; MyMap[5].X = mX + mSize / 4; MyMap[6].X = mX + mSize / 2;
                MyMap[0].Y = mY + mStart + mSize / 2; MyMap[1].Y = mY + mStart + mSize; MyMap[2].Y = mY + mStart + mSize; MyMap[3].Y = mY + mStart + mSize + mSize / 2; MyMap[4].Y = mY + mStart + mSize + mSize / 2; MyMap[5].Y = mY + mStart + mSize; MyMap[6].Y = mY + mStart + mSize;
                mEncircled = true;
                return MyMap;
            }
            /// <summary>
            /// Half-scale downward arrow confined to the middle half of the frame, encircled.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_14(float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[7];
                MyMap[0].X = mX - mSize / 4; MyMap[1].X = mX - mSize / 4; MyMap[2].X = mX - mSize / 2; MyMap[3].X = mX; MyMap[4].X = mX + mSize / 2; MyMap[5].X = mX + mSize / 4; MyMap[6].X = mX + mSize / 4;
                MyMap[0].Y = mY + mStart + mSize / 2; MyMap[1].Y = mY + mStart + mSize; MyMap[2].Y = mY + mStart + mSize; MyMap[3].Y = mY + mStart + mSize + mSize / 2; MyMap[4].Y = mY + mStart + mSize; MyMap[5].Y = mY + mStart + mSize; MyMap[6].Y = mY + mStart + mSize / 2;
                mEncircled = true;
                return MyMap;
            }
            /// <summary>
            /// Small downward pentagon, mSize wide, occupying only the top half of the frame.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_15(float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[5];
                MyMap[0].X = mX - mSize / 2; MyMap[1].X = mX - mSize / 2; MyMap[2].X = mX; MyMap[3].X = mX + mSize / 2; MyMap[4].X = mX + mSize / 2;
                MyMap[0].Y = mY + mStart; MyMap[1].Y = mY + mStart + mSize / 2; MyMap[2].Y = mY + mStart + mSize; MyMap[3].Y = mY + mStart + mSize / 2; MyMap[4].Y = mY + mStart;
                mEncircled = false;
                return MyMap;
            }
            /// <summary>
            /// Small upward pentagon, mSize wide, occupying only the bottom half of the frame.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_16(float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[5];
                MyMap[0].X = mX; MyMap[1].X = mX - mSize / 2; MyMap[2].X = mX - mSize / 2; MyMap[3].X = mX + mSize / 2; MyMap[4].X = mX + mSize / 2;
                MyMap[0].Y = mY + mStart + mSize; MyMap[1].Y = mY + mStart + mSize + mSize / 2; MyMap[2].Y = mY + mStart + mSize * 2; MyMap[3].Y = mY + mStart + mSize * 2; MyMap[4].Y = mY + mStart + mSize + mSize / 2;
                mEncircled = false;
                return MyMap;
            }
            /// <summary>
            /// Narrow vertical bar half of mSize wide spanning the full frame height.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_17(float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[4];
                MyMap[0].X = mX - mSize / 4; MyMap[1].X = mX - mSize / 4; MyMap[2].X = mX + mSize / 4; MyMap[3].X = mX + mSize / 4;
                MyMap[0].Y = mY + mStart; MyMap[1].Y = mY + mStart + mSize * 2; MyMap[2].Y = mY + mStart + mSize * 2; MyMap[3].Y = mY + mStart;
                mEncircled = false;
                return MyMap;
            }
            /// <summary>
            /// Square of side mSize centred at half height.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_18(float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[4];
                MyMap[0].X = mX - mSize / 2; MyMap[1].X = mX - mSize / 2; MyMap[2].X = mX + mSize / 2; MyMap[3].X = mX + mSize / 2;
                MyMap[0].Y = mY + mStart + mSize / 2; MyMap[1].Y = mY + mStart + mSize + mSize / 2; MyMap[2].Y = mY + mStart + mSize + mSize / 2; MyMap[3].Y = mY + mStart + mSize / 2;
                mEncircled = false;
                return MyMap;
            }
            /// <summary>
            /// No polygon: the caller draws only the encircling circle.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_19(float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = null;
                mEncircled = true;
                return MyMap;
            }
            /// <summary>
            /// Ten-point star: outer points at the top, both shoulders and the two lower tips,
            /// inner points between them. With mSize 7 the lower tips sit at mStart + 14 -
            /// trunc(7/6.5) = mStart + 13.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_20(float mX, float mY, float mStart, float mSize, out bool mEncircled)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[10];
                MyMap[0].X = mX;
                MyMap[1].X = mX - mSize / 4;
                MyMap[2].X = mX - mSize;
                MyMap[3].X = mX - mSize / 2;
                MyMap[4].X = mX - mSize * 2 / 3;
                MyMap[5].X = mX;
                MyMap[6].X = mX + mSize * 2 / 3;
                MyMap[7].X = mX + mSize / 2;
                MyMap[8].X = mX + mSize;
                MyMap[9].X = mX + mSize / 4;
                MyMap[0].Y = mY + mStart;
                MyMap[1].Y = mY + mStart + mSize - mSize / 4;
                MyMap[2].Y = mY + mStart + mSize - mSize / 4;
                MyMap[3].Y = mY + mStart + mSize;
                MyMap[4].Y = mY + mStart + mSize * 2 - (int)(mSize / 6.5);
                MyMap[5].Y = mY + mStart + mSize + mSize / 4;
                MyMap[6].Y = mY + mStart + mSize * 2 - (int)(mSize / 6.5);
                MyMap[7].Y = mY + mStart + mSize;
                MyMap[8].Y = mY + mStart + mSize - mSize / 4;
                MyMap[9].Y = mY + mStart + mSize - mSize / 4;

                mEncircled = false;
                return MyMap;
            }
            
            /// <summary>
            /// Bracket opening right: a column 2 box units wide from mX, with the top and bottom
            /// edges continued as lines out to 5 box units. Height 17 gives box 1, so the column is
            /// 2 wide and the lines reach mX + 5.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_21(float mX, float mY, float mStart, float mSize)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[6];
                int boxSize = (int)(mSize / 4);
                MyMap[0].X = mX;
                MyMap[0].Y = mY + mStart;

                MyMap[1].X = mX;
                // The bottom is truncated to a whole number before adding, so the height is
                // trunc(2 × mSize).
                MyMap[1].Y = mY + mStart + (int)(mSize * 2);

                MyMap[2].X = mX + boxSize * 5;
                MyMap[2].Y = mY + mStart + (int)(mSize * 2);

                MyMap[3].X = mX + boxSize * 2;
                MyMap[3].Y = mY + mStart + (int)(mSize * 2);

                MyMap[4].X = mX + boxSize * 2;
                MyMap[4].Y = mY + mStart;

                MyMap[5].X = mX + boxSize * 5;
                MyMap[5].Y = mY + mStart;

                return MyMap;
            }

            /// <summary>
            /// Bracket opening left: a column from 8 to 10 box units right of mX, with lines back
            /// to 5 box units, so the shape's right edge is mX + 10 boxes.
            /// </summary>
            private static PseudoDrawing.PointF[] MAP_SE_22(float mX, float mY, float mStart, float mSize)
            {
                PseudoDrawing.PointF[] MyMap = new PseudoDrawing.PointF[6];
                int boxSize = (int)(mSize / 4);
                MyMap[0].X = mX + boxSize * 8;
                MyMap[0].Y = mY + mStart;

                MyMap[1].X = mX + boxSize * 8;
                MyMap[1].Y = mY + mStart + (int)(mSize * 2);

                MyMap[2].X = mX + boxSize * 5;
                MyMap[2].Y = mY + mStart + (int)(mSize * 2);

                MyMap[3].X = mX + boxSize * 10;
                MyMap[3].Y = mY + mStart + (int)(mSize * 2);

                MyMap[4].X = mX + boxSize * 10;
                MyMap[4].Y = mY + mStart;

                MyMap[5].X = mX + boxSize * 5;
                MyMap[5].Y = mY + mStart;
                return MyMap;
            }

            /// <summary>
            /// Draws the middle band of a bar as a rectangle from MAP_M filled with a hatch brush.
            /// Under is3D the band instead gets a dark-gray shadow offset by 2, a pill-shaped hatch
            /// fill, a white-to-dark gradient over it, and a rounded outline.
            /// </summary>
            public static void PMiddle(PseudoDrawing.Graphics g, int mShape, int mPattern, int mColor, float mX, float mY, float mWidth, float mHeight, bool mArr, bool mIsRGB, PseudoDrawing.Point zoom)
            {
                // due to performance issue
                if (mX + mWidth > g.VisibleClipBounds.Right + 100)
                    mWidth = g.VisibleClipBounds.Right + 100 - mX;
                // Band shape 0 means no band; only the clipping above has happened by then.
                if (mShape == 0) return;

                float scalingFactor = (zoom.Y / 100f) < 1 ? (zoom.Y / 100f) : 1f;

                float[] SE_Size = GetStartSize(mHeight);
                bool mBordered = false;
                PseudoDrawing.Color FColor, BColor;
                RectangleF mRect;
                PseudoDrawing.HatchBrush mBrush;
                PseudoDrawing.Pen PFore;
                FColor = GetColor(mColor, mIsRGB);
                BColor = PseudoDrawing.Color.White;

                // The border pen is built before GetHatchBrush swaps colors, so the outline keeps
                // the band color even for pattern 0.
                PFore = new PseudoDrawing.Pen(FColor, scalingFactor);

                // Pattern 0 turns the fill white on white and pattern 1 turns it solid band color;
                // see GetHatchBrush.
                mBrush = GetHatchBrush(mPattern, ref FColor, ref BColor);

                if (mArr)
                {
                    // For start shapes that occupy space to the right of the start point, the band
                    // begins after that marker; if the bar is no longer than the marker, nothing
                    // is drawn. Example: half size 7 moves the band 14 units.
                    mX += SE_Size[1] * 2;
                    mWidth -= SE_Size[1] * 2;
                    if (mWidth <= 0) return;
                }

                mRect = MAP_M(mShape, mX, mY, SE_Size[0], SE_Size[1], mWidth, scalingFactor, out mBordered);

                if (is3D)
                {
                    // A zero-sized rectangle would give the gradient empty bounds, so it is
                    // widened to at least 1×1 first.
                    if (mRect.Width == 0) mRect.Width = 1;
                    if (mRect.Height == 0) mRect.Height = 1;
                    PseudoDrawing.LinearGradientBrush brush = new PseudoDrawing.LinearGradientBrush(mRect
                        , PseudoDrawing.Color.FromArgb(255, PseudoDrawing.Color.White)
                        , PseudoDrawing.Color.FromArgb(50, PseudoDrawing.Color.Black), 90);
                    PseudoDrawing.SolidBrush shadeBrush = new PseudoDrawing.SolidBrush(PseudoDrawing.Color.DarkGray);
                    // Radius half the height gives fully rounded ends; the shadow uses the same
                    // shape shifted 2 units right and down.
                    FillRoundedRect(g, shadeBrush, mRect.X + 2, mRect.Y + 2, mRect.Width, mRect.Height, mRect.Height / 2);
                    FillRoundedRect(g, mBrush, mRect, mRect.Height / 2);
                    FillRoundedRect(g, brush, mRect, mRect.Height / 2);
                    if (mBordered) 
                    {
                        DrawRoundedRect(g, PFore, mRect, mRect.Height / 2);
                    }
                        
                }
                else
                {
                    g.FillRectangle(mBrush, mRect);
                    if (mBordered)
                    {
                        g.DrawRectangle(PFore, mRect);
                    }
                }
            }

            /// <summary>
            /// Outlines a rounded rectangle; the path is disposed once drawn.
            /// </summary>
            private static void DrawRoundedRect(PseudoDrawing.Graphics g, PseudoDrawing.Pen p, RectangleF r, float radius)
            {
                DrawRoundedRect(g, p, r.X, r.Y, r.Width, r.Height, radius);
            }

            private static void DrawRoundedRect(PseudoDrawing.Graphics g, PseudoDrawing.Pen p, float x, float y, float width, float height, float radius)
            {
                PseudoDrawing.GraphicsPath pp = GetRoundedRect(x, y, width, height, radius);
                g.DrawPath(p, pp);
                pp.Dispose();
                pp = null;
            }

            /// <summary>
            /// Fills a rounded rectangle; the path is disposed once filled.
            /// </summary>
            private static void FillRoundedRect(PseudoDrawing.Graphics g, PseudoDrawing.Brush b, RectangleF r, float radius)
            {
                FillRoundedRect(g, b, r.X, r.Y, r.Width, r.Height, radius);
            }

            private static void FillRoundedRect(PseudoDrawing.Graphics g, PseudoDrawing.Brush b, float x, float y, float width, float height, float radius)
            {
                PseudoDrawing.GraphicsPath pp = GetRoundedRect(x, y, width, height, radius);
                g.FillPath(b, pp);
                pp.Dispose();
                pp = null;
            }

            /// <summary>
            /// Builds a closed pill outline. When the diameter fits inside the width it joins a top
            /// line, a right semicircle, a bottom line and a left semicircle; otherwise two arcs
            /// each half the width make up the whole shape.
            /// </summary>
            private static PseudoDrawing.GraphicsPath GetRoundedRect(float x, float y, float width, float height, float radius)
            {
                // The path comes from the CreateGraphicsPath factory, which a surface may replace.
                PseudoDrawing.GraphicsPath PP = CreateGraphicsPath?.Invoke();
                float w = System.Math.Abs(width);
                float h = System.Math.Abs(height);
                float r = System.Math.Abs(radius);

                // The test uses the signed radius and width, while the geometry uses their
                // absolute values.
                if ((radius * 2) < width)
                {
                    PP.AddLine(x + r, y, x + w - r * 2, y);
                    PP.AddArc(x + w - r * 2, y, r * 2, r * 2, 270, 180);
                    PP.AddLine(x + r, y + h, x + w - r * 2, y + h);
                    PP.AddArc(x, y, r * 2, r * 2, 90, 180);
                }
                else
                {
                    PP.AddArc(x + w / 2, y, w / 2, r * 2, 270, 180);
                    PP.AddArc(x, y, w / 2, r * 2, 90, 180);
                }

                PP.CloseFigure();
                return PP;
            }

            private static RectangleF MAP_M(int mShape, float mX, float mY, float mStart, float mSize, float mWidth, float scalingFactor, out bool mBordered)
            {
                // Bands start at the row top plus the inset; height 0 here means unknown shape
                // codes give an empty, unbordered rectangle.
                RectangleF mRect = new RectangleF(mX, mStart + mY, mWidth, 0);
                mBordered = false;
                switch (mShape)
                {
                    // Full band. Example with half size 7: height 14. Below a 3-high row the half
                    // size is 1, and the height becomes 1 plus 2 scaled units instead of 2.
                    case 1:
                        mBordered = true;
                        //max length is ~10 px for a solid bar - if results is to short (i.e. birth of a new row) then set it to 5 px, otherwise the bar will have the first row's height 
                        if (mSize == 1)
                        {
                            mRect.Height = mSize + 2 * scalingFactor;
                        }
                        else
                        {
                            mRect.Height = mSize * 2;
                        }
                        break;
                    // Top band of height 3/4 mSize; with half size 7 that is 5.25.
                    case 2:
                        mBordered = true;
                        mRect.Height = mSize - mSize / 4;
                        break;
                    // Band moved down half the half size, with height half the half size; half
                    // size 7 gives y + 3.5 and height 3.5.
                    case 3:
                        mBordered = true; mRect.Y = mRect.Y + mSize - mSize / 2; mRect.Height = mSize - mSize / 2;
                        break;
                    // Lower band starting 1.25 × mSize down with height 0.75 × mSize; half size 7
                    // gives y + 8.75 and height 5.25.
                    case 4:
                        mBordered = true; mRect.Y = mRect.Y + mSize + mSize / 4; mRect.Height = mSize - mSize / 4;
                        break;
                    // Thin unbordered strip of height mSize/4 at the top; 1.75 for half size 7.
                    case 5:
                        mBordered = false; mRect.Height = mSize / 2 - mSize / 4;
                        break;
                    // Thin unbordered strip of height mSize/4 placed 0.75 × mSize down.
                    case 6:
                        mBordered = false; mRect.Y = mRect.Y + mSize - mSize / 4; mRect.Height = mSize / 2 - mSize / 4;
                        break;
                    // Thin unbordered strip of height mSize/4 placed 1.75 × mSize down, at the
                    // bottom of a full band.
                    case 7:
                        mBordered = false; mRect.Y = mRect.Y + mSize + mSize / 2 + mSize / 4; mRect.Height = mSize / 2 - mSize / 4;
                        break;
                }
                return mRect;
            }

            /// <summary>
            /// Maps a fill pattern code to a hatch style and may rewrite the caller's colors by
            /// reference: 0 copies the background into the foreground, 1 copies the foreground into
            /// the background, other codes leave both alone. Codes 2 and 11 both give Percent25,
            /// and unknown codes keep Horizontal.
            /// </summary>
            public static PseudoDrawing.HatchBrush GetHatchBrush(int mPattern, ref PseudoDrawing.Color mFore, ref PseudoDrawing.Color mBack)
            {
                PseudoDrawing.HatchBrush mRet;
                PseudoDrawing.HatchStyle HatchStile = PseudoDrawing.HatchStyle.Horizontal;
                switch (mPattern) // permuting colors
                {
                    case 0: { HatchStile = PseudoDrawing.HatchStyle.Horizontal; mFore = mBack; break; }
                    case 1: { HatchStile = PseudoDrawing.HatchStyle.Cross; mBack = mFore; break; }
                    case 2: { HatchStile = PseudoDrawing.HatchStyle.Percent25; break; }
                    case 3: { HatchStile = PseudoDrawing.HatchStyle.Percent50; break; }
                    case 4: { HatchStile = PseudoDrawing.HatchStyle.Percent70; break; }
                    case 5: { HatchStile = PseudoDrawing.HatchStyle.LightDownwardDiagonal; break; }
                    case 6: { HatchStile = PseudoDrawing.HatchStyle.LightUpwardDiagonal; break; }
                    case 7: { HatchStile = PseudoDrawing.HatchStyle.Percent30; break; }
                    case 8: { HatchStile = PseudoDrawing.HatchStyle.LightVertical; break; }
                    case 9: { HatchStile = PseudoDrawing.HatchStyle.LightHorizontal; break; }
                    case 10: { HatchStile = PseudoDrawing.HatchStyle.SmallGrid; break; }
                    case 11: { HatchStile = PseudoDrawing.HatchStyle.Percent25; break; }
                    case 12: { HatchStile = PseudoDrawing.HatchStyle.BackwardDiagonal; break; }
                    case 13: { HatchStile = PseudoDrawing.HatchStyle.Percent90; break; }
                }
                mRet = new PseudoDrawing.HatchBrush(HatchStile, mFore, mBack);
                return mRet;
            }

            #endregion
        }
        
        /// <summary>
        /// Draws team-planner assignment bars in packed-RGB colors, either as filled boxes with
        /// borders or as text only.
        /// </summary>
        public class ScreenTeamPlanner
        {
            /// <summary>
            /// Applies row insets before drawing: first rows move down 2; height shrinks by 6 for
            /// last rows or 3 otherwise, then grows by 2 for non-first rows. With mHeight 20: first
            /// and last gives 14, middle 19, first only 17, last only 16. mStep is not used here.
            /// </summary>
            public static void Bar(PseudoDrawing.Graphics g, int mFillColor, int mBorderColor, float mStart,
                                    float mFinish, PseudoDrawing.PointF mOffset, float mHeight, float mStep,
                                    string mText, bool isFirst, bool isLast, bool drawBorder, bool drawText, 
                                    PseudoDrawing.Point zoom)
            {
                TeamPlannerBar(g, mFillColor, 
                    mBorderColor, 
                    mOffset.X + mStart, 
                    mOffset.Y + (isFirst ? 2 : 0), 
                    mFinish - mStart, mHeight - (isLast ? 6 : 3) + (isFirst ? 0 : 2), 
                    mText, drawBorder, drawText, zoom);
            }

            /// <summary>
            /// Exactly one of three modes runs: drawText writes only the text with no fill,
            /// drawBorder fills and outlines the box, and otherwise the box is filled with thicker
            /// lines along the top and bottom.
            /// </summary>
            public static void TeamPlannerBar(PseudoDrawing.Graphics g, int mFillColor, int mBorderColor, 
                                                float mX, float mY, float mWidth, float mHeight, 
                                                string mText, bool drawBorder, bool drawText, 
                                                PseudoDrawing.Point zoom)
            {                
                float scalingFactor = (zoom.Y / 100f) < 1 ? (zoom.Y / 100f) : 1f;

                PseudoDrawing.Color FillColor = GetColor(mFillColor, true);
                PseudoDrawing.Color BorderColor = GetColor(mBorderColor, true);
                // Text color is chosen from the fill's brightness so text stays readable on both
                // dark and light fills.
                PseudoDrawing.Color TextColor = GetTextColor(FillColor);
                RectangleF mRect;
                PseudoDrawing.Pen PFore;
                PFore = new PseudoDrawing.Pen(BorderColor, scalingFactor);
                PseudoDrawing.SolidBrush FBrush;
                PseudoDrawing.SolidBrush TBrush;
                FBrush = new PseudoDrawing.SolidBrush(FillColor);
                TBrush = new PseudoDrawing.SolidBrush(TextColor);
                mRect = new RectangleF(mX, mY, mWidth, mHeight);
                
                if(drawText)
                {
                    // 9-point Arial scaled by zoom; at 50% zoom the font is 4.5 points.
                    PseudoDrawing.Font font = new PseudoDrawing.Font("Arial", (float)(9f * scalingFactor), PseudoDrawing.FontStyle.Regular, PseudoDrawing.GraphicsUnit.Point);
                    PseudoDrawing.StringFormat format = new PseudoDrawing.StringFormat(PseudoDrawing.StringFormatFlags.LineLimit);
                    g.DrawString(mText, font, TBrush, mRect, format);                    
                }
                else if(drawBorder)
                {
                    g.FillRectangle(FBrush, mRect);
                    g.DrawRectangle(PFore, mRect);
                }
                else
                {
                    g.FillRectangle(FBrush, mRect);
                    // Top and bottom lines are 2 scaled units thick; the sides get no line.
                    PseudoDrawing.Pen PTop = new PseudoDrawing.Pen(BorderColor, (float)(2f * scalingFactor));
                    g.DrawLine(PTop, mX, mY, mX + mWidth, mY);
                    g.DrawLine(PTop, mX, mY + mHeight, mX + mWidth, mY + mHeight);                    
                }
            }

            /// <summary>
            /// Brightness below 0.45 counts as dark and gets white text; anything brighter gets
            /// black.
            /// </summary>
            private static PseudoDrawing.Color GetTextColor(PseudoDrawing.Color backColor)
            {
                if (backColor.GetBrightness() < 0.45)
                    return PseudoDrawing.Color.White;
                else
                    return PseudoDrawing.Color.Black;
            }


            /// <summary>
            /// Unpacks a four-byte color whatever mFull says: top byte alpha, then blue, green, red
            /// from high to low. Alpha 0 becomes 220, so plain RGB values come out slightly
            /// translucent; 0x00FF0000 gives alpha 220 with blue 255.
            /// </summary>
            public static PseudoDrawing.Color GetColor(int mColor, bool mFull)
            {
                int Alpha = (mColor >> 24) & 0xFF;
                if (Alpha == 0) Alpha = 220;
                return PseudoDrawing.Color.FromArgb(Alpha, mColor & 0xFF, (mColor >> 0x8) & 0xFF, (mColor >> 0x10) & 0xFF);
            }
        }

        /// <summary>
        /// Draws timeline bars and milestones from a timeline bar style.
        /// </summary>
        public class ScreenTimeline
        {
            /// <summary>
            /// Adds the row offset and shifts first rows down 2; mStep and isLast are not used.
            /// </summary>
            public static void Bar(PseudoDrawing.Graphics g, Mpp.BarStyleTimeline style, Mpp.MPPPoint? customOrigin, int mStart, int mFinish, PseudoDrawing.PointF mOffset, int mHeight, float mStep, string mText1, string mText2, bool isFirst, bool isLast, bool drawBorder, bool drawText, bool isMilestone, decimal percentComplete, bool isPrinting)
            {
                TimelineBar(g, style, customOrigin, mOffset.X + mStart, mOffset.Y + (isFirst ? 2 : 0), mFinish - mStart, mHeight, mText1, mText2, drawBorder, drawText, isMilestone, percentComplete, isPrinting);
            }

            /// <summary>
            /// Non-milestones are a filled rectangle with an optional percent-complete overlay,
            /// border and two text lines; milestones are a diamond at (mX, mY) joined by a line to
            /// a caption box below it. Colors come from the style as packed ARGB values.
            /// </summary>
            public static void TimelineBar(PseudoDrawing.Graphics g, Mpp.BarStyleTimeline style, Mpp.MPPPoint? customOrigin, float mX, float mY, int mWidth, int mHeight, string mText1, string mText2, bool drawBorder, bool drawText, bool isMilestone, decimal percentComplete, bool isPrinting)
            {
                PseudoDrawing.Color FillColor = PseudoDrawing.Color.FromArgb(style.Fill_Color);
                PseudoDrawing.Color TextColor = PseudoDrawing.Color.FromArgb(style.Text_Color);
                PseudoDrawing.Color PercentColor;
                RectangleF mRect;
                RectangleF mPercentRect;
                PseudoDrawing.SolidBrush FBrush = new PseudoDrawing.SolidBrush(FillColor);
                PseudoDrawing.SolidBrush TBrush = new PseudoDrawing.SolidBrush(TextColor);
                // The rectangle is one unit smaller than requested in both directions; mWidth 100
                // gives 99.
                mRect = new RectangleF(mX, mY, mWidth-1, mHeight-1);
                
                if (!isMilestone)
                {
                    //make sure the fonts look the same
                    string FontName = style.FontName != "" ? style.FontName : "Arial";
                    PseudoDrawing.FontStyle mFontStyle = PseudoDrawing.FontStyle.Regular;
                    mFontStyle = style.IsBold ? PseudoDrawing.FontStyle.Bold : (mFontStyle);
                    mFontStyle = style.IsItalic ? (mFontStyle | PseudoDrawing.FontStyle.Italic) : (mFontStyle);
                    mFontStyle = style.IsUnderline ? (mFontStyle | PseudoDrawing.FontStyle.Underline) : (mFontStyle);
                    mFontStyle = style.IsStrikeout ? (mFontStyle | PseudoDrawing.FontStyle.Strikeout) : (mFontStyle);

                    g.FillRectangle(FBrush, mRect);

                    // The complete part covers truncated width × percent/100 from the left; width
                    // 99 at 40% gives 39.
                    if (percentComplete != decimal.Zero)
                    {
                        PercentColor = PseudoDrawing.Color.FromArgb(style.Percent_Fill_Color);
                        PseudoDrawing.SolidBrush PercentBrush = new PseudoDrawing.SolidBrush(PercentColor);                        
                        mPercentRect = new RectangleF(mX, mY, (int)(mRect.Width * ((float)percentComplete / 100f)), mRect.Height);
                        g.FillRectangle(PercentBrush, mPercentRect);
                    }
                    // The selection border is thick black and is left out when printing.
                    if (drawBorder && !isPrinting)
                    {
                        PseudoDrawing.Pen PFore = new PseudoDrawing.Pen(PseudoDrawing.Color.Black);
                        PFore.Width = 2;
                        g.DrawRectangle(PFore, mRect);
                    }
                }
                else
                {
                    //make sure the fonts look the same
                    string FontName = style.FontName != "" ? style.FontName : "Arial";
                    PseudoDrawing.FontStyle mFontStyle = PseudoDrawing.FontStyle.Regular;
                    mFontStyle = style.IsBold ? PseudoDrawing.FontStyle.Bold : (mFontStyle);
                    mFontStyle = style.IsItalic ? (mFontStyle | PseudoDrawing.FontStyle.Italic) : (mFontStyle);
                    mFontStyle = style.IsUnderline ? (mFontStyle | PseudoDrawing.FontStyle.Underline) : (mFontStyle);
                    mFontStyle = style.IsStrikeout ? (mFontStyle | PseudoDrawing.FontStyle.Strikeout) : (mFontStyle);

                    // A 2-wide white outline around a diamond of radius 7, with the fill at radius
                    // 6 drawn over it, leaves a light edge separating the milestone from whatever
                    // lies beneath it.
                    PseudoDrawing.Pen PFore = new PseudoDrawing.Pen(PseudoDrawing.Color.White);
                    PFore.Width = 2;
                    
                    //draw the diamonds
                    PseudoDrawing.PointF[] DiamondBorderPoints =
                    {
                        new PseudoDrawing.PointF(mX-7, mY),
                        new PseudoDrawing.PointF(mX, mY-7),
                        new PseudoDrawing.PointF(mX+7, mY),
                        new PseudoDrawing.PointF(mX, mY+7)
                    };
                    g.DrawPolygon(PFore, DiamondBorderPoints);

                    //needs to be smaller so the border colour will show up
                    PseudoDrawing.PointF[] DiamondPoints =
                    {
                        new PseudoDrawing.PointF(mX-6, mY),
                        new PseudoDrawing.PointF(mX, mY-6),
                        new PseudoDrawing.PointF(mX+6, mY),
                        new PseudoDrawing.PointF(mX, mY+6)
                    };
                    g.FillPolygon(FBrush, DiamondPoints);

                    PseudoDrawing.Font font = new PseudoDrawing.Font(FontName, (float)style.FontSize, mFontStyle, PseudoDrawing.GraphicsUnit.Point);
                    PseudoDrawing.StringFormat format = new PseudoDrawing.StringFormat(PseudoDrawing.StringFormatFlags.LineLimit);
                    format.Alignment = PseudoDrawing.StringAlignment.Center;

                    // Size is measured from a word-wrapped copy of the first text plus the second
                    // text on a new line; the drawn text below uses the unwrapped strings and
                    // relies on the rectangle width to wrap.
                    PseudoDrawing.SizeF mSize = MeasureMilestoneString(g, mText1, "\r\n" + mText2, font, format);

                    int textX, textY;

                    if (customOrigin == null)
                    {
                        // Without a custom origin the caption is centred on the diamond and placed
                        // 47 units below its centre; a width of 60.3 rounds up to 61 and gives
                        // textX = mX - 30.
                        textX = (int)mX - (int)Math.Ceiling(mSize.Width) / 2;
                        textY = (int)mY + 47;
                    }
                    else
                    {
                        // A custom origin places the caption's top-left corner directly.
                        textX = customOrigin.Value.X;
                        textY = customOrigin.Value.Y;
                    }

                    //position the text beneath the diamond
                    //draw the line
                    PseudoDrawing.PointF textPoint = new PseudoDrawing.PointF(textX, textY);
                    // The box is rounded up to whole units so the measured text fits inside it.
                    RectangleF textRect = new RectangleF(textPoint, new PseudoDrawing.SizeF((float)Math.Ceiling((double)mSize.Width), (float)Math.Ceiling((double)mSize.Height)));

                    g.SmoothingMode = PseudoDrawing.SmoothingMode.AntiAlias;
                    // Antialiasing is switched on only for the connector from the diamond's bottom
                    // point to the top centre of the caption box, and set back to Default right
                    // after.
                    g.DrawLine(new PseudoDrawing.Pen(PseudoDrawing.Color.DarkSlateGray), new PseudoDrawing.PointF(mX, mY + 7), new PseudoDrawing.PointF(textX + (int)Math.Ceiling(mSize.Width) / 2, textY));
                    g.SmoothingMode = PseudoDrawing.SmoothingMode.Default;

                    //clear its area
                    FBrush = new PseudoDrawing.SolidBrush(PseudoDrawing.Color.White);
                    g.FillRectangle(FBrush, textRect);

                    //draw the text
                    g.DrawString(mText1 + "\r\n" + mText2, font, TBrush, textRect, format);

                    // Selection border around the caption, again left out when printing.
                    if (drawBorder && !isPrinting)
                    {
                        PseudoDrawing.Pen PForeBorder = new PseudoDrawing.Pen(PseudoDrawing.Color.Black);
                        PForeBorder.Width = 2;
                        g.DrawRectangle(PForeBorder, textRect);
                    }
                }
                // Bar labels: the upper half of the rectangle holds the first text in bold, the
                // lower half the second text in the style's own weight; a rectangle of height 29
                // gives two 14.5-high lines.
                if (!isMilestone & drawText && mRect.Width > 0 && mRect.Height > 0)
                {
                    //Write Text here.............
                    string FontName = style.FontName != "" ? style.FontName : "Arial";
                    PseudoDrawing.FontStyle mFontStyle = PseudoDrawing.FontStyle.Regular;
                    mFontStyle = style.IsBold ? PseudoDrawing.FontStyle.Bold : (mFontStyle);
                    mFontStyle = style.IsItalic ? (mFontStyle | PseudoDrawing.FontStyle.Italic) : (mFontStyle);
                    mFontStyle = style.IsUnderline ? (mFontStyle | PseudoDrawing.FontStyle.Underline) : (mFontStyle);
                    mFontStyle = style.IsStrikeout ? (mFontStyle | PseudoDrawing.FontStyle.Strikeout) : (mFontStyle);
                    
                    RectangleF mRectText = new RectangleF(mRect.Location, new PseudoDrawing.SizeF(mRect.Width, (float)mRect.Height / 2));
                    PseudoDrawing.Font font = new PseudoDrawing.Font(FontName, style.FontSize, mFontStyle | PseudoDrawing.FontStyle.Bold, PseudoDrawing.GraphicsUnit.Point);
                    PseudoDrawing.StringFormat format = new PseudoDrawing.StringFormat(PseudoDrawing.StringFormatFlags.LineLimit);
                    
                    g.DrawString(mText1, font, TBrush, mRectText, format);

                    RectangleF mRectText2 = new RectangleF(new PseudoDrawing.PointF(mRectText.X, mRectText.Y + mRectText.Height), new PseudoDrawing.SizeF(mRect.Width, (float)mRect.Height / 2));
                    font = new PseudoDrawing.Font(FontName, style.FontSize, mFontStyle, PseudoDrawing.GraphicsUnit.Point);
                    g.DrawString(mText2, font, TBrush, mRectText2, format);
                }
            }
            
            /// <summary>
            /// Word-wraps text for measuring only: a line break goes in after the word that pushes
            /// the running count past 30 characters, spaces included, unless it is the last word.
            /// Seven 5-letter words break after the sixth (count 35). The format parameter is not
            /// used in the measurement.
            /// </summary>
            public static PseudoDrawing.SizeF MeasureMilestoneString(PseudoDrawing.Graphics g, string text, string secondText, PseudoDrawing.Font font, PseudoDrawing.StringFormat format)
            {
                string tempText = "";
                // Splits on single spaces, so repeated spaces produce empty words that still add
                // one character each for the separator.
                string[] words = text.Split(' ');
                int currentLength = 0;
                for (int i = 0; i < words.Length; i++)
                {
                    string word = words[i];

                    tempText += word;
                    currentLength += word.Length;

                    if (currentLength > 30 && i != words.Length - 1)
                    {
                        tempText += "\r\n";
                        currentLength = 0;
                    }
                    else if (i != words.Length - 1)
                    {
                        tempText += " ";
                        currentLength++;
                    }
                }

                tempText += secondText;

                return g.MeasureString(tempText, font);
            }
        }
    }
}
