using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources.Employees;

namespace CYVIVO.Inventory.Onhands.ViewModels
{
    /// <summary>
    /// 物料收发存明细报表分页查询-查询条件：汇总报表的条件加上单据号、单据类型与交易
    /// </summary>
    [Serializable, QueryEntity]
    public class ItemIoDRPageViewModelCriteria : ItemIoSRPageViewModelCriteria
    {
        /// <summary>
        /// 单据号
        /// </summary>
        [Label("单据号")]
        public static readonly Property<string> BillNoProperty = P<ItemIoDRPageViewModelCriteria>.Register(e => e.BillNo);
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }

        /// <summary>
        /// 单据类型
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<CYVIVO.Core.Enums.OrderType?> OrderTypeProperty = P<ItemIoDRPageViewModelCriteria>.Register(e => e.OrderType);
        public CYVIVO.Core.Enums.OrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 交易
        /// </summary>
        [Label("交易")]
        public static readonly Property<double?> TransactionIdProperty = P<ItemIoDRPageViewModelCriteria>.Register(e => e.TransactionId);
        public double? TransactionId
        {
            get { return GetProperty(TransactionIdProperty); }
            set { SetProperty(TransactionIdProperty, value); }
        }

        /// <summary>
        /// Rows for this report are built by ItemIoReportController.GetItemIoDeiatls, which gets
        /// this whole criteria object, so every filter and paging field set here reaches the
        /// controller unchanged.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ItemIoReportController>().GetItemIoDeiatls(this);
        }
    }
}
