/*
 * Holds one progress line's date, kind, title, horizontal position, height and visibility, each as
 * a plain property over its own backing field.
 */
using System;

namespace ValdeTra.Mpp
{
	public class ProgressLineDataItem
	{
        public enum ProgressLineType
		{
			CURRENT = 0,
			OTHER = 1,
		}
		private DateTime mData;
		public DateTime Data
		{
			get { return this.mData; }
			set { this.mData = value; }
		}
		/// <summary>
		/// mTitle and mVisible are public, so writing them directly has the same effect as setting
		/// Title and Visible.
		/// </summary>
		public string mTitle;
		private float mLeft;
		public float Left
		{
			get { return this.mLeft; }
			set { this.mLeft = value; }
		}
		private int mTotalHeight;
		public int TotalHeight
		{
			get { return this.mTotalHeight; }
			set { this.mTotalHeight = value; }
		}
		private ProgressLineType mType;
		public ProgressLineType Type
		{
			get { return this.mType; }
			set { this.mType = value; }
		}
		public string Title
        {
			get { return this.mTitle; }
			set { this.mTitle = value; }
		}
		public bool mVisible;
		public bool Visible
        {
			get { return this.mVisible; }
			set { this.mVisible = value; }
		}

		/// <summary>
		/// Every new item starts hidden, at position 0 with zero height and an empty title, so only
		/// the date and the kind come from the caller.
		/// </summary>
		public ProgressLineDataItem(DateTime mDataTime, ProgressLineType mType)
		{
			this.Visible = false;
			this.Data = mDataTime;
			this.Left = 0;
			this.TotalHeight = 0;
			this.Type = mType;
			this.Title = "";
		}
	}
}
