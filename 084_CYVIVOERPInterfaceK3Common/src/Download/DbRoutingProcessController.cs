/*
 * Downloads approved routings from the K3 ERP form ENG_Route and stores them as RoutingProcessInf
 * rows in the interface table. It follows the same steps as the other download controllers: read
 * the job's last run record, query the ERP through QueryController, then save through
 * DownloadInfBaseController.SaveInfData with a mapping lambda.
 */
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download.RoutingProcess;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.RoutingProcessInfos;
using CYVIVO.ERPInterface.K3.Controller;
using CYVIVO.ERPInterface.K3.Data;
using System;

namespace CYVIVO.ERPInterface.K3.Common.Download
{
    public class DbRoutingProcessController : DomainController
    {
        #region 从ERP获取工艺路线数据存储到中间表

        /// <summary>
        /// 从ERP获取工艺路线数据存储到中间表DownloadToInf
        /// </summary>
        public virtual ProcessResult DownloadToInf(bool isManual = false, string keyWord = null)
        {
            DownloadInfBaseController dloadInfCtrl = AppRuntime.Service.Resolve<DownloadInfBaseController>();

            #region 获取作业最后处理时间

            // lastDate can be null, which makes lastDownloadTime null through the
            // null-conditional.
            var lastDate = dloadInfCtrl.GetDownloadJobTime(JobType.ERP工艺路线下载);
            var lastDownloadTime = lastDate?.LastDownloadDate;

            #endregion 获取作业最后处理时间

            #region 增加下载for

            DownloadJobTimeDetail dloadTimeDetail = new DownloadJobTimeDetail();
            dloadTimeDetail.GenerateId();
            DownloadJobLog jobLog = new DownloadJobLog();
            #endregion 增加下载for

            #region 从ERP取数据

            // Only documents with status 'C' changed since the last download time are requested;
            // the time is passed whether or not the run is manual.
            PostQueryParam<RoutingProcessInfo> postQuery = new PostQueryParam<RoutingProcessInfo>(new RoutingProcessInfo(), lastDownloadTime, false, false, "and FDocumentStatus = 'C'", string.Empty)
            {
                FormId = "ENG_Route",
            };

            var postController = new QueryController();
            var sapResult = postController.ErpDownloadItems<PostQueryParam<RoutingProcessInfo>, RoutingProcessInfo>(postQuery, new RoutingProcessInfo());

            #endregion 从ERP取数据

            #region 组装工艺路线数据

            return dloadInfCtrl.SaveInfData<RoutingProcessInf, RoutingProcessInfo>(sapResult, p =>
            {
                // Each row records whether it came from a manual run, and LastUpdateDate is the
                // local time at mapping rather than a date from the ERP row.
                RoutingProcessInf inf = new RoutingProcessInf()
                {
                    ErpKey = p.FID,
                    FNumber = p.FNumber,
                    FName = p.FName,
                    FSubEntity_FOperNumber = p.FSubEntity__FOperNumber,
                    FProcessFNumber = p.FProcessId__FNumber,
                    FProcessName = p.FProcessId__FName,
                    IsManual = isManual,
                    LastUpdateDate = DateTime.Now
                };

                return inf;
            }, JobType.ERP工艺路线下载, lastDate, dloadTimeDetail, isManual);

            #endregion 组装工艺路线数据
        }

        #endregion 从ERP获取工艺路线数据存储到中间表
    }
}
