/*
 * The contract for a report engine used in printing. It names its file extension, opens a
 * designer, and builds new templates and data files from an IPrintable. It prints a template to a
 * named printer with a copy count that defaults to one, and it can repoint the CSV data sources of
 * a report.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraReports.UI;
using CYVIVO.Common.Prints;

namespace CYVIVO.Wpf.Common.Prints
{
  public interface IReport
  {
    string Extension { get; }
    string Name { get; }

    void ShowDesigner(string filePath, Action completeCallBack);

    string GetFileFullName(string fileName);

    string GenerateNewTemplate(IPrintable printable, string fileName);

    string GenerateDataFile(IPrintable printable, IEnumerable<object> datas);

    /// <summary>
    /// The data is passed as a function, so the rows are produced only when the implementation
    /// calls it.
    /// </summary>
    void Print(IPrintable printable, string filePath, string printerName, Func<IEnumerable<object>> datas, Action completeCallBack, short copies = 1);

    /// <summary>
    /// 更新csv dataSet数据源路径
    /// </summary>
    /// <param name="filePath"></param>
    void UpdateCsvDataPath(string filePath);
    /// <summary>
    /// 更新csv dataSet数据源路径
    /// </summary>
    /// <param name="filePath"></param>
    void UpdateCsvDataPath(XtraReport filePath);
  }
}
