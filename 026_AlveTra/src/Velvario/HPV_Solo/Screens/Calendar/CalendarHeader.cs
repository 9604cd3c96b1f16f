/*
 * Keeps the seven weekday headers of a calendar grid plus a blank placeholder header, orders them
 * by the open project's week start day, and paints them as a row of labelled cells. The list
 * Columns is what scrolling changes and drawing reads. The array columns keeps the seven day
 * headers in display order, so SetScroll can put scrolled-off days back. Header texts start in
 * English and are replaced from the language dictionary when the header is built. DrawHeader
 * recomputes all sizes from the clip rectangle on each paint.
 */
using System.Collections.Generic;
using AlveTra;
using AlveTra.PseudoDrawing;
using Newtonsoft.Json;
using Velvario.TeamScheduling;

namespace Velvario.HPV_Solo.Screens.Calendar
{
    public class CalendarHeader
    {

        /// <summary>
        /// One header cell. Tag is the day number, 0 for Sunday to 6 for Saturday, or -1 for the
        /// blank placeholder.
        /// </summary>
        public class ColumnHeader
        {
            public int Width { get; set; }
            public int Tag { get; set; }
            public string Text { get; set; }
            public StringAlignment TextAlign { get; set; }
        }
        
        
        ColumnHeader columnHeaderSunday = new ColumnHeader() { Tag = 0 };
        ColumnHeader columnHeaderMonday = new ColumnHeader() { Tag = 1 };
        ColumnHeader columnHeaderTuesday = new ColumnHeader() { Tag = 2 };
        ColumnHeader columnHeaderWednesday = new ColumnHeader() { Tag = 3 };
        ColumnHeader columnHeaderThursday = new ColumnHeader() { Tag = 4 };
        ColumnHeader columnHeaderFriday = new ColumnHeader() { Tag = 5 };
        ColumnHeader columnHeaderSaturday = new ColumnHeader() { Tag = 6 };
        /// <summary>
        /// Blank, zero-width header. Its negative Tag makes ordering always put it at index 0,
        /// ahead of the days.
        /// </summary>
        ColumnHeader columnHeaderFalse = new ColumnHeader() { Tag = -1 };
        /// <summary>
        /// The seven day headers in display order, without the placeholder. SetScroll reinserts
        /// headers from here.
        /// </summary>
        internal ColumnHeader[] columns;


        public Size Size { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        /// <summary>
        /// Headers that are actually drawn, placeholder included until SetScroll removes leading
        /// entries.
        /// </summary>
        public List<ColumnHeader> Columns;

        public int ColumnWidth = 100;
        public CalendarHeader()
        {
            // Allocated before InitializeComponent because GetOrderedColumnHeaderArray writes into
            // it when a project is open.
            columns = new ColumnHeader[7];
            Columns = new List<ColumnHeader>();
            InitializeComponent();
            // Skips the placeholder at index 0, so columns holds only day headers.
            for (int i = 0; i < 7; i++)
            columns[i] = Columns[i + 1];
            SetLanguage(false);
        }
        void InitializeComponent()
        {
            columnHeaderSunday.Text = "Sunday";
            columnHeaderSunday.TextAlign = StringAlignment.Center;

            columnHeaderMonday.Text = "Monday";
            columnHeaderMonday.TextAlign = StringAlignment.Center;
            
            columnHeaderTuesday.Text = "Tuesday";
            columnHeaderTuesday.TextAlign = StringAlignment.Center;

            columnHeaderWednesday.Text = "Wednesday";
            columnHeaderWednesday.TextAlign = StringAlignment.Center;
            
            columnHeaderThursday.Text = "Thursday";
            columnHeaderThursday.TextAlign = StringAlignment.Center;

            columnHeaderFriday.Text = "Friday";
            columnHeaderFriday.TextAlign = StringAlignment.Center;
            
            columnHeaderSaturday.Text = "Saturday";
            columnHeaderSaturday.TextAlign = StringAlignment.Center;

            columnHeaderFalse.Text = "";
            columnHeaderFalse.TextAlign = StringAlignment.Center;
            columnHeaderFalse.Width = 0;

            Columns.AddRange(GetOrderedColumnHeaderArray());
            Size = new Size(0, 0);
        }
        /// <summary>
        /// Adopts the first column width that differs from ColumnWidth, clamps it to 20–200 and
        /// applies it to every column. For example, a width of 250 becomes 200, and Width becomes
        /// 200 times the column count.
        /// </summary>
        void ResizeHeader()
        {
            int newWidth;
            for (int i = 0; i < Columns.Count; i++)
            {
                if (ColumnWidth != Columns[i].Width)
                {
                    ColumnWidth = Columns[i].Width;
                    break; 
                }
            }

            if (ColumnWidth < 20) ColumnWidth = 20;
            if (ColumnWidth > 200) ColumnWidth = 200;

            newWidth = ColumnWidth * Columns.Count;
            Width = newWidth;

            foreach (ColumnHeader column in Columns)
                column.Width = ColumnWidth;
        }
        public void SetScroll(int offset)
        {
            int i, n;
            bool removedSunday = false;

            // Drops entries from the front until at most 7 - offset remain. With the initial eight
            // headers and offset 2, three are removed.
            n = Columns.Count;
            for (i = 0; i < n - (7 - offset); i++)        // removed offset # of columns 
            {
                Columns.RemoveAt(0);
            }

            // If fewer than 7 - offset remain, restores earlier days from columns, inserting them
            // backwards so they end up in order. With five left and offset 0, columns[1] and then
            // columns[0] go to the front.
            n = Columns.Count;
            for (i = 0; i < 7 - offset - n; i++)
            {
                removedSunday = true;
                
                columns[7 - n - i - 1].Width = ColumnWidth;
                columns[7 - n - i - 1].TextAlign = StringAlignment.Center;
                Columns.Insert(0, columns[7 - n - i - 1]);
                
            }

            // After any reinsertion, the rest are centred and the front entry is removed again.
            if (removedSunday)
            {
                for (i = 1; i < Columns.Count; i++)
                    Columns[i].TextAlign = StringAlignment.Center;
                
                Columns.RemoveAt(0);
            }
            
            Width = ColumnWidth * Columns.Count;
        }

        public void SetLanguage(bool ByPass)
        {
            columnHeaderSunday.Text = Global.lang.HPVDictionary["kDay_Sunday"].ToString();
            columnHeaderMonday.Text = Global.lang.HPVDictionary["kDay_Monday"].ToString();
            columnHeaderTuesday.Text = Global.lang.HPVDictionary["kDay_Tuesday"].ToString();
            columnHeaderWednesday.Text = Global.lang.HPVDictionary["kDay_Wednesday"].ToString();
            columnHeaderThursday.Text = Global.lang.HPVDictionary["kDay_Thursday"].ToString();
            columnHeaderFriday.Text = Global.lang.HPVDictionary["kDay_Friday"].ToString();
            columnHeaderSaturday.Text = Global.lang.HPVDictionary["kDay_Saturday"].ToString(); 
        }
        public ColumnHeader[] GetOrderedColumnHeaderArray()
        {
            ColumnHeader[] cols = new ColumnHeader[] { columnHeaderFalse, columnHeaderSunday, columnHeaderMonday, columnHeaderTuesday, columnHeaderWednesday, columnHeaderThursday, columnHeaderFriday, columnHeaderSaturday };
            // Without an open file that has a project header, the default order is used:
            // placeholder, then Sunday to Saturday.
            if (!(Global.app.mppIsOpen && Global.app.mFile != null) || Global.app.mFile.ProjectHeader == null)
            {
                return cols;
            }

            ColumnHeader[] ret = new ColumnHeader[cols.Length];
            int weekStartDay = Global.app.mFile.ProjectHeader.WeekStartDay;
            foreach(var col in cols)
            {
                int currentCol = col.Tag;
                if(currentCol < 0)
                {
                    ret[0] = col;
                    continue;
                }

                // Rotates each day so the week start day comes first. With WeekStartDay 1, Monday
                // (Tag 1) goes to slot 1 and Sunday (Tag 0) to slot 7. The +1 leaves slot 0 for
                // the placeholder, and columns gets the same order without it.
                ret[(currentCol + (7 - weekStartDay)) % 7 + 1] = col;
                columns[(currentCol + (7 - weekStartDay)) % 7] = col;
            }

            return ret;
        }
        /// <summary>
        /// Rebuilds Columns in week-start order with the placeholder back at the front.
        /// </summary>
        public void ReorderColumns()
        {
            Columns.Clear();
            Columns.AddRange(GetOrderedColumnHeaderArray());
        }

        public void DrawHeader(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Size = e.ClipRectangle.Size;

            Width = Size.Width;
            Height = Size.Height;

            // Integer division, so a 705-pixel header gives 100-pixel columns and the last 5
            // pixels stay unpainted.
            ColumnWidth = Width / 7;

            for (int day = 0; day < 7; day++)    
            {
                // Reads the first seven entries of Columns, so the list must hold at least seven
                // headers.
                Rectangle r = new Rectangle((int)day * ColumnWidth, 1, (int)ColumnWidth, (int)Height);
                Font f = new Font("Arial", 10);

                StringFormat sf = new StringFormat() { Alignment = Columns[day].TextAlign };
                sf.Trimming = StringTrimming.Character;
                sf.FormatFlags = StringFormatFlags.NoWrap;

                g.FillRectangle(Brushes.Gainsboro, r);
                g.DrawString(Columns[day].Text, f, Brushes.Black, r, sf);
                // The divider is drawn 2 pixels inside each column's right edge.
                g.DrawLine(Pens.Gray, (int)(day + 1) * ColumnWidth - 2, 0, (int)(day + 1) * ColumnWidth - 2, Height);
            }

            Pen p = new Pen(Color.Gray, 2);
            g.DrawLine(p, 0, Height, Width, Height);  // bottom border
            
            
        }

    }
}
