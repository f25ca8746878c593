using System;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data
{
    /// <summary>
    /// ERP上传日志信息：一次上传所属的接口与单据，由上传服务据此写上传日志。
    /// </summary>
    [Serializable]
    public class UploadLog
    {
        /// <summary>
        /// 日志保存方式
        /// </summary>
        public enum UploadLogSaveType
        {
            /// <summary>
            /// 每次上传新增一条日志
            /// </summary>
            DataBase = 0,

            /// <summary>
            /// 同一单据、接口与操作只保留一条日志（重复上传时覆盖）
            /// </summary>
            One = 1,

            /// <summary>
            /// 只记主单据的日志
            /// </summary>
            MainOnly = 2,
        }

        public UploadLog()
        {
        }

        /// <param name="interfaceName">接口名称</param>
        /// <param name="interfaceCode">接口编码（ERP表单标识）</param>
        /// <param name="billNo">单号</param>
        /// <param name="billId">单据Id</param>
        /// <param name="billDtlIds">单据明细Ids</param>
        /// <param name="erpBatchId">ERP上传批次Id</param>
        public UploadLog(string interfaceName, string interfaceCode, string billNo = null, double? billId = null,
            string billDtlIds = null, double? erpBatchId = null)
        {
            this.InterfaceName = interfaceName;
            this.InterfaceCode = interfaceCode;
            this.BillNo = billNo;
            this.BillId = billId;
            this.BillDtlIds = billDtlIds;
            this.ErpBatchId = erpBatchId;
        }

        /// <summary>
        /// 已有日志的Id（重传时复用该日志）
        /// </summary>
        public double? LogId { get; set; }

        /// <summary>
        /// 接口编码
        /// </summary>
        public string InterfaceCode { get; set; }

        /// <summary>
        /// 接口名称
        /// </summary>
        public string InterfaceName { get; set; }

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
        /// ERP上传批次Id
        /// </summary>
        public double? ErpBatchId { get; set; }

        /// <summary>
        /// 日志保存方式
        /// </summary>
        public UploadLogSaveType LogSaveType { get; set; }
    }
}
