/*
 * Writes an empty xlsx print template to the path the export pipeline supplies. The single sheet
 * has one header row with three columns: user code, user name and password. ImportPrintCommand
 * reads cells 0, 1 and 2 in that same order. The workbook is serialised in memory and written to
 * disk by SaveToFile, and any exception is rethrown as a ValidationException that carries the
 * original message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevExpress.Xpf.Grid;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Rbac.Users.Commands
{
    /// <summary>
    /// 打印模板下载
    /// </summary>
    [Command(ImageName = "Download", Label = "模板下载", ToolTip = "打印模板下载", GroupType = CommandGroupType.Import, Hierarchy = "二维码打印")]
    public class DownloadPrintTemplateCommand : ExportBaseCommand
    {
        public override void Export(DataViewBase view, int filterIndex, string fileName)
        {

            using (MemoryStream fms = new MemoryStream())
            {
                // XSSFWorkbook produces the xlsx format, which matches the .xlsx choice offered by
                // the import dialog.
                IWorkbook workbook = new XSSFWorkbook();


                ISheet sheet = workbook.CreateSheet("用户信息");

                if (sheet != null)
                {
                    IRow rowHead = sheet.CreateRow(0);
                    rowHead.CreateCell(0).SetCellValue("用户编码");
                    // Each of these regions covers only the single header cell it names, from
                    // column 0 to 0 and from 1 to 1.
                    sheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, 0));
                    rowHead.CreateCell(1).SetCellValue("用户名称");
                    sheet.AddMergedRegion(new CellRangeAddress(0, 0, 1, 1));
                    rowHead.CreateCell(2).SetCellValue("密码");

                    try
                    {
                        workbook.Write(fms);
                        // A fresh stream over the written bytes starts at position 0, so CopyTo in
                        // SaveToFile reads the whole workbook. Copying fms directly after Write
                        // would start from its current position.
                        using (var ms = new MemoryStream(fms.ToArray()))
                        {
                            SaveToFile(ms, fileName);
                        }
                        
                    }
                    catch (Exception eq)
                    {
                        // Only the message survives; the original exception and its stack trace
                        // are not passed on.
                        throw new ValidationException(eq.Message.ToString());
                    }
                }
            }
        }
        /// <summary>
        /// FileMode.Create replaces any existing file at that path. The method returns the path it
        /// was given, unchanged.
        /// </summary>
        public virtual string SaveToFile(Stream stream, string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
            {
                stream.CopyTo(fs);
            }
            return fileName;
        }
    }
}
