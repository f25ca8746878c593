/*
 * Downloads production in-stock documents from K3 form PRD_INSTOCK, limited to warehouses the WMS
 * knows by ERP code, and saves each entry line as an ErpFinAsnInfInf record. Manual mode looks up
 * one bill number. Scheduled mode takes documents with status B in the current stock organization
 * since the last download. Each record's LastUpdateDate comes from the ERP modify and approve
 * dates rather than the local clock.
 */
namespace CYVIVO.ERPInterface.K3.Common.Download
{
    using CYVIVO.ERPInterface.Common.Controller;
    using CYVIVO.ERPInterface.Common.Datas;
    using CYVIVO.ERPInterface.Common.Enums;
    using CYVIVO.ERPInterface.Common.Logs;
    using CYVIVO.ERPInterface.Common.InfDataEntitys.Download.Asn;
    using CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.Asn;
    using CYVIVO.ERPInterface.K3.Controller;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.Core.InvOrgExt;
    using CYVIVO.Warehouses;
    using CYVIVO.ERPInterface.K3.Data;

    public class DbFinAsnController : DomainController
    {
        public virtual ProcessResult DownloadFinAsnInf(bool isManual = false, string keyWord = null)
        {
            // The external id of the current inventory organization becomes the stock-org filter
            // in scheduled mode; manual mode does not use it.
            string code = AppRuntime.Service.Resolve<InvOrgExtController>().GetExternalId();
            var downloadController = AppRuntime.Service.Resolve<DownloadInfBaseController>();
            DownloadJobTime lastTime = downloadController.GetDownloadJobTime(JobType.BaseFinAsn);
            DownloadJobTimeDetail jobTimeDetail = new DownloadJobTimeDetail();
            jobTimeDetail.GenerateId();
            DownloadJobLog jobLog = new DownloadJobLog();
            var oParam = new PostQueryParam<FinAsnInfo>();
            if (isManual)
            {
                // Warehouse codes are deduplicated and joined with ',' inside quotes: codes A and
                // B give ('A','B'), and an empty list gives ('').
                List<string> querywarehouses = AppRuntime.Service.Resolve<WarehouseController>().GetWmsErpWarehouses().Select(p => p.Code).Distinct().ToList();
                // No date is passed and there is no status filter, so the bill is found whatever
                // its state, as long as its stock is in a listed warehouse.
                oParam = new PostQueryParam<FinAsnInfo>(new FinAsnInfo(), null, false, false,
                    " and FBillNo = '{0}' and FSTOCKID.FNumber in ('{1}')".L10nFormat(keyWord?.Replace("'", "''"), string.Join("','", querywarehouses.Select(w => w?.Replace("'", "''")))), "")
                {
                    FormId = "PRD_INSTOCK"
                };
            }
            else
            {
                List<string> querywarehouses = AppRuntime.Service.Resolve<WarehouseController>().GetWmsErpWarehouses().Select(p => p.Code).Distinct().ToList();
                // Single quotes in the org code and the warehouse codes are doubled so each stays
                // inside its string literal.
                oParam = new PostQueryParam<FinAsnInfo>(new FinAsnInfo(), lastTime?.LastDownloadDate, false, false,
                    "and FDocumentStatus = 'B' and FStockOrgId.FNumber='{0}'  and FSTOCKID.FNumber in ('{1}') ".L10nFormat(code?.Replace("'", "''"), string.Join("','", querywarehouses.Select(w => w?.Replace("'", "''")))), "")
                {
                    FormId = "PRD_INSTOCK"
                };
            }

            var result = new QueryController().ErpDownloadItems<PostQueryParam<FinAsnInfo>, FinAsnInfo>(oParam, new FinAsnInfo());
            DateTime CreateTime = DateTime.Now;
            return downloadController.SaveInfData<ErpFinAsnInfInf, FinAsnInfo>(result, p =>
            {
                ErpFinAsnInfInf asn = new ErpFinAsnInfInf();
                asn.ErpKey = p.FID;
                asn.No = p.FBillNo;
                asn.BillType = p.FBillType__FNumber;
                asn.WarehouseCode = p.FSTOCKID__FNumber;
                asn.FDate = p.FDate;
                asn.FEntryId = p.FEntity_FEntryID;
                asn.Seq = p.FEntity_FSeq;
                asn.ItemCode = p.FMATERIALID__FNumber;
                asn.Qty = p.FREALQTY;

                // Joins the bill number and entry sequence: MO001 with sequence 3 gives MO001-3. A
                // null bill number gives -3, because string concatenation treats null as empty.
                asn.FMoBillNo = p.FMoBillNo+"-"+ p.FMoEntrySeq;
                asn.FMoEntryId = p.FMoEntryId;

                asn.LotCode = p.FLOT__FNumber;

                asn.FSerialId = p.FSerialId;
                asn.FSerialNo = p.FSerialNo;
                asn.FSerialNote = p.FSerialNote;
                asn.FCreatedate = p.FCREATEDATE;
                asn.FProduceDate = p.FProduceDate;
                asn.FExpiryDate = p.FExpiryDate;
                asn.FWorkShopId1 = p.FWorkShopId1__FNumber;
                asn.FCreatorFName = p.FCreatorId__FName;
                asn.FDESCRIPTION = p.FDESCRIPTION;
                asn.FMEMO = p.FMEMO;
                asn.FEvtatroPG = p.F_EVTATRO_PG;

                asn.FBomId = p.FBomId;
                asn.FBomIdFNumber = p.FBomId__FNumber;
                asn.FKH = p.F_evtatro_KH__FName;
                asn.DeliveryReq = p.F_evtatro_FHYQ;
                DateTime Temp;

                // If FModifyDate is null or cannot be parsed with the current culture, it falls
                // back to the fixed date in the code.
                if (!DateTime.TryParse(p.FModifyDate,out Temp))
                {
                    Temp = new DateTime(2000,1,1);
                }
                DateTime Temp2;
                if (!DateTime.TryParse(p.FApproveDate, out Temp2))
                {
                    Temp2 = new DateTime(2000, 1, 1);
                }
                // The later of the two dates wins. If only FApproveDate parses, it is used
                // whenever it is later than the fallback.
                asn.LastUpdateDate = new DateTime[] { Temp,Temp2 }.Max();
                return asn;
            }, JobType.BaseFinAsn, lastTime, jobTimeDetail, isManual);
        }
    }
}
