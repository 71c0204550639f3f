namespace TorvaTra.DesignPrinter
{
    /// <summary>
    /// Enum that defines the available report formats.
    /// </summary>
    public enum ReportExtension : int
    {
        /// <summary>
        /// Excel xlsx format.
        /// </summary>
        XLSX = 0,

        /// <summary>
        /// Word 2007 docx format.
        /// </summary>
        DOCX = 1,

        /// <summary>
        /// Pdf format.
        /// </summary>
        PDF = 2,
    }
}
