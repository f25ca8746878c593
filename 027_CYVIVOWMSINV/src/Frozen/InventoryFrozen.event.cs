/*
 * Two pre-submit handlers cover deletes of a frozen bill and of one of its detail lines. Each
 * resolves InventoryFrozenController and passes it the entity being deleted: DeleteBillDeleteSn
 * for the bill, DeleteDtlDeleteSn for a detail. Every other submit action passes through
 * unchanged.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using CYVIVO.Common;

using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;
using CYVIVO.Core.Items;
using CYVIVO.Core.Warehouses;


using CYVIVO.WMS.Common;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;

namespace CYVIVO.WMS.INV.Frozen
{
    [DisplayName("库存冻结保存前事件")]
    [Description("库存冻结保存前事件")]
    public class InventoryFrozenSubmmiting : OnSubmitting<InventoryFrozen>
    {
        protected override void Invoke(InventoryFrozen entity, EntitySubmittingEventArgs e)
        {
            // Only a delete does anything here; inserts and updates pass through, and a null
            // entity or null args is skipped instead of throwing.
            if (e != null && entity != null && e.Action == SubmitAction.Delete)
            {
                var sos1 = AppRuntime.Service.Resolve<InventoryFrozenController>();
                sos1.DeleteBillDeleteSn(entity);
            }
        }
    }

    [DisplayName("库存冻结保存前事件")]
    [Description("库存冻结保存前事件")]
    public class InventoryFrozenDetailSubmmiting : OnSubmitting<InventoryFrozenDetail>
    {
        protected override void Invoke(InventoryFrozenDetail entity, EntitySubmittingEventArgs e)
        {
            // Same guard as the bill handler, but for a single detail line, so deleting one line
            // calls the detail-level cleanup rather than the bill-level one.
            if (e != null && entity != null && e.Action == SubmitAction.Delete)
            {
                var sos = AppRuntime.Service.Resolve<InventoryFrozenController>();
                sos.DeleteDtlDeleteSn(entity);
            }
        }
    }
}
