/*
 * Contract for listing the reports offered for bill templates and for label templates, each as a
 * string-to-string dictionary.
 */
using System.Collections.Generic;

namespace CYVIVO.Wpf.Common.Prints
{
    /// <summary>
    /// 客户端可选的报表：单据模板与标签模板各能用哪些报表（名称到名称）
    /// </summary>
    public interface IWpfPrinterReport
    {
        Dictionary<string, string> GetAllBillReport();

        Dictionary<string, string> GetAllLabelReport();
    }
}
