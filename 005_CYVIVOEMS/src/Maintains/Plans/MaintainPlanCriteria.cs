/*
 * Builds the maintenance-plan search. Fetch starts from all MaintainPlan rows and adds one
 * condition for each criterion that is filled in, so a criterion left unset adds no condition. The
 * year filter applies to the plan's own dates. The equipment code, workshop and process filters
 * all go through the plan's EquipAccount. The result uses the criteria's own ordering and paging,
 * and view properties are eager-loaded.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Maintains.Plans
{
    /// <summary>
    /// 保养计划查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("保养计划查询实体")]
    public class MaintainPlanCriteria : Criteria
    {
        /// <summary>
        /// 年份
        /// </summary>
        [Label("年份")]
        public static readonly Property<DateTime?> YearProperty = P<MaintainPlanCriteria>.Register(e => e.Year);
        /// <summary>
        /// Only the year part is read; the month, day and time of this value are ignored by Fetch.
        /// </summary>
        public DateTime? Year { get { return this.GetProperty(YearProperty); } set { this.SetProperty(YearProperty, value); } }

        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> EquipCodeProperty = P<MaintainPlanCriteria>.Register(e => e.EquipCode);
        /// <summary>
        /// Matched as a substring, not an exact code.
        /// </summary>
        public string EquipCode { get { return this.GetProperty(EquipCodeProperty); } set { this.SetProperty(EquipCodeProperty, value); } }

        /// <summary>
        /// 车间
        /// </summary>
        [Label("车间")]
        public static readonly Property<double?> WorkShopIdProperty = P<MaintainPlanCriteria>.Register(e => e.WorkShopId);
        /// <summary>
        /// Compared with the equipment account's WorkShopId, not with a field on the plan itself.
        /// </summary>
        public double? WorkShopId { get { return this.GetProperty(WorkShopIdProperty); } set { this.SetProperty(WorkShopIdProperty, value); } }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly Property<double?> ProcessIdProperty = P<MaintainPlanCriteria>.Register(e => e.ProcessId);
        public double? ProcessId { get { return this.GetProperty(ProcessIdProperty); } set { this.SetProperty(ProcessIdProperty, value); } }

        /// <summary>
        /// Conditions are added in a fixed order and combine as AND. With no criteria set, every
        /// plan is returned, subject to paging.
        /// </summary>
        protected override EntityList Fetch()
        {
            var query = RepositoryFactory.Query<MaintainPlan>();
            if (this.Year.HasValue)
            {
                // 计划起止都在该年内
                var begin = new DateTime(this.Year.Value.Year, 1, 1);
                // The range is half-open. A Year of 2023-06-15 gives begin 2023-01-01 and end
                // 2024-01-01. A plan must start on or after begin and end strictly before end, so
                // a plan that runs into the next year is left out.
                var end = begin.AddYears(1);
                query.Where(w => w.PlanBeginDate >= begin && w.PlanEndDate < end);
            }
            // The value is copied into a local so the query expression captures the value itself
            // rather than this.EquipCode.
            var equipCode = this.EquipCode;
            // Null or empty adds no filter. Otherwise "01" matches a code such as "A010".
            if (!string.IsNullOrEmpty(equipCode))
                query.Where(w => w.EquipAccount.Code.Contains(equipCode));
            var workShopId = this.WorkShopId;
            if (workShopId.HasValue)
                query.Where(w => w.EquipAccount.WorkShopId == workShopId);
            var processId = this.ProcessId;
            if (processId.HasValue)
                query.Where(w => w.EquipAccount.ProcessId == processId);
            // Paging is applied after ordering by OrderInfoList, and LoadWithViewProperty fills
            // view-only properties such as names taken from references.
            return query.OrderBy(this.OrderInfoList).ToList(this.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
