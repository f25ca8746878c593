/*
 * Defines the equipment account, the master record for one piece of equipment. It holds a code and
 * name, a model, three state values, a use level, a location, organisational links, a photo and a
 * lazily loaded list of unit components. Model code and model name are read-only view properties
 * taken from the referenced EquipModel. Workshop, resource, process, use department and
 * responsible person are optional references with nullable ids. Queries use EquipAccountCriteria,
 * Code is the display member, and the config maps everything to EMS_EQUIP_ACCOUNT with phantoms
 * enabled. CheckPlan and equipment use details refer to these rows by id.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.EMS.Equipments.Models;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Tech.Processs;

namespace CYVIVO.EMS.Equipments.Accounts
{
    /// <summary>
    /// 设备台账
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Code")]
    [ConditionQueryType(typeof(EquipAccountCriteria))]
    [Label("设备台账")]
    public class EquipAccount : DataEntity
    {
        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> CodeProperty = P<EquipAccount>.Register(e => e.Code);
        /// <summary>
        /// Because DisplayMember names Code, this value is what appears wherever the account is
        /// shown as a reference.
        /// </summary>
        public string Code { get { return GetProperty(CodeProperty); } set { SetProperty(CodeProperty, value); } }

        /// <summary>
        /// 设备名称
        /// </summary>
        [Label("设备名称")]
        public static readonly Property<string> NameProperty = P<EquipAccount>.Register(e => e.Name);
        public string Name { get { return GetProperty(NameProperty); } set { SetProperty(NameProperty, value); } }

        /// <summary>
        /// 设备型号
        /// </summary>
        public static readonly IRefIdProperty EquipModelIdProperty = P<EquipAccount>.RegisterRefId(e => e.EquipModelId, ReferenceType.Normal);
        /// <summary>
        /// The model is required: unlike the organisational references below, its id is a
        /// non-nullable double read through GetRefId.
        /// </summary>
        public double EquipModelId { get { return (double)GetRefId(EquipModelIdProperty); } set { SetRefId(EquipModelIdProperty, value); } }

        public static readonly RefEntityProperty<EquipModel> EquipModelProperty = P<EquipAccount>.RegisterRef(e => e.EquipModel, EquipModelIdProperty);
        public EquipModel EquipModel { get { return GetRefEntity(EquipModelProperty); } set { SetRefEntity(EquipModelProperty, value); } }

        /// <summary>
        /// 型号编码
        /// </summary>
        [Label("型号编码")]
        public static readonly Property<string> ModelCodeProperty = P<EquipAccount>.RegisterView(e => e.ModelCode, p => p.EquipModel.Code);
        /// <summary>
        /// This view property has no setter, and its value follows the path p.EquipModel.Code.
        /// </summary>
        public string ModelCode { get { return GetProperty(ModelCodeProperty); } }

        /// <summary>
        /// 型号名称
        /// </summary>
        [Label("型号名称")]
        public static readonly Property<string> ModelNameProperty = P<EquipAccount>.RegisterView(e => e.ModelName, p => p.EquipModel.Name);
        /// <summary>
        /// It works like ModelCode but reads the model's Name.
        /// </summary>
        public string ModelName { get { return GetProperty(ModelNameProperty); } }

        /// <summary>
        /// 设备状态
        /// </summary>
        [Label("设备状态")]
        public static readonly Property<AccountState> StateProperty = P<EquipAccount>.Register(e => e.State);
        /// <summary>
        /// State, UseState and QualityState are three separate enums, so the equipment condition,
        /// use status and quality status are each kept independently.
        /// </summary>
        public AccountState State { get { return GetProperty(StateProperty); } set { SetProperty(StateProperty, value); } }

        /// <summary>
        /// 使用状态
        /// </summary>
        [Label("使用状态")]
        public static readonly Property<AccountUseState> UseStateProperty = P<EquipAccount>.Register(e => e.UseState);
        public AccountUseState UseState { get { return GetProperty(UseStateProperty); } set { SetProperty(UseStateProperty, value); } }

        /// <summary>
        /// 质量状态
        /// </summary>
        [Label("质量状态")]
        public static readonly Property<QualityState> QualityStateProperty = P<EquipAccount>.Register(e => e.QualityState);
        public QualityState QualityState { get { return GetProperty(QualityStateProperty); } set { SetProperty(QualityStateProperty, value); } }

        /// <summary>
        /// 使用等级
        /// </summary>
        [Label("使用等级")]
        public static readonly Property<string> UseLevelProperty = P<EquipAccount>.Register(e => e.UseLevel);
        /// <summary>
        /// The use level is free text rather than an enum, so any level name can be stored;
        /// IsDegrade is a separate boolean flag.
        /// </summary>
        public string UseLevel { get { return GetProperty(UseLevelProperty); } set { SetProperty(UseLevelProperty, value); } }

        /// <summary>
        /// 是否降级
        /// </summary>
        [Label("是否降级")]
        public static readonly Property<bool> IsDegradeProperty = P<EquipAccount>.Register(e => e.IsDegrade);
        public bool IsDegrade { get { return GetProperty(IsDegradeProperty); } set { SetProperty(IsDegradeProperty, value); } }

        /// <summary>
        /// 存放位置
        /// </summary>
        [Label("存放位置")]
        public static readonly Property<string> LocationProperty = P<EquipAccount>.Register(e => e.Location);
        /// <summary>
        /// The location is free text, separate from the workshop and resource references.
        /// </summary>
        public string Location { get { return GetProperty(LocationProperty); } set { SetProperty(LocationProperty, value); } }

        /// <summary>
        /// 车间
        /// </summary>
        public static readonly IRefIdProperty WorkShopIdProperty = P<EquipAccount>.RegisterRefId(e => e.WorkShopId, ReferenceType.Normal);
        /// <summary>
        /// Workshop, resource, process and use department each use a nullable id read through
        /// GetRefNullableId, so any one of them can be left empty independently.
        /// </summary>
        public double? WorkShopId { get { return GetRefNullableId(WorkShopIdProperty); } set { SetRefNullableId(WorkShopIdProperty, value); } }

        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<EquipAccount>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        public Enterprise WorkShop { get { return GetRefEntity(WorkShopProperty); } set { SetRefEntity(WorkShopProperty, value); } }

        /// <summary>
        /// 资源（产线）
        /// </summary>
        public static readonly IRefIdProperty ResourceIdProperty = P<EquipAccount>.RegisterRefId(e => e.ResourceId, ReferenceType.Normal);
        public double? ResourceId { get { return GetRefNullableId(ResourceIdProperty); } set { SetRefNullableId(ResourceIdProperty, value); } }

        /// <summary>
        /// On this reference the Label is attached to the entity reference property, not to the id
        /// property.
        /// </summary>
        [Label("资源")]
        public static readonly RefEntityProperty<Enterprise> ResourceProperty = P<EquipAccount>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public Enterprise Resource { get { return GetRefEntity(ResourceProperty); } set { SetRefEntity(ResourceProperty, value); } }

        /// <summary>
        /// 工序
        /// </summary>
        public static readonly IRefIdProperty ProcessIdProperty = P<EquipAccount>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        public double? ProcessId { get { return GetRefNullableId(ProcessIdProperty); } set { SetRefNullableId(ProcessIdProperty, value); } }

        public static readonly RefEntityProperty<Process> ProcessProperty = P<EquipAccount>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process { get { return GetRefEntity(ProcessProperty); } set { SetRefEntity(ProcessProperty, value); } }

        /// <summary>
        /// 使用部门
        /// </summary>
        public static readonly IRefIdProperty UseDepartmentIdProperty = P<EquipAccount>.RegisterRefId(e => e.UseDepartmentId, ReferenceType.Normal);
        public double? UseDepartmentId { get { return GetRefNullableId(UseDepartmentIdProperty); } set { SetRefNullableId(UseDepartmentIdProperty, value); } }

        public static readonly RefEntityProperty<Enterprise> UseDepartmentProperty = P<EquipAccount>.RegisterRef(e => e.UseDepartment, UseDepartmentIdProperty);
        public Enterprise UseDepartment { get { return GetRefEntity(UseDepartmentProperty); } set { SetRefEntity(UseDepartmentProperty, value); } }

        /// <summary>
        /// 责任人
        /// </summary>
        public static readonly IRefIdProperty ResPersonIdProperty = P<EquipAccount>.RegisterRefId(e => e.ResPersonId, ReferenceType.Normal);
        /// <summary>
        /// The responsible person is an Employee, the only reference here that is not to
        /// Enterprise, EquipModel or Process.
        /// </summary>
        public double? ResPersonId { get { return GetRefNullableId(ResPersonIdProperty); } set { SetRefNullableId(ResPersonIdProperty, value); } }

        public static readonly RefEntityProperty<Employee> ResPersonProperty = P<EquipAccount>.RegisterRef(e => e.ResPerson, ResPersonIdProperty);
        public Employee ResPerson { get { return GetRefEntity(ResPersonProperty); } set { SetRefEntity(ResPersonProperty, value); } }

        /// <summary>
        /// 设备照片
        /// </summary>
        public static readonly Property<byte[]> PhotoProperty = P<EquipAccount>.Register(e => e.Photo);
        /// <summary>
        /// The photo's raw image bytes are held on the entity and mapped along with the other
        /// properties.
        /// </summary>
        public byte[] Photo { get { return GetProperty(PhotoProperty); } set { SetProperty(PhotoProperty, value); } }

        /// <summary>
        /// 取设备照片（没有时为 null）
        /// </summary>
        public byte[] GetPhoto() { return Photo; }

        /// <summary>
        /// 单元组成
        /// </summary>
        public static readonly ListProperty<EntityList<EquipAccountUnit>> UnitListProperty = P<EquipAccount>.RegisterList(e => e.UnitList);
        /// <summary>
        /// Unit components are fetched on first access through GetLazyList, and the list has no
        /// setter.
        /// </summary>
        public EntityList<EquipAccountUnit> UnitList { get { return GetLazyList(UnitListProperty); } }
    }

    /// <summary>
    /// 设备台账配置
    /// </summary>
    internal class EquipAccountConfig : EntityConfig<EquipAccount>
    {
        protected override void ConfigMeta()
        {
            // The table name EMS_EQUIP_ACCOUNT is given explicitly, and phantoms are enabled as on
            // the other EMS roots.
            Meta.MapTable("EMS_EQUIP_ACCOUNT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
