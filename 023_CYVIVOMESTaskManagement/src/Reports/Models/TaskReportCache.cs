/*
 * Dictionary keyed by a double that caches lookups: GetOrAdd runs the supplied query only for a
 * key not yet stored and returns the stored value after that.
 */
using CYVIVO.Domain;
using System;
using System.Collections.Generic;

namespace CYVIVO.MES.TaskManagement.Reports.Models
{
    public class TaskReportCache<T> : Dictionary<double, T> where T : class, new()
    {

        /// <summary>
        /// 获取数据后添加，如果已经添加过直接返回结果
        /// </summary>
        /// <param name="key">键值</param>
        /// <param name="func">查询方法</param>
        /// <returns></returns>
        public T GetOrAdd(double key, Func<double, T> func)
        {
            if (!ContainsKey(key))
            {
                // A null result is stored as well, so later calls for that key return null without
                // running func again.
                base[key] = func(key);
            }
            return base[key];
        }
    }
}
