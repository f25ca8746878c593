/*
 * Query entity for listing equipment code rules by equipment type text, type category and creation
 * date range; Fetch hands the whole criteria object to
 * EquipmentCardController.CriteriaEquipNumberRule, which produces the result list.
 */
using CYVIVO.MetaModel;
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.Equipments.EquipmentCards
{
    /// <summary>
    /// 设备编码规则查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("设备编码规则查询实体")]
    public partial class EquipNumberRuleCriteria : Domain.Criteria
    {

        /// <summary>
        /// 设备类型
        /// </summary>
        [Label("设备类型")]
        public static readonly Property<string> EquipTypeProperty = P<EquipNumberRuleCriteria>.Register(e => e.EquipType);
        /// <summary>
        /// A string here, whereas EquipNumberRule references EquipType by id, so matching this text
        /// against rules is left to the controller query.
        /// </summary>
        public string EquipType
        {
            get { return GetProperty(EquipTypeProperty); }
            set { this.SetProperty(EquipTypeProperty, value); }
        }

        /// <summary>
        /// 设备类别
        /// </summary>
        [Label("设备类别")]
        public static readonly Property<string> TypeCategoryProperty = P<EquipNumberRuleCriteria>.Register(e => e.TypeCategory);
        public string TypeCategory
        {
            get { return GetProperty(TypeCategoryProperty); }
            set { this.SetProperty(TypeCategoryProperty, value); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<EquipNumberRuleCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建时间
        /// </summary>
        public CYVIVO.ObjectModel.DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }

        protected override Domain.EntityList Fetch()
        {
            // Resolved from AppRuntime.Service on every fetch and given this criteria instance, so
            // all filter values set above reach the query.
            return AppRuntime.Service.Resolve<EquipmentCardController>().CriteriaEquipNumberRule(this);
        }
    }
}
