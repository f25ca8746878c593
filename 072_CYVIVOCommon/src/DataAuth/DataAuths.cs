/*
 * Holds a per-thread flag. LoadAll raises it and returns a handle whose disposal clears it, and
 * LoadALl reads it.
 */
using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace CYVIVO.DataAuth
{
    public class DataAuths
    {
        /// <summary>
        /// Because the flag is ThreadStatic, each thread starts with false and only sees its own
        /// setting.
        /// </summary>
        [ThreadStatic] private static bool loadAll;

        public static bool LoadALl => loadAll;

        public static IDisposable LoadAll()
        {
            loadAll = true;
            return ComponentModel.Disposable.Create(() => { loadAll = false; });
        }
    }
}
