/*
 * Describes one user-definable task or resource field: its custom name, value kind, allowed lookup
 * values and graphical indicators. It can report whether the field is set and whether a value fits
 * its value list. The lookup methods treat LookupTable as key-to-value pairs, with
 * LookupDefaultValue naming a key. CreateCustomFields seeds an MPPFile with one default, unnamed
 * entry per field ID in the task and resource collections. ColumnTitle later finds these entries
 * by ID and uses their Name as the custom column name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
    public class CustomField
    {
        /// <summary>
        /// Only ValueList makes InRange check anything, and any value other than None makes IsSet
        /// true even without a name.
        /// </summary>
        public enum CustomAttributes
        {
            None,
            ValueList,
            Formula
        }

        /// <summary>
        /// The constructor picks Text as the default.
        /// </summary>
        public enum FieldType
        {
            Cost,
            Date,
            Duration,
            Finish,
            Flag,
            Number,
            Start,
            Text,
            OutlineCode
        }

        /// <summary>
        /// Data is the constructor default.
        /// </summary>
        internal enum Values
        {
            Data,
            GraphicalIndicators
        }
        internal enum Calculations
        {
            None,
            Rollup,
            UseFormula
        }

        /// <summary>
        /// The members carry explicit, unevenly spaced values, so they cannot be used as
        /// consecutive indexes. Rollup is not set in the constructor, so it starts at 0, which is
        /// Maximum.
        /// </summary>
        internal enum Rollups
        {
            Maximum = 0,
            Minimum = 16,
            Sum = 48,
            Average = 64,
            AverageFirstSublevel = 80
        }

        /// <summary>
        /// Null until assigned; a non-null value alone makes IsSet true.
        /// </summary>
        public GraphicalIndicators Indicators;
        /// <summary>
        /// True when Name is non-empty, Indicators is non-null, or CustomAttribute is not None. A
        /// fresh instance has Name "", no indicators and None, so it reports false until one of
        /// these changes.
        /// </summary>
        public bool IsSet { get {return !(string.IsNullOrEmpty(Name) && Indicators == null) || CustomAttribute != CustomAttributes.None ;}}
        /// <summary>
        /// Empty by default; ColumnTitle uses it as a custom name only when it is non-empty.
        /// </summary>
        public string Name;
        public CustomAttributes CustomAttribute;

        internal Calculations Calculation;

        internal Rollups Rollup;

        internal Values Value;
        public FieldType Type;
        /// <summary>
        /// Created empty by the constructor. Because it is a public field it can be replaced, even
        /// by null, which InRange allows but the other lookup methods cannot handle.
        /// </summary>
        public ValdeTra.Support.Collections.SortedList LookupTable;
        /// <summary>
        /// Holds a key of LookupTable, not a value; GetLookupDefaultValue resolves it.
        /// </summary>
        public string LookupDefaultValue;
        public string EnterpriseId;

        /// <summary>
        /// Name starts as an empty string rather than null, so ColumnTitle sees an existing but
        /// unnamed entry and leaves HasCustom false.
        /// </summary>
        public CustomField()
        {
            Name = "";
            CustomAttribute = CustomAttributes.None;
            Calculation = Calculations.None;
            Value = Values.Data;
            Type = FieldType.Text;
            LookupTable = new ValdeTra.Support.Collections.SortedList();
        }

        /// <summary>
        /// Without a value list, or with a null table, every value is accepted. Otherwise value's
        /// ToString text must equal the text of some stored lookup value. So the number 5 matches a
        /// stored "5", an empty table accepts nothing, and value must not be null.
        /// </summary>
        public bool InRange(object value)
        {
            bool result = true;
            if (CustomAttribute == CustomAttributes.ValueList && LookupTable != null)
            {
                string val = value.ToString();
                // Any stops at the first match. The comparison is case-sensitive string equality,
                // so "yes" does not match "Yes".
                result = LookupTable.Values.Cast<object>().Any(entry => entry.ToString() == val);
            }
            return result;
        }

        /// <summary>
        /// Resolves LookupDefaultValue as a key and returns the text of its value; a missing key
        /// gives an empty string.
        /// </summary>
        public string GetLookupDefaultValue()
        {
            string result = "";
            if (LookupTable.ContainsKey(LookupDefaultValue)) result = LookupTable[LookupDefaultValue].ToString();
            return result;
        }

        /// <summary>
        /// Reverse lookup: returns the key text of the entry whose value text equals value's text.
        /// The Cast assumes the table enumerates KeyValuePair&lt;object, object&gt; items, and
        /// LINQ's First throws InvalidOperationException when nothing matches.
        /// </summary>
        public string GetLookupKey(object value)
        {
            // With duplicate values, the key of the earliest entry in enumeration order is
            // returned.
            return LookupTable.Cast<KeyValuePair<object, object>>().Where(entry => entry.Value.ToString() == value.ToString()).First().Key.ToString();
        }

        /// <summary>
        /// Lists the text of every lookup value in table order; an empty table yields an empty
        /// list.
        /// </summary>
        public List<string> GetLookupValues()
        {
            return LookupTable.Values.Cast<object>().Select(entry => entry.ToString()).ToList();
        }

        /// <summary>
        /// Adds 130 default CustomField entries to Task_Custom_Fields and 130 to
        /// Resource_Custom_Fields, without clearing or checking either collection first. Both lists
        /// use the same run sizes in the same order: 10, 20, 10, 10, 5, 15, 3, 7, 10, 10, 10, 10, 3
        /// and 7 IDs.
        /// </summary>
        internal static void CreateCustomFields(MPPFile file)
        {
            // Task IDs 51, 54, 57, 60 and 63 step by three, followed by 66 through 70 in a row;
            // the IDs between 51 and 63 come in a later run.
            file.Task_Custom_Fields.Add(51, new CustomField());
            file.Task_Custom_Fields.Add(54, new CustomField());
            file.Task_Custom_Fields.Add(57, new CustomField());
            file.Task_Custom_Fields.Add(60, new CustomField());
            file.Task_Custom_Fields.Add(63, new CustomField());
            file.Task_Custom_Fields.Add(66, new CustomField());
            file.Task_Custom_Fields.Add(67, new CustomField());
            file.Task_Custom_Fields.Add(68, new CustomField());
            file.Task_Custom_Fields.Add(69, new CustomField());
            file.Task_Custom_Fields.Add(70, new CustomField());
            // Twenty consecutive task IDs, 317 through 336.
            file.Task_Custom_Fields.Add(317, new CustomField());
            file.Task_Custom_Fields.Add(318, new CustomField());
            file.Task_Custom_Fields.Add(319, new CustomField());
            file.Task_Custom_Fields.Add(320, new CustomField());
            file.Task_Custom_Fields.Add(321, new CustomField());
            file.Task_Custom_Fields.Add(322, new CustomField());
            file.Task_Custom_Fields.Add(323, new CustomField());
            file.Task_Custom_Fields.Add(324, new CustomField());
            file.Task_Custom_Fields.Add(325, new CustomField());
            file.Task_Custom_Fields.Add(326, new CustomField());
            file.Task_Custom_Fields.Add(327, new CustomField());
            file.Task_Custom_Fields.Add(328, new CustomField());
            file.Task_Custom_Fields.Add(329, new CustomField());
            file.Task_Custom_Fields.Add(330, new CustomField());
            file.Task_Custom_Fields.Add(331, new CustomField());
            file.Task_Custom_Fields.Add(332, new CustomField());
            file.Task_Custom_Fields.Add(333, new CustomField());
            file.Task_Custom_Fields.Add(334, new CustomField());
            file.Task_Custom_Fields.Add(335, new CustomField());
            file.Task_Custom_Fields.Add(336, new CustomField());
            // The ten task IDs skipped by the first run: the two after each of 51, 54, 57, 60 and
            // 63.
            file.Task_Custom_Fields.Add(52, new CustomField());
            file.Task_Custom_Fields.Add(53, new CustomField());
            file.Task_Custom_Fields.Add(55, new CustomField());
            file.Task_Custom_Fields.Add(56, new CustomField());
            file.Task_Custom_Fields.Add(58, new CustomField());
            file.Task_Custom_Fields.Add(59, new CustomField());
            file.Task_Custom_Fields.Add(61, new CustomField());
            file.Task_Custom_Fields.Add(62, new CustomField());
            file.Task_Custom_Fields.Add(64, new CustomField());
            file.Task_Custom_Fields.Add(65, new CustomField());
            // Ten consecutive task IDs, 282 through 291.
            file.Task_Custom_Fields.Add(282, new CustomField());
            file.Task_Custom_Fields.Add(283, new CustomField());
            file.Task_Custom_Fields.Add(284, new CustomField());
            file.Task_Custom_Fields.Add(285, new CustomField());
            file.Task_Custom_Fields.Add(286, new CustomField());
            file.Task_Custom_Fields.Add(287, new CustomField());
            file.Task_Custom_Fields.Add(288, new CustomField());
            file.Task_Custom_Fields.Add(289, new CustomField());
            file.Task_Custom_Fields.Add(290, new CustomField());
            file.Task_Custom_Fields.Add(291, new CustomField());
            // Five consecutive task IDs, 87 through 91, followed by fifteen from 302 to 316.
            file.Task_Custom_Fields.Add(87, new CustomField());
            file.Task_Custom_Fields.Add(88, new CustomField());
            file.Task_Custom_Fields.Add(89, new CustomField());
            file.Task_Custom_Fields.Add(90, new CustomField());
            file.Task_Custom_Fields.Add(91, new CustomField());
            file.Task_Custom_Fields.Add(302, new CustomField());
            file.Task_Custom_Fields.Add(303, new CustomField());
            file.Task_Custom_Fields.Add(304, new CustomField());
            file.Task_Custom_Fields.Add(305, new CustomField());
            file.Task_Custom_Fields.Add(306, new CustomField());
            file.Task_Custom_Fields.Add(307, new CustomField());
            file.Task_Custom_Fields.Add(308, new CustomField());
            file.Task_Custom_Fields.Add(309, new CustomField());
            file.Task_Custom_Fields.Add(310, new CustomField());
            file.Task_Custom_Fields.Add(311, new CustomField());
            file.Task_Custom_Fields.Add(312, new CustomField());
            file.Task_Custom_Fields.Add(313, new CustomField());
            file.Task_Custom_Fields.Add(314, new CustomField());
            file.Task_Custom_Fields.Add(315, new CustomField());
            file.Task_Custom_Fields.Add(316, new CustomField());
            // Three task IDs, 103 to 105, then seven from 275 to 281.
            file.Task_Custom_Fields.Add(103, new CustomField());
            file.Task_Custom_Fields.Add(104, new CustomField());
            file.Task_Custom_Fields.Add(105, new CustomField());
            file.Task_Custom_Fields.Add(275, new CustomField());
            file.Task_Custom_Fields.Add(276, new CustomField());
            file.Task_Custom_Fields.Add(277, new CustomField());
            file.Task_Custom_Fields.Add(278, new CustomField());
            file.Task_Custom_Fields.Add(279, new CustomField());
            file.Task_Custom_Fields.Add(280, new CustomField());
            file.Task_Custom_Fields.Add(281, new CustomField());
            // Ten consecutive task IDs, 265 through 274.
            file.Task_Custom_Fields.Add(265, new CustomField());
            file.Task_Custom_Fields.Add(266, new CustomField());
            file.Task_Custom_Fields.Add(267, new CustomField());
            file.Task_Custom_Fields.Add(268, new CustomField());
            file.Task_Custom_Fields.Add(269, new CustomField());
            file.Task_Custom_Fields.Add(270, new CustomField());
            file.Task_Custom_Fields.Add(271, new CustomField());
            file.Task_Custom_Fields.Add(272, new CustomField());
            file.Task_Custom_Fields.Add(273, new CustomField());
            file.Task_Custom_Fields.Add(274, new CustomField());
            // Ten even task IDs from 416 to 434; the odd IDs in between are not added.
            file.Task_Custom_Fields.Add(416, new CustomField());
            file.Task_Custom_Fields.Add(418, new CustomField());
            file.Task_Custom_Fields.Add(420, new CustomField());
            file.Task_Custom_Fields.Add(422, new CustomField());
            file.Task_Custom_Fields.Add(424, new CustomField());
            file.Task_Custom_Fields.Add(426, new CustomField());
            file.Task_Custom_Fields.Add(428, new CustomField());
            file.Task_Custom_Fields.Add(430, new CustomField());
            file.Task_Custom_Fields.Add(432, new CustomField());
            file.Task_Custom_Fields.Add(434, new CustomField());
            // Ten consecutive task IDs, 72 through 81, then ten more from 292 to 301.
            file.Task_Custom_Fields.Add(72, new CustomField());
            file.Task_Custom_Fields.Add(73, new CustomField());
            file.Task_Custom_Fields.Add(74, new CustomField());
            file.Task_Custom_Fields.Add(75, new CustomField());
            file.Task_Custom_Fields.Add(76, new CustomField());
            file.Task_Custom_Fields.Add(77, new CustomField());
            file.Task_Custom_Fields.Add(78, new CustomField());
            file.Task_Custom_Fields.Add(79, new CustomField());
            file.Task_Custom_Fields.Add(80, new CustomField());
            file.Task_Custom_Fields.Add(81, new CustomField());
            file.Task_Custom_Fields.Add(292, new CustomField());
            file.Task_Custom_Fields.Add(293, new CustomField());
            file.Task_Custom_Fields.Add(294, new CustomField());
            file.Task_Custom_Fields.Add(295, new CustomField());
            file.Task_Custom_Fields.Add(296, new CustomField());
            file.Task_Custom_Fields.Add(297, new CustomField());
            file.Task_Custom_Fields.Add(298, new CustomField());
            file.Task_Custom_Fields.Add(299, new CustomField());
            file.Task_Custom_Fields.Add(300, new CustomField());
            file.Task_Custom_Fields.Add(301, new CustomField());
            // The last task run: 106 to 108, then 258 to 264, which ends just before the 265 run
            // above.
            file.Task_Custom_Fields.Add(106, new CustomField());
            file.Task_Custom_Fields.Add(107, new CustomField());
            file.Task_Custom_Fields.Add(108, new CustomField());
            file.Task_Custom_Fields.Add(258, new CustomField());
            file.Task_Custom_Fields.Add(259, new CustomField());
            file.Task_Custom_Fields.Add(260, new CustomField());
            file.Task_Custom_Fields.Add(261, new CustomField());
            file.Task_Custom_Fields.Add(262, new CustomField());
            file.Task_Custom_Fields.Add(263, new CustomField());
            file.Task_Custom_Fields.Add(264, new CustomField());

            // Resource IDs start with 8, 9, 30, 31, 32 and 97 through 101, ten entries, the same
            // size as the first task run.
            file.Resource_Custom_Fields.Add(8, new CustomField());
            file.Resource_Custom_Fields.Add(9, new CustomField());
            file.Resource_Custom_Fields.Add(30, new CustomField());
            file.Resource_Custom_Fields.Add(31, new CustomField());
            file.Resource_Custom_Fields.Add(32, new CustomField());
            file.Resource_Custom_Fields.Add(97, new CustomField());
            file.Resource_Custom_Fields.Add(98, new CustomField());
            file.Resource_Custom_Fields.Add(99, new CustomField());
            file.Resource_Custom_Fields.Add(100, new CustomField());
            file.Resource_Custom_Fields.Add(101, new CustomField());
            // Twenty consecutive resource IDs, 225 through 244.
            file.Resource_Custom_Fields.Add(225, new CustomField());
            file.Resource_Custom_Fields.Add(226, new CustomField());
            file.Resource_Custom_Fields.Add(227, new CustomField());
            file.Resource_Custom_Fields.Add(228, new CustomField());
            file.Resource_Custom_Fields.Add(229, new CustomField());
            file.Resource_Custom_Fields.Add(230, new CustomField());
            file.Resource_Custom_Fields.Add(231, new CustomField());
            file.Resource_Custom_Fields.Add(232, new CustomField());
            file.Resource_Custom_Fields.Add(233, new CustomField());
            file.Resource_Custom_Fields.Add(234, new CustomField());
            file.Resource_Custom_Fields.Add(235, new CustomField());
            file.Resource_Custom_Fields.Add(236, new CustomField());
            file.Resource_Custom_Fields.Add(237, new CustomField());
            file.Resource_Custom_Fields.Add(238, new CustomField());
            file.Resource_Custom_Fields.Add(239, new CustomField());
            file.Resource_Custom_Fields.Add(240, new CustomField());
            file.Resource_Custom_Fields.Add(241, new CustomField());
            file.Resource_Custom_Fields.Add(242, new CustomField());
            file.Resource_Custom_Fields.Add(243, new CustomField());
            file.Resource_Custom_Fields.Add(244, new CustomField());
            // IDs 102 to 106 are added alternately with 107 to 111, each followed by the ID five
            // above it, ten entries in all.
            file.Resource_Custom_Fields.Add(102, new CustomField());
            file.Resource_Custom_Fields.Add(107, new CustomField());
            file.Resource_Custom_Fields.Add(103, new CustomField());
            file.Resource_Custom_Fields.Add(108, new CustomField());
            file.Resource_Custom_Fields.Add(104, new CustomField());
            file.Resource_Custom_Fields.Add(109, new CustomField());
            file.Resource_Custom_Fields.Add(105, new CustomField());
            file.Resource_Custom_Fields.Add(110, new CustomField());
            file.Resource_Custom_Fields.Add(106, new CustomField());
            file.Resource_Custom_Fields.Add(111, new CustomField());
            // Also alternating: 220 to 224 with 190 to 194, each higher ID followed by the one
            // thirty below it.
            file.Resource_Custom_Fields.Add(220, new CustomField());
            file.Resource_Custom_Fields.Add(190, new CustomField());
            file.Resource_Custom_Fields.Add(221, new CustomField());
            file.Resource_Custom_Fields.Add(191, new CustomField());
            file.Resource_Custom_Fields.Add(222, new CustomField());
            file.Resource_Custom_Fields.Add(192, new CustomField());
            file.Resource_Custom_Fields.Add(223, new CustomField());
            file.Resource_Custom_Fields.Add(193, new CustomField());
            file.Resource_Custom_Fields.Add(224, new CustomField());
            file.Resource_Custom_Fields.Add(194, new CustomField());
            // Five consecutive resource IDs, 112 through 116, followed by fifteen from 205 to 219.
            file.Resource_Custom_Fields.Add(112, new CustomField());
            file.Resource_Custom_Fields.Add(113, new CustomField());
            file.Resource_Custom_Fields.Add(114, new CustomField());
            file.Resource_Custom_Fields.Add(115, new CustomField());
            file.Resource_Custom_Fields.Add(116, new CustomField());
            file.Resource_Custom_Fields.Add(205, new CustomField());
            file.Resource_Custom_Fields.Add(206, new CustomField());
            file.Resource_Custom_Fields.Add(207, new CustomField());
            file.Resource_Custom_Fields.Add(208, new CustomField());
            file.Resource_Custom_Fields.Add(209, new CustomField());
            file.Resource_Custom_Fields.Add(210, new CustomField());
            file.Resource_Custom_Fields.Add(211, new CustomField());
            file.Resource_Custom_Fields.Add(212, new CustomField());
            file.Resource_Custom_Fields.Add(213, new CustomField());
            file.Resource_Custom_Fields.Add(214, new CustomField());
            file.Resource_Custom_Fields.Add(215, new CustomField());
            file.Resource_Custom_Fields.Add(216, new CustomField());
            file.Resource_Custom_Fields.Add(217, new CustomField());
            file.Resource_Custom_Fields.Add(218, new CustomField());
            file.Resource_Custom_Fields.Add(219, new CustomField());
            // Three resource IDs, 117 to 119, then seven from 183 to 189.
            file.Resource_Custom_Fields.Add(117, new CustomField());
            file.Resource_Custom_Fields.Add(118, new CustomField());
            file.Resource_Custom_Fields.Add(119, new CustomField());
            file.Resource_Custom_Fields.Add(183, new CustomField());
            file.Resource_Custom_Fields.Add(184, new CustomField());
            file.Resource_Custom_Fields.Add(185, new CustomField());
            file.Resource_Custom_Fields.Add(186, new CustomField());
            file.Resource_Custom_Fields.Add(187, new CustomField());
            file.Resource_Custom_Fields.Add(188, new CustomField());
            file.Resource_Custom_Fields.Add(189, new CustomField());
            // Ten consecutive resource IDs, 173 through 182.
            file.Resource_Custom_Fields.Add(173, new CustomField());
            file.Resource_Custom_Fields.Add(174, new CustomField());
            file.Resource_Custom_Fields.Add(175, new CustomField());
            file.Resource_Custom_Fields.Add(176, new CustomField());
            file.Resource_Custom_Fields.Add(177, new CustomField());
            file.Resource_Custom_Fields.Add(178, new CustomField());
            file.Resource_Custom_Fields.Add(179, new CustomField());
            file.Resource_Custom_Fields.Add(180, new CustomField());
            file.Resource_Custom_Fields.Add(181, new CustomField());
            file.Resource_Custom_Fields.Add(182, new CustomField());
            // Ten even resource IDs from 278 to 296, skipping the odd ones.
            file.Resource_Custom_Fields.Add(278, new CustomField());
            file.Resource_Custom_Fields.Add(280, new CustomField());
            file.Resource_Custom_Fields.Add(282, new CustomField());
            file.Resource_Custom_Fields.Add(284, new CustomField());
            file.Resource_Custom_Fields.Add(286, new CustomField());
            file.Resource_Custom_Fields.Add(288, new CustomField());
            file.Resource_Custom_Fields.Add(290, new CustomField());
            file.Resource_Custom_Fields.Add(292, new CustomField());
            file.Resource_Custom_Fields.Add(294, new CustomField());
            file.Resource_Custom_Fields.Add(296, new CustomField());
            // 127 through 135 are added before 126, completing the ten IDs from 126 to 135.
            file.Resource_Custom_Fields.Add(127, new CustomField());
            file.Resource_Custom_Fields.Add(128, new CustomField());
            file.Resource_Custom_Fields.Add(129, new CustomField());
            file.Resource_Custom_Fields.Add(130, new CustomField());
            file.Resource_Custom_Fields.Add(131, new CustomField());
            file.Resource_Custom_Fields.Add(132, new CustomField());
            file.Resource_Custom_Fields.Add(133, new CustomField());
            file.Resource_Custom_Fields.Add(134, new CustomField());
            file.Resource_Custom_Fields.Add(135, new CustomField());
            file.Resource_Custom_Fields.Add(126, new CustomField());
            // Ten consecutive resource IDs, 195 through 204.
            file.Resource_Custom_Fields.Add(195, new CustomField());
            file.Resource_Custom_Fields.Add(196, new CustomField());
            file.Resource_Custom_Fields.Add(197, new CustomField());
            file.Resource_Custom_Fields.Add(198, new CustomField());
            file.Resource_Custom_Fields.Add(199, new CustomField());
            file.Resource_Custom_Fields.Add(200, new CustomField());
            file.Resource_Custom_Fields.Add(201, new CustomField());
            file.Resource_Custom_Fields.Add(202, new CustomField());
            file.Resource_Custom_Fields.Add(203, new CustomField());
            file.Resource_Custom_Fields.Add(204, new CustomField());
            // The last resource run: 123 to 125, then 166 to 172, which ends just before the 173
            // run above.
            file.Resource_Custom_Fields.Add(123, new CustomField());
            file.Resource_Custom_Fields.Add(124, new CustomField());
            file.Resource_Custom_Fields.Add(125, new CustomField());
            file.Resource_Custom_Fields.Add(166, new CustomField());
            file.Resource_Custom_Fields.Add(167, new CustomField());
            file.Resource_Custom_Fields.Add(168, new CustomField());
            file.Resource_Custom_Fields.Add(169, new CustomField());
            file.Resource_Custom_Fields.Add(170, new CustomField());
            file.Resource_Custom_Fields.Add(171, new CustomField());
            file.Resource_Custom_Fields.Add(172, new CustomField());
        }
    }
    
}
