/*
 * Describes one row of the production-order detail list: a stored link to a parent production
 * order, a process tech order, a process tech and optionally an item, a resource group and a next
 * process tech order. It also stores a date range and an unscheduled quantity. The read-only view
 * properties copy names, quantity, material date, merge attributes and state from the linked
 * records. These copies are filled only when a query asks for view properties, as both controller
 * queries do. The entity config maps the entity onto a joined view, so a row exists only when its
 * three required links resolve.
 */
using System;
using System.Linq;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ComponentModel;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.Resources.ProcessTechs;

namespace CYVIVO.APS.AdvancePlan.WebAdvancePlans
{
    #region NotAssignOrderDetail

    /// <summary>
    /// 制程单明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("制程单明细")]
    public partial class NotAssignOrderDetail : Entity<double>
    {
        #region 构造器

        public NotAssignOrderDetail()
        {
        }

        #endregion

        #region 属性成员

        #region ProductOrderId

        /// <summary>
        /// 生产订单编号
        /// </summary>
        [Label("生产订单编号")]
        public static readonly IRefIdProperty ProductOrderIdProperty = P<NotAssignOrderDetail>.RegisterRefId<double>(e => e.ProductOrderId, ReferenceType.Parent);
        /// <summary>
        /// Registered with ReferenceType.Parent, so each detail belongs to one production order;
        /// GetDetailsByProductOrderId selects a page of details by matching this value against the
        /// parent id.
        /// </summary>
        public double ProductOrderId
        {
            get { return (double)GetRefId(ProductOrderIdProperty); }
            set { SetRefId(ProductOrderIdProperty, value); }
        }

        /// <summary>
        /// Resolves the ProductOrder entity from ProductOrderIdProperty, so setting either the id
        /// or the entity keeps the two in step.
        /// </summary>
        public static readonly RefEntityProperty<ProductOrder> ProductOrderProperty = P<NotAssignOrderDetail>.RegisterRef(e => e.ProductOrder, ProductOrderIdProperty);
        public ProductOrder ProductOrder
        {
            get { return GetRefEntity<ProductOrder>(ProductOrderProperty); }
            set { SetRefEntity(ProductOrderProperty, value); }
        }

        #endregion

        #region ProcessTechOrderId

        /// <summary>
        /// 工艺单编号
        /// </summary>
        [Label("工艺单编号")]
        public static readonly IRefIdProperty ProcessTechOrderIdProperty = P<NotAssignOrderDetail>.RegisterRefId<double>(e => e.ProcessTechOrderId, ReferenceType.Normal);
        /// <summary>
        /// Required link to the process tech order; the Qty, OrderRawMaterialDate, MergeOrderAttr
        /// and OrderState view columns are all read through it.
        /// </summary>
        public double ProcessTechOrderId
        {
            get { return (double)GetRefId(ProcessTechOrderIdProperty); }
            set { SetRefId(ProcessTechOrderIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProcessTechOrder> ProcessTechOrderProperty = P<NotAssignOrderDetail>.RegisterRef(e => e.ProcessTechOrder, ProcessTechOrderIdProperty);
        public ProcessTechOrder ProcessTechOrder
        {
            get { return GetRefEntity<ProcessTechOrder>(ProcessTechOrderProperty); }
            set { SetRefEntity(ProcessTechOrderProperty, value); }
        }

        #endregion

        #region ProcessId

        /// <summary>
        /// 制程编号
        /// </summary>
        [Label("制程编号")]
        public static readonly IRefIdProperty ProcessTechIdProperty = P<NotAssignOrderDetail>.RegisterRefId<double>(e => e.ProcessTechId, ReferenceType.Normal);
        /// <summary>
        /// Required link to the process tech; ProcessTechName and ProcessTechType are read through
        /// it, and the view's inner join drops rows whose id matches no process tech.
        /// </summary>
        public double ProcessTechId
        {
            get { return (double)GetRefId(ProcessTechIdProperty); }
            set { SetRefId(ProcessTechIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty = P<NotAssignOrderDetail>.RegisterRef(e => e.ProcessTech, ProcessTechIdProperty);
        public ProcessTech ProcessTech
        {
            get { return GetRefEntity<ProcessTech>(ProcessTechProperty); }
            set { SetRefEntity(ProcessTechProperty, value); }
        }

        #endregion

        #region ItemId

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<NotAssignOrderDetail>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Registered with a double id but exposed as nullable, so a detail can exist without an
        /// item; the view uses a left join here so such rows stay in the list.
        /// </summary>
        public double? ItemId
        {
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, (double?)value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<NotAssignOrderDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        #endregion

        #region BeginDate

        /// <summary>
        /// 开始日期
        /// </summary>
        [Label("开始日期")]
        public static readonly Property<DateTime?> BeginDateProperty = P<NotAssignOrderDetail>.Register(e => e.BeginDate);
        /// <summary>
        /// Stored start of the detail's date range; null means no start date has been set.
        /// </summary>
        public DateTime? BeginDate
        {
            get { return GetProperty(BeginDateProperty); }
            set { SetProperty(BeginDateProperty, value); }
        }

        #endregion

        #region EndDate

        /// <summary>
        /// 结束日期
        /// </summary>
        [Label("结束日期")]
        public static readonly Property<DateTime?> EndDateProperty = P<NotAssignOrderDetail>.Register(e => e.EndDate);
        /// <summary>
        /// Stored end of the date range, paired with BeginDate; nothing here checks that it falls
        /// after BeginDate.
        /// </summary>
        public DateTime? EndDate
        {
            get { return GetProperty(EndDateProperty); }
            set { SetProperty(EndDateProperty, value); }
        }

        #endregion

        #region ResourceGroup

        /// <summary>
        /// 分配资源组
        /// </summary>
        [Label("分配资源组")]
        public static readonly IRefIdProperty ResourceGroupIdProperty = P<NotAssignOrderDetail>.RegisterRefId<double>(e => e.ResourceGroupId, ReferenceType.Normal);
        /// <summary>
        /// Optional assigned resource group; null means no group is assigned yet.
        /// </summary>
        public double? ResourceGroupId
        {
            get { return (double?)GetRefNullableId(ResourceGroupIdProperty); }
            set { SetRefNullableId(ResourceGroupIdProperty, (double?)value); }
        }

        public static readonly RefEntityProperty<ResourceGroup> ResourceGroupProperty = P<NotAssignOrderDetail>.RegisterRef(e => e.ResourceGroup, ResourceGroupIdProperty);
        public ResourceGroup ResourceGroup
        {
            get { return GetRefEntity<ResourceGroup>(ResourceGroupProperty); }
            set { SetRefEntity(ResourceGroupProperty, value); }
        }

        #endregion

        #region NextProcessTechOrder

        /// <summary>
        /// 下一个工艺单
        /// </summary>
        [Label("下一个工艺单")]
        public static readonly IRefIdProperty NextProcessTechOrderIdProperty = P<NotAssignOrderDetail>.RegisterRefId<double>(e => e.NextProcessTechOrderId, ReferenceType.Normal);
        /// <summary>
        /// Optional link to a following process tech order, joined with a left join so rows without
        /// a successor are kept.
        /// </summary>
        public double? NextProcessTechOrderId
        {
            get { return (double?)GetRefNullableId(NextProcessTechOrderIdProperty); }
            set { SetRefNullableId(NextProcessTechOrderIdProperty, (double?)value); }
        }

        public static readonly RefEntityProperty<ProcessTechOrder> NextProcessTechOrderProperty = P<NotAssignOrderDetail>.RegisterRef(e => e.NextProcessTechOrder, NextProcessTechOrderIdProperty);
        public ProcessTechOrder NextProcessTechOrder
        {
            get { return GetRefEntity<ProcessTechOrder>(NextProcessTechOrderProperty); }
            set { SetRefEntity(NextProcessTechOrderProperty, value); }
        }

        #endregion

        #region UnArrageQty

        /// <summary>
        /// 未排数量
        /// </summary>
        [Label("未排数量")]
        public static readonly Property<decimal> UnArrageQtyProperty = P<NotAssignOrderDetail>.Register(e => e.UnArrageQty);
        /// <summary>
        /// Stored on the detail itself, unlike Qty, which is read from the linked process tech
        /// order; the two can therefore differ, for example Qty 100 with 40 still unscheduled.
        /// </summary>
        public decimal UnArrageQty
        {
            get { return GetProperty(UnArrageQtyProperty); }
            set { SetProperty(UnArrageQtyProperty, value); }
        }

        #endregion

        #region ProcessTechName

        /// <summary>
        /// View property following ProcessTech.Name; it has no setter and is only populated when
        /// loaded with view properties.
        /// </summary>
        [Label("制程名称")]
        public static readonly Property<string> ProcessTechNameProperty = P<NotAssignOrderDetail>.RegisterView(e => e.ProcessTechName, p => p.ProcessTech.Name);
        public string ProcessTechName
        {
            get { return GetProperty(ProcessTechNameProperty); }
        }

        #endregion

        #region ProcessTechType

        /// <summary>
        /// Follows a two-step path, from ProcessTech to its ProcessTechType and then to that type's
        /// Name, so it yields the type's display name rather than an id.
        /// </summary>
        [Label("制程类型")]
        public static readonly Property<string> ProcessTechTypeProperty = P<NotAssignOrderDetail>.RegisterView(e => e.ProcessTechType, p => p.ProcessTech.ProcessTechType.Name);
        public string ProcessTechType
        {
            get { return GetProperty(ProcessTechTypeProperty); }
        }

        #endregion


        #region ItemName

        /// <summary>
        /// Taken from the item reached through the left-joined ItemId, so rows with no item still
        /// appear in the list.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<NotAssignOrderDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        #endregion

        #region Qty

        /// <summary>
        /// Total quantity of the linked process tech order, shown next to the locally stored
        /// UnArrageQty.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<NotAssignOrderDetail>.RegisterView(e => e.Qty, p => p.ProcessTechOrder.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
        }

        #endregion

        #region OrderRawMaterialDate

        /// <summary>
        /// Raw material date copied from the linked process tech order; nullable because the source
        /// is nullable.
        /// </summary>
        [Label("齐料日期")]
        public static readonly Property<DateTime?> OrderRawMaterialDateProperty = P<NotAssignOrderDetail>.RegisterView(e => e.OrderRawMaterialDate, p => p.ProcessTechOrder.RawMaterialDate);
        public DateTime? OrderRawMaterialDate
        {
            get { return GetProperty(OrderRawMaterialDateProperty); }
        }

        #endregion

        #region MergeOrderAttr

        /// <summary>
        /// Merge attributes read from the process tech order, declared with a maximum length of
        /// 2000 characters.
        /// </summary>
        [Label("合单特性")]
        [MaxLength(2000)]
        public static readonly Property<string> MergeOrderAttrProperty = P<NotAssignOrderDetail>.RegisterView(e => e.MergeOrderAttr, p => p.ProcessTechOrder.MergeOrderAttr);
        public string MergeOrderAttr
        {
            get { return GetProperty(MergeOrderAttrProperty); }
        }

        #endregion

        #region OrderState

        /// <summary>
        /// Current state of the linked process tech order as a ProcessTechOrderState value,
        /// read-only on this entity.
        /// </summary>
        [Label("状态")]
        public static readonly Property<ProcessTechOrderState> OrderStateProperty = P<NotAssignOrderDetail>.RegisterView(e => e.OrderState, p=>p.ProcessTechOrder.OrderState);
        public ProcessTechOrderState OrderState
        {
            get { return GetProperty(OrderStateProperty); }
        }

        #endregion
        #endregion
    }
    #endregion

    #region NotAllotedOrderDetail

    /// <summary>
    /// Configures how NotAssignOrderDetail is read from storage; without this mapping the view
    /// columns above would have no source.
    /// </summary>
    internal class NotAllotedOrderDetailEntityConfig : EntityConfig<NotAssignOrderDetail>
    {
        protected override void ConfigMeta()
        {
            // Inner joins to ProductOrder, ProcessTech and ProcessTechOrder drop any detail whose
            // required id matches nothing. Left joins to Item and to the next ProcessTechOrder
            // keep rows whose optional ids are null.
            var view = Meta.MapView(() => DB.Query<NotAssignOrderDetail>().Join<ProductOrder>((n, p) => n.ProductOrderId == p.Id)
                .Join<ProcessTech>((n, p) => n.ProcessTechId == p.Id).Join<ProcessTechOrder>((n, p) => n.ProcessTechOrderId == p.Id)
                .LeftJoin<Item>((n, p) => n.ItemId == p.Id)
                .LeftJoin<ProcessTechOrder>((n, p)=>n.NextProcessTechOrderId == p.Id));

            // Maps every registered property, stored and view alike, onto the joined view's
            // columns.
            view.MapAllProperties();

            // The entity is a flat list, so no parent-child tree handling is applied to its rows.
            Meta.IsTreeEntity = false;
        }

    }
    #endregion
}
