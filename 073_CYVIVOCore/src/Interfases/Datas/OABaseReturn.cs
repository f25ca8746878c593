using System;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.Core.Interfases.Datas
{
    /// <summary>
    /// OA返回参数基类
    /// </summary>
    [Serializable]

    public class OABaseReturn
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
        /// 状态
        /// </summary>
        public bool success { get; set; } = false;
    }
}
