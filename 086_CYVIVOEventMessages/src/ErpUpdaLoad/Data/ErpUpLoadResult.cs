using System;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data
{
    /// <summary>
    /// ERP上传结果
    /// </summary>
    [Serializable]
    public class ErpUpLoadResult
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 返回结果
        /// </summary>
        public object Result { get; set; }

        /// <summary>
        /// 返回的单据内码
        /// </summary>
        public string ResponseCode { get; set; }

        /// <summary>
        /// 返回的单据编号
        /// </summary>
        public string ResponseNo { get; set; }

        /// <summary>
        /// 返回的消息（失败时为失败原因）
        /// </summary>
        public string ResponseMessage { get; set; }

        /// <summary>
        /// 返回的原始报文
        /// </summary>
        public string ResponseStr { get; set; }
    }
}
