/*
 * Loads special time rows whose date lies in an inclusive window. Both bounds are truncated to
 * their date part first, so any time of day passed in is ignored.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.APS.Common.SpecialTimes
{
    /// <summary>
    /// 资源特别时段
    /// </summary>
    public class SpecialTimeController : DomainController
    {
        /// <summary>
        /// 取日期在 [from, to] 之间的全部特别时段
        /// </summary>
        public virtual EntityList<SpecialTime> GetSpecialTime(DateTime from, DateTime to)
        {
            var start = from.Date;
            var end = to.Date;
            return Query<SpecialTime>().Where(p => p.SpecialDate >= start && p.SpecialDate <= end).ToList();
        }
    }
}
