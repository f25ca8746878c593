using System;
using System.Collections.Generic;

namespace CYVIVO.MSA.Common
{
    /// <summary>
    /// 录入表格：列定义、字段定义及行数据（JSON）
    /// </summary>
    [Serializable]
    public class GridInfo
    {
        /// <summary>
        /// 行数据（JSON 数组）
        /// </summary>
        public string Datas { get; set; }

        /// <summary>
        /// 列定义
        /// </summary>
        public List<GridColumnInfo> ColumnList { get; set; } = new List<GridColumnInfo>();

        /// <summary>
        /// 字段定义
        /// </summary>
        public List<GridFieldInfo> FieldList { get; set; } = new List<GridFieldInfo>();
    }

    /// <summary>
    /// 表格的列
    /// </summary>
    [Serializable]
    public class GridColumnInfo
    {
        /// <summary>
        /// 列标题
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// 对应的字段名
        /// </summary>
        public string DataIndex { get; set; }

        /// <summary>
        /// 列类型（如 numbercolumn）
        /// </summary>
        public string Xtype { get; set; }
    }

    /// <summary>
    /// 表格的字段
    /// </summary>
    [Serializable]
    public class GridFieldInfo
    {
        /// <summary>
        /// 字段名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 字段类型（number、string）
        /// </summary>
        public string Type { get; set; }
    }
}
