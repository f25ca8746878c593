/*
 * Defines one material line of a process tech order's bill of materials: the item needed, its unit
 * and total quantity, loss rate, process segment, process tech and source. A substitute line
 * points at its main material by item id and carries a replace rate. Values are managed properties
 * registered with P<T>; each reference stores an id and exposes the entity through a paired
 * property, and ItemCode and ItemName are read-only views through Item. The config class maps the
 * entity to its own table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ProcessSegments;
using CYVIVO.Resources.ProcessTechs;

namespace CYVIVO.APS.ProcessTechOrders
{
    /// <summary>
    /// 制程工艺单BOM：制程工艺单所需的物料及用量
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("制程工艺单BOM")]
    public class ProcessTechOrderBom : DataEntity
    {
        #region 制程工艺单
        /// <summary>
        /// The order reference is nullable, so a line can be stored without an order.
        /// </summary>
        [Label("制程工艺单")]
        public static readonly IRefIdProperty ProcessTechOrderIdProperty = P<ProcessTechOrderBom>.RegisterRefId(e => e.ProcessTechOrderId, ReferenceType.Normal);
        public double? ProcessTechOrderId
        {
            get { return (double?)GetRefNullableId(ProcessTechOrderIdProperty); }
            set { SetRefNullableId(ProcessTechOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProcessTechOrder> ProcessTechOrderProperty = P<ProcessTechOrderBom>.RegisterRef(e => e.ProcessTechOrder, ProcessTechOrderIdProperty);
        public ProcessTechOrder ProcessTechOrder
        {
            get { return GetRefEntity(ProcessTechOrderProperty); }
            set { SetRefEntity(ProcessTechOrderProperty, value); }
        }
        #endregion

        #region 生产订单
        /// <summary>
        /// ProductOrderId is a plain double, not a reference, so no ProductOrder entity is paired
        /// with it.
        /// </summary>
        [Label("生产订单")]
        public static readonly Property<double> ProductOrderIdProperty = P<ProcessTechOrderBom>.Register(e => e.ProductOrderId);
        public double ProductOrderId
        {
            get { return GetProperty(ProductOrderIdProperty); }
            set { SetProperty(ProductOrderIdProperty, value); }
        }
        #endregion

        #region 物料
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ProcessTechOrderBom>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<ProcessTechOrderBom>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// RegisterView derives this value from Item.Code, so it has only a getter and changes only
        /// when ItemId changes.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ProcessTechOrderBom>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// Same view pattern as ItemCode, over Item.Name.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ProcessTechOrderBom>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<ProcessTechOrderBom>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        [Label("扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<ProcessTechOrderBom>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
        #endregion

        #region 主料
        /// <summary>
        /// 替代料对应的主料物料Id；主料本身为空
        /// </summary>
        [Label("主料")]
        public static readonly Property<double?> MainMaterialIdProperty = P<ProcessTechOrderBom>.Register(e => e.MainMaterialId);
        /// <summary>
        /// An item id stored as a plain nullable double, not a reference property, so no Item
        /// entity is loaded through it.
        /// </summary>
        public double? MainMaterialId
        {
            get { return GetProperty(MainMaterialIdProperty); }
            set { SetProperty(MainMaterialIdProperty, value); }
        }

        [Label("替代比例")]
        public static readonly Property<int> ReplaceRateProperty = P<ProcessTechOrderBom>.Register(e => e.ReplaceRate);
        /// <summary>
        /// ReplaceRate is a non-nullable int, so every line, main or substitute, holds a number.
        /// </summary>
        public int ReplaceRate
        {
            get { return GetProperty(ReplaceRateProperty); }
            set { SetProperty(ReplaceRateProperty, value); }
        }
        #endregion

        #region 制程、工艺
        /// <summary>
        /// Both the segment and the tech references are nullable, so a line may name neither.
        /// </summary>
        [Label("制程")]
        public static readonly IRefIdProperty ProcessSegmentIdProperty = P<ProcessTechOrderBom>.RegisterRefId(e => e.ProcessSegmentId, ReferenceType.Normal);
        public double? ProcessSegmentId
        {
            get { return (double?)GetRefNullableId(ProcessSegmentIdProperty); }
            set { SetRefNullableId(ProcessSegmentIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProcessSegment> ProcessSegmentProperty = P<ProcessTechOrderBom>.RegisterRef(e => e.ProcessSegment, ProcessSegmentIdProperty);
        public ProcessSegment ProcessSegment
        {
            get { return GetRefEntity(ProcessSegmentProperty); }
            set { SetRefEntity(ProcessSegmentProperty, value); }
        }

        [Label("制程工艺")]
        public static readonly IRefIdProperty ProcessTechIdProperty = P<ProcessTechOrderBom>.RegisterRefId(e => e.ProcessTechId, ReferenceType.Normal);
        public double? ProcessTechId
        {
            get { return (double?)GetRefNullableId(ProcessTechIdProperty); }
            set { SetRefNullableId(ProcessTechIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty = P<ProcessTechOrderBom>.RegisterRef(e => e.ProcessTech, ProcessTechIdProperty);
        public ProcessTech ProcessTech
        {
            get { return GetRefEntity(ProcessTechProperty); }
            set { SetRefEntity(ProcessTechProperty, value); }
        }
        #endregion

        #region 用量
        /// <summary>
        /// UnitQty and RequireQty are stored separately; nothing in this entity derives RequireQty
        /// from UnitQty or LossRate.
        /// </summary>
        [Label("单位用量")]
        public static readonly Property<decimal> UnitQtyProperty = P<ProcessTechOrderBom>.Register(e => e.UnitQty);
        public decimal UnitQty
        {
            get { return GetProperty(UnitQtyProperty); }
            set { SetProperty(UnitQtyProperty, value); }
        }

        [Label("需求数量")]
        public static readonly Property<decimal> RequireQtyProperty = P<ProcessTechOrderBom>.Register(e => e.RequireQty);
        public decimal RequireQty
        {
            get { return GetProperty(RequireQtyProperty); }
            set { SetProperty(RequireQtyProperty, value); }
        }

        /// <summary>
        /// LossRate is nullable, unlike the two quantities above, so an absent rate stays distinct
        /// from zero.
        /// </summary>
        [Label("损耗率")]
        public static readonly Property<decimal?> LossRateProperty = P<ProcessTechOrderBom>.Register(e => e.LossRate);
        public decimal? LossRate
        {
            get { return GetProperty(LossRateProperty); }
            set { SetProperty(LossRateProperty, value); }
        }
        #endregion

        /// <summary>
        /// SourceType is a nullable BomSourceType, so a line can have no recorded source.
        /// </summary>
        [Label("来源")]
        public static readonly Property<BomSourceType?> SourceTypeProperty = P<ProcessTechOrderBom>.Register(e => e.SourceType);
        public BomSourceType? SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ProcessTechOrderBom>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
    }

    internal class ProcessTechOrderBomConfig : EntityConfig<ProcessTechOrderBom>
    {
        protected override void ConfigMeta()
        {
            // The entity is a root mapped to its own table, not a child of ProcessTechOrder, which
            // it reaches only through the nullable reference above.
            Meta.MapTable("APS_PROTECH_ORDER_BOM").MapAllProperties();
        }
    }
}
