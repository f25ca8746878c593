/*
 * Describes one added bill-of-materials line that belongs to a work order. It is a child record
 * pointing to its parent work order and to an item, and it holds quantities, loss and replacement
 * figures, reservation numbers and a remark. It also exposes the item code, item name and unit
 * name, read through the item reference. Each value is held in a property registered statically
 * with P<AddWorkOrderBom> and accessed through GetProperty/SetProperty or the reference helpers,
 * and AddWorkOrderBomConfig maps them to a single table.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using System.Linq.Expressions;
using CYVIVO.Items;

namespace CYVIVO.MES.WorkOrders
{
    //新增工单BOM
    [Serializable]
    [ChildEntity]
    [Label("新增工单BOM")]
    public class AddWorkOrderBom : DataEntity
    {
        #region 关联属性   

        /// <summary>
        /// 工单传递标识
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<AddWorkOrderBom>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Parent);
        /// <summary>
        /// Holds the parent reference id. It is registered with ReferenceType.Parent, so this row
        /// is owned by the work order it names, and the stored id is unboxed to Double on read.
        /// </summary>
        public Double WorkOrderId
        {
            get { return (Double)GetRefId(AddWorkOrderBom.WorkOrderIdProperty); }
            set { this.SetRefId(AddWorkOrderBom.WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<AddWorkOrderBom>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// Entity side of the same reference; it is registered against WorkOrderIdProperty, so
        /// setting either the entity or the id changes the same link.
        /// </summary>
        public WorkOrder WorkOrder
        {
            get { return this.GetRefEntity(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 物料标识
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<AddWorkOrderBom>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Holds an ordinary reference, not a parent one, to the item this line consumes.
        /// </summary>
        public Double ItemId
        {
            get { return (Double)GetRefId(AddWorkOrderBom.ItemIdProperty); }
            set { this.SetRefId(AddWorkOrderBom.ItemIdProperty, value); }
        }

        /// <summary>
        ///  物料
        /// </summary>
        [Label("物料")]
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<AddWorkOrderBom>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// Item entity behind ItemId; ItemCode, ItemName and UnitName below all read their values
        /// through this reference.
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }
        #endregion
        #region 属性
        /// <summary>
        /// 替代组
        /// </summary>
        [Label("替代组")]
        public static readonly Property<String> ReplacementItemGroupProperty = P<AddWorkOrderBom>.Register(e => e.ReplacementItemGroup);
        public String ReplacementItemGroup
        {
            get { return GetProperty(ReplacementItemGroupProperty); }
            set { SetProperty(ReplacementItemGroupProperty, value); }
        }

        /// <summary>
        /// 需求量
        /// </summary>
        [Label("需求量")]
        public static readonly Property<Decimal> RequireQtyProperty = P<AddWorkOrderBom>.Register(e => e.RequireQty);
        /// <summary>
        /// This is non-nullable, so an unset quantity reads as 0 rather than null, unlike LossRate
        /// and Replacement.
        /// </summary>
        public Decimal RequireQty
        {
            get { return GetProperty(RequireQtyProperty); }
            set { SetProperty(RequireQtyProperty, value); }
        }

        /// <summary>
        /// 单机定额
        /// </summary>
        [Label("单机定额")]
        public static readonly Property<Decimal> SingleQtyProperty = P<AddWorkOrderBom>.Register(e => e.SingleQty);
        public Decimal SingleQty
        {
            get { return GetProperty(SingleQtyProperty); }
            set { SetProperty(SingleQtyProperty, value); }
        }


        /// <summary>
        /// 损耗率
        /// </summary>
        [Label("损耗率")]
        public static readonly Property<Decimal?> LossRateProperty = P<AddWorkOrderBom>.Register(e => e.LossRate);
        /// <summary>
        /// This is nullable, so a rate that was never given stays distinct from a rate of zero.
        /// </summary>
        public Decimal? LossRate
        {
            get { return GetProperty(LossRateProperty); }
            set { SetProperty(LossRateProperty, value); }
        }

        /// <summary>
        /// 替代比例
        /// </summary>
        [Label("替代比例")]
        public static readonly Property<Decimal?> ReplacementProperty = P<AddWorkOrderBom>.Register(e => e.Replacement);
        /// <summary>
        /// Nullable for the same reason as LossRate: an absent ratio and a ratio of 0 stay
        /// different values.
        /// </summary>
        public Decimal? Replacement
        {
            get { return GetProperty(ReplacementProperty); }
            set { SetProperty(ReplacementProperty, value); }
        }

        /// <summary>
        /// 预留单号
        /// </summary>
        [Label("预留单号")]
        public static readonly Property<String> ReserveNoProperty = P<AddWorkOrderBom>.Register(e => e.ReserveNo);
        public String ReserveNo
        {
            get { return GetProperty(ReserveNoProperty); }
            set { SetProperty(ReserveNoProperty, value); }
        }

        /// <summary>
        /// 预留单行号
        /// </summary>
        [Label("预留单行号")]
        public static readonly Property<String> ReserveLineNoProperty = P<AddWorkOrderBom>.Register(e => e.ReserveLineNo);
        public String ReserveLineNo
        {
            get { return GetProperty(ReserveLineNoProperty); }
            set { SetProperty(ReserveLineNoProperty, value); }
        }
          
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<String> RemarkProperty = P<AddWorkOrderBom>.Register(e => e.Remark);
        public String Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<AddWorkOrderBom>.RegisterView(e => e.ItemCode, a => a.Item.Code);
        /// <summary>
        /// View property whose value comes from Item.Code through the Item reference rather than
        /// from a column of its own; unlike ItemName and UnitName it also declares a setter.
        /// </summary>
        public String ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<String> ItemNameProperty = P<AddWorkOrderBom>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public String ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 单位名称
        /// </summary>
        [Label("单位名称")]
        public static readonly Property<String> UnitNameProperty = P<AddWorkOrderBom>.RegisterView(e => e.UnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// Follows two references, Item and then Item.Unit, to reach the unit name.
        /// </summary>
        public String UnitName
        {
            get { return GetProperty(UnitNameProperty); }
        }
        #endregion
    }

    /// <summary>
    /// Database mapping for AddWorkOrderBom, applied through the ConfigMeta override.
    /// </summary>
    internal class AddWorkOrderBomConfig : EntityConfig<AddWorkOrderBom>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to table ADD_WO_BOM and every registered property to a column; the
            // per-property settings that follow adjust this mapping, so they must come after
            // MapAllProperties.
            this.Meta.MapTable("ADD_WO_BOM").MapAllProperties();
            // The work order id column gets an index but no foreign-key constraint, so looking up
            // a work order's lines stays indexed while the database does not enforce that the
            // parent row exists.
            this.Meta.Property(AddWorkOrderBom.WorkOrderIdProperty).ColumnMeta.IgnoreFK().HasIndex();//工单外键
           
            this.Meta.EnablePhantoms();
          
        }
    }
}
