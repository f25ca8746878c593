/*
 * Report kind for DevExpress XtraReports layouts stored as XML. A new template is an empty report
 * layout saved under the Templates folder. The designer opens a template in a workbench dialog,
 * with a report storage bound to that path. Printing checks the template and printer, writes the
 * CSV data file, loads the layout, points its Excel/CSV data source at the local folder, and
 * prints the requested copies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using CYVIVO.Common.Prints;
using CYVIVO.Domain.Validation;
using DevExpress.DataAccess.Excel;
using DevExpress.Xpf.Reports.UserDesigner;
using DevExpress.XtraReports.UI;

namespace CYVIVO.Wpf.Common.Prints
{
    /// <summary>
    /// DevExpress 报表（.siedev，布局为 XML）：数据文件同 Stimulsoft 报表（标签为 data.csv，单据每个实体类型一个 csv）；
    /// 在报表设计器中设计（设计器从模板文件读取、保存到模板文件），按布局打印与预览
    /// </summary>
    public class CyvivoDevReport : CyvivoReport
    {
        public override string Extension => ".siedev";

        /// <summary>
        /// 空白的报表布局
        /// </summary>
        public override string GenerateNewTemplate(IPrintable printable, string fileName)
        {
            // For example, fileName "Invoice" becomes Templates\Invoice.siedev under the
            // application base directory.
            var file = Path.Combine(GetPath(), GetFileFullName(fileName));
            new XtraReport().SaveLayoutToXml(file);
            return file;
        }

        /// <summary>
        /// 在设计器中打开模板；确定时（设计器已保存到模板文件）回调
        /// </summary>
        public override void ShowDesigner(string filePath, Action completeCallBack)
        {
            ValidateFilePath(filePath);
            // Saves made inside the designer go through the CyvivoDevReportStorage built for this
            // path.
            var designer = new ReportDesigner { ReportStorage = new CyvivoDevReportStorage(filePath) };
            designer.OpenDocument(filePath);
            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), designer, w =>
            {
                w.Title = "设计模板";
                // The dialog is sized to the primary screen less 100 pixels in each direction.
                w.Width = SystemParameters.PrimaryScreenWidth - 100;
                w.Height = SystemParameters.PrimaryScreenHeight - 100;
                w.Closing += (o, e) =>
                {
                    // The callback runs only when the dialog closes with Result 0; any other
                    // result skips it.
                    if (w.Result == 0) completeCallBack();
                };
            });
        }

        public override void Print(IPrintable printable, string filePath, string printerName, Func<IEnumerable<object>> datas, Action completeCallBack, short copies = 1)
        {
            ValidateFilePath(filePath);
            ValidatePrinter(printerName);
            // Data is fetched only after the template and printer checks pass.
            GenerateDataFile(printable, datas.Invoke());
            var report = new XtraReport();
            report.LoadLayoutFromXml(filePath);
            // Points the loaded layout at the data file just written: a source file name such as
            // D:\x\data.csv becomes Templates\data.csv.
            UpdateCsvDataPath(report);
            // A copies value of 0 or less prints nothing, but the callback below still runs.
            for (var i = 0; i < copies; i++)
            {
                report.Print(printerName);
            }
            completeCallBack();
        }

        /// <summary>
        /// 报表的 csv 数据源指向本机的数据目录
        /// </summary>
        public override void UpdateCsvDataPath(XtraReport report)
        {
            // Only an ExcelDataSource with a file name is changed; its file name is kept and its
            // directory is replaced with the local Templates folder.
            if (report.DataSource is ExcelDataSource source && !source.FileName.IsNullOrEmpty())
                source.FileName = Path.Combine(GetPath(), Path.GetFileName(source.FileName));
        }

        /// <summary>
        /// 打印（预览）前检查本次的数据文件已生成
        /// </summary>
        public void TaskValidation()
        {
            // Any CSV in the folder passes this check, including files left from earlier runs.
            if (!Directory.GetFiles(GetPath(), "*.csv").Any())
                throw new ValidationException("打印数据未生成".L10N());
        }
    }
}
