namespace ValdeTra.Mpp
{
    using ValdeTra.poifs.filesystem;
    using ValdeTra.src.support.CalendarView;
    using ValdeTra.Support.Collections;
    using System;
    using System.Collections.Generic;

    internal partial class MPP14File
    {
        private Props12 processPropertyData(MPPFile file, DirectoryEntry projectDir)
        {
            Props12 defaultProps = null;
            try
            {
                var documentEntry = (DocumentEntry)projectDir.getEntry("Props");
                var documentInputStream = new DocumentInputStream(documentEntry);
                var buffer = new byte[documentInputStream.Length];
                documentInputStream.Read(buffer, 0, (int)documentInputStream.Length);
                file.Options = new Options(buffer);
                defaultProps = new Props12(new DocumentInputStream((DocumentEntry)projectDir.getEntry("Props")));

                byte[] destinationArray;
                System.Guid guid;
                int num;

                if (defaultProps.m_map.ContainsKey(37753823))
                {
                    this.mFile.HadAgile = true;
                    destinationArray = (byte[])defaultProps.m_map[37753823];
                    num = MPPUtility.getShort(destinationArray, 0);
                    if ((num == 0) || (num == 1))
                    {
                        this.mFile.AgileMethodology = (MPPFile.AgileMethodologies)num;
                    }
                    else
                    {
                        this.mFile.AgileMethodology = MPPFile.AgileMethodologies.None;
                    }
                }

                if (defaultProps.m_map.ContainsKey(Props.UNASSIGNED_COLLAPSED))
                {
                    file.UnassignedCollapsed = !defaultProps.getBoolean(Props.UNASSIGNED_COLLAPSED);
                }

                if (defaultProps.m_map.ContainsKey(37753824))
                {
                    file.ProjectHeader.AgileCustomDate = defaultProps.getTimestamp(37753824);
                }

                if (defaultProps.m_map.ContainsKey(Props.GUID))
                {
                    destinationArray = (byte[])defaultProps.m_map[Props.GUID];
                    guid = new System.Guid(destinationArray);
                    mFile.IsFromHPP = guid.Equals(new System.Guid("{51c4ee9b-d9d2-e411-a0a7-00236caddcf3}"));
                    mFile.IsFromXMain = guid.Equals(new System.Guid("{fe090c7c-7aec-42fe-9452-ad0aa8643d28}"));
                }

                if (defaultProps.m_map.ContainsKey(Props.TASK_CUSTOM_FIELDS_NAMES))
                {
                    var index = 0;
                    var numArray3 = (byte[])defaultProps.m_map[Props.TASK_CUSTOM_FIELDS_NAMES];
                    var unicodeString = "";
                    var num10 = 0;
                    while (index < numArray3.Length)
                    {
                        unicodeString = MPPUtility.getUnicodeString(numArray3, index);
                        index += (unicodeString.Length + 1) * 2;
                        num10++;
                        if ((unicodeString != null) && (unicodeString != ""))
                        {
                            var id = -1;
                            switch (num10)
                            {
                                case 119:
                                    id = 51;
                                    break;

                                case 120:
                                    id = ASSIGNMENT_UNITS;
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
                                    id = ASSIGNMENT_ACTUAL_WORK;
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
                                    id = ASSIGNMENT_WORK;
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

                                case 150:
                                    id = 87;
                                    break;

                                case 151:
                                    id = ASSIGNMENT_TEXT1;
                                    break;

                                case 152:
                                    id = ASSIGNMENT_TEXT2;
                                    break;

                                case 153:
                                    id = ASSIGNMENT_TEXT3;
                                    break;

                                case 154:
                                    id = ASSIGNMENT_TEXT4;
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
                                    id = MINIMUM_EXPECTED_TASK_SIZE;
                                    break;
                            }

                            if (id != -1)
                            {
                                ((CustomField)file.Task_Custom_Fields[id]).Name = unicodeString;
                            }
                        }
                    }
                }

                if (defaultProps.m_map.ContainsKey(Props.RESOURCE_CUSTOM_FIELDS_NAMES))
                {
                    var index = 0;
                    var numArray4 = (byte[])defaultProps.m_map[Props.RESOURCE_CUSTOM_FIELDS_NAMES];
                    var str2 = "";
                    var num13 = 0;
                    while (index < numArray4.Length)
                    {
                        str2 = MPPUtility.getUnicodeString(numArray4, index);
                        index += (str2.Length + 1) * 2;
                        num13++;
                        if ((str2 != null) && (str2 != ""))
                        {
                            var num14 = -1;
                            switch (num13)
                            {
                                case 53:
                                    num14 = 8;
                                    break;

                                case 54:
                                    num14 = 9;
                                    break;

                                case 55:
                                    num14 = 30;
                                    break;

                                case 56:
                                    num14 = 31;
                                    break;

                                case 57:
                                    num14 = DURATION_CONFIRMED_MASK;
                                    break;

                                case 58:
                                    num14 = 97;
                                    break;

                                case 59:
                                    num14 = 98;
                                    break;

                                case 60:
                                    num14 = 99;
                                    break;

                                case 61:
                                    num14 = 100;
                                    break;

                                case 62:
                                    num14 = 101;
                                    break;

                                case 63:
                                    num14 = 225;
                                    break;

                                case 64:
                                    num14 = 226;
                                    break;

                                case 65:
                                    num14 = 227;
                                    break;

                                case 66:
                                    num14 = 228;
                                    break;

                                case 67:
                                    num14 = 229;
                                    break;

                                case 68:
                                    num14 = 230;
                                    break;

                                case 69:
                                    num14 = 231;
                                    break;

                                case 70:
                                    num14 = 232;
                                    break;

                                case 71:
                                    num14 = 233;
                                    break;

                                case 72:
                                    num14 = 234;
                                    break;

                                case 73:
                                    num14 = 235;
                                    break;

                                case 74:
                                    num14 = 236;
                                    break;

                                case 75:
                                    num14 = 237;
                                    break;

                                case 76:
                                    num14 = 238;
                                    break;

                                case 77:
                                    num14 = 239;
                                    break;

                                case 78:
                                    num14 = 240;
                                    break;

                                case 79:
                                    num14 = 241;
                                    break;

                                case 80:
                                    num14 = 242;
                                    break;

                                case 81:
                                    num14 = 243;
                                    break;

                                case 82:
                                    num14 = 244;
                                    break;

                                case 83:
                                    num14 = ASSIGNMENT_COST;
                                    break;

                                case 93:
                                    num14 = 107;
                                    break;

                                case 84:
                                    num14 = 103;
                                    break;

                                case 94:
                                    num14 = 108;
                                    break;

                                case 85:
                                    num14 = 104;
                                    break;

                                case 95:
                                    num14 = 109;
                                    break;

                                case 86:
                                    num14 = 105;
                                    break;

                                case 96:
                                    num14 = ASSIGNMENT_ACTUAL_COST;
                                    break;

                                case 87:
                                    num14 = 106;
                                    break;

                                case 97:
                                    num14 = 111;
                                    break;

                                case 88:
                                    num14 = 220;
                                    break;

                                case 98:
                                    num14 = 190;
                                    break;

                                case 89:
                                    num14 = 221;
                                    break;

                                case 99:
                                    num14 = 191;
                                    break;

                                case 90:
                                    num14 = 222;
                                    break;

                                case 100:
                                    num14 = 192;
                                    break;

                                case 91:
                                    num14 = 223;
                                    break;

                                case 101:
                                    num14 = 193;
                                    break;

                                case 92:
                                    num14 = 224;
                                    break;

                                case 102:
                                    num14 = 194;
                                    break;

                                case 103:
                                    num14 = 112;
                                    break;

                                case 104:
                                    num14 = 113;
                                    break;

                                case 105:
                                    num14 = 114;
                                    break;

                                case 106:
                                    num14 = 115;
                                    break;

                                case 107:
                                    num14 = 116;
                                    break;

                                case 108:
                                    num14 = 205;
                                    break;

                                case 109:
                                    num14 = 206;
                                    break;

                                case 110:
                                    num14 = 207;
                                    break;

                                case 111:
                                    num14 = 208;
                                    break;

                                case 112:
                                    num14 = 209;
                                    break;

                                case 113:
                                    num14 = 210;
                                    break;

                                case 114:
                                    num14 = 211;
                                    break;

                                case 115:
                                    num14 = 212;
                                    break;

                                case 116:
                                    num14 = 213;
                                    break;

                                case 117:
                                    num14 = 214;
                                    break;

                                case 118:
                                    num14 = 215;
                                    break;

                                case 119:
                                    num14 = 216;
                                    break;

                                case 120:
                                    num14 = 217;
                                    break;

                                case 121:
                                    num14 = 218;
                                    break;

                                case 122:
                                    num14 = 219;
                                    break;

                                case 123:
                                    num14 = 117;
                                    break;

                                case 124:
                                    num14 = 118;
                                    break;

                                case 125:
                                    num14 = 119;
                                    break;

                                case 126:
                                    num14 = 183;
                                    break;

                                case 127:
                                    num14 = 184;
                                    break;

                                case 128:
                                    num14 = 185;
                                    break;

                                case 129:
                                    num14 = 186;
                                    break;

                                case 130:
                                    num14 = 187;
                                    break;

                                case 131:
                                    num14 = 188;
                                    break;

                                case 132:
                                    num14 = 189;
                                    break;

                                case 146:
                                    num14 = 173;
                                    break;

                                case 147:
                                    num14 = 174;
                                    break;

                                case 148:
                                    num14 = 175;
                                    break;

                                case 149:
                                    num14 = 176;
                                    break;

                                case 150:
                                    num14 = 177;
                                    break;

                                case 151:
                                    num14 = 178;
                                    break;

                                case 152:
                                    num14 = 179;
                                    break;

                                case 153:
                                    num14 = 180;
                                    break;

                                case 154:
                                    num14 = 181;
                                    break;

                                case 155:
                                    num14 = 182;
                                    break;

                                case 156:
                                    num14 = 278;
                                    break;

                                case 157:
                                    num14 = 280;
                                    break;

                                case 158:
                                    num14 = 282;
                                    break;

                                case 159:
                                    num14 = 284;
                                    break;

                                case 160:
                                    num14 = 286;
                                    break;

                                case 161:
                                    num14 = 288;
                                    break;

                                case 162:
                                    num14 = 290;
                                    break;

                                case 163:
                                    num14 = 292;
                                    break;

                                case 164:
                                    num14 = 294;
                                    break;

                                case 165:
                                    num14 = 296;
                                    break;

                                case 166:
                                    num14 = 127;
                                    break;

                                case 167:
                                    num14 = 128;
                                    break;

                                case 168:
                                    num14 = 129;
                                    break;

                                case 169:
                                    num14 = 130;
                                    break;

                                case 170:
                                    num14 = 131;
                                    break;

                                case 171:
                                    num14 = 132;
                                    break;

                                case 172:
                                    num14 = 133;
                                    break;

                                case 173:
                                    num14 = 134;
                                    break;

                                case 174:
                                    num14 = 135;
                                    break;

                                case 175:
                                    num14 = ASSIGNMENT_BASELINE_COST;
                                    break;

                                case 176:
                                    num14 = 195;
                                    break;

                                case 177:
                                    num14 = 196;
                                    break;

                                case 178:
                                    num14 = 197;
                                    break;

                                case 179:
                                    num14 = 198;
                                    break;

                                case 180:
                                    num14 = 199;
                                    break;

                                case 181:
                                    num14 = 200;
                                    break;

                                case 182:
                                    num14 = 201;
                                    break;

                                case 183:
                                    num14 = 202;
                                    break;

                                case 184:
                                    num14 = 203;
                                    break;

                                case 185:
                                    num14 = 204;
                                    break;

                                case 208:
                                    num14 = 123;
                                    break;

                                case 209:
                                    num14 = 124;
                                    break;

                                case 210:
                                    num14 = 125;
                                    break;

                                case 211:
                                    num14 = 166;
                                    break;

                                case 212:
                                    num14 = 167;
                                    break;

                                case 213:
                                    num14 = 168;
                                    break;

                                case 214:
                                    num14 = 169;
                                    break;

                                case 215:
                                    num14 = 170;
                                    break;

                                case 216:
                                    num14 = 171;
                                    break;

                                case 217:
                                    num14 = 172;
                                    break;
                            }

                            if (num14 != -1)
                            {
                                ((CustomField)file.Resource_Custom_Fields[num14]).Name = str2;
                            }
                        }
                    }
                }

                if (defaultProps.m_map.ContainsKey(Props.CUSTOM_FIELDS_PROPS))
                {
                    var num34 = 8;
                    var tables = new SortedList();
                    var numArray5 = (byte[])defaultProps.m_map[Props.CUSTOM_FIELDS_PROPS];
                    var num35 = MPPUtility.getInt(numArray5, 0);
                    var num36 = MPPUtility.getInt(numArray5, 4);
                    if (num36 > 0)
                    {
                        for (var i = 0; i < num36; i++)
                        {
                            var num39 = MPPUtility.getInt(numArray5, num34 + (i * 8));
                            var num40 = MPPUtility.getInt(numArray5, num34 + ((i * 8) + 4));
                            tables.Add(num39, num40);
                        }

                        tables.Add(int.MaxValue, num35);
                        for (var i = 0; i < num36; i++)
                        {
                            var index = (int)tables.GetKey(i);
                            var num39 = (int)tables[index];
                            var num40 = (int)tables.GetByIndex(i + 1);
                            var num41 = num40 - num39;
                            if ((num39 < 0) || (num41 < 0) || ((long)num39 + num41 > numArray5.Length))
                            {
                                throw new ArgumentOutOfRangeException(nameof(num41));
                            }

                            var fieldBlock = new byte[num41];
                            Buffer.BlockCopy(numArray5, num39, fieldBlock, 0, num41);
                            tables[index] = fieldBlock;
                        }

                        tables.Remove(int.MaxValue);
                    }

                    foreach (KeyValuePair<object, object> entry in tables)
                    {
                        if (((int)entry.Key & 0xf0000000) != 0)
                        {
                            continue;
                        }

                        var fieldId = (int)entry.Key & 0xffff;
                        var flag3 = ((int)entry.Key & 0xc000000) == 0xc000000;
                        var setResourceCF = (CustomField)(flag3 ? file.Resource_Custom_Fields[fieldId] : file.Task_Custom_Fields[fieldId]);
                        var data = (byte[])entry.Value;
                        var num4 = MPPUtility.getByte(data, 0);
                        var rollupParam = MPPUtility.getByte(data, 2);
                        if ((num4 & 0x10) != 0)
                        {
                            setResourceCF.CustomAttribute = CustomField.CustomAttributes.Formula;
                        }

                        if ((num4 & DURATION_CONFIRMED_MASK) != 0)
                        {
                            setResourceCF.CustomAttribute = CustomField.CustomAttributes.ValueList;
                        }

                        if ((num4 & 0x40) != 0)
                        {
                            setResourceCF.Calculation = CustomField.Calculations.Rollup;
                        }

                        if ((num4 & 0x80) != 0)
                        {
                            setResourceCF.Calculation = CustomField.Calculations.UseFormula;
                        }

                        setResourceCF.Rollup = (CustomField.Rollups)rollupParam;
                        if ((num4 & 2) != 0)
                        {
                            setResourceCF.Value = CustomField.Values.GraphicalIndicators;
                        }

                        if (setResourceCF.Value == CustomField.Values.GraphicalIndicators)
                        {
                            setResourceCF.Indicators = new GraphicalIndicators(fieldId, flag3)
                            {
                                ShowValues = (num4 & 1) != 0
                            };
                            for (var criteriaIndex = 0; criteriaIndex < 3; criteriaIndex++)
                            {
                                var num8 = MPPUtility.getInt(data, (criteriaIndex * 4) + ASSIGNMENT_RESUME_DATE);
                                var num42 = MPPUtility.getInt(data, ((criteriaIndex + 1) * 4) + ASSIGNMENT_RESUME_DATE);
                                var rowSize = num42 - num8;
                                if ((rowSize <= 0) || (num8 < 0) || ((long)num8 + rowSize > data.Length))
                                {
                                    continue;
                                }

                                var offset = 0;
                                var critiriaDataArray = new byte[rowSize];
                                Buffer.BlockCopy(data, num8, critiriaDataArray, 0, rowSize);
                                while (offset < rowSize)
                                {
                                    var list2 = (ArrayList)setResourceCF.Indicators.Criterias[criteriaIndex];
                                    var item2 = new GraphicalIndicators.Row();
                                    list2.Add(item2);
                                    item2.ImageID = MPPUtility.getInt(critiriaDataArray, offset);
                                    offset += 4;
                                    item2.Test = (GraphicalIndicators.TestTypes)MPPUtility.getInt(critiriaDataArray, offset);
                                    offset += 4;
                                    var valuesCount = GraphicalIndicators.GetValuesCount(item2.Test);
                                    for (var i = 0; i < valuesCount; i++)
                                    {
                                        var item3 = new GraphicalIndicators.Value();
                                        item2.Values.Add(item3);
                                        item3.ValueType = (GraphicalIndicators.Value.ValueTypes)MPPUtility.getInt(critiriaDataArray, offset);
                                        offset += 4;
                                        switch (item3.ValueType)
                                        {
                                            case GraphicalIndicators.Value.ValueTypes.FIELD:
                                                item3.Data = MPPUtility.getShort(critiriaDataArray, offset);
                                                offset += 4;
                                                break;

                                            case GraphicalIndicators.Value.ValueTypes.VALUE:
                                                {
                                                    var type = (GraphicalIndicators.Value.DataTypes)MPPUtility.getShort(critiriaDataArray, offset);
                                                    offset += 2;
                                                    switch (type)
                                                    {
                                                        case GraphicalIndicators.Value.DataTypes.BOOL:
                                                            item3.Data = MPPUtility.getByte(critiriaDataArray, offset);
                                                            offset += 2;
                                                            break;

                                                        case GraphicalIndicators.Value.DataTypes.DATE:
                                                            item3.Data = MPPUtility.getDate(critiriaDataArray, offset + 2);
                                                            offset += 4;
                                                            break;

                                                        case GraphicalIndicators.Value.DataTypes.DECIMAL:
                                                            item3.Data = MPPUtility.getDouble(critiriaDataArray, offset);
                                                            offset += 8;
                                                            break;

                                                        case GraphicalIndicators.Value.DataTypes.DURATION:
                                                            item3.Data = MPPUtility.getInt(critiriaDataArray, offset);
                                                            offset += 6;
                                                            break;

                                                        case GraphicalIndicators.Value.DataTypes.STRING:
                                                            item3.Data = MPPUtility.getUnicodeString(critiriaDataArray, offset);
                                                            offset += (((string)item3.Data).Length + 1) * 2;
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

                if (defaultProps.m_map.ContainsKey(Props.WBS_DEFINE_CODE))
                {
                    var allCodes = (byte[])defaultProps.m_map[Props.WBS_DEFINE_CODE];
                    var numberOfRows = MPPUtility.getShort(allCodes);

                    for (var loop = 0; loop < numberOfRows; loop++)
                    {
                        var d = new WBSCode.Row();
                        file.WBS_Code.Rows.Add(d);
                    }
                }

                if (defaultProps.m_map.ContainsKey(Props.OUTLINE_MASK))
                {
                    OutlineCode.MaskCode code = null;
                    var data = (byte[])defaultProps.m_map[Props.OUTLINE_MASK];
                    var offset = 16;
                    var itemCount = MPPUtility.getInt(data, offset);
                    if (itemCount == -16777216)
                    {
                        offset += ASSIGNMENT_RESUME_DATE;
                    }

                    offset += 4;
                    itemCount = offset < data.Length - 4 ? MPPUtility.getInt(data, offset) : 0;
                    offset += 4;
                    for (var loop = 0; loop < itemCount; ++loop)
                    {
                        code = new OutlineCode.MaskCode
                        {
                            Level = loop + 1,
                            Sequence = MPPUtility.getShort(data, offset),
                            Length = MPPUtility.getShort(data, offset + 2),
                            Separator = MPPUtility.getUnicodeString(data, offset + 4)
                        };
                        file.Outline_Code.MaskTable.Add((object)loop, (object)code);
                        offset += ASSIGNMENT_START;
                    }

                    file.Outline_Code.MaskData = data;
                    file.Outline_Code.ProcessCodes();
                }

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
                    file.ProjectHeader.StartDate = file.ProjectHeader.SavedStartDate = defaultProps.getTimestamp(Props.START);
                }

                if (defaultProps.m_map.ContainsKey(Props.FINISH))
                {
                    file.ProjectHeader.SavedFinishDate = defaultProps.getTimestamp(Props.FINISH);
                }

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

                if (mFile.IsFromHPP)
                {
                    num = (file.ProjectHeader.DateLastUpdated.Hour * 60) + file.ProjectHeader.DateLastUpdated.Minute;
                    this.mFile.ApplicationBuild = num.ToString();
                    this.mFile.ApplicationName = "Project Plan 365";

                    var date = file.ProjectHeader.DateLastUpdated.Date;
                    file.ProjectHeader.DateLastUpdated = date.Date;
                }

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

                if (defaultProps.m_map.ContainsKey(Props.CULTURE_IDENTIFIER))
                {
                    file.CultureID = defaultProps.getShort(Props.CULTURE_IDENTIFIER);
                }

                if (defaultProps.m_map.ContainsKey(Props.CULTURE_IDENTIFIER_INPUT) && (file.CultureID == 0))
                {
                    file.CultureID = defaultProps.getShort(Props.CULTURE_IDENTIFIER_INPUT);
                }

                if (defaultProps.m_map.ContainsKey(Props.STANDARD_HOURS))
                {
                    var numArray8 = (byte[])defaultProps.m_map[Props.STANDARD_HOURS];
                    try
                    {
                        var calendar = new MPXCalendar(file);
                        this.processCalendarHours(numArray8, calendar, 0);
                        file.m_baseStandardCalendar = calendar;
                    }
                    catch
                    {
                        // ignored
                    }
                }

                var settings = file.DateTimeSettings;
                settings.setDefaultStartTime = defaultProps.getTime(Props.START_TIME);
                settings.setDefaultEndTime = defaultProps.getTime(Props.END_TIME);

                var defaultSettings = file.DefaultSettings;
                defaultSettings.setDefaultDaysPerMonth = defaultProps.getShort(Props.DAYS_PER_MONTH);
                defaultSettings.setDefaultHoursInDay = (float)defaultProps.getInt(Props.HOURS_PER_DAY) / 60.0f;
                defaultSettings.setDefaultHoursInWeek = (float)defaultProps.getInt(Props.HOURS_PER_WEEK) / 60.0f;
                defaultSettings.setDefaultOvertimeRate = new MPXRate(defaultProps.getDouble(Props.OVERTIME_RATE), 1);
                defaultSettings.setDefaultStandardRate = new MPXRate(defaultProps.getDouble(Props.STANDARD_RATE), 1);
                defaultSettings.setSplitInProgressTasks = defaultProps.getBoolean(Props.SPLIT_TASKS);
                defaultSettings.setUpdatingTaskStatusUpdatesResourceStatus = defaultProps.getBoolean(Props.TASK_UPDATES_RESOURCE);
                defaultSettings.DefaultTaskType = (MPPTaskTypeEnum)defaultProps.getShort(Props.TASK_TYPE);
                defaultSettings.DefaultTaskMode = (MPPTaskModeEnum)defaultProps.getShort(Props.TASK_MODE);

                var currencySettings = file.CurrencySettings;
                currencySettings.CurrencyDigits = defaultProps.getShort(Props.CURRENCY_DIGITS);
                currencySettings.CurrencySymbol = defaultProps.getUnicodeString(Props.CURRENCY_SYMBOL);
                currencySettings.SymbolPosition = defaultProps.getShort(Props.CURRENCY_PLACEMENT);
                currencySettings.setCurrencyName(defaultProps.getUnicodeString(Props.CURRENCY_NAME));
                file.UpdateCurrencyFormat("");

                for (var i = 0; i < 11; i++)
                {
                    var key = 37753749 + i;
                    if (defaultProps.m_map.ContainsKey(key))
                    {
                        var numArray9 = (byte[])defaultProps.m_map[key];
                        this.mFile.BaselineLastSaveDate[i] = MPPUtility.getTimestamp(numArray9);
                    }
                }

                var taskDir = (DirectoryEntry)projectDir.getEntry("TBkndTask");
                var taskProps = new Props12(new DocumentInputStream((DocumentEntry)taskDir.getEntry("Props")));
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
                            var nameOffset = MPPUtility.getInt(fieldData, index);
                            index += 4;
                            nameOffset += 4;
                            var name = MPPUtility.getUnicodeString(fieldData, nameOffset);
                            var actualFieldTypeHeader = fieldTypeHeader & 65535;
                            var isEnterprise = (fieldTypeHeader & 32768) == 32768;
                            if (isEnterprise)
                            {
                                file.Task_Enterprise_Extra_Fields.Add((object)actualFieldTypeHeader, (object)new CustomField
                                {
                                    Name = name
                                });
                            }
                            else
                            {
                                var item = file.Task_Custom_Fields[actualFieldTypeHeader];
                                var field = item as CustomField;
                                if (field != null)
                                {
                                    field.Name = name;
                                }
                                else
                                {
                                    file.Task_Enterprise_Fields.Add((object)actualFieldTypeHeader, (object)new CustomField
                                    {
                                        Name = name
                                    });
                                }
                            }
                        }

                        index = MPPUtility.getInt(fieldData, 0) + 28;
                        count = MPPUtility.getInt(fieldData, index);
                        index += 8;
                        for (var i = 0; i < count; i++)
                        {
                            if ((index + ASSIGNMENT_TEXT1) > fieldData.Length)
                            {
                                break;
                            }

                            var item2 = new OutlineCode.FieldProps
                            {
                                fieldId = MPPUtility.getInt(fieldData, index),
                                fieldType = MPPUtility.getInt(fieldData, index + 34),
                                fieldGuid = MPPUtility.GetGUID(fieldData, index + ASSIGNMENT_BASELINE_START)
                            };
                            var fieldId = item2.fieldId & 0xffff;
                            if ((fieldId >= 416) && (fieldId <= 434))
                            {
                                file.Outline_Code.tasksProps.Add(item2);
                            }

                            index += ASSIGNMENT_TEXT1;
                        }
                    }
                    else
                    {
                        index = ASSIGNMENT_BASELINE_START;
                        count = MPPUtility.getInt(fieldData, index);
                        index += 8;
                        for (var i = 0; i < count; i++)
                        {
                            if ((index + ASSIGNMENT_TEXT1) > fieldData.Length)
                            {
                                break;
                            }

                            var item3 = new OutlineCode.FieldProps
                            {
                                fieldId = MPPUtility.getInt(fieldData, index),
                                fieldType = MPPUtility.getInt(fieldData, index + 34),
                                fieldGuid = MPPUtility.GetGUID(fieldData, index + ASSIGNMENT_BASELINE_START)
                            };

                            var num3 = item3.fieldId & 0xffff;
                            if ((num3 >= 416) && (num3 <= 434))
                            {
                                file.Outline_Code.tasksProps.Add(item3);
                            }

                            index += ASSIGNMENT_TEXT1;
                        }
                    }
                }

                file.Outline_Code.ProcessProps();

                // Add the default Calendar view.
                EnhancedCalendarViewUtils.AddEnhancedCalendarView(file);

                var resourceDir = (DirectoryEntry)projectDir.getEntry("TBkndRsc");
                var resourceProps = new Props12(new DocumentInputStream((DocumentEntry)resourceDir.getEntry("Props")));
                if (resourceProps.m_map.ContainsKey(71303169))
                {
                    var fieldData = (byte[])resourceProps.m_map[71303169];
                    var index = 8;
                    var num2 = MPPUtility.getInt(fieldData, index);
                    index += 4;
                    if (num2 > 0)
                    {
                        for (var i = 0; i < num2; i++)
                        {
                            var num4 = MPPUtility.getInt(fieldData, index);
                            index += 4;
                            var num5 = MPPUtility.getInt(fieldData, index);
                            index += 4;
                            num5 += 4;
                            var unicodeString = MPPUtility.getUnicodeString(fieldData, num5);
                            var fieldId = num4 & 0xffff;
                            var flag = (num4 & 0x8000) == 0x8000;
                            if (flag || !file.Resource_Custom_Fields.ContainsKey(fieldId))
                            {
                                var field = new CustomField();
                                field.Name = unicodeString;
                                file.Resource_Enterprise_Extra_Fields.Add((object)fieldId, (object)field);
                            }
                            else
                            {
                                ((CustomField)file.Resource_Custom_Fields[fieldId]).Name = unicodeString;
                            }
                        }
                    }
                    else
                    {
                        index = ASSIGNMENT_BASELINE_START;
                        num2 = MPPUtility.getInt(fieldData, index);
                        index += 8;
                        for (var i = 0; i < num2; i++)
                        {
                            if ((index + ASSIGNMENT_TEXT1) > fieldData.Length)
                            {
                                break;
                            }

                            var item = new OutlineCode.FieldProps
                            {
                                fieldId = MPPUtility.getInt(fieldData, index),
                                fieldType = MPPUtility.getInt(fieldData, index + 34),
                                fieldGuid = MPPUtility.GetGUID(fieldData, index + ASSIGNMENT_BASELINE_START),
                                isResource = true
                            };

                            var fieldId = item.fieldId & 0xffff;
                            if ((fieldId >= 278) && (fieldId <= 296))
                            {
                                file.Outline_Code.resourcesProps.Add(item);
                            }

                            index += ASSIGNMENT_TEXT1;
                        }
                    }
                }
            }
            catch (SubprojectNotFoundException e)
            {
                throw e;
            }
            catch
            {
                // ignored
            }
            return defaultProps;
        }
    }
}
