/*
 * Pulls unit-of-measure records from the ERP "BD_UNIT" form and saves them as UnitInf rows through
 * DownloadInfBaseController.SaveInfData under the DownloadUnitInfo job type. Manual mode looks up
 * one unit by number with no date bound. Scheduled mode asks for approved units, bounded by the
 * job's last download date, which is null when no job time record exists.
 */
using CYVIVO.ERPInterface.Common;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.UnitInfos;
using CYVIVO.ERPInterface.K3.Controller;
using CYVIVO.ERPInterface.K3.Data;
using System;

namespace CYVIVO.ERPInterface.K3.Common.Download {
    public class DbUnitController : DomainController {

        public virtual ProcessResult DownloadToInf(bool isManual = false, string keyWord = null) {
            var downloadReceiptInfBaseController = AppRuntime.Service
                   .Resolve<DownloadInfBaseController>();
            var downloadJobTime = downloadReceiptInfBaseController.GetDownloadJobTime(JobType.DownloadUnitInfo);
            var downloadJobTimeDetail = new DownloadJobTimeDetail();
            downloadJobTimeDetail.GenerateId();
            var downLoadJobLog = new DownloadJobLog();
            var reqParam = new PostQueryParam<UnitInfo>();
            if (isManual)
            {
                // Single quotes in keyWord are doubled before it goes into the filter, so "A'B" is
                // sent as 'A''B'. A null keyWord leaves the quotes empty.
                reqParam = new PostQueryParam<UnitInfo>(new UnitInfo(), null, false, false, $"and FNumber ='{keyWord?.Replace("'", "''")}'")
                {
                    FormId = "BD_UNIT"
                };
            }
            else
            {
                reqParam = new PostQueryParam<UnitInfo>(new UnitInfo(), downloadJobTime?.LastDownloadDate, false, false, $"and FDocumentStatus = 'C'")
                {
                    FormId = "BD_UNIT"
                };
            }
            var erpResult = new QueryController().ErpDownloadItems(reqParam, new UnitInfo());

            // Each UnitInf also records whether it came from a manual run. Its LastUpdateDate is
            // the clock reading when the mapping runs, not an ERP date.
            var rlt = downloadReceiptInfBaseController.SaveInfData(erpResult, p => new CYVIVO.ERPInterface.Common.InfDataEntitys.Download.Units.UnitInf()
            {
                ErpKey = p.FUNITID,
                Code = p.FNumber,
                Name = p.FName,
                IsManual=isManual,
                LastUpdateDate = DateTime.Now,
            }, JobType.DownloadUnitInfo, downloadJobTime, downloadJobTimeDetail, isManual);

            return rlt;
        }
    }
}
