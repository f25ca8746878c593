/*
 * Defines a supply-side filter condition: every field of MrpWhere plus a parent reference to an
 * MrpAssignProjectDetail, stored in table APS_MRP_SUPPLY_WHERE. The entity property is registered
 * on the id property, so both describe one parent link.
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
    [Label("Mrp供应筛选")]
    public class MrpSupplyWhere : MrpWhere
    {
        #region ParentId 父表id值

        /// <summary>
        /// 供应项目详情表MrpAssignProjectDetail的外键引用属性
        /// </summary>
        public static readonly IRefIdProperty MrpAssignProjectDetailIdProperty = P<MrpSupplyWhere>.RegisterRefId(e => e.MrpAssignProjectDetailId, ReferenceType.Parent);

        /// <summary>
        /// 供应项目详情表MrpAssignProjectDetail的外键Id
        /// </summary>
        public double MrpAssignProjectDetailId
        {
            // Read as a double, matching the parentId taken by
            // MrpAssignProjectService.GetMrpSupplyWhereList.
            get { return (double)GetRefId(MrpAssignProjectDetailIdProperty); }
            set { SetRefId(MrpAssignProjectDetailIdProperty, value); }
        }


        /// <summary>
        /// 供应项目详情表MrpAssignProjectDetail父实体
        /// </summary>
        public static readonly RefEntityProperty<MrpAssignProjectDetail> MrpAssignProjectDetailProperty = P<MrpSupplyWhere>.RegisterRef(e => e.MrpAssignProjectDetail, MrpAssignProjectDetailIdProperty);
        /// <summary>
        /// 供应项目详情表MrpAssignProjectDetail父实体
        /// </summary>
        public MrpAssignProjectDetail MrpAssignProjectDetail
        {
            // Goes through MrpAssignProjectDetailProperty, which is registered on
            // MrpAssignProjectDetailIdProperty, so it shares one reference with
            // MrpAssignProjectDetailId.
            get { return GetRefEntity(MrpAssignProjectDetailProperty); }
            set { SetRefEntity(MrpAssignProjectDetailProperty, value); }
        }

        #endregion


    }

    #region 自定义扩展
    class MrpSupplyWhereConfig : EntityConfig<MrpSupplyWhere>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_MRP_SUPPLY_WHERE").MapAllProperties();
            // The TargetType column length has to be set in this derived config as well.
            // MrpWhereConfig uses the same 4000 for the base table.
            Meta.Property(MrpWhere.TargetTypeProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
    #endregion
}
