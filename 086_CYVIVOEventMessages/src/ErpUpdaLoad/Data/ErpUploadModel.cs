using System;
using CYVIVO.Common;
using CYVIVO.Core;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data
{
    /// <summary>
    /// Log record for one ERP upload. It keeps both the raw RequestStr and the ResponseStr so a
    /// failed call can be replayed or inspected. RequestDate and ResponseDate are non-nullable, so
    /// a call with no response still carries DateTime.MinValue. RequestState is a plain int with no
    /// enum, so its meaning lives with the code that writes it.
    /// </summary>
    [Serializable]
    public class ErpUploadModel
    {
        /// <summary>
        /// 接口编码
        /// </summary>
        public string InterfaceCode { get; set; }

        /// <summary>
        /// 接口名称
        /// </summary>
        public string InterfaceName { get; set; }

        /// <summary>
        /// 操作类型(新增/修改/删除/查询)
        /// </summary>
        public string OperationType { get; set; }

        /// <summary>
        /// 物料凭证编码
        /// </summary>
        public string MBLNR { get; set; }

        /// <summary>
        /// 单号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 单据Id
        /// </summary>
        public double? BillId { get; set; }

        /// <summary>
        /// 单据明细Ids
        /// </summary>
        public string BillDtlIds { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 请求状态
        /// </summary>
        public int RequestState { get; set; }

        /// <summary>
        /// 响应码
        /// </summary>
        public string ResponseCode { get; set; }

        /// <summary>
        /// 响应消息
        /// </summary>
        public string ResponseMessage { get; set; }

        /// <summary>
        /// 上传报文内容
        /// </summary>
        public string RequestStr { get; set; }

        /// <summary>
        /// 响应消息JSON字符
        /// </summary>
        public string ResponseStr { get; set; }

        /// <summary>
        /// 请求时间
        /// </summary>
        public DateTime RequestDate { get; set; }

        /// <summary>
        /// 响应时间
        /// </summary>
        public DateTime ResponseDate { get; set; }
    }
}
