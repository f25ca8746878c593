/*
 * Holds one serializable record of an upload call: interface and operation identifiers, bill
 * numbers and ids, retry count, request state, raw request and response strings, and their
 * timestamps, as properties with no behavior.
 */
using System;

namespace CYVIVO.LogEvent
{
    [Serializable]
    public class UploadEvent
    {
        public string InterfaceCode { get; set; }
        public string InterfaceName { get; set; }
        public string OperationType { get; set; }
        public int RetryCount { get; set; } = 0;
        public string MBLNR { get; set; } // 单据号(ERP的物料凭证号)
        public string BillNo { get; set; }
        public double? BillId { get; set; } // 上传的单据ID:SQLSERVER的Bill_Id
        public string Remark { get; set; } // ewm单据号
        public int RequestState { get; set; } = 0; // ComConstant.INTERFACE_STR_TRUE：成功,ComConstant.INTERFACE_STR_FALSE：失败
        public double? ErpBatchId { get; set; } // ERP上传单据会带上回来的ERP_BATCH_ID
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; } // 响应信息;响应消息；失败原因可能加上请求实体
        public string RequestStr { get; set; }
        public string ResponseStr { get; set; }
        /// <summary>
        /// DateTime is not nullable here, so an unset timestamp reads as DateTime.MinValue.
        /// </summary>
        public DateTime RequestDate { get; set; } // 请求时间戳
        public DateTime ResponseDate { get; set; } // 响应时间戳

    }
}
