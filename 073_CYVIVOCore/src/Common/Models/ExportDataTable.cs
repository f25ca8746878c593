using System;
using System.Collections.Generic;
using System.Data;

namespace CYVIVO.Core.Common.Models
{
    /// <summary>
    /// 导出数据：每个工作表一张表，按序对应表名和列头
    /// </summary>
    [Serializable]
    public class ExportDataTable
    {
        /// <summary>
        /// 工作表名称
        /// </summary>
        public List<string> SheetNames { get; set; } = new List<string>();

        /// <summary>
        /// 各工作表的数据
        /// </summary>
        public List<DataTable> Tables { get; set; } = new List<DataTable>();

        /// <summary>
        /// 各工作表的列头
        /// </summary>
        public List<string[]> Columns { get; set; } = new List<string[]>();
    }
}
