/*
 * Adds bill number, order type and transaction filters to the summary-report criteria for the item
 * receipt/issue detail report, each held in a registered managed property. Fetch passes the whole
 * criteria to the report controller taken from the runtime service container, and that controller
 * builds the rows.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Services;
namespace CYVIVO.Inventory.Onhands.ViewModels
{
  /// <summary>
   /// 物料收发存明细报表Criteria：汇总报表的条件加上单据号、单据类型与交易
   /// </summary>
  [Serializable]
  [QueryEntity]
  public class ItemIoDRViewModelCriteria : ItemIoSRViewModelCriteria
    {
        /// <summary>
        /// 单据号
        /// </summary>
        [Label("单据号")]
        public static readonly Property<string> BillNoProperty = P<ItemIoDRViewModelCriteria>.Register(e => e.BillNo);
        /// <summary>
        /// The accessors read and write through BillNoProperty with GetProperty/SetProperty, with
        /// no backing field, and the other two properties work the same way.
        /// </summary>
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }

        /// <summary>
        /// 单据类型
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<CYVIVO.Core.Enums.OrderType?> OrderTypeProperty = P<ItemIoDRViewModelCriteria>.Register(e => e.OrderType);
        public CYVIVO.Core.Enums.OrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 交易
        /// </summary>
        [Label("交易")]
        public static readonly Property<double?> TransactionIdProperty = P<ItemIoDRViewModelCriteria>.Register(e => e.TransactionId);
        public double? TransactionId
        {
            get { return GetProperty(TransactionIdProperty); }
            set { SetProperty(TransactionIdProperty, value); }
        }
        /// <summary>
        /// This whole object is passed, so the inherited filters reach GetItemIoDeiatls together
        /// with these three.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ItemIoReportController>()
                .GetItemIoDeiatls(this);
        }
    }
}
