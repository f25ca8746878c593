/*
 * Small shared helpers: lenient version parsing, a date range measured from the database clock, a
 * reflection copy from a base object into a new derived one, and a whole-number test for decimals.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using CYVIVO.Domain;
using CYVIVO.QMS.ApiModel.Enum;

namespace CYVIVO.QMS.Common
{
    public static class QmsCommonHelper
    {
        public static Version getVersion(this string ver)

        {
            // Null or unparsable text falls back to new Version(), which is 0.0, so "1.2.3" gives
            // 1.2.3 and "abc" gives 0.0.
            if (!Version.TryParse(ver, out var version))
                version = new Version();
            return version;
        }


        /// <summary>
        /// 根据周期类型获取周期起始时间-结束时间
        /// </summary>
        public static void GetBetweenTime(QueryDateType dateType, out DateTime startTime, out DateTime endTime)
        {
            var q = RepositoryFactory.Concrete<QmsEntityRepository<InspectionGroups.InspectionGroup>>();
            //获取截至时间
            endTime = q.GetDbTime();
            switch (dateType)
            {
                case QueryDateType.Today:
                    startTime = endTime.Date;
                    break;
                case QueryDateType.LastThreeDays:
                    // AddDays(-2) followed by Date gives midnight two days back, so the range
                    // covers three calendar days including today; LastWeek uses -6 to cover seven.
                    startTime = endTime.AddDays(-2).Date;
                    break;
                case QueryDateType.LastWeek:
                    startTime = endTime.AddDays(-6).Date;
                    break;
                default:
                    // Any other type sets start equal to end, which gives an empty range.
                    startTime = endTime;
                    break;
            }
        }

        /// <summary>
        /// 父类转换为子类对象（T是U的子类），转换前情确保T的父类是U
        /// </summary>
        /// <typeparam name="U"></typeparam>
        /// <typeparam name="T"></typeparam>
        /// <param name="g"></param>
        /// <returns></returns>
        public static T ConvertToObject<U, T>(U g) where U : class, new() where T : U, new()
        {
            string name = "";
            Object value = null;

            Type uType = typeof(U);
            Type tType = typeof(T);
            PropertyInfo[] uPropArray = uType.GetProperties();
            PropertyInfo[] tPropArray = tType.GetProperties();

            // Copies each readable U property into a same-named writable T property. Properties
            // that exist only on T keep their defaults, and reference-type values are shared, not
            // cloned.
            T t = new T();

            for (int i = 0; i < uPropArray.Length; i++)
            {
                name = uPropArray[i].Name;
                if (uPropArray[i].CanRead)
                {
                    value = uPropArray[i].GetValue(g, BindingFlags.GetProperty, null, null, null);
                    PropertyInfo tp = tPropArray.FirstOrDefault(c => c.Name == name);
                    if (tp != null && tp.CanWrite)
                    {
                        tp.SetValue(t, value, BindingFlags.SetProperty, null, null, null);
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// 判断decimal是否整数
        /// </summary>
        /// <param name="num">数字</param>
        /// <returns></returns>
        public static bool IsInteger(this decimal num)
        {
            // A decimal keeps its scale in text, so 5.0 would print "5.0"; whole values are
            // truncated first to drop trailing zeros.
            string tempnum = (num == decimal.Truncate(num) ? decimal.Truncate(num) : num).ToString();

            // Allows only an optional minus and digits, so 5.00 passes once truncated while 5.5
            // fails on its decimal point.
            Regex pattern = new Regex(@"^\-?[0-9]+$");
            
            return pattern.IsMatch(tempnum);
        }
    }
}
