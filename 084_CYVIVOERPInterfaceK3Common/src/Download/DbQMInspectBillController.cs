/*
 * Downloads approved incoming inspection bills from the K3 ERP form QM_InspectBill and stores them
 * as QMInspectBillInf rows in the interface table. DownloadToInf reads the last run record of the
 * inspection bill download job, queries the ERP through QueryController with that time and a
 * status filter, then passes the result, a mapping lambda, the job record and a new
 * DownloadJobTimeDetail to DownloadInfBaseController.SaveInfData.
 */
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download.QMInspectBills;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.QMInspectBills;
using CYVIVO.ERPInterface.K3.Controller;
using CYVIVO.ERPInterface.K3.Data;
using System;

namespace CYVIVO.ERPInterface.K3.Common.Download
{
    public class DbQMInspectBillController : DomainController
    {
        #region 从ERP获取来料检验单数据存储到中间表

        /// <summary>
        /// 从ERP获取来料检验单数据存储到中间表DownloadToInf
        /// </summary>
        public virtual ProcessResult DownloadToInf(bool isManual = false, string keyWord = null)
        {
            DownloadInfBaseController dloadInfCtrl = AppRuntime.Service.Resolve<DownloadInfBaseController>();

            #region 获取作业最后处理时间

            // lastDate can be null, and lastDownloadTime is then null too.
            var lastDate = dloadInfCtrl.GetDownloadJobTime(JobType.ERP来料检验单下载);
            var lastDownloadTime = lastDate?.LastDownloadDate;

            #endregion 获取作业最后处理时间

            #region 增加下载for

            DownloadJobTimeDetail dloadTimeDetail = new DownloadJobTimeDetail();
            // The detail needs its id before SaveInfData receives it.
            dloadTimeDetail.GenerateId();
            DownloadJobLog jobLog = new DownloadJobLog();
            #endregion 增加下载for

            #region 从ERP取数据

            // The last download time is passed in both manual and scheduled runs; isManual only
            // reaches SaveInfData, and no OR clause is added.
            PostQueryParam<QMInspectBillInfo> postQuery = new PostQueryParam<QMInspectBillInfo>(new QMInspectBillInfo(), lastDownloadTime, false, false, "and FDocumentStatus = 'C'", string.Empty)
            {
                FormId = "QM_InspectBill",
            };

            var postController = new QueryController();
            var sapResult = postController.ErpDownloadItems<PostQueryParam<QMInspectBillInfo>, QMInspectBillInfo>(postQuery, new QMInspectBillInfo());

            #endregion 从ERP取数据

            #region 组装来料检验单数据

            return dloadInfCtrl.SaveInfData<QMInspectBillInf, QMInspectBillInfo>(sapResult, p =>
            {
                // The source entry and header ids come from the FSrcEntryId0 and FSrcInterId0
                // fields of the downloaded row.
                QMInspectBillInf inf = new QMInspectBillInf()
                {
                    ErpKey = p.FID,
                    FSrcBillNo = p.FSrcBillNo,
                    FSrcEntrySeq = p.FSrcEntrySeq,
                    FInspectResult = p.FPolicyStatus, //--送检策略中的送检结果直接回写
                    FQualifiedQty = p.FQualifiedQty,
                    FUnqualifiedQty = p.FUnqualifiedQty,
                    FUsePolicy = p.FUsePolicy,
                    FSampleDamageBearer = p.FSampleDamageBearer,
                    FSampleDamageQty = p.FSampleDamageQty,
                    FSrcEntryId = p.FSrcEntryId0,
                    FSrcInterId = p.FSrcInterId0
                };

                DateTime modifyDate;
                // A modify or approve date that fails to parse is replaced by a fixed early date,
                // so the parsed one wins below.
                if (!DateTime.TryParse(p.FModifyDate, out modifyDate))
                {
                    modifyDate = new DateTime(2000, 1, 1);
                }
                DateTime approveDate;
                if (!DateTime.TryParse(p.FApproveDate, out approveDate))
                {
                    approveDate = new DateTime(2000, 1, 1);
                }
                // Takes the later of the two dates; when they are equal, approveDate is used,
                // which has the same value.
                inf.LastUpdateDate = modifyDate > approveDate ? modifyDate : approveDate;

                return inf;
            }, JobType.ERP来料检验单下载, lastDate, dloadTimeDetail, isManual);

            #endregion 组装来料检验单数据
        }

        #endregion 从ERP获取来料检验单数据存储到中间表
    }
}
