/*
 * Reads and changes critical-component trace detail records. It checks whether a binding exists,
 * unbinds records by clearing their component SN, and updates SNs in batches with a uniqueness
 * check. It also saves a single record and runs the paged query built from
 * CriticalComponentTraceDetailCriteria.
 */
using CYVIVO.Common;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources.Processes;
using CYVIVO.Services;
using System;
using System.Linq;

namespace CYVIVO.Items.ProductModels
{
    public class CriticalComponentTraceDetailController : DomainController
    {
        /// <summary>
        /// Returns true when at least one record matches all four values and has a non-null
        /// component SN.
        /// </summary>
        public virtual bool HasTraceDetailBound(string productSn, string componentSn, double? componentTypeId, double? processId)
        {
            return Query<CriticalComponentTraceDetail>().Count(t => t.ProductSn == productSn && t.ComponentSn == componentSn
                && t.ComponentTypeId == componentTypeId && t.BindProcessId == processId && t.ComponentSn != null) > 0;
        }

        public virtual void UnbindTraceDetail(double[] ids)
        {
            // Ids that match no record are ignored.
            var list = Query<CriticalComponentTraceDetail>().Where(t => ids.Contains(t.Id)).ToList();
            foreach (CriticalComponentTraceDetail detail in list)
            {
                // Unbinding keeps the record and only clears its SN.
                detail.ComponentSn = null;
            }
            RepositoryFactory.Save(list);
        }

        /// <summary>
        /// 为指定关重件追溯明细记录设置或更新 关重件SN值。
        /// 更新前会确保 “同一成品SN下，关重件SN、关重件类型、工序”三者的组合是唯一的。
        /// 同一成品SN下，可以存在多个关重件SN值为null的记录。
        /// </summary>
        /// <param name="args"></param>
        public virtual void UpdateComponentSn(ResolvedComponentSnData[] args)
        {
            if (args == null || args.Length == 0)
                return;

            var ids = args.Select(a => a.Id).ToList();
            // The target records are keyed by id, so each argument finds its record without
            // another query.
            var details = Query<CriticalComponentTraceDetail>().Where(t => ids.Contains(t.Id)).ToList().ToDictionary(t => t.Id);
            var componentSns = args.Select(a => a.ComponentSn).Where(s => !s.IsNullOrEmpty()).Distinct().ToList();
            // Loads every record outside this batch that already holds one of the incoming
            // non-empty SNs, so the loop can check for conflicts in memory.
            var otherDetails = Query<CriticalComponentTraceDetail>().Where(t => componentSns.Contains(t.ComponentSn) && t.ComponentSn != null && !ids.Contains(t.Id)).ToList();
            foreach (ResolvedComponentSnData item in args)
            {
                CriticalComponentTraceDetail detail;
                if (!details.TryGetValue(item.Id, out detail))
                {
                    continue;
                }

                // The exception is thrown before anything is saved, so one empty SN cancels the
                // whole batch.
                if (item.ComponentSn.IsNullOrEmpty())
                    throw new ValidationException("关重件SN不能为空。");

                // A conflict needs the same product SN, component SN, type and process as a record
                // outside the batch. The same SN under a different process is allowed.
                bool exist = otherDetails.Any(t => t.ProductSn == detail.ProductSn && t.ComponentSn == item.ComponentSn
                    && t.ComponentTypeId == detail.ComponentTypeId && t.BindProcessId == detail.BindProcessId);
                if (exist)
                    throw new ValidationException("该成品SN下关重件SN【{0}】已存在绑定记录。".L10nFormat(item.ComponentSn));

                detail.ComponentSn = item.ComponentSn;
            }
            // All fetched records are saved together, including any whose argument was skipped.
            RepositoryFactory.Save(details.Values.AsEntityList());
        }

        /// <summary>
        /// 保存追溯明细记录
        /// </summary>
        /// <param name="detail"></param>
        public virtual void SaveTraceDetail(CriticalComponentTraceDetail detail)
        {
            RepositoryFactory.Save(detail);
        }

        public virtual EntityList<CriticalComponentTraceDetail> GetPager(CriticalComponentTraceDetailCriteria criteria)
        {
            // Each WhereIf adds its filter only when that criterion is set. SN and creator are
            // matched as substrings, while component type is compared exactly with the type's
            // Code.
            IEntityQueryer<CriticalComponentTraceDetail> queryer = Query<CriticalComponentTraceDetail>()

            .WhereIf(criteria.ProductSn.IsNotEmpty(), t => t.ProductSn.Contains(criteria.ProductSn))

            .WhereIf(criteria.ComponentSn.IsNotEmpty(), t => t.ComponentSn.Contains(criteria.ComponentSn))

            .WhereIf(criteria.ComponentType.IsNotEmpty(), t => t.ComponentType.Code == criteria.ComponentType)

            .WhereIf(criteria.CreateByName.IsNotEmpty(), t => t.CreateByName.Contains(criteria.CreateByName))

            .WhereIf(criteria.WorkOrderId.HasValue, t => t.WorkOrderId == criteria.WorkOrderId)

            .WhereIf(criteria.BindProcessId.HasValue, t => t.BindProcessId == criteria.BindProcessId);

            // Each date bound is optional, and both bounds include their own value, so records
            // created exactly at BeginValue or EndValue match.
            if (criteria.BindDateRange?.BeginValue != null)
                queryer.Where(t => t.CreateDate >= criteria.BindDateRange.BeginValue);
            if (criteria.BindDateRange?.EndValue != null)
                queryer.Where(t => t.CreateDate <= criteria.BindDateRange.EndValue);

            // Applies the criteria's paging and loads view properties eagerly with the results.
            return queryer.ToList(criteria.PagingInfo, DomainEager.Criteria<CriticalComponentTraceDetail>().LoadWithViewProperty());
        }

        /// <summary>
        /// Carries one record id and its new SN. UpdateComponentSn does not read WorkOrderId.
        /// </summary>
        [Serializable]
        public class ResolvedComponentSnData
        {
            public double Id { get; set; }

            public string ComponentSn { get; set; }

            public double? WorkOrderId { get; set; }
        }
    }
}
