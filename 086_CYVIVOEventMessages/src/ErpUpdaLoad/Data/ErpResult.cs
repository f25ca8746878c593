using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data
{
    /// <summary>
    /// ERP接口返回报文（由 ErpUpLoadResult.ResponseStr 反序列化得到）
    /// </summary>
    [Serializable]
    public class ErpResult
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public ErpResultBody Result { get; set; }
    }

    /// <summary>
    /// ERP接口返回结果
    /// </summary>
    [Serializable]
    public class ErpResultBody
    {
        /// <summary>
        /// 返回状态
        /// </summary>
        public ErpResponseStatus ResponseStatus { get; set; }

        /// <summary>
        /// 单据内码
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string Number { get; set; }
    }

    /// <summary>
    /// ERP接口返回状态
    /// </summary>
    [Serializable]
    public class ErpResponseStatus
    {
        /// <summary>
        /// 错误代码
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public List<ErpResponseError> Errors { get; set; } = new List<ErpResponseError>();

        /// <summary>
        /// 成功的单据
        /// </summary>
        public List<ErpSuccessEntity> SuccessEntitys { get; set; } = new List<ErpSuccessEntity>();
    }

    /// <summary>
    /// ERP接口返回的错误
    /// </summary>
    [Serializable]
    public class ErpResponseError
    {
        /// <summary>
        /// 字段名
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 单据序号
        /// </summary>
        public int DIndex { get; set; }
    }

    /// <summary>
    /// ERP接口返回的成功单据
    /// </summary>
    [Serializable]
    public class ErpSuccessEntity
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 单据序号
        /// </summary>
        public int DIndex { get; set; }

        /// <summary>
        /// 单据体内码
        /// </summary>
        public ErpEntryIds EntryIds { get; set; }
    }

    /// <summary>
    /// 单据体内码
    /// </summary>
    [Serializable]
    public class ErpEntryIds
    {
        /// <summary>
        /// 明细行内码
        /// </summary>
        public List<string> FEntity { get; set; }
    }
}
