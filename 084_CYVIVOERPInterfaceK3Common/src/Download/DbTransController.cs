/*
 * Downloads two kinds of stock transfer documents from the ERP and saves them through
 * DownloadInfBaseController.SaveInfData, each under its own job type and job time record. Transfer
 * requests come from "STK_TRANSFERAPPLY", either by one bill number in manual mode or by status
 * filters since the last download. Each request row is mapped to an ErpTransRequestInf, given
 * local warehouse codes from the ERP warehouse map, and stamped with the later of its modify and
 * approve dates. Direct transfers come from "STK_TransferDirect" with a status filter since the
 * last download, and all of them share one timestamp taken before saving.
 */
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.ShippingOrder;
using CYVIVO.ERPInterface.K3.Controller;
using CYVIVO.ERPInterface.K3.Data;
using System;
using System.Collections.Generic;
using System.Linq;
namespace CYVIVO.ERPInterface.K3.Common.Download {
    public class DbTransController : DomainController {
        public virtual ProcessResult DownloadTransRequestInf(bool isManual = false, string keyWord = null) {
            var downloadReceiptInfBaseController = AppRuntime.Service
                   .Resolve<DownloadInfBaseController>();
            var downloadJobTime = downloadReceiptInfBaseController
                .GetDownloadJobTime(JobType.DownloadTransRequestInf);
            var downloadJobTimeDetail = new DownloadJobTimeDetail();
            downloadJobTimeDetail.GenerateId();
            var reqParam = new PostQueryParam<TransRequestInfo>();
            if (isManual)
            {
                // The bill number must match exactly. Single quotes are doubled, so "A'B" becomes
                // 'A''B'. No date is passed, so an older bill can still be fetched.
                reqParam = new PostQueryParam<TransRequestInfo>(new TransRequestInfo(), null, false, false, $"and FBillNo = '{keyWord?.Replace("'", "''")}'")
                {
                    FormId = "STK_TRANSFERAPPLY"
                };
            }
            else
            {
                // Scheduled mode combines the job's last download date with fixed filters on
                // document, close and business-end status. The date is null when there is no job
                // time record.
                reqParam = new PostQueryParam<TransRequestInfo>(new TransRequestInfo(), downloadJobTime?.LastDownloadDate, false, false, $"and FDocumentStatus = 'C' and FCloseStatus = 'A' and FBusinessEnd='A' ")
                {
                    FormId = "STK_TRANSFERAPPLY"
                };
            }

            var erpResult = new QueryController().ErpDownloadItems(reqParam, new TransRequestInfo());
            var now = DateTime.Now;
            // The ERP-to-local warehouse map is built once per run, not once per row. When two
            // warehouses share an ERP code, the first one is used.
            var warehouseList = AppRuntime.Service.Resolve<CYVIVO.Warehouses.WarehouseController>().GetWmsErpWarehouses();
            Dictionary<string, CYVIVO.Warehouses.ErpWarehouse> erpWhDic = warehouseList.GroupBy(p=>p.Code).ToDictionary(g=>g.Key, g=>g.First());
            var rlt = downloadReceiptInfBaseController.SaveInfData(erpResult, p =>
            {
                var inf = new CYVIVO.ERPInterface.Common.InfDataEntitys.Download.ErpTransRequestInf()
                {
                    ErpKey = p.FID,
                    No = p.FBillNo,
                    TransType = p.FTRANSTYPE,
                    FDate = p.FDate,
                    FModifyDate = p.FModifyDate,
                    OutWarehouseCode = p.FStockId__FNumber,
                    InWarehouseCode = p.FStockInId__FNumber,
                    FEntryId = p.FEntity_FEntryID,
                    Seq = p.FEntity_FSeq,
                    ItemCode = p.FMATERIALID__FNumber,
                    Qty = p.FQty,
                    StockOrgId = p.FStockOrgId__FNumber,
                    StockOrgInId = p.FStockOrgInId__FNumber,
                    FLot = p.FLot__FNumber,
                    Remark = p.FRemarks,
                    DtlRemark = p.FNote,
                    FKH = p.F_evtatro_cus,
                    FBomIdFNumber =p.FBomId__FNumber,
                    FProduceDate = p.FProduceDate,
                    FExpiryDate = p.FExpiryDate
                };
                // When a code has no entry in the map, WmsOutWhCode is left unset instead of
                // failing the row. The in-warehouse lookup below works the same way.
                if (erpWhDic.TryGetValue(inf.OutWarehouseCode, out CYVIVO.Warehouses.ErpWarehouse wh))
                {
                    inf.WmsOutWhCode = wh.WarehouseCode;
                }
                if (erpWhDic.TryGetValue(inf.InWarehouseCode, out CYVIVO.Warehouses.ErpWarehouse inWh))
                {
                    inf.WmsInWhCode = inWh.WarehouseCode;
                }
                // A modify date that cannot be parsed falls back to a fixed early date, and so
                // does an unparseable approve date below. This way the Max always has two real
                // values to compare.
                if(!DateTime.TryParse(p.FModifyDate,out DateTime _d))
                {
                    _d = new DateTime(2000, 1, 1);
                }
                if (!DateTime.TryParse(p.FApproveDate, out DateTime approveDate))
                {
                    approveDate = new DateTime(2000, 1, 1);
                }
                // LastUpdateDate takes the later of the two dates. If the approve date is later
                // than the modify date, it wins. If only one parses, that one wins unless it is
                // earlier than the fallback. If neither parses, the fallback is stored.
                inf.LastUpdateDate = new DateTime[] { _d, approveDate }.Max();
                return inf;
            }, JobType.DownloadTransRequestInf, downloadJobTime, downloadJobTimeDetail, isManual);

            return rlt;
        }

        public virtual ProcessResult DownloadTransDirectInf(bool isManual = false, string keyWord = null )
        {
            var downloadTransferDirectInfBaseController = AppRuntime.Service
                   .Resolve<DownloadInfBaseController>();
            var downloadJobTime = downloadTransferDirectInfBaseController
                .GetDownloadJobTime(JobType.DownloadTransDirect);
            var downloadJobTimeDetail = new DownloadJobTimeDetail();
            downloadJobTimeDetail.GenerateId();
            // This query ignores isManual and keyWord when filtering. It always uses the last
            // download date and the document status 'B' filter, and isManual only reaches
            // SaveInfData.
            var reqParam = new PostQueryParam<TransDirectInfo>(new TransDirectInfo(), downloadJobTime?.LastDownloadDate, false, false, $"and FDocumentStatus = 'B'")
            {
                FormId = "STK_TransferDirect"
            };
            var erpResult = new QueryController().ErpDownloadItems(reqParam, new TransDirectInfo());
            // Taken once before saving, so every direct transfer row gets the same LastUpdateDate
            // rather than one based on its own ERP dates.
            var createDate = DateTime.Now;
            var endResult = downloadTransferDirectInfBaseController.SaveInfData(erpResult, p => new CYVIVO.ERPInterface.Common.InfDataEntitys.Download.ErpTransDirectInf()
            {
                ErpKey = p.FID,
                No = p.FBillNo,
                TransType = p.FTransferBizType,
                FDate = p.FDate,
                FModifyDate = p.FModifyDate,
                OutWarehouseCode = p.FSrcStockID__FNumber,
                InWarehouseCode = p.FDestStockId__FNumber,
                FEntryId = p.FBillEntry_FEntryID,
                Seq = p.FBillEntry_FSeq,
                ItemCode = p.FMATERIALID__FNumber,
                Qty = p.FQty,
                StockOrgId = p.FStockOutOrgId__FNumber,
                StockOrgInId = p.FStockOrgId__FNumber,
                LastUpdateDate = createDate
            }, JobType.DownloadTransDirect, downloadJobTime, downloadJobTimeDetail, isManual);
            return endResult;
        }
    }
}
