/*
 * Builds the path of a UI assembly file. It tries the application base directory first and
 * otherwise points into its UI subfolder.
 */
using System;
using System.IO;

namespace CYVIVO.Wpf.Common.Portals.Common
{
    public static class Common
    {
        public static string GetUiDllFilePath(string dllName)
        {
            string realPath = string.Empty;
            string basePath = AppDomain.CurrentDomain.BaseDirectory;
            realPath = basePath + "\\" + dllName;
            if (!File.Exists(realPath))
            {
                // The fallback path is returned without checking that the file exists there.
                realPath = basePath + "\\UI\\" + dllName;
            }
            return realPath;
        }
    }
}
