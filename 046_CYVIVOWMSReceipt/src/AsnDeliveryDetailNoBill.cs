/*
 * Defines the row shape and the query for choosing items to add as ASN delivery details when there
 * is no order behind them. AsnDeliveryDetailNoBillViewModel is one selectable row with item
 * identity and description, quantities, package rule and package unit references, ERP
 * sub-warehouse references, a gift flag and audit names and times, all held through registered
 * managed properties rather than fields. AsnDeliveryDetailNoBillCriteria is linked to the view
 * model by its ConditionQueryType attribute and adds owner, VMI, ASN, warehouse, item, item
 * manager, gift and delivery-id filters on top of the inherited ItemCriteria ones. Its Fetch hands
 * the whole criteria object to AsnService and picks one of two service methods by whether
 * DeliveryIds holds a value, so every filter must be filled before the query runs.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Shipment;
using CYVIVO.Packages;
using CYVIVO.Inventory;
using System.Dynamic;

namespace CYVIVO.WMS.Receipt
{
    #region 视图
    /// <summary>
    /// ASN送货明细无订单添加选择视图
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(AsnDeliveryDetailNoBillCriteria))]
    [Label("ASN送货明细无订单添加选择视图")]
    public class AsnDeliveryDetailNoBillViewModel : ViewModel
    {
        #region 行号
        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.LineNo);

        /// <summary>
        /// Gets or sets 行号。
        /// </summary>
        public string LineNo
        {
            // Each accessor reads and writes through the static property registered just above it,
            // so the value lives in the framework's property store and not in a field; the same
            // pattern repeats for every property in both classes.
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }
        #endregion
        #region 预期数量
        /// <summary>
        /// 预期数量
        /// </summary>
        [Label("预期数量")]
        public static readonly Property<decimal?> ExpectQtyProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.ExpectQty);

        /// <summary>
        /// Gets or sets 预期数量。
        /// </summary>
        public decimal? ExpectQty
        {
            // Nullable, unlike ItemPackQty: null means no expected quantity has been set, which is
            // distinct from an expected quantity of 0.
            get { return GetProperty(ExpectQtyProperty); }
            set { SetProperty(ExpectQtyProperty, value); }
        }
        #endregion
        #region 物料编码
        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.ItemCode);

        /// <summary>
        /// Gets or sets 物料编码。
        /// </summary>
        public string ItemCode
        {
            // The item is identified twice on a row, by this code and by ItemId below; nothing in
            // this class keeps the two consistent.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        #endregion
        #region 物料Id
        /// <summary>
        /// 物料Id
        /// </summary>
        public static readonly Property<double> ItemIdProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.ItemId);

        /// <summary>
        /// Gets or sets 物料Id。
        /// </summary>
        public double ItemId
        {
            // A plain double here, while the criteria's ItemId filter is double?, so a row always
            // reports a numeric item id where the filter can be left null.
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }
        #endregion
        #region 物料名称
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.ItemName);

        /// <summary>
        /// Gets or sets 物料名称。
        /// </summary>
        public string ItemName
        {
            // ItemName, ItemSpec and UnitName are text copied onto the row; the class holds no
            // reference to an item entity from which they could be reloaded.
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        #endregion
        #region 规格型号
        /// <summary>
        /// 物料规格
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.ItemSpec);

        /// <summary>
        /// Gets or sets 物料规格。
        /// </summary>
        public string ItemSpec
        {
            get { return GetProperty(ItemSpecProperty); }
            set { SetProperty(ItemSpecProperty, value); }
        }
        #endregion
        #region 单位
        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.UnitName);

        /// <summary>
        /// Gets or sets 单位。
        /// </summary>
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }
        #endregion
        #region 基本分类
        /// <summary>
        /// 物料类型
        /// </summary>
        [Label("基本分类")]
        public static readonly Property<ItemType> TypeProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.Type);

        /// <summary>
        /// Gets or sets 物料类型。
        /// </summary>
        public ItemType Type
        {
            // Stored as the ItemType enum rather than a string, unlike the other descriptive item
            // fields on the row.
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }
        #endregion
        #region 物料扩展属性
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.ItemExtPropName);

        /// <summary>
        /// Gets or sets 物料扩展属性。
        /// </summary>
        public string ItemExtPropName
        {
            // ItemExtPropName and ItemExtProp below carry the same Label, so anything that shows
            // properties by label gives both the same caption; code must tell them apart by
            // property name.
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
        #endregion
        #region 物料扩展属性
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.ItemExtProp);

        /// <summary>
        /// Gets or sets 物料扩展属性。
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }
        #endregion
        #region 启用扩展属性
        /// <summary>
        /// 启用扩展属性
        /// </summary>
        [Label("启用扩展属性")]
        public static readonly Property<bool> ItemEnableExtendPropertyProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.ItemEnableExtendProperty);

        /// <summary>
        /// Gets or sets 启用扩展属性。
        /// </summary>
        public bool ItemEnableExtendProperty
        {
            // Kept beside the two extension-property strings, but this class does not tie the flag
            // to whether those strings are filled.
            get { return GetProperty(ItemEnableExtendPropertyProperty); }
            set { SetProperty(ItemEnableExtendPropertyProperty, value); }
        }
        #endregion
        #region 相关单号
        /// <summary>
        /// 相关单号
        /// </summary>
        [Label("相关单号")]
        public static readonly Property<string> OrderNoProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.OrderNo);

        /// <summary>
        /// Gets or sets 相关单号。
        /// </summary>
        public string OrderNo
        {
            // OrderNo and OrderLineNo are plain strings with no rule in this class on when they
            // must be filled.
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }
        #endregion
        #region 相关订单行号
        /// <summary>
        /// 相关订单行号
        /// </summary>
        [Label("相关订单行号")]
        public static readonly Property<string> OrderLineNoProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.OrderLineNo);

        /// <summary>
        /// Gets or sets 相关订单行号。
        /// </summary>
        public string OrderLineNo
        {
            // A string, not a number, so order line numbers compare and sort as text: "10" comes
            // before "9".
            get { return GetProperty(OrderLineNoProperty); }
            set { SetProperty(OrderLineNoProperty, value); }
        }
        #endregion
        #region 送货明细Id
        /// <summary>
        /// 送货明细Id
        /// </summary>
        [Label("送货明细Id")]
        public static readonly Property<double?> DeliveryIdProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.DeliveryId);

        /// <summary>
        /// Gets or sets 送货明细Id。
        /// </summary>
        public double? DeliveryId
        {
            // Nullable, so null means the row carries no delivery detail id, as opposed to an id
            // of 0.
            get { return GetProperty(DeliveryIdProperty); }
            set { SetProperty(DeliveryIdProperty, value); }
        }
        #endregion
        #region 包装规则
        /// <summary>
        /// 包装规则
        /// </summary>
        [Label("包装规则")]
        public static readonly IRefIdProperty ItemPackageRuleIdProperty = P<AsnDeliveryDetailNoBillViewModel>.RegisterRefId(e => e.ItemPackageRuleId, ReferenceType.Default);

        /// <summary>
        /// Gets or sets 包装规则Id。
        /// </summary>		
        public double ItemPackageRuleId
        {
            // The id is read through GetRefId and cast to a non-nullable double, unlike the ERP
            // warehouse ids below, which go through GetRefNullableId; this reference is modelled
            // as one that always has a value.
            get { return (double)GetRefId(ItemPackageRuleIdProperty); }
            set { SetRefId(ItemPackageRuleIdProperty, value); }
        }
        /// <summary>
        /// 包装规则
        /// </summary>
        public static readonly RefEntityProperty<ItemPackageRule> ItemPackageRuleProperty = P<AsnDeliveryDetailNoBillViewModel>.RegisterRef(e => e.ItemPackageRule, ItemPackageRuleIdProperty);

        /// <summary>
        /// Gets or sets 包装规则。
        /// </summary>
        public ItemPackageRule ItemPackageRule
        {
            // ItemPackageRuleProperty was registered with ItemPackageRuleIdProperty, so this
            // entity accessor and the id accessor above address one reference: one gives the
            // ItemPackageRule entity, the other its key.
            get { return GetRefEntity(ItemPackageRuleProperty); }
            set { SetRefEntity(ItemPackageRuleProperty, value); }
        }
        #endregion
        #region 包装单位
        /// <summary>
        /// 包装单位
        /// </summary>
        [Label("包装单位")]
        public static readonly IRefIdProperty ItemPackageRuleDetailIdProperty = P<AsnDeliveryDetailNoBillViewModel>.RegisterRefId(e => e.ItemPackageRuleDetailId, ReferenceType.Default);

        /// <summary>
        /// Gets or sets 包装单位Id。
        /// </summary>		
        public double ItemPackageRuleDetailId
        {
            // Same id-plus-entity pairing as the package rule: a non-nullable double id read with
            // GetRefId, and the ItemPackageRuleDetail entity registered against it below.
            get { return (double)GetRefId(ItemPackageRuleDetailIdProperty); }
            set { SetRefId(ItemPackageRuleDetailIdProperty, value); }
        }
        /// <summary>
        /// 包装单位
        /// </summary>
        public static readonly RefEntityProperty<ItemPackageRuleDetail> ItemPackageRuleDetailProperty = P<AsnDeliveryDetailNoBillViewModel>.RegisterRef(e => e.ItemPackageRuleDetail, ItemPackageRuleDetailIdProperty);

        /// <summary>
        /// Gets or sets 包装单位。
        /// </summary>
        public ItemPackageRuleDetail ItemPackageRuleDetail
        {
            // Entity side of the package unit reference; setting it goes through SetRefEntity on
            // the property tied to ItemPackageRuleDetailIdProperty.
            get { return GetRefEntity(ItemPackageRuleDetailProperty); }
            set { SetRefEntity(ItemPackageRuleDetailProperty, value); }
        }
        #endregion
        #region 包装产品数
        /// <summary>
        /// 包装产品数
        /// </summary>
        [Label("包装产品数")]
        public static readonly Property<decimal> ItemPackQtyProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.ItemPackQty);

        /// <summary>
        /// Gets or sets 包装产品数。
        /// </summary>
        public decimal ItemPackQty
        {
            // Non-nullable decimal, unlike ExpectQty; nothing in this class links this per-package
            // count to the selected package unit or to ExpectQty.
            get { return GetProperty(ItemPackQtyProperty); }
            set { SetProperty(ItemPackQtyProperty, value); }
        }
        #endregion
        #region 创建人
        /// <summary>
        /// 创建人
        /// </summary>
        [Label("创建人")]
        public static readonly Property<string> CreateByNameProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.CreateByName);

        /// <summary>
        /// Gets or sets 创建人。
        /// </summary>
        public string CreateByName
        {
            // Creator and modifier are kept as display-name strings rather than ids or entity
            // references.
            get { return GetProperty(CreateByNameProperty); }
            set { SetProperty(CreateByNameProperty, value); }
        }
        #endregion
        #region 创建时间
        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateTime> CreateDateProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.CreateDate);

        /// <summary>
        /// Gets or sets 创建时间。
        /// </summary>
        public DateTime CreateDate
        {
            // Non-nullable DateTime, as is UpdateDate, so there is no null to mark a missing time.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        #endregion
        #region 修改人
        /// <summary>
        /// 修改人
        /// </summary>
        [Label("修改人")]
        public static readonly Property<string> UpdateByNameProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.UpdateByName);

        /// <summary>
        /// Gets or sets 修改人。
        /// </summary>
        public string UpdateByName
        {
            get { return GetProperty(UpdateByNameProperty); }
            set { SetProperty(UpdateByNameProperty, value); }
        }
        #endregion
        #region 修改时间
        /// <summary>
        /// 修改时间
        /// </summary>
        [Label("修改时间")]
        public static readonly Property<DateTime> UpdateDateProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.UpdateDate);

        /// <summary>
        /// Gets or sets 修改时间。
        /// </summary>
        public DateTime UpdateDate
        {
            get { return GetProperty(UpdateDateProperty); }
            set { SetProperty(UpdateDateProperty, value); }
        }
        #endregion
        #region 包装规则名称
        /// <summary>
        /// 包装规则名称
        /// </summary>
        [Label("包装规则名称")]
        public static readonly Property<string> ItemPackageRuleNameProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.ItemPackageRuleName);

        /// <summary>
        /// Gets or sets 包装规则名称。
        /// </summary>
        public string ItemPackageRuleName
        {
            // ItemPackageRuleName and PackageUnitName hold text separately from the
            // ItemPackageRule and ItemPackageRuleDetail references; the class does not derive one
            // from the other.
            get { return GetProperty(ItemPackageRuleNameProperty); }
            set { SetProperty(ItemPackageRuleNameProperty, value); }
        }
        #endregion
        #region 包装单位名称
        /// <summary>
        /// 包装单位名称
        /// </summary>
        [Label("包装单位名称")]
        public static readonly Property<string> PackageUnitNameProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.PackageUnitName);

        /// <summary>
        /// Gets or sets 包装单位名称。
        /// </summary>
        public string PackageUnitName
        {
            get { return GetProperty(PackageUnitNameProperty); }
            set { SetProperty(PackageUnitNameProperty, value); }
        }
        #endregion

        #region 批次属性08
        /// <summary>
        /// 批次属性08
        /// </summary>
        [Label("批次属性08")]
        public static readonly Property<string> LotAtt08Property = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.LotAtt08);

        /// <summary>
        /// Gets or sets 批次属性08。
        /// </summary>		
        public string LotAtt08
        {
            // The only lot attribute on the row; it is a free string with no format rule in this
            // class.
            get { return GetProperty(LotAtt08Property); }
            set { SetProperty(LotAtt08Property, value); }
        }
        #endregion

        #region 负责人
        /// <summary>
        /// 负责人
        /// </summary>
        [Label("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.ItemManagerName);

        /// <summary>
        /// Gets or sets 负责人。
        /// </summary>		
        public string ItemManagerName
        {
            // The manager appears on the row only as a name, while the criteria filters on a
            // numeric ItemManagerId.
            get { return GetProperty(ItemManagerNameProperty); }
            set { SetProperty(ItemManagerNameProperty, value); }
        }
        #endregion
        #region ERP子库
        /// <summary>
        /// ERP子库
        /// </summary>
        [Label("ERP子库")]
        public static readonly IRefIdProperty ToErpWarehouseIdProperty = P<AsnDeliveryDetailNoBillViewModel>.RegisterRefId(e => e.ToErpWarehouseId, ReferenceType.Default);

        /// <summary>
        /// Gets or sets ERP子库Id。
        /// </summary>		
        public double? ToErpWarehouseId
        {
            // Nullable reference: GetRefNullableId and SetRefNullableId allow null, meaning no ERP
            // sub-warehouse is set, and the cast to double? carries that null through.
            get { return (double?)GetRefNullableId(ToErpWarehouseIdProperty); }
            set { SetRefNullableId(ToErpWarehouseIdProperty, value); }
        }
        /// <summary>
        /// ERP子库
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> ToErpWarehouseProperty = P<AsnDeliveryDetailNoBillViewModel>.RegisterRef(e => e.ToErpWarehouse, ToErpWarehouseIdProperty);

        /// <summary>
        /// Gets or sets ERP子库。
        /// </summary>
        public ErpWarehouse ToErpWarehouse
        {
            // Entity side of the same reference, registered against ToErpWarehouseIdProperty.
            get { return GetRefEntity(ToErpWarehouseProperty); }
            set { SetRefEntity(ToErpWarehouseProperty, value); }
        }
        #endregion
        #region 调出ERP子库
        /// <summary>
        /// 调出ERP子库
        /// </summary>
        [Label("调出ERP子库")]
        public static readonly IRefIdProperty SourceErpWarehouseIdProperty = P<AsnDeliveryDetailNoBillViewModel>.RegisterRefId(e => e.SourceErpWarehouseId, ReferenceType.Default);

        /// <summary>
        /// Gets or sets 调出ERP子库Id。
        /// </summary>		
        public double? SourceErpWarehouseId
        {
            // Second ErpWarehouse reference, labelled as the transfer-out ERP sub-warehouse; it
            // uses the same nullable id and entity pairing as ToErpWarehouse and is set
            // independently of it.
            get { return (double?)GetRefNullableId(SourceErpWarehouseIdProperty); }
            set { SetRefNullableId(SourceErpWarehouseIdProperty, value); }
        }
        /// <summary>
        /// 调出ERP子库
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> SourceErpWarehouseProperty = P<AsnDeliveryDetailNoBillViewModel>.RegisterRef(e => e.SourceErpWarehouse, SourceErpWarehouseIdProperty);

        /// <summary>
        /// Gets or sets 调出ERP子库。
        /// </summary>
        public ErpWarehouse SourceErpWarehouse
        {
            // Entity side of the transfer-out reference, registered against
            // SourceErpWarehouseIdProperty.
            get { return GetRefEntity(SourceErpWarehouseProperty); }
            set { SetRefEntity(SourceErpWarehouseProperty, value); }
        }
        #endregion
        #region 是否赠品
        /// <summary>
        /// 是否赠品
        /// </summary>
        [Label("是否赠品")]
        public static readonly Property<bool> IsGiftProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.IsGift);

        /// <summary>
        /// Gets or sets 是否赠品。
        /// </summary>		
        public bool IsGift
        {
            // Mirrors the IsGift filter on the criteria class, which is passed to the service
            // together with the other filters.
            get { return GetProperty(IsGiftProperty); }
            set { SetProperty(IsGiftProperty, value); }
        }
        #endregion
        #region 备注
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<AsnDeliveryDetailNoBillViewModel>.Register(e => e.Remark);

        /// <summary>
        /// Gets or sets 备注。
        /// </summary>
        public string Remark
        {
            // Remark is the only free-text note on the row and has no length or format rule here.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        #endregion
    }
    #endregion 视图

    #region 查询
    /// <summary>
    /// ASN送货明细选择物料视图查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("ASN送货明细选择物料视图查询")]
    public class AsnDeliveryDetailNoBillCriteria : ItemCriteria
    {
        #region 货主

        /// <summary>
        /// IsVMI and SupplierId sit under the owner region; both reach AsnService only as part of
        /// the criteria object that Fetch passes along.
        /// </summary>
        public static readonly Property<bool> IsVMIProperty = P<AsnDeliveryDetailNoBillCriteria>.Register(e => e.IsVMI);

        /// <summary>
        /// 是否VMI
        /// </summary>		
        public bool IsVMI
        {
            get { return GetProperty(IsVMIProperty); }
            set { SetProperty(IsVMIProperty, value); }
        }


        /// <summary>
        /// Non-nullable double described as the owner, so an unset owner can only show up as a
        /// number, never as null.
        /// </summary>
        public static readonly Property<double> SupplierIdProperty = P<AsnDeliveryDetailNoBillCriteria>.Register(e => e.SupplierId);
        /// <summary>
        /// 货主
        /// </summary>		
        public double SupplierId
        {
            get { return GetProperty(SupplierIdProperty); }
            set { SetProperty(SupplierIdProperty, value); }
        }

        #endregion

        #region AsnId
        /// <summary>
        /// The ASN the selection is made for; non-nullable, so every query carries some ASN id
        /// value.
        /// </summary>
        public static readonly Property<double> AsnIdProperty = P<AsnDeliveryDetailNoBillCriteria>.Register(e => e.AsnId);
        /// <summary>
        /// 订单Id
        /// </summary>		
        public double AsnId
        {
            get { return GetProperty(AsnIdProperty); }
            set { SetProperty(AsnIdProperty, value); }
        }
        #endregion

        #region 物料Id
        /// <summary>
        /// 物料Id
        /// </summary>
        [Label("物料Id")]
        public static readonly Property<double?> ItemIdProperty = P<AsnDeliveryDetailNoBillCriteria>.Register(e => e.ItemId);

        /// <summary>
        /// Gets or sets 物料Id。
        /// </summary>		
        public double? ItemId
        {
            // Nullable, unlike AsnId and WarehouseId; with null it is up to the receiving service
            // method whether to filter by item at all.
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }
        #endregion
        #region 物料负责人
        /// <summary>
        /// 物料负责人Id
        /// </summary>
        [Label("物料负责人")]
        public static readonly Property<double?> ItemManagerIdProperty = P<AsnDeliveryDetailNoBillCriteria>.Register(e => e.ItemManagerId);
        /// <summary>
        /// Nullable numeric id, whereas rows show only ItemManagerName; turning this id into
        /// matching rows is the job of the service that receives the criteria.
        /// </summary>
        public double? ItemManagerId
        {
            get { return GetProperty(ItemManagerIdProperty); }
            set { SetProperty(ItemManagerIdProperty, value); }
        }
        #endregion
        #region DeliveryIds
        /// <summary>
        /// The one filter Fetch inspects itself: whether it holds a value decides which AsnService
        /// method answers the query. Its content is not parsed anywhere in this class.
        /// </summary>
        public static readonly Property<string> DeliveryIdsProperty = P<AsnDeliveryDetailNoBillCriteria>.Register(e => e.DeliveryIds);
        /// <summary>
        /// 明细Id
        /// </summary>		
        public string DeliveryIds
        {
            get { return GetProperty(DeliveryIdsProperty); }
            set { SetProperty(DeliveryIdsProperty, value); }
        }
        #endregion
        #region 仓库Id
        /// <summary>
        /// 仓库Id
        /// </summary>
        [Label("仓库Id")]
        public static readonly Property<double> WarehouseIdProperty = P<AsnDeliveryDetailNoBillCriteria>.Register(e => e.WarehouseId);

        /// <summary>
        /// Gets or sets 仓库Id。
        /// </summary>		
        public double WarehouseId
        {
            // Non-nullable warehouse id, passed to the service like every other filter.
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }
        #endregion

        #region 是否赠品
        /// <summary>
        /// 是否赠品
        /// </summary>
        [Label("是否赠品")]
        public static readonly Property<bool> IsGiftProperty = P<AsnDeliveryDetailNoBillCriteria>.Register(e => e.IsGift);

        /// <summary>
        /// Gets or sets 是否赠品。
        /// </summary>		
        public bool IsGift
        {
            // Same gift flag as on the view model rows; being a bool, it has no third state
            // meaning either.
            get { return GetProperty(IsGiftProperty); }
            set { SetProperty(IsGiftProperty, value); }
        }
        #endregion
        /// <summary>
        /// Called through the base criteria type rather than by name. Resolves AsnService from
        /// AppRuntime.Service on every call and passes this object itself, so all filters,
        /// including the inherited ItemCriteria ones, must already be set. The EntityList is
        /// returned exactly as the service gives it.
        /// </summary>
        protected override EntityList Fetch()
        {
            // Example: DeliveryIds set to some id text makes IsNotEmpty true and sends the
            // criteria to EditGetAsnDeliveryDetailNoBillCriterias; any value IsNotEmpty rejects
            // falls through to GetAsnDeliveryDetailNoBillViewModels below.
            if (this.DeliveryIds.IsNotEmpty())
                return AppRuntime.Service.Resolve<AsnService>().EditGetAsnDeliveryDetailNoBillCriterias(this);
            return AppRuntime.Service.Resolve<AsnService>().GetAsnDeliveryDetailNoBillViewModels(this);
        }


        /// <summary>
        /// Nothing is assigned here, so each filter starts from whatever its registration yields;
        /// none of the Register calls in this class supplies a default value.
        /// </summary>
        public AsnDeliveryDetailNoBillCriteria() { }
    }
    #endregion
}
