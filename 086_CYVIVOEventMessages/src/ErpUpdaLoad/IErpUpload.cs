using System.Collections.Generic;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;

namespace CYVIVO.EventMessages.ErpUpdaLoad
{
    /// <summary>
    /// ERP上传服务：业务模块通过它把单据上传到ERP并记录上传日志（由ERP接口模块实现并登记）。
    /// </summary>
    public interface IErpUpload
    {
        /// <summary>
        /// 上传单据到ERP（cloudTypeIndex 为上传操作类型：保存、下推、提交、审核……），并写上传日志
        /// </summary>
        ErpUpLoadResult ErpUpload<T>(string FromId, int cloudTypeIndex, UploadLog uploadLog, T upLoadParam);

        /// <summary>
        /// 记录没有调用ERP（或调用前即失败）的上传失败日志
        /// </summary>
        void UpdateFailSysUploadTransLog(UploadLog uploadLog, int cloudTypeIndex, string errorMessage, string requestStr, bool isReUpload);

        /// <summary>
        /// 按单据内码查询ERP单据
        /// </summary>
        ErpUpLoadResult GetReceiveBillRes<T>(string FromId, string ResponseCode, T Model);

        /// <summary>
        /// 按条件查询ERP单据列表
        /// </summary>
        List<T> GetErpParamList<T>(string FromId, string criteria, T Model);

        /// <summary>
        /// 把单据的库存事务写入上传中间表，返回ERP上传批次Id（没有事务时为空）
        /// </summary>
        double? SaveUploadInvTransactionsToInf(string BillNo);

        /// <summary>
        /// 是否启用ERP上传
        /// </summary>
        bool GetErpIsUpLoad();

        /// <summary>
        /// 给指定组织的人员批量发送飞书消息
        /// </summary>
        void FeiShuBatchSendMsgByOrg(List<string> orgList, string msg, string address);

        /// <summary>
        /// 发起OA流程（附带附件），返回OA的应答
        /// </summary>
        string HttpSendOA(string ApiUrl, string no, byte[] content, string fileName);

        /// <summary>
        /// 批量写上传日志
        /// </summary>
        void WriteLogs(IEnumerable<ErpUploadModel> logs);

        /// <summary>
        /// 在给定单号中找出已有该操作类型上传日志的单号
        /// </summary>
        List<string> GetExistLogByBillIds(List<string> billNos, int cloudTypeIndex);

        /// <summary>
        /// 单号是否已有该操作（如“下推”）的上传日志
        /// </summary>
        bool GetExistLogByBillNo(string billNo, string operationType);

        /// <summary>
        /// 写一条接口调用记录
        /// </summary>
        void SaveLog(ErpInterfaceLogModel log);
    }
}
