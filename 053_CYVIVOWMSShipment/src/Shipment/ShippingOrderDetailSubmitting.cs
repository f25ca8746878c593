/*
 * Before a ShippingOrderDetail is submitted as Persist or Insert, sets an unset OaShipmentControl
 * to Enabled. A value that is already set, including one other than Enabled, is kept. Other submit
 * actions change nothing.
 */
using CYVIVO.Domain;
using System;
using CYVIVO.ObjectModel;
using CYVIVO.CSM.Customers;
using CYVIVO.Packages;
using CYVIVO.Warehouses;
using CYVIVO.WMS;
using CYVIVO.Items;
using CYVIVO.Inventory;
using Newtonsoft.Json;
using CYVIVO.CSM;
using CYVIVO.WMS.Shipment.Shipment;

namespace CYVIVO.WMS.Shipment.Shipment
{
    public class ShippingOrderDetailSubmitting : OnSubmitting<ShippingOrderDetail>
    {
        protected override void Invoke(ShippingOrderDetail entity, EntitySubmittingEventArgs e)
        {
            if (entity != null && (e.Action == SubmitAction.Persist || e.Action == SubmitAction.Insert))
            {
                //OA发货报备默认为开启状态，每个新增行
                if (!entity.OaShipmentControl.HasValue)
                    entity.OaShipmentControl = OaShipmentControl.Enabled;
            }
        }
    }
}
