/*
 * Builds a report row for one BOM line of a process tech order, backed by a query view. The query
 * starts from ProcessTechOrderBom and joins the owning ProcessTechOrder, then the ProductOrder of
 * that tech order, then the Item the line consumes. It projects item details, quantities and keys
 * into columns named after the properties. ReplateItemType is the one property with no projected
 * column, and ConfigMeta excludes it from column mapping. Apart from the extra Item join and that
 * exclusion, the view follows the same shape as DetailCriticalEventProcess.
 */
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrderBoms;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Scheduling.OrderDetailInfoReports.ViewModels
{
    /// <summary>
    /// 物料BOM
    /// </summary>
    [Serializable]
    [LabelAttribute("物料BOM")]
    [RootEntity]
    public class DetailItemBom : Entity<double>
    {
        #region LabelAttributes
        /// <summary>
        /// 制程工艺单
        /// </summary>
        [LabelAttribute("制程工艺单")]
        public static readonly Property<string> ProcessTechOrderProperty = P<DetailItemBom>.Register(e => e.ProcessTechOrder);
        /// <summary>
        /// This holds the Code of the process tech order. Its numeric key is in ProcessTechOrderId.
        /// </summary>
        public string ProcessTechOrder
        {
            get { return GetProperty(ProcessTechOrderProperty); }
            set { SetProperty(ProcessTechOrderProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [LabelAttribute("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<DetailItemBom>.Register(e => e.ItemCode);
        /// <summary>
        /// ItemCode and ItemName come from the joined Item record, not from the BOM line.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [LabelAttribute("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<DetailItemBom>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [LabelAttribute("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<DetailItemBom>.Register(e => e.SpecificationModel);
        /// <summary>
        /// SpecificationModel is read from the Item record, while ItemExtPropName is read from the
        /// BOM line itself.
        /// </summary>
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// 扩展属性
        /// </summary>
        [LabelAttribute("扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<DetailItemBom>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 替代料值
        /// </summary>
        [LabelAttribute("替代料值")]
        public static readonly Property<ReplateItemType> ReplateItemTypeProperty = P<DetailItemBom>.Register(e => e.ReplateItemType);
        /// <summary>
        /// No column of the view feeds this property, because ConfigMeta excludes it from mapping.
        /// The query therefore never fills it.
        /// </summary>
        public ReplateItemType ReplateItemType
        {
            get { return GetProperty(ReplateItemTypeProperty); }
            set { SetProperty(ReplateItemTypeProperty, value); }
        }

        /// <summary>
        /// 主料编码
        /// </summary>
        [LabelAttribute("主料编码")]
        public static readonly Property<string> MainItemCodeProperty = P<DetailItemBom>.Register(e => e.MainItemCode);
        /// <summary>
        /// A string property filled from the BOM line's MainMaterialId, not from an Item's Code.
        /// </summary>
        public string MainItemCode
        {
            get { return GetProperty(MainItemCodeProperty); }
            set { SetProperty(MainItemCodeProperty, value); }
        }

        /// <summary>
        /// 单位耗用量
        /// </summary>
        [LabelAttribute("单位耗用量")]
        public static readonly Property<decimal?> UnitQtyProperty = P<DetailItemBom>.Register(e => e.UnitQty);
        /// <summary>
        /// UnitQty is nullable, while DemandQty is not.
        /// </summary>
        public decimal? UnitQty
        {
            get { return GetProperty(UnitQtyProperty); }
            set { SetProperty(UnitQtyProperty, value); }
        }

        /// <summary>
        /// 来源类型
        /// </summary>
        [LabelAttribute("来源类型")]
        public static readonly Property<BomSourceType?> BomSourceProperty = P<DetailItemBom>.Register(e => e.BomSource);
        /// <summary>
        /// Nullable source type, read from the line's SourceType.
        /// </summary>
        public BomSourceType? BomSource
        {
            get { return GetProperty(BomSourceProperty); }
            set { SetProperty(BomSourceProperty, value); }
        }

        /// <summary>
        /// 需求数量
        /// </summary>
        [LabelAttribute("需求数量")]
        public static readonly Property<decimal> DemandQtyProperty = P<DetailItemBom>.Register(e => e.DemandQty);
        /// <summary>
        /// Read from the line's RequireQty; the column name differs from the property name.
        /// </summary>
        public decimal DemandQty
        {
            get { return GetProperty(DemandQtyProperty); }
            set { SetProperty(DemandQtyProperty, value); }
        }

        /// <summary>
        /// 工段名称
        /// </summary>
        [LabelAttribute("工段名称")]
        public static readonly Property<string> ProcessSegmentNameProperty = P<DetailItemBom>.Register(e => e.ProcessSegmentName);
        /// <summary>
        /// The name is read through the BOM line's ProcessSegment navigation, not through a
        /// separate join.
        /// </summary>
        public string ProcessSegmentName
        {
            get { return GetProperty(ProcessSegmentNameProperty); }
            set { SetProperty(ProcessSegmentNameProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [LabelAttribute("备注")]
        public static readonly Property<string> RemarkProperty = P<DetailItemBom>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 制程工艺单ID
        /// </summary>
        [LabelAttribute("制程工艺单ID")]
        public static readonly Property<double> ProcessTechOrderIdProperty = P<DetailItemBom>.Register(e => e.ProcessTechOrderId);
        /// <summary>
        /// Read from bom.ProcessTechOrderId. By the first join condition this equals pto.Id.
        /// </summary>
        public double ProcessTechOrderId
        {
            get { return GetProperty(ProcessTechOrderIdProperty); }
            set { SetProperty(ProcessTechOrderIdProperty, value); }
        }

        /// <summary>
        /// 生产订单ID
        /// </summary>
        [LabelAttribute("生产订单ID")]
        public static readonly Property<double> ProductOrderIdProperty = P<DetailItemBom>.Register(e => e.ProductOrderId);
        public double ProductOrderId
        {
            get { return GetProperty(ProductOrderIdProperty); }
            set { SetProperty(ProductOrderIdProperty, value); }
        }
        #endregion

        /// <summary>
        /// Metadata configuration nested in the entity. Its ConfigMeta declares the view the rows
        /// come from.
        /// </summary>
        internal class DetailItemBomEntityConfig : EntityConfig<DetailItemBom>
        {
            protected override void ConfigMeta()
            {
                // Built lazily inside a Func, like the key-event view. The ProductOrder join uses
                // the two-type Join overload, so its condition links pto to po instead of starting
                // from bom. The Item join links bom.ItemId to item.Id. Id = bom.Id makes the row
                // key the BOM line's key, so each row stands for one line.
                Func<IQuery> fetch = () =>
                DB.Query<ProcessTechOrderBom>("processTechOrderBom")
                .Join<ProcessTechOrder>("processTechOrder", (bom, pto) => bom.ProcessTechOrderId == pto.Id)
                .Join<ProcessTechOrder, ProductOrder>("productOrder", (pto, po) => pto.ProductOrderId == po.Id)
                .Join<Item>("item", (bom, item) => bom.ItemId == item.Id)
                .Select<ProcessTechOrder, ProductOrder, Item>((bom, pto, po, item) => new
                {
                    Id = bom.Id,
                    Process_Tech_Order = pto.Code,
                    Item_Code = item.Code,
                    Item_Name = item.Name,
                    Specification_Model = item.SpecificationModel,
                    Item_Ext_Prop_Name = bom.ItemExtPropName,
                    Main_Item_Code = bom.MainMaterialId,
                    Unit_Qty = bom.UnitQty,
                    Bom_Source = bom.SourceType,
                    Demand_Qty = bom.RequireQty,
                    Process_Segment_Name = bom.ProcessSegment.Name,
                    Remark = bom.Remark,
                    Process_Tech_Order_Id = bom.ProcessTechOrderId,
                    Product_Order_Id = po.Id
                }).ToQuery();

                // Maps every registered property, including ReplateItemType, even though the
                // select projects no Replate_Item_Type column.
                Meta.MapView(fetch).MapAllProperties();
                // Removes the column mapping for ReplateItemType. Without this call, that property
                // would stay mapped although the select projects no column for it.
                Meta.Property(ReplateItemTypeProperty).DontMapColumn();
            }
        }
    }
}
