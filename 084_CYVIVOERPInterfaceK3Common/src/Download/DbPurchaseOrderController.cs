/*
 * Downloads approved purchase orders from the K3 ERP form PUR_PurchaseOrder and stores them as
 * ErpPurchaseOrderInf rows in the interface table. DownloadToInf reads the last run record of the
 * purchase order download job and builds a filter from it and from an optional list of bill
 * numbers. It queries the ERP through QueryController and keeps only rows whose bill type matches
 * a transaction linked to the PurchaseIn function. The rows then go with a mapping lambda, the job
 * record and a new DownloadJobTimeDetail to DownloadInfBaseController.SaveInfData, whose
 * ProcessResult is returned.
 */
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download.ErpPurchaseOrder;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.PurchaseOrders;
using CYVIVO.ERPInterface.K3.Controller;
using CYVIVO.ERPInterface.K3.Data;
using CYVIVO.Inventory.Transactions;
using CYVIVO.PO.PurchaseOrders;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.ERPInterface.K3.Common.Download
{
    public class DbPurchaseOrderController : DomainController
    {
        #region 从ERP获取采购订单数据存储到中间表

        /// <summary>
        /// 从ERP获取采购订单数据存储到中间表DownloadToInf
        /// </summary>
        public virtual ProcessResult DownloadToInf(bool? IsInitialQty = false, bool? IsERPState = false, bool isManual = false, string keyWord = null)
        {
            DownloadInfBaseController dloadInfCtrl = AppRuntime.Service.Resolve<DownloadInfBaseController>();

            #region 获取作业最后处理时间

            // lastDate can be null, and the null-conditional then leaves lastDownloadTime null as
            // well.
            var lastDate = dloadInfCtrl.GetDownloadJobTime(JobType.ERP采购订单下载);
            var lastDownloadTime = lastDate?.LastDownloadDate;

            #endregion 获取作业最后处理时间

            #region 增加下载for

            DownloadJobTimeDetail dloadTimeDetail = new DownloadJobTimeDetail();
            // The detail gets its id here, before it is handed to SaveInfData at the end.
            dloadTimeDetail.GenerateId();
            DownloadJobLog jobLog = new DownloadJobLog();

            #endregion 增加下载for

            #region 从ERP取数据
            PostQueryParam<PurchaseOrderInfo> postQuery = null;
            // Only documents whose FDocumentStatus is 'C' are requested, whatever the mode.
            string strFilter = "and FDocumentStatus = 'C'";
            // Built before any keyword handling, so it keeps the stored last download time even
            // when lastDownloadTime is cleared below.
            string strOr = " or FCloseDate >'{0}' or FTerminateDate>'{0}'  ".L10nFormat(lastDownloadTime.ToLongFormat2());
            if (keyWord.IsNotEmpty())
            {
                var arrKeyWord = keyWord.Split(',').ToList();
                // Each code is wrapped in single quotes and any embedded quote is doubled, so
                // "PO1,O'B" becomes 'PO1','O''B' inside the IN list.
                var strCode = string.Join(",", arrKeyWord.Select(s => "'" + s.Replace("'", "''") + "'"));
                strFilter += " and FBillNo in ({0}) ".L10nFormat(strCode);
                lastDownloadTime = null;
            }
            // Manual runs pass no time and no OR clause, so only the status and bill number
            // filters apply; scheduled runs pass the last download time and the close or terminate
            // date clause.
            if (isManual)
            {
                postQuery = new PostQueryParam<PurchaseOrderInfo>(new PurchaseOrderInfo(), null, false, false, strFilter, string.Empty)
                {
                    FormId = "PUR_PurchaseOrder",
                };
            }
            else
            {
                postQuery = new PostQueryParam<PurchaseOrderInfo>(new PurchaseOrderInfo(), lastDownloadTime, false, false, strFilter, strOr)
                {
                    FormId = "PUR_PurchaseOrder",
                };
            }

            var postController = new QueryController();
            var sapResult = postController.ErpDownloadItems<PostQueryParam<PurchaseOrderInfo>, PurchaseOrderInfo>(postQuery, new PurchaseOrderInfo());
            //下载采购入库的采购订单类型
            var transactions = Query<FunctionTransaction>().Where(t => t.Function.Code == "PurchaseIn")
                .ToList(null, new EagerLoadOptions().LoadWith(FunctionTransaction.TransactionProperty));
            // The filter applies only when at least one PurchaseIn transaction is configured; with
            // none, every downloaded row is kept. Transaction is eager-loaded in the query above
            // so its Code is available here.
            if (transactions.Any())
            {
                var codes = transactions.Select(t => t.Transaction.Code);
                var objs = sapResult.Result as List<PurchaseOrderInfo>;
                sapResult.Result = objs.Where(t => codes.Contains(t.FBillTypeID__FNumber)).ToList();
            }

            #endregion 从ERP取数据

            #region 组装采购订单数据

            return dloadInfCtrl.SaveInfData<ErpPurchaseOrderInf, PurchaseOrderInfo>(sapResult, p =>
            {
                ErpPurchaseOrderInf inf = new ErpPurchaseOrderInf()
                {
                    ErpKey = p.FID,
                    No = p.FBillNo,
                    SupplierCode = p.FSupplierId__FNumber,
                    FBusinessType = p.FBusinessType,
                    FPOOrderEntry_FEntryid = p.FPOOrderEntry_FEntryid,
                    FPOOrderEntry_FSeq = p.FPOOrderEntry_FSeq,
                    FMaterialId = p.FMaterialId__FNumber,
                    FQty = p.FQty,
                    FUnitId = p.FUnitId__FNumber,
                    FDeliveryDate = p.FDeliveryDate,
                    FPurchaserId = p.FPurchaserId__FNumber,
                    FBillTypeId = p.FBillTypeID__FNumber,
                    IsGift = p.FGIVEAWAY != "False",
                    FApproveDate = p.FApproveDate,
                    FDeliveryMaxQty = p.FDeliveryMaxQty,
                    FreceiveQty = p.FreceiveQty,
                    FMRPCloseStatus = p.FMRPCloseStatus == "A" ? FMRPCloseStatus.ByeClose : FMRPCloseStatus.NonByeClose,
                    FCloseStatus = p.FCloseStatus == "A" ? FMRPCloseStatus.ByeClose : FMRPCloseStatus.NonByeClose,
                    FMrpTerminateStatus = p.FMRPTERMINATESTATUS == "A" ? FMRPTERMINATESTATUS.ByeClose : FMRPTERMINATESTATUS.NonByeClose,
                    SrcBillNo = p.FSRCBILLNO,
                    SrcTableName = p.FPOOrderEntry_Link_FSTableName,
                    SrcId = p.FPOOrderEntry_Link_FSId,
                    SrcBillId = p.FPOOrderEntry_Link_FSBillId,
                };

                DateTime modifyDate;
                // Each of the four date strings that fails to parse falls back to a fixed early
                // date, so it can only be the maximum when no other date parses.
                if (!DateTime.TryParse(p.FModifyDate, out modifyDate))
                {
                    modifyDate = new DateTime(2000, 1, 1);
                }
                DateTime approveDate;
                if (!DateTime.TryParse(p.FApproveDate, out approveDate))
                {
                    approveDate = new DateTime(2000, 1, 1);
                }
                DateTime closeDate;
                if (!DateTime.TryParse(p.FCloseDate, out closeDate))
                {
                    closeDate = new DateTime(2000, 1, 1);
                }
                DateTime terminateDate;
                if (!DateTime.TryParse(p.FTerminateDate, out terminateDate))
                {
                    terminateDate = new DateTime(2000, 1, 1);
                }
                // LastUpdateDate is the latest of the four; if only the close date parses, it
                // alone becomes the value.
                inf.LastUpdateDate = new[] { modifyDate, approveDate, closeDate, terminateDate }.Max();
                return inf;
            }, JobType.ERP采购订单下载, lastDate, dloadTimeDetail, isManual);

            #endregion 组装采购订单数据
        }

        #endregion 从ERP获取采购订单数据存储到中间表
    }
}
