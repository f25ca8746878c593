using System;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.Core.Interfases.Datas
{
    /// <summary>
    /// 称重配方订单批次返回基类
    /// </summary>
    [Serializable]
    public class WeighbridgeBaseReturn
    {
        /// <summary>
        /// 消息
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// 返回数据
        /// </summary>
        public string data { get; set; }

        /// <summary>
        /// 错误code
        /// </summary>
        public int code { get; set; }

        /// <summary>
        /// 异常名称
        /// </summary>
        public string exceptionClazz { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public bool success { get; set; } = false;
    }
}
