/*
 * Holds a task's enterprise custom-field values, external-link data and finish dates as typed
 * get/set properties over matching m_ fields: enterprise project flags, numbers, outline codes and
 * text, plus enterprise resource outline codes and multi-values. Each value goes from the caller
 * straight into its field and comes back unchanged. No validation, conversion, locking or change
 * notification happens on either side. FinishVariance is the one derived member: every read builds
 * a new MPPDurationVariance from the parent file reference and the current Finish and baseline
 * finish fields. No call order is required, but FinishVariance always reflects whatever those
 * fields hold at the moment it is read.
 */
using ValdeTra.Support.Collections;
using System;
using System.Threading.Tasks;

namespace ValdeTra.Mpp 
{
    public partial class Task : Support.Collections.ICloneable, IDisposable
    {
        /// <summary>
        /// Task is partial, so its fields, constructors, Clone and Dispose live in other parts of
        /// the class. Both System and ValdeTra.Support.Collections are imported, so an unqualified
        /// ICloneable would be ambiguous; the base list names Support.Collections.ICloneable, which
        /// resolves to ValdeTra.Support.Collections through the enclosing ValdeTra namespace.
        /// Inside ValdeTra.Mpp the name Task means this class rather than
        /// System.Threading.Tasks.Task, because types in the current namespace take precedence over
        /// using directives. Enterprise project flags 16 to 20 start here; like most members in
        /// this part, they only read and write their backing field.
        /// </summary>
        public MPPBool EnterpriseProjectFlag16
        {
            // Returns whatever MPPBool was last stored in m_EnterpriseProjectFlag16, or the
            // field's initial value if nothing was ever assigned; the getter substitutes no
            // default of its own.
            get
            {
                return this.m_EnterpriseProjectFlag16;
            }
            // Stores the argument without comparing it to the current value or checking it, so
            // assigning the same value twice is just an overwrite, and later reads see exactly
            // this argument.
            set
            {
                this.m_EnterpriseProjectFlag16 = value;
            }
        }

        /// <summary>
        /// Property and field numbers match one to one: Flag17 reads and writes
        /// m_EnterpriseProjectFlag17. When a block is copied to add a slot, rename both names, or
        /// two properties end up sharing one field and overwriting each other.
        /// </summary>
        public MPPBool EnterpriseProjectFlag17
        {
            get
            {
                // No derived state is kept, so this read costs only a field access and can be
                // repeated freely.
                return this.m_EnterpriseProjectFlag17;
            }
            set
            {
                this.m_EnterpriseProjectFlag17 = value;
            }
        }

        /// <summary>
        /// Flag18 is independent of its neighbours; setting it leaves Flag17 and Flag19 untouched,
        /// because each accessor touches only its own field.
        /// </summary>
        public MPPBool EnterpriseProjectFlag18
        {
            get
            {
                return this.m_EnterpriseProjectFlag18;
            }
            set
            {
                this.m_EnterpriseProjectFlag18 = value;
            }
        }

        /// <summary>
        /// Flag19 behaves exactly like the other flags: a plain stored MPPBool with no link to any
        /// other member of the class.
        /// </summary>
        public MPPBool EnterpriseProjectFlag19
        {
            get
            {
                return this.m_EnterpriseProjectFlag19;
            }
            set
            {
                this.m_EnterpriseProjectFlag19 = value;
            }
        }

        /// <summary>
        /// Last flag in this run. The flags defined here are numbered 16 through 20, five
        /// properties in all.
        /// </summary>
        public MPPBool EnterpriseProjectFlag20
        {
            get
            {
                return this.m_EnterpriseProjectFlag20;
            }
            set
            {
                // Overwrites unconditionally; there is no undo, and the previous flag value is
                // lost once this assignment runs.
                this.m_EnterpriseProjectFlag20 = value;
            }
        }

        /// <summary>
        /// Begins the numeric slots, EnterpriseProjectNumber1 through EnterpriseProjectNumber40,
        /// forty MPPNumber properties. The accessors do no rounding, scaling or range checking, so
        /// any value the MPPNumber type can hold is stored and returned as given.
        /// </summary>
        public MPPNumber EnterpriseProjectNumber1
        {
            get
            {
                // Returns the stored MPPNumber itself; the getter neither formats it nor converts
                // it to a primitive, so callers work with the MPPNumber type directly.
                return this.m_EnterpriseProjectNumber1;
            }
            set
            {
                // Accepts any MPPNumber, including values outside any range a reader might expect,
                // because no bounds are enforced here.
                this.m_EnterpriseProjectNumber1 = value;
            }
        }

        /// <summary>
        /// Same pattern as Number1: a stored value with its own m_EnterpriseProjectNumber2 field
        /// and no interaction with the other numeric slots.
        /// </summary>
        public MPPNumber EnterpriseProjectNumber2
        {
            get
            {
                return this.m_EnterpriseProjectNumber2;
            }
            set
            {
                this.m_EnterpriseProjectNumber2 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber3
        {
            get
            {
                return this.m_EnterpriseProjectNumber3;
            }
            set
            {
                this.m_EnterpriseProjectNumber3 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber4
        {
            get
            {
                return this.m_EnterpriseProjectNumber4;
            }
            set
            {
                this.m_EnterpriseProjectNumber4 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber5
        {
            get
            {
                return this.m_EnterpriseProjectNumber5;
            }
            set
            {
                this.m_EnterpriseProjectNumber5 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber6
        {
            get
            {
                return this.m_EnterpriseProjectNumber6;
            }
            set
            {
                this.m_EnterpriseProjectNumber6 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber7
        {
            get
            {
                return this.m_EnterpriseProjectNumber7;
            }
            set
            {
                this.m_EnterpriseProjectNumber7 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber8
        {
            get
            {
                return this.m_EnterpriseProjectNumber8;
            }
            set
            {
                this.m_EnterpriseProjectNumber8 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber9
        {
            get
            {
                return this.m_EnterpriseProjectNumber9;
            }
            set
            {
                this.m_EnterpriseProjectNumber9 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber10
        {
            get
            {
                return this.m_EnterpriseProjectNumber10;
            }
            set
            {
                this.m_EnterpriseProjectNumber10 = value;
            }
        }

        /// <summary>
        /// Number11 shows that slot numbering is continuous from 1 upward; code that picks a slot
        /// by index must map index 11 to this exact property name.
        /// </summary>
        public MPPNumber EnterpriseProjectNumber11
        {
            get
            {
                return this.m_EnterpriseProjectNumber11;
            }
            set
            {
                this.m_EnterpriseProjectNumber11 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber12
        {
            get
            {
                return this.m_EnterpriseProjectNumber12;
            }
            set
            {
                this.m_EnterpriseProjectNumber12 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber13
        {
            get
            {
                return this.m_EnterpriseProjectNumber13;
            }
            set
            {
                this.m_EnterpriseProjectNumber13 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber14
        {
            get
            {
                return this.m_EnterpriseProjectNumber14;
            }
            set
            {
                this.m_EnterpriseProjectNumber14 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber15
        {
            get
            {
                return this.m_EnterpriseProjectNumber15;
            }
            set
            {
                this.m_EnterpriseProjectNumber15 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber16
        {
            get
            {
                return this.m_EnterpriseProjectNumber16;
            }
            set
            {
                this.m_EnterpriseProjectNumber16 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber17
        {
            get
            {
                return this.m_EnterpriseProjectNumber17;
            }
            set
            {
                this.m_EnterpriseProjectNumber17 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber18
        {
            get
            {
                return this.m_EnterpriseProjectNumber18;
            }
            set
            {
                this.m_EnterpriseProjectNumber18 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber19
        {
            get
            {
                return this.m_EnterpriseProjectNumber19;
            }
            set
            {
                this.m_EnterpriseProjectNumber19 = value;
            }
        }

        /// <summary>
        /// Number20 is the midpoint of the forty numeric slots and follows the same plain
        /// store-and-return rule.
        /// </summary>
        public MPPNumber EnterpriseProjectNumber20
        {
            get
            {
                // Reading never modifies the field, so reading Number20 before and after an
                // unrelated write elsewhere gives the same result.
                return this.m_EnterpriseProjectNumber20;
            }
            set
            {
                this.m_EnterpriseProjectNumber20 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber21
        {
            get
            {
                return this.m_EnterpriseProjectNumber21;
            }
            set
            {
                this.m_EnterpriseProjectNumber21 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber22
        {
            get
            {
                return this.m_EnterpriseProjectNumber22;
            }
            set
            {
                this.m_EnterpriseProjectNumber22 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber23
        {
            get
            {
                return this.m_EnterpriseProjectNumber23;
            }
            set
            {
                this.m_EnterpriseProjectNumber23 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber24
        {
            get
            {
                return this.m_EnterpriseProjectNumber24;
            }
            set
            {
                this.m_EnterpriseProjectNumber24 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber25
        {
            get
            {
                return this.m_EnterpriseProjectNumber25;
            }
            set
            {
                this.m_EnterpriseProjectNumber25 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber26
        {
            get
            {
                return this.m_EnterpriseProjectNumber26;
            }
            set
            {
                this.m_EnterpriseProjectNumber26 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber27
        {
            get
            {
                return this.m_EnterpriseProjectNumber27;
            }
            set
            {
                this.m_EnterpriseProjectNumber27 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber28
        {
            get
            {
                return this.m_EnterpriseProjectNumber28;
            }
            set
            {
                this.m_EnterpriseProjectNumber28 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber29
        {
            get
            {
                return this.m_EnterpriseProjectNumber29;
            }
            set
            {
                this.m_EnterpriseProjectNumber29 = value;
            }
        }

        /// <summary>
        /// Number30 follows the same rule. Writing here has no effect on the text or outline-code
        /// slots that share the number 30.
        /// </summary>
        public MPPNumber EnterpriseProjectNumber30
        {
            get
            {
                return this.m_EnterpriseProjectNumber30;
            }
            set
            {
                this.m_EnterpriseProjectNumber30 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber31
        {
            get
            {
                return this.m_EnterpriseProjectNumber31;
            }
            set
            {
                this.m_EnterpriseProjectNumber31 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber32
        {
            get
            {
                return this.m_EnterpriseProjectNumber32;
            }
            set
            {
                this.m_EnterpriseProjectNumber32 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber33
        {
            get
            {
                return this.m_EnterpriseProjectNumber33;
            }
            set
            {
                this.m_EnterpriseProjectNumber33 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber34
        {
            get
            {
                return this.m_EnterpriseProjectNumber34;
            }
            set
            {
                this.m_EnterpriseProjectNumber34 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber35
        {
            get
            {
                return this.m_EnterpriseProjectNumber35;
            }
            set
            {
                this.m_EnterpriseProjectNumber35 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber36
        {
            get
            {
                return this.m_EnterpriseProjectNumber36;
            }
            set
            {
                this.m_EnterpriseProjectNumber36 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber37
        {
            get
            {
                return this.m_EnterpriseProjectNumber37;
            }
            set
            {
                this.m_EnterpriseProjectNumber37 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber38
        {
            get
            {
                return this.m_EnterpriseProjectNumber38;
            }
            set
            {
                this.m_EnterpriseProjectNumber38 = value;
            }
        }

        public MPPNumber EnterpriseProjectNumber39
        {
            get
            {
                return this.m_EnterpriseProjectNumber39;
            }
            set
            {
                this.m_EnterpriseProjectNumber39 = value;
            }
        }

        /// <summary>
        /// Last numeric slot; EnterpriseProjectNumber40 is the highest number defined. There is no
        /// EnterpriseProjectNumber41 property.
        /// </summary>
        public MPPNumber EnterpriseProjectNumber40
        {
            get
            {
                return this.m_EnterpriseProjectNumber40;
            }
            set
            {
                // Like every setter in this class, this one raises no notification, so code that
                // caches a value elsewhere will not learn that it changed.
                this.m_EnterpriseProjectNumber40 = value;
            }
        }

        /// <summary>
        /// Begins the project outline-code strings, numbered 1 through 30. A null and an empty
        /// string are both stored as given and stay distinct; no trimming or case folding happens,
        /// so assigning "A.1 " keeps its trailing space.
        /// </summary>
        public String EnterpriseProjectOutlineCode1
        {
            get
            {
                // Returns the stored string reference. .NET strings are immutable, so a caller
                // cannot change the stored code through the returned value; only the setter can
                // replace it.
                return this.m_EnterpriseProjectOutlineCode1;
            }
            set
            {
                // Stores the reference directly. A later assignment to the caller's own variable
                // does not affect this field, because the field holds its own reference to the
                // string.
                this.m_EnterpriseProjectOutlineCode1 = value;
            }
        }

        /// <summary>
        /// Outline code 2 has its own field; the accessors do not compare it with outline code 1 or
        /// any other slot for consistency.
        /// </summary>
        public String EnterpriseProjectOutlineCode2
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode2;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode2 = value;
            }
        }

        public String EnterpriseProjectOutlineCode3
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode3;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode3 = value;
            }
        }

        public String EnterpriseProjectOutlineCode4
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode4;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode4 = value;
            }
        }

        public String EnterpriseProjectOutlineCode5
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode5;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode5 = value;
            }
        }

        public String EnterpriseProjectOutlineCode6
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode6;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode6 = value;
            }
        }

        public String EnterpriseProjectOutlineCode7
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode7;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode7 = value;
            }
        }

        public String EnterpriseProjectOutlineCode8
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode8;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode8 = value;
            }
        }

        public String EnterpriseProjectOutlineCode9
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode9;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode9 = value;
            }
        }

        /// <summary>
        /// Outline code 10 works like the others. Any hierarchy a code string may express is not
        /// parsed or checked here; the text is kept verbatim.
        /// </summary>
        public String EnterpriseProjectOutlineCode10
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode10;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode10 = value;
            }
        }

        public String EnterpriseProjectOutlineCode11
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode11;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode11 = value;
            }
        }

        public String EnterpriseProjectOutlineCode12
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode12;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode12 = value;
            }
        }

        public String EnterpriseProjectOutlineCode13
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode13;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode13 = value;
            }
        }

        public String EnterpriseProjectOutlineCode14
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode14;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode14 = value;
            }
        }

        public String EnterpriseProjectOutlineCode15
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode15;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode15 = value;
            }
        }

        public String EnterpriseProjectOutlineCode16
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode16;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode16 = value;
            }
        }

        public String EnterpriseProjectOutlineCode17
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode17;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode17 = value;
            }
        }

        public String EnterpriseProjectOutlineCode18
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode18;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode18 = value;
            }
        }

        public String EnterpriseProjectOutlineCode19
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode19;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode19 = value;
            }
        }

        /// <summary>
        /// Outline code 20 of 30, stored and returned unchanged, with no checks on format or
        /// length.
        /// </summary>
        public String EnterpriseProjectOutlineCode20
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode20;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode20 = value;
            }
        }

        public String EnterpriseProjectOutlineCode21
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode21;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode21 = value;
            }
        }

        public String EnterpriseProjectOutlineCode22
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode22;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode22 = value;
            }
        }

        public String EnterpriseProjectOutlineCode23
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode23;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode23 = value;
            }
        }

        public String EnterpriseProjectOutlineCode24
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode24;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode24 = value;
            }
        }

        public String EnterpriseProjectOutlineCode25
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode25;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode25 = value;
            }
        }

        public String EnterpriseProjectOutlineCode26
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode26;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode26 = value;
            }
        }

        public String EnterpriseProjectOutlineCode27
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode27;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode27 = value;
            }
        }

        public String EnterpriseProjectOutlineCode28
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode28;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode28 = value;
            }
        }

        public String EnterpriseProjectOutlineCode29
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode29;
            }
            set
            {
                this.m_EnterpriseProjectOutlineCode29 = value;
            }
        }

        /// <summary>
        /// Last project outline code; the run stops at 30, ten short of the forty number and text
        /// slots.
        /// </summary>
        public String EnterpriseProjectOutlineCode30
        {
            get
            {
                return this.m_EnterpriseProjectOutlineCode30;
            }
            set
            {
                // Overwrites the previous string; assigning null clears the slot, and later reads
                // then return null.
                this.m_EnterpriseProjectOutlineCode30 = value;
            }
        }

        /// <summary>
        /// Begins the forty project text slots, EnterpriseProjectText1 through
        /// EnterpriseProjectText40. No maximum length is enforced, so a string of 10,000 characters
        /// is stored whole; any length limit must be applied by the caller.
        /// </summary>
        public String EnterpriseProjectText1
        {
            get
            {
                // Returns exactly what was stored, so null comes back as null rather than as an
                // empty string.
                return this.m_EnterpriseProjectText1;
            }
            set
            {
                // Accepts any string, including null, empty or whitespace-only values, without
                // changing it.
                this.m_EnterpriseProjectText1 = value;
            }
        }

        public String EnterpriseProjectText2
        {
            get
            {
                return this.m_EnterpriseProjectText2;
            }
            set
            {
                this.m_EnterpriseProjectText2 = value;
            }
        }

        public String EnterpriseProjectText3
        {
            get
            {
                return this.m_EnterpriseProjectText3;
            }
            set
            {
                this.m_EnterpriseProjectText3 = value;
            }
        }

        public String EnterpriseProjectText4
        {
            get
            {
                return this.m_EnterpriseProjectText4;
            }
            set
            {
                this.m_EnterpriseProjectText4 = value;
            }
        }

        public String EnterpriseProjectText5
        {
            get
            {
                return this.m_EnterpriseProjectText5;
            }
            set
            {
                this.m_EnterpriseProjectText5 = value;
            }
        }

        public String EnterpriseProjectText6
        {
            get
            {
                return this.m_EnterpriseProjectText6;
            }
            set
            {
                this.m_EnterpriseProjectText6 = value;
            }
        }

        public String EnterpriseProjectText7
        {
            get
            {
                return this.m_EnterpriseProjectText7;
            }
            set
            {
                this.m_EnterpriseProjectText7 = value;
            }
        }

        public String EnterpriseProjectText8
        {
            get
            {
                return this.m_EnterpriseProjectText8;
            }
            set
            {
                this.m_EnterpriseProjectText8 = value;
            }
        }

        public String EnterpriseProjectText9
        {
            get
            {
                return this.m_EnterpriseProjectText9;
            }
            set
            {
                this.m_EnterpriseProjectText9 = value;
            }
        }

        public String EnterpriseProjectText10
        {
            get
            {
                return this.m_EnterpriseProjectText10;
            }
            set
            {
                this.m_EnterpriseProjectText10 = value;
            }
        }

        /// <summary>
        /// Text11 continues the numbering; property name and field name share the same number.
        /// </summary>
        public String EnterpriseProjectText11
        {
            get
            {
                return this.m_EnterpriseProjectText11;
            }
            set
            {
                this.m_EnterpriseProjectText11 = value;
            }
        }

        public String EnterpriseProjectText12
        {
            get
            {
                return this.m_EnterpriseProjectText12;
            }
            set
            {
                this.m_EnterpriseProjectText12 = value;
            }
        }

        public String EnterpriseProjectText13
        {
            get
            {
                return this.m_EnterpriseProjectText13;
            }
            set
            {
                this.m_EnterpriseProjectText13 = value;
            }
        }

        public String EnterpriseProjectText14
        {
            get
            {
                return this.m_EnterpriseProjectText14;
            }
            set
            {
                this.m_EnterpriseProjectText14 = value;
            }
        }

        public String EnterpriseProjectText15
        {
            get
            {
                return this.m_EnterpriseProjectText15;
            }
            set
            {
                this.m_EnterpriseProjectText15 = value;
            }
        }

        public String EnterpriseProjectText16
        {
            get
            {
                return this.m_EnterpriseProjectText16;
            }
            set
            {
                this.m_EnterpriseProjectText16 = value;
            }
        }

        public String EnterpriseProjectText17
        {
            get
            {
                return this.m_EnterpriseProjectText17;
            }
            set
            {
                this.m_EnterpriseProjectText17 = value;
            }
        }

        public String EnterpriseProjectText18
        {
            get
            {
                return this.m_EnterpriseProjectText18;
            }
            set
            {
                this.m_EnterpriseProjectText18 = value;
            }
        }

        public String EnterpriseProjectText19
        {
            get
            {
                return this.m_EnterpriseProjectText19;
            }
            set
            {
                this.m_EnterpriseProjectText19 = value;
            }
        }

        /// <summary>
        /// Text20 stays separate from Number20 and OutlineCode20; writing one never affects the
        /// others, despite the shared number.
        /// </summary>
        public String EnterpriseProjectText20
        {
            get
            {
                return this.m_EnterpriseProjectText20;
            }
            set
            {
                this.m_EnterpriseProjectText20 = value;
            }
        }

        public String EnterpriseProjectText21
        {
            get
            {
                return this.m_EnterpriseProjectText21;
            }
            set
            {
                this.m_EnterpriseProjectText21 = value;
            }
        }

        public String EnterpriseProjectText22
        {
            get
            {
                return this.m_EnterpriseProjectText22;
            }
            set
            {
                this.m_EnterpriseProjectText22 = value;
            }
        }

        public String EnterpriseProjectText23
        {
            get
            {
                return this.m_EnterpriseProjectText23;
            }
            set
            {
                this.m_EnterpriseProjectText23 = value;
            }
        }

        public String EnterpriseProjectText24
        {
            get
            {
                return this.m_EnterpriseProjectText24;
            }
            set
            {
                this.m_EnterpriseProjectText24 = value;
            }
        }

        public String EnterpriseProjectText25
        {
            get
            {
                return this.m_EnterpriseProjectText25;
            }
            set
            {
                this.m_EnterpriseProjectText25 = value;
            }
        }

        public String EnterpriseProjectText26
        {
            get
            {
                return this.m_EnterpriseProjectText26;
            }
            set
            {
                this.m_EnterpriseProjectText26 = value;
            }
        }

        public String EnterpriseProjectText27
        {
            get
            {
                return this.m_EnterpriseProjectText27;
            }
            set
            {
                this.m_EnterpriseProjectText27 = value;
            }
        }

        public String EnterpriseProjectText28
        {
            get
            {
                return this.m_EnterpriseProjectText28;
            }
            set
            {
                this.m_EnterpriseProjectText28 = value;
            }
        }

        public String EnterpriseProjectText29
        {
            get
            {
                return this.m_EnterpriseProjectText29;
            }
            set
            {
                this.m_EnterpriseProjectText29 = value;
            }
        }

        /// <summary>
        /// Text30 is the last number shared with the outline codes; Text31 to Text40 have no
        /// matching outline-code slot.
        /// </summary>
        public String EnterpriseProjectText30
        {
            get
            {
                return this.m_EnterpriseProjectText30;
            }
            set
            {
                this.m_EnterpriseProjectText30 = value;
            }
        }

        public String EnterpriseProjectText31
        {
            get
            {
                return this.m_EnterpriseProjectText31;
            }
            set
            {
                this.m_EnterpriseProjectText31 = value;
            }
        }

        public String EnterpriseProjectText32
        {
            get
            {
                return this.m_EnterpriseProjectText32;
            }
            set
            {
                this.m_EnterpriseProjectText32 = value;
            }
        }

        public String EnterpriseProjectText33
        {
            get
            {
                return this.m_EnterpriseProjectText33;
            }
            set
            {
                this.m_EnterpriseProjectText33 = value;
            }
        }

        public String EnterpriseProjectText34
        {
            get
            {
                return this.m_EnterpriseProjectText34;
            }
            set
            {
                this.m_EnterpriseProjectText34 = value;
            }
        }

        public String EnterpriseProjectText35
        {
            get
            {
                return this.m_EnterpriseProjectText35;
            }
            set
            {
                this.m_EnterpriseProjectText35 = value;
            }
        }

        public String EnterpriseProjectText36
        {
            get
            {
                return this.m_EnterpriseProjectText36;
            }
            set
            {
                this.m_EnterpriseProjectText36 = value;
            }
        }

        public String EnterpriseProjectText37
        {
            get
            {
                return this.m_EnterpriseProjectText37;
            }
            set
            {
                this.m_EnterpriseProjectText37 = value;
            }
        }

        public String EnterpriseProjectText38
        {
            get
            {
                return this.m_EnterpriseProjectText38;
            }
            set
            {
                this.m_EnterpriseProjectText38 = value;
            }
        }

        public String EnterpriseProjectText39
        {
            get
            {
                return this.m_EnterpriseProjectText39;
            }
            set
            {
                this.m_EnterpriseProjectText39 = value;
            }
        }

        /// <summary>
        /// Last text slot, Text40, matching the forty numeric slots in count.
        /// </summary>
        public String EnterpriseProjectText40
        {
            get
            {
                return this.m_EnterpriseProjectText40;
            }
            set
            {
                // Plain overwrite: no trimming or encoding, and no check against other text slots
                // for duplicates.
                this.m_EnterpriseProjectText40 = value;
            }
        }

        /// <summary>
        /// Begins the resource outline codes, numbered 1 through 29. They use their own
        /// m_EnterpriseResourceOutlineCode fields, so setting EnterpriseResourceOutlineCode1 leaves
        /// EnterpriseProjectOutlineCode1 unchanged, and the other way round.
        /// </summary>
        public String EnterpriseResourceOutlineCode1
        {
            get
            {
                // Returns the stored string unchanged; null and empty stay distinct, just as in
                // the project outline codes.
                return this.m_EnterpriseResourceOutlineCode1;
            }
            set
            {
                // Stores the argument as given, with no lookup to confirm that the code exists
                // anywhere else.
                this.m_EnterpriseResourceOutlineCode1 = value;
            }
        }

        public String EnterpriseResourceOutlineCode2
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode2;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode2 = value;
            }
        }

        public String EnterpriseResourceOutlineCode3
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode3;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode3 = value;
            }
        }

        public String EnterpriseResourceOutlineCode4
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode4;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode4 = value;
            }
        }

        public String EnterpriseResourceOutlineCode5
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode5;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode5 = value;
            }
        }

        public String EnterpriseResourceOutlineCode6
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode6;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode6 = value;
            }
        }

        public String EnterpriseResourceOutlineCode7
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode7;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode7 = value;
            }
        }

        public String EnterpriseResourceOutlineCode8
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode8;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode8 = value;
            }
        }

        public String EnterpriseResourceOutlineCode9
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode9;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode9 = value;
            }
        }

        /// <summary>
        /// Resource outline code 10 follows the same plain string rule as its neighbours.
        /// </summary>
        public String EnterpriseResourceOutlineCode10
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode10;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode10 = value;
            }
        }

        public String EnterpriseResourceOutlineCode11
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode11;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode11 = value;
            }
        }

        public String EnterpriseResourceOutlineCode12
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode12;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode12 = value;
            }
        }

        public String EnterpriseResourceOutlineCode13
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode13;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode13 = value;
            }
        }

        public String EnterpriseResourceOutlineCode14
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode14;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode14 = value;
            }
        }

        public String EnterpriseResourceOutlineCode15
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode15;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode15 = value;
            }
        }

        public String EnterpriseResourceOutlineCode16
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode16;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode16 = value;
            }
        }

        public String EnterpriseResourceOutlineCode17
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode17;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode17 = value;
            }
        }

        public String EnterpriseResourceOutlineCode18
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode18;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode18 = value;
            }
        }

        public String EnterpriseResourceOutlineCode19
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode19;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode19 = value;
            }
        }

        /// <summary>
        /// Resource outline code 20 of 29; each slot holds one string with no link to the
        /// multi-value members that follow.
        /// </summary>
        public String EnterpriseResourceOutlineCode20
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode20;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode20 = value;
            }
        }

        public String EnterpriseResourceOutlineCode21
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode21;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode21 = value;
            }
        }

        public String EnterpriseResourceOutlineCode22
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode22;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode22 = value;
            }
        }

        public String EnterpriseResourceOutlineCode23
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode23;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode23 = value;
            }
        }

        public String EnterpriseResourceOutlineCode24
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode24;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode24 = value;
            }
        }

        public String EnterpriseResourceOutlineCode25
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode25;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode25 = value;
            }
        }

        public String EnterpriseResourceOutlineCode26
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode26;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode26 = value;
            }
        }

        public String EnterpriseResourceOutlineCode27
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode27;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode27 = value;
            }
        }

        public String EnterpriseResourceOutlineCode28
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode28;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode28 = value;
            }
        }

        /// <summary>
        /// Last resource outline code; this run stops at 29, one short of the thirty project
        /// outline codes.
        /// </summary>
        public String EnterpriseResourceOutlineCode29
        {
            get
            {
                return this.m_EnterpriseResourceOutlineCode29;
            }
            set
            {
                this.m_EnterpriseResourceOutlineCode29 = value;
            }
        }

        /// <summary>
        /// Begins the resource multi-value slots 20 through 29, typed as object. Any value can be
        /// assigned, and value types are boxed on assignment. Readers must cast or pattern-match,
        /// and a wrong cast throws InvalidCastException.
        /// </summary>
        public object EnterpriseResourceMultiValue20
        {
            get
            {
                // Returns the stored reference itself. If the stored object is mutable, changes
                // made through the returned reference change what this task holds, because nothing
                // here makes a copy.
                return this.m_EnterpriseResourceMultiValue20;
            }
            set
            {
                // No type check is done. A string assigned here and a list assigned to
                // MultiValue21 are both accepted, so the caller decides what shape each slot
                // holds.
                this.m_EnterpriseResourceMultiValue20 = value;
            }
        }

        /// <summary>
        /// MultiValue21 has its own field and follows the same object semantics as MultiValue20.
        /// </summary>
        public object EnterpriseResourceMultiValue21
        {
            get
            {
                return this.m_EnterpriseResourceMultiValue21;
            }
            set
            {
                this.m_EnterpriseResourceMultiValue21 = value;
            }
        }

        public object EnterpriseResourceMultiValue22
        {
            get
            {
                return this.m_EnterpriseResourceMultiValue22;
            }
            set
            {
                this.m_EnterpriseResourceMultiValue22 = value;
            }
        }

        public object EnterpriseResourceMultiValue23
        {
            get
            {
                return this.m_EnterpriseResourceMultiValue23;
            }
            set
            {
                this.m_EnterpriseResourceMultiValue23 = value;
            }
        }
        /// <summary>
        /// MultiValue24 follows the same rules: any object or null, stored and returned as the same
        /// reference.
        /// </summary>
        public object EnterpriseResourceMultiValue24
        {
            get
            {
                return this.m_EnterpriseResourceMultiValue24;
            }
            set
            {
                this.m_EnterpriseResourceMultiValue24 = value;
            }
        }
        public object EnterpriseResourceMultiValue25
        {
            get
            {
                return this.m_EnterpriseResourceMultiValue25;
            }
            set
            {
                this.m_EnterpriseResourceMultiValue25 = value;
            }
        }

        public object EnterpriseResourceMultiValue26
        {
            get
            {
                return this.m_EnterpriseResourceMultiValue26;
            }
            set
            {
                this.m_EnterpriseResourceMultiValue26 = value;
            }
        }
        /// <summary>
        /// MultiValue27 follows the same rules. Reading a boxed value type back needs an unboxing
        /// cast to that exact type: a boxed int cast to long throws.
        /// </summary>
        public object EnterpriseResourceMultiValue27
        {
            get
            {
                return this.m_EnterpriseResourceMultiValue27;
            }
            set
            {
                this.m_EnterpriseResourceMultiValue27 = value;
            }
        }

        public object EnterpriseResourceMultiValue28
        {
            get
            {
                return this.m_EnterpriseResourceMultiValue28;
            }
            set
            {
                this.m_EnterpriseResourceMultiValue28 = value;
            }
        }

        /// <summary>
        /// Last multi-value slot, MultiValue29; ten object slots in all, numbered 20 to 29.
        /// </summary>
        public object EnterpriseResourceMultiValue29
        {
            get
            {
                return this.m_EnterpriseResourceMultiValue29;
            }
            set
            {
                this.m_EnterpriseResourceMultiValue29 = value;
            }
        }

        /// <summary>
        /// Stored flag with no coupling: changing it does not adjust Finish, FinishSlack or any
        /// duration member.
        /// </summary>
        public MPPBool Estimated
        {
            get
            {
                return this.m_Estimated;
            }
            set
            {
                this.m_Estimated = value;
            }
        }

        /// <summary>
        /// ExternalTask, ExternalPredecessor and ExternalSuccessor are three separate stored flags.
        /// Setting one updates neither the others nor ExternalProjectPath or the external ID
        /// fields, so the caller keeps them consistent.
        /// </summary>
        public MPPBool	ExternalTask
        {
            get
            {
                return this.m_ExternalTask;
            }
            set
            {
                this.m_ExternalTask = value;
            }
        }

        /// <summary>
        /// Set independently of ExternalTask; assigning it has no effect on ExternalTask or
        /// ExternalSuccessor.
        /// </summary>
        public MPPBool	ExternalPredecessor
        {
            get
            {
                return this.m_ExternalPredecessor;
            }
            set
            {
                this.m_ExternalPredecessor = value;
            }
        }

        /// <summary>
        /// Declared with System.String, the same type as the String used by the text and
        /// outline-code properties. Unlike most members here, the accessors use the field without
        /// the this prefix, which makes no difference.
        /// </summary>
        public System.String ExternalProjectPath
        {
            get
            {
                // A null path is returned as null; it is never replaced with an empty string.
                if (m_ExternalProjectPath == null)
                    return null;
                // String == compares content, so any empty string matches here, and the literal ""
                // is returned. That literal has equal content to the field, so the result does not
                // change.
                if (m_ExternalProjectPath == "")
                    return "";
                // Every branch yields a value equal to the stored field: null stays null, empty
                // stays empty, and "C:\plans\a.mpp" comes back as that same text. Callers must
                // handle both null and empty.
                return m_ExternalProjectPath;
            }
            set
            {
                // The path is stored as given: no check that the file exists, no separator
                // normalisation, and relative paths stay relative.
                m_ExternalProjectPath = value;
            }
        }

        /// <summary>
        /// ExternalSuccessor is independent of ExternalPredecessor; a task can have both, either or
        /// neither set.
        /// </summary>
        public MPPBool ExternalSuccessor
        {
            get
            {
                return this.m_ExternalSuccessor;
            }
            set
            {
                this.m_ExternalSuccessor = value;
            }
        }

        /// <summary>
        /// Plain int that accepts any value, including zero and negatives. Nothing here checks that
        /// a task with this ID exists in the external project.
        /// </summary>
        public int ExternalTask_ID
        {
            get
            {
                return this.m_ExternalTask_ID;
            }
            set
            {
                this.m_ExternalTask_ID = value;
            }
        }

        /// <summary>
        /// Kept apart from ExternalTask_ID. Setting one does not derive or update the other, so
        /// both must be assigned when they are known.
        /// </summary>
        public int ExternalTask_UID
        {
            get
            {
                return this.m_ExternalTask_UID;
            }
            set
            {
                this.m_ExternalTask_UID = value;
            }
        }

        /// <summary>
        /// A third independent int. It is not checked against ExternalProjectPath, so the ID and
        /// the path can refer to different projects unless the caller keeps them aligned.
        /// </summary>
        public int ExternalProject_ID
        {
            get
            {
                return this.m_ExternalProject_ID;
            }
            set
            {
                this.m_ExternalProject_ID = value;
            }
        }

        /// <summary>
        /// Finish is stored, not computed. It does feed FinishVariance, which reads m_Finish
        /// directly, so a new Finish shows up in the next variance read.
        /// </summary>
        public MPPDate Finish
        {
            get
            {
                return this.m_Finish;
            }
            set
            {
                // Assigning Finish does not recompute FinishSlack, the custom Finish1 to Finish4
                // dates, or any stored variance; only FinishVariance reflects it, and only when it
                // is next read.
                this.m_Finish = value;
            }
        }

        /// <summary>
        /// Stored duration that is not derived from Finish here; updating Finish leaves FinishSlack
        /// at its previous value until it is assigned separately.
        /// </summary>
        public MPPDuration FinishSlack
        {
            get
            {
                return this.m_FinishSlack;
            }
            set
            {
                this.m_FinishSlack = value;
            }
        }

        /// <summary>
        /// Read-only: there is no setter, so an assignment to FinishVariance does not compile. To
        /// change the result, change Finish or the baseline finish field.
        /// </summary>
        public MPPDurationVariance FinishVariance
        {
            get
            {
                // Each read constructs a new variance from m_parentfile, the current m_Finish and
                // m_BaselineFinish, passed in that order; nothing is cached. Reordering these
                // arguments would swap the current and baseline finish unless the constructor
                // changes too.
                return new MPPDurationVariance(this.m_parentfile, m_Finish, m_BaselineFinish);
            }
        }

        /// <summary>
        /// Finish1 is a custom date independent of Finish; it does not feed FinishVariance and is
        /// not linked to any baseline.
        /// </summary>
        public MPPDate Finish1
        {
            get
            {
                return this.m_Finish1;
            }
            set
            {
                this.m_Finish1 = value;
            }
        }

        /// <summary>
        /// Finish2 follows the same rule: a stored MPPDate with its own field, not checked against
        /// Finish.
        /// </summary>
        public MPPDate Finish2
        {
            get
            {
                return this.m_Finish2;
            }
            set
            {
                this.m_Finish2 = value;
            }
        }

        /// <summary>
        /// Finish3 is stored as given. No ordering is enforced against Finish1, Finish2 or Finish4.
        /// </summary>
        public MPPDate Finish3
        {
            get
            {
                return this.m_Finish3;
            }
            set
            {
                this.m_Finish3 = value;
            }
        }

        /// <summary>
        /// Last custom finish date shown, Finish4, stored and returned unchanged like the others.
        /// </summary>
        public MPPDate Finish4
        {
            get
            {
                return this.m_Finish4;
            }
            set
            {
                // Overwrites the previous date with no comparison or validation, so a date earlier
                // than the task's start is accepted here.
                this.m_Finish4 = value;
            }
        }
    }
}
