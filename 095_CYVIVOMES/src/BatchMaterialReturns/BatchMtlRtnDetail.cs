/*
 * Defines one line of a batch production material return as a child entity whose values live in
 * statically registered managed properties rather than in backing fields. Each public property
 * pairs a static descriptor with accessors that delegate to GetProperty/SetProperty, so the
 * framework tracks every value by its descriptor. References come in pairs: an id descriptor, and
 * an entity descriptor registered against it. The Parent reference ties the row to its
 * BatchMaterialReturn header. Three read-only view properties pull the code, name and unit name
 * through the Item reference, and BatchMtlRtnDetailConfig adds validation and table mapping.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Commom;
using CYVIVO.Items;

namespace CYVIVO.MES.BatchMaterialReturns
{
    /// <summary>
    /// 生产退料单行
    /// </summary>
    [Serializable]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "double")]
    [ChildEntity]
    [Label("批量生产退料明细")]
    public class BatchMtlRtnDetail : DataEntity
    {
        #region 属性

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        [MaxLength(80)]
        public static readonly Property<string> LineNoProperty = P<BatchMtlRtnDetail>.Register(e => e.LineNo);
        /// <summary>
        /// [req] 行号
        /// </summary>
        public string LineNo
        {
            // Marked [req] and capped at 80 characters, but this accessor does not enforce the
            // requirement; the RequiredRule that BatchMtlRtnDetailConfig adds for LineNoProperty
            // does.
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }
        /// <summary>
        /// 生产退料单
        /// </summary>
        [Label("批量生产退料")]
        public static readonly IRefIdProperty BatchMaterialReturnIdProperty = P<BatchMtlRtnDetail>.RegisterRefId(e => e.BatchMaterialReturnId, ReferenceType.Parent);
        /// <summary>
        /// The entity descriptor is registered against BatchMaterialReturnIdProperty, so the id and
        /// the loaded header describe one reference. Declaring that id with ReferenceType.Parent
        /// makes the header the owner of this child row.
        /// </summary>
        public static readonly RefEntityProperty<BatchMaterialReturn> BatchMaterialReturnProperty = P<BatchMtlRtnDetail>.RegisterRef(e => e.BatchMaterialReturn, BatchMaterialReturnIdProperty);

        /// <summary>
        /// [req] 生产退料单
        /// </summary>
        public double BatchMaterialReturnId
        {
            // Read with a non-nullable double cast, unlike OnhandId and SourceLotId, which use the
            // nullable id accessors. This reference is therefore modelled as mandatory, matching
            // its [req] note.
            get { return (double)GetRefId(BatchMaterialReturnIdProperty); }
            set { SetRefId(BatchMaterialReturnIdProperty, value); }
        }
        /// <summary>
        /// [req] 生产退料单
        /// </summary>
        public BatchMaterialReturn BatchMaterialReturn
        {
            // Reads and writes through the descriptor linked to BatchMaterialReturnIdProperty, so
            // callers can set either the id or the header entity for the same reference.
            get { return GetRefEntity(BatchMaterialReturnProperty); }
            set { SetRefEntity(BatchMaterialReturnProperty, value); }
        }

        /// <summary>
        /// 行状态
        /// </summary>
        [Label("行状态")]
        public static readonly Property<OrderState> OrderStateProperty = P<BatchMtlRtnDetail>.Register(e => e.OrderState);
        /// <summary>
        /// 行状态
        /// </summary>
        public OrderState OrderState
        {
            // State is stored per line in this property; nothing in this class derives it from the
            // quantities.
            get { return GetProperty(OrderStateProperty); }
            set { SetProperty(OrderStateProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<BatchMtlRtnDetail>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Item is a Normal reference, not a Parent one, so the row points at a material without
        /// being owned by it. ItemCodeView, ItemNameView and ItemUnitNameView all read through this
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<BatchMtlRtnDetail>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// [req] 物料
        /// </summary>
        public double ItemId
        {
            // Like the header id, this id uses a non-nullable cast, which matches the [req] note
            // on the material.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// [req] 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 库存
        /// </summary>
        [Label("库存")]
        public static readonly IRefIdProperty OnhandIdProperty = P<BatchMtlRtnDetail>.RegisterRefId(e => e.OnhandId, ReferenceType.Normal);
        /// <summary>
        /// Links the row to a LotLpnOnhand stock record; unlike the material, this link is
        /// optional.
        /// </summary>
        public static readonly RefEntityProperty<LotLpnOnhand> OnhandProperty = P<BatchMtlRtnDetail>.RegisterRef(e => e.Onhand, OnhandIdProperty);

        /// <summary>
        /// 库存
        /// </summary>
        public double? OnhandId
        {
            // Uses GetRefNullableId and a double?, so a line can exist with no stock record
            // linked; null here means no onhand row is attached.
            get { return (double?)GetRefNullableId(OnhandIdProperty); }
            set { SetRefNullableId(OnhandIdProperty, value); }
        }
        /// <summary>
        /// 库存
        /// </summary>
        public LotLpnOnhand Onhand
        {
            get { return GetRefEntity(OnhandProperty); }
            set { SetRefEntity(OnhandProperty, value); }
        }

        /// <summary>
        /// 批次号
        /// </summary>
        [Label("WMS批次")]
        public static readonly Property<string> LotCodeProperty = P<BatchMtlRtnDetail>.Register(e => e.LotCode);
        /// <summary>
        /// 批次号
        /// </summary>
        public string LotCode
        {
            // A plain string with no MaxLength attribute, unlike LineNo and LotAtt04. It is
            // labelled as the WMS lot, while LotAtt04 holds the production lot.
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt04Property = P<BatchMtlRtnDetail>.Register(e => e.LotAtt04);
        /// <summary>
        /// 生产批次
        /// </summary>
        public string LotAtt04
        {
            get { return GetProperty(LotAtt04Property); }
            set { SetProperty(LotAtt04Property, value); }
        }

        /// <summary>
        /// 退货数
        /// </summary>
        [Label("退货数")]
        public static readonly Property<decimal> ReturnQtyProperty = P<BatchMtlRtnDetail>.Register(e => e.ReturnQty);
        /// <summary>
        /// 退货数
        /// </summary>
        public decimal ReturnQty
        {
            // BatchMtlRtnDetailConfig gives this value a NumberRangeRule with Min = 0, so a
            // negative entry such as -5 falls below the configured minimum.
            get { return GetProperty(ReturnQtyProperty); }
            set { SetProperty(ReturnQtyProperty, value); }
        }

        /// <summary>
        /// BOM需求量
        /// </summary>
        [Label("BOM需求量")]
        public static readonly Property<decimal> WoBomQtyProperty = P<BatchMtlRtnDetail>.Register(e => e.WoBomQty);
        /// <summary>
        /// BOM需求量
        /// </summary>
        public decimal WoBomQty
        {
            // WoBomQty and CancelQty have no rules in BatchMtlRtnDetailConfig, so unlike ReturnQty
            // they carry no lower bound.
            get { return GetProperty(WoBomQtyProperty); }
            set { SetProperty(WoBomQtyProperty, value); }
        }

        /// <summary>
        /// 取消数
        /// </summary>
        [Label("取消数")]
        public static readonly Property<decimal> CancelQtyProperty = P<BatchMtlRtnDetail>.Register(e => e.CancelQty);
        /// <summary>
        /// 取消数
        /// </summary>
        public decimal CancelQty
        {
            get { return GetProperty(CancelQtyProperty); }
            set { SetProperty(CancelQtyProperty, value); }
        }

        /// <summary>
        /// 预留单号
        /// </summary>
        [Label("预留单号")]
        public static readonly Property<string> ReservationNoProperty = P<BatchMtlRtnDetail>.Register(e => e.ReservationNo);
        /// <summary>
        /// 预留单号
        /// </summary>
        public string ReservationNo
        {
            // ReservationNo and ReservationLineNo are two plain strings rather than an id/entity
            // reference pair, so the row holds only the text of the reservation.
            get { return GetProperty(ReservationNoProperty); }
            set { SetProperty(ReservationNoProperty, value); }
        }

        /// <summary>
        /// 预留单行号
        /// </summary>
        [Label("预留单行号")]
        public static readonly Property<string> ReservationLineNoProperty = P<BatchMtlRtnDetail>.Register(e => e.ReservationLineNo);
        /// <summary>
        /// 预留单行号
        /// </summary>
        public string ReservationLineNo
        {
            get { return GetProperty(ReservationLineNoProperty); }
            set { SetProperty(ReservationLineNoProperty, value); }
        }

        /// <summary>
        /// 生产退料单号
        /// </summary>
        [Label("生产退料单号")]
        public static readonly Property<string> AsnNoProperty = P<BatchMtlRtnDetail>.Register(e => e.AsnNo);
        /// <summary>
        /// 生产退料单号
        /// </summary>
        public string AsnNo
        {
            // AsnNo and AsnLineNo hold the return document number and its line as text. They are
            // kept apart from LineNo, which numbers this row.
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }

        /// <summary>
        /// 生产退料单行
        /// </summary>
        [Label("生产退料单行号")]
        public static readonly Property<string> AsnLineNoProperty = P<BatchMtlRtnDetail>.Register(e => e.AsnLineNo);
        /// <summary>
        /// 生产退料单行
        /// </summary>
        public string AsnLineNo
        {
            get { return GetProperty(AsnLineNoProperty); }
            set { SetProperty(AsnLineNoProperty, value); }
        }

        /// <summary>
        /// 原批次号
        /// </summary>
        [Label("原批次号")]
        public static readonly IRefIdProperty SourceLotIdProperty = P<BatchMtlRtnDetail>.RegisterRefId(e => e.SourceLotId, ReferenceType.Normal);
        /// <summary>
        /// Records the original lot through a nullable id. IsReturnSourceLot is a separate flag and
        /// is not derived from whether this reference is set.
        /// </summary>
        public static readonly RefEntityProperty<Lot> SourceLotProperty = P<BatchMtlRtnDetail>.RegisterRef(e => e.SourceLot, SourceLotIdProperty);

        /// <summary>
        /// 原批次号
        /// </summary>
        public double? SourceLotId
        {
            get { return (double?)GetRefNullableId(SourceLotIdProperty); }
            set { SetRefNullableId(SourceLotIdProperty, value); }
        }
        /// <summary>
        /// 原批次号
        /// </summary>
        public Lot SourceLot
        {
            get { return GetRefEntity(SourceLotProperty); }
            set { SetRefEntity(SourceLotProperty, value); }
        }

        /// <summary>
        /// 分配行号
        /// </summary>
        [Label("分配行号")]
        public static readonly Property<string> AssignIdProperty = P<BatchMtlRtnDetail>.Register(e => e.AssignId);
        /// <summary>
        /// 分配行号
        /// </summary>
        public string AssignId
        {
            // AssignId is a string despite its Id suffix. It has no id/entity descriptor pair like
            // the other ...Id properties.
            get { return GetProperty(AssignIdProperty); }
            set { SetProperty(AssignIdProperty, value); }
        }

        /// <summary>
        /// 原批次退
        /// </summary>
        [Label("原批次退")]
        public static readonly Property<bool?> IsReturnSourceLotProperty = P<BatchMtlRtnDetail>.Register(e => e.IsReturnSourceLot);
        /// <summary>
        /// 原批次退
        /// </summary>
        public bool? IsReturnSourceLot
        {
            // bool? gives three states: true, false, and null when the flag has not been set.
            // Callers must therefore handle null separately from false.
            get { return GetProperty(IsReturnSourceLotProperty); }
            set { SetProperty(IsReturnSourceLotProperty, value); }
        }

        /// <summary>
        /// 发运订单号
        /// </summary>
        [Label("发运订单号")]
        public static readonly Property<string> SoNosProperty = P<BatchMtlRtnDetail>.Register(e => e.SoNos);
        /// <summary>
        /// 发运订单号
        /// </summary>
        public string SoNos
        {
            // SoNos is a single string whose plural name differs from SoNo on
            // BatchMtlRtnViewModel; nothing in this class splits or parses it.
            get { return GetProperty(SoNosProperty); }
            set { SetProperty(SoNosProperty, value); }
        }

        /// <summary>
        /// 发运订单行号
        /// </summary>
        [Label("发运订单行号")]
        public static readonly Property<string> SoLineNoProperty = P<BatchMtlRtnDetail>.Register(e => e.SoLineNo);
        /// <summary>
        /// 发运订单行号
        /// </summary>
        public string SoLineNo
        {
            get { return GetProperty(SoLineNoProperty); }
            set { SetProperty(SoLineNoProperty, value); }
        }

        /// <summary>
        /// 仓库库位
        /// </summary>
        [Label("收货库位")]
        public static readonly IRefIdProperty ReceiveStorageLocationIdProperty = P<BatchMtlRtnDetail>.RegisterRefId(e => e.ReceiveStorageLocationId, ReferenceType.Normal);
        public static readonly RefEntityProperty<StorageLocation> ReceiveStorageLocationProperty = P<BatchMtlRtnDetail>.RegisterRef(e => e.ReceiveStorageLocation, ReceiveStorageLocationIdProperty);
        /// <summary>
        /// 仓库库位
        /// </summary>
        public double ReceiveStorageLocationId
        {
            // Read with a non-nullable cast, so unlike the stock and source-lot links, this
            // receiving location is modelled as mandatory.
            get { return (double)GetRefId(ReceiveStorageLocationIdProperty); }
            set { SetRefId(ReceiveStorageLocationIdProperty, value); }
        }
        /// <summary>
        /// 仓库库位
        /// </summary>
        public StorageLocation ReceiveStorageLocation
        {
            get { return GetRefEntity(ReceiveStorageLocationProperty); }
            set { SetRefEntity(ReceiveStorageLocationProperty, value); }
        }

        /// <summary>
        /// LPN
        /// </summary>
        [Label("收货LPN")]
        public static readonly Property<string> LpnProperty = P<BatchMtlRtnDetail>.Register(e => e.Lpn);
        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn
        {
            // Stored as text rather than a reference, and labelled as the receiving LPN that goes
            // with ReceiveStorageLocation.
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }

        /// <summary>
        /// 生产日期
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> ProductDateProperty = P<BatchMtlRtnDetail>.Register(e => e.ProductDate);
        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProductDate
        {
            // ProductDate and InvDate are both DateTime?, so null represents a line with no
            // production or expiry date. Nothing in this class compares the two.
            get { return GetProperty(ProductDateProperty); }
            set { SetProperty(ProductDateProperty, value); }
        }

        /// <summary>
        /// 失效日期
        /// </summary>
        [Label("失效日期")]
        public static readonly Property<DateTime?> InvDateProperty = P<BatchMtlRtnDetail>.Register(e => e.InvDate);
        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime? InvDate
        {
            get { return GetProperty(InvDateProperty); }
            set { SetProperty(InvDateProperty, value); }
        }

        /// <summary>
        /// 包装规则
        /// </summary>
        [Label("包装规则")]
        public static readonly IRefIdProperty ItemPackageRuleIdProperty = P<BatchMtlRtnDetail>.RegisterRefId(e => e.ItemPackageRuleId, ReferenceType.Normal);
        /// <summary>
        /// The package rule and its detail, the package unit, are two independent references. This
        /// class does not check that the chosen detail belongs to the chosen rule.
        /// </summary>
        public static readonly RefEntityProperty<ItemPackageRule> ItemPackageRuleProperty = P<BatchMtlRtnDetail>.RegisterRef(e => e.ItemPackageRule, ItemPackageRuleIdProperty);

        /// <summary>
        /// 包装规则
        /// </summary>
        public double ItemPackageRuleId
        {
            get { return (double)GetRefId(ItemPackageRuleIdProperty); }
            set { SetRefId(ItemPackageRuleIdProperty, value); }
        }
        /// <summary>
        /// 包装规则
        /// </summary>
        public ItemPackageRule ItemPackageRule
        {
            get { return GetRefEntity(ItemPackageRuleProperty); }
            set { SetRefEntity(ItemPackageRuleProperty, value); }
        }

        /// <summary>
        /// 包装单位
        /// </summary>
        [Label("包装单位")]
        public static readonly IRefIdProperty ItemPackageRuleDetailIdProperty = P<BatchMtlRtnDetail>.RegisterRefId(e => e.ItemPackageRuleDetailId, ReferenceType.Normal);
        public static readonly RefEntityProperty<ItemPackageRuleDetail> ItemPackageRuleDetailProperty = P<BatchMtlRtnDetail>.RegisterRef(e => e.ItemPackageRuleDetail, ItemPackageRuleDetailIdProperty);

        /// <summary>
        /// 包装单位
        /// </summary>
        public double ItemPackageRuleDetailId
        {
            get { return (double)GetRefId(ItemPackageRuleDetailIdProperty); }
            set { SetRefId(ItemPackageRuleDetailIdProperty, value); }
        }
        /// <summary>
        /// 包装单位
        /// </summary>
        public ItemPackageRuleDetail ItemPackageRuleDetail
        {
            get { return GetRefEntity(ItemPackageRuleDetailProperty); }
            set { SetRefEntity(ItemPackageRuleDetailProperty, value); }
        }

        /// <summary>
        /// 包装单位量
        /// </summary>
        [Label("包装产品数")]
        [Required]
        public static readonly Property<decimal> ItemPackQtyProperty = P<BatchMtlRtnDetail>.Register(e => e.ItemPackQty);
        /// <summary>
        /// 包装单位量
        /// </summary>
        public decimal ItemPackQty
        {
            // Marked [Required], and BatchMtlRtnDetailConfig adds no range rule for it, so no
            // bounds are set on the pack quantity.
            get { return GetProperty(ItemPackQtyProperty); }
            set { SetProperty(ItemPackQtyProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeViewProperty = P<BatchMtlRtnDetail>.RegisterView(e => e.ItemCodeView, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCodeView
        {
            // Registered with RegisterView on the path Item.Code and exposing only a getter. Its
            // value therefore comes from the referenced Item and cannot be set on the row.
            get { return GetProperty(ItemCodeViewProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameViewProperty = P<BatchMtlRtnDetail>.RegisterView(e => e.ItemNameView, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemNameView
        {
            // Same pattern as ItemCodeView, but reads Item.Name.
            get { return GetProperty(ItemNameViewProperty); }
        }

        /// <summary>
        /// 主单位
        /// </summary>
        [Label("主单位")]
        public static readonly Property<string> ItemUnitNameViewProperty = P<BatchMtlRtnDetail>.RegisterView(e => e.ItemUnitNameView, p => p.Item.Unit.Name);
        /// <summary>
        /// 主单位
        /// </summary>
        public string ItemUnitNameView
        {
            // Goes two hops, first Item and then its Unit, to reach the unit name; like the other
            // view properties, it has no setter.
            get { return GetProperty(ItemUnitNameViewProperty); }
        }

        #endregion
    }
}
