/*
 * Holds the input for splitting production orders in bulk: a split quantity, a remainder-split
 * flag, and two child lists. One list holds the original order rows and the other holds the split
 * result rows. The root entity owns both lists by composition, and each list is read lazily
 * through GetLazyList. The loader registered for each list only creates a new empty list, so rows
 * come from the code that fills this view model, not from storage.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.Items;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.CSM.Customers;
using CYVIVO.WMS;

namespace CYVIVO.APS.ProductionOrders.ViewModels
{
    /// <summary>
    /// 批量拆分生产订单
    /// </summary>
    [Serializable]
    [RootEntityAttribute]
    [Label("批量拆分生产订单")]
    public class BatchSplitOrderViewModel : ViewModel
    {
        /// <summary>
        /// 订单拆分数量
        /// </summary>
        [Label("订单拆分数量")]
        public static readonly Property<Decimal> SplitQtyProperty = P<BatchSplitOrderViewModel>.Register(e => e.SplitQty);
        /// <summary>
        /// Split quantity entered for the batch. It is read and written through the registered
        /// SplitQtyProperty, not a backing field, so the label metadata on the static property
        /// applies to it.
        /// </summary>
        public Decimal SplitQty
        {
            get { return GetProperty(SplitQtyProperty); }
            set { SetProperty(SplitQtyProperty, value); }
        }
        /// <summary>
        /// 余数拆分
        /// </summary>
        [Label("余数拆分")]
        public static readonly Property<Boolean> IsRemainderSplistProperty = P<BatchSplitOrderViewModel>.Register(e => e.IsRemainderSplist);
        /// <summary>
        /// Remainder-split switch. The property name is spelled as registered, and the lambda in
        /// IsRemainderSplistProperty must keep naming this exact member.
        /// </summary>
        public Boolean IsRemainderSplist
        {
            get { return GetProperty(IsRemainderSplistProperty); }
            set { SetProperty(IsRemainderSplistProperty, value); }
        }

        #region 子对象

        /// 原始数据
        [Label("原始数据")]
        public static readonly ListProperty<EntityList<OriginalDetailViewModel>> OriginalDetailListProperty = P<BatchSplitOrderViewModel>.RegisterList(e => e.OriginalDetailList,
            new ListPropertyMeta() { HasManyType = HasManyType.Composition, DataProvider = new ListLoaderProvider((Entity e) => ((BatchSplitOrderViewModel)e).LoadOriginalDetailList()) });
        /// <summary>
        /// 原始数据
        /// </summary>
        public EntityList<OriginalDetailViewModel> OriginalDetailList
        {
            // First access goes through the ListLoaderProvider registered in
            // OriginalDetailListProperty, which calls LoadOriginalDetailList below.
            get { return GetLazyList(OriginalDetailListProperty); }
        }
        /// <summary>
        /// Loader behind OriginalDetailList. It returns a new empty list, so the original rows
        /// start empty until they are added.
        /// </summary>
        private EntityList<OriginalDetailViewModel> LoadOriginalDetailList()
        {
            return new EntityList<OriginalDetailViewModel>();
        }

        /// 拆分明细
        [Label("拆分明细")]
        public static readonly ListProperty<EntityList<BatchSplitOrderDetailViewModel>> DetailListProperty = P<BatchSplitOrderViewModel>.RegisterList(e => e.DetailList,
            new ListPropertyMeta() { HasManyType = HasManyType.Composition, DataProvider = new ListLoaderProvider((Entity e) => ((BatchSplitOrderViewModel)e).LoadDetailList()) });
        /// <summary>
        /// 拆分明细
        /// </summary>
        public EntityList<BatchSplitOrderDetailViewModel> DetailList
        {
            // Lazy read backed by DetailListProperty, whose loader is LoadDetailList.
            get { return GetLazyList(DetailListProperty); }
        }
        /// <summary>
        /// Loader behind DetailList. It returns a new empty list, so split rows exist only once
        /// they are added.
        /// </summary>
        private EntityList<BatchSplitOrderDetailViewModel> LoadDetailList()
        {
            return new EntityList<BatchSplitOrderDetailViewModel>();
        }

        #endregion
    }
}
