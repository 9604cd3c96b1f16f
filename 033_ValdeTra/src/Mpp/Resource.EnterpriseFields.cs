/*
 * Exposes a long run of resource attributes (costs, dates, durations, flags, numbers, outline
 * codes and text values) as read/write properties. Each property gets and sets exactly one
 * m_-prefixed field whose name matches its own, with no validation, conversion or side effect.
 * Because no property reads or writes another property's field, they can be set in any order, and
 * a read returns whatever was last assigned to that same property. The numbered families are
 * parallel slots: Date1 and EnterpriseDate1, for example, use different fields and never mirror
 * each other. The class names its clone interface in full because System and
 * ValdeTra.Support.Collections are both imported and each has an ICloneable, so the bare name
 * would be ambiguous.
 */
using System;


using ValdeTra.Mpp;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    public partial class Resource : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        /// <summary>
        /// The getter and setter touch only m_Cost10. Assigning it changes nothing else on the
        /// Resource: no other cost slot and no CV is recalculated.
        /// </summary>
        public MPPCost Cost10
        {
            get { return m_Cost10; }
            // The value is stored exactly as given, including the type's default. No range, sign
            // or currency check happens here, so a negative or zero cost is accepted like any
            // other.
            set { m_Cost10 = value; }
        }

        /// <summary>
        /// The setter overwrites any earlier creation date without comparing it to other dates, so
        /// Created can end up later than Date1 or any enterprise date if callers assign it that
        /// way.
        /// </summary>
        public MPPDate Created
        {
            get { return m_Created; }
            set { m_Created = value; }
        }

        /// <summary>
        /// CV is stored, not computed. The getter returns m_CV as last set rather than deriving it
        /// from Cost10 or the enterprise costs, so those values can disagree when a caller updates
        /// only one of them.
        /// </summary>
        public MPPCost CV
        {
            get { return m_CV; }
            set { m_CV = value; }
        }

        /// <summary>
        /// Date1 through Date10 are ten independent slots. Writing Date4, for instance, leaves
        /// Date3 and Date5 as they were, and no ordering between the dates is enforced.
        /// </summary>
        public MPPDate Date1
        {
            get { return m_Date1; }
            // There is no null or default check before storing, so an unset MPPDate can be written
            // back over a real one.
            set { m_Date1 = value; }
        }

        public MPPDate Date2
        {
            get { return m_Date2; }
            set { m_Date2 = value; }
        }

        public MPPDate Date3
        {
            get { return m_Date3; }
            set { m_Date3 = value; }
        }

        public MPPDate Date4
        {
            get { return m_Date4; }
            set { m_Date4 = value; }
        }

        public MPPDate Date5
        {
            get { return m_Date5; }
            set { m_Date5 = value; }
        }

        /// <summary>
        /// Date6 maps to m_Date6 and nothing else. The digit in the property name and the digit in
        /// the field name must stay equal, because no code here checks that pairing.
        /// </summary>
        public MPPDate Date6
        {
            get { return m_Date6; }
            set { m_Date6 = value; }
        }

        public MPPDate Date7
        {
            get { return m_Date7; }
            set { m_Date7 = value; }
        }

        public MPPDate Date8
        {
            get { return m_Date8; }
            set { m_Date8 = value; }
        }

        public MPPDate Date9
        {
            get { return m_Date9; }
            set { m_Date9 = value; }
        }

        /// <summary>
        /// Date10 shares its number with EnterpriseDate10 but not its storage. m_Date10 and
        /// m_EnterpriseDate10 are separate fields, so writing one leaves the other unchanged.
        /// </summary>
        public MPPDate Date10
        {
            get { return m_Date10; }
            set { m_Date10 = value; }
        }

        /// <summary>
        /// Duration1 to Duration10 hold MPPDuration values unchanged. No unit conversion or
        /// normalisation happens on set, so a value comes back in whatever form it was stored.
        /// </summary>
        public MPPDuration Duration1
        {
            get { return m_Duration1; }
            set { m_Duration1 = value; }
        }

        public MPPDuration Duration2
        {
            get { return m_Duration2; }
            set { m_Duration2 = value; }
        }

        public MPPDuration Duration3
        {
            get { return m_Duration3; }
            set { m_Duration3 = value; }
        }

        public MPPDuration Duration4
        {
            get { return m_Duration4; }
            set { m_Duration4 = value; }
        }

        /// <summary>
        /// Setting Duration5 has no effect on any date slot. No start or finish is moved when a
        /// duration changes.
        /// </summary>
        public MPPDuration Duration5
        {
            get { return m_Duration5; }
            set { m_Duration5 = value; }
        }

        public MPPDuration Duration6
        {
            get { return m_Duration6; }
            set { m_Duration6 = value; }
        }

        public MPPDuration Duration7
        {
            get { return m_Duration7; }
            set { m_Duration7 = value; }
        }

        public MPPDuration Duration8
        {
            get { return m_Duration8; }
            set { m_Duration8 = value; }
        }

        public MPPDuration Duration9
        {
            get { return m_Duration9; }
            set { m_Duration9 = value; }
        }

        /// <summary>
        /// Like the other numbered durations, Duration10 is unrelated to EnterpriseDuration10 at
        /// the storage level. Copying a value between the two series is left to callers.
        /// </summary>
        public MPPDuration Duration10
        {
            get { return m_Duration10; }
            set { m_Duration10 = value; }
        }

        /// <summary>
        /// A plain string with no format check. Null, an empty string or any text is accepted and
        /// returned as is, so code that sends mail to this address or compares it must handle those
        /// cases itself.
        /// </summary>
        public string EmailAddress
        {
            get { return m_EmailAddress; }
            // No trimming or case folding happens on assignment. " A@B " and "a@b" are kept as two
            // different values.
            set { m_EmailAddress = value; }
        }

        /// <summary>
        /// Only an MPPBool is stored here. Setting it does not attach, look up or change any
        /// calendar object.
        /// </summary>
        public MPPBool EnterpriseBaseCalendar
        {
            get { return m_EnterpriseBaseCalendar; }
            set { m_EnterpriseBaseCalendar = value; }
        }

        /// <summary>
        /// EnterpriseCost1 to EnterpriseCost10 each keep their own field. None of them is added
        /// into CV or Cost10 by this code, so totals over these slots have to be formed by whoever
        /// needs them.
        /// </summary>
        public MPPCost EnterpriseCost1
        {
            get { return m_EnterpriseCost1; }
            set { m_EnterpriseCost1 = value; }
        }

        public MPPCost EnterpriseCost2
        {
            get { return m_EnterpriseCost2; }
            set { m_EnterpriseCost2 = value; }
        }

        public MPPCost EnterpriseCost3
        {
            get { return m_EnterpriseCost3; }
            set { m_EnterpriseCost3 = value; }
        }

        public MPPCost EnterpriseCost4
        {
            get { return m_EnterpriseCost4; }
            set { m_EnterpriseCost4 = value; }
        }

        /// <summary>
        /// EnterpriseCost5 behaves like its siblings: the setter accepts the value unchecked, and
        /// the getter hands back the same value until the next assignment.
        /// </summary>
        public MPPCost EnterpriseCost5
        {
            get { return m_EnterpriseCost5; }
            set { m_EnterpriseCost5 = value; }
        }

        public MPPCost EnterpriseCost6
        {
            get { return m_EnterpriseCost6; }
            set { m_EnterpriseCost6 = value; }
        }

        public MPPCost EnterpriseCost7
        {
            get { return m_EnterpriseCost7; }
            set { m_EnterpriseCost7 = value; }
        }

        public MPPCost EnterpriseCost8
        {
            get { return m_EnterpriseCost8; }
            set { m_EnterpriseCost8 = value; }
        }

        public MPPCost EnterpriseCost9
        {
            get { return m_EnterpriseCost9; }
            set { m_EnterpriseCost9 = value; }
        }

        /// <summary>
        /// EnterpriseCost10 ends the enterprise cost run. Its number lines up with Cost10 only by
        /// name; the two fields are distinct.
        /// </summary>
        public MPPCost EnterpriseCost10
        {
            get { return m_EnterpriseCost10; }
            set { m_EnterpriseCost10 = value; }
        }

        /// <summary>
        /// The enterprise date series runs from EnterpriseDate1 to EnterpriseDate30, three times
        /// the length of the plain Date series. Each slot N is backed by its own m_EnterpriseDateN
        /// field.
        /// </summary>
        public MPPDate EnterpriseDate1
        {
            get { return m_EnterpriseDate1; }
            set { m_EnterpriseDate1 = value; }
        }

        public MPPDate EnterpriseDate2
        {
            get { return m_EnterpriseDate2; }
            set { m_EnterpriseDate2 = value; }
        }

        public MPPDate EnterpriseDate3
        {
            get { return m_EnterpriseDate3; }
            set { m_EnterpriseDate3 = value; }
        }

        public MPPDate EnterpriseDate4
        {
            get { return m_EnterpriseDate4; }
            set { m_EnterpriseDate4 = value; }
        }

        public MPPDate EnterpriseDate5
        {
            get { return m_EnterpriseDate5; }
            set { m_EnterpriseDate5 = value; }
        }

        public MPPDate EnterpriseDate6
        {
            get { return m_EnterpriseDate6; }
            set { m_EnterpriseDate6 = value; }
        }

        public MPPDate EnterpriseDate7
        {
            get { return m_EnterpriseDate7; }
            set { m_EnterpriseDate7 = value; }
        }

        /// <summary>
        /// The index mapping is literal: EnterpriseDate8 reads and writes m_EnterpriseDate8. Adding
        /// or renaming a slot means keeping that digit identical on both sides.
        /// </summary>
        public MPPDate EnterpriseDate8
        {
            get { return m_EnterpriseDate8; }
            set { m_EnterpriseDate8 = value; }
        }

        public MPPDate EnterpriseDate9
        {
            get { return m_EnterpriseDate9; }
            set { m_EnterpriseDate9 = value; }
        }

        public MPPDate EnterpriseDate10
        {
            get { return m_EnterpriseDate10; }
            set { m_EnterpriseDate10 = value; }
        }

        public MPPDate EnterpriseDate11
        {
            get { return m_EnterpriseDate11; }
            set { m_EnterpriseDate11 = value; }
        }

        public MPPDate EnterpriseDate12
        {
            get { return m_EnterpriseDate12; }
            set { m_EnterpriseDate12 = value; }
        }

        public MPPDate EnterpriseDate13
        {
            get { return m_EnterpriseDate13; }
            set { m_EnterpriseDate13 = value; }
        }

        /// <summary>
        /// No slot depends on another, so assigning EnterpriseDate14 before or after
        /// EnterpriseDate13 gives the same end state.
        /// </summary>
        public MPPDate EnterpriseDate14
        {
            get { return m_EnterpriseDate14; }
            set { m_EnterpriseDate14 = value; }
        }

        public MPPDate EnterpriseDate15
        {
            get { return m_EnterpriseDate15; }
            set { m_EnterpriseDate15 = value; }
        }

        public MPPDate EnterpriseDate16
        {
            get { return m_EnterpriseDate16; }
            set { m_EnterpriseDate16 = value; }
        }

        public MPPDate EnterpriseDate17
        {
            get { return m_EnterpriseDate17; }
            set { m_EnterpriseDate17 = value; }
        }

        public MPPDate EnterpriseDate18
        {
            get { return m_EnterpriseDate18; }
            set { m_EnterpriseDate18 = value; }
        }

        public MPPDate EnterpriseDate19
        {
            get { return m_EnterpriseDate19; }
            set { m_EnterpriseDate19 = value; }
        }

        /// <summary>
        /// EnterpriseDate20 and Date2 look alike in listings but share nothing. Writing one leaves
        /// the other at its previous value.
        /// </summary>
        public MPPDate EnterpriseDate20
        {
            get { return m_EnterpriseDate20; }
            set { m_EnterpriseDate20 = value; }
        }

        public MPPDate EnterpriseDate21
        {
            get { return m_EnterpriseDate21; }
            set { m_EnterpriseDate21 = value; }
        }

        public MPPDate EnterpriseDate22
        {
            get { return m_EnterpriseDate22; }
            set { m_EnterpriseDate22 = value; }
        }

        public MPPDate EnterpriseDate23
        {
            get { return m_EnterpriseDate23; }
            set { m_EnterpriseDate23 = value; }
        }

        public MPPDate EnterpriseDate24
        {
            get { return m_EnterpriseDate24; }
            set { m_EnterpriseDate24 = value; }
        }

        /// <summary>
        /// Because the getter returns the field directly, reading EnterpriseDate25 twice with no
        /// write in between yields the same value both times.
        /// </summary>
        public MPPDate EnterpriseDate25
        {
            get { return m_EnterpriseDate25; }
            set { m_EnterpriseDate25 = value; }
        }

        public MPPDate EnterpriseDate26
        {
            get { return m_EnterpriseDate26; }
            set { m_EnterpriseDate26 = value; }
        }

        public MPPDate EnterpriseDate27
        {
            get { return m_EnterpriseDate27; }
            set { m_EnterpriseDate27 = value; }
        }

        public MPPDate EnterpriseDate28
        {
            get { return m_EnterpriseDate28; }
            set { m_EnterpriseDate28 = value; }
        }

        public MPPDate EnterpriseDate29
        {
            get { return m_EnterpriseDate29; }
            set { m_EnterpriseDate29 = value; }
        }

        /// <summary>
        /// EnterpriseDate30 closes the enterprise date range. Like the rest, it stores whatever
        /// MPPDate it receives, without bounds.
        /// </summary>
        public MPPDate EnterpriseDate30
        {
            get { return m_EnterpriseDate30; }
            set { m_EnterpriseDate30 = value; }
        }

        /// <summary>
        /// Ten enterprise duration slots follow, EnterpriseDuration1 through EnterpriseDuration10.
        /// Each passes one MPPDuration field straight through.
        /// </summary>
        public MPPDuration EnterpriseDuration1
        {
            get { return m_EnterpriseDuration1; }
            set { m_EnterpriseDuration1 = value; }
        }

        public MPPDuration EnterpriseDuration2
        {
            get { return m_EnterpriseDuration2; }
            set { m_EnterpriseDuration2 = value; }
        }

        public MPPDuration EnterpriseDuration3
        {
            get { return m_EnterpriseDuration3; }
            set { m_EnterpriseDuration3 = value; }
        }

        public MPPDuration EnterpriseDuration4
        {
            get { return m_EnterpriseDuration4; }
            set { m_EnterpriseDuration4 = value; }
        }

        public MPPDuration EnterpriseDuration5
        {
            get { return m_EnterpriseDuration5; }
            set { m_EnterpriseDuration5 = value; }
        }

        /// <summary>
        /// EnterpriseDuration6 is not tied to any enterprise date. Changing it moves no start or
        /// finish value.
        /// </summary>
        public MPPDuration EnterpriseDuration6
        {
            get { return m_EnterpriseDuration6; }
            set { m_EnterpriseDuration6 = value; }
        }

        public MPPDuration EnterpriseDuration7
        {
            get { return m_EnterpriseDuration7; }
            set { m_EnterpriseDuration7 = value; }
        }

        public MPPDuration EnterpriseDuration8
        {
            get { return m_EnterpriseDuration8; }
            set { m_EnterpriseDuration8 = value; }
        }

        public MPPDuration EnterpriseDuration9
        {
            get { return m_EnterpriseDuration9; }
            set { m_EnterpriseDuration9 = value; }
        }

        /// <summary>
        /// EnterpriseDuration10 completes the run. A caller looping over durations by number would
        /// visit EnterpriseDuration1 to EnterpriseDuration10, ten properties in all.
        /// </summary>
        public MPPDuration EnterpriseDuration10
        {
            get { return m_EnterpriseDuration10; }
            set { m_EnterpriseDuration10 = value; }
        }

        /// <summary>
        /// EnterpriseFlag1 to EnterpriseFlag20 are twenty independent MPPBool slots. There is no
        /// bitmask or shared field, so setting one flag cannot clear or flip another.
        /// </summary>
        public MPPBool EnterpriseFlag1
        {
            get { return m_EnterpriseFlag1; }
            // The flag is stored without coercion. Whatever MPPBool value arrives, including its
            // default, is what the getter later returns.
            set { m_EnterpriseFlag1 = value; }
        }

        public MPPBool EnterpriseFlag2
        {
            get { return m_EnterpriseFlag2; }
            set { m_EnterpriseFlag2 = value; }
        }

        public MPPBool EnterpriseFlag3
        {
            get { return m_EnterpriseFlag3; }
            set { m_EnterpriseFlag3 = value; }
        }

        public MPPBool EnterpriseFlag4
        {
            get { return m_EnterpriseFlag4; }
            set { m_EnterpriseFlag4 = value; }
        }

        public MPPBool EnterpriseFlag5
        {
            get { return m_EnterpriseFlag5; }
            set { m_EnterpriseFlag5 = value; }
        }

        public MPPBool EnterpriseFlag6
        {
            get { return m_EnterpriseFlag6; }
            set { m_EnterpriseFlag6 = value; }
        }

        public MPPBool EnterpriseFlag7
        {
            get { return m_EnterpriseFlag7; }
            set { m_EnterpriseFlag7 = value; }
        }

        public MPPBool EnterpriseFlag8
        {
            get { return m_EnterpriseFlag8; }
            set { m_EnterpriseFlag8 = value; }
        }

        public MPPBool EnterpriseFlag9
        {
            get { return m_EnterpriseFlag9; }
            set { m_EnterpriseFlag9 = value; }
        }

        public MPPBool EnterpriseFlag10
        {
            get { return m_EnterpriseFlag10; }
            set { m_EnterpriseFlag10 = value; }
        }

        public MPPBool EnterpriseFlag11
        {
            get { return m_EnterpriseFlag11; }
            set { m_EnterpriseFlag11 = value; }
        }

        public MPPBool EnterpriseFlag12
        {
            get { return m_EnterpriseFlag12; }
            set { m_EnterpriseFlag12 = value; }
        }

        public MPPBool EnterpriseFlag13
        {
            get { return m_EnterpriseFlag13; }
            set { m_EnterpriseFlag13 = value; }
        }

        /// <summary>
        /// EnterpriseFlag14 uses m_EnterpriseFlag14 only. Flags 1 and 4 are separate slots, so a
        /// mistyped index silently changes a different flag.
        /// </summary>
        public MPPBool EnterpriseFlag14
        {
            get { return m_EnterpriseFlag14; }
            set { m_EnterpriseFlag14 = value; }
        }

        public MPPBool EnterpriseFlag15
        {
            get { return m_EnterpriseFlag15; }
            set { m_EnterpriseFlag15 = value; }
        }

        public MPPBool EnterpriseFlag16
        {
            get { return m_EnterpriseFlag16; }
            set { m_EnterpriseFlag16 = value; }
        }

        public MPPBool EnterpriseFlag17
        {
            get { return m_EnterpriseFlag17; }
            set { m_EnterpriseFlag17 = value; }
        }

        public MPPBool EnterpriseFlag18
        {
            get { return m_EnterpriseFlag18; }
            set { m_EnterpriseFlag18 = value; }
        }

        public MPPBool EnterpriseFlag19
        {
            get { return m_EnterpriseFlag19; }
            set { m_EnterpriseFlag19 = value; }
        }

        /// <summary>
        /// EnterpriseFlag20 is the highest flag slot declared here, which makes twenty flags in
        /// total.
        /// </summary>
        public MPPBool EnterpriseFlag20
        {
            get { return m_EnterpriseFlag20; }
            set { m_EnterpriseFlag20 = value; }
        }

        /// <summary>
        /// The largest family here: forty MPPNumber slots, EnterpriseNumber1 to EnterpriseNumber40.
        /// Each is stored verbatim, with no rounding, scaling or range limit applied on set.
        /// </summary>
        public MPPNumber EnterpriseNumber1
        {
            get { return m_EnterpriseNumber1; }
            set { m_EnterpriseNumber1 = value; }
        }

        public MPPNumber EnterpriseNumber2
        {
            get { return m_EnterpriseNumber2; }
            set { m_EnterpriseNumber2 = value; }
        }

        public MPPNumber EnterpriseNumber3
        {
            get { return m_EnterpriseNumber3; }
            set { m_EnterpriseNumber3 = value; }
        }

        public MPPNumber EnterpriseNumber4
        {
            get { return m_EnterpriseNumber4; }
            set { m_EnterpriseNumber4 = value; }
        }

        public MPPNumber EnterpriseNumber5
        {
            get { return m_EnterpriseNumber5; }
            set { m_EnterpriseNumber5 = value; }
        }

        public MPPNumber EnterpriseNumber6
        {
            get { return m_EnterpriseNumber6; }
            set { m_EnterpriseNumber6 = value; }
        }

        public MPPNumber EnterpriseNumber7
        {
            get { return m_EnterpriseNumber7; }
            set { m_EnterpriseNumber7 = value; }
        }

        public MPPNumber EnterpriseNumber8
        {
            get { return m_EnterpriseNumber8; }
            set { m_EnterpriseNumber8 = value; }
        }

        public MPPNumber EnterpriseNumber9
        {
            get { return m_EnterpriseNumber9; }
            set { m_EnterpriseNumber9 = value; }
        }

        public MPPNumber EnterpriseNumber10
        {
            get { return m_EnterpriseNumber10; }
            set { m_EnterpriseNumber10 = value; }
        }

        public MPPNumber EnterpriseNumber11
        {
            get { return m_EnterpriseNumber11; }
            set { m_EnterpriseNumber11 = value; }
        }

        /// <summary>
        /// Similar digits do not share storage. EnterpriseNumber12 and EnterpriseNumber21 use
        /// m_EnterpriseNumber12 and m_EnterpriseNumber21 respectively, so a transposed index
        /// silently writes the other slot.
        /// </summary>
        public MPPNumber EnterpriseNumber12
        {
            get { return m_EnterpriseNumber12; }
            set { m_EnterpriseNumber12 = value; }
        }

        public MPPNumber EnterpriseNumber13
        {
            get { return m_EnterpriseNumber13; }
            set { m_EnterpriseNumber13 = value; }
        }

        public MPPNumber EnterpriseNumber14
        {
            get { return m_EnterpriseNumber14; }
            set { m_EnterpriseNumber14 = value; }
        }

        public MPPNumber EnterpriseNumber15
        {
            get { return m_EnterpriseNumber15; }
            set { m_EnterpriseNumber15 = value; }
        }

        public MPPNumber EnterpriseNumber16
        {
            get { return m_EnterpriseNumber16; }
            set { m_EnterpriseNumber16 = value; }
        }

        public MPPNumber EnterpriseNumber17
        {
            get { return m_EnterpriseNumber17; }
            set { m_EnterpriseNumber17 = value; }
        }

        public MPPNumber EnterpriseNumber18
        {
            get { return m_EnterpriseNumber18; }
            set { m_EnterpriseNumber18 = value; }
        }

        public MPPNumber EnterpriseNumber19
        {
            get { return m_EnterpriseNumber19; }
            set { m_EnterpriseNumber19 = value; }
        }

        public MPPNumber EnterpriseNumber20
        {
            get { return m_EnterpriseNumber20; }
            set { m_EnterpriseNumber20 = value; }
        }

        public MPPNumber EnterpriseNumber21
        {
            get { return m_EnterpriseNumber21; }
            set { m_EnterpriseNumber21 = value; }
        }

        public MPPNumber EnterpriseNumber22
        {
            get { return m_EnterpriseNumber22; }
            set { m_EnterpriseNumber22 = value; }
        }

        public MPPNumber EnterpriseNumber23
        {
            get { return m_EnterpriseNumber23; }
            set { m_EnterpriseNumber23 = value; }
        }

        /// <summary>
        /// A zero in EnterpriseNumber24 is stored and returned like any other number. Nothing here
        /// treats zero as "unset".
        /// </summary>
        public MPPNumber EnterpriseNumber24
        {
            get { return m_EnterpriseNumber24; }
            set { m_EnterpriseNumber24 = value; }
        }

        public MPPNumber EnterpriseNumber25
        {
            get { return m_EnterpriseNumber25; }
            set { m_EnterpriseNumber25 = value; }
        }

        public MPPNumber EnterpriseNumber26
        {
            get { return m_EnterpriseNumber26; }
            set { m_EnterpriseNumber26 = value; }
        }

        public MPPNumber EnterpriseNumber27
        {
            get { return m_EnterpriseNumber27; }
            set { m_EnterpriseNumber27 = value; }
        }

        public MPPNumber EnterpriseNumber28
        {
            get { return m_EnterpriseNumber28; }
            set { m_EnterpriseNumber28 = value; }
        }

        public MPPNumber EnterpriseNumber29
        {
            get { return m_EnterpriseNumber29; }
            set { m_EnterpriseNumber29 = value; }
        }

        public MPPNumber EnterpriseNumber30
        {
            get { return m_EnterpriseNumber30; }
            set { m_EnterpriseNumber30 = value; }
        }

        public MPPNumber EnterpriseNumber31
        {
            get { return m_EnterpriseNumber31; }
            set { m_EnterpriseNumber31 = value; }
        }

        public MPPNumber EnterpriseNumber32
        {
            get { return m_EnterpriseNumber32; }
            set { m_EnterpriseNumber32 = value; }
        }

        public MPPNumber EnterpriseNumber33
        {
            get { return m_EnterpriseNumber33; }
            set { m_EnterpriseNumber33 = value; }
        }

        public MPPNumber EnterpriseNumber34
        {
            get { return m_EnterpriseNumber34; }
            set { m_EnterpriseNumber34 = value; }
        }

        public MPPNumber EnterpriseNumber35
        {
            get { return m_EnterpriseNumber35; }
            set { m_EnterpriseNumber35 = value; }
        }

        public MPPNumber EnterpriseNumber36
        {
            get { return m_EnterpriseNumber36; }
            set { m_EnterpriseNumber36 = value; }
        }

        public MPPNumber EnterpriseNumber37
        {
            get { return m_EnterpriseNumber37; }
            set { m_EnterpriseNumber37 = value; }
        }

        public MPPNumber EnterpriseNumber38
        {
            get { return m_EnterpriseNumber38; }
            set { m_EnterpriseNumber38 = value; }
        }

        public MPPNumber EnterpriseNumber39
        {
            get { return m_EnterpriseNumber39; }
            set { m_EnterpriseNumber39 = value; }
        }

        /// <summary>
        /// EnterpriseNumber40 ends the number run. Counting from EnterpriseNumber1, that is forty
        /// getters and forty setters, none sharing a field.
        /// </summary>
        public MPPNumber EnterpriseNumber40
        {
            get { return m_EnterpriseNumber40; }
            set { m_EnterpriseNumber40 = value; }
        }

        /// <summary>
        /// This is stored as a flag only. Setting it to true does not make any setter in this class
        /// reject empty or default values, and none of them consults it.
        /// </summary>
        public MPPBool EnterpriseRequiredValues
        {
            get { return m_EnterpriseRequiredValues; }
            set { m_EnterpriseRequiredValues = value; }
        }

        /// <summary>
        /// Outline codes are held as raw strings, EnterpriseResourceOutlineCode1 through
        /// EnterpriseResourceOutlineCode29. Nothing here parses the text into levels or checks it
        /// against a mask, and null is stored like any other string.
        /// </summary>
        public string EnterpriseResourceOutlineCode1
        {
            get { return m_EnterpriseResourceOutlineCode1; }
            // A dotted value such as "1.2.3" is kept as one string. No part of it is split out
            // into another property.
            set { m_EnterpriseResourceOutlineCode1 = value; }
        }

        public string EnterpriseResourceOutlineCode2
        {
            get { return m_EnterpriseResourceOutlineCode2; }
            set { m_EnterpriseResourceOutlineCode2 = value; }
        }

        public string EnterpriseResourceOutlineCode3
        {
            get { return m_EnterpriseResourceOutlineCode3; }
            set { m_EnterpriseResourceOutlineCode3 = value; }
        }

        public string EnterpriseResourceOutlineCode4
        {
            get { return m_EnterpriseResourceOutlineCode4; }
            set { m_EnterpriseResourceOutlineCode4 = value; }
        }

        public string EnterpriseResourceOutlineCode5
        {
            get { return m_EnterpriseResourceOutlineCode5; }
            set { m_EnterpriseResourceOutlineCode5 = value; }
        }

        public string EnterpriseResourceOutlineCode6
        {
            get { return m_EnterpriseResourceOutlineCode6; }
            set { m_EnterpriseResourceOutlineCode6 = value; }
        }

        public string EnterpriseResourceOutlineCode7
        {
            get { return m_EnterpriseResourceOutlineCode7; }
            set { m_EnterpriseResourceOutlineCode7 = value; }
        }

        public string EnterpriseResourceOutlineCode8
        {
            get { return m_EnterpriseResourceOutlineCode8; }
            set { m_EnterpriseResourceOutlineCode8 = value; }
        }

        public string EnterpriseResourceOutlineCode9
        {
            get { return m_EnterpriseResourceOutlineCode9; }
            set { m_EnterpriseResourceOutlineCode9 = value; }
        }

        public string EnterpriseResourceOutlineCode10
        {
            get { return m_EnterpriseResourceOutlineCode10; }
            set { m_EnterpriseResourceOutlineCode10 = value; }
        }

        public string EnterpriseResourceOutlineCode11
        {
            get { return m_EnterpriseResourceOutlineCode11; }
            set { m_EnterpriseResourceOutlineCode11 = value; }
        }

        public string EnterpriseResourceOutlineCode12
        {
            get { return m_EnterpriseResourceOutlineCode12; }
            set { m_EnterpriseResourceOutlineCode12 = value; }
        }

        /// <summary>
        /// EnterpriseResourceOutlineCode13 is independent of the other codes. Clearing it to null
        /// or an empty string leaves every other outline code intact.
        /// </summary>
        public string EnterpriseResourceOutlineCode13
        {
            get { return m_EnterpriseResourceOutlineCode13; }
            set { m_EnterpriseResourceOutlineCode13 = value; }
        }

        public string EnterpriseResourceOutlineCode14
        {
            get { return m_EnterpriseResourceOutlineCode14; }
            set { m_EnterpriseResourceOutlineCode14 = value; }
        }

        public string EnterpriseResourceOutlineCode15
        {
            get { return m_EnterpriseResourceOutlineCode15; }
            set { m_EnterpriseResourceOutlineCode15 = value; }
        }

        public string EnterpriseResourceOutlineCode16
        {
            get { return m_EnterpriseResourceOutlineCode16; }
            set { m_EnterpriseResourceOutlineCode16 = value; }
        }

        public string EnterpriseResourceOutlineCode17
        {
            get { return m_EnterpriseResourceOutlineCode17; }
            set { m_EnterpriseResourceOutlineCode17 = value; }
        }

        public string EnterpriseResourceOutlineCode18
        {
            get { return m_EnterpriseResourceOutlineCode18; }
            set { m_EnterpriseResourceOutlineCode18 = value; }
        }

        public string EnterpriseResourceOutlineCode19
        {
            get { return m_EnterpriseResourceOutlineCode19; }
            set { m_EnterpriseResourceOutlineCode19 = value; }
        }

        public string EnterpriseResourceOutlineCode20
        {
            get { return m_EnterpriseResourceOutlineCode20; }
            set { m_EnterpriseResourceOutlineCode20 = value; }
        }

        public string EnterpriseResourceOutlineCode21
        {
            get { return m_EnterpriseResourceOutlineCode21; }
            set { m_EnterpriseResourceOutlineCode21 = value; }
        }

        public string EnterpriseResourceOutlineCode22
        {
            get { return m_EnterpriseResourceOutlineCode22; }
            set { m_EnterpriseResourceOutlineCode22 = value; }
        }

        public string EnterpriseResourceOutlineCode23
        {
            get { return m_EnterpriseResourceOutlineCode23; }
            set { m_EnterpriseResourceOutlineCode23 = value; }
        }

        public string EnterpriseResourceOutlineCode24
        {
            get { return m_EnterpriseResourceOutlineCode24; }
            set { m_EnterpriseResourceOutlineCode24 = value; }
        }

        public string EnterpriseResourceOutlineCode25
        {
            get { return m_EnterpriseResourceOutlineCode25; }
            set { m_EnterpriseResourceOutlineCode25 = value; }
        }

        public string EnterpriseResourceOutlineCode26
        {
            get { return m_EnterpriseResourceOutlineCode26; }
            set { m_EnterpriseResourceOutlineCode26 = value; }
        }

        public string EnterpriseResourceOutlineCode27
        {
            get { return m_EnterpriseResourceOutlineCode27; }
            set { m_EnterpriseResourceOutlineCode27 = value; }
        }

        public string EnterpriseResourceOutlineCode28
        {
            get { return m_EnterpriseResourceOutlineCode28; }
            set { m_EnterpriseResourceOutlineCode28 = value; }
        }

        /// <summary>
        /// EnterpriseResourceOutlineCode29 is the last outline-code slot declared here. Like the
        /// others, it has no length limit.
        /// </summary>
        public string EnterpriseResourceOutlineCode29
        {
            get { return m_EnterpriseResourceOutlineCode29; }
            set { m_EnterpriseResourceOutlineCode29 = value; }
        }

        /// <summary>
        /// The setter only records this MPPBool. It does not add the resource to or remove it from
        /// any team or collection.
        /// </summary>
        public MPPBool EnterpriseTeamMember
        {
            get { return m_EnterpriseTeamMember; }
            set { m_EnterpriseTeamMember = value; }
        }

        /// <summary>
        /// EnterpriseText1 to EnterpriseText25 are free text. There is no length limit or trimming,
        /// so leading and trailing spaces and empty strings survive a round trip unchanged.
        /// </summary>
        public string EnterpriseText1
        {
            get { return m_EnterpriseText1; }
            set { m_EnterpriseText1 = value; }
        }

        public string EnterpriseText2
        {
            get { return m_EnterpriseText2; }
            set { m_EnterpriseText2 = value; }
        }

        public string EnterpriseText3
        {
            get { return m_EnterpriseText3; }
            set { m_EnterpriseText3 = value; }
        }

        public string EnterpriseText4
        {
            get { return m_EnterpriseText4; }
            set { m_EnterpriseText4 = value; }
        }

        public string EnterpriseText5
        {
            get { return m_EnterpriseText5; }
            set { m_EnterpriseText5 = value; }
        }

        public string EnterpriseText6
        {
            get { return m_EnterpriseText6; }
            set { m_EnterpriseText6 = value; }
        }

        public string EnterpriseText7
        {
            get { return m_EnterpriseText7; }
            set { m_EnterpriseText7 = value; }
        }

        public string EnterpriseText8
        {
            get { return m_EnterpriseText8; }
            set { m_EnterpriseText8 = value; }
        }

        public string EnterpriseText9
        {
            get { return m_EnterpriseText9; }
            set { m_EnterpriseText9 = value; }
        }

        public string EnterpriseText10
        {
            get { return m_EnterpriseText10; }
            set { m_EnterpriseText10 = value; }
        }

        public string EnterpriseText11
        {
            get { return m_EnterpriseText11; }
            set { m_EnterpriseText11 = value; }
        }

        public string EnterpriseText12
        {
            get { return m_EnterpriseText12; }
            set { m_EnterpriseText12 = value; }
        }

        /// <summary>
        /// Null and the empty string stay distinct in EnterpriseText13. Code that tests for "no
        /// text" has to check both.
        /// </summary>
        public string EnterpriseText13
        {
            get { return m_EnterpriseText13; }
            set { m_EnterpriseText13 = value; }
        }

        public string EnterpriseText14
        {
            get { return m_EnterpriseText14; }
            set { m_EnterpriseText14 = value; }
        }

        public string EnterpriseText15
        {
            get { return m_EnterpriseText15; }
            set { m_EnterpriseText15 = value; }
        }

        public string EnterpriseText16
        {
            get { return m_EnterpriseText16; }
            set { m_EnterpriseText16 = value; }
        }

        public string EnterpriseText17
        {
            get { return m_EnterpriseText17; }
            set { m_EnterpriseText17 = value; }
        }

        public string EnterpriseText18
        {
            get { return m_EnterpriseText18; }
            set { m_EnterpriseText18 = value; }
        }

        public string EnterpriseText19
        {
            get { return m_EnterpriseText19; }
            set { m_EnterpriseText19 = value; }
        }

        public string EnterpriseText20
        {
            get { return m_EnterpriseText20; }
            set { m_EnterpriseText20 = value; }
        }

        public string EnterpriseText21
        {
            get { return m_EnterpriseText21; }
            set { m_EnterpriseText21 = value; }
        }

        public string EnterpriseText22
        {
            get { return m_EnterpriseText22; }
            set { m_EnterpriseText22 = value; }
        }

        public string EnterpriseText23
        {
            get { return m_EnterpriseText23; }
            set { m_EnterpriseText23 = value; }
        }

        public string EnterpriseText24
        {
            get { return m_EnterpriseText24; }
            set { m_EnterpriseText24 = value; }
        }

        /// <summary>
        /// EnterpriseText25 is the last property of the partial class in this file. Its getter and
        /// setter follow the same one-field pattern as every property above.
        /// </summary>
        public string EnterpriseText25
        {
            get { return m_EnterpriseText25; }
            set { m_EnterpriseText25 = value; }
        }
    }
}
