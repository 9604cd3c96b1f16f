/*
 * Serializes a resource into the project file's TBkndRsc streams and keeps per-view text
 * formatting and merge links for resources. SetData is the entry point for writing: it fills a
 * FixedMeta entry and FixedData record, then Fixed2Meta and Fixed2Data, then a VarMeta index and
 * Var2Data payload built from the sorted varFields list. Most fixed blocks start from a clone of a
 * template byte array in ParentFile.Items, patch offsets and flag bits from this resource's
 * values, and pass old and new bytes to ParentFile.SetDocumentEntry. Summary resources keep their
 * formatting on a local child, which is created on demand. The interval methods turn assignment
 * peaks into start and finish points and fold overlapping points into flat histogram segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
/**
 * Resource Class that represents a resource in an MPP file
 */

public partial class Resource : ValdeTra.Support.Collections.ICloneable, IDisposable
{
		/// <summary>
		/// This method marks the resource as collapsed in the Resource Usage view.
		/// </summary>
		public void Collapse()
		{
			CollapsedInResourceUsage = true;

			// Only a summary resource pushes the new state down: each direct child in Children
			// gets the same value, so the group collapses together in the view.
			if (IsSummary)
			{
				foreach (Resource child in Children)
				{
					child.CollapsedInResourceUsage = CollapsedInResourceUsage;
				}
			}
		}

		/// <summary>
		/// This method marks the resource as expanded in the Resource Usage view.
		/// </summary>
		public void Expand()
		{
			CollapsedInResourceUsage = false;

			// Mirrors Collapse: a summary resource copies the expanded state to each direct child.
			if (IsSummary)
			{
				foreach (Resource child in Children)
				{
					child.CollapsedInResourceUsage = CollapsedInResourceUsage;
				}
			}
		}

		/// <summary>
		/// Stores a text style for one field under the given view's Format. A summary resource does
		/// not write to itself but to its local child, the child from the same file, which is
		/// created first if missing. The Format is found by view name and is created and registered
		/// when the view has none yet. SetStyle is then run on this resource, not on the child.
		/// </summary>
		public void SetTextStyle(ViewData view, TextStyleEx style, int field = 65535)
		{
			var res = this;
			Format format;

			if (res.IsSummary)
			{
				// For a summary resource, res becomes the child from the same file; it stays this
				// resource otherwise.
				res = GetLocalResource();

				if (res == null)
				{
					SetLocalResource();
				}
				// The lookup is repeated because SetLocalResource returns nothing; this second
				// call picks up the child it just added.
				res = GetLocalResource();
			}

			if (res.Styles.Contains(view.Name))
			{
				format = (Format) res.Styles[view.Name];
			}
			else
			{
				format = new Format();
				res.Styles.Add(view.Name, format);
			}

			format.SetTextStyle(style, field);
			this.SetStyle();
		}

		/// <summary>
		/// Uses the same lookup as SetTextStyle, including creating the local child and an empty
		/// Format for a view that had none, then clears the field's formatting and reapplies the
		/// style on this resource.
		/// </summary>
		public void ClearFormatting(ViewData view, int field = 65535)
		{
			var res = this;
			Format format;

			if (res.IsSummary)
			{
				res = GetLocalResource();

				if (res == null)
				{
					SetLocalResource();
				}
				res = GetLocalResource();
			}

			if (res.Styles.Contains(view.Name))
			{
				format = (Format) res.Styles[view.Name];
			}
			else
			{
				format = new Format();
				res.Styles.Add(view.Name, format);
			}
			format.ClearFormatting(field);
		this.SetStyle();
		}

		/// <summary>
		/// Maps this resource to its merged counterpart. With merging off, or with no merged map on
		/// the visible parent, the result is the resource itself. Otherwise the map is searched by
		/// Name, and the result is null when the name is absent. Because only Name is used, two
		/// resources with the same name resolve to one merged entry.
		/// </summary>
		public Resource GetPublicResource()
		{
			if (!m_file._MergeResources)
			{
				return this;
			}
			else
			{
				var mpp = m_file.VisibleParent;

				if (mpp.AllResourcesMerged != null)
				{
					if (mpp.AllResourcesMerged.ContainsKey(Name))
                    {
                        return (Resource) mpp.AllResourcesMerged[Name];
                    }
                    else
                    {
                        return null;
                    }
				}
				else
				{
					return this;
				}
			}
		}

		/// <summary>
		/// Does nothing unless the file merges resources. Otherwise it hands this resource to the
		/// visible parent's MergeResource with true.
		/// </summary>
		public void SetPublicResource()
		{
			if (!m_file._MergeResources)
				return;
			var mpp = m_file.VisibleParent;

			mpp.MergeResource(this, true);
		}

		// Get a local resource from a before, ie public, resource

		internal Resource GetLocalResource()
		{
			// The local resource is the child whose ParentFile is this resource's file.
			// FirstOrDefault yields null when no child matches, and callers test for that.
			var rs = Children.Where(r  => (r.ParentFile == ParentFile));

			return rs.FirstOrDefault();
		}

		// Set a local resource from a before, ie public resource

		internal void SetLocalResource()
		{
			// The existence check keeps repeated calls from adding a second local child for the
			// same file.
			if (!Children.Exists(delegate (Resource r) { return r.ParentFile == ParentFile; }))
			{
				Resource res = new Resource();
				// The copy takes this resource's ID as both its ID and UniqueID, so it shares
				// numbering with the resource it is built from.
				res.ID = res.UniqueID = ID;
				res.Name = Name;
				res.ParentFile = ParentFile;
				// InitFields runs before Schedule(true), so scheduling works on initialised
				// fields. Initials, email and styles are copied only afterwards.
				res.InitFields();
				res.Schedule(true);
				res.Initials = this.Initials;
				res.EmailAddress = EmailAddress;
				// The child is given this resource's Styles object itself, so formatting written
				// through the child appears on this resource as well.
				res.Styles = Styles;
				Children.Add(res);

				// The child is registered both as a child and in the file's AllResources.
				// Calculate then recomputes this resource with the new child in place.
				ParentFile.AllResources.Add(res);
				Calculate();
			}
		}

		/// <summary>
		/// Produces the two histogram points of one assignment: a Start at tpd.Start and a Finish
		/// at tpd.Finish, both carrying tpd.Peak. Assignments with no positive Work give an empty
		/// list, so they never add load.
		/// </summary>
		internal List<IntervalItem> getInterval(TPD tpd)
		{
			List<IntervalItem> intervals = new List<IntervalItem>();
			if (tpd.Work > 0)
			{
				intervals.Add(new IntervalItem(tpd.Start, tpd.Peak, IntervalItemTypes.Start));
				intervals.Add(new IntervalItem(tpd.Finish, tpd.Peak, IntervalItemTypes.Finish));
			}
            return intervals;
		}

		/// <summary>
		/// This method accepts a a list of start and finish IntervalDataPoint 
		/// instances, and processes then so that resource histogram values can 
		/// be calculated.
		/// </summary>
		/// <param name="intervals">list of intervals</param>
		internal void processIntervals(List<IntervalItem> intervals)
		{
			// Sweeps the points in order and keeps a running load level. Each gap between two
			// consecutive point times becomes a Start/Finish pair at the level in force during
			// that gap. Example, with points in date order: Start 1 peak 1, Start 2 peak 0.5,
			// Finish 3 peak 1, Finish 4 peak 0.5. The result is segments 1–2 at 1, 2–3 at 1.5 and
			// 3–4 at 0.5.
			List<IntervalItem> newIntervals = new List<IntervalItem>();

			// With fewer than two points no segment can form, and the list is returned unchanged,
			// not cleared.
			if (intervals.Count < 2)
			{
				return;
			}

			// Sort the list first
			bool first = true;
			double level = 0.0;
			DateTime last = DateTime.MinValue;
			// The segment logic depends on the order that IntervalItemComparer gives. The list
			// passed in is sorted in place.
			intervals.Sort(new IntervalItemComparer());

			// Process the entire list
			foreach (IntervalItem intervalDataPoint in intervals)
			{
				// Track our first entry
				if (first == true)
				{
					// The first point only seeds the level with its peak and the start time; it is
					// not added or subtracted by type.
					level = intervalDataPoint.PeakValue;
					last = intervalDataPoint.DateValue;
					first = false;
				}

				// There will be time where for example a finish followed by a start... ignore these points
				else
				{
					// Calculate the allocation for the current unit
					DateTime current = intervalDataPoint.DateValue;
					// Two points at the same instant give no zero-length segment, and a time span
					// with level 0 is dropped, so gaps with no load produce no output.
					if (current.Ticks > last.Ticks && level > 0)
					{
						newIntervals.Add(new IntervalItem(last, level, IntervalItemTypes.Start));
						newIntervals.Add(new IntervalItem(current, level, IntervalItemTypes.Finish));
					}

					// Remember our calculated results
					last = current;

					// Calculate the effort contribution of the current interval data point
					if (intervalDataPoint.Type == (IntervalItemTypes.Start))
					{
                        // The level changes only after the segment up to this point has been
                        // emitted, so the point's own peak applies to the time that follows it.
                        level += intervalDataPoint.PeakValue;
                    }
					else
					{
						level -= intervalDataPoint.PeakValue;
					}
				}
			}

			// Store the results
			intervals.Clear();
			// The caller's list is replaced with the flattened segments. The raw points are lost
			// after the call.
			intervals.AddRange(newIntervals);
		}

		// static attribute list, sorted in the static constructor
		static List<int> varFields = new List<int>
		{
			1, RESOURCE_RTF_NOTES, 2, 3, 10, 299, 726, 35, 17, 15,
			259, 260, 8, 112, 117, 120, 102, 107, 173, 123,
			279, 9, 113, 118, 121, 103, 108, 174, 124, 281,
			30, 114, 119, 122, 104, 109, 175, 125, 283, 31,
			115, 183, 245, 105, 110, 176, 166, 285, 32, 116,
			184, 246, 106, 111, 177, 167, 287, 97, 205, 185,
			247, 220, 190, 178, 168, 289, 98, 206, 186, 248,
			221, 191, 179, 169, 291, 99, 207, 187, 249, 222,
			192, 180, 170, 293, 100, 208, 188, 250, 223, 193,
			181, 171, 295, 101, 209, 189, 251, 224, 194, 182,
			172, 297, 225, 210, 226, 211, 227, 212, 228, 213,
			229, 214, 230, 215, 231, 216, 232, 217, 233, 218,
			234, 219, 235, 236, 237, 238, 239, 240, 241, 242,
			243, 244, 343, 353, 363, 373, 383, 393, 403, 413,
			423, 433, 342, 352, 362, 372, 382, 392, 402, 412,
			422, 432
		};
		/// <summary>
		/// Sorts varFields once per type, so AddResourceVarMeta and AddResourceVar2Data both walk
		/// the field IDs in the same ascending order. That keeps each meta entry aligned with its
		/// payload record.
		/// </summary>
		static Resource()
		{
			varFields.Sort();
		}

        /// <summary>
        /// A null resource writes nothing. Otherwise the six blocks are written in a fixed order.
        /// VarMeta comes before Var2Data, and each asks getData for the same fields and skips the
        /// same empty values, so their entries pair up one to one.
        /// </summary>
        internal void SetData()
        {
            if (IsNull)
            {
                return;
            }

            // FixedMeta is written before FixedData, and Fixed2Meta before Fixed2Data, so each
            // meta entry is in place before its data record.
            AddResourceFixedMeta();
            AddResourceFixedData();
            AddResourceFixed2Meta();
            AddResourceFixed2Data();

            AddResourceVarMeta();
            AddResourceVar2Data();
        }

        /// <summary>
        /// Builds this resource's FixedData record. The current document entry is read and passed
        /// back as the meta argument. The record itself is a clone of the template, so the stored
        /// template is never modified. Each SetFixedField call writes one value at its offset.
        /// </summary>
        internal void AddResourceFixedData()
        {
            byte[] oldMeta, oldData;
            string parent = "TBkndRsc";
            string name = "FixedData";

            oldMeta = ParentFile.GetDocumentEntry(1, parent, name);
            oldData = (byte[])ParentFile.Items["Resource_" + name].Clone();

            SetFixedField(27, oldData); // unique ID, offset 4
            SetFixedField(0, oldData); // ID, offset 0
            // The resource type must be written before the standard rate. SetFixedField(6) may
            // overwrite the same short at offset 8 with the rate's time unit, and the reverse
            // order would lose that unit.
            SetFixedField(300, oldData); // resource type, offset 8
            SetFixedField(13, oldData); // work, offset 52
            SetFixedField(14, oldData); // actual work, offset 60
            SetFixedField(22, oldData); // remaining work, offset 92
            SetFixedField(26, oldData); // peak, offset 124
            SetFixedField(6, oldData); // standard rate, offset 28
            SetFixedField(18, oldData); // cost per use, offset 84
            SetFixedField(12, oldData); // cost, offset 140
            SetFixedField(11, oldData); // actual cost, offset 132
            SetFixedField(21, oldData); // remaining cost, offset 156
            SetFixedField(4, oldData); // max units, offset 44
                                                              // Set the whole value
            ParentFile.SetDocumentEntry(1, parent, name, oldMeta, oldData);
        }

        /// <summary>
        /// Adds one FixedMeta entry for this resource. The entry count at offset 12 of the existing
        /// meta is read before the meta is bumped, and it becomes the new entry's id at offset 4.
        /// The count at offset 8 then grows by 1 and the value at 12 by 172. The entry itself is a
        /// template clone. Its property count at offset 2 and size bytes are raised for each
        /// optional block present, and one presence bit is set per custom field that holds a value.
        /// </summary>
        internal void AddResourceFixedMeta()
        {
            string parent = "TBkndRsc";
            string name = "FixedMeta";
            byte[] oldMeta = ParentFile.GetDocumentEntry(1, parent, name);
            // Figure out how many are in there
            int oldMetaCount = MPPUtility.getInt(oldMeta, 12);
            // Set the fields count +1
            MPPUtility.IntAdd(oldMeta, 8, 1); // NOTE: This is the field count not metacount 
            // Add a new meta
            MPPUtility.IntAdd(oldMeta, 12, 172); // NOTE: This is the metacount not property count
            // Writes 284 into the existing meta at offset 139 on every call; the existing comment
            // calls this the current block size.
            MPPUtility.setInt(oldMeta, 139, 284); /* 04+013 01131 139 Size of the current block  */

            // start with the brand new byte array with everything in it
            byte[] newData = (byte[])ParentFile.Items["Resource_" + name].Clone();

            // Increment property count with new value
            MPPUtility.IntAdd(newData, 2, 1); // NOTE: This is the property count
                                              // set the id to the next number leaving the rest alone
            MPPUtility.setInt(newData, 4, oldMetaCount);

            // Now change anything with data populated by shifting the bits in the correct byte.
            // byte 12 bit 8 (collapsed)
            if (CollapsedInResourceUsage)
                MPPUtility.setFlag(newData, 12, 1);

            // group
            if (m_Group != string.Empty)
            {
                // The group block adds one property and 8 to the size byte at 13. Code adds one
                // property and 16, and name/initials add two properties and 70.
                MPPUtility.IntAdd(newData, 2, 1); // NOTE: This is the property count
                MPPUtility.IntAdd(newData, 13, 8); // NOTE: This is the block size NOT byte 2 or 3
            }

            // code
            if (m_Code != string.Empty)
            {
                MPPUtility.IntAdd(newData, 2, 1); // NOTE: This is the property count
                MPPUtility.IntAdd(newData, 13, 16); // NOTE: This is the block size NOT byte 2 or 3
            }

            // Work type for the named fixed data block
            // WARNING: This is sloppy because it assumes that name is placed before initials
            if (m_Name != string.Empty || m_Initials != string.Empty)
            {
                // One check covers both name and initials, so two properties and 70 bytes are
                // added even when only one of the two is non-empty.
                MPPUtility.IntAdd(newData, 2, 2); // NOTE: This is the property count
                MPPUtility.IntAdd(newData, 13, 70); // NOTE: This is the block size NOT byte 2 or 3
            }

            // Cost - set the cost type and material duraction
            // byte[16] Now indicates what kind of resource:  1 = PCW, 3 = Cost, 5 = Material
            if (IsMaterial())
            {
                // Material and cost resources both add 44 at offset 12. Only a material resource
                // with a label also adds a property and 1 at offset 14.
                MPPUtility.IntAdd(newData, 12, 44);  // NOTE: block size
                if (m_MaterialLabel != string.Empty)
                {
                    MPPUtility.IntAdd(newData, 2, 1); // NOTE: This is the property count
                    MPPUtility.IntAdd(newData, 14, 1); // NOTE: bytes1,2 2 is the block size
                }
            }
            else if (IsCost())
            {
                MPPUtility.IntAdd(newData, 12, 44);  // NOTE: block size
            }

            // Email address
            if (EmailAddress != string.Empty)
                MPPUtility.setFlag(newData, 13, 32);

            // Each non-empty TextN sets its own bit. Text1–Text10 fall in bytes 14–16, and
            // Text11–Text30 run from byte 28 mask 32 to byte 31 mask 1. The positions are not
            // evenly spaced, so each field's byte and mask must be copied exactly.
            if (Text1 != string.Empty)
                MPPUtility.setFlag(newData, 14, 4);

            if (Text2 != string.Empty)
                MPPUtility.setFlag(newData, 14, 8);

            if (Text3 != string.Empty)
                MPPUtility.setFlag(newData, 14, 64);

            if (Text4 != string.Empty)
                MPPUtility.setFlag(newData, 14, 128);

            if (Text5 != string.Empty)
                MPPUtility.setFlag(newData, 15, 1);

            if (Text6 != string.Empty)
                MPPUtility.setFlag(newData, 16, 2);

            if (Text7 != string.Empty)
                MPPUtility.setFlag(newData, 16, 4);

            if (Text8 != string.Empty)
                MPPUtility.setFlag(newData, 16, 8);

            if (Text9 != string.Empty)
                MPPUtility.setFlag(newData, 16, 16);

            if (Text10 != string.Empty)
                MPPUtility.setFlag(newData, 16, 32);
            // Text11 through 30 

            if (Text11 != string.Empty)
                MPPUtility.setFlag(newData, 28, 32);

            if (Text12 != string.Empty)
                MPPUtility.setFlag(newData, 28, 64);

            if (Text13 != string.Empty)
                MPPUtility.setFlag(newData, 28, 128);

            if (Text14 != string.Empty)
                MPPUtility.setFlag(newData, 29, 1);

            if (Text15 != string.Empty)
                MPPUtility.setFlag(newData, 29, 2);

            if (Text16 != string.Empty)
                MPPUtility.setFlag(newData, 29, 4);

            if (Text17 != string.Empty)
                MPPUtility.setFlag(newData, 29, 8);

            if (Text18 != string.Empty)
                MPPUtility.setFlag(newData, 29, 16);

            if (Text19 != string.Empty)
                MPPUtility.setFlag(newData, 29, 32);

            if (Text20 != string.Empty)
                MPPUtility.setFlag(newData, 29, 64);

            if (Text21 != string.Empty)
                MPPUtility.setFlag(newData, 29, 128);

            if (Text22 != string.Empty)
                MPPUtility.setFlag(newData, 30, 1);

            if (Text23 != string.Empty)
                MPPUtility.setFlag(newData, 30, 2);

            if (Text24 != string.Empty)
                MPPUtility.setFlag(newData, 30, 4);

            if (Text25 != string.Empty)
                MPPUtility.setFlag(newData, 30, 8);

            if (Text26 != string.Empty)
                MPPUtility.setFlag(newData, 30, 16);

            if (Text27 != string.Empty)
                MPPUtility.setFlag(newData, 30, 32);

            if (Text28 != string.Empty)
                MPPUtility.setFlag(newData, 30, 64);

            if (Text29 != string.Empty)
                MPPUtility.setFlag(newData, 30, 128);

            if (Text30 != string.Empty)
                MPPUtility.setFlag(newData, 31, 1);

            // Booleans
            // Flag 1
            if ((bool)Flag1)
                MPPUtility.setFlag(newData, 19, 128);

            // Flag 2
            if ((bool)Flag2)
                MPPUtility.setFlag(newData, 20, 1);

            // Flag2–Flag9 share byte 20, masks 2 to 128. Flag1 and Flag10 sit in byte 19 (128 and
            // 64), Flag11 in byte 24, Flag12–Flag19 in byte 25 and Flag20 in byte 26.
            if ((bool)Flag3)
                MPPUtility.setFlag(newData, 20, 2);

            if ((bool)Flag4)
                MPPUtility.setFlag(newData, 20, 4);

            if ((bool)Flag5)
                MPPUtility.setFlag(newData, 20, 8);

            if ((bool)Flag6)
                MPPUtility.setFlag(newData, 20, 16);

            if ((bool)Flag7)
                MPPUtility.setFlag(newData, 20, 32);

            if ((bool)Flag8)
                MPPUtility.setFlag(newData, 20, 64);

            if ((bool)Flag9)
                MPPUtility.setFlag(newData, 20, 128);

            // Flag 10
            if ((bool)Flag10)
                MPPUtility.setFlag(newData, 19, 64);

            // Flag 11
            if ((bool)Flag11)
                MPPUtility.setFlag(newData, 24, 128);

            if ((bool)Flag12)
                MPPUtility.setFlag(newData, 25, 1);

            if ((bool)Flag13)
                MPPUtility.setFlag(newData, 25, 2);

            if ((bool)Flag14)
                MPPUtility.setFlag(newData, 25, 4);

            if ((bool)Flag15)
                MPPUtility.setFlag(newData, 25, 8);

            if ((bool)Flag16)
                MPPUtility.setFlag(newData, 25, 16);

            if ((bool)Flag17)
                MPPUtility.setFlag(newData, 25, 32);

            if ((bool)Flag18)
                MPPUtility.setFlag(newData, 25, 64);

            if ((bool)Flag19)
                MPPUtility.setFlag(newData, 25, 128);

            if ((bool)Flag20)
                MPPUtility.setFlag(newData, 26, 1);

            // Numbers
            // Number1
            if (Number1.Number != 0)
                MPPUtility.setFlag(newData, 18, 1);

            // Number2
            if (Number2.Number != 0)
                MPPUtility.setFlag(newData, 18, 2);

            // A number counts as present when it is non-zero. Number1–5 use byte 18, Number6–12
            // byte 26 from mask 2, and Number13–20 all of byte 27.
            if (Number3.Number != 0)
                MPPUtility.setFlag(newData, 18, 4);

            if (Number4.Number != 0)
                MPPUtility.setFlag(newData, 18, 8);

            if (Number5.Number != 0)
                MPPUtility.setFlag(newData, 18, 16);

            // Number 6-20
            if (Number6.Number != 0)
                MPPUtility.setFlag(newData, 26, 2);

            if (Number7.Number != 0)
                MPPUtility.setFlag(newData, 26, 4);

            if (Number8.Number != 0)
                MPPUtility.setFlag(newData, 26, 8);

            if (Number9.Number != 0)
                MPPUtility.setFlag(newData, 26, 16);

            if (Number10.Number != 0)
                MPPUtility.setFlag(newData, 26, 32);

            if (Number11.Number != 0)
                MPPUtility.setFlag(newData, 26, 64);

            if (Number12.Number != 0)
                MPPUtility.setFlag(newData, 26, 128);

            if (Number13.Number != 0)
                MPPUtility.setFlag(newData, 27, 1);

            if (Number14.Number != 0)
                MPPUtility.setFlag(newData, 27, 2);

            if (Number15.Number != 0)
                MPPUtility.setFlag(newData, 27, 4);

            if (Number16.Number != 0)
                MPPUtility.setFlag(newData, 27, 8);

            if (Number17.Number != 0)
                MPPUtility.setFlag(newData, 27, 16);

            if (Number18.Number != 0)
                MPPUtility.setFlag(newData, 27, 32);

            if (Number19.Number != 0)
                MPPUtility.setFlag(newData, 27, 64);

            if (Number20.Number != 0)
                MPPUtility.setFlag(newData, 27, 128);

            // Date1
            if (Date1.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 22, 2);

            // A date counts as present when it is not DateTime.MinValue. Date1–7 fill byte 22 from
            // mask 2 upward, and Date8–10 take the low bits of byte 23.
            if (Date2.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 22, 4);

            if (Date3.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 22, 8);

            if (Date4.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 22, 16);

            if (Date5.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 22, 32);

            if (Date6.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 22, 64);

            if (Date7.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 22, 128);

            if (Date8.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 23, 1);

            if (Date9.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 23, 2);

            if (Date10.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 23, 4);

            // Start1
            if (Start1.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 16, 64);

            // Start1–2 use the top bits of byte 16, Start3–5 the low bits of byte 17, and
            // Start6–10 the low five bits of byte 28, below Text11–13.
            if (Start2.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 16, 128);

            if (Start3.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 17, 1);

            if (Start4.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 17, 2);

            if (Start5.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 17, 4);

            if (Start6.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 28, 1);

            if (Start7.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 28, 2);

            if (Start8.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 28, 4);

            if (Start9.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 28, 8);

            if (Start10.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 28, 16);

            // Finish1
            if (Finish1.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 17, 8);

            // Finish1–5 fill byte 17 from mask 8 upward, after Start3–5. Finish6–10 use byte 24,
            // masks 4 to 64.
            if (Finish2.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 17, 16);

            if (Finish3.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 17, 32);

            if (Finish4.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 17, 64);

            if (Finish5.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 17, 128);

            if (Finish6.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 24, 4);

            if (Finish7.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 24, 8);

            if (Finish8.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 24, 16);

            if (Finish9.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 24, 32);

            if (Finish10.Date != DateTime.MinValue)
                MPPUtility.setFlag(newData, 24, 64);

            // Fixed cost1
            if (Cost1.Cost != 0)
                MPPUtility.setFlag(newData, 19, 8);

            // A cost is present when non-zero. Cost1–3 use byte 19 (8, 16, 32), Cost4–9 byte 21
            // from mask 4, and Cost10 byte 22 mask 1, just below Date1.
            if (Cost2.Cost != 0)
                MPPUtility.setFlag(newData, 19, 16);

            if (Cost3.Cost != 0)
                MPPUtility.setFlag(newData, 19, 32);

            if (Cost4.Cost != 0)
                MPPUtility.setFlag(newData, 21, 4);

            if (Cost5.Cost != 0)
                MPPUtility.setFlag(newData, 21, 8);

            if (Cost6.Cost != 0)
                MPPUtility.setFlag(newData, 21, 16);

            if (Cost7.Cost != 0)
                MPPUtility.setFlag(newData, 21, 32);

            if (Cost8.Cost != 0)
                MPPUtility.setFlag(newData, 21, 64);

            if (Cost9.Cost != 0)
                MPPUtility.setFlag(newData, 21, 128);

            if (Cost10.Cost != 0)
                MPPUtility.setFlag(newData, 22, 1);

            // Outline codes are compared with the empty string literal. Any value other than ""
            // sets the bit: OutlineCode1–8 fill byte 32 and OutlineCode9–10 the low bits of byte
            // 33.
            if (OutlineCode1 != "")
                MPPUtility.setFlag(newData, 32, 1);

            if (OutlineCode2 != "")
                MPPUtility.setFlag(newData, 32, 2);

            if (OutlineCode3 != "")
                MPPUtility.setFlag(newData, 32, 4);

            if (OutlineCode4 != "")
                MPPUtility.setFlag(newData, 32, 8);

            if (OutlineCode5 != "")
                MPPUtility.setFlag(newData, 32, 16);

            if (OutlineCode6 != "")
                MPPUtility.setFlag(newData, 32, 32);

            if (OutlineCode7 != "")
                MPPUtility.setFlag(newData, 32, 64);

            if (OutlineCode8 != "")
                MPPUtility.setFlag(newData, 32, 128);

            if (OutlineCode9 != "")
                MPPUtility.setFlag(newData, 33, 1);

            if (OutlineCode10 != "")
                MPPUtility.setFlag(newData, 33, 2);

            {
                // These were gathered from a test project all bets are off can't find source
                MPPUtility.setFlag(newData, 18, 32);
                // These bits are set for every resource whatever its values. They cover byte 18
                // masks 32–128, byte 19 masks 1–4, byte 23 masks 8–128, byte 24 masks 1–2 and byte
                // 31 masks 2–128.
                MPPUtility.setFlag(newData, 19, 1);

                MPPUtility.setFlag(newData, 18, 64);
                MPPUtility.setFlag(newData, 19, 2);

                MPPUtility.setFlag(newData, 18, 128);
                MPPUtility.setFlag(newData, 19, 4);

                MPPUtility.setFlag(newData, 23, 8);
                MPPUtility.setFlag(newData, 31, 2);

                MPPUtility.setFlag(newData, 23, 16);
                MPPUtility.setFlag(newData, 31, 4);

                MPPUtility.setFlag(newData, 23, 32);
                MPPUtility.setFlag(newData, 31, 8);

                MPPUtility.setFlag(newData, 23, 64);
                MPPUtility.setFlag(newData, 31, 16);

                MPPUtility.setFlag(newData, 23, 128);
                MPPUtility.setFlag(newData, 31, 32);

                MPPUtility.setFlag(newData, 24, 1);
                MPPUtility.setFlag(newData, 31, 64);

                MPPUtility.setFlag(newData, 24, 2);
                MPPUtility.setFlag(newData, 31, 128);
            }

            // Notes set two bits, byte 11 mask 128 and byte 36 mask 1. Both are skipped for null
            // as well as empty notes.
            if (!string.IsNullOrEmpty(m_Notes))
            {
                MPPUtility.setFlag(newData, 11, 128);
                MPPUtility.setFlag(newData, 36, 1);
            }

            // Bit 1 of byte 13 is cleared after the email bit at mask 32 of the same byte may have
            // been set. Any bit 1 from the template is therefore off in the written entry.
            MPPUtility.removeFlag(newData, 13, 1); // hack so that we can get in the email block

            // Mask 48, that is bits 16 and 32 of byte 14, is applied for every resource, next to
            // the Text1–4 bits in that byte.
            MPPUtility.setFlag(newData, 14, 48);
            ParentFile.SetDocumentEntry(1, parent, name, oldMeta, newData);
        }


        /// <summary>
        /// Writes the Fixed2Data record from a fresh template clone. The existing entry is passed
        /// back as the first byte argument.
        /// </summary>
        internal void AddResourceFixed2Data()
        {
            string parent = "TBkndRsc";
            string name = "Fixed2Data";
            byte[] oldData = ParentFile.GetDocumentEntry(1, parent, name);
            byte[] newData = (byte[])ParentFile.Items["Resource_" + name].Clone();
            // The stored value is the resource ID plus one, written as a double. ID 4 is stored as
            // 5.0.
            MPPUtility.setDouble(newData, 16, m_ID + 1);
            // A work resource points at its own resource calendar; material and cost resources
            // point at the project calendar.
            MPXCalendar cal = IsWork() ? m_ResourceCalendar : m_file.GetProjectCalendar();
            MPPUtility.setLong(newData, 0, cal.ID1);
            MPPUtility.setLong(newData, 8, cal.ID2);
            // The same ID1/ID2 pair is written a second time at offsets 24 and 32, so both
            // calendar slots name the same calendar.
            MPPUtility.setLong(newData, 24, cal.ID1);
            MPPUtility.setLong(newData, 32, cal.ID2);
            ParentFile.SetDocumentEntry(1, parent, name, oldData, newData);
        }

        /// <summary>
        /// Adds a Fixed2Meta entry in the same way as AddResourceFixedMeta: the old count at offset
        /// 12 becomes the new id, the count at 8 grows by 1 and the value at 12 by 40. The entry
        /// then gets the cost-type bit and the baseline bits.
        /// </summary>
        internal void AddResourceFixed2Meta()
        {
            string parent = "TBkndRsc";
            string name = "Fixed2Meta";
            byte[] oldMeta = ParentFile.GetDocumentEntry(1, parent, name);
            // Figure out how many are in there
            int oldMetaCount = MPPUtility.getInt(oldMeta, 12);
            // Set the fields count +1
            MPPUtility.IntAdd(oldMeta, 8, 1); // NOTE: This is the field count not metacount 
            // Add a new meta
            MPPUtility.IntAdd(oldMeta, 12, 40); // NOTE: This is the metacount not property count

            // start with the brand new byte array with everything in it
            byte[] newData = (byte[])ParentFile.Items["Resource_" + name].Clone();
            // set the id to the next number leaving the rest alone
            MPPUtility.setInt(newData, 4, oldMetaCount);

            // Cost resources are marked only here, with mask 16 at byte 8. In FixedData they share
            // the type value 8 with material resources.
            if (Type.ResourceType == MPPResourceTypeEnum.COST)
                MPPUtility.setFlag(newData, 8, 16);

            // Runs after the cost flag, and baseline bits go to bytes 43–48, so the two do not
            // overlap.
            SetFlagsForAllBaselines(newData);

            ParentFile.SetDocumentEntry(1, parent, name, oldMeta, newData);
        }

        /// <summary>
        /// Baselines 1 to 10 are checked in turn, and only those with any baseline value get bits.
        /// </summary>
        internal void SetFlagsForAllBaselines(byte[] newData)
        {
            for (int i = 1; i <= 10; i++)
            {
                if (HasBaselineValues(i))
                {
                    SetFlagForBaseline(newData, i);
                }
            }
        }

        /// <summary>
        /// Packs the work and cost bits of baseline index into one byte. Odd indexes use bits 6 and
        /// 7 (masks 64 and 128); even indexes use bits 2 and 3 (masks 4 and 8). The byte offset is
        /// 43 plus index divided by 2, so baseline 2 with work and cost gives mask 12 at offset 44,
        /// and baseline 3 shares offset 44 through masks 64 and 128. An index outside 1–10 leaves
        /// flags 0 and offset 0.
        /// </summary>
        internal void SetFlagForBaseline(byte[] newData, int index)
        {
            byte flags = 0x00;
            byte start;
            int offset = 0;

            switch (index)
            {
                case 1:
                    start = 6;
                    if (hasBaseline1Work) flags |= (byte)(1 << start);
                    start++;
                    if (hasBaseline1Cost) flags |= (byte)(1 << start);
                    offset = 43;
                    break;
                case 2:
                    start = 2;
                    if (hasBaseline2Work) flags |= (byte)(1 << start);
                    start++;
                    if (hasBaseline2Cost) flags |= (byte)(1 << start);
                    offset = 44;
                    break;
                case 3:
                    start = 6;
                    if (hasBaseline3Work) flags |= (byte)(1 << start);
                    start++;
                    if (hasBaseline3Cost) flags |= (byte)(1 << start);
                    offset = 44;
                    break;
                case 4:
                    start = 2;
                    if (hasBaseline4Work) flags |= (byte)(1 << start);
                    start++;
                    if (hasBaseline4Cost) flags |= (byte)(1 << start);
                    offset = 45;
                    break;
                case 5:
                    start = 6;
                    if (hasBaseline5Work) flags |= (byte)(1 << start);
                    start++;
                    if (hasBaseline5Cost) flags |= (byte)(1 << start);
                    offset = 45;
                    break;
                case 6:
                    start = 2;
                    if (hasBaseline6Work) flags |= (byte)(1 << start);
                    start++;
                    if (hasBaseline6Cost) flags |= (byte)(1 << start);
                    offset = 46;
                    break;
                case 7:
                    start = 6;
                    if (hasBaseline7Work) flags |= (byte)(1 << start);
                    start++;
                    if (hasBaseline7Cost) flags |= (byte)(1 << start);
                    offset = 46;
                    break;
                case 8:
                    start = 2;
                    if (hasBaseline8Work) flags |= (byte)(1 << start);
                    start++;
                    if (hasBaseline8Cost) flags |= (byte)(1 << start);
                    offset = 47;
                    break;
                case 9:
                    start = 6;
                    if (hasBaseline9Work) flags |= (byte)(1 << start);
                    start++;
                    if (hasBaseline9Cost) flags |= (byte)(1 << start);
                    offset = 47;
                    break;
                case 10:
                    start = 2;
                    if (hasBaseline10Work) flags |= (byte)(1 << start);
                    start++;
                    if (hasBaseline10Cost) flags |= (byte)(1 << start);
                    offset = 48;
                    break;

            }
            // All bits for the baseline go out in a single call. If neither work nor cost is set,
            // the mask is 0.
            MPPUtility.setFlag(newData, offset, flags);
        }
    

        /// <summary>
        /// Maps a baseline number to its any-value field. Numbers outside 1–10 return false.
        /// </summary>
        internal bool HasBaselineValues(int index)
        {
            switch (index)
            {
                case 1:
                    return hasBaseline1Any;
                case 2:
                    return hasBaseline2Any;
                case 3:
                    return hasBaseline3Any;
                case 4:
                    return hasBaseline4Any;
                case 5:
                    return hasBaseline5Any;
                case 6:
                    return hasBaseline6Any;
                case 7:
                    return hasBaseline7Any;
                case 8:
                    return hasBaseline8Any;
                case 9:
                    return hasBaseline9Any;
                case 10:
                    return hasBaseline10Any;
            }
            return false;
        }


        /// <summary>
        /// Builds Var2Data from an empty array by appending one length-prefixed record per
        /// non-empty field in varFields order. The existing entry is passed back as the meta
        /// argument.
        /// </summary>
        internal void AddResourceVar2Data()
        {
            byte[] oldMeta, newData;
            string parent = "TBkndRsc";
            string name = "Var2Data";
            oldMeta = ParentFile.GetDocumentEntry(1, parent, name);

            // start with a blank byte array
            newData = new byte[0];            
            // Iterating the sorted varFields keeps the records in the same order as the entries
            // that AddResourceVarMeta wrote.
            foreach (int i in varFields)
                SetVarField(i, ref newData);            
            
            ParentFile.SetDocumentEntry(1, parent, name, oldMeta, newData);
        }
       
        /// <summary>
        /// Appends one 12-byte index entry per non-empty variable field to the existing VarMeta
        /// bytes. Each entry's offset is taken from the running total at offset 20, so SetData must
        /// call this before AddResourceVar2Data for the same field values.
        /// </summary>
        internal void AddResourceVarMeta()
        {
            string parent = "TBkndRsc";
            string name = "VarMeta";
            byte[] oldMeta = ParentFile.GetDocumentEntry(1, parent, name);

            // The array is replaced by a longer copy on each appended entry, which is why it is
            // passed by ref.
            foreach (int i in varFields)
                SetVarMetaField(i, ref oldMeta);            

            // Only the updated meta bytes are written; this call has no separate data argument.
            ParentFile.SetDocumentEntry(1, parent, name, oldMeta);
        }


        /// <summary>
        /// Writes one fixed-size value into the FixedData record at its set offset. Field IDs not
        /// listed are ignored.
        /// </summary>
        internal void SetFixedField(int fieldId, byte[] data)
        {
            switch (fieldId)
            {
                case 27: // unique ID
                    MPPUtility.setInt(data, 4, m_UniqueID);
                    break;
                case 0: // ID
                    MPPUtility.setInt(data, 0, m_ID);
                    break;
                case 300: // resource type
                    // The standard rate's time unit (hours for a work resource until the rate
                    // gives its own) or 8, no time unit, for the other types; a cost resource is told
                    // apart by its Fixed2Meta flag.
                    MPPUtility.setShort(data, 8, (short)(IsWork() ? 2 : 8));
                    break;
                case 13: // work
                    MPPUtility.setWork(data, 52, m_Work);
                    break;
                case 14: // actual work
                    // Cost resources skip actual work and cost, so the template's bytes at offsets
                    // 60 and 140 stay as they are.
                    if (IsCost())
                    {
                        return;
                    }
                    MPPUtility.setWork(data, 60, m_ActualWork);
                    break;
                case 22: // remaining work
                    MPPUtility.setWork(data, 92, m_RemainingWork);
                    break;
                case 26: // peak
                    MPPUtility.setUnits(data, 124, Peak);
                    break;
                case 6: // standard rate
                    MPPUtility.setRate(data, 28, m_StandardRate);
                    // A work resource whose rate has a time unit other than 8 overwrites the type
                    // short at offset 8 with that unit. This relies on case 300 having run first.
                    if (IsWork() && m_StandardRate.GetUnits() != 8)
                        MPPUtility.setShort(data, 8, m_StandardRate.GetUnits());
                    break;
                case 18: // cost per use
                    MPPUtility.setCost(data, 84, m_CostPerUse);
                    break;
                case 12: // cost
                    if (IsCost())
                    {
                        return;
                    }
                    MPPUtility.setCost(data, 140, m_Cost);
                    break;
                case 11: // actual cost
                    MPPUtility.setCost(data, 132, m_ActualCost);
                    break;
                case 21: // remaining cost
                    MPPUtility.setCost(data, 156, m_RemainingCost);
                    break;
                case 4: // max units
                    MPPUtility.setUnits(data, 44, m_MaxUnits);
                    break;
            }
        }

        /// <summary>
        /// Resolves the resource's value for a field ID through MPPFields and converts it to bytes
        /// with ParentFile.getData. An empty array means there is nothing to write.
        /// </summary>
        internal byte[] getData(int fieldId)
        {
            return ParentFile.getData(MPPFields.GetResourcePropertyValue(fieldId, this), false);
        }

        internal void SetVarField(int fieldId, ref byte[] data)
        {
            byte[] valueBytes;
            valueBytes = getData(fieldId);

            // Empty values are skipped here and in SetVarMetaField, which keeps payload records
            // and meta entries in step.
            if (valueBytes.Length == 0)
                return;

            addKey(ref data, valueBytes);
        }

        // modifies the oldVarMeta byte array.
        internal void SetVarMetaField(int fieldId, ref byte[] oldData)
        {
            // Each meta entry is 12 bytes: unique ID at 0, payload offset at 4, field ID at 8 and
            // the short 0xC40 at 10.
            byte[] valueBytes = getData(fieldId);

            if (valueBytes.Length == 0)
                return;
            byte[] newMeta = new byte[12];

            // The running payload offset at byte 20 is read before it is advanced, so this entry
            // points at the start of its own record.
            Int32 lastOffset = MPPUtility.getInt(oldData, 20);

            MPPUtility.setInt(newMeta, 0, m_UniqueID);
            MPPUtility.setInt(newMeta, 4, lastOffset);
            MPPUtility.setShort(newMeta, 10, 0xC40);
            MPPUtility.IntAdd(oldData, 8, 1);
            // The count at offset 8 grows by one. The offset at 20 grows by the value length plus
            // 4, the same size addKey writes: a 10-byte value moves it by 14.
            MPPUtility.IntAdd(oldData, 20, (valueBytes.Length + 4));
            MPPUtility.setShort(newMeta, 8, (short)fieldId);
            // The entry goes at the end of the existing bytes, and the caller's reference is
            // swapped to the enlarged copy.
            byte[] newData = new byte[oldData.Length + newMeta.Length];
            Buffer.BlockCopy(oldData, 0, newData, 0, oldData.Length);
            Buffer.BlockCopy(newMeta, 0, newData, oldData.Length, newMeta.Length);
            
            oldData = newData;
        }

        /// <summary>
        /// Appends the value as a record of a 4-byte length followed by the bytes, replaces data
        /// with the longer array, and returns the number of bytes added. A 10-byte value grows data
        /// by 14 and returns 14.
        /// </summary>
        internal int addKey(ref byte[] data, byte[] value)
        {
            int writeLength = value.Length + 4;
            byte[] newData = new byte[data.Length + writeLength];
            Buffer.BlockCopy(data, 0, newData, 0, data.Length);
            // The length prefix is written at the old end of the array, and the value starts four
            // bytes later.
            MPPUtility.setInt(newData, data.Length, value.Length);// set data
            Buffer.BlockCopy(value, 0, newData, data.Length + 4, value.Length);
            data = newData;
            return writeLength;
        }


}
}
