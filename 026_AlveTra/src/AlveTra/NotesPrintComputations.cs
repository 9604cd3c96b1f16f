/*
 * Turns task and resource notes into printable text lines, splits them into pages and draws one
 * page at a time. The constructor builds a flat list of StringLineNote entries. Each item gets a
 * bold header holding its ID and name, followed by its note as plain text, wrapped to the page
 * width minus the ID column. That list is then cut into PageInfoNotes pages by comparing line
 * count with page height. PrintPage draws one page's lines. Both paths get their font from
 * FontForLineHeight with the same zoomed line height, so measured and drawn widths use the same
 * size.
 */
using System;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra.PseudoDrawing;
namespace AlveTra
{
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
				// Line height scales with vertical zoom, e.g. Zoom.Y 150 gives 18*150/100f = 27.
				LH = LineHeight * Zoom.Y / 100f;
				var font = FontForLineHeight(g, LH);
				var boldFont = new Font(font.Name, font.Size, FontStyle.Bold);

				foreach (var t in Notes)
				{
					string noteText = "";
					string name = "";
					string id = "";
					// Any other item type still gets a header line, with empty ID and name, plus
					// one empty text line, because splitting an empty string yields one element.
					if (t is Task)
					{
						Task ta = (Task)t;
						noteText = MPPFile.RtfToText(ta.Notes);
						name = ta.Name;
						id = ta.VisibleID.ToString();
					}
					else if (t is Resource)
					{
						Resource r = (Resource)t;
						noteText = MPPFile.RtfToText(r.Notes);
						name = r.Name;
						id = r.ID.ToString();

					}
					PI.Add(new StringLineNote() { Text1 = id, Text2 = name, Bold = true });

					// Only '\n' starts a new line; any '\r' stays in the text.
					string[] noteLines = noteText.Split('\n');
					foreach (string noteLine in noteLines)
					{
						// Lines that fit are kept whole; wider lines are wrapped by words, or
						// character by character if they contain no space.
						if ((int)g.MeasureString(noteLine, font).Width > PageSize.Width - IDColumnWidth)
						{
							string[] words = noteLine.Split(' ');
							string line = "";
							if (words.Length <= 1)
							{
								// Every character is assumed to be as wide as the first one, e.g.
								// charWidth 7 and 560 px available flush after 80 characters,
								// since 81*7 = 567 > 560.
								int charWidth = (int)g.MeasureString(noteLine[0].ToString(), font).Width;
								for (int n = 0; n < noteLine.Length; n++)
								{
									if ((line.Length + 1) * charWidth > PageSize.Width - IDColumnWidth)
									{
										PI.Add(new StringLineNote() { Text1 = "", Text2 = line, Bold = false });
										line = "";
									}
									line = line + noteLine[n].ToString();
								}
							}
							else
							{
								foreach (string word in words)
								{
									// The fit test measures line+word without the joining space;
									// after a flush the new line starts with the word itself,
									// otherwise the word is appended after a space.
									if ((int)g.MeasureString(line + word, font).Width > PageSize.Width - IDColumnWidth)
									{
										PI.Add(new StringLineNote() { Text1 = "", Text2 = line, Bold = false });
										line = word;
									}
									else
										line = line + " " + word;
								}

							}
							// Flushes the text left over after the last break.
							if (line != "")
								PI.Add(new StringLineNote() { Text1 = "", Text2 = line, Bold = false });

						}
						else
						{
							PI.Add(new StringLineNote() { Text1 = "", Text2 = noteLine, Bold = false });
						}
					}
				}
				if (PI.Count > 0)
				{
					CurrentPI = new PageInfoNotes();
					CurrentPI.Zoom = Zoom;
					PagesInfo.Add(CurrentPI);
					foreach (object Item in PI)
					{
						// Three lines' height is held back, so with LH 18 and height 1000 a page
						// takes 53 lines: (52+3)*18 = 990 fits, while (53+3)*18 = 1008 starts a
						// new page.
						if ((CurrentPI.Lines.Count + 3) * LH > PageSize.Height)
						{
							CurrentPI = new PageInfoNotes();
							CurrentPI.Zoom = Zoom;
							PagesInfo.Add(CurrentPI);
						}
						CurrentPI.Lines.Add(Item);

					}
				}
				font.Dispose();
				boldFont.Dispose();
			}
		}


		public static void PrintPage(PrintPageEventArgs e, ArrayList StringLineNotes, Point Zoom)
		{
			float LH;
			LH = LineHeight * Zoom.Y / 100f;
			// The first line starts Padding, scaled by zoom, below the top margin.
			float y = e.MarginBounds.Top + Padding * Zoom.Y / 100f;
			var font = FontForLineHeight(e.Graphics, LH);
			var boldFont = new Font(font.Name, font.Size, FontStyle.Bold);
			foreach (StringLineNote SL in StringLineNotes)
			{
				// Only header lines carry an ID, and it is always drawn bold in the left column.
				if (SL.Text1 != "")
				{
					e.Graphics.DrawString(SL.Text1, boldFont, Brushes.Black, e.MarginBounds.Left, y);
				}
				e.Graphics.DrawString(SL.Text2, SL.Bold ? boldFont : font, Brushes.Black, e.MarginBounds.Left + IDColumnWidth, y);
				y += LH;
			}

		}

		public static Font FontForLineHeight(Graphics g, float Height)
		{
			return FontForLineHeight(g, Height, FontStyle.Regular);
		}

		public static Font FontForLineHeight(Graphics g, float Height, FontStyle fs)
		{
			Font f = null;
			float SizeInPoints = 12;
			// Starts at 12pt and steps down by 0.5pt until "MYp" plus 1 unit fits Height, stopping
			// at 1pt even if it does not fit, and returns the last font created.
			while ((g.MeasureString("MYp", (f = new Font("Arial", SizeInPoints, fs))).Height + 1) > Height && SizeInPoints > 1)
			{
				SizeInPoints = SizeInPoints - .5F;
			}
			return f;
		}



	}

	/// <summary>
	/// One page of notes; Lines holds its StringLineNote entries in drawing order, and Dispose only
	/// empties that list.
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
	/// Text1 is the ID column, empty for wrapped text lines; Bold selects the font for Text2.
	/// </summary>
	public class StringLineNote
	{
		public string Text1 = "";
		public string Text2 = "";
		public bool Bold = false;
	}
}
