/*
 * Copies an existing file to a place the user picks in a save dialog and then opens the copy with
 * the shell. A missing file or any I/O failure is reported as a ValidationException, and other
 * errors are rethrown unchanged.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Wpf.Common.Helper
{
    public class DownloadFileHelper
    {
        public static void Download(string path)
        {
            try
            {
                string caseBOM = Path.Combine(path);
                if (!File.Exists(caseBOM))
                {
                    throw new ValidationException("没有找到文件");
                }

                string strFileName = string.Empty;
                var sfd = new SaveFileDialog();
                var filenames = caseBOM.Split('\\');
                // The suggested name is a timestamp with seven fractional-second digits, a hyphen
                // and the source file's name, taken after the last backslash, e.g.
                // "<timestamp>-bom.xlsx"; the filter becomes ".xlsx|*.xlsx".
                sfd.FileName = "{0}-{1}".FormatArgs( DateTime.Now.ToString("yyyyMMddHHmmssfffffff"),filenames[filenames.Length-1]);
                string extension = Path.GetExtension(filenames[filenames.Length - 1]);
                sfd.Filter = $@"{extension}|*{extension}";
                sfd.CheckPathExists = true;
                if (sfd.ShowDialog() == true)
                {
                    strFileName = sfd.FileName.ToString();
                    // The copy overwrites any file already at the chosen path.
                    File.Copy(caseBOM, strFileName, true);
                    Process.Start(strFileName);
                }
            }
            catch (Exception ex)
            {
                if (ex is IOException)
                {
                    // The message comes from the innermost exception, so the user sees the
                    // underlying I/O cause.
                    throw new ValidationException((ex.GetBaseException() as IOException).Message);
                }
                
                throw;
            }
        }
    }
}
