/*
 * Checks whether a work order is fully put into storage. The reads run inside a DataAuths.LoadAll
 * scope, and the check fails fast on the first unmet condition.
 */
using System.Linq;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ProductIntfc.ProductStorages;
using WorkOrderState = CYVIVO.Core.WorkOrders.WorkOrderState;

namespace CYVIVO.DataTrace.Business.DataTraceFinAsns
{
    public partial class DataTraceFinAsnController
    {
        /// <summary>
        /// 工单是否已全部入库：工单已完工、没有待入库条码，且已入库条码数等于工单完工数量
        /// </summary>
        /// <param name="workOrderId">工单Id</param>
        protected virtual bool ValidateWorkOrderAllInstorage(double workOrderId)
        {
            using (DataAuths.LoadAll())
            {
                var wo = RF.GetById<WorkOrder>(workOrderId);
                if (wo == null || wo.State != WorkOrderState.Completed)
                {
                    return false;
                }

                var productController = AppRuntime.Service.Resolve<ProductStorageController>();
                // Any barcode still waiting for storage fails the check.
                if (productController.GetToStoreBarcode(workOrderId).Count > 0)
                {
                    return false;
                }

                var storageCount = productController.GetToStoreBarcode(workOrderId, true).Count;
                // No stored barcodes fails the check even when FinishQty is 0. Otherwise the count
                // of stored barcodes must equal FinishQty: 50 stored against 50 passes, 49 fails.
                // The count is of barcodes, not of the Qty each carries.
                return storageCount > 0 && storageCount == wo.FinishQty;
            }
        }
    }
}
