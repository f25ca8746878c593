using System.Collections.Generic;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;

namespace CYVIVO.EventMessages.ErpUpdaLoad
{
    /// <summary>
    /// 入库单（收料通知单）ERP 上传接口
    /// </summary>
    public interface IAsnErpUpload
    {
        /// <summary>
        /// 入库交易上传外部系统，返回上传结果信息
        /// </summary>
        string UploadExternalSystem(int cloudType, List<double> invTranIds, bool? isCreateMessage = null, double? ErpBatchId = null);

        /// <summary>
        /// 按工单审核入库单
        /// </summary>
        void AuditAsnByWoId(double woId, int orderType);

        /// <summary>
        /// 生产退料回传 ERP 的上传方式
        /// </summary>
        UploadBehavior? GetRetreatItemUploadErpConfig();
    }
}
