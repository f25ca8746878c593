/*
 * Defines the persisted sort rule: the property to order by, its display name, the direction as an
 * OrderType and an int priority, all marked Required. MrpSupplySort inherits these four fields and
 * adds its parent link. MrpSortConfig maps this base entity to table MrpSort.
 */
using System;

using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Serialization;
using CYVIVO.APS.Common.Expressions;

namespace CYVIVO.APS.Kitting.MrpAssignProjects
{
    [Serializable]
    [RootEntity]
    [Label("MRP排序基类")]
    public class MrpSort : DataEntity
    {

        #region Property 属性

        /// <summary>
        /// 属性
        /// </summary>
        [Label("属性")]
        [Required]
        public static readonly Property<string> PropertyProperty = P<MrpSort>.Register(e => e.Property);
        public string Property
        {
            get { return GetProperty(PropertyProperty); }
            set { SetProperty(PropertyProperty, value); }
        }

        /// <summary>
        /// 属性名称
        /// </summary>
        [Label("属性名称")]
        [Required]
        public static readonly Property<string> PropertyNameProperty = P<MrpSort>.Register(e => e.PropertyName);
        public string PropertyName
        {
            get { return GetProperty(PropertyNameProperty); }
            set { SetProperty(PropertyNameProperty, value); }
        }

        /// <summary>
        /// 排序类型
        /// </summary>
        [Label("排序类型")]
        [Required]
        public static readonly Property<OrderType> OrderByTypeProperty = P<MrpSort>.Register(e => e.OrderByType);
        /// <summary>
        /// Its values and labels are the rows listed by MrpAssignProjectService.GetOrderTypeLabel.
        /// </summary>
        public OrderType OrderByType
        {
            get { return GetProperty(OrderByTypeProperty); }
            set { SetProperty(OrderByTypeProperty, value); }
        }

        /// <summary>
        /// 优先级
        /// </summary>
        [Required]
        [Label("优先级")]
        public static readonly Property<int> PriorityProperty = P<MrpSort>.Register(e => e.Priority);
        /// <summary>
        /// An int, so it can never be null, unlike the string fields above.
        /// </summary>
        public int Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }
        #endregion
    }

    #region 自定义扩展
    class MrpSortConfig : EntityConfig<MrpSort>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {            
            // MapAllProperties is chained onto MapTable, so all four registered properties above
            // map into table MrpSort.
            Meta.MapTable("MrpSort").MapAllProperties();
            // EnableSort is set here but not in MrpSupplySortConfig, which configures the derived
            // entity on its own.
            Meta.EnableSort();
            Meta.EnablePhantoms();
        }
    }
    #endregion
}
