/*
 * Keeps a view's formatting: flags for which style groups are present, text styles keyed by an
 * integer field, bar and box style lists, an optional timescale and a row count; key 65535 is
 * handled apart from all other keys.
 */
using System;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
		public class Format
		{
			public bool HasTextStyles;
			public bool HasBarStyles;
			public bool HasBoxStyles;
			public bool HasTimescale;
			public ValdeTra.Support.Collections.Hashtable TextStyles;
			public ValdeTra.Support.Collections.ArrayList BarStyles;
			public ValdeTra.Support.Collections.ArrayList BoxStyles;
			public Timescale Timescale;
			public int Rows;
	
			public Format()
			{
				HasTextStyles = false;
				HasBarStyles = false;
				HasBoxStyles = false;
				HasTimescale = false;
				TextStyles = new ValdeTra.Support.Collections.Hashtable();
				BarStyles = new ValdeTra.Support.Collections.ArrayList();
				BoxStyles = new ValdeTra.Support.Collections.ArrayList();
				Timescale = null;
				Rows = 0;            
			}
	
			/// <summary>
			/// Key 65535 empties the table first, so afterwards it is the only entry; any other key
			/// is overwritten if present or otherwise added.
			/// </summary>
			internal void  SetTextStyle(ValdeTra.Mpp.TextStyleEx style, int field)
			{
				HasTextStyles = true;
				if (field == 65535)
				{
					TextStyles.Clear();
					TextStyles.Add(65535, style);
				}
				else
				{
					if (TextStyles.Contains(field))
					{
						TextStyles[field] = style;
					}
					else
					{
						TextStyles.Add(field, style);
					}
				}
			}
	
			/// <summary>
			/// Leaves HasTextStyles as it is; a key not yet in the table gets a Cleared entry only
			/// while a 65535 entry exists, otherwise nothing is stored.
			/// </summary>
			internal void  ClearFormatting(int field)
			{
				if (field == 65535)
				{
					TextStyles.Clear();
				}
				else
				{
					if (TextStyles.Contains(field))
					{
						TextStyles[field] = new TextStyleEx
                            {
                                Cleared = true
                            };
					}
					else
					{
						if (TextStyles.Contains(65535))
							TextStyles.Add(field, new TextStyleEx(){Cleared=true});
					}
				}
			}
		}
}
