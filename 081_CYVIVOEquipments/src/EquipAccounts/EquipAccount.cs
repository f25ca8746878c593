/*
 * Defines the equipment ledger root entity as static property descriptors, each paired with an
 * instance accessor that reads or writes through GetProperty/SetProperty or the reference-id
 * helpers. Plain fields hold codes, states, flags and free-text specifications. Reference fields
 * come in pairs: an id property, and an entity property that resolves the referenced EquipModel,
 * Enterprise, Employee, Supplier or Process from that id. Getter-only view properties expose names
 * and codes reached through those references and cannot be set directly. EquipAccountConfig maps
 * the entity to its table. EquipAccountController queries and updates these rows, and
 * EquipAccountEnterprise, EquipAccountProcess and EquipAccountResume point back at them by
 * EquipAccountId.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Equipments.Enums;
using CYVIVO.Equipments.EquipModels;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.Equipments.EquipAccounts
{
    /// <summary>
    /// 设备台账
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Code")]
    [Label("设备台账")]
    public class EquipAccount : DataEntity
    {
        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> CodeProperty = P<EquipAccount>.Register(e => e.Code);
        /// <summary>
        /// Code is the display member and the key the controller uses in GetEquipAccountsByCode and
        /// UpdateDeviceStatus. Nothing in this class makes codes unique: when codes repeat, the
        /// lookup returns one matching row and the status update changes every matching row.
        /// </summary>
        public string Code { get => GetProperty(CodeProperty); set => SetProperty(CodeProperty, value); }

        /// <summary>
        /// 设备名称
        /// </summary>
        [Label("设备名称")]
        public static readonly Property<string> NameProperty = P<EquipAccount>.Register(e => e.Name);
        public string Name { get => GetProperty(NameProperty); set => SetProperty(NameProperty, value); }

        /// <summary>
        /// 设备型号（设备型号实体 CYVIVO.Equipments.EquipModels.EquipModel 的 Id）
        /// </summary>
        public static readonly IRefIdProperty EquipModelIdProperty = P<EquipAccount>.RegisterRefId(e => e.EquipModelId, ReferenceType.Normal);
        /// <summary>
        /// Unlike the other reference ids here, which are double?, the model id is a plain double
        /// cast from GetRefId, so this accessor has no unset state.
        /// </summary>
        public double EquipModelId { get => (double)GetRefId(EquipModelIdProperty); set => SetRefId(EquipModelIdProperty, value); }

        /// <summary>
        /// EquipModelProperty resolves the model entity from EquipModelIdProperty, so the id and
        /// entity accessors describe the same reference; the model and type view properties below
        /// follow this path.
        /// </summary>
        [Label("设备型号")]
        public static readonly RefEntityProperty<EquipModel> EquipModelProperty = P<EquipAccount>.RegisterRef(e => e.EquipModel, EquipModelIdProperty);
        public EquipModel EquipModel { get => GetRefEntity(EquipModelProperty); set => SetRefEntity(EquipModelProperty, value); }

        /// <summary>
        /// 型号编码
        /// </summary>
        [Label("型号编码")]
        public static readonly Property<string> ModelCodeProperty = P<EquipAccount>.RegisterView(e => e.ModelCode, p => p.EquipModel.Code);
        /// <summary>
        /// This view property has only a getter, and its value comes from the registered path (here
        /// EquipModel.Code). GetEquipAccountsByExpression asks for view properties with
        /// LoadWithViewProperty, while GetEquipAccounts passes no such option.
        /// </summary>
        public string ModelCode { get => GetProperty(ModelCodeProperty); }

        /// <summary>
        /// 型号名称
        /// </summary>
        [Label("型号名称")]
        public static readonly Property<string> ModelNameProperty = P<EquipAccount>.RegisterView(e => e.ModelName, p => p.EquipModel.Name);
        public string ModelName { get => GetProperty(ModelNameProperty); }

        /// <summary>
        /// 设备类型编码
        /// </summary>
        [Label("设备类型编码")]
        public static readonly Property<string> EquipTypeCodeProperty = P<EquipAccount>.RegisterView(e => e.EquipTypeCode, p => p.EquipModel.EquipType.TypeCode);
        /// <summary>
        /// Reaches two references deep, from the model to its EquipType, to read TypeCode;
        /// EquipTypeName below follows the same path to TypeName.
        /// </summary>
        public string EquipTypeCode { get => GetProperty(EquipTypeCodeProperty); }

        /// <summary>
        /// 设备类型名称
        /// </summary>
        [Label("设备类型名称")]
        public static readonly Property<string> EquipTypeNameProperty = P<EquipAccount>.RegisterView(e => e.EquipTypeName, p => p.EquipModel.EquipType.TypeName);
        public string EquipTypeName { get => GetProperty(EquipTypeNameProperty); }

        /// <summary>
        /// 设备状态
        /// </summary>
        [Label("设备状态")]
        public static readonly Property<AccountState> StateProperty = P<EquipAccount>.Register(e => e.State);
        /// <summary>
        /// UpdateDeviceStatus in the controller sets this column with a direct database update by
        /// Code, without loading the entity. EquipAccountResume also records an AccountState on
        /// each history row.
        /// </summary>
        public AccountState State { get => GetProperty(StateProperty); set => SetProperty(StateProperty, value); }

        /// <summary>
        /// 管理状态
        /// </summary>
        [Label("管理状态")]
        public static readonly Property<AccountUseState> UseStateProperty = P<EquipAccount>.Register(e => e.UseState);
        /// <summary>
        /// GetAccountUseState in the controller turns enum names or numbers given as text into
        /// values of this enum type and drops text it cannot match.
        /// </summary>
        public AccountUseState UseState { get => GetProperty(UseStateProperty); set => SetProperty(UseStateProperty, value); }

        /// <summary>
        /// 是否冻结
        /// </summary>
        [Label("是否冻结")]
        public static readonly Property<YesNo> FrozenProperty = P<EquipAccount>.Register(e => e.Frozen);
        /// <summary>
        /// Frozen uses the YesNo enum rather than bool, unlike IsFeeder and IsPreload further down.
        /// </summary>
        public YesNo Frozen { get => GetProperty(FrozenProperty); set => SetProperty(FrozenProperty, value); }

        /// <summary>
        /// 安装位置
        /// </summary>
        [Label("安装位置")]
        public static readonly Property<string> InstallationLocationProperty = P<EquipAccount>.Register(e => e.InstallationLocation);
        public string InstallationLocation { get => GetProperty(InstallationLocationProperty); set => SetProperty(InstallationLocationProperty, value); }

        /// <summary>
        /// 固定资产编码
        /// </summary>
        [Label("固定资产编码")]
        public static readonly Property<string> FixedAssetCodeProperty = P<EquipAccount>.Register(e => e.FixedAssetCode);
        public string FixedAssetCode { get => GetProperty(FixedAssetCodeProperty); set => SetProperty(FixedAssetCodeProperty, value); }

        /// <summary>
        /// 资源
        /// </summary>
        public static readonly IRefIdProperty ResourceIdProperty = P<EquipAccount>.RegisterRefId(e => e.ResourceId, ReferenceType.Normal);
        /// <summary>
        /// ResourceId is one of two routes GetEquipsByMachine uses to tie a ledger to a machine. It
        /// matches when this id is among the Enterprise ids whose Code equals the machine's Code;
        /// the other route is the EquipAccountEnterprise link rows.
        /// </summary>
        public double? ResourceId { get => GetRefNullableId(ResourceIdProperty); set => SetRefNullableId(ResourceIdProperty, value); }

        /// <summary>
        /// Resource, Factory, WorkShop, ManageDepartment and UseDepartment all reference Enterprise
        /// through separate nullable id columns; only the field tells which role each one plays.
        /// </summary>
        [Label("资源")]
        public static readonly RefEntityProperty<Enterprise> ResourceProperty = P<EquipAccount>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public Enterprise Resource { get => GetRefEntity(ResourceProperty); set => SetRefEntity(ResourceProperty, value); }

        /// <summary>
        /// 工厂
        /// </summary>
        public static readonly IRefIdProperty FactoryIdProperty = P<EquipAccount>.RegisterRefId(e => e.FactoryId, ReferenceType.Normal);
        public double? FactoryId { get => GetRefNullableId(FactoryIdProperty); set => SetRefNullableId(FactoryIdProperty, value); }

        [Label("工厂")]
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<EquipAccount>.RegisterRef(e => e.Factory, FactoryIdProperty);
        public Enterprise Factory { get => GetRefEntity(FactoryProperty); set => SetRefEntity(FactoryProperty, value); }

        /// <summary>
        /// 车间
        /// </summary>
        public static readonly IRefIdProperty WorkShopIdProperty = P<EquipAccount>.RegisterRefId(e => e.WorkShopId, ReferenceType.Normal);
        public double? WorkShopId { get => GetRefNullableId(WorkShopIdProperty); set => SetRefNullableId(WorkShopIdProperty, value); }

        [Label("车间")]
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<EquipAccount>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        public Enterprise WorkShop { get => GetRefEntity(WorkShopProperty); set => SetRefEntity(WorkShopProperty, value); }

        /// <summary>
        /// 管理部门
        /// </summary>
        public static readonly IRefIdProperty ManageDepartmentIdProperty = P<EquipAccount>.RegisterRefId(e => e.ManageDepartmentId, ReferenceType.Normal);
        public double? ManageDepartmentId { get => GetRefNullableId(ManageDepartmentIdProperty); set => SetRefNullableId(ManageDepartmentIdProperty, value); }

        /// <summary>
        /// ManageDepartment and UseDepartment feed the ManageDepartmentName and UseDepartmentName
        /// view properties further down.
        /// </summary>
        [Label("管理部门")]
        public static readonly RefEntityProperty<Enterprise> ManageDepartmentProperty = P<EquipAccount>.RegisterRef(e => e.ManageDepartment, ManageDepartmentIdProperty);
        public Enterprise ManageDepartment { get => GetRefEntity(ManageDepartmentProperty); set => SetRefEntity(ManageDepartmentProperty, value); }

        /// <summary>
        /// 使用部门
        /// </summary>
        public static readonly IRefIdProperty UseDepartmentIdProperty = P<EquipAccount>.RegisterRefId(e => e.UseDepartmentId, ReferenceType.Normal);
        public double? UseDepartmentId { get => GetRefNullableId(UseDepartmentIdProperty); set => SetRefNullableId(UseDepartmentIdProperty, value); }

        [Label("使用部门")]
        public static readonly RefEntityProperty<Enterprise> UseDepartmentProperty = P<EquipAccount>.RegisterRef(e => e.UseDepartment, UseDepartmentIdProperty);
        public Enterprise UseDepartment { get => GetRefEntity(UseDepartmentProperty); set => SetRefEntity(UseDepartmentProperty, value); }

        /// <summary>
        /// 设备负责人
        /// </summary>
        public static readonly IRefIdProperty UserIdProperty = P<EquipAccount>.RegisterRefId(e => e.UserId, ReferenceType.Normal);
        /// <summary>
        /// The person in charge references Employee, not Enterprise; the UserName view property
        /// below reads that employee's Name.
        /// </summary>
        public double? UserId { get => GetRefNullableId(UserIdProperty); set => SetRefNullableId(UserIdProperty, value); }

        [Label("设备负责人")]
        public static readonly RefEntityProperty<Employee> UserProperty = P<EquipAccount>.RegisterRef(e => e.User, UserIdProperty);
        public Employee User { get => GetRefEntity(UserProperty); set => SetRefEntity(UserProperty, value); }

        /// <summary>
        /// 供应商
        /// </summary>
        public static readonly IRefIdProperty SupplierIdProperty = P<EquipAccount>.RegisterRefId(e => e.SupplierId, ReferenceType.Normal);
        /// <summary>
        /// Supplier and MoldSupplier both reference Supplier through separate id columns, so a
        /// ledger can name a different supplier for its mold.
        /// </summary>
        public double? SupplierId { get => GetRefNullableId(SupplierIdProperty); set => SetRefNullableId(SupplierIdProperty, value); }

        [Label("供应商")]
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<EquipAccount>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier { get => GetRefEntity(SupplierProperty); set => SetRefEntity(SupplierProperty, value); }

        /// <summary>
        /// 设备别名
        /// </summary>
        [Label("设备别名")]
        public static readonly Property<string> AliasProperty = P<EquipAccount>.Register(e => e.Alias);
        public string Alias { get => GetProperty(AliasProperty); set => SetProperty(AliasProperty, value); }

        /// <summary>
        /// 设备配置类型
        /// </summary>
        [Label("设备配置类型")]
        public static readonly Property<ConfigurationType> ConfigurationTypeProperty = P<EquipAccount>.Register(e => e.ConfigurationType);
        public ConfigurationType ConfigurationType { get => GetProperty(ConfigurationTypeProperty); set => SetProperty(ConfigurationTypeProperty, value); }

        /// <summary>
        /// 使用等级
        /// </summary>
        [Label("使用等级")]
        public static readonly Property<string> UseLevelProperty = P<EquipAccount>.Register(e => e.UseLevel);
        /// <summary>
        /// UseLevel, like UsefulLife below, is held as a string, so any numeric meaning or unit is
        /// left to whoever reads or writes it.
        /// </summary>
        public string UseLevel { get => GetProperty(UseLevelProperty); set => SetProperty(UseLevelProperty, value); }

        /// <summary>
        /// 资产来源
        /// </summary>
        [Label("资产来源")]
        public static readonly Property<Proprietorship> ProprietorshipProperty = P<EquipAccount>.Register(e => e.Proprietorship);
        public Proprietorship Proprietorship { get => GetProperty(ProprietorshipProperty); set => SetProperty(ProprietorshipProperty, value); }

        /// <summary>
        /// 采购单位
        /// </summary>
        [Label("采购单位")]
        public static readonly Property<string> PurchaseUnitProperty = P<EquipAccount>.Register(e => e.PurchaseUnit);
        public string PurchaseUnit { get => GetProperty(PurchaseUnitProperty); set => SetProperty(PurchaseUnitProperty, value); }

        /// <summary>
        /// 制造商
        /// </summary>
        [Label("制造商")]
        public static readonly Property<string> ManufacturerProperty = P<EquipAccount>.Register(e => e.Manufacturer);
        public string Manufacturer { get => GetProperty(ManufacturerProperty); set => SetProperty(ManufacturerProperty, value); }

        /// <summary>
        /// 原厂序列号
        /// </summary>
        [Label("原厂序列号")]
        public static readonly Property<string> OriginalSerialNumberProperty = P<EquipAccount>.Register(e => e.OriginalSerialNumber);
        public string OriginalSerialNumber { get => GetProperty(OriginalSerialNumberProperty); set => SetProperty(OriginalSerialNumberProperty, value); }

        /// <summary>
        /// RFID
        /// </summary>
        [Label("RFID")]
        public static readonly Property<string> RFIDProperty = P<EquipAccount>.Register(e => e.RFID);
        public string RFID { get => GetProperty(RFIDProperty); set => SetProperty(RFIDProperty, value); }

        /// <summary>
        /// 使用年限
        /// </summary>
        [Label("使用年限")]
        public static readonly Property<string> UsefulLifeProperty = P<EquipAccount>.Register(e => e.UsefulLife);
        public string UsefulLife { get => GetProperty(UsefulLifeProperty); set => SetProperty(UsefulLifeProperty, value); }

        /// <summary>
        /// 保修期
        /// </summary>
        [Label("保修期")]
        public static readonly Property<DateTime?> WarrantyPeriodProperty = P<EquipAccount>.Register(e => e.WarrantyPeriod);
        /// <summary>
        /// Nullable, so a ledger without a warranty date holds no value rather than a default date.
        /// </summary>
        public DateTime? WarrantyPeriod { get => GetProperty(WarrantyPeriodProperty); set => SetProperty(WarrantyPeriodProperty, value); }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationsModelProperty = P<EquipAccount>.Register(e => e.SpecificationsModel);
        public string SpecificationsModel { get => GetProperty(SpecificationsModelProperty); set => SetProperty(SpecificationsModelProperty, value); }

        /// <summary>
        /// 是否上料机
        /// </summary>
        [Label("是否上料机")]
        public static readonly Property<bool> IsFeederProperty = P<EquipAccount>.Register(e => e.IsFeeder);
        /// <summary>
        /// IsFeeder and IsPreload are non-nullable bools, so they can only be true or false and
        /// cannot express an unknown state.
        /// </summary>
        public bool IsFeeder { get => GetProperty(IsFeederProperty); set => SetProperty(IsFeederProperty, value); }

        /// <summary>
        /// 是否预装
        /// </summary>
        [Label("是否预装")]
        public static readonly Property<bool> IsPreloadProperty = P<EquipAccount>.Register(e => e.IsPreload);
        public bool IsPreload { get => GetProperty(IsPreloadProperty); set => SetProperty(IsPreloadProperty, value); }

        /// <summary>
        /// 累计产量
        /// </summary>
        [Label("累计产量")]
        public static readonly Property<decimal?> ProductSumProperty = P<EquipAccount>.Register(e => e.ProductSum);
        /// <summary>
        /// Nullable decimal: null means no total is recorded, which is distinct from a recorded
        /// total of 0.
        /// </summary>
        public decimal? ProductSum { get => GetProperty(ProductSumProperty); set => SetProperty(ProductSumProperty, value); }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<EquipAccount>.Register(e => e.Remark);
        public string Remark { get => GetProperty(RemarkProperty); set => SetProperty(RemarkProperty, value); }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<EquipAccount>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// Unlike the other reference pairs, the label sits on this id property, and the entity
        /// property below carries none.
        /// </summary>
        public double? ProcessId { get => GetRefNullableId(ProcessIdProperty); set => SetRefNullableId(ProcessIdProperty, value); }

        /// <summary>
        /// Process is written with its full namespace because that namespace is not among the
        /// imports. This single ProcessId sits alongside the EquipAccountProcess rows, which can
        /// list several processes for one ledger.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Tech.Processs.Process> ProcessProperty = P<EquipAccount>.RegisterRef(e => e.Process, ProcessIdProperty);
        public CYVIVO.Tech.Processs.Process Process { get => GetRefEntity(ProcessProperty); set => SetRefEntity(ProcessProperty, value); }

        /// <summary>
        /// 成本中心
        /// </summary>
        [Label("成本中心")]
        public static readonly IRefIdProperty CostCenterIdProperty = P<EquipAccount>.RegisterRefId(e => e.CostCenterId, ReferenceType.Normal);
        /// <summary>
        /// CostCenterId, like TransactionId below, is a bare id with no entity property registered,
        /// so code that needs the referenced row must load it by id itself.
        /// </summary>
        public double? CostCenterId { get => GetRefNullableId(CostCenterIdProperty); set => SetRefNullableId(CostCenterIdProperty, value); }

        /// <summary>
        /// 事务
        /// </summary>
        [Label("事务")]
        public static readonly IRefIdProperty TransactionIdProperty = P<EquipAccount>.RegisterRefId(e => e.TransactionId, ReferenceType.Normal);
        public double? TransactionId { get => GetRefNullableId(TransactionIdProperty); set => SetRefNullableId(TransactionIdProperty, value); }





        #region 视图属性与模具信息

        /// <summary>
        /// This and the next two view properties read Name through the ManageDepartment,
        /// UseDepartment and User references declared above.
        /// </summary>
        [Label("管理部门名称")]
        public static readonly Property<string> ManageDepartmentNameProperty = P<EquipAccount>.RegisterView(e => e.ManageDepartmentName, p => p.ManageDepartment.Name);
        public string ManageDepartmentName { get => GetProperty(ManageDepartmentNameProperty); }

        [Label("使用部门名称")]
        public static readonly Property<string> UseDepartmentNameProperty = P<EquipAccount>.RegisterView(e => e.UseDepartmentName, p => p.UseDepartment.Name);
        public string UseDepartmentName { get => GetProperty(UseDepartmentNameProperty); }

        [Label("设备负责人姓名")]
        public static readonly Property<string> UserNameProperty = P<EquipAccount>.RegisterView(e => e.UserName, p => p.User.Name);
        public string UserName { get => GetProperty(UserNameProperty); }

        /// <summary>
        /// The mold fields from here to RdprojectTeam are stored as plain strings, so values such
        /// as the molding cycle in seconds are not checked as numbers here.
        /// </summary>
        [Label("穴数")]
        public static readonly Property<string> MoldCavityProperty = P<EquipAccount>.Register(e => e.MoldCavity);
        public string MoldCavity { get => GetProperty(MoldCavityProperty); set => SetProperty(MoldCavityProperty, value); }

        [Label("成型周期(秒)")]
        public static readonly Property<string> ProductMoldingCycleProperty = P<EquipAccount>.Register(e => e.ProductMoldingCycle);
        public string ProductMoldingCycle { get => GetProperty(ProductMoldingCycleProperty); set => SetProperty(ProductMoldingCycleProperty, value); }

        [Label("成品克重")]
        public static readonly Property<string> ProductWeightProperty = P<EquipAccount>.Register(e => e.ProductWeight);
        public string ProductWeight { get => GetProperty(ProductWeightProperty); set => SetProperty(ProductWeightProperty, value); }

        [Label("水口重量")]
        public static readonly Property<string> WaterGapProperty = P<EquipAccount>.Register(e => e.WaterGap);
        public string WaterGap { get => GetProperty(WaterGapProperty); set => SetProperty(WaterGapProperty, value); }

        [Label("研发项目组")]
        public static readonly Property<string> RdprojectTeamProperty = P<EquipAccount>.Register(e => e.RdprojectTeam);
        public string RdprojectTeam { get => GetProperty(RdprojectTeamProperty); set => SetProperty(RdprojectTeamProperty, value); }

        /// <summary>
        /// 模具供应商
        /// </summary>
        public static readonly IRefIdProperty MoldSupplierIdProperty = P<EquipAccount>.RegisterRefId(e => e.MoldSupplierId, ReferenceType.Normal);
        /// <summary>
        /// The mold supplier reference uses the same id/entity pairing as Supplier.
        /// MoldSupplierName and the four view properties after it follow this reference.
        /// </summary>
        public double? MoldSupplierId { get => GetRefNullableId(MoldSupplierIdProperty); set => SetRefNullableId(MoldSupplierIdProperty, value); }

        [Label("模具供应商")]
        public static readonly RefEntityProperty<Supplier> MoldSupplierProperty = P<EquipAccount>.RegisterRef(e => e.MoldSupplier, MoldSupplierIdProperty);
        public Supplier MoldSupplier { get => GetRefEntity(MoldSupplierProperty); set => SetRefEntity(MoldSupplierProperty, value); }

        [Label("模具供应商名称")]
        public static readonly Property<string> MoldSupplierNameProperty = P<EquipAccount>.RegisterView(e => e.MoldSupplierName, p => p.MoldSupplier.Name);
        public string MoldSupplierName { get => GetProperty(MoldSupplierNameProperty); }

        /// <summary>
        /// Two hops, from MoldSupplier to its FEvtatroCgxd reference, reading Name. The next
        /// property reads Phone on the same path, and the Cgkf pair repeats this on FEvtatroCgkf.
        /// </summary>
        [Label("模具供应商采购员")]
        public static readonly Property<string> MoldSupplierFEvtatroCgxdNameProperty = P<EquipAccount>.RegisterView(e => e.MoldSupplierFEvtatroCgxdName, p => p.MoldSupplier.FEvtatroCgxd.Name);
        public string MoldSupplierFEvtatroCgxdName { get => GetProperty(MoldSupplierFEvtatroCgxdNameProperty); }

        [Label("模具供应商采购员电话")]
        public static readonly Property<string> MoldSupplierFEvtatroCgxdPhoneProperty = P<EquipAccount>.RegisterView(e => e.MoldSupplierFEvtatroCgxdPhone, p => p.MoldSupplier.FEvtatroCgxd.Phone);
        public string MoldSupplierFEvtatroCgxdPhone { get => GetProperty(MoldSupplierFEvtatroCgxdPhoneProperty); }

        [Label("模具供应商采购开发")]
        public static readonly Property<string> MoldSupplierFEvtatroCgkfNameProperty = P<EquipAccount>.RegisterView(e => e.MoldSupplierFEvtatroCgkfName, p => p.MoldSupplier.FEvtatroCgkf.Name);
        public string MoldSupplierFEvtatroCgkfName { get => GetProperty(MoldSupplierFEvtatroCgkfNameProperty); }

        [Label("模具供应商采购开发电话")]
        public static readonly Property<string> MoldSupplierFEvtatroCgkfPhoneProperty = P<EquipAccount>.RegisterView(e => e.MoldSupplierFEvtatroCgkfPhone, p => p.MoldSupplier.FEvtatroCgkf.Phone);
        public string MoldSupplierFEvtatroCgkfPhone { get => GetProperty(MoldSupplierFEvtatroCgkfPhoneProperty); }

        /// <summary>
        /// 设备照片
        /// </summary>
        [Label("设备照片")]
        public static readonly Property<byte[]> PhotoProperty = P<EquipAccount>.Register(e => e.Photo);
        /// <summary>
        /// The GetPhoto method below returns this same property value in method form.
        /// </summary>
        public byte[] Photo { get => GetProperty(PhotoProperty); set => SetProperty(PhotoProperty, value); }

        /// <summary>
        /// 取设备照片（没有时为 null）
        /// </summary>
        public byte[] GetPhoto() { return Photo; }

        #endregion
    }

    /// <summary>
    /// 设备台账配置
    /// </summary>
    internal class EquipAccountConfig : EntityConfig<EquipAccount>
    {
        /// <summary>
        /// Maps EquipAccount to its table and its properties to columns under the default mapping,
        /// with no column overrides, unlike EquipAccountResumeConfig, which sets a length for
        /// Remark.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
