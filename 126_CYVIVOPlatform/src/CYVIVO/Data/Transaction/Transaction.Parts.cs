using System;

namespace CYVIVO.Data.Transaction
{
    /// <summary>
    /// 事务所用的数据库连接名
    /// </summary>
    public static class SchemeCode
    {
        /// <summary>WMS 库</summary>
        public const string WMS = "WMS";
    }
}
