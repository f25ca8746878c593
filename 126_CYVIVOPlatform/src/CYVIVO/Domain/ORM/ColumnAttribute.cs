/*
 * Gives a property or field an explicit column name; the name is stored exactly as passed, with no
 * check for null or empty.
 */
using System;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 指定属性映射到的列名（不标时由属性名得出，如 ItemId → ITEM_ID）
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class ColumnAttribute : Attribute
    {
        public ColumnAttribute(string columnName)
        {
            this.ColumnName = columnName;
        }

        /// <summary>列名</summary>
        public string ColumnName { get; }
    }
}
