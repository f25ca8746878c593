/*
 * Declares the serializable bill printable for a ShippingOrder on top of
 * BillPrintable<ShippingOrder>, adding two public Employee dictionaries keyed by double and a
 * detail table name string as extra state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Shipment.Printables
{
    /// <summary>
    /// 发运单据打印
    /// </summary>
    [DisplayName("发运单")]
    [Serializable]
    public partial class ShippingOrderBillPrintable : BillPrintable<ShippingOrder>
    {
        public Dictionary<double, Employee> _detailEmployee = new Dictionary<double, Employee>();
        public Dictionary<double, Employee> _Employee = new Dictionary<double, Employee>();

        public string _detailTableName;

    }
}
