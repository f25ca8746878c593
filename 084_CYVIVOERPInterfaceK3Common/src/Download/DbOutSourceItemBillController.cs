/*
 * Downloads subcontract pick bills from the ERP form SUB_PPBOM for suppliers flagged as
 * outsourcing, and saves them as OutSourceItemBillInf rows. DownloadToInf loads the
 * DbOutSourceItemBill job-time record and queries local Supplier entities for outsourcing codes.
 * It folds those codes and any optional bill numbers into one filter string, runs the ERP query,
 * and passes the rows with a mapping lambda to SaveInfData.
 */
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.K3.Common.Data;
using CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.OutSourceItemBills;
using CYVIVO.ERPInterface.K3.Controller;
using CYVIVO.ERPInterface.K3.Data;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.ERPInterface.K3.Common.Download
{
    public class DbOutSourceItemBillController: DomainController
    {
        public virtual ProcessResult DownloadToInf(bool isManual = false, string keyWord = null)
        {
            var downloadJobTimeController = AppRuntime.Service.Resolve<DownloadInfBaseController>();
            var lastDownloadJobTime = downloadJobTimeController.GetDownloadJobTime(JobType.DbOutSourceItemBill);
            var downloadJobTimeDetail = new DownloadJobTimeDetail();
            downloadJobTimeDetail.GenerateId();
            var downloadJobLog = new DownloadJobLog();
            // Only suppliers with IsOutSource set to true contribute codes.
            IList<string> planers = this.Query<CSM.Suppliers.Supplier>().Where(p => p.IsOutSource == true).Select(p => p.Code).ToList<string>();
            // Each code is quoted and its single quotes doubled, so codes S1 and S2 become
            // 'S1','S2' for the IN clause.
            var IN = string.Join(",", planers.Select(s => $"'{s?.Replace("'", "''")}'"));

            // Besides matching the supplier list, rows must have document status C, an FIssueType
            // other than 7 and a positive FMustQty.
            string strFilter = @"and FDocumentStatus = 'C' " + $"and FSUPPLIERID.FNumber in ({IN})" + $"and FIssueType != 7 and FMustQty > 0";
            if (keyWord.IsNotEmpty())
            {
                // keyWord is a comma-separated list of bill numbers, so "B1,B2" adds and FBillNo
                // in ('B1','B2'). The parts are not trimmed, so callers must not put spaces after
                // the commas.
                var list = keyWord.Split(',').ToList();
                var IN1 = string.Join(",", list.Select(s => $"'{s.Replace("'", "''")}'"));
                strFilter += $" and FBillNo in ({IN1}) ";
            }

            // The bill-number filter applies in either mode. isManual only decides whether the
            // last download date is passed; manual mode passes null.
            var downloadBitemInfoParam = new PostQueryParam<OutSourceItemBillInfo>(new OutSourceItemBillInfo(), isManual ? null : lastDownloadJobTime?.LastDownloadDate, false, false, strFilter) { FormId = "SUB_PPBOM" };

            var downloadBitemInfoResult = new QueryController().ErpDownloadItems(downloadBitemInfoParam, new OutSourceItemBillInfo());

            // Quantity fields go through Convert.ToDecimal and FNeedDate2 through
            // Convert.ToDateTime. FApproveDate falls back to the year-2000 value when it cannot be
            // parsed, and LastUpdateDate is the later of the parsed modify and approve dates.
            return downloadJobTimeController.SaveInfData(downloadBitemInfoResult, p => new OutSourceItemBillInf()
            {
                ErpKey = p.FID,
                FBillNo = p.FBillNo,
                FDocumentStatus = p.FDocumentStatus,
                FSubReqBillNo = p.FSubReqBillNO,
                FSubReqEntrySeq = p.FSubReqEntrySeq,
                FPurOrderNo = p.FPurOrderNo,
                FPurOrderEntrySeq = p.FPurOrderEntrySeq,
                BillItemCode = p.FMaterialID__FNumber,
                FQty = Convert.ToDecimal(p.FQty),
                FBomNumber = p.FBomId__FNumber,
                SupplierCode = p.FSupplierId__FNumber,
                BomErpKey = p.FEntity_FEntryID,
                ErpWarehouseCode = p.FStockId__FNumber,
                BomItemCode = p.FMaterialId2__FNumber,
                NoPickedQty = Convert.ToDecimal(p.FNoPickedQty),
                NeedQty = Convert.ToDecimal(p.FNeedQty2),
                SubReqEntryId = p.FSubReqEntryId,
                UseRate = Convert.ToDecimal(p.FUseRate),
                FNumerator = Convert.ToDecimal(p.FNumerator),
                FDenominator = Convert.ToDecimal(p.FDenominator),
                FIssueType = p.FIssueType,
                FNeedDate = Convert.ToDateTime(p.FNeedDate2),
                FMaterialType = p.FMaterialType,
                IsManual = isManual,
                FApproveDate = DateTime.TryParse(p.FApproveDate, out DateTime _ApproveDate4) ? _ApproveDate4 : new DateTime(2000, 1, 1),
                LastUpdateDate = new DateTime[] {
                   DateTime.TryParse(p.FModifyDate, out DateTime _ModifyDate) ? _ModifyDate : new DateTime(2000, 1, 1),
                   DateTime.TryParse(p.FApproveDate, out DateTime _ApproveDate) ? _ApproveDate : new DateTime(2000, 1, 1)
               }.Max()
            }, JobType.DbOutSourceItemBill, lastDownloadJobTime, downloadJobTimeDetail, isManual);
        }
    }
}
