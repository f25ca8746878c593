using CYVIVO.Domain;
using System;

namespace CYVIVO.Equipments.EquipmentCards
{
    /// <summary>
    /// 设备卡片（编码规则）的服务
    /// </summary>
    public class EquipmentCardController : DomainController
    {
        /// <summary>
        /// 按查询条件取设备编码规则
        /// </summary>
        public virtual EntityList<EquipNumberRule> CriteriaEquipNumberRule(EquipNumberRuleCriteria criteria)
        {
            var query = Query<EquipNumberRule>();
            if (!string.IsNullOrEmpty(criteria.EquipType))
                query.Where(p => p.EquipType.TypeCode.Contains(criteria.EquipType) || p.EquipType.TypeName.Contains(criteria.EquipType));
            if (!string.IsNullOrEmpty(criteria.TypeCategory))
                query.Where(p => p.TypeCategory == criteria.TypeCategory);
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
