/*
 * Helpers for the hardware probes: launching a command-line tool without a window and rendering a
 * byte count with a binary unit.
 */
using System;
using System.Diagnostics;

namespace App.Licensing
{
    static class ProcessHelper
    {
        public static Process StartProcess(string cmd, string args)
        {
            var ProcInfo = new ProcessStartInfo(cmd, args);
            ProcInfo.CreateNoWindow = true;
            ProcInfo.ErrorDialog = false;
            return Process.Start(ProcInfo);
        }

        /// <summary>
        /// Divides by 1024 until the count falls below 1024. For example, 1536 gives 1.5 and then
        /// 1, so the result is "1.5 KB".
        /// </summary>
        public static string FormatBytes(long bytes)
        {
            string[] Suffix = new string[5] { "B", "KB", "MB", "GB", "TB" };
            double dblSByte = bytes;
            int i = 0;
            while (i < Suffix.Length && bytes >= 1024)
            {
                dblSByte = bytes / 1024.0;
                i = i + 1;
                bytes /= 1024;
            }
            return String.Format("{0:0.##} {1}", dblSByte, Suffix[i]);
        }
    }
}
