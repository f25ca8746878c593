/*
 * Holds the header of one shipping order as a serializable view model: order number, state,
 * shipping warehouse, ship time, customer and production department. It uses the same
 * registered-property pattern as the detail view model, where each static Property field is
 * registered with P<AsnDetailSelectSoViewModel>.Register and its accessor goes only through
 * GetProperty and SetProperty.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using System;

namespace CYVIVO.WMS.Receipt.ViewModels
{
    [Serializable]
    [RootEntity]
    public class AsnDetailSelectSoViewModel : ViewModel
    {
       
        /// <summary>
        /// SO单号
        /// </summary>
        [Label("发运订单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<AsnDetailSelectSoViewModel>.Register(e => e.ShippingOrderNo);
        /// <summary>
        /// SO单号
        /// </summary>
        public string ShippingOrderNo
        {
            get { return this.GetProperty(ShippingOrderNoProperty); }
            set { this.SetProperty(ShippingOrderNoProperty, value); }
        }

        /// <summary>
        /// 单据状态
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<string> OrderStateProperty = P<AsnDetailSelectSoViewModel>.Register(e => e.OrderState);
        /// <summary>
        /// 单据状态
        /// </summary>
        public string OrderState
        {
            // The order state is held as free text, not an enum, so nothing here checks or parses
            // its value.
            get { return this.GetProperty(OrderStateProperty); }
            set { this.SetProperty(OrderStateProperty, value); }
        }

        /// <summary>
        /// 发货仓库
        /// </summary>
        [Label("发货仓库")]
        public static readonly Property<string> ShippingWarehouseNameProperty = P<AsnDetailSelectSoViewModel>.Register(e => e.ShippingWarehouseName);
        /// <summary>
        /// 发货仓库
        /// </summary>
        public string ShippingWarehouseName
        {
            // Warehouse, customer and department are kept as display names only, so this model
            // gives no id through which those records could be looked up.
            get { return this.GetProperty(ShippingWarehouseNameProperty); }
            set { this.SetProperty(ShippingWarehouseNameProperty, value); }
        }

        /// <summary>
        /// 发货时间
        /// </summary>
        [Label("发货时间")]
        public static readonly Property<DateTime> ShippingDateProperty = P<AsnDetailSelectSoViewModel>.Register(e => e.ShippingDate);
        /// <summary>
        /// 发货时间
        /// </summary>
        public DateTime ShippingDate
        {
            // Non-nullable DateTime, unlike the DateTime? ship time on the detail line, so this
            // field cannot express "not shipped yet" as null.
            get { return this.GetProperty(ShippingDateProperty); }
            set { this.SetProperty(ShippingDateProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly Property<string> CustNameProperty = P<AsnDetailSelectSoViewModel>.Register(e => e.CustName);
        /// <summary>
        /// 客户
        /// </summary>
        public string CustName
        {
            get { return this.GetProperty(CustNameProperty); }
            set { this.SetProperty(CustNameProperty, value); }
        }

        /// <summary>
        /// 生产部门
        /// </summary>
        [Label("生产部门")]
        public static readonly Property<string> ProdDeptNameProperty = P<AsnDetailSelectSoViewModel>.Register(e => e.ProdDeptName);
        /// <summary>
        /// 生产部门
        /// </summary>
        public string ProdDeptName
        {
            get { return this.GetProperty(ProdDeptNameProperty); }
            set { this.SetProperty(ProdDeptNameProperty, value); }
        }

    }
}
