/*
 * Reads a project's Props document and copies its contents into an MPPFile. The raw bytes are read
 * once, XOR-decoded when byte 3 is non-zero, and passed to Options. A separate Props9 parse of the
 * same entry then supplies a keyed map that each later section reads from. Custom field names are
 * read before the CUSTOM_FIELDS_PROPS and ENTERPRISE_CUSTOM_FIELDS_PROPS blocks, so those blocks
 * can find the named fields by key. The sections then fill WBS rows, outline masks, header dates,
 * culture, the base calendar, subprojects, default and currency settings. copyPropsBlock is the
 * bounds-checked byte copy that every block and criteria slice goes through.
 */
using System;
using System.Collections.Generic;
using ValdeTra.poifs.filesystem;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    /**
    * This class is used to represent a MPP9 file. This is a file created
    * by Microsoft Project 98, 2000, and 2002.
    */
    internal partial class MPP9File 
    {
        /// <summary>
        /// Fills file section by section, in a fixed order. Most blocks run only when their key is
        /// in props9.m_map. The default, date-time and currency settings near the end are read
        /// without that check. TUID is not used here except to be handed on to
        /// processSubProjectsData. Each section writes straight into file, so results from earlier
        /// sections stay in place even when a later one fails.
        /// </summary>
        private void processPropertyData(MPPFile file, DirectoryEntry projectDir, SortedList TUID)
        {
            // One try covers the whole method. An exception part way through leaves file with
            // whatever was already assigned, and only SubprojectNotFoundException gets back to the
            // caller.
            try
            {
                // The entry named Props is looked up in projectDir, the directory the caller
                // passed, and is cast to DocumentEntry.
                DocumentEntry propsDocument = ((DocumentEntry)projectDir.getEntry("Props"));
                DocumentInputStream inputStream = new DocumentInputStream(propsDocument);
                // The buffer is sized from the stream's Length, and the read count is cast to int.
                // The whole document is read in one call.
                byte[] data = new byte[inputStream.Length];
                inputStream.Read(data, 0, (int)inputStream.Length);

                //
                // Test for password protection. In this case the fourth byte is non-zero and holds the key
                //
                if (data[3] != 0)
                {
                    //
                    // File is password protected
                    //
                    int key = ((int)data[3]);
                    // Every byte is XORed with the key, byte 3 included, so data[3] is zero after
                    // the loop. With key 0x5A, a stored 0x1B becomes 0x41 and a stored 0x5A
                    // becomes 0.
                    for (int loop = 0; loop < data.Length; loop++)
                    {
                        // The XOR gives an int, which is cast back to byte. The key came from a
                        // single byte, so no high bits are set and nothing is lost.
                        data[loop] = ((byte)(data[loop] ^ key));
                    }
                }
                // Options gets the decoded buffer, so this line must come after the XOR loop.
                file.Options = new Options(data);
                

                // Props9 parses a new stream over the same entry, not the data array. The XOR step
                // above therefore does not reach the values it reads.
                Props9 props9 = new Props9(new DocumentInputStream(((DocumentEntry)projectDir.getEntry("Props"))));

                data = new byte[0];

                // Task custom field names are stored as a run of null-terminated UTF-16 strings.
                // The name's position in that run decides which field it names, not a key stored
                // with it.
                if (props9.m_map.ContainsKey(Props.TASK_CUSTOM_FIELDS_NAMES))
                {
                    int offset = 0;
                    byte[] var_data = (byte[])props9.m_map[Props.TASK_CUSTOM_FIELDS_NAMES];

                    //
                    // Field names seem to appear in a pre-defined order, independent
                    // of any order specified in GTASKFIELDATTRS1/GTASKFIELDATTRS2. 
                    //
                    String name = "";
                    // index counts from 1, because it is incremented before the switch. Empty
                    // strings also increment it, so the names after them keep their positions.
                    int index = 0;
                    // Each pass uses up one string. The loop ends once offset reaches or passes
                    // the end of the block.
                    while (offset < var_data.Length)
                    {
                        name = MPPUtility.getUnicodeString(var_data, offset);
                        // A UTF-16 character is 2 bytes, and the terminator adds one more
                        // character. A 4-character name such as Cost moves offset by 10, and an
                        // empty string moves it by 2.
                        offset += ((name.Length + 1) * 2);
                        ++index;

                        // Empty names are dropped before the lookup. Names at positions with no
                        // case below are dropped too, through id staying -1.
                        if (name != null && !name.Equals(""))
                        {
                            // -1 means no mapping. It stays -1 for any position the switch does
                            // not list, such as 0x95 or 0xA1.
                            int id = -1;

                            // The switch turns a position into a key of file.Task_Custom_Fields.
                            // Positions below 0x77, positions above 0x120 and the gaps inside the
                            // table get no key.
                            switch (index)
                            {
                                // Example: the 119th string (0x77) names the field keyed 51, and
                                // the 120th (0x78) names the field keyed 54.
                                case 0x77: { id = 51; break; }
                                case 0x78: { id = 54; break; }
                                case 0x79: { id = 57; break; }
                                case 0x7A: { id = 60; break; }
                                case 0x7B: { id = 63; break; }
                                case 0x7C: { id = 66; break; }
                                case 0x7D: { id = 67; break; }
                                case 0x7E: { id = 68; break; }
                                case 0x7F: { id = 69; break; }
                                case 0x80: { id = 70; break; }
                                case 0x81: { id = 52; break; }
                                case 0x82: { id = 53; break; }
                                case 0x83: { id = 55; break; }
                                case 0x84: { id = 56; break; }
                                case 0x85: { id = 58; break; }
                                case 0x86: { id = 59; break; }
                                case 0x87: { id = 61; break; }
                                case 0x88: { id = 62; break; }
                                case 0x89: { id = 64; break; }
                                case 0x8A: { id = 65; break; }
                                case 0x8B: { id = 282; break; }
                                case 0x8C: { id = 283; break; }
                                case 0x8D: { id = 284; break; }
                                case 0x8E: { id = 285; break; }
                                case 0x8F: { id = 286; break; }
                                case 0x90: { id = 287; break; }
                                case 0x91: { id = 288; break; }
                                case 0x92: { id = 289; break; }
                                case 0x93: { id = 290; break; }
                                case 0x94: { id = 291; break; }
                                // 0x95 has no case, so the name at that position is not stored.
                                case 0x96: { id = 87; break; }
                                case 0x97: { id = 88; break; }
                                case 0x98: { id = 89; break; }
                                case 0x99: { id = 90; break; }
                                case 0x9A: { id = 91; break; }
                                case 0x9B: { id = 302; break; }
                                case 0x9C: { id = 303; break; }
                                case 0x9D: { id = 304; break; }
                                case 0x9E: { id = 305; break; }
                                case 0x9F: { id = 306; break; }
                                // From 0xA0 to 0xB2 only the even positions are mapped. The odd
                                // positions in between fall through with id -1.
                                case 0xA0: { id = 103; break; }
                                case 0xA2: { id = 104; break; }
                                case 0xA4: { id = 105; break; }
                                case 0xA6: { id = 275; break; }
                                case 0xA8: { id = 276; break; }
                                case 0xAA: { id = 277; break; }
                                case 0xAC: { id = 278; break; }
                                case 0xAE: { id = 279; break; }
                                case 0xB0: { id = 280; break; }
                                case 0xB2: { id = 281; break; }
                                // Positions 0xB3 to 0xB8 have no case, so names found there are
                                // not kept.
                                case 0xB9: { id = 265; break; }
                                case 0xBA: { id = 266; break; }
                                case 0xBB: { id = 267; break; }
                                case 0xBC: { id = 268; break; }
                                case 0xBD: { id = 269; break; }
                                case 0xBE: { id = 270; break; }
                                case 0xBF: { id = 271; break; }
                                case 0xC0: { id = 272; break; }
                                case 0xC1: { id = 273; break; }
                                case 0xC2: { id = 274; break; }
                                case 0xC3: { id = 317; break; } // Task Text1
                                case 0xC4: { id = 318; break; } // Task Text2
                                case 0xC5: { id = 319; break; } // Task Text3
                                case 0xC6: { id = 320; break; } // Task Text4
                                case 0xC7: { id = 321; break; } // Task Text5
                                case 0xC8: { id = 322; break; } // Task Text6
                                case 0xC9: { id = 323; break; } // Task Text7
                                case 0xCA: { id = 324; break; } // Task Text8
                                case 0xCB: { id = 325; break; } // Task Text9
                                case 0xCC: { id = 326; break; } // Task Text10
                                case 0xCD: { id = 327; break; } // Task Text11
                                case 0xCE: { id = 328; break; } // Task Text12
                                case 0xCF: { id = 329; break; } // Task Text13
                                case 0xD0: { id = 330; break; } // Task Text14
                                case 0xD1: { id = 331; break; } // Task Text15
                                case 0xD2: { id = 332; break; } // Task Text16
                                case 0xD3: { id = 333; break; } // Task Text17
                                case 0xD4: { id = 334; break; } // Task Text18
                                case 0xD5: { id = 335; break; } // Task Text19
                                case 0xD6: { id = 336; break; } // Task Text20
                                case 0xD7: { id = 307; break; } // Task Text21
                                case 0xD8: { id = 308; break; } // Task Text22
                                case 0xD9: { id = 309; break; } // Task Text23
                                case 0xDA: { id = 310; break; } // Task Text24
                                case 0xDB: { id = 311; break; } // Task Text25
                                case 0xDC: { id = 312; break; } // Task Text26
                                case 0xDD: { id = 313; break; } // Task Text27
                                case 0xDE: { id = 314; break; } // Task Text28
                                case 0xDF: { id = 315; break; } // Task Text29
                                case 0xE0: { id = 316; break; } // Task Text30
                                // 0xE1 to 0xE3 are left out, and the next run of keys starts at
                                // 0xE4.
                                case 0xE4: { id = 416; break; } // Task Start1
                                case 0xE5: { id = 418; break; } // Task Start2
                                case 0xE6: { id = 420; break; } // Task Start3
                                case 0xE7: { id = 422; break; } // Task Start4
                                case 0xE8: { id = 424; break; } // Task Start5
                                case 0xE9: { id = 426; break; } // Task Start6
                                case 0xEA: { id = 428; break; } // Task Start7
                                case 0xEB: { id = 430; break; } // Task Start8
                                case 0xEC: { id = 432; break; } // Task Start9
                                case 0xED: { id = 434; break; } // Task Start10
                                case 0xEE: { id = 72; break; } // Task Finish1
                                case 0xEF: { id = 73; break; } // Task Finish2
                                case 0xF0: { id = 74; break; } // Task Finish3
                                case 0xF1: { id = 75; break; } // Task Finish4
                                case 0xF2: { id = 76; break; } // Task Finish5
                                case 0xF3: { id = 77; break; } // Task Finish6
                                case 0xF4: { id = 78; break; } // Task Finish7
                                case 0xF5: { id = 79; break; } // Task Finish8
                                case 0xF6: { id = 80; break; } // Task Finish9
                                case 0xF7: { id = 81; break; } // Task Finish10
                                case 0xF8: { id = 292; break; } // Task Number1
                                case 0xF9: { id = 293; break; } // Task Number2
                                case 0xFA: { id = 294; break; } // Task Number3
                                case 0xFB: { id = 295; break; } // Task Number4
                                case 0xFC: { id = 296; break; } // Task Number5
                                case 0xFD: { id = 297; break; } // Task Number6
                                case 0xFE: { id = 298; break; } // Task Number7
                                case 0xFF: { id = 299; break; } // Task Number8
                                case 0x100: { id = 300; break; } // Task Number9
                                case 0x101: { id = 301; break; } // Task Number10
                                // Positions 0x102 to 0x116 have no case. Names in that range are
                                // skipped while index keeps counting.
                                case 0x117: { id = 106; break; } // Task Duration1
                                case 0x118: { id = 107; break; } // Task Duration2
                                case 0x119: { id = 108; break; } // Task Duration3
                                case 0x11A: { id = 258; break; } // Task Duration4
                                case 0x11B: { id = 259; break; } // Task Duration5
                                case 0x11C: { id = 260; break; } // Task Duration6
                                case 0x11D: { id = 261; break; } // Task Duration7
                                case 0x11E: { id = 262; break; } // Task Duration8
                                case 0x11F: { id = 263; break; } // Task Duration9
                                case 0x120: { id = 264; break; } // Task Duration10
                            }

                            // Teh else case handles the case of a 'space' in the task custom field name.
                            // Field contains no data, or other non-mappable data.

                            if (id != -1)
                            {
                                ((CustomField)file.Task_Custom_Fields[id]).Name = name;
                            }
                        }
                    }
                }

                // Resource names use the same string run and position counting as the task names.
                // Their own table maps positions to keys of file.Resource_Custom_Fields.
                if (props9.m_map.ContainsKey(Props.RESOURCE_CUSTOM_FIELDS_NAMES))
                {
                    int offset = 0;
                    byte[] var_data = (byte[])props9.m_map[Props.RESOURCE_CUSTOM_FIELDS_NAMES];

                    //
                    // Field names seem to appear in a pre-defined order, independent
                    // of any order specified in GTASKFIELDATTRS1/GTASKFIELDATTRS2. 
                    //
                    String name = "";
                    // As in the task loop, index starts at 0 and is 1 for the first string, with
                    // empty strings counted too.
                    int index = 0;
                    while (offset < var_data.Length)
                    {
                        name = MPPUtility.getUnicodeString(var_data, offset);
                        // offset moves by (length + 1) * 2 bytes, so the 3-character name Tag
                        // moves it by 8.
                        offset += ((name.Length + 1) * 2);
                        ++index;

                        if (name != null && !name.Equals(""))
                        {
                            int id = -1;

                            // Mapped positions run from 0x35 to 0xD9. Positions 0x85 to 0x91 and
                            // 0xBA to 0xCF have no case.
                            switch (index)
                            {
                                case 0x35: { id = 8; break; }
                                case 0x36: { id = 9; break; }
                                case 0x37: { id = 30; break; }
                                case 0x38: { id = 31; break; }
                                case 0x39: { id = 32; break; }
                                case 0x3A: { id = 97; break; }
                                case 0x3B: { id = 98; break; }
                                case 0x3C: { id = 99; break; }
                                case 0x3D: { id = 100; break; }
                                case 0x3E: { id = 101; break; }
                                case 0x3F: { id = 225; break; }
                                case 0x40: { id = 226; break; }
                                case 0x41: { id = 227; break; }
                                case 0x42: { id = 228; break; }
                                case 0x43: { id = 229; break; }
                                case 0x44: { id = 230; break; }
                                case 0x45: { id = 231; break; }
                                case 0x46: { id = 232; break; }
                                case 0x47: { id = 233; break; }
                                case 0x48: { id = 234; break; }
                                case 0x49: { id = 235; break; }
                                case 0x4A: { id = 236; break; }
                                case 0x4B: { id = 237; break; }
                                case 0x4C: { id = 238; break; }
                                case 0x4D: { id = 239; break; }
                                case 0x4E: { id = 240; break; }
                                case 0x4F: { id = 241; break; }
                                case 0x50: { id = 242; break; }
                                case 0x51: { id = 243; break; }
                                case 0x52: { id = 244; break; }
                                // From 0x53 to 0x66 the labels of two runs are written
                                // alternately. A switch matches by value, so the order of its
                                // labels does not change which key a position gets.
                                case 0x53: { id = 102; break; }
                                case 0x5D: { id = 107; break; }
                                case 0x54: { id = 103; break; }
                                case 0x5E: { id = 108; break; }
                                case 0x55: { id = 104; break; }
                                case 0x5F: { id = 109; break; }
                                case 0x56: { id = 105; break; }
                                case 0x60: { id = 110; break; }
                                case 0x57: { id = 106; break; }
                                case 0x61: { id = 111; break; }
                                case 0x58: { id = 220; break; }
                                case 0x62: { id = 190; break; }
                                case 0x59: { id = 221; break; }
                                case 0x63: { id = 191; break; }
                                case 0x5A: { id = 222; break; }
                                case 0x64: { id = 192; break; }
                                case 0x5B: { id = 223; break; }
                                case 0x65: { id = 193; break; }
                                case 0x5C: { id = 224; break; }
                                case 0x66: { id = 194; break; }
                                case 0x67: { id = 112; break; }
                                case 0x68: { id = 113; break; }
                                case 0x69: { id = 114; break; }
                                case 0x6A: { id = 115; break; }
                                case 0x6B: { id = 116; break; }
                                case 0x6C: { id = 205; break; }
                                case 0x6D: { id = 206; break; }
                                case 0x6E: { id = 207; break; }
                                case 0x6F: { id = 208; break; }
                                case 0x70: { id = 209; break; }
                                case 0x71: { id = 210; break; }
                                case 0x72: { id = 211; break; }
                                case 0x73: { id = 212; break; }
                                case 0x74: { id = 213; break; }
                                case 0x75: { id = 214; break; }
                                case 0x76: { id = 215; break; }
                                case 0x77: { id = 216; break; }
                                case 0x78: { id = 217; break; }
                                case 0x79: { id = 218; break; }
                                case 0x7A: { id = 219; break; }
                                case 0x7B: { id = 117; break; }
                                case 0x7C: { id = 118; break; }
                                case 0x7D: { id = 119; break; }
                                case 0x7E: { id = 183; break; }
                                case 0x7F: { id = 184; break; }
                                case 0x80: { id = 185; break; }
                                case 0x81: { id = 186; break; }
                                case 0x82: { id = 187; break; }
                                case 0x83: { id = 188; break; }
                                case 0x84: { id = 189; break; }
                                case 0x92: { id = 173; break; }
                                case 0x93: { id = 174; break; }
                                case 0x94: { id = 175; break; }
                                case 0x95: { id = 176; break; }
                                case 0x96: { id = 177; break; }
                                case 0x97: { id = 178; break; }
                                case 0x98: { id = 179; break; }
                                case 0x99: { id = 180; break; }
                                case 0x9A: { id = 181; break; }
                                case 0x9B: { id = 182; break; }
                                // From 0x9C to 0xA5 the keys go up by 2, so 0x9C gives 278, 0x9D
                                // gives 280, and 0xA5 gives 296.
                                case 0x9C: { id = 278; break; }
                                case 0x9D: { id = 280; break; }
                                case 0x9E: { id = 282; break; }
                                case 0x9F: { id = 284; break; }
                                case 0xA0: { id = 286; break; }
                                case 0xA1: { id = 288; break; }
                                case 0xA2: { id = 290; break; }
                                case 0xA3: { id = 292; break; }
                                case 0xA4: { id = 294; break; }
                                case 0xA5: { id = 296; break; }
                                case 0xA6: { id = 127; break; }
                                case 0xA7: { id = 128; break; }
                                case 0xA8: { id = 129; break; }
                                case 0xA9: { id = 130; break; }
                                case 0xAA: { id = 131; break; }
                                case 0xAB: { id = 132; break; }
                                case 0xAC: { id = 133; break; }
                                case 0xAD: { id = 134; break; }
                                case 0xAE: { id = 135; break; }
                                // 0xAF maps to 126, which is below the 127 to 135 keys given to
                                // the nine positions before it.
                                case 0xAF: { id = 126; break; }
                                case 0xB0: { id = 195; break; }
                                case 0xB1: { id = 196; break; }
                                case 0xB2: { id = 197; break; }
                                case 0xB3: { id = 198; break; }
                                case 0xB4: { id = 199; break; }
                                case 0xB5: { id = 200; break; }
                                case 0xB6: { id = 201; break; }
                                case 0xB7: { id = 202; break; }
                                case 0xB8: { id = 203; break; }
                                case 0xB9: { id = 204; break; }
                                case 0xD0: { id = 123; break; }
                                case 0xD1: { id = 124; break; }
                                case 0xD2: { id = 125; break; }
                                case 0xD3: { id = 166; break; }
                                case 0xD4: { id = 167; break; }
                                case 0xD5: { id = 168; break; }
                                case 0xD6: { id = 169; break; }
                                case 0xD7: { id = 170; break; }
                                case 0xD8: { id = 171; break; }
                                case 0xD9: { id = 172; break; }
                            }

                            // Teh else case handles the case of a 'space' in the task custom field name.
                            // Field contains no data, or other non-mappable data.

                            if (id != -1)
                            {
                                ((CustomField)file.Resource_Custom_Fields[id]).Name = name;
                            }
                        }
                    }
                }

                // The block begins with an 8-byte header holding two ints: the total data length,
                // then the item count. After it comes one 8-byte pair of id and start offset for
                // each item. An item's size is the distance to the next start offset.
                if (props9.m_map.ContainsKey(Props.CUSTOM_FIELDS_PROPS))
                {
                    int headerLength = 8;

                    // replacement first maps each id to an int offset. The second loop then swaps
                    // each value for that item's bytes, so for a while it holds a mix of ints and
                    // arrays.
                    SortedList replacement = new SortedList();
                    byte[] fieldData = (byte[])props9.m_map[Props.CUSTOM_FIELDS_PROPS];
                    // dataLength is where the last item ends. It is used as the end offset of the
                    // final real entry.
                    int dataLength = MPPUtility.getInt(fieldData, 0);
                    int itemCount = MPPUtility.getInt(fieldData, 4);

                    // With a count of zero or less nothing is read, replacement stays empty, and
                    // the foreach below does no work.
                    if (itemCount > 0)
                    {
                        //
                        // Create a list of the known fields
                        //
                        for (int loop = 0; loop < itemCount; loop++)
                        {
                            // Pair n starts at 8 + n * 8. For n = 2 the id is at 24 and the offset
                            // at 28.
                            int id = MPPUtility.getInt(fieldData, headerLength + (loop * 8));
                            int itemOffset = MPPUtility.getInt(fieldData, headerLength + (loop * 8) + 4);
                            // Ids become keys, so the item order used later follows the ids as the
                            // list orders them, not the order of the pairs in the data.
                            replacement.Add(id, itemOffset);
                        }

                        //
                        // Add a terminator item (don't ask...)
                        //
                        replacement.Add(int.MaxValue, dataLength);

                        //
                        // Pull out each block of info and replace the offset with a byte array
                        //
                        for (int loop = 0; loop < itemCount; loop++)
                        {
                            // Entries are reached by position. GetKey(loop) and GetByIndex(loop +
                            // 1) pair each item with the entry after it, and the int.MaxValue
                            // terminator is meant to come after every real id.
                            int key = (int)replacement.GetKey(loop);
                            int startOffset = (int)replacement[key];
                            // Example: items starting at offsets 40 and 100, with dataLength 160,
                            // get sizes 60 and 60. If the offsets do not rise with the ids,
                            // blockSize comes out negative.
                            int endOffset = (int)replacement.GetByIndex(loop + 1);
                            int blockSize = endOffset - startOffset;

                            // copyPropsBlock throws ArgumentOutOfRangeException when the block
                            // does not fit inside fieldData. The outer catch then stops all
                            // further Props processing.
                            byte[] tempData = copyPropsBlock(fieldData, startOffset, blockSize);
                            // Only the value at this key is overwritten, so the entry at loop + 1
                            // still holds an int offset when the next pass reads it.
                            replacement[key] = tempData;
                        }

                        // The terminator is taken out so the loop below sees only real items, each
                        // holding a byte array.
                        replacement.Remove(int.MaxValue);
                    }

                    // When itemCount was zero or less, replacement is empty and nothing below
                    // runs.
                    foreach (System.Collections.Generic.KeyValuePair<object, object> entry in replacement)
                    {
                        // The low 16 bits are the field key. Bits 26 and 27 (mask 0x0C000000) both
                        // set mark a resource field. 0x0C000005 gives resource key 5. 0x08000005
                        // gives task key 5, because only one of the two bits is set.
                        int mpx_id = ((int)entry.Key & 0xFFFF);
                        bool isResource = (((int)entry.Key & 0x0C000000) == 0x0C000000);

                        CustomField customField;
                        if (isResource == true)
                        {
                            // This block looks the field up without a ContainsKey check. It relies
                            // on the field already being present in the collection for its side.
                            customField = (CustomField)file.Resource_Custom_Fields[mpx_id];
                        }
                        else
                        {
                            customField = (CustomField)file.Task_Custom_Fields[mpx_id];
                        }

                        fieldData = (byte[])entry.Value;
                        // Byte 0 holds the flags and byte 2 the rollup code. Byte 1 is not read.
                        int fieldFlags = MPPUtility.getByte(fieldData, 0);
                        int fieldRollup = MPPUtility.getByte(fieldData, 2);

                        // The flag tests are independent, and later ones overwrite earlier ones.
                        // With 0x10 and 0x20 both set the attribute ends as ValueList, and with 64
                        // and 128 both set Calculation ends as UseFormula. Flags 0xA3 give
                        // ValueList, UseFormula, graphical indicators and ShowValues true.
                        if ((fieldFlags & 0x10) != 0)
                        {
                            customField.CustomAttribute = CustomField.CustomAttributes.Formula;
                        }

                        if ((fieldFlags & 0x20) != 0)
                        {
                            customField.CustomAttribute = CustomField.CustomAttributes.ValueList;
                        }

                        if ((fieldFlags & 64) != 0)
                        {
                            customField.Calculation = CustomField.Calculations.Rollup;
                        }

                        if ((fieldFlags & 128) != 0)
                        {
                            customField.Calculation = CustomField.Calculations.UseFormula;
                        }

                        // The rollup byte is cast to the enum without a range check. A byte the
                        // enum does not list still becomes an unnamed Rollups value.
                        customField.Rollup = (CustomField.Rollups)fieldRollup;

                        // Flag 2 can only turn indicators on. When it is clear, the field's
                        // existing Value is left as it was.
                        if ((fieldFlags & 2) != 0)
                        {
                            customField.Value = CustomField.Values.GraphicalIndicators;
                        }

                        // The test reads Value rather than the flag. A field that was already
                        // GraphicalIndicators before this point also has its criteria parsed here.
                        if (customField.Value == CustomField.Values.GraphicalIndicators)
                        {
                            // A new GraphicalIndicators object replaces any earlier one on this
                            // field, so the rows read below start from empty lists.
                            customField.Indicators = new GraphicalIndicators(mpx_id, isResource);
                            customField.Indicators.ShowValues = (fieldFlags & 0x01) != 0;

                            // Three criteria lists are read. Their start offsets are consecutive
                            // ints at 20, and each list ends at the next int,
                            // so four ints are read. List 2 uses the ints at +8 and +12.
                            for (int loop = 0; loop < 3; loop++)
                            {
                                // Example: for loop 1 the start is the int at 24 and the end is
                                // the int at 28. A start of 200 and an end of 260 give a 60-byte
                                // list.
                                int startOffset = MPPUtility.getInt(fieldData, loop * 4 + 20);
                                int endOffset = MPPUtility.getInt(fieldData, (loop + 1) * 4 + 20);
                                int blockSize = endOffset - startOffset;

                                // The index moves inside the body, not in the for header. Rows are
                                // read until it reaches blockSize. A blockSize of zero or less
                                // reads no rows and never calls copyPropsBlock.
                                for (int indicatorEntryDataIndex = 0; indicatorEntryDataIndex < blockSize;)
                                {
                                    // The same slice is copied again for every row. Offsets inside
                                    // tempData are relative to startOffset, so index 0 is the
                                    // first byte of the list.
                                    byte[] tempData = copyPropsBlock(fieldData, startOffset, blockSize);

                                    // Criterias is indexed by the list number, 0 to 2, which
                                    // matches loop.
                                    ArrayList indicators = ((ArrayList)customField.Indicators.Criterias[loop]);
                                    GraphicalIndicators.Row indicator = new GraphicalIndicators.Row();

                                    // The row is added to the list before its fields are read. If
                                    // a later read throws, a partly filled row stays in the list.
                                    indicators.Add(indicator);

                                    // Each row starts with a 4-byte image id, followed by a 4-byte
                                    // test code.
                                    indicator.ImageID = MPPUtility.getInt(tempData, indicatorEntryDataIndex);
                                    indicatorEntryDataIndex += 4;

                                    indicator.Test = ((GraphicalIndicators.TestTypes)MPPUtility.getInt(tempData, indicatorEntryDataIndex));
                                    indicatorEntryDataIndex += 4;

                                    // The number of values after the test code depends on the test
                                    // type, as GetValuesCount reports it.
                                    int valuesToRead = GraphicalIndicators.GetValuesCount(indicator.Test);

                                    for (int testDataIndex = 0; testDataIndex < valuesToRead; ++testDataIndex)
                                    {
                                        GraphicalIndicators.Value value = new GraphicalIndicators.Value();
                                        indicator.Values.Add(value);

                                        // Each value starts with a 4-byte type code. Only FIELD
                                        // and VALUE read more bytes. Any other code leaves Data
                                        // unset and moves on to the next value.
                                        value.ValueType = (GraphicalIndicators.Value.ValueTypes)MPPUtility.getInt(tempData, indicatorEntryDataIndex);
                                        indicatorEntryDataIndex += 4;

                                        switch (value.ValueType)
                                        {
                                            case GraphicalIndicators.Value.ValueTypes.FIELD:
                                                {
                                                    // A FIELD value reads a 2-byte field reference but
                                                    // takes up 4 bytes, so the index moves by 4.
                                                    value.Data = MPPUtility.getShort(tempData, indicatorEntryDataIndex);
                                                    indicatorEntryDataIndex += 4;
                                                    break;
                                                }

                                            case GraphicalIndicators.Value.ValueTypes.VALUE:
                                                {
                                                    // A VALUE has a 2-byte data type and then data whose
                                                    // size depends on that type. An unlisted type leaves
                                                    // Data unset, with the index just past the type.
                                                    GraphicalIndicators.Value.DataTypes dataType = (GraphicalIndicators.Value.DataTypes)MPPUtility.getShort(tempData, indicatorEntryDataIndex);
                                                    indicatorEntryDataIndex += 2;

                                                    switch (dataType)
                                                    {
                                                        case GraphicalIndicators.Value.DataTypes.BOOL:
                                                            {
                                                                // BOOL reads one byte and moves the index by 2.
                                                                value.Data = MPPUtility.getByte(tempData, indicatorEntryDataIndex);
                                                                indicatorEntryDataIndex += 2;
                                                                break;
                                                            }

                                                        case GraphicalIndicators.Value.DataTypes.DATE:
                                                            {
                                                                // DATE is read 2 bytes further in than the current
                                                                // index, and the index then moves by 4 in total.
                                                                value.Data = MPPUtility.getDate(tempData, indicatorEntryDataIndex + 2);
                                                                indicatorEntryDataIndex += 4;
                                                                break;
                                                            }

                                                        case GraphicalIndicators.Value.DataTypes.DECIMAL:
                                                            {
                                                                // DECIMAL reads an 8-byte double and moves past all
                                                                // 8 bytes.
                                                                value.Data = MPPUtility.getDouble(tempData, indicatorEntryDataIndex);
                                                                indicatorEntryDataIndex += 8;
                                                                break;
                                                            }

                                                        case GraphicalIndicators.Value.DataTypes.DURATION:
                                                            {
                                                                // DURATION reads a 4-byte int and moves the index by
                                                                // 6.
                                                                value.Data = MPPUtility.getInt(tempData, indicatorEntryDataIndex);
                                                                indicatorEntryDataIndex += 6;
                                                                break;
                                                            }

                                                        case GraphicalIndicators.Value.DataTypes.STRING:
                                                            {
                                                                // STRING is null-terminated UTF-16, so the value Yes
                                                                // moves the index by (3 + 1) * 2 = 8.
                                                                value.Data = MPPUtility.getUnicodeString(tempData, indicatorEntryDataIndex);
                                                                indicatorEntryDataIndex += ((((string)value.Data).Length + 1) * 2);
                                                                break;
                                                            }
                                                    }
                                                    // This break closes the VALUE case of the outer
                                                    // switch on ValueType.
                                                    break;
                                                }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Enterprise task names are stored as keyed records. Each record starts with a
                // 2-byte key, and the name begins 8 bytes after the start of the record.
                if (props9.m_map.ContainsKey(Props.ENTERPRISE_TASK_CUSTOM_FIELDS_NAMES))
                {
                    int offset = 0;
                    int var_data_key;
                    byte[] var_data = (byte[])props9.m_map[Props.ENTERPRISE_TASK_CUSTOM_FIELDS_NAMES];
                    String name = "";
                    CustomField field;
                    while (offset < var_data.Length)
                    {
                        // The key comes from the first 2 bytes. The offset += 8 below skips bytes
                        // 2 to 7 of the record.
                        var_data_key = MPPUtility.getShort(var_data, offset);
                        // Keys from 939 to 968 are lowered by 30, so 950 becomes 920. The keys 938
                        // and 969 are outside the range and are kept as they are.
                        if (var_data_key - 30 >= 909 && var_data_key - 30 <= 938)
                        {
                            // Adjust to bring into row with other task custom fields
                            var_data_key -= 30;
                        }
                        offset += 8;
                        name = MPPUtility.getUnicodeString(var_data, offset);
                        // A 6-character name ends its record at start + 8 + 14, which is where the
                        // next record's key is read.
                        offset += ((name.Length + 1) * 2);

                        // A new CustomField is made for each record and inserted with Add, not by
                        // index assignment.
                        field = new CustomField();
                        field.Name = name;
                        // These fields are added before ENTERPRISE_CUSTOM_FIELDS_PROPS is read, so
                        // that block finds them by key and does not create them again.
                        file.Task_Custom_Fields.Add(var_data_key, field);
                    }
                }

                // The records use the same layout as the enterprise task names: a 2-byte key, 8
                // bytes to the name, then a UTF-16 string.
                if (props9.m_map.ContainsKey(Props.ENTERPRISE_RESOURCE_CUSTOM_FIELDS_NAMES))
                {
                    int offset = 0;
                    int var_data_key;
                    byte[] var_data = (byte[])props9.m_map[Props.ENTERPRISE_RESOURCE_CUSTOM_FIELDS_NAMES];
                    String name = "";
                    CustomField field;
                    while (offset < var_data.Length)
                    {
                        var_data_key = MPPUtility.getShort(var_data, offset);
                        // Keys from 587 to 643 are lowered by one, so 600 becomes 599. The keys
                        // 586 and 644 are kept as they are.
                        if (var_data_key - 1 >= 586 && var_data_key - 1 <= 642)
                        {
                            // Adjust to bring into row with other resource custom fields
                            var_data_key--;
                        }
                        offset += 8;
                        name = MPPUtility.getUnicodeString(var_data, offset);
                        // As with the task records, the name's (length + 1) * 2 bytes bring offset
                        // to the next record.
                        offset += ((name.Length + 1) * 2);

                        field = new CustomField();
                        field.Name = name;
                        file.Resource_Custom_Fields.Add(var_data_key, field);
                    }
                }

                // The same header, offset pairs and terminator as CUSTOM_FIELDS_PROPS. The field
                // lookup is the part that differs.
                if (props9.m_map.ContainsKey(Props.ENTERPRISE_CUSTOM_FIELDS_PROPS))
                {
                    int headerLength = 8;

                    SortedList replacement = new SortedList();
                    byte[] fieldData = (byte[])props9.m_map[Props.ENTERPRISE_CUSTOM_FIELDS_PROPS];
                    int dataLength = MPPUtility.getInt(fieldData, 0);
                    // The count is the int at offset 4, and the pairs start after the 8-byte
                    // header.
                    int itemCount = MPPUtility.getInt(fieldData, 4);

                    if (itemCount > 0)
                    {
                        //
                        // Create a list of the known fields
                        //
                        for (int loop = 0; loop < itemCount; loop++)
                        {
                            int id = MPPUtility.getInt(fieldData, headerLength + (loop * 8));
                            int itemOffset = MPPUtility.getInt(fieldData, headerLength + (loop * 8) + 4);
                            // Each id becomes a key in replacement. Once the terminator is added,
                            // the last item ends at dataLength.
                            replacement.Add(id, itemOffset);
                        }

                        //
                        // Add a terminator item (don't ask... - Needed to calculate the length of the last item)
                        //
                        replacement.Add(int.MaxValue, dataLength);

                        //
                        // Pull out each block of info and replace the offset with a byte array
                        //
                        for (int loop = 0; loop < itemCount; loop++)
                        {
                            int key = (int)replacement.GetKey(loop);
                            int startOffset = (int)replacement[key];
                            // An item ends where the entry after it in the list starts. That next
                            // entry is the terminator for the last item.
                            int endOffset = (int)replacement.GetByIndex(loop + 1);
                            int blockSize = endOffset - startOffset;

                            byte[] tempData = copyPropsBlock(fieldData, startOffset, blockSize);
                            // Only this key's value is replaced, so position loop + 1 still holds
                            // an int offset for the next pass.
                            replacement[key] = tempData;
                        }

                        // Remove the marker we added earlier
                        replacement.Remove(int.MaxValue);
                    }

                    foreach (System.Collections.Generic.KeyValuePair<object, object> entry in replacement)
                    {
                        int mpx_id = ((int)entry.Key & 0xFFFF);
                        // As in the earlier block, both bits 26 and 27 must be set for the
                        // resource side.
                        bool isResource = (((int)entry.Key & 0x0C000000) == 0x0C000000);

                        CustomField customField;
                        // A field missing from the collection for its side is created and added,
                        // so the flag parsing below has a field to write to in every case.
                        if (isResource ? file.Resource_Custom_Fields.ContainsKey(mpx_id) : file.Task_Custom_Fields.ContainsKey(mpx_id))
                        {
                            customField = (CustomField)(isResource ? file.Resource_Custom_Fields[mpx_id] : file.Task_Custom_Fields[mpx_id]);
                        }
                        else
                        {
                            // Fields appear not to have been declared through GTASKFIELDNAME/GRESOURCEFIELDNAME
                            // Probably most likely the case with a subproject where the custom fields have not been defined for the master project
                            customField = new CustomField();
                            if (isResource == true)
                            {
                                file.Resource_Custom_Fields.Add(mpx_id, customField); 
                            }
                            else
                            {
                                file.Task_Custom_Fields.Add(mpx_id, customField);
                            }
                        }

                        fieldData = (byte[])entry.Value;
                        // Flags and rollup come from bytes 0 and 2, as in CUSTOM_FIELDS_PROPS, and
                        // later flag tests overwrite earlier ones.
                        int fieldFlags = MPPUtility.getByte(fieldData, 0);
                        int fieldRollup = MPPUtility.getByte(fieldData, 2);

                        if ((fieldFlags & 0x10) != 0)
                        {
                            customField.CustomAttribute = CustomField.CustomAttributes.Formula;
                        }

                        if ((fieldFlags & 0x20) != 0)
                        {
                            customField.CustomAttribute = CustomField.CustomAttributes.ValueList;
                        }

                        if ((fieldFlags & 64) != 0)
                        {
                            customField.Calculation = CustomField.Calculations.Rollup;
                        }

                        if ((fieldFlags & 128) != 0)
                        {
                            customField.Calculation = CustomField.Calculations.UseFormula;
                        }

                        customField.Rollup = (CustomField.Rollups)fieldRollup;

                        // Flag 2 only sets indicators. A field created just above keeps whatever
                        // Value a new CustomField starts with.
                        if ((fieldFlags & 2) != 0)
                        {
                            customField.Value = CustomField.Values.GraphicalIndicators;
                        }

                        if (customField.Value == CustomField.Values.GraphicalIndicators)
                        {
                            // The indicator set is rebuilt for each entry, so this block's rows
                            // replace any rows parsed earlier for the same field.
                            customField.Indicators = new GraphicalIndicators(mpx_id, isResource);
                            customField.Indicators.ShowValues = (fieldFlags & 0x01) != 0;

                            // The ints at offsets 20, 24, 28 and 32 mark the bounds of the three
                            // criteria lists.
                            for (int loop = 0; loop < 3; loop++)
                            {
                                int startOffset = MPPUtility.getInt(fieldData, loop * 4 + 20);
                                int endOffset = MPPUtility.getInt(fieldData, (loop + 1) * 4 + 20);
                                int blockSize = endOffset - startOffset;

                                for (int indicatorEntryDataIndex = 0; indicatorEntryDataIndex < blockSize;)
                                {
                                    // tempData is copied from startOffset on each row, so every
                                    // read below is relative to the start of the list.
                                    byte[] tempData = copyPropsBlock(fieldData, startOffset, blockSize);

                                    ArrayList indicators = ((ArrayList)customField.Indicators.Criterias[loop]);
                                    GraphicalIndicators.Row indicator = new GraphicalIndicators.Row();

                                    indicators.Add(indicator);

                                    indicator.ImageID = MPPUtility.getInt(tempData, indicatorEntryDataIndex);
                                    indicatorEntryDataIndex += 4;

                                    indicator.Test = ((GraphicalIndicators.TestTypes)MPPUtility.getInt(tempData, indicatorEntryDataIndex));
                                    indicatorEntryDataIndex += 4;

                                    // The test type read just above decides how many 4-byte type
                                    // codes and their data follow.
                                    int valuesToRead = GraphicalIndicators.GetValuesCount(indicator.Test);

                                    for (int testDataIndex = 0; testDataIndex < valuesToRead; ++testDataIndex)
                                    {
                                        GraphicalIndicators.Value value = new GraphicalIndicators.Value();
                                        indicator.Values.Add(value);

                                        value.ValueType = (GraphicalIndicators.Value.ValueTypes)MPPUtility.getInt(tempData, indicatorEntryDataIndex);
                                        indicatorEntryDataIndex += 4;

                                        switch (value.ValueType)
                                        {
                                            case GraphicalIndicators.Value.ValueTypes.FIELD:
                                                {
                                                    // FIELD reads 2 bytes and moves 4, as in the first
                                                    // block.
                                                    value.Data = MPPUtility.getShort(tempData, indicatorEntryDataIndex);
                                                    indicatorEntryDataIndex += 4;
                                                    break;
                                                }

                                            case GraphicalIndicators.Value.ValueTypes.VALUE:
                                                {
                                                    GraphicalIndicators.Value.DataTypes dataType = (GraphicalIndicators.Value.DataTypes)MPPUtility.getShort(tempData, indicatorEntryDataIndex);
                                                    indicatorEntryDataIndex += 2;

                                                    switch (dataType)
                                                    {
                                                        case GraphicalIndicators.Value.DataTypes.BOOL:
                                                            {
                                                                value.Data = MPPUtility.getByte(tempData, indicatorEntryDataIndex);
                                                                indicatorEntryDataIndex += 2;
                                                                break;
                                                            }

                                                        case GraphicalIndicators.Value.DataTypes.DATE:
                                                            {
                                                                // DATE reads 2 bytes past the index and moves 4 in
                                                                // all.
                                                                value.Data = MPPUtility.getDate(tempData, indicatorEntryDataIndex + 2);
                                                                indicatorEntryDataIndex += 4;
                                                                break;
                                                            }

                                                        case GraphicalIndicators.Value.DataTypes.DECIMAL:
                                                            {
                                                                value.Data = MPPUtility.getDouble(tempData, indicatorEntryDataIndex);
                                                                indicatorEntryDataIndex += 8;
                                                                break;
                                                            }

                                                        case GraphicalIndicators.Value.DataTypes.DURATION:
                                                            {
                                                                value.Data = MPPUtility.getInt(tempData, indicatorEntryDataIndex);
                                                                // DURATION reads 4 bytes and moves 6, which keeps
                                                                // the layout in step with the first block.
                                                                indicatorEntryDataIndex += 6;
                                                                break;
                                                            }

                                                        case GraphicalIndicators.Value.DataTypes.STRING:
                                                            {
                                                                value.Data = MPPUtility.getUnicodeString(tempData, indicatorEntryDataIndex);
                                                                // The string's length plus its terminator, times 2,
                                                                // gives the bytes it takes up.
                                                                indicatorEntryDataIndex += ((((string)value.Data).Length + 1) * 2);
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

                // Only the definition count is used. That many empty rows are appended to
                // file.WBS_Code.Rows, and no row content is read here.
                if (props9.m_map.ContainsKey(Props.WBS_DEFINE_CODE))
                {
                    WBSCode.Row row;
                    byte[] wbsCodeData = (byte[])props9.m_map[Props.WBS_DEFINE_CODE];
                    int rows = MPPUtility.getShort(wbsCodeData); //WBS code definition count
                    for (int i = 0; i < rows; i++)
                    {
                        row = new WBSCode.Row();
                        file.WBS_Code.Rows.Add(row);
                    }
                }

                // Different version of this exist in all MPP file types.  MPP9 has no maximum outline level

                if (props9.m_map.ContainsKey(Props.OUTLINE_MASK))
                {
                    OutlineCode.MaskCode mask = null;
                    byte[] outlineMaskData = (byte[])props9.m_map[Props.OUTLINE_MASK];
                    // The first int is skipped. The count sits at offset 4 and records start at 8.
                    // Each record is 12 bytes long: a 2-byte sequence, a 2-byte
                    // length and a UTF-16 separator from +4. Levels are 1-based while the table
                    // keys are 0-based.
                    int offset = 4;
                    // codeCount sets how many records are read. A count of 0 adds no masks, but
                    // ProcessCodes still runs afterwards.
                    int codeCount = MPPUtility.getInt(outlineMaskData, offset);
                    offset += 4;

                    for (int loop = 0; loop < codeCount; loop++)
                    {
                        mask = new OutlineCode.MaskCode();
                        // Level starts at 1, while the MaskTable key added below is loop, which
                        // starts at 0.
                        mask.Level = (loop + 1);

                        mask.Sequence = MPPUtility.getShort(outlineMaskData, offset);
                        mask.Length = MPPUtility.getShort(outlineMaskData, offset + 2);
                        // offset then moves by a fixed 12 bytes, however long the separator string
                        // is.
                        mask.Separator = MPPUtility.getUnicodeString(outlineMaskData, offset + 4);

                        // The third record (loop 2) starts at 8 + 24 = 32, has Level 3, and is
                        // stored under key 2.
                        file.Outline_Code.MaskTable.Add(loop, mask);

                        offset += 12;
                    }
                    // ProcessCodes runs once, after every mask is in the table.
                    file.Outline_Code.ProcessCodes();
                }

                // Each header field is set only when its key is present. A missing key leaves the
                // value file already had.
                if (props9.m_map.ContainsKey(Props.NAME)) file.ProjectHeader.ProjectTab = props9.getUnicodeString(Props.NAME);
                if (props9.m_map.ContainsKey(Props.CALENDAR)) file.ProjectHeader.Calendar = props9.getUnicodeString(Props.CALENDAR);
                // START sets both StartDate and SavedStartDate to one timestamp. FINISH sets only
                // SavedFinishDate.
                if (props9.m_map.ContainsKey(Props.START)) file.ProjectHeader.StartDate = file.ProjectHeader.SavedStartDate = props9.getTimestamp(Props.START);
                if (props9.m_map.ContainsKey(Props.FINISH)) file.ProjectHeader.SavedFinishDate = props9.getTimestamp(Props.FINISH);

                // IsFirst is cleared only when StartDate and FinishDate both differ from
                // DateTime.MinValue. FinishDate is not assigned in this method, so its earlier
                // value decides.
                if (file.ProjectHeader.StartDate != DateTime.MinValue && file.ProjectHeader.FinishDate != DateTime.MinValue) file.ProjectHeader.IsFirst = false;

                if (props9.m_map.ContainsKey(Props.DATE_CREATED)) file.ProjectHeader.DateCreated = props9.getTimestamp(Props.DATE_CREATED);
                if (props9.m_map.ContainsKey(Props.DATE_LAST_UPDATED)) file.ProjectHeader.DateLastUpdated = props9.getTimestamp(Props.DATE_LAST_UPDATED);
                if (props9.m_map.ContainsKey(Props.DATE_STATUS)) file.ProjectHeader.StatusDate = props9.getTimestamp(Props.DATE_STATUS);

                // Week start day and fiscal year are read as shorts. The two booleans after them
                // follow the same presence check.
                if (props9.m_map.ContainsKey(Props.WEEK_START_DAY)) file.ProjectHeader.WeekStartDay = props9.getShort(Props.WEEK_START_DAY);
                if (props9.m_map.ContainsKey(Props.FISCAL_YEAR_START)) file.ProjectHeader.FiscalYear = props9.getShort(Props.FISCAL_YEAR_START);
                if (props9.m_map.ContainsKey(Props.SHOW_LINKS_BETWEEN_PROJECTS)) file.ProjectHeader.ShowExternaLinkForm = props9.getBoolean(Props.SHOW_LINKS_BETWEEN_PROJECTS);
                if (props9.m_map.ContainsKey(Props.ACCEPT_EXTERNAL_DATA)) file.ProjectHeader.AutoAcceptExternalChanges = props9.getBoolean(Props.ACCEPT_EXTERNAL_DATA);

                if (props9.m_map.ContainsKey(Props.CULTURE_IDENTIFIER))
                {
                    // The main culture id is read first, and the input id below only fills in when
                    // this leaves CultureID at 0.
                    file.CultureID = props9.getShort(Props.CULTURE_IDENTIFIER);
                }

                if (props9.m_map.ContainsKey(Props.CULTURE_IDENTIFIER_INPUT))
                {
                    // The input culture id is used when CultureID is still 0. That happens when
                    // CULTURE_IDENTIFIER was missing or held 0.
                    if (file.CultureID == 0)
                    {
                        file.CultureID = props9.getShort(Props.CULTURE_IDENTIFIER_INPUT);
                    }
                }

                if (props9.m_map.ContainsKey(Props.STANDARD_HOURS))
                {
                    byte[] fieldData = (byte[])props9.m_map[Props.STANDARD_HOURS];
                    try
                    {
                        // A new calendar bound to file is filled by processCalendarHours and
                        // stored only if that call returns. On an exception,
                        // m_baseStandardCalendar keeps its earlier value and processing goes on.
                        MPXCalendar cal = new MPXCalendar(file);
                        processCalendarHours(fieldData, cal);
                        file.m_baseStandardCalendar = cal;
                    }
                    catch (Exception ex)
                    {
                        // Ignore.  File is probably corrupt or truncated
                    }
                }

                // Subproject data is read before the defaults. A SubprojectNotFoundException
                // raised here is rethrown to the caller by the catch at the end.
                processSubProjectsData(file, props9, TUID);
                DateTimeSettings dateTimeSettings = file.DateTimeSettings;
                // From here on, values are read without ContainsKey checks. What a missing key
                // gives depends on the Props9 getters.
                dateTimeSettings.setDefaultStartTime = props9.getTime(Props.START_TIME);
                dateTimeSettings.setDefaultEndTime = props9.getTime(Props.END_TIME);

                DefaultSettings defaultSettings = file.DefaultSettings;
                defaultSettings.setDefaultDaysPerMonth = props9.getShort(Props.DAYS_PER_MONTH);
                // The task type and duration units are shorts cast straight to their enums,
                // without a range check.
                defaultSettings.DefaultTaskType = (MPPTaskTypeEnum)props9.getShort(Props.TASK_TYPE);
                defaultSettings.setDefaultDurationUnits = (TimeUnitsEnum)props9.getShort(Props.DURATION_UNITS);
                // The stored int is divided by 60 as a float, so a stored 480 gives 8.0 and a
                // stored 2400 gives 40.0 for the week.
                defaultSettings.setDefaultHoursInDay = props9.getInt(Props.HOURS_PER_DAY) / 60F;
                defaultSettings.setDefaultHoursInWeek = props9.getInt(Props.HOURS_PER_WEEK) / 60F;
                // Both rates take the stored double as their amount, with the same second argument
                // of 1.
                defaultSettings.setDefaultOvertimeRate = new MPXRate(props9.getDouble(Props.OVERTIME_RATE), 1);
                defaultSettings.setDefaultStandardRate = new MPXRate(props9.getDouble(Props.STANDARD_RATE), 1);
                defaultSettings.setSplitInProgressTasks = props9.getBoolean(Props.SPLIT_TASKS);
                defaultSettings.setUpdatingTaskStatusUpdatesResourceStatus = props9.getBoolean(Props.TASK_UPDATES_RESOURCE);

                CurrencySettings currencySettings = file.CurrencySettings;
                // Digits and placement are shorts. Symbol and name are UTF-16 strings from the
                // map.
                currencySettings.CurrencyDigits = props9.getShort(Props.CURRENCY_DIGITS);
                currencySettings.CurrencySymbol = props9.getUnicodeString(Props.CURRENCY_SYMBOL);
                currencySettings.SymbolPosition = props9.getShort(Props.CURRENCY_PLACEMENT);
                currencySettings.setCurrencyName(props9.getUnicodeString(Props.CURRENCY_NAME));

                // UpdateCurrencyFormat is called after all four currency settings are assigned, so
                // it works from the values just read.
                file.UpdateCurrencyFormat("");

                // Process the custom codes now that we've read the properties.

                file.Outline_Code.ProcessProps();

                // Adding the enhanced calendar view is the last step, and it is reached only if
                // nothing above threw.
                ValdeTra.src.support.CalendarView.EnhancedCalendarViewUtils.AddEnhancedCalendarView(file);
          }
            catch (SubprojectNotFoundException ex)
            {
                // SubprojectNotFoundException goes back to the caller. Any other exception is
                // caught by the next clause and dropped, leaving file partly filled.
                throw ex;
            }
            catch (Exception ex)
            {
                // Ignore - mpp file is unusable
            }
        }

        /// <summary>
        /// Copies blockSize bytes from startOffset into a new array. The bound is tested as
        /// startOffset &gt; source.Length - blockSize, so the sum of two large values is never
        /// computed. With a 100-byte source, start 90 and size 20 fail because 90 &gt; 80, while
        /// start 80 and size 20 pass.
        /// </summary>
        private static byte[] copyPropsBlock(byte[] source, int startOffset, int blockSize)
        {
            if (startOffset < 0 || blockSize < 0 || startOffset > source.Length - blockSize)
            {
                // A negative start, a negative size and a block running past the end all throw
                // this same exception, named after blockSize.
                throw new ArgumentOutOfRangeException("blockSize");
            }
            // A blockSize of 0 passes the check and returns an empty array.
            byte[] block = new byte[blockSize];
            Buffer.BlockCopy(source, startOffset, block, 0, blockSize);
            return block;
        }
    }
}
