/*
 * Reads project-wide settings out of a project directory's property streams into an MPPFile.
 * processPropertyData makes one ordered pass: it loads Options from the raw Props bytes, parses
 * Props into a Props12 map, then copies what it finds there into the file. That covers custom
 * field names, custom field flags and indicator criteria, WBS rows, the outline mask, header dates
 * and flags, the standard calendar, subprojects, default units and rates, and currency settings.
 * It then reads field aliases from the Props streams under TBkndTask and TBkndRsc. Byte layouts
 * are walked with running offsets through MPPUtility readers, and copyPropsBlock cuts bounded
 * sub-blocks out of larger arrays. A SubprojectNotFoundException reaches the caller; any other
 * exception ends the pass and keeps whatever was already written to the file.
 */
using System;
using System.Collections.Generic;
using ValdeTra.poifs.filesystem;
using Velvario.Views.Timeline.SharedModels;
using ValdeTra.Support.Collections;
using ValdeTra.Mpp;
using ValdeTra.Support;
using ValdeTra.src.support.CalendarView;

namespace ValdeTra.Mpp {
    internal partial class MPP12File {
        /// <summary>
        /// Fills the given MPPFile in place and returns nothing. projectDir must hold a Props
        /// document, plus TBkndTask and TBkndRsc directories that each hold their own Props. TUID
        /// is only handed on to processSubProjectsData. The steps depend on their order: the
        /// IsFirst test reads the StartDate set from START a few steps earlier, and the currency
        /// format is refreshed only after the currency fields are set. Because the outer catch
        /// covers everything, a failure part way through leaves the earlier steps applied and skips
        /// all later ones, including the task and resource aliases.
        /// </summary>
        private void processPropertyData(MPPFile file, DirectoryEntry projectDir, SortedSet<int> TUID) {
            try {
                //
                // Get the default time/currency settings
                //
                DocumentEntry propsDoc = (DocumentEntry)projectDir.getEntry("Props");
                DocumentInputStream propStream = new DocumentInputStream(propsDoc);
                // The buffer is sized from the stream's Length, cast to int, and filled in one
                // Read call. Options then does its own decoding of the raw Props bytes; nothing
                // else in this method reads that array.
                byte[]              properties = new byte[(int)propStream.Length];
                propStream.Read(properties, 0, (int)propStream.Length);
                file.Options = new Options(properties);
                //
                // Get the props property set
                //
                Props12 props12 = new Props12(new DocumentInputStream((DocumentEntry)projectDir.getEntry("Props")));
                properties = new byte[0];
                //
                // Extract the data for the file
                //
                if (props12.m_map.ContainsKey(Props.TASK_CUSTOM_FIELDS_NAMES)) {
                    int     index = 0;
                    // The m_map value is cast straight to a byte array, so this property is
                    // expected to be stored as raw bytes rather than as a decoded value.
                    byte[]  taskCustomFieldData = (byte[])props12.m_map[Props.TASK_CUSTOM_FIELDS_NAMES];
                    string  taskCustomFielddName = "";
                    int     x = 0;
                    // The loop reads one name per pass until index reaches or passes the end of
                    // the data. The steps are computed from string lengths, not from a count in
                    // the data.
                    while (index < taskCustomFieldData.Length) {
                        taskCustomFielddName = MPPUtility.getUnicodeString(taskCustomFieldData, index);
                        // The step is the name length plus one, times two bytes, which assumes
                        // each name is UTF-16 and followed by a two-byte terminator. Example:
                        // "Cost" has 4 characters, so index moves (4 + 1) * 2 = 10 bytes; an empty
                        // name moves it 2 bytes.
                        index += ((taskCustomFielddName.Length + 1) * 2);
                        // x is raised before the emptiness test, so empty names still take up a
                        // position. Without this, every name after a blank one would shift down
                        // and be applied to the wrong field id.
                        x += 1;
                        if (taskCustomFielddName != null && taskCustomFielddName != "") {
                            int id = -1;
                            // Positions 1 to 118 have no case, and neither do some later ones
                            // (149, the odd ones from 161 to 177, 179 to 184, 225 to 227, 258 to
                            // 278, and anything above 288). For those, id stays -1 and the name is
                            // dropped.
                            switch (x) {
                                // The first mapped position is 119. Positions 119 to 128 go to ids
                                // 51, 54, 57, 60, 63 and then 66 to 70, not to one straight run of
                                // ids.
                                case 119: {
                                    id = 51;
                                    break;
                                }

                                case 120: {
                                    id = 54;
                                    break;
                                }

                                case 121: {
                                    id = 57;
                                    break;
                                }

                                case 122: {
                                    id = 60;
                                    break;
                                }

                                case 123: {
                                    id = 63;
                                    break;
                                }

                                case 124: {
                                    id = 66;
                                    break;
                                }

                                case 125: {
                                    id = 67;
                                    break;
                                }

                                case 126: {
                                    id = 68;
                                    break;
                                }

                                case 127: {
                                    id = 69;
                                    break;
                                }

                                case 128: {
                                    id = 70;
                                    break;
                                }

                                // Positions 129 to 138 fill the ids left out of the first run: 52,
                                // 53, 55, 56, 58, 59, 61, 62, 64 and 65.
                                case 129: {
                                    id = 52;
                                    break;
                                }

                                case 130: {
                                    id = 53;
                                    break;
                                }

                                case 131: {
                                    id = 55;
                                    break;
                                }

                                case 132: {
                                    id = 56;
                                    break;
                                }

                                case 133: {
                                    id = 58;
                                    break;
                                }

                                case 134: {
                                    id = 59;
                                    break;
                                }

                                case 135: {
                                    id = 61;
                                    break;
                                }

                                case 136: {
                                    id = 62;
                                    break;
                                }

                                case 137: {
                                    id = 64;
                                    break;
                                }

                                case 138: {
                                    id = 65;
                                    break;
                                }

                                // Positions 139 to 148 map one-to-one onto ids 282 to 291, so
                                // position p names id p + 143 in this stretch.
                                case 139: {
                                    id = 282;
                                    break;
                                }

                                case 140: {
                                    id = 283;
                                    break;
                                }

                                case 141: {
                                    id = 284;
                                    break;
                                }

                                case 142: {
                                    id = 285;
                                    break;
                                }

                                case 143: {
                                    id = 286;
                                    break;
                                }

                                case 144: {
                                    id = 287;
                                    break;
                                }

                                case 145: {
                                    id = 288;
                                    break;
                                }

                                case 146: {
                                    id = 289;
                                    break;
                                }

                                case 147: {
                                    id = 290;
                                    break;
                                }

                                case 148: {
                                    id = 291;
                                    break;
                                }

                                // Position 149 has no case, so a name stored there is ignored.
                                // Positions 150 to 154 go to ids 87 to 91.
                                case 150: {
                                    id = 87;
                                    break;
                                }

                                case 151: {
                                    id = 88;
                                    break;
                                }

                                case 152: {
                                    id = 89;
                                    break;
                                }

                                case 153: {
                                    id = 90;
                                    break;
                                }

                                case 154: {
                                    id = 91;
                                    break;
                                }

                                // Positions 155 to 159 map to ids 302 to 306, one after another.
                                case 155: {
                                    id = 302;
                                    break;
                                }

                                case 156: {
                                    id = 303;
                                    break;
                                }

                                case 157: {
                                    id = 304;
                                    break;
                                }

                                case 158: {
                                    id = 305;
                                    break;
                                }

                                case 159: {
                                    id = 306;
                                    break;
                                }

                                // From 160 to 178 only even positions are mapped, each to the next
                                // id: 160 to 103, 162 to 104 and 164 to 105, then 166 to 178 to
                                // ids 275 to 281. The odd positions between them are dropped.
                                case 160: {
                                    id = 103;
                                    break;
                                }

                                case 162: {
                                    id = 104;
                                    break;
                                }

                                case 164: {
                                    id = 105;
                                    break;
                                }

                                case 166: {
                                    id = 275;
                                    break;
                                }

                                case 168: {
                                    id = 276;
                                    break;
                                }

                                case 170: {
                                    id = 277;
                                    break;
                                }

                                case 172: {
                                    id = 278;
                                    break;
                                }

                                case 174: {
                                    id = 279;
                                    break;
                                }

                                case 176: {
                                    id = 280;
                                    break;
                                }

                                case 178: {
                                    id = 281;
                                    break;
                                }

                                // After the gap at 179 to 184, positions 185 to 194 map to ids 265
                                // to 274 (id = position + 80).
                                case 185: {
                                    id = 265;
                                    break;
                                }

                                case 186: {
                                    id = 266;
                                    break;
                                }

                                case 187: {
                                    id = 267;
                                    break;
                                }

                                case 188: {
                                    id = 268;
                                    break;
                                }

                                case 189: {
                                    id = 269;
                                    break;
                                }

                                case 190: {
                                    id = 270;
                                    break;
                                }

                                case 191: {
                                    id = 271;
                                    break;
                                }

                                case 192: {
                                    id = 272;
                                    break;
                                }

                                case 193: {
                                    id = 273;
                                    break;
                                }

                                case 194: {
                                    id = 274;
                                    break;
                                }

                                // Positions 195 to 214 map to ids 317 to 336. The next case, 215,
                                // goes back down to 307, so ids 307 to 316 come after 317 to 336
                                // in the name order.
                                case 195: {
                                    id = 317;
                                    break;
                                }

                                case 196: {
                                    id = 318;
                                    break;
                                }

                                case 197: {
                                    id = 319;
                                    break;
                                }

                                case 198: {
                                    id = 320;
                                    break;
                                }

                                case 199: {
                                    id = 321;
                                    break;
                                }

                                case 200: {
                                    id = 322;
                                    break;
                                }

                                case 201: {
                                    id = 323;
                                    break;
                                }

                                case 202: {
                                    id = 324;
                                    break;
                                }

                                case 203: {
                                    id = 325;
                                    break;
                                }

                                case 204: {
                                    id = 326;
                                    break;
                                }

                                case 205: {
                                    id = 327;
                                    break;
                                }

                                case 206: {
                                    id = 328;
                                    break;
                                }

                                case 207: {
                                    id = 329;
                                    break;
                                }

                                case 208: {
                                    id = 330;
                                    break;
                                }

                                case 209: {
                                    id = 331;
                                    break;
                                }

                                case 210: {
                                    id = 332;
                                    break;
                                }

                                case 211: {
                                    id = 333;
                                    break;
                                }

                                case 212: {
                                    id = 334;
                                    break;
                                }

                                case 213: {
                                    id = 335;
                                    break;
                                }

                                case 214: {
                                    id = 336;
                                    break;
                                }

                                // Positions 215 to 224 fill ids 307 to 316 (id = position + 92),
                                // which sit below the previous run.
                                case 215: {
                                    id = 307;
                                    break;
                                }

                                case 216: {
                                    id = 308;
                                    break;
                                }

                                case 217: {
                                    id = 309;
                                    break;
                                }

                                case 218: {
                                    id = 310;
                                    break;
                                }

                                case 219: {
                                    id = 311;
                                    break;
                                }

                                case 220: {
                                    id = 312;
                                    break;
                                }

                                case 221: {
                                    id = 313;
                                    break;
                                }

                                case 222: {
                                    id = 314;
                                    break;
                                }

                                case 223: {
                                    id = 315;
                                    break;
                                }

                                case 224: {
                                    id = 316;
                                    break;
                                }

                                // After the gap at 225 to 227, positions 228 to 237 step the id by
                                // two. Example: 228 gives 416, 229 gives 418 and 237 gives 434, so
                                // the odd ids in that range are never named here.
                                case 228: {
                                    id = 416;
                                    break;
                                }

                                case 229: {
                                    id = 418;
                                    break;
                                }

                                case 230: {
                                    id = 420;
                                    break;
                                }

                                case 231: {
                                    id = 422;
                                    break;
                                }

                                case 232: {
                                    id = 424;
                                    break;
                                }

                                case 233: {
                                    id = 426;
                                    break;
                                }

                                case 234: {
                                    id = 428;
                                    break;
                                }

                                case 235: {
                                    id = 430;
                                    break;
                                }

                                case 236: {
                                    id = 432;
                                    break;
                                }

                                case 237: {
                                    id = 434;
                                    break;
                                }

                                // Positions 238 to 247 map to ids 72 to 81 (id = position - 166).
                                case 238: {
                                    id = 72;
                                    break;
                                }

                                case 239: {
                                    id = 73;
                                    break;
                                }

                                case 240: {
                                    id = 74;
                                    break;
                                }

                                case 241: {
                                    id = 75;
                                    break;
                                }

                                case 242: {
                                    id = 76;
                                    break;
                                }

                                case 243: {
                                    id = 77;
                                    break;
                                }

                                case 244: {
                                    id = 78;
                                    break;
                                }

                                case 245: {
                                    id = 79;
                                    break;
                                }

                                case 246: {
                                    id = 80;
                                    break;
                                }

                                case 247: {
                                    id = 81;
                                    break;
                                }

                                // Positions 248 to 257 map to ids 292 to 301 (id = position + 44).
                                // Positions 258 to 278 that follow have no case.
                                case 248: {
                                    id = 292;
                                    break;
                                }

                                case 249: {
                                    id = 293;
                                    break;
                                }

                                case 250: {
                                    id = 294;
                                    break;
                                }

                                case 251: {
                                    id = 295;
                                    break;
                                }

                                case 252: {
                                    id = 296;
                                    break;
                                }

                                case 253: {
                                    id = 297;
                                    break;
                                }

                                case 254: {
                                    id = 298;
                                    break;
                                }

                                case 255: {
                                    id = 299;
                                    break;
                                }

                                case 256: {
                                    id = 300;
                                    break;
                                }

                                case 257: {
                                    id = 301;
                                    break;
                                }

                                // Positions 279 to 281 map to ids 106 to 108, just after the 103
                                // to 105 set reached through the even positions 160 to 164.
                                case 279: {
                                    id = 106;
                                    break;
                                }

                                case 280: {
                                    id = 107;
                                    break;
                                }

                                case 281: {
                                    id = 108;
                                    break;
                                }

                                // Positions 282 to 288 map to ids 258 to 264, the last table
                                // entries; any later name in the data is read and skipped.
                                case 282: {
                                    id = 258;
                                    break;
                                }

                                case 283: {
                                    id = 259;
                                    break;
                                }

                                case 284: {
                                    id = 260;
                                    break;
                                }

                                case 285: {
                                    id = 261;
                                    break;
                                }

                                case 286: {
                                    id = 262;
                                    break;
                                }

                                case 287: {
                                    id = 263;
                                    break;
                                }

                                case 288: {
                                    id = 264;
                                    break;
                                }
                            }

                            // Only a mapped position renames a field. The name overwrites the Name
                            // of the CustomField already held in Task_Custom_Fields under that id;
                            // no new field is created here.
                            if (id != -1) {
                                CustomField field = (CustomField)file.Task_Custom_Fields[id];
                                field.Name = taskCustomFielddName;
                            }
                        }
                    }
                }

                // The resource names use the same string run layout and position counting as the
                // task names, but they have their own counter and table, so the same position can
                // mean a different field. Example: position 119 sets task id 51 but resource id
                // 216.
                if (props12.m_map.ContainsKey(Props.RESOURCE_CUSTOM_FIELDS_NAMES)) {
                    int     index = 0;
                    byte[]  resourceCustomFieldData = (byte[])props12.m_map[Props.RESOURCE_CUSTOM_FIELDS_NAMES];
                    string  resourceCustomFielddName = "";
                    int     x = 0;
                    while (index < resourceCustomFieldData.Length) {
                        resourceCustomFielddName = MPPUtility.getUnicodeString(resourceCustomFieldData, index);
                        // The same (length + 1) * 2 step as for task names, so empty strings still
                        // take two bytes and one position.
                        index += ((resourceCustomFielddName.Length + 1) * 2);
                        x += 1;
                        if (resourceCustomFielddName != null && resourceCustomFielddName != "") {
                            int id = -1;
                            // Positions 1 to 52, 133 to 145, 186 to 207 and anything above 217
                            // have no case and are ignored. The cases are not listed in order, but
                            // each one matches on its own, so their order has no effect.
                            switch (x) {
                                // Positions 53 and 54 go to ids 8 and 9, positions 55 to 57 to ids
                                // 30 to 32, and positions 58 to 62 to ids 97 to 101.
                                case 53: {
                                    id = 8;
                                    break;
                                }

                                case 54: {
                                    id = 9;
                                    break;
                                }

                                case 55: {
                                    id = 30;
                                    break;
                                }

                                case 56: {
                                    id = 31;
                                    break;
                                }

                                case 57: {
                                    id = 32;
                                    break;
                                }

                                case 58: {
                                    id = 97;
                                    break;
                                }

                                case 59: {
                                    id = 98;
                                    break;
                                }

                                case 60: {
                                    id = 99;
                                    break;
                                }

                                case 61: {
                                    id = 100;
                                    break;
                                }

                                case 62: {
                                    id = 101;
                                    break;
                                }

                                // Positions 63 to 82 map one-to-one onto ids 225 to 244 (id =
                                // position + 162).
                                case 63: {
                                    id = 225;
                                    break;
                                }

                                case 64: {
                                    id = 226;
                                    break;
                                }

                                case 65: {
                                    id = 227;
                                    break;
                                }

                                case 66: {
                                    id = 228;
                                    break;
                                }

                                case 67: {
                                    id = 229;
                                    break;
                                }

                                case 68: {
                                    id = 230;
                                    break;
                                }

                                case 69: {
                                    id = 231;
                                    break;
                                }

                                case 70: {
                                    id = 232;
                                    break;
                                }

                                case 71: {
                                    id = 233;
                                    break;
                                }

                                case 72: {
                                    id = 234;
                                    break;
                                }

                                case 73: {
                                    id = 235;
                                    break;
                                }

                                case 74: {
                                    id = 236;
                                    break;
                                }

                                case 75: {
                                    id = 237;
                                    break;
                                }

                                case 76: {
                                    id = 238;
                                    break;
                                }

                                case 77: {
                                    id = 239;
                                    break;
                                }

                                case 78: {
                                    id = 240;
                                    break;
                                }

                                case 79: {
                                    id = 241;
                                    break;
                                }

                                case 80: {
                                    id = 242;
                                    break;
                                }

                                case 81: {
                                    id = 243;
                                    break;
                                }

                                case 82: {
                                    id = 244;
                                    break;
                                }

                                // Positions 83 to 87 give ids 102 to 106, and positions 93 to 97
                                // give 107 to 111; their cases are interleaved in the list.
                                // Positions 88 to 92 give 220 to 224, and 98 to 102 give 190 to
                                // 194.
                                case 83: {
                                    id = 102;
                                    break;
                                }

                                case 93: {
                                    id = 107;
                                    break;
                                }

                                case 84: {
                                    id = 103;
                                    break;
                                }

                                case 94: {
                                    id = 108;
                                    break;
                                }

                                case 85: {
                                    id = 104;
                                    break;
                                }

                                case 95: {
                                    id = 109;
                                    break;
                                }

                                case 86: {
                                    id = 105;
                                    break;
                                }

                                case 96: {
                                    id = 110;
                                    break;
                                }

                                case 87: {
                                    id = 106;
                                    break;
                                }

                                case 97: {
                                    id = 111;
                                    break;
                                }

                                case 88: {
                                    id = 220;
                                    break;
                                }

                                case 98: {
                                    id = 190;
                                    break;
                                }

                                case 89: {
                                    id = 221;
                                    break;
                                }

                                case 99: {
                                    id = 191;
                                    break;
                                }

                                case 90: {
                                    id = 222;
                                    break;
                                }

                                case 100: {
                                    id = 192;
                                    break;
                                }

                                case 91: {
                                    id = 223;
                                    break;
                                }

                                case 101: {
                                    id = 193;
                                    break;
                                }

                                case 92: {
                                    id = 224;
                                    break;
                                }

                                case 102: {
                                    id = 194;
                                    break;
                                }

                                // Positions 103 to 107 go to ids 112 to 116, and positions 108 to
                                // 122 to ids 205 to 219.
                                case 103: {
                                    id = 112;
                                    break;
                                }

                                case 104: {
                                    id = 113;
                                    break;
                                }

                                case 105: {
                                    id = 114;
                                    break;
                                }

                                case 106: {
                                    id = 115;
                                    break;
                                }

                                case 107: {
                                    id = 116;
                                    break;
                                }

                                case 108: {
                                    id = 205;
                                    break;
                                }

                                case 109: {
                                    id = 206;
                                    break;
                                }

                                case 110: {
                                    id = 207;
                                    break;
                                }

                                case 111: {
                                    id = 208;
                                    break;
                                }

                                case 112: {
                                    id = 209;
                                    break;
                                }

                                case 113: {
                                    id = 210;
                                    break;
                                }

                                case 114: {
                                    id = 211;
                                    break;
                                }

                                case 115: {
                                    id = 212;
                                    break;
                                }

                                case 116: {
                                    id = 213;
                                    break;
                                }

                                case 117: {
                                    id = 214;
                                    break;
                                }

                                case 118: {
                                    id = 215;
                                    break;
                                }

                                case 119: {
                                    id = 216;
                                    break;
                                }

                                case 120: {
                                    id = 217;
                                    break;
                                }

                                case 121: {
                                    id = 218;
                                    break;
                                }

                                case 122: {
                                    id = 219;
                                    break;
                                }

                                // Positions 123 to 125 map to ids 117 to 119, and positions 126 to
                                // 132 to 183 to 189. After that, positions 133 to 145 are
                                // unmapped.
                                case 123: {
                                    id = 117;
                                    break;
                                }

                                case 124: {
                                    id = 118;
                                    break;
                                }

                                case 125: {
                                    id = 119;
                                    break;
                                }

                                case 126: {
                                    id = 183;
                                    break;
                                }

                                case 127: {
                                    id = 184;
                                    break;
                                }

                                case 128: {
                                    id = 185;
                                    break;
                                }

                                case 129: {
                                    id = 186;
                                    break;
                                }

                                case 130: {
                                    id = 187;
                                    break;
                                }

                                case 131: {
                                    id = 188;
                                    break;
                                }

                                case 132: {
                                    id = 189;
                                    break;
                                }

                                // Positions 146 to 155 map to ids 173 to 182 (id = position + 27).
                                case 146: {
                                    id = 173;
                                    break;
                                }

                                case 147: {
                                    id = 174;
                                    break;
                                }

                                case 148: {
                                    id = 175;
                                    break;
                                }

                                case 149: {
                                    id = 176;
                                    break;
                                }

                                case 150: {
                                    id = 177;
                                    break;
                                }

                                case 151: {
                                    id = 178;
                                    break;
                                }

                                case 152: {
                                    id = 179;
                                    break;
                                }

                                case 153: {
                                    id = 180;
                                    break;
                                }

                                case 154: {
                                    id = 181;
                                    break;
                                }

                                case 155: {
                                    id = 182;
                                    break;
                                }

                                // Positions 156 to 165 step the id by two, from 278 to 296.
                                // Example: 160 gives 286; odd resource ids in that range get no
                                // name from this block.
                                case 156: {
                                    id = 278;
                                    break;
                                }

                                case 157: {
                                    id = 280;
                                    break;
                                }

                                case 158: {
                                    id = 282;
                                    break;
                                }

                                case 159: {
                                    id = 284;
                                    break;
                                }

                                case 160: {
                                    id = 286;
                                    break;
                                }

                                case 161: {
                                    id = 288;
                                    break;
                                }

                                case 162: {
                                    id = 290;
                                    break;
                                }

                                case 163: {
                                    id = 292;
                                    break;
                                }

                                case 164: {
                                    id = 294;
                                    break;
                                }

                                case 165: {
                                    id = 296;
                                    break;
                                }

                                // Positions 166 to 174 give ids 127 to 135. Position 175 then
                                // drops to 126, and positions 176 to 185 give 195 to 204.
                                case 166: {
                                    id = 127;
                                    break;
                                }

                                case 167: {
                                    id = 128;
                                    break;
                                }

                                case 168: {
                                    id = 129;
                                    break;
                                }

                                case 169: {
                                    id = 130;
                                    break;
                                }

                                case 170: {
                                    id = 131;
                                    break;
                                }

                                case 171: {
                                    id = 132;
                                    break;
                                }

                                case 172: {
                                    id = 133;
                                    break;
                                }

                                case 173: {
                                    id = 134;
                                    break;
                                }

                                case 174: {
                                    id = 135;
                                    break;
                                }

                                case 175: {
                                    id = 126;
                                    break;
                                }

                                case 176: {
                                    id = 195;
                                    break;
                                }

                                case 177: {
                                    id = 196;
                                    break;
                                }

                                case 178: {
                                    id = 197;
                                    break;
                                }

                                case 179: {
                                    id = 198;
                                    break;
                                }

                                case 180: {
                                    id = 199;
                                    break;
                                }

                                case 181: {
                                    id = 200;
                                    break;
                                }

                                case 182: {
                                    id = 201;
                                    break;
                                }

                                case 183: {
                                    id = 202;
                                    break;
                                }

                                case 184: {
                                    id = 203;
                                    break;
                                }

                                case 185: {
                                    id = 204;
                                    break;
                                }

                                // After the gap at 186 to 207, positions 208 to 210 give ids 123
                                // to 125, and 211 to 217 give 166 to 172.
                                case 208: {
                                    id = 123;
                                    break;
                                }

                                case 209: {
                                    id = 124;
                                    break;
                                }

                                case 210: {
                                    id = 125;
                                    break;
                                }

                                case 211: {
                                    id = 166;
                                    break;
                                }

                                case 212: {
                                    id = 167;
                                    break;
                                }

                                case 213: {
                                    id = 168;
                                    break;
                                }

                                case 214: {
                                    id = 169;
                                    break;
                                }

                                case 215: {
                                    id = 170;
                                    break;
                                }

                                case 216: {
                                    id = 171;
                                    break;
                                }

                                case 217: {
                                    id = 172;
                                    break;
                                }
                            }

                            // As on the task side, a mapped name only renames an existing entry in
                            // Resource_Custom_Fields.
                            if (id != -1) {
                                CustomField field = (CustomField)file.Resource_Custom_Fields[id];
                                field.Name = resourceCustomFielddName;
                            }
                        }
                    }
                }

                // Custom field props start with an 8-byte header: the total length at offset 0 and
                // an entry count at offset 4. After it come count pairs of (key, offset), 8 bytes
                // each. Each key's data block runs from its offset to the next block's offset, or
                // to the total length for the last block.
                if (props12.m_map.ContainsKey(Props.CUSTOM_FIELDS_PROPS)) {
                    int id;
                    int offset;
                    bool isResourceField;
                    byte[] entryData;
                    const int HEADER_SIZE = 8;

                    // localOffsetData first maps each key to its int offset. The second loop then
                    // swaps each offset for the byte block it bounds, so by the foreach every
                    // value is a byte array.
                    SortedList localOffsetData = new SortedList();
                    byte[] customFieldPropsData = (byte[])props12.m_map[Props.CUSTOM_FIELDS_PROPS];
                    int length = MPPUtility.getInt(customFieldPropsData, 0);
                    int itemcount = MPPUtility.getInt(customFieldPropsData, 4);

                    if (itemcount > 0) {
                        for (int loop = 0; loop < itemcount; loop++) {
                            // Pair loop sits at HEADER_SIZE + loop * 8. Example: entry 2 has its
                            // key at 24 and its offset at 28.
                            int entry_id = MPPUtility.getInt(customFieldPropsData, HEADER_SIZE + (loop * 8));
                            int entry_offset = MPPUtility.getInt(customFieldPropsData, HEADER_SIZE + (loop * 8) + 4);
                            localOffsetData.Add(entry_id, entry_offset);
                        }

                        // A sentinel key of int.MaxValue sorts after every real key and carries
                        // the total length. This gives the last real entry a "next offset" to
                        // measure against. The cut relies on offsets rising in the same order as
                        // the sorted keys.
                        localOffsetData.Add(int.MaxValue, length);

                        // Example: keys 5 and 9 at offsets 24 and 40, with a total length of 60.
                        // Entry 5 gets bytes 24 to 39 (16 bytes) and entry 9 gets bytes 40 to 59
                        // (20 bytes).
                        for (int loop = 0; loop < itemcount; loop++) {
                            id = (int)localOffsetData.GetKey(loop);
                            offset = (int)localOffsetData[id];
                            // The next entry's offset is read before the next pass replaces that
                            // entry with its bytes, so it is still an int at this point. Reversing
                            // the order of this loop would break that.
                            int next_offset = (int)localOffsetData.GetByIndex(loop + 1);
                            int entry_length = next_offset - offset;
                            entryData = copyPropsBlock(customFieldPropsData, offset, entry_length);
                            // Replacing the value under an existing key leaves the key order and
                            // indexes alone, so GetKey and GetByIndex stay in step while the loop
                            // runs.
                            localOffsetData[id] = entryData;
                        }

                        // The sentinel is removed so the foreach sees only real field entries. If
                        // the count is zero or negative, the map stays empty and nothing below
                        // runs.
                        localOffsetData.Remove(int.MaxValue);
                    }

                    foreach (KeyValuePair<Object, Object> pair in localOffsetData) {
                        // The key carries the field id in its low 16 bits and the table choice in
                        // its high bits. Example: 0x0C000012 gives id 18 with both 0x0C000000 bits
                        // set, so it is a resource field. A key with only 0x04000000 set reads as
                        // a task field.
                        id = (int)pair.Key & 0xFFFF;
                        isResourceField = ((int)pair.Key & 0x0C000000) == 0x0C000000;

                        CustomField field = (CustomField)(isResourceField ? file.Resource_Custom_Fields[id] : file.Task_Custom_Fields[id]);
                        // Keys whose id has no entry in the chosen table are skipped, so their
                        // bytes are never parsed.
                        if (field == null) {
                            continue;
                        }

                        entryData = (byte[])pair.Value;
                        // Byte 0 holds the flag bits tested below, and byte 2 holds the rollup
                        // code.
                        int attribute = MPPUtility.getByte(entryData, 0);
                        int calc = MPPUtility.getByte(entryData, 2);

                        // The flag tests run in order and later ones win. With both the
                        // 0x10 and 0x20 bits set, CustomAttribute
                        // ends as ValueList. With both 0x40 and 0x80 set, Calculation ends as
                        // UseFormula. A clear bit leaves whatever value the field already had.
                        if ((attribute & 0x10) != 0) {
                            field.CustomAttribute = CustomField.CustomAttributes.Formula;
                        }
                        if ((attribute & 0x20) != 0) {
                            field.CustomAttribute = CustomField.CustomAttributes.ValueList;
                        }
                        if ((attribute & 0x40) != 0) {
                            field.Calculation = CustomField.Calculations.Rollup;
                        }
                        if ((attribute & 0x80) != 0) {
                            field.Calculation = CustomField.Calculations.UseFormula;
                        }

                        // Rollup is set from byte 2 for every entry, whether or not the 0x40
                        // Rollup bit is set.
                        field.Rollup = (CustomField.Rollups)calc;

                        // Bit 0x02 only ever turns GraphicalIndicators on. The test below reads
                        // the field's current Value, so a field already set to GraphicalIndicators
                        // is also rebuilt when this bit is clear.
                        if ((attribute & 0x02) != 0) {
                            field.Value = CustomField.Values.GraphicalIndicators;
                        }

                        if (field.Value == CustomField.Values.GraphicalIndicators) {
                            // A new GraphicalIndicators object replaces any earlier one, so the
                            // criteria below start empty. Bit 0x01 decides ShowValues.
                            field.Indicators = new GraphicalIndicators(id, isResourceField);
                            field.Indicators.ShowValues = (attribute & 0x01) != 0;

                            // Four ints at offsets 20, 24, 28 and 32 of the entry bound three
                            // criteria blocks, and each one's end is the next one's start.
                            // Example: 100, 140, 140 and 180 give block 0 as bytes 100 to 139, an
                            // empty block 1, and block 2 as bytes 140 to 179.
                            for (int x = 0; x < 3; x++) {
                                int offset1 = MPPUtility.getInt(entryData, (x * 4) + 20);
                                int offset2 = MPPUtility.getInt(entryData, (x * 4) + 24);
                                int block_Length = offset2 - offset1;

                                int offset3 = 0;
                                // An empty or reversed block gives a null entry, and the while
                                // loop below does not run for it, because 0 < block_Length is
                                // false.
                                byte[] entry = block_Length > 0 ? copyPropsBlock(entryData, offset1, block_Length) : null;
                                // Offsets inside a block are relative to the copied entry array.
                                // Rows are read until offset3 reaches the block length; each row
                                // is a 4-byte ImageID, a 4-byte test code, and then the values
                                // that test needs.
                                while (offset3 < block_Length) {
                                    // The row is added to the x-th criteria list before it is
                                    // filled. If a later read throws, the partly read row stays in
                                    // the list.
                                    ArrayList criteriaList = (ArrayList)field.Indicators.Criterias[x];
                                    GraphicalIndicators.Row row = new GraphicalIndicators.Row();
                                    criteriaList.Add(row);

                                    row.ImageID = MPPUtility.getInt(entry, offset3);
                                    offset3 += 4;

                                    row.Test = (GraphicalIndicators.TestTypes)MPPUtility.getInt(entry, offset3);
                                    offset3 += 4;

                                    // itemcount is reused here for the value count. The loops over
                                    // entries that used it earlier have already ended, so
                                    // overwriting it changes nothing there.
                                    itemcount = GraphicalIndicators.GetValuesCount(row.Test);

                                    for (int loop = 0; loop < itemcount; loop++) {
                                        GraphicalIndicators.Value val = new GraphicalIndicators.Value();

                                        row.Values.Add(val);
                                        // Each value starts with a 4-byte type code. A FIELD value
                                        // takes 4 more bytes, and a VALUE adds a 2-byte data type
                                        // and then its payload. Any other type code adds no bytes.
                                        val.ValueType = (GraphicalIndicators.Value.ValueTypes)MPPUtility.getInt(entry, offset3);
                                        offset3 += 4;

                                        switch (val.ValueType) {
                                            case GraphicalIndicators.Value.ValueTypes.FIELD: {
                                                    // A short is read as the field reference, but
                                                    // offset3 moves four bytes, past the whole slot.
                                                    val.Data = MPPUtility.getShort(entry, offset3);
                                                    offset3 += 4;
                                                    break;
                                                }

                                            case GraphicalIndicators.Value.ValueTypes.VALUE: {
                                                    // The 2-byte data type decides the payload size:
                                                    // BOOL 2, DATE 4, DECIMAL 8, DURATION 6, and STRING
                                                    // (length + 1) * 2. A type outside these cases
                                                    // advances nothing.
                                                    GraphicalIndicators.Value.DataTypes dataType = (GraphicalIndicators.Value.DataTypes)MPPUtility.getShort(entry, offset3);
                                                    offset3 += 2;

                                                    switch (dataType) {
                                                        case GraphicalIndicators.Value.DataTypes.BOOL: {
                                                                val.Data = MPPUtility.getByte(entry, offset3);
                                                                offset3 += 2;
                                                                break;
                                                            }

                                                        case GraphicalIndicators.Value.DataTypes.DATE: {
                                                                // The date is read 2 bytes into its 4-byte slot, and
                                                                // offset3 then moves past the whole slot.
                                                                val.Data = MPPUtility.getDate(entry, offset3 + 2);
                                                                offset3 += 4;
                                                                break;
                                                            }

                                                        case GraphicalIndicators.Value.DataTypes.DECIMAL: {
                                                                val.Data = MPPUtility.getDouble(entry, offset3);
                                                                offset3 += 8;
                                                                break;
                                                            }

                                                        case GraphicalIndicators.Value.DataTypes.DURATION: {
                                                                val.Data = MPPUtility.getInt(entry, offset3);
                                                                // An int is read from the first four bytes, and the
                                                                // step of six moves past the rest of the DURATION
                                                                // payload.
                                                                offset3 += 6;
                                                                break;
                                                            }

                                                        case GraphicalIndicators.Value.DataTypes.STRING: {
                                                                val.Data = MPPUtility.getUnicodeString(entry, offset3);
                                                                // The step uses the decoded string's length plus one
                                                                // terminator, two bytes per character. Example:
                                                                // "Late" moves offset3 by 10.
                                                                offset3 += ((((string)val.Data).Length + 1) * 2);
                                                                break;
                                                            }
                                                    }

                                                    break;
                                                }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (props12.m_map.ContainsKey(Props.WBS_DEFINE_CODE)) {
                    WBSCode.Row row;
                    byte[] wbsData = (byte[])props12.m_map[Props.WBS_DEFINE_CODE];
                    // The count comes from wbsData, and that many empty WBSCode rows are added.
                    // Nothing else from this property is copied into the rows here.
                    int itemcount = MPPUtility.getShort(wbsData);

                    for (int loop = 0; loop < itemcount; loop++) {
                        row = new WBSCode.Row();
                        file.WBS_Code.Rows.Add(row);
                    }
                }

                if (props12.m_map.ContainsKey(Props.OUTLINE_MASK)) {
                    OutlineCode.MaskCode code = null;
                    byte[] outlineCodeData = (byte[])props12.m_map[Props.OUTLINE_MASK];
                    // Parsing starts at offset 16. When the int there equals
                    // -16777216, a further 20 bytes are skipped before the
                    // usual 4-byte step.
                    int offset = 16;

                    // The int read at 16 chooses where the level count sits. Without the -16777216
                    // value, the count is at 20 and the records start at 24. With it, the count is
                    // at 40 and the records start at 44.
                    int length = MPPUtility.getInt(outlineCodeData, offset);
                    if (length == -16777216) {
                        offset += 20;
                    }
                    offset += 4;

                    // The count is read only when there are more than four bytes left. Otherwise
                    // it is set to zero, so no levels are added.
                    if (offset < (outlineCodeData.Length - 4)) {
                        length = MPPUtility.getInt(outlineCodeData, offset);
                    }
                    else {
                        length = 0;
                    }
                    offset += 4;

                    // Each level record is a short sequence, a short length and a UTF-16 separator
                    // starting 4 bytes in. Records are 12 bytes apart. Level is
                    // 1-based while the MaskTable key is 0-based, so level 1 is stored under key
                    // 0.
                    for (int loop1 = 0; loop1 < length; loop1++) {
                        code = new OutlineCode.MaskCode();
                        code.Level = loop1 + 1;
                        code.Sequence = MPPUtility.getShort(outlineCodeData, offset);
                        code.Length = MPPUtility.getShort(outlineCodeData, offset + 2);
                        code.Separator = MPPUtility.getUnicodeString(outlineCodeData, offset + 4);
                        // MaskTable.Add takes the 0-based key. Records are read at 12-byte steps
                        // from the start offset, with no check against the array length.
                        file.Outline_Code.MaskTable.Add(loop1, code);
                        offset += 12;
                    }

                    // ProcessCodes runs once, after every mask level is in MaskTable, so it sees
                    // the full set.
                    file.Outline_Code.ProcessCodes();
                }

                if (props12.m_map.ContainsKey(Props.NAME)) {
                    file.ProjectHeader.ProjectTab = props12.getUnicodeString(Props.NAME);
                }

                if (props12.m_map.ContainsKey(Props.CALENDAR)) {
                    file.ProjectHeader.Calendar = props12.getUnicodeString(Props.CALENDAR);
                }

                if (props12.m_map.ContainsKey(Props.START)) {
                    // START sets both StartDate and SavedStartDate to the same timestamp, while
                    // FINISH below sets only SavedFinishDate. FinishDate keeps whatever value it
                    // had before.
                    file.ProjectHeader.StartDate = file.ProjectHeader.SavedStartDate = props12.getTimestamp(Props.START);
                }

                if (props12.m_map.ContainsKey(Props.FINISH)) {
                    file.ProjectHeader.SavedFinishDate = props12.getTimestamp(Props.FINISH);
                }

                // This checks StartDate, read just above, and FinishDate. IsFirst is
                // cleared only when neither is DateTime.MinValue, and it is never set to true
                // here.
                if (file.ProjectHeader.StartDate != DateTime.MinValue && file.ProjectHeader.FinishDate != DateTime.MinValue) {
                    file.ProjectHeader.IsFirst = false;
                }

                if (props12.m_map.ContainsKey(Props.DATE_CREATED)) {
                    file.ProjectHeader.DateCreated = props12.getTimestamp(Props.DATE_CREATED);
                }

                if (props12.m_map.ContainsKey(Props.DATE_LAST_UPDATED)) {
                    file.ProjectHeader.DateLastUpdated = props12.getTimestamp(Props.DATE_LAST_UPDATED);
                }

                if (props12.m_map.ContainsKey(Props.DATE_STATUS)) {
                    file.ProjectHeader.StatusDate = props12.getTimestamp(Props.DATE_STATUS);
                }

                if (props12.m_map.ContainsKey(Props.WEEK_START_DAY)) {
                    // WeekStartDay and FiscalYear are copied as raw shorts, without any range
                    // check or mapping.
                    file.ProjectHeader.WeekStartDay = props12.getShort(Props.WEEK_START_DAY);
                }

                if (props12.m_map.ContainsKey(Props.FISCAL_YEAR_START)) {
                    file.ProjectHeader.FiscalYear = props12.getShort(Props.FISCAL_YEAR_START);
                }

                if (props12.m_map.ContainsKey(Props.SHOW_LINKS_BETWEEN_PROJECTS)) {
                    file.ProjectHeader.ShowExternaLinkForm = props12.getBoolean(Props.SHOW_LINKS_BETWEEN_PROJECTS);
                }

                if (props12.m_map.ContainsKey(Props.ACCEPT_EXTERNAL_DATA)) {
                    file.ProjectHeader.AutoAcceptExternalChanges = props12.getBoolean(Props.ACCEPT_EXTERNAL_DATA);
                }

                if (props12.m_map.ContainsKey(Props.CULTURE_IDENTIFIER)) {
                    // CULTURE_IDENTIFIER is applied first. The input culture below is used only if
                    // CultureID is still 0 after that, so a nonzero primary value always wins.
                    file.CultureID = props12.getShort(Props.CULTURE_IDENTIFIER);
                }

                if (props12.m_map.ContainsKey(Props.CULTURE_IDENTIFIER_INPUT) && file.CultureID == 0) {
                    file.CultureID = props12.getShort(Props.CULTURE_IDENTIFIER_INPUT);
                }

                if (props12.m_map.ContainsKey(Props.STANDARD_HOURS)) {
                    byte[] standardHoursData = (byte[])props12.m_map[Props.STANDARD_HOURS];
                    // Calendar parsing has its own catch. If processCalendarHours throws,
                    // m_baseStandardCalendar keeps its previous value and the method carries on
                    // with the later settings.
                    try {
                        MPXCalendar calendar = new MPXCalendar(file);
                        processCalendarHours(standardHoursData, calendar, 0);
                        // The calendar is assigned only after processCalendarHours returns, so a
                        // half-filled calendar is never stored.
                        file.m_baseStandardCalendar = calendar;
                    }
                    catch (Exception ex) {

                    }
                }

                //
                // Decode the default settings
                //

                processSubProjectsData(file, props12, TUID);

                // Subprojects are processed just before this point. A SubprojectNotFoundException
                // raised there skips all of the defaults, the currency settings and the aliases
                // below. These settings are read without ContainsKey checks, so they rely on what
                // the Props12 getters return for a missing key.
                DateTimeSettings dateTimeSettings = file.DateTimeSettings;
                dateTimeSettings.setDefaultStartTime = props12.getTime(Props.START_TIME);
                dateTimeSettings.setDefaultEndTime = props12.getTime(Props.END_TIME);

                DefaultSettings defaults = file.DefaultSettings;
                defaults.setDefaultDurationUnits = (TimeUnitsEnum)props12.getShort(Props.DURATION_UNITS);
                defaults.setDefaultDaysPerMonth = props12.getShort(Props.DAYS_PER_MONTH);
                // Hours per day and per week are stored in minutes and divided by 60. Example: 480
                // gives 8.0 hours per day, and 2400 gives 40.0 hours per week.
                defaults.setDefaultHoursInDay = props12.getInt(Props.HOURS_PER_DAY) / 60.0f;
                defaults.setDefaultHoursInWeek = props12.getInt(Props.HOURS_PER_WEEK) / 60.0f;
                // Both rates are built with TimeUnits.HOURS, so the stored doubles are treated as
                // per-hour amounts.
                defaults.setDefaultOvertimeRate = new MPXRate(props12.getDouble(Props.OVERTIME_RATE), TimeUnits.HOURS);
                defaults.setDefaultStandardRate = new MPXRate(props12.getDouble(Props.STANDARD_RATE), TimeUnits.HOURS);
                defaults.setSplitInProgressTasks = props12.getBoolean(Props.SPLIT_TASKS);
                defaults.setUpdatingTaskStatusUpdatesResourceStatus = props12.getBoolean(Props.TASK_UPDATES_RESOURCE);
                defaults.DefaultTaskType = (MPPTaskTypeEnum)props12.getShort(Props.TASK_TYPE);

                CurrencySettings currencySettings = file.CurrencySettings;
                currencySettings.CurrencyDigits = props12.getShort(Props.CURRENCY_DIGITS);
                currencySettings.CurrencySymbol = props12.getUnicodeString(Props.CURRENCY_SYMBOL);
                currencySettings.SymbolPosition = props12.getShort(Props.CURRENCY_PLACEMENT);
                // The currency fields must be set before the UpdateCurrencyFormat call that
                // follows, because that call builds the format from them.
                currencySettings.setCurrencyName(props12.getUnicodeString(Props.CURRENCY_NAME));

                //
                // Ensure that the currency format is up to date with the settings
                //
                file.UpdateCurrencyFormat("");

                //
                // Get the extended attribute details
                //
                DirectoryEntry taskDir = (DirectoryEntry)projectDir.getEntry("TBkndTask");
                // props12 now refers to the Props stream under TBkndTask, so from here on lookups
                // no longer see the project-level properties.
                props12 = new Props12(new DocumentInputStream((DocumentEntry)taskDir.getEntry("Props")));
                if (props12.m_map.ContainsKey(71303169)) {
                    byte[] extendedTaskAttributeData = (byte[])props12.m_map[71303169];
                    // This attribute block has a 4-byte count at offset 8, followed by 8-byte
                    // pairs from offset 12: an attribute word and then a string offset. Example: a
                    // count of 2 puts the pairs at bytes 12 to 19 and 20 to 27.
                    int offset = 8;

                    int itemCount = MPPUtility.getInt(extendedTaskAttributeData, offset);
                    offset += 4;

                    for (int x = 0; x < itemCount; x++) {
                        int extendedAttributeAttributes = MPPUtility.getInt(extendedTaskAttributeData, offset);
                        offset += 4;
                        int extendedAttributeStringOffset = MPPUtility.getInt(extendedTaskAttributeData, offset);
                        offset += 4;

                        // Each alias string starts 4 bytes after its stored offset. Example: a
                        // stored 100 is read at 104.
                        extendedAttributeStringOffset += 4;

                        String aliasName = MPPUtility.getUnicodeString(extendedTaskAttributeData, extendedAttributeStringOffset);
                        // The 0xFFFF mask keeps the 0x8000 flag bit inside the id. Example:
                        // 0x00008005 gives id 32773 and counts as custom, while 0x00000005 gives
                        // id 5 and is not custom.
                        int extendedAttributeAttributesID = (extendedAttributeAttributes & 0x0000FFFF);
                        bool extendedAttributeAttributesIsCustom = ((extendedAttributeAttributes & 0x00008000) == 0x00008000);

                        // Custom entries become new CustomFields in Task_Enterprise_Extra_Fields.
                        // Other entries only rename an existing Task_Custom_Fields field.
                        if (extendedAttributeAttributesIsCustom) {
                            CustomField tef = new CustomField();
                            tef.Name = aliasName;
                            file.Task_Enterprise_Extra_Fields.Add(extendedAttributeAttributesID, tef);
                        }
                        else {
                            Object o1 = file.Task_Custom_Fields[extendedAttributeAttributesID];
                            CustomField tef;

                            // The as cast lets a missing entry, or one that is not a CustomField,
                            // fall through without a rename.
                            tef = o1 as CustomField;
                            if (tef != null)
                                tef.Name = aliasName;
                        }
                    }
                }

                // These two steps run after the task aliases are applied and before the resource
                // Props is opened, so they see the renamed task fields.
                file.Outline_Code.ProcessProps();
                EnhancedCalendarViewUtils.AddEnhancedCalendarView(file);

                DirectoryEntry resourceDir = (DirectoryEntry)projectDir.getEntry("TBkndRsc");
                // The resource Props is parsed the same way, and the same key and layout are used
                // as for the task aliases above.
                props12 = new Props12(new DocumentInputStream((DocumentEntry)resourceDir.getEntry("Props")));
                if (props12.m_map.ContainsKey(71303169)) {
                    byte[] extendedResourceAttributeData = (byte[])props12.m_map[71303169];
                    int offset = 8;

                    int itemCount = MPPUtility.getInt(extendedResourceAttributeData, offset);
                    offset += 4;

                    for (int x = 0; x < itemCount; x++) {
                        int extendedAttributeAttributes = MPPUtility.getInt(extendedResourceAttributeData, offset);
                        offset += 4;
                        int extendedAttributeStringOffset = MPPUtility.getInt(extendedResourceAttributeData, offset);
                        offset += 4;
                        // As on the task side, the alias is read 4 bytes past the stored offset.
                        extendedAttributeStringOffset += 4;

                        String aliasName = MPPUtility.getUnicodeString(extendedResourceAttributeData, extendedAttributeStringOffset);
                        int extendedAttributeAttributesID = (extendedAttributeAttributes & 0x0000FFFF);
                        bool extendedAttributeAttributesIsCustom = ((extendedAttributeAttributes & 0x00008000) == 0x00008000);

                        if (extendedAttributeAttributesIsCustom) {
                            CustomField ref1 = new CustomField();
                            ref1.Name = aliasName;
                            // Custom resource entries are added to
                            // Resource_Enterprise_Extra_Fields under the id that still includes
                            // the 0x8000 bit.
                            file.Resource_Enterprise_Extra_Fields.Add(extendedAttributeAttributesID, ref1);
                        }
                        else {
                            // Here the table value is cast directly rather than with as, so only a
                            // null entry is skipped; a non-null value of another type makes the
                            // cast throw.
                            CustomField ref1 = (CustomField)file.Resource_Custom_Fields[extendedAttributeAttributesID];
                            if (ref1 != null)
                                ref1.Name = aliasName;
                        }
                    }
                }
            }
            catch (SubprojectNotFoundException ex) {
                // This is the only exception type passed on to the caller. Every other exception
                // is caught by the next handler and ends processing quietly.
                throw ex;
            }
            catch (Exception ex) {

            }
        }

        /// <summary>
        /// Returns a new array holding length bytes of data starting at offset. It is used to split
        /// custom field entries and indicator blocks out of their parent arrays.
        /// </summary>
        private static byte[] copyPropsBlock(byte[] data, int offset, int length) {
            // The range test subtracts length from data.Length instead of adding offset and
            // length, so two large values cannot overflow past int.MaxValue. Example: with 10
            // bytes, offset 4 and length 6 pass (4 > 4 is false), while length 7 throws (4 > 3).
            if (offset < 0 || length < 0 || offset > data.Length - length) {
                throw new ArgumentOutOfRangeException("offset");
            }
            // A length of zero passes the check and returns an empty array. The copy is separate
            // from data, so later changes to either one do not affect the other.
            byte[] block = new byte[length];
            Buffer.BlockCopy(data, offset, block, 0, length);
            return block;
        }
    }
}
