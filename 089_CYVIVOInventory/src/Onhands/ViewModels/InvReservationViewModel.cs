/*
 * Defines a root view model that carries one reservation entry against lot-and-LPN stock: contract
 * number, customer code and name, reserved quantity and the reason for the operation. Each value
 * lives in a statically registered managed property, and the CLR properties only forward to
 * GetProperty and SetProperty.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;

namespace CYVIVO.Inventory.Onhands.ViewModels
{
    /// <summary>
    /// Marked serializable and as a root so that it can be handled like the other root types in
    /// these files.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("批次和LPN库存的订单预定明细")]
    public class InvReservationViewModel : ViewModel
    {
        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<InvReservationViewModel>.Register(e => e.ContractNo);
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { this.SetProperty(ContractNoProperty, value); }
        }

        /// <summary>
        /// 客户编码
        /// </summary>
        [Label("客户编码")]
        public static readonly Property<string> CustomerCodeProperty = P<InvReservationViewModel>.Register(e => e.CustomerCode);
        /// <summary>
        /// Customer code and name are independent strings; nothing here keeps them consistent with
        /// each other.
        /// </summary>
        public string CustomerCode
        {
            get { return GetProperty(CustomerCodeProperty); }
            set { this.SetProperty(CustomerCodeProperty, value); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<InvReservationViewModel>.Register(e => e.CustomerName);
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { this.SetProperty(CustomerNameProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("预订数量")]
        public static readonly Property<decimal> QtyProperty = P<InvReservationViewModel>.Register(e => e.Qty);
        /// <summary>
        /// Decimal with no range check, so zero or negative reservations pass through this type
        /// unchanged.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 操作原因
        /// </summary>
        [Label("操作原因")]
        public static readonly Property<string> ReasonProperty = P<InvReservationViewModel>.Register(e => e.Reason);
        /// <summary>
        /// Free text with no length limit or required-value rule set in this class.
        /// </summary>
        public string Reason
        {
            get { return GetProperty(ReasonProperty); }
            set { this.SetProperty(ReasonProperty, value); }
        }
    }
}
