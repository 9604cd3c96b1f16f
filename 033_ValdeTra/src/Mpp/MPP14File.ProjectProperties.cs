/*
 * Reads a project's top-level property data and copies it into the MPPFile model: options, header
 * dates, culture, calendar and currency settings, custom field names and attributes, outline masks
 * and outline-code field records. processPropertyData parses the root "Props" document into a
 * Props12 map, then checks for keys one at a time and applies each value it finds. Most blocks run
 * only when their key is present, but the date-time, default and currency settings are read
 * without a presence check. After the root map, it opens the "Props" documents under the
 * "TBkndTask" and "TBkndRsc" directories to name task and resource fields and to collect
 * outline-code field records. Results go both to the file argument and to the mFile field, and
 * several steps depend on earlier ones having run. Any failure other than
 * SubprojectNotFoundException ends the parse silently, and the method returns whatever Props12 it
 * had built by then.
 */
namespace ValdeTra.Mpp
{
    using ValdeTra.poifs.filesystem;
    using ValdeTra.src.support.CalendarView;
    using ValdeTra.Support.Collections;
    using System;
    using System.Collections.Generic;

    internal partial class MPP14File
    {
        /// <summary>
        /// Returns the parsed root property map. It returns null when reading fails before Props12
        /// is built. Every step writes to the model as soon as it runs, so a failure partway
        /// through leaves the earlier settings applied and the later ones untouched.
        /// </summary>
        private Props12 processPropertyData(MPPFile file, DirectoryEntry projectDir)
        {
            // Starts as null so that the catch-all path returns null when the Props document
            // cannot be opened or parsed.
            Props12 defaultProps = null;
            // One try block covers the whole parse, so an exception in any section skips all the
            // sections after it.
            try
            {
                // The same "Props" entry is opened twice. The first stream supplies raw bytes for
                // Options, and Props12 then parses from a second DocumentInputStream that begins
                // at the start of the document.
                var documentEntry = (DocumentEntry)projectDir.getEntry("Props");
                var documentInputStream = new DocumentInputStream(documentEntry);
                // The buffer is sized to the full stream length, and a single Read call fills it.
                // The length is cast to int for the count argument.
                var buffer = new byte[documentInputStream.Length];
                documentInputStream.Read(buffer, 0, (int)documentInputStream.Length);
                // Options receives the unparsed bytes of the whole document, separate from the
                // keyed map that Props12 builds next.
                file.Options = new Options(buffer);
                defaultProps = new Props12(new DocumentInputStream((DocumentEntry)projectDir.getEntry("Props")));

                // These locals are shared by the agile block and the GUID block below. Each block
                // assigns them before using them.
                byte[] destinationArray;
                System.Guid guid;

                // HadAgile is set whenever this key exists, even if the stored value is out of
                // range. The methodology comes from the first short of the value.
                if (defaultProps.m_map.ContainsKey(37753823))
                {
                    this.mFile.HadAgile = true;
                    destinationArray = (byte[])defaultProps.m_map[37753823];
                    var agileMethodology = MPPUtility.getShort(destinationArray, 0);
                    // Only 0 and 1 are cast straight to AgileMethodologies. Any other stored
                    // number, for example 2 or -1, is mapped to None instead.
                    if ((agileMethodology == 0) || (agileMethodology == 1))
                    {
                        this.mFile.AgileMethodology = (MPPFile.AgileMethodologies)agileMethodology;
                    }
                    else
                    {
                        this.mFile.AgileMethodology = MPPFile.AgileMethodologies.None;
                    }
                }

                // The stored boolean is negated, so a stored true leaves UnassignedCollapsed
                // false.
                if (defaultProps.m_map.ContainsKey(Props.UNASSIGNED_COLLAPSED))
                {
                    file.UnassignedCollapsed = !defaultProps.getBoolean(Props.UNASSIGNED_COLLAPSED);
                }

                // The value is read with the map's timestamp reader and stored on the header as
                // the agile custom date.
                if (defaultProps.m_map.ContainsKey(37753824))
                {
                    file.ProjectHeader.AgileCustomDate = defaultProps.getTimestamp(37753824);
                }

                // The Guid(byte[]) constructor needs exactly 16 bytes. Any other length throws,
                // and the outer catch then abandons every later section. Both flags are assigned
                // whenever the key exists, so a GUID that matches neither fixed value sets both
                // flags false.
                if (defaultProps.m_map.ContainsKey(Props.GUID))
                {
                    // The raw bytes are turned directly into a System.Guid, with no offset or
                    // length handling.
                    destinationArray = (byte[])defaultProps.m_map[Props.GUID];
                    guid = new System.Guid(destinationArray);
                    // Each flag is a plain equality test against one fixed GUID. The two
                    // comparisons are independent of each other.
                    mFile.IsFromHPP = guid.Equals(new System.Guid("{51c4ee9b-d9d2-e411-a0a7-00236caddcf3}"));
                    mFile.IsFromXMain = guid.Equals(new System.Guid("{fe090c7c-7aec-42fe-9452-ad0aa8643d28}"));
                }

                // The task custom field names are stored as a run of null-terminated UTF-16
                // strings. A string's position in the run, not any id stored beside it, decides
                // which task custom field it names.
                if (defaultProps.m_map.ContainsKey(Props.TASK_CUSTOM_FIELDS_NAMES))
                {
                    // index is the byte position in the blob, and nameNumber is the 1-based
                    // position of the string just read.
                    var index = 0;
                    var fieldNames = (byte[])defaultProps.m_map[Props.TASK_CUSTOM_FIELDS_NAMES];
                    var fieldName = "";
                    var nameNumber = 0;
                    // The loop ends once index reaches or passes the blob length. A final string
                    // without a terminator is still read as far as the helper allows.
                    while (index < fieldNames.Length)
                    {
                        fieldName = MPPUtility.getUnicodeString(fieldNames, index);
                        // Each string takes two bytes per character plus a two-byte terminator.
                        // For example, "Cost" uses (4 + 1) * 2 = 10 bytes, so the next string
                        // starts 10 bytes later.
                        index += (fieldName.Length + 1) * 2;
                        // The counter advances for every string, empty ones included, so empty
                        // slots keep the positions of the names after them aligned.
                        nameNumber++;
                        // An empty string still uses a position but renames nothing.
                        if ((fieldName != null) && (fieldName != ""))
                        {
                            var id = -1;
                            // This maps string positions to task custom field ids. For example,
                            // the 119th string names field 51 and the 139th names field 282.
                            // Positions with no case, such as 149, 161 or anything below 119,
                            // leave id at -1 and are skipped.
                            switch (nameNumber)
                            {
                                case 119:
                                    id = 51;
                                    break;

                                case 120:
                                    id = 54;
                                    break;

                                case 121:
                                    id = 57;
                                    break;

                                case 122:
                                    id = 60;
                                    break;

                                case 123:
                                    id = 63;
                                    break;

                                case 124:
                                    id = 66;
                                    break;

                                case 125:
                                    id = 67;
                                    break;

                                case 126:
                                    id = 68;
                                    break;

                                case 127:
                                    id = 69;
                                    break;

                                case 128:
                                    id = 70;
                                    break;

                                case 129:
                                    id = 52;
                                    break;

                                case 130:
                                    id = 53;
                                    break;

                                case 131:
                                    id = 55;
                                    break;

                                case 132:
                                    id = 56;
                                    break;

                                case 133:
                                    id = 58;
                                    break;

                                case 134:
                                    id = 59;
                                    break;

                                case 135:
                                    id = 61;
                                    break;

                                case 136:
                                    id = 62;
                                    break;

                                case 137:
                                    id = 64;
                                    break;

                                case 138:
                                    id = 65;
                                    break;

                                case 139:
                                    id = 282;
                                    break;

                                case 140:
                                    id = 283;
                                    break;

                                case 141:
                                    id = 284;
                                    break;

                                case 142:
                                    id = 285;
                                    break;

                                case 143:
                                    id = 286;
                                    break;

                                case 144:
                                    id = 287;
                                    break;

                                case 145:
                                    id = 288;
                                    break;

                                case 146:
                                    id = 289;
                                    break;

                                case 147:
                                    id = 290;
                                    break;

                                case 148:
                                    id = 291;
                                    break;

                                // From 160 to 178 only the even positions map to an id. The odd
                                // positions between them are skipped.
                                case 150:
                                    id = 87;
                                    break;

                                case 151:
                                    id = 88;
                                    break;

                                case 152:
                                    id = 89;
                                    break;

                                case 153:
                                    id = 90;
                                    break;

                                case 154:
                                    id = 91;
                                    break;

                                case 155:
                                    id = 302;
                                    break;

                                case 156:
                                    id = 303;
                                    break;

                                case 157:
                                    id = 304;
                                    break;

                                case 158:
                                    id = 305;
                                    break;

                                case 159:
                                    id = 306;
                                    break;

                                case 160:
                                    id = 103;
                                    break;

                                case 162:
                                    id = 104;
                                    break;

                                case 164:
                                    id = 105;
                                    break;

                                case 166:
                                    id = 275;
                                    break;

                                case 168:
                                    id = 276;
                                    break;

                                case 170:
                                    id = 277;
                                    break;

                                case 172:
                                    id = 278;
                                    break;

                                case 174:
                                    id = 279;
                                    break;

                                case 176:
                                    id = 280;
                                    break;

                                case 178:
                                    id = 281;
                                    break;

                                case 185:
                                    id = 265;
                                    break;

                                case 186:
                                    id = 266;
                                    break;

                                case 187:
                                    id = 267;
                                    break;

                                case 188:
                                    id = 268;
                                    break;

                                case 189:
                                    id = 269;
                                    break;

                                case 190:
                                    id = 270;
                                    break;

                                case 191:
                                    id = 271;
                                    break;

                                case 192:
                                    id = 272;
                                    break;

                                case 193:
                                    id = 273;
                                    break;

                                case 194:
                                    id = 274;
                                    break;

                                case 195:
                                    id = 317;
                                    break;

                                case 196:
                                    id = 318;
                                    break;

                                case 197:
                                    id = 319;
                                    break;

                                case 198:
                                    id = 320;
                                    break;

                                case 199:
                                    id = 321;
                                    break;

                                case 200:
                                    id = 322;
                                    break;

                                case 201:
                                    id = 323;
                                    break;

                                case 202:
                                    id = 324;
                                    break;

                                case 203:
                                    id = 325;
                                    break;

                                case 204:
                                    id = 326;
                                    break;

                                case 205:
                                    id = 327;
                                    break;

                                case 206:
                                    id = 328;
                                    break;

                                case 207:
                                    id = 329;
                                    break;

                                case 208:
                                    id = 330;
                                    break;

                                case 209:
                                    id = 331;
                                    break;

                                case 210:
                                    id = 332;
                                    break;

                                case 211:
                                    id = 333;
                                    break;

                                case 212:
                                    id = 334;
                                    break;

                                case 213:
                                    id = 335;
                                    break;

                                case 214:
                                    id = 336;
                                    break;

                                case 215:
                                    id = 307;
                                    break;

                                case 216:
                                    id = 308;
                                    break;

                                case 217:
                                    id = 309;
                                    break;

                                case 218:
                                    id = 310;
                                    break;

                                case 219:
                                    id = 311;
                                    break;

                                case 220:
                                    id = 312;
                                    break;

                                case 221:
                                    id = 313;
                                    break;

                                case 222:
                                    id = 314;
                                    break;

                                case 223:
                                    id = 315;
                                    break;

                                case 224:
                                    id = 316;
                                    break;

                                // Positions 228 to 237 map to every second id, from 416 to 434.
                                // This is the same id range that the outline-code property scan
                                // further down keeps for tasks.
                                case 228:
                                    id = 416;
                                    break;

                                case 229:
                                    id = 418;
                                    break;

                                case 230:
                                    id = 420;
                                    break;

                                case 231:
                                    id = 422;
                                    break;

                                case 232:
                                    id = 424;
                                    break;

                                case 233:
                                    id = 426;
                                    break;

                                case 234:
                                    id = 428;
                                    break;

                                case 235:
                                    id = 430;
                                    break;

                                case 236:
                                    id = 432;
                                    break;

                                case 237:
                                    id = 434;
                                    break;

                                case 238:
                                    id = 72;
                                    break;

                                case 239:
                                    id = 73;
                                    break;

                                case 240:
                                    id = 74;
                                    break;

                                case 241:
                                    id = 75;
                                    break;

                                case 242:
                                    id = 76;
                                    break;

                                case 243:
                                    id = 77;
                                    break;

                                case 244:
                                    id = 78;
                                    break;

                                case 245:
                                    id = 79;
                                    break;

                                case 246:
                                    id = 80;
                                    break;

                                case 247:
                                    id = 81;
                                    break;

                                case 248:
                                    id = 292;
                                    break;

                                case 249:
                                    id = 293;
                                    break;

                                case 250:
                                    id = 294;
                                    break;

                                case 251:
                                    id = 295;
                                    break;

                                case 252:
                                    id = 296;
                                    break;

                                case 253:
                                    id = 297;
                                    break;

                                case 254:
                                    id = 298;
                                    break;

                                case 255:
                                    id = 299;
                                    break;

                                case 256:
                                    id = 300;
                                    break;

                                case 257:
                                    id = 301;
                                    break;

                                case 279:
                                    id = 106;
                                    break;

                                case 280:
                                    id = 107;
                                    break;

                                case 281:
                                    id = 108;
                                    break;

                                case 282:
                                    id = 258;
                                    break;

                                case 283:
                                    id = 259;
                                    break;

                                case 284:
                                    id = 260;
                                    break;

                                case 285:
                                    id = 261;
                                    break;

                                case 286:
                                    id = 262;
                                    break;

                                case 287:
                                    id = 263;
                                    break;

                                case 288:
                                    id = 264;
                                    break;
                            }

                            // Only positions listed in the switch reach this line. The cast
                            // assumes Task_Custom_Fields holds a CustomField under every mapped
                            // id.
                            if (id != -1)
                            {
                                ((CustomField)file.Task_Custom_Fields[id]).Name = fieldName;
                            }
                        }
                    }
                }

                // The resource custom field names use the same string-run format as the task
                // names. The positions here map to ids in Resource_Custom_Fields.
                if (defaultProps.m_map.ContainsKey(Props.RESOURCE_CUSTOM_FIELDS_NAMES))
                {
                    // These have the same meaning as in the task loop: byte position, 1-based
                    // string position and the current name.
                    var index = 0;
                    var fieldNames = (byte[])defaultProps.m_map[Props.RESOURCE_CUSTOM_FIELDS_NAMES];
                    var fieldName = "";
                    var nameNumber = 0;
                    // The loop stops when index reaches the blob length.
                    while (index < fieldNames.Length)
                    {
                        fieldName = MPPUtility.getUnicodeString(fieldNames, index);
                        // The step is (length + 1) * 2 bytes. An empty string therefore still
                        // moves the index by two bytes.
                        index += (fieldName.Length + 1) * 2;
                        // The count includes empty strings, so later positions stay aligned.
                        nameNumber++;
                        // Only non-empty names go on to the position lookup.
                        if ((fieldName != null) && (fieldName != ""))
                        {
                            var id = -1;
                            // This maps string positions to resource field ids. For example,
                            // position 53 names field 8 and position 55 names field 30. Positions
                            // below 53, positions 133 to 145, positions 186 to 207, and positions
                            // above 217 have no case and are ignored.
                            switch (nameNumber)
                            {
                                case 53:
                                    id = 8;
                                    break;

                                case 54:
                                    id = 9;
                                    break;

                                case 55:
                                    id = 30;
                                    break;

                                case 56:
                                    id = 31;
                                    break;

                                case 57:
                                    id = 32;
                                    break;

                                case 58:
                                    id = 97;
                                    break;

                                case 59:
                                    id = 98;
                                    break;

                                case 60:
                                    id = 99;
                                    break;

                                case 61:
                                    id = 100;
                                    break;

                                case 62:
                                    id = 101;
                                    break;

                                case 63:
                                    id = 225;
                                    break;

                                case 64:
                                    id = 226;
                                    break;

                                case 65:
                                    id = 227;
                                    break;

                                case 66:
                                    id = 228;
                                    break;

                                case 67:
                                    id = 229;
                                    break;

                                case 68:
                                    id = 230;
                                    break;

                                case 69:
                                    id = 231;
                                    break;

                                case 70:
                                    id = 232;
                                    break;

                                case 71:
                                    id = 233;
                                    break;

                                case 72:
                                    id = 234;
                                    break;

                                case 73:
                                    id = 235;
                                    break;

                                case 74:
                                    id = 236;
                                    break;

                                case 75:
                                    id = 237;
                                    break;

                                case 76:
                                    id = 238;
                                    break;

                                case 77:
                                    id = 239;
                                    break;

                                case 78:
                                    id = 240;
                                    break;

                                case 79:
                                    id = 241;
                                    break;

                                case 80:
                                    id = 242;
                                    break;

                                case 81:
                                    id = 243;
                                    break;

                                case 82:
                                    id = 244;
                                    break;

                                case 83:
                                    id = 102;
                                    break;

                                // The cases from 83 to 102 are listed in interleaved order, but
                                // each position still has exactly one id. For example, 84 maps to
                                // 103 and 94 maps to 108.
                                case 93:
                                    id = 107;
                                    break;

                                case 84:
                                    id = 103;
                                    break;

                                case 94:
                                    id = 108;
                                    break;

                                case 85:
                                    id = 104;
                                    break;

                                case 95:
                                    id = 109;
                                    break;

                                case 86:
                                    id = 105;
                                    break;

                                case 96:
                                    id = 110;
                                    break;

                                case 87:
                                    id = 106;
                                    break;

                                case 97:
                                    id = 111;
                                    break;

                                case 88:
                                    id = 220;
                                    break;

                                case 98:
                                    id = 190;
                                    break;

                                case 89:
                                    id = 221;
                                    break;

                                case 99:
                                    id = 191;
                                    break;

                                case 90:
                                    id = 222;
                                    break;

                                case 100:
                                    id = 192;
                                    break;

                                case 91:
                                    id = 223;
                                    break;

                                case 101:
                                    id = 193;
                                    break;

                                case 92:
                                    id = 224;
                                    break;

                                case 102:
                                    id = 194;
                                    break;

                                case 103:
                                    id = 112;
                                    break;

                                case 104:
                                    id = 113;
                                    break;

                                case 105:
                                    id = 114;
                                    break;

                                case 106:
                                    id = 115;
                                    break;

                                case 107:
                                    id = 116;
                                    break;

                                case 108:
                                    id = 205;
                                    break;

                                case 109:
                                    id = 206;
                                    break;

                                case 110:
                                    id = 207;
                                    break;

                                case 111:
                                    id = 208;
                                    break;

                                case 112:
                                    id = 209;
                                    break;

                                case 113:
                                    id = 210;
                                    break;

                                case 114:
                                    id = 211;
                                    break;

                                case 115:
                                    id = 212;
                                    break;

                                case 116:
                                    id = 213;
                                    break;

                                case 117:
                                    id = 214;
                                    break;

                                case 118:
                                    id = 215;
                                    break;

                                case 119:
                                    id = 216;
                                    break;

                                case 120:
                                    id = 217;
                                    break;

                                case 121:
                                    id = 218;
                                    break;

                                case 122:
                                    id = 219;
                                    break;

                                case 123:
                                    id = 117;
                                    break;

                                case 124:
                                    id = 118;
                                    break;

                                case 125:
                                    id = 119;
                                    break;

                                case 126:
                                    id = 183;
                                    break;

                                case 127:
                                    id = 184;
                                    break;

                                case 128:
                                    id = 185;
                                    break;

                                case 129:
                                    id = 186;
                                    break;

                                case 130:
                                    id = 187;
                                    break;

                                case 131:
                                    id = 188;
                                    break;

                                case 132:
                                    id = 189;
                                    break;

                                case 146:
                                    id = 173;
                                    break;

                                case 147:
                                    id = 174;
                                    break;

                                case 148:
                                    id = 175;
                                    break;

                                case 149:
                                    id = 176;
                                    break;

                                case 150:
                                    id = 177;
                                    break;

                                case 151:
                                    id = 178;
                                    break;

                                case 152:
                                    id = 179;
                                    break;

                                case 153:
                                    id = 180;
                                    break;

                                case 154:
                                    id = 181;
                                    break;

                                case 155:
                                    id = 182;
                                    break;

                                // Positions 156 to 165 map to every second id, from 278 to 296.
                                // This is the same range that the resource outline-code property
                                // scan keeps.
                                case 156:
                                    id = 278;
                                    break;

                                case 157:
                                    id = 280;
                                    break;

                                case 158:
                                    id = 282;
                                    break;

                                case 159:
                                    id = 284;
                                    break;

                                case 160:
                                    id = 286;
                                    break;

                                case 161:
                                    id = 288;
                                    break;

                                case 162:
                                    id = 290;
                                    break;

                                case 163:
                                    id = 292;
                                    break;

                                case 164:
                                    id = 294;
                                    break;

                                case 165:
                                    id = 296;
                                    break;

                                case 166:
                                    id = 127;
                                    break;

                                case 167:
                                    id = 128;
                                    break;

                                case 168:
                                    id = 129;
                                    break;

                                case 169:
                                    id = 130;
                                    break;

                                case 170:
                                    id = 131;
                                    break;

                                case 171:
                                    id = 132;
                                    break;

                                case 172:
                                    id = 133;
                                    break;

                                case 173:
                                    id = 134;
                                    break;

                                case 174:
                                    id = 135;
                                    break;

                                case 175:
                                    id = 126;
                                    break;

                                case 176:
                                    id = 195;
                                    break;

                                case 177:
                                    id = 196;
                                    break;

                                case 178:
                                    id = 197;
                                    break;

                                case 179:
                                    id = 198;
                                    break;

                                case 180:
                                    id = 199;
                                    break;

                                case 181:
                                    id = 200;
                                    break;

                                case 182:
                                    id = 201;
                                    break;

                                case 183:
                                    id = 202;
                                    break;

                                case 184:
                                    id = 203;
                                    break;

                                case 185:
                                    id = 204;
                                    break;

                                case 208:
                                    id = 123;
                                    break;

                                case 209:
                                    id = 124;
                                    break;

                                case 210:
                                    id = 125;
                                    break;

                                case 211:
                                    id = 166;
                                    break;

                                case 212:
                                    id = 167;
                                    break;

                                case 213:
                                    id = 168;
                                    break;

                                case 214:
                                    id = 169;
                                    break;

                                case 215:
                                    id = 170;
                                    break;

                                case 216:
                                    id = 171;
                                    break;

                                case 217:
                                    id = 172;
                                    break;
                            }

                            // Only mapped positions are applied. The cast assumes
                            // Resource_Custom_Fields holds a CustomField under each mapped id.
                            if (id != -1)
                            {
                                ((CustomField)file.Resource_Custom_Fields[id]).Name = fieldName;
                            }
                        }
                    }
                }

                // This block holds one attribute block per custom field. It starts with an 8-byte
                // header, the end offset of the data as an int at 0 and the entry count as an int
                // at 4, followed by 8-byte entries of field key and block start offset.
                if (defaultProps.m_map.ContainsKey(Props.CUSTOM_FIELDS_PROPS))
                {
                    // Entry i begins at byte 8 + i * 8. For example, the third entry (i = 2) is at
                    // byte 24, with its key at 24 and its offset at 28.
                    var entriesOffset = 8;
                    // The table is ordered by field key, and block lengths come from that order.
                    var tables = new SortedList();
                    var propsData = (byte[])defaultProps.m_map[Props.CUSTOM_FIELDS_PROPS];
                    var dataEnd = MPPUtility.getInt(propsData, 0);
                    var entryCount = MPPUtility.getInt(propsData, 4);
                    // When the count is zero or negative, nothing is added, and the loop further
                    // down finds an empty table.
                    if (entryCount > 0)
                    {
                        for (var i = 0; i < entryCount; i++)
                        {
                            var fieldKey = MPPUtility.getInt(propsData, entriesOffset + (i * 8));
                            var blockOffset = MPPUtility.getInt(propsData, entriesOffset + ((i * 8) + 4));
                            // A duplicate key in the header causes Add to fail, and the outer
                            // catch then ends the parse.
                            tables.Add(fieldKey, blockOffset);
                        }

                        // This sentinel key sorts after every real int key and carries the data
                        // end offset, so the last real block also has a next entry to end against.
                        tables.Add(int.MaxValue, dataEnd);
                        // A block runs from its own offset to the offset of the next key in sorted
                        // order. For example, with 3→24, 5→40 and the sentinel →60, block 3 is
                        // bytes 24 to 40 (16 bytes) and block 5 is bytes 40 to 60 (20 bytes).
                        for (var i = 0; i < entryCount; i++)
                        {
                            // The sort is by key alone, so the blocks must be laid out in
                            // ascending key order for these lengths to be positive.
                            var fieldKey = (int)tables.GetKey(i);
                            var blockStart = (int)tables[fieldKey];
                            var blockEnd = (int)tables.GetByIndex(i + 1);
                            var blockLength = blockEnd - blockStart;
                            // A block that starts before 0, has a negative length, or runs past
                            // the buffer makes the method throw. The outer catch absorbs the
                            // exception, so all the remaining sections are skipped. The long cast
                            // keeps the bound check from overflowing.
                            if ((blockStart < 0) || (blockLength < 0) || ((long)blockStart + blockLength > propsData.Length))
                            {
                                throw new ArgumentOutOfRangeException(nameof(blockLength));
                            }

                            var fieldBlock = new byte[blockLength];
                            Buffer.BlockCopy(propsData, blockStart, fieldBlock, 0, blockLength);
                            // The same key now holds the copied block bytes instead of the offset.
                            // Keys are not added or removed during the loop, so index positions
                            // stay stable.
                            tables[fieldKey] = fieldBlock;
                        }

                        // The sentinel is removed so that only real field keys reach the attribute
                        // loop.
                        tables.Remove(int.MaxValue);
                    }

                    foreach (KeyValuePair<object, object> entry in tables)
                    {
                        // Keys with any of the top four bits set are skipped without being
                        // applied.
                        if (((int)entry.Key & 0xf0000000) != 0)
                        {
                            continue;
                        }

                        // The low 16 bits give the field id. When both bits of 0x0C000000 are set,
                        // the field is a resource field. For example, key 0x0C000010 selects
                        // resource field 16, and 0x04000010 selects task field 16.
                        var fieldId = (int)entry.Key & 0xffff;
                        var isResourceField = ((int)entry.Key & 0xc000000) == 0xc000000;
                        // The cast assumes the chosen collection holds a CustomField at this id.
                        var customField = (CustomField)(isResourceField ? file.Resource_Custom_Fields[fieldId] : file.Task_Custom_Fields[fieldId]);
                        var data = (byte[])entry.Value;
                        // Byte 0 holds attribute flags and byte 2 holds the rollup kind.
                        var attributeFlags = MPPUtility.getByte(data, 0);
                        var rollupParam = MPPUtility.getByte(data, 2);
                        // The flags are tested in order, and a later bit overwrites an earlier
                        // one. With both 0x10 and 0x20 set, the attribute ends as ValueList. With
                        // both 0x40 and 0x80 set, the calculation ends as UseFormula.
                        if ((attributeFlags & 0x10) != 0)
                        {
                            customField.CustomAttribute = CustomField.CustomAttributes.Formula;
                        }

                        if ((attributeFlags & 0x20) != 0)
                        {
                            customField.CustomAttribute = CustomField.CustomAttributes.ValueList;
                        }

                        if ((attributeFlags & 0x40) != 0)
                        {
                            customField.Calculation = CustomField.Calculations.Rollup;
                        }

                        if ((attributeFlags & 0x80) != 0)
                        {
                            customField.Calculation = CustomField.Calculations.UseFormula;
                        }

                        // The rollup is always assigned from byte 2, whatever the calculation
                        // flags say.
                        customField.Rollup = (CustomField.Rollups)rollupParam;
                        // Bit 0x02 turns graphical indicators on. A clear bit leaves Value as it
                        // was.
                        if ((attributeFlags & 2) != 0)
                        {
                            customField.Value = CustomField.Values.GraphicalIndicators;
                        }

                        // Indicators are rebuilt whenever Value is GraphicalIndicators, including
                        // when an earlier setting made it so and bit 0x02 is clear. Bit 0x01 sets
                        // ShowValues.
                        if (customField.Value == CustomField.Values.GraphicalIndicators)
                        {
                            customField.Indicators = new GraphicalIndicators(fieldId, isResourceField)
                            {
                                ShowValues = (attributeFlags & 1) != 0
                            };
                            // There are three criteria groups. The start offsets are ints at bytes
                            // 20, 24 and 28, and each group ends at the next int, so the int at 32
                            // ends the third group. For example, 100 at byte 20 and 140 at byte 24
                            // give a first group of 40 bytes.
                            for (var criteriaIndex = 0; criteriaIndex < 3; criteriaIndex++)
                            {
                                var rowStart = MPPUtility.getInt(data, (criteriaIndex * 4) + 20);
                                var rowEnd = MPPUtility.getInt(data, ((criteriaIndex + 1) * 4) + 20);
                                var rowSize = rowEnd - rowStart;
                                // A group that is empty or out of range is skipped, so that group
                                // gets no rows.
                                if ((rowSize <= 0) || (rowStart < 0) || ((long)rowStart + rowSize > data.Length))
                                {
                                    continue;
                                }

                                var offset = 0;
                                // The group is copied out so that the row offsets below count from
                                // zero within the group.
                                var criteriaData = new byte[rowSize];
                                Buffer.BlockCopy(data, rowStart, criteriaData, 0, rowSize);
                                // Rows are parsed back to back until the group is used up. Each
                                // row is an image id (4 bytes), then a test type (4 bytes), then
                                // as many values as GetValuesCount returns for that test.
                                while (offset < rowSize)
                                {
                                    // The row list for this group is fetched from
                                    // Indicators.Criterias each time, and each new row is added to
                                    // it before its fields are filled in.
                                    var criteriaRows = (ArrayList)customField.Indicators.Criterias[criteriaIndex];
                                    var row = new GraphicalIndicators.Row();
                                    criteriaRows.Add(row);
                                    row.ImageID = MPPUtility.getInt(criteriaData, offset);
                                    offset += 4;
                                    row.Test = (GraphicalIndicators.TestTypes)MPPUtility.getInt(criteriaData, offset);
                                    offset += 4;
                                    // The number of operands comes from the test type, not from
                                    // the data. Each operand starts with a 4-byte value type.
                                    var valuesCount = GraphicalIndicators.GetValuesCount(row.Test);
                                    for (var i = 0; i < valuesCount; i++)
                                    {
                                        var rowValue = new GraphicalIndicators.Value();
                                        row.Values.Add(rowValue);
                                        rowValue.ValueType = (GraphicalIndicators.Value.ValueTypes)MPPUtility.getInt(criteriaData, offset);
                                        offset += 4;
                                        switch (rowValue.ValueType)
                                        {
                                            // A field reference is read as a short but takes four
                                            // bytes.
                                            case GraphicalIndicators.Value.ValueTypes.FIELD:
                                                rowValue.Data = MPPUtility.getShort(criteriaData, offset);
                                                offset += 4;
                                                break;

                                            // A literal value has a 2-byte data type followed by a
                                            // payload whose size depends on that type.
                                            case GraphicalIndicators.Value.ValueTypes.VALUE:
                                                {
                                                    var type = (GraphicalIndicators.Value.DataTypes)MPPUtility.getShort(criteriaData, offset);
                                                    offset += 2;
                                                    switch (type)
                                                    {
                                                        // Sizes per type: BOOL reads one byte and moves 2,
                                                        // DATE reads at +2 and moves 4, DECIMAL reads a
                                                        // double and moves 8, DURATION reads an int and
                                                        // moves 6, and STRING moves by (length + 1) * 2.
                                                        case GraphicalIndicators.Value.DataTypes.BOOL:
                                                            rowValue.Data = MPPUtility.getByte(criteriaData, offset);
                                                            offset += 2;
                                                            break;

                                                        case GraphicalIndicators.Value.DataTypes.DATE:
                                                            rowValue.Data = MPPUtility.getDate(criteriaData, offset + 2);
                                                            offset += 4;
                                                            break;

                                                        case GraphicalIndicators.Value.DataTypes.DECIMAL:
                                                            rowValue.Data = MPPUtility.getDouble(criteriaData, offset);
                                                            offset += 8;
                                                            break;

                                                        case GraphicalIndicators.Value.DataTypes.DURATION:
                                                            rowValue.Data = MPPUtility.getInt(criteriaData, offset);
                                                            offset += 6;
                                                            break;

                                                        // For example, the string "Late" moves the offset by
                                                        // (4 + 1) * 2 = 10 bytes.
                                                        case GraphicalIndicators.Value.DataTypes.STRING:
                                                            rowValue.Data = MPPUtility.getUnicodeString(criteriaData, offset);
                                                            offset += (((string)rowValue.Data).Length + 1) * 2;
                                                            break;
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

                // Only the row count is taken from this value, as a short at its start. The code
                // appends that many empty rows to the existing WBS code rows.
                if (defaultProps.m_map.ContainsKey(Props.WBS_DEFINE_CODE))
                {
                    var allCodes = (byte[])defaultProps.m_map[Props.WBS_DEFINE_CODE];
                    // A count of zero or less adds no rows.
                    var numberOfRows = MPPUtility.getShort(allCodes);

                    for (var loop = 0; loop < numberOfRows; loop++)
                    {
                        var d = new WBSCode.Row();
                        file.WBS_Code.Rows.Add(d);
                    }
                }

                // This reads the outline code mask table. A count or marker int sits at byte 16,
                // and when it equals -16777216 a 20-byte section is skipped before the real count.
                if (defaultProps.m_map.ContainsKey(Props.OUTLINE_MASK))
                {
                    OutlineCode.MaskCode code = null;
                    var data = (byte[])defaultProps.m_map[Props.OUTLINE_MASK];
                    // Without the marker, the count is at byte 20 and the entries start at 24.
                    // With the marker, the count is at 40 and the entries start at 44.
                    var offset = 16;
                    var itemCount = MPPUtility.getInt(data, offset);
                    if (itemCount == -16777216)
                    {
                        offset += 20;
                    }

                    offset += 4;
                    // When too few bytes remain, the count defaults to 0, and only the raw data
                    // and processing steps below still run.
                    itemCount = offset < data.Length - 4 ? MPPUtility.getInt(data, offset) : 0;
                    offset += 4;
                    for (var loop = 0; loop < itemCount; ++loop)
                    {
                        // Each mask entry is 12 bytes: sequence (short), length (short), then a
                        // separator string starting at +4. Levels are 1-based, while table keys
                        // are 0-based.
                        code = new OutlineCode.MaskCode
                        {
                            Level = loop + 1,
                            Sequence = MPPUtility.getShort(data, offset),
                            Length = MPPUtility.getShort(data, offset + 2),
                            Separator = MPPUtility.getUnicodeString(data, offset + 4)
                        };
                        // Entry n is stored under key n, for example the first mask under key 0
                        // with Level 1.
                        file.Outline_Code.MaskTable.Add(loop, code);
                        offset += 12;
                    }

                    // ProcessCodes is called only after MaskTable and MaskData are both set.
                    file.Outline_Code.MaskData = data;
                    file.Outline_Code.ProcessCodes();
                }

                // The project name and calendar name are copied to the header only when their keys
                // exist.
                if (defaultProps.m_map.ContainsKey(Props.NAME))
                {
                    file.ProjectHeader.ProjectTab = defaultProps.getUnicodeString(Props.NAME);
                }

                if (defaultProps.m_map.ContainsKey(Props.CALENDAR))
                {
                    file.ProjectHeader.Calendar = defaultProps.getUnicodeString(Props.CALENDAR);
                }

                if (defaultProps.m_map.ContainsKey(Props.START))
                {
                    // START sets both StartDate and SavedStartDate. FINISH sets only
                    // SavedFinishDate, so FinishDate keeps whatever value it already had.
                    file.ProjectHeader.StartDate = file.ProjectHeader.SavedStartDate = defaultProps.getTimestamp(Props.START);
                }

                if (defaultProps.m_map.ContainsKey(Props.FINISH))
                {
                    file.ProjectHeader.SavedFinishDate = defaultProps.getTimestamp(Props.FINISH);
                }

                // IsFirst is cleared only when both StartDate and FinishDate differ from
                // default(DateTime). It is never set back to true here.
                if ((file.ProjectHeader.StartDate != new DateTime()) && (file.ProjectHeader.FinishDate != new DateTime()))
                {
                    file.ProjectHeader.IsFirst = false;
                }

                if (defaultProps.m_map.ContainsKey(Props.DATE_CREATED))
                {
                    file.ProjectHeader.DateCreated = defaultProps.getTimestamp(Props.DATE_CREATED);
                }

                if (defaultProps.m_map.ContainsKey(Props.DATE_LAST_UPDATED))
                {
                    file.ProjectHeader.DateLastUpdated = defaultProps.getTimestamp(Props.DATE_LAST_UPDATED);
                }

                // This needs DateLastUpdated to have been read above. The build value is the
                // number of minutes past midnight, for example 14:35 gives 14 * 60 + 35 = 875.
                // After that, the stored date loses its time of day.
                if (mFile.IsFromHPP)
                {
                    var minutesIntoDay = (file.ProjectHeader.DateLastUpdated.Hour * 60) + file.ProjectHeader.DateLastUpdated.Minute;
                    this.mFile.ApplicationBuild = minutesIntoDay.ToString();
                    this.mFile.ApplicationName = "Project Plan 365";

                    var date = file.ProjectHeader.DateLastUpdated.Date;
                    // The time part is removed only after ApplicationBuild has been taken from it,
                    // so the order of these steps matters.
                    file.ProjectHeader.DateLastUpdated = date.Date;
                }

                // Critical slack, status date, week start, fiscal year and the external link flags
                // are each copied only when their key exists.
                if (defaultProps.m_map.ContainsKey(Props.CRITICAL_SLACK_DAYS))
                {
                    file.CriticalSlackDays = defaultProps.getInt(Props.CRITICAL_SLACK_DAYS);
                }

                if (defaultProps.m_map.ContainsKey(Props.DATE_STATUS))
                {
                    file.ProjectHeader.StatusDate = defaultProps.getTimestamp(Props.DATE_STATUS);
                }

                if (defaultProps.m_map.ContainsKey(Props.WEEK_START_DAY))
                {
                    file.ProjectHeader.WeekStartDay = defaultProps.getShort(Props.WEEK_START_DAY);
                }

                if (defaultProps.m_map.ContainsKey(Props.FISCAL_YEAR_START))
                {
                    file.ProjectHeader.FiscalYear = defaultProps.getShort(Props.FISCAL_YEAR_START);
                }

                if (defaultProps.m_map.ContainsKey(Props.SHOW_LINKS_BETWEEN_PROJECTS))
                {
                    file.ProjectHeader.ShowExternaLinkForm = defaultProps.getBoolean(Props.SHOW_LINKS_BETWEEN_PROJECTS);
                }

                if (defaultProps.m_map.ContainsKey(Props.ACCEPT_EXTERNAL_DATA))
                {
                    file.ProjectHeader.AutoAcceptExternalChanges = defaultProps.getBoolean(Props.ACCEPT_EXTERNAL_DATA);
                }

                // The primary culture key wins. The input culture key is used only when CultureID
                // is still 0 afterward, whether because the primary key was missing or because it
                // held 0.
                if (defaultProps.m_map.ContainsKey(Props.CULTURE_IDENTIFIER))
                {
                    file.CultureID = defaultProps.getShort(Props.CULTURE_IDENTIFIER);
                }

                if (defaultProps.m_map.ContainsKey(Props.CULTURE_IDENTIFIER_INPUT) && (file.CultureID == 0))
                {
                    file.CultureID = defaultProps.getShort(Props.CULTURE_IDENTIFIER_INPUT);
                }

                // The standard hours bytes are decoded into a new calendar, and
                // m_baseStandardCalendar is replaced only if decoding finishes. A decoding failure
                // is caught here, so the later sections still run.
                if (defaultProps.m_map.ContainsKey(Props.STANDARD_HOURS))
                {
                    var standardHours = (byte[])defaultProps.m_map[Props.STANDARD_HOURS];
                    try
                    {
                        var calendar = new MPXCalendar(file);
                        this.processCalendarHours(standardHours, calendar, 0);
                        file.m_baseStandardCalendar = calendar;
                    }
                    catch
                    {
                        // ignored
                    }
                }

                // These settings are read without checking for their keys, so they always take
                // whatever the Props12 readers return, whether or not the key exists.
                var settings = file.DateTimeSettings;
                settings.setDefaultStartTime = defaultProps.getTime(Props.START_TIME);
                settings.setDefaultEndTime = defaultProps.getTime(Props.END_TIME);

                var defaultSettings = file.DefaultSettings;
                defaultSettings.setDefaultDaysPerMonth = defaultProps.getShort(Props.DAYS_PER_MONTH);
                // Hours per day and per week are stored as minutes. For example, 480 gives 8.0
                // hours and 2400 gives 40.0.
                defaultSettings.setDefaultHoursInDay = (float)defaultProps.getInt(Props.HOURS_PER_DAY) / 60.0f;
                defaultSettings.setDefaultHoursInWeek = (float)defaultProps.getInt(Props.HOURS_PER_WEEK) / 60.0f;
                // Both rates are built with a second argument of 1.
                defaultSettings.setDefaultOvertimeRate = new MPXRate(defaultProps.getDouble(Props.OVERTIME_RATE), 1);
                defaultSettings.setDefaultStandardRate = new MPXRate(defaultProps.getDouble(Props.STANDARD_RATE), 1);
                defaultSettings.setSplitInProgressTasks = defaultProps.getBoolean(Props.SPLIT_TASKS);
                defaultSettings.setUpdatingTaskStatusUpdatesResourceStatus = defaultProps.getBoolean(Props.TASK_UPDATES_RESOURCE);
                defaultSettings.DefaultTaskType = (MPPTaskTypeEnum)defaultProps.getShort(Props.TASK_TYPE);
                defaultSettings.DefaultTaskMode = (MPPTaskModeEnum)defaultProps.getShort(Props.TASK_MODE);

                // All four currency values are set before UpdateCurrencyFormat runs, so the format
                // is built from the complete set.
                var currencySettings = file.CurrencySettings;
                currencySettings.CurrencyDigits = defaultProps.getShort(Props.CURRENCY_DIGITS);
                currencySettings.CurrencySymbol = defaultProps.getUnicodeString(Props.CURRENCY_SYMBOL);
                currencySettings.SymbolPosition = defaultProps.getShort(Props.CURRENCY_PLACEMENT);
                currencySettings.setCurrencyName(defaultProps.getUnicodeString(Props.CURRENCY_NAME));
                file.UpdateCurrencyFormat("");

                // Eleven baseline save dates are stored under eleven consecutive keys. Key base +
                // i fills slot i, for example base + 3 fills BaselineLastSaveDate[3]. Missing keys
                // leave their slot unchanged.
                for (var i = 0; i < 11; i++)
                {
                    var key = 37753749 + i;
                    if (defaultProps.m_map.ContainsKey(key))
                    {
                        var lastSaveDate = (byte[])defaultProps.m_map[key];
                        this.mFile.BaselineLastSaveDate[i] = MPPUtility.getTimestamp(lastSaveDate);
                    }
                }

                // This opens the task "Props" document. A missing directory or entry throws, and
                // the outer catch then ends the parse before the resource section runs.
                var taskDir = (DirectoryEntry)projectDir.getEntry("TBkndTask");
                var taskProps = new Props12(new DocumentInputStream((DocumentEntry)taskDir.getEntry("Props")));
                // This value starts with a name table: the count at byte 8, then 8-byte entries
                // from byte 12, each holding a type header and a name offset. A second table of
                // 88-byte property records comes after it.
                if (taskProps.m_map.ContainsKey(71303169))
                {
                    var fieldData = (byte[])taskProps.m_map[71303169];
                    var index = 8;
                    var count = MPPUtility.getInt(fieldData, index);
                    index += 4;
                    if (count > 0)
                    {
                        for (var i = 0; i < count; i++)
                        {
                            var fieldTypeHeader = MPPUtility.getInt(fieldData, index);
                            index += 4;
                            // The stored name offset points 4 bytes before the string, so 4 is
                            // added before reading.
                            var nameOffset = MPPUtility.getInt(fieldData, index);
                            index += 4;
                            nameOffset += 4;
                            var name = MPPUtility.getUnicodeString(fieldData, nameOffset);
                            // Bit 0x8000 lies inside the low 16 bits, so an enterprise id keeps
                            // it. For example, header 0x8010 gives id 0x8010 (32784) and is
                            // treated as enterprise.
                            var actualFieldTypeHeader = fieldTypeHeader & 65535;
                            var isEnterprise = (fieldTypeHeader & 32768) == 32768;
                            if (isEnterprise)
                            {
                                // Add throws on a duplicate id, and the outer catch then ends the
                                // parse.
                                file.Task_Enterprise_Extra_Fields.Add(actualFieldTypeHeader, new CustomField
                                {
                                    Name = name
                                });
                            }
                            else
                            {
                                // A non-enterprise id that is already a CustomField is renamed in
                                // place. Otherwise a new entry is added to Task_Enterprise_Fields
                                // under that id.
                                var item = file.Task_Custom_Fields[actualFieldTypeHeader];
                                var field = item as CustomField;
                                if (field != null)
                                {
                                    field.Name = name;
                                }
                                else
                                {
                                    file.Task_Enterprise_Fields.Add(actualFieldTypeHeader, new CustomField
                                    {
                                        Name = name
                                    });
                                }
                            }
                        }

                        // The property records start at an offset read from byte 0. The count is
                        // 28 bytes later and the records 8 bytes after that. For example, 100 at
                        // byte 0 puts the count at 128 and the first record at 136.
                        index = MPPUtility.getInt(fieldData, 0) + 28;
                        count = MPPUtility.getInt(fieldData, index);
                        index += 8;
                        for (var i = 0; i < count; i++)
                        {
                            // A record that would run past the buffer stops the scan, so only
                            // whole records are read.
                            if ((index + 88) > fieldData.Length)
                            {
                                break;
                            }

                            // Each 88-byte record has the field id at +0, the field type at +34
                            // and a GUID at +36.
                            var fieldProps = new OutlineCode.FieldProps
                            {
                                fieldId = MPPUtility.getInt(fieldData, index),
                                fieldType = MPPUtility.getInt(fieldData, index + 34),
                                fieldGuid = MPPUtility.GetGUID(fieldData, index + 36)
                            };
                            // Only task ids 416 to 434 are kept as outline-code records. The field
                            // id is the low 16 bits of the record's id.
                            var fieldId = fieldProps.fieldId & 0xffff;
                            if ((fieldId >= 416) && (fieldId <= 434))
                            {
                                file.Outline_Code.tasksProps.Add(fieldProps);
                            }

                            index += 88;
                        }
                    }
                    else
                    {
                        // With no names in the table, the property records are found at a fixed
                        // offset: the count at byte 36 and the records from byte 44.
                        index = 36;
                        count = MPPUtility.getInt(fieldData, index);
                        index += 8;
                        for (var i = 0; i < count; i++)
                        {
                            if ((index + 88) > fieldData.Length)
                            {
                                break;
                            }

                            var fieldProps = new OutlineCode.FieldProps
                            {
                                fieldId = MPPUtility.getInt(fieldData, index),
                                fieldType = MPPUtility.getInt(fieldData, index + 34),
                                fieldGuid = MPPUtility.GetGUID(fieldData, index + 36)
                            };

                            // The same 416 to 434 filter applies here as in the branch with names.
                            var fieldId = fieldProps.fieldId & 0xffff;
                            if ((fieldId >= 416) && (fieldId <= 434))
                            {
                                file.Outline_Code.tasksProps.Add(fieldProps);
                            }

                            index += 88;
                        }
                    }
                }

                // This runs once the task records are collected, even if the task key was missing.
                // The resource records gathered below are added to resourcesProps only after this
                // call.
                file.Outline_Code.ProcessProps();

                // Add the default Calendar view.
                EnhancedCalendarViewUtils.AddEnhancedCalendarView(file);

                // The resource "Props" document is read the same way as the task one. Only its low
                // 16 bits and bit 0x8000 decide where each name goes.
                var resourceDir = (DirectoryEntry)projectDir.getEntry("TBkndRsc");
                var resourceProps = new Props12(new DocumentInputStream((DocumentEntry)resourceDir.getEntry("Props")));
                if (resourceProps.m_map.ContainsKey(71303169))
                {
                    var fieldData = (byte[])resourceProps.m_map[71303169];
                    var index = 8;
                    var count = MPPUtility.getInt(fieldData, index);
                    index += 4;
                    // When names exist, this branch reads only the name table and collects no
                    // resource outline-code records.
                    if (count > 0)
                    {
                        for (var i = 0; i < count; i++)
                        {
                            var fieldTypeHeader = MPPUtility.getInt(fieldData, index);
                            index += 4;
                            var nameOffset = MPPUtility.getInt(fieldData, index);
                            index += 4;
                            nameOffset += 4;
                            var name = MPPUtility.getUnicodeString(fieldData, nameOffset);
                            var fieldId = fieldTypeHeader & 0xffff;
                            var isEnterprise = (fieldTypeHeader & 0x8000) == 0x8000;
                            // Enterprise ids, and ids not already in Resource_Custom_Fields,
                            // become new entries in Resource_Enterprise_Extra_Fields. Known ids
                            // are renamed in place instead.
                            if (isEnterprise || !file.Resource_Custom_Fields.ContainsKey(fieldId))
                            {
                                var field = new CustomField();
                                field.Name = name;
                                file.Resource_Enterprise_Extra_Fields.Add(fieldId, field);
                            }
                            else
                            {
                                ((CustomField)file.Resource_Custom_Fields[fieldId]).Name = name;
                            }
                        }
                    }
                    else
                    {
                        // With no names in the table, the property records are read from the fixed
                        // offset 36, just as in the task section.
                        index = 36;
                        count = MPPUtility.getInt(fieldData, index);
                        index += 8;
                        for (var i = 0; i < count; i++)
                        {
                            if ((index + 88) > fieldData.Length)
                            {
                                break;
                            }

                            // These records are marked isResource so they can be told apart from
                            // task records.
                            var fieldProps = new OutlineCode.FieldProps
                            {
                                fieldId = MPPUtility.getInt(fieldData, index),
                                fieldType = MPPUtility.getInt(fieldData, index + 34),
                                fieldGuid = MPPUtility.GetGUID(fieldData, index + 36),
                                isResource = true
                            };

                            var fieldId = fieldProps.fieldId & 0xffff;
                            // Only resource ids 278 to 296 are kept, the same range that the
                            // resource name switch maps positions 156 to 165 to.
                            if ((fieldId >= 278) && (fieldId <= 296))
                            {
                                file.Outline_Code.resourcesProps.Add(fieldProps);
                            }

                            index += 88;
                        }
                    }
                }
            }
            catch (SubprojectNotFoundException e)
            {
                // A missing subproject is rethrown to the caller. It is the only exception this
                // method lets through.
                throw e;
            }
            catch
            {
                // ignored
            }
            // On success this is the fully parsed root map. After a swallowed failure it is null
            // if Props12 was never built, or the map as parsed so far.
            return defaultProps;
        }
    }
}
