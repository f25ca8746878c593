/*
 * Adds a transaction id and an opening-row flag to the columns inherited from ItemIoDRViewModel.
 * Its condition query points at ItemIoDRPageViewModelCriteria, whose Fetch builds the rows in
 * ItemIoReportController.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands.ViewModels
{
    /// <summary>
    /// 物料收发存明细报表（分页）：由分页查询的结果行按列名填入，结存按页逐行累计
    /// </summary>
    [Serializable, RootEntity]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(ItemIoDRPageViewModelCriteria))]
    public class ItemIoDRPageViewModel : ItemIoDRViewModel
    {
        /// <summary>
        /// A nullable double id, matching the type of the criteria's TransactionId filter.
        /// </summary>
        [Label("交易")]
        public static readonly CYVIVO.Domain.Property<Double?> TransactionIdProperty = P<ItemIoDRPageViewModel>.Register(e => e.TransactionId);
        /// <summary>
        /// 交易
        /// </summary>
        public Double? TransactionId
        {
            get { return GetProperty(TransactionIdProperty); }
            set { SetProperty(TransactionIdProperty, value); }
        }

        /// <summary>
        /// A nullable bool, so a row may carry true, false or no flag at all.
        /// </summary>
        [Label("是否期初行")]
        public static readonly CYVIVO.Domain.Property<Boolean?> IsOpenInvProperty = P<ItemIoDRPageViewModel>.Register(e => e.IsOpenInv);
        /// <summary>
        /// 是否期初行
        /// </summary>
        public Boolean? IsOpenInv
        {
            get { return GetProperty(IsOpenInvProperty); }
            set { SetProperty(IsOpenInvProperty, value); }
        }
    }
}
