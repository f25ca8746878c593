/*
 * Writes ErpInterfaceLog rows for interface calls and reads SysUploadTransLog rows together with
 * their detail lists. The two save methods build the same entity, one from parameters and one from
 * an ErpInterfaceLogModel. The log reads filter either by Id or by ERP batch with a non-success
 * state. The overload taking nullable batch ids cleans them up and forwards to the other one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.K3Logs;
using CYVIVO.ERPInterface.Common.Logs;

namespace CYVIVO.ERPInterface.Common.Controller
{
    /// <summary>
    /// 上传到 ERP 的公共控制器：接口调用记录、上传日志的查询
    /// </summary>
    public partial class UploadBaseController : DomainController
    {
        /// <summary>
        /// 记录一次接口调用
        /// </summary>
        public virtual void SaveERPInfLog(string desc, JobDirection jobDirection, DateTime beginDate, DateTime endDate,
            string errorMessage, string request, string response, string programPath)
        {
            // Remark is not set by this overload; only SaveLog fills it.
            var log = new ErpInterfaceLog
            {
                Desc = desc,
                JobDirection = jobDirection,
                BeginDate = beginDate,
                EndDate = endDate,
                ErrorMessage = errorMessage,
                Request = request,
                Response = response,
                ProgramPath = programPath,
            };
            RF.Save(log);
        }

        /// <summary>
        /// 记录一次接口调用（接口记录模型）
        /// </summary>
        public virtual void SaveLog(CYVIVO.EventMessages.ErpUpdaLoad.ErpInterfaceLogModel model)
        {
            // A null model is ignored without saving anything.
            if (model == null) return;
            // The JobDirection cast does not check that the value is a defined enum member.
            var log = new ErpInterfaceLog
            {
                Desc = model.Desc,
                Remark = model.Remark,
                JobDirection = (JobDirection)model.JobDirection,
                BeginDate = model.BeginDate,
                EndDate = model.EndDate,
                ErrorMessage = model.ErrorMessage,
                Request = model.RequestContent,
                Response = model.ResponseContent,
                ProgramPath = model.ProgramPath,
            };
            RF.Save(log);
        }

        /// <summary>
        /// 按 Id 取上传日志（含明细）
        /// </summary>
        public virtual EntityList<SysUploadTransLog> GetSystemUploadTransactionLogById(List<double> ids)
        {
            // The detail list is loaded together with the logs through EagerLoadOptions.
            return Query<SysUploadTransLog>()
                .Where(p => ids.Contains(p.Id))
                .ToList(null, new EagerLoadOptions().LoadWith(SysUploadTransLog.UploadTransactionLogDtlListProperty));
        }

        /// <summary>
        /// 取这些 ERP 批次中未上传成功的上传日志（含明细）
        /// </summary>
        public virtual EntityList<SysUploadTransLog> GetSystemUploadTransactionLogByState(List<double?> erpBatchIds)
        {
            // Null ids are dropped and duplicates removed before querying. For example, [1, null,
            // 1, 2] becomes [1, 2].
            var batchIds = erpBatchIds.Where(p => p.HasValue).Select(p => p.Value).Distinct().ToList();
            return this.GetSystemUploadTransactionLogByState(batchIds);
        }

        /// <summary>
        /// 取这些 ERP 批次中未上传成功的上传日志（含明细）
        /// </summary>
        public virtual EntityList<SysUploadTransLog> GetSystemUploadTransactionLogByState(List<double> erpBatchIds)
        {
            // ErpBatchId is tested for null before .Value is read. Any RequestState other than
            // Success is returned, including Running and Retry.
            return Query<SysUploadTransLog>()
                .Where(p => p.ErpBatchId != null && erpBatchIds.Contains(p.ErpBatchId.Value) && p.RequestState != RequestState.Success)
                .ToList(null, new EagerLoadOptions().LoadWith(SysUploadTransLog.UploadTransactionLogDtlListProperty));
        }
    }
}
