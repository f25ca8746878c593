/*
 * Prints QR login labels for users listed in an Excel file the operator picks. First it fetches
 * the user print template, downloads it to a local file, gets a report for the template type and
 * creates an instance of the template's entity type to act as the printable. Then it reads the
 * first sheet from the row after the first, builds one QRLoginInfo per row that has a non-blank
 * username, and sends that list to the configured printer.
 */
using Microsoft.Win32;
using NPOI.SS.UserModel;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Users;
using CYVIVO.Rbac.Users.Configs;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Common.Prints;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CYVIVO.Wpf.Rbac.Users.Commands
{
    /// <summary>
    /// 导入打印
    /// </summary>

    [Command(ImageName = "Printer", Label = "导入打印", ToolTip = "导入打印", GroupType = CommandGroupType.Import, Hierarchy = "二维码打印")]
    public class ImportPrintCommand : ListViewCommand
    {
        public override void Execute(ListLogicalView view)
        {

            //获取并下载打印模板
            PrintTemplate template = AppRuntime.Service.Resolve<PrintsController>().GetPrintTemplate(new UserTmplConfig(),typeof(User));
            // The template is downloaded before the file dialog, so it is fetched even if the
            // operator later cancels.
            string fileName = AppRuntime.Service.Resolve<PrintsController>().DownloadPrintTemplate(template.Id);

            //执行打印
            IReport report = ReportFactory.Current.GetReportByExtension(template.Type);
            // Type.GetType returns null for an unresolvable name, and that case becomes a
            // ValidationException.
            Type entityType = Type.GetType(template.EntityType);
            if (entityType == null)
            {
                throw new ValidationException("不存在实体类型[{0}]".L10N().FormatArgs(template.EntityType));
            }
            // The as-cast yields null when the created type does not implement IPrintable, which
            // is reported separately.
            IPrintable entity = Activator.CreateInstance(entityType) as IPrintable;
            if (entity == null)
            {
                throw new ValidationException("创建实体类型[{0}]失败！".L10N().FormatArgs(template.EntityType));
            }

          
            //此处弹出文件选择界面
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                CheckFileExists = true,
                Filter = "xls|*xls|xlsx|*.xlsx",
            };
            // A cancelled or closed dialog returns without printing anything.
            if (!openFileDialog.ShowDialog().GetValueOrDefault()) return;

            //获取选择的文件路径
            string path = openFileDialog.FileName;

            List<QRLoginInfo> loginInfoList = new List<QRLoginInfo>();

            //读取Excel内容
             IWorkbook workbook;
             // The file stream is closed once the workbook is loaded; the rows are read afterwards
             // from the in-memory workbook.
             using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
             {
                 workbook = WorkbookFactory.Create(stream);
             }

            //因为只有一个Sheet 所以GetSheetAt(0)
        
            ISheet sheet = workbook.GetSheetAt(0);
            //从第二行开始遍历 依次读取Excel数据
            for (int i = sheet.FirstRowNum+1; i <= sheet.LastRowNum; i++)
            {
                // GetRow returns null for rows with no stored content, and those rows are skipped.
                IRow row = sheet.GetRow(i);
                if (row == null) continue;

                // The null-conditional calls turn missing cells into null values instead of
                // exceptions.
                string username = row.GetCell(0)?.ToString();
                string employName = row.GetCell(1)?.ToString();
                string password = row.GetCell(2)?.ToString();
                // Rows whose username is blank are dropped. For example, a row that has only a
                // password in column 2 adds nothing.
                if (!username.IsNullOrWhiteSpace())
                {
                    QRLoginInfo info = new QRLoginInfo();
                    info.UserName = username;
                    info.EmployeeName = employName;
                    info.LPassword = password;
                    // Every imported row is marked LDAP whatever the file contains, and its
                    // password goes into LPassword, not Password.
                    info.LoginType = "LDAP";
                    loginInfoList.Add(info);

                }
            }
            workbook.Close();

            // A file with no usable rows stops the command with a ValidationException before the
            // report is called.
            if (loginInfoList.Count <= 0)
            {
                throw new ValidationException("没有可打印的数据".L10N());
            }
                // The list is passed as a callback that returns the already-built loginInfoList.
                report.Print(entity, fileName, CYVIVO.Common.Properties.Settings.Default.PrinterName, () => loginInfoList, () => { }, 1);

        }

    }
}
