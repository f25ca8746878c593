/*
 * Bulk status changes for shipment packing bills chosen by id, each run as one database update
 * inside a transaction scope on the "WMS" connection. Cancelling sets the pack state to Cancel and
 * the upload state to Retry, while re-uploading sets only the upload state to Retry. Both write
 * straight to the table without loading the entities or checking their current state.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Data.Transaction;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Shipment.PackingRequireBills;
using System.Collections.Generic;
using CYVIVO.Api;
using CYVIVO.WMS.Shipment.ShipmentPackingBills.Datas;
using CYVIVO.WMS.Shipment.Packings;

namespace CYVIVO.WMS.Shipment.ShipmentPackingBills
{
    /// <summary>
    /// 发货装箱单领域控制器
    /// </summary>
    public partial class ShipmentPackingBillController : CYVIVO.DomainController
    {

        /// <summary>
        /// 国际发货装箱单取消
        /// </summary>
        /// <param name="ids">发货装箱单Id</param>
        public virtual void CancelShipmentPackingBill(List<double> ids)
        {
            // block.Complete() is reached only after Execute returns, so an exception skips it
            // before the scope is disposed.
            using (var block = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // The Where clause has no condition on the current state, so every listed bill is
                // set to Cancel and Retry, including ones already cancelled.
                DB.Update<ShipmentPackingBill>()
                .Set(p=>p.ShipPackState, ShipPackState.Cancel)
                .Set(p=>p.UploadState, UploadState.Retry)
                .Where(p=>ids.Contains(p.Id))
                .Execute();
                block.Complete();
            }
        }
        
        /// <summary>
        /// 国际发货装箱单重新上传
        /// </summary>
        /// <param name="ids">发货装箱单Id</param>
        public virtual void ReUploadShipmentPackingBill(List<double> ids)
        {
            using (var block = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // Only UploadState changes here, and ShipPackState is left as it is, so a
                // cancelled bill stays cancelled while being queued for upload again.
                DB.Update<ShipmentPackingBill>()
                .Set(p=>p.UploadState, UploadState.Retry)
                .Where(p=>ids.Contains(p.Id))
                .Execute();
                // This completes the scope only after the update has run, the same pattern as the
                // cancel method.
                block.Complete();
            }
        }
    }
}
