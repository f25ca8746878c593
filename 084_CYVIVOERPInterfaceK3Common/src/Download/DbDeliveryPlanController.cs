/*
 * Copies sales order lines from the K3 ERP form SAL_SaleOrder into DeliveryPlanInf interface
 * records. The job's last download time is read first. A query is built either for one bill number
 * (manual) or for the period since the last download (scheduled). QueryController.ErpDownloadItems
 * runs that query, and its result goes to DownloadInfBaseController.SaveInfData, together with a
 * mapping lambda, the job type, the last job time, a new job-time detail and the manual flag.
 */
namespace CYVIVO.ERPInterface.K3.Common.Download
{
    using CYVIVO.ERPInterface.Common.Controller;
    using CYVIVO.ERPInterface.Common.Datas;
    using CYVIVO.ERPInterface.Common.Enums;
    using CYVIVO.ERPInterface.Common.Logs;
    using CYVIVO.ERPInterface.Common.InfDataEntitys.Download.DeliveryPlans;
    using CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.DeliveryPlanInfos;
    using CYVIVO.ERPInterface.K3.Controller;
    using System;
    using CYVIVO.ERPInterface.K3.Data;
    using CYVIVO.Inventory;

    public class DbDeliveryPlanController : DomainController
    {
        public virtual ProcessResult DownloadToInf(bool isManual = false, string keyWord = null)
        {
            var downloadController = AppRuntime.Service.Resolve<DownloadInfBaseController>();
            // The job-time record can be null. Later reads go through ?., so a missing record
            // gives a null start date instead of an exception.
            DownloadJobTime lastTime = downloadController.GetDownloadJobTime(JobType.DeliveryPlan);
            DownloadJobTimeDetail jobTimeDetail = new DownloadJobTimeDetail();
            // The detail gets its id here, before SaveInfData receives it.
            jobTimeDetail.GenerateId();
            DownloadJobLog jobLog = new DownloadJobLog();
            PostQueryParam<DeliveryPlanInfo> oParam = new PostQueryParam<DeliveryPlanInfo>();
            if (isManual)
            {

                // Manual mode passes no date and filters on one bill number. Single quotes in
                // keyWord are doubled, so O'Neil becomes O''Neil and stays inside the SQL string
                // literal.
                oParam = new PostQueryParam<DeliveryPlanInfo>(new DeliveryPlanInfo(), null, false, false,
                    "and FBillNo = '{0}'".L10nFormat(keyWord?.Replace("'", "''")), "")
                {
                    FormId = "SAL_SaleOrder"
                };
            }
            else
            {
                var ojobTime = lastTime;
                // Scheduled mode passes the last download date and keeps only documents whose
                // FDocumentStatus is C and whose MRP close and terminate statuses are both A.
                oParam = new PostQueryParam<DeliveryPlanInfo>(new DeliveryPlanInfo(), ojobTime?.LastDownloadDate, false, false,
                    @"and FDocumentStatus = 'C' and FMRPCloseStatus = 'A'  and FMRPTERMINATESTATUS='A'", "")
                {
                    FormId = "SAL_SaleOrder"
                };
            }

            var result = new QueryController().ErpDownloadItems<PostQueryParam<DeliveryPlanInfo>, DeliveryPlanInfo>(oParam, new DeliveryPlanInfo());
            // Read once, before mapping, so every record saved in this run carries the same
            // LastUpdateDate.
            DateTime CreateTime = DateTime.Now;
            var pr = downloadController.SaveInfData<DeliveryPlanInf, DeliveryPlanInfo>(result, p =>
            {
                var deliveryPlan = new DeliveryPlanInf();
                // The sales order entry id is both ErpKey and FOrderEntryId, so each interface
                // record matches one order line.
                deliveryPlan.ErpKey = p.FSaleOrderEntry_FEntryID;
                deliveryPlan.FOrderEntryId = p.FSaleOrderEntry_FEntryID;
                deliveryPlan.FBillNo = p.FBillNo;
                deliveryPlan.FMaterialId = p.FMaterialId__FNumber;
                deliveryPlan.FPriceUnitId = p.FPriceUnitId__FNumber;
                deliveryPlan.FQty = p.FQty;
                deliveryPlan.FDeliveryDate = p.FDeliveryDate;
                deliveryPlan.FCustId = p.FCustId__FName;
                deliveryPlan.FSOStockId = p.FSOStockId__FNumber;
                deliveryPlan.FApproveDate = p.FApproveDate;
                deliveryPlan.F_evtatro_PIHAO = p.F_evtatro_PIHAO;
                deliveryPlan.F_evtatro_YJRKRQ = p.F_evtatro_YJRKRQ;
                deliveryPlan.F_evtatro_Note_SCAP = p.F_evtatro_Note_SCAP;
                deliveryPlan.FMaterialSeq = p.FSaleOrderEntry_FSeq;
                deliveryPlan.LastUpdateDate = CreateTime;
                return deliveryPlan;
            }, JobType.DeliveryPlan, lastTime, jobTimeDetail, isManual);
            return pr;
        }
    }
}
