/*
 * Fills in a default for a detail line's OaShipmentControl: on Add or Update submits, a null value
 * becomes OaShipmentControl.Enabled, while a value already set, other actions and a null entity
 * are left untouched.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.WMS.Shipment.Shipment.OtherOutSO;
using CYVIVO.WMS.Shipment.Shipment.Models;
using System;

namespace CYVIVO.WMS.Shipment.Events
{
    /// <summary>
    /// 出库单明细保存前事件
    /// </summary>
    public class OtherOutSODetailSubmitting : OnSubmitting<OtherOutSODetail>
    {
        protected override void Invoke(OtherOutSODetail entity, EntitySubmittingEventArgs e)
        {
            if (entity != null && (e.Action == SubmitAction.Add || e.Action == SubmitAction.Update))
            {
                if (!entity.OaShipmentControl.HasValue)
                    entity.OaShipmentControl = OaShipmentControl.Enabled;
            }
        }
    }
}
