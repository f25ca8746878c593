/*
 * Controller that sends a work order's status change to the ERP. It returns early unless the
 * order's source is SERVER. Otherwise it builds an operation parameter carrying the order id as a
 * string and an upload log, then hands both to the resolved IErpUpload service with the interface
 * name PRD_MO and the given cloud type.
 */
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.Core.WorkOrders;

namespace CYVIVO.MES.WorkOrders
{
    public class WorkOrderUploadController : DomainController
    {
        public virtual void UploadWorkOrderStatus(WorkOrder workOrder, int cloudType)
        {
            var workflowIsErp = workOrder.Source == SourceType.SERVER;
            if (!workflowIsErp)
            {
                return;
            }
            // The same id is used twice: as text for the parameter's Ids and the log, and as a
            // double for the log's numeric id.
            var workOrderIds = (workOrder.Id).ToString();
            var workOrderId = (double)workOrder.Id;
            // 上传ERP
            var param = new OperationParam()
            {
                Ids = workOrderIds
            };

            var interfaceName = "PRD_MO";
            var uploadLog = new UploadLog("工单状态变更", interfaceName, workOrder.No,
                workOrderId, workOrderIds);


            AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(interfaceName, cloudType, uploadLog, param);
        }
    }
}
