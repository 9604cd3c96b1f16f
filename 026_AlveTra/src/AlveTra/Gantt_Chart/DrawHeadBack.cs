/*
 * Base class for a Gantt chart timescale header. It holds the timescale, date pattern, view and
 * panel given to the constructor, plus three dates: start, earliest start and project finish. Its
 * Draw, GetTipPoint and GetTipText are virtual and do nothing or report no tip, so a derived class
 * supplies the drawing and tooltips. SetDate and GetDate only replace or read the start date.
 */
using System;
using AlveTra.PseudoDrawing;
using ValdeTra.Mpp;

using AlveTra.PseudoInteractions;

using AlveTra.Screens;


using ValdeTra.Support.Collections;






namespace AlveTra.Gantt_Chart
{
    public class DrawHeadBack
    {

        public Timescale mTimescale = null;
        protected MPPDatePattern mDatePattern = null;
        protected DateTime mStart;
        protected DateTime MEarliestStart;
        protected DateTime mProjectFinish;

        public ViewData mView;
        public Panel mPanel = null;

        /// <summary>
        /// Uses the panel's height when a panel is attached, otherwise the stored height: 51 after
        /// the parameterless constructor, or the value passed to the full constructor.
        /// </summary>
        public float Height
        {
            get
            {
                if (mPanel != null) return mPanel.Height;
                else return mHeight;
            }
        }

        float mHeight = 51;

        public int mUnitSize = -1;


        public bool mClear = true;


        public DrawHeadBack()

        {
        }

        public DrawHeadBack(ViewData _View, Timescale _Timescale, DateTime _Start, DateTime _EarliestStart, DateTime _ProjectFinish, MPPDatePattern _DatePattern, Panel _panel, float _Height)
        {
            mView = _View;
            mTimescale = _Timescale;
            
            mStart = _Start;
            MEarliestStart = _EarliestStart;
            mProjectFinish = _ProjectFinish;

            mPanel = _panel;
            mHeight = _Height;
            mDatePattern = _DatePattern;
        }

        public void SetDate(DateTime _Date)
        {
            mStart = _Date;
        }

        public DateTime GetDate()
        {
            return mStart;
        }



        public virtual void Draw(PseudoDrawing.Graphics g, bool DrawNW)
        {
        }

        /// <summary>
        /// The point (-1, -1) is the default result and means no tip location was found.
        /// </summary>
        public virtual PseudoDrawing.PointF GetTipPoint(int mX, int mY)
        {
            return new PseudoDrawing.PointF(-1, -1);
        }
        public virtual string GetTipText(PseudoDrawing.PointF mTip)
        {
            return "";
        }


    }
}
