/*
 * Defines an enterprise-level record that links a department to a cost center, stored in the
 * RES_ENTERPRISE table, together with its metadata configuration. Each public property reads and
 * writes through a static registered property descriptor, so the framework holds the values
 * instead of backing fields. Level and CostCenter are reference pairs: an id property stores the
 * key, and a ref property resolves the referenced entity from that key. LevelType is a view value
 * taken from the referenced level's Type, so it depends on LevelId pointing at an existing
 * EnterpriseLevel.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.CostCenters;

namespace CYVIVO.Resources.Enterprises
{
    /// <summary>
    /// 部门与成本中心关联关系
    /// </summary>
    [RootEntity, Label("部门与成本中心关联关系"), DisplayMember(nameof(Name))]
    [Serializable]
    [ConditionQueryType(typeof(PartShopLineCriteria))]
    public class PartShopLine : DataEntity
    {
        /// <summary>
        /// Leaves every property unset; values come in through the setters or from the framework
        /// when a row is loaded.
        /// </summary>
        public PartShopLine()
        {
        }

        /// <summary>
        /// 库存组织名称属性
        /// </summary>
        [Label("库存组织")]
        public static readonly Property<Int32?> InvOrgIdProperty = P<PartShopLine>.Register(e => e.InvOrgId);

        /// <summary>
        /// 库存组织名称
        /// </summary>
        public Int32? InvOrgId
        {
            // Nullable, so an unassigned inventory organization reads back as null rather than
            // zero.
            get { return GetProperty(InvOrgIdProperty); }
            set { SetProperty(InvOrgIdProperty, value); }
        }

        /// <summary>
        /// 编码属性
        /// </summary>
        [Label("编码"), Required]
        public static readonly Property<string> CodeProperty = P<PartShopLine>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            // The Required attribute on CodeProperty makes this a mandatory value, and Name below
            // carries the same attribute.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// 名称属性
        /// </summary>
        [Label("名称"), Required]
        public static readonly Property<string> NameProperty = P<PartShopLine>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        /// <summary>
        /// 层级标识属性
        /// </summary>
        [Label("层级")]
        public static readonly IRefIdProperty LevelIdProperty = P<PartShopLine>.RegisterRefId<double>(e => e.LevelId);

        /// <summary>
        /// 层级标识
        /// </summary>
        public double LevelId
        {
            // A non-nullable id read through GetRefId, so every link record is expected to name a
            // level; CostCenterId, by contrast, may be empty.
            get { return GetRefId(LevelIdProperty); }
            set { SetRefId(LevelIdProperty, value); }
        }
        /// <summary>
        /// 层级属性
        /// </summary>
        [Label("层级")]
        public static readonly RefEntityProperty<EnterpriseLevel> LevelProperty = P<PartShopLine>.RegisterRef<EnterpriseLevel>(e => e.Level, LevelIdProperty);

        /// <summary>
        /// 层级
        /// </summary>
        public EnterpriseLevel Level
        {
            // Resolved from LevelIdProperty, so setting Level and setting LevelId describe the
            // same reference.
            get { return GetRefEntity(LevelProperty); }
            set { SetRefEntity(LevelProperty, value); }
        }
        /// <summary>
        /// 成本中心标识属性
        /// </summary>
        [Label("成本中心")]
        public static readonly IRefIdProperty CostCenterIdProperty = P<PartShopLine>.RegisterRefId<double>(e => e.CostCenterId);

        /// <summary>
        /// 成本中心标识
        /// </summary>
        public Double? CostCenterId
        {
            // Registered like LevelId but read through the nullable accessors, so a record can
            // have no cost center and then returns null here.
            get { return GetRefNullableId(CostCenterIdProperty); }
            set { SetRefNullableId(CostCenterIdProperty, value); }
        }
        /// <summary>
        /// 成本中心属性
        /// </summary>
        public static readonly RefEntityProperty<CostCenter> CostCenterProperty = P<PartShopLine>.RegisterRef<CostCenter>(e => e.CostCenter, CostCenterIdProperty);

        /// <summary>
        /// 成本中心
        /// </summary>
        public CostCenter CostCenter
        {
            get { return GetRefEntity(CostCenterProperty); }
            set { SetRefEntity(CostCenterProperty, value); }
        }
        /// <summary>
        /// 类型属性
        /// </summary>
        [Label("类型")]
        public static readonly Property<EnterpriseType> LevelTypeProperty = P<PartShopLine>.RegisterView(e => e.LevelType, p => p.Level.Type);

        /// <summary>
        /// 上级类型属性
        /// </summary>
        public EnterpriseType LevelType
        {
            // Its value is declared as Level.Type, so it follows whichever level LevelId currently
            // points to.
            get { return GetProperty(LevelTypeProperty); }
            set { SetProperty(LevelTypeProperty, value); }
        }
    }
    /// <summary>
    /// 部门与成本中心关联关系的配置类型
    /// </summary>
    internal class PartShopLineConfig : EntityConfig<PartShopLine>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // Maps every registered property above onto a column of RES_ENTERPRISE.
            Meta.MapTable("RES_ENTERPRISE").MapAllProperties();
            // Turns off the inventory-organization feature for this entity; InvOrgId still remains
            // one of the mapped columns.
            Meta.DisableInvOrg();

            // Enables phantoms for this entity once the table mapping is in place.
            Meta.EnablePhantoms();
        }
    }
}
