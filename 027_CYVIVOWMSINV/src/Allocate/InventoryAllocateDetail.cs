/*
 * Defines one detail line of an inventory allocation as a child entity, together with its storage
 * mapping, its validation rules and an equality comparer for comparing lines. The line's own
 * fields, such as line number, target LPN, target location, state and ERP data, are registered as
 * managed properties. Read-only view properties follow references to the parent allocation, the
 * target location, the source location or the finishing employee, so queries can read those values
 * without loading the related entities. InventoryAllocateDetailConfig maps every property except
 * Flag to the INV_ALLOCATE_DTL table and keeps line numbers unique within one parent allocation.
 * InventoryAllocateDetailComparer treats two lines as equal when their target LPN, target location
 * and source on-hand id all match.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 库存调拨明细/分配
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("明细")]
    [DisplayMember(nameof(LineNo))]
    public class InventoryAllocateDetail : BaseAssign
    {
        /// <summary>
        /// 行号
        /// </summary>
        [Required, MaxLength(80), Label("行号")]
        public static readonly Property<string> LineNoProperty = P<InventoryAllocateDetail>.Register(e => e.LineNo);
        /// <summary>
        /// Required and at most 80 characters. Through the config's NotDuplicateRule it must also
        /// be unique among the lines of the same parent allocation, on both add and update.
        /// </summary>
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }
        /// <summary>
        /// 目标LPN
        /// </summary>
        [Label("目标LPN")]
        public static readonly Property<string> TargetLpnProperty = P<InventoryAllocateDetail>.Register(e => e.TargetLpn);
        /// <summary>
        /// Part of the identity used by InventoryAllocateDetailComparer, together with
        /// TargetLocationId and LotLpnOnhandId.
        /// </summary>
        public string TargetLpn
        {
            get { return GetProperty(TargetLpnProperty); }
            set { SetProperty(TargetLpnProperty, value); }
        }
        /// <summary>
        /// 需求
        /// </summary>
        [Label("需求")]
        public static readonly IRefIdProperty RequirementIdProperty = P<InventoryAllocateDetail>.RegisterRefId(e => e.RequirementId, ReferenceType.Aggregation);
        /// <summary>
        /// Nullable aggregation reference, so a line may exist without a requirement, and the
        /// requirement is not owned by the line.
        /// </summary>
        public double? RequirementId
        {
            get { return GetRefNullableId(RequirementIdProperty); }
            set { SetRefNullableId(RequirementIdProperty, value); }
        }
        /// <summary>
        /// Entity form of the requirement reference. It is registered against
        /// RequirementIdProperty, so the id and the entity describe one and the same reference.
        /// </summary>
        public static readonly RefEntityProperty<Requirement> RequirementProperty = P<InventoryAllocateDetail>.RegisterRef(e => e.Requirement, RequirementIdProperty);
        public Requirement Requirement
        {
            get { return GetRefEntity(RequirementProperty); }
            set { SetRefEntity(RequirementProperty, value); }
        }
        /// <summary>
        /// 目标库位
        /// </summary>
        [Label("目标库位")]
        public static readonly IRefIdProperty TargetLocationIdProperty = P<InventoryAllocateDetail>.RegisterRefId(e => e.TargetLocationId, ReferenceType.Aggregation);
        /// <summary>
        /// Target location id. It is the root of the TargetWarehouseId, TargetAreaId and
        /// TargetLocationCode view properties further down, and it is also part of the comparer's
        /// identity.
        /// </summary>
        public double? TargetLocationId
        {
            get { return GetRefNullableId(TargetLocationIdProperty); }
            set { SetRefNullableId(TargetLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> TargetLocationProperty = P<InventoryAllocateDetail>.RegisterRef(e => e.TargetLocation, TargetLocationIdProperty);
        public StorageLocation TargetLocation
        {
            get { return GetRefEntity(TargetLocationProperty); }
            set { SetRefEntity(TargetLocationProperty, value); }
        }
        /// <summary>
        /// 行状态
        /// </summary>
        [Label("行状态")]
        public static readonly Property<AllocateState> AllocateStateProperty = P<InventoryAllocateDetail>.Register(e => e.AllocateState);

        /// <summary>
        /// Line-level state, kept apart from any state held on the parent allocation.
        /// </summary>
        public AllocateState AllocateState
        {
            get { return GetProperty(AllocateStateProperty); }
            set { SetProperty(AllocateStateProperty, value); }
        }

        /// <summary>
        /// 库存调拨
        /// </summary>
        [Label("库存调拨")]
        public static readonly IRefIdProperty InventoryAllocateIdProperty = P<InventoryAllocateDetail>.RegisterRefId(e => e.InventoryAllocateId, ReferenceType.Composition);
        /// <summary>
        /// Unlike the other references, this one is registered as Composition and is non-nullable:
        /// the getter casts the raw id to double, and the line is part of its parent
        /// InventoryAllocate. Together with LineNo it forms both the index group and the duplicate
        /// check in the config.
        /// </summary>
        public double InventoryAllocateId
        {
            get { return (double)GetRefId(InventoryAllocateIdProperty); }
            set { SetRefId(InventoryAllocateIdProperty, value); }
        }
        /// <summary>
        /// Parent allocation entity. Most view properties in the region below read their values
        /// through this reference.
        /// </summary>
        public static readonly RefEntityProperty<InventoryAllocate> InventoryAllocateProperty = P<InventoryAllocateDetail>.RegisterRef(e => e.InventoryAllocate, InventoryAllocateIdProperty);
        public InventoryAllocate InventoryAllocate
        {
            get { return GetRefEntity(InventoryAllocateProperty); }
            set { SetRefEntity(InventoryAllocateProperty, value); }
        }
        /// <summary>
        /// 完工日期
        /// </summary>
        [Label("完工日期")]
        public static readonly Property<DateTime?> FinishDateProperty = P<InventoryAllocateDetail>.Register(e => e.FinishDate);
        public DateTime? FinishDate
        {
            get { return GetProperty(FinishDateProperty); }
            set { SetProperty(FinishDateProperty, value); }
        }
        /// <summary>
        /// 操作人
        /// </summary>
        [Label("操作人")]
        public static readonly IRefIdProperty FinishByIdProperty = P<InventoryAllocateDetail>.RegisterRefId(e => e.FinishById, ReferenceType.Aggregation);
        /// <summary>
        /// Nullable employee id for the person who finished the line. FinishByName is read through
        /// FinishBy.
        /// </summary>
        public double? FinishById
        {
            get { return GetRefNullableId(FinishByIdProperty); }
            set { SetRefNullableId(FinishByIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> FinishByProperty = P<InventoryAllocateDetail>.RegisterRef(e => e.FinishBy, FinishByIdProperty);
        public Employee FinishBy
        {
            get { return GetRefEntity(FinishByProperty); }
            set { SetRefEntity(FinishByProperty, value); }
        }
        /// <summary>
        /// 可用数量
        /// </summary>
        [Label("可用数量")]
        public static readonly Property<decimal> AvailableQtyProperty = P<InventoryAllocateDetail>.Register(e => e.AvailableQty);
        /// <summary>
        /// Stored as decimal, and nothing in this class derives it.
        /// </summary>
        public decimal AvailableQty
        {
            get { return GetProperty(AvailableQtyProperty); }
            set { SetProperty(AvailableQtyProperty, value); }
        }

        /// <summary>
        /// Has no label, and the config leaves it out of the table mapping, so its value is held
        /// only on the in-memory entity and is never written to INV_ALLOCATE_DTL.
        /// </summary>
        public static readonly Property<bool> FlagProperty = P<InventoryAllocateDetail>.Register(e => e.Flag);
        public bool Flag
        {
            get { return GetProperty(FlagProperty); }
            set { SetProperty(FlagProperty, value); }
        }

        /// <summary>
        /// The attribute allows 500 characters, while the config sets the mapped column length of
        /// this property to 2000.
        /// </summary>
        [Label("物料扩展属性"), MaxLength(500)]
        public static readonly Property<string> ItemExtPropNameProperty = P<InventoryAllocateDetail>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// SAP凭证
        /// </summary>
        [Label("SAP凭证")]
        public static readonly Property<string> SapVoucherProperty = P<InventoryAllocateDetail>.Register(e => e.SapVoucher);
        public string SapVoucher
        {
            get { return GetProperty(SapVoucherProperty); }
            set { SetProperty(SapVoucherProperty, value); }
        }

        /// <summary>
        /// 正在搬运
        /// </summary>
        [Label("正在搬运")]
        public static readonly Property<bool> IsCarryingProperty = P<InventoryAllocateDetail>.Register(e => e.IsCarrying);
        public bool IsCarrying
        {
            get { return GetProperty(IsCarryingProperty); }
            set { SetProperty(IsCarryingProperty, value); }
        }

        /// <summary>
        /// 已上传ERP保存
        /// </summary>
        [Label("已上传ERP保存")]
        public static readonly Property<bool> IsUploadErpSaveProperty = P<InventoryAllocateDetail>.Register(e => e.IsUploadErpSave);
        public bool IsUploadErpSave
        {
            get { return GetProperty(IsUploadErpSaveProperty); }
            set { SetProperty(IsUploadErpSaveProperty, value); }
        }

        /// <summary>
        /// ERP子库
        /// </summary>
        [Label("ERP子库")]
        public static readonly IRefIdProperty SourceErpWarehouseIdProperty = P<InventoryAllocateDetail>.RegisterRefId(e => e.SourceErpWarehouseId, ReferenceType.Aggregation);
        /// <summary>
        /// The entity counterpart below is registered as ErpWarehouseProperty rather than under a
        /// name matching this id.
        /// </summary>
        public double? SourceErpWarehouseId
        {
            get { return GetRefNullableId(SourceErpWarehouseIdProperty); }
            set { SetRefNullableId(SourceErpWarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty = P<InventoryAllocateDetail>.RegisterRef(e => e.SourceErpWarehouse, SourceErpWarehouseIdProperty);
        public ErpWarehouse SourceErpWarehouse
        {
            get { return GetRefEntity(ErpWarehouseProperty); }
            set { SetRefEntity(ErpWarehouseProperty, value); }
        }
        /// <summary>
        /// 调入ERP子库
        /// </summary>
        [Label("调入ERP子库")]
        public static readonly IRefIdProperty ToErpWarehouseIdProperty = P<InventoryAllocateDetail>.RegisterRefId(e => e.ToErpWarehouseId, ReferenceType.Aggregation);
        /// <summary>
        /// Target ERP warehouse, held as a separate nullable reference from SourceErpWarehouseId,
        /// so the source side and the target side can differ.
        /// </summary>
        public double? ToErpWarehouseId
        {
            get { return GetRefNullableId(ToErpWarehouseIdProperty); }
            set { SetRefNullableId(ToErpWarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<ErpWarehouse> ToErpWarehouseProperty = P<InventoryAllocateDetail>.RegisterRef(e => e.ToErpWarehouse, ToErpWarehouseIdProperty);
        public ErpWarehouse ToErpWarehouse
        {
            get { return GetRefEntity(ToErpWarehouseProperty); }
            set { SetRefEntity(ToErpWarehouseProperty, value); }
        }

        /// <summary>
        /// 来源主键
        /// </summary>
        [Label("来源主键")]
        public static readonly Property<string> SourceKeyProperty = P<InventoryAllocateDetail>.Register(e => e.SourceKey);
        /// <summary>
        /// Free-text key of the source record, stored as a plain string and not as a reference.
        /// </summary>
        public string SourceKey
        {
            get { return GetProperty(SourceKeyProperty); }
            set { SetProperty(SourceKeyProperty, value); }
        }

        /// <summary>
        /// ERP回传键
        /// </summary>
        [Label("ERP回传键")]
        public static readonly Property<string> ErpKeyProperty = P<InventoryAllocateDetail>.Register(e => e.ErpKey);
        public string ErpKey
        {
            get { return GetProperty(ErpKeyProperty); }
            set { SetProperty(ErpKeyProperty, value); }
        }

        /// <summary>
        /// 是否上传ERP
        /// </summary>
        [Label("是否上传ERP")]
        public static readonly Property<bool> IsUploadErpProperty = P<InventoryAllocateDetail>.Register(e => e.IsUploadErp);
        public bool IsUploadErp
        {
            get { return GetProperty(IsUploadErpProperty); }
            set { SetProperty(IsUploadErpProperty, value); }
        }

        /// <summary>
        /// 单据ErpKey
        /// </summary>
        [Label("单据ErpKey")]
        public static readonly Property<string> BillErpKeyProperty = P<InventoryAllocateDetail>.Register(e => e.BillErpKey);
        /// <summary>
        /// String field stored on the line; nothing in this class links it to ErpKey.
        /// </summary>
        public string BillErpKey
        {
            get { return GetProperty(BillErpKeyProperty); }
            set { SetProperty(BillErpKeyProperty, value); }
        }

        /// <summary>
        /// Erp单号
        /// </summary>
        [Label("Erp单号")]
        public static readonly Property<string> BillErpNoProperty = P<InventoryAllocateDetail>.Register(e => e.BillErpNo);
        public string BillErpNo
        {
            get { return GetProperty(BillErpNoProperty); }
            set { SetProperty(BillErpNoProperty, value); }
        }

        #region 视图冗余属性
        /// <summary>
        /// 库存调拨单号
        /// </summary>
        [Label("库存调拨单号")]
        public static readonly Property<string> InventoryAllocateNoProperty = P<InventoryAllocateDetail>.RegisterView(e => e.InventoryAllocateNo, p => p.InventoryAllocate.No);
        /// <summary>
        /// View property without a setter. Its value is read along the path InventoryAllocate.No,
        /// so it reflects the parent's number and cannot be assigned on the line.
        /// </summary>
        public string InventoryAllocateNo
        {
            get { return GetProperty(InventoryAllocateNoProperty); }
        }
        public static readonly Property<OrderType> InvAllocateOrderTypeProperty = P<InventoryAllocateDetail>.RegisterView(e => e.InvAllocateOrderType, p => p.InventoryAllocate.OrderType);
        /// <summary>
        /// Order type of the parent allocation, read through InventoryAllocate.OrderType.
        /// </summary>
        public OrderType InvAllocateOrderType
        {
            get { return GetProperty(InvAllocateOrderTypeProperty); }
        }
        /// <summary>
        /// 单据小类
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<double> InventoryAllocateTransactionIdProperty = P<InventoryAllocateDetail>.RegisterView(e => e.InventoryAllocateTransactionId, p => p.InventoryAllocate.TransactionId);
        /// <summary>
        /// Declared as non-nullable double, read through InventoryAllocate.TransactionId.
        /// </summary>
        public double InventoryAllocateTransactionId
        {
            get { return GetProperty(InventoryAllocateTransactionIdProperty); }
        }
        /// <summary>
        /// PICKTO库位
        /// </summary>
        [Label("PICKTO库位")]
        public static readonly Property<double> InventoryAllocatePickToIdProperty = P<InventoryAllocateDetail>.RegisterView(e => e.InventoryAllocatePickToId, p => p.InventoryAllocate.PickToId);
        /// <summary>
        /// PickTo location id of the parent, read through InventoryAllocate.PickToId, also as
        /// non-nullable double.
        /// </summary>
        public double InventoryAllocatePickToId
        {
            get { return GetProperty(InventoryAllocatePickToIdProperty); }
        }
        /// <summary>
        /// 任务等级
        /// </summary>
        [Label("任务等级")]
        public static readonly Property<TaskLevel> InventoryAllocateTaskLevelProperty = P<InventoryAllocateDetail>.RegisterView(e => e.InventoryAllocateTaskLevel, p => p.InventoryAllocate.TaskLevel);
        /// <summary>
        /// Task level copied by view from the parent allocation.
        /// </summary>
        public TaskLevel InventoryAllocateTaskLevel
        {
            get { return GetProperty(InventoryAllocateTaskLevelProperty); }
        }
        /// <summary>
        /// 完工人
        /// </summary>
        [Label("完工人"), MaxLength(80)]
        public static readonly Property<string> FinishByNameProperty = P<InventoryAllocateDetail>.RegisterView(e => e.FinishByName, p => p.FinishBy.Name);
        /// <summary>
        /// Employee name read through FinishBy.Name, limited to 80 characters by its attribute.
        /// </summary>
        public string FinishByName
        {
            get { return GetProperty(FinishByNameProperty); }
        }

        /// <summary>
        /// 目标仓库Id
        /// </summary>
        [Label("目标仓库Id")]
        public static readonly Property<double> TargetWarehouseIdProperty = P<InventoryAllocateDetail>.RegisterView(e => e.TargetWarehouseId, p => p.TargetLocation.WarehouseId);
        /// <summary>
        /// Warehouse of the target location, read through TargetLocation.WarehouseId. Compare
        /// SourceWarehouseId, which reads through SourceStorageLocation instead.
        /// </summary>
        public double TargetWarehouseId
        {
            get { return GetProperty(TargetWarehouseIdProperty); }
        }

        /// <summary>
        /// 来源仓库Id
        /// </summary>
        [Label("来源仓库Id")]
        public static readonly Property<double> SourceWarehouseIdProperty = P<InventoryAllocateDetail>.RegisterView(e => e.SourceWarehouseId, p => p.SourceStorageLocation.WarehouseId);
        /// <summary>
        /// Reads the same path as WarehouseId below (SourceStorageLocation.WarehouseId), and
        /// SourceWhId returns this value.
        /// </summary>
        public double SourceWarehouseId
        {
            get { return GetProperty(SourceWarehouseIdProperty); }
        }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<InventoryAllocateDetail>.RegisterView(e => e.WarehouseCode, p => p.InventoryAllocate.SourceWH.Code);
        /// <summary>
        /// Code of the parent allocation's source warehouse, reached through
        /// InventoryAllocate.SourceWH.Code, not through this line's own source location.
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }

        /// <summary>
        /// 库区
        /// </summary>
        [Label("库区")]
        public static readonly Property<double?> TargetAreaIdProperty = P<InventoryAllocateDetail>.RegisterView(e => e.TargetAreaId, p => p.TargetLocation.AreaId);
        /// <summary>
        /// Area of the target location, typed double?. The source-side StorageAreaId is typed as a
        /// non-nullable double.
        /// </summary>
        public double? TargetAreaId
        {
            get { return GetProperty(TargetAreaIdProperty); }
        }

        /// <summary>来源仓库Id（同 SourceWarehouseId）</summary>
        public double SourceWhId { get { return SourceWarehouseId; } }
        /// <summary>项目号（同 ProjectNo）</summary>
        public string Project { get { return ProjectNo; } }
        /// <summary>货主（同 StorerCode）</summary>
        public string ShipperCode { get { return StorerCode; } }
        /// <summary>来源库位Id（同 SourceStorageLocationId）</summary>
        public double FromStorageLocationId { get { return SourceStorageLocationId; } }
        /// <summary>
        /// Source area read through SourceStorageLocation.AreaId. The alias properties just above
        /// add no registered properties of their own, and each one returns an existing member under
        /// another name.
        /// </summary>
        [Label("来源库区")]
        public static readonly Property<double> StorageAreaIdProperty = P<InventoryAllocateDetail>.RegisterView(e => e.StorageAreaId, p => p.SourceStorageLocation.AreaId);
        public double StorageAreaId { get { return GetProperty(StorageAreaIdProperty); } }

        /// <summary>
        /// 仓库Id（来源库位所在仓库）
        /// </summary>
        [Label("仓库Id")]
        public static readonly Property<double> WarehouseIdProperty = P<InventoryAllocateDetail>.RegisterView(e => e.WarehouseId, p => p.SourceStorageLocation.WarehouseId);
        /// <summary>
        /// Same path as SourceWarehouseIdProperty, registered under a second name, so both return
        /// the same warehouse.
        /// </summary>
        public double WarehouseId { get { return GetProperty(WarehouseIdProperty); } }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitProperty = P<InventoryAllocateDetail>.Register(e => e.Unit);
        /// <summary>
        /// Although it sits in the view region, it is registered with Register and has a setter, so
        /// it is stored on the line rather than derived.
        /// </summary>
        public string Unit { get { return GetProperty(UnitProperty); } set { SetProperty(UnitProperty, value); } }

        /// <summary>
        /// 目标库位编码
        /// </summary>
        [Label("目标库位编码")]
        public static readonly Property<string> TargetLocationCodeProperty = P<InventoryAllocateDetail>.RegisterView(e => e.TargetLocationCode, p => p.TargetLocation.Code);
        /// <summary>
        /// Code of the target location, read through TargetLocation.Code.
        /// </summary>
        public string TargetLocationCode
        {
            get { return GetProperty(TargetLocationCodeProperty); }
        }
        #endregion
    }
    /// <summary>
    /// Persistence and validation setup for InventoryAllocateDetail. The framework calls ConfigMeta
    /// for the mapping and AddValidations for the rules.
    /// </summary>
    class InventoryAllocateDetailConfig : EntityConfig<InventoryAllocateDetail>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property to INV_ALLOCATE_DTL except Flag, which therefore
            // never reaches the database.
            Meta.MapTable("INV_ALLOCATE_DTL").MapAllPropertiesExcept(InventoryAllocateDetail.FlagProperty);

            // Index group on parent id and line number. These are the same two columns that the
            // duplicate rule below checks.
            Meta.IndexGroupOnProperties(
                InventoryAllocateDetail.InventoryAllocateIdProperty,
                InventoryAllocateDetail.LineNoProperty
                );
            // Sets the mapped length of ItemExtProp, a property declared on BaseAssign, to 480 for
            // this table.
            Meta.Property(BaseAssign.ItemExtPropProperty).HasLength(480);
            // The column length is set to 2000 here, while the property's MaxLength attribute is
            // 500.
            Meta.Property(InventoryAllocateDetail.ItemExtPropNameProperty).HasLength(2000);
            // Enables the framework's phantom support for this entity.
            Meta.EnablePhantoms();
        }
        /// <summary>
        /// Adds the line-level rules on top of those declared by the base configuration.
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Called first, so the base rules stay in force alongside the duplicate check added
            // here.
            base.AddValidations(rules);
            // Rejects a line whose pair of InventoryAllocateId and LineNo already exists, both
            // when adding and when updating. For example, a second line "10" under allocation 5
            // fails with the localized message "已经存在相同的行号".
            rules
                .AddRule(new NotDuplicateRule
                {
                    Properties = { InventoryAllocateDetail.InventoryAllocateIdProperty, InventoryAllocateDetail.LineNoProperty },
                    MessageBuilder = (o) => "已经存在相同的行号".L10N()
                }, new RuleMeta { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });
        }
    }
    /// <summary>
    /// Equality on target LPN, target location and source on-hand id, suitable for collections such
    /// as Distinct or HashSet that take an IEqualityComparer.
    /// </summary>
    public class InventoryAllocateDetailComparer : IEqualityComparer<InventoryAllocateDetail>
    {
        /// <summary>
        /// Compares the three identity fields with ==. TargetLpn is compared as a string value, and
        /// TargetLocationId is compared as a nullable double, where two nulls count as equal.
        /// </summary>
        public bool Equals(InventoryAllocateDetail x, InventoryAllocateDetail y)
        {
            // Returns false whenever either argument is null, including when both are null.
            if (x == null || y == null)/* 任一分配单为空则不相等 */
                return false;
            /*如果LPN、目标库位和来源库存id都相同则认为是相同的分配单*/
            if ((x.TargetLpn == y.TargetLpn
                  && x.TargetLocationId == y.TargetLocationId
                  && x.LotLpnOnhandId == y.LotLpnOnhandId))
                return true;

            else
                return false;
        }

        /// <summary>
        /// XORs the hashes of the fields that Equals compares, so equal lines always produce equal
        /// hashes. For example, lines with the same TargetLpn, TargetLocationId 12 and
        /// LotLpnOnhandId 40 hash identically.
        /// </summary>
        public int GetHashCode(InventoryAllocateDetail obj)
        {
            // A null line hashes to 0, matching the null handling in Equals, which never calls two
            // null lines equal.
            if (obj == null)
                return 0;
            // When TargetLpn is null or empty it is left out, which avoids calling GetHashCode on
            // a null string. A null TargetLpn and an empty one then hash the same even though
            // Equals tells them apart, which only adds a collision.
            if (obj.TargetLpn.IsNotEmpty())
                return obj.TargetLpn.GetHashCode()
                    ^ obj.TargetLocationId.GetHashCode()
                    ^ obj.LotLpnOnhandId.GetHashCode();
            else
                return obj.TargetLocationId.GetHashCode()
                    ^ obj.LotLpnOnhandId.GetHashCode();
        }
    }
}
