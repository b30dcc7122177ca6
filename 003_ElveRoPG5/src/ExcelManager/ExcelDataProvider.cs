/*
 * Reads and writes the worksheets of a spreadsheet file through one OLE DB connection, which the
 * constructor opens with properties chosen from the access mode and the header flag. A read lists
 * the sheets from the schema, checks that the named sheet exists, and fills a DataTable from a
 * SELECT. Writing starts with CreateWorkSheet, which records the column count and the header names
 * and creates the table. WriteRow later pads or trims each row to that column count. Provider
 * failures are rethrown as AdoNetProviderException, and Dispose closes and drops the connection.
 */
using System;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Linq;

namespace ElveRo.PG5.ExcelManager
{
    public class ExcelDataProvider : IDisposable
    {
        /// <summary>
        /// {0} takes the file path and {1} takes the extended properties built by
        /// GetPropertyString, which are wrapped in escaped quotes because they contain semicolons.
        /// </summary>
        const string ConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties=\"{1}\"";

        /// <summary>
        /// Each property template has an HDR placeholder that GetPropertyString fills with "yes" or
        /// "no" from _firstRowIsHeader; only the read template adds IMEX=1.
        /// </summary>
        const string WriteXlsProperty = "Excel 8.0;HDR={0}";
        const string WriteXlsxProperty = "Excel 12.0 Xml;HDR={0}";
        const string ReadXlsXlsxProperty = "Excel 12.0;HDR={0};IMEX=1";
        const string DefaultProperty = "Excel 8.0;HDR={0}";

        const string Yes = "yes";
        const string No = "no";

        const string XlsExtension = ".xls";
        const string XlsxExtension = ".xlsx";
        
        const string FilenameInvalid = "Filename is Null or Empty";
        const string WorksheetInvalid = "Name of Worksheet is Null or Empty";
        const string WorksheetNotExists = "Worksheet '{0}' does not exist";
        const string HeaderInvalid = "Header is Null or Empty";
        const string NbColumnsInvalid = "column number smaller than 1";
        const string DataNull = "Data is Null";
        const string RowNull = "Row is Null";
        const string InvalidTableName = "The Worksheet name '{0}' contains invalid characters." +
                                           "\nValid characters are 'A-Z' 'a-z' '0-9' '.' '_' '-'";
        const string InvalidColumnName = "The column name '{0}' contains invalid characters.";
        const string InvalidRange = "The range '{0}:{1}' is not valid";

        /// <summary>
        /// Worksheet names must be one or more letters, digits, '.', '_' or '-', so "Data_2024"
        /// passes and "My Sheet" is rejected.
        /// </summary>
        static readonly Regex RegexTableAndColumnChars = new Regex(@"^[A-Za-z0-9._\-]+$");
        /// <summary>
        /// Cell references may contain only letters and digits, so "B2" passes while "$B$2" is
        /// rejected.
        /// </summary>
        static readonly Regex RegexCellReference = new Regex(@"^[A-Za-z0-9]+$");

        /// <summary>
        /// This stays false until the first WriteRow, which is the only write that tries to
        /// overwrite the placeholder row instead of inserting.
        /// </summary>
        bool _isHeaderOverWritten;
        /// <summary>
        /// This stays 0 until CreateWorkSheet sets it; while it is 0, FitRow leaves rows as they
        /// are.
        /// </summary>
        int _nbColumns;
        List<string> _headers;
        OleDbConnection _connOleDd;
        bool _firstRowIsHeader;
        readonly Access _access;

        public ExcelDataProvider(string filename, Access access)
            : this(filename, access, false)
        {
        }

        public ExcelDataProvider(string filename, Access access, bool firstRowIsHeader)
        {
            if (string.IsNullOrEmpty(filename)) throw new ArgumentException(FilenameInvalid);

            _connOleDd = new OleDbConnection();
            _access = access;
            _firstRowIsHeader = firstRowIsHeader;
            Open(filename);
            _isHeaderOverWritten = false;
        }

        string GetPropertyString()
        {
            // Access values other than the three listed fall back to DefaultProperty.
            switch (_access)
            {
                case Access.ReadXlsXlsx:
                    return string.Format(ReadXlsXlsxProperty, _firstRowIsHeader ? Yes : No);

                case Access.WriteXls:
                    return string.Format(WriteXlsProperty, _firstRowIsHeader ? Yes : No);

                case Access.WriteXlsx:
                    return string.Format(WriteXlsxProperty, _firstRowIsHeader ? Yes : No);

                default:
                    return string.Format(DefaultProperty, _firstRowIsHeader ? Yes : No);
            }
        }

        void Open(string filename)
        {
            // Setting the connection string before the state check means a reopen uses the new
            // file and properties.
            _connOleDd.ConnectionString = string.Format(ConnectionString, filename, GetPropertyString());

            try
            {
                if (_connOleDd.State != ConnectionState.Closed) _connOleDd.Close();
                _connOleDd.Open();
            }
            catch (Exception ex)
            {
                // Provider and connection errors are wrapped, so the constructor surfaces them as
                // AdoNetProviderException.
                throw new AdoNetProviderException(ex.Message, ex);
            }
        }

        public void Close()
        {
            _connOleDd.Close();
        }

        public List<string> ReadWorksheetNames()
        {
            try
            {
                var dt = _connOleDd.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (dt == null) return new List<string>();

                var ret = new List<string>();
                foreach (var row in dt.Rows)
                {
                    // Schema names may come quoted, as in 'My Sheet$', so the quotes are trimmed
                    // first; only names ending in "$" are kept, and the "$" is dropped.
                    var sheetName = ((DataRow)row)["TABLE_NAME"].ToString().Trim(new[] { '\'' });
                    if (sheetName.EndsWith("$")) ret.Add(sheetName.Substring(0, sheetName.Length - 1));
                }
                return ret;
            }
            catch (Exception ex)
            {
                throw new AdoNetProviderException(ex.Message, ex);
            }
        }

        public DataTable ReadRange(string from, string to, string worksheet)
        {
            if (string.IsNullOrEmpty(worksheet)) throw new ArgumentException(WorksheetInvalid);
            // A missing bound on either side falls back to reading the whole sheet.
            if (string.IsNullOrEmpty(from) || string.IsNullOrEmpty(to)) return ReadWorksheet(worksheet);

            worksheet = RemoveEndingDollar(worksheet);
            if (!ReadWorksheetNames().Contains(worksheet)) throw new AdoNetProviderException(string.Format(WorksheetNotExists, worksheet));
            if (!RegexCellReference.IsMatch(from) || !RegexCellReference.IsMatch(to)) throw new AdoNetProviderException(string.Format(InvalidRange, from, to));

            // A sheet "Sheet1" with the range A1 to C10 gives the query "Select * from
            // [Sheet1$A1:C10]".
            var cmd = new OleDbCommand(string.Format("Select * from [{0}${1}:{2}]", RemoveEndingDollar(worksheet), from, to), _connOleDd);
            return ExcuteAdapterCommand(cmd, worksheet);
        }

        public DataTable ReadWorksheet(string worksheet)
        {
            if (string.IsNullOrEmpty(worksheet)) throw new ArgumentException();

            worksheet = RemoveEndingDollar(worksheet);
            if (!ReadWorksheetNames().Contains(worksheet)) throw new AdoNetProviderException(string.Format(WorksheetNotExists, worksheet));

            var cmd = new OleDbCommand(string.Format("Select * from [{0}$]", worksheet), _connOleDd);
            return ExcuteAdapterCommand(cmd, worksheet);
        }

        public void CreateWorkSheet(string worksheet, int nbColums)
        {
            // With nbColums 3, the headers become F1, F2 and F3, and _firstRowIsHeader keeps its
            // constructor value.
            if (string.IsNullOrEmpty(worksheet) || nbColums < 1) throw new ArgumentException(string.Format("{0} or {1}", WorksheetInvalid, NbColumnsInvalid));

            worksheet = RemoveEndingDollar(worksheet);
            if(!RegexTableAndColumnChars.IsMatch(worksheet)) throw new AdoNetProviderException(string.Format(InvalidTableName, worksheet));

            _nbColumns = nbColums;
            _isHeaderOverWritten = false;
            _headers = new List<string>();
            for (var i = 0; i < _nbColumns; i++) _headers.Add(string.Format("F{0}", i + 1));
            CreateTableAndWriteHeaders(worksheet);
        }

        public void CreateWorkSheet(string worksheet, List<string> columnHeaders)
        {
            if (string.IsNullOrEmpty(worksheet) || columnHeaders == null || columnHeaders.Count < 1)
                throw new ArgumentException(string.Format("{0} or {1}", WorksheetInvalid, HeaderInvalid));

            worksheet = RemoveEndingDollar(worksheet);
            if (!RegexTableAndColumnChars.IsMatch(worksheet)) throw new AdoNetProviderException(string.Format(InvalidTableName, worksheet));

            // Named headers force _firstRowIsHeader on, so WriteRow always inserts and never tries
            // to overwrite the first row.
            _firstRowIsHeader = true;
            _nbColumns = columnHeaders.Count;
            // A null header is named after its 1-based position, so ["Name", null] becomes
            // ["Name", "F2"]; this changes the caller's list, which is also kept as _headers.
            if (HasNullEntries(columnHeaders)) ReplaceNullEntries(columnHeaders, "F");
            _headers = columnHeaders;

            CreateTableAndWriteHeaders(worksheet);
        }

        void CreateTableAndWriteHeaders(string worksheet)
        {
            // Headers are wrapped in square brackets, so a "]" inside a header would end the
            // bracketed name early.
            var invalidHeader = _headers.Find(h => h.Contains("]"));
            if (invalidHeader != null) throw new AdoNetProviderException(string.Format(InvalidColumnName, invalidHeader));

            // Headers ["A", "B"] produce "[A] string, [B] string" as the column list of the CREATE
            // TABLE.
            var strHeaders = string.Format("[{0}] string", string.Join("] string, [", _headers));
            ExecuteQuery(new OleDbCommand(string.Format("Create table [{0}] ({1})", RemoveEndingDollar(worksheet), strHeaders), _connOleDd));
        }

        public void WriteData(string worksheet, List<string[]> data)
        {
            if (string.IsNullOrEmpty(worksheet) || data == null) throw new ArgumentException(string.Format("{0} or {1}", WorksheetInvalid, DataNull));
            // An empty list, or an empty first row, writes nothing and raises no error.
            if (data.Count < 1 || data[0].Length < 1) return;

            // Each row array is copied into a new list, so FitRow's padding and trimming never
            // touch the caller's arrays.
            foreach (var row in data) WriteRow(worksheet, new List<string>(row));
        }

        public void WriteRow(string worksheet, List<string> row)
        {
            if (string.IsNullOrEmpty(worksheet) || row == null) throw new ArgumentException(string.Format("{0} or {1}", WorksheetInvalid, RowNull));
            if (row.Count < 1) return;
            if (worksheet.Contains("]")) throw new AdoNetProviderException(string.Format(InvalidTableName, worksheet));

            // FitRow and ReplaceNullEntries change the list passed in: with 3 columns, ["a"]
            // becomes ["a", null, null] and then ["a", "", ""].
            FitRow(row);
            if (HasNullEntries(row)) ReplaceNullEntries(row, string.Empty);

            // The first write to a sheet without a header overwrites the placeholder header row
            // through an UPDATE, or appends when no such row exists; every later write appends
            // through an INSERT.
            var query = !_firstRowIsHeader && !_isHeaderOverWritten ?
                              GetReplacingHeaderQuery(worksheet, row) :
                               GetInsertQuery(worksheet, row);

            // If the UPDATE matches no placeholder row, the row is inserted instead, so the data
            // is still written.
            if (ExecuteQuery(query) < 1) ExecuteQuery(GetInsertQuery(worksheet, row));
            _isHeaderOverWritten = true;
        }

        OleDbCommand GetReplacingHeaderQuery(string worksheet, List<string> row)
        {
            var arrayParamHolder = new string[row.Count];
            // For 2 columns the placeholders are "F1=?" and "F2=?", and the same list serves as
            // both the SET part and the WHERE part.
            for (var i = 0; i < arrayParamHolder.Length; i++) arrayParamHolder[i] = string.Format("F{0}=?", i + 1);
            var paramsHolder = string.Join(", ", arrayParamHolder);
            var cmd = new OleDbCommand(string.Format("Update [{0}] set {1} where {2}", RemoveEndingDollar(worksheet), paramsHolder, string.Join(" and ", arrayParamHolder)), _connOleDd);
            // OLE DB parameters are positional, so the row values must be added first for the SET
            // part, and then the names "F1".."Fn" for the WHERE part. The WHERE part matches the
            // row whose cells still hold their own column names.
            foreach (var str in row) cmd.Parameters.AddWithValue(null, str);
            for (var i = 0; i < arrayParamHolder.Length; i++) cmd.Parameters.AddWithValue(null, string.Format("F{0}", i + 1));

            return cmd;
        }

        OleDbCommand GetInsertQuery(string worksheet, List<string> row)
        {
            // One "?" is written for each value, so three values give "values(?, ?, ?)".
            var emptyValues = Enumerable.Repeat("?", row.Count);
            var cmd = new OleDbCommand(string.Format("Insert into [{0}] values({1})", worksheet, string.Join(", ", emptyValues)), _connOleDd);
            foreach (var str in row) cmd.Parameters.AddWithValue(null, str);

            return cmd;
        }

        void FitRow(List<string> row)
        {
            // A row that already has _nbColumns entries, or any row while _nbColumns is 0, is left
            // unchanged.
            if (row == null || row.Count < 1 || _nbColumns < 1 || row.Count == _nbColumns) return;
            if (row.Count > _nbColumns)
            {
                // Extra trailing values are dropped, so 5 values in a 3-column sheet keep only the
                // first 3.
                row.RemoveRange(_nbColumns, row.Count - _nbColumns);
                return;
            }

            if (row.Count < _nbColumns) row.AddRange(new string[_nbColumns - row.Count]);
        }

        public void Dispose()
        {
            // Clearing the field makes a second Dispose do nothing.
            if (_connOleDd != null)
            {
                _connOleDd.Close();
                _connOleDd.Dispose();
                _connOleDd = null;
            }
        }

        static DataTable ExcuteAdapterCommand(OleDbCommand cmd, string worksheet)
        {
            try
            {
                var adapter = new OleDbDataAdapter { SelectCommand = cmd };
                // The result table is named after the sheet without its trailing "$".
                var dt = new DataTable(RemoveEndingDollar(worksheet));
                adapter.Fill(dt);
                return dt;
            }
            catch (Exception ex)
            {
                throw new AdoNetProviderException(ex.Message, ex);
            }
        }

        static int ExecuteQuery(OleDbCommand cmd)
        {
            try
            {
                // Returns the affected-row count, which WriteRow uses to detect an UPDATE that
                // matched nothing.
                return cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new AdoNetProviderException(ex.Message, ex);
            }
        }

        static string RemoveEndingDollar(string text)
        {
            // Only one trailing "$" is removed, so "Sheet1$$" becomes "Sheet1$".
            if (!text.EndsWith("$")) return text;
            return text.Substring(0, text.Length - 1);
        }

        static bool HasNullEntries(List<string> stringList)
        {
            return stringList.FindIndex(s => s == null) != -1;
        }

        static void ReplaceNullEntries(List<string> stringList, string letter)
        {
            letter = letter ?? string.Empty;
            for (var i = 0; i < stringList.Count; i++)
            {
                // An empty letter fills nulls with empty strings; any other letter fills them with
                // the letter plus the 1-based index, such as "F3".
                if (stringList[i] == null) stringList[i] = letter == string.Empty ? letter : string.Format("{0}{1}", letter, i + 1);
            }
        }
    }
}
