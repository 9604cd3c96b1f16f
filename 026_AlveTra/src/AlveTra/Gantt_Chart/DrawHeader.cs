using System;
using System.Collections.Generic;

using AlveTra.Common;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;

using ValdeTra.Mpp;
using AlveTra.GridControl;

namespace AlveTra.Gantt_Chart
{
    public class DrawHeader : DrawHeadBack
	{
		private List<string> mBTipText; // tootip texts
		private List<string> mMTipText; // tootip texts
		private List<string> mTTipText; // tootip texts
        private List<PointF> mBTipPoint; // tootip points
        private List<PointF> mMTipPoint; // tootip points
        private List<PointF> mTTipPoint; // tootip points
		public PointF mDrawPoint = new PointF(0, 0);

        public DrawHeader(ViewData _View, Timescale _Timescale, DateTime _Start, 
            DateTime _EarliestStart, DateTime _ProjectFinish, MPPDatePattern _DatePattern, Panel _Panel, float _Heigth = -1)
			: base(_View, _Timescale, _Start, _EarliestStart, _ProjectFinish,
            _DatePattern, _Panel, _Heigth)
		{
			mBTipText = new List<string>();
			mBTipPoint = new List<PointF>();

			mMTipText = new List<string>();
			mMTipPoint = new List<PointF>();

			mTTipText = new List<string>();
			mTTipPoint = new List<PointF>();
		}

		public override void Draw(Graphics g, bool DrawNW)
		{
			// Screen drawing always uses 100% zoom and a 17-pixel tier height, which GetTipPoint
			// relies on.
			Draw(g, mDrawPoint, mStart, DrawNW, 100, 100, 17.0f, mUnitSize);
		}

		public void Draw(Graphics g, bool DrawNW, int mUnitSize)
		{
			Draw(g, mDrawPoint, mStart, DrawNW, 100, 100, 17.0f, mUnitSize);
		}

		public void Print(Graphics g, PointF mStartPoint, DateTime mStartDate, int xZoom, int yZoom, float mTierHeight, bool isTimescale = false)
        {
			Print(g, mStartPoint, mStartDate, xZoom, yZoom, mTierHeight, mUnitSize, isTimescale);
		}

		public void Print(Graphics g, PointF mStartPoint, DateTime mStartDate, int xZoom, int yZoom, float mTierHeight, int mUnitSize, bool isTimescale = false)
        {
			// Printing draws onto the caller's surface, so the usual white clear is turned off.
			// This flag stays false for later calls on this object.
			mClear = false;
			Draw(g, mStartPoint, mStartDate, true, xZoom, yZoom, mTierHeight, mUnitSize, isTimescale);
		}

        /// <summary>
        /// True when any tier uses one of the label codes 42, 69 or 70. Those labels are then
        /// measured from the project header start date.
        /// </summary>
        private bool ShouldUseProjectStartDate()
        {
            return (
                mTimescale.BottomTier.Label == 42 || mTimescale.BottomTier.Label == 69
                                                  || mTimescale.BottomTier.Label == 70 ||
                                                  mTimescale.MiddleTier.Label == 42 || mTimescale.MiddleTier.Label == 69
                                                  || mTimescale.MiddleTier.Label == 70 ||
                                                  mTimescale.TopTier.Label == 42 || mTimescale.TopTier.Label == 69 ||
                                                  mTimescale.TopTier.Label == 70);
        }

        /// <summary>Draws the Gantt Chart title timescale on a Graphics 
        /// object. Each time tier has a different color 
        /// and associated text.
        /// </summary>
        private void Draw(Graphics g, PointF mStartPoint, DateTime mStartDate, bool DrawNW, int xZoom, int yZoom, float mTierHeight, int mUnitSize, bool forPrinting = false)
        {
            if(Global.app.IsWindowSplit)
            {
           
            }

            // Zero is rejected outright, while values from 1 to 9 are raised to 10 so the unit
            // size never gets too small.
            if (xZoom == 0)
                throw new Exception("DrawHeader.Draw: xZoom must be greater than zero.");

            if (xZoom < 10)
                xZoom = 10;

            // we adjust the header spacing by a factor of the zoom slider
            float fudgeFactor = (float)yZoom / 100.0f > 1.0f ? 1.0f : (float)yZoom / 100.0f;

            // next, clear the appropriate tooltips, so we 
            // start ready to redraw
            mBTipText.Clear();
            mBTipPoint.Clear();

            mMTipText.Clear();
            mMTipPoint.Clear();

            mTTipText.Clear();
            mTTipPoint.Clear();

            // get TextStyle by Tier: Bottom, Middle, Top
            TextStyle mBStyle = TextStyles.GetTierStyle(mView, 1);
            FontStyle mBFontStyle = FontStyle.Regular;
            if (mBStyle.Bold) mBFontStyle |= FontStyle.Bold;
            
            if (mBStyle.Italic) mBFontStyle |= FontStyle.Italic;
            
            if (mBStyle.Underline) mBFontStyle |= FontStyle.Underline;

            TextStyle mMStyle = TextStyles.GetTierStyle(mView, 2);
            FontStyle mMFontStyle = FontStyle.Regular;
            if (mMStyle.Bold) mMFontStyle |= FontStyle.Bold;
            
            if (mMStyle.Italic) mMFontStyle |= FontStyle.Italic;
            
            if (mMStyle.Underline) mMFontStyle |= FontStyle.Underline;

            TextStyle mTStyle = TextStyles.GetTierStyle(mView, 3);
            FontStyle mTFontStyle = FontStyle.Regular;
            if (mTStyle.Bold) mTFontStyle |= FontStyle.Bold;
            
            if (mTStyle.Italic) mTFontStyle |= FontStyle.Italic;
            
            if (mTStyle.Underline) mTFontStyle |= FontStyle.Underline;
            
            // set a font object for each Tier given the user specified
            // FontSize, Color, Bold , italics, font, underline, etc
            Font mBFont = new Font(mBStyle.FontName, (mBStyle.FontSize > 8 ? 8 : mBStyle.FontSize) * yZoom / 100.0f, mBFontStyle, GraphicsUnit.Point);
            Font mMFont = new Font(mMStyle.FontName, (mMStyle.FontSize > 8 ? 8 : mMStyle.FontSize) * yZoom / 100.0f, mMFontStyle, GraphicsUnit.Point);
            Font mTFont = new Font(mTStyle.FontName, (mTStyle.FontSize > 8 ? 8 : mTStyle.FontSize) * yZoom / 100.0f, mTFontStyle, GraphicsUnit.Point);

            // Tier cell brushes --- backgrounds for drawing
            // the header tier text drawing areas
            SolidBrush mBBrush = new SolidBrush(ConvertMPP.Color(mBStyle.CellColor));
            SolidBrush mMBrush = new SolidBrush(ConvertMPP.Color(mMStyle.CellColor));
            SolidBrush mTBrush = new SolidBrush(ConvertMPP.Color(mTStyle.CellColor));

            bool mMiddleEnd = false;
            bool mTopEnd = false;

            // With Show equal to 1 the bottom tier takes the middle tier's units. This overwrites
            // the timescale object itself, so the change outlives this call.
            if (mTimescale.Show == 1)
            {
                mTimescale.BottomTier.Units = mTimescale.MiddleTier.Units;
            }

            // calculate cell "unitary" draw value as follows:
            // 1. calculate the bottom chart x-pos value time units from the start date --- get # of units per pixel
            DateTime mBStartCount = mStartDate;

            // 2. calculate the middle chart x-pos time units from the start date --- get # of units per pixel
            DateTime mMStartCount = GanttUnit.SetStartCount(this.MEarliestStart, mTimescale.MiddleTier.Units, 
                mTimescale.MiddleYearStartMonth, mTimescale.WeekStart, mTimescale.MiddleTier.Count);

            DateTime mTStartCount = GanttUnit.SetStartCount(this.MEarliestStart, mTimescale.TopTier.Units,
                mTimescale.TopYearStartMonth, mTimescale.WeekStart, mTimescale.TopTier.Count);


            // Moves the middle tier's start forward by whole multiples of its unit so it sits near
            // the bottom tier's start. The loop that follows steps back until it is not later than
            // the bottom start, so the first middle cell always begins at or before the first
            // bottom cell.
            int unitDif = GanttUnit.UnitsDifCount(mMStartCount, mBStartCount, mTimescale.MiddleTier.Units, mTimescale.MiddleTier.Count);
            mMStartCount = GanttUnit.AddUnit(mMStartCount, mTimescale.MiddleTier.Units, mTimescale.MiddleTier.Count * unitDif);
            while (mMStartCount.Ticks > mBStartCount.Ticks)
                mMStartCount = GanttUnit.AddUnit(mMStartCount, mTimescale.MiddleTier.Units, mTimescale.MiddleTier.Count * -1);

            // Same alignment for the top tier: its start ends up at or before the bottom start, on
            // the top tier's own unit boundaries.
            unitDif = GanttUnit.UnitsDifCount(mTStartCount, mBStartCount, mTimescale.TopTier.Units, mTimescale.TopTier.Count);
            mTStartCount = GanttUnit.AddUnit(mTStartCount, mTimescale.TopTier.Units, mTimescale.TopTier.Count * unitDif);
            while (mTStartCount.Ticks > mBStartCount.Ticks)
                mTStartCount = GanttUnit.AddUnit(mTStartCount, mTimescale.TopTier.Units, mTimescale.TopTier.Count * -1);


            // 3. calculate the x pos for each tier's cell label and background, for each x pos value, for a given interval of time units in range
            DateTime mBEndCount = GanttUnit.AddUnit(mBStartCount, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count);
            DateTime mMEndCount = GanttUnit.AddUnit(mMStartCount, mTimescale.MiddleTier.Units, mTimescale.MiddleTier.Count);
            DateTime mTEndCount = GanttUnit.AddUnit(mTStartCount, mTimescale.TopTier.Units, mTimescale.TopTier.Count);

            // proceed with drawing the chart cells
            float fUnitSize = GanttUnit.GetUnitSize(mTimescale, mDatePattern, xZoom, mUnitSize != -1, (int)mUnitSize);

            // easy way to account for a middle tier count more
            // than 1, that will for example ignore a step unit other than day
            // --- yikes!! else boundaries are incorrect between tiers!!!
            DateTime beforeStart = GanttUnit.AddUnit(mBStartCount, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count * -1);
            long mDif2Start = mBStartCount.Ticks - beforeStart.Ticks;
            double mBTicks = (double)mDif2Start;

            // x is the visible width from the start point to the clip's right edge, and mCount is
            // how many bottom cells fit in it, plus one so the last partial cell is still drawn.
            float x = (float)g.ClipBounds.Right - mStartPoint.X + 1;

            // Both checks must run before any division: a zero unit size or a zero-length bottom
            // cell would make mCount or every tier position infinite.
            if (fUnitSize == 0.0)
            {
                throw new Exception("DrawHeader.Draw: mBSize is 0. Avoided divide by 0.");
            }
       
            float mCount = (float)x / fUnitSize + 1.0f;
            float mBX1 = 0.0f, mBX2 = 0.0f;

            if (mBTicks == 0.0)
                throw new Exception("DrawHeader.Draw: mBTicks is 0. Avoided divide by 0.");
            
            float mMX1, mTX1;
            // Middle and top cells usually begin left of the first bottom cell, so their starting
            // right edge is negative and the first partial cell is clipped at the left.
            float mMX2 = mBX1 - (int)((mBStartCount.Ticks - mMStartCount.Ticks) / mBTicks * fUnitSize);
            float mTX2 = mBX1 - (int)((mBStartCount.Ticks - mTStartCount.Ticks) / mBTicks * fUnitSize);
            // Top tier
            RectangleF mTRect = new RectangleF(0, mTimescale.TopTopTier * yZoom / 100.0f + fudgeFactor + mStartPoint.Y, 0, mTierHeight - fudgeFactor);
            StringFormat mTSf = new StringFormat();
            mTSf.Alignment = (StringAlignment)mTimescale.TopTier.Align;
            mTSf.FormatFlags = StringFormatFlags.LineLimit;
            mTSf.Trimming = StringTrimming.Character;

            // Middle tier
            RectangleF mMRect = new RectangleF(0, mTimescale.TopMiddleTier * yZoom / 100.0f + fudgeFactor + mStartPoint.Y, 0, mTierHeight - fudgeFactor);
            StringFormat mMSf = new StringFormat();
            mMSf.Alignment = (StringAlignment)mTimescale.MiddleTier.Align;
            mMSf.FormatFlags = StringFormatFlags.LineLimit;
            mMSf.Trimming = StringTrimming.Character;
            
            // Bottom tier
            RectangleF mBRect = new RectangleF(0, mTimescale.TopBottomTier * yZoom / 100.0f + fudgeFactor + mStartPoint.Y, 0, mTierHeight - fudgeFactor);
            StringFormat mBSf = new StringFormat();
            mBSf.Alignment = (StringAlignment)mTimescale.BottomTier.Align;
            mBSf.FormatFlags = StringFormatFlags.LineLimit;
            mBSf.Trimming = StringTrimming.Character;

            // clear screen since we are now going to redraw
            if (mClear)
                g.Clear(Color.White);

            // establish a !default! gridlines pen for the title area,
            // assume gray
            Pen mVPen = new Pen(Color.Gray);

            // if we have a view, take the vertical gridline pen from it
            if (mView != null)
            {
                mVPen = Common.DrawShape.ScreenGantt.GetPen(mView.GGridlines.TitleVertical.Color,
                             mView.GGridlines.TitleVertical.Type, mView.GGridlines.ColorRGB);
                // Grid lines take the capped zoom factor as their width, so they are never wider
                // than one unit.
                mVPen.Width = fudgeFactor;
            }

            // establish a !default! gridlines pen for the title area,
            // assume gray
            Pen mHPen = new Pen(Color.Gray);

            // if we have a view, take the horizontal gridline pen from it
            if (mView != null)
            {
                mHPen = Common.DrawShape.ScreenGantt.GetPen(mView.GGridlines.TitleHorizontal.Color,
                             mView.GGridlines.TitleHorizontal.Type, mView.GGridlines.ColorRGB);
                mHPen.Width = fudgeFactor;
            }

            // finally, we calculate the drawing location for the 
            // cell text and tick lines, if any, for each tier,
            // associated with a user designated interval unit.
            for (int i = 0; i < mCount; i++)
            {
                // Stops before stepping past the dates the file format allows, so AddUnit is never
                // asked to go beyond that range at very wide zooms.
                if (mBEndCount < MPPFile.MinAllowedDate || mBEndCount > MPPFile.MaxAllowedDate) {
                    break;
                }

                mBX1 = mBX2;
                mBX2 = mBX1 + fUnitSize;
                
                mBRect.X = mBX1 + 2.0f * fudgeFactor + mStartPoint.X;
                mBRect.Width = mBX2 - mBX1 - 4.0f * fudgeFactor;
                
                // Some label formats count from a start date. For the formats listed in
                // ShouldUseProjectStartDate, the open file's project start is used instead of the
                // earliest start, when a file is loaded.
                string mBText = mDatePattern.GetTimescaleText(mTimescale.BottomTier.Label,
                    mBStartCount, ShouldUseProjectStartDate() && Global.app.mFile != null ? Global.app.mFile.ProjectHeader.StartDate : this.MEarliestStart, this.mProjectFinish);

                // 3. this is the final "drawing step" for the bottom tier. This includes
                // each tick line x-pos separator, and the cell text and cell background,
                // x-scaled to match the analyzed start to finish pos that encompasses the range of the 
                // bottom tier. This loop is very similar to the other two tiers following this layer.

                // show botto tier tick lines if
                // user requested in View Definition
                if (mTimescale.BottomTier.TickLines)
                {
                    if (mTimescale.ShowBottomTier)
                    {
                        g.DrawLine(mVPen, mBX2 - fudgeFactor + mStartPoint.X, mTimescale.TopBottomTier * yZoom / 100.0f + mStartPoint.Y,
                                           mBX2 - fudgeFactor + mStartPoint.X, mTimescale.BottomBottomTier * yZoom / 100.0f - fudgeFactor + mStartPoint.Y);
                    }

                }

                // show bottom tier label (cell text) if
                // user requested in the View Definition
                if (mTimescale.ShowBottomTier)
                {
                    // different platforms have different ways of sizing strings..
                    // on windows here though, we decided to let the user
                    // control cell text padding in the top front tier cells
                    if (Global.Platform == Platform.Windows || Global.Platform == Platform.IOS)
                        g.DrawString(mBText, mBFont, mBBrush, new RectangleF(mBRect.X - fudgeFactor, mBRect.Y, mBRect.Width, mBRect.Height), mBSf, 0, forPrinting);
                    else  g.DrawString(mBText, mBFont, mBBrush, mBRect, mBSf, 0, false);
                }

                // this is part of the mouse over feature that produces
                // a tool tip when the mouse passes over, e.g., a top tier cell
                mBTipPoint.Add(new PointF(mBX1, mBX2 - fudgeFactor));
                // serializes the starting ref pt of the bottom tier cell
                mBTipText.Add(mBStartCount.ToString("d"));

                // increment start and end count positions in the bottom tier
                // for next cell during iteration over the bottom 
                // chart draw range
                mBStartCount = mBEndCount;
                // The bottom tier advances first, so the checks below compare the other tiers'
                // ends against the next bottom cell's end. A top or middle cell is drawn on the
                // pass where it closes inside the bottom cell just passed.
                mBEndCount = GanttUnit.AddUnit(mBStartCount, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count);

                // 4. Check for changes in the top tier in the range
                // Again this is very similar to the bottom and middle
                // layers.

                if (mTEndCount.Ticks < mBEndCount.Ticks)
                {
                    // The offset from the bottom cell's right edge to where the top cell ends. It
                    // is negative or zero because the top end falls before the new bottom end, so
                    // the top edge lands inside or on the bottom cell just drawn.
                    int mDifTX = (int)((mTEndCount.Ticks - mBStartCount.Ticks) / mBTicks * fUnitSize);
                    mTX1 = mTX2;
                    mTX2 = mBX2 + mDifTX;
                    
                    mTRect.X = mTX1 + 2.0f * fudgeFactor + mStartPoint.X;
                    mTRect.Width = mTX2 - mTX1 - 4.0f * fudgeFactor;

                    string mTText = mDatePattern.GetTimescaleText(mTimescale.TopTier.Label,
                        mTStartCount, ShouldUseProjectStartDate() && Global.app.mFile != null ? Global.app.mFile.ProjectHeader.StartDate : this.MEarliestStart, this.mProjectFinish);
                    
                    if (mTimescale.TopTier.TickLines)
                    {
                        if (mTimescale.ShowTopTier)
                        {
                            g.DrawLine(mVPen, mTX2 - fudgeFactor + mStartPoint.X, mTimescale.TopTopTier * yZoom / 100.0f + mStartPoint.Y,
                                         mTX2 - fudgeFactor + mStartPoint.X, mTimescale.BottomTopTier * yZoom / 100.0f - fudgeFactor + mStartPoint.Y);
                        }
                    }
                    
                    if (mTimescale.ShowTopTier)
                    {
                        g.DrawString(mTText, mTFont, mTBrush, mTRect, mTSf, 0, forPrinting);
                    }
                    
                    mTTipPoint.Add(new PointF(mTX1, mTX2 - fudgeFactor));
                    mTTipText.Add(mTStartCount.ToString("d") + " - " + mTEndCount.ToString("d"));

                    mTStartCount = mTEndCount;
                    mTEndCount = GanttUnit.AddUnit(mTStartCount, mTimescale.TopTier.Units, mTimescale.TopTier.Count);

                    // Only one top or middle cell can close per bottom cell here. Tier units finer
                    // than the bottom unit would fall behind and be closed after the loop.
                    mTopEnd = (i == mCount - 1.0f);
                }

                // 5. complete drawing at the middle tier
                if (mMEndCount.Ticks < mBEndCount.Ticks)
                {
                    int mDifMX = (int)((mMEndCount.Ticks - mBStartCount.Ticks) / mBTicks * fUnitSize);

                    mMX1 = mMX2;
                    mMX2 = mBX2 + mDifMX;

                    mMRect.X = mMX1 + 2.0f * fudgeFactor + mStartPoint.X;
                    mMRect.Width = mMX2 - mMX1 - 4.0f * fudgeFactor;

                    string mMText = mDatePattern.GetTimescaleText(mTimescale.MiddleTier.Label,
                        mMStartCount, ShouldUseProjectStartDate() && Global.app.mFile != null ? Global.app.mFile.ProjectHeader.StartDate : this.MEarliestStart, this.mProjectFinish);
                    
                    if (mTimescale.MiddleTier.TickLines)
                    {
                        if (mTimescale.ShowMiddleTier)
                        {
                            g.DrawLine(mVPen, mMX2 - fudgeFactor + mStartPoint.X, mTimescale.TopMiddleTier * yZoom / 100.0f + mStartPoint.Y,
                                         mMX2 - fudgeFactor + mStartPoint.X, mTimescale.BottomMiddleTier * yZoom / 100.0f - fudgeFactor + mStartPoint.Y);
                        }
                    }
                    
                    if (mTimescale.ShowMiddleTier)
                    {
                        g.DrawString(mMText, mMFont, mMBrush, mMRect, mMSf, 0, forPrinting);
                    }
                    
                    mMTipPoint.Add(new PointF(mMX1, mMX2 - fudgeFactor));
                    mMTipText.Add(mMStartCount.ToString("d") + " - " + mMEndCount.ToString("d"));

                    mMStartCount = mMEndCount;
                    mMEndCount = GanttUnit.AddUnit(mMStartCount, mTimescale.MiddleTier.Units, mTimescale.MiddleTier.Count);

                    mMiddleEnd = (i == mCount - 1.0f);
                }
            }

            // If the loop did not close a top cell on its last pass, the cell still open at the
            // right edge is drawn here, cut off by the clip, so the tier reaches the full width.
            if (!mTopEnd)
            {
                // draw remaining top tier element at end
                int mDifTX = (int)((mTEndCount.Ticks - mBStartCount.Ticks) / mBTicks * fUnitSize);
                
                mTX1 = mTX2;
                mTX2 = mBX2 + mDifTX;
                
                mTRect.X = mTX1 + 2.0f * fudgeFactor + mStartPoint.X;
                mTRect.Width = mTX2 - mTX1 - 4.0f * fudgeFactor;
                
                string mTText = mDatePattern.GetTimescaleText(mTimescale.TopTier.Label, 
                    mTStartCount, ShouldUseProjectStartDate() && Global.app.mFile != null ? Global.app.mFile.ProjectHeader.StartDate : this.MEarliestStart, this.mProjectFinish);
                
                if (mTimescale.TopTier.TickLines)
                {
                    if (mTimescale.ShowTopTier)
                    {
                        // These edge lines use a fixed gray pen and span from the header's top
                        // down by one tier height, unlike the view pen and tier bounds used inside
                        // the loop.
                        g.DrawLine(Pens.Gray, mTX2 - fudgeFactor + mStartPoint.X, 0.0f + mStartPoint.Y, 
                                              mTX2 - fudgeFactor + mStartPoint.X, mTierHeight - fudgeFactor + mStartPoint.Y);
                    }   
                }
                
                if (mTimescale.ShowTopTier)
                {
                    g.DrawString(mTText, mTFont, mTBrush, mTRect, mTSf, 0, forPrinting);
                }
                
                mTTipPoint.Add(new PointF(mTX1, mTX2 - fudgeFactor));
                
                mTTipText.Add(mTStartCount.ToString("d") + " - " + mTEndCount.ToString("d"));
            }

            // ... do the same for middle tier if needed
            if (!mMiddleEnd)
            {
                int mDifMX = (int)((mMEndCount.Ticks - mBStartCount.Ticks) / mBTicks * fUnitSize);
                
                mMX1 = mMX2;
                mMX2 = mBX2 + mDifMX;
                
                mMRect.X = mMX1 + 2.0f * fudgeFactor + mStartPoint.X;
                mMRect.Width = mMX2 - mMX1 - 4.0f * fudgeFactor;
                
                // The trailing middle label always measures from the earliest start, even when
                // ShouldUseProjectStartDate is true.
                string mMText = mDatePattern.GetTimescaleText(mTimescale.MiddleTier.Label, 
                    mMStartCount, this.MEarliestStart, this.mProjectFinish);
                
                if (mTimescale.MiddleTier.TickLines)
                {
                    if (mTimescale.ShowMiddleTier)
                    {
                        g.DrawLine(Pens.Gray, mMX2 - fudgeFactor + mStartPoint.X, 0.0f + mStartPoint.Y,
                                              mMX2 - fudgeFactor + mStartPoint.X, mTierHeight - fudgeFactor + mStartPoint.Y);
                    }
                   
                }
                
                if (mTimescale.ShowMiddleTier)
                {
                    g.DrawString(mMText, mMFont, mMBrush, mMRect, mMSf, 0, forPrinting);
                }
                
                mMTipPoint.Add(new PointF(mMX1, mMX2 - fudgeFactor));
                mMTipText.Add(mMStartCount.ToString("d") + " - " + mMEndCount.ToString("d"));
            }
            
            // 6. do last bits of drawing for separator lines, etc
            if (mTimescale.ScaleSeparator)
            {
                //////////////////////////////
                // Top tier
                //////////////////////////////
                if (mTimescale.ShowTopTier)
                {
                    g.DrawLine(mHPen, 0.0f + mStartPoint.X, mTimescale.TopTopTier * yZoom / 100.0f - fudgeFactor + mStartPoint.Y, x - fudgeFactor + mStartPoint.X, mTimescale.TopTopTier * yZoom / 100.0f - fudgeFactor + mStartPoint.Y);
                    
                    g.DrawLine(mHPen, 0.0f + mStartPoint.X, mTimescale.BottomTopTier * yZoom / 100.0f - fudgeFactor + mStartPoint.Y, x - fudgeFactor + mStartPoint.X, mTimescale.BottomTopTier * yZoom / 100.0f - fudgeFactor + mStartPoint.Y);
                }
               
                //////////////////////////////
                // Middle tier
                //////////////////////////////
                if (mTimescale.ShowMiddleTier)
                {
                    // Skip drawing if top or bottom is shown (Visual Basic has a bug where this is the only way it could
                    // be drawn correctly).
                    if (!mTimescale.ShowTopTier && !mTimescale.ShowBottomTier)
                    {
                        g.DrawLine(mHPen, 0.0f + mStartPoint.X, mTimescale.TopMiddleTier * yZoom / 100.0f - fudgeFactor + mStartPoint.Y, x - fudgeFactor + mStartPoint.X, mTimescale.TopMiddleTier * yZoom / 100.0f - fudgeFactor + mStartPoint.Y);
                        
                        g.DrawLine(mHPen, 0.0f + mStartPoint.X, mTimescale.BottomMiddleTier * yZoom / 100.0f - fudgeFactor + mStartPoint.Y, x - fudgeFactor + mStartPoint.X, mTimescale.BottomMiddleTier * yZoom / 100.0f - fudgeFactor + mStartPoint.Y);
                    }
                   
                }
                
                //////////////////////////////
                // Bottom tier
                //////////////////////////////
                if (mTimescale.ShowBottomTier)
                {
                    g.DrawLine(mHPen, 0.0f + mStartPoint.X, mTimescale.BottomBottomTier * yZoom / 100.0f - fudgeFactor + mStartPoint.Y, x - fudgeFactor + mStartPoint.X, mTimescale.BottomBottomTier * yZoom / 100.0f - fudgeFactor + mStartPoint.Y);
                }
                
            }
        }

		/// <summary>
		/// Takes a point returned by GetTipPoint and looks up the stored text. The Y codes match
		/// GetTipPoint's rows, and an index outside the list, including -1 for no hit, yields an
		/// empty string.
		/// </summary>
		public override string GetTipText(PointF mTip)
		{
			string tip = "";

			if (mTip.Y == 1) {
				if (mTip.X >= 0 && mTip.X < mMTipText.Count)
					tip = mMTipText[(int)mTip.X];
			}

			if (mTip.Y == 2) {
				if (mTip.X >= 0 && mTip.X < mBTipText.Count)
					tip = mBTipText[(int)mTip.X];
			}

			if (mTip.Y == 0) {
				if (mTip.X >= 0 && mTip.X < mTTipText.Count)
					tip = mTTipText[(int)mTip.X];
			}

			return tip;
		}

		/// <summary>
		/// Maps a mouse position to (cell index, tier row): Y is 0 for top, 1 for middle, 2 for
		/// bottom, and X stays -1 when no recorded cell spans mX. Rows are 17 pixels high, the same
		/// height the screen Draw overloads pass as the tier height, so the row math holds only for
		/// unzoomed screen drawing.
		/// </summary>
		public override PointF GetTipPoint(int mX, int mY)
		{
			PointF pf = new PointF(-1, -1);
			int dex = -1;

			pf.Y = mY / 17;
			// Hidden tiers take no row, so each hidden tier above shifts the computed row down by
			// one. With the top tier hidden, y = 5 gives row 0 + 1 = 1, the middle tier.
			if (!mTimescale.ShowTopTier) pf.Y++;
			if (!mTimescale.ShowMiddleTier) pf.Y++;

			if (pf.Y == 0) {
				// The whole list is scanned and the last matching span wins, so where two cells
				// share an edge pixel the later cell is chosen.
				foreach (PointF p in mTTipPoint) {
					dex++;
					if (mX >= p.X && mX <= p.Y) {
						pf.X = dex;
					}
				}
			}

			if (pf.Y == 1) {
				foreach (PointF p in mMTipPoint) {
					dex++;
					if (mX >= p.X && mX <= p.Y) {
						pf.X = dex;
					}
				}
			}

			if (pf.Y == 2) {
				foreach (PointF p in mBTipPoint) {
					dex++;
					if (mX >= p.X && mX <= p.Y) {
						pf.X = dex;
					}
				}
			}
            return pf;
		}
	}
}
