/*
 * Writes and reads interface log records. SaveInfLog builds one InterfaceLog from its arguments,
 * converts the integer direction and bill type to their enums, and saves it at once.
 * GetInterfaceLogs adds one condition for each criterion that is set, sorts newest first by
 * creation time and returns one page.
 */
using System;
using System.Linq;
using CYVIVO;
using CYVIVO.Domain;

namespace CYVIVO.Core.Logs
{
    /// <summary>
    /// 接口日志：记录与查询
    /// </summary>
    public class InterfaceLogController : DomainController
    {
        /// <summary>
        /// 记一条接口日志
        /// </summary>
        /// <param name="desc">功能描述</param>
        /// <param name="direction">任务方向（JobDirection 的值）</param>
        /// <param name="beginDate">起始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <param name="billType">单据类型（BillType 的值）</param>
        public virtual void SaveInfLog(string desc, int direction, DateTime beginDate, DateTime endDate, string remark = null, string requestContent = null, string responseContent = null, string controllerName = null, string name = null, string method = null, string extUrl = null, string billNo = null, double? billId = 0, string billLineId = null, string billLineNo = null, int billType = 0)
        {
            // The enum casts accept any int, so callers must pass a defined JobDirection and
            // BillType value. billId defaults to 0, not null, and InputValue is never set here.
            var log = new InterfaceLog
            {
                Des = desc,
                JobDirection = (JobDirection)direction,
                BeginDate = beginDate,
                EndDate = endDate,
                Remark = remark,
                RequestContent = requestContent,
                ResponseContent = responseContent,
                ControllerName = controllerName,
                Name = name,
                Method = method,
                ExtUrl = extUrl,
                BillNo = billNo,
                BillId = billId,
                BillLineId = billLineId,
                BillLineNo = billLineNo,
                BillType = (BillType)billType,
            };
            RF.Save(log);
        }

        /// <summary>
        /// 按条件分页查询接口日志（文本条件模糊匹配，创建时间落在区间内），新的在前
        /// </summary>
        public virtual EntityList<InterfaceLog> GetInterfaceLogs(InterfaceLogCriteria criteria)
        {
            // criteria must not be null, since every check dereferences it. An empty or null text
            // criterion, or a missing enum value, adds no condition.
            var query = Query<InterfaceLog>();
            // Contains matches a substring, so BillNo "123" finds both "A1234" and "123".
            if (!string.IsNullOrEmpty(criteria.BillNo)) query.Where(p => p.BillNo.Contains(criteria.BillNo));
            if (criteria.BillType.HasValue) query.Where(p => p.BillType == criteria.BillType.Value);
            if (!string.IsNullOrEmpty(criteria.Name)) query.Where(p => p.Name.Contains(criteria.Name));
            if (!string.IsNullOrEmpty(criteria.Des)) query.Where(p => p.Des.Contains(criteria.Des));
            if (criteria.JobDirection.HasValue) query.Where(p => p.JobDirection == criteria.JobDirection.Value);
            if (!string.IsNullOrEmpty(criteria.RequestContent)) query.Where(p => p.RequestContent.Contains(criteria.RequestContent));
            if (!string.IsNullOrEmpty(criteria.ResponseContent)) query.Where(p => p.ResponseContent.Contains(criteria.ResponseContent));
            if (!string.IsNullOrEmpty(criteria.Remark)) query.Where(p => p.Remark.Contains(criteria.Remark));
            // The range itself may be null and each end is optional. Both ends are inclusive, so
            // with only EndValue set, every log created up to and including that moment matches.
            var range = criteria.CreateDate;
            if (range != null && range.BeginValue.HasValue) query.Where(p => p.CreateDate >= range.BeginValue.Value);
            if (range != null && range.EndValue.HasValue) query.Where(p => p.CreateDate <= range.EndValue.Value);
            // Sorting comes before paging, so the first page holds the newest logs. ToList
            // receives criteria.PagingInfo to return one page of the sorted result.
            query.OrderByDescending(p => p.CreateDate);
            return query.ToList(criteria.PagingInfo);
        }
    }
}
