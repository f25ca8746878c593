/*
 * Declares the equipment card, the record that goes through audit before an equipment account
 * carries its data, and maps it to its own table with all properties. The card holds identity
 * (Code, Name, Alias), a required model reference, optional references to enterprises, an employee
 * and suppliers, state enums, purchase and mould details, and OA bill numbers. When
 * EquipmentCardController.AuditEquipCardInner approves a card, it finds or creates the
 * EquipAccount with the same Code and copies a subset of these fields onto it. The card's
 * ApprovalStatus moves between the two values of the ApprovalStatus enum declared alongside
 * EquipmentCardSource.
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

namespace CYVIVO.Equipments.EquipmentCards
{
    /// <summary>
    /// 设备卡片
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Code")]
    [Label("设备卡片")]
    public class EquipmentCard : DataEntity
    {
        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> CodeProperty = P<EquipmentCard>.Register(e => e.Code);
        /// <summary>
        /// Code is the join key with EquipAccount during audit. Approval looks for an account with
        /// an equal Code and creates one if none exists. Cards that share a Code in one audit
        /// update the same account, and the later card in the list wins. For example, if cards A
        /// and B are both coded E01, the account ends with B's Name and Alias.
        /// </summary>
        public string Code { get => GetProperty(CodeProperty); set => SetProperty(CodeProperty, value); }

        /// <summary>
        /// 设备名称
        /// </summary>
        [Label("设备名称")]
        public static readonly Property<string> NameProperty = P<EquipmentCard>.Register(e => e.Name);
        /// <summary>
        /// Copied to the account's Name on approval, replacing what the account had.
        /// </summary>
        public string Name { get => GetProperty(NameProperty); set => SetProperty(NameProperty, value); }

        /// <summary>
        /// 别名
        /// </summary>
        [Label("别名")]
        public static readonly Property<string> AliasProperty = P<EquipmentCard>.Register(e => e.Alias);
        /// <summary>
        /// Copied to the account's Alias on approval. A null alias on the card clears it on the
        /// account.
        /// </summary>
        public string Alias { get => GetProperty(AliasProperty); set => SetProperty(AliasProperty, value); }

        /// <summary>
        /// 设备型号
        /// </summary>
        public static readonly IRefIdProperty EquipModelIdProperty = P<EquipmentCard>.RegisterRefId(e => e.EquipModelId, ReferenceType.Normal);
        /// <summary>
        /// The model id is a non-nullable double read through GetRefId, while every other reference
        /// id on the card is nullable. Approval copies it straight to the account's EquipModelId.
        /// </summary>
        public double EquipModelId { get => (double)GetRefId(EquipModelIdProperty); set => SetRefId(EquipModelIdProperty, value); }

        [Label("设备型号")]
        public static readonly RefEntityProperty<EquipModel> EquipModelProperty = P<EquipmentCard>.RegisterRef(e => e.EquipModel, EquipModelIdProperty);
        /// <summary>
        /// Resolves through the id above to this module's EquipModel, which carries the type code,
        /// name and category view properties.
        /// </summary>
        public EquipModel EquipModel { get => GetRefEntity(EquipModelProperty); set => SetRefEntity(EquipModelProperty, value); }

        /// <summary>
        /// 工厂
        /// </summary>
        public static readonly IRefIdProperty FactoryIdProperty = P<EquipmentCard>.RegisterRefId(e => e.FactoryId, ReferenceType.Normal);
        /// <summary>
        /// Nullable reference ids are cast to double? from GetRefNullableId, so null means no
        /// factory. Approval copies a null through to the account as well.
        /// </summary>
        public double? FactoryId { get => (double?)GetRefNullableId(FactoryIdProperty); set => SetRefNullableId(FactoryIdProperty, value); }

        [Label("工厂")]
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<EquipmentCard>.RegisterRef(e => e.Factory, FactoryIdProperty);
        /// <summary>
        /// Factory, Management, UseDepartment, WorkShop and Resource all reference Enterprise, so
        /// only the property used tells their roles apart.
        /// </summary>
        public Enterprise Factory { get => GetRefEntity(FactoryProperty); set => SetRefEntity(FactoryProperty, value); }

        /// <summary>
        /// 管理部门
        /// </summary>
        public static readonly IRefIdProperty ManagementIdProperty = P<EquipmentCard>.RegisterRefId(e => e.ManagementId, ReferenceType.Normal);
        /// <summary>
        /// The name changes on approval: this id is written to the account's ManageDepartmentId.
        /// </summary>
        public double? ManagementId { get => (double?)GetRefNullableId(ManagementIdProperty); set => SetRefNullableId(ManagementIdProperty, value); }

        [Label("管理部门")]
        public static readonly RefEntityProperty<Enterprise> ManagementProperty = P<EquipmentCard>.RegisterRef(e => e.Management, ManagementIdProperty);
        public Enterprise Management { get => GetRefEntity(ManagementProperty); set => SetRefEntity(ManagementProperty, value); }

        /// <summary>
        /// 使用部门
        /// </summary>
        public static readonly IRefIdProperty UseDepartmentIdProperty = P<EquipmentCard>.RegisterRefId(e => e.UseDepartmentId, ReferenceType.Normal);
        /// <summary>
        /// Copied to the account's UseDepartmentId on approval.
        /// </summary>
        public double? UseDepartmentId { get => (double?)GetRefNullableId(UseDepartmentIdProperty); set => SetRefNullableId(UseDepartmentIdProperty, value); }

        [Label("使用部门")]
        public static readonly RefEntityProperty<Enterprise> UseDepartmentProperty = P<EquipmentCard>.RegisterRef(e => e.UseDepartment, UseDepartmentIdProperty);
        public Enterprise UseDepartment { get => GetRefEntity(UseDepartmentProperty); set => SetRefEntity(UseDepartmentProperty, value); }

        /// <summary>
        /// 使用人
        /// </summary>
        public static readonly IRefIdProperty UserIdProperty = P<EquipmentCard>.RegisterRefId(e => e.UserId, ReferenceType.Normal);
        /// <summary>
        /// The user references Employee, not Enterprise. Approval copies UserId to the account's
        /// UserId.
        /// </summary>
        public double? UserId { get => (double?)GetRefNullableId(UserIdProperty); set => SetRefNullableId(UserIdProperty, value); }

        [Label("使用人")]
        public static readonly RefEntityProperty<Employee> UserProperty = P<EquipmentCard>.RegisterRef(e => e.User, UserIdProperty);
        public Employee User { get => GetRefEntity(UserProperty); set => SetRefEntity(UserProperty, value); }

        /// <summary>
        /// 车间
        /// </summary>
        public static readonly IRefIdProperty WorkShopIdProperty = P<EquipmentCard>.RegisterRefId(e => e.WorkShopId, ReferenceType.Normal);
        /// <summary>
        /// Copied to the account's WorkShopId on approval. Null stays null.
        /// </summary>
        public double? WorkShopId { get => (double?)GetRefNullableId(WorkShopIdProperty); set => SetRefNullableId(WorkShopIdProperty, value); }

        [Label("车间")]
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<EquipmentCard>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        public Enterprise WorkShop { get => GetRefEntity(WorkShopProperty); set => SetRefEntity(WorkShopProperty, value); }

        /// <summary>
        /// 资源
        /// </summary>
        public static readonly IRefIdProperty ResourceIdProperty = P<EquipmentCard>.RegisterRefId(e => e.ResourceId, ReferenceType.Normal);
        /// <summary>
        /// Copied to the account's ResourceId on approval.
        /// </summary>
        public double? ResourceId { get => (double?)GetRefNullableId(ResourceIdProperty); set => SetRefNullableId(ResourceIdProperty, value); }

        [Label("资源")]
        public static readonly RefEntityProperty<Enterprise> ResourceProperty = P<EquipmentCard>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public Enterprise Resource { get => GetRefEntity(ResourceProperty); set => SetRefEntity(ResourceProperty, value); }

        /// <summary>
        /// 供应商
        /// </summary>
        public static readonly IRefIdProperty SupplierIdProperty = P<EquipmentCard>.RegisterRefId(e => e.SupplierId, ReferenceType.Normal);
        /// <summary>
        /// Supplier and MoldSupplier are two independent references to Supplier. Each is copied to
        /// the matching account id on approval.
        /// </summary>
        public double? SupplierId { get => (double?)GetRefNullableId(SupplierIdProperty); set => SetRefNullableId(SupplierIdProperty, value); }

        [Label("供应商")]
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<EquipmentCard>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier { get => GetRefEntity(SupplierProperty); set => SetRefEntity(SupplierProperty, value); }

        /// <summary>
        /// 模具供应商
        /// </summary>
        public static readonly IRefIdProperty MoldSupplierIdProperty = P<EquipmentCard>.RegisterRefId(e => e.MoldSupplierId, ReferenceType.Normal);
        /// <summary>
        /// Can differ from SupplierId. Approval writes it to the account's MoldSupplierId and does
        /// not derive one from the other.
        /// </summary>
        public double? MoldSupplierId { get => (double?)GetRefNullableId(MoldSupplierIdProperty); set => SetRefNullableId(MoldSupplierIdProperty, value); }

        [Label("模具供应商")]
        public static readonly RefEntityProperty<Supplier> MoldSupplierProperty = P<EquipmentCard>.RegisterRef(e => e.MoldSupplier, MoldSupplierIdProperty);
        public Supplier MoldSupplier { get => GetRefEntity(MoldSupplierProperty); set => SetRefEntity(MoldSupplierProperty, value); }

        /// <summary>
        /// 使用等级
        /// </summary>
        [Label("使用等级")]
        public static readonly Property<string> UseLevelProperty = P<EquipmentCard>.Register(e => e.UseLevel);
        /// <summary>
        /// A free-text level, copied to the account's UseLevel.
        /// </summary>
        public string UseLevel { get => GetProperty(UseLevelProperty); set => SetProperty(UseLevelProperty, value); }

        /// <summary>
        /// 需要验收
        /// </summary>
        [Label("需要验收")]
        public static readonly Property<bool> NeedAcceptanceProperty = P<EquipmentCard>.Register(e => e.NeedAcceptance);
        /// <summary>
        /// Kept on the card only. AuditEquipCardInner neither reads it nor copies it to the
        /// account.
        /// </summary>
        public bool NeedAcceptance { get => GetProperty(NeedAcceptanceProperty); set => SetProperty(NeedAcceptanceProperty, value); }

        /// <summary>
        /// 来源
        /// </summary>
        [Label("来源")]
        public static readonly Property<EquipmentCardSource> EquipmentCardSourceProperty = P<EquipmentCard>.Register(e => e.EquipmentCardSource);
        /// <summary>
        /// Manual is 0, the enum's default value, and WebService is 1. Approval does not copy the
        /// source to the account.
        /// </summary>
        public EquipmentCardSource EquipmentCardSource { get => GetProperty(EquipmentCardSourceProperty); set => SetProperty(EquipmentCardSourceProperty, value); }

        /// <summary>
        /// 审核状态
        /// </summary>
        [Label("审核状态")]
        public static readonly Property<ApprovalStatus> ApprovalStatusProperty = P<EquipmentCard>.Register(e => e.ApprovalStatus);
        /// <summary>
        /// AuditEquipCardInner changes this value. Approval sets 审核通过, and any other result sets
        /// 待审核 again, so a card has no separate rejected state. 待审核 is 0, the enum's default value.
        /// </summary>
        public ApprovalStatus ApprovalStatus { get => GetProperty(ApprovalStatusProperty); set => SetProperty(ApprovalStatusProperty, value); }

        /// <summary>
        /// 设备状态
        /// </summary>
        [Label("设备状态")]
        public static readonly Property<AccountState> AccountStateProperty = P<EquipmentCard>.Register(e => e.AccountState);
        /// <summary>
        /// On approval this becomes the account's State. The history row written after saving takes
        /// its State from the account, so it carries this value too.
        /// </summary>
        public AccountState AccountState { get => GetProperty(AccountStateProperty); set => SetProperty(AccountStateProperty, value); }

        /// <summary>
        /// 使用状态
        /// </summary>
        [Label("使用状态")]
        public static readonly Property<AccountUseState> AccountUseStateProperty = P<EquipmentCard>.Register(e => e.AccountUseState);
        /// <summary>
        /// Copied to the account's UseState on approval.
        /// </summary>
        public AccountUseState AccountUseState { get => GetProperty(AccountUseStateProperty); set => SetProperty(AccountUseStateProperty, value); }

        /// <summary>
        /// 原厂序列号
        /// </summary>
        [Label("原厂序列号")]
        public static readonly Property<string> OriginalSerialNumberProperty = P<EquipmentCard>.Register(e => e.OriginalSerialNumber);
        /// <summary>
        /// Copied unchanged to the account's OriginalSerialNumber.
        /// </summary>
        public string OriginalSerialNumber { get => GetProperty(OriginalSerialNumberProperty); set => SetProperty(OriginalSerialNumberProperty, value); }

        /// <summary>
        /// 设备等级
        /// </summary>
        [Label("设备等级")]
        public static readonly Property<string> EquipModelGradeProperty = P<EquipmentCard>.Register(e => e.EquipModelGrade);
        /// <summary>
        /// EquipModelGrade stays on the card. Approval does not copy it, and the model's own grade,
        /// if any, is not consulted.
        /// </summary>
        public string EquipModelGrade { get => GetProperty(EquipModelGradeProperty); set => SetProperty(EquipModelGradeProperty, value); }

        /// <summary>
        /// 采购单位
        /// </summary>
        [Label("采购单位")]
        public static readonly Property<string> PurchaseUnitProperty = P<EquipmentCard>.Register(e => e.PurchaseUnit);
        /// <summary>
        /// PurchaseUnit and Manufacturer are copied on approval to the account properties of the
        /// same names.
        /// </summary>
        public string PurchaseUnit { get => GetProperty(PurchaseUnitProperty); set => SetProperty(PurchaseUnitProperty, value); }

        /// <summary>
        /// 制造商
        /// </summary>
        [Label("制造商")]
        public static readonly Property<string> ManufacturerProperty = P<EquipmentCard>.Register(e => e.Manufacturer);
        public string Manufacturer { get => GetProperty(ManufacturerProperty); set => SetProperty(ManufacturerProperty, value); }

        /// <summary>
        /// 采购订单号
        /// </summary>
        [Label("采购订单号")]
        public static readonly Property<string> PurchaseOrderNoProperty = P<EquipmentCard>.Register(e => e.PurchaseOrderNo);
        /// <summary>
        /// PurchaseOrderNo stays on the card. The history row's No uses the OA bill number, not
        /// this value.
        /// </summary>
        public string PurchaseOrderNo { get => GetProperty(PurchaseOrderNoProperty); set => SetProperty(PurchaseOrderNoProperty, value); }

        /// <summary>
        /// 使用年限
        /// </summary>
        [Label("使用年限")]
        public static readonly Property<decimal?> UsefulLifeProperty = P<EquipmentCard>.Register(e => e.UsefulLife);
        /// <summary>
        /// A decimal here but text on the account. Approval writes UsefulLife?.ToString(), so 5.5
        /// becomes "5.5" and null stays null. The current culture decides the decimal separator.
        /// </summary>
        public decimal? UsefulLife { get => GetProperty(UsefulLifeProperty); set => SetProperty(UsefulLifeProperty, value); }

        /// <summary>
        /// 安装位置
        /// </summary>
        [Label("安装位置")]
        public static readonly Property<string> InstallationLocationProperty = P<EquipmentCard>.Register(e => e.InstallationLocation);
        /// <summary>
        /// Copied unchanged to the account's InstallationLocation.
        /// </summary>
        public string InstallationLocation { get => GetProperty(InstallationLocationProperty); set => SetProperty(InstallationLocationProperty, value); }

        /// <summary>
        /// 模具额定寿命
        /// </summary>
        [Label("模具额定寿命")]
        public static readonly Property<string> MoldRatedLifeProperty = P<EquipmentCard>.Register(e => e.MoldRatedLife);
        /// <summary>
        /// The mould fields are strings, so no numeric format or range is enforced here. Of this
        /// group, approval copies MoldCavity, ProductMoldingCycle, ProductWeight and WaterGap, but
        /// not MoldRatedLife or MinTonnage.
        /// </summary>
        public string MoldRatedLife { get => GetProperty(MoldRatedLifeProperty); set => SetProperty(MoldRatedLifeProperty, value); }

        /// <summary>
        /// 模穴
        /// </summary>
        [Label("模穴")]
        public static readonly Property<string> MoldCavityProperty = P<EquipmentCard>.Register(e => e.MoldCavity);
        /// <summary>
        /// Copied to the account's MoldCavity as text. CavityQty below is a separate numeric count
        /// and is not derived from this value.
        /// </summary>
        public string MoldCavity { get => GetProperty(MoldCavityProperty); set => SetProperty(MoldCavityProperty, value); }

        /// <summary>
        /// 最小吨位
        /// </summary>
        [Label("最小吨位")]
        public static readonly Property<string> MinTonnageProperty = P<EquipmentCard>.Register(e => e.MinTonnage);
        /// <summary>
        /// Kept on the card only. Approval does not copy it.
        /// </summary>
        public string MinTonnage { get => GetProperty(MinTonnageProperty); set => SetProperty(MinTonnageProperty, value); }

        /// <summary>
        /// 产品成型周期
        /// </summary>
        [Label("产品成型周期")]
        public static readonly Property<string> ProductMoldingCycleProperty = P<EquipmentCard>.Register(e => e.ProductMoldingCycle);
        public string ProductMoldingCycle { get => GetProperty(ProductMoldingCycleProperty); set => SetProperty(ProductMoldingCycleProperty, value); }

        /// <summary>
        /// 产品重量
        /// </summary>
        [Label("产品重量")]
        public static readonly Property<string> ProductWeightProperty = P<EquipmentCard>.Register(e => e.ProductWeight);
        public string ProductWeight { get => GetProperty(ProductWeightProperty); set => SetProperty(ProductWeightProperty, value); }

        /// <summary>
        /// 水口
        /// </summary>
        [Label("水口")]
        public static readonly Property<string> WaterGapProperty = P<EquipmentCard>.Register(e => e.WaterGap);
        public string WaterGap { get => GetProperty(WaterGapProperty); set => SetProperty(WaterGapProperty, value); }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<EquipmentCard>.Register(e => e.Remark);
        /// <summary>
        /// The card's remark replaces the account's Remark on approval. The audit's own remark
        /// parameter goes into the history row instead.
        /// </summary>
        public string Remark { get => GetProperty(RemarkProperty); set => SetProperty(RemarkProperty, value); }

        /// <summary>
        /// 模具金额
        /// </summary>
        [Label("模具金额")]
        public static readonly Property<string> MoldAmountProperty = P<EquipmentCard>.Register(e => e.MoldAmount);
        /// <summary>
        /// MoldAmount, MoldModifyAmount and MoldRepairAmount are text, not decimal, and approval
        /// copies none of them to the account.
        /// </summary>
        public string MoldAmount { get => GetProperty(MoldAmountProperty); set => SetProperty(MoldAmountProperty, value); }

        /// <summary>
        /// 改模金额
        /// </summary>
        [Label("改模金额")]
        public static readonly Property<string> MoldModifyAmountProperty = P<EquipmentCard>.Register(e => e.MoldModifyAmount);
        public string MoldModifyAmount { get => GetProperty(MoldModifyAmountProperty); set => SetProperty(MoldModifyAmountProperty, value); }

        /// <summary>
        /// 修模金额
        /// </summary>
        [Label("修模金额")]
        public static readonly Property<string> MoldRepairAmountProperty = P<EquipmentCard>.Register(e => e.MoldRepairAmount);
        public string MoldRepairAmount { get => GetProperty(MoldRepairAmountProperty); set => SetProperty(MoldRepairAmountProperty, value); }

        /// <summary>
        /// 图号
        /// </summary>
        [Label("图号")]
        public static readonly Property<string> DrawingNumberProperty = P<EquipmentCard>.Register(e => e.DrawingNumber);
        /// <summary>
        /// The drawing number stays on the card. Approval does not copy it.
        /// </summary>
        public string DrawingNumber { get => GetProperty(DrawingNumberProperty); set => SetProperty(DrawingNumberProperty, value); }

        /// <summary>
        /// 型腔数
        /// </summary>
        [Label("型腔数")]
        public static readonly Property<decimal?> CavityQtyProperty = P<EquipmentCard>.Register(e => e.CavityQty);
        /// <summary>
        /// Nullable decimal, so an unknown cavity count is null rather than zero. It stays on the
        /// card.
        /// </summary>
        public decimal? CavityQty { get => GetProperty(CavityQtyProperty); set => SetProperty(CavityQtyProperty, value); }

        /// <summary>
        /// 研发项目组
        /// </summary>
        [Label("研发项目组")]
        public static readonly Property<string> RdprojectTeamProperty = P<EquipmentCard>.Register(e => e.RdprojectTeam);
        /// <summary>
        /// Copied to the account's RdprojectTeam on approval.
        /// </summary>
        public string RdprojectTeam { get => GetProperty(RdprojectTeamProperty); set => SetProperty(RdprojectTeamProperty, value); }

        /// <summary>
        /// OA单据号
        /// </summary>
        [Label("OA单据号")]
        public static readonly Property<string> OaBillNoProperty = P<EquipmentCard>.Register(e => e.OaBillNo);
        /// <summary>
        /// On approval, the history row's No is this bill number, or the card's Code when the bill
        /// number is null or empty. For example, OaBillNo null with Code E01 gives No E01.
        /// </summary>
        public string OaBillNo { get => GetProperty(OaBillNoProperty); set => SetProperty(OaBillNoProperty, value); }

        /// <summary>
        /// OA单据行号
        /// </summary>
        [Label("OA单据行号")]
        public static readonly Property<string> OaBillLineProperty = P<EquipmentCard>.Register(e => e.OaBillLine);
        /// <summary>
        /// Stored beside the bill number but not used for the history row's No.
        /// </summary>
        public string OaBillLine { get => GetProperty(OaBillLineProperty); set => SetProperty(OaBillLineProperty, value); }

        /// <summary>
        /// 是否资产
        /// </summary>
        [Label("是否资产")]
        public static readonly Property<bool> IssAssetProperty = P<EquipmentCard>.Register(e => e.IssAsset);
        /// <summary>
        /// A plain bool that approval does not copy to the account.
        /// </summary>
        public bool IssAsset { get => GetProperty(IssAssetProperty); set => SetProperty(IssAssetProperty, value); }

        /// <summary>
        /// 原值
        /// </summary>
        [Label("原值")]
        public static readonly Property<decimal?> OriginalValueProperty = P<EquipmentCard>.Register(e => e.OriginalValue);
        /// <summary>
        /// The original value is a nullable decimal kept on the card only.
        /// </summary>
        public decimal? OriginalValue { get => GetProperty(OriginalValueProperty); set => SetProperty(OriginalValueProperty, value); }

        /// <summary>
        /// 入厂日期
        /// </summary>
        [Label("入厂日期")]
        public static readonly Property<DateTime?> EnterDateProperty = P<EquipmentCard>.Register(e => e.EnterDate);
        /// <summary>
        /// The entry date stays on the card. Approval does not copy it.
        /// </summary>
        public DateTime? EnterDate { get => GetProperty(EnterDateProperty); set => SetProperty(EnterDateProperty, value); }

        /// <summary>
        /// 保修期
        /// </summary>
        [Label("保修期")]
        public static readonly Property<DateTime?> WarrantyPeriodProperty = P<EquipmentCard>.Register(e => e.WarrantyPeriod);
        /// <summary>
        /// A nullable DateTime, copied as-is to the account's WarrantyPeriod.
        /// </summary>
        public DateTime? WarrantyPeriod { get => GetProperty(WarrantyPeriodProperty); set => SetProperty(WarrantyPeriodProperty, value); }

        /// <summary>
        /// 所有权
        /// </summary>
        [Label("所有权")]
        public static readonly Property<Proprietorship> ProprietorshipProperty = P<EquipmentCard>.Register(e => e.Proprietorship);
        /// <summary>
        /// Copied to the account's Proprietorship on approval.
        /// </summary>
        public Proprietorship Proprietorship { get => GetProperty(ProprietorshipProperty); set => SetProperty(ProprietorshipProperty, value); }

        /// <summary>
        /// 模具存放位置
        /// </summary>
        [Label("模具存放位置")]
        public static readonly Property<MoldPosition> MoldPositionProperty = P<EquipmentCard>.Register(e => e.MoldPosition);
        /// <summary>
        /// The mould storage position stays on the card. Approval does not copy it.
        /// </summary>
        public MoldPosition MoldPosition { get => GetProperty(MoldPositionProperty); set => SetProperty(MoldPositionProperty, value); }
    }

    internal class EquipmentCardConfig : EntityConfig<EquipmentCard>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }

    /// <summary>
    /// 设备卡片来源
    /// </summary>
    public enum EquipmentCardSource
    {
        [Label("手工")]
        Manual = 0,
        [Label("接口")]
        WebService = 1,
    }

    /// <summary>
    /// 设备卡片审核状态
    /// </summary>
    public enum ApprovalStatus
    {
        /// <summary>
        /// This enum has only two values. Rejection in AuditEquipCardInner returns a card here
        /// rather than to a rejected value.
        /// </summary>
        [Label("待审核")]
        待审核 = 0,
        [Label("审核通过")]
        审核通过 = 1,
    }
}
