/*
 * Returns one page of PurAsnDetailDataViewModel rows, filtered by up to three optional text
 * fields. Fetch starts a query over that view and adds a substring match for each of No, PoNo and
 * ItemCode whose text is set. It then applies the caller's sort order and pages the result.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt.PurReceipt.ViewModels
{
    /// <summary>
    /// 收料通知单数据表查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("收料通知单数据表查询")]
    public class PurAsnDetailDataViewModelCriteria : Criteria
    {
        /// <summary>
        /// 单号
        /// </summary>
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<PurAsnDetailDataViewModelCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 采购订单号
        /// </summary>
        [Label("采购订单号")]
        public static readonly Property<string> PoNoProperty = P<PurAsnDetailDataViewModelCriteria>.Register(e => e.PoNo);
        public string PoNo
        {
            get { return GetProperty(PoNoProperty); }
            set { SetProperty(PoNoProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PurAsnDetailDataViewModelCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 按单号、采购订单号、物料编码查询收料通知单明细
        /// </summary>
        protected override EntityList Fetch()
        {
            var q = RepositoryFactory.Query<PurAsnDetailDataViewModel>();
            // Each filter is a substring match and is skipped when its text is null or empty, so a
            // blank field does not restrict that column.
            if (!string.IsNullOrEmpty(No)) q.Where(p => p.No.Contains(No));
            if (!string.IsNullOrEmpty(PoNo)) q.Where(p => p.PoNo.Contains(PoNo));
            if (!string.IsNullOrEmpty(ItemCode)) q.Where(p => p.ItemCode.Contains(ItemCode));
            // Sorting comes from OrderInfoList and is applied before paging, so page boundaries
            // follow that order.
            q.OrderBy(OrderInfoList);
            // PagingInfo limits the result to the requested page.
            return q.ToList(PagingInfo);
        }
    }
}
