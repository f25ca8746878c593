using System;

namespace CYVIVO.EventMessages.ErpUpdaLoad
{
    /// <summary>
    /// 接口调用记录：由 IErpUpload.SaveLog 写入ERP接口记录
    /// </summary>
    [Serializable]
    public class ErpInterfaceLogModel
    {
        /// <summary>
        /// 说明
        /// </summary>
        public string Desc { get; set; }

        /// <summary>
        /// 备注（调用结果）
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 任务方向（0 下载，1 上传，2 查询）
        /// </summary>
        public int JobDirection { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? BeginDate { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// 请求报文
        /// </summary>
        public string RequestContent { get; set; }

        /// <summary>
        /// 返回报文
        /// </summary>
        public string ResponseContent { get; set; }

        /// <summary>
        /// 调用位置
        /// </summary>
        public string ProgramPath { get; set; }
    }
}
