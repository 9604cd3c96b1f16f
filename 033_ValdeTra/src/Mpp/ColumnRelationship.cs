/*
 * Lazily loads the task and resource column relationship tables embedded in the assembly and
 * answers, for a given field ID, which other columns that column relates to. The single shared
 * instance holds both lists. getRelationshipValue loads the table for the requested class type on
 * first use, localises each row's title through the language given to SetLang, and then maps each
 * title to a field ID. Each row's list of related column titles is built on its first lookup and
 * cached on the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
	using ArrayList = ValdeTra.Support.Collections.ArrayList;

    using System.Xml.Linq;
    using System.IO;

	public sealed class ColumnRelationship
	{
		public enum WhatToRead
		{
			TEXT,
			XML
		}
		private WhatToRead mWhatToRead = WhatToRead.TEXT;

		// This is the single instance of the class
		private static readonly ColumnRelationship mInstance = new ColumnRelationship();

		// This constructor is declared private to prevent instantiation 
		private ColumnRelationship()
		{
			// Both tables start unloaded, so the first lookup for each class type triggers its
			// load.
			TaskFileLoaded = false;
			ResourceFileLoaded = false;
		}

		public WhatToRead WhattoRead
		{
			set
			{
				mWhatToRead = value;
			}
		}

		/// <summary>
		/// The static property provides a global access point
		/// and instantiation of the Singleton class.
		/// </summary>
		public static ColumnRelationship Instance
		{
			get
			{
				return mInstance;
			}
		}

		/// <summary>
		/// Set only after a table is read and processed; a failure leaves it false, so the next
		/// lookup tries the load again.
		/// </summary>
		private bool TaskFileLoaded;
		private bool ResourceFileLoaded;

		/// <summary>
		/// Must be set through SetLang before the first lookup, because title and field-ID
		/// resolution both use it; while it is null, loading fails and the load flag stays false.
		/// </summary>
		private Lang mLang = null;
		private ArrayList TaskColumnList = new ArrayList();
		private ArrayList ResourceColumnList = new ArrayList();

		private void LoadTaskRelationshipFile()
		{
			try
			{
				// The list is replaced before processing, so if processing throws, the new rows
				// stay in place with incomplete titles or field IDs while the flag remains false.
				TaskColumnList = LoadRelationshipFile(mWhatToRead, "Task.xml");
				ProcessTaskRelationship();
				this.TaskFileLoaded = true;
			}
			catch(Exception)
            {
				this.TaskFileLoaded = false;
			}
		}
		private void LoadResourceRelationshipFile()
		{
			try
			{
				ResourceColumnList = LoadRelationshipFile(mWhatToRead, "Resource.xml");
				ProcessResourceRelationship();
				this.ResourceFileLoaded = true;
			}
			catch(Exception)
            {
				this.ResourceFileLoaded = false;
			}
		}


        /// <summary>
        /// Load a custom XML file that is in the form of a tabularized table.
        /// </summary>
        private ArrayList LoadRelationshipFile(WhatToRead m_WhatToRead, string name)
        {
			// Builds one ColumnRelationshipValue per Row element found at any depth, in document
			// order; a missing child element leaves that field null.
			ArrayList mValue = new ArrayList();

			System.Reflection.Assembly AsseT = System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(MPPFile)).Assembly;
			// The resource name is built from a fixed prefix plus the file name, so "Task.xml"
			// becomes "ValdeTra.src.xml.Task.xml".
			Stream rStream = AsseT.GetManifestResourceStream("ValdeTra.src.xml." + name);

			/** load the XML file from the given stream */
			XDocument dc = XDocument.Load(rStream);

			/** select all the "Row" elements */
			foreach (XElement xe in getElements(dc.Root, "Row"))
			{
				ColumnRelationshipValue mCRV = new ColumnRelationshipValue();
				mCRV.Name = getElementValue(xe, "Name");
				mCRV.Type = getElementValue(xe, "Type");
				mCRV.Category = getElementValue(xe, "Category");
				mCRV.Relationship = getElementValue(xe, "Relationship");
				mCRV.KeyForLanguage = getElementValue(xe, "KeyForLanguage");

				mValue.Add(mCRV);
			}

			return mValue;
        }

        private IEnumerable<XElement> getElements(XElement currentRoot, string node) {
        	return currentRoot.Descendants(System.Xml.Linq.XName.Get(node));
        }

        /// <summary>
        /// Because Descendants is used, a same-named element nested deeper also matches; when
        /// nothing matches, the result is null rather than an exception.
        /// </summary>
        private XElement getElement(XElement currentRoot, string node) {
            IEnumerable<XElement> values = getElements(currentRoot, node);

            return (values.Count() > 0) ? values.First() : null;
        }
 
        private string getElementValue(XElement currentRoot, string node) {
            XElement theElement = getElement(currentRoot, node);

            return ((theElement != null) ? theElement.Value : null);
        }
		private void SetTaskColumnTitle()
		{
			foreach (ColumnRelationshipValue mCRV in TaskColumnList)
			{
				// Rows without a language key keep a null title, which keeps them out of field-ID
				// lookup and out of relation lists.
				if(mCRV.KeyForLanguage != null)
					mCRV.ColumnTitle = mLang.ValueForKey(mCRV.KeyForLanguage);
			}
		}
		private void SetResourceColumnTitle()
		{
			foreach (ColumnRelationshipValue mCRV in ResourceColumnList)
			{
				if(mCRV.KeyForLanguage != null)
					mCRV.ColumnTitle = mLang.ValueForKey(mCRV.KeyForLanguage);
			}
		}

		private void SetTaskColumnIndex()
		{
			ColumnTitles mColumnTitles = new ColumnTitles(mLang);
			foreach (ColumnRelationshipValue mCRV in TaskColumnList)
			{
				// Untitled rows keep FieldType 0, the int default.
				if(mCRV.ColumnTitle != null)
				{
					mCRV.FieldType = mColumnTitles.GetFieldIDByTitle(ClassType.TASK, mCRV.ColumnTitle);
				}
			}
		}
		private void SetResourceColumnIndex()
		{
			ColumnTitles mColumnTitles = new ColumnTitles(mLang);
			foreach (ColumnRelationshipValue mCRV in ResourceColumnList)
			{
				if(mCRV.ColumnTitle != null)
				{
					mCRV.FieldType = mColumnTitles.GetFieldIDByTitle(ClassType.RESOURCE, mCRV.ColumnTitle);
				}
			}
		}

		public void SetLang(Lang mLang)
		{
			this.mLang = mLang;
		}

		private void ProcessTaskRelationship()
		{
			// Titles must be resolved first because the field ID is looked up by title.
			SetTaskColumnTitle();
			SetTaskColumnIndex();
		}

		private void ProcessResourceRelationship()
		{
			SetResourceColumnTitle();
			SetResourceColumnIndex();
		}


		/// <summary>
		/// Finds the row whose FieldType equals the argument and, on first request, fills its
		/// RelationList from the comma-separated Relationship text with its spaces removed. Each
		/// token is checked against every keyed row: a normal token adds rows whose Category or
		/// Type equals it, and the token NULL adds rows whose Category is NULL and whose Type
		/// equals the requesting row's Type. For example, "Date, Cost" gives the tokens Date and
		/// Cost, so a row with Category Date and Type Cost is added twice. Returns null when no
		/// keyed row has that FieldType.
		/// </summary>
		private ColumnRelationshipValue getTaskRelationshipValue(int FieldType)
		{
			ColumnRelationshipValue value = null;

			foreach (ColumnRelationshipValue mCRV in TaskColumnList)
			{
				try
				{
					if((mCRV.KeyForLanguage == null) || (FieldType != mCRV.FieldType))
					{
						continue;
					}
				}
				catch(Exception)
				{
					value = null;
				}

				if(mCRV.RelationList != null)
				{
					value = mCRV;
					// A cached list ends the search, but after a fresh build the loop keeps going,
					// so a later row with the same FieldType is built too and becomes the result.
					break;
				}
				else
				{
					mCRV.RelationList = new ColumnRelationList();

					string[] lRelationship = mCRV.Relationship.Replace(" ", "").Split(',');

					foreach (ColumnRelationshipValue msCRV in TaskColumnList)
					{
						if(msCRV.KeyForLanguage == null)
						{
							continue;
						}

						foreach (string s in lRelationship)
						{
							if(s.CompareTo("NULL") != 0)
							{
								if((s.CompareTo(msCRV.Category) == 0) || (s.CompareTo(msCRV.Type) == 0))
								{
									mCRV.RelationList.Add(new ColumnRelationListValue(msCRV.ColumnTitle));
								}
							}
							else
							{
								if((s.CompareTo(msCRV.Category) == 0) && (mCRV.Type.CompareTo(msCRV.Type) == 0))
								{
									mCRV.RelationList.Add(new ColumnRelationListValue(msCRV.ColumnTitle));
								}
							}
						}
					}
					value = mCRV;
				}
			}

			return value;
		}

		/// <summary>
		/// Uses the same matching and caching as the task lookup, over the resource table.
		/// </summary>
		private ColumnRelationshipValue getResourceRelationshipValue(int FieldType)
		{
			ColumnRelationshipValue value = null;

			foreach (ColumnRelationshipValue mCRV in ResourceColumnList)
			{
				if((mCRV.KeyForLanguage == null) || (FieldType != mCRV.FieldType))
				{
					continue;
				}

				if(mCRV.RelationList != null)
				{
					value = mCRV;
					break;
				}
				else
				{
					mCRV.RelationList = new ColumnRelationList();

					string[] lRelationship = mCRV.Relationship.Replace(" ", "").Split(',');

					foreach (ColumnRelationshipValue msCRV in ResourceColumnList)
					{
						if(msCRV.KeyForLanguage == null)
						{
							continue;
						}

						foreach (string s in lRelationship)
						{
							if(s.CompareTo("NULL") != 0)
							{
								if((s.CompareTo(msCRV.Category) == 0) || (s.CompareTo(msCRV.Type) == 0))
								{
									mCRV.RelationList.Add(new ColumnRelationListValue(msCRV.ColumnTitle));
								}
							}
							else
							{
								if((s.CompareTo(msCRV.Category) == 0) && (mCRV.Type.CompareTo(msCRV.Type) == 0))
								{
									mCRV.RelationList.Add(new ColumnRelationListValue(msCRV.ColumnTitle));
								}
							}
						}
					}
					value = mCRV;
				}
			}

			return value;
		}


		/// <summary>
		/// Loads the requested table on first use or after a failed load, then looks up the field;
		/// any class type other than TASK or RESOURCE yields null.
		/// </summary>
		public ColumnRelationshipValue getRelationshipValue(int mFieldID, ClassType mClassType)
		{
			ColumnRelationshipValue mColumnRelationshipValue = null;

			switch(mClassType)
			{
				case ClassType.TASK:
					if(TaskFileLoaded == false)
					{
						LoadTaskRelationshipFile();
					}
					mColumnRelationshipValue = getTaskRelationshipValue(mFieldID);
					break;
				case ClassType.RESOURCE:
					if(ResourceFileLoaded == false)
					{
						LoadResourceRelationshipFile();
					}
					mColumnRelationshipValue = getResourceRelationshipValue(mFieldID);
					break;
			}

			return mColumnRelationshipValue;
		}
	}
}
