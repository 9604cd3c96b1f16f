/*
 * Describes a report (its fields, sort order, filter and charts) and writes it into the CDrawing
 * storage of its parent file. SetData appends records to four entries in a fixed order: a
 * fixed-size record to FixedData with its index entry in FixedMeta, then a block of keyed records
 * to Var2Data with its index entry in VarMeta. One Var2Data record carries a ZIP package whose
 * drawing XML is filled from a bundled template. That XML holds a table of the report's fields and
 * a Base64 copy of the report serialized as XML. Each meta entry takes its offset from a running
 * total kept in the old meta bytes, and that total is then advanced by the size just written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using ValdeTra.Mpp;
using System.IO;
using System.IO.Compression;
using System.Xml.Linq;

namespace ValdeTra.src.mpp
{
    public class Report
    {
        [XmlIgnore]
        public MPPFile ParentFile;
        /// <summary>
        /// Stays -1 until assigned. It is written into the FixedData record, the VarMeta entry and
        /// every Var2Data record, so it must be set before SetData.
        /// </summary>
        public int Id = -1;
        public string Name;
        public Guid Guid = Guid.NewGuid();
        public string FilterName;
        /// <summary>
        /// Each field number becomes one table column and one fieldItem. Only its low 16 bits
        /// survive GetTaskFieldId.
        /// </summary>
        public HashSet<int> Fields = new HashSet<int>();
        /// <summary>
        /// 0xFFFF marks an unused sort slot. SetTableXml emits a sortItem only for slots holding
        /// another value.
        /// </summary>
        public int Sort_Criteria_1 = 0xFFFF;
        public bool Sort_Criteria_1_Ascending = false;
        public int Sort_Criteria_2 = 0xFFFF;
        public bool Sort_Criteria_2_Ascending = false;
        public int Sort_Criteria_3 = 0xFFFF;
        public bool Sort_Criteria_3_Ascending = false;
        public bool IsResourceReport = false;        
        public bool ShowHierarchy = false;


        /// <summary>
        /// Readonly, so CopyFrom clears and refills this list in place instead of replacing it.
        /// </summary>
        public readonly List<ChartDefinition> Charts = new List<ChartDefinition>();

        public Report()
        {
        }

        /// <summary>
        /// Fields and Charts are copied into new collections, so later edits to the copy do not
        /// reach the source. ParentFile stays a shared reference and the Guid is copied, so both
        /// objects carry the same identity.
        /// </summary>
        public void CopyFrom(Report report)
        {
            this.ParentFile = report.ParentFile;
            this.Id = report.Id;
            this.Name = report.Name;
            this.Guid = report.Guid;
            this.Fields = new HashSet<int>(report.Fields);
            this.FilterName = report.FilterName;
            this.Sort_Criteria_1 = report.Sort_Criteria_1;
            this.Sort_Criteria_1_Ascending = report.Sort_Criteria_1_Ascending;
            this.Sort_Criteria_2 = report.Sort_Criteria_2;
            this.Sort_Criteria_2_Ascending = report.Sort_Criteria_2_Ascending;
            this.Sort_Criteria_3 = report.Sort_Criteria_3;
            this.Sort_Criteria_3_Ascending = report.Sort_Criteria_3_Ascending;
            this.IsResourceReport = report.IsResourceReport;
            this.ShowHierarchy = report.ShowHierarchy;
            this.Charts.Clear();
            this.Charts.AddRange(report.Charts.Select(chart => new ChartDefinition(chart)));
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Order matters: SetVarMeta needs the block length returned by SetVar2Data to advance the
        /// Var2Data running total. ParentFile must be non-null because every step reads and writes
        /// through it.
        /// </summary>
        public void SetData()
        {
            SetFixedData();
            SetFixedMeta();
            int var2DataEntrySize = SetVar2Data();
            SetVarMeta(var2DataEntrySize);
        }

        /// <summary>
        /// Builds a 20-byte header followed by three keyed records and hands the old and new bytes
        /// of CDrawing/Var2Data to ParentFile.SetDocumentEntry.
        /// </summary>
        private int SetVar2Data() //return length of the data
        {
            string directoryName = "CDrawing";
            string directoryEntryName = "Var2Data";
            byte[] oldData = ParentFile.GetDocumentEntry(2, directoryName, directoryEntryName);
            byte[] newData = new byte[20];
            // Records are appended in this order: Unknown2 (16 bytes), Unknown1 (982 bytes), then
            // Zip (12 bytes plus the ZIP length).
            SetVar2DataKey(ref newData, Var2Data_Map_Keys.Unknown2);
            SetVar2DataKey(ref newData, Var2Data_Map_Keys.Unknown1);
            SetVar2DataKey(ref newData, Var2Data_Map_Keys.Zip);

            // The header is written only after all records are appended because it depends on the
            // final length. With a 1000-byte ZIP the block is 20+16+982+1012 = 2030 bytes, so
            // offset 0 gets 2026 and offsets 4 and 8 get 2022.
            MPPUtility.setInt(newData, 0, newData.Length - 4);
            MPPUtility.setInt(newData, 4, newData.Length - 8);
            MPPUtility.setInt(newData, 8, newData.Length - 8);
            MPPUtility.setInt(newData, 14, 1);
            MPPUtility.setShort(newData, 16, 3);

            ParentFile.SetDocumentEntry(2, directoryName, directoryEntryName, oldData, newData);

            // The whole block length, header included, is the amount SetVarMeta adds to the
            // running total.
            return newData.Length;
        }

        private void SetVarMeta(int var2DataEntrySize)
        {
            string directoryName = "CDrawing";
            string directoryEntryName = "VarMeta";
            byte[] oldData = ParentFile.GetDocumentEntry(2, directoryName, directoryEntryName);
            byte[] newData = new byte[12];
            // The new entry's offset is the total read from the old meta at offset 20, taken
            // before that total is raised below.
            MPPUtility.setInt(newData, 4, MPPUtility.getInt(oldData, 20));
            // The old meta bytes are changed in place: the int at 8 grows by one and the total at
            // 20 by the block size. Both changes are then passed on with the new entry.
            MPPUtility.IntAdd(oldData, 8, 1);
            MPPUtility.IntAdd(oldData, 20, var2DataEntrySize);
            MPPUtility.setInt(newData, 0, Id);
            MPPUtility.setInt(newData, 8, 0x20400006);
            ParentFile.SetDocumentEntry(2, directoryName, directoryEntryName, oldData, newData);
        }

        /// <summary>
        /// Writes a 230-byte record: Id at 0, Name as Unicode from 4, a byte at 108 and the Guid at
        /// 110. Its size must match the 230 that SetFixedMeta adds to the running total.
        /// </summary>
        private void SetFixedData()
        {
            string directoryName = "CDrawing";
            string directoryEntryName = "FixedData";
            byte[] oldData = ParentFile.GetDocumentEntry(2, directoryName, directoryEntryName);
            byte[] newData = new byte[230];

            MPPUtility.setInt(newData, 0, Id);
            MPPUtility.setUnicode(newData, 4, Name);
            MPPUtility.setByte(newData, 108, 0x02);
            MPPUtility.setGuid(newData, 110, Guid);

            ParentFile.SetDocumentEntry(2, directoryName, directoryEntryName, oldData, newData);
        }

        /// <summary>
        /// Follows the same pattern as SetVarMeta for the fixed record. The 10-byte entry's offset
        /// at 4 comes from the old total at 12. Then the int at 8 rises by one and the total at 12
        /// by 230, so both 230 constants must change together.
        /// </summary>
        private void SetFixedMeta()
        {
            byte[] oldData = ParentFile.GetDocumentEntry(2, "CDrawing", "FixedMeta");
            byte[] newData = new byte[10];

            MPPUtility.setInt(newData, 4, MPPUtility.getInt(oldData, 12));
            MPPUtility.IntAdd(oldData, 8, 1);
            MPPUtility.IntAdd(oldData, 12, 230);
            MPPUtility.setByte(newData, 2, 1);
            MPPUtility.setByte(newData, 8, 55);

            ParentFile.SetDocumentEntry(2, "CDrawing", "FixedMeta", oldData, newData);
        }

        /// <summary>
        /// Chart settings carried with the report. In this class they reach the file only through
        /// the XML copy made by GetReportsXml.
        /// </summary>
        public class ChartDefinition
        {
            public string Title;
            public string FilterName;
            public string GroupName;
            public int OutlineLevel;
            public readonly List<DataSeries> Series = new List<DataSeries>();
            public bool IsResource = false;

            public ChartDefinition()
            {
            }

            /// <summary>
            /// Used by Report.CopyFrom so that each copied report owns its own chart objects.
            /// </summary>
            public ChartDefinition(ChartDefinition chartDefinition)
            {
                CopyFrom(chartDefinition);
            }

            public void CopyFrom(ChartDefinition chartDefinition)
            {
                this.Title = chartDefinition.Title;
                this.Series.Clear();
                // Each series is rebuilt field by field, so the copy shares no DataSeries objects
                // with the source.
                this.Series.AddRange(chartDefinition.Series.Select(series => new DataSeries { Field = series.Field, FieldCategory = series.FieldCategory, Type = series.Type }));
                this.FilterName = chartDefinition.FilterName;
                this.GroupName = chartDefinition.GroupName;
                this.OutlineLevel = chartDefinition.OutlineLevel;
                this.IsResource = chartDefinition.IsResource;
            }

            public class DataSeries
            {
                public Types Type;
                public int Field;
                public Categories FieldCategory;

                public DataSeries()
                {
                }

                public enum Categories
                {
                    Task_Name = 0,
                    Task_Time = 1,
                    Task_Resource_Names = 2,
                    Resource_Name = 3,
                    Resource_Time = 4,
                }

                public enum Types
                {
                    Bar = 0,
                    Column = 1,
                    Line = 2,
                    Pie = 3,
                }
            }
        }

        //Appends specific keys to the data
        public enum Var2Data_Map_Keys
        {
            /// <summary>
            /// Selects which record SetVar2DataKey builds. The key written into each record is the
            /// literal inside that method's matching case.
            /// </summary>
            Zip = 0x2F40000A,
            Unknown1 = 0x2F4000B,
            Unknown2 = 0x2F4000C,
            Unknown3 = 0x2F4000D,
        }

        /// <summary>
        /// Builds one record and appends it to data, replacing the caller's array through ref
        /// because arrays cannot grow. Each record begins with a 12-byte header of payload length,
        /// key and Id; Unknown1 is 982 bytes, so its length field is 982-12 = 970.
        /// </summary>
        private void SetVar2DataKey(ref byte[] data, Var2Data_Map_Keys key)
        {
            byte[] newData = null;

            switch (key)
            {
                case Var2Data_Map_Keys.Unknown1:
                    newData = new byte[982];
                    MPPUtility.setInt(newData, 0, 970);
                    MPPUtility.setInt(newData, 4, 0x2F40000B);
                    MPPUtility.setInt(newData, 8, Id);
                    MPPUtility.setByte(newData, 32, 0x25);
                    MPPUtility.setByte(newData, 34, 0x42);
                    MPPUtility.setByte(newData, 37, 0x01);
                    MPPUtility.setByte(newData, 44, 0x01);
                    MPPUtility.setByte(newData, 46, 0x01);
                    MPPUtility.setByte(newData, 48, 0x01);
                    MPPUtility.setByte(newData, 50, 0x64);
                    MPPUtility.setByte(newData, 978, 0x02);
                    MPPUtility.setByte(newData, 979, 0x80);
                    break;

                case Var2Data_Map_Keys.Unknown2:
                    newData = new byte[16];
                    MPPUtility.setInt(newData, 0, 0x04);
                    MPPUtility.setInt(newData, 4, 0x2F40000C);
                    MPPUtility.setInt(newData, 8, Id);
                    MPPUtility.setInt(newData, 12, 0x01006400);
                    break;

                case Var2Data_Map_Keys.Unknown3:
                    newData = new byte[48];
                    MPPUtility.setInt(newData, 0, 0x24);
                    MPPUtility.setInt(newData, 4, 0x2F40000D);
                    MPPUtility.setInt(newData, 8, Id);
                    break;

                case Var2Data_Map_Keys.Zip:
                    byte[] rawData = GenerateZip();
                    newData = new byte[12 + rawData.Length];
                    MPPUtility.setInt(newData, 0, rawData.Length);
                    MPPUtility.setInt(newData, 4, 0x2F40000A);
                    MPPUtility.setInt(newData, 8, Id);
                    MPPUtility.SetBytes(newData, 12, rawData, 0, rawData.Length);
                    break;
            }

            // Copies the existing bytes and then the record into a fresh array of the combined
            // size. A 20-byte header plus the 16-byte Unknown2 record gives 36 bytes.
            byte[] appendedData = new byte[data.Length + newData.Length];
            Buffer.BlockCopy(data, 0, appendedData, 0, data.Length);
            Buffer.BlockCopy(newData, 0, appendedData, data.Length, newData.Length);

            data = appendedData;
        }

        /// <summary>
        /// Assembles the package in memory: content types, relationships, the filled drawing XML
        /// and the theme, and returns the archive bytes.
        /// </summary>
        private byte[] GenerateZip()
        {
            byte[] rawData = null;

            using (MemoryStream ms = new MemoryStream())
            {
                // leaveOpen is true so the MemoryStream outlives the archive. The archive must be
                // disposed first because that is when its central directory is written, which is
                // why ToArray runs after this block.
                using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                {
                    XDocument contentTypes = XDocument.Parse(XML_CONTENT_TYPES);
                    XDocument drawingDr = MPPFile.LoadXmlFromResource("Drawing.drawing.dr.xml");

                    // Both edits must finish before drawingDr is written into the archive below.
                    SetTableXml(drawingDr);
                    SetReportXml(drawingDr);

                    // The XDocument overload writes the given declaration first, because
                    // XDocument.ToString leaves the declaration out.
                    AddToZip(zip, @"[Content_Types].xml", contentTypes, @"<?xml version=""1.0"" encoding=""utf-8"" ?>");
                    AddToZip(zip, @"_rels/.rels", XML__RELS);
                    AddToZip(zip, @"drawing/_rels/dr.xml.rels", XML_DRAWING_RELS);
                    AddToZip(zip, @"drawing/dr.xml", drawingDr, @"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes""?>");
                    AddToZip(zip, @"theme/theme1.xml", MPPFile.LoadXmlFromResource("Drawing.theme.theme1.xml"), @"<?xml version=""1.0"" encoding=""utf-8"" ?>");
                }

                ms.Flush();
                ms.Seek(0, SeekOrigin.Begin);
                rawData = ms.ToArray();
            }
            return rawData;
        }

        /// <summary>
        /// Uses the template's first grid column, first header cell and first data cell as
        /// prototypes. It strips all of them out, then clones one of each per field, so the table
        /// ends with Fields.Count columns in the set's enumeration order. The template must contain
        /// tblGrid, at least two tr rows each with an extLst, fieldItemLst, sortItemLst and
        /// dataQuery, or the lookups throw.
        /// </summary>
        private void SetTableXml(XDocument drawingDrXml)
        {
            XNamespace pjext = "http://schemas.microsoft.com/projectml/2012/main";
            XNamespace xlsdr = "http://schemas.openxmlformats.org/drawingml/2006/main";
            XNamespace xlsdra = "http://schemas.microsoft.com/office/drawing/2014/main";
            
            var fieldItemLst = drawingDrXml.Descendants().FirstOrDefault(el => el.Name.LocalName == "fieldItemLst");
            var columns = drawingDrXml.Descendants(xlsdr + "tblGrid").FirstOrDefault();
            var column = columns.Descendants().First();
            columns.RemoveNodes();

            var headers = drawingDrXml.Descendants(xlsdr + "tr").ElementAt(0);
            var headerCell = headers.Descendants().First();
            // The row's extLst is saved before all of the row's children are removed. It is
            // re-added after the new cells, which keeps it last in the row.
            var headerCellExtLst = headers.Elements(xlsdr + "extLst").First();
            headers.Elements().Remove();

            var data = drawingDrXml.Descendants(xlsdr + "tr").ElementAt(1);
            var dataCell = data.Descendants().First();
            var dataCellExtLst = data.Elements(xlsdr + "extLst").First();
            data.Elements().Remove();

            foreach (int field in Fields)
            {
                XAttribute fieldId = new XAttribute("field", GetTaskFieldId(field));
                XAttribute customName = new XAttribute("customName", string.Empty);
                fieldItemLst.Add(new XElement(pjext + "fieldItem", fieldId, customName));

                // colId is the field id times three: field 5 gives 0x0B400005 = 188743685, so val
                // is 566231055.
                XElement newColumn = new XElement(column);
                newColumn.Descendants(xlsdra + "colId").First().SetAttributeValue("val", GetTaskFieldId(field) * 3);
                // Integer division splits 6400800 evenly, so four fields get 1600200 each. With no
                // fields the loop never runs, so there is no division by zero.
                newColumn.SetAttributeValue("w", 6400800 / Fields.Count);
                columns.Add(newColumn);

                XElement newHeader = new XElement(headerCell);
                newHeader.Descendants(xlsdr + "t").Last().SetValue(ParentFile.ColumnsTask[field].Name);
                headers.Add(newHeader);

                XElement newData = new XElement(dataCell);
                // The sample cell text comes from ParentFile.ProjectTask.GetTaskFieldText, called
                // with the field, 0 and ParentFile.Lang.
                newData.Descendants(xlsdr + "t").Last().SetValue(ParentFile.ProjectTask.GetTaskFieldText(field, 0, ParentFile.Lang));
                data.Add(newData);
            }

            headers.Add(headerCellExtLst);
            data.Add(dataCellExtLst);

            var sortItemLst = drawingDrXml.Descendants().FirstOrDefault(el => el.Name.LocalName == "sortItemLst");

            // Slots are checked in the order 1, 2, 3, so sortItem elements appear in that order. A
            // slot left at 0xFFFF is skipped even when a later slot is set.
            if (Sort_Criteria_1 != 0xFFFF)
            {
                XAttribute field = new XAttribute("field", GetTaskFieldId(Sort_Criteria_1));
                XAttribute direction = new XAttribute("direction", Sort_Criteria_1_Ascending ? "ascending" : "descending");
                sortItemLst.Add(new XElement(pjext + "sortItem", field, direction));
            }

            if (Sort_Criteria_2 != 0xFFFF)
            {
                XAttribute field = new XAttribute("field", GetTaskFieldId(Sort_Criteria_2));
                XAttribute direction = new XAttribute("direction", Sort_Criteria_2_Ascending ? "ascending" : "descending");
                sortItemLst.Add(new XElement(pjext + "sortItem", field, direction));
            }

            if (Sort_Criteria_3 != 0xFFFF)
            {
                XAttribute field = new XAttribute("field", GetTaskFieldId(Sort_Criteria_3));
                XAttribute direction = new XAttribute("direction", Sort_Criteria_3_Ascending ? "ascending" : "descending");
                sortItemLst.Add(new XElement(pjext + "sortItem", field, direction));
            }

            var dataQuery = drawingDrXml.Descendants().FirstOrDefault(el => el.Name.LocalName == "dataQuery");
            // SetAttributeValue removes the attribute when given null, so a report without
            // FilterName ends up with no filter attribute.
            dataQuery.SetAttributeValue("filter", FilterName);
            dataQuery.SetAttributeValue("showHierarchy", ShowHierarchy ? 1 : 0);
        }

        /// <summary>
        /// Embeds the serialized report in the drawing. The placeholder's text becomes the marker
        /// followed by the Base64 of the UTF-8 bytes from GetReportsXml.
        /// </summary>
        private void SetReportXml(XDocument drawingDrXml)
        {
            // Descendants come in document order and an ancestor's Value includes its children's
            // text. LastOrDefault therefore picks the innermost element whose whole text is the
            // marker.
            var contentPlaceholder = drawingDrXml.Descendants().LastOrDefault(element => element.Value == "XML_PLACEHOLDER");
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(GetReportsXml());
            contentPlaceholder.SetValue("XML_PLACEHOLDER" + Convert.ToBase64String(bytes));   
        }

        /// <summary>
        /// XmlSerializer writes the public fields, including Fields, the sort slots and Charts.
        /// ParentFile is skipped because it is marked XmlIgnore.
        /// </summary>
        private string GetReportsXml()
        {
            string reportsXml = null;
            using (StringWriter sw = new StringWriter())
            {
                XmlSerializer xs = new XmlSerializer(typeof(Report));
                xs.Serialize(sw, this);
                reportsXml = sw.ToString();
            }
            return reportsXml;
        }

        private const string XML_CONTENT_TYPES = @"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes""?>
<Types xmlns=""http://schemas.openxmlformats.org/package/2006/content-types""><Default Extension=""rels"" ContentType=""application/vnd.openxmlformats-package.relationships+xml""/><Default Extension=""xml"" ContentType=""application/xml""/><Override PartName=""/drawing/dr.xml"" ContentType=""text/xml""/><Override PartName=""/theme/theme1.xml"" ContentType=""application/vnd.openxmlformats-officedocument.theme+xml""/></Types>";

        private const string XML__RELS = @"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes""?>
<Relationships xmlns=""http://schemas.openxmlformats.org/package/2006/relationships""><Relationship Id=""rId1"" Type=""http://schemas.microsoft.com/office/officeart/2006/pjdr/relationships#pjdr"" Target=""drawing/dr.xml""/></Relationships>";

        private const string XML_DRAWING_RELS = @"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes""?>
<Relationships xmlns=""http://schemas.openxmlformats.org/package/2006/relationships""><Relationship Id=""rId1"" Type=""http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme"" Target=""../theme/theme1.xml""/></Relationships>";

        #region Helpers

        /// <summary>
        /// Writes the string unchanged. StreamWriter's default encoding is UTF-8 without a byte
        /// order mark.
        /// </summary>
        private static void AddToZip(ZipArchive zip, string path, string content)
        {
            var entry = zip.CreateEntry(path);
            using (var entryStream = entry.Open())
            using (var writer = new StreamWriter(entryStream))
            {
                writer.Write(content);
            }
        }

        /// <summary>
        /// Writes d on its own line before the document. Callers pass the declaration text they
        /// want, since XDocument.ToString omits it.
        /// </summary>
        private static void AddToZip(ZipArchive zip, string path, XDocument xml, string d = @"<?xml version=""1.0"" encoding=""utf-8"" ?>")
        {
            var entry = zip.CreateEntry(path);
            using (var entryStream = entry.Open())
            using (var writer = new StreamWriter(entryStream))
            {
                writer.WriteLine(d);
                writer.Write(xml.ToString());
            }
        }

        /// <summary>
        /// Keeps the low 16 bits of field and ORs in 0x0B400000, so 0x12345 becomes 0x0B402345.
        /// </summary>
        private static int GetTaskFieldId(int field)
        {
            return (0x0B400000) | (field & 0x0000FFFF);
        }
        #endregion
    }
}
