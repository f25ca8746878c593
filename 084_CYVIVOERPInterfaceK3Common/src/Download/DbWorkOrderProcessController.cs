/*
 * Downloads approved operation planning rows from the SFC_OperationPlanning form and saves them as
 * WorkOrderRoutingInf records. An optional comma-separated keyWord narrows the query to given work
 * order numbers. The method then resolves the shared download controller and the organization id,
 * reads the last run of the routing job and builds a PostQueryParam around a WorkOrderRoutingInfo
 * template. It passes the query result to SaveInfData with a row mapper, the job type, the
 * previous job time and a freshly identified detail record. The mapper keys each record by the
 * entry id and stamps it with the later of its modify and approve dates.
 */
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download.WorkOrders;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.WorkOrderInfos;
using CYVIVO.ERPInterface.K3.Controller;
using CYVIVO.ERPInterface.K3.Data;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
namespace CYVIVO.ERPInterface.K3.Common.Download
{
    public class DbWorkOrderProcessController : DomainController
    {
        /// <summary>
        /// 获取工单工序计划数据后保存数据
        /// </summary>
        /// <returns></returns>
        public virtual ProcessResult DownloadToInf(bool isManual = false, string keyWord = null)
        {
            // Empty when no keyWord is given; the query then rests on the approval condition and
            // the last download date in the query object.
            var filterText = "";
            if (keyWord.IsNotEmpty())
            {
                // Each part becomes a quoted literal with single quotes doubled, so "MO1,MO'2"
                // becomes 'MO1','MO''2'. Parts are not trimmed, so "MO1, MO2" looks for " MO2"
                // with its space, and a trailing comma adds an empty literal.
                var keyNos = keyWord.Split(',').ToList();
                var bos = string.Join(",", keyNos.Select(s =>
                {
                    return "'" + s.Replace("'", "''") + "'";
                }));

                filterText += @" and FMONumber in ({0}) ".L10nFormat(bos);
            }

            // The same instance reads the job time here and saves the rows at the end.
            var downloadInfBaseController = AppRuntime.Service.Resolve<DownloadInfBaseController>();
            var externalId = AppRuntime.Service.Resolve<CYVIVO.Core.InvOrgExt.InvOrgExtController>().GetExternalId();
            // May be null when the job has no recorded run; the null-conditional access below
            // passes null on.
            var downloadJobTime = downloadInfBaseController.GetDownloadJobTime(JobType.DownLoadWorkOrderRoutingInfJob);
            DownloadJobTimeDetail newDownloadJobTimeDetail = new DownloadJobTimeDetail();
            // Given its id before SaveInfData receives it.
            newDownloadJobTimeDetail.GenerateId();
            var newDownloadJobLog = new DownloadJobLog();

            // The empty template, the last download date and the filter text go to the query;
            // FormId picks the form to read.
            var pq = new PostQueryParam<WorkOrderRoutingInfo>(
               new WorkOrderRoutingInfo(),
               downloadJobTime?.LastDownloadDate,
               false,
               false,
               filterText + @"and FDocumentStatus = 'C'   ".L10nFormat(externalId))
            {
                FormId = "SFC_OperationPlanning"
            };
            // One query returns every matching row, which is then handed to SaveInfData.
            var sapResult = new QueryController().ErpDownloadItems(pq);
            return downloadInfBaseController.SaveInfData(sapResult, p =>
            {
                var data = new WorkOrderRoutingInf();
                data.FMONumber = p.FMONumber;
                data.FBillNo = p.FBillNo;
                data.FID = p.FID;
                data.FDetailID = p.FEntity_FEntryID;
                data.FSubDetailID = p.FSubEntity_FDetailID;
                data.FMOEntrySeq = p.FMOEntrySeq;
                data.FOperNumber = p.FOperNumber;
                data.FWorkCenterId = p.FWorkCenterId__FName;
                data.FProcessId = p.FProcessId__FNumber;
                data.FOptCtrlCodeId = p.FOptCtrlCodeId__FName;
                data.FMOEntryID = p.FMOEntryID;
                data.FMOQty = p.FMOQty;
                data.IsManual = isManual;
                // The entry id serves as both FDetailID and ErpKey, so each operation entry yields
                // its own record.
                data.ErpKey = p.FEntity_FEntryID;
                data.FRouteIdFNumber = p.FRouteId__FNumber;
                DateTime tModifyDate;
                // Unparseable or empty dates fall back to a fixed early date, so they never beat a
                // real date in the comparison below.
                if (!DateTime.TryParse(p.FModifyDate, out tModifyDate)) 
                    tModifyDate = new DateTime(2000, 1, 1);

                DateTime tApproveDate;
                if (!DateTime.TryParse(p.FApproveDate, out tApproveDate))
                    tApproveDate = new DateTime(2000, 1, 1);

                var dates = new List<DateTime>() {
                    tModifyDate,
                    tApproveDate
                };

                // Later of the two dates: if FModifyDate parses and FApproveDate is empty, the
                // approve date becomes the fallback and the parsed modify date wins.
                data.LastUpdateDate = dates.Max();

                return data;
            }, JobType.DownLoadWorkOrderRoutingInfJob, downloadJobTime, newDownloadJobTimeDetail, isManual);
        }
    }
}
