/*
 * Reads repair orders in two ways. The first is a general search that adds one AND condition for
 * each set field of RepairCriteria. The second lists the orders waiting for production scoring,
 * optionally limited to one workshop, meaning the department that owns the equipment. Both
 * eager-load view properties.
 */
using CYVIVO.Domain;
using CYVIVO.EMS.Repairs.Manages;
using System;

namespace CYVIVO.EMS.Repairs
{
    /// <summary>
    /// 维修单的查询
    /// </summary>
    public partial class RepairController
    {
        /// <summary>
        /// 按查询条件取维修单
        /// </summary>
        public virtual EntityList<Repair> GetRepairsByCriteria(RepairCriteria criteria)
        {
            // Conditions are added to this query one by one, and with no criteria set it returns
            // all repairs, subject to paging.
            var query = Query<Repair>();
            // A null department or process adds no condition.
            if (criteria.EquipDeptId.HasValue)
                query.Where(p => p.EquipDeptId == criteria.EquipDeptId);
            if (criteria.ProcessId.HasValue)
                query.Where(p => p.ProcessId == criteria.ProcessId);
            // A substring match on either the equipment code or the equipment name, so "pump"
            // matches either field. Null or empty skips the filter.
            if (!criteria.Equip.IsNullOrEmpty())
                query.Where(p => p.Equipment.Code.Contains(criteria.Equip) || p.Equipment.Name.Contains(criteria.Equip));
            // A substring match on the repair number.
            if (!criteria.RepairNo.IsNullOrEmpty())
                query.Where(p => p.No.Contains(criteria.RepairNo));
            if (criteria.State.HasValue)
                query.Where(p => p.State == criteria.State);
            if (criteria.Type.HasValue)
                query.Where(p => p.Type == criteria.Type);
            // Each end of the CreateDate range applies on its own and is inclusive. A null range
            // or a missing bound adds no condition.
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            // The criteria's ordering and paging are applied last.
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 车间（设备所属部门）待生产评分的维修单；不指定车间时取全部
        /// </summary>
        public virtual EntityList<Repair> GetRepairByWorkShopId(double? workShopId)
        {
            // Only orders in the ScoreSC state are included.
            var query = Query<Repair>().Where(p => p.State == RepairState.ScoreSC);
            // With a null workShopId every workshop is included.
            if (workShopId.HasValue)
                query.Where(p => p.EquipDeptId == workShopId.Value);
            // Ordered by ApplyTime with oldest first, and with null paging, so every matching
            // order is returned.
            return query.OrderBy(p => p.ApplyTime).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
