/*
 * Defines one child line of a put-away rule. It holds a strategy and a scene plus three groups of
 * optional settings. The source conditions are location, station, logic area, order type, ABC
 * class, transaction, shipper, four lot-attribute pairs, item category and turnover box model. The
 * target settings are location, area, station, station group, logic area and four lot-attribute
 * pairs. The location limits cover process types, location form, maximum counts, state, item
 * category, existing item, same-item onhand, and four storage and four space limits. Each
 * reference pairs a RefId descriptor with a RefEntity descriptor built on it, and
 * OnShelvesRuleDetailConfig maps all properties to a table.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.Boxs;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;

namespace CYVIVO.Inventory.Strategy
{
    /// <summary>
    /// 上架规则明细：一条策略及其来源条件、目标与库位限制。<br />
    /// 明细按顺序执行，第一个给出库位的策略生效。
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("上架规则明细")]
    public class OnShelvesRuleDetail : DataEntity
    {
        /// <summary>
        /// 上架规则
        /// </summary>
        [Label("上架规则")]
        public static readonly IRefIdProperty OnShelvesRuleIdProperty = P<OnShelvesRuleDetail>.RegisterRefId(e => e.OnShelvesRuleId, ReferenceType.Parent);
        /// <summary>
        /// The id is registered with ReferenceType.Parent, which places this detail under
        /// OnShelvesRule. The getter casts to non-nullable double, so there is no null state for a
        /// detail lacking a parent id.
        /// </summary>
        public double OnShelvesRuleId
        {
            get { return (double)GetRefId(OnShelvesRuleIdProperty); }
            set { SetRefId(OnShelvesRuleIdProperty, value); }
        }
        /// <summary>
        /// Static initializers run in textual order, so every RegisterRef call in this class must
        /// come after the RefId field it is passed. Swapping this pair would hand RegisterRef a
        /// null OnShelvesRuleIdProperty, and the same holds for each pair below.
        /// </summary>
        public static readonly RefEntityProperty<OnShelvesRule> OnShelvesRuleProperty = P<OnShelvesRuleDetail>.RegisterRef(e => e.OnShelvesRule, OnShelvesRuleIdProperty);
        /// <summary>
        /// 上架规则
        /// </summary>
        public OnShelvesRule OnShelvesRule
        {
            get { return GetRefEntity(OnShelvesRuleProperty); }
            set { SetRefEntity(OnShelvesRuleProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<OnShelvesRuleDetail>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// Unlike every other reference in this class, WarehouseId is non-nullable. The accessor
        /// always returns a number, so there is no null state on a detail to stand for no
        /// warehouse.
        /// </summary>
        public double WarehouseId
        {
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<OnShelvesRuleDetail>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 上架策略
        /// </summary>
        [Label("上架策略")]
        public static readonly Property<StrategyType?> StrategyProperty = P<OnShelvesRuleDetail>.Register(e => e.Strategy);
        /// <summary>
        /// Strategy is nullable while SceneType below is not, so a detail can exist with no
        /// strategy chosen but always holds some SceneType value.
        /// </summary>
        public StrategyType? Strategy
        {
            get { return GetProperty(StrategyProperty); }
            set { SetProperty(StrategyProperty, value); }
        }

        /// <summary>
        /// 场景
        /// </summary>
        [Label("场景")]
        public static readonly Property<SceneType> SceneTypeProperty = P<OnShelvesRuleDetail>.Register(e => e.SceneType);
        public SceneType SceneType
        {
            get { return GetProperty(SceneTypeProperty); }
            set { SetProperty(SceneTypeProperty, value); }
        }

        #region 来源条件

        /// <summary>
        /// 来源库位
        /// </summary>
        [Label("来源库位")]
        public static readonly IRefIdProperty FromLocationIdProperty = P<OnShelvesRuleDetail>.RegisterRefId(e => e.FromLocationId, ReferenceType.Normal);
        /// <summary>
        /// Every source condition in this region is nullable, so null is the stored form of an
        /// unset condition. FromLocation is registered on FromLocationIdProperty, so the id
        /// accessor and the entity accessor describe one reference, not two separate values.
        /// </summary>
        public double? FromLocationId
        {
            get { return (double?)GetRefNullableId(FromLocationIdProperty); }
            set { SetRefNullableId(FromLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> FromLocationProperty = P<OnShelvesRuleDetail>.RegisterRef(e => e.FromLocation, FromLocationIdProperty);
        /// <summary>
        /// 来源库位
        /// </summary>
        public StorageLocation FromLocation
        {
            get { return GetRefEntity(FromLocationProperty); }
            set { SetRefEntity(FromLocationProperty, value); }
        }

        /// <summary>
        /// 来源站台
        /// </summary>
        [Label("来源站台")]
        public static readonly IRefIdProperty FromStationIdProperty = P<OnShelvesRuleDetail>.RegisterRefId(e => e.FromStationId, ReferenceType.Normal);
        /// <summary>
        /// The source side names a single Station only. The target side has both ToStation and
        /// ToStationGroup, so a station group can be a target but not a source condition.
        /// </summary>
        public double? FromStationId
        {
            get { return (double?)GetRefNullableId(FromStationIdProperty); }
            set { SetRefNullableId(FromStationIdProperty, value); }
        }
        public static readonly RefEntityProperty<Station> FromStationProperty = P<OnShelvesRuleDetail>.RegisterRef(e => e.FromStation, FromStationIdProperty);
        /// <summary>
        /// 来源站台
        /// </summary>
        public Station FromStation
        {
            get { return GetRefEntity(FromStationProperty); }
            set { SetRefEntity(FromStationProperty, value); }
        }

        /// <summary>
        /// 来源逻辑分区
        /// </summary>
        [Label("来源逻辑分区")]
        public static readonly IRefIdProperty FromLogicAreaIdProperty = P<OnShelvesRuleDetail>.RegisterRefId(e => e.FromLogicAreaId, ReferenceType.Normal);
        public double? FromLogicAreaId
        {
            get { return (double?)GetRefNullableId(FromLogicAreaIdProperty); }
            set { SetRefNullableId(FromLogicAreaIdProperty, value); }
        }
        public static readonly RefEntityProperty<LogicArea> FromLogicAreaProperty = P<OnShelvesRuleDetail>.RegisterRef(e => e.FromLogicArea, FromLogicAreaIdProperty);
        /// <summary>
        /// FromLogicArea resolves through FromLogicAreaProperty, which is built on
        /// FromLogicAreaIdProperty. It uses the same LogicArea type as ToLogicArea, so one
        /// partition can appear on both sides of a single detail.
        /// </summary>
        public LogicArea FromLogicArea
        {
            get { return GetRefEntity(FromLogicAreaProperty); }
            set { SetRefEntity(FromLogicAreaProperty, value); }
        }

        /// <summary>
        /// 单据类型
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<OrderType?> OrderTypeProperty = P<OnShelvesRuleDetail>.Register(e => e.OrderType);
        /// <summary>
        /// OrderType and AbcType are plain nullable enum values rather than references. They are
        /// stored directly and have no navigation accessor.
        /// </summary>
        public OrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// ABC分类
        /// </summary>
        [Label("ABC分类")]
        public static readonly Property<AbcType?> AbcTypeProperty = P<OnShelvesRuleDetail>.Register(e => e.AbcType);
        public AbcType? AbcType
        {
            get { return GetProperty(AbcTypeProperty); }
            set { SetProperty(AbcTypeProperty, value); }
        }

        /// <summary>
        /// 事务
        /// </summary>
        [Label("事务")]
        public static readonly IRefIdProperty TransactionIdProperty = P<OnShelvesRuleDetail>.RegisterRefId(e => e.TransactionId, ReferenceType.Normal);
        /// <summary>
        /// TransactionId refers to a Transaction entity and is registered as a Normal reference.
        /// Setting Transaction or TransactionId writes through the same descriptor.
        /// </summary>
        public double? TransactionId
        {
            get { return (double?)GetRefNullableId(TransactionIdProperty); }
            set { SetRefNullableId(TransactionIdProperty, value); }
        }
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<OnShelvesRuleDetail>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        /// <summary>
        /// 事务
        /// </summary>
        public Transaction Transaction
        {
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }

        /// <summary>
        /// 货主
        /// </summary>
        [Label("货主")]
        public static readonly IRefIdProperty ShipperIdProperty = P<OnShelvesRuleDetail>.RegisterRefId(e => e.ShipperId, ReferenceType.Normal);
        /// <summary>
        /// ShipperId and Shipper are typed against Customer, so the shipper condition holds a
        /// Customer record's id.
        /// </summary>
        public double? ShipperId
        {
            get { return (double?)GetRefNullableId(ShipperIdProperty); }
            set { SetRefNullableId(ShipperIdProperty, value); }
        }
        public static readonly RefEntityProperty<Customer> ShipperProperty = P<OnShelvesRuleDetail>.RegisterRef(e => e.Shipper, ShipperIdProperty);
        /// <summary>
        /// 货主
        /// </summary>
        public Customer Shipper
        {
            get { return GetRefEntity(ShipperProperty); }
            set { SetRefEntity(ShipperProperty, value); }
        }

        /// <summary>
        /// 来源批属性1
        /// </summary>
        [Label("来源批属性1")]
        public static readonly Property<LotAttName?> FromLotAtt01Property = P<OnShelvesRuleDetail>.Register(e => e.FromLotAtt01);
        /// <summary>
        /// Each source lot condition is a pair: FromLotAtt0N picks a LotAttName, and
        /// FromLotAtt0NValue holds the value as text whatever attribute is named. The halves are
        /// stored independently, so a name can be saved with a null value, or a value with no name.
        /// </summary>
        public LotAttName? FromLotAtt01
        {
            get { return GetProperty(FromLotAtt01Property); }
            set { SetProperty(FromLotAtt01Property, value); }
        }

        /// <summary>
        /// 来源批属性1值
        /// </summary>
        [Label("来源批属性1值")]
        public static readonly Property<string> FromLotAtt01ValueProperty = P<OnShelvesRuleDetail>.Register(e => e.FromLotAtt01Value);
        public string FromLotAtt01Value
        {
            get { return GetProperty(FromLotAtt01ValueProperty); }
            set { SetProperty(FromLotAtt01ValueProperty, value); }
        }

        /// <summary>
        /// 来源批属性2
        /// </summary>
        [Label("来源批属性2")]
        public static readonly Property<LotAttName?> FromLotAtt02Property = P<OnShelvesRuleDetail>.Register(e => e.FromLotAtt02);
        /// <summary>
        /// Pair 2 repeats pair 1's layout. The four source pairs are numbered 01 to 04, and no pair
        /// depends on another being set.
        /// </summary>
        public LotAttName? FromLotAtt02
        {
            get { return GetProperty(FromLotAtt02Property); }
            set { SetProperty(FromLotAtt02Property, value); }
        }

        /// <summary>
        /// 来源批属性2值
        /// </summary>
        [Label("来源批属性2值")]
        public static readonly Property<string> FromLotAtt02ValueProperty = P<OnShelvesRuleDetail>.Register(e => e.FromLotAtt02Value);
        public string FromLotAtt02Value
        {
            get { return GetProperty(FromLotAtt02ValueProperty); }
            set { SetProperty(FromLotAtt02ValueProperty, value); }
        }

        /// <summary>
        /// 来源批属性3
        /// </summary>
        [Label("来源批属性3")]
        public static readonly Property<LotAttName?> FromLotAtt03Property = P<OnShelvesRuleDetail>.Register(e => e.FromLotAtt03);
        public LotAttName? FromLotAtt03
        {
            get { return GetProperty(FromLotAtt03Property); }
            set { SetProperty(FromLotAtt03Property, value); }
        }

        /// <summary>
        /// 来源批属性3值
        /// </summary>
        [Label("来源批属性3值")]
        public static readonly Property<string> FromLotAtt03ValueProperty = P<OnShelvesRuleDetail>.Register(e => e.FromLotAtt03Value);
        public string FromLotAtt03Value
        {
            get { return GetProperty(FromLotAtt03ValueProperty); }
            set { SetProperty(FromLotAtt03ValueProperty, value); }
        }

        /// <summary>
        /// 来源批属性4
        /// </summary>
        [Label("来源批属性4")]
        public static readonly Property<LotAttName?> FromLotAtt04Property = P<OnShelvesRuleDetail>.Register(e => e.FromLotAtt04);
        /// <summary>
        /// Pair 4 is the last source lot slot. Adding a fifth would need a new LotAttName
        /// descriptor, a new string descriptor, their accessors and Labels.
        /// </summary>
        public LotAttName? FromLotAtt04
        {
            get { return GetProperty(FromLotAtt04Property); }
            set { SetProperty(FromLotAtt04Property, value); }
        }

        /// <summary>
        /// 来源批属性4值
        /// </summary>
        [Label("来源批属性4值")]
        public static readonly Property<string> FromLotAtt04ValueProperty = P<OnShelvesRuleDetail>.Register(e => e.FromLotAtt04Value);
        public string FromLotAtt04Value
        {
            get { return GetProperty(FromLotAtt04ValueProperty); }
            set { SetProperty(FromLotAtt04ValueProperty, value); }
        }

        /// <summary>
        /// 来源物料类别
        /// </summary>
        [Label("来源物料类别")]
        public static readonly IRefIdProperty FromItemCategoryIdProperty = P<OnShelvesRuleDetail>.RegisterRefId(e => e.FromItemCategoryId, ReferenceType.Normal);
        /// <summary>
        /// This source-side item category is distinct from ItemCategoryId in the location-limits
        /// region. Both use ItemCategory but sit under separate descriptors, so the two can hold
        /// different categories at once.
        /// </summary>
        public double? FromItemCategoryId
        {
            get { return (double?)GetRefNullableId(FromItemCategoryIdProperty); }
            set { SetRefNullableId(FromItemCategoryIdProperty, value); }
        }
        public static readonly RefEntityProperty<ItemCategory> FromItemCategoryProperty = P<OnShelvesRuleDetail>.RegisterRef(e => e.FromItemCategory, FromItemCategoryIdProperty);
        /// <summary>
        /// 来源物料类别
        /// </summary>
        public ItemCategory FromItemCategory
        {
            get { return GetRefEntity(FromItemCategoryProperty); }
            set { SetRefEntity(FromItemCategoryProperty, value); }
        }

        /// <summary>
        /// 周转箱型号
        /// </summary>
        [Label("周转箱型号")]
        public static readonly IRefIdProperty TrunoverBoxModelIdProperty = P<OnShelvesRuleDetail>.RegisterRefId(e => e.TrunoverBoxModelId, ReferenceType.Normal);
        /// <summary>
        /// TrunoverBoxModelId references a TurnoverBoxModel from the Packages.Boxs namespace. It is
        /// the only source condition on container type in this class.
        /// </summary>
        public double? TrunoverBoxModelId
        {
            get { return (double?)GetRefNullableId(TrunoverBoxModelIdProperty); }
            set { SetRefNullableId(TrunoverBoxModelIdProperty, value); }
        }
        public static readonly RefEntityProperty<TurnoverBoxModel> TrunoverBoxModelProperty = P<OnShelvesRuleDetail>.RegisterRef(e => e.TrunoverBoxModel, TrunoverBoxModelIdProperty);
        /// <summary>
        /// 周转箱型号
        /// </summary>
        public TurnoverBoxModel TrunoverBoxModel
        {
            get { return GetRefEntity(TrunoverBoxModelProperty); }
            set { SetRefEntity(TrunoverBoxModelProperty, value); }
        }
        #endregion

        #region 目标条件

        /// <summary>
        /// 目标库位
        /// </summary>
        [Label("目标库位")]
        public static readonly IRefIdProperty ToLocationIdProperty = P<OnShelvesRuleDetail>.RegisterRefId(e => e.ToLocationId, ReferenceType.Normal);
        /// <summary>
        /// Target settings start here and are all nullable. A detail can name a location, an area,
        /// a station, a station group, a logic area, several of these, or none; nothing in this
        /// class chooses between them.
        /// </summary>
        public double? ToLocationId
        {
            get { return (double?)GetRefNullableId(ToLocationIdProperty); }
            set { SetRefNullableId(ToLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> ToLocationProperty = P<OnShelvesRuleDetail>.RegisterRef(e => e.ToLocation, ToLocationIdProperty);
        /// <summary>
        /// 目标库位
        /// </summary>
        public StorageLocation ToLocation
        {
            get { return GetRefEntity(ToLocationProperty); }
            set { SetRefEntity(ToLocationProperty, value); }
        }

        /// <summary>
        /// 目标库区
        /// </summary>
        [Label("目标库区")]
        public static readonly IRefIdProperty ToAreaIdProperty = P<OnShelvesRuleDetail>.RegisterRefId(e => e.ToAreaId, ReferenceType.Normal);
        /// <summary>
        /// ToAreaId uses the same StorageArea type as AssignRuleDetail.StorageAreaId, so allocation
        /// and put-away rules refer to the same kind of area record.
        /// </summary>
        public double? ToAreaId
        {
            get { return (double?)GetRefNullableId(ToAreaIdProperty); }
            set { SetRefNullableId(ToAreaIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageArea> ToAreaProperty = P<OnShelvesRuleDetail>.RegisterRef(e => e.ToArea, ToAreaIdProperty);
        /// <summary>
        /// 目标库区
        /// </summary>
        public StorageArea ToArea
        {
            get { return GetRefEntity(ToAreaProperty); }
            set { SetRefEntity(ToAreaProperty, value); }
        }

        /// <summary>
        /// 目标站台
        /// </summary>
        [Label("目标站台")]
        public static readonly IRefIdProperty ToStationIdProperty = P<OnShelvesRuleDetail>.RegisterRefId(e => e.ToStationId, ReferenceType.Normal);
        public double? ToStationId
        {
            get { return (double?)GetRefNullableId(ToStationIdProperty); }
            set { SetRefNullableId(ToStationIdProperty, value); }
        }
        public static readonly RefEntityProperty<Station> ToStationProperty = P<OnShelvesRuleDetail>.RegisterRef(e => e.ToStation, ToStationIdProperty);
        /// <summary>
        /// 目标站台
        /// </summary>
        public Station ToStation
        {
            get { return GetRefEntity(ToStationProperty); }
            set { SetRefEntity(ToStationProperty, value); }
        }

        /// <summary>
        /// 目标站台组
        /// </summary>
        [Label("目标站台组")]
        public static readonly IRefIdProperty ToStationGroupIdProperty = P<OnShelvesRuleDetail>.RegisterRefId(e => e.ToStationGroupId, ReferenceType.Normal);
        /// <summary>
        /// ToStationGroup lets a target name a StationGroup instead of a single Station. Both ids
        /// have their own descriptors, so both may be set on one detail.
        /// </summary>
        public double? ToStationGroupId
        {
            get { return (double?)GetRefNullableId(ToStationGroupIdProperty); }
            set { SetRefNullableId(ToStationGroupIdProperty, value); }
        }
        public static readonly RefEntityProperty<StationGroup> ToStationGroupProperty = P<OnShelvesRuleDetail>.RegisterRef(e => e.ToStationGroup, ToStationGroupIdProperty);
        /// <summary>
        /// 目标站台组
        /// </summary>
        public StationGroup ToStationGroup
        {
            get { return GetRefEntity(ToStationGroupProperty); }
            set { SetRefEntity(ToStationGroupProperty, value); }
        }

        /// <summary>
        /// 目标逻辑分区
        /// </summary>
        [Label("目标逻辑分区")]
        public static readonly IRefIdProperty ToLogicAreaIdProperty = P<OnShelvesRuleDetail>.RegisterRefId(e => e.ToLogicAreaId, ReferenceType.Normal);
        public double? ToLogicAreaId
        {
            get { return (double?)GetRefNullableId(ToLogicAreaIdProperty); }
            set { SetRefNullableId(ToLogicAreaIdProperty, value); }
        }
        public static readonly RefEntityProperty<LogicArea> ToLogicAreaProperty = P<OnShelvesRuleDetail>.RegisterRef(e => e.ToLogicArea, ToLogicAreaIdProperty);
        /// <summary>
        /// ToLogicArea resolves through ToLogicAreaProperty, which RegisterRef built on
        /// ToLogicAreaIdProperty. That field must stay declared above for the static initializer to
        /// receive it.
        /// </summary>
        public LogicArea ToLogicArea
        {
            get { return GetRefEntity(ToLogicAreaProperty); }
            set { SetRefEntity(ToLogicAreaProperty, value); }
        }

        /// <summary>
        /// 目标批属性1
        /// </summary>
        [Label("目标批属性1")]
        public static readonly Property<LotAttName?> ToLotAtt01Property = P<OnShelvesRuleDetail>.Register(e => e.ToLotAtt01);
        /// <summary>
        /// Target lot attributes mirror the source ones: four LotAttName slots, each paired with a
        /// string value. They are stored apart from the FromLotAtt fields, so a detail may set a
        /// source pair, a target pair, both, or neither.
        /// </summary>
        public LotAttName? ToLotAtt01
        {
            get { return GetProperty(ToLotAtt01Property); }
            set { SetProperty(ToLotAtt01Property, value); }
        }

        /// <summary>
        /// 目标批属性1值
        /// </summary>
        [Label("目标批属性1值")]
        public static readonly Property<string> ToLotAtt01ValueProperty = P<OnShelvesRuleDetail>.Register(e => e.ToLotAtt01Value);
        public string ToLotAtt01Value
        {
            get { return GetProperty(ToLotAtt01ValueProperty); }
            set { SetProperty(ToLotAtt01ValueProperty, value); }
        }

        /// <summary>
        /// 目标批属性2
        /// </summary>
        [Label("目标批属性2")]
        public static readonly Property<LotAttName?> ToLotAtt02Property = P<OnShelvesRuleDetail>.Register(e => e.ToLotAtt02);
        public LotAttName? ToLotAtt02
        {
            get { return GetProperty(ToLotAtt02Property); }
            set { SetProperty(ToLotAtt02Property, value); }
        }

        /// <summary>
        /// 目标批属性2值
        /// </summary>
        [Label("目标批属性2值")]
        public static readonly Property<string> ToLotAtt02ValueProperty = P<OnShelvesRuleDetail>.Register(e => e.ToLotAtt02Value);
        public string ToLotAtt02Value
        {
            get { return GetProperty(ToLotAtt02ValueProperty); }
            set { SetProperty(ToLotAtt02ValueProperty, value); }
        }

        /// <summary>
        /// 目标批属性3
        /// </summary>
        [Label("目标批属性3")]
        public static readonly Property<LotAttName?> ToLotAtt03Property = P<OnShelvesRuleDetail>.Register(e => e.ToLotAtt03);
        public LotAttName? ToLotAtt03
        {
            get { return GetProperty(ToLotAtt03Property); }
            set { SetProperty(ToLotAtt03Property, value); }
        }

        /// <summary>
        /// 目标批属性3值
        /// </summary>
        [Label("目标批属性3值")]
        public static readonly Property<string> ToLotAtt03ValueProperty = P<OnShelvesRuleDetail>.Register(e => e.ToLotAtt03Value);
        public string ToLotAtt03Value
        {
            get { return GetProperty(ToLotAtt03ValueProperty); }
            set { SetProperty(ToLotAtt03ValueProperty, value); }
        }

        /// <summary>
        /// 目标批属性4
        /// </summary>
        [Label("目标批属性4")]
        public static readonly Property<LotAttName?> ToLotAtt04Property = P<OnShelvesRuleDetail>.Register(e => e.ToLotAtt04);
        /// <summary>
        /// Pair 4 closes the target group, matching the four source pairs. Both sides must gain
        /// slots together if the attribute count grows.
        /// </summary>
        public LotAttName? ToLotAtt04
        {
            get { return GetProperty(ToLotAtt04Property); }
            set { SetProperty(ToLotAtt04Property, value); }
        }

        /// <summary>
        /// 目标批属性4值
        /// </summary>
        [Label("目标批属性4值")]
        public static readonly Property<string> ToLotAtt04ValueProperty = P<OnShelvesRuleDetail>.Register(e => e.ToLotAtt04Value);
        public string ToLotAtt04Value
        {
            get { return GetProperty(ToLotAtt04ValueProperty); }
            set { SetProperty(ToLotAtt04ValueProperty, value); }
        }
        #endregion

        #region 库位限制

        /// <summary>
        /// 上架作业方式
        /// </summary>
        [Label("上架作业方式")]
        public static readonly Property<UpProcessType?> UpProcessTypeProperty = P<OnShelvesRuleDetail>.Register(e => e.UpProcessType);
        /// <summary>
        /// Location limits start here with two process-type settings. PickProcessType uses the same
        /// enum as AssignRuleDetail.PickProcessType, so one set of values serves both rule kinds.
        /// </summary>
        public UpProcessType? UpProcessType
        {
            get { return GetProperty(UpProcessTypeProperty); }
            set { SetProperty(UpProcessTypeProperty, value); }
        }

        /// <summary>
        /// 拣货作业方式
        /// </summary>
        [Label("拣货作业方式")]
        public static readonly Property<PickProcessType?> PickProcessTypeProperty = P<OnShelvesRuleDetail>.Register(e => e.PickProcessType);
        public PickProcessType? PickProcessType
        {
            get { return GetProperty(PickProcessTypeProperty); }
            set { SetProperty(PickProcessTypeProperty, value); }
        }

        /// <summary>
        /// 库位形态
        /// </summary>
        [Label("库位形态")]
        public static readonly Property<string> LocationTypeProperty = P<OnShelvesRuleDetail>.Register(e => e.LocationType);
        /// <summary>
        /// LocationType is a free string while its neighbours are enums or numbers. Its values are
        /// not bounded by a type here, and no MaxLength is attached to its descriptor.
        /// </summary>
        public string LocationType
        {
            get { return GetProperty(LocationTypeProperty); }
            set { SetProperty(LocationTypeProperty, value); }
        }

        /// <summary>
        /// 最大物料数
        /// </summary>
        [Label("最大物料数")]
        public static readonly Property<int?> MaxItemNumProperty = P<OnShelvesRuleDetail>.Register(e => e.MaxItemNum);
        /// <summary>
        /// MaxItemNum, MaxLotNum and MaxLocNum are int?, so null and 0 are distinct stored states.
        /// Nothing in this class treats null as zero or limits the range of the numbers.
        /// </summary>
        public int? MaxItemNum
        {
            get { return GetProperty(MaxItemNumProperty); }
            set { SetProperty(MaxItemNumProperty, value); }
        }

        /// <summary>
        /// 最大批次数
        /// </summary>
        [Label("最大批次数")]
        public static readonly Property<int?> MaxLotNumProperty = P<OnShelvesRuleDetail>.Register(e => e.MaxLotNum);
        public int? MaxLotNum
        {
            get { return GetProperty(MaxLotNumProperty); }
            set { SetProperty(MaxLotNumProperty, value); }
        }

        /// <summary>
        /// 最大库位数
        /// </summary>
        [Label("最大库位数")]
        public static readonly Property<int?> MaxLocNumProperty = P<OnShelvesRuleDetail>.Register(e => e.MaxLocNum);
        public int? MaxLocNum
        {
            get { return GetProperty(MaxLocNumProperty); }
            set { SetProperty(MaxLocNumProperty, value); }
        }

        /// <summary>
        /// 库位状态
        /// </summary>
        [Label("库位状态")]
        public static readonly Property<LocationState?> LocationStateProperty = P<OnShelvesRuleDetail>.Register(e => e.LocationState);
        /// <summary>
        /// LocationState is a nullable enum, and null is the only stored way to leave the
        /// location-state limit unset.
        /// </summary>
        public LocationState? LocationState
        {
            get { return GetProperty(LocationStateProperty); }
            set { SetProperty(LocationStateProperty, value); }
        }

        /// <summary>
        /// 物料类别
        /// </summary>
        [Label("物料类别")]
        public static readonly IRefIdProperty ItemCategoryIdProperty = P<OnShelvesRuleDetail>.RegisterRefId(e => e.ItemCategoryId, ReferenceType.Normal);
        public double? ItemCategoryId
        {
            get { return (double?)GetRefNullableId(ItemCategoryIdProperty); }
            set { SetRefNullableId(ItemCategoryIdProperty, value); }
        }
        public static readonly RefEntityProperty<ItemCategory> ItemCategoryProperty = P<OnShelvesRuleDetail>.RegisterRef(e => e.ItemCategory, ItemCategoryIdProperty);
        /// <summary>
        /// 物料类别
        /// </summary>
        public ItemCategory ItemCategory
        {
            get { return GetRefEntity(ItemCategoryProperty); }
            set { SetRefEntity(ItemCategoryProperty, value); }
        }

        /// <summary>
        /// 已存物料
        /// </summary>
        [Label("已存物料")]
        public static readonly IRefIdProperty ExistsItemIdProperty = P<OnShelvesRuleDetail>.RegisterRefId(e => e.ExistsItemId, ReferenceType.Normal);
        /// <summary>
        /// ExistsItemId refers to a single Item record, the only per-item reference in this class.
        /// IsSameItemOnhand below is a bool? rather than an item, so true, false and null are three
        /// distinct stored states.
        /// </summary>
        public double? ExistsItemId
        {
            get { return (double?)GetRefNullableId(ExistsItemIdProperty); }
            set { SetRefNullableId(ExistsItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ExistsItemProperty = P<OnShelvesRuleDetail>.RegisterRef(e => e.ExistsItem, ExistsItemIdProperty);
        /// <summary>
        /// 已存物料
        /// </summary>
        public Item ExistsItem
        {
            get { return GetRefEntity(ExistsItemProperty); }
            set { SetRefEntity(ExistsItemProperty, value); }
        }

        /// <summary>
        /// 同物料库存
        /// </summary>
        [Label("同物料库存")]
        public static readonly Property<bool?> IsSameItemOnhandProperty = P<OnShelvesRuleDetail>.Register(e => e.IsSameItemOnhand);
        public bool? IsSameItemOnhand
        {
            get { return GetProperty(IsSameItemOnhandProperty); }
            set { SetProperty(IsSameItemOnhandProperty, value); }
        }

        /// <summary>
        /// 存储限制1
        /// </summary>
        [Label("存储限制1")]
        public static readonly Property<StorageLimit?> StorageLimit1Property = P<OnShelvesRuleDetail>.Register(e => e.StorageLimit1);
        /// <summary>
        /// StorageLimit1 to StorageLimit4 are four numbered slots of one StorageLimit enum, each
        /// nullable and stored apart. Nothing here prevents gaps, such as slot 3 set while slot 2
        /// is null, or the same value in two slots.
        /// </summary>
        public StorageLimit? StorageLimit1
        {
            get { return GetProperty(StorageLimit1Property); }
            set { SetProperty(StorageLimit1Property, value); }
        }

        /// <summary>
        /// 存储限制2
        /// </summary>
        [Label("存储限制2")]
        public static readonly Property<StorageLimit?> StorageLimit2Property = P<OnShelvesRuleDetail>.Register(e => e.StorageLimit2);
        public StorageLimit? StorageLimit2
        {
            get { return GetProperty(StorageLimit2Property); }
            set { SetProperty(StorageLimit2Property, value); }
        }

        /// <summary>
        /// 存储限制3
        /// </summary>
        [Label("存储限制3")]
        public static readonly Property<StorageLimit?> StorageLimit3Property = P<OnShelvesRuleDetail>.Register(e => e.StorageLimit3);
        public StorageLimit? StorageLimit3
        {
            get { return GetProperty(StorageLimit3Property); }
            set { SetProperty(StorageLimit3Property, value); }
        }

        /// <summary>
        /// 存储限制4
        /// </summary>
        [Label("存储限制4")]
        public static readonly Property<StorageLimit?> StorageLimit4Property = P<OnShelvesRuleDetail>.Register(e => e.StorageLimit4);
        public StorageLimit? StorageLimit4
        {
            get { return GetProperty(StorageLimit4Property); }
            set { SetProperty(StorageLimit4Property, value); }
        }

        /// <summary>
        /// 空间限制1
        /// </summary>
        [Label("空间限制1")]
        public static readonly Property<SpaceLimit?> SpaceLimit1Property = P<OnShelvesRuleDetail>.Register(e => e.SpaceLimit1);
        /// <summary>
        /// SpaceLimit1 to SpaceLimit4 use the same four-slot layout with the SpaceLimit enum. A
        /// fifth slot would need a new descriptor, Label and accessor.
        /// </summary>
        public SpaceLimit? SpaceLimit1
        {
            get { return GetProperty(SpaceLimit1Property); }
            set { SetProperty(SpaceLimit1Property, value); }
        }

        /// <summary>
        /// 空间限制2
        /// </summary>
        [Label("空间限制2")]
        public static readonly Property<SpaceLimit?> SpaceLimit2Property = P<OnShelvesRuleDetail>.Register(e => e.SpaceLimit2);
        public SpaceLimit? SpaceLimit2
        {
            get { return GetProperty(SpaceLimit2Property); }
            set { SetProperty(SpaceLimit2Property, value); }
        }

        /// <summary>
        /// 空间限制3
        /// </summary>
        [Label("空间限制3")]
        public static readonly Property<SpaceLimit?> SpaceLimit3Property = P<OnShelvesRuleDetail>.Register(e => e.SpaceLimit3);
        public SpaceLimit? SpaceLimit3
        {
            get { return GetProperty(SpaceLimit3Property); }
            set { SetProperty(SpaceLimit3Property, value); }
        }

        /// <summary>
        /// 空间限制4
        /// </summary>
        [Label("空间限制4")]
        public static readonly Property<SpaceLimit?> SpaceLimit4Property = P<OnShelvesRuleDetail>.Register(e => e.SpaceLimit4);
        public SpaceLimit? SpaceLimit4
        {
            get { return GetProperty(SpaceLimit4Property); }
            set { SetProperty(SpaceLimit4Property, value); }
        }
        #endregion
    }

    /// <summary>
    /// This internal config chains MapTable and MapAllProperties with no per-field entries. Changes
    /// to the fields above need no matching edit here.
    /// </summary>
    internal class OnShelvesRuleDetailConfig : EntityConfig<OnShelvesRuleDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
