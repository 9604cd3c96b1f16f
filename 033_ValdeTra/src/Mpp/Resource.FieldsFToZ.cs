/*
 * Exposes a project resource's field data as read/write properties, most of which store and return
 * a backing field with no check or conversion: enterprise text and multi-value slots, numbered
 * date, flag, number, outline-code and text fields, costs, rates, work amounts and identifiers. A
 * few members compute their result instead. HasHypelink tests four hyperlink strings, WorkVariance
 * subtracts baseline work from work, IsGroup reads the sign of the unique ID, and NotesText
 * converts the notes through MPPFile.RtfToText on first read and caches the result. RollupLevel's
 * setter also reselects RollupAssignments, and CollapsedInResourceUsage's setter copies its value
 * to the parent file when the unique ID is 0. GetResourceFieldType asks MPPFields for a field's
 * current value and reports that value's runtime type.
 */
using ValdeTra.Support.Collections;
using System;

namespace ValdeTra.Mpp
{
	/**
	* Implementation for a presentation MPP resource.
	*/
	public partial class Resource : Support.Collections.ICloneable, IDisposable
	{
		/// <summary>
		/// EnterpriseText26 through EnterpriseText40 are independent string slots. Each setter
		/// stores the value as given, null and empty included, and the getter returns it unchanged.
		/// </summary>
		public string EnterpriseText26
		{
			get
			{
				return m_EnterpriseText26;
			}
			set
			{
				m_EnterpriseText26 = value;
			}
		}

		public string EnterpriseText27
		{
			get
			{
				return m_EnterpriseText27;
			}
			set
			{
				m_EnterpriseText27 = value;
			}
		}

		public string EnterpriseText28
		{
			get
			{
				return m_EnterpriseText28;
			}
			set
			{
				m_EnterpriseText28 = value;
			}
		}

		public string EnterpriseText29
		{
			get
			{
				return m_EnterpriseText29;
			}
			set
			{
				m_EnterpriseText29 = value;
			}
		}

		public string EnterpriseText30
		{
			get
			{
				return m_EnterpriseText30;
			}
			set
			{
				m_EnterpriseText30 = value;
			}
		}

		public string EnterpriseText31
		{
			get
			{
				return m_EnterpriseText31;
			}
			set
			{
				m_EnterpriseText31 = value;
			}
		}

		public string EnterpriseText32
		{
			get
			{
				return m_EnterpriseText32;
			}
			set
			{
				m_EnterpriseText32 = value;
			}
		}

		public string EnterpriseText33
		{
			get
			{
				return m_EnterpriseText33;
			}
			set
			{
				m_EnterpriseText33 = value;
			}
		}

		public string EnterpriseText34
		{
			get
			{
				return m_EnterpriseText34;
			}
			set
			{
				m_EnterpriseText34 = value;
			}
		}

		public string EnterpriseText35
		{
			get
			{
				return m_EnterpriseText35;
			}
			set
			{
				m_EnterpriseText35 = value;
			}
		}

		public string EnterpriseText36
		{
			get
			{
				return m_EnterpriseText36;
			}
			set
			{
				m_EnterpriseText36 = value;
			}
		}

		public string EnterpriseText37
		{
			get
			{
				return m_EnterpriseText37;
			}
			set
			{
				m_EnterpriseText37 = value;
			}
		}

		public string EnterpriseText38
		{
			get
			{
				return m_EnterpriseText38;
			}
			set
			{
				m_EnterpriseText38 = value;
			}
		}

		public string EnterpriseText39
		{
			get
			{
				return m_EnterpriseText39;
			}
			set
			{
				m_EnterpriseText39 = value;
			}
		}

		public string EnterpriseText40
		{
			get
			{
				return m_EnterpriseText40;
			}
			set
			{
				m_EnterpriseText40 = value;
			}
		}

		/// <summary>
		/// The multi-value slots are typed as object, so they accept a value of any type or null.
		/// GetResourceFieldType therefore reports whatever runtime type was last stored here, not
		/// one fixed type.
		/// </summary>
		public object EnterpriseResourceMultiValue20
		{
			get
			{
				return m_EnterpriseResourceMultiValue20;
			}
			set
			{
				m_EnterpriseResourceMultiValue20 = value;
			}
		}

		public object EnterpriseResourceMultiValue21
		{
			get
			{
				return m_EnterpriseResourceMultiValue21;
			}
			set
			{
				m_EnterpriseResourceMultiValue21 = value;
			}
		}

		public object EnterpriseResourceMultiValue22
		{
			get
			{
				return m_EnterpriseResourceMultiValue22;
			}
			set
			{
				m_EnterpriseResourceMultiValue22 = value;
			}
		}

		public object EnterpriseResourceMultiValue23
		{
			get
			{
				return m_EnterpriseResourceMultiValue23;
			}
			set
			{
				m_EnterpriseResourceMultiValue23 = value;
			}
		}

		public object EnterpriseResourceMultiValue24
		{
			get
			{
				return m_EnterpriseResourceMultiValue24;
			}
			set
			{
				m_EnterpriseResourceMultiValue24 = value;
			}
		}

		public object EnterpriseResourceMultiValue25
		{
			get
			{
				return m_EnterpriseResourceMultiValue25;
			}
			set
			{
				m_EnterpriseResourceMultiValue25 = value;
			}
		}

		public object EnterpriseResourceMultiValue26
		{
			get
			{
				return m_EnterpriseResourceMultiValue26;
			}
			set
			{
				m_EnterpriseResourceMultiValue26 = value;
			}
		}

		public object EnterpriseResourceMultiValue27
		{
			get
			{
				return m_EnterpriseResourceMultiValue27;
			}
			set
			{
				m_EnterpriseResourceMultiValue27 = value;
			}
		}

		public object EnterpriseResourceMultiValue28
		{
			get
			{
				return m_EnterpriseResourceMultiValue28;
			}
			set
			{
				m_EnterpriseResourceMultiValue28 = value;
			}
		}

		public object EnterpriseResourceMultiValue29
		{
			get
			{
				return m_EnterpriseResourceMultiValue29;
			}
			set
			{
				m_EnterpriseResourceMultiValue29 = value;
			}
		}

		/// <summary>
		/// Kept separately from ID and UniqueID. Nothing in these accessors keeps the three numbers
		/// in step, so each must be set on its own.
		/// </summary>
		public int EnterpriseUniqueID
		{
			get
			{
				return m_EnterpriseUniqueID;
			}
			set
			{
				m_EnterpriseUniqueID = value;
			}
		}

		/// <summary>
		/// Finish and the numbered Finish1 to Finish10 are eleven separate fields. Writing Finish
		/// does not touch any numbered slot, and writing a numbered slot does not touch Finish.
		/// </summary>
		public MPPDate Finish
		{
			get
			{
				return m_Finish;
			}
			set
			{
				m_Finish = value;
			}
		}

		public MPPDate Finish1
		{
			get
			{
				return m_Finish1;
			}
			set
			{
				m_Finish1 = value;
			}
		}

		public MPPDate Finish2
		{
			get
			{
				return m_Finish2;
			}
			set
			{
				m_Finish2 = value;
			}
		}

		public MPPDate Finish3
		{
			get
			{
				return m_Finish3;
			}
			set
			{
				m_Finish3 = value;
			}
		}

		public MPPDate Finish4
		{
			get
			{
				return m_Finish4;
			}
			set
			{
				m_Finish4 = value;
			}
		}

		public MPPDate Finish5
		{
			get
			{
				return m_Finish5;
			}
			set
			{
				m_Finish5 = value;
			}
		}

		public MPPDate Finish6
		{
			get
			{
				return m_Finish6;
			}
			set
			{
				m_Finish6 = value;
			}
		}

		public MPPDate Finish7
		{
			get
			{
				return m_Finish7;
			}
			set
			{
				m_Finish7 = value;
			}
		}

		public MPPDate Finish8
		{
			get
			{
				return m_Finish8;
			}
			set
			{
				m_Finish8 = value;
			}
		}

		public MPPDate Finish9
		{
			get
			{
				return m_Finish9;
			}
			set
			{
				m_Finish9 = value;
			}
		}

		public MPPDate Finish10
		{
			get
			{
				return m_Finish10;
			}
			set
			{
				m_Finish10 = value;
			}
		}

		/// <summary>
		/// Flag1 to Flag20 hold MPPBool values rather than bool, so they are passed through exactly
		/// as the caller supplies them.
		/// </summary>
		public MPPBool Flag1
		{
			get
			{
				return m_Flag1;
			}
			set
			{
				m_Flag1 = value;
			}
		}

		public MPPBool Flag2
		{
			get
			{
				return m_Flag2;
			}
			set
			{
				m_Flag2 = value;
			}
		}

		public MPPBool Flag3
		{
			get
			{
				return m_Flag3;
			}
			set
			{
				m_Flag3 = value;
			}
		}

		public MPPBool Flag4
		{
			get
			{
				return m_Flag4;
			}
			set
			{
				m_Flag4 = value;
			}
		}

		public MPPBool Flag5
		{
			get
			{
				return m_Flag5;
			}
			set
			{
				m_Flag5 = value;
			}
		}

		public MPPBool Flag6
		{
			get
			{
				return m_Flag6;
			}
			set
			{
				m_Flag6 = value;
			}
		}

		public MPPBool Flag7
		{
			get
			{
				return m_Flag7;
			}
			set
			{
				m_Flag7 = value;
			}
		}

		public MPPBool Flag8
		{
			get
			{
				return m_Flag8;
			}
			set
			{
				m_Flag8 = value;
			}
		}

		public MPPBool Flag9
		{
			get
			{
				return m_Flag9;
			}
			set
			{
				m_Flag9 = value;
			}
		}

		public MPPBool Flag10
		{
			get
			{
				return m_Flag10;
			}
			set
			{
				m_Flag10 = value;
			}
		}

		public MPPBool Flag11
		{
			get
			{
				return m_Flag11;
			}
			set
			{
				m_Flag11 = value;
			}
		}

		public MPPBool Flag12
		{
			get
			{
				return m_Flag12;
			}
			set
			{
				m_Flag12 = value;
			}
		}

		public MPPBool Flag13
		{
			get
			{
				return m_Flag13;
			}
			set
			{
				m_Flag13 = value;
			}
		}

		public MPPBool Flag14
		{
			get
			{
				return m_Flag14;
			}
			set
			{
				m_Flag14 = value;
			}
		}

		public MPPBool Flag15
		{
			get
			{
				return m_Flag15;
			}
			set
			{
				m_Flag15 = value;
			}
		}

		public MPPBool Flag16
		{
			get
			{
				return m_Flag16;
			}
			set
			{
				m_Flag16 = value;
			}
		}

		public MPPBool Flag17
		{
			get
			{
				return m_Flag17;
			}
			set
			{
				m_Flag17 = value;
			}
		}

		public MPPBool Flag18
		{
			get
			{
				return m_Flag18;
			}
			set
			{
				m_Flag18 = value;
			}
		}

		public MPPBool Flag19
		{
			get
			{
				return m_Flag19;
			}
			set
			{
				m_Flag19 = value;
			}
		}

		public MPPBool Flag20
		{
			get
			{
				return m_Flag20;
			}
			set
			{
				m_Flag20 = value;
			}
		}

		/// <summary>
		/// A stored MPPBool with no side effect. Setting it does not change Type or any other
		/// field.
		/// </summary>
		public MPPBool Generic
		{
			get
			{
				return m_Generic;
			}
			set
			{
				m_Generic = value;
			}
		}

		/// <summary>
		/// Group is a plain string. IsGroup does not read it; IsGroup depends only on the sign of
		/// UniqueID.
		/// </summary>
		public string Group
		{
			get
			{
				return m_Group;
			}
			set
			{
				m_Group = value;
			}
		}

		public MPPBool GroupBySummary
		{
			get
			{
				return m_GroupBySummary;
			}
			set
			{
				m_GroupBySummary = value;
			}
		}

		/// <summary>
		/// True when at least one of the four hyperlink strings (description, address, href,
		/// subaddress) is non-null. Only null counts as absent, so an empty string in any one of
		/// them is enough to make this true.
		/// </summary>
		public bool HasHypelink
		{
			get
			{
				// b stays true only while every field checked so far is null. For example, with
				// only HyperlinkSubAddress set, the first three steps leave b true, the step for
				// HyperlinkSubAddress makes it false, and the property returns true.
				bool b = m_Hyperlink == null;
				b = b && m_HyperlinkAddress == null;
				b = b && m_HyperlinkHref == null;
				b = b && m_HyperlinkSubAddress == null;
				// The negation turns "all four are null" into "has a hyperlink". When all four are
				// null the result is false.
				return !b;

			}
		}


		/// <summary>
		/// The description of the hyperlink.
		/// </summary>
		public string Hyperlink
		{
			get
			{
				return m_Hyperlink;
			}
			set
			{
				m_Hyperlink = value;
			}
		}

		/// <summary>
		/// The address of the hyperlink.
		/// </summary>
		public string HyperlinkAddress
		{
			get
			{
				return m_HyperlinkAddress;
			}
			set
			{
				m_HyperlinkAddress = value;
			}
		}

		/// <summary>
		/// The address of the hyperlink.
		/// </summary>
		public string HyperlinkHref
		{
			get
			{
				return m_HyperlinkHref;
			}
			set
			{
				m_HyperlinkHref = value;
			}
		}

		/// <summary>
		/// The subaddress of the hyperlink.
		/// </summary>
		public string HyperlinkSubAddress
		{
			get
			{
				return m_HyperlinkSubAddress;
			}
			set
			{
				m_HyperlinkSubAddress = value;
			}
		}

		/// <summary>
		/// A plain integer. Unlike UniqueID, its sign plays no part in IsGroup or in the collapse
		/// handling further down.
		/// </summary>
		public int ID
		{
			get
			{
				return m_ID;
			}
			set
			{
				m_ID = value;
			}
		}

		public MPPBool Inactive
		{
			get
			{
				return m_Inactive;
			}
			set
			{
				m_Inactive = value;
			}
		}

		public string Initials
		{
			get
			{
				return m_Initials;
			}
			set
			{
				m_Initials = value;
			}
		}

		/// <summary>
		/// Stored as an MPPDuration exactly as supplied. No unit conversion or range check happens
		/// here.
		/// </summary>
		public MPPDuration LevelingDelay
		{
			get
			{
				return m_LevelingDelay;
			}
			set
			{
				m_LevelingDelay = value;
			}
		}

		public MPPBool LinkedFields
		{
			get
			{
				return m_LinkedFields;
			}
			set
			{
				m_LinkedFields = value;
			}
		}

		public string MaterialLabel
		{
			get
			{
				return m_MaterialLabel;
			}
			set
			{
				m_MaterialLabel = value;
			}
		}

		/// <summary>
		/// MaxUnits, Peak and PercentWorkComplete are MPPPercent values, stored and returned
		/// without clamping to any range.
		/// </summary>
		public MPPPercent MaxUnits
		{
			get
			{
				return m_MaxUnits;
			}
			set
			{
				m_MaxUnits = value;
			}
		}

		/**
		* Get accessor for the resource name.
		*
		* @return string resource name
		*/
		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}

		/// <summary>
		/// Get accessor for the notes. It may or may not have RTF markup.
		/// Depends on the version of MS Project, we have found, for example,
		/// that MS Project 2003 stores the notes as plain text while MS Project 2000
		/// stores them with RTF (MOSTLY, but sometimes without - depends on how the user has
		/// edited the notes of the resource - porting the RTF to HTML (which Velvario
		/// does) for 2003 leads to some notes being erroneously processed.
		/// It's impossible to tell for sure whether the notes are RTF or not without
		/// parsing them and checking for malformed RTF.
		/// </summary>
		/// <returns>The notes field contents (may be RTF or HTML or plain text).</returns>
		public string Notes
		{
			get
			{
				// Returns the raw stored notes, whatever markup they carry. NotesText is the
				// property that produces a converted form.
				return m_Notes;
			}
			set
			{
				// Only m_Notes is replaced here. A NotesText value that was already computed or
				// assigned stays in m_notestext and is still returned after the notes change.
				m_Notes = value;
			}
		}

		/// <summary>
		/// Number1 to Number20 are independent MPPNumber slots with no arithmetic or validation in
		/// their accessors.
		/// </summary>
		public MPPNumber Number1
		{
			get
			{
				return m_Number1;
			}
			set
			{
				m_Number1 = value;
			}
		}

		public MPPNumber Number2
		{
			get
			{
				return m_Number2;
			}
			set
			{
				m_Number2 = value;
			}
		}

		public MPPNumber Number3
		{
			get
			{
				return m_Number3;
			}
			set
			{
				m_Number3 = value;
			}
		}

		public MPPNumber Number4
		{
			get
			{
				return m_Number4;
			}
			set
			{
				m_Number4 = value;
			}
		}

		public MPPNumber Number5
		{
			get
			{
				return m_Number5;
			}
			set
			{
				m_Number5 = value;
			}
		}

		public MPPNumber Number6
		{
			get
			{
				return m_Number6;
			}
			set
			{
				m_Number6 = value;
			}
		}

		public MPPNumber Number7
		{
			get
			{
				return m_Number7;
			}
			set
			{
				m_Number7 = value;
			}
		}

		public MPPNumber Number8
		{
			get
			{
				return m_Number8;
			}
			set
			{
				m_Number8 = value;
			}
		}

		public MPPNumber Number9
		{
			get
			{
				return m_Number9;
			}
			set
			{
				m_Number9 = value;
			}
		}

		public MPPNumber Number10
		{
			get
			{
				return m_Number10;
			}
			set
			{
				m_Number10 = value;
			}
		}

		public MPPNumber Number11
		{
			get
			{
				return m_Number11;
			}
			set
			{
				m_Number11 = value;
			}
		}

		public MPPNumber Number12
		{
			get
			{
				return m_Number12;
			}
			set
			{
				m_Number12 = value;
			}
		}

		public MPPNumber Number13
		{
			get
			{
				return m_Number13;
			}
			set
			{
				m_Number13 = value;
			}
		}

		public MPPNumber Number14
		{
			get
			{
				return m_Number14;
			}
			set
			{
				m_Number14 = value;
			}
		}

		public MPPNumber Number15
		{
			get
			{
				return m_Number15;
			}
			set
			{
				m_Number15 = value;
			}
		}

		public MPPNumber Number16
		{
			get
			{
				return m_Number16;
			}
			set
			{
				m_Number16 = value;
			}
		}

		public MPPNumber Number17
		{
			get
			{
				return m_Number17;
			}
			set
			{
				m_Number17 = value;
			}
		}

		public MPPNumber Number18
		{
			get
			{
				return m_Number18;
			}
			set
			{
				m_Number18 = value;
			}
		}

		public MPPNumber Number19
		{
			get
			{
				return m_Number19;
			}
			set
			{
				m_Number19 = value;
			}
		}

		public MPPNumber Number20
		{
			get
			{
				return m_Number20;
			}
			set
			{
				m_Number20 = value;
			}
		}

		public int Objects
		{
			get
			{
				return m_Objects;
			}
			set
			{
				m_Objects = value;
			}
		}

		/// <summary>
		/// OutlineCode1 to OutlineCode10 are kept as plain strings. No structure of the code is
		/// parsed or checked here.
		/// </summary>
		public string OutlineCode1
		{
			get
			{
				return m_OutlineCode1;
			}
			set
			{
				m_OutlineCode1 = value;
			}
		}

		public string OutlineCode2
		{
			get
			{
				return m_OutlineCode2;
			}
			set
			{
				m_OutlineCode2 = value;
			}
		}

		public string OutlineCode3
		{
			get
			{
				return m_OutlineCode3;
			}
			set
			{
				m_OutlineCode3 = value;
			}
		}

		public string OutlineCode4
		{
			get
			{
				return m_OutlineCode4;
			}
			set
			{
				m_OutlineCode4 = value;
			}
		}

		public string OutlineCode5
		{
			get
			{
				return m_OutlineCode5;
			}
			set
			{
				m_OutlineCode5 = value;
			}
		}

		public string OutlineCode6
		{
			get
			{
				return m_OutlineCode6;
			}
			set
			{
				m_OutlineCode6 = value;
			}
		}

		public string OutlineCode7
		{
			get
			{
				return m_OutlineCode7;
			}
			set
			{
				m_OutlineCode7 = value;
			}
		}

		public string OutlineCode8
		{
			get
			{
				return m_OutlineCode8;
			}
			set
			{
				m_OutlineCode8 = value;
			}
		}

		public string OutlineCode9
		{
			get
			{
				return m_OutlineCode9;
			}
			set
			{
				m_OutlineCode9 = value;
			}
		}

		public string OutlineCode10
		{
			get
			{
				return m_OutlineCode10;
			}
			set
			{
				m_OutlineCode10 = value;
			}
		}

		public MPPBool Overallocated
		{
			get
			{
				return m_Overallocated;
			}
			set
			{
				m_Overallocated = value;
			}
		}

		/// <summary>
		/// The overtime cost, rate and work values are stored separately. Setting one does not
		/// recompute the others, and OvertimeCost is not derived from OvertimeRate and
		/// OvertimeWork.
		/// </summary>
		public MPPCost OvertimeCost
		{
			get
			{
				return m_OvertimeCost;
			}
			set
			{
				m_OvertimeCost = value;
			}
		}

		public MPPRate OvertimeRate
		{
			get
			{
				return m_OvertimeRate;
			}
			set
			{
				m_OvertimeRate = value;
			}
		}

		public MPPWork OvertimeWork
		{
			get
			{
				return m_OvertimeWork;
			}
			set
			{
				m_OvertimeWork = value;
			}
		}

		public MPPPercent Peak
		{
			get
			{
				return m_Peak;
			}
			set
			{
				m_Peak = value;
			}
		}

		public MPPPercent PercentWorkComplete
		{
			get
			{
				return m_PercentWorkComplete;
			}
			set
			{
				m_PercentWorkComplete = value;
			}
		}

		public string Phonetics
		{
			get
			{
				return m_Phonetics;
			}
			set
			{
				m_Phonetics = value;
			}
		}

		public string Project
		{
			get
			{
				return m_Project;
			}
			set
			{
				m_Project = value;
			}
		}

		public string RBS
		{
			get
			{
				return m_RBS;
			}
			set
			{
				m_RBS = value;
			}
		}

		public MPPWork RegularWork
		{
			get
			{
				return m_RegularWork;
			}
			set
			{
				m_RegularWork = value;
			}
		}

		/// <summary>
		/// The remaining cost and work fields are stored as given, not derived from totals such as
		/// Work or RegularWork.
		/// </summary>
		public MPPCost RemainingCost
		{
			get
			{
				return m_RemainingCost;
			}
			set
			{
				m_RemainingCost = value;
			}
		}

		public MPPCost RemainingOvertimeCost
		{
			get
			{
				return m_RemainingOvertimeCost;
			}
			set
			{
				m_RemainingOvertimeCost = value;
			}
		}

		public MPPWork RemainingOvertimeWork
		{
			get
			{
				return m_RemainingOvertimeWork;
			}
			set
			{
				m_RemainingOvertimeWork = value;
			}
		}

		public MPPWork RemainingWork
		{
			get
			{
				return m_RemainingWork;
			}
			set
			{
				m_RemainingWork = value;
			}
		}

		public MPPBool ResponsePending
		{
			get
			{
				return m_ResponsePending;
			}
			set
			{
				m_ResponsePending = value;
			}
		}

		public MPPRate StandardRate
		{
			get
			{
				return m_StandardRate;
			}
			set
			{
				m_StandardRate = value;
			}
		}

		/// <summary>
		/// Start and Start1 to Start10 are eleven separate date fields, each mirroring the Finish
		/// fields in layout.
		/// </summary>
		public MPPDate Start
		{
			get
			{
				return m_Start;
			}
			set
			{
				m_Start = value;
			}
		}

		public MPPDate Start1
		{
			get
			{
				return m_Start1;
			}
			set
			{
				m_Start1 = value;
			}
		}

		public MPPDate Start2
		{
			get
			{
				return m_Start2;
			}
			set
			{
				m_Start2 = value;
			}
		}

		public MPPDate Start3
		{
			get
			{
				return m_Start3;
			}
			set
			{
				m_Start3 = value;
			}
		}

		public MPPDate Start4
		{
			get
			{
				return m_Start4;
			}
			set
			{
				m_Start4 = value;
			}
		}

		public MPPDate Start5
		{
			get
			{
				return m_Start5;
			}
			set
			{
				m_Start5 = value;
			}
		}

		public MPPDate Start6
		{
			get
			{
				return m_Start6;
			}
			set
			{
				m_Start6 = value;
			}
		}

		public MPPDate Start7
		{
			get
			{
				return m_Start7;
			}
			set
			{
				m_Start7 = value;
			}
		}

		public MPPDate Start8
		{
			get
			{
				return m_Start8;
			}
			set
			{
				m_Start8 = value;
			}
		}

		public MPPDate Start9
		{
			get
			{
				return m_Start9;
			}
			set
			{
				m_Start9 = value;
			}
		}

		public MPPDate Start10
		{
			get
			{
				return m_Start10;
			}
			set
			{
				m_Start10 = value;
			}
		}

		/// <summary>
		/// SV and VAC are stored MPPCost values. Unlike WorkVariance, they are not computed from
		/// other fields here.
		/// </summary>
		public MPPCost SV
		{
			get
			{
				return m_SV;
			}
			set
			{
				m_SV = value;
			}
		}

		public string TaskSummaryName
		{
			get
			{
				return m_TaskSummaryName;
			}
			set
			{
				m_TaskSummaryName = value;
			}
		}

		public MPPBool TeamStatusPending
		{
			get
			{
				return m_TeamStatusPending;
			}
			set
			{
				m_TeamStatusPending = value;
			}
		}

		/// <summary>
		/// Text1 to Text30 are independent string slots, kept apart from the EnterpriseText fields.
		/// </summary>
		public string Text1
		{
			get
			{
				return m_Text1;
			}
			set
			{
				m_Text1 = value;
			}
		}

		public string Text2
		{
			get
			{
				return m_Text2;
			}
			set
			{
				m_Text2 = value;
			}
		}

		public string Text3
		{
			get
			{
				return m_Text3;
			}
			set
			{
				m_Text3 = value;
			}
		}

		public string Text4
		{
			get
			{
				return m_Text4;
			}
			set
			{
				m_Text4 = value;
			}
		}

		public string Text5
		{
			get
			{
				return m_Text5;
			}
			set
			{
				m_Text5 = value;
			}
		}

		public string Text6
		{
			get
			{
				return m_Text6;
			}
			set
			{
				m_Text6 = value;
			}
		}

		public string Text7
		{
			get
			{
				return m_Text7;
			}
			set
			{
				m_Text7 = value;
			}
		}

		public string Text8
		{
			get
			{
				return m_Text8;
			}
			set
			{
				m_Text8 = value;
			}
		}

		public string Text9
		{
			get
			{
				return m_Text9;
			}
			set
			{
				m_Text9 = value;
			}
		}

		public string Text10
		{
			get
			{
				return m_Text10;
			}
			set
			{
				m_Text10 = value;
			}
		}

		public string Text11
		{
			get
			{
				return m_Text11;
			}
			set
			{
				m_Text11 = value;
			}
		}

		public string Text12
		{
			get
			{
				return m_Text12;
			}
			set
			{
				m_Text12 = value;
			}
		}

		public string Text13
		{
			get
			{
				return m_Text13;
			}
			set
			{
				m_Text13 = value;
			}
		}

		public string Text14
		{
			get
			{
				return m_Text14;
			}
			set
			{
				m_Text14 = value;
			}
		}

		public string Text15
		{
			get
			{
				return m_Text15;
			}
			set
			{
				m_Text15 = value;
			}
		}

		public string Text16
		{
			get
			{
				return m_Text16;
			}
			set
			{
				m_Text16 = value;
			}
		}

		public string Text17
		{
			get
			{
				return m_Text17;
			}
			set
			{
				m_Text17 = value;
			}
		}

		public string Text18
		{
			get
			{
				return m_Text18;
			}
			set
			{
				m_Text18 = value;
			}
		}

		public string Text19
		{
			get
			{
				return m_Text19;
			}
			set
			{
				m_Text19 = value;
			}
		}

		public string Text20
		{
			get
			{
				return m_Text20;
			}
			set
			{
				m_Text20 = value;
			}
		}

		public string Text21
		{
			get
			{
				return m_Text21;
			}
			set
			{
				m_Text21 = value;
			}
		}

		public string Text22
		{
			get
			{
				return m_Text22;
			}
			set
			{
				m_Text22 = value;
			}
		}

		public string Text23
		{
			get
			{
				return m_Text23;
			}
			set
			{
				m_Text23 = value;
			}
		}

		public string Text24
		{
			get
			{
				return m_Text24;
			}
			set
			{
				m_Text24 = value;
			}
		}

		public string Text25
		{
			get
			{
				return m_Text25;
			}
			set
			{
				m_Text25 = value;
			}
		}

		public string Text26
		{
			get
			{
				return m_Text26;
			}
			set
			{
				m_Text26 = value;
			}
		}

		public string Text27
		{
			get
			{
				return m_Text27;
			}
			set
			{
				m_Text27 = value;
			}
		}

		public string Text28
		{
			get
			{
				return m_Text28;
			}
			set
			{
				m_Text28 = value;
			}
		}

		public string Text29
		{
			get
			{
				return m_Text29;
			}
			set
			{
				m_Text29 = value;
			}
		}

		public string Text30
		{
			get
			{
				return m_Text30;
			}
			set
			{
				m_Text30 = value;
			}
		}

		/// <summary>
		/// The resource type is stored as given. No other property shown here changes when it is
		/// set.
		/// </summary>
		public MPPResourceType Type
		{
			get
			{
				return m_Type;
			}
			set
			{
				m_Type = value;
			}
		}

		/// <summary>
		/// UniqueID drives two other members. A negative value makes IsGroup true, and a value of 0
		/// makes the CollapsedInResourceUsage setter also update the parent file.
		/// </summary>
		public int UniqueID
		{
			get
			{
				return m_UniqueID;
			}
			set
			{
				m_UniqueID = value;
			}
		}

		public MPPBool UpdateNeeded
		{
			get
			{
				return m_UpdateNeeded;
			}
			set
			{
				m_UpdateNeeded = value;
			}
		}

		public MPPCost VAC
		{
			get
			{
				return m_VAC;
			}
			set
			{
				m_VAC = value;
			}
		}

		public string WindowsUserAccount
		{
			get
			{
				return m_WindowsUserAccount;
			}
			set
			{
				m_WindowsUserAccount = value;
			}
		}

		public MPPWork Work
		{
			get
			{
				return m_Work;
			}
			set
			{
				m_Work = value;
			}
		}

		/// <summary>
		/// A computed, read-only value with no backing field, so it always reflects the current
		/// Work and baseline work.
		/// </summary>
		public MPPWork WorkVariance
		{
			get
			{
				// Relies on the subtraction operator of MPPWork. For example, a work of 40 hours
				// against a baseline of 32 hours gives 8 hours, and a work below the baseline
				// gives a negative variance.
				return m_Work - m_BaselineWork;
			}
		}

		public MPPWorkgroup Workgroup
		{
			get
			{
				return m_Workgroup;
			}
			set
			{
				m_Workgroup = value;
			}
		}

		/// <summary>
		/// The setter changes two things: the stored level and the RollupAssignments chosen for
		/// that level.
		/// </summary>
		public int RollupLevel
		{
			get
			{
				return m_Rollup_Level;
			}
			set
			{
				// The field is assigned before the lookup, and the lookup reads that field. If the
				// lookup fails, the level has already changed while RollupAssignments has not.
				m_Rollup_Level = value;
				// The new level must be a value that RollupAssignmentsGroup can be indexed with,
				// because the result is taken directly from it.
				RollupAssignments = RollupAssignmentsGroup[m_Rollup_Level];
			}
		}

		/// <summary>
		/// Replaces the whole table reference. Callers that hold the previous table keep that
		/// previous instance.
		/// </summary>
		public Hashtable Styles
		{
			get
			{
				return m_styles;
			}
			set
			{
				m_styles = value;
			}
		}

		/// <summary>
		/// A plain flag. Nothing in these accessors sets it from other fields or checks it.
		/// </summary>
		public bool IsNull
		{
			get
			{
				return m_IsNull;
			}
			set
			{
				m_IsNull = value;
			}
		}

		/// <summary>
		/// A virtual property, so a subclass may replace the lazy conversion.
		/// </summary>
		public virtual string NotesText
		{

			get
			{
				// Converts only when no text is cached and notes exist. When m_Notes is null, the
				// getter returns null, or a value assigned earlier, without calling RtfToText.
				if (m_notestext == null && m_Notes != null)
					m_notestext = MPPFile.RtfToText(m_Notes);
				return m_notestext;
			}

			set
			{
				// Stores the value directly into the cache. Assigning null makes the next read
				// convert m_Notes again, if m_Notes is non-null.
				m_notestext = value;
			}
		}
		/// <summary>
		/// Get the resource calendar.
		/// </summary>
		public MPXCalendar ResourceCalendar
		{
			get
			{
				// Returns the stored calendar reference, which may be null if none was assigned.
				return m_ResourceCalendar;
			}
			set
			{
				m_ResourceCalendar = value;
			}
		}

		/// <summary>
		/// Get the list of assignments that this resource is made up of.
		/// </summary>
		/// <returns> Returns the list of assignments that this resource is made up of.
		/// </returns>
		public ArrayList ResourceAssignments
		{
			// Returns the resource's own list, not a copy, so adding or removing items through
			// this property changes the resource's assignments.
			get { return m_assignments; }
		}

		/// <summary>
		/// Get the parent file object, i.e. the MPP file instance that this instance of
		/// the resource came from.
		/// </summary>
		/// <returns>The MPP file instance that this instance of the
		/// resource came from.</returns>
		public MPPFile ParentFile
		{
			get
			{
				// May be null. CollapsedInResourceUsage checks for null before using it.
				return m_file;
			}
			set
			{
				m_file = value;
			}
		}


		public ArrayList Highlighted
		{
			// Read-only reference to the stored list. Callers change its contents through the
			// returned instance rather than by replacing it.
			get { return m_Highlighted; }
		}

		// Velvario: MPP file column support - store extra columns
		public Hashtable ParentItem
		{
			get
			{
				// No setter, so the table can only be filled through the returned reference.
				return m_ParentItem;
			}
		}

		/// <summary>
		/// Returns true if this resource is a group, i.e. its unique ID is a negative value.
		/// </summary>
		public bool IsGroup
		{
			// Example: a UniqueID of -3 gives true, while 0 and every positive value give false.
			get { return m_UniqueID < 0; }
		}

		/// <summary>
		/// A stored flag with no side effect. IsGroup does not consult it.
		/// </summary>
		public bool IsCreatedByAGroupStyle
		{
			get
			{
				return m_IsCreatedByAGroupStyle;
			}
			set
			{
				m_IsCreatedByAGroupStyle = value;
			}
		}

		public bool CollapsedInResourceUsage
		{
			// Returns only this resource's own value; it does not read back the parent file's
			// setting.
			get => m_CollapsedInResourceUsage;
			set
			{
				m_CollapsedInResourceUsage = value;
				// Only a resource whose UniqueID is 0 forwards the value to
				// ParentFile.UnassignedCollapsed, and only when a parent file is set. For any
				// other resource, the value stays local.
				if (this.UniqueID == 0)
					if (ParentFile != null)
						ParentFile.UnassignedCollapsed = value;
			}
		}
		/// <summary>
		/// Reports the runtime type of a field's current value, so the answer depends on what the
		/// field holds now rather than on the declared type of its property.
		/// </summary>
		public System.Type GetResourceFieldType(int fieldid)
		{
			// The fallback used when the field's value is null. For example, a Text field holding
			// null reports System.Object rather than System.String.
			System.Type i = typeof(System.Object);

			// Obtains the current value through MPPFields by field id, not by reading a backing
			// field directly.
			Object o = MPPFields.GetResourcePropertyValue(fieldid, this);

			if (o != null)
			{
				// GetType gives the exact runtime type. A value of a derived type therefore
				// reports that derived type, not the property's declared type.
				i = o.GetType();
			}
			return i;
		}
	}
}
