/*
 * Defines the enterprise model. Enterprise nodes are stored as a tree in RES_ENTERPRISE, and each
 * node points to an EnterpriseLevel whose EnterpriseType decides whether it is a factory,
 * department, workshop, line or another kind. LevelType is a read-only view of that type, so
 * filtering or showing a node's kind needs no field on the node itself. Both entities carry an
 * inventory organization id. The enum fixes the stored integers and adds alias names that share
 * values with its main members.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.CostCenters;

namespace CYVIVO.Resources.Enterprises
{
    /// <summary>
    /// 企业模型：工厂、部门、车间、线体等组成的树（上级节点为 TreePId）
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("企业模型")]
    [DisplayMember("Name")]
    [QueryMembers("Code", "Name")]
    public class Enterprise : DataEntity
    {
        /// <summary>
        /// 库存组织
        /// </summary>
        [Label("库存组织")]
        public static readonly Property<int?> InvOrgIdProperty = P<Enterprise>.Register(e => e.InvOrgId);
        /// <summary>
        /// Nullable int, unlike the double ids used for references. It is a plain column, not a
        /// link to another entity.
        /// </summary>
        public int? InvOrgId
        {
            get { return GetProperty(InvOrgIdProperty); }
            set { SetProperty(InvOrgIdProperty, value); }
        }

        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        [Required]
        public static readonly Property<string> CodeProperty = P<Enterprise>.Register(e => e.Code);
        /// <summary>
        /// Code is required but, unlike the Employee and WorkGroup codes, not marked NotDuplicate.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        [Required]
        public static readonly Property<string> NameProperty = P<Enterprise>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 层级
        /// </summary>
        [Label("层级")]
        public static readonly IRefIdProperty LevelIdProperty = P<Enterprise>.RegisterRefId(e => e.LevelId, ReferenceType.Normal);
        public double LevelId
        {
            // Non-nullable: every node must have a level, because its kind is read from that
            // level.
            get { return (double)GetRefId(LevelIdProperty); }
            set { SetRefId(LevelIdProperty, value); }
        }
        public static readonly RefEntityProperty<EnterpriseLevel> LevelProperty = P<Enterprise>.RegisterRef(e => e.Level, LevelIdProperty);
        public EnterpriseLevel Level
        {
            get { return GetRefEntity(LevelProperty); }
            set { SetRefEntity(LevelProperty, value); }
        }

        /// <summary>
        /// 层级类型（取自层级）
        /// </summary>
        [Label("类型")]
        public static readonly Property<EnterpriseType> LevelTypeProperty = P<Enterprise>.RegisterView(e => e.LevelType, p => p.Level.Type);
        /// <summary>
        /// RegisterView derives the value from Level.Type, and there is no setter. Changing a
        /// node's kind therefore means pointing it at another level or changing the level itself.
        /// </summary>
        public EnterpriseType LevelType
        {
            get { return GetProperty(LevelTypeProperty); }
        }

        /// <summary>
        /// 成本中心（部门可关联一个成本中心）
        /// </summary>
        [Label("成本中心")]
        public static readonly IRefIdProperty CostCenterIdProperty = P<Enterprise>.RegisterRefId(e => e.CostCenterId, ReferenceType.Normal);
        public double? CostCenterId
        {
            get { return GetRefNullableId(CostCenterIdProperty); }
            set { SetRefNullableId(CostCenterIdProperty, value); }
        }
        public static readonly RefEntityProperty<CostCenter> CostCenterProperty = P<Enterprise>.RegisterRef(e => e.CostCenter, CostCenterIdProperty);
        public CostCenter CostCenter
        {
            get { return GetRefEntity(CostCenterProperty); }
            set { SetRefEntity(CostCenterProperty, value); }
        }
    }

    /// <summary>
    /// 企业模型实体配置
    /// </summary>
    internal class EnterpriseConfig : EntityConfig<Enterprise>
    {
        protected override void ConfigMeta()
        {
            // 与 PartShopLine 共用一张表；库存组织是普通列
            Meta.MapTable("RES_ENTERPRISE").MapAllProperties();
            // Tree support is enabled for this entity after its table mapping.
            Meta.SupportTree();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 企业模型层级：每个库存组织定义自己的层级，层级的类型决定节点是工厂、车间还是线体
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("企业模型层级")]
    [DisplayMember("Name")]
    public class EnterpriseLevel : DataEntity
    {
        /// <summary>
        /// 库存组织
        /// </summary>
        [Label("库存组织")]
        public static readonly Property<int?> InvOrgIdProperty = P<EnterpriseLevel>.Register(e => e.InvOrgId);
        public int? InvOrgId
        {
            get { return GetProperty(InvOrgIdProperty); }
            set { SetProperty(InvOrgIdProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<EnterpriseLevel>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 类型
        /// </summary>
        [Label("类型")]
        public static readonly Property<EnterpriseType> TypeProperty = P<EnterpriseLevel>.Register(e => e.Type);
        /// <summary>
        /// This is the field AuthorizedFactories compares, through Enterprise.Level, with Factory.
        /// </summary>
        public EnterpriseType Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }
    }

    internal class EnterpriseLevelConfig : EntityConfig<EnterpriseLevel>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("RES_ENTERPRISE_LEVEL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 企业模型层级类型。值按整数保存；部门、车间、线体与 PartShopLineType 取相同的值
    /// </summary>
    public enum EnterpriseType
    {
        /// <summary>
        /// The integer is what gets stored, so renumbering a member would change the meaning of
        /// existing rows.
        /// </summary>
        [Label("内部组织")]
        InnerOc = 1,
        /// <summary>
        /// Factory is the value the factory permission queries filter on.
        /// </summary>
        [Label("工厂")]
        Factory = 3,
        [Label("部门")]
        Department = 4,
        [Label("车间")]
        WorkShop = 5,
        [Label("线体")]
        Line = 6,
        [Label("缝制工厂")]
        SewFactory = 8,
        [Label("计划工厂")]
        PlanFactory = 9,

        // 调用方使用的别名，与上面的值相同
        Facility = Factory,
        /// <summary>
        /// Each alias has the same value as its main member, so the two compare equal. Turning such
        /// a value back into a name, as ToString does, may return either name, because .NET does
        /// not fix which name it picks for duplicate values.
        /// </summary>
        工厂 = Factory,
        部门 = Department,
        车间 = WorkShop,
        产线 = Line,
    }
}
