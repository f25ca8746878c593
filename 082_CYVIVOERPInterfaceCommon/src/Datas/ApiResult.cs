using System;
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.Common.Datas
{
    /// <summary>
    /// 接口下载/保存结果：数据条数、成功与失败条数、起止时间与失败明细
    /// </summary>
    [Serializable]
    public class ApiResult
    {
        /// <summary>
        /// 数据总数
        /// </summary>
        public int DataCount { get; set; }

        /// <summary>
        /// 成功数
        /// </summary>
        public int SuccessCount { get; set; }

        /// <summary>
        /// 失败数
        /// </summary>
        public int FailCount { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }

        /// <summary>
        /// 结束时间（成功后作为接口时间戳）
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// 失败明细
        /// </summary>
        public List<ErpErrorData> ErpErrorDatas { get; set; } = new List<ErpErrorData>();
    }

    /// <summary>
    /// 失败明细
    /// </summary>
    [Serializable]
    public class ErpErrorData
    {
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrMsg { get; set; }

        /// <summary>
        /// 出错的中间表数据Id
        /// </summary>
        public string Infkey { get; set; }
    }
}
