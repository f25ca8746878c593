/*
 * Copies property values onto an object by reflection, either from another object's same-named
 * public properties or from a DataRow whose column names are turned from underscore form into
 * title-cased property names. It also forwards the dashboard demo check and reads an Excel sheet
 * held in a byte array into a DataTable. AutoMapping lists the source properties through
 * GetPropertyInfos. AutoMappingDataRow relies on LineToHump to match columns to properties and
 * converts each value to the target property's type before setting it.
 */
using CYVIVO.Common.ImportHelper;
using System.Data;
using System.Reflection;
using System.Text;
using System.IO;
using System;
using CYVIVO.Core.Common;

namespace CYVIVO.Elec.Core.Common
{
    /// <summary>
    /// 数据处理类
    /// </summary>
    public class DataUtils
    {
        /// <summary>
        /// 当前是否是演示数据
        /// </summary>
        /// <returns>是否是演示数据</returns>
        public static bool IsDemoDashboard()
        {
            return DashboardDataUtils.IsDemoDashboard();
        }

        /// <summary>
        /// 映射两个对象
        /// </summary>
        /// <param name="src">源</param>
        /// <param name="target">目标</param>
        public static void AutoMapping(object src, object target)
        {
            // Only the public instance properties of the source's runtime type are read. Each one
            // is matched by exact name on the target's runtime type.
            PropertyInfo[] propertyInfos = GetPropertyInfos(src.GetType());
            Type destType = target.GetType();

            foreach (PropertyInfo info in propertyInfos)
            {
                PropertyInfo destInfo = destType.GetProperty(info.Name);
                var value = info.GetValue(src, null);
                // A null source value never overwrites the target. Values are set without
                // conversion, so a same-named property of an incompatible type makes SetValue
                // throw.
                if (destInfo != null && value != null)
                {
                    destInfo.SetValue(target, value, null);
                }
            }
        }

        /// <summary>
        /// 用DataRow映射对象
        /// </summary>
        /// <param name="row">DataRow对象</param>
        /// <param name="target">要映射的对象</param>
        public static void AutoMappingDataRow(DataRow row, object target)
        {
            Type destType = target.GetType();
            foreach (DataColumn column in row.Table.Columns)
            {
                // Lowercasing first matters because ToTitleCase leaves all-uppercase words
                // unchanged. For example, "ITEM_CODE" becomes "item_code" and then "ItemCode";
                // without lowercasing it would give "ITEMCODE" and match nothing.
                var key = column.ColumnName.ToLower();
                PropertyInfo destInfo = destType.GetProperty(LineToHump(key));
                var value = row[column.ColumnName];
                // DBNull cells are skipped like nulls, so an empty column keeps the target's
                // current value.
                if (destInfo != null && value != null && value != DBNull.Value)
                {
                    object result = null;
                    // Nullable and non-nullable targets are converted the same way. An unparsable
                    // string makes the Convert call throw and stops the mapping partway through.
                    if (destInfo.PropertyType == typeof(decimal) || destInfo.PropertyType == typeof(decimal?))
                        result = Convert.ToDecimal(value);
                    else if (destInfo.PropertyType == typeof(double) || destInfo.PropertyType == typeof(double?))
                        result = Convert.ToDouble(value);
                    else if (destInfo.PropertyType == typeof(DateTime) || destInfo.PropertyType == typeof(DateTime?))
                        result = Convert.ToDateTime(value);
                    else if (destInfo.PropertyType == typeof(int) || destInfo.PropertyType == typeof(int?))
                        result = Convert.ToInt32(value);
                    else if (destInfo.PropertyType == typeof(int) || destInfo.PropertyType == typeof(int?))
                        result = Convert.ToInt32(value);
                    else if (destInfo.PropertyType == typeof(bool) || destInfo.PropertyType == typeof(bool?))
                    {
                        if (value != null && value != DBNull.Value)
                        {
                            // Only "是" or "true" (in any case) give true. Anything else, such as
                            // "1", "否" or "yes", falls through to false.
                            var isValue = Convert.ToString(value).ToLower();
                            if (isValue == "是" || isValue == "true")
                                result = true;
                        }

                        if (result == null)
                        {
                            result = false;
                        }
                    }
                    else if (destInfo.PropertyType == typeof(byte[]) && value.GetType() != typeof(byte[]))
                        result = null;
                    else
                        result = value;

                    // For a byte[] property fed a non-byte[] value, result is null here, so the
                    // property is cleared rather than left as it was.
                    destInfo.SetValue(target, result, null);
                }
            }
        }

        /// <summary>
        /// 获取属性列表
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>属性列表</returns>
        public static PropertyInfo[] GetPropertyInfos(Type type)
        {
            // Inherited public properties are included, because no DeclaredOnly flag is passed.
            PropertyInfo[] propertyInfos = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);

            return propertyInfos;
        }

        /// <summary>
        /// 下划线到大驼峰的操作
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns>大驼峰</returns>
        public static string LineToHump(string name)
        {
            StringBuilder result = new StringBuilder();
            // Empty pieces are dropped, so "item__code_" and "item_code" both give "ItemCode".
            // Casing follows the current thread's culture.
            foreach (string key in name.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries))
            {
                result.Append(System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(key));
            }

            return result.ToString();
        }

        /// <summary>
        /// 从excel的字节数组获取数据
        /// </summary>
        /// <param name="sheetName">sheet名称</param>
        /// <param name="datas">字节数组</param>
        /// <returns>返回datatable</returns>
        public static DataTable GetDataTableFromBytes(string sheetName, byte[] datas)
        {
            DataTable dt = null;

            // The stream is disposed once ExcelToDataTable returns, so the table must not depend
            // on it afterwards.
            using (MemoryStream ms = new MemoryStream(datas))
            {
                dt = ExcelHelper.ExcelToDataTable(ms, sheetName, true);
            }

            return dt;
        }
    }
}
