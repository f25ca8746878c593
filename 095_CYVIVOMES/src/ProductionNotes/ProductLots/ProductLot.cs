/*
 * Defines a production lot record as a root data entity: every field is a static registered
 * property paired with an instance accessor that reads and writes through the base class's
 * GetProperty/SetProperty store. Three references (a production notice, a product item and a work
 * order) are each split into a numeric id property and an entity property registered against that
 * id, so the two accessors of a pair share one key. The lot number, colour-master data, inspection
 * source, mixed-batch data and a yearly serial are plain stored values. The colour-lot list is
 * read lazily, and four view properties are read-only values resolved along reference paths.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.CSM;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionNotes.ProductLots.Configs;
using CYVIVO.Core.Processs.Enums;

namespace CYVIVO.MES.ProductionNotes.ProductLots
{
    /// <summary>
    /// 生产批次
    /// </summary>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(ColorLotNoConfig))]
    [ConditionQueryType(typeof(ProductLotCriteria))]
    [Label("生产批次列表")]
    public class ProductLot : DataEntity
    {
        #region 属性

        #region ProductionNote(关联生产通知单)

        /// <summary>
        /// 关联生产通知单ID
        /// </summary>
        [Label("生产通知单号")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<ProductLot>.RegisterRefId<double>(e => e.ProductionNoteId, ReferenceType.Weak);
        /// <summary>
        /// Ids are exposed as double, and the getter casts the stored reference id to double; this
        /// reference is registered as Weak, while Product and WorkOrder below are registered as
        /// Strong.
        /// </summary>
        public double ProductionNoteId
        {
            get { return (double)GetRefId(ProductionNoteIdProperty); }
            set { SetRefId(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// 关联生产通知单
        /// </summary>
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty =
            P<ProductLot>.RegisterRef<ProductionNote>(e => e.ProductionNote, ProductionNoteIdProperty);
        /// <summary>
        /// ProductionNoteProperty was registered with ProductionNoteIdProperty as its key, which
        /// ties this entity accessor to the id accessor above.
        /// </summary>
        public ProductionNote ProductionNote
        {
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }

        #endregion

        #region Product(关联产品)

        /// <summary>
        /// 关联产品ID
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<ProductLot>.RegisterRefId<double>(e => e.ProductId, ReferenceType.Strong);
        /// <summary>
        /// Same id and entity pairing as the production notice, but registered with
        /// ReferenceType.Strong; the label shown for the pair sits on the id property.
        /// </summary>
        public double ProductId
        {
            get { return (double)GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }

        /// <summary>
        /// 关联产品
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty =
            P<ProductLot>.RegisterRef<Item>(e => e.Product, ProductIdProperty);
        /// <summary>
        /// Typed as Item, so a lot points at an item record; ProductCode and ProductName in the
        /// View region read through this reference.
        /// </summary>
        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

        #endregion

        #region WorkOrder(关联工单)

        /// <summary>
        /// 关联工单ID
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<ProductLot>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Strong);
        /// <summary>
        /// Another Strong reference, with the same id and entity pairing as the product.
        /// </summary>
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// 关联工单
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty =
            P<ProductLot>.RegisterRef<WorkOrder>(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        #endregion

        //如果为U8颜色批次号 则为色母号 eg：W1-黑色 色母号为WBW
        /// <summary>
        /// 色母号
        /// </summary>
        [Label("色母号")]
        [Required]
        public static readonly Property<string> ColorMotherProperty = P<ProductLot>.Register(e => e.ColorMother);
        /// <summary>
        /// Marked Required, unlike FirstCode, and its column is widened to 4000 characters in
        /// ProductLotConfig.
        /// </summary>
        public string ColorMother
        {
            get { return GetProperty(ColorMotherProperty); }
            set { this.SetProperty(ColorMotherProperty, value); }
        }

        //批次首字母 如果为U8颜色批次号 则为色母首字母（U8单据明细最后一行数据） eg：W1-黑色 首字母为W 
        /// <summary>
        /// 批次首字母
        /// </summary>
        [Label("批次首字母")]
        public static readonly Property<string> FirstCodeProperty = P<ProductLot>.Register(e => e.FirstCode);
        /// <summary>
        /// Not marked Required, so a lot can be saved with no first code.
        /// </summary>
        public string FirstCode
        {
            get { return GetProperty(FirstCodeProperty); }
            set { this.SetProperty(FirstCodeProperty, value); }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        [Required]
        public static readonly Property<string> LotProperty = P<ProductLot>.Register(e => e.Lot);
        /// <summary>
        /// The lot number itself, marked Required and, like ColorMother, mapped to a 4000-character
        /// column.
        /// </summary>
        public string Lot
        {
            get { return GetProperty(LotProperty); }
            set { this.SetProperty(LotProperty, value); }
        }


        /// <summary>
        /// 主机方向
        /// </summary>
        [Label("主机方向")]
        public static readonly Property<HostDirection?> HostDirectionProperty = P<ProductLot>.Register(e => e.HostDirection);
        /// <summary>
        /// A nullable enum, so a lot can hold null here when no host direction was recorded.
        /// </summary>
        public HostDirection? HostDirection
        {
            get { return GetProperty(HostDirectionProperty); }
            set { this.SetProperty(HostDirectionProperty, value); }
        }

        /// <summary>
        /// 单号
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> SourceNoProperty = P<ProductLot>.Register(e => e.SourceNo);
        /// <summary>
        /// Free text with no Required mark; it pairs with InspectionType below.
        /// </summary>
        public string SourceNo
        {
            get { return GetProperty(SourceNoProperty); }
            set { this.SetProperty(SourceNoProperty, value); }
        }

        /// <summary>
        /// 检验类型
        /// </summary>
        [Label("检验类型")]
        public static readonly Property<Core.Inspections.InspectionType?> InspectionTypeProperty = P<ProductLot>.Register(e => e.InspectionType);
        /// <summary>
        /// Core.Inspections is not among the using directives, so the enum type is qualified here;
        /// it is nullable, so lots with no inspection data store null.
        /// </summary>
        public Core.Inspections.InspectionType? InspectionType
        {
            get { return GetProperty(InspectionTypeProperty); }
            set { this.SetProperty(InspectionTypeProperty, value); }
        }



        /// <summary>
        /// 库存批次（库存U8 单据 wip_depository_entry_head 的 rd_cvoucher 字段）
        /// </summary>
        [Label("库存批次")]
        public static readonly Property<string> OnhandLotProperty = P<ProductLot>.Register(e => e.OnhandLot);
        /// <summary>
        /// Plain text copied from the inventory voucher field named in the summary; no format is
        /// enforced here.
        /// </summary>
        public string OnhandLot
        {
            get { return GetProperty(OnhandLotProperty); }
            set { this.SetProperty(OnhandLotProperty, value); }
        }

        #region 序列号信息

        /// <summary>
        /// 年
        /// </summary>
        [Label("年度")]
        public static readonly Property<int?> YearProperty = P<ProductLot>.Register(e => e.Year);
        /// <summary>
        /// Year and SeqNo make up the serial part of the lot; both are nullable ints, so a lot with
        /// no generated serial keeps them null.
        /// </summary>
        public int? Year
        {
            get { return GetProperty(YearProperty); }
            set { this.SetProperty(YearProperty, value); }
        }

        /// <summary>
        /// 自然序号
        /// </summary>
        [Label("流水号")]
        public static readonly Property<int?> SeqNoProperty = P<ProductLot>.Register(e => e.SeqNo);
        public int? SeqNo
        {
            get { return GetProperty(SeqNoProperty); }
            set { this.SetProperty(SeqNoProperty, value); }
        }
        #endregion
        /// <summary>
        /// 生产批次颜色流水表
        /// </summary>
        [Label("颜色批次流水")]
        public static readonly ListProperty<EntityList<ColorLot>> ColorLotListProperty = P<ProductLot>.RegisterList(e => e.ColorLotList);
        /// <summary>
        /// There is no setter: GetLazyList loads the child ColorLot list on first access, and
        /// callers change the list's contents instead of assigning a new list.
        /// </summary>
        public EntityList<ColorLot> ColorLotList
        {
            get { return GetLazyList(ColorLotListProperty); }
        }

        /// <summary>
        /// 是否混批标识
        /// </summary>
        [Label("是否混批标识")]
        public static readonly Property<bool?> IsMixedProperty = P<ProductLot>.Register(e => e.IsMixed);
        /// <summary>
        /// Has three states (true, false, or null when mixing was never set); MixedBatchNo and
        /// MixedBatchScheme below carry the mixed-batch details.
        /// </summary>
        public bool? IsMixed
        {
            get { return GetProperty(IsMixedProperty); }
            set { SetProperty(IsMixedProperty, value); }
        }


        /// <summary>
        /// 拉丝入库的批号
        /// </summary>
        [Label("拉丝入库批次")]
        public static readonly Property<string> WireDrawingLotProperty = P<ProductLot>.Register(e => e.WireDrawingLot);
        /// <summary>
        /// A plain string, kept apart from Lot and OnhandLot, so a lot can carry three different
        /// lot numbers at once.
        /// </summary>
        public string WireDrawingLot
        {
            get { return GetProperty(WireDrawingLotProperty); }
            set { SetProperty(WireDrawingLotProperty, value); }
        }

        /// <summary>
        /// 消息（Message Group Number for each batch to be mixed in Message group）
        /// </summary>
        [Label("混批流水号")]
        public static readonly Property<string> MixedBatchNoProperty = P<ProductLot>.Register(e => e.MixedBatchNo);
        public string MixedBatchNo
        {
            get { return GetProperty(MixedBatchNoProperty); }
            set { SetProperty(MixedBatchNoProperty, value); }
        }
        /// <summary>
        /// 消息（Mixed Batch Determination Plan for each batch in Message group）
        /// </summary> 
        [Label("混批方案")]
        public static readonly Property<string> MixedBatchSchemeProperty = P<ProductLot>.Register(e => e.MixedBatchScheme);
        public string MixedBatchScheme
        {
            get { return GetProperty(MixedBatchSchemeProperty); }
            set { SetProperty(MixedBatchSchemeProperty, value); }
        }

        /// <summary>
        /// 是否是在生产的批次（同一机台多个批次生产时，此标识用于切换主批次记录，保证生产单只关联一个主批次）
        /// </summary>
        [Label("是否当前生产")]
        public static readonly Property<bool?> IsProductProperty = P<ProductLot>.Register(e => e.IsProduct);
        /// <summary>
        /// Nullable like IsMixed, so null is a state of its own and is not the same as false when
        /// the main lot is switched.
        /// </summary>
        public bool? IsProduct
        {
            get { return GetProperty(IsProductProperty); }
            set { SetProperty(IsProductProperty, value); }
        }


        #region View

        /// <summary>
        /// 工序名称
        /// </summary>
        [Label("工序名称")]
        public static readonly Property<string> ProcessNameProperty = P<ProductLot>.RegisterView(e => e.ProcessName, p => p.ProductionNote.Process.Name);
        /// <summary>
        /// View properties have no setter: RegisterView resolves the value along
        /// ProductionNote.Process.Name, so the value depends on the production notice reference
        /// being set.
        /// </summary>
        public string ProcessName { get { return GetProperty(ProcessNameProperty); } }

        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> MachineNameProperty = P<ProductLot>.RegisterView(e => e.MachineName, p => p.ProductionNote.Machine.Name);
        /// <summary>
        /// Resolved along ProductionNote.Machine.Name, so it depends on the production notice in
        /// the same way as ProcessName.
        /// </summary>
        public string MachineName { get { return GetProperty(MachineNameProperty); } }


        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<ProductLot>.RegisterView(e => e.ProductCode, p => p.Product.Code);
        /// <summary>
        /// Read through the Product reference (Product.Code) and not stored on the lot itself.
        /// </summary>
        public string ProductCode { get { return GetProperty(ProductCodeProperty); } }


        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<ProductLot>.RegisterView(e => e.ProductName, p => p.Product.Name);
        public string ProductName { get { return GetProperty(ProductNameProperty); } }

        #endregion

        #endregion

        #region 构造方法

        /// <summary>
        /// Parameterless and empty; all of the lot's state lives in the registered properties.
        /// </summary>
        public ProductLot()
        {

        }
        #endregion
    }

}
