using System;
using System.Collections.Generic;

namespace CYVIVO.MES.TaskManagement.Reports.Models
{
    /// <summary>
    /// Keys are exact double matches, so keys that differ only by rounding get separate entries.
    /// </summary>
    public class TaskReportCache<T> : Dictionary<double, T> where T : class, new()
    {
        /// <summary>
        /// Calls func only on a miss, with no locking.
        /// </summary>
        public T GetOrAdd(double key, Func<double, T> func)
        {
            if (!ContainsKey(key))
            {
                this[key] = func(key);
            }
            return this[key];
        }
    }
}
