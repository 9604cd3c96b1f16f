using System;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra.PseudoDrawing;
namespace AlveTra
{
	/// <summary>
	/// Turns task and resource notes into pages of StringLineNote rows: a bold heading row with the
	/// ID, then the wrapped note lines.
	/// </summary>
	public class NotesPrintComputations
	{
		public const int IDColumnWidth = 40;
		public const int LineHeight = 18;
		private const int Padding = 30;
		public ArrayList PagesInfo = new ArrayList();

		public NotesPrintComputations(ArrayList Notes, SizeF PageSize, Point Zoom, Graphics g)
		{
			if (Notes != null)
			{
				PageInfoNotes CurrentPI = null;
				ArrayList PI = new ArrayList();
				float LH;
				// Line height follows the vertical zoom, e.g. zoom 150 gives 18 * 150 / 100 = 27.
				LH = LineHeight * Zoom.Y / 100f;
				var f1 = FontForLineHeight(g, LH);
				var f2 = new Font(f1.Name, f1.Size, FontStyle.Bold);

				foreach (var t in Notes)
				{
					string s1 = "";
					string s2 = "";
					string s3 = "";
					// Items of any other type still get a heading row, with empty ID and name.
					if (t is Task)
					{
						Task ta = (Task)t;
						s1 = MPPFile.RtfToText(ta.Notes);
						s2 = ta.Name;
						s3 = ta.VisibleID.ToString();
					}
					else if (t is Resource)
					{
						Resource r = (Resource)t;
						s1 = MPPFile.RtfToText(r.Notes);
						s2 = r.Name;
						s3 = r.ID.ToString();

					}
					PI.Add(new StringLineNote() { Text1 = s3, Text2 = s2, Bold = true });

					string[] A = s1.Split('\n');
					foreach (string sA in A)
					{
						// Text is drawn to the right of the ID column, so wrapping uses the page
						// width minus IDColumnWidth.
						if ((int)g.MeasureString(sA, f1).Width > PageSize.Width - IDColumnWidth)
						{
							string[] B = sA.Split(' ');
							string s5 = "";
							// With no spaces, the line is split by characters, using the first
							// character's width for every character. With a width of 8 and 560
							// usable, lines hold 70 characters.
							if (B.Length <= 1)
							{
								int l = (int)g.MeasureString(sA[0].ToString(), f1).Width;
								for (int n = 0; n < sA.Length; n++)
								{
									if ((s5.Length + 1) * l > PageSize.Width - IDColumnWidth)
									{
										PI.Add(new StringLineNote() { Text1 = "", Text2 = s5, Bold = false });
										s5 = "";
									}
									s5 = s5 + sA[n].ToString();
								}
							}
							else
							{
								// When a word would overflow, the collected text is emitted and
								// that word starts the next line.
								foreach (string tt in B)
								{
									if ((int)g.MeasureString(s5 + tt, f1).Width > PageSize.Width - IDColumnWidth)
									{
										PI.Add(new StringLineNote() { Text1 = "", Text2 = s5, Bold = false });
										s5 = tt;
									}
									else
										s5 = s5 + " " + tt;
								}

							}
							// Emits the text left over after the last break.
							if (s5 != "")
								PI.Add(new StringLineNote() { Text1 = "", Text2 = s5, Bold = false });

						}
						else
						{
							PI.Add(new StringLineNote() { Text1 = "", Text2 = sA, Bold = false });
						}
					}
				}
				// With no rows at all, PagesInfo stays empty and no page is created.
				if (PI.Count > 0)
				{
					CurrentPI = new PageInfoNotes();
					CurrentPI.Zoom = Zoom;
					PagesInfo.Add(CurrentPI);
					foreach (object Item in PI)
					{
						// A page takes rows while (count + 3) * LH stays within the height. For a
						// height of 720 and LH 18, that is at most 38 rows.
						if ((CurrentPI.Lines.Count + 3) * LH > PageSize.Height)
						{
							CurrentPI = new PageInfoNotes();
							CurrentPI.Zoom = Zoom;
							PagesInfo.Add(CurrentPI);
						}
						CurrentPI.Lines.Add(Item);

					}
				}
				f1.Dispose();
				f2.Dispose();
			}
		}


		/// <summary>
		/// Rows start Padding (scaled by zoom) below the top margin. IDColumnWidth is not scaled.
		/// </summary>
		public static void PrintPage(PrintPageEventArgs e, ArrayList StringLineNotes, Point Zoom)
		{
			float LH;
			LH = LineHeight * Zoom.Y / 100f;
			float y = e.MarginBounds.Top + Padding * Zoom.Y / 100f;
			var f1 = FontForLineHeight(e.Graphics, LH);
			var f2 = new Font(f1.Name, f1.Size, FontStyle.Bold);
			foreach (StringLineNote SL in StringLineNotes)
			{
				if (SL.Text1 != "")
				{
					e.Graphics.DrawString(SL.Text1, f2, Brushes.Black, e.MarginBounds.Left, y);
				}
				e.Graphics.DrawString(SL.Text2, SL.Bold ? f2 : f1, Brushes.Black, e.MarginBounds.Left + IDColumnWidth, y);
				y += LH;
			}

		}

		public static Font FontForLineHeight(Graphics g, float Height)
		{
			return FontForLineHeight(g, Height, FontStyle.Regular);
		}

		/// <summary>
		/// Steps down from 12 pt in half points until the height of "MYp" plus 1 fits. It stops at
		/// 1 pt even if that still does not fit.
		/// </summary>
		public static Font FontForLineHeight(Graphics g, float Height, FontStyle fs)
		{
			Font f = null;
			float SizeInPoints = 12;
			while ((g.MeasureString("MYp", (f = new Font("Arial", SizeInPoints, fs))).Height + 1) > Height && SizeInPoints > 1)
			{
				SizeInPoints = SizeInPoints - .5F;
			}
			return f;
		}



	}

	/// <summary>
	/// Dispose only empties Lines.
	/// </summary>
	public class PageInfoNotes : PageInfoBase, IDisposable
	{
		public void Dispose()
		{
			Lines.Clear();
		}
		public ArrayList Lines = new ArrayList();

		public PageInfoNotes()
		{
		}
		public static Font Font = new Font("Arial", 8);

	}


	/// <summary>
	/// Text1 holds the ID, and is empty on note rows. Text2 holds the name or the note text.
	/// </summary>
	public class StringLineNote
	{
		public string Text1 = "";
		public string Text2 = "";
		public bool Bold = false;
	}
}
