/*
 * Reads an Excel workbook or a CSV file into a DataSet, matches its columns to project field ids,
 * and writes the mapped rows as new tasks and resources into an MPPFile. The constructor parses
 * the source; GetSheetNames, GetHeaderColumnNames and GetMappedColumnIds give the caller what it
 * needs to set the Model's header field types, and ImportFromExcel then copies rows into the
 * Model's tables before ImportFromExcelCsvProcess.Import applies them. Outline levels come from an
 * outline level column, from per-sheet levels held in the static VelvarioOutlineLevel, or from
 * leading spaces in the Name cell. Task fields are written in the order of TaskColumnsAllowed,
 * predecessors in a last pass, and the schedule is then recalculated.
 */
using ExcelDataReader;
using ValdeTra.Mpp;
using ValdeTra.src.schedule;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace VelvaRa
{
    public class ImportFromExcelCsv
    {
        /// <summary>
        /// Marker values in a header's FieldTypes: NotImportedColumn (-2) and UnmappedColumn (-1).
        /// Neither produces a cell, and both are stripped from FieldTypes before the import runs.
        /// </summary>
        private const int NotImportedColumn = -2;
        private const int UnmappedColumn = -1;
        /// <summary>
        /// Field ids also used by ImportFromExcelCsvProcess; the Name field is where leading spaces
        /// may encode an outline level.
        /// </summary>
        private const int NameField = 14;
        private const int OutlineLevelField = 85;

        /// <summary>
        /// Kept copy of a CSV stream, so data given to the stream constructor can be parsed again
        /// with another delimiter or encoding; it is not set for Excel input or by the path
        /// constructor.
        /// </summary>
        private Stream _csvFileStream;
        private string _fileName;
        /// <summary>
        /// Parsed content, one DataTable per Excel sheet or a single table for a CSV; every query
        /// method below reads it.
        /// </summary>
        private DataSet _result;
        private bool _openFromCloud;

        /// <summary>
        /// CSV records go into one table with this name, so a CSV always has exactly one sheet, at
        /// index 0.
        /// </summary>
        private string _csvTableName = "Table1";
        private int _sheetIndexForCsv = 0;

        public ImportModel Model { get; set; } = new ImportModel();
        /// <summary>
        /// Both defaults are used by the constructor's first parse, since initializers run before
        /// the constructor body; set them and call GetDataSetFromCsvFile or GetDataSetFromCsvStream
        /// to parse again.
        /// </summary>
        public string CsvDelimiterRepresentation { get; set; } = CsvDelimiter.Comma.InternalRepresentation;
        public System.Text.Encoding CsvCurrentEncoding { get; set; } = CsvEncoding.WindowsAnsi.Encoding;
        public bool IsCsvFile { get; }
        public bool OpenFromCloud
        {
            get { return _openFromCloud; }

        }
        /// <summary>
        /// The choice rests on the .csv extension, ignoring case; any other file is read as a
        /// workbook. FileShare.ReadWrite lets the file be read while another process has it open
        /// for writing.
        /// </summary>
        public ImportFromExcelCsv(string fileName)
        {
            _fileName = fileName;
            IsCsvFile = _fileName.EndsWith(".csv", StringComparison.OrdinalIgnoreCase);
            if (!IsCsvFile)
            {
                var fileStream = File.Open(_fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                GetDataSetFromExcelFile(fileStream);
            }
            else
            {
                GetDataSetFromCsvFile();
            }
        }

        /// <summary>
        /// The source stream must be seekable, because its Position is reset to 0; its bytes are
        /// copied, so it can be closed after construction.
        /// </summary>
        public ImportFromExcelCsv(Stream fileStream, string fileName, bool openFromCloud = false)
        {
            _fileName = fileName;
            IsCsvFile = _fileName.EndsWith(".csv", StringComparison.OrdinalIgnoreCase);
            _openFromCloud = openFromCloud;

            if (!IsCsvFile)
            {
                // GetDataSetFromExcelFile disposes the stream it is given, so this copy is
                // disposed there as well as by the using block.
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    fileStream.Position = 0;
                    fileStream.CopyTo(memoryStream);
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    GetDataSetFromExcelFile(memoryStream);
                }
            }
            else
            {
                // Held in a field and not disposed, so GetDataSetFromCsvStream can rewind and read
                // it again.
                _csvFileStream = new MemoryStream();
                fileStream.Position = 0;
                fileStream.CopyTo(_csvFileStream);
                GetDataSetFromCsvStream();
            }
        }

        public void GetDataSetFromCsvFile()
        {
            // By the time the reader is disposed, the whole file has been parsed into the DataSet.
            var reader = new StreamReader(_fileName, CsvCurrentEncoding);
            GetDataSetFromCsvFile(reader);
            reader.Dispose();
        }

        public void GetDataSetFromCsvStream()
        {
            // Rewinds first, since an earlier parse leaves the copy positioned at its end.
            _csvFileStream.Seek(0, SeekOrigin.Begin);
            var reader = new StreamReader(_csvFileStream, CsvCurrentEncoding);
            GetDataSetFromCsvFile(reader);
        }

        /// <summary>
        /// Builds a fresh DataSet with one table on each call, replacing any earlier result. The
        /// first record fixes the column count: with 3 fields in the first record, a later record
        /// of 5 keeps only its first 3 values, and a record of 2 leaves the third cell DBNull.
        /// Empty input yields a table with no columns or rows.
        /// </summary>
        public void GetDataSetFromCsvFile(StreamReader reader)
        {
            _result = new DataSet();
            var table = new DataTable(_csvTableName);

            var csvReader = new CsvHelper.CsvParser(reader);
            // With a null BadDataFound handler CsvHelper does not raise on malformed fields such
            // as stray quotes, so the parse continues.
            csvReader.Configuration.BadDataFound = null;
            csvReader.Configuration.Encoding = CsvCurrentEncoding;
            csvReader.Configuration.Delimiter = CsvDelimiterRepresentation;
            // Read returns null once the input is exhausted.
            var values = csvReader.Read();
            if (values != null)
                AddValuesToTable(values, table, isFirstRow: true);
            while ((values = csvReader.Read()) != null)
            {
                AddValuesToTable(values, table, isFirstRow: false);
            }
            _result.Tables.Add(table);
        }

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

        private static void AddRowToTable(DataTable table, string[] values)
        {
            var row = table.NewRow();
            for (var i = 0; i < values.Length; i++)
            {
                if (i < table.Columns.Count)
                    row[i] = values[i];
            }
            table.Rows.Add(row);
        }

        /// <summary>
        /// AsDataSet turns every sheet into a DataTable named after the sheet, without treating any
        /// row as a header, so a header row stays at row 0. The stream is disposed whether or not
        /// reading succeeds.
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
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                stream.Dispose();
            }
        }

        /// <summary>
        /// AddRowsToModel must run before RemoveUnmappedHeaderColumns, because it indexes
        /// FieldTypes by source column, markers included. Removing the markers afterwards lines
        /// each remaining FieldTypes entry up with the cell at the same position in every row,
        /// which the import relies on.
        /// </summary>
        public void ImportFromExcel(ValdeTra.Mpp.MPPFile mFile)
        {
            if (Model.ImportTasks)
            {
                // A CSV has only one table, so the sheet index is forced to 0 whatever the Model
                // holds.
                if (IsCsvFile)
                    Model.IndexOfSheetForTasks = _sheetIndexForCsv;

                AddRowsToModel(Model.IndexOfSheetForTasks, Model.TaskTable);
                RemoveUnmappedHeaderColumns(Model.TaskTable.Header);
            }

            if (Model.ImportResources)
            {
                if (IsCsvFile)
                    Model.IndexOfSheetForResources = _sheetIndexForCsv;

                AddRowsToModel(Model.IndexOfSheetForResources, Model.ResourceTable);
                RemoveUnmappedHeaderColumns(Model.ResourceTable.Header);
            }
            ImportFromExcelCsvProcess.Import(Model, mFile);
            // Clears the static outline state so a later import does not reuse this import's
            // per-sheet levels.
            VelvarioOutlineLevel.Reset();
        }

        /// <summary>
        /// Example: FieldTypes [14, -1, 35, -2] becomes [14, 35]. The list is replaced, not edited
        /// in place.
        /// </summary>
        private void RemoveUnmappedHeaderColumns(Header importHeader)
        {
            List<int> mappedColumns = new List<int>();
            foreach (var columnId in importHeader.FieldTypes)
            {
                if (columnId != NotImportedColumn && columnId != UnmappedColumn)
                    mappedColumns.Add(columnId);
            }
            importHeader.FieldTypes = mappedColumns;
        }

        /// <summary>
        /// Returns sample values from the second row when there is a header row and at least two
        /// rows, otherwise from the first. FieldTypes is indexed by source column, so it needs an
        /// entry for every column and must still hold its markers. Only NotImportedColumn is
        /// skipped, so unmapped columns still contribute values.
        /// </summary>
        public List<string> GetFirstRowFromSheet(string sheetName, Table table)
        {
            List<string> values = new List<string>();
            if (_result.Tables[sheetName].Rows.Count != 0)
            {
                var rowIndexWhereLookForValues = 0;
                if (Model.HasHeaderRow && _result.Tables[sheetName].Rows.Count != 1)
                    rowIndexWhereLookForValues = 1;

                // For a CSV the given sheet name is replaced by the single table's name before the
                // row is read.
                if (IsCsvFile)
                    sheetName = _csvTableName;

                var row = _result.Tables[sheetName].Rows[rowIndexWhereLookForValues];
                for (var i = 0; i < row.ItemArray.Length; i++)
                {
                    if (table.Header.FieldTypes[i] != NotImportedColumn)
                    {
                        values.Add(row.ItemArray[i].ToString());
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// Copies one sheet into importTable, one Row per data row, holding cells only for mapped
        /// columns and in column order. An out-of-range sheetIndex adds nothing. The outline level
        /// is resolved in one of three ways: an existing outline level column is kept and its
        /// smallest numeric value tracked; otherwise, if VelvarioOutlineLevel marks this sheet as
        /// used, its recorded level is appended to each row; otherwise a level is derived from
        /// leading whitespace in the Name cell.
        /// </summary>
        private void AddRowsToModel(int sheetIndex, Table importTable)
        {
            int rowIndexWhereLookForValues = 0;
            if (Model.HasHeaderRow)
                rowIndexWhereLookForValues = 1;
            if (sheetIndex >= _result.Tables.Count)
                return;

            var currentTable = _result.Tables[sheetIndex];

            var isOutlineLevelUsed = false; //if Outline Level field is used to create levels

            var isOutlineColumn = importTable.Header.FieldTypes.Contains(OutlineLevelField); //if Outline Level column exist

            Dictionary<Row, int> outlineLevelPerRowFromName = new Dictionary<Row, int>();

            int spacesForOutlineLevel = 3;
            // Recorded levels are ignored when the sheet has an outline level column of its own.
            if (VelvarioOutlineLevel.IsUsed)
                isOutlineLevelUsed = VelvarioOutlineLevel.IsUsedBySheet[sheetIndex] && !isOutlineColumn;

            // Remains int.MaxValue when no numeric outline value is seen.
            var minOutlineValue = int.MaxValue;
            for (var rowIndex = rowIndexWhereLookForValues; rowIndex < currentTable.Rows.Count; rowIndex++)
            {
                var row = new Row();
                // FieldTypes is indexed by source column here, so it must have at least one entry
                // per column of the sheet.
                for (var cellIdx = 0; cellIdx < currentTable.Rows[rowIndex].ItemArray.Length; cellIdx++)
                {
                    if (importTable.Header.FieldTypes[cellIdx] != NotImportedColumn && importTable.Header.FieldTypes[cellIdx] != UnmappedColumn)
                    {
                        var cell = new Cell(currentTable.Rows[rowIndex].ItemArray[cellIdx]);
                        row.AddCell(cell);

                        if (importTable.Header.FieldTypes[cellIdx] == OutlineLevelField)
                        {
                            minOutlineValue = GetMinimumOutlineValue(cell, minOutlineValue);
                        }
                        if (importTable.Header.FieldTypes[cellIdx] == NameField)
                        {
                            var outlineLevel = 0;
                            // Leading whitespace is counted in steps of three: 0 characters give
                            // level 1, 3 give 2, 6 give 3, while 4 is not a multiple of three and
                            // leaves 0. With an outline column or recorded levels present, every
                            // Name row gets 0.
                            if (!isOutlineColumn && !isOutlineLevelUsed)
                            {
                                if (cell.Value is string cellValue && cellValue != null)
                                {
                                    var spacesCount = cellValue.TakeWhile(Char.IsWhiteSpace).Count();
                                    if (spacesCount % spacesForOutlineLevel == 0)
                                        outlineLevel = spacesCount / spacesForOutlineLevel + 1;
                                }
                            }
                            // Levels are collected for the whole sheet and applied after the loop
                            // only if the sheet as a whole qualifies.
                            outlineLevelPerRowFromName.Add(row, outlineLevel);
                        }
                    }
                }
                if (isOutlineLevelUsed)
                {
                    // The recorded list is indexed by DataTable row, so with a header row its
                    // entry 0 is never read here; it needs an entry for every row that is read.
                    var outlineLevelCell = new Cell(VelvarioOutlineLevel.OutlineLevels[sheetIndex][rowIndex]);
                    row.AddCell(outlineLevelCell);
                }

                importTable.Rows.Add(row);
            }
            // Derived levels apply only when every Name row got at least level 1 and some row is
            // indented: levels 1, 2, 1 qualify, while all 1s, or any 0 from a bad indent, an
            // outline column or recorded levels, do not. When they apply, a level cell is appended
            // to each row, OutlineLevelField is appended to FieldTypes so it still lines up once
            // the markers are removed, and the indentation is trimmed from the Name.
            if (outlineLevelPerRowFromName.Values.Count > 0 && outlineLevelPerRowFromName.Values.Min() > 0 && outlineLevelPerRowFromName.Values.Max() > 1)
            {
                // Cells hold only mapped columns and -1/-2 are still in FieldTypes, so the Name
                // cell's position counts only the mapped columns before it.
                var nameColumnIndex = importTable.Header.FieldTypes.Where(f => f != NotImportedColumn && f != UnmappedColumn).ToList().IndexOf(NameField);
                importTable.Header.FieldTypes.Add(OutlineLevelField);
                // Derived levels start at 1, so this minimum is at least 1 and the values are not
                // shifted later.
                minOutlineValue = outlineLevelPerRowFromName.Values.Min();
                foreach (var rowOutlineLevel in outlineLevelPerRowFromName)
                {
                    rowOutlineLevel.Key.Cells.Add(new Cell(rowOutlineLevel.Value));
                    var cell = rowOutlineLevel.Key.Cells[nameColumnIndex];
                    if (cell.Value is string)
                        cell.Value = ((string)cell.Value).TrimStart();
                }
            }
            // A minimum of 0 makes GetCorectValueForField add 1 to every outline value, so a sheet
            // using 0, 1, 2 imports as 1, 2, 3.
            importTable.MinimumOutlineValue = minOutlineValue;
            // This and the derived branch never both run, because recorded levels force every
            // derived level to 0.
            if (isOutlineLevelUsed) importTable.Header.FieldTypes.Add(OutlineLevelField);
        }

        /// <summary>
        /// Example: a cell holding 3 with a running minimum of 5 returns 3; text that is not an
        /// integer returns the minimum unchanged.
        /// </summary>
        private static int GetMinimumOutlineValue(Cell cell, int minOutlineValue)
        {
            var newOutlineValue = 0;
            var isNumber = int.TryParse(cell.Value.ToString(), out newOutlineValue);
            if (isNumber)
                minOutlineValue = newOutlineValue < minOutlineValue ? newOutlineValue : minOutlineValue;
            return minOutlineValue;
        }

        public List<string> GetSheetNames()
        {
            List<string> names = new List<string>();
            foreach (DataTable table in _result.Tables)
            {
                names.Add(table.TableName);
            }
            return names;
        }

        /// <summary>
        /// Without a header row the names are column positions counted from 1: three columns give
        /// "1", "2", "3". An empty sheet gives an empty list.
        /// </summary>
        public List<string> GetHeaderColumnNames(int sheetIndex)
        {
            List<string> names = new List<string>();
            if (_result.Tables[sheetIndex].Rows.Count != 0)
            {
                var firstRow = _result.Tables[sheetIndex].Rows[0];
                if (Model.HasHeaderRow)
                {
                    names.AddRange(firstRow.ItemArray.Select(value => value.ToString()));
                }
                else
                {
                    for (var idx = 1; idx <= firstRow.ItemArray.Length; idx++)
                    {
                        names.Add(idx.ToString());
                    }
                }
            }
            return names;
        }

        /// <summary>
        /// Produces one id per header name, in order, so the result can serve as FieldTypes. A name
        /// with no match, or whose field an earlier column already took, gets UnmappedColumn: for
        /// headers "Name", "Task Name", "Other", where the first two match the same id, the result
        /// is [that id, -1, -1].
        /// </summary>
        public List<int> GetMappedColumnIds(List<string> headerColumnNames, Dictionary<int, List<string>> allowedColumnsIdAndNames)
        {
            var mappedColumnIds = new List<int>();
            foreach (var headerColumn in headerColumnNames)
            {
                var newColumnId = GetIdByColumnName(allowedColumnsIdAndNames, headerColumn);
                if (newColumnId != null)
                {
                    if (mappedColumnIds.Contains(newColumnId.Value))
                        mappedColumnIds.Add(UnmappedColumn);
                    else mappedColumnIds.Add(newColumnId.Value);
                    continue;
                }
                mappedColumnIds.Add(UnmappedColumn);
            }
            return mappedColumnIds;
        }

        /// <summary>
        /// Search Column Id by column name
        /// </summary>
        /// <param name="allowedColumnsIdAndNames">Dictionary<int, List<string>> where int is Column ID and List contains possible column names</param>
        /// <param name="headerColumnName">Header column name for whitch we search Column ID</param>
        /// <returns>Id of column or null</returns>
        public int? GetIdByColumnName(Dictionary<int, List<string>> allowedColumnsIdAndNames, string headerColumnName)
        {
            // Comparison ignores case on both sides but trims only the header name; the first
            // dictionary entry whose list contains it wins.
            foreach (KeyValuePair<int, List<string>> columnsIdAndNames in allowedColumnsIdAndNames)
            {
                var namesLowerCase = columnsIdAndNames.Value.ConvertAll(x => x.ToLower());
                if (namesLowerCase.Contains(headerColumnName.Trim().ToLower()))
                {
                    return columnsIdAndNames.Key;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Writes a filled ImportModel into an MPPFile and supplies the names that each allowed field's
    /// column can be matched by.
    /// </summary>
    public static class ImportFromExcelCsvProcess
    {
        private const int NameField = 14;
        private const int ResourcesField = 49;
        private const int PercentCompleteField = 32;
        private const int StartDateField = 35;
        private const int FinishDateField = 36;
        private const int PredecessorsField = 47;
        private const int OutlineLevelField = 85;
        private const int MaxUnitsField = 4;

        /// <summary>
        /// Allowed task field ids. The order matters: ColumnsComparer sorts each task's fields by
        /// their position here, and fields are written to every task in that order.
        /// </summary>
        public static List<int> TaskColumnsAllowed = new List<int>
        {
            1279,
            1280,
            14,
            29,
            47,
            48,
            35,
            36,
            49,
            0,
            5,
            32,
            85,
            16,
            94,
            217,
            8,
            43,
            44,
            27,
            6,
            1,
            23,
            51,
            54,
            57,
            60,
            63,
            66,
            67,
            68,
            69,
            70,
            317,
            318,
            319,
            320,
            321,
            322,
            323,
            324,
            325,
            326,
            327,
            328,
            329,
            330,
            331,
            332,
            333,
            334,
            335,
            336,
            103,
            104,
            105,
            275,
            276,
            277,
            278,
            279,
            280,
            281,
            52,
            55,
            58,
            61,
            64,
            282,
            284,
            286,
            288,
            290,
            53,
            56,
            59,
            62,
            65,
            283,
            285,
            287,
            289,
            291,
            87,
            88,
            89,
            90,
            91,
            302,
            303,
            304,
            305,
            306,
            307,
            308,
            309,
            310,
            311,
            312,
            313,
            314,
            315,
            316,
            265,
            266,
            267,
            268,
            269,
            270,
            271,
            272,
            273,
            274,
            106,
            107,
            108,
            258,
            259,
            260,
            261,
            262,
            263,
            264,
            92,
            24,
            128
        };
        /// <summary>
        /// Allowed resource field ids; this list only filters which columns can be matched, because
        /// resource fields are written in header order.
        /// </summary>
        public static List<int> ResourceColumnsAllowed = new List<int>
        {
            1,
            300,
            6,
            18,
            4,
            2,
            299,
            3,
            28,
            8,
            9,
            30,
            31,
            32,
            97,
            98,
            99,
            100,
            101,
            225,
            226,
            227,
            228,
            229,
            230,
            231,
            232,
            233,
            234,
            235,
            236,
            237,
            238,
            239,
            240,
            241,
            242,
            243,
            244,
            117,
            118,
            119,
            183,
            184,
            185,
            186,
            187,
            188,
            189,
            102,
            103,
            104,
            105,
            106,
            220,
            221,
            222,
            223,
            224,
            107,
            108,
            109,
            110,
            111,
            190,
            191,
            192,
            193,
            194,
            112,
            113,
            114,
            115,
            116,
            205,
            206,
            207,
            208,
            209,
            210,
            211,
            212,
            213,
            214,
            215,
            216,
            217,
            218,
            219,
            173,
            174,
            175,
            176,
            177,
            178,
            179,
            180,
            181,
            182,
            123,
            124,
            125,
            166,
            167,
            168,
            169,
            170,
            171,
            172,
            0,
            35
        };

        /// <summary>
        /// Maps each allowed task column of the file to the names a header may use: its title, any
        /// aliases, and an underscore form. Columns not in TaskColumnsAllowed are left out.
        /// </summary>
        public static Dictionary<int, List<string>> GetAllowedTaskColumnsIdAndNames(ValdeTra.Mpp.MPPFile file)
        {
            var allowedColumnsIdAndNames = new Dictionary<int, List<string>>();
            foreach (var column in file.ColumnsTask)
            {
                if (TaskColumnsAllowed.Contains(column.Key))
                {
                    var columnNames = new List<string>();
                    columnNames.Add(column.Value.Name); // add column name from column title
                    AddAditionalTaskColumnNames(column.Key, columnNames, file, column.Value.Name);// add column aliases
                    allowedColumnsIdAndNames.Add(column.Key, columnNames);
                }
            }
            return allowedColumnsIdAndNames;
        }

        /// <summary>
        /// The Name field also matches its localized title from the language dictionary; a few
        /// other fields get fixed English aliases.
        /// </summary>
        private static void AddAditionalTaskColumnNames(int columnId, List<string> namesList, MPPFile file, string columnName)
        {
            if (columnId.Equals(NameField))
                namesList.Add(file.Lang.HPVDictionary["kTaskFieldColumn_Name"].ToString());

            if (columnId.Equals(ResourcesField))
                namesList.Add("Assigned to");

            if (columnId.Equals(PercentCompleteField))
                namesList.Add("% Done");

            if (columnId.Equals(StartDateField)) namesList.Add("Start Date");

            if (columnId.Equals(FinishDateField)) namesList.Add("End Date");

            var nameWithUnderscore = GetColumnNameForExcel(columnName);
            if (!nameWithUnderscore.Equals(columnName))
            {
                namesList.Add(nameWithUnderscore);
            }
        }

        /// <summary>
        /// Spaces become underscores and % becomes Percent: "% Done" gives "%_Done" and then
        /// "Percent_Done". A name with neither character comes back unchanged and adds no alias.
        /// </summary>
        public static string GetColumnNameForExcel(string columnNameFromProject)
        {
            var resultColumnName = columnNameFromProject.Replace(" ", "_");
            if (resultColumnName.Contains("%"))
                resultColumnName = resultColumnName.Replace("%", "Percent");
            return resultColumnName;
        }

        public static Dictionary<int, List<string>> GetAllowedResourceColumnsIdAndNames(ValdeTra.Mpp.MPPFile file)
        {
            var allowedColumnsIdAndNames = new Dictionary<int, List<string>>();
            foreach (var column in file.ColumnsResource)
            {
                if (ResourceColumnsAllowed.Contains(column.Key))
                {
                    var columnNames = new List<string>();
                    columnNames.Add(column.Value.Name); // add column name from column title
                    AddAditionalResourceColumnNames(column.Key, columnNames, file, column.Value.Name);// add column aliases
                    allowedColumnsIdAndNames.Add(column.Key, columnNames);
                }
            }
            return allowedColumnsIdAndNames;
        }

        /// <summary>
        /// Adds localized titles from the language dictionary for field ids 18, 1, 4 and 6, then
        /// the underscore form.
        /// </summary>
        private static void AddAditionalResourceColumnNames(int columnId, List<string> namesList, MPPFile file, string columnName)
        {
            if (columnId.Equals(18))
                namesList.Add(file.Lang.HPVDictionary["kResourceFieldColumn_CostUse"].ToString());

            if (columnId.Equals(1))
                namesList.Add(file.Lang.HPVDictionary["kResourceFieldColumn_ResourceName"].ToString());

            if (columnId.Equals(4))
                namesList.Add(file.Lang.HPVDictionary["kResourceFieldColumn_MaxUnits"].ToString());

            if (columnId.Equals(6))
                namesList.Add(file.Lang.HPVDictionary["kResourceFieldColumn_StdRate"].ToString());

            var nameWithUnderscore = GetColumnNameForExcel(columnName);
            if (!nameWithUnderscore.Equals(columnName))
            {
                namesList.Add(nameWithUnderscore);
            }
        }

        #region SORTING

        /// <summary>
        /// Writes each field's task column title to debug output; Debug.WriteLine runs only in
        /// builds with DEBUG defined.
        /// </summary>
        private static void DumpColumnName(List<int> columns, MPPFile file)
        {
            foreach (var column in columns)
            {
                System.Diagnostics.Debug.WriteLine(file.Column_Titles.TASK_COLUMNS[column]);
            }
        }

        /// <summary>
        /// Returns header positions ordered by each field's place in TaskColumnsAllowed. Example:
        /// fields [36, 14, 85] sit at 7, 2 and 12 in that list, giving positions [1, 0, 2].
        /// SortedDictionary.Add throws on a repeated field, so each field may appear only once;
        /// GetMappedColumnIds turns repeats into UnmappedColumn, and those are removed before this
        /// runs.
        /// </summary>
        private static List<int> SortTaskTableColumns(Header taskHeader)
        {
            var sortedColumnsWithIndex = new SortedDictionary<int, int>(new ColumnsComparer());
            for (var i = 0; i < taskHeader.FieldTypes.Count; i++)
            {
                sortedColumnsWithIndex.Add(taskHeader[i], i);
            }
            return sortedColumnsWithIndex.Select(columnWithIndex => columnWithIndex.Value).ToList();
        }

        #endregion SORTING

        private static int NumberOfHiddenTasks(ViewData viewData)
        {
            return viewData.AllTasks.Cast<Task>().Count(task => task.IsHidden);
        }

        /// <summary>
        /// Adds one task per row in three passes over the same index range: insert all tasks, set
        /// every field except predecessors, then set predecessors, so links are written only after
        /// every new task has its other fields and outline level. Cells are looked up by header
        /// position, so the header must already be free of -1 and -2. Afterwards the project start
        /// is set and the schedule recalculated.
        /// </summary>
        private static void ImportTasks(Table taskTable, ViewData viewData)
        {
            var hiddenTasksInProject = NumberOfHiddenTasks(viewData);
            DumpColumnName(taskTable.Header.FieldTypes, viewData.mFile);
            var sortedColumns = SortTaskTableColumns(taskTable.Header);
            // Built only to be written to debug output.
            var sortedColumnsDebug = new List<int>();
            for (var i = 0; i < taskTable.Header.FieldTypes.Count; i++)
            {
                sortedColumnsDebug.Add(taskTable.Header.FieldTypes[sortedColumns[i]]);
            }
            DumpColumnName(sortedColumnsDebug, viewData.mFile);

            // Hidden tasks are counted in AllTasks, but an insert at the count of visible tasks
            // adds each new task after all of them, so the first new task sits at Count.
            var currentTaskIdx = viewData.AllTasks.Count;

            foreach (var row in taskTable.Rows)
            {
                // Each insert goes at the end of the visible tasks: with 10 tasks, 2 of them
                // hidden, the first insert goes at 8 and the next at 9.
                var newTask = (viewData.InsertTask(viewData.AllTasks.Count - hiddenTasksInProject));
            }
            var firstIdx = currentTaskIdx;

            foreach (var row in taskTable.Rows)
            {
                var newTask = (Task)viewData.AllTasks[currentTaskIdx];
                currentTaskIdx++;
                for(var cellIdx = 0; cellIdx < taskTable.Header.FieldTypes.Count; cellIdx++)
                {
                    var sortedCellIndex = sortedColumns[cellIdx];
                    var taskField = taskTable.Header[sortedCellIndex];
                    if (taskField == PredecessorsField){}
                    else
                    {
                        object newValue = GetCorectValueForField(taskField, row[sortedCellIndex].Value, taskTable);
                        // Read again for each cell, because an earlier field in the sorted order
                        // may have changed the task mode.
                        var isAutoScheduled = newTask.TaskMode.TaskMode == MPPTaskModeEnum.AUTO_SCHEDULED;
                        if (taskField == OutlineLevelField)
                        {
                            int newOutlineLevel;
                            if (int.TryParse(newValue.ToString(), out newOutlineLevel))
                            {
                                // Moves one level at a time, setting each step: from 1 to 3 it
                                // sets 2 and then 3, and from 3 to 1 it sets 2 and then 1.
                                if (newOutlineLevel != newTask.OutlineLevel)
                                {   
                                    var sign = newOutlineLevel < newTask.OutlineLevel ? -1 : 1;
                                    for (var outlineLevel = newTask.OutlineLevel; outlineLevel != newOutlineLevel; outlineLevel += sign)
                                        newTask.SetField(OutlineLevelField, (outlineLevel + sign).ToString(), false, false);                                   
                                }
                            }
                        }
                        else
                        {
                            newTask.SetField(taskField, newValue.ToString(), isAutoScheduled, false);
                        }
                    }
                }
            }
            currentTaskIdx = firstIdx;

            foreach (var row in taskTable.Rows)
            {
                var newTask = (Task)viewData.AllTasks[currentTaskIdx];
                currentTaskIdx++;
                // Same traversal as the previous pass, now writing only the predecessor field.
                for (var cellIdx = 0; cellIdx < taskTable.Header.FieldTypes.Count; cellIdx++)
                {
                    var sortedCellIndex = sortedColumns[cellIdx];
                    var taskField = taskTable.Header[sortedCellIndex];
                    if (taskField == PredecessorsField)
                    {
                        object newValue = GetCorectValueForField(taskField, row[sortedCellIndex].Value, taskTable);
                        var isAutoScheduled = newTask.TaskMode.TaskMode == MPPTaskModeEnum.AUTO_SCHEDULED;
                        var valueForField = newValue.ToString();
                        newTask.SetField(PredecessorsField, valueForField, isAutoScheduled, false);
                    }
                }
            }

            if (viewData.mFile.AllTasks.Count > 0)
            {
                // Uses the file's first task, not the first new one; the cast requires its Start
                // to be set.
                viewData.mFile.SetStartDate((DateTime)((Task)viewData.mFile.AllTasks[0]).Start);
            }
            
            ValdeTra.src.schedule.PDM.PDM.CalculateProject(viewData.mFile, false);
        }

        /// <summary>
        /// Adjusts a cell value for its field before it is written as text.
        /// </summary>
        private static object GetCorectValueForField(int columnType, object valueForField, Table table)
        {
            if (columnType == PercentCompleteField)
            {
                // Doubles of 1 or less are read as fractions: 0.5 gives 50 and 1 gives 100, while
                // 50 stays 50.
                if (valueForField is double)
                {
                    double percent = (double)valueForField;
                    if (percent <= 1)
                        valueForField = percent * 100;
                }
            }

            if (columnType == MaxUnitsField)
            {
                if (valueForField is double)
                {
                    var maxUnits = (double)valueForField;
                    // Always scaled: 1.5 gives 150.
                    valueForField = maxUnits * 100;
                }
            }

            if (columnType == OutlineLevelField)
            {
                var newOutlineVale = 0;
                var isNumber = int.TryParse(valueForField.ToString(), out newOutlineVale);
                // Shifts only when the sheet's smallest outline value is 0, so 0-based levels
                // become 1-based.
                if (isNumber && table.MinimumOutlineValue == 0)
                    valueForField = newOutlineVale + 1;
            }

            if (columnType == PredecessorsField)
            {
                if (valueForField is string)
                {
                    string dependencyValueString = (string)valueForField;
                    try
                    {
                        // If the correction throws, the original text is written instead.
                        valueForField = FieldValuesCorrector.GetCorrectPredecessorValue(dependencyValueString);
                    }
                    catch (Exception)
                    {
                        valueForField = dependencyValueString;
                    }
                }
                //Treat large integers as dependency lists
                if (valueForField is double)
                {
                    double d = (double)valueForField;
                    // A number above 1000 in a table of fewer than 1000 rows is split into its
                    // digit groups as a list: with a comma group separator, 12345 formats as
                    // "12,345" and is used as that list. A group with a leading zero, as in 12045
                    // giving "12,045", keeps the number as it was.
                    if (d > 1000 && table.Rows.Count < 1000)
                    {
                        //Convert to comma separated numbers
                        System.String s = System.String.Format("{0:n0}", d);
                        if (Array.TrueForAll(s.Split(",".ToCharArray()), ss => !ss.StartsWith("0")))
                        {
                            valueForField = s;
                        }
                    }
                }
            }
            return valueForField;
        }

        /// <summary>
        /// Called before any task or resource is inserted.
        /// </summary>
        private static void SetProjectSettings(ImportModel importModel, MPPFile mppFile)
        {
            if (importModel.AsNewProject)
                mppFile.DefaultSettings.DefaultTaskMode = MPPTaskModeEnum.MANUALLY_SCHEDULED;

            if (importModel.WeekendsAreWorking)
                SetCalendarSettings(mppFile);
        }

        /// <summary>
        /// Adds a copy of the project calendar and makes it the project calendar, then makes day
        /// types 1 and 7 (Sunday and Saturday) working days with the working hours 8:00-12:00 and
        /// 13:00-17:00.
        /// </summary>
        private static void SetCalendarSettings(MPPFile mppFile)
        {
            var newCalendar = mppFile.AddCopyOfBaseCalendar(mppFile.GetProjectCalendar(), "Standard with weekend working");
            mppFile.ProjectHeader.Calendar = newCalendar.Name;
            mppFile.ActiveViewData.Timescale.Calendar = mppFile.GetProjectCalendar().UniqueID;

            newCalendar.SetWorkingDay(1, true);
            var hours = newCalendar.addCalendarHours(1);
            hours.SetInterval(new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 8, 0, 0), new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 12, 0, 0), IntervalType.WORKING);
            hours.SetInterval(new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 13, 0, 0), new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 17, 0, 0), IntervalType.Interval_2);

            newCalendar.SetWorkingDay(7, true);
            var weekendHours = newCalendar.addCalendarHours(7);
            weekendHours.SetInterval(new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 8, 0, 0), new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 12, 0, 0), IntervalType.WORKING);
            weekendHours.SetInterval(new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 13, 0, 0), new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 17, 0, 0), IntervalType.Interval_2);
        }

        /// <summary>
        /// Appends one resource per row at the end of the resource list and writes its fields in
        /// header order, without sorting; row[cellIdx] matches header position cellIdx because the
        /// markers were removed.
        /// </summary>
        private static void ImportResources(Table resourceTable, ViewData viewData)
        {
            foreach (var row in resourceTable.Rows)
            {
                var newResource = viewData.InsertResource(viewData.AllResources.Count);
                for (var cellIdx = 0; cellIdx < resourceTable.Header.FieldTypes.Count; cellIdx++)
                {
                    var resourceField = resourceTable.Header[cellIdx];
                    object newValue = GetCorectValueForField(resourceField, row[cellIdx].Value, resourceTable);
                    newResource.SetField(resourceField, newValue.ToString());
                }
            }
        }

        /// <summary>
        /// Resources are imported before tasks, each into the first view of the matching screen
        /// type found in the views dictionary, while ImportIsRunning is set on the file.
        /// </summary>
        public static void Import(ImportModel importModel, MPPFile mppFile)
        {
            SetProjectSettings(importModel, mppFile);
            mppFile.ImportIsRunning = true;
            if (importModel.ImportResources)
            {
                ViewData resourceView = null;
                foreach (KeyValuePair<string, ViewData> item in mppFile.Views)
                {
                    if (item.Value.ScreenType == ScreenTypes.RESOURCE)
                    {
                        resourceView = item.Value;
                        break;
                    }
                }
                ImportResources(importModel.ResourceTable, resourceView);
            }
            if (importModel.ImportTasks)
            {
                ViewData ganttView = null;
                foreach (KeyValuePair<string, ViewData> item in mppFile.Views)
                {
                    if (item.Value.ScreenType == ScreenTypes.GANTT)
                    {
                        ganttView = item.Value;
                        break;
                    }
                }
                ImportTasks(importModel.TaskTable, ganttView);
            }
            mppFile.ImportIsRunning = false;
        }
    }

    /// <summary>
    /// Orders field ids by their index in TaskColumnsAllowed; an id missing from the list gets -1
    /// and sorts before every listed id.
    /// </summary>
    public class ColumnsComparer : IComparer<int>
    {
        public int Compare(int x, int y)
        {
            return ImportFromExcelCsvProcess.TaskColumnsAllowed.IndexOf(x) - ImportFromExcelCsvProcess.TaskColumnsAllowed.IndexOf(y);
        }
    }
}
