/*
 * Submit hook for allocation orders that fills a blank shipper code with "*" when the order is
 * inserted or updated.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 调拨单保存后操作
    /// </summary>
    [DisplayName("调拨单保存后操作")]
    [Description("调拨单保存后操作")]
    public class InventoryAllocateSubmitting : OnSubmitting<InventoryAllocate>
    {
        protected override void Invoke(InventoryAllocate entity, EntitySubmittingEventArgs e)
        {
            // Deletes, and orders that already have a code, pass through unchanged; both null and
            // empty count as blank.
            if ((e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update) && string.IsNullOrEmpty(entity.ShipperCode))
            {
                entity.ShipperCode = "*";
            }
        }
    }
}
