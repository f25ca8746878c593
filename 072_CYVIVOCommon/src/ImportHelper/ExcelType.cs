namespace CYVIVO.Common.ImportHelper
{
    /// <summary>
    /// Excel 文件格式
    /// </summary>
    public enum ExcelType
    {
        /// <summary>
        /// Excel 97-2003（.xls）
        /// </summary>
        XLS = 0,
        /// <summary>
        /// Excel 2007 及以上（.xlsx）
        /// </summary>
        XLSX = 1
    }
}
