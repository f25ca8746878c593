/*
 * Defines WipResource, a production resource, and the enums it stores. It holds code, name,
 * quantity, state, source, type and scheduling fields, plus references to a workshop, a factory, a
 * preload enterprise, a process tech type and a calendar scheme. Most values are registered static
 * Property fields accessed through GetProperty and SetProperty. Reference ids use RegisterRefId
 * with nullable getters, each paired with a RegisterRef navigation property, and WorkShopName is a
 * read-only view of the workshop's name. The controllers filter on ResourceState, SourceType,
 * ProcessTechTypeId and SchemeId, and sort on Code.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.CalendarSchemes;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechTypes;

namespace CYVIVO.Resources.WipResources
{
    /// <summary>
    /// 生产资源（设备、机台、产线等）
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("生产资源")]
    [DisplayMember("Name")]
    [QueryMembers("Code", "Name")]
    public class WipResource : DataEntity
    {
        /// <summary>
        /// 资源类型的数据字典（Catalog）编码
        /// </summary>
        public const string ResourceTypeString = "ResourceType";

        /// <summary>
        /// 资源状态的常用取值
        /// </summary>
        public static class ResourceStateEnum
        {
            /// <summary>
            /// 可用
            /// </summary>
            public const ResourceState Available = ResourceState.Enabled;
        }

        /// <summary>
        /// 资源来源类型的常用取值
        /// </summary>
        public static class SourceTypeEnum
        {
            /// <summary>
            /// 设备
            /// </summary>
            public const SyncSourceType Device = SyncSourceType.Device;

            /// <summary>
            /// 开始工作中心
            /// </summary>
            public const SyncSourceType BeginWorkCenter = SyncSourceType.BeginWorkCenter;
        }

        #region 编码、名称
        /// <summary>
        /// Code is required, unique by NotDuplicate and at most 80 characters long.
        /// GetWipResourceByCode and GetScheResourceByResCode look up a single resource by it.
        /// </summary>
        [Label("编码")]
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        public static readonly Property<string> CodeProperty = P<WipResource>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// Name is limited to 200 characters and carries no NotDuplicate attribute, so a lookup by
        /// name may see several matches.
        /// </summary>
        [Label("名称")]
        [Required]
        [MaxLength(200)]
        public static readonly Property<string> NameProperty = P<WipResource>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        #endregion

        #region 数量、状态、类型
        /// <summary>
        /// 资源数量（并行能力）
        /// </summary>
        [Label("数量")]
        public static readonly Property<int> QtyProperty = P<WipResource>.Register(e => e.Qty);
        public int Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// SetState writes this property. GetEnableWipResourceList and
        /// GetWipResourcesByProcessTechTypeId keep only resources where it equals Enabled.
        /// </summary>
        [Label("资源状态")]
        public static readonly Property<ResourceState> ResourceStateProperty = P<WipResource>.Register(e => e.ResourceState);
        public ResourceState ResourceState
        {
            get { return GetProperty(ResourceStateProperty); }
            set { SetProperty(ResourceStateProperty, value); }
        }

        /// <summary>
        /// 资源类型，取自数据字典 ResourceTypeString 的明细编码
        /// </summary>
        [Label("资源类型")]
        public static readonly Property<string> ResourceTypeProperty = P<WipResource>.Register(e => e.ResourceType);
        /// <summary>
        /// A free string holding a detail code of the ResourceTypeString catalog. No attribute on
        /// this property checks the code against that catalog.
        /// </summary>
        public string ResourceType
        {
            get { return GetProperty(ResourceTypeProperty); }
            set { SetProperty(ResourceTypeProperty, value); }
        }

        [Label("来源类型")]
        public static readonly Property<SyncSourceType> SourceTypeProperty = P<WipResource>.Register(e => e.SourceType);
        /// <summary>
        /// GetWipResource(id, sourceType) and the state and source list query filter on this value.
        /// The nested SourceTypeEnum constants equal SyncSourceType.Device and
        /// SyncSourceType.BeginWorkCenter.
        /// </summary>
        public SyncSourceType SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }

        /// <summary>
        /// 来源Id（如来源设备）
        /// </summary>
        [Label("来源")]
        public static readonly Property<double?> SourceIdProperty = P<WipResource>.Register(e => e.SourceId);
        /// <summary>
        /// A plain nullable double rather than a registered reference, so there is no navigation
        /// property to the source record.
        /// </summary>
        public double? SourceId
        {
            get { return GetProperty(SourceIdProperty); }
            set { SetProperty(SourceIdProperty, value); }
        }

        [Label("算法标识")]
        public static readonly Property<AlgorithmMarking> AlgorithmMarkingProperty = P<WipResource>.Register(e => e.AlgorithmMarking);
        public AlgorithmMarking AlgorithmMarking
        {
            get { return GetProperty(AlgorithmMarkingProperty); }
            set { SetProperty(AlgorithmMarkingProperty, value); }
        }

        [Label("自动化类型")]
        public static readonly Property<AutomationType?> AutomationTypeProperty = P<WipResource>.Register(e => e.AutomationType);
        /// <summary>
        /// Nullable, so an unset type (null) stays distinct from AutomationType.Manual, whose value
        /// is 0.
        /// </summary>
        public AutomationType? AutomationType
        {
            get { return GetProperty(AutomationTypeProperty); }
            set { SetProperty(AutomationTypeProperty, value); }
        }

        [Label("是否外协")]
        public static readonly Property<bool> IsOutMadeProperty = P<WipResource>.Register(e => e.IsOutMade);
        public bool IsOutMade
        {
            get { return GetProperty(IsOutMadeProperty); }
            set { SetProperty(IsOutMadeProperty, value); }
        }

        [Label("是否小单")]
        public static readonly Property<bool> IsSmallSingleProperty = P<WipResource>.Register(e => e.IsSmallSingle);
        public bool IsSmallSingle
        {
            get { return GetProperty(IsSmallSingleProperty); }
            set { SetProperty(IsSmallSingleProperty, value); }
        }

        [Label("节拍")]
        public static readonly Property<decimal?> TaktTimeProperty = P<WipResource>.Register(e => e.TaktTime);
        /// <summary>
        /// Nullable decimal, so null stays distinct from a takt time of 0.
        /// </summary>
        public decimal? TaktTime
        {
            get { return GetProperty(TaktTimeProperty); }
            set { SetProperty(TaktTimeProperty, value); }
        }

        [Label("顺序")]
        public static readonly Property<int> SequenceProperty = P<WipResource>.Register(e => e.Sequence);
        public int Sequence
        {
            get { return GetProperty(SequenceProperty); }
            set { SetProperty(SequenceProperty, value); }
        }

        [Label("安全部门")]
        public static readonly Property<string> SecurityDepartmentProperty = P<WipResource>.Register(e => e.SecurityDepartment);
        public string SecurityDepartment
        {
            get { return GetProperty(SecurityDepartmentProperty); }
            set { SetProperty(SecurityDepartmentProperty, value); }
        }
        #endregion

        #region 预装线
        /// <summary>
        /// 启用预装线；启用时必须关联预装线（WipResourceRule）
        /// </summary>
        [Label("启用预装线")]
        public static readonly Property<bool> IsPreloadProperty = P<WipResource>.Register(e => e.IsPreload);
        /// <summary>
        /// Pairs with RecheckEnterpriseId below, the linked preload line, which is referenced as an
        /// Enterprise.
        /// </summary>
        public bool IsPreload
        {
            get { return GetProperty(IsPreloadProperty); }
            set { SetProperty(IsPreloadProperty, value); }
        }

        [Label("关联预装线")]
        public static readonly IRefIdProperty RecheckEnterpriseIdProperty = P<WipResource>.RegisterRefId(e => e.RecheckEnterpriseId, ReferenceType.Normal);
        /// <summary>
        /// Nullable reference to an Enterprise. GetRefNullableId returns null when no preload line
        /// is linked.
        /// </summary>
        public double? RecheckEnterpriseId
        {
            get { return GetRefNullableId(RecheckEnterpriseIdProperty); }
            set { SetRefNullableId(RecheckEnterpriseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Enterprise> RecheckEnterpriseProperty = P<WipResource>.RegisterRef(e => e.RecheckEnterprise, RecheckEnterpriseIdProperty);
        public Enterprise RecheckEnterprise
        {
            get { return GetRefEntity(RecheckEnterpriseProperty); }
            set { SetRefEntity(RecheckEnterpriseProperty, value); }
        }
        #endregion

        #region 车间、工厂、上级资源、负责人
        [Label("车间")]
        public static readonly IRefIdProperty WorkShopIdProperty = P<WipResource>.RegisterRefId(e => e.WorkShopId, ReferenceType.Normal);
        /// <summary>
        /// Workshop and factory both reference Enterprise, and either id may be null.
        /// </summary>
        public double? WorkShopId
        {
            get { return GetRefNullableId(WorkShopIdProperty); }
            set { SetRefNullableId(WorkShopIdProperty, value); }
        }
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<WipResource>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        public Enterprise WorkShop
        {
            get { return GetRefEntity(WorkShopProperty); }
            set { SetRefEntity(WorkShopProperty, value); }
        }

        /// <summary>
        /// RegisterView derives WorkShopName from WorkShop.Name, and the property has no setter.
        /// Controller queries that pass EagerLoadOptions().LoadWithViewProperty() request view
        /// properties like this one.
        /// </summary>
        [Label("车间名称")]
        public static readonly Property<string> WorkShopNameProperty = P<WipResource>.RegisterView(e => e.WorkShopName, p => p.WorkShop.Name);
        public string WorkShopName
        {
            get { return GetProperty(WorkShopNameProperty); }
        }

        [Label("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<WipResource>.RegisterRefId(e => e.FactoryId, ReferenceType.Normal);
        public double? FactoryId
        {
            get { return GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<WipResource>.RegisterRef(e => e.Factory, FactoryIdProperty);
        public Enterprise Factory
        {
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }

        /// <summary>
        /// 上级资源（双轨设备指向其单轨资源）
        /// </summary>
        [Label("上级资源")]
        public static readonly Property<double?> ParentResourceIdProperty = P<WipResource>.Register(e => e.ParentResourceId);
        /// <summary>
        /// Stored as a plain nullable double, not a registered reference, so there is no navigation
        /// property to the parent WipResource.
        /// </summary>
        public double? ParentResourceId
        {
            get { return GetProperty(ParentResourceIdProperty); }
            set { SetProperty(ParentResourceIdProperty, value); }
        }

        /// <summary>
        /// 负责人（员工Id）
        /// </summary>
        [Label("负责人")]
        public static readonly Property<double?> DirectorIdProperty = P<WipResource>.Register(e => e.DirectorId);
        /// <summary>
        /// An employee id kept as a plain value, likewise with no navigation property.
        /// </summary>
        public double? DirectorId
        {
            get { return GetProperty(DirectorIdProperty); }
            set { SetProperty(DirectorIdProperty, value); }
        }
        #endregion

        #region 制程类型、日历方案
        [Label("制程类型")]
        public static readonly IRefIdProperty ProcessTechTypeIdProperty = P<WipResource>.RegisterRefId(e => e.ProcessTechTypeId, ReferenceType.Normal);
        /// <summary>
        /// GetWipResourcesByProcessTechTypeId filters on this id together with
        /// ResourceState.Enabled.
        /// </summary>
        public double? ProcessTechTypeId
        {
            get { return GetRefNullableId(ProcessTechTypeIdProperty); }
            set { SetRefNullableId(ProcessTechTypeIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProcessTechType> ProcessTechTypeProperty = P<WipResource>.RegisterRef(e => e.ProcessTechType, ProcessTechTypeIdProperty);
        public ProcessTechType ProcessTechType
        {
            get { return GetRefEntity(ProcessTechTypeProperty); }
            set { SetRefEntity(ProcessTechTypeProperty, value); }
        }

        /// <summary>
        /// 日历方案
        /// </summary>
        [Label("日历方案")]
        public static readonly IRefIdProperty SchemeIdProperty = P<WipResource>.RegisterRefId(e => e.SchemeId, ReferenceType.Normal);
        /// <summary>
        /// GetResourceSchemeInfos reads this id, and resources with null here produce no
        /// ResourceSchemeInfo.
        /// </summary>
        public double? SchemeId
        {
            get { return GetRefNullableId(SchemeIdProperty); }
            set { SetRefNullableId(SchemeIdProperty, value); }
        }
        public static readonly RefEntityProperty<CalendarScheme> SchemeProperty = P<WipResource>.RegisterRef(e => e.Scheme, SchemeIdProperty);
        public CalendarScheme Scheme
        {
            get { return GetRefEntity(SchemeProperty); }
            set { SetRefEntity(SchemeProperty, value); }
        }
        #endregion
    }

    /// <summary>
    /// 生产资源实体配置
    /// </summary>
    internal class WipResourceConfig : EntityConfig<WipResource>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("RES_WIP_SCHE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 生产资源的来源类型。值按整数保存
    /// </summary>
    public enum SyncSourceType
    {
        /// <summary>
        /// The integer values are what gets stored, so renumbering a member changes the meaning of
        /// rows already saved.
        /// </summary>
        [Label("设备")]
        Device = 0,
        [Label("开始工作中心")]
        BeginWorkCenter = 1,
        [Label("人工录入")]
        Manual = 2,
        [Label("MES企服器新增")]
        Imported = 3,

        // 调用方使用的中文名
        人工录入 = Manual,
        /// <summary>
        /// The aliases share the numeric values of Manual (2) and Imported (3), so each alias
        /// compares equal to its target. For such a value, Enum.ToString may return either name.
        /// </summary>
        MES企服器新增 = Imported,
    }

    /// <summary>
    /// 生产资源状态。值按整数保存
    /// </summary>
    public enum ResourceState
    {
        // 064 的 APS 资源清单和 020 的 SCADA 资源清单都以 1 取可用的资源
        [Label("可用")]
        Enabled = 1,
        /// <summary>
        /// 0 is default(ResourceState), so an uninitialized ResourceState value reads as
        /// Unavailable.
        /// </summary>
        [Label("不可用")]
        Unavailable = 0,

        // 调用方使用的别名，与“可用”相同
        Enable = Enabled,
        /// <summary>
        /// Using, Activated, Available and 上线, like Enable, all equal Enabled (1), so any of them
        /// matches a stored 1. WipResource.ResourceStateEnum.Available is the same value.
        /// </summary>
        Using = Enabled,
        Activated = Enabled,
        Available = Enabled,
        上线 = Enabled,
    }

    /// <summary>
    /// 生产资源的自动化类型
    /// </summary>
    public enum AutomationType
    {
        /// <summary>
        /// Manual is 0, which is the default(AutomationType) value.
        /// </summary>
        [Label("手动")]
        Manual = 0,
        [Label("自动")]
        Automatic = 1,
    }
}
