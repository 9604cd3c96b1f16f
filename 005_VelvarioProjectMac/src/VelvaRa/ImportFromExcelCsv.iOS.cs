/*
 * Loads an Excel workbook or CSV file into an ADO.NET DataSet, then answers the import screen's
 * questions about sheets, headers and column mapping before pushing the filled ImportModel into
 * the project. A constructor reads the source at once: Excel data goes through ExcelDataReader,
 * which yields one DataTable per sheet, and CSV goes through CsvHelper's parser into a single
 * table named Table1. The sheet-name, header-name and first-row queries all read the stored
 * DataSet. The mapping methods turn header texts into field ids, with -1 for unmatched or repeated
 * columns. ImportFromExcel removes unmapped ids, hands the model to ImportFromExcelCsvProcess and
 * then resets the outline-level state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

using System.Linq;
using System.Text;
using CsvHelper;
using ExcelDataReader;
using ValdeTra.Mpp;

namespace VelvaRa
{

    public partial class ImportFromExcelCsv
    {
        private Stream _csvFileStream;

        private string _fileName;
        /// <summary>
        /// The name given to the one table a CSV parse creates; GetFirstRowFromSheet reads CSV rows
        /// through this name.
        /// </summary>
        private readonly string _csvTableName = "Table1";
        /// <summary>
        /// Holds the result of the most recent parse; every query method reads this and fails until
        /// a constructor has filled it.
        /// </summary>
        private DataSet _result;
        public bool IsCsvFile { get; }

        private int _sheetIndexForCsv;

        public ImportModel Model { get; set; } = new ImportModel();

        public string CsvDelimiterRepresentation { get; set; } = CsvDelimiter.Comma.InternalRepresentation;
        public Encoding CsvCurrentEncoding { get; set; } = CsvEncoding.WindowsAnsi.Encoding;

        /// <summary>
        /// The ".csv" test uses string.EndsWith, which is case-sensitive, so "DATA.CSV" is opened
        /// as an Excel workbook.
        /// </summary>
        public ImportFromExcelCsv(string fileName)
        {
            _fileName = fileName;
            IsCsvFile = _fileName.EndsWith(".csv");
            if (IsCsvFile == false)
            {
                var stream = File.Open(_fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                GetDataSetFromExcelFile(stream);
            }
            else
            {
                GetDataSetFromCsvFile();
            }
        }
        private bool _openFromCloud = false;
		public bool OpenFromCloud => _openFromCloud;
		/// <summary>
		/// The caller's stream must support seeking, because Position is set to 0 before it is
		/// copied.
		/// </summary>
		public ImportFromExcelCsv(Stream fileStream, string fileName, bool openFromCloud = false)
        {
            _fileName = fileName;
            IsCsvFile = _fileName.EndsWith(".csv");
            _openFromCloud = openFromCloud;
            if (IsCsvFile == false)
            {
                // The Excel path works on a copy, and GetDataSetFromExcelFile disposes that copy;
                // the caller's stream is left open.
                using (var memoryStream = new MemoryStream())
                {
                    fileStream.Position = 0;
                    fileStream.CopyTo(memoryStream);
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    GetDataSetFromExcelFile(memoryStream);
                }

                
            }
            else
            {
                // The CSV bytes are kept in _csvFileStream, so GetDataSetFromCsvStream can parse
                // them again after the delimiter or encoding changes.
                _csvFileStream = new MemoryStream();
                fileStream.Position = 0;
                fileStream.CopyTo(_csvFileStream);
                GetDataSetFromCsvStream();
            }
        }

        public void GetDataSetFromCsvFile()
        {
            // The file path opens with the encoding held in CsvCurrentEncoding.
            StreamReader reader = new StreamReader(_fileName, CsvCurrentEncoding);
            GetDataSetFromCsvFile(reader);
            reader.Dispose();
        }
        /// <summary>
        /// Rewinds the kept copy first, because an earlier parse leaves its position at the end.
        /// The reader is not disposed here, since disposing it would also close _csvFileStream and
        /// block another parse.
        /// </summary>
        public void GetDataSetFromCsvStream()
        {
            _csvFileStream.Seek(0, SeekOrigin.Begin);
            StreamReader reader = new StreamReader(_csvFileStream, CsvCurrentEncoding);

            GetDataSetFromCsvFile(reader);
        }


        /// <summary>
        /// Replaces _result with a fresh DataSet holding one table. The first record decides the
        /// column count and is also stored as row 0, so any header text stays in the data.
        /// </summary>
        public void GetDataSetFromCsvFile(StreamReader reader)
        {
            _result = new DataSet();
            DataTable table = new DataTable(_csvTableName);
            CsvParser sheetReader = new CsvParser(reader);

            // In CsvHelper, a null BadDataFound handler makes the parser skip malformed quoting
            // instead of throwing.
            sheetReader.Configuration.BadDataFound = null;
            sheetReader.Configuration.Encoding = CsvCurrentEncoding;
            sheetReader.Configuration.Delimiter = CsvDelimiterRepresentation;
            string[] fields = sheetReader.Read();
            AddValuesToTable(fields, table, true);

            while ((fields = sheetReader.Read()) != null)
            {
                AddValuesToTable(fields, table, false);
            }

            _result.Tables.Add(table);

        }

        /// <summary>
        /// Columns are created only for the first record; later records never widen the table.
        /// </summary>
        private void AddValuesToTable(string[] line, DataTable table, bool isFirstRow)
        {
            if (isFirstRow)
            {
                for (var i = 0; i < line.Length; i++)
                {
                    table.Columns.Add();
                }
            }

            AddRowToTable(table, line);
        }

        /// <summary>
        /// Fields past the table's width are dropped, and missing fields stay DBNull. For example,
        /// with 3 columns the record a,b,c,d,e keeps a,b,c.
        /// </summary>
        private static void AddRowToTable(DataTable table, string[] values)
        {
            DataRow dr = table.NewRow();
            for (var i = 0; i < values.Length; i++)
            {
                if (i < table.Columns.Count)
                {
                    dr[i] = values[i];
                }
            }

            table.Rows.Add(dr);
        }

        /// <summary>
        /// ExcelDataReader detects the workbook format from the stream, and AsDataSet gives one
        /// table per sheet with the sheet's first row as row 0. The finally block disposes the
        /// stream whether or not reading succeeds.
        /// </summary>
        public void GetDataSetFromExcelFile(Stream stream)
        {
            try
            {
                using (var reader = ExcelReaderFactory.CreateReader(stream))
                {
                    _result = reader.AsDataSet();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                stream.Dispose();
            }

        }

        /// <summary>
        /// For CSV data, both sheet indexes are overwritten with _sheetIndexForCsv, whose default
        /// of 0 selects the only table. Rows are built before unmapped ids are removed, and the
        /// outline state is reset only after the import finishes.
        /// </summary>
        public void ImportFromExcel(MPPFile mFile)
        {
            if (Model.ImportTasks)
            {
                if (IsCsvFile)
                {
                    Model.IndexOfSheetForTasks = _sheetIndexForCsv;
                }
                
                AddRowsToModel(Model.IndexOfSheetForTasks, Model.TaskTable);
                
                RemoveUnmappedHeaderColumns(Model.TaskTable.Header);
                
            }

            if (Model.ImportResources)
            {
                if (IsCsvFile)
                {
                    Model.IndexOfSheetForResources = _sheetIndexForCsv;
                }

                AddRowsToModel(Model.IndexOfSheetForResources, Model.ResourceTable);
                RemoveUnmappedHeaderColumns(Model.ResourceTable.Header);
            }

            
            ImportFromExcelCsvProcess.Import(Model, mFile);
            VelvarioOutlineLevel.Reset();
            
        }

        /// <summary>
        /// Keeps every id except -1 and -2, in their original order, and replaces the header's list
        /// with the result.
        /// </summary>
        private void RemoveUnmappedHeaderColumns(Header importHeader)
        {
            List<int> mappedFieldTypes = new List<int>();
            foreach (int fieldType in importHeader.FieldTypes)
            {
                if (fieldType != -2 && fieldType != -1) mappedFieldTypes.Add(fieldType);
            }
            importHeader.FieldTypes = mappedFieldTypes;
        }

        /// <summary>
        /// Returns the first data row: row 1 when a header row is expected and the sheet has more
        /// than one row, otherwise row 0. Cells whose header id is -2 are skipped, so the header
        /// list must be at least as long as the row.
        /// </summary>
        public List<string> GetFirstRowFromSheet(string sheetName, Table table)
        {

            List<string> resultList = new List<string>();
            if (_result.Tables[sheetName].Rows.Count != 0)
            {
                int numberOfFirstRow = 0;
                if (Model.HasHeaderRow && (_result.Tables[sheetName].Rows.Count != 1))
                {
                    numberOfFirstRow = 1;
                }
                // The row count above is checked under the given name, while the row itself is
                // read from Table1 for CSV data.
                if (IsCsvFile)
                {
                    sheetName = _csvTableName;
                }
                DataRow row = _result.Tables[sheetName].Rows[numberOfFirstRow];
                for (var i = 0; i < row.ItemArray.Length; i++)
                {
                    if (table.Header.FieldTypes[i] != -2)
                    {
                        resultList.Add(row.ItemArray[i].ToString());
                    }
                }
            }
            return resultList;
        }

        /// <summary>
        /// Returns the smaller of the cell's integer value and the current minimum; a cell that is
        /// not an integer leaves the minimum unchanged. For example, cell "0" with a minimum of
        /// int.MaxValue gives 0.
        /// </summary>
        private static int GetMinimumOutlineValue(Cell cell, int minOutlineValue)
        {
            int outlineLevelValue = 0;
            if (int.TryParse(cell.Value.ToString(), out outlineLevelValue))
            {
                minOutlineValue = outlineLevelValue < minOutlineValue ? 
                    outlineLevelValue : 
                    minOutlineValue;
            }
            return minOutlineValue;
        }


        public List<string> GetSheetNames()
        {
            
            List<string> sheetNames = new List<string>();
            foreach (DataTable sheet in _result.Tables)
            {
                sheetNames.Add(sheet.TableName);
            }
            return sheetNames;
        }

        /// <summary>
        /// With a header row, returns the texts of row 0; without one, returns column numbers. For
        /// example, three columns give "1", "2", "3".
        /// </summary>
        public List<string> GetHeaderColumnNames(int sheetIndex)
        {
            List<string> headerColumnNames = new List<string>();
            if (_result.Tables[sheetIndex].Rows.Count != 0)
            {
                DataRow headerRow = _result.Tables[sheetIndex].Rows[0];
                if (Model.HasHeaderRow)
                {
                    headerColumnNames.AddRange(headerRow.ItemArray.Select(value => value.ToString()));
                }
                else
                {
                    for (int i = 1; i <= headerRow.ItemArray.Length; i++)
                    {
                        headerColumnNames.Add(i.ToString());
                    }
                }

            }
            return headerColumnNames;
        }

        /// <summary>
        /// Returns one id per header name, in the same order. A name with no match, or one whose id
        /// an earlier column already took, gets -1, so the first column wins. For example, "Name",
        /// "Task Name", "Foo", where both names map to 14, gives 14, -1, -1.
        /// </summary>
        public List<int> GetMappedColumnIds(List<string> headerColumnNames, 
            Dictionary<int,  List<string>> allowedColumnsIdAndNames)
        {
            List<int> mappedIds = new List<int>();
            foreach (string headerColumnName in headerColumnNames)
            {
                var id = GetIdByColumnName(allowedColumnsIdAndNames, headerColumnName);
                if (id != null)
                {
                    if (mappedIds.Contains(id.Value))
                    {
                        mappedIds.Add(-1);
                    }
                    else
                    {
                        mappedIds.Add(id.Value);
                    }
                    
                }
                else
                {
                    mappedIds.Add(-1);
                }
            }

            return mappedIds;
        }

        /// <summary>
        /// Matching ignores case through ToLower and trims the header text but not the allowed
        /// names. It returns the first matching key in dictionary order, or null when nothing
        /// matches.
        /// </summary>
        public int? GetIdByColumnName(Dictionary<int, List<string>> allowedColumnsIdAndNames, string headerColumnName)
        {
            foreach (KeyValuePair<int, List<string>> idNamePair in allowedColumnsIdAndNames)
            {
                var columnNamesList = idNamePair.Value.ConvertAll(x => x.ToLower());
                if (columnNamesList.Contains(headerColumnName.Trim().ToLower()))
                {
                    return idNamePair.Key;
                }
            }

            return null;
        }

    }

}
