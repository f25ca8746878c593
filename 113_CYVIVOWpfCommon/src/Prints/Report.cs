/*
 * Abstract base for report kinds. Subclasses supply the extension, the designer, blank templates
 * and printing. The base handles template file naming and the Templates folder under the
 * application base directory, created on demand. It writes the CSV data file from an IPrintable
 * and deletes leftover CSV files. It checks the template file and printer, throwing
 * ValidationException on failure. Both UpdateCsvDataPath overloads do nothing here; subclasses
 * override them to point data sources at the local folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using CYVIVO.Common.Prints;
using CYVIVO.Domain.Validation;
using DevExpress.XtraReports.UI;

namespace CYVIVO.Wpf.Common.Prints
{
    /// <summary>
    /// 报表（一种模板的设计与打印方式）的基类：按类名登记与查找；模板与数据文件在程序目录的 Templates 下
    /// （服务器下载的模板也在那里），标签的数据为其中的 data.csv（表头为打印属性，每行一条数据，以打印类的分隔符分隔）
    /// </summary>
    public abstract class Report : IReport
    {
        public abstract string Extension { get; }

        /// <summary>
        /// Defaults to the runtime class name, for example CyvivoDevReport.
        /// </summary>
        public virtual string Name => this.GetType().Name;

        public abstract void ShowDesigner(string filePath, Action completeCallBack);

        public abstract string GenerateNewTemplate(IPrintable printable, string fileName);

        public abstract void Print(IPrintable printable, string filePath, string printerName, Func<IEnumerable<object>> datas, Action completeCallBack, short copies = 1);

        /// <summary>
        /// 模板的文件名：名称加报表的扩展名
        /// </summary>
        public virtual string GetFileFullName(string fileName) => fileName + this.Extension;

        /// <summary>
        /// 带版本的模板文件名（同服务器下载模板时的命名：名称-V版本.扩展名）
        /// </summary>
        protected string GetFileNameWithVersion(string fileName, int version) => "{0}-V{1}{2}".FormatArgs(fileName, version, this.Extension);

        /// <summary>
        /// 模板与数据文件的目录
        /// </summary>
        protected string GetPath()
        {
            // CreateDirectory does nothing when the folder already exists, so every caller
            // receives a folder that exists.
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates");
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// 生成标签的数据文件 data.csv，返回它的路径
        /// </summary>
        public virtual string GenerateDataFile(IPrintable printable, IEnumerable<object> datas)
        {
            if (printable == null) throw new ArgumentNullException(nameof(printable));
            if (datas == null) throw new ArgumentNullException(nameof(datas));

            // Header line of property names joined by the printable's separator. With separator
            // ',' and properties Code and Name it is "Code,Name\n".
            var header = string.Join(printable.Separator.ToString(), printable.GetPropertys(null)) + "\n";
            var body = string.Empty;
            foreach (var data in datas)
            {
                // Each record becomes one line with all trailing separators removed. "A01,Bolt,,"
                // becomes "A01,Bolt", so trailing empty fields are dropped.
                body += printable.ConverterData(data).TrimEnd(printable.Separator) + "\n";
            }
            // The name is always data.csv, so each call overwrites the previous file. With
            // Encoding.UTF8, WriteAllText writes a byte-order mark first.
            var file = Path.Combine(GetPath(), "data.csv");
            File.WriteAllText(file, header + body, System.Text.Encoding.UTF8);
            return file;
        }

        /// <summary>
        /// 删除上次打印留下的数据文件
        /// </summary>
        protected void ClearCsvFile()
        {
            // Deletes every CSV in the Templates folder, not only data.csv.
            foreach (var file in Directory.GetFiles(GetPath(), "*.csv"))
            {
                File.Delete(file);
            }
        }

        protected void ValidateFilePath(string filePath)
        {
            // A null or empty path, or a path with no file behind it, throws with a localized
            // message that includes the path.
            if (filePath.IsNullOrEmpty() || !File.Exists(filePath))
                throw new ValidationException("模板文件：{0} 不存在".L10nFormat(filePath));
        }

        /// <summary>
        /// 检查打印机已安装，返回它的打印设置
        /// </summary>
        protected PrinterSettings ValidatePrinter(string printerName)
        {
            if (printerName.IsNullOrEmpty())
                throw new ValidationException("未设置打印机".L10N());
            var settings = new PrinterSettings { PrinterName = printerName };
            // IsValid is false when the name does not match an installed printer.
            if (!settings.IsValid)
                throw new ValidationException("打印机：{0} 不存在".L10nFormat(printerName));
            return settings;
        }

        /// <summary>
        /// 模板中数据文件的地址改为本机的（模板不读数据文件时不变）
        /// </summary>
        public virtual void UpdateCsvDataPath(string filePath)
        {
        }

        /// <summary>
        /// 报表中数据文件的地址改为本机的（报表不读数据文件时不变）
        /// </summary>
        public virtual void UpdateCsvDataPath(XtraReport report)
        {
        }
    }
}
