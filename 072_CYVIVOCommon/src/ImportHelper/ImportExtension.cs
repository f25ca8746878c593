using CYVIVO.ObjectModel;
using CYVIVO.Reflection;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;

namespace CYVIVO.Common.ImportHelper
{
    /// <summary>
    /// 枚举扩展用来获取枚举与标签C##数据库方法扩展
    /// </summary>
    public static class ImportExtension
    {
        /// <summary>
        /// 根据枚举的标签值获取对应枚举的值
        /// </summary>
        /// <param name="enumObj">枚举实体</param>
        /// <param name="category">枚举分类C#C#限制，可为null</param>
        /// <returns>key 为枚举显示值，value为枚举实际值</returns>
        public static Dictionary<string, Enum> GetEnumLabel(this Type enumObj, string category = null)
        {
            // Keys are the label texts. Members without a LabelAttribute are skipped. When a
            // category is given, members with no CategoryAttribute or a different category are
            // also skipped.
            var dic = new Dictionary<string, Enum>();
            // Read name by name: GetValues repeats an aliased value, and its ToString gives only one
            // of the names.
            foreach (FieldInfo fieldInfo in enumObj.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var e = (Enum)fieldInfo.GetValue(null);
                if (fieldInfo != null)
                {
                    if (!string.IsNullOrEmpty(category))
                    {
                        bool isSameCat = false;
                        CategoryAttribute ca = fieldInfo.GetSingleAttribute<CategoryAttribute>();
                        if (ca != null)
                        {
                            isSameCat = ca.Category == category;
                        }

                        if (!isSameCat)
                        {
                            continue;
                        }
                    }

                    var la = fieldInfo.GetSingleAttribute<LabelAttribute>();
                    if (null != la)
                    {
                        // Aliases of one value may share its label; two values with the same label
                        // make Add throw ArgumentException.
                        if (dic.TryGetValue(la.Label, out var had) && had.Equals(e)) continue;
                        dic.Add(la.Label, e);
                    }
                }
            }

            return dic;
        }




        /// <summary>
        /// 根据数据库中数据记录，批量进行追加内容
        /// </summary>
        /// <param name="rowList">数据记录</param>
        /// <param name="context">要追加的内容</param>
        public static void BatchAppendText(this List<DataRow> rowList, string columnName, string context)
        {
            foreach (DataRow dr in rowList)
            {
                // Empty cells read as DBNull, whose text is empty, so they end up holding just the
                // appended text.
                dr[columnName] = dr[columnName]?.ToString() + context;
            }
        }
    }
}
