/*
 * Serves enabled reasons by type, by name or for several types, either as entities or as
 * ReasonData built by ToData. List results are ordered by Code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 原因
    /// </summary>
    public class ReasonController : DomainController
    {
        /// <summary>
        /// 某一类型的可用原因，按编码排序
        /// </summary>
        public virtual EntityList<Reason> GetReasons(ReasonType reasonType)
        {
            return Query<Reason>().Where(p => p.ReasonType == reasonType && p.State == State.Enable)
                .OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 某一类型的可用原因（接口数据）
        /// </summary>
        public virtual List<ReasonData> GetReasonDatas(ReasonType reasonType)
        {
            return GetReasons(reasonType).Select(ToData).ToList();
        }

        /// <summary>
        /// 按名称找某一类型的原因，找不到返回 null
        /// </summary>
        public virtual ReasonData GetReasonData(string name, ReasonType reasonType)
        {
            // No ordering is applied, so when several enabled reasons of the type share the name,
            // this code does not determine which one is returned.
            var reason = Query<Reason>().Where(p => p.Name == name && p.ReasonType == reasonType && p.State == State.Enable).FirstOrDefault();
            return reason == null ? null : ToData(reason);
        }

        /// <summary>
        /// 几种类型（以整数给出）的可用原因（接口数据）
        /// </summary>
        public virtual List<ReasonData> GetReasonTypeData(List<int> reasonTypes)
        {
            // Null or empty input returns an empty list rather than null and skips the query.
            if (reasonTypes == null || reasonTypes.Count == 0) return new List<ReasonData>();
            // Duplicates are dropped, and each integer is cast to ReasonType without a range
            // check; an integer with no matching stored type simply matches no rows.
            var types = reasonTypes.Distinct().Select(t => (ReasonType)t).ToList();
            return Query<Reason>().Where(p => types.Contains(p.ReasonType) && p.State == State.Enable)
                .OrderBy(p => p.Code).ToList().Select(ToData).ToList();
        }

        private static ReasonData ToData(Reason reason)
        {
            // Only Id, Code and Name are carried; type, state and remark stay on the entity.
            return new ReasonData { Id = reason.Id, Code = reason.Code, Name = reason.Name };
        }
    }
}
