/*
 * Declares the resource-group root entity. Each field is registered once as a static
 * managed-property descriptor, and each instance property reads or writes its value through that
 * descriptor. Plain values go through GetProperty/SetProperty, and links go through
 * GetRefId/SetRefId and GetRefEntity/SetRefEntity. The factory and process-tech-type links are
 * each stored as an id plus an entity reference registered against that id. Detail and
 * capacity-set children are lazily loaded lists. Two read-only names are view properties taken
 * from the referenced entities, and ResourceGroupConfig maps the whole entity to its table.
 */
using CYVIVO.APS.Common;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechTypes;
using System;

namespace CYVIVO.APS.Common.ResourceGroups
{
    /// <summary>
    /// 资源组
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [DisplayMember(nameof(Name))]
    [Label("生产资源组")]
    public class ResourceGroup: DataEntity
    {
        #region 属性

        /// <summary>
        /// 编码属性
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<ResourceGroup>.Register(e => e.Code);
        /// <summary>
        /// 名称属性
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(200)]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<ResourceGroup>.Register(e => e.Name);
        /// <summary>
        /// 备注属性
        /// </summary>
        [MaxLength(2000)]
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ResourceGroup>.Register(e => e.Remark);
        /// <summary>
        /// 资源组明细属性
        /// </summary>
        public static readonly ListProperty<EntityList<ResourceGroupDetail>> ResourceGroupDetialListProperty = P<ResourceGroup>.RegisterList(e => e.ResourceGroupDetialList);

        /// <summary>
        /// 所属工厂属性
        /// </summary>
        [Label("所属工厂")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<ResourceGroup>.RegisterRefId(e => e.EnterpriseId, ReferenceType.Normal);

        /// <summary>
        /// 所属工厂属性
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<ResourceGroup>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);

        /// <summary>
        /// 制程工艺类型属性
        /// </summary>
        [Label("制程工艺类型")]
        public static readonly IRefIdProperty ProcessTechTypeIdProperty = P<ResourceGroup>.RegisterRefId(e => e.ProcessTechTypeId, ReferenceType.Normal);

        /// <summary>
        /// 制程工艺类型属性
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechType> ProcessTechTypeProperty = P<ResourceGroup>.RegisterRef(e => e.ProcessTechType, ProcessTechTypeIdProperty);

        /// <summary>
        /// 产能上限属性
        /// </summary>
        [Label("产能上限(%)")]
        public static readonly Property<decimal> CapacityUpperLimitProperty = P<ResourceGroup>.Register(e => e.CapacityUpperLimit);
        /// <summary>
        /// 日均时长属性
        /// </summary>
        [Label("日均时长(H)")]
        public static readonly Property<decimal?> CapacityAverageProperty = P<ResourceGroup>.Register(e => e.CapacityAverage);
        /// <summary>
        /// 优先级属性
        /// </summary>
        [Label("优先级")]
        public static readonly Property<int?> PriorityProperty = P<ResourceGroup>.Register(e => e.Priority);
        /// <summary>
        /// 组别属性
        /// </summary>
        [Label("组别")]
        public static readonly Property<string> GroupValueProperty = P<ResourceGroup>.Register(e => e.GroupValue);
        /// <summary>
        /// 负载算法属性
        /// </summary>
        [Label("负载算法")]
        public static readonly Property<LoadAlgorithm> LoadAlgorithmProperty = P<ResourceGroup>.Register(e => e.LoadAlgorithm);
        /// <summary>
        /// 产能设置列表属性
        /// </summary>
        public static readonly ListProperty<EntityList<CapacitySet>> CapacitySetListProperty = P<ResourceGroup>.RegisterList(e => e.CapacitySetList);


        /// <summary>
        /// 制程工艺类型名称属性
        /// </summary>
        [Label("制程工艺类型名称")]
        public static readonly Property<string> ProcessTechTypeNameProperty = P<ResourceGroup>.RegisterView(e => e.ProcessTechTypeName,p=>p.ProcessTechType.Name);

        /// <summary>
        /// 所属工厂名称
        /// </summary>
        [Label("所属工厂名称")]
        public static readonly Property<string> FactoryNameProperty = P<ResourceGroup>.RegisterView(e => e.FactoryName, p => p.Enterprise.Name);




        /// <summary>
        /// 编码属性设置
        /// </summary>
        public string Code
        {
            // Code's descriptor carries Required, NotDuplicate and MaxLength(80).
            // ResourceGroupConfig sets its column length to 160.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// 名称属性设置
        /// </summary>
        public string Name
        {
            // Name is likewise required and not duplicated. It is capped at 200 on the entity and
            // 400 in the column mapping.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        /// <summary>
        /// 备注属性设置
        /// </summary>
        public string Remark
        {
            // Remark is optional. It is capped at 2000 on the entity and 4000 in the column
            // mapping.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }


        /// <summary>
        /// 资源组明细列表
        /// </summary>
        public EntityList<ResourceGroupDetail> ResourceGroupDetialList
        {
            // There is no setter, so the detail list comes only from GetLazyList on its list
            // descriptor and cannot be replaced through this property.
            get => GetLazyList(ResourceGroupDetialListProperty); 
        }

        /// <summary>
        /// 所属工厂属性设置
        /// </summary>
        public double EnterpriseId
        {
            // Raw id of the factory. EnterpriseProperty is registered against this id's
            // descriptor, so the id and the Enterprise reference describe the same link.
            get { return GetRefId(EnterpriseIdProperty); }
            set { SetRefId(EnterpriseIdProperty, value); }
        }

        /// <summary>
        /// 所属工厂属性设置
        /// </summary>
        public Enterprise Enterprise
        {
            // Entity form of the factory link, registered with EnterpriseIdProperty as its id.
            // FactoryName reads this entity's Name.
            get { return GetRefEntity(EnterpriseProperty); }
            set { SetRefEntity(EnterpriseProperty, value); }
        }

        /// <summary>
        /// 制程工艺类型属性设置
        /// </summary>
        public double ProcessTechTypeId
        {
            // Process-tech-type id, paired with the ProcessTechType reference in the same way as
            // the factory id and entity.
            get { return GetRefId(ProcessTechTypeIdProperty); }
            set { SetRefId(ProcessTechTypeIdProperty, value); }
        }

        /// <summary>
        /// 制程工艺类型属性设置
        /// </summary>
        public ProcessTechType ProcessTechType
        {
            // Entity form of the process-tech-type link. ProcessTechTypeName reads this entity's
            // Name.
            get { return GetRefEntity(ProcessTechTypeProperty); }
            set { SetRefEntity(ProcessTechTypeProperty, value); }
        }

        /// <summary>
        /// 产能上限属性设置
        /// </summary>
        public decimal CapacityUpperLimit
        {
            // A non-nullable decimal, so it always yields a value even when never set. Its label
            // marks it as a percentage.
            get { return GetProperty(CapacityUpperLimitProperty); }
            set { SetProperty(CapacityUpperLimitProperty, value); }
        }
        /// <summary>
        /// 日均时长属性设置
        /// </summary>
        public decimal? CapacityAverage
        {
            // Nullable, unlike CapacityUpperLimit. Its label gives hours as the unit.
            get { return GetProperty(CapacityAverageProperty); }
            set { SetProperty(CapacityAverageProperty, value); }
        }
        /// <summary>
        /// 优先级属性设置
        /// </summary>
        public int? Priority
        {
            // Nullable int. No range attribute is declared on its descriptor.
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }
        /// <summary>
        /// 组别属性设置
        /// </summary>
        public string GroupValue
        {
            // A free string with no length attribute on its descriptor.
            get { return GetProperty(GroupValueProperty); }
            set { SetProperty(GroupValueProperty, value); }
        }
        /// <summary>
        /// 负载算法属性设置
        /// </summary>
        public LoadAlgorithm LoadAlgorithm
        {
            // Stored through the same GetProperty/SetProperty pair as the plain values.
            get { return GetProperty(LoadAlgorithmProperty); }
            set { SetProperty(LoadAlgorithmProperty, value); }
        }

        /// <summary>
        /// 产能设置列表
        /// </summary>
        public EntityList<CapacitySet> CapacitySetList
        {
            // Capacity-set children of this group, loaded lazily. The getter is the only accessor.
            get => GetLazyList(CapacitySetListProperty);
        }

        /// <summary>
        /// 制程工艺类型名称
        /// </summary>
        public string ProcessTechTypeName
        {
            // Read-only view value registered from ProcessTechType.Name, with no setter.
            get { return GetProperty(ProcessTechTypeNameProperty); }
        }

        /// <summary>
        /// 所属工厂名称
        /// </summary>
        public string FactoryName
        {
            // Read-only view value registered from Enterprise.Name, with no setter.
            get { return GetProperty(FactoryNameProperty); }
        }

        #endregion


    }
}
