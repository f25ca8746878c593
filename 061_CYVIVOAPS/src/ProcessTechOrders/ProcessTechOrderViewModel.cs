/*
 * Read-side model of a process tech order row used in queries. It joins a required production
 * order with an optional process tech order. It exposes merge state, material-ready date and an
 * update time, plus read-only quantity, item code and item name taken through the production
 * order. It is a root entity whose condition query is ProcessTechOrderViewModelCriteria, and it
 * owns a lazily loaded list of ChildProcessTechOrderViewModel components.
 */
using CYVIVO;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Domain;
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.ProcessTechOrders
{
    /// <summary>
    /// 制程工艺单
    /// </summary>
    [Serializable]
    [Label("制程工艺单")]
    [RootEntity()]
    [ConditionQueryType(typeof(ProcessTechOrderViewModelCriteria))]
    public class ProcessTechOrderViewModel : Entity<double>
    {
        #region 属性
        #region 合單狀態
        /// <summary>
        /// Not nullable, so every row carries a MergeState.
        /// </summary>
        [Label("合单状态")]
        public static readonly Property<MergeState> MergeStateProperty = P<ProcessTechOrderViewModel>.Register(e => e.MergeState);
        public MergeState MergeState
        {
            get { return GetProperty(MergeStateProperty); }
            set { SetProperty(MergeStateProperty, value); }
        }
        #endregion
        #region 齊料日期
        /// <summary>
        /// Nullable, so a row may have no material-ready date.
        /// </summary>
        [Label("齐料日期")]
        public static readonly Property<DateTime?> RawMaterialDateProperty = P<ProcessTechOrderViewModel>.Register(e => e.RawMaterialDate);
        public DateTime? RawMaterialDate
        {
            get { return GetProperty(RawMaterialDateProperty); }
            set { SetProperty(RawMaterialDateProperty, value); }
        }
        #endregion
        #region 生产订单
        /// <summary>
        /// Required link (non-nullable double) that the three view properties below resolve
        /// through.
        /// </summary>
        public static readonly IRefIdProperty ProductOrderIdProperty = P<ProcessTechOrderViewModel>.RegisterRefId<double>(e => e.ProductOrderId, ReferenceType.LinkedParent);
        public double ProductOrderId
        {
            get { return (double)GetRefId(ProductOrderIdProperty); }
            set { SetRefId(ProductOrderIdProperty, value); }
        }



        public static readonly RefEntityProperty<ProductOrder> ProductOrderProperty = P<ProcessTechOrderViewModel>.RegisterRef<ProductOrder>(e => e.ProductOrder, ProductOrderIdProperty);
        public ProductOrder ProductOrder
        {
            get { return GetRefEntity(ProductOrderProperty); }
            set { SetRefEntity(ProductOrderProperty, value); }
        }

        /// <summary>
        /// View properties follow paths from the ProductOrder reference and have no setters.
        /// ItemCode and ItemName go one step further, through ProductOrder.Item.
        /// </summary>
        [Label("数量")]
        public static readonly Property<string> ProductOrderQtyProperty = P<ProcessTechOrderViewModel>.RegisterView<string>(e => e.ProductOrderQty, p => p.ProductOrder.Qty);
        public string ProductOrderQty
        {
            get { return GetProperty(ProductOrderQtyProperty); }
        }
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ProcessTechOrderViewModel>.RegisterView<string>(e => e.ItemCode, p => p.ProductOrder.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ProcessTechOrderViewModel>.RegisterView<string>(e => e.ItemName, p => p.ProductOrder.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
        #endregion
        #region ProcessTechOrder
        /// <summary>
        /// Registered as double but exposed as double?, so a view row can exist for a production
        /// order that has no process tech order.
        /// </summary>
        public static readonly IRefIdProperty ProcessTechOrderIdProperty = P<ProcessTechOrderViewModel>.RegisterRefId<double>(e => e.ProcessTechOrderId, ReferenceType.LinkedParent);
        public double? ProcessTechOrderId
        {
            get { return (double?)GetRefNullableId(ProcessTechOrderIdProperty); }
            set { SetRefNullableId(ProcessTechOrderIdProperty, value); }
        }



        public static readonly RefEntityProperty<ProcessTechOrder> ProcessTechOrderProperty = P<ProcessTechOrderViewModel>.RegisterRef<ProcessTechOrder>(e => e.ProcessTechOrder, ProcessTechOrderIdProperty);
        public ProcessTechOrder ProcessTechOrder
        {
            get { return GetRefEntity(ProcessTechOrderProperty); }
            set { SetRefEntity(ProcessTechOrderProperty, value); }
        }

        #endregion
        #region 制程工艺单单身
        /// <summary>
        /// Components list loaded on demand. Reading DetailList calls GetLazyList, which uses the
        /// ListLoaderProvider to call LoadDetailList on the owning instance.
        /// </summary>
        public static readonly ListProperty<EntityList<ChildProcessTechOrderViewModel>> DetailListProperty = P<ProcessTechOrderViewModel>.RegisterList<EntityList<ChildProcessTechOrderViewModel>>(
          e => e.DetailList,
          new ListPropertyMeta()
          {
              HasManyType = HasManyType.Components,
              DataProvider = new ListLoaderProvider(e => (e as ProcessTechOrderViewModel).LoadDetailList())
          }
        );
        public EntityList<ChildProcessTechOrderViewModel> DetailList
        {
            get { return GetLazyList(DetailListProperty); }
        }
        /// <summary>
        /// Returns a new list with no items, and that list becomes DetailList when it is loaded.
        /// </summary>
        private EntityList<ChildProcessTechOrderViewModel> LoadDetailList()
        {
            return new EntityList<ChildProcessTechOrderViewModel>();
        }

        /// <summary>
        /// Plain settable property, not a view path. It holds whatever update time was assigned and
        /// does not follow ProductOrder.
        /// </summary>
        [Label("生产订单更新时间")]
        public static readonly Property<DateTime> LastUpdateDateProperty = P<ProcessTechOrderViewModel>.Register(e => e.LastUpdateDate);
        public DateTime LastUpdateDate
        {
            get { return GetProperty(LastUpdateDateProperty); }
            set { SetProperty(LastUpdateDateProperty, value); }
        }

        #endregion

        #endregion
    }
}
