namespace ElveRo.PG5.ExcelManager {
    /// <summary>
    /// Enumerate excel access
    /// </summary>
    public enum Access {
        /// <summary>
        /// Read access
        /// </summary>
        ReadXlsXlsx,
        /// <summary>
        /// Write access with xls format
        /// </summary>
        WriteXls,
        /// <summary>
        /// Write access with xlsx format
        /// </summary>
        WriteXlsx
    };
}
