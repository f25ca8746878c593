/*
 * Defines a supply-side sort rule: the fields of MrpSort plus a parent reference to an
 * MrpAssignProjectDetail, stored in table APS_MRP_SUPPLY_SORT. The id property and the entity
 * property describe one reference, because the entity property is registered on the id property.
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
    [ChildEntity]
    [Label("Mrp供应排序")]
    public class MrpSupplySort : MrpSort
    {
        #region ParentId 父表id值

        /// <summary>
        /// 供应项目详情表MrpAssignProjectDetail的外键引用属性
        /// </summary>
        public static readonly IRefIdProperty MrpAssignProjectDetailIdProperty = P<MrpSupplySort>.RegisterRefId(e => e.MrpAssignProjectDetailId, ReferenceType.Parent);

        /// <summary>
        /// 供应项目详情表MrpAssignProjectDetail的外键Id
        /// </summary>
        public double MrpAssignProjectDetailId
        {
            // Read as a double, the same type as the parentId passed to
            // MrpAssignProjectService.GetMrpSupplySortList.
            get { return (double)GetRefId(MrpAssignProjectDetailIdProperty); }
            set { SetRefId(MrpAssignProjectDetailIdProperty, value); }
        }


        /// <summary>
        /// 供应项目详情表MrpAssignProjectDetail父实体
        /// </summary>
        public static readonly RefEntityProperty<MrpAssignProjectDetail> MrpAssignProjectDetailProperty = P<MrpSupplySort>.RegisterRef(e => e.MrpAssignProjectDetail, MrpAssignProjectDetailIdProperty);
        /// <summary>
        /// 供应项目详情表MrpAssignProjectDetail父实体
        /// </summary>
        public MrpAssignProjectDetail MrpAssignProjectDetail
        {
            // Reads and writes go through MrpAssignProjectDetailProperty, which was registered on
            // MrpAssignProjectDetailIdProperty, so this property and MrpAssignProjectDetailId
            // share one reference.
            get { return GetRefEntity(MrpAssignProjectDetailProperty); }
            set { SetRefEntity(MrpAssignProjectDetailProperty, value); }
        }

        #endregion


    }

    #region 自定义扩展
    class MrpSupplySortConfig : EntityConfig<MrpSupplySort>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {   
            // Maps to its own table rather than the base table MrpSort. Unlike MrpSortConfig, this
            // config does not call EnableSort.
            Meta.MapTable("APS_MRP_SUPPLY_SORT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
    #endregion
}
